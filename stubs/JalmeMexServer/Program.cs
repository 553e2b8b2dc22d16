// Stand-in for the access-control system of part 054 (JalmeMex.run), reached two ways:
// - its text command socket on 127.0.0.1:<socket port>: a command a line, each answered by one
//   line, "OK" and the items separated by ';', or "ERROR" and a text:
//     getDevices();                 OK KEY:NAME;...          the controllers
//     getServices();                OK CTRLKEY:POINT=STATE;... the access points of the controllers
//     execute(CMD, "CTRLKEY:POINT"); CMD isLocked / isUnlocked (OK true|false), lock, unlock,
//                                    normal, provideAccess (OK)
// - its SOAP 1.1 web service at http://127.0.0.1:<port>/ws (an HttpListener) over the driver's
//   own message and data contracts (054_JalmeMex/src/JalmeMex/run/AeosWebServiceType.cs):
//   findAccessPoint, findEntrance, findEntranceGroup (by UnitOfAuthType when given) and
//   confirmAccessPoints (confirms the unconfirmed alarms of the access points of that name and
//   type, and returns them); any other operation gets a SOAP fault.
// It keeps in memory the controllers, the access points (id, name, type, controller, entrance,
// state, unconfirmed alarm), the entrances and the entrance groups (seeded below: two of each kind
// the driver keeps, and one of each it leaves out).
// Start: JalmeMexServer.exe [--port 6054] [--socket 5054]
// Input lines: alarm POINT (an unconfirmed alarm at an access point), dump, drop (closes the
// command connections), sleep MS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using JalmeMex.run;

namespace JalmeMexServer
{
    public class Controller
    {
        public string Key, Name;
    }

    public class Point
    {
        public long Id, EntranceId;
        public string Name, Type, Controller, State = "locked";
        public bool Alarm;
        public string Key { get { return Controller + ":" + Name; } }
    }

    public class Entrance
    {
        public long Id;
        public string Name, Description;
    }

    public class Group
    {
        public long Id;
        public string Name, Description, UnitOfAuthType;
        public long[] Entrances;
    }

    public class Site
    {
        const string NS = "urn:JalmeMex.run", SoapNS = "http://schemas.xmlsoap.org/soap/envelope/";
        public Action<string> Log = Console.WriteLine;
        public readonly List<Controller> Controllers = new List<Controller>();
        public readonly List<Point> Points = new List<Point>();
        public readonly List<Entrance> Entrances = new List<Entrance>();
        public readonly List<Group> Groups = new List<Group>();
        readonly List<TcpClient> _connections = new List<TcpClient>();
        HttpListener _listener;
        TcpListener _socket;

        public Site()
        {
            Controllers.Add(new Controller { Key = "K1", Name = "AP7803 Hall" });
            Controllers.Add(new Controller { Key = "K2", Name = "AP7003 Yard" });
            Controllers.Add(new Controller { Key = "K3", Name = "AP5000 Lift" });
            Controllers.Add(new Controller { Key = "K4", Name = "AP7" });
            Points.Add(new Point { Id = 101, Name = "Front door", Type = "Door", Controller = "K1", EntranceId = 11 });
            Points.Add(new Point { Id = 102, Name = "Back door", Type = "Door", Controller = "K2", EntranceId = 12 });
            Points.Add(new Point { Id = 103, Name = "Lift door", Type = "Door", Controller = "K3", EntranceId = 13 });
            Entrances.Add(new Entrance { Id = 11, Name = "Main entrance", Description = "Main" });
            Entrances.Add(new Entrance { Id = 12, Name = "Yard entrance", Description = "Yard" });
            Entrances.Add(new Entrance { Id = 13, Name = "Lift entrance", Description = "Lift" });
            Groups.Add(new Group { Id = 21, Name = "Ground floor", Description = "Floor", UnitOfAuthType = "OnLine", Entrances = new long[] { 11, 12 } });
            Groups.Add(new Group { Id = 22, Name = "Archive", Description = "Floor", UnitOfAuthType = "OffLine", Entrances = new long[] { 11 } });
            Groups.Add(new Group { Id = 23, Name = "Roof", Description = "Floor", UnitOfAuthType = "OnLine", Entrances = new long[] { 13 } });
        }

