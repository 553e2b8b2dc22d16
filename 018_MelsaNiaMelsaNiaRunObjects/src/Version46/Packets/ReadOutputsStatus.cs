/*
 * Builds command 0x23 0xFF, sharing the 0x23 prefix with SetOutputState and InverseOutputState.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class ReadOutputsStatus : Packet
    {
        internal ReadOutputsStatus(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x23, 0xFF };
        }
    }
}
