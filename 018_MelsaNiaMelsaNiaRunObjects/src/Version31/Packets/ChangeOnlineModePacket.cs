/*
 * Builds a 0x1F 0x01 command whose third byte is 1 when enable is true and 0 otherwise.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class ChangeOnlineModePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal ChangeOnlineModePacket(byte address, bool enable) {
            Address = address;
            Command = new byte[] {
                0x1F, 0x01,
                (byte) (enable ? 0x01 : 0x00)
            };
        }
    }
}
