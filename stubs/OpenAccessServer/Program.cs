// Stand-in for the access-control server that part 051 (and 024 through it) reaches over HTTPS:
// the REST routes of 051's client (Elrevex/ClientCore.cs: authentication, instances, count, type,
// execute_method, access_levels, cardholder_settings, user/managed_access_levels) over in-memory
// server objects (panels, readers, zones, areas, cardholders, badges, access levels, time zones...,
// seeded from a JSON file: {"users":{"login":"password"}, "Lnl_Panel":[{...}], ..., "method_events":
// {"Lnl_OffBoardRelay.Activate":{"event_type":5,"event_subtype":1,"alarm_name":"..."}}}), and the
// smallest server side of a SignalR 2 hub "Outbound" (negotiate, server-sent-events connect,
// start, send, abort) that Microsoft.AspNet.SignalR.Client's calls in 051's EventsBridge need.
// Events are raised with Raise (or a stdin line "event {json}") and pushed to every hub connection;
// "dump TYPE" on stdin prints the server's instances of a type.
// HTTPS: Mono's HttpListener takes the certificate of the port from
// ~/.config/.mono/httplistener/PORT.cer/.pvk (put there by whoever starts this).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OpenAccessServer
{
    public class Server
    {
        const string ROOT = "/api/access/onguard/openaccess";
        readonly HttpListener _listener = new HttpListener();
        readonly JObject _state;
        readonly HashSet<string> _tokens = new HashSet<string>();
        readonly Dictionary<int, JObject> _subscriptions = new Dictionary<int, JObject>();
        // the open event stream of each hub connection, and the connections a subscription stands on
        readonly Dictionary<string, Stream> _hubStreams = new Dictionary<string, Stream>();
        readonly HashSet<string> _subscribed = new HashSet<string>();
        int _nextId = 1000, _messageId;

        /// <summary>Every executed method as "type.method props params", in order.</summary>
        public readonly List<string> Executed = new List<string>();
        public event Action<string> OnLog;

        public Server(int port, JObject state)
        {
            _state = state;
            _listener.Prefixes.Add(string.Format("https://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = _listener.GetContext(); } catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Ends the open hub streams, then the listener.</summary>
        public void Stop()
        {
            lock (_hubStreams) { foreach (var s in _hubStreams.Values) try { s.Close(); } catch { } _hubStreams.Clear(); }
            try { _listener.Close(); } catch { }
        }

        public JArray Instances(string type)
        {
            // the server's type names are not case sensitive ("Lnl_Panel" and "LNL_Panel" are one type)
            lock (_state)
            {
                var list = _state.GetValue(type, StringComparison.OrdinalIgnoreCase) as JArray;
                if (list == null) _state[type] = list = new JArray();
                return list;
            }
        }

        /// <summary>Pushes a business event to every hub connection with a subscription.</summary>
        public void Raise(JObject evt)
        {
            List<string> connections;
            lock (_hubStreams) connections = _subscribed.ToList();
            push(connections, "OnBusinessEventReceived", evt);
        }

        void push(IEnumerable<string> connections, string method, params JToken[] args)
        {
            var msg = new JObject(new JProperty("C", "d-" + Interlocked.Increment(ref _messageId)),
                new JProperty("M", new JArray(new JObject(new JProperty("H", "Outbound"), new JProperty("M", method), new JProperty("A", new JArray(args))))));
            var data = Encoding.UTF8.GetBytes("data: " + msg.ToString(Formatting.None) + "\n\n");
            lock (_hubStreams)
                foreach (var c in connections.Where(_hubStreams.ContainsKey).ToList())
                    try { _hubStreams[c].Write(data, 0, data.Length); _hubStreams[c].Flush(); } catch { _hubStreams.Remove(c); _subscribed.Remove(c); }
            log("push " + method);
        }

        void log(string text) { var h = OnLog; if (h != null) h(text); }

        void handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var path = req.Url.AbsolutePath.Replace("//", "/");   // the hub address is built with a doubled slash
            string body;
            using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            log(req.HttpMethod + " " + req.Url.PathAndQuery);
            try
            {
                if (!path.StartsWith(ROOT)) { reply(ctx, 404, error("system.not_found", "Not found")); return; }
                path = path.Substring(ROOT.Length);
                if (path.StartsWith("/eventbridge/signalr")) { hub(ctx, path.Substring("/eventbridge/signalr".Length), body); return; }
                if (path == "/authentication") { authentication(ctx, body); return; }
                var token = req.Headers["Session-Token"];
                lock (_tokens)
                    if (token == null || !_tokens.Contains(token)) { reply(ctx, 401, error("openaccess.general.invalidsessiontoken", "Invalid session token")); return; }
                var q = req.QueryString;
                var json = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
                switch (req.HttpMethod + " " + path)
                {
                    case "GET /instances": reply(ctx, 200, page(q["type_name"], q["filter"], q["page_number"], q["page_size"])); return;
                    case "GET /count": reply(ctx, 200, new JObject(new JProperty("total_items", filter(q["type_name"], q["filter"]).Count))); return;
                    case "GET /type": reply(ctx, 200, new JObject(new JProperty("name", q["type_name"]), new JProperty("property_list", new JArray()))); return;
                    case "POST /instances": reply(ctx, 200, add(q["type_name"], (JObject)json["property_value_map"])); return;
                    case "PUT /instances": modify(ctx, q["type_name"], (JObject)json["property_value_map"]); return;
                    case "DELETE /instances": delete(ctx, q["type_name"], (JObject)json["property_value_map"]); return;
                    case "POST /execute_method": execute(ctx, q["type_name"], q["method_name"], json); return;
                    case "GET /cardholder_settings": reply(ctx, 200, new JObject(new JProperty("badge_id_max_length", 10), new JProperty("pin_max_length", 6))); return;
                }
                if (path.StartsWith("/access_levels/") && req.HttpMethod == "PUT")
                {
                    var level = find("Lnl_AccessLevel", "ID", path.Substring("/access_levels/".Length));
                    if (level == null) { reply(ctx, 404, error("system.not_found", "Access level not found")); return; }
                    // the level's reader list replaces its reader assignments
                    lock (_state)
                    {
                        level["Name"] = json["name"];
                        var assignments = Instances("Lnl_AccessLevelReaderAssignment");
                        foreach (var a in assignments.Where(a => (string)a["AccessLevelID"] == (string)level["ID"]).ToList()) a.Remove();
                        foreach (var r in (json["readers"] as JArray ?? new JArray()))
                            assignments.Add(new JObject(new JProperty("AccessLevelID", level["ID"]), new JProperty("PanelID", r["panel_id"]),
                                new JProperty("ReaderID", r["reader_id"]), new JProperty("TimezoneID", r["timezone_id"])));
                    }
                    reply(ctx, 200, new JObject()); return;
                }
                if (path.StartsWith("/user/") && path.EndsWith("/managed_access_levels") && req.HttpMethod == "DELETE")
                {
                    reply(ctx, 200, new JObject()); return;
                }
                reply(ctx, 404, error("system.not_found", "No route " + req.HttpMethod + " " + path));
            }
            catch (Exception e)
            {
                log("error " + e);
                try { reply(ctx, 400, error("system.bad_request", e.Message)); } catch { }
            }
        }

        static JObject error(string code, string message)
        {
            return new JObject(new JProperty("error", new JObject(new JProperty("code", code), new JProperty("message", message))));
        }

        static void reply(HttpListenerContext ctx, int status, JToken answer)
        {
            var data = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }

        void authentication(HttpListenerContext ctx, string body)
        {
            var token = ctx.Request.Headers["Session-Token"];
            switch (ctx.Request.HttpMethod)
            {
                case "POST":
                    var cred = JObject.Parse(body);
                    var users = _state["users"] as JObject;
                    var login = (string)cred["user_name"];
                    if (users == null || login == null || users[login] == null || (string)users[login] != ((string)cred["password"] ?? ""))
                    {
                        reply(ctx, 401, error("openaccess.general.invalidcredentials", "Invalid user name or password")); return;
                    }
                    var newToken = Guid.NewGuid().ToString("N");
                    lock (_tokens) _tokens.Add(newToken);
                    reply(ctx, 200, new JObject(new JProperty("session_token", newToken), new JProperty("token_expiration_time", DateTimeOffset.Now.AddMinutes(15)))); return;
                case "PUT":
                    lock (_tokens) if (token == null || !_tokens.Contains(token)) { reply(ctx, 401, error("openaccess.general.invalidsessiontoken", "Invalid session token")); return; }
                    reply(ctx, 200, new JObject(new JProperty("token_expiration_time", DateTimeOffset.Now.AddMinutes(15)))); return;
                default:
                    lock (_tokens) if (token != null) _tokens.Remove(token);
                    reply(ctx, 200, new JObject()); return;
            }
        }

        /// <summary>Filters are "Name = value" terms joined by "AND", values optionally quoted.</summary>
        List<JObject> filter(string type, string text)
        {
            lock (_state)
            {
                IEnumerable<JObject> items = Instances(type).Cast<JObject>();
                if (!string.IsNullOrWhiteSpace(text))
                    foreach (var term in text.Split(new[] { " AND ", " and " }, StringSplitOptions.None))
                    {
                        var parts = term.Split(new[] { '=' }, 2);
                        var name = parts[0].Trim();
                        var value = parts.Length > 1 ? parts[1].Trim().Trim('"', '\'') : "";
                        items = items.Where(i => i[name] != null && string.Equals((string)i[name], value, StringComparison.OrdinalIgnoreCase));
                    }
                return items.Select(i => (JObject)i.DeepClone()).ToList();
            }
        }

        JObject find(string type, string key, string value)
        {
            lock (_state) return Instances(type).Cast<JObject>().FirstOrDefault(i => (string)i[key] == value);
        }

        JObject page(string type, string filterText, string pageNumber, string pageSize)
        {
            var all = filter(type, filterText);
            var size = string.IsNullOrEmpty(pageSize) ? 100 : int.Parse(pageSize);
            var number = string.IsNullOrEmpty(pageNumber) ? 1 : int.Parse(pageNumber);
            var pages = Math.Max(1, (all.Count + size - 1) / size);
            return new JObject(new JProperty("page_number", number), new JProperty("page_size", size), new JProperty("total_pages", pages), new JProperty("total_items", all.Count),
                new JProperty("item_list", new JArray(all.Skip((number - 1) * size).Take(size).Select(i => new JObject(new JProperty("type_name", type), new JProperty("property_value_map", i))))));
        }

        JObject add(string type, JObject map)
        {
            lock (_state)
            {
                if (map["ID"] == null) map["ID"] = Interlocked.Increment(ref _nextId);
                Instances(type).Add(map);
            }
            return new JObject(new JProperty("type_name", type), new JProperty("property_value_map", map));
        }

        /// <summary>The key of a map: ID, else the first property given.</summary>
        static JProperty key(JObject map) { return map.Property("ID") ?? map.Properties().First(); }

        void modify(HttpListenerContext ctx, string type, JObject map)
        {
            var k = key(map);
            var found = find(type, k.Name, (string)k.Value);
            if (found == null) { reply(ctx, 404, error("system.not_found", type + " " + k.Value + " not found")); return; }
            lock (_state) foreach (var p in map.Properties()) found[p.Name] = p.Value;
            reply(ctx, 200, new JObject(new JProperty("type_name", type), new JProperty("property_value_map", found)));
        }

        void delete(HttpListenerContext ctx, string type, JObject map)
        {
            var k = key(map);
            var found = find(type, k.Name, (string)k.Value);
            if (found == null) { reply(ctx, 404, error("system.not_found", type + " " + k.Value + " not found")); return; }
            lock (_state)
            {
                Instances(type).Remove(found);
                if (string.Equals(type, "Lnl_AccessLevel", StringComparison.OrdinalIgnoreCase))
                    foreach (var a in Instances("Lnl_AccessLevelReaderAssignment").Where(a => (string)a["AccessLevelID"] == (string)found["ID"]).ToList()) a.Remove();
            }
            reply(ctx, 200, new JObject());
        }

        /// <summary>
        /// Runs a method on the object the property map names: recorded, the object's state changed
        /// (relay active, zone bypassed, area armed, input masked, reader mode), a status read answers
        /// the stored status; a method the seed's "method_events" names ("Type.Method": {event_type,
        /// event_subtype, alarm_name}) then raises that hardware event from the object.
        /// </summary>
        void execute(HttpListenerContext ctx, string type, string method, JObject json)
        {
            var props = json["property_value_map"] as JObject ?? new JObject();
            JObject target;
            lock (_state) target = props.Properties().Any() ? Instances(type).Cast<JObject>().FirstOrDefault(i => props.Properties().All(p => string.Equals((string)i[p.Name], (string)p.Value, StringComparison.OrdinalIgnoreCase))) : null;
            if (target == null) { reply(ctx, 404, error("system.not_found", type + " object not found")); return; }
            lock (Executed) Executed.Add(string.Format("{0}.{1} {2} {3}", type, method, props.ToString(Formatting.None), (json["in_parameter_value_map"] ?? "").ToString(Formatting.None)));
            log("execute " + type + "." + method);
            var outs = new JObject();
            lock (_state)
            {
                var status = (long?)target["HardwareStatus"] ?? 1;
                switch (method)
                {
                    case "SetMode": if (json["in_parameter_value_map"] != null) target["Mode"] = json["in_parameter_value_map"]["Value"]; break;
                    case "GetHardwareStatus": outs["Status"] = status; break;
                    case "Activate": target["HardwareStatus"] = 1; break;
                    case "Deactivate": target["HardwareStatus"] = 0; break;
                    case "Mask": target["HardwareStatus"] = status | 256; break;
                    case "Unmask": target["HardwareStatus"] = status & ~256L; break;
                    case "Bypass": target["Bypassed"] = true; break;
                    case "UnBypass": target["Bypassed"] = false; break;
                    case "Arm": target["ArmType"] = json["in_parameter_value_map"] == null ? null : json["in_parameter_value_map"]["Type"]; break;
                    case "Disarm": target["ArmType"] = 0; break;
                    case "SilenceAlarms": target["AlarmsSilenced"] = true; break;
                    case "SetClock": target["ClockSet"] = DateTimeOffset.Now; break;
                }
            }
            reply(ctx, 200, new JObject(new JProperty("property_value_map", props), new JProperty("out_parameter_value_map", outs)));
            var events = _state["method_events"] as JObject;
            var evt = events == null ? null : events.GetValue(type + "." + method, StringComparison.OrdinalIgnoreCase) as JObject;
            if (evt != null)
            {
                // the event's source: the panel, the device on it (relay, zone, area, reader) and its sub device
                evt = (JObject)evt.DeepClone();
                evt["business_event_class"] = evt["business_event_class"] ?? "hardware_event";
                evt["timestamp"] = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
                evt["controller_id"] = target["PanelID"] ?? target["ID"];
                evt["device_id"] = target["PanelID"] == null ? 0 : target["DeviceID"] ?? target["AreaNumber"] ?? target["ReaderID"] ?? 0;
                evt["subdevice_id"] = target["Number"] ?? 0;
                evt["alarm_id"] = Interlocked.Increment(ref _nextId);
                Raise(evt);
            }
        }

        // ---- SignalR 2 hub (server-sent events transport) ----
        void hub(HttpListenerContext ctx, string path, string body)
        {
            var q = ctx.Request.QueryString;
            switch (path)
            {
                case "/negotiate":
                    var id = Guid.NewGuid().ToString();
                    reply(ctx, 200, JObject.FromObject(new { Url = ROOT + "/eventbridge/signalr", ConnectionToken = id, ConnectionId = id, KeepAliveTimeout = (double?)null, DisconnectTimeout = 30.0, ConnectionTimeout = 110.0, TryWebSockets = false, ProtocolVersion = q["clientProtocol"], TransportConnectTimeout = 5.0, LongPollDelay = 0.0 }));
                    return;
                case "/connect":
                case "/reconnect":
                    if (q["transport"] != "serverSentEvents") { reply(ctx, 400, new JObject()); return; }
                    ctx.Response.StatusCode = 200;
                    ctx.Response.ContentType = "text/event-stream";
                    ctx.Response.SendChunked = true;
                    var s = ctx.Response.OutputStream;
                    var init = Encoding.UTF8.GetBytes("data: initialized\n\ndata: {\"C\":\"d-0\",\"S\":1,\"M\":[]}\n\n");   // S=1: transport started
                    s.Write(init, 0, init.Length); s.Flush();
                    lock (_hubStreams) _hubStreams[q["connectionToken"]] = s;
                    return;   // the stream stays open for pushes
                case "/start": reply(ctx, 200, new JObject(new JProperty("Response", "started"))); return;
                case "/abort":
                    lock (_hubStreams) { _hubStreams.Remove(q["connectionToken"] ?? ""); _subscribed.Remove(q["connectionToken"] ?? ""); }
                    reply(ctx, 200, new JObject()); return;
                case "/ping": reply(ctx, 200, new JObject(new JProperty("Response", "pong"))); return;
                case "/send":
                    var call = JObject.Parse(System.Web.HttpUtility.ParseQueryString(body)["data"]);
                    reply(ctx, 200, invoke((string)call["M"], (JArray)call["A"], (string)call["I"], q["connectionToken"]));
                    return;
            }
            reply(ctx, 404, new JObject());
        }

        JObject invoke(string method, JArray args, string callId, string connection)
        {
            var answer = new JObject(new JProperty("I", callId));
            var security = args.Count > 0 ? args[0] as JObject : null;
            string token = security == null ? null : (string)security["SessionToken"];
            bool valid;
            lock (_tokens) valid = token != null && _tokens.Contains(token);
            if (method != "StopSubscription" && !valid)
                return hubError(answer, "Invalid session token", "openaccess.general.invalidsessiontoken");
            log("hub " + method);
            lock (_subscriptions)
                switch (method)
                {
                    case "CreateSubscription":
                        var sub = (JObject)args[1].DeepClone();
                        var id = Interlocked.Increment(ref _nextId);
                        sub["id"] = id; sub["created_date"] = DateTimeOffset.Now;
                        _subscriptions[id] = sub;
                        answer["R"] = sub;
                        subscribe(connection);
                        return answer;
                    case "ModifySubscription":
                        var modId = (int)args[1]["Id"];
                        if (!_subscriptions.ContainsKey(modId)) return hubError(answer, "The event subscription does not exist.", "system.not_found");
                        _subscriptions[modId]["description"] = args[1]["Description"];
                        answer["R"] = _subscriptions[modId];
                        subscribe(connection);
                        return answer;
                    case "ConnectionHeartbeat":
                        var hbId = (int?)args[1]["id"];
                        if (hbId == null || !_subscriptions.ContainsKey(hbId.Value)) return hubError(answer, "The event subscription does not exist.", "system.not_found");
                        return answer;
                    case "StopSubscription":
                        lock (_hubStreams) _subscribed.Remove(connection);
                        return answer;
                }
            return hubError(answer, "Unknown hub method " + method, "system.not_found");
        }

        /// <summary>The connection gets the events from now on; it is told so once the bus is reached.</summary>
        void subscribe(string connection)
        {
            lock (_hubStreams) _subscribed.Add(connection);
            ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(200); push(new[] { connection }, "OnConnectionToMessageBusEstablished"); });
        }

        static JObject hubError(JObject answer, string message, string code)
        {
            answer["E"] = message; answer["H"] = true; answer["D"] = new JObject(new JProperty("code", code));
            return answer;
        }
    }

    static class Program
    {
        /// <summary>OpenAccessServer.exe PORT SEED.json; stdin lines "event {json}" push an event, "dump TYPE" prints the instances of a type.</summary>
        static void Main(string[] args)
        {
            var server = new Server(int.Parse(args[0]), JObject.Parse(File.ReadAllText(args[1])));
            server.OnLog += t => Console.WriteLine(t);
            server.Start();
            Console.WriteLine("listening " + args[0]);
            string line;
            while ((line = Console.ReadLine()) != null)
                if (line.StartsWith("event ")) server.Raise(JObject.Parse(line.Substring(6)));
                else if (line.StartsWith("dump ")) lock (server) Console.WriteLine(server.Instances(line.Substring(5).Trim()).ToString(Formatting.None));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
