// Stand-in for a bus of door controllers of part 056 (CyrovexEw2Run) behind a serial-to-TCP
// converter: it listens on 127.0.0.1:PORT for the driver and answers the bus frames (0xE1 address
// seq code data sum 0xE2, 0xE1..0xE4 sent as 0xE3 and value - 0xE0): ping, set time, async mode,
// read log, mark log as read, remove all events, read and write memory. Each controller keeps its
// memory (card and index areas, rights, schedules, door modes, outputs, active areas at
// 0x204855/0x204856), its clock, async flag and event log. A card shown at a reader is looked up
// through the active index and card area, the rights record and the reader's day schedule, and
// logged as event 1 (granted) or 16 (no access).
// Start: CyrovexEw2Bus.exe --port 5056 --controllers 1,2
// Input lines: card ADDR READER FACILITY CODE | door ADDR READER open|close | power ADDR on|off |
//   tamper ADDR on|off | event ADDR CODE [READER] | dump ADDR | drop | sleep MS
// Output: each request of the driver (but read-log polls with an empty log) with its answer, and
// each event put in a log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CyrovexEw2Bus
{
    public class Unit
    {
        public byte Address;
        public bool Async = true;
        public TimeSpan ClockOffset;
        public readonly Dictionary<int, byte> Memory = new Dictionary<int, byte>();
        public readonly List<byte[]> Log = new List<byte[]>();
        public int Restarts;
        public uint EventIndex;

        public byte this[int address]
        {
            get { byte b; return Memory.TryGetValue(address, out b) ? b : (byte)0; }
            set { Memory[address] = value; }
        }
        public byte[] Read(int address, int count) { return Enumerable.Range(address, count).Select(a => this[a]).ToArray(); }
        public DateTime Now { get { return DateTime.Now + ClockOffset; } }
    }

    public class Bus
    {
        // memory map (the driver's constants)
        public const int RIGHTS = 3164800, SCHEDULES = 3164200, CARD_AREA_1 = 6291496, CARD_AREA_2 = 7340072,
            INDEX_AREA_1 = 8347648, INDEX_AREA_2 = 8368128, ACTIVE_CARD_AREA = 2115669, ACTIVE_INDEX_AREA = 2115670,
            CMD = 0x210200, OUTPUTS = 0x203100, PULSES = 0x203800, RESTART = 0x304000, DOOR_1 = 0x3040DA, DOOR_2 = 0x3040DF, BITS = 0x304030;
        const byte PING = 0x01, SET_TIME = 0x02, ASYNC_MODE = 0x03, READ_LOG = 0x10, MARK_LOG_AS_READ = 0x11,
            REMOVE_ALL_EVENTS = 0x12, READ_MEMORY = 0x20, WRITE_MEMORY = 0x21;

        public readonly Dictionary<byte, Unit> Units = new Dictionary<byte, Unit>();
        public Action<string> Print = Console.WriteLine;
        TcpListener _listener;
        TcpClient _client;
        readonly object _lock = new object();

        public Bus(IEnumerable<byte> addresses)
        {
            foreach (var a in addresses) Units[a] = new Unit { Address = a };
        }

        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(acceptLoop) { IsBackground = true }.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        void acceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); } catch (Exception) { return; }
                lock (_lock) { if (_client != null) _client.Close(); _client = client; }
                Print("link up");
                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }

        void serve(TcpClient client)
        {
            var stream = client.GetStream();
            var frame = new List<byte>();
            try
            {
                int b;
                while ((b = stream.ReadByte()) >= 0)
                {
                    if (b == 0xE1) frame.Clear();
                    frame.Add((byte)b);
                    if (b != 0xE2 || frame[0] != 0xE1) continue;
                    var body = unescape(frame);
                    frame.Clear();
                    if (body == null || body.Count < 4 || sum(body.Take(body.Count - 1)) != body[body.Count - 1]) { Print("bad frame"); continue; }
                    byte[] answer;
                    lock (_lock) answer = handle(body[0], body[2], body.Skip(3).Take(body.Count - 4).ToArray());
                    if (answer == null) continue;
                    var reply = new List<byte> { body[0], body[1], body[2] };
                    reply.AddRange(answer);
                    var bytes = escape(reply);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception) { }
            Print("link down");
        }

        static List<byte> unescape(List<byte> frame)
        {
            var body = new List<byte>();
            for (int i = 1; i < frame.Count - 1; i++)
            {
                if (frame[i] != 0xE3) { body.Add(frame[i]); continue; }
                if (++i >= frame.Count - 1) return null;
                body.Add((byte)(frame[i] + 0xE0));
            }
            return body;
        }

        static byte[] escape(List<byte> body)
        {
            body.Add(sum(body));
            var result = new List<byte> { 0xE1 };
            foreach (var b in body)
                if (b >= 0xE1 && b <= 0xE4) { result.Add(0xE3); result.Add((byte)(b - 0xE0)); } else result.Add(b);
            result.Add(0xE2);
            return result.ToArray();
        }

        static byte sum(IEnumerable<byte> bytes) { int s = 0; foreach (var b in bytes) s += b; return (byte)s; }

        /// <summary>The answer's data, or null for no answer (unknown address or command).</summary>
        byte[] handle(byte address, byte code, byte[] data)
        {
            Unit u;
            if (!Units.TryGetValue(address, out u)) return null;
            switch (code)
            {
                case PING:
                    Print(string.Format("{0}: ping", address));
                    return new byte[0];
                case SET_TIME:
                    var dt = unpackTime(data, 0);
                    u.ClockOffset = dt - DateTime.Now;
                    Print(string.Format("{0}: time set {1:yyyy-MM-dd HH:mm:ss}", address, dt));
                    return new byte[] { 0 };
                case ASYNC_MODE:
                    u.Async = data[0] != 0;
                    Print(string.Format("{0}: async mode {1}", address, u.Async ? "on" : "off"));
                    return new byte[] { 0 };
                case READ_LOG:
                    if (u.Log.Count == 0) return new byte[] { 0, 1 };
                    Print(string.Format("{0}: read log -> event {1} ({2} in log)", address, u.Log[0][10], u.Log.Count));
                    var rec = (byte[])u.Log[0].Clone();
                    rec[0] = (byte)Math.Min(255, u.Log.Count);
                    return rec;
                case MARK_LOG_AS_READ:
                    if (u.Log.Count > 0) u.Log.RemoveAt(0);
                    return new byte[] { 0 };
                case REMOVE_ALL_EVENTS:
                    Print(string.Format("{0}: {1} events removed", address, u.Log.Count));
                    u.Log.Clear();
                    return new byte[] { 0 };
                case READ_MEMORY:
                    {
                        int a = (data[0] << 16) | (data[1] << 8) | data[2];
                        var bytes = u.Read(a, data[3]);
                        Print(string.Format("{0}: read 0x{1:X6} -> {2}", address, a, BitConverter.ToString(bytes)));
                        return bytes;
                    }
                case WRITE_MEMORY:
                    {
                        int a = (data[0] << 16) | (data[1] << 8) | data[2];
                        var bytes = data.Skip(4).Take(data[3]).ToArray();
                        for (int i = 0; i < bytes.Length; i++) u[a + i] = bytes[i];
                        Print(string.Format("{0}: write 0x{1:X6} {2}{3}", address, a, BitConverter.ToString(bytes.Take(16).ToArray()), bytes.Length > 16 ? "... (" + bytes.Length + ")" : ""));
                        afterWrite(u, a, bytes);
                        return new byte[] { 0 };
                    }
            }
            return null;
        }

        void afterWrite(Unit u, int a, byte[] bytes)
        {
            if (a == CMD && bytes.Length == 4 && bytes[0] == 0x21 && bytes[1] == 0x43 && bytes[3] == 0xA5)
            {
                int from, length;
                switch (bytes[2])
                {
                    case 0xF2: from = CARD_AREA_1; length = CARD_AREA_2 - CARD_AREA_1; break;
                    case 0xF4: from = CARD_AREA_2; length = CARD_AREA_2 - CARD_AREA_1; break;
                    case 0xF5: from = INDEX_AREA_1; length = INDEX_AREA_2 - INDEX_AREA_1; break;
                    case 0xF6: from = INDEX_AREA_2; length = INDEX_AREA_2 - INDEX_AREA_1; break;
                    case 0xF3: from = 0x400000; length = 0x40000; break;
                    default: return;
                }
                foreach (var key in u.Memory.Keys.Where(k => k >= from && k < from + length).ToList()) u.Memory.Remove(key);
                Print(string.Format("{0}: area 0x{1:X2} cleared", u.Address, bytes[2]));
            }
            else if (a == RESTART && bytes[0] == 0x01 || a == 0x210300 && bytes[0] == 0x80)
            {
                u.Restarts++;
                Print(string.Format("{0}: restart", u.Address));
            }
            else if (a == OUTPUTS)
                Print(string.Format("{0}: outputs {1}", u.Address, string.Join(" ", Enumerable.Range(0, 4).Select(i => (i + 1) + ((bytes[0] >> i & 1) == 1 ? "=on" : "=off")))));
            else if (a >= PULSES && a < PULSES + 4 * 32 && (a - PULSES) % 32 == 0 && bytes[0] == 0x82)
            {
                var block = u.Read(a + 1, 14);
                Print(string.Format("{0}: output {1} {2} t0={3} t1={4} t2={5}", u.Address, (a - PULSES) / 32 + 1, block[10] == 1 ? "once" : "period",
                    block[2] + (block[3] << 8) + 1, block[5] + (block[6] << 8) + 1, block[8] + (block[9] << 8) + 1));
            }
            else if ((a == DOOR_1 || a == DOOR_2) && bytes.Length == 5)
                Print(string.Format("{0}: reader {1} door {2}", u.Address, a == DOOR_1 ? 1 : 2,
                    bytes[4] == 0xA0 ? "open once" : bytes[4] == 0xB0 ? "open" : bytes[4] == 0xC0 ? "closed" : bytes[4].ToString("X2")));
        }

        static DateTime unpackTime(byte[] d, int i)
        {
            return new DateTime(((d[i + 3] >> 2) & 0x3F) + 2000, ((d[i + 3] & 3) << 2) + ((d[i + 2] >> 6) & 3), (d[i + 2] >> 1) & 0x1F,
                ((d[i + 2] & 1) << 4) + ((d[i + 1] >> 4) & 0xF), ((d[i + 1] & 0xF) << 2) + ((d[i] >> 6) & 3), d[i] & 0x3F);
        }

        static byte[] packTime(DateTime t)
        {
            return new byte[] { (byte)(((t.Minute & 3) << 6) | t.Second), (byte)(((t.Hour & 0xF) << 4) | (t.Minute >> 2)),
                (byte)(((t.Month & 3) << 6) | (t.Day << 1) | (t.Hour >> 4)), (byte)(((t.Year - 2000) << 2) | (t.Month >> 2)) };
        }

        /// <summary>Puts an event record in the controller's log (the layout of the read-log answer).</summary>
        public void AddEvent(Unit u, byte code, byte reader, ulong card = 0, int param = 0, byte param13 = 0)
        {
            var rec = new byte[34];
            rec[1] = 0;
            u.EventIndex++;
            for (int i = 0; i < 4; i++) rec[2 + i] = (byte)(u.EventIndex >> (24 - 8 * i));
            Array.Copy(packTime(u.Now), 0, rec, 6, 4);
            rec[10] = code;
            rec[11] = reader;
            rec[12] = param13;
            for (int i = 0; i < 8; i++) rec[13 + i] = (byte)(card >> (56 - 8 * i));
            for (int i = 0; i < 4; i++) rec[28 + i] = (byte)(param >> (24 - 8 * i));
            u.Log.Add(rec);
            Print(string.Format("{0}: event {1} reader {2}{3}", u.Address, code, reader, card != 0 ? " card 0x" + card.ToString("X") : ""));
        }

        /// <summary>The Wiegand value the reader sends: even parity, facility, code, odd parity.</summary>
        public static ulong Wiegand(int bits, ulong facility, ulong code)
        {
            int facilityBits = bits == 34 ? 16 : 8, codeBits = bits - 2 - facilityBits, half = (bits - 2) / 2;
            ulong data = ((facility & ((1UL << facilityBits) - 1)) << codeBits) | (code & ((1UL << codeBits) - 1));
            Func<ulong, int> ones = v => { int n = 0; for (; v != 0; v >>= 1) n += (int)(v & 1); return n; };
            ulong even = (ulong)(ones(data >> half) % 2), odd = (ulong)(1 - ones(data & ((1UL << half) - 1)) % 2);
            return (even << (bits - 1)) | (data << 1) | odd;
        }

        /// <summary>A card at a reader: found through the active index, allowed by rights and the reader's schedule of today.</summary>
        public void Card(Unit u, byte reader, ulong facility, ulong code)
        {
            int bits = u[BITS] == 0 ? 26 : u[BITS];
            ulong value = Wiegand(bits, facility, code);
            string why;
            bool granted = decide(u, reader, value, out why);
            Print(string.Format("{0}: card {1}/{2} at reader {3}: {4}", u.Address, facility, code, reader, why));
            AddEvent(u, (byte)(granted ? 1 : 16), reader, value);
        }

        bool decide(Unit u, byte reader, ulong value, out string why)
        {
            int index = u[ACTIVE_INDEX_AREA] == 0 ? INDEX_AREA_1 : INDEX_AREA_2;
            int cards = u[ACTIVE_CARD_AREA] == 0 ? CARD_AREA_1 : CARD_AREA_2;
            int count = u[index] + (u[index + 1] << 8);
            for (int i = 0; i < count; i++)
            {
                int position = (u[index + 2 + 2 * i] << 8) + u[index + 3 + 2 * i] - 1;
                var rec = u.Read(cards + 40 * position, 40);
                ulong v = 0;
                for (int j = 0; j < 8; j++) v = (v << 8) | rec[2 + j];
                if (rec[0] != 0xFE || v != value) continue;
                int user = rec[10] + (rec[11] << 8);
                var rights = u.Read(RIGHTS + 14 * user, 14);
                if (rights.Take(8).All(b => b == 0xFF)) { why = "person " + (user + 1) + " blocked"; return false; }
                int end = (rights[0] << 8) + rights[1];
                if (end != 1 && u.Now.Date > new DateTime((end >> 9) + 2000, Math.Max(1, (end >> 5) & 0xF), Math.Max(1, end & 0x1F))) { why = "person " + (user + 1) + " expired"; return false; }
                int day = ((int)u.Now.DayOfWeek + 6) % 7;
                int schedule = rec[12 + (reader - 1) * 7 + day];
                if (schedule == 2) { why = "person " + (user + 1) + " always"; return true; }
                if (schedule < 3) { why = "person " + (user + 1) + " never"; return false; }
                var s = u.Read(SCHEDULES + (schedule - 1) * 6, 6);
                int now = (u.Now.Hour << 6) + u.Now.Minute;
                for (int k = 0; k < 2; k++)
                {
                    int iv = (s[3 * k] << 16) + (s[3 * k + 1] << 8) + s[3 * k + 2];
                    if (iv != 0xFFFFFF && now >= iv >> 12 && now <= (iv & 0xFFF)) { why = "person " + (user + 1) + " in schedule " + schedule; return true; }
                }
                why = "person " + (user + 1) + " out of schedule " + schedule;
                return false;
            }
            why = "unknown card (" + count + " in index)";
            return false;
        }

        public void Command(string line)
        {
            var f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length == 0 || f[0].StartsWith("#")) return;
            if (f[0] == "sleep") { Thread.Sleep(int.Parse(f[1])); return; }
            if (f[0] == "drop") { lock (_lock) if (_client != null) { _client.Close(); _client = null; } return; }
            Unit u;
            if (f.Length < 2 || !Units.TryGetValue(byte.Parse(f[1]), out u)) { Print("no such controller"); return; }
            lock (_lock)
                switch (f[0])
                {
                    case "card": Card(u, byte.Parse(f[2]), ulong.Parse(f[3]), ulong.Parse(f[4])); break;
                    case "door": AddEvent(u, (byte)(f[3] == "open" ? 231 : 232), byte.Parse(f[2])); break;
                    case "power": AddEvent(u, (byte)(f[2] == "on" ? 193 : 194), 0); break;
                    case "tamper": AddEvent(u, (byte)(f[2] == "on" ? 195 : 196), 0); break;
                    case "event": AddEvent(u, byte.Parse(f[2]), f.Length > 3 ? byte.Parse(f[3]) : (byte)0); break;
                    case "dump":
                        Print(string.Format("{0}: async {1}, clock {2:yyyy-MM-dd HH:mm:ss}, {3} events, restarts {4}, card area {5}, index area {6} with {7} cards, outputs 0x{8:X2}",
                            u.Address, u.Async ? "on" : "off", u.Now, u.Log.Count, u.Restarts, u[ACTIVE_CARD_AREA] + 1, u[ACTIVE_INDEX_AREA] + 1,
                            u[u[ACTIVE_INDEX_AREA] == 0 ? INDEX_AREA_1 : INDEX_AREA_2] + (u[(u[ACTIVE_INDEX_AREA] == 0 ? INDEX_AREA_1 : INDEX_AREA_2) + 1] << 8), u[OUTPUTS]));
                        break;
                    default: Print("unknown command"); break;
                }
        }

        static void Main(string[] args)
        {
            Func<string, string, string> opt = (n, def) => { int i = Array.IndexOf(args, n); return i >= 0 && i + 1 < args.Length ? args[i + 1] : def; };
            var bus = new Bus(opt("--controllers", "1").Split(',').Select(byte.Parse));
            var print = new object();
            bus.Print = t => { lock (print) Console.WriteLine(t); };
            int port = bus.Start(int.Parse(opt("--port", "5056")));
            bus.Print("controller bus stand-in on 127.0.0.1:" + port + ", controllers " + string.Join(",", bus.Units.Keys));
            string input;
            while ((input = Console.ReadLine()) != null)
            {
                bus.Print("# " + input);
                bus.Command(input);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
