/*
 * Builds a session-touch request for a card: opcode, SESToRUST format, four event-id bytes, open
 * time and reader; eventId needs at least four bytes.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class AskForCardPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal AskForCardPacket(byte address, byte[] eventId, byte openTime, byte reader) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.KONE_RQSESSTOUCH,
                (byte) ONE_E_FORMAT.SESToRUST,
                eventId[0], eventId[1], eventId[2], eventId[3],
                openTime, reader
            };
        }
    }
}
