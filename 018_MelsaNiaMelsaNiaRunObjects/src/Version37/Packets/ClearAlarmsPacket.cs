/*
 * Two-byte clear-alarms command (TCP_RQADC) for the reader at readerAddress.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class ClearAlarmsPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal ClearAlarmsPacket(byte address, byte readerAddress) {
            Address = address;
            Command = new[] {
                (byte) OperationCodes.TCP_RQADC,
                readerAddress
            };
        }
    }
}
