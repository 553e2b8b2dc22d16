/*
 * Builds a command for the given address whose body is the single byte 0x31.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class CloseConnectionPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal CloseConnectionPacket(byte address) {
			Address = address;
			Command = new byte[] { 0x31 };
		}

		#endregion
	}
}
