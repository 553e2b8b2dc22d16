/*
 * Builds a two-byte command, 0x29 followed by the zone byte.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class GetIASStatusPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal GetIASStatusPacket(byte address, byte zone) {
			Address = address;
			Command = new byte[] { 0x29, zone };
		}

		#endregion
	}
}
