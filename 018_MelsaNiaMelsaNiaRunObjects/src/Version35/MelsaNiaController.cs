using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version35.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        private const int READ_EVENTS_TIMEOUT_SEC = 2;
        private const int ALWAYS_NUMBER = 65534;
        private const int NEVER_NUMBER = 65535;
        private const int READ_EVENT_COUNT = 50;
        /// <summary>
        /// Address passed to every packet constructed in this file.
        /// </summary>
        private const int ADDRESS = 1;
        /// <summary>
        /// In this file it serves as the pause, in milliseconds, after a failed SSH start.
        /// </summary>
        private const int TCP_DEFAULT_TIMEOUT = 2000;
        /// <summary>
        /// Attempt count passed to executeCommand for every packet sent here.
        /// </summary>
        private const int MAX_NUMBER_OF_ATTEMTS = 3;
        private const int RESTART_CONTROLLER_TIMEOUT = 60;
        private const int MAX_READER_ADDR = 12;
        private const int MIN_VIRTUAL_READER_NUMBER = 1000;
        private const int MAX_VIRTUAL_READER_NUMBER = 1063;
        /// <summary>
        /// UpdateDateTimeIfNeeded resends the time only when more than this many hours have passed
        /// since _lastUpdateTime.
        /// </summary>
        private const int TIME_UPDATE_INTERVAL_IN_HOURS = 4;
        private const int BUSY_LIMIT = 4;
        private readonly BaseChildFactory _childFactory = new BaseChildFactory();

        private readonly Dictionary<string, int> READER_REACT_TO_CODE = new Dictionary<string, int>()
        {
            { "OPEN_FOR_TIME" , 160 },
            { "OPEN", 176 },
            { "CLOSE", 192 },
            { "LOCK", 208 },
            { "UNLOCK", 210 }
        };

        private readonly Dictionary<int, string> _accessInEventCodeToDescr = new Dictionary<int, string>()
        {
            { 1 , Resources.AccessInEventCode1 },
            { 2 , Resources.AccessInEventCode2 },
            { 5 , Resources.AccessInEventCode5 },
            { 6 , Resources.AccessInEventCode6 },
            { 11 , Resources.AccessInEventCode11 },
            { 12 , Resources.AccessInEventCode12 },
            { 9 , Resources.AccessInEventCode9 },
            { 10 , Resources.AccessInEventCode10 },
            { 254 , Resources.AccessInEventCode254 }
        };

        private readonly List<AccessRequestStruct> _secondFactorWaitingList = new List<AccessRequestStruct>();
        private readonly List<AccessRequestStruct> _accessRequestList = new List<AccessRequestStruct>();
        private readonly MelsaNiaControllerDataHolder _dataHolder;
        private readonly MessageSenderWrapper _eventSender;
        /// <summary>
        /// Every entry gets ParentStateUpdated on each poll and on each link state change.
        /// </summary>
        private List<BaseChild> _children = new List<BaseChild>();
        /// <summary>
        /// Set by INIT and SET_PARAMS commands. It makes the next poll refresh every group whatever
        /// the status bits say, and that poll clears it again.
        /// </summary>
        private bool _forceUpdateState;
        private SshTunnel _sshTunnel;
        private MelsaNiaRun.Channel.BaseChannel _comChannel;
        private MySqlConnection _dbConnection;
        /// <summary>
        /// Last flag set pushed to StatesManager. updateMelsaNiaState compares against it so that
        /// only changes are sent.
        /// </summary>
        private MelsaNiaState _state;
        /// <summary>
        /// Starts at construction time, so the first silent time sync through
        /// UpdateDateTimeIfNeeded can happen only after TIME_UPDATE_INTERVAL_IN_HOURS.
        /// </summary>
        private DateTime _lastUpdateTime = DateTime.Now;
        /// <summary>
        /// When this is more than 10 minutes old, the poll reads events even when no status bit
        /// asks for it.
        /// </summary>
        private DateTime _lastForcedEventUpdateTimeToKeepDbConnection = DateTime.Now;
        /// <summary>
        /// Starts true, so the first poll reads events even when bit 0 of the status byte is clear.
        /// </summary>
        private bool _hasEventsToRead = true;
        private IControllersDataQuery _controllersDataQuery;
        /// <summary>
        /// Names here match the flag strings that SendStateToIntellect emits for the controller
        /// state.
        /// </summary>
        private readonly Dictionary<int, string> _specialInputNumber2Name = new Dictionary<int, string>()
        {
            { 1, "BAT" },
            { 2, "AC" },
            { 3, "TMP" },
            { 4, "DR" },
        };
 
        private Random _random = new Random();

        /// <summary>
        /// Only stores its collaborators; no connection is opened until StartCommunication runs.
        /// </summary>
        internal MelsaNiaController(MelsaNiaControllerDataHolder dataHolder,
            MessageSenderWrapper eventSender,
            IControllersDataQuery controllersDataQuery)
        {
            this._dataHolder = dataHolder;
            this._eventSender = eventSender;
            this._controllersDataQuery = controllersDataQuery;
            this.DoorWasCracked = false;
        }

        /// <summary>
        /// Depends on _comChannel, which exists only once connectTcp has created it.
        /// </summary>
        public bool Connected => _comChannel.Connected;
        public bool? ChangeOnlineMode { get; set; }
        internal bool DoorWasCracked { get; private set; }

        /// <summary>
        /// Does nothing when the link is already LINK_SET. Steps run SSH, then database, then TCP,
        /// because the later two use the tunnel's local ports when SSH is enabled. Each failing
        /// step records LINK_LOST itself, so here it only stops early.
        /// </summary>
        public void StartCommunication()
        {
            if (this._dataHolder.State == LinkState.LINK_SET)
            {
                return;
            }
            Program.Log.Info("Starting communication...");
            // Three-way result: null means SSH is not configured, false means the tunnel failed,
            // true means the tunnel is up.
            bool? sshIsUsed = connectSshIfNeeded();
            // or stop connecting
            if (sshIsUsed != null && !(bool)sshIsUsed)
            {
                return;
            }
            if (!connectDb())
            {
                return;
            }
            if (!connectTcp())
            {
                return;
            }
            Program.Log.Info("Connection established successfully.");
            // The ConnectionSecured message is attached only when a tunnel was actually started;
            // otherwise the state message is null.
            _dataHolder.UpdateState(LinkState.LINK_SET, this._dataHolder.Updating, sshIsUsed != null && (bool)sshIsUsed ? Resources.ConnectionSecured : null);
        }

        /// <summary>
        /// Closes any earlier tunnel first, so repeated calls never leave two open. The private key
        /// is Base64-decoded only when it tests as Base64; otherwise it is used as given.
        /// </summary>
        public bool? connectSshIfNeeded()
        {
            safeCloseSSHTunnel();
            bool sshIsUsed = this._dataHolder.Params.Value.GetParamAsBool("_use_ssh");

            string key = this._dataHolder.Params.Value.GetParam("_ssh_private_key");
            if (Dependency.Base64.IsBase64(key))
            {
                key = Dependency.Base64.DecodeFrom64(key);
            }

            // When SSH is disabled, nothing is created and null is returned. The decoded key is
            // unused in that case.
            if (sshIsUsed)
            {
                _sshTunnel = new SshTunnel(this._dataHolder.Params.Value.GetParam("_ip"),
                    "tunnel_user",
                    this._dataHolder.Params.Value.GetParamAsInt32("_ip_port"),
                    this._dataHolder.Params.Value.GetParamAsInt32("_db_port"),
                    80,
                    key);

                string reason;
                if (!_sshTunnel.Start(out reason))
                {
                    Program.Log.FatalFormat("Failed to create SSH channel: {0}", reason);
                    _sshTunnel = null;
                    this._dataHolder.UpdateState(LinkState.LINK_LOST, this._dataHolder.Updating, string.Format(Resources.FaildSSHConnection, reason));
                    // Blocks the calling thread for TCP_DEFAULT_TIMEOUT milliseconds (2000) before
                    // the failure is reported.
                    Thread.Sleep(TCP_DEFAULT_TIMEOUT);
                    return false;
                }
                return true;
            }

            return null;
        }

        /// <summary>
        /// Creates a new connection object on each call. Any exception, including the one
        /// buildConnectionString throws for a missing tunnel, is logged, closes the tunnel and sets
        /// LINK_LOST with the exception message.
        /// </summary>
        public bool connectDb()
        {
            try
            {
                _dbConnection = new MySqlConnection(buildConnectionString());
                Program.Log.Debug("DbChannel Connecting...");
                _dbConnection.Open();
                Program.Log.Debug("DbChannel Connected");
            }
            catch (Exception e)
            {
                Program.Log.FatalFormat("Failed to connect to database. Exception: {0}", e.ToString());

                MySqlException mysqlEx = e as MySqlException;
                if (mysqlEx != null)
                {
                    // Only server error numbers 0 and 1045 get an extra log line; other numbers
                    // fall through with just the general log entry.
                    switch (mysqlEx.Number)
                    {
                        case 0:
                            {
                                Program.Log.Fatal("Cannot connect to server");
                                break;
                            }
                        case 1045:
                            {
                                Program.Log.Fatal("Invalid username/password, please try again");
                                break;
                            }
                    }
                }

                safeCloseSSHTunnel();
                _dataHolder.UpdateState(LinkState.LINK_LOST, this._dataHolder.Updating, e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only ChannelException is caught; any other exception propagates to the caller without
        /// changing the link state.
        /// </summary>
        public bool connectTcp()
        {
            bool sshIsUsed = this._dataHolder.Params.Value.GetParamAsBool("_use_ssh");

            try
            {
                _comChannel = new TcpChannel();

                ProtectedObject<DRAREREX.Misc.Msg> paramsClone = this._dataHolder.Params;
                // Returns false without logging or updating the link state when parameters are
                // missing.
                if (paramsClone == null || paramsClone.Value == null)
                {
                    return false;
                }

                string ip;
                int port;
                // With SSH, the command channel goes through the tunnel's local TCP port instead
                // of the configured _ip and _ip_port.
                if (sshIsUsed)
                {
                    ip = "127.0.0.1";
                    port = _sshTunnel.SshPorts.TcpPort;
                }
                else
                {
                    ip = paramsClone.Value.GetParam("_ip");
                    port = paramsClone.Value.GetParamAsInt32("_ip_port");
                }

                _comChannel.Settings = new TcpChannel.TcpSettings() { Ip = ip, Port = port };
                // The open timeout comes from _tcp_timeout, with 5 as the fallback value.
                _comChannel.Open(this._dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 5));
            }
            catch (ChannelException e)
            {
                // Undoes the earlier steps (database, then tunnel), so a failed TCP open leaves
                // none of the link in place.
                if (_dbConnection != null)
                {
                    _dbConnection.Close();
                }

                safeCloseSSHTunnel();

                Program.Log.FatalFormat("Failed to open communication port. Exception was thrown. {0}", e);
                _dataHolder.UpdateState(LinkState.LINK_LOST, this._dataHolder.Updating, e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nulling the field after Stop lets other code, such as SendStateToIntellect and
        /// buildConnectionString, detect a closed tunnel. A second call does nothing.
        /// </summary>
        private void safeCloseSSHTunnel()
        {
            if (_sshTunnel != null)
            {
                _sshTunnel.Stop();
                _sshTunnel = null;
            }
        }

        public void StopCommunication()
        {
            // Only a link in LINK_SET or UPDATING is torn down; other states are left as they are.
            if (this._dataHolder.State == LinkState.LINK_SET || this._dataHolder.State == LinkState.UPDATING)
            {
                this.safeCloseAllConnectionsAndGenerateLinkLost(true, null);
            }
        }

        /// <summary>
        /// One poll cycle. Status byte bits map as follows: 0 events, 1 or 4 readers, 2 inputs, 3
        /// outputs, 5 zones, 6 updateEvriDorsStates. _forceUpdateState also triggers every group
        /// except events. A failed read drops the link through
        /// safeCloseAllConnectionsAndGenerateLinkLost.
        /// </summary>
        public void ReadEventsAndUpdateStates()
        {
            byte statusByte;
            byte[] SEQ;
            if (!readStatusByte(out statusByte, out SEQ))
            {
                Program.Log.Error("Failed to read status byte");
                safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                return;
            }

            // Example: with bit 0 clear, _hasEventsToRead false and the last forced read 11
            // minutes ago, events are still read because 11 is more than 10.
            if (
                BitUtils.GetBit(statusByte, 0) || _hasEventsToRead || (DateTime.Now - _lastForcedEventUpdateTimeToKeepDbConnection).TotalMinutes > 10
            )
            {
                if (!readEvents())
                {
                    Program.Log.Error("Failed to read events or update states.");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                    return;
                }
            }

            // Children get the current link state on every poll, even when it has not changed.
            _children.ForEach(ch => ch.ParentStateUpdated(_dataHolder.State));

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 1) || BitUtils.GetBit(statusByte, 4))
            {
                if (!updateReadersStates())
                {
                    Program.Log.Error("Failed to update readers states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                    return;
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 2))
            {
                if (!updateInputsStates())
                {
                    Program.Log.Error("Failed to update inputs states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                    return;
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 3))
            {
                if (!updateOutputsStates())
                {
                    Program.Log.Error("Failed to update outputs states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                    return;
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 5))
            {
                if (!updateZonesStates())
                {
                    Program.Log.Error("Failed to update zones states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 6))
            {
                if (!updateEvriDorsStates())
                {
                    Program.Log.Error("Failed to update KONE states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                }
            }

            // Cleared only after all groups have run, so one forced refresh covers exactly one
            // cycle.
            _forceUpdateState = false;

            // A zero status byte has nothing to acknowledge, so no clear packet is sent. Otherwise
            // the SEQ bytes from this same read must be sent back.
            if (0 != statusByte && !clearStatusByte(SEQ))
            {
                Program.Log.Error("Failed to clear status byte");
                safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                return;
            }
        }

        /// <summary>
        /// Host and port are the tunnel's local DbPort when _use_ssh is set, otherwise _ip and
        /// _db_port. Connection and command timeouts fall back to 15 and 30 seconds.
        /// </summary>
        private string buildConnectionString()
        {
            DRAREREX.Misc.Msg parameters = this._dataHolder.Params.Value;

            string server, port;
            if (parameters.GetParamAsBool("_use_ssh"))
            {
                server = "127.0.0.1";
                if (_sshTunnel == null)
                {
                    // Thrown before any connection attempt; connectDb catches it and reports it as
                    // LINK_LOST.
                    throw new Exception("Initialization error! Reconnect...");
                }
                port = _sshTunnel.SshPorts.DbPort.ToString();
            }
            else
            {
                server = parameters.GetParam("_ip");
                port = parameters.GetParam("_db_port");
            }
            
            string database = "dbNAS";
            string username = "dbUser";
            string password = "<DB_PASSWORD>";

            int connectionTimeout = this._dataHolder.TryGetPositiveIntegerParam("_db_conn_timeout", 15);
            int commandTimeout = this._dataHolder.TryGetPositiveIntegerParam("_db_command_timeout", 30);

            return string.Format("SERVER={0};PORT={1};DATABASE={2};UID={3};PASSWORD={4};Connection Timeout={5};"
                                            + "default command timeout={6};SslMode=None;", server, port, database, username, password, connectionTimeout, commandTimeout);

        }

        /// <summary>
        /// Echoes the two sequence bytes from readStatusByte. Any non-null response counts as
        /// success.
        /// </summary>
        private bool clearStatusByte(byte[] SEQ)
        {
            ClearStatusBytePacket clearStatusByte = new ClearStatusBytePacket(ADDRESS, SEQ);
            return executeCommand(clearStatusByte, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel) != null;
        }

        // first byte is statusByte,
        // SEQ is null on failure, otherwise second byte is SEQ1 and third is SEQ2 received from controller (need to clear statusByte)
        private bool readStatusByte(out byte statusByte, out byte[] SEQ)
        {
            ReadStatusBytePacket poll = new ReadStatusBytePacket(ADDRESS);
            var pollResponse = executeCommand(poll, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
            // A response with fewer than 3 bytes fails as a whole, and the out values are zeroed,
            // so callers must check the return value.
            if (pollResponse == null || pollResponse.Command.Length < 3)
            {
                statusByte = 0;
                SEQ = null;
                return false;
            }

            statusByte = pollResponse.Command[0];
            SEQ = new byte[2];
            SEQ[0] = pollResponse.Command[1];
            SEQ[1] = pollResponse.Command[2];

            return true;
        }

        /// <summary>
        /// Empties the whole queue in one call. An exception from a handler is reported through
        /// SendCommandResult as a failure for that command only, and the loop carries on. Unknown
        /// source types are dropped without any result.
        /// </summary>
        public void ExecuteCommands()
        {
            DRAREREX.Misc.Msg cmd;
            while (this._dataHolder.Reacts.TryDequeue(out cmd))
            {
                // Set before the handler runs, so the next poll does a full refresh even when this
                // command throws.
                if (cmd.Action == "INIT" || cmd.Action == "SET_PARAMS")
                {
                    _forceUpdateState = true;
                }

                try
                {
                    switch (cmd.SourceType)
                    {
                        case "MELSANIA":
                            {
                                this.handleControllerReact(cmd);
                                break;
                            }
                        case "MELSANIA_READER":
                            {
                                this.handleReaderReact(cmd);
                                break;
                            }
                        case "MELSANIA_INPUT":
                            {
                                this.handleInputReact(cmd);
                                break;
                            }
                        case "MELSANIA_IO16":
                            {
                                this.handleIoxWindaReact(cmd);
                                break;
                            }
                        case "MELSANIA_VIRTUAL_READER":
                            {
                                this.handleVirtualReaderReact(cmd);
                                break;
                            }
                        case "MELSANIA_OUTPUT":
                            {
                                this.handleOutputReact(cmd);
                                break;
                            }
                        case "MELSANIA_ZONE":
                            {
                                this.handleZoneReact(cmd);
                                break;
                            }
                        case "MELSANIA_KONE_GROUP":
                            {
                                this.handleKoneGroupReact(cmd);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
                catch (Exception e)
                {
                    Program.Log.ErrorFormat("Failed to execute command. Msg: {0} Exception: {1}", cmd, e);
                    this._dataHolder.SendCommandResult(cmd, false, message: e.Message);
                }
            }
        }

        /// <summary>
        /// Handles at most one delayed react per call. The command always goes to
        /// handleControllerReact, whatever its source type.
        /// </summary>
        public void ExecuteDelayedReacts()
        {
            DelayedReact delayedReact;
            if (_dataHolder.TryGetDelayedReact(out delayedReact))
            {
                try
                {
                    handleControllerReact(delayedReact.Command);
                }


                catch (Exception e)
                {
                    Program.Log.ErrorFormat("Failed to execute delayed react. Msg: {0} Exception: {1}", delayedReact.Command, e);
                    this._dataHolder.SendCommandResult(delayedReact.Command, false, message: e.Message);
                }
            }
        }

        /// <summary>
        /// Builds the flag list, then adds UPDATING when set, then adds the link state name last.
        /// Example: Ac set with link LINK_SET gives ["AC","LINK_SET"], and dropping LINK_SET leaves
        /// ["AC"]. With LINK_LOST the list stays ["AC","LINK_LOST"].
        /// </summary>
        public void SendStateToIntellect()
        {
            List<string> state = new List<string>();

            if (_state.Ac) { state.Add("AC"); }
            if (_state.Bat) { state.Add("BAT"); }
            if (_state.Dr) { state.Add("DR"); }
            if (_state.Tmp) { state.Add("TMP"); }
            if (_state.Dec) { state.Add("DEC_OFF"); }

            if (this._dataHolder.Updating) { state.Add("UPDATING");} 
            state.Add(this._dataHolder.State.ToString());

            List<string> finalState;
            // A lone link state is kept as is, so a link with no flags still reports LINK_SET.
            if (state.Count == 1)
            {
                finalState = state;
            }
            else
            {
                finalState = new List<string>();
                finalState = state.FindAll(v => v != ReaderState.LINK_SET.ToString());
            }

            // Only a LINK_SET entry that is still present is renamed, which happens when it was
            // the only entry and a tunnel is open.
            if (_dataHolder.Params.Value.GetParamAsBool("_use_ssh") && _sshTunnel != null)
            {
                finalState = finalState.Select(s => s.Replace(ReaderState.LINK_SET.ToString(), "LINK_SET_SECURED")).ToList();
            }

             StatesManager.Inst.UpdateState(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, finalState.ToArray());
        }

        /// <summary>
        /// Waits 250 ms before the first request. The description read runs even when the time send
        /// fails, and each failure sends its own error message.
        /// </summary>
        private void sendTimeAndReadDescription()
        {
            Thread.Sleep(250);

            if (sendTime())
            {
                Program.Log.InfoFormat("sendTime success");
            }
            else
            {
                _dataHolder.SendErrorMessage(Resources.FailUpdateTime);
            }

            if (readDescriptionFromController())
            {
                Program.Log.InfoFormat("readDescriptionFromController success");
            }
            else
            {
                _dataHolder.SendErrorMessage(Resources.FailReadDescription);
            }
        }

        /// <summary>
        /// On LINK_SET, time and description are synced before children and the site manager are
        /// told. Every state other than LINK_SET, UPDATING included, counts as a disconnect for the
        /// site manager.
        /// </summary>
        public void OnLinkStateChanged()
        {
            if (_dataHolder.State == LinkState.LINK_SET)
            {
                sendTimeAndReadDescription();
            }

            foreach (BaseChild ch in this._children)
            {
                ch.ParentStateUpdated(_dataHolder.State);
            }

            // Sending state to SiteManager
            SiteManager sm = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (sm != null)
            {
                if (_dataHolder.State == LinkState.LINK_SET)
                {
                    sm.OnControllerConnected();
                }
                else
                {
                    sm.OnControllerDisconnected();
                }
            }

            ZoneStorage.Instance.OnNewEvent(new ControllerLinkStateChangedEvent(_dataHolder.Params.Value.SourceId, _dataHolder.State));
        }

        /// <summary>
        /// Builds a new list on each call, so a caller may change it freely.
        /// </summary>
        public List<string> GetConnectionRelatedParameters()
        {
            return new List<string> { "_ip", "_ip_port", "_db_port", "_disable_connection" };
        }

        public void UpdateDateTimeIfNeeded()
        {
            // The comparison is strictly greater, so exactly 4 hours does not trigger a sync yet.
            if ((DateTime.Now - _lastUpdateTime).TotalHours > TIME_UPDATE_INTERVAL_IN_HOURS)
            {
                if (sendTime())
                {
                    Program.Log.Info("Time updated in silent mode");
                }
                else
                {
                    Program.Log.Warn("Failed to update time in silent mode.");
                }
                // Reset after a failed attempt too, so a failing sync is retried at the same
                // interval rather than on every call.
                _lastUpdateTime = DateTime.Now;
            }
        }

        public void ReadDebugInfo()
        {
            // No debug info available
        }

        /// <summary>
        /// Only ChannelException is swallowed; other exceptions from Close reach the caller.
        /// </summary>
        private void safeCloseComChannel()
        {
            try
            {
                _comChannel.Close();
                Program.Log.Info("Controller disconnected (TCP).");
            }
            catch (ChannelException e)
            {
                Program.Log.ErrorFormat("Exception was thrown during safeCloseComChannel. Exception: {0}", e.ToString());
            }
        }

        /// <summary>
        /// An equal state is dropped, so StatesManager sees only real changes.
        /// </summary>
        private void updateMelsaNiaState(MelsaNiaState newState)
        {
            if (_state == newState)
            {
                return;
            }
            _state = newState;
            this.SendStateToIntellect();
        }

        /// <summary>
        /// Selects the mapped keys from devInfoConfig. The IN list joins the keys with "','" and
        /// the format wraps it in quotes, giving ('devName','devSN',...). Rows are renamed to
        /// legacy keys and sent as one update message. Any exception, such as a duplicate paramName
        /// row on Dictionary.Add or an empty firmware string on Substring, makes the method return
        /// false.
        /// </summary>
        private bool readDescriptionFromController()
        {
            Dictionary<string, string> legacyDescriptionMapping = new Dictionary<string, string>()
            {
                { "devName", "_devName" },
                { "devSN", "_devSN" },
                { "devFwVersion", "_devFwVersion" },
                { "devFwCompDate", "_devFwCompDate" },
                { "devAppVersion", "_devAppVersion" },
                { "devAppCompDate", "_devAppComDate" },
                { "devGateway", "_ip_gate" },
                { "devMask", "_ip_mask" },
                { "lastUpdateUniqueId", "_devLastUpdateId" }
            };

            try
            {
                using (MySqlCommand cmd = this._dbConnection.CreateCommand())
                {
                    cmd.CommandText = string.Format(
                        "select paramName, paramValue, lastUpdate from {0} where paramName IN ('{1}')",
                        "devInfoConfig",
                        string.Join("','", legacyDescriptionMapping.Keys.ToList().Select(k => k).ToList())
                        );

                    using (MySqlDataReader reader = cmd.ExecuteReader())
                    {
                        Dictionary<string, object> legacyDescription = new Dictionary<string, object>();
                        while (reader.Read())
                        {
                            string type = reader["paramName"].ToString();
                            string val = reader["paramValue"].ToString();
                            if (type == "devFwCompDate" || type == "devAppCompDate")
                            {
                                // Compilation dates are normalised by convertCompilationDate
                                // before storing. The continue skips the lastUpdate check, which
                                // applies only to lastUpdateUniqueId.
                                legacyDescription.Add(legacyDescriptionMapping[type], convertCompilationDate(val));
                                continue;
                            }

                            legacyDescription.Add(legacyDescriptionMapping[type], val);
                            if (type == "lastUpdateUniqueId")
                            {
                                // Only the lastUpdateUniqueId row adds a second key,
                                // _devLastUpdateDate, taken from that row's lastUpdate column.
                                DateTime lastUpdateDate = (DateTime)reader["lastUpdate"];
                                legacyDescription.Add("_devLastUpdateDate", lastUpdateDate.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }

                        object o;
                        // The device name from the database is replaced based on the first
                        // character of the firmware version: "1" and "2" select fixed names, and
                        // anything else gives UNKNOWN.
                        if (legacyDescription.TryGetValue("_devFwVersion", out o))
                        {
                            string firstLetter = o.ToString().Substring(0, 1);
                            if (firstLetter == "1")
                            {
                                legacyDescription["_devName"] = "MelsaNia";
                            }
                            else if (firstLetter == "2")
                            {
                                legacyDescription["_devName"] = "Cyrovex EWE4";
                            }
                            else
                            {
                                legacyDescription["_devName"] = "UNKNOWN";
                            }
                        }

                        _dataHolder.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, legacyDescription));

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to read description. Exception was thrown. {0}", e);
            }

            return false;
        }

        /// <summary>
        /// Collapses a double space before parsing, so "Oct  1 2015 16:13:33" becomes "Oct 1 2015
        /// 16:13:33", which returns "2015-10-01 16:13:33". Text that does not parse is logged and
        /// returned unchanged.
        /// </summary>
        private string convertCompilationDate(string val)
        {
            DateTime date;
            //October  1 2015 16:13:33
            string format = "MMM d yyyy HH:mm:ss";
            if (DateTime.TryParseExact(val.Replace("  ", " "), format,
                CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out date))
            {
                return date.ToString("yyyy-MM-dd HH:mm:ss");
            }

            Program.Log.WarnFormat("Failed to convert compilation date. Val: {0}", val);

            return val;
        }

        private bool updateOutputsStates()
        {
            ReadOutputsStatus readOutputsPacket = new ReadOutputsStatus(ADDRESS);
            Packet r = executeCommand(readOutputsPacket, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
            // The response must be exactly 4 bytes. Byte 3 equal to 1 sets the Dec flag, and bytes
            // 1 and 2 form a 16-bit mask with byte 1 high.
            if (r == null || 4 != r.Command.Length)
            {
                Program.Log.Error("Failed to update state of outputs");
                return false;
            }
            // Dec is updated before checking for outputs, so it is kept current even when there
            // are none.
            updateDecState(r.Command[3] == 1);

            IEnumerable<BaseChild> outputs = findAllOutputs();
            if (0 == outputs.Count())
            {
                return true;
            }

            // Output N reads bit N-1. Example: bytes 0x01 and 0x02 give 0x0102, so outputs 2 and 9
            // are on and output 1 is off.
            int outputStates = (r.Command[1] << 8) + r.Command[2];
            foreach (var bslOutput in outputs)
            {
                // An output without a number cannot be mapped to a bit and is left unchanged.
                if (!bslOutput.Number.HasValue)
                {
                    continue;
                }
                bool isEnable = ((outputStates >> (bslOutput.Number.Value-1))&1) == 1;

                (bslOutput as Output).UpdateState(isEnable);
            }

            return true;
        }

        private bool updateInputsStates()
        {
            GetInputStatesPacket getInpStatesRequest = new GetInputStatesPacket(ADDRESS);
            Packet r = executeCommand(getInpStatesRequest, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
            if (r == null)
            {
                Program.Log.Error("Failed to update states of inputs.");
                return false;
            }

            // Three bytes form a 24-bit mask with byte 0 highest.
            int inputsStates = r.Command[2] + (r.Command[1] << 8) + (r.Command[0] << 16);
            foreach (BaseChild bslInput in findAllInputs())
            {
                // Inverted: an input is enabled when its bit N-1 is clear. Example: a mask of
                // 0x000001 makes input 1 disabled and input 2 enabled.
                bool isEnable = (inputsStates & (1 << (bslInput.Number - 1))) == 0;

                (bslInput as Input).UpdateState(isEnable);

                bool? blocked = (bslInput as Input).Blocked;
                // Inputs 21 to 24 drive the Bat, Ac, Tmp and Dr flags, but only when the input is
                // not blocked (an unknown value counts as not blocked) and _mode is between 107
                // and 112 inclusive.
                if (bslInput.Number >= 21 && bslInput.Number <= 24 && (!blocked.HasValue || !blocked.Value)
                    && bslInput.Parameters.GetParamAsInt32("_mode") >= 107 && bslInput.Parameters.GetParamAsInt32("_mode") <= 112)
                {
                    // MelsaNiaState is copied, changed and then passed to updateMelsaNiaState. The
                    // equality check there means only a real change triggers SendStateToIntellect.
                    MelsaNiaState state = this._state;
                    switch (bslInput.Number)
                    {
                        case 21:
                            {
                                state.Bat = isEnable;
                                break;
                            }
                        case 22:
                            {
                                state.Ac = isEnable;
                                break;
                            }
                        case 23:
                            {
                                state.Tmp = isEnable;
                                break;
                            }
                        case 24:
                            {
                                state.Dr = isEnable;
                                break;
                            }
                    }

                    updateMelsaNiaState(state);
                }

                // Reads the block flag from the database only for inputs configured with _blocked
                // 1 that request it. A stored value of 0 is passed as true to UpdateBlocked.
                if (bslInput.Parameters.GetParamAsInt32("_blocked") == 1 && (bslInput as Input).NeedToUpdateBlocked)
                {
                    MySqlCommand cmd = _dbConnection.CreateCommand();

                    cmd.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}=@id",
                        "konfWej",
                        "sensorsNas",
                        "id");
                    cmd.Parameters.AddWithValue("@id", (bslInput as Input).Number);

                    // A missing row makes r1[0] throw. Failures are logged at Info level and the
                    // loop moves on to the next input.
                    try
                    {
                        using (MySqlDataReader r1 = cmd.ExecuteReader())
                        {
                            r1.Read();
                            (bslInput as Input).UpdateBlocked((int.Parse(r1[0].ToString()) == 0));
                        }
                    }
                    catch (Exception e)
                    {
                        Program.Log.InfoFormat(
                            "Failed to read Active state from the controller. Query: {0} Exception: {1}",
                            cmd.CommandText, e.ToString());
                    }
                }
                // Runs once per input, with the current link state and updating flag and no
                // message.
                _dataHolder.UpdateState(this._dataHolder.State, this._dataHolder.Updating, null);
            }

            // Runs after the loop, so UNKNOWN overrides any state set above for inputs with bad
            // configuration.
            foreach (var invalidConfigInput in findInputsWithBadConfig())
            {
                invalidConfigInput.UpdateState(LinkState.UNKNOWN);
            }

            return true;
        }

        /// <summary>
        /// Copies _state, changes only Dec and sends it through the equality gate in
        /// updateMelsaNiaState.
        /// </summary>
        private void updateDecState(bool newDecState)
        {
            MelsaNiaState newState = this._state;
            newState.Dec = newDecState;
            updateMelsaNiaState(newState);
        }
    }
}
