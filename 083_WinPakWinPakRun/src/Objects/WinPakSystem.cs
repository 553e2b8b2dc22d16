/*
 * Drives a WinPak access-control installation from Intellect messages and turns WinPak
 * notifications back into Intellect events. OnMessage only queues each message. A WINPAK INIT
 * starts a worker thread, and that thread alone handles the queue. Each pass of the worker takes
 * at most one message and then either drains the event XML queued by the communication-server
 * callback or tries to reconnect. Now and then it also polls device states. Person, card and
 * access-level work goes through a separate NCI application COM object that is logged in and out
 * for every operation. The cardholder and level id maps are saved back into the driver object's
 * own parameters.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using NCIHelperLib;
using JaldeRen;

namespace WinPak.WinPakRun.Objects
{
    public class WinPakSystem
    {
        /// <summary>
        /// Length that sync cuts device names to for the Intellect "name" parameter; the full name
        /// is kept separately in _winpak_name.
        /// </summary>
        private const int MAX_NAME_LENGTH = 60;

        /// <summary>
        /// Element names looked up in the event XML that the communication-server callback
        /// delivers; NLZ must be the root element.
        /// </summary>
        private const string NLZ = "NLZ";
        private const string EventID = "EventID";
        private const string HID = "HID";
        private const string Message = "Message";
        private const string ADV_Status = "ADV_Status";
        private const string ADV_Hid = "ADV_Hid";
        private const string DATE = "Date";
        private const string TIME = "Time";
        private const string CARD_NUMBER = "CardNumber";
        private const string POINT = "Point";

        private readonly ConcurrentQueue<Msg> _commandQueue = new ConcurrentQueue<Msg>();
        /// <summary>
        /// Child objects built from INIT messages for non-driver objects; looked up by IntellectId
        /// for commands and by the _winpak_id parameter for incoming events.
        /// </summary>
        private readonly List<Child> _children = new List<Child>();
        /// <summary>
        /// Wraps the host callback with source type WINPAK and this driver's id; every
        /// command-start/done/fail, state and event message goes out through it.
        /// </summary>
        private readonly MyEventSender _eventSender;
        private readonly string _intellectId;

        /// <summary>
        /// The driver's INIT message, kept as its parameter store (_login, _password, _account,
        /// _persons, _upd_state_int). savePersonsMap also writes _persons back into it.
        /// </summary>
        private Msg _parameters;
        /// <summary>
        /// Time of the last readStates pass; compared with _upd_state_int seconds in the worker
        /// loop.
        /// </summary>
        private DateTime _lastStateUpdateDt = DateTime.Now;

        private Thread _thread;
        /// <summary>
        /// Set by Stop from another thread and read by the worker loop, hence volatile.
        /// </summary>
        private volatile bool _stopThread;

        private ChildBuilder _builder = new ChildBuilder();

        /// <summary>
        /// Communication-server COM object and its callback; both are created together in
        /// connectCommunicationServer and set to null together in logout, so a null here forces
        /// recreation.
        /// </summary>
        private Accw.MTSCBServer _communicationServer;
        private WPAVCallBackImpl _callback;
        /// <summary>
        /// Link to the communication server; only updateCommunicationServerState changes it, and
        /// only LINK_SET lets commands, event parsing and state polling run.
        /// </summary>
        private LinkState _comServerLinkState;

        /// <summary>
        /// NCI application COM object for accounts, devices, access levels and cardholders; login
        /// creates it when it is null, and nciApplicationLogout releases it and sets it to null.
        /// </summary>
        private Application _nciApplication;

        /// <summary>
        /// Maps a door-mode action name to the numeric mode passed to DoorModeByHID;
        /// handleChildReact also uses key membership to decide whether an action is a door-mode
        /// command.
        /// </summary>
        private readonly Dictionary<string, int> DoorModes = new Dictionary<string, int>
        {
            {"MODE_DISABLE", 1},
            {"MODE_UNLOCK", 2},
            {"MODE_LOCKED", 3},
            {"MODE_SITE_CODE", 4},
            {"MODE_CARD", 5},
            {"MODE_PIN", 6},
            {"MODE_CARD_AND_PIN", 7},
            {"MODE_CARD_OR_PIN", 8},
        };

        /// <summary>
        /// For each Intellect object type, the WinPak device-type codes that map to it. The lists
        /// do not overlap, so a code resolves to at most one type. Codes in no list, for example 11
        /// or 35, cannot be synced.
        /// </summary>
        private readonly Dictionary<string, List<int>> IntellectToWinPakType
            = new Dictionary<string, List<int>>
            {
                {"HID_SERVER", new List<int>{1,2,3,4,5,6,7,8,9}},
                {"END_HID_SERVER", new List<int>{10}},
                {"HID_LOOP", new List<int>{12,13,14,15,16,17,18,19,20,21}},
                {"HID_PANEL", new List<int>{22,23,24,25,26,27,28,29}},
                {"HID_INPUT", new List<int>{30,31,32,33,34}},
                {"HID_OUTPUT", new List<int>{40,41,42,43}},
                {"HID_ENTRANCE", new List<int>{50,51,52,53}},
                {"HID_CCTV", new List<int>{60,61,71}},
                {"HID_MODEM_POOL", new List<int>{80,81,82}},
                {"END_HID_MODEM_POOL", new List<int>{83,84}},
                {"HID_EXTERNAL_SYSTEM_LINK", new List<int>{90,91,92,93}},
                {"END_HID_EXTERNAL_SYSTEM_LINK", new List<int>{94}},
                {"HID_PW5000_SIO", new List<int>{95}}
            };

        /// <summary>
        /// Integer options passed to DeleteCardHolder; removeUserInternal passes the DELETE value
        /// for both cards and images.
        /// </summary>
        private enum DeleteCardOptions
        {
            DETACH_CARD = 0,
            DELETE_CARD = 1
        }

        private enum DeleteImageOptions
        {
            DETACH_IMAGE = 0,
            DELETE_IMAGE = 1
        }

        /// <summary>
        /// Access-level id to level name. It is filled from the _access_levels parameter at INIT
        /// and replaced after READ_ACCESS_LEVELS. addUserInternal uses it to name a card's access
        /// level.
        /// </summary>
        private Dictionary<int, string> _levelName = new Dictionary<int, string>();
        /// <summary>
        /// Separator in the _access_levels string, which alternates id and name, e.g.
        /// "1;Day;2;Night".
        /// </summary>
        private const char ACCESS_LEVEL_PARAM_DELIM = ';';
        /// <summary>
        /// Separator in the _persons string, which alternates Intellect user id and WinPak
        /// cardholder id.
        /// </summary>
        private const char PERSONS_SEPARATOR = ' ';

        /// <summary>
        /// Hands messages from the caller of OnMessage to the worker thread, which is its only
        /// consumer.
        /// </summary>
        private ConcurrentQueue<Msg> _msgs = new ConcurrentQueue<Msg>();

        /// <summary>
        /// Maps the numeric EventID of a panel event to the action name of the Intellect event; an
        /// id missing here is sent as its decimal text instead.
        /// </summary>
        private readonly Dictionary<int, string> EventCodesMap =
            new Dictionary<int, string>
        {
            {102,"SERVER_TROUBLE"},
            {103,"CHECK_POINT_OUT_OF_SEQUENCE"},
            {104,"CHECK_POINT_MISSED"},
            {105,"CHECK_POINT_EARLY_ARRIVAL"},
            {106,"CHECK_POINT_LATE_ARRIVAL"},
            {107,"CHECK_POINT_CHECKED"},
            {201,"LOOP_OK"},
            {202,"LOOP_ALARM"},
            {203,"LOOP_REMOTE_DIALUP_SUCCESSFUL"},
            {204,"LOOP_REMOTE_DIALUP_FAILED"},
            {301,"MODEM_POOL_OK"},
            {302,"MODEM_POOL_TROUBLE"},
            {401,"PANEL_COMMUNICATION_ALARM"},
            {402,"PANEL_COMMUNICATION_NORMAL"},
            {403,"AUXILIARY_PORT_ALARM"},
            {404,"AUXILIARY_PORT_NORMAL"},
            {405,"PRIMARY_POWER_FAILURE"},
            {406,"PRIMARY_POWER_NORMAL"},
            {407,"POLL_RESPONSE_ALARM"},
            {408,"POLL_RESPONSE_NORMAL"},
            {409,"TAMPER_SWITCH_ALARM"},
            {410,"TAMPER_SWITCH_NORMAL"},
            {411,"GROUND_FAULT_ALARM"},
            {412,"GROUND_FAULT_NORMAL"},
            {413,"LOW_VOLTAGE_ALARM"},
            {414,"LOW_VOLTAGE_NORMAL"},
            {415,"EXTERNAL_5_VOLT_ALARM"},
            {416,"EXTERNAL_5_VOLT_NORMAL"},
            {417,"PANEL_RESET"},
            {418,"PANEL_CONFIGURATION_ERROR"},
            {419,"INCORRECT_PASSWORD"},
            {420,"PANEL_REMOTE_DIALUP_FAILED"},
            {421,"PANEL_REMOTE_DIALUP_SUCCESSFUL"},
            {422,"UNSUPPORTED_PANEL_VERSION"},
            {423,"UNSUPPORTED_SIO_BOARD_VERSION"},
            {424,"PANEL_RESTARTED"},
            {425,"PANEL_DB_UPDATED"},
            {426,"PANEL_DB_DELETED"},
            {427,"PANEL_COMMON_DB_UPDATED"},
            {428,"PANEL_COMMON_DB_DELETED"},
            {429,"PANEL_TIME_CHANGED"},
            {430,"PANEL_SWITCHED_TO_HYBRID_MODE"},
            {431,"PANEL_PROCESS_WATCHER_RESTATED"},
            {501,"INPUT_ALARM"},
            {502,"INPUT_NORMAL"},
            {503,"INPUT_TROUBLE"},
            {504,"INPUT_TROUBLE_CUT"},
            {505,"INPUT_TROUBLE_SHORT"},
            {506,"AJAR_STATE"},
            {507,"INPUT_EXIT_DELAY"},
            {508,"INPUT_ENTRY_DELAY"},
            {601,"OUTPUT_DEENERGIZED"},
            {602,"OUTPUT_ENERGIZED"},
            {603,"OUTPUT_TROUBLE"},
            {701,"VALID_CARD"},
            {702,"TRACE_CARD"},
            {703,"DOOR_UNLOCKED"},
            {704,"SITE_CODE_VERIFIED_DOOR_NOT_USED"},
            {705,"SITE_CODE_VERIFIED_DOOR_USED"},
            {706,"APB_VIOLATION_DOOR_NOT_USED"},
            {707,"APB_VIOLATION_DOOR_USED"},
            {708,"DURESS_DOOR_NOT_USED"},
            {709,"DURESS_DOOR_USED"},
            {710,"VALID_CARD_DOOR_NOT_USED"},
            {711,"VALID_CARD_DOOR_USED"},
            {712,"HOST_GRANT_DOOR_UNLOCKED"},
            {713,"HOST_GRANT_CARD_DOWNLOADED"},
            {714,"INVALID_TIME_ZONE"},
            {715,"CARD_NOT_FOUND"},
            {716,"INVALID_PIN"},
            {717,"INVALID_SITE_CODE"},
            {718,"ANTIPASSBACK_VIOLATION"},
            {719,"DOOR_NORMAL"},
            {720,"DOOR_FORCED_OPEN"},
            {721,"DOOR_AJAR"},
            {722,"DOOR_TROUBLE"},
            {723,"INVALID_FORMAT"},
            {724,"INVALID_FORMAT_REVERSE_READ"},
            {725,"DOOR_LOCKED"},
            {726,"ISSUE_CODE"},
            {727,"DURESS_REQUEST_DENIED"},
            {728,"NEVER_ALLOWED_AT_THIS_DOOR"},
            {729,"NO_SECOND_CARD_PRESENTED"},
            {730,"FLOOR_CALLED"},
            {731,"FLOOR_SELECTED"},
            {732,"FLOOR_SELECT_TIMEOUT"},
            {733,"FREE_EGRESS_DOOR_NOT_VERIFIED"},
            {734,"FREE_EGRESS_DOOR_NOT_USED"},
            {735,"FREE_EGRESS_DOOR_USED"},
            {736,"HARD_ANTIPASSBACK_VIOLATION"},
            {737,"SOFT_ANTIPASSBACK_VIOLATION"},
            {738,"SITE_CODE_VIOLATION"},
            {739,"DURESS_PIN_ENTERED"},
            {740,"CARD_EXPIRED"},
            {741,"VIP_CARD_FOUND"},
            {742,"SUPERVISOR_CARD_FOUND"},
            {743,"SUPERVISOR_MODE_NOT_ENABLED"},
            {744,"SUPERVISOR_CARD_REQUIRED"},
            {745,"SUPERVISOR_AUTHENTICATED"},
            {746,"SOFT_PIGGYBAGGING"},
            {747,"HARD_PIGGYBAGGING"},
            {748,"SUPERVISOR_MODE_ENABLED"},
            {749,"SUPERVISOR_MODE_DISABLED"},
            {750,"TEMP_CARD_EXPIRED_BY_USAGE_LIMIT"},
            {751,"TEMPORARY_CARD_EXPIRED_BY_DATE"},
            {1001,"BASIC_PANEL_INITIALIZATION_ENDED"},
            {1002,"TIME_DATE_SENDING_ENDED"},
            {1003,"SENDING_CARDS_ENDED"},
            {1004,"SENDING_COMMAND_FILES_ENDED"},
            {1005,"SENDING_HOLIDAYS_ENDED"},
            {1006,"SENDING_TIMEZONES_ENDED"},
            {1007,"SENDING_INPUTS_ENDED"},
            {1008,"SENDING_OUTPUTS_ENDED"},
            {1009,"SENDING_GROUPS_ENDED"},
            {1101,"NETAXS_IO_BOARD_POWER_ALARM"},
            {1102,"NETAXS_IO_BOARD_POWER_NORMAL"},
            {1103,"NETAXS_IO_BOARD_TAMPER_ALARM"},
            {1104,"NETAXS_IO_BOARD_TAMPER_NORMAL"},
            {1105,"NETAXS_IO_BOARD_POLL_RESP_ALARM"},
            {1106,"NETAXS_IO_BOARD_POLL_RESP_NORMAL"},
        };

        /// <summary>
        /// State code to text table, passed to every child built in handleChildReact.
        /// </summary>
        private readonly Dictionary<int, string> States = new Dictionary<int, string>
        {
            {300,"Null String"},
            {301,"Entrance Unknown"},
            {302,"Entrance Alarm"},
            {303,"Entrance OK"},
            {304,"Entrance Trouble"},
            {350,"Shunted"},
            {401,"Input Unknown"},
            {402,"Input Alarm"},
            {403,"Door Ajar"},
            {404,"Input Normal"},
            {405,"Input Trouble Short"},
            {406,"Entry in Progress"},
            {408,"Exit in Progress"},
            {409,"Input Trouble Cut"},
            {450,"Shunted"},
            {501,"Output Unknown"},
            {502,"Output Deenergized"},
            {503,"Output Energized"},
            {504,"Output Trouble"},
            {801,"Server Unknown"},
            {802,"Server Trouble"},
            {803,"Server OK"},
            {901,"Panel Unknown"},
            {902,"Panel Alarms"},
            {910,"Panel Communication"},
            {920,"AUX Port"},
            {930,"Primary Power"},
            {940,"Panel Tamper"},
            {950,"Ground Fault"},
            {960,"Low Voltage"},
            {970,"Ext 5V"},
            {980,"Poll Response"},
            {990,"Remote"},
            {903,"Panel OK"},
            {601,"Loop Unknown"},
            {602,"Loop Alarm"},
            {603,"Loop OK"},
            {1001,"NetAXS IO or P-Series SIO Board Unknown"},
            {1002,"NetAXS IO or P-Series SIO Board OK"},
            {1003,"NetAXS IO or P-Series SIO Board Trouble"},
            {701,"Device Unknown"},
            {702,"Device Alarm"},
            {703,"Device OK"},
        };

        /// <summary>
        /// Per HID, the alarm points not yet acknowledged, each with its raw event XML.
        /// parseEventOrAlarm fills it when Idx is not -1, and ACK_ALARM empties it.
        /// </summary>
        private Dictionary<int, List<Tuple<int, string>>> _hidToPoint = new Dictionary<int, List<Tuple<int, string>>>();
        /// <summary>
        /// Seconds between status polls of non-entrance children in readStates.
        /// </summary>
        private int _controllerUpdateInterval;

        /// <summary>
        /// The interval file is read once here, so changing it takes effect only when a new
        /// instance is built.
        /// </summary>
        internal WinPakSystem(string intellectId, SharpHandlers.IntellectMessageHandler eventSender)
        {
            Program.Log.InfoFormat("IntellectId: {0}", intellectId);
            _intellectId = intellectId;
            _eventSender = new MyEventSender(eventSender, "WINPAK", intellectId);
            readControllerUpdateInterval();
        }

        /// <summary>
        /// Reads an integer from winpak_params.txt in the working directory. A missing file or text
        /// that is not an integer is swallowed, and the preset value is kept.
        /// </summary>
        private void readControllerUpdateInterval()
        {
            _controllerUpdateInterval = MAX_NAME_LENGTH;
            try
            {
                _controllerUpdateInterval = int.Parse(File.ReadAllText("winpak_params.txt"));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on the caller's thread and only queues the message. Every WINPAK INIT also starts a
        /// new worker thread, and that INIT message is handled later by the worker like any other.
        /// </summary>
        internal void OnMessage(Msg msg)
        {
            Program.Log.InfoFormat("REACT: " + msg.ToString());

            _msgs.Enqueue(msg);

            // Only the driver's own INIT starts the worker; child INITs queued before it wait in
            // _msgs until the worker runs.
            if (msg.SourceType == "WINPAK" && msg.Action == "INIT")
            {
                _thread = new Thread((ParameterizedThreadStart) threadFunc);
                _thread.Start();
            }
        }

        /// <summary>
        /// Only raises the flag; the worker logs out once it sees the flag at the top of its next
        /// pass, and this method does not wait for that.
        /// </summary>
        internal void Stop()
        {
            _stopThread = true;
        }

        /// <summary>
        /// Worker loop. Each pass handles at most one queued message, then either parses pending
        /// events or tries to reconnect, and then maybe polls states. It sleeps 1 ms so an idle
        /// loop does not spin flat out. An exception escaping the per-message handling is logged as
        /// fatal and rethrown, which ends the thread.
        /// </summary>
        [STAThread]
        private void threadFunc(object obj)
        {
            try
            {
                while (!_stopThread)
                {
                    Msg msg;
                    // A failed dequeue just means the queue is empty; the link and polling work
                    // below still runs every pass.
                    if (_msgs.TryDequeue(out msg))
                    {
                        switch (msg.SourceType)
                        {
                            // Messages from slave objects are taken off the queue and dropped.
                            case "SLAVE":
                                break;

                            case "WINPAK":
                                handleWinpakReact(msg);
                                break;

                            default:
                                // A command that fails (no server while the link is down, a
                                // server error, a door mode for a child that is no entrance) is
                                // reported as failed and the worker goes on.
                                try
                                {
                                    handleChildReact(msg);
                                }
                                catch (Exception ex)
                                {
                                    Program.Log.InfoFormat("Failed to execute react. Exception: {0}", ex.ToString());
                                    _eventSender.SendCmdFailEvent(msg);
                                }
                                break;
                        }
                    }

                    // While the link is down, a connect attempt is made on every pass, so retries
                    // follow each other with only the 1 ms sleep in between.
                    if (_comServerLinkState == LinkState.LINK_SET)
                    {
                        parseEvents();
                    }
                    else
                    {
                        connectCommunicationServer();
                    }

                    // Checked again because the connect attempt above may have just set the link.
                    if (_comServerLinkState == LinkState.LINK_SET)
                    {
                        // With _upd_state_int = 5, a status pass runs once more than 5000 ms have
                        // passed since the last one.
                        if ((DateTime.Now - _lastStateUpdateDt).TotalMilliseconds >
                            _parameters.GetParamAsInt32("_upd_state_int") * 1000)
                        {
                            readStates();
                            _lastStateUpdateDt = DateTime.Now;
                        }
                    }

                    Thread.Sleep(1);
                }

                // Reached only when Stop was called; it releases both COM objects.
                logout();
            }
            catch (Exception ex)
            {
                Program.Log.FatalFormat("Exception was thrown: {0}", ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Asks the server for the status of each child. Entrances are asked on every pass; other
        /// children only when their LastUpdateTime is more than _controllerUpdateInterval seconds
        /// old. A failure marks the link lost but does not stop the loop, so the remaining children
        /// are still asked.
        /// </summary>
        private void readStates()
        {
            for (int i = 0; i < _children.Count; ++i)
            {
                Child ch = _children[i];
                Program.Log.DebugFormat("GetStatus {0}", ch);
                try
                {
                    if (ch.IntellectType != "HID_ENTRANCE")
                    {
                        // Math.Abs makes a LastUpdateTime in the future count as elapsed too, so a
                        // clock change does not stop the polling.
                        if (Math.Abs((DateTime.Now - ch.LastUpdateTime).TotalSeconds) > _controllerUpdateInterval)
                        {
                            _communicationServer.GetStatus(ch.Hid, ch.DeviceType);
                            ch.LastUpdateTime = DateTime.Now;
                        }
                    }
                    else
                    {
                        _communicationServer.GetStatus(ch.Hid, ch.DeviceType);
                    }
                }
                catch (Exception ex)
                {
                    Program.Log.InfoFormat("Failed to get status {0}", ex.ToString());
                    // A lost link makes the worker reconnect on its next pass instead of parsing
                    // events.
                    updateCommunicationServerState(LinkState.LINK_LOST);
                }
            }
        }

        /// <summary>
        /// Disconnects and drops both COM objects. Afterwards both fields are null, so
        /// connectCommunicationServer creates new ones on its next call. Failures are logged and
        /// never thrown.
        /// </summary>
        private void logout()
        {
            if (_nciApplication != null)
            {
                int isConnected = 0;
                try
                {
                    // The NCI object is logged out only when it reports itself connected; either
                    // way it is dropped below.
                    _nciApplication.IsConnected(ref isConnected);
                    if (isConnected != 0)
                    {
                        nciApplicationLogout();
                    }
                }
                catch (Exception ex)
                {
                    Program.Log.InfoFormat("Failed to logout from nciApplication. Exception: {0}", ex.ToString());
                }
                _nciApplication = null;
            }

            // DoneServer is called only when IsConnected reports 1; a server that cannot answer is
            // simply dropped.
            if (_communicationServer != null)
            {
                    if (isCommServerConnected())
                    {
                        try
                        {
                            _communicationServer.DoneServer(_callback);
                        }
                        catch (Exception exc)
                        {
                            Program.Log.InfoFormat("Failed to done server. Exception: {0}", exc.ToString());
                        }
                    }
                    // Dropping both references together keeps the invariant that
                    // connectCommunicationServer recreates the pair.
                    _communicationServer = null;
                    _callback = null;
            }
        }

        /// <summary>
        /// Ends an NCI session and releases the COM object. Every login in this class is paired
        /// with a call to this in a finally block, so each operation starts with a fresh object.
        /// </summary>
        private void nciApplicationLogout()
        {
            _nciApplication.Logout();
            releaseNciApplication();
            Program.Log.Info("nciApplicationLogout");
        }

        /// <summary>
        /// ReleaseComObject returns the remaining reference count. The loop releases once more for
        /// each reported reference: a first result of 2 leads to two more calls, three in all.
        /// </summary>
        private void releaseNciApplication()
        {
            for (int refCount = Marshal.ReleaseComObject(_nciApplication); refCount > 0; refCount--)
            {
                Marshal.ReleaseComObject(_nciApplication);
            }
            _nciApplication = null;
        }

        /// <summary>
        /// Driver-level commands. INIT sets up the SPR parser, the level map and the parameters and
        /// then connects; the three other actions need the link. Every message, INIT included, is
        /// passed on to the SPR parser at the end.
        /// </summary>
        private void handleWinpakReact(Msg msg)
        {
            switch (msg.Action)
            {
                // Order matters: _parameters must be set before connectCommunicationServer, which
                // reads _login and _password from it.
                case "INIT":
                    initializeSprParser(msg);
                    _levelName = parseAccessLevelsMap(msg);
                    _parameters = msg;
                    connectCommunicationServer();
                    break;
                // SET_PARAMS and DELETE need no driver work; they still reach the SPR parser
                // below.
                case "SET_PARAMS":
                    break;
                case "DELETE":
                    break;
            }

            // INIT is handled before this check, so it runs even when the link is down, and is not
            // failed. All other driver commands fail immediately until the link is set; the SPR
            // parser still gets them, so user changes are kept for the next write.
            if (_comServerLinkState != LinkState.LINK_SET)
            {
                if (msg.Action != "INIT")
                    _eventSender.SendCmdFailEvent(msg);
                SprParser.Get().OnDynamic(msg, _eventSender.EventSender.MessageSender);
                return;
            }

            switch (msg.Action)
            {
                case "SYNC":
                    sync(msg);
                    break;
                case "READ_ACCESS_LEVELS":
                    readAccessLevels(msg);
                    break;
                case "WRITE_PERSONS":
                    writePersons(msg);
                    break;
            }

            SprParser.Get().OnDynamic(msg, _eventSender.EventSender.MessageSender);
        }

        /// <summary>
        /// Reads the account's panels and its device details through NCI and sends a create message
        /// for each device with a known type. The NCI session is closed in the finally block before
        /// any objects are sent, including on the early return inside the try.
        /// </summary>
        private void sync(Msg msg)
        {
            _eventSender.SendCmdStartEvent(msg);

            // login already sends an internal error of its own; this adds the failure for the
            // command itself.
            if (!login())
            {
                _eventSender.SendCmdFailEvent(msg);
                return;
            }

            List<HWDevice> panels;
            List<HWDevice> advs;
            try
            {
                int accountId;
                // The account is looked up by the _account parameter, so a name that matches no
                // account fails the whole sync.
                if (!getAccountIdByName(getAccountName(), out accountId))
                {
                    Program.Log.WarnFormat("Failed to get account id by name. Id: {0}", getAccountName());
                    _eventSender.SendCmdFailEvent(msg);
                    return;
                }

                object tmpPanels;
                // Panels are fetched only to find the parent panel of each device that belongs to
                // one.
                _nciApplication.GetPanelsByAcctID(accountId, out tmpPanels);
                panels = convertToList<HWDevice>(tmpPanels);

                object tmpAdvs;
                _nciApplication.GetADVDetailsByAccountName(getAccountName(), out tmpAdvs);
                advs = convertToList<HWDevice>(tmpAdvs);
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to sync. Exception: {0}", ex.ToString());
                _eventSender.SendCmdFailEvent(msg);
                return;
            }
            finally
            {
             nciApplicationLogout();   
            }

            // Each device becomes an object whose id is its DeviceID; that same id is stored as
            // _winpak_id, which findChildByHid later compares with the HID in incoming events.
            foreach (var adv in advs)
            {
                Dictionary<string, dynamic> parameters = new Dictionary<string, dynamic>();
                // The name shown in Intellect is cut to MAX_NAME_LENGTH characters, while
                // _winpak_name keeps the full text.
                parameters.Add("name", StringUtils.TruncateLongString(adv.DeviceName, MAX_NAME_LENGTH));
                parameters.Add("_winpak_name", adv.DeviceName);
                parameters.Add("_winpak_type", adv.DeviceType);
                parameters.Add("_winpak_id", adv.DeviceID);

                string intellectType = findIntellectTypeByWinpakType(adv.DeviceType);
                if (intellectType == null)
                {
                    Program.Log.WarnFormat("Cannot sync device. Unknown winpak device type: {0} device name: {1}",
                        adv.DeviceType, adv.DeviceName);
                    continue;
                }

                string parentId;
                // Inputs, outputs, entrances and SIO boards are placed under the panel whose
                // HWDeviceID matches; a device whose panel is missing from the panel list is
                // skipped with a warning.
                if (isItPanelChild(adv.DeviceType))
                {
                    HWDevice panel = panels.Find(p => p.HWDeviceID == adv.HWDeviceID);
                    if (panel == null)
                    {
                        Program.Log.WarnFormat("Parent panel was not found. HWDeviceID: {0} DeviceName: {1} DeviceID: {2}",
                            adv.HWDeviceID, adv.DeviceName, adv.DeviceID);
                        continue;
                    }
                    parentId = panel.DeviceID.ToString();
                }
                else
                {
                    // Devices that hang off no panel are created directly under the driver object.
                    parentId = _parameters.SourceId;
                }

                _eventSender.SendEvent(CoreMessageHelper.GetCreateObjectMessage(intellectType, adv.DeviceID.ToString(),
                    parentId, parameters));
            }

            _eventSender.SendCmdDoneEvent(msg);
        }

        /// <summary>
        /// True for codes in the input, output, entrance and SIO lists; e.g. type 41 is in
        /// HID_OUTPUT and gives true, while type 22 (a panel) gives false.
        /// </summary>
        private bool isItPanelChild(int winpakDeviceType)
        {
            return IntellectToWinPakType["HID_INPUT"].Contains(winpakDeviceType) ||
                   IntellectToWinPakType["HID_OUTPUT"].Contains(winpakDeviceType) ||
                   IntellectToWinPakType["HID_ENTRANCE"].Contains(winpakDeviceType) ||
                   IntellectToWinPakType["HID_PW5000_SIO"].Contains(winpakDeviceType);
        }

        /// <summary>
        /// Linear search of all accounts by exact, case-sensitive name; on no match the id is -1
        /// and false is returned.
        /// </summary>
        private bool getAccountIdByName(string accountName, out int accountId)
        {
            object accounts;
            _nciApplication.GetAccounts(out accounts);
            var account = convertToList<IAccount>(accounts).Find(a => a.AccountName == accountName);
            if (account == null)
            {
                accountId = -1;
                return false;
            }

            accountId = account.AccountID;
            return true;
        }

        /// <summary>
        /// Returns the first Intellect type whose code list holds winpakType, e.g. 52 gives
        /// HID_ENTRANCE and 11 gives null. Because the lists do not overlap, the dictionary order
        /// does not change the result.
        /// </summary>
        private string findIntellectTypeByWinpakType(int winpakType)
        {
            foreach (var v in IntellectToWinPakType)
            {
                if (v.Value.Contains(winpakType)) return v.Key;
            }
            return null;
        }

        /// <summary>
        /// Sets up the SPR parser with one extended user field at index 0 named "surname" (later
        /// read as the cardholder first name), loads the listed SPR sections from the INIT message
        /// and subscribes to user changes.
        /// </summary>
        private void initializeSprParser(Msg msg)
        {
            SprParser.Init(new Dictionary<int, string>
            {
                {0, "surname"}
            });

            SprParser.Get()
                .ParseSPRConfig(msg, "time_zones", "access_levels", "accounts", "departments", "holidays");
            // From here on, changes to users reported by the parser reach onUserDynamic. Each
            // further call subscribes the handler once more.
            SprParser.Get().OnUserDynamic += onUserDynamic;
        }

        /// <summary>
        /// Creates the NCI object if needed and logs in with _login and _password. On a refused
        /// login it sends an internal error and releases the object. On an exception it sends an
        /// internal error but keeps the object, so the finally blocks of the callers still find an
        /// object to log out.
        /// </summary>
        private bool login()
        {
            try
            {
                if (_nciApplication == null)
                {
                    var appType = Marshal.GetTypeFromCLSID(new Guid("{43216BE2-5B1A-402A-B556-DA95B8D348ED}"));
                    _nciApplication = (Application) Activator.CreateInstance(appType);
                }

                int isSuccess;
                _nciApplication.Login(
                    _parameters.GetParam("_login"),
                    _parameters.GetParam("_password"),
                    String.Empty,
                    out isSuccess);

                // A result of zero or less counts as refused.
                if (isSuccess <= 0)
                {
                    Program.Log.InfoFormat("Failed to login.");
                    _eventSender.SendInternalErrorEvent("Failed to login");
                    releaseNciApplication();
                    return false;
                }

                Program.Log.Debug("Successfully logged in");
                return true;
            }
            catch (Exception ex)
            {
                _eventSender.SendInternalErrorEvent("Failed to login. Exception: {0}", ex);
                return false;
            }
        }

        private string getAccountName()
        {
            return _parameters.GetParam("_account");
        }

        private void readAccessLevels(Msg msg)
        {
            _eventSender.SendCmdStartEvent(msg);

            // On a login failure no command-fail event is sent; only login's own internal error is
            // reported.
            if (!login())
            {
                // error handled inside login method
                return;
            }

            Dictionary<int, string> winpakAccessLevel = new Dictionary<int, string>();

            try
            {
                var realAccessLevelType = Marshal.GetTypeFromCLSID(new Guid("{6B362945-E8F6-4755-BAD7-01E784670987}"));
                object currentAccessLevel = (AccessLevel)Activator.CreateInstance(realAccessLevelType);
                // The object created just above is replaced by the out parameter, so a null result
                // means the call returned no levels.
                _nciApplication.GetAllAccessLevels(out currentAccessLevel);

                if (currentAccessLevel == null)
                {
                    Program.Log.InfoFormat("Failed to read access levels");
                    _eventSender.SendCmdFailEvent(msg);
                    return;
                }

                var levels = convertToList<IAccessLevel>(currentAccessLevel);
                if (levels == null)
                {
                    Program.Log.InfoFormat("Failed to cast to array of access levels");
                    _eventSender.SendCmdFailEvent(msg);
                    return;
                }

                // Every LEVEL object the SPR parser knows is deleted before the levels read from
                // WinPak are created, so Intellect ends up with exactly the WinPak set.
                foreach (var level in SprParser.Get().IntellectLevels)
                {
                    _eventSender.SendEvent(CoreMessageHelper.GetDeleteObjectMessage("LEVEL", level.Key.ToString()));
                }

                // Each level becomes a LEVEL object whose id is the WinPak AccessLevelID, with an
                // empty parent id; the same id/name pair goes into the map saved below.
                foreach (var level in levels)
                {
                    Dictionary<string, dynamic> parameters = new Dictionary<string, dynamic>();
                    parameters["name"] = level.AccessLevelName;
                    _eventSender.SendEvent(CoreMessageHelper.GetCreateObjectMessage("LEVEL", level.AccessLevelID.ToString(),
                        string.Empty, parameters));
                    winpakAccessLevel[level.AccessLevelID] = level.AccessLevelName;
                }
            }
            catch (Exception exc)
            {
                Program.Log.InfoFormat("Failed to read access levels. Exception: {0}", exc.ToString());
                _eventSender.SendCmdFailEvent(msg);
                return;
            }
            finally
            {
                nciApplicationLogout();
            }

            // Only levels that were read replace the stored map.
            saveAccessLevelsMap(winpakAccessLevel);
            _eventSender.SendCmdDoneEvent(msg);
        }

        /// <summary>
        /// Splits _access_levels into alternating id and name tokens: "1;Day;2;Night" gives
        /// {1:"Day", 2:"Night"}. Empty tokens are dropped. A later duplicate id overwrites an
        /// earlier one, and a token that is not an integer in an id position throws.
        /// </summary>
        private static Dictionary<int, string> parseAccessLevelsMap(Msg parms)
        {
            var levels = parms.GetParam("_access_levels")
                    .Split(new[] {ACCESS_LEVEL_PARAM_DELIM}, StringSplitOptions.RemoveEmptyEntries);
            var levelName = new Dictionary<int, string>();
            for (var i = 0; i < levels.Length; i++)
            {
                var levelId = int.Parse(levels[i]);
                // The index is advanced inside the body as well as in the loop header, so each
                // pass takes one id token and the name token after it.
                i++;
                string levelName_ = levels[i];
                levelName[levelId] = levelName_;
            }
            return levelName;
        }

        /// <summary>
        /// Writes the map back as "id;name;id;name" into the driver object's _access_levels
        /// parameter and makes it the in-memory map used for new cards.
        /// </summary>
        private void saveAccessLevelsMap(Dictionary<int, string> accessLevelsMap)
        {
            var stringBuilder = new StringBuilder();

            foreach (var keyValuePair in accessLevelsMap)
            {
                // Each pair adds a trailing delimiter, e.g. {1:"Day", 2:"Night"} builds
                // "1;Day;2;Night;" before the last character is cut.
                stringBuilder.AppendFormat("{0}{1}{2}{3}", keyValuePair.Key, ACCESS_LEVEL_PARAM_DELIM,
                    keyValuePair.Value, ACCESS_LEVEL_PARAM_DELIM);
            }

            // Removes only the final delimiter; an empty map stays an empty string.
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }

            var value = stringBuilder.ToString();
            _eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(_parameters.SourceType,
                _parameters.SourceId,
                new Dictionary<string, dynamic>
                {
                    {"_access_levels", value}
                }));
            _levelName = accessLevelsMap;
        }

        private List<T> convertToList<T>(object tmp)
        {
            if (tmp == null) return null;
            var result = new List<T>();
            // The COM out value is expected to be an object array. A null input gives null instead
            // of an empty list, and an element of another type throws InvalidCastException.
            var s = (object[]) tmp;
            var count = s.Length;
            for (var i = 0; i < count; ++i)
            {
                result.Add((T) s[i]);
            }

            return result;
        }

        /// <summary>
        /// Handles messages for child objects. INIT, SET_PARAMS and DELETE maintain the child list,
        /// and any other action is run against the matching child through the communication server.
        /// Exceptions are not caught here; threadFunc reports them as a failed command.
        /// </summary>
        private void handleChildReact(Msg msg)
        {
            Child child;
            switch (msg.Action)
            {
                // The child is built from its INIT message with the shared state table and event
                // sender; a second INIT for the same id adds a second child.
                case "INIT":
                    _children.Add(_builder.Create(msg, States, _eventSender));
                    return;
                // Unknown ids are ignored for SET_PARAMS and DELETE without any event.
                case "SET_PARAMS":
                    Child ch = findChildByIntellectId(msg.SourceId);
                    if (ch != null)
                    {
                        ch.Parameters = msg;
                    }
                    return;
                case "DELETE":
                    Child chld = findChildByIntellectId(msg.SourceId);
                    if (chld != null)
                    {
                        _children.Remove(chld);
                    }
                    return;
                // Every device command needs a known child; a missing one is reported as failed,
                // and nothing is sent to the server.
                default:
                    child = findChildByIntellectId(msg.SourceId);
                    if (child == null)
                    {
                        Program.Log.WarnFormat("Failed to execute react. Child is not found. React: {0}", msg.ToString());
                        _eventSender.SendCmdFailEvent(msg);
                        return;
                    }
                    break;
            }

            switch (msg.Action)
            {
                case "LOCK":
                    _communicationServer.EntryPointLockByHID(child.Hid);
                    break;

                case "UNLOCK":
                    _communicationServer.EntryPointUnLockByHID(child.Hid);
                    break;

                case "SHUNT":
                    _communicationServer.AlarmShuntByHID(child.Hid);
                    break;

                case "UNSHUNT":
                    _communicationServer.AlarmUnShuntByHID(child.Hid);
                    break;

                case "ENERGIZE":
                    _communicationServer.Energize(child.Hid);
                    break;

                case "DEENERGIZE":
                    _communicationServer.DeEnergize(child.Hid);
                    break;

                case "PULSE":
                    _communicationServer.PulseByHID(child.Hid);
                    break;

                case "RESTORE_TIMEZONE":
                    _communicationServer.RestoreTZByHID(child.Hid);
                    break;

                // Unit and time come from the child's own parameters. If either is missing,
                // nothing is sent and no failure is reported.
                case "TIMED_PULSE":
                    if (child.Parameters.ContainsParam("_timed_pulse_unit")
                        && child.Parameters.ContainsParam("_timed_pulse_time"))
                    {
                        int unit = child.Parameters.GetParamAsInt32("_timed_pulse_unit");
                        int time = child.Parameters.GetParamAsInt32("_timed_pulse_time");
                        _communicationServer.TimedPulseByHID(child.Hid, unit, time);
                    }
                    break;

                // Acknowledges the stored alarm points of this HID in arrival order. A HID with no
                // stored alarms does nothing.
                case "ACK_ALARM":
                {
                    List<Tuple<int, string>> outputs;
                    if (!_hidToPoint.TryGetValue(child.Hid, out outputs)) break;

                    while (outputs.Count > 0)
                    {
                        var point = outputs[0];
                        Program.Log.InfoFormat("AckAlarm: Hid: {0} Point: {1}", child.Hid, point.Item1);
                        _communicationServer.AckAlarm(point.Item2, child.Hid, point.Item1);
                        // Each point is removed only after its AckAlarm call returns. If a call
                        // throws, that point and the ones after it stay stored for the next
                        // ACK_ALARM.
                        outputs.RemoveAt(0);
                    }
                    break;
                }
            }

            // Door-mode actions are checked after the switch above, and the child is cast to
            // Entrance. This cast throws if a mode command arrives for a child of any other kind,
            // and the command is reported as failed.
            if (DoorModes.ContainsKey(msg.Action))
            {
                _communicationServer.DoorModeByHID(child.Hid, DoorModes[msg.Action]);
                ((Entrance) child).SetMode(msg.Action);
            }
        }

        /// <summary>
        /// Creates the NCI and communication-server COM objects if either is missing, then calls
        /// InitServer with the callback and the login parameters. Success sets the link; a false
        /// result marks it lost but keeps the objects for the next retry. An exception drops both
        /// objects through resetServers.
        /// </summary>
        private void connectCommunicationServer()
        {
            // Both objects are always created again together, even if only one of them was
            // missing.
            if (_nciApplication == null || _communicationServer == null)
            {
                try
                {
                    // The COM objects are created from fixed CLSIDs, so their classes must be
                    // registered on the machine; a failure is treated as a lost link.
                    var progId = Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("{43216BE2-5B1A-402A-B556-DA95B8D348ED}")));
                    _nciApplication = (Application) progId;

                    var sbId = Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("{5F016B52-7B30-438F-9C67-036878ACF734}")));
                    _communicationServer = (Accw.MTSCBServer) sbId;

                    _callback = new WPAVCallBackImpl();

                    Program.Log.Debug("COM objects were created");
                }
                catch (Exception ex)
                {
                    Program.Log.DebugFormat("Failed to create COM object: {0}", ex.ToString());
                    updateCommunicationServerState(LinkState.LINK_LOST);
                    resetServers();
                    return;
                }
            }

            bool isConnected = false;
            try
            {
                isConnected = _communicationServer.InitServer(_callback, 3,
                    _parameters.GetParam("_login"),
                    _parameters.GetParam("_password"),
                    1);
            }
            catch (Exception exc)
            {
                Program.Log.DebugFormat("Failed to initServer2 {0}", exc.ToString());
                // The link state is not changed on this path; the objects are dropped so the next
                // attempt starts fresh.
                resetServers();
                return;
            }

            if (isConnected)
            {
                Program.Log.Debug("InitServer2 succeeded.");
                updateCommunicationServerState(LinkState.LINK_SET);
            }
            else
            {
                Program.Log.DebugFormat("Failed to init server. login: {0} domain: {1}",
                    _parameters.GetParam("_login"), _parameters.GetParam("_domain"));
                updateCommunicationServerState(LinkState.LINK_LOST);
                return;
            }
        }

        /// <summary>
        /// Reports true only when the server's IsConnected gives 1; any exception counts as not
        /// connected.
        /// </summary>
        private bool isCommServerConnected()
        {
            try
            {
                int isConnected;
                _communicationServer.IsConnected(out isConnected);
                return isConnected == 1;
            }
            catch (Exception exc)
            {
                Program.Log.InfoFormat("Failed to check connection. {0}", exc.ToString());
                return false;
            }
        }

        /// <summary>
        /// Drops both COM objects so the next connect attempt recreates them.
        /// </summary>
        private void resetServers()
        {
            logout();
        }

        /// <summary>
        /// A state message is sent only on a real change, so repeated LINK_LOST calls during
        /// retries send one message.
        /// </summary>
        private void updateCommunicationServerState(LinkState newLinkState)
        {
            if (_comServerLinkState != newLinkState)
            {
                _comServerLinkState = newLinkState;
                _eventSender.SendEvent(CoreMessageHelper.GetSetStateMessage(_parameters.SourceType,
                    _parameters.SourceId,
                    _comServerLinkState.ToString()));
            }
        }

        /// <summary>
        /// Matches the HID from an event against each child's _winpak_id parameter, which sync set
        /// from the device's DeviceID; the first match wins.
        /// </summary>
        private Child findChildByHid(int hid)
        {
            return _children.Find(ch => ch.Parameters.GetParamAsInt32("_winpak_id") == hid);
        }

        private Child findChildByIntellectId(string intellectId)
        {
            return _children.Find(ch => ch.IntellectId == intellectId);
        }

        /// <summary>
        /// Fully drains both queues of the callback object on each pass in which the link is set:
        /// event XML first, then error XML.
        /// </summary>
        private void parseEvents()
        {
            string eventXml;
            while (_callback.Messages.TryDequeue(out eventXml))
            {
                Program.Log.Info(eventXml);
                parseEventXml(eventXml);
            }
            string eventErrorXml;
            while (_callback.Errors.TryDequeue(out eventErrorXml))
            {
                Program.Log.Info(eventErrorXml);
                parseErrorXml(eventErrorXml);
            }
        }

        /// <summary>
        /// Event XML must parse and have an NLZ root; otherwise BAD_EVENT_RECEIVED is sent on the
        /// driver object. The kind of message is then chosen by the first element present, in this
        /// order: EventID, ADV_Status, Message.
        /// </summary>
        private void parseEventXml(string newEvent)
        {
            XElement xml;
            try
            {
                xml = XElement.Parse(newEvent);
            }
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to load xml document. Exception: {0}", ex);
                sendBadEventReceived("It's not XML");
                return;
            }

            if (xml.Name.ToString() != NLZ)
            {
                Program.Log.WarnFormat("Root element is not valid.");
                sendBadEventReceived("Missing XML element");
                return;
            }

            // An element that has both EventID and ADV_Status is handled as a panel event only.
            if (XmlUtils.TryGetElementValue(xml, EventID) != null)
            {
                // panel event or alarm
                parseEventOrAlarm(xml);
            }
            else if (XmlUtils.TryGetElementValue(xml, ADV_Status) != null)
            {
                // device status
                parseDeviceStatus(xml);
            }
            else if (XmlUtils.TryGetElementValue(xml, Message) != null)
            {
                // notification method
                parseNotificationMethod(xml);
            }
            else
            {
                // unknown event
                sendBadEventReceived("Unknown XML structure");
            }
        }

        /// <summary>
        /// Reads an element as an int. A missing element or text that is not an integer gives 0 and
        /// false, and BAD_EVENT_RECEIVED is sent unless sendEventIfFailed is false.
        /// </summary>
        private bool tryGetInt32Value(XElement xml, string elementName, out int result, bool sendEventIfFailed = true)
        {
            var tmp = XmlUtils.TryGetElementValue(xml, elementName);
            if (tmp == null || !int.TryParse(tmp, out result))
            {
                if (sendEventIfFailed)
                {
                    sendBadEventReceived("Missing or incorrect XML element.");
                }
                result = 0;
                return false;
            }

            return true;
        }

        /// <summary>
        /// An Idx other than -1 marks an alarm point that is stored for a later ACK_ALARM, and no
        /// event is sent. An Idx of -1 marks a plain event, which is sent on the child whose
        /// _winpak_id equals the HID.
        /// </summary>
        private void parseEventOrAlarm(XElement xml)
        {
            int hid;
            if (!tryGetInt32Value(xml, HID, out hid)) return;

            int idx;
            if (!tryGetInt32Value(xml, "Idx", out idx)) return;

            // Example: HID 12, Idx 3, Point 7 appends (7, raw XML) to _hidToPoint[12] and returns.
            if (idx != -1)
            {
                int point;
                if (!tryGetInt32Value(xml, POINT, out point)) return;

                if (!_hidToPoint.ContainsKey(hid))
                {
                    _hidToPoint.Add(hid, new List<Tuple<int, string>>());
                }
                // The whole XML text is stored because AckAlarm takes it together with the HID and
                // the point.
                _hidToPoint[hid].Add(new Tuple<int, string>(point, xml.ToString()));
                return;
            }

            int eventId;
            if (!tryGetInt32Value(xml, EventID, out eventId)) return;

            var child = findChildByHid(hid);
            if (child == null)
            {
                sendBadEventReceived("Unknown source");
                return;
            }

            string eventCode;
            // EventID 701 becomes VALID_CARD. An unmapped id such as 999 is sent as action "999",
            // and a warning is logged.
            if (EventCodesMap.ContainsKey(eventId))
            {
                eventCode = EventCodesMap[eventId];
            }
            else
            {
                eventCode = eventId.ToString();
                Program.Log.WarnFormat("Unknown eventId was received. EventId: {0}", eventId);
            }

            var msg = new Msg(child.IntellectType, child.IntellectId, eventCode);

            int card;
            // CardNumber is optional, so a missing one sends no bad-event report; when it is
            // present, facility_code is always sent as 0.
            if (tryGetInt32Value(xml, CARD_NUMBER, out card, false))
            {
                msg.SetParam("card", card);
                msg.SetParam("facility_code", 0);
            }
            setDateTimeParamsFromXml(xml, msg);

            _eventSender.SendEvent(msg);
        }

        private static void setDateTimeParamsFromXml(XElement xml, Msg msg)
        {
            var dateText = XmlUtils.TryGetElementValue(xml, DATE);
            var timeText = XmlUtils.TryGetElementValue(xml, TIME);

            var provider = CultureInfo.InvariantCulture;
            DateTime parsedDate, parsedTime;
            // Date and time are parsed with the invariant culture; text in another form is left
            // out of the event as a missing one is.
            if (dateText != null && timeText != null
                && DateTime.TryParseExact(dateText, "MM/dd/yyyy", provider, DateTimeStyles.None, out parsedDate)
                && DateTime.TryParseExact(timeText, "HH:mm:ss", provider, DateTimeStyles.None, out parsedTime))
            {
                // Input read as month/day/four-digit year is sent as day-month-two-digit year; the
                // time is sent again as HH:mm:ss.
                msg.SetParam("date", parsedDate.ToString("dd-MM-yy", provider));
                msg.SetParam("time", parsedTime.ToString("HH:mm:ss", provider));
            }
        }

        /// <summary>
        /// A status update needs both ADV_Status and ADV_Hid as integers and a known child; the
        /// child itself turns the status into its state.
        /// </summary>
        private void parseDeviceStatus(XElement xml)
        {
            int status;
            if (!tryGetInt32Value(xml, ADV_Status, out status)) return;

            int advHid;
            if (!tryGetInt32Value(xml, ADV_Hid, out advHid)) return;

            Child child = findChildByHid(advHid);
            if (child == null)
            {
                sendBadEventReceived("Unknown child.");
                return;
            }

            child.UpdateState(status, false);
        }

        private void sendChildState(int status, Child child)
        {
            var msg = CoreMessageHelper.GetSetStateMessage(child.IntellectType, child.IntellectId,
                status.ToString());
            _eventSender.SendEvent(msg);
        }

        /// <summary>
        /// Free-text notifications are sent on the driver object with the text cut to 255
        /// characters; an element without text sends the event without param0.
        /// </summary>
        private void parseNotificationMethod(XElement xml)
        {
            var msg = new Msg(_parameters.SourceType, _parameters.SourceId,
                "NOTIFICATION");

            var text = XmlUtils.TryGetElementValue(xml, Message);
            if (text != null)
            {
                msg.SetParam("param0", StringUtils.TruncateLongString(text, 255));
            }

            setDateTimeParamsFromXml(xml, msg);
            _eventSender.SendEvent(msg);
        }

        /// <summary>
        /// The error XML text is not parsed; only an ERROR event without parameters is sent on the
        /// driver object.
        /// </summary>
        private void parseErrorXml(string newError)
        {
            var msg = new Msg(_parameters.SourceType, _parameters.SourceId, "ERROR");
            _eventSender.SendEvent(msg);
        }

        /// <summary>
        /// Every rejected or unmatched event is reported this way on the driver object, with a
        /// short reason in param0.
        /// </summary>
        private void sendBadEventReceived(string message)
        {
            var msg = new Msg(_parameters.SourceType, _parameters.SourceId, "BAD_EVENT_RECEIVED");
            msg.SetParam("param0", message);
            _eventSender.SendEvent(msg);
        }

        /// <summary>
        /// Replaces all cardholders known in _persons with the SPR parser's current users. It logs
        /// in, deletes every mapped cardholder, then adds each user and records its new id. The
        /// finally block logs out and saves the map, so ids added before a failure or exception are
        /// kept.
        /// </summary>
        private void writePersons(Msg msg)
        {
            _eventSender.SendCmdStartEvent(msg);

            if (!login())
            {
                _eventSender.SendCmdFailEvent(msg);
                return;
            }

            // The map is read from the _persons parameter as it is before this command.
            var intellectToWinpakId = parsePersonsMap();
            try
            {
                // Remove all
                var removeKeys = new string[intellectToWinpakId.Count];
                // The keys are copied first because entries are removed from the dictionary while
                // looping.
                intellectToWinpakId.Keys.CopyTo(removeKeys, 0);
                foreach (var key in removeKeys)
                {
                    // The entry is dropped whatever removeUserInternal returns.
                    removeUserInternal(intellectToWinpakId[key]);
                    intellectToWinpakId.Remove(key);
                }

                // Add new persons
                foreach (var intellectUser in SprParser.Get().IntellectUsers)
                {
                    int cardHolderId;
                    bool success = addUserInternal(intellectUser.Value, out cardHolderId);
                    // The id is kept whenever the cardholder was created, even when adding the
                    // card afterwards failed.
                    if (cardHolderId != -1)
                    {
                        intellectToWinpakId[intellectUser.Value.Id] = cardHolderId;
                    }

                    // The first failure stops the loop, so later users are not added.
                    if (!success)
                    {
                        _eventSender.SendCmdFailEvent(msg);
                        return;
                    }
                }

                _eventSender.SendCmdDoneEvent(msg);
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to write persons. Exception: {0}", ex.ToString());
                _eventSender.SendCmdFailEvent(msg);
                return;
            }
            finally
            {
                nciApplicationLogout();
                savePersonsMap(intellectToWinpakId); 
            }
        }

        /// <summary>
        /// Applies one user change from the SPR parser to WinPak in its own NCI session. A missing
        /// old object means add, a missing new one means remove, and both present means remove and
        /// then add. The info message is sent only when the change was not given up early.
        /// </summary>
        private void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            if (!login()) return;

            try
            {
                if (e.ObjOld == null)
                {
                    // add
                    if (!addUser(e.ObjNew))
                    {
                        return;
                    }
                }
                else if (e.ObjNew == null)
                {
                    // remove
                    if (!removeUser(e.ObjOld))
                    {
                        return;
                    }
                }
                else
                {
                    // update: remove/add
                    removeUser(e.ObjOld);
                    // Results of both calls are ignored here, so an update goes on to the add even
                    // when the remove found no cardholder.
                    addUser(e.ObjNew);
                }
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to update user. Exception: {0}", ex);
                _eventSender.SendInternalErrorEvent("Failed to update user.");
                return;
            }
            finally
            {
                nciApplicationLogout();
            }

            _eventSender.SendInfoMessage("Person was updated");
        }

        /// <summary>
        /// Only status 0 counts as success; every status, including unknown ones, is logged with a
        /// readable message that the caller puts into its error event.
        /// </summary>
        private bool checkAddCardHolderStatus(int status, out string message)
        {
            var isSuccessfully = false;

            switch (status)
            {
                case 0:
                    message = "Card holder is added successfully";
                    isSuccessfully = true;
                    break;
                case 1:
                    message = "Card holder is not added successfully";
                    break;
                case 105:
                    message = "Account name is not valid";
                    break;
                case 301:
                    message = "Card holder’s first/last name is not valid";
                    break;
                case 302:
                    message = "Number of characters in the card holder’s first/last name is not valid";
                    break;
                default:
                    message = $"AddCardHolder returned unknown status. Status: {status}";
                    break;
            }

            Program.Log.InfoFormat(message);
            return isSuccessfully;
        }

        /// <summary>
        /// Only status 0 counts as success; the message for any other status goes into the caller's
        /// internal error event.
        /// </summary>
        private bool checkAddCardStatus(int status, out string message)
        {
            var isSuccessfully = false;

            switch (status)
            {
                case 0:
                    message = "Card is added successfully to the account";
                    isSuccessfully = true;
                    break;
                case 1:
                    message = "Card is not added to the account";
                    break;
                case 101:
                    message = "Card number exists";
                    break;
                case 102:
                    message = "Card number is not valid";
                    break;
                case 103:
                    message = "Card status is not valid";
                    break;
                case 104:
                    message = "Access level is not valid";
                    break;
                case 105:
                    message = "Account name is not valid";
                    break;
                case 106:
                    message = "Year of card activation is not valid";
                    break;
                case 107:
                    message = "Card activation date is not valid";
                    break;
                case 108:
                    message = "Card length is not valid";
                    break;
                case 109:
                    message = "PIN is not valid";
                    break;
                case 110:
                    message = "Access Type is not valid";
                    break;
                case 111:
                    message = "NetAXS Usage Limit is not valid";
                    break;
                case 112:
                    message = "Expiry is not valid";
                    break;
                case 113:
                    message = "NetAXS Card Type is not valid";
                    break;
                case 114:
                    message = "NetAXS Temporary card setting is not valid";
                    break;
                case 115:
                    message = "NetAXS Limited card setting is not valid";
                    break;
                default:
                    message = $"AddCard returned unknown status. Status: {status}";
                    break;
            }

            Program.Log.Info(message);
            return isSuccessfully;
        }

        /// <summary>
        /// Only 0 counts as success; unknown statuses give false without a log line.
        /// </summary>
        private bool checkDeleteCardHolderStatus(int status)
        {
            switch (status)
            {
                case 0:
                    Program.Log.Info("Card holder details is deleted successfully.");
                    return true;
                case 1:
                    Program.Log.Info("Card holder details is not deleted successfully.");
                    break;
                case 105:
                    Program.Log.Info("Account name is not valid.");
                    break;
                case 301:
                    Program.Log.Info("Card holder’s first/last name is not valid OR the card holder ID is not valid.");
                    break;
            }

            return false;
        }

        /// <summary>
        /// Adds one user and, if the cardholder was created, stores its id under the user id in
        /// _persons at once, even when the card itself failed.
        /// </summary>
        private bool addUser(User user)
        {
            int cardHolderId;
            var addUserRes = addUserInternal(user, out cardHolderId);
            if (cardHolderId != -1)
            {
                var intellectToWinpak = parsePersonsMap();
                intellectToWinpak[user.Id] = cardHolderId;
                savePersonsMap(intellectToWinpak);
            }

            return addUserRes;
        }

        /// <summary>
        /// Creates a cardholder in the configured account and sub-account "Default", then at most
        /// one card for it. The out id is -1 only when the cardholder was not created. Returning
        /// true without a card is possible when no level name or an already expired date is found.
        /// </summary>
        private bool addUserInternal(User user, out int cardHolderId)
        {
            int isAdded;
            var realCardHolderType = Marshal.GetTypeFromCLSID(new Guid("{2790663C-B550-4086-B993-E9DCE7A82A54}"));
            var cardHolder = (CardHolder)Activator.CreateInstance(realCardHolderType);
            cardHolder.AccountName = getAccountName();
            cardHolder.SubAccountName = "Default";
            // The first name comes from the SPR extended field "surname" and the last name from
            // User.Name.
            cardHolder.FirstName = user.ExtendedParams["surname"];
            cardHolder.LastName = user.Name;

            _nciApplication.AddCardHolder(cardHolder, out isAdded);
            string message;
            if (!checkAddCardHolderStatus(isAdded, out message))
            {
                _eventSender.SendInternalErrorEvent("Failed to add card holder. {0}", message);
                cardHolderId = -1;
                return false;
            }
            // The id is read back from the object after AddCardHolder has filled it.
            cardHolderId = cardHolder.CardHolderID;

            if (user.Cards.Count > 0)
            {
                string levelName;
                // Only the first active level is used. With no active levels, FirstOrDefault gives
                // 0, which finds a name only if a level with id 0 is stored. With no name found,
                // the user gets no card.
                if (!_levelName.TryGetValue(user.ActiveLevelIds.FirstOrDefault(), out levelName))
                {
                    return true;
                }

                var realCardType = Marshal.GetTypeFromCLSID(new Guid("{2D703BC2-B690-42D7-A4E4-03BDBE36F481}"));

                var card = (Card)Activator.CreateInstance(realCardType);
                card.AccountName = getAccountName();
                card.SubAccountName = "Default";
                // Only the first card of the user is written.
                card.CardNumber = user.Cards[0].Code;
                card.AccessLevelName = levelName;
                card.CardStatus = 1;
                card.CardHolderID = cardHolder.CardHolderID;

                var activationDate = DateTime.Now;
                card.ActivationDate = convertToWinPakDateFormat(activationDate);

                // A user whose expiry is already before the activation time gets no card, while
                // the cardholder stays.
                if (user.Expired != DateTime.MinValue && user.Expired < activationDate)
                {
                    return true;
                }

                // A user without an expiry gets an empty expiration date.
                card.ExpirationDate = !user.Expired.HasValue
                    ? String.Empty
                    : convertToWinPakDateFormat(user.Expired.Value);

                card.NetAXSCardType = 0;
                card.NetAXSTempCard = 0;
                card.NetAXSLimitedCard = 0;
                card.NetAXSUsageLimit = 0;

                // A missing PIN is sent as an empty string.
                card.PIN1 = string.IsNullOrEmpty(user.PinCode) ? String.Empty : user.PinCode;

                int isSuccessfully;
                _nciApplication.AddCard(card, out isSuccessfully);
                if (!checkAddCardStatus(isSuccessfully, out message))
                {
                    _eventSender.SendInternalErrorEvent("Failed to add card. {0}", message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes month/day/year with the year reduced to three digits: month 7 gives 07, and year
        /// 2031 gives 031, because 2031 % 1000 = 31, padded to three digits.
        /// </summary>
        private static string convertToWinPakDateFormat(DateTime activationDate)
        {
            return string.Format("{0:D2}/{1:D2}/{2:D3}", activationDate.Month, activationDate.Day,
                activationDate.Year % 1000);
        }

        /// <summary>
        /// Deletes the cardholder mapped to the user and saves the map. A user with no mapping
        /// sends an info message and returns false. If the delete fails, the mapping is kept.
        /// </summary>
        private bool removeUser(User user)
        {
            var intellectToWinpak = parsePersonsMap();
            if (!intellectToWinpak.ContainsKey(user.Id))
            {
                _eventSender.SendInfoMessage("Card holder is not found");
                return false;
            }

            if (!removeUserInternal(intellectToWinpak[user.Id]))
            { 
                return false;
            }

            intellectToWinpak.Remove(user.Id);
            savePersonsMap(intellectToWinpak);
            return true;
        }

        /// <summary>
        /// Deletes the cardholder together with its cards and images; any status other than 0 sends
        /// an internal error and gives false.
        /// </summary>
        private bool removeUserInternal(int userId)
        {
            int isDeleted;
            _nciApplication.DeleteCardHolder(userId, (int) DeleteImageOptions.DELETE_IMAGE,
                (int) DeleteCardOptions.DELETE_CARD, out isDeleted);

            if (!checkDeleteCardHolderStatus(isDeleted))
            {
                _eventSender.SendInternalErrorEvent("Failed to delete card holder");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits _persons on spaces into alternating user id and cardholder id: "u1 15 u2 16"
        /// gives {u1:15, u2:16}. A duplicate user id keeps the later value; an odd token count or a
        /// cardholder token that is not an integer throws.
        /// </summary>
        private Dictionary<string, int> parsePersonsMap()
        {
            var res = new Dictionary<string, int>();
            var pairs = _parameters.GetParam("_persons")
                .Split(new[] {PERSONS_SEPARATOR}, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < pairs.Length; i++)
            {
                // The post-increment uses the key token and moves to the value token; the loop
                // header then moves past it.
                var key = pairs[i++];
                var value = int.Parse(pairs[i]);
                res[key] = value;
            }
            return res;
        }

        /// <summary>
        /// Writes the map back as "id number id number" to the driver object and into _parameters.
        /// The local copy matters because parsePersonsMap reads _parameters on the very next
        /// operation.
        /// </summary>
        private void savePersonsMap(Dictionary<string, int> intellectToWinpakId)
        {
            var stringBuilder = new StringBuilder();

            foreach (var keyValuePair in intellectToWinpakId)
            {
                // Each pair adds a trailing separator, e.g. {u1:15} builds "u1 15 " before the
                // last character is removed.
                stringBuilder.AppendFormat("{0}{1}{2}{1}", keyValuePair.Key, PERSONS_SEPARATOR, keyValuePair.Value);
            }

            if (stringBuilder.Length > 0)
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }

            var value = stringBuilder.ToString();
            _eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(_parameters.SourceType,
                _parameters.SourceId,
                new Dictionary<string, dynamic>
                {
                    {"_persons", value}
                }));
            _parameters.SetParam("_persons", value);
        }
    }
}
