// Stands in for the intrusion-alarm panel and its network module that part 021 (Satel2Run) drives:
// a loopback TCP server (or a serial pty) answering the panel's binary integration framing
// (FE FE, command, data, 16-bit checksum, FE 0D, FE stuffed as FE F0), optionally encrypted
// (length byte, then the frame with a 6-byte header encrypted by stubs/SatelCipher). It keeps in
// memory its objects, partitions, zones, outputs, expanders (one door), keypads, the users written
// to it and an event log, and raises the state changes the driver polls for.
//
//   mono SatelPanel.exe [--port 6021] [--key KEY] [--serial PATH] [--code 1111] [--short]
//
// --key turns encryption on (the 12-character key of the driver's _encryption_key); --code is the
// service code that commands must carry; --short makes the module serve 16-byte answers only.
// Layout: object 1; partitions 1, 2 (object 1); zones 1, 2 (partition 1), 3, 4 (partition 2);
// outputs 1, 2; expander 0 (address 129, a door controller) with door 0; keypad 0 (address 193).
// Input lines (stdin):
//   zone N 0|1        violate / restore zone N          tamper N 0|1     zone tamper
//   output N 0|1      output state                      door N 0|1       door opened
//   event CODE KIND SOURCE [PARTITION] [r] TEXT...      a new event log record (r: a restore)
//   trouble 0|1       troubles (and trouble memory)     service 0|1      service mode
//   users             list the users written            state            list the states
//   drop              close the client's connection     sleep N          pause N ms
// What the driver asks and what changes is printed on stdout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SatelPanel
{
    class User
    {
        public byte Number;
        public string Pin;
        public uint Partitions;
        public string Name;
        public byte[] Locks = new byte[8];
        public string Card;
        public byte Rights;
        public byte EndDays;
    }

    class Event
    {
        public int Index;
        public byte[] Record;
        public byte Kind;
        public string Text;
    }

    /// <summary>The panel: its state, the framing it answers, and its input lines (Operate).</summary>
    public class Panel
    {
        readonly object _lock = new object();
        readonly Dictionary<int, bool[]> _bits = new Dictionary<int, bool[]>();   // status command -> bits
        readonly HashSet<int> _changed = new HashSet<int>();                   // status commands changed since read
        readonly Dictionary<int, User> _users = new Dictionary<int, User>();
        readonly List<Event> _events = new List<Event>();
        readonly int[] _zonePartition = { 0, 1, 1, 2, 2 };
        bool _troubles, _service, _serve32 = true;
        TimeSpan _clockOffset = TimeSpan.Zero;
        byte[] _key;
        string _code = "1111";
        byte _myId;
        Stream _client;

        /// <summary>Where the panel tells what it is asked and what changes (stdout in the program).</summary>
        public Action<string> Print = Console.WriteLine;

        void print(string format, params object[] args)
        {
            Print(args.Length == 0 ? format : string.Format(format, args));
        }

        /// <param name="key">The 12-character link key (null: plain frames).</param>
        /// <param name="code">The service code commands must carry.</param>
        /// <param name="serve32">Whether the module serves the 32-byte status answers.</param>
        public Panel(string key, string code, bool serve32)
        {
            if (key != null)
                _key = Encoding.ASCII.GetBytes(key.PadRight(12, ' ') + key.PadRight(12, ' '));
            _code = code;
            _serve32 = serve32;
            _myId = (byte)new Random().Next(1, 255);
            addEvent(0x00, 0x00, 0, 0, false, "Panel started");
            addEvent(0x00, 0x00, 0, 0, false, "Clock set");
        }

        /// <summary>Accepts the driver's connections on listener, one thread each.</summary>
        public void Serve(TcpListener listener)
        {
            while (true)
            {
                TcpClient c;
                try { c = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                Print("client connected");
                new Thread(() => serve(c.GetStream())) { IsBackground = true }.Start();
            }
        }

        /// <summary>Serves one serial line (a pty) until it closes.</summary>
        public void Serve(Stream line)
        {
            serve(line);
        }

        /// <summary>
        /// Serves the serial line at this path (a pty) until it closes, reading and writing through
        /// two streams: on one stream, Mono's FileStream writes the bytes still in its read buffer
        /// ahead of the answer.
        /// </summary>
        public void Serve(string device)
        {
            using (var output = new FileStream(device, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
                serve(new FileStream(device, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1), output);
        }

        /// <summary>One input line (see the top of this file).</summary>
        public void Operate(string line)
        {
            input(line.Trim());
        }

        // ---- state ----

        bool[] bits(int cmd)
        {
            bool[] b;
            if (!_bits.TryGetValue(cmd, out b))
                _bits[cmd] = b = new bool[512];
            return b;
        }

        void set(int cmd, int index, bool value)
        {
            var b = bits(cmd);
            if (b[index] != value)
            {
                b[index] = value;
                _changed.Add(cmd);
            }
        }

        void addEvent(int code, byte kind, int source, int partition, bool restore, string text)
        {
            var now = DateTime.Now + _clockOffset;
            int minutes = now.Hour * 60 + now.Minute;
            var r = new byte[8];
            r[0] = (byte)(((now.Year % 4) << 6) | 0x30);
            r[1] = (byte)((6 << 5) | now.Day);
            r[2] = (byte)((now.Month << 4) | (minutes >> 8));
            r[3] = (byte)(minutes & 0xFF);
            r[4] = (byte)((partition << 3) | (restore ? 4 : 0) | ((code >> 8) & 3));
            r[5] = (byte)(code & 0xFF);
            r[6] = (byte)source;
            r[7] = 0;
            _events.Add(new Event { Index = _events.Count, Record = r, Kind = kind, Text = text });
        }

        void input(string line)
        {
            if (line.Length == 0 || line.StartsWith("#"))
                return;
            var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            lock (_lock)
            {
                switch (w[0])
                {
                    case "zone":
                        {
                            int n = int.Parse(w[1]) - 1;
                            bool on = w[2] == "1";
                            set(0x00, n, on);
                            int p = n + 1 < _zonePartition.Length ? _zonePartition[n + 1] - 1 : 0;
                            set(0x25, p, Enumerable.Range(0, 4).Any(z => bits(0x00)[z] && _zonePartition[z + 1] - 1 == p));
                            if (on && armed(p) && !bits(0x06)[n])
                            {
                                set(0x02, n, true);
                                set(0x04, n, true);
                                set(0x13, p, true);
                                set(0x15, p, true);
                            }
                            break;
                        }
                    case "tamper": set(0x01, int.Parse(w[1]) - 1, w[2] == "1"); break;
                    case "output": set(0x17, int.Parse(w[1]) - 1, w[2] == "1"); break;
                    case "door": set(0x18, int.Parse(w[1]), w[2] == "1"); break;
                    case "trouble":
                        // AC power trouble: system trouble bit 7 of troubles part 1 (byte 40), and in
                        // the trouble memory until cleared.
                        _troubles = w[1] == "1";
                        _changed.Add(0x1A);
                        set(0x1B, 40 * 8 + 7, _troubles);
                        if (_troubles)
                            set(0x20, 40 * 8 + 7, true);
                        break;
                    case "service":
                        _service = w[1] == "1";
                        _changed.Add(0x1A);
                        break;
                    case "event":
                        {
                            int i = 4;
                            int partition = 0;
                            bool restore = false;
                            if (w.Length > i && int.TryParse(w[i], out partition)) i++;
                            if (w.Length > i && w[i] == "r") { restore = true; i++; }
                            addEvent(int.Parse(w[1]), byte.Parse(w[2]), int.Parse(w[3]), partition, restore, string.Join(" ", w.Skip(i)));
                            print("event {0} logged", _events.Count - 1);
                            break;
                        }
                    case "users":
                        foreach (var u in _users.Values.OrderBy(x => x.Number))
                            print("user {0}: \"{1}\" pin {2} partitions 0x{3:X8} rights 0x{4:X2} days {5} locks {6} card {7}",
                                u.Number, u.Name, u.Pin, u.Partitions, u.Rights, u.EndDays, BitConverter.ToString(u.Locks), u.Card ?? "-");
                        print("users: {0}", _users.Count);
                        break;
                    case "state":
                        foreach (var kv in _bits.OrderBy(k => k.Key))
                        {
                            var on = Enumerable.Range(0, 512).Where(i => kv.Value[i]).ToList();
                            if (on.Count > 0)
                                print("0x{0:X2}: {1}", kv.Key, string.Join(",", on));
                        }
                        break;
                    case "drop":
                        if (_client != null) _client.Close();
                        break;
                    case "sleep":
                        Monitor.Exit(_lock);
                        try { Thread.Sleep(int.Parse(w[1])); }
                        finally { Monitor.Enter(_lock); }
                        break;
                    default:
                        Print("? " + line);
                        break;
                }
            }
        }

        bool armed(int partition)
        {
            return bits(0x0A)[partition];
        }

        // ---- framing ----

        static uint crc(IEnumerable<byte> data)
        {
            uint res = 0x1472;
            foreach (var b in data)
            {
                res = ((res << 1) | (res >> 15)) & 0xFFFF;
                res ^= 0xFFFF;
                res = (res + ((res >> 8) & 0xFF) + b) & 0xFFFF;
            }
            return res;
        }

        static byte[] frame(byte cmd, IEnumerable<byte> data)
        {
            var body = new List<byte> { cmd };
            body.AddRange(data);
            var c = crc(body);
            body.Add((byte)(c >> 8));
            body.Add((byte)c);
            var res = new List<byte> { 0xFE, 0xFE };
            foreach (var b in body)
            {
                res.Add(b);
                if (b == 0xFE) res.Add(0xF0);
            }
            res.Add(0xFE);
            res.Add(0x0D);
            return res.ToArray();
        }

        static int readByte(Stream s)
        {
            var one = new byte[1];
            return s.Read(one, 0, 1) == 1 ? one[0] : -1;
        }

        /// <summary>One request: command and data, checksum checked; null at the end of the stream.</summary>
        static List<byte> readPlain(Stream s)
        {
            int b, prev = -1;
            while (true)
            {
                if ((b = readByte(s)) < 0) return null;
                if (prev == 0xFE && b == 0xFE) break;
                prev = b;
            }
            var body = new List<byte>();
            while (true)
            {
                if ((b = readByte(s)) < 0) return null;
                if (b != 0xFE) { body.Add((byte)b); continue; }
                int n = readByte(s);
                if (n == 0xF0) body.Add(0xFE);
                else if (n == 0x0D) break;
                else return new List<byte>();
            }
            return body;
        }

        static List<byte> unframe(List<byte> raw)
        {
            if (raw.Count < 4 || raw[0] != 0xFE || raw[1] != 0xFE || raw[raw.Count - 2] != 0xFE || raw[raw.Count - 1] != 0x0D)
                return new List<byte>();
            var body = new List<byte>();
            for (int i = 2; i < raw.Count - 2; i++)
            {
                body.Add(raw[i]);
                if (raw[i] == 0xFE && raw[i + 1] == 0xF0) i++;
            }
            return body;
        }

        void serve(Stream s, Stream output = null)
        {
            output = output ?? s;
            _client = s;
            byte peerId = 0;
            ushort counter = 0;
            var rnd = new Random();
            try
            {
                while (true)
                {
                    List<byte> body;
                    if (_key != null)
                    {
                        int len = readByte(s);
                        if (len < 0) break;
                        var enc = new byte[len];
                        int got = 0;
                        while (got < len)
                        {
                            int r = s.Read(enc, got, len - got);
                            if (r <= 0) throw new EndOfStreamException();
                            got += r;
                        }
                        var dec = new byte[len];
                        SatelCipher.SatelEncrypt.satel_decrypt(dec, enc, (byte)len, _key);
                        peerId = dec[4];
                        var raw = dec.Skip(6).ToList();
                        int end = -1;
                        for (int i = raw.Count - 1; i > 0; i--)
                            if (raw[i] == 0x0D && raw[i - 1] == 0xFE) end = i + 1;
                        body = end > 0 ? unframe(raw.Take(end).ToList()) : new List<byte>();
                    }
                    else
                    {
                        body = readPlain(s);
                        if (body == null) break;
                    }

                    byte[] reply;
                    if (body.Count < 3 || crc(body.Take(body.Count - 2)) != (uint)((body[body.Count - 2] << 8) | body[body.Count - 1]))
                    {
                        print("<- bad frame {0}", BitConverter.ToString(body.ToArray()));
                        continue;
                    }
                    lock (_lock)
                        reply = handle(body[0], body.Skip(1).Take(body.Count - 3).ToList());

                    if (_key != null)
                    {
                        var plain = new List<byte> { (byte)rnd.Next(256), (byte)rnd.Next(256), (byte)(counter >> 8), (byte)counter, _myId, peerId };
                        counter++;
                        plain.AddRange(reply);
                        while (plain.Count < 16) plain.Add((byte)rnd.Next(256));
                        var enc = new byte[plain.Count];
                        SatelCipher.SatelEncrypt.satel_encrypt(enc, plain.ToArray(), (byte)plain.Count, _key);
                        reply = new[] { (byte)enc.Length }.Concat(enc).ToArray();
                    }
                    output.Write(reply, 0, reply.Length);
                    output.Flush();
                }
            }
            catch (Exception e)
            {
                Print("connection: " + e.Message);
            }
            Print("client gone");
            s.Close();
        }

        // ---- commands ----

        static byte[] result(byte code)
        {
            return frame(0xEF, new[] { code });
        }

        static string pinOf(List<byte> data, int offset, int length)
        {
            var sb = new StringBuilder();
            foreach (var b in data.Skip(offset).Take(length))
            {
                if ((b >> 4) > 9) break;
                sb.Append((char)('0' + (b >> 4)));
                if ((b & 0x0F) > 9) break;
                sb.Append((char)('0' + (b & 0x0F)));
            }
            return sb.ToString();
        }

        bool codeOk(List<byte> data)
        {
            var code = pinOf(data, 0, 8);
            return code == _code || _users.Values.Any(u => u.Pin == code);
        }

        static IEnumerable<int> bitsOf(List<byte> data, int offset)
        {
            for (int i = offset; i < data.Count; i++)
                for (int b = 0; b < 8; b++)
                    if ((data[i] & (1 << b)) != 0)
                        yield return (i - offset) * 8 + b;
        }

        static int statusLength(int cmd, bool longer)
        {
            if (cmd <= 0x08 || cmd == 0x17 || cmd == 0x26 || cmd == 0x28 || cmd == 0x29) return longer ? 32 : 16;
            if (cmd == 0x18 || cmd == 0x19) return 8;
            switch (cmd)
            {
                case 0x1B: case 0x20: case 0x2D: return 47;
                case 0x1C: return 26;
                case 0x1D: case 0x22: return 60;
                case 0x1E: case 0x23: return 30;
                case 0x1F: return 31;
                case 0x21: return 39;
                case 0x24: case 0x2F: return 48;
                case 0x2C: case 0x2E: return 45;
            }
            return 4;
        }

        static byte bcd(int v)
        {
            return (byte)(((v / 10) << 4) | (v % 10));
        }

        static byte[] packBits(bool[] b, int length)
        {
            var r = new byte[length];
            for (int i = 0; i < length * 8 && i < b.Length; i++)
                if (b[i]) r[i / 8] |= (byte)(1 << (i % 8));
            return r;
        }

        static readonly Dictionary<string, Tuple<int, byte, string, int>> _names = new Dictionary<string, Tuple<int, byte, string, int>>
        {
            // "type:number" -> (type, function, name, parent or -1)
            { "15:1", Tuple.Create(0x0F, (byte)0, "Building", -1) },
            { "16:1", Tuple.Create(0x10, (byte)0, "Office", 1) },
            { "16:2", Tuple.Create(0x10, (byte)0, "Store", 1) },
            { "5:1", Tuple.Create(0x05, (byte)1, "Entrance PIR", 1) },
            { "5:2", Tuple.Create(0x05, (byte)2, "Office PIR", 1) },
            { "5:3", Tuple.Create(0x05, (byte)1, "Store door", 2) },
            { "5:4", Tuple.Create(0x05, (byte)37, "Store smoke", 2) },
            { "4:1", Tuple.Create(0x04, (byte)1, "Siren", -1) },
            { "4:2", Tuple.Create(0x04, (byte)101, "Gate", -1) },
            { "3:129", Tuple.Create(0x03, (byte)0x08, "Door module", -1) },
            { "3:193", Tuple.Create(0x03, (byte)0x01, "Hall keypad", -1) },
        };

        byte[] handle(byte cmd, List<byte> data)
        {
            if (cmd != 0x7F && !(cmd <= 0x2F) && cmd != 0x8C && cmd != 0x8F)
                print("<- 0x{0:X2} {1}", cmd, BitConverter.ToString(data.ToArray()));
            var now = DateTime.Now + _clockOffset;
            switch (cmd)
            {
                case 0x7C: // module version: 11 digits and the flags
                    return frame(cmd, Encoding.ASCII.GetBytes("20520210315").Concat(new[] { (byte)(_serve32 ? 1 : 0) }));
                case 0x7E: // panel type, version, language, settings stored
                    return frame(cmd, new byte[] { 2 }.Concat(Encoding.ASCII.GetBytes("12120201105")).Concat(new byte[] { 0, 0xFF }));
                case 0x7F: // status commands changed since they were read
                    {
                        var flags = new byte[data.Count > 0 ? 6 : 5];
                        foreach (var c in _changed)
                            if (c / 8 < flags.Length) flags[c / 8] |= (byte)(1 << (c % 8));
                        return frame(cmd, flags);
                    }
                case 0x1A: // clock and basic status
                    _changed.Remove(0x1A);
                    return frame(cmd, new[] { bcd(now.Year / 100), bcd(now.Year % 100), bcd(now.Month), bcd(now.Day), bcd(now.Hour), bcd(now.Minute), bcd(now.Second),
                        (byte)((_service ? 0x80 : 0) | (_troubles ? 0x40 : 0) | (int)now.DayOfWeek), (byte)0 });
                case 0x8C: // the event before the given index (FF FF FF: the newest)
                    {
                        int asked = (data[0] << 16) | (data[1] << 8) | data[2];
                        int index = asked == 0xFFFFFF ? _events.Count - 1 : asked - 1;
                        var r = new List<byte>();
                        if (index >= 0 && index < _events.Count)
                        {
                            r.AddRange(_events[index].Record);
                            r.AddRange(new[] { (byte)(index >> 16), (byte)(index >> 8), (byte)index });
                        }
                        else
                            r.AddRange(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF });
                        r.AddRange(data.Take(3));
                        return frame(cmd, r);
                    }
                case 0x8F: // event text by code (and restore flag)
                    {
                        int code = ((data[0] & 3) << 8) | data[1];
                        bool restore = (data[0] & 4) != 0;
                        var e = _events.LastOrDefault(x => (((x.Record[4] & 3) << 8) | x.Record[5]) == code && ((x.Record[4] & 4) != 0) == restore);
                        var text = Encoding.ASCII.GetBytes((e != null ? e.Text : "Event " + code).PadRight(46).Substring(0, 46));
                        return frame(cmd, new[] { (byte)(code >> 8), (byte)code, e != null ? e.Kind : (byte)0, (byte)0, (byte)0 }.Concat(text));
                    }
                case 0xEE: // device name
                    {
                        Tuple<int, byte, string, int> n;
                        if (data[0] == 0x02)
                        {
                            User u;
                            if (!_users.TryGetValue(data[1], out u)) return result(0x08);
                            n = Tuple.Create(2, (byte)0, u.Name, -1);
                        }
                        else if (!_names.TryGetValue(data[0] + ":" + data[1], out n))
                            return result(0x08);
                        var r = new List<byte> { data[0], data[1], n.Item2 };
                        r.AddRange(Encoding.ASCII.GetBytes(n.Item3.PadRight(16).Substring(0, 16)));
                        if (n.Item4 >= 0) r.Add((byte)n.Item4);
                        return frame(cmd, r);
                    }
            }

            if (cmd <= 0x2F)
            {
                _changed.Remove(cmd);
                bool longer = data.Count > 0;
                return frame(cmd, packBits(bits(cmd), statusLength(cmd, longer)));
            }

            if (!codeOk(data))
            {
                Print("   wrong code");
                return result(0x01);
            }

            switch (cmd)
            {
                case 0x80: case 0x81: case 0x82: case 0x83: case 0xA0: case 0xA1: case 0xA2: case 0xA3:
                    {
                        var parts = bitsOf(data, 8).ToList();
                        bool force = cmd >= 0xA0;
                        if (!force && parts.Any(p => Enumerable.Range(1, 4).Any(z => _zonePartition[z] - 1 == p && bits(0x00)[z - 1] && !bits(0x06)[z - 1])))
                        {
                            Print("   partition with a violated zone: not armed");
                            return result(0x11);
                        }
                        foreach (var p in parts)
                        {
                            set(0x0A, p, true);
                            set(0x09, p, true);
                        }
                        print("   armed partitions {0}", string.Join(",", parts.Select(p => p + 1)));
                        return result(0xFF);
                    }
                case 0x84:
                case 0x85:
                    {
                        var parts = bitsOf(data, 8).ToList();
                        foreach (var p in parts)
                        {
                            if (cmd == 0x84)
                            {
                                set(0x0A, p, false);
                                set(0x09, p, false);
                            }
                            set(0x13, p, false);
                            set(0x15, p, false);
                        }
                        print("   {0} partitions {1}", cmd == 0x84 ? "disarmed" : "alarm cleared in", string.Join(",", parts.Select(p => p + 1)));
                        return result(0xFF);
                    }
                case 0x86: case 0x87: case 0x90:
                    {
                        var zones = bitsOf(data, 8).ToList();
                        foreach (var z in zones)
                            set(cmd == 0x90 ? 0x26 : 0x06, z, cmd != 0x87);
                        print("   zones {0} {1}", string.Join(",", zones.Select(z => z + 1)), cmd == 0x86 ? "bypassed" : cmd == 0x87 ? "unbypassed" : "isolated");
                        return result(0xFF);
                    }
                case 0x88: case 0x89: case 0x91:
                    {
                        var outs = bitsOf(data, 8).ToList();
                        foreach (var o in outs)
                            set(0x17, o, cmd == 0x88 || (cmd == 0x91 && !bits(0x17)[o]));
                        print("   outputs {0}: {1}", string.Join(",", outs.Select(o => o + 1)), string.Join(",", outs.Select(o => bits(0x17)[o] ? "on" : "off")));
                        return result(0xFF);
                    }
                case 0x8A:
                    {
                        var doors = bitsOf(data, 8).ToList();
                        foreach (var d in doors)
                            set(0x18, d, true);
                        print("   doors {0} opened", string.Join(",", doors));
                        return result(0xFF);
                    }
                case 0x8B:
                    foreach (var c in new[] { 0x20, 0x21, 0x22, 0x23, 0x24, 0x2E, 0x2F })
                        for (int i = 0; i < 512; i++)
                            set(c, i, false);
                    Print("   trouble memory cleared");
                    return result(0xFF);
                case 0x8D:
                    print("   1st code: partitions {0}, action {1}", string.Join(",", bitsOf(data.Take(12).ToList(), 8).Select(p => p + 1)), data.Count > 14 ? data[14] : -1);
                    foreach (var p in bitsOf(data.Take(12).ToList(), 8))
                        set(0x0D, p, data.Count > 14 && data[14] != 2);
                    return result(0xFF);
                case 0x8E:
                    {
                        var text = Encoding.ASCII.GetString(data.Skip(8).Take(14).ToArray());
                        var t = DateTime.ParseExact(text, "yyyyMMddHHmmss", null);
                        _clockOffset = t - DateTime.Now;
                        print("   clock set to {0:yyyy-MM-dd HH:mm:ss}", t);
                        return result(0xFF);
                    }
                case 0xE2: // user list: occupied slots as a bitmap from byte 31
                    {
                        var r = new byte[61];
                        foreach (var n in _users.Keys)
                            r[31 + (n - 1) / 8] |= (byte)(1 << ((n - 1) % 8));
                        return frame(cmd, r);
                    }
                case 0xE5:
                    {
                        if (!_users.Remove(data[8]))
                            return result(0x03);
                        print("   user {0} removed", data[8]);
                        return result(0x00);
                    }
                case 0xE6:
                case 0xE7:
                    {
                        byte n = data[8];
                        if (cmd == 0xE6 && _users.ContainsKey(n))
                            return result(0x04);
                        if (cmd == 0xE7 && !_users.ContainsKey(n))
                            return result(0x03);
                        var pin = pinOf(data, 9, 4);
                        if (_users.Values.Any(u => u.Number != n && u.Pin == pin) || pin == _code)
                        {
                            print("   user {0}: code already in use", n);
                            return result(0x05);
                        }
                        User user;
                        if (!_users.TryGetValue(n, out user))
                            _users[n] = user = new User { Number = n };
                        user.Pin = pin;
                        user.Partitions = BitConverter.ToUInt32(data.Skip(15).Take(4).ToArray(), 0);
                        user.Rights = data[19];
                        user.EndDays = data[20];
                        user.Name = Encoding.ASCII.GetString(data.Skip(25).Take(16).ToArray()).TrimEnd();
                        print("   user {0} {1}: \"{2}\" partitions 0x{3:X8}", n, cmd == 0xE6 ? "created" : "changed", user.Name, user.Partitions);
                        return result(0x00);
                    }
                case 0xE4:
                    {
                        User user;
                        if (!_users.TryGetValue(data[8], out user))
                            return result(0x03);
                        user.Locks = data.Skip(9).Take(8).ToArray();
                        print("   user {0} doors {1}", user.Number, BitConverter.ToString(user.Locks));
                        return result(0x00);
                    }
                case 0xE8:
                    {
                        User user;
                        byte n = data[9];
                        if (!_users.TryGetValue(n, out user))
                            return frame(cmd, new byte[] { data[8], n, 0, 1 });
                        ulong card = 0;
                        foreach (var b in data.Skip(10).Take(5))
                            card = (card << 8) | b;
                        user.Card = card.ToString();
                        print("   user {0} card {1}", n, user.Card);
                        return frame(cmd, new byte[] { data[8], n, 0, 0 });
                    }
            }
            return result(0x08);
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int port = 6021;
            string serial = null, key = null, code = "1111";
            bool serve32 = true;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--key": key = args[++i]; break;
                    case "--serial": serial = args[++i]; break;
                    case "--code": code = args[++i]; break;
                    case "--short": serve32 = false; break;
                }
            }
            var panel = new Panel(key, code, serve32);
            if (serial != null)
                new Thread(() => panel.Serve(serial)) { IsBackground = true }.Start();
            else
            {
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                new Thread(() => panel.Serve(listener)) { IsBackground = true }.Start();
            }
            Console.WriteLine("panel on " + (serial ?? "127.0.0.1:" + port) + (key != null ? ", encrypted" : ""));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try { panel.Operate(line); }
                catch (Exception e) { Console.WriteLine("? " + e.Message); }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
