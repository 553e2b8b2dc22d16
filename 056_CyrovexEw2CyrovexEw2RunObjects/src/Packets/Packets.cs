using System;

namespace CyrovexEw2.CyrovexEw2Run.Packets {
    /// <summary>Command codes of the controller bus.</summary>
    internal static class CommandCodes {
        internal const byte PING = 0x01;
        internal const byte SET_TIME = 0x02;
        internal const byte ASYNC_MODE = 0x03;
        internal const byte READ_LOG = 0x10;
        internal const byte MARK_LOG_AS_READ = 0x11;
        internal const byte REMOVE_ALL_EVENTS = 0x12;
        internal const byte READ_MEMORY = 0x20;
        internal const byte WRITE_MEMORY = 0x21;
    }

    /// <summary>Asynchronous event sending of a controller; the driver keeps it off.</summary>
    internal enum AsyncModeOptions : byte {
        FUCK_ASYNC = 0x00,
    }

    internal class PingPacket : Packet {
        internal PingPacket(byte address) : base(address, CommandCodes.PING, new byte[0]) { }
    }

    /// <summary>Reply: Command[0] events left in the log, Command[1] a Codes value, then the oldest unread record.</summary>
    internal class ReadLogPacket : Packet {
        internal ReadLogPacket(byte address) : base(address, CommandCodes.READ_LOG, new byte[0]) { }
    }

    internal class MarkLogAsReadPacket : Packet {
        internal MarkLogAsReadPacket(byte address) : base(address, CommandCodes.MARK_LOG_AS_READ, new byte[0]) { }
    }

    internal class RemoveAllEventsPacket : Packet {
        internal RemoveAllEventsPacket(byte address) : base(address, CommandCodes.REMOVE_ALL_EVENTS, new byte[0]) { }
    }

    /// <summary>The time in the four packed bytes of an event record (see CyrovexEw2System.parseEvent).</summary>
    internal class SetTimePacket : Packet {
        internal SetTimePacket(byte address, DateTime dt) : base(address, CommandCodes.SET_TIME, new byte[] {
                (byte)(((dt.Minute & 0x3) << 6) | dt.Second),
                (byte)(((dt.Hour & 0xF) << 4) | (dt.Minute >> 2)),
                (byte)(((dt.Month & 0x3) << 6) | (dt.Day << 1) | (dt.Hour >> 4)),
                (byte)(((dt.Year - 2000) << 2) | (dt.Month >> 2)) }) { }
    }

    internal class AsyncModePacket : Packet {
        internal AsyncModePacket(byte address, AsyncModeOptions mode, byte param1, byte param2, byte param3, byte param4)
            : base(address, CommandCodes.ASYNC_MODE, new byte[] { (byte)mode, param1, param2, param3, param4 }) { }
    }

    /// <summary>Reply: the bytes read.</summary>
    internal class ReadFromMemoryPacket : Packet {
        internal ReadFromMemoryPacket(byte address, int memoryAddress, int count)
            : base(address, CommandCodes.READ_MEMORY, new byte[] {
                (byte)(memoryAddress >> 16), (byte)(memoryAddress >> 8), (byte)memoryAddress, (byte)count }) { }
    }

    internal class WriteInMemoryPacket : Packet {
        internal WriteInMemoryPacket(byte address, int memoryAddress, byte[] data)
            : base(address, CommandCodes.WRITE_MEMORY, build(memoryAddress, data)) { }

        private static byte[] build(int memoryAddress, byte[] data) {
            byte[] result = new byte[4 + data.Length];
            result[0] = (byte)(memoryAddress >> 16);
            result[1] = (byte)(memoryAddress >> 8);
            result[2] = (byte)memoryAddress;
            result[3] = (byte)data.Length;
            Array.Copy(data, 0, result, 4, data.Length);
            return result;
        }
    }
}
