/*
 * Drives one networked access-control device over a Thrift binary socket as a node under
 * RalsalioRoot. Host messages, SprParser dynamic events and extension-session capture requests are
 * turned into ICommands placed on a BlockingCollection. A single background thread, created by
 * start and ended by stop, takes them one at a time, sends them through the Thrift client and
 * forwards any reply upward. When connected with nothing queued, that thread polls the device log
 * with CmGetLog; when not connected, it keeps reopening the socket. DeviceState holds the
 * CONNECTED/DISCONNECTED main state and alarm flags, and each OnChangeStates event is reported
 * through setState.
 */
using DRAREREX.Misc;
using static MA5G_generic_commands;
using Newtonsoft.Json;
using QuadeDor.Interfaces;
using QuadeDor.RalsalioLite_run;
using SharpHandlers;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;

using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

using ralsalio = QuadeDor.RalsalioLite_run.Properties.Resources;

namespace QuadeDor
{
    internal class RalsalioLiteServer : TreeBase, ISendMsg
    {
        /// <summary>
        /// Door-open time passed to CmOpenDoor, refreshed in start and on every onSetParams.
        /// </summary>
        private int _timeoutOpenDoor;
        /// <summary>
        /// True while the worker loop should run: set at the end of a successful start, cleared in
        /// stop. It also makes start a no-op when already running.
        /// </summary>
        private bool _isEnabled;
        /// <summary>
        /// Producers are the message, session and SprParser handlers; the worker thread is the only
        /// taker, and reconnectTransport drains it on that same thread.
        /// </summary>
        private BlockingCollection<ICommands> _commandsQueue;
        private Thread _threadQueue;
        private TTransport _transport;
        private TProtocol _protocol;
        private Client _client;
        /// <summary>
        /// Filled by CmEnroll during a capture, cleared when a new extension session is claimed,
        /// and read by processCaptureResult.
        /// </summary>
        private List<Template> _templates;
        private RalsalioLiteRegistry _registry;
        private DeviceState _deviceState;
        /// <summary>
        /// False until the first successful reconnectTransport after start; it decides whether
        /// queued commands survive a connect.
        /// </summary>
        private bool _hasConnected;

        /// <summary>
        /// Dynamic directory updates are queued only while the worker runs and the acs_dynamic
        /// parameter is true.
        /// </summary>
        private bool _acsDynamic { get { return _isEnabled && DrarerexParams.GetParamAsBool("acs_dynamic"); } }
        /// <summary>
        /// The single extension session allowed to capture; messages from any other session are
        /// answered Busy.
        /// </summary>
        private ISession _extSession;
        internal SprParser SPR { get { return SprParser.Get(); } }
        /// <summary>
        /// The SprParser handlers are attached here, but they drop events while _acsDynamic is
        /// false, which covers any event raised before start.
        /// </summary>
        internal RalsalioLiteServer(Msg msg) : base(msg)
        {
            _commandsQueue = new BlockingCollection<ICommands>();
            _templates = new List<Template>();
            _deviceState = new DeviceState(string.Empty);
            _deviceState.OnChangeStates += setState;
            initExtentionManager();
            SPR.OnUserDynamic += onUserDynamic;
            SPR.OnLevelDynamic += onLevelDynamic;
            SPR.OnTimeZoneDynamic += onTimeZoneDynamic;
        }

        protected override void onInit(Msg message)
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] onInit");
            base.onInit(message);
            // Registry key is the root id and this node's id joined by a dot.
            _registry = new RalsalioLiteRegistry(base.GetParent<RalsalioRoot>().CoreId + "." + CoreId);

