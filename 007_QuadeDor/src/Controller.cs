/*
 * Connects one node of the core object tree to an access-control device and keeps the two in step.
 * The constructor maps the node's SourceType to a device type, and onInit subscribes to
 * SprParser's dynamic user, timezone and level events before starting a background poll task
 * through restartConnection. pollProc connects, runs initCommunication, then loops on dutyPollSDK.
 * Each pass reads the device logs, turns every record into a core message through processEvent,
 * and runs at most one queued DeviceReactSDK command. Commands come from onMessage, the dynamic
 * events, writeSpr and the extension session, so device work is queued rather than run on the
 * caller's thread. Subclasses supply the translation between device parameters and node
 * parameters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Linq;
using Torlarel.FaceMathSDK;
using TorlaRel;
using TorlaRel.DeviceSDK;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using Properties = QuadeDor.bsveins_run.Properties;

namespace QuadeDor
{
    internal abstract class Controller : BsTreeBase
    {
        #region Extention
        /// <summary>
        /// The one extension session allowed at a time, or null when there is none. It is set only
        /// by onExtentionSessionStarted while the link is up, and cleared only when that same
        /// session ends.
        /// </summary>
        private SharpHandlers.ISession _extSession;
        /// <summary>
        /// Stops a second capture from being queued while one is pending. It is set when a
        /// START_CAPTURE_* command is queued. It is cleared when the matching registration handler
        /// runs, when any session starts, when the accepted session ends, and when link() reports a
        /// lost link.
        /// </summary>
        private bool _isCaptureBiometricInProgress;

        /// <summary>
        /// Gives every action from a session that is not the accepted one the same answer: a
        /// SESSION_REJECTED reply whose reject_reason says another session is in progress. It
        /// returns true for every action.
        /// </summary>
        protected override bool onExtentionInvalidSessionMessage(string action, out Msg responseMessage)
        {
            responseMessage = new Msg(string.Empty, string.Empty, "SESSION_REJECTED");
            responseMessage.SetParam("reject_reason", Properties.Resources.AnotherSessionInProgress);

            return true;
        }

        protected override void onExtentionSessionEnded(SharpHandlers.ISession session)
        {
            // Only the accepted session resets the state. When a rejected session ends, the
            // running capture and the active session are left alone.
            if (_extSession != null && _extSession == session)
            {
                _isCaptureBiometricInProgress = false;
                _extSession = null;
            }
        }

        protected override void onExtentionSessionStarted(SharpHandlers.ISession session, Msg message)
        {
            // The capture flag is cleared before the checks below, so even a start that ends up
            // rejected clears it. A session is accepted only when none is active and _link is
            // true. A null _link, which means no connection result yet, is treated the same as a
            // lost link.
            _isCaptureBiometricInProgress = false;
            if (_extSession == null)
            {
                if (_link != null && _link.Value)
                {
                    _extSession = session;
                    sendExtentionMessage(_extSession, "SESSION_ACCEPTED");
                }
                else
                    sendExtentionMessage(session, "SESSION_REJECTED", "reject_reason", Properties.Resources.NoConnectionToController);
            }
            else
                sendExtentionMessage(session, "SESSION_REJECTED", "reject_reason", Properties.Resources.AnotherSessionInProgress);
        }

        protected override void onExtentionSessionMessage(SharpHandlers.ISession session, Msg message)
        {
            // Messages from any session other than the accepted one are dropped without a reply,
            // so a rejected client cannot start scans.
            if (_extSession == null || _extSession != session)
                return;

            switch (message.Action)
            {
                // The three START_CAPTURE_* actions share one flag, so a pending palm capture also
                // blocks face and finger requests. The scan does not run here. The command is
                // queued, and processReactQueueSDK later calls the matching on*Registration method
                // on the poll task. Unknown actions fall through the switch and are ignored.
                case "START_CAPTURE_PALM":
                    if (_isCaptureBiometricInProgress)
                    {
                        sendExtentionMessage(session, "SESSION_MESSAGE", "info", Properties.Resources.PalmScanningAlreadyInProgress);
                        return;
                    }
                    _isCaptureBiometricInProgress = true;
                    AddReact(new DeviceReactSDK(this, DeviceCommands.PALM_REGISTRATION));
                    break;
                case "START_CAPTURE_FINGER":
                    if (_isCaptureBiometricInProgress)
                    {
                        sendExtentionMessage(session, "SESSION_MESSAGE", "info", Properties.Resources.FingerprintScanningAlreadyInProgress);
                        return;
                    }
                    _isCaptureBiometricInProgress = true;
                    AddReact(new DeviceReactSDK(this, DeviceCommands.FINGER_REGISTRATION));
                    break;
                case "START_CAPTURE_FACE":
                    if (_isCaptureBiometricInProgress)
                    {
                        sendExtentionMessage(session, "SESSION_MESSAGE", "info", Properties.Resources.FaceScanningAlreadyInProgress);
                        return;
                    }
                    _isCaptureBiometricInProgress = true;
                    AddReact(new DeviceReactSDK(this, DeviceCommands.FACE_REGISTRATION));
                    break;
            }
        }

        private void onPalmRegistration()
        {
            // This runs on the poll task. The flag is cleared first, so every path below,
            // including the early returns, leaves capture free again. If the session ended or
            // became invalid while the command sat in the queue, no scan is made.
            _isCaptureBiometricInProgress = false;

            if (_extSession == null || !_extSession.IsValid)
                return;

            List<DSDK_USER_TEMPLATE> biometrics = new List<DSDK_USER_TEMPLATE>();

            // The hand access id and the device's own minimum enrolment quality are passed to
            // ScanBiometric. ScanBiometric fills biometrics through the ref list.
            DSDK_SCAN_SETTINGS scanSettings = new DSDK_SCAN_SETTINGS()
            {
                finger_id = (ushort)DSDK_USER_ACCESS.USER_ACCESS_BIOMETRIC_HAND,
                required_quality = _abstractDevice.EnrollMinTemplateQuality()
            };

            if (!_abstractDevice.ScanBiometric(ref scanSettings, ref biometrics))
            {
                // On failure the session gets the numeric LastError together with its BSSDKErrors
                // enum name, and nothing else is sent.
                sendExtentionMessage(_extSession, "SESSION_MESSAGE", "info", string.Format(Properties.Resources.ScanningFailedWithErrorFmt, _abstractDevice.LastError, Enum.GetName(typeof(BSSDKErrors), _abstractDevice.LastError)));
                return;
            }

            string templatesBase64 = string.Empty;
            string sizes = string.Empty;
            string quality = string.Empty;

            // Builds three parallel, space-separated lists with one entry per template, each
            // ending in a space. For example, two templates of 4 and 6 bytes with qualities 70 and
            // 90 give sizes "4 6 " and quality "70 90 ", with the Base64 strings in the same
            // order.
            foreach (DSDK_USER_TEMPLATE t in biometrics)
            {
                templatesBase64 += Convert.ToBase64String(t.data) + " ";
                sizes += t.data.Length + " ";
                quality += t.quality + " ";
            }

            User userByPalm = null;
            // Only the first template is checked against the TemplatesCacheHelper cache. With no
            // templates, or no match, palm_user and palm_user_info are sent as empty strings.
            if (biometrics.Count == 0 || !TemplatesCacheHelper.Get().TryIdentify(biometrics[0].data, out userByPalm))
                userByPalm = null;
            
            sendExtentionMessage(_extSession, "SESSION_PALM_DATA", new Dictionary<string, object>() {
                { "palm_template", templatesBase64 },
                { "palm_size", sizes },
                { "palm_quality", quality },
                { "palm_user", userByPalm == null ? string.Empty : userByPalm.Id },
                { "palm_user_info", userByPalm == null ? string.Empty : string.Format("{0} {1} {2} ({3})", userByPalm.Name, userByPalm.ExtendedParams["surname"], userByPalm.ExtendedParams["patronymic"], userByPalm.Id) }
            });
        }

        private void onFingerRegistration()
        {
            // The same guard pattern as the palm handler. The flag is cleared first, and the scan
            // is skipped when the session is gone.
            _isCaptureBiometricInProgress = false;

            if (_extSession == null || !_extSession.IsValid)
                return;

            List<DSDK_USER_TEMPLATE> biometrics = new List<DSDK_USER_TEMPLATE>();

            DSDK_SCAN_SETTINGS scanSettings = new DSDK_SCAN_SETTINGS()
            {
                finger_id = (ushort)DSDK_USER_ACCESS.USER_ACCESS_BIOMETRIC_FINGER,
                required_quality = _abstractDevice.EnrollMinTemplateQuality()
            };

            if (!_abstractDevice.ScanBiometric(ref scanSettings, ref biometrics))
            {
                sendExtentionMessage(_extSession, "SESSION_MESSAGE", "info", string.Format(Properties.Resources.ScanningFailedWithErrorFmt, _abstractDevice.LastError, Enum.GetName(typeof(BSSDKErrors), _abstractDevice.LastError)));
                return;
            }

            // A successful scan with no templates is reported to the session as a plain failure
            // text instead of the SDK error.
            if (biometrics.Count == 0) 
            {
                sendExtentionMessage(_extSession, "SESSION_MESSAGE", "info", string.Format("Fingerprinting failed"));
                return;
            }

            // Only the first template is sent. If its data is null the method returns without any
            // reply to the session.
            DSDK_USER_TEMPLATE template = biometrics.FirstOrDefault();

            if (template.data == null)
                return;

            String templateBase64 = Convert.ToBase64String(template.data);
            sendExtentionMessage(_extSession, "SESSION_FINGER_DATA", new Dictionary<string, object> {
                { "finger_template", templateBase64 },
                { "finger_quality", template.quality }
            });
        }

        /// <summary>
        /// The same guard pattern as the palm handler: the capture flag is released before anything
        /// can return.
        /// </summary>
        private void onFaceRegistration()
        {
            _isCaptureBiometricInProgress = false;

            if (_extSession == null || !_extSession.IsValid)
                return;

            List<DSDK_USER_TEMPLATE> biometrics = new List<DSDK_USER_TEMPLATE>();
            DSDK_SCAN_SETTINGS scanSettings = new DSDK_SCAN_SETTINGS()
            {
                // 200 is the id a face template carries, as the user's face templates are written.
                finger_id = 200,
                required_quality = _abstractDevice.EnrollMinTemplateQuality()
            };

            if (!_abstractDevice.ScanBiometric(ref scanSettings, ref biometrics))
            {
                sendExtentionMessage(_extSession, "SESSION_MESSAGE", "info", string.Format(Properties.Resources.ScanningFailedWithErrorFmt, _abstractDevice.LastError, Enum.GetName(typeof(BSSDKErrors), _abstractDevice.LastError)));
                return;
            }

            // Every template's Base64 is concatenated with trailing spaces. size and quality are
            // overwritten on each pass, so they hold the last template's values. For example,
            // templates of 512 and 640 bytes give palm_size 640.
            string templateBase64 = string.Empty;
            
            int size = 0, quality = 0;            

            foreach (DSDK_USER_TEMPLATE template in biometrics)
            {
                templateBase64 += Convert.ToBase64String(template.data) + " ";
                size = template.data.Length;
                quality = template.quality;
            }

            // The face result travels under the palm_template, palm_size and palm_quality keys of
            // a SESSION_FACE_DATA message.
            sendExtentionMessage(_extSession, "SESSION_FACE_DATA", new Dictionary<string, object> {
                { "palm_template", templateBase64 },
                { "palm_size", size },
                { "palm_quality", quality }
            });
        }
        #endregion

        /// <summary>
        /// The device wrapper built in the constructor. Every connection, log read and command in
        /// this class goes through it, and its Type selects the branches taken across the class.
        /// </summary>
        internal AbstractDevice _abstractDevice;
        /// <summary>
        /// Provides the HLib handle and device registration used to build _abstractDevice. Release
        /// disposes it after the device.
        /// </summary>
        internal DeviceManager _deviceManager;
        /// <summary>
        /// While true, the inner poll loop keeps the connection open but only waits in 1 s steps.
        /// No logs are read and no commands run until it is cleared.
        /// </summary>
        internal bool stopPollFlag;
        /// <summary>
        /// Cancels the poll task that is currently running. restartConnection replaces it on each
        /// restart, so every pollProc keeps the token it was started with.
        /// </summary>
        private CancellationTokenSource _pollCts;
        /// <summary>
        /// The tail of a chain of poll tasks. It starts as a completed task, so the first
        /// ContinueWith runs at once. Each restart chains the next pollProc behind the previous
        /// one, so two loops never drive the device together.
        /// </summary>
        private Task _pollTask;
        /// <summary>
        /// null means no link result has been reported since the last pollProc start. true or false
        /// is the last reported state. link() acts only when this value changes.
        /// </summary>
        protected bool? _link;
        /// <summary>
        /// The pending device commands, drained one per pass by the poll task. Replacing the
        /// instance drops everything pending. restartConnection does this, and so does a lost link
        /// unless link() is called with saveCfgQueue.
        /// </summary>
        private ConcurrentQueue<DeviceReactSDK> _reactQueueSDK;
        /// <summary>
        /// A running count of templates gathered by prepareUserForRecording, used only for the
        /// trace in writeSpr.
        /// </summary>
        private int _templatesCount;

        /// <summary>
        /// Parsed from the "serial" parameter in restartConnection. processEvent compares log
        /// records with it to tell the controller's own events from child readers' events.
        /// </summary>
        internal uint Serial { get; private set; }
        /// <summary>
        /// Holds the serials of the device children seen by the last searchReaders. It starts as an
        /// empty list.
        /// </summary>
        protected IReadOnlyList<uint> _subTerminalSerials { get; private set; }

        public Controller(Msg prms)
            : base(prms)
        {
            _pollTask = Task.FromResult(0);
            _pollCts = new CancellationTokenSource();
            _deviceManager = new DeviceManager();
            DSDKTypes deviceType = DSDKTypes.DSDK_Type_Invalid;
            // Unknown SourceType values leave DSDK_Type_Invalid, and that value is still passed to
            // the factory.
            switch (prms.SourceType)
            {
                case "BSVEINS_UNIPASS":
                    deviceType = DSDKTypes.DSDK_Type_Torlarel_UniPass2;
                    break;
                case "BSVEINS_WTC":
                    deviceType = DSDKTypes.DSDK_Type_Torlarel_PVWTC2;
                    break;
                case "BSVEINS_BS4":
                    deviceType = DSDKTypes.DSDK_Type_Torlarel_4;
                    break;
                case "BSVEINS_BS5M":
                    deviceType = DSDKTypes.DSDK_Type_Torlarel_5M;
                    break;
                case "BSVEINS_PROXE":
                    deviceType = DSDKTypes.DSDK_Type_Torlarel_ProxE;
                    break;
                case "BSVEINS_QUASAR":
                    deviceType = DSDKTypes.DSDK_Type_Torlarel_Quasar;
                    break;
                case "BSVEINS_QUASAR_7":
                    deviceType = DSDKTypes.DSDK_Type_Torlarel_Quasar_7;
                    break;
                case "BSVEINS_UNIPASS_PRO":
                    deviceType = DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro;
                    break;
                case "BSVEINS_UNIPASS_PRO_2":
                    deviceType = DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2;
                    break;
                case "BSVEINS_KEYPASS":
                    deviceType = DSDKTypes.DSDK_Type_Torlarel_KeyPass;
                    break;
            }

            // The device type is registered with the manager, and the value AddDevice returns is
            // passed to the factory along with the library handle.
            _abstractDevice = DeviceFactory.CreateDevice(deviceType, _deviceManager.HLib, _deviceManager.AddDevice(deviceType));
            _subTerminalSerials = new List<uint>();
            _reactQueueSDK = new ConcurrentQueue<DeviceReactSDK>();

            // The extension manager is set up last, after the device and the queue exist.
            initExtentionManager();
        }

        internal void AddReact(DeviceReactSDK react)
        {
            // ConcurrentQueue lets the message and event handlers enqueue from their own threads
            // while the poll task dequeues. The call goes to whichever queue instance the field
            // holds at that moment.
            _reactQueueSDK?.Enqueue(react);
        }

        /// <summary>
        /// The base FindReader below returns only NotMine or OnBoard. The two External values are
        /// there for overrides, since the method is virtual.
        /// </summary>
        internal enum FindReaderResults : int
        {
            NotMine = 0,
            OnBoard = 1,
            ExternalFirst = 2,
            ExternalSecond = 3
        }

        internal virtual FindReaderResults FindReader(uint serial)
        {
            // Matches only the controller's own Serial. Before restartConnection has parsed one,
            // Serial is 0, so only serial 0 is reported as OnBoard.
            if (serial != Serial)
                return FindReaderResults.NotMine;
            return FindReaderResults.OnBoard;
        }

        // ReSharper disable once InconsistentlySynchronizedField.Local
        private void restartConnection(object info)
        {
            // A non-null info is used as the text of a lost-link report. The method then cancels
            // the running loop and drops every queued command before reading the connection
            // parameters.
            if (info != null)
                link(false, info as string);

            _pollCts.Cancel();
            _reactQueueSDK = new ConcurrentQueue<DeviceReactSDK>();

            IPAddress ip;
            uint serial;
            ushort port;
            // All three parameters must parse. For example, ip_port "70000" does not fit a ushort,
            // so the method reports the bad parameters and returns, and with the old loop
            // cancelled no poll runs until the next restart.
            if (!IPAddress.TryParse(DrarerexParams.GetParam("ip"), out ip)
                || !uint.TryParse(DrarerexParams.GetParam("serial"), out serial)
                || !ushort.TryParse(DrarerexParams.GetParam("ip_port"), out port))
            {
                SendSysMessage(Properties.Resources.UniPassIncorrectParams);
                return;
            }

            Serial = serial;
            // The local copy is what the lambda captures, so this loop keeps its own token even
            // after a later restart replaces _pollCts.
            var cts = _pollCts = new CancellationTokenSource();

            // The continuation runs whether the previous loop ended by cancellation or by a fault.
            // Unwrap makes _pollTask stand for the new pollProc itself, so Release waits for the
            // real loop and not just for its start.
            _pollTask = _pollTask.ContinueWith(_ => pollProc(ip, port, serial, cts.Token)).Unwrap();
        }

        protected override void onInit(Msg message)
        {
            // The base setup runs first. The dynamic-event subscriptions are made before the
            // connection starts, so changes made during the first connect are queued too.
            base.onInit(message);

            SprParser.Get().OnUserDynamic += onUserDynamic;
            SprParser.Get().OnTimeZoneDynamic += onTimeZoneDynamic;
            SprParser.Get().OnLevelDynamic += onLevelDynamic;

            restartConnection(null);

            // Registers with the Root node's list of identification controllers. Release and
            // onDelete undo this.
            GetParent<Root>().AddIdentController(this);
        }

        public override void Release()
        {
            // Shutdown order: unregister, cancel, wait for the loop to finish, which includes its
            // finally disconnect, then dispose the device and the manager. Waiting on WhenAny does
            // not rethrow if the loop faulted or was cancelled.
            GetParent<Root>().RemoveIdentController(this);

            _pollCts.Cancel();
            Task.WhenAny(_pollTask).Wait();

            _abstractDevice.Dispose();
            _deviceManager.Dispose();
        }

        protected override void onDelete()
        {
            // Removes the controller from Root's list, then runs the full Release shutdown, which
            // also cancels the loop and disposes the device.
            GetParent<Root>().RemoveIdentController(this);
            Release();
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);

            // Only a change to ip, ip_port or serial triggers a reconnect. Parameters such as
            // direction or real_pass are read from DrarerexParams on each event, so they apply
            // without one.
            if (!Utils.IsAllParamEqual(oldParams, DrarerexParams, "ip", "ip_port", "serial"))
            {
                _abstractDevice.Address = DrarerexParams.GetParam("ip");
                // A port that does not parse is set as 0. restartConnection then parses the
                // parameters again and refuses to start a loop.
                _abstractDevice.Port = ushort.TryParse(DrarerexParams.GetParam("ip_port"), out ushort port) ? port : (ushort)0;
                restartConnection(null);
            }
        }

        private void updateState(bool isLink)
        {
            List<string> cs = new List<string>();
            // CRACKED outlives link changes. With CRACKED set, a lost link gives the states
            // CRACKED,LINK_LOST and a good link gives just CRACKED. Without it, the single state
            // is LINK_OK or LINK_LOST.
            if (_currentStates.Contains("CRACKED"))
            {
                cs.Add("CRACKED");
                if (!isLink)
                    cs.Add("LINK_LOST");
            }
            else
                cs.Add(isLink 
                    ? "LINK_OK"
                    : "LINK_LOST");

            _currentStates = cs;
            Trace.WriteLine(string.Format("bsveins states: serial = {0}  states = {1}", Serial, string.Join(",", cs)));

            SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, cs.Distinct().ToArray()));

            // For the two UniPass_Pro types, every PalmJet child node gets only the link state,
            // never CRACKED.
            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2)
            {
                List<PalmJet> palmJets = FindAllChildren<PalmJet>();
                foreach (PalmJet pj in palmJets)
                {
                    List<string> cspal = new List<string>();
                    cspal.Add(isLink
                        ? "LINK_OK"
                        : "LINK_LOST");
                    SendMessage(CoreMessageHelper.GetSetStateMessage(pj.CoreType, pj.CoreId, cspal.Distinct().ToArray()));
                }
            }
        }

        private void link(bool isLink, string param0 = "", bool saveCfgQueue = false)
        {
            // Acts only on the first report after a pollProc start, or on a real change. For
            // example, a device that stays unreachable calls link(false) every second, but only
            // the first call sends LINK_LOST.
            if (_link == null || _link.Value != isLink)
            {
                sendMessage(isLink ? "LINK_OK" : "LINK_LOST", param0);

                updateState(isLink);

                if (!isLink)
                {
                    // A lost link ends any pending capture, and the session is told about it.
                    _isCaptureBiometricInProgress = false;
                    if (_extSession != null && _extSession.IsValid)
                        sendExtentionMessage(_extSession, "SESSION_MESSAGE", "info", Properties.Resources.PalmCaptureErrorDisconnected);

                    // The queue is kept when saveCfgQueue is true. This is the case for failed
                    // connects and for the restarts after an init or a config write, so the rest
                    // of a writeSpr batch survives the reconnect.
                    if (!saveCfgQueue)
                        _reactQueueSDK = new ConcurrentQueue<DeviceReactSDK>();
                }

                // _link is updated last, so updateState and the messages above still see the
                // earlier value.
                _link = isLink;
            }
        }

        private bool initCommunication()
        {
            string fw = string.Empty;
            uint userCount = 0;
            uint palmCount = 0;

            // The check fails only when both reads fail. If GetUserCount succeeds, the && skips
            // GetFirmware, and fw stays empty until the check below. If only the firmware read
            // works, userCount stays 0.
            if (!_abstractDevice.GetUserCount(out userCount, out palmCount) && !_abstractDevice.GetFirmware(out fw))
            {
                Trace.WriteLine(string.Format("bsveins initCommunication: data read error - {0}", _abstractDevice.LastError));
                return false;
            }

            // Runs when the firmware was not read above, or was read as empty.
            if (fw == "")
                _abstractDevice.GetFirmware(out fw);

            // Reports the link as up with the firmware and user count, and sets the device clock
            // on every successful connect.
            link(true, string.Format(Properties.Resources.UniPassDataQueryResultFmt, fw, userCount));

            syncTime();

            return true;
        }

        // ReSharper disable once InconsistentlySynchronizedField.Local
        private async Task pollProc(IPAddress ip, ushort port, uint serial, CancellationToken token)
        {
            // Resetting _link makes the first result of this loop always reported. The outer loop
            // runs connect, initCommunication, an optional child search, and then the inner duty
            // loop. Only cancellation leaves it. Any other exception is traced and the outer loop
            // starts again at once.
            _link = null;
            _abstractDevice.Address = ip.ToString();
            _abstractDevice.Port = port;
            _abstractDevice.Serial = serial;

            while (true)
            {
                try
                {
                    token.ThrowIfCancellationRequested();

                    if (_abstractDevice.IsChildDevice)
                    {
                        // A child device is connected with an empty address and port, and the
                        // result is not checked. The code goes on to initCommunication, which
                        // decides whether the link is usable.
                        _abstractDevice.Connect("", 0, 10);
                    }
                    else
                    {
                        if (!_abstractDevice.Connect(ip.ToString(), port, 20))
                        {
                            // A failed connect reports the device's IsConnected state as the link,
                            // keeps the queue, and retries after 1 s. The delay takes the token,
                            // so cancellation ends the wait at once.
                            link(_abstractDevice.IsConnected, "", true);
                            await Task.Delay(1000, token);
                            continue;
                        }
                    }

                    Trace.WriteLine(string.Format("bsveins: Connection to device (ip: {0}) is established!", ip.ToString()));

                    if (!initCommunication())
                    {
                        // The connection is closed before the 1 s pause, so the next pass starts a
                        // fresh connect.
                        _abstractDevice.Disconnect();
                        await Task.Delay(1000, token);
                        continue;
                    }

                    if (_abstractDevice.HasFeature(Features.SearchChildren))
                    {
                        // Devices that support child search look for their readers right after
                        // each connect. updateState then republishes the link state to any PalmJet
                        // nodes that were found.
                        searchReaders();
                        updateState(true);
                    }

                    while (true)
                    {
                        token.ThrowIfCancellationRequested();

                        // ReSharper disable once InconsistentlySynchronizedField
                        if (stopPollFlag)
                        {
                            await Task.Delay(1000, token);
                            continue;
                        }

                        // needRestart starts as true, so Failed and Canceled, which have no case
                        // below, end the inner loop without a link() call. Ok waits 500 ms before
                        // the next pass, and Duty, meaning the queue was empty, waits 500 + 500 =
                        // 1000 ms.
                        bool needRestart = true;
                        switch (dutyPollSDK())
                        {
                            case PollResults.Ok:
                                needRestart = false;
                                break;
                            case PollResults.NeedRestartByInit:
                                // After a successful init or system config write, the link is
                                // reported lost with a reason and the queue is kept.
                                link(false, Properties.Resources.UniPassLinkForcedDisconnectAfterInit, true);
                                break;
                            case PollResults.NeedRestartByCfg:
                                link(false, Properties.Resources.UniPassLinkForcedDisconnectAfterConfigWrite, true);
                                break;
                            case PollResults.NeedRestartByNetCfg:
                                // After a network config write the queue is dropped, since
                                // saveCfgQueue is not passed.
                                link(false, Properties.Resources.UniPassLinkForcedDisconnectAfterNetConfigWrite);
                                break;
                            case PollResults.Duty:
                                await Task.Delay(500, token);
                                needRestart = false;
                                break;
                        }
                        await Task.Delay(500, token);

                        if (needRestart)
                            break;
                    }

                    // After leaving the inner loop the task waits 3 s. The continue passes through
                    // the finally below, which disconnects before the next connect.
                    await Task.Delay(3000, token);
                    continue;
                }
                catch (OperationCanceledException)
                {
                    Trace.WriteLine(string.Format("bsveins transport: Cancelled"));
                    // Cancellation is the only way out of pollProc. The finally still runs, so
                    // Release finds the device disconnected.
                    break;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(string.Format("bsveins transport: unexpected: {0}", e.ToString()));
                    // Other exceptions restart the outer loop with no delay. The finally
                    // disconnects first.
                    continue;
                }
                finally
                {
                    Trace.WriteLine(string.Format("bsveins transport: Finally"));
                    // finally runs on every exit from the try, including each continue, so every
                    // retry begins from a closed connection.
                    if (_abstractDevice.IsConnected)
                    { 
                        _abstractDevice.Disconnect();
                    }
                }
            }
        }

        /// <summary>
        /// dutyPollSDK returns Failed, Duty, Ok or a NeedRestart value. The poll loop restarts the
        /// connection for every value except Ok and Duty.
        /// </summary>
        private enum PollResults : int
        {
            Failed = 0,
            Canceled,
            NeedRestartByInit,
            NeedRestartByCfg,
            NeedRestartByNetCfg,
            Duty,
            Ok
        }

        private PollResults dutyPollSDK()
        {
            // These types get new events through GetLogs. If that read fails, the pass ends with
            // Failed before the queue is touched, so pending commands wait until after the
            // reconnect.
            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass2 || _abstractDevice.Type ==DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro ||
                _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2 ||
                _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar ||
                _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar_7 ||
                _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_5M ||
                _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_KeyPass)
            {
                if (!checkLogsSDK())
                    return PollResults.Failed;
            }

            // checkLogsCacheSDK returns true at once for the types it skips. For the others it
            // updates relay states and may also process events.
            if (!checkLogsCacheSDK())
                return PollResults.Failed;

            // The queue instance is read at this moment. A queue swapped in later by
            // restartConnection or link() is used on the next pass.
            return processReactQueueSDK(_reactQueueSDK);
        }

        private void handleAlarm()
        {
            // Acts only if CRACKED was in the state list. If removing it leaves the list empty,
            // the link state is added back, with a null _link counting as lost. For example,
            // [CRACKED] becomes [LINK_OK] while linked, and [CRACKED, LINK_LOST] becomes
            // [LINK_LOST].
            if (_currentStates.Remove("CRACKED"))
            {
                if (_currentStates.Count == 0)
                    _currentStates.Add(_link != null && _link.Value
                        ? "LINK_OK"
                        : "LINK_LOST");

                SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.ToArray()));

                SendSysMessage(Properties.Resources.UnipassAlarmHandled);
            }
        }

        protected override void onMessage(Msg message)
        {
            // HANDLE_ALARM and GET_INFO are handled even when offline. A queued GET_INFO waits for
            // the next connect unless a restart drops the queue first.
            if (message.Action == "HANDLE_ALARM")
            {
                handleAlarm();
                return;
            }

            if (message.Action == "GET_INFO")
            {
                AddReact(new DeviceReactSDK(this, DeviceCommands.GET_DB_INFO));
                return;
            }

            // Every other action needs _link to be true. A null _link, meaning still connecting,
            // also rejects the action.
            if (_link == null || !_link.Value)
            {
                SendSysMessage(Properties.Resources.ActionRejectedControllerIsNotOnline);
                return;
            }

            Trace.WriteLine(string.Format("bsveins action: serial = {0}, action = {1}", Serial, message.Action));

            // Most actions only queue a command, and feature checks silently ignore actions the
            // device type does not support. The device work happens on the poll task.
            switch (message.Action)
            {
                case "CTRL_INIT":
                    if (_abstractDevice.HasFeature(Features.Init))
                        AddReact(new DeviceReactSDK(this, DeviceCommands.INITIALIZE));
                    break;
                case "SYNC_TIME":
                    if (_abstractDevice.HasFeature(Features.SetTime))
                        AddReact(new DeviceReactSDK(this, DeviceCommands.SYNC_TIME));
                    break;
                case "WRITE_CONFIG":
                    if (_abstractDevice.HasFeature(Features.SetSysParams))
                        AddReact(new DeviceReactSDK(this, DeviceCommands.SET_SYSTEM_CONFIG));
                    break;
                case "READ_CONFIG":
                    if (_abstractDevice.HasFeature(Features.GetSysParams))
                    {
                        // A config read is followed by a user-count read, so the node gets both in
                        // two later poll passes.
                        AddReact(new DeviceReactSDK(this, DeviceCommands.GET_SYSTEM_CONFIG));
                        AddReact(new DeviceReactSDK(this, DeviceCommands.GET_DB_INFO));
                    }
                    break;
                case "WRITE_NET_CONFIG":
                    // The 5M type may write its network config even without the SetIdentMode
                    // feature.
                    if (_abstractDevice.HasFeature(Features.SetIdentMode) || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_5M)
                        AddReact(new DeviceReactSDK(this, DeviceCommands.SET_IP_CONFIG));
                    break;
                case "READ_NET_CONFIG":
                    AddReact(new DeviceReactSDK(this, DeviceCommands.GET_IP_CONFIG));
                    break;
                case "RELAY_ON":
                    AddReact(new DeviceReactSDK(this, DeviceCommands.RELAY_ON));
                    break;
                case "RELAY_OFF":
                    AddReact(new DeviceReactSDK(this, DeviceCommands.RELAY_OFF));
                    break;
                case "WRITE_SPR":
                    if (_abstractDevice.HasFeature(Features.User))
                    {
                        // writeSpr builds the whole command batch on this thread, so the time
                        // traced covers template extraction, not the device writes. The face SDK
                        // is released if it is initialised at this point. GC.Collect runs whether
                        // or not the feature is present.
                        Stopwatch sw = new Stopwatch();
                        sw.Start();
                        writeSpr();
                        long elapsed = sw.ElapsedMilliseconds;
                        Trace.WriteLine($"bsveins: writeSPR time: {elapsed} ms");
                        if (Utils.FaceSdkIsInited())
                            Utils.UninitFaceMathSDK();
                    }
                    GC.Collect();
                    break;
                case "BEGIN_READ_CARD":
                    // Card reading is started only by a message whose source is this controller's
                    // own node.
                    if (_abstractDevice.HasFeature(Features.ScanCard) && message.SourceId == CoreId && message.SourceType == CoreType)
                        AddReact(new DeviceReactSDK(this, DeviceCommands.SCAN_CARD));
                    break;
                case "SEARCH_RDR":
                    // The search calls the device, so it runs on the poll loop like the other commands.
                    AddReact(new DeviceReactSDK(this, DeviceCommands.SEARCH_READERS));
                    break;
                case "SET_IO":
                    AddReact(new DeviceReactSDK(this, DeviceCommands.SET_IO));
                    break;
                // GET_IO is accepted and does nothing.
                case "GET_IO":
                    break;
            }
        }

        private PollResults processReactQueueSDK(ConcurrentQueue<DeviceReactSDK> reactQueueSDK)
        {
            // Each recognised command returns after it runs, so one pass runs at most one device
            // command. A dequeued command with no matching case is dropped, and the loop goes on
            // for up to 100 dequeues. For example, a 500-user writeSpr batch takes at least 500
            // passes of 500 ms or more each.
            for (int i = 0; i < 100; ++i)
            {
                DeviceReactSDK react;
                if (!reactQueueSDK.TryDequeue(out react))
                    return PollResults.Duty;

                switch (react.Command)
                {
                    case DeviceCommands.INITIALIZE:
                        // A command whose initiator is this controller targets the controller's
                        // own device. Any other initiator targets the child device whose Serial
                        // equals that node's "serial" parameter.
                        if (react.Initiator == this)
                        {
                            if (!initDevice())
                                return PollResults.Ok;
                        }
                        else
                        {
                            if (!initDevice(react.Initiator))
                                return PollResults.Ok;
                        }
                        // A failed init returns Ok and keeps the session going. A successful init
                        // forces a reconnect with the queue kept, so the users queued after
                        // INITIALIZE are written after the 3 s pause and the reconnect.
                        return PollResults.NeedRestartByInit;
                    case DeviceCommands.SYNC_TIME:
                        syncTime();
                        return PollResults.Ok;
                    case DeviceCommands.SET_SYSTEM_CONFIG:
                        // The same rule as init: only a successful write leads to a restart, and
                        // that restart keeps the queue.
                        if (!writeSystemConfiguration())
                            return PollResults.Ok;
                        return PollResults.NeedRestartByCfg;
                    case DeviceCommands.GET_SYSTEM_CONFIG:
                        readSystemConfiguration();
                        return PollResults.Ok;
                    case DeviceCommands.SET_IP_CONFIG:
                        // A successful network write leads to a restart that drops the queue.
                        if (!writeNetworkConfig())
                            return PollResults.Ok;
                        return PollResults.NeedRestartByNetCfg;
                    case DeviceCommands.GET_IP_CONFIG:
                        readIdentServerConfig();
                        return PollResults.Ok;
                    case DeviceCommands.ADD_USER:
                        if (react.Initiator == this)
                            addUserSDK(react.UserData, react.UserTemplates, react.Echo);
                        else
                            addUserSDK(react.UserData, react.UserTemplates, react.Echo, react.Initiator);
                        return PollResults.Ok;
                    case DeviceCommands.REMOVE_USER:
                        if (react.Initiator == this)
                            removeUserSDK(react.UserData);
                        else
                            removeUserSDK(react.UserData, react.Initiator);
                        return PollResults.Ok;
                    case DeviceCommands.GET_DB_INFO:
                        if (react.Initiator == this)
                            getDBInfo();
                        else
                            getDBInfo(react.Initiator);
                        return PollResults.Ok;
                    case DeviceCommands.ADD_TZ_INTERVAL:
                        if (react.Initiator == this)
                            addScheduleSDK(react.ScheduleData, react.Echo);
                        else
                            addScheduleSDK(react.ScheduleData, react.Echo, react.Initiator);
                        return PollResults.Ok;
                    case DeviceCommands.MODIFY_TZ:
                        // MODIFY_TZ removes the old schedule. onTimeZoneDynamic queues the
                        // replacement as a separate ADD_TZ_INTERVAL right after it.
                        removeScheduleSDK(react.ScheduleData);
                        return PollResults.Ok;
                    case DeviceCommands.PALM_REGISTRATION:
                        onPalmRegistration();
                        return PollResults.Ok;
                    case DeviceCommands.FINGER_REGISTRATION:
                        onFingerRegistration();
                        return PollResults.Ok;
                    case DeviceCommands.FACE_REGISTRATION:
                        onFaceRegistration();
                        return PollResults.Ok;
                    case DeviceCommands.RELAY_ON:
                        // The controller's own relay is used when it has the feature. Otherwise
                        // the first child with the feature is used, and its result is not checked.
                        // With neither, nothing happens and Ok is returned.
                        if (_abstractDevice.HasFeature(Features.Relay))
                        { 
                            if (!_abstractDevice.OpenRelay())
                            {
                                Trace.WriteLine(string.Format("bsveins: Relay opening failed with error: {0} - {1}", _abstractDevice.LastError, Enum.GetName(typeof(BSSDKErrors), _abstractDevice.LastError)));
                            }
                            else
                            { 
                                SendSysMessage(Properties.Resources.CommandOpenRelaySent);
                            }
                        }
                        else if (_abstractDevice.Children.Count > 0)
                        {
                            var relayChild = _abstractDevice.Children.FirstOrDefault(child => child.HasFeature(Features.Relay)); 
                            relayChild?.OpenRelay();
                        }
                        return PollResults.Ok;
                    case DeviceCommands.RELAY_OFF:
                        if (_abstractDevice.HasFeature(Features.Relay))
                        { 
                            if (!_abstractDevice.CloseRelay())
                            {
                                Trace.WriteLine(string.Format("bsveins: Relay closing failed with error: {0} - {1}", _abstractDevice.LastError, Enum.GetName(typeof(BSSDKErrors), _abstractDevice.LastError)));
                            }
                            else
                            { 
                                SendSysMessage(Properties.Resources.CommandCloseRelaySent);
                            }
                        }
                        else if (_abstractDevice.Children.Count > 0)
                        {
                            var relayChild = _abstractDevice.Children.FirstOrDefault(child => child.HasFeature(Features.Relay)); 
                            relayChild?.CloseRelay();
                        }
                        return PollResults.Ok;
                    case DeviceCommands.SCAN_CARD:
                        onCardRegistration();
                        return PollResults.Ok;
                    case DeviceCommands.SET_IO:
                        writeIoConfig();
                        return PollResults.Ok;
                    case DeviceCommands.SEARCH_READERS:
                        // searchReaders returns to this loop at its first await, so children still
                        // being created are handled after this pass returns.
                        searchReaders();
                        return PollResults.Ok;
                }
            }
            return PollResults.Duty;
        }

        private void processEvent(DSDK_LOG_RECORD eventMsg)
        {
            // Copies the record fields used below. The event code is traced as four hex digits,
            // for example 0x0042 as 0042.
            uint serial = eventMsg.serial;
            uint userId = eventMsg.user;
            ushort eventId = eventMsg.event_code;
            DateTime time = eventMsg.date;
            double temp = eventMsg.temperature;
            ulong card = eventMsg.card;

            Trace.WriteLine(string.Format("bsveins event: {0}  serial = {1}  eventId = {2:X4}  userId = {3} card = {4}",
                time, serial, eventId, userId, card));

            Msg sendMessage;
            // A non-zero serial other than the controller's routes the event to the matching child
            // reader node for the ProxE, UniPass_Pro and KeyPass types. If no child matches, or
            // the type has no children of that kind, the event goes to the controller's own node.
            if (serial != Serial && serial != 0)
            {
                BsTreeBase child = null;

                if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_ProxE)
                    child = FindFirstChild<ProxEReader>(rdr => rdr.Serial == serial);
                else if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2)
                    child = FindFirstChild<PalmJet>(rdr => rdr.Serial == serial);
                else if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_KeyPass)
                    child = FindFirstChild<OsdpReader>(rdr => rdr.Serial == serial);

                if (child != null)
                    sendMessage = new Msg(child.CoreType, child.CoreId, string.Empty);
                else
                    sendMessage = new Msg(CoreType, CoreId, string.Empty);
            }
            else
            {
                sendMessage = new Msg(CoreType, CoreId, string.Empty);
            }

            // The event is stamped with the device's log time, not the time it was received.
            sendMessage.SetParam("date", time.ToString("dd-MM-yy"));
            sendMessage.SetParam("time", time.ToString("HH:mm:ss"));

            StringBuilder param0 = new StringBuilder();

            // Each event code maps to ACCESS_IN, ACCESS_OUT1, or a raw "EVENT" action plus four
            // hex digits. For example, code 0x1A gives "EVENT001A". param0 collects the access
            // method and any notes.
            switch (eventId)
            {
                case (UInt16)LOGEVENTS_PVBASE.LOGEVENT_KNOCK_KNOCK1_CARD: // Вход по карте
                    param0.Append(Properties.Resources.UniPassByCard);
                    sendMessage.Action = "ACCESS_IN";
                    break;
                case (UInt16)LOGEVENTS_UVSP.LOGEVENT_CARD_VALID: //Карта VALID
                    // On a Quasar with real_pass set to 1, a valid card becomes a raw event and
                    // not an access.
                    if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar && DrarerexParams.GetParamAsInt32("real_pass") == 1)
                        sendMessage.Action = string.Format("EVENT{0:X4}", eventId);
                    else
                    { 
                        param0.Append(Properties.Resources.UniPassByCard);
                        sendMessage.Action = "ACCESS_IN";
                    }
                    break;
                case (UInt16)LOGEVENTS_PVBASE.LOGEVENT_REJECT_CALL_CARD1: // Выход по карте
                    param0.Append(Properties.Resources.UniPassByCard);
                    sendMessage.Action = "ACCESS_OUT1";
                    break;
                case (UInt16)LOGEVENTS_AQUILON.LOGEVENT_AQUILON_CARD1_OPEN: // карта 1 разреш 
                    sendMessage.Action = "ACCESS_IN";
                    break;
                case (UInt16)LOGEVENTS_PVF32.LOGEVENT_OPEN_BY_VEIN: //Вход по венам
                    param0.Append(Properties.Resources.UniPassByPalm);
                    sendMessage.Action = "ACCESS_IN";
                    break;
                case (UInt16)LOGEVENTS_AQUILON.LOGEVENT_AQUILON_CARD2_OPEN: // карта 2 разреш
                    sendMessage.Action = "ACCESS_OUT1";
                    break;
                case (UInt16)LOGEVENT_BS3.LOGEVENT_BS3_OPEN_BY_FINGERPRINT: //Вход по отпечатку пальца
                    // A fingerprint open counts as ACCESS_IN only on the 4 and ProxE types. Other
                    // types send the raw event.
                    if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_4 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_ProxE)
                    {
                        param0.Append(Properties.Resources.UniPassByFingerprint);
                        sendMessage.Action = "ACCESS_IN";
                    }
                    else
                        sendMessage.Action = string.Format("EVENT{0:X4}", eventId);
                    break;
                case (UInt16)LOGEVENTS_PVBASE.LOGEVENT_PIN_CODE_APPROVE: //Клавіатура вхід АК
                    param0.Append(Properties.Resources.UniPassByPinCode);
                    sendMessage.Action = "ACCESS_IN";
                    break;
                case (UInt16)LOGEVENTS_PVBASE.LOGEVENT_PIN_CODE_REJECT: //Клавіатура врхід НЕ АК
                    param0.Append(Properties.Resources.UniPassByPinCode);
                    sendMessage.Action = "ACCESS_OUT1";
                    break;
                case (UInt16)LOGEVENTS_COMTR.LOGEVENT_CONTROLLER_TEMPERATURE: //Температура контроллера
                    sendMessage.Action = string.Format("EVENT{0:X4}", eventId);
                    // The text of the child device whose Serial matches the record is placed in
                    // param0.
                    param0.Append(_abstractDevice.Children.Find(reader => reader.Serial == serial).ToString());
                    break;
                case (UInt16)LOGEVENTS_PVF32.LOGEVENT_OPEN_BY_FACE: //вход по лицу
                    // Outside the Quasar real_pass case, direction 1 gives ACCESS_IN and direction
                    // 2 gives ACCESS_OUT1. Any other direction leaves the empty action the message
                    // was built with.
                    if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar && DrarerexParams.GetParamAsInt32("real_pass") == 1)
                        sendMessage.Action = string.Format("EVENT{0:X4}", eventId);
                    else {  
                        param0.Append(Properties.Resources.UniPassByFace);
                        if (DrarerexParams.GetParamAsInt32("direction") == 1)
                            sendMessage.Action = "ACCESS_IN";
                        else if (DrarerexParams.GetParamAsInt32("direction") == 2)
                            sendMessage.Action = "ACCESS_OUT1";
                    }
                    break;
                case (UInt16)LOGEVENT_OPEN.LOGEVENT_REBOOT: //контроллер включен
                    // A reboot record with user 0 is dropped, and no message is sent.
                    if (userId == 0)
                        return;
                    sendMessage.Action = string.Format("EVENT{0:X4}", eventId);
                    break;
                case (UInt16)LOGEVENTS_COMTR.LOGEVENT_PASS_TIME_MOVE:
                    sendMessage.Action = string.Format("EVENT{0:X4}", eventId);

                    // When the record has a card value, the card block further down fills in the
                    // card fields.
                    if (card != 0)
                        break;

                    // Otherwise the user field holds the card. Below 0xFFFFFF it splits into a
                    // 16-bit facility and number: 0x123456 gives facility 0x12 = 18 and number
                    // 0x3456 = 13398. Larger values are sent whole with facility 0.
                    if (userId < 0xFFFFFF)
                    {
                        uint facility_code = userId >> 16;
                        uint card_number = userId & 0xFFFF;

                        sendMessage.SetParam<uint>("facility_code", facility_code);
                        sendMessage.SetParam<uint>("card", card_number);

                        User user1 = User.GetUserByCard(facility_code.ToString(), card_number.ToString());
                        if (user1 != null)
                            sendMessage.SetParam("param1", user1.Id);
                    }
                    else
                    {
                        uint facility_code = 0;
                        uint card_number = userId;

                        sendMessage.SetParam<uint>("facility_code", facility_code);
                        sendMessage.SetParam<uint>("card", card_number);

                        User user1 = User.GetUserByCard(facility_code.ToString(), card_number.ToString());
                        if (user1 != null)
                            sendMessage.SetParam("param1", user1.Id);
                    }

                    break;
                default:
                    sendMessage.Action = string.Format("EVENT{0:X4}", eventId);
                    break;
            }
            

            // Looks up the user unless userId is 0 or the code is one of the four listed events. A
            // param1 set here can be overwritten by the card lookup below.
            if (userId != 0 && eventId != (UInt16)LOGEVENTS_PVF32.LOGEVENT_NOONETOUCHME && eventId != (UInt16)LOGEVENTS_100PASS.LOGEVENT_GROUP_ACCESS_EXIT && eventId != (UInt16)LOGEVENTS_100PASS.LOGEVENT_REPEAT_PASS_EXIT_EVENT && eventId != (UInt16)LOGEVENTS_100PASS.LOGEVENT_ANTIDUBLE_MODE_EXIT_EVENT)
            {
                User user = null;
                // On the 4 and ProxE types, userId is first read as a packed facility/number card
                // and only then as a user id. Other types look it up by id only.
                if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_4 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_ProxE)
                {
                    uint facility_code = userId >> 16;
                    uint card_number = userId & 0xFFFF;
                    user = User.GetUserByCard(facility_code.ToString(), card_number.ToString());

                    if (user == null)
                        SprParser.Get().IntellectUsers.TryGetValue(userId.ToString(), out user);

                    if (user != null)
                        sendMessage.SetParam("param1", user.Id);
                    else
                        param0.Append(string.Format(Properties.Resources.UniPassNoUserInCoreFmt, userId));
                }
                else if (SprParser.Get().IntellectUsers.TryGetValue(userId.ToString(), out user))
                {
                    sendMessage.SetParam("param1", user.Id);
                }
                else
                    param0.Append(string.Format(Properties.Resources.UniPassNoUserInCoreFmt, userId));
            }

            if (card != 0)
            {
                // The card is split the same way as above, but into ushorts. For example, 0x0A0001
                // gives facility 10 and card 1. A card at or above 0xFFFFFF is sent whole with
                // facility "0". A user found by card replaces any param1 set earlier.
                if (card < 0xFFFFFF)
                {
                    ushort facility_code = (ushort)(card >> 16);
                    ushort card_number = (ushort)(card & 0xFFFF);
                    
                    sendMessage.SetParam<ushort>("facility_code", facility_code);
                    sendMessage.SetParam<ushort>("card", card_number);
                    
                    User user = User.GetUserByCard(facility_code.ToString(), card_number.ToString());
                    if (user != null)
                        sendMessage.SetParam("param1", user.Id);
                    
                }
                else
                {
                    sendMessage.SetParam<int>("facility_code", 0);
                    sendMessage.SetParam<ulong>("card", card);
                    
                    User user = User.GetUserByCard("0", card.ToString());
                    if (user != null)
                        sendMessage.SetParam("param1", user.Id);
                }
            }

            // A temperature above 1 is treated as a reading. It is added to param0 and sent with
            // two decimals, for example 36.6 as "36.60".
            if (temp > 1)
            {
                param0.Append(string.Format(Properties.Resources.TemperatureFmt, temp));
                sendMessage.SetParam("temperature", temp.ToString("f2"));
            }

            // An intrusion event replaces all states with just CRACKED, dropping the link state,
            // and publishes that once. Further intrusions while cracked do not republish.
            // handleAlarm is the only place the state is cleared.
            if (eventId == (UInt16)LOGEVENT_CONSOLE.LOGEVENT_CONSOLE_UNAUTHORIZED_INTRUSION && !_currentStates.Contains("CRACKED"))
            {
                _currentStates.Clear();
                _currentStates.Add("CRACKED");
                SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.ToArray()));
            }

            // param0 is sent even when nothing was added to it.
            sendMessage.SetParam("param0", param0);

            SendMessage(sendMessage);
        }

        private void syncTime()
        {
            // A PVWTC2 in system_mode 1 refuses the time sync and sends a message instead.
            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_PVWTC2 && DrarerexParams.GetParamAsInt32("system_mode") == 1)
            {
                SendSysMessage(string.Format(Properties.Resources.ActionCanNotBePerformedFmt, Properties.Resources.UniPassTimeSync));
                return;
            }
            
            // Sends the host's local time. This runs on every connect through initCommunication
            // and on each SYNC_TIME command.
            if (!_abstractDevice.SetTime(DateTime.Now))
            {
                SendSysMessage(string.Format(Properties.Resources.ActionNotDoneErrFmt, Properties.Resources.UniPassTimeSync, _abstractDevice.LastError));
                return;
            }
            else
                SendSysMessage(string.Format(Properties.Resources.ActionDoneFmt, Properties.Resources.UniPassTimeSync));
        }

        private void getDBInfo(BsTreeBase initiator = null)
        {
            uint user_count = 0;
            uint palm_count = 0;
            Msg msg;

            // With an initiator, the child device whose Serial matches the node's "serial"
            // parameter is read, and the INFO reply goes to that node. A missing child or a failed
            // read is only traced.
            if (initiator != null)
            {
                uint rdrSerial = initiator.DrarerexParams.GetParamAs<uint>("serial", Convert.ToUInt32);
                AbstractDevice child = _abstractDevice.Children.Find(child1 => child1.Serial == rdrSerial);
                if (child == null || !child.GetUserCount(out user_count, out palm_count))
                {
                    Trace.WriteLine(string.Format("bsveins {0}: Reading users count completed with error code: {1} - {2}", rdrSerial, child?.LastError, child == null ? null : Enum.GetName(typeof(BSSDKErrors), child.LastError)));
                    return;
                }
                msg = new Msg(initiator.CoreType, initiator.CoreId, "INFO");
            }
            else
            {
                if (!_abstractDevice.GetUserCount(out user_count, out palm_count))
                {
                    Trace.WriteLine(string.Format("bsveins {0}: Reading users count completed with error code: {1} - {2}", Serial, _abstractDevice.LastError, Enum.GetName(typeof(BSSDKErrors), _abstractDevice.LastError)));
                    return;
                }
                // On the UniPass_Pro type with children, the counts read from the first child
                // replace the controller's own before the reply is built.
                if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro && _abstractDevice.Children.Count > 0)
                {
                    AbstractDevice first = _abstractDevice.Children.First();
                    if (first != null)
                        first.GetUserCount(out user_count, out palm_count);
                }
                msg = new Msg(CoreType, CoreId, "INFO");
            }
            // The uint counts are sent as int.
            msg.SetParamInt("users_count", (int)user_count);
            msg.SetParamInt("palms_count", (int)palm_count);
            SendMessage(msg);
        }

        private void readSystemConfiguration()
        {
            List<DSDK_SYS_PARAMETER> systemParameters = new List<DSDK_SYS_PARAMETER>();
            List<DSDK_IO_EVENT> ioEvents = new List<DSDK_IO_EVENT>();
            var paramList = new Dictionary<string, object>();

            // A failed parameter read aborts before anything is pushed to the node.
            if (!_abstractDevice.GetSystemParameters(ref systemParameters))
            {
                SendSysMessage(Properties.Resources.UniPassConfigReadError);
                return;
            }

            // The subclass turns the raw device parameters into node parameters. IO settings and,
            // for the 4, 5M and ProxE types, the network fields are added before UpdateObject.
            paramList = GetUpdateParamsDictionaryNative(systemParameters);

            if (_abstractDevice.HasFeature(Features.IOConfig) && _abstractDevice.GetIOConfig(ref ioEvents))
                setIoEvents(ioEvents, ref paramList);

            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_4 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_5M || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_ProxE)
            {
                string address, mask, gateway, dns;
                ushort port;

                if (_abstractDevice.GetNetworkConfigFull(out address, out port, out mask, out gateway, out dns))
                {
                    paramList.Add("new_ip", address);
                    paramList.Add("new_port", port);
                    paramList.Add("mask", mask);
                    paramList.Add("gateway", gateway);
                }
            }
            
            UpdateObject(paramList);
            SendSysMessage(Properties.Resources.UniPassConfigUpdatedSuccessfully);
        }

        /// <summary>
        /// Subclasses map the device's system parameter list to node parameter names and values for
        /// UpdateObject.
        /// </summary>
        internal abstract Dictionary<string, object> GetUpdateParamsDictionaryNative(List<DSDK_SYS_PARAMETER> sysParams);

        private bool writeSystemConfiguration()
        {
            List<DSDK_SYS_PARAMETER> systemParameters = new List<DSDK_SYS_PARAMETER>();

            // The current parameters are read first, so getCfgNative can build the new list from
            // the device's present values. If the read fails, nothing is written.
            if (!_abstractDevice.GetSystemParameters(ref systemParameters))
            {
                SendSysMessage(Properties.Resources.UniPassConfigWriteRejectedPreReadError);
                return false;
            }

            List<DSDK_SYS_PARAMETER> newParameters = getCfgNative(systemParameters);
            // A null list from the subclass aborts the write without a message from this method.
            if (newParameters == null)
                return false;

            // The IO config is written before the system parameters and is not undone if the
            // parameter write fails.
            writeIoConfig();

            if (!_abstractDevice.SetSystemParameters(newParameters))
            {
                SendSysMessage(string.Format(Properties.Resources.ActionNotDoneErrFmt, Properties.Resources.UniPassConfigWrite, _abstractDevice.LastError));
                return false;
            }

            // A true result makes processReactQueueSDK restart the connection.
            return true;
        }

        /// <summary>
        /// Subclasses build the parameter list to write from the current one, or return null to
        /// cancel the write.
        /// </summary>
        protected abstract List<DSDK_SYS_PARAMETER> getCfgNative(List<DSDK_SYS_PARAMETER> currentParams);

        private bool writeNetworkConfig()
        {
            SendSysMessage(string.Format(Properties.Resources.ActionInProgressFmt, Properties.Resources.UniPassNetConfigWrite));

            // system_mode 2 switches the device to server identification using ident_ip and
            // ident_port, and both must parse. Any other mode switches it to local identification,
            // and that call's result is not checked.
            if (DrarerexParams.GetParamAsInt32("system_mode") == 2)
            {
                IPAddress ip;
                ushort port;
                if (!IPAddress.TryParse(DrarerexParams.GetParam("ident_ip"), out ip)
                    || !ushort.TryParse(DrarerexParams.GetParam("ident_port"), out port))
                {
                    SendSysMessage(Properties.Resources.UniPassNetConfigWriteRejectedBadEntryData);
                    return false;
                }

                string address = ip.ToString();
                if (!_abstractDevice.SetServerIdentificationMode(address, port))
                {
                    SendSysMessage(string.Format(Properties.Resources.ActionNotDoneErrFmt, Properties.Resources.UniPassNetConfigWrite, _abstractDevice.LastError));
                    Trace.WriteLine(string.Format("bsveins {0}: writing identity server config failed with error {1}", Serial, _abstractDevice.LastError));
                    return false;
                }
            }
            else
            {
                Trace.WriteLine(string.Format("bsveins {0}: write identity server configuration: system mode is not \"Server identification\"", Serial));
                _abstractDevice.SetLocalIdentificationMode();
            }

            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_4 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_ProxE || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_5M)
            {
                IPAddress ip, mask, gateway;
                ushort port;
                // The parsed values only validate the input. The raw parameter strings are what is
                // sent, with dns passed as null.
                if (!IPAddress.TryParse(DrarerexParams.GetParam("new_ip"), out ip)
                    || !ushort.TryParse(DrarerexParams.GetParam("new_port"), out port)
                    || !IPAddress.TryParse(DrarerexParams.GetParam("mask"), out mask)
                    || !IPAddress.TryParse(DrarerexParams.GetParam("gateway"), out gateway))
                {
                    SendSysMessage(Properties.Resources.UniPassNetConfigWriteRejectedBadEntryData);
                    return false;
                }

                string address = DrarerexParams.GetParam("new_ip");
                string netMask = DrarerexParams.GetParam("mask");
                string gatewayAddress = DrarerexParams.GetParam("gateway");
                string dns = null;
                // A failed full network write is only traced. The node's ip and ip_port are still
                // updated to the new values.
                if (!_abstractDevice.SetNetworkConfigFull(address, port, netMask, gatewayAddress, dns))
                {
                    Trace.WriteLine(string.Format("bsveins {0}: writing network config failed with error {1}", Serial, _abstractDevice.LastError));
                }

                UpdateObject(new Dictionary<string, object>() {
                    { "ip", address }, { "ip_port", port }
                });
            }
            // Returning true leads processReactQueueSDK to restart the connection and drop the
            // queue.
            SendSysMessage(string.Format(Properties.Resources.ActionDoneFmt, Properties.Resources.UniPassNetConfigWrite));

            return true;
        }

        private void writeIoConfig()
        {
            // Does nothing on devices without the IOConfig feature. The event list comes from the
            // subclass.
            if (_abstractDevice.HasFeature(Features.IOConfig))
            {
                List<DSDK_IO_EVENT> ioEvents = getIoEventNative();

                if (_abstractDevice.SetIOConfig(ioEvents))
                    SendSysMessage(string.Format(Properties.Resources.ActionDoneFmt, Properties.Resources.WritingIoSettings));
                else
                    SendSysMessage(string.Format(Properties.Resources.ActionNotDoneErrFmt, Properties.Resources.WritingIoSettings, _abstractDevice.LastError));
            }
        }

        /// <summary>
        /// Subclasses build the IO event list to write from the node's parameters.
        /// </summary>
        protected abstract List<DSDK_IO_EVENT> getIoEventNative();

        /// <summary>
        /// Subclasses add the IO event settings read from the device to paramList.
        /// </summary>
        protected abstract void setIoEvents(List<DSDK_IO_EVENT> ioEventList, ref Dictionary<string, object> paramList);

        private bool initDevice(BsTreeBase initiator = null)
        {
            // Init is refused in the same PVWTC2 system_mode 1 case as time sync.
            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_PVWTC2 && DrarerexParams.GetParamAsInt32("system_mode") == 1)
            {
                SendSysMessage(string.Format(Properties.Resources.ActionCanNotBePerformedFmt, Properties.Resources.UnipassSPRMsgInitialization));
                return false;
            }

            if (initiator != null)
            {
                // A child init sends its result to the initiator node as a SYSTEM_MESSAGE with the
                // text in param0<...>.
                uint rdrSerial = initiator.DrarerexParams.GetParamAs<uint>("serial", Convert.ToUInt32);
                AbstractDevice child = _abstractDevice.Children.Find(child1 => child1.Serial == rdrSerial);
                string msg;
                if (child == null || !child.Init())
                {
                    msg = string.Format(Properties.Resources.ActionNotDoneErrFmt, Properties.Resources.UnipassSPRMsgInitialization, child?.LastError);
                    SendMessage(new Msg(initiator.CoreType, initiator.CoreId, "SYSTEM_MESSAGE", $"param0<{msg}>"));
                    return false;
                }
                msg = string.Format(Properties.Resources.ActionDoneFmt, Properties.Resources.UnipassSPRMsgInitialization);
                SendMessage(new Msg(initiator.CoreType, initiator.CoreId, "SYSTEM_MESSAGE", $"param0<{msg}>"));
                return true;
            }
            else if (!_abstractDevice.Init())
            {
                SendSysMessage(string.Format(Properties.Resources.ActionNotDoneErrFmt, Properties.Resources.UnipassSPRMsgInitialization, _abstractDevice.LastError));
                return false;
            }
            else
                SendSysMessage(string.Format(Properties.Resources.ActionDoneFmt, Properties.Resources.UnipassSPRMsgInitialization));
            // A true result from either path makes processReactQueueSDK force a reconnect.
            return true;
        }

        private bool checkLogsSDK()
        {
            // MaxLogCount is set on each call because checkLogsCacheSDK sets the same property. A
            // pass reads at most 100 records.
            _abstractDevice.MaxLogCount = 100;
            List<DSDK_LOG_RECORD> logs = new List<DSDK_LOG_RECORD>();
            if (_abstractDevice.GetLogs(ref logs))
            {
                // Records are turned into messages in the order the device returned them.
                foreach (DSDK_LOG_RECORD record in logs)
                {
                    processEvent(record);
                }
                return true;
            }
            else
            {
                Trace.WriteLine(string.Format("bsveins: getting logs from {0} is failed with error: {1}", _abstractDevice.ToString(), _abstractDevice.LastError));
                return false;
            }
        }

        private bool checkLogsCacheSDK()
        {
            // The types listed here take their events from checkLogsSDK and have no log cache to
            // read.
            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar_7 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_KeyPass)
                return true;
            _abstractDevice.MaxLogCount = 100;
            List<DSDK_LOG_RECORD> logs = new List<DSDK_LOG_RECORD>();
            DSDK_RELAY_STATE relays_state = new DSDK_RELAY_STATE();
            try
            {
                // A false result fails the pass and forces a reconnect. An exception is only
                // traced, and the code goes on with whatever logs and relays_state hold.
                if (!_abstractDevice.GetLogCache(ref logs, ref relays_state))
                    return false;
            }
            catch (Exception e)
            {
                Trace.WriteLine($"bsveins: getLogCache error:\n device: {_abstractDevice.Serial}\n exception: {e.ToString()}");
            }
            // Every numbered child node gets the relay states on each pass, even when no events
            // came.
            var ch = FindAllChildren<UniPassNumberedBase>((UniPassNumberedBase c) => c.Number != null);
            ch.ForEach((UniPassNumberedBase c) => {
                c.CheckStateSDK(relays_state);
            });

            // UniPass2 and 5M records are skipped here because those types already read events
            // through checkLogsSDK, so no event is reported twice.
            if (_abstractDevice.Type != DSDKTypes.DSDK_Type_Torlarel_UniPass2 && _abstractDevice.Type != DSDKTypes.DSDK_Type_Torlarel_5M)
            {
                foreach (DSDK_LOG_RECORD record in logs)
                {
                    processEvent(record);
                } 
            }
            return true;
        }

        private void readIdentServerConfig()
        {
            bool modeIsSet = false;
            string serverIp;
            ushort serverPort;
            var identParamList = new Dictionary<string, object>();

            // modeIsSet is read but not used. The ident fields are added only when the read
            // succeeds.
            if (_abstractDevice.GetIdentificationMode(out modeIsSet, out serverIp, out serverPort))
            {
                identParamList.Add("ident_ip", serverIp);
                identParamList.Add("ident_port", serverPort);
            }

            // The network fields are added for the 4, ProxE and 5M types. UpdateObject is called
            // even when the dictionary stays empty.
            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_4 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_ProxE || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_5M)
            {
                string address, mask, gateway, dns;
                ushort port;

                if (_abstractDevice.GetNetworkConfigFull(out address, out port, out mask, out gateway, out dns))
                {
                    identParamList.Add("new_ip", address);
                    identParamList.Add("new_port", port);
                    identParamList.Add("mask", mask);
                    identParamList.Add("gateway", gateway);
                }
            }

            UpdateObject(identParamList);
        }

        private void onCardRegistration()
        {
            ulong idCard;
            // A zero card counts as a failed read and leads to the error message below.
            if (_abstractDevice.ScanCard(out idCard) && idCard != 0)
            {
                Msg msg = new Msg(CoreType, CoreId, string.Empty);

                msg.SetParam("date", DateTime.Now.ToString("dd-MM-yy"));
                msg.SetParam("time", DateTime.Now.ToString("HH:mm:ss"));
                msg.Action = "BEGIN_READ_CARD";

                // The card is split at bit 16, and the facility is cast to uint. For example,
                // 0x0A0001 gives facility 10 and card 1.
                uint facility_code = (uint)(idCard >> 16);
                uint card_number = (uint)(idCard & 0xFFFF);

                msg.SetParam<uint>("facility_code", facility_code);
                msg.SetParam<uint>("card", card_number);

                User user = User.GetUserByCard(facility_code.ToString(), card_number.ToString());
                if (user != null)
                    msg.SetParam("param1", user.Id);

                SendMessage(msg);
                return;
            }
            SendSysMessage(string.Format(Properties.Resources.ActionNotDoneErrFmt, Properties.Resources.ScanCard, _abstractDevice.LastError));
        }

        private bool networkConfigIsChanged()
        {
            // Only the 4 and ProxE types compare their current address and port with new_ip and
            // new_port. Every other type reports no change.
            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_4 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_ProxE)
            {
                if (_abstractDevice.Address != DrarerexParams.GetParam("new_ip") || _abstractDevice.Port != DrarerexParams.GetParamAsInt32("new_port"))
                    return true;
                return false;
            }
            return false;
        }

        private async void searchReaders()
        {
            // The device searches for children first. Each child whose type fits the controller
            // type is then matched to a node, or a node is created for it.
            SendSysMessage(string.Format(Properties.Resources.ActionInProgressFmt, Properties.Resources.SearchReaders));
            _abstractDevice.SearchNewChildren();
            int newReadersCounter = 0;
            List<uint> children = new List<uint>();
            try
            {
                foreach (AbstractDevice child in _abstractDevice.Children)
                {
                    children.Add(child.Serial);
                    if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_ProxE)
                    {
                        ProxEReader proxeRdr = FindFirstChild<ProxEReader>(rdr => rdr.Serial == child.Serial);
                        // If no node exists, a create message goes to the core, the method waits 2
                        // s, and then looks again. A node found on either try is bound to the
                        // child device and counted. Existing nodes count too, so the total is of
                        // bound readers, not new ones.
                        if (proxeRdr == null)
                        {
                            createProxEReaders(child);
                            await Task.Delay(2000);
                            proxeRdr = FindFirstChild<ProxEReader>(rdr => rdr.Serial == child.Serial);
                        }
                        if (proxeRdr != null)
                        {
                            proxeRdr.InitAbstarctDevice(child);
                            newReadersCounter++;
                        }
                    }
                    else if ((_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2) && (child.Type == DSDKTypes.DSDK_Type_Torlarel_PJ || child.Type == DSDKTypes.DSDK_Type_Torlarel_PJ_2))
                    {
                        PalmJet palRdr = FindFirstChild<PalmJet>(rdr => rdr.Serial == child.Serial);
                        if (palRdr == null)
                        {
                            createUnipassProReader(child);
                            await Task.Delay(2000);
                            palRdr = FindFirstChild<PalmJet>(rdr => rdr.Serial == child.Serial);
                        }
                        if (palRdr != null)
                        {
                            palRdr.InitAbstarctDevice(child);
                            newReadersCounter++;
                        }
                    }
                    else if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_KeyPass && child.Type == DSDKTypes.DSDK_Type_Torlarel_OSDP)
                    {
                        OsdpReader osdpRdr = FindFirstChild<OsdpReader>(rdr => rdr.Serial == child.Serial);
                        if (osdpRdr == null)
                        {
                            createOsdpReader(child);
                            await Task.Delay(2000);
                            osdpRdr = FindFirstChild<OsdpReader>(rdr => rdr.Serial == child.Serial);
                        }
                        if (osdpRdr != null)
                        {
                            osdpRdr.InitAbstarctDevice(child);
                            newReadersCounter++;
                        }
                    }
                }
            }
            catch
            {
            }

            _subTerminalSerials = children;

            // For UniPass2 the reported number is simply the device's child count, since no nodes
            // are bound for it.
            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass2)
                newReadersCounter = _abstractDevice.Children.Count;

            SendSysMessage(string.Format(Properties.Resources.ReadersSearchResultFmt, newReadersCounter));
        }

        private void createProxEReaders(AbstractDevice child)
        {
            List<DSDK_SYS_PARAMETER> sysParams = new List<DSDK_SYS_PARAMETER>();
            // The parent's system parameters locate this reader's slot. The result of the read is
            // not checked, and an empty list leaves number -1 and all settings 0.
            _abstractDevice.GetSystemParameters(ref sysParams);
            string info = child.ToString();
            uint type = 0;
            string fwVersion;
            uint serial;
            int readerNumber = -1;
            int startParamId = 0;
            uint direction = 0, passSens = 0, cardLength = 0, closeMode = 0, triggerMode = 0;

            child.GetFirmware(out fwVersion);
            child.GetSerial(out serial);

            if (sysParams.Count > 0)
            {
                readerNumber = getReaderNumberBySerial(serial, sysParams);
                // The slot's parameter block starts at (readerNumber + 1) << 7. For example,
                // reader 0 has base 128, which gives type at id 139, direction 140, pass sensor
                // 141, card length 143, close mode 144 and trigger mode 145.
                if (readerNumber != -1)
                    startParamId = (readerNumber + 1) << 7;
            }

            if (startParamId != 0)
            {
                type = sysParams.Find(x => x.id == startParamId + 11).value;
                direction = sysParams.Find(x => x.id == startParamId + 12).value;
                passSens = sysParams.Find(x => x.id == startParamId + 13).value;
                cardLength = sysParams.Find(x => x.id == startParamId + 15).value;
                closeMode = sysParams.Find(x => x.id == startParamId + 16).value;
                triggerMode = sysParams.Find(x => x.id == startParamId + 17).value;
            }

            var paramList = new Dictionary<string, object>
            {
                { "reader_name", info },
                { "reader_firmware", fwVersion},
                { "serial", serial },
                { "direction", direction },
                { "pass_sensor", passSens },
                { "card_length", cardLength },
                { "close_mode", closeMode },
                { "trigger_mode", triggerMode },
                { "number", readerNumber },
                { "type", type }
            };
            // A type value of 2 creates a BSVEINS_PROXE_MINI node. Every other value creates a
            // BSVEINS_PROXE_READER node.
            SendMessage(CoreMessageHelper.GetCreateObjectMessage(type == 2 ? "BSVEINS_PROXE_MINI" : "BSVEINS_PROXE_READER", CoreId, paramList));
        }

        private void createUnipassProReader(AbstractDevice child)
        {
            string fwVersion;
            child.GetFirmware(out fwVersion);
            uint serial;
            child.GetSerial(out serial);

            var paramList = new Dictionary<string, object> {
                { "reader_firmware", fwVersion},
                { "serial", serial }
            };

            string childType = "BSVEINS_PALM_JET";
            // A PJ_2 child gets the BSVEINS_PALM_JET_2 node type. All other children get
            // BSVEINS_PALM_JET.
            if (child.Type == DSDKTypes.DSDK_Type_Torlarel_PJ_2)
                childType = "BSVEINS_PALM_JET_2";

            SendMessage(CoreMessageHelper.GetCreateObjectMessage(childType, CoreId, paramList));
        }

        private void createOsdpReader(AbstractDevice childDevice)
        {
            uint serial;
            childDevice.GetSerial(out serial);

            var paramList = new Dictionary<string, object> {
                { "serial", serial }
            };

            SendMessage(CoreMessageHelper.GetCreateObjectMessage("BSVEINS_OSDP", CoreId, paramList));
        }

        private int getReaderNumberBySerial(uint serial, List<DSDK_SYS_PARAMETER> sysParams)
        {
            int readerNumber = -1;
            // The slot is found from the first parameter whose value equals the serial. Its id >>
            // 7 minus 1 is the reader number. For example, id 130 gives 130 >> 7 = 1, which is
            // reader 0.
            uint? id = sysParams.Find(param => param.value == serial).id;
            if (id != null)
                readerNumber = (int)(id >> 7) - 1;
            return readerNumber;
        }

        private void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            // Runs only when the Root node's acs_dynamic is 1, and never on ProxE.
            if (GetParent<Root>().DrarerexParams.GetParamAsInt32("acs_dynamic") != 1 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_ProxE)
                return;

            // The old version of the user is removed before the new one is added. Both commands
            // are queued, so they run in that order on the poll task.
            if (e.ObjOld != null)
            {
                DSDK_USER_DATA userData = new DSDK_USER_DATA();
                if (tryGetUserData(e.ObjOld, out userData))
                    AddReact(new DeviceReactSDK(this, DeviceCommands.REMOVE_USER, userData));
            }

            if (e.ObjNew != null)
            {
                DSDK_USER_DATA userData = new DSDK_USER_DATA();
                if (tryGetUserData(e.ObjNew, out userData))
                {
                    List<DSDK_USER_TEMPLATE> templates = new List<DSDK_USER_TEMPLATE>();
                    // The template source depends on the device type: fingers for the 4 and 5M,
                    // faces for Quasar, palms plus faces for Quasar_7, and palms for all other
                    // types.
                    switch (_abstractDevice.Type)
                    {
                        case DSDKTypes.DSDK_Type_Torlarel_4:
                        case DSDKTypes.DSDK_Type_Torlarel_5M:
                            templates = getUserFingerSDK(e.ObjNew);
                            break;
                        case DSDKTypes.DSDK_Type_Torlarel_Quasar:
                            templates = getUserFaceSDK(e.ObjNew);
                            break;
                        case DSDKTypes.DSDK_Type_Torlarel_Quasar_7:
                            templates = getUserPalmSDK(e.ObjNew);
                            templates.AddRange(getUserFaceSDK(e.ObjNew));
                            break;
                        default:
                            templates = getUserPalmSDK(e.ObjNew);
                            break;
                    }

                    // A user whose Begin is still in the future, or whose Expired date has passed,
                    // is only removed and not written back.
                    bool notStarted = e.ObjNew.Begin != null && DateTime.Now < e.ObjNew.Begin;
                    bool expired = e.ObjNew.Expired != null && DateTime.Now > e.ObjNew.Expired;

                    if (!notStarted && !expired)
                        AddReact(new DeviceReactSDK(this, DeviceCommands.ADD_USER, userData, templates));
                }
            }
            if (Utils.FaceSdkIsInited())
                Utils.UninitFaceMathSDK();
            GC.Collect();
        }

        private void onTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            // Timezone changes also depend on Root's acs_dynamic, but unlike user changes they are
            // applied on ProxE too.
            if (GetParent<Root>().DrarerexParams.GetParamAsInt32("acs_dynamic") != 1)
                return;

            if (e.ObjOld != null)
            {
                DSDK_SCHEDULE_DATA scheduleData = timezoneToScheduleSDK(e.ObjOld);
                AddReact(new DeviceReactSDK(this, DeviceCommands.MODIFY_TZ, scheduleData));
            }

            if (e.ObjNew != null)
            {
                DSDK_SCHEDULE_DATA scheduleData = timezoneToScheduleSDK(e.ObjNew);
                AddReact(new DeviceReactSDK(this, DeviceCommands.ADD_TZ_INTERVAL, scheduleData));
            }
        }

        private void onLevelDynamic(object sender, DynamicArgs<Level> e)
        {
            if (GetParent<Root>().DrarerexParams.GetParamAsInt32("acs_dynamic") != 1 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_ProxE)
                return;

            // Acts only when both versions of the level exist and at least one of them lists this
            // controller as an access point.
            if (e.ObjOld != null && e.ObjNew != null)
            {
                if (e.ObjOld.AccessPoints.FirstOrDefault(ap => ap.Type == CoreType && ap.Id == CoreId) == null &&
                    e.ObjNew.AccessPoints.FirstOrDefault(ap => ap.Type == CoreType && ap.Id == CoreId) == null)
                    return;

                List<DeviceReactSDK> userAddList = new List<DeviceReactSDK>();
                foreach (User us in SprParser.Get().IntellectUsers.Values)
                {
                    // Users are matched by the new level's Number. Users with valid data get an
                    // ADD_USER command, and the others get REMOVE_USER when their id is numeric.
                    if (us.ActiveLevelIds.Contains(e.ObjNew.Number))
                    {
                        DSDK_USER_DATA userData = new DSDK_USER_DATA();
                        if (tryGetUserData(us, out userData))
                        {
                            List<DSDK_USER_TEMPLATE> templates = new List<DSDK_USER_TEMPLATE>();
                            switch (_abstractDevice.Type)
                            {
                                case DSDKTypes.DSDK_Type_Torlarel_4:
                                case DSDKTypes.DSDK_Type_Torlarel_5M:
                                    templates = getUserFingerSDK(us);
                                    break;
                                case DSDKTypes.DSDK_Type_Torlarel_Quasar:
                                    templates = getUserFaceSDK(us);
                                    break;
                                case DSDKTypes.DSDK_Type_Torlarel_Quasar_7:
                                    templates = getUserPalmSDK(us);
                                    templates.AddRange(getUserFaceSDK(us));
                                    break;
                                default:
                                    templates = getUserPalmSDK(us);
                                    break;
                            }

                            userAddList.Add(new DeviceReactSDK(this, DeviceCommands.ADD_USER, userData, templates));
                        }
                        else 
                        { 
                            if (e.ObjOld != null)
                            {
                                uint tempId;
                                if (uint.TryParse(us.Id, out tempId))
                                {
                                    userData.uid = tempId;
                                    userAddList.Add(new DeviceReactSDK(this, DeviceCommands.REMOVE_USER, userData));
                                }
                            }
                        }
                    }
                }
                // The commands are collected first and then queued together, so the level's
                // changes run back to back.
                if (userAddList.Count > 0)
                    userAddList.ForEach(pr => AddReact(pr));
            }
            if (Utils.FaceSdkIsInited())
                Utils.UninitFaceMathSDK();
            GC.Collect();
        }
        
        internal DSDK_SCHEDULE_DATA timezoneToScheduleSDK(Timezone tz) {
            DSDK_SCHEDULE_DATA result = new DSDK_SCHEDULE_DATA();
            result.days = new List<DSDK_SCHEDULE_DAY>();
            result.id = (uint)tz.Number;
            // Builds 7 days. Bit i of an interval's Day mask puts it on day i, in minutes of the
            // day. For example, Day 0b101 from 08:00 to 17:30 gives days 0 and 2 the interval
            // [480, 1050].
            for (int i = 0; i < 7; ++i)
            {
                DSDK_SCHEDULE_DAY day = new DSDK_SCHEDULE_DAY();
                day.intervals = new List<DSDK_SCHEDULE_INTERVAL>();
                foreach(Timezone.Interval tzInt in tz.Intervals) {
                    DSDK_SCHEDULE_INTERVAL interval = new DSDK_SCHEDULE_INTERVAL();
                    if ((tzInt.Day & (1 << i)) != 0)
                    {
                        interval.start_minute = (uint)tzInt.BeginTime.TimeOfDay.TotalMinutes;
                        interval.end_minute = (uint)tzInt.EndTime.TimeOfDay.TotalMinutes;
                        day.intervals.Add(interval);
                    }
                }
                result.days.Add(day);
            }
            return result;
        }

        internal bool tryGetUserData(User user, out DSDK_USER_DATA userData, string coreId = null, string coreType = null)
        {
            coreId = coreId ?? CoreId;
            coreType = coreType ?? CoreType;
            userData = new DSDK_USER_DATA();
            userData.cards = new List<ulong>();
            // The user id must parse as uint. It becomes the device uid.
            if (user == null || !UInt32.TryParse(user.Id, out userData.uid))
            {
                Trace.WriteLine("bsveins spr: user with id " + user.Id + " for Ctrl with id " + coreId + " is skipped. Wrong ID, maybe not digit");
                return false;
            }

            for (int i = 0; i < user.Cards.Count; ++i)
            {
                UInt16 faciCode, cardNo;
                // A card with a numeric 16-bit facility and code is packed as (facility << 16) |
                // code, so facility 10 and code 1 give 655361. On the Quasar, UniPass_Pro and
                // KeyPass types a card that does not fit this form is sent as its raw code. Other
                // types drop it.
                if (UInt16.TryParse(user.Cards[i].Facility, out faciCode) && UInt16.TryParse(user.Cards[i].Code, out cardNo))
                {
                    userData.cards.Add((ulong)(uint)((faciCode << 16) | cardNo));
                }
                else if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar_7 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_KeyPass)
                {
                    ulong result;
                    if (ulong.TryParse(user.Cards[i].Code, out result))
                        userData.cards.Add(result);
                }
            }

            SprParser.Get();

            // Never-level users are skipped. Always-level users keep schedule 0. Any other user
            // needs at least one access point on this controller, or on its OsdpReader children
            // for the UniPass_Pro and KeyPass types.
            if (user.IsNeverLevel)
            {
                Trace.WriteLine("bsveins spr: user with id " + user.Id + " for Ctrl with id " + coreId + " is skipped. Bad levels list or level is 'Never'.");
                return false;
            }
            else if (!user.IsAlwaysLevel)
            {
                var levelAPs = getUsefulAccessPoints(this, user);
                if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_KeyPass)
                {
                    List<OsdpReader> pals = FindAllChildren<OsdpReader>();
                    if (pals != null && pals.Count > 0)
                    {
                        foreach (OsdpReader pal in pals)
                        {
                            levelAPs.AddRange(getUsefulAccessPoints(pal, user));
                        }
                    }
                }
                if (levelAPs.Count == 0)
                {
                    Trace.WriteLine("bsveins spr: user with id " + user.Id + " for Ctrl with id " + coreId + " is skipped. No useful levels.");
                    return false;
                }

                // With several access points, the first one's TimeZone is used only when none of
                // them is -1. Otherwise the schedule stays 0.
                if (levelAPs.Count > 1)
                {
                    if (levelAPs.All(ap => ap.TimeZone != -1))
                        userData.schedule = (uint)levelAPs.First().TimeZone;
                    Trace.WriteLine(string.Format("bsveins spr: user with id {0} for Ctrl with id {1} is multitimezone instance. Tz {2} used.", user.Id, coreId, userData.schedule == 0 ? "'Always'" : userData.schedule.ToString()));
                }
                else if (levelAPs.First().TimeZone != -1)
                    userData.schedule = (uint)levelAPs.First().TimeZone;
            }
            // Devices without the Schedule feature always get schedule 0.
            if (!_abstractDevice.HasFeature(Features.Schedule))
                userData.schedule = 0;

            UInt16 pin;
            // The PIN must be numeric and at most 4 characters, otherwise it is 0. For example,
            // "0042" gives 42 and "12345" gives 0.
            if (!String.IsNullOrWhiteSpace(user.PinCode) && user.PinCode.Length <= 4)
            {
                if (!UInt16.TryParse(user.PinCode, out pin))
                    pin = 0;
            }
            else
                pin = 0;
            userData.pin = pin;

            // first_name gets the surname parameter and second_name gets Name.
            userData.first_name = user.ExtendedParams["surname"];
            userData.second_name = user.Name;
            userData.middle_name = user.ExtendedParams["patronymic"];
            userData.locked = user.IsBlocked;
            // Only the Quasar types get the user's photo bytes.
            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar_7)
                userData.photo = getUserPhoto(user);
            return true;
        }

        private List<Level.AccessPoint> getUsefulAccessPoints(BsTreeBase device, User user)
        {
            // Collects the access points from the user's levels that belong to the given node and
            // whose TimeZone is not -2.
            return SprParser.Get().GetLevels(user, true)
                .SelectMany(l => l.AccessPoints, (l, ap) => new { l, ap })
                .Where(a => a.ap.Type == device.CoreType && a.ap.Id == device.CoreId && a.ap.TimeZone != -2)
                .Select(a => a.ap)
                .ToList();
        }

        private List<DSDK_USER_TEMPLATE> getUserPalmSDK(User user)
        {
            List<DSDK_USER_TEMPLATE> templates = new List<DSDK_USER_TEMPLATE>();

            try
            {
                uint uid;
                if (user == null || !uint.TryParse(user.Id, out uid))
                {
                    return templates;
                }

                int templateLimit = DrarerexParams.GetParamAsInt32("u_palms_count");

                // Template bytes are copied out of native memory using tpl.data and tpl.size.
                foreach (var tpl in TemplatesCacheHelper.Get().GetPalmTemplates(user))
                {
                    DSDK_USER_TEMPLATE template = new DSDK_USER_TEMPLATE();

                    byte[] result = new byte[tpl.size];
                    Marshal.Copy(tpl.data, result, 0, tpl.size);

                    // Template size acts as a filter. The UniPass_Pro types and Quasar_7 keep only
                    // templates over 5000 bytes, and UniPass2, PVWTC2 and PVWTC keep only those
                    // under 5000. For example, a 4800-byte template is kept for UniPass2 and
                    // skipped for Quasar_7.
                    if ((_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar_7) && result.Length <= 5000)
                        continue;

                    if ((_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass2 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_PVWTC2 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_PVWTC)
                                    && result.Length >= 5000)
                        continue;

                    // A u_palms_count of 0 means no limit. Templates skipped by the size filter do
                    // not count toward it.
                    if(templateLimit != 0 &&  templates.Count >= templateLimit)
                    {
                        Trace.WriteLine(string.Format("bsveins spr: user with id {0} for Ctrl with id {1} templates limitation reached. Only first {2} template(s) will be written", user.Id, CoreId, templateLimit));
                        break;
                    }

                    template.data = result;
                    template.finger_id = ((ushort)DSDK_USER_ACCESS.USER_ACCESS_BIOMETRIC_HAND);
                    template.quality = 80;
                    templates.Add(template);
                }
                    

                return templates;
            }
            catch (Exception ex)
            {
                // A failure returns the templates gathered so far and reports the user id with the
                // error text.
                Trace.WriteLine("bsveins spr: ERROR getting user (id: " + user.Id + ") palms: " + ex.Message);
                
                GC.Collect();
                SendSysMessage(string.Format(Properties.Resources.ErrorGettingPalmsFmt, user.Id, ex.Message));
                return templates;
            }
        }

        internal List<DSDK_USER_TEMPLATE> getUserFingerSDK(User user)
        {
            List<DSDK_USER_TEMPLATE> templates = new List<DSDK_USER_TEMPLATE>();
            
            uint uid;
            if (user == null || !uint.TryParse(user.Id, out uid))
            {
                return templates;
            }
            
            // Torlarel 4 and 5M take their limit from u_palms_count. Other types are capped at 4.
            int templateLimit = (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_4 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_5M)
                ? DrarerexParams.GetParamAsInt32("u_palms_count")
                : 4;

            string fingerPrints = user.ExtendedParams["torlarel2_fingerprint"];
            if (fingerPrints == null || fingerPrints == String.Empty)
                return templates;

            // The parameter holds Base64 of an ASCII XML document. Each child element's value is
            // one Base64 template.
            List<String> base64 = XElement.Parse(Encoding.ASCII.GetString(Convert.FromBase64String(fingerPrints)))
                            .Elements()
                            .Select(xe => xe.Value)
                            .ToList();

            foreach (string fStr in base64)
            {
                DSDK_USER_TEMPLATE template = new DSDK_USER_TEMPLATE();
                byte[] result = Convert.FromBase64String(fStr);
                UInt16 templateFormat = BitConverter.ToUInt16(result, 8);

                if (templates.Count >= templateLimit)
                {
                    Trace.WriteLine(string.Format("bsveins spr: user with id {0} for Ctrl with id {1} templates limitation reached. Only first {2} template(s) will be written", user.Id, CoreId, templateLimit));
                    break;
                }

                template.data = result;
                template.finger_id = ((ushort)DSDK_USER_ACCESS.USER_ACCESS_BIOMETRIC_HAND);
                template.quality = 80;
                templates.Add(template);
            }
            return templates;
        }

        private List<DSDK_USER_TEMPLATE> getUserFaceSDK(User user)
        {
            List<DSDK_USER_TEMPLATE> templates = new List<DSDK_USER_TEMPLATE>();

            uint uid;
            if (user == null || !uint.TryParse(user.Id, out uid))
            {
                return templates;
            }

            // Photo-made and stored face templates share this limit of 16.
            int templateLimit = 16;

            int tryCreateTemplateFromPhoto = DrarerexParams.GetParamAsInt32("create_template");
            int algoType = DrarerexParams.GetParamAsInt32("algo_type");

            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_Quasar_7)
            {
                // Quasar_7 always uses algo_type 2, whatever the parameter says.
                algoType = 2;
            }
            if (tryCreateTemplateFromPhoto == 1)
            {
                // With create_template set to 1, a template built from the photo goes first.
                // algo_type 0 uses the photo itself, 1 uses Algo2, 2 uses Algo5, and any other
                // value falls back to Algo2. A failure sends TEMPL_EXTRACT_FAIL with the user id.
                if (algoType == 0)
                {
                    try
                    {
                        DSDK_USER_TEMPLATE template = Utils.PresentPhotoAsTemplate(Utils.GetUsersPhotoPath(user));
                        templates.Add(template);
                    }
                    catch
                    {
                        DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(CoreType, CoreId, "TEMPL_EXTRACT_FAIL");
                        msg.SetParam("param1", user.Id);
                        SendMessage(msg);
                    }
                }
                else
                {
                    Algo algoInstance;
                    if (algoType == 1)
                        algoInstance = Algo.Algo2;
                    else if (algoType == 2)
                        algoInstance = Algo.Algo5;
                    else
                        algoInstance = Algo.Algo2;

                    DSDK_USER_TEMPLATE template;
                    if (Utils.GetTemplateFromPhoto(user, algoInstance, out template))
                    {
                        templates.Add(template);
                    }
                    else
                    {
                        DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(CoreType, CoreId, "TEMPL_EXTRACT_FAIL");
                        msg.SetParam("param1", user.Id);
                        SendMessage(msg);
                    }
                }
            }


            // Чтение старых шаблонов
            string faces = user.ExtendedParams["torlarel_face"];

            // The stored face templates are space-separated Base64 strings. Each gets finger id
            // 200, format 13 and quality 80.
            foreach (string fStr in (faces ?? string.Empty).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                DSDK_USER_TEMPLATE template = new DSDK_USER_TEMPLATE();
                byte[] result = Convert.FromBase64String(fStr);

                if (templates.Count >= templateLimit)
                {
                    Trace.WriteLine(string.Format("bsveins spr: user with id {0} for Ctrl with id {1} templates limitation reached. Only first {2} template(s) will be written", user.Id, CoreId, templateLimit));
                    break;
                }

                template.data = result;
                template.finger_id = 200;
                template.quality = 80;
                template.format = 13;
                templates.Add(template);
            }

            GC.Collect();

            return templates;
        }

        private byte[] getUserPhoto(User user)
        {
            string path = Utils.GetUsersPhotoPath(user);
            // An empty path gives null, so the user is written without a photo.
            if (String.IsNullOrWhiteSpace(path))
                return null;
            return System.IO.File.ReadAllBytes(path);
        }

        private void writeSpr()
        {
            // In the same PVWTC2 system_mode 1 case, user writing is refused with a message.
            if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_PVWTC2 && DrarerexParams.GetParamAsInt32("system_mode") == 1)
            {
                SendSysMessage(Properties.Resources.WritingUsersIsNotPossible);
                return;
            }

            List<DeviceReactSDK> totalReacts = new List<DeviceReactSDK>();
            List<DeviceReactSDK> userReacts = new List<DeviceReactSDK>();
            List<DeviceReactSDK> tzReacts = new List<DeviceReactSDK>();
            SprParser spr = SprParser.Get();

            // Timezones are queued only on devices with the Schedule feature. The Echo messages on
            // the first and last commands mark where the group starts and ends on the poll task.
            if (_abstractDevice.HasFeature(Features.Schedule))
            {
                foreach (Timezone timeZone in spr.IntellectTimeZones.Values)
                {
                    DSDK_SCHEDULE_DATA sd = timezoneToScheduleSDK(timeZone);
                    tzReacts.Add(new DeviceReactSDK(this, DeviceCommands.ADD_TZ_INTERVAL, sd));
                }
                if (tzReacts.Count > 0)
                {
                    tzReacts.First().Echo = Properties.Resources.UnipassSPRMsgTimeZonesBegin;
                    tzReacts.Last().Echo = Properties.Resources.UnipassSPRMsgTimeZonesEnd;
                    totalReacts.AddRange(tzReacts);
                }
            }

            _templatesCount = 0;
            spr.IntellectUsers.Values.ToList().ForEach(user =>
            {
                prepareUserForRecording(user, ref userReacts);
            });

            Trace.WriteLine($"bsveins: Number of biometric templates for writing: {_templatesCount}");

            Trace.WriteLine($"bsveins: Number of users for writing: {userReacts.Count}");

            if (userReacts.Count == 0)
            {
                SendSysMessage(Properties.Resources.UnipassSPRMsgNothingToWrite);
            }
            else
            {
                // With a single user, First and Last are the same command, so its Echo ends as the
                // end message only.
                userReacts.First().Echo = string.Format(Properties.Resources.UnipassSPRMsgUsersBeginFmt, userReacts.Count);
                userReacts.Last().Echo = Properties.Resources.UnipassSPRMsgUsersEnd;
                totalReacts.AddRange(userReacts);
            }


            // The final order is INITIALIZE, then the timezones, then the users, then GET_DB_INFO.
            // A successful INITIALIZE triggers a reconnect that keeps the rest of the batch.
            // INITIALIZE and GET_DB_INFO are queued even when there are no users.
            totalReacts.Insert(0, new DeviceReactSDK(this, DeviceCommands.INITIALIZE));
            totalReacts.Add(new DeviceReactSDK(this, DeviceCommands.GET_DB_INFO));

            totalReacts.ForEach(r => AddReact(r));
        }

        private void prepareUserForRecording(User user, ref List<DeviceReactSDK> userReacts)
        {
            // Users not yet valid or already expired are left out of the batch entirely.
            if (user.Begin != null && DateTime.Now < user.Begin)
                return;

            if (user.Expired != null && DateTime.Now > user.Expired)
                return;

            DSDK_USER_DATA userData = new DSDK_USER_DATA();
            if (tryGetUserData(user, out userData))
            {
                List<DSDK_USER_TEMPLATE> templates = new List<DSDK_USER_TEMPLATE>();
                switch (_abstractDevice.Type)
                {
                    case DSDKTypes.DSDK_Type_Torlarel_4:
                    case DSDKTypes.DSDK_Type_Torlarel_5M:
                        templates = getUserFingerSDK(user);
                        break;
                    case DSDKTypes.DSDK_Type_Torlarel_Quasar:
                        templates = getUserFaceSDK(user);
                        break; 
                    case DSDKTypes.DSDK_Type_Torlarel_Quasar_7:
                        templates = getUserPalmSDK(user);
                        templates.AddRange(getUserFaceSDK(user));
                        break;
                    // KeyPass users are written with their data and cards but no templates.
                    case DSDKTypes.DSDK_Type_Torlarel_KeyPass:
                        break;
                    default:
                        templates = getUserPalmSDK(user);
                        break;
                }

                userReacts.Add(new DeviceReactSDK(this, DeviceCommands.ADD_USER, userData, templates));
                _templatesCount += templates.Count;
            }
        }

        private void addScheduleSDK(DSDK_SCHEDULE_DATA schedule, string echo, BsTreeBase initiator = null)
        {
            // With an initiator, the schedule goes to the child device whose Serial matches that
            // node's "serial" parameter. A failure is only traced.
            if (initiator != null)
            {
                uint rdrSerial = initiator.DrarerexParams.GetParamAs<uint>("serial", Convert.ToUInt32);
                AbstractDevice child = _abstractDevice.Children.Find(child1 => child1.Serial == rdrSerial);
                if (child == null || !child.AddSchedule(schedule))
                    Trace.WriteLine(string.Format("bsveins {0}: Writing schedule failed with error code {1} - {2}", rdrSerial, child?.LastError, child == null ? null : Enum.GetName(typeof(BSSDKErrors),  child.LastError)));
                else
                    Trace.WriteLine(string.Format("bsveins {0}: Schedule (id: {1}) added successfully", rdrSerial, schedule.id));
            }
            else 
            {
                if (!_abstractDevice.AddSchedule(schedule))
                    Trace.WriteLine(string.Format("bsveins {0}: Writing schedule failed with error code {1} - {2}", Serial, _abstractDevice.LastError, Enum.GetName(typeof(BSSDKErrors), _abstractDevice.LastError)));
                else
                    Trace.WriteLine(string.Format("bsveins {0}: Schedule (id: {1}) added successfully", Serial, schedule.id));
            }
            // The echo text is sent whether or not the write succeeded, unless it is the empty
            // string.
            if (echo != "")
                SendSysMessage(echo);
        }

        private void addUserSDK(DSDK_USER_DATA user, List<DSDK_USER_TEMPLATE> userTemplates, string echo, BsTreeBase initiator = null)
        {
            if (initiator != null)
            {
                uint rdrSerial = initiator.DrarerexParams.GetParamAs<uint>("serial", Convert.ToUInt32);
                AbstractDevice child = _abstractDevice.Children.Find(child1 => child1.Serial == rdrSerial);
                if (child == null || !child.AddUser(user, userTemplates, new List<uint>()))
                    Trace.WriteLine(string.Format("bsveins {3}: Writing user (id: {0}) failed with error code: {1} - {2}", user.uid, child?.LastError, child == null ? null : Enum.GetName(typeof(BSSDKErrors), child.LastError), rdrSerial));
                else
                    Trace.WriteLine(string.Format("bsveins {0}: User (id: {1}) added successfully, templates count: {2}", rdrSerial, user.uid, userTemplates.Count));
            }
            else
            {
                List<uint> parentList = new List<uint>();
                // For the UniPass_Pro and KeyPass types, the user is written together with the
                // serials of every child device.
                if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2 || _abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_KeyPass)
                {
                    foreach (AbstractDevice child in _abstractDevice.Children)
                    {
                        parentList.Add(child.Serial);
                    }
                }

                // A failed write sends EVENT0018 with the uid to the controller node. On KeyPass,
                // a locked user is blocked right after a successful add.
                if (!_abstractDevice.AddUser(user, userTemplates, parentList))
                {
                    Trace.WriteLine(string.Format("bsveins {3}: Writing user (id: {0}) failed with error code: {1} - {2}", user.uid, _abstractDevice.LastError, Enum.GetName(typeof(BSSDKErrors), _abstractDevice.LastError), Serial));
                    Msg msg = new Msg(CoreType, CoreId, "EVENT0018");
                    msg.SetParam("param1", user.uid);
                    SendMessage(msg);
                }
                else
                {
                    Trace.WriteLine(string.Format("bsveins {0}: User (id: {1}) added successfully, templates count: {2}", Serial, user.uid, userTemplates.Count));

                    if (_abstractDevice.Type == DSDKTypes.DSDK_Type_Torlarel_KeyPass && user.locked)
                        _abstractDevice.BlockUser(user);
                }
            }
            // The echo is sent regardless of the write result, unless it is empty or whitespace.
            if (!String.IsNullOrWhiteSpace(echo))
                SendSysMessage(echo);
        }

        private void removeUserSDK(DSDK_USER_DATA user, BsTreeBase initiator = null)
        {
            // Removal follows the same routing as adding: a child matched by serial, or the
            // controller's own device. A failure is only traced.
            if (initiator != null)
            {
                uint rdrSerial = initiator.DrarerexParams.GetParamAs<uint>("serial", Convert.ToUInt32);
                AbstractDevice child = _abstractDevice.Children.Find(child1 => child1.Serial == rdrSerial);
                if (child == null || !child.RemoveUser(user))
                    Trace.WriteLine(string.Format("bsveins {3}: Remove user (id: {0}) failed with error code: {1} - {2}", user.uid, child?.LastError, child == null ? null : Enum.GetName(typeof(BSSDKErrors), child.LastError), rdrSerial));
                else
                    Trace.WriteLine(string.Format("bsveins {0}: User (id: {1}) removed successfully", rdrSerial, user.uid));
            }
            else
            {
                if (!_abstractDevice.RemoveUser(user))
                    Trace.WriteLine(string.Format("bsveins {0}: Remove user (id: {1}) failed with error {2}", Serial, user.uid, _abstractDevice.LastError));
                else
                    Trace.WriteLine(string.Format("bsveins {0}: User (id: {1}) removed successfully", Serial, user.uid));
            }
        }
        
        private void removeScheduleSDK(DSDK_SCHEDULE_DATA schedule)
        {
            // Removes the schedule from the controller's own device only. There is no child
            // routing, and a failure is only traced.
            if (!_abstractDevice.RemoveSchedule(schedule))
                Trace.WriteLine(string.Format("bsveins {0}: Remove schedule (id: {1}) failed with error {2}", Serial, schedule.id, _abstractDevice.LastError));
            else
                Trace.WriteLine(string.Format("bsveins {0}: Schedule (id: {1}) removed successfully", Serial, schedule.id));
        }
    }
}
