/*
 * Reader maintenance commands under code 0x30. Subcommand 0x01 starts a firmware update with a
 * baud rate and frame length, and 0x02 polls progress. Subcommand 0x03 takes a reader number and a
 * mode byte that selects restart (0x03), key conversion (1 or 2) or NFC key writing (0xFF).
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class UpdateReaderFirmwarePacket : Packet
    {
        internal UpdateReaderFirmwarePacket(byte address,
                                            byte readerNumber,
                                            byte buadrate,
                                            byte frameLength)
        {
            Address = address;
            // Two fixed 0x05 bytes sit between the baud rate and the frame length, giving seven
            // bytes in all.
            Command = new byte[] { 0x30, 0x01, readerNumber, buadrate, 0x05, 0x05, frameLength };

        }
    }

    class CheckProgressUpdateReaderFirmwarePacket : Packet
    {
        internal CheckProgressUpdateReaderFirmwarePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x30, 0x02 };
        }
    }

    class RestartReaderPacket : Packet
    {
        internal RestartReaderPacket(byte address,
                                            byte readerNumber)
        {
            Address = address;
            Command = new byte[] { 0x30, 0x03, readerNumber, 0x03 };
        }
    }

    class ConvertKeysPacket : Packet
    {
        /// <summary>
        /// The enum values are sent as the 0x03 mode byte, so they must stay clear of 0x03 and
        /// 0xFF, which the sibling commands use.
        /// </summary>
        internal enum DirectionCode
        {
            FROM_OLD_TO_NEW = 1,
            FROM_NEW_TO_OLD = 2
        };

        internal ConvertKeysPacket(byte address,
                                    byte readerNumber,
                                    DirectionCode direction)
        {
            Address = address;
            Command = new byte[] { 0x30, 0x03, readerNumber, (byte)direction };
        }
    }
    class WriteNfcKeysPacket : Packet
    {
        internal WriteNfcKeysPacket(byte address,
                                            byte readerNumber)
        {
            Address = address;
            Command = new byte[] { 0x30, 0x03, readerNumber, 0xFF };
        }
    }
}
