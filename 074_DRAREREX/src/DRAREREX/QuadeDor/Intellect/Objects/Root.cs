/*
 * Runs one panel node in an object tree. Once INIT_CHECKED arrives, it opens a serial or TCP
 * transport built from the node's parameters and queues commands on it. It turns the replies and
 * the unsolicited events into messages or state updates on the zone, area and output children.
 * Each queued command carries a callback that gets the command and its response, so reply handling
 * for config reads, time, power and users runs only when the transport answers. A parameter change
 * rebuilds the transport only when the connection settings change. User changes raised by the SPR
 * parser are pushed as add or delete commands.
 */
using DRAREREX.Misc;
using log4net;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DRAREREX.QuadeDor.run.Properties;

namespace DRAREREX.QuadeDor.Intellect.Objects
{
    /// <summary>
    /// Children are looked up by CoreType and Number. New zones and areas are requested through
    /// create messages instead of being built here.
    /// </summary>
    internal class Root : TreeBase
    {
        /// <summary>
        /// It is set true on construction, disable and release, and false on INIT_CHECKED. It is
        /// volatile so that threads running transport callbacks see the write without a lock.
        /// </summary>
        private volatile bool _isDisabled;
        /// <summary>
        /// It stays null until INIT_CHECKED or a settings change starts a worker. Every send goes
        /// through ?., so commands issued while it is null are dropped without notice.
        /// </summary>
        private Transport _transport;

        private SprParser _sprParser;
        private Protocol.IProtocol _protocol;
        /// <summary>
        /// It is chosen from the "type" param in onInit, and its Areas and Zones counts bound the
        /// request loops of READ_CONFIG.
        /// </summary>
        private Protocol.Consts.PanelTypeLimits _panelTypeLimits;
        internal ILog Log
        {
            // The logger is fetched from Program on every access rather than cached.
            get { return Program.GetLogger(); }
        }

        #region
        /// <summary>
        /// The node starts disabled with no transport, and nothing connects until INIT_CHECKED is
        /// handled.
        /// </summary>
        public Root(string id, CreateChildDelegate creator) : base(id, creator, false, false)
        {
            _isDisabled = true;
            _transport = null;
        }

        private void processZoneMessage(Protocol.Messages.Events.ZoneMessage zoneMessage)
        {
            // A zone event is matched to a child by type and zone number. An unknown zone is
            // reported as Z_EVENT with just its number instead of being dropped.
            var child = FindFirstChild<IntegrationTreeBase>(
                c => c.CoreType == "TEXECOM_ZONE" && c.Number == zoneMessage.ZoneNumber);

            if (child != null)
            {
                
                updateZoneState(zoneMessage.ZoneState, child);
                return;
            }

            SendMessage("Z_EVENT", zoneMessage.ZoneNumber.ToString());
        }

        private void processAreaMessage(Protocol.Messages.Events.AreaMessage areaMessage)
        {
            var child = FindFirstChild<IntegrationTreeBase>(
                c => c.CoreType == "TEXECOM_AREA" && c.Number == areaMessage.AreaNumber);

            // The uppercased name of the area state enum becomes the state. Events for areas that
            // have no child are ignored.
            child?.UpdateStates(areaMessage.AreaState.ToString().ToUpper());
        }

        private void updateOutputStates(Protocol.Consts.Location location, byte state)
        {
            // Only outputs whose "location" param equals the event's location are updated.
            foreach (var child in FindAllChildren<IntegrationTreeBase>(
                c => c.CoreType == "TEXECOM_OUTPUT" && c.DrarerexParams.GetParamAsInt32("location") == (byte)location))
            {
                // Each output follows bit Number-1 of the state byte. With state 0x05, outputs 1
                // and 3 become ACTIVE and output 2 becomes OFF.
                child.UpdateStates((state & (1 << (child.Number - 1))) != 0 ? "ACTIVE" : "OFF");
            }
        }

