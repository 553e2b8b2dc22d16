/*
 * One-byte TCP_RQSTATEKONECNN request with no arguments, sent to the given address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class GetEvriDorsStatesPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal GetEvriDorsStatesPacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQSTATEKONECNN
            };
        }
    }
}
