/*
 * Builds a 0x1D 0x02 command carrying the time byte and then the count byte for the given address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    internal class DecImpulsePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal DecImpulsePacket(byte address, byte time, byte count) {
            Address = address;
            Command = new byte[]{
                0x1D, 0x02,
                time,
                count
            };
        }
    }
}
