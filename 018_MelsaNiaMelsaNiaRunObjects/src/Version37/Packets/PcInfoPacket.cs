/*
 * Two-byte TCP_RQINFOPARAM request with the PCINFODATA selector.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class PcInfoPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal PcInfoPacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQINFOPARAM, (byte) PCINFORMATION.PCINFODATA
            };
        }
    }
}
