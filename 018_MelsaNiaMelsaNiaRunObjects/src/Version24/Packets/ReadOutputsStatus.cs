/*
 * Builds the fixed two-byte 0x23 0xff command for the given address, with no other input.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
    internal class ReadOutputsStatus : Packet
    {
        internal ReadOutputsStatus(byte address)
        {
            Address = address;
            Command = new byte[] { 0x23, 0xff };
        }
    }
}
