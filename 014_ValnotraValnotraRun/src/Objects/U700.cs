/*
 * Serves one access-control controller over a TCP link and maps its traffic onto Intellect
 * objects: the controller itself, its modules, their ACPs and the ACPs' readers. SetTcpClient
 * starts a ConnThread whose handlers record answers, events and permission requests arriving from
 * the panel. Loop, when called repeatedly, sends queued replies and then runs one command at a
 * time from the current Task. _commandExecutionState and _commandExecutionMid are the shared
 * hand-off between the sending side and the receive handler. Answered commands are parsed into
 * Intellect events or create/update/delete object messages, and Sync's answers keep appending
 * follow-up reads to the same Task, so one Sync walks modules, ACPs and readers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using DRAREREX.Misc;
using Valnotra.ValnotraRun.Objects.Commands;
using Valnotra.ValnotraRun.Objects.ProtocolDataTypes;

namespace Valnotra.ValnotraRun.Objects {
    internal partial class U700 : BaseObject {
        /// <summary>
        /// Source of elevators, zone settings, system parameters and the all-controllers-online
        /// flag used when answering anti-passback requests.
        /// </summary>
        private readonly ValnotraSystem _valnotraSystem;
        /// <summary>
        /// Creation time; Loop measures LINK_SETUP_TIMEOUT from it while the state is still
        /// UNKNOWN.
        /// </summary>
        private readonly DateTime _dtOfCreation;
        /// <summary>
        /// Null until SetTcpClient runs and again after Disconnect; Loop only touches it while
        /// State is LINK_SET.
        /// </summary>
        private ConnThread _connThread;
        /// <summary>
        /// Task whose head command is executing or next to execute; getNextTask replaces it, and
        /// null means there is nothing to do.
        /// </summary>
        private Task _currentTask;
        /// <summary>
        /// Volatile because executeCommand and Loop write it on one side and the receive handler
        /// writes Successful or Failed on the other.
        /// </summary>
        private volatile CommandExecutionState _commandExecutionState;
        /// <summary>
        /// Mid of the last APDU sent; the receive handler accepts an answer only when its mid
        /// equals this value.
        /// </summary>
        private volatile uint _commandExecutionMid;
        /// <summary>
        /// Send time of the current command; Loop compares it with
        /// COMMAND_EXECUTION_TIMEOUT_IN_SECONDS while Executing.
        /// </summary>
        private DateTime _commandExecutionTime;
        /// <summary>
        /// Answer stored by the receive handler and read by parseExecutionResult and parseEvents
        /// once Loop sees the Successful state.
        /// </summary>
        private UalpApdu _commandExecutionAnsweredApdu;
        /// <summary>
        /// Number of events in the last registration answer; getNextTask passes it to the next
        /// GetRegistration, and it starts at 0.
        /// </summary>
        private uint _lastReadEventsCount;

        /// <summary>
        /// Access-denied reason codes mapped to localized text; parseReaderEvent formats
        /// ReasonUnknown with the raw code for any code missing here.
        /// </summary>
        private readonly Dictionary<uint, string> _reasonToDescription = new Dictionary<uint, string> {
            { 0, Properties.Resources.Reason0 },
            { 1, Properties.Resources.Reason1 },
            { 2, Properties.Resources.Reason2 },
            { 3, Properties.Resources.Reason3 },
            { 4, Properties.Resources.Reason4 },
            { 5, Properties.Resources.Reason5 },
            { 6, Properties.Resources.Reason6 },
            { 7, Properties.Resources.Reason7 },
            { 8, Properties.Resources.Reason8 },
            { 9, Properties.Resources.Reason9 },
            { 10, Properties.Resources.Reason10 },
            { 11, Properties.Resources.Reason11 },
            { 12, Properties.Resources.Reason12 },
            { 13, Properties.Resources.Reason13 },
            { 14, Properties.Resources.Reason14 },
            { 15, Properties.Resources.Reason15 },
            { 16, Properties.Resources.Reason16 },
            { 17, Properties.Resources.Reason17 },
            { 18, Properties.Resources.Reason18 },
            { 19, Properties.Resources.Reason19 },
            { 20, Properties.Resources.Reason20 },
            { 21, Properties.Resources.Reason21 },
            { 22, Properties.Resources.Reason22 },
            { 23, Properties.Resources.Reason23 },
            { 24, Properties.Resources.Reason24 },
            { 25, Properties.Resources.Reason25 },
            { 26, Properties.Resources.Reason26 },
            { 27, Properties.Resources.Reason27 },
            { 28, Properties.Resources.Reason28 },
            { 100, Properties.Resources.Reason100 },
            { 65535, Properties.Resources.Reason65535 }
        };

        /// <summary>
        /// Keyed by int, so addRcpModeToEvent casts the uint field value before the lookup.
        /// </summary>
        private readonly Dictionary<int, string> RCP_MODE = new Dictionary<int, string> {
            { 0x01, Properties.Resources.RCP_MODE_01 },
            { 0x02, Properties.Resources.RCP_MODE_02 },
            { 0x10, Properties.Resources.RCP_MODE_10 },
            { 0x11, Properties.Resources.RCP_MODE_11 },
            { 0x12, Properties.Resources.RCP_MODE_12 },
            { 0x13, Properties.Resources.RCP_MODE_13 },
            { 0x20, Properties.Resources.RCP_MODE_20 },
            { 0x30, Properties.Resources.RCP_MODE_30 },
            { 0xF0, Properties.Resources.RCP_MODE_F0 },
            { 0xF1, Properties.Resources.RCP_MODE_F1 },
            { 0xF2, Properties.Resources.RCP_MODE_F2 },
            { 0xF3, Properties.Resources.RCP_MODE_F3 },
            { 0xF4, Properties.Resources.RCP_MODE_F4 },
            { 0xF5, Properties.Resources.RCP_MODE_F5 },
            { 0xF6, Properties.Resources.RCP_MODE_F6 }
        };

        /// <summary>
        /// MinValue at start. The connect handler and every matched answer reset it, and
        /// getNextTask only issues an event read when it is more than READ_EVENTS_INTERVAL_IN_SEC
        /// old.
        /// </summary>
        private DateTime _lastReceivedApduDt = DateTime.MinValue;
        /// <summary>
        /// Employee number to reader location, written by AllowAccess. The ask-permission request
        /// handler consumes each entry once to grant that employee at that reader. Cleared when the
        /// link is lost.
        /// </summary>
        private ConcurrentDictionary<uint, uint> _requestOperatorResponses = new ConcurrentDictionary<uint, uint>();
        /// <summary>
        /// Reply APDUs built by the receive handler; Loop drains and sends them before it advances
        /// any command.
        /// </summary>
        private ConcurrentQueue<UalpApdu> _retQueue = new ConcurrentQueue<UalpApdu>();

        /// <summary>
        /// updateState only emits events when the value differs from the current State, so the
        /// UNKNOWN call here may emit nothing. The table below fixes which parser handles each
        /// registration code and which Action name the resulting message carries.
        /// </summary>
        internal U700(Msg parameters, SharpHandlers.IntellectMessageHandler eventSender, ValnotraSystem valnotraSystem)
            : base(parameters, eventSender.MessageSender) {
            _valnotraSystem = valnotraSystem;
            Children = new List<Module>();
            Tasks = new ConcurrentQueue<Task>();
            updateState(U700State.UNKNOWN);
            _dtOfCreation = DateTime.Now;

            addEventParser(1, parseU700Event, "MAINDEV_RESTART");
            addEventParser(2, parseU700Event, "MAINDEV_NVRAM_ERASED");
            addEventParser(20, parseReaderEvent, "ACCESS_DENIED");
            addEventParser(30, parseReaderEvent, "ACCESS_GRANTED");
            addEventParser(31, parseReaderEvent, "RESIDENT_LOGIN");
            addEventParser(32, parseReaderEvent, "RESIDENT_LOGOUT");
            addEventParser(40, parseReaderEvent, "ENTRY_ACHIEVED");
            addEventParser(41, parseReaderEvent, "NO_ENTRY");
            addEventParser(42, parseAcpEvent, "OPEN");
            addEventParser(43, parseAcpEvent, "CLOSE");
            addEventParser(44, parseAcpEvent, "ENDURANCE_BEGIN");
            addEventParser(45, parseAcpEvent, "ENDURANCE_END");
            addEventParser(46, parseAcpEvent, "FIRE_BEGIN");
            addEventParser(47, parseAcpEvent, "FIRE_END");
            addEventParser(51, parseU700Event, "ALARM_ZONE_EVENT");
            addEventParser(48, parseReaderEvent, "READER_TAMPER_BEGIN");
            addEventParser(49, parseReaderEvent, "READER_TAMPER_END");
            addEventParser(52, parseReaderEvent, "BUTTON_PRESSED");
            addEventParser(53, parseModuleEvent, "DEVICE_TAMPER_BEGIN");
            addEventParser(54, parseModuleEvent, "DEVICE_TAMPER_END");
            addEventParser(55, parseModuleEvent, "DEVICE_ZAS_AWAR_BEGIN");
            addEventParser(56, parseModuleEvent, "DEVICE_ZAS_AWAR_END");
            addEventParser(57, parseAcpEvent, "BURGLARY_BEGIN");
            addEventParser(58, parseAcpEvent, "BURGLARY_END");
            addEventParser(59, parseAcpEvent, "SHRULES_PERM_UNLOCK");
            addEventParser(60, parseAcpEvent, "SHRULES_PERM_LOCK");
            addEventParser(61, parseAcpEvent, "SHRULES_PERM_IDLE");
            addEventParser(62, parseModuleEvent, "NO_COMUNICATION_BEGIN");
            addEventParser(63, parseModuleEvent, "NO_COMUNICATION_END");
            addEventParser(64, parseU700Event, "DELETE_MEM");
            addEventParser(65, parseU700Event, "REGS_QUOTA_BEGIN");
            addEventParser(66, parseU700Event, "REGS_QUOTA_END");
            addEventParser(67, parseU700Event, "DATABASE_EVENT");
            addEventParser(68, parseAcpEvent, "PROTO_ACP_SET_STATE");
            addEventParser(69, parseReaderEvent, "IDENTIFIER_ACP_SET_STATE");
            addEventParser(70, parseU700Event, "ORDER_CONTROL");
            addEventParser(80, parseU700Event, "HTTP_SERVER_EVENT");
            addEventParser(1000, parseU700Event, "LOCK_RDR_ON");
            addEventParser(1001, parseU700Event, "LOCK_RDR_OFF");
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated regCode, so each code can be registered only once.
        /// </summary>
        private void addEventParser(uint regCode, GetMsgFromEvent eventParser, string humanName) {
            regCodeToEventParsers.Add(regCode, new EventParserAndHumanName(eventParser, humanName));
        }

        /// <summary>
        /// Modules of this controller; each holds ACPs, which in turn hold readers, and every find
        /// helper walks this tree.
        /// </summary>
        internal List<Module> Children {
            get;
            private set;
        }

        /// <summary>
        /// Filled by AllowAccess, Sync and CleanApbDb. getNextTask dequeues from it, or Loop fails
        /// everything in it with CMD_FAIL while the link is not set.
        /// </summary>
        internal ConcurrentQueue<Task> Tasks {
            get;
            private set;
        }

        /// <summary>
        /// Changed only through updateState, which also emits the state events and resets children.
        /// </summary>
        internal U700State State {
            get;
            private set;
        }

        /// <summary>
        /// A missing or empty "_elevator" parameter returns false without a lookup; otherwise the
        /// name is looked up in the system's elevator dictionary.
        /// </summary>
        internal bool TryGetElevator(out Elevator elevator) {
            var lockname = Parameters.GetParam("_elevator");
            if (string.IsNullOrEmpty(lockname) == true) {
                elevator = null;
                return false;
            }

            return _valnotraSystem.Elevators.TryGetValue(lockname, out elevator);
        }

        /// <summary>
        /// Resolves the reader, its ACP and its module from the Intellect id in msg.SourceId. It
        /// then queues a two-step task: unlock the ACP once, then report the command as done.
        /// </summary>
        internal void AllowAccess(Msg msg) {
            Module module;
            Acp acp;
            Reader reader;
            findReaderByIntellectId(msg.SourceId, out module, out acp, out reader);
            if (reader == null) {
                Program.Log.InfoFormat("Failed to Allow Access. Reader is not found. Reader intellect id: {0}", msg.SourceId);
                return;
            }

            identifier_t identifier = null;
            // If the person maps to an identifier, its number is remembered against this reader's
            // location. A later ask-permission request from that employee at this reader then gets
            // ACK instead of CANCEL.
            if (msg.ContainsParam("param1") == true) {
                var personId = msg.GetParam("param1");
                identifier = getIdentifier_tForPersonId(personId);

                if (identifier != null) {
                    _requestOperatorResponses[Convert.ToUInt32(personId)] = reader.Location;
                }
            }

            // Duration is derived from the reader's side, e.g. side 0 gives 1 and side 1 gives 2.
            var duration = reader.Side + 1;

            var q = new Queue<BaseCommand>();
            q.Enqueue(new SetPkdState(acp.Location, SetPkdState.AcpState.UnlockOnce, duration, identifier));
            // Runs only after SetPkdState succeeds, because a Failed command makes Loop report
            // CMD_FAIL and replace the whole task, dropping this step.
            q.Enqueue(new SendEventToIntellect(EventUtils.GetCmdDoneEvent(msg)));
            var t = new Task(msg, q);
            Tasks.Enqueue(t);
        }

        /// <summary>
        /// Returns the first identifier of the Intellect user, or null with a log line when the
        /// user is unknown or has no identifiers; AllowAccess then sends the unlock without an
        /// identifier.
        /// </summary>
        private identifier_t getIdentifier_tForPersonId(string personId) {
            if (!JaldeRen.SprParser.Get().IntellectUsers.ContainsKey(personId)) {
                Program.Log.InfoFormat("Failed to Allow Access. Person is not found. PersonId: {0}", personId);
                return null;
            }

            var identifiers = IdentifierTConverter.GetIdentifierTListForUser(JaldeRen.SprParser.Get().IntellectUsers[personId]);
            if (identifiers.Count == 0) {
                Program.Log.InfoFormat("Failed to Allow Access. List of identifiers is empty. Person id: {0}", personId);
                return null;
            }

            return identifiers[0];
        }

        public override string ToString() {
            return string.Format("IntellectType: {0} IntellectId: {1}", IntellectType, IntellectId);
        }

        /// <summary>
        /// The hex key is turned into a fixed 16-byte buffer. Handlers are bound before Start so
        /// the connect event and the first APDUs reach this object.
        /// </summary>
        internal void SetTcpClient(TcpClient tcpClient, string encryptionKey_) {
            var encryptionKey = stringToByteArray(encryptionKey_);
            _connThread = new ConnThread(encryptionKey);
            _connThread.Client = tcpClient;
            connThreadBindHandlers(_connThread);

            _connThread.Start(null);
        }

        /// <summary>
        /// Seconds the controller may stay UNKNOWN after creation before Loop declares LINK_LOST.
        /// </summary>
        private const int LINK_SETUP_TIMEOUT = 60;
        /// <summary>
        /// Seconds a command may wait for its matched answer before Loop disconnects.
        /// </summary>
        private const int COMMAND_EXECUTION_TIMEOUT_IN_SECONDS = 5;
        /// <summary>
        /// Minimum seconds since the last matched answer before getNextTask schedules another event
        /// read.
        /// </summary>
        private const int READ_EVENTS_INTERVAL_IN_SEC = 2;
        /// <summary>
        /// Upper bound on events requested by one GetRegistration.
        /// </summary>
        private const uint MAX_COUNT_OF_EVENTS_YOU_CAN_READ = 10;

        /// <summary>
        /// A parser returns null when the event refers to an object not found here; parseEvents
        /// then sends UNKNOWN_SOURCE instead.
        /// </summary>
        internal delegate Msg GetMsgFromEvent(UslRecord uslRecord);
        /// <summary>
        /// Pairs a parser with the name that parseEvents writes into the message's Action.
        /// </summary>
        private class EventParserAndHumanName {
            internal readonly GetMsgFromEvent EventParser;
            internal readonly string HumanName;

            internal EventParserAndHumanName(GetMsgFromEvent eventParser, string humanName) {
                this.EventParser = eventParser;
                this.HumanName = humanName;
            }
        }
        /// <summary>
        /// Registration code to parser; filled only by the constructor through addEventParser.
        /// </summary>
        private readonly Dictionary<uint, EventParserAndHumanName> regCodeToEventParsers =
            new Dictionary<uint, EventParserAndHumanName>();

        /// <summary>
        /// Drives the link check, outgoing replies and the one-command-at-a-time state machine. The
        /// receive handler changes the state in between calls, and each call acts on it.
        /// </summary>
        internal void Loop() {
            // Example: created at 10:00:00 and still UNKNOWN at 10:01:01 means more than 60
            // seconds, so the state becomes LINK_LOST.
            if (State == U700State.UNKNOWN) {
                var t = DateTime.Now - _dtOfCreation;
                if (t.TotalSeconds > LINK_SETUP_TIMEOUT) {
                    updateState(U700State.LINK_LOST);
                }
            }

            // Without a link every queued task fails at once with CMD_FAIL, so operator commands
            // never wait for a reconnection.
            if (State != U700State.LINK_SET) {
                Task t;
                while (Tasks.TryDequeue(out t) == true) {
                    sendCommandFailEvent(t.IntellectReact);
                }
                return;
            }

            UalpApdu ualp;
            // Replies to panel requests go out first; a failed send disconnects and ends this pass
            // before any command work.
            while (_retQueue.TryDequeue(out ualp) == true) {
                if (!_connThread.SendApdu(ualp)) {
                    Disconnect();
                    return;
                }
            }

            // Idle and Failed both fetch a new task. Executing only checks the timeout, and
            // Successful consumes the answer before moving on.
            switch (_commandExecutionState) {
                case CommandExecutionState.Idle: {
                        getNextTask();
                        if (_currentTask != null) {
                            var cmd = _currentTask.Commands.Peek();
                            executeCommand(cmd);
                        }
                        break;
                    }
                // The timeout goes through Disconnect, which resets the state to Idle and sets
                // LINK_LOST so the next Loop fails queued tasks.
                case CommandExecutionState.Executing: {
                        var t = DateTime.Now - _commandExecutionTime;
                        if (t.TotalSeconds > COMMAND_EXECUTION_TIMEOUT_IN_SECONDS) {
                            Program.Log.InfoFormat("Timeout! {0}", _currentTask.Commands.Peek());
                            Disconnect();
                        }
                        break;
                    }
                // The failing task's remaining commands are discarded because getNextTask
                // overwrites _currentTask; CMD_FAIL names the task's original request.
                case CommandExecutionState.Failed: {
                        sendCommandFailEvent(_currentTask.IntellectReact);
                        getNextTask();
                        if (_currentTask != null) {
                            var cmd = _currentTask.Commands.Peek();
                            executeCommand(cmd);
                        }
                        break;
                    }
                // Parsing happens before Dequeue because parseExecutionResult peeks the command
                // just answered and may append follow-up commands to this same task.
                case CommandExecutionState.Successful: {
                        parseExecutionResult();

                        _currentTask.Commands.Dequeue();
                        // A task that still has commands, including ones appended during parsing,
                        // keeps running; only an empty one is replaced.
                        if (_currentTask.Commands.Count == 0) {
                            getNextTask();
                        }

                        if (_currentTask != null) {
                            var cmd = _currentTask.Commands.Peek();
                            executeCommand(cmd);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// The Idle reset comes first so a command left Executing does not carry over into a later
        /// link; LINK_LOST then resets APB data and children.
        /// </summary>
        internal void Disconnect() {
            _commandExecutionState = CommandExecutionState.Idle;

            if (_connThread != null) {
                _connThread.Stop();
                _connThread = null;
            }

            updateState(U700State.LINK_LOST);
        }

        /// <summary>
        /// The root read (resource class 0, Param1 0) returns the module location list, which
        /// parseExecutionResult expands into module, ACP and reader reads on this same task.
        /// </summary>
        internal void Sync(Msg msg) {
            var q = new Queue<BaseCommand>();
            q.Enqueue(new ReadSystemProperties(0, 0, 0, 0, "", 0));
            var t = new Task(msg, q);
            Tasks.Enqueue(t);
        }

        /// <summary>
        /// Writes the current UTC time as the global anti-passback timestamp element.
        /// </summary>
        internal void CleanApbDb(Msg msg) {
            var q = new Queue<BaseCommand>();
            q.Enqueue(new WriteUintConfigElements(WriteConfigElements.ElementId.GLOBAL_ANTIPASSBACK_TIMESTAMP, Utils.ConvertDtUtcNowToTimestamp_t()));
            var t = new Task(msg, q);
            Tasks.Enqueue(t);
        }

        /// <summary>
        /// Controller-level event whose message id is the registration code as text. A missing
        /// REG_CODE makes the cast throw, and parseEvents catches it.
        /// </summary>
        private Msg parseU700Event(UslRecord uslRecord) {
            var source = ((UslUint)uslRecord.GetFieldByFid(fids.REG_CODE)).Value;
            var msg = new Msg(IntellectType, IntellectId, source.ToString());
            setDateTimeFromUslRecord(uslRecord, msg);
            return msg;
        }

        /// <summary>
        /// Starts from the module's current power, tamper and link values and changes only the one
        /// the code affects. For example, 53 sets tamper to true and keeps power and link.
        /// </summary>
        private Msg parseModuleEvent(UslRecord uslRecord) {
            var moduleLocation = getUInt32FieldByFid(uslRecord, fids.MDEV_LOCATION);

            var module = findModuleByLocation(moduleLocation);
            if (module == null) {
                Program.Log.InfoFormat("Event with unknown module_location {0} was received.", moduleLocation);
                return null;
            }

            var source = getUInt32FieldByFid(uslRecord, fids.REG_CODE);
            var power = module.Power;
            var tamper = module.Tamper;
            var state = module.Link;
            // Codes not listed here leave all three values unchanged, yet the module still gets
            // UpdateState and a message.
            switch (source) {
                case 53: //DEVICE_TAMPER_BEGIN
                    tamper = true;
                    break;
                case 54: //DEVICE_TAMPER_END
                    tamper = false;
                    break;
                case 55: //DEVICE_ZAS_AWAR_BEGIN
                    power = true;
                    break;
                case 56: //DEVICE_ZAS_AWAR_END
                    power = false;
                    break;
                case 62: //NO_COMUNICATION_BEGIN
                    state = ModuleState.LINK_LOST;
                    break;
                case 63: //NO_COMUNICATION_END
                    state = ModuleState.LINK_SET;
                    break;
            }
            module.UpdateState(state, tamper, power);

            var msg = new Msg(module.IntellectType, module.IntellectId, source.ToString());
            setDateTimeFromUslRecord(uslRecord, msg);
            return msg;
        }

        /// <summary>
        /// An unknown ACP location returns null, so parseEvents reports UNKNOWN_SOURCE with this
        /// code's name.
        /// </summary>
        private Msg parseAcpEvent(UslRecord uslRecord) {
            var acpLocation = getUInt32FieldByFid(uslRecord, fids.PKD_LOCATION);

            var acp = findAcpByLocation(acpLocation);
            if (acp == null) {
                Program.Log.InfoFormat("Event with unknown acp_location {0} was received.", acpLocation);
                return null;
            }

            // A state field is applied first, so the acp.State passed below already reflects it;
            // updateChildState ignores states other than Idle, StableLocked and StableUnlocked.
            var state = uslRecord.GetFieldByFid(fids.ACP_STATE);
            if (state != null) {
                updateChildState(acp, (SetPkdState.AcpState)((UslUint)state).Value);
            }

            var source = getUInt32FieldByFid(uslRecord, fids.REG_CODE);
            switch (source) {
                case 57: //BURGLARY_BEGIN
                    acp.UpdateState(acp.State, true, acp.Open, acp.Endurance);
                    break;
                case 58: //BURGLARY_END
                    acp.UpdateState(acp.State, false, acp.Open, acp.Endurance);
                    break;
                case 42: //OPEN
                    acp.UpdateState(acp.State, acp.Burglary, true, acp.Endurance);
                    break;
                case 43: //CLOSE
                    acp.UpdateState(acp.State, acp.Burglary, false, acp.Endurance);
                    break;
                case 44: //ENDURANCE_BEGIN
                    acp.UpdateState(acp.State, acp.Burglary, acp.Open, true);
                    break;
                case 45: //ENDURANCE_END
                    acp.UpdateState(acp.State, acp.Burglary, acp.Open, false);
                    break;
            }

            var msg = new Msg(acp.IntellectType, acp.IntellectId, source.ToString());
            setDateTimeFromUslRecord(uslRecord, msg);
            return msg;
        }

        /// <summary>
        /// A present, non-zero RCP_MODE is stored raw in user_param_double. A known value also sets
        /// param0 to its description followed by a comma, e.g. a known 0x10 gives
        /// "&lt;description&gt;,".
        /// </summary>
        private void addRcpModeToEvent(Msg msg, UslRecord uslRecord) {
            uint accessReason;
            bool containsReason = tryGetUInt32FieldByFid(uslRecord, fids.RCP_MODE, out accessReason);
            if (containsReason == true && accessReason != 0) {
                msg.SetParamUInt32("user_param_double", accessReason);

                string rcpModeDescription;
                var isKnownAccessReason = RCP_MODE.TryGetValue((int)accessReason, out rcpModeDescription);
                if(isKnownAccessReason == true) {
                    msg.SetParam("param0", string.Format("{0},", rcpModeDescription));
                }
            }
        }

        /// <summary>
        /// The event goes to the reader when RDR_LOCATION is present and to the ACP otherwise. The
        /// person is resolved first from card and facility, then from EMPLOYEE_NUMBER.
        /// </summary>
        private Msg parseReaderEvent(UslRecord uslRecord) {
            var acpLocation = getUInt32FieldByFid(uslRecord, fids.PKD_LOCATION);

            var acp = findAcpByLocation(acpLocation);
            if (acp == null) {
                Program.Log.InfoFormat("Event with unknown acp_location {0} was received.", acpLocation);
                return null;
            }

            var source = getUInt32FieldByFid(uslRecord, fids.REG_CODE);

            var rdrLocationField = uslRecord.GetFieldByFid(fids.RDR_LOCATION);
            if (rdrLocationField == null) {
                var msg = new Msg(acp.IntellectType, acp.IntellectId, source.ToString());
                setDateTimeFromUslRecord(uslRecord, msg);
                return msg;
            }

            var rdrLocation = getUInt32FieldByFid(uslRecord, fids.RDR_LOCATION);
            // Only readers of the ACP named by PKD_LOCATION are searched, so a reader location
            // under another ACP counts as unknown.
            var reader = acp.Children.Find(r => r.Location == rdrLocation);
            if (reader == null) {
                Program.Log.InfoFormat(
                    "Event with unknown acp_side was received. acp_location: {0} rdr_location: {1}",
                    acpLocation,
                    rdrLocation);
                return null;
            }

            var finalMsg = new Msg(reader.IntellectType, reader.IntellectId, source.ToString());
            setDateTimeFromUslRecord(uslRecord, finalMsg);

            // -1 stays in both values unless the converter finds a card in the record.
            long code = -1, facility = -1;
            bool hasCard = IdentifierTConverter.Get().GetCardAndFacilityCodeFromIdentifierTRecord(uslRecord, ref code, ref facility);

            uint? employeeNumber = null;
            JaldeRen.User intellectUser = null;
            if (hasCard == true) {
                intellectUser = getIntellectUser(code, facility);
            }
            // employeeNumber is read only when the card did not resolve a user, so the zone update
            // at ENTRY_ACHIEVED happens only in that case.
            if (intellectUser == null && uslRecord.GetFieldByFid(fids.EMPLOYEE_NUMBER) != null) {
                employeeNumber = getUInt32FieldByFid(uslRecord, fids.EMPLOYEE_NUMBER);
                if (JaldeRen.SprParser.Get().IntellectUsers.ContainsKey(employeeNumber.ToString())) {
                    intellectUser = JaldeRen.SprParser.Get().IntellectUsers[employeeNumber.ToString()];
                }
            }
            // The same parameters are set again on ACCESS_IN below, so both messages identify the
            // person the same way.
            setParams(finalMsg, intellectUser, hasCard, code, facility);
            addRcpModeToEvent(finalMsg, uslRecord);

            switch (source) {
                // Overwrites any param0 that addRcpModeToEvent set, so a denial shows the reason
                // text rather than the RCP mode.
                case 20: //ACCESS_DENIED
                    if(uslRecord.GetFieldByFid(fids.ACCESS_REASON) != null) {
                        uint accessReason = getUInt32FieldByFid(uslRecord, fids.ACCESS_REASON);
                        if(_reasonToDescription.ContainsKey(accessReason)) {
                            finalMsg.SetParam("param0", _reasonToDescription[accessReason] + ",");
                        }
                        else {
                            Program.Log.WarnFormat("Unknown reason was received. Reason: {0}", accessReason);
                            finalMsg.SetParam("param0", string.Format(Properties.Resources.ReasonUnknown, accessReason));
                        }
                    }
                    break;
                // A known user also gets a separate ACCESS_IN message from the reader, which is
                // sent immediately, before the main message is returned.
                case 40: { //ENTRY_ACHIEVED
                        if (intellectUser != null) {
                            var entryIn = new Msg(reader.IntellectType, reader.IntellectId, "ACCESS_IN");
                            setParams(entryIn, intellectUser, hasCard, code, facility);
                            setDateTimeFromUslRecord(uslRecord, entryIn);
                            addRcpModeToEvent(entryIn, uslRecord);
                            sendEvent(entryIn);
                        }

                        // Both zone fields are required here; a missing one throws, and
                        // parseEvents catches it.
                        var enteredZoneId = getUInt32FieldByFid(uslRecord, fids.ENTERED_ZONE_ID);
                        var exitedZoneId = getUInt32FieldByFid(uslRecord, fids.EXITED_ZONE_ID);

                        // Zone names come from zone settings whose last id matches. The first name
                        // belongs to the ENTERED_ZONE_ID value and the second to the
                        // EXITED_ZONE_ID value.
                        var eZoneIdStr = enteredZoneId.ToString();
                        var xZoneIdStr = exitedZoneId.ToString();
                        var fromZone = string.Empty;
                        var inZone = string.Empty;
                        foreach (var zoneSettingsMsg in _valnotraSystem.ZonesSettings) {
                            if (zoneSettingsMsg.GetLastId() == eZoneIdStr) { fromZone = zoneSettingsMsg.GetParam("objname"); }
                            if (zoneSettingsMsg.GetLastId() == xZoneIdStr) { inZone = zoneSettingsMsg.GetParam("objname"); }
                        }

                        // Example: param0 "Granted," with names "Lobby" and "Office" becomes
                        // "Granted, (Lobby - Office)"; nothing is appended when neither name was
                        // found.
                        if (!string.IsNullOrEmpty(fromZone) || !string.IsNullOrEmpty(inZone)) {
                            finalMsg.SetParam("param0", string.Join(" ", new[] { finalMsg.GetParam("param0"), string.Format("({0} - {1})", fromZone, inZone) }));
                        }

                        // The anti-passback server is told the person now belongs to
                        // EXITED_ZONE_ID.
                        if (employeeNumber != null) {
                            ApbServer.Get().UpdatePersonZone(employeeNumber.Value, exitedZoneId);
                        }

                        break;
                    }
                // Reader tamper changes keep the reader's current State.
                case 48: { //READER_TAMPER_BEGIN
                        reader.UpdateState(reader.State, true);
                        break;
                    }
                case 49: { //READER_TAMPER_END
                        reader.UpdateState(reader.State, false);
                        break;
                    }
            }

            return finalMsg;
        }

        /// <summary>
        /// A known user is identified by param1. An unknown cardholder gets raw card and
        /// facility_code, and param2 carries readable card text whenever a card was read.
        /// </summary>
        private void setParams(Msg msg, JaldeRen.User intellectUser, bool hasCard, long code, long facility) {
            if (intellectUser == null) {
                if (hasCard == true) {
                    msg.SetParam("card", code);
                    msg.SetParam("facility_code", facility);
                }
            }
            else {
                msg.SetParam("param1", intellectUser.Id);
            }

            if (hasCard == true) {
                msg.SetParam("param2", string.Format("Card: {0} Facility: {1}", code, facility));
            }
        }

        /// <summary>
        /// Linear scan over all users comparing card code and facility as strings; the first user
        /// with a matching card wins, and null means no match.
        /// </summary>
        private JaldeRen.User getIntellectUser(long code, long facility) {
            foreach (JaldeRen.User user in JaldeRen.SprParser.Get().IntellectUsers.Values) {
                if (user.Cards.Any(c => c.Code == code.ToString() && c.Facility == facility.ToString())) {
                    return user;
                }
            }

            return null;
        }

        /// <summary>
        /// The panel timestamp is converted and split into "dd-MM-yy" date and "HH:mm:ss" time
        /// parameters, e.g. 14:07:09 gives time "14:07:09". A missing TIMESTAMP makes the cast
        /// throw.
        /// </summary>
        private void setDateTimeFromUslRecord(UslRecord uslRecord, Msg msg) {
            var timestamp = ((UslUint)uslRecord.GetFieldByFid(fids.TIMESTAMP)).Value;
            var dateTime = Utils.ConvertTimestamp_tToDateTime(timestamp);
            msg.SetParam("date", dateTime.ToString("dd-MM-yy"));
            msg.SetParam("time", dateTime.ToString("HH:mm:ss"));
        }

        /// <summary>
        /// Chooses the handling by the protocol number of the answer; answers to other commands are
        /// only consumed, with no effect here.
        /// </summary>
        private void parseExecutionResult() {
            var ualp = _commandExecutionAnsweredApdu;
            switch (ualp.pno) {
                // Registration answers hold the event list that parseEvents turns into Intellect
                // messages.
                case 50: { //QUERY_REGISTRATION
                        parseEvents();
                        break;
                    }
                // Field 1 is the ACP location and field 2 its state; an answer for an unknown
                // location changes nothing.
                case 31: { //GET_PKD_STATE
                        const uint acpLocationFid = 1;
                        const uint acpStateFid = 2;

                        var acpLocation = getUInt32FieldByFid(ualp, acpLocationFid);
                        var acp = findAcpByLocation(acpLocation);
                        if (acp == null) {
                            return;
                        }

                        var state = (SetPkdState.AcpState)getUInt32FieldByFid(ualp, acpStateFid);
                        updateChildState(acp, state);
                        break;
                    }
                // Only SYNC tasks are expanded. The answer's meaning is fixed by the command being
                // answered: its resource class plus Param2 or Param3 select the branch.
                case 173: { //READ_SYSTEM_PROPERTIES
                        if (_currentTask.IntellectReact.Action == "SYNC") {
                            var currentCommand = _currentTask.Commands.Peek() as ReadSystemProperties;
                            // Root answer: field 1 is the array of module locations. Modules not
                            // listed are deleted and missing ones created with id "<controller
                            // id>.<location>", e.g. controller "3" and location 7 give "3.7".
                            if (currentCommand.ResourseClass == 0 && currentCommand.Param1 == 0) {
                                var locationsArray = ualp.param.GetFieldByFid(1) as UslArray;
                                var modulesLocations = new List<uint>();
                                for (var index = 0; index != locationsArray.Count; ++index) {
                                    modulesLocations.Add(((UslUint)locationsArray[index]).Value);
                                }

                                Children.ForEach(m => {
                                    if (!modulesLocations.Contains(m.Location)) {
                                        sendEvent(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(m.IntellectType, m.IntellectId));
                                    }
                                });

                                // Children is not changed here, so a module just created still
                                // gets its name and parameter reads in this same walk.
                                foreach(var moduleLocation in modulesLocations) {
                                    if(!Children.Exists(m => m.Location == moduleLocation)) {
                                        var moduleId = string.Format("{0}.{1}", IntellectId, moduleLocation);
                                        var initialParameters = new Dictionary<string, object>() { { "_location", moduleLocation } };
                                        sendEvent(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(
                                            "VALNOTRA_U700_MODULE",
                                            moduleId,
                                            IntellectId,
                                            initialParameters));
                                    }

                                    var command = new ReadSystemProperties((uint)Files.ModuleName, moduleLocation, 1, 0, "", 0);
                                    _currentTask.Commands.Enqueue(command);

                                    command = new ReadSystemProperties((uint)Files.ModuleParameters, moduleLocation, 2, 0, "", 0);
                                    _currentTask.Commands.Enqueue(command);
                                }
                            }
                            else if (
                                currentCommand.ResourseClass == (uint)Files.ModuleName &&
                                currentCommand.Param2 == 1) {
                                // An empty name produces no update and no further reads.
                                var nameObj = ualp.param.GetFieldByFid(1) as UslString;
                                var name = nameObj.Value;
                                if (string.IsNullOrEmpty(name) == true) {
                                    return;
                                }

                                var moduleIntellectId = string.Format("{0}.{1}", IntellectId, currentCommand.Param1);
                                var params_ = new Dictionary<string, object> { { "name", name } };
                                sendEvent(
                                    JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(
                                    "VALNOTRA_U700_MODULE",
                                    moduleIntellectId,
                                    params_));
                            }
                            else if (
                                currentCommand.ResourseClass == (uint)Files.ModuleParameters &&
                                currentCommand.Param2 == 2) {
                                // Module parameters: field 1 lists ACP locations. This module's
                                // ACPs not listed are deleted, and an AcpName read is queued for
                                // each listed location.
                                var locationsArray = ualp.param.GetFieldByFid(1) as UslArray;
                                var acpsLocations = new List<uint>();
                                for (var index = 0; index != locationsArray.Count; ++index) {
                                    acpsLocations.Add(((UslUint)locationsArray[index]).Value);
                                }

                                var module = Children.Find(m => m.Location == currentCommand.Param1);
                                if (module != null) {
                                    module.Children.ForEach(a => {
                                        if (!acpsLocations.Contains(a.Location)) {
                                            sendEvent(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(a.IntellectType, a.IntellectId));
                                        }
                                    });
                                }

                                acpsLocations.ForEach(acpLocation => {
                                    // The module id travels in AdditionalInfo1. The formatted
                                    // fallback covers a module created earlier in this walk and
                                    // not yet present in Children.
                                    var moduleId = module != null ? module.IntellectId : string.Format("{0}.{1}", IntellectId, currentCommand.Param1);
                                    var command1 = new ReadSystemProperties((uint)Files.AcpName, acpLocation, 1, 0, moduleId, 0);
                                    _currentTask.Commands.Enqueue(command1);
                                });
                            }
                            else if (
                                currentCommand.ResourseClass == (uint)Files.AcpName &&
                                currentCommand.Param2 == 1) {
                                // The ACP id is "<module id>.<ACP location>", e.g. module "3.7"
                                // and location 2 give "3.7.2".
                                var acpIntellectId = currentCommand.AdditionalInfo1;
                                var acpLocation = currentCommand.Param1;
                                var acpIntellectSpecificId = string.Format("{0}.{1}", acpIntellectId, acpLocation);
                                var acp = findAcpByIntellectId(acpIntellectSpecificId);
                                // A zero ID_EXISTS means the ACP is gone: it is deleted if known,
                                // and no further reads are queued for it.
                                var exists = getUInt32FieldByFid(_commandExecutionAnsweredApdu, fids.ID_EXISTS) != 0;
                                if (exists == false) {
                                    if (acp != null) {
                                        sendEvent(
                                            JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(
                                            "VALNOTRA_U700_MODULE_ACP",
                                            acpIntellectSpecificId));
                                    }
                                    return;
                                }

                                if (acp == null) {
                                    var initialParameters = new Dictionary<string, object> { { "_location", acpLocation } };
                                    sendEvent(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(
                                        "VALNOTRA_U700_MODULE_ACP",
                                        acpIntellectSpecificId,
                                        acpIntellectId,
                                        initialParameters));
                                }

                                // These reads fetch the ACP name (AcpParameters, Param2 2) and the
                                // reader lists for Param2 0 and 1; the PkdParameters branch below
                                // treats Param2 as the side.
                                var command = new ReadSystemProperties((uint)Files.AcpParameters, acpLocation, 2, 0, acpIntellectSpecificId, 0);
                                _currentTask.Commands.Enqueue(command);

                                command = new ReadSystemProperties((uint)Files.AcpParameters, acpLocation, 2, 0, acpIntellectSpecificId, 0);
                                _currentTask.Commands.Enqueue(command);

                                command = new ReadSystemProperties((uint)Files.PkdParameters, acpLocation, 0, 0, acpIntellectSpecificId, 0);
                                _currentTask.Commands.Enqueue(command);

                                command = new ReadSystemProperties((uint)Files.PkdParameters, acpLocation, 1, 0, acpIntellectSpecificId, 0);
                                _currentTask.Commands.Enqueue(command);
                            }
                            else if (
                                currentCommand.ResourseClass == (uint)Files.AcpParameters &&
                                currentCommand.Param2 == 2) {
                                // The ACP id comes from AdditionalInfo1, and an empty name updates
                                // nothing.
                                var nameObj = ualp.param.GetFieldByFid(1) as UslString;
                                var name = nameObj.Value;
                                if (string.IsNullOrEmpty(name) == true) {
                                    return;
                                }

                                var acpIntellectId = currentCommand.AdditionalInfo1;
                                var params_ = new Dictionary<string, object> { { "name", name } };
                                sendEvent(
                                    JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(
                                    "VALNOTRA_U700_MODULE_ACP",
                                    acpIntellectId,
                                    params_));
                            }
                            else if (
                                currentCommand.ResourseClass == (uint)Files.PkdParameters &&
                                currentCommand.Param3 == 0) {
                                // Field 1 lists reader numbers for one side. Existing readers on
                                // that side that are not listed are deleted, and each listed
                                // number gets an existence read.
                                var readerNumbersArray = ualp.param.GetFieldByFid(1) as UslArray;
                                var readerNumbers = new List<uint>();
                                for (var index = 0; index < readerNumbersArray.Count; ++index) {
                                    readerNumbers.Add(((UslUint)readerNumbersArray[index]).Value);
                                }

                                // The side is carried to the next read in AdditionalInfo2 so a
                                // newly created reader gets the right "_side".
                                var acpIntellectSpecificId = currentCommand.AdditionalInfo1;
                                var acp = findAcpByIntellectId(acpIntellectSpecificId);
                                var side = currentCommand.Param2;
                                if (acp != null) {
                                    foreach (var r in acp.Children) {
                                        if (r.Side == side && !readerNumbers.Contains(r.Location)) {
                                            sendEvent(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(r.IntellectType, r.IntellectId));
                                        }
                                    }
                                }

                                foreach (var readerNumber in readerNumbers) {
                                    var command = new ReadSystemProperties(
                                        (uint)Files.IdRdrNumber,    //resourceClass
                                        readerNumber,               //param1
                                        1,                          //param2
                                        0,                          //param3
                                        acpIntellectSpecificId,     //additionalInfo1
                                        side);                      //additionalInfo2
                                    _currentTask.Commands.Enqueue(command);
                                }
                            }
                            else if (
                                currentCommand.ResourseClass == (uint)Files.IdRdrNumber &&
                                currentCommand.Param2 == 1) {
                                // The reader id is "<ACP id>.<reader number>". It is deleted when
                                // the panel says it does not exist, and created with location and
                                // side when it exists but is not known here.
                                var number = currentCommand.Param1;
                                var acpIntellectSpecificId = currentCommand.AdditionalInfo1;
                                var readerIntellectSpecificId = string.Format("{0}.{1}", acpIntellectSpecificId, number);

                                Reader r = findReaderByIntellectId(readerIntellectSpecificId);
                                var exists = getUInt32FieldByFid(_commandExecutionAnsweredApdu, fids.ID_EXISTS) != 0;
                                if (exists == false) {
                                    if (r != null) {
                                        sendEvent(
                                            JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(
                                            r.IntellectType,
                                            r.IntellectId));
                                    }
                                }
                                else {
                                    if (r == null) {
                                        var initialParameters = new Dictionary<string, object>
                                            {
                                                {"_location", number},
                                                {"_side", currentCommand.AdditionalInfo2}
                                            };
                                        sendEvent(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(
                                            "VALNOTRA_U700_MODULE_ACP_READER",
                                            readerIntellectSpecificId,
                                            acpIntellectSpecificId,
                                            initialParameters));
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads from the APDU's parameter record, with the same throwing rules as the record
        /// overload.
        /// </summary>
        private uint getUInt32FieldByFid(UalpApdu ualp, uint fid) {
            return getUInt32FieldByFid(ualp.param, fid);
        }

        /// <summary>
        /// Throws ApplicationException when the field is absent and InvalidCastException when it is
        /// not a UslUint; parseEvents catches these for each event separately.
        /// </summary>
        private uint getUInt32FieldByFid(UslRecord uslRecord, uint fid) {
            var data = uslRecord.GetFieldByFid(fid);
            if (data == null) {
                throw new ApplicationException("FID is not found.");
            }
            return ((UslUint)data).Value;
        }

        /// <summary>
        /// Non-throwing variant: a missing or non-integer field returns false with result 0.
        /// </summary>
        private bool tryGetUInt32FieldByFid(UslRecord uslRecord, uint fid, out uint result) {
            var data = uslRecord.GetFieldByFid(fid);
            if (data == null) {
                result = 0;
                return false;
            }

            var uslUint = data as UslUint;
            if (uslUint == null) {
                result = 0;
                return false;
            }

            result = uslUint.Value;
            return true;
        }

        /// <summary>
        /// Each event is parsed inside its own try, so one bad record reports CMD_FAIL and logs but
        /// does not stop the remaining events.
        /// </summary>
        private void parseEvents() {
            var events = _commandExecutionAnsweredApdu.param.GetFieldByFid(1) as UslArray;
            // The count is kept for the next GetRegistration.
            _lastReadEventsCount = Convert.ToUInt32(events.Count);
            for (var eventIndex = 0; eventIndex < events.Count; eventIndex++) {
                try {
                    var ev = events[eventIndex] as UslRecord;
                    var source = getUInt32FieldByFid(ev, fids.REG_CODE);
                    // A registration code with no registered parser is only logged; nothing is
                    // sent to Intellect.
                    if (regCodeToEventParsers.ContainsKey(source) == true) {
                        var msg = regCodeToEventParsers[source].EventParser(ev);
                        if (msg != null) {
                            msg.Action = regCodeToEventParsers[source].HumanName;
                            sendEvent(msg);
                        }
                        else {
                            // A parser returned null, meaning the object was not found; the event
                            // is still reported from the controller with the code's name in
                            // param0.
                            var m = new Msg(this.IntellectType, this.IntellectId, "UNKNOWN_SOURCE");
                            m.SetParam("param0", regCodeToEventParsers[source].HumanName);
                            sendEvent(m);
                        }
                    }
                    else {
                        Program.Log.InfoFormat("Unknown regcode {0}", source);
                    }
                }
                catch (Exception e) {
                    Program.Log.WarnFormat("Failed to parse events. {0}", e);
                    sendCommandFailEvent(_currentTask.IntellectReact);
                }
            }
        }

        /// <summary>
        /// Field 1 of the APDU is an array of records; inside each record, field 1 is the module
        /// location and field 2 its state.
        /// </summary>
        private void parseIomStateEvent(UalpApdu apdu) {
            const uint iomStateFid = 1;
            const uint iomLocationFid = 1;
            const uint iomStateSubFid = 2;

            var iomStates = apdu.param.GetFieldByFid(iomStateFid) as UslArray;
            for (var index = 0; index != iomStates.Count; ++index) {
                var iomState = iomStates[index] as UslRecord;
                var iomLocation = getUInt32FieldByFid(iomState, iomLocationFid);

                var module = findModuleByLocation(iomLocation);
                if (module != null) {
                    var iomStateValue = getUInt32FieldByFid(iomState, iomStateSubFid);
                    Program.Log.InfoFormat(
                        "IomState event was received. Location: {0} State: {1}",
                        iomLocation,
                        iomStateValue);

                    // Only IOMS_AVAIL counts as a working link; every other value marks the module
                    // LINK_LOST, and tamper and power are kept.
                    var newState = ModuleState.LINK_LOST;
                    if ((IomState_t)iomStateValue == IomState_t.IOMS_AVAIL) {
                        newState = ModuleState.LINK_SET;
                    }
                    module.UpdateState(newState, module.Tamper, module.Power);
                }
            }

            // One IOM_STATES event follows each batch, whether or not any location matched a
            // module.
            sendEvent(new Msg(IntellectType, IntellectId, "IOM_STATES"));
        }

        /// <summary>
        /// Priority order: the first ACP in UNKNOWN or UNLOCK_ONCE gets a state query, then an
        /// event read if the last answer is more than 2 seconds old, then queued tasks. Tasks built
        /// here do not pass through Tasks.
        /// </summary>
        private void getNextTask() {
            foreach (var module in Children) {
                foreach (var acp in module.Children) {
                    // UNKNOWN is set for every ACP when the link comes up, so right after
                    // connecting each ACP is queried once before anything else runs.
                    if (acp.State == AcpState.UNKNOWN || acp.State == AcpState.UNLOCK_ONCE) {
                        const string ACTION = "updateAcpState";
                        var msg = new Msg(acp.IntellectType, acp.IntellectId, ACTION);

                        var getState = new GetPkdState(acp.Location);
                        _currentTask = new Task(msg, new Queue<BaseCommand>(new[] { getState }));
                        Program.Log.DebugFormat("Ask for an acp state. {0}", acp);
                        return;
                    }
                }
            }

            var currentTime = DateTime.Now;
            var timeDifference = currentTime - _lastReceivedApduDt;
            if (timeDifference.TotalSeconds > READ_EVENTS_INTERVAL_IN_SEC) {
                const string ACTION = "READ_EVENTS";
                var msg = new Msg(IntellectType, IntellectId, ACTION);
                var rregs = new GetRegistration(MAX_COUNT_OF_EVENTS_YOU_CAN_READ, _lastReadEventsCount);
                _currentTask = new Task(msg, new Queue<BaseCommand>(new[] { rregs }));
                Program.Log.DebugFormat("Ask for a new events. {0}", this);
                return;
            }

            Task t;
            while (Tasks.TryDequeue(out t) == true) {
                // Empty tasks are dropped with a log line, because Loop peeks the first command
                // right after this returns.
                if (t.Commands.Count == 0) {
                    Program.Log.DebugFormat("Task without any commands. {0}", t.IntellectReact.ToString());
                    continue;
                }

                Program.Log.DebugFormat("New task is dequeued. {0} {1}", t.Commands.Count, t.IntellectReact);
                _currentTask = t;
                return;
            }

            // Setting Idle matters when called from the Failed or Successful branch; otherwise the
            // state would stay as it was and the next Loop would not look for new work.
            _currentTask = null;
            _commandExecutionState = CommandExecutionState.Idle;
        }

        /// <summary>
        /// param0 is "&lt;source type&gt; &lt;source id&gt; &lt;action&gt;" taken from the request
        /// that created the failed task.
        /// </summary>
        private void sendCommandFailEvent(Msg msg) {
            var m = new Msg(IntellectType, IntellectId, "CMD_FAIL");
            m.SetParam("param0", string.Format("{0} {1} {2}", msg.SourceType, msg.SourceId, msg.Action));
            sendEvent(m);
        }

        /// <summary>
        /// Marks Executing and starts the timeout clock before anything is sent.
        /// </summary>
        private void executeCommand(BaseCommand command) {
            _commandExecutionState = CommandExecutionState.Executing;
            _commandExecutionTime = DateTime.Now;

            // Intellect-only steps finish at once: the event is sent and the state becomes
            // Successful without any network traffic, so the next Loop moves on.
            if (command is SendEventToIntellect) {
                var e = (SendEventToIntellect)command;
                sendEvent(e.Event);
                _commandExecutionState = CommandExecutionState.Successful;
                return;
            }

            // Each APDU gets a fresh mid from the connection, and the mid is recorded before
            // sending so an early answer can still be matched.
            var ualp = command.GetApdu();
            ualp.mid = _connThread.GenApduMid();
            _commandExecutionMid = ualp.mid;

            // A failed send disconnects, which resets the state to Idle and sets LINK_LOST.
            if (!_connThread.SendApdu(ualp)) {
                Disconnect();
            }
        }

        /// <summary>
        /// Each pair of hex characters becomes one byte, and the result is always 16 bytes,
        /// truncated or zero-padded. For example, "0A1B" gives 0x0A, 0x1B and then 14 zero bytes.
        /// </summary>
        private static byte[] stringToByteArray(string hex) {
            byte[] unzeroPaddedData = Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();

            byte[] buffer = new byte[16];
            Array.Copy(unzeroPaddedData, buffer, Math.Min(unzeroPaddedData.Length, buffer.Length));
            return buffer;
        }

        /// <summary>
        /// Every handler receives the ConnThread that raised it; the log handlers read its remote
        /// endpoint.
        /// </summary>
        private void connThreadBindHandlers(ConnThread ct) {
            ct.OnLog += onConnThreadLogDlg;
            ct.OnThreadStart += onConnThreadStartDlg;
            ct.OnConnected += onConnThreadConnectedDlg;
            ct.OnDisconnected += onConnThreadDisconnectedDlg;
            ct.OnRxApdu += onConnThreadRxApduDlg;
        }

        private void onConnThreadLogDlg(ConnThread ct, string msg) {
            Program.Log.DebugFormat("{0} {1}", ct.Client.Client.RemoteEndPoint, msg);
        }

        private void onConnThreadStartDlg(ConnThread ct) {
            Program.Log.InfoFormat("{0} {1}", ct.Client.Client.RemoteEndPoint, "OnConnThreadStartDlg");
        }

        /// <summary>
        /// Resetting _lastReceivedApduDt delays the first event read by 2 seconds. LINK_SET resets
        /// children to UNKNOWN, which makes getNextTask query each ACP's state first.
        /// </summary>
        private void onConnThreadConnectedDlg(ConnThread ct) {
            Program.Log.InfoFormat("{0} OnConnThreadConnected", ct.Client.Client.RemoteEndPoint);

            _lastReceivedApduDt = DateTime.Now;

            updateState(U700State.LINK_SET);
        }

        private void onConnThreadDisconnectedDlg(ConnThread ct) {
            Program.Log.InfoFormat("{0} OnConnThreadDisconnectedDlg", ct.Client.Client);
        }

        /// <summary>
        /// Handles three kinds of incoming APDU: ask-permission requests answered through
        /// _retQueue, the answer to the command in flight, and unsolicited events.
        /// </summary>
        private void onConnThreadRxApduDlg(ConnThread ct, UalpApdu apdu) {
            Program.Log.DebugFormat("Received apdu{0}{1}", Environment.NewLine, apdu.stringify(0));
            // Anti-passback permission request from the panel; the reply reuses the request's mid
            // so the panel can pair them.
            if (apdu.trt == (uint)UalpApduType.UA_REQUEST &&
                apdu.pno == (uint)UalpApduCode.RQ_APB_ASK_PERMISSION_FROM_SRV) {
                const uint employeeNumberFid = 1;
                const uint acpLocationFid = 6;

                var employeeNumber = getUInt32FieldByFid(apdu, employeeNumberFid);
                var READER_LOCATION = getUInt32FieldByFid(apdu, fids.RDR_LOCATION);

                // An unknown reader location yields 0 here, so the request goes on to the normal
                // anti-passback decision below.
                var reader = findReaderByLocation(READER_LOCATION);
                var locationOfReaderWhereUserIsLocated = reader == null
                    ? 0
                    : reader.Parameters.GetParamAsInt32("_request_operator");
                // Readers whose "_request_operator" parameter is 1 need an operator: ACK only if
                // AllowAccess stored this employee for this reader location, otherwise CANCEL plus
                // a REQUEST_OPERATOR event.
                if (reader != null && locationOfReaderWhereUserIsLocated == 1) {
                    if (_requestOperatorResponses.ContainsKey(employeeNumber) == true &&
                        _requestOperatorResponses[employeeNumber] == READER_LOCATION) {
                        // The stored grant is removed after the ACK, so one AllowAccess admits
                        // exactly one request.
                        var ialpApdu = new AskPermissionFromGAPBAnswer(CanPassResult.ACK).GetApdu();
                        ialpApdu.mid = apdu.mid;
                        _retQueue.Enqueue(ialpApdu);

                        uint removeUnusedValue;
                        _requestOperatorResponses.TryRemove(employeeNumber, out removeUnusedValue);
                    }
                    else {
                        // The operator sees the employee, ACP location and side, and can answer
                        // with AllowAccess, which lets the next request from this person pass.
                        var ialpApdu = new AskPermissionFromGAPBAnswer(CanPassResult.CANCEL).GetApdu();
                        ialpApdu.mid = apdu.mid;
                        _retQueue.Enqueue(ialpApdu);

                        if (reader != null) {
                            var IntellectUpdatePerson = new Msg(reader.IntellectType, reader.IntellectId, "REQUEST_OPERATOR");
                            IntellectUpdatePerson.SetParam("param1", employeeNumber);
                            IntellectUpdatePerson.SetParam("acp_location", getUInt32FieldByFid(apdu, acpLocationFid));
                            IntellectUpdatePerson.SetParam("side", getUInt32FieldByFid(apdu, fids.READER_SIDE));
                            sendEvent(IntellectUpdatePerson);
                        }
                        else {
                            Program.Log.InfoFormat(
                                "Failed to request an operator. Reader is not found. Reader location: {0}",
                                READER_LOCATION);
                        }
                    }

                    return;
                }

                // All three zone fields are required and throw if absent.
                var prevZoneId = getUInt32FieldByFid(apdu, fids.PREV_ZONE_ID);
                var entranceZoneId = getUInt32FieldByFid(apdu, fids.ENTRANCE_ZONE_ID);
                var exitZoneId = getUInt32FieldByFid(apdu, fids.EXIT_ZONE_ID);

                // An employee who is not an Intellect user is decided with the APB flag false.
                var isAPB = false;
                if (JaldeRen.SprParser.Get().IntellectUsers.ContainsKey(employeeNumber.ToString())) {
                    isAPB = JaldeRen.SprParser.Get().IntellectUsers[employeeNumber.ToString()].IsApb;
                }

                // ApbServer decides from the zones, the "_process_max_time" system parameter,
                // whether every controller is online and the user's APB flag.
                var ialpApduAnswer = new AskPermissionFromGAPBAnswer(ApbServer
                                                        .Get()
                                                        .CanPass(employeeNumber,
                                                                 prevZoneId,
                                                                 entranceZoneId,
                                                                 exitZoneId,
                                                                 _valnotraSystem.Parameters.GetParamAsUInt32("_process_max_time"),
                                                                 _valnotraSystem.IsEveryControllerOnline(),
                                                                 isAPB)).GetApdu();
                // The reply reuses the request's mid and waits in _retQueue until the next Loop
                // sends it.
                ialpApduAnswer.mid = apdu.mid;
                _retQueue.Enqueue(ialpApduAnswer);
            }

            /// Получаем первый ответ от панели о выполненной команде.
            if (_commandExecutionState == CommandExecutionState.Executing && _commandExecutionMid == apdu.mid) {
                // Only ANSWER and NEGATIVE_ANSWER with the awaited mid settle the command; any
                // other type with the same mid falls through to the switch below.
                switch (apdu.trt) {
                    /// Выполнение команды завершилось удачно.
                    case (uint)UalpApduType.UA_ANSWER: {
                            // The answer is kept for parseExecutionResult, and the timestamp is
                            // refreshed so event reads wait another interval.
                            _commandExecutionAnsweredApdu = apdu;
                            _lastReceivedApduDt = DateTime.Now;
                            _commandExecutionState = CommandExecutionState.Successful;
                            return;
                        }
                    // A negative answer makes the next Loop report CMD_FAIL and drop the rest of
                    // the task.
                    case (uint)UalpApduType.UA_NEGATIVE_ANSWER:
                        _commandExecutionAnsweredApdu = apdu;
                        _lastReceivedApduDt = DateTime.Now;
                        _commandExecutionState = CommandExecutionState.Failed;
                        return;
                }
            }

            // Answers that reach this point did not match the command in flight, for example late
            // answers after a timeout, and are only logged.
            switch (apdu.trt) {
                case (uint)UalpApduType.UA_ANSWER:
                case (uint)UalpApduType.UA_NEGATIVE_ANSWER:
                    Program.Log.Info("Unexpected apdu was received");
                    break;

                case (uint)UalpApduType.UA_EVENT: {
                        switch (apdu.pno) {
                            case (uint)UalpApduCode.EVT_IOMSTATE:
                                parseIomStateEvent(apdu);
                                break;

                            // Gate information (employee, reader location, record index) is passed
                            // straight to ApbServer; no reply is queued.
                            case (uint)UalpApduCode.RQ_APB_ASK_PERMISSION:
                                const uint gateEmployeeNumberFid = 1;
                                const uint gateReaderLocationFid = 2;
                                var employeeNumber = getUInt32FieldByFid(apdu, gateEmployeeNumberFid);
                                var readerLocation = getUInt32FieldByFid(apdu, gateReaderLocationFid);
                                var recordIndex = getUInt32FieldByFid(apdu, fids.RECORD_INDEX);
                                ApbServer.Get().OnGetGateInfo(employeeNumber, readerLocation, recordIndex);
                                break;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Repeated values are ignored, so events and child resets happen only on a real change.
        /// </summary>
        private void updateState(U700State newState) {
            if (State == newState) {
                return;
            }

            State = newState;
            sendEvent(JaldeRen.CoreMessageHelper.GetSetStateMessage(IntellectType, IntellectId, State.ToString()));

            // Two messages are sent: a core set-state message and a plain event whose action is
            // the state name.
            sendEvent(new Msg(IntellectType, IntellectId, State.ToString()));
            switch (newState) {
                // Losing the link resets the anti-passback server and drops stored operator
                // grants, so a grant cannot survive a reconnection.
                case U700State.LINK_LOST: {
                        ApbServer.Get().Reset();
                        _requestOperatorResponses.Clear();
                        updateChildrenState(ModuleState.LINK_LOST, AcpState.LINK_LOST);
                        break;
                    }
                // Both LINK_SET and UNKNOWN mark children UNKNOWN, so after connecting getNextTask
                // queries each ACP's state.
                case U700State.LINK_SET:
                case U700State.UNKNOWN: {
                        updateChildrenState(ModuleState.UNKNOWN, AcpState.UNKNOWN);
                        break;
                    }
            }
        }

        /// <summary>
        /// Modules and ACPs keep their tamper, power, burglary, open and endurance flags; readers
        /// are not touched.
        /// </summary>
        private void updateChildrenState(ModuleState newModuleState, AcpState newAcpState) {
            Children.ForEach(module =>
                module.UpdateState(newModuleState, module.Tamper, module.Power));
            Children.ForEach(module => module.Children.ForEach(
                acp => acp.UpdateState(newAcpState, acp.Burglary, acp.Open, acp.Endurance)));
        }

        /// <summary>
        /// Only Idle, StableLocked and StableUnlocked are mapped; any other value leaves the ACP's
        /// state as it was.
        /// </summary>
        private void updateChildState(Acp acp, SetPkdState.AcpState state) {
            switch (state) {
                case SetPkdState.AcpState.Idle:
                    acp.UpdateState(AcpState.IDLE, acp.Burglary, acp.Open, acp.Endurance);
                    break;
                case SetPkdState.AcpState.StableLocked:
                    acp.UpdateState(AcpState.STABLE_LOCKED, acp.Burglary, acp.Open, acp.Endurance);
                    break;

                case SetPkdState.AcpState.StableUnlocked:
                    acp.UpdateState(AcpState.STABLE_UNLOCKED, acp.Burglary, acp.Open, acp.Endurance);
                    break;
            }
        }

        /// <summary>
        /// Returns the first module at the location, or null.
        /// </summary>
        private Module findModuleByLocation(uint location) {
            return Children.Find(module => module.Location == location);
        }

        /// <summary>
        /// Searches ACPs across all modules by location and returns the first match, or null.
        /// </summary>
        private Acp findAcpByLocation(uint location) {
            foreach (var module in Children) {
                var acp = module.Children.Find(a => a.Location == location);
                if (acp != null) {
                    return acp;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches the full Intellect id, such as the "&lt;module id&gt;.&lt;ACP location&gt;" form
        /// built during Sync.
        /// </summary>
        private Acp findAcpByIntellectId(string acpIntellectId) {
            foreach (var module in Children) {
                var acp = module.Children.Find(a => a.IntellectId == acpIntellectId);
                if (acp != null) {
                    return acp;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first reader with the location across all modules and ACPs, or null.
        /// </summary>
        private Reader findReaderByLocation(uint location) {
            foreach (Module module in Children) {
                foreach (Acp acp in module.Children) {
                    var reader = acp.Children.Find(r => r.Location == location);
                    if (reader != null) {
                        return reader;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// All three outputs are null when no reader has the id; on a match, acp and module are its
        /// parents.
        /// </summary>
        private void findReaderByIntellectId(string readerIntellectId, out Module module, out Acp acp, out Reader reader) {
            module = null;
            acp = null;
            reader = null;

            foreach (var m in Children) {
                foreach (var a in m.Children) {
                    reader = a.Children.Find(r => r.IntellectId == readerIntellectId);
                    if (reader != null) {
                        module = m;
                        acp = a;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Wrapper for callers that need only the reader.
        /// </summary>
        private Reader findReaderByIntellectId(string readerIntellectId) {
            Module m;
            Acp a;
            Reader r;
            findReaderByIntellectId(readerIntellectId, out m, out a, out r);
            return r;
        }

        /// <summary>
        /// Idle means no command is in flight. Executing waits for a matched answer or the timeout.
        /// Failed and Successful are set by the receive handler, or by executeCommand for local
        /// steps, and Loop acts on them next.
        /// </summary>
        private enum CommandExecutionState {
            Idle,
            Executing,
            Failed,
            Successful
        }
    }
}
