// Stand-in for the networked door controller (kinds C3, C5, inBIO, EC10) that part 084 (zk.run)
// drives. It answers the pull SDK's link (PullSdk.cs) on 127.0.0.1:<port> (TCP, 4370) and the
// search broadcast on 127.0.0.1:65535 (UDP, the part's frames: 0xAA, 1, command, length, data,
// CRC-16, 0x55). It keeps the device parameters, the tables (user, userauthorize, timezone,
// templatev10), the doors' sensors, lock relays and alarms, and the real-time log, in memory.
// Start: ZkController.exe [--device C3-400] [--sn DDG7010000001] [--password P] [--port 4370] [--doors 4]
// Input lines: event CODE DOOR [CARD [PIN [INOUT]]] | door N open|close | alarm N | drop (closes the links).
// It prints each request (but empty log polls) with its answer, and each input line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ZkController
{
    public class Device
    {
        public string Password = string.Empty, Name = "C3-400", Serial = "DDG7010000001";
        public readonly Dictionary<string, string> Params = new Dictionary<string, string>();
        public readonly Dictionary<string, List<Dictionary<string, string>>> Tables = new[] { "user", "userauthorize", "timezone", "templatev10" }
            .ToDictionary(t => t, t => new List<Dictionary<string, string>>());
        public readonly byte[] Sensors = { 1, 1, 1, 1 };
        public readonly bool[] Relays = new bool[4], Alarms = new bool[4];
        public Action<string> Log = Console.WriteLine;
        readonly Queue<string> _events = new Queue<string>();
        readonly List<TcpClient> _clients = new List<TcpClient>();
        readonly Timer[] _relayTimers = new Timer[4];
        TimeSpan _clockShift;

        public Device(int doors)
        {
            foreach (var p in new[] { "LockCount", "ReaderCount", "AuxInCount", "AuxOutCount" })
                Params[p] = doors.ToString();
            Params["FirmVer"] = "AC Ver 4.3.4";
            Params["MAC"] = "00:17:61:00:00:01";
            foreach (var p in new[] { "AntiPassback", "InterLock", "WatchDog", "BackupTime", "Door4ToDoor2" })
                Params[p] = "0";
            for (int n = 1; n <= doors; n++)
                foreach (var p in new[] { "CloseAndLock", "Detectortime", "Drivertime", "FirstCardOpenDoor", "ForcePassWord", "Intertime",
                    "KeepOpenTimeZone", "MultiCardOpenDoor", "SupperPassWord", "ValidTZ", "VerifyType", "SensorType" })
                    Params["Door" + n + p] = p == "Drivertime" ? "5" : "0";
        }

        /// <summary>The device clock: months of 31 days from 2000-01-01, in seconds.</summary>
        static uint pack(DateTime t)
        {
            return (uint)(((((t.Year - 2000) * 12 + t.Month - 1) * 31 + t.Day - 1) * 24 + t.Hour) * 60 + t.Minute) * 60 + (uint)t.Second;
        }

        static DateTime unpack(uint s)
        {
            return new DateTime((int)(s / 32140800) + 2000, (int)(s / 2678400 % 12) + 1, (int)(s / 86400 % 31) + 1,
                (int)(s / 3600 % 24), (int)(s / 60 % 60), (int)(s % 60));
        }

        string param(string name)
        {
            if (name == "DateTime") return pack(DateTime.Now + _clockShift).ToString();
            if (name == "SerialNumber") return Serial;
            string value;
            return Params.TryGetValue(name, out value) ? value : null;
        }

        public void AddEvent(int code, int door, uint card = 0, uint pin = 0, int inout = 0)
        {
            lock (this)
                _events.Enqueue(string.Format("type=rtlog\ttime={0:yyyy-MM-dd HH:mm:ss}\tpin={1}\tcardno={2}\teventaddr={3}\tevent={4}\tinoutstatus={5}\tverifytype={6}",
                    DateTime.Now + _clockShift, pin, card, door, code, inout, card != 0 ? 4 : 200));
        }

        static Dictionary<string, string> row(string text)
        {
            return text.Split('\t').Select(f => f.Split(new[] { '=' }, 2)).ToDictionary(f => f[0], f => f.Length > 1 ? f[1] : string.Empty);
        }

        /// <summary>Answers one request of the SDK's link: code and text.</summary>
        public string[] Handle(string[] f)
        {
            lock (this)
            {
                List<Dictionary<string, string>> table = null;
                if (f.Length > 1 && (f[0] == "SETDATA" || f[0] == "DELDATA" || f[0] == "COUNT") && !Tables.TryGetValue(f[1], out table))
                    return new[] { PullSdk.TableNotExist.ToString() };
                switch (f[0])
                {
                    case "LOGIN":
                        return new[] { f[1] == Password ? "0" : PullSdk.Refused.ToString() };
                    case "GETPARAM":
                        var names = f[1].Split(',');
                        if (names.Any(n => param(n) == null))
                            return new[] { PullSdk.BadRequest.ToString() };
                        return new[] { "0", string.Join(",", names.Select(n => n + "=" + param(n))) };
                    case "SETPARAM":
                        foreach (var pair in f[1].Split(',').Select(p => p.Split(new[] { '=' }, 2)))
                        {
                            if (pair[0] == "DateTime")
                                _clockShift = unpack(uint.Parse(pair[1])) - DateTime.Now;
                            else if (param(pair[0]) == null)
                                return new[] { PullSdk.BadRequest.ToString() };
                            else
                                Params[pair[0]] = pair[1];
                        }
                        return new[] { "0" };
                    case "CONTROL":
                        return new[] { control(int.Parse(f[1]), int.Parse(f[2]), int.Parse(f[3]), int.Parse(f[4])).ToString() };
                    case "SETDATA":
                        table.AddRange(f[2].Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Select(row));
                        return new[] { "0" };
                    case "DELDATA":
                        if (f[2] == "*")
                            table.Clear();
                        foreach (var condition in f[2].Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Where(c => c != "*").Select(row))
                            table.RemoveAll(r => condition.All(c => r.ContainsKey(c.Key) && r[c.Key] == c.Value));
                        return new[] { "0" };
                    case "COUNT":
                        return new[] { table.Count.ToString() };
                    case "RTLOG":
                        if (_events.Count > 0)
                        {
                            var lines = string.Join("\r\n", _events);
                            _events.Clear();
                            return new[] { "0", lines };
                        }
                        return new[] { "0", string.Format("type=rtstate\ttime={0:yyyy-MM-dd HH:mm:ss}\tsensor={1:X2}\trelay={2:X2}\talarm={3}",
                            DateTime.Now + _clockShift, Enumerable.Range(0, 4).Sum(i => Sensors[i] << (2 * i)),
                            Enumerable.Range(0, 4).Sum(i => Relays[i] ? 1 << i : 0), string.Concat(Alarms.Select(a => a ? "01" : "00"))) };
                }
                return new[] { PullSdk.BadRequest.ToString() };
            }
        }

        /// <summary>1: lock relay of door p1 on for p3 s (0 off, 255 for good); 2: cancel the alarm; 4: normal open mode p2 on/off.</summary>
        int control(int operation, int door, int p2, int p3)
        {
            if (door < 1 || door > 4)
                return PullSdk.BadRequest;
            switch (operation)
            {
                case 1:
                    Relays[door - 1] = p3 > 0;
                    _relayTimers[door - 1]?.Dispose();
                    if (p3 > 0 && p3 < 255)
                        _relayTimers[door - 1] = new Timer(_ => { lock (this) Relays[door - 1] = false; }, null, p3 * 1000, Timeout.Infinite);
                    return 0;
                case 2:
                    Alarms[door - 1] = false;
                    return 0;
                case 4:
                    Relays[door - 1] = p2 == 1;
                    return 0;
            }
            return PullSdk.BadRequest;
        }

        /// <summary>Serves the SDK's link on 127.0.0.1:port and the search on 127.0.0.1:65535 (background threads).</summary>
        public void Listen(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 65535));
            new Thread(() => { while (true) serve(listener.AcceptTcpClient()); }) { IsBackground = true }.Start();
            new Thread(() => answerSearch(udp)) { IsBackground = true }.Start();
        }

        void serve(TcpClient client)
        {
            lock (_clients) _clients.Add(client);
            new Thread(() =>
            {
                try
                {
                    var stream = client.GetStream();
                    var reader = new System.IO.StreamReader(stream);
                    var writer = new System.IO.StreamWriter(stream) { AutoFlush = true };
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var answer = Handle(PullSdk.Split(line));
                        writer.WriteLine(string.Join("\t", answer.Select(PullSdk.Escape)));
                        if (line != "RTLOG" || answer[1].StartsWith("type=rtlog"))
                            Log("> " + line + "  < " + string.Join("\t", answer.Select(PullSdk.Escape)));
                    }
                }
                catch (Exception) { }
                client.Close();
            }) { IsBackground = true }.Start();
        }

        public void Drop()
        {
            lock (_clients) { _clients.ForEach(c => c.Close()); _clients.Clear(); }
        }

        static ushort crc(IEnumerable<byte> bytes)
        {
            ushort crc = 0;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        void answerSearch(UdpClient udp)
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] q = udp.Receive(ref from);
                if (q.Length < 8 || q[0] != 0xAA || q[2] != 20 || BitConverter.ToUInt16(q, 3) != q.Length - 8 ||
                    BitConverter.ToUInt16(q, q.Length - 3) != crc(q.Skip(1).Take(q.Length - 4)) ||
                    Encoding.ASCII.GetString(q, 5, q.Length - 8) != "CallSecurityDevice")
                    continue;
                var data = Encoding.ASCII.GetBytes(string.Format("MAC={0},IP=127.0.0.1,NetMask=255.255.255.0,SN={1},Device={2},Ver={3}",
                    Params["MAC"], Serial, Name, Params["FirmVer"]));
                var frame = new List<byte> { 1, 200 };
                frame.AddRange(BitConverter.GetBytes((ushort)data.Length));
                frame.AddRange(data);
                frame.AddRange(BitConverter.GetBytes(crc(frame)));
                frame.Insert(0, 0xAA);
                frame.Add(0x55);
                udp.Send(frame.ToArray(), frame.Count, from);
                Log("search from " + from);
            }
        }

        /// <summary>An input line (see the top of the file).</summary>
        public void Command(string line)
        {
            var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            Func<int, uint> arg = i => w.Length > i ? uint.Parse(w[i]) : 0;
            lock (this)
                switch (w[0])
                {
                    case "event": AddEvent((int)arg(1), (int)arg(2), arg(3), arg(4), (int)arg(5)); break;
                    case "door": Sensors[arg(1) - 1] = (byte)(w[2] == "open" ? 2 : 1); break;
                    case "alarm": Alarms[arg(1) - 1] = true; break;
                    case "drop": Drop(); break;
                }
        }

        static void Main(string[] args)
        {
            Func<string, string, string> opt = (name, def) => { int i = Array.IndexOf(args, name); return i >= 0 && i + 1 < args.Length ? args[i + 1] : def; };
            var device = new Device(int.Parse(opt("--doors", "4")))
            {
                Name = opt("--device", "C3-400"), Serial = opt("--sn", "DDG7010000001"), Password = opt("--password", string.Empty)
            };
            int port = int.Parse(opt("--port", "4370"));
            device.Listen(port);
            Console.WriteLine("controller stand-in " + device.Name + " on 127.0.0.1:" + port + " (search on udp 65535)");
            string input;
            while ((input = Console.ReadLine()) != null)
            {
                Console.WriteLine("# " + input);
                device.Command(input);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
