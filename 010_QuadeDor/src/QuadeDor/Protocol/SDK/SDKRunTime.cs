using DebugForm;
using MelnonexExtLib;
using DRAREREX.Misc;
using Newtonsoft.Json;
using NetSDKCS;
using QuadeDor.Utils;
using JaldeRen;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QuadeDor.run.Properties;

namespace QuadeDor.Protocol.SDK
{
    /// <summary>
    /// Holds one controller's session state. Static maps keyed by the native login handle lead the
    /// static SDK callbacks back to the right instance, and a static use count shares one SDK
    /// initialisation among all instances.
    /// </summary>
    class SDKRuntime : IMelnonexRuntime, IDisposable
    {
        /// <summary>
        /// Maps a login handle to the job queue of its live session. disconnectCallback completes
        /// that queue so RunAsync's consuming loop ends, and RunAsync's finally block removes the
        /// entry and fails whatever is left in it.
        /// </summary>
        static private ConcurrentDictionary<IntPtr, BlockingCollection<IJob>> _active = new ConcurrentDictionary<IntPtr, BlockingCollection<IJob>>();
        /// <summary>
        /// Maps a login handle to its runtime for alarmCallback and funcAnalyzerDataCallBack.
        /// RunAsync adds the entry only after the device has been read and its time set, and
        /// removes it on logout, so callbacks for an unknown handle are ignored.
        /// </summary>
        static private ConcurrentDictionary<IntPtr, SDKRuntime> _runtimes = new ConcurrentDictionary<IntPtr, SDKRuntime>();

        #region Static Fields

        /// <summary>
        /// The callback delegates are held in static fields so the garbage collector keeps them
        /// alive for as long as native code may call them; the constructor hands them to the SDK
        /// when the first instance is created.
        /// </summary>
        static private fMessCallBackEx _msgCallback = new fMessCallBackEx(alarmCallback);
        static private fDisConnectCallBack _dcCallback = new fDisConnectCallBack(disconnectCallback);

        /// <summary>
        /// Folder for the per-controller record-number map files; Initialize creates it when it is
        /// missing.
        /// </summary>
        static private string _melnonexDir = Path.Combine(DRAREREX.AppSetting.IntellectRoot.Root, "modules", "melnonex");
        /// <summary>
        /// Counts live instances. The constructor initialises the SDK when the count goes from 0 to
        /// 1, Dispose cleans it up when the count returns to 0, and checkInitialized refuses to
        /// work while it is 0.
        /// </summary>
        static private int _useCount = 0;

        /// <summary>
        /// Passed to QueryDevState as the state type when getUserInfoG1 reads one card record by
        /// its record number.
        /// </summary>
        private const int AccessCtlQueryUsersState = 5490;

        #endregion

        #region Fields

        private bool _isDisposed;
        /// <summary>
        /// Path of the JSON file that holds _idToRecMap. Initialize sets it and reads the file, and
        /// Save writes it.
        /// </summary>
        private string _idMapFile;
        /// <summary>
        /// Pending only while RunAsync waits after a serial-number mismatch, and GetDeviceInfo
        /// completes it to end that wait. The constructor leaves it completed, so at other times
        /// GetDeviceInfo queues a real device query instead.
        /// </summary>
        private TaskCompletionSource<int> _wrongDeviceWait;

        #endregion

        #region Properties

        /// <summary>
        /// Set by ScanFingerprint for the duration of one capture and completed by alarmCallback
        /// when the device reports the fingerprint; it is null when no capture is pending.
        /// </summary>
        private TaskCompletionSource<FingerprintData> ScanCompletion { get; set; }

        // Parent TreeBase
        protected Root Root { get; private set; }

        // Controller TreeBase
        protected Controller Controller { get; private set; }

        // Controller parameters
        protected Msg Parms { get; private set; }

        /// <summary>
        /// Filled on each login by getACCaps. Its Generation chooses between the first- and
        /// second-generation user paths, and its limits cap cards, fingerprints and photo sizes per
        /// user.
        /// </summary>
        public DeviceACCaps ACCaps { get; private set; }
        public FaceInfoCaps FaceCaps { get; private set; }
        /// <summary>
        /// Native login handle of the live session, IntPtr.Zero when disconnected. RegisterDoor
        /// also passes it as user data to RealLoadPicture, which is how funcAnalyzerDataCallBack
        /// finds this instance.
        /// </summary>
        public IntPtr LoginId { get; private set; }
        /// <summary>
        /// Device info read at login; GetDeviceInfo returns it directly when it releases a
        /// serial-mismatch wait.
        /// </summary>
        public DeviceInfo DevInfo { get; private set; } = null;

        /// <summary>
        /// Queue that enqueueJob adds jobs to. The constructor completes it at once so any job
        /// added before a session starts fails, and RunAsync replaces it with a fresh queue for
        /// each session.
        /// </summary>
        private BlockingCollection<IJob> _jobs = new BlockingCollection<IJob>();
        /// <summary>
        /// For each door, the picture-load handle from RealLoadPicture and the delegate it was
        /// given; keeping the delegate here stops it from being collected while the handle is
        /// active.
        /// </summary>
        private ConcurrentDictionary<Door, Tuple<IntPtr, fAnalyzerDataCallBack>> _readLoads = new ConcurrentDictionary<Door, Tuple<IntPtr, fAnalyzerDataCallBack>>();
        /// <summary>
        /// First-generation record numbers, mapping user id to device record number and back.
        /// doInsertUserG1 and removeUserG1 keep both maps in step, Initialize loads the first from
        /// file and rebuilds the second, and findUser uses the reverse map to name users in events.
        /// </summary>
        private ConcurrentDictionary<string, int> _idToRecMap = new ConcurrentDictionary<string, int>();
        private ConcurrentDictionary<int, string> _recToIdMap = new ConcurrentDictionary<int, string>();
        #endregion

        #region Constructor

        /// <summary>
        /// The first instance sets up the SDK together with its disconnect and message callbacks;
        /// later instances only set up their own fields.
        /// </summary>
        public SDKRuntime()
        {
            if (++_useCount == 1)
            {
                NETClient.SetThrowErrorMessage(true);
                NETClient.Init(_dcCallback, IntPtr.Zero);
                NETClient.SetDVRMessCallBack(_msgCallback, IntPtr.Zero);
            }

            // Completing the initial queue makes enqueueJob fail with the no-connection error
            // until RunAsync creates a live queue.
            _jobs.CompleteAdding();
            // A completed wait means no serial mismatch is pending; see GetDeviceInfo.
            _wrongDeviceWait = new TaskCompletionSource<int>();
            _wrongDeviceWait.SetResult(0);
        }
        #endregion

        #region SDK Callbacks
        /// <summary>
        /// Receives analysis events from RealLoadPicture subscriptions. dwUser carries the login
        /// handle registered in RegisterDoor and selects the runtime. Events for an unknown handle,
        /// and any event type other than ACCESS_CTL, are ignored, and 0 is returned in every case.
        /// </summary>
        private static int funcAnalyzerDataCallBack(IntPtr lAnalyzerHandle, uint dwAlarmType, IntPtr pAlarmInfo, IntPtr pBuffer, uint dwBufSize, IntPtr dwUser, int nSequence, IntPtr reserved)
        {
            var evType = (EM_EVENT_IVS_TYPE)dwAlarmType;
            SDKRuntime runtime;

            if (!_runtimes.TryGetValue(dwUser, out runtime))
                return 0;

            var ctrl = runtime.Controller;

            if (evType == EM_EVENT_IVS_TYPE.ACCESS_CTL)
            {
                var ctlInfo = (NET_DEV_EVENT_ACCESS_CTL_INFO)Marshal.PtrToStructure(pAlarmInfo, typeof(NET_DEV_EVENT_ACCESS_CTL_INFO));
                // A granted event is named ACCESS_OUT1 for an exit and ACCESS_IN otherwise, and a
                // refused one is NOT_ACCESS. The two checks below then override this: a remote
                // opening with no user id becomes REMOTE_ACCESS, and error code 0x60 becomes
                // REMOTE_VERIFICATION_REQUEST whatever the status was.
                var evName = ctlInfo.bStatus ? ctlInfo.emEventType == EM_ACCESS_CTL_EVENT_TYPE.EXIT ? "ACCESS_OUT1" : "ACCESS_IN" : "NOT_ACCESS";

                if (ctlInfo.emOpenMethod == EM_ACCESS_DOOROPEN_METHOD.REMOTE && string.IsNullOrWhiteSpace(ctlInfo.szUserID))
                    evName = "REMOTE_ACCESS";

                if (ctlInfo.nErrorCode == 0x60) evName = "REMOTE_VERIFICATION_REQUEST";

                Trace.TraceInformation($"melnonex:{ctrl.CoreType}:{ctrl.CoreId}:funcAnalyzerDataCallBack:{evName}:{ctlInfo.UTC.ToDateTime().ToLocalTime()}");

                var evParams = new Dictionary<string, object>();
                evParams["emOpenMethod"] = ctlInfo.emOpenMethod.ToString();
                evParams["nErrorCode"] = ctlInfo.nErrorCode;
                var desc = new List<string>();

                // A null card number is passed as "0", which parses to card 0, so no card is added
                // to the event. For example, user id "7" with card "1A" gives card 26 and a user
                // found by record number 7 or by id "7", depending on the generation.
                runtime.findUser(ctlInfo.szUserID, ctlInfo.szCardNo ?? "0", out var user, out var card);

                if (user != null)
                {
                    desc.Add(user.GetFullName());
                    evParams["param1"] = user.Id;
                }

                if (card != 0)
                {
                    desc.Add($"(0) {card}");
                    evParams["card"] = card;
                    evParams["facility_code"] = 0;
                }

                // A known non-zero error code adds its text to the description; code 0 never does.
                if (ctlInfo.nErrorCode != 0 && AccessCtrErrorCodes.TryGetDescription(ctlInfo.nErrorCode, out var errorDesc))
                {
                    desc.Add(errorDesc);
                }

                // Temperature and mask data are reported only in quarantine mode. An unknown mask
                // state adds nothing, a worn mask sets mask=true, and any other state sets
                // mask=false and adds a warning text.
                if (ctrl.IsQuarantineMode)
                {
                    if (ctlInfo.bManTemperature)
                    {
                        evParams["temperature"] = ctlInfo.stuManTemperatureInfo.fCurrentTemperature;
                        evParams["temperature_unit"] = ctlInfo.stuManTemperatureInfo.emTemperatureUnit.ToString();
                        if (ctlInfo.stuManTemperatureInfo.bIsOverTemperature)
                        {
                            desc.Add(Resources.MsgOverTemeperature);
                        }
                    }

                    switch (ctlInfo.emMask)
                    {
                        case EM_MASK_STATE_TYPE.UNKNOWN:
                            break;

                        case EM_MASK_STATE_TYPE.WEAR:
                            evParams["mask"] = true;
                            break;

                        default:
                            evParams["mask"] = false;
                            desc.Add(Resources.MsgNotWearingAMask);
                            break;
                    }
                }

                // param0 joins the description parts in the order they were added: name, card,
                // error text, then the temperature and mask warnings; for example "<name>; (0)
                // 26".
                if (desc.Count > 0) evParams["param0"] = string.Join("; ", desc);

                // Waits for any holder of the controller lock, which RunAsync takes while it
                // starts listening and replays missed records, then releases it at once. TryEnter
                // takes the lock when it is free and Enter takes it when it was busy, so exactly
                // one Exit follows in either case.
                var lockWasBusy = !Monitor.TryEnter(ctrl);
                if (lockWasBusy) Monitor.Enter(ctrl);
                Monitor.Exit(ctrl);

                var eventTime = ctlInfo.UTC.ToDateTime().ToLocalTime();
                // When the lock was free, the event is sent as it is. When it was busy, the
                // missed-record replay may already have sent this event, so it is sent only if it
                // is newer than LastAccessEventTime. Sending advances LastAccessEventTime, which
                // is where readMissedLog starts next time.
                if (!lockWasBusy || ctrl.LastAccessEventTime < eventTime)
                {
                    ctrl.LastAccessEventTime = eventTime;
                    // The event goes to the door whose number matches the channel, or to the
                    // controller itself when no such door exists.
                    var door = ctrl.FindFirstChild<Door>(d => d.DoorNumber == ctlInfo.nChannelID, false) ?? (TreeBase)ctrl;
                    door.SendMessage(evName, eventTime, evParams);
                }
            }

            return 0;
        }

        /// <summary>
        /// Handles alarm messages for every session through the callback registered in the
        /// constructor. It decodes each supported alarm type into an event name, time, door and
        /// parameters, updates door state or alarm flags, drops events already covered by a
        /// missed-record replay, and sends the event. Returns false for an unknown session, a
        /// fingerprint message with no capture pending, or an unknown not-closed action, and true
        /// otherwise.
        /// </summary>
        private static bool alarmCallback(int lCommand, IntPtr lLoginID, IntPtr pBuf, uint dwBufLen, IntPtr pchDVRIP, int nDVRPort, bool bAlarmAckFlag, int nEventID, IntPtr dwUser)
        {
            var command = (EM_ALARM_TYPE)lCommand;
            SDKRuntime runtime;

            if (!_runtimes.TryGetValue(lLoginID, out runtime))
            {
                Trace.TraceWarning("melnonex:alarmCallback:unknown session");
                return false;
            }

            var ctrl = runtime.Controller;
            Trace.TraceInformation($"melnonex:{ctrl.CoreType}:{ctrl.CoreId}:alarmCallback:{command}");

            DateTime eventTime;
            CommonTreeBase door;
            string evName;
            // user and card stay empty for alarm types that carry no user, so those events get no
            // name or card below.
            User user = null;
            ulong card = 0;
            var evParams = new Dictionary<string, object>();
            var desc = new List<string>();
            switch (command)
            {
                case EM_ALARM_TYPE.ALARM_FINGER_PRINT:
                    // Fingerprint captures are handled apart from the other alarms. The result
                    // completes the pending ScanFingerprint wait and nothing is sent to the tree.
                    // When no capture is pending, or it has already completed, the message is
                    // ignored.
                    var scanCompletion = runtime.ScanCompletion;
                    if (scanCompletion == null || scanCompletion.Task.IsCompleted)
                        return false;

                    var fpnfo = (NET_ALARM_CAPTURE_FINGER_PRINT_INFO)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_CAPTURE_FINGER_PRINT_INFO));
                    if (fpnfo.bCollectResult)
                    {
                        // The template is nPacketNum packets of nPacketLen bytes each, copied as
                        // one block and stored as Base64; for example, 2 packets of 500 bytes give
                        // 1000 bytes.
                        var data = new byte[fpnfo.nPacketLen * fpnfo.nPacketNum];
                        Marshal.Copy(fpnfo.szFingerPrintInfo, data, 0, data.Length);

                        var fp = new FingerprintData
                        {
                            ChannelID = fpnfo.nChannelID,
                            STUTime = fpnfo.stuTime.ToDateTime(),
                            ReaderID = fpnfo.szReaderID,
                            PacketLen = fpnfo.nPacketLen,
                            PacketNum = fpnfo.nPacketNum,
                            FingerPrintInfo = Convert.ToBase64String(data),
                            CardNo = fpnfo.szCardNo,
                            UserID = fpnfo.szUserID
                        };

                        scanCompletion.TrySetResult(fp);
                    }
                    else
                    {
                        // A failed capture faults the wait, so the ScanFingerprint job awaiting it
                        // throws.
                        scanCompletion.TrySetException(new Exception("Collection failed"));
                    }

