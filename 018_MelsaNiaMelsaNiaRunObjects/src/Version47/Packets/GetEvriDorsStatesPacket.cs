/*
 * Builds a command for the given address whose body is the single byte 0x2b.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class GetEvriDorsStatesPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal GetEvriDorsStatesPacket(byte address) {
			Address = address;
			Command = new byte[] { 0x2b };
		}

		#endregion
	}
}
