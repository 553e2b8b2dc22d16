/*
 * Models a VertX V200 interface with two relays and sixteen input points and keeps their Intellect
 * state in step with the hardware. InitializeInputs and InitializeOutputs translate polled status
 * data into input, alarm, relay and disable states, and each passes a first-read flag that is
 * cleared once its pass completes. InitEEPROMData and WriteEEPROMData move relay timers, A2D
 * limits and input debounces between these objects and the interface's memory. Messages from
 * Intellect either reload parameters, clear the binding, or go to the owning controller as parsed
 * V200 commands. Messages for child inputs and relays are routed by source type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Lorroto.Intellect;

namespace Lorroto
{
    //VertX V200 controller
    class VertX_V200_Interface : VertX_Interface
    {
        /// <summary>
        /// Memory addresses of the two relay timers, 34 and 66, which are 32 apart. Index i belongs
        /// to RelayList[i], which is relay number i+1.
        /// </summary>
        private static int[] _relayTimerAddress;

        public int SuppressTamperAlarm { get; private set; }
        public int SuppressBatteryAlarm { get; private set; }
        public int SuppressACFailAlarm { get; private set; }

        static VertX_V200_Interface()
        {
            _relayTimerAddress = new int[] { 34, 66 };
        }

        internal VertX_V200_Interface(int address, bool isFound, string id)
            : base(address, isFound, id)
        {
            // A fixed type name. The InputPoint children get the matching "_IN" type, and
            // processMessageToChild routes on it.
            IntellectType = "HID_V1000_V200";

            RelayList = new List<Relay>();
            // Relays are numbered 1 and 2, and InitializeOutputs and GetRelayByNumber look them up
            // by these numbers.
            for (int i = 1; i <= 2; i++)
            {
                RelayList.Add(new Relay(i));
            }

            InputPointList = new List<InputPoint>();
            for (int i = 1; i <= 16; i++)
            {
                InputPointList.Add(new InputPoint(i, "HID_V1000_V200_IN"));
            }
        }

        internal override void InitializeInputs(int[] statusBits)
        {
            // Any array without exactly 48 entries is ignored, because the last input reads
            // entries 46 and 47.
            if (statusBits == null || statusBits.Length != 48)
                return;

            // Entry 6 is the reset bit, and entries 10 to 15 are the switch and alarm pairs for
            // tamper, AC failure and battery.
            Utils.SetInputParam(ref ResetBit, statusBits[6], "RESET", string.Empty,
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


            for (int i = 0; i < 16; i++)
            {
                // Input i takes its state from entry 16+2i and its alarm from 17+2i. Input 0 uses
                // entries 16 and 17, and input 15 uses 46 and 47.
                Utils.SetInputParam(ref InputPointList[i].State, statusBits[16 + i * 2],
                                                ref InputPointList[i].Alarm, statusBits[17 + i * 2],
                                                "STATE_OFF_NORMAL", "STATE_ALARM", "STATE_NORMAL",
                                                InputPointList[i].IntellectType, InputPointList[i].IntellectId,
                                                Controller, InputConfigFirstRead);
            }

            // The flag is cleared only after the full pass, so every input in the first pass sees
            // it as true.
            InputConfigFirstRead = false;
        }

        internal override void InitializeOutputs(Dictionary<int, int> outputs)
        {
            int relayState;
            foreach (Relay relay in RelayList)
            {
                // Relay n's status is at key n-1, and its disable flag is at n plus the V200
                // disable block offset minus 1. A missing key is passed on as -1.
                Utils.SetOutputParams(ref relay.Status, outputs.TryGetValue((relay.Number - 1), out relayState) ? relayState : -1,
                                                        ref relay.Disable, outputs.TryGetValue((relay.Number + VertXUtils.V200Consts.DISABLE_RELAY_DATA_BLOC_FC - 1), out relayState) ? relayState : -1,
                                                        "STATE_ON", "STATE_OFF", "STATE_ENABLED", "STATE_DISABLED",
                                                        relay.IntellectType, relay.IntellectId,
                                                        Controller, OutputConfigFirstRead);
            }

            OutputConfigFirstRead = false;
        }

        internal override void WriteEEPROMData(string MAC)
        {
            // Timers are written only for relays bound to an Intellect object, two units each, at
            // address 34 or 66.
            for (int i = 0; i < 2; i++)
            {
                if (!string.IsNullOrEmpty(RelayList[i].IntellectId))
                {
                    WriteInterfaceMemory(MAC, _relayTimerAddress[i], Utils.TimerDataToHexStr(RelayList[i].TimerValue), 2);
                }
            }
            WriteInterfaceMemory(MAC, 30500, GetCommonA2DLimitsList().ToArray(), false);

            // Creating Debounce list
            List<int> dataToWrite = new List<int>(19); // Length 19
            // The debounce block starts with the common debounces, followed by one value per input
            // in input order.
            dataToWrite.AddRange(GetCommonDebounces());

            // Creating A2D list
            List<int> dataToWrite_a2D = new List<int>(80); // Length 80
            for (int i = 0; i < 16; i++)
            {
                // Getting A2D list
                dataToWrite_a2D.AddRange(InputPointList[i].GetA2DLimits());

                // Getting debounces
                if (!string.IsNullOrEmpty(InputPointList[i].IntellectId))
                {
                    // Bound inputs convert their Debounce with a step of 24.0, the same value as
                    // DebounceStep. Unbound inputs get the fixed value 4.
                    dataToWrite.Add(Utils.IntToDebounce(InputPointList[i].Debounce, 24.0));
                }
                else
                {
                    dataToWrite.Add(4); // By default
                }
            }

            // Writing data
            WriteInterfaceMemory(MAC, 30720, dataToWrite_a2D.ToArray(), false);
            // The A2D limits for all sixteen inputs are written first at 30720, then the debounce
            // block at 30701.
            WriteInterfaceMemory(MAC, 30701, dataToWrite.ToArray(), true);
        }

        internal override void InitEEPROMData(string MAC)
        {
            base.InitEEPROMData(MAC);

            for (int i = 0; i < 2; i++)
            {
                // Each relay timer is read back from the same two-unit slot that WriteEEPROMData
                // fills.
                RelayList[i].TimerValue = Utils.ParseTimerData(ReadInterfaceMemory(MAC, _relayTimerAddress[i], 2));
            }

            string memoryData = ReadInterfaceMemory(MAC, 30720, 80);
            // The 80 units arrive as 160 characters and are split into 10 characters per input.
            // With any other length, every input is initialised from an empty string.
            if (memoryData.Length == 160)
            {
                for (int i = 0; i < 16; i++)
                {
                    InputPointList[i].InitEEPROM(memoryData.Substring(i * 10, 10));
                }
            }
            else
            {
                for (int i = 0; i < 16; i++)
                {
                    InputPointList[i].InitEEPROM(string.Empty);
                }
            }

            // Initializing debounces
            memoryData = ReadInterfaceMemory(MAC, 30704, 16);
            // The 16 units read from 30704 come back as 32 characters, two per input. With any
            // other length, every input falls back to DebounceStep, which is 24.
            if (memoryData.Length == 32)
            {
                for (int i = 0; i < 16; i++)
                {
                    InputPointList[i].Debounce = Utils.ParseDebounceTime(memoryData.Substring(i * 2, 2), DebounceStep);
                }
            }
            else
            {
                for (int i = 0; i < 16; i++)
                {
                    InputPointList[i].Debounce = DebounceStep;
                }
            }
        }

        /// <summary>
        /// INIT, SET_PARAMS and ENABLE_OBJ reload the parameters, DELETE drops the Intellect
        /// binding, and DISABLE_OBJ is ignored. Any other action is parsed as a V200 command and
        /// handed to the controller together with this interface's address.
        /// </summary>
        protected override void processMessage(DRAREREX.Misc.Msg message)
        {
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
                case "DISABLE_OBJ":
                    break;
                default:
                    Controller.ProcessCommand(Address, CommandParser.ParseV200Command(message.Action), this);
                    break;
            }
        }

        protected override void processMessageToChild(DRAREREX.Misc.Msg message)
        {
            string sourceType = message.SourceType;
            // Only input and relay messages are routed; messages with any other source type are
            // ignored.
            if (sourceType == "HID_V1000_V200_IN")
            {
                processMessageToIn(message);
            }
            else if (sourceType == "HID_V1000_V200_RELAY")
            {
                processMessageToRelay(message);
            }
        }

        internal override Relay GetRelay(string intellectID, string intellectType)
        {
            // Matches by Intellect ID only; intellectType is not consulted. SingleOrDefault throws
            // if two relays share the ID.
            return RelayList.SingleOrDefault(p => p.IntellectId == intellectID);
        }

        internal override Relay GetRelayByNumber(string relayNumber)
        {
            int number = 0;
            // A non-numeric string, or a number other than 1 or 2, yields null.
            if (!int.TryParse(relayNumber, out number))
                return null;

            return RelayList.FirstOrDefault(p => p.Number == number);
        }

        protected override int DebounceStep
        {
            get
            {
                // The step passed to debounce parsing on read, and the default debounce used when
                // the read length does not match.
                return 24;
            }
        }
    }
}
