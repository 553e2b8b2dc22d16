/*
 * Models a VertX V300 interface with twelve relays, two input points and a configurable
 * reset-switch debounce. Status arrays are decoded into tamper, AC, battery, reset and input
 * states, and output dictionaries into relay status and disable flags; the first-read flags are
 * cleared after each full pass. InitEEPROMData reads the relay timers and the per-input A2D
 * limits. initDebounceData unpacks the debounce block that WriteEEPROMData builds, which is laid
 * out as input debounce, zero, input debounce, zero, reset debounce, then the common debounces.
 * Messages reload parameters or clear the binding, and child messages go to inputs or relays by
 * source type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorroto.Intellect;

namespace Lorroto
{
    /// <summary>
    /// Контроллер V300
    /// </summary>
	class VertX_V300_Interface : VertX_Interface
	{
        //0x22 - номер ячейки в памяти контроллера, по которой хранится таймер реле первого реле
        //каждое следующее реле через 32 байта
        private static int[] _relayTimerAddress;
        //0x7710 - номер ячейки в памяти контроллера, по которой хранится A2D-калибровка для первого входа
        //каждый следующий вход через 10 байт
        private static int[] _a2dAddress;

		/// <summary>
		/// The reset switch debounce exchanged with Intellect. It is written as the fifth value of
		/// the debounce block and read back from the same position.
		/// </summary>
		[IntellectObjectParam("reset_debounce_time")]
		public int ResetSwitchDebounce { get; set; }

        static VertX_V300_Interface()
        {
            // Addresses 30480 and 30490, one for each input point.
            _a2dAddress = new int[] { 30480, 30490 };

            // Twelve addresses from 34 to 386. Relay index i, counting from zero, uses 34 + 32*i,
            // so index 11 gives 386.
            _relayTimerAddress = new int[] { 34, 66, 98, 130, 162, 194, 226, 258, 290, 322, 354, 386 };
        }

        /// <summary>
        /// DLL-based interface to VertX V-300 series network controllers
        /// </summary>
        public VertX_V300_Interface(int address, bool isFound, string id)
            : base(address, isFound, id)
        {
			IntellectType = "HID_V1000_V300";

            // Initializing relays
            RelayList = new List<Relay>();
            // Relays are numbered 1 to 12, and InitializeOutputs and GetRelayByNumber rely on
            // these numbers.
            for (int i = 1; i <= 12; i++)
            {
                RelayList.Add(new Relay(i));
            }

            // Initializing input points
            InputPointList = new List<InputPoint>();
            // Two inputs whose type string matches the routing in processMessageToChild.
            for (int i = 1; i <= 2; i++)
            {
                InputPointList.Add(new InputPoint(i, "HID_V1000_V300_IN"));
            }
        }

        internal override void InitializeInputs(int[] statusBits)
        {
            // The same 48-entry requirement as the other status decoders applies; a null array or
            // one of any other length changes nothing.
            if (statusBits == null || statusBits.Length != 48)
                return;

            // Entry 6 is the reset bit, and entries 10 to 15 are the tamper, AC failure and
            // battery switch and alarm pairs.
            Utils.SetInputParam(ref ResetBit, statusBits[6], "RESET", "",
                                                IntellectType, IntellectId, Controller, InputConfigFirstRead);

            Utils.SetInputParam(ref TamperSwitch, statusBits[10], "STATE_TAMPER_SW", "STATE_TAMPER_SW_OFF",
                                                IntellectType, IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref TamperSwitchAlarm, statusBits[11], "STATE_TAMPER", "STATE_TAMPER_OFF",
                                                IntellectType, IntellectId, Controller, InputConfigFirstRead);

            Utils.SetInputParam(ref ACFailureSwitch, statusBits[12], "STATE_AC_SW", "STATE_AC_SW_OFF",
                                                IntellectType, IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref ACFailureSwitchAlarm, statusBits[13], "STATE_AC", "STATE_AC_OFF",
                                                IntellectType, IntellectId, Controller, InputConfigFirstRead);

            Utils.SetInputParam(ref BatterySwitch, statusBits[14], "STATE_BATTERY_SW", "STATE_BATTERY_SW_OFF",
                                                IntellectType, IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref BatterySwitchAlarm, statusBits[15], "STATE_BATTERY", "STATE_BATTERY_OFF",
                                                IntellectType, IntellectId, Controller, InputConfigFirstRead);
            
            // Points are always 16 bit long, for V300 controllers last bits are zeros
            Utils.SetInputParam(ref InputPointList[0].State, statusBits[0],
                                                ref InputPointList[0].Alarm, statusBits[1],
                                                "STATE_OFF_NORMAL", "STATE_ALARM", "STATE_NORMAL",
                                                InputPointList[0].IntellectType, InputPointList[0].IntellectId,
                                                Controller, InputConfigFirstRead);
            // The second input reads entries 4 and 5, not 2 and 3, so entries 2 and 3 are never
            // read here.
            Utils.SetInputParam(ref InputPointList[1].State, statusBits[4],
                                                ref InputPointList[1].Alarm, statusBits[5],
                                                "STATE_OFF_NORMAL", "STATE_ALARM", "STATE_NORMAL",
                                                InputPointList[1].IntellectType, InputPointList[1].IntellectId,
                                                Controller, InputConfigFirstRead);
			
            // The flag is cleared after both inputs are processed, so the whole first pass runs
            // with it set to true.
            InputConfigFirstRead = false;
        }

        internal override void InitializeOutputs(Dictionary<int, int> outputs)
        {
            int relayState;
            foreach (Relay relay in RelayList)
            {
                // Relay n's status comes from key n-1, and its disable flag from n plus the V300
                // disable block offset minus 1. Absent keys are passed on as -1.
                Utils.SetOutputParams(ref relay.Status, outputs.TryGetValue((relay.Number - 1), out relayState) ? relayState : -1,
                                                        ref relay.Disable, outputs.TryGetValue((relay.Number + VertXUtils.V300Consts.DISABLE_RELAY_DATA_BLOC_FC - 1), out relayState) ? relayState : -1,
                                                        "STATE_ON", "STATE_OFF", "STATE_ENABLED", "STATE_DISABLED",
                                                        relay.IntellectType, relay.IntellectId,
                                                        Controller, OutputConfigFirstRead);
            }

			OutputConfigFirstRead = false;
        }

        internal override void WriteEEPROMData(string MAC)
        {
            // Writing timer data and data to output points
            for (int i = 0; i < 12; i++)
            {
                if (!string.IsNullOrEmpty(RelayList[i].IntellectId))
                {
                    // Only relays bound to an Intellect object get their timer written, as two
                    // units at the table address.
                    WriteInterfaceMemory(MAC, _relayTimerAddress[i], Utils.TimerDataToHexStr(RelayList[i].TimerValue), 2);
                }
            }
            List<int> dataToWrite = new List<int>(8);
            for (int i = 0; i < 2; i++)
            {
                // Each input's A2D limits are written separately, at that input's own address.
                WriteInterfaceMemory(MAC, _a2dAddress[i], InputPointList[i].GetA2DLimits().ToArray(), true);

                if (!string.IsNullOrEmpty(InputPointList[i].IntellectId))
                {
                    // Bound inputs convert their Debounce with DebounceStep (8), and unbound ones
                    // get 12. A zero follows each value, so the block reads [d1, 0, d2, 0, reset,
                    // common...].
                    dataToWrite.Add(Utils.IntToDebounce(InputPointList[i].Debounce, DebounceStep));
                }
                else
                {
                    dataToWrite.Add(12); // By default
                }
                dataToWrite.Add(0);
            }

            // The reset debounce lands at value position 4, which initDebounceData reads at
            // character offset 8.
            dataToWrite.Add(Utils.IntToDebounce(ResetSwitchDebounce, DebounceStep));
            dataToWrite.AddRange(GetCommonDebounces());

            WriteInterfaceMemory(MAC, 30500, GetCommonA2DLimitsList().ToArray(), false);
            // The common A2D limits go to 30500 and the debounce block goes to 30696.
            WriteInterfaceMemory(MAC, 30696, dataToWrite.ToArray(), true);
        }

        internal override void InitEEPROMData(string MAC)
        {
            base.InitEEPROMData(MAC);

            // Initializing timer data
            for (int i = 0; i < 12; i++)
            {
                // Timers are read back from every slot, whether the relay is bound or not.
                RelayList[i].TimerValue = Utils.ParseTimerData(ReadInterfaceMemory(MAC, _relayTimerAddress[i], 2));
            }

            // Initializing A2D limits
            for (int i = 0; i < 2; i++)
            {
                // Reads five units at each input's address and passes the raw string to the input
                // without checking its length.
                string memoryData = ReadInterfaceMemory(MAC, _a2dAddress[i], 5);
                InputPointList[i].InitEEPROM(memoryData);
            }
        }

        /// <summary>
        /// Expects the debounce block as a string with two characters per value. The inputs are
        /// read at offsets 0 and 4, which skips the zero padding, and the reset debounce at offset
        /// 8. A string shorter than 10 characters makes Substring throw.
        /// </summary>
        protected override void initDebounceData(string memoryData)
        {
            for (int i = 0; i < 2; i++)
            {
                InputPointList[i].Debounce = Utils.ParseDebounceTime(memoryData.Substring(i * 4, 2), DebounceStep);
            }

            ResetSwitchDebounce = Utils.ParseDebounceTime(memoryData.Substring(2 * 4, 2), DebounceStep);
        }

        protected override void processMessage(DRAREREX.Misc.Msg message)
        {
            // INIT, SET_PARAMS and ENABLE_OBJ reload the parameters, and DELETE drops the binding.
            // Any other action is ignored here.
            switch (message.Action)
            {
                case "INIT":
                case "SET_PARAMS":
                case "ENABLE_OBJ":
                    InitParams(message);
                    break;
                case "DELETE":
                    IntellectId = null;
                    break;
            }
        }

        protected override void processMessageToChild(DRAREREX.Misc.Msg message)
        {
            string sourceType = message.SourceType;
            // Messages with any other source type are ignored.
            switch (sourceType)
            {
                case "HID_V1000_V300_IN":
                    processMessageToIn(message);
                    break;
                case "HID_V1000_V300_RELAY":
                    processMessageToRelay(message);
                    break;
            }
        }

        internal override Relay GetRelay(string intellectID, string intellectType)
        {
            // Matches by Intellect ID only, and intellectType is not consulted. SingleOrDefault
            // throws if two relays share the ID.
            return RelayList.SingleOrDefault(p => p.IntellectId == intellectID);
        }

        internal override Relay GetRelayByNumber(string relayNumber)
        {
            int number = 0;
            // A non-numeric string, or a number outside 1 to 12, gives null.
            if (!int.TryParse(relayNumber, out number))
                return null;

            return RelayList.FirstOrDefault(p => p.Number == number);
        }

        protected override int DebounceStep
        {
            get
            {
                // The step used to convert input and reset debounces in both directions, and the
                // divisor for debounce values that are written.
                return 8;
            }
        }
	}
}
