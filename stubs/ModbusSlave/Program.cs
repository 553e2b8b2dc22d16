// Stand-in for a Modbus slave device (a PLC or I/O module; none can be had here) that the
// Modbus master driver 053_QuadeDor polls, over TCP or as an RTU slave on a serial line. Over TCP
// it listens on a loopback address (default 127.0.0.2: the driver refuses 127.0.0.1 as a device
// address) and answers MBAP frames. With --serial PATH it reads RTU frames (address, function,
// data, CRC-16 poly 0xA001 low byte first) from that tty (the device end of a socat pty pair) and
// answers those addressed to its unit (--unit, default 1); a frame with a bad CRC or for another
// unit gets no answer, as on a real bus. It keeps 100 coils, discrete inputs, holding and input
// registers (addresses 0..99) in memory and answers functions 1/2/3/4 (read), 5 (write coil),
// 6 (write holding) and 17 (report server id); a range past 99 gets exception 2, another
// function exception 1. Each request is printed. Standard input sets values:
// "coil|discrete|holding|input ADDRESS VALUE"; "sleep N" pauses N ms; "#" a comment.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ModbusSlave
{
    static class Program
    {
        const int SIZE = 100;
        static readonly Dictionary<string, ushort[]> _tables = new Dictionary<string, ushort[]>
        {
            { "coil", new ushort[SIZE] }, { "discrete", new ushort[SIZE] },
            { "holding", new ushort[SIZE] }, { "input", new ushort[SIZE] },
        };
        static readonly string[] _byFunction = { null, "coil", "discrete", "holding", "input", "coil", "holding" };

        static int Main(string[] args)
        {
            var ip = IPAddress.Parse("127.0.0.2");
            int port = 0;
            byte unit = 1;
            string serial = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--ip") ip = IPAddress.Parse(args[i + 1]);
                else if (args[i] == "--serial") serial = args[i + 1];
                else if (args[i] == "--unit") unit = byte.Parse(args[i + 1]);
            }
            if (serial != null)
            {
                var tty = new FileStream(serial, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                Console.WriteLine("modbus RTU slave {0} on {1}", unit, serial);
                new Thread(() => serveRtu(tty, unit)) { IsBackground = true }.Start();
            }
            else if (port == 0 || !IPAddress.IsLoopback(ip))
            {
                Console.Error.WriteLine("usage: ModbusSlave.exe --port N [--ip 127.x.x.x] | --serial TTY [--unit N]  < commands");
                return 2;
            }
            else
            {
                var listener = new TcpListener(ip, port);
                listener.Start();
                Console.WriteLine("modbus slave listening on " + listener.LocalEndpoint);
                new Thread(() => { while (true) { var c = listener.AcceptTcpClient(); new Thread(() => serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
            }

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                if (words[0] == "sleep") Thread.Sleep(int.Parse(words[1]));
                else
                {
                    lock (_tables) _tables[words[0]][int.Parse(words[1])] = ushort.Parse(words[2]);
                    Console.WriteLine("set " + line.Trim());
                }
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static void serve(TcpClient client)
        {
            Console.WriteLine("master connected from " + client.Client.RemoteEndPoint);
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var header = new byte[7];
                    while (readAll(stream, header, 7))
                    {
                        var pdu = new byte[(header[4] << 8 | header[5]) - 1];
                        if (!readAll(stream, pdu, pdu.Length)) break;
                        var reply = answer(pdu);
                        Console.WriteLine("unit {0} request {1} -> {2}", header[6], BitConverter.ToString(pdu), BitConverter.ToString(reply));
                        var frame = new byte[7 + reply.Length];
                        Array.Copy(header, frame, 7);
                        frame[4] = (byte)((reply.Length + 1) >> 8);
                        frame[5] = (byte)(reply.Length + 1);
                        Array.Copy(reply, 0, frame, 7, reply.Length);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
            }
            catch (Exception e) { Console.WriteLine("master error: " + e.Message); }
            Console.WriteLine("master disconnected");
        }

        /// <summary>Reads RTU request frames (8 bytes, or 4 for function 17) from the line and answers them.</summary>
        static void serveRtu(Stream line, byte unit)
        {
            var buffer = new List<byte>();
            var chunk = new byte[256];
            int count;
            try
            {
                while ((count = line.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.AddRange(chunk.Take(count));
                    int length;
                    while (buffer.Count >= 4 && buffer.Count >= (length = buffer[1] == 17 ? 4 : 8))
                    {
                        var frame = buffer.Take(length).ToList();
                        if (Crc(frame, length - 2) != BitConverter.ToUInt16(frame.ToArray(), length - 2))
                        {
                            Console.WriteLine("bad CRC, dropped " + BitConverter.ToString(buffer.ToArray()));
                            buffer.Clear();
                            break;
                        }
                        buffer.RemoveRange(0, length);
                        var pdu = frame.Skip(1).Take(length - 3).ToArray();
                        if (frame[0] != unit)
                        {
                            Console.WriteLine("unit {0} request {1} -> (not mine)", frame[0], BitConverter.ToString(pdu));
                            continue;
                        }
                        var reply = new List<byte> { unit };
                        reply.AddRange(answer(pdu));
                        Console.WriteLine("unit {0} request {1} -> {2}", unit, BitConverter.ToString(pdu), BitConverter.ToString(reply.Skip(1).ToArray()));
                        reply.AddRange(BitConverter.GetBytes(Crc(reply, reply.Count)));
                        line.Write(reply.ToArray(), 0, reply.Count);
                        line.Flush();
                    }
                }
            }
            catch (IOException e) { Console.WriteLine("line error: " + e.Message); }
            Console.WriteLine("line closed");
        }

        /// <summary>Modbus CRC-16: init 0xFFFF, reflected polynomial 0xA001.</summary>
        static ushort Crc(IList<byte> data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++) crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }

        static bool readAll(NetworkStream stream, byte[] buffer, int count)
        {
            for (int got = 0, n; got < count; got += n)
                if ((n = stream.Read(buffer, got, count - got)) == 0) return false;
            return true;
        }

        /// <summary>The reply PDU (function code onward) to a request PDU.</summary>
        static byte[] answer(byte[] pdu)
        {
            byte function = pdu[0];
            if (function == 17)
                return new byte[] { 17, 3, 0x2A, 0xFF, 0x01 };
            if (function == 0 || function > 6 || pdu.Length < 5)
                return new byte[] { (byte)(function | 0x80), 1 };
            int address = pdu[1] << 8 | pdu[2], value = pdu[3] << 8 | pdu[4];
            int count = function <= 4 ? value : 1;
            if (count < 1 || address + count > SIZE)
                return new byte[] { (byte)(function | 0x80), 2 };
            lock (_tables)
            {
                var table = _tables[_byFunction[function]];
                if (function >= 5)
                {
                    table[address] = function == 5 ? (ushort)(value == 0xFF00 ? 1 : 0) : (ushort)value;
                    return pdu;
                }
                var data = new List<byte> { function, 0 };
                for (int i = 0; i < count; i++)
                {
                    if (function >= 3) { data.Add((byte)(table[address + i] >> 8)); data.Add((byte)table[address + i]); }
                    else { if (i % 8 == 0) data.Add(0); if (table[address + i] != 0) data[data.Count - 1] |= (byte)(1 << (i % 8)); }
                }
                data[1] = (byte)(data.Count - 2);
                return data.ToArray();
            }
        }
    }
}
