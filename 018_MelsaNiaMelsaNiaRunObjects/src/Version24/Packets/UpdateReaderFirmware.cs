/*
 * Six packets for the 0x22 command family, each sending a fixed subcode after 0x22. ClearFlash
 * sends 0x01, CheckFlashOperationStatus 0xff, MoveHexToFlash 0x02 and its progress check 0x03.
 * UpdateReaderFirmware sends 0x04 and its progress check 0x05.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
	internal class ClearFlashPacket : Packet
	{
		internal ClearFlashPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x22, 0x01 };
		}
	}

	internal class CheckFlashOperationStatusPacket : Packet
	{
		internal CheckFlashOperationStatusPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x22, 0xff };
		}
	}

	internal class MoveHexToFlashPacket : Packet
	{
		internal MoveHexToFlashPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x22, 0x02 };
		}
	}

	internal class CheckProgressMovingHexToFlashPacket : Packet
	{
		internal CheckProgressMovingHexToFlashPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x22, 0x03 };
		}
	}

	internal class UpdateReaderFirmwarePacket : Packet
	{
		internal UpdateReaderFirmwarePacket(byte address, byte readerNumber)
		{
			Address = address;
			// Only this packet takes an argument: the reader number follows the subcode as a third
			// byte.
			Command = new byte[] { 0x22, 0x04, readerNumber };
		}
	}

	internal class CheckProgressUpdateReaderFirmwarePacket : Packet
	{
		internal CheckProgressUpdateReaderFirmwarePacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x22, 0x05 };
		}
	}
}
