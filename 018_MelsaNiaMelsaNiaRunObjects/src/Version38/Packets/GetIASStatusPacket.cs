/*
 * Builds 0x29 followed by the zone byte for the addressed controller.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class GetIASStatusPacket : Packet
	{
		internal GetIASStatusPacket(byte address, byte zone)
		{
			Address = address;
			Command = new byte[] {0x29, zone};
		}
	}
}
