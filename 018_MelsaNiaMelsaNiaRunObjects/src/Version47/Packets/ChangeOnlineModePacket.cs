/*
 * Builds a three-byte command that switches online mode on or off at the given address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class ChangeOnlineModePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal ChangeOnlineModePacket(byte address, bool enable) {
			Address = address;
			// The last byte is 1 when enable is true and 0 otherwise.
			Command = new byte[] { 0x1F, 0x1, (byte)(enable ? 0x1 : 0x0) };
		}

		#endregion
	}
}
