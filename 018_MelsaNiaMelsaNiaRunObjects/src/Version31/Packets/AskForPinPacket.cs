/*
 * Builds a 0x1F 0x03 command from the first four bytes of eventId and the open time byte. eventId
 * needs at least four bytes.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class AskForPinPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal AskForPinPacket(byte address, byte[] eventId, byte openTime) {
            Address = address;
            Command = new byte[]{
                0x1F, 0x03,
                eventId[0],
                eventId[1],
                eventId[2],
                eventId[3],
                openTime
            };
        }
    }
}
