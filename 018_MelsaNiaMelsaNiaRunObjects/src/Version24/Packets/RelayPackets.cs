/*
 * Three packets share the 0x1d command byte and differ in the second byte. DecOn sends 0x00,
 * DecOff sends 0x01, and DecImpulse sends 0x02 followed by time and count bytes.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version24.Packets
{
	internal class DecOnPacket : Packet
	{
		internal DecOnPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x1d, 0x00 };
		}
	}

	internal class DecOffPacket : Packet
	{
		internal DecOffPacket(byte address)
		{
			Address = address;
			Command = new byte[] { 0x1d, 0x01 };
		}
	}

	internal class DecImpulsePacket : Packet
	{
		internal DecImpulsePacket(byte address, byte time, byte count)
		{
			Address = address;
			Command = new byte[] { 0x1d, 0x02, time, count };
		}
	}
}
