/*
 * One-byte TCP_RQSTATEINPUT request with no arguments, sent to the given address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class GetInputStatesPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal GetInputStatesPacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQSTATEINPUT
            };
        }
    }
}
