/*
 * Two-byte TCP_RQINFOPARAM request with the PCINFOUPTIME selector, differing from PcInfoPacket
 * only in that byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class PcUpTimePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal PcUpTimePacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQINFOPARAM, (byte) PCINFORMATION.PCINFOUPTIME
                       };
        }
    }
}
