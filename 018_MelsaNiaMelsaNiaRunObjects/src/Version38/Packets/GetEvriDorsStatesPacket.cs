/*
 * Builds the one-byte command 0x2B, with no arguments beyond the address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class GetEvriDorsStatesPacket : Packet
	{
		internal GetEvriDorsStatesPacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x2B};
		}
	}
}
