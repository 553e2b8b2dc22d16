/*
 * Builds the command 48 packets for reader firmware work. Subcode 1 starts an update with reader
 * number, buadrate and frame length. Subcode 2 polls progress. Subcode 3 carries a reader number
 * and a final action byte, and RestartReaderPacket, ConvertKeysPacket and WriteNfcKeysPacket all
 * share it, differing only in that last byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    class UpdateReaderFirmwarePacket : Packet
    {
        internal UpdateReaderFirmwarePacket(byte address, byte readerNumber, byte buadrate, byte frameLength)
        {          
            Address = address;
            // 5 5 - приглашение
            Command = new byte[] { 48, 1, readerNumber, buadrate, 5, 5, frameLength };                
        }
    }

    class CheckProgressUpdateReaderFirmwarePacket : Packet
    {
        internal CheckProgressUpdateReaderFirmwarePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 48, 2 };      
        }
    }

    class RestartReaderPacket : Packet
    {
        internal RestartReaderPacket(byte address, byte readerNumber)
        {
            Address = address;
            Command = new byte[] { 48, 3, readerNumber, 3 };          
        }
    }

    class ConvertKeysPacket : Packet
    {
        internal ConvertKeysPacket(byte address, byte readerNumber, DirectionCode direction)
        {          
            Address = address;
            Command = new byte[] { 48, 3, readerNumber, (byte)direction };

        }

        /// <summary>
        /// These values 1 and 2 become the last byte of the 48/3 command, so they must stay
        /// distinct from 3 (restart) and 255 (NFC keys), which share that byte.
        /// </summary>
        internal enum DirectionCode
        {
            FROM_OLD_TO_NEW = 1,
            FROM_NEW_TO_OLD = 2
        }
    }

    class WriteNfcKeysPacket : Packet
    {
        internal WriteNfcKeysPacket(byte address, byte readerNumber)
        {
            Address = address;
            Command = new byte[] { 48, 3, readerNumber, 255};

        }
    }
}
