/*
 * Builds 0x21, 0x01. RestartFullPacket differs only in its second byte, 0x02.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class RestartKdAppPacket : Packet
	{
		internal RestartKdAppPacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x21, 0x01};
		}
	}
}
