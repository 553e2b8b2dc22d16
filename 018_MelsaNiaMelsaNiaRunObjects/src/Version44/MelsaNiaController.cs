/*
 * Keeps one controller link alive and drives its polling cycle. StartCommunication builds the link
 * in a fixed order: an optional SSH tunnel, then a MySQL connection, then a TCP channel. The order
 * matters because both later steps take their local ports from the tunnel when `_use_ssh` is set.
 * ReadEventsAndUpdateStates reads a status byte whose bits choose which refresh steps run, then
 * clears it with the sequence bytes that came back alongside it. ExecuteCommands drains the react
 * queue and dispatches by source type. Other members publish aggregated state strings, keep
 * controller time current, and forward and expire rows of the `jsDebug` table over the shared
 * `_dbConnection`.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DRAREREX.Misc.JavaScriptUtils;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.Enums;
using MelsaNia.MelsaNiaRun.Accessories;
using MelsaNia.MelsaNiaRun.Behavior;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Commands;
using MelsaNia.MelsaNiaRun.Core;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Dependency.Crypto;
using MelsaNia.MelsaNiaRun.Objects.Version44.DataMapping;
using MelsaNia.MelsaNiaRun.Objects.Version44.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Common;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNiaRun.Objects.Version44.DataMapping;
using MelsaNia.MelsaNiaRun.Objects.Version44.KoneManagement;
using MelsaNia.MelsaNiaRun.Properties;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    public partial class MelsaNiaController:IVersionSpecific
    {
        //consts
        private const int DEACTIVATE_DEBUG_MODE_AFTER = 30;
        /// <summary>
        /// Row cap for each expired-debug query per script. checkExpiredDebugLogs also compares the
        /// batch size against it to decide whether the sweep counts as complete.
        /// </summary>
        private const uint LIMIT_FOR_EXPIRED_DEBUG_RAWS = 50;
        /// <summary>
        /// Row cap for each `jsDebug` batch that ReadDebugInfo forwards.
        /// </summary>
        private const int READ_EVENT_COUNT = 50;
        /// <summary>
        /// Address passed to the read and clear status-byte packets.
        /// </summary>
        private const int ADDRESS = 1;
        /// <summary>
        /// Fallback for `_tcp_timeout` when computing the pause after a failed connection step.
        /// </summary>
        private const int READ_EVENTS_TIMEOUT_SEC = 2;
        private const int TCP_DEFAULT_TIMEOUT = 2000;
        /// <summary>
        /// Attempt count handed to executeCommand for the status-byte packets.
        /// </summary>
        private const int MAX_NUMBER_OF_ATTEMTS = 3;
        private const int RESTART_CONTROLLER_TIMEOUT = 60;
        private const int MAX_READER_ADDR = 12;
        private const int MIN_VIRTUAL_READER_NUMBER = 1000;
        private const int MAX_VIRTUAL_READER_NUMBER = 1063;
        /// <summary>
        /// Starting value of `_lastDelayDisconnectionValue`, and the value
        /// UpdateDateTimeWithFakeHwReset passes to delayDissconnection when it finishes.
        /// </summary>
        private const int DEFAULT_DELAY_DISCONNECTION_TIME = 5;
        /// <summary>
        /// A silent time resync runs once more than this many hours have passed since
        /// `_lastUpdateTime`.
        /// </summary>
        private const int TIME_UPDATE_INTERVAL_IN_HOURS = 4;
        private const int BUSY_LIMIT = 4;
        private const int APPLY_TIMEOUT = 3000;

        private const int ALWAYS_NUMBER = 65534;
        private const int NEVER_NUMBER = 65535;

        /// <summary>
        /// Non-null only while a tunnel is running. It is cleared on start failure and by
        /// safeCloseSSHTunnel, and SendStateToIntellect treats non-null as the link being secured.
        /// </summary>
        private SshTunnel _sshTunnel;
        /// <summary>
        /// Replaced with a fresh TcpChannel on every connectTcp call.
        /// </summary>
        private BaseChannel _comChannel;
        /// <summary>
        /// Opened by connectDb and shared by the debug-row readers and cleaners; those methods
        /// assume it is open.
        /// </summary>
        private MySqlConnection _dbConnection;

        //first is user id
        //second is his hash
        private Dictionary<int, int> _userIdsAndHashesFromController;

        /// <summary>
        /// Supplies the AC, BAT, DR, TMP and DEC flags that SendStateToIntellect turns into state
        /// strings.
        /// </summary>
        private MelsaNiaState _state;
        private readonly MelsaNiaControllerDataHolder _dataHolder;
        private readonly MessageSenderWrapper _eventSender;
        private readonly BaseChildFactory _childFactory = new BaseChildFactory();
        private List<BaseChild> _children = new List<BaseChild>();
        /// <summary>
        /// When true, the next ReadEventsAndUpdateStates refreshes every state group whatever the
        /// status byte says. It is set by INIT/SET_PARAMS reacts and by link changes, and cleared
        /// only after a poll reaches the end of its refresh steps.
        /// </summary>
        private bool _forceUpdateState;
        private IControllersDataQuery _controllersDataQuery;

        /// <summary>
        /// Null until the first expiry sweep in which both checks succeed. It then gates the sweep
        /// to once per 24 hours.
        /// </summary>
        private DateTime? _checkOldDebugLogsLastTime;
        /// <summary>
        /// When true, UpdateDateTimeIfNeeded takes the UpdateDateTimeWithFakeHwReset path instead
        /// of the periodic resync.
        /// </summary>
        private bool _fake_hw_reset;

        /// <summary>
        /// Only stores its collaborators; no connection is opened until StartCommunication.
        /// </summary>
        internal MelsaNiaController(MelsaNiaControllerDataHolder dataHolder, MessageSenderWrapper eventSender, IControllersDataQuery controllersDataQuery)
        {
            _dataHolder = dataHolder;
            _eventSender = eventSender;
            _controllersDataQuery = controllersDataQuery;
            DoorWasCracked = false;
        }

        /// <summary>
        /// Reads `_comChannel` directly, so it needs connectTcp to have run at least once.
        /// </summary>
        public bool Connected
        {
            get { return _comChannel.Connected; }
        }

        public bool? ChangeOnlineMode { get; set; }

        /// <summary>
        /// Starts false and can only be changed from inside this class.
        /// </summary>
        internal bool DoorWasCracked { get; private set; }

        /// <summary>
        /// Each step returns early on failure. The failing step has already set LINK_LOST and
        /// paused, so a caller can simply call again.
        /// </summary>
        public void StartCommunication()
        {
            // Already linked: nothing to do.
            if (_dataHolder.State == LinkState.LINK_SET)
            {
                return;
            }
            Program.Log.Info("Starting communication...");
            bool? sshStatus = connectSshIfNeeded();
            // Only an explicit false stops here. Null means SSH was not required and the
            // connection continues without a tunnel.
            if (sshStatus.HasValue && !sshStatus.Value)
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
            // The ConnectionSecured note is attached only when a tunnel was actually built.
            _dataHolder.UpdateState(LinkState.LINK_SET, _dataHolder.Updating,
                    sshStatus.HasValue && sshStatus.Value ? Resources.ConnectionSecured : null);
        }

        /// <summary>
        /// Method tries to connect to controller in secured way using SSH tunnel.
        /// </summary>
        /// <returns>
        /// null - we didn't try to do it because it wasn't required (use_ssh is false)
        /// false - we tried but we failed
        /// true - we succeded
        /// </returns>
        public bool? connectSshIfNeeded()
        {
            // Drops any tunnel left from an earlier attempt before deciding whether a new one is
            // needed.
            safeCloseSSHTunnel();
            bool useSSH = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
            // ReSharper disable once PossibleNullReferenceException
            string privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
            // The key may be stored either plain or Base64-encoded; the encoded form is decoded
            // before use.
            if (Base64.IsBase64(privateKey))
            {
                privateKey = Base64.DecodeFrom64(privateKey);
            }
            if (useSSH)
            {
                Program.Log.Debug("Creating SSH tunnel...");
                // The tunnel forwards the controller's TCP port, its database port and port 80,
                // logging in as a fixed tunnel user with the given private key.
                _sshTunnel = new SshTunnel(
                    _dataHolder.Params.Value.GetParam("_ip"),
                    "tunnel_user",
                    _dataHolder.Params.Value.GetParamAsInt32("_ip_port"),
                    _dataHolder.Params.Value.GetParamAsInt32("_db_port"), 80,
                    privateKey);
                string error;
                if (!_sshTunnel.Start(out error))
                {
                    // Cuts off a trailing "More information" section so the state message keeps
                    // only the core error. The cut is made only when that marker starts after
                    // index 1.
                    int indexOfMoreInfo = error.IndexOf("More information");
                    if (indexOfMoreInfo > 1)
                    {
                        error = error.Substring(0, indexOfMoreInfo).Trim();
                    }
                    Program.Log.FatalFormat("Failed to create SSH channel: {0}", error);
                    _sshTunnel = null;
                    _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating,
                        string.Format(Resources.FaildSSHConnection, error));
                    // Pauses before reporting failure so a caller retrying in a loop does not
                    // reconnect immediately.
                    Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", READ_EVENTS_TIMEOUT_SEC));
                    return false;
                }
                Program.Log.Debug("SSH tunnel established successfully.");
                return true;
            }
            else
            {
                Program.Log.Debug("SSH tunnel not required.");
                return null;
            }
        }

        public bool connectDb()
        {
            // Two attempts. The first failure waits and retries; the second closes the tunnel and
            // marks the link lost.
            for (int i = 1; i <= 2; i++)
            {
                try
                {
                    Program.Log.InfoFormat("DbChannel Connecting (attempt {0}/{1})...", i, 2);
                    // A new connection object is built each attempt. The connection string is
                    // rebuilt too, so tunnel ports are read again.
                    _dbConnection = new MySqlConnection(buildConnectionString());
                    _dbConnection.Open();
                    Program.Log.Debug("DbChannel Connected.");
                }
                catch (Exception e)
                {
                    Program.Log.FatalFormat("Failed to connect to database. Exception: {0}", e.Message);
                    var ex = e as MySqlException;
                    if (ex != null)
                    {
                        // MySQL error numbers are mapped to readable log lines; any other number
                        // is logged as is.
                        switch (ex.Number)
                        {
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
                                Program.Log.FatalFormat("MySqlException.Number: {0}", ex.Number);
                                break;
                        }
                    }

                    if (i == 2)
                    {
                        // The tunnel is closed here so the next StartCommunication rebuilds
                        // everything from the SSH step.
                        safeCloseSSHTunnel();
                        _dataHolder.UpdateState(
                            LinkState.LINK_LOST, _dataHolder.Updating,
                            String.Format("{0}. {1}: {2}", Resources.FailToConnectToDatabase, Resources.Reason, e.Message));
                        Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", READ_EVENTS_TIMEOUT_SEC));
                        return false;
                    }
                    // Pause between the two attempts.
                    Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", READ_EVENTS_TIMEOUT_SEC) * 1000);
                    continue;
                }
                // Reached only after Open succeeded, ending the retry loop.
                break;
            }
            return true;
        }

        public bool connectTcp()
        {
            bool useSSH = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
            try
            {
                // A fresh channel each call, so a previous channel's state never carries over.
                _comChannel = new TcpChannel();
                var par = _dataHolder.Params;
                if (par == null || par.Value == null)
                    return false;

                string ip;
                int port;
                // With SSH, the channel connects to the tunnel's local end rather than the
                // controller's own address.
                if (useSSH)
                {
                    ip = "127.0.0.1";
                    port = _sshTunnel.SshPorts.TcpPort;
                }
                else
                {
                    ip = par.Value.GetParam("_ip");
                    port = par.Value.GetParamAsInt32("_ip_port");
                }

                _comChannel.Settings = new TcpChannel.TcpSettings
                {
                    Ip = ip,
                    Port = port
                };
                // Open timeout falls back to 5 when `_tcp_timeout` is not usable.
                _comChannel.Open(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 5));
            }
            catch (ChannelException ex)
            {
                // On a channel failure the DB connection and tunnel are both torn down, so the
                // link is rebuilt from scratch next time. Exceptions other than ChannelException
                // are not caught here.
                if (_dbConnection != null)
                {
                    _dbConnection.Close();
                }

                safeCloseSSHTunnel();
                Program.Log.FatalFormat("Failed to open TCP communication port. Exception was thrown. {0}", ex);
                _dataHolder.UpdateState(LinkState.LINK_LOST,
                    _dataHolder.Updating,
                    String.Format("{0}. {1}: {2}", Resources.FailToConnectTcp, Resources.Reason, ex.Message));
                Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", READ_EVENTS_TIMEOUT_SEC));
                return false;
            }
            return true;
        }

        private void safeCloseSSHTunnel()
        {
            if (_sshTunnel != null)
            {
                _sshTunnel.Stop();
                _sshTunnel = null;
            }
        }

        /// <summary>
        /// Tears down only a live or updating link; in other states it does nothing.
        /// </summary>
        public void StopCommunication()
        {
            if (_dataHolder.State == LinkState.LINK_SET || _dataHolder.State == LinkState.UPDATING)
            {
                safeCloseAllConnectionsAndGenerateLinkLost(true, null);
            }
        }

        /// <summary>
        /// One poll cycle. Any failed step closes all connections and generates link-lost, except
        /// zone and KONE refresh failures, which do the same but let the cycle continue.
        /// </summary>
        public void ReadEventsAndUpdateStates()
        {
            byte statusByte;
            byte[] SEQ;
            // SEQ is kept so the same status read can be acknowledged at the end.
            if (!readStatusByte(out statusByte, out SEQ))
            {
                Program.Log.Error("Failed to read status byte");
                safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                return;
            }
            // Events are read when bit0 is set, when `_hasEventsToRead` is still true, or when
            // more than 10 minutes have passed since
            // `_lastForcedEventUpdateTimeToKeepDbConnection`. For example, status 0x05 (bits 0 and
            // 2) reads events and later refreshes inputs.
            if (statusByte.GetBit(0) || _hasEventsToRead
                || (DateTime.Now - _lastForcedEventUpdateTimeToKeepDbConnection).TotalMinutes > 10)
            {//bit0 - new event       
                if (!readEvents())
                {
                    Program.Log.Error("Failed to read events or update states.");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                    return;
                }
            }

            // Children are told the parent state after events are processed and before the
            // per-group refreshes.
            _children.ForEach(ch => ch.ParentStateUpdated(_dataHolder.State));


            // Readers are refreshed for either bit1 or bit4.
            if (_forceUpdateState || statusByte.GetBit(1) || statusByte.GetBit(4))
            {//bit1 - readers update //bit4 - readers Turnstiles
                if (!updateReadersStates())
                {
                    Program.Log.Error("Failed to update readers states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                    return;
                }
            }
            if (_forceUpdateState || statusByte.GetBit(2))
            {//bit2 - inputs update
                if (!updateInputsStates())
                {
                    Program.Log.Error("Failed to update inputs states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                    return;
                }
            }
            if (_forceUpdateState || statusByte.GetBit(3))
            {//bit3 - outputs update
                if (!updateOutputsStates())
                {
                    Program.Log.Error("Failed to update outputs states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                    return;
                }
            }
            if (_forceUpdateState || statusByte.GetBit(5))
            {//bit5 - zones update
                // A zone failure closes the link but does not return, so the later steps still run
                // in this cycle.
                if (!updateZonesStates())
                {
                    Program.Log.Error("Failed to update zones states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                }
            }
            if (_forceUpdateState || statusByte.GetBit(6))
            {//bit6 - KONE groups update
                if (!updateEvriDorsStates())
                {
                    Program.Log.Error("Failed to update KONE states");
                    safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                }
            }

            if (_forceUpdateState || statusByte.GetBit(7))
            {//bit7 - debug update
                // Bit7 triggers a fatal-error read for all known script ids, not only those in
                // debug mode.
                readFatalErrors(Scripts.Inst.GetScriptIds());
            }
            // Early returns above skip this line, so a forced refresh stays pending and is retried
            // on the next cycle.
            _forceUpdateState = false;
            // A zero status byte needs no acknowledgement. Any non-zero value is cleared with the
            // SEQ read at the start of this cycle.
            if (statusByte != 0 && !clearStatusByte(SEQ))
            {
                Program.Log.Error("Failed to clear status byte");
                safeCloseAllConnectionsAndGenerateLinkLost(true, null);
            }
        }

        /// <summary>
        /// Host and port come from the tunnel's local database port when SSH is on, and from the
        /// `_ip` and `_db_port` parameters otherwise.
        /// </summary>
        private string buildConnectionString()
        {
            Msg par = _dataHolder.Params.Value;
            string ip;
            string port;
            if (par.GetParamAsBool("_use_ssh"))
            {
                ip = "127.0.0.1";
                if (_sshTunnel == null)
                {
                    // connectDb catches this like any other open failure, so a missing tunnel uses
                    // up one connection attempt.
                    throw new Exception("Initialization error! Reconnect...");
                }
                port = _sshTunnel.SshPorts.DbPort.ToString();
            }
            else
            {
                ip = par.GetParam("_ip");
                port = par.GetParam("_db_port");
            }
            string database = "dbNAS";
            string user = "dbUser";
            string password = "<DB_PASSWORD>";
            // Connection timeout falls back to 15 and command timeout to 30 when the parameters
            // are not usable.
            int connTimeout = _dataHolder.TryGetPositiveIntegerParam("_db_conn_timeout", 15);
            int commTimeout = _dataHolder.TryGetPositiveIntegerParam("_db_command_timeout", DEACTIVATE_DEBUG_MODE_AFTER);
            return string.Format("SERVER={0};PORT={1};DATABASE={2};UID={3};PASSWORD={4};Connection Timeout={5};default command timeout={6};SslMode=None;",
                ip, port, database, user, password, connTimeout, commTimeout);
        }

        /// <summary>
        /// Sends the SEQ bytes back with the clear request; any response at all counts as success.
        /// </summary>
        private bool clearStatusByte(byte[] SEQ)
        {
            ClearStatusBytePacket req = new ClearStatusBytePacket(ADDRESS, SEQ);
            Packet pResp = executeCommand(req, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
            return pResp != null;
        }

        /// <summary>
        /// A valid reply has at least 3 bytes: byte 0 is the status, and bytes 1 and 2 are the
        /// sequence later echoed by clearStatusByte. Anything shorter is treated as a failed read.
        /// </summary>
        private bool readStatusByte(out byte statusByte, out byte[] SEQ)
        {
            ReadStatusBytePacket req = new ReadStatusBytePacket(ADDRESS);
            Packet pResp = executeCommand(req, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
            if (pResp == null || pResp.Command.Length < 3)
            {
                statusByte = 0;
                SEQ = null;
                return false;
            }
            statusByte = pResp.Command[0];
            SEQ = new byte[2] { pResp.Command[1], pResp.Command[2] };
            return true;
        }

        /// <summary>
        /// Reacts that fail inside handleControllerReact are collected and put back on the shared
        /// queue only after the drain finishes. Requeueing them during the loop would make
        /// TryDequeue return them again and never end.
        /// </summary>
        public void ExecuteCommands()
        {
            Queue<Msg> delayedReacts = new Queue<Msg>();
            Msg msg;
            while (_dataHolder.Reacts.TryDequeue(out msg))
            {
                // Either action forces a full state refresh on the next poll.
                if (msg.Action == "INIT" || msg.Action == "SET_PARAMS")
                {
                    _forceUpdateState = true;//workaround
                }
                try
                {
                    switch (msg.SourceType)
                    {
                        // Only controller-level reacts can be deferred: a false return keeps them
                        // for a later call. Source types not listed below are dequeued and
                        // ignored.
                        case "MELSANIA":
                            if (!handleControllerReact(msg))
                            {//Saving react to execute after connection restored;
                                Program.Log.InfoFormat("Saving react to execute after connection restored: {0}", msg.ToString());
                                delayedReacts.Enqueue(msg);
                            }
                            break;
                        case "MELSANIA_READER":
                            handleReaderReact(msg);
                            break;
                        case "MELSANIA_INPUT":
                            handleInputReact(msg);
                            break;
                        case "MELSANIA_IO16":
                            handleIoxWindaReact(msg);
                            break;
                        case "MELSANIA_VIRTUAL_READER":
                            handleVirtualReaderReact(msg);
                            break;
                        case "MELSANIA_OUTPUT":
                            handleOutputReact(msg);
                            break;
                        case "MELSANIA_ZONE":
                            handleZoneReact(msg);
                            break;
                        case "MELSANIA_KONE_GROUP":
                            handleKoneGroupReact(msg);
                            break;
                        case "CYROVEX_SCRIPT":
                            handleScriptReact(msg);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to execute command. Msg: {0} Exception: {1}", msg, ex);
                    _dataHolder.SendCommandResult(msg, false, null, ex.Message);
                }
            }
            while (delayedReacts.Count > 0)
            {
                _dataHolder.Reacts.Enqueue(delayedReacts.Dequeue());
            }

            // restoreDelayDisconnectionToDefault runs at the end of each call only while the link
            // is set.
            if (_dataHolder.State == LinkState.LINK_SET)
            {
                restoreDelayDisconnectionToDefault();
            }
        }

        /// <summary>
        /// Handles at most one delayed react per call and ignores its boolean result.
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
        /// Builds the list of state strings for this controller. When anything besides the link
        /// state is present, LINK_SET is dropped. For example, AC and DR set while linked gives
        /// ["AC","DR"], and nothing set gives ["LINK_SET"].
        /// </summary>
        public void SendStateToIntellect()
        {
            List<string> toSend = new List<string>();
            if (_state.Ac)
            {
                toSend.Add("AC");
            }
            if (_state.Bat)
            {
                toSend.Add("BAT");
            }
            if (_state.Dr)
            {
                toSend.Add("DR");
            }
            if (_state.Tmp)
            {
                toSend.Add("TMP");
            }
            if (_state.Dec)
            {
                toSend.Add("DEC_OFF");
            }
            if (_dataHolder.Updating)
            {
                toSend.Add("UPDATING");
            }
            toSend.Add(_dataHolder.State.ToString());

            List<string> toSendChecked;

            if (toSend.Count == 1)
            {
                toSendChecked = toSend;
            }
            else
            {
                toSendChecked = new List<string>();
                // Removes only LINK_SET; other link states such as LINK_LOST stay in the list.
                toSendChecked = toSend.FindAll(v => v != LinkState.LINK_SET.ToString());
            }

            var chParams = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
            var chSshStatus = _sshTunnel != null;

            // With SSH configured and a tunnel running, LINK_SET is reported as LINK_SET_SECURED.
            // After the filter above, that can only happen when it is the sole entry.
            if ( chParams && chSshStatus)
            {
               toSendChecked = toSendChecked.Select(s => s.Replace(LinkState.LINK_SET.ToString(), LinkState.LINK_SET_SECURED.ToString())).ToList();
            }

            StatesManager.Inst.UpdateState(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, toSendChecked.ToArray());
        }

        /// <summary>
        /// Runs after a link comes up. A failed time send or description read is reported as an
        /// error message and does not stop the other step.
        /// </summary>
        private void sendTimeAndReadDescription()
        {
            Thread.Sleep(250);
            delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, false);
            if (sendTime())
            {
                Program.Log.InfoFormat("sendTime success");
            }
            else
            {
                _dataHolder.SendErrorMessage(Resources.FailUpdateTime);
            }

            Thread.Sleep(250);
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
        /// On a new link, time and description are pushed first, then children, the site manager
        /// (if any) and ZoneStorage learn the new state. A full refresh is queued for the next
        /// poll.
        /// </summary>
        public void OnLinkStateChanged()
        {
            if (_dataHolder.State == LinkState.LINK_SET)
            {
                sendTimeAndReadDescription();
            }

            _children.ForEach(ch => ch.ParentStateUpdated(_dataHolder.State));
            SiteManager manager = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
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

            ZoneStorage.Instance.OnNewEvent(new ControllerLinkStateChangedEvent(_dataHolder.Params.Value.SourceId, _dataHolder.State));
            _forceUpdateState = true;
        }

        /// <summary>
        /// Parameter names that, by this method's name, concern the connection.
        /// </summary>
        public List<string> GetConnectionRelatedParameters()
        {
            return new List<string>() { "_ip", "_ip_port", "_db_port", "_disable_connection" };
        }

        public void UpdateDateTimeIfNeeded()
        {
            if (_fake_hw_reset)
            {
                UpdateDateTimeWithFakeHwReset();
                return;
            }

            // For example, a last update at 08:00 checked at 12:30 is 4.5 hours, above 4, so time
            // is sent. The timestamp moves even when sending fails, so the next try waits another
            // full interval.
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

        /// <summary>
        /// Does nothing unless `_fake_hw_reset` is set. After a successful time send it runs the
        /// field update and wait below, and only on Success emits CMD_DONE with SEND_TIME.
        /// </summary>
        public void UpdateDateTimeWithFakeHwReset()
        {
            if (!_fake_hw_reset)
            {
                return;
            }

            delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER);
            if (sendTime())
            {
                Program.Log.Info("Time updated after receiving event with time from the future");
                Thread.Sleep(MIN_VIRTUAL_READER_NUMBER);
                // Passes the gc_scripts table, the fields and value 101, and a limit of 30000 ms.
                // Timeout and Failure are only logged.
                var updateResult = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 101, "paramValue1", "nas_mode", 30000 /*30 sec*/);
                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        Program.Log.WarnFormat("Failed FAKE_HW_RESET. Result: {0}", updateResult.ToString());
                        break;
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("FAKE_HW_RESET was done successfully");
                        Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CMD_DONE");
                        msg.SetParam("param0", "SEND_TIME");
                        _eventSender.SendEvent(msg);
                        break;
                }
            }
            else
            {
                Program.Log.Warn("Failed to update time in UpdateDateTimeWithFakeHwReset");
            }
            // The timestamp and delayDissconnection value are reset even when sending failed.
            _lastUpdateTime = DateTime.Now;
            delayDissconnection(DEFAULT_DELAY_DISCONNECTION_TIME);
        }

        /// <summary>
        /// Maps reader react action names to command codes.
        /// </summary>
        private readonly Dictionary<string, int> READER_REACT_TO_CODE = new Dictionary<string, int>()
        {
            {"OPEN_FOR_TIME", 0xA0},
            {"OPEN", 0xB0},
            {"CLOSE", 0xC0},
            {"LOCK", 0xD0},
            {"UNLOCK", 0xD2},
        };

        /// <summary>
        /// Maps access event codes to localized descriptions; codes missing from the map have no
        /// entry here.
        /// </summary>
        private readonly Dictionary<int, string> _accessInEventCodeToDescr = new Dictionary<int, string>()
        {
            {1, Resources.AccessInEventCode1},
            {2, Resources.AccessInEventCode2},
            {5, Resources.AccessInEventCode5},
            {6, Resources.AccessInEventCode6},
            {11, Resources.AccessInEventCode11},
            {12, Resources.AccessInEventCode12},
            {9, Resources.AccessInEventCode9},
            {10, Resources.AccessInEventCode10},
            {254, Resources.AccessInEventCode254},
        };
        
        private readonly List<AccessRequestStruct> _secondFactorWaitingList = new List<AccessRequestStruct>();
        private readonly List<AccessRequestStruct> _accessRequestList = new List<AccessRequestStruct>();
        private DateTime _lastUpdateTime = DateTime.Now;
        private DateTime _lastForcedEventUpdateTimeToKeepDbConnection = DateTime.Now;
        /// <summary>
        /// Starts true, so the first poll reads events even if status bit0 is clear.
        /// </summary>
        private bool _hasEventsToRead = true;

        private bool _autoReaderFwVersionUpdate = true;

        /// <summary>
        /// ReadDebugInfo returns early while this list is empty.
        /// </summary>
        private List<string> _debugScriptIds = new List<string>();
        private ConcurrentDictionary<string, string> _readerAndUserActionToParam2 = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Special input numbers mapped to the same names SendStateToIntellect uses for the
        /// controller flags.
        /// </summary>
        private readonly Dictionary<int, string> _specialInputNumber2Name = new Dictionary<int, string>()
        { 
            {1, "BAT" },
            {2, "AC" },
            {3, "TMP" },
            {4, "DR" },
        };

        /// <summary>
        /// Runs the debug-mode and expiry checks first, then forwards up to 50 of the oldest
        /// `jsDebug` rows for scripts in debug mode. Rows are deleted only after they are sent.
        /// Larger backlogs drain across later calls.
        /// </summary>
        public void ReadDebugInfo()
        {
            checkIfItsTimeToDisableDebugMode();

            checkExpiredDebugData();

            if (_debugScriptIds.Count == 0)
            {
                return;
            }

            readFatalErrors(_debugScriptIds);

            var whereClause = buildWhereClause("fileName", _debugScriptIds);

            MySqlCommand cmd = _dbConnection.CreateCommand();
            cmd.CommandText = string.Format("SELECT {0},{1},{2},{3},{4} FROM {5} {6} ORDER BY {7} LIMIT {8}",
                "id","time", "fileName", "line", "message", "jsDebug", whereClause, "id", READ_EVENT_COUNT);
                try
            {
                var ids = new List<string>();
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ids.Add(reader["id"].ToString());
                        Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "JS_DEBUG_ROW");
                        // Angle brackets in the message are replaced with braces before sending.
                        msg.SetParam("message", reader["message"].ToString().Replace('<', '{').Replace('>', '}'));
                        msg.SetParam("filename_script_id", reader["fileName"].ToString());
                        msg.SetParam("line", reader["line"].ToString());
                        msg.SetParam("datetime", reader.GetDateTime("time").ToString("yyyy-MM-dd HH:mm:ss.fff"));
                        _eventSender.SendEvent(msg);
                    }
                }

                // Deletes exactly the ids that were forwarded, so a failure during reading leaves
                // those rows for the next call.
                if (ids.Count > 0)
                {
                    cmd = _dbConnection.CreateCommand();
                    cmd.CommandText = string.Format("DELETE FROM {0} {1}", "jsDebug", buildWhereClause("id", ids));
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", cmd.CommandText, ex.Message);
            }
        }

        /// <summary>
        /// Each script whose debug mode has been active for more than 30 days gets an update
        /// message setting `_debug_mode` to 0.
        /// </summary>
        private void checkIfItsTimeToDisableDebugMode()
        {
            Scripts.Inst.GetScriptIds().ForEach(scriptId =>
            {
                Script script = Scripts.Inst.GetParams(scriptId);
                if (script != null)
                {
                    DateTime? debugModeActivationTime = script.GetWhenDebugModeWasActivated();
                    if (debugModeActivationTime != null)
                    {
                        // Math.Abs also counts an activation time lying more than 30 days in the
                        // future.
                        if (Math.Abs((DateTime.Now - debugModeActivationTime.Value).TotalDays) > DEACTIVATE_DEBUG_MODE_AFTER)
                        {
                            Msg msg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage("CYROVEX_SCRIPT", scriptId, new Dictionary<string, object> { { "_debug_mode", 0 } });
                            Program.Log.InfoFormat("Debug mode activated longer than 30 days. ScriptId: {0}", scriptId);
                            _eventSender.SendEvent(msg);
                        }
                    }
                }
               
            });
        }

        /// <summary>
        /// Runs at most once per 24 hours. The timestamp is stored only when both checks succeed,
        /// so a failed sweep is retried on the next call.
        /// </summary>
        private void checkExpiredDebugData()
        {
            if (_checkOldDebugLogsLastTime != null)
            {
                if ((DateTime.Now - _checkOldDebugLogsLastTime.Value).TotalHours < 24)
                {
                    return;
                }
            }
            // The single & runs both checks even when the first returns false.
            if (checkExpiredDebugLogs() & checkExpiredFatalErrors())
            {
                _checkOldDebugLogsLastTime = DateTime.Now;
            }
        }
        
        private bool checkExpiredDebugLogs()
        {
            bool completedSuccessfully = true;
            foreach (var scriptId in Scripts.Inst.GetScriptIds())
            {
                Script script = Scripts.Inst.GetParams(scriptId);
                if (script != null)
                {
                    // Per-script retention in days, compared with TIMESTAMPDIFF(DAY, time, NOW()).
                    int removeOlderThan = script.GetParamInt("_remove_older_than");

                    MySqlCommand cmd = _dbConnection.CreateCommand();
                    // Selects at most 50 expired rows for this script, oldest first; placeholder 4
                    // is the fileName column.
                    cmd.CommandText = string.Format("SELECT * FROM {0} WHERE TIMESTAMPDIFF(DAY, {1}, NOW()) > {2} AND {4} = @scriptId ORDER BY {1} LIMIT {3}",
                        "jsDebug", "time", removeOlderThan, LIMIT_FOR_EXPIRED_DEBUG_RAWS, "fileName");
                    cmd.Parameters.AddWithValue("@scriptId", scriptId);
                    var dataToLog = new List<Tuple<string, string, string, string, string>>();
                    try
                    {
                        var ids = new List<string>();
                        using (MySqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                dataToLog.Add(new Tuple<string, string, string, string, string>(
                                    reader["id"].ToString(), reader["time"].ToString(),
                                    reader["fileName"].ToString(), reader["line"].ToString(),
                                    reader["message"].ToString()));
                                ids.Add(reader["id"].ToString());
                            }
                        }
                        if (ids.Count > 0)
                        {
                            var whereClause = buildWhereClause("id", ids);
                            // The parameter is cleared before the same command object is reused
                            // for the DELETE.
                            cmd.Parameters.Clear();
                            cmd.CommandText = string.Format("DELETE FROM {0} {1}", "jsDebug", whereClause);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception e)
                    {
                        Program.Log.InfoFormat("Failed to check expired debug data. Ex: {0}", e.ToString());
                        // The first database error ends the whole sweep as failed, and the
                        // remaining scripts are skipped.
                        return false;
                    }
                    // Removed rows are logged only after the delete succeeded.
                    dataToLog.ForEach(item => { Program.Log.InfoFormat("Expired raw from {0} was removed. Data: {1}|{2}|{3}|{4}|{5}",
                         "jsDebug", item.Item1, item.Item2, item.Item3, item.Item4, item.Item5); });

                    if (dataToLog.Count > 0)
                    {
                        var message = String.Format("{0} raws from {1} related to script {2} were removed",
                            dataToLog.Count, "jsDebug", scriptId);
                        var msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                        msg.SetParam("param0", message);
                        _eventSender.SendEvent(msg);
                    }
                    // A batch of 0 or exactly 50 rows leaves the result true. Any other non-zero
                    // count sets it to false, so the 24-hour timestamp is not saved.
                    if (dataToLog.Count != 0 && dataToLog.Count != LIMIT_FOR_EXPIRED_DEBUG_RAWS)
                    {
                        completedSuccessfully = false;
                    }
                }
            }
            return completedSuccessfully;
        }

        private List<OnlineModeZoneRequest> _onlineModeRequests = new List<OnlineModeZoneRequest>();

        private List<OnlineModeZoneRequestToOperator> _onlineModeZoneRequestsToOperator = new List<OnlineModeZoneRequestToOperator>();

        private Dictionary<string, DateTime> _readerToLastDisarm = new Dictionary<string, DateTime>(); 

        /// <summary>
        /// Starts at the default delay.
        /// </summary>
        private int _lastDelayDisconnectionValue = DEFAULT_DELAY_DISCONNECTION_TIME;

        private Random _random = new Random();
    }
}
