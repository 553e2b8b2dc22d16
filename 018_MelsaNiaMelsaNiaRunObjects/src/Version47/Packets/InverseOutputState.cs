/*
 * Builds a three-byte command, 0x23, 0x02 and an output number.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class InverseOutputState : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal InverseOutputState(byte address, int number) {
			Address = address;
			// The cast keeps only the low eight bits in the default unchecked context, so 258
			// becomes 2.
			Command = new byte[] { 0x23, 0x02, (byte)number };
		}

		#endregion
	}
}
