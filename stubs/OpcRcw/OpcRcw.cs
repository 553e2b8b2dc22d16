// Stand-in for the OPC DA/AE RCW wrapper library (namespaces AxxOpcRcw, AxxOpcRcw.Misc), which can't
// be had: only the members part 057 calls. Instead of COM/DCOM it reaches a simulated OPC server
// process (OpcSimulator.Simulator below, `mono AxxOpcRcw.exe [port]`, default port 5263) at the
// given host, on the port Factory.Port. Lines, tab-separated fields:
//   client -> server  LIST spec | OPEN clsid user | STATUS | BROWSE itemId | ADD itemId |
//                     REMOVE itemId | WRITE n itemId value | CONFIG
//   server -> client  SERVER spec clsid name ... END | OPENED spec name | FAIL |
//                     STATUS version ticks impl | ELEM isItem hasChildren type itemId value ... END |
//                     AREA name / SOURCE name / CATEGORY type id description ... END |
//                     DATA itemId ticks value (on ADD and on each change) | WROTE n error |
//                     EVENT type source severity condition subcondition message ticks category cookie |
//                     SHUTDOWN reason
// The simulator's input lines (one server a clsid; "-" for no condition):
//   server <clsid> da|ae <name>          item <clsid> <itemId> <value>     source <clsid> <name>
//   category <clsid> <SIMPLE|TRACKING|CONDITION> <description>
//   event <clsid> <type> <source> <severity> <condition> <subcondition> <message>
//   shutdown <clsid> <reason>            sleep <ms>
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using AxxOpcRcw.Misc;

namespace AxxOpcRcw
{
    public enum Error { S_OK = 0, E_FAIL = -2147467259, OPC_E_UNKNOWNITEMID = -1073479673, CONNECT_E_NOCONNECTION = -2147220992 }

    public class ServerStatus
    {
        public string Version { get; internal set; }
        public DateTime CurrentTime { get; internal set; }
        public string ImplInfo { get; internal set; }
    }

    public class ValueData
    {
        public object Value { get; internal set; }
        public string TextValue { get; internal set; }
        public DateTime Timestamp { get; internal set; }
    }

    public class ItemProperty
    {
        public string Description { get; internal set; }
        public object Value { get; internal set; }
    }

    public interface IItemDa
    {
        string ItemID { get; }
        void OnDataChanged(ValueData data);
    }

    public interface IBrowseElementDa
    {
        string ItemID { get; }
        bool IsItem { get; }
        bool HasChildren { get; }
        string ValueType { get; }
        IEnumerable<ItemProperty> Properties { get; }
    }

    public interface IServer : IDisposable
    {
        ServerInfo Info { get; }
        ServerStatus GetStatus();
        event EventHandler<string> OnShutdown;
    }

    public interface IServerDa : IServer
    {
        IGroupDa CreateGroup(string name, int updateRate);
        List<IBrowseElementDa> Browse(string itemId);
    }

    public interface IGroupDa : IDisposable
    {
        void PushItems(List<IItemDa> items);
        void RemoveItems(List<IItemDa> items);
        /// <summary>Activates the group: from now on the items get their values and changes.</summary>
        void Enable();
        Task<Error> Write(IItemDa item, object value, CancellationToken token);
    }

    public interface IServerAe : IServer
    {
        event EventHandler<List<AeEvent>> OnEvents;
        AeConfiguration ReadConfiguration();
    }

    public static class Factory
    {
        public static int Port = 5263;

        public static List<ServerInfo> GetAvailableDaServers(string host, NetworkCredential credentials) { return list(host, ServerInfo.Spec.DA); }
        public static List<ServerInfo> GetAvailableAeServers(string host, NetworkCredential credentials) { return list(host, ServerInfo.Spec.AE); }

        static List<ServerInfo> list(string host, ServerInfo.Spec spec)
        {
            using (var link = new Link(host))
                return link.Ask("LIST\t" + spec, true).Select(f => new ServerInfo(host, spec, new Guid(f[2]), f[3])).ToList();
        }

