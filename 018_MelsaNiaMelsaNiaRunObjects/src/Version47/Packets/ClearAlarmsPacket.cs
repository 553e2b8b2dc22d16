/*
 * Builds a two-byte command addressed to one reader on the controller.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets {
    internal class ClearAlarmsPacket : Packet {
        #region первичный, базовый конструктор

        internal ClearAlarmsPacket(byte address, byte readerAddress) {
			Address = address;
			// The layout is the fixed byte 0x26 followed by the reader address as given.
			Command = new byte[] { 0x26, readerAddress };
		}

		#endregion
	}
}
