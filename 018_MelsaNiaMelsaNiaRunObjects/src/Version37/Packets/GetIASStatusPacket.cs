/*
 * Two-byte TCP_RQSTATIAS request; the second byte selects the zone.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class GetIASStatusPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal GetIASStatusPacket(byte address, byte zone) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQSTATIAS, zone
            };
        }
    }
}
