/*
 * Builds 0x27, 0x02, sharing its first byte with PcInfo and PcUpTime.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class PcTimePacket : Packet
	{
		internal PcTimePacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x27, 0x02};
		}
	}
}
