/*
 * Names a numbered group of server connections. Servers starts empty and is a public field that
 * callers fill directly, and ToString returns only the name.
 */
using System.Collections.Generic;

namespace Rennovio.Cams.Core
{
    public class ServerPairDetails
    {
        public string Name { get; set; }

        public int Id { get; set; }

        public List<ServerConnectionDetails> Servers = new List<ServerConnectionDetails>();

        public ServerPairDetails(string pairName,int serverPairId)
        {
            Name = pairName;
            Id = serverPairId;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
