/*
 * Builds a 0x1F 0x05 command from the first four bytes of eventId, then the delay byte. eventId
 * must hold at least four bytes.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class DelayAccessPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal DelayAccessPacket(byte address, byte[] eventId, byte delay) {
            Address = address;
            Command = new byte[]{
                0x1F, 0x05,
                eventId[0],
                eventId[1],
                eventId[2],
                eventId[3],
                delay
            };
        }
    }
}
