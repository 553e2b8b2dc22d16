/*
 * Builds 0x1D, 0x02, then the time and count bytes, passed through unchanged.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class DecImpulsePacket : Packet
	{
		internal DecImpulsePacket(byte address, byte time, byte count)
		{
			Address = address;
			Command = new byte[] {0x1D, 0x02, time, count};
		}
	}
}
