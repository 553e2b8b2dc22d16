/*
 * Builds a six-byte command: 0x1F, sub-code 0x04, then the first four bytes of eventId, which must
 * hold at least four.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class RemoveSessionPacket : Packet
    {
        internal RemoveSessionPacket(byte address, byte[] eventId)
        {
            Address = address;
            Command = new byte[]{
                0x1F,
                0x04,
                eventId[0], eventId[1], eventId[2], eventId[3]// CheckH-RUS ID of event
            };
        }
    }
}
