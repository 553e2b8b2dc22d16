/*
 * Builds the six-byte command 0x1F 0x04 followed by the four event id bytes in their given order;
 * eventId needs at least four elements.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class RemoveSessionPacket : Packet
    {
        internal RemoveSessionPacket(byte address, byte[] eventId)
        {
            Address = address;
            Command = new byte[]
            {
                0x1F,
                0x04,
                eventId[0],
                eventId[1],
                eventId[2],
                eventId[3]
            };
        }
    }
}
