/*
 * Sends 0x1F, 0x01 and a flag byte, which is 1 when enable is true and 0 otherwise.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class ChangeOnlineModePacket : Packet
	{
		internal ChangeOnlineModePacket(byte address, bool enable)
		{
			Address = address;
			Command = new byte[] {0x1F, 0x01, (byte) (enable ? 1 : 0)};
		}
	}
}
