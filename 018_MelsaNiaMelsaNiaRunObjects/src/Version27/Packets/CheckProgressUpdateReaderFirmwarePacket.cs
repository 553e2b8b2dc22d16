/*
 * Builds a fixed two-byte query with no parameters; the reader to check is not named, unlike in
 * UpdateReaderFirmwarePacket.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class CheckProgressUpdateReaderFirmwarePacket : Packet
    {
        internal CheckProgressUpdateReaderFirmwarePacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0x05 };
        }
    }
}
