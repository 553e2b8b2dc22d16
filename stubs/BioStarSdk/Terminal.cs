// Stand-in for the fingerprint/card access terminals that part 069 drives through the vendor SDK
// (BSSDK.cs is that SDK's stand-in): `mono BioStarTerminal.exe PORT ID:TYPE [ID:TYPE ...]` listens
// on 127.0.0.1:PORT; the first terminal is the one at that address, the others are reached through
// it (TYPE: BioEntryPlus, XPass, XStation or a number). Each terminal keeps its users, time
// schedules, access groups, doors, relays, clock and event log in memory; opening or closing a door
// logs its event. The SDK's requests are one line each, answered "<error> [fields]".
// Input lines (what happens at the terminals):
//   event [@ID] CODE [USER [SUB [READER]]]   a log record now (CODE/SUB decimal or 0xNN)
//   card [@ID] NUMBER FACILITY               a card shown to the reader (read by READCARD)
//   finger [@ID] NAME                        a finger on the sensor (the same name, the same template)
//   drop                                     closes every SDK connection
//   dump                                     prints the terminals' state
//   sleep N                                  waits N ms
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace BioStarSdk
{
    class Device
    {
        public uint Id;
        public byte Type;
        public readonly SortedDictionary<int, string> Schedules = new SortedDictionary<int, string>();
        public readonly SortedDictionary<int, string> Groups = new SortedDictionary<int, string>();
        public readonly SortedDictionary<uint, string> Users = new SortedDictionary<uint, string>();
        public readonly List<int[]> Log = new List<int[]>();        // time, event, sub event, user, reader
        public int CacheFrom;
        public int ClockOffset;
        public bool Enabled = true;
        public readonly bool[] Doors = new bool[2];
        public readonly Dictionary<string, bool> Relays = new Dictionary<string, bool>();
        public readonly Queue<uint[]> Cards = new Queue<uint[]>();
        public readonly Queue<byte[]> Fingers = new Queue<byte[]>();
    }

    static class Terminal
    {
        const int Success = 0, NotFound = -306, TryAgain = -315, InvalidParam = -307, TerminalNotFound = -401, Unsupported = -303;
        static readonly DateTime Zero = new DateTime(1970, 1, 1);
        static readonly List<Device> Devices = new List<Device>();
        static readonly List<TcpClient> Clients = new List<TcpClient>();
        static readonly object Lock = new object();

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: BioStarTerminal PORT ID:TYPE [ID:TYPE ...]");
                return 1;
            }
            foreach (var arg in args.Skip(1))
            {
                var p = arg.Split(':');
                byte type;
                if (!byte.TryParse(p[1], out type))
                    type = (byte)(p[1] == "XPass" ? 3 : p[1] == "XStation" ? 5 : 1);
                Devices.Add(new Device { Id = uint.Parse(p[0]), Type = type });
            }
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    lock (Lock) Clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            Say("terminals listening on 127.0.0.1:{0}: {1}", args[0], string.Join(", ", Devices.Select(d => d.Id + " (type " + d.Type + ")")));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try { Input(line.Trim()); }
                catch (Exception ex) { Say("bad input '{0}': {1}", line, ex.Message); }
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static void Say(string format, params object[] args)
        {
            lock (Console.Out)
            {
                Console.WriteLine(format, args);
                Console.Out.Flush();
            }
        }

        static int Now(Device d)
        {
            return (int)(DateTime.Now - Zero).TotalSeconds + d.ClockOffset;
        }

        static int Number(string s)
        {
            return s.StartsWith("0x") ? Convert.ToInt32(s.Substring(2), 16) : int.Parse(s);
        }

        static string Text(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        static void Log(Device d, int code, int sub, int user, int reader)
        {
            lock (Lock) d.Log.Add(new[] { Now(d), code, sub, user, reader });
            Say("terminal {0}: event 0x{1:X2} sub 0x{2:X2} user {3} reader {4}", d.Id, code, sub, user, reader);
        }

        static void Input(string line)
        {
            if (line.Length == 0 || line.StartsWith("#"))
                return;
            var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var d = Devices[0];
            if (w.Count > 1 && w[1].StartsWith("@"))
            {
                d = Devices.First(x => x.Id == uint.Parse(w[1].Substring(1)));
                w.RemoveAt(1);
            }
            switch (w[0])
            {
                case "event":
                    Log(d, Number(w[1]), w.Count > 3 ? Number(w[3]) : 0, w.Count > 2 ? int.Parse(w[2]) : 0, w.Count > 4 ? int.Parse(w[4]) : 0);
                    break;
                case "card":
                    lock (Lock) d.Cards.Enqueue(new[] { uint.Parse(w[1]), uint.Parse(w[2]) });
                    Say("terminal {0}: card {1} facility {2} shown", d.Id, w[1], w[2]);
                    break;
                case "finger":
                    var template = new byte[384];
                    var hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(w[1]));
                    for (int i = 0; i < template.Length; i++)
                        template[i] = (byte)(hash[i % hash.Length] ^ i);
                    lock (Lock) d.Fingers.Enqueue(template);
                    Say("terminal {0}: finger {1} on the sensor", d.Id, w[1]);
                    break;
                case "drop":
                    lock (Lock)
                    {
                        foreach (var c in Clients) c.Close();
                        Clients.Clear();
                    }
                    Say("connections dropped");
                    break;
                case "dump":
                    lock (Lock)
                        foreach (var x in Devices)
                        {
                            Say("terminal {0} type {1} {2} clock {3:s} doors {4} relays {5}", x.Id, x.Type, x.Enabled ? "enabled" : "disabled",
                                Zero.AddSeconds(Now(x)), string.Join(",", x.Doors.Select(o => o ? "open" : "closed")),
                                string.Join(",", x.Relays.Select(r => r.Key + "=" + (r.Value ? "on" : "off"))));
                            foreach (var s in x.Schedules) Say("  schedule {0}: {1}", s.Key, s.Value);
                            foreach (var g in x.Groups) Say("  group {0}: {1}", g.Key, g.Value);
                            foreach (var u in x.Users) Say("  user {0}: {1}", u.Key, u.Value);
                            Say("  log: {0} records, {1} not read from the cache", x.Log.Count, x.Log.Count - x.CacheFrom);
                        }
                    break;
                case "sleep":
                    Thread.Sleep(int.Parse(w[1]));
                    break;
                default:
                    Say("unknown input '{0}'", line);
                    break;
            }
        }

        static void Serve(TcpClient client)
        {
            var device = Devices[0];
            var pending = new List<int[]>();
            try
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\n" };
                string line;
                while ((line = reader.ReadLine()) != null)
                    writer.WriteLine(Answer(ref device, pending, line.Split(' ')));
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                client.Close();
                lock (Lock) Clients.Remove(client);
            }
        }

        static string Page(List<int[]> pending, int size)
        {
            var page = pending.Take(size).ToList();
            pending.RemoveRange(0, page.Count);
            return string.Join(" ", new[] { Success.ToString() }.Concat(page.Select(r => string.Join(",", r))));
        }

        static T Wait<T>(Queue<T> queue, int ms) where T : class
        {
            var until = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < until)
            {
                lock (Lock)
                    if (queue.Count > 0)
                        return queue.Dequeue();
                Thread.Sleep(50);
            }
            return null;
        }

        static string Answer(ref Device d, List<int[]> pending, string[] a)
        {
            var dev = d;
            switch (a[0])
            {
                case "GETID":
                    return Success + " " + Devices[0].Id + " " + Devices[0].Type;
                case "SETID":
                    var found = Devices.FirstOrDefault(x => x.Id == uint.Parse(a[1]) && x.Type == byte.Parse(a[2]));
                    if (found == null)
                        return TerminalNotFound.ToString();
                    d = found;
                    return Success.ToString();
                case "GETTIME":
                    return Success + " " + Now(dev);
                case "SETTIME":
                    dev.ClockOffset = int.Parse(a[1]) - (int)(DateTime.Now - Zero).TotalSeconds;
                    Say("terminal {0}: clock set to {1:s}", dev.Id, Zero.AddSeconds(int.Parse(a[1])));
                    return Success.ToString();
                case "DISABLE":
                    dev.Enabled = false;
                    Say("terminal {0}: disabled for {1} s", dev.Id, a[1]);
                    return Success.ToString();
                case "ENABLE":
                    dev.Enabled = true;
                    Say("terminal {0}: enabled", dev.Id);
                    return Success.ToString();
                case "ENROLL":
                    {
                        var f = a[1].Split(',');
                        var id = uint.Parse(f[0]);
                        var name = Text(f[1]);
                        var fingers = f[15] == "-" ? 0 : Convert.FromBase64String(f[15]).Length;
                        var text = string.Format("name={0} pin={1} card={2}/{3} bypass={4} groups=0x{5:X8} admin={6} security={7} auth={8} disabled={9} fingers={10} template-bytes={11} from={12:s} to={13:s}",
                            name, Text(f[4]), f[6], f[5], f[7], uint.Parse(f[8]), f[9], f[10], f[11], f[12], f[13], fingers,
                            Zero.AddSeconds(int.Parse(f[2])), Zero.AddSeconds(int.Parse(f[3])));
                        lock (Lock) dev.Users[id] = text;
                        Say("terminal {0}: user {1} enrolled: {2}", dev.Id, id, text);
                        return Success.ToString();
                    }
                case "DELUSER":
                    lock (Lock)
                        if (!dev.Users.Remove(uint.Parse(a[1])))
                            return NotFound.ToString();
                    Say("terminal {0}: user {1} deleted", dev.Id, a[1]);
                    return Success.ToString();
                case "DELALLUSERS":
                    lock (Lock) dev.Users.Clear();
                    Say("terminal {0}: all users deleted", dev.Id);
                    return Success.ToString();
                case "ADDSCHEDULE":
                case "ADDGROUP":
                    {
                        var f = a[1].Split(',');
                        var text = Text(f[1]) + ": " + f[2];
                        var table = a[0] == "ADDSCHEDULE" ? dev.Schedules : dev.Groups;
                        lock (Lock) table[int.Parse(f[0])] = text;
                        Say("terminal {0}: {1} {2} written: {3}", dev.Id, a[0] == "ADDSCHEDULE" ? "schedule" : "access group", f[0], text);
                        return Success.ToString();
                    }
                case "DELSCHEDULE":
                case "DELGROUP":
                    {
                        var table = a[0] == "DELSCHEDULE" ? dev.Schedules : dev.Groups;
                        lock (Lock)
                            if (!table.Remove(int.Parse(a[1])))
                                return NotFound.ToString();
                        Say("terminal {0}: {1} {2} deleted", dev.Id, a[0] == "DELSCHEDULE" ? "schedule" : "access group", a[1]);
                        return Success.ToString();
                    }
                case "DELALLSCHEDULES":
                case "DELALLGROUPS":
                    lock (Lock) (a[0] == "DELALLSCHEDULES" ? dev.Schedules : dev.Groups).Clear();
                    Say("terminal {0}: all {1} deleted", dev.Id, a[0] == "DELALLSCHEDULES" ? "schedules" : "access groups");
                    return Success.ToString();
                case "SCANTEMPLATE":
                    {
                        var template = Wait(dev.Fingers, 5000);
                        return template == null ? TryAgain.ToString() : Success + " " + Convert.ToBase64String(template);
                    }
                case "READCARD":
                    {
                        var card = Wait(dev.Cards, 3000);
                        return card == null ? TryAgain.ToString() : Success + " " + card[0] + " " + card[1];
                    }
                case "READLOG":
                    {
                        int start = int.Parse(a[1]), end = int.Parse(a[2]);
                        pending.Clear();
                        lock (Lock) pending.AddRange(dev.Log.Where(r => r[0] >= start && r[0] <= end));
                        return Page(pending, int.Parse(a[3]));
                    }
                case "READLOGNEXT":
                    return Page(pending, int.Parse(a[3]));
                case "READCACHE":
                    lock (Lock)
                    {
                        pending.Clear();
                        pending.AddRange(dev.Log.Skip(dev.CacheFrom));
                        dev.CacheFrom = dev.Log.Count;
                    }
                    return Page(pending, pending.Count);
                case "CLEARCACHE":
                    lock (Lock) dev.CacheFrom = dev.Log.Count;
                    return Success.ToString();
                case "DOOR":
                    {
                        var door = int.Parse(a[1]);
                        var open = a[2] == "1";
                        foreach (var n in door == 2 ? new[] { 0, 1 } : new[] { door })
                        {
                            if (n > 1) return InvalidParam.ToString();
                            dev.Doors[n] = open;
                            Say("terminal {0}: door {1} {2}", dev.Id, n, open ? "opened" : "closed");
                            Log(dev, open ? 0x82 + n : 0x84 + n, 0, 0, 0);
                        }
                        return Success.ToString();
                    }
                case "READERDOOR":
                    Say("terminal {0}: reader {1} door {2}", dev.Id, a[1], a[2] == "1" ? "opened" : "closed");
                    return Success.ToString();
                case "RELAY":
                    {
                        var key = "device" + a[1] + "/relay" + a[2];
                        dev.Relays[key] = a[3] == "1";
                        Say("terminal {0}: {1} {2}", dev.Id, key, a[3] == "1" ? "on" : "off");
                        return Success.ToString();
                    }
                default:
                    return Unsupported.ToString();
            }
        }
    }
}
