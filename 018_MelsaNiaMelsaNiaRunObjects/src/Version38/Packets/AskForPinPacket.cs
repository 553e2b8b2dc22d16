/*
 * Same layout as the card request with second byte 0x03: 0x1f, 0x03, four eventId bytes, open
 * time, reader.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class AskForPinPacket : Packet
	{
		internal AskForPinPacket(byte address, byte[] eventId, byte openTime, byte reader)
		{
			Address = address;
			Command = new byte[] {0x1f, 0x03, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader};
		}
	}
}
