// Stand-in for the intrusion/access panel that part 058 (QuadeDor.paradox_run) drives over a serial
// line with its own protocol (command byte, data, 8-bit byte sum): it answers PreInit (0x72), Init
// (0x5F), Login (0x00, the user code as four hex digits), memory reads (0x50: RAM pages of the state,
// EEPROM configuration, a bus module's serial), event log reads (0xE0), clock (0x30), arming (0x40),
// zone bypass / alarm memory (0xD0), EEPROM writes (0x60) and user writes (0x90), on the device end of a
// socat pty pair. It keeps areas, zones, bus modules, doors, users, troubles and an event log in memory;
// each change is logged as an event and sent live (0xE2 0xFF frame) ahead of the next answer.
// Start: ParadoxPanel.exe <device end of the pty pair> [user code, 1234]. Panel: serial 0A0B0C0D, EVO192
// v7.10; areas 1-2; zones 1-2 in area 1, 3-4 in area 2 (zone 1 on the panel's input 1); module 1 (serial
// 00C0FFEE) with door 1. Lines on its input change it as the field would:
//   open Z | close Z | alarm Z | trouble BIT on|off | event GROUP N1 N2 AREA | quiet (no live frames)
//   | spr (prints the time zones, access levels and users written to it)
// It prints a line for each request but the state polls, and for each input line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace ParadoxPanel
{
    public class Zone { public int Number, Area, Input; public string Label; public bool Open, Bypassed, Alarm; }

    public class Panel
    {
        public readonly string UserCode;
        public readonly uint Serial = 0x0A0B0C0D;
        public readonly Dictionary<int, string> Areas = new Dictionary<int, string> { { 1, "Office" }, { 2, "Store" } };
        /// <summary>Arm code (2 regular, 3 stay, 4 instant, 5 force) by area; absent = disarmed.</summary>
        public readonly Dictionary<int, int> Armed = new Dictionary<int, int>();
        public readonly List<Zone> Zones = new List<Zone>
        {
            new Zone { Number = 1, Area = 1, Input = 1, Label = "Front door" }, new Zone { Number = 2, Area = 1, Label = "Hall PIR" },
            new Zone { Number = 3, Area = 2, Label = "Store window" }, new Zone { Number = 4, Area = 2, Label = "Store PIR" }
        };
        /// <summary>Bus modules: address -> serial; door -> (module serial, label).</summary>
        public readonly Dictionary<int, uint> Modules = new Dictionary<int, uint> { { 1, 0x00C0FFEE } };
        public readonly Dictionary<int, Tuple<uint, string>> Doors = new Dictionary<int, Tuple<uint, string>> { { 1, Tuple.Create(0x00C0FFEEu, "Main door") } };
        public readonly Dictionary<int, byte[]> Users = new Dictionary<int, byte[]>();
        public readonly HashSet<int> Troubles = new HashSet<int>();
        /// <summary>Stored 12-byte records; record k (1-based) is Log[k-1], the pointer is the next slot.</summary>
        public readonly List<byte[]> Log = new List<byte[]>();
        readonly List<byte[]> _live = new List<byte[]>();
        public bool Quiet;
        public readonly byte[] Eeprom = new byte[65536];
        public TimeSpan ClockShift;
        public Action<string> Print = Console.WriteLine;

        public Panel(string userCode)
        {
            UserCode = userCode;
            for (int i = 0; i < 8; i++) label(0x3A63 + 107 * i, Areas.ContainsKey(i + 1) ? Areas[i + 1] : "");
            foreach (var z in Zones)
            {
                int i = z.Number - 1;
                Eeprom[(i < 96 ? 0x01F0 + 2 * i : 0x60B7 + 2 * (i - 96))] = (byte)(1 << 4 | z.Area);
                label(i < 96 ? 0x0430 + 16 * i : 0x62F7 + 16 * (i - 96), z.Label);
                if (z.Input > 0) Eeprom[(i < 96 ? 0x0010 + 5 * i : 0x5ED7 + 5 * (i - 96)) + 4] = (byte)z.Input;
            }
            foreach (var d in Doors)
            {
                int at = 0x33BC + 4 * (d.Key - 1);
                Eeprom[at] = (byte)(d.Value.Item1 >> 24); Eeprom[at + 1] = (byte)(d.Value.Item1 >> 16);
                Eeprom[at + 2] = (byte)(d.Value.Item1 >> 8); Eeprom[at + 3] = (byte)d.Value.Item1;
                label(0x345C + 16 * (d.Key - 1), d.Value.Item2);
            }
        }

        void label(int at, string text) { Encoding.ASCII.GetBytes(text.PadRight(16)).CopyTo(Eeprom, at); }

        DateTime now { get { return DateTime.Now + ClockShift; } }

        /// <summary>Logs an event and queues it live.</summary>
        public void Event(int group, int n1, int n2, int area)
        {
            var d = now;
            Log.Add(new byte[]
            {
                (byte)(d.Day << 3 | d.Month >> 1), (byte)((d.Month & 1) << 7 | d.Year / 100), (byte)((d.Year % 100) << 1 | d.Hour >> 4),
                (byte)((d.Hour & 0xF) << 4 | d.Minute >> 2), (byte)((d.Minute & 3) << 6 | group & 0x3F),
                (byte)(area << 4 | (n1 >> 8 & 3) << 2 | n2 >> 8 & 3), (byte)n1, (byte)n2, 0, 0, 0, 0
            });
            if (Quiet) return;
            var live = new byte[37];
            live[0] = 0xE2; live[1] = 0xFF; live[2] = (byte)Log.Count; live[3] = (byte)(Log.Count >> 8);
            live[4] = (byte)(d.Year / 100); live[5] = (byte)(d.Year % 100); live[6] = (byte)d.Month; live[7] = (byte)d.Day;
            live[8] = (byte)d.Hour; live[9] = (byte)d.Minute; live[10] = (byte)group;
            live[11] = (byte)(area & 0xF | (n1 >> 8 & 3) << 6 | (n2 >> 8 & 3) << 4); live[12] = (byte)n1; live[13] = (byte)n2;
            _live.Add(sum(live));
        }

        static byte[] sum(byte[] frame)
        {
            frame[frame.Length - 1] = (byte)frame.Take(frame.Length - 1).Sum(b => b);
            return frame;
        }

        static byte[] frame(byte cmd, IEnumerable<byte> body, int length)
        {
            var f = new byte[length];
            f[0] = cmd;
            body.Take(length - 2).ToArray().CopyTo(f, 1);
            return sum(f);
        }

        /// <summary>The state RAM read in 64-byte pages 1, 2, 3, 4, 9, 10, 11 and 16, laid out end to end.</summary>
        byte[] stateRam()
        {
            var b = new byte[512];
            int t = 0;
            foreach (int bit in Troubles) b[13 + bit / 8] |= (byte)(1 << bit % 8);
            var d = now;
            b[18] = (byte)(d.Year / 100); b[19] = (byte)(d.Year % 100); b[20] = (byte)d.Month; b[21] = (byte)d.Day;
            b[22] = (byte)d.Hour; b[23] = (byte)d.Minute; b[24] = (byte)d.Second;
            b[25] = 220; b[26] = 137; b[27] = 138;
            foreach (var z in Zones)
            {
                int i = z.Number - 1, half = i < 96 ? 0 : 1, k = i % 96;
                if (z.Open) b[(half == 0 ? 28 : 256) + k / 8] |= (byte)(1 << k % 8);
                int eol = (half == 0 ? 64 : 292) + k;
                if (z.Bypassed) b[eol] |= 0x08;
                if (z.Alarm) b[eol] |= 0x40;
            }
            foreach (var a in Areas.Keys)
            {
                int at = 160 + (a - 1) * 6, code;
                if (Armed.TryGetValue(a, out code)) b[at] |= (byte)(code == 3 ? 0x05 : 0x03);
                else if (!Zones.Any(z => z.Area == a && z.Open)) b[at + 1] |= 0x01;
            }
            b[209] = (byte)(Log.Count + 1); b[210] = (byte)((Log.Count + 1) >> 8);
            foreach (int m in Modules.Keys) b[448 + m / 8] |= (byte)(1 << m % 8);
            t++;
            return b;
        }

        /// <summary>The answer to one request frame (live events ahead of it), or null for none.</summary>
        public byte[] Answer(byte[] req)
        {
            var data = req.Skip(1).Take(req.Length - 2).ToList();
            byte cmd = req[0];
            byte[] answer;
            switch (cmd)
            {
                case 0x72:
                    var pre = new byte[35]; pre[0] = 0xFF;
                    pre[11] = (byte)(Serial >> 24); pre[12] = (byte)(Serial >> 16); pre[13] = (byte)(Serial >> 8); pre[14] = (byte)Serial;
                    answer = frame(0x72, pre, 37); Print("preinit"); break;
                case 0x5F:
                    var init = new byte[35]; init[0] = 0xFF; init[3] = 0x05; init[4] = 7; init[5] = 10;
                    answer = frame(0x72, init, 37); Print("init"); break;
                case 0x00:
                    string code = data[9].ToString("X2") + data[10].ToString("X2");
                    bool ok = code == UserCode;
                    Print("login " + code + (ok ? " accepted" : " refused"));
                    answer = frame(ok ? (byte)0x10 : (byte)0x70, new byte[] { 37 }, 37); break;
                case 0x50:
                    int address = req[4] << 8 | req[5], length = req[6];
                    if (req[3] != 0)
                    {
                        uint serial;
                        if (!Modules.TryGetValue(req[3], out serial)) { Print("module " + req[3] + ": none"); return null; }
                        Print("module " + req[3] + " serial read");
                        answer = frame(0x52, new byte[] { 17, 0, req[3], 0, 1, (byte)(serial >> 24), (byte)(serial >> 16), (byte)(serial >> 8), (byte)serial, 0, 0, 0, 0, 0x01, 0x23 }, 17);
                        break;
                    }
                    byte[] mem;
                    if (req[2] == 0x80)
                    {
                        int page = Array.IndexOf(new[] { 1, 2, 3, 4, 9, 10, 11, 16 }, address);
                        mem = page < 0 ? new byte[64] : stateRam().Skip(page * 64).Take(64).ToArray();
                    }
                    else mem = Eeprom.Skip(address).Take(length).ToArray();
                    answer = frame(0x50, new byte[] { (byte)(length + 7), req[2], req[3], req[4], req[5] }.Concat(mem.Take(length)), length + 7);
                    break;
                case 0xE0:
                    int from = req[4] << 8 | req[5], count = req[6];
                    Print(string.Format("events {0}..{1}", from, from + count - 1));
                    var records = Enumerable.Range(from, count).SelectMany(k => k >= 1 && k <= Log.Count ? Log[k - 1] : new byte[12]);
                    answer = frame(0xE2, new byte[] { (byte)(7 + 12 * count), 0, 0, req[4], req[5] }.Concat(records), 7 + 12 * count);
                    break;
                case 0x30:
                    var set = new DateTime(req[6] * 100 + req[7], req[8], req[9], req[10], req[11], 0);
                    ClockShift = set - DateTime.Now;
                    Print("clock " + set.ToString("yyyy-MM-dd HH:mm"));
                    answer = frame(0x30, new byte[] { 37 }, 37); break;
                case 0x40:
                    for (int a = 1; a <= 8; a++)
                    {
                        int action = req[6 + (a - 1) / 2] >> (a % 2 == 1 ? 4 : 0) & 0xF;
                        if (action == 0 || !Areas.ContainsKey(a)) continue;
                        if (action == 6) { Armed.Remove(a); Event(22, 0, 4, a); }
                        else { Armed[a] = action; Event(12, 0, 7, a); }
                        Print(string.Format("area {0}: {1}", a, action == 6 ? "disarm" : "arm " + action));
                    }
                    answer = frame(0x40, new byte[] { 37 }, 37); break;
                case 0xD0:
                    foreach (var z in Zones.Where(z => (req[6 + (z.Number - 1) / 8] & 1 << (z.Number - 1) % 8) != 0))
                    {
                        if (req[2] == 0x08) { z.Bypassed = req[3] == 8; if (z.Bypassed) Event(3, z.Number, 0, z.Area); }
                        else if (req[2] == 0x80) z.Alarm = false;
                        Print(string.Format("zone {0}: {1}", z.Number, req[2] == 0x08 ? (z.Bypassed ? "bypass" : "unbypass") : "alarm memory cleared"));
                    }
                    answer = frame(0xD0, new byte[] { 37 }, 37); break;
                case 0x60:
                    int at = req[4] << 8 | req[5], n = req[1] - 7;
                    Array.Copy(req, 6, Eeprom, at, n);
                    Print(string.Format("flash {0:X4} {1}", at, BitConverter.ToString(req, 6, n)));
                    answer = frame(0x60, new byte[] { 37 }, 37); break;
                case 0x90:
                    int first = req[4] << 8 | req[5];
                    for (int u = 0; u < req[3]; u++)
                    {
                        var rec = req.Skip(6 + 15 * u).Take(15).ToArray();
                        if (rec.All(x => x == 0)) Users.Remove(first + u); else Users[first + u] = rec;
                        if (rec.Any(x => x != 0))
                            Print(string.Format("user {0}: pin {1:X6} areas {2:X2} level {3} tz {4} card {5:X6}", first + u,
                                rec[0] << 16 | rec[1] << 8 | rec[2], rec[4], rec[5] >> 4, rec[5] & 0xF, rec[7] << 16 | rec[8] << 8 | rec[9]));
                    }
                    answer = frame(0x90, new byte[] { 37 }, 37); break;
                default:
                    Print(string.Format("unknown command {0:X2}", cmd));
                    return null;
            }
            var live = _live.SelectMany(f => f).ToArray();
            _live.Clear();
            return live.Concat(answer).ToArray();
        }

        /// <summary>Frames requests off the line: PreInit, Init and Login are 37 bytes, the others say their length in byte 1.</summary>
        public void Serve(Stream line)
        {
            var buf = new List<byte>();
            int b;
            while ((b = line.ReadByte()) >= 0)
            {
                buf.Add((byte)b);
                int need = buf[0] == 0x72 || buf[0] == 0x5F || buf[0] == 0x00 ? 37 : buf.Count > 1 ? buf[1] : 0;
                if (buf.Count < 2) continue;
                if (need < 3) { buf.Clear(); continue; }
                if (buf.Count < need) continue;
                var req = buf.ToArray();
                buf.Clear();
                if ((byte)req.Take(req.Length - 1).Sum(x => x) != req[req.Length - 1]) { Print("bad checksum: " + BitConverter.ToString(req)); continue; }
                byte[] answer;
                lock (this) answer = Answer(req);
                if (answer != null) { line.Write(answer, 0, answer.Length); line.Flush(); }
            }
        }

        /// <summary>The time zone table (EEPROM 0x365C, 10 bytes each: two intervals of begin hh:mm, end hh:mm,
        /// day bits), the access level table (0x37BC, 4 bytes each: door bits) and the users, as lines.</summary>
        public IEnumerable<string> Spr()
        {
            for (int n = 0; n < 15; n++)
            {
                var t = Eeprom.Skip(0x365C + 10 * n).Take(10).ToArray();
                if (t.Any(x => x != 0))
                    yield return string.Format("time zone {0}: {1:D2}:{2:D2}-{3:D2}:{4:D2} days {5:X2}; {6:D2}:{7:D2}-{8:D2}:{9:D2} days {10:X2}",
                        n + 1, t[0], t[1], t[2], t[3], t[4], t[5], t[6], t[7], t[8], t[9]);
            }
            for (int n = 0; n < 15; n++)
            {
                int doors = BitConverter.ToInt32(Eeprom, 0x37BC + 4 * n);
                if (doors != 0) yield return string.Format("level {0}: doors {1:X8}", n + 1, doors);
            }
            foreach (var u in Users.OrderBy(u => u.Key))
                yield return string.Format("user {0}: pin {1:X6} areas {2:X2} level {3} tz {4} card {5:X6}", u.Key,
                    u.Value[0] << 16 | u.Value[1] << 8 | u.Value[2], u.Value[4], u.Value[5] >> 4, u.Value[5] & 0xF, u.Value[7] << 16 | u.Value[8] << 8 | u.Value[9]);
        }

        public string Operate(string input)
        {
            var w = input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return "";
            lock (this)
            {
                Zone z = w.Length > 1 ? Zones.FirstOrDefault(x => x.Number.ToString() == w[1]) : null;
                switch (w[0])
                {
                    case "open": if (z == null) break; z.Open = true; Event(0, z.Number, 1, z.Area);
                        if (Armed.ContainsKey(z.Area)) { z.Alarm = true; Event(1, z.Number, 0, z.Area); }
                        return "zone " + z.Number + " open";
                    case "close": if (z == null) break; z.Open = false; Event(0, z.Number, 0, z.Area); return "zone " + z.Number + " closed";
                    case "alarm": if (z == null) break; z.Alarm = true; Event(1, z.Number, 0, z.Area); return "zone " + z.Number + " alarm";
                    case "trouble":
                        int bit = int.Parse(w[1]);
                        if (w[2] == "on") Troubles.Add(bit); else Troubles.Remove(bit);
                        Event(w[2] == "on" ? 36 : 37, 0, 2, 0);
                        return "trouble " + bit + " " + w[2];
                    case "event": Event(int.Parse(w[1]), int.Parse(w[2]), int.Parse(w[3]), int.Parse(w[4])); return "event " + w[1];
                    case "quiet": Quiet = !Quiet; return "quiet " + Quiet;
                    case "spr": return string.Join(Environment.NewLine, Spr());
                }
            }
            return "? " + input;
        }

        static void Main(string[] args)
        {
            var panel = new Panel(args.Length > 1 ? args[1] : "1234");
            var line = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() =>
            {
                string input;
                while ((input = Console.ReadLine()) != null)
                    Console.WriteLine(panel.Operate(input.Trim()));
            }) { IsBackground = true }.Start();
            Console.WriteLine("panel " + panel.Serial.ToString("X8") + " on " + args[0]);
            panel.Serve(line);
        }
    }
}