        /// <summary>The server, or null when it can't be reached or has no such class.</summary>
        public static IServerDa CreateDAServer(Guid clsid, string host, NetworkCredential credentials) { return (IServerDa)open(clsid, host, credentials, ServerInfo.Spec.DA); }
        public static IServerAe CreateAEServer(Guid clsid, string host, NetworkCredential credentials) { return (IServerAe)open(clsid, host, credentials, ServerInfo.Spec.AE); }

        static Server open(Guid clsid, string host, NetworkCredential credentials, ServerInfo.Spec spec)
        {
            Link link;
            try { link = new Link(host); }
            catch (SocketException) { return null; }
            var f = link.Ask("OPEN\t" + clsid + "\t" + (credentials == null ? "" : credentials.UserName), false).FirstOrDefault();
            if (f == null || f[0] != "OPENED" || f[1] != spec.ToString())
            {
                link.Dispose();
                return null;
            }
            var info = new ServerInfo(host, spec, clsid, f[2]);
            return spec == ServerInfo.Spec.DA ? (Server)new ServerDa(link, info) : new ServerAe(link, info);
        }
    }

    /// <summary>One connection to the simulated server: answers to requests, other lines to Async.</summary>
    sealed class Link : IDisposable
    {
        readonly TcpClient _client;
        readonly StreamWriter _writer;
        readonly BlockingCollection<string[]> _replies = new BlockingCollection<string[]>();
        volatile bool _closed;
        internal Action<string[]> Async = f => { };

        internal Link(string host)
        {
            _client = new TcpClient(host, Factory.Port);
            var stream = _client.GetStream();
            _writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
            var reader = new StreamReader(stream);
            new Thread(() => read(reader)) { IsBackground = true }.Start();
        }

        void read(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var f = line.Split('\t');
                    if (f[0] == "DATA" || f[0] == "WROTE" || f[0] == "EVENT" || f[0] == "SHUTDOWN") Async(f);
                    else _replies.Add(f);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            if (!_closed) Async(new[] { "SHUTDOWN", "Connection lost" });
        }

        /// <summary>A request without answer; lost when the server is gone.</summary>
        internal void Send(string line)
        {
            lock (this)
                try { _writer.WriteLine(line); }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
        }

        /// <summary>The answer lines (up to END when many), within 5 s.</summary>
        internal List<string[]> Ask(string request, bool many)
        {
            lock (this)
            {
                _writer.WriteLine(request);
                var lines = new List<string[]>();
                string[] f;
                while (_replies.TryTake(out f, 5000))
                {
                    if (f[0] == "END") return lines;
                    lines.Add(f);
                    if (!many) return lines;
                }
                throw new IOException("no answer to " + request);
            }
        }

        public void Dispose() { _closed = true; _client.Close(); }
    }

    class Server : IServer
    {
        internal readonly Link Link;
        public ServerInfo Info { get; private set; }
        public event EventHandler<string> OnShutdown;

        internal Server(Link link, ServerInfo info)
        {
            Link = link;
            Info = info;
            link.Async = onAsync;
        }

        public ServerStatus GetStatus()
        {
            var f = Link.Ask("STATUS", false)[0];
            return new ServerStatus { Version = f[1], CurrentTime = new DateTime(long.Parse(f[2])), ImplInfo = f[3] };
        }

        protected virtual void onAsync(string[] f)
        {
            var handler = OnShutdown;
            if (f[0] == "SHUTDOWN" && handler != null) handler(this, f[1]);
        }

        public void Dispose() { Link.Dispose(); }
    }

    class ServerDa : Server, IServerDa
    {
        readonly List<GroupDa> _groups = new List<GroupDa>();

        internal ServerDa(Link link, ServerInfo info) : base(link, info) { }

        public IGroupDa CreateGroup(string name, int updateRate)
        {
            var group = new GroupDa(this);
            lock (_groups) _groups.Add(group);
            return group;
        }

        internal void Remove(GroupDa group) { lock (_groups) _groups.Remove(group); }

