// Stand-in for the native access-terminal SDK behind 006_BS2Net (its BS2_* C functions, which the
// wrapper calls directly) and for the terminals it reaches: written from the wrapper's calls only.
// One process-wide context; the terminals live in memory (BS2Sdk.Terminals) with their clock, event
// log, log monitoring, holiday groups, access schedules, levels, groups, operator levels and
// scheduled lock/unlock zones, and raise the device events the wrapper listens for. Compiled into
// 006 (BS2Net.dll), as the native code was linked into the original wrapper.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using BS2Net;

/// <summary>One event-log record as the terminal hands it over (this stand-in's layout).</summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal unsafe struct BS2Event
{
    internal uint id;
    internal uint dateTime;
    internal uint deviceID;
    internal fixed sbyte userID[32];
    internal uint uid;
    internal ushort code;
    internal byte param;
    internal byte image;
    internal fixed byte data[32];
}

/// <summary>A card as the SDK fills it (this stand-in's layout).</summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal unsafe struct BS2CSNCard
{
    internal byte type;
    internal byte size;
    internal fixed byte data[32];
}

namespace BS2Sdk
{
    /// <summary>Result codes of the stand-in beyond the wrapper's Success (0) and ErrorNullPointer (1).</summary>
    internal static class Codes
    {
        internal const int Success = 0;
        internal const int NullPointer = 1;
        internal const int NotInitialized = -100;
        internal const int DeviceNotFound = -200;
        internal const int DeviceNotConnected = -201;
        internal const int InvalidParam = -300;
    }

    /// <summary>A simulated terminal.</summary>
    internal sealed class Terminal
    {
        internal readonly uint Id;
        internal bool Connected = true;
        internal TimeSpan ClockOffset;
        internal bool Monitoring = true;
        internal readonly List<BS2Event> Log = new List<BS2Event>();
        internal readonly List<uint> HolidayGroups = new List<uint>();
        internal readonly List<uint> AccessSchedules = new List<uint>();
        internal readonly List<uint> AccessLevels = new List<uint>();
        internal readonly List<uint> AccessGroups = new List<uint>();
        internal readonly List<uint> AuthOperatorLevels = new List<uint>();
        internal readonly List<uint> ScheduledLockUnlockZones = new List<uint>();

        internal Terminal(uint id) { Id = id; }

        internal DateTime Clock { get { return DateTime.Now + ClockOffset; } }

        /// <summary>Records an event in the log (code, user) at the terminal's clock.</summary>
        internal unsafe void Record(ushort code, string userId)
        {
            var e = new BS2Event();
            e.id = (uint)Log.Count + 1;
            e.dateTime = BS2NetUtils.DateTimeToBS2TimeStamp(Clock);
            e.deviceID = Id;
            e.code = code;
            byte[] user = Encoding.UTF8.GetBytes(userId ?? "");
            for (int i = 0; i < user.Length && i < 31; i++)
                e.userID[i] = (sbyte)user[i];
            Log.Add(e);
        }
    }

    /// <summary>The terminals the SDK reaches; adding or dropping one raises the device events.</summary>
    internal static class Terminals
    {
        private static readonly Dictionary<uint, Terminal> _terminals = new Dictionary<uint, Terminal>();
        internal static readonly object Sync = new object();

        internal static Terminal Add(uint id)
        {
            Terminal t;
            lock (Sync)
            {
                if (!_terminals.TryGetValue(id, out t))
                    _terminals[id] = t = new Terminal(id);
                t.Connected = true;
            }
            Context.Raise(c => c.Found, id);
            Context.Raise(c => c.Accepted, id);
            Context.Raise(c => c.Connected, id);
            return t;
        }

        /// <summary>The link to a terminal drops.</summary>
        internal static void Drop(uint id)
        {
            lock (Sync)
            {
                Terminal t;
                if (!_terminals.TryGetValue(id, out t) || !t.Connected)
                    return;
                t.Connected = false;
            }
            Context.Raise(c => c.Disconnected, id);
        }

