// Stand-in for the MELRONOR detectors and blocks on the serial line that part 029 (melronor_run)
// polls, each at a bus address (0..0x1F) with its type byte, kept in memory. It answers the part's
// frames (address, code, data, CRC-8 of them; requests carry 5 data bytes) on the device end of a
// socat pty pair; answers are 0x40+ codes with 5 data bytes (ANS_STATENORM / ANS_STATENOPROT none):
//   0x05 (id)      -> prod code, type, serial high, serial low, 0
//   0x04 (state)   -> armed / disarmed without data while nothing is raised, else ANS_STATE:
//                     state code (0 armed, 1 disarmed, 2, 3, 4 alarm), 5 on low power, 0x40 on
//                     tamper, 0, alarmed zone
//   0x01 (command) -> arm (0) / disarm (1) change the state, 2..6 are taken; others get 0xFF
//   0x02 / 0x03 (parameter read / save), 0x08 (LED settings 0x21/0x22) -> the parameter's 4 bytes
//                     (a save of four zero bytes only reads; a double detector's 0x23 save is a
//                     command: 2 next mode, 0 delay); an unknown parameter gets 0xFF
//   0x09 (relay), 0x0A (test: LED brightness) -> kept, echoed
// Start: MelronorLine.exe <device end of the pty pair> ADDR:TYPE[:SERIALHEX] ... Lines on its input
// change the devices: "state ADDR CODE", "zone ADDR N" (alarm of zone N, 0 ends it), "tamper ADDR
// 0|1", "power ADDR 0|1" (low power), "param ADDR P B1 B2 B3 B4" (hex), "off ADDR" / "on ADDR"
// (stops / resumes answering), "garble ADDR" (its next answer has a bad CRC), "dump ADDR".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace MelronorLine
{
    public class Device
    {
        public byte Type;
        public ushort Serial;
        public byte State = 1;
        public byte Zone;
        public bool Tamper, LowPower, Off, Garble;
        public byte Relays, Brightness;
        public readonly Dictionary<byte, byte[]> Params = new Dictionary<byte, byte[]>();
    }

    public class Line
    {
        public readonly Dictionary<byte, Device> Devices = new Dictionary<byte, Device>();
        public Action<string> Log = Console.WriteLine;

        public Line(params string[] devices)
        {
            foreach (var d in devices)
            {
                var p = d.Split(':');
                var device = new Device { Type = byte.Parse(p[1]), Serial = p.Length > 2 ? ushort.Parse(p[2], NumberStyles.HexNumber) : (ushort)0x1234 };
                // Parameters the driver's search reads: 0 sensitivity (300), 2 versions (1.5), 3 block M
                // settings (threshold 5, letter 1, signal 50), 4 pulse period, 0x15-0x1C zone
                // thresholds and gains, 0x20-0x22 zone masks and mode, 0x23 a double detector's settings.
                device.Params[0] = new byte[] { 0, 0, 1, 0x2C };
                device.Params[2] = new byte[] { 0, 0, 1, 5 };
                device.Params[3] = new byte[] { 0x05, 0x00, 50, 0 };
                device.Params[4] = new byte[] { 0, 0, 0x10, 0 };
                foreach (byte n in new byte[] { 0x15, 0x16, 0x17, 0x1A, 0x1B, 0x1C, 0x20, 0x21, 0x22 })
                    device.Params[n] = new byte[] { 10, 10, 10, 10 };
                device.Params[0x20] = new byte[] { 0, 0, 0x0F, 0xFF };
                device.Params[0x21] = new byte[] { 0, 0, 0x00, 0x03 };
                device.Params[0x22] = new byte[] { 0, 0x80, 0, 0 };
                device.Params[0x23] = new byte[] { 40, 0x01, 0, 0 };
                Devices[byte.Parse(p[0])] = device;
            }
        }

        /// <summary>Applies one input line (see the top comment).</summary>
        public void Operate(string line)
        {
            var w = line.Split(' ');
            lock (this)
            {
                var device = Devices[byte.Parse(w[1])];
                switch (w[0])
                {
                    case "state": device.State = byte.Parse(w[2]); break;
                    case "zone":
                        device.Zone = byte.Parse(w[2]);
                        device.State = device.Zone == 0 ? (byte)0 : (byte)4;
                        break;
                    case "tamper": device.Tamper = w[2] == "1"; break;
                    case "power": device.LowPower = w[2] == "1"; break;
                    case "param": device.Params[byte.Parse(w[2], NumberStyles.HexNumber)] = w.Skip(3).Take(4).Select(b => byte.Parse(b, NumberStyles.HexNumber)).ToArray(); break;
                    case "off": device.Off = true; break;
                    case "on": device.Off = false; break;
                    case "garble": device.Garble = true; break;
                    case "dump":
                        Log(string.Format("state {0} zone {1} relays {2:X2} brightness {3} {4}", device.State, device.Zone, device.Relays, device.Brightness,
                            string.Join(" ", device.Params.Select(kv => kv.Key.ToString("X2") + "=" + BitConverter.ToString(kv.Value)))));
                        break;
                    default: Log("unknown input: " + line); break;
                }
            }
        }

        /// <summary>The answer code and data for a request, or null when the device is absent or off.</summary>
        public byte[] Answer(byte address, byte command, byte[] data)
        {
            lock (this)
            {
                Device d;
                if (!Devices.TryGetValue(address, out d) || d.Off) return null;
                switch (command)
                {
                    case 0x05:
                        return new byte[] { 0x46, 1, d.Type, (byte)(d.Serial >> 8), (byte)d.Serial, 0 };
                    case 0x04:
                        if (d.State <= 1 && !d.Tamper && !d.LowPower)
                            return new[] { d.State == 0 ? (byte)0x44 : (byte)0x4A };
                        return new byte[] { 0x45, d.State, (byte)(d.LowPower ? 5 : 0), (byte)(d.Tamper ? 0x40 : 0), 0, d.Zone };
                    case 0x01:
                        Log(string.Format("command {0:X2} to {1}", data[0], address));
                        if (data[0] == 0) d.State = 0;
                        else if (data[0] == 1) d.State = 1;
                        else if (data[0] > 6) return new byte[] { 0x41, 0xFF, 0, 0, 0, 0 };
                        return new byte[] { 0x41, data[0], 0, 0, 0, 0 };
                    case 0x02:
                    case 0x03:
                    case 0x08:
                        byte[] value;
                        if (!d.Params.TryGetValue(data[0], out value))
                            return new byte[] { (byte)(command == 0x08 ? 0x41 : 0x40 + command), 0xFF, 0, 0, 0, 0 };
                        if (command == 0x03 && data[0] == 0x23 && d.Type != 25 && d.Type != 26 && data.Skip(1).Any(b => b != 0))
                        {
                            // A double detector takes commands here: 2 steps the mode (1, 2, 4), 0 sets
                            // the delay given as one bit of the next byte.
                            if (data[1] == 2) value[1] = (byte)(value[1] & ~7 | ((value[1] & 7) == 4 ? 1 : (value[1] & 7) * 2));
                            if (data[1] == 0) value[1] = (byte)(value[1] & ~0x30 | (data[2] == 4 ? 2 : data[2] == 2 ? 1 : 0) << 4);
                            Log(string.Format("parameter 23 of {0} = {1}", address, BitConverter.ToString(value)));
                        }
                        else if (command != 0x02 && data.Skip(1).Any(b => b != 0))
                        {
                            d.Params[data[0]] = value = data.Skip(1).Take(4).ToArray();
                            Log(string.Format("parameter {0:X2} of {1} = {2}", data[0], address, BitConverter.ToString(value)));
                        }
                        return new[] { (byte)(command == 0x08 ? 0x41 : 0x40 + command), data[0] }.Concat(value).ToArray();
                    case 0x09:
                        for (int shift = 0; shift <= 2; shift += 2)
                            if ((data[3] >> shift & 2) != 0)
                                d.Relays = (byte)(d.Relays & ~(1 << shift / 2) | (data[3] >> shift & 1) << shift / 2);
                        Log(string.Format("relays of {0}: {1:X2}", address, d.Relays));
                        return new byte[] { 0x41, 0, 0, 0, d.Relays, 0 };
                    case 0x0A:
                        d.Brightness = data[1];
                        Log(string.Format("brightness of {0}: {1}", address, d.Brightness));
                        return new byte[] { 0x41, data[0], data[1], 0, 0, 0 };
                    default:
                        return new byte[] { 0x47 };
                }
            }
        }

        static byte crc(IList<byte> bytes, int count)
        {
            byte crc = 0;
            for (int i = 0; i < count; i++)
            {
                crc ^= bytes[i];
                for (int b = 0; b < 8; b++)
                    crc = (byte)((crc & 1) != 0 ? (crc >> 1) ^ 0x8C : crc >> 1);
            }
            return crc;
        }

        /// <summary>Reads 8-byte requests from the bus and answers them until the stream ends.</summary>
        public void Serve(Stream bus)
        {
            var buffer = new List<byte>();
            var chunk = new byte[256];
            int n;
            while ((n = bus.Read(chunk, 0, chunk.Length)) > 0)
            {
                buffer.AddRange(chunk.Take(n));
                while (buffer.Count >= 8)
                {
                    if (crc(buffer, 7) != buffer[7])
                    {
                        buffer.RemoveAt(0);
                        continue;
                    }
                    var frame = buffer.Take(8).ToArray();
                    buffer.RemoveRange(0, 8);
                    var answer = Answer(frame[0], frame[1], frame.Skip(2).Take(5).ToArray());
                    if (answer == null) continue;
                    var reply = new List<byte> { frame[0] };
                    reply.AddRange(answer);
                    reply.Add(crc(reply, reply.Count));
                    Device d = Devices[frame[0]];
                    if (d.Garble)
                    {
                        d.Garble = false;
                        reply[reply.Count - 1] ^= 0xFF;
                        Log("answer to " + frame[0] + " garbled");
                    }
                    bus.Write(reply.ToArray(), 0, reply.Count);
                    bus.Flush();
                }
            }
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var line = new Line(args.Skip(1).ToArray());
            var bus = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() =>
            {
                string input;
                while ((input = Console.ReadLine()) != null)
                    if (input.Trim().Length > 0)
                    {
                        Console.WriteLine("input: " + input);
                        try { line.Operate(input.Trim()); }
                        catch (Exception e) { Console.WriteLine("bad input: " + e.Message); }
                    }
            }) { IsBackground = true }.Start();
            Console.WriteLine("MELRONOR line stand-in on " + args[0] + ": " + string.Join(" ", args.Skip(1)));
            line.Serve(bus);
        }
    }
}
