// Stands in for the device classes of the terminal maker's SDK (AbstractDevice, DeviceManager,
// DeviceFactory, DeviceInfo): each call is one text line to the terminal over TCP, answered by one
// line ("OK ..." or "ERR code"); the terminals themselves are stubs/TorlaRelDevice. Search asks
// over UDP on the search port (setting TORLAREL_SEARCH_PORT, default 6007) of this machine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TorlaRel.DeviceSDK;

namespace TorlaRel
{
    public struct DeviceDescriptor { public DSDKTypes type; public uint serial; public string addr; public ushort port; }

    public class DeviceInfo { public DeviceDescriptor Device; }

    public class DeviceManager : IDisposable
    {
        uint _next;
        public IntPtr HLib { get; private set; } = new IntPtr(1);

        public static int SearchPort
        {
            get { int p; return int.TryParse(Environment.GetEnvironmentVariable("TORLAREL_SEARCH_PORT"), out p) ? p : 6007; }
        }

        /// <summary>Asks every terminal on the search port; each answers "type serial addr port".</summary>
        public bool Search(ref List<DeviceInfo> found)
        {
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var ask = Encoding.ASCII.GetBytes("SEARCH");
                udp.Send(ask, ask.Length, new IPEndPoint(IPAddress.Loopback, SearchPort));
                var until = DateTime.Now.AddSeconds(1.5);
                while (DateTime.Now < until)
                {
                    udp.Client.ReceiveTimeout = Math.Max(1, (int)(until - DateTime.Now).TotalMilliseconds);
                    try
                    {
                        IPEndPoint from = null;
                        var f = Encoding.ASCII.GetString(udp.Receive(ref from)).Split(' ');
                        found.Add(new DeviceInfo { Device = new DeviceDescriptor { type = (DSDKTypes)uint.Parse(f[0]), serial = uint.Parse(f[1]), addr = f[2], port = ushort.Parse(f[3]) } });
                    }
                    catch (SocketException) { break; }
                }
            }
            return true;
        }

        public uint AddDevice(DSDKTypes type, uint reserved = 0) { return ++_next; }