        public List<IBrowseElementDa> Browse(string itemId)
        {
            return Link.Ask("BROWSE\t" + itemId, true).Select(f => (IBrowseElementDa)new BrowseElementDa
            {
                IsItem = f[1] == "1", HasChildren = f[2] == "1", ValueType = f[3], ItemID = f[4],
                Properties = f[1] == "1" ? new[] { new ItemProperty { Description = "Item Canonical DataType", Value = f[3] }, new ItemProperty { Description = "Item Value", Value = f[5] } } : null
            }).ToList();
        }

        protected override void onAsync(string[] f)
        {
            if (f[0] == "DATA" || f[0] == "WROTE")
                foreach (var group in ToArray()) group.OnLine(f);
            else base.onAsync(f);
        }

        GroupDa[] ToArray() { lock (_groups) return _groups.ToArray(); }
    }

    class BrowseElementDa : IBrowseElementDa
    {
        public string ItemID { get; internal set; }
        public bool IsItem { get; internal set; }
        public bool HasChildren { get; internal set; }
        public string ValueType { get; internal set; }
        public IEnumerable<ItemProperty> Properties { get; internal set; }
    }

    class GroupDa : IGroupDa
    {
        readonly ServerDa _server;
        readonly Dictionary<string, List<IItemDa>> _items = new Dictionary<string, List<IItemDa>>();
        readonly Dictionary<int, TaskCompletionSource<Error>> _writes = new Dictionary<int, TaskCompletionSource<Error>>();
        bool _enabled;
        int _token;

        internal GroupDa(ServerDa server) { _server = server; }

        public void PushItems(List<IItemDa> items)
        {
            lock (this)
                foreach (var item in items)
                {
                    List<IItemDa> list;
                    if (!_items.TryGetValue(item.ItemID, out list)) _items[item.ItemID] = list = new List<IItemDa>();
                    if (list.Contains(item)) continue;
                    list.Add(item);
                    if (_enabled && list.Count == 1) _server.Link.Send("ADD\t" + item.ItemID);
                }
        }

        public void RemoveItems(List<IItemDa> items)
        {
            lock (this)
                foreach (var item in items)
                {
                    List<IItemDa> list;
                    if (!_items.TryGetValue(item.ItemID, out list) || !list.Remove(item) || list.Count > 0) continue;
                    _items.Remove(item.ItemID);
                    _server.Link.Send("REMOVE\t" + item.ItemID);
                }
        }

        public void Enable()
        {
            lock (this)
            {
                if (_enabled) return;
                _enabled = true;
                foreach (var id in _items.Keys) _server.Link.Send("ADD\t" + id);
            }
        }

        public Task<Error> Write(IItemDa item, object value, CancellationToken token)
        {
            var done = new TaskCompletionSource<Error>();
            lock (this)
            {
                _writes[++_token] = done;
                _server.Link.Send(string.Format(CultureInfo.InvariantCulture, "WRITE\t{0}\t{1}\t{2}", _token, item.ItemID, value));
            }
            token.Register(() => done.TrySetCanceled());
            return done.Task;
        }

        internal void OnLine(string[] f)
        {
            if (f[0] == "WROTE")
            {
                TaskCompletionSource<Error> done;
                lock (this)
                    if (_writes.TryGetValue(int.Parse(f[1]), out done)) _writes.Remove(int.Parse(f[1]));
                if (done != null) done.TrySetResult((Error)Enum.Parse(typeof(Error), f[2]));
                return;
            }
            IItemDa[] items;
            lock (this)
            {
                List<IItemDa> list;
                if (!_enabled || !_items.TryGetValue(f[1], out list)) return;
                items = list.ToArray();
            }
            double number;
            var data = new ValueData
            {
                TextValue = f[3], Timestamp = new DateTime(long.Parse(f[2])),
                Value = double.TryParse(f[3], NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? (object)number : f[3]
            };
            foreach (var item in items) item.OnDataChanged(data);
        }

        public void Dispose()
        {
            lock (this)
            {
                foreach (var id in _items.Keys) _server.Link.Send("REMOVE\t" + id);
                _items.Clear();
                _enabled = false;
            }
            _server.Remove(this);
        }
    }

