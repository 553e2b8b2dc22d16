/*
 * Builds command 0x30 0x03 for a reader with 0xFF as the last byte, the slot ConvertKeysPacket
 * uses for its direction.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class WriteNfcKeysPacket : MelsaNiaRun.Packets.Packet
    {
        internal WriteNfcKeysPacket(byte address, byte readerNumber)
        {
            Address = address;
            Command = new byte[] { 0x30, 0x03, readerNumber, 0xFF };
        }
    }
}
