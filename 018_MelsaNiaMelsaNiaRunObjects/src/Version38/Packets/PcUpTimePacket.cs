/*
 * Builds 0x27, 0x03, sharing its first byte with PcInfo and PcTime.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class PcUpTimePacket : Packet
	{
		internal PcUpTimePacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x27, 0x03};
		}
	}
}
