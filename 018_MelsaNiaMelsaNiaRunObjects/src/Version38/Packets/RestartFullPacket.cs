/*
 * Builds 0x21, 0x02. RestartKdAppPacket differs only in its second byte, 0x01.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class RestartFullPacket : Packet
	{
		internal RestartFullPacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x21, 0x02};
		}
	}
}
