// Stand-in for the intrusion-alarm panel that part 080 serves (the device can't be had). It talks
// to the driver's gate on loopback in the part's EDP frames: 0x45, version 2, flag, sequence,
// source serial, destination serial, function major/minor, CRC16 (the part's routine), payload
// length, payload (little-endian); over TCP each frame goes behind a 2-byte LE length. Over UDP it
// sends from its own port (the panel's configured port); over TCP it connects and sends the TCP
// establish frame. It polls the driver, answers the driver's polls, status queries (zones, areas,
// outputs, panel flags) and commands (set/unset areas, inhibit/isolate zones, outputs, restore
// alerts, set time) from the zones, areas, outputs, flags and clock it keeps in memory, and sends
// events (zone and area changes, panel flags). Standard input: "zone N STATE" (Closed, Open,
// Alarm, Short, Fault ...), "area N 0..3", "flag NAME 0|1", "event CODE N", "silent" / "resume"
// (stops / restarts its polls and replies; --silent starts without), "bad" (a frame with a broken CRC).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EdpPanel
{
    public class Panel
    {
        const byte Connection = 1, Event = 2, PanelCmd = 4, SystemCmd = 5;
        const byte NoError = 0xF0, Invalid = 0xF2, NotReady = 0xFD, NotImplemented = 0xFF;
        public readonly uint Serial;
        public readonly SortedDictionary<int, string> Zones = new SortedDictionary<int, string>();
        public readonly SortedDictionary<int, byte> Areas = new SortedDictionary<int, byte>();
        public readonly SortedDictionary<int, bool> Outputs = new SortedDictionary<int, bool>();
        public readonly Dictionary<string, int> Flags = new Dictionary<string, int>
            { { "TAMPER", 0 }, { "FAULT", 0 }, { "ENGINEERMODE", 0 }, { "PSU-MAINS", 1 }, { "PSU-BATTERY", 0 } };
        public TimeSpan ClockOffset;
        public volatile bool Silent;
        /// <summary>One line for each frame in or out.</summary>
        public event Action<string> Log = delegate { };
        readonly object _lock = new object();
        UdpClient _udp;
        Stream _tcp;
        IPEndPoint _gate;
        Timer _poller;
        uint _seq = 100;

        public Panel(uint serial, int zones, int areas, int outputs)
        {
            Serial = serial;
            for (int i = 1; i <= zones; i++) Zones[i] = "Closed";
            for (int i = 1; i <= areas; i++) Areas[i] = 0;
            for (int i = 1; i <= outputs; i++) Outputs[i] = false;
        }

        public DateTime Clock { get { return DateTime.Now + ClockOffset; } }

        /// <summary>Connects (TCP) or binds its port (UDP), sends the first frame, then polls every pollMs.</summary>
        public void Start(IPEndPoint gate, bool tcp, int localPort, int pollMs = 2000)
        {
            _gate = gate;
            if (tcp)
            {
                var client = new TcpClient();
                client.Connect(gate);
                _tcp = client.GetStream();
                send(Connection, 2, _seq++, new byte[0]);
            }
            else
            {
                _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, localPort));
                Poll();
            }
            new Thread(receive) { IsBackground = true }.Start();
            _poller = new Timer(s => Poll(), null, pollMs, pollMs);
        }

        public void Poll()
        {
            if (!Silent) send(Connection, 0, _seq++, new byte[0]);
        }

        /// <summary>An event report: time, two-letter code, source number (zone, area or 0).</summary>
        public void SendEvent(string code, int number)
        {
            var text = string.Format("E2#{0}|{1:HHmmssddMMyyyy}|{2}|{3}|", Serial, Clock, code, number);
            send(Event, 0, _seq++, Encoding.ASCII.GetBytes(text));
        }

        public void SetZone(int number, string state)
        {
            lock (_lock) Zones[number] = state;
            var codes = new Dictionary<string, string> { { "Open", "ZO" }, { "Closed", "ZC" }, { "Alarm", "BA" }, { "Short", "ZX" }, { "Fault", "ZF" } };
            string code;
            SendEvent(codes.TryGetValue(state, out code) ? code : "ZN", number);
        }

        public void SetArea(int number, byte state)
        {
            lock (_lock) Areas[number] = state;
            SendEvent(state == 0 ? "OG" : "CG", number);
        }

        public void SendBad()
        {
            var frame = Frame(_seq++, Serial, 0, Connection, 0, new byte[0]);
            frame[17] ^= 0xFF;
            write(frame);
        }

        public static byte[] Frame(uint seq, uint source, uint destination, byte major, byte minor, byte[] payload)
        {
            var list = new List<byte> { 0x45, 0x02, 0x08 };
            list.AddRange(BitConverter.GetBytes(seq));
            list.AddRange(BitConverter.GetBytes(source));
            list.AddRange(BitConverter.GetBytes(destination));
            list.AddRange(new byte[] { major, minor, 0, 0 });
            list.AddRange(BitConverter.GetBytes((ushort)payload.Length));
            list.AddRange(payload);
            var frame = list.ToArray();
            var crc = BitConverter.GetBytes(Crc(frame));
            frame[17] = crc[0];
            frame[18] = crc[1];
            return frame;
        }

        /// <summary>The part's CRC16 over the header and payload, skipping the CRC bytes 17-18.</summary>
        public static ushort Crc(byte[] data)
        {
            byte low = 0xff, high = 0xff;
            int length = Math.Min(data.Length, (data[19] | data[20] << 8) + 21);
            for (int i = 0; i < length; i++)
            {
                if (i == 17 || i == 18) continue;
                var top = high;
                var value = (ushort)(((high << 8) + low) << 1);
                low = (byte)(value + data[i]);
                high = (byte)(value >> 8);
                if ((top & 0x80) != 0) { low ^= 0x97; high ^= 0xa0; }
            }
            return (ushort)((high << 8) + low);
        }

        void send(byte major, byte minor, uint seq, byte[] payload, uint destination = 0)
        {
            write(Frame(seq, Serial, destination, major, minor, payload));
            Log(string.Format("out {0}/{1} seq {2} {3}", major, minor, seq, show(payload)));
        }

        void write(byte[] frame)
        {
            lock (this)
            {
                if (_tcp == null) { _udp.Send(frame, frame.Length, _gate); return; }
                var data = BitConverter.GetBytes((ushort)frame.Length).Concat(frame).ToArray();
                _tcp.Write(data, 0, data.Length);
            }
        }

        void receive()
        {
            try
            {
                while (true)
                {
                    byte[] frame;
                    if (_tcp == null)
                    {
                        var from = new IPEndPoint(IPAddress.Any, 0);
                        frame = _udp.Receive(ref from);
                    }
                    else
                    {
                        var size = read(2);
                        frame = read(size[0] | size[1] << 8);
                    }
                    if (frame.Length < 21 || Crc(frame) != BitConverter.ToUInt16(frame, 17)) { Log("in: frame with a bad CRC"); continue; }
                    handle(frame);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException)
            {
                Log("link closed");
            }
        }

        byte[] read(int count)
        {
            var buffer = new byte[count];
            for (int done = 0, n; done < count; done += n)
                if ((n = _tcp.Read(buffer, done, count - done)) == 0) throw new IOException("closed");
            return buffer;
        }

        void handle(byte[] frame)
        {
            uint seq = BitConverter.ToUInt32(frame, 3), source = BitConverter.ToUInt32(frame, 7);
            byte major = frame[15], minor = frame[16];
            var data = frame.Skip(21).ToArray();
            Log(string.Format("in {0}/{1} seq {2} {3}", major, minor, seq, show(data)));
            if (Silent) return;
            if (major == Connection && minor == 0)
                send(Connection, 1, seq, data, source);
            else if (major == SystemCmd && minor == 0)
            {
                var text = string.Join("\n", Flags.Select(f => f.Key + "=" + f.Value));
                send(SystemCmd, 1, seq, new byte[] { 1 }.Concat(Encoding.ASCII.GetBytes(text)).ToArray(), source);
            }
            else if (major == PanelCmd && minor == 0 && data.Length > 0)
                lock (_lock) send(PanelCmd, 2, seq, command(data), source);
        }

        /// <summary>The reply payload of a panel command: a reply code, or for status queries a byte and the states.</summary>
        byte[] command(byte[] data)
        {
            int from = data.Length >= 3 ? BitConverter.ToUInt16(data, 1) : 0, to = data.Length >= 5 ? BitConverter.ToUInt16(data, 3) : from;
            switch (data[0])
            {
                case 0x40:
                    return status(Zones.Where(z => z.Key >= from && z.Key <= to).Select(z => z.Key + "\tALARM\t" + z.Value + "\tZone " + z.Key));
                case 0x41:
                    return status(Areas.Where(a => a.Key >= from && a.Key <= to).Select(a => a.Key + "\tArea " + a.Key + "\t" + a.Value));
                case 0x42:
                    return new byte[] { NoError }.Concat(Enumerable.Range(from, Math.Max(0, to - from + 1))
                        .Select(n => (byte)(Outputs.ContainsKey(n) && Outputs[n] ? 1 : 0))).ToArray();
                case 0x01: case 0x02: case 0x0F: case 0x10: case 0x1E: case 0x1F:
                    if (!Areas.ContainsKey(from)) return new[] { Invalid };
                    if (data[0] == 0x01 && Zones.Values.Any(z => z == "Open" || z == "Alarm")) return new[] { NotReady };
                    Areas[from] = (byte)(data[0] == 0x02 ? 0 : data[0] == 0x0F ? 1 : data[0] == 0x10 ? 2 : 3);
                    return new[] { NoError };
                case 0x03: case 0x04: case 0x09: case 0x0A:
                    if (!Zones.ContainsKey(from)) return new[] { Invalid };
                    Zones[from] = data[0] == 0x03 ? "Inhibit" : data[0] == 0x09 ? "Isolate" : "Closed";
                    return new[] { NoError };
                case 0x05: case 0x06:
                    if (!Outputs.ContainsKey(from)) return new[] { Invalid };
                    Outputs[from] = data[0] == 0x05;
                    return new[] { NoError };
                case 0x11:
                    foreach (var zone in Zones.Where(z => z.Value == "Alarm").Select(z => z.Key).ToList()) Zones[zone] = "Closed";
                    return new[] { NoError };
                case 0x20:
                    if (data.Length < 7) return new[] { Invalid };
                    ClockOffset = new DateTime(2000 + data[1], data[2], data[3], data[4], data[5], data[6]) - DateTime.Now;
                    return new[] { NoError };
                default:
                    return new[] { NotImplemented };
            }
        }

        static byte[] status(IEnumerable<string> lines)
        {
            return new byte[] { NoError }.Concat(Encoding.ASCII.GetBytes(string.Join("\n", lines) + "\n")).ToArray();
        }

        static string show(byte[] data) { return BitConverter.ToString(data).Replace("-", "").ToLowerInvariant(); }
    }

    static class Program
    {
        /// <summary>EdpPanel --gate 127.0.0.1:PORT [--tcp] [--local PORT] [--serial N] [--zones N] [--areas N] [--outputs N] [--poll SECONDS] [--silent]</summary>
        static void Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i++)
                options[args[i]] = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "";
            Func<string, int, int> number = (name, value) => options.ContainsKey(name) ? int.Parse(options[name]) : value;
            var gate = options["--gate"].Split(':');
            var panel = new Panel((uint)number("--serial", 100), number("--zones", 3), number("--areas", 1), number("--outputs", 2));
            panel.Log += line => Console.WriteLine(line);
            panel.Silent = options.ContainsKey("--silent");
            panel.Start(new IPEndPoint(IPAddress.Parse(gate[0]), int.Parse(gate[1])), options.ContainsKey("--tcp"), number("--local", 0), number("--poll", 2) * 1000);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var w = line.Trim().Split(' ');
                if (w[0] == "zone") panel.SetZone(int.Parse(w[1]), w[2]);
                else if (w[0] == "area") panel.SetArea(int.Parse(w[1]), byte.Parse(w[2]));
                else if (w[0] == "flag") panel.Flags[w[1]] = int.Parse(w[2]);
                else if (w[0] == "event") panel.SendEvent(w[1], int.Parse(w[2]));
                else if (w[0] == "silent" || w[0] == "resume") panel.Silent = w[0] == "silent";
                else if (w[0] == "bad") panel.SendBad();
                Console.WriteLine("panel: " + string.Join(" ", panel.Zones.Select(z => "zone" + z.Key + "=" + z.Value))
                    + " " + string.Join(" ", panel.Areas.Select(a => "area" + a.Key + "=" + a.Value))
                    + " " + string.Join(" ", panel.Outputs.Select(o => "output" + o.Key + "=" + (o.Value ? 1 : 0))));
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
