/*
 * Builds a single-byte command with no parameters, addressed to the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class GetReaderStatesPacket : Packet
    {
        internal GetReaderStatesPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1E };
        }
    }
}
