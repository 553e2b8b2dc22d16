/*
 * Builds two reader-key packets that share the 0x30, 0x03, readerNumber prefix and differ only in
 * the last byte. ConvertKeysPacket uses a direction code there, and WriteNfcKeysPacket uses 0xFF.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    class ConvertKeysPacket : Packet
    {
        /// <summary>
        /// The enum's numeric value is cast directly into the fourth command byte, so 0x01 or 0x02
        /// goes out on the wire.
        /// </summary>
        internal enum DirectionCode
        {
            FROM_OLD_TO_NEW = 0x01,
            FROM_NEW_TO_OLD = 0x02
        }

        internal ConvertKeysPacket(byte address, byte readerNumber, DirectionCode direction)
        {
            Address = address;
            //CMD1 | CMD2 | 僅支援讀卡機的地址 0xF1 | 讀取卡號的SAM_B
            Command = new byte[] { 0x30, 0x03, readerNumber, (byte)direction };
        }
    }

    class WriteNfcKeysPacket : Packet
    {
        internal WriteNfcKeysPacket(byte address, byte readerNumber)
        {
            Address = address;
            Command = new byte[] { 0x30, 0x03, readerNumber, 0xFF };
        }
    }
}
