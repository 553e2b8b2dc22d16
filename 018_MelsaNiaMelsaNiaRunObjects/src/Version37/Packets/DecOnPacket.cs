/*
 * Relay output commands sharing the TCP_RLYRQOUT opcode; the second byte picks on, off or impulse
 * from DECRLY.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class DecOnPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal DecOnPacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RLYRQOUT,
                (byte) DECRLY.DecOn
            };
        }
    }

    internal class DecOffPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal DecOffPacket(byte address) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RLYRQOUT,
                (byte) DECRLY.DecOff
            };
        }
    }

    /// <summary>
    /// The impulse variant adds time and count bytes, making four bytes against two for on and off.
    /// </summary>
    internal class DecImpulsePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal DecImpulsePacket(byte address, byte time, byte count) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RLYRQOUT,
                (byte) DECRLY.DecImpulse, time, count,
            };
        }
    }
}
