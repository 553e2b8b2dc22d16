/*
 * Builds the single-byte command 0x24; the device address is its only argument.
 */
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Utils;

namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class ReadStatusBytePacket : Packet {
        internal ReadStatusBytePacket(byte address) {
            Address = address;
            Command = new byte[] { 0x24 };
        }
    }
}
