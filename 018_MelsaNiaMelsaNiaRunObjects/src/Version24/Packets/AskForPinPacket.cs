/*
 * Builds the 0x1f 0x03 command carrying the four-byte event id and an open-time byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
	internal class AskForPinPacket : Packet
	{
		internal AskForPinPacket(byte address, byte[] eventId, byte openTime)
		{
			Address = address;
			Command = new byte[] { 0x1f, 0x03, eventId[0], eventId[1], eventId[2], eventId[3], openTime };
		}
	}
}
