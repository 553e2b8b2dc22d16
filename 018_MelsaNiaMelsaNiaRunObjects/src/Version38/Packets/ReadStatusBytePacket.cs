/*
 * Builds the single-byte command 0x24 for the addressed controller, with no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class ReadStatusBytePacket : Packet
	{
		internal ReadStatusBytePacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x24};
		}
	}
}
