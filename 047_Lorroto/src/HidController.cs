/*
 * Bridges host messages and the VertXDLL library for one host object, tracking controllers by MAC
 * address in two dictionaries: Controllers for those configured from host messages and
 * HereIAmControllers for those that announced themselves or connected. OnMessage sends each
 * incoming message either to processMessage, when it is addressed to this object, or to the
 * matching VertX_Controller, creating one on INIT or ENABLE_OBJ. The callbacks registered through
 * InitializeDLL update connection state and turn alarms and events into outgoing messages through
 * getEventMsg. An INIT message has to come first, because setParams initializes the library on the
 * listening port and several other actions answer GENERAL_FAILURE until that has succeeded. A
 * configuration read runs getConfiguration on a background thread that blocks on an AutoResetEvent
 * until every awaited controller is connected or a timer expires, and meanwhile ConfigReadingMode
 * makes OnMessage and the polling timer skip their work.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Timers;
using log4net;
using Lorroto.Intellect;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using System.Text.RegularExpressions;
using Timer = System.Timers.Timer;

namespace Lorroto
{
    class HidController : IntellectMessageHandler
    {
        /// <summary>
        /// Controllers configured from host messages, keyed by short MAC. createController and
        /// getConfiguration add entries. OnMessage removes entries whose IntellectId is empty
        /// whenever no configuration read is running.
        /// </summary>
        internal ConcurrentDictionary<string, VertX_Controller> Controllers;
        /// <summary>
        /// Controllers that sent HereIAm or connected, keyed by MAC. This set decides which
        /// controllers a configuration read processes. readConfig may replace the whole dictionary,
        /// so keep no long-lived reference to it.
        /// </summary>
        internal ConcurrentDictionary<string, VertX_Controller> HereIAmControllers;

        /// <summary>
        /// These delegate fields are handed to the VertXDLL registration calls in setCallbacks.
        /// Holding them in fields keeps each delegate reachable for as long as this instance lives.
        /// </summary>
        private VertXDLL.ConnectedControllerCallback _connectController;
        private VertXDLL.DisconnectedControllerCallback _disconnectController;
        private VertXDLL.HereIAmCallback _hereIAm;
        private VertXDLL.EventCallback _event;
        private VertXDLL.AlarmCallback _alarm;
        /// <summary>
        /// Background thread that runs getConfiguration. readConfig creates a new one for each
        /// configuration read.
        /// </summary>
        private Thread _configurationReader;
        /// <summary>
        /// One-shot timer that readConfig creates. Its interval is the number of controllers to
        /// read times _configTimeout. When it fires, it releases the configuration wait even if
        /// some controllers never connected.
        /// </summary>
        private Timer _configTimer;
        /// <summary>
        /// Polls inputs and outputs of connected controllers. SetTimers swaps in a new instance
        /// whenever the interval changes.
        /// </summary>
        private Timer _inputOutputReadingTimer;
        /// <summary>
        /// getConfiguration waits on this event. configTimer_Elapsed sets it, and so does
        /// processControllerConnectedForReading once every awaited controller is connected. A Set
        /// that comes before WaitOne is not lost: the event stays signaled until the wait consumes
        /// it.
        /// </summary>
        private EventWaitHandle _configWaitHandle;

        /// <summary>
        /// Set only while processMessage writes configuration on WRITE_CONFIG. While it is set, the
        /// connect and HereIAm callbacks return early. The field is volatile so that reads on other
        /// threads see the latest write.
        /// </summary>
        private volatile bool _configWritingMode;
        /// <summary>
        /// Holds the result of the last InitializeDLL call made by setParams. The callbacks and
        /// most actions in processMessage check it first.
        /// </summary>
        private volatile bool _isInitialized;           //createController called?
        /// <summary>
        /// DISABLE_OBJ sets this flag and ENABLE_OBJ clears it. While it is set, connect and event
        /// callbacks are dropped and processMessage leaves the polling timer stopped.
        /// </summary>
        private volatile bool _disabled;                //disabled controller

        /// <summary>
        /// Path of the log4net configuration, built in the static constructor from the executing
        /// assembly location.
        /// </summary>
        private static string _configFile;
        internal static ILog Log;

        /// <summary>
        /// Id of this host object. setParams also parses it as an integer and passes the result to
        /// InitializeDLL as hInst. The id prefix in OnMessage is compared against it.
        /// </summary>
        internal string IntellectId;

        /// <summary>
        /// Starts at 0, so the first setParams call with a nonzero listen_port initializes the
        /// library. A listen_port of 0 never triggers initialization while this is still 0.
        /// </summary>
        private int _listerningPort;
        /// <summary>
        /// Per-controller configuration timeout in milliseconds, taken from config_timeout in
        /// seconds by SetTimers.
        /// </summary>
        private int _configTimeout { get; set; }

        /// <summary>
        /// True from the start of readConfig until getConfiguration finishes or fails. While it is
        /// true, OnMessage drops every message, polling does nothing, and addConnectedController
        /// hands reconnecting controllers to the read.
        /// </summary>
        internal bool ConfigReadingMode { get; set; }

        //constructor
        static HidController()
        {
            // Swaps the executable extension for ".config", so a path ending in "Lorroto.exe"
            // becomes "Lorroto.config". The ".run" replacement covers an assembly with that
            // extension.
            _configFile = Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config").Replace(".run", ".config");
            try
            {
                // A missing file is thrown into the catch below. Only a console line reports it,
                // and start-up goes on with the logger created anyway.
                if (File.Exists(_configFile))
                {
                    // ConfigureAndWatch also reloads the logging settings whenever the file
                    // changes.
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(_configFile));
                }
                else
                {
                    throw new FileNotFoundException(String.Format("File '{0}' not found", _configFile));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Init log4net: " + e.Message);
            }
            // The logger is static and named after Program, so every HidController instance writes
            // through the same logger.
            Log = LogManager.GetLogger(typeof(Program));
            Log.Info("======================================================");
        }

        internal HidController(string id) : base(id)
        {
            Log.DebugFormat("> {0}", id);
            IntellectId = id;
            Controllers = new ConcurrentDictionary<string, VertX_Controller>();
            HereIAmControllers = new ConcurrentDictionary<string, VertX_Controller>();

            // Methods are bound to the delegate fields once here. setCallbacks then passes these
            // same delegate instances to the library.
            _connectController = addConnectedController;
            _disconnectController = deleteConnectedController;
            _hereIAm = addHereIAmController;
            // Alarms and events share one handler, because sendEventMessage decodes both from the
            // same data format.
            _alarm = sendEventMessage;
            _event = sendEventMessage;
            Cards = new List<Card>();
            Schedules = new List<Schedule>();
            Regions = new List<string>();
            ConfigReadingMode = false;
            _configWritingMode = false;
            // No controller callback is acted on until setParams has initialized the library and
            // set _isInitialized.
            _isInitialized = false; _disabled = false;
            // Each instance owns its handle, so a new instance leaves the handle of another
            // instance's running config read untouched.
            _configWaitHandle = new AutoResetEvent(false);
            // This default timer is never started here, and its interval is 100 ms. No
            // whole-second status_check_interval produces 100 ms, so the first SetTimers call
            // always replaces it with a running timer.
            _inputOutputReadingTimer = new Timer();
            Log.DebugFormat("< {0}", id);
        }

        /// <summary>
        /// setParams calls this on every INIT, SET_PARAMS and ENABLE_OBJ.
        /// </summary>
        internal void SetTimers(Msg message)
        {
            Log.DebugFormat("> {0}", IntellectId);
            // status_check_interval is in seconds; for example, 5 becomes 5000 ms.
            var hid_input_interval = message.GetParamAsInt32("status_check_interval") * 1000;
            // The timeout is refreshed on every call, and only readConfig reads it later.
            _configTimeout = message.GetParamAsInt32("config_timeout") * 1000;
            
            // When the interval is unchanged, the existing timer is kept as it is. processMessage
            // restarts that timer after each message.
            if (_inputOutputReadingTimer.Interval != hid_input_interval)
            {
                Log.DebugFormat("{0}: _inputOutputReadingTimer interval changed", IntellectId);
                _inputOutputReadingTimer = new Timer(hid_input_interval);
                _inputOutputReadingTimer.Elapsed += inputOutputReading_Elapsed;
                _inputOutputReadingTimer.Start();
            }
            Log.DebugFormat("< {0} ok", IntellectId);
        }

        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread, so this can run while messages are
        /// being processed. During a configuration read it does nothing, because getConfiguration
        /// initializes inputs and outputs itself at the end.
        /// </summary>
        private void inputOutputReading_Elapsed(object sender, EventArgs e)
        {
            if (!ConfigReadingMode)
                foreach (var v in Controllers.Values.Where(p => p.IsConnected))
                {
                    v.InitializeInputs();
                    v.InitializeOutputs();
                }
        }

        /// <summary>
        /// Fires once when the time budget for a configuration read runs out. It releases
        /// getConfiguration, which then keeps only the controllers that managed to connect.
        /// </summary>
        private void configTimer_Elapsed(object sender, EventArgs e)
        {
            Log.DebugFormat(">{0}", IntellectId);
            _configWaitHandle.Set();
            _configTimer.Stop();
            Log.DebugFormat("<{0} ok", IntellectId);
        }

        /// <summary>
        /// Asks the library to accept all controllers through the "ALL" argument. A nonzero result
        /// is reported through processResult, and only a result of 0 returns true.
        /// </summary>
        public bool UpdateValidControllers()
        {
            Log.DebugFormat(">{0}", IntellectId);
            int result = VertXDLL.SetValidControllers("ALL");
            processResult(result, true);
            Log.DebugFormat("<{0} result {1} ok", IntellectId, result);
            return result == 0;
        }

        /// <summary>
        /// Each step runs only if the one before it returned 0: Initialization, then a one-second
        /// pause, then setCallbacks, then another pause, then UpdateValidControllers. Any failure
        /// or exception returns false, and setParams stores that in _isInitialized.
        /// </summary>
        internal bool InitializeDLL(int port, int hWnd, int hInst)
        {
            Log.DebugFormat(">{1} port {0}", port, IntellectId);
            try
            {
                int result = VertXDLL.Initialization(port, hWnd, hInst);
                if (result != 0)
                {
                    Log.WarnFormat("<{1}: VertXDll initialization failed with code {0}", result, IntellectId);
                    processResult(result, true);
                    return false;
                }
                else
                    Thread.Sleep(1000);

                if (!setCallbacks())
                {
                    Log.WarnFormat("<{0}: callbacks not set", IntellectId);
                    return false;
                }
                else
                    Thread.Sleep(1000);

                if (!UpdateValidControllers())
                {
                    Log.WarnFormat("<{0}: valid controllers not updated", IntellectId);
                    return false;
                }
                Log.DebugFormat("<{0} ok", IntellectId);
                return true;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("InitializeDLL exception on port {0} : {1}", port, e);
            }
            return false;
        }

        /// <summary>
        /// Registers the five callbacks in a fixed order with one-second pauses between them, so a
        /// full run takes about four seconds. The first nonzero result is reported and returns
        /// false, and callbacks registered before it stay registered.
        /// </summary>
        private bool setCallbacks()
        {
            Log.DebugFormat("> {0}", IntellectId);
            try
            {
                int result = VertXDLL.SetConnectedControllersCallback(_connectController);
                if (result != 0)
                {
                    Log.WarnFormat("< {1} : VertXDll SetConnectedControllersCallback failed with code {0}", result, IntellectId);
                    processResult(result, true);
                    return false;
                }
                else
                    Thread.Sleep(1000);

                result = VertXDLL.SetDisconnectedControllersCallback(_disconnectController);
                if (result != 0)
                {
                    Log.WarnFormat("< {1} : VertXDll SetDisconnectedControllersCallback failed with code {0}", result, IntellectId);
                    processResult(result, true);
                    return false;
                }
                else
                    Thread.Sleep(1000);

                result = VertXDLL.SetHereIAmCallback(_hereIAm);
                if (result != 0)
                {
                    Log.WarnFormat("< {1} : VertXDll SetHereIAmCallback failed with code {0}", result, IntellectId);
                    processResult(result, true);
                    return false;
                }
                else
                    Thread.Sleep(1000);

                result = VertXDLL.SetAlarmCallback(_alarm);
                if (result != 0)
                {
                    Log.WarnFormat("< {1} : VertXDll SetAlarmCallback failed with code {0}", result, IntellectId);
                    processResult(result, true);
                    return false;
                }
                else
                    Thread.Sleep(1000);

                result = VertXDLL.SetEventCallback(_event);
                if (result != 0)
                {
                    Log.WarnFormat("< {1}: VertXDll SetEventCallback failed with code {0}", result, IntellectId);
                    processResult(result, true);
                    return false;
                }
                Log.DebugFormat("< {0} ok", IntellectId);
                return true;
            }
            catch (Exception e)
            {
                Log.ErrorFormat("setCallbacks {1} exception {0}", e, IntellectId);
            }
            return false;
        }

        /// <summary>
        /// Handles INIT, SET_PARAMS and ENABLE_OBJ. It may re-initialize the library and always
        /// updates the timers.
        /// </summary>
        private void setParams(Msg message)
        {
            Log.DebugFormat("> {0}", IntellectId);

            // A "dynamic" value of "0" asks the host to switch this object to dynamic by sending
            // an update message with dynamic set to true.
            if (message.GetParam("dynamic") == "0")//statics only
            {
                //set it to dynamic
                SendIntellectMessage(CoreMessageHelper.GetUpdateObjectMessage("HID", IntellectId, new Dictionary<string, object> { { "dynamic", true } }));
            }
            int pc_id = 0;
            // A non-numeric IntellectId leaves pc_id at 0.
            int.TryParse(IntellectId, out pc_id);
            int listen_port = message.GetParamAsInt32("listen_port");

            // Re-initialization happens only when the port differs from the stored one. Because
            // the new port is stored before InitializeDLL runs, a failed port is not retried until
            // a different port arrives.
            if (listen_port != _listerningPort)
            {
                Log.Debug("changing listening port");
                _listerningPort = listen_port;
                _isInitialized = InitializeDLL(listen_port, 0, pc_id);

                if (!_isInitialized)
                {
                    Log.WarnFormat("changing listening port to {0} failed for {1}", listen_port, IntellectId);
                    sendIntellectMessage("VERTX_NOT_FOUND");
                }
            }
            SetTimers(message);
            Log.DebugFormat("< {0} ok", IntellectId);
        }

        /// <summary>
        /// Turns a library result code into a failure action addressed to this object. With
        /// ignoreSuccess set, a result of 0 sends nothing. For UNKNOWN_ERROR the raw code is added
        /// as param0, so a code such as -5 reaches the host.
        /// </summary>
        private void processResult(int result, bool ignoreSuccess)
        {
            if (ignoreSuccess && result == 0)
                return;
            var action = Events.GetOperationFailedAction(result);
            var msg = new Msg("HID", IntellectId, action, string.Empty);
            if (action == "UNKNOWN_ERROR")
                msg.SetParamInt("param0", result);
            SendIntellectMessage(msg);
        }

        /// <summary>
        /// Same mapping as the overload above, but the message is addressed to the given object. A
        /// null source, or one missing type or id, gets no message at all.
        /// </summary>
        private void processResult(int result, bool ignoreSuccess, IntellectObject source)
        {
            if (ignoreSuccess && result == 0)
                return;
            if (source == null || String.IsNullOrEmpty(source.IntellectType) || String.IsNullOrEmpty(source.IntellectId))
                return;

            var action = Events.GetOperationFailedAction(result);
            var msg = new Msg(source.IntellectType, source.IntellectId, action, string.Empty);
            if (action == "UNKNOWN_ERROR")
                msg.SetParamInt("param0", result);
            SendIntellectMessage(msg);
        }

        /// <summary>
        /// Records a controller that announced itself. It does not mark that controller as
        /// connected.
        /// </summary>
        private void addHereIAmController(StringBuilder controllerInfo)
        {
            // Announcements are ignored before initialization and while configuration is being
            // read or written, so the HereIAm list stays fixed during those operations.
            if (!_isInitialized || ConfigReadingMode || _configWritingMode)
            {
                Log.InfoFormat("< {0}: dll not initialized {1} or ConfigReadingMode {2} or ConfigWritingMode {3}", IntellectId, !_isInitialized, ConfigReadingMode, _configWritingMode);
                return;
            }

            // The MAC is reduced by Utils.GetShortMAC so that it matches the keys used elsewhere.
            // An empty result means the announcement is dropped.
            string mac = Utils.GetShortMAC(controllerInfo.ToString().Trim());
            if (String.IsNullOrEmpty(mac))
            {
                Log.InfoFormat("< {0}: mac is empty", IntellectId);
                return;
            }
            VertX_Controller curController;

            // A MAC that is already known changes nothing, not even its connection flag.
            if (HereIAmControllers.TryGetValue(mac, out curController))
            {
                Log.DebugFormat("Known controller {0} sent HereIAm to {1}", mac, IntellectId);
            }
            else
            {
                string ControllerType = Utils.ParseControllerType(controllerInfo.ToString());
                VertX_Controller c = VertX_Controller.GetController(mac, ControllerType, string.Empty, this);
                // GetController returns null for a type it does not support, and such
                // announcements are not stored.
                if (c != null)
                {
                    Log.DebugFormat("adding new HereIAm controller {0} for {1}", mac, IntellectId);
                    HereIAmControllers[mac] = c;
                }
            }
        }

        /// <summary>
        /// Connect callback. It marks a known controller as connected and reports it, and it always
        /// records the MAC in the HereIAm list as connected.
        /// </summary>
        private void addConnectedController(StringBuilder controllerMAC)
        {
            // An uninitialized library is checked before _disabled, so both states end the
            // callback before the controller info query.
            if (!_isInitialized)
            {
                Log.WarnFormat("< {0} - dll not initialized", controllerMAC);
                return;
            }
            if (_disabled)
                return;
            if (_configWritingMode)
            {
                Log.InfoFormat("< {0} - ConfigWritingMode is on", controllerMAC.ToString().Trim());
                return;
            }
            string mac = controllerMAC.ToString().Trim();

            // The info query writes into a 200-character buffer. A nonzero result ends the
            // callback, and neither dictionary is updated.
            var controllerInfo = new StringBuilder(200);
            int res = VertXDLL.ControllerInfo(mac, controllerInfo, 200);
            if (res != 0)
            {
                Log.InfoFormat("< Could not get controller {0} info with result {1}", mac, res);
                return;
            }
            string controllerType = Utils.ParseControllerType(controllerInfo.ToString());
            Log.DebugFormat("Got {0} controller type by {1}", controllerType, controllerInfo);

            VertX_Controller curController;
            // A stored controller counts as known only if its IntellectType ends with the type
            // parsed from the info. A MAC whose type changed is treated as unknown.
            if (Controllers.TryGetValue(mac, out curController) && curController.IntellectType.EndsWith(controllerType))
            {
                Log.DebugFormat("Known controller {0} ({2} {3}) connected to {1}", mac, IntellectId, curController.IntellectType, curController.IntellectId);
                // A repeated connect for an already connected controller sends nothing and
                // requests nothing.
                if (!curController.IsConnected)
                {
                    Log.Debug("Setting IsConnected to true");
                    curController.IsConnected = true;
                    // STATE_CONNECTED needs a host id, and it is held back during a configuration
                    // read because getConfiguration re-creates the objects.
                    if (!String.IsNullOrEmpty(curController.IntellectId) && !ConfigReadingMode)
                    {
                        Msg msg = new Msg(curController.IntellectType, curController.IntellectId, "STATE_CONNECTED", string.Empty);
                        SendMsg(ref msg);
                    }
                    // During a configuration read, a controller that connects late is read at
                    // once. That may also release the wait in getConfiguration.
                    if (ConfigReadingMode)
                        processControllerConnectedForReading(curController);
                    else
                    {
                        // Outside configuration reads, a reconnecting controller is asked for the
                        // messages it queued while it was offline.
                        Log.DebugFormat("Requesting unread messages from {0}", curController.MAC);
                        res = VertXDLL.UploadCurrentMsgs(curController.MAC);
                        if (res != 0)
                            Log.InfoFormat("< Could not get controller {0} messages with result {1}", curController.MAC, res);
                    }
                }
            }
            else
            {
                Log.DebugFormat("Unknown controller connected to {1}! {0}, {2}", mac, IntellectId, controllerInfo.ToString());
            }
            VertX_Controller c;
            // Whether or not the controller is configured, its HereIAm entry is marked connected.
            // A new entry is created with an empty host id.
            if (HereIAmControllers.TryGetValue(mac, out c))
            {
                Log.Debug("Setting IsConnected to true at hereIAm controller");
                c.IsConnected = true;
            }
            else
            {
                Log.DebugFormat("Creating new connected HereIAm controller {0}, {1}", mac, controllerType);
                c = VertX_Controller.GetController(mac, controllerType, string.Empty, this);
                if (c != null)
                {
                    c.IsConnected = true;
                    HereIAmControllers[mac] = c;
                }
                else
                    Log.Warn("Could not create controller with unsupported type");
            }
            Log.Debug("< ok");
        }

        /// <summary>
        /// Reads one controller during a configuration read and then checks whether the wait can
        /// end. It is called from getConfiguration for each HereIAm controller and from
        /// addConnectedController for controllers that connect later.
        /// </summary>
        private void processControllerConnectedForReading(VertX_Controller controller)
        {
            Log.DebugFormat("> {0}", controller.MAC);

            // The null MAC is swapped for an empty string because ConcurrentDictionary throws on a
            // null key.
            if (HereIAmControllers.ContainsKey(controller.MAC ?? ""))
            {
                // Sends READ_INTERFACE with the MAC as param0 before interface discovery starts.
                SendIntellectMessage(@"HID", IntellectId, "READ_INTERFACE", controller.MAC);
                initializeInterfaceList(controller);
                // EEPROM and field initialization are skipped when interface discovery failed.
                // getConfiguration later leaves such controllers out.
                if (!controller.IsConfigReadingFailed)
                {
                    ConfigUtils.InitControllerFields(controller);
                    controller.WriteSavedOutputs();
                    SendIntellectMessage(@"HID", IntellectId, "READ_EEPROM", controller.MAC);
                    controller.InitializeEEPROMProperties();
                }
            }
            else
                Log.InfoFormat("No HereIAm {0}", controller.MAC);

            //no controllers to wait
            if (isAllControllerConnected())
            {
                Log.Debug("ConfigReadingMode is on and all controlles are online.");
                // When every awaited controller is connected, the wait is released early and the
                // timer is stopped, so that configTimer_Elapsed cannot set the event again later.
                _configWaitHandle.Set();
                if (_configTimer != null)
                    _configTimer.Stop();
            }
            Log.Debug("<");
        }

        /// <summary>
        /// Shared handler for alarm and event callbacks. It turns the raw data into one outgoing
        /// message for each matching source object.
        /// </summary>
        private void sendEventMessage(StringBuilder msgData)
        {
            if (_disabled)
                return;
            if (msgData == null)
            {
                Log.WarnFormat("{0} : msgData is null", IntellectId);
                return;
            }
            // Data that Message.ParseEventMessage cannot parse yields null and is logged as an
            // unknown message.
            Message message = Message.ParseEventMessage(Utils.ParseEventMessageData(msgData));
            if (message == null)
            {
                Log.WarnFormat("{0} : unknown message {1}", IntellectId, msgData.ToString());
                return;
            }
            // The source list is built before the MAC check so that both conditions below use the
            // same snapshot of Controllers.
            var sourceList = message.FindSource(Controllers.Values).ToList();
            // Messages go out only when some configured controller's MAC is a suffix of the
            // message MAC and at least one source was found. Otherwise the data is only logged.
            if (Controllers.Values.Any(p => !string.IsNullOrWhiteSpace(p.MAC) && message.MacAddress.EndsWith(p.MAC)) && sourceList.Any())
            {
                Log.DebugFormat("{0} - {1}", message.MessageText, msgData.ToString());
                foreach (var source in sourceList)
                {
                    // Each source has its own try, so an exception while building one message does
                    // not stop the messages for the other sources.
                    try
                    {
                        if (source != null && !String.IsNullOrEmpty(source.IntellectId) && !String.IsNullOrEmpty(source.IntellectType))
                        {
                            Msg msg;
                            msg = getEventMsg(source, message.MessageText);
                            message.UpdateIntellectMessageParams(ref msg);
                            // For an unrecognized event, the raw callback data is appended to
                            // param0 after a space, so the host can see the original text.
                            if (msg.Action == "UNKNOWN_EVENT")
                                msg.SetParam("param0", String.Join(" ", new[] { msg.GetParam("param0"), msgData.ToString() }));
                            Log.WarnFormat("send msg LOG22 {0} {1}", msg.Action, msg.SourceType);
                            SendMsg(ref msg);
                        }
                    }
                    catch(Exception ex)
                    {
                        Log.InfoFormat("failed to send {0}", ex);
                    }
                }
            }
            else
                Log.InfoFormat("Source not found or not exists in Intellect {0}", msgData.ToString());
        }

        /// <summary>
        /// Maps event text to a state action and, for door and input events, to the child object
        /// the event concerns. Text without a recognizable code pair is returned unchanged for the
        /// given object.
        /// </summary>
        private Msg getEventMsg(IntellectObject intelllectObj, string evAction)
        {
            // Pieces of state action names. Index 0 is the prefix; indexes 1 to 3 are appended for
            // event offsets 1 to 6; index 4 marks odd offsets; index 5 marks a new state of 0.
            string[] stateNames = { "STATE", "_TAMPER", "_AC", "_BATTERY", "_SW", "_OFF" };
            IntellectObject source = intelllectObj;
            string action = evAction;
            // Takes digits, one or more underscores or spaces, and a single digit, then turns
            // spaces into underscores. For example, "903 1" becomes "903_1".
            string res = Regex.Match(evAction, @"\d+((_)|( ))+\d").Value;
            res = res.Replace(' ', '_');
            Log.WarnFormat("res(nums) = {0} by {1}", res, intelllectObj.IntellectType);
            try
            {
                // An empty match is turned into an exception, so the catch returns the raw event
                // text.
                if (String.IsNullOrEmpty(res))
                    throw new Exception();
                // The number before the first underscore is the event code and the digit after the
                // last underscore is the new state. For "903_1", evNum is 903 and newState is 1.
                int evNum = int.Parse(res.Substring(0, res.IndexOf('_')));
                byte newState = byte.Parse(res.Remove(0, res.LastIndexOf('_') + 1));
                Log.WarnFormat("res(nums) = {0} & {1}", evNum, newState);
                // Only codes from 900 to 999 and from 1000 to 1099 are decoded. Any other code
                // returns the original object with the raw text as its action.
                switch (evNum / 100)
                {
                    case 9:
                        // state
                        if (((evNum / 10) % 10) == 0)
                        {
                            // Codes 900 to 909 use the last digit d. The name piece is index
                            // (d+1)/2, and odd d adds "_SW". For 903: (3+1)/2 = 2 gives "_AC", 3
                            // is odd, so the action is "STATE_AC_SW", or "STATE_AC_SW_OFF" when
                            // newState is 0. For 904 it is "STATE_AC".
                            evNum %= 10;
                            action = String.Format("{0}{1}{2}{3}", stateNames[0], stateNames[(evNum + 1) / 2], ((evNum % 2) != 0) ? stateNames[4] : String.Empty, (newState == 0) ? stateNames[5] : String.Empty);
                        }
                        //state_reset door
                        else
                        {
                            // Only the units digit is kept, so codes such as 914 and 924 decode to
                            // the same action.
                            evNum %= 10;
                            // Odd offsets select door 1 and even offsets select door 2. For 914,
                            // the offset is 4, doorNumber is (4-1)%2+1 = 2, and (4-1)/2 = 1 gives
                            // "STATE_SWITCH_SW".
                            int doorNumber = (evNum - 1) % 2 + 1;
                            Log.WarnFormat("dornum = {0} ", doorNumber);
                            // A V1000_V100 reader stays the source. For any other object, the
                            // event is moved to the door at doorNumber on the interface.
                            if (source.IntellectType != ObjectTypes.HID_V1000_V100_READER)
                                source = (intelllectObj as VertX_Interface).GetDoorByAddress(doorNumber);
                            Log.WarnFormat("is ok?");
                            // Offsets 9 and above match no case, so the action stays as the raw
                            // event text, with "_OFF" appended when newState == 0.
                            switch ((evNum - 1) / 2)
                            {
                                case 0:
                                    action = "STATE_REX";
                                    break;
                                case 1:
                                    action = "STATE_SWITCH_SW";
                                    break;
                                case 2:
                                    action = "STATE_SWITCH";
                                    break;
                                case 3:
                                    action = "STATE_FORCED";
                                    break;
                            }
                            if (newState == 0)
                                action += stateNames[5];
                        }
                        break;
                    case 10:
                        // Keeps the last two digits; inputId is (n+1)/2. For example, 1005 gives n
                        // = 5 and input 3, and 1001 and 1002 both give input 1.
                        evNum %= 100;
                        int inputId = (evNum + 1) / 2;
                        // A V1000 controller looks up the input by number on itself. Any other
                        // source is looked up as a VertX_Interface.
                        if (intelllectObj.IntellectType == ObjectTypes.HID_V1000)
                            source = (intelllectObj as VertX_V1000_Controller).GetInByNumber(inputId);
                        else
                            source = (intelllectObj as VertX_Interface).GetInByNumber(inputId);
                        // The code's parity and newState are combined into a value from 0 to 3. An even
                        // code is a normal/off-normal pair and an odd code is a normal/alarm pair.
                        // For 1005 with newState == 1: (1<<1)+1 = 3, which gives "STATE_ALARM".
                        switch ((((evNum % 2) << 1) + newState))
                        {
                            case 0:
                            case 2:
                                action = "STATE_NORMAL";
                                break;
                            case 1:
                                action = "STATE_OFF_NORMAL";
                                break;
                            case 3:
                                action = "STATE_ALARM";
                                break;
                        }
                        break;
                }
                Log.WarnFormat("send msg LOG {0} {1}", action, source.IntellectType);
                return new Msg(source.IntellectType, source.IntellectId, action);
            }
            catch (Exception ex)
            {
                // Every failure lands here, both an empty match and errors while decoding or
                // looking up child objects. The message then goes to the original object with the
                // raw event text.
                Log.WarnFormat("send msg LOG {0} {1}", ex, intelllectObj.IntellectType);
                return new Msg(intelllectObj.IntellectType, intelllectObj.IntellectId, evAction);
            }
        }

        /// <summary>
        /// Disconnect callback. Only controllers in Controllers are handled, and their HereIAm
        /// entries are left as they are.
        /// </summary>
        private void deleteConnectedController(StringBuilder controllerMAC)
        {
            Log.DebugFormat("> {0}", IntellectId);
            // A null builder becomes an empty key, which matches no controller and is logged as
            // unknown.
            string mac = controllerMAC != null ? controllerMAC.ToString().Trim() : string.Empty;
            VertX_Controller curController;
            if (Controllers.TryGetValue(mac, out curController))
            {
                Log.DebugFormat("Controller {1} ({2} {3}) disconnected from {0}", IntellectId, mac, curController.IntellectType, curController.IntellectId);
                // STATE_DISCONNECT is sent only on the change from connected to disconnected and
                // only when a host id exists, so a repeated disconnect sends nothing.
                if (!String.IsNullOrEmpty(curController.IntellectId) && curController.IsConnected)
                {
                    Msg msg = new Msg(curController.IntellectType, curController.IntellectId, "STATE_DISCONNECT", string.Empty);
                    SendMsg(ref msg);
                }
                curController.IsConnected = false;
            }
            else
            {
                Log.DebugFormat("Unknown controller {1} disconnected from {0}", IntellectId, mac);
            }
            Log.DebugFormat("< {0}", IntellectId);
        }

        /// <summary>
        /// Looks only at configured controllers that are also in the HereIAm list. When there are
        /// none, All returns true, so the wait is released at once.
        /// </summary>
        private bool isAllControllerConnected()
        {
            return Controllers.Values.Where(p => HereIAmControllers.ContainsKey(p.MAC)).All(r => r.IsConnected);
        }

        /// <summary>
        /// Discovers a controller's interfaces and records whether that worked. Failures are
        /// reported to the controller object through processResult.
        /// </summary>
        private void initializeInterfaceList(VertX_Controller controller)
        {
            Log.DebugFormat("> {0} {1}", IntellectId, controller.MAC);
            // The failure flag is reset first, so a controller that failed earlier gets another
            // chance on each read.
            controller.IsConfigReadingFailed = false;
            StringBuilder interfacesInfo = new StringBuilder(512);
            // Interface data is written into a 512-character buffer.
            int result = VertXDLL.DiscoverInterfaces2(controller.MAC, interfacesInfo, 512);
            if (result == 0)
            {
                Log.DebugFormat("interfaces discovered for {0} in {1} {2}", controller.MAC, IntellectId, interfacesInfo.ToString().Trim());
                try
                {
                    List<VertX_Interface> interfaceList = Utils.ParseInterface(interfacesInfo.ToString());
                    // For each V1000_V100 interface, two output commands with value 0 are sent
                    // before the interface list is stored; the log line calls this turning door
                    // access modes off. Their results are not checked.
                    var v1000_interfaces = interfaceList.Where(p => p.IntellectType == ObjectTypes.HID_V1000_V100);
                    foreach (VertX_Interface interf in v1000_interfaces)
                    {
                        int interfaceAddress = interf.Address;
                        Log.DebugFormat("Turning door access modes off for {0} {1}", controller.MAC, interfaceAddress);
                        VertXDLL.CmdOutputFunction3(controller.MAC, interfaceAddress, 6, 0);
                        VertXDLL.CmdOutputFunction3(controller.MAC, interfaceAddress, 22, 0);
                    }
                    controller.InitializeInterfaces(interfaceList);
                }
                catch (Exception ex)
                {
                    Log.Error("Error while parsing interfaces", ex);
                    // A parse error marks the controller as failed. getConfiguration then creates
                    // no objects for it.
                    controller.IsConfigReadingFailed = true;
                }
            }
            else
            {
                Log.WarnFormat("interfaces not discovered for {0} in {1} with result {2}", controller.MAC, IntellectId, result);
                controller.IsConfigReadingFailed = true;
                processResult(result, true, controller);
            }

            Log.Debug("<");
        }

        /// <summary>
        /// Sets object types from the parent's type and then sends create messages for the doors,
        /// strike relays, relays and readers of a V100 interface.
        /// </summary>
        private void createInterfaceObjects(VertX_V100_Interface intrf, IntellectObject parentObj)
        {
            Log.DebugFormat("> {0}", IntellectId);

            string doorType = Utils.GetDoorType(parentObj.IntellectType);
            intrf.Door1.IntellectType = doorType;
            intrf.Door2.IntellectType = doorType;

            string relayType = Utils.GetRelayType(doorType);
            intrf.Door1.DoorStrikeRelay.IntellectType = relayType;
            intrf.Door2.DoorStrikeRelay.IntellectType = relayType;

            string readerType = Utils.GetReaderType(parentObj.IntellectType);
            intrf.Reader1.IntellectType = readerType;
            intrf.Reader2.IntellectType = readerType;

            // Each door is created before its strike relay, because the strike relay's create
            // message names the door's id as its parent.
            Msg message = intrf.Door1.GetCreateObjectMessage(parentObj.IntellectId);
            SendMsg(ref message);
            message = intrf.Door1.DoorStrikeRelay.GetCreateObjectMessage(intrf.Door1.IntellectId);
            SendMsg(ref message);
            // Extra relays are created only when exactly two are listed. An E400 parent gets only
            // the first of the two.
            if (intrf.RelayList.Count == 2)
            {
                intrf.RelayList[0].IntellectType = Utils.GetRelayType(parentObj.IntellectType);
                message = intrf.RelayList[0].GetCreateObjectMessage(parentObj.IntellectId);
                SendMsg(ref message);
                if (parentObj.IntellectType != ObjectTypes.HID_E400)/// >> !!remove relay if type e400
                {
                    intrf.RelayList[1].IntellectType = Utils.GetRelayType(parentObj.IntellectType);
                    message = intrf.RelayList[1].GetCreateObjectMessage(parentObj.IntellectId);
                    SendMsg(ref message);
                }
            }
            // e-400 e-4200
            message = intrf.Reader1.GetCreateObjectMessage(parentObj.IntellectId);
            SendMsg(ref message);
            // An E400 has a single door and a single reader, so the second door, its strike relay
            // and the second reader are skipped.
            if (parentObj.IntellectType != ObjectTypes.HID_E400)
            {
                // v2000
                message = intrf.Door2.GetCreateObjectMessage(parentObj.IntellectId);
                SendMsg(ref message);
                message = intrf.Door2.DoorStrikeRelay.GetCreateObjectMessage(intrf.Door2.IntellectId);
                SendMsg(ref message);
                message = intrf.Reader2.GetCreateObjectMessage(parentObj.IntellectId);
                SendMsg(ref message);
            }

            Log.DebugFormat("< {0}", IntellectId);
        }

        /// <summary>
        /// Gives host ids to controllers and their children before getConfiguration sends create
        /// messages.
        /// </summary>
        private void setIntellectID(List<VertX_Controller> controllersList)
        {
            Log.DebugFormat("> {0}", IntellectId);
            for (int i = 0; i < controllersList.Count; i++)
            {
                // Existing ids are kept. A missing id gets the lowest number n from 1 up whose
                // generated id is not used by a controller of the same type. For example, with 1
                // and 2 taken the controller gets 3. The controllers in the list are also in
                // Controllers, so the next search sees an id assigned just before it.
                if (string.IsNullOrEmpty(controllersList[i].IntellectId))
                {
                    int controllerID = 1;
                    while (Controllers.Values.Any(c => c.IntellectType == controllersList[i].IntellectType && c.IntellectId == Utils.CreateIntellectID(IntellectId, controllerID)))
                        controllerID++;
                    controllersList[i].IntellectId = Utils.CreateIntellectID(IntellectId, controllerID);
                }

                // Keypads are numbered from 1 under their controller on every read, and their type
                // comes from the controller type.
                for (int j = 0; j < controllersList[i].KeypadList.Count; j++)
                {
                    controllersList[i].KeypadList[j].IntellectId = Utils.CreateIntellectID(controllersList[i].IntellectId, j + 1);
                    controllersList[i].KeypadList[j].IntellectType = Utils.GetKeypadType(controllersList[i].IntellectType);
                }
            }

            // In a V1000 controller, each interface type is numbered separately from 1. Interfaces
            // of different types can therefore share an id and are told apart by type.
            foreach (VertX_V1000_Controller controller in controllersList.Where(p => p.IntellectType == ObjectTypes.HID_V1000).Select(t => (VertX_V1000_Controller)t).ToList())
            {
                setInterfaceID(controller.InterfaceList.Where(p => p.IntellectType == ObjectTypes.HID_V1000_V100).ToList(), controller.IntellectId);
                setInterfaceID(controller.InterfaceList.Where(p => p.IntellectType == ObjectTypes.HID_V1000_V200).ToList(), controller.IntellectId);
                setInterfaceID(controller.InterfaceList.Where(p => p.IntellectType == ObjectTypes.HID_V1000_V300).ToList(), controller.IntellectId);

                // On a V1000 controller, inputs and relays are numbered by their own Number
                // property under the controller id.
                controller.InputPoint1.IntellectId = Utils.CreateIntellectID(controller.IntellectId, controller.InputPoint1.Number);
                controller.InputPoint2.IntellectId = Utils.CreateIntellectID(controller.IntellectId, controller.InputPoint2.Number);

                controller.Relay1.IntellectId = Utils.CreateIntellectID(controller.IntellectId, controller.Relay1.Number);
                controller.Relay2.IntellectId = Utils.CreateIntellectID(controller.IntellectId, controller.Relay2.Number);

                controller.Relay1.IntellectType = ObjectTypes.HID_V1000_RELAY;
                controller.Relay2.IntellectType = ObjectTypes.HID_V1000_RELAY;
                controller.InputPoint1.IntellectType = ObjectTypes.HID_V1000_IN;
                controller.InputPoint2.IntellectType = ObjectTypes.HID_V1000_IN;
            }

            foreach (VertX_V2000_Controller v2000Controller in controllersList.Where(p => p.IntellectType == ObjectTypes.HID_V2000).Select(t => t as VertX_V2000_Controller).ToList())
            {
                setV100InterfaceChildID(v2000Controller.Interface, v2000Controller.IntellectId);
            }

            foreach (VertX_E400_Controller e5000 in controllersList.Where(p => p.IntellectType == ObjectTypes.HID_E400).Select(t => t as VertX_E400_Controller).ToList())
            {
                setE400V100InterfaceChildID(e5000.Interface, e5000.IntellectId);
            }

            Log.DebugFormat("< {0}", IntellectId);
        }

        /// <summary>
        /// An E400 uses one relay numbered 1, one door, one reader and the door's strike relay
        /// numbered 1 under the door. RelayList must contain at least one entry.
        /// </summary>
        private void setE400V100InterfaceChildID(VertX_V100_Interface intrf, string parentID)
        {
            intrf.RelayList[0].IntellectId = Utils.CreateIntellectID(parentID, 1);
            intrf.Door1.IntellectId = Utils.CreateIntellectID(parentID, intrf.Door1.Address);
            intrf.Reader1.IntellectId = Utils.CreateIntellectID(parentID, intrf.Reader1.Number);
            intrf.Door1.DoorStrikeRelay.IntellectId = Utils.CreateIntellectID(intrf.Door1.IntellectId, 1);
        }

        /// <summary>
        /// Relays are numbered from 1 in list order, doors by Address and readers by Number. Each
        /// strike relay gets 1 under its door's id.
        /// </summary>
        private void setV100InterfaceChildID(VertX_V100_Interface intrf, string parentID)
        {
            int relayID = 1;
            intrf.RelayList.ForEach(p => { p.IntellectId = Utils.CreateIntellectID(parentID, relayID++); });
            intrf.Door1.IntellectId = Utils.CreateIntellectID(parentID, intrf.Door1.Address);
            intrf.Door2.IntellectId = Utils.CreateIntellectID(parentID, intrf.Door2.Address);
            intrf.Reader1.IntellectId = Utils.CreateIntellectID(parentID, intrf.Reader1.Number);
            intrf.Reader2.IntellectId = Utils.CreateIntellectID(parentID, intrf.Reader2.Number);
            intrf.Door1.DoorStrikeRelay.IntellectId = Utils.CreateIntellectID(intrf.Door1.IntellectId, 1);
            intrf.Door2.DoorStrikeRelay.IntellectId = Utils.CreateIntellectID(intrf.Door2.IntellectId, 1);
        }

        /// <summary>
        /// V200 and V300 interfaces number their relays and inputs by each item's own Number under
        /// the interface id.
        /// </summary>
        private void setV200V300InterfacesChildID(List<VertX_Interface> interfaces)
        {
            foreach (VertX_Interface intrf in interfaces)
            {
                intrf.RelayList.ForEach(p => { p.IntellectId = Utils.CreateIntellectID(intrf.IntellectId, p.Number); });
                intrf.InputPointList.ForEach(p => { p.IntellectId = Utils.CreateIntellectID(intrf.IntellectId, p.Number); });
            }
        }

        /// <summary>
        /// Numbers the interfaces from 1 in list order and then numbers their children. A list made
        /// only of V100 interfaces takes the V100 branch, and an empty list also passes All and
        /// does nothing.
        /// </summary>
        private void setInterfaceID(List<VertX_Interface> interfaces, string parentID)
        {
            int interfaceID = 1;
            interfaces.ForEach(p => { p.IntellectId = Utils.CreateIntellectID(parentID, interfaceID++); });
            if (interfaces.All(p => p.IntellectType == ObjectTypes.HID_V1000_V100))
            {
                interfaces.Select(p => p as VertX_V100_Interface).ToList().ForEach(p => setV100InterfaceChildID(p, p.IntellectId));
                return;
            }
            setV200V300InterfacesChildID(interfaces);
        }

        /// <summary>
        /// Runs on the reader thread started by readConfig. It rebuilds the controllers in the
        /// HereIAm list, waits for them to connect or for the timer, and then re-creates their host
        /// objects.
        /// </summary>
        private void getConfiguration()
        {
            Log.DebugFormat("> {0}", IntellectId);
            _inputOutputReadingTimer.Stop();
            ConfigReadingMode = true;
            Log.DebugFormat("{0} _getAllConfig is OFF", IntellectId);
            // Controllers that are about to be read are first reported as disconnected, their
            // child objects are deleted, and they are removed from Controllers.
            var removeControllers = Controllers.Values.Where(p => HereIAmControllers.ContainsKey(p.MAC)).ToList();
            
            //delete objects
            foreach (VertX_Controller controller in removeControllers)
            {
                Msg msg = new Msg(controller.IntellectType, controller.IntellectId, "STATE_DISCONNECT", string.Empty);
                SendMsg(ref msg);
                controller.DeleteChildObjects();
            }
            removeControllers.ForEach(c =>
            {
                VertX_Controller scontroller;
                Controllers.TryRemove(c.MAC, out scontroller);
            });
            // Fresh objects are built from the HereIAm entries, taking their type and id. TryAdd
            // keeps an existing entry with the same MAC.
            foreach (VertX_Controller controllerh in HereIAmControllers.Values.Select(c => VertX_Controller.GetController(c.MAC, c.IntellectType, c.IntellectId, this)).Where(cc => cc != null))
                Controllers.TryAdd(controllerh.MAC, controllerh);

            foreach (VertX_Controller c in Controllers.Values)
            {
                VertX_Controller controllerConnected;
                if (HereIAmControllers.TryGetValue(c.MAC, out controllerConnected))
                {
                    // Connection state is copied from the HereIAm entry before the read, because a
                    // fresh object from GetController carries none.
                    c.IsConnected = controllerConnected.IsConnected;
                    processControllerConnectedForReading(c);
                }
            }

            // Blocks until the timer expires or every awaited controller is connected. If the loop
            // above already set the event, the wait returns at once.
            _configWaitHandle.WaitOne();
            // Only controllers that are connected, were read without failure and are in the
            // HereIAm list go on. If none qualify, CONFIG_READ_FAIL is sent.
            List<VertX_Controller> controllers = Controllers.Values.Where(p => p.IsConnected && !p.IsConfigReadingFailed && HereIAmControllers.ContainsKey(p.MAC)).ToList();
            if (controllers.Count() == 0)
            {
                ConfigReadingMode = false;
                sendIntellectMessage("CONFIG_READ_FAIL");
                return;
            }
            // Ids have to be assigned before any create message is built, because every message
            // carries the object's id and its parent's id.
            setIntellectID(controllers);//write intellect id values

            foreach (VertX_Controller controller in controllers)
            {
                Msg message = controller.GetCreateObjectMessage(IntellectId);
                SendMsg(ref message);
                // CLEAR_CACHE follows each controller's create message; after it come the
                // controller's keypads.
                Msg msg = new Msg(controller.IntellectType, controller.IntellectId, "CLEAR_CACHE", string.Empty);
                SendMsg(ref msg);
                foreach (Keypad k in controller.KeypadList)
                {
                    Msg message2 = k.GetCreateObjectMessage(controller.IntellectId);
                    SendMsg(ref message2);
                }
            }

            // Children are created by family after all controllers exist: V2000 and E400 through
            // createInterfaceObjects, and V1000 relays, inputs, interfaces and interface children
            // inline.
            var v2000Controllers = controllers.Where(p => p.IntellectType == ObjectTypes.HID_V2000).Select(t => (VertX_V2000_Controller)t).ToList();
            foreach (VertX_V2000_Controller controller in v2000Controllers)
            {
                createInterfaceObjects(controller.Interface, controller);
            }

            var e400Controllers = controllers.Where(p => p.IntellectType == ObjectTypes.HID_E400).Select(t => (VertX_E400_Controller)t).ToList();
            foreach (VertX_E400_Controller controller in e400Controllers)
            {
                createInterfaceObjects(controller.Interface, controller);
            }
            //V1000 and interfaces
            var v1000Controllers = controllers.Where(p => p.IntellectType == ObjectTypes.HID_V1000).Select(t => (VertX_V1000_Controller)t).ToList();
            foreach (VertX_V1000_Controller controller in v1000Controllers)
            {
                Msg message = controller.Relay1.GetCreateObjectMessage(controller.IntellectId);
                SendMsg(ref message);
                message = controller.Relay2.GetCreateObjectMessage(controller.IntellectId);
                SendMsg(ref message);
                message = controller.InputPoint1.GetCreateObjectMessage(controller.IntellectId);
                SendMsg(ref message);
                message = controller.InputPoint2.GetCreateObjectMessage(controller.IntellectId);
                SendMsg(ref message);

                foreach (var interf in controller.InterfaceList)
                {
                    message = interf.GetCreateObjectMessage(controller.IntellectId);
                    SendMsg(ref message);
                }

                var v100Interfaces = controller.InterfaceList.Where(p => p.IntellectType == ObjectTypes.HID_V1000_V100).Select(t => (VertX_V100_Interface)t).ToList();
                foreach (var interf in v100Interfaces)
                {
                    createInterfaceObjects(interf, interf);
                }

                var v2100_3000_Interfaces = controller.InterfaceList.Where(p => p.IntellectType != ObjectTypes.HID_V1000_V100);
                foreach (var interf in v2100_3000_Interfaces)
                {
                    foreach (Relay relay in interf.RelayList)
                    {
                        // Each relay's type is set from its interface's type just before its
                        // create message, because the parser does not fill it.
                        relay.IntellectType = Utils.GetRelayType(interf.IntellectType);
                        message = relay.GetCreateObjectMessage(interf.IntellectId);
                        SendMsg(ref message);
                    }
                    foreach (InputPoint inputPoint in interf.InputPointList)
                    {
                        message = inputPoint.GetCreateObjectMessage(interf.IntellectId);
                        SendMsg(ref message);
                    }
                }
            }

            // Inputs, outputs and elevator settings are read only after every object exists, so
            // any state messages that result refer to created objects.
            foreach (VertX_Controller controller in controllers)
            {
                controller.InitializeInputs();
                controller.InitializeOutputs();
                ConfigUtils.SetElevatorParams(controller);
                if (controller.ControllerElevator != null)
                {
                    Msg message = controller.ControllerElevator.GetCreateObjectMessage(controller.IntellectId);
                    SendIntellectMessage(message);
                }
                // A failed EEPROM read is reported to the controller object as INTERF_EEPR_FAIL.
                if (controller.IsEEPROMReadingFailed)
                {
                    SendIntellectMessage(controller.IntellectType, controller.IntellectId, "INTERF_EEPR_FAIL");
                }
            }
            // Reading mode ends before polling restarts. After this, OnMessage accepts messages
            // again.
            ConfigReadingMode = false;
            _inputOutputReadingTimer.Start();
            sendIntellectMessage("CONFIG_READ_END");
            Log.DebugFormat("> {0}", IntellectId);
        }

        /// <summary>
        /// Holidays, schedules and access levels are replaced as a whole by
        /// createAccessPermissions; only cards are merged.
        /// </summary>
        internal IEnumerable<Holiday> Holidays { get; private set; }

        internal IEnumerable<Schedule> Schedules { get; private set; }

        internal IEnumerable<AccessLevel> AccessLevels { get; private set; }

        /// <summary>
        /// Cards known to this object. SETUP_PERSON replaces entries by UniqueID, and ACCESS_DATA
        /// merges new ones in.
        /// </summary>
        internal List<Card> Cards { get; set; }

        internal List<string> Regions { get; set; }

        /// <summary>
        /// Updates only the sections present in the message. The order matters: access levels are
        /// built from the current Schedules, and cards from the current AccessLevels, so one
        /// message with both time_zones and access_levels uses the new schedules.
        /// </summary>
        private void createAccessPermissions(Msg message)
        {
            if (message.ContainsParam("holidays"))
            {
                Log.DebugFormat("parsing holidays {0}", message.GetParam("holidays"));
                Holidays = ConfigUtils.CreateHolidayData(message).ToList();
                Log.Debug("got holidays");
            }
            if (message.ContainsParam("time_zones"))//time_zones
            {
                Log.DebugFormat("parsing schedules {0}", message.GetParam("time_zones"));
                Schedules = ConfigUtils.CreateScheduleData(message).ToList();
                Log.Debug("got schedules");
            }
            if (message.ContainsParam("access_levels"))//access_levels
            {
                Log.DebugFormat("parsing access levels {0}", message.GetParam("access_levels"));
                AccessLevels = ConfigUtils.CreateAccessLevelData(message, Controllers.Values, Schedules).ToList();
                Log.Debug("got access levels");
            }
            if (message.ContainsParam("accounts"))//accounts
            {
                Log.DebugFormat("parsing accounts {0}", message.GetParam("accounts"));
                // Parsed cards are merged into the existing list rather than replacing it.
                ConfigUtils.MergeCardLists(Cards, ConfigUtils.CreateCardsData(message, AccessLevels).ToList());
                Log.Debug("got accounts");
            }
        }

        /// <summary>
        /// Creates a controller from an INIT or ENABLE_OBJ message for an unknown controller
        /// object, using the short form of the "mac" parameter.
        /// </summary>
        private VertX_Controller createController(Msg message)
        {
            Log.DebugFormat("> {0}", IntellectId);

            VertX_Controller newController = VertX_Controller.GetController(Utils.GetShortMAC(message.GetParam("mac").Trim()), message.SourceType, message.SourceId, this);

            if (newController != null)
            {
                // A controller with the same MAC is replaced.
                Controllers[newController.MAC] = newController;
                // The new object starts as disconnected. OnMessage marks it connected right
                // afterwards if the HereIAm entry for its MAC is connected.
                SendIntellectMessage(message.SourceType, message.SourceId, "STATE_DISCONNECT");
                // The triggering message is passed on, so the controller applies its own INIT or
                // ENABLE_OBJ parameters.
                newController.OnMessage(message);
            }
            else
            {
                Log.WarnFormat("Unsupported controller {0}", message.ToString());
            }

            Log.DebugFormat("< {0} ok", IntellectId);
            return newController;
        }

        /// <summary>
        /// Handles actions addressed to this object. Polling is paused for the duration, and the
        /// actions work on either an explicit controller list or, for some of them, all
        /// controllers.
        /// </summary>
        private void processMessage(Msg message)
        {
            Log.DebugFormat("> {0}: {1}", IntellectId, message.ToString());
            List<VertX_Controller> controllers = new List<VertX_Controller>();
            int controllersCount = 0;

            _inputOutputReadingTimer.Stop();

            // An explicit list arrives as a count plus an id and a type parameter per index. With
            // a count of 2, indexes 0 and 1 are read, and only controllers matching both id and
            // type are kept.
            if (message.ContainsParam(String.Format("OBJECTS.{0}.{1}", IntellectParamNames.type, IntellectParamNames.count)))
            {
                Log.DebugFormat("{0}: message to several controllers", IntellectId);
                controllersCount = message.GetParamAsInt32(String.Format("OBJECTS.{0}.{1}", IntellectParamNames.type, IntellectParamNames.count));
                List<Tuple<string, string>> controllersParams = new List<Tuple<string, string>>();
                for (int i = 0; i < controllersCount; i++)
                    controllersParams.Add(new Tuple<string, string>(message.GetParam(String.Format("OBJECTS.{0}.{1}", IntellectParamNames.id, i)), message.GetParam(String.Format("OBJECTS.{0}.{1}", IntellectParamNames.type, i))));
                controllers = Controllers.Values.Where(p => controllersParams.Exists(t => t.Item1 == p.IntellectId && t.Item2 == p.IntellectType)).ToList();
                Log.DebugFormat("{0}: {1} controllers exist to process message", IntellectId, controllers.Count);
            }
            switch (message.Action)
            {
                // DELETE returns without restarting polling; Release closes the timers.
                case "DELETE":
                    Release();
                    return;
                //controller specific messages
                case "SET_TIME":
                    {
                        // With no explicit list, every configured controller gets the time,
                        // including disconnected ones.
                        if (controllers.Count() == 0)
                            controllers.AddRange(Controllers.Values);
                        if (_isInitialized)
                        {
                            foreach (var c in controllers)
                                c.SetTime();
                        }
                        else
                        {
                            sendIntellectMessage("GENERAL_FAILURE");
                            Log.WarnFormat("{0}: can not write time, dll not initialized", IntellectId);
                        }
                    }
                    break;
                case "RESET_COMM":
                    // RESET_COMM works only on an explicit list; with none, nothing is reset.
                    if (_isInitialized)
                    {
                        foreach (var c in controllers)
                        {
                            int res = VertXDLL.ResetThread(c.MAC);
                            processResult(res, true, c);
                        }
                    }
                    else
                    {
                        sendIntellectMessage("GENERAL_FAILURE");
                        Log.WarnFormat("{0}: can not reset communication, dll not initialized", IntellectId);
                    }
                    break;
                // After parameters are set, the host is asked to send access data, which arrives
                // as ACCESS_DATA.
                case "INIT":
                    setParams(message);
                    sendIntellectMessage("SEND_ACCESS_DATA");
                    break;
                case "SET_PARAMS":
                    {
                        setParams(message);
                        break;
                    }
                case "ACCESS_DATA":
                    createAccessPermissions(message);
                    break;
                // readConfig only starts the background read. CONFIG_READ_END or CONFIG_READ_FAIL
                // is sent later.
                case "READ_CFG":
                    Log.DebugFormat("{0}: read config started", IntellectId);
                    if (!_isInitialized)
                    {
                        Log.WarnFormat("{0}: configuration can not be read, dll is not initialized", IntellectId);
                        sendIntellectMessage("CONFIG_READ_FAIL");
                    }
                    else
                        readConfig(controllers);
                    break;
                case "WRITE_SCM":
                    // Access data is stored even while the library is not initialized, but it is
                    // written only to connected controllers.
                    createAccessPermissions(message);
                    if (_isInitialized)
                    {
                        if (controllers.Count() == 0)
                            controllers.AddRange(Controllers.Values);
                        foreach (var c in controllers.Where(p => p.IsConnected))
                            c.WriteSCM();
                    }
                    else
                    {
                        sendIntellectMessage("GENERAL_FAILURE");
                        Log.WarnFormat("{0}: can not write access control settings, dll not initialized", IntellectId);
                    }
                    break;
                case "SETUP_PERSON":
                case "SETUP_DELPERSON":
                    // A delete that carries core_reassign 1 is skipped, and the method returns
                    // before polling is restarted.
                    if (message.Action == "SETUP_DELPERSON" && message.GetParamAsInt32("core_reassign") == 1) {
                        Log.InfoFormat("skipping intermediate setup_delperson {0}", message);
                        return;
                    }
                    // Deleting a person is handled like locking one: the card leaves the
                    // controllers but stays in Cards.
                    bool is_locked = message.GetParam("is_locked") == "1" || message.Action == "SETUP_DELPERSON";

                    Card card = ConfigUtils.CreateCardData(message, AccessLevels);
                    Card oldCard = Cards.FirstOrDefault(c => c.UniqueID == card.UniqueID);
                    
                    if (oldCard != null) {
                        Log.DebugFormat("card with given id exists: {0} (card num {1})", oldCard, oldCard.CardNumber);
                        // The old entry is removed first, so Cards keeps at most one card per
                        // UniqueID after the add below.
                        Cards.Remove(oldCard); // dirty, but NEEDED!!!
                    }

                    Cards.Add(card);

                    if (_isInitialized)
                    {
                        Log.DebugFormat("trying to update card {0} (old card {1})", card, oldCard);
                        // Only connected controllers that use dynamic updates receive the change.
                        // A locked card that had no earlier entry is stored but sent nowhere.
                        foreach (var c in Controllers.Values.Where(p => p.IsConnected && p.UseDynamic))
                        {
                            if (is_locked)
                            {
                                if (oldCard != null) // just remove
                                    c.UpdatePerson(oldCard, true);
                            }
                            else
                                c.UpdatePerson(card, false);
                        }
                    }
                    else
                    {
                        Log.InfoFormat("< skipping dynamic card update {0} (old card {1}): dll not initialized", card, oldCard);
                    }
                    break;
                case "WRITE_CONFIG":
                    if (_isInitialized)
                    {
                        // The flag makes the connect and HereIAm callbacks return early during the
                        // synchronous writes below, and it is cleared when they finish.
                        _configWritingMode = true;
                        if (controllers.Count() == 0)
                            controllers.AddRange(Controllers.Values);
                        foreach (var c in controllers.Where(p => p.IsConnected))
                            c.WriteConfig();
                        _configWritingMode = false;
                    }
                    else
                    {
                        sendIntellectMessage("GENERAL_FAILURE");
                        Log.WarnFormat("{0}: can not write configuration, dll not initialized", IntellectId);
                    }
                    break;
                case "RESTART_TASK":
                    if (_isInitialized)
                    {
                        foreach (var c in controllers)
                        {
                            // A controller_task of 0 restarts nothing.
                            var task = message.GetParamAsInt32("controller_task");
                            if (task != 0)
                                c.RestartTasks(new[] { task });
                        }
                    }
                    else
                    {
                        sendIntellectMessage("GENERAL_FAILURE");
                        Log.WarnFormat("{0}: can not restart tasks, dll not initialized", IntellectId);
                    }
                    break;
                case "DISABLE_OBJ":
                    //skip updating objects in Intellect
                    Log.DebugFormat("{0}: disabling object", IntellectId);
                    // Disabling only sets the flag. Since polling restarts only when not disabled,
                    // it stays stopped until ENABLE_OBJ.
                    _disabled = true;
                    break;
                case "ENABLE_OBJ":
                    Log.DebugFormat("{0}: enabling object", IntellectId);
                    _disabled = false;
                    // Enabling reapplies the parameters, which re-initializes the library when the
                    // port has changed.
                    setParams(message);
                    break;
                default:
                    Log.WarnFormat("{0}: unknown action {1}", IntellectId, message.ToString());
                    break;
            }

            if (!_disabled)
                _inputOutputReadingTimer.Start();

            Log.DebugFormat("< {0} ok", IntellectId);
        }

        /// <summary>
        /// Fixes the set of controllers to read and then starts getConfiguration on a background
        /// thread. An empty set ends at once with CONFIG_READ_END.
        /// </summary>
        private void readConfig(List<VertX_Controller> controllers)
        {
            // The flag is set before the HereIAm list is rebuilt, so addHereIAmController ignores
            // announcements while that happens.
            ConfigReadingMode = true;
            Log.DebugFormat("{0} read config: fixing HereIAm list", IntellectId);

            // With an explicit list, the HereIAm list becomes only its connected controllers.
            // Without one, connected configured controllers are added to the existing list or
            // marked connected in it.
            if (controllers.Count != 0)
                HereIAmControllers = new ConcurrentDictionary<string, VertX_Controller>(controllers.Where(p => p.IsConnected).ToDictionary(c => c.MAC));
            else
                foreach (VertX_Controller connectedC in Controllers.Values.Where(c => c.IsConnected))
                {
                    VertX_Controller controllerh;
                    if (HereIAmControllers.TryGetValue(connectedC.MAC, out controllerh))
                    {
                        Log.DebugFormat("setting connected to true for {0}", controllerh.MAC);
                        controllerh.IsConnected = true;
                    }
                    else
                    {
                        Log.DebugFormat("adding new hereIAm Controller {0} {1} because it is connected", connectedC.MAC, connectedC.IntellectType);
                        HereIAmControllers[connectedC.MAC] = connectedC;
                    }
                }

            int controllersForReading = HereIAmControllers.Count;
            if (controllersForReading != 0)
            {
                // The budget grows with the number of controllers; for example, 3 controllers with
                // a 20 s config_timeout give 60000 ms. AutoReset false makes it fire only once.
                _configTimer = new Timer(controllersForReading * _configTimeout);
                _configTimer.AutoReset = false;
                _configTimer.Elapsed += configTimer_Elapsed;
                _configTimer.Start();

                _configurationReader = new Thread(getConfiguration);
                // As a background thread, the reader does not keep the process alive when it shuts
                // down.
                _configurationReader.IsBackground = true;
                Log.DebugFormat("{0} read config: reading started", IntellectId);
                _configurationReader.Start();
            }
            else
            {
                Log.DebugFormat("{0} read config: HereIAm list is empty; nothing to read", IntellectId);
                ConfigReadingMode = false;
                sendIntellectMessage("CONFIG_READ_END");
            }
        }

        /// <summary>
        /// Sends an action with no parameters to any object through SendMsg. Controllers use this
        /// overload and the ones after it.
        /// </summary>
        internal void SendIntellectMessage(string sourceType, string sourceId, string action)
        {
            Msg msg = new Msg(sourceType, sourceId, action, string.Empty);
            SendMsg(ref msg);
        }

        /// <summary>
        /// Same as above, but adds param0, such as the MAC sent with READ_INTERFACE.
        /// </summary>
        internal void SendIntellectMessage(string sourceType, string sourceId, string action, string param0)
        {
            Msg msg = new Msg(sourceType, sourceId, action, string.Empty);
            msg.SetParam("param0", param0);
            SendMsg(ref msg);
        }

        internal void SendIntellectMessage(Msg message)
        {
            SendMsg(ref message);
        }

        /// <summary>
        /// Sends an action addressed to this object, with the type "HID" and this object's id.
        /// </summary>
        private void sendIntellectMessage(string action)
        {
            SendIntellectMessage("HID", IntellectId, action);
        }

        /// <summary>
        /// Entry point for host messages. It accepts only messages whose first id level equals this
        /// object's id and whose type is valid.
        /// </summary>
        public override void OnMessage(ref Msg message)
        {
            // Every message is dropped while a configuration read runs, including messages to
            // controllers.
            if (ConfigReadingMode)
            {
                Log.InfoFormat("< {0}: ConfigReadingMode is on, {1}", IntellectId, message.ToString());
                return;
            }
            if (Utils.GetIntellectId(message.SourceId, 1) != IntellectId || !ObjectTypes.IsValidType(message.SourceType))
            {
                Log.InfoFormat("< {0}: not valid message source {1}", IntellectId, message);
                return;
            }

            // Only a message carrying exactly this object's id with an HID type goes to
            // processMessage. Anything else is treated as aimed at a controller or its children.
            if (message.SourceId == IntellectId && ObjectTypes.IsHID(message.SourceType))
            {
                processMessage(message);
            }
            else
            {
                // The second id level and the parent controller type identify the owning
                // controller, so messages to doors, relays or inputs reach their controller.
                string controllerId = Utils.GetIntellectId(message.SourceId, 2);
                string controllerType = Utils.GetParentControllerType(message.SourceType);
                VertX_Controller controller = Controllers.Values.FirstOrDefault(c => c.IntellectId == controllerId && c.IntellectType == controllerType); // find controller
                if (controller != null)
                    controller.OnMessage(message);
                else if ((message.Action == "INIT" || message.Action == "ENABLE_OBJ") && ObjectTypes.IsController(message.SourceType))
                    controller = createController(message);
                else
                {
                    Log.InfoFormat("{0}: message to unknown controller {1}", IntellectId, message.ToString());
                }

                VertX_Controller ch;
                // A configured controller that is still offline is marked connected when its MAC
                // is connected in the HereIAm list. This covers controllers that connected before
                // the host configured them.
                if (controller != null && !String.IsNullOrWhiteSpace(controller.MAC) && !controller.IsConnected && HereIAmControllers.TryGetValue(controller.MAC, out ch) && ch.IsConnected)
                {
                    Log.DebugFormat("{0}: setting connected to true cause MAC {1} exists in HERE_I_AM list", IntellectId, controller.MAC);
                    controller.IsConnected = true;
                    if (!ConfigReadingMode)
                    {
                        Msg msg = new Msg(controller.IntellectType, controller.IntellectId, "STATE_CONNECTED", string.Empty);
                        SendMsg(ref msg);
                    }
                }
            }

            // Controllers without a host id are purged after each message, but never during a
            // read, when getConfiguration still holds entries whose ids are only assigned later.
            if (!ConfigReadingMode)
                Controllers.Where(kvp => String.IsNullOrEmpty(kvp.Value.IntellectId)).Select(kvp => kvp.Key).ToList().ForEach(mac => {
                        VertX_Controller c;
                        Controllers.TryRemove(mac, out c);
                    });
        }

        /// <summary>
        /// Closes both timers if they exist. _configTimer exists only once a configuration read has
        /// been started.
        /// </summary>
        public override void Release()
        {
            Log.DebugFormat("> {0}", IntellectId);

            if (_configTimer != null)
                _configTimer.Close();
            if (_inputOutputReadingTimer != null)
                _inputOutputReadingTimer.Close();

            Log.DebugFormat("< {0} ok", IntellectId);
        }
    }
}