        private void sendSystemPower(byte[] v)
        {
            var vSysMin =      v[0];
            var vBatCharge =   v[1];
            var iChargeMax =   v[2];
            var vBatDisCheck = v[3];
            var iChargeMin =   v[4];

            // Worked trace: with v[0]=100 and v[1]=110 the first value is 13.7 + 10*0.07 = 14.4.
            // The last two values are raw bytes times 9, so v[3]=20 gives 180.
            var vSys =       13.7 + (vBatCharge   - vSysMin) * 0.07;
            var vBatCharged =13.7 + (iChargeMax   - vSysMin) * 0.07;
            var iCharge =    vBatDisCheck * 9;
            var iDischarge = iChargeMin * 9;

            SendMessage("SYSTEM_POWER", 
                string.Format("System voltage {0}, battery voltage {1}, system current {2}, battery charging current {3}",
                    vSys, vBatCharged, iCharge, iDischarge));
        }

        private static void updateZoneState(Protocol.Consts.ZoneState newState, IntegrationTreeBase zone)
        {
            // The set starts as the uppercased names of every enum member whose flags are all
            // present in newState.
            var stateSet = new HashSet<string>();

            foreach (Protocol.Consts.ZoneState state in Enum.GetValues(typeof(Protocol.Consts.ZoneState)))
            {
                if (newState.HasFlag(state))
                {
                    stateSet.Add(state.ToString().ToUpper());
                }
            }

            // When Short is set, the Secure, Active and Tampered names are removed, so the zone
            // never reports them together with Short.
            if ((newState & Protocol.Consts.ZoneState.Short) != 0)
            {
                stateSet.Remove(Protocol.Consts.ZoneState.Secure.ToString().ToUpper());
            }

            if (newState.HasFlag(Protocol.Consts.ZoneState.Short))
            {
                stateSet.Remove(Protocol.Consts.ZoneState.Active.ToString().ToUpper());
                stateSet.Remove(Protocol.Consts.ZoneState.Tampered.ToString().ToUpper());
            }

            zone.UpdateStates(stateSet);
        }

        internal void SendCommand(Protocol.Messages.CommandMessage command, Utils.ProcessResponse process)
        {
            // The response comes back through process together with the original command. Without
            // a transport the command is dropped.
            _transport?.Push(new Utils.CommandResponseProcess(command, process));
        }

        private void updateZone(Protocol.Messages.CommandMessage command, Protocol.Messages.ResponseMessage response)
        {
            // The cast relies on this handler being paired only with GetZoneDetails commands, as
            // READ_CONFIG does.
            var zoneNumber = ((Protocol.Messages.Commands.GetZoneDetails) command).ZoneNumber;

            // A NAK sends one INTERNAL_ERROR for that zone and nothing else.
            if (response.IsNak())
            {
                Log.InfoFormat("Got NAK on zone {0} details request", zoneNumber);
                SendMessage("INTERNAL_ERROR", 
                    string.Format(Resources.FailedToGetConfigFormat, Resources.Zone, zoneNumber));
                return;
            }

            var data = response.Data.ToArray();

            var child = FindFirstChild<IntegrationTreeBase>(
                c => c.CoreType == "TEXECOM_ZONE" && c.Number == zoneNumber);

            // Reply layout: byte 0 is the zone type, the area bitmap starts at byte 1, and 32
            // ASCII bytes of text follow the bitmap.
            var props = new Dictionary<string, dynamic>();

            props["type"] = data[0];

            var nAreas = 0;
            var areas = _protocol.GetAreaBitmap(data, 1);
            // Each area in the bitmap that has a child is written as AREAS.type.n and AREAS.id.n,
            // where n counts only the matched areas. For example, bitmap areas 1 and 4 with only
            // area 4 known give index 0 for area 4 and a count of 1.
            for (int index1 = 0; index1 < areas.Length; ++index1)
            {
                byte area = areas[index1];
                var areaObject = FindFirstChild<IntegrationTreeBase>(
                    c => c.CoreType == "TEXECOM_AREA" && c.Number == area);

                if (areaObject != null)
                {
                    props[string.Format("{0}.{1}.{2}", "AREAS", "type", nAreas)] = areaObject.CoreType;
                    props[string.Format("{0}.{1}.{2}", "AREAS", "id", nAreas)] = areaObject.CoreId;
                    ++nAreas;
                }
            }

            // Both count keys carry the matched total, which is 0 when no area child matches.
            props[string.Format("{0}.{1}.count", "AREAS", "type")] = nAreas;
            props[string.Format("{0}.id.count", "AREAS")] = nAreas;
            
            props["text"] = System.Text.Encoding.ASCII.GetString(data, 1 + _protocol.AreaBitmapLength, 32);

            // An existing zone gets an update. Otherwise a create request goes out under this
            // root, and only that request includes the zone number.
            if (child != null)
            {
                SendMessage(CoreMessageHelper.GetUpdateObjectMessage(child.CoreType, child.CoreId, props));
            }
            else
            {
                props["number"] = zoneNumber;

                SendMessage(CoreMessageHelper.GetCreateObjectMessage("TEXECOM_ZONE", CoreId, props));
            }
        }

