/*
 * Builds 0x1f, 0x04 and the first four eventId bytes. Any eventId bytes past the fourth are
 * ignored.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class RemoveSessionPacket : Packet
	{
		internal RemoveSessionPacket(byte address, byte[] eventId)
		{
			Address = address;
			Command = new byte[] {0x1f, 0x04, eventId[0], eventId[1], eventId[2], eventId[3]};
		}
	}
}
