/*
 * Builds the 0x30 family of reader maintenance commands. Subcode 0x01 starts a firmware transfer
 * to one reader and 0x02 polls its progress. Subcode 0x03 carries a reader number plus a final
 * selector byte, which is shared by restart, key conversion and NFC key writing.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    internal class UpdateReaderFirmwarePacket : Packet
    {
        /// <summary>
        /// Table and bank are fixed at 5, so only the reader number, baud-rate code and frame
        /// length vary between calls.
        /// </summary>
        internal UpdateReaderFirmwarePacket(byte address, byte readerNumber, byte buadrate, byte frameLength)
        {
            Address = address;
            Command = new byte[]
            {
                0x30,
                0x01,
                readerNumber,
                buadrate, //1 == 9600, 2 == 19200, 3 == 57600, 4 == 115200
                5,// Table number 1-4 size 2kb, 5 - user firmware
                5, // Bank number 1..7
                frameLength //frame length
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
                0x30,
                0x02
            };
        }
    }

    /// <summary>
    /// Ends with selector 0x03 after the reader number.
    /// </summary>
    internal class RestartReaderPacket : Packet
    {
        internal RestartReaderPacket(byte address, byte readerNumber)
        {
            Address = address;
            Command = new byte[]
            {
                0x30,
                0x03,
                readerNumber,
                0x03
            };
        }
    }

    class ConvertKeysPacket : Packet
    {
        /// <summary>
        /// Values 1 and 2 become the final selector byte; RestartReaderPacket uses 3 and
        /// WriteNfcKeysPacket uses 0xFF on the same 0x30 0x03 prefix.
        /// </summary>
        internal enum DirectionCode
        {
            FROM_OLD_TO_NEW = 1,
            FROM_NEW_TO_OLD = 2
        }

        internal ConvertKeysPacket(byte address, byte readerNumber, DirectionCode direction)
        {
            Address = address;
            Command = new byte[]
            {
                0x30,
                0x03, //Send command for updating mifare skipping reader mode
                readerNumber,//Reader number 1-32
                (byte)direction
            };
        }
    }

    class WriteNfcKeysPacket : Packet
    {
        /// <summary>
        /// Same four-byte shape as ConvertKeysPacket, with the selector fixed at 0xFF.
        /// </summary>
        internal WriteNfcKeysPacket(byte address, byte readerNumber)
        {
            Address = address;
            Command = new byte[]
            {
                0x30,
                0x03, //Send command for updating mifare skipping reader mode
                readerNumber,//Reader number 1-32
                0xFF
            };
        }
    }
}
