/*
 * Builds the single-byte 0x1e command for one address, with no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
	internal class GetReaderStatesPacket : Packet
	{
		internal GetReaderStatesPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x1e };// '30 dec
		}
	}
}
