/*
 * Builds a 0x25 command followed by both SEQ bytes. Any SEQ that isn't exactly two bytes long is
 * rejected with ArgumentException before the address is set.
 */
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Utils;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class ClearStatusBytePacket : Packet {
        internal ClearStatusBytePacket(byte address, byte[] SEQ) {
            if(SEQ.Length != 2)
                throw new ArgumentException(@"SEQ");
            Address = address;
            Command = new byte[] { 
                0x25,
                SEQ[0],
                SEQ[1]
            };
        }
    }
}
