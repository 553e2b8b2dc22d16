/*
 * Builds the three-byte command 0x1F, 1, ending in 1 when enable is true and 0 otherwise.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class ChangeOnlineModePacket : Packet
	{
		internal ChangeOnlineModePacket(byte address, bool enable)
		{
			Address = address;
			Command = new byte[] { 0x1F, 1, (byte)(enable ? 1 : 0) };
		}
	}
}
