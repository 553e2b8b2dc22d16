/*
 * Builds the one-byte command 0x1C, with no arguments, for the given address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class GetInputStatesPacket : Packet
	{
		internal GetInputStatesPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x1C };
		}
	}
}
