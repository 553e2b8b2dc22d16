// Stand-in for the door-controller web service of part 079 (QuadeDor.webapi_run), which can't be
// had: an HTTP server on 127.0.0.1 (--port, default 6079) taking each call as a POST of JSON to
// /<Call> and answering JSON, with its records in memory: schedules, access groups, departments,
// employees, cards, and the controllers with their doors. A record is kept as the JSON the
// driver sent and has an int token; a *Set with Token 0 creates one, a known token overwrites
// it, and the answer is {"ResultToken": token}, 0 when the write is refused: no name, an unknown
// token, an unknown department/access group/schedule/door/card it names, a card code that is not
// 1..12 hex digits or that another card has. *GetList pages by StartToken/NextToken, PageSize
// records a page from StartToken on, NextToken past its last one: the page after the last is
// empty (DoorGetList for one DeviceToken); *Delete takes {"Tokens": [...]}.
// Each call is printed: "CALL request -> answer". Commands (standard input, or Command()):
//   device TOKEN NAME           adds or renames a controller      door DEVICE TOKEN NAME   a door
//   remove device|door TOKEN    removes it (a controller with its doors)
//   down / up                   answers every call with 503 / serves again
//   dump [KIND]                 prints the records (schedule, group, department, employee, card, device, door)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DoorWebService
{
    public class Service
    {
        public int PageSize = 2;

        readonly HttpListener _listener = new HttpListener();
        readonly object _sync = new object();
        readonly Dictionary<string, SortedDictionary<int, JObject>> _records = new Dictionary<string, SortedDictionary<int, JObject>>();
        int _next = 100;
        bool _down;

        /// <summary>Each printed line (the console program writes them out).</summary>
        public event Action<string> Log;

        public Service(int port)
        {
            foreach (var kind in new[] { "schedule", "group", "department", "employee", "card", "device", "door" })
                _records[kind] = new SortedDictionary<int, JObject>();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            _listener.Start();
            new Thread(serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>A copy of the records of a kind, by token.</summary>
        public Dictionary<int, JObject> Records(string kind)
        {
            lock (_sync) return _records[kind].ToDictionary(r => r.Key, r => (JObject)r.Value.DeepClone());
        }

        public void Command(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            lock (_sync)
                switch (words[0])
                {
                    case "device":
                        _records["device"][int.Parse(words[1])] = new JObject { ["Token"] = int.Parse(words[1]), ["Name"] = string.Join(" ", words.Skip(2)) };
                        break;
                    case "door":
                        _records["door"][int.Parse(words[2])] = new JObject
                        {
                            ["Token"] = int.Parse(words[2]), ["Name"] = string.Join(" ", words.Skip(3)), ["DeviceToken"] = int.Parse(words[1])
                        };
                        break;
                    case "remove":
                        var token = int.Parse(words[2]);
                        _records[words[1]].Remove(token);
                        if (words[1] == "device")
                            foreach (var door in _records["door"].Where(d => (int)d.Value["DeviceToken"] == token).Select(d => d.Key).ToList())
                                _records["door"].Remove(door);
                        break;
                    case "down": _down = true; break;
                    case "up": _down = false; break;
                    case "dump":
                        foreach (var kind in _records.Where(k => words.Length < 2 || k.Key == words[1]))
                            foreach (var r in kind.Value)
                                print(kind.Key + " " + r.Key + " " + r.Value.ToString(Formatting.None));
                        break;
                    default:
                        print("unknown command: " + line);
                        break;
                }
        }

        void print(string line)
        {
            var log = Log;
            if (log != null) log(line);
        }

        void serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => answer(context));
            }
        }

        void answer(HttpListenerContext context)
        {
            var call = context.Request.Url.AbsolutePath.Trim('/');
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            int status = 200;
            string text;
            try
            {
                lock (_sync)
                {
                    if (_down)
                    {
                        status = 503;
                        text = "service unavailable";
                    }
                    else
                    {
                        var result = handle(call, string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body));
                        if (result == null) { status = 404; text = "unknown call"; }
                        else text = result.ToString(Formatting.None);
                    }
                }
            }
            catch (Exception e)
            {
                status = 400;
                text = e.Message;
            }
            print(call + " " + body + " -> " + (status == 200 ? text : status + " " + text));
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        JObject handle(string call, JObject request)
        {
            switch (call)
            {
                case "ScheduleGetList": return list("schedule", "Schedule", request, r => true);
                case "AccessGroupGetList": return list("group", "AccessGroup", request, r => true);
                case "CardGetList": return list("card", "Card", request, r => true);
                case "DeviceGetList": return list("device", "Device", request, r => true);
                case "DoorGetList": return list("door", "Door", request, r => (int)r["DeviceToken"] == (int)request["DeviceToken"]);
                case "ScheduleSet": return set("schedule", request, true);
                case "AccessGroupSet": return set("group", request, rulesKnown(request["Rules"]));
                case "DepartmentSet":
                    return set("department", request, known("department", request["ParentToken"]) && known("group", request["AccessGroupToken"])
                        && rulesKnown(request["OwnAccessRules"]));
                case "EmployeeSet":
                    return set("employee", request, (int)request["DepartmentToken"] != 0 && known("department", request["DepartmentToken"])
                        && known("group", request["AccessGroupToken"]) && rulesKnown(request["OwnAccessRules"])
                        && (request["CardTokens"] ?? new JArray()).All(t => known("card", t)), () => bindCards(request));
                case "CardSet":
                    var code = (string)request["Code"] ?? "";
                    var codeValid = code.Length > 0 && code.Length <= 12 && code.All(Uri.IsHexDigit)
                        && !_records["card"].Any(c => (string)c.Value["Code"] == code && c.Key != (int)request["Token"]);
                    return set("card", request, codeValid, requireName: false);
                case "ScheduleDelete": return delete("schedule", request);
                case "AccessGroupDelete": return delete("group", request);
                case "DepartmentDelete": return delete("department", request);
                case "EmployeeDelete": return delete("employee", request);
                case "CardDelete": return delete("card", request);
                default: return null;
            }
        }

        JObject list(string kind, string field, JObject request, Func<JObject, bool> match)
        {
            var start = (int?)request["StartToken"] ?? 0;
            var page = _records[kind].Where(r => r.Key >= start && match(r.Value)).Take(PageSize).ToList();
            return new JObject
            {
                [field] = new JArray(page.Select(r => r.Value.DeepClone())),
                ["NextToken"] = page.Count > 0 ? page.Last().Key + 1 : start
            };
        }

        /// <summary>0 is "none"; any other token must name a record of the kind.</summary>
        bool known(string kind, JToken token)
        {
            var value = token == null || token.Type == JTokenType.Null ? 0 : (int)token;
            return value == 0 || _records[kind].ContainsKey(value);
        }

        bool rulesKnown(JToken rules)
        {
            return (rules ?? new JArray()).All(r => _records["door"].ContainsKey((int)r["DoorToken"]) && known("schedule", r["ScheduleToken"])
                && (int)r["ScheduleToken"] != 0);
        }

        JObject set(string kind, JObject request, bool valid, Action<int> after = null, bool requireName = true)
        {
            var token = (int?)request["Token"] ?? 0;
            if (!valid || (requireName && string.IsNullOrWhiteSpace((string)request["Name"])) || (token != 0 && !_records[kind].ContainsKey(token)))
                return new JObject { ["ResultToken"] = 0 };
            if (token == 0) token = ++_next;
            request["Token"] = token;
            _records[kind][token] = request;
            if (after != null) after(token);
            return new JObject { ["ResultToken"] = token };
        }

        JObject set(string kind, JObject request, bool valid, Action bind)
        {
            return set(kind, request, valid, t => { request["Token"] = t; bind(); });
        }

        /// <summary>The employee's cards are those it names: each gets its token as UserToken.</summary>
        void bindCards(JObject employee)
        {
            var token = (int)employee["Token"];
            foreach (var card in _records["card"].Values)
            {
                var named = (employee["CardTokens"] ?? new JArray()).Any(t => (int)t == (int)card["Token"]);
                if (named) card["UserToken"] = token;
                else if ((int?)card["UserToken"] == token) card["UserToken"] = 0;
            }
        }

        JObject delete(string kind, JObject request)
        {
            var deleted = (request["Tokens"] ?? new JArray()).Select(t => (int)t).Where(t => _records[kind].Remove(t)).ToList();
            return new JObject { ["Deleted"] = new JArray(deleted) };
        }
    }
}
