using System.Collections.Generic;
using System.Linq;

namespace QuadeDor.keywatcher_run.Protocol
{
    /// <summary>
    /// One frame of the cabinet: session header (0xA55A user logon, 0x5AA5 BD), command and data;
    /// PacketConverter adds the CRC and the length.
    /// </summary>
    internal class Packet
    {
        public ushort Header { get; private set; }
        public ushort Command { get; private set; }
        public List<byte> Data { get; private set; }

        public Packet(ushort header, ushort command)
        {
            Header = header;
            Command = command;
            Data = new List<byte>();
        }

        public override string ToString()
        {
            return string.Format("{0:X4} {1:X4} {2}", Header, Command, string.Join(" ", Data.Select(b => b.ToString("X2"))));
        }
    }
}
