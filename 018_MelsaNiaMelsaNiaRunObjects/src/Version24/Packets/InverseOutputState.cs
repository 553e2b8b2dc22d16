/*
 * Builds the 0x23 0x02 command for one output, whose number is truncated to its low byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
    internal class InverseOutputState : Packet
    {
        internal InverseOutputState(byte address, int number)
        {
            Address = address;
            Command = new byte[] { 0x23, 0x02, (byte)number };
        }
    }
}
