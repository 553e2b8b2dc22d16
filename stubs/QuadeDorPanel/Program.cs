// Stand-in for the intruder-alarm panel that part 074 drives (the device can't be had). A TCP
// server on loopback (default 127.0.0.2:10001; the driver refuses 127.0.0.1 itself) speaking the
// part's frames: 't', type ('C' command in, 'R' response / 'M' event out), length of the whole
// frame, sequence, payload, CRC-8 (poly 0x85, init 0xFF). The serial path is served through a pty
// pair: socat PTY,link=COM5,raw,echo=0 TCP:127.0.0.2:10001. Layout of panel types 0..3 (1-byte
// zone numbers and area bitmap, 8-byte log records). It keeps areas, zones, outputs, users, clock
// and event log in memory, answers the driver's commands from them and raises zone/area/output
// events. Standard input: "zone N STATE" (state byte), "output LOCATION STATES", "users".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace QuadeDorPanel
{
    public class Panel
    {
        const byte ACK = 6, NAK = 21;
        public readonly string Udl;
        public readonly byte[] AreaStates, ZoneStates, ZoneAreas;
        public readonly byte[] Outputs = new byte[256];
        public readonly SortedDictionary<int, byte[]> Users = new SortedDictionary<int, byte[]>();
        public readonly List<byte[]> Log = new List<byte[]>();
        /// <summary>Set by a test: each frame goes out in two writes, its first three bytes first, as a network may cut it.</summary>
        public bool Split;
        TimeSpan _clockOffset;
        TcpListener _listener;
        Stream _client;
        byte _eventSequence;
        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        /// <summary>Zone n lies in area (n-1) % areas + 1; all zones secure, all areas disarmed.</summary>
        public Panel(string udl, int areas, int zones)
        {
            Udl = udl;
            AreaStates = new byte[areas + 1];
            ZoneStates = new byte[zones + 1];
            ZoneAreas = new byte[zones + 1];
            for (int n = 1; n <= zones; n++) ZoneAreas[n] = (byte)((n - 1) % areas + 1);
        }

        public void Start(IPAddress address, int port)
        {
            _listener = new TcpListener(address, port);
            _listener.Start();
            new Thread(serve) { IsBackground = true }.Start();
        }

        public void Stop() { _listener.Stop(); lock (this) _client?.Close(); }

        void serve()
        {
            while (true)
            {
                TcpClient tcp;
                try { tcp = _listener.AcceptTcpClient(); } catch (SocketException) { return; } catch (ObjectDisposedException) { return; }
                Console.WriteLine("client connected");
                using (tcp)
                {
                    var stream = tcp.GetStream();
                    lock (this) _client = stream;
                    try { session(stream); } catch (IOException) { } catch (ObjectDisposedException) { }
                    lock (this) _client = null;
                }
                Console.WriteLine("client gone");
            }
        }

        /// <summary>Reads command frames; a frame with a bad start, length or CRC drops the buffer.</summary>
        void session(Stream stream)
        {
            var buffer = new List<byte>();
            var chunk = new byte[1024];
            bool loggedOn = false;
            int count;
            while ((count = stream.Read(chunk, 0, chunk.Length)) > 0)
            {
                buffer.AddRange(chunk.Take(count));
                while (buffer.Count >= 5 && buffer.Count >= buffer[2])
                {
                    int length = buffer[2];
                    var frame = buffer.Take(length).ToArray();
                    if (frame[0] != 't' || frame[1] != 'C' || length < 6 || Crc8(frame, length) != 0)
                    {
                        buffer.Clear();
                        break;
                    }
                    buffer.RemoveRange(0, length);
                    byte command = frame[4];
                    var data = frame.Skip(5).Take(length - 6).ToArray();
                    byte[] reply;
                    lock (this)
                    {
                        if (command == 1) { loggedOn = Encoding.ASCII.GetString(data) == Udl; reply = new[] { loggedOn ? ACK : NAK }; }
                        else reply = loggedOn ? execute(command, data) : new[] { NAK };
                        Console.WriteLine("command {0:X2} {1} -> {2}", command, BitConverter.ToString(data),
                            reply.Length == 1 && reply[0] == ACK ? "ACK" : reply.Length == 1 && reply[0] == NAK ? "NAK" : BitConverter.ToString(reply));
                        write('R', frame[3], new[] { command }.Concat(reply).ToArray());
                    }
                }
            }
        }

        byte[] execute(byte command, byte[] data)
        {
            switch (command)
            {
                case 0x03: // GetZoneDetails: type, area bitmap, 32 text bytes
                    if (!isZone(data[0])) return new[] { NAK };
                    return new byte[] { 1, (byte)(1 << (ZoneAreas[data[0]] - 1)) }.Concat(text("Zone " + data[0], 32)).ToArray();
                case 0x04: // OmitZone
                case 0x05: // UnOmitZone
                    if (!isZone(data[0])) return new[] { NAK };
                    SetZone(data[0], (byte)(command == 0x04 ? ZoneStates[data[0]] | 32 : ZoneStates[data[0]] & ~32));
                    return new[] { ACK };
                case 0x06: // ArmAreas: arming type, bitmap; refused while a zone of the area is open and not omitted
                    {
                        var areas = areasOf(data[1]);
                        if (areas == null || areas.Any(a => Enumerable.Range(1, ZoneStates.Length - 1).Any(z => ZoneAreas[z] == a && (ZoneStates[z] & 3) != 0 && (ZoneStates[z] & 32) == 0)))
                            return new[] { NAK };
                        foreach (var a in areas) setArea(a, (byte)(data[0] == 0 ? 3 : 4), 0x1A);
                        return new[] { ACK };
                    }
                case 0x08: // DisarmAreas
                case 0x09: // ResetAreas: disarm and clear the alarm flags of the areas' zones
                    {
                        var areas = areasOf(data[0]);
                        if (areas == null) return new[] { NAK };
                        foreach (var a in areas) setArea(a, 0, 0x1F);
                        if (command == 0x09)
                            for (int z = 1; z < ZoneStates.Length; z++)
                                if (areas.Contains(ZoneAreas[z]) && (ZoneStates[z] & 16) != 0) SetZone(z, (byte)(ZoneStates[z] & ~16));
                        return new[] { ACK };
                    }
                case 0x07: return new byte[] { 4, 1 }; // GetProtocolVersion
                case 0x0F: return BitConverter.GetBytes((ushort)Log.Count); // GetLogPointer
                case 0x10: // GetRawLogEvent: first record number (LE), count
                    {
                        int first = BitConverter.ToUInt16(data, 0);
                        if (first + data[2] > Log.Count) return new[] { NAK };
                        return Log.Skip(first).Take(data[2]).SelectMany(r => r).ToArray();
                    }
                case 0x15: // SetOutputState: location, states, mask
                    SetOutputs(data[0], (byte)((Outputs[data[0]] & ~data[2]) | (data[1] & data[2])));
                    return new[] { ACK };
                case 0x16: return text("Panel " + (ZoneStates.Length - 1) + " V4.01", 32).ToArray(); // GetPanelIdentification
                case 0x17: // GetDateTime: day, month, year-2000, hour, minute, second
                    {
                        var t = now();
                        return new[] { (byte)t.Day, (byte)t.Month, (byte)(t.Year - 2000), (byte)t.Hour, (byte)t.Minute, (byte)t.Second };
                    }
                case 0x18: // SetDateTime
                    try { _clockOffset = new DateTime(2000 + data[2], data[1], data[0], data[3], data[4], data[5]) - DateTime.Now; }
                    catch (ArgumentException) { return new[] { NAK }; }
                    return new[] { ACK };
                case 0x19: return new byte[] { 100, 110, 118, 20, 5 }; // GetSystemPower
                case 0x1A: // AddUser: number, name, PIN, area bitmap, modifiers, locks, ...
                    if (data[0] == 0 || data.Length < 20) return new[] { NAK };
                    Users[data[0]] = data.Skip(1).ToArray();
                    return new[] { ACK };
                case 0x1C: // DeleteUser
                    return new[] { Users.Remove(data[0]) ? ACK : NAK };
                case 0x23: // GetAreaDetails: number, 16 text bytes, exit, entry 1, entry 2, second entry delays
                    if (data[0] == 0 || data[0] >= AreaStates.Length) return new[] { NAK };
                    return new[] { data[0] }.Concat(text("Area " + data[0], 16))
                        .Concat(new ushort[] { 30, 20, 10, 0 }.SelectMany(BitConverter.GetBytes)).ToArray();
                default: return new[] { NAK };
            }
        }

        bool isZone(int zone) { return zone > 0 && zone < ZoneStates.Length; }

        /// <summary>The areas of a bitmap, or null when it names none or one the panel lacks.</summary>
        List<byte> areasOf(byte bitmap)
        {
            var areas = Enumerable.Range(1, 8).Where(a => (bitmap & (1 << (a - 1))) != 0).Select(a => (byte)a).ToList();
            return areas.Count == 0 || areas.Any(a => a >= AreaStates.Length) ? null : areas;
        }

        void setArea(byte area, byte state, byte logType)
        {
            AreaStates[area] = state;
            addLog(logType, 0, 0, 1 << (area - 1));
            writeEvent(2, area, state);
        }

        public void SetZone(int zone, byte state)
        {
            lock (this)
            {
                ZoneStates[zone] = state;
                addLog(0x01, (byte)(state & 0x3F), zone, 1 << (ZoneAreas[zone] - 1));
                writeEvent(1, (byte)zone, state);
            }
        }

        public void SetOutputs(byte location, byte states)
        {
            lock (this)
            {
                Outputs[location] = states;
                writeEvent(3, location, states);
            }
        }

        /// <summary>A raw log record: event type, group, parameter, partitions, packed time.</summary>
        void addLog(byte type, byte group, int parameter, int partitions)
        {
            var t = now();
            int packed = ((t.Year - 2000) << 26) | (t.Day << 21) | (t.Hour << 16) | (t.Month << 12) | (t.Minute << 6) | t.Second;
            Log.Add(new byte[] { type, group, (byte)parameter, (byte)partitions }.Concat(BitConverter.GetBytes(packed)).ToArray());
        }

        void writeEvent(byte code, byte a, byte b) { if (_client != null) write('M', ++_eventSequence, new[] { code, a, b }); }

        void write(char type, byte sequence, byte[] payload)
        {
            var frame = new List<byte> { (byte)'t', (byte)type, (byte)(payload.Length + 5), sequence };
            frame.AddRange(payload);
            frame.Add(Crc8(frame, frame.Count));
            try
            {
                var bytes = frame.ToArray();
                if (Split && _client != null)
                {
                    _client.Write(bytes, 0, 3);
                    Thread.Sleep(100);
                    _client.Write(bytes, 3, bytes.Length - 3);
                }
                else _client?.Write(bytes, 0, bytes.Length);
            }
            catch (IOException) { }
        }

        DateTime now() { return DateTime.Now + _clockOffset; }

        static IEnumerable<byte> text(string s, int length) { return Encoding.ASCII.GetBytes(s.PadRight(length).Substring(0, length)); }

        public static byte Crc8(IList<byte> data, int count)
        {
            byte crc = 0xFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++) crc = (byte)((crc & 0x80) != 0 ? (crc << 1) ^ 0x85 : crc << 1);
            }
            return crc;
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var options = new Dictionary<string, string> { { "--address", "127.0.0.2" }, { "--port", "10001" }, { "--udl", "1234" }, { "--areas", "2" }, { "--zones", "24" } };
            for (int i = 0; i + 1 < args.Length; i += 2) options[args[i]] = args[i + 1];
            var panel = new Panel(options["--udl"], int.Parse(options["--areas"]), int.Parse(options["--zones"]));
            panel.Start(IPAddress.Parse(options["--address"]), int.Parse(options["--port"]));
            Console.WriteLine("panel listening on {0}:{1}", options["--address"], panel.Port);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var w = line.Split(' ');
                if (w[0] == "zone") panel.SetZone(int.Parse(w[1]), byte.Parse(w[2]));
                else if (w[0] == "output") panel.SetOutputs(byte.Parse(w[1]), byte.Parse(w[2]));
                else if (w[0] == "sleep") Thread.Sleep(int.Parse(w[1]));
                else if (w[0] == "users")
                    lock (panel) foreach (var u in panel.Users) Console.WriteLine("user {0} {1}", u.Key, BitConverter.ToString(u.Value));
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