    class ServerAe : Server, IServerAe
    {
        public event EventHandler<List<AeEvent>> OnEvents;

        internal ServerAe(Link link, ServerInfo info) : base(link, info) { }

        public AeConfiguration ReadConfiguration()
        {
            var lines = Link.Ask("CONFIG", true);
            var categories = lines.Where(f => f[0] == "CATEGORY")
                .GroupBy(f => (AeEventType)Enum.Parse(typeof(AeEventType), f[1]))
                .ToDictionary(g => g.Key, g => (IReadOnlyList<AeEventCategory>)g.Select(f => new AeEventCategory
                {
                    Description = f[3], Attributes = new Dictionary<int, AeAttribute>(), Conditions = new List<AeCondition>()
                }).ToList());
            return new AeConfiguration
            {
                Areas = lines.Where(f => f[0] == "AREA").Select(f => new AeArea { Name = f[1] }).ToList(),
                Sources = lines.Where(f => f[0] == "SOURCE").Select(f => new AeSource { Name = f[1] }).ToList(),
                EventCategories = categories
            };
        }

        protected override void onAsync(string[] f)
        {
            var handler = OnEvents;
            if (f[0] != "EVENT") base.onAsync(f);
            else if (handler != null)
            {
                var type = (AeEventType)Enum.Parse(typeof(AeEventType), f[1]);
                var time = new DateTime(long.Parse(f[7]));
                var condition = type == AeEventType.CONDITION;
                handler(this, new List<AeEvent> { new AeEvent
                {
                    EventType = type, Source = f[2], Severity = int.Parse(f[3]), Condition = f[4], SubCondition = f[5],
                    Message = f[6], Time = time, ActiveTime = time, Category = int.Parse(f[8]), Cookie = int.Parse(f[9]),
                    AckRequired = condition, ActorID = "",
                    State = condition ? AeConditionState.Enabled | AeConditionState.Active : 0,
                    Changes = condition ? AeChangeMask.ActiveState : 0,
                    Status = new AeStatus { Quality = OpcQuality.Good }, Attributes = new List<object>()
                } });
            }
        }
    }
}

namespace AxxOpcRcw.Misc
{
    public class ServerInfo
    {
        public enum Spec { DA, AE }

        public Guid Clsid { get; private set; }
        public string Name { get; private set; }
        public string Host { get; private set; }
        public Spec Specification { get; private set; }
        /// <summary>opcda://host/name/{clsid} (opcae for AE).</summary>
        public string URL { get { return string.Format("opc{0}://{1}/{2}/{3:B}", Specification.ToString().ToLowerInvariant(), Host, Name, Clsid); } }

        public ServerInfo(string host, Spec spec, Guid clsid, string name)
        {
            Host = host; Specification = spec; Clsid = clsid; Name = name;
        }

        /// <summary>The server of a URL as URL writes it, or null.</summary>
        public static ServerInfo Parse(string url)
        {
            var parts = (url ?? "").Split(new[] { "://", "/" }, StringSplitOptions.None);
            Guid clsid;
            if (parts.Length != 4 || !parts[0].StartsWith("opc") || !Guid.TryParse(parts[3], out clsid)) return null;
            Spec spec;
            if (!Enum.TryParse(parts[0].Substring(3), true, out spec)) return null;
            return new ServerInfo(parts[1], spec, clsid, parts[2]);
        }

        public override string ToString() { return Name; }
    }

    public enum AeEventType { SIMPLE = 1, TRACKING = 2, CONDITION = 4 }
    [Flags] public enum AeConditionState : short { Enabled = 1, Active = 2, Acked = 4 }
    [Flags] public enum AeChangeMask : short { ActiveState = 1, AckState = 2, EnableState = 4, Quality = 8, Severity = 16 }
    public enum OpcQuality : byte { Bad = 0, Uncertain = 0x40, Good = 0xC0 }

    public class AeStatus { public OpcQuality Quality { get; internal set; } }

