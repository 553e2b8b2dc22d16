/*
 * Same 8-byte layout as the card request, but with the KONE_RQSTATPIN opcode and the STATPINToRUST
 * format, asking the reader for a PIN.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class AskForPinPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal AskForPinPacket(byte address, byte[] eventId, byte openTime, byte reader) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.KONE_RQSTATPIN,
                (byte) ONE_E_FORMAT.STATPINToRUST,
                eventId[0], eventId[1], eventId[2], eventId[3],
                openTime, reader
            };
        }
    }
}