        private void updateArea(Protocol.Messages.CommandMessage command, Protocol.Messages.ResponseMessage response)
        {
            var areaNumber = ((Protocol.Messages.Commands.GetAreaDetails) command).AreaNumber;

            // A NAK sends one INTERNAL_ERROR for that area and skips both update and create.
            if (response.IsNak())
            {
                Log.InfoFormat("Got NAK on area {0} details request", areaNumber);
                SendMessage(
                    "INTERNAL_ERROR",
                    string.Format(Resources.FailedToGetConfigFormat, Resources.Area, areaNumber));
                return;
            }

            var data = response.Data.ToArray();

            var child = FindFirstChild<IntegrationTreeBase>(
                c => c.CoreType == "TEXECOM_AREA" && c.Number == areaNumber);

            var props = new Dictionary<string, dynamic>();

            // Reply layout: 16 ASCII bytes of name from offset 1, then four 16-bit values at
            // offsets 17, 19, 21 and 23, read in the machine's byte order.
            props["text"] = System.Text.Encoding.ASCII.GetString(data, 1, 16);
            props["exit_delay"] = BitConverter.ToUInt16(data, 17);
            props["entry_1_delay"] = BitConverter.ToUInt16(data, 19);
            props["entry_2_delay"] = BitConverter.ToUInt16(data, 21);
            props["second_entry"] = BitConverter.ToUInt16(data, 23);

            if (child != null)
            {
                SendMessage(CoreMessageHelper.GetUpdateObjectMessage(child.CoreType, child.CoreId, props));
            }
            else
            {
                props["number"] = areaNumber;
                // A new area gets its id from createNewChildId. After the create request, an INIT
                // message with parent_type added is passed straight into this node's OnMessage.
                var areaId = createNewChildId("TEXECOM_AREA");

                SendMessage(CoreMessageHelper.GetCreateObjectMessage("TEXECOM_AREA", areaId, CoreId, props));

                props["parent_type"] = "TEXECOM_PANEL";
                var m = CoreMessageHelper.GetMessage("TEXECOM_AREA", areaId, "INIT", props);
                OnMessage(ref m);
            }
        }

        /// <summary>
        /// Ids take the form &lt;root id&gt;.&lt;n&gt;, and the first n from 1 that no child of
        /// this type uses is returned. For example, with .1 and .2 taken the result is .3.
        /// </summary>
        private string createNewChildId(string objectType)
        {
            var allOfType = FindAllChildren<TreeBase>(t => t.CoreType == objectType);
            var newId = string.Format("{0}.1", CoreId);
            var idNum = 2;

            // Only count+1 candidates are tried, and count existing ids cannot fill all of them,
            // so a free id is always found before the limit.
            while (allOfType.Any(e => e.CoreId == newId) && idNum <= allOfType.Count + 1)
            {
                newId = string.Format("{0}.{1}", CoreId, idNum);
                ++idNum;
            }

            return newId;
        }

