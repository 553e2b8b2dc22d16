/*
 * Builds the one-byte command 0x1C; its only argument is the device address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class GetInputStatesPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal GetInputStatesPacket(byte address) {
            Address = address;
            Command = new byte[]{
                0x1C
            };
        }
    }
}
