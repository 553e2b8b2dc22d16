/*
 * Builds command 0x23 with subcommand 0xFF, the read form of the output command that
 * SetOutputState and InverseOutputState also use.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class ReadOutputsStatus : Packet
    {
        internal ReadOutputsStatus(byte address)
        {
            Address = address;
            Command = new byte[] {0x23, 0xFF};
        }
    }
}
