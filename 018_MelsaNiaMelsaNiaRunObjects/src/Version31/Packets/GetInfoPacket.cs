/*
 * Three query commands share opcode 0x27 and differ only in the second byte. PcInfoPacket sends
 * 0x01, PcTimePacket 0x02 and PcUpTimePacket 0x03. Each takes only the device address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    internal class PcInfoPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal PcInfoPacket(byte address) {
            Address = address;
            Command = new byte[] { 
                0x27,
                0x01
            };
        }
    }

    /// <summary>
    /// Same opcode as PcInfoPacket, with subcode 0x02.
    /// </summary>
    internal class PcTimePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal PcTimePacket(byte address) {
            Address = address;
            Command = new byte[] { 
                0x27, 
                0x02
            };
        }
    }

    internal class PcUpTimePacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal PcUpTimePacket(byte address) {
            Address = address;
            Command = new byte[] {
                0x27,
                0x03
            };
        }
    }
}
