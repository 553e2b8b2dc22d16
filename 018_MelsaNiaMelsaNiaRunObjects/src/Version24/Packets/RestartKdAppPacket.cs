/*
 * Two packets share the 0x21 command byte. RestartKdAppPacket sends subcode 0x01 and
 * RestartFullPacket sends 0x02, neither with further arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
	internal class RestartKdAppPacket : Packet
	{
		internal RestartKdAppPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x21, 0x01 };
		}
	}

	internal class RestartFullPacket : Packet
	{
		internal RestartFullPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x21, 0x02 };
		}
	}
}
