/*
 * Builds the two-byte command 0x1d, 0x01 for the given address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class DecOffPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal DecOffPacket(byte address) {
			Address = address;
			Command = new byte[] { 0x1d, 0x01 };
		}

		#endregion
	}
}
