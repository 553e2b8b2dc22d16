/*
 * Builds a one-byte command, 0x24, for a controller address, with no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    internal class ReadStatusBytePacket : Packet
    {
        internal ReadStatusBytePacket(byte address)
        {
            Address = address;
            Command = new byte[]
            {
                0x24
            };
        }
    }
}
