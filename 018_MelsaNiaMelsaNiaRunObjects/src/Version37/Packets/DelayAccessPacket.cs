/*
 * Session command in DELAY format carrying four event-id bytes and one delay byte; eventId must
 * hold at least four bytes.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class DelayAccessPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal DelayAccessPacket(byte address, byte[] eventId, byte delay) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.KONE_RQSESSTOUCH,
                (byte) ONE_E_FORMAT.DELAY, eventId[0], eventId[1],
                eventId[2], eventId[3], delay
            };
        }
    }
}
