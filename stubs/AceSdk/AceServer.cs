// Stand-in for the access-engine server behind the vendor SDK W32_ACEInterface (036): its database
// (persons, cards, visitors, authorizations, devices, event types...) kept in memory as tables of
// text columns, loaded from a site file (ACE_SITE, else ace_site.txt in the working folder or beside
// this assembly; lines TABLE|COLUMN=value|...), the SELECT text the SDK's ACEQuery takes, the
// commands it receives and the event stream it writes to a subscriber over TCP (UTF-16 text lines:
// START="n", ALIVE="yyyyMMddHHmmssW", /key=value ... event records).
// A control port on 127.0.0.1 (ACE_CONTROL_PORT, default 6036) takes lines:
//   event SYMBOL|MSID [DEVICEID] [key=value ...]   raise an event (values with spaces in "...")
//   dump TABLE                                      print the table's rows
//   drop                                            close the event stream
// Everything the engine is asked to do is printed as "ace: ..." on stderr and to control clients.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace W32_ACEInterface
{
    public sealed class AceServer
    {
        static AceServer _current;
        static readonly object _sync = new object();

        /// <summary>The one server of this process, loaded from the site file on first use.</summary>
        public static AceServer Current
        {
            get { lock (_sync) return _current ?? (_current = new AceServer(findSite())); }
        }

        /// <summary>Replaces the server (tests): a new database from the given site text.</summary>
        public static AceServer Load(string siteText)
        {
            lock (_sync) { _current?.Stop(); return _current = new AceServer(siteText); }
        }

        static string findSite()
        {
            var path = Environment.GetEnvironmentVariable("ACE_SITE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) path = Path.Combine(Environment.CurrentDirectory, "ace_site.txt");
            if (!File.Exists(path)) path = Path.Combine(Path.GetDirectoryName(typeof(AceServer).Assembly.Location), "ace_site.txt");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        internal readonly Dictionary<string, List<Dictionary<string, string>>> Tables =
            new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> _events = new List<string>();
        readonly List<string> _log = new List<string>();
        readonly List<StreamWriter> _controls = new List<StreamWriter>();
        int _nextId = 1000;
        uint _logNo;
        TcpListener _control;
        TcpClient _eventClient;
        StreamWriter _eventWriter;
        Timer _alive;

        /// <summary>Every line the engine logged (commands and database writes).</summary>
        public IReadOnlyList<string> Log { get { lock (_log) return _log.ToList(); } }

        AceServer(string site)
        {
            foreach (var line in site.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var parts = line.Split('|');
                var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var p in parts.Skip(1))
                {
                    var i = p.IndexOf('=');
                    if (i > 0) row[p.Substring(0, i).Trim()] = p.Substring(i + 1);
                }
                Table(parts[0].Trim()).Add(row);
            }
            var port = Environment.GetEnvironmentVariable("ACE_CONTROL_PORT");
            int p0;
            if (port != "0")
                startControl(int.TryParse(port, out p0) ? p0 : 6036);
        }

        internal List<Dictionary<string, string>> Table(string name)
        {
            lock (Tables)
            {
                List<Dictionary<string, string>> t;
                if (!Tables.TryGetValue(name, out t)) Tables[name] = t = new List<Dictionary<string, string>>();
                return t;
            }
        }

        /// <summary>Rows of a table whose column holds the value (copies are not made: callers change them).</summary>
        public List<Dictionary<string, string>> Rows(string table, string column, string value)
        {
            lock (Tables) return Table(table).Where(r => Get(r, column) == value).ToList();
        }

        internal static string Get(Dictionary<string, string> row, string column)
        {
            string v;
            return row.TryGetValue(column, out v) ? v : null;
        }

        internal string NewId() { return Interlocked.Increment(ref _nextId).ToString(); }

        internal void Write(string format, params object[] args)
        {
            var line = string.Format(format, args);
            lock (_log) _log.Add(line);
            Console.Error.WriteLine("ace: " + line);
            lock (_controls)
                foreach (var w in _controls.ToList())
                    try { w.WriteLine("ace: " + line); } catch { _controls.Remove(w); }
        }

        internal bool IsDevice(string id)
        {
            lock (Tables) return Table("DEVICES").Any(d => Get(d, "ID") == id && Get(d, "DATEDELETED") == null);
        }

        #region Events

        /// <summary>
        /// Raises an event of the type with this symbol (or number) on a device: kept in the event
        /// log and written to the subscriber. Returns the record, or null for an unknown type.
        /// </summary>
        public string RaiseEvent(string typeOrNumber, string deviceId, IDictionary<string, string> parms = null)
        {
            Dictionary<string, string> type;
            lock (Tables)
                type = Table("EVENTTYPES").FirstOrDefault(t => string.Equals(Get(t, "SYMBOL"), typeOrNumber, StringComparison.OrdinalIgnoreCase) || Get(t, "NUMBER") == typeOrNumber);
            var msid = type != null ? Get(type, "NUMBER") : Regex.IsMatch(typeOrNumber, "^[0-9]+$") ? typeOrNumber : null;
            if (msid == null)
            {
                Write("unknown event type {0}", typeOrNumber);
                return null;
            }
            var now = DateTime.Now.ToString("yyyyMMddHHmmss") + (TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now) ? "S" : "W");
            var sb = new StringBuilder();
            string record;
            lock (_events)
            {
                var lgnr = ++_logNo;
                sb.AppendFormat("/lgnr={0} /ltim=\"{1}\" /ctim=\"{1}\" /msid={2} /sndr=\"ACE\"", lgnr, now, msid);
                if (!string.IsNullOrEmpty(deviceId))
                {
                    Dictionary<string, string> dev;
                    lock (Tables) dev = Table("DEVICES").FirstOrDefault(d => Get(d, "ID") == deviceId);
                    sb.AppendFormat(" /Devices.id=\"{0}\"", deviceId);
                    if (dev != null) sb.AppendFormat(" /Devices.type=\"{0}\"", Get(dev, "TYPE"));
                }
                foreach (var kv in parms ?? new Dictionary<string, string>())
                    sb.AppendFormat(" /{0}=\"{1}\"", kv.Key, kv.Value.Replace("\"", "\\\""));
                record = sb.ToString();
                _events.Add(record);
            }
            Write("event {0}", record);
            send(record);
            return record;
        }

        internal bool Subscribe(uint logNo, string host, string port, int encrypt)
        {
            int p;
            if (string.IsNullOrEmpty(host) || !int.TryParse(port, out p)) return false;
            Unsubscribe();
            var client = new TcpClient();
            try { client.Connect(host, p); }
            catch (Exception ex)
            {
                Write("event distribution to {0}:{1} failed: {2}", host, port, ex.Message);
                client.Close();
                return false;
            }
            var writer = new StreamWriter(client.GetStream(), new UnicodeEncoding(false, false)) { AutoFlush = true, NewLine = "\r\n" };
            lock (_events)
            {
                _eventClient = client;
                _eventWriter = writer;
                Write("event distribution to {0}:{1} from log number {2}", host, port, logNo);
                sendLocked("START=\"" + _logNo + "\"");
                // a subscriber naming the last log number it saw gets the later events again
                if (logNo > 0)
                    foreach (var e in _events.Where(e => uint.Parse(Regex.Match(e, "/lgnr=([0-9]+)").Groups[1].Value) > logNo))
                        sendLocked(e);
            }
            _alive = new Timer(_ => send("ALIVE=\"" + DateTime.Now.ToString("yyyyMMddHHmmss") + "W\""), null, 1000, 1000);
            return true;
        }

        internal void Unsubscribe()
        {
            lock (_events)
            {
                _alive?.Dispose();
                _alive = null;
                if (_eventClient != null) Write("event distribution stopped");
                try { _eventClient?.Close(); } catch { }
                _eventClient = null;
                _eventWriter = null;
            }
        }

        void send(string line) { lock (_events) sendLocked(line); }

        void sendLocked(string line)
        {
            if (_eventWriter == null) return;
            try { _eventWriter.WriteLine(line); }
            catch (Exception) { Unsubscribe(); }
        }

        #endregion

        #region Control port

        void startControl(int port)
        {
            try
            {
                _control = new TcpListener(IPAddress.Loopback, port);
                _control.Start();
            }
            catch (SocketException ex)
            {
                Console.Error.WriteLine("ace: control port {0}: {1}", port, ex.Message);
                _control = null;
                return;
            }
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient c;
                    try { c = _control.AcceptTcpClient(); } catch { return; }
                    new Thread(() => serve(c)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        void serve(TcpClient client)
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream()))
            {
                var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                lock (_controls) _controls.Add(writer);
                string line;
                try
                {
                    while ((line = reader.ReadLine()) != null)
                        writer.WriteLine(Execute(line));
                }
                catch (IOException) { }
                lock (_controls) _controls.Remove(writer);
            }
        }

        /// <summary>Runs one control line (see the top of this file) and returns its answer.</summary>
        public string Execute(string line)
        {
            var words = Regex.Matches(line.Trim(), "\"[^\"]*\"|[^ ]+=\"[^\"]*\"|[^ ]+").Cast<Match>().Select(m => m.Value).ToList();
            if (words.Count == 0) return "";
            switch (words[0])
            {
                case "event":
                    if (words.Count < 2) return "usage: event SYMBOL|MSID [DEVICEID] [key=value ...]";
                    var device = words.Count > 2 && !words[2].Contains("=") ? words[2] : null;
                    var parms = words.Skip(device == null ? 2 : 3).Where(w => w.Contains("="))
                        .ToDictionary(w => w.Substring(0, w.IndexOf('=')), w => w.Substring(w.IndexOf('=') + 1).Trim('"'));
                    return RaiseEvent(words[1], device, parms) != null ? "ok" : "unknown event type";
                case "dump":
                    if (words.Count < 2) return "usage: dump TABLE";
                    lock (Tables)
                        return string.Join("\n", Table(words[1]).Select(r => words[1] + "|" + string.Join("|", r.Select(kv => kv.Key + "=" + kv.Value)))) + "\nend";
                case "drop":
                    Unsubscribe();
                    return "ok";
                default:
                    return "unknown command " + words[0];
            }
        }

        /// <summary>Closes the control port and the event stream.</summary>
        public void Stop()
        {
            Unsubscribe();
            try { _control?.Stop(); } catch { }
        }

        #endregion
    }
}
