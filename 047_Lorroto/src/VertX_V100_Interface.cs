/*
 * Models one VertX V100 interface board with two readers, two doors (each with its own strike
 * relay) and two auxiliary relays. Intellect messages for child objects are routed by SourceType
 * to the door, door-relay, reader or relay handlers. Each handler binds the message's SourceId to
 * a fixed slot and then initializes parameters, clears the binding, or turns the action into a
 * controller command. Live hardware state comes in through InitializeOutputs and InitializeInputs,
 * which map function codes and status-bit positions onto fields and clear their first-read flags
 * after a full pass. Configuration is mirrored with the board EEPROM: InitEEPROMData parses
 * fixed-length hex blocks that WriteEEPROMData writes back in the same layout, and reader unique
 * ids come from a static counter shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Lorroto.Intellect;
using DRAREREX.Misc;
using log4net;
using HidController = Lorroto.HidController;

namespace Lorroto
{
    /// <summary>
    /// A V100 interface always has exactly two reader slots, two door slots and two auxiliary
    /// relays, all created in the constructor. Only their Intellect ids change after that, as
    /// messages bind and unbind them.
    /// </summary>
    internal class VertX_V100_Interface : VertX_Interface
    {
        /// <summary>
        /// Reader1 and Door1 are the left-hand or first slots and Reader2 and Door2 the right-hand
        /// or second ones, as chosen by the is_right parameter in the lookup methods below.
        /// </summary>
        internal Reader Reader1 { get; private set; }
        internal Reader Reader2 { get; private set; }
        internal Door Door1 { get; private set; }
        internal Door Door2 { get; private set; }
        /// <summary>
        /// Stored as the two hex characters of the EEPROM programmed marker, "00" when the flag is
        /// set and "FF" when it is clear. A value read from the board can be any other two
        /// characters.
        /// </summary>
        internal string EEProgrammed { get; set; }
        /// <summary>
        /// Written to EEPROM collapsed to 0 or 1, but read back as the raw byte value.
        /// </summary>
        [IntellectObjectParam("door_behaviour")]
        internal int DoorBehaviorOption { get; set; }

        public override void InitParams(Msg message)
        {
            // The base parameters are applied first; only the programmed flag is specific to this
            // board.
            base.InitParams(message);
            // A true bit field gives "00", a false one gives "FF", the same inverted encoding used
            // for the reader enable flags.
            EEProgrammed = ConfigUtils.CheckBitField(message.GetParam("ee_programmed")) ? "00" : "FF";
        }

        public override Dictionary<string, object> GetParams()
        {
            Dictionary<string, object> result = base.GetParams();
            // Reverses the InitParams mapping. Only an exact "00" reports true, so any other
            // marker read from EEPROM reports false.
            result["ee_programmed"] = (EEProgrammed=="00");
            return result;
        }

        /// <summary>
        /// Static counter shared by all V100 interfaces in the process. It starts at 1, so 0 is
        /// never handed out and can serve as the "not found" result of
        /// GetReaderUniqueIDByIntellectID.
        /// </summary>
        private static uint _v100ReaderUniqueID = 1;
        internal VertX_V100_Interface(int address, bool isFound, string id): base(address, isFound, id)
        {
            // The reader unique ids are derived from one base value n as 2n-1 and 2n. The first
            // interface built gets readers 1 and 2, the second 3 and 4, and so on.
            IntellectType = "HID_V1000_V100";
            uint readerBaseId = GetNextReaderUniqueID();
            Reader1 = new Reader(1, readerBaseId * 2 - 1);
            Reader2 = new Reader(2, readerBaseId * 2);
            // Strike relays are numbered 1 and 3 and the auxiliary relays 2 and 4;
            // GetRelayByNumber relies on this numbering.
            Door1 = new Door(1) { DoorStrikeRelay = new Relay(1) };
            Door2 = new Door(2) { DoorStrikeRelay = new Relay(3) };
            RelayList = new List<Relay>
                            {
                                new Relay(2),
                                new Relay(4),
                            };
        }
        
        private static uint GetNextReaderUniqueID()
        {
            // Wraps back to 1 at int.MaxValue, so the largest base returned is 2147483646 and the
            // largest reader id, 4294967292, still fits in a uint.
            if (_v100ReaderUniqueID == 2147483647u)
                _v100ReaderUniqueID = 1;
            // Post-increment returns the current value and advances the counter for the next
            // interface.
            return _v100ReaderUniqueID++;
        }

        /// <summary>
        /// Outputs are keyed by V100 function code. A code missing from the dictionary is passed on
        /// as -1 instead of a state value.
        /// </summary>
        internal override void InitializeOutputs(Dictionary<int, int> outputs)
        {
            // A null dictionary returns before OutputConfigFirstRead is cleared, so the next real
            // call is still treated as the first read.
            if (null == outputs)
                return;

            int intValue;
            // Each relay takes two values: its on/off status and its enabled/disabled state, each
            // reported with its own pair of labels. The strike relays of both doors come first,
            // then the two auxiliary relays in list order.
            Utils.SetOutputParams(ref Door1.DoorStrikeRelay.Status, outputs.TryGetValue(VertXUtils.V100Consts.DOOR1_STRIKE_RELAY_FC, out intValue) ? intValue : -1,
                ref Door1.DoorStrikeRelay.Disable, outputs.TryGetValue(VertXUtils.V100Consts.DISABLE_RELAY1_FC, out intValue) ? intValue : -1, "STATE_ON",
                "STATE_OFF", "STATE_ENABLED", "STATE_DISABLED", Door1.DoorStrikeRelay.IntellectType,
                Door1.DoorStrikeRelay.IntellectId, Controller, OutputConfigFirstRead);
            Utils.SetOutputParams(ref Door2.DoorStrikeRelay.Status, outputs.TryGetValue(VertXUtils.V100Consts.DOOR2_STRIKE_RELAY_FC, out intValue) ? intValue : -1,
                ref Door2.DoorStrikeRelay.Disable, outputs.TryGetValue(VertXUtils.V100Consts.DISABLE_RELAY2_FC, out intValue) ? intValue : -1, "STATE_ON",
                "STATE_OFF", "STATE_ENABLED", "STATE_DISABLED", Door2.DoorStrikeRelay.IntellectType,
                Door2.DoorStrikeRelay.IntellectId, Controller, OutputConfigFirstRead);
            Utils.SetOutputParams(ref RelayList[0].Status, outputs.TryGetValue(VertXUtils.V100Consts.AUX1_RELAY_FC, out intValue) ? intValue : -1,
                ref RelayList[0].Disable, outputs.TryGetValue(VertXUtils.V100Consts.DISABLE_AUX_RELAY1_FC, out intValue) ? intValue : -1, "STATE_ON", "STATE_OFF",
                "STATE_ENABLED", "STATE_DISABLED", RelayList[0].IntellectType, RelayList[0].IntellectId, Controller, OutputConfigFirstRead);
            Utils.SetOutputParams(ref RelayList[1].Status, outputs.TryGetValue(VertXUtils.V100Consts.AUX2_RELAY_FC, out intValue) ? intValue : -1,
                ref RelayList[1].Disable, outputs.TryGetValue(VertXUtils.V100Consts.DISABLE_AUX_RELAY2_FC, out intValue) ? intValue : -1, "STATE_ON", "STATE_OFF",
                "STATE_ENABLED", "STATE_DISABLED", RelayList[1].IntellectType, RelayList[1].IntellectId, Controller, OutputConfigFirstRead);

            // Beepers and LEDs carry a single on/off value each, so they use the overload without
            // a disable field.
            Utils.SetOutputParams(ref Reader1.Beeper, outputs.TryGetValue(VertXUtils.V100Consts.READER1_BEEPER_FC, out intValue) ? intValue : -1, "BEEPER_ON",
                "BEEPER_OFF", Reader1.IntellectType, Reader1.IntellectId, Controller, OutputConfigFirstRead);
            Utils.SetOutputParams(ref Reader2.Beeper, outputs.TryGetValue(VertXUtils.V100Consts.READER2_BEEPER_FC, out intValue) ? intValue : -1, "BEEPER_ON",
                "BEEPER_OFF", Reader2.IntellectType, Reader2.IntellectId, Controller, OutputConfigFirstRead);
            Utils.SetOutputParams(ref Reader1.RedLED, outputs.TryGetValue(VertXUtils.V100Consts.READER1_RED_LED_FC, out intValue) ? intValue : -1,
                "RED_LED_ON", "RED_LED_OFF", Reader1.IntellectType, Reader1.IntellectId, Controller, OutputConfigFirstRead);
            Utils.SetOutputParams(ref Reader2.RedLED, outputs.TryGetValue(VertXUtils.V100Consts.READER2_RED_LED_FC, out intValue) ? intValue : -1,
                "RED_LED_ON", "RED_LED_OFF", Reader2.IntellectType, Reader2.IntellectId, Controller, OutputConfigFirstRead);
            Utils.SetOutputParams(ref Reader1.GreenLED, outputs.TryGetValue(VertXUtils.V100Consts.READER1_GREEN_LED_FC, out intValue) ? intValue : -1,
                "GREEN_LED_ON", "GREEN_LED_OFF", Reader1.IntellectType, Reader1.IntellectId, Controller, OutputConfigFirstRead);
            Utils.SetOutputParams(ref Reader2.GreenLED, outputs.TryGetValue(VertXUtils.V100Consts.READER2_GREEN_LED_FC, out intValue) ? intValue : -1,
                "GREEN_LED_ON", "GREEN_LED_OFF", Reader2.IntellectType, Reader2.IntellectId, Controller, OutputConfigFirstRead);
            // Cleared only after every output has been set, so all of them see the same first-read
            // flag in one pass.
            OutputConfigFirstRead = false;
        }            

        internal override void InitializeInputs(int[] statusBits)
        {
            // Exactly 48 status bits are required. Any other length is ignored without clearing
            // InputConfigFirstRead.
            if (null == statusBits || statusBits.Length != 48)
            {
                return;
            }
            // Bit 0 is the interface reset. Bits 1, 16, 17 and 28 to 47 are not read by this
            // board.
            Utils.SetInputParam(ref ResetBit, statusBits[0], "RESET", string.Empty, IntellectType, IntellectId, Controller, InputConfigFirstRead);
            // Reader bits 2 to 7 come in pairs with reader 2 on the even index and reader 1 on the
            // odd one: parity failure, then alive failure, then card.
            Utils.SetInputParam(ref Reader2.ParityFailure, statusBits[2], "STATE_PARITY", "STATE_NORMAL",
                Reader2.IntellectType, Reader2.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Reader1.ParityFailure, statusBits[3], "STATE_PARITY", "STATE_NORMAL",
                Reader1.IntellectType, Reader1.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Reader2.IAmAliveFail, statusBits[4], "STATE_ALIVE", "STATE_NORMAL",
                Reader2.IntellectType, Reader2.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Reader1.IAmAliveFail, statusBits[5], "STATE_ALIVE", "STATE_NORMAL",
                Reader1.IntellectType, Reader1.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Reader2.Card, statusBits[6], "STATE_CARD", "STATE_NORMAL",
                Reader2.IntellectType, Reader2.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Reader1.Card, statusBits[7], "STATE_CARD", "STATE_NORMAL",
                Reader1.IntellectType, Reader1.IntellectId, Controller, InputConfigFirstRead);
            // Door bits interleave switch state and alarm. REX switch is bit 8 for door 1 and 10
            // for door 2, with their alarms on bits 9 and 11. Door switch is bit 12 and 14, with
            // alarms on 13 and 15.
            Utils.SetInputParam(ref Door1.REXSwitch, statusBits[8], "STATE_REX_SW", "STATE_REX_SW_OFF", Door1.IntellectType, Door1.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Door2.REXSwitch, statusBits[10], "STATE_REX_SW", "STATE_REX_SW_OFF", Door2.IntellectType, Door2.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Door1.REXSwitchAlarm, statusBits[9], "STATE_REX", "STATE_REX_OFF", Door1.IntellectType, Door1.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Door2.REXSwitchAlarm, statusBits[11], "STATE_REX", "STATE_REX_OFF", Door2.IntellectType, Door2.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Door1.DoorSwitch, statusBits[12], "STATE_SWITCH_SW", "STATE_SWITCH_SW_OFF", Door1.IntellectType, Door1.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Door2.DoorSwitch, statusBits[14], "STATE_SWITCH_SW", "STATE_SWITCH_SW_OFF", Door2.IntellectType, Door2.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Door1.DoorSwitchAlarm, statusBits[13], "STATE_SWITCH", "STATE_SWITCH_OFF", Door1.IntellectType, Door1.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Door2.DoorSwitchAlarm, statusBits[15], "STATE_SWITCH", "STATE_SWITCH_OFF", Door2.IntellectType, Door2.IntellectId, Controller, InputConfigFirstRead);
            // Bits 18 to 23 are interface-level pairs of switch state and alarm: tamper, AC
            // failure, then battery.
            Utils.SetInputParam(ref TamperSwitch, statusBits[18], "STATE_TAMPER_SW", "STATE_TAMPER_SW_OFF", IntellectType, IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref TamperSwitchAlarm, statusBits[19], "STATE_TAMPER", "STATE_TAMPER_OFF", IntellectType, IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref ACFailureSwitch, statusBits[20], "STATE_AC_SW", "STATE_AC_SW_OFF", IntellectType, IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref ACFailureSwitchAlarm, statusBits[21], "STATE_AC", "STATE_AC_OFF", IntellectType, IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref BatterySwitch, statusBits[22], "STATE_BATTERY_SW", "STATE_BATTERY_SW_OFF", IntellectType, IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref BatterySwitchAlarm, statusBits[23], "STATE_BATTERY", "STATE_BATTERY_OFF", IntellectType, IntellectId, Controller, InputConfigFirstRead);
            // Held and forced alarms are grouped per door: bits 24 and 25 for door 1, 26 and 27
            // for door 2.
            Utils.SetInputParam(ref Door1.DoorHeldAlarm, statusBits[24], "STATE_HELD", "STATE_HELD_OFF", Door1.IntellectType, Door1.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Door1.DoorForcedAlarm, statusBits[25], "STATE_FORCED", "STATE_FORCED_OFF", Door1.IntellectType, Door1.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Door2.DoorHeldAlarm, statusBits[26], "STATE_HELD", "STATE_HELD_OFF", Door2.IntellectType, Door2.IntellectId, Controller, InputConfigFirstRead);
            Utils.SetInputParam(ref Door2.DoorForcedAlarm, statusBits[27], "STATE_FORCED", "STATE_FORCED_OFF", Door2.IntellectType, Door2.IntellectId, Controller, InputConfigFirstRead);
            // Cleared only after a complete 48-bit pass.
            InputConfigFirstRead = false;
        }

        /// <summary>
        /// Builds two lines joined by a newline, each "controllerID Address index Priority". The
        /// index is "0" for Door1 and "1" for Door2.
        /// </summary>
        internal string GetDoorStr(string controllerID)
        {
            // An unbound door contributes nothing; adding null to a string adds no text. With only
            // Door2 bound the result starts with "\n", and with neither bound it is just "\n".
            string res = string.IsNullOrEmpty(Door1.IntellectId) ? null : string.Format("{0} {1} {2} {3}", controllerID, Address, "0", Door1.Priority);
            res += "\n";
            res += string.IsNullOrEmpty(Door2.IntellectId) ? null : string.Format("{0} {1} {2} {3}", controllerID, Address, "1", Door2.Priority);
            return res;
        }
        internal string GetPINReaderStr()
        {
            // Joins each bound reader's PIN-reader line with a newline. An unbound reader yields
            // an empty entry, so the text can start or end with a bare newline.
            string cId = Utils.GetControllerInternalID(Controller.MAC);
            return string.Join("\n", new[] {
                                                string.IsNullOrEmpty(Reader1.IntellectId) ? string.Empty : Reader1.GetPINReaderStr(Controller.KeypadList, cId),
                                                string.IsNullOrEmpty(Reader2.IntellectId) ? string.Empty : Reader2.GetPINReaderStr(Controller.KeypadList, cId),
                                           });
        }
        internal string GetReaderStr()
        {
            string cId = Utils.GetControllerInternalID(Controller.MAC);
            // A reader is flagged as the elevator reader only when the controller has an elevator
            // whose ReaderID equals that reader's Intellect id.
            Elevator ce = Controller.ControllerElevator;
            return string.Join("\n", new[] {
                                                string.IsNullOrEmpty(Reader1.IntellectId) ? string.Empty : Reader1.GetReaderStr(Controller.GetSchedules(), cId, ce!=null&&ce.ReaderID==Reader1.IntellectId),
                                                string.IsNullOrEmpty(Reader2.IntellectId) ? string.Empty : Reader2.GetReaderStr(Controller.GetSchedules(), cId, ce != null && ce.ReaderID == Reader2.IntellectId),
                                            });
        }

        /// <summary>
        /// E400 doors use only the Door1 slot. The first message claims it while it is empty; after
        /// that only a matching SourceId returns Door1, and any other id gets null.
        /// </summary>
        private Door getE400DoorByIntellectMsg(Msg message)
        {
            if (string.IsNullOrEmpty(Door1.IntellectId))
            {
                Door1.IntellectId = message.SourceId;
                Door1.IntellectType = message.SourceType;
                return Door1;
            }
            return Door1.IntellectId == message.SourceId ? Door1 : null;
        }
        /// <summary>
        /// Resolves or binds a door slot from a message. With is_right set to "1" the message is
        /// forced onto Door2, overwriting any previous binding there and freeing Door1 if it held
        /// this id; "0" does the same in reverse for Door1. Any other is_right value fills the
        /// first empty slot. When is_right is absent no binding changes.
        /// </summary>
        private Door getDoorByIntellectMsg(Msg message)
        {
            if (message.ContainsParam("is_right"))
            {
                switch (message.GetParam("is_right"))
                {
                    case "1":
                        if (message.SourceId == Door1.IntellectId)
                        {
                            Door1.IntellectId = string.Empty;
                        }
                        Door2.IntellectId = message.SourceId; 
                        Door2.IntellectType = message.SourceType;
                        return Door2;
                    case "0":
                        if (message.SourceId == Door2.IntellectId)
                        {
                            Door2.IntellectId = string.Empty;
                        }
                        Door1.IntellectId = message.SourceId;
                        Door1.IntellectType = message.SourceType;
                        return Door1;
                    default:
                        // If both slots already hold other ids nothing is bound here, so the final
                        // lookup returns null.
                        if (string.IsNullOrEmpty(Door1.IntellectId))
                        {
                            Door1.IntellectId = message.SourceId;
                            Door1.IntellectType = message.SourceType;
                        }
                        else if (string.IsNullOrEmpty(Door2.IntellectId))
                        {
                            Door2.IntellectId = message.SourceId;
                            Door2.IntellectType = message.SourceType;
                        }
                        break;
                }
            }
            // Door1 is checked first. If the same id ended up on both slots, Door1 wins.
            return Door1.IntellectId == message.SourceId ? Door1 : Door2.IntellectId == message.SourceId ? Door2 : null;
        }

        /// <summary>
        /// Same single-slot rule as the E400 door lookup: the first E400 reader message claims
        /// Reader1, and later ones match only by id.
        /// </summary>
        private Reader getE400ReaderByIntellectMsg(Msg message)
        {
            if (string.IsNullOrEmpty(Reader1.IntellectId))
            {
                Reader1.IntellectId = message.SourceId;
                Reader1.IntellectType = message.SourceType;
                return Reader1;
            }
            return Reader1.IntellectId == message.SourceId ? Reader1 : null;
        }

        /// <summary>
        /// Reader counterpart of getDoorByIntellectMsg with the same is_right rules. "1" forces
        /// Reader2 and frees Reader1 if it held this id, "0" forces Reader1, and other values fill
        /// the first free slot.
        /// </summary>
        private Reader getReaderByIntellectMsg(Msg message)
        {
            if (message.ContainsParam("is_right"))
            {
                switch (message.GetParam("is_right"))
                {
                    case "1":
                        if (message.SourceId == Reader1.IntellectId)
                        {
                            Reader1.IntellectId = string.Empty;
                        }
                        Reader2.IntellectId = message.SourceId;
                        Reader2.IntellectType = message.SourceType;
                        return Reader2;
                    case "0":
                        if (message.SourceId == Reader2.IntellectId)
                        {
                            Reader2.IntellectId = string.Empty;
                        }
                        Reader1.IntellectId = message.SourceId;
                        Reader1.IntellectType = message.SourceType;
                        return Reader1;
                    default:
                        if (string.IsNullOrEmpty(Reader1.IntellectId))
                        {
                            Reader1.IntellectId = message.SourceId;
                            Reader1.IntellectType = message.SourceType;
                        }
                        else if (string.IsNullOrEmpty(Reader2.IntellectId))
                        {
                            Reader2.IntellectId = message.SourceId;
                            Reader2.IntellectType = message.SourceType;
                        }
                        break;
                }
            }
            return Reader1.IntellectId == message.SourceId ? Reader1 : Reader2.IntellectId == message.SourceId? Reader2:null;
        }


        internal override Reader GetReaderByAddress(string address)
        {
            // Reader addresses are zero-based strings: "0" is Reader1 and "1" is Reader2. Door
            // addresses in GetDoorByAddress are one-based integers.
            switch (address)
            {
                case "0":
                    return Reader1;
                case "1":
                    return Reader2;
                default:
                    return null;
            }
        }

        internal override IntellectObject GetDoorByAddress(int objectAddress)
        {
            switch (objectAddress)
            {
                case 2:
                    return Door2;
                case 1:
                    return Door1;
                default:
                    return null;
            }
        }

        internal override Reader GetReaderByUniqueID(string id)
        {

            // Compares against the decimal text of the unique id. For example, id "3" matches the
            // reader whose UniqueID is 3, and "03" matches nothing.
            return Reader1.UniqueID.ToString() == id ? Reader1 : Reader2.UniqueID.ToString() == id ? Reader2 : null;
        }
        internal override uint GetReaderUniqueIDByIntellectID(string id)
        {
            // Returns 0 when neither reader is bound to the id; 0 is never assigned as a unique
            // id.
            return Reader1.IntellectId == id ? Reader1.UniqueID : Reader2.IntellectId == id ? Reader2.UniqueID : 0;
        }

        /// <summary>
        /// Each auxiliary relay timer is written as two bytes, and only for relays bound to an
        /// Intellect object. Unbound relays keep what the EEPROM already holds.
        /// </summary>
        private void writeAuxRelayEEPROMData(string MAC)
        {
            if (!string.IsNullOrEmpty(RelayList[0].IntellectId))
            {   // set Aux Relay #1 time in EEPROM 
                WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.AUX1_MIN_TIME_ADDR, Utils.TimerDataToHexStr(RelayList[0].TimerValue), 2);
            }
            if (!string.IsNullOrEmpty(RelayList[1].IntellectId))
            {   // set Aux Relay #2 time in EEPROM 
                WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.AUX2_MIN_TIME_ADDR, Utils.TimerDataToHexStr(RelayList[1].TimerValue), 2);
            }
        }
        private void writeReaderEEPROMData(string MAC)
        {
            if (!string.IsNullOrEmpty(Reader1.IntellectId))
            {
                // Five bytes per reader, in the same order InitEEPROMData parses them: type, alive
                // enable, report enable, alive time, alive message. True flags are written as "00"
                // and false as "FF", matching the read side, where a zero byte means enabled.
                WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.READER1_TYPE_ADDR, Utils.DecToHexStr(Reader1.Type)
                                                +(Reader1.IAmAliveEnable ? "00" : "FF")
                                                +(Reader1.ReportEnable ? "00" : "FF")
                                                +Utils.DecToHexStr(Reader1.IAmAliveTime)
                                                +Utils.DecToHexStr(Reader1.IAmAliveMessage),5);
            }
            if (!string.IsNullOrEmpty(Reader2.IntellectId))
            {
                WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.READER2_TYPE_ADDR, Utils.DecToHexStr(Reader2.Type)
                                                + (Reader2.IAmAliveEnable ? "00" : "FF")
                                                + (Reader2.ReportEnable ? "00" : "FF")
                                                + Utils.DecToHexStr(Reader2.IAmAliveTime)
                                                + Utils.DecToHexStr(Reader2.IAmAliveMessage), 5);
            }
        }
        /// <summary>
        /// Writes every configurable block for bound objects in a fixed order: door timing blocks,
        /// auxiliary relay timers, held and REX-open times, programmed marker, reader blocks, A2D
        /// limits and debounces, and finally the REX option block. Unbound doors and readers are
        /// skipped, except in the last block, where defaults are written for them.
        /// </summary>
        internal override void WriteEEPROMData(string MAC)
        {
            // write Door #1 PCSlave params
            if (!string.IsNullOrEmpty(Door1.IntellectId))
            {
                // The ten-byte door block holds three two-byte timers (normal grant, extended
                // grant, minimum open time), two zero bytes, then the strike relay timer.
                // InitEEPROMData reads it back at characters 0, 4, 8 and 16 and skips 12 to 15.
                WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR1_NORM_GRANT_ADDR, Utils.TimerDataToHexStr(Door1.NormalGrantAccessTime)
                                              + Utils.TimerDataToHexStr(Door1.ExtGrantAccessTime)
                                              + Utils.TimerDataToHexStr(Door1.MinOpenTime)
                                              + "0000" + Utils.TimerDataToHexStr(Door1.DoorStrikeRelay.TimerValue), 10);
            }

            // write Door #2 PCSlave params
            if (!string.IsNullOrEmpty(Door2.IntellectId))
            {
                WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR2_NORM_GRANT_ADDR, Utils.TimerDataToHexStr(Door2.NormalGrantAccessTime)
                                              + Utils.TimerDataToHexStr(Door2.ExtGrantAccessTime)
                                              + Utils.TimerDataToHexStr(Door2.MinOpenTime)
                                              + "0000" + Utils.TimerDataToHexStr(Door2.DoorStrikeRelay.TimerValue), 10);
            }

            writeAuxRelayEEPROMData(MAC);

            //write door held open time                                                                       
            if (!string.IsNullOrEmpty(Door1.IntellectId))
            {
                // Held time and REX open time live at separate addresses from the main door block,
                // two bytes each.
                WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR1_HELD_TIME_ADDR, Utils.TimerDataToHexStr(Door1.HeldTime), 2);
                WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR1_REX_OPEN_TIME_ADDR, Utils.TimerDataToHexStr(Door1.REXOpenTime), 2);
            }
            if (!string.IsNullOrEmpty(Door2.IntellectId))
            {
                WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR2_HELD_TIME_ADDR, Utils.TimerDataToHexStr(Door2.HeldTime), 2);
                WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR2_REX_OPEN_TIME_ADDR, Utils.TimerDataToHexStr(Door2.REXOpenTime), 2);
            }

            // The programmed marker is written whether or not any door or reader is bound.
            WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.EE_PROGR_ADDR, EEProgrammed, 1);

            writeReaderEEPROMData(MAC);

            writeA2DLimits(MAC);

            // This block tests for null or whitespace, while the door blocks above test for null
            // or empty, so a whitespace-only id is written as bound there but as unbound here.
            bool isD1Empty = string.IsNullOrWhiteSpace(Door1.IntellectId);
            bool isD2Empty = string.IsNullOrWhiteSpace(Door2.IntellectId);
            // Any non-zero behaviour option is written as 1; for example, 5 becomes "01".
            int door2Val = DoorBehaviorOption == 0 ? 0 : 1;
            
            // Three bytes: door 1 REX option, door 2 REX option, then the behaviour byte. An
            // unbound door writes "01" in its place.
            WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.REXUD1_OPTION_ADDR, (isD1Empty ? "01" : Door1.REXUDOption) + (isD2Empty ? "01" : Door2.REXUDOption) + door2Val.ToString("X2"), 3);

        }

        private void writeA2DLimits(string MAC)
        {
            // Forty is only an initial capacity for the list; the size written is whatever the
            // door and common lists supply.
            var capacity = 4 * 2 * 5;
            var dws = new List<int>(capacity);
            // Order matters and matches the read at REX_SWITCH1_ADDR in InitEEPROMData: REX limits
            // for door 1, then door 2, then door-switch limits for door 1 and door 2, followed by
            // the interface's common limits.
            dws.AddRange(Door1.GetREXA2DLimits());
            dws.AddRange(Door2.GetREXA2DLimits());
            dws.AddRange(Door1.GetDoorSwitchA2DLimits());
            dws.AddRange(Door2.GetDoorSwitchA2DLimits());
            var commondws = GetCommonA2DLimitsList();
            dws.AddRange(commondws);

            WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.REX_SWITCH1_ADDR, dws.ToArray(), false);
            // Debounce bytes follow the same door order as the limits. An unbound door gets the
            // fixed value 12 instead of a converted time, and one zero byte separates the four
            // door entries from the common debounces.
            var debouncedws = new List<int>(8); 
            // Conversion uses a step of 8, the same step as DebounceStep and as the parsing in
            // initDebounceData.
            debouncedws.Add(!string.IsNullOrEmpty(Door1.IntellectId) ? Utils.IntToDebounce(Door1.REXSwitchDebounce, 8) : 12); 
            debouncedws.Add(!string.IsNullOrEmpty(Door2.IntellectId) ? Utils.IntToDebounce(Door2.REXSwitchDebounce, 8) : 12);
            debouncedws.Add(!string.IsNullOrEmpty(Door1.IntellectId) ? Utils.IntToDebounce(Door1.DoorSwitchDebounce, 8) : 12); 
            debouncedws.Add(!string.IsNullOrEmpty(Door2.IntellectId) ? Utils.IntToDebounce(Door2.DoorSwitchDebounce, 8) : 12);
            debouncedws.Add(0x00);
            var commonDebounces = GetCommonDebounces();
            debouncedws.AddRange(commonDebounces);
            WriteInterfaceMemory(MAC, VertXUtils.EEPROMConsts.REX_SWITCH1_DEB_ADDR, debouncedws.ToArray(), false);
        }

        private void InitDoorRelayParams(Msg message)
        {

            // Derives the owning door's id from the relay's SourceId, passing 4 for the V100
            // door-relay type and 3 for any other type. The relay is then the strike relay of
            // whichever door carries that id.
            var relayId = Utils.GetIntellectId(message.SourceId, message.SourceType == "HID_V1000_V100_DOOR_RELAY" ? 4 : 3);
            var relay = Door1.IntellectId == relayId ? Door1.DoorStrikeRelay
                                :   Door2.IntellectId == relayId ? Door2.DoorStrikeRelay : null;
            // When no door matches, the message is ignored and no relay changes.
            if (null != relay)
            {
                relay.IntellectId = message.SourceId;
                relay.IntellectType = message.SourceType; 
                relay.TimerValue = message.GetParamAsInt32("timer_value");
            }
        }
        private Relay getDoorRelayByIntellectMsg(Msg message)
        {
            // Same parent-door derivation as InitDoorRelayParams.
            var relayId = Utils.GetIntellectId(message.SourceId, message.SourceType == "HID_V1000_V100_DOOR_RELAY" ? 4 : 3);
            var relay = Door1.IntellectId==relayId 
                                ? Door1.DoorStrikeRelay 
                                : 
                                    Door2.IntellectId==relayId ? Door2.DoorStrikeRelay : null;
            // A strike relay already bound to a different id is refused. An unbound relay, or one
            // bound to this same id, is returned.
            if (null != relay && !string.IsNullOrEmpty(relay.IntellectId) && relay.IntellectId != message.SourceId)
            {
                return null;
            }
            return relay;
        }

        internal override void InitEEPROMData(string MAC) 
        {
            // Log lines at entry and with "<" at exit bracket the full EEPROM read for this
            // interface.
            HidController.Log.DebugFormat("{0} interface {1}", MAC, Address);
            base.InitEEPROMData(MAC);
            // Ten bytes arrive as 20 hex characters. Each timer is four characters, and characters
            // 12 to 15 are the zero bytes written by WriteEEPROMData.
            string memoryData = ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR1_NORM_GRANT_ADDR, 10);
            if (memoryData.Length == 20)
            {
                Door1.NormalGrantAccessTime = Utils.ParseTimerData(memoryData.Substring(0, 4));
                Door1.ExtGrantAccessTime = Utils.ParseTimerData(memoryData.Substring(4, 4));
                Door1.MinOpenTime = Utils.ParseTimerData(memoryData.Substring(8, 4));
                Door1.DoorStrikeRelay.TimerValue = Utils.ParseTimerData(memoryData.Substring(16, 4));
            }
            else
            {
                // A short or failed read zeroes all four door 1 timers instead of keeping earlier
                // values.
                Door1.NormalGrantAccessTime = Door1.ExtGrantAccessTime = Door1.MinOpenTime = Door1.DoorStrikeRelay.TimerValue = 0;
            }
            memoryData = ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR2_NORM_GRANT_ADDR, 10);
            if (memoryData.Length == 20)
            {
                Door2.NormalGrantAccessTime = Utils.ParseTimerData(memoryData.Substring(0, 4));
                Door2.ExtGrantAccessTime = Utils.ParseTimerData(memoryData.Substring(4, 4));
                Door2.MinOpenTime = Utils.ParseTimerData(memoryData.Substring(8, 4));
                Door2.DoorStrikeRelay.TimerValue = Utils.ParseTimerData(memoryData.Substring(16, 4));
            }
            else
            {
                Door2.NormalGrantAccessTime = Door2.ExtGrantAccessTime = Door2.MinOpenTime = Door2.DoorStrikeRelay.TimerValue = 0;
            }

            // These two-byte reads are handed straight to ParseTimerData with no length check,
            // unlike the door blocks.
            RelayList[0].TimerValue = Utils.ParseTimerData(ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.AUX1_MIN_TIME_ADDR, 2));
            RelayList[1].TimerValue = Utils.ParseTimerData(ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.AUX2_MIN_TIME_ADDR, 2));

            Door1.HeldTime = Utils.ParseTimerData(ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR1_HELD_TIME_ADDR, 2));
            Door1.REXOpenTime = Utils.ParseTimerData(ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR1_REX_OPEN_TIME_ADDR, 2));
            Door2.HeldTime = Utils.ParseTimerData(ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR2_HELD_TIME_ADDR, 2));
            Door2.REXOpenTime = Utils.ParseTimerData(ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.DOOR2_REX_OPEN_TIME_ADDR, 2));
            // Thirteen bytes arrive as 26 characters. Chars 0–1 hold the programmed marker, chars
            // 2–3 and 14–15 are skipped, reader 1 uses chars 4–13 and reader 2 uses chars 16–25.
            // On a short read the previous values are kept, not zeroed.
            memoryData = ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.EE_PROGR_ADDR, 13);
            if (memoryData.Length == 26)
            {
                EEProgrammed = memoryData.Substring(0, 2);
                Reader1.Type = Utils.HexStringToDec(memoryData.Substring(4, 2));
                Reader1.IAmAliveEnable = Utils.HexStringToDec(memoryData.Substring(6, 2)) == 0;
                Reader1.ReportEnable = Utils.HexStringToDec(memoryData.Substring(8, 2)) == 0;
                Reader1.IAmAliveTime = Utils.HexStringToDec(memoryData.Substring(10, 2));
                Reader1.IAmAliveMessage = Utils.HexStringToDec(memoryData.Substring(12, 2));
                Reader2.Type = Utils.HexStringToDec(memoryData.Substring(16, 2));
                Reader2.IAmAliveEnable = Utils.HexStringToDec(memoryData.Substring(18, 2)) == 0;
                Reader2.ReportEnable = Utils.HexStringToDec(memoryData.Substring(20, 2)) == 0;
                Reader2.IAmAliveTime = Utils.HexStringToDec(memoryData.Substring(22, 2));
                Reader2.IAmAliveMessage = Utils.HexStringToDec(memoryData.Substring(24, 2));
            }
            // Twenty bytes as 40 characters, split into four ten-character groups in the write
            // order: REX door 1, REX door 2, switch door 1, switch door 2. On a short read nothing
            // is changed.
            memoryData = ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.REX_SWITCH1_ADDR, 20);
            if (memoryData.Length == 40)
            {
                InitEEPROMFields(ref Door1.REXSwitchEnabled, ref Door1.REXSwitchHRUL, ref Door1.REXSwitchHRLL, ref Door1.REXSwitchLRUL, 
                                            ref Door1.REXSwitchLRLL, memoryData.Substring(0, 10));
                InitEEPROMFields(ref Door2.REXSwitchEnabled, ref Door2.REXSwitchHRUL, ref Door2.REXSwitchHRLL, ref Door2.REXSwitchLRUL,
                                            ref Door2.REXSwitchLRLL, memoryData.Substring(10, 10));
                InitEEPROMFields(ref Door1.DoorSwitchEnabled, ref Door1.DoorSwitchHRUL, ref Door1.DoorSwitchHRLL, ref Door1.DoorSwitchLRUL,
                                            ref Door1.DoorSwitchLRLL, memoryData.Substring(20, 10));
                InitEEPROMFields(ref Door2.DoorSwitchEnabled, ref Door2.DoorSwitchHRUL, ref Door2.DoorSwitchHRLL, ref Door2.DoorSwitchLRUL,
                                            ref Door2.DoorSwitchLRLL, memoryData.Substring(30, 10));
            }
            memoryData = ReadInterfaceMemory(MAC, VertXUtils.EEPROMConsts.REXUD1_OPTION_ADDR, 3);
            // Six characters: two per door REX option and two for the behaviour option. The
            // behaviour byte is kept as read, so "05" gives 5 even though writing collapses it to
            // 1.
            if (memoryData.Length == 6)
            {
                Door1.REXUDOption = memoryData.Substring(0, 2);
                Door2.REXUDOption = memoryData.Substring(2, 2);
                DoorBehaviorOption = Utils.HexStringToDec(memoryData.Substring(4, 2));
            }
            HidController.Log.Debug("<");
        }
       

        /// <summary>
        /// Expects exactly 16 hex characters. Any other length logs a warning and leaves the
        /// debounce values unchanged.
        /// </summary>
        protected override void initDebounceData(string memoryData)
        {
            if (string.IsNullOrWhiteSpace(memoryData) || memoryData.Length != 16)
            {
                HidController.Log.Warn("failed to parse debounce data " + memoryData);
                return;
            }
            // Only the first four bytes are used, in the same order writeA2DLimits writes them:
            // REX door 1, REX door 2, switch door 1, switch door 2.
            Door1.REXSwitchDebounce = Utils.ParseDebounceTime(memoryData.Substring(0, 2), 8);
            Door2.REXSwitchDebounce = Utils.ParseDebounceTime(memoryData.Substring(2, 2), 8);
            Door1.DoorSwitchDebounce = Utils.ParseDebounceTime(memoryData.Substring(4, 2), 8);
            Door2.DoorSwitchDebounce = Utils.ParseDebounceTime(memoryData.Substring(6, 2), 8);
            
        }

        protected override void processMessage(Msg message)
        {
            switch (message.Action)
            {
                // Initialization, parameter changes and enabling all re-run InitParams, so the
                // programmed flag and base parameters are refreshed on each of them.
                case Intellect.Actions.INIT:
                case Intellect.Actions.SET_PARAMS:
                case Intellect.Actions.ENABLE_OBJ:
                    InitParams(message);
                    break;
                case Intellect.Actions.DISABLE_HA:
                case Intellect.Actions.ENABLE_HA:
                    // Enable and disable actions for this category are turned into a V100 command
                    // and sent to the controller at this interface's address. All other actions on
                    // the interface itself are ignored.
                    Controller.ProcessCommand(Address, CommandParser.ParseV100Command(message.Action), this);
                    break;
                default:
                    break;
            }
        }

        protected override void processMessageToChild(Msg message)
        {
            // Routing also accepts the E400 and V2000 type names for each object kind. Any type
            // not listed is dropped without a reply.
            switch (message.SourceType)
            {
                case "HID_E400_DOOR":
                case "HID_V2000_DOOR":
                case "HID_V1000_V100_DOOR":
                    processMessageToDoor(message);
                    break;
                case "HID_E400_DOOR_RELAY":
                case "HID_V2000_DOOR_RELAY":
                case "HID_V1000_V100_DOOR_RELAY":
                    processMessageToDoorRelay(message);
                    break;
                case "HID_V1000_V100_READER":
                case "HID_V2000_READER":
                case "HID_E400_READER":
                    processMessageToReader(message);
                    break;
                case "HID_V1000_V100_RELAY":
                case "HID_V2000_RELAY":
                case "HID_E400_RELAY":
                    processMessageToRelay(message);
                    break;
                default:
                    break;
            }            
        }

        private void processMessageToDoorRelay(Msg message)
        {
            // Deleting a relay that cannot be resolved asks the controller to remove the Intellect
            // object, so an unmatched relay does not stay registered.
            Relay relay = getDoorRelayByIntellectMsg(message);
            if (null != relay)
            {
                switch (message.Action)
                {
                    case Intellect.Actions.INIT:
                    case Intellect.Actions.SET_PARAMS:
                    case Intellect.Actions.ENABLE_OBJ:
                        relay.InitParams(message);
                        return;
                    // Disabling is acknowledged without changing the relay or sending any command.
                    case Intellect.Actions.DISABLE_OBJ:
                        return;
                    case Intellect.Actions.DELETE:
                        // Clears the binding only if the relay is still bound to this message's
                        // id.
                        if (relay.IntellectId == message.SourceId)
                        {
                            relay.IntellectId = null;
                        }
                        return;
                    default:
                        // Every other action becomes a V100 door-relay command for the resolved
                        // relay.
                        Controller.ProcessCommand(Address,
                            CommandParser.ParseV100DoorRelayCommand(relay, message.Action), relay);
                        break;
                }
            }
            else
            {
                Controller.DeleteObject(message.SourceType, message.SourceId);
            }
        }

        private void processMessageToReader(Msg message)
        {
            // E400 readers are limited to the Reader1 slot; other reader types use the is_right
            // rules.
            Reader reader = message.SourceType == ObjectTypes.HID_E400_READER
                                ? getE400ReaderByIntellectMsg(message)
                                : getReaderByIntellectMsg(message);
            if (null != reader)
            {
                switch (message.Action)
                {
                    case Intellect.Actions.INIT:
                    case Intellect.Actions.SET_PARAMS:
                    case Intellect.Actions.ENABLE_OBJ:
                        reader.InitParams(message);
                        // The reader records its interface address as text, and its entry and exit
                        // regions are resolved after InitParams has applied the message.
                        reader.IFAddress = Address.ToString();
                        setReaderRegions(message, reader);
                        return;
                    case Intellect.Actions.DISABLE_OBJ:
                        return;
                    case Intellect.Actions.DELETE:
                        // Unlike the door relay, the binding is cleared here without comparing ids
                        // again.
                        reader.IntellectId = null;
                        return;
                    default:
                        Controller.ProcessCommand(Address,CommandParser.ParseV100ReaderCommand(reader, message.Action), reader);
                        break;
                }
            }
            else
            {
                // An unresolvable reader is logged and removed on the controller side.
                HidController.Log.WarnFormat("{0} {1} unknown reader {2}", IntellectType, IntellectId, message.ToString());
                Controller.DeleteObject(message.SourceType, message.SourceId);
            }
        }

        /// <summary>
        /// Returns a region's position in the list as text and appends unseen regions to the end.
        /// For example, with ["A"] a call with "B" appends it and returns "1", and a later call
        /// with "A" returns "0". The list returned by GetRegions is changed in place.
        /// </summary>
        private static string getRegionID(string region, List<string> regions)
        {
            if (!regions.Contains(region))
            {
                regions.Add(region);
            }
            return regions.IndexOf(region).ToString();
        }
        private void setReaderRegions(Msg message, Reader reader)
        {
            // region_in sets the entry id and region_out the exit id, each through the same list,
            // so both directions share one numbering.
            List<string> regions = Controller.GetRegions();
            string region = message.GetParam("region_in");
            reader.EntryID = getRegionID(region, regions);
            region = message.GetParam("region_out");
            reader.ExitID = getRegionID(region, regions);
        }

        private void processMessageToDoor(Msg message)
        {
            Door door = message.SourceType == ObjectTypes.HID_E400_DOOR
                                ? getE400DoorByIntellectMsg(message)
                                : getDoorByIntellectMsg(message);
            if (null != door)
            {
                switch (message.Action)
                {
                    case Intellect.Actions.INIT:
                    case Intellect.Actions.SET_PARAMS:
                    case Intellect.Actions.ENABLE_OBJ:
                        door.InitParams(message);
                        return;
                    case Intellect.Actions.DISABLE_OBJ:
                        return;
                    case Intellect.Actions.DELETE:
                        door.IntellectId = null;
                        return;
                    default:
                        // The door is looked up again by exact id before a command is built; a
                        // message whose id matches neither slot sends nothing.
                        door = Door1.IntellectId == message.SourceId
                                            ? Door1
                                            : Door2.IntellectId == message.SourceId
                                                ? Door2 : null;
                        if (null != door)
                        {
                            Controller.ProcessCommand(Address, CommandParser.ParseV100DoorCommand(door, message.Action), door);
                        }
                        break;
                }
            }
            else
            {
                Controller.DeleteObject(message.SourceType, message.SourceId);
            }
        }

        internal override Relay GetRelay(string intellectID, string intellectType)
        {
            Relay relay = null;
            switch (intellectType)
            {
                case ObjectTypes.HID_E400_RELAY:
                case "HID_V2000_RELAY":
                case "HID_V1000_V100_RELAY":
                    // SingleOrDefault returns null when no auxiliary relay has the id, and throws
                    // InvalidOperationException if both carry the same id.
                    relay = RelayList.SingleOrDefault(p => (p.IntellectId == intellectID));
                    break;
                case ObjectTypes.HID_E400_DOOR_RELAY:
                case "HID_V1000_V100_DOOR_RELAY":
                case "HID_V2000_DOOR_RELAY":
                    // Door relays are matched by their own Intellect id, not by the parent door's
                    // id as in getDoorRelayByIntellectMsg.
                    relay = Door1.DoorStrikeRelay.IntellectId == intellectID
                                ? Door1.DoorStrikeRelay
                                : Door2.DoorStrikeRelay.IntellectId == intellectID ? Door2.DoorStrikeRelay : null;
                    break;
            }
            return relay;
        }

        internal override Relay GetRelayByNumber(string relayNumber)
        {
            int number = 0;
            // Non-numeric text returns null before the switch.
            if (!int.TryParse(relayNumber, out number))
                return null;
            // Uses the numbering set in the constructor: odd numbers 1 and 3 are the door 1 and
            // door 2 strike relays, and even numbers 2 and 4 are the first and second auxiliary
            // relays.
            switch ((number))
            {
                case 2:
                    return RelayList[0];
                case 4:
                    return RelayList[1];
                case 1:
                    return Door1.DoorStrikeRelay;
                case 3:
                    return Door2.DoorStrikeRelay;
                default:
                    return null;
            }
        }
        protected override int DebounceStep
        {
            // Same step of 8 that this class passes to IntToDebounce and ParseDebounceTime.
            get { return 8; }
        }
    }
}
