/*
 * Builds the two-byte command 0x27 0x01 for a controller address; it carries no other data.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class PcInfoPacket : Packet
    {
        internal PcInfoPacket(byte address)
        {
            Address = address;
            Command = new byte[]
            {
                0x27,
                0x01
            };
        }
    }
}
