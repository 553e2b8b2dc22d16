/*
 * Builds a seven-byte command from an event id and a delay byte.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class DelayAccessPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal DelayAccessPacket(byte address, byte[] eventId, byte delay) {
			Address = address;
			// The first four bytes of eventId are copied in order, so eventId needs at least four
			// bytes.
			Command = new byte[] { 0x1F, 0x05, eventId[0], eventId[1], eventId[2], eventId[3], delay };
		}

		#endregion
	}
}
