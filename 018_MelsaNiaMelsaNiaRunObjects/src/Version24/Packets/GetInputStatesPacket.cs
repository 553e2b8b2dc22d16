/*
 * Builds the single-byte 0x1c command for one address, with no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
	internal class GetInputStatesPacket : Packet
	{
		internal GetInputStatesPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x1c };
		}
	}
}
