/*
 * Drives one panel over UDP and mirrors it into the object tree. A non-repeating timer sends one
 * query per tick, cycling through sensor, door and log queries. Replies arrive in dataReceived and
 * are parsed into packets, which become child device state changes or door access messages. The
 * log number reached is kept in _eventNumber and written back as event_number. Tree messages also
 * trigger reconnects, load device and user files into children and persons, and disable polling.
 * onInit must run first because it creates the timer and the shared HardwareConnector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Timers;
using DRAREREX.Misc;
using log4net;
using QuadeDor.Misc;
using QuadeDor.run;
using QuadeDor.run.Database;
using QuadeDor.run.Protocol;
using QuadeDor.Tools;
using JaldeRen;
using TreeBase = JaldeRen.TreeBase;

namespace QuadeDor.run
{
    class RootObject : ElredexTreeBase
    {
        private string _ipAddress;
        private int _port;
        private Timer _statusCheckTimer;
        /// <summary>
        /// Set by log replies and read when the timer builds the next query; timer ticks may run on
        /// another thread.
        /// </summary>
        private volatile bool _readFromMemory;
        /// <summary>
        /// Index of the next query, 0 to 2, advanced only after a successful send.
        /// </summary>
        private volatile int _whatToRead;
        private int _eventNumber;
        /// <summary>
        /// Null until the first status report, so that first report always sends CONNECTED or
        /// SOCKET_LINK_NOT.
        /// </summary>
        private bool? _isConnected;
        /// <summary>
        /// When set, timer ticks do nothing; onInit and onSetParams clear it.
        /// </summary>
        private volatile bool _isDisabled;

        /// <summary>
        /// Static, so every RootObject and Door share one connector, and each onInit replaces it.
        /// </summary>
        internal static SocketWorker HardwareConnector { get; private set; }

        internal RootObject(string id, CreateChildDelegate childFactory) : base(id, childFactory) {}

        /// <summary>
        /// AutoReset is off, so every tick has to restart the timer. The data handler is attached
        /// before connect, so replies to the first query reach dataReceived.
        /// </summary>
        protected override void onInit(Msg message)
        {
            ObjectStates = new HashSet<string>();
            _isConnected = null;
            _readFromMemory = false;
            _eventNumber = message.GetParamAsInt32("event_number");
            _isDisabled = false;
            _whatToRead = 0;
            _statusCheckTimer = new Timer(Protocol.Consts.RECONNECT_TIMEOUT) { AutoReset = false };
            _statusCheckTimer.Elapsed += timerElapsed;
            HardwareConnector = new SocketWorker(null, Protocol.Consts.BUFFER_LENGTH, true);
            HardwareConnector.DataReceived += dataReceived;
            // connect reads address_ip and port_ip from DrarerexParams, not from this message.
            connect(message);
        }

        /// <summary>
        /// Clears an earlier disable, reloads the stored log number and reconnects with the current
        /// address and port.
        /// </summary>
        protected override void onSetParams(Msg oldParams)
        {
            _isDisabled = false;
            _eventNumber = DrarerexParams.GetParamAsInt32("event_number");
            connect(DrarerexParams);
        }

        protected override void onMessage(Msg message)
        {
            processRootMessage(message);
        }

        // The tree hands DISABLE_OBJ and DELETE to these, not to onMessage.
        protected override void onDisable() { processRootMessage(new Msg(CoreType, CoreId, "DISABLE_OBJ")); }

        protected override void onDelete() { processRootMessage(new Msg(CoreType, CoreId, "DELETE")); }

        /// <summary>
        /// Detaches the handlers and stops the timer, then drops the link.
        /// </summary>
        public override void Release()
        {
            _statusCheckTimer.Elapsed -= timerElapsed;
            _statusCheckTimer.Stop();
            HardwareConnector.DataReceived -= dataReceived;
            disconnect();
        }
        
        /// <summary>
        /// _whatToRead cycles 0 sensors, 1 doors, 2 log. After a log reply showed a number different
        /// from ours, the log query reads the entries after the stored event number, one a poll.
        /// </summary>
        private string getReadPacket()
        {
            switch (_whatToRead)
            {
                case 1: return Commands.CHECK_DOOR_STATES;
                // For example, _eventNumber 5 reads entry 6 with "LOGS?L100006", and 118 wraps to
                // entry 1.
                case 2: return _readFromMemory ? Commands.GetReadLogCommand(_eventNumber % Protocol.Consts.MAX_LOG_NUMBER + 1) : Commands.CHECK_LOG;
                case 0: 
                default: return Commands.CHECK_SENSOR_STATES;
            }
        }

        /// <summary>
        /// A failed send (-1 or -2) rebuilds the link and leaves _whatToRead unchanged, so the same
        /// query is retried. Otherwise the cycle moves on, with 2 going back to 0.
        /// </summary>
        private void timerElapsed(object sender, ElapsedEventArgs e)
        {
            if (_isDisabled) return;
            // While not connected, a tick only retries the link, and connect restarts the timer
            // itself.
            if (_isConnected.IsTrue())
            {
                int sendResult = Utils.Send(HardwareConnector, getReadPacket());
                if (sendResult == -2 || sendResult == -1)
                {
                    disconnect();
                    connect();
                }
                else
                    _whatToRead = ++_whatToRead % 3;
                // The timer does not repeat on its own, so this restart keeps polling going.
                _statusCheckTimer.Start();
            }
            else
                connect();
        }
        
        /// <summary>
        /// Any reply at all counts as proof that the link is up. Each byte maps to the char with
        /// the same code before parsing, and replies that no parser recognises are dropped.
        /// </summary>
        private void dataReceived(byte[] data)
        {
            sendConnectionStatus(true);
            var r = data.Select(d => (char)d).ToArray();
            string str = string.Join("", r);
            Packet packet = Packet.Parse(str);

            if (packet == null) 
                return;

            if (packet is SensorStatePacket)
                sensorDataReceived(packet as SensorStatePacket);
            else if (packet is ControllerStatePacket)
                controllerDataReceived(packet as ControllerStatePacket);
            else if (packet is LogMessagePacket)
                logPacketReceived(packet as LogMessagePacket);
        }

        /// <summary>
        /// For each child that passes objectCondition, UpdateStates receives the new state list and
        /// reports whether anything changed. Only on a change is each entry it put in newStates
        /// sent as a device message, followed by the device's full state set to the tree.
        /// </summary>
        private void updateObjectStates(Func<Device, bool> objectCondition, Func<Device, List<string>> getNewStates)
        {
            foreach (Device device in FindAllChildren<Device>(false).Where(o => objectCondition.Invoke(o)))
            {
                var newStates = new List<string>();
                var changed = device.UpdateStates(getNewStates(device), newStates);
                if (changed)
                {
                    foreach (string state in newStates)
                        device.SendMessage(state);
                    TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(device.CoreType, device.CoreId, device.ObjectStates.ToArray()));
                }
            }
        }

        private void sensorDataReceived(SensorStatePacket packet)
        {
            // Zones and areas both index the 240 sensor states by their 1-based Number, so Number
            // 3 reads States[2], and 0 or anything above 240 is skipped. An area takes the
            // AreaState bits of the sensor byte at its own number.
            updateObjectStates(o => o.CoreType == "ELREDEX_ZONE" && o.Number > 0 && o.Number <= packet.States.Length, o => Utils.GetZoneStates(packet.States[o.Number - 1]));
            updateObjectStates(o => o.CoreType == "ELREDEX_AREA" && o.Number > 0 && o.Number <= packet.States.Length, o => Utils.GetAreaStates(packet.States[o.Number - 1].AreaState));
        }

        private void controllerDataReceived(ControllerStatePacket packet)
        {
            foreach (var state in packet.States)
            {
                // UKN entries name no controller and are skipped.
                if (state.ControllerId == Protocol.Consts.UNKNOWN_DOOR_ID)
                    continue;
                int doorNumber = 1;
                // doorNumber is written by checkDoorElredexId in the filter and read by the
                // selector. The filter runs lazily per device just before that device's selector,
                // so each door sees its own number. "012.2" on a two-door controller reads
                // Door2State; on a one-door controller, or as door 1, it reads Door1State.
                updateObjectStates(
                    o => o.CoreType == "ELREDEX_DOOR" && checkDoorElredexId(o, state.ControllerId, out doorNumber),
                    o => Utils.GetDoorStates((state.Is2DoorController && doorNumber == 2) ? state.Door2State : state.Door1State));
            }
        }

        private void logPacketReceived(LogMessagePacket packet)
        {
            // A reply that is not an access event carries the panel's current log number. If it
            // differs from ours, the next log poll reads from memory the entry after the stored
            // number; the stored number moves on with each entry read.
            if (!packet.IsAccessEvent)
            {
                var logNumber = packet.LogNumber;
                if (logNumber != _eventNumber)
                {
                    _readFromMemory = true;
                }
                else
                    _readFromMemory = false;
                return;
            }

            // The stored number advances even when no door matches, so the next memory read moves
            // past this entry.
            updateEventNumber(packet.LogNumber);
            Device door = FindFirstChild<Device>(o => o.CoreType == "ELREDEX_DOOR" && o.ElredexId == packet.DoorId, false);
            if (door == null)
                return;

            int cardFacilityCode, cardCode;
            Utils.ParseCardCode(packet.Card, out cardFacilityCode, out cardCode);
            
            // Granted access sends ACCESS_IN with an empty param0. Denied access sends NOT_ALLOWED
            // with param0 set to "Message1, Message2". Date and time go as separate dd-MM-yy and
            // HH:mm:ss strings.
            TreeBase.SendMessage(CoreMessageHelper.CreateMessage(door.CoreType, door.CoreId, packet.WasAccessGranted ? "ACCESS_IN" : "NOT_ALLOWED",
                new Dictionary<string, object>
                {
                    {"param0", packet.WasAccessGranted ? "" : string.Join(", ", new[] { packet.Message1, packet.Message2})},
                    {"date", packet.Date.ToString("dd-MM-yy")},
                    {"time", packet.Date.ToString("HH:mm:ss")},
                    {"facility_code", cardFacilityCode},
                    {"card", cardCode}
                }));
        }

        /// <summary>
        /// Values above MAX_LOG_NUMBER wrap to 1, so 119 is stored as 1. The value is written back
        /// as event_number so that onInit and onSetParams can resume from it.
        /// </summary>
        private void updateEventNumber(int eventNumber)
        {
            _eventNumber = eventNumber;
            // Only values above the limit change; zero or negative numbers are stored as given.
            if (_eventNumber > Protocol.Consts.MAX_LOG_NUMBER)
                _eventNumber = 1;

            TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage(CoreType, CoreId,
                new Dictionary<string, object>
                {
                    { "event_number", _eventNumber}
                }));
        }

        /// <summary>
        /// ElredexId is expected as three digits, any one character, then one digit. For example,
        /// "012.2" gives controller "012" and door 2. When there is no match, the result is false
        /// and doorNumber is 0.
        /// </summary>
        private bool checkDoorElredexId(Device door, string controllerId, out int doorNumber)
        {
            // The pattern is not anchored, so it uses the first such run anywhere in ElredexId.
            Regex rx = new Regex(@"(\d{3}).(\d)");
            var m = rx.Match(door.ElredexId);
            if (m.Success && controllerId == m.Groups[1].Captures[0].Value)
                return int.TryParse(m.Groups[2].Captures[0].Value, out doorNumber);
            doorNumber = 0;
            return false;
        }

        /// <summary>
        /// Opens a UDP link to the stored address and port. The timer starts either way: 1500 ms to
        /// the first query when connected, or 15000 ms to the next retry when not.
        /// </summary>
        private void connect()
        {
            var connected = HardwareConnector.Connect(new SocketSettings(_ipAddress, _port, 5000, AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp, SocketFlags.None));
            _statusCheckTimer.Interval = connected ? Protocol.Consts.CHECK_EVENT_TIMEOUT : Protocol.Consts.RECONNECT_TIMEOUT;
            _statusCheckTimer.Start();
            sendConnectionStatus(connected);
        }

        private void sendConnectionStatus(bool connected)
        {
            // Reports only on the first call or when the state changes.
            if (_isConnected == null || _isConnected.Value != connected)
            {
                _isConnected = connected;
                this.SendMessage(connected ? "CONNECTED" : "SOCKET_LINK_NOT", new Dictionary<string, object>
                {
                    {"param0", string.Format("{0}:{1}", _ipAddress, _port)}
                });
                // Losing the link sets every child and the root to UNKNOWN; the lone string binds
                // to the params overload. Gaining it sets only the root to NORMAL.
                if (connected == false)
                    sendObjectStates("UNKNOWN");
                else
                    sendObjectStates(this, "NORMAL");
            }
        }

        /// <summary>
        /// Always stops the timer. DISCONNECTED is sent, the socket closed and states set to
        /// UNKNOWN only when the link was up. _isConnected becomes false, so the next connect or
        /// reply reports CONNECTED again.
        /// </summary>
        private void disconnect()
        {
            _statusCheckTimer.Stop();
            if (_isConnected.IsTrue())
            {
                this.SendMessage("DISCONNECTED");
                HardwareConnector.Disconnect();
                sendObjectStates(this, "UNKNOWN");
                _isConnected = false;
            }
        }

        /// <summary>
        /// The database is fully read and closed before any tree message is sent. Areas are handled
        /// before zones, and updateAreaDetails runs before zones are sent, so zones can carry their
        /// area's id.
        /// </summary>
        private void readDeviceConfiguration(string filename)
        {
            List<Dictionary<string, object>> areas;
            List<Dictionary<string, object>> zones;
            List<Dictionary<string, object>> doors;
            
            using (var db = new DatabaseReader())
            {
                db.Connect(filename);
                areas = db.GetAreas();
                zones = db.GetZones();
                doors = db.GetDoors();
            }
            addRemoveObjects("ELREDEX_AREA", areas);
            addRemoveObjects("ELREDEX_DOOR", doors);
            updateAreaDetails(zones);
            addRemoveObjects("ELREDEX_ZONE", zones);
        }

        /// <summary>
        /// Sets area_id on each zone whose area_number parses and equals the Number of an existing
        /// area child; other zones are left as they are.
        /// </summary>
        private void updateAreaDetails(List<Dictionary<string, object>> zones)
        {
            int areaNumber;

            foreach (var zone in zones)
            {
                if (int.TryParse(zone["area_number"].ToString(), out areaNumber))
                {
                    var area = FindFirstChild<Device>(o => o.CoreType == "ELREDEX_AREA" && o.Number == areaNumber, false);
                    if (area != null)
                        zone["area_id"] = area.CoreId;
                }
            }
        }
        
        private string getNewObjectId(string objectType, string parentId)
        {
            return getNewObjectId(objectType, parentId, FindAllChildren<Device>(false));
        }

        /// <summary>
        /// Returns parentId plus the smallest positive integer not yet used as the last id segment
        /// by this type under parentId. With 1, 2 and 4 used, it returns "&lt;parentId&gt;.3".
        /// Count+1 candidates always include a free one, so the loop returns.
        /// </summary>
        private string getNewObjectId(string objectType, string parentId, IEnumerable<Device> allObjects)
        {
            string parentIdPrefix = parentId + ".";
            var usedIds = allObjects.Where(o => o.CoreType == objectType && o.CoreId.StartsWith(parentIdPrefix)).Select(o => o.CoreId.Split('.').Last());
            for (int i = 1; i <= usedIds.Count() + 1; i++)
            {
                var num = i.ToString();
                if (!usedIds.Contains(num))
                    return string.Format("{0}.{1}", parentId, num);
            }
            
            //Unreachable lines.
            return string.Empty;
        }

        private void addRemoveObjects(string objectType, List<Dictionary<string, object>> objectParams)
        {
            // Children of these types sit directly under the root.
            addRemoveObjects(objectType, objectParams, objParams => CoreId);
        }

        /// <summary>
        /// Syncs children of objectType with objectParams by their number entry. Children with no
        /// entry of the same number are deleted, matching entries update their child, and the rest
        /// create children. With entries 1 to 4, child 5 is deleted and entry 4 creates a child if
        /// none exists.
        /// </summary>
        private void addRemoveObjects(string objectType, List<Dictionary<string, object>> objectParams, Func<Dictionary<string, object>, string> getParentId)
        {
            var allObjects = FindAllChildren<Device>(false);
            // ToList takes a snapshot, so the loop can remove from allObjects.
            foreach (var obj in allObjects.Where(o => o.CoreType == objectType && objectParams.All(p => p["number"].ToString() != o.Number.ToString() || p["number"].ToString() != "" && o.Number == 0)).ToList())
            {
                TreeBase.SendMessage(CoreMessageHelper.GetDeleteObjectMessage(obj.CoreType, obj.CoreId));
                allObjects.Remove(obj);
            }
            
            foreach (var existingParams in objectParams)
            {
                var existingChild = allObjects.FirstOrDefault(o => o.CoreType == objectType && (o.Number.ToString() == existingParams["number"].ToString() || o.Number == 0 && existingParams["number"].ToString() == ""));
                string parentId = getParentId(existingParams);
                if (existingChild != null)
                {
                    // parent_id is added to the caller's dictionary itself.
                    existingParams.Add("parent_id", parentId);
                    TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage(existingChild.CoreType, existingChild.CoreId, existingParams));
                }
                else
                {
                    // Ids are checked against current children and allObjects, which holds the
                    // local Devices added below, so two creations in one call get different ids.
                    string childId = getNewObjectId(objectType, parentId, FindAllChildren<Device>(false).Concat(allObjects));
                    TreeBase.SendMessage(CoreMessageHelper.GetCreateObjectMessage(objectType, childId, parentId, existingParams));
                    // This local Device lets later entries treat this number and id as taken.
                    allObjects.Add(new Device((CoreMessageHelper.CreateMessage(objectType, childId, "INIT", existingParams))));
                }
            }
        }
        
        /// <summary>
        /// Collects known persons from person_id.i, person_ext_id.i and department_id.i for i from
        /// 0 to person_count-1; a count of 0 gives an empty list.
        /// </summary>
        private static List<Dictionary<string, object>> fillUserData(Msg msg)
        {
            var personList = new List<Dictionary<string, object>>();
            var objCount = msg.GetParamAsInt32("person_count");

            for (int i = 0; i < objCount; i++)
            {
                var personData = new Dictionary<string, object>
                {
                    {"parent_id", msg.GetParam("department_id." + i)},
                    {"objid", msg.GetParam("person_id." + i)},
                    {"external_id", msg.GetParam("person_ext_id." + i)}
                };
                personList.Add(personData);
            }
            
            return personList;
        }

        /// <summary>
        /// Matches database users to known persons by external_id
        /// "elredex_&lt;CoreId&gt;_&lt;elredex_id&gt;", for example "elredex_7_12". A match is
        /// updated under its existing parent and removed from existingPersons. New users are
        /// created under defaultDepartmentId, and persons still in the list at the end are deleted.
        /// </summary>
        private void readUserConfiguration(string filename, List<Dictionary<string, object>> existingPersons, string defaultDepartmentId)
        {
            List<Dictionary<string, object>> pList;
            using (var db = new DatabaseReader())
            {
                db.Connect(filename);
                pList = db.GetUsers();
            }
            
            
            foreach (var pp in pList)
            {
                // Three-character expired and card_date values are dropped, not sent.
                if (((string)pp["expired"]).Length == 3)
                    pp.Remove("expired");
                if (((string)pp[@"card_date"]).Length == 3)
                    pp.Remove("card_date");
                var externalId = string.Format("elredex_{0}_{1}", CoreId, pp["elredex_id"]);
                pp["external_id"] = externalId;
                var found = existingPersons.FirstOrDefault(ex => (string)ex["external_id"] == externalId);
                if (found != null)
                {
                    pp.Add("parent_id", found["parent_id"]);
                    TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage("PERSON", (string)found["objid"], pp));
                    existingPersons.Remove(found);
                }
                else
                    TreeBase.SendMessage(CoreMessageHelper.GetCreateObjectMessage("PERSON", string.Empty, defaultDepartmentId, pp));
            }
            
            foreach (var p in existingPersons)
                TreeBase.SendMessage(CoreMessageHelper.GetDeleteObjectMessage("PERSON", (string)p["objid"]));
        }

        /// <summary>
        /// Sets the same states on every child and then the root unconditionally, without updating
        /// their ObjectStates sets.
        /// </summary>
        private void sendObjectStates(params string[] states)
        {
            foreach (var device in FindAllChildren<Device>(false))
                TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(device.CoreType, device.CoreId, states));
            TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, states));
        }
        
        /// <summary>
        /// Skips the send when states already equal the device's ObjectStates in enumeration order;
        /// otherwise it replaces the set and sends.
        /// </summary>
        private void sendObjectStates(ElredexTreeBase device, params string[] states)
        {
            if (device == null || states.SequenceEqual(device.ObjectStates))
                return;
            
            device.ObjectStates.Clear();
            device.ObjectStates.UnionWith(states);
            TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(device.CoreType, device.CoreId, states));
        }

        /// <summary>
        /// Address and port come from DrarerexParams, and any current link is dropped before
        /// reconnecting.
        /// </summary>
        private void connect(Msg msg)
        {
            _ipAddress = DrarerexParams.GetParam("address_ip");
            _port = DrarerexParams.GetParamAsInt32("port_ip");
            disconnect();
            connect();
        }

        /// <summary>
        /// Other actions are ignored. After DISABLE_OBJ or DELETE, the timer is stopped and ticks
        /// stay inert until onSetParams or onInit clears _isDisabled.
        /// </summary>
        private void processRootMessage(Msg msg)
        {
            switch (msg.Action)
            {
                case "RECONNECT":
                    disconnect();
                    connect();
                    break;

                case "READ_CONFIG":
                {
                    var filename = msg.GetParam("filename");
                    readDeviceConfiguration(filename);
                    break;
                }

                case "READ_USERS":
                {
                    var filename = msg.GetParam("filename");
                    // The message carries both the file name and the persons already known.
                    readUserConfiguration(filename, fillUserData(msg), msg.GetParam("department_id"));
                    break;
                }

                case "DISABLE_OBJ":
                case "DELETE":
                    _isDisabled = true;
                    disconnect();
                    break;
            }
        }
    }
}
