/*
 * Drives one controller that has two onboard inputs, two relays, tamper, AC and battery
 * supervision channels, and a list of attached interface objects. Incoming messages enter through
 * processMessage for the controller itself and through processMessageToChild for children. The
 * child path routes each message by SourceType to a relay, an input, an interface, or the
 * interface that owns the sender. Startup sends per-interface input and output setup to the
 * device, reads the input status reply, then reads relay timers, analog limits and debounce values
 * into the properties below. WriteEEPROMData later writes those same values back, using device
 * channels 0 and 2 for the inputs and 5, 6 and 7 for tamper, AC and battery. Every device request
 * takes a freshly incremented Ident, and replies are matched against it.
 */
using Lorroto.Intellect;
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Lorroto
{
    class VertX_V1000_Controller : VertX_Controller
    {

        #region Public Fields

        /// <summary>
        /// Interfaces attached to this controller, addressed from zero. processMessageToChild adds
        /// new entries only while the list does not hold 32.
        /// </summary>
        internal List<VertX_Interface> InterfaceList { get; set; }
        internal InputPoint InputPoint1 { get; private set; }
        internal InputPoint InputPoint2 { get; private set; }
        internal Relay Relay1 { get; private set; }
        internal Relay Relay2 { get; private set; }

        /// <summary>
        /// Raw supervision switch states, written by reference through Utils.SetInputParam from
        /// status bits 8, 10 and 12.
        /// </summary>
        internal int TamperSwitch;
        internal int ACFailureSwitch;
        internal int BatterySwitch;

        /// <summary>
        /// Alarm states that pair with the switches above, taken from status bits 9, 11 and 13.
        /// </summary>
        internal int TamperSwitchAlarm;
        internal int ACFailureSwitchAlarm;
        internal int BatterySwitchAlarm;

        internal int SuppressInputPoint1Messages { get; private set; }
        internal int SuppressInputPoint2Messages { get; private set; }
        internal int SuppressTamperMessages { get; private set; }
        internal int SuppressACFailMessages { get; private set; }
        internal int SuppressBatteryFailMessages { get; private set; }

        internal int EnableInputPoint1Action { get; private set; }
        internal int EnableInputPoint2Action { get; private set; }
        internal int EnableTamperAction { get; private set; }
        internal int EnableACFailAction { get; private set; }
        internal int EnableBatteryFailAction { get; private set; }

        /// <summary>
        /// Tamper limits on analog channel 5. UHL, LHL, ULL and LLL are filled from the locals
        /// HRUL, HRLL, LRUL and LRLL in InitializeEEPROMProperties, and WriteEEPROMData sends them
        /// back.
        /// </summary>
        [IntellectObjectParam("tamper_HRUL")]
        public int TamperSwitchUHL { get; set; }

        [IntellectObjectParam("tamper_HRLL")]
        public int TamperSwitchLHL { get; set; }

        [IntellectObjectParam("tamper_LRUL")]
        public int TamperSwitchULL { get; set; }

        [IntellectObjectParam("tamper_LRLL")]
        public int TamperSwitchLLL { get; set; }

        /// <summary>
        /// Held as the device value times 8. A device value of 5 reads in as 40. WriteEEPROMData
        /// divides by 8 with integer division, so a setting of 45 is written as 5.
        /// </summary>
        [IntellectObjectParam("tamper_debounce_time")]
        public int TamperSwitchDebounce { get; set; }

        /// <summary>
        /// AC failure limits and debounce, on analog channel 6, handled the same way as the tamper
        /// set.
        /// </summary>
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

        /// <summary>
        /// Battery failure limits and debounce, on analog channel 7, handled the same way as the
        /// tamper set.
        /// </summary>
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

        /// <summary>
        /// Passed to every SetInputParam call during the first status parse, then cleared at the
        /// end of initializeControllerInputs. It stays true if no status reply was ever parsed.
        /// </summary>
        internal bool ConfigFirstRead = true;

        #endregion Public Fields

        #region Internal Constructors

        /// <summary>
        /// The controller type is fixed to "HID_V1000". Both inputs share the child type
        /// "HID_V1000_IN" and are told apart by number, 1 or 2, as are the two relays.
        /// </summary>
        internal VertX_V1000_Controller(string mac, string intellectID, HidController hidController)
            : base(mac, "HID_V1000", intellectID, hidController)
        {
            InterfaceList = new List<VertX_Interface>();
            InputPoint1 = new InputPoint(1, "HID_V1000_IN");
            InputPoint2 = new InputPoint(2, "HID_V1000_IN");
            Relay1 = new Relay(1);
            Relay2 = new Relay(2);
        }

        #endregion Internal Constructors

        #region Internal Methods

        /// <summary>
        /// Refills the existing list instead of replacing it, then binds each interface back to
        /// this controller.
        /// </summary>
        internal override void InitializeInterfaces(List<VertX_Interface> intrfList)
        {
            InterfaceList.Clear();
            InterfaceList.AddRange(intrfList);
            InterfaceList.ForEach(p => p.SetController(this));
        }

        /// <summary>
        /// Returns true only if every device call returned 0. It first sends input setup for each
        /// interface. It then requests input status, waits, and drains the reply queue until it
        /// finds the reply whose id equals the current Ident, which it parses into controller and
        /// input states.
        /// </summary>
        internal override bool InitializeInputs()
        {
            bool res = true;

            lock (InterfaceList)
            {
                foreach (var intrf in InterfaceList)
                {
                    // The pre-increment gives each request its own id. Each iteration overwrites
                    // IsConfigReadingFailed, so the flag reflects the most recent interface.
                    var local_result = Utils.InitInputs(++Ident, MAC, intrf);
                    // The flag is set only for a negative result while the controller is in config
                    // reading mode.
                    IsConfigReadingFailed = local_result < 0 && HidController.ConfigReadingMode;
                    ProcessResult(local_result, true);
                    res &= local_result == 0;
                }
            }

            // Ident is incremented again here, so only the reply to this status request can
            // satisfy the match below.
            var result = VertXDLL.RspGetInputStatus2(++Ident, MAC, 32);
            res &= result == 0;
            if (result == 0)
            {
                // The buffer size matches the length passed to GetNextResponse.
                byte[] rspBuf = new byte[4117];
                int rspId = 0;
                int rspCnt = 0;

                // Fixed two-second wait so the reply can be queued before the count is taken.
                // Replies that arrive later are not counted in rspCnt.
                System.Threading.Thread.Sleep(2000);

                result = VertXDLL.GetNumberResponse(ref rspCnt);
                res &= result == 0;
                if (result == 0)
                {
                    // Stops after rspCnt reads or once the last read id equals Ident. Replies with
                    // other ids are consumed and dropped. For example, with 3 queued replies
                    // holding ids 7 and 9 and Ident 9, the loop ends after the second read.
                    for (int i = 0; i < rspCnt && Ident != rspId; i++)
                    {
                        result = VertXDLL.GetNextResponse(ref rspId, rspBuf, 4117);
                        res &= result == 0;
                        if (result == 0 && rspId == Ident)
                        {
                            // The reply is ';'-separated and field index 4 carries the input
                            // states. A reply with fewer than five fields makes parsed[4] throw.
                            string rsp = Encoding.ASCII.GetString(rspBuf).Trim();
                            string[] parsed = rsp.Split(new char[] { ';' });
                            string input_response = parsed[4];
                            initializeControllerInputs(Utils.ParseInputState(input_response));
                        }
                    }
                }
            }
            else
            {
                // When the status request itself fails, the flag copies ConfigReadingMode whatever
                // the sign of the result.
                IsConfigReadingFailed = HidController.ConfigReadingMode;
                ProcessResult(result, true);
            }
            return res;
        }

        /// <summary>
        /// Follows the same per-interface pattern as InitializeInputs. It returns false if any
        /// interface's output setup returns nonzero, and it has no status read-back.
        /// </summary>
        internal override bool InitializeOutputs()
        {
            int local_result = 0;
            bool res = true;

            foreach (var intrf in InterfaceList)
            {
                local_result = Utils.InitOutputs(++Ident, MAC, intrf);
                IsConfigReadingFailed = local_result < 0 && HidController.ConfigReadingMode;
                ProcessResult(local_result, true);
                res &= local_result == 0;
            }

            return res;
        }

        /// <summary>
        /// Returns null when no interface has the address. Single throws if two interfaces share
        /// it.
        /// </summary>
        internal override VertX_Interface GetInterfaceByAddress(int address) => InterfaceList.Exists(p => p.Address == address) ? InterfaceList.Single(p => p.Address == address) : null;

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Accepts only a 48-entry array and ignores anything else without a message. Bits 0 and 1
        /// are input 1 state and alarm, bits 2 and 3 are input 2, and bits 8 to 13 are the switch
        /// and alarm pairs.
        /// </summary>
        private void initializeControllerInputs(int[] statusBits)
        {
            if (statusBits == null || statusBits.Length != 48)
                return;

            Utils.SetInputParam(ref TamperSwitch, statusBits[8], "STATE_TAMPER_SW", "STATE_TAMPER_SW_OFF", IntellectType, IntellectId, this, ConfigFirstRead);
            Utils.SetInputParam(ref TamperSwitchAlarm, statusBits[9], "STATE_TAMPER", "STATE_TAMPER_OFF", IntellectType, IntellectId, this, ConfigFirstRead);
            Utils.SetInputParam(ref ACFailureSwitch, statusBits[10], "STATE_AC_SW", "STATE_AC_SW_OFF", IntellectType, IntellectId, this, ConfigFirstRead);
            Utils.SetInputParam(ref ACFailureSwitchAlarm, statusBits[11], "STATE_AC", "STATE_AC_OFF", IntellectType, IntellectId, this, ConfigFirstRead);
            Utils.SetInputParam(ref BatterySwitch, statusBits[12], "STATE_BATTERY_SW", "STATE_BATTERY_SW_OFF", IntellectType, IntellectId, this, ConfigFirstRead);
            Utils.SetInputParam(ref BatterySwitchAlarm, statusBits[13], "STATE_BATTERY", "STATE_BATTERY_OFF", IntellectType, IntellectId, this, ConfigFirstRead);

            // This overload takes state and alarm together with three state names, unlike the
            // single-value on/off form used above.
            Utils.SetInputParam(
                ref InputPoint1.State,
                statusBits[0],
                ref InputPoint1.Alarm,
                statusBits[1],
                "STATE_OFF_NORMAL",
                "STATE_ALARM",
                "STATE_NORMAL",
                InputPoint1.IntellectType,
                InputPoint1.IntellectId,
                this,
                ConfigFirstRead);

            Utils.SetInputParam(
                ref InputPoint2.State,
                statusBits[2],
                ref InputPoint2.Alarm,
                statusBits[3],
                "STATE_OFF_NORMAL",
                "STATE_ALARM",
                "STATE_NORMAL",
                InputPoint2.IntellectType,
                InputPoint2.IntellectId,
                this,
                ConfigFirstRead);

            // Cleared only after all six supervision values and both inputs have been processed.
            ConfigFirstRead = false;
        }

        /// <summary>
        /// Picks the relay for a message. A nonzero "address" parameter matches Relay.Number;
        /// otherwise the relay whose IntellectId equals SourceId is used. If neither matches, the
        /// first relay with an empty IntellectId is taken. The result is null only when nothing
        /// matches and both relays are bound.
        /// </summary>
        private Relay getRelayByIntellectMsg(Msg message)
        {
            Relay relay = null;
            int relayAddr = message.GetParamAsInt32("address");
            if (relayAddr != 0)
            {
                relay = relayAddr == 0 ? null : (Relay1.Number == relayAddr ? Relay1 : Relay2.Number == relayAddr ? Relay2 : null);
            }
            else
            {
                relay = Relay1.IntellectId == message.SourceId ? Relay1 : Relay2.IntellectId == message.SourceId ? Relay2 : null;
            }

            if (relay == null)
            {
                if (string.IsNullOrEmpty(Relay1.IntellectId))
                    relay = Relay1;
                else if (string.IsNullOrEmpty(Relay2.IntellectId))
                    relay = Relay2;
            }

            // Unbinds the sender from the other relay so that one SourceId never stays on both.
            // For example, address 1 arriving from the object bound to Relay2 returns Relay1 and
            // clears Relay2.IntellectId.
            if (Relay2.IntellectId == message.SourceId && relay == Relay1)
                Relay2.IntellectId = null;
            if (Relay1.IntellectId == message.SourceId && relay == Relay2)
                Relay1.IntellectId = null;

            return relay;
        }
        /// <summary>
        /// Only 1 and 2 are valid. Any other number logs a warning and returns null.
        /// </summary>
        internal InputPoint GetInByNumber(int number)
        {
            if (number == 1)
                return InputPoint1;
            if (number == 2)
                return InputPoint2;

            Lorroto.HidController.Log.WarnFormat("Unsupported IN {0}", number);
            return null;
        }

        /// <summary>
        /// Uses the same resolution and unbinding rules as getRelayByIntellectMsg, applied to the
        /// two inputs.
        /// </summary>
        private InputPoint getInByIntellectMsg(Msg message)
        {
            InputPoint input = null;
            int inputAddress = message.GetParamAsInt32("address");

            if (inputAddress != 0)
            {
                input = inputAddress == 0 ? null : (InputPoint1.Number == inputAddress ? InputPoint1 : InputPoint2.Number == inputAddress ? InputPoint2 : null);
            }
            else
            {
                input = InputPoint1.IntellectId == message.SourceId ? InputPoint1 : InputPoint2.IntellectId == message.SourceId ? InputPoint2 : null;
            }

            if (input == null)
            {
                if (string.IsNullOrEmpty(InputPoint1.IntellectId))
                    input = InputPoint1;
                else if (string.IsNullOrEmpty(InputPoint2.IntellectId))
                    input = InputPoint2;
            }

            if (InputPoint2.IntellectId == message.SourceId && input == InputPoint1)
                InputPoint2.IntellectId = null;
            if (InputPoint1.IntellectId == message.SourceId && input == InputPoint2)
                InputPoint1.IntellectId = null;

            return input;
        }

        /// <summary>
        /// Dispatches by the sender's type. Timers, output groups, elevator readers and keypads
        /// have their own handlers. Relays and inputs are resolved locally, interface types are
        /// created or updated here, and any other type is forwarded to its owning interface.
        /// </summary>
        protected override void processMessageToChild(Msg message)
        {
            switch (message.SourceType)
            {
                case "HID_V1000_TIMER":
                    ProcessMessageToTimer(message);
                    break;

                case "HID_V1000_OUTPUTGROUP":
                    ProcessMessageToOutputGroup(message);
                    break;

                case "HID_V1000_ELEVATORREADER":
                    ProcessMessageToElevator(message);
                    break;

                case "HID_V1000_KEYPAD":
                    ProcessMessageToKeypad(message);
                    break;

                case "HID_V1000_RELAY":
                    // If no relay can be resolved, the sending object is deleted rather than left
                    // unattached.
                    var relay = getRelayByIntellectMsg(message);
                    if (relay != null)
                    {
                        switch (message.Action)
                        {
                            case "DISABLE_OBJ":
                                break;

                            // INIT and ENABLE_OBJ fall through to SET_PARAMS, so all three reload
                            // the relay's parameters.
                            case "INIT":
                            case "ENABLE_OBJ":


                            case "SET_PARAMS":
                                relay.InitParams(message);
                                break;

                            case "DELETE":
                                // Unbinds only if the relay still belongs to the sender, because
                                // it may have been reassigned by the resolution step.
                                if (relay.IntellectId == message.SourceId)
                                    relay.IntellectId = null;
                                break;

                            default:
                                // Any other action is parsed as a relay command and sent with the
                                // same argument 32 used for the status request.
                                ProcessCommand(32, CommandParser.ParseV1000RelayCommand(relay, message.Action));
                                break;
                        }
                    }
                    else
                    {
                        DeleteObject(message.SourceType, message.SourceId);
                    }
                    break;

                case "HID_V1000_IN":
                    // Inputs follow the relay flow: an unresolvable sender is deleted, setup
                    // actions reload parameters, and other actions become device commands.
                    var input = getInByIntellectMsg(message);
                    if (input != null)
                    {
                        switch (message.Action)
                        {
                            case "DISABLE_OBJ":
                                break;

                            case "INIT":
                            case "ENABLE_OBJ":


                            case "SET_PARAMS":
                                input.InitParams(message);
                                break;

                            case "DELETE":
                                if (input.IntellectId == message.SourceId)
                                    input.IntellectId = null;
                                break;

                            default:
                                //if is input command, parse action
                                ProcessCommand(32, CommandParser.ParseV1000InputPointCommand(input, message.Action));
                                break;
                        }
                    }
                    else
                    {
                        DeleteObject(message.SourceType, message.SourceId);
                    }
                    break;

                case "HID_V1000_V100":
                case "HID_V1000_V200":
                case "HID_V1000_V300":

                    // SingleOrDefault throws if two interfaces share both type and id.
                    var intrf = InterfaceList.SingleOrDefault(p => p.IntellectType == message.SourceType && p.IntellectId == message.SourceId);
                    switch (message.Action)
                    {
                        case "DISABLE_OBJ":
                            break;

                        case "INIT":
                        case "SET_PARAMS":
                        case "ENABLE_OBJ":
                            // Runs for every setup action, even when the interface ends up
                            // rejected and deleted.
                            initMainIORulesParams(message);
                            if (intrf != null)
                            {
                                // Message addresses count from 1 and list addresses from 0, so
                                // address 3 is stored as 2.
                                intrf.Address = (message.GetParamAsInt32("address")) - 1;
                                intrf.OnMessage(message);
                            }
                            else if (InterfaceList.Count != 32)
                            {
                                // A new interface is created only while the list does not hold 32
                                // entries; otherwise the sender is deleted.
                                int new_intrf_addr;
                                new_intrf_addr = message.GetParamAsInt32("address");
                                if (new_intrf_addr != 0)
                                    new_intrf_addr--;
                                else
                                {
                                    // Address 0 means automatic: the lowest free slot in 0..31 is
                                    // chosen. For example, with 0, 1 and 3 in use it picks 2.
                                    new_intrf_addr = Enumerable.Range(0, 32).FirstOrDefault(p => !InterfaceList.Exists(t => t.Address == p));
                                }

                                var newIntrf = VertX_Interface.GetInterface(message.SourceType, new_intrf_addr, false, message.SourceId);
                                // A null result from GetInterface adds nothing and sends no reply.
                                if (newIntrf != null)
                                {
                                    InterfaceList.Add(newIntrf);
                                    newIntrf.SetController(this);
                                    newIntrf.OnMessage(message);
                                }
                            }
                            else
                                DeleteObject(message.SourceType, message.SourceId);
                            break;

                        case "GET_STATUS":
                            if (intrf == null)
                                break;

                            // Repeats input setup for this one interface, and runs output setup
                            // only if input setup returned 0.
                            int status = Utils.InitInputs(++Ident, MAC, intrf);
                            ProcessResult(status, true, intrf);
                            if (status != 0)
                                break;

                            status = Utils.InitOutputs(++Ident, MAC, intrf);
                            ProcessResult(status, false, intrf);
                            break;

                        case "DELETE":
                            // Removes matching entries from the list only; DeleteObject is not
                            // called.
                            InterfaceList.RemoveAll(p => p.IntellectId == message.SourceId && p.IntellectType == message.SourceType);
                            break;

                        default:
                            // FORWARD PARAMS TO INTERFACE-OBJECT
                            if (intrf != null)
                                intrf.OnMessage(message);
                            break;
                    }

                    break;

                default:
                    VertX_Interface intrfce = null;
                    // Senders not typed as interfaces are children of an interface. The owner is
                    // found from the list, and the message is ignored if none is found.
                    intrfce = Utils.GetParentInterface(InterfaceList, message.SourceId, message.SourceType);
                    if (intrfce != null)
                        intrfce.OnMessage(message);
                    break;
            }
        }

        /// <summary>
        /// The base class handles the message first. INIT and SET_PARAMS stop there, and every
        /// other action is parsed as a controller command and sent.
        /// </summary>
        protected override void processMessage(Msg message)
        {
            base.processMessage(message);

            switch (message.Action)
            {
                case "INIT":
                case "SET_PARAMS":
                    return;

                default:
                    ProcessCommand(32, CommandParser.ParseCommand(this, message.Action));
                    break;
            }
        }

        /// <summary>
        /// Pushes configuration to the device. Each interface writes its own data, and relays and
        /// inputs are written only when bound to an IntellectId. The three supervision channels are
        /// always written. Relay1 uses timer index 0 and Relay2 uses index 1.
        /// </summary>
        protected override void WriteEEPROMData()
        {
            foreach (var intrf in InterfaceList)
            {
                intrf.WriteEEPROMData(MAC);
            }

            if (!string.IsNullOrEmpty(Relay1.IntellectId))
            {
                VertXDLL.SetLocalRelayTimer(MAC, 0, Relay1.TimerValue);
            }

            if (!string.IsNullOrEmpty(Relay2.IntellectId))
            {
                VertXDLL.SetLocalRelayTimer(MAC, 1, Relay2.TimerValue);
            }

            // The four values are passed in the order HRUL, LRUL, HRLL, LRLL, which matches the
            // positions in which InitializeEEPROMProperties receives them from getLocalA2DLimits.
            // A read followed by a write therefore returns each value to the slot it came from.
            VertXDLL.SetLocalA2DLimits(MAC,
                    5,
                    Utils.DecToHexStr(TamperSwitchUHL),
                    Utils.DecToHexStr(TamperSwitchULL),
                    Utils.DecToHexStr(TamperSwitchLHL),
                    Utils.DecToHexStr(TamperSwitchLLL)
                    );
            VertXDLL.SetLocalA2DLimits(MAC,
                    6,
                    Utils.DecToHexStr(ACFailureUHL),
                    Utils.DecToHexStr(ACFailureULL),
                    Utils.DecToHexStr(ACFailureLHL),
                    Utils.DecToHexStr(ACFailureLLL)
                    );
            VertXDLL.SetLocalA2DLimits(MAC,
                    7,
                    Utils.DecToHexStr(BatteryFailureUHL),
                    Utils.DecToHexStr(BatteryFailureULL),
                    Utils.DecToHexStr(BatteryFailureLHL),
                    Utils.DecToHexStr(BatteryFailureLLL)
                    );

            // Integer division undoes the factor of 8 applied in getLocalDebounce, dropping any
            // remainder.
            VertXDLL.SetLocalDebounce(MAC, 5, TamperSwitchDebounce / 8);
            VertXDLL.SetLocalDebounce(MAC, 6, ACFailureDebounce / 8);
            VertXDLL.SetLocalDebounce(MAC, 7, BatteryFailureDebounce / 8);

            if (!string.IsNullOrEmpty(InputPoint1.IntellectId))
            {
                VertXDLL.SetLocalA2DLimits(MAC,
                    0,
                    Utils.DecToHexStr(InputPoint1.HRUL),
                    Utils.DecToHexStr(InputPoint1.LRUL),
                    Utils.DecToHexStr(InputPoint1.HRLL),
                    Utils.DecToHexStr(InputPoint1.LRLL)
                    );
                VertXDLL.SetLocalDebounce(MAC, 0, InputPoint1.Debounce / 8);
            }

            if (!string.IsNullOrEmpty(InputPoint2.IntellectId))
            {
                VertXDLL.SetLocalA2DLimits(MAC,
                    2,
                    Utils.DecToHexStr(InputPoint2.HRUL),
                    Utils.DecToHexStr(InputPoint2.LRUL),
                    Utils.DecToHexStr(InputPoint2.HRLL),
                    Utils.DecToHexStr(InputPoint2.LRLL)
                    );
                VertXDLL.SetLocalDebounce(MAC, 2, InputPoint2.Debounce / 8);
            }
        }

        /// <summary>
        /// Reads device configuration into the properties that WriteEEPROMData later writes. It
        /// gives up and sets IsEEPROMReadingFailed when the earlier input or output setup left
        /// IsConfigReadingFailed set. Interfaces read their own data only if IsEEPROMReadingFailed
        /// is still false after the controller's own reads.
        /// </summary>
        internal override void InitializeEEPROMProperties()
        {
            if (IsConfigReadingFailed)
            {
                Lorroto.HidController.Log.WarnFormat("Failed for {0} - config reading failed", MAC);
                IsEEPROMReadingFailed = true;
                return;
            }
            Lorroto.HidController.Log.Debug(MAC);

            int result = 0;

            // The same result variable receives both timers. A failed read sets that timer to 0.
            Relay1.TimerValue = (VertXDLL.GetLocalRelayTimer(MAC, 0, ref result) == 0) ? result : 0;
            Relay2.TimerValue = (VertXDLL.GetLocalRelayTimer(MAC, 1, ref result) == 0) ? result : 0;

            int HRUL, LRUL, HRLL, LRLL;
            // Outputs are assigned by position: the callee's second output, hrll, lands in the
            // local LRUL. WriteEEPROMData sends them back in this same local order.
            getLocalA2DLimits(5, out HRUL, out LRUL, out HRLL, out LRLL);
            TamperSwitchUHL = HRUL;
            TamperSwitchULL = LRUL;
            TamperSwitchLHL = HRLL;
            TamperSwitchLLL = LRLL;
            TamperSwitchDebounce = getLocalDebounce(5);
            getLocalA2DLimits(6, out HRUL, out LRUL, out HRLL, out LRLL);
            ACFailureUHL = HRUL;
            ACFailureULL = LRUL;
            ACFailureLHL = HRLL;
            ACFailureLLL = LRLL;
            ACFailureDebounce = getLocalDebounce(6);
            getLocalA2DLimits(7, out HRUL, out LRUL, out HRLL, out LRLL);
            BatteryFailureUHL = HRUL;
            BatteryFailureULL = LRUL;
            BatteryFailureLHL = HRLL;
            BatteryFailureLLL = LRLL;
            BatteryFailureDebounce = getLocalDebounce(7);
            getLocalA2DLimits(0, out HRUL, out LRUL, out HRLL, out LRLL);
            InputPoint1.HRUL = HRUL;
            InputPoint1.LRUL = LRUL;
            InputPoint1.HRLL = HRLL;
            InputPoint1.LRLL = LRLL;
            InputPoint1.Debounce = getLocalDebounce(0);
            getLocalA2DLimits(2, out HRUL, out LRUL, out HRLL, out LRLL);
            InputPoint2.HRUL = HRUL;
            InputPoint2.LRUL = LRUL;
            InputPoint2.HRLL = HRLL;
            InputPoint2.LRLL = LRLL;
            InputPoint2.Debounce = getLocalDebounce(2);

            if (!IsEEPROMReadingFailed)
            {
                Lorroto.HidController.Log.Debug("Processing interfaces");
                foreach (var intrf in InterfaceList)
                {
                    intrf.InitEEPROMData(MAC);
                }
            }
            else
            {
                Lorroto.HidController.Log.Warn("EEPROM reading failed");
            }
            Lorroto.HidController.Log.Debug("<");
        }

        /// <summary>
        /// Reads the four limit strings for one analog channel into 200-character buffers and
        /// parses each one. On failure it reports the result and returns all four as 0.
        /// </summary>
        private void getLocalA2DLimits(int a2dNumber, out int hrul, out int hrll, out int lrul, out int lrll)
        {
            StringBuilder sb_HRUL = new StringBuilder(200);
            StringBuilder sb_HRLL = new StringBuilder(200);
            StringBuilder sb_LRUL = new StringBuilder(200);
            StringBuilder sb_LRLL = new StringBuilder(200);
            int result = VertXDLL.GetLocalA2DLimits(MAC, a2dNumber, sb_HRUL, 200, sb_HRLL, 200,
                          sb_LRUL, 200, sb_LRLL, 200);
            if (result == 0)
            {
                hrul = Utils.ParseA2DValue(sb_HRUL);
                hrll = Utils.ParseA2DValue(sb_HRLL);
                lrul = Utils.ParseA2DValue(sb_LRUL);
                lrll = Utils.ParseA2DValue(sb_LRLL);
            }
            else
            {
                ProcessInitEEPROMResult(result);
                hrul = 0;
                hrll = 0;
                lrul = 0;
                lrll = 0;
            }
        }

        /// <summary>
        /// Every result, including success, goes to ProcessInitEEPROMResult. On success the device
        /// value is multiplied by 8, so 3 becomes 24. On failure it returns 0.
        /// </summary>
        private int getLocalDebounce(int a2dNumber)
        {
            int debounce = 0;
            int result = VertXDLL.GetLocalDebounce(MAC, a2dNumber, ref debounce);
            ProcessInitEEPROMResult(result);
            if (result != 0)
            {
                return 0;
            }
            return debounce * 8;
        }

        /// <summary>
        /// Returns null when nothing matches. It throws if two interfaces share the same id and
        /// type.
        /// </summary>
        internal override VertX_Interface GetInterface(string intellectID, string intellectType)
        {
            return InterfaceList.SingleOrDefault(p => p.IntellectId == intellectID && p.IntellectType == intellectType);
        }

        /// <summary>
        /// Builds one line per interface, made of its address followed by the output string for its
        /// type, joined with '\n'.
        /// </summary>
        protected override string GetALLSavedOutputs() => string.Join("\n", InterfaceList.Select(p => p.Address + ConfigUtils.GetOutputStr(p.IntellectType)).ToArray());
        /// <summary>
        /// Covers only V100-typed interfaces and yields two ids each, in list order. Unlike
        /// GetAllReaders, it includes readers whether or not they are bound.
        /// </summary>
        internal override List<uint> GetAllReaderUniqueID()
        {
            var interfaceListV100 = InterfaceList.Where(p => p.IntellectType == "HID_V1000_V100").ToList().Select(t => (VertX_V100_Interface)t).ToList();
            var res = new List<uint>();
            foreach (var item in interfaceListV100)
            {
                res.Add(item.Reader1.UniqueID);
                res.Add(item.Reader2.UniqueID);
            }
            return res;
        }

        /// <summary>
        /// Builds one line per V100-typed interface. Other interface types contribute nothing.
        /// </summary>
        protected override string GetReaderData() => string.Join("\n", InterfaceList.Where(p => p.IntellectType == "HID_V1000_V100").Select(t => ((VertX_V100_Interface)t).GetReaderStr()).ToArray());

        protected override string GetPINReaderData() => string.Join("\n", InterfaceList.Where(p => p.IntellectType == "HID_V1000_V100").Select(t => ((VertX_V100_Interface)t).GetPINReaderStr()).ToArray());

        /// <summary>
        /// The controller id is computed once from the MAC and passed to every door line.
        /// </summary>
        protected override string GetDoorPriorityData()
        {
            string controllerID = Utils.GetControllerInternalID(MAC);
            return string.Join("\n", InterfaceList.Where(p => p.IntellectType == "HID_V1000_V100").Select(t => ((VertX_V100_Interface)t).GetDoorStr(controllerID)).ToArray());
        }

        /// <summary>
        /// Finds the interface that owns the id and type and lets it resolve the relay. It returns
        /// null when no owner is found.
        /// </summary>
        internal override Relay GetRelay(string intellectID, string intellectType)
        {
            var intrf = Utils.GetParentInterface(InterfaceList, intellectID, intellectType);
            if (intrf != null)
                return intrf.GetRelay(intellectID, intellectType);
            return null;
        }

        /// <summary>
        /// The base class cleanup runs first, then both relays, both inputs and each interface are
        /// deleted. The interface list itself is not cleared.
        /// </summary>
        internal override void DeleteChildObjects()
        {
            base.DeleteChildObjects();
            DeleteObject(Relay1);
            DeleteObject(Relay2);
            DeleteObject(InputPoint1);
            DeleteObject(InputPoint2);
            foreach (var intrf in InterfaceList)
            {
                DeleteObject(intrf);
            }
        }

        /// <summary>
        /// Lazily yields only readers bound to an IntellectId. The list is read when enumeration
        /// happens, not when the method is called.
        /// </summary>
        internal override IEnumerable<Reader> GetAllReaders()
        {
            foreach (var intrfce in InterfaceList.Where(p => p.IntellectType == "HID_V1000_V100"))
            {
                var intrf = (VertX_V100_Interface)intrfce;
                if (!string.IsNullOrEmpty(intrf.Reader1.IntellectId))
                    yield return intrf.Reader1;
                if (!string.IsNullOrEmpty(intrf.Reader2.IntellectId))
                    yield return intrf.Reader2;
            }
        }

        #endregion Private Methods
    }
}
