/*
 * Builds an eight-byte controller command that carries an event id, an open time and a reader
 * number.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
    class AskForCardPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal AskForCardPacket(byte address, byte[] eventId, byte openTime, byte reader) {
            Address = address;
            // Only the first four bytes of eventId are copied, so eventId needs at least four
            // bytes or indexing throws.
            Command = new byte[] { 0x1F, 0x06, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader };
        }
    }
}
