/*
 * Firmware-update commands from a hex file, all prefixed 0x22 and told apart by a subcode. The
 * subcodes are clear flash (0x01), move the hex into flash (0x02) and update one numbered reader's
 * firmware (0x04). Status polls use 0xFF for the flash operation, 0x03 for the move and 0x05 for
 * the reader update. Each command carries only the device address; the reader update also sends
 * the reader number as a third byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version20.Packets
{
    class ClearFlashPacket : Packet
    {
        internal ClearFlashPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0x01 };
        }
    }
    class CheckFlashOperationStatusPacket : Packet
    {
        internal CheckFlashOperationStatusPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0xFF };
        }
    }
    class MoveHexToFlashPacket : Packet
    {
        internal MoveHexToFlashPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0x02 };
        }
    }
    class CheckProgressMovingHexToFlashPacket : Packet
    {
        internal CheckProgressMovingHexToFlashPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0x03 };
        }
    }
    class UpdateReaderFirmwarePacket : Packet
    {
        internal UpdateReaderFirmwarePacket(byte address, byte readerNumber)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0x04, readerNumber };
        }
    }
    class CheckProgressUpdateReaderFirmwarePacket : Packet
    {
        internal CheckProgressUpdateReaderFirmwarePacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0x05 };
        }
    }
}
