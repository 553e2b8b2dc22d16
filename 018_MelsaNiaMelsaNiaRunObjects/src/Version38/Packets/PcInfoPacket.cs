/*
 * Builds 0x27, 0x01. PcTime and PcUpTime differ only in this second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class PcInfoPacket : Packet
	{
		internal PcInfoPacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x27, 0x01};
		}
	}
}
