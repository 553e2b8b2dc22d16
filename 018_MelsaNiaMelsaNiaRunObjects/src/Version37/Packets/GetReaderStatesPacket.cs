/*
 * One-byte TCP_RQSTATEREADER request with no arguments, sent to the given address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class GetReaderStatesPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal GetReaderStatesPacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQSTATEREADER
            };
        }
    }
}
