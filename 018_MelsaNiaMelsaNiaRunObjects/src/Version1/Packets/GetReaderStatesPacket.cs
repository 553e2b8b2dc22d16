/*
 * Builds the single-byte command 0x1E, carrying nothing but the target address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class GetReaderStatesPacket : Packet
	{
		internal GetReaderStatesPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x1E };
		}
	}
}