            // Starting DISCONNECTED makes the worker connect before it takes any queued command.
            _deviceState.SetMainState("DISCONNECTED");
            restart();
        }

        protected override void onSetParams(Msg oldParams)
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] onSetParams");
            // Only an ip or port change restarts the link; the door timeout below is re-read on
            // any parameter change.
            if (DrarerexParams.GetParam("ip") != oldParams.GetParam("ip") ||
                DrarerexParams.GetParam("port") != oldParams.GetParam("port"))
            {
                restart();
            }
            _timeoutOpenDoor = DrarerexParams.GetParamAsInt32("timeout_open_door");
        }

        protected override void onMessage(Msg message)
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] onMessage " + message.Action + " primary state " + _deviceState.PrimaryState);
            // Commands are queued only while not DISCONNECTED; otherwise the host gets a SendError
            // system message and the action is dropped.
            if (_deviceState.PrimaryState != "DISCONNECTED")
            {
                switch (message.Action)
                {
                    case "READ_USER":
                        _commandsQueue.Add(new CmGetUsersBd(_client, DrarerexParams.GetParam("name"), CoreType, base.GetParent<RalsalioRoot>().CoreId + "." + CoreId, SprParser.Get(), this));
                        break;
                    case "SYNC_TIME":
                        _commandsQueue.Add(new CmSetDateTime(_client, this));
                        break;
                    case "WRITE_CFG":
                        writeCfg();
                        break;
                    case "READ_CFG":
                        _commandsQueue.Add(new CmGetConfig(_client, CoreType, CoreId, true));
                        break;
                    // Alarm processing is handled locally and sends nothing to the device.
                    case "PROCESS_ALARM":
                        clearStates();
                        break;
                    case "OPEN_DOOR":
                        _commandsQueue.Add(new CmOpenDoor(_client, _timeoutOpenDoor, this));
                        break;
                    case "OPEN_DOOR_LONG":
                        _commandsQueue.Add(new CmOpenDoorLong(_client, true));
                        break;
                    case "NORMAL_MODE":
                        _commandsQueue.Add(new CmOpenDoorLong(_client, false));
                        break;
                    case "CLEAR_LOG":
                        _commandsQueue.Add(new CmClearLog(_client, _registry));
                        break;
                    case "WRITE_SPR":
                        // Only one full directory upload may wait in the queue. A second WRITE_SPR
                        // is refused with SprSendError until the worker has taken the first,
                        // because TryTake removes it and Any no longer sees it.
                        if (_commandsQueue.Any(p => p is CmSetInitUsersAndSchedul) == false)
                        {
                            // When check_clear_log is set, the log clear is queued ahead of the
                            // upload, so it runs first.
                            if (DrarerexParams.GetParamAsBool("check_clear_log"))
                            {
                                _commandsQueue.Add(new CmClearLog(_client, _registry));
                            }
                            _commandsQueue.Add(new CmSetInitUsersAndSchedul(RalsalioUtils.AssociateUsersToTimeZone(CoreId, null),
                                _client, SprParser.Get(), this, (SigmaType)DrarerexParams.GetParamAsInt32("ralsalio_type"), false));
                        }
                        else
                        {
                            SendMessage("SYSTEM_MESSAGE", ralsalio.SprSendError);
                        }
                        break;
                }
            }
            else
            {
                SendMessage("SYSTEM_MESSAGE", ralsalio.SendError);
            }
        }

        protected override void onDisable()
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] onDisable");
            stop();
        }

        public override void Release()
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] Release");

            stop();
        }

        protected override void onExtentionSessionStarted(ISession session, Msg message)
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] onExtentionSessionStarted");
            // The first session claims the device and resets the captured templates; a later
            // session leaves the owner and the templates unchanged.
            if (_extSession == null)
            {
                _extSession = session;
                _templates.Clear();
            }
        }

        protected override void onExtentionSessionEnded(ISession session)
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] onExtentionSessionEnded");
            
            // Only the end of the owning session cancels the device operation and frees the slot
            // for another session.
            if (_extSession == null || session != _extSession)
                return;
            reconnectRalsalio();
            _extSession = null;
        }

        protected override bool onExtentionInvalidSessionMessage(string action, out Msg responseMessage)
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] onExtentionInvalidSessionMessage " + action);

            // Returning true with this CAPTURE_FAILED message tells the caller to send it as the
            // reply.
            responseMessage = new Msg(string.Empty, string.Empty, "CAPTURE_FAILED");

            responseMessage.SetParam("result", "Session has not been initialized! Please restart.");
            return true;
        }

        protected override void onExtentionSessionMessage(ISession session, Msg message)
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] onExtentionSessionMessage " + message.Action);

            if (_extSession == null || session != _extSession)
            {
                sendExtentionMessage(session, "CAPTURE_FAILED", "result", "Busy");
                return;
            }

            switch (message.Action)
            {
                case "SECOND_CAPTURE":
                case "START_CAPTURE":
                    {
                        sbyte fingerprint_count = 0;
                        sbyte first_fingerprint = 0;
                        var fingerprint_countStr = message.GetParam("count_fingerprint");
                        var first_fingerprintStr = message.GetParam("first_fingerprint");

                        // Both values must parse as sbyte (-128..127). For example, count "2" with
                        // first "0" queues a CmEnroll, while a non-numeric value cancels the
                        // device operation instead.
                        if (sbyte.TryParse(fingerprint_countStr, out fingerprint_count) && 
                            sbyte.TryParse(first_fingerprintStr, out first_fingerprint))
                        {
                            _commandsQueue.Add(new CmEnroll(_client, message, _templates, this, fingerprint_count, first_fingerprint, false));
                        }
                        else
                        {
                            reconnectRalsalio();
                        }
                        break;
                    }
                case "GET_CAPTURE_RESULT":
                    {
                        processCaptureResult();
                        break;
                    }
                case "STOP_CAPTURE":
                    {
                        // Stopping a capture only cancels the device operation; the session stays
                        // owned until it ends.
                        reconnectRalsalio();
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns at once if already enabled, so a caller must stop first, as restart does. The
        /// TSocket is only constructed here, with a 25000 ms timeout, and is opened later by the
        /// worker in reconnectTransport. The CmSetConfig enabling ucc.check_access_schedule is
        /// queued before the thread starts. The first connect does not drain the queue, so that
        /// command is sent right after linking. If construction throws, _isEnabled stays false and
        /// no thread is created.
        /// </summary>
        private void start()
        {
            Trace.TraceInformation(string.Format("[ralsalio:{0}] start enabled={1}", CoreId, _isEnabled));
            if (_isEnabled)
                return;
            try
            {
                _transport = new TSocket(DrarerexParams.GetParam("ip"), DrarerexParams.GetParamAsInt32("port"), 25000);
                _protocol = new TBinaryProtocol(_transport);
                _client = new Client(_protocol);
                _timeoutOpenDoor = DrarerexParams.GetParamAsInt32("timeout_open_door");
                _commandsQueue.Add(new CmSetConfig(_client, new Dictionary<string, Variant>
                                {
                                    { "ucc.check_access_schedule", new Variant(){ Int32_value = 1 } }
                                }, this));

                _isEnabled = true;
                _hasConnected = false;
                _threadQueue = new Thread(processCommandQueue);
                _threadQueue.IsBackground = true;
                _threadQueue.Start();
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio:" + CoreId + "] start: " + ex.Message);
            }
        }

        /// <summary>
        /// Clearing _isEnabled lets the loop leave at its next check; the join waits up to 5 s
        /// before aborting. Each step catches its own errors, so the transport is still closed when
        /// the abort fails. The command queue is not emptied, and the first connect after a restart
        /// keeps what it holds.
        /// </summary>
        private void stop()
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] stop");
            _isEnabled = false;

            try
            {
                if (_threadQueue != null && _threadQueue.IsAlive)
                {
                    if (_threadQueue.Join(5000) == false)
                    {
                        Trace.TraceWarning("[ralsalio:" + CoreId + "] stopThreadQueue: thread is not ending up. aborting...");
                        _threadQueue.Abort();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio:" + CoreId + "] stopThreadQueue: abort failed with " + ex.Message);
            }

            try
            {
                if (_transport != null && _transport.IsOpen == true)
                {
                    _transport.Close();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("[ralsalio:" + CoreId + "] stop transport error " + ex.Message);
            }
        }

        private void restart()
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] restart");
            stop();
            start();
        }

        /// <summary>
        /// Runs on the background thread while _isEnabled is true, sleeping 100 ms per pass. When
        /// not CONNECTED, each pass tries reconnectTransport instead of sending.
        /// </summary>
        private void processCommandQueue()
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] processCommandQueue begin");
            while (_isEnabled == true)
            {
                Thread.Sleep(100);

                if (_deviceState.PrimaryState == "CONNECTED")
                {
                    ICommands command;
                    // An empty queue turns into a log poll, and each CmGetLog waits another
                    // second. An idle connected device is therefore polled about every 1.1 s plus
                    // the send time.
                    if (_commandsQueue.TryTake(out command) == false)
                    {
                        command = new CmGetLog(_client, _registry, _deviceState, this, DrarerexParams.GetParamAsBool("check_clear_log"));
                    }
                    if (command is CmGetLog)
                    {
                        Thread.Sleep(1000);
                    }
                    Trace.TraceInformation("[ralsalio:" + CoreId + "] processCommandQueue sending " + command.GetType().Name);

                    var response = command.Send();

                    if (response != null)
                    {
                        // Replies are stamped with this node's type and id before being forwarded.
                        response.SourceType = CoreType;
                        response.SourceId = SourceId;

                        SendMessage(response);

                        // A DISCONNECTED reply switches the main state, so the next pass goes to
                        // reconnectTransport, after the current device operation has been
                        // cancelled.
                        if (response.Action == "DISCONNECTED")
                        {
                            _deviceState.SetMainState("DISCONNECTED");

                            SendMessage("SYSTEM_MESSAGE", ralsalio.LinkDisc);

                            reconnectRalsalio();
                        }
                    }
                }
                else if (reconnectTransport())
                {
                    // Reached only after a successful reopen; a failed attempt is simply retried
                    // on the next pass.
                    _deviceState.SetMainState("CONNECTED");

                    SendMessage("SYSTEM_MESSAGE", ralsalio.LinkCon);
                }
            }
            Trace.TraceInformation("[ralsalio:" + CoreId + "] processCommandQueue end");
        }

        /// <summary>
        /// Closes and reopens the same TSocket, pausing 100 ms before the open and 1.5 s after it
        /// before reporting success. An exception from Close or Open returns false and leaves the
        /// queue and _hasConnected untouched.
        /// </summary>
        private bool reconnectTransport()
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] reconnectTransport");
            try
            {
                _transport.Close();
                Thread.Sleep(100);

                _transport.Open();

                Thread.Sleep(1500);

                // Pending commands from before a drop are discarded; the first link after start
                // keeps the start-up configuration.
                if (_hasConnected)
                {
                    ICommands dropped;
                    while (_commandsQueue.TryTake(out dropped)) { }
                }
                _hasConnected = true;

                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio:" + CoreId + "] reconnectTransport: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Does not reopen the socket: when it is open, it asks the device to cancel its current
        /// operation and waits 1 s. When the socket is closed it only logs. Errors are logged and
        /// swallowed.
        /// </summary>
        private void reconnectRalsalio()
        {
            Trace.TraceInformation("[ralsalio:" + CoreId + "] reconnectRalsalio");
            try
            {
                if (!_transport.IsOpen)
                {
                    Trace.TraceWarning("[ralsalio:" + CoreId + "] reconnectRalsalio transport is closed");
                    return;
                }
                _client.cancel_operation();
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio:" + CoreId + "] reconnectRalsalio: " + ex.Message);
            }
        }

        private void onTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            if (_acsDynamic == false)
                return;
            // A non-null ObjNew means an added or changed time zone is sent; otherwise ObjOld is
            // deleted from the device.
            if (e.ObjNew != null)
            {
                _commandsQueue.Add(new CmSetSchedule(new List<Timezone>() { e.ObjNew }, _client, SprParser.Get()));
            }
            else
            {
                _commandsQueue.Add(new CmDeleteSchedule(new List<Timezone>() { e.ObjOld }, _client));
            }
        }

        private void onLevelDynamic(object sender, DynamicArgs<Level> e)
        {
            if (_acsDynamic == false)
                return;
            // A level matters only if this access point, by id and type, is in it before or after
            // the change; the device's user ids are then requested through CmGetIdUsers.
            if ((e.ObjNew != null && e.ObjNew.AccessPoints.Any(ap => ap.Id == CoreId && ap.Type == CoreType))  ||
                (e.ObjOld != null && e.ObjOld.AccessPoints.Any(ap => ap.Id == CoreId && ap.Type == CoreType)))
            {
                _commandsQueue.Add(new CmGetIdUsers(_client, CoreId, this, (SigmaType)DrarerexParams.GetParamAsInt32("ralsalio_type")));
            }
        }

        private void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            if (_acsDynamic == false)
                return;
            // Same pattern as time zones: a new or changed user is sent with its time-zone
            // associations, and a removed user is deleted by ObjOld's id.
            if (e.ObjNew != null)
            {
                var userToTz = RalsalioUtils.AssociateUsersToTimeZone(CoreId, new List<User>() { e.ObjNew });
                _commandsQueue.Add(new CmSetUser(userToTz, _client, SprParser.Get(), this, (SigmaType)DrarerexParams.GetParamAsInt32("ralsalio_type"), false));
            }
            else
            {
                _commandsQueue.Add(new CmDeleteUsers(new List<string>() { e.ObjOld.Id }, _client));
            }
        }

        public void SendExtensionMessage(string action, IDictionary<string, object> param = null)
        {
            // The session is copied to a local first, so a session ending between the check and
            // the send cannot pass null; without a session the message is dropped.
            var session = _extSession;
            if (session != null)
            {
                sendExtentionMessage(session, action, param);
            }
        }

        /// <summary>
        /// Maps host parameters one-to-one onto device configuration keys and queues them as a
        /// single CmSetConfig. It only runs after onMessage's connection check.
        /// </summary>
        private void writeCfg()
        {
            Dictionary<string, Variant> config = new Dictionary<string, Variant>
                {
                    { "tamper.state", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("enable_tamper") } },
                    { "tamper.action_erase_security_data", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("erase_security_data") } },
                    { "tamper.action_erase_biometrics", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("erase_biometric_data") } },
                    { "tamper.action_auth_iden", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("disable_biometric") } },
                    { "tamper.action_play_mmi", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("play_mmi") } },
                    { "tamper.alarm_interval", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("alarm_interval") } },
                    { "gpio.gpi_table_gpi_0", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("gpi0") } },
                    { "gpio.gpi_table_gpi_1", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("gpi1") } },
                    { "gpio.gpi_active_level", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("trigger_on") } },
                    { "gpio.gpo_0_duration", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("gpo0") } },
                    { "gpio.gpo_1_duration", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("gpo1") } },
                    { "gpio.gpo0_default_state", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("default_state_gpo0") } },
                    { "gpio.gpo1_default_state", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("default_state_gpo1") } },
                    { "gpio.sdac_door_unlock_dur", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("door_unlock_duration") } },
                    { "gpio.sdac_max_door_held_open_dur", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("door_held_open_duration") } },
                    { "gpio.sdac_rte_mode", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("request_to_exit_mode") } },
                    { "gpio.sdac_push_btn_mode", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("type_door") } },
                    { "gpio.sdac_rte_egress_timeout", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("egress_timeout") } },
                    { "gpio.tom_duration", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("time_override_mode_timeout") } },
                    { "ucc.check_expiry_date", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("check_expiry_date") } },
                    { "ucc.enable_timed_anti_passback", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("enable_timed_anti_passback") } },
                    { "auth_param.timed_anti_passback_same_user_timeout", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("timed_anti_passback_timeout") } },
                    { "gpio.func_mode", new Variant(){ Int32_value = DrarerexParams.GetParamAsInt32("enable_general_purpose") == 1? 2 : 0 } }
                };

            // enable_general_purpose sets two things. A value of 1 gives gpio.func_mode 2 without
            // gpi_duration. A value of 0 gives func_mode 0 plus gpi_duration from min_duration.
            if (DrarerexParams.GetParamAsInt32("enable_general_purpose") == 0)
            {
                config.Add("gpio.gpi_duration", new Variant() { Int32_value = DrarerexParams.GetParamAsInt32("min_duration") });
            }

            _commandsQueue.Add(new CmSetConfig(_client, config, this) );
        }

        /// <summary>
        /// Success needs exactly four templates: the list is serialized to JSON, UTF-8 encoded and
        /// Base64 encoded into second_template. Any other count, more than four included, sends
        /// only the error description. Nothing is sent if no session is active.
        /// </summary>
        private void processCaptureResult()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            int templateCount = _templates.Count;
            if (templateCount == 4)
            {
                parameters.Add("result_description", ralsalio.SuccessfulReadingOfBiometrics);
                string jsonString = JsonConvert.SerializeObject(_templates);
                string encodedJsonString = Convert.ToBase64String(Encoding.UTF8.GetBytes(jsonString));
                parameters.Add("second_template", encodedJsonString);
            }
            else
            {
                parameters.Add("result_description", ralsalio.ErrorlReadingOfBiometrics);
            }
            SendExtensionMessage("CAPTURE_RESULT", parameters);
        }

        /// <summary>
        /// Drops the HELD and CRACKED alarm flags, then announces AlarmProc with a system message
        /// sent directly through TreeBase.SendMessage.
        /// </summary>
        private void clearStates()
        {
            _deviceState.RemoveState("HELD");
            _deviceState.RemoveState("CRACKED");

            Msg m = new DRAREREX.Misc.Msg(CoreType, CoreId, "SYSTEM_MESSAGE");
            m.SetParam("param0", ralsalio.AlarmProc);
            TreeBase.SendMessage(m);
        }

        /// <summary>
        /// Handler for DeviceState.OnChangeStates. The sender must be a DeviceState, and whatever
        /// GetStates returns is sent as one set-state message.
        /// </summary>
        private void setState(object sender, EventArgs e)
        {
            DeviceState deviceState = (DeviceState)sender;

            Msg stateMessage = CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, deviceState.GetStates());

            TreeBase.SendMessage(stateMessage);
        }

        /// <summary>
        /// Explicit ISendMsg members, used by commands constructed with this, forward to the node's
        /// own CoreId and SendMessage.
        /// </summary>
        string ISendMsg.CoreId
        {
            get { return CoreId; }
        }

        void ISendMsg.SendMessage(string action, string param0)
        {
            SendMessage(action, param0);
        }

        void ISendMsg.SendMessage(string action, Dictionary<string, object> parameters)
        {
            SendMessage(action, parameters);
        }
    }
}
