/*
 * Builds the command 0x21 0x02, sharing opcode 0x21 with RestartKdAppPacket's 0x01.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class RestartFullPacket : Packet {
        internal RestartFullPacket(byte address) {
            Address = address;
            Command = new byte[] { 0x21, 0x02 };
        }
    }

    
}
