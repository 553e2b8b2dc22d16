/*
 * Builds the two-byte 0x29 query, whose second byte is the requested zone number.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class GetIASStatusPacket : Packet
    {
        internal GetIASStatusPacket(byte address, byte zone)
        {
            Address = address;
            Command = new byte[] { 0x29, zone };
        }
    }
}
