/*
 * Drives one controller connection. StartCommunication opens an optional SSH tunnel, then a MySQL
 * connection, then a TCP command channel, in that order because the database and TCP endpoints
 * switch to local tunnel ports when SSH is on. Once linked, ReadEventsAndUpdateStates polls a
 * status byte whose bits choose which event and state reads run, and a failing read closes every
 * connection and reports link loss. ExecuteCommands drains queued reacts from the shared data
 * holder and routes them by source type, requeuing controller reacts that could not run. Time
 * sync, forwarding of debug rows and removal of expired debug rows run on their own timers and
 * share the one database connection.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using JaldeRen.Extensions;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Messages;
using MelsaNia.MelsaNiaRun.Metadata;
using MelsaNia.MelsaNiaRun.Objects.Version42.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Objects.EventProcessor;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.ObjectThread;
using JaldeRen;
using MelsaNia.MelsaNiaRun.Objects.OGH;
using MelsaNia.MelsaNiaRun.Objects.WarUsic;
using MelsaNia.MelsaNiaRun.Objects.Iccid;
using System.Data.Common;
namespace MelsaNia.MelsaNiaRun.Objects.Version42 {
    public partial class MelsaNiaController : IVersionSpecific {
        /// <summary>
        /// Used as the debug-mode limit in days, as the value passed to delayDissconnection, and as
        /// the default argument for the database command timeout.
        /// </summary>
        private const int DEACTIVATE_DEBUG_MODE_AFTER = 30;
        private const int READ_EVENT_COUNT = 50;
        /// <summary>
        /// Controller address put into every status packet built in this file.
        /// </summary>
        private const int ADDRESS = 1;
        private const int TCP_DEFAULT_TIMEOUT = 2000;
        private const int MAX_NUMBER_OF_ATTEMTS = 3;
        private const int RESTART_CONTROLLER_TIMEOUT = 60;
        private const int MAX_READER_ADDR = 12;
        private const int MIN_VIRTUAL_READER_NUMBER = 1000;
        private const int MAX_VIRTUAL_READER_NUMBER = 1063;
        /// <summary>
        /// sendTime runs again once more than this many hours have passed since _lastUpdateTime.
        /// </summary>
        private const int TIME_UPDATE_INTERVAL_IN_HOURS = 4;
        private const int BUSY_LIMIT = 4;
        private SshTunnel _sshTunnel;
        private readonly BaseChildFactory _childFactory = new BaseChildFactory();
        private MelsaNia.MelsaNiaRun.Channel.BaseChannel _comChannel;
        private const int APPLY_TIMEOUT = 3000;
        private MySqlConnection _dbConnection;
        private MelsaNiaState _state;
        private readonly MelsaNiaControllerDataHolder _dataHolder;
        private readonly MessageSenderWrapper _eventSender;
        private bool _forceUpdateState;
        private IControllersDataQuery _controllersDataQuery;
        private DateTime? _checkOldDebugLogsLastTime;

        /// <summary>
        /// Maps reader action names to controller codes, looked up by the action string.
        /// </summary>
        private readonly Dictionary<string, int> READER_REACT_TO_CODE = new Dictionary<string, int> {
            { "OPEN_FOR_TIME", 0xA0 },
            { "OPEN", 0xB0 },
            { "CLOSE", 0xC0 },
            { "LOCK", 0xD0 },
            { "UNLOCK", 0xD2 },
        };

        /// <summary>
        /// The keys are not consecutive, and codes missing from this map have no description here.
        /// </summary>
        private readonly Dictionary<int, string> _accessInEventCodeToDescr = new Dictionary<int, string>() {
            {1, Resources.AccessInEventCode1},
            {2, Resources.AccessInEventCode2},
            {5, Resources.AccessInEventCode5},
            {6, Resources.AccessInEventCode6},
            {11, Resources.AccessInEventCode11},
            {12, Resources.AccessInEventCode12},
            {9, Resources.AccessInEventCode9},
            {10, Resources.AccessInEventCode10},
            {254, Resources.AccessInEventCode254}
        };

        private readonly List<AccessRequestStruct> _secondFactorWaitingList = new List<AccessRequestStruct>();
        private readonly List<AccessRequestStruct> _accessRequestList = new List<AccessRequestStruct>();
        private List<BaseChild> _children = new List<BaseChild>();
        /// <summary>
        /// Starts at construction time, so the first periodic time update comes at least four hours
        /// after this object is created, unless the fake reset path runs first.
        /// </summary>
        private DateTime _lastUpdateTime = DateTime.Now;
        /// <summary>
        /// Once more than 10 minutes have passed since this time, ReadEventsAndUpdateStates reads
        /// events even when no status bit asks for them.
        /// </summary>
        private DateTime _lastForcedEventUpdateTimeToKeepDbConnection = DateTime.Now;
        private bool _fake_hw_reset = false;
        /// <summary>
        /// Starts true so the first poll reads events whatever the status byte says.
        /// </summary>
        private bool _hasEventsToRead = true;
        private bool _autoReaderFwVersionUpdate = true;
        private List<string> _debugScriptIds = new List<string>();
        private ConcurrentDictionary<string, string> _readerAndUserActionToParam2 = new ConcurrentDictionary<string, string>();
        internal bool DoorWasCracked { get; private set; }

        /// <summary>
        /// These names match the flags that SendStateToIntellect reports.
        /// </summary>
        private readonly Dictionary<int, string> _specialInputNumber2Name = new Dictionary<int, string> {
            { 0x01, "BAT" },
            { 0x02, "AC" },
            { 0x03, "TMP" },
            { 0x04, "DR" },
        };

        private List<OnlineModeZoneRequest> _onlineModeRequests = new List<OnlineModeZoneRequest>();
        private List<OnlineModeZoneRequestToOperator> _onlineModeZoneRequestsToOperator = new List<OnlineModeZoneRequestToOperator>();
        private Dictionary<string, DateTime> _readerToLastDisarm = new Dictionary<string, DateTime>();
        private int _lastDelayDisconnectionValue = 5;
        private Random _random = new Random();

        /// <summary>
        /// Only stores its collaborators. No connection is opened until StartCommunication runs.
        /// </summary>
        internal MelsaNiaController(MelsaNiaControllerDataHolder dataHolder, MessageSenderWrapper eventSender, IControllersDataQuery controllersDataQuery) {
            _dataHolder = dataHolder;
            _eventSender = eventSender;
            _controllersDataQuery = controllersDataQuery;
            DoorWasCracked = false;
        }

        /// <summary>
        /// Reads the channel that connectTcp creates, so connectTcp must have run at least once
        /// before this is read.
        /// </summary>
        public bool Connected
        {
            get { return _comChannel.Connected; }
        }

        public bool? ChangeOnlineMode { get; set; }

        /// <summary>
        /// Returns at once when already linked. Each connection step reports its own failure, sets
        /// LINK_LOST and sleeps, so a caller can retry simply by calling again.
        /// </summary>
        public void StartCommunication() {
            if (_dataHolder.State == LinkState.LINK_SET) {
                return;
            }

            Program.Log.Info("Starting communication...");

            // null means no tunnel is wanted, true means a tunnel is up, and false means it
            // failed. Only false stops here.
            bool? isSSHUsed = connectSshIfNeeded();

            // We need to try reconnect, return
            if (isSSHUsed.HasValue == true && isSSHUsed.Value == false) {
                return;
            }

            // The database comes before TCP because buildConnectionString needs the tunnel's DB
            // port, and the failure path of connectTcp closes this connection.
            if (connectDb() == false) {
                return;
            }

            if (connectTcp() == false) {
                return;
            }

            Program.Log.Info("Connection established successfully.");

            // The secured status text is passed only when isSSHUsed is true, and null is passed
            // otherwise.
            _dataHolder.UpdateState(LinkState.LINK_SET, _dataHolder.Updating, isSSHUsed == true ? Resources.ConnectionSecured : null);
        }

        /// <summary>
        /// Any earlier tunnel is stopped first so each attempt starts fresh. Returns null when
        /// _use_ssh is off and true when the tunnel starts. On failure it logs, sets LINK_LOST,
        /// sleeps and returns false.
        /// </summary>
        public bool? connectSshIfNeeded() {
            safeCloseSSHTunnel();

            bool useSSH = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
            string privKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
            // The key parameter may be stored either as Base64 or as plain text, and only Base64
            // values are decoded.
            if (Base64.IsBase64(privKey)) {
                privKey = Base64.DecodeFrom64(privKey);
            }

            if (useSSH) {
                Program.Log.Debug("Creating SSH tunnel...");
                _sshTunnel = new SshTunnel(_dataHolder.Params.Value.GetParam("_ip"), "NDRintll",
                    _dataHolder.Params.Value.GetParamAsInt32("_ip_port"),
                    _dataHolder.Params.Value.GetParamAsInt32("_db_port"), 80, privKey);
                string result;
                if (_sshTunnel.Start(out result) == false) {
                    // Cuts the error text before the "More information" marker so the state
                    // message stays short.
                    var ind = result.IndexOf("More information");
                    if (ind > 1) {
                        result = result.Substring(0, ind).Trim();
                    }
                    Program.Log.FatalFormat("Failed to create SSH channel: {0}", result);
                    _sshTunnel = null;
                    _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, String.Format(Resources.FaildSSHConnection, result));
                    // The sleep lasts _tcp_timeout seconds, defaulting to TCP_DEFAULT_TIMEOUT/1000
                    // = 2, which gives 2000 ms when the parameter is absent. This spaces out
                    // retries.
                    System.Threading.Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", TCP_DEFAULT_TIMEOUT / 1000) * 1000);
                    return false;
                }
                Program.Log.Debug("SSH tunnel established successfully.");
                return true;
            }
            
            Program.Log.Debug("SSH tunnel not required.");
            return null;
        }

        /// <summary>
        /// Makes two attempts, each with a new MySqlConnection. On success the loop breaks and true
        /// is returned.
        /// </summary>
        public bool connectDb() {
            for (var i = 1; i <= 2; ++i) {
                try {
                    Program.Log.InfoFormat("DbChannel Connecting (attempt {0}/{1})...", i, 2);
                    _dbConnection = new MySqlConnection(buildConnectionString());
                    _dbConnection.Open();
                    Program.Log.Debug("DbChannel Connected.");
                    break;
                } catch (Exception ex) {
                    Program.Log.FatalFormat("Failed to connect to database. Exception: {0}", ex.Message);
                    // Only MySqlException carries an error number. Other exceptions, such as the
                    // one buildConnectionString throws when no tunnel exists, are logged by
                    // message only.
                    if (ex is MySqlException) {
                        MySqlException msqlex = ex as MySqlException;
                        switch (msqlex.Number) {
                            case 0:
                                Program.Log.Fatal("Cannot connect to server");
                                break;
                            case 1045:
                                Program.Log.Fatal("Invalid username/password");
                                break;
                            case 1129:
                                Program.Log.Fatal("Host is blocked because of many connection errors");
                                break;
                            default:
                                Program.Log.FatalFormat("MySqlException.Number: {0}", msqlex.Number);
                                break;
                        }
                    }
                    // After the last attempt the tunnel is closed too, so the next
                    // StartCommunication builds it again from scratch.
                    if (i == 2) {
                        safeCloseSSHTunnel();
                        _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, String.Format("{0}. {1}: {2}", Resources.FailToConnectToDatabase, Resources.Reason, ex.Message));
                        System.Threading.Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", TCP_DEFAULT_TIMEOUT / 1000) * 1000);
                        return false;
                    }
                    // Waits between the two attempts with the same _tcp_timeout pause that the
                    // failure path uses.
                    System.Threading.Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", TCP_DEFAULT_TIMEOUT / 1000) * 1000);
                }
            }
            
            return true;
        }

        public bool connectTcp() {
            bool useSsh = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");

            try {
                _comChannel = new TcpChannel();
                var parameters = _dataHolder.Params;
                if (parameters == null || parameters.Value == null) {
                    return false;
                }

                string ipToCconnect;
                int portToCconnect;
                if (useSsh) {
                    ipToCconnect = "127.0.0.1";
                    portToCconnect = _sshTunnel.SshPorts.TcpPort;
                } else {
                    ipToCconnect = parameters.Value.GetParam("_ip");
                    portToCconnect = parameters.Value.GetParamAsInt32("_ip_port");
                }

                _comChannel.Settings = new TcpChannel.TcpSettings {
                    Ip = ipToCconnect,
                    Port = portToCconnect,
                };
                // The timeout argument is _tcp_timeout, with 5 as the default.
                _comChannel.Open(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 5));
            } catch (ChannelException ex) {
                if (_dbConnection != null) {
                    _dbConnection.Close();
                }

                safeCloseSSHTunnel();

                Program.Log.FatalFormat("Failed to open TCP communication port. Exception was thrown. {0}", ex);
                _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, String.Format("{0}. {1}: {2}", Resources.FailToConnectTcp, Resources.Reason, ex.Message));
                System.Threading.Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", TCP_DEFAULT_TIMEOUT / 1000) * 1000);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The field is set to null after Stop, so the tunnel checks in SendStateToIntellect and
        /// buildConnectionString see that no tunnel exists.
        /// </summary>
        private void safeCloseSSHTunnel() {
            if (_sshTunnel != null) {
                _sshTunnel.Stop();
                _sshTunnel = null;
            }
        }

        /// <summary>
        /// Acts only while linked or updating, and does nothing in any other state.
        /// </summary>
        public void StopCommunication() {
            if (_dataHolder.State != LinkState.LINK_SET && _dataHolder.State != LinkState.UPDATING) {
                return;
            }

            safeCloseAllConnectionsAndGenerateLinkLost();
        }

        /// <summary>
        /// Upper bound on the rows fetched per script by each checkExpiredDebugLogs query.
        /// </summary>
        private const uint LIMIT_FOR_EXPIRED_DEBUG_RAWS = 50;

        private const int READ_EVENTS_TIMEOUT_SEC = 2;
        private const int DEFAULT_DELAY_DISCONNECTION_TIME = 5;
        private const int ALWAYS_NUMBER = 65534;
        private const int NEVER_NUMBER = 65535;

        /// <summary>
        /// Runs one poll cycle, with status bits choosing the work: bit 0 events, bits 1 or 4
        /// readers, bit 2 inputs, bit 3 outputs, bit 5 zones, bit 6 group states and bit 7 fatal
        /// errors. For example, status 0x05 reads events and input states, then clears the status
        /// with the SEQ bytes. When _forceUpdateState is set, every state read runs once whatever
        /// the bits say.
        /// </summary>
        public void ReadEventsAndUpdateStates() {
            byte statusByte;
            byte[] SEQ;
            if (readStatusByte(out statusByte, out SEQ) == false) {
                Program.Log.Error("Failed to read status byte");

                safeCloseAllConnectionsAndGenerateLinkLost();

                return;
            }

            // Events are also read when _hasEventsToRead is set, or when more than 10 minutes have
            // passed since _lastForcedEventUpdateTimeToKeepDbConnection.
            if (BitUtils.GetBit(statusByte, 0) || _hasEventsToRead || (DateTime.Now - _lastForcedEventUpdateTimeToKeepDbConnection).TotalMinutes > 10) {
                if (readEvents() == false) {
                    Program.Log.Error("Failed to read events or update states.");

                    safeCloseAllConnectionsAndGenerateLinkLost();

                    return;
                }
            }

            // Children receive the current link state on every cycle, after events are read and
            // before the state reads.
            _children.ForEach(ch => ch.ParentStateUpdated(_dataHolder.State));

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 1) || BitUtils.GetBit(statusByte, 4)) {
                if (updateReadersStates() == false) {
                    Program.Log.Error("Failed to update readers states");

                    safeCloseAllConnectionsAndGenerateLinkLost();

                    return;
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 2)) {
                if (updateInputsStates() == false) {
                    Program.Log.Error("Failed to update inputs states");

                    safeCloseAllConnectionsAndGenerateLinkLost();

                    return;
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 3)) {
                if (updateOutputsStates() == false) {
                    Program.Log.Error("Failed to update outputs states");

                    safeCloseAllConnectionsAndGenerateLinkLost();

                    return;
                }
            }

            // A failure here still closes the connections, but it does not return, so the later
            // checks still run.
            if (_forceUpdateState || BitUtils.GetBit(statusByte, 5)) {
                if (updateZonesStates() == false) {
                    Program.Log.Error("Failed to update zones states");

                    safeCloseAllConnectionsAndGenerateLinkLost();
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 6)) {
                if (updateEvriDorsStates() == false) {
                    Program.Log.Error("Failed to update KONE states");

                    safeCloseAllConnectionsAndGenerateLinkLost();
                }
            }

            // Fatal errors are read for every known script, not only debug ones, and the result is
            // not checked.
            if (_forceUpdateState || BitUtils.GetBit(statusByte, 7)) {
                readFatalErrors(Scripts.Inst.GetScriptIds());
            }

            // If an earlier step returned, this line is not reached and the flag stays set, so the
            // next cycle forces a full refresh again.
            _forceUpdateState = false;

            // Clearing only when some bit was set avoids a second command on idle cycles. SEQ
            // echoes the bytes read along with the status.
            if (statusByte != 0) {
                if (clearStatusByte(SEQ) == false) {
                    Program.Log.Error("Failed to clear status byte");

                    safeCloseAllConnectionsAndGenerateLinkLost();
                }
            }
        }

        private string buildConnectionString() {
            var parameters = _dataHolder.Params.Value;
            string mySqlIp;
            string mySqlPort;
            if (parameters.GetParamAsBool("_use_ssh")) {
                mySqlIp = "127.0.0.1";
                if (_sshTunnel == null) {
                    throw new Exception("Initialization error! Reconnect...");
                }
                mySqlPort = _sshTunnel.SshPorts.DbPort.ToString();
            } else {
                mySqlIp = parameters.GetParam("_ip");
                mySqlPort = parameters.GetParam("_db_port");
            }
            var mySqlDb = "dbNAS";
            var mySqlUser = "dbUser";
            var mySqlPassword = "<DB_PASSWORD>";
            // The defaults are 15 for the connection timeout and DEACTIVATE_DEBUG_MODE_AFTER (30)
            // for the command timeout. MySql.Data reads both in seconds.
            var mySqlTimeout = _dataHolder.TryGetPositiveIntegerParam("_db_conn_timeout", 15);
            var commandTimeout = _dataHolder.TryGetPositiveIntegerParam("_db_command_timeout", DEACTIVATE_DEBUG_MODE_AFTER);

            return String.Format("SERVER={0};PORT={1};DATABASE={2};UID={3};PASSWORD={4};Connection Timeout={5};default command timeout={6};SslMode=None;",
                mySqlIp, mySqlPort,
                mySqlDb, mySqlUser, mySqlPassword, mySqlTimeout, commandTimeout);
        }

        /// <summary>
        /// Returns true when executeCommand produced any response at all.
        /// </summary>
        private bool clearStatusByte(byte[] SEQ) {
            var packet = new ClearStatusBytePacket(ADDRESS, SEQ);
            var result = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);
            return result != null;
        }

        /// <summary>
        /// A response shorter than 3 bytes counts as a failure. Byte 0 is the status, and bytes 1
        /// and 2 are kept as SEQ for clearStatusByte.
        /// </summary>
        private bool readStatusByte(out byte statusByte, out byte[] SEQ) {
            var packet = new ReadStatusBytePacket(ADDRESS);
            var result = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);
            if (result == null || result.Command.Length < 3) {
                statusByte = 0;
                SEQ = null;
                return false;
            }

            statusByte = result.Command[0];
            SEQ = new[] { result.Command[1], result.Command[2] };
            return true;
        }

        /// <summary>
        /// Drains every queued react once per call and routes each by its SourceType. Unknown
        /// source types are dequeued and ignored.
        /// </summary>
        public void ExecuteCommands() {
            Queue<DRAREREX.Misc.Msg> postponedReacts = new Queue<DRAREREX.Misc.Msg>();
            DRAREREX.Misc.Msg command;
            while (_dataHolder.Reacts.TryDequeue(out command)) {
                // These actions make the next ReadEventsAndUpdateStates refresh every state.
                if (command.Action == "INIT" || command.Action == "SET_PARAMS") {
                    _forceUpdateState = true;
                }

                try {
                    switch (command.SourceType) {
                        case "MELSANIA":
                            // A false result keeps the react for later instead of dropping it.
                            if (handleControllerReact(command) == false) {
                                Program.Log.InfoFormat("Saving react to execute after connection restored: {0}", command.ToString());
                                postponedReacts.Enqueue(command);
                            }
                            break;
                        case "MELSANIA_READER":
                            handleReaderReact(command);
                            break;
                        case "MELSANIA_INPUT":
                            handleInputReact(command);
                            break;
                        case "MELSANIA_IO16":
                            handleIoxWindaReact(command);
                            break;
                        case "MELSANIA_VIRTUAL_READER":
                            handleVirtualReaderReact(command);
                            break;
                        case "MELSANIA_OUTPUT":
                            handleOutputReact(command);
                            break;
                        case "MELSANIA_ZONE":
                            handleZoneReact(command);
                            break;
                        case "MELSANIA_KONE_GROUP":
                            handleKoneGroupReact(command);
                            break;
                        case "CYROVEX_SCRIPT":
                            handleScriptReact(command);
                            break;
                    }
                } catch (Exception ex) {
                    // A react that throws is reported as failed with the exception text and is not
                    // retried.
                    Program.Log.ErrorFormat("Failed to execute command. Msg: {0} Exception: {1}", command, ex);
                    _dataHolder.SendCommandResult(command, false, null, ex.Message);
                }
            }

            // Reacts are requeued only after the drain, because enqueuing them inside the loop
            // would dequeue the same react again and never finish.
            while (postponedReacts.Count > 0) {
                _dataHolder.Reacts.Enqueue(postponedReacts.Dequeue());
            }

            if (_dataHolder.State == LinkState.LINK_SET) {
                restoreDelayDisconnectionToDefault();
            }
        }

        // ReSharper disable once UnusedMember.Global
        public void ExecuteDelayedReacts() {
            // Runs at most one delayed react per call. If it throws, it is reported as a failed
            // command.
            DelayedReact delayedReact;
            if (_dataHolder.TryGetDelayedReact(out delayedReact)) {
                try {
                    handleControllerReact(delayedReact.Command);
                } catch (Exception ex) {
                    Program.Log.ErrorFormat("Failed to execute delayed react. Msg: {0} Exception: {1}", delayedReact.Command, ex);
                    _dataHolder.SendCommandResult(delayedReact.Command, false, null, ex.Message);
                }
            }
        }

        /// <summary>
        /// Builds the list of state names and pushes it to StatesManager under this controller's
        /// source type and id.
        /// </summary>
        public void SendStateToIntellect() {
            List<String> stateLst = new List<String>();

            if (_state.Ac) {
                stateLst.Add("AC");
            }

            if (_state.Bat) {
                stateLst.Add("BAT");
            }

            if (_state.Dr) {
                stateLst.Add("DR");
            }

            if (_state.Tmp) {
                stateLst.Add("TMP");
            }

            if (_state.Dec) {
                stateLst.Add("DEC_OFF");
            }

            if (_dataHolder.Updating) {
                stateLst.Add("UPDATING");
            }

            stateLst.Add(_dataHolder.State.ToString());
            List<String> stateResult;
            // For example, linked with no flags gives ["LINK_SET"]. Linked with AC gives ["AC"],
            // since LINK_SET is dropped when other entries exist. Lost with AC gives
            // ["AC","LINK_LOST"].
            if (stateLst.Count == 1) {
                stateResult = stateLst;
            } else {
                stateResult = new List<String>();
                stateResult = stateLst.FindAll(v => v != LinkState.LINK_SET.ToString());
            }

            // With SSH on and a tunnel up, LINK_SET in the list is renamed LINK_SET_SECURED.
            if (_dataHolder.Params.Value.GetParamAsBool("_use_ssh") && _sshTunnel != null) {
                stateResult = stateResult.Select(s => s.Replace(LinkState.LINK_SET.ToString(), LinkState.LINK_SET_SECURED.ToString())).ToList();
            }
            StatesManager.Inst.UpdateState(
                _dataHolder.Params.Value.SourceType,
                _dataHolder.Params.Value.SourceId,
                stateResult.ToArray()
            );
        }

        private void sendTimeAndReadDescription() {
            // It has to be wait some time after last channel closed.
            System.Threading.Thread.Sleep(250);
            // Raises the disconnection delay to DEACTIVATE_DEBUG_MODE_AFTER before the time and
            // description are sent.
            delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER);
            if (sendTime()) {
                Program.Log.InfoFormat("sendTime success");
            } else {
                _dataHolder.SendErrorMessage(Resources.FailUpdateTime);
            }

            System.Threading.Thread.Sleep(250);
            if (readDescriptionFromController()) {
                Program.Log.InfoFormat("readDescriptionFromController success");
            } else {
                _dataHolder.SendErrorMessage(Resources.FailReadDescription);
            }
        }

        /// <summary>
        /// Called after the link state changes. On LINK_SET the time and description are pushed
        /// first, then the children, the site manager and zone storage learn the new state.
        /// </summary>
        public void OnLinkStateChanged() {
            if (_dataHolder.State == LinkState.LINK_SET) {
                sendTimeAndReadDescription();
            }

            foreach (var ch in _children) {
                ch.ParentStateUpdated(_dataHolder.State);
            }

            var smgr = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (smgr != null) {
                if (_dataHolder.State == LinkState.LINK_SET) {
                    smgr.OnControllerConnected();
                } else {
                    smgr.OnControllerDisconnected();
                }
            }

            ZoneStorage.Instance.OnNewEvent(new ControllerLinkStateChangedEvent(_dataHolder.Params.Value.SourceId, _dataHolder.State));

            // Makes the next poll refresh all states.
            _forceUpdateState = true;
        }

        public List<string> GetConnectionRelatedParameters() {
            return new List<string> {
                "_ip",
                "_ip_port",
                "_db_port",
                "_disable_connection"
            };
        }

        public void UpdateDateTimeIfNeeded() {
            // update datetime once in X hours to avoid microsecond desynchonization.
            if (_fake_hw_reset) {
                UpdateDateTimeWithFakeHwReset();
                return;
            }

            // For example, if the last update was at 08:00, the next one happens on the first call
            // after 12:00.
            if ((DateTime.Now - _lastUpdateTime).TotalHours > TIME_UPDATE_INTERVAL_IN_HOURS) {
                if (sendTime()) {
                    Program.Log.Info("Time updated in silent mode");
                } else {
                    Program.Log.Warn("Failed to update time in silent mode.");
                }
                _lastUpdateTime = DateTime.Now; // set this time either if time sent or not.
            }
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public void UpdateDateTimeWithFakeHwReset() {
            // Runs only when _fake_hw_reset is set. It raises the disconnection delay, sends the
            // time, waits one second, then calls updateFieldAndWaitUntilChanged and logs Timeout
            // or Failure as a warning. At the end the delay returns to
            // DEFAULT_DELAY_DISCONNECTION_TIME, whether or not the time was sent.
            if (_fake_hw_reset == false) {
                return;
            }
            delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, true);
            if (sendTime()) {
                Program.Log.Info("Time updated after receiving event with time from the future");
                System.Threading.Thread.Sleep(1000);
                var updateResult = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 101, "paramValue1", "nas_mode", 30000, 0);
                switch (updateResult) {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        Program.Log.WarnFormat("Failed FAKE_HW_RESET. Result: {0}", updateResult.ToString());
                        break;
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("FAKE_HW_RESET was done successfully");
                        break;
                }
            } else {
                Program.Log.Warn("Failed to update time in UpdateDateTimeWithFakeHwReset");
            }
            _lastUpdateTime = DateTime.Now; // set this time either if time sent or not.
            delayDissconnection(DEFAULT_DELAY_DISCONNECTION_TIME, true); // return to default dissconnection as soon as possible
        }

        /// <summary>
        /// The debug-mode and expiry checks run on every call, even when no debug scripts exist.
        /// After that, up to 50 rows for the debug scripts are forwarded as JS_DEBUG_ROW events and
        /// deleted by id, so each call moves on to the next batch.
        /// </summary>
        public void ReadDebugInfo() {
            checkIfItsTimeToDisableDebugMode();
            checkExpiredDebugData();

            if (_debugScriptIds.Count == 0) {
                return;
            }

            readFatalErrors(_debugScriptIds);

            String whereClause = buildWhereClause("fileName", _debugScriptIds);
            MySqlCommand command = _dbConnection.CreateCommand();
            command.CommandText = String.Format("SELECT {0},{1},{2},{3},{4} FROM {5} {6} ORDER BY {7} LIMIT 50",
                "id", "time", "fileName", "line", "message",
                "jsDebug",
                whereClause,
                "id");

            try {
                List<String> jsDebugIdsList = new List<string>();

                using (MySqlDataReader reader = command.ExecuteReader()) {
                    while (reader.Read()) {
                        jsDebugIdsList.Add(reader["id"].ToString());
                        DRAREREX.Misc.Msg res = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "JS_DEBUG_ROW");
                        // Angle brackets in the forwarded message are replaced with braces.
                        res.SetParam("message", reader["message"].ToString().Replace('<', '{').Replace('>', '}'));
                        res.SetParam("filename_script_id", reader["fileName"].ToString());
                        res.SetParam("line", reader["line"].ToString());
                        res.SetParam("datetime", reader.GetDateTime("time").ToString("yyyy-MM-dd HH:mm:ss.fff"));
                        _eventSender.SendEvent(res);
                    }
                }

                // Rows are deleted only after every one was sent. If sending throws, nothing is
                // deleted and the same rows are read again on the next call.
                if (jsDebugIdsList.Count > 0) {
                    command = _dbConnection.CreateCommand();
                    command.CommandText = String.Format("DELETE FROM {0} {1}", "jsDebug", buildWhereClause("id", jsDebugIdsList));
                    command.ExecuteNonQuery();
                }
            } catch (Exception ex) {
                Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", command.CommandText, ex.Message);
            }
        }

        /// <summary>
        /// Sends an update setting _debug_mode to 0 for each script whose debug mode began more
        /// than 30 days ago. Math.Abs also catches activation times more than 30 days in the
        /// future.
        /// </summary>
        private void checkIfItsTimeToDisableDebugMode() {
            Scripts.Inst.GetScriptIds().ForEach(scriptId => {
                var script = Scripts.Inst.GetParams(scriptId);
                if (script != null) {
                    var activationTime = script.GetWhenDebugModeWasActivated();
                    if (activationTime.HasValue && Math.Abs((DateTime.Now - activationTime.Value).TotalDays) > DEACTIVATE_DEBUG_MODE_AFTER) {
                        var result = CoreMessageHelper.GetUpdateObjectMessage("CYROVEX_SCRIPT", scriptId,
                            new Dictionary<string, object> { { "_debug_mode", 0 } }
                        );
                        Program.Log.InfoFormat("Debug mode activated longer than {0} days. ScriptId: {1}", DEACTIVATE_DEBUG_MODE_AFTER, scriptId);
                        _eventSender.SendEvent(result);
                    }
                }
            });
        }

        /// <summary>
        /// Runs at most once per 24 hours after a pass in which both checks succeeded. Before the
        /// first success it runs on every call.
        /// </summary>
        private void checkExpiredDebugData() {
            if (_checkOldDebugLogsLastTime != null) {
                if ((DateTime.Now - _checkOldDebugLogsLastTime.Value).TotalHours < 24) {
                    return;
                }
            }

            // The single & makes both checks run even when the first returns false. The 24-hour
            // timestamp is set only when both return true.
            if (checkExpiredDebugLogs() & checkExpiredFatalErrors()) {
                _checkOldDebugLogsLastTime = DateTime.Now;
            }
        }

        /// <summary>
        /// For each script, selects up to 50 jsDebug rows older than that script's
        /// _remove_older_than days and deletes them by id. It then logs each row and sends an INFO
        /// event with the count.
        /// </summary>
        private bool checkExpiredDebugLogs() {
            var result = true;
            foreach (var scriptId in Scripts.Inst.GetScriptIds()) {
                var script = Scripts.Inst.GetParams(scriptId);
                if (script != null) {
                    var daysCount = script.GetParamInt("_remove_older_than");
                    MySqlCommand deleteCommand = _dbConnection.CreateCommand();
                    // TIMESTAMPDIFF counts whole days. With _remove_older_than set to 7, a row 8
                    // days old is selected, while one 7 days and 23 hours old gives 7 and is not.
                    deleteCommand.CommandText = String.Format("SELECT * FROM {0} WHERE TIMESTAMPDIFF(DAY, {1}, NOW()) > {2} ORDER BY {1} LIMIT {3}",
                        "jsDebug",
                        "time",
                        daysCount,
                        LIMIT_FOR_EXPIRED_DEBUG_RAWS
                    );

                    var rawsToRemove = new List<Tuple<string, string, string, string, string>>();
                    try {
                        List<String> expiredIdsList = new List<string>();

                        // Ids are collected while reading because the reader must be closed before
                        // the same connection can run the DELETE.
                        using (MySqlDataReader reader = deleteCommand.ExecuteReader()) {
                            while (reader.Read()) {
                                rawsToRemove.Add(new Tuple<string, string, string, string, string>(
                                    reader["id"].ToString(),
                                    reader["time"].ToString(),
                                    reader["fileName"].ToString(),
                                    reader["line"].ToString(),
                                    reader["message"].ToString()
                                ));
                                expiredIdsList.Add(reader["id"].ToString());
                            }
                        }

                        if (expiredIdsList.Count > 0) {
                            string whereClause = buildWhereClause("id", expiredIdsList);
                            deleteCommand.CommandText = String.Format("DELETE FROM {0} {1}", "jsDebug", whereClause);
                            deleteCommand.ExecuteNonQuery();
                        }
                    } catch (Exception ex) {
                        Program.Log.InfoFormat("Failed to check expired debug data. Ex: {0}", ex.ToString());
                        // A failure returns false at once and skips the remaining scripts.
                        return false;
                    }

                    // Rows are logged only after the delete succeeded.
                    rawsToRemove.ForEach(item => {
                        Program.Log.InfoFormat(
                            "Expired raw from {0} was removed. Data: {1}|{2}|{3}|{4}|{5}",
                            "jsDebug", item.Item1, item.Item2, item.Item3, item.Item4, item.Item5);
                    });
                    
                    if (rawsToRemove.Count > 0) {
                        String resultStr = String.Format("{0} raws from {1} related to script {2} were removed", rawsToRemove.Count, "jsDebug", scriptId);
                        DRAREREX.Misc.Msg res = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                        res.SetParam("param0", resultStr);
                        _eventSender.SendEvent(res);
                    }

                    // The result turns false when between 1 and 49 rows were removed for a script,
                    // and stays true for 0 or exactly 50. For example, 12 removed rows give false,
                    // so checkExpiredDebugData records no time and runs again on the next call.
                    if (rawsToRemove.Count != 0 && rawsToRemove.Count != LIMIT_FOR_EXPIRED_DEBUG_RAWS) {
                        result = false;
                    }
                }
            }

            return result;
        }
    }
}
