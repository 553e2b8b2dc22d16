/*
 * Builds the two-byte command 0x1d, 0x00 for the given address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class DecOnPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal DecOnPacket(byte address) {
			Address = address;
			Command = new byte[] { 0x1d, 0x00 };
		}

		#endregion
	}
}
