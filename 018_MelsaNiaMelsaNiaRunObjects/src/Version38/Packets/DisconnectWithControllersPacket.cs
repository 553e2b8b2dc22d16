/*
 * Builds 0x2C followed by the reconnection time byte, which is passed through unchanged to the
 * controller.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version38.Packets
{
	internal class DisconnectWithControllersPacket : Packet
	{
		internal DisconnectWithControllersPacket(byte address, byte timeOfReconnection)
		{
			Address = address;
			Command = new byte[] {0x2C, timeOfReconnection};
		}
	}
}
