/*
 * Builds the one-byte command 0x28, with no arguments beyond the address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class EnvironmentParametersPacket : Packet
	{
		internal EnvironmentParametersPacket(byte address)
		{
			Address = address;
			Command = new byte[] {0x28};
		}
	}
}
