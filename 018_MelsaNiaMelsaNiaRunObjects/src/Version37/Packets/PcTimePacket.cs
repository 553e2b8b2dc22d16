/*
 * Two-byte TCP_RQINFOPARAM request with the PCINFOTIME selector.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class PcTimePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal PcTimePacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQINFOPARAM, (byte) PCINFORMATION.PCINFOTIME
            };
        }
    }
}
