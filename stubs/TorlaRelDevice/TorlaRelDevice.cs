// Stands in for the palm-vein / face / card terminals of 007_QuadeDor (UniPass, WTC, BS4, BS5M,
// ProxE, Quasar, UniPass Pro, KeyPass and their readers): each keeps its users, schedules, system
// parameters, IO table, network and identification settings, relays and event log in memory and
// answers the device SDK stand-in (stubs/TorlaRelSdk) one line a request on TCP 127.0.0.1:PORT;
// a UDP "SEARCH" on the same port is answered by every terminal.
//   mono TorlaRelDevice.exe --port 6007 SERIAL:TYPE[:READERSERIAL/READERTYPE...] ...
// (TYPE is the SDK's type number, 1 UniPass2 ... 11 KeyPass). Input lines:
//   event SERIAL CODEHEX [USER [CARD [TEMP]]]   a log record of the terminal (SERIAL may be a reader's)
//   card SERIAL N        the card the next card scan reads      palm SERIAL BASE64 [QUALITY]   the next biometric scan
//   door SERIAL 0|1      input SERIAL N 0|1     dump SERIAL     drop (closes every link)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class TorlaRelDevice
{
    class Terminal
    {
        public uint Serial, Type;
        public Terminal Parent;
        public readonly Dictionary<uint, uint> Params = new Dictionary<uint, uint> { { 1, 1000 }, { 2, 3000 }, { 3, 3 }, { 4, 30 }, { 5, 0 }, { 6, 0 } };
        public readonly Dictionary<uint, string> Users = new Dictionary<uint, string>();
        public readonly Dictionary<uint, string> Schedules = new Dictionary<uint, string>();
        public readonly Queue<string> Log = new Queue<string>();
        public string Io = "", Net = "127.0.0.1 6007 255.255.255.0 127.0.0.1 -", Ident = "0 0.0.0.0 0";
        public bool Relay, Door;
        public bool[] Inputs = new bool[4];
        public ulong NextCard;
        public string NextBio;
        public int Templates;
        public TimeSpan Clock;
    }

    static readonly Dictionary<uint, Terminal> s_terminals = new Dictionary<uint, Terminal>();
    static readonly List<TcpClient> s_links = new List<TcpClient>();
    static int s_port = 6007;

    static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--port") { s_port = int.Parse(args[++i]); continue; }
            var f = args[i].Split(':');
            var t = new Terminal { Serial = uint.Parse(f[0]), Type = uint.Parse(f[1]) };
            if (t.Type == 1 || t.Type == 4)
            {
                // UniPass 2 and BS4 keep their parameters under the UniPass2 keys (stubs/TorlaRelSdk/Params.cs).
                t.Params.Clear();
                foreach (var kv in new Dictionary<uint, uint> { { 1, 1000 }, { 2, 3000 }, { 4, 3 }, { 5, 30 }, { 11, 0 }, { 14, 0 } }) t.Params[kv.Key] = kv.Value;
            }
            s_terminals[t.Serial] = t;
            foreach (var r in f.Skip(2))
            {
                var rf = r.Split('/');
                s_terminals[uint.Parse(rf[0])] = new Terminal { Serial = uint.Parse(rf[0]), Type = uint.Parse(rf[1]), Parent = t };
            }
        }
        var listener = new TcpListener(IPAddress.Loopback, s_port);
        listener.Start();
        new Thread(search) { IsBackground = true }.Start();
        new Thread(() => { while (true) { var c = listener.AcceptTcpClient(); lock (s_links) s_links.Add(c); new Thread(() => serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        Console.WriteLine("terminals on 127.0.0.1:{0}: {1}", s_port, string.Join(", ", s_terminals.Values.Select(t => t.Serial + "/" + t.Type)));
        string line;
        while ((line = Console.ReadLine()) != null)
            try { input(line.Trim()); } catch (Exception e) { Console.WriteLine("? " + e.Message); }
        Thread.Sleep(Timeout.Infinite);
    }

    static void search()
    {
        using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, s_port)))
            while (true)
            {
                IPEndPoint from = null;
                if (Encoding.ASCII.GetString(udp.Receive(ref from)) != "SEARCH") continue;
                foreach (var t in s_terminals.Values.Where(x => x.Parent == null))
                {
                    var a = Encoding.ASCII.GetBytes(string.Format("{0} {1} 127.0.0.1 {2}", t.Type, t.Serial, s_port));
                    udp.Send(a, a.Length, from);
                }
                Console.WriteLine("search answered");
            }
    }

    static Terminal get(string serial) { return s_terminals[uint.Parse(serial)]; }

    /// <summary>The terminal whose log a record of a reader goes to.</summary>
    static Terminal top(Terminal t) { return t.Parent ?? t; }

    static void input(string line)
    {
        var f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (f.Length == 0 || f[0].StartsWith("#")) return;
        lock (s_terminals)
            switch (f[0])
            {
                case "event":
                    var t = get(f[1]);
                    top(t).Log.Enqueue(string.Join(",", t.Serial, f.Length > 3 ? f[3] : "0", f[2], (DateTime.Now + t.Clock).ToString("yyyyMMddHHmmss"), f.Length > 5 ? f[5] : "0", f.Length > 4 ? f[4] : "0"));
                    break;
                case "card": get(f[1]).NextCard = ulong.Parse(f[2]); break;
                case "palm": get(f[1]).NextBio = f[2] + ":" + (f.Length > 3 ? f[3] : "80"); break;
                case "door": get(f[1]).Door = f[2] == "1"; break;
                case "input": get(f[1]).Inputs[int.Parse(f[2]) - 1] = f[3] == "1"; break;
                case "dump":
                    var d = get(f[1]);
                    Console.WriteLine("dump {0}: relay {1} users [{2}] schedules [{3}] params [{4}] io [{5}] net [{6}] ident [{7}]", d.Serial, d.Relay ? 1 : 0,
                        string.Join("; ", d.Users.Select(u => u.Key + "=" + u.Value)), string.Join("; ", d.Schedules.Select(s => s.Key + "=" + s.Value)),
                        string.Join(",", d.Params.Select(p => p.Key + "=" + p.Value)), d.Io, d.Net, d.Ident);
                    break;
                case "drop":
                    lock (s_links) { s_links.ForEach(c => c.Close()); s_links.Clear(); }
                    break;
            }
    }

    static void serve(TcpClient client)
    {
        try
        {
            var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string answer;
                lock (s_terminals)
                    try { answer = handle(line.Split(' ')); } catch (Exception e) { answer = "ERR 6"; Console.WriteLine("? " + line + ": " + e.Message); }
                writer.WriteLine(answer);
            }
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }

    static string logs(Terminal t, int max)
    {
        var recs = new List<string>();
        while (t.Log.Count > 0 && recs.Count < Math.Max(1, max)) recs.Add(t.Log.Dequeue());
        return string.Join(";", recs);
    }

    static string handle(string[] f)
    {
        Terminal t;
        if (!s_terminals.TryGetValue(uint.Parse(f[0]), out t)) return "ERR 5";
        string text(int i) { return f[i] == "-" ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(f[i])); }
        switch (f[1])
        {
            case "OPEN":
                var features = t.Type == 12 || t.Type == 13 || t.Type == 14 ? "Init,User,Schedule" :
                    "Init,SetTime,GetSysParams,SetSysParams,SetIdentMode,Relay,User,Schedule,ScanCard" + (t.Type == 4 || t.Type == 5 || t.Type == 6 ? ",IOConfig" : "") +
                    (s_terminals.Values.Any(x => x.Parent == t) ? ",SearchChildren" : "");
                return "OK " + t.Type + " " + features;
            case "USERCOUNT": return "OK " + t.Users.Count + " " + t.Templates;
            case "FIRMWARE": return "OK 2.1." + t.Type;
            case "SETTIME": t.Clock = DateTime.ParseExact(f[2], "yyyyMMddHHmmss", null) - DateTime.Now; return "OK";
            case "INIT": t.Users.Clear(); t.Schedules.Clear(); t.Templates = 0; Console.WriteLine("{0}: initialized", t.Serial); return "OK";
            case "MINQUALITY": return "OK 60";
            case "GETPARAMS": return "OK " + string.Join(",", t.Params.Select(p => p.Key + "=" + p.Value));
            case "SETPARAMS":
                foreach (var p in f[2].Split(',').Where(x => x.Length > 0)) { var kv = p.Split('='); t.Params[uint.Parse(kv[0])] = uint.Parse(kv[1]); }
                Console.WriteLine("{0}: params {1}", t.Serial, f[2]);
                return "OK";
            case "GETIO": return "OK " + t.Io;
            case "SETIO": t.Io = f[2] == "." ? "" : f[2]; Console.WriteLine("{0}: io {1}", t.Serial, t.Io); return "OK";
            case "GETNET": return "OK " + t.Net;
            case "SETNET": t.Net = string.Join(" ", f.Skip(2)); Console.WriteLine("{0}: net {1}", t.Serial, t.Net); return "OK";
            case "IDENTSERVER": t.Ident = "1 " + f[2] + " " + f[3]; Console.WriteLine("{0}: identification by {1}:{2}", t.Serial, f[2], f[3]); return "OK";
            case "IDENTLOCAL": t.Ident = "0 0.0.0.0 0"; return "OK";
            case "GETIDENT": return "OK " + t.Ident;
            case "RELAY": t.Relay = f[2] == "1"; Console.WriteLine("{0}: relay {1}", t.Serial, t.Relay ? "on" : "off"); return "OK";
            case "SCANCARD":
                if (t.NextCard == 0) return "ERR 3";
                var card = t.NextCard; t.NextCard = 0; return "OK " + card;
            case "SCANBIO":
                if (t.NextBio == null) return "ERR 3";
                var bio = t.NextBio; t.NextBio = null; return "OK " + bio;
            case "ADDUSER":
                var tpl = f[10] == "-" ? 0 : f[10].Split(',').Length;
                t.Users[uint.Parse(f[2])] = string.Format("{0} {1} {2} cards {3} pin {4} schedule {5} locked {6} templates {7}", text(7), text(8), text(9), f[3], f[4], f[5], f[6], tpl);
                t.Templates += tpl;
                Console.WriteLine("{0}: user {1}: {2}", t.Serial, f[2], t.Users[uint.Parse(f[2])]);
                return "OK";
            case "REMOVEUSER": Console.WriteLine("{0}: user {1} removed", t.Serial, f[2]); return t.Users.Remove(uint.Parse(f[2])) ? "OK" : "ERR 5";
            case "BLOCKUSER": Console.WriteLine("{0}: user {1} blocked", t.Serial, f[2]); return "OK";
            case "ADDSCHED": t.Schedules[uint.Parse(f[2])] = f[3]; Console.WriteLine("{0}: schedule {1}: {2}", t.Serial, f[2], f[3]); return "OK";
            case "REMOVESCHED": t.Schedules.Remove(uint.Parse(f[2])); Console.WriteLine("{0}: schedule {1} removed", t.Serial, f[2]); return "OK";
            case "LOGS": return "OK " + logs(t, int.Parse(f[2]));
            case "LOGCACHE":
                Func<bool[], string> bits = b => string.Concat(b.Select(x => x ? "1" : "0"));
                return string.Format("OK {0} {1} {2} {3}|{4}", t.Door ? 1 : 0, t.Relay ? "1000" : "0000", bits(t.Inputs), "0000", logs(t, int.Parse(f[2])));
            case "CHILDREN": return "OK " + string.Join(",", s_terminals.Values.Where(x => x.Parent == t).Select(x => x.Serial + ":" + x.Type));
        }
        return "ERR 4";
    }
}
