/*
 * Builds the two-byte command 0x23, 0xff. It shares its first byte with SetOutputState and
 * InverseOutputState.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
    class ReadOutputsStatus : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal ReadOutputsStatus(byte address) {
            Address = address;
            Command = new byte[] { 0x23, 0xff };
        }
    }
}
