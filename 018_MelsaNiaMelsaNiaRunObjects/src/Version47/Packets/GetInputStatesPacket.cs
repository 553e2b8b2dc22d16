/*
 * Builds a command for the given address whose body is the single byte 0x1c.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
    class GetInputStatesPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal GetInputStatesPacket(byte address) {
            Address = address;
            Command = new byte[] { 0x1c };
        }
    }
}