        private void sendDateTime(byte[] data)
        {
            // A short reply is zero-padded to six bytes so the format below never reads past the
            // end.
            if (data.Length < 6)
            {
                Array.Resize(ref data, 6);
            }
            
            // The bytes are day, month, year, hour, minute and second. For example,
            // {5,3,24,14,7,9} becomes 2024-03-05 14:07:09.
            SendMessage("DATETIME", string.Format("{2}-{1:00}-{0:00} {3:00}:{4:00}:{5:00}",
                data[0], data[1], data[2] + 2000, // + 2000 since data[2] is year only
                data[3], data[4], data[5]));
        }

        private void checkAndUpdateIdent(byte[] data)
        {
            // Angle brackets and pipes are stripped, and an update is sent only when the cleaned
            // text differs from the stored "ident" param.
            var ident = System.Text.Encoding.ASCII.GetString(data)
                .Replace(">", "").Replace("<", "").Replace("|", "");

            if (DrarerexParams.GetParam("ident") != ident)
            {
                SendMessage(CoreMessageHelper.GetUpdateObjectMessage(
                    CoreType,
                    CoreId,
                    new Dictionary<string, dynamic> { { "ident", ident } }));
            }
        }

        private void checkAndUpdateVersion(byte[] data)
        {
            // Only a two-byte reply is accepted. {3,12} becomes "3.12", and an update is sent only
            // when that differs from the stored "version".
            if (data.Length != 2)
            {
                return;
            }
            var version = $"{data[0]}.{data[1]}";

            if (DrarerexParams.GetParam("version") != version)
            {
                SendMessage(CoreMessageHelper.GetUpdateObjectMessage(
                    CoreType,
                    CoreId,
                    new Dictionary<string, dynamic> { { "version", version } }));
            }
        }

        private static bool tryCreateSettings(Misc.Msg message, Protocol.IProtocol proto,
            out ConnectionSettings settings, out bool isTcp)
        {
            // isTcp is set before any early return, so callers learn the transport kind even when
            // false comes back with settings null.
            settings = null;
            int timeout = 1000;
            // A "connection" value of "1" selects TCP. Any other value, including a missing one,
            // selects serial.
            if (message.GetParam("connection") == "1")
            {
                isTcp = true;
                if (!IPAddress.TryParse(message.GetParam("ip_address"), out var tcpAddr) ||
                    tcpAddr.Equals(IPAddress.Any) || tcpAddr.Equals(IPAddress.Loopback))
                {
                    return false;
                }

                // Ports 0 and 65535 are refused, which leaves 1 to 65534.
                if (!UInt16.TryParse(message.GetParam("ip_port"), out var tcpPort) ||
                    tcpPort == 0 || tcpPort == UInt16.MaxValue)
                {
                    return false;
                }

                settings = new SocketSettings(proto, 
                    new IPEndPoint(tcpAddr, tcpPort), message.GetParam("password"), timeout,
                    (UInt16) message.GetParamAsInt32("log"));
            }
            else
            {
                isTcp = false;
                var serialPortName = message.GetParam("com_port");

                // A serial port name must be non-empty and start with "COM".
                if (String.IsNullOrEmpty(serialPortName) || !serialPortName.StartsWith("COM"))
                {
                    return false;
                }

                settings = new SerialPortSettings(proto,
                    serialPortName, message.GetParam("password"), timeout, 
                    (UInt16)message.GetParamAsInt32("log"));
            }

            return true;
        }

        private bool resetTransport(Misc.Msg message)
        {
            ConnectionSettings settings;
            if (!tryCreateSettings(message, _protocol, out settings, out var isTcp))
            {
                return false;
            }

            resetTransport(settings, isTcp);
            return true;
        }

