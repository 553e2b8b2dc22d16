using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAREREX.Misc;
using Lorroto.Intellect;

namespace Lorroto
{
    /// <summary>
    /// An interface board on a controller's RS-485 chain (V100 door/reader board, V200 input board,
    /// V300 relay board; the V2000 and E400 carry one V100 built in). Keeps the board's address,
    /// its relays and inputs, the tamper/AC/battery supervision shared by all boards, and reads and
    /// writes the board's EEPROM through the controller.
    /// </summary>
    internal abstract class VertX_Interface : IntellectObject
    {
        internal int Address { get; set; }
        internal bool IsFound { get; private set; }
        internal VertX_Controller Controller { get; private set; }
        internal List<Relay> RelayList { get; set; }
        internal List<InputPoint> InputPointList { get; set; }

        internal int ResetBit = -1;
        internal int TamperSwitch = -1;
        internal int TamperSwitchAlarm = -1;
        internal int ACFailureSwitch = -1;
        internal int ACFailureSwitchAlarm = -1;
        internal int BatterySwitch = -1;
        internal int BatterySwitchAlarm = -1;

        internal bool InputConfigFirstRead = true;
        internal bool OutputConfigFirstRead = true;

        [IntellectObjectParam("tamper_enabled")]
        public int TamperEnabled { get; set; }
        [IntellectObjectParam("tamper_HRUL")]
        public int TamperSwitchUHL { get; set; }
        [IntellectObjectParam("tamper_HRLL")]
        public int TamperSwitchLHL { get; set; }
        [IntellectObjectParam("tamper_LRUL")]
        public int TamperSwitchULL { get; set; }
        [IntellectObjectParam("tamper_LRLL")]
        public int TamperSwitchLLL { get; set; }
        [IntellectObjectParam("tamper_debounce_time")]
        public int TamperSwitchDebounce { get; set; }
        [IntellectObjectParam("ac_enabled")]
        public int ACEnabled { get; set; }
        [IntellectObjectParam("ac_HRUL")]
        public int ACFailureUHL { get; set; }
        [IntellectObjectParam("ac_HRLL")]
        public int ACFailureLHL { get; set; }
        [IntellectObjectParam("ac_LRUL")]
        public int ACFailureULL { get; set; }
        [IntellectObjectParam("ac_LRLL")]
        public int ACFailureLLL { get; set; }
        [IntellectObjectParam("ac_debounce_time")]
        public int ACFailureDebounce { get; set; }
        [IntellectObjectParam("battery_enabled")]
        public int BatteryEnabled { get; set; }
        [IntellectObjectParam("battery_HRUL")]
        public int BatteryFailureUHL { get; set; }
        [IntellectObjectParam("battery_HRLL")]
        public int BatteryFailureLHL { get; set; }
        [IntellectObjectParam("battery_LRUL")]
        public int BatteryFailureULL { get; set; }
        [IntellectObjectParam("battery_LRLL")]
        public int BatteryFailureLLL { get; set; }
        [IntellectObjectParam("battery_debounce_time")]
        public int BatteryFailureDebounce { get; set; }

        protected VertX_Interface(int address, bool isFound, string id)
        {
            Address = address;
            IsFound = isFound;
            IntellectId = id;
            RelayList = new List<Relay>();
            InputPointList = new List<InputPoint>();
        }

        /// <summary>
        /// Builds the board of the given kind: a core type (HID_V1000_V100...) or the board name
        /// the controller reports (V100, V200, V300). Any other kind gives null.
        /// </summary>
        internal static VertX_Interface GetInterface(string type, int address, bool isFound, string id)
        {
            string kind = (type ?? string.Empty).Trim().ToUpperInvariant();
            if (kind.EndsWith("V100"))
                return new VertX_V100_Interface(address, isFound, id);
            if (kind.EndsWith("V200"))
                return new VertX_V200_Interface(address, isFound, id);
            if (kind.EndsWith("V300"))
                return new VertX_V300_Interface(address, isFound, id);
            return null;
        }

        internal void SetController(VertX_Controller controller)
        {
            Controller = controller;
        }

        internal abstract void InitializeInputs(int[] statusBits);
        internal abstract void InitializeOutputs(Dictionary<int, int> outputs);
        internal abstract void WriteEEPROMData(string MAC);
        internal abstract Relay GetRelay(string intellectID, string intellectType);
        internal abstract Relay GetRelayByNumber(string relayNumber);
        protected virtual void initDebounceData(string memoryData) { }
        protected abstract void processMessage(Msg message);
        protected abstract void processMessageToChild(Msg message);
        protected abstract int DebounceStep { get; }

        internal virtual Reader GetReaderByAddress(string address) => null;
        internal virtual IntellectObject GetDoorByAddress(int objectAddress) => null;
        internal virtual Reader GetReaderByUniqueID(string id) => null;
        internal virtual uint GetReaderUniqueIDByIntellectID(string id) => 0;

        internal InputPoint GetInByNumber(int number) => InputPointList.FirstOrDefault(p => p.Number == number);

        /// <summary>Messages of the board itself go to processMessage, those of its objects to processMessageToChild.</summary>
        internal void OnMessage(Msg message)
        {
            if (message.SourceType == IntellectType && (message.SourceId == IntellectId || string.IsNullOrEmpty(IntellectId)))
            {
                if (string.IsNullOrEmpty(IntellectId))
                    IntellectId = message.SourceId;
                processMessage(message);
            }
            else
                processMessageToChild(message);
        }

