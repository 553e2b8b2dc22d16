/*
 * Builds the one-byte command 0x1C. Only the target address varies.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class GetInputStatesPacket : Packet
	{
		internal GetInputStatesPacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x1C};
		}
	}
}
