/*
 * Bridges a Galaxy intrusion panel to the host object tree. A Transport instance owns the panel
 * link: its events feed SIA event processing, object-state updates for zones, groups and outputs,
 * and link up/down handling. Host-side user changes are turned into queued user-write packets, and
 * a CardStorage slot map is updated only when the panel acknowledges each packet in
 * HandleReactResult. Panel events are resolved to a child object and a user name, then forwarded
 * as host messages, and the panel's own trouble states (battery, AC, tamper) are tracked in
 * _currentStates. initialize() must run after parameters are set, since it stops the link,
 * rebuilds the slot map and restarts the connection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.GalaxyChilds;

namespace QuadeDor
{
    internal class GalaxyPanel: GalaxyTreeBase
    {
        #region PersonTransportReact

        /// <summary>
        /// Queued user-write packet that also carries the person id and panel slot index, so the
        /// acknowledgement handler knows which slot to record, clear or report.
        /// </summary>
        private class PersonTransportReact : Transport.TransportReact
        {
            #region Properties

            /// <summary>
            /// Selects what HandleReactResult does to the slot map once the panel acknowledges this
            /// packet.
            /// </summary>
            internal PersonReactActions PersonAction { get; private set; }

            internal uint IntellectPersonId { get; private set; }

            /// <summary>
            /// Zero-based slot index; the packet itself addresses the panel user as
            /// StorageSpaceIndex + 1.
            /// </summary>
            internal uint StorageSpaceIndex { get; private set; }

            #endregion

            #region Constructors

            internal PersonTransportReact(Transport.Packet personPacket, GalaxyTreeBase source,
                PersonReactActions personAction, uint intellectPersonId, uint storageSpaceIndex, string echo = "")
                : base(personPacket, source, echo)
            {
                PersonAction = personAction;
                IntellectPersonId = intellectPersonId;
                StorageSpaceIndex = storageSpaceIndex;
            }

            #endregion
        }

        #endregion

        #region Fields

        private GalaxyType _galaxyType;
        private GalaxyEvents.LogEventDescr.Languages _panelLanguage;
        private Parsing.Parser.SiaLevel _siaLevel;

        /// <summary>
        /// Created once in onInit and never replaced; supplies LevelToTemplateFlag for every user
        /// conversion.
        /// </summary>
        private GLX2Registry _registry;

        /// <summary>
        /// Maps zero-based panel user slots to person ids; recreated in every initialize() with
        /// _totalUsers slots, and changed only by acknowledged person packets.
        /// </summary>
        private CardStorage _cardStorage;

        private readonly Transport.Transport _transport;
        /// <summary>
        /// Panel user capacity from getCountUsersByType, e.g. 96 for GD_48; bounds user-numbered
        /// events and the number of slots written.
        /// </summary>
        private uint _totalUsers;
        /// <summary>
        /// Explicit panel user numbers taken from each user's comment lines via _syncRegex; built
        /// in onInit and kept current by onUserDynamic.
        /// </summary>
        private ConcurrentDictionary<JaldeRen.User, ushort> _userToGalaxyID;


        #endregion

        #region Properties

        internal bool CancelAlarm { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the transport and subscribes its events before any connection exists; the link
        /// is opened later by initialize().
        /// </summary>
        public GalaxyPanel(string sId, JaldeRen.CreateChildDelegate createDelegate) : base(sId, createDelegate)
        {
            _transport = new Transport.Transport();
            _transport.EventRecieved += transportEventRecieved;
            _transport.ObjectsStatesRecieved += onObjectsStatesRecieved;
            _transport.OnGalaxyConnected += onGalaxyConnected;
            _transport.OnGalaxyDisconnected += onGalaxyDisconnected;
            _registry = null;

            _panelLanguage = GalaxyEvents.LogEventDescr.Languages.English;
            _galaxyType = GalaxyType.GD_520;
            CancelAlarm = false;
            // Capacity is preset for GD_520 (995) so it is valid before initialize() reads the
            // configured type.
            _totalUsers = getCountUsersByType(GalaxyType.GD_520);
        }

        /// <summary>
        /// Release and onDisable test _transport for null, which covers objects built by the Msg
        /// constructor, as that one does not create a transport.
        /// </summary>
        public override void Release()
        {
            if (_transport != null)
                _transport.Stop();
        }

        public GalaxyPanel(DRAREREX.Misc.Msg msg) : base(msg)
        {
            _panelLanguage = GalaxyEvents.LogEventDescr.Languages.English;
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Both a parameter change and enabling rerun the full initialize(), which stops and
        /// restarts the link with the new settings.
        /// </summary>
        protected override void onSetParams(DRAREREX.Misc.Msg oldParams)
        {
            initialize();
        }

        protected override void onEnable(DRAREREX.Misc.Msg message)
        {
            initialize();
        }

        protected override void onDisable()
        {
            if (_transport != null)
                _transport.Stop();
        }

        /// <summary>
        /// Keeps _userToGalaxyID in step with one user. On removal the entry for that user object
        /// is dropped. Otherwise any entry whose key has the same Id is removed first, since a
        /// changed user can arrive as a new object, and the comment lines are scanned: a line
        /// listing this panel's CoreId sets the mapping at once, and the first "*" line gives a
        /// fallback used only when no line names this panel. Example: with CoreId "7", the lines
        /// "12: 3, 7" and "5: *" map the user to 12; with only "5: *" it maps to 5.
        /// </summary>
        private void updateUserIDSyncData(JaldeRen.User user, bool removing)
        {
            if (user == null)
                return;
            if (removing)
            {
                ushort gid;
                _userToGalaxyID.TryRemove(user, out gid);
                return;
            }
            // remove existing id mapping to user
            var newKVP = _userToGalaxyID.FirstOrDefault(p => p.Key.Id == user.Id);
            if (newKVP.Key != null)
            {
                ushort gid;
                _userToGalaxyID.TryRemove(newKVP.Key, out gid);
            }
            ushort? defaultID = null;
            foreach (var line in user.ExtendedParams["comment"].Split(new[] { "\r\n" },
                StringSplitOptions.RemoveEmptyEntries))
            {
                var m = _syncRegex.Match(line);
                // The regex allows at most four digits, so every matched number fits a ushort; the
                // 9999 bound repeats that limit.
                if (m.Success && ushort.TryParse(m.Groups["galaxy_id"].Value, out ushort gid)
                    && gid <= 9999)
                {
                    var ids = m.Groups["panel_id"].Captures;
                    for (int i = 0; i < ids.Count; ++i)
                    {
                        var id = ids[i].Value;
                        if (id == "*")
                        {
                            // Only the first "*" line counts; later wildcard lines are ignored.
                            if (defaultID.HasValue)
                                continue;
                            defaultID = gid;
                            break;
                        }
                        else if (id == CoreId)
                        {
                            _userToGalaxyID[user] = gid;
                            return;
                        }
                    }
                }
            }
            if (defaultID.HasValue)
                _userToGalaxyID[user] = defaultID.Value;
        }

        /// <summary>
        /// Order matters: the registry and parsed SPR data must exist, and the user map must be
        /// filled, before initialize() opens the link and events start naming users.
        /// </summary>
        protected override void onInit(DRAREREX.Misc.Msg message)
        {
            base.onInit(message);
            if (_registry == null)
            {
                _registry = new GLX2Registry(message.GetParam("guid"), message.SourceId);
            }
            JaldeRen.SprParser.Get().ParseSPRConfig(message, "time_zones", "access_levels", "accounts", "departments",
                "holidays");
            // Rebuilt from scratch on each init, then seeded with every known user before dynamic
            // changes are subscribed.
            _userToGalaxyID = new ConcurrentDictionary<JaldeRen.User, ushort>();
            foreach (var u in JaldeRen.SprParser.Get().IntellectUsers.Values)
                updateUserIDSyncData(u, false);
            JaldeRen.SprParser.Get().OnUserDynamic += onUserDynamic;
            initialize();
        }

        /// <summary>
        /// Turns one host user change into at most one queued panel write. TryGetIntellectUser
        /// reports whether the user should be on the panel and its id; id 0 stops here. The
        /// existing slot decides the action: removal or a user that no longer qualifies clears its
        /// slot with an empty user; a qualifying user with a slot is rewritten in place; a new
        /// qualifying user gets a free slot, or a system message if none is left. A removed or
        /// non-qualifying user without a slot sends nothing. The slot map itself changes only when
        /// the panel acknowledges.
        /// </summary>
        private void updatePerson(JaldeRen.User user, bool remove)
        {
            var groups = FindAllChildren<Group>(g => true);
            uint id;
            GalaxyUser galaxyUser;
            var changePerson = GalaxyUser.TryGetIntellectUser(user, groups, out galaxyUser,
                out id, _panelLanguage != GalaxyEvents.LogEventDescr.Languages.English,
                _registry.LevelToTemplateFlag);
            if (id == 0)
                return;

            uint index;
            // index is zero-based here and sent as index + 1, so slot 0 is panel user 1.
            var contains = _cardStorage.TryGetCardIndexById(id, out index);
            // create if not exists deleting optimized through id check on left system side
            if (remove)
            {
                if (contains)
                    _transport.AddReact(new PersonTransportReact(
                        Transport.PacketBuilder.BuildSendUserCommand(index + 1, new GalaxyUser()),
                        this, PersonReactActions.DynamicRemove, id, index));
            }
            else
            {
                if (changePerson && contains)
                {
                    _transport.AddReact(new PersonTransportReact(
                        Transport.PacketBuilder.BuildSendUserCommand(
                            index + 1, galaxyUser), this, PersonReactActions.DynamycModify, id, index));
                }
                else if (!changePerson && contains)
                {
                    _transport.AddReact(new PersonTransportReact(
                        Transport.PacketBuilder.BuildSendUserCommand(
                            index + 1, new GalaxyUser()), this,
                        PersonReactActions.DynamicRemove, id, index));
                }
                else if (changePerson && !contains)
                {
                    if (!_cardStorage.TryGetFreeCardSpace(out index))
                    {
                        sendMessage("SYSTEM_MESSAGE",
                            fentador_run.Properties.Resources._SYS_USER_DYN_OP_LIMIT_REACHED);
                        return;
                    }
                    _transport.AddReact(new PersonTransportReact(
                        Transport.PacketBuilder.BuildSendUserCommand(index + 1,
                            galaxyUser), this, PersonReactActions.DynamicAdd, id, index));
                }
            }
        }

        /// <summary>
        /// Dynamic changes reach the panel only when the acs_dynamic parameter is 1. A non-null new
        /// object means add or change; only an old object means deletion. The sync map is updated
        /// before updatePerson so both use the same user data.
        /// </summary>
        private void onUserDynamic(object sender, JaldeRen.DynamicArgs<JaldeRen.User> e)
        {
            if (DrarerexParams.GetParamAsInt32("acs_dynamic") == 1)
            {
                if (e.ObjNew != null)
                {
                    updateUserIDSyncData(e.ObjNew, false);
                    updatePerson(e.ObjNew, false);
                }
                else if (e.ObjOld != null && e.ObjNew == null)
                {
                    updateUserIDSyncData(e.ObjOld, true);
                    updatePerson(e.ObjOld, true);
                }
            }
        }

        /// <summary>
        /// Acts only on acknowledged person packets; unacknowledged ones leave the slot map as it
        /// was. FirstAdd clears every recorded slot before storing its own, so a full write from
        /// writePersons replaces the old map once its first user is confirmed. Modify only reports,
        /// since the slot does not move. The base handler runs for every react, acknowledged or
        /// not.
        /// </summary>
        internal override void HandleReactResult(Transport.TransportReact react, bool isAck)
        {
            var personReact = react as PersonTransportReact;
            if (personReact != null && isAck)
            {
                switch (personReact.PersonAction)
                {
                    case PersonReactActions.FirstAdd:
                        _cardStorage.CleanCardSpaces();
                        _cardStorage.SetCardSpace(personReact.IntellectPersonId, personReact.StorageSpaceIndex);
                        break;

                    case PersonReactActions.Add:
                    case PersonReactActions.DynamicAdd:
                        _cardStorage.SetCardSpace(personReact.IntellectPersonId, personReact.StorageSpaceIndex);
                        if (personReact.PersonAction == PersonReactActions.DynamicAdd)
                            sendMessage("SYSTEM_MESSAGE",
                                string.Format(fentador_run.Properties.Resources._SYS_USER_DYN_OP_ADD_FMT,
                                    personReact.IntellectPersonId));
                        break;

                    case PersonReactActions.DynamicRemove:
                        sendMessage("SYSTEM_MESSAGE",
                            string.Format(fentador_run.Properties.Resources._SYS_USER_DYN_OP_REMOVE_FMT,
                                personReact.IntellectPersonId));
                        _cardStorage.RemoveCardSpace(personReact.IntellectPersonId);
                        break;

                    case PersonReactActions.DynamycModify:
                        sendMessage("SYSTEM_MESSAGE",
                            string.Format(fentador_run.Properties.Resources._SYS_USER_DYN_OP_CHANGE_FMT,
                                personReact.IntellectPersonId));
                        break;
                }
            }
            base.HandleReactResult(react, isAck);
        }

        private void readPerson()
        {
            _transport.AddReact(createTransportReact(Transport.PacketBuilder.BuildReadUserCommand(1), ""));
            _transport.AddReact(createTransportReact(Transport.PacketBuilder.BuildReadUserCommand(2), ""));
            _transport.AddReact(createTransportReact(Transport.PacketBuilder.BuildReadUserCommand(3), ""));
            _transport.AddReact(createTransportReact(Transport.PacketBuilder.BuildReadUserCommand(4), ""));
        }

        /// <summary>
        /// An unconfirmed HANDLE_ALARM only reports the operator's reaction and stops, so trouble
        /// states are reset only on a confirmed or unmarked alarm handling.
        /// </summary>
        protected override void onMessage(DRAREREX.Misc.Msg message)
        {
            var reactInfo = ReactInfo.Create(message, this);
            if (message.Action == "HANDLE_ALARM")
            {
                if (reactInfo.Confirmed != null && !reactInfo.Confirmed.Value)
                {
                    sendSystemMessage(reactInfo.ToString(), reactInfo.OperatorID, string.Empty);
                    return;
                }
            }
            switch (message.Action)
            {
                case "WRITE_PERSONS":
                {
                    writePersons();
                    break;
                }
                case "SEND_TIME":
                {
                    // Sets the panel clock from the local time of this machine.
                    _transport.AddReact(createTransportReact(
                        Transport.PacketBuilder.BuildSendTimeCommand(DateTime.Now), reactInfo.ReactDescription));
                    break;
                }
                
                case "TEST_CONNECTION":
                {
                    testConnection();
                    break;
                }
                case "READ_CONFIG":
                {
                    readConfig(message.GetParam("filename"));
                    break;
                }
                case "HANDLE_ALARM":
                {
                    // States are reset to NORM only when battery, AC or tamper trouble is present;
                    // otherwise handling the alarm sends nothing.
                    if (_currentStates.Contains("TAMPER") || _currentStates.Contains("BATTERY")
                        || _currentStates.Contains("AC_FAIL"))
                    {
                        _currentStates.Clear();
                        _currentStates.Add("NORM");
                        sendStates();
                        sendSystemMessage(reactInfo.ToString(), reactInfo.OperatorID, string.Empty);
                    }
                    break;
                }
                default:
                {
                    // Any other action is passed on to the SPR parser as a possible configuration
                    // change.
                    JaldeRen.SprParser.Get().OnDynamic(message, MessageSender);
                    break;
                }
            }
        }

        /// <summary>
        /// Applies current parameters and reconnects. The link is stopped before the slot map is
        /// replaced so no acknowledgement lands in a storage that is being closed; the connection
        /// is started last with the new settings.
        /// </summary>
        private void initialize()
        {
            var lang = DrarerexParams.GetParamAsInt32("language");
            // Any language value outside the enum falls back to English.
            if (Enum.IsDefined(typeof(GalaxyEvents.LogEventDescr.Languages), lang))
                _panelLanguage = (GalaxyEvents.LogEventDescr.Languages) lang;
            else
                _panelLanguage = GalaxyEvents.LogEventDescr.Languages.English;

            _transport.Stop();

            // The integer parameter is cast directly, so it must follow the enum order GD_48=0 …
            // GD_520=3.
            _galaxyType = (GalaxyType) DrarerexParams.GetParamAsInt32("galaxy_type");
            CancelAlarm = DrarerexParams.GetParamAsBool("cancel_alarm");
            _totalUsers = getCountUsersByType(_galaxyType);
            if (_cardStorage != null)
            {
                _cardStorage.CloseStorage();
                _cardStorage = null;
                GC.Collect();
            }
            _cardStorage = new CardStorage(CoreId, CoreType, _totalUsers);

            var sialevel = DrarerexParams.GetParamAsInt32("sia_level");

            // Values 0 and 1 give Level_0_1, 2 gives Level_2, anything else Level_3_4.
            switch (sialevel)
            {
                case 0:
                case 1:
                {
                    _siaLevel = Parsing.Parser.SiaLevel.Level_0_1;
                    break;
                }
                case 2:
                {
                    _siaLevel = Parsing.Parser.SiaLevel.Level_2;
                    break;
                }
                default:
                {
                    _siaLevel = Parsing.Parser.SiaLevel.Level_3_4;
                    break;
                }
            }
            // Level_0_1 is then raised to Level_3_4, so only Level_2 and Level_3_4 remain after
            // this step.
            if (_siaLevel != Parsing.Parser.SiaLevel.Level_3_4 && _siaLevel != Parsing.Parser.SiaLevel.Level_2)
                _siaLevel = Parsing.Parser.SiaLevel.Level_3_4;

            Transport.IConnection connection;
            // connection_type 0 selects a serial port; any other value selects TCP.
            if (DrarerexParams.GetParamAsInt32("connection_type") == 0)
                connection = new Transport.SerialConnection(new SerialParams(DrarerexParams));
            else
                connection = new Transport.TCPConnection(new EthernetParams(DrarerexParams));
            _transport.Start(connection);
        }

        /// <summary>
        /// Each state batch is handed to every child of the matching kind; each child picks out its
        /// own entries from the shared state list.
        /// </summary>
        private void onObjectsStatesRecieved(object sender, Transport.StatesEventArgs e)
        {
            switch (e.StateObjType)
            {
                case Transport.StateObjectTypes.Zones:
                    FindAllChildren<RIOZone>(z => true, true).ForEach(z => z.ProcessZoneState(e.ObjectsStates, e.IsV5));
                    break;

                case Transport.StateObjectTypes.Groups:
                    FindAllChildren<Group>(g => true).ForEach(g => g.ProcessGroupState(e.ObjectsStates));
                    break;

                case Transport.StateObjectTypes.Outptus:
                    FindAllChildren<RIOOutput>(o => true, true).ForEach(o => o.ProcessOutputState(e.ObjectsStates));
                    break;
            }
        }

        /// <summary>
        /// The link text is built from the reported version, e.g. module "X" with major 6 and minor
        /// 8 gives "X v6.8".
        /// </summary>
        private void onGalaxyConnected(object sender, Parsing.PanelVersion panelVersion)
        {
            sendMessage("LINK_OK", panelVersion == null
                ? "Unknown panel version!"
                : string.Format("{0} v{1}.{2}", panelVersion.Module, panelVersion.Major, panelVersion.Minor));

            // panel copmmunication ok - everything is ok...
            _currentStates.Clear();
            _currentStates.Add("NORM");

            // Children are told about the link before the panel's own states are sent.
            FindAllChildren<GalaxyTreeBase>(c => true, true).ForEach(c => c.ProcessLinkOk());

            sendStates();
        }

        /// <summary>
        /// Here the panel's LOST state is sent before the children are notified.
        /// </summary>
        private void onGalaxyDisconnected(object sender, EventArgs e)
        {
            sendMessage("LINK_LOST", "");
            _currentStates.Clear();
            _currentStates.Add("LOST");
            sendStates();
            FindAllChildren<GalaxyTreeBase>(c => true, true).ForEach(c => c.ProcessLinkLost());
        }

        #endregion

        private void transportEventRecieved(object sender, Transport.GalaxyEventArgs args)
        {
            processEvent(args.ReceivedEvent);
        }

        /// <summary>
        /// Matches children by panel address; isRecourse is passed through to FindFirstChild for
        /// the search depth.
        /// </summary>
        private T getChildByAddress<T>(int address, bool isRecourse = false) where T : ChildBase
        {
            return FindFirstChild<T>(c => c.Address == address, isRecourse);
        }

        /// <summary>
        /// Sends the raw event fields as a host message, so events that cannot be mapped are still
        /// visible. Absent numeric fields are written as the text "null", and param0 repeats all
        /// fields in one line.
        /// </summary>
        private void notifyUnknownSIAEvent(Parsing.Event evnt, string intellectAction, string exInfo)
        {
            var m = new DRAREREX.Misc.Msg(CoreType, CoreId, intellectAction);
            m.SetParam("sia_name", evnt.Name);
            m.SetParam("sia_additional", evnt.Additional);
            m.SetParam("sia_group", evnt.Group == null ? "null" : evnt.Group.Value.ToString());
            m.SetParam("sia_peripheral", evnt.Peripheral == null ? "null" : evnt.Peripheral.Value.ToString());
            m.SetParam("sia_user", evnt.User == null ? "null" : evnt.User.Value.ToString());
            m.SetParam("sia_zone", evnt.Zone == null ? "null" : evnt.Zone.Value.ToString());
            m.SetParam("sia_ex_mod_info", evnt.ExInfo);
            m.SetParam("ex_info", exInfo);
            m.SetParam("param0", string.Format("name {0}, add {1}, group {2}, perph {3}, user {4}, zone {5}, emod {6}",
                evnt.Name, evnt.Additional, evnt.Group == null ? "null" : evnt.Group.Value.ToString(),
                evnt.Peripheral == null ? "null" : evnt.Peripheral.Value.ToString(), evnt.User == null ? "null" : evnt.User.Value.ToString(),
                evnt.Zone == null ? "null" : evnt.Zone.Value.ToString(), evnt.ExInfo));

            JaldeRen.TreeBase.SendMessage(m);
        }

        /// <summary>
        /// Converts one panel event into a host message. Unknown events are reported and dropped.
        /// The source object starts as the panel and is narrowed by zone or peripheral number; the
        /// user number adds a display name and person id; text, name and group are joined into
        /// param0. The chosen object updates its own state first, then the message is sent under
        /// its type and id. If a lookup finds no object, the event is reported as unreferenced
        /// instead.
        /// </summary>
        private void processEvent(Parsing.Event evnt)
        {
            Tuple<string, SIAEventType, string> eventParams;
            if (!GalaxyEvents.TryGetSIAEventParams(_panelLanguage, evnt, out eventParams))
            {
                notifyUnknownSIAEvent(evnt, "UNKNWN_SIA_EVENT", "unknown event");
                return;
            }

            GalaxyTreeBase galaxyObject = this;
            var eventMessage = new DRAREREX.Misc.Msg(string.Empty, string.Empty, evnt.Name, string.Empty);
            string username = string.Empty;

            if (evnt.Zone != null)
            {
                // Zones 1 to 4 stay on the panel itself; only other zone numbers are looked up as
                // RIOZone children.
                if (evnt.Zone < 1 || evnt.Zone > 4)
                    galaxyObject = getChildByAddress<RIOZone>(evnt.Zone.Value, true);
            }
            // peripheral state, zone 0 (panel zone), user 0
            else if (evnt.Peripheral != null && evnt.Peripheral >= 1 && evnt.Peripheral <= 7)
            {
                // Peripherals 1 to 7 have no child object; the event stays on the panel and this
                // name becomes the user text.
                switch (evnt.Peripheral)
                {
                    case 1:
                        username = "Int Telecoms";
                        break;
                    case 2:
                        username = "Ext RS232";
                        break;
                    case 3:
                        username = "ISDN";
                        break;
                    case 4:
                        username = "Ethernet";
                        break;
                    case 5:
                        username = "Ext Telecoms";
                        break;
                    case 6:
                        username = "Int RS232";
                        break;
                    case 7:
                        username = "2-Way Audio";
                        break;
                }
            }
            else if (evnt.Peripheral != null && evnt.Peripheral >= 10 && evnt.Peripheral <= 51)
                galaxyObject = getChildByAddress<Keypad>(evnt.Peripheral.Value, false);
            else if (evnt.Peripheral != null && evnt.Peripheral >= 100 && evnt.Peripheral <= 415)
            {
                // The peripheral range 100 to 415 is shared, so the module kind in ExInfo selects
                // the child type; an unknown kind matches any child at that address.
                switch (evnt.ExInfo)
                {
                    case "RIO":
                        galaxyObject = getChildByAddress<RIO>(evnt.Peripheral.Value, true);
                        break;
                    case "DCM":
                        galaxyObject = getChildByAddress<DCM>(evnt.Peripheral.Value, true);
                        break;
                    case "MAX":
                        galaxyObject = getChildByAddress<MAX>(evnt.Peripheral.Value, true);
                        break;
                    default:
                        galaxyObject = getChildByAddress<ChildBase>(evnt.Peripheral.Value, true);
                        break;
                }
            }
            else if (evnt.Peripheral != null && evnt.Peripheral >= 1001 && evnt.Peripheral <= 4072)
                galaxyObject = getChildByAddress<DCMReader>(evnt.Peripheral.Value, true);
            // user level event
            if (evnt.User != null && evnt.User > 0 && evnt.User <= _totalUsers)
            {
                // An explicit comment mapping wins over the slot map, so a user mapped to panel
                // number 12 is named even if slot 11 holds another person.
                var userPair = _userToGalaxyID.FirstOrDefault(p => p.Value == evnt.User.Value);
                if (userPair.Key != null)
                {
                    eventMessage.SetParam("param1", userPair.Key.Id);
                    username = userPair.Key.Name;
                }
                else
                {
                    // Panel user N is slot N - 1; a slot value of 0 means the slot is empty and
                    // only the number is shown.
                    var storageSpace = _cardStorage.GetCardSpace((uint) evnt.User.Value - 1);

                    if (storageSpace == 0)
                        username = string.Format(fentador_run.Properties.Resources._SYS_INFO_EVENT_GALAXY_NUMBER1_FMT,
                            evnt.User.Value);
                    else
                    {
                        JaldeRen.User person;
                        // Person ids are looked up as strings, so the numeric slot value is
                        // converted to text first.
                        if (JaldeRen.SprParser.Get().IntellectUsers.TryGetValue(storageSpace.ToString(), out person))
                        {
                            eventMessage.SetParam("param1", person.Id);
                            username = person.Name;
                        }
                        else
                            username =
                                string.Format(
                                    fentador_run.Properties.Resources
                                        ._SYS_INFO_EVENT_GALAXY_NUMBER2_FMT, evnt.User.Value);
                    }
                }
            }
            else if (evnt.User == _totalUsers + 2)
            {
                username = fentador_run.Properties.Resources._SYS_INFO_EVENT_GALAXY_MANAGER;
            }
            else if (evnt.User == _totalUsers + 3)
            {
                username = fentador_run.Properties.Resources._SYS_INFO_EVENT_GALAXY_ENGINEER;
            }
            if (!string.IsNullOrWhiteSpace(eventParams.Item3))
            {
                var param0 = new System.Text.StringBuilder(eventParams.Item3);
                if (!string.IsNullOrWhiteSpace(username))
                {
                    // Text and name are joined with ". ", e.g. event text "Alarm" and peripheral 4
                    // give "Alarm. Ethernet".
                    param0.AppendFormat((param0.Length > 0) ? ". {0}" : "{0}", username);
                }
                eventMessage.SetParam("param0", param0.ToString());
            }
            else if (!string.IsNullOrWhiteSpace(username))
            {
                eventMessage.SetParam("param0", username);
            }

            if (evnt.Group != null) // explicit group is defined
            {
                // The group part is appended to whatever param0 holds; when param0 is empty it
                // starts with ". " followed by the group label and the group's name, or its number
                // if no group child has that address.
                var param0 = new System.Text.StringBuilder(eventMessage.GetParam("param0"));
                if (param0.Length == 0)
                {
                    param0.Append(". ");
                }
                var group = FindFirstChild<Group>(g => g.Address == evnt.Group.Value, true);
                param0.Append(fentador_run.Properties.Resources._SYS_GROUP + " " +
                    (group != null ? group.DrarerexParams.GetParam("name") : evnt.Group.Value.ToString()));
                eventMessage.SetParam("param0", param0);
            }

            if (galaxyObject != null)
            {
                galaxyObject.PreProcessSIAEvent(evnt, eventParams);
                eventMessage.SourceType = galaxyObject.CoreType;
                eventMessage.SourceId = galaxyObject.CoreId;
                JaldeRen.TreeBase.SendMessage(eventMessage);
            }
            else
            {
                notifyUnknownSIAEvent(evnt, "UNREF_SIA_EVENT", "Intellect object for event not found");
            }

            // let's send LOG+ and LOG- events
            if (evnt.Zone != null && (evnt.Additional=="LOG+" || evnt.Additional=="LOG-"))
            {
                var zone = getChildByAddress<RIOZone>(evnt.Zone.Value, false);
                if (zone != null)
                {
                    zone.ProcessLogPlus(evnt.Additional == "LOG+");
                }
            } // LOG+/LOG- zone event


        }

        /// <summary>
        /// Tracks the panel's own trouble states from SIA codes. Each pair adds or removes a state
        /// only when the event text key matches and the state actually changes, so sendStates runs
        /// only on real transitions and repeated events send nothing.
        /// </summary>
        internal override void PreProcessSIAEvent(Parsing.Event siaEvent, Tuple<string, SIAEventType, string> eventParams)
        {
            var name = siaEvent.Name;
            if (name == "YT") // CUBATT = "Battery Trouble"
            {
                if (eventParams.Item1 == "CUBATT" && !_currentStates.Contains("BATTERY"))
                {
                    _currentStates.Add("BATTERY");
                    sendStates();
                }
            } // YT
            else if (name == "YR") // CUBATT = "Battery Trouble"
            {
                if (eventParams.Item1 == "CUBATT" && _currentStates.Contains("BATTERY"))
                {
                    _currentStates.Remove("BATTERY");
                    sendStates();
                }
            } // YR
            else if (name == "AT")
            {
                if (eventParams.Item1 == "CUAC" && !_currentStates.Contains("AC_FAIL"))
                {
                    _currentStates.Add("AC_FAIL");
                    sendStates();
                }
            } // AT
            else if (name == "AR")
            {
                if (eventParams.Item1 == "CUAC" && _currentStates.Contains("AC_FAIL"))
                {
                    _currentStates.Remove("AC_FAIL");
                    sendStates();
                }
            } // AR
            else if (name == "TA") // LIDTAMP = "Control Box Tamper"
            {
                if (eventParams.Item1 == "LIDTAMP" && !_currentStates.Contains("TAMPER"))
                {
                    _currentStates.Add("TAMPER");
                    sendStates();
                }
            } // TA
            else if (name == "TR") // LIDTAMP = "Control Box Tamper"
            {
                if (eventParams.Item1 == "LIDTAMP" && _currentStates.Contains("TAMPER"))
                {
                    _currentStates.Remove("TAMPER");
                    sendStates();
                }
            }
        }

        private Group findGroupById(string coreId)
        {
            return FindFirstChild<Group>(g => g.CoreId == coreId);
        }

        internal void AddTransportReact(Transport.TransportReact react)
        {
            _transport.AddReact(react);
        }

        /// <summary>
        /// Rewrites the whole panel user table from host data; skipped when the link is down.
        /// Qualifying users fill slots from 0 upward until capacity; extra users are skipped and
        /// traced. The first write is tagged FirstAdd so its acknowledgement clears the old slot
        /// map. The list always holds exactly _totalUsers packets (written plus empty fillers), so
        /// First and Last exist; all echo texts are set before anything is queued.
        /// </summary>
        private void writePersons()
        {
            if (!_transport.IsConnected)
                return;
            var reactList = new List<Transport.TransportReact>();

            var childGroups = FindAllChildren<Group>(g => true);

            uint writtenCount = 0, skippedUsers = 0;
            // Read once for the loop rather than per user.
            var needsTemplate = _registry.LevelToTemplateFlag;
            foreach (var person in JaldeRen.SprParser.Get().IntellectUsers.Values)
            {
                uint id;
                GalaxyUser user;
                if (GalaxyUser.TryGetIntellectUser(person, childGroups, out user, out id,
                    _panelLanguage != GalaxyEvents.LogEventDescr.Languages.English, needsTemplate))
                {
                    if (writtenCount >= _totalUsers)
                    {
                        skippedUsers += 1;
                        System.Diagnostics.Trace.WriteLine(
                            string.Format("Galaxy SPR. User id {0} with name {1} skipped. " +
                                          "Users count of GD reached!!!", person.Id, person.Name));
                    }
                    else
                    {
                        reactList.Add(new PersonTransportReact(Transport.PacketBuilder.BuildSendUserCommand(writtenCount + 1, user),
                            this, writtenCount == 0 ? PersonReactActions.FirstAdd : PersonReactActions.Add,
                            id, writtenCount));
                        ++writtenCount;
                    }
                }
            }
            var dummy = new GalaxyUser(); // there's empty user for delete
            // Slots after the written users are cleared with an empty user so that slots from a
            // previous write do not remain. The loop runs up to and including the last slot.
            for (uint i = writtenCount; i < _totalUsers; ++i)
                reactList.Add(createTransportReact(Transport.PacketBuilder.BuildSendUserCommand(i + 1, dummy), ""));

            var beginMsg = string.Format(fentador_run.Properties.Resources._SYS_INFO_USER_WRITE1_FMT, writtenCount);
            if (skippedUsers != 0)
                beginMsg = string.Format(fentador_run.Properties.Resources._SYS_INFO_USER_WRITE2_FMT, writtenCount,
                    skippedUsers);
            reactList.First().Echo = beginMsg;
            reactList.Last().Echo = fentador_run.Properties.Resources._SYS_INFO_USER_WRITTEN;
            reactList.ForEach(r => _transport.AddReact(r));
        }

        /// <summary>
        /// Collects the addresses of groups reachable through the access points of the given
        /// levels; unknown level ids and access points without a matching group are passed over,
        /// and an address can appear more than once.
        /// </summary>
        private List<byte> getGroups(List<int> levels)
        {
            var result = new List<byte>();
            foreach (var levelId in levels)
            {
                JaldeRen.Level level;
                if (JaldeRen.SprParser.Get().IntellectLevels.TryGetValue(levelId, out level))
                {
                    foreach (var ap in level.AccessPoints)
                    {
                        var group = FindFirstChild<Group>(g => g.CoreId == ap.Id);
                        if (group != null)
                            result.Add((byte) group.Address);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Capacity per panel model: GD_48 gives 96, GD_96 gives 246, and GD_264, GD_520 or any
        /// other value gives 995.
        /// </summary>
        private uint getCountUsersByType(GalaxyType galaxyType)
        {
            switch (galaxyType)
            {
                case GalaxyType.GD_48:
                    return 96;
                case GalaxyType.GD_96:
                    return 246;
                default:
                    return 995;
            }
        }

        /// <summary>
        /// False when no transport exists, as with the Msg constructor.
        /// </summary>
        internal bool IsOnline => _transport != null && _transport.IsConnected;

        private void testConnection()
        {
            sendMessage("SYSTEM_MESSAGE", _transport.IsConnected
                ? fentador_run.Properties.Resources._SYS_C_TEST_OK
                : fentador_run.Properties.Resources._SYS_C_TEST_FAILED);
        }

        /// <summary>
        /// Syncs the host tree with a panel configuration file. The link is stopped first; a read
        /// error is reported and nothing else happens. Objects in the file with no host child of
        /// the same type and id get create messages, then every existing child contributes delete
        /// or update messages against the file's list. All create messages are sent before delete
        /// or update messages, followed by a success message.
        /// </summary>
        private void readConfig(string fileName)
        {
            List<TreeBuilder.GalaxyDatabaseObject> databaseObjects;
            _transport.Stop();
            string readConfigError;
            if (!TreeBuilder.DeviceTreeReader.ReadTree(fileName, _galaxyType, CoreId,
                out databaseObjects, out readConfigError))
            {
                sendSystemMessage(readConfigError);
                return;
            }
            var createMessages = new List<DRAREREX.Misc.Msg>();
            var intellectChildren = FindAllChildren<ChildBase>(child => true, true);
            // Computed before the sort below, so create messages keep the file's order.
            var missingObjects = databaseObjects.FindAll(dbo =>
                intellectChildren.FirstOrDefault(
                    child => dbo.Type == child.CoreType && dbo.Id == child.CoreId) == null);
            // Sorting by type changes the order of the list each child compares itself against.
            databaseObjects.Sort((arg1, arg2) => arg1.Type.CompareTo(arg2.Type));
            foreach (var mobj in missingObjects)
            {
                var propList = new Dictionary<string, object>
                {
                    {"address",  mobj.Address},
                    {"time", 5}
                };
                if (!string.IsNullOrWhiteSpace(mobj.Name))
                    propList.Add("name", string.Format("{0} {1}", mobj.Name, mobj.Id));
                // The parent id is the object id up to its last dot, e.g. "3.1.2" gives parent
                // "3.1".
                createMessages.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage(mobj.Type,
                    mobj.Id, mobj.Id.Substring(0, mobj.Id.LastIndexOf(".")), propList));
            }
            intellectChildren.Sort((arg1, arg2) => arg1.CoreType.CompareTo(arg2.CoreType));
            createMessages.AddRange(intellectChildren.SelectMany(
                child => child.GetTreeDeleteOrUpdateMessages(databaseObjects)));
            createMessages.ForEach(x => JaldeRen.TreeBase.SendMessage(x));
            sendSystemMessage(fentador_run.Properties.Resources._SYS_CFG_SUCCESS);
        }

        private void enqueueReact(Transport.TransportReact r)
        {
            _transport.AddReact(r);
        }

        #region Enums

        /// <summary>
        /// Actions recorded with each person packet and read back when the panel acknowledges it.
        /// </summary>
        private enum PersonReactActions
        {
            FirstAdd,
            Add,
            DynamicAdd,
            DynamicRemove,
            DynamycModify,
        }

        public enum GalaxyType
        {
            GD_48,
            GD_96,
            GD_264,
            GD_520
        }

        #endregion

        #region Consts

        /// <summary>
        /// Matches one comment line: a panel user number of up to four digits, a colon, then "*" or
        /// a comma list of panel ids, e.g. "12: 3, 7". Every listed id is kept as a separate
        /// capture of panel_id.
        /// </summary>
        private static System.Text.RegularExpressions.Regex _syncRegex = new System.Text.RegularExpressions.Regex(
            @"^(?<galaxy_id>\d{1,4})\s*:((\s*(?<panel_id>\*)\s*)|((\s*(?<panel_id>\d+)\s*)(,\s*(?<panel_id>\d+)\s*)*))$");

        #endregion
    }
}
