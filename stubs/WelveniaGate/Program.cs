// Stand-in for the WELVENIA access controllers (one-door / turnstile / parking) that part 062
// (QuadeDor.welvenia_run) polls over TCP (transport=1). It serves one TCP client on 127.0.0.1 and
// keeps, per controller address, the memories the driver reads and writes: flash banks 0-3 (chip
// A0; bank 2 = event log, 8-byte records), RTC (D0; event bounds at 8: head, tail) and EEPROM (C0),
// the bank byte counting for flash only.
// Request  FA 01 [addr cmd body xor(cmd,body)] F5, reply FA 01 [01 00 addr cmd data xor(00..data)] F5,
// bytes FA/F5/FF in [] sent as FF 01/02/03. Commands: 09 version (4 bytes), 06 register (21 ports,
// 23 mode, 58 last card), 04 read memory (bank, chip, count, offset hi, lo), 05 write memory
// (same + data), 07/08 open/close (body 0 entry, 1 exit; logs OPEN_PC 8/9), 0B reboot (logs 20),
// 0E barrier (73 open, 37 close: logs GATE_OPEN 28 / GATE_CLOSE 29), 0C; writes and commands answer 55 55 (ACK). It prints the writes and commands it gets, but
// the 64-byte user record packs.
// Start: WelveniaGate.exe <tcp port> [addresses, comma separated; default 1] [mode: 3 one door, 1
// turnstile, 6 (reader byte 60) parking]. Input lines act as the field: "card ADDR FACILITY CODE"
// (a Wiegand-26 card at the entry reader: ACCESS_ALLOWED 4 with the user's slot when a written
// user record holds it, else UNKNOWN_CARD 2), "event ADDR CODE", "ports ADDR HH".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace WelveniaGate
{
    public class Controller
    {
        public const int EventsCount = 4096;
        public byte[] Version = { 0x41, 0x01, 0x00, 0x10 };
        public byte Mode = 3, Ports;
        public byte[] LastCard = new byte[6];
        readonly Dictionary<int, byte[]> _memory = new Dictionary<int, byte[]>();

        /// <summary>The bank byte selects a flash bank; RTC and EEPROM are one chip each.</summary>
        public byte[] Memory(int bank, int chip)
        {
            byte[] mem;
            if (chip != 0xA0) bank = 0;
            if (!_memory.TryGetValue(bank << 8 | chip, out mem))
                _memory[bank << 8 | chip] = mem = Enumerable.Repeat((byte)(chip == 0xA0 ? 0xFF : 0), 0x10000).ToArray();
            return mem;
        }

        static byte bcd(int v) { return (byte)(v / 10 << 4 | v % 10); }

        /// <summary>Writes a record at the log head (RTC 8..9) and moves the head on.</summary>
        public void Log(byte code, int userOffset = 0)
        {
            var rtc = Memory(0, 0xD0);
            int head = rtc[8] << 8 | rtc[9];
            var now = DateTime.Now;
            new byte[] { code, (byte)(userOffset >> 8), (byte)userOffset, bcd(now.Month), bcd(now.Day), bcd(now.Hour), bcd(now.Minute), bcd(now.Second) }
                .CopyTo(Memory(2, 0xA0), head);
            head = (head + 8) % (EventsCount * 8);
            rtc[8] = (byte)(head >> 8); rtc[9] = (byte)head;
        }

        /// <summary>A Wiegand-26 card: the user record (bank 0 then 1, from 192 to the limit at 190) whose code bytes 3..5 match.</summary>
        public void Card(int facility, int code)
        {
            LastCard = new byte[] { 0, 0, 0, (byte)facility, (byte)(code >> 8), (byte)code };
            for (int bank = 0; bank < 2; bank++)
            {
                var flash = Memory(bank, 0xA0);
                int limit = flash[190] << 8 | flash[191];
                for (int off = 192; off + 8 <= limit; off += 8)
                    if (flash[off + 3] == facility && flash[off + 4] == (byte)(code >> 8) && flash[off + 5] == (byte)code)
                    {
                        Log((byte)(bank << 7 | 4), off);
                        return;
                    }
            }
            Log(2);
        }

        /// <summary>The reply data and command to one request, or null for a command it does not know.</summary>
        public byte[] Answer(byte cmd, byte[] body, out byte replyCmd)
        {
            replyCmd = cmd;
            switch (cmd)
            {
                case 0x09: return Version;
                case 0x06:
                    switch (body[1])
                    {
                        case 0x21: return new[] { Ports };
                        case 0x23: return new[] { Mode };
                        case 0x58: return LastCard;
                        default: return new byte[body[0]];
                    }
                case 0x04:
                    return Memory(body[0], body[1]).Skip(body[3] << 8 | body[4]).Take(body[2]).ToArray();
                case 0x05:
                    Array.Copy(body, 5, Memory(body[0], body[1]), body[3] << 8 | body[4], body[2]);
                    break;
                case 0x07: case 0x08:
                    if (cmd == 0x07) Log((byte)(8 + body[0]));
                    break;
                case 0x0B: Log(20); break;
                case 0x0E: Log((byte)(body[0] == 0x73 ? 28 : 29)); break;
                case 0x0C: break;
                default: return null;
            }
            replyCmd = 0x55;
            return new byte[] { 0x55 };
        }
    }

    public class Gate
    {
        public readonly Dictionary<byte, Controller> Controllers = new Dictionary<byte, Controller>();
        /// <summary>How many requests came in, answered or not.</summary>
        public int Requests;
        public Action<string> Print = Console.WriteLine;

        public Gate(byte mode, params byte[] addresses)
        {
            foreach (var a in addresses)
                Controllers[a] = new Controller { Mode = mode, Version = { [1] = (byte)(mode == 6 ? 0x60 : 0x01) } };
        }

        public void Operate(string line)
        {
            var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var c = Controllers[byte.Parse(w[1])];
            lock (this)
                switch (w[0])
                {
                    case "card": c.Card(int.Parse(w[2]), int.Parse(w[3])); break;
                    case "event": c.Log(byte.Parse(w[2])); break;
                    case "ports": c.Ports = Convert.ToByte(w[2], 16); break;
                }
        }

        static List<byte> unstuff(List<byte> raw)
        {
            var res = new List<byte>();
            for (int i = 0; i < raw.Count; i++)
                res.Add(raw[i] != 0xFF ? raw[i] : raw[++i] == 1 ? (byte)0xFA : raw[i] == 2 ? (byte)0xF5 : (byte)0xFF);
            return res;
        }

        /// <summary>The reply frame to one request frame, or null when nobody answers.</summary>
        public byte[] Reply(List<byte> frame)
        {
            Requests++;
            var p = unstuff(frame.GetRange(2, frame.Count - 3));
            byte crc = 0;
            p.Skip(1).Take(p.Count - 2).ToList().ForEach(b => crc ^= b);
            Controller c;
            if (p.Count < 3 || crc != p[p.Count - 1] || !Controllers.TryGetValue(p[0], out c))
                return null;
            byte cmd;
            byte[] data;
            lock (this) data = c.Answer(p[1], p.Skip(2).Take(p.Count - 3).ToArray(), out cmd);
            if (data == null) return null;
            var body = new List<byte> { 0x01, 0x00, p[0], cmd };
            body.AddRange(data);
            crc = 0;
            body.Skip(1).ToList().ForEach(b => crc ^= b);
            body.Add(crc);
            var res = new List<byte> { 0xFA, 0x01 };
            foreach (var b in body)
                if (b == 0xFA || b == 0xF5 || b == 0xFF) res.AddRange(new byte[] { 0xFF, (byte)(b == 0xFA ? 1 : b == 0xF5 ? 2 : 3) });
                else res.Add(b);
            res.Add(0xF5);
            return res.ToArray();
        }

        /// <summary>Serves driver connections one after another until the listener stops.</summary>
        public void Serve(TcpListener listener)
        {
            try
            {
                while (true)
                    using (var client = listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        var frame = new List<byte>();
                        int b;
                        while ((b = stream.ReadByte()) >= 0)
                        {
                            if (b == 0xFA) frame.Clear();
                            frame.Add((byte)b);
                            if (b != 0xF5 || frame[0] != 0xFA) continue;
                            var reply = Reply(frame);
                            if (reply != null && frame[3] != 0x04 && frame[3] != 0x09 && frame[3] != 0x06 && (frame[3] != 0x05 || frame[6] != 0x40))
                                Print(string.Format("{0:X2} <- {1}{2}", frame[2], BitConverter.ToString(frame.Take(24).ToArray()), frame.Count > 24 ? "-.. (" + frame.Count + " bytes)" : ""));
                            if (reply != null) stream.Write(reply, 0, reply.Length);
                            frame.Clear();
                        }
                    }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        static void Main(string[] args)
        {
            var addresses = args.Length > 1 ? args[1].Split(',').Select(byte.Parse).ToArray() : new byte[] { 1 };
            var gate = new Gate(args.Length > 2 ? byte.Parse(args[2]) : (byte)3, addresses);
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            new Thread(() => gate.Serve(listener)) { IsBackground = true }.Start();
            Console.WriteLine("WELVENIA controller stand-in on 127.0.0.1:" + args[0]);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("input: " + line);
                gate.Operate(line.Trim());
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
