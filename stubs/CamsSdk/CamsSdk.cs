// Stand-in for the fibre-optic perimeter system's client SDK (namespace Rennovio.Cams.Sdk), which
// can't be had: only the members part 037 calls. Cams3SdkBase connects by itself (as the real SDK
// does from its own settings) to a simulated CAMS server on 127.0.0.1:Cams3SdkBase.Port (the
// CamsSimulator.Server below, `mono Rennovio.Cams.Sdk.exe [port]`, default 5289), reconnecting each
// second, and calls its virtual callbacks in order on one thread of its own. Lines, tab-separated:
//   SDK -> server  CONTROLLERS | SENSORS | ZONES (answered by lines up to END) |
//                  ACKALARM id | ACKEVENT id | ISOLATE zoneId 0|1
//   server -> SDK  HELLO name | CTRL id name host ip port locator connected description |
//                  SENSOR id controllerId number name | ZONE id isolated name description sections
//                  (sensorId:cableStart:cableEnd:perimeterStart:perimeterEnd;...) | END |
//                  CTRLSTATUS id name description connected | ZONEALARM id ticks type ack zone sensor distance |
//                  SENSORALARM id ticks type ack ctrl sensors(a,b) distance | SYSTEMALARM id ticks type ack ctrl |
//                  ALARMACK id | ALARMCLEAR id | ZONEEVENT id ticks ack zone sensor distance class confidence |
//                  EVENTUPDATE id ticks sensor distance | EVENTACK id | EVENTDEACT id | EVENTCLEAR id |
//                  ISOLATED zoneId name 0|1 | EDITMODE 0|1 | LICENCE text | TRIAL 0|1 ticks 0|1 ticks
// ("-" for no distance). The simulator's input lines:
//   controller <id> <ip> <port> <name>      sensor <id> <controllerId> <number> <name>
//   zone <id> <sensorId>:<cableStart>-<cableEnd>[,...] <name>      status <ctrlId> online|offline
//   zone-alarm <zoneId> <AlarmType> <distance>   sensor-alarm <sensorId> <AlarmType> [distance]
//   system-alarm <ctrlId> <AlarmType>    zone-event <zoneId> <distance> <classification>
//   update <eventId> <distance>          deactivate <eventId>      clear <id>
//   licence <text>    trial <serverHours|full> <sdkHours|full>     edit      drop (closes the
//   connections, as a restart of the server would)      sleep <ms>
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Rennovio.Cams.Core;

