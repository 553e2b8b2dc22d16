/*
 * Runs one controller link for the Version39 protocol. StartCommunication opens an optional SSH
 * tunnel, then a MySQL connection, then a TCP channel, and stops at the first step that fails; the
 * later steps read the local ports the tunnel exposes. Each polling cycle in
 * ReadEventsAndUpdateStates reads a status byte over TCP and uses its bits to choose which events
 * and object states to fetch. It passes the results to child objects and clears the byte using the
 * sequence bytes that came with it. ExecuteCommands drains the queued reacts and routes each by
 * source type. A link-state change triggers a time sync, a description refresh from the database,
 * site-manager notification and a forced full refresh on the next cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Security.Cryptography;
using JaldeRen;
using MelsaNia.MelsaNiaRun.Channel;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.ControllerEvents;
using MelsaNia.MelsaNiaRun.Objects.Version39.Packets;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using MelsaNia.MelsaNiaRun.Objects.Version34;
using MelsaNia.MelsaNiaRun.Factories;
using log4net;
using MelsaNia.MelsaNiaRun.Objects.IAS;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        private const int READ_EVENT_COUNT = 50;
        /// <summary>
        /// Device address passed to every packet built in this file: read status byte, clear status
        /// byte and read outputs.
        /// </summary>
        private const int ADDRESS = 1;
        private const int TCP_DEFAULT_TIMEOUT = 2000;
        /// <summary>
        /// Attempt count handed to executeCommand. If every attempt fails, the response is null and
        /// the caller treats it as a lost link.
        /// </summary>
        private const int MAX_NUMBER_OF_ATTEMTS = 3;
        private const int RESTART_CONTROLLER_TIMEOUT = 60;
        private const int MAX_READER_ADDR = 12;
        private const int MIN_VIRTUAL_READER_NUMBER = 1000;
        private const int MAX_VIRTUAL_READER_NUMBER = 1063;
        /// <summary>
        /// With 4, UpdateDateTimeIfNeeded resends the time once more than four hours have passed
        /// since _lastUpdateTime.
        /// </summary>
        private const int TIME_UPDATE_INTERVAL_IN_HOURS = 4;
        private const int BUSY_LIMIT = 4;
        private const int APPLY_TIMEOUT = 3000;

        /// <summary>
        /// Set by connectSshIfNeeded and cleared by safeCloseSSHTunnel or a failed start.
        /// buildConnectionString and connectTcp read its local ports, so it must be running before
        /// either is called while _use_ssh is on.
        /// </summary>
        private SshTunnel _sshTunnel;
        private BaseChannel _comChannel;
        private MySqlConnection _dbConnection;
        /// <summary>
        /// Last controller status reported. updateMelsaNiaState pushes a new state to the state
        /// manager only when the value differs from this one.
        /// </summary>
        private MelsaNiaState _state;
        private readonly MelsaNiaControllerDataHolder _dataHolder;
        private readonly MessageSenderWrapper _eventSender;
        private readonly BaseChildFactory _childFactory = new BaseChildFactory();
        /// <summary>
        /// Set by INIT and SET_PARAMS reacts and by every link-state change. It makes the next
        /// ReadEventsAndUpdateStates refresh readers, inputs, outputs, zones and KONE whatever the
        /// status bits say, and is reset at the end of that cycle.
        /// </summary>
        private bool _forceUpdateState;
        private IControllersDataQuery _controllersDataQuery;
        /// <summary>
        /// Chooses between the plain periodic time update and the path that also waits on a
        /// database field in UpdateDateTimeIfNeeded.
        /// </summary>
        private bool _fake_hw_reset;

        /// <summary>
        /// Looks up the numeric code for a reader react action name. Action names not listed have
        /// no code here.
        /// </summary>
        private readonly Dictionary<string, int> READER_REACT_TO_CODE = new Dictionary<string, int>()
        {
            { "OPEN_FOR_TIME", 160 },
            { "OPEN", 176 },
            { "CLOSE", 192 },
            { "LOCK", 208 },
            { "UNLOCK", 210 }
        };

        /// <summary>
        /// Resource descriptions keyed by access event code. Codes not listed, such as 3 or 4, have
        /// no description in this table.
        /// </summary>
        private readonly Dictionary<int, string> _accessInEventCodeToDescr = new Dictionary<int, string>()
        {
            { 1, Properties.Resources.AccessInEventCode1 },
            { 2, Properties.Resources.AccessInEventCode2 },
            { 5, Properties.Resources.AccessInEventCode5 },
            { 6, Properties.Resources.AccessInEventCode6 },
            { 11, Properties.Resources.AccessInEventCode11 },
            { 12, Properties.Resources.AccessInEventCode12 },
            { 9, Properties.Resources.AccessInEventCode9 },
            { 10, Properties.Resources.AccessInEventCode10 },
            { 254, Properties.Resources.AccessInEventCode254 },
        };

        private readonly List<AccessRequestStruct> _secondFactorWaitingList = new List<AccessRequestStruct>();
        private readonly List<AccessRequestStruct> _accessRequestList = new List<AccessRequestStruct>();
        
        /// <summary>
        /// Only valid after connectTcp has assigned _comChannel; before that the getter
        /// dereferences null.
        /// </summary>
        public bool Connected { get { return _comChannel.Connected; } }

        public bool? ChangeOnlineMode { get; set; }

        internal bool DoorWasCracked { get; private set; }

        private List<BaseChild> _children = new List<BaseChild>();
        private const int READ_EVENTS_TIMEOUT_SEC = 2;
        
        /// <summary>
        /// Starts at construction time, so the first periodic time update comes about four hours
        /// later. sendTimeAndReadDescription sends the time separately when the link comes up.
        /// </summary>
        private DateTime _lastUpdateTime = DateTime.Now;
        /// <summary>
        /// Once more than 10 minutes have passed since this time, ReadEventsAndUpdateStates reads
        /// events even when no status bit asks for them.
        /// </summary>
        private DateTime _lastForcedEventUpdateTimeToKeepDbConnection = DateTime.Now;
        private const int DEFAULT_DELAY_DISCONNECTION_TIME = 5;
        private const int ALWAYS_NUMBER = 65534;
        private const int NEVER_NUMBER = 65535;
        /// <summary>
        /// Starts true so the first polling cycle reads events regardless of status bit 0.
        /// </summary>
        private bool _hasEventsToRead = true;
        private bool _autoReaderFwVersionUpdate = true;
        private ConcurrentDictionary<string, string> _readerAndUserActionToParam2 = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Maps special input numbers 1 to 4 to the short names also used as controller state flags
        /// in SendStateToIntellect.
        /// </summary>
        private readonly Dictionary<int, string> _specialInputNumber2Name = new Dictionary<int, string>()
        {
            //Имена специальных входов, в историческом порядке
            { 1, "BAT" },
            { 2, "AC" },
            { 3, "TMP" },
            { 4, "DR" },
        };

        /// <summary>
        /// Starts equal to DEFAULT_DELAY_DISCONNECTION_TIME.
        /// </summary>
        private int _lastDelayDisconnectionValue = 5;
        private Random _random = new Random();

        /// <summary>
        /// Stores collaborators only. No channel, tunnel or database connection exists until
        /// StartCommunication runs.
        /// </summary>
        internal MelsaNiaController(MelsaNiaControllerDataHolder dataHolder, MessageSenderWrapper eventSender, 
            IControllersDataQuery controllersDataQuery)
        {
            _dataHolder = dataHolder;
            _eventSender = eventSender;
            _controllersDataQuery = controllersDataQuery;
            DoorWasCracked = false;
        }

        public void StartCommunication()
        {
            // The link-set state means all three connections are already open, so a repeated call
            // is a no-op.
            if (_dataHolder.State == LinkState.LINK_SET)
            {
                return; // nothing to do, already connected
            }

            Program.Log.Info("Starting communication...");

            // Three outcomes: false means the tunnel failed and LINK_LOST is already reported, so
            // stop; null means SSH is off, so go on directly; true means the tunnel is up.
            bool? sshUsed = connectSshIfNeeded();
            if (sshUsed == false)
            {
                return;
            }

            // The database must be opened before TCP because connectTcp closes _dbConnection when
            // the TCP open fails.
            if (!connectDb())
            {
                return;
            }

            if (!connectTcp())
            {
                return;
            }

            Program.Log.Info("Connection established successfully.");
            // The secured-connection message is attached only when a tunnel was actually used; the
            // direct path passes null.
            _dataHolder.UpdateState(LinkState.LINK_SET, _dataHolder.Updating, sshUsed == true  ? Properties.Resources.ConnectionSecured : null);
        }

        public bool? connectSshIfNeeded()
        {
            // Any previous tunnel is stopped first, so a reconnect never leaves two tunnels and a
            // stale _sshTunnel is never reused.
            safeCloseSSHTunnel();

            bool sshUsed = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
            string sshPrivateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
            // The key may be stored Base64-encoded; it is decoded only when the text passes the
            // Base64 check, otherwise it is used as stored.
            if (Base64.IsBase64(sshPrivateKey))
            {
                sshPrivateKey = Base64.DecodeFrom64(sshPrivateKey);
            }

            if (sshUsed)
            {
                Program.Log.Debug("Creating SSH tunnel...");
                // Tunnels to the controller host and forwards both the controller TCP port and the
                // database port. The local ends are later read from SshPorts by connectTcp and
                // buildConnectionString.
                _sshTunnel = new SshTunnel(
                    _dataHolder.Params.Value.GetParam("_ip"),
                    "tunneluser",
                    _dataHolder.Params.Value.GetParamAsInt32("_ip_port"),
                    _dataHolder.Params.Value.GetParamAsInt32("_db_port"),
                    80,
                    sshPrivateKey);

                string error;
                if (!_sshTunnel.Start(out error))
                {
                    // Cuts the tunnel error at "More information" when that text appears after
                    // index 1. For example, "Auth failed. More information ..." becomes "Auth
                    // failed."
                    int indexOfMore = error.IndexOf("More information");
                    if (indexOfMore > 1)
                    {
                        error = error.Substring(0, indexOfMore).Trim();
                    }

                    Program.Log.FatalFormat("Failed to create SSH channel: {0}", error);

                    // Cleared so that buildConnectionString and SendStateToIntellect do not treat
                    // a failed tunnel as usable.
                    _sshTunnel = null;

                    _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating,
                        string.Format(MelsaNia.MelsaNiaRun.Properties.Resources.FaildSSHConnection, error));
                    // Waits before returning false so the caller's next reconnect attempt is
                    // spaced out.
                    Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 2));
                    return false;
                }
                Program.Log.Debug("SSH tunnel established successfully.");
                return true;
            }
            Program.Log.Debug("SSH tunnel not required.");
            return null;
        }

        /// <summary>
        /// Tries twice, creating a fresh MySqlConnection each time and sleeping between attempts.
        /// After the second failure it stops the tunnel, reports LINK_LOST with the exception
        /// message and returns false. A success on either attempt breaks out and returns true.
        /// </summary>
        public bool connectDb()
        {
            for (int i = 1; i <= 2; i++)
            {
                try
                {
                    Program.Log.InfoFormat("DbChannel Connecting (attempt {0}/{1})...", i, 2);
                    _dbConnection = new MySqlConnection(buildConnectionString());
                    _dbConnection.Open();
                    Program.Log.Debug("DbChannel Connected.");
                    break;
                }
                catch (Exception ex)
                {
                    Program.Log.FatalFormat("Failed to connect to database. Exception: {0}", ex.Message);
                    // Only MySqlException carries an error number; other exceptions, such as the
                    // one buildConnectionString throws when the tunnel is missing, are logged by
                    // message alone.
                    MySqlException mySqlException = ex as MySqlException;
                    if (mySqlException != null)
                    {
                        switch (mySqlException.Number)
                        {
                            case 0:
                                Program.Log.Fatal("Cannot connect to server"); break;
                            case 1045:
                                Program.Log.Fatal("Invalid username/password"); break;
                            case 1129:
                                Program.Log.Fatal("Host is blocked because of many connection errors"); break;
                            default:
                                Program.Log.FatalFormat("MySqlException.Number: {0}", mySqlException.Number); break;
                        }
                    }

                    if (i == 2)
                    {
                        // The tunnel is closed here because nothing else will use it once the
                        // database step has given up.
                        safeCloseSSHTunnel();

                        _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, string.Format("{0}. {1}: {2}", Properties.Resources.FailToConnectToDatabase, Properties.Resources.Reason, ex.Message));
                        Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 2));
                        return false;
                    }

                    Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 2));
                }
            }
            return true;
        }

        /// <summary>
        /// With SSH on, the controller is reached on loopback at the tunnel's local TCP port;
        /// without SSH, it is reached at _ip and _ip_port. On ChannelException it closes the
        /// database connection and the tunnel opened by the earlier steps, reports LINK_LOST and
        /// returns false. Other exception types are not caught here.
        /// </summary>
        public bool connectTcp()
        {
            bool sshUsed = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");

            try
            {
                // The channel object is created before the parameter check, so Connected has
                // something to read even when this method returns false early.
                _comChannel = new TcpChannel();
                var ptrParams = _dataHolder.Params;
                if (ptrParams == null || ptrParams.Value == null)
                {
                    return false;
                }

                string ip;
                int port;
                if (sshUsed)
                {
                    ip = "127.0.0.1";
                    // Relies on connectSshIfNeeded having succeeded earlier in StartCommunication;
                    // _sshTunnel is null otherwise.
                    port = _sshTunnel.SshPorts.TcpPort;
                }
                else
                {
                    ip = ptrParams.Value.GetParam("_ip");
                    port = ptrParams.Value.GetParamAsInt32("_ip_port");
                }

                _comChannel.Settings = new TcpChannel.TcpSettings()
                {
                    Ip = ip,
                    Port = port
                };
                // The open timeout comes from _tcp_timeout, defaulting to 5 when that parameter is
                // not a positive integer.
                _comChannel.Open(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 5));
            }
            catch (ChannelException ex)
            {
                if (_dbConnection != null)
                {
                    _dbConnection.Close();
                }

                safeCloseSSHTunnel();
                Program.Log.FatalFormat("Failed to open TCP communication port. Exception was thrown. {0}", ex);
                _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, string.Format("{0}. {1}: {2}", Properties.Resources.FailToConnectTcp, Properties.Resources.Reason, ex.Message));
                Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 2));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Can be called repeatedly: the null check makes a second call do nothing.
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
            // In any other state the connections were either never opened or are already torn
            // down, so nothing is done.
            if (_dataHolder.State == LinkState.LINK_SET || _dataHolder.State == LinkState.UPDATING)
            {
                safeCloseAllConnectionsAndGenerateLinkLost(true);
            }
        }

        /// <summary>
        /// Status bits drive the work: bit 0 means events, bits 1 or 4 mean readers, bit 2 inputs,
        /// bit 3 outputs, bit 5 zones and bit 6 KONE. For example, status 0x0C (bits 2 and 3)
        /// refreshes only inputs and outputs unless a full refresh is forced. A failed status,
        /// event, reader, input or output read closes all connections and ends the cycle.
        /// </summary>
        public void ReadEventsAndUpdateStates()
        {
            byte statusByte = 0;
            byte[] SEQ;
            if (!readStatusByte(out statusByte, out SEQ))
            {
                Program.Log.Error("Failed to read status byte");
                safeCloseAllConnectionsAndGenerateLinkLost(true);
                return;
            }

            // Events are read when bit 0 is set, when the pending flag is set, or when more than
            // 10 minutes have passed since the last forced read.
            if (statusByte.GetBit(0) || _hasEventsToRead || ((DateTime.Now - _lastForcedEventUpdateTimeToKeepDbConnection).TotalMinutes > 10))
            {
                if (!readEvents())
                {
                    Program.Log.Error("Failed to read events or update states.");
                    safeCloseAllConnectionsAndGenerateLinkLost(true);
                    return;
                }
            }

            // Children get the current link state every cycle, after any event read, so they track
            // a link lost during that read.
            _children.ForEach((ch) =>
            {
                ch.ParentStateUpdated(_dataHolder.State);
            });

            //Readers
            if (_forceUpdateState || statusByte.GetBit(1) || statusByte.GetBit(4))
            {
                if (!updateReadersStates())
                {
                    Program.Log.Error("Failed to update readers states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true);
                    return;
                }
            }

            //Inputs
            if (_forceUpdateState || statusByte.GetBit(2))
            {
                if (!updateInputsStates())
                {
                    Program.Log.Error("Failed to update inputs states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true);
                    return;
                }
            }

            //Outputs
            if (_forceUpdateState || statusByte.GetBit(3))
            {
                if (!updateOutputsStates())
                {
                    Program.Log.Error("Failed to update outputs states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true);
                    return;
                }
            }

            //Zones
            if (_forceUpdateState || statusByte.GetBit(5))
            {
                if (!updateZonesStates())
                {
                    Program.Log.Error("Failed to update zones states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true);
                }
            }

            //KONE
            if (_forceUpdateState || statusByte.GetBit(6))
            {
                if (!updateEvriDorsStates())
                {
                    Program.Log.Error("Failed to update KONE states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true);
                }
            }

            // Reset only after all refresh blocks, so a forced refresh lasts exactly one cycle.
            _forceUpdateState = false;

            // The clear is sent only for a nonzero byte, and it echoes the SEQ pair returned by
            // the same read.
            if (statusByte != 0 && !clearStatusByte(SEQ))
            {
                Program.Log.Error("Failed to clear status byte");
                safeCloseAllConnectionsAndGenerateLinkLost(true);
            }
        }

        /// <summary>
        /// Возвращает строку подключения для работы с MySQL. Она будет разная при подключении напрямую и через ssh-тунель.
        /// </summary>
        /// <returns></returns>
        private string buildConnectionString()
        {
            // Through SSH, the database is reached on loopback at the tunnel's DB port. If the
            // tunnel is missing, the exception thrown here is caught by connectDb and counted as a
            // failed attempt.
            Msg api = _dataHolder.Params.Value;

            string address;
            string port;
            if (api.GetParamAsBool("_use_ssh"))
            {
                address = "127.0.0.1";
                if (_sshTunnel == null)
                {
                    throw new Exception("Initialization error! Reconnect...");
                }
                port = _sshTunnel.SshPorts.DbPort.ToString();
            }
            else
            {
                address = api.GetParam("_ip");
                port = api.GetParam("_db_port");
            }
            const string defaultDbName = "dbNAS";
            const string defaultUsername = "dbUser";
            const string defaultPassword = "<DB_PASSWORD>";
            // Both timeouts are in seconds. They fall back to 15 and 30 when the parameters are
            // not positive integers.
            int conn_timeout = _dataHolder.TryGetPositiveIntegerParam("_db_conn_timeout", 15);
            int command_timeout = _dataHolder.TryGetPositiveIntegerParam("_db_command_timeout", 30);
            return string.Format("SERVER={0};PORT={1};DATABASE={2};UID={3};PASSWORD={4};Connection Timeout={5};default command timeout={6};SslMode=None;", address, port, defaultDbName, defaultUsername, defaultPassword, conn_timeout, command_timeout);
        }

        /// <summary>
        /// Any non-null response counts as success; the response content is not checked.
        /// </summary>
        private bool clearStatusByte(byte[] SEQ)
        {
            ClearStatusBytePacket inputStatusCmd = new ClearStatusBytePacket(ADDRESS, SEQ);

            Packet response = executeCommand(inputStatusCmd, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);

            return response != null;
        }

        /// <summary>
        /// Expected response layout: byte 0 is the status byte and bytes 1 and 2 are the sequence
        /// pair needed by clearStatusByte. A shorter or missing response yields false, with status
        /// 0 and SEQ null.
        /// </summary>
        private bool readStatusByte(out byte statusByte, out byte[] SEQ)
        {
            ReadStatusBytePacket inputStatusCmd = new ReadStatusBytePacket(ADDRESS);

            Packet response = executeCommand(inputStatusCmd, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);

            if (response == null || response.Command.Length < 3)
            {
                statusByte = 0;
                SEQ = null;
                return false;
            }

            statusByte = response.Command[0];
            SEQ = new byte[] { response.Command[1], response.Command[2] };

            return true;
        }

        /// <summary>
        /// Drains the whole react queue in one call. Unknown source types are dropped without a
        /// result. An exception in any handler sends a failed result for that command and
        /// processing continues with the next one.
        /// </summary>
        public void ExecuteCommands()
        {
            Queue<Msg> cmdsForLater = new Queue<Msg>();

            Msg cmd;
            while (_dataHolder.Reacts.TryDequeue(out cmd))
            {
                // These actions can change how objects are configured, so the next polling cycle
                // rereads every state.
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
                                // A false return means the controller react could not run now. It
                                // is kept aside rather than reported as failed.
                                if (handleControllerReact(cmd))
                                {
                                    break;
                                }

                                Program.Log.InfoFormat("Saving react to execute after connection restored: {0}", cmd.ToString());
                                cmdsForLater.Enqueue(cmd);
                                break;
                            }
                        case "MELSANIA_READER":
                            handleReaderReact(cmd);
                            break;
                        case "MELSANIA_INPUT":
                            handleInputReact(cmd);
                            break;
                        case "MELSANIA_IO16":
                            handleIoxWindaReact(cmd);
                            break;
                        case "MELSANIA_VIRTUAL_READER":
                            handleVirtualReaderReact(cmd);
                            break;
                        case "MELSANIA_OUTPUT":
                            handleOutputReact(cmd);
                            break;
                        case "MELSANIA_ZONE":
                            handleZoneReact(cmd);
                            break;
                        case "MELSANIA_KONE_GROUP":
                            handleKoneGroupReact(cmd);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to execute command. Msg: {0} Exception: {1}", cmd, ex);
                    _dataHolder.SendCommandResult(cmd, false, null, ex.Message);
                }
            }

            // Deferred reacts go back only after the drain loop ends; requeuing them inside the
            // loop would make TryDequeue return them again forever.
            while(cmdsForLater.Count > 0)
            {
                _dataHolder.Reacts.Enqueue(cmdsForLater.Dequeue());
            }

            // After reacts have run on a live link, the disconnection delay is reset to the
            // default.
            if (_dataHolder.State == LinkState.LINK_SET)
            {
                restoreDelayDisconnectionToDefault();
            }
        }

        /// <summary>
        /// Runs at most one delayed react per call, always through the controller handler. A false
        /// return from that handler is ignored, so the react is not retried.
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
                catch (Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to execute delayed react. Msg: {0} Exception: {1}", delayedReact.Command, ex);
                    _dataHolder.SendCommandResult(delayedReact.Command, false, null, ex.Message);
                }
            }
        }

        /// <summary>
        /// Collects flag names for the power, battery, door, tamper, DEC and updating conditions,
        /// then adds the link-state name. When any flag is present, the LINK_SET entry is dropped
        /// so the flags stand in for it; other link states are kept. For example, AC on with
        /// LINK_SET sends ["AC"], and BAT on with LINK_LOST sends ["BAT", "LINK_LOST"].
        /// </summary>
        public void SendStateToIntellect()
        {
            List<string> states = new List<string>();
            if (_state.Ac)
                states.Add("AC");
            if (_state.Bat)
                states.Add("BAT");
            if (_state.Dr)
                states.Add("DR");
            if (_state.Tmp)
                states.Add("TMP");
            if (_state.Dec)
                states.Add("DEC_OFF");
            if (_dataHolder.Updating)
                states.Add("UPDATING");

            states.Add(_dataHolder.State.ToString());

            List<string> statesToUpdate;
            if (states.Count == 1)
            {
                statesToUpdate = states;
            }
            else
            {
                statesToUpdate = new List<string>();
                // The filter compares by enum name text, so it matches the LinkState entry only
                // because both enums render LINK_SET identically.
                statesToUpdate = states.FindAll(v => v != ReaderState.LINK_SET.ToString());
            }

            // Если соединились с контроллером через туннель, заменим статус на требуемый
            if (_dataHolder.Params.Value.GetParamAsBool("_use_ssh") && (_sshTunnel != null))
                statesToUpdate = statesToUpdate.Select(s => s.Replace(ReaderState.LINK_SET.ToString(), "LINK_SET_SECURED")).ToList();

            StatesManager.Inst.UpdateState(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, statesToUpdate.ToArray());
        }

        /// <summary>
        /// Runs once a link is set. It pauses briefly, extends the disconnection delay to 30, sends
        /// the time and then reads the description. Each failure is reported as an error message;
        /// neither one drops the link.
        /// </summary>
        private void sendTimeAndReadDescription()
        {
            Thread.Sleep(250);
            //disable connection TCP for 30 seconds
            delayDissconnection(30, false);
            if (sendTime()) 
            {
                Program.Log.InfoFormat("sendTime success");
            }
            else
            {
                _dataHolder.SendErrorMessage(Properties.Resources.FailUpdateTime);
            }

            Thread.Sleep(250);
            if (readDescriptionFromController())
            {
                Program.Log.InfoFormat("readDescriptionFromController success");
            }
            else
            {
                _dataHolder.SendErrorMessage(Properties.Resources.FailReadDescription);
            }
        }

        public void OnLinkStateChanged()
        {
            // Time sync and description read need an open link, so they run only on LINK_SET.
            if (_dataHolder.State == LinkState.LINK_SET)
            {
                sendTimeAndReadDescription();
            }

            _children.ForEach((ch) =>
            {
                ch.ParentStateUpdated(_dataHolder.State);
            });

            ListOfSiteManagers gates = ListOfSiteManagers.Instance;
            // The site manager is found by controller parameters. Controllers not assigned to one
            // are skipped.
            SiteManager gm = gates.FindByControllerId(_dataHolder.Params.Value);
            if (gm != null)
            {
                if (_dataHolder.State == LinkState.LINK_SET)
                    gm.OnControllerConnected();
                else
                    gm.OnControllerDisconnected();
            }

            ZoneStorage.Instance.OnNewEvent(
                new ControllerLinkStateChangedEvent(_dataHolder.Params.Value.SourceId, _dataHolder.State));

            // Guarantees that the next polling cycle reloads every object state after any link
            // change.
            _forceUpdateState = true;
        }

        /// <summary>
        /// Names of the parameters tied to how the connection is made.
        /// </summary>
        public List<string> GetConnectionRelatedParameters()
        {
            return new List<string>()
            {
                "_ip",
                "_ip_port",
                "_db_port",
                "_disable_connection"
            };
        }

        public void UpdateDateTimeIfNeeded()
        {
            if (_fake_hw_reset)
            {
                UpdateDateTimeWithFakeHwReset();
            } 
            else
            {
                // For example, with the last update at 10:00, a call at 14:01 sees 4.02 hours,
                // which is more than 4, and sends the time. The timestamp is reset even when
                // sending fails, so the next try waits another four hours.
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
        }

        /// <summary>
        /// Does nothing unless the flag is set. It extends the disconnection delay, sends the time
        /// and, only if that works, pauses and then updates a database field with
        /// updateFieldAndWaitUntilChanged, waiting up to 30000. The timestamp and default delay are
        /// restored whether or not the steps succeeded.
        /// </summary>
        public void UpdateDateTimeWithFakeHwReset()
        {
            if (!_fake_hw_reset)
            {
                return;
            }
            // disable connection TCP for 30 seconds
            delayDissconnection(30, true);
            if (sendTime())
            {
                Program.Log.Info("Time updated after receiving event with time from the future");

                // Pauses for this constant's value in milliseconds, 1000.
                Thread.Sleep(MIN_VIRTUAL_READER_NUMBER);

                UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 101, "paramValue1", "nas_mode", 30000, 0);
                switch (result)
                {
                    case UpdateAndWaitResult.Timeout:
                    // Timeout and Failure are handled alike: only logged, with no retry.
                    case UpdateAndWaitResult.Failure:
                        {
                            Program.Log.WarnFormat("Failed FAKE_HW_RESET. Result: {0}", result.ToString());
                        }
                        break;
                    case UpdateAndWaitResult.Success:
                        {
                            Program.Log.Debug("FAKE_HW_RESET was done successfully");
                        }
                        break;
                }
            }
            else
            {
                Program.Log.Warn("Failed to update time in UpdateDateTimeWithFakeHwReset");
            }
            _lastUpdateTime = DateTime.Now;
            delayDissconnection(DEFAULT_DELAY_DISCONNECTION_TIME, true);
        }

        public void ReadDebugInfo()
        {
        }

        /// <summary>
        /// Close errors are logged and swallowed, so teardown carries on with the remaining
        /// connections.
        /// </summary>
        private void safeCloseComChannel()
        {
            try
            {
                _comChannel.Close();
                Program.Log.Info("Controller disconnected (TCP).");
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Exception was thrown during safeCloseComChannel. Exception: {0}", ex.Message);
            }
        }

        private void updateMelsaNiaState(MelsaNiaState newState)
        {
            // An unchanged state sends nothing, which keeps repeated polls from flooding the state
            // manager.
            if (this._state == newState)
            {
                return; 
            }
            this._state = newState;

            //if ac, tampering or door - send event
            SendStateToIntellect();
        }

        /// <summary>
        /// Reads the listed parameters from the devInfoConfig table and renames each one to its
        /// controller parameter name. Dates are normalized, the MAC is uppercased and _devName is
        /// replaced based on the firmware version. If any value differs from the current
        /// parameters, UpdateParams is called once with the whole set. Any exception, including a
        /// duplicate paramName row hitting Dictionary.Add, returns false.
        /// </summary>
        private bool readDescriptionFromController()
        {
            Dictionary<string, string> re = new Dictionary<string, string>() // "ParamName in Dlink DB" = "ParamName in L-Card"
            {
                { "devName", "_devName" },
                { "devSN", "_devSN" },
                { "devFwVersion", "_devFwVersion" },
                { "devFwCompDate", "_devFwCompDate" },
                { "devAppVersion", "_devAppVersion" },
                { "devAppCompDate", "_devAppComDate" },
                { "devGateway", "_ip_gate" },
                { "devMask", "_ip_mask" },
                { "lastUpdateUniqueId", "_devLastUpdateId" },
                { "devMACeth0", "_mac" }
            };

            try
            {
                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {
                    // The IN list is built only from the fixed keys of re, giving IN
                    // ('devName','devSN',...,'devMACeth0').
                    cmd.CommandText = string.Format("select paramName, paramValue, lastUpdate from {0} where paramName IN ('{1}')",
                        "devInfoConfig",
                        string.Join("','", re.Select(k => k.Key).ToList()));

                    using (MySqlDataReader reader = cmd.ExecuteReader())
                    {
                        Dictionary<string, object> descriptions = new Dictionary<string, object>();
                        while (reader.Read())
                        {
                            string key = reader["paramName"].ToString();
                            string val = reader["paramValue"].ToString();
                            if (key == "devFwCompDate" || key == "devAppCompDate")
                            {
                                descriptions.Add(re[key], convertCompilationDate(val));
                            }
                            else if (key == "devMACeth0")
                            {
                                descriptions.Add(re[key], val.ToUpper());
                            }
                            else
                            {
                                descriptions.Add(re[key], val);
                                if (key == "lastUpdateUniqueId")
                                {
                                    // The lastUpdate column must hold a DATETIME. A null value
                                    // fails the cast, which is caught below and makes the method
                                    // return false.
                                    DateTime timestamp = (DateTime)reader["lastUpdate"];
                                    descriptions.Add("_devLastUpdateDate", timestamp.ToString("yyyy-MM-dd HH:mm:ss"));
                                }
                            }
                        }

                        object versionObj;
                        if (descriptions.TryGetValue("_devFwVersion", out versionObj))
                        {
                            // Only the first character is used; an empty firmware version throws
                            // here and ends in false.
                            string version = versionObj.ToString().Substring(0, 1);

                            // версии считываются неверно, последняя Fw версия SYVOLOR 2.5.XX -  2.x.x - SYVOLOR, 1.x.x-EWE4, 
                            if (version == "1")
                            {
                                descriptions["_devName"] = "MelsaNia";
                            }
                            else if (version == "2")
                            {
                                descriptions["_devName"] = "Cyrovex EWE4";
                            }
                            else
                            {
                                descriptions["_devName"] = "UNKNOWN";
                            }

                        }
                        // determine if it is necessary to update parameters bond with controller
                        foreach (KeyValuePair<string, object> kvp in descriptions)
                        {
                            // A parameter missing from the current set compares unequal, so a
                            // first read always triggers UpdateParams.
                            if (_dataHolder.Params.Value.GetParam(kvp.Key) != kvp.Value.ToString())
                            {
                                UpdateParams(descriptions);
                                return true;
                            }
                        }
                        Program.Log.Debug("No need to update description of controller.");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to read description. Exception was thrown. {0}", ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Collapses the double space used before a single-digit day, then parses with en-US month
        /// names. A value that does not match the format is returned unchanged, with a warning.
        /// </summary>
        private string convertCompilationDate(string val)
        {
            // compilation date format - MMM d yyyy HH:mm:ss (two spaces if d < 10)
            const string format = "MMM d yyyy HH:mm:ss";
            DateTime compilationDate;
            if (DateTime.TryParseExact(val.Replace("  ", " "), format, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), System.Globalization.DateTimeStyles.None, out compilationDate))
            {
                return compilationDate.ToString("yyyy-MM-dd HH:mm:ss");
            }
            Program.Log.WarnFormat("Failed to convert compilation date. Val: {0}", val);
            return val;
        }

        /// <summary>
        /// Needs exactly a 4-byte response. Byte 3 set to 0x01 means DEC is on, and bytes 1 and 2
        /// form a 16-bit mask with byte 1 high. Output n reads bit n-1. For example, bytes 0x01 and
        /// 0x04 give 260, so output 3 is on ((260&gt;&gt;2)&amp;1 = 1), output 9 is on, and output
        /// 1 is off.
        /// </summary>
        private bool updateOutputsStates()
        {
            ReadOutputsStatus cmd = new ReadOutputsStatus(ADDRESS);

            Packet response = executeCommand(cmd, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);

            if (response == null || response.Command.Length != 4)
            {
                Program.Log.Error("Failed to update state of outputs");
                return false;
            }

            // The DEC state is updated before the outputs check, so it changes even when no
            // outputs are configured.
            updateDecState(response.Command[3] == 0x01);

            IEnumerable<BaseChild> relays = findAllOutputs();

            if (relays.Count() == 0)
            {
                return true;
            }

            int outputsStates = ((response.Command[1] << 8) + response.Command[2]);
            foreach (var storageRelay in relays)
            {
                // Outputs without a number cannot be mapped to a bit and keep their previous
                // state.
                if (storageRelay.Number.HasValue)
                {
                    bool newState = (((outputsStates >> (storageRelay.Number.Value - 1)) & 1) == 1);
                    (storageRelay as Output).UpdateState(newState);
                }
            }

            return true;
        }
    }
}
