/*
 * Builds the one-byte command 0x1E; only the device address varies.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    internal class GetReaderStatesPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal GetReaderStatesPacket(byte address) {
            Address = address;
            Command = new byte[]{0x1E
            };
        }
    }
}
