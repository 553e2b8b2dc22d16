/*
 * Builds the GatePacket requests sent to a controller at a one-byte bus address, and maps command
 * bytes to short names for display. Each factory picks a GateCommand and a payload. The memory
 * read and write helpers share a five-byte header: bank, area byte, byte count, then a 16-bit
 * offset with the high byte first, and writes append their data after it. The name table is filled
 * once in the static constructor from GateCommand's Description attributes and is only read
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace QuadeDor
{
    internal static class Commands
    {
        static Dictionary<byte, string> _commandDescrSync;

        /// <summary>
        /// Command byte of the controller's result reply ("Result " below): first data byte 0x55
        /// is ACK, 0xAA is NACK.
        /// </summary>
        internal const byte ACK_NACK = 0x55;

        /// <summary>
        /// Add throws on a repeated key, so a GateCommand value equal to 0x55 or to another
        /// member's value would make the type initializer fail, and every later use of Commands
        /// would then throw TypeInitializationException.
        /// </summary>
        static Commands()
        {
            _commandDescrSync = new Dictionary<byte, string>
            {
                {0x55, "Result "},
            };

            foreach (GateCommand item in (GateCommand[])Enum.GetValues(typeof(GateCommand)))
                _commandDescrSync.Add((byte)item, item.getDescription());
        }

        /// <summary>
        /// ReadEvents multiplies this by 8 bytes per event, so 15 gives a count byte of 120, which
        /// still fits in one byte.
        /// </summary>
        internal static readonly ushort MAX_EVENTS_COUNT_IN_REQUEST = 15;

        private static string getDescription(this GateCommand cmd)
        {
            if(!Enum.IsDefined(typeof(GateCommand), cmd))
                return cmd.ToString("X2");
            // The member is looked up by its name, and only a Description attribute declared
            // directly on it is used.
            Object[] attrs = typeof(GateCommand).GetMember(cmd.ToString()).First().GetCustomAttributes(typeof(DescriptionAttribute), false);
            DescriptionAttribute da = attrs.FirstOrDefault() as DescriptionAttribute;
            // A member without a Description falls back to its value as two hex digits, e.g. 0x1F
            // gives "1F".
            if(da == null)
                return ((byte)(cmd)).ToString("X2");
            return da.Description;
        }

        /// <summary>
        /// A byte not in the table, including one that no GateCommand defines, comes back as two
        /// hex digits, e.g. 0x0A gives "0A".
        /// </summary>
        internal static string GetCmdShortDescription(byte cmd)
        {
            string descr;
            if(!_commandDescrSync.TryGetValue(cmd, out descr))
                return cmd.ToString("X2");
            return descr;
        }

        internal static GatePacket GetSyncTime(byte address)
        {
            return new SyncTimePacket(address);
        }

        internal static GatePacket GetPorts(byte address)
        {
            return new GatePacket(address, GateCommand.ReadRegister, new List<byte> { 1, 0x21 });
        }

        internal static GatePacket GetVersion(byte address)
        {
            return new GatePacket(address, GateCommand.ReadVersion);
        }

        internal static GatePacket UpdateFlash(byte address)
        {
            return new GatePacket(address, GateCommand.UpdateFlash);
        }

        internal static GatePacket SoftReboot(byte address)
        {
            return new GatePacket(address, GateCommand.SoftReboot);
        }

        internal static GatePacket GetMode(byte address)
        {
            return new GatePacket(address, GateCommand.ReadRegister, new List<byte> { 1, 0x23 });
        }

        internal static GatePacket GetEventBounds(byte address)
        {
            // Same header shape as GetRtcRead, with count 4 and offset 0x0008, but with 2 instead
            // of 0 as the first byte.
            return new GatePacket(address, GateCommand.ReadMemory, new List<byte> { 2, 0xD0, 4, 0, 8 });
        }

        internal static GatePacket ResetEventBounds(byte address)
        {
            return new GatePacket(address, GateCommand.WriteMemory, new List<byte> { 0, 0xD0, 4, 0, 8, 0, 0, 0, 0 });
        }

        /// <summary>
        /// The data goes high then low, each with its high byte first: low 0x0102 and high 0x0A0B
        /// give 0A 0B 01 02 after the header, matching the fixed count byte 4.
        /// </summary>
        internal static GatePacket SetEventBounds(byte address, UInt16 low, UInt16 high)
        {
            List<byte> raw = new List<byte> { 0, 0xD0, 4, 0, 8 };
            raw.Add((byte)((high >> 8) & 0xFF));
            raw.Add((byte)(high & 0xFF));
            raw.Add((byte)((low >> 8) & 0xFF));
            raw.Add((byte)(low & 0xFF));
            return new GatePacket(address, GateCommand.WriteMemory, raw);
        }

        /// <summary>
        /// Accepts 1 to 15 events and reads 8 bytes per event from the Events bank; offset is
        /// forwarded unchanged, e.g. 3 events at offset 0x0100 become a 24-byte read at 0x0100.
        /// </summary>
        internal static GatePacket ReadEvents(byte address, UInt16 offset, UInt16 eventsCount)
        {
            if(eventsCount == 0 || eventsCount > Commands.MAX_EVENTS_COUNT_IN_REQUEST)
                throw new InvalidOperationException("Gate. Events to read is 0 or higher that " + Commands.MAX_EVENTS_COUNT_IN_REQUEST);
            return Commands.GetFlashRead(address, offset, (byte)(8 * eventsCount), Bank.Events);
        }

        internal static GatePacket GetLastCard(byte address)
        {
            return new GatePacket(address, GateCommand.ReadRegister, new List<byte> { 6, 0x58 });
        }

        /// <summary>
        /// The count byte is fixed at 0x38 (56) and the offset at 120 rather than derived from raw,
        /// so callers are expected to pass exactly 56 bytes.
        /// </summary>
        internal static GatePacket WriteTimezones(byte address, Bank bank, List<byte> raw)
        {
            List<byte> data = new List<byte>{ (byte) bank, 0xa0, 0x38, 0, 120};
            data.AddRange(raw);
            return new GatePacket(address, GateCommand.WriteMemory, data);
        }

        internal static GatePacket GetEepromRead(byte address, UInt16 offset, byte count)
        {
            // Offset 0x1234 is sent as 12 34.
            List<byte> raw = new List<byte>(5) { 0, 0xC0, count, (byte)((offset >> 8) & 0xFF), (byte)(offset & 0xFF) };
            return new GatePacket(address, GateCommand.ReadMemory, raw);
        }

        internal static GatePacket GetEepromWrite(byte address, UInt16 offset, List<byte> data)
        {
            // The count byte is data.Count cast to byte, so data must hold at most 255 bytes; a
            // 256-byte list would give a count of 0.
            List<byte> raw = new List<byte>(5) { 0, 0xC0, (byte)data.Count, (byte)((offset >> 8) & 0xFF), (byte)(offset & 0xFF) };
            raw.AddRange(data);
            return new GatePacket(address, GateCommand.WriteMemory, raw);
        }

        internal static GatePacket GetRtcRead(byte address, UInt16 offset, byte count)
        {
            List<byte> raw = new List<byte>(5) { 0, 0xD0, count, (byte)((offset >> 8) & 0xFF), (byte)(offset & 0xFF) };
            return new GatePacket(address, GateCommand.ReadMemory, raw);
        }

        internal static GatePacket GetRtcWrite(byte address, UInt16 offset, List<byte> data)
        {
            List<byte> raw = new List<byte>(5) { 0, 0xD0, (byte)data.Count, (byte)((offset >> 8) & 0xFF), (byte)(offset & 0xFF) };
            raw.AddRange(data);
            return new GatePacket(address, GateCommand.WriteMemory, raw);
        }

        /// <summary>
        /// Only the low 16 bits of counter are sent, high byte first: 300 gives 01 2C, and 70000
        /// (0x11170) gives 11 70.
        /// </summary>
        internal static GatePacket SetLimitCounter(byte address, int counter)
        {
            return GetRtcWrite(address, (UInt16)Offsets.FreeLogicStatus, new List<byte>
                {
                    (byte) ((counter >> 8) & 0xFF),
                    (byte) (counter & 0xFF)
                });
        }

        internal static GatePacket GetLimitCounter(byte address)
        {
            return GetRtcRead(address, (UInt16)Offsets.FreeLogicStatus, 2);
        }

        internal static GatePacket GetFlashRead(byte address, UInt16 offset, byte count, Bank bank)
        {
            // bank becomes the first header byte, which the EEPROM and RTC helpers fix at 0.
            List<byte> raw = new List<byte>(5) { (byte)bank, 0xa0, count, (byte)((offset >> 8) & 0xFF), (byte)(offset & 0xFF) };
            return new GatePacket(address, GateCommand.ReadMemory, raw);
        }

        internal static GatePacket GetFlashWrite(byte address, UInt16 offset, Bank bank, List<byte> data)
        {
            List<byte> raw = new List<byte>(5) { (byte)bank, 0xa0, (byte)data.Count, (byte)((offset >> 8) & 0xFF), (byte)(offset & 0xFF) };
            raw.AddRange(data);
            return new GatePacket(address, GateCommand.WriteMemory, raw);
        }

        internal static GatePacket GetBarrierControl(byte address, bool isOpen)
        {
            return new GatePacket(address, GateCommand.Guard, new List<byte> { (byte)(isOpen ? 0x73 : 0x37) });
        }

        internal static GatePacket GetDoorControl(byte address, bool isOpen, bool isEntry)
        {
            // isOpen picks the Open or Close command, and the payload byte is 0 for entry and 1
            // otherwise.
            return new GatePacket(address, isOpen ? GateCommand.Open : GateCommand.Close, new List<byte> { (byte)(isEntry ? 0x00 : 0x01) });
        }
    }
}
