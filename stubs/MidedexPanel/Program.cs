// Stand-in for the addressable fire-alarm panel network that part 078 (QuadeDor.midedex_run) drives
// over a serial line: a master panel and one sub-panel, two loops each, zones and loop devices, kept
// in memory. It answers the part's own frames (0x02, ASCII hex of: 0x03, BCD address, 0x5B, command,
// 0x00, length, data, 16-bit byte sum; 0x04) on the device end of a socat pty pair, only when they
// carry the master's bus address, and raises events as the panel's state changes.
// Start: MidedexPanel.exe <device end of the pty pair> [bus address, 1234]. Lines on its input change
// the panels as the field would (S = panel number, 0 is the master; L = loop; D = device):
//   fire S L D | input S L D N | fault S CODE P1 P2 P3 P4 | event S CODE P1 P2 P3 P4 | remove S | garble
// ("event" only logs an event; "remove" takes a sub-panel out of the master's list of sub-panels,
// though it still answers; "garble" spoils the checksum of the next answer). It prints one line
// for each request but the empty event polls, and for each input line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace MidedexPanel
{
    public class Device
    {
        public byte Loop, Number, Type, Zone;
        public bool Off;
        public string Text;
        /// <summary>Loop 2 sets bit 7 of the device address in the panel's lists.</summary>
        public byte Code { get { return (byte)((Loop == 2 ? 0x80 : 0) | Number); } }
    }

    public class Panel
    {
        public byte Number;
        public ushort Address;
        public string Name;
        public int Zones;
        public List<Device> Devices = new List<Device>();
        public List<byte[]> Faults = new List<byte[]>();             // code, 0, p1..p4
        public SortedSet<byte> DisabledZones = new SortedSet<byte>();
        public List<byte> DisabledDevices = new List<byte>(), DisabledIO = new List<byte>(), FiredDevices = new List<byte>();
        public List<byte[]> ActiveInputs = new List<byte[]>();        // device code, input
        public SortedDictionary<byte, byte> FireZones = new SortedDictionary<byte, byte>(); // zone, phase
        public Queue<byte[]> Events = new Queue<byte[]>();
        /// <summary>Lists changed since the last summary poll: faults, zones, devices, I/O devices, inputs.</summary>
        public bool[] Changed = new bool[5];
        public TimeSpan ClockShift;
        /// <summary>Whether the master lists it among its sub-panels.</summary>
        public bool Listed = true;
    }

    public class PanelNet
    {
        public readonly List<Panel> Panels = new List<Panel>();
        public readonly ushort Address;
        public Action<string> Log = Console.WriteLine;
        bool _garble;

        public PanelNet(ushort address)
        {
            Address = address;
            var master = new Panel { Number = 0, Address = address, Name = "Master panel", Zones = 2 };
            master.Devices.Add(new Device { Loop = 1, Number = 1, Type = 2, Zone = 1, Text = "Smoke hall" });
            master.Devices.Add(new Device { Loop = 1, Number = 2, Type = 133, Zone = 1, Text = "Door module" });
            master.Devices.Add(new Device { Loop = 1, Number = 4, Type = 3, Zone = 2, Off = true, Text = "Heat store" });
            master.Devices.Add(new Device { Loop = 2, Number = 1, Type = 128, Zone = 2, Text = "Sounder" });
            var sub = new Panel { Number = 1, Address = (ushort)(address + 1), Name = "Sub panel 1", Zones = 1 };
            sub.Devices.Add(new Device { Loop = 1, Number = 1, Type = 1, Zone = 1, Text = "Smoke office" });
            Panels.Add(master);
            Panels.Add(sub);
        }

        static byte bcd(int value) { return (byte)(value / 10 * 16 + value % 10); }
        static int fromBcd(byte value) { return value / 16 * 10 + value % 16; }

        static byte[] clock(DateTime t)
        {
            return new[] { bcd(t.Second), bcd(t.Minute), bcd(t.Hour), bcd((int)t.DayOfWeek), bcd(t.Day), bcd(t.Month), bcd(t.Year - 2000) };
        }

        static byte[] text(string s, int length)
        {
            var bytes = new byte[length];
            Encoding.ASCII.GetBytes(s, 0, Math.Min(s.Length, length - 1), bytes, 0);
            return bytes;
        }

        Panel panel(int number) { return Panels.FirstOrDefault(p => p.Number == number); }

        void raise(Panel p, byte code, byte flags, byte p1, byte p2, byte p3, byte p4)
        {
            p.Events.Enqueue(clock(DateTime.Now + p.ClockShift).Concat(new[] { code, flags, p1, p2, p3, p4 }).ToArray());
        }

        /// <summary>Applies one operator line; returns what it did.</summary>
        public string Operate(string line) { lock (this) return operate(line); }

        string operate(string line)
        {
            var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var n = w.Skip(1).Select(x => byte.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (w.Length == 1 && w[0] == "garble") { _garble = true; return "next answer garbled"; }
            var p = n.Length > 0 ? panel(n[0]) : null;
            if (p == null) return "? " + line;
            var dev = n.Length > 2 ? p.Devices.FirstOrDefault(d => d.Loop == n[1] && d.Number == n[2]) : null;
            if (w[0] == "fire" && dev != null)
            {
                if (!p.FiredDevices.Contains(dev.Code)) p.FiredDevices.Add(dev.Code);
                p.FireZones[dev.Zone] = 1;
                raise(p, 0x02, 0x10, dev.Zone, dev.Loop, dev.Number, 0);
                raise(p, 0x04, 0x10, dev.Zone, 0, 0, 0);
            }
            else if (w[0] == "input" && dev != null && n.Length == 4)
            {
                p.ActiveInputs.Add(new[] { dev.Code, n[3] });
                p.Changed[4] = true;
                raise(p, 0x07, 0, 0, dev.Loop, dev.Number, n[3]);
            }
            else if (w[0] == "fault" && n.Length == 6)
            {
                p.Faults.Add(new byte[] { n[1], 0, n[2], n[3], n[4], n[5] });
                p.Changed[0] = true;
                raise(p, n[1], 0x20, n[2], n[3], n[4], n[5]);
            }
            else if (w[0] == "remove" && p.Number != 0)
                p.Listed = false;
            else if (w[0] == "event" && n.Length == 6)
                raise(p, n[1], 0, n[2], n[3], n[4], n[5]);
            else
                return "? " + line;
            return "panel " + p.Number + ": " + line;
        }

        /// <summary>Panel commands of the master (0x29) and sub-panels (0x2A): bit flags.</summary>
        void command(Panel p, byte flags)
        {
            if ((flags & 0x02) != 0)
            {
                foreach (var zone in p.FireZones.Keys) raise(p, 0x04, 0x11, zone, 0, 0, 0);
                foreach (var code in p.FiredDevices)
                {
                    var d = p.Devices.First(x => x.Code == code);
                    raise(p, 0x02, 0x11, d.Zone, d.Loop, d.Number, 0);
                }
                foreach (var input in p.ActiveInputs) raise(p, 0x07, 0x01, 0, (byte)(input[0] >> 7 == 1 ? 2 : 1), (byte)(input[0] & 0x7F), input[1]);
                if (p.ActiveInputs.Count > 0) p.Changed[4] = true;
                p.FiredDevices.Clear(); p.FireZones.Clear(); p.ActiveInputs.Clear();
            }
            if ((flags & 0x04) != 0)
                foreach (var zone in p.FireZones.Keys.ToList())
                {
                    p.FireZones[zone] = 2;
                    raise(p, 0x08, 0x10, zone, 0, 0, 0);
                }
        }

        static byte flagged(bool changed, int count) { return (byte)((changed ? 0x80 : 0) | Math.Min(count, 0x7F)); }

        static byte[] status(params byte[] data) { return new byte[] { 0 }.Concat(data).ToArray(); }

        /// <summary>The answer's data to one request, or null when the panel keeps silent.</summary>
        public byte[] Answer(byte cmd, List<byte> d)
        {
            var p = panel(d.Count > 2 ? d[2] : -1);
            switch (cmd)
            {
                case 0x53:
                    p = panel(d[0] == 0x63 ? 0 : d[0] + 1);
                    if (p == null) return null;
                    var page = new List<byte> { 0, 0, 0, 0, 0 };
                    for (int i = 0; i < 5 && p.Events.Count > 0; i++) page.AddRange(p.Events.Dequeue());
                    return page.ToArray();
                case 0x6B:
                    if (p == null) return null;
                    int l1 = p.DisabledDevices.Count(x => x < 0x80), l2 = p.DisabledDevices.Count - l1;
                    int io1 = p.DisabledIO.Count(x => x < 0x80), io2 = p.DisabledIO.Count - io1;
                    var summary = status(0, (byte)(flagged(p.Changed[0], 0) | p.Faults.Count >> 8), (byte)p.Faults.Count,
                        flagged(p.Changed[1], p.DisabledZones.Count), flagged(p.Changed[2], l1), flagged(p.Changed[2], l2),
                        flagged(p.Changed[3], io1), flagged(p.Changed[3], io2), flagged(p.Changed[4], p.ActiveInputs.Count), 0);
                    p.Changed = new bool[5];
                    return summary;
                case 0x55:
                    return p == null ? null : status((byte)p.FireZones.Count, (byte)p.FireZones.Count(z => z.Value == 1), 0, 0, (byte)p.FiredDevices.Count);
                case 0x60:
                case 0x54:
                    var index = (d[0] << 8 | d[1]) - 1;
                    return p == null ? null : index < p.Faults.Count ? status(p.Faults[index]) : new byte[] { 1 };
                case 0x6D:
                    if (p == null) return null;
                    return d[0] == 1 ? status(0, 0).Concat(p.DisabledZones).ToArray()
                        : status(0, 0, 0, 0).Concat(d[0] == 2 ? p.DisabledDevices : p.DisabledIO).ToArray();
                case 0x6E:
                    if (p == null) return null;
                    return status(0, 0).Concat(d[0] == 1 ? p.ActiveInputs.SelectMany(x => x) : new byte[0]).ToArray();
                case 0x56:
                    return p == null || d[0] > p.FiredDevices.Count ? null : status(1, 0, p.FiredDevices[d[0] - 1]);
                case 0x57:
                    if (p == null || d[0] > p.FireZones.Count) return null;
                    var zone = p.FireZones.ElementAt(d[0] - 1);
                    return status(1, 0xC0, 0, 0, 0, 0, zone.Key, 0, (byte)(zone.Value == 1 ? 0 : 1));
                case 0x29:
                case 0x2A:
                    p = panel(cmd == 0x29 ? 0 : d[0] + 1);
                    if (p == null) return null;
                    command(p, d[1]);
                    return status();
                case 0x23:
                    if (p == null || d.Count != 10) return null;
                    p.ClockShift = new DateTime(2000 + fromBcd(d[9]), fromBcd(d[8]), fromBcd(d[7]), fromBcd(d[5]), fromBcd(d[4]), fromBcd(d[3])) - DateTime.Now;
                    return status();
                case 0x63:
                    return p == null ? null : status(clock(DateTime.Now + p.ClockShift));
                case 0x20:
                    if (p == null) return null;
                    raise(p, 0x01, 0, 0, 0, 0, 0);
                    return status();
                case 0x24:
                    if (p == null) return null;
                    if (d[0] == 1) p.DisabledZones.Add(d[1]); else p.DisabledZones.Remove(d[1]);
                    p.Changed[1] = true;
                    raise(p, 0x09, (byte)(d[0] == 1 ? 0 : 1), d[1], 0, 0, 0);
                    return status();
                case 0x25:
                case 0x26:
                    if (p == null) return null;
                    var list = cmd == 0x25 ? p.DisabledDevices : p.DisabledIO;
                    var code = (byte)((d[0] & 0x7F) << 7 | d[1]);
                    list.Remove(code);
                    if ((d[0] & 0x80) != 0) list.Add(code);
                    p.Changed[cmd == 0x25 ? 2 : 3] = true;
                    raise(p, 0x0A, (byte)((d[0] & 0x80) != 0 ? 0 : 1), 0, (byte)((d[0] & 0x7F) + 1), d[1], 0);
                    return status();
                case 0x48:
                    return p == null ? null : status(0, 0, 0, 0, 0, 2, 0, (byte)p.Zones, 0);
                case 0x49:
                    if (p == null) return null;
                    var info = new byte[0x28];
                    info[2] = (byte)Panels.Count(x => x.Number != 0 && x.Listed);
                    text(p.Name, 21).CopyTo(info, 0xd);
                    info[0x26] = (byte)(p.Address >> 8);
                    info[0x27] = (byte)p.Address;
                    return info;
                case 0x43:
                    return p == null ? null : status(0, (byte)p.Devices.Where(x => x.Loop == d[0] + 1).Select(x => (int)x.Number).DefaultIfEmpty(0).Max());
                case 0x41:
                case 0x42:
                    if (p == null) return null;
                    var dev = p.Devices.FirstOrDefault(x => x.Loop == d[0] + 1 && x.Number == d[1]) ?? new Device { Text = "" };
                    if (cmd == 0x42) return status(0).Concat(text(dev.Text, 60)).ToArray();
                    var rec = new byte[15];
                    rec[0xa] = dev.Type; rec[0xd] = dev.Zone; rec[0xe] = (byte)(dev.Off ? 0 : 1);
                    return rec;
                case 0x44:
                    return p == null ? null : status();
                case 0x45:
                    return p == null ? null : status(0).Concat(text("Zone " + d[0] + " of " + p.Name, 60)).ToArray();
            }
            return null;
        }

        /// <summary>Frames of the part's protocol: the hex body decoded, checked and answered.</summary>
        public void Serve(Stream line)
        {
            var frame = new List<byte>();
            int b;
            while ((b = line.ReadByte()) >= 0)
            {
                if (b == 0x02) frame.Clear();
                else if (b != 0x04) { frame.Add((byte)b); continue; }
                else if (frame.Count > 0)
                {
                    var answer = respond(Encoding.ASCII.GetString(frame.ToArray()));
                    frame.Clear();
                    if (answer != null) { line.Write(answer, 0, answer.Length); line.Flush(); }
                }
            }
        }

        byte[] respond(string hex)
        {
            var body = Enumerable.Range(0, hex.Length / 2).Select(i => byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber)).ToList();
            if (body.Count < 9 || body[6] + 9 != body.Count || body.Take(body.Count - 2).Sum(x => x) % 65536 != (body[body.Count - 2] << 8 | body[body.Count - 1]))
                return null;
            var address = (ushort)(fromBcd(body[1]) * 100 + fromBcd(body[2]));
            var cmd = body[4];
            var data = body.GetRange(7, body[6]);
            byte[] reply;
            lock (this)
            {
                reply = address == Address ? Answer(cmd, data) : null;
                if (cmd != 0x53 || reply == null || reply.Length > 5)
                    Log(string.Format("request {0:X2} [{1}] -> {2}", cmd, BitConverter.ToString(data.ToArray()),
                        reply == null ? "no answer" : BitConverter.ToString(reply.Take(20).ToArray()) + (reply.Length > 20 ? "..." : "")));
                if (reply == null) return null;
            }
            var raw = new List<byte> { 3, body[1], body[2], 0x5B, cmd, 0, (byte)reply.Length };
            raw.AddRange(reply);
            var sum = raw.Sum(x => x) + (_garble ? 1 : 0);
            _garble = false;
            raw.Add((byte)(sum >> 8));
            raw.Add((byte)sum);
            var framed = new List<byte> { 0x02 };
            framed.AddRange(Encoding.ASCII.GetBytes(string.Concat(raw.Select(x => x.ToString("X2")))));
            framed.Add(0x04);
            return framed.ToArray();
        }

        static void Main(string[] args)
        {
            var net = new PanelNet(args.Length > 1 ? ushort.Parse(args[1]) : (ushort)1234);
            var line = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() =>
            {
                string input;
                while ((input = Console.ReadLine()) != null)
                    Console.WriteLine(net.Operate(input.Trim()));
            }) { IsBackground = true }.Start();
            Console.WriteLine("panel network at bus address " + net.Address + " on " + args[0]);
            net.Serve(line);
        }
    }
}
