/*
 * Drives one access controller over an optional SSH tunnel, a MySQL connection and a TCP packet
 * channel. StartCommunication opens these in order: SSH, then the database, then TCP. Each failing
 * step closes what was opened before it and reports LINK_LOST through the data holder. Once
 * linked, ReadEventsAndUpdateStates polls a status byte whose bits choose which groups to refresh
 * (events, readers, inputs, outputs, zones, KONE), then clears that byte using the sequence bytes
 * from the same read. ExecuteCommands and ExecuteDelayedReacts dispatch queued reacts by source
 * type, while the shared _state and _forceUpdateState fields carry controller flags and a
 * full-refresh request between these calls.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using DRAREREX.Misc;
    using MySql.Data.MySqlClient;
    using NDR_Zalsarel.DB_ControllersData;
    using MelsaNia.MelsaNiaRun.Channel;
    using MelsaNia.MelsaNiaRun.Dependency;
    using MelsaNia.MelsaNiaRun.Objects;
    using MelsaNia.MelsaNiaRun.Objects.IAS;
    using MelsaNia.MelsaNiaRun.Objects.Version38.Packets;
    using MelsaNia.MelsaNiaRun.Packets;
    using MelsaNia.MelsaNiaRun.Properties;
    using JaldeRen;

    public partial class MelsaNiaController : IVersionSpecific
    {
        private const int READ_EVENT_COUNT = 50;
        /// <summary>
        /// Bus address given to every packet built in this file, such as the status-byte, output
        /// and input reads.
        /// </summary>
        private const int ADDRESS = 1;
        private const int READ_EVENTS_TIMEOUT_SEC = 2;
        private const int TCP_DEFAULT_TIMEOUT = 2000;
        /// <summary>
        /// Attempt count passed to executeCommand for each status, output and input packet sent
        /// here.
        /// </summary>
        private const int MAX_NUMBER_OF_ATTEMTS = 3;
        private const int RESTART_CONTROLLER_TIMEOUT = 60;
        private const int MAX_READER_ADDR = 12;
        private const int MIN_VIRTUAL_READER_NUMBER = 1000;
        private const int MAX_VIRTUAL_READER_NUMBER = 1063;
        /// <summary>
        /// Hours that must pass since _lastUpdateTime before UpdateDateTimeIfNeeded sends the time
        /// again.
        /// </summary>
        private const int TIME_UPDATE_INTERVAL_IN_HOURS = 4;
        private const int BUSY_LIMIT = 4;
        private const int ALWAYS_NUMBER = 0xfffe;
        private const int NEVER_NUMBER = 0xffff;
        private const int APPLY_TIMEOUT = 3000;

        private readonly BaseChildFactory _childFactory = new BaseChildFactory();

        /// <summary>
        /// Maps reader action names to the numeric codes the controller uses for them.
        /// </summary>
        private readonly Dictionary<string, int> READER_REACT_TO_CODE = new Dictionary<string, int>
                                                                          {
                                                                              { "OPEN_FOR_TIME", 160 },
                                                                              { "OPEN", 176 },
                                                                              { "CLOSE", 192 },
                                                                              { "LOCK", 208 },
                                                                              { "UNLOCK", 210 }
                                                                          };

        /// <summary>
        /// Maps access event codes to localized descriptions taken from the resource strings.
        /// </summary>
        private readonly Dictionary<int, string> _accessInEventCodeToDescr =
            new Dictionary<int, string>
                {
                    { 1, Resources.AccessInEventCode1 },
                    { 2, Resources.AccessInEventCode2 },
                    { 5, Resources.AccessInEventCode5 },
                    { 6, Resources.AccessInEventCode6 },
                    { 11, Resources.AccessInEventCode11 },
                    { 12, Resources.AccessInEventCode12 },
                    { 9, Resources.AccessInEventCode9 },
                    { 10, Resources.AccessInEventCode10 },
                    { 254, Resources.AccessInEventCode254 }
                };

        private readonly List<AccessRequestStruct> _secondFactorWaitingList =
            new List<AccessRequestStruct>();

        private readonly List<AccessRequestStruct> _accessRequestList =
            new List<AccessRequestStruct>();

        private SshTunnel _sshTunnel;
        private MelsaNia.MelsaNiaRun.Channel.BaseChannel _comChannel;
        private MySqlConnection _dbConnection;
        private List<BaseChild> _children = new List<BaseChild>();
        private DateTime _lastUpdateTime = DateTime.Now;
        private DateTime _lastForcedEventUpdateTimeToKeepDbConnection = DateTime.Now;
        /// <summary>
        /// Starts true, so the first poll reads events even if bit 0 of the status byte is clear.
        /// </summary>
        private bool _hasEventsToRead = true;

        /// <summary>
        /// Controller-wide flags (AC, BAT, TMP, DR, DEC). Written only through updateMelsaNiaState,
        /// which pushes the flags to Intellect only when they change.
        /// </summary>
        private MelsaNiaState _state;
        private readonly MelsaNiaControllerDataHolder _dataHolder;
        private readonly MessageSenderWrapper _eventSender;

        /// <summary>
        /// Set by ExecuteCommands on INIT or SET_PARAMS. It makes the next
        /// ReadEventsAndUpdateStates refresh every group whatever the status bits say, and that
        /// method clears it once the group updates have run.
        /// </summary>
        private bool _forceUpdateState;
        private IControllersDataQuery _controllersDataQuery;

        private ConcurrentDictionary<string, string> _readerAndUserActionToParam2 =
            new ConcurrentDictionary<string, string>();

        private readonly Dictionary<int, string> _specialInputNumber2Name = new Dictionary<int, string>
        {
            { 1, "BAT" },
            { 2, "AC" },
            { 3, "TMP" },
            { 4, "DR" }
        };

        private Random _random = new Random();
        /// <summary>
        /// Stores the shared data holder, event sender and data query. No connection is opened
        /// here; StartCommunication does that.
        /// </summary>
        internal MelsaNiaController(
            MelsaNiaControllerDataHolder dataHolder,
            MessageSenderWrapper eventSender,
            IControllersDataQuery controllersDataQuery)
        {
            this._dataHolder = dataHolder;
            this._eventSender = eventSender;
            this._controllersDataQuery = controllersDataQuery;
            this.DoorWasCracked = false;
        }

        /// <summary>
        /// Reads straight from the TCP channel, so connectTcp must have created _comChannel first;
        /// before that the field is null.
        /// </summary>
        public bool Connected
        {
            get
            {
                return this._comChannel.Connected;
            }
        }

        public bool? ChangeOnlineMode { get; set; }

        internal bool DoorWasCracked { get; private set; }

        /// <summary>
        /// Opens SSH (if configured), then the database, then TCP. Each connect method reports its
        /// own failure and cleans up, so this method just stops at the first failure. The final
        /// UpdateState adds the secured-connection text only when the SSH step returned true.
        /// </summary>
        public void StartCommunication()
        {
            // A link that is already set is left alone, so repeated calls do not reopen the
            // connections.
            if (this._dataHolder.State == LinkState.LINK_SET)
            {
                return;
            }

            Program.Log.Info("Starting communication...");

            var needToUseSsh = this.connectSshIfNeeded();
            // Only false stops here. Null means SSH is not required, and the chain continues with
            // a direct connection.
            if (needToUseSsh == false)
            {
                return;
            }

            if (this.connectDb() == false)
            {
                return;
            }

            if (this.connectTcp() == false)
            {
                return;
            }

            Program.Log.Info("Connection established successfully.");

            this._dataHolder.UpdateState(
                LinkState.LINK_SET,
                this._dataHolder.Updating,
                needToUseSsh == true ? Resources.ConnectionSecured : null);
        }

        /// <summary>
        /// Returns a three-valued result: true when a tunnel was started, false when starting it
        /// failed (state set to LINK_LOST), and null when _use_ssh is off. Callers must keep the
        /// null case apart from false.
        /// </summary>
        public bool? connectSshIfNeeded()
        {
            // Any tunnel left from an earlier connection is stopped first, so a reconnect always
            // builds a fresh one.
            this.safeCloseSSHTunnel();

            // SSH parameters
            var useSsh = this._dataHolder.Params.Value.GetParamAsBool("_use_ssh");
            var privateKeyRsa = this._dataHolder.Params.Value.GetParam("_ssh_private_key");
            // The private key may be stored either as Base64 or as plain text. It is decoded only
            // when it parses as Base64.
            if (Base64.IsBase64(privateKeyRsa))
            {
                privateKeyRsa = Base64.DecodeFrom64(privateKeyRsa);
            }

            if (useSsh == true)
            {
                Program.Log.Debug("Creating SSH tunnel...");
                // The tunnel targets the controller IP and forwards both the TCP port and the
                // database port. connectTcp and buildConnectionString later read the local ends
                // from SshPorts.
                this._sshTunnel = new SshTunnel(
                    this._dataHolder.Params.Value.GetParam("_ip"),
                    "NDRintll",
                    this._dataHolder.Params.Value.GetParamAsInt32("_ip_port"),
                    this._dataHolder.Params.Value.GetParamAsInt32("_db_port"),
                    80,
                    privateKeyRsa);
                string err;
                if (this._sshTunnel.Start(out err) == false)
                {
                    Program.Log.FatalFormat("Failed to create SSH channel: {0}", err);

                    this._sshTunnel = null;

                    this._dataHolder.UpdateState(
                        LinkState.LINK_LOST,
                        this._dataHolder.Updating,
                        string.Format(Resources.FaildSSHConnection, err));

                    // Before returning false it sleeps for the _tcp_timeout parameter, 2 by
                    // default, and Thread.Sleep takes that value as milliseconds.
                    Thread.Sleep(this._dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 2));
                    return false;
                }

                Program.Log.Debug("SSH tunnel established successfully.");
                return true;
            }

            Program.Log.Debug("SSH tunnel not required.");
            return null;
        }


        /// <summary>
        /// Opens the MySQL connection from buildConnectionString. Any exception, including the one
        /// buildConnectionString throws when the tunnel is missing, is caught. The method then logs
        /// it, stops the SSH tunnel, sets LINK_LOST with the exception message, and returns false.
        /// </summary>
        public bool connectDb()
        {
            try
            {
                this._dbConnection = new MySqlConnection(this.buildConnectionString());
                Program.Log.Debug("DbChannel Connecting...");
                this._dbConnection.Open();
                Program.Log.Debug("DbChannel Connected.");
            }
            catch (Exception e)
            {
                Program.Log.FatalFormat("Failed to connect to database. Exception: {0}", e.ToString());

                //When handling errors, you can use the exception number
                //to determine what sort of error has occured.  In this
                //example, we handle two very common errors, access denied
                //and unknown database:
                var exception = e as MySqlException;
                // Only a MySqlException carries a server error number; other exception types skip
                // this extra log line.
                if (exception != null)
                {
                    switch (exception.Number)
                    {
                        //0:  Cannot connect to server.
                        case 0:
                            Program.Log.Fatal("Cannot connect to server");
                            break;
                        //1045: Invalid user name and/or password.
                        case 1045:
                            Program.Log.Fatal("Invalid username/password");
                            break;
                    }
                }

                // The tunnel is stopped here because TCP will not be opened after a failed
                // database step.
                this.safeCloseSSHTunnel();

                this._dataHolder.UpdateState(
                    LinkState.LINK_LOST,
                    this._dataHolder.Updating,
                    string.Format("{0}. {1}: {2}", Resources.FailToConnectToDatabase, Resources.Reason, e.Message));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the TCP packet channel to the controller. With SSH on, it connects to the tunnel's
        /// local TCP port on the loopback address instead of the controller IP. Only
        /// ChannelException is handled: it closes the database connection and the tunnel, sets
        /// LINK_LOST and returns false. Exceptions of other types propagate to the caller.
        /// </summary>
        public bool connectTcp()
        {
            const string Localhost = "127.0.0.1";
            bool useSsh = this._dataHolder.Params.Value.GetParamAsBool("_use_ssh");

            try
            {
                this._comChannel = new TcpChannel();
                var localMsg = this._dataHolder.Params;
                if (localMsg == null || localMsg.Value == null)
                {
                    return false;
                }

                var ip = localMsg.Value.GetParam("_ip");
                var ipPort = localMsg.Value.GetParamAsInt32("_ip_port");

                // With SSH on, _sshTunnel must be non-null here. StartCommunication ensures this
                // by stopping on a false result from connectSshIfNeeded.
                if (useSsh == true)
                {
                    ip = Localhost;
                    ipPort = this._sshTunnel.SshPorts.TcpPort;
                }

                this._comChannel.Settings = new TcpChannel.TcpSettings { Ip = ip, Port = ipPort };

                // The open timeout comes from _tcp_timeout, with 5 as the fallback when the
                // parameter is missing or not positive.
                this._comChannel.Open(this._dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 5));
            }
            catch (ChannelException e)
            {
                // The database connection was opened before TCP in StartCommunication, so it is
                // closed here to leave no half-open link.
                if (this._dbConnection != null)
                {
                    this._dbConnection.Close();
                }

                this.safeCloseSSHTunnel();

                Program.Log.FatalFormat("Failed to open TCP communication port. Exception was thrown. {0}", e);

                this._dataHolder.UpdateState(
                    LinkState.LINK_LOST,
                    this._dataHolder.Updating,
                    string.Format("{0}. {1}: {2}", Resources.FailToConnectTcp, Resources.Reason, e.Message));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops the tunnel and nulls the field, so calling it twice or with no tunnel does
        /// nothing.
        /// </summary>
        private void safeCloseSSHTunnel()
        {
            if (this._sshTunnel != null)
            {
                this._sshTunnel.Stop();
                this._sshTunnel = null;
            }
        }

        /// <summary>
        /// Acts only while the link is set or updating; in any other state the connections are
        /// already considered down.
        /// </summary>
        public void StopCommunication()
        {
            if (this._dataHolder.State == LinkState.LINK_SET || this._dataHolder.State == LinkState.UPDATING)
            {
                this.safeCloseAllConnectionsAndGenerateLinkLost();
            }
        }

        /// <summary>
        /// One polling cycle. The controller's status byte says which groups changed: bit 0 events,
        /// bits 1 and 4 readers, bit 2 inputs, bit 3 outputs, bit 5 zones, bit 6 KONE. For example,
        /// 0x0C refreshes inputs and outputs only. A failed status read, event read, or
        /// reader/input/output update drops the link and ends the cycle.
        /// </summary>
        public void ReadEventsAndUpdateStates()
        {
            byte statusByte;
            byte[] SEQ;
            // The SEQ bytes from this read are kept for clearStatusByte at the end of the cycle.
            if (this.readStatusByte(out statusByte, out SEQ) == false)
            {
                Program.Log.Error("Failed to read status byte");
                this.safeCloseAllConnectionsAndGenerateLinkLost();
                return;
            }

            // Read events
            if (statusByte.GetBit(0) || this._hasEventsToRead || (DateTime.Now - this._lastForcedEventUpdateTimeToKeepDbConnection).TotalMinutes > 10)
            {
                // Events are read when bit 0 is set, when _hasEventsToRead is true, or when more
                // than 10 minutes have passed since _lastForcedEventUpdateTimeToKeepDbConnection.
                if (this.readEvents() == false)
                {
                    Program.Log.Error("Failed to read events or update states.");
                    this.safeCloseAllConnectionsAndGenerateLinkLost();
                    return;
                }
            }

            // Children get the current link state on every cycle, not only when it changes.
            this._children.ForEach(ch => ch.ParentStateUpdated(this._dataHolder.State));

            // Reader states
            if (this._forceUpdateState || statusByte.GetBit(1) || statusByte.GetBit(4))
            {
                // _forceUpdateState bypasses the status bits, so after INIT or SET_PARAMS every
                // group below is read once.
                if (this.updateReadersStates() == false)
                {
                    Program.Log.Error("Failed to update readers states");
                    this.safeCloseAllConnectionsAndGenerateLinkLost();
                    return;
                }
            }

            // Inputs states
            if (this._forceUpdateState || statusByte.GetBit(2))
            {
                if (this.updateInputsStates() == false)
                {
                    Program.Log.Error("Failed to update inputs states");
                    this.safeCloseAllConnectionsAndGenerateLinkLost();
                    return;
                }
            }

            // Outputs states
            if (this._forceUpdateState || statusByte.GetBit(3))
            {
                if (this.updateOutputsStates() == false)
                {
                    Program.Log.Error("Failed to update outputs states");
                    this.safeCloseAllConnectionsAndGenerateLinkLost();
                    return;
                }
            }

            // Zones
            if (this._forceUpdateState || statusByte.GetBit(5))
            {
                if (this.updateZonesStates() == false)
                {
                    Program.Log.Error("Failed to update zones states");
                    this.safeCloseAllConnectionsAndGenerateLinkLost();
                }
            }

            // KONE states
            if (this._forceUpdateState || statusByte.GetBit(6))
            {
                if (this.updateEvriDorsStates() == false)
                {
                    Program.Log.Error("Failed to update KONE states");
                    this.safeCloseAllConnectionsAndGenerateLinkLost();
                }
            }

            // Cleared only after all group updates have run, so a forced refresh covers every
            // group in the same cycle.
            this._forceUpdateState = false;

            // A zero status byte means nothing is pending, so no clear packet is sent.
            if (statusByte != 0)
            {
                if (this.clearStatusByte(SEQ) == false)
                {
                    Program.Log.Error("Failed to clear status byte");
                    this.safeCloseAllConnectionsAndGenerateLinkLost();
                }
            }
        }

        /// <summary>
        /// Builds the MySQL connection string. With SSH it points at the loopback address and the
        /// tunnel's local database port with SslMode None. Without SSH it uses the _ip and _db_port
        /// parameters with SslMode Preferred. Connection and command timeouts come from parameters,
        /// with fallbacks of 15 and 30.
        /// </summary>
        private string buildConnectionString()
        {
            var controllerParams = this._dataHolder.Params.Value;
            string ip;
            string port;
            string sslMode;
            if (controllerParams.GetParamAsBool("_use_ssh"))
            {
                ip = "127.0.0.1";
                sslMode = "None";

                // If controller data wasn't retrieved yet (e.g. is empty)
                // it will be here at the moment of reconnecting to controller.
                if (this._sshTunnel == null)
                {
                    // This exception is caught in connectDb, which turns it into a LINK_LOST state
                    // with this message.
                    throw new Exception("Initialization error! Reconnect...");
                }

                port = this._sshTunnel.SshPorts.DbPort.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                ip = controllerParams.GetParam("_ip");
                port = controllerParams.GetParam("_db_port");
                sslMode = "Preferred";
            }

            const string Database = "dbNAS";
            const string User = "dbUser";
            const string Password = "<DB_PASSWORD>";

            var connTimeout = this._dataHolder.TryGetPositiveIntegerParam("_db_conn_timeout", 15);
            var comTimeout = this._dataHolder.TryGetPositiveIntegerParam("_db_command_timeout", 30);

            return string.Format(
                "SERVER={0};PORT={1};DATABASE={2};UID={3};PASSWORD={4};Connection Timeout={5};default command timeout={6};SslMode={7};",
                ip,
                port,
                Database,
                User,
                Password,
                connTimeout,
                comTimeout,
                sslMode);
        }

        /// <summary>
        /// Sends back the SEQ bytes from the last readStatusByte and reports success as a non-null
        /// answer.
        /// </summary>
        private bool clearStatusByte(byte[] SEQ)
        {
            var cmd = new ClearStatusBytePacket(ADDRESS, SEQ);
            return this.executeCommand(cmd, MAX_NUMBER_OF_ATTEMTS, this._dataHolder.IsAllLogLevel) != null;
        }

        /// <summary>
        /// Expects at least three answer bytes: byte 0 is the status byte, and bytes 1 and 2 form
        /// the two-byte SEQ. A missing or shorter answer sets both outputs to empty values and
        /// returns false.
        /// </summary>
        private bool readStatusByte(out byte statusByte, out byte[] SEQ)
        {
            var cmd = new ReadStatusBytePacket(ADDRESS);
            var answer = this.executeCommand(cmd, MAX_NUMBER_OF_ATTEMTS, this._dataHolder.IsAllLogLevel);
            if (answer == null || answer.Command.Length < 3)
            {
                statusByte = 0;
                SEQ = null;
                return false;
            }

            // Save SEQ it should be send to controller when status bytes clearing is needed
            statusByte = answer.Command[0];
            SEQ = new[] { answer.Command[1], answer.Command[2] };
            return true;
        }

        /// <summary>
        /// Drains the whole react queue on each call. Each message is routed by SourceType; a
        /// source type with no case is dropped without a reply. An exception in one handler is
        /// logged and reported as a failed command result, and the loop goes on with the next
        /// message.
        /// </summary>
        public void ExecuteCommands()
        {
            Msg msg;
            while (this._dataHolder.Reacts.TryDequeue(out msg))
            {
                // INIT and SET_PARAMS can change configuration, so the next poll re-reads all
                // states even if the status bits are clear.
                if (msg.Action == "INIT" || msg.Action == "SET_PARAMS")
                {
                    this._forceUpdateState = true;
                }

                try
                {
                    switch (msg.SourceType)
                    {
                        case "MELSANIA":
                            this.handleControllerReact(msg);
                            break;
                        case "MELSANIA_READER":
                            this.handleReaderReact(msg);
                            break;
                        case "MELSANIA_INPUT":
                            this.handleInputReact(msg);
                            break;
                        case "MELSANIA_IO16":
                            this.handleIoxWindaReact(msg);
                            break;
                        case "MELSANIA_VIRTUAL_READER":
                            this.handleVirtualReaderReact(msg);
                            break;
                        case "MELSANIA_OUTPUT":
                            this.handleOutputReact(msg);
                            break;
                        case "MELSANIA_ZONE":
                            this.handleZoneReact(msg);
                            break;
                        case "MELSANIA_KONE_GROUP":
                            this.handleKoneGroupReact(msg);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Program.Log.ErrorFormat("Failed to execute command. Msg: {0} Exception: {1}", msg, e);
                    this._dataHolder.SendCommandResult(msg, false, null, e.Message);
                }
            }
        }

        /// <summary>
        /// Handles at most one delayed react per call, always through the controller-level handler.
        /// A failure is reported back as a failed command result for that react's message.
        /// </summary>
        public void ExecuteDelayedReacts()
        {
            DelayedReact react;
            if (this._dataHolder.TryGetDelayedReact(out react))
            {
                try
                {
                    this.handleControllerReact(react.Command);
                }
                catch (Exception e)
                {
                    Program.Log.ErrorFormat("Failed to execute delayed react. Msg: {0} Exception: {1}", react.Command, e);
                    this._dataHolder.SendCommandResult(react.Command, false, null, e.Message);
                }
            }
        }

        /// <summary>
        /// Publishes the controller's state keys to the state manager. Each set flag adds a key
        /// (AC, BAT, DR, TMP, DEC_OFF, UPDATING), then the link state is appended.
        /// </summary>
        public void SendStateToIntellect()
        {
            var stateKeys = new List<string>();
            if (this._state.Ac)
            {
                stateKeys.Add("AC");
            }

            if (this._state.Bat)
            {
                stateKeys.Add("BAT");
            }

            if (this._state.Dr)
            {
                stateKeys.Add("DR");
            }

            if (this._state.Tmp)
            {
                stateKeys.Add("TMP");
            }

            if (this._state.Dec)
            {
                stateKeys.Add("DEC_OFF");
            }

            if (this._dataHolder.Updating)
            {
                stateKeys.Add("UPDATING");
            }

            stateKeys.Add(this._dataHolder.State.ToString());

            // The link-set key is kept only when it is the sole key. For example, AC plus LINK_SET
            // gives just AC, while no flags gives just LINK_SET.
            var goodStates = (stateKeys.Count == 1) 
                ? stateKeys
                : stateKeys.FindAll(v => v != ReaderState.LINK_SET.ToString());

            // With SSH on and a tunnel present, any remaining link-set key is published as
            // LINK_SET_SECURED instead.
            if (this._dataHolder.Params.Value.GetParamAsBool("_use_ssh") && this._sshTunnel != null)
            {
                goodStates = goodStates.Select(s => s.Replace(ReaderState.LINK_SET.ToString(), "LINK_SET_SECURED")).ToList();
            }

            StatesManager.Inst.UpdateState(this._dataHolder.Params.Value.SourceType, this._dataHolder.Params.Value.SourceId, goodStates.ToArray());
        }

        /// <summary>
        /// Runs after the link is set: it sends the time, then reads the description. A failure of
        /// either step sends an error message to the data holder but does not stop the other step.
        /// </summary>
        private void sendTimeAndReadDescription()
        {
            Thread.Sleep(250);

            // Set time to controller
            if (this.sendTime() == true)
            {
                Program.Log.InfoFormat("sendTime success");
            }
            else
            {
                this._dataHolder.SendErrorMessage(Resources.FailUpdateTime);
            }

            if (this.readDescriptionFromController() == true)
            {
                Program.Log.InfoFormat("readDescriptionFromController success");
            }
            else
            {
                this._dataHolder.SendErrorMessage(Resources.FailReadDescription);
            }
        }

        /// <summary>
        /// Called after the link state changes. On LINK_SET it first syncs the time and device
        /// description, then tells children, the site manager for this controller, if one exists,
        /// and zone storage about the new state.
        /// </summary>
        public void OnLinkStateChanged()
        {
            if (this._dataHolder.State == LinkState.LINK_SET)
            {
                this.sendTimeAndReadDescription();
            }

            foreach (var child in this._children)
            {
                child.ParentStateUpdated(this._dataHolder.State);
            }

            var site = ListOfSiteManagers.Instance.FindByControllerId(this._dataHolder.Params.Value);
            if (site != null)
            {
                if (this._dataHolder.State == LinkState.LINK_SET)
                {
                    site.OnControllerConnected();
                }
                else
                {
                    site.OnControllerDisconnected();
                }
            }

            ZoneStorage.Instance.OnNewEvent(new ControllerLinkStateChangedEvent(
                this._dataHolder.Params.Value.SourceId, this._dataHolder.State));
        }

        /// <summary>
        /// Lists the parameters whose change affects the connection itself.
        /// </summary>
        public List<string> GetConnectionRelatedParameters()
        {
            return new List<string> { "_ip", "_ip_port", "_db_port", "_disable_connection" };
        }

        /// <summary>
        /// Re-sends the time once more than four hours have passed since _lastUpdateTime.
        /// </summary>
        public void UpdateDateTimeIfNeeded()
        {
            if ((DateTime.Now - this._lastUpdateTime).TotalHours > TIME_UPDATE_INTERVAL_IN_HOURS)
            {
                if (this.sendTime() == true)
                {
                    Program.Log.Info("Time updated in silent mode");
                }
                else
                {
                    Program.Log.Warn("Failed to update time in silent mode.");
                }

                // The timestamp is reset even when sendTime fails, so the next attempt waits
                // another full interval instead of retrying every call.
                this._lastUpdateTime = DateTime.Now;
            }
        }

        public void ReadDebugInfo()
        {
        }

        /// <summary>
        /// Only ChannelException is caught and logged here; other exception types from Close
        /// propagate.
        /// </summary>
        private void safeCloseComChannel()
        {
            try
            {
                this._comChannel.Close();
                Program.Log.Info("Controller disconnected (TCP).");
            }
            catch (ChannelException e)
            {
                Program.Log.ErrorFormat("Exception was thrown during safeCloseComChannel. Exception: {0}", e.ToString());
            }
        }

        /// <summary>
        /// The only place _state is assigned in this code. Pushing through it keeps Intellect in
        /// step with _state.
        /// </summary>
        private void updateMelsaNiaState(MelsaNiaState newState)
        {
            // Sending to Intellect is skipped when the state is unchanged. This relies on equality
            // of MelsaNiaState.
            if (this._state == newState)
            {
                return;
            }

            this._state = newState;
            this.SendStateToIntellect();
        }

        /// <summary>
        /// Reads device information rows from the controller's devInfoConfig table and maps each
        /// paramName to a local parameter name. Compilation dates are reformatted,
        /// _devLastUpdateDate is added from the lastUpdate column, and _devName is derived from the
        /// firmware version. Returns true whether or not anything changed, and false only when an
        /// exception was caught.
        /// </summary>
        private bool readDescriptionFromController()
        {
            // Keys are the controller's paramName values and values are the local parameter names.
            // The same keys build the IN list of the query, so every row returned has a mapping.
            var paramNameToNameToDb = new Dictionary<string, string>
                                          {
                                              { "devName", "_devName"}, // calculated
                                              { "devSN", "_devSN" },
                                              { "devFwVersion", "_devFwVersion" },
                                              { "devFwCompDate", "_devFwCompDate" },
                                              { "devAppVersion", "_devAppVersion" },
                                              { "devAppCompDate", "_devAppComDate" },
                                              { "devGateway", "_ip_gate" },
                                              { "devMask", "_ip_mask" },
                                              { "lastUpdateUniqueId", "_devLastUpdateId" },
                                          };

            try
            {
                using (var command = this._dbConnection.CreateCommand())
                {
                    // The IN list is built by joining the keys with quotes, for example IN
                    // ('devName','devSN',...).
                    command.CommandText = string.Format(
                        "select paramName, paramValue, lastUpdate from {0} where paramName IN ('{1}')",
                        "devInfoConfig",
                        string.Join("','", paramNameToNameToDb.Select(k => k.Key).ToList()));

                    using (MySqlDataReader dataReader = command.ExecuteReader())
                    {
                        var dicToUpdate = new Dictionary<string, object>();
                        while (dataReader.Read())
                        {
                            var param = dataReader["paramName"].ToString();
                            var newValue = dataReader["paramValue"].ToString();

                            // Compilation dates are stored converted, and these rows skip the
                            // lastUpdate handling below.
                            if (param == "devFwCompDate" || param == "devAppCompDate")
                            {
                                dicToUpdate.Add(paramNameToNameToDb[param], this.convertCompilationDate(newValue));
                                continue;
                            }

                            dicToUpdate.Add(paramNameToNameToDb[param], newValue);
                            // Only this row also takes its lastUpdate column, stored separately as
                            // _devLastUpdateDate in the yyyy-MM-dd HH:mm:ss format.
                            if (param == "lastUpdateUniqueId")
                            {
                                var date = (DateTime)dataReader["lastUpdate"];
                                dicToUpdate.Add("_devLastUpdateDate", date.ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                        }

                        object value = null;
                        if (dicToUpdate.TryGetValue("_devFwVersion", out value))
                        {
                            // The first character of the firmware version picks the device name: 1
                            // is SYVOLOR, 2 is EWE4, and anything else is UNKNOWN. An empty version
                            // throws.
                            var s = value.ToString().Substring(0, 1);
                            if (s == "1")
                            {
                                dicToUpdate["_devName"] = "MelsaNia";
                            }
                            else if (s == "2")
                            {
                                dicToUpdate["_devName"] = "Cyrovex EWE4";
                            }
                            else
                            {
                                dicToUpdate["_devName"] = "UNKNOWN";
                            }
                        }

                        // Stored parameters are compared by string value. The first difference
                        // sends the whole dictionary to UpdateParams, so unchanged values are
                        // rewritten along with the changed one.
                        foreach (var kp in dicToUpdate)
                        {
                            if (this._dataHolder.Params.Value.GetParam(kp.Key) != kp.Value.ToString())
                            {
                                this.UpdateParams(dicToUpdate);
                                return true;
                            }
                        }

                        Program.Log.Debug("No need to update description of controller.");
                        // An empty result set also ends here, since there is nothing to compare.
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
        /// Converts a compilation date such as "MMM d yyyy HH:mm:ss" in en-US month names to
        /// yyyy-MM-dd HH:mm:ss. Double spaces are collapsed first, so a one-digit day padded with
        /// an extra space still matches the single-space format. Input that still fails to parse is
        /// logged and returned unchanged.
        /// </summary>
        private string convertCompilationDate(string val)
        {
            DateTime date;
            const string Format = "MMM d yyyy HH:mm:ss";
            if (
                DateTime.TryParseExact(
                    val.Replace("  ", " "),
                    Format,
                    CultureInfo.CreateSpecificCulture("en-US"),
                    DateTimeStyles.None,
                    out date))
            {
                return date.ToString("yyyy-MM-dd HH:mm:ss");
            }

            Program.Log.WarnFormat("Failed to convert compilation date. Val: {0}", val);
            return val;
        }

        /// <summary>
        /// Reads the output status answer, which must be exactly four bytes. Byte 3 equal to 1 sets
        /// the DEC flag. Bytes 1 and 2 form a 16-bit word, high byte first, where output n is bit
        /// n-1.
        /// </summary>
        private bool updateOutputsStates()
        {
            var cmd = new ReadOutputsStatus(ADDRESS);
            var answer = this.executeCommand(cmd, MAX_NUMBER_OF_ATTEMTS, this._dataHolder.IsAllLogLevel);
            if (answer == null || answer.Command.Length != 4)
            {
                Program.Log.Error("Failed to update state of outputs");
                return false;
            }

            // The DEC flag is updated before the outputs check, so it is refreshed even when no
            // outputs are configured.
            this.updateDecState(answer.Command[3] == 1);

            var outputs = this.findAllOutputs();
            if (outputs.Count() == 0)
            {
                return true;
            }

            // For example, bytes 0x01 and 0x05 give 0x0105. Outputs 1, 3 and 9 are then on, and
            // output 2 is off.
            int statusWord = (answer.Command[1] << 8) + (answer.Command[2]);

            foreach (var child in outputs)
            {
                // Outputs without a number cannot be mapped to a bit and keep their previous
                // state.
                if (!child.Number.HasValue)
                {
                    continue;
                }

                var status = ((statusWord >> (child.Number.Value - 1)) & 1) == 1;
                var output = child as Output;
                output.UpdateState(status);
            }

            return true;
        }
       
        /// <summary>
        /// Reads the input states as three bytes, most significant first, forming a 24-bit word
        /// where input n is bit n-1. A clear bit gives state true. Inputs 21 to 24 can also set
        /// controller flags, and inputs with _blocked set can refresh their blocked flag from the
        /// database. Returns false only when no answer arrives.
        /// </summary>
        private bool updateInputsStates()
        {
            var cmd = new GetInputStatesPacket(ADDRESS);
            var answer = this.executeCommand(cmd, MAX_NUMBER_OF_ATTEMTS, this._dataHolder.IsAllLogLevel);
            if (answer == null)
            {
                Program.Log.Error("Failed to update states of inputs.");
                return false;
            }

            const int Offset = 0;

            // This line needs at least three answer bytes; a shorter answer throws out of this
            // method. For example, bytes 0x00, 0x00, 0x01 give status 1: input 1 then reads false
            // and input 2 reads true.
            var status = (answer.Command[Offset + 2]) + (answer.Command[Offset + 1] << 8) + (answer.Command[Offset + 0] << 16);

            var inputs = this.findAllInputs(); //Name in form Input_001
            foreach (var child in inputs)
            {
                var input = (Input)child;

                var stateNumber = (child.Number - 1);
                var value = 1 << stateNumber;
                var sgnfValue = value & status;
                var val = sgnfValue == 0;
                input.UpdateState(val);

                // Special case! This particular inputs define special states of controller
                // such as fire alarm (DR) or automation (AC/BAT)
                var isBlocked = input.Blocked;
                // Inputs 21 to 24 map to BAT, AC, TMP and DR, but only when the input is not
                // blocked (Blocked null or false) and its _mode is in 107 to 112. Otherwise they
                // act as ordinary inputs.
                if (child.Number >= 21 && child.Number <= 24 && (!isBlocked.HasValue || !isBlocked.Value))
                {
                    var mode = child.Parameters.GetParamAsInt32("_mode");
                    if (mode >= 107 && mode <= 112)
                    {
                        // The state is copied, changed and then passed to updateMelsaNiaState, so
                        // that the comparison there can detect the change and push it once.
                        var tempState = this._state;

                        switch (child.Number)
                        {
                            case 21:
                                tempState.Bat = val;
                                break;
                            case 22:
                                tempState.Ac = val;
                                break;
                            case 23:
                                tempState.Tmp = val;
                                break;
                            case 24:
                                tempState.Dr = val;
                                break;
                        }

                        this.updateMelsaNiaState(tempState);
                    }
                }

                // The blocked flag is read from sensorsNas only when the input is configured as
                // blockable and the input reports it needs a refresh.
                if (child.Parameters.GetParamAsInt32("_blocked") == 1 && input.NeedToUpdateBlocked)
                {
                    var command = this._dbConnection.CreateCommand();
                    command.CommandText =
                        $"SELECT konfWej FROM sensorsNas WHERE id={input.Number}";

                    try
                    {
                        using (var mySqlDataReader = command.ExecuteReader())
                        {
                            mySqlDataReader.Read();
                            // A konfWej value of 0 means blocked. If no row comes back, reading
                            // column 0 throws; that, and a value that does not parse as an
                            // integer, is logged in the catch below, and the blocked flag is left
                            // as it was.
                            input.UpdateBlocked(int.Parse(mySqlDataReader[0].ToString()) == 0);
                        }
                    }
                    catch (Exception e)
                    {
                        Program.Log.InfoFormat(
                            "Failed to read Active state from the controller. Query: {0} Exception: {1}",
                            command.CommandText,
                            e.ToString());
                    }
                }

                this._dataHolder.UpdateState(this._dataHolder.State, this._dataHolder.Updating, null);
            }

            // Inputs whose configuration is invalid are set to UNKNOWN after the loop, which
            // overrides any state set above.
            var inputsWithBadConfig = this.findInputsWithBadConfig();
            foreach (var child in inputsWithBadConfig)
            {
                child.UpdateState(LinkState.UNKNOWN);
            }

            return true;
        }

        /// <summary>
        /// Updates a copy of _state with the new DEC flag and passes it through
        /// updateMelsaNiaState, so Intellect hears of it only when the flag changes.
        /// </summary>
        private void updateDecState(bool newDecState)
        {
            var newLocalState = this._state;
            newLocalState.Dec = newDecState;

            this.updateMelsaNiaState(newLocalState);
        }
    }
}
