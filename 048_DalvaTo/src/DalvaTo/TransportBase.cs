/*
 * Runs one device connection on its own thread. pollProc logs in, reads the device configuration
 * and abilities, and arms an alarm channel. It then loops, running the subclass's customPoll and
 * up to ten queued SDKActions per pass, until Stop clears _pollAlive. Native alarm callbacks
 * arrive at one static handler shared by all instances, which raises a static event; each instance
 * keeps only events whose user id equals its own _userId and passes them to processSDKEvent. Link
 * state is reported through OnDeviceLinkOk and OnDeviceLinkLost, and other threads feed work in
 * through the concurrent action queue.
 */
using Newtonsoft.Json;
using QuadeDor;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace DalvaTo
{
    internal abstract class TransportBase
    {
        string _ip;
        ushort _port;
        string _login;
        string _pass;
        /// <summary>
        /// Filled during login setup and returned by GetDeviceConfig. Until the first successful
        /// setup it holds the default value.
        /// </summary>
        NET_DVR_DEVICECFG_V50 _devConfig;

        XElement _acsAbility;
        XElement _basicAbility;

        /// <summary>
        /// null means no session has been made yet or the session was dropped, -1 means the last
        /// login call failed, and any other value is a live session id. The same encoding holds for
        /// _alarmChannelId once arming has been tried.
        /// </summary>
        protected int? _userId { get; private set; }
        protected int? _alarmChannelId { get; private set; }
        internal DeviceAbilityData Abilities { get; private set; }
        internal bool Connected { get; private set; }

        Thread _pollThread;
        /// <summary>
        /// Cleared by Stop and by login on credential errors, set by the constructor and Restart,
        /// and read by the poll thread. It is the only way the outer poll loop ends.
        /// </summary>
        bool _pollAlive;

        ConcurrentQueue<SDKAction> _actions;

        internal event EventHandler<DeviceLinkLostArgs> OnDeviceLinkLost;
        internal event EventHandler<EventArgs> OnDeviceLinkOk;
        /// <summary>
        /// The callback delegate is held in a static field so it stays reachable while native code
        /// keeps calling it.
        /// </summary>
        static DalvaTo.MSGCallBack_V31 CallbackFunc = acsMessageCallback;

        internal TransportBase(string ip, ushort port, string login, string pass)
        {
            _ip = ip;
            _port = port;
            _login = login;
            _pass = pass;
            _userId = null;
            _alarmChannelId = null;

            _acsAbility = null;
            _basicAbility = null;

            Abilities = null;

            _actions = new ConcurrentQueue<SDKAction>();
            // Each instance registers the process-wide callback again. Only when that call does
            // not return -1 does this instance subscribe to onSDKEvent and start its poll thread,
            // so a failed registration leaves the instance idle.
            if (DalvaTo.NET_DVR_SetDVRMessageCallBack_V30(CallbackFunc, IntPtr.Zero) != -1)
            {
                onSDKEvent += onGlobalEventCallback;
                _pollAlive = true;
                _pollThread = new Thread(pollProc);
                _pollThread.Start();
            }
        }

        internal string GetAbilitiesReadableInfo()
        {
            return Abilities.CreateReadableInfo(ref _devConfig);
        }

        internal NET_DVR_DEVICECFG_V50 GetDeviceConfig()
		{
            return _devConfig;
        }

        /// <summary>
        /// Waits for the poll thread to leave its loops, which includes closing the alarm channel
        /// at the end of pollProc. Join blocks until any SDK call, sleep or action in progress
        /// returns. If _pollAlive is already false, for example after a credential error, nothing
        /// happens.
        /// </summary>
        internal void Stop()
        {
            if (_pollAlive)
            {
                _pollAlive = false;
                if (_pollThread != null && _pollThread.IsAlive)
                    _pollThread.Join();
                _pollThread = null;
            }
        }

        internal void Restart(string ip, ushort port, string login, string pass)
		{
            // Stop runs first so the old thread has finished before its fields are replaced. The
            // new queue drops any pending actions without reporting them to their initiators, and
            // the onSDKEvent subscription made in the constructor stays in place.
            Stop();

            _ip = ip;
            _port = port;
            _login = login;
            _pass = pass;
            _userId = null;
            _alarmChannelId = null;
            _acsAbility = null;
            _basicAbility = null;

            Abilities = null;

            _actions = new ConcurrentQueue<SDKAction>();
            _pollAlive = true;
            _pollThread = new Thread(pollProc);
            _pollThread.Start();
        }

        /// <summary>
        /// Can be called from any thread. Queued actions run later on the poll thread in arrival
        /// order, at most ten per pass.
        /// </summary>
        internal void EnqueueAction(SDKAction action)
		{
            _actions.Enqueue(action);
        }

        internal void EnqueueActions(IEnumerable<SDKAction> actions)
		{
            foreach (var action in actions)
                _actions.Enqueue(action);
        }

        static event EventHandler<VeldedorEventArgs> onSDKEvent;

        /// <summary>
        /// Called by native code with alarms from any session in the process. The sender's user id
        /// is taken from NET_DVR_ALARMER and attached to each raised event so that instances can
        /// filter by it. For ISAPI alarms the JSON is only test-parsed here: the raw struct is
        /// forwarded, not the parsed object, and payloads that fail to parse are traced and
        /// dropped. The value 1 is returned for every command.
        /// </summary>
        static int acsMessageCallback(SDKAlarmsEnum lCommand, IntPtr pAlarmer, IntPtr pAlarmInfo, uint dwBufLen, IntPtr pUser)
        {
            var alarmer = MarshalUtils.GetStructure<NET_DVR_ALARMER>(pAlarmer);
            if (lCommand == SDKAlarmsEnum.ALARM_ACS)
            {
                var alarm = MarshalUtils.GetStructure<NET_DVR_ACS_ALARM_INFO>(pAlarmInfo);

                onSDKEvent.Raise(null, new VeldedorEventArgs(alarmer.lUserID, alarm));
            }
            else if (lCommand == SDKAlarmsEnum.UPLOAD_VIDEO_INTERCOM_EVENT)
            {
                var intercomEvent = MarshalUtils.GetStructure<NET_DVR_VIDEO_INTERCOM_EVENT>(pAlarmInfo);

                onSDKEvent.Raise(null, new VeldedorEventArgs(alarmer.lUserID, intercomEvent));
            }
            else if (lCommand == SDKAlarmsEnum.ALARM_VIDEO_INTERCOM)
            {
                var intercomAlarm = MarshalUtils.GetStructure<NET_DVR_VIDEO_INTERCOM_ALARM>(pAlarmInfo);

                onSDKEvent.Raise(null, new VeldedorEventArgs(alarmer.lUserID, intercomAlarm));
            }
            else if (lCommand == SDKAlarmsEnum.ISAPI_ALARM)
            {
                var isapi = MarshalUtils.GetStructure<NET_DVR_ALARM_ISAPI_INFO>(pAlarmInfo);
                byte[] bytes = new byte[isapi.dwAlarmDataLen];
                Marshal.Copy(isapi.pAlarmData, bytes, 0, (int)isapi.dwAlarmDataLen);

                ISAPIObjects.ISAPIAlarmEvent ev = null;
                try
                {
                    ev = JsonConvert.DeserializeObject<ISAPIObjects.ISAPIAlarmEvent>(Encoding.Default.GetString(bytes));
                }
                catch (JsonException)
                {
                    ev = null;
                }

                if (ev != null)
                    onSDKEvent.Raise(null, new VeldedorEventArgs(alarmer.lUserID, isapi));
                else
                    Trace.WriteLine("hik isapi event null data (cann`t parse)");
            }
			else
                Trace.WriteLine(String.Format("obvetix_hik: Unknown global message callback command: {0}", lCommand));


            return 1;
        }

        /// <summary>
        /// Every instance receives every SDK event. Only those from this instance's session are
        /// passed on, and nothing passes before login sets _userId.
        /// </summary>
        private void onGlobalEventCallback(object sender, VeldedorEventArgs e)
        {
            if (_userId != null && e.UserId == (int)_userId && e.EventStruct != null)
                processSDKEvent(e.EventStruct);

        }

        /// <summary>
        /// A subclass returns false to skip alarm arming. login then falls through to its session
        /// check in the same pass and returns true with _alarmChannelId still null, so pollProc
        /// closes no channel at shutdown.
        /// </summary>
        protected virtual bool onCustomConnectRoutine()
        {
            return true;
        }

        /// <summary>
        /// Reads the device configuration for the current session into a temporary unmanaged buffer
        /// whose length is cfg_in.dwSize, so _userId must hold a session id. The last SDK error is
        /// read and traced whether or not the call succeeded, and the buffer is freed before
        /// returning. login also uses this call to test whether an existing session still answers.
        /// </summary>
        bool tryGetDVRConfig(out NET_DVR_DEVICECFG_V50? cfg, out ErrorsEnum error)
        {
            MarshalUtils.GetSizedStruct(out NET_DVR_DEVICECFG_V50 cfg_in);
            IntPtr unmCfg = MarshalUtils.GetStructurePtr(ref cfg_in);
            UInt32 retLen = 0;
            bool result = DalvaTo.NET_DVR_GetDVRConfig((int)_userId, NETDVRConfigCommand.NET_DVR_GET_DEVICECFG_V50, 0, unmCfg, cfg_in.dwSize, ref retLen);
            error = DalvaTo.NET_DVR_GetLastError();
            Trace.WriteLine(String.Format("NET_DVR_GetDVRConfig: {0}, result = {1}", error, result));

            if (!result)
                cfg = null;
            else
                cfg = MarshalUtils.GetStructure<NET_DVR_DEVICECFG_V50>(unmCfg);

            Marshal.FreeHGlobal(unmCfg);

            return result;
        }

        /// <summary>
        /// Loops until a usable session exists or _pollAlive is cleared. Each pass handles one of
        /// three states: a fresh session that still needs setup (firstTry), an existing session
        /// that is re-checked, or no session, which calls NET_DVR_Login_V40. Returns true only
        /// after arming succeeds, or after the session check passes with Abilities loaded and no
        /// failed channel. Ability and arming failures return false, so pollProc calls login again
        /// and the session check sends it back through setup.
        /// </summary>
        bool login()
        {
            bool firstTry = false;
            var userInfo = new NET_DVR_USER_LOGIN_INFO
            {
                sDeviceAddress = _ip.StringToByteArray(129),
                byUseTransport = 0,
                wPort = _port,
                sUserName = _login.StringToByteArray(64),
                sPassword = _pass.StringToByteArray(64),
                cbLoginResult = null,
                pUser = IntPtr.Zero,
                bUseAsynLogin = 0,
                byProxyType = 0,
                byUseUTCTime = 0,
                byLoginMode = LoginModesEnum.PRIVATE,
                byHttps = LoginHTTPSEnum.TCP,
                iProxyID = 0,
                byVerifyMode = 0,
            };
            
            while (_pollAlive)
            {
                if (firstTry)
                {
                    // The configuration read is retried every second while polling is alive. It
                    // must come before arming because its wDevType chooses the deploy type below.
                    if (!tryGetDVRConfig(out NET_DVR_DEVICECFG_V50? cfg, out ErrorsEnum _))
                    {
                        Thread.Sleep(1000);
                        continue;
                    }

                    _devConfig = cfg.Value;

                    GetACSAbility getter = new GetACSAbility(null, string.Empty);
                    if (!getter.DoAction((int)_userId, out object rawResult))
                    {
                        Trace.WriteLine("hik abil: get ability failed for " + _ip + "!");
                        return false;
                    }

                    // The action's result is read as two XElements. The first is kept as the ACS
                    // ability document and the second as the basic one, and the pair is parsed
                    // into Abilities.
                    var result = rawResult as Tuple<XElement, XElement>;

                    _acsAbility = result.Item1;
                    _basicAbility = result.Item2;

                    Trace.WriteLine("hik abil: begin parse for " + _ip);
                    if (DeviceAbilityData.TryParse(result, out DeviceAbilityData abil))
                    {
                        Trace.WriteLine("hik abil: success parse for " + _ip);
                        Abilities = abil;
                    }
                    else
                    {
                        Trace.WriteLine("hik abil: unable to parse for " + _ip + "!!!");
                        return false;
                    }

                    if (onCustomConnectRoutine())
                    {
                        //set up alarm
                        MarshalUtils.GetSizedStruct(out NET_DVR_SETUPALARM_PARAM_V50 struAlarmParam);
                        struAlarmParam.byLevel = ArmingPriority.HIGH;
                        struAlarmParam.byAlarmInfoType = ITSAlarmInfoType.NEW_ALARM;
                        struAlarmParam.byRetAlarmTypeV40 = RetrunAlarmTypeV40.V40;
                        struAlarmParam.byRetDevInfoVersion = RetDevInfoVersion.COMM_ALARM_DEVICE_V40;
                        struAlarmParam.byRetVQDAlarmType = RetVQDAlarmType.NET_DVR_VQD_ALARM;
                        struAlarmParam.byFaceAlarmDetection = FaceAlarmDetection.FACE_DETECTION;
                        struAlarmParam.bySupport = AlarmSupportSupport.UNKNOWN_SUPPORT;
                        struAlarmParam.byBrokenNetHttp = BrokenNetHTTP.NONE;
                        struAlarmParam.wTaskNo = 0;

                        Trace.WriteLine(
                            String.Format("hik: deploy of {0} for wDewType {1:X8}",
                            _ip,
                            cfg.Value.wDevType));

                        // Example: wDevType 0x000A (10) gives REAL_TIME_DEPLOY, while 0x0010 (16)
                        // or higher gives CLIENT_DEPLOY.
                        if (cfg.Value.wDevType < 16)
                            struAlarmParam.byDeployType = DeployType.REAL_TIME_DEPLOY;
                        else
                            struAlarmParam.byDeployType = DeployType.CLIENT_DEPLOY;

                        struAlarmParam.byAlarmTypeURL = AlarmTypeURL.BINARY;
                        struAlarmParam.byCustomCtrl = CustomCtrlCopilot.UPLOAD;
                        _alarmChannelId = DalvaTo.NET_DVR_SetupAlarmChan_V50((int)_userId, ref struAlarmParam, IntPtr.Zero, 0);
                        Trace.WriteLine(
                            String.Format("NET_DVR_SetupAlarmChan_V50 of {0}: {1}, channelId = {2}", 
                            _ip,
                            DalvaTo.NET_DVR_GetLastError(),
                            _alarmChannelId));

                        // A channel id of -1 makes login return false. On the next call, the
                        // session check sees _alarmChannelId == -1 and runs setup again after a
                        // one-second pause.
                        return _alarmChannelId != -1;
                    }
                }

                if (_userId != null && _userId != -1)
                {
                    if (tryGetDVRConfig(out NET_DVR_DEVICECFG_V50? _, out ErrorsEnum checkError))
                    {
                        // A live session that has no loaded abilities, or whose arming failed,
                        // goes back through setup.
                        if (Abilities == null || _alarmChannelId == -1)
                        {
                            Thread.Sleep(1000);
                            firstTry = true;
                            continue;
                        }
                        Trace.WriteLine("NET_DVR_Login_V40: Already logged of " + _ip);
                        return true;
                    }

                    Trace.WriteLine("NET_DVR_GetDVRConfig: fail to check DVR_CONFIG for " + _ip);
                    // NET_DVR_USERNOTEXIST means the session id is no longer valid, so both ids
                    // are cleared and the next pass logs in again at once. Other errors keep the
                    // session and retry after one second.
                    if (checkError == ErrorsEnum.NET_DVR_USERNOTEXIST)
                    {
                        _userId = null;
                        _alarmChannelId = null;
                    }
                    else
                        Thread.Sleep(1000);

                    continue;
                }

                // siMexico is true when there was no session before this attempt, so
                // OnDeviceLinkLost fires once per outage. A failed attempt leaves _userId at -1,
                // and later retries skip the event.
                bool siMexico = _userId == null;
                NET_DVR_DEVICEINFO_V40 deviceInfo = new NET_DVR_DEVICEINFO_V40();
                _userId = DalvaTo.NET_DVR_Login_V40(ref userInfo, ref deviceInfo);
                if (_userId != -1)
                {
                    Trace.WriteLine("NET_DVR_Login_V40: Logged in " + _ip + "...");
                    firstTry = true;
                    continue;
                }

                var error = DalvaTo.NET_DVR_GetLastError();
                Trace.WriteLine(String.Format("NET_DVR_Login_V40: Initial of {0}. {1}, userId = {2}", _ip, error, _userId));

                if (siMexico)
                    OnDeviceLinkLost.Raise(this, new DeviceLinkLostArgs(error));

                // Network data errors and errors not listed here are retried on the next pass.
                // Credential and lock errors end polling entirely, so pollProc exits and only
                // Restart starts it again.
                switch (error)
                {
                    case ErrorsEnum.NET_DVR_NETWORK_ERRORDATA:
                        break;
                    case ErrorsEnum.NET_DVR_PASSWORD_ERROR:
                    case ErrorsEnum.NET_DVR_PASSWORD_FORMAT_ERROR:
                    case ErrorsEnum.NET_DVR_USER_NOT_SUCC_LOGIN:
                    case ErrorsEnum.NET_ERR_USERNAME_LOCKED:
                        Connected = false;
                        _pollAlive = false;
                        return false;
                }
            }

            return false;
        }

        const int _maxActionsStep = 10;

        /// <summary>
        /// Runs at most _maxActionsStep queued actions against the current session and reports each
        /// outcome to its initiator, using the SDK's last error when an action fails. Returns true
        /// if any action ran. The poll thread is the only consumer, so once Count &gt; 0 the
        /// dequeue finds an item. Example: with 25 queued actions, three passes run 10, 10 and 5.
        /// </summary>
        bool doActions()
        {
            bool result = false;
            int i = 0;
            while (i < _maxActionsStep && _actions.Count > 0)
            {
                _actions.TryDequeue(out SDKAction action);
                var success = action.DoAction((int)_userId, out object data);
                if (action.Initiator != null)
                    action.Initiator.ProcessActionResult(
                        action.ServiceData,
                        new ActionFeedbackData(
                            success,
                            action.Action,
                            data,
                            success ? ErrorsEnum.NET_DVR_NOERROR : DalvaTo.NET_DVR_GetLastError()));

                result = true;
                i++;

                // Checked after each action so that Stop does not wait for a full batch.
                if (!_pollAlive)
                    break;
            }

            return result;
        }

        /// <summary>
        /// Receives only events from this instance's session, on the thread that runs the native
        /// callback rather than on the poll thread.
        /// </summary>
        protected abstract void processSDKEvent(object eventInfo);

        /// <summary>
        /// Called after each successful login, before the first customPoll, so a subclass can reset
        /// its per-session state.
        /// </summary>
        protected virtual void onPollReset()
		{
            
		}

        /// <summary>
        /// Contract used by pollProc: null reports a lost link and forces a new login, true allows
        /// the 100 ms idle sleep when no action ran, and false skips that sleep.
        /// </summary>
        protected virtual bool? customPoll()
        {
            return true;
        }

        static object _globalLock = new object();

        /// <summary>
        /// Session ids are cleared only here at thread start. After a lost link, login therefore
        /// first re-checks the existing session before logging in again. A false login while
        /// polling is still alive is retried at once.
        /// </summary>
        void pollProc()
        {
            _userId = null;
            _alarmChannelId = null;
            
            while (_pollAlive)
            {
                Connected = false;
                if (login())
                {
                    Connected = true;
                    OnDeviceLinkOk.Raise(this, new EventArgs());
                    onPollReset();
                    while (_pollAlive)
                    {
                        var notWait = false;

                        // login returns true only once Abilities is set, so a null here is only
                        // traced.
                        if (Abilities == null)
                        {
                            Trace.WriteLine("hik abil: request null for " + _ip + ". Fatal.");
                        }

                        // When the device reports no ACS status support, customPoll is never
                        // called and the loop only runs actions.
                        if (Abilities.AcsStatusSupported)
                        {
                            var cst_result = customPoll();

                            if(cst_result == null)
                            {
                                OnDeviceLinkLost.Raise(this, new DeviceLinkLostArgs(ErrorsEnum.NET_DVR_COMMANDTIMEOUT));
                                break;
                            }

                            notWait = cst_result.Value;
                        }
                        else
                        {
                            notWait = true;
                        }

                        // Sleeps 100 ms only when no action ran and customPoll did no work.
                        // Otherwise the next pass starts at once.
                        if (!doActions() && notWait)
                            Thread.Sleep(100);
                    }

                    
                }
            }

            // After polling stops, an armed alarm channel is closed and both ids are cleared. A
            // null or -1 channel leaves _userId as it was.
            if (_alarmChannelId != null && _alarmChannelId != -1)
            {
                DalvaTo.NET_DVR_CloseAlarmChan_V30((int)_alarmChannelId);
                _userId = null;
                _alarmChannelId = null;
            }
        }
    }

    internal static class EventExtension
    {
        /// <summary>
        /// Copies the delegate to a local before the null check so a concurrent unsubscribe cannot
        /// null it between the check and the call. Handlers run on the caller's thread, and the
        /// return value tells whether any were invoked.
        /// </summary>
        internal static bool Raise<T>(this EventHandler<T> theEvent, object source, T args) where T : EventArgs
        {
            var handler = theEvent;
            if (handler != null)
            {
                handler(source, args);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same pattern for the non-generic handler type, passing a new EventArgs.
        /// </summary>
        internal static bool Raise(this EventHandler theEvent, object source)
        {
            var handler = theEvent;
            if (handler != null)
            {
                handler(source, new EventArgs());
                return true;
            }

            return false;
        }
    }
}