namespace Rennovio.Cams.Sdk
{
    public class SdkCtrlData
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public string HostName { get; internal set; }
        public string IpAddress { get; internal set; }
        public int Port { get; internal set; }
        public bool Locator { get; internal set; }
        public bool Connected { get; internal set; }
        public string Description { get; internal set; }
    }

    public class SdkCtrlStatus
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public bool Connected { get; internal set; }
    }

    public class SdkSensorData
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public int ControllerId { get; internal set; }
        public int Number { get; internal set; }
    }

    public class SdkZoneData
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public bool Isolated { get; internal set; }
        public string Description { get; internal set; }
        public List<SensorSection> SensorSections { get; internal set; }
    }

    public class SdkLocationInfo
    {
        /// <summary>Metres along the sensor cable.</summary>
        public int CableDistance { get; internal set; }
    }

    public abstract class Cams3SdkBase
    {
        public static int Port = 5289;
        readonly BlockingCollection<string[]> _replies = new BlockingCollection<string[]>();
        readonly BlockingCollection<string[]> _callbacks = new BlockingCollection<string[]>();
        volatile TcpClient _client;
        volatile bool _stopped;
        StreamWriter _writer;
        string _server = "";

        public bool Connected { get; private set; }

        protected Cams3SdkBase()
        {
            new Thread(connect) { IsBackground = true }.Start();
            new Thread(dispatch) { IsBackground = true }.Start();
        }

        public void Disconnect()
        {
            _stopped = true;
            var client = _client;
            if (client != null) client.Close();
        }

        void connect()
        {
            while (!_stopped)
            {
                try
                {
                    using (var client = new TcpClient("127.0.0.1", Port))
                    {
                        _client = client;
                        var stream = client.GetStream();
                        lock (_replies) _writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
                        var reader = new StreamReader(stream);
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            var f = line.Split('\t');
                            if (f[0] == "CTRL" || f[0] == "SENSOR" || f[0] == "ZONE" || f[0] == "END") _replies.Add(f);
                            else _callbacks.Add(f);
                        }
                    }
                }
                catch (Exception) { }
                if (Connected && !_stopped) _callbacks.Add(new[] { "BYE" });
                Thread.Sleep(1000);
            }
        }

        void send(string line)
        {
            lock (_replies)
                try { if (_writer != null) _writer.WriteLine(line); }
                catch (Exception) { }
        }

        List<string[]> ask(string request)
        {
            lock (_replies)
            {
                string[] f;
                while (_replies.TryTake(out f)) { }
                send(request);
                var lines = new List<string[]>();
                while (_replies.TryTake(out f, 5000) && f[0] != "END") lines.Add(f);
                return lines;
            }
        }

        public List<SdkCtrlData> GetControllers()
        {
            return ask("CONTROLLERS").Select(f => new SdkCtrlData
            {
                Id = int.Parse(f[1]), Name = f[2], HostName = f[3], IpAddress = f[4], Port = int.Parse(f[5]),
                Locator = f[6] == "1", Connected = f[7] == "1", Description = f[8]
            }).ToList();
        }

        public List<SdkSensorData> GetSensors()
        {
            return ask("SENSORS").Select(f => new SdkSensorData { Id = int.Parse(f[1]), ControllerId = int.Parse(f[2]), Number = int.Parse(f[3]), Name = f[4] }).ToList();
        }

        public List<SdkZoneData> GetZones()
        {
            return ask("ZONES").Select(f => new SdkZoneData
            {
                Id = int.Parse(f[1]), Isolated = f[2] == "1", Name = f[3], Description = f[4],
                SensorSections = f[5].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select((s, i) =>
                {
                    var v = s.Split(':').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    return new SensorSection(i, (int)v[0], v[1], v[2], v[3], v[4], -1, -1, new List<Coordinate>());
                }).ToList()
            }).ToList();
        }

        public void AcknowledgeAlarm(long alarmId) { send("ACKALARM\t" + alarmId); }
        public void AcknowledgeEvent(long eventId) { send("ACKEVENT\t" + eventId); }
        public void IsolateZone(int zoneId, bool isolate) { send("ISOLATE\t" + zoneId + "\t" + (isolate ? 1 : 0)); }

        public virtual void ConnectionStatusEx(bool connected, string server) { }
        public virtual void ControllerStatus(SdkCtrlStatus ctrlStatus) { }
        public virtual void LicenceError(string errorMessage) { }
        public virtual void TrialLicenceReminder(bool serverTrial, DateTime serverTrialExpiryDate, bool clientTrial, DateTime sdkTrialExpiryDate) { }
        public virtual void ZoneAlarm(long alarmId, DateTime alarmTimeUtc, AlarmType alarmType, bool acknowledged, SdkCtrlData ctrl, SdkSensorData sensor, SdkZoneData zone, SdkLocationInfo location) { }
        public virtual void SensorAlarmEx(long alarmId, DateTime alarmTimeUtc, AlarmType alarmType, bool acknowledged, SdkCtrlData ctrl, List<SdkSensorData> sensors, bool isValidLocation, SdkLocationInfo location, bool isOTDR) { }
        public virtual void SystemAlarm(long alarmId, DateTime alarmTimeUtc, AlarmType alarmType, bool acknowledged, SdkCtrlData ctrlData) { }
        public virtual void AlarmAcknowledged(long alarmId) { }
        public virtual void AlarmCleared(long alarmId) { }
        public virtual void ZoneEventEx(long eventId, DateTime eventTimeUtc, bool acknowledged, bool active, bool dynamic, SdkCtrlData ctrl, SdkSensorData sensor, SdkZoneData zone, SdkLocationInfo location, string classification, int classConfidenceIndex) { }
        public virtual void ZoneEventUpdate(long eventId, DateTime lastUpdateUtc, SdkCtrlData ctrl, SdkSensorData sensor, SdkLocationInfo location) { }
        public virtual void ZoneEventAcknowledged(long eventId) { }
        public virtual void ZoneEventDeactivated(long eventId) { }
        public virtual void ZoneEventCleared(long eventId) { }
        public virtual void ZoneIsolated(int zoneId, string zoneName, bool isolated) { }
        public virtual void EditModeChanged(bool editing) { }

        static SdkLocationInfo location(string distance) { return distance == "-" ? null : new SdkLocationInfo { CableDistance = int.Parse(distance) }; }

        /// <summary>The callbacks, one after another; the objects they name are read from the server.</summary>
        void dispatch()
        {
            foreach (var f in _callbacks.GetConsumingEnumerable())
            {
                try
                {
                    Func<string, DateTime> time = t => new DateTime(long.Parse(t), DateTimeKind.Utc);
                    Func<string, AlarmType> type = t => (AlarmType)Enum.Parse(typeof(AlarmType), t);
                    Func<string, SdkCtrlData> ctrl = id => GetControllers().Find(c => c.Id == int.Parse(id));
                    Func<string, SdkSensorData> sensor = id => GetSensors().Find(s => s.Id == int.Parse(id));
                    switch (f[0])
                    {
                        case "HELLO": Connected = true; _server = f[1]; ConnectionStatusEx(true, f[1]); break;
                        case "BYE": Connected = false; ConnectionStatusEx(false, _server); break;
                        case "CTRLSTATUS": ControllerStatus(new SdkCtrlStatus { Id = int.Parse(f[1]), Name = f[2], Description = f[3], Connected = f[4] == "1" }); break;
                        case "LICENCE": LicenceError(f[1]); break;
                        case "TRIAL": TrialLicenceReminder(f[1] == "1", time(f[2]), f[3] == "1", time(f[4])); break;
                        case "ZONEALARM":
                            var s = sensor(f[6]);
                            ZoneAlarm(long.Parse(f[1]), time(f[2]), type(f[3]), f[4] == "1", s == null ? null : ctrl(s.ControllerId.ToString()), s,
                                GetZones().Find(z => z.Id == int.Parse(f[5])), location(f[7]));
                            break;
                        case "SENSORALARM":
                            var ids = f[6].Split(',').Select(int.Parse).ToList();
                            SensorAlarmEx(long.Parse(f[1]), time(f[2]), type(f[3]), f[4] == "1", ctrl(f[5]), GetSensors().FindAll(x => ids.Contains(x.Id)),
                                f[7] != "-", location(f[7]), false);
                            break;
                        case "SYSTEMALARM": SystemAlarm(long.Parse(f[1]), time(f[2]), type(f[3]), f[4] == "1", ctrl(f[5])); break;
                        case "ALARMACK": AlarmAcknowledged(long.Parse(f[1])); break;
                        case "ALARMCLEAR": AlarmCleared(long.Parse(f[1])); break;
                        case "ZONEEVENT":
                            var es = sensor(f[5]);
                            ZoneEventEx(long.Parse(f[1]), time(f[2]), f[3] == "1", true, false, es == null ? null : ctrl(es.ControllerId.ToString()), es,
                                GetZones().Find(z => z.Id == int.Parse(f[4])), location(f[6]), f[7], int.Parse(f[8]));
                            break;
                        case "EVENTUPDATE":
                            var us = sensor(f[3]);
                            ZoneEventUpdate(long.Parse(f[1]), time(f[2]), us == null ? null : ctrl(us.ControllerId.ToString()), us, location(f[4]));
                            break;
                        case "EVENTACK": ZoneEventAcknowledged(long.Parse(f[1])); break;
                        case "EVENTDEACT": ZoneEventDeactivated(long.Parse(f[1])); break;
                        case "EVENTCLEAR": ZoneEventCleared(long.Parse(f[1])); break;
                        case "ISOLATED": ZoneIsolated(int.Parse(f[1]), f[2], f[3] == "1"); break;
                        case "EDITMODE": EditModeChanged(f[1] == "1"); break;
                    }
                }
                catch (Exception) { }
            }
        }
    }
}