        public void Dispose() { }
    }

    public static class DeviceFactory
    {
        public static AbstractDevice CreateDevice(DSDKTypes type, IntPtr hlib, uint deviceId)
        {
            return new AbstractDevice(type, null);
        }
    }

    public class AbstractDevice : IDisposable
    {
        readonly AbstractDevice _parent;
        TcpClient _tcp;
        StreamReader _reader;
        StreamWriter _writer;

        internal AbstractDevice(DSDKTypes type, AbstractDevice parent)
        {
            Type = type;
            _parent = parent;
            Children = new List<AbstractDevice>();
        }

        public DSDKTypes Type { get; private set; }
        public string Address { get; set; }
        public ushort Port { get; set; }
        public uint Serial { get; set; }
        public int LastError { get; private set; }
        public int MaxLogCount { get; set; }
        public List<AbstractDevice> Children { get; private set; }
        public bool IsChildDevice { get { return _parent != null; } }
        public bool IsConnected { get { return _parent != null ? _parent.IsConnected : _tcp != null && _tcp.Connected; } }

        static readonly Dictionary<DSDKTypes, Features[]> s_features = new Dictionary<DSDKTypes, Features[]>();
        Features[] _features = new Features[0];

        public bool HasFeature(Features feature) { return _features.Contains(feature); }

        public override string ToString() { return string.Format("{0} #{1} ({2}:{3})", Type, Serial, Address, Port); }

        /// <summary>Opens the link and asks the terminal with this serial for its type and features.</summary>
        public bool Connect(string address, ushort? port, ushort timeoutSeconds)
        {
            if (_parent != null)
                return call("OPEN") != null;
            Disconnect();
            try
            {
                var tcp = new TcpClient();
                if (!tcp.ConnectAsync(address, port ?? Port).Wait(timeoutSeconds * 1000))
                {
                    tcp.Close();
                    LastError = (int)BSSDKErrors.BS_ERR_TIMEOUT;
                    return false;
                }
                tcp.ReceiveTimeout = timeoutSeconds * 1000;
                _tcp = tcp;
                _reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
                _writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            }
            catch (Exception)
            {
                LastError = (int)BSSDKErrors.BS_ERR_CONNECT;
                Disconnect();
                return false;
            }
            return call("OPEN") != null;
        }

        /// <summary>A reader behind a terminal: asks it through the terminal's link.</summary>
        public bool Connect() { return call("OPEN") != null; }

        public void Disconnect()
        {
            if (_parent != null) return;
            if (_tcp != null) _tcp.Close();
            _tcp = null;
        }

        public void Dispose() { Disconnect(); }

        /// <summary>One request line for this device (its serial first); the answer after "OK", or null with LastError set.</summary>
        string call(string command, params object[] args)
        {
            var owner = _parent ?? this;
            lock (owner)
            {
                if (owner._tcp == null) { LastError = (int)BSSDKErrors.BS_ERR_NOT_CONNECTED; return null; }
                try
                {
                    owner._writer.WriteLine(Serial + " " + command + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
                    var answer = owner._reader.ReadLine();
                    if (answer == null) throw new IOException("closed");
                    if (answer.StartsWith("ERR"))
                    {
                        LastError = int.Parse(answer.Substring(4));
                        return null;
                    }
                    LastError = 0;
                    var result = answer.Length > 3 ? answer.Substring(3) : "";
                    if (command == "OPEN")
                    {
                        var f = result.Split(' ');
                        Type = (DSDKTypes)uint.Parse(f[0]);
                        _features = f.Length > 1 && f[1].Length > 0 ? f[1].Split(',').Select(x => (Features)Enum.Parse(typeof(Features), x)).ToArray() : new Features[0];
                    }
                    return result;
                }
                catch (Exception)
                {
                    LastError = (int)BSSDKErrors.BS_ERR_NOT_CONNECTED;
                    owner.Disconnect();
                    return null;
                }
            }
        }

        static string b64(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? "")); }
        static string b64(byte[] b) { return b == null || b.Length == 0 ? "-" : Convert.ToBase64String(b); }

        public bool GetUserCount(out uint users, out uint templates)
        {
            users = templates = 0;
            var r = call("USERCOUNT");
            if (r == null) return false;
            var f = r.Split(' ');
            users = uint.Parse(f[0]);
            templates = uint.Parse(f[1]);
            return true;
        }

        public bool GetFirmware(out string firmware) { firmware = call("FIRMWARE") ?? ""; return LastError == 0; }
        public bool GetSerial(out uint serial) { serial = Serial; return call("OPEN") != null; }
        public bool SetTime(DateTime time) { return call("SETTIME", time.ToString("yyyyMMddHHmmss")) != null; }
        public bool Init() { return call("INIT") != null; }
        public int EnrollMinTemplateQuality() { var r = call("MINQUALITY"); return r == null ? 0 : int.Parse(r); }

        public bool GetSystemParameters(ref List<DSDK_SYS_PARAMETER> parameters)
        {
            var r = call("GETPARAMS");
            if (r == null) return false;
            foreach (var p in r.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = p.Split('=');
                parameters.Add(new DSDK_SYS_PARAMETER { id = uint.Parse(kv[0]), value = uint.Parse(kv[1]) });
            }
            return true;
        }

        public bool SetSystemParameters(List<DSDK_SYS_PARAMETER> parameters)
        {
            return call("SETPARAMS", string.Join(",", parameters.Select(p => p.id + "=" + p.value))) != null;
        }

        public bool GetIOConfig(ref List<DSDK_IO_EVENT> events)
        {
            var r = call("GETIO");
            if (r == null) return false;
            foreach (var e in r.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var f = e.Split(':').Select(ushort.Parse).ToArray();
                events.Add(new DSDK_IO_EVENT { event_code = f[0], out_code = f[1], period = f[2], count = f[3], start_value = f[4] });
            }
            return true;
        }

        public bool SetIOConfig(List<DSDK_IO_EVENT> events)
        {
            return call("SETIO", string.Join(",", events.Select(e => string.Join(":", e.event_code, e.out_code, e.period, e.count, e.start_value))) + " .") != null;
        }

        public bool GetNetworkConfigFull(out string address, out ushort port, out string mask, out string gateway, out string dns)
        {
            address = mask = gateway = dns = null;
            port = 0;
            var r = call("GETNET");
            if (r == null) return false;
            var f = r.Split(' ');
            address = f[0]; port = ushort.Parse(f[1]); mask = f[2]; gateway = f[3]; dns = f.Length > 4 ? f[4] : null;
            return true;
        }

        public bool SetNetworkConfigFull(string address, ushort port, string mask, string gateway, string dns)
        {
            return call("SETNET", address, port, mask, gateway, dns ?? "-") != null;
        }

        public bool SetServerIdentificationMode(string address, ushort port) { return call("IDENTSERVER", address, port) != null; }
        public bool SetLocalIdentificationMode() { return call("IDENTLOCAL") != null; }

        public bool GetIdentificationMode(out bool serverMode, out string serverIp, out ushort serverPort)
        {
            serverMode = false; serverIp = null; serverPort = 0;
            var r = call("GETIDENT");
            if (r == null) return false;
            var f = r.Split(' ');
            serverMode = f[0] == "1"; serverIp = f[1]; serverPort = ushort.Parse(f[2]);
            return true;
        }

        public bool OpenRelay() { return call("RELAY", 1) != null; }
        public bool CloseRelay() { return call("RELAY", 0) != null; }

        public bool ScanCard(out ulong card)
        {
            card = 0;
            var r = call("SCANCARD");
            if (r == null) return false;
            card = ulong.Parse(r);
            return true;
        }

        public bool ScanBiometric(ref DSDK_SCAN_SETTINGS settings, ref List<DSDK_USER_TEMPLATE> templates)
        {
            var r = call("SCANBIO", settings.finger_id, settings.required_quality);
            if (r == null) return false;
            foreach (var t in r.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var f = t.Split(':');
                templates.Add(new DSDK_USER_TEMPLATE { finger_id = settings.finger_id, data = Convert.FromBase64String(f[0]), quality = int.Parse(f[1]) });
            }
            return true;
        }

        /// <summary>uid, cards, pin, schedule, locked, names, then each template as finger:quality:data.</summary>
        public bool AddUser(DSDK_USER_DATA user, List<DSDK_USER_TEMPLATE> templates, List<uint> readers)
        {
            var cards = user.cards == null || user.cards.Count == 0 ? "-" : string.Join(",", user.cards);
            var t = templates == null || templates.Count == 0 ? "-" : string.Join(",", templates.Select(x => x.finger_id + ":" + x.quality + ":" + b64(x.data)));
            return call("ADDUSER", user.uid, cards, user.pin, user.schedule, user.locked ? 1 : 0,
                b64(user.first_name), b64(user.second_name), b64(user.middle_name), t, b64(user.photo)) != null;
        }

        public bool RemoveUser(DSDK_USER_DATA user) { return call("REMOVEUSER", user.uid) != null; }
        public bool BlockUser(DSDK_USER_DATA user) { return call("BLOCKUSER", user.uid) != null; }

        public bool AddSchedule(DSDK_SCHEDULE_DATA schedule)
        {
            var days = (schedule.days ?? new List<DSDK_SCHEDULE_DAY>()).Select(d =>
                d.intervals == null || d.intervals.Count == 0 ? "-" : string.Join("+", d.intervals.Select(i => i.start_minute + "-" + i.end_minute)));
            return call("ADDSCHED", schedule.id, string.Join(",", days) + " .") != null;
        }

        public bool RemoveSchedule(DSDK_SCHEDULE_DATA schedule) { return call("REMOVESCHED", schedule.id) != null; }

        static List<DSDK_LOG_RECORD> parseLogs(string text)
        {
            var list = new List<DSDK_LOG_RECORD>();
            foreach (var rec in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var f = rec.Split(',');
                list.Add(new DSDK_LOG_RECORD
                {
                    serial = uint.Parse(f[0]), user = uint.Parse(f[1]), event_code = ushort.Parse(f[2], NumberStyles.HexNumber),
                    date = DateTime.ParseExact(f[3], "yyyyMMddHHmmss", CultureInfo.InvariantCulture),
                    temperature = double.Parse(f[4], CultureInfo.InvariantCulture), card = ulong.Parse(f[5])
                });
            }
            return list;
        }

        /// <summary>Takes (and removes) up to MaxLogCount records of the terminal's event log.</summary>
        public bool GetLogs(ref List<DSDK_LOG_RECORD> logs)
        {
            var r = call("LOGS", MaxLogCount);
            if (r == null) return false;
            logs.AddRange(parseLogs(r));
            return true;
        }

        /// <summary>The log records and the door, relay, input and output states ("door relays ins outs|records").</summary>
        public bool GetLogCache(ref List<DSDK_LOG_RECORD> logs, ref DSDK_RELAY_STATE state)
        {
            var r = call("LOGCACHE", MaxLogCount);
            if (r == null) return false;
            var parts = r.Split('|');
            var s = parts[0].Split(' ');
            Func<string, DSDKRelayState[]> states = x => x.Select(c => c == '1' ? DSDKRelayState.DSDK_RelayState_Opened : DSDKRelayState.DSDK_RelayState_Closed).ToArray();
            state.door = s[0] == "1" ? DSDKRelayState.DSDK_RelayState_Opened : DSDKRelayState.DSDK_RelayState_Closed;
            state.relays = states(s[1]);
            state.in_state = states(s[2]);
            state.out_state = states(s[3]);
            logs.AddRange(parseLogs(parts.Length > 1 ? parts[1] : ""));
            return true;
        }

        /// <summary>Asks for the readers behind this terminal ("serial:type,...") and keeps one child device each.</summary>
        public bool SearchNewChildren()
        {
            var r = call("CHILDREN");
            if (r == null) return false;
            foreach (var c in r.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var f = c.Split(':');
                var serial = uint.Parse(f[0]);
                if (Children.Any(x => x.Serial == serial)) continue;
                var child = new AbstractDevice((DSDKTypes)uint.Parse(f[1]), this) { Serial = serial, Address = Address, Port = Port };
                child.call("OPEN");
                Children.Add(child);
            }
            return true;
        }
    }
}
