/*
 * Builds the parameterless two-byte command 0x22, 0x01 for the controller at the given address.
 */
using DRAREREX.Tools;
using log4net;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class ClearFlashPacket : Packet
	{
		internal ClearFlashPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x22, 0x01 };
		}
	}
}
