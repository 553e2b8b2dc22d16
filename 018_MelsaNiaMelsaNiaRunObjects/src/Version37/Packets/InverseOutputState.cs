/*
 * Sends TCP_SETEXTOUT with the MHOutSwitch subcommand; number is cast to a byte, so 256 wraps to
 * 0.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class InverseOutputState : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal InverseOutputState(byte address, int number) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_SETEXTOUT, (byte) MHOUT.MHOutSwitch,
                (byte) number
            };
        }
    }
}
