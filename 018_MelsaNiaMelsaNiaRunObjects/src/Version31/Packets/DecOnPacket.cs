/*
 * Builds the two-byte command 0x1D 0x00, the counterpart of DecOffPacket's 0x1D 0x01.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    internal class DecOnPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal DecOnPacket(byte address) {
            Address = address;
            Command = new byte[]{
                0x1D, 0
            };
        }
    }
}
