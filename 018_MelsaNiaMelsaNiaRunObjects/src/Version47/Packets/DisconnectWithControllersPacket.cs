/*
 * Builds a two-byte command, 0x2C followed by the reconnection time byte.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class DisconnectWithControllersPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal DisconnectWithControllersPacket(byte address, byte timeOfReconnection) {
			Address = address;
			Command = new byte[] { 0x2C, timeOfReconnection };
		}

		#endregion
	}
}
