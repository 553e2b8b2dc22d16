// Stand-in for the intrusion panel that part 063 (Ralnotix) drives over TCP; the panel can't be
// had. It listens on --address (default 127.0.0.2: the driver refuses 127.0.0.1) and --port
// (default 5063) and speaks the frames of 063's protocol: STX, DC1 when encrypted, a two-digit
// reference, the body "CMD[=VALUE]", a CRC-16 in four hex digits, ETX; STX/ETX/DLE inside a frame
// go as DLE and the byte XOR 0x40. After LCL is acknowledged, frames are encrypted with the RID
// value as key (--rid 0 keeps them plain). It answers:
//   RID?  RMT=<code> (--code, default 1234; N07 when wrong)  LCL  DCN
//   SSTT?  PSTT<n>?  ZSTT<n>?  ZALOC&?  PARTALOC&?  CLOCK?
//   ARM STAY DISARM GARM1..4 (every partition), ARMP/STAYP/DISARMP/GARM1..4=<n> (partition n:
//   N15 when there is none, N24 when it is not ready, i.e. has no 'R'), ZBYPAS=<n> (toggles 'B'
//   of zone n; N21 when there is none); anything else BCK.
// Partitions and zones: --parts 1:ER,2:E --zones 1:R,2:RO (number:status letters).
// Each line of standard input is a command; the changes are pushed to the driver as events
// (reference 50 and up), which it answers with ACK:
//   zone N LETTERS | part N LETTERS | panel LETTERS   sets a status and pushes it
//   message TEXT    pushes MSG=TEXT      drop    closes the connections
//   pair A ; B      two of the above pushed back to back, the second frame torn in two: its first
//                   half goes out with the first frame, the rest 200 ms later
//   sleep N         pauses N ms;  # starts a comment
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RalnotixPanel
{
    public class Panel
    {
        const byte STX = 2, ETX = 3, DLE = 0x10, MARK = 17;

        readonly IPAddress _address;
        readonly int _port;
        readonly ushort _rid;
        readonly string _code;
        readonly SortedDictionary<int, string> _parts = new SortedDictionary<int, string>();
        readonly SortedDictionary<int, string> _zones = new SortedDictionary<int, string>();
        readonly List<Session> _sessions = new List<Session>();
        readonly List<string> _received = new List<string>();
        string _panel = "";
        int _eventRef = 49;
        List<string> _held;
        TcpListener _listener;

        class Session
        {
            public Socket Socket;
            public bool LoggedIn, Encrypted;
        }

        public Panel(IPAddress address, int port, ushort rid, string code, string parts, string zones)
        {
            _address = address; _port = port; _rid = rid; _code = code;
            load(_parts, parts);
            load(_zones, zones);
        }

        static void load(SortedDictionary<int, string> map, string list)
        {
            foreach (var item in (list ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var p = item.Split(':');
                map[int.Parse(p[0])] = p.Length > 1 ? p[1] : "";
            }
        }

        /// <summary>Bodies received from the driver, in order (events' ACKs as "#NN ACK").</summary>
        public List<string> Received { get { lock (_sessions) return _received.ToList(); } }

        public string Partition(int n) { lock (_sessions) return _parts[n]; }
        public string Zone(int n) { lock (_sessions) return _zones[n]; }

        public void Up()
        {
            _listener = new TcpListener(_address, _port);
            _listener.Start();
            var listener = _listener;
            new Thread(() =>
            {
                while (true)
                {
                    Socket socket;
                    try { socket = listener.AcceptSocket(); }
                    catch (Exception) { return; }
                    var session = new Session { Socket = socket };
                    lock (_sessions) _sessions.Add(session);
                    Console.WriteLine("connected " + socket.RemoteEndPoint);
                    new Thread(() => talk(session)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Down()
        {
            _listener.Stop();
            drop();
        }

        void drop()
        {
            lock (_sessions) { foreach (var s in _sessions) s.Socket.Close(); _sessions.Clear(); }
        }

        /// <summary>One line of the console commands (see the top of this file).</summary>
        public void Operate(string line)
        {
            var w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return;
            switch (w[0])
            {
                case "zone": lock (_sessions) _zones[int.Parse(w[1])] = w.Length > 2 ? w[2] : ""; push("ZSTT" + w[1] + "=" + Zone(int.Parse(w[1]))); break;
                case "part": lock (_sessions) _parts[int.Parse(w[1])] = w.Length > 2 ? w[2] : ""; push("PSTT" + w[1] + "=" + Partition(int.Parse(w[1]))); break;
                case "panel": lock (_sessions) _panel = w.Length > 1 ? w[1] : ""; push("SSTT=" + _panel); break;
                case "message": push("MSG=" + line.Trim().Substring(8)); break;
                case "drop": drop(); break;
                case "pair":
                    lock (_sessions) _held = new List<string>();
                    foreach (var part in line.Trim().Substring(4).Split(';')) Operate(part);
                    List<string> bodies;
                    lock (_sessions) { bodies = _held; _held = null; }
                    pushTorn(bodies);
                    break;
                case "sleep": Thread.Sleep(int.Parse(w[1])); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }

        void push(string body)
        {
            List<Session> sessions;
            int refNum;
            lock (_sessions)
            {
                if (_held != null) { _held.Add(body); return; }
                sessions = _sessions.Where(s => s.LoggedIn).ToList();
                _eventRef = _eventRef >= 99 ? 50 : _eventRef + 1;
                refNum = _eventRef;
            }
            foreach (var s in sessions) send(s, refNum, body);
        }

        /// <summary>Pushes the bodies back to back; the last frame is cut in half, the second half sent 200 ms later.</summary>
        void pushTorn(List<string> bodies)
        {
            List<Session> sessions;
            var refs = new List<int>();
            lock (_sessions)
            {
                sessions = _sessions.Where(s => s.LoggedIn).ToList();
                foreach (var b in bodies) refs.Add(_eventRef = _eventRef >= 99 ? 50 : _eventRef + 1);
            }
            foreach (var s in sessions)
            {
                var data = new List<byte>();
                byte[] last = null;
                for (int i = 0; i < bodies.Count; i++) data.AddRange(last = frame(s, refs[i], bodies[i]));
                var cut = data.Count - last.Length / 2;
                try
                {
                    lock (s) s.Socket.Send(data.Take(cut).ToArray());
                    Thread.Sleep(200);
                    lock (s) s.Socket.Send(data.Skip(cut).ToArray());
                }
                catch (Exception) { }
            }
        }

        void talk(Session session)
        {
            var buffer = new List<byte>();
            var chunk = new byte[1024];
            try
            {
                int n;
                while ((n = session.Socket.Receive(chunk)) > 0)
                {
                    buffer.AddRange(chunk.Take(n));
                    int start, end;
                    while ((start = buffer.IndexOf(STX)) >= 0 && (end = buffer.IndexOf(ETX, start)) > 0)
                    {
                        var frame = unescape(buffer.GetRange(start, end - start + 1));
                        buffer.RemoveRange(0, end + 1);
                        if (frame[1] == MARK) crypt(_rid, frame);
                        var text = Encoding.UTF8.GetString(frame.ToArray());
                        var at = frame[1] == MARK ? 2 : 1;
                        var refNum = int.Parse(text.Substring(at, 2));
                        var body = text.Substring(at + 2, text.Length - at - 7);
                        if (crc(text.Substring(at, text.Length - at - 5)).ToString("X4") != text.Substring(text.Length - 5, 4))
                        {
                            Console.WriteLine("-> bad CRC: " + body);
                            continue;
                        }
                        Console.WriteLine("-> #" + refNum + " " + body);
                        lock (_sessions) _received.Add(refNum >= 50 ? "#" + refNum + " " + body : body);
                        if (refNum >= 50) continue;
                        var reply = answer(session, body);
                        send(session, refNum, reply);
                        if (body == "LCL" && reply == "ACK") session.Encrypted = _rid != 0;
                        if (body == "DCN") { session.Socket.Shutdown(SocketShutdown.Both); break; }
                    }
                }
            }
            catch (Exception) { }
            lock (_sessions) _sessions.Remove(session);
            session.Socket.Close();
            Console.WriteLine("disconnected");
        }

        string answer(Session session, string body)
        {
            string cmd = body, value = null;
            var eq = body.IndexOf('=');
            if (eq >= 0) { cmd = body.Substring(0, eq); value = body.Substring(eq + 1); }
            lock (_sessions)
            {
                if (cmd == "RID?") return "RID=" + _rid;
                if (cmd == "RMT") { session.LoggedIn = value == _code; return session.LoggedIn ? "ACK" : "N07"; }
                if (!session.LoggedIn) return "N27";
                switch (cmd)
                {
                    case "LCL": case "DCN": return "ACK";
                    case "SSTT?": return "SSTT=" + _panel;
                    case "ZALOC&?": return "ZALOC&=" + bitmap(_zones.Keys);
                    case "PARTALOC&?": return "PARTALOC&=" + bitmap(_parts.Keys);
                    case "CLOCK?": return "CLOCK=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    case "ARM": case "STAY": case "DISARM": case "GARM1": case "GARM2": case "GARM3": case "GARM4":
                        if (value == null)
                        {
                            if (_parts.Values.Any(p => !p.Contains('R') && cmd != "DISARM")) return "N24";
                            foreach (var k in _parts.Keys.ToList()) arm(k, cmd);
                            return "ACK";
                        }
                        return armPartition(cmd, value);
                    case "ARMP": case "STAYP": case "DISARMP":
                        return armPartition(cmd.Substring(0, cmd.Length - 1), value);
                    case "ZBYPAS":
                        int z;
                        if (!int.TryParse(value, out z) || !_zones.ContainsKey(z)) return "N21";
                        _zones[z] = _zones[z].Contains('B') ? _zones[z].Replace("B", "") : _zones[z] + "B";
                        pushLater("ZSTT" + z + "=" + _zones[z]);
                        return "ACK";
                }
                int n;
                if (cmd.StartsWith("PSTT") && cmd.EndsWith("?") && int.TryParse(cmd.Substring(4, cmd.Length - 5), out n))
                    return _parts.ContainsKey(n) ? cmd.TrimEnd('?') + "=" + _parts[n] : "N15";
                if (cmd.StartsWith("ZSTT") && cmd.EndsWith("?") && int.TryParse(cmd.Substring(4, cmd.Length - 5), out n))
                    return _zones.ContainsKey(n) ? cmd.TrimEnd('?') + "=" + _zones[n] : "N21";
                return "BCK";
            }
        }

        string armPartition(string cmd, string value)
        {
            int n;
            if (!int.TryParse(value, out n) || !_parts.ContainsKey(n)) return "N15";
            if (cmd != "DISARM" && !_parts[n].Contains('R')) return "N24";
            arm(n, cmd);
            return "ACK";
        }

        /// <summary>ARM sets 'A', STAY 'H', GARMk the digit k, DISARM clears them; the change is pushed as an event.</summary>
        void arm(int n, string cmd)
        {
            var letters = new string(_parts[n].Where(c => c != 'A' && c != 'H' && (c < '1' || c > '4')).ToArray());
            if (cmd == "ARM") letters += "A";
            else if (cmd == "STAY") letters += "H";
            else if (cmd.StartsWith("GARM")) letters += cmd.Substring(4);
            _parts[n] = letters;
            pushLater("PSTT" + n + "=" + letters);
        }

        /// <summary>Events a command causes follow its reply.</summary>
        void pushLater(string body)
        {
            new Thread(() => { Thread.Sleep(100); push(body); }) { IsBackground = true }.Start();
        }

        /// <summary>Hex digits, four numbers a digit, least significant bit first: {1,3,8} is "58".</summary>
        static string bitmap(IEnumerable<int> numbers)
        {
            var max = numbers.DefaultIfEmpty(0).Max();
            var nibbles = new int[(max + 3) / 4];
            foreach (var n in numbers) nibbles[(n - 1) / 4] |= 1 << ((n - 1) % 4);
            return string.Concat(nibbles.Select(x => x.ToString("X")));
        }

        void send(Session session, int refNum, string body)
        {
            var data = frame(session, refNum, body);
            try { lock (session) session.Socket.Send(data); }
            catch (Exception) { }
        }

        /// <summary>The bytes of one frame to the session.</summary>
        byte[] frame(Session session, int refNum, string body)
        {
            var content = refNum.ToString("00") + body;
            var text = "\u0002" + (session.Encrypted ? "\u0011" : "") + content + crc(content).ToString("X4") + "\u0003";
            var frame = Encoding.UTF8.GetBytes(text).ToList();
            if (session.Encrypted) crypt(_rid, frame);
            var data = new List<byte> { STX };
            for (int i = 1; i < frame.Count - 1; i++)
            {
                var b = frame[i];
                if (b == STX || b == ETX || b == DLE) { data.Add(DLE); data.Add((byte)(b ^ 0x40)); }
                else data.Add(b);
            }
            data.Add(ETX);
            Console.WriteLine("<- #" + refNum + " " + body);
            return data.ToArray();
        }

        static List<byte> unescape(List<byte> data)
        {
            var result = new List<byte>();
            for (int i = 0; i < data.Count; i++)
                result.Add(data[i] == DLE && i + 1 < data.Count ? (byte)(data[++i] ^ 0x40) : data[i]);
            return result;
        }

        /// <summary>The session cipher: XOR with a linear congruential stream seeded by the RID, past STX and the mark, up to ETX.</summary>
        static void crypt(ushort key, List<byte> data)
        {
            uint state = key;
            for (int i = 2; i < data.Count - 1; i++)
            {
                state = state * 1103515245 + 12345;
                data[i] ^= (byte)(state >> 16);
            }
        }

        static ushort crc(string text)
        {
            ushort crc = 0xFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(text))
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            string address = "127.0.0.2", code = "1234", parts = "1:ER,2:E", zones = "1:R,2:R";
            int port = 5063;
            ushort rid = 4660;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--address": address = args[i + 1]; break;
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--rid": rid = ushort.Parse(args[i + 1]); break;
                    case "--code": code = args[i + 1]; break;
                    case "--parts": parts = args[i + 1]; break;
                    case "--zones": zones = args[i + 1]; break;
                }
            }
            var panel = new Panel(IPAddress.Parse(address), port, rid, code, parts, zones);
            panel.Up();
            Console.WriteLine("panel on {0}:{1}, RID {2}", address, port, rid);
            string line;
            while ((line = Console.ReadLine()) != null) panel.Operate(line);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
