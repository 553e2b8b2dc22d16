// Stand-in for the electronic key cabinet of part 064 (safekey.run) and its web service
// QKEY_Service: SOAP 1.1 over HTTP on http://127.0.0.1:<port>/QKEY_Service.asmx, namespace
// http://tempuri.org/, each operation taking DataXML, ParamXML, ParamCRC and answering one XML
// string. StartSession opens a session (AUTHENTICATION/SESSSION ID); every other call must carry
// it as ParamXML and ParamCRC = CRC-32 of DataXML + ParamXML + password, else ERRORS "CRC not
// valid" / "Session expired". It keeps blocks of key places, the keys (one in each of the first
// places), owners and the unread log in memory. Operations: GetKeyPlaceStatusList,
// GetKeyStatusList, GetLogList (unread entries, "No data" when none), GetOwnerList,
// GetOwnerInfo, AddOwner (refuses a card code another owner has), DelOwner.
// Start: KeyCabinet.exe [--port 8090] [--password P] [--blocks 2] [--places 4] [--keys 3]
// Input lines: pickup KEY_ID OWNER_ID | putback KEY_ID | expire (drops the sessions) | sleep MS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace KeyCabinet
{
    public class Cabinet
    {
        const string NS = "http://tempuri.org/";

        public class Key { public string Id, Name, Owner; public int Block, Place; public DateTime Date = DateTime.Now; }

        public string Password = string.Empty;
        public readonly int Blocks, Places;
        public readonly List<Key> Keys = new List<Key>();
        public readonly Dictionary<string, XElement> Owners = new Dictionary<string, XElement>();
        public Action<string> Log = Console.WriteLine;
        readonly List<XElement> _logs = new List<XElement>();
        readonly HashSet<string> _sessions = new HashSet<string>();
        HttpListener _listener;
        int _session, _logNumber;

        public Cabinet(int blocks, int places, int keys)
        {
            Blocks = blocks;
            Places = places;
            for (int i = 0; i < keys; i++)
                Keys.Add(new Key { Id = "K" + (i + 1), Name = "Key " + (i + 1), Block = i / places + 1, Place = i % places + 1 });
        }

        public void Listen(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); } catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { _listener.Stop(); _listener.Close(); }

        void serve(HttpListenerContext context)
        {
            var request = XDocument.Load(context.Request.InputStream).Descendants(XName.Get("Body", "http://schemas.xmlsoap.org/soap/envelope/")).Single().Elements().Single();
            Func<string, string> field = name => (string)request.Element(XName.Get(name, NS)) ?? string.Empty;
            string answer;
            lock (this) answer = call(request.Name.LocalName, field("DataXML"), field("ParamXML"), field("ParamCRC"));
            if (request.Name.LocalName != "GetLogList" || !answer.StartsWith("<ERRORS"))
                Log(string.Format("{0} {1} -> {2}", request.Name.LocalName, field("DataXML"), answer));
            var op = request.Name.LocalName;
            var body = string.Format("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><{0}Response xmlns=\"{1}\"><{0}Result>{2}</{0}Result></{0}Response></s:Body></s:Envelope>",
                op, NS, SecurityElement.Escape(answer));
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string error(string text) { return new XElement("ERRORS", new XElement("ERROR", new XAttribute("MESSAGE", text))).ToString(SaveOptions.DisableFormatting); }

        static string ok() { return "<OK />"; }

        string call(string op, string data, string param, string crc)
        {
            if (op == "StartSession")
            {
                var id = (++_session).ToString();
                _sessions.Add(id);
                return new XElement("AUTHENTICATION", new XElement("SESSSION", new XAttribute("ID", id))).ToString(SaveOptions.DisableFormatting);
            }
            if (crc != Crc32(data + param + Password).ToString())
                return error("CRC not valid");
            var session = XElement.Parse(param).Element("SESSSION");
            if (session == null || !_sessions.Contains((string)session.Attribute("ID")))
                return error("Session expired");
            var input = data.Length > 0 ? XElement.Parse(data) : null;
            switch (op)
            {
                case "GetKeyPlaceStatusList":
                    return new XElement("KEYPLACES", Enumerable.Range(1, Blocks).SelectMany(b => Enumerable.Range(1, Places).Select(p => place(b, p)))).ToString(SaveOptions.DisableFormatting);
                case "GetKeyStatusList":
                    return new XElement("KEY_STATES", Keys.Select(k => new XElement("KEY_STATE", new XAttribute("KEY_ID", k.Id), new XAttribute("KEY_NAME", k.Name),
                        new XAttribute("STATE", k.Owner == null ? "PUT BACK" : "PICKED UP"), new XAttribute("OWNER_ID", k.Owner ?? ""), names(k.Owner),
                        new XAttribute("DATE", k.Date.ToString("s"))))).ToString(SaveOptions.DisableFormatting);
                case "GetLogList":
                    if (_logs.Count == 0)
                        return error("No data");
                    var logs = new XElement("LOGS", _logs).ToString(SaveOptions.DisableFormatting);
                    _logs.Clear();
                    return logs;
                case "GetOwnerList":
                    return new XElement("OWNERS", Owners.Keys.Select(id => new XElement("OWNER", new XAttribute("OWNER_ID", id), names(id)))).ToString(SaveOptions.DisableFormatting);
                case "GetOwnerInfo":
                    XElement owner;
                    return Owners.TryGetValue((string)input.Attribute("OWNER_ID"), out owner) ? owner.ToString(SaveOptions.DisableFormatting) : error("No data");
                case "AddOwner":
                    var ownerId = (string)input.Attribute("OWNER_ID");
                    if (Owners.ContainsKey(ownerId))
                        return error("Owner " + ownerId + " exists");
                    var codes = Owners.Values.SelectMany(o => o.Elements("ACCESS")).Select(a => (string)a.Attribute("ACCESS_ID"));
                    if (input.Elements("ACCESS").Any(a => codes.Contains((string)a.Attribute("ACCESS_ID"))))
                        return error("This code is already exists");
                    Owners[ownerId] = input;
                    return ok();
                case "DelOwner":
                    return Owners.Remove((string)input.Attribute("OWNER_ID")) ? ok() : error("No data");
                default:
                    return error("Operation " + op + " is not served");
            }
        }

        XElement place(int block, int place)
        {
            var key = Keys.FirstOrDefault(k => k.Block == block && k.Place == place && k.Owner == null);
            return new XElement("KEYPLACE", new XAttribute("GID", 1), new XAttribute("BLOCK", block), new XAttribute("KEYPLACE", place),
                new XAttribute("OPTO_SENSOR", key == null ? "OFF" : "ON"), new XAttribute("FIX_KEY", "NO"), new XAttribute("KEY_ID", key == null ? "" : key.Id),
                new XAttribute("ERR_ID", 0), new XAttribute("ERR_MSG", ""), new XAttribute("KEY_NAME", key == null ? "" : key.Name));
        }

        /// <summary>The owner's name attributes as its record holds them.</summary>
        IEnumerable<XAttribute> names(string ownerId)
        {
            XElement owner;
            Owners.TryGetValue(ownerId ?? "", out owner);
            return new[] { "NAME_PREFIX", "FIRSTNAME", "MIDNAME", "LASTNAME" }.Select(n => new XAttribute(n, owner == null ? "" : (string)owner.Attribute(n) ?? ""));
        }

        /// <summary>A key taken (owner given) or put back: its state changes and a log entry KEYEVNT_1 / KEYEVNT_0 is kept.</summary>
        public void Move(string keyId, string owner)
        {
            lock (this)
            {
                var key = Keys.Single(k => k.Id == keyId);
                key.Owner = owner;
                key.Date = DateTime.Now;
                _logs.Add(new XElement("LOG", new XAttribute("LOG_TYP", owner == null ? "KEYEVNT_0" : "KEYEVNT_1"), new XAttribute("GID", 1),
                    new XAttribute("LOG_NUM", ++_logNumber), new XAttribute("BLOCK", key.Block), new XAttribute("KEYPLACE", key.Place),
                    new XAttribute("KEY_ID", key.Id), new XAttribute("KEY_NAME", key.Name), new XAttribute("DATE_K", key.Date.ToString("s")),
                    new XAttribute("DATE_E", key.Date.ToString("s")), new XAttribute("OWNER_ID", owner ?? ""), names(owner)));
            }
        }

        public void Expire() { lock (this) _sessions.Clear(); }

        public static uint Crc32(string text)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(text))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }

        static void Main(string[] args)
        {
            Func<string, string, string> arg = (name, fallback) =>
            {
                int i = Array.IndexOf(args, "--" + name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            };
            var cabinet = new Cabinet(int.Parse(arg("blocks", "2")), int.Parse(arg("places", "4")), int.Parse(arg("keys", "3"))) { Password = arg("password", "") };
            cabinet.Listen(int.Parse(arg("port", "8090")));
            Console.WriteLine("key cabinet on 127.0.0.1:" + arg("port", "8090"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 3 && words[0] == "pickup") cabinet.Move(words[1], words[2]);
                else if (words.Length == 2 && words[0] == "putback") cabinet.Move(words[1], null);
                else if (words.Length == 2 && words[0] == "sleep") Thread.Sleep(int.Parse(words[1]));
                else if (line == "expire") cabinet.Expire();
                else if (words.Length > 0) Console.WriteLine("? " + line);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
