/*
 * Builds a three-byte command that names one output; number is cast to a byte, so 257 is sent as
 * 1.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class InverseOutputState : Packet
    {
        internal InverseOutputState(byte address, int number)
        {
            this.Address = address;
            this.Command = new byte[] { 0x23, 0x02, (byte)number };
        }
    }
}
