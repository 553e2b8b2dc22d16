// Stand-in for a GPS/AVL vehicle tracker (the device can't be had). It connects to the tracker
// server on 127.0.0.1 over TCP or sends it UDP datagrams, speaking the binary AVL protocol with
// codec 0x8E: IMEI handshake (2-byte length + ASCII digits, answered by 0x01 on TCP), then data
// packets of the records it has logged (TCP: zero preamble, length, codec, count, records, count,
// CRC-16/0xA001 in 4 bytes; UDP: length, packet id, 0x01, AVL packet id, IMEI, codec, count,
// records, count), printing every answer. Commands, one a line on standard input:
//   imei DIGITS                      handshake (TCP) / IMEI of the datagrams (UDP)
//   record EVENTID LAT LON COURSE SPEED [ID=HEX ...]   log a record stamped now, with I/O elements
//                                    (1, 2, 4 or 8 value bytes, other lengths as variable)
//   send [badcrc|split]              send the logged records as one packet and clear the log
//                                    (split: TCP, in two writes)
//   sleep MS | # comment
// Usage: AVLTracker.exe tcp|udp PORT < commands
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AVLTracker
{
    static class Program
    {
        static readonly List<byte[]> _log = new List<byte[]>();
        static string _imei = "";
        static ushort _packetId;
        static long _lastStamp;

        static int Main(string[] args)
        {
            if (args.Length < 2) { Console.Error.WriteLine("usage: AVLTracker.exe tcp|udp PORT < commands"); return 2; }
            bool tcp = args[0] == "tcp";
            var server = new IPEndPoint(IPAddress.Loopback, int.Parse(args[1]));
            TcpClient tcpClient = null;
            NetworkStream stream = null;
            var udp = new UdpClient();
            udp.Client.ReceiveTimeout = 3000;
            if (tcp)
            {
                tcpClient = new TcpClient();
                tcpClient.Connect(server);
                stream = tcpClient.GetStream();
                stream.ReadTimeout = 3000;
            }
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var f = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#")) continue;
                byte[] packet = null;
                switch (f[0])
                {
                    case "sleep": Thread.Sleep(int.Parse(f[1])); break;
                    case "imei":
                        _imei = f[1];
                        if (tcp) packet = imeiField();
                        break;
                    case "record": _log.Add(record(f)); break;
                    case "send":
                        packet = tcp ? tcpPacket(f.Length > 1 && f[1] == "badcrc") : udpPacket();
                        Console.WriteLine("records sent: " + _log.Count);
                        _log.Clear();
                        break;
                    default: Console.Error.WriteLine("unknown command: " + line); break;
                }
                if (packet == null) continue;
                Console.WriteLine("-> " + hex(packet));
                var answer = new byte[1460];
                int n = 0;
                try
                {
                    if (tcp)
                    {
                        // "send split": the packet goes out in two writes, as a network may cut it
                        bool split = f[0] == "send" && f.Length > 1 && f[1] == "split";
                        stream.Write(packet, 0, split ? 10 : packet.Length);
                        if (split) { Thread.Sleep(200); stream.Write(packet, 10, packet.Length - 10); }
                        n = stream.Read(answer, 0, answer.Length);
                    }
                    else
                    {
                        udp.Send(packet, packet.Length, server);
                        var from = new IPEndPoint(IPAddress.Any, 0);
                        answer = udp.Receive(ref from);
                        n = answer.Length;
                    }
                }
                catch (Exception e) when (e is IOException || e is SocketException) { n = -1; }
                Console.WriteLine(n > 0 ? "<- " + hex(answer.Take(n).ToArray()) : "<- (no answer)");
            }
            tcpClient?.Close();
            udp.Close();
            return 0;
        }

        static string hex(byte[] data) { return BitConverter.ToString(data).Replace("-", " "); }

        static byte[] be(ulong value, int size)
        {
            var bytes = new byte[size];
            for (int i = size - 1; i >= 0; i--, value >>= 8) bytes[i] = (byte)value;
            return bytes;
        }

        static byte[] imeiField() { return be((ulong)_imei.Length, 2).Concat(Encoding.ASCII.GetBytes(_imei)).ToArray(); }

        static double num(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>Timestamp, priority, GPS element, event id, then the I/O elements by value width.</summary>
        static byte[] record(string[] f)
        {
            long stamp = Math.Max((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds, _lastStamp + 1);
            _lastStamp = stamp;
            var io = f.Skip(6).Select(p => p.Split('=')).Select(p => new { Id = ushort.Parse(p[0]), Data = hexBytes(p[1]) }).ToList();
            var r = new List<byte>();
            r.AddRange(be((ulong)stamp, 8));
            r.Add(0);
            r.AddRange(be((uint)(int)Math.Round(num(f[3]) * 1e7), 4));
            r.AddRange(be((uint)(int)Math.Round(num(f[2]) * 1e7), 4));
            r.AddRange(be(100, 2));
            r.AddRange(be((ushort)num(f[4]), 2));
            r.Add(9);
            r.AddRange(be((ushort)num(f[5]), 2));
            r.AddRange(be(ushort.Parse(f[1]), 2));
            r.AddRange(be((ulong)io.Count, 2));
            foreach (int width in new[] { 1, 2, 4, 8 })
            {
                var group = io.Where(e => e.Data.Length == width).ToList();
                r.AddRange(be((ulong)group.Count, 2));
                foreach (var e in group) r.AddRange(be(e.Id, 2).Concat(e.Data));
            }
            var variable = io.Where(e => !new[] { 1, 2, 4, 8 }.Contains(e.Data.Length)).ToList();
            r.AddRange(be((ulong)variable.Count, 2));
            foreach (var e in variable) r.AddRange(be(e.Id, 2).Concat(be((ulong)e.Data.Length, 2)).Concat(e.Data));
            return r.ToArray();
        }

        static byte[] hexBytes(string s)
        {
            return Enumerable.Range(0, s.Length / 2).Select(i => byte.Parse(s.Substring(i * 2, 2), NumberStyles.HexNumber)).ToArray();
        }

        static byte[] avlData()
        {
            var data = new List<byte> { 0x8E, (byte)_log.Count };
            _log.ForEach(data.AddRange);
            data.Add((byte)_log.Count);
            return data.ToArray();
        }

        static byte[] tcpPacket(bool badCrc)
        {
            var data = avlData();
            ushort crc = 0;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            if (badCrc) crc ^= 0xFFFF;
            return be(0, 4).Concat(be((ulong)data.Length, 4)).Concat(data).Concat(be(crc, 4)).ToArray();
        }

        static byte[] udpPacket()
        {
            var body = be(++_packetId, 2).Concat(new byte[] { 1, (byte)_packetId }).Concat(imeiField()).Concat(avlData()).ToArray();
            return be((ulong)body.Length, 2).Concat(body).ToArray();
        }
    }
}
