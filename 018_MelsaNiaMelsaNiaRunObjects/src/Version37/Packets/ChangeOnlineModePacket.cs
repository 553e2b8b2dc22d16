/*
 * Three-byte session command in ONLINEToRUST format whose last byte is 1 to enable online mode and
 * 0 to disable it.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class ChangeOnlineModePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal ChangeOnlineModePacket(byte address, bool enable) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.KONE_RQSESSTOUCH,
                (byte) ONE_E_FORMAT.ONLINEToRUST,
                enable ? (byte) 1 : (byte) 0
            };
        }
    }
}
