/*
 * Builds a command for the given address whose body is the single byte 0x28.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class EnvironmentParametersPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal EnvironmentParametersPacket(byte address) {
			Address = address;
			Command = new byte[] { 0x28 };
		}

		#endregion
	}
}
