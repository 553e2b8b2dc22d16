/*
 * Builds the two-byte command 0x22, 0x02 for the controller at the given address, without
 * arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;
using log4net;
using DRAREREX.Tools;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class MoveHexToFlashPacket : Packet
	{
		internal MoveHexToFlashPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x22, 0x02 };
		}
	}
}
