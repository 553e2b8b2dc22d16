/*
 * Builds command byte 0x27 with subcode 0x03 for a controller address, with no payload.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class PcUpTimePacket : Packet
    {
        internal PcUpTimePacket(byte address)
        {
            Address = address;
            Command = new byte[]
            {
                0x27,
                0x03
            };
        }
    }
}
