/*
 * Builds the TCP_CLSRC command from a two-byte sequence; any other length throws
 * ArgumentException, and a null SEQ fails on its Length check.
 */
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class ClearStatusBytePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal ClearStatusBytePacket(byte address, byte[] SEQ) {
            if (SEQ.Length != 2)
                throw new ArgumentException("SEQ");
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_CLSRC,
                SEQ[0], SEQ[1]
            };
        }
    }
}
