/*
 * Builds a command for the given address whose body is the single byte 0x1e.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
    class GetReaderStatesPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal GetReaderStatesPacket(byte address) {
            Address = address;
            Command = new byte[] { 0x1e };
        }
    }
}