        private bool resetTransport(ConnectionSettings connectionSettings, bool isTcp)
        {
            // The old worker is stopped and every handler is detached before it is dropped, so a
            // late event from it cannot reach this node.
            if (_transport != null)
            {
                _transport.Stop();
                _transport.OnLinkOk -= onLinkOk;
                _transport.OnLinkLost -= onLinkLost;
                _transport.OnEventReceived -= onEventReceived;
                _transport.OnCurrentLogChanged -= onCurrentLogChanged;
                _transport.OnRawLogs -= onRawLogs;
                _transport = null;
            }

            // An existing transport is always replaced rather than reused, even when the kind
            // stays the same.
            _transport = (!isTcp)
                ? new SerialWorker(Log) as Transport
                : new SocketWorker(Log) as Transport;

            // The handlers are attached before Start, so links and events raised during start-up
            // reach this node.
            _transport.OnLinkOk += onLinkOk;
            _transport.OnLinkLost += onLinkLost;
            _transport.OnEventReceived += onEventReceived;
            _transport.OnCurrentLogChanged += onCurrentLogChanged;
            _transport.OnRawLogs += onRawLogs;

            _transport.Start(connectionSettings);

            // This overload always returns true; only the message overload can fail.
            return true;
        }

        protected override void onInit(Misc.Msg message)
        {
            Log.DebugFormat("> {0} {1}", SourceId, 
                message.ToString(30));

            // The limits and the protocol both come from the same "type" byte.
            _panelTypeLimits = Protocol.Consts.PanelTypeLimits.GetPanelTypeLimits(
                (Protocol.Consts.PanelType) DrarerexParams.GetParamAsByte("type"));

            _protocol = Protocol.PanelProtocol.GetProtocol((Protocol.Consts.PanelType)DrarerexParams.GetParamAsByte("type"));

            Log.InfoFormat("Protocol (init): {0}", _protocol.ToString());

            _sprParser = SprParser.Get();
            // Only the listed config sections are parsed. The user change event is hooked
            // afterwards, and CHECK_INIT goes out last, while the transport waits for INIT_CHECKED
            // in onMessage.
            _sprParser.ParseSPRConfig(message, "time_zones", "access_levels", "accounts", "departments", "holidays");

            _sprParser.OnUserDynamic += onUserDynamic;

            SendMessage("CHECK_INIT", "");
        }

        private void onRawLogs(List<Protocol.Messages.Structs.RawLogMessage> logs)
        {
            foreach (Protocol.Messages.Structs.RawLogMessage ev in logs)
            {
                // Panel-level entries are sent by this node. The others go to the child that
                // matches the entry's source type and has Parameter as its number, and entries
                // with no such child are dropped.
                if (ev.GetSourceType() == "TEXECOM_PANEL")
                {
                    SendMessage(ev.GetAction(), ev.GetDateTime(), ev.GetParam0());
                }
                else
                {
                    FindFirstChild<IntegrationTreeBase>(child => child.CoreType == ev.GetSourceType() &&
                                                        child.Number == ev.Parameter, true)?.SendMessage(
                                                            ev.GetAction(), ev.GetDateTime(), ev.GetParam0());
                }
            }
        }

        private void onCurrentLogChanged(int currentLogNumber)
        {
            SendMessage("CURRENT_LOG", currentLogNumber.ToString());
        }

        private void onEventReceived(Protocol.Messages.EventMessage response)
        {
            Log.InfoFormat("got event {0}", response);

            // Only area, zone and output events are acted on; other event kinds are only logged.
            if (response is Protocol.Messages.Events.AreaMessage)
            {
                processAreaMessage(response as Protocol.Messages.Events.AreaMessage);
                return;
            }

            if (response is Protocol.Messages.Events.ZoneMessage)
            {
                processZoneMessage(response as Protocol.Messages.Events.ZoneMessage);
                return;
            }

            if (response is Protocol.Messages.Events.OutputMessage)
            {
                var outputMessage = response as Protocol.Messages.Events.OutputMessage;

                updateOutputStates(outputMessage.Location, outputMessage.OutputStates);
            }
        }

