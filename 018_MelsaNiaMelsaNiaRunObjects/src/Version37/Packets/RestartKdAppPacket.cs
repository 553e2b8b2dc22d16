/*
 * Two-byte TCP_SETDEVSTAT command with the SELRestartKdApp selector.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class RestartKdAppPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal RestartKdAppPacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_SETDEVSTAT, (byte) SEL.SELRestartKdApp
            };
        }
    }
}