namespace CamsSimulator
{
    /// <summary>The simulated CAMS server: controllers, sensors, zones, and the alarms and events on them.</summary>
    public class Server
    {
        readonly List<string[]> _controllers = new List<string[]>(), _sensors = new List<string[]>();
        readonly List<Tuple<string[], List<double[]>>> _zones = new List<Tuple<string[], List<double[]>>>();
        readonly Dictionary<long, bool> _raised = new Dictionary<long, bool>();   // id -> is a zone event
        readonly List<StreamWriter> _clients = new List<StreamWriter>();
        long _next;
        public string Name = "CAMS-SIM";
        public Action<string> Log = Console.WriteLine;

        void push(params object[] fields)
        {
            var line = string.Join("\t", fields);
            lock (_clients)
                foreach (var c in _clients.ToArray())
                    try { c.WriteLine(line); } catch (Exception) { _clients.Remove(c); }
        }

        static string ticks() { return DateTime.UtcNow.Ticks.ToString(); }

        string[] zone(string id) { return _zones.First(z => z.Item1[0] == id).Item1; }

        string sensorOf(string zoneId) { return ((int)_zones.First(z => z.Item1[0] == zoneId).Item2[0][0]).ToString(); }

        /// <summary>An input line (see the top of the file).</summary>
        public void Operate(string line)
        {
            var f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length == 0) return;
            Func<int, string> rest = i => string.Join(" ", f.Skip(i));
            lock (this)
            {
                switch (f[0])
                {
                    case "controller": _controllers.Add(new[] { f[1], rest(4), f[2], f[3], "1" }); break;
                    case "sensor": _sensors.Add(new[] { f[1], f[2], f[3], rest(4) }); break;
                    case "zone":
                        _zones.Add(Tuple.Create(new[] { f[1], "0", rest(3) }, f[2].Split(',').Select(s =>
                        {
                            var p = s.Split(':', '-').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                            return new[] { p[0], p[1], p[2], p[1], p[2] };
                        }).ToList()));
                        break;
                    case "status":
                        var c = _controllers.First(x => x[0] == f[1]);
                        c[4] = f[2] == "online" ? "1" : "0";
                        push("CTRLSTATUS", c[0], c[1], "", c[4]);
                        break;
                    case "zone-alarm": _raised[++_next] = false; push("ZONEALARM", _next, ticks(), f[2], 0, f[1], sensorOf(f[1]), f[3]); break;
                    case "sensor-alarm":
                        var ctrl = _sensors.First(s => s[0] == f[1])[1];
                        _raised[++_next] = false; push("SENSORALARM", _next, ticks(), f[2], 0, ctrl, f[1], f.Length > 3 ? f[3] : "-");
                        break;
                    case "system-alarm": _raised[++_next] = false; push("SYSTEMALARM", _next, ticks(), f[2], 0, f[1]); break;
                    case "zone-event": _raised[++_next] = true; push("ZONEEVENT", _next, ticks(), 0, f[1], sensorOf(f[1]), f[2], rest(3), 90); break;
                    case "update": push("EVENTUPDATE", f[1], ticks(), "0", f[2]); break;
                    case "deactivate": push("EVENTDEACT", f[1]); break;
                    case "clear":
                        bool isEvent;
                        if (_raised.TryGetValue(long.Parse(f[1]), out isEvent)) push(isEvent ? "EVENTCLEAR" : "ALARMCLEAR", f[1]);
                        _raised.Remove(long.Parse(f[1]));
                        break;
                    case "licence": push("LICENCE", rest(1)); break;
                    case "trial":
                        Func<string, string> until = h => h == "full" ? DateTime.MaxValue.Ticks.ToString() : DateTime.UtcNow.AddHours(int.Parse(h)).Ticks.ToString();
                        push("TRIAL", f[1] == "full" ? 0 : 1, until(f[1]), f[2] == "full" ? 0 : 1, until(f[2]));
                        break;
                    case "edit": push("EDITMODE", 1); push("EDITMODE", 0); break;
                    case "drop":
                        lock (_clients) { _clients.ForEach(c => c.Close()); _clients.Clear(); }
                        break;
                    default: return;
                }
            }
            Log("server: " + line);
        }