                    return true;

                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_STATUS:
                    var status_info = (NET_ALARM_ACCESS_CTL_STATUS_INFO)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_ACCESS_CTL_STATUS_INFO));

                    eventTime = status_info.stuTime.ToDateTime().ToLocalTime();
                    // Door status events use the SDK status name as the event name and also update
                    // the door's state. They are not checked against the last event times further
                    // down.
                    evName = status_info.emStatus.ToString();

                    door = ctrl.FindFirstChild<Door>(d => d.DoorNumber == status_info.nDoor, false);
                    door?.UpdateState(status_info.emStatus.ToString());
                    break;

                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_EVENT:
                    var accInfo = (NET_ALARM_ACCESS_CTL_EVENT_INFO)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_ACCESS_CTL_EVENT_INFO));

                    eventTime = accInfo.stuTime.ToDateTime().ToLocalTime();

                    // Unlike the alarm cases, an access event with no matching door is sent to the
                    // controller.
                    door = ctrl.FindFirstChild<Door>(d => d.DoorNumber == accInfo.nDoor, false) ?? (CommonTreeBase)ctrl;

                    // The user id arrives as a byte array decoded with the system default
                    // encoding. NUL padding is removed so that the blank check and the lookup in
                    // findUser see the plain id.
                    var userId = Encoding.Default.GetString(accInfo.szUserID).Replace("\0", "");
                    var hexCardNo = accInfo.szCardNo;

                    // Same naming rules as in funcAnalyzerDataCallBack, except that this path does
                    // not check the direction, so a granted event is ACCESS_IN.
                    evName = accInfo.bStatus ? "ACCESS_IN" : "NOT_ACCESS";
                    if (accInfo.emOpenMethod == EM_ACCESS_DOOROPEN_METHOD.REMOTE && string.IsNullOrWhiteSpace(userId))
                        evName = "REMOTE_ACCESS";
                    if (accInfo.nErrorCode == 0x60)
                        evName = "REMOTE_VERIFICATION_REQUEST";

                    evParams["emOpenMethod"] = accInfo.emOpenMethod.ToString();

                    runtime.findUser(userId, hexCardNo, out user, out card);

                    if (accInfo.nErrorCode != 0 && AccessCtrErrorCodes.TryGetDescription(accInfo.nErrorCode, out var errorDesc))
                    {
                        desc.Add(errorDesc);
                    }

                    if (ctrl.IsQuarantineMode)
                    {
                        if (accInfo.bManTemperature)
                        {
                            evParams["temperature"] = accInfo.stuManTemperatureInfo.fCurrentTemperature;
                            evParams["temperature_unit"] = accInfo.stuManTemperatureInfo.emTemperatureUnit.ToString();
                            if (accInfo.stuManTemperatureInfo.bIsOverTemperature)
                            {
                                desc.Add(Resources.MsgOverTemeperature);
                            }
                        }

                        switch (accInfo.emMask)
                        {
                            case EM_MASK_STATE_TYPE.UNKNOWN:
                                break;

                            case EM_MASK_STATE_TYPE.WEAR:
                                evParams["mask"] = true;
                                break;

                            default:
                                evParams["mask"] = false;
                                desc.Add(Resources.MsgNotWearingAMask);
                                break;
                        }
                    }

                    break;

                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_NOT_CLOSE:
                    var notclose_info = (NET_ALARM_ACCESS_CTL_NOT_CLOSE_INFO)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_ACCESS_CTL_NOT_CLOSE_INFO));

                    eventTime = notclose_info.stuTime.ToDateTime().ToLocalTime();

                    door = ctrl.FindFirstChild<Door>(d => d.DoorNumber == notclose_info.nDoor, false);

                    //0-alarm;1-event recover
                    switch (notclose_info.nAction)
                    {
                        case 0:
                            evName = "NOT_CLOSE";
                            door?.SetAlarmState(evName);
                            break;
                        case 1:
                            evName = "NOT_CLOSE_RESET";
                            // The reset name minus its _RESET suffix is the alarm state being
                            // cleared, so NOT_CLOSE_RESET clears NOT_CLOSE; the tamper, alarm and
                            // malicious resets below follow the same rule.
                            door?.UnsetAlarmState(evName.Replace("_RESET", ""));
                            break;

                        default:
                            // An unknown not-closed action is not reported, and the callback
                            // returns false.
                            return false;
                    }

                    break;

                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_BREAK_IN:
                    var breakin_info = (NET_ALARM_ACCESS_CTL_BREAK_IN_INFO)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_ACCESS_CTL_BREAK_IN_INFO));

                    eventTime = breakin_info.stuTime.ToDateTime().ToLocalTime();

                    door = ctrl.FindFirstChild<Door>(d => d.DoorNumber == breakin_info.nDoor, false);

                    evName = "BREAK_IN";
                    door?.SetAlarmState(evName);
                    break;

                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_REPEAT_ENTER:
                    var repeat_info = (NET_ALARM_ACCESS_CTL_REPEAT_ENTER_INFO)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_ACCESS_CTL_REPEAT_ENTER_INFO));

                    eventTime = repeat_info.stuTime.ToDateTime().ToLocalTime();

                    door = ctrl.FindFirstChild<Door>(d => d.DoorNumber == repeat_info.nDoor, false);

                    evName = "REENTRY_ATTEMPT";

                    var repeatCardNo = repeat_info.szCardNo;
                    // Repeat-entry payloads are matched by card only. The id lookup therefore uses
                    // an empty id, or record number 0 on first-generation devices, before the card
                    // index is tried.
                    runtime.findUser(null, repeatCardNo, out user, out card);
                    break;

                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_DURESS:
                    var duress_info = (NET_ALARM_ACCESS_CTL_DURESS_INFO)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_ACCESS_CTL_DURESS_INFO));

                    eventTime = duress_info.stuTime.ToDateTime().ToLocalTime();

                    door = ctrl.FindFirstChild<Door>(d => d.DoorNumber == duress_info.nDoor, false);

                    evName = "DURESS";

                    // This payload's user id is already a string; NUL padding is stripped just as
                    // for access events.
                    var duressUserId = duress_info.szUserID.Replace("\0", "");
                    var duressCardNo = duress_info.szCardNo;

                    runtime.findUser(duressUserId, duressCardNo, out user, out card);

                    door?.SetAlarmState(evName);
                    break;

                case EM_ALARM_TYPE.ALARM_CHASSISINTRUDED:
                    var chassisintruded_info = (NET_ALARM_CHASSISINTRUDED_INFO)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_CHASSISINTRUDED_INFO));

                    eventTime = chassisintruded_info.stuTime.ToDateTime().ToLocalTime();

                    door = ctrl.FindFirstChild<Door>(d => d.DoorNumber == chassisintruded_info.nChannelID, false);

                    int len = chassisintruded_info.szReaderID.Length;

                    switch (chassisintruded_info.nAction)
                    {
                        case 0:
                            evName = "TAMPER";
                            door?.SetAlarmState(evName);
                            break;

                        case 1:
                            evName = "TAMPER_RESET";
                            door?.UnsetAlarmState(evName.Replace("_RESET", ""));
                            break;

                        default:
                            // Other tamper actions produce no event but still return true.
                            return true;
                    }
                    break;

                case EM_ALARM_TYPE.ALARM_ALARM_EX2:
                    var alarm_info = (NET_ALARM_ALARM_INFO_EX2)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_ALARM_INFO_EX2));

                    eventTime = alarm_info.stuTime.ToDateTime().ToLocalTime();

                    door = ctrl.FindFirstChild<Door>(d => d.DoorNumber == alarm_info.nChannelID, false);

                    evParams["emDefenceAreaType"] = alarm_info.emDefenceAreaType.ToString();
                    evParams["emSenseType"] = alarm_info.emSenseType.ToString();

                    //0-alarm;1-event recover
                    switch (alarm_info.nAction)
                    {
                        case 1:
                            evName = "ALARM_RESET";
                            door?.UnsetAlarmState(evName.Replace("_RESET", ""));
                            break;

                        // Any action other than 1 is treated as a new alarm, not only action 0.
                        default:
                            evName = "ALARM";
                            door?.SetAlarmState(evName);
                            break;
                    }
                    break;

                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_MALICIOUS:
                    var malicious_info = (NET_ALARM_ACCESS_CTL_MALICIOUS)Marshal.PtrToStructure(pBuf, typeof(NET_ALARM_ACCESS_CTL_MALICIOUS));

                    eventTime = malicious_info.stuTime.ToDateTime().ToLocalTime();

                    door = ctrl.FindFirstChild<Door>(d => d.DoorNumber == malicious_info.nChannel, false);

                    evParams["emMethod"] = malicious_info.emMethod.ToString();

                    //1-alarm;2-event recover
                    switch (malicious_info.nAction)
                    {
                        case 1:
                            evName = "MALICIOUS";
                            door?.SetAlarmState(evName);
                            break;

                        case 2:
                            evName = "MALICIOUS_RESET";
                            door?.UnsetAlarmState(evName.Replace("_RESET", ""));
                            break;

                        // Malicious-swipe actions other than 1 and 2 produce no event.
                        default:
                            return true;
                    }
                    break;

                // Other alarm types are acknowledged with true and produce no event.
                default:
                    return true;
            }

            // Same lock handshake as in funcAnalyzerDataCallBack: the callback waits out a running
            // missed-record replay and then checks against the times that replay advanced.
            var lockWasBusy = !Monitor.TryEnter(ctrl);
            if (lockWasBusy) Monitor.Enter(ctrl);
            Monitor.Exit(ctrl);

            // Access events are checked against LastAccessEventTime and the listed alarm types
            // against LastAlarmEventTime, and readMissedLog advances both. Door status events pass
            // unchecked. The time is recorded even when no door matches and nothing is sent below.
            switch (command)
            {
                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_EVENT:
                    if (lockWasBusy && ctrl.LastAccessEventTime >= eventTime)
                        return true;
                    ctrl.LastAccessEventTime = eventTime;
                    break;

                case EM_ALARM_TYPE.ALARM_ALARM_EX2:
                case EM_ALARM_TYPE.ALARM_CHASSISINTRUDED:
                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_NOT_CLOSE:
                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_BREAK_IN:
                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_REPEAT_ENTER:
                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_DURESS:
                case EM_ALARM_TYPE.ALARM_ACCESS_CTL_MALICIOUS:
                    if (lockWasBusy && ctrl.LastAlarmEventTime >= eventTime)
                        return true;
                    ctrl.LastAlarmEventTime = eventTime;
                    break;
            }

            // The name and card go in front of any error or warning text already collected. j
            // tracks the insert position so that the card follows the name; for example "<name>;
            // (0)26; <error text>".
            var j = 0;
            if (user != null)
            {
                desc.Insert(j++, user.GetFullName());
                evParams["param1"] = user.Id;
            }

            if (card != 0)
            {
                desc.Insert(j++, $"(0){card}");
                evParams["card"] = card;
                evParams["facility_code"] = 0;
            }

            if (desc.Count > 0) evParams["param0"] = string.Join("; ", desc);

            // Only access events fall back to the controller; other alarms with no matching door
            // are not sent.
            door?.SendMessage(evName, eventTime, evParams);

            return true;
        }
        #endregion

        /// <summary>
        /// Resolves the user and card number of an event. The card string is parsed as hexadecimal,
        /// giving 0 when it is empty or unparsable. The user is looked up by id on
        /// second-generation devices or through the record-number map on first-generation ones,
        /// then by card. Returns whether a user was found; card is set even when none is.
        /// </summary>
        private bool findUser(string userId, string hexCardNo, out User user, out ulong card)
        {
            user = null;
            card = 0;
            userId = userId ?? string.Empty;
            hexCardNo = hexCardNo ?? string.Empty;

            // When the id and card strings are the same non-blank value, which is how addUserG1
            // stores a user without a card, only the id lookup is made and card stays 0.
            if (userId == hexCardNo && !string.IsNullOrWhiteSpace(userId))
                return SprParser.Get().IntellectUsers.TryGetValue(userId, out user);

            int recNo;
            // Unparsable ids give record number 0 and unparsable cards give 0; for example, "00FF"
            // parses to card 255.
            int.TryParse(userId, out recNo);
            ulong.TryParse(hexCardNo, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out card);

            // On first-generation devices the event's id is a record number, translated to a user
            // id through _recToIdMap; an unmapped number falls back to an empty id.
            var res = ACCaps.Generation == ACGen.First
                ? SprParser.Get().IntellectUsers.TryGetValue(_recToIdMap.TryGetValue(recNo, out var machineUid) ? machineUid : string.Empty, out user)
                : SprParser.Get().IntellectUsers.TryGetValue(userId, out user);
            // The card index is searched only when the id lookup failed.
            return res || (SprHexCardIndex.Instance.TryFind(hexCardNo, out user));
        }

        private bool tryFindUserByCard(string hexCardNo, out User user)
        {
            return SprHexCardIndex.Instance.TryFind(hexCardNo, out user);
        }

        #region IRuntime Impl
        /// <summary>
        /// Binds the runtime to a controller. It must run before RunAsync and RegisterDoor, which
        /// call checkInitialized. It keeps the controller's current parameters for Check and loads
        /// this controller's record-number map from its file when that file exists.
        /// </summary>
        public void Initialize(Controller controller)
        {
            checkDisposed();

            if (controller == null) throw new ArgumentNullException(nameof(controller));

            Root = controller.GetParent<Root>();
            Controller = controller;

            Parms = Controller.DrarerexParams;

            // There is one record map file per controller, named after its core type and id, under
            // the melnonex module folder.
            _idMapFile = Path.Combine(_melnonexDir, $"{Controller.CoreType}_{Controller.CoreId}.recm");

            if (!Directory.Exists(_melnonexDir))
                Directory.CreateDirectory(_melnonexDir);
            if (File.Exists(_idMapFile))
            {
                // A file holding null gives an empty map. The reverse map is rebuilt from it, and
                // if two ids share a record number, whichever is enumerated last wins.
                _idToRecMap = JsonConvert.DeserializeObject<ConcurrentDictionary<string, int>>(File.ReadAllText(_idMapFile)) ??
                    new ConcurrentDictionary<string, int>();

                foreach (var kvp in _idToRecMap)
                {
                    _recToIdMap[kvp.Value] = kvp.Key;
                }
            }
        }

        /// <summary>
        /// Returns false once any of ip, port, login or password differs, by object.Equals, between
        /// the parameters kept at Initialize and the controller's current ones.
        /// </summary>
        public bool Check()
        {
            checkInitialized();

            var currentParms = Controller.DrarerexParams;

            return new[] { "ip", "port", "login", "password" }.All(p => object.Equals(Parms.GetParam(p), currentParms.GetParam(p)));
        }

        /// <summary>
        /// Called by the SDK when a login loses its connection. Completing that session's queue
        /// ends RunAsync's job loop; jobs still queued are then failed with the no-connection
        /// error, and RunAsync logs out and starts a new pass.
        /// </summary>
        private static void disconnectCallback(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser)
        {
            if (_active.TryGetValue(lLoginID, out var queue))
            {
                queue.CompleteAdding();
            }
        }

        /// <summary>
        /// Replays events the device recorded while nothing was listening. RunAsync calls it under
        /// the controller lock, so live callbacks wait and then drop duplicates. Access records
        /// from one second after LastAccessEventTime up to endTime are sent as access events, then
        /// alarm records from one second after LastAlarmEventTime. Each part advances its last-time
        /// field after every batch, so the next replay starts after what was sent.
        /// </summary>
        private void readMissedLog(DateTime endTime, CancellationToken token)
        {
            var lastEventTime = Controller.LastAccessEventTime;
            // For example, a last event at 10:15:30 gives a search from 10:15:31, so the event
            // already sent is not found again.
            var beginTime = lastEventTime.AddSeconds(1);

            var c = 0;

            var cond = new NET_FIND_RECORD_ACCESSCTLCARDREC_CONDITION_EX
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_FIND_RECORD_ACCESSCTLCARDREC_CONDITION_EX)),
                bTimeEnable = true,
                stStartTime = NET_TIME.FromDateTime(beginTime),
                stEndTime = NET_TIME.FromDateTime(endTime)
            };

            // rp holds the search handle, reused by the access search and the alarm search; each
            // search that was opened is closed in its own finally block.
            IntPtr rp = IntPtr.Zero;
            var found = false;
            try
            {
                // Both the search and the count must succeed. An SDK exception here counts as
                // nothing found, and the alarm search below still runs.
                found =
                    NETClient.FindRecord(LoginId, EM_NET_RECORD_TYPE.ACCESSCTLCARDREC_EX, cond, typeof(NET_FIND_RECORD_ACCESSCTLCARDREC_CONDITION_EX), ref rp, 10000)
                    &&
                    NETClient.QueryRecordCount(rp, ref c, 5000);
            }
            catch (NETClientExcetion)
            { /* no missed ACL records during this period (or no permissions) */ }

            if (found)
            {
                Trace.TraceInformation($"melnonex:{Controller.CoreType}:{Controller.CoreId}:FindRecord({EM_NET_RECORD_TYPE.ACCESSCTLCARDREC_EX}) From={beginTime} To={endTime} Count={c}");
                try
                {
                    var batchSize = 10;
                    var numFound = 0;
                    var size = (uint)Marshal.SizeOf(typeof(NET_RECORDSET_ACCESS_CTL_CARDREC));
                    var wrongTime = false;
                    // Records are fetched 10 at a time until the count is used up, and c drops by
                    // the number actually returned; for example, a count of 23 takes batches of
                    // 10, 10 and 3.
                    while (c > 0 && !wrongTime)
                    {
                        token.ThrowIfCancellationRequested();

                        // Each batch passes ten records with dwSize preset for FindNextRecord to
                        // fill, and only the first numFound of them are read.
                        var rl = Enumerable.Range(0, batchSize).Select(i => (object)(new NET_RECORDSET_ACCESS_CTL_CARDREC { dwSize = size })).ToList();

                        // A zero return aborts the replay with the SDK error; the finally block
                        // still closes the search, and the exception reaches RunAsync.
                        if (NETClient.FindNextRecord(rp, batchSize, ref numFound, ref rl, typeof(NET_RECORDSET_ACCESS_CTL_CARDREC), 10000) == 0)
                            throw new Exception(NETClient.GetLastError());

                        c -= numFound;

                        foreach (NET_RECORDSET_ACCESS_CTL_CARDREC rec in rl.Take(numFound).Cast<NET_RECORDSET_ACCESS_CTL_CARDREC>())
                        {
                            var eventTime = rec.stuTime.ToDateTime().ToLocalTime();
                            // lastEventTime keeps the newest record time seen so far; it becomes
                            // LastAccessEventTime after the batch.
                            lastEventTime = lastEventTime < eventTime ? eventTime : lastEventTime;

                            var evParams = new Dictionary<string, object>();
                            var desc = new List<string>();
                            var evName = rec.bStatus ? rec.emDirection == EM_DIRECTION_ACCESS_CTL.EXIT ? "ACCESS_OUT1" : "ACCESS_IN" : "NOT_ACCESS";
                            if (rec.emMethod == EM_ACCESS_DOOROPEN_METHOD.REMOTE && string.IsNullOrWhiteSpace(rec.szUserID))
                                evName = "REMOTE_ACCESS";
                            if (rec.nErrorCode == 0x60)
                                evName = "REMOTE_VERIFICATION_REQUEST";

                            // A record older than the search start is logged as a wrong time. The
                            // loops stop there, and LastAccessEventTime is not advanced for this
                            // batch.
                            if (eventTime < beginTime)
                            {
                                Trace.TraceWarning($"melnonex:{Controller.CoreType}:{Controller.CoreId}:MissedEvent:{evName} Time={eventTime} Is Wrong Time");
                                wrongTime = true;
                                break;
                            }

                            Trace.TraceInformation($"melnonex:{Controller.CoreType}:{Controller.CoreId}:MissedEvent:{evName} Time={eventTime} UserId={rec.szUserID} Card={rec.szCardNo}");

                            evParams["emMethod"] = rec.emMethod.ToString();
                            evParams["nErrorCode"] = rec.nErrorCode;

                            // User, card, error text, temperature and mask are resolved and
                            // described the same way as for live access events.
                            findUser(rec.szUserID, rec.szCardNo, out User user, out ulong card);

                            if (user != null)
                            {
                                desc.Add(user.GetFullName());
                                evParams["param1"] = user.Id;
                            }

                            if (card != 0)
                            {
                                desc.Add($"(0) {card}");
                                evParams["card"] = card;
                                evParams["facility_code"] = 0;
                            }

                            if (rec.nErrorCode != 0 && AccessCtrErrorCodes.TryGetDescription(rec.nErrorCode, out var errorDesc))
                            {
                                desc.Add(errorDesc);
                            }

                            if (Controller.IsQuarantineMode)
                            {
                                // Here a temperature counts as present when it is non-zero and its
                                // unit is known, rather than by a flag as in the live callbacks.
                                if (rec.stuManTemperatureInfo.fCurrentTemperature != 0f && rec.stuManTemperatureInfo.emTemperatureUnit != EM_HUMAN_TEMPERATURE_UNIT.UNKNOWN)
                                {
                                    evParams["temperature"] = rec.stuManTemperatureInfo.fCurrentTemperature;
                                    evParams["temperature_unit"] = rec.stuManTemperatureInfo.emTemperatureUnit.ToString();
                                    if (rec.stuManTemperatureInfo.bIsOverTemperature)
                                    {
                                        desc.Add(Resources.MsgOverTemeperature);
                                    }
                                }

                                switch (rec.emMask)
                                {
                                    case EM_MASK_STATE_TYPE.UNKNOWN:
                                        break;

                                    case EM_MASK_STATE_TYPE.WEAR:
                                        evParams["mask"] = true;
                                        break;

                                    default:
                                        evParams["mask"] = false;
                                        desc.Add(Resources.MsgNotWearingAMask);
                                        break;
                                }
                            }

                            if (desc.Count > 0) evParams["param0"] = string.Join("; ", desc);

                            var door = Controller.FindFirstChild<Door>(d => d.DoorNumber == rec.nDoor, false) ?? (TreeBase)Controller;
                            door.SendMessage(evName, lastEventTime, evParams);
                        }

                        // Advancing after each batch keeps the progress already sent if a later
                        // batch fails or the replay is cancelled.
                        if (!wrongTime)
                            Controller.LastAccessEventTime = lastEventTime;
                    }
                }
                finally
                {
                    NETClient.FindRecordClose(rp);
                }
            }

            // The alarm part starts from LastAlarmEventTime whatever the access part found. Any
            // failure or exception while starting the search ends the replay quietly.
            lastEventTime = Controller.LastAlarmEventTime;
            var cond2 = new NET_FIND_NET_RECORD_ACCESS_ALARMRECORD_INFO_CONDITION
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_FIND_NET_RECORD_ACCESS_ALARMRECORD_INFO_CONDITION)),
                stStartTime = NET_TIME.FromDateTime(lastEventTime.AddSeconds(1)),
                stEndTime = NET_TIME.FromDateTime(endTime)
            };

            try
            {
                if (
                    !NETClient.FindRecord(LoginId, EM_NET_RECORD_TYPE.ACCESS_ALARMRECORD, cond2, typeof(NET_FIND_NET_RECORD_ACCESS_ALARMRECORD_INFO_CONDITION), ref rp, 10000)
                    ||
                    !NETClient.QueryRecordCount(rp, ref c, 5000)
                )
                    return;
            }
            catch { return; }

            Trace.TraceInformation($"melnonex:{Controller.CoreType}:{Controller.CoreId}:FindRecord({EM_NET_RECORD_TYPE.ACCESS_ALARMRECORD}) Count={c}");

            try
            {
                var batchSize = 10;
                var numFound = 0;

                var size = (uint)Marshal.SizeOf(typeof(NET_RECORD_ACCESS_ALARMRECORD_INFO));
                while (c > 0)
                {
                    token.ThrowIfCancellationRequested();

                    var rl = Enumerable.Range(0, batchSize).Select(i => (object)(new NET_RECORD_ACCESS_ALARMRECORD_INFO { dwSize = size })).ToList();

                    if (NETClient.FindNextRecord(rp, batchSize, ref numFound, ref rl, typeof(NET_RECORD_ACCESS_ALARMRECORD_INFO), 10000) == 0)
                        throw new Exception(NETClient.GetLastError());

                    c -= numFound;

                    foreach (NET_RECORD_ACCESS_ALARMRECORD_INFO alarm in rl.Take(numFound).Cast<NET_RECORD_ACCESS_ALARMRECORD_INFO>())
                    {
                        var eventTime = alarm.stuTime.ToDateTime().ToLocalTime();

                        // Records at or before the running last time are skipped, so older or
                        // repeated alarm records are not sent again.
                        if (eventTime <= lastEventTime)
                            continue;

                        lastEventTime = eventTime;

                        var door = Controller.FindFirstChild<Door>(d => d.DoorNumber == alarm.nChannel, false) ?? (CommonTreeBase)Controller;

                        var evParams = new Dictionary<string, object>();
                        var desc = new List<string>();
                        evParams["emAlarmOpenMethod"] = alarm.emAlarmOpenMethod.ToString();

                        // Alarm records are matched by user id only, so no card is found for them.
                        findUser(alarm.szUserID, null, out User user, out ulong card);

                        if (user != null)
                        {
                            desc.Add(user.GetFullName());
                            evParams["param1"] = user.Id;
                        }

                        if (card != 0)
                        {
                            desc.Add($"(0) {card}");
                            evParams["card"] = card;
                            evParams["facility_code"] = 0;
                        }

                        string evName;
                        // Record alarm types map to the same event names that the live alarm
                        // callback uses, and unknown types use their enum name. Unlike the live
                        // path, replay only sends the event and does not set door alarm states.
                        switch (alarm.emAlarmType)
                        {
                            case EM_RECORD_ACCESS_ALARM_TYPE.DOOR_NOTCLOSE:
                                evName = "NOT_CLOSE";
                                break;

                            case EM_RECORD_ACCESS_ALARM_TYPE.BREAK_IN:
                                evName = "BREAK_IN";
                                break;

                            case EM_RECORD_ACCESS_ALARM_TYPE.REPEAT_ENTER:
                                evName = "REENTRY_ATTEMPT";
                                break;

                            case EM_RECORD_ACCESS_ALARM_TYPE.DURESS:
                                evName = "DURESS";
                                break;

                            case EM_RECORD_ACCESS_ALARM_TYPE.ALARMLOCAL:
                                evName = "ALARM";
                                break;

                            case EM_RECORD_ACCESS_ALARM_TYPE.CHASSIS_INTRUDED:
                                evName = "TAMPER";
                                break;
                            case EM_RECORD_ACCESS_ALARM_TYPE.MALICIOUS:
                                evName = "MALICIOUS";
                                break;
                            default:
                                evName = alarm.emAlarmType.ToString();
                                break;
                        }

                        Trace.TraceInformation($"melnonex:{Controller.CoreType}:{Controller.CoreId}:MissedAlarmEvent:{alarm.emAlarmType} date={eventTime}");
                        door.SendMessage(evName, eventTime, evParams);
                    }

                    Controller.LastAlarmEventTime = lastEventTime;
                }

            }
            finally
            {
                NETClient.FindRecordClose(rp);
            }

        }

        /// <summary>
        /// Runs the controller session until it is cancelled or stopped. Each pass checks for
        /// sibling controllers with the same serial, IP or MAC, logs in, reads capabilities and
        /// device info, creates doors when needed, syncs the time, starts listening, replays missed
        /// records, and then runs queued jobs until the connection ends. A failed pass reports
        /// DISCONNECTED with its message, and the next pass waits 5 seconds. A rejected login, or a
        /// serial mismatch once released, ends the method.
        /// </summary>
        public async Task RunAsync(CancellationToken cancellationToken)
        {
            checkDisposed();
            checkInitialized();

            // Yields so the caller gets the task back before any blocking SDK work starts.
            await Task.Yield();

            var ip = Parms.GetParam("ip");
            var port = Parms.GetParamAs("port", Convert.ToUInt16);
            var login = Parms.GetParam("login");
            var pass = Parms.GetParam("password");

            string error = null;

            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // error holds the last failure message. A successful connection clears it, so
                // after a plain disconnect the next pass reconnects at once, while after a failure
                // it waits 5 seconds first.
                if (error != null)
                    await Task.Delay(TimeSpan.FromSeconds(5), cancellationToken);

                try
                {
                    // Another controller under the same root with the same serial, IP or MAC
                    // blocks the connection. The exception text names the other controller's id,
                    // and the pass is retried every 5 seconds until the conflict is gone.
                    var other = Root.FindFirstChild<Controller>(c => c.Serial == Controller.Serial && c != Controller, false);
                    if (other != null)
                    {
                        throw new Exception(string.Format(Resources.ErrorSerialConflictFmt, other.CoreId, Controller.Serial));
                    }

                    other = Root.FindFirstChild<Controller>(c => c.IP == Controller.IP && c != Controller, false);
                    if (other != null)
                    {
                        throw new Exception(string.Format(Resources.ErrorIPConflictFmt, other.CoreId, Controller.IP));
                    }

                    other = Root.FindFirstChild<Controller>(c => c.MAC == Controller.MAC && c != Controller, false);
                    if (other != null)
                    {
                        throw new Exception(string.Format(Resources.ErrorMACConflictFmt, other.CoreId, Controller.MAC));
                    }

                    NET_DEVICEINFO_Ex ndi = new NET_DEVICEINFO_Ex();
                    try
                    {
                        // The login can fail by returning IntPtr.Zero or by throwing. Both paths
                        // treat wrong password, wrong user and wrong user-or-password as final:
                        // they send DISCONNECTED and leave the loop. Other errors become an
                        // exception, which leads to a retry.
                        LoginId = NETClient.LoginWithHighLevelSecurity(ip, port, login, pass, EM_LOGIN_SPAC_CAP_TYPE.TCP, IntPtr.Zero, ref ndi);
                        if (LoginId == IntPtr.Zero)
                        {
                            var msg1 = NETClient.GetLastError();
                            var code = OriginalSDK.CLIENT_GetLastError();

                            Trace.WriteLine($"melnonex:{Controller.CoreType}:{Controller.CoreId}:LoginWithHighLevelSecurity:ErrorCode={code} {msg1}");
                            if (code == EM_ErrorCode.NET_LOGIN_ERROR_PASSWORD || code == EM_ErrorCode.NET_LOGIN_ERROR_USER || code == EM_ErrorCode.NET_LOGIN_ERROR_USER_OR_PASSOWRD)
                            {
                                Controller.SendMessage("DISCONNECTED", $"{ip}:{port} {msg1}");
                                break;
                            }
                            else throw new Exception(msg1);
                        }
                    }
                    catch (NETClientExcetion e1)
                    {
                        Trace.WriteLine($"melnonex:{Controller.CoreType}:{Controller.CoreId}:LoginWithHighLevelSecurity:ErrorCode={e1.ErrorCode} {e1.Message}");
                        var code = e1.ErrorCode;
                        if (code == EM_ErrorCode.NET_LOGIN_ERROR_PASSWORD || code == EM_ErrorCode.NET_LOGIN_ERROR_USER || code == EM_ErrorCode.NET_LOGIN_ERROR_USER_OR_PASSOWRD)
                        {
                            Controller.SendMessage("DISCONNECTED", $"{ip}:{port} {e1.Message}");
                            break;
                        }
                        else throw;
                    }

                    // Capabilities are read first because getFaceInfoCaps needs the generation,
                    // and later user jobs branch on it too.
                    ACCaps = getACCaps(LoginId, cancellationToken);
                    FaceCaps = getFaceInfoCaps(LoginId, ACCaps.Generation, cancellationToken);

                    DevInfo = getDeviceInfo(LoginId, cancellationToken);

                    // A controller with no serial takes its identity from the device. A different
                    // serial sends a system message and holds here until GetDeviceInfo completes
                    // the wait, after which the method ends; cancellation ends the wait with an
                    // exception instead.
                    if (string.IsNullOrWhiteSpace(Controller.Serial))
                        Controller.UpdateObject(DevInfo.ToDictionary());
                    else if (DevInfo.Serial != Controller.Serial)
                    {
                        var msg2 = string.Format(Resources.ErrorSerialNotMatchFmt, Controller.Serial, DevInfo.Serial);
                        Controller.SendMessage("SYSTEM_MESSAGE", $"{ip}:{port} {msg2}");
                        _wrongDeviceWait = new TaskCompletionSource<int>();
                        using (cancellationToken.Register(() => _wrongDeviceWait.TrySetCanceled()))
                            await _wrongDeviceWait.Task;
                        break;
                    }

                    // When the controller has no door count and no door children, its door count
                    // is set to the device's channel count. One door is created per channel from
                    // that channel's door settings, and a door whose settings cannot be read is
                    // skipped.
                    if (Controller.NumAccessCtrl == 0 && ACCaps.Channels > 0)
                    {
                        if (Controller.FindFirstChild<Door>(_ => true, false) == null)
                        {
                            Controller.UpdateObject(new Dictionary<string, object>{
                                { "num_access_ctrl", ACCaps.Channels }
                            });

                            for (int i = 0; i < ACCaps.Channels; ++i)
                            {
                                try
                                {
                                    var settings = getDoorSettings(LoginId, i, cancellationToken).ToDictionary();
                                    settings["number"] = i;
                                    TreeBase.CreateObject("MELNONEX_DOOR", Controller.CoreId, settings);
                                }
                                catch { }
                            }

                            // Channels are numbered from 0, so a device with 4 channels gets doors
                            // 0 to 3, and any door numbered 4 or more is deleted.
                            Controller.FindAllChildren<Door>(d => d.DoorNumber >= ACCaps.Channels, false)
                                .ForEach(d => d.DeleteObject());

                            await Task.Delay(TimeSpan.FromSeconds(3));
                        }
                    }

                    // The device clock is set before listening starts; see syncDeviceTime.
                    syncDeviceTime(LoginId, cancellationToken);

                    // Registering here, before StartListen, lets the static callbacks find this
                    // runtime by its login handle.
                    _runtimes[LoginId] = this;
                    Controller.SendMessage("CONNECTED", $"{ip}:{port}");

                    Controller.UpdateState("CONNECTED");

                    error = null;

                    // Listening, door registration and missed-record replay all run under the
                    // controller lock. Callbacks that arrive meanwhile wait in their lock
                    // handshake and then drop the events the replay already sent.
                    lock (Controller)
                    {
                        if (!NETClient.StartListen(LoginId))
                            throw new Exception(NETClient.GetLastError());

                        Controller.FindAllChildren<Door>(false)
                            .ForEach(d => RegisterDoor(d));

                        readMissedLog(DateTime.Now, cancellationToken);
                    }

                    // The live queue is stored in _jobs for enqueueJob and in _active for
                    // disconnectCallback.
                    _jobs = _active[LoginId] = new BlockingCollection<IJob>();

                    // Cancellation completes the queue, so the loop drains and cancels what is
                    // left instead of blocking.
                    using (cancellationToken.Register(() => _jobs.CompleteAdding()))
                    {
                        foreach (var job in _jobs.GetConsumingEnumerable())
                        {
                            try
                            {
                                // Jobs still queued after the queue was completed are not run:
                                // they are cancelled on cancellation and failed with the
                                // no-connection error after a disconnect. Jobs already marked
                                // completed are skipped.
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    job.Cancel();
                                }
                                else if (_jobs.IsAddingCompleted)
                                {
                                    job.Fail(new Exception(Resources.ErrorNoConnection));
                                }
                                else if (!job.IsCompleted)
                                {
                                    job.Execute(LoginId, cancellationToken);
                                }
                            }
                            catch (NETClientExcetion e) when (e.ErrorCode == EM_ErrorCode.NET_ERROR_GET_INSTANCE)
                            {
                                // NET_ERROR_GET_INSTANCE is logged and rethrown, so the pass ends,
                                // the finally block logs out, and the loop reconnects; other job
                                // errors are only logged, and the loop goes on to the next job.
                                Trace.TraceError("melnonex:" + Controller.CoreType + ":" + Controller.CoreId + ":" + job.Name + ":" + e.Message);
                                throw;
                            }
                            catch (Exception e)
                            {
                                Trace.TraceError("melnonex:" + Controller.CoreType + ":" + Controller.CoreId + ":" + job.Name + ":" + e.Message);
                            }
                        }
                    }

                    // On cancellation, listening is stopped here and a failure to stop raises the
                    // SDK error; the finally block stops listening again in any case.
                    if (cancellationToken.IsCancellationRequested && !NETClient.StopListen(LoginId))
                        throw new Exception(NETClient.GetLastError());

                    Controller.SendMessage("DISCONNECTED", $"{ip}:{port}");
                }
                catch (Exception e)
                {
                    // DISCONNECTED is sent only when the error text changes, so a controller that
                    // keeps failing the same way is reported once rather than every 5 seconds.
                    if (error != e.Message)
                    {
                        error = e.Message;
                        Controller.SendMessage("DISCONNECTED", $"{ip}:{port} {error}");
                    }
                }
                finally
                {
                    // Cleanup after every pass: remaining queued jobs fail with the no-connection
                    // error, and when logged in, the session is shut down; the controller and each
                    // of its doors then show DISCONNECTED.
                    if (_active.TryRemove(LoginId, out var queue))
                    {
                        queue.CompleteAdding();
                        foreach (var rem in queue.GetConsumingEnumerable())
                        {
                            rem.Fail(new Exception(Resources.ErrorNoConnection));
                        }
                    }

                    if (LoginId != IntPtr.Zero)
                    {
                        // Picture loads are stopped before StopListen and Logout, and removing the
                        // runtime from _runtimes makes later callbacks for this handle be ignored.
                        foreach (var li in _readLoads.Values.Select(v => v.Item1))
                        {
                            NETClient.StopLoadPic(li);
                        }
                        _readLoads.Clear();

                        NETClient.StopListen(LoginId);
                        NETClient.Logout(LoginId);
                        _runtimes.TryRemove(LoginId, out var _);
                        LoginId = IntPtr.Zero;
                    }

                    Controller.UpdateState("DISCONNECTED");

                    foreach (var door in Controller.FindAllChildren<Door>(false))
                    {
                        door.UpdateState("DISCONNECTED");
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes a door to analysis events and reads its current state. Any existing
        /// subscription is dropped first, and the new one passes the login handle as user data for
        /// funcAnalyzerDataCallBack. The state maps OPEN, CLOSE and BREAK to OPEN, CLOSE and
        /// ABNORMAL and anything else to UNKNOWN. Returns false when not logged in or on any
        /// failure, including a failed state query.
        /// </summary>
        public bool RegisterDoor(Door door)
        {
            checkDisposed();
            checkInitialized();

            if (LoginId == IntPtr.Zero || !UnregisterDoor(door)) return false;

            try
            {
                var cb = new fAnalyzerDataCallBack(funcAnalyzerDataCallBack);
                var pu = NETClient.RealLoadPicture(LoginId, door.DoorNumber, 1, true, cb, LoginId, IntPtr.Zero);
                // A zero subscription handle is not stored, but the door's state is still queried.
                if (pu != IntPtr.Zero)
                {
                    _readLoads[door] = Tuple.Create(pu, cb);
                }

                Trace.TraceInformation($"melnonex:{Controller.CoreType}:{Controller.CoreId}:RegisterDoor:RealLoadPicture[{door.DoorNumber}]:{NETClient.GetLastError()}");

                var ee = new NET_DOOR_STATUS_INFO { dwSize = (uint)Marshal.SizeOf(typeof(NET_DOOR_STATUS_INFO)), nChannel = door.DoorNumber };
                object obj = ee;

                if (!NETClient.QueryDevState(LoginId, EM_DEVICE_STATE.DOOR_STATE, ref obj, typeof(NET_DOOR_STATUS_INFO), 10000))
                {
                    Trace.TraceError($"melnonex:{Controller.CoreType}:{Controller.CoreId}:RegisterDoor:QueryDevState[{door.DoorNumber}]:{NETClient.GetLastError()}");
                    throw new Exception(NETClient.GetLastError());
                }

                Trace.TraceInformation($"melnonex:{Controller.CoreType}:{Controller.CoreId}:RegisterDoor:QueryDevState[{door.DoorNumber}]:DoorState={ee.emStateType}");
                ee = (NET_DOOR_STATUS_INFO)obj;

                switch (ee.emStateType)
                {
                    case EM_NET_DOOR_STATUS_TYPE.OPEN:
                        door.UpdateState("OPEN");
                        break;
                    case EM_NET_DOOR_STATUS_TYPE.CLOSE:
                        door.UpdateState("CLOSE");
                        break;
                    case EM_NET_DOOR_STATUS_TYPE.BREAK:
                        door.UpdateState("ABNORMAL");
                        break;
                    default:
                        door.UpdateState("UNKNOWN");
                        break;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stops a door's picture-load subscription if there is one. Returns true also when the
        /// door had none, and false only when an exception is raised; RegisterDoor relies on this
        /// before subscribing again.
        /// </summary>
        public bool UnregisterDoor(Door door)
        {
            try
            {
                if (_readLoads.TryRemove(door, out var li))
                {
                    NETClient.StopLoadPic(li.Item1);
                    Trace.TraceError($"melnonex:{Controller?.CoreType}:{Controller?.CoreId}:UnregisterDoor:StopLoadPic[{door.DoorNumber}]:{NETClient.GetLastError()}");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Wraps a job function that receives the login handle and session token, and queues it for
        /// RunAsync's loop. Adding to a completed queue throws, which is reported as the
        /// no-connection error; otherwise the caller awaits the job's result. The job name defaults
        /// to the calling method's name.
        /// </summary>
        private async Task<T> enqueueJob<T>(JobFunc<T> jobFunc, [CallerMemberName] string callerName = "")
        {
            var job = Job.Create(jobFunc, callerName);

            try
            {
                _jobs.Add(job);
            }
            catch
            {
                throw new Exception(Resources.ErrorNoConnection);
            }

            return await job.Task;
        }
        /// <summary>
        /// Same as the overload above for job functions that return a task; the job's task of a
        /// task is unwrapped, so the caller awaits the inner result.
        /// </summary>
        private async Task<T> enqueueJob<T>(JobFunc<Task<T>> jobFunc, [CallerMemberName] string callerName = "")
        {
            var job = Job.Create(jobFunc, callerName);

            try
            {
                _jobs.Add(job);
            }
            catch
            {
                throw new Exception(Resources.ErrorNoConnection);
            }

            return await job.Task.Unwrap();
        }


        #endregion

        #region IDisposable Impl

        /// <summary>
        /// Throws until Initialize has set the controller and its parameters, and also when the SDK
        /// use count is 0.
        /// </summary>
        private void checkInitialized()
        {
            if (Controller == null || Parms == null || _useCount == 0)
                throw new InvalidOperationException("SDKRuntime is not initialized: Parms not set");
        }

        /// <summary>
        /// Throws ObjectDisposedException once Dispose has run; Initialize, RunAsync and
        /// RegisterDoor check this first.
        /// </summary>
        protected void checkDisposed()
        {
            if (_isDisposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// Runs at most once per instance. An explicit Dispose decrements the shared use count, and
        /// the instance that brings it to 0 cleans up the SDK.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            _isDisposed = true;

            if (disposing)
            {
                if (--_useCount == 0)
                {
                    NETClient.Cleanup();
                }
            }
        }

        public void Dispose()
        {
            if (!_isDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        #endregion

        #region IMelnonexRuntime Impl
        /// <summary>
        /// Broadcasts a device search from the given local interface address and collects answers
        /// for searchTime milliseconds. Each answer the SDK reports is decoded into a DeviceInfo
        /// and added to the result, and the raw structures are also kept in tmp. The search is
        /// stopped before the list is returned, and the callback delegate is kept alive until then.
        /// </summary>
        public async Task<List<DeviceInfo>> SearchDevicesAsync(string networkInterfaceIP, int searchTime)
        {
            var searchResult = new List<DeviceInfo>();
            var tmp = new List<NET_DEVICE_NET_INFO_EX2>();

            fSearchDevicesCBEx cb = (lSearchHandle, pDevNetInfo, pUserData) =>
            {
                var info = (NET_DEVICE_NET_INFO_EX2)Marshal.PtrToStructure(pDevNetInfo, typeof(NET_DEVICE_NET_INFO_EX2));
                tmp.Add(info);
                var devinfo = info.stuDevInfo;
                searchResult.Add(new DeviceInfo
                {
                    IPVer = devinfo.iIPVersion,
                    Type = devinfo.szDeviceType,
                    Model = devinfo.szDetailType,
                    Serial = devinfo.szSerialNo,
                    SWVersion = devinfo.szDevSoftVersion,
                    MAC = devinfo.szMac,
                    IP = devinfo.szIP,
                    Port = devinfo.nPort,
                    Mask = devinfo.szSubmask,
                    Gate = devinfo.szGateway
                });
            };

            var mode = new NET_IN_STARTSERACH_DEVICE
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_IN_STARTSERACH_DEVICE)),
                emSendType = EM_SEND_SEARCH_TYPE.BROADCAST,
                cbSearchDevices = cb,
                szLocalIp = networkInterfaceIP
            };
            var interf = new NET_OUT_STARTSERACH_DEVICE
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_OUT_STARTSERACH_DEVICE))
            };

            // A zero handle means the search could not start; the SDK error is logged and thrown.
            var handle = NETClient.StartSearchDevicesEx(ref mode, ref interf);
            if (handle == IntPtr.Zero)
            {
                var err = NETClient.GetLastError();
                Trace.TraceError("melnonex:" + Controller.CoreType + ":" + Controller.CoreId + ":StartSearchDevicesEx:" + err);
                throw new Exception(err);
            }

            // Answers arrive through the callback while this delay runs.
            await Task.Delay(searchTime);

            NETClient.StopSearchDevice(handle);
            GC.KeepAlive(cb);

            return searchResult;
        }


        /// <summary>
        /// While RunAsync waits after a serial mismatch, completing that wait ends it, and the
        /// device info read at login is returned at once. Otherwise the wait is already complete,
        /// TrySetResult fails, and a fresh query runs as a job.
        /// </summary>
        public Task<DeviceInfo> GetDeviceInfo()
        {
            if (!_wrongDeviceWait.TrySetResult(1))
                return enqueueJob(getDeviceInfo);
            else
                return Task.FromResult(DevInfo);
        }

        /// <summary>
        /// Both clears run as jobs and remove every record of one record type on the device: access
        /// records here and alarm records below.
        /// </summary>
        public Task ClearACLog()
        {
            return enqueueJob(
                (lid, token) => clearAllRecords(lid, EM_NET_RECORD_TYPE.ACCESSCTLCARDREC_EX, token)
            );
        }
        public Task ClearAlarmLog()
        {
            return enqueueJob(
                (lid, token) => clearAllRecords(lid, EM_NET_RECORD_TYPE.ACCESS_ALARMRECORD, token)
            );
        }
        /// <summary>
        /// Queues syncDeviceTime as a job; the caller sees only completion or failure.
        /// </summary>
        public Task SyncDeviceTime()
        {
            return enqueueJob(syncDeviceTime);
        }

        /// <summary>
        /// Sends RECORDSET_CLEAR for the given record type through a native copy of the control
        /// structure, which is freed afterwards. Returns true or throws with the SDK error.
        /// </summary>
        private bool clearAllRecords(IntPtr lid, EM_NET_RECORD_TYPE recType, CancellationToken token)
        {
            var ctl = default(NET_CTRL_RECORDSET_PARAM);
            var ptr = IntPtr.Zero;

            ctl.dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_PARAM));
            ctl.emType = recType;

            try
            {
                ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_PARAM)));
                Marshal.StructureToPtr(ctl, ptr, true);

                if (!NETClient.ControlDevice(lid, EM_CtrlType.RECORDSET_CLEAR, ptr, 10000))
                    throw new Exception(NETClient.GetLastError());

                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
        /// <summary>
        /// Sets the device clock to the host's local time. When the NTP config can be read and NTP
        /// is enabled, nothing changes and false is returned. Otherwise the host time zone is first
        /// written into that config. An SDK error while reading or writing the config is only
        /// logged, and the time is set anyway. Throws when setting the time fails.
        /// </summary>
        private bool syncDeviceTime(IntPtr lid, CancellationToken token)
        {
            var obj = new object();
            
            try
            {
                if (NETClient.GetNewDevConfig(lid, -1, "NTP", ref obj, typeof(NET_CFG_NTP_INFO), 5000))
                {
                    NET_CFG_NTP_INFO ntp = (NET_CFG_NTP_INFO)obj;

                    if (ntp.bEnable)
                        return false;

                    // The host's zone type and standard name are written only while NTP is
                    // disabled, so a device on NTP keeps its own settings.
                    ntp.emTimeZoneType = getCfgTimeZoneType();
                    ntp.szTimeZoneDesc = TimeZone.CurrentTimeZone.StandardName;

                    NETClient.SetNewDevConfig(lid, -1, "NTP", ntp, typeof(NET_CFG_NTP_INFO), 5000);
                }
            }
            catch (NETClientExcetion e)
            {
                Trace.WriteLine("melnonex:GetNewDevConfig:error:" + e.Message);
            }

            // The device gets the host's local wall-clock time, not UTC.
            var dt = NET_TIME.FromDateTime(DateTime.Now);

            if (!NETClient.SetupDeviceTime(lid, dt))
            {
                var err = NETClient.GetLastError();
                Trace.TraceError("melnonex:" + Controller.CoreType + ":" + Controller.CoreId + ":SetupDeviceTime:" + err);
                throw new Exception(err);
            }

            return true;
        }

        /// <summary>
        /// Maps the host's current UTC offset, in seconds and including daylight saving, to the
        /// device time zone enum. For example, UTC+03:00 is 10800 seconds and gives ZONE_3, and
        /// UTC+05:45 is 20700 seconds and gives ZONE_9. Offsets not listed fall back to ZONE_0, the
        /// value used for an offset of 0.
        /// </summary>
        private static EM_CFG_TIME_ZONE_TYPE getCfgTimeZoneType()
        {
            var utc = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalSeconds;

            if (0.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_0;
            else if (3600.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_1;
            else if (7200.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_2;
            else if (10800.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_3;
            else if (12600.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_4;
            else if (14400.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_5;
            else if (16200.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_6;
            else if (18000.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_7;
            else if (19800.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_8;
            else if (20700.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_9;
            else if (21600.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_10;
            else if (23400.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_11;
            else if (25200.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_12;
            else if (28800.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_13;
            else if (32400.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_14;
            else if (34200.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_15;
            else if (36000.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_16;
            else if (39600.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_17;
            else if (43200.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_18;
            else if (46800.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_19;
            else if (-3600.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_20;
            else if (-7200.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_21;
            else if (-10800.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_22;
            else if (-12600.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_23;
            else if (-14400.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_24;
            else if (-18000.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_25;
            else if (-21600.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_26;
            else if (-25200.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_27;
            else if (-28800.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_28;
            else if (-32400.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_29;
            else if (-36000.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_30;
            else if (-39600.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_31;
            else if (-43200.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_32;
            else if (-16200.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_33;
            else if (37800.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_34;
            else if (50400.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_35;
            else if (-34200.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_36;
            else if (30600.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_37;
            else if (31500.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_38;
            else if (45900.0 == utc)
                return EM_CFG_TIME_ZONE_TYPE.ZONE_39;
            else
                return EM_CFG_TIME_ZONE_TYPE.ZONE_0;
        }

        /// <summary>
        /// Builds device info from two queries. The software version block gives the type, model,
        /// serial and firmware, and the first of up to 64 network interfaces gives the MAC. IP,
        /// port, mask and gateway come from the controller's own settings, and the IP version is
        /// fixed at 4. Either query failing is logged and thrown.
        /// </summary>
        public DeviceInfo getDeviceInfo(System.IntPtr lid, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            object obj = new NET_DEV_VERSION_INFO();

            if (!NETClient.QueryDevState(lid, EM_DEVICE_STATE.SOFTWARE, ref obj, typeof(NET_DEV_VERSION_INFO), 10000))
            {
                var err = NETClient.GetLastError();
                Trace.TraceError($"melnonex:{Controller.CoreType}:{Controller.CoreId}:QueryDevState({EM_DEVICE_STATE.SOFTWARE}):{err}");
                throw new Exception(err);
            }

            token.ThrowIfCancellationRequested();

            object[] niInfo = new object[64];
            var sizeNetIfInfo = Marshal.SizeOf(typeof(NET_DEV_NETINTERFACE_INFO));

            // Each of the 64 receive slots is given its structure size before the query.
            for (int i = 0; i < niInfo.Length; ++i)
            {
                niInfo[i] = new NET_DEV_NETINTERFACE_INFO
                {
                    dwSize = sizeNetIfInfo
                };
            }

            if (!NETClient.QueryDevState(lid, (int)EM_DEVICE_STATE.NETINTERFACE, ref niInfo, typeof(NET_DEV_NETINTERFACE_INFO), 5000))
            {
                var err = NETClient.GetLastError();
                Trace.TraceError($"melnonex:{Controller.CoreType}:{Controller.CoreId}:QueryDevState({EM_DEVICE_STATE.NETINTERFACE}):{err}");
                throw new Exception(err);
            }

            var ver = (NET_DEV_VERSION_INFO)obj;
            var net = (NET_DEV_NETINTERFACE_INFO)niInfo.First();

            // The serial-BSC device type is shown as BSC; other types use their enum name without
            // the NET_ prefix, so a value named NET_XYZ would become XYZ.
            var type =
                (ver.byDevType == (byte)EM_NET_DEVICE_TYPE.NET_BSC_SERIAL) ?
                "BSC" :
                ((EM_NET_DEVICE_TYPE)ver.byDevType).ToString().Replace("NET_", "");

            return new DeviceInfo
            {
                IPVer = 4,
                Type = type,
                Model = ver.szDetailType,
                Serial = ver.szDevSerialNo,
                SWVersion = ver.szSoftWareVersion,
                MAC = net.szMAC,
                IP = Controller.IP,
                Port = Controller.Port,
                Mask = Controller.Mask,
                Gate = Controller.Gate
            };
        }

        /// <summary>
        /// Reads access-control capabilities in two steps. The system-info query must succeed and
        /// gives the channel count, fingerprint support, password encryption and a first feature
        /// set. The device-caps query is optional: if it fails or throws, the first result is
        /// returned without Generation being set to Second. If it succeeds, Generation becomes
        /// Second and its values replace or add to the first ones, including per-user, card,
        /// fingerprint and face limits.
        /// </summary>
        DeviceACCaps getACCaps(IntPtr lid, CancellationToken token)
        {
            object output = new CFG_CAP_ACCESSCONTROL();

            if (!NETClient.QueryNewSystemInfo(lid, -1, "accessControlManager.getCaps", ref output, typeof(CFG_CAP_ACCESSCONTROL), 3000))
            {
                var err = NETClient.GetLastError();
                Trace.TraceError("melnonex:" + Controller.CoreType + ":" + Controller.CoreId + ":QueryNewSystemInfo:" + err);
                throw new Exception(err);
            }

            var cap = (CFG_CAP_ACCESSCONTROL)output;

            var feat = (ACFeatures)0;
            if (cap.bAsynAuth) feat |= ACFeatures.AsynAuth;
            if (cap.bSupportCallLift) feat |= ACFeatures.CallLift;
            if (cap.bSupAccessControlAlarmRecord) feat |= ACFeatures.AlarmRecord;
            if (cap.stSpecialDaysSchedule.bSupport) feat |= ACFeatures.SpecialDaySch;
            if (cap.bOnlySingleDoorAuth) feat |= ACFeatures.OnlySingleDoorAuth;
            if (cap.bSupportMultiUserMultiTypeAuth) feat |= ACFeatures.MultiUserMultiTypeAuth;


            var res = new DeviceACCaps();

            res.Features = feat;
            res.Channels = cap.nAccessControlGroups;
            res.FPSupport = (FPSupport)cap.emSupportFingerPrint;
            res.PasswordEncryptionType = (PassEncription)cap.emCustomPasswordEncryption;

            // Input and output structures for the second query are copied to native memory with
            // their sub-structures initialised, and the output is read back only when the call
            // succeeds; both buffers are freed in every case.
            var ina = new NET_IN_AC_CAPS { dwSize = (uint)Marshal.SizeOf(typeof(NET_IN_AC_CAPS)) };
            var outa = new NET_OUT_AC_CAPS();

            outa.dwSize = (uint)Marshal.SizeOf(typeof(NET_OUT_AC_CAPS));
            outa.stuACCaps = new NET_AC_CAPS();
            outa.stuUserCaps = new NET_ACCESS_USER_CAPS();
            outa.stuCardCaps = new NET_ACCESS_CARD_CAPS();
            outa.stuFingerprintCaps = new NET_ACCESS_FINGERPRINT_CAPS();
            outa.stuFaceCaps = new NET_ACCESS_FACE_CAPS();

            var inPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_IN_AC_CAPS)));
            var outPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_OUT_AC_CAPS)));

            try
            {
                Marshal.StructureToPtr(ina, inPtr, true);
                Marshal.StructureToPtr(outa, outPtr, true);

                try
                {
                    if (
                        !NETClient.GetDevCaps(lid, EM_DEVCAP_TYPE.ACCESSCONTROL_CAPS, inPtr, outPtr, 5000)
                    )
                    {
                        Trace.TraceWarning($"melnonex:{Controller.CoreType}:{Controller.CoreId}:GetDevCaps({EM_DEVCAP_TYPE.ACCESSCONTROL_CAPS}):{NETClient.GetLastError()}");
                        return res;
                    }

                    res.Generation = ACGen.Second;
                }
                catch (NETClientExcetion e)
                {
                    Trace.TraceWarning($"melnonex:{Controller.CoreType}:{Controller.CoreId}:GetDevCaps({EM_DEVCAP_TYPE.ACCESSCONTROL_CAPS}):{e.Message}");
                    return res;
                }

                outa = (NET_OUT_AC_CAPS)Marshal.PtrToStructure(outPtr, typeof(NET_OUT_AC_CAPS));

                if (outa.stuACCaps.bAsynAuth)
                    feat |= ACFeatures.AsynAuth;
                if (outa.stuACCaps.bHasCardAuth)
                    feat |= ACFeatures.CardAuth;
                if (outa.stuACCaps.bHasFaceAuth)
                    feat |= ACFeatures.FaceAuth;
                if (outa.stuFaceCaps.bIsSupportGetPhoto)
                    feat |= ACFeatures.GetPhoto;
                if (outa.stuACCaps.bSupAccessControlAlarmRecord)
                    feat |= ACFeatures.AlarmRecord;
                if (outa.stuACCaps.bUserlsoLate)
                    feat |= ACFeatures.UserlsoLate;
                if (outa.stuACCaps.stuSpecialDaysSchedule.bSupport)
                    feat |= ACFeatures.SpecialDaySch;
                if (outa.stuACCaps.bOnlySingleDoorAuth)
                    feat |= ACFeatures.OnlySingleDoorAuth;

                res.Channels = outa.stuACCaps.nChannels;
                res.Features = feat;
                // The device's custom password encryption value becomes 1 when it is 0, and 2
                // otherwise.
                res.PasswordEncryptionType = (PassEncription)(outa.stuACCaps.nCustomPasswordEncryption == 0 ? 1 : 2);
                res.MaxInsertRate = outa.stuACCaps.nMaxInsertRate;
                res.FPSupport = (FPSupport)outa.stuACCaps.nSupportFingerPrint;

                res.SpecialDaySchMaxSpecialDaysSchedules = outa.stuACCaps.stuSpecialDaysSchedule.nMaxSpecialDaysSchedules;
                res.SpecialDaySchMaxDaysInSpecialDayGroup = outa.stuACCaps.stuSpecialDaysSchedule.nMaxDaysInSpecialDayGroup;
                res.SpecialDaySchMaxSpecialDayGroups = outa.stuACCaps.stuSpecialDaysSchedule.nMaxSpecialDayGroups;
                res.SpecialDaySchMaxTimePeriodsPerDay = outa.stuACCaps.stuSpecialDaysSchedule.nMaxTimePeriodsPerDay;

                res.UserMaxInsertRate = outa.stuUserCaps.nMaxInsertRate;
                res.UserMaxUsers = outa.stuUserCaps.nMaxUsers;
                res.UserMaxFingerPrintsPerUser = outa.stuUserCaps.nMaxFingerPrintsPerUser;
                res.UserMaxCardsPerUser = outa.stuUserCaps.nMaxCardsPerUser;

                res.CardMaxInsertRate = outa.stuCardCaps.nMaxInsertRate;
                res.CardMaxCard = outa.stuCardCaps.nMaxCards;

                res.FPMaxInsertRate = outa.stuFingerprintCaps.nMaxInsertRate;
                res.FPMaxFingerprintSize = outa.stuFingerprintCaps.nMaxFingerprintSize;
                res.FPMaxFingerprints = outa.stuFingerprintCaps.nMaxFingerprint;

                res.FaceMaxInsertRate = outa.stuFaceCaps.nMaxInsertRate;
                res.FaceMaxFace = outa.stuFaceCaps.nMaxFace;
                res.FaceRecognitionType = outa.stuFaceCaps.nRecognitionType;
                res.FaceRecognitionAlgorithm = outa.stuFaceCaps.nRecognitionAlgorithm;
                res.FaceRecognitionVersion = outa.stuFaceCaps.dwRecognitionVersion;
                res.FaceMinPhotoSize = outa.stuFaceCaps.nMinPhotoSize;
                res.FaceMaxPhotoSize = outa.stuFaceCaps.nMaxPhotoSize;
                res.FaceMaxGetPhotoNumber = outa.stuFaceCaps.nMaxGetPhotoNumber;

                return res;
            }
            finally
            {
                Marshal.FreeHGlobal(inPtr);
                Marshal.FreeHGlobal(outPtr);
            }
        }

        /// <summary>
        /// First-generation devices get empty face caps without a query. For other devices, a
        /// failed or throwing query is logged and also gives empty caps.
        /// </summary>
        FaceInfoCaps getFaceInfoCaps(IntPtr lid, ACGen gen, CancellationToken token)
        {
            if (gen == ACGen.First)
                return new FaceInfoCaps();

            var inf = new NET_IN_GET_FACEINFO_CAPS
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_IN_GET_FACEINFO_CAPS))
            };
            var outf = new NET_OUT_GET_FACEINFO_CAPS
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_OUT_GET_FACEINFO_CAPS))
            };

            var inPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_IN_GET_FACEINFO_CAPS)));
            var outPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_OUT_GET_FACEINFO_CAPS)));

            try
            {
                Marshal.StructureToPtr(inf, inPtr, true);
                Marshal.StructureToPtr(outf, outPtr, true);

                try
                {
                    if (
                        !NETClient.GetDevCaps(lid, EM_DEVCAP_TYPE.FACEINFO_CAPS, inPtr, outPtr, 5000)
                    )
                    {
                        Trace.TraceError($"melnonex:{Controller.CoreType}:{Controller.CoreId}:GetDevCaps({EM_DEVCAP_TYPE.FACEINFO_CAPS}):{NETClient.GetLastError()}");
                        return new FaceInfoCaps();
                    }
                }
                catch (NETClientExcetion)
                {
                    Trace.TraceError($"melnonex:{Controller.CoreType}:{Controller.CoreId}:GetDevCaps({EM_DEVCAP_TYPE.FACEINFO_CAPS}):{NETClient.GetLastError()}");
                    return new FaceInfoCaps();
                }

                outf = (NET_OUT_GET_FACEINFO_CAPS)Marshal.PtrToStructure(outPtr, typeof(NET_OUT_GET_FACEINFO_CAPS));

                return new FaceInfoCaps
                {
                    RecognitionType = outf.nRecognitionType,
                    RecognitionAlgorithm = (RecogintionAlgorithType)outf.emRecognitionAlgorithm,
                    RecognitionVersion = outf.nRecognitionVersion,
                    MaxFaces = outf.nMaxFaces,
                    MaxPhotoSize = outf.nMaxPhotoSize,
                    MaxInsertRate = outf.nMaxInsertRate,
                    IsSupportGetPhoto = outf.bIsSupportGetPhoto,
                    IsSupportFaceEigen = outf.bIsSupportFaceEigen,
                    IsSupportMultiFace = outf.bIsSupportMultiFace,
                };
            }
            finally
            {
                Marshal.FreeHGlobal(inPtr);
                Marshal.FreeHGlobal(outPtr);
            }
        }

        /// <summary>
        /// Reads one door's AccessControl config as a job and maps its alarm switches to DoorFlags.
        /// </summary>
        public Task<DoorSettings> GetDoorSettings(int doorNumber)
        {
            return enqueueJob(
                (lid, token) => getDoorSettings(lid, doorNumber, token)
            );

        }


        /// <summary>
        /// Reads the door's current AccessControl config, overwrites only the fields that
        /// DoorSettings covers so the rest keep their device values, and writes it back. Each flag
        /// sets or clears one alarm switch, so a flag missing from settings turns that alarm off on
        /// the device.
        /// </summary>
        public Task SetDoorSettings(int doorNumber, DoorSettings settings)
        {
            return enqueueJob((lid, token) =>
            {
                object hmm = new object();
                if (!NETClient.GetNewDevConfig(lid, doorNumber, "AccessControl", ref hmm, typeof(NET_CFG_ACCESS_EVENT_INFO), 5000))
                    throw new Exception(NETClient.GetLastError());

                var cfg = (NET_CFG_ACCESS_EVENT_INFO)hmm;

                cfg.bRepeatEnterAlarm = settings.DoorFlags.HasFlag(DoorFlags.APB);
                cfg.bDoorNotClosedAlarmEnable = settings.DoorFlags.HasFlag(DoorFlags.NotClosed);
                cfg.bDuressAlarmEnable = settings.DoorFlags.HasFlag(DoorFlags.Duress);
                cfg.bSensorEnable = settings.DoorFlags.HasFlag(DoorFlags.Sensor);
                cfg.bBreakInAlarmEnable = settings.DoorFlags.HasFlag(DoorFlags.BreakIn);
                cfg.bUnAuthorizedMaliciousSwipEnable = settings.DoorFlags.HasFlag(DoorFlags.Malicious);

                // Access state, open method, hold and timeout values and schedule indexes are cast
                // directly to and from the device's values.
                cfg.emState = (EM_CFG_ACCESS_STATE)settings.AccessState;
                cfg.emDoorOpenMethod = (EM_CFG_DOOR_OPEN_METHOD)settings.OpenMethod;
                cfg.nUnlockHoldInterval = settings.UnlockHold;
                cfg.nCloseTimeout = settings.CloseTimeout;
                cfg.nOpenAlwaysTimeIndex = settings.AlwayOpenTZ;
                cfg.nCloseAlwaysTimeIndex = settings.AlwayClosedTZ;
                cfg.stuAutoRemoteCheck.nTimeSechdule = settings.RemoteTZ;
                cfg.stuAutoRemoteCheck.bEnable = settings.RemoteTZEnabled;

                if (!NETClient.SetNewDevConfig(lid, doorNumber, "AccessControl", cfg, typeof(NET_CFG_ACCESS_EVENT_INFO), 5000))
                    throw new Exception(NETClient.GetLastError());

                return true;
            });
        }

        /// <summary>
        /// Each enabled alarm switch adds its flag; for example, repeat-enter and duress enabled
        /// give APB | Duress.
        /// </summary>
        DoorSettings getDoorSettings(IntPtr lid, int doorNumber, CancellationToken token)
        {
            var obj = new object();
            if (!NETClient.GetNewDevConfig(lid, doorNumber, "AccessControl", ref obj, typeof(NET_CFG_ACCESS_EVENT_INFO), 5000))
                throw new Exception(NETClient.GetLastError());

            var cfg = (NET_CFG_ACCESS_EVENT_INFO)obj;

            var flags = (DoorFlags)0;

            flags |= cfg.bRepeatEnterAlarm ? DoorFlags.APB : 0;
            flags |= cfg.bDoorNotClosedAlarmEnable ? DoorFlags.NotClosed : 0;
            flags |= cfg.bDuressAlarmEnable ? DoorFlags.Duress : 0;
            flags |= cfg.bSensorEnable ? DoorFlags.Sensor : 0;
            flags |= cfg.bBreakInAlarmEnable ? DoorFlags.BreakIn : 0;
            flags |= cfg.bUnAuthorizedMaliciousSwipEnable ? DoorFlags.Malicious : 0;

            return new DoorSettings
            {
                DoorFlags = flags,
                AccessState = (DoorAccessState)cfg.emState,
                OpenMethod = (DoorOpenMethod)cfg.emDoorOpenMethod,
                UnlockHold = cfg.nUnlockHoldInterval,
                CloseTimeout = cfg.nCloseTimeout,
                AlwayOpenTZ = cfg.nOpenAlwaysTimeIndex,
                AlwayClosedTZ = cfg.nCloseAlwaysTimeIndex,
                RemoteTZ = cfg.stuAutoRemoteCheck.nTimeSechdule,
                RemoteTZEnabled = cfg.stuAutoRemoteCheck.bEnable
            };
        }

        /// <summary>
        /// Returns the door to normal access state when it is held always open or always closed,
        /// writing the config only in that case, then opens it once with ACCESS_OPEN.
        /// </summary>
        public async Task OpenDoorAsync(int doorNumber)
        {
            await enqueueJob((lid, token) =>
            {
                var cfg = getConfig(lid, doorNumber, token);

                if (cfg.emState != EM_CFG_ACCESS_STATE.NORMAL)
                {
                    cfg.emState = EM_CFG_ACCESS_STATE.NORMAL;
                    setConfig(lid, cfg, doorNumber, token);
                }

                var openParam = default(NET_CTRL_ACCESS_OPEN);
                openParam.dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_ACCESS_OPEN));
                openParam.nChannelID = doorNumber;
                openParam.szTargetID = IntPtr.Zero;

                var ptr = IntPtr.Zero;

                try
                {
                    ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_CTRL_ACCESS_OPEN)));
                    Marshal.StructureToPtr(openParam, ptr, true);

                    if (!NETClient.ControlDevice(lid, EM_CtrlType.ACCESS_OPEN, ptr, 10000))
                        throw new Exception(NETClient.GetLastError());

                    return true;
                }
                finally
                {
                    if (ptr != IntPtr.Zero) Marshal.FreeHGlobal(ptr);
                }
            }, $"OpenDoorAsync({doorNumber})");
        }
        /// <summary>
        /// Like OpenDoorAsync, but sends ACCESS_CLOSE after returning the door to normal state.
        /// </summary>
        public async Task CloseDoorAsync(int doorNumber)
        {
            await enqueueJob((lid, token) =>
            {
                var cfg = getConfig(lid, doorNumber, token);

                if (cfg.emState != EM_CFG_ACCESS_STATE.NORMAL)
                {
                    cfg.emState = EM_CFG_ACCESS_STATE.NORMAL;
                    setConfig(lid, cfg, doorNumber, token);
                }

                var closeParam = default(NET_CTRL_ACCESS_CLOSE);
                closeParam.dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_ACCESS_CLOSE));
                closeParam.nChannelID = doorNumber;

                var ptr = IntPtr.Zero;

                try
                {
                    ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_CTRL_ACCESS_CLOSE)));
                    Marshal.StructureToPtr(closeParam, ptr, true);

                    if (!NETClient.ControlDevice(lid, EM_CtrlType.ACCESS_CLOSE, ptr, 10000))
                        throw new Exception(NETClient.GetLastError());

                    return true;

                }
                finally
                {
                    if (ptr != IntPtr.Zero) Marshal.FreeHGlobal(ptr);
                }
            }, $"CloseDoorAsync({doorNumber})");
        }
        /// <summary>
        /// Opens the door as a remote opening marked with a successful remote check code and the
        /// user id. A blank user id fails the job with an argument error, and the door is first
        /// returned to normal state as in OpenDoorAsync.
        /// </summary>
        public Task DoorGrantAccessAsync(int doorNumber, string userId)
        {
            return enqueueJob((lid, token) =>
            {
                if (string.IsNullOrWhiteSpace(userId))
                    throw new ArgumentException(Resources.ErrorUserIdParamNotSpecified);

                var cfg = getConfig(lid, doorNumber, token);

                if (cfg.emState != EM_CFG_ACCESS_STATE.NORMAL)
                {
                    cfg.emState = EM_CFG_ACCESS_STATE.NORMAL;
                    setConfig(lid, cfg, doorNumber, token);
                }


                var openParam = default(NET_CTRL_ACCESS_OPEN);
                openParam.dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_ACCESS_OPEN));
                openParam.nChannelID = doorNumber;
                openParam.szTargetID = IntPtr.Zero;
                openParam.emOpenDoorType = EM_OPEN_DOOR_TYPE.REMOTE;
                openParam.emRemoteCheckCode = EM_REMOTE_CHECK_CODE.EM_REMOTE_CHECK_CODE_SUCCESS;
                openParam.szUserID = userId;

                var ptr = IntPtr.Zero;

                try
                {
                    ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_CTRL_ACCESS_OPEN)));
                    Marshal.StructureToPtr(openParam, ptr, true);

                    if (!NETClient.ControlDevice(lid, EM_CtrlType.ACCESS_OPEN, ptr, 10000))
                        throw new Exception(NETClient.GetLastError());

                    return true;
                }
                finally
                {
                    if (ptr != IntPtr.Zero) Marshal.FreeHGlobal(ptr);
                }
            }, $"DoorGrantAccessAsync({doorNumber}, {userId})");
        }

        public Task DoorDenyAccessAsync(int doorNumber, string userId)
        {
            return enqueueJob((lid, token) =>
            {
                var openParam = default(NET_CTRL_ACCESS_OPEN);
                openParam.dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_ACCESS_OPEN));
                openParam.nChannelID = doorNumber;
                openParam.szTargetID = IntPtr.Zero;
                openParam.emOpenDoorType = EM_OPEN_DOOR_TYPE.UNKNOWN;
                openParam.emRemoteCheckCode = EM_REMOTE_CHECK_CODE.EM_REMOTE_CHECK_CODE_FAIL;
                openParam.szUserID = userId;
                var ptr = IntPtr.Zero;

                try
                {
                    ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_CTRL_ACCESS_OPEN)));
                    Marshal.StructureToPtr(openParam, ptr, true);

                    return true;
                }
                finally
                {
                    if (ptr != IntPtr.Zero) Marshal.FreeHGlobal(ptr);
                }
            }, $"DoorDenyAccessAsync({doorNumber}, {userId})");
        }

        /// <summary>
        /// Holds the door open by writing OPENALWAYS to its config, with no write when it is
        /// already in that state. OpenDoorAsync, CloseDoorAsync and DoorGrantAccessAsync undo this
        /// by restoring NORMAL.
        /// </summary>
        public Task OpenDoorPermanentlyAsync(int doorNumber)
        {
            return enqueueJob((lid, token) =>
            {
                var cfg = getConfig(lid, doorNumber, token);

                if (cfg.emState != EM_CFG_ACCESS_STATE.OPENALWAYS)
                {
                    cfg.emState = EM_CFG_ACCESS_STATE.OPENALWAYS;
                    setConfig(lid, cfg, doorNumber, token);
                }

                return true;
            }, $"OpenDoorPermanentlyAsync({doorNumber})");
        }

        /// <summary>
        /// Holds the door closed with CLOSEALWAYS, written only when the state differs.
        /// </summary>
        public Task CloseDoorPermanentlyAsync(int doorNumber)
        {
            return enqueueJob((lid, token) =>
            {
                var cfg = getConfig(lid, doorNumber, token);

                if (cfg.emState != EM_CFG_ACCESS_STATE.CLOSEALWAYS)
                {
                    cfg.emState = EM_CFG_ACCESS_STATE.CLOSEALWAYS;
                    setConfig(lid, cfg, doorNumber, token);
                }

                return true;
            }, $"CloseDoorPermanentlyAsync({doorNumber})");
        }

        /// <summary>
        /// Shared read of a door's AccessControl config for the door commands. It checks
        /// cancellation first and throws with the SDK error on failure; setConfig below is the
        /// matching write.
        /// </summary>
        private NET_CFG_ACCESS_EVENT_INFO getConfig(IntPtr lid, int channelID, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            var obj = new object();
            if (!NETClient.GetNewDevConfig(lid, channelID, "AccessControl", ref obj, typeof(NET_CFG_ACCESS_EVENT_INFO), 5000))
                throw new Exception(NETClient.GetLastError());

            return (NET_CFG_ACCESS_EVENT_INFO)obj;
        }

        private void setConfig(IntPtr lid, NET_CFG_ACCESS_EVENT_INFO cfg, int channelID, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            if (!NETClient.SetNewDevConfig(lid, channelID, "AccessControl", cfg, typeof(NET_CFG_ACCESS_EVENT_INFO), 5000))
                throw new Exception(NETClient.GetLastError());
        }

        /// <summary>
        /// Writes the id-to-record map as JSON to the controller's file. It runs as a job, so it
        /// fails with the no-connection error while no session is live, and in this class it is the
        /// only write of the maps that user jobs change.
        /// </summary>
        public Task Save()
        {
            return enqueueJob((lid, token) =>
            {
                File.WriteAllText(_idMapFile, JsonConvert.SerializeObject(_idToRecMap));
                return true;
            }, $"Save()");
        }

        /// <summary>
        /// The door map pairs door numbers with time-section numbers; first-generation devices take
        /// up to 128 pairs and second-generation devices up to 32.
        /// </summary>
        public Task AddUser(User user, IReadOnlyDictionary<int, int> doorToTimesection)
        {
            return enqueueJob((lid, token) =>
            {
                if (ACCaps.Generation == ACGen.First)
                    addUserG1(lid, user, doorToTimesection, token);
                else
                    addUserG2(lid, user, doorToTimesection, token);

                return true;
            }, "AddUser(" + user?.Id + ")");
        }
        public Task UpdateUser(User user, IReadOnlyDictionary<int, int> doorToTimesection)
        {
            return enqueueJob((lid, token) =>
            {
                if (ACCaps.Generation == ACGen.First)
                    updateUserG1(lid, user, doorToTimesection, token);
                else
                    updateUserG2(lid, user, doorToTimesection, token);

                return true;
            }, "UpdateUser(" + user?.Id + ")");
        }

        public Task RemoveUser(User user)
        {
            return enqueueJob((lid, token) =>
            {
                if (ACCaps.Generation == ACGen.First)
                    removeUserG1(user, lid, token);
                else
                    removeUserG2(user, lid, token);

                return true;
            }, "RemoveUser(" + user?.Id + ")");
        }

        #region InUser Impl G1

        /// <summary>
        /// Reads one first-generation card record by record number. The request asks for extended
        /// data with a 2000-byte fingerprint buffer and goes through QueryDevState with the
        /// AccessCtlQueryUsersState code, and the filled record is read back from the native
        /// buffer. Any failure returns false with an empty record.
        /// </summary>
        private bool getUserInfoG1(int recNo, IntPtr lid, CancellationToken token, out NET_RECORDSET_ACCESS_CTL_CARD info)
        {
            var ci = default(NET_CTRL_RECORDSET_PARAM);
            ci.dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_PARAM));
            ci.emType = EM_NET_RECORD_TYPE.ACCESSCTLCARD;

            info = default(NET_RECORDSET_ACCESS_CTL_CARD);
            info.dwSize = (uint)Marshal.SizeOf(typeof(NET_RECORDSET_ACCESS_CTL_CARD));
            info.nRecNo = recNo;
            info.bEnableExtended = true;
            info.stuFingerPrintInfoEx = default(NET_ACCESSCTLCARD_FINGERPRINT_PACKET_EX);
            info.stuFingerPrintInfoEx.nPacketLen = 2000;
            info.stuFingerPrintInfoEx.pPacketData = IntPtr.Zero;
            info.stuFingerPrintInfoEx.pPacketData = Marshal.AllocHGlobal(info.stuFingerPrintInfoEx.nPacketLen);

            IntPtr ptr = IntPtr.Zero;

            try
            {
                ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_RECORDSET_ACCESS_CTL_CARD)));
                Marshal.StructureToPtr(info, ptr, true);
                ci.pBuf = ptr;
                ci.nBufLen = Marshal.SizeOf(typeof(NET_RECORDSET_ACCESS_CTL_CARD));
                var res = (object)ci;

                if (!NETClient.QueryDevState(lid, AccessCtlQueryUsersState, ref res, typeof(NET_CTRL_RECORDSET_PARAM), 10000))
                    throw new Exception(NETClient.GetLastError());

                ci = (NET_CTRL_RECORDSET_PARAM)res;

                // The filled record is read from the native buffer the request pointed to, not
                // from the returned request itself.
                info = (NET_RECORDSET_ACCESS_CTL_CARD)Marshal.PtrToStructure(ci.pBuf, typeof(NET_RECORDSET_ACCESS_CTL_CARD));

                return true;
            }
            catch
            {
                info = default(NET_RECORDSET_ACCESS_CTL_CARD);
                return false;
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }
        #endregion

        #region InUser Impl G2

        /// <summary>
        /// Lists the cards of one user on a second-generation device. The search is started for the
        /// user id and reports a total, and pages of that size are then fetched from an advancing
        /// start index until a page comes back empty or short, or a fetch fails. For example, with
        /// 3 cards the first page returns 3, the start moves to 3, and the next fetch ends the
        /// loop. Returns false only when the search cannot start.
        /// </summary>
        private bool getCardsG2(string userId, IntPtr lid, CancellationToken token, out NET_ACCESS_CARD_INFO[] res)
        {
            res = null;

            var tmp = new List<NET_ACCESS_CARD_INFO>();

            var FCP = new NET_IN_CARDINFO_START_FIND
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_IN_CARDINFO_START_FIND)),
                szUserID = userId
            };
            var FCOP = new NET_OUT_CARDINFO_START_FIND
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_OUT_CARDINFO_START_FIND)),
                nTotalCount = 0,
                nCapNum = ACCaps.UserMaxCardsPerUser,
            };
            var lres = NETClient.StartFindCardInfo(lid, ref FCP, ref FCOP, 5000);
            if (lres == IntPtr.Zero)
                return false;

            var start = 0;
            var cont = true;
            while (cont)
            {
                var c = 0;
                var p1 = new NET_IN_CARDINFO_DO_FIND
                {
                    dwSize = (uint)Marshal.SizeOf(typeof(NET_IN_CARDINFO_DO_FIND)),
                    nStartNo = start,
                    nCount = FCOP.nTotalCount
                };
                var p2 = new NET_OUT_CARDINFO_DO_FIND
                {
                    dwSize = (uint)Marshal.SizeOf(typeof(NET_OUT_CARDINFO_DO_FIND)),
                    nMaxNum = FCOP.nTotalCount,
                    pstuInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_ACCESS_CARD_INFO)) * FCOP.nTotalCount)
                };
                // Each slot of the native result buffer is first written with an empty card
                // record.
                var arrs = new NET_ACCESS_CARD_INFO[p2.nMaxNum];
                for (int i = 0; i < p2.nMaxNum; ++i)
                {
                    var p = IntPtr.Add(p2.pstuInfo, Marshal.SizeOf(typeof(NET_ACCESS_CARD_INFO)) * i);
                    Marshal.StructureToPtr(arrs[i], p, true);
                }

                // A failed fetch ends paging but keeps the cards read so far, and the method still
                // returns true.
                if (!NETClient.DoFindCardInfo(lres, ref p1, ref p2, 5000))
                    break;

                if (p2.nRetNum > 0)
                {
                    c = p2.nRetNum;
                    for (int i = 0; i < c; ++i)
                    {
                        var p = IntPtr.Add(p2.pstuInfo, Marshal.SizeOf(typeof(NET_ACCESS_CARD_INFO)) * i);
                        var r = (NET_ACCESS_CARD_INFO)Marshal.PtrToStructure(p, typeof(NET_ACCESS_CARD_INFO));
                        tmp.Add(r);
                    }
                }
                if (c == 0 || c < FCOP.nTotalCount)
                    break;
                start += c;
            }
            NETClient.StopFindCardInfo(lres);
            res = tmp.ToArray();
            return true;
        }

        /// <summary>
        /// Reads every fingerprint of one user into a 10000-byte native buffer. The device returns
        /// a count and one packet length, and packet i is copied from offset i times that length;
        /// for example, 2 prints of 810 bytes are read at offsets 0 and 810. res is an empty list,
        /// not null, when the call fails, and updateUserG2 relies on this.
        /// </summary>
        private bool getFingerprintsG2(string userId, IntPtr lid, CancellationToken token, out List<byte[]> res)
        {
            res = new List<byte[]>();

            const int N = 10000;
            var ina = new NET_IN_ACCESS_FINGERPRINT_SERVICE_GET
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_IN_ACCESS_FINGERPRINT_SERVICE_GET)),
                szUserID = userId
            };
            var outa = new NET_OUT_ACCESS_FINGERPRINT_SERVICE_GET
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_OUT_ACCESS_FINGERPRINT_SERVICE_GET)),
                nMaxFingerDataLength = N,
                pbyFingerData = Marshal.AllocHGlobal(N)
            };

            var inPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_IN_ACCESS_FINGERPRINT_SERVICE_GET)));
            Marshal.StructureToPtr(ina, inPtr, true);

            var outPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_OUT_ACCESS_FINGERPRINT_SERVICE_GET)));
            Marshal.StructureToPtr(outa, outPtr, true);

            try
            {
                if (
                    !NETClient.OperateAccessFingerprintService(
                        lid,
                        EM_ACCESS_CTL_FINGERPRINT_SERVICE.GET,
                        inPtr,
                        outPtr,
                        5000)
                )
                    return false;

                var fingerprintsOut = (NET_OUT_ACCESS_FINGERPRINT_SERVICE_GET)Marshal.PtrToStructure(outPtr, typeof(NET_OUT_ACCESS_FINGERPRINT_SERVICE_GET));

                for (int i = 0; i < fingerprintsOut.nRetFingerPrintCount; ++i)
                {
                    var arr = new byte[fingerprintsOut.nSinglePacketLength];
                    Marshal.Copy(
                        IntPtr.Add(fingerprintsOut.pbyFingerData, i * fingerprintsOut.nSinglePacketLength),
                        arr,
                        0,
                        arr.Length
                    );
                    res.Add(arr);
                }

                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(outa.pbyFingerData);
                Marshal.FreeHGlobal(inPtr);
                Marshal.FreeHGlobal(outPtr);
            }
        }

        #endregion

        #region Common User impl

        /// <summary>
        /// Stores a user on a first-generation device as one card record and returns the new record
        /// number. The card number is the first usable card written in hexadecimal with at least 8
        /// digits, or the user id when there is no such card; for example, code 123456 becomes
        /// 0001E240. Up to 128 doors are paired with time sections, and fingerprints are attached
        /// as extended data when supported.
        /// </summary>
        private int addUserG1(IntPtr lid, User user, IReadOnlyDictionary<int, int> doorToTimesection, CancellationToken token)
        {
            var card = getFirstCard(user.Cards);
            var cardData = new NET_RECORDSET_ACCESS_CTL_CARD
            {
                dwSize = (uint)Marshal.SizeOf(typeof(NET_RECORDSET_ACCESS_CTL_CARD))
            };

            var ct = DateTime.Now;

            cardData.stuCreateTime.dwYear = (uint)ct.Year;
            cardData.stuCreateTime.dwMonth = (uint)ct.Month;
            cardData.stuCreateTime.dwDay = (uint)ct.Day;
            cardData.stuCreateTime.dwHour = (uint)ct.Hour;
            cardData.stuCreateTime.dwMinute = (uint)ct.Minute;
            cardData.stuCreateTime.dwSecond = (uint)ct.Second;

            cardData.szCardNo = card == null ? user.Id : ulong.Parse(card.Code).ToString("X8");
            cardData.szUserID = user.Id;
            cardData.szCardName = user.GetFullName();
            cardData.szPsw = user.PinCode;
            cardData.emStatus = EM_ACCESSCTLCARD_STATE.NORMAL;
            cardData.emType = EM_ACCESSCTLCARD_TYPE.GENERAL;
            cardData.nUseTime = 0; // Unlimitted
            cardData.bNewDoor = true;

            cardData.nNewDoors = new int[128];
            cardData.nNewTimeSectionNo = new int[128];
            // Take keeps at most 128 pairs, and the select index puts each pair in the same slot
            // of both arrays; for example, pairs (1,3) and (2,5) give doors [1,2], sections [3,5]
            // and a count of 2.
            foreach (var x in doorToTimesection.Take(cardData.nNewDoors.Length).Select((kvp, idx) => new { idx, kvp.Key, kvp.Value }))
            {
                cardData.nNewDoors[x.idx] = x.Key;
                cardData.nNewTimeSectionNo[x.idx] = x.Value;
            }
            cardData.nNewDoorNum = cardData.nNewTimeSectionNum = Math.Min(doorToTimesection.Count, 128);

            // A missing start means valid from now, and a missing expiry means valid until ten
            // years from now.
            var begin = user.Begin == null ? DateTime.Now : user.Begin.Value;
            var end = user.Expired == null ? DateTime.Now.AddYears(10) : user.Expired.Value;

            cardData.stuValidStartTime.dwYear = (uint)begin.Year;
            cardData.stuValidStartTime.dwMonth = (uint)begin.Month;
            cardData.stuValidStartTime.dwDay = (uint)begin.Day;
            cardData.stuValidStartTime.dwHour = (uint)begin.Hour;
            cardData.stuValidStartTime.dwMinute = (uint)begin.Minute;
            cardData.stuValidStartTime.dwSecond = (uint)begin.Second;

            cardData.stuValidEndTime.dwYear = (uint)end.Year;
            cardData.stuValidEndTime.dwMonth = (uint)end.Month;
            cardData.stuValidEndTime.dwDay = (uint)end.Day;
            cardData.stuValidEndTime.dwHour = (uint)end.Hour;
            cardData.stuValidEndTime.dwMinute = (uint)end.Minute;
            cardData.stuValidEndTime.dwSecond = (uint)end.Second;

            var data = user.GetFingerprints().Where(fp => fp != null).ToArray();
            if (ACCaps.FPSupport != FPSupport.No)
            {
                // Extended data is used only when the device supports fingerprints in any form and
                // the user has at least one. bEnableExtended also makes doInsertUserG1 choose
                // INSERT_EX over INSERT.
                if (cardData.bEnableExtended = data.Any())
                {
                    cardData.stuFingerPrintInfoEx.nCount = data.Length;
                    // Each print takes a slot as wide as the longest print. For example, prints of
                    // 800 and 810 bytes give 810-byte slots, a 1620-byte buffer, and the second
                    // print copied at offset 810. doInsertUserG1 frees this buffer.
                    cardData.stuFingerPrintInfoEx.nLength = data.Max(fp => fp.PacketLen);
                    cardData.stuFingerPrintInfoEx.nPacketLen = cardData.stuFingerPrintInfoEx.nLength * cardData.stuFingerPrintInfoEx.nCount;
                    cardData.stuFingerPrintInfoEx.pPacketData = Marshal.AllocHGlobal(cardData.stuFingerPrintInfoEx.nPacketLen);
                    var ptr = IntPtr.Zero;

                    for (int i = 0; i < data.Length; ++i)
                    {
                        var arr = Convert.FromBase64String(data[i].FingerPrintInfo);
                        ptr = IntPtr.Add(cardData.stuFingerPrintInfoEx.pPacketData, cardData.stuFingerPrintInfoEx.nLength * i);
                        Marshal.Copy(arr, 0, ptr, arr.Length);
                    }
                }

            }
            return doInsertUserG1(user, lid, token, ref cardData);
        }
        /// <summary>
        /// Stores a user on a second-generation device. The user record, with up to 32 door and
        /// time-section pairs and the validity period, goes in first, and then each card and
        /// fingerprint is sent with the user id through its own service call. Any failed insert
        /// throws with the device's first fail code.
        /// </summary>
        private void addUserG2(IntPtr lid, User user, IReadOnlyDictionary<int, int> doorToTimesection, CancellationToken token)
        {
            var userInfo = default(NET_ACCESS_USER_INFO);

            userInfo.szUserID = user.Id;
            userInfo.szName = user.GetFullName();
            userInfo.szPsw = user.PinCode;
            userInfo.emUserType = EM_USER_TYPE.NORMAL;
            userInfo.nDoors = new int[32];
            userInfo.nTimeSectionNo = new int[32];
            // Same pairing as addUserG1, but capped at 32 pairs.
            foreach (var x in doorToTimesection.Take(userInfo.nDoors.Length).Select((kvp, idx) => new { idx, kvp.Key, kvp.Value }))
            {
                userInfo.nDoors[x.idx] = x.Key;
                userInfo.nTimeSectionNo[x.idx] = x.Value;
            }

            userInfo.nDoorNum = userInfo.nTimeSectionNum = Math.Min(doorToTimesection.Count, 32);

            var begin = user.Begin == null ? DateTime.Now : user.Begin.Value;
            var end = user.Expired == null ? DateTime.Now.AddYears(10) : user.Expired.Value;

            userInfo.stuValidStartTime.dwYear = (uint)begin.Year;
            userInfo.stuValidStartTime.dwMonth = (uint)begin.Month;
            userInfo.stuValidStartTime.dwDay = (uint)begin.Day;
            userInfo.stuValidStartTime.dwHour = (uint)begin.Hour;
            userInfo.stuValidStartTime.dwMinute = (uint)begin.Minute;
            userInfo.stuValidStartTime.dwSecond = (uint)begin.Second;

            userInfo.stuValidEndTime.dwYear = (uint)end.Year;
            userInfo.stuValidEndTime.dwMonth = (uint)end.Month;
            userInfo.stuValidEndTime.dwDay = (uint)end.Day;
            userInfo.stuValidEndTime.dwHour = (uint)end.Hour;
            userInfo.stuValidEndTime.dwMinute = (uint)end.Minute;
            userInfo.stuValidEndTime.dwSecond = (uint)end.Second;

            // The user record goes in first; the cards and fingerprints below refer to it by user
            // id.
            if (!NETClient.InsertOperateAccessUserService(lid, new[] { userInfo }, out var res, 5000))
                throw new Exception(res[0].emCode.ToString());

            {
                int maxUserCardNumer = ACCaps.UserMaxCardsPerUser;
                // Only facility-0 cards with a 32-bit numeric code are sent, up to the per-user
                // cap.
                foreach (var card in user.Cards.Where(c => c.Facility == "0" && uint.TryParse(c.Code, out var _)))
                {
                    // Unlike getFirstCard, the facility must be exactly the text "0" and the code
                    // must fit in 32 bits. With a limit of 2 and three such cards, the first two
                    // are sent and the loop stops at the third.
                    if (maxUserCardNumer-- <= 0)
                        break;

                    var info = new NET_ACCESS_CARD_INFO
                    {
                        szCardNo = uint.Parse(card.Code).ToString("X8"),
                        emType = EM_ACCESSCTLCARD_TYPE.GENERAL,
                        szUserID = user.Id
                    };
                    // Each card is sent in its own call; the first failure ends the method with
                    // that card's fail code, and cards already sent stay on the device.
                    if (!NETClient.InsertOperateAccessCardService(lid, new[] { info }, out var cardResult, 3000))
                        throw new Exception(cardResult[0].emCode.ToString());
                }

                // Fingerprints are sent only when the device reports full fingerprint support, a
                // stricter test than the first-generation path's check for any support.
                if (ACCaps.FPSupport == FPSupport.Yes)
                {
                    int maxUserFPNumer = ACCaps.UserMaxFingerPrintsPerUser;
                    foreach (var fpdata in user.GetFingerprints().Where(fp => fp != null))
                    {
                        // Fingerprints are inserted up to the per-user cap, and reaching the limit
                        // ends the method.
                        if (maxUserFPNumer-- <= 0)
                            return;

                        var info = new NET_ACCESS_FINGERPRINT_INFO
                        {
                            nPacketNum = 1,
                            nPacketLen = fpdata.PacketLen,
                            szUserID = user.Id
                        };

                        var arr = Convert.FromBase64String(fpdata.FingerPrintInfo);
                        // Each print goes as one packet of its recorded length, copied into a
                        // native buffer that is freed after the call.
                        var fp = Marshal.AllocHGlobal(info.nPacketLen);

                        try
                        {
                            Marshal.Copy(arr, 0, fp, arr.Length);
                            info.szFingerPrintInfo = fp;

                            if (!NETClient.InsertOperateAccessFingerprintService(lid, new[] { info }, out var fingerprintResult, 3000))
                                throw new Exception(fingerprintResult[0].emCode.ToString());
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(fp);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Inserts a prepared card record and stores the record number the device assigns in both
        /// maps. The record is copied to native memory and wrapped in an insert request, and the
        /// request is read back after the call to get the number. The record's fingerprint buffer
        /// is freed here whether or not the insert succeeds, so callers must not free it
        /// themselves.
        /// </summary>
        private int doInsertUserG1(User user, IntPtr lid, CancellationToken token, ref NET_RECORDSET_ACCESS_CTL_CARD cardData)
        {
            // NET_CTRL_RECORDSET_INSERT_PARAM
            var insertParam = default(NET_CTRL_RECORDSET_INSERT_PARAM);
            insertParam.dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_INSERT_PARAM));
            insertParam.stuCtrlRecordSetInfo.dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_INSERT_IN));
            insertParam.stuCtrlRecordSetInfo.emType = EM_NET_RECORD_TYPE.ACCESSCTLCARD;
            insertParam.stuCtrlRecordSetInfo.nBufLen = Marshal.SizeOf(typeof(NET_RECORDSET_ACCESS_CTL_CARD));

            insertParam.stuCtrlRecordSetResult.dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_INSERT_OUT));

            IntPtr structPtr = IntPtr.Zero;
            IntPtr structPtr2 = IntPtr.Zero;
            try
            {
                structPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_RECORDSET_ACCESS_CTL_CARD)));
                Marshal.StructureToPtr(cardData, structPtr, true);

                insertParam.stuCtrlRecordSetInfo.pBuf = structPtr;
                insertParam.stuCtrlRecordSetInfo.nBufLen = Marshal.SizeOf(typeof(NET_RECORDSET_ACCESS_CTL_CARD));

                structPtr2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_INSERT_PARAM)));
                Marshal.StructureToPtr(insertParam, structPtr2, true);

                if (!NETClient.ControlDevice(lid, cardData.bEnableExtended ? EM_CtrlType.RECORDSET_INSERT_EX : EM_CtrlType.RECORDSET_INSERT, structPtr2, 10000))
                {
                    throw new Exception(NETClient.GetLastError());
                }
                var insertResult = (NET_CTRL_RECORDSET_INSERT_PARAM)Marshal.PtrToStructure(structPtr2, typeof(NET_CTRL_RECORDSET_INSERT_PARAM));

                // For example, an assigned record number 42 maps 42 to the user id and the user id
                // to 42; the maps reach the file only when Save runs.
                _recToIdMap[insertResult.stuCtrlRecordSetResult.nRecNo] = user.Id;
                return _idToRecMap[user.Id] = insertResult.stuCtrlRecordSetResult.nRecNo;
            }
            finally
            {
                if (cardData.stuFingerPrintInfoEx.pPacketData != IntPtr.Zero)
                    Marshal.FreeHGlobal(cardData.stuFingerPrintInfoEx.pPacketData);

                if (structPtr != IntPtr.Zero)
                    Marshal.FreeHGlobal(structPtr);

                if (structPtr2 != IntPtr.Zero)
                    Marshal.FreeHGlobal(structPtr2);
            }
        }

        /// <summary>
        /// Returns the first card whose facility is 0 or not a number and whose code parses as a
        /// non-zero unsigned number, or null when there is none. For example, facility "5" is
        /// skipped, while facility "abc" with code "10" is taken.
        /// </summary>
        private static JaldeRen.User.Card getFirstCard(IEnumerable<JaldeRen.User.Card> cards)
        {
            return cards.FirstOrDefault(c => (ulong.TryParse(c.Facility, out var facility) ? facility == 0 : true) && ulong.TryParse(c.Code, out var code) && code != 0);
        }
        /// <summary>
        /// Updates a first-generation card record in place, or replaces it when its card number
        /// changes. The user must have a mapped record number that the device can read, otherwise
        /// the user-not-exists error is thrown. Name, PIN, state, doors, validity and fingerprints
        /// are rewritten as in addUserG1. Returns the record number, which is a new one after a
        /// replacement.
        /// </summary>
        private int updateUserG1(IntPtr lid, User user, IReadOnlyDictionary<int, int> doorToTimesection, CancellationToken token)
        {
            if (!_idToRecMap.TryGetValue(user.Id, out var recNo) || !getUserInfoG1(recNo, lid, token, out var cardRecord))
                throw new Exception(Resources.ErrorUserNotExists);

            cardRecord.szUserID = user.Id;
            cardRecord.szCardName = user.GetFullName();
            cardRecord.szPsw = user.PinCode;
            cardRecord.emStatus = EM_ACCESSCTLCARD_STATE.NORMAL;

            cardRecord.emType = EM_ACCESSCTLCARD_TYPE.GENERAL;
            cardRecord.bNewDoor = true;

            cardRecord.nNewDoors = new int[128];
            cardRecord.nNewTimeSectionNo = new int[128];
            // Door pairs are rebuilt from scratch as in addUserG1, so doors left out of the map
            // are dropped from the record.
            foreach (var x in doorToTimesection.Take(cardRecord.nNewDoors.Length).Select((kvp, idx) => new { idx, kvp.Key, kvp.Value }))
            {
                cardRecord.nNewDoors[x.idx] = x.Key;
                cardRecord.nNewTimeSectionNo[x.idx] = x.Value;
            }
            cardRecord.nNewTimeSectionNum = cardRecord.nNewDoorNum = Math.Min(doorToTimesection.Count, 128);

            var begin = user.Begin == null ? DateTime.Now : user.Begin.Value;
            var end = user.Expired == null ? DateTime.Now.AddYears(10) : user.Expired.Value;

            cardRecord.stuValidStartTime.dwYear = (uint)begin.Year;
            cardRecord.stuValidStartTime.dwMonth = (uint)begin.Month;
            cardRecord.stuValidStartTime.dwDay = (uint)begin.Day;
            cardRecord.stuValidStartTime.dwHour = (uint)begin.Hour;
            cardRecord.stuValidStartTime.dwMinute = (uint)begin.Minute;
            cardRecord.stuValidStartTime.dwSecond = (uint)begin.Second;

            cardRecord.stuValidEndTime.dwYear = (uint)end.Year;
            cardRecord.stuValidEndTime.dwMonth = (uint)end.Month;
            cardRecord.stuValidEndTime.dwDay = (uint)end.Day;
            cardRecord.stuValidEndTime.dwHour = (uint)end.Hour;
            cardRecord.stuValidEndTime.dwMinute = (uint)end.Minute;
            cardRecord.stuValidEndTime.dwSecond = (uint)end.Second;

            var data = user.GetFingerprints().Where(fp => fp != null).ToArray();

            if (ACCaps.FPSupport != FPSupport.No)
            {
                if (cardRecord.bEnableExtended = data.Any())
                {
                    cardRecord.stuFingerPrintInfoEx.nCount = data.Length;
                    cardRecord.stuFingerPrintInfoEx.nLength = data.Max(fp => fp.PacketLen);
                    cardRecord.stuFingerPrintInfoEx.nPacketLen = cardRecord.stuFingerPrintInfoEx.nLength * cardRecord.stuFingerPrintInfoEx.nCount;
                    // The real packet length is set to the same count-by-slot size as the buffer.
                    cardRecord.stuFingerPrintInfoEx.nRealPacketLen = cardRecord.stuFingerPrintInfoEx.nCount * cardRecord.stuFingerPrintInfoEx.nLength;
                    cardRecord.stuFingerPrintInfoEx.pPacketData = Marshal.AllocHGlobal(cardRecord.stuFingerPrintInfoEx.nPacketLen);
                    var ptr = IntPtr.Zero;

                    for (int i = 0; i < data.Length; ++i)
                    {
                        var arr = Convert.FromBase64String(data[i].FingerPrintInfo);
                        ptr = IntPtr.Add(cardRecord.stuFingerPrintInfoEx.pPacketData, cardRecord.stuFingerPrintInfoEx.nLength * i);
                        Marshal.Copy(arr, 0, ptr, arr.Length);
                    }
                }
            }

            var card = getFirstCard(user.Cards);
            // The wanted card number is derived as in addUserG1 and compared with the stored one;
            // a missing stored number counts as empty.
            var cardNo = card == null ? user.Id : ulong.Parse(card.Code).ToString("X8");
            
            // When the card number differs, the old record is removed, dropping its map entries,
            // and the updated record is inserted anew and receives a new record number.
            if (!string.Equals(cardRecord.szCardNo ?? string.Empty, cardNo))
            {
                cardRecord.szCardNo = cardNo;
                removeUserG1(user, lid, token);
                return doInsertUserG1(user, lid, token, ref cardRecord);
            }

            var cardPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_RECORDSET_ACCESS_CTL_CARD)));
            var paramPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_PARAM)));
            try
            {
                Marshal.StructureToPtr(cardRecord, cardPtr, true);
                // The update request points at the card record, with its length taken from the
                // record's own dwSize; UPDATE_EX is used when extended fingerprint data is
                // attached.
                Marshal.StructureToPtr(new NET_CTRL_RECORDSET_PARAM
                {
                    dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_PARAM)),
                    emType = EM_NET_RECORD_TYPE.ACCESSCTLCARD,
                    pBuf = cardPtr,
                    nBufLen = (int)cardRecord.dwSize,
                }, paramPtr, true);

                if (!NETClient.ControlDevice(lid, cardRecord.bEnableExtended ? EM_CtrlType.RECORDSET_UPDATE_EX : EM_CtrlType.RECORDSET_UPDATE, paramPtr, 10000))
                    throw new Exception(NETClient.GetLastError());

                var res = (NET_CTRL_RECORDSET_PARAM)Marshal.PtrToStructure(paramPtr, typeof(NET_CTRL_RECORDSET_PARAM));
                cardRecord = (NET_RECORDSET_ACCESS_CTL_CARD)Marshal.PtrToStructure(cardPtr, typeof(NET_RECORDSET_ACCESS_CTL_CARD));

                return cardRecord.nRecNo;
            }
            finally
            {
                if (cardRecord.stuFingerPrintInfoEx.pPacketData != IntPtr.Zero)
                    Marshal.FreeHGlobal(cardRecord.stuFingerPrintInfoEx.pPacketData);

                Marshal.FreeHGlobal(cardPtr);
                Marshal.FreeHGlobal(paramPtr);
            }
        }

        /// <summary>
        /// Syncs a second-generation user. The user record is written with the same insert call as
        /// addUserG2, and then the user's cards and fingerprints are reconciled with what the
        /// device already holds.
        /// </summary>
        private void updateUserG2(IntPtr lid, User user, IReadOnlyDictionary<int, int> doorToTimesection, CancellationToken token)
        {
            var userInfo = default(NET_ACCESS_USER_INFO);

            userInfo.szUserID = user.Id;
            userInfo.szName = user.GetFullName();
            userInfo.szPsw = user.PinCode;
            userInfo.emUserType = EM_USER_TYPE.NORMAL;
            userInfo.nDoors = new int[32];
            userInfo.nTimeSectionNo = new int[32];
            foreach (var x in doorToTimesection.Take(userInfo.nDoors.Length).Select((kvp, idx) => new { idx, kvp.Key, kvp.Value }))
            {
                userInfo.nDoors[x.idx] = x.Key;
                userInfo.nTimeSectionNo[x.idx] = x.Value;
            }

            userInfo.nDoorNum = userInfo.nTimeSectionNum = Math.Min(doorToTimesection.Count, 32);

            var begin = user.Begin == null ? DateTime.Now : user.Begin.Value;
            var end = user.Expired == null ? DateTime.Now.AddYears(10) : user.Expired.Value;

            userInfo.stuValidStartTime.dwYear = (uint)begin.Year;
            userInfo.stuValidStartTime.dwMonth = (uint)begin.Month;
            userInfo.stuValidStartTime.dwDay = (uint)begin.Day;
            userInfo.stuValidStartTime.dwHour = (uint)begin.Hour;
            userInfo.stuValidStartTime.dwMinute = (uint)begin.Minute;
            userInfo.stuValidStartTime.dwSecond = (uint)begin.Second;

            userInfo.stuValidEndTime.dwYear = (uint)end.Year;
            userInfo.stuValidEndTime.dwMonth = (uint)end.Month;
            userInfo.stuValidEndTime.dwDay = (uint)end.Day;
            userInfo.stuValidEndTime.dwHour = (uint)end.Hour;
            userInfo.stuValidEndTime.dwMinute = (uint)end.Minute;
            userInfo.stuValidEndTime.dwSecond = (uint)end.Second;

            if (!NETClient.InsertOperateAccessUserService(lid, new[] { userInfo }, out var res, 5000))
                throw new Exception(res[0].emCode.ToString());

            {
                int maxUserCardNumer = ACCaps.UserMaxCardsPerUser;
                // Card sync is skipped when the device's card list cannot be read. Cards that are
                // no longer wanted are removed, each removal freeing a slot, and missing cards are
                // added while slots remain. For example, with a limit of 5, existing A and B and
                // wanted B and C: 5-2 leaves 3, removing A gives 4, and adding C leaves 3.
                if (getCardsG2(user.Id, lid, token, out var existingCards))
                {
                    maxUserCardNumer -= existingCards.Length;

                    var tm = user.Cards.Where(c => c.Facility == "0" && uint.TryParse(c.Code, out var _)).Select(c => uint.Parse(c.Code).ToString("X8")).ToList();

                    foreach (var info in existingCards.Where(e => !tm.Contains(e.szCardNo)))
                    {
                        ++maxUserCardNumer;
                        if (!NETClient.RemoveOperateAccessCardService(lid, new[] { info.szCardNo }, out var removeCardResult, 5000))
                            throw new Exception(removeCardResult[0].emCode.ToString());
                    }

                    foreach (var info in tm.Where(c => !existingCards.Any(e => e.szCardNo == c)))
                    {
                        if (maxUserCardNumer-- <= 0)
                            break;

                        var newCard = default(NET_ACCESS_CARD_INFO);

                        newCard.szCardNo = info;
                        newCard.emType = EM_ACCESSCTLCARD_TYPE.GENERAL;
                        newCard.szUserID = user.Id;

                        if (!NETClient.InsertOperateAccessCardService(lid, new[] { newCard }, out var cardResult, 3000))
                            throw new Exception(cardResult[0].emCode.ToString());
                    }
                }

                if (ACCaps.FPSupport == FPSupport.Yes)
                {
                    var tm = user.GetFingerprints().Where(fp => fp != null).ToList();

                    if (getFingerprintsG2(user.Id, lid, token, out var existingFPs))
                    {
                        // When the device holds exactly as many prints as wanted and each wanted
                        // print matches a stored one byte for byte, the method returns without
                        // changes.
                        if (tm.Count == existingFPs.Count && tm.Select(fp => Convert.FromBase64String(fp.FingerPrintInfo)).All(d => existingFPs.Exists(ex => ex.SequenceEqual(d))))
                            return;
                    }

                    int maxUserFPNumer = ACCaps.UserMaxFingerPrintsPerUser;

                    // Otherwise all of the user's stored prints are removed in one call and the
                    // wanted ones are inserted up to the per-user limit; when the list could not
                    // be read it is empty and no removal is made.
                    if (existingFPs.Any())
                        if (!NETClient.RemoveOperateAccessFingerprintService(lid, new[] { user.Id }, out var removeFingerprintResult, 3000))
                            throw new Exception(removeFingerprintResult[0].emCode.ToString());

                    foreach (var fpdata in tm)
                    {
                        if (maxUserFPNumer-- <= 0)
                            return;

                        var info = new NET_ACCESS_FINGERPRINT_INFO { nPacketNum = 1, nPacketLen = fpdata.PacketLen, szUserID = user.Id };

                        var arr = Convert.FromBase64String(fpdata.FingerPrintInfo);
                        var ptr = Marshal.AllocHGlobal(info.nPacketLen);

                        try
                        {
                            Marshal.Copy(arr, 0, ptr, arr.Length);
                            info.szFingerPrintInfo = ptr;

                            if (!NETClient.InsertOperateAccessFingerprintService(lid, new[] { info }, out var _, 3000))
                                throw new Exception(NETClient.GetLastError());
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(ptr);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Deletes a first-generation user's card record by record number and drops both map
        /// entries. A user with no mapped record is treated as already gone.
        /// </summary>
        private void removeUserG1(User user, IntPtr lid, CancellationToken token)
        {
            if (!_idToRecMap.TryGetValue(user.Id, out var userRecord))
                return;

            var ci = default(NET_CTRL_RECORDSET_PARAM);
            ci.dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_PARAM));
            ci.emType = EM_NET_RECORD_TYPE.ACCESSCTLCARD;

            IntPtr pUserRecord = IntPtr.Zero;
            IntPtr pCI = IntPtr.Zero;
            try
            {
                // recordno
                pUserRecord = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));
                // The remove request's buffer holds only the record number, as an int.
                Marshal.StructureToPtr(userRecord, pUserRecord, true);
                ci.pBuf = pUserRecord;
                ci.nBufLen = Marshal.SizeOf(typeof(int));

                pCI = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_CTRL_RECORDSET_PARAM)));
                Marshal.StructureToPtr(ci, pCI, true);

                if (!NETClient.ControlDevice(lid, EM_CtrlType.RECORDSET_REMOVE, pCI, 10000))
                    throw new Exception(NETClient.GetLastError());

                // Map entries are dropped only after the device has accepted the removal.
                _recToIdMap.TryRemove(userRecord, out string _);
                _idToRecMap.TryRemove(user.Id, out int _);
            }
            finally
            {
                if (pUserRecord != IntPtr.Zero)
                    Marshal.FreeHGlobal(pUserRecord);
                if (pCI != IntPtr.Zero)
                    Marshal.FreeHGlobal(pCI);
            }
        }

        /// <summary>
        /// Removes a second-generation user by id; a failure throws with the device's first fail
        /// code.
        /// </summary>
        private void removeUserG2(User user, IntPtr lid, CancellationToken token)
        {
            if (!NETClient.RemoveOperateAccessUserService(lid, new[] { user.Id }, out var res, 3000))
                throw new Exception(res[0].emCode.ToString());
        }

        #endregion

        /// <summary>
        /// First-generation devices clear the whole card record set and then both record maps;
        /// second-generation devices use the user service's clear call. The maps are emptied only
        /// in memory until Save runs.
        /// </summary>
        public Task RemoveAllUsers()
        {
            return enqueueJob((lid, token) =>
            {
                if (ACCaps.Generation == ACGen.First)
                {
                    if (clearAllRecords(lid, EM_NET_RECORD_TYPE.ACCESSCTLCARD, token))
                    {
                        _recToIdMap.Clear();
                        _idToRecMap.Clear();

                    }
                    return true;
                }
                else
                {
                    if (!NETClient.ClearOperateAccessUserService(lid, 10000))
                        throw new Exception(NETClient.GetLastError());
                }

                return true;
            }, "RemoveAllUsers");
        }

        /// <summary>
        /// Uploads a user's face photo from a file. Devices whose known caps allow no faces are
        /// skipped before any job is queued, and the job returns false when face authentication is
        /// not among the features. The image is re-encoded as JPEG and shrunk until it fits the
        /// device's maximum size, then inserted, or updated when the device already holds a photo
        /// for the user.
        /// </summary>
        public Task SetUserPhoto(string userId, string photo)
        {
            if (ACCaps != null && ACCaps.FaceMaxFace <= 0)
                return Task.FromResult(0);

            return enqueueJob((lid, token) =>
            {
                if (!ACCaps.Features.HasFlag(ACFeatures.FaceAuth))
                    return false;

                // The caps give photo sizes in kilobytes; for example, 100 becomes 102400 bytes.
                var maxSize = ACCaps.FaceMaxPhotoSize * 1024;
                var minSize = ACCaps.FaceMinPhotoSize * 1024;

                var structPtr1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_IN_ACCESS_FACE_SERVICE_UPDATE)));
                var structPtr2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_OUT_ACCESS_FACE_SERVICE_UPDATE)));
                var structPtr3 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_ACCESS_FACE_INFO)));
                var structPtr4 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_EM_FAILCODE)));

                var inp = new NET_IN_ACCESS_FACE_SERVICE_UPDATE();
                // The face record has five photo slots, and only the first one is used.
                var faceInfo = new NET_ACCESS_FACE_INFO
                {
                    nFacePhoto = 1,
                    pFacePhoto = new IntPtr[5],
                    nInFacePhotoLen = new int[5],
                    nOutFacePhotoLen = new int[5]
                };
                var res = new NET_OUT_ACCESS_FACE_SERVICE_UPDATE();
                var failCode = new NET_EM_FAILCODE
                {
                    emCode = EM_FAILCODE.NOERROR
                };

                try
                {
                    inp.dwSize = (uint)Marshal.SizeOf(typeof(NET_IN_ACCESS_FACE_SERVICE_UPDATE));
                    inp.nFaceInfoNum = 1;
                    inp.pFaceInfo = structPtr3;

                    faceInfo.szUserID = userId;

                    using (var image = Image.FromFile(photo))
                    using (var ms = new MemoryStream())
                    {
                        image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);

                        var w = image.Width;
                        var h = image.Height;

                        // Both sides are scaled by the square root of the size ratio, which
                        // shrinks the pixel area by that ratio. For example, 409600 bytes against
                        // a 102400-byte limit gives a factor of 0.5, so 640x480 becomes 320x240.
                        // The loop repeats until the encoded size fits.
                        while (ms.Length > maxSize)
                        {
                            double k = Math.Sqrt((double)maxSize / (double)ms.Length);
                            w = (int)Math.Floor(w * k);
                            h = (int)Math.Floor(h * k);

                            using (var graf = new Bitmap(w, h))
                            using (var img2 = Graphics.FromImage(graf))
                            {
                                img2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                img2.DrawImage(image, 0, 0, w, h);
                                ms.SetLength(0);
                                graf.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                            }
                        }

                        // A photo still below the minimum size after shrinking is rejected.
                        if (ms.Length < minSize)
                            throw new Exception("Image is to small");

                        var buffer = new byte[ms.Length];
                        ms.Position = 0;
                        ms.Read(buffer, 0, buffer.Length);

                        var photoPtr = Marshal.AllocHGlobal(buffer.Length);
                        Marshal.Copy(buffer, 0, photoPtr, buffer.Length);

                        faceInfo.pFacePhoto[0] = photoPtr;
                        faceInfo.nInFacePhotoLen[0] = buffer.Length;
                        faceInfo.nOutFacePhotoLen[0] = buffer.Length;
                    }

                    res.dwSize = (uint)Marshal.SizeOf(typeof(NET_OUT_ACCESS_FACE_SERVICE_UPDATE));
                    res.nMaxRetNum = 1;
                    res.pFailCode = structPtr4;

                    // The four native structures are written only after the photo pointer and
                    // lengths are set, so the native face record includes them.
                    Marshal.StructureToPtr(faceInfo, structPtr3, false);
                    Marshal.StructureToPtr(failCode, structPtr4, false);
                    Marshal.StructureToPtr(inp, structPtr1, false);
                    Marshal.StructureToPtr(res, structPtr2, false);

                    // checkUserHasImage chooses between the UPDATE and INSERT operations, and a
                    // failed check leads to INSERT.
                    var update = checkUserHasImage(lid, userId);
                    token.ThrowIfCancellationRequested();

                    if (!NETClient.OperateAccessFaceService(lid, update ? EM_NET_ACCESS_CTL_FACE_SERVICE.UPDATE : EM_NET_ACCESS_CTL_FACE_SERVICE.INSERT, structPtr1, structPtr2, 60000))
                        throw new Exception(NETClient.GetLastError());

                    res = (NET_OUT_ACCESS_FACE_SERVICE_UPDATE)Marshal.PtrToStructure(structPtr2, typeof(NET_OUT_ACCESS_FACE_SERVICE_UPDATE));
                    failCode = (NET_EM_FAILCODE)Marshal.PtrToStructure(res.pFailCode, typeof(NET_EM_FAILCODE));

                    // A non-zero fail code for the face also fails the job, even though the call
                    // itself returned true.
                    if (failCode.emCode != EM_FAILCODE.NOERROR)
                        throw new Exception(failCode.emCode.ToString());

                    return true;
                }
                finally
                {
                    // The photo buffer allocated above is freed here, and slots still at zero are
                    // skipped.
                    foreach (var p in faceInfo.pFacePhoto?.Where(p => p != IntPtr.Zero) ?? Enumerable.Empty<IntPtr>())
                        Marshal.FreeHGlobal(p);

                    Marshal.FreeHGlobal(structPtr1);
                    Marshal.FreeHGlobal(structPtr2);
                    Marshal.FreeHGlobal(structPtr3);
                    Marshal.FreeHGlobal(structPtr4);
                }
            }, "SetUserPhoto(" + userId + ")");
        }


        /// <summary>
        /// Asks the device for the user's face data using five receive buffers, each as large as
        /// the maximum photo size. Returns true only when the call succeeds with no fail code and
        /// at least one photo; any exception returns false. All buffers are freed before returning.
        /// </summary>
        private bool checkUserHasImage(IntPtr lid, string userId)
        {
            var photoBufferSize = ACCaps.FaceMaxPhotoSize * 1024;
            #region get struct pointer
            IntPtr inPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_IN_ACCESS_FACE_SERVICE_GET)));
            IntPtr faceInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_ACCESS_FACE_INFO)));
            IntPtr failCodePtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_EM_FAILCODE)));
            IntPtr outPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_OUT_ACCESS_FACE_SERVICE_GET)));
            #endregion
            NET_IN_ACCESS_FACE_SERVICE_GET inStruct = new NET_IN_ACCESS_FACE_SERVICE_GET();
            NET_OUT_ACCESS_FACE_SERVICE_GET outStruct = new NET_OUT_ACCESS_FACE_SERVICE_GET();
            NET_ACCESS_FACE_INFO[] accessInfo = new NET_ACCESS_FACE_INFO[1];
            NET_EM_FAILCODE[] failCodeArr = new NET_EM_FAILCODE[] { new NET_EM_FAILCODE { emCode = EM_FAILCODE.NOERROR } };
            try
            {
                #region set NET_ACCESS_FACE_INFO
                inStruct.dwSize = (uint)Marshal.SizeOf(typeof(NET_IN_ACCESS_FACE_SERVICE_GET));
                inStruct.nUserNum = 1;
                inStruct.szUserID = new NET_IN_ACCESS_FACE_SERVICE_UserID[100];
                inStruct.szUserID[0] = new NET_IN_ACCESS_FACE_SERVICE_UserID
                {
                    userID = userId
                };
                #endregion
                outStruct.dwSize = (uint)Marshal.SizeOf(typeof(NET_OUT_ACCESS_FACE_SERVICE_GET));
                outStruct.nMaxRetNum = 1;
                outStruct.pFaceInfo = faceInfoPtr;
                outStruct.pFailCode = failCodePtr;
                accessInfo[0].nInFacePhotoLen = new int[5];
                accessInfo[0].pFacePhoto = new IntPtr[5];
                #region assign the photo buffer
                // Each of the five slots gets its own buffer of the maximum photo size for the
                // device to write into.
                for (int i = 0; i < 5; i++)
                {
                    accessInfo[0].nInFacePhotoLen[i] = photoBufferSize;
                    accessInfo[0].pFacePhoto[i] = Marshal.AllocHGlobal(photoBufferSize);
                }
                #endregion
                Marshal.StructureToPtr(accessInfo[0], faceInfoPtr, false);
                Marshal.StructureToPtr(failCodeArr[0], failCodePtr, false);
                Marshal.StructureToPtr(inStruct, inPtr, false);
                Marshal.StructureToPtr(outStruct, outPtr, false);
                if (NETClient.OperateAccessFaceService(lid, EM_NET_ACCESS_CTL_FACE_SERVICE.GET, inPtr, outPtr, 60000))
                {
                    outStruct = (NET_OUT_ACCESS_FACE_SERVICE_GET)Marshal.PtrToStructure(outPtr, typeof(NET_OUT_ACCESS_FACE_SERVICE_GET));
                    var faceInfo = (NET_ACCESS_FACE_INFO)Marshal.PtrToStructure(outStruct.pFaceInfo, typeof(NET_ACCESS_FACE_INFO));
                    var failCode = (NET_EM_FAILCODE)Marshal.PtrToStructure(outStruct.pFailCode, typeof(NET_EM_FAILCODE));
                    return failCode.emCode == EM_FAILCODE.NOERROR && faceInfo.nFacePhoto > 0;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
            finally
            {
                #region release the memory resource
                foreach (var ptr in accessInfo[0].pFacePhoto.Where(p => p != IntPtr.Zero))
                    Marshal.FreeHGlobal(ptr);

                Marshal.FreeHGlobal(inPtr);
                Marshal.FreeHGlobal(faceInfoPtr);
                Marshal.FreeHGlobal(failCodePtr);
                Marshal.FreeHGlobal(outPtr);
                #endregion
            }
        }

        /// <summary>
        /// Writes one access time schedule. An id from 1 to 125 takes up to four intervals per day
        /// from tz (none and disabled when tz is null). -2 writes zero-length intervals, and -1 writes
        /// 00:00:00 to 23:59:59 every day. Any other id throws.
        /// </summary>
        public Task SetTimeZone(int tzId, Timezone tz)
        {
            return enqueueJob((lid, token) =>
            {
                int chnum = tzId.TimezoneToTimesection();
                var p = default(NET_CFG_ACCESS_TIMESCHEDULE_INFO);

                p.bEnable = tz != null;
                p.szName = tz?.ExtendedParams["name"];
                // 28 slots, four for each of the 7 device days; slots that are not set stay zero.
                p.stuTime = new NET_CFG_TIME_SECTION[7 * 4];

                // A zone without tz (deleted on the core) is written disabled, with no intervals.
                if (tzId > 0 && tzId < 126)
                {
                    for (int day = 0; day < 7 && tz != null; ++day)
                    {
                        // Interval day bits count from bit 0, while device day 0 is reached by bit
                        // 6. For example, bit 0 (value 1) fills slots 4-7 for device day 1, and
                        // bit 6 (value 64) fills slots 0-3 for device day 0. Only the first four
                        // intervals per day are kept.
                        var dayN = day == 6 ? 0 : (day + 1);
                        foreach (var x in tz.Intervals.Where(iv => iv.Day != 0 && (iv.Day & (1U << day)) > 0).Take(4).Select((iv, idx) => new { Interval = iv, Index = dayN * 4 + idx }).ToList())
                        {
                            p.stuTime[x.Index].dwRecordMask = 1;
                            p.stuTime[x.Index].nBeginHour = x.Interval.BeginTime.Hour;
                            p.stuTime[x.Index].nBeginMin = x.Interval.BeginTime.Minute;
                            p.stuTime[x.Index].nBeginSec = x.Interval.BeginTime.Second;
                            p.stuTime[x.Index].nEndHour = x.Interval.EndTime.Hour;
                            p.stuTime[x.Index].nEndMin = x.Interval.EndTime.Minute;
                            p.stuTime[x.Index].nEndSec = x.Interval.EndTime.Second;
                        }
                    }
                }
                else if (tzId == -2)
                {
                    // The special ids -2 and -1 set only the first slot of each day, while bEnable
                    // still depends on tz being given.
                    for (int day = 0; day < 7; ++day)
                    {
                        p.stuTime[day * 4].dwRecordMask = 1;
                        p.stuTime[day * 4].nBeginHour = 0;
                        p.stuTime[day * 4].nBeginMin = 0;
                        p.stuTime[day * 4].nBeginSec = 0;
                        p.stuTime[day * 4].nEndHour = 0;
                        p.stuTime[day * 4].nEndMin = 0;
                        p.stuTime[day * 4].nEndSec = 0;
                    }

                }
                else if (tzId == -1)
                {
                    for (int day = 0; day < 7; ++day)
                    {
                        p.stuTime[day * 4].dwRecordMask = 1;
                        p.stuTime[day * 4].nBeginHour = 0;
                        p.stuTime[day * 4].nBeginMin = 0;
                        p.stuTime[day * 4].nBeginSec = 0;
                        p.stuTime[day * 4].nEndHour = 23;
                        p.stuTime[day * 4].nEndMin = 59;
                        p.stuTime[day * 4].nEndSec = 59;
                    }
                }
                else
                    throw new ArgumentOutOfRangeException(nameof(tzId));

                // The whole week is written in one call to the AccessTimeSchedule config at the
                // index from TimezoneToTimesection; a failure throws with the SDK error, and
                // success returns true.
                var res = NETClient.SetNewDevConfig(lid, chnum, "AccessTimeSchedule", p, typeof(NET_CFG_ACCESS_TIMESCHEDULE_INFO), 10000);

                if (!res)
                    throw new Exception(NETClient.GetLastError());

                return res;
            }, $"SetTimeZone({tzId}, {tz?.Number})");
        }

        /// <summary>
        /// Captures a fingerprint from the given channel and reader. The job sets ScanCompletion,
        /// sends the capture command, and waits up to 30 seconds for alarmCallback to deliver the
        /// result; a failed command faults the wait at once. ScanCompletion is cleared and the
        /// request buffer freed when the job ends.
        /// </summary>
        public Task<FingerprintData> ScanFingerprint(int channelID, string readerID)
        {
            return enqueueJob(async (lid, token) =>
            {
                var req = new NET_CTRL_CAPTURE_FINGER_PRINT
                {
                    dwSize = (uint)Marshal.SizeOf(typeof(NET_CTRL_CAPTURE_FINGER_PRINT)),
                    nChannelID = channelID,
                    szReaderID = readerID
                };

                IntPtr ptr = IntPtr.Zero;
                // The wait is created before the command is sent, so a fast reply from
                // alarmCallback finds it.
                ScanCompletion = new TaskCompletionSource<FingerprintData>();

                try
                {
                    ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_CTRL_CAPTURE_FINGER_PRINT)));
                    Marshal.StructureToPtr(req, ptr, true);

                    if (!NETClient.ControlDevice(lid, EM_CtrlType.CAPTURE_FINGER_PRINT, ptr, 60000))
                    {
                        ScanCompletion.TrySetException(new Exception("Start collection failed"));
                    }

                    using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
                    {
                        Action reg1 = () => ScanCompletion.TrySetException(new TimeoutException());
                        // The timeout or cancellation also stops the login's alarm listening,
                        // which is started again once the wait ends.
                        Action reg2 = () => NETClient.StopListen(lid);

                        using (cts.Token.Register(reg1))
                        using (cts.Token.Register(reg2))
                        {
                            try
                            {
                                cts.CancelAfter(TimeSpan.FromSeconds(30));
                                // Returns what alarmCallback delivers, or throws its failure, the
                                // start error, or a TimeoutException after 30 seconds or on
                                // cancellation.
                                return await ScanCompletion.Task;
                            }
                            finally
                            {
                                // Listening is restarted only when the linked source fired while
                                // the session itself is not being cancelled, so a shutdown leaves
                                // it stopped.
                                if (cts.IsCancellationRequested && !token.IsCancellationRequested)
                                    NETClient.StartListen(lid);
                            }
                        }
                    }
                }
                finally
                {
                    ScanCompletion = null;
                    Marshal.FreeHGlobal(ptr);
                }
            }, $"ScanFingerprint({channelID}, {readerID})");
        }

        #endregion

        #region Debug
        /// <summary>
        /// Debug helper that writes a value to the trace. Null prints as null. Non-primitive
        /// objects other than IntPtr print their item count when enumerable, or else each field,
        /// recursing with dotted names. Anything else, strings included, prints its ToString value.
        /// </summary>
        static void traceObject(object obj, string name)
        {
            name = !string.IsNullOrWhiteSpace(name) ? name : (obj?.GetType().Name ?? "unknown");

            if (obj == null)
                Trace.TraceInformation(name + " = null");
            else if (Type.GetTypeCode(obj.GetType()) == TypeCode.Object && !(obj is IntPtr))
            {
                if (obj is IEnumerable ie)
                {
                    var c = 0;
                    foreach (var x in ie) c++;
                    Trace.TraceInformation($"{name}[{c}]");
                }
                else
                {
                    foreach (var field in obj.GetType().GetFields())
                        traceObject(field.GetValue(obj), name + "." + field.Name);
                }
            }
            else
                Trace.TraceInformation($"{name} = {obj}");
        }
        #endregion
    }
}
