/*
 * Builds a 24-byte 0x1F 0x02 reply to an access request. It holds the first four bytes of eventId,
 * two zero bytes and the reader number cast to a byte. A fixed run of bytes ending in 0xC0
 * follows, then the caller's b23 to b26 as the last four bytes. eventId needs at least four bytes.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class NegativeAccessRequestResponsePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal NegativeAccessRequestResponsePacket(byte address, byte[] eventId, BaseReader reader, byte b23, byte b24, byte b25, byte b26) {
            Address = address;
            byte inputPollTime = reader.Parameters.GetParamAsByte("_acc_in_event");
            Command = new byte[] { 
                0x1F, 0x02, 
                eventId[0],
                eventId[1],
                eventId[2],
                eventId[3],
                0x00,
                0x00,
                (byte) reader.Number, // Номер считывателя.
                0x01,
                0x01,
                0x03,
                0x01,
                0x03,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0xC0,
                b23,
                b24,
                b25,
                b26
            };
        }
    }
}