        private void onLinkLost(string obj)
        {
            SendMessage("DISCONNECTED", obj);
        }

        private void onLinkOk(PanelInfo obj)
        {
            SendMessage("CONNECTED", "Proto: " + obj.ProtocolVersion + ", ID: " + obj.Identification);
        }

        private void onUserDynamic(object sender, DynamicArgs<User> args)
        {
            // Nothing is pushed unless the "dynamic_send_users" param is set.
            if (!DrarerexParams.GetParamAsBool("dynamic_send_users"))
            {
                return;
            }

            // A removed user (old present, new null) becomes a DeleteUser command keyed by the old
            // id converted to int, and the result is reported as DELETE_USER.
            if (args.ObjNew == null && args.ObjOld != null)
            {
                _transport?.Push(new Utils.CommandResponseProcess(
                    new Protocol.Messages.Commands.DeleteUser(Convert.ToInt32(args.ObjOld.Id)),
                    (c, r) =>
                    {
                        sendCommandExecuted("DELETE_USER", r.IsNak());
                    }));
            }

            // Other changes pass the new user to AddUser, which checks its areas.
            if (args.ObjOld == null || args.ObjNew != null)
            {
                AddUser(args.ObjNew);
            }
        }

        protected override void onSetParams(Misc.Msg oldParams)
        {
            ConnectionSettings newSettings;
            // When the current params do not form valid settings, the transport is torn down
            // completely and no error message is sent.
            if (!tryCreateSettings(DrarerexParams, _protocol, out newSettings, out bool isTcp2))
            {
                if (_transport != null)
                {
                    _transport.Stop();
                    _transport.OnLinkOk -= onLinkOk;
                    _transport.OnLinkLost -= onLinkLost;
                    _transport.OnEventReceived -= onEventReceived;
                    _transport.OnCurrentLogChanged -= onCurrentLogChanged;
                    _transport.OnRawLogs -= onRawLogs;
                    _transport = null;
                }

                return;
            }

            // The new settings are compared with those of oldParams; the transport restarts on the
            // new ones when they differ.
            if (!tryCreateSettings(oldParams, _protocol, out ConnectionSettings oldSettings, out bool isTcp) ||
                !oldSettings.Equals(newSettings))
            {
                // A restart also happens when the old params cannot form settings. The transport
                // kind passed is always that of the new settings.
                resetTransport(newSettings, isTcp2);
            }
        }

