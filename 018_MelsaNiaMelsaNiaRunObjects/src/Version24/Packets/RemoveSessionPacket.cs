/*
 * Builds the 0x1f 0x04 command followed by the first four event-id bytes; a shorter array throws.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
	internal class RemoveSessionPacket : Packet
	{
		internal RemoveSessionPacket(byte address, byte[] eventId)
		{
			Address = address;
			Command = new byte[] { 0x1f, 0x04, eventId[0], eventId[1], eventId[2], eventId[3] };
		}
	}
}
