/*
 * Builds a fixed two-byte status read that shares its first byte with SetOutputState and
 * InverseOutputState.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class ReadOutputsStatus : Packet
    {
        internal ReadOutputsStatus(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x23, 0xFF };
        }
    }
}
