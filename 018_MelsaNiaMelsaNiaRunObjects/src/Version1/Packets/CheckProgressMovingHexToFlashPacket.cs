/*
 * Builds the two-byte command 0x22, 0x03 for one controller address; it carries no parameters.
 */
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;
using log4net;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class CheckProgressMovingHexToFlashPacket : Packet
	{
		internal CheckProgressMovingHexToFlashPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x22, 0x03 };
		}
	}
}
