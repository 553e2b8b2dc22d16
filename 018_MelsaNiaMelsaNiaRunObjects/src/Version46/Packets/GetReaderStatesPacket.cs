/*
 * Builds the one-byte command 0x1E for the device at address, with no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class GetReaderStatesPacket : Packet
    {
        internal GetReaderStatesPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1E };
        }
    }
}
