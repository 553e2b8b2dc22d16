/*
 * Drives one controller over a TCP command channel plus a MySQL connection, both optionally routed
 * through an SSH tunnel. StartCommunication opens SSH if configured, then the database, then TCP,
 * and marks the link LINK_SET only after all three steps pass; the database and TCP steps close
 * what was opened before them when they fail and report LINK_LOST. Once linked,
 * ReadEventsAndUpdateStates polls a status byte whose bits choose which events and which reader,
 * input, output, zone and group states to refresh, then clears that byte with the sequence bytes
 * returned alongside it. ExecuteCommands and ExecuteDelayedReacts route queued reacts to handlers
 * by source type. Flag changes reach the outside through updateMelsaNiaState and
 * SendStateToIntellect.
 */
using MelsaNia.Common;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Extensions;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version37.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Constants..
        private const int READ_EVENT_COUNT = 50;

        /// <summary>
        /// Controller address is always 1.
        /// Parameter _addr is used for main address of object thats why it has such name.
        /// </summary>
        private const int ADDRESS = 1; // fixed value

        private const int TCP_DEFAULT_TIMEOUT = 2000; // ms

        /// <summary>
        /// Attempt count passed to executeCommand by every packet request in this file.
        /// </summary>
        private const int MAX_NUMBER_OF_ATTEMTS = 3;

        private const int RESTART_CONTROLLER_TIMEOUT = 60; // sec

        private const int MAX_READER_ADDR = 12;

        private const int READ_EVENTS_TIMEOUT_SEC = 2;

        private const int ALWAYS_NUMBER = 65534;

        private const int NEVER_NUMBER = 65535;

        private const int MIN_VIRTUAL_READER_NUMBER = 1000;
        private const int MAX_VIRTUAL_READER_NUMBER = 1063;

        /// <summary>
        /// UpdateDateTimeIfNeeded resends the time once more than this many hours have passed since
        /// _lastUpdateTime.
        /// </summary>
        private const int TIME_UPDATE_INTERVAL_IN_HOURS = 4;
        #endregion

        #region SSh constants
        private const int BUSY_LIMIT = 4;
        #endregion

        #region variables...
        readonly BaseChildFactory _childFactory = new BaseChildFactory();

        /// <summary>
        /// Set only while an SSH tunnel is running. When _use_ssh is on, connectTcp and
        /// buildConnectionString read its local ports, and safeCloseSSHTunnel resets it to null.
        /// </summary>
        SshTunnel _sshTunnel;
        /// <summary>
        /// Handler for controller
        /// </summary>
        BaseChannel _comChannel;

        /// <summary>
        /// Created anew by each connectDb call; readDescriptionFromController and
        /// updateInputsStates run their queries through it.
        /// </summary>
        MySqlConnection _dbConnection;

        /// <summary>
        /// Holds the last reported AC, BAT, TMP, DR and DEC flags. It is changed only through
        /// updateMelsaNiaState, which reports only when the new value differs.
        /// </summary>
        MelsaNiaState _state;

        readonly MelsaNiaControllerDataHolder _dataHolder;

        readonly MessageSenderWrapper _eventSender;

        readonly Dictionary<String, Int32> READER_REACT_TO_CODE = new Dictionary<string, int>()
        {
            {"OPEN_FOR_TIME", 0xA0}, // '160
            {"OPEN", 0xB0}, // 176
            {"CLOSE", 0xC0}, // 192
            {"LOCK", 0xD0}, // 208
            {"UNLOCK", 0xD2}, // 210
        };

        readonly Dictionary<Int32, String> _accessInEventCodeToDescr = new Dictionary<int, string>()
        {
            {0x01, Resources.AccessInEventCode1},
            {0x02, Resources.AccessInEventCode2},
            {0x05, Resources.AccessInEventCode5},
            {0x06, Resources.AccessInEventCode6},
            { 0x0B, Resources.AccessInEventCode11},
            {0x0C, Resources.AccessInEventCode12},
            {0x09, Resources.AccessInEventCode9},
            {0x0A, Resources.AccessInEventCode10},
            {0xFE, Resources.AccessInEventCode254},
        };

        readonly List<AccessRequestStruct> _secondFactorWaitingList = new List<AccessRequestStruct>();

        readonly List<AccessRequestStruct> _accessRequestList = new List<AccessRequestStruct>();

        List<BaseChild> _children = new List<BaseChild>();

        /// <summary>
        /// Start point for the UpdateDateTimeIfNeeded interval; it is reset after each attempt,
        /// whether or not the attempt succeeds.
        /// </summary>
        DateTime _lastUpdateTime = DateTime.Now;

        /// <summary>
        /// ReadEventsAndUpdateStates forces an event read when more than 10 minutes have passed
        /// since this time.
        /// </summary>
        DateTime _lastForcedEventUpdateTimeToKeepDbConnection = DateTime.Now;

        /// <summary>
        /// Set by INIT or SET_PARAMS commands so that the next poll refreshes every state group
        /// regardless of the status bits. A poll that runs to its end clears it.
        /// </summary>
        Boolean _forceUpdateState = false;

        /// <summary>
        /// Starts true so that the first poll reads events even when status bit 0 is clear.
        /// </summary>
        private Boolean _hasEventsToRead = true;

        readonly Dictionary<Int32, String> _specialInputNumber2Name = new Dictionary<int, string>()
        {
            { 1, "BAT"},
            { 2, "AC"},
            { 3, "TMP"},
            { 4, "DR"},
        };

        private Random _random = new Random();

        IControllersDataQuery _controllersDataQuery;
        #endregion

        internal MelsaNiaController(MelsaNiaControllerDataHolder dataHolder,
            MessageSenderWrapper eventSender, IControllersDataQuery controllersDataQuery)
        {
            // The SSH, database and TCP objects are not created here; StartCommunication creates
            // them later.
            _dataHolder = dataHolder;

            _eventSender = eventSender;

            _controllersDataQuery = controllersDataQuery;

            DoorWasCracked = false;
        }

        #region Properties...

        public bool Connected
        {
            get
            {
                // Dereferences _comChannel, which stays null until connectTcp has run once.
                return _comChannel.Connected;
            }
        }

        public Boolean? ChangeOnlineMode { get; set; }

        /// <summary>
        /// The setter is private, and in this file only the constructor assigns it, always to
        /// false.
        /// </summary>
        internal Boolean DoorWasCracked { get; private set; }
        #endregion

        #region IVersionSpecific
        #region Connection related
        /// <summary>
        /// sets LINK_SET state
        /// </summary>
        public void StartCommunication()
        {
            // An existing link is left alone. Going further would call connectSshIfNeeded, which
            // begins by stopping any running tunnel.
            if (_dataHolder.State == LinkState.LINK_SET)
            {
                return;
            }
            Program.Log.Info("Starting communication...");

            var sshUsed = connectSshIfNeeded(); // if ssh is not needed it returns null

            // False means the tunnel was required but failed, and connectSshIfNeeded has already
            // reported LINK_LOST. Both null (no SSH) and true carry on to the database step.
            if (sshUsed.HasValue && !sshUsed.Value)
            {
                return;
            }

            // The database is opened before TCP. With SSH, both steps use the tunnel, and
            // connectTcp closes this database connection if opening TCP fails.
            if (!connectDb())
            {
                return;
            }

            if (!connectTcp())
            {
                return;
            }

            Program.Log.Info("Connection established successfully.");

            // if null then SSH is not used
            _dataHolder.UpdateState(LinkState.LINK_SET, _dataHolder.Updating, (sshUsed.HasValue && sshUsed.Value) ? Resources.ConnectionSecured : null);
        }

        /// <summary>
        /// Returns true if SSH was successfully opened
        /// Returns false if SSH should be opened - but open failed
        /// Returns null if SSH was not required
        /// </summary>
        /// <returns></returns>
        public Boolean? connectSshIfNeeded()
        {
            // Stops any tunnel left from an earlier attempt before deciding whether to build a new
            // one, so at most one tunnel is held.
            safeCloseSSHTunnel();

            Boolean useSsh = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
            String key = _dataHolder.Params.Value.GetParam("_ssh_private_key");
            // The key is decoded only when it parses as Base64; otherwise it is used exactly as
            // stored.
            if (key.IsBase64())
            {
                key = key.DecodeFrom64();
            }

            if (useSsh)
            {
                Program.Log.Debug("Creating SSH tunnel...");
                _sshTunnel = new SshTunnel(_dataHolder.Params.Value.GetParam("_ip"),
                    "NDRintll",
                    _dataHolder.Params.Value.GetParamAsInt32("_ip_port"),
                    _dataHolder.Params.Value.GetParamAsInt32("_db_port"), 80, key);

                String error;
                if (!_sshTunnel.Start(out error))
                {
                    Program.Log.FatalFormat("Failed to create SSH channel: {0}", error);
                    _sshTunnel = null;
                    _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, string.Format(Resources.FaildSSHConnection, error));
                    // Pauses before reporting failure so that the caller's next retry does not
                    // follow at once. The delay comes from _tcp_timeout, with 2 as the fallback.
                    System.Threading.Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 2));
                    return false;
                }
                Program.Log.Debug("SSH tunnel established successfully.");
                return true;
            }

            Program.Log.Debug("SSH tunnel not required.");

            // Null tells StartCommunication that no tunnel was needed. StartCommunication then
            // proceeds as on success, but without the secured-connection note.
            return null;
        }

        public Boolean connectDb()
        {
            try
            {
                // With _use_ssh set, the connection string uses the tunnel's local database port.
                // A missing tunnel therefore throws inside buildConnectionString and ends up in
                // the catch below.
                _dbConnection = new MySqlConnection(buildConnectionString());

                Program.Log.Debug("DbChannel Connecting...");
                _dbConnection.Open();
                Program.Log.Debug("DbChannel Connected.");
            }
            catch (Exception exception)
            {
                Program.Log.FatalFormat("Failed to connect to database. Exception: {0}", exception.ToString());

                var mySqlException = exception as MySqlException;
                if (mySqlException != null)
                {
                    // Error numbers 0 and 1045 get an extra fatal log line; any other MySQL error
                    // number is logged only through the exception text above.
                    switch (mySqlException.Number)
                    {
                        case 0:
                            Program.Log.Fatal("Cannot connect to server");
                            break;
                        case 1045:
                            Program.Log.Fatal("Invalid username/password, please try again");
                            break;
                    }
                }

                // TCP is not attempted after a database failure, so the tunnel is stopped here and
                // the next attempt starts from nothing.
                safeCloseSSHTunnel();
                _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, exception.Message);
                return false;
            }

            return true;
        }

        public Boolean connectTcp()
        {
            Boolean sshUsed = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");

            try
            {
                // A new channel is created on every call, replacing any earlier one.
                _comChannel = new TcpChannel();

                ProtectedObject<Msg> parameters = _dataHolder.Params;
                if (parameters == null || parameters.Value == null)
                {
                    return false;
                }

                string host;
                int port;

                // Through SSH, the channel connects to the local end of the tunnel on the TCP port
                // the tunnel reports; otherwise it connects directly to _ip and _ip_port.
                if (sshUsed)
                {
                    host = "127.0.0.1";
                    port = _sshTunnel.SshPorts.TcpPort;
                }
                else
                {
                    host = parameters.Value.GetParam("_ip");
                    port = parameters.Value.GetParamAsInt32("_ip_port");
                }

                _comChannel.Settings = new TcpChannel.TcpSettings { Ip = host, Port = port };
                // The open timeout comes from _tcp_timeout, with 5 as the fallback.
                _comChannel.Open(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 5));
            }
            catch (ChannelException exception)
            {
                // Only ChannelException is caught here. The database opened earlier is closed and
                // the tunnel is stopped, so a retry rebuilds everything.
                if (_dbConnection != null)
                    _dbConnection.Close();
                safeCloseSSHTunnel();
                Program.Log.FatalFormat("Failed to open communication port. Exception was thrown. {0}", exception);
                _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, exception.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops the tunnel and drops the reference; with no tunnel present it does nothing.
        /// </summary>
        void safeCloseSSHTunnel()
        {
            if (_sshTunnel != null)
            {
                _sshTunnel.Stop();
                _sshTunnel = null;
            }
        }

        public void StopCommunication()
        {
            // Only an active link (set or updating) is closed and reported lost; in any other
            // state nothing happens.
            if (_dataHolder.State == LinkState.LINK_SET || _dataHolder.State == LinkState.UPDATING)
            {
                safeCloseAllConnectionsAndGenerateLinkLost();
            }
        }
        #endregion

        /// <summary>
        /// Runs one poll cycle. It reads the status byte and two sequence bytes, refreshes each
        /// state group whose bit is set (or every group while _forceUpdateState is true), then
        /// clears the status byte with the same sequence bytes. The bits map as follows: bit 0
        /// events, bits 1 and 4 readers, bit 2 inputs, bit 3 outputs, bit 5 zones, bit 6 groups.
        /// </summary>
        public void ReadEventsAndUpdateStates()
        {
            byte statusByte;
            byte[] SEQ;

            // When the status read fails, the link is dropped and nothing else is polled in this
            // cycle.
            if (!readStatusByte(out statusByte, out SEQ))
            {
                Program.Log.Error("Failed to read status byte");
                safeCloseAllConnectionsAndGenerateLinkLost();
                return;
            }

            // if at least one event to read or flag is set to "have event"
            // - need to read events
            if (BitUtils.GetBit(statusByte, 0) || _hasEventsToRead || (DateTime.Now - _lastForcedEventUpdateTimeToKeepDbConnection).TotalMinutes > 10)
            {
                // Events are read even with a zero status byte if the flag is still set or the
                // 10-minute limit has passed. For example, status 0x00, _hasEventsToRead false and
                // a last forced read 11 minutes ago still lead here.
                if (!readEvents())
                {
                    Program.Log.Error("Failed to read events or update states.");
                    safeCloseAllConnectionsAndGenerateLinkLost();
                    return;
                }
            }

            //awake children
            _children.ForEach(ch => ch.ParentStateUpdated(_dataHolder.State));

            // Readers refresh for bit 1 or bit 4. For example, status 0x12 has bits 1 and 4 set,
            // so it causes one reader update and no input or output update.
            if (_forceUpdateState || BitUtils.GetBit(statusByte, 1) || BitUtils.GetBit(statusByte, 4))
            {
                if (!updateReadersStates())
                {
                    Program.Log.Error("Failed to update readers states");
                    safeCloseAllConnectionsAndGenerateLinkLost();
                    return;
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 2))
            {
                if (!updateInputsStates())
                {
                    Program.Log.Error("Failed to update inputs states");
                    safeCloseAllConnectionsAndGenerateLinkLost();
                    return;
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 3))
            {
                if (!updateOutputsStates())
                {
                    Program.Log.Error("Failed to update outputs states");
                    safeCloseAllConnectionsAndGenerateLinkLost();
                    return;
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 5))
            {
                if (!updateZonesStates())
                {
                    Program.Log.Error("Failed to update zones states");
                    safeCloseAllConnectionsAndGenerateLinkLost();
                }
            }

            if (_forceUpdateState || BitUtils.GetBit(statusByte, 6))
            {
                if (!updateEvriDorsStates())
                {
                    Program.Log.Error("Failed to update KONE states");
                    safeCloseAllConnectionsAndGenerateLinkLost();
                }
            }

            // Reached only when the poll gets this far. An earlier return leaves the flag set, so
            // the next poll again forces a full refresh.
            _forceUpdateState = false;

            // The byte is cleared only when at least one bit was set, passing back the SEQ bytes
            // that were read with it.
            if (statusByte != 0)
            {
                if (!clearStatusByte(SEQ))
                {
                    Program.Log.Error("Failed to clear status byte");
                    safeCloseAllConnectionsAndGenerateLinkLost();
                }
            }
        }

        private String buildConnectionString()
        {
            Msg parameters = _dataHolder.Params.Value;

            String host;
            String port;
            if (parameters.GetParamAsBool("_use_ssh"))
            {
                host = "127.0.0.1"; //If SSH used we should connect to localhost. Else we should connect to configured ip.
                // When SSH is expected but no tunnel exists, this throws, and connectDb then
                // reports LINK_LOST instead of trying the direct address.
                if (_sshTunnel == null)
                {
                    throw new Exception("Initialization error! Reconnect...");
                }
                port = _sshTunnel.SshPorts.DbPort.ToString();
            }
            else
            {
                host = parameters.GetParam("_ip");
                port = parameters.GetParam("_db_port");
            }

            const String initialCatalog = "dbNAS";
            const String userName = "dbUser";
            const String password = "<db-password>";

            // Both timeouts go into the connection string as seconds, falling back to 15 and 30.
            int connTimeoutVal = _dataHolder.TryGetPositiveIntegerParam("_db_conn_timeout", 15);
            int cmdTimeoutVal = _dataHolder.TryGetPositiveIntegerParam("_db_command_timeout", 30);
            return string.Format("SERVER={0};PORT={1};DATABASE={2};UID={3};PASSWORD={4};Connection Timeout={5};default command timeout={6};SslMode=None;",
                host, port, initialCatalog, userName, password, connTimeoutVal, cmdTimeoutVal);
        }

        private Boolean clearStatusByte(Byte[] SEQ)
        {
            var packet = new ClearStatusBytePacket(ADDRESS, SEQ);
            Packet resultPacket = executeCommand(packet, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
            // Any reply packet counts as success; its content is not inspected.
            return resultPacket != null;
        }

        private Boolean readStatusByte(out byte statusByte, out Byte[] SEQ)
        {
            var packet = new ReadStatusBytePacket(ADDRESS);
            Packet resultPacket = executeCommand(packet, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
            // The reply's first byte is the status byte and the next two are the sequence bytes. A
            // missing reply or one shorter than 3 bytes is a failure, leaving statusByte at 0 and
            // SEQ null.
            if (resultPacket == null || resultPacket.Command.Length < 3)
            {
                statusByte = 0;
                SEQ = null;
                return false;
            }
            statusByte = resultPacket.Command[0];
            SEQ = new byte[] {resultPacket.Command[1], resultPacket.Command[2]};

            return true;
        }

        public void ExecuteCommands()
        {
            Msg command;
            // Drains every queued react in one call. A handler that throws is logged and answered
            // with a failed command result, and the loop continues with the next react.
            while (_dataHolder.Reacts.TryDequeue(out command))
            {
                if (command.Action == "INIT" || command.Action == "SET_PARAMS")
                {
                    // The force flag is set before handling, so the next poll refreshes all state
                    // groups even if the handler throws.
                    _forceUpdateState = true;
                }

                try
                {
                    // A source type not listed in this switch matches no case, and no result is
                    // sent for it.
                    switch (command.SourceType)
                    {
                        case "MELSANIA":
                            handleControllerReact(command);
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
                    }
                }
                catch (Exception exception)
                {
                    Program.Log.ErrorFormat("Failed to execute command. Msg: {0} Exception: {1}", command, exception);
                    _dataHolder.SendCommandResult(command, false, null, exception.Message);
                }
            }
        }

        public void ExecuteDelayedReacts()
        {
            DelayedReact react;
            // Handles at most one delayed react per call, always through the controller handler
            // whatever the react's source.
            if (_dataHolder.TryGetDelayedReact(out react))
            {
                try
                {
                    handleControllerReact(react.Command);
                }
                catch (Exception exception)
                {
                    Program.Log.ErrorFormat("Failed to execute delayed react. Msg: {0} Exception: {1}", react.Command, exception);
                    _dataHolder.SendCommandResult(react.Command, false, null, exception.Message);
                }
            }
        }

        public void SendStateToIntellect()
        {
            // The output holds the names of the set flags, plus UPDATING while an update runs,
            // plus the link state last. LINK_SET is dropped whenever any other name is present.
            // For example, Ac and Bat set with LINK_SET gives AC, BAT. With no flags set, only
            // LINK_SET remains.
            List<String> states = new List<string>();

            if (_state.Ac)
            {
                states.Add("AC");
            }
            if (_state.Bat)
            {
                states.Add("BAT");
            }
            if (_state.Dr)
            {
                states.Add("DR");
            }
            if (_state.Tmp)
            {
                states.Add("TMP");
            }
            if (_state.Dec)
            {
                states.Add("DEC_OFF");
            }
            if (_dataHolder.Updating)
            {
                states.Add("UPDATING");
            }
            states.Add(_dataHolder.State.ToString());

            List<String> realStates;
            if (states.Count == 1)
            {
                //only link state
                realStates = states;
            }
            else
            {
                realStates = new List<String>();
                //filter LINK_SET
                realStates = states.FindAll(v => v != LinkState.LINK_SET.ToString());
            }

            if (_dataHolder.Params.Value.GetParamAsBool("_use_ssh") && _sshTunnel != null)
            {
                // While a tunnel is up, a surviving LINK_SET is replaced by LINK_SET_SECURED.
                // Replace matches substrings, so only names that contain LINK_SET change.
                realStates = realStates.Select(s => s.Replace(LinkState.LINK_SET.ToString(), "LINK_SET_SECURED")).ToList();
            }


            StatesManager.Inst.UpdateState(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, realStates.ToArray());
        }

        private void sendTimeAndReadDescription()
        {
            System.Threading.Thread.Sleep(250); //some controllers cannot handle so frequent requests (when controller is powering up)

            // Each step reports its own failure; a failed time send does not skip the description
            // read.
            if (sendTime())
            {
                Program.Log.Info("sendTime success");
            }
            else
            {
                _dataHolder.SendErrorMessage(Resources.FailUpdateTime);
            }

            if (readDescriptionFromController())
            {
                Program.Log.Info("readDescriptionFromController success");
            }
            else
            {
                _dataHolder.SendErrorMessage(Resources.FailReadDescription);
            }
        }

        public void OnLinkStateChanged()
        {
            // On a new link, the time and description are sent before children and the site
            // manager are notified. For the manager, any state other than LINK_SET counts as a
            // disconnect.
            if (_dataHolder.State == LinkState.LINK_SET)
            {
                sendTimeAndReadDescription();
            }

            foreach (var ch in _children)
            {
                ch.ParentStateUpdated(_dataHolder.State);
            }

            var manager = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (manager != null)
            {
                if (_dataHolder.State == LinkState.LINK_SET)
                {
                    manager.OnControllerConnected();
                }
                else
                {
                    manager.OnControllerDisconnected();
                }
            }

            // Zone storage is told of every link state change, whatever the new state is.
            ZoneStorage.Instance.OnNewEvent(new ControllerLinkStateChangedEvent(_dataHolder.Params.Value.SourceId, _dataHolder.State));
        }

        public List<String> GetConnectionRelatedParameters()
        {
            return new List<String>()
            {
                "_ip",
                "_ip_port",
                "_db_port",
                "_disable_connection"
            };
        }

        public void UpdateDateTimeIfNeeded()
        {
            // For example, a last update 4.5 hours ago exceeds 4, so the time is sent. The
            // timestamp is reset even when the send fails, so after a failure the next try waits
            // another full interval.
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
                _lastUpdateTime = DateTime.Now;
            }
        }

        public void ReadDebugInfo()
        {
            //no debug information for SYVOLOR
        }
        #endregion

        #region Private methods
        private void safeCloseComChannel()
        {
            // Only ChannelException is caught and logged; the channel reference is kept
            // afterwards.
            try
            {
                _comChannel.Close();
                Program.Log.Info("Controller disconnected (TCP).");
            }
            catch (ChannelException exception)
            {
                Program.Log.ErrorFormat("Exception was thrown during safeCloseComChannel. Exception: {0}", exception.ToString());
            }
        }

        private void updateMelsaNiaState(MelsaNiaState newState)
        {
            // An equal value sends nothing, so repeated identical readings from the poll do not
            // reach SendStateToIntellect.
            if (_state == newState)
            {
                return;
            }

            _state = newState;
            SendStateToIntellect();
        }

        private bool readDescriptionFromController()
        {
            // Keys are the parameter names read from the devInfoConfig table; values are the local
            // parameter names they are stored under.
            Dictionary<String, String> desc = new Dictionary<string, string>
            {
                {"devName", "_devName"},
                {"devSN", "_devSN"},
                {"devFwVersion", "_devFwVersion"},
                {"devFwCompDate", "_devFwCompDate"},
                {"devAppVersion", "_devAppVersion"},
                {"devAppCompDate", "_devAppComDate"},
                {"devGateway", "_ip_gate"},
                {"devMask", "_ip_mask"},
                { "lastUpdateUniqueId", "_devLastUpdateId"}
            };

            try
            {
                // The IN list is built from the keys of desc, so adding an entry there also adds
                // it to the query.
                using (var command = _dbConnection.CreateCommand())
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    command.CommandText = string.Format("select paramName, paramValue, lastUpdate from {0} where paramName IN ('{1}')",
                        "devInfoConfig", string.Join("','", desc.Select(k => k.Key).ToList()));
                    using (var reader = command.ExecuteReader())
                    {
                        Dictionary<String, object> parameters = new Dictionary<string, object>();
                        while (reader.Read())
                        {
                            String name = reader["paramName"].ToString();
                            String value = reader["paramValue"].ToString();

                            if (name == "devFwCompDate" || name == "devAppCompDate")
                            {
                                parameters.Add(desc[name], convertCompilationDate(value));
                            }
                            else
                            {
                                parameters.Add(desc[name], value);

                                // Only the lastUpdateUniqueId row also contributes its lastUpdate
                                // column, stored as _devLastUpdateDate in a fixed text format.
                                if (name == "lastUpdateUniqueId")
                                {
                                    DateTime lastUpdate = (DateTime) reader["lastUpdate"];
                                    parameters.Add("_devLastUpdateDate", lastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
                                }
                            }
                        }

                        object fwVersion;
                        if (parameters.TryGetValue("_devFwVersion", out fwVersion))
                        {
                            // The device name is overwritten based on the first character of the
                            // firmware version: 1 and 2 each select a fixed name, and anything
                            // else gives UNKNOWN. An empty version makes Substring throw, and the
                            // catch below treats that as a failed read.
                            String devNameBasedOnFW = fwVersion.ToString().Substring(0, 1);
                            if (devNameBasedOnFW == "1")
                            {
                                parameters["_devName"] = "MelsaNia"; // SYVOLOR NZR NZE EE64
                            }
                            else if (devNameBasedOnFW == "2")
                            {
                                parameters["_devName"] = "Cyrovex EWE4"; // EWE4
                            }
                            else
                            {
                                parameters["_devName"] = "UNKNOWN";
                            }
                        }

                        // All read parameters are passed to UpdateParams together as soon as any
                        // one differs from the stored value; if every value matches, nothing is
                        // sent.
                        foreach (var parameter in parameters)
                        {
                            if (_dataHolder.Params.Value.GetParam(parameter.Key) != parameter.Value.ToString())
                            {
                                UpdateParams(parameters);
                                return true;
                            }
                        }

                        Program.Log.Debug("No need to update description of controller.");
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                Program.Log.ErrorFormat("Failed to read description. Exception was thrown. {0}", exception);
            }
            // Reached only after an exception; every successful path returns true above.
            return false;
        }

        private String convertCompilationDate(String val)
        {
            DateTime dateTime;
            const String format = "MMM d yyyy HH:mm:ss";

            // Double spaces are collapsed first, so a day number padded with an extra space still
            // matches the single-space pattern with the single-d day field. The result is
            // rewritten in the same sortable format used for _devLastUpdateDate.
            if (DateTime.TryParseExact(
                val.Replace("  ", " "),
                format,
                CultureInfo.CreateSpecificCulture("en-US"),
                DateTimeStyles.None,
                out dateTime))
            {
                return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }

            Program.Log.WarnFormat("Failed to convert compilation date. Val: {0}", val);
            // Text that cannot be parsed is returned unchanged, so the raw value is stored as the
            // parameter.
            return val;
        }

        private bool updateOutputsStates()
        {
            ReadOutputsStatus packet = new ReadOutputsStatus(ADDRESS);
            Packet resultPacket = executeCommand(packet, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
            // The reply must be exactly 4 bytes long; any other length fails the whole poll step.
            if (resultPacket == null || resultPacket.Command.Length != 4)
            {
                Program.Log.Error("Failed to update state of outputs");
                return false;
            }

            // update ds and ec states
            if (resultPacket.Command[3] == 1)
            {
                // Byte 3 equal to 1 sets the DEC flag, which SendStateToIntellect reports as
                // DEC_OFF; any other value clears it.
                updateDecState(true);
            }
            else
            {
                updateDecState(false);
            }

            var outputs = findAllOutputs();
            // The DEC flag is updated even when no outputs are configured.
            if (outputs.Count() == 0)
            {
                return true;
            }

            // Bytes 1 and 2 form a 16-bit mask with byte 1 high, and output N reads bit N-1. For
            // example, bytes 0x01 and 0x05 give 0x0105, so outputs 1, 3 and 9 are on.
            Int32 value = ((resultPacket.Command[1] << 8) + resultPacket.Command[2]);

            foreach (var child in outputs)
            {
                // Outputs with no number are skipped and keep their previous state.
                if (child.Number != null)
                {
                    Boolean state = ((value >> (child.Number.Value - 1)) & 1) == 1;
                    ((Output)child).UpdateState(state);
                }
            }

            return true;
        }

        private bool updateInputsStates()
        {
            GetInputStatesPacket packet = new GetInputStatesPacket(ADDRESS);
            Packet resultPacket = executeCommand(packet, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
            if (resultPacket == null)
            {
                Program.Log.Error("Failed to update states of inputs.");
                return false;
            }

            // Three reply bytes form a 24-bit mask with byte 0 highest. A cleared bit gives state
            // true. For example, bytes 0x00, 0x00, 0x01 set bit 0, so input 1 is false and every
            // other input is true.
            Int32 value = resultPacket.Command[2] + (resultPacket.Command[1] << 8) + (resultPacket.Command[0] << 16);

            foreach (var child in findAllInputs())
            {
                var state = (value & 1 << (child.Number - 1)) == 0;
                ((Input)child).UpdateState(state);

                Boolean? blocked = ((Input)child).Blocked;
                // Inputs 21 to 24 also drive the controller's BAT, AC, TMP and DR flags, but only
                // when they are not blocked and their _mode is between 107 and 112.
                if ((child.Number >= 21) && (child.Number <= 24))
                {
                    if (!blocked.HasValue || !blocked.Value)
                    {
                        Int32 mode = child.Parameters.GetParamAsInt32("_mode");
                        if (mode >= 107 && mode <= 112)
                        {
                            // Only the flag matching this input's number changes, and
                            // updateMelsaNiaState reports it only if the result differs from
                            // _state.
                            var state1 = _state;
                            switch (child.Number)
                            {
                                case 21:
                                    state1.Bat = state;
                                    break;
                                case 22:
                                    state1.Ac = state;
                                    break;
                                case 23:
                                    state1.Tmp = state;
                                    break;
                                case 24:
                                    state1.Dr = state;
                                    break;
                            }
                            updateMelsaNiaState(state1);
                        }
                    }
                }

                // For inputs configured as blocked, the blocked flag is re-read from the
                // sensorsNas row whose id is the input number. UpdateBlocked receives true when
                // konfWej is 0.
                if (child.Parameters.GetParamAsInt32("_blocked") == 1 && ((Input)child).NeedToUpdateBlocked)
                {
                    MySqlCommand cmd = _dbConnection.CreateCommand();
                    // ReSharper disable once AssignNullToNotNullAttribute
                    cmd.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}=@id", "konfWej", "sensorsNas", "id");
                    cmd.Parameters.AddWithValue("@id", ((Input)child).Number);
                    try
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            reader.Read();
                            ((Input)child).UpdateBlocked(int.Parse(reader[0].ToString()) == 0);
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failed query is logged at info level only, and the loop moves on to
                        // the next input.
                        Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", cmd.CommandText, exception.ToString());
                    }
                }

                // UpdateState is called with the current link state and Updating flag once for
                // each input in the loop.
                _dataHolder.UpdateState(_dataHolder.State, _dataHolder.Updating);
            }

            // update inputs with bad config
            foreach (var child in findInputsWithBadConfig())
            {
                // Inputs with bad configuration are set to UNKNOWN after the normal pass over
                // configured inputs.
                child.UpdateState(LinkState.UNKNOWN);
            }
            return true;
        }

        private void updateDecState(bool newDecState)
        {
            // Changes only the DEC flag, leaving the other flags as they were; updateMelsaNiaState
            // then reports only if the value changed.
            var state = _state;
            state.Dec = newDecState;
            updateMelsaNiaState(state);
        }
        #endregion
    }
}
