/*
 * Builds a two-byte request whose second byte selects the zone to query.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class GetIASStatusPacket : Packet
    {
        internal GetIASStatusPacket(byte address, byte zone)
        {
            Address = address;
            Command = new byte[] {0x29 /*код команды*/, zone};
        }
    }
}
