/*
 * Builds a packet for the given address that carries a six-byte command: 0x1F, 0x04, then a
 * four-byte event id.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    class RemoveSessionPacket : Packet
    {
        internal RemoveSessionPacket(byte address, byte[] eventId)
        {
            Address = address;
            // Only eventId[0..3] are copied. An array shorter than four bytes throws
            // IndexOutOfRangeException, and any bytes past the fourth are dropped.
            Command = new byte[] { 0x1F, 0x04, eventId[0], eventId[1], eventId[2], eventId[3] };
        }
    }
}