        void answer(StreamWriter w, string[] f)
        {
            lock (this)
            {
                switch (f[0])
                {
                    case "CONTROLLERS":
                        foreach (var c in _controllers) w.WriteLine(string.Join("\t", "CTRL", c[0], c[1], c[1], c[2], c[3], 0, c[4], ""));
                        break;
                    case "SENSORS":
                        foreach (var s in _sensors) w.WriteLine(string.Join("\t", "SENSOR", s[0], s[1], s[2], s[3]));
                        break;
                    case "ZONES":
                        foreach (var z in _zones)
                            w.WriteLine(string.Join("\t", "ZONE", z.Item1[0], z.Item1[1], z.Item1[2], "", string.Join(";", z.Item2.Select(p => string.Join(":", p.Select(x => x.ToString(CultureInfo.InvariantCulture)))))));
                        break;
                    case "ACKALARM": case "ACKEVENT":
                        if (_raised.ContainsKey(long.Parse(f[1]))) push(f[0] == "ACKALARM" ? "ALARMACK" : "EVENTACK", f[1]);
                        return;
                    case "ISOLATE":
                        var zone = this.zone(f[1]);
                        zone[1] = f[2];
                        push("ISOLATED", zone[0], zone[2], zone[1]);
                        return;
                    default: return;
                }
                w.WriteLine("END");
            }
        }

        public void Serve(TcpListener listener)
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() =>
                {
                    var stream = client.GetStream();
                    var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
                    writer.WriteLine("HELLO\t" + Name);
                    lock (_clients) _clients.Add(writer);
                    try
                    {
                        var reader = new StreamReader(stream);
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            Log("server <- " + line);
                            answer(writer, line.Split('\t'));
                        }
                    }
                    catch (Exception) { }
                    lock (_clients) _clients.Remove(writer);
                    client.Close();
                }) { IsBackground = true }.Start();
            }
        }

        static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 5289);
            listener.Start();
            var server = new Server();
            new Thread(() => server.Serve(listener)) { IsBackground = true }.Start();
            Console.WriteLine("CAMS server simulator on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            string input;
            while ((input = Console.ReadLine()) != null)
                if (input.StartsWith("sleep ")) Thread.Sleep(int.Parse(input.Substring(6)));
                else server.Operate(input);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
