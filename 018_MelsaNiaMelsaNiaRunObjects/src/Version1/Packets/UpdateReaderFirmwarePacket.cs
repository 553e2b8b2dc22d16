/*
 * Builds command 0x22, 0x04 followed by the caller's reader number byte.
 */
using MelsaNia.MelsaNiaRun.Packets;
using DRAREREX.Tools;
using log4net;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class UpdateReaderFirmwarePacket : Packet
	{
		internal UpdateReaderFirmwarePacket(byte address, byte readerNumber)
		{
			Address = address;
			Command = new byte[] { 0x22, 0x04, readerNumber };
		}

	}
}