    public class AeEvent
    {
        public AeEventType EventType { get; internal set; }
        public string Source { get; internal set; }
        public DateTime Time { get; internal set; }
        public string Message { get; internal set; }
        public int Category { get; internal set; }
        public int Severity { get; internal set; }
        public string Condition { get; internal set; }
        public string SubCondition { get; internal set; }
        public AeChangeMask Changes { get; internal set; }
        public AeConditionState State { get; internal set; }
        public AeStatus Status { get; internal set; }
        public bool AckRequired { get; internal set; }
        public DateTime ActiveTime { get; internal set; }
        public int Cookie { get; internal set; }
        public string ActorID { get; internal set; }
        public List<object> Attributes { get; internal set; }
    }

    public class AeArea { public string Name { get; internal set; } public string QualifiedName { get; internal set; } }
    public class AeSource { public string Name { get; internal set; } }
    public class AeAttribute { public string Description { get; internal set; } }
    public class AeCondition { public string Name { get; internal set; } public IEnumerable<string> SubConditions { get; internal set; } }

    public class AeEventCategory
    {
        public string Description { get; internal set; }
        public IReadOnlyDictionary<int, AeAttribute> Attributes { get; internal set; }
        public IReadOnlyList<AeCondition> Conditions { get; internal set; }
    }

    public class AeConfiguration
    {
        public List<AeArea> Areas { get; internal set; }
        public IReadOnlyDictionary<AeEventType, IReadOnlyList<AeEventCategory>> EventCategories { get; internal set; }
        public List<AeSource> Sources { get; internal set; }
    }
}

namespace OpcSimulator
{
    /// <summary>The simulated OPC servers: DA items with values, AE sources, categories and events.</summary>
    public class Simulator
    {
        class SimServer
        {
            internal string Spec, Name;
            internal readonly SortedDictionary<string, string> Items = new SortedDictionary<string, string>();
            internal readonly List<string> Sources = new List<string>();
            internal readonly List<string[]> Categories = new List<string[]>();
        }

        class Session
        {
            internal SimServer Server;
            internal TcpClient Client;
            internal StreamWriter Writer;
            internal readonly HashSet<string> Subscribed = new HashSet<string>();
            internal void Send(string line) { lock (this) try { Writer.WriteLine(line); } catch (Exception) { } }
        }

        readonly Dictionary<Guid, SimServer> _servers = new Dictionary<Guid, SimServer>();
        readonly List<Session> _sessions = new List<Session>();
        int _cookie;
        public Action<string> Log = Console.WriteLine;

        public void Operate(string line)
        {
            var f = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length < 3) return;
            lock (this)
            {
                var clsid = new Guid(f[1]);
                SimServer server;
                if (f[0] == "server") { _servers[clsid] = new SimServer { Spec = f[2].Split(' ')[0].ToUpperInvariant(), Name = f[2].Split(' ')[1] }; return; }
                if (!_servers.TryGetValue(clsid, out server)) return;
                var rest = f[2].Split(new[] { ' ' }, 2);
                switch (f[0])
                {
                    case "item": set(server, rest[0], rest.Length > 1 ? rest[1] : ""); break;
                    case "source": server.Sources.Add(f[2]); break;
                    case "category": server.Categories.Add(new[] { rest[0], server.Categories.Count.ToString(), rest[1] }); break;
                    case "shutdown":
                        foreach (var s in sessions(server)) { s.Send("SHUTDOWN\t" + f[2]); s.Client.Close(); }
                        break;
                    case "event":
                        var e = f[2].Split(new[] { ' ' }, 6);
                        var category = server.Categories.FirstOrDefault(c => c[0] == e[0]);
                        var text = string.Join("\t", e[0], e[1], e[2], e[3] == "-" ? "" : e[3], e[4] == "-" ? "" : e[4], e[5],
                            DateTime.Now.Ticks, category == null ? "0" : category[1], ++_cookie);
                        foreach (var s in sessions(server)) s.Send("EVENT\t" + text);
                        break;
                }
            }
            Log("simulator: " + line);
        }

