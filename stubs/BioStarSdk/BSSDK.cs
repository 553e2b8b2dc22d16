// Stand-in for the terminal vendor's native SDK BS_SDK.dll (with libeay32.dll/ssleay32.dll) and
// its .NET wrapper classes, which can't be had: only the members part 069 calls, in the namespace
// it names. This file is compiled into 069 (linked by its project), so it uses the driver's own
// enums (BSError, BSDeviceType, ...). The terminals are the simulated ones of Terminal.cs
// (`mono BioStarTerminal.exe PORT ID:TYPE ...`): OpenSocket connects to them over TCP, and each
// call below is one request line and one answer line ("<error> [fields]"); the users, schedules,
// access groups, doors and the event log are kept there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace QuadeDor.suprema_run.SDK.BioStar1.API
{
    struct BSTimeCodeElemEx
    {
        public ushort StartTime;    // minutes since midnight
        public ushort EndTime;
    }

    struct BSTimeCodeEx
    {
        public BSTimeCodeElemEx[] CodeElement;
    }

    struct BSTimeScheduleEx
    {
        public int Id;
        public string Name;
        public BSTimeCodeEx[] TimeCode;    // [0] Sunday ... [6] Saturday, [7] [8] holidays
        public int[] Holiday;
    }

    struct BSAccessGroupEx
    {
        public int Id;
        public string Name;
        public int NumOfReaders;
        public uint[] Readers;
        public int[] Schedules;
    }

    /// <summary>User header of BioEntry Plus / XPass terminals (templates go beside it).</summary>
    struct BEUserHdr
    {
        public uint UserID;
        public int StartTime;
        public int ExpiryTime;
        public string Password;
        public uint CardID;
        public byte CustomID;
        public int CardFlag;
        public uint AccessGroupMask;
        public int AdminLevel;
        public int SecurityLevel;
        public int AuthMode;
        public bool Disabled;
        public int NumOfFinger;
        public uint DuressMask;
    }

    /// <summary>User header of XStation terminals (card terminals: no templates).</summary>
    struct BEUserHdr2
    {
        public uint ID;
        public string Name;
        public int StartTime;
        public int ExpiryTime;
        public string Password;
        public uint CardID;
        public byte CustomID;
        public int CardFlag;
        public uint AccessGroupMask;
        public int AdminLevel;
        public int AuthMode;
        public bool Disabled;
    }

    struct BSLogRecord
    {
        public byte Event;
        public byte SubEvent;
        public int EventTime;
        public uint UserID;
        public uint ReaderID;
    }

    struct BSLogRecordEx
    {
        public byte Event;
        public byte SubEvent;
        public int EventTime;
        public uint UserID;
        public uint DeviceID;
    }

    static class Tools
    {
        private static readonly DateTime _zero = new DateTime(1970, 1, 1);

        /// <summary>Terminal time: seconds since 1970-01-01 of the local clock.</summary>
        internal static int DateTimeToInt(DateTime time)
        {
            if (time <= _zero) return 0;
            var seconds = (time - _zero).TotalSeconds;
            return seconds >= int.MaxValue ? int.MaxValue : (int)seconds;
        }

        internal static DateTime IntToDateTime(int time)
        {
            return _zero.AddSeconds(time);
        }
    }

    static class CommunicationManager
    {
        internal class Link
        {
            internal TcpClient Client;
            internal StreamReader Reader;
            internal StreamWriter Writer;
        }

        private static readonly Dictionary<int, Link> _links = new Dictionary<int, Link>();
        private static int _next;

        internal static BSError InitSDK()
        {
            return BSError.Success;
        }

        internal static BSError OpenSocket(string ip, int port, out int handle)
        {
            handle = -1;
            try
            {
                var client = new TcpClient();
                client.Connect(ip, port);
                var stream = client.GetStream();
                stream.ReadTimeout = 30000;
                var link = new Link { Client = client, Reader = new StreamReader(stream, Encoding.ASCII), Writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\n" } };
                lock (_links)
                {
                    handle = _next++;
                    _links[handle] = link;
                }
                return BSError.Success;
            }
            catch (Exception)
            {
                return BSError.CannotConnectSocket;
            }
        }

        internal static BSError CloseSocket(int handle)
        {
            Link link;
            lock (_links)
            {
                if (!_links.TryGetValue(handle, out link))
                    return BSError.InvalidCommHandle;
                _links.Remove(handle);
            }
            link.Client.Close();
            return BSError.Success;
        }

        /// <summary>Sends one request line, returns the answer's error and its fields.</summary>
        internal static BSError Call(int handle, out string[] fields, string verb, params object[] args)
        {
            fields = new string[0];
            Link link;
            lock (_links)
            {
                if (!_links.TryGetValue(handle, out link))
                    return BSError.InvalidCommHandle;
            }
            lock (link)
            {
                try
                {
                    link.Writer.WriteLine(string.Join(" ", new[] { verb }.Concat(args.Select(x => Convert.ToString(x)))));
                    var answer = link.Reader.ReadLine();
                    if (answer == null)
                        return BSError.ChannelClosed;
                    var parts = answer.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    fields = parts.Skip(1).ToArray();
                    return (BSError)int.Parse(parts[0]);
                }
                catch (IOException)
                {
                    return BSError.ChannelClosed;
                }
                catch (ObjectDisposedException)
                {
                    return BSError.ChannelClosed;
                }
            }
        }

        internal static BSError Call(int handle, string verb, params object[] args)
        {
            string[] fields;
            return Call(handle, out fields, verb, args);
        }

        internal static string Text(string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        internal static string Bytes(byte[] value)
        {
            return value == null || value.Length == 0 ? "-" : Convert.ToBase64String(value);
        }
    }

    static class DeviceManager
    {
        internal static BSError GetDeviceID(int handle, out uint deviceId, out BSDeviceType deviceType)
        {
            string[] f;
            var error = CommunicationManager.Call(handle, out f, "GETID");
            deviceId = error == BSError.Success ? uint.Parse(f[0]) : 0;
            deviceType = error == BSError.Success ? (BSDeviceType)byte.Parse(f[1]) : BSDeviceType.BioEntryPlus;
            return error;
        }

        internal static BSError SetDeviceID(int handle, uint deviceId, BSDeviceType deviceType)
        {
            return CommunicationManager.Call(handle, "SETID", deviceId, (byte)deviceType);
        }

        internal static BSError GetTime(int handle, out int time)
        {
            string[] f;
            var error = CommunicationManager.Call(handle, out f, "GETTIME");
            time = error == BSError.Success ? int.Parse(f[0]) : 0;
            return error;
        }

        internal static BSError SetTime(int handle, int time)
        {
            return CommunicationManager.Call(handle, "SETTIME", time);
        }

        internal static BSError Disable(int handle, int timeout)
        {
            return CommunicationManager.Call(handle, "DISABLE", timeout);
        }

        internal static BSError Enable(int handle)
        {
            return CommunicationManager.Call(handle, "ENABLE");
        }
    }

    static class UserManagement
    {
        private static string user(BEUserHdr h, byte[] templates)
        {
            return string.Join(",", h.UserID, CommunicationManager.Text(""), h.StartTime, h.ExpiryTime, CommunicationManager.Text(h.Password),
                h.CardID, h.CustomID, h.CardFlag, h.AccessGroupMask, h.AdminLevel, h.SecurityLevel, h.AuthMode, h.Disabled ? 1 : 0,
                h.NumOfFinger, h.DuressMask, CommunicationManager.Bytes(templates));
        }

        private static string user(BEUserHdr2 h)
        {
            return string.Join(",", h.ID, CommunicationManager.Text(h.Name), h.StartTime, h.ExpiryTime, CommunicationManager.Text(h.Password),
                h.CardID, h.CustomID, h.CardFlag, h.AccessGroupMask, h.AdminLevel, 0, h.AuthMode, h.Disabled ? 1 : 0, 0, 0, "-");
        }

        internal static BSError EnrollUserBEPlus(int handle, Tuple<BEUserHdr, byte[]> user)
        {
            return CommunicationManager.Call(handle, "ENROLL", UserManagement.user(user.Item1, user.Item2));
        }

        internal static BSError EnrollUserXStation(int handle, BEUserHdr2 user)
        {
            return CommunicationManager.Call(handle, "ENROLL", UserManagement.user(user));
        }

        internal static BSError EnrollMultipleUserBEPlus(int handle, List<Tuple<BEUserHdr, byte[]>> users, out int userCount, out int fingerprintCount)
        {
            userCount = 0;
            fingerprintCount = 0;
            foreach (var u in users)
            {
                var error = EnrollUserBEPlus(handle, u);
                if (error != BSError.Success)
                    return error;
                ++userCount;
                fingerprintCount += u.Item1.NumOfFinger;
            }
            return BSError.Success;
        }

        internal static BSError EnrollMultipleUserXStation(int handle, IEnumerable<BEUserHdr2> users, out int userCount)
        {
            userCount = 0;
            foreach (var u in users)
            {
                var error = EnrollUserXStation(handle, u);
                if (error != BSError.Success)
                    return error;
                ++userCount;
            }
            return BSError.Success;
        }

        internal static BSError DeleteUser(int handle, uint userId)
        {
            return CommunicationManager.Call(handle, "DELUSER", userId);
        }

        internal static BSError DeleteAllUsers(int handle)
        {
            return CommunicationManager.Call(handle, "DELALLUSERS");
        }

        /// <summary>Waits at the terminal for a finger (TryAgain when none comes).</summary>
        internal static BSError ScanTemplate(int handle, out byte[] template)
        {
            string[] f;
            var error = CommunicationManager.Call(handle, out f, "SCANTEMPLATE");
            template = error == BSError.Success ? Convert.FromBase64String(f[0]) : null;
            return error;
        }

        /// <summary>Waits at the terminal for a card (TryAgain when none comes).</summary>
        internal static BSError ReadCardId(int handle, out uint cardId, out int customId)
        {
            string[] f;
            var error = CommunicationManager.Call(handle, out f, "READCARD");
            cardId = error == BSError.Success ? uint.Parse(f[0]) : 0;
            customId = error == BSError.Success ? int.Parse(f[1]) : 0;
            return error;
        }
    }

    static class AccessControlManagement
    {
        private static string schedule(BSTimeScheduleEx s)
        {
            // day:start-end/start-end;... (empty intervals left out)
            var days = (s.TimeCode ?? new BSTimeCodeEx[0]).Select((code, day) => day + ":" + string.Join("/",
                (code.CodeElement ?? new BSTimeCodeElemEx[0]).Where(x => x.StartTime != 0 || x.EndTime != 0).Select(x => x.StartTime + "-" + x.EndTime)));
            return string.Join(",", s.Id, CommunicationManager.Text(s.Name), string.Join(";", days));
        }

        private static string group(BSAccessGroupEx g)
        {
            var readers = Enumerable.Range(0, g.NumOfReaders).Select(i => g.Readers[i] + ":" + g.Schedules[i]);
            return string.Join(",", g.Id, CommunicationManager.Text(g.Name), string.Join(";", readers));
        }

        internal static BSError AddTimeScheduleEx(int handle, BSTimeScheduleEx schedule)
        {
            return CommunicationManager.Call(handle, "ADDSCHEDULE", AccessControlManagement.schedule(schedule));
        }

        internal static BSError DeleteTimeScheduleEx(int handle, int id)
        {
            return CommunicationManager.Call(handle, "DELSCHEDULE", id);
        }

        internal static BSError DeleteAllTimeScheduleEx(int handle)
        {
            return CommunicationManager.Call(handle, "DELALLSCHEDULES");
        }

        internal static BSError SetAllTimeScheduleEx(int handle, List<BSTimeScheduleEx> schedules, out int count)
        {
            count = 0;
            foreach (var s in schedules)
            {
                var error = AddTimeScheduleEx(handle, s);
                if (error != BSError.Success)
                    return error;
                ++count;
            }
            return BSError.Success;
        }

        internal static BSError AddAccessGroupEx(int handle, BSAccessGroupEx group)
        {
            return CommunicationManager.Call(handle, "ADDGROUP", AccessControlManagement.group(group));
        }

        internal static BSError DeleteAccessGroupEx(int handle, int id)
        {
            return CommunicationManager.Call(handle, "DELGROUP", id);
        }

        internal static BSError DeleteAllAccessGroupEx(int handle)
        {
            return CommunicationManager.Call(handle, "DELALLGROUPS");
        }

        internal static BSError SetAllAccessGroupEx(int handle, List<BSAccessGroupEx> groups, out int count)
        {
            count = 0;
            foreach (var g in groups)
            {
                var error = AddAccessGroupEx(handle, g);
                if (error != BSError.Success)
                    return error;
                ++count;
            }
            return BSError.Success;
        }
    }

    static class LogManagement
    {
        /// <summary>Records one read of the log returns at most.</summary>
        internal static int GetBufferSizeForReadLog(BSDeviceType deviceType)
        {
            return 64;
        }

        private static BSError read<T>(int handle, out List<T> records, Func<string[], T> make, string verb, params object[] args)
        {
            string[] f;
            var error = CommunicationManager.Call(handle, out f, verb, args);
            records = error == BSError.Success ? f.Select(x => make(x.Split(','))).ToList() : new List<T>();
            return error;
        }

        private static BSLogRecord record(string[] x)
        {
            return new BSLogRecord { EventTime = int.Parse(x[0]), Event = byte.Parse(x[1]), SubEvent = byte.Parse(x[2]), UserID = uint.Parse(x[3]), ReaderID = uint.Parse(x[4]) };
        }

        private static BSLogRecordEx recordEx(string[] x)
        {
            return new BSLogRecordEx { EventTime = int.Parse(x[0]), Event = byte.Parse(x[1]), SubEvent = byte.Parse(x[2]), UserID = uint.Parse(x[3]), DeviceID = uint.Parse(x[4]) };
        }

        internal static BSError ReadLog(int handle, int startTime, int endTime, int bufferSize, out List<BSLogRecord> records)
        {
            return read(handle, out records, record, "READLOG", startTime, endTime, bufferSize);
        }

        internal static BSError ReadLogNext(int handle, int startTime, int endTime, int bufferSize, out List<BSLogRecord> records)
        {
            return read(handle, out records, record, "READLOGNEXT", startTime, endTime, bufferSize);
        }

        internal static BSError ReadLogEx(int handle, int startTime, int endTime, int bufferSize, out List<BSLogRecordEx> records)
        {
            return read(handle, out records, recordEx, "READLOG", startTime, endTime, bufferSize);
        }

        internal static BSError ReadLogNextEx(int handle, int startTime, int endTime, int bufferSize, out List<BSLogRecordEx> records)
        {
            return read(handle, out records, recordEx, "READLOGNEXT", startTime, endTime, bufferSize);
        }

        internal static BSError ReadLogCache(int handle, out List<BSLogRecord> records)
        {
            return read(handle, out records, record, "READCACHE");
        }

        internal static BSError ReadLogCacheEx(int handle, out List<BSLogRecordEx> records)
        {
            return read(handle, out records, recordEx, "READCACHE");
        }

        internal static BSError ClearLogCache(int handle)
        {
            return CommunicationManager.Call(handle, "CLEARCACHE");
        }

        internal static BSError ClearLogCacheEx(int handle)
        {
            return CommunicationManager.Call(handle, "CLEARCACHE");
        }
    }

    static class SecureIO
    {
        internal static BSError DoorControl(int handle, BSDoorId door, bool onoff)
        {
            return CommunicationManager.Call(handle, "DOOR", (byte)door, onoff ? 1 : 0);
        }

        internal static BSError CardReaderDoorControl(int handle, uint readerId, bool onoff)
        {
            return CommunicationManager.Call(handle, "READERDOOR", readerId, onoff ? 1 : 0);
        }

        internal static BSError RelayControlEx(int handle, BSDeviceId deviceId, BSRelayId relayId, bool onoff)
        {
            return CommunicationManager.Call(handle, "RELAY", (byte)deviceId, (int)relayId, onoff ? 1 : 0);
        }
    }
}
