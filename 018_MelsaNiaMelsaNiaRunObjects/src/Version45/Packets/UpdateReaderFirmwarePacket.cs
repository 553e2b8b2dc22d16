/*
 * Builds the seven-byte command 0x30 0x01 carrying a reader number, a baud rate code and a frame
 * length, with two fixed 0x05 bytes between them.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class UpdateReaderFirmwarePacket : MelsaNiaRun.Packets.Packet
    {
        internal UpdateReaderFirmwarePacket(byte address, byte readerNumber, byte buadrate, byte frameLength)
        {
            Address = address;
            Command = new byte[] { 0x30, 0x01, readerNumber, buadrate, 0x05, 0x05, frameLength };
        }
    }
}
