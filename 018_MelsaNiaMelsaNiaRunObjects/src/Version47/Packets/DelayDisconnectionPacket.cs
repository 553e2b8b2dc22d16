/*
 * Builds a two-byte command, 0x2e followed by a time byte.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class DelayDisconnectionPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal DelayDisconnectionPacket(byte address, byte time) {
			Address = address;
			Command = new byte[] { 0x2e, time };
		}

		#endregion
	}
}
