/*
 * Builds an eleven-byte command from a reader address, a card bit count and eight card bytes.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class EmulatePassPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal EmulatePassPacket(byte address, byte readerAddress, byte cardBits, byte[] card) {
			Address = address;
			// card[0] through card[7] are copied in order, so card needs at least eight bytes or
			// indexing throws.
			Command = new byte[]{ 0x22, readerAddress, cardBits, card[0], card[1], card[2], card[3], card[4], card[5], card[6], card[7] };
		}

		#endregion
	}
}
