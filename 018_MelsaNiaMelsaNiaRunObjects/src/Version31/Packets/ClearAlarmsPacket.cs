/*
 * Builds the two-byte command 0x26 followed by the reader address, sent to the given device
 * address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class ClearAlarmsPacket : Packet {
        internal ClearAlarmsPacket(byte address, byte readerAddress) {
            Address = address;
            Command = new byte[] { 0x26, readerAddress };
        }
    }
}
