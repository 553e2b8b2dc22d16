/*
 * Three commands share opcode 0x23. Subcode 0x01 sets output number for a time and count. The time
 * is split by ByteUtils, with GetSecondByte sent before GetFirstByte. Subcode 0x02 inverts one
 * output, and 0xFF reads output status. Number and count keep only their low byte.
 */
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Utils;

namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class SetOutputState : Packet {
        internal SetOutputState(byte address, int number, int time, int count) {
            Address = address;
            Command = new byte[] {
                0x23,
                0x01,
                (byte)number,
                ByteUtils.GetSecondByte(time),
                ByteUtils.GetFirstByte(time),
                (byte)count
            };
        }
    }

    class InverseOutputState : Packet {
        internal InverseOutputState(byte address, int number) {
            Address = address;
            Command = new byte[] {
                0x23,
                0x02,
                (byte)number
            };
        }
    }

    class ReadOutputsStatus : Packet {
        internal ReadOutputsStatus(byte address) {
            Address = address;
            Command = new byte[] { 0x23, 0xFF };
        }
    }
}