        List<Session> sessions(SimServer server) { lock (_sessions) return _sessions.Where(s => s.Server == server).ToList(); }

        void set(SimServer server, string id, string value)
        {
            server.Items[id] = value;
            var data = string.Join("\t", "DATA", id, DateTime.Now.Ticks, value);
            foreach (var s in sessions(server)) if (s.Subscribed.Contains(id)) s.Send(data);
        }

        public void Serve(TcpListener listener)
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }

        void serve(TcpClient client)
        {
            var stream = client.GetStream();
            var session = new Session { Client = client, Writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" } };
            lock (_sessions) _sessions.Add(session);
            try
            {
                var reader = new StreamReader(stream);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Log("simulator <- " + line);
                    lock (this) answer(session, line.Split('\t'));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            lock (_sessions) _sessions.Remove(session);
            client.Close();
        }

        static string type(string value)
        {
            double number;
            return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? "VT_R8" : "VT_BSTR";
        }

        void answer(Session session, string[] f)
        {
            var server = session.Server;
            switch (f[0])
            {
                case "LIST":
                    foreach (var s in _servers.Where(s => s.Value.Spec == f[1]))
                        session.Send(string.Join("\t", "SERVER", s.Value.Spec, s.Key.ToString("B"), s.Value.Name));
                    session.Send("END");
                    break;
                case "OPEN":
                    SimServer open;
                    if (!_servers.TryGetValue(new Guid(f[1]), out open)) { session.Send("FAIL"); break; }
                    session.Server = open;
                    session.Send(string.Join("\t", "OPENED", open.Spec, open.Name));
                    break;
                case "STATUS":
                    session.Send(string.Join("\t", "STATUS", typeof(Simulator).Assembly.GetName().Version, DateTime.Now.Ticks, "OPC server simulator"));
                    break;
                case "BROWSE":
                    var prefix = f[1].Length == 0 ? "" : f[1] + ".";
                    foreach (var id in server.Items.Keys.Where(k => k.StartsWith(prefix)).Select(k => prefix + k.Substring(prefix.Length).Split('.')[0]).Distinct())
                    {
                        string value;
                        var isItem = server.Items.TryGetValue(id, out value);
                        var hasChildren = server.Items.Keys.Any(k => k.StartsWith(id + "."));
                        session.Send(string.Join("\t", "ELEM", isItem ? 1 : 0, hasChildren ? 1 : 0, isItem ? type(value) : "", id, value ?? ""));
                    }
                    session.Send("END");
                    break;
                case "ADD":
                    session.Subscribed.Add(f[1]);
                    string current;
                    if (server.Items.TryGetValue(f[1], out current)) session.Send(string.Join("\t", "DATA", f[1], DateTime.Now.Ticks, current));
                    break;
                case "REMOVE":
                    session.Subscribed.Remove(f[1]);
                    break;
                case "WRITE":
                    var known = server.Items.ContainsKey(f[2]);
                    session.Send(string.Join("\t", "WROTE", f[1], known ? "S_OK" : "OPC_E_UNKNOWNITEMID"));
                    if (known) set(server, f[2], f[3]);
                    break;
                case "CONFIG":
                    foreach (var area in server.Sources.Where(s => s.Contains('.')).Select(s => s.Substring(0, s.LastIndexOf('.'))).Distinct())
                        session.Send("AREA\t" + area);
                    foreach (var source in server.Sources) session.Send("SOURCE\t" + source);
                    foreach (var c in server.Categories) session.Send(string.Join("\t", "CATEGORY", c[0], c[1], c[2]));
                    session.Send("END");
                    break;
            }
        }

        static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 5263);
            listener.Start();
            var simulator = new Simulator();
            new Thread(() => simulator.Serve(listener)) { IsBackground = true }.Start();
            Console.WriteLine("OPC simulator on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            string input;
            while ((input = Console.ReadLine()) != null)
                if (input.StartsWith("sleep ")) Thread.Sleep(int.Parse(input.Substring(6)));
                else simulator.Operate(input);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