        internal static Terminal Get(uint id)
        {
            lock (Sync)
            {
                Terminal t;
                return _terminals.TryGetValue(id, out t) ? t : null;
            }
        }

        internal static void Clear()
        {
            lock (Sync)
                _terminals.Clear();
        }
    }

    /// <summary>The SDK context: its settings and the device listeners handed to it.</summary>
    internal sealed class Context
    {
        internal static Context Current;
        internal bool Initialized;
        internal int KeepAliveTimeout;
        internal OnDeviceEventDelegate Found, Accepted, Connected, Disconnected;

        internal static void Raise(Func<Context, OnDeviceEventDelegate> pick, uint id)
        {
            Context c = Current;
            OnDeviceEventDelegate d = c != null && c.Initialized ? pick(c) : null;
            if (d != null)
                d(id);
        }
    }

    /// <summary>The debug file log the SDK writes once SetDebugFileLog has named its folder.</summary>
    internal static class DebugLog
    {
        internal static uint Level, Module;
        internal static string Folder;

        internal static void Write(string line)
        {
            string folder = Folder;
            if (folder == null)
                return;
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, "bs2sdk.log"), DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
        }
    }
}

namespace BS2Net
{
    using BS2Sdk;

    internal static unsafe class BS2NetNativeMethods
    {
        private static GCHandle _handle;

        internal static void* BS2_AllocateContext()
        {
            var context = new Context();
            _handle = GCHandle.Alloc(context);
            Context.Current = context;
            return GCHandle.ToIntPtr(_handle).ToPointer();
        }

        private static Context resolve(void* context)
        {
            if (context == null)
                return null;
            return GCHandle.FromIntPtr(new IntPtr(context)).Target as Context;
        }

        internal static int BS2_Initialize(void* context)
        {
            Context c = resolve(context);
            if (c == null)
                return Codes.NullPointer;
            c.Initialized = true;
            DebugLog.Write("initialized");
            return Codes.Success;
        }

        internal static void BS2_ReleaseContext(void* context)
        {
            Context c = resolve(context);
            if (c == null)
                return;
            c.Initialized = false;
            if (Context.Current == c)
                Context.Current = null;
            _handle.Free();
            DebugLog.Write("context released");
        }

        internal static int BS2_SetDeviceEventListener(void* context, OnDeviceEventDelegate found, OnDeviceEventDelegate accepted,
            OnDeviceEventDelegate connected, OnDeviceEventDelegate disconnected)
        {
            Context c = resolve(context);
            if (c == null)
                return Codes.NullPointer;
            c.Found = found;
            c.Accepted = accepted;
            c.Connected = connected;
            c.Disconnected = disconnected;
            return Codes.Success;
        }

        internal static int BS2_SetDebugFileLog(uint level, uint module, sbyte* logPath)
        {
            if (logPath == null)
                return Codes.NullPointer;
            DebugLog.Level = level;
            DebugLog.Module = module;
            DebugLog.Folder = new string(logPath);
            DebugLog.Write("debug log level " + level + " module " + module);
            return Codes.Success;
        }

        internal static int BS2_SetKeepAliveTimeout(void* context, int ms)
        {
            Context c = resolve(context);
            if (c == null)
                return Codes.NullPointer;
            c.KeepAliveTimeout = ms;
            return Codes.Success;
        }

        /// <summary>Finds the connected terminal for a per-device call, or the code that refuses it.</summary>
        private static int terminal(void* context, uint deviceId, out Terminal t)
        {
            t = null;
            Context c = resolve(context);
            if (c == null)
                return Codes.NullPointer;
            if (!c.Initialized)
                return Codes.NotInitialized;
            t = Terminals.Get(deviceId);
            if (t == null)
                return Codes.DeviceNotFound;
            if (!t.Connected)
                return Codes.DeviceNotConnected;
            return Codes.Success;
        }

