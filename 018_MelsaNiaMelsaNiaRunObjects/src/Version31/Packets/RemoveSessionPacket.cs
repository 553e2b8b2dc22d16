/*
 * Builds a 0x1F 0x04 command carrying only the first four bytes of eventId, which must have at
 * least four.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class RemoveSessionPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal RemoveSessionPacket(byte address, byte[] eventId) {
            Address = address;
            Command = new byte[]{
                0x1F, 0x04,
                eventId[0],
                eventId[1],
                eventId[2],
                eventId[3]
            };
        }
    }
}
