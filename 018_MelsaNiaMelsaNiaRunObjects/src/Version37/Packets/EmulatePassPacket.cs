/*
 * Emulates a card at a reader: 11 bytes made of opcode, reader, bit count and eight card bytes, so
 * card needs at least eight entries.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class EmulatePassPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal EmulatePassPacket(byte address, byte readerAddress, byte cardBits, byte[] card) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQCARDEM, readerAddress,
                cardBits, card[0], card[1], card[2], card[3],
                card[4], card[5], card[6], card[7]
            };
        }
    }
}
