// Stand-in for the ELREDEX access/alarm panel that part 045 (Elredex.run) polls over UDP with ASCII
// commands. It keeps 240 sensor slots (one byte each: bits 0-1 line, 2-3 alarm, 4-6 area flags
// Ready 4 / Armed 2 / SetCmd 1, 7 zone armed), door controllers (one byte a door: bits 0-1 mode,
// 2 open, 3-4 open kind, 5 locked, 6 empty) and an access log, and answers on 127.0.0.1:
//   SENSORSSTATE?  -> SENSORSSTATES:hh,hh,... (240)
//   DOORSSTATE?    -> DOORSSTATES:nn[ccc]d1 d2 ff,... (31 slots, UKN where no controller; ff 04 = one door)
//   LOGS?L100000   -> "LOG STATUS <HH:mm:ss dd/MM/yyyy> L1:nnnnn" with the newest entry's number
//   LOGS?L1nnnnn   -> entry nnnnn the first time it is read (L1:nnnnn <date> USER ID:.. CARD CODE[..]CONTROLLER
//                     ccc.d ENTERED->ACCESS GRANTED|DENIED{text}), else the status line
//   OPENDOOR ccc.d! -> opens that door (open bit set, kind "open"); nothing is answered.
// Start: ElredexPanel.exe <udp port> [controller ids, comma separated, e.g. 012,013]. Input lines change
// it as the field would: "sensor N HH" (slot N from 1), "door ccc.d HH", "card ccc.d CARDHEX granted|denied [user]".
// It prints each request but the three polls, and each input line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ElredexPanel
{
    public class Panel
    {
        public readonly byte[] Sensors = new byte[240];
        /// <summary>Controller id (3 digits) -> door 1 and door 2 bytes; the controllers fill slots in this order.</summary>
        public readonly List<KeyValuePair<string, byte[]>> Controllers = new List<KeyValuePair<string, byte[]>>();
        readonly List<string> _log = new List<string>();
        int _read;
        /// <summary>How many requests came in, polls included.</summary>
        public int Requests;
        public Action<string> Log = Console.WriteLine;

        public Panel(params string[] controllers)
        {
            foreach (var id in controllers)
                Controllers.Add(new KeyValuePair<string, byte[]>(id, new byte[2]));
        }

        byte[] doors(string doorId, out int index)
        {
            index = doorId.EndsWith("2") ? 1 : 0;
            var id = doorId.Substring(0, 3);
            return Controllers.First(c => c.Key == id).Value;
        }

        /// <summary>The answer to one request, or null when the panel answers nothing.</summary>
        public string Answer(string request)
        {
            lock (this)
            {
                Requests++;
                if (request == "SENSORSSTATE?")
                    return "SENSORSSTATES:" + string.Join(",", Sensors.Select(s => s.ToString("X2")));
                if (request == "DOORSSTATE?")
                    return "DOORSSTATES:" + string.Join(",", Enumerable.Range(0, 31).Select(i => i < Controllers.Count
                        ? string.Format("{0:00}[{1}]{2:X2} {3:X2} 00", i, Controllers[i].Key, Controllers[i].Value[0], Controllers[i].Value[1])
                        : string.Format("{0:00}[UKN]00 00 04", i)));
                Log("<- " + request);
                if (request.StartsWith("LOGS?L1") && request.Length == 12)
                {
                    int number = int.Parse(request.Substring(7));
                    if (number > _read && number <= _log.Count)
                    {
                        _read = number;
                        return _log[number - 1];
                    }
                    return string.Format("LOG STATUS {0:HH:mm:ss dd/MM/yyyy} L1:{1:00000}", DateTime.Now, _log.Count);
                }
                if (request.StartsWith("OPENDOOR ") && request.EndsWith("!"))
                {
                    int index;
                    var d = doors(request.Substring(9, request.Length - 10), out index);
                    d[index] = (byte)(d[index] & ~0x18 | 0x04);
                }
                return null;
            }
        }

        /// <summary>Applies one input line (see the top comment).</summary>
        public void Operate(string line)
        {
            var w = line.Split(' ');
            lock (this)
            {
                int index;
                if (w[0] == "sensor")
                    Sensors[int.Parse(w[1]) - 1] = byte.Parse(w[2], NumberStyles.HexNumber);
                else if (w[0] == "door")
                    doors(w[1], out index)[index] = byte.Parse(w[2], NumberStyles.HexNumber);
                else if (w[0] == "card")
                    _log.Add(string.Format(CultureInfo.InvariantCulture, "L1:{0:00000} {1:HH:mm:ss dd/MM/yyyy}  {2}  CARD CODE[{3}]CONTROLLER {4} ENTERED->{5}{{{6}}}",
                        _log.Count + 1, DateTime.Now, w.Length > 4 ? "USER ID:" + w[4].PadLeft(5, '0') : "UNKN0WN USER",
                        w[2].PadRight(16, 'F'), w[1], w[3] == "granted" ? "ACCESS GRANTED" : "ACCESS DENIED",
                        w[3] == "granted" ? "OK" : "NO RIGHTS"));
            }
        }

        /// <summary>Answers datagrams on the client until it is closed.</summary>
        public void Serve(UdpClient udp)
        {
            try
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    var answer = Answer(Encoding.ASCII.GetString(udp.Receive(ref from)));
                    if (answer != null)
                    {
                        var bytes = Encoding.ASCII.GetBytes(answer);
                        udp.Send(bytes, bytes.Length, from);
                    }
                }
            }
            catch (ObjectDisposedException) { }
            catch (SocketException) { }
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var panel = new Panel(args.Length > 1 ? args[1].Split(',') : new string[0]);
            var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(args[0])));
            new Thread(() => panel.Serve(udp)) { IsBackground = true }.Start();
            Console.WriteLine("ELREDEX panel stand-in on 127.0.0.1:" + args[0]);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("input: " + line);
                panel.Operate(line.Trim());
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
