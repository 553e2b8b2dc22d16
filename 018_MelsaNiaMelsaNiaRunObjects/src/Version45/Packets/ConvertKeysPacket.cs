/*
 * Builds a four-byte command, 0x30 0x03, that names a reader and a key conversion direction; the
 * direction's enum value is cast straight into the fourth byte.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class ConvertKeysPacket : MelsaNiaRun.Packets.Packet
    {
        internal ConvertKeysPacket(byte address, byte readerNumber, DirectionCode direction)
        {
            Address = address;
            Command = new byte[] { 0x30, 0x03, readerNumber, (byte)direction };
        }

        internal enum DirectionCode
        {
            FROM_OLD_TO_NEW = 0x01,
            FROM_NEW_TO_OLD = 0x02
        }
    }
}
