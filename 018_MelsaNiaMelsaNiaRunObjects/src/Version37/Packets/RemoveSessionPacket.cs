/*
 * Session command in REMOVE_CARD format for one event; eventId needs at least four bytes.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class RemoveSessionPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal RemoveSessionPacket(byte address, byte[] eventId) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.KONE_RQSESSTOUCH,
                (byte) ONE_E_FORMAT.REMOVE_CARD, eventId[0], eventId[1],
                eventId[2], eventId[3]
            };
        }
    }
}
