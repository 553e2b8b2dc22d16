/*
 * Builds 0x22, the reader address, the card bit count, then eight card bytes. A card array shorter
 * than eight throws IndexOutOfRangeException.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class EmulatePassPacket : Packet
	{
		internal EmulatePassPacket(byte address, byte readerAddress, byte cardBits, byte[] card)
		{
			Address = address;
			Command = new byte[] {0x22, readerAddress, cardBits, card[0], card[1], card[2], card[3], card[4], card[5], card[6], card[7] };
		}
	}
}
