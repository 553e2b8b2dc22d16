/*
 * Builds the command 0x21 0x01, the subcode beside RestartFullPacket's 0x02.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class RestartKdAppPacket : Packet {
        internal RestartKdAppPacket(byte address) {
            Address = address;
            Command = new byte[] { 0x21, 0x01 };
        }
    }

    
}