        private static int onTerminal(void* context, uint deviceId, string what, Action<Terminal> action)
        {
            Terminal t;
            int result = terminal(context, deviceId, out t);
            if (result == Codes.Success)
            {
                lock (Terminals.Sync)
                    action(t);
            }
            DebugLog.Write(what + " device " + deviceId + " -> " + result);
            return result;
        }

        internal static int BS2_DisconnectDevice(void* context, uint deviceId)
        {
            int result = onTerminal(context, deviceId, "disconnect", t => { });
            if (result == Codes.Success)
                Terminals.Drop(deviceId);
            return result;
        }

        internal static int BS2_SetDeviceTime(void* context, uint deviceId, uint gmtTime)
        {
            return onTerminal(context, deviceId, "set time", t => t.ClockOffset = BS2NetUtils.BS2TimeStampToDateTime(gmtTime) - DateTime.Now);
        }

        internal static int BS2_ClearLog(void* context, uint deviceId)
        {
            return onTerminal(context, deviceId, "clear log", t => t.Log.Clear());
        }

        internal static int BS2_StopMonitoringLog(void* context, uint deviceId)
        {
            return onTerminal(context, deviceId, "stop monitoring", t => t.Monitoring = false);
        }

        internal static int BS2_RemoveAllHolidayGroup(void* context, uint deviceId)
        {
            return onTerminal(context, deviceId, "remove holiday groups", t => t.HolidayGroups.Clear());
        }

        internal static int BS2_RemoveAllAccessSchedule(void* context, uint deviceId)
        {
            return onTerminal(context, deviceId, "remove access schedules", t => t.AccessSchedules.Clear());
        }

        internal static int BS2_RemoveAllAccessLevel(void* context, uint deviceId)
        {
            return onTerminal(context, deviceId, "remove access levels", t => t.AccessLevels.Clear());
        }

        internal static int BS2_RemoveAllAccessGroup(void* context, uint deviceId)
        {
            return onTerminal(context, deviceId, "remove access groups", t => t.AccessGroups.Clear());
        }

        internal static int BS2_RemoveAllAuthOperatorLevelEx(void* context, uint deviceId)
        {
            return onTerminal(context, deviceId, "remove operator levels", t => t.AuthOperatorLevels.Clear());
        }

        internal static int BS2_RemoveAllScheduledLockUnlockZone(void* context, uint deviceId)
        {
            return onTerminal(context, deviceId, "remove lock/unlock zones", t => t.ScheduledLockUnlockZones.Clear());
        }

        /// <summary>The PIN as the terminals keep it: a 32-byte hash of its text.</summary>
        internal static int BS2_MakePinCode(void* context, sbyte* pin, byte* pinHash)
        {
            Context c = resolve(context);
            if (c == null || pin == null || pinHash == null)
                return Codes.NullPointer;
            string text = new string(pin);
            if (text.Length == 0 || !text.All(char.IsDigit))
                return Codes.InvalidParam;
            byte[] hash;
            using (var sha = SHA256.Create())
                hash = sha.ComputeHash(Encoding.ASCII.GetBytes(text));
            Marshal.Copy(hash, 0, new IntPtr(pinHash), hash.Length);
            return Codes.Success;
        }

        /// <summary>A QR code's text as the card the terminals match: its bytes, right-aligned in the 32-byte card.</summary>
        internal static int BS2_WriteQRCode(sbyte* qrText, BS2CSNCard* card)
        {
            if (qrText == null || card == null)
                return Codes.NullPointer;
            byte[] text = Encoding.ASCII.GetBytes(new string(qrText));
            if (text.Length == 0 || text.Length > 32 || text.Any(b => b < 0x20 || b > 0x7E))
                return Codes.InvalidParam;
            card->type = (byte)BS2NetCardType.CSN;
            card->size = 32;
            for (int i = 0; i < 32; i++)
                card->data[i] = i < 32 - text.Length ? (byte)0 : text[i - (32 - text.Length)];
            return Codes.Success;
        }
    }
}
