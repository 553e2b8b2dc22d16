/*
 * Builds the argument-free two-byte command 0x22, 0xFF, the sub-code 0xFF in the 0x22 group.
 */
using DRAREREX.Tools;
using MelsaNia.MelsaNiaRun.Packets;
using log4net;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class CheckFlashOperationStatusPacket : Packet
	{
		internal CheckFlashOperationStatusPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x22, 0xFF };
		}
	}
}
