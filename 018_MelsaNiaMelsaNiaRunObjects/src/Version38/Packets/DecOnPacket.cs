/*
 * Builds the two-byte command 0x1D, 0x00. Only the address varies.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class DecOnPacket : Packet
	{
		internal DecOnPacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x1D, 0x00};
		}
	}
}
