// Stands in for VertX.DLL, the native library through which part 047 (Lorroto) reaches its
// access controllers (V1000 with V100/V200/V300 boards, V2000, E400): only the members the part
// calls, under the name it calls them (class Lorroto.VertXDLL). The controllers live here in
// memory: boards, input bits, outputs, board EEPROM, local A/D limits, debounces and relay
// timers, the files written to them (SendData) and the card database.
// Like the DLL, Initialization(port) listens on 127.0.0.1:port; there a line-based console
// plays the controllers on the LAN (each line gets "ok ..." or "error ..." back):
//   controller MAC TYPE [ADDR:BOARD ...]   a controller says "here I am" (TYPE V1000|V2000|E400, BOARD V100|V200|V300)
//   connect MAC | disconnect MAC          it connects to / leaves the DLL
//   input MAC TARGET B0 B1 B2 B3 B4 B5     its input status bytes (hex) of a board (TARGET 32 = the V1000 itself)
//   event TYPE CODE MAC FIELD...           an event message (fields 8 on), raised through the event callback
//   alarm TYPE CODE MAC FIELD...           the same through the alarm callback
//   show MAC                               cards, files, outputs and commands kept for the controller
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lorroto
{
    public class VertXDLL
    {
        public delegate void AlarmCallback(StringBuilder arr);
        public delegate void ConnectedControllerCallback(StringBuilder arr);
        public delegate void DisconnectedControllerCallback(StringBuilder arr);
        public delegate void EventCallback(StringBuilder arr);
        public delegate void HereIAmCallback(StringBuilder arr);

        /// <summary>The DLL's code for a controller that is not connected.</summary>
        public const int CONTROLLER_NOT_CONNECTED = -10003;

        public class Controller
        {
            public string Mac, Type;
            public bool Connected;
            public readonly SortedDictionary<int, string> Boards = new SortedDictionary<int, string>();
            public readonly Dictionary<int, byte[]> Inputs = new Dictionary<int, byte[]>();
            public readonly Dictionary<int, SortedDictionary<int, int>> Outputs = new Dictionary<int, SortedDictionary<int, int>>();
            public readonly Dictionary<string, byte> Memory = new Dictionary<string, byte>();
            public readonly Dictionary<int, string[]> A2DLimits = new Dictionary<int, string[]>();
            public readonly Dictionary<int, int> Debounces = new Dictionary<int, int>();
            public readonly Dictionary<int, int> RelayTimers = new Dictionary<int, int>();
            public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
            public readonly SortedDictionary<string, string> Cards = new SortedDictionary<string, string>();
            public readonly List<string> Commands = new List<string>();
            public string Time = string.Empty;
        }

        public static readonly ConcurrentDictionary<string, Controller> Controllers = new ConcurrentDictionary<string, Controller>();
        public static Action<string> Log = Console.WriteLine;

        static ConnectedControllerCallback _connected;
        static DisconnectedControllerCallback _disconnected;
        static HereIAmCallback _hereIAm;
        static EventCallback _event;
        static AlarmCallback _alarm;
        static string _valid = string.Empty;
        static TcpListener _listener;
        static int _msgId;
        static readonly Queue<Tuple<int, string>> _responses = new Queue<Tuple<int, string>>();

        static Controller find(string mac)
        {
            mac = (mac ?? string.Empty).Trim();
            return mac.Length == 0 ? null : Controllers.Values.FirstOrDefault(c => c.Mac.EndsWith(mac, StringComparison.OrdinalIgnoreCase));
        }

        static Controller connected(string mac)
        {
            var c = find(mac);
            return c != null && c.Connected ? c : null;
        }

        static string shortMac(string mac) => mac.Length == 17 ? mac.Substring(9) : mac;

        static void fill(StringBuilder sb, string text)
        {
            sb.Clear();
            sb.Append(text);
        }

        #region set-up and callbacks

        public static int Initialization(int port, int hWnd, int hInst)
        {
            if (_listener != null)
                return 0;
            try
            {
                _listener = new TcpListener(IPAddress.Loopback, port);
                _listener.Start();
            }
            catch (SocketException e)
            {
                Log("VertX: cannot listen on " + port + ": " + e.Message);
                _listener = null;
                return -10061;
            }
            new Thread(accept) { IsBackground = true }.Start();
            Log("VertX: listening on 127.0.0.1:" + port);
            return 0;
        }

        public static int SetValidControllers(string arr) { _valid = arr; return 0; }
        public static int SetConnectedControllersCallback(ConnectedControllerCallback f) { _connected = f; return 0; }
        public static int SetDisconnectedControllersCallback(DisconnectedControllerCallback f) { _disconnected = f; return 0; }
        public static int SetHereIAmCallback(HereIAmCallback f) { _hereIAm = f; return 0; }
        public static int SetEventCallback(EventCallback f) { _event = f; return 0; }
        public static int SetAlarmCallback(AlarmCallback f) { _alarm = f; return 0; }

        #endregion

        #region controller calls

        public static int ControllerInfo(string macAddr, StringBuilder info, int infoSize)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            fill(info, string.Format("{0};{1};127.0.0.1;{2}", c.Mac, c.Type, Convert.ToInt32(c.Mac.Replace(":", "").Substring(6), 16)));
            return 0;
        }

        public static int DiscoverInterfaces2(string macAddr, StringBuilder interfaces, int interfacesSize)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            fill(interfaces, string.Concat(c.Boards.Select(b => string.Format("{0} 1 {0} {1}:", b.Key, b.Value))));
            return 0;
        }

        public static int CmdOutputFunction3(string macAddr, int target, int functionCode, int state)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c)
            {
                if (!c.Outputs.ContainsKey(target)) c.Outputs[target] = new SortedDictionary<int, int>();
                c.Outputs[target][functionCode] = state;
                c.Commands.Add(string.Format("output {0} {1} {2}", target, functionCode, state));
            }
            Log(string.Format("VertX: {0} output target {1} function {2} state {3}", c.Mac, target, functionCode, state));
            return 0;
        }

        public static int RspGetInputStatus2(int ident, string macAddr, int target)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            byte[] bytes;
            lock (c) bytes = c.Inputs.TryGetValue(target, out bytes) ? bytes : new byte[6];
            respond(ident, string.Format("{0};{1};{2};0;{3};", ident, c.Mac, target, string.Join(" ", bytes.Select(b => b.ToString("X2")))));
            return 0;
        }

        public static int RspGetSavedOutputs(int ident, string macAddr, int interfaceNumber)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            string outputs;
            lock (c) outputs = c.Outputs.TryGetValue(interfaceNumber, out var o) ? string.Concat(o.Select(p => p.Key + "," + p.Value + ";")) : string.Empty;
            respond(ident, string.Format("{0};{1};{2};{3}", ident, c.Mac, interfaceNumber, outputs));
            return 0;
        }

        static void respond(int ident, string text)
        {
            lock (_responses) _responses.Enqueue(Tuple.Create(ident, text));
        }

        public static int GetNumberResponse(ref int numberResponse)
        {
            lock (_responses) numberResponse = _responses.Count;
            return 0;
        }

        public static int GetNextResponse(ref int ident, byte[] arr, int arrSize)
        {
            Tuple<int, string> r;
            lock (_responses)
            {
                if (_responses.Count == 0) return -10001;
                r = _responses.Dequeue();
            }
            ident = r.Item1;
            Array.Clear(arr, 0, Math.Min(arr.Length, arrSize));
            var bytes = Encoding.ASCII.GetBytes(r.Item2);
            Array.Copy(bytes, arr, Math.Min(bytes.Length, Math.Min(arr.Length, arrSize)));
            return 0;
        }

        public static int ReadInterfaceMemory(string macAddr, int interfaceNumber, int memoryType, string address, int bytes, StringBuilder memoryData, int memoryDataSize)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            int start = Convert.ToInt32(address, 16);
            var sb = new StringBuilder();
            lock (c)
                for (int i = 0; i < bytes; i++)
                    sb.Append((c.Memory.TryGetValue(interfaceNumber + ":" + (start + i), out var b) ? b : (byte)0).ToString("X2"));
            fill(memoryData, sb.ToString());
            return 0;
        }

        public static int WriteEEPROM(string macAddr, int interfaceNumber, string address, int bytes, string memoryData, bool bIsLastWrite)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            if (memoryData == null || memoryData.Length != bytes * 2) return -10010;
            int start = Convert.ToInt32(address, 16);
            lock (c)
            {
                for (int i = 0; i < bytes; i++)
                    c.Memory[interfaceNumber + ":" + (start + i)] = Convert.ToByte(memoryData.Substring(i * 2, 2), 16);
                c.Commands.Add(string.Format("eeprom {0} {1} {2}", interfaceNumber, address, memoryData));
            }
            return 0;
        }

        public static int GetLocalA2DLimits(string macAddr, int a2dNumber, StringBuilder upperHighLimit, int s1, StringBuilder lowerHighLimit, int s2,
            StringBuilder upperLowLimit, int s3, StringBuilder lowerLowLimit, int s4)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            string[] l;
            lock (c) l = c.A2DLimits.TryGetValue(a2dNumber, out l) ? l : new[] { "00", "00", "00", "00" };
            fill(upperHighLimit, l[0]); fill(lowerHighLimit, l[1]); fill(upperLowLimit, l[2]); fill(lowerLowLimit, l[3]);
            return 0;
        }

        public static int SetLocalA2DLimits(string macAddr, int a2dNumber, string upperHighLimit, string lowerHighLimit, string upperLowLimit, string lowerLowLimit)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c) c.A2DLimits[a2dNumber] = new[] { upperHighLimit, lowerHighLimit, upperLowLimit, lowerLowLimit };
            return 0;
        }

        public static int GetLocalDebounce(string macAddr, int a2dNumber, ref int iterations)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c) iterations = c.Debounces.TryGetValue(a2dNumber, out var d) ? d : 0;
            return 0;
        }

        public static int SetLocalDebounce(string macAddr, int a2dNumber, int iterations)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c) c.Debounces[a2dNumber] = iterations;
            return 0;
        }

        public static int GetLocalRelayTimer(string macAddr, int relay, ref int timerDuration)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c) timerDuration = c.RelayTimers.TryGetValue(relay, out var t) ? t : 0;
            return 0;
        }

        public static int SetLocalRelayTimer(string macAddr, int relay, int timerDuration)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c) c.RelayTimers[relay] = timerDuration;
            return 0;
        }

        public static int SendData(string macAddr, string controllerPathFile, string fileData, int fileDataSize, int endOfData)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c) c.Files[controllerPathFile] = fileData ?? string.Empty;
            Log(string.Format("VertX: {0} file {1}: {2} line(s)", c.Mac, controllerPathFile, string.IsNullOrEmpty(fileData) ? 0 : fileData.Split('\n').Count(l => l.Trim().Length > 0)));
            return 0;
        }

        /// <summary>Takes the IdentDB file sent before as the card database ("n"/"o" lines, unique id after the card/PIN).</summary>
        public static int ExecuteDBChangeover(string macAddr, int numberCardHolders)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c)
            {
                c.Cards.Clear();
                string ident;
                if (c.Files.TryGetValue("/mnt/flash/TaskConfig/IdentDB", out ident))
                    foreach (var line in ident.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
                    {
                        var f = line.Split(' ');
                        string uid = f[0] == "n" && f.Length > 4 ? f[4] : f[0] == "o" && f.Length > 2 ? f[2] : null;
                        if (uid != null) c.Cards[uid] = line;
                    }
            }
            Log(string.Format("VertX: {0} card database: {1} card holder(s)", c.Mac, c.Cards.Count));
            return 0;
        }

        public static int AddModCardRecord2(string macAddr, int cardSetID, int noFormat, string cardNumber, string pin, int accessType, uint uniqueID,
            int accessGroup1, int accessGroup2, int accessGroup3, int accessGroup4, int accessGroup5, int accessGroup6, int accessGroup7, int accessGroup8,
            int extendedAccess, int passbackExempt, int pinCmds, string startDate, string startTime, string EndDate, string EndTime, uint escortID,
            int inElevGroup, int outElevGroup, int pinExempt)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            string line = string.Join(" ", accessType == 3 ? "o" : "n", cardSetID, cardNumber, pin, uniqueID,
                string.Join(" ", new[] { accessGroup1, accessGroup2, accessGroup3, accessGroup4, accessGroup5, accessGroup6, accessGroup7, accessGroup8 }),
                passbackExempt, extendedAccess, pinCmds, escortID, startDate, startTime, EndDate, EndTime, inElevGroup, outElevGroup, pinExempt);
            lock (c) c.Cards[uniqueID.ToString()] = line;
            Log(string.Format("VertX: {0} card {1} set: {2}", c.Mac, uniqueID, line));
            return 0;
        }

        public static int DeleteCardRecord(string macAddr, int cardSetID, int noFormat, string cardNumber, string pin)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c)
            {
                var key = c.Cards.FirstOrDefault(p => p.Value.Split(' ').Skip(2).First() == cardNumber).Key;
                if (key == null) return -10014;
                c.Cards.Remove(key);
                Log(string.Format("VertX: {0} card {1} deleted", c.Mac, key));
            }
            return 0;
        }

        public static int SetTimeDate(string macAddr, string systemDate, string systemTime)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c) c.Time = systemDate + " " + systemTime;
            Log(string.Format("VertX: {0} time set to {1}", c.Mac, c.Time));
            return 0;
        }

        public static int ResetThread(string macAddr) => command(macAddr, "reset thread");
        public static int RestartTask(string macAddr, int task) => command(macAddr, "restart task " + task);
        public static int UploadCurrentMsgs(string macAddr) => command(macAddr, "upload current messages");

        static int command(string macAddr, string what)
        {
            var c = connected(macAddr);
            if (c == null) return CONTROLLER_NOT_CONNECTED;
            lock (c) c.Commands.Add(what);
            Log(string.Format("VertX: {0} {1}", c.Mac, what));
            return 0;
        }

        #endregion

        #region the LAN side: console lines

        static void accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch { return; }
                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }

        static void serve(TcpClient client)
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
            using (var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\n" })
            {
                string line;
                try
                {
                    while ((line = reader.ReadLine()) != null)
                        if (line.Trim().Length > 0)
                            writer.WriteLine(Execute(line.Trim()));
                }
                catch (IOException) { }
            }
        }

        /// <summary>Runs one console line (see the top of this file) and gives its answer.</summary>
        public static string Execute(string line)
        {
            var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (w[0])
                {
                    case "controller":
                        {
                            var c = Controllers.GetOrAdd(w[1].ToUpperInvariant(), m => new Controller { Mac = m });
                            c.Type = w[2];
                            foreach (var b in w.Skip(3).Select(p => p.Split(':')))
                                c.Boards[int.Parse(b[0])] = b[1];
                            _hereIAm?.Invoke(new StringBuilder(c.Mac + " " + c.Type));
                            return "ok here I am " + c.Mac;
                        }
                    case "connect":
                    case "disconnect":
                        {
                            var c = find(w[1]);
                            if (c == null) return "error unknown controller " + w[1];
                            c.Connected = w[0] == "connect";
                            if (c.Connected) _connected?.Invoke(new StringBuilder(shortMac(c.Mac)));
                            else _disconnected?.Invoke(new StringBuilder(shortMac(c.Mac)));
                            return "ok " + w[0] + "ed " + c.Mac;
                        }
                    case "input":
                        {
                            var c = find(w[1]);
                            if (c == null) return "error unknown controller " + w[1];
                            lock (c) c.Inputs[int.Parse(w[2])] = w.Skip(3).Take(6).Select(b => Convert.ToByte(b, 16)).ToArray();
                            return "ok inputs " + c.Mac + " " + w[2];
                        }
                    case "event":
                    case "alarm":
                        {
                            var c = find(w[3]);
                            if (c == null) return "error unknown controller " + w[3];
                            string text = string.Join(";", new[] { (++_msgId).ToString(), w[1], "0", "0", w[2], "1", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"), c.Mac }.Concat(w.Skip(4)));
                            if (w[0] == "event") _event?.Invoke(new StringBuilder(text));
                            else _alarm?.Invoke(new StringBuilder(text));
                            return "ok " + w[0] + " " + text;
                        }
                    case "show":
                        {
                            var c = find(w[1]);
                            if (c == null) return "error unknown controller " + w[1];
                            lock (c)
                                return "ok " + string.Join(" | ", new[] { "cards: " + string.Join(", ", c.Cards.Keys) }
                                    .Concat(c.Files.Select(f => "file " + f.Key + ": " + f.Value.Replace("\n", " / ")))
                                    .Concat(c.Commands.Select(x => "command " + x)));
                        }
                    default:
                        return "error unknown command " + w[0];
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                return "error " + e.Message;
            }
        }

        #endregion
    }
}
