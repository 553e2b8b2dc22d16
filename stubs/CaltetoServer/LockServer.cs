// Stand-in for the online lock / door management server of 065_CaltetoRun (none can be had here).
// It listens on 127.0.0.1 (port from the command line, default 6065) and answers the driver's
// named XML commands, one frame each way: 4 bytes big-endian length, then
// <Command Name="Entity.Action"><Params>...</Params></Command> in UTF-8; a failed command gets an
// <Exception><Code/><Message/></Exception> in the reply's Params. It keeps in memory its doors
// (online or not, open or closed), zones of doors, groups (door/zone permissions with a timezone
// table), users (groups, whether a key was encoded), timezone tables, the holiday calendar, key
// encoders and the audit trail, and writes each command it gets on standard output ("> NAME PARAMS"; an audit-trail poll only
// when it brings events; "! CODE MESSAGE" for a failed one).
// Standard input: "door ID NAME", "zone ID NAME DOOR,DOOR", "encoder ID NAME", "user ID NAME",
// "event OP DOOR [entry|exit] [card USER|operator NAME]" (an audit event now), "offline DOOR",
// "online DOOR" (the door's link, with its audit event 1001/1000), "dump", "drop" (closes the
// driver's connections), "sleep N" (ms), "#" a comment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace CaltetoServer
{
    public class LockServer
    {
        const string DATE_FORMAT = "yyyy-MM-ddTHH:mm:ss";

        class Door { public string Name; public bool Online = true; public bool Open; }
        class User { public string Name; public List<string> Groups = new List<string>(); public bool KeyExists; }
        class AuditEvent { public DateTime Time; public int Op; public int IsExit; public string Door; public int SubjectType; public string SubjectId; }

        class CommandException : Exception
        {
            public readonly string Code;
            public CommandException(string code, string message) : base(message) { Code = code; }
        }

        readonly object _locker = new object();
        readonly SortedDictionary<string, Door> _doors = new SortedDictionary<string, Door>(StringComparer.Ordinal);
        readonly SortedDictionary<string, XElement> _zones = new SortedDictionary<string, XElement>(StringComparer.Ordinal);
        readonly SortedDictionary<string, XElement> _groups = new SortedDictionary<string, XElement>(StringComparer.Ordinal);
        readonly SortedDictionary<string, User> _users = new SortedDictionary<string, User>(StringComparer.Ordinal);
        readonly SortedDictionary<string, XElement> _timezones = new SortedDictionary<string, XElement>(StringComparer.Ordinal);
        readonly SortedDictionary<string, string> _encoders = new SortedDictionary<string, string>(StringComparer.Ordinal);
        readonly List<string> _holidays = new List<string>();
        readonly List<AuditEvent> _audit = new List<AuditEvent>();
        readonly List<TcpClient> _clients = new List<TcpClient>();
        readonly TcpListener _listener;
        readonly TextWriter _out;

        public LockServer(int port, TextWriter output)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _out = output;
        }

        public void Start()
        {
            _listener.Start();
            new Thread(accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            Command("drop");
        }

        void print(string text)
        {
            lock (_out) { _out.WriteLine(text); _out.Flush(); }
        }

        void accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    lock (_clients) _clients.Add(client);
                    new Thread(() => serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        void serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                while (true)
                {
                    byte[] head = read(stream, 4);
                    int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
                    XElement command = XElement.Parse(Encoding.UTF8.GetString(read(stream, length)));
                    string name = (string)command.Attribute("Name") ?? string.Empty;
                    XElement param = command.Element("Params") ?? new XElement("Params");
                    string shown = "> " + name + " " + string.Concat(param.Nodes().Select(n => n.ToString(SaveOptions.DisableFormatting)));
                    XElement reply;
                    try
                    {
                        lock (_locker) reply = new XElement("Params", execute(name, param));
                        // An audit-trail poll is shown only when it brings events.
                        if (name != "CaltetoDBAuditTrail.Read" || reply.Descendants("CaltetoDBAuditTrail").Any()) print(shown);
                    }
                    catch (CommandException ex)
                    {
                        print(shown);
                        print("! " + ex.Code + " " + ex.Message);
                        reply = new XElement("Params", new XElement("Exception", new XElement("Code", ex.Code), new XElement("Message", ex.Message)));
                    }
                    byte[] body = Encoding.UTF8.GetBytes(new XElement("Command", new XAttribute("Name", name), reply).ToString(SaveOptions.DisableFormatting));
                    byte[] frame = new byte[body.Length + 4];
                    frame[0] = (byte)(body.Length >> 24); frame[1] = (byte)(body.Length >> 16); frame[2] = (byte)(body.Length >> 8); frame[3] = (byte)body.Length;
                    Buffer.BlockCopy(body, 0, frame, 4, body.Length);
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception) { }
            finally
            {
                lock (_clients) _clients.Remove(client);
                client.Close();
            }
        }

        static byte[] read(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int done = 0; done < count; )
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0) throw new IOException("closed");
                done += n;
            }
            return buffer;
        }

        static string value(XElement param, string name)
        {
            XElement e = param.Element(name);
            return e == null ? string.Empty : e.Value.Trim();
        }

        static string required(XElement param, string name)
        {
            string v = value(param, name);
            if (v.Length == 0) throw new CommandException("MissingParameter", name + " missing");
            return v;
        }

        IEnumerable<XElement> execute(string name, XElement param)
        {
            switch (name)
            {
                case "CaltetoDBDoorList.Read":
                    return list(param, "CaltetoDBDoorList", "StartingFromExtDoorID", _doors.Keys,
                        id => new XElement("CaltetoDBDoor", new XElement("ExtDoorID", id), new XElement("Name", _doors[id].Name)));
                case "CaltetoDBZoneList.Read":
                    return list(param, "CaltetoDBZoneList", "StartingFromExtZoneID", _zones.Keys, id =>
                    {
                        XElement zone = new XElement(_zones[id]);
                        if (value(param, "ReturnMembership_Door_Zone") != "1") zone.Elements("DoorList").Remove();
                        return zone;
                    });
                case "CaltetoDBGroupList.Read":
                    return list(param, "CaltetoDBGroupList", "StartingFromExtGroupID", _groups.Keys, id => new XElement(_groups[id]));
                case "CaltetoDBUserList.Read":
                    return list(param, "CaltetoDBUserList", "StartingFromExtUserID", _users.Keys,
                        id => new XElement("CaltetoDBUser", new XElement("ExtUserID", id), new XElement("Name", _users[id].Name),
                            new XElement("GroupList", _users[id].Groups.Select(g => new XElement("ExtGroupID", g))),
                            new XElement("CurrentKeyExists", _users[id].KeyExists ? 1 : 0)));
                case "CaltetoDBDoor.InsertOrUpdate":
                    {
                        string id = required(param, "ExtDoorID");
                        Door door;
                        if (!_doors.TryGetValue(id, out door)) _doors[id] = door = new Door();
                        door.Name = value(param, "Name");
                        return none;
                    }
                case "CaltetoDBZone.InsertOrUpdate":
                    {
                        string id = required(param, "ExtZoneID");
                        List<string> doors = ids(param, "DoorList", "ExtDoorID");
                        checkAll(doors, _doors.ContainsKey, "door");
                        _zones[id] = new XElement("CaltetoDBZone", new XElement("ExtZoneID", id), new XElement("Name", value(param, "Name")),
                            new XElement("DoorList", doors.Select(d => new XElement("ExtDoorID", d))));
                        return none;
                    }
                case "CaltetoDBGroup.InsertOrUpdate":
                    {
                        string id = required(param, "ExtGroupID");
                        XElement doors = param.Element("DoorList") ?? new XElement("DoorList");
                        XElement zones = param.Element("ZoneList") ?? new XElement("ZoneList");
                        checkAll(doors.Elements("Door").Select(d => value(d, "ExtDoorID")), _doors.ContainsKey, "door");
                        checkAll(zones.Elements("Zone").Select(z => value(z, "ExtZoneID")), _zones.ContainsKey, "zone");
                        checkAll(doors.Elements("Door").Concat(zones.Elements("Zone")).Select(p => value(p, "TimezoneTableID")).Where(t => t != "" && t != "-1"),
                            _timezones.ContainsKey, "timezone table");
                        _groups[id] = new XElement("CaltetoDBGroup", new XElement("ExtGroupID", id), new XElement("Name", value(param, "Name")), new XElement(doors), new XElement(zones));
                        return none;
                    }
                case "CaltetoDBUser.InsertOrUpdate":
                    {
                        string id = required(param, "ExtUserID");
                        List<string> groups = ids(param, "GroupList", "ExtGroupID");
                        checkAll(groups, _groups.ContainsKey, "group");
                        User user;
                        if (!_users.TryGetValue(id, out user)) _users[id] = user = new User();
                        user.Name = value(param, "Name");
                        user.Groups = groups;
                        return none;
                    }
                case "CaltetoDBTimezoneTable.InsertOrUpdate":
                    {
                        string id = required(param, "TimezoneTableID");
                        _timezones[id] = new XElement("CaltetoDBTimezoneTable", param.Elements());
                        return none;
                    }
                case "CaltetoDBCalendar.InsertOrUpdate":
                    _holidays.Clear();
                    _holidays.AddRange(ids(param, "DayList", "Day"));
                    return none;
                case "CaltetoDBDoor.Delete": return delete(_doors, required(param, "ExtDoorID"), "door");
                case "CaltetoDBZone.Delete": return delete(_zones, required(param, "ExtZoneID"), "zone");
                case "CaltetoDBGroup.Delete": return delete(_groups, required(param, "ExtGroupID"), "group");
                case "CaltetoDBUser.Delete": return delete(_users, required(param, "ExtUserID"), "user");
                case "CaltetoDBTimezoneTable.Delete": return delete(_timezones, required(param, "TimezoneTableID"), "timezone table");
                case "Dataset.GetRows":
                    {
                        if (value(param, "DbEntityName") != "Dataset_encoders")
                            throw new CommandException("UnknownDataset", "No data set " + value(param, "DbEntityName"));
                        int max = int.Parse(value(param, "MaxRow") == "" ? "1024" : value(param, "MaxRow"), CultureInfo.InvariantCulture);
                        return new[] { new XElement("RowList", _encoders.Take(max).Select(e => new XElement("Row", new XElement("ID", e.Key), new XElement("Name", e.Value)))) };
                    }
                case "Encoder.AssignKey":
                case "Encoder.UpdateKey":
                    {
                        string encoder = required(param, "EncoderID");
                        string userId = required(param, "ExtUserID");
                        if (!_encoders.ContainsKey(encoder)) throw new CommandException("NotFound", "No encoder " + encoder);
                        User user;
                        if (!_users.TryGetValue(userId, out user)) throw new CommandException("NotFound", "No user " + userId);
                        if (name == "Encoder.UpdateKey" && !user.KeyExists) throw new CommandException("NoKey", "User " + userId + " has no key to update");
                        user.KeyExists = true;
                        addEvent(61, 2, string.Empty, 1, "encoder " + encoder);
                        return none;
                    }
                case "CaltetoDBAuditTrail.Read":
                    return auditTrail(param);
            }
            if (name.StartsWith("OnlineDoor.", StringComparison.Ordinal))
                return onlineDoor(name.Substring("OnlineDoor.".Length), param);
            throw new CommandException("UnknownCommand", "Unknown command " + name);
        }

        static readonly XElement[] none = new XElement[0];

        static List<string> ids(XElement param, string listName, string element)
        {
            XElement list = param.Element(listName);
            return list == null ? new List<string>() : list.Elements(element).Select(e => e.Value.Trim()).ToList();
        }

        static void checkAll(IEnumerable<string> ids, Func<string, bool> exists, string what)
        {
            foreach (string id in ids)
                if (!exists(id)) throw new CommandException("NotFound", string.Format("No {0} {1}", what, id));
        }

        static IEnumerable<XElement> delete<T>(IDictionary<string, T> table, string id, string what)
        {
            if (!table.Remove(id)) throw new CommandException("NotFound", string.Format("No {0} {1}", what, id));
            return none;
        }

        /// <summary>A page from StartingFrom... (inclusive) of at most MaxCount; EOF when nothing follows it.</summary>
        static IEnumerable<XElement> list(XElement param, string listName, string startName, IEnumerable<string> keys, Func<string, XElement> item)
        {
            int max;
            if (!int.TryParse(value(param, "MaxCount"), out max) || max <= 0) max = int.MaxValue;
            string start = value(param, startName);
            List<string> from = keys.Where(k => string.CompareOrdinal(k, start) >= 0).ToList();
            List<XElement> result = new List<XElement> { new XElement(listName, from.Take(max).Select(item)) };
            if (from.Count <= max) result.Add(new XElement("EOF"));
            return result;
        }

        IEnumerable<XElement> onlineDoor(string action, XElement param)
        {
            string[] actions = { "Open", "Close", "EmergencyOpen", "EmergencyClose", "EndOfEmergency" };
            if (!actions.Contains(action)) throw new CommandException("UnknownCommand", "Unknown door action " + action);
            List<XElement> results = new List<XElement>();
            foreach (string id in ids(param, "ExtDoorIDList", "ExtDoorID"))
            {
                Door door;
                int error = !_doors.TryGetValue(id, out door) ? 2 : !door.Online ? 1 : 0;
                if (error == 0)
                {
                    door.Open = action == "Open" || action == "EmergencyOpen";
                    addEvent(door.Open ? 40 : 41, 2, id, 1, "host");
                }
                results.Add(new XElement("OnlineDoorActionResult", new XElement("DoorID", id), new XElement("ErrorCode", error)));
            }
            return new[] { new XElement("OnlineDoorActionResultList", results) };
        }

        IEnumerable<XElement> auditTrail(XElement param)
        {
            int max;
            if (!int.TryParse(value(param, "MaxCount"), out max) || max <= 0) max = int.MaxValue;
            DateTime after = DateTime.MinValue;
            bool including = false;
            string filter = value(param, "FilterExpression");
            if (filter.Length > 0)
            {
                Match m = Regex.Match(filter, "^EventDateTime\\s*>(=?)\\s*\"([^\"]*)\"$");
                if (!m.Success || !DateTime.TryParseExact(m.Groups[2].Value, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out after))
                    throw new CommandException("BadFilter", "Bad filter " + filter);
                including = m.Groups[1].Value == "=";
            }
            List<AuditEvent> events = _audit.Where(e => e.Time > after || including && e.Time == after).OrderBy(e => e.Time).ToList();
            List<XElement> result = new List<XElement>
            {
                new XElement("CaltetoDBAuditTrailList", events.Take(max).Select(e => new XElement("CaltetoDBAuditTrail",
                    new XElement("EventDateTime", e.Time.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)),
                    new XElement("Operation", e.Op), new XElement("IsExit", e.IsExit), new XElement("DoorID", e.Door),
                    new XElement("SubjectType", e.SubjectType), new XElement("SubjectID", e.SubjectId))))
            };
            if (events.Count <= max) result.Add(new XElement("EOF"));
            return result;
        }

        void addEvent(int op, int isExit, string door, int subjectType, string subjectId)
        {
            DateTime now = DateTime.Now;
            _audit.Add(new AuditEvent { Time = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)), Op = op, IsExit = isExit, Door = door, SubjectType = subjectType, SubjectId = subjectId });
        }

        /// <summary>One line of the control input (see the top of this file); what it shows comes back.</summary>
        public string Command(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return string.Empty;
            lock (_locker)
            {
                switch (w[0])
                {
                    case "door":
                        _doors[w[1]] = new Door { Name = string.Join(" ", w.Skip(2)) };
                        return "door " + w[1];
                    case "zone":
                        _zones[w[1]] = new XElement("CaltetoDBZone", new XElement("ExtZoneID", w[1]), new XElement("Name", w.Length > 2 ? w[2] : w[1]),
                            new XElement("DoorList", (w.Length > 3 ? w[3].Split(',') : new string[0]).Select(d => new XElement("ExtDoorID", d))));
                        return "zone " + w[1];
                    case "encoder":
                        _encoders[w[1]] = w.Length > 2 ? string.Join(" ", w.Skip(2)) : w[1];
                        return "encoder " + w[1];
                    case "user":
                        _users[w[1]] = new User { Name = string.Join(" ", w.Skip(2)) };
                        return "user " + w[1];
                    case "event":
                        {
                            int isExit = w.Length > 3 && w[3] == "exit" ? 1 : w.Length > 3 && w[3] == "entry" ? 0 : 2;
                            int subject = w.Length > 5 ? (w[4] == "operator" ? 1 : 0) : 2;
                            addEvent(int.Parse(w[1], CultureInfo.InvariantCulture), isExit, w.Length > 2 ? w[2] : string.Empty, subject, w.Length > 5 ? w[5] : string.Empty);
                            return "event " + w[1];
                        }
                    case "offline":
                    case "online":
                        {
                            Door door;
                            if (!_doors.TryGetValue(w[1], out door)) return "no door " + w[1];
                            door.Online = w[0] == "online";
                            addEvent(door.Online ? 1000 : 1001, 2, w[1], 2, string.Empty);
                            return w[0] + " " + w[1];
                        }
                    case "dump":
                        return dump();
                    case "drop":
                        lock (_clients) { foreach (TcpClient c in _clients) c.Close(); _clients.Clear(); }
                        return "dropped";
                    case "sleep":
                        Thread.Sleep(int.Parse(w[1], CultureInfo.InvariantCulture));
                        return string.Empty;
                }
            }
            return "unknown command " + w[0];
        }

        string dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var d in _doors) sb.AppendFormat("door {0} {1} online={2} open={3}\n", d.Key, d.Value.Name, d.Value.Online ? 1 : 0, d.Value.Open ? 1 : 0);
            foreach (var z in _zones) sb.AppendLine("zone " + z.Value.ToString(SaveOptions.DisableFormatting));
            foreach (var g in _groups) sb.AppendLine("group " + g.Value.ToString(SaveOptions.DisableFormatting));
            foreach (var u in _users) sb.AppendFormat("user {0} {1} groups={2} key={3}\n", u.Key, u.Value.Name, string.Join(",", u.Value.Groups), u.Value.KeyExists ? 1 : 0);
            foreach (var t in _timezones) sb.AppendLine("timezone " + t.Value.ToString(SaveOptions.DisableFormatting));
            sb.AppendLine("holidays " + string.Join(",", _holidays));
            foreach (var e in _encoders) sb.AppendFormat("encoder {0} {1}\n", e.Key, e.Value);
            sb.Append("events " + _audit.Count);
            return sb.ToString();
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 6065;
            LockServer server = new LockServer(port, Console.Out);
            server.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string shown = server.Command(line);
                if (shown.Length > 0) lock (Console.Out) Console.WriteLine(shown);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