        protected override void onMessage(Misc.Msg message)
        {
            Log.DebugFormat("> {0} {1}", SourceId, 
                message.ToString(30));

            switch (message.Action)
            {
                #region Common
                case "INIT_CHECKED":
                    // The node is enabled and the transport is opened from the current params. Bad
                    // settings leave any existing transport untouched and report INTERNAL_ERROR.
                    _isDisabled = false;

                    if (!resetTransport(DrarerexParams))
                    {
                        SendMessage("INTERNAL_ERROR", 
                            "Invalid connection settings");
                    }
                    break;
                #endregion
                case "SETUP_DELHOLIDAY":
                case "SETUP_HOLIDAY":
                case "SETUP_DELLEVEL":
                case "SETUP_LEVEL":
                case "SETUP_DELTIMEZONE":
                case "SETUP_TIMEZONE":
                case "PERSON_CHANGE_AREA":
                    // These setup actions, like any action not listed, go to the SPR parser
                    // together with the sender.
                    _sprParser.OnDynamic(message, MessageSender);
                    break;

                case "SET_TIME":
                    // SetDateTime is built with no arguments, and its reply only decides between
                    // CMD_DONE and CMD_FAIL for SET_TIME.
                    _transport?.Push(
                        new Utils.CommandResponseProcess(
                            new Protocol.Messages.Commands.SetDateTime(),
                            (c, r) =>
                            {
                                sendCommandExecuted("SET_TIME", r.IsNak());
                            }));
                    break;

                case "GET_TIME":
                    _transport?.Push(
                        new Utils.CommandResponseProcess(
                            new Protocol.Messages.CommandMessage(Protocol.Consts.Command.GetDateTime),
                            (c, r) =>
                            {
                                sendDateTime(r.Data.ToArray());
                            }));
                    break;

                case "GET_POWER":
                    _transport?.Push(
                        new Utils.CommandResponseProcess(
                            new Protocol.Messages.CommandMessage(Protocol.Consts.Command.GetSystemPower),
                            (c, r) =>
                            {
                                sendSystemPower(r.Data.ToArray());
                            }));
                    break;

                case "READ_CONFIG":
                    // One area request is queued for each area from 1 to the panel's area count,
                    // before one zone request per zone. Each request is handled by updateArea or
                    // updateZone.
                    for (byte i = 1; i <= _panelTypeLimits.Areas; ++i)
                    {
                        _transport?.Push(
                            new Utils.CommandResponseProcess(
                                new Protocol.Messages.Commands.GetAreaDetails(i),
                                updateArea));
                    }

                    for (int i = 1; i <= _panelTypeLimits.Zones; ++i)
                    {
                        _transport?.Push(
                            new Utils.CommandResponseProcess(
                                new Protocol.Messages.Commands.GetZoneDetails(i),
                                updateZone));
                    }

                    // The identification request is queued last and its reply sends CMD_DONE for
                    // READ_CONFIG. That comes after all the other replies only if the transport
                    // answers in queue order.
                    _transport?.Push(new Utils.CommandResponseProcess(
                                        new Protocol.Messages.CommandMessage(Protocol.Consts.Command.GetPanelIdentification),
                                        (c, r) =>
                                        {
                                            checkAndUpdateIdent(r.Data.ToArray());
                                            sendCommandExecuted("READ_CONFIG");
                                        }));
                    break;

                case "SEND_USERS":
                    // Every user known to the SPR parser goes through AddUser, so each user
                    // without a valid area produces its own CMD_FAIL.
                    foreach (User user in _sprParser.IntellectUsers.Values)
                    {
                        AddUser(user);
                    }
                    break;

                default:
                    {
                        _sprParser.OnDynamic(message, MessageSender);
                    }
                    break;
            }

            // Every action, handled here or not, is also passed to the base class.
            base.onMessage(message);
        }

        protected override void onDisable()
        {
            _isDisabled = true;
            // The transport is stopped but kept with its handlers attached; the next transport
            // reset detaches it and replaces it.
            _transport?.Stop();

            base.onDisable();
        }

        public override void Release()
        {
            // Unlike onDisable, this does not call the base class.
            _isDisabled = true;
            _transport?.Stop();

            Log.DebugFormat("> {0}", SourceId);
        }
        #endregion

        #region COMMANDS
        private void AddUser(User user)
        {
            var parsedUser = new Protocol.Structs.User();
            parsedUser.Parse(user, this);

            if (parsedUser.Areas != null)
            {
                // A user is sent only if the parsed areas contain at least one value above zero.
                // Null or all-zero areas produce CMD_FAIL with the user id.
                if (parsedUser.Areas.Count(x => x > 0) > 0)
                {
                    _transport?.Push(new Utils.CommandResponseProcess(
                                            new Protocol.Messages.Commands.AddUser(parsedUser),
                                            (c, r) =>
                                            {
                                                sendCommandExecuted("ADD_USER", r.IsNak());
                                            }));

                    return;
                }
            }

            SendMessage("CMD_FAIL", string.Format(Resources.NotValidAccessLevel, user.Id));
        }

        private void sendCommandExecuted(string commandName, bool failed = false, string param0 = "")
        {
            // The report is a dictionary with cmd_name and param0, where param0 is empty unless a
            // value is given.
            SendMessage(failed ? "CMD_FAIL" : "CMD_DONE", 
                        new Dictionary<string, dynamic>
                        {
                            {"cmd_name", commandName},
                            {"param0", param0}
                        });
        }
        #endregion
    }
}
