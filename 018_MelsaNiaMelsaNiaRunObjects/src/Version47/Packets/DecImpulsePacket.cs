/*
 * Builds a four-byte command that carries a time byte and a count byte.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class DecImpulsePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal DecImpulsePacket(byte address, byte time, byte count) {
			Address = address;
			// This shares 0x1d with DecOnPacket and DecOffPacket and differs in the second byte,
			// 0x02.
			Command = new byte[] { 0x1d, 0x02, time, count };
		}

		#endregion
	}
}
