/*
 * Keeps an in-memory model of the access-control installation and turns incoming messages into
 * command queues for the controllers. The model covers controllers with their modules, access
 * points (ACPs) and readers, plus zones and elevators with their floors. OnMessage only enqueues;
 * a single worker thread started by the constructor dequeues messages, routes them by SourceType
 * and then Action, and runs every controller's Loop on each pass. Most handlers build a
 * Queue<BaseCommand>, wrap it with the triggering message in a Task and append it to one
 * controller's Tasks. The VALNOTRA INIT message stores the global parameters and starts the TCP
 * server, whose accepted clients are matched to controllers by IP address. Events from SprParser
 * about users, time zones, access levels and holidays are translated into per-controller tasks the
 * same way.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using Valnotra.ValnotraRun.Objects.Commands;
using Valnotra.ValnotraRun.Objects.ProtocolDataTypes;
using Valnotra.ValnotraRun.Properties;

namespace Valnotra.ValnotraRun.Objects
{
    /// <summary>
    /// Holds shared state that is touched by the worker thread, by the server callbacks and by the
    /// SprParser event handlers. The collections below are filled only from the
    /// INIT/SET_PARAMS/DELETE handling of messages.
    /// </summary>
    internal class ValnotraSystem
    {
        /// <summary>
        /// Controllers known from VALNOTRA_U700 INIT messages; modules, ACPs and readers hang below
        /// them as Children. Most of the lookup helpers do linear searches over this list.
        /// </summary>
        internal List<U700> U700s = new List<U700>();
        /// <summary>
        /// The latest INIT or SET_PARAMS message for each zone, keyed in practice by SourceId
        /// because handleZoneReact removes older entries before adding a new one.
        /// </summary>
        internal List<Msg> ZonesSettings = new List<Msg>();
        /// <summary>
        /// Elevators keyed by intellect id; floors are stored inside each elevator and found
        /// through a floor message's parent_id.
        /// </summary>
        internal ConcurrentDictionary<string, Elevator> Elevators = new ConcurrentDictionary<string, Elevator>();
        /// <summary>
        /// Upper bound for the zone number parsed from a zone id in sendSettings; a larger number
        /// is reported as an ERROR event and the zone is not written. The default "unknown" zone
        /// number 65534 sits exactly at this bound and still passes.
        /// </summary>
        private const int MAX_ZONE_NUMBER = 65534;
        /// <summary>
        /// MIN_FLOOR and MAX_FLOOR bound floor numbers after they are shifted by the elevator's
        /// _min_floor, so only 0..255 reach the controller.
        /// </summary>
        private const int MIN_FLOOR = 0;
        private const int MAX_FLOOR = 255;
        private readonly IntellectMessageHandler _eventSender;
        private readonly Thread _thread;
        /// <summary>
        /// Volatile because Stop, DELETE and the server callback read or write it from different
        /// threads than the worker loop that polls it.
        /// </summary>
        private volatile bool _needToStopThread;
        /// <summary>
        /// Hand-off between callers of OnMessage and the worker thread; it is the only path by
        /// which messages reach the handlers.
        /// </summary>
        private readonly ConcurrentQueue<Msg> _commandQueue = new ConcurrentQueue<Msg>();
        private readonly string _intellectId;
        /// <summary>
        /// The last VALNOTRA INIT or SET_PARAMS message. It stays null until the first INIT, and
        /// the server callbacks and onLevelDynamic read their settings from it.
        /// </summary>
        private Msg _parameters;
        /// <summary>
        /// Created on VALNOTRA INIT; stays null until then, which is why disconnectFromAllU700
        /// checks it.
        /// </summary>
        private MyServer _myServer;

        /// <summary>
        /// The worker thread starts here, so controller loops run before any message arrives (with
        /// no controllers the loop only sleeps).
        /// </summary>
        internal ValnotraSystem(string intellectId, IntellectMessageHandler eventSender)
        {
            Program.Log.InfoFormat("IntellectId: {0}", intellectId);
            _intellectId = intellectId;
            _eventSender = eventSender;
            // threadFunc takes an object argument, so this is a parameterized thread started
            // without an argument; data is never used.
            _thread = new Thread(threadFunc);
            _thread.Start();
        }

        /// <summary>
        /// Read-only view of _parameters; null before the first VALNOTRA INIT.
        /// </summary>
        internal Msg Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Returns at once; the message is handled later on the worker thread, so callers see
        /// neither results nor exceptions from the handlers.
        /// </summary>
        internal void OnMessage(Msg msg)
        {
            _commandQueue.Enqueue(msg);
        }

        /// <summary>
        /// Only raises the flag; the worker finishes its current pass, then disconnects controllers
        /// and stops the server. Nothing here waits for that.
        /// </summary>
        internal void Stop()
        {
            _needToStopThread = true;
        }

        /// <summary>
        /// Returns true when every controller is in LINK_SET, and also when the list is empty.
        /// </summary>
        internal bool IsEveryControllerOnline()
        {

            foreach (var controller in U700s)
            {
                if (controller.State != U700.U700State.LINK_SET)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each pass handles at most five queued messages before giving every controller a Loop
        /// call, so a burst of messages cannot starve the controllers. Example: 12 queued messages
        /// are handled over three passes as 5, 5 and 2. A handler exception is turned into a
        /// CMD_FAIL event and the loop goes on with the next message.
        /// </summary>
        private void threadFunc(object data)
        {
            while (!_needToStopThread)
            {
                var tryCounter = 0;
                Msg msg;
                // The counter rises before the handler runs, so failed messages also count toward
                // the limit of five.
                while (tryCounter < 5 && _commandQueue.TryDequeue(out msg))
                {
                    tryCounter++;
                    try
                    {
                        Program.Log.InfoFormat("React is processed: {0}", msg);
                        handleReact(msg);
                        Program.Log.Info("React had been processed.");
                    }
                    catch (Exception ex)
                    {
                        // The failure event names the failing message as
                        // "SourceType|SourceId|Action", cut to 255 characters by setCorrectParam0.
                        var failMessage = new Msg("VALNOTRA", _intellectId, "CMD_FAIL");
                        setCorrectParam0(failMessage, string.Format("{0}|{1}|{2}", msg.SourceType, msg.SourceId, msg.Action));
                        sendEvent(failMessage);
                        Program.Log.InfoFormat("Failed to execute command. Msg: {0} Exception: {1}", msg, ex.ToString());
                    }
                }

                // Loop runs for every controller on every pass, even when no message arrived.
                U700s.ForEach(u =>
                {
                    try
                    {
                        u.Loop();
                    }
                    catch (Exception ex)
                    {
                        Program.Log.FatalFormat("Fatal exception was thrown. {0}", ex.ToString());
                        // The rethrow leaves the lambda and threadFunc, ending the worker thread;
                        // the disconnect after the while loop is then not reached.
                        throw;
                    }
                });
                // The one-millisecond sleep keeps the polling loop from spinning a core at full
                // load.
                Thread.Sleep(1);
            }
            // Reached after Stop or a VALNOTRA DELETE sets the flag; cleanup runs on the worker
            // thread.
            disconnectFromAllU700();
        }

        /// <summary>
        /// Disconnects only controllers currently in LINK_SET, then stops the server if one was
        /// created. After a VALNOTRA DELETE this runs twice: once in that handler and again when
        /// threadFunc leaves its loop.
        /// </summary>
        private void disconnectFromAllU700()
        {
            U700s.ForEach(u700 =>
            {
                if (u700.State == U700.U700State.LINK_SET)
                {
                    u700.Disconnect();
                }
            });
            Program.Log.Info("All U700 modules are disconnected.");
            if (_myServer != null)
            {
                _myServer.StopServer();
            }
            Program.Log.Info("Server is stopped now");
        }

        /// <summary>
        /// Routes by the message's object type; a message with any other SourceType is dropped
        /// without a log line or event.
        /// </summary>
        private void handleReact(Msg msg)
        {
            switch (msg.SourceType)
            {
                case "VALNOTRA":
                    handleValnotraReact(msg);
                    break;
                case "VALNOTRA_ZONE":
                    handleZoneReact(msg);
                    break;
                case "VALNOTRA_U700":
                    handleU700React(msg);
                    break;
                case "VALNOTRA_U700_MODULE":
                    handleModuleReact(msg);
                    break;
                case "VALNOTRA_ELEVATOR":
                    handleElevatorReact(msg);
                    break;
                case "VALNOTRA_FLOOR":
                    handleFloorReact(msg);
                    break;
                case "VALNOTRA_U700_MODULE_ACP":
                    handleAcpReact(msg);
                    break;
                case "VALNOTRA_U700_MODULE_ACP_READER":
                    handleReaderReact(msg);
                    break;
            }
        }

        /// <summary>
        /// Builds a create-object request for a child zone whose id is "parentId.number". Example:
        /// parentId "1", number 65534 and name "unknown" give id "1.65534" and the name "unknown
        /// 1.65534".
        /// </summary>
        private void createDefaultZone(string parentId, int number, string name)
        {
            var parameters = new Dictionary<string, object>();
            var intellectId = string.Format("{0}.{1}", parentId, number);
            parameters.Add("name", string.Format("{0} {1}", name, intellectId));
            sendEvent(CoreMessageHelper.GetCreateObjectMessage("VALNOTRA_ZONE", intellectId, parentId, parameters));
        }

        /// <summary>
        /// Handles messages addressed to the top-level object. Whatever the Action, the message is
        /// also passed to SprParser.OnDynamic at the end.
        /// </summary>
        private void handleValnotraReact(Msg msg)
        {
            switch (msg.Action)
            {
                // On creation, acknowledge it and request three default child zones numbered 1,
                // 65534 and 65533.
                case "OBJ_IS_CREATED":
                    sendEvent(new Msg(msg.SourceType, msg.SourceId, "CREATED"));
                    createDefaultZone(msg.SourceId, 1, "default");
                    createDefaultZone(msg.SourceId, 65534, "unknown");
                    createDefaultZone(msg.SourceId, 65533, "outside zone");
                    break;
                // The order matters: the directory data is parsed and the identifier converter is
                // set before _parameters is stored, and the server is started last, so accept
                // callbacks find _parameters already set.
                case "INIT":
                    initializeSprParser(msg);
                    setupIdentifierTConverter(msg);
                    _parameters = msg;

                    // The listening port comes from the _port parameter; the server listens on all
                    // local addresses.
                    _myServer = new MyServer(IPAddress.Any, _parameters.GetParamAsInt32("_port"));
                    _myServer.OnServerStartRequest += OnServerStartRequestDlg;
                    _myServer.OnServerStopRequest += OnServerStopRequestDlg;
                    _myServer.OnServerStopped += OnServerStoppedDlg;
                    _myServer.OnThreadStart += OnServerThreadStartDlg;
                    _myServer.OnThreadStopping += OnServerThreadStoppingDlg;
                    _myServer.OnThreadStop += OnServerThreadStopDlg;
                    _myServer.OnClientAccepted += OnClientAcceptedDlg;
                    _myServer.StartServer();
                    break;
                // Updates the parameters and card/facility lengths but leaves the running server
                // as it is, so a changed _port only takes effect through INIT.
                case "SET_PARAMS":
                    setupIdentifierTConverter(msg);
                    _parameters = msg;
                    break;
                // Sets the stop flag and disconnects at once, without waiting for the worker loop
                // to notice the flag.
                case "DELETE":
                    _needToStopThread = true;
                    disconnectFromAllU700();
                    break;
                case "SEND_SETTINGS":
                    sendSettings(msg);
                    break;
                case "SEND_ACCOUNTS_INFORMATION":
                    sendAccountsInformation(msg);
                    break;
                case "SET_DATE_TIME":
                    setDateTime(msg);
                    break;
                case "UPDATE_PERSONS":
                    updatePersons();
                    break;
            }
            // Called for every VALNOTRA message, including INIT after ParseSPRConfig, with the
            // sender that SprParser uses for its own messages.
            SprParser.Get().OnDynamic(msg, _eventSender.MessageSender);
        }

        /// <summary>
        /// Builds one configuration task per controller, framed by CFG_START and CFG_DONE events
        /// that carry the triggering Action in param0. In between come six antipassback settings,
        /// the lift floor count and lowest floor, and one WriteAcZone per zone that has ACPs on
        /// that controller. If a zone id is not numeric, uint.Parse throws, threadFunc reports
        /// CMD_FAIL, and tasks already queued for earlier controllers stay queued.
        /// </summary>
        private void sendSettings(Msg msg)
        {
            // The antipassback server state is reset before the new antipassback settings are
            // queued.
            ApbServer.Get().Reset();
            foreach (var controller in U700s)
            {
                var commands = new Queue<BaseCommand>();
                var cfgStartMsg = new Msg(controller.IntellectType, controller.IntellectId, "CFG_START");
                cfgStartMsg.SetParam("param0", msg.Action);
                commands.Enqueue(new SendEventToIntellect(cfgStartMsg));
                // Each antipassback value is read from the controller's own parameters as an
                // unsigned number.
                commands.Enqueue(new WriteUintConfigElements(WriteConfigElements.ElementId.LOCAL_ANTIPASBACK_BEH,
                    controller.Parameters.GetParamAsUInt32("_loc_apb_beh")));
                commands.Enqueue(new WriteUintConfigElements(WriteConfigElements.ElementId.LOCAL_ANTIPASSBACK_REUSE_ID_TIME,
                    controller.Parameters.GetParamAsUInt32("_loc_apb_reuse_id_time")));
                commands.Enqueue(new WriteUintConfigElements(WriteConfigElements.ElementId.GLOBAL_ANTIPASSBACK_ENABLE,
                    controller.Parameters.GetParamAsUInt32("_glob_apb_enable")));
                commands.Enqueue(new WriteUintConfigElements(WriteConfigElements.ElementId.GLOBAL_ANTIPASSBACK_TIMESTAMP,
                    controller.Parameters.GetParamAsUInt32("_glob_apb_timestamp")));
                commands.Enqueue(new WriteUintConfigElements(WriteConfigElements.ElementId.GLOBAL_ANTIPASSBACK_CONN_TIMEOUT,
                    controller.Parameters.GetParamAsUInt32("_glob_apb_conn_timeout")));
                commands.Enqueue(new WriteUintConfigElements(WriteConfigElements.ElementId.GLOBAL_ANTIPASSBACK_CALL_TIMEOUT,
                    controller.Parameters.GetParamAsUInt32("_glob_apb_call_timeout")));
                Elevator elevator;
                // Without an elevator on the controller, zero floors and a lowest floor of 0 are
                // written.
                var floorNumber = 0u;
                var lowerFloorNumber = 0;
                if (controller.TryGetElevator(out elevator))
                {
                    floorNumber = elevator.Parameters.GetParamAsUInt32("_count_floors");
                    lowerFloorNumber = elevator.Parameters.GetParamAsInt32("_min_floor");
                }
                commands.Enqueue(new WriteUintConfigElements(WriteConfigElements.ElementId.LIFT_FLOORS_NUM, floorNumber));
                commands.Enqueue(new WriteIntConfigElements(WriteConfigElements.ElementId.LIFT_LOWER_FLOOR_NUM, lowerFloorNumber));

                // The order of ZonesSettings decides the order of WriteAcZone commands;
                // handleZoneReact moves a zone to the end whenever it is re-sent.
                foreach (var zoneSettings in ZonesSettings)
                {
                    var zoneAcSettings = new List<apsi_t>();
                    foreach (var module in controller.Children)
                    {
                        foreach (var acp in module.Children)
                        {
                            Msg zoneSide0Msg;
                            // Both side zones are looked up by id among the known zone settings;
                            // an unknown id yields null.
                            findZoneByIntellectId(acp.ZoneSide0Id, out zoneSide0Msg);
                            Msg zoneSide1Msg;
                            findZoneByIntellectId(acp.ZoneSide1Id, out zoneSide1Msg);
                            // An ACP is considered only if both of its side zones are known; if
                            // either is missing it adds nothing to any zone.
                            if (zoneSide0Msg != null && zoneSide1Msg != null)
                            {
                                // If both sides of an ACP lie in the same zone, only side 0 is
                                // recorded because of the else-if.
                                if (zoneSide0Msg.SourceId == zoneSettings.SourceId)
                                {
                                    zoneAcSettings.Add(new apsi_t {AcpLocation = acp.Location, Side = 0});
                                } else if (zoneSide1Msg.SourceId == zoneSettings.SourceId)
                                {
                                    zoneAcSettings.Add(new apsi_t {AcpLocation = acp.Location, Side = 1});
                                }
                            }
                        }
                    }
                    // A zone that none of this controller's ACPs border is not written to this
                    // controller.
                    if (zoneAcSettings.Count == 0)
                    {
                        continue;
                    }
                    // The zone number is the last segment of the zone id as returned by GetLastId;
                    // uint.Parse throws on a non-numeric or negative segment.
                    var zoneNumber = uint.Parse(zoneSettings.GetLastId());
                    // Out-of-range numbers produce an ERROR event on the zone object itself, with
                    // a resource text in param0.
                    if (zoneNumber > MAX_ZONE_NUMBER)
                    {
                        var zoneNumberErrorMsg = new Msg(zoneSettings.SourceType, zoneSettings.SourceId, "ERROR");
                        zoneNumberErrorMsg.SetParam("param0", Properties.Resources.WrongZoneNumber);
                        sendEvent(zoneNumberErrorMsg);
                        continue;
                    }
                    // _flags is passed through unchanged to the zone write.
                    var zoneFlags = zoneSettings.GetParamAsUInt32("_flags");
                    commands.Enqueue(new WriteAcZone(zoneNumber, zoneAcSettings, zoneFlags));
                }

                // The closing event mirrors CFG_START, so the receiver can pair the two by the
                // Action in param0.
                var cfgStopMsg = new Msg(controller.IntellectType, controller.IntellectId, "CFG_DONE");
                cfgStopMsg.SetParam("param0", msg.Action);
                commands.Enqueue(new SendEventToIntellect(cfgStopMsg));

                // The task keeps the original message together with the commands; the controller's
                // Tasks queue takes ownership from here.
                var task = new Task(msg, commands);
                controller.Tasks.Enqueue(task);
            }
        }

        /// <summary>
        /// Card and facility lengths from the parameters set how IdentifierTConverter splits users'
        /// cards into identifiers in all person writes below.
        /// </summary>
        private void setupIdentifierTConverter(Msg msg)
        {
            IdentifierTConverter.Reset(
                msg.GetParamAsInt32("_card_length"),
                msg.GetParamAsInt32("_facility_length"));
        }

        /// <summary>
        /// Keeps the controller list in step with VALNOTRA_U700 messages and forwards
        /// controller-level commands.
        /// </summary>
        private void handleU700React(Msg msg)
        {
            switch (msg.Action)
            {
                // Every controller INIT also resets the antipassback server state.
                case "INIT":
                    ApbServer.Get().Reset();
                    U700s.Add(new U700(msg, _eventSender, this));
                    break;
                // Find returns null for an unknown controller; the dereference then throws and
                // threadFunc reports CMD_FAIL.
                case "SET_PARAMS":
                    var controller = U700s.Find(u => u.IntellectType == msg.SourceType &&
                                                     u.IntellectId == msg.SourceId);
                    // A changed _ip drops the current connection so the controller can be matched
                    // again at its new address by matchConnectionToU700.
                    if (controller.Parameters.GetParam("_ip") != msg.GetParam("_ip"))
                    {
                        controller.Disconnect();
                    }
                    controller.Parameters = msg;
                    break;
                // The controller is disconnected before removal, so no open connection is left on
                // an object that is no longer in the list.
                case "DELETE":
                case "DISABLE_OBJ":
                    var deleteController = U700s.Find(u => u.IntellectType == msg.SourceType &&
                                                           u.IntellectId == msg.SourceId);
                    deleteController.Disconnect();
                    U700s.Remove(deleteController);
                    break;
                // SYNC and CLEAN_APB_DB look the controller up by id only; an unknown id leads to
                // a null dereference and CMD_FAIL.
                case "SYNC":
                    U700 syncU700;
                    findU700ByIntellectId(msg.SourceId, out syncU700);
                    syncU700.Sync(msg);
                    break;
                case "CLEAN_APB_DB":
                    U700 cleanU700;
                    findU700ByIntellectId(msg.SourceId, out cleanU700);
                    cleanU700.CleanApbDb(msg);
                    break;
                // Unlike SYNC, an unknown controller here is skipped silently.
                case "UPDATE_PERSONS":
                    U700 updatePersonsU700;
                    findU700ByIntellectId(msg.SourceId, out updatePersonsU700);
                    if (updatePersonsU700 != null)
                    {
                        updatePersonsInController(msg, updatePersonsU700);
                    }
                    break;
            }
        }

        /// <summary>
        /// INIT and SET_PARAMS replace any earlier settings for the same zone id, so at most one
        /// entry per zone remains, now at the end of the list.
        /// </summary>
        private void handleZoneReact(Msg msg)
        {
            switch (msg.Action)
            {
                case "INIT":
                case "SET_PARAMS":
                    ZonesSettings.RemoveAll(z => z.SourceId == msg.SourceId);
                    ZonesSettings.Add(msg);
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    ZonesSettings.RemoveAll(z => z.SourceId == msg.SourceId);
                    break;
            }
        }

        /// <summary>
        /// Modules attach to the controller named by parent_id. A module INIT that arrives before
        /// its controller's INIT is dropped, and so are SET_PARAMS or DELETE for unknown modules.
        /// </summary>
        private void handleModuleReact(Msg msg)
        {
            switch (msg.Action)
            {
                case "INIT":
                    {
                        U700 controller;
                        findU700ByIntellectId(msg.GetParam("parent_id"), out controller);
                        if (controller == null)
                            return;
                        controller.Children.Add(new Module(msg, _eventSender.MessageSender));
                    }
                    break;
                case "SET_PARAMS":
                    {
                        U700 controller;
                        Module module;
                        findModuleByIntellectId(msg.SourceId, out controller, out module);
                        if (module == null)
                            return;
                        module.Parameters = msg;
                    }
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    {
                        U700 controller;
                        Module module;
                        findModuleByIntellectId(msg.SourceId, out controller, out module);
                        if (controller == null || module == null)
                            return;
                        controller.Children.Remove(module);
                    }
                    break;
            }
        }

        /// <summary>
        /// Elevator INIT replaces any existing entry with a new object. SET_PARAMS for an unknown
        /// id throws KeyNotFoundException (reported as CMD_FAIL), while DELETE of an unknown id is
        /// ignored.
        /// </summary>
        private void handleElevatorReact(Msg msg)
        {
            switch (msg.Action)
            {
                case "INIT":
                    {
                        Elevators[msg.SourceId] = new Elevator(msg, _eventSender.MessageSender);
                    }
                    break;
                case "SET_PARAMS":
                    {
                        Elevators[msg.SourceId].Parameters = msg;
                    }
                    break;
                case "DELETE":
                    {
                        Elevator elevator;
                        Elevators.TryRemove(msg.SourceId, out elevator);
                    }
                    break;
            }
        }

        /// <summary>
        /// Floors are reached through their parent elevator's id; if that elevator is unknown, the
        /// dictionary indexer throws and threadFunc reports CMD_FAIL for all three actions.
        /// </summary>
        private void handleFloorReact(Msg msg)
        {
            switch (msg.Action)
            {
                case "INIT":
                {
                    string parentId = msg.GetParam("parent_id");
                    Elevators[parentId].Floors[msg.SourceId] = new Floor(msg, _eventSender.MessageSender);
                }
                    break;
                case "SET_PARAMS":
                {
                    string parentId = msg.GetParam("parent_id");
                    Elevators[parentId].Floors[msg.SourceId].Parameters = msg;
                }
                    break;
                case "DELETE":
                {
                    string parentId = msg.GetParam("parent_id");
                    Floor floor;
                    Elevators[parentId].Floors.TryRemove(msg.SourceId, out floor);
                }
                    break;
            }
        }

        /// <summary>
        /// ACPs attach to the module named by parent_id and are found later by searching all
        /// controllers and modules. The four state actions are turned into controller commands by
        /// setAcpState.
        /// </summary>
        private void handleAcpReact(Msg msg)
        {
            switch (msg.Action)
            {
                case "INIT":
                    {
                        U700 controller;
                        Module module;
                        findModuleByIntellectId(msg.GetParam("parent_id"), out controller, out module);
                        if (module == null)
                            return;
                        module.Children.Add(new Acp(msg, _eventSender.MessageSender));
                    }
                    break;
                case "SET_PARAMS":
                    {
                        U700 controller;
                        Module module;
                        Acp acp;
                        findAcpByIntellectId(msg.SourceId, out controller, out module, out acp);
                        if (acp == null)
                            return;
                        acp.Parameters = msg;
                    }
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    {
                        U700 controller;
                        Module module;
                        Acp acp;
                        findAcpByIntellectId(msg.SourceId, out controller, out module, out acp);
                        // findAcpByIntellectId sets controller and module together, so a non-null
                        // controller also means module is non-null.
                        if (controller == null || acp == null)
                            return;
                        module.Children.Remove(acp);
                    }
                    break;
                case "IDLE":
                case "STABLE_LOCKED":
                case "STABLE_UNLOCKED":
                case "UNLOCK_ONCE":
                    setAcpState(msg);
                    break;
            }
        }

        /// <summary>
        /// Readers attach to the ACP named by parent_id. Besides configuration, a reader can
        /// trigger a one-time unlock or a rewrite of one person on its controller.
        /// </summary>
        private void handleReaderReact(Msg msg)
        {
            switch (msg.Action)
            {
                case "INIT":
                    {
                        U700 controller;
                        Module module;
                        Acp acp;
                        findAcpByIntellectId(msg.GetParam("parent_id"), out controller, out module, out acp);
                        if (acp == null)
                            return;
                        acp.Children.Add(new Reader(msg, _eventSender.MessageSender));
                    }
                    break;
                case "SET_PARAMS":
                    {
                        U700 controller;
                        Acp acp;
                        Module module;
                        Reader reader;
                        findReaderByIntellectId(msg.SourceId, out controller, out module, out acp, out reader);
                        if (reader == null)
                            return;
                        reader.Parameters = msg;
                    }
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    {
                        U700 controller;
                        Module module;
                        Acp acp;
                        Reader reader;
                        findReaderByIntellectId(msg.SourceId, out controller, out module, out acp, out reader);
                        if (reader == null)
                            return;
                        acp.Children.Remove(reader);
                    }
                    break;
                case "UNLOCK_ONCE":
                    {
                        U700 controller;
                        Acp acp;
                        Module module;
                        Reader reader;
                        findReaderByIntellectId(msg.SourceId, out controller, out module, out acp, out reader);
                        if (reader == null)
                            return;
                        // The lookup only checks that the reader exists and finds its controller;
                        // the whole message then goes to AllowAccess. ACP-level UNLOCK_ONCE goes
                        // through setAcpState instead.
                        controller.AllowAccess(msg);
                    }
                    break;
                case "WRITE_ABSENT_PERSON":
                    {
                        writeAbsentPerson(msg);
                    }
                    break;
            }
        }

        /// <summary>
        /// Matches on IntellectId only and returns the first match, or null.
        /// </summary>
        private void findU700ByIntellectId(string u700IntellectId, out U700 u700)
        {
            u700 = U700s.Find(u => u.IntellectId == u700IntellectId);
        }

        /// <summary>
        /// Sets both outputs to the first module with that id and its controller, or both to null
        /// when none matches.
        /// </summary>
        private void findModuleByIntellectId(string moduleIntellectId, out U700 u700, out Module module)
        {
            foreach (U700 controller in U700s)
            {
                module = controller.Children.Find(a => a.IntellectId == moduleIntellectId);
                if (module != null)
                {
                    u700 = controller;
                    return;
                }
            }
            u700 = null;
            module = null;
        }

        /// <summary>
        /// Depth-first search over controllers and modules; all three outputs are set together, or
        /// all are null.
        /// </summary>
        private void findAcpByIntellectId(string acpIntellectId, out U700 u700, out Module module, out Acp acp)
        {
            foreach (U700 controller in U700s)
            {
                foreach (Module m in controller.Children)
                {
                    acp = m.Children.Find(a => a.IntellectId == acpIntellectId);
                    if (acp != null)
                    {
                        u700 = controller;
                        module = m;
                        return;
                    }
                }
            }
            u700 = null;
            module = null;
            acp = null;
        }

        /// <summary>
        /// Returns the stored settings message of the zone whose SourceId matches, or null.
        /// </summary>
        private void findZoneByIntellectId(string zoneIntellectId, out Msg zoneSettings)
        {
            zoneSettings = ZonesSettings.Find(z => z.SourceId == zoneIntellectId);
        }

        /// <summary>
        /// Same search pattern one level deeper; the reader and all its ancestors are set together,
        /// or all four are null.
        /// </summary>
        private void findReaderByIntellectId(string readerIntellectId, out U700 u700, out Module module, out Acp acp, out Reader reader)
        {
            foreach (U700 controller in U700s)
            {
                foreach (Module m in controller.Children)
                {
                    foreach (Acp a in m.Children)
                    {
                        reader = a.Children.Find(r => r.IntellectId == readerIntellectId);
                        if (reader != null)
                        {
                            u700 = controller;
                            module = m;
                            acp = a;
                            return;
                        }
                    }
                }
            }
            u700 = null;
            acp = null;
            module = null;
            reader = null;
        }

#region ServerCallbacks
        /// <summary>
        /// A server start request is reported upstream as LINK_SET on the top-level object.
        /// </summary>
        private void OnServerStartRequestDlg(MyServer s)
        {
            Program.Log.Info("OnServerStartRequestDlg");
            var linkSetted = new Msg("VALNOTRA", _intellectId, "LINK_SET");
            sendEvent(linkSetted);
        }

        private void OnServerStopRequestDlg(MyServer s)
        {
            Program.Log.Info("OnServerStopRequestDlg");
        }

        private void OnServerStoppedDlg(MyServer s)
        {
            Program.Log.Info("OnServerStoppedDlg");
        }

        private void OnServerThreadStartDlg(MyServer s)
        {
            Program.Log.Info("OnServerThreadStartDlg");
        }

        private void OnServerThreadStoppingDlg(MyServer s)
        {
            Program.Log.Info("OnServerThreadStoppingDlg");
        }

        /// <summary>
        /// The server thread stopping is reported upstream as LINK_LOST; the other server callbacks
        /// only log.
        /// </summary>
        private void OnServerThreadStopDlg(MyServer s)
        {
            Program.Log.Info("OnServerThreadStopDlg");
            var linkLost = new Msg("VALNOTRA", _intellectId, "LINK_LOST");
            sendEvent(linkLost);
        }

        /// <summary>
        /// Runs for every accepted TCP client. It either hands the connection to the matching
        /// controller together with the _encryption_key parameter, or closes it.
        /// </summary>
        private void OnClientAcceptedDlg(MyServer s, System.Net.Sockets.TcpClient client)
        {
            Program.Log.InfoFormat("OnClientAcceptedDlg {0}", client.Client.RemoteEndPoint.ToString());

            // While shutting down, incoming clients are not matched.
            if (_needToStopThread)
                return;

            // Null here also covers an address whose controller is already connected, so a second
            // connection from the same address is closed as well.
            var controller = matchConnectionToU700(client);
            if (controller == null)
            {
                // With _detect_new_contr set to a non-zero value, the unknown peer is reported as
                // NEW_CONTROLLER with its address in param0.
                if (_parameters.GetParamAsInt32("_detect_new_contr") != 0)
                {
                    var newU700Detected = new Msg(_parameters.SourceType, _parameters.SourceId, "NEW_CONTROLLER");
                    var ipEndPoint = client.Client.RemoteEndPoint as IPEndPoint;
                    newU700Detected.SetParam("param0", ipEndPoint == null
                        ? "Unknown IP address"
                        : string.Format("IP address: {0}", ipEndPoint.Address));
                    sendEvent(newU700Detected);
                }
                client.Close();
                Program.Log.Info("Client doesn't match any existent U700");
                return;
            }

            Program.Log.InfoFormat("Client matched existent U700 {0}", controller);
            controller.SetTcpClient(client, _parameters.GetParam("_encryption_key"));
        }

        /// <summary>
        /// Matches by exact string equality between a controller's _ip parameter and the peer
        /// address as IPAddress.ToString renders it. A controller already in LINK_SET is not
        /// matched again.
        /// </summary>
        private U700 matchConnectionToU700(System.Net.Sockets.TcpClient tcpClient)
        {
            if (tcpClient == null)
            {
                return null;
            }

            // The cast assumes the remote endpoint is an IPEndPoint; the first controller with an
            // equal _ip string wins.
            var controller = U700s.Find(u => u.Parameters.GetParam("_ip") == ((IPEndPoint) tcpClient.Client.RemoteEndPoint).Address.ToString());
            if (controller == null)
            {
                return null;
            }

            if (controller.State == U700.U700State.LINK_SET)
            {
                return null;
            }
            return controller;
        }
#endregion
        /// <summary>
        /// Turns one of the four ACP state actions into a SetPkdState command for the ACP's
        /// location, followed by a CMD_DONE event built from the message. Both go as one task on
        /// the ACP's controller.
        /// </summary>
        private void  setAcpState(Msg msg)
        {
            U700 u700;
            Module module;
            Acp acp;
            findAcpByIntellectId(msg.SourceId, out u700, out module, out acp);
            if (acp == null)
                return;

            var commands = new Queue<BaseCommand>();
            var acpLocation = acp.Location;

            switch (msg.Action)
            {
                case "IDLE":
                    commands.Enqueue(new SetPkdState(acpLocation, SetPkdState.AcpState.Idle));
                    break;

                case "STABLE_LOCKED":
                    commands.Enqueue(new SetPkdState(acpLocation, SetPkdState.AcpState.StableLocked));                    
                    break;

                case "STABLE_UNLOCKED":
                    commands.Enqueue(new SetPkdState(acpLocation, SetPkdState.AcpState.StableUnlocked));
                    break;

                case "UNLOCK_ONCE":
                    commands.Enqueue(new SetPkdState(acpLocation, SetPkdState.AcpState.UnlockOnce));
                    break;

                // Any other Action returns before a task is queued.
                default:
                    return;
            }
            // The completion event is queued after the state command, so it is sent only when the
            // task reaches it.
            var eventMsg = EventUtils.GetCmdDoneEvent(msg);
            commands.Enqueue(new SendEventToIntellect(eventMsg));
            var task = new Task(msg, commands);
            u700.Tasks.Enqueue(task);
        }

        /// <summary>
        /// Queues one SetDateTime command per controller, each in its own task; no value is taken
        /// from the message apart from keeping it in the task.
        /// </summary>
        private void setDateTime(Msg msg)
        {
            U700s.ForEach(u700 =>
            {
                var commands = new Queue<BaseCommand>();
                commands.Enqueue(new SetDateTime());
                var task = new Task(msg, commands);
                u700.Tasks.Enqueue(task);
            });
        }

        /// <summary>
        /// Parses the named directory sections from the INIT message, then subscribes the four
        /// change handlers that keep controllers in step with later changes.
        /// </summary>
        private void initializeSprParser(Msg msg)
        {
            SprParser.Get().ParseSPRConfig(msg, "time_zones", "access_levels", "accounts", "departments", "holidays");
            SprParser.Get().OnUserDynamic += onUserDynamic;
            SprParser.Get().OnTimeZoneDynamic += onTimeZoneDynamic;
            SprParser.Get().OnLevelDynamic += onLevelDynamic;
            SprParser.Get().OnHolidaysDynamic += onHolidaysDynamic;
        }

        /// <summary>
        /// Cuts param0 to at most 255 characters; a 300-character text keeps only its first 255.
        /// </summary>
        private void setCorrectParam0(Msg msg, string param0)
        {
            msg.SetParam("param0", param0.Substring(0, Math.Min(255, param0.Length)));
        }

        /// <summary>
        /// Logs every outgoing event before passing it to the message sender.
        /// </summary>
        private void sendEvent(Msg msg)
        {
            Program.Log.Info(msg.ToString());
            _eventSender.MessageSender.SendMsg(ref msg);
        }

#region AccountsSPR
        /// <summary>
        /// Reloads all access data on every controller inside CFG_START/CFG_DONE. Existing
        /// identifiers, shared rules and holidays are first deleted. Then rule 1 (never) and rule 2
        /// (always) are written, each time zone N becomes rule N+2, and each user is written once
        /// per identifier. Holidays are only cleared in this task.
        /// </summary>
        private void sendAccountsInformation(Msg msg)
        {
            ApbServer.Get().Reset();
            foreach (var controller in U700s)
            {
                var commands = new Queue<BaseCommand>();
                commands.Enqueue(new SendEventToIntellect(new Msg(controller.IntellectType, controller.IntellectId, "CFG_START")));
                commands.Enqueue(new DeleteAll(DeleteAll.StructId.IdentifierAndSharedRules));
                commands.Enqueue(new DeleteAll(DeleteAll.StructId.Holidays));

                // Rules 1 and 2 are written before the time-zone rules, which occupy the numbers
                // from 3 up for time zones 1 and higher.
                writeNeverAndAlwaysTimezoneCommands(commands, controller);
                foreach (var timezone in SprParser.Get().IntellectTimeZones.Values)
                {
                    var shrules = createSharedRuleFromTimezone(timezone, controller);
                    // A time zone numbered 3 is written as shared rule 5; getAcRulesForAcp uses
                    // the same +2 offset when pointing ACP sides at rules.
                    commands.Enqueue(new WriteSharedRules(Convert.ToUInt32(timezone.Number) + 2, shrules, 0));
                }

                // Per user: ACP rules and lift data are computed for this controller, then one
                // WriteIdentifierRules and one WriteEmployeeInformations command are queued for
                // each identifier of the user.
                foreach (var user in SprParser.Get().IntellectUsers.Values)
                {
                    List<shrlink_t> shareRules;
                    getAcRules(user, controller, out shareRules);
                    var identifierTList = IdentifierTConverter.GetIdentifierTListForUser(user);
                    var personId = Convert.ToUInt32(user.Id);
                    List<uint> liftAccessFloors;
                    uint liftDefaultFloor, liftHandicapped;
                    extractLiftRelatedInfo(controller, user, out liftAccessFloors, out liftDefaultFloor, out liftHandicapped);
                    foreach (var identifierT in identifierTList)
                    {
                        commands.Enqueue(new WriteIdentifierRules(identifierT, personId, shareRules,user.PinCode,
                        liftAccessFloors, liftDefaultFloor, user.Begin, user.Expired));
                        commands.Enqueue(new WriteEmployeeInformations(personId, liftHandicapped, user.ExtendedParams["surname"], user.Name));
                    }
                }
                commands.Enqueue(new SendEventToIntellect(new Msg(controller.IntellectType, controller.IntellectId, "CFG_DONE")));
                var task = new Task(msg, commands);
                controller.Tasks.Enqueue(task);
            }
        }

        /// <summary>
        /// Rule 1 holds the value 16 at every time, rule 2 holds the controller's recognition mode
        /// at every time. Both are written with the last argument 1, where time-zone rules use 0.
        /// </summary>
        private void writeNeverAndAlwaysTimezoneCommands(Queue<BaseCommand> commands, U700 u700)
        {
            var neverRules = getShrulesT(16);
            commands.Enqueue(new WriteSharedRules(1, neverRules, 1));

            var alwaysRules = getShrulesT((uint)getRecognition(u700));
            commands.Enqueue(new WriteSharedRules(2, alwaysRules, 1));
        }

        /// <summary>
        /// Controllers with _support_pin equal to 1 require identifier plus PIN; any other value
        /// means the identifier alone.
        /// </summary>
        private static ProtocolDataTypes.Recognition getRecognition(U700 u700)
        {
            return u700.Parameters.GetParamAsInt32("_support_pin") == 1
                ? ProtocolDataTypes.Recognition.IDENTIFIER_PIN
                : ProtocolDataTypes.Recognition.IDENTIFIER;
        }

        /// <summary>
        /// One point at time 0 in both the main and the holiday schedule, so the value applies for
        /// the whole period of each schedule.
        /// </summary>
        private static shrules_t getShrulesT(uint val)
        {
            var result = new shrules_t {MainSched = new List<shpoint_t>()};
            result.MainSched.Add(new shpoint_t {Time = 0, Val = val});
            result.HdSched = new List<shpoint_t>();
            result.HdSched.Add(new shpoint_t {Time = 0, Val = val});
            return result;
        }

        /// <summary>
        /// A null old value means a new holiday list is written; a null new value means all
        /// holidays are deleted. When both are set, all holidays are deleted and the full new list
        /// is written, because there is no per-date delete.
        /// </summary>
        private void onHolidaysDynamic(object sender, DynamicArgs<List<DateTime>> e)
        {
            if (e.ObjOld == null)
            {
                createHolidaysInControllers(e.ObjNew);
                return;
            }
            if (e.ObjNew == null)
            {
                deleteHolidaysFromControllers();
                return;
            }
            deleteHolidaysFromControllers();
            createHolidaysInControllers(e.ObjNew);
        }

        /// <summary>
        /// One task per controller with one WriteHoliday per date, split into year, month and day.
        /// An empty list still queues a task with no commands.
        /// </summary>
        private void createHolidaysInControllers(List<DateTime> holidays)
        {
            foreach (var controller in U700s)
            {
                var msg = new Msg(controller.IntellectType, controller.IntellectId, "createHolidaysInControllers");
                var commands = new Queue<BaseCommand>();
                holidays.ForEach(h =>
                {
                    var command = new WriteHoliday(Convert.ToUInt32(h.Year),
                        Convert.ToUInt32(h.Month),
                        Convert.ToUInt32(h.Day));
                    commands.Enqueue(command);
                });
                controller.Tasks.Enqueue(new Task(msg, commands));
            }
        }

        /// <summary>
        /// Clears all holiday records on every controller with a single DeleteAll command per
        /// controller.
        /// </summary>
        private void deleteHolidaysFromControllers()
        {
            foreach (var controller in U700s)
            {
                var msg = new Msg(controller.IntellectType, controller.IntellectId, "deleteHolidaysFromControllers");
                var deleteAll = new DeleteAll(DeleteAll.StructId.Holidays);
                controller.Tasks.Enqueue(new Task(msg, new Queue<BaseCommand>(new[] {deleteAll})));
            }
        }

        /// <summary>
        /// Acts only when _level_dynamic is non-zero, and only for a changed level (old and new
        /// both set); created or deleted levels are ignored here. For each controller, every user
        /// whose active levels include the level's number is rewritten, framed by CMD_START and
        /// CMD_DONE events.
        /// </summary>
        private void onLevelDynamic(object sender, DynamicArgs<Level> e)
        {
            if (_parameters.GetParamAsInt32("_level_dynamic") == 0)
                return;
            if (e.ObjOld != null && e.ObjNew != null)
            {
                foreach (var controller in U700s)
                {
                    var commands = new Queue<BaseCommand>();
                    var cmdStartMsg = new Msg(controller.IntellectType, controller.IntellectId, "CMD_START");
                    cmdStartMsg.SetParam("param0", "Update access level");
                    commands.Enqueue(new SendEventToIntellect(cmdStartMsg));

                    foreach (var user in SprParser.Get().IntellectUsers.Values)
                    {
                        // Matching is by the new level's number, so only users who currently hold
                        // that level are rewritten.
                        if (user.ActiveLevelIds.Contains(e.ObjNew.Number))
                        {
                            var identifierTList = IdentifierTConverter.GetIdentifierTListForUser(user);
                            var personId = Convert.ToUInt32(user.Id);
                            // All of a user's identifiers are deleted before any are written
                            // again, so the rewrite starts from a clean state.
                            foreach (var identifierT in identifierTList)
                            {
                                commands.Enqueue(new DeleteIdentifierRules(identifierT));
                            }
                            List<uint> liftAccessFloors;
                            uint liftDefaultFloor, liftHandicapped;
                            extractLiftRelatedInfo(controller, user, out liftAccessFloors, out liftDefaultFloor, out liftHandicapped);
                            List<shrlink_t> shareRules;
                            getAcRules(user, controller, out shareRules);
                            foreach (var identifierT in identifierTList)
                            {
                                commands.Enqueue(new WriteIdentifierRules(identifierT, personId, shareRules, user.PinCode, liftAccessFloors,
                                    liftDefaultFloor, user.Begin, user.Expired));
                                commands.Enqueue(new WriteEmployeeInformations(personId, liftHandicapped, user.ExtendedParams["surname"], user.Name));
                            }
                        }
                    }
                    var cmdDoneMsg = new Msg(controller.IntellectType, controller.IntellectId, "CMD_DONE");
                    cmdDoneMsg.SetParam("param0", "Update access level");
                    commands.Enqueue(new SendEventToIntellect(cmdDoneMsg));

                    // The task carries a newly built UPDATE_LEVEL message for the controller
                    // instead of the SprParser event.
                    var task = new Task(new Msg(controller.IntellectType, controller.IntellectId, "UPDATE_LEVEL"), commands);

                    controller.Tasks.Enqueue(task);
                }
            }
        }

        /// <summary>
        /// Same create/delete/replace pattern as holidays; a change deletes rule Number+2 and then
        /// writes it again from the new definition.
        /// </summary>
        private void onTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            if (e.ObjOld == null)
            {
                createSharedRuleInControllers(e.ObjNew);
                return;
            }
            if (e.ObjNew == null)
            {
                deleteSharedRuleFromControllers(e.ObjOld);
                return;
            }
            deleteSharedRuleFromControllers(e.ObjOld);
            createSharedRuleInControllers(e.ObjNew);
        }

        /// <summary>
        /// One interval on a single day of the week; only the hour, minute and second of Beginning
        /// and End are used.
        /// </summary>
        private class GoodInterval
        {
            internal int Day;
            internal DateTime Beginning;
            internal DateTime End;
        }

        /// <summary>
        /// Nulls sort first, then by day, then by start time ascending. For equal starts the longer
        /// interval comes first, because End is compared in reverse.
        /// </summary>
        private static int compareGoodIntervals(GoodInterval x, GoodInterval y)
        {
            if (x == null)
            {
                return y == null ? 0 : -1;
            }
            if (y == null)
            {
                return 1;
            }
            var dayComp = x.Day.CompareTo(y.Day);
            if (dayComp != 0)
            {
                return dayComp;
            }
            dayComp = x.Beginning.CompareTo(y.Beginning);
            if (dayComp != 0)
            {
                return dayComp;
            }
            return y.End.CompareTo(x.End);
        }

        /// <summary>
        /// Expands a time-zone interval into one entry per set bit among bits 0 to 6 of its Day
        /// mask.
        /// </summary>
        private List<GoodInterval> convertIntervalToListOfGoodIntervals(Timezone.Interval interval)
        {
            var result = new List<GoodInterval>();
            for (var i = 0; i < 7; i++)
            {
                if (BitUtils.GetBit((byte)interval.Day, i))
                {
                    // Bit i maps to day (i+1)%7: bit 0 gives day 1, bit 5 gives day 6 and bit 6
                    // gives day 0. A mask with bits 0 and 6 set therefore yields days 1 and 0.
                    result.Add(new GoodInterval
                    {
                        Day = (i + 1) % 7,
                        Beginning = interval.BeginTime,
                        End = interval.EndTime
                    });
                }
            }
            return result;
        }
        private void createSharedRuleInControllers(Timezone timezone)
        {
            foreach (var controller in U700s)
            {
                var shrules = createSharedRuleFromTimezone(timezone, controller);
                var msg = new Msg(controller.IntellectType, controller.IntellectId, "createSharedRuleInControllers");
                Queue<BaseCommand> commands = new Queue<BaseCommand>();
                commands.Enqueue(new WriteSharedRules(Convert.ToUInt32(timezone.Number) + 2, shrules, 0));
                var task = new Task(msg, commands);
                controller.Tasks.Enqueue(task);
            }
        }

        /// <summary>
        /// Flattens all intervals of a time zone into per-day entries, sorts them and emits a start
        /// point and an end point for each. The start point carries the recognition value and the
        /// end point carries 16, the same value used by the never rule. Overlapping intervals are
        /// not merged. The holiday schedule is a single point of value 0 at time 0.
        /// </summary>
        private shrules_t createSharedRuleFromTimezone(Timezone timezone, U700 u700)
        {
            var intervals = new List<GoodInterval>(
                timezone.Intervals.SelectMany(
                    i =>
                        convertIntervalToListOfGoodIntervals(i)));
            // The sort puts all points in week order, from day 0 upward and by start time within a
            // day.
            intervals.Sort(compareGoodIntervals);

            var shrules = new shrules_t();

            shrules.MainSched = new List<shpoint_t>();
            for (var i = 0; i < intervals.Count; i++)
            {
                var ivl = intervals[i];
                // Points are minutes from the start of day 0: day 2 at 08:30:00 becomes 2*1440+510
                // = 3390 and 17:00 becomes 3900. Seconds add a fraction that Convert.ToUInt32
                // rounds to the nearest minute, with ties going to the even value.
                var begin = new TimeSpan(ivl.Day, ivl.Beginning.Hour,
                    ivl.Beginning.Minute, ivl.Beginning.Second);
                shrules.MainSched.Add(new shpoint_t
                {
                    Time = Convert.ToUInt32(begin.TotalMinutes),
                    Val = (uint) getRecognition(u700)
                });
                var end = new TimeSpan(ivl.Day, ivl.End.Hour,
                    ivl.End.Minute, ivl.End.Second);
                
                // The end point switches the value to 16 at the interval's end time on the same
                // day.
                shrules.MainSched.Add(new shpoint_t
                {
                    Time = Convert.ToUInt32(end.TotalMinutes),
                    Val = 16
                });
            }
            
            // The holiday schedule is fixed to one point of value 0 at time 0 whatever the time
            // zone contains.
            shrules.HdSched = new List<shpoint_t>();
            shrules.HdSched.Add(new shpoint_t { Time = 0, Val = 0 });
            return shrules;
        }

        /// <summary>
        /// Deletes shared rule Number+2, matching the number used when the rule was written.
        /// </summary>
        private void deleteSharedRuleFromControllers(Timezone timezone)
        {
            foreach (var controller in U700s)
            {
                var msg = new Msg(controller.IntellectType, controller.IntellectId, "deleteSharedRuleFromControllers");
                var commands = new Queue<BaseCommand>();
                commands.Enqueue(new DeleteSharedRules(Convert.ToUInt32(timezone.Number + 2)));
                var task = new Task(msg, commands);
                controller.Tasks.Enqueue(task);
            }
        }

        /// <summary>
        /// New user: write; removed user: delete; changed user: delete with the old data, then
        /// write with the new, so identifiers removed from the user are also cleared.
        /// </summary>
        private void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            if (e.ObjOld == null)
            {
                createPersonInControllers(e.ObjNew, U700s);
                return;
            }
            if (e.ObjNew == null)
            {
                deletePersonFromControllers(e.ObjOld, U700s);
                return;
            }
            deletePersonFromControllers(e.ObjOld, U700s);
            createPersonInControllers(e.ObjNew, U700s);
        }

        /// <summary>
        /// Computes the user's identifiers once, then for each controller computes lift data and
        /// ACP rules and queues the rule and employee writes. With _generate_user_update_events set
        /// on a controller, a CARD_ADDED event naming the person follows each identifier's writes.
        /// </summary>
        private void createPersonInControllers(User user, List<U700> u700s)
        {
            // IdentifierTConverter uses the card and facility lengths set from the top-level
            // parameters.
            var identifierTList = IdentifierTConverter.GetIdentifierTListForUser(user);
            var personId = Convert.ToUInt32(user.Id);
            foreach (var controller in u700s)
            {
                List<uint> liftAccessFloors;
                uint liftDefaultFloor, liftHandicapped;
                extractLiftRelatedInfo(controller, user, out liftAccessFloors, out liftDefaultFloor, out liftHandicapped);
                var msg = new Msg(controller.IntellectType, controller.IntellectId, "createPersonInControllers");
                var commands = new Queue<BaseCommand>();
                List<shrlink_t> shareRules;
                getAcRules(user, controller, out shareRules);
                foreach (var identifierT in identifierTList)
                {
                    commands.Enqueue(new WriteIdentifierRules(identifierT, personId, shareRules, user.PinCode, liftAccessFloors,
                        liftDefaultFloor, user.Begin, user.Expired));
                    commands.Enqueue(new WriteEmployeeInformations(personId, liftHandicapped, user.ExtendedParams["surname"], user.Name));
                    Program.Log.DebugFormat("createPersonInController: {3}, PersonId: {0} Qualif: {1} Content: {2}",
                        user.Id, identifierT._qualif, identifierT._content, controller.IntellectId);
                    if (controller.Parameters.GetParamAsBool("_generate_user_update_events"))
                    {
                        var eventMessage = new Msg(controller.IntellectType, controller.IntellectId, "CARD_ADDED");
                        addPersonDescription(user, eventMessage);
                        commands.Enqueue(new SendEventToIntellect(eventMessage));
                    }
                    var task = new Task(msg, commands);
                    controller.Tasks.Enqueue(task);
                }
            }
        }

        /// <summary>
        /// Outputs default to no floors, default floor 0 and handicapped flag 0. A user without a
        /// lift_handicapped entry, or a controller without an elevator, gets those defaults.
        /// Accessible floors come from the user's VALNOTRA_FLOOR access points that belong to this
        /// controller's elevator, shifted by the elevator's _min_floor, limited to 0..255,
        /// de-duplicated and sorted.
        /// </summary>
        private void extractLiftRelatedInfo(U700 u700, User user, out List<uint> liftAccessFloors, out uint liftDefaultFloor, out uint liftHandicapped)
        {
            liftAccessFloors = new List<uint>();
            liftDefaultFloor = 0;
            liftHandicapped = 0;
            // Without this key the function returns before any floor is collected, so such a user
            // gets no lift floors at all.
            if (!user.ExtendedParams.ContainsKey("lift_handicapped"))
            {
                return;
            }
            // On a parse failure TryParse leaves 0 in the output and the function still goes on to
            // collect floors.
            if (uint.TryParse(user.ExtendedParams["lift_handicapped"], out liftHandicapped))
            {
            }
            else
            {
                Program.Log.InfoFormat("Failed to parse parameter User: {0} Parameter: {1}", user.Id, "lift_handicapped");
            }

            Elevator elevator;
            if (!u700.TryGetElevator(out elevator))
            {
                return;
            }

            var elevatorMinFloor = elevator.Parameters.GetParamAsInt32("_min_floor");

            // Only access points of floor type are considered; other access points are left to the
            // ACP rules.
            var accessPoints = SprParser.Get().GetAccessPoints(user, true)
                .Where(ap => ap.Type == "VALNOTRA_FLOOR");

            foreach (var ap in accessPoints)
            {
                Floor floor;
                if (elevator.Floors.TryGetValue(ap.Id, out floor))
                {
                    // Floors are made relative to the lowest floor: with _min_floor -2, floor 3
                    // becomes 5 and floor -3 becomes -1.
                    var floorNumber = floor.Parameters.GetParamAsInt32("_number") - elevatorMinFloor;
                    // Floors that end up outside 0..255, such as -1 above, are dropped silently.
                    if (floorNumber >= MIN_FLOOR && floorNumber <= MAX_FLOOR)
                    {
                        liftAccessFloors.Add((uint) floorNumber);
                    }
                }
            }

            if (liftAccessFloors.Count == 0)
            {
                return;
            }

            liftAccessFloors = liftAccessFloors.Distinct().ToList();
            liftAccessFloors.Sort();

            uint defaultFloor;
            // A missing number or a negative text such as "-1" fails to parse as uint, and the
            // lowest accessible floor becomes the default.
            if (!uint.TryParse(user.ExtendedParams["lift_default_floor"], out defaultFloor))
            {
                Program.Log.InfoFormat("Failed to parse default floor User: {0} Floor {1}", user.Id, defaultFloor);
                liftDefaultFloor = liftAccessFloors[0];
                return;
            }
            // Unsigned wraparound does the shift: default 5 with _min_floor -2 gives 5 -
            // 4294967294, which wraps to 7, the same as 5 - (-2).
            defaultFloor -= (uint) elevatorMinFloor;
            // A default below _min_floor wraps to a huge value (1 with _min_floor 3 gives
            // 4294967294) and fails this check, leaving the default floor at 0.
            if (defaultFloor <= MAX_FLOOR)
            {
                liftDefaultFloor = defaultFloor;
            }
        }

        /// <summary>
        /// Produces one shrlink_t for every ACP of every module on the controller, including ACPs
        /// the user has no access to, which then point both sides at rule 1.
        /// </summary>
        private void getAcRules(User user, U700 u700, out List<shrlink_t> acRules)
        {
            acRules = new List<shrlink_t>();
            foreach (var module in u700.Children)
            {
                foreach (var acp in module.Children)
                {
                    uint sharedScheduleFirstSide, sharedScheduleSecondSide;
                    getAcRulesForAcp(user, acp, out sharedScheduleFirstSide, out sharedScheduleSecondSide);
                    shrlink_t acRule = new shrlink_t();
                    acRule.AcpLocation = acp.Location;
                    acRule.SharedScheduleFirstSide = sharedScheduleFirstSide;
                    acRule.SharedScheduleSecondSide = sharedScheduleSecondSide;
                    acRules.Add(acRule);
                }
            }
        }

        /// <summary>
        /// Starts both sides at rule 1 (never). Blocked users and never-level users keep that, and
        /// always-level users get rule 2 on both sides. Otherwise every level of the user is
        /// checked against every reader of the ACP, and a matching access point sets the rule for
        /// that reader's side. A later match for the same side overwrites an earlier one.
        /// </summary>
        private static void getAcRulesForAcp(User user, Acp acp, out uint sharedScheduleFirstSide, out uint sharedScheduleSecondSide)
        {
            sharedScheduleFirstSide = 1;
            sharedScheduleSecondSide = 1;
            if (user.IsBlocked || user.IsNeverLevel)
            {
                return;
            }

            if (user.IsAlwaysLevel)
            {
                sharedScheduleFirstSide = 2;
                sharedScheduleSecondSide = 2;
                return;
            }
            var levels = SprParser.Get().GetLevels(user, true);
            foreach (var level in levels)
            {
                foreach (var reader in acp.Children)
                {
                    // An access point matches a reader when both its type and its id equal the
                    // reader's.
                    var ap = level.AccessPoints.FirstOrDefault(ap_ => ap_.Type == reader.IntellectType && ap_.Id == reader.IntellectId);
                    if (ap != null)
                    {
                        var timeZone = ap.TimeZone;
                        // Access-point time zones -2 and -1 map to rules 1 and 2, and any other
                        // value N maps to rule N+2. For example, time zone 3 becomes rule 5.
                        switch (timeZone)
                        {
                            case -2:
                                timeZone = 1;
                                break;
                            case -1:
                                timeZone = 2;
                                break;
                            default:
                                timeZone += 2;
                                break;
                        }

                        // Side 0 sets the first side's rule and side 1 the second; any other side
                        // is only logged.
                        switch (reader.Side)
                        {
                            case 0:
                                sharedScheduleFirstSide = (uint) timeZone;
                                break;
                            case 1:
                                sharedScheduleSecondSide = (uint) timeZone;
                                break;
                            default:
                                Program.Log.WarnFormat("Unknown reader side: {0}", reader.Side);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues one DeleteIdentifierRules per identifier of the user on each given controller,
        /// plus a CARD_REMOVED event per identifier when _generate_user_update_events is set. Each
        /// controller gets one task, even when it is empty.
        /// </summary>
        private void deletePersonFromControllers(User user, List<U700> u700s)
        {
            var identifierTList = IdentifierTConverter.GetIdentifierTListForUser(user);
            foreach (var controller in u700s)
            {
                var msg = new Msg(controller.IntellectType, controller.IntellectId, "deletePersonFromControllers");
                var commands = new Queue<BaseCommand>();
                foreach (var identifierT in identifierTList)
                {
                    commands.Enqueue(new DeleteIdentifierRules(identifierT));

                    Program.Log.DebugFormat("deletePersonFromController: {3}, PersonId: {0} Qualif: {1} Content: {2}",
                        user.Id, identifierT._qualif, identifierT._content, controller.IntellectId);
                    if (controller.Parameters.GetParamAsBool("_generate_user_update_events"))
                    {
                        var eventMessage = new Msg(controller.IntellectType, controller.IntellectId, "CARD_REMOVED");
                        addPersonDescription(user, eventMessage);
                        commands.Enqueue(new SendEventToIntellect(eventMessage));
                    }
                }
                var task = new Task(msg, commands);
                controller.Tasks.Enqueue(task);
            }
        }

        /// <summary>
        /// Puts the person's id into param0 of the card event.
        /// </summary>
        private void addPersonDescription(User user, Msg msg)
        {
            msg.SetParam("param0", string.Format("PersonId: {0}", user.Id));
        }
#endregion

        /// <summary>
        /// Rewrites one person on the controller of the reader named by SourceId. The person is
        /// looked up in the directory by the person_id parameter, and unknown readers or persons
        /// are only logged. The delete tasks are queued before the create tasks on that single
        /// controller.
        /// </summary>
        private void writeAbsentPerson(Msg msg)
        {
            U700 u700;
            Module module;
            Acp acp;
            Reader reader;
            findReaderByIntellectId(msg.SourceId, out u700, out module, out acp, out reader);
            if (reader == null)
            {
                Program.Log.InfoFormat("Unknown reader id: {0}", msg);
                return;
            }

            var personId = msg.GetParam("person_id");
            User user;
            if (!SprParser.Get().IntellectUsers.TryGetValue(personId, out user))
            {
                Program.Log.InfoFormat("Cannot find person. Id: {0}", personId);
                return;
            }
            var u700s = new List<U700> {u700};
            deletePersonFromControllers(user, u700s);
            createPersonInControllers(user, u700s);
        }

        /// <summary>
        /// Builds one task that deletes and rewrites every directory user with a numeric id,
        /// followed by a CMD_DONE event carrying the triggering Action. Users whose id does not
        /// parse as uint are skipped here, while the other write paths use Convert.ToUInt32.
        /// </summary>
        private void updatePersonsInController(Msg msg, U700 u700)
        {
            var commands = new Queue<BaseCommand>();
            foreach (var user in SprParser.Get().IntellectUsers.Values)
            {
                uint personId;
                if (uint.TryParse(user.Id, out personId))
                {
                    var identifierTList = IdentifierTConverter.GetIdentifierTListForUser(user);
                    List<uint> liftAccessFloors;
                    uint liftDefaultFloor, liftHandicapped;
                    extractLiftRelatedInfo(u700, user, out liftAccessFloors, out liftDefaultFloor, out liftHandicapped);
                    List<shrlink_t> shareRules;
                    getAcRules(user, u700, out shareRules);
                    foreach (var identifierT in identifierTList)
                    {
                        // Delete old settings
                        commands.Enqueue(new DeleteIdentifierRules(identifierT));
                        // Write new settings
                        commands.Enqueue(new WriteIdentifierRules(identifierT, personId, shareRules, user.PinCode, liftAccessFloors,
                        liftDefaultFloor, user.Begin, user.Expired));
                        commands.Enqueue(new WriteEmployeeInformations(personId, liftHandicapped, user.ExtendedParams["surname"], user.Name));
                    }
                }
            }
            var eventMsg = new Msg(u700.IntellectType, u700.IntellectId, "CMD_DONE");
            eventMsg.SetParam("param0", msg.Action);
            commands.Enqueue(new SendEventToIntellect(eventMsg));
            var task = new Task(msg, commands);
            u700.Tasks.Enqueue(task);
        }

        /// <summary>
        /// Runs the full person rewrite on every controller, each with its own UPDATE_PERSONS
        /// message built for that controller.
        /// </summary>
        private void updatePersons()
        {
            foreach (var u700 in U700s)
            {
                var msg = new Msg(u700.IntellectType, u700.IntellectId, "UPDATE_PERSONS");
                updatePersonsInController(msg, u700);
            }
        }
    }
}
