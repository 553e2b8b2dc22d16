/*
 * Builds command 0x23 0x02 with number cast to a byte, so only its low eight bits are sent, e.g.
 * 257 becomes 1.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class InverseOutputState : Packet
    {
        internal InverseOutputState(byte address, int number)
        {
            this.Address = address;
            this.Command = new byte[] { 0x23, 0x02, (byte)number };
        }
    }
}
