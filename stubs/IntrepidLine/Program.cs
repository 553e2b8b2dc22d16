// Stand-in for the controllers on the serial bus that part 049 (intrepid3_run) polls: PM and MTP
// cable processors, a 330 detector, an analog-input module (AIM) and relay modules (ROM8/ROM16),
// each at a bus address, kept in memory. It answers the part's frames (FF FF FF FF FE, destination,
// source FE, length = data + 8, command, data, ~sum from the destination byte) on the device end of
// a socat pty pair:
//   6 (node info)  -> the type's poll command, 6-byte physical address, ASCII name, 0
//   poll command   -> the device's status bytes (PM 57: cells of cable A 0-26, B 27-53, aux 54,
//                     status 55 (cable A 1, cable B 2, tamper 4, trap 8), util 56; MTP 37: cells
//                     0-17 / 18-35, status 36; 330 1; AIM 3 (inputs 0-1, tamper 2); a relay module
//                     applies the relay bits of the request and answers them and a tamper byte)
//   8 / 9 (clock)  -> month, day, year-2000, weekday, hour, minute, second of its clock (9 sets it)
//   2 / 3 (reboot / flush) -> an empty answer
// Start: IntrepidLine.exe <device end of the pty pair> ADDR:TYPE ... (TYPE PM, MTP, 330, AIM, ROM8,
// ROM16). Lines on its input change the field: "cell ADDR A|B N 0|1", "byte ADDR INDEX HEX",
// "off ADDR" / "on ADDR" (stops / resumes answering). It prints each request but the polls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace IntrepidLine
{
    public class Device
    {
        public string Type;
        public ushort PollCommand;
        public byte[] Status;
        public bool Off;
        public TimeSpan ClockShift;
    }

    public class Line
    {
        static readonly Dictionary<string, KeyValuePair<ushort, int>> _types = new Dictionary<string, KeyValuePair<ushort, int>>
        {
            { "PM", new KeyValuePair<ushort, int>(0x100, 57) }, { "MTP", new KeyValuePair<ushort, int>(1280, 37) },
            { "330", new KeyValuePair<ushort, int>(1536, 1) }, { "AIM", new KeyValuePair<ushort, int>(1024, 3) },
            { "ROM8", new KeyValuePair<ushort, int>(768, 2) }, { "ROM16", new KeyValuePair<ushort, int>(512, 3) },
        };
        public readonly Dictionary<byte, Device> Devices = new Dictionary<byte, Device>();
        public Action<string> Log = Console.WriteLine;

        public Line(params string[] devices)
        {
            foreach (var d in devices)
            {
                var p = d.Split(':');
                var t = _types[p[1]];
                Devices[byte.Parse(p[0])] = new Device { Type = p[1], PollCommand = t.Key, Status = new byte[t.Value] };
            }
        }

        /// <summary>Applies one input line (see the top comment).</summary>
        public void Operate(string line)
        {
            var w = line.Split(' ');
            lock (this)
            {
                var device = Devices[byte.Parse(w[1])];
                if (w[0] == "cell")
                {
                    int bit = (w[2] == "A" ? 0 : device.Status.Length == 57 ? 27 * 8 : 18 * 8) + int.Parse(w[3]);
                    if (w[4] == "1") device.Status[bit / 8] |= (byte)(1 << bit % 8);
                    else device.Status[bit / 8] &= (byte)~(1 << bit % 8);
                }
                else if (w[0] == "byte")
                    device.Status[int.Parse(w[2])] = byte.Parse(w[3], NumberStyles.HexNumber);
                else
                    device.Off = w[0] == "off";
            }
        }

        /// <summary>The answer's data to a request, or null when nobody answers.</summary>
        public byte[] Answer(byte address, ushort command, byte[] data)
        {
            lock (this)
            {
                Device device;
                if (!Devices.TryGetValue(address, out device) || device.Off)
                    return null;
                if (command != device.PollCommand)
                    Log(string.Format("<- {0} command {1} [{2}]", address, command, BitConverter.ToString(data)));
                if (command == 6)
                    return new byte[] { (byte)(device.PollCommand >> 8), (byte)device.PollCommand, 0, 0x1C, 0x2B, 0, 0, address }
                        .Concat(Encoding.ASCII.GetBytes(device.Type + " " + address)).Concat(new byte[1]).ToArray();
                if (command == 8 || command == 9)
                {
                    if (command == 9)
                        device.ClockShift = new DateTime(data[2] + 2000, data[0], data[1], data[4], data[5], data[6]) - DateTime.Now;
                    var t = DateTime.Now + device.ClockShift;
                    return new[] { (byte)t.Month, (byte)t.Day, (byte)(t.Year - 2000), (byte)((int)t.DayOfWeek + 1), (byte)t.Hour, (byte)t.Minute, (byte)t.Second };
                }
                if (command == 2 || command == 3)
                    return new byte[0];
                if (command != device.PollCommand)
                    return null;
                if (device.Type.StartsWith("ROM"))
                    Array.Copy(data, device.Status, Math.Min(data.Length, device.Status.Length - 1));
                return (byte[])device.Status.Clone();
            }
        }

        static ushort crc(IList<byte> frame, int end)
        {
            uint sum = 0;
            for (int i = 5; i < end; i++) sum += frame[i];
            return (ushort)~sum;
        }

        /// <summary>Reads requests from the bus and answers them until the stream ends.</summary>
        public void Serve(Stream bus)
        {
            var buffer = new List<byte>();
            var chunk = new byte[256];
            int n;
            while ((n = bus.Read(chunk, 0, chunk.Length)) > 0)
            {
                buffer.AddRange(chunk.Take(n));
                while (true)
                {
                    int start = -1;
                    for (int i = 0; i + 4 < buffer.Count && start < 0; i++)
                        if (buffer[i] == 0xFF && buffer[i + 1] == 0xFF && buffer[i + 2] == 0xFF && buffer[i + 3] == 0xFF && buffer[i + 4] == 0xFE)
                            start = i;
                    buffer.RemoveRange(0, start < 0 ? Math.Max(0, buffer.Count - 4) : start);
                    if (start < 0 || buffer.Count < 13) break;
                    int length = buffer[7] << 8 | buffer[8];
                    if (buffer.Count < length + 5) break;
                    var frame = buffer.Take(length + 5).ToList();
                    buffer.RemoveRange(0, length + 5);
                    if (crc(frame, frame.Count - 2) != (frame[frame.Count - 2] << 8 | frame[frame.Count - 1]))
                    {
                        Log("<- frame with a bad CRC");
                        continue;
                    }
                    ushort command = (ushort)(frame[9] << 8 | frame[10]);
                    var answer = Answer(frame[5], command, frame.Skip(11).Take(length - 8).ToArray());
                    if (answer == null) continue;
                    var reply = new List<byte> { 0xFF, 0xFF, 0xFF, 0xFF, 0xFE, 0xFE, frame[5],
                        (byte)((answer.Length + 8) >> 8), (byte)(answer.Length + 8), (byte)(command >> 8), (byte)command };
                    reply.AddRange(answer);
                    ushort sum = crc(reply, reply.Count);
                    reply.Add((byte)(sum >> 8));
                    reply.Add((byte)sum);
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
                        line.Operate(input.Trim());
                    }
            }) { IsBackground = true }.Start();
            Console.WriteLine("INTREPID line stand-in on " + args[0] + ": " + string.Join(" ", args.Skip(1)));
            line.Serve(bus);
        }
    }
}
