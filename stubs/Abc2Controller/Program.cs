// Stand-in for the ABC-2 access controller (version 0x13) with its ARC reader units: answers the
// UDP command packets (2-byte id, command byte, data) of part 001 on 127.0.0.1:<port>, keeps the
// work/programm mode, the reader modes (OPEN 0x55 / CLOSE 0x54 / DUTY 0x53 at an address), the
// fire alarm and the event port it is told (0xEB), and sends events to that port.
// Start: mono Abc2Controller.exe <command port> [id]. Input lines:
//   event <type> <source byte> [facility code]   an event (command 0x03), e.g. "event 0x23 0"
//   rar <code> <reader> <facility> <code>           a reader access request (command 0x05)
//   fire                                            raises the fire alarm
//   sleep <ms>
// It prints each command it gets ("> 0xNN data") and each event acknowledge ("ack <id>").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

static class Program
{
    static UdpClient _udp;
    static IPEndPoint _eventEndPoint;
    static ushort _eventId;
    static bool _work, _fire;
    static readonly byte[] _readers = Enumerable.Repeat((byte)0x83, 64).ToArray(); // connected, duty

    static void Main(string[] args)
    {
        var port = int.Parse(args[0]);
        var id = args.Length > 1 ? ushort.Parse(args[1]) : (ushort)1;
        _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) input(line.Trim()); }) { IsBackground = true }.Start();
        Console.WriteLine("listening " + port);
        while (true)
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            var data = _udp.Receive(ref from);
            if (data.Length < 3) continue;
            if (_eventEndPoint != null && from.Port == _eventEndPoint.Port)
            {
                Console.WriteLine("ack " + ((data[0] << 8) | data[1]));
                continue;
            }
            var cmd = data[2];
            var body = data.Skip(3).ToArray();
            Console.WriteLine("> 0x{0:X2} {1}", cmd, string.Join(" ", body.Select(x => x.ToString("X2"))));
            var answer = new List<byte>();
            switch (cmd)
            {
                case 0xED: answer.Add(0xED); answer.Add(0x13); break;
                case 0x00:
                    answer.Add(0x00);
                    answer.Add((byte)((_work ? 0 : 0x80) | (_fire ? 0x20 : 0))); // 0x80: programm mode
                    answer.Add(0);
                    answer.Add((byte)(port >> 8)); answer.Add((byte)port);
                    answer.Add((byte)(id >> 8)); answer.Add((byte)id);
                    break;
                case 0x52: answer.Add(0x52); answer.AddRange(_readers); answer.AddRange(new byte[8]); break;
                case 0x01: _work = false; answer.Add(0x06); break;
                case 0x02: _work = true; answer.Add(0x06); break;
                case 0x91: _fire = false; answer.Add(0x06); break;
                case 0x53: case 0x54: case 0x55:
                    _readers[body[0] & 0x3F] = (byte)((_readers[body[0] & 0x3F] & 0xFC) | (cmd == 0x53 ? 3 : cmd == 0x54 ? 2 : 1));
                    answer.Add(0x06);
                    break;
                case 0xEB:
                    _eventEndPoint = new IPEndPoint(IPAddress.Loopback, (body[0] << 8) | body[1]);
                    answer.Add(0x06);
                    break;
                default: answer.Add(0x06); break;
            }
            _udp.Send(new byte[] { data[0], data[1] }.Concat(answer).ToArray(), answer.Count + 2, from);
        }
    }

    static byte num(string s)
    {
        return s.StartsWith("0x") ? byte.Parse(s.Substring(2), NumberStyles.HexNumber) : byte.Parse(s);
    }

    static byte bcd(int v) { return (byte)((v / 10 << 4) | (v % 10)); }

    static void input(string line)
    {
        var p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0) return;
        if (p[0] == "sleep") { Thread.Sleep(int.Parse(p[1])); return; }
        if (p[0] == "fire") { _fire = true; return; }
        if (_eventEndPoint == null) { Console.WriteLine("no event port yet"); return; }
        var packet = new List<byte>();
        _eventId++;
        packet.Add((byte)(_eventId >> 8)); packet.Add((byte)_eventId);
        if (p[0] == "event")
        {
            var now = DateTime.Now;
            var type = num(p[1]);
            if (p.Length > 3) type |= 0x80;
            packet.AddRange(new byte[] { 0x03, (byte)_eventId, (byte)(_eventId >> 8), type, num(p[2]),
                bcd(now.Second), bcd(now.Minute), bcd(now.Hour), bcd((int)now.DayOfWeek), bcd(now.Day), bcd(now.Month), bcd(now.Year % 100) });
            if (p.Length > 3)
            {
                var code = ushort.Parse(p[4]);
                packet.AddRange(new byte[] { num(p[3]), (byte)(code >> 8), (byte)code });
            }
        }
        else if (p[0] == "rar")
        {
            var code = ushort.Parse(p[4]);
            packet.AddRange(new byte[] { 0x05, num(p[1]), num(p[2]), num(p[3]), (byte)(code >> 8), (byte)code });
        }
        else return;
        _udp.Send(packet.ToArray(), packet.Count, _eventEndPoint);
        Console.WriteLine("sent " + line);
    }
}
