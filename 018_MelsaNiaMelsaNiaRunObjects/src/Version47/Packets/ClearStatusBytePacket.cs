/*
 * Builds a three-byte command that carries a two-byte sequence value.
 */
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
	class ClearStatusBytePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
		#region первичный, базовый конструктор

		internal ClearStatusBytePacket(byte address, byte[] SEQ) {
			// SEQ must hold exactly two bytes, otherwise ArgumentException is thrown. A null SEQ
			// throws when Length is read.
			if(SEQ.Length != 2) {
				throw new ArgumentException("SEQ");
			}
			Address = address;
			Command = new byte[] { 0x25, SEQ[0], SEQ[1] };
		}

		#endregion
	}
}