        /// <summary>
        /// Reads the board's debounce block; each kind keeps it where its WriteEEPROMData puts it.
        /// </summary>
        internal virtual void InitEEPROMData(string MAC)
        {
            int address = IntellectType == ObjectTypes.HID_V1000_V200 ? 30701 : IntellectType == ObjectTypes.HID_V1000_V300 ? 30696 : 0x77E8;
            initDebounceData(ReadInterfaceMemory(MAC, address, 8));
        }

        /// <summary>Tamper, AC and battery: enable byte (00 = on) and four limits each.</summary>
        protected IEnumerable<int> GetCommonA2DLimitsList()
        {
            return new[]
            {
                TamperEnabled != 0 ? 0 : 0xFF, TamperSwitchUHL, TamperSwitchLHL, TamperSwitchULL, TamperSwitchLLL,
                ACEnabled != 0 ? 0 : 0xFF, ACFailureUHL, ACFailureLHL, ACFailureULL, ACFailureLLL,
                BatteryEnabled != 0 ? 0 : 0xFF, BatteryFailureUHL, BatteryFailureLHL, BatteryFailureULL, BatteryFailureLLL
            };
        }

        protected IEnumerable<int> GetCommonDebounces()
        {
            return new[]
            {
                Utils.IntToDebounce(TamperSwitchDebounce, DebounceStep),
                Utils.IntToDebounce(ACFailureDebounce, DebounceStep),
                Utils.IntToDebounce(BatteryFailureDebounce, DebounceStep)
            };
        }

        /// <summary>Splits ten hex digits into the enable flag and the four limits (the GetA2DLimits order).</summary>
        protected void InitEEPROMFields(ref int enabled, ref int hrul, ref int hrll, ref int lrul, ref int lrll, string memoryData)
        {
            if (memoryData == null || memoryData.Length != 10)
                return;
            enabled = Utils.HexStringToDec(memoryData.Substring(0, 2)) == 0 ? 1 : 0;
            hrul = Utils.HexStringToDec(memoryData.Substring(2, 2));
            hrll = Utils.HexStringToDec(memoryData.Substring(4, 2));
            lrul = Utils.HexStringToDec(memoryData.Substring(6, 2));
            lrll = Utils.HexStringToDec(memoryData.Substring(8, 2));
        }

        /// <summary>Writes hex data at a board memory address (address given as four hex digits).</summary>
        protected int WriteInterfaceMemory(string MAC, int address, string memoryData, int bytes, bool isLastWrite = false)
        {
            int result = VertXDLL.WriteEEPROM(MAC, Address, address.ToString("X4"), bytes, memoryData, isLastWrite);
            Controller?.ProcessResult(result, true, this);
            return result;
        }

        protected int WriteInterfaceMemory(string MAC, int address, int[] data, bool isLastWrite)
        {
            return WriteInterfaceMemory(MAC, address, string.Concat(data.Select(Utils.DecToHexStr)), data.Length, isLastWrite);
        }

        /// <summary>Reads bytes from the board's memory as hex digits; a failed read gives "".</summary>
        protected string ReadInterfaceMemory(string MAC, int address, int bytes)
        {
            var sb = new StringBuilder(bytes * 3 + 16);
            int result = VertXDLL.ReadInterfaceMemory(MAC, Address, 0, address.ToString("X4"), bytes, sb, sb.Capacity);
            Controller?.ProcessInitEEPROMResult(result);
            return result == 0 ? sb.ToString().Replace(" ", string.Empty).Trim() : string.Empty;
        }

        /// <summary>Inputs of a V200/V300: parameters, or a react parsed into an output function.</summary>
        protected void processMessageToIn(Msg message)
        {
            var input = InputPointList.FirstOrDefault(p => p.IntellectId == message.SourceId)
                ?? GetInByNumber(message.GetParamAsInt32("address"));
            if (input == null)
            {
                Controller.DeleteObject(message.SourceType, message.SourceId);
                return;
            }
            switch (message.Action)
            {
                case Actions.INIT:
                case Actions.SET_PARAMS:
                case Actions.ENABLE_OBJ:
                    input.IntellectId = message.SourceId;
                    input.IntellectType = message.SourceType;
                    input.InitParams(message);
                    break;
                case Actions.DELETE:
                    if (input.IntellectId == message.SourceId)
                        input.IntellectId = null;
                    break;
            }
        }

        /// <summary>Relays of a board: bound by id, or by their "address" (relay number) on INIT.</summary>
        protected void processMessageToRelay(Msg message)
        {
            var relay = GetRelay(message.SourceId, message.SourceType) ?? GetRelayByNumber(message.GetParam("address"));
            if (relay == null)
            {
                Controller.DeleteObject(message.SourceType, message.SourceId);
                return;
            }
            switch (message.Action)
            {
                case Actions.INIT:
                case Actions.SET_PARAMS:
                case Actions.ENABLE_OBJ:
                    relay.IntellectId = message.SourceId;
                    relay.IntellectType = message.SourceType;
                    relay.InitParams(message);
                    break;
                case Actions.DISABLE_OBJ:
                    break;
                case Actions.DELETE:
                    if (relay.IntellectId == message.SourceId)
                        relay.IntellectId = null;
                    break;
                default:
                    Tuple<int, int> command;
                    if (IntellectType == ObjectTypes.HID_V1000_V200)
                        command = CommandParser.ParseV200RelayCommand(relay, message.Action);
                    else if (IntellectType == ObjectTypes.HID_V1000_V300)
                        command = CommandParser.ParseV300RelayCommand(relay, message.Action);
                    else
                        command = CommandParser.ParseV100RelayCommand(relay, message.Action);
                    Controller.ProcessCommand(Address, command, relay);
                    break;
            }
        }
    }
}
