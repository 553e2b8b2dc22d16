/*
 * Adapts the static ParadoxAPI calls to the IParadoxAPI interface for one panel, identified by the
 * source id of the message it is built from. Initialize must run first: it reconnects, stores the
 * extended panel info that ReadConfig later reads, and routes the API's static event callbacks to
 * EventReceived. Every API call returns an int code that goes through checkError, which turns
 * failures into ParadoxException with a severity that marks link errors as needing a reconnect.
 * WriteFullSpr reads the panel's current schedules, levels and users and writes only entries that
 * differ, reporting progress through Notice. PdxSprData holds the fixed-size arrays that
 * WriteFullSpr consumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SdkResources = QuadeDor.paradox_run.Properties.Resources;
using ModuleResources = QuadeDor.paradox_run.Properties.Resources;

namespace QuadeDor
{
    /// <summary>
    /// One instance per panel id; the event callbacks it installs are static on ParadoxAPI, so the
    /// last instance to call Initialize receives all buffered and live events.
    /// </summary>
    internal class ParadoxSDK : IParadoxAPI, IDisposable
    {
        private bool _isDisposed;
        private readonly int _panelId;
        /// <summary>
        /// Connection parameters are read from this message by key in Initialize.
        /// </summary>
        private readonly DRAREREX.Misc.Msg _parms;
        /// <summary>
        /// Filled by Initialize; ReadConfig takes SerialNo and PGMCount from it, so ReadConfig
        /// needs a prior successful Initialize.
        /// </summary>
        private PanelInfoEx _panelInfoEx;

        public bool IsConnected { get; private set; }
        public Version PanelVersion { get; private set; }
        public EVOHWType PanelType { get; private set; }
        public int EventBufferLength { get; private set; }
        public event NoticeEventHandler Notice;
        public event APIEventHandler EventReceived;

        /// <summary>
        /// A null message throws ArgumentNullException, so _parms is never null afterwards.
        /// </summary>
        internal ParadoxSDK(DRAREREX.Misc.Msg parms)
        {
            if (parms == null)
                throw new ArgumentNullException("parms");

            _panelId = parms.SourceIdAsInt32;
            _parms = parms;
        }

        #region IParadoxAPI Members
        #region Connection

        public void Initialize(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            // A baud rate of 0 falls back to 57600 in the settings below.
            int baudRate = _parms.GetParamAsInt32("baud_rate");
            PanelSettings panelSettings = new PanelSettings
            {
                SerialNo = _parms.GetParam("serial"),
                PanelType = _parms.GetParam("panel_type"),
                UserCode = _parms.GetParam("user_code"),
                ComType = _parms.GetParam("com_type"),
                IPAddress = _parms.GetParam("ip_address"),
                IPPort = _parms.GetParamAsInt32("ip_port"),
                ComPort = _parms.GetParamAsInt32("port"),
                BaudRate = baudRate == 0 ? 57600 : baudRate,
                MonitoringPollingEnabled = false
            };

            // Any existing connection under this panel id is dropped before connecting again,
            // which lets Initialize be repeated.
            ParadoxAPI.DisconnectFromPanel(_panelId);

            checkError(ParadoxAPI.ConnectToPanel(_panelId, panelSettings, 30));
            // Set before the info read, so if RetrievePanelInfo throws, IsConnected stays true and
            // Dispose still disconnects.
            IsConnected = true;

            token.ThrowIfCancellationRequested();
            checkError(ParadoxAPI.RetrievePanelInfo(_panelId, out _panelInfoEx));

            // Callbacks are installed only after connect and info retrieval succeed; assigning
            // these static properties replaces any handler set earlier.
            ParadoxAPI.ReceiveBufferedEvent = onBufferEvent;
            ParadoxAPI.ReceiveLiveEvent = onLiveEventEvent;
            ParadoxAPI.ConnectionStatusChanged = onConnectionStatusChangedEvent;
        }

        /// <summary>
        /// Only the exact status "DISCONNECTED" for this panel id clears IsConnected; no status
        /// sets it back to true.
        /// </summary>
        private void onConnectionStatusChangedEvent(int panelId, string status)
        {
            if (_panelId == panelId && status == "DISCONNECTED")
                IsConnected = false;
        }

        /// <summary>
        /// Buffered events are forwarded with IsLiveEvent left as AsAPIEvent produced it, unlike
        /// live events below; null events are dropped.
        /// </summary>
        private void onBufferEvent(int panelId, PanelEvent panelEvent)
        {
            if (panelEvent != null)
                EventReceived?.Invoke(this, new APIEventArgs(panelEvent.AsAPIEvent()));
        }

        /// <summary>
        /// A live event is dropped when either the panel event or its converted form is null.
        /// </summary>
        private void onLiveEventEvent(int panelId, PanelEvent panelEvent)
        {
            var apiEvent = panelEvent?.AsAPIEvent();
            if (apiEvent != null)
            {
                apiEvent.IsLiveEvent = true;
                EventReceived?.Invoke(this, new APIEventArgs(apiEvent));
            }
        }
        #endregion

        #region Area
        public void AreaDisarm(int number, CancellationToken token)
        {
            controlArea("Disarm", token, number);
        }

        public void AreaForceArm(int number, CancellationToken token)
        {
            controlArea("Force", token, number);
        }

        public void AreaInstantArm(int number, CancellationToken token)
        {
            controlArea("Instant", token, number);
        }

        public void AreaRegularArm(int number, CancellationToken token)
        {
            controlArea("Arm", token, number);
        }

        public void AreaStayArm(int number, CancellationToken token)
        {
            controlArea("Stay", token, number);
        }

        public void FullDisarm(CancellationToken token)
        {
            controlArea("Disarm", token, null);
        }

        public void FullForceArm(CancellationToken token)
        {
            controlArea("Force", token, null);
        }

        public void FullInstantArm(CancellationToken token)
        {
            controlArea("Instant", token, null);
        }

        public void FullRegularArm(CancellationToken token)
        {
            controlArea("Arm", token, null);
        }

        public void FullStayArm(CancellationToken token)
        {
            controlArea("Stay", token, null);
        }

        /// <summary>
        /// Passing null for the params array (as the Full* methods do) targets areas 1 to 8; for
        /// example FullStayArm sends "Stay" with items "1,2,3,4,5,6,7,8".
        /// </summary>
        private void controlArea(string command, CancellationToken token, params int[] numbers)
        {
            token.ThrowIfCancellationRequested();
            numbers = numbers ?? Enumerable.Range(1, 8).ToArray();
            controlObjects(ParadoxAPI.ControlArea, command, token, numbers);
        }
        #endregion

        #region Door
        public void ControlDoor(int number, DoorCmd cmd, int timerSeconds, CancellationToken token)
        {
            // One door per call; Items is the single door number as text.
            var panelControl = new PanelControl { Items = number.ToString() };

            switch (cmd)
            {
                case DoorCmd.Lock: panelControl.Command = "Lock"; break;
                case DoorCmd.UnlockSteady: panelControl.Command = "Unlock Steady"; break;
                case DoorCmd.UnlockPresetTime: panelControl.Command = "Unlock Preset Time"; break;
                // Only the custom-time unlock passes timerSeconds; other commands leave Timer
                // unset, and any other DoorCmd throws a plain Exception with the CmdNotSupported
                // text.
                case DoorCmd.UnlockCustomTime: panelControl.Command = "Unlock Custom Time"; panelControl.Timer = timerSeconds; break;
                default: throw new Exception(SdkResources.CmdNotSupported);
            }

            checkError(ParadoxAPI.ControlDoor(_panelId, panelControl));
        }
        #endregion

        #region Zone
        public void ZoneBypass(int number, bool onOff, CancellationToken token)
        {
            controlZone(onOff ? "Bypass" : "Unbypass", token, number);
        }

        public void ZoneClearAlarmMem(int number, CancellationToken token)
        {
            // Always throws ParadoxException with General severity; the number and token are not
            // used.
            throw new ParadoxException(SdkResources.CmdNotSupported, SeverityLevel.General);
        }

        private void controlZone(string command, CancellationToken token, params int[] numbers)
        {
            controlObjects(ParadoxAPI.ControlZone, command, token, numbers);
        }
        #endregion

        #region Config / Bus
        public System.Collections.BitArray MakeBusDump(CancellationToken token)
        {
            // Always throws ParadoxException with General severity.
            throw new ParadoxException(SdkResources.CmdNotSupported, SeverityLevel.General);
        }

        public ParadoxConfig ReadConfig(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            // The panel serial is parsed as hex, and a non-hex serial throws FormatException. Input
            // count is fixed at 8, as the low-level reader has it.
            ParadoxConfig config = new ParadoxConfig(int.Parse(_panelInfoEx.SerialNo, System.Globalization.NumberStyles.HexNumber), inputsCount: 8, pgmCount: _panelInfoEx.PGMCount);

            List<ModuleInfo> moduleInfos;
            // Module discovery takes no panel id, unlike the area, zone and door reads below.
            checkError(ParadoxAPI.DiscoverModules(out moduleInfos));

            token.ThrowIfCancellationRequested();

            List<PanelArea> panelAreas;
            checkError(ParadoxAPI.ReadAllAreas(_panelId, out panelAreas));

            token.ThrowIfCancellationRequested();

            List<PanelZone> panelZones;
            checkError(ParadoxAPI.ReadAllZones(_panelId, out panelZones));

            token.ThrowIfCancellationRequested();

            List<PanelDoor> panelDoors;
            checkError(ParadoxAPI.ReadAllDoors(_panelId, out panelDoors));

            token.ThrowIfCancellationRequested();
            
            // Areas are keyed by AreaNo; ToDictionary throws ArgumentException if two areas share
            // a number.
            var cfgAreas = panelAreas.Select(a => new ParadoxConfig.AreaInfo { Number = a.AreaNo, Name = a.AreaLabel }).ToDictionary(a => a.Number);
            config.Areas.AddRange(cfgAreas.Values);
            
            ParadoxConfig.AreaInfo linkedArea;
            // A zone is kept only when it is enabled and its ZonePartition matches a read area
            // number; it is then linked both into that area's Zones and into the flat config.Zones
            // list.
            foreach (var panelZone in panelZones.Where(z => z.ZoneEnabled && cfgAreas.TryGetValue(z.ZonePartition, out linkedArea)))
            {
                if (cfgAreas.TryGetValue(panelZone.ZonePartition, out linkedArea))
                {
                    var cfgZone = new ParadoxConfig.ZoneInfo { Number = panelZone.ZoneNo, AreaRef = linkedArea, Name = panelZone.ZoneLabel };
                    linkedArea.Zones.Add(cfgZone);
                    config.Zones.Add(cfgZone);
                }
            }

            // Devices are keyed by module serial parsed as hex; a non-hex serial throws
            // FormatException and two modules with the same serial throw ArgumentException.
            Dictionary<int, ParadoxConfig.DeviceInfo> cfgDevices = moduleInfos.Select(m => new ParadoxConfig.DeviceInfo { Number = m.ModuleNo, Serial = int.Parse(m.SerialNoString, System.Globalization.NumberStyles.HexNumber) }).ToDictionary(d => d.Serial);

            foreach (var panelDoor in panelDoors.Where(d => d.DoorEnabled))
            {
                int doorSerial = int.Parse(panelDoor.DoorSerialNo, System.Globalization.NumberStyles.HexNumber);
                // Enabled doors whose serial parses to 0 get no device.
                if (doorSerial == 0) continue;

                ParadoxConfig.DeviceInfo cfgDevice;
                // A door whose serial matches no discovered module gets a new device, numbered
                // with the door number, added under that serial.
                if (!cfgDevices.TryGetValue(doorSerial, out cfgDevice))
                {
                    cfgDevice = new ParadoxConfig.DeviceInfo { Serial = doorSerial, Number = panelDoor.DoorNo };
                    cfgDevices[doorSerial] = cfgDevice;
                }
                // A device holds one DoorRef, so a later enabled door with the same serial
                // overwrites an earlier one.
                cfgDevice.DoorRef = new ParadoxConfig.DoorInfo { Number = panelDoor.DoorNo, Name = panelDoor.DoorLabel };
            }

            config.Devices.AddRange(cfgDevices.Values);

            return config;
        }
        
        public void ReadBufferedEvents(CancellationToken token)
        {
            // Only the result code is checked; this method returns no events itself.
            checkError(ParadoxAPI.ReadBufferedEvents(_panelId, 0));
        }
        #endregion

        #region Misc
        public void WriteTime(DateTime dateTime, CancellationToken token)
        {
            checkError(ParadoxAPI.WriteDateTime(_panelId, dateTime));
        }

        public EvoState ReadState(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            EvoState evoState = new EvoState();

            PanelInfo panelInfo = new PanelInfo();
            checkError(ParadoxAPI.SystemTroubles(_panelId, out panelInfo));
            // Only the first status string of each trouble is used, and only the text before its
            // first colon is interpreted; for example "A:B" is looked up as "A".
            var troubles = panelInfo.PanelTrouble.Where(t => t.Status != null && t.Status.Length > 0 && !string.IsNullOrWhiteSpace(t.Status[0])).Select(t => Interpreter.Interpret(t.Status[0].Split(':')[0], Interpretation.SystemTrouble));
            // Blank interpretations are dropped and repeats removed.
            evoState.System = troubles.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToArray();

            token.ThrowIfCancellationRequested();
            // The same panelInfo variable is reused; the monitoring read replaces the trouble data
            // read above.
            checkError(ParadoxAPI.ReadMonitoringStatus(_panelId, out panelInfo));

            // Each area, zone and door state is stored under its ObjectNo, after interpretation,
            // blank removal and de-duplication.
            foreach (ObjectStatus objectStatus in panelInfo.AreaStatus)
                evoState.Areas[objectStatus.ObjectNo] = objectStatus.Status.Select(s => Interpreter.Interpret(s, Interpretation.AreaState)).Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToArray();

            foreach (ObjectStatus objectStatus in panelInfo.ZoneStatus)
                evoState.Zones[objectStatus.ObjectNo] = objectStatus.Status.Select(s => Interpreter.Interpret(s, Interpretation.ZoneState)).Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToArray();

            foreach (ObjectStatus objectStatus in panelInfo.DoorStatus)
                evoState.Doors[objectStatus.ObjectNo] = objectStatus.Status.Select(s => Interpreter.Interpret(s, Interpretation.DoorState)).Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToArray();

            return evoState;
        }
        #endregion

        #region Spr
        public void UpdateAccessLevel(int number, PdxLevel level, CancellationToken token)
        {
            checkError(ParadoxAPI.WriteAccessLevel(_panelId, PanelAccessLevel.Create(number, level)));
        }

        public void UpdateTimezone(int number, PdxTimeZone timezone, CancellationToken token)
        {
            checkError(ParadoxAPI.WriteSchedule(_panelId, PanelSchedule.Create(number, timezone)));
        }

        public void UpdateUser(int number, PdxUser user, CancellationToken token)
        {
            var panelUser = PanelUser.Create(number, user);
            // A null user marks the slot as unused while still writing it under the given number.
            panelUser.UserUsed = user != null;
            panelUser.UserCode = string.IsNullOrEmpty(panelUser.UserCode) ? "-" : panelUser.UserCode; // hack: user code cannot be empty string
            checkError(ParadoxAPI.WriteUser(_panelId, panelUser));
        }

        public void WriteFullSpr(PdxSprData fullSpr, CancellationToken token)
        {
            if (fullSpr == null)
                throw new ArgumentNullException("fullSpr");

            // The current schedules, access levels and users are read first so that only changed
            // entries are written below.
            List<PanelSchedule> existingSchedules;
            checkError(ParadoxAPI.ReadAllSchedules(_panelId, out existingSchedules));
            token.ThrowIfCancellationRequested();

            List<PanelAccessLevel> existingAccessLevels;
            checkError(ParadoxAPI.ReadAllAccessLevels(_panelId, out existingAccessLevels));
            token.ThrowIfCancellationRequested();

            List<PanelUser> existingUsers;
            checkError(ParadoxAPI.ReadAllUsers(_panelId, 300000, out existingUsers));
            token.ThrowIfCancellationRequested();

            // Empty interval, door and partition fields on the read entries are set to "0" before
            // the Contains comparisons below.
            existingSchedules.ForEach(s => { s.ScheduleDaysIntervalA = string.IsNullOrEmpty(s.ScheduleDaysIntervalA) ? "0" : s.ScheduleDaysIntervalA; s.ScheduleDaysIntervalB = string.IsNullOrEmpty(s.ScheduleDaysIntervalB) ? "0" : s.ScheduleDaysIntervalB; });
            existingAccessLevels.ForEach(l => { l.AccessLevelDoors = string.IsNullOrEmpty(l.AccessLevelDoors) ? "0" : l.AccessLevelDoors; });
            existingUsers.ForEach(u => { u.UserPartitionAccess = string.IsNullOrEmpty(u.UserPartitionAccess) ? "0" : u.UserPartitionAccess; });

            // Time zones and levels are numbered from 1 by array index; Contains drops any created
            // entry equal to one already on the panel.
            var upgrateTimezones = fullSpr.TimeZones.Select((tz, i) => PanelSchedule.Create(i + 1, tz)).Where(s => !existingSchedules.Contains(s)).ToList();
            var upgrateLevels = fullSpr.Levels.Select((l, i) => PanelAccessLevel.Create(i + 1, l)).Where(al => !existingAccessLevels.Contains(al)).ToList();
            // Users are numbered from 2, so fullSpr.Users[0] becomes panel user 2; UserNo - 2 on
            // the next line indexes back into fullSpr.Users.
            var upgradeUsers = fullSpr.Users.Select((u, i) => PanelUser.Create(i + 2, u)).Where(u => !existingUsers.Contains(u)).ToList();
            upgradeUsers.ForEach(u => u.UserUsed = (fullSpr.Users[u.UserNo - 2] != null)); // hack: checking before update does not work 
            upgradeUsers.ForEach(u => u.UserCode = string.IsNullOrEmpty(u.UserCode) ? "-" : u.UserCode); // hack: user code cannot be empty string

            // Writes go in this order: all time zones, then all access levels, then users, each
            // stage followed by a Notice message.
            foreach (PanelSchedule tz in upgrateTimezones)
            {
                token.ThrowIfCancellationRequested();
                checkError(ParadoxAPI.WriteSchedule(_panelId, tz));
            }

            Notice.Raise(this, ModuleResources.EvoSprTzWritten);

            foreach (PanelAccessLevel al in upgrateLevels)
            {
                token.ThrowIfCancellationRequested();
                checkError(ParadoxAPI.WriteAccessLevel(_panelId, al));
            }

            Notice.Raise(this, ModuleResources.EvoSprAlWritten);

            const int batchSize = 10;
            const int receivingTimeout = 60000;
            int doneItems = 0;
            int lastProgress = 0;

            // Users are written in batches of up to 10; for example 25 users go as 10, 10 and 5.
            for (int i = 0; i < upgradeUsers.Count; i += batchSize)
            {
                token.ThrowIfCancellationRequested();
                var batch = upgradeUsers.GetRange(i, Math.Min(batchSize, upgradeUsers.Count - i)).ToList();
                checkError(ParadoxAPI.WriteMultipleUsers(_panelId, batch, receivingTimeout));
                doneItems += batch.Count;

                // Notices fire only when the rounded percentage is a new multiple of 10: with 25
                // users the batches give 40, 80 and 100; with 15 users the first batch gives 67
                // (no notice) and the second 100.
                int progress = (int)Math.Round(doneItems * 100m / upgradeUsers.Count);
                if (progress % 10 == 0 && lastProgress != progress)
                {
                    lastProgress = progress;
                    Notice.Raise(this, string.Format(ModuleResources.EvoSprUserProgressFmt, lastProgress));
                }
            }

            Notice.Raise(this, ModuleResources.EvoSprUsrCompleted);
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Shared by area and zone control: numbers are de-duplicated and sorted into a comma list,
        /// so {3, 1, 3} is sent as "1,3".
        /// </summary>
        private void controlObjects(Func<int, PanelControl, int> apiFunc, string command, CancellationToken token, params int[] numbers)
        {
            token.ThrowIfCancellationRequested();
            int result = apiFunc(_panelId, new PanelControl { Command = command, Items = string.Join(",", numbers.Distinct().OrderBy(n => n)) });
            checkError(result);
        }
        #endregion
        #endregion

        /// <summary>
        /// On failure the code is turned into its API name, then replaced by the resource
        /// "SDK_CODE_" plus that name when one exists, otherwise the name itself is the message.
        /// </summary>
        private void checkError(int resultCode)
        {
            if (!ParadoxAPI.Succeeded(resultCode))
            {
                string errorText = ParadoxAPI.GetResultCode(resultCode);
                errorText = SdkResources.ResourceManager.GetString("SDK_CODE_" + errorText) ?? errorText;
                var level = SeverityLevel.General;

                // The listed codes exceed int.MaxValue, so the code is compared as uint; these
                // codes give NeedReconnect, every other failure gives General.
                switch ((uint)resultCode)
                {
                    case 2181039115: // Xport error
                    case 2181039116:
                    case 2181039117:
                    case 2181048834: // communications error
                    case 2181048840:
                    case 2181048844:
                    case 2181048846:
                    case 2181048848:
                    case 2181048883: // SDK_RETURN_RS232_COMMUNICATION_ERROR
                        level = SeverityLevel.NeedReconnect;
                        break;
                }

                throw new ParadoxException(errorText, level);
            }
        }

        /// <summary>
        /// The flag is set first so repeated calls do nothing; the buffered and live callbacks are
        /// cleared on every first call, but the panel is disconnected only when disposing and still
        /// connected.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                _isDisposed = true;

                ParadoxAPI.ReceiveBufferedEvent = null;
                ParadoxAPI.ReceiveLiveEvent = null;

                if (disposing && IsConnected)
                    ParadoxAPI.DisconnectFromPanel(_panelId);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because disposal has already run.
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Array sizes come from the ParadoxSpr constants; WriteFullSpr numbers entries by their index
    /// in these arrays.
    /// </summary>
    internal class PdxSprData : ICloneable
    {
        internal PdxTimeZone[] TimeZones { get; private set; }
        internal PdxLevel[] Levels { get; private set; }
        internal PdxUser[] Users { get; private set; }

        internal PdxSprData()
        {
            TimeZones = new PdxTimeZone[ParadoxSpr.NUM_OF_TIMEZONES];
            Levels = new PdxLevel[ParadoxSpr.NUM_OF_LEVELS];
            Users = new PdxUser[ParadoxSpr.NUM_OF_USERS];
        }

        /// <summary>
        /// Fills new arrays of the same sizes, so replacing an entry in the copy leaves this
        /// instance's arrays unchanged.
        /// </summary>
        public object Clone()
        {
            PdxSprData copy = new PdxSprData();
            Array.Copy(TimeZones, copy.TimeZones, copy.TimeZones.Length);
            Array.Copy(Levels, copy.Levels, copy.Levels.Length);
            Array.Copy(Users, copy.Users, copy.Users.Length);
            return copy;
        }
    }
}
