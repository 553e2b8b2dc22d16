/*
 * Builds command 0x23 subcommand 2 for one output; number is cut to its low byte, so 256 becomes
 * 0.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class InverseOutputState : Packet
    {
        internal InverseOutputState(byte address, int number)
        {
            Address = address;
            Command = new byte[] {0x23, 02, (byte) number};
        }
    }
}