        public void Listen(int port, int socketPort)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/ws/", port));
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
            _socket = new TcpListener(IPAddress.Loopback, socketPort);
            _socket.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = _socket.AcceptTcpClient(); } catch (Exception) { return; }
                    lock (_connections) _connections.Add(client);
                    new Thread(() => converse(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            _listener.Close();
            _socket.Stop();
            Drop();
        }

        public void Drop()
        {
            lock (_connections)
            {
                foreach (var client in _connections) client.Close();
                _connections.Clear();
            }
        }

        void converse(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.UTF8);
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    string answer;
                    lock (this) answer = Command(line.Trim());
                    Log(string.Format("{0} -> {1}", line.Trim(), answer));
                    writer.WriteLine(answer);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        static readonly Regex Execute = new Regex("^execute\\((\\w+), \"([^\"]*)\"\\);$");

        /// <summary>One command of the socket and its answer line.</summary>
        public string Command(string line)
        {
            if (line == "getDevices();")
                return "OK " + string.Join(";", Controllers.Select(c => c.Key + ":" + c.Name));
            if (line == "getServices();")
                return "OK " + string.Join(";", Points.Select(p => p.Key + "=" + p.State));
            var match = Execute.Match(line);
            if (!match.Success)
                return "ERROR unknown command";
            var point = Points.FirstOrDefault(p => p.Key == match.Groups[2].Value);
            if (point == null)
                return "ERROR unknown service " + match.Groups[2].Value;
            switch (match.Groups[1].Value)
            {
                case "isLocked": return point.State == "locked" ? "OK true" : "OK false";
                case "isUnlocked": return point.State == "unlocked" ? "OK true" : "OK false";
                case "lock": point.State = "locked"; return "OK";
                case "unlock": point.State = "unlocked"; return "OK";
                case "normal": point.State = "normal"; return "OK";
                case "provideAccess": return "OK";
                default: return "ERROR unknown command " + match.Groups[1].Value;
            }
        }

        /// <summary>
        /// One SOAP call: the body's element names the operation; its message contract (the class of
        /// that name) names the part and its type; the answer is the operation's Response element
        /// holding the response contract's part, or a SOAP fault.
        /// </summary>
        void serve(HttpListenerContext context)
        {
            string body;
            int status = 200;
            var posted = XDocument.Load(context.Request.InputStream);
            var request = posted.Descendants(XName.Get("Body", SoapNS)).Single().Elements().Single();
            var name = request.Name.LocalName;
            try
            {
                var handler = GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance);
                var requestType = typeof(AeosWebServiceType).Assembly.GetType("JalmeMex.run." + name);
                var responseType = typeof(AeosWebServiceType).Assembly.GetType("JalmeMex.run." + name + "Response");
                if (handler == null || requestType == null || responseType == null)
                    throw new InvalidOperationException("operation not served: " + name);
                var input = requestType.GetFields().Single();
                var output = responseType.GetFields().Single();
                var element = request.Element(XName.Get(input.Name, NS));
                object argument = null;
                if (element != null)
                    using (var reader = element.CreateReader())
                        argument = new DataContractSerializer(input.FieldType, input.Name, NS).ReadObject(reader);
                object result;
                lock (this)
                {
                    try { result = handler.Invoke(this, new[] { argument }); }
                    catch (TargetInvocationException ex) { throw ex.InnerException; }
                }
                var document = new XDocument();
                using (var writer = document.CreateWriter())
                    new DataContractSerializer(output.FieldType, output.Name, NS).WriteObject(writer, result);
                body = new XElement(XName.Get(name + "Response", NS), document.Root).ToString(SaveOptions.DisableFormatting);
            }
            catch (Exception ex)
            {
                status = 500;
                body = new XElement(XName.Get("Fault", SoapNS), new XElement("faultcode", "s:Server"), new XElement("faultstring", ex.Message)).ToString(SaveOptions.DisableFormatting);
            }
            var bytes = Encoding.UTF8.GetBytes(string.Format("<s:Envelope xmlns:s=\"{0}\"><s:Body>{1}</s:Body></s:Envelope>", SoapNS, body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static AccessPointInfo info(Point p)
        {
            return new AccessPointInfo { Id = p.Id, Name = p.Name, Type = p.Type, EntranceId = p.EntranceId };
        }

        public AccessPointInfo[] findAccessPoint(AccessPointSearchInfo search)
        {
            var found = Points.Select(info).ToArray();
            Log(string.Format("findAccessPoint -> {0}", string.Join(", ", found.Select(p => p.Id + " " + p.Name))));
            return found;
        }

        public EntranceInfo[] findEntrance(EntranceSearchInfo search)
        {
            var found = Entrances.Select(e => new EntranceInfo { Id = e.Id, Name = e.Name, Description = e.Description }).ToArray();
            Log(string.Format("findEntrance -> {0}", string.Join(", ", found.Select(e => e.Id + " " + e.Name))));
            return found;
        }

        public EntranceGroupInfo[] findEntranceGroup(EntranceGroupSearchInfo search)
        {
            var unit = search == null || search.EntranceGroupInfo == null ? null : search.EntranceGroupInfo.UnitOfAuthType;
            var found = Groups.Where(g => unit == null || g.UnitOfAuthType == unit)
                .Select(g => new EntranceGroupInfo { Id = g.Id, Name = g.Name, Description = g.Description, UnitOfAuthType = g.UnitOfAuthType, EntranceIdList = g.Entrances }).ToArray();
            Log(string.Format("findEntranceGroup {0} -> {1}", unit, string.Join(", ", found.Select(g => g.Id + " " + g.Name))));
            return found;
        }

        public AccessPointInfo[] confirmAccessPoints(UnconfirmedAccessPointSearchInfo search)
        {
            var wanted = search == null ? null : search.AccessPointInfo;
            if (wanted == null)
                throw new ArgumentException("no access point given");
            var confirmed = Points.Where(p => p.Alarm && p.Name == wanted.Name && p.Type == wanted.Type).ToList();
            foreach (var point in confirmed) point.Alarm = false;
            Log(string.Format("confirmAccessPoints {0} ({1}) -> {2}", wanted.Name, wanted.Type, string.Join(", ", confirmed.Select(p => p.Name))));
            return confirmed.Select(info).ToArray();
        }

        /// <summary>One input line (see the top of this file).</summary>
        public void Input(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;
            switch (words[0])
            {
                case "alarm":
                    lock (this)
                    {
                        var point = Points.FirstOrDefault(p => p.Name == words[1]);
                        if (point == null) throw new ArgumentException("no access point " + words[1]);
                        point.Alarm = true;
                    }
                    Log("alarm at " + words[1]);
                    break;
                case "dump":
                    lock (this)
                        foreach (var p in Points)
                            Log(string.Format("{0} {1} {2}{3}", p.Id, p.Key, p.State, p.Alarm ? " alarm" : ""));
                    break;
                case "drop":
                    Drop();
                    break;
                case "sleep":
                    Thread.Sleep(int.Parse(words[1]));
                    break;
                default:
                    throw new ArgumentException("unknown input: " + words[0]);
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var site = new Site();
            int port = 6054, socket = 5054;
            for (int i = 0; i + 1 < args.Length; i += 2)
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--socket": socket = int.Parse(args[i + 1]); break;
                }
            site.Listen(port, socket);
            Console.WriteLine("web service on http://127.0.0.1:{0}/ws, command socket on 127.0.0.1:{1}", port, socket);
            string line;
            while ((line = Console.ReadLine()) != null)
                try { site.Input(line); }
                catch (Exception ex) { Console.WriteLine("input: " + ex.Message); }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
