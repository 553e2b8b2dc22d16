/*
 * Builds the one-byte command 0x1E. Only the target address varies.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class GetReaderStatesPacket : Packet
	{
		internal GetReaderStatesPacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x1E};
		}
	}
}
