/*
 * Builds an eight-byte controller command that carries an event id, an open time and a reader
 * number.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class AskForPinPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal AskForPinPacket(byte address, byte[] eventId, byte openTime, byte reader) {
			Address = address;
			// This is the AskForCardPacket layout with 0x03 as the second byte instead of 0x06. It
			// needs at least four eventId bytes.
			Command = new byte[] { 0x1F, 0x03, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader };
		}

		#endregion
	}
}
