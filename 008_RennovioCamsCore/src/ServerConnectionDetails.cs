/*
 * Describes one server endpoint by name, id, host, port and retry interval. Besides the empty and
 * full constructors it has a copy constructor. ToString gives a readable label, and Equals treats
 * two entries as the same endpoint.
 */
using System;

namespace Rennovio.Cams.Core
{
    public class ServerConnectionDetails
    {
        public int ConnectionId { get; set; }

        public string ServerName { get; set; }

        public string HostAddress { get; set; }

        public ushort  Port { get; set; }

        public ushort RetryInterval { get; set; }

        public string ConnectionName { get; set; }

        public ServerConnectionDetails()
        {
        }

        public ServerConnectionDetails(string connectionName, int connectionId, string serverName, string hostAddress, ushort port, ushort retryInterval)
        {
            ConnectionName = connectionName;
            ConnectionId = connectionId;
            ServerName = serverName;
            HostAddress = hostAddress;
            Port = port;
            RetryInterval = retryInterval;
        }

        /// <summary>
        /// Copies all six properties, so later changes to the copy's properties leave the source
        /// unchanged.
        /// </summary>
        public ServerConnectionDetails(ServerConnectionDetails serverToCopy)
        {
            this.ConnectionName = serverToCopy.ConnectionName;
            this.ConnectionId = serverToCopy.ConnectionId;
            this.ServerName = serverToCopy.ServerName;
            this.HostAddress = serverToCopy.HostAddress;
            this.Port = serverToCopy.Port;
            this.RetryInterval = serverToCopy.RetryInterval; 
        }

        /// <summary>
        /// For ConnectionName "Main", ServerName "SrvA", HostAddress "hostA" and Port 5000, this
        /// gives "Main - SrvA (hostA:5000)".
        /// </summary>
        public override string ToString()
        {
            return ConnectionName + " - " + ServerName + " (" + HostAddress + ":" + Port.ToString() + ")";
        }

        /// <summary>
        /// In comparison only host address and port are considered.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // The exact type is required, so an instance of a derived class never equals a
            // ServerConnectionDetails.
            if (obj == null || obj.GetType() != typeof(ServerConnectionDetails))
            {
                return false;
            }

            // string.Compare here is case-sensitive, so "HostA" and "hosta" differ. Two entries
            // with different names but the same host and port count as equal, e.g. for
            // List.Contains.
            ServerConnectionDetails s = (ServerConnectionDetails)obj;

            // A null HostAddress equals only another null HostAddress; names and ids are
            // ignored.
            return string.Compare(s.HostAddress, HostAddress) == 0 &&
                s.Port == Port;
        }
    }
}
