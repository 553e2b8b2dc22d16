/*
 * One-byte TCP_RQSR request that reads the status byte; ClearStatusBytePacket is its clearing
 * counterpart.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class ReadStatusBytePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal ReadStatusBytePacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQSR
            };
        }
    }
}
