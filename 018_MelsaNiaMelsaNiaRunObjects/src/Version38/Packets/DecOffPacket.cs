/*
 * Builds the two-byte command 0x1D, 0x01. Only the address varies.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class DecOffPacket : Packet
	{
		internal DecOffPacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x1D, 0x01};
		}
	}
}
