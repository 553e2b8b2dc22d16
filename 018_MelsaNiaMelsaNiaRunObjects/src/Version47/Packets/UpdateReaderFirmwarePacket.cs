/*
 * Defines five fixed-layout commands that all start with 0x30 and a sub-code. The 0x01 frame
 * carries a reader number, a baud byte, two fixed 0x05 values and a frame length. The 0x02 frame
 * has no further data. Three classes share sub-code 0x03 followed by a reader number and are told
 * apart only by the last byte.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class UpdateReaderFirmwarePacket : Packet
    {
        internal UpdateReaderFirmwarePacket(byte address, byte readerNumber, byte buadrate, byte frameLength)
        {
            Address = address;
            Command = new byte[]
                          {
                              0x30, // CheckH-0197/2013 21/07/2014 Amended Command
                              0x01,
                              readerNumber, // reader
                              buadrate, // speed - 9600
                              0x05, // Bytes to skip
                              0x05, // Bytes to encode
                              frameLength
                          };
        }
    }
    internal class CheckProgressUpdateReaderFirmwarePacket : Packet
    {
        internal CheckProgressUpdateReaderFirmwarePacket(byte address)
        {
            Address = address;
            Command = new byte[]
            {
                0x30, // CheckH-0197/2013 21/07/2014 Amended Command
                0x02
            };
        }
    }
    internal class RestartReaderPacket : Packet
    {
        internal RestartReaderPacket(byte address, byte readerNumber)
        {
            Address = address;
            Command = new byte[]
                          {
                              0x30, // CheckH-0197/2013 21/07/2014 Amended Command
                              0x03,
                              readerNumber, // reader
                              0x03
                          };
        }
    }

    /// <summary>
    /// The direction byte is the enum's numeric value, 0x01 or 0x02.
    /// </summary>
    internal class ConvertKeysPacket : Packet
    {
        internal ConvertKeysPacket(byte address, byte readerNumber, DirectionCode direction)
        {
            Address = address;
            Command = new byte[]
            {
                0x30,
                0x03,
                readerNumber,
                (byte)direction
            };
        }

        /// <summary>
        /// These values differ from the 0x03 sent by RestartReaderPacket and the 0xFF sent by
        /// WriteNfcKeysPacket; that last byte is all that separates the three sub-code 0x03
        /// commands.
        /// </summary>
        internal enum DirectionCode
        {
            FROM_OLD_TO_NEW = 0x01,
            FROM_NEW_TO_OLD = 0x02
        }
    }

    /// <summary>
    /// This has the same shape as the key conversion command, with 0xFF in place of a direction.
    /// </summary>
    internal class WriteNfcKeysPacket : Packet
    {
        internal WriteNfcKeysPacket(byte address, byte readerNumber)
        {
            Address = address;
            Command = new byte[]
            {
                0x30,
                0x03,
                readerNumber,
                0xFF
            };
        }
    }
}
