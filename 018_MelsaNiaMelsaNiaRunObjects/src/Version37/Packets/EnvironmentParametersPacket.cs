/*
 * One-byte TCP_RQINTERNALPARAM request with no arguments, sent to the given address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class EnvironmentParametersPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal EnvironmentParametersPacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQINTERNALPARAM
            };
        }
    }
}
