// Stand-in for the Bellarel sensor network manager (the device can't be had): a TCP server on
// 127.0.0.1 speaking its binary messages (id u16, length u16 = data + 1, type u8, data; little
// endian). It answers LOOPBACK with an echo and DEVC_TYPE with addr u16, type u16, 0 u16,
// inputs u16, outputs u16 (type 0 where no controller is), and keeps each controller's link
// status, diagnostic points and input bits, sending COMM_STAT, DIAG_ALARM or SENSOR_ALARM when a
// line of its standard input changes them:
//   comm ADDR CONNECTED(0|1) FAULTBITS   (bit 0 side A fault, bit 1 side B fault)
//   diag ADDR POINT ACTIVE(0|1)
//   sensor ADDR INPUT BITS [COUNT]       (bit 0 alarm, bit 1 tamper; inputs INPUT..INPUT+COUNT)
//   sleep MS
// Usage: BellarelNM.exe --port N --device ADDR:TYPE:INPUTS:OUTPUTS ... (TYPE decimal or 0x hex)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace BellarelNM
{
    class Controller
    {
        public ushort Type, Inputs, Outputs;
        public byte Connected = 1, Faults;
        public readonly HashSet<ushort> ActivePoints = new HashSet<ushort>();
        public readonly Dictionary<int, byte> InputBits = new Dictionary<int, byte>();
    }

    static class Program
    {
        static readonly Dictionary<ushort, Controller> _controllers = new Dictionary<ushort, Controller>();
        static readonly object _lock = new object();
        static NetworkStream _client;

        static int Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--device")
                {
                    var f = args[i + 1].Split(':');
                    _controllers[ushort.Parse(f[0])] = new Controller
                    {
                        Type = (ushort)Convert.ToInt32(f[1], f[1].StartsWith("0x") ? 16 : 10),
                        Inputs = ushort.Parse(f[2]),
                        Outputs = ushort.Parse(f[3])
                    };
                }
            }
            if (port == 0)
            {
                Console.Error.WriteLine("usage: BellarelNM.exe --port N --device ADDR:TYPE:INPUTS:OUTPUTS ... < commands");
                return 2;
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("network manager stand-in listening on 127.0.0.1:" + port);
            new Thread(() => accept(listener)) { IsBackground = true }.Start();

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0 || w[0].StartsWith("#")) continue;
                try { command(w, w.Skip(1).Select(int.Parse).ToArray()); }
                catch (Exception ex) { Console.WriteLine("bad command: " + line + " (" + ex.Message + ")"); }
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static void command(string[] w, int[] n)
        {
            if (w[0] == "sleep") { Thread.Sleep(n[0]); return; }
            lock (_lock)
            {
                Controller c;
                if (!_controllers.TryGetValue((ushort)n[0], out c)) { Console.WriteLine("no controller at " + n[0]); return; }
                var addr = BitConverter.GetBytes((ushort)n[0]);
                switch (w[0])
                {
                    case "comm":
                        if (c.Connected == n[1] && c.Faults == n[2]) break;
                        c.Connected = (byte)n[1]; c.Faults = (byte)n[2];
                        send(0, 3, addr.Concat(new[] { c.Connected, c.Faults }).ToArray());
                        return;
                    case "diag":
                        if ((n[2] != 0 ? c.ActivePoints.Add((ushort)n[1]) : c.ActivePoints.Remove((ushort)n[1])) == false) break;
                        send(0, 4, addr.Concat(BitConverter.GetBytes((ushort)n[1])).Concat(new[] { (byte)n[2] }).ToArray());
                        return;
                    case "sensor":
                        int count = n.Length > 3 ? n[3] : 0;
                        var changed = false;
                        for (int i = n[1]; i <= n[1] + count; i++)
                        {
                            byte old;
                            changed |= !c.InputBits.TryGetValue(i, out old) || old != n[2];
                            c.InputBits[i] = (byte)n[2];
                        }
                        if (!changed) break;
                        send(0, 6, addr.Concat(BitConverter.GetBytes((ushort)n[1])).Concat(new[] { (byte)n[2] })
                            .Concat(BitConverter.GetBytes((ushort)count)).ToArray());
                        return;
                    default:
                        Console.WriteLine("unknown command " + w[0]);
                        return;
                }
                Console.WriteLine("no change: " + string.Join(" ", w));
            }
        }

        static void send(ushort id, byte type, byte[] data)
        {
            var frame = BitConverter.GetBytes(id).Concat(BitConverter.GetBytes((ushort)(data.Length + 1)))
                .Concat(new[] { type }).Concat(data).ToArray();
            var client = _client;
            if (client == null) { Console.WriteLine("no client for type " + type); return; }
            try { client.Write(frame, 0, frame.Length); Console.WriteLine("-> type " + type + " " + BitConverter.ToString(data)); }
            catch (IOException) { Console.WriteLine("client gone"); }
        }

        static void accept(TcpListener listener)
        {
            while (true)
            {
                var tcp = listener.AcceptTcpClient();
                tcp.NoDelay = true;
                Console.WriteLine("client connected from " + tcp.Client.RemoteEndPoint);
                var stream = _client = tcp.GetStream();
                new Thread(() => serve(stream)) { IsBackground = true }.Start();
            }
        }

        static void serve(NetworkStream stream)
        {
            try
            {
                var header = new byte[5];
                while (read(stream, header))
                {
                    var data = new byte[Math.Max(0, BitConverter.ToUInt16(header, 2) - 1)];
                    if (!read(stream, data)) break;
                    var id = BitConverter.ToUInt16(header, 0);
                    if (header[4] == 1) { lock (_lock) send(id, 1, data); continue; }
                    Console.WriteLine("<- type " + header[4] + " " + BitConverter.ToString(data));
                    if (header[4] != 2 || data.Length < 2) continue;
                    var addr = BitConverter.ToUInt16(data, 0);
                    lock (_lock)
                    {
                        Controller c;
                        _controllers.TryGetValue(addr, out c);
                        var reply = new ushort[] { addr, c == null ? (ushort)0 : c.Type, 0, c == null ? (ushort)0 : c.Inputs, c == null ? (ushort)0 : c.Outputs };
                        send(id, 2, reply.SelectMany(BitConverter.GetBytes).ToArray());
                    }
                }
            }
            catch (IOException) { }
            Console.WriteLine("client disconnected");
        }

        static bool read(NetworkStream stream, byte[] buffer)
        {
            for (int got = 0, n; got < buffer.Length; got += n)
                if ((n = stream.Read(buffer, got, buffer.Length - got)) == 0) return false;
            return true;
        }
    }
}
