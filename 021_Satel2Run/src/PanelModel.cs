namespace Satel2Run
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DRAREREX.Misc;

    /// <summary>
    /// Outcome of SatelPacket.TryParse on a received frame.
    /// </summary>
    internal enum ParseResult
    {
        Ok,
        Null,
        BadHeadline,
        BadLength,
        BadFooter,
        BadSourceCommand,
        BadCrc
    }

    /// <summary>
    /// Device type byte of the read-device-name command (CMD_Read_device_name). Group and Zone are
    /// the kinds whose answer carries one more byte, the parent (object of a partition, partition
    /// of a zone).
    /// </summary>
    internal enum ChildType : byte
    {
        User = 0x02,
        Expander_LCD = 0x03,
        Output = 0x04,
        Zone = 0x05,
        Object = 0x0F,
        Group = 0x10
    }

    /// <summary>
    /// One element as the panel describes it on a read of its name (configuration read, user
    /// names of events).
    /// </summary>
    internal class PanelChild
    {
        internal ChildType Type { get; private set; }
        internal ushort Number { get; private set; }
        internal string Name { get; set; }
        internal byte Function { get; set; }
        internal int Parent { get; set; }

        internal PanelChild(ChildType type, ushort number)
        {
            Type = type;
            Number = number;
            Name = string.Empty;
        }

        internal string Log(string functionText)
        {
            return string.Format("[{0}:{1}] \"{2}\" function {3} ({4}), parent {5}", Type, Number, Name, Function, functionText, Parent);
        }
    }

    /// <summary>
    /// A child object of one panel, built from its INIT message. Its id is "&lt;panel&gt;.&lt;n&gt;";
    /// Number is its bit in the panel's bitmaps (status answers, command data, user rights).
    /// </summary>
    internal abstract class Child
    {
        internal string Id { get; private set; }
        internal string Name { get; private set; }
        internal string ParentId { get; private set; }

        /// <summary>Last bit seen per status command, indexed by the command byte.</summary>
        internal readonly bool[] PrevStates = new bool[256];

        /// <summary>States gathered from the status commands, '|' separated; null before the first.</summary>
        internal string NewState;

        /// <summary>The state last sent to the core.</summary>
        internal string PrevState;

        protected Child(Msg msg)
        {
            Id = msg.SourceId;
            Update(msg);
        }

        internal abstract string Type();

        /// <summary>The state (and event) of the object with none of its status bits set.</summary>
        internal virtual string Normal()
        {
            return "NORMAL";
        }

        /// <summary>Number counted from 0 for elements whose id counts from 1.</summary>
        protected virtual int NumberOffset
        {
            get { return 1; }
        }

        internal int Number
        {
            get
            {
                int n;
                var tail = Id.Substring(Id.LastIndexOf('.') + 1);
                return int.TryParse(tail, out n) ? n - NumberOffset : -1;
            }
        }

        internal virtual void Update(Msg msg)
        {
            Name = msg.GetParam("name");
            ParentId = msg.GetParam("parent_id");
        }

        /// <summary>
        /// True when the gathered state differs from the one sent last (or when all are asked);
        /// the gathered state then becomes the one sent. Nothing is due before any state is known.
        /// </summary>
        internal bool NeedsStateUpdateInIntellect(bool all)
        {
            if (NewState == null && PrevState == null)
                return false;
            var state = string.IsNullOrEmpty(NewState) ? Normal() : NewState;
            if (!all && state == PrevState)
                return false;
            PrevState = state;
            return true;
        }

        /// <summary>A bitmap of length bytes with this element's bit set.</summary>
        internal List<byte> GetCommandData(int length)
        {
            var data = new byte[Math.Max(length, 0)];
            var n = Number;
            if (n >= 0 && n / 8 < data.Length)
                data[n / 8] |= (byte)(1 << (n % 8));
            return data.ToList();
        }
    }

    internal class Group : Child
    {
        internal Group(Msg msg) : base(msg) { }
        internal override string Type() { return "SATEL2_GROUP"; }
        internal override string Normal() { return "DISARM"; }
    }

    internal class Zone : Child
    {
        internal Zone(Msg msg) : base(msg) { }
        internal override string Type() { return "SATEL2_ZONE"; }
    }

    internal class Output : Child
    {
        internal Output(Msg msg) : base(msg) { }
        internal override string Type() { return "SATEL2_RELAY"; }
        internal override string Normal() { return "OFF"; }
    }

    /// <summary>A door of an access expander: its id is the expander's id + 1, its number the expander's.</summary>
    internal class Door : Child
    {
        internal Door(Msg msg) : base(msg) { }
        internal override string Type() { return "SATEL2_DOOR"; }
        internal override string Normal() { return "CLOSE"; }
    }

    /// <summary>An object (a set of partitions) of the panel.</summary>
    internal class SObject : Child
    {
        internal SObject(Msg msg) : base(msg) { }
        internal override string Type() { return "SATEL2_OBJECT"; }
    }

    /// <summary>An expander; its id counts from 0 (device address 129 + n).</summary>
    internal class Expander : Child
    {
        internal Expander(Msg msg) : base(msg) { }
        internal override string Type() { return "SATEL2_EXPANDER"; }
        protected override int NumberOffset { get { return 0; } }
    }

    /// <summary>A keypad; its id counts from 0 (device address 193 + n).</summary>
    internal class LCD : Child
    {
        internal LCD(Msg msg) : base(msg) { }
        internal override string Type() { return "SATEL2_LCD"; }
        protected override int NumberOffset { get { return 0; } }
    }

    /// <summary>A user-rights template (an access point of levels): _user_rights and _user_type.</summary>
    internal class Template : Child
    {
        internal Msg Settings { get; private set; }
        internal Template(Msg msg) : base(msg) { }
        internal override string Type() { return "SATEL2_TEMPLATE"; }

        internal override void Update(Msg msg)
        {
            base.Update(msg);
            Settings = msg;
        }
    }

    /// <summary>
    /// The communication module: its version answer is 11 ASCII digits (x yy yyyymmdd) and a
    /// byte of flags; bit 0 says it serves the 32-byte (256 element) status answers.
    /// </summary>
    internal class Module_INTRS_ETHM
    {
        internal string Version { get; private set; }
        internal bool Serve32 { get; private set; }
        internal bool ServeBit1 { get; private set; }
        internal bool ServeBit2 { get; private set; }

        /// <summary>Null until read; then whether requests ask for the 32-byte answers.</summary>
        internal bool? IsVersion2Plus { get; private set; }

        internal bool ReadIntrsEthmModuleVersion(Satel satel, Transport transport)
        {
            var answer = transport.DoCommandSync(satel, new SatelPacket(Proto.Commands.CMD_INT_RS_ETHM_1_module_version));
            if (answer == null || answer.Data.Count < 12)
                return false;
            Version = Panel.VersionText(answer.Data.GetRange(0, 11));
            Serve32 = (answer.Data[11] & 0x01) != 0;
            ServeBit1 = (answer.Data[11] & 0x02) != 0;
            ServeBit2 = (answer.Data[11] & 0x04) != 0;
            IsVersion2Plus = Serve32;
            return true;
        }
    }

    /// <summary>
    /// The panel: type and version (read on construction), its basic status (troubles, service
    /// mode) and clock, and per status command whether any of its bits is set.
    /// </summary>
    internal class Panel
    {
        /// <summary>Panel type byte of the version answer.</summary>
        internal enum PanelType : byte
        {
            INTEGRA_24 = 0,
            INTEGRA_32 = 1,
            INTEGRA_64 = 2,
            INTEGRA_128 = 3,
            INTEGRA_128_WRL_SIM300 = 4,
            INTEGRA_24_PLUS = 64,
            INTEGRA_32_PLUS = 65,
            INTEGRA_64_PLUS = 66,
            INTEGRA_128_PLUS = 67,
            INTEGRA_256_PLUS = 72,
            INTEGRA_128_WRL_LEON = 132
        }

        internal bool DataOk { get; private set; }
        internal PanelType Type { get; private set; }
        internal string Version { get; private set; }
        internal DateTime Time { get; private set; }
        internal bool TroublesInTheSystem { get; private set; }
        internal bool ServiceMode { get; private set; }

        /// <summary>Per status command (by its byte): any of its bits set at the last read.</summary>
        internal readonly bool[] SummOfStates = new bool[256];

        internal string TypeAsString
        {
            get { return Type.ToString().Replace("_PLUS", " Plus").Replace('_', ' '); }
        }

        internal int MaxZones
        {
            get
            {
                switch (Type)
                {
                    case PanelType.INTEGRA_24:
                    case PanelType.INTEGRA_24_PLUS:
                        return 24;
                    case PanelType.INTEGRA_32:
                    case PanelType.INTEGRA_32_PLUS:
                        return 32;
                    case PanelType.INTEGRA_64:
                    case PanelType.INTEGRA_64_PLUS:
                        return 64;
                    case PanelType.INTEGRA_256_PLUS:
                        return 256;
                    default:
                        return 128;
                }
            }
        }

        internal Panel(Satel satel, Transport transport)
        {
            var answer = transport.DoCommandSync(satel, new SatelPacket(Proto.Commands.CMD_INTEGRA_version));
            if (answer == null || answer.Data.Count < 12)
                return;
            Type = (PanelType)answer.Data[0];
            Version = VersionText(answer.Data.GetRange(1, 11));
            DataOk = true;
        }

        /// <summary>"xyyYYYYMMDD" as "x.yy YYYY-MM-DD".</summary>
        internal static string VersionText(List<byte> digits)
        {
            var s = new string(digits.Select(b => (char)b).ToArray());
            return string.Format("{0}.{1} {2}-{3}-{4}", s.Substring(0, 1), s.Substring(1, 2), s.Substring(3, 4), s.Substring(7, 2), s.Substring(9, 2));
        }

        /// <summary>
        /// Reads the clock and basic status: 7 BCD bytes of time (YYYY MM DD hh mm ss), then a byte
        /// with the service mode (bit 7) and troubles (bit 6) flags, then one more flag byte.
        /// </summary>
        internal void ReadPanelState(Satel satel, Transport transport)
        {
            var answer = transport.DoCommandSync(satel, new SatelPacket(Proto.Commands.CMD_RTC_and_basic_status_bits));
            DataOk = answer != null && answer.Data.Count >= 9;
            if (!DataOk)
                return;
            Time = timeOf(answer.Data);
            ServiceMode = (answer.Data[7] & 0x80) != 0;
            TroublesInTheSystem = (answer.Data[7] & 0x40) != 0;
        }

        internal bool ReadTime(Satel satel, Transport transport)
        {
            var answer = transport.DoCommandSync(satel, new SatelPacket(Proto.Commands.CMD_RTC_and_basic_status_bits));
            if (answer == null || answer.Data.Count < 9)
                return false;
            try
            {
                Time = timeOf(answer.Data);
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }

        private static int bcd(byte b)
        {
            return (b >> 4) * 10 + (b & 0x0F);
        }

        private static DateTime timeOf(List<byte> data)
        {
            return new DateTime(bcd(data[0]) * 100 + bcd(data[1]), bcd(data[2]), bcd(data[3]), bcd(data[4]), bcd(data[5]), bcd(data[6]));
        }
    }
}
