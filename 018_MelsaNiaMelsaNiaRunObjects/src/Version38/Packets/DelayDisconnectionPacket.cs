/*
 * Builds 0x2E followed by a single time byte for the addressed controller.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class DelayDisconnectionPacket : Packet
	{
		internal DelayDisconnectionPacket(byte address, byte time)
		{
			Address = address;
			Command = new byte[] {0x2E, time};
		}
	}
}
