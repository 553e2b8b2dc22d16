/*
 * Builds the two-byte command 0x1D 0x01, which differs from DecOnPacket only in its second byte.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    internal class DecOffPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal DecOffPacket(byte address) {
            Address = address;
            Command = new byte[]{
                0x1D, 1
            };
        }
    }
}
