/*
 * Builds command 0x1F, 4 followed by the first four bytes of eventId, which must hold at least
 * four.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
	class RemoveSessionPacket : Packet
	{
		internal RemoveSessionPacket(byte address, byte[] eventId)
		{
			Address = address;
			
			Command = new byte[] { 0x1F, 4, eventId[0], eventId[1], eventId[2], eventId[3] };
		}
	}
}
