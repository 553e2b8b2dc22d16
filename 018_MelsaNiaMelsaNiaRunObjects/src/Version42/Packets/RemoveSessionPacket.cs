/*
 * Builds the six-byte 0x1F/0x04 command, which carries the first four bytes of the given event id.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class RemoveSessionPacket : Packet
    {
        internal RemoveSessionPacket(byte address,
                                    byte[] eventId)
        {
            Address = address;
            Command = new byte[] { 0x1F, 0x04, eventId[0], eventId[1], eventId[2], eventId[3]};
        }
    }
}
