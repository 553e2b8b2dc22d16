// Stand-in for the FENTADOR intrusion panel (SIA framing) that part 046 (QuadeDor.fentador_run)
// commands over TCP. It serves the driver on 127.0.0.1:<port> (the driver uses 10005) and keeps
// the panel's state: 32 groups, zone bits by zone address (1001.. = line, RIO, zone), outputs by
// protocol index and the user records. Frame: length, type char, ASCII/binary payload (<= 63),
// 0xFF xor all bytes. Requests and answers:
//   ? "<code>*1" -> '@' (login; '9' for a wrong code); X "VN" -> X "VN* GALAXY-520 V.6.02\0"
//   C "SA91" / "SA92" -> C "SA91*" 32 alarm chars / "SA92*" 32 set-state chars (0 unset, 1 set, 2 part)
//   X "ZS<k>0<n>" -> X "ZS<k>0<n>*" 16 bytes (k 1 alarm, 2 open, 5 omitted, others clear; n 1 line 1, 2 line 2)
//   C "OR1000" -> C "OR1000*" output bits (one filler byte after the first)
//   C "SA<g>*<0..5>" (unset/set/part set/reset/abort/force), "SB<zone>*<1|0>" (omit), "OR100x*"+mask/state
//   bytes, X "TD*"+time, X "UR<n>*"+record -> '8'; X "UR<n>" -> the record; anything else -> '9'.
// Setting and unsetting a group are reported as SIA events (CL FULLSET / OP UNSET with the group), pushed
// like the panel does: a TCP client to the driver's events port sends an N packet "ti<hh:mm>/..." and an A
// packet " <text,10> <module>", each answered by '8'.
// It prints the requests it gets but the polls, the login and the writes of empty user slots.
// Start: FentadorPanel.exe <port> <events port> [remote code, default 1234]. Input lines act as the field:
// "zone ADDR open|close|alarm", "event <N text after the time, e.g. ri1/BA1001> <text> [module]".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace FentadorPanel
{
    public class Panel
    {
        public readonly char[] Groups = Enumerable.Repeat('0', 32).ToArray();
        public readonly char[] GroupAlarms = Enumerable.Repeat('0', 32).ToArray();
        /// <summary>Zone address -> state kinds set (1 alarm, 2 open, 5 omitted).</summary>
        public readonly Dictionary<int, HashSet<int>> Zones = new Dictionary<int, HashSet<int>>();
        public readonly bool[] Outputs = new bool[272];
        public readonly Dictionary<int, byte[]> Users = new Dictionary<int, byte[]>();
        public string RemoteCode = "1234";
        public int EventsPort;
        public Action<string> Print = Console.WriteLine;
        /// <summary>Set by a test: each answer goes out in two writes, its first two bytes first, as a network may cut it.</summary>
        public bool Split;

        static byte[] frame(char type, IEnumerable<byte> payload)
        {
            var raw = new List<byte> { (byte)payload.Count(), (byte)type };
            raw.AddRange(payload);
            raw.Add(raw.Aggregate((byte)0xFF, (s, v) => (byte)(s ^ v)));
            return raw.ToArray();
        }

        static byte[] frame(char type, string ascii, IEnumerable<byte> bytes = null)
        {
            return frame(type, Encoding.ASCII.GetBytes(ascii).Concat(bytes ?? new byte[0]));
        }

        /// <summary>Zone address to its bit in the ZS answers: line 1 from bit 0, line 2 from bit 128.</summary>
        static int zoneBit(int address) { return (address / 1000 - 1) * 128 + address % 1000 / 10 * 8 + address % 10 - 1; }

        byte[] zoneBytes(int kind, int part)
        {
            var bytes = new byte[16];
            foreach (var z in Zones.Where(z => z.Value.Contains(kind)))
            {
                int bit = zoneBit(z.Key) - (part - 1) * 128;
                if (bit >= 0 && bit < 128) bytes[bit / 8] |= (byte)(1 << bit % 8);
            }
            return bytes;
        }

        /// <summary>The answer frame to one request (type and payload).</summary>
        public byte[] Answer(char type, byte[] payload)
        {
            var text = Encoding.ASCII.GetString(payload);
            Match m;
            lock (this)
            {
                if (type == '?')
                    return text == RemoteCode + "*1" ? frame('@', "") : frame('9', "");
                if (type == 'X' && text == "VN")
                    return frame('X', "VN* GALAXY-520 V.6.02\0");
                if (type == 'C' && (text == "SA91" || text == "SA92"))
                    return frame('C', text + "*" + new string(text == "SA91" ? GroupAlarms : Groups));
                if (type == 'X' && (m = Regex.Match(text, @"^ZS(\d)0([12])$")).Success)
                    return frame('X', text + "*", zoneBytes(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value)));
                if (type == 'C' && text == "OR1000")
                {
                    var bytes = new byte[34];
                    for (int i = 0; i < 272; i++) if (Outputs[i]) bytes[i / 8] |= (byte)(1 << i % 8);
                    return frame('C', "OR1000*", bytes.Take(1).Concat(new byte[1]).Concat(bytes.Skip(1)));
                }
                if (type == 'C' && (m = Regex.Match(text, @"^SA(\d+)\*([0-5])$")).Success && int.Parse(m.Groups[1].Value) is int g && g >= 1 && g <= 32)
                {
                    char cmd = m.Groups[2].Value[0];
                    if (cmd == '0' || cmd == '1' || cmd == '2' || cmd == '5')
                    {
                        Groups[g - 1] = cmd == '0' ? '0' : cmd == '2' ? '2' : '1';
                        pushEvent(cmd == '0' ? "ri" + g + "/OP" : "ri" + g + "/CL", cmd == '0' ? "UNSET" : "FULLSET", "");
                    }
                    else if (cmd == '3') GroupAlarms[g - 1] = '0';
                    return frame('8', "");
                }
                if (type == 'C' && (m = Regex.Match(text, @"^SB(\d+)\*([01])$")).Success)
                {
                    set(int.Parse(m.Groups[1].Value), 5, m.Groups[2].Value == "1");
                    return frame('8', "");
                }
                if (type == 'C' && (text.StartsWith("OR1000*") || text.StartsWith("OR1001*")))
                {
                    int offset = text.StartsWith("OR1001*") ? 136 : 0;
                    for (int i = 7; i < payload.Length; i++)
                        for (int k = 0; k < 4; k++)
                            if ((payload[i] & (1 << (k + 4))) != 0) Outputs[offset + (i - 7) * 4 + k] = (payload[i] & (1 << k)) != 0;
                    return frame('8', "");
                }
                if (type == 'X' && text.StartsWith("TD*"))
                    return frame('8', "");
                if (type == 'X' && (m = Regex.Match(text, @"^UR(\d+)(\*?)")).Success)
                {
                    int n = int.Parse(m.Groups[1].Value);
                    if (m.Groups[2].Value == "")
                        return frame('X', text + "*", Users.ContainsKey(n) ? Users[n] : new byte[0]);
                    Users[n] = payload.Skip(m.Length).ToArray();
                    return frame('8', "");
                }
            }
            return frame('9', "");
        }

        void set(int zone, int kind, bool on)
        {
            HashSet<int> kinds;
            if (!Zones.TryGetValue(zone, out kinds)) Zones[zone] = kinds = new HashSet<int>();
            if (on) kinds.Add(kind); else kinds.Remove(kind);
        }

        public void Operate(string line)
        {
            var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            lock (this)
                if (w[0] == "zone")
                {
                    int zone = int.Parse(w[1]);
                    set(zone, 2, w[2] == "open" || w[2] == "alarm");
                    set(zone, 1, w[2] == "alarm");
                    if (w[2] == "alarm") pushEvent("BA" + zone, "INTRUDER", "RIO");
                }
                else if (w[0] == "event")
                    pushEvent(w[1], w[2], w.Length > 3 ? w[3] : "");
        }

        /// <summary>Sends one event to the driver's events port: the N packet, then the A packet, each acknowledged.</summary>
        void pushEvent(string body, string text, string module)
        {
            var n = frame('N', "ti" + DateTime.Now.ToString("HH:mm") + "/" + body);
            var a = frame('A', " " + text.PadRight(10) + " " + module);
            new Thread(() =>
            {
                try
                {
                    using (var client = new TcpClient("127.0.0.1", EventsPort))
                    {
                        var stream = client.GetStream();
                        stream.ReadTimeout = 5000;
                        foreach (var packet in new[] { n, a })
                        {
                            stream.Write(packet, 0, packet.Length);
                            var ack = new byte[3];
                            stream.Read(ack, 0, 3);
                        }
                    }
                    Print("event sent: " + body + " " + text);
                }
                catch (Exception e) { Print("event not sent: " + e.Message); }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Serves driver connections one after another until the listener stops.</summary>
        public void Serve(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                try
                {
                    var stream = client.GetStream();
                    var buffer = new List<byte>();
                    var chunk = new byte[256];
                    int read;
                    while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
                    {
                        buffer.AddRange(chunk.Take(read));
                        while (buffer.Count >= 3 && buffer.Count >= (buffer[0] & 0x3F) + 3)
                        {
                            int len = buffer[0] & 0x3F;
                            var payload = buffer.Skip(2).Take(len).ToArray();
                            char type = (char)buffer[1];
                            buffer.RemoveRange(0, len + 3);
                            var answer = Answer(type, payload);
                            var text = Encoding.ASCII.GetString(payload);
                            if (!Regex.IsMatch(text, @"^(SA9[12]|ZS\d0\d|OR1000|VN)$") && type != '?' && !text.Contains("EMPTY"))
                                Print(string.Format("<- {0} {1} -> {2}", type, new string(text.Select(c => c < ' ' || c > '~' ? '.' : c).ToArray()), (char)answer[1]));
                            if (Split)
                            {
                                stream.Write(answer, 0, 2);
                                Thread.Sleep(100);
                                stream.Write(answer, 2, answer.Length - 2);
                            }
                            else stream.Write(answer, 0, answer.Length);
                        }
                    }
                }
                catch (Exception) { }
                finally { client.Close(); }
            }
        }

        static void Main(string[] args)
        {
            var panel = new Panel { EventsPort = int.Parse(args[1]) };
            if (args.Length > 2) panel.RemoteCode = args[2];
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            new Thread(() => panel.Serve(listener)) { IsBackground = true }.Start();
            Console.WriteLine("FENTADOR panel stand-in on 127.0.0.1:" + args[0] + ", events to port " + args[1]);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("input: " + line);
                panel.Operate(line.Trim());
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
