// Stand-in for a U700 controller of the Valnotra access system (part 014). It connects from its
// own loopback address to the driver's server port and speaks part 077's link on it: the AES
// handshake and data frames of ConnThread, FSL frames, UALP APDUs of USL values (procedure
// numbers and field ids as in 014's ProtocolDataTypes/UalpCodes.cs). It keeps in memory its
// modules, access points (doors, with their state) and readers, the identifiers with their rules,
// the persons, shared rules (schedules), holidays, configuration elements, anti-passback zones,
// its clock and the event log the driver reads, and it decides card presentations by them.
// Start: ValnotraController.exe --server 127.0.0.1:PORT --key HEX [--local 127.0.0.2] [--modules 1:1,2;2:3]
//   (--modules: module 1 holds doors 1 and 2, module 2 door 3; door N has reader 2N-1 on side 0
//   and reader 2N on side 1)
// Input lines: card READER UNUM | code READER CODE (keypad) | door ACP open|close |
//   tamper MODULE 1|0 | iom MODULE STATE (1 available) | event REGCODE [FID=VALUE ...] |
//   drop | connect | dump | sleep MS
// It reconnects whenever its link ends, until 'drop'.
// Output: link up/down, each request of the driver (but empty event polls) with its answer, and
// each event put in the log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace ValnotraController
{
    public class Controller
    {
        // procedure numbers and field ids (014's ProtocolDataTypes)
        const uint IDLE = 3, SET_DATE_TIME = 10, WRITE_CONFIG = 20, WRITE_AC_ZONE = 21, SET_PKD_STATE = 30, GET_PKD_STATE = 31,
            QUERY_REGISTRATION = 50, WRITE_EMPLOYEE = 60, WRITE_IDENTIFIER = 61, DELETE_IDENTIFIER = 62, WRITE_SHARED_RULES = 63,
            DELETE_SHARED_RULES = 64, WRITE_HOLIDAY = 65, DELETE_ALL = 66, APB_ASK_FROM_SRV = 80, APB_GATE_INFO = 81, EVT_IOMSTATE = 90,
            READ_SYSTEM_PROPERTIES = 173;
        const uint F_REG_CODE = 1, F_TIMESTAMP = 2, F_MDEV = 3, F_RDR = 4, F_SIDE = 5, F_PKD = 6, F_ACP_STATE = 7, F_REASON = 8,
            F_EMPLOYEE = 9, F_RCP_MODE = 10, F_IDENTIFIER = 11, F_ENTERED_ZONE = 12, F_EXITED_ZONE = 13, F_PREV_ZONE = 14,
            F_ENTRANCE_ZONE = 15, F_EXIT_ZONE = 16, F_RECORD_INDEX = 17, F_ID_EXISTS = 18;
        const uint CFG_GLOBAL_APB_ENABLE = 3, NEVER = 16, UNKNOWN_ZONE = 65534;
        // deny reasons: unknown identifier, no rule at this door, outside the schedule, not valid now, refused by the server
        const uint R_UNKNOWN = 1, R_NO_RULE = 2, R_SCHEDULE = 3, R_VALIDITY = 4, R_APB = 5;

        public class Door { public uint Location, State; public string Name; public List<uint>[] Readers = { new List<uint>(), new List<uint>() }; }
        public class Module { public uint Location; public string Name; public List<Door> Doors = new List<Door>(); }
        public class Identifier { public uint Person, DefaultFloor; public string Pin; public uint? Begin, End; public Dictionary<uint, uint[]> Rules = new Dictionary<uint, uint[]>(); public List<uint> Floors = new List<uint>(); }

        public readonly List<Module> Modules = new List<Module>();
        public readonly Dictionary<string, Identifier> Identifiers = new Dictionary<string, Identifier>();
        public readonly Dictionary<uint, string[]> Persons = new Dictionary<uint, string[]>();
        public readonly Dictionary<uint, List<uint[]>[]> SharedRules = new Dictionary<uint, List<uint[]>[]>();
        public readonly HashSet<DateTime> Holidays = new HashSet<DateTime>();
        public readonly Dictionary<uint, long> Config = new Dictionary<uint, long>();
        public readonly Dictionary<uint, List<uint[]>> Zones = new Dictionary<uint, List<uint[]>>();
        public readonly List<UslRecord> EventLog = new List<UslRecord>();
        public Action<string> Log = Console.WriteLine;
        TimeSpan _clockShift;
        uint _recordIndex;

        readonly string _host, _localIp;
        readonly int _port;
        readonly byte[] _key;
        ConnThread _conn;
        bool _wasUp, _dropped;
        readonly Dictionary<uint, Action<UalpApdu>> _pendingCalls = new Dictionary<uint, Action<UalpApdu>>();

        public Controller(string server, string localIp, string keyHex, string modules)
        {
            var hp = server.Split(':');
            _host = hp[0];
            _port = int.Parse(hp[1]);
            _localIp = localIp;
            _key = new byte[16];
            for (int i = 0; i + 1 < keyHex.Length && i / 2 < 16; i += 2)
                _key[i / 2] = Convert.ToByte(keyHex.Substring(i, 2), 16);
            foreach (var m in modules.Split(';').Where(s => s.Length > 0))
            {
                var p = m.Split(':');
                var module = new Module { Location = uint.Parse(p[0]), Name = "Module " + p[0] };
                foreach (var a in p[1].Split(','))
                {
                    var door = new Door { Location = uint.Parse(a), Name = "Door " + a };
                    door.Readers[0].Add(2 * door.Location - 1);
                    door.Readers[1].Add(2 * door.Location);
                    module.Doors.Add(door);
                }
                Modules.Add(module);
            }
        }

        public bool IsUp { get { return _conn != null && _conn.IsAuthorized; } }

        IEnumerable<Door> doors { get { return Modules.SelectMany(m => m.Doors); } }

        Door door(uint location) { return doors.FirstOrDefault(d => d.Location == location); }

        Door doorOfReader(uint reader, out uint side)
        {
            foreach (var d in doors)
                for (side = 0; side < 2; side++)
                    if (d.Readers[side].Contains(reader)) return d;
            side = 0;
            return null;
        }

        uint now { get { return (uint)((DateTime.UtcNow + _clockShift) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds; } }

        // ---- link ----

        /// <summary>Connects (retrying until the server listens) from the local address.</summary>
        public void Connect()
        {
            _dropped = false;
            new Thread(() =>
            {
                while (!_dropped)
                {
                    var client = new TcpClient(new IPEndPoint(IPAddress.Parse(_localIp), 0));
                    try
                    {
                        client.Connect(_host, _port);
                    }
                    catch (SocketException)
                    {
                        client.Close();
                        Thread.Sleep(500);
                        continue;
                    }
                    var conn = new ConnThread(_key) { Client = client };
                    conn.OnConnected = ct => { _wasUp = true; Log("link up " + ct.LocalEndpoint + " -> " + ct.RemoteEndpoint); };
                    conn.OnDisconnected = onDisconnected;
                    conn.OnRxApdu = onApdu;
                    conn.OnLog = (ct, text) => { if (text.StartsWith("B")) Log("link: " + text); };
                    _conn = conn;
                    conn.Start(null);
                    return;
                }
            }) { IsBackground = true }.Start();
        }

        void onDisconnected(ConnThread ct)
        {
            Log(ct.IsAuthorized || _wasUp ? "link down" : "link refused");
            // a link replaced by a newer one (drop, then connect) is done with
            if (ct != _conn) return;
            _wasUp = false;
            // as a controller does, it tries again (a refused link after 2 s) until dropped
            if (!_dropped)
                new Thread(() => { Thread.Sleep(2000); if (!_dropped && ct == _conn) Connect(); }) { IsBackground = true }.Start();
        }

        public void Drop()
        {
            _dropped = true;
            var c = _conn;
            if (c != null)
                new Thread(() => { try { c.Client.Close(); } catch (Exception) { } c.Stop(); }) { IsBackground = true }.Start();
        }

        static string text(UslData d)
        {
            return Regex.Replace(d.stringify(0), @"\s*\r\n\s*", " ");
        }

        static uint u(UslRecord r, uint fid, uint def = 0)
        {
            var f = r.GetFieldByFid(fid) as UslUint;
            return f != null ? f.Value : def;
        }

        static string s(UslRecord r, uint fid)
        {
            var f = r.GetFieldByFid(fid) as UslString;
            return f != null ? f.Value : null;
        }

        static UslArray uints(IEnumerable<uint> values)
        {
            var a = new UslArray(UslTypeinfo.UINT);
            foreach (var v in values) a.Add(new UslUint(v));
            return a;
        }

        void send(UalpApdu apdu)
        {
            var c = _conn;
            if (c != null) c.SendApdu(apdu);
        }

        void onApdu(ConnThread ct, UalpApdu apdu)
        {
            if (apdu.trt == UalpApdu.TRT_RET || apdu.trt == UalpApdu.TRT_THROW)
            {
                Action<UalpApdu> done;
                lock (_pendingCalls)
                    if (_pendingCalls.TryGetValue(apdu.mid, out done)) _pendingCalls.Remove(apdu.mid);
                if (done != null) done(apdu);
                return;
            }
            if (apdu.trt != UalpApdu.TRT_CALL) return;
            var answer = new UalpApdu { trt = UalpApdu.TRT_RET, pno = apdu.pno, mid = apdu.mid };
            string error = null;
            lock (this)
            {
                try
                {
                    error = handle(apdu.pno, apdu.param, answer.param);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            }
            if (error != null)
            {
                answer.trt = UalpApdu.TRT_THROW;
                answer.param = new UslRecord();
                answer.param.AddString(1, error);
            }
            bool quiet = apdu.pno == IDLE || apdu.pno == GET_PKD_STATE ||
                apdu.pno == QUERY_REGISTRATION && ((UslArray)answer.param.GetFieldByFid(1) ?? new UslArray(1)).Count == 0 && error == null;
            if (!quiet)
                Log(string.Format("<- {0} {1} -> {2} {3}", name(apdu.pno), text(apdu.param), error == null ? "ret" : "throw", text(answer.param)));
            send(answer);
        }

        static string name(uint pno)
        {
            switch (pno)
            {
                case SET_DATE_TIME: return "SET_DATE_TIME";
                case WRITE_CONFIG: return "WRITE_CONFIG_ELEMENTS";
                case WRITE_AC_ZONE: return "WRITE_AC_ZONE";
                case SET_PKD_STATE: return "SET_PKD_STATE";
                case GET_PKD_STATE: return "GET_PKD_STATE";
                case QUERY_REGISTRATION: return "QUERY_REGISTRATION";
                case WRITE_EMPLOYEE: return "WRITE_EMPLOYEE_INFORMATIONS";
                case WRITE_IDENTIFIER: return "WRITE_IDENTIFIER_RULES";
                case DELETE_IDENTIFIER: return "DELETE_IDENTIFIER_RULES";
                case WRITE_SHARED_RULES: return "WRITE_SHARED_RULES";
                case DELETE_SHARED_RULES: return "DELETE_SHARED_RULES";
                case WRITE_HOLIDAY: return "WRITE_HOLIDAY";
                case DELETE_ALL: return "DELETE_ALL";
                case READ_SYSTEM_PROPERTIES: return "READ_SYSTEM_PROPERTIES";
                default: return "pno " + pno;
            }
        }

        static string identifierKey(UslRecord id)
        {
            return id == null ? null : u(id, 1) + ":" + s(id, 2);
        }

        static List<uint[]> points(UslArray a)
        {
            var r = new List<uint[]>();
            for (int i = 0; a != null && i < a.Count; i++)
                r.Add(new[] { u((UslRecord)a[i], 1), u((UslRecord)a[i], 2) });
            return r.OrderBy(p => p[0]).ToList();
        }

        /// <summary>Carries out one call of the driver; an error text makes it a throw.</summary>
        string handle(uint pno, UslRecord p, UslRecord ret)
        {
            switch (pno)
            {
                case IDLE:
                    return null;
                case SET_DATE_TIME:
                    _clockShift = TimeSpan.FromSeconds((double)u(p, 1) - now) + _clockShift;
                    return null;
                case WRITE_CONFIG:
                    {
                        var v = p.GetFieldByFid(2);
                        Config[u(p, 1)] = v is UslInt ? ((UslInt)v).Value : (long)((UslUint)v).Value;
                        return null;
                    }
                case WRITE_AC_ZONE:
                    {
                        var sides = new List<uint[]>();
                        var a = (UslArray)p.GetFieldByFid(3);
                        for (int i = 0; i < a.Count; i++)
                        {
                            var apsi = (UslRecord)a[i];
                            if (door(u(apsi, 1)) == null) return "unknown access point " + u(apsi, 1);
                            sides.Add(new[] { u(apsi, 1), u(apsi, 2) });
                        }
                        Zones[u(p, 1)] = sides;
                        return null;
                    }
                case SET_PKD_STATE:
                    {
                        var d = door(u(p, 1));
                        if (d == null) return "unknown access point " + u(p, 1);
                        uint state = u(p, 2);
                        if (state > 3) return "invalid state " + state;
                        if (state != 3) d.State = state;
                        var e = record(68);
                        e.AddUint(F_PKD, d.Location);
                        e.AddUint(F_ACP_STATE, d.State);
                        addEvent(e, state == 3 ? "unlock once" : null);
                        return null;
                    }
                case GET_PKD_STATE:
                    {
                        var d = door(u(p, 1));
                        if (d == null) return "unknown access point " + u(p, 1);
                        ret.AddUint(1, d.Location);
                        ret.AddUint(2, d.State);
                        return null;
                    }
                case QUERY_REGISTRATION:
                    {
                        int handled = (int)Math.Min(u(p, 2), (uint)EventLog.Count);
                        EventLog.RemoveRange(0, handled);
                        var a = new UslArray(UslTypeinfo.RECORD);
                        foreach (var e in EventLog.Take((int)u(p, 1))) a.Add(e);
                        ret.Add(1, a);
                        return null;
                    }
                case WRITE_EMPLOYEE:
                    Persons[u(p, 1)] = new[] { s(p, 3), s(p, 4), u(p, 2).ToString() };
                    return null;
                case WRITE_IDENTIFIER:
                    {
                        var id = new Identifier { Person = u(p, 2), Pin = s(p, 4), DefaultFloor = u(p, 6) };
                        var rules = (UslArray)p.GetFieldByFid(3);
                        for (int i = 0; rules != null && i < rules.Count; i++)
                        {
                            var link = (UslRecord)rules[i];
                            id.Rules[u(link, 1)] = new[] { u(link, 2), u(link, 3) };
                        }
                        var floors = (UslArray)p.GetFieldByFid(5);
                        for (int i = 0; floors != null && i < floors.Count; i++) id.Floors.Add(((UslUint)floors[i]).Value);
                        if (p.GetFieldByFid(7) != null) id.Begin = u(p, 7);
                        if (p.GetFieldByFid(8) != null) id.End = u(p, 8);
                        var key = identifierKey(p.GetFieldByFid(1) as UslRecord);
                        if (key == null) return "identifier missing";
                        Identifiers[key] = id;
                        return null;
                    }
                case DELETE_IDENTIFIER:
                    Identifiers.Remove(identifierKey(p.GetFieldByFid(1) as UslRecord) ?? "");
                    return null;
                case WRITE_SHARED_RULES:
                    SharedRules[u(p, 1)] = new[] { points(p.GetFieldByFid(3) as UslArray), points(p.GetFieldByFid(4) as UslArray) };
                    return null;
                case DELETE_SHARED_RULES:
                    SharedRules.Remove(u(p, 1));
                    return null;
                case WRITE_HOLIDAY:
                    {
                        uint y = u(p, 1), m = u(p, 2), dd = u(p, 3);
                        if (y < 1 || y > 9999 || m < 1 || m > 12 || dd < 1 || dd > DateTime.DaysInMonth((int)y, (int)m))
                            return string.Format("invalid date {0}-{1}-{2}", y, m, dd);
                        Holidays.Add(new DateTime((int)y, (int)m, (int)dd));
                        return null;
                    }
                case DELETE_ALL:
                    switch (u(p, 1))
                    {
                        case 1: Identifiers.Clear(); SharedRules.Clear(); return null;
                        case 2: Holidays.Clear(); return null;
                        default: return "unknown structure " + u(p, 1);
                    }
                case READ_SYSTEM_PROPERTIES:
                    return readProperty(u(p, 1), u(p, 2), u(p, 3), ret);
                default:
                    return "unknown procedure " + pno;
            }
        }

        string readProperty(uint resourceClass, uint p1, uint p2, UslRecord ret)
        {
            uint side;
            switch (resourceClass)
            {
                case 0:
                    ret.Add(1, uints(Modules.Select(m => m.Location)));
                    return null;
                case 1:
                case 2:
                    {
                        var m = Modules.FirstOrDefault(x => x.Location == p1);
                        if (m == null) return "unknown module " + p1;
                        if (resourceClass == 1) ret.AddString(1, m.Name);
                        else ret.Add(1, uints(m.Doors.Select(d => d.Location)));
                        return null;
                    }
                case 3:
                    ret.AddUint(F_ID_EXISTS, door(p1) != null ? 1u : 0u);
                    return null;
                case 4:
                case 5:
                    {
                        var d = door(p1);
                        if (d == null) return "unknown access point " + p1;
                        if (resourceClass == 4) ret.AddString(1, d.Name);
                        else if (p2 < 2) ret.Add(1, uints(d.Readers[p2]));
                        else return "invalid side " + p2;
                        return null;
                    }
                case 6:
                    ret.AddUint(F_ID_EXISTS, doorOfReader(p1, out side) != null ? 1u : 0u);
                    return null;
                default:
                    return "unknown resource class " + resourceClass;
            }
        }

        // ---- events ----

        UslRecord record(uint regCode)
        {
            var r = new UslRecord();
            r.AddUint(F_REG_CODE, regCode);
            r.AddUint(F_TIMESTAMP, now);
            return r;
        }

        void addEvent(UslRecord e, string note = null)
        {
            lock (this) EventLog.Add(e);
            Log("event " + text(e) + (note != null ? " (" + note + ")" : ""));
        }

        uint zoneOf(uint acp, uint side)
        {
            foreach (var z in Zones)
                if (z.Value.Any(a => a[0] == acp && a[1] == side)) return z.Key;
            return UNKNOWN_ZONE;
        }

        /// <summary>The value of a shared rule now: its holiday schedule on holidays, else the weekly one.</summary>
        uint ruleValue(uint rule)
        {
            List<uint[]>[] r;
            if (!SharedRules.TryGetValue(rule, out r)) return NEVER;
            var t = DateTime.UtcNow + _clockShift;
            t = t.ToLocalTime();
            var sched = Holidays.Contains(t.Date) ? r[1] : r[0];
            uint minute = (uint)((int)t.DayOfWeek * 1440 + t.Hour * 60 + t.Minute);
            var point = sched.LastOrDefault(x => x[0] <= minute) ?? sched.LastOrDefault();
            return point != null ? point[1] : NEVER;
        }

        /// <summary>An identifier shown at a reader: decided by its rules (and the server's anti-passback when enabled).</summary>
        public void Present(uint reader, uint qualif, string content)
        {
            lock (this)
            {
                uint side;
                var d = doorOfReader(reader, out side);
                if (d == null) { Log("no reader " + reader); return; }
                var idRecord = new UslRecord();
                idRecord.AddUint(1, qualif);
                idRecord.AddString(2, content);
                Identifier id;
                Identifiers.TryGetValue(qualif + ":" + content, out id);
                uint reason = 0, mode = 0;
                uint[] rules;
                if (id == null) reason = R_UNKNOWN;
                else if (!id.Rules.TryGetValue(d.Location, out rules)) reason = R_NO_RULE;
                else if (id.Begin.HasValue && now < id.Begin || id.End.HasValue && now > id.End) reason = R_VALIDITY;
                else
                {
                    mode = ruleValue(rules[side]);
                    if (mode != 1 && mode != 2) reason = R_SCHEDULE;
                }
                uint from = zoneOf(d.Location, side), to = zoneOf(d.Location, 1 - side);
                Action<uint> finish = r =>
                {
                    var e = record(r == 0 ? 30u : 20u);
                    e.AddUint(F_PKD, d.Location);
                    e.AddUint(F_RDR, reader);
                    e.Add(F_IDENTIFIER, idRecord);
                    if (id != null) e.AddUint(F_EMPLOYEE, id.Person);
                    if (r != 0) e.AddUint(F_REASON, r);
                    if (mode != 0) e.AddUint(F_RCP_MODE, mode);
                    addEvent(e);
                    if (r != 0) return;
                    var entry = record(40);
                    entry.AddUint(F_PKD, d.Location);
                    entry.AddUint(F_RDR, reader);
                    entry.AddUint(F_EMPLOYEE, id.Person);
                    // as the driver reads them: the zone passed from, and the zone the person is in now
                    entry.AddUint(F_ENTERED_ZONE, from);
                    entry.AddUint(F_EXITED_ZONE, to);
                    addEvent(entry);
                };
                long apb;
                if (reason != 0 || !Config.TryGetValue(CFG_GLOBAL_APB_ENABLE, out apb) || apb == 0)
                {
                    finish(reason);
                    return;
                }
                // global anti-passback: the server decides (LOCAL leaves it to these rules)
                var ask = new UalpApdu { trt = UalpApdu.TRT_CALL, pno = APB_ASK_FROM_SRV, timeout = 5000 };
                ask.param.AddUint(1, id.Person);
                ask.param.AddUint(F_RDR, reader);
                ask.param.AddUint(F_SIDE, side);
                ask.param.AddUint(F_PKD, d.Location);
                ask.param.AddUint(F_PREV_ZONE, from);
                ask.param.AddUint(F_ENTRANCE_ZONE, to);
                ask.param.AddUint(F_EXIT_ZONE, from);
                var conn = _conn;
                if (conn == null || !IsUp) { finish(0); return; }
                ask.mid = conn.GenApduMid();
                lock (_pendingCalls)
                    _pendingCalls[ask.mid] = answer =>
                    {
                        uint result = answer.trt == UalpApdu.TRT_RET ? u(answer.param, 1) : 3;
                        Log("anti-passback answer " + new[] { "?", "ACK", "NACK", "LOCAL", "CANCEL" }[Math.Min(result, 4)]);
                        lock (this)
                        {
                            finish(result == 1 || result == 3 ? 0 : R_APB);
                            if (result != 1) return;
                            // what became of the pass the server allowed: {1: 1 passed, 2: person, 17: zone now}
                            var gate = new UalpApdu { trt = UalpApdu.TRT_NOTIFY, pno = APB_GATE_INFO, mid = conn.GenApduMid() };
                            gate.param.AddUint(1, 1);
                            gate.param.AddUint(2, id.Person);
                            gate.param.AddUint(F_RECORD_INDEX, to);
                            send(gate);
                        }
                    };
                Log("anti-passback asks the server: person " + id.Person + " reader " + reader);
                send(ask);
            }
        }

        /// <summary>One input line (see the top of this file).</summary>
        public void Command(string line)
        {
            var f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length == 0 || f[0].StartsWith("#")) return;
            try
            {
                switch (f[0])
                {
                    case "card": Present(uint.Parse(f[1]), 1, f[2]); break;
                    case "code": Present(uint.Parse(f[1]), 2, f[2]); break;
                    case "door":
                        {
                            var d = door(uint.Parse(f[1]));
                            if (d == null) { Log("no door " + f[1]); break; }
                            var e = record(f[2] == "open" ? 42u : 43u);
                            e.AddUint(F_PKD, d.Location);
                            addEvent(e);
                            break;
                        }
                    case "tamper":
                        {
                            var e = record(f[2] == "1" ? 53u : 54u);
                            e.AddUint(F_MDEV, uint.Parse(f[1]));
                            addEvent(e);
                            break;
                        }
                    case "iom":
                        {
                            var n = new UalpApdu { trt = UalpApdu.TRT_NOTIFY, pno = EVT_IOMSTATE, mid = _conn != null ? _conn.GenApduMid() : 0 };
                            var a = new UslArray(UslTypeinfo.RECORD);
                            var st = new UslRecord();
                            st.AddUint(1, uint.Parse(f[1]));
                            st.AddUint(2, uint.Parse(f[2]));
                            a.Add(st);
                            n.param.Add(1, a);
                            send(n);
                            Log("iom state sent " + text(n.param));
                            break;
                        }
                    case "event":
                        {
                            var e = record(uint.Parse(f[1]));
                            foreach (var kv in f.Skip(2).Select(x => x.Split('=')))
                                e.AddUint(uint.Parse(kv[0]), uint.Parse(kv[1]));
                            addEvent(e);
                            break;
                        }
                    case "drop": Drop(); break;
                    case "connect": Connect(); break;
                    case "sleep": Thread.Sleep(int.Parse(f[1])); break;
                    case "dump":
                        lock (this)
                        {
                            foreach (var d in doors) Log(string.Format("door {0} state {1}", d.Location, d.State));
                            foreach (var kv in Identifiers) Log(string.Format("identifier {0} person {1} rules {2}", kv.Key, kv.Value.Person,
                                string.Join(" ", kv.Value.Rules.Select(r => r.Key + ":" + r.Value[0] + "/" + r.Value[1]))));
                            foreach (var kv in Persons) Log(string.Format("person {0} {1}", kv.Key, string.Join(" ", kv.Value)));
                            Log("shared rules " + string.Join(" ", SharedRules.Keys.OrderBy(k => k)));
                            Log("holidays " + string.Join(" ", Holidays.OrderBy(h => h).Select(h => h.ToString("yyyy-MM-dd"))));
                            Log("config " + string.Join(" ", Config.OrderBy(k => k.Key).Select(k => k.Key + "=" + k.Value)));
                            Log("zones " + string.Join(" ", Zones.Select(z => z.Key + ":" + string.Join(",", z.Value.Select(a => a[0] + "/" + a[1])))));
                            Log("clock " + (DateTime.Now + _clockShift).ToString("yyyy-MM-dd HH:mm:ss"));
                        }
                        break;
                    default: Log("unknown command " + f[0]); break;
                }
            }
            catch (Exception e)
            {
                Log("bad line: " + e.Message);
            }
        }

        static void Main(string[] args)
        {
            Func<string, string, string> opt = (n, def) => { int i = Array.IndexOf(args, n); return i >= 0 && i + 1 < args.Length ? args[i + 1] : def; };
            var c = new Controller(opt("--server", "127.0.0.1:5014"), opt("--local", "127.0.0.1"), opt("--key", "00"), opt("--modules", "1:1,2"));
            c.Log = t => { lock (c.Log) Console.WriteLine(t); };
            c.Log("U700 stand-in " + opt("--local", "127.0.0.1") + " -> " + opt("--server", "127.0.0.1:5014"));
            c.Connect();
            string input;
            while ((input = Console.ReadLine()) != null)
            {
                c.Log("# " + input);
                c.Command(input);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
