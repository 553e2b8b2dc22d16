// Stand-in for the panel maker's .NET SDK that part 058 (QuadeDor.paradox_run) reaches through its
// ParadoxSDK back-end ("interface" other than the low-level one): the static ParadoxAPI and its panel
// types, only the members 058 calls. Compiled into 058 (linked by its project), because the SDK's
// result types PanelInfo, ObjectStatus and PanelHolidays stand in 058's own files. Instead of a panel
// reached over the wire it keeps one panel in memory for each panel id: areas, zones, doors, modules,
// schedules, access levels, users, troubles and an event log, changed by the control calls, which raise
// the live-event callback as a panel would. The panel's user code is 1234 (PARADOX_SDK_CODE overrides).
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor
{
    public class PanelSettings
    {
        public string SerialNo, PanelType, UserCode, ComType, IPAddress;
        public int IPPort, ComPort, BaudRate;
        public bool MonitoringPollingEnabled;
    }

    public class PanelInfoEx
    {
        public string SerialNo;
        public int PGMCount;
    }

    public class ModuleInfo
    {
        public int ModuleNo;
        public string SerialNoString;
    }

    public class PanelControl
    {
        public string Command, Items;
        public int Timer;
    }

    public class PanelArea { public int AreaNo; public string AreaLabel; }

    public class PanelZone { public int ZoneNo, ZonePartition; public string ZoneLabel; public bool ZoneEnabled; }

    public class PanelDoor { public int DoorNo; public string DoorLabel, DoorSerialNo; public bool DoorEnabled; }

    /// <summary>A panel event as the SDK reports it: event group, its two numbers, area and time.</summary>
    public partial class PanelEvent
    {
        public int EventNo, Group, Number1, Number2, Partition;
        public uint SerialNo;
        public DateTime EventDateTime;
    }

    public partial class PanelSchedule
    {
        public int ScheduleNo;
        public string ScheduleLabel, ScheduleDaysIntervalA, ScheduleDaysIntervalB, ScheduleTimesIntervalA, ScheduleTimesIntervalB;

        public override bool Equals(object obj)
        {
            var s = obj as PanelSchedule;
            return s != null && s.ScheduleNo == ScheduleNo && s.ScheduleLabel == ScheduleLabel && s.ScheduleDaysIntervalA == ScheduleDaysIntervalA
                && s.ScheduleDaysIntervalB == ScheduleDaysIntervalB && s.ScheduleTimesIntervalA == ScheduleTimesIntervalA && s.ScheduleTimesIntervalB == ScheduleTimesIntervalB;
        }
        public override int GetHashCode() { return ScheduleNo; }
    }

    public partial class PanelAccessLevel
    {
        public int AccessLevelNo;
        public string AccessLevelLabel, AccessLevelDoors;

        public override bool Equals(object obj)
        {
            var l = obj as PanelAccessLevel;
            return l != null && l.AccessLevelNo == AccessLevelNo && l.AccessLevelLabel == AccessLevelLabel && l.AccessLevelDoors == AccessLevelDoors;
        }
        public override int GetHashCode() { return AccessLevelNo; }
    }

    public partial class PanelUser
    {
        public int UserNo, UserAccessLevel, UserSchedule;
        public bool UserUsed;
        public string UserLabel, UserCode, UserCardSerialNo, UserPartitionAccess;

        public override bool Equals(object obj)
        {
            var u = obj as PanelUser;
            return u != null && u.UserNo == UserNo && u.UserUsed == UserUsed && u.UserLabel == UserLabel && u.UserCode == UserCode
                && u.UserCardSerialNo == UserCardSerialNo && u.UserPartitionAccess == UserPartitionAccess
                && u.UserAccessLevel == UserAccessLevel && u.UserSchedule == UserSchedule;
        }
        public override int GetHashCode() { return UserNo; }
    }

    public static class ParadoxAPI
    {
        public delegate void PanelEventCallback(int panelId, PanelEvent panelEvent);
        public delegate void ConnectionStatusCallback(int panelId, string status);

        public static PanelEventCallback ReceiveBufferedEvent, ReceiveLiveEvent;
        public static ConnectionStatusCallback ConnectionStatusChanged;

        const int OK = 0;
        static readonly Dictionary<int, string> _codes = new Dictionary<int, string>
        {
            { OK, "S_OK" },
            { unchecked((int)0x82000001), "E_PID002A_INVALID_PANEL_NOT_CONNECTED" },
            { unchecked((int)0x82000002), "E_PID0004_ERROR_AUTHFAIL_USRID" },
            { unchecked((int)0x82000003), "E_PID002A_INVALID_COMMAND" },
            { unchecked((int)0x82000004), "E_PID002A_INVALID_PANEL_USER_ID" },
            { unchecked((int)0x82000005), "E_FAIL" },
        };
        static int code(string name) { return _codes.First(c => c.Value == name).Key; }

        class Panel
        {
            public readonly Dictionary<int, string> Areas = new Dictionary<int, string> { { 1, "Area 1" }, { 2, "Area 2" } };
            public readonly Dictionary<int, string> AreaStatus = new Dictionary<int, string> { { 1, "Disarmed" }, { 2, "Disarmed" } };
            public readonly List<PanelZone> Zones = Enumerable.Range(1, 4).Select(n => new PanelZone { ZoneNo = n, ZonePartition = n < 3 ? 1 : 2, ZoneLabel = "Zone " + n, ZoneEnabled = true }).ToList();
            public readonly HashSet<int> Bypassed = new HashSet<int>();
            public readonly List<PanelDoor> Doors = new List<PanelDoor> { new PanelDoor { DoorNo = 1, DoorLabel = "Door 1", DoorSerialNo = "00C0FFEE", DoorEnabled = true } };
            public readonly Dictionary<int, string> DoorStatus = new Dictionary<int, string> { { 1, "Locked" } };
            public readonly List<ModuleInfo> Modules = new List<ModuleInfo> { new ModuleInfo { ModuleNo = 1, SerialNoString = "00C0FFEE" } };
            public readonly Dictionary<int, PanelSchedule> Schedules = new Dictionary<int, PanelSchedule>();
            public readonly Dictionary<int, PanelAccessLevel> Levels = new Dictionary<int, PanelAccessLevel>();
            public readonly Dictionary<int, PanelUser> Users = new Dictionary<int, PanelUser>();
            public readonly List<string> Troubles = new List<string>();
            public readonly List<PanelEvent> Log = new List<PanelEvent>();
            public TimeSpan ClockShift;
        }

        static readonly Dictionary<int, Panel> _panels = new Dictionary<int, Panel>();
        static bool _registered;

        public static bool Succeeded(int resultCode) { return resultCode == OK; }

        public static string GetResultCode(int resultCode)
        {
            string name;
            return _codes.TryGetValue(resultCode, out name) ? name : "0x" + resultCode.ToString("X8");
        }

        public static int RegisterAllCallback() { _registered = true; return OK; }

        public static int UnregisterAllCallback()
        {
            ReceiveBufferedEvent = ReceiveLiveEvent = null;
            ConnectionStatusChanged = null;
            _registered = false;
            return OK;
        }

        public static int ConnectToPanel(int panelId, PanelSettings settings, int timeoutSeconds)
        {
            lock (_panels)
            {
                if (!_registered) return code("E_FAIL");
                if (settings.UserCode != (Environment.GetEnvironmentVariable("PARADOX_SDK_CODE") ?? "1234"))
                    return code("E_PID0004_ERROR_AUTHFAIL_USRID");
                if (!_panels.ContainsKey(panelId)) _panels[panelId] = new Panel();
            }
            ConnectionStatusChanged?.Invoke(panelId, "CONNECTED");
            return OK;
        }

        public static int DisconnectFromPanel(int panelId)
        {
            ConnectionStatusChanged?.Invoke(panelId, "DISCONNECTED");
            return OK;
        }

        static int with(int panelId, Func<Panel, int> action)
        {
            Panel panel;
            lock (_panels)
            {
                if (!_panels.TryGetValue(panelId, out panel)) return code("E_PID002A_INVALID_PANEL_NOT_CONNECTED");
                return action(panel);
            }
        }

        public static int RetrievePanelInfo(int panelId, out PanelInfoEx info)
        {
            PanelInfoEx result = null;
            int status = with(panelId, p => { result = new PanelInfoEx { SerialNo = "0A0B0C0D", PGMCount = 4 }; return OK; });
            info = result;
            return status;
        }

        /// <summary>Logs an event and hands it to the live-event callback.</summary>
        static void raise(int panelId, Panel panel, int group, int number1, int number2, int partition)
        {
            var ev = new PanelEvent { EventNo = panel.Log.Count + 1, Group = group, Number1 = number1, Number2 = number2, Partition = partition, EventDateTime = DateTime.Now + panel.ClockShift };
            panel.Log.Add(ev);
            ReceiveLiveEvent?.Invoke(panelId, ev);
        }

        static IEnumerable<int> items(PanelControl control)
        {
            return (control.Items ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse);
        }

        public static int ControlArea(int panelId, PanelControl control)
        {
            return with(panelId, p =>
            {
                var status = new Dictionary<string, string> { { "Arm", "Armed" }, { "Force", "Armed" }, { "Instant", "Armed" }, { "Stay", "Stay armed" }, { "Disarm", "Disarmed" } };
                if (!status.ContainsKey(control.Command ?? "")) return code("E_PID002A_INVALID_COMMAND");
                foreach (int area in items(control).Where(p.Areas.ContainsKey))
                {
                    p.AreaStatus[area] = status[control.Command];
                    // Special arming / disarming, "from the PC" (7) and "software" (4).
                    raise(panelId, p, control.Command == "Disarm" ? 22 : 12, 0, control.Command == "Disarm" ? 4 : 7, area);
                }
                return OK;
            });
        }

        public static int ControlZone(int panelId, PanelControl control)
        {
            return with(panelId, p =>
            {
                if (control.Command != "Bypass" && control.Command != "Unbypass") return code("E_PID002A_INVALID_COMMAND");
                foreach (int zone in items(control).Where(z => p.Zones.Any(pz => pz.ZoneNo == z)))
                {
                    if (control.Command == "Bypass") { p.Bypassed.Add(zone); raise(panelId, p, 3, zone, 0, p.Zones.First(z => z.ZoneNo == zone).ZonePartition); }
                    else p.Bypassed.Remove(zone);
                }
                return OK;
            });
        }

        public static int ControlDoor(int panelId, PanelControl control)
        {
            return with(panelId, p =>
            {
                foreach (int door in items(control).Where(p.DoorStatus.ContainsKey))
                {
                    p.DoorStatus[door] = control.Command == "Lock" ? "Locked" : "Unlocked";
                    raise(panelId, p, 63, 1, door, 0);
                }
                return OK;
            });
        }

        public static int DiscoverModules(out List<ModuleInfo> modules)
        {
            lock (_panels) modules = _panels.Values.SelectMany(p => p.Modules).ToList();
            return OK;
        }

        public static int ReadAllAreas(int panelId, out List<PanelArea> areas)
        {
            List<PanelArea> result = null;
            int status = with(panelId, p => { result = p.Areas.Select(a => new PanelArea { AreaNo = a.Key, AreaLabel = a.Value }).ToList(); return OK; });
            areas = result;
            return status;
        }

        public static int ReadAllZones(int panelId, out List<PanelZone> zones)
        {
            List<PanelZone> result = null;
            int status = with(panelId, p => { result = p.Zones.ToList(); return OK; });
            zones = result;
            return status;
        }

        public static int ReadAllDoors(int panelId, out List<PanelDoor> doors)
        {
            List<PanelDoor> result = null;
            int status = with(panelId, p => { result = p.Doors.ToList(); return OK; });
            doors = result;
            return status;
        }

        public static int ReadAllSchedules(int panelId, out List<PanelSchedule> schedules)
        {
            List<PanelSchedule> result = null;
            int status = with(panelId, p => { result = p.Schedules.Values.ToList(); return OK; });
            schedules = result;
            return status;
        }

        public static int ReadAllAccessLevels(int panelId, out List<PanelAccessLevel> levels)
        {
            List<PanelAccessLevel> result = null;
            int status = with(panelId, p => { result = p.Levels.Values.ToList(); return OK; });
            levels = result;
            return status;
        }

        public static int ReadAllUsers(int panelId, int receivingTimeout, out List<PanelUser> users)
        {
            List<PanelUser> result = null;
            int status = with(panelId, p => { result = p.Users.Values.ToList(); return OK; });
            users = result;
            return status;
        }

        public static int ReadBufferedEvents(int panelId, int fromEvent)
        {
            List<PanelEvent> log = null;
            int status = with(panelId, p => { log = p.Log.Where(e => e.EventNo > fromEvent).ToList(); return OK; });
            if (log != null) log.ForEach(e => ReceiveBufferedEvent?.Invoke(panelId, e));
            return status;
        }

        public static int WriteDateTime(int panelId, DateTime dateTime)
        {
            return with(panelId, p => { p.ClockShift = dateTime - DateTime.Now; return OK; });
        }

        public static int SystemTroubles(int panelId, out PanelInfo info)
        {
            PanelInfo result = null;
            int status = with(panelId, p =>
            {
                result = new PanelInfo { PanelTrouble = p.Troubles.Select((t, i) => new ObjectStatus { ObjectNo = i + 1, Status = new[] { t } }).ToList() };
                return OK;
            });
            info = result;
            return status;
        }

        public static int ReadMonitoringStatus(int panelId, out PanelInfo info)
        {
            PanelInfo result = null;
            int status = with(panelId, p =>
            {
                result = new PanelInfo
                {
                    AreaStatus = p.AreaStatus.Select(a => new ObjectStatus { ObjectNo = a.Key, ObjectName = p.Areas[a.Key], Status = new[] { a.Value } }).ToList(),
                    ZoneStatus = p.Zones.Select(z => new ObjectStatus { ObjectNo = z.ZoneNo, ObjectName = z.ZoneLabel, Status = p.Bypassed.Contains(z.ZoneNo) ? new[] { "Closed", "Bypassed" } : new[] { "Closed" } }).ToList(),
                    DoorStatus = p.DoorStatus.Select(d => new ObjectStatus { ObjectNo = d.Key, Status = new[] { d.Value } }).ToList(),
                    PGMStatus = new List<ObjectStatus>()
                };
                return OK;
            });
            info = result;
            return status;
        }

        public static int WriteSchedule(int panelId, PanelSchedule schedule)
        {
            return with(panelId, p => { p.Schedules[schedule.ScheduleNo] = schedule; return OK; });
        }

        public static int WriteAccessLevel(int panelId, PanelAccessLevel level)
        {
            return with(panelId, p => { p.Levels[level.AccessLevelNo] = level; return OK; });
        }

        public static int WriteUser(int panelId, PanelUser user)
        {
            return with(panelId, p =>
            {
                if (user.UserNo < 1 || user.UserNo > 999) return code("E_PID002A_INVALID_PANEL_USER_ID");
                p.Users[user.UserNo] = user;
                return OK;
            });
        }

        public static int WriteMultipleUsers(int panelId, List<PanelUser> users, int receivingTimeout)
        {
            foreach (var user in users)
            {
                int status = WriteUser(panelId, user);
                if (!Succeeded(status)) return status;
            }
            return OK;
        }
    }
}
