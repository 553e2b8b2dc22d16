/*
 * Two-byte TCP_SETEXTOUT request with MHOutStatus, reading the outputs rather than setting them.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class ReadOutputsStatus : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal ReadOutputsStatus(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_SETEXTOUT, (byte) MHOUT.MHOutStatus
            };
        }
    }
}
