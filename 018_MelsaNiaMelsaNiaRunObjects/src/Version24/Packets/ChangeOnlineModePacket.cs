/*
 * Builds a three-byte command whose last byte is 1 when enabled and 0 otherwise.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
	internal class ChangeOnlineModePacket : Packet
	{
		internal ChangeOnlineModePacket(byte address, bool enable)
		{
			Address = address;
			Command = new byte[] { 0x1f, 0x01, (byte)(enable ? 0x01 : 0x00) };
		}
	}
}
