// Stand-in for a QR/card access controller of part 060 (tortavio.run), which can't be had: it
// connects to the driver's server (--server HOST:PORT, default 127.0.0.1:6060) as the controller
// with MAC --mac (default 00-11-22-33-44-55) and version --version (default "V1.0"), and speaks the
// frame the driver's codec builds: 0x02, length (frame size - 4, big-endian), MAC, device type
// 0x11, command (big-endian), return byte, data, checksum 0xFF, 0x03.
// It sends a heartbeat 0x4518 every second; answers the hardware version 0x3100, the door commands
// 0x5000/0x5001 (door state kept), set/read time 0x3200/0x3300 (its clock kept as an offset), the QR
// analysis switch 0x4221 (kept), with return byte 0x00 (0x02, bad parameter, for a data length it
// does not expect); it keeps the card swipes and QR reads of its event log until the driver
// confirms an upload (0x4512). Each line of standard input is a command:
//   card READER N        a card read at READER (real-time upload 0x5525, logged)
//   qr TEXT              a QR code read (0x5506, only while analysis is on)
//   records              uploads the event log (0x4511: count, 17-byte records)
//   garble               sends bytes that are no frame;  drop   closes the connection;  connect  reconnects
//   dump                 prints its state;  sleep N  pauses N ms;  # starts a comment
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TortavioController
{
    public class Controller
    {
        readonly string _host;
        readonly int _port;
        readonly byte[] _mac;
        readonly string _version;
        readonly object _lock = new object();
        readonly List<byte[]> _log = new List<byte[]>();
        TcpClient _client;
        NetworkStream _stream;
        bool _doorOpen;
        byte _analysis = 1;
        TimeSpan _clockOffset = TimeSpan.Zero;

        public Controller(string host, int port, byte[] mac, string version)
        {
            _host = host; _port = port; _mac = mac; _version = version;
        }

        static void Main(string[] args)
        {
            string server = "127.0.0.1:6060", mac = "00-11-22-33-44-55", version = "V1.0";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": server = args[i + 1]; break;
                    case "--mac": mac = args[i + 1]; break;
                    case "--version": version = args[i + 1]; break;
                }
            }
            var parts = server.Split(':');
            var controller = new Controller(parts[0], int.Parse(parts[1]),
                mac.Split('-', ':').Select(b => Convert.ToByte(b, 16)).ToArray(), version);
            controller.Start();
            string line;
            while ((line = Console.In.ReadLine()) != null)
                controller.Command(line.Trim());
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Connects and sends its heartbeat every second from then on.</summary>
        public void Start()
        {
            Connect();
            new Thread(heartbeat) { IsBackground = true }.Start();
        }

        public void Connect()
        {
            while (true)
            {
                try
                {
                    var client = new TcpClient(_host, _port);
                    lock (_lock) { _client = client; _stream = client.GetStream(); }
                    Console.WriteLine("connected to " + _host + ":" + _port);
                    var stream = _stream;
                    new Thread(() => reader(stream)) { IsBackground = true }.Start();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(500);
                }
            }
        }

        public void Command(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return;
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "card":
                    {
                        byte reader = byte.Parse(words[1]);
                        uint card = uint.Parse(words[2]);
                        var data = new List<byte> { reader };
                        data.AddRange(BitConverter.GetBytes(card));
                        logRecord(card, 1, reader);
                        send(0x5525, 0x00, data.ToArray());
                        break;
                    }
                case "qr":
                    if (_analysis == 0) { Console.WriteLine("qr analysis is off"); break; }
                    send(0x5506, 0x00, new byte[] { 0x01 }.Concat(Encoding.ASCII.GetBytes(line.Substring(3).Trim())).ToArray());
                    logRecord(0, 2, 1);
                    break;
                case "records":
                    {
                        var data = new List<byte>();
                        lock (_log)
                        {
                            data.Add((byte)_log.Count);
                            foreach (var r in _log) data.AddRange(r);
                        }
                        send(0x4511, 0x00, data.ToArray());
                        break;
                    }
                case "garble":
                    write(new byte[] { 0x55, 0x02, 0x00, 0x01, 0x03, 0xAA });
                    break;
                case "drop":
                    lock (_lock) { if (_client != null) _client.Close(); _client = null; _stream = null; }
                    Console.WriteLine("dropped");
                    break;
                case "connect":
                    Connect();
                    break;
                case "dump":
                    lock (_log)
                        Console.WriteLine("door " + (_doorOpen ? "open" : "closed") + " analysis " + _analysis
                            + " clock " + now().ToString("yyyy-MM-dd HH:mm:ss") + " log " + _log.Count);
                    break;
                case "sleep":
                    Thread.Sleep(int.Parse(words[1]));
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }

        DateTime now() => DateTime.Now + _clockOffset;

        void logRecord(uint card, byte ev, byte reader)
        {
            var t = now();
            var r = new List<byte>(BitConverter.GetBytes(card))
            {
                (byte)(t.Year - 2000), (byte)t.Month, (byte)t.Day, (byte)t.Hour, (byte)t.Minute, (byte)t.Second,
                ev, reader
            };
            r.AddRange(new byte[17 - r.Count]);
            lock (_log) _log.Add(r.ToArray());
        }

        void heartbeat()
        {
            while (true)
            {
                send(0x4518, 0x00, new byte[0]);
                Thread.Sleep(1000);
            }
        }

        void reader(NetworkStream stream)
        {
            var buffer = new List<byte>();
            var chunk = new byte[1024];
            try
            {
                int read;
                while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.AddRange(chunk.Take(read));
                    while (true)
                    {
                        int start = buffer.IndexOf(0x02);
                        if (start < 0) { buffer.Clear(); break; }
                        buffer.RemoveRange(0, start);
                        if (buffer.Count < 3) break;
                        int size = (buffer[1] << 8 | buffer[2]) + 4;
                        if (buffer.Count < size) break;
                        var frame = buffer.GetRange(0, size).ToArray();
                        buffer.RemoveRange(0, size);
                        if (frame[size - 1] != 0x03) continue;
                        answer((ushort)(frame[10] << 8 | frame[11]), frame.Skip(13).Take(size - 15).ToArray());
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            Console.WriteLine("connection closed");
        }

        void answer(ushort command, byte[] data)
        {
            switch (command)
            {
                case 0x4508: return;   // heartbeat answer
                case 0x3100: send(command, 0x00, Encoding.ASCII.GetBytes(_version)); break;
                case 0x5000:
                case 0x5001:
                    if (data.Length != 1) { send(command, 0x02, new byte[0]); break; }
                    _doorOpen = command == 0x5000;
                    Console.WriteLine("door " + (_doorOpen ? "open" : "closed"));
                    send(command, 0x00, new byte[0]);
                    break;
                case 0x3200:
                    if (data.Length != 6) { send(command, 0x02, new byte[0]); break; }
                    var set = new DateTime(2000 + data[0], data[1], data[2], data[3], data[4], data[5]);
                    _clockOffset = set - DateTime.Now;
                    Console.WriteLine("clock set " + set.ToString("yyyy-MM-dd HH:mm:ss"));
                    send(command, 0x00, new byte[0]);
                    break;
                case 0x3300:
                    var t = now();
                    send(command, 0x00, new[] { (byte)(t.Year - 2000), (byte)t.Month, (byte)t.Day, (byte)t.Hour, (byte)t.Minute, (byte)t.Second });
                    break;
                case 0x4221:
                    if (data.Length != 1) { send(command, 0x02, new byte[0]); break; }
                    _analysis = data[0];
                    Console.WriteLine("analysis " + _analysis);
                    send(command, 0x00, new byte[0]);
                    break;
                case 0x4512:
                    lock (_log) _log.RemoveRange(0, Math.Min(data.Length > 0 ? data[0] : 0, _log.Count));
                    Console.WriteLine("records confirmed " + (data.Length > 0 ? data[0] : 0));
                    break;
                default:
                    Console.WriteLine("command " + command.ToString("X4") + " unsupported");
                    send(command, 0x01, new byte[0]);
                    break;
            }
        }

        void send(ushort command, byte ret, byte[] data)
        {
            var frame = new List<byte> { 0x02, (byte)((data.Length + 11) >> 8), (byte)(data.Length + 11) };
            frame.AddRange(_mac);
            frame.Add(0x11);
            frame.Add((byte)(command >> 8)); frame.Add((byte)command);
            frame.Add(ret);
            frame.AddRange(data);
            frame.Add(0xFF);
            frame.Add(0x03);
            write(frame.ToArray());
        }

        void write(byte[] bytes)
        {
            lock (_lock)
            {
                if (_stream == null) return;
                try { _stream.Write(bytes, 0, bytes.Length); }
                catch (IOException) { }
            }
        }
    }
}
