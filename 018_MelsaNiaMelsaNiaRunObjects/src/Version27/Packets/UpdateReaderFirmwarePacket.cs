/*
 * Builds a three-byte command that carries the reader number after two fixed command bytes.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class UpdateReaderFirmwarePacket : Packet
    {
        internal UpdateReaderFirmwarePacket(byte address, byte readerNumber)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0x04, readerNumber };
        }
    }
}
