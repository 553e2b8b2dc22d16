// Stands in for the access controllers' managed network SDK (NetSDKCS.NETClient / OriginalSDK) that part 010
// calls, compiled into the part. The controller itself is kept here in memory, one per ip:port: users, cards,
// fingerprints, faces, card records (first generation), time schedules, door configs and states, clock, NTP
// setting, the access and alarm logs. Its link is a TCP connection to ip:port, where MelnonexDevice.exe
// (Device.cs) checks the login and passes its input lines on as the controller's events ("card", "door",
// "alarm", "finger", "drop"; lines typed while no driver is linked come as "log ..." at the next login and only
// go into the logs). Each change the driver makes is reported back on that link as a "< ..." line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace NetSDKCS
{
    public static class OriginalSDK
    {
        public static EM_ErrorCode CLIENT_GetLastError() { return NETClient.LastCode; }
    }

    public static class NETClient
    {
        sealed class Device
        {
            public string Serial; public int Doors; public int Gen;
            public readonly Dictionary<string, NET_ACCESS_USER_INFO> Users = new Dictionary<string, NET_ACCESS_USER_INFO>();
            public readonly Dictionary<string, NET_ACCESS_CARD_INFO> Cards = new Dictionary<string, NET_ACCESS_CARD_INFO>();
            public readonly Dictionary<string, List<byte[]>> Fingers = new Dictionary<string, List<byte[]>>();
            public readonly Dictionary<string, byte[]> Faces = new Dictionary<string, byte[]>();
            public readonly SortedDictionary<int, NET_RECORDSET_ACCESS_CTL_CARD> Records = new SortedDictionary<int, NET_RECORDSET_ACCESS_CTL_CARD>();
            public readonly Dictionary<int, byte[]> RecordFingers = new Dictionary<int, byte[]>();
            public readonly Dictionary<int, NET_CFG_ACCESS_TIMESCHEDULE_INFO> Schedules = new Dictionary<int, NET_CFG_ACCESS_TIMESCHEDULE_INFO>();
            public readonly Dictionary<int, NET_CFG_ACCESS_EVENT_INFO> DoorCfg = new Dictionary<int, NET_CFG_ACCESS_EVENT_INFO>();
            public readonly Dictionary<int, EM_NET_DOOR_STATUS_TYPE> DoorState = new Dictionary<int, EM_NET_DOOR_STATUS_TYPE>();
            public readonly List<NET_RECORDSET_ACCESS_CTL_CARDREC> AccessLog = new List<NET_RECORDSET_ACCESS_CTL_CARDREC>();
            public readonly List<NET_RECORD_ACCESS_ALARMRECORD_INFO> AlarmLog = new List<NET_RECORD_ACCESS_ALARMRECORD_INFO>();
            public NET_CFG_NTP_INFO Ntp = new NET_CFG_NTP_INFO { szAddress = "pool.ntp.org", nPort = 123 };
            public TimeSpan ClockShift;
            public int NextRecNo = 1;
            public DateTime Now { get { return DateTime.Now + ClockShift; } }
        }

        sealed class Session
        {
            public Device Device; public TcpClient Client; public StreamWriter Writer; public string Ip; public int Port;
            public bool Listening; public bool Capturing; public volatile bool Closed;
            public readonly Dictionary<IntPtr, Tuple<int, fAnalyzerDataCallBack, IntPtr>> Pictures = new Dictionary<IntPtr, Tuple<int, fAnalyzerDataCallBack, IntPtr>>();
        }

        static readonly Dictionary<string, Device> _devices = new Dictionary<string, Device>();
        static readonly Dictionary<IntPtr, Session> _sessions = new Dictionary<IntPtr, Session>();
        static readonly Dictionary<IntPtr, List<object>> _finds = new Dictionary<IntPtr, List<object>>();
        static readonly Dictionary<IntPtr, List<NET_ACCESS_CARD_INFO>> _cardFinds = new Dictionary<IntPtr, List<NET_ACCESS_CARD_INFO>>();
        static readonly object _lock = new object();
        static long _lastHandle;
        static bool _throw;
        static fDisConnectCallBack _disconnect;
        static fMessCallBackEx _message;
        [ThreadStatic] static string _lastError;
        internal static EM_ErrorCode LastCode { get { return _lastCode; } }
        [ThreadStatic] static EM_ErrorCode _lastCode;

        /// <summary>The device's "type" for the search: MelnonexDevice.exe answers "search" lines on a UDP port.</summary>
        public static int SearchPort = 6010;

        static IntPtr newHandle() { return new IntPtr(Interlocked.Increment(ref _lastHandle)); }

        static bool fail(EM_ErrorCode code, string text)
        {
            _lastCode = code;
            _lastError = text;
            if (_throw) throw new NETClientExcetion(code, text);
            return false;
        }

        /// <summary>Nothing found (a find past its last record, a user without fingerprints): false, but no error, so no
        /// exception in throw mode; the driver's callers take false as "none".</summary>
        static bool none(string text) { _lastCode = EM_ErrorCode.NET_NO_RECORD_FOUND; _lastError = text; return false; }

        static bool ok() { _lastCode = EM_ErrorCode.NET_NOERROR; _lastError = "OK"; return true; }

        static Session session(IntPtr lid)
        {
            lock (_lock) { Session s; return _sessions.TryGetValue(lid, out s) && !s.Closed ? s : null; }
        }

        static void report(Session s, string text)
        {
            try { lock (s) s.Writer.WriteLine("< " + text); } catch (Exception) { }
        }

        public static void SetThrowErrorMessage(bool value) { _throw = value; }
        public static bool Init(fDisConnectCallBack cb, IntPtr user) { _disconnect = cb; return ok(); }
        public static void SetDVRMessCallBack(fMessCallBackEx cb, IntPtr user) { _message = cb; }
        public static void Cleanup() { lock (_lock) foreach (var s in _sessions.Values.ToList()) s.Client.Close(); }
        public static string GetLastError() { return _lastError ?? "OK"; }

        public static IntPtr LoginWithHighLevelSecurity(string ip, ushort port, string user, string password, EM_LOGIN_SPAC_CAP_TYPE type, IntPtr reserved, ref NET_DEVICEINFO_Ex info)
        {
            var client = new TcpClient();
            try
            {
                client.Connect(ip, port);
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.UTF8);
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
                writer.WriteLine("login " + user + " " + password);
                var answer = (reader.ReadLine() ?? "error link").Split(' ');
                if (answer[0] != "ok")
                {
                    client.Close();
                    fail(answer[1] == "user" ? EM_ErrorCode.NET_LOGIN_ERROR_USER : answer[1] == "password" ? EM_ErrorCode.NET_LOGIN_ERROR_PASSWORD : EM_ErrorCode.NET_LOGIN_ERROR_CONNECT,
                        "Login refused: " + string.Join(" ", answer.Skip(1)));
                    return IntPtr.Zero;
                }
                Device device;
                lock (_lock)
                    if (!_devices.TryGetValue(ip + ":" + port, out device) || device.Serial != answer[1])
                        _devices[ip + ":" + port] = device = new Device { Serial = answer[1], Doors = int.Parse(answer[2]), Gen = int.Parse(answer[3]) };
                var lid = newHandle();
                var s = new Session { Device = device, Client = client, Writer = writer, Ip = ip, Port = port };
                lock (_lock) _sessions[lid] = s;
                info.sSerialNumber = device.Serial;
                info.nChanNum = device.Doors;
                // The records the controller logged while unlinked are in its logs before the login returns.
                string line;
                while ((line = reader.ReadLine()) != null && line != "logged")
                    onLine(lid, s, line);
                new Thread(() => readLoop(lid, s, reader)) { IsBackground = true, Name = "MelnonexSdk " + ip + ":" + port }.Start();
                ok();
                return lid;
            }
            catch (SocketException e)
            {
                client.Close();
                fail(EM_ErrorCode.NET_NETWORK_ERROR, "Network error: " + e.Message);
                return IntPtr.Zero;
            }
        }

        public static bool Logout(IntPtr lid)
        {
            Session s;
            lock (_lock) { if (!_sessions.TryGetValue(lid, out s)) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle"); _sessions.Remove(lid); }
            s.Closed = true;
            s.Client.Close();
            return ok();
        }

        public static bool StartListen(IntPtr lid) { var s = session(lid); if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle"); s.Listening = true; return ok(); }
        public static bool StopListen(IntPtr lid) { Session s; lock (_lock) _sessions.TryGetValue(lid, out s); if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle"); s.Listening = false; return ok(); }

        // ---- events from the device's link ----

        static void readLoop(IntPtr lid, Session s, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    try { onLine(lid, s, line); }
                    catch (Exception e) { report(s, "error " + e.Message); }
                }
            }
            catch (Exception) { }
            if (!s.Closed)
            {
                s.Closed = true;
                s.Client.Close();
                var ip = Marshal.StringToHGlobalAnsi(s.Ip);
                try { if (_disconnect != null) _disconnect(lid, ip, s.Port, IntPtr.Zero); } finally { Marshal.FreeHGlobal(ip); }
            }
        }

        static void raise(IntPtr lid, Session s, EM_ALARM_TYPE type, object info)
        {
            if (!s.Listening || _message == null) return;
            var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(info));
            var ip = Marshal.StringToHGlobalAnsi(s.Ip);
            try
            {
                Marshal.StructureToPtr(info, ptr, false);
                _message((int)type, lid, ptr, (uint)Marshal.SizeOf(info), ip, s.Port, false, 0, IntPtr.Zero);
            }
            finally { Marshal.FreeHGlobal(ptr); Marshal.FreeHGlobal(ip); }
        }

        static void onLine(IntPtr lid, Session s, string line)
        {
            var logOnly = line.StartsWith("log ");
            var f = (logOnly ? line.Substring(4) : line).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length == 0) return;
            var d = s.Device;
            var now = NET_TIME.FromDateTime(d.Now.ToUniversalTime());
            switch (f[0])
            {
                case "card":
                    {
                        // card DOOR CARDHEX [exit]: the device looks the card up and decides.
                        int door = int.Parse(f[1]);
                        string card = f[2].ToUpperInvariant(), userId;
                        bool granted = checkAccess(d, door, card, out userId);
                        var rec = new NET_RECORDSET_ACCESS_CTL_CARDREC
                        {
                            dwSize = (uint)Marshal.SizeOf(typeof(NET_RECORDSET_ACCESS_CTL_CARDREC)), nRecNo = d.AccessLog.Count + 1, stuTime = now, nDoor = door,
                            bStatus = granted, emDirection = f.Contains("exit") ? EM_DIRECTION_ACCESS_CTL.EXIT : EM_DIRECTION_ACCESS_CTL.ENTRY,
                            emMethod = EM_ACCESS_DOOROPEN_METHOD.CARD, szCardNo = card, szUserID = userId ?? "", nErrorCode = granted ? 0 : userId == null ? 0x10 : 0x11,
                            stuManTemperatureInfo = new NET_MAN_TEMPERATURE_INFO { emTemperatureUnit = EM_HUMAN_TEMPERATURE_UNIT.UNKNOWN }
                        };
                        lock (d) d.AccessLog.Add(rec);
                        report(s, "access door " + door + " card " + card + " user " + (userId ?? "-") + (granted ? " granted" : " refused"));
                        if (logOnly) return;
                        var picture = s.Pictures.Where(p => p.Value.Item1 == door).Select(p => p.Value).FirstOrDefault();
                        if (picture != null && s.Listening)
                        {
                            var info = new NET_DEV_EVENT_ACCESS_CTL_INFO
                            {
                                nChannelID = door, UTC = now, bStatus = granted, emEventType = f.Contains("exit") ? EM_ACCESS_CTL_EVENT_TYPE.EXIT : EM_ACCESS_CTL_EVENT_TYPE.ENTRY,
                                emOpenMethod = EM_ACCESS_DOOROPEN_METHOD.CARD, szCardNo = card, szUserID = userId ?? "", nErrorCode = rec.nErrorCode
                            };
                            var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(info));
                            try { Marshal.StructureToPtr(info, ptr, false); picture.Item2(IntPtr.Zero, (uint)EM_EVENT_IVS_TYPE.ACCESS_CTL, ptr, IntPtr.Zero, 0, picture.Item3, 0, IntPtr.Zero); }
                            finally { Marshal.FreeHGlobal(ptr); }
                        }
                        else
                        {
                            var uid = new byte[32];
                            Encoding.Default.GetBytes(userId ?? "").CopyTo(uid, 0);
                            raise(lid, s, EM_ALARM_TYPE.ALARM_ACCESS_CTL_EVENT, new NET_ALARM_ACCESS_CTL_EVENT_INFO
                            {
                                nDoor = door, stuTime = now, bStatus = granted, emOpenMethod = EM_ACCESS_DOOROPEN_METHOD.CARD, szCardNo = card, szUserID = uid, nErrorCode = rec.nErrorCode
                            });
                        }
                        return;
                    }
                case "door":
                    {
                        // door N open|close|abnormal
                        int door = int.Parse(f[1]);
                        var state = f[2] == "open" ? EM_ACCESS_CTL_STATUS_TYPE.OPEN : f[2] == "close" ? EM_ACCESS_CTL_STATUS_TYPE.CLOSE : EM_ACCESS_CTL_STATUS_TYPE.ABNORMAL;
                        lock (d) d.DoorState[door] = state == EM_ACCESS_CTL_STATUS_TYPE.OPEN ? EM_NET_DOOR_STATUS_TYPE.OPEN : state == EM_ACCESS_CTL_STATUS_TYPE.CLOSE ? EM_NET_DOOR_STATUS_TYPE.CLOSE : EM_NET_DOOR_STATUS_TYPE.BREAK;
                        if (!logOnly) raise(lid, s, EM_ALARM_TYPE.ALARM_ACCESS_CTL_STATUS, new NET_ALARM_ACCESS_CTL_STATUS_INFO { nDoor = door, stuTime = now, emStatus = state });
                        return;
                    }
                case "alarm":
                    {
                        // alarm notclose|breakin|repeat|duress|tamper|local|malicious DOOR [end] [CARDHEX]
                        int door = int.Parse(f[2]);
                        bool end = f.Contains("end");
                        string card = f.Length > 3 && f[3] != "end" ? f[3].ToUpperInvariant() : "", userId;
                        checkAccess(d, door, card, out userId);
                        var kinds = new Dictionary<string, EM_RECORD_ACCESS_ALARM_TYPE> {
                            { "notclose", EM_RECORD_ACCESS_ALARM_TYPE.DOOR_NOTCLOSE }, { "breakin", EM_RECORD_ACCESS_ALARM_TYPE.BREAK_IN },
                            { "repeat", EM_RECORD_ACCESS_ALARM_TYPE.REPEAT_ENTER }, { "duress", EM_RECORD_ACCESS_ALARM_TYPE.DURESS },
                            { "local", EM_RECORD_ACCESS_ALARM_TYPE.ALARMLOCAL }, { "tamper", EM_RECORD_ACCESS_ALARM_TYPE.CHASSIS_INTRUDED },
                            { "malicious", EM_RECORD_ACCESS_ALARM_TYPE.MALICIOUS } };
                        if (!end)
                            lock (d) d.AlarmLog.Add(new NET_RECORD_ACCESS_ALARMRECORD_INFO
                            {
                                dwSize = (uint)Marshal.SizeOf(typeof(NET_RECORD_ACCESS_ALARMRECORD_INFO)), nRecNo = d.AlarmLog.Count + 1, szUserID = userId ?? "",
                                stuTime = now, nChannel = door, emAlarmType = kinds[f[1]], emAlarmOpenMethod = EM_ACCESS_DOOROPEN_METHOD.UNKNOWN
                            });
                        if (logOnly) return;
                        switch (f[1])
                        {
                            case "notclose": raise(lid, s, EM_ALARM_TYPE.ALARM_ACCESS_CTL_NOT_CLOSE, new NET_ALARM_ACCESS_CTL_NOT_CLOSE_INFO { nDoor = door, stuTime = now, nAction = end ? 1 : 0 }); break;
                            case "breakin": raise(lid, s, EM_ALARM_TYPE.ALARM_ACCESS_CTL_BREAK_IN, new NET_ALARM_ACCESS_CTL_BREAK_IN_INFO { nDoor = door, stuTime = now }); break;
                            case "repeat": raise(lid, s, EM_ALARM_TYPE.ALARM_ACCESS_CTL_REPEAT_ENTER, new NET_ALARM_ACCESS_CTL_REPEAT_ENTER_INFO { nDoor = door, stuTime = now, szCardNo = card }); break;
                            case "duress": raise(lid, s, EM_ALARM_TYPE.ALARM_ACCESS_CTL_DURESS, new NET_ALARM_ACCESS_CTL_DURESS_INFO { nDoor = door, stuTime = now, szCardNo = card, szUserID = userId ?? "" }); break;
                            case "tamper": raise(lid, s, EM_ALARM_TYPE.ALARM_CHASSISINTRUDED, new NET_ALARM_CHASSISINTRUDED_INFO { nChannelID = door, stuTime = now, nAction = end ? 1 : 0, szReaderID = "" }); break;
                            case "local": raise(lid, s, EM_ALARM_TYPE.ALARM_ALARM_EX2, new NET_ALARM_ALARM_INFO_EX2 { nChannelID = door, stuTime = now, nAction = end ? 1 : 0, emSenseType = EM_ALARM_SENSE_METHOD.DOOR, emDefenceAreaType = EM_ALARM_DEFENCEAREA_TYPE.INSTANT }); break;
                            case "malicious": raise(lid, s, EM_ALARM_TYPE.ALARM_ACCESS_CTL_MALICIOUS, new NET_ALARM_ACCESS_CTL_MALICIOUS { nChannel = door, stuTime = now, nAction = end ? 2 : 1, emMethod = EM_ACCESS_DOOROPEN_METHOD.CARD }); break;
                        }
                        return;
                    }
                case "finger":
                    {
                        // finger CHANNEL HEXDATA|fail: the capture started by CAPTURE_FINGER_PRINT ends.
                        if (!s.Capturing) { report(s, "finger: no capture running"); return; }
                        s.Capturing = false;
                        var data = f[2] == "fail" ? new byte[0] : Enumerable.Range(0, f[2].Length / 2).Select(i => Convert.ToByte(f[2].Substring(i * 2, 2), 16)).ToArray();
                        var buf = Marshal.AllocHGlobal(Math.Max(1, data.Length));
                        try
                        {
                            Marshal.Copy(data, 0, buf, data.Length);
                            raise(lid, s, EM_ALARM_TYPE.ALARM_FINGER_PRINT, new NET_ALARM_CAPTURE_FINGER_PRINT_INFO
                            {
                                nChannelID = int.Parse(f[1]), stuTime = now, szReaderID = "", nPacketLen = data.Length, nPacketNum = 1, szFingerPrintInfo = buf,
                                bCollectResult = data.Length > 0, szCardNo = "", szUserID = ""
                            });
                        }
                        finally { Marshal.FreeHGlobal(buf); }
                        return;
                    }
                case "drop":
                    s.Client.Close();
                    return;
                default:
                    report(s, "unknown input: " + line);
                    return;
            }
        }

        /// <summary>The device's own access decision: the card's user, valid now, with the door among its doors.</summary>
        static bool checkAccess(Device d, int door, string card, out string userId)
        {
            userId = null;
            lock (d)
            {
                if (d.Gen == 1)
                {
                    var rec = d.Records.Values.Where(r => r.szCardNo == card).Select(r => (NET_RECORDSET_ACCESS_CTL_CARD?)r).FirstOrDefault();
                    if (rec == null) return false;
                    userId = rec.Value.nRecNo.ToString();
                    return rec.Value.nNewDoors.Take(rec.Value.nNewDoorNum).Contains(door);
                }
                NET_ACCESS_CARD_INFO c;
                NET_ACCESS_USER_INFO u;
                if (!d.Cards.TryGetValue(card, out c) || !d.Users.TryGetValue(c.szUserID, out u)) return false;
                userId = u.szUserID;
                return u.nDoors.Take(u.nDoorNum).Contains(door);
            }
        }

        // ---- records ----

        public static bool FindRecord(IntPtr lid, EM_NET_RECORD_TYPE type, object condition, Type conditionType, ref IntPtr findHandle, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            List<object> found;
            lock (s.Device)
                switch (type)
                {
                    case EM_NET_RECORD_TYPE.ACCESSCTLCARDREC_EX:
                        {
                            var c = (NET_FIND_RECORD_ACCESSCTLCARDREC_CONDITION_EX)condition;
                            found = s.Device.AccessLog.Where(r => !c.bTimeEnable || inRange(r.stuTime, c.stStartTime, c.stEndTime)).Cast<object>().ToList();
                            break;
                        }
                    case EM_NET_RECORD_TYPE.ACCESS_ALARMRECORD:
                        {
                            var c = (NET_FIND_NET_RECORD_ACCESS_ALARMRECORD_INFO_CONDITION)condition;
                            found = s.Device.AlarmLog.Where(r => inRange(r.stuTime, c.stStartTime, c.stEndTime)).Cast<object>().ToList();
                            break;
                        }
                    default:
                        return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Unsupported record type " + type);
                }
            findHandle = newHandle();
            lock (_lock) _finds[findHandle] = found;
            return ok();
        }

        // The log keeps the device's UTC times; the condition comes in local time.
        static bool inRange(NET_TIME t, NET_TIME begin, NET_TIME end)
        {
            var local = t.ToDateTime().ToLocalTime();
            return local >= begin.ToDateTime() && local <= end.ToDateTime();
        }

        public static bool QueryRecordCount(IntPtr findHandle, ref int count, int waitTime)
        {
            lock (_lock) { List<object> f; if (!_finds.TryGetValue(findHandle, out f)) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle"); count = f.Count; }
            return ok();
        }

        public static int FindNextRecord(IntPtr findHandle, int maxCount, ref int retCount, ref List<object> records, Type type, int waitTime)
        {
            List<object> f;
            lock (_lock) if (!_finds.TryGetValue(findHandle, out f)) { fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle"); return 0; }
            var batch = f.Take(Math.Min(maxCount, records.Count)).ToList();
            f.RemoveRange(0, batch.Count);
            for (int i = 0; i < batch.Count; i++) records[i] = batch[i];
            retCount = batch.Count;
            ok();
            return 1;
        }

        public static bool FindRecordClose(IntPtr findHandle) { lock (_lock) _finds.Remove(findHandle); return ok(); }

        // ---- pictures (real-time access events per door) ----

        public static IntPtr RealLoadPicture(IntPtr lid, int channel, uint type, bool needPicture, fAnalyzerDataCallBack cb, IntPtr user, IntPtr reserved)
        {
            var s = session(lid);
            if (s == null) { fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle"); return IntPtr.Zero; }
            var h = newHandle();
            lock (s.Pictures) s.Pictures[h] = Tuple.Create(channel, cb, user);
            ok();
            return h;
        }

        public static bool StopLoadPic(IntPtr handle)
        {
            lock (_lock) foreach (var s in _sessions.Values) lock (s.Pictures) s.Pictures.Remove(handle);
            return ok();
        }

        // ---- states, configs, caps ----

        public static bool QueryDevState(IntPtr lid, EM_DEVICE_STATE type, ref object info, Type infoType, int waitTime)
        {
            return QueryDevState(lid, (int)type, ref info, infoType, waitTime);
        }

        /// <summary>The record-set query (one first-generation card record by number) that part 010 asks for with 5490.</summary>
        const int RecordSetQuery = 5490;

        public static bool QueryDevState(IntPtr lid, int type, ref object info, Type infoType, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            var d = s.Device;
            lock (d)
                switch (type)
                {
                    case (int)EM_DEVICE_STATE.SOFTWARE:
                        info = new NET_DEV_VERSION_INFO { byDevType = (byte)EM_NET_DEVICE_TYPE.NET_ASI_SERIAL, szDevSerialNo = d.Serial, szDetailType = "ASI-" + d.Doors + "D", szSoftWareVersion = "1.000.0000000.0" };
                        return ok();
                    case (int)EM_DEVICE_STATE.DOOR_STATE:
                        {
                            var st = (NET_DOOR_STATUS_INFO)info;
                            if (st.nChannel < 0 || st.nChannel >= d.Doors) return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "No door " + st.nChannel);
                            EM_NET_DOOR_STATUS_TYPE state;
                            st.emStateType = d.DoorState.TryGetValue(st.nChannel, out state) ? state : EM_NET_DOOR_STATUS_TYPE.CLOSE;
                            info = st;
                            return ok();
                        }
                    case RecordSetQuery:
                        {
                            var p = (NET_CTRL_RECORDSET_PARAM)info;
                            var want = (NET_RECORDSET_ACCESS_CTL_CARD)Marshal.PtrToStructure(p.pBuf, typeof(NET_RECORDSET_ACCESS_CTL_CARD));
                            NET_RECORDSET_ACCESS_CTL_CARD rec;
                            if (!d.Records.TryGetValue(want.nRecNo, out rec)) return fail(EM_ErrorCode.NET_NO_RECORD_FOUND, "No record " + want.nRecNo);
                            rec.stuFingerPrintInfoEx.pPacketData = want.stuFingerPrintInfoEx.pPacketData;
                            byte[] fp;
                            rec.stuFingerPrintInfoEx.nRealPacketLen = d.RecordFingers.TryGetValue(rec.nRecNo, out fp) ? Math.Min(fp.Length, want.stuFingerPrintInfoEx.nPacketLen) : 0;
                            if (fp != null && rec.stuFingerPrintInfoEx.pPacketData != IntPtr.Zero) Marshal.Copy(fp, 0, rec.stuFingerPrintInfoEx.pPacketData, rec.stuFingerPrintInfoEx.nRealPacketLen);
                            Marshal.StructureToPtr(rec, p.pBuf, true);
                            return ok();
                        }
                    default:
                        return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Unsupported state " + type);
                }
        }

        public static bool QueryDevState(IntPtr lid, int type, ref object[] infos, Type infoType, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            if (type != (int)EM_DEVICE_STATE.NETINTERFACE) return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Unsupported state " + type);
            var mac = string.Join(":", Enumerable.Range(0, 6).Select(i => ((s.Device.Serial.GetHashCode() >> (i * 4)) & 0xff).ToString("x2")));
            infos[0] = new NET_DEV_NETINTERFACE_INFO { dwSize = Marshal.SizeOf(typeof(NET_DEV_NETINTERFACE_INFO)), szName = "eth0", szMAC = mac };
            return ok();
        }

        public static bool GetNewDevConfig(IntPtr lid, int channel, string command, ref object config, Type type, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            var d = s.Device;
            lock (d)
                switch (command)
                {
                    case "NTP": config = d.Ntp; return ok();
                    case "AccessControl":
                        {
                            if (channel < 0 || channel >= d.Doors) return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "No door " + channel);
                            NET_CFG_ACCESS_EVENT_INFO cfg;
                            if (!d.DoorCfg.TryGetValue(channel, out cfg))
                                cfg = new NET_CFG_ACCESS_EVENT_INFO { szChannelName = "Door" + (channel + 1), emDoorOpenMethod = EM_CFG_DOOR_OPEN_METHOD.CARD, nUnlockHoldInterval = 3000,
                                    nCloseTimeout = 60, nOpenAlwaysTimeIndex = 255, nCloseAlwaysTimeIndex = 255, bSensorEnable = true, stuAutoRemoteCheck = new NET_CFG_AUTO_REMOTE_CHECK_INFO { nTimeSechdule = 255 } };
                            config = cfg;
                            return ok();
                        }
                    default: return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Unsupported config " + command);
                }
        }

        public static bool SetNewDevConfig(IntPtr lid, int channel, string command, object config, Type type, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            var d = s.Device;
            lock (d)
                switch (command)
                {
                    case "NTP":
                        d.Ntp = (NET_CFG_NTP_INFO)config;
                        report(s, "ntp zone " + d.Ntp.emTimeZoneType);
                        return ok();
                    case "AccessControl":
                        {
                            if (channel < 0 || channel >= d.Doors) return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "No door " + channel);
                            var cfg = (NET_CFG_ACCESS_EVENT_INFO)config;
                            d.DoorCfg[channel] = cfg;
                            report(s, "door " + channel + " config state " + cfg.emState + " method " + (int)cfg.emDoorOpenMethod + " hold " + cfg.nUnlockHoldInterval + " timeout " + cfg.nCloseTimeout);
                            return ok();
                        }
                    case "AccessTimeSchedule":
                        {
                            if (channel < 0 || channel > 127) return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "No schedule " + channel);
                            var tz = (NET_CFG_ACCESS_TIMESCHEDULE_INFO)config;
                            d.Schedules[channel] = tz;
                            report(s, "schedule " + channel + (tz.bEnable ? " " + tz.szName : " disabled") + " " + string.Join(",", tz.stuTime.Select((t, i) => new { t, i }).Where(x => x.t.dwRecordMask != 0)
                                .Select(x => (x.i / 4) + ":" + x.t.nBeginHour.ToString("00") + x.t.nBeginMin.ToString("00") + "-" + x.t.nEndHour.ToString("00") + x.t.nEndMin.ToString("00"))));
                            return ok();
                        }
                    default: return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Unsupported config " + command);
                }
        }

        public static bool QueryNewSystemInfo(IntPtr lid, int channel, string command, ref object info, Type type, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            if (command != "accessControlManager.getCaps") return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Unsupported " + command);
            info = new CFG_CAP_ACCESSCONTROL { nAccessControlGroups = s.Device.Doors, bSupAccessControlAlarmRecord = true, emSupportFingerPrint = 2, emCustomPasswordEncryption = 1 };
            return ok();
        }

        public static bool GetDevCaps(IntPtr lid, EM_DEVCAP_TYPE type, IntPtr inBuf, IntPtr outBuf, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            // A first-generation controller knows no caps call.
            if (s.Device.Gen == 1) return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Not supported");
            if (type != EM_DEVCAP_TYPE.ACCESSCONTROL_CAPS) return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Not supported");
            var caps = (NET_OUT_AC_CAPS)Marshal.PtrToStructure(outBuf, typeof(NET_OUT_AC_CAPS));
            caps.stuACCaps = new NET_AC_CAPS { nChannels = s.Device.Doors, bSupAccessControlAlarmRecord = true, nSupportFingerPrint = 2, bHasCardAuth = true, bHasFaceAuth = true, nMaxInsertRate = 10 };
            caps.stuUserCaps = new NET_ACCESS_USER_CAPS { nMaxInsertRate = 10, nMaxUsers = 10000, nMaxFingerPrintsPerUser = 3, nMaxCardsPerUser = 5 };
            caps.stuCardCaps = new NET_ACCESS_CARD_CAPS { nMaxInsertRate = 10, nMaxCards = 10000 };
            caps.stuFingerprintCaps = new NET_ACCESS_FINGERPRINT_CAPS { nMaxInsertRate = 10, nMaxFingerprintSize = 2048, nMaxFingerprint = 3000 };
            caps.stuFaceCaps = new NET_ACCESS_FACE_CAPS { nMaxInsertRate = 10, nMaxFace = 1000, nMinPhotoSize = 1, nMaxPhotoSize = 100, bIsSupportGetPhoto = true, nMaxGetPhotoNumber = 5 };
            Marshal.StructureToPtr(caps, outBuf, true);
            return ok();
        }

        public static bool SetupDeviceTime(IntPtr lid, NET_TIME time)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            s.Device.ClockShift = time.ToDateTime() - DateTime.Now;
            report(s, "time " + time.ToDateTime().ToString("yyyy-MM-dd HH:mm:ss"));
            return ok();
        }

        // ---- control ----

        public static bool ControlDevice(IntPtr lid, EM_CtrlType type, IntPtr param, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            var d = s.Device;
            lock (d)
                switch (type)
                {
                    case EM_CtrlType.ACCESS_OPEN:
                    case EM_CtrlType.ACCESS_CLOSE:
                        {
                            var open = type == EM_CtrlType.ACCESS_OPEN ? (NET_CTRL_ACCESS_OPEN?)Marshal.PtrToStructure(param, typeof(NET_CTRL_ACCESS_OPEN)) : null;
                            int door = open.HasValue ? open.Value.nChannelID : ((NET_CTRL_ACCESS_CLOSE)Marshal.PtrToStructure(param, typeof(NET_CTRL_ACCESS_CLOSE))).nChannelID;
                            if (door < 0 || door >= d.Doors) return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "No door " + door);
                            d.DoorState[door] = open.HasValue ? EM_NET_DOOR_STATUS_TYPE.OPEN : EM_NET_DOOR_STATUS_TYPE.CLOSE;
                            // A remote check's answer (access granted on a user's behalf) names the check and the user.
                            report(s, "door " + door + (open.HasValue ? " open" : " close") + (open.HasValue && open.Value.emOpenDoorType == EM_OPEN_DOOR_TYPE.REMOTE
                                ? " remote " + open.Value.emRemoteCheckCode + " user " + open.Value.szUserID : ""));
                            return ok();
                        }
                    case EM_CtrlType.RECORDSET_CLEAR:
                        {
                            var p = (NET_CTRL_RECORDSET_PARAM)Marshal.PtrToStructure(param, typeof(NET_CTRL_RECORDSET_PARAM));
                            if (p.emType == EM_NET_RECORD_TYPE.ACCESSCTLCARD) { d.Records.Clear(); d.RecordFingers.Clear(); }
                            else if (p.emType == EM_NET_RECORD_TYPE.ACCESSCTLCARDREC_EX) d.AccessLog.Clear();
                            else if (p.emType == EM_NET_RECORD_TYPE.ACCESS_ALARMRECORD) d.AlarmLog.Clear();
                            report(s, "clear " + p.emType);
                            return ok();
                        }
                    case EM_CtrlType.RECORDSET_INSERT:
                    case EM_CtrlType.RECORDSET_INSERT_EX:
                        {
                            var p = (NET_CTRL_RECORDSET_INSERT_PARAM)Marshal.PtrToStructure(param, typeof(NET_CTRL_RECORDSET_INSERT_PARAM));
                            var rec = (NET_RECORDSET_ACCESS_CTL_CARD)Marshal.PtrToStructure(p.stuCtrlRecordSetInfo.pBuf, typeof(NET_RECORDSET_ACCESS_CTL_CARD));
                            if (d.Records.Values.Any(r => r.szCardNo == rec.szCardNo)) return fail(EM_ErrorCode.NET_ERROR, "Card " + rec.szCardNo + " already exists");
                            rec.nRecNo = d.NextRecNo++;
                            storeRecord(s, rec, type == EM_CtrlType.RECORDSET_INSERT_EX);
                            p.stuCtrlRecordSetResult.nRecNo = rec.nRecNo;
                            Marshal.StructureToPtr(p, param, true);
                            return ok();
                        }
                    case EM_CtrlType.RECORDSET_UPDATE:
                    case EM_CtrlType.RECORDSET_UPDATE_EX:
                        {
                            var p = (NET_CTRL_RECORDSET_PARAM)Marshal.PtrToStructure(param, typeof(NET_CTRL_RECORDSET_PARAM));
                            var rec = (NET_RECORDSET_ACCESS_CTL_CARD)Marshal.PtrToStructure(p.pBuf, typeof(NET_RECORDSET_ACCESS_CTL_CARD));
                            if (!d.Records.ContainsKey(rec.nRecNo)) return fail(EM_ErrorCode.NET_NO_RECORD_FOUND, "No record " + rec.nRecNo);
                            storeRecord(s, rec, type == EM_CtrlType.RECORDSET_UPDATE_EX);
                            return ok();
                        }
                    case EM_CtrlType.RECORDSET_REMOVE:
                        {
                            var p = (NET_CTRL_RECORDSET_PARAM)Marshal.PtrToStructure(param, typeof(NET_CTRL_RECORDSET_PARAM));
                            var recNo = Marshal.ReadInt32(p.pBuf);
                            if (!d.Records.Remove(recNo)) return fail(EM_ErrorCode.NET_NO_RECORD_FOUND, "No record " + recNo);
                            d.RecordFingers.Remove(recNo);
                            report(s, "record " + recNo + " removed");
                            return ok();
                        }
                    case EM_CtrlType.CAPTURE_FINGER_PRINT:
                        {
                            var p = (NET_CTRL_CAPTURE_FINGER_PRINT)Marshal.PtrToStructure(param, typeof(NET_CTRL_CAPTURE_FINGER_PRINT));
                            s.Capturing = true;
                            report(s, "capture finger on " + p.nChannelID);
                            return ok();
                        }
                    default: return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Unsupported control " + type);
                }
        }

        static void storeRecord(Session s, NET_RECORDSET_ACCESS_CTL_CARD rec, bool extended)
        {
            var d = s.Device;
            if (extended && rec.bEnableExtended && rec.stuFingerPrintInfoEx.pPacketData != IntPtr.Zero)
            {
                var fp = new byte[rec.stuFingerPrintInfoEx.nPacketLen];
                Marshal.Copy(rec.stuFingerPrintInfoEx.pPacketData, fp, 0, fp.Length);
                d.RecordFingers[rec.nRecNo] = fp;
            }
            rec.stuFingerPrintInfoEx.pPacketData = IntPtr.Zero;
            d.Records[rec.nRecNo] = rec;
            report(s, "record " + rec.nRecNo + " card " + rec.szCardNo + " user " + rec.szUserID + " name " + rec.szCardName + " doors " +
                string.Join(",", rec.nNewDoors.Take(rec.nNewDoorNum).Zip(rec.nNewTimeSectionNo, (a, b) => a + ":" + b)) + (d.RecordFingers.ContainsKey(rec.nRecNo) ? " fingers" : ""));
        }

        // ---- second-generation user, card, fingerprint and face services ----

        static bool service<T>(IntPtr lid, T[] items, out NET_EM_FAILCODE[] result, Func<Device, T, EM_FAILCODE> apply)
        {
            result = (items ?? new T[0]).Select(i => new NET_EM_FAILCODE { emCode = EM_FAILCODE.NOERROR }).DefaultIfEmpty(new NET_EM_FAILCODE()).ToArray();
            var s = session(lid);
            if (s == null) { result[0].emCode = EM_FAILCODE.UNKNOWN; return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle"); }
            bool all = true;
            lock (s.Device)
                for (int i = 0; i < items.Length; i++)
                    all &= (result[i].emCode = apply(s.Device, items[i])) == EM_FAILCODE.NOERROR;
            return all ? ok() : fail(EM_ErrorCode.NET_ERROR, result.First(r => r.emCode != EM_FAILCODE.NOERROR).emCode.ToString());
        }

        static Session sessionOf(Device d) { lock (_lock) return _sessions.Values.FirstOrDefault(x => x.Device == d && !x.Closed); }

        public static bool InsertOperateAccessUserService(IntPtr lid, NET_ACCESS_USER_INFO[] users, out NET_EM_FAILCODE[] result, int waitTime)
        {
            return service(lid, users, out result, (d, u) =>
            {
                if (string.IsNullOrEmpty(u.szUserID)) return EM_FAILCODE.INVALID_USER;
                d.Users[u.szUserID] = u;
                report(sessionOf(d), "user " + u.szUserID + " " + u.szName + " doors " + string.Join(",", u.nDoors.Take(u.nDoorNum).Zip(u.nTimeSectionNo, (a, b) => a + ":" + b)));
                return EM_FAILCODE.NOERROR;
            });
        }

        public static bool RemoveOperateAccessUserService(IntPtr lid, string[] ids, out NET_EM_FAILCODE[] result, int waitTime)
        {
            return service(lid, ids, out result, (d, id) =>
            {
                if (!d.Users.Remove(id)) return EM_FAILCODE.INVALID_USER;
                foreach (var c in d.Cards.Values.Where(c => c.szUserID == id).ToList()) d.Cards.Remove(c.szCardNo);
                d.Fingers.Remove(id);
                d.Faces.Remove(id);
                report(sessionOf(d), "user " + id + " removed");
                return EM_FAILCODE.NOERROR;
            });
        }

        public static bool ClearOperateAccessUserService(IntPtr lid, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            lock (s.Device) { s.Device.Users.Clear(); s.Device.Cards.Clear(); s.Device.Fingers.Clear(); s.Device.Faces.Clear(); }
            report(s, "users cleared");
            return ok();
        }

        public static bool InsertOperateAccessCardService(IntPtr lid, NET_ACCESS_CARD_INFO[] cards, out NET_EM_FAILCODE[] result, int waitTime)
        {
            return service(lid, cards, out result, (d, c) =>
            {
                if (!d.Users.ContainsKey(c.szUserID)) return EM_FAILCODE.INVALID_USER;
                if (d.Cards.ContainsKey(c.szCardNo)) return EM_FAILCODE.RECORD_ALREADY_EXISTS;
                d.Cards[c.szCardNo] = c;
                report(sessionOf(d), "card " + c.szCardNo + " user " + c.szUserID);
                return EM_FAILCODE.NOERROR;
            });
        }

        public static bool RemoveOperateAccessCardService(IntPtr lid, string[] cards, out NET_EM_FAILCODE[] result, int waitTime)
        {
            return service(lid, cards, out result, (d, c) =>
            {
                if (!d.Cards.Remove(c)) return EM_FAILCODE.INVALID_CARD;
                report(sessionOf(d), "card " + c + " removed");
                return EM_FAILCODE.NOERROR;
            });
        }

        public static IntPtr StartFindCardInfo(IntPtr lid, ref NET_IN_CARDINFO_START_FIND input, ref NET_OUT_CARDINFO_START_FIND output, int waitTime)
        {
            var s = session(lid);
            if (s == null) { fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle"); return IntPtr.Zero; }
            var id = input.szUserID;
            List<NET_ACCESS_CARD_INFO> cards;
            lock (s.Device) cards = s.Device.Cards.Values.Where(c => c.szUserID == id).ToList();
            output.nTotalCount = cards.Count;
            var h = newHandle();
            lock (_lock) _cardFinds[h] = cards;
            ok();
            return h;
        }

        public static bool DoFindCardInfo(IntPtr findHandle, ref NET_IN_CARDINFO_DO_FIND input, ref NET_OUT_CARDINFO_DO_FIND output, int waitTime)
        {
            List<NET_ACCESS_CARD_INFO> cards;
            lock (_lock) if (!_cardFinds.TryGetValue(findHandle, out cards)) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            if (input.nStartNo >= cards.Count) return none("No more records");
            var page = cards.Skip(input.nStartNo).Take(Math.Min(input.nCount, output.nMaxNum)).ToList();
            for (int i = 0; i < page.Count; i++)
                Marshal.StructureToPtr(page[i], IntPtr.Add(output.pstuInfo, i * Marshal.SizeOf(typeof(NET_ACCESS_CARD_INFO))), true);
            output.nRetNum = page.Count;
            return ok();
        }

        public static bool StopFindCardInfo(IntPtr findHandle) { lock (_lock) _cardFinds.Remove(findHandle); return ok(); }

        public static bool InsertOperateAccessFingerprintService(IntPtr lid, NET_ACCESS_FINGERPRINT_INFO[] fingers, out NET_EM_FAILCODE[] result, int waitTime)
        {
            return service(lid, fingers, out result, (d, f) =>
            {
                if (!d.Users.ContainsKey(f.szUserID)) return EM_FAILCODE.INVALID_USER;
                var data = new byte[f.nPacketLen * f.nPacketNum];
                Marshal.Copy(f.szFingerPrintInfo, data, 0, data.Length);
                List<byte[]> list;
                if (!d.Fingers.TryGetValue(f.szUserID, out list)) d.Fingers[f.szUserID] = list = new List<byte[]>();
                list.Add(data);
                report(sessionOf(d), "finger user " + f.szUserID + " " + data.Length + " bytes");
                return EM_FAILCODE.NOERROR;
            });
        }

        public static bool RemoveOperateAccessFingerprintService(IntPtr lid, string[] ids, out NET_EM_FAILCODE[] result, int waitTime)
        {
            return service(lid, ids, out result, (d, id) =>
            {
                if (!d.Fingers.Remove(id)) return EM_FAILCODE.INVALID_FP;
                report(sessionOf(d), "fingers of " + id + " removed");
                return EM_FAILCODE.NOERROR;
            });
        }

        public static bool OperateAccessFingerprintService(IntPtr lid, EM_ACCESS_CTL_FINGERPRINT_SERVICE type, IntPtr inBuf, IntPtr outBuf, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            if (type != EM_ACCESS_CTL_FINGERPRINT_SERVICE.GET) return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Unsupported " + type);
            var input = (NET_IN_ACCESS_FINGERPRINT_SERVICE_GET)Marshal.PtrToStructure(inBuf, typeof(NET_IN_ACCESS_FINGERPRINT_SERVICE_GET));
            var output = (NET_OUT_ACCESS_FINGERPRINT_SERVICE_GET)Marshal.PtrToStructure(outBuf, typeof(NET_OUT_ACCESS_FINGERPRINT_SERVICE_GET));
            List<byte[]> list;
            lock (s.Device) if (!s.Device.Fingers.TryGetValue(input.szUserID, out list)) return none("No fingerprints");
            var size = list.Max(x => x.Length);
            var count = Math.Min(list.Count, output.nMaxFingerDataLength / Math.Max(1, size));
            for (int i = 0; i < count; i++) Marshal.Copy(list[i], 0, IntPtr.Add(output.pbyFingerData, i * size), list[i].Length);
            output.nRetFingerPrintCount = count;
            output.nSinglePacketLength = size;
            Marshal.StructureToPtr(output, outBuf, true);
            return ok();
        }

        public static bool OperateAccessFaceService(IntPtr lid, EM_NET_ACCESS_CTL_FACE_SERVICE type, IntPtr inBuf, IntPtr outBuf, int waitTime)
        {
            var s = session(lid);
            if (s == null) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle");
            var d = s.Device;
            lock (d)
                switch (type)
                {
                    case EM_NET_ACCESS_CTL_FACE_SERVICE.GET:
                        {
                            var input = (NET_IN_ACCESS_FACE_SERVICE_GET)Marshal.PtrToStructure(inBuf, typeof(NET_IN_ACCESS_FACE_SERVICE_GET));
                            var output = (NET_OUT_ACCESS_FACE_SERVICE_GET)Marshal.PtrToStructure(outBuf, typeof(NET_OUT_ACCESS_FACE_SERVICE_GET));
                            var info = (NET_ACCESS_FACE_INFO)Marshal.PtrToStructure(output.pFaceInfo, typeof(NET_ACCESS_FACE_INFO));
                            byte[] photo;
                            var found = d.Faces.TryGetValue(input.szUserID[0].userID, out photo);
                            info.szUserID = input.szUserID[0].userID;
                            info.nFacePhoto = found ? 1 : 0;
                            if (found) { Marshal.Copy(photo, 0, info.pFacePhoto[0], Math.Min(photo.Length, info.nInFacePhotoLen[0])); info.nOutFacePhotoLen[0] = photo.Length; }
                            Marshal.StructureToPtr(info, output.pFaceInfo, false);
                            Marshal.StructureToPtr(new NET_EM_FAILCODE { emCode = found ? EM_FAILCODE.NOERROR : EM_FAILCODE.INVALID_USER }, output.pFailCode, false);
                            return ok();
                        }
                    case EM_NET_ACCESS_CTL_FACE_SERVICE.INSERT:
                    case EM_NET_ACCESS_CTL_FACE_SERVICE.UPDATE:
                        {
                            var input = (NET_IN_ACCESS_FACE_SERVICE_UPDATE)Marshal.PtrToStructure(inBuf, typeof(NET_IN_ACCESS_FACE_SERVICE_UPDATE));
                            var output = (NET_OUT_ACCESS_FACE_SERVICE_UPDATE)Marshal.PtrToStructure(outBuf, typeof(NET_OUT_ACCESS_FACE_SERVICE_UPDATE));
                            var info = (NET_ACCESS_FACE_INFO)Marshal.PtrToStructure(input.pFaceInfo, typeof(NET_ACCESS_FACE_INFO));
                            var code = !d.Users.ContainsKey(info.szUserID) ? EM_FAILCODE.INVALID_USER : EM_FAILCODE.NOERROR;
                            if (code == EM_FAILCODE.NOERROR)
                            {
                                var photo = new byte[info.nInFacePhotoLen[0]];
                                Marshal.Copy(info.pFacePhoto[0], photo, 0, photo.Length);
                                d.Faces[info.szUserID] = photo;
                                report(s, "face user " + info.szUserID + " " + photo.Length + " bytes (" + type + ")");
                            }
                            Marshal.StructureToPtr(new NET_EM_FAILCODE { emCode = code }, output.pFailCode, false);
                            return ok();
                        }
                    default: return fail(EM_ErrorCode.NET_ILLEGAL_PARAM, "Unsupported " + type);
                }
        }

        // ---- search ----

        public static IntPtr StartSearchDevicesEx(ref NET_IN_STARTSERACH_DEVICE input, ref NET_OUT_STARTSERACH_DEVICE output)
        {
            var cb = input.cbSearchDevices;
            var udp = new UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Parse(string.IsNullOrEmpty(input.szLocalIp) ? "127.0.0.1" : input.szLocalIp), 0));
            var h = newHandle();
            new Thread(() =>
            {
                try
                {
                    var ask = Encoding.ASCII.GetBytes("search");
                    udp.Send(ask, ask.Length, new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, SearchPort));
                    while (true)
                    {
                        System.Net.IPEndPoint from = null;
                        var f = Encoding.UTF8.GetString(udp.Receive(ref from)).Split(' ');
                        // device SERIAL IP PORT DOORS
                        var info = new NET_DEVICE_NET_INFO_EX2 { stuDevInfo = new NET_DEVICE_NET_INFO_EX { iIPVersion = 4, szIP = f[2], nPort = int.Parse(f[3]), szSubmask = "255.0.0.0",
                            szGateway = "127.0.0.1", szMac = "", szDeviceType = "ASI", szDetailType = "ASI-" + f[4] + "D", szSerialNo = f[1], szDevSoftVersion = "1.000.0000000.0" } };
                        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(info));
                        try { Marshal.StructureToPtr(info, ptr, false); cb(h, ptr, IntPtr.Zero); }
                        finally { Marshal.FreeHGlobal(ptr); }
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            lock (_lock) _searches[h] = udp;
            ok();
            return h;
        }

        static readonly Dictionary<IntPtr, UdpClient> _searches = new Dictionary<IntPtr, UdpClient>();

        public static bool StopSearchDevice(IntPtr handle)
        {
            UdpClient udp;
            lock (_lock) { if (!_searches.TryGetValue(handle, out udp)) return fail(EM_ErrorCode.NET_INVALID_HANDLE, "Invalid handle"); _searches.Remove(handle); }
            udp.Close();
            return ok();
        }
    }
}
