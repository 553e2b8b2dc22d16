/*
 * Builds a six-byte command that sets an output, from an output number, a time and a count.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class SetOutputState : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal SetOutputState(byte address, int number, int time, int count) {
			Address = address;
			// Time is split into two bytes, GetSecondByte's result first and then GetFirstByte's.
			// Number and count keep only their low eight bits.
			Command = new byte[] { 0x23, 0x01, (byte)number, ByteUtils.GetSecondByte(time), ByteUtils.GetFirstByte(time), (byte)count };
		}
		#endregion
		}
}
