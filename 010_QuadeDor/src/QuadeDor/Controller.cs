/*
 * Drives one networked access-control device: it builds a protocol runtime from its parameters,
 * keeps that runtime's run loop going, and pushes the people, access-level and time-zone data from
 * SPR to the device. Restart is the main entry point: it cancels the token of the running loop and
 * chains a new RunAsync after the old _task, so that loops do not overlap. SPR change events are
 * queued on _dynamicTask and turned into add, edit or remove calls on the runtime. Operator
 * actions arrive through onMessageAsync and are registered in _cmds while they run. Event cursors
 * are kept as strings in a per-instance registry subkey.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using DebugForm;
using DRAREREX;
using JaldeRen;
using DRAREREX.Misc;
using QuadeDor.Protocol;

namespace QuadeDor
{
    internal class Controller : CommonTreeBase
    {
        #region Const
        /// <summary>
        /// Upper limit on the text of an error message: a 600-character "[id] name error" string is
        /// cut to its first 510 characters before SendMessage.
        /// </summary>
        private const int PARAM_0_MAX_LENGTH = 510;
        #endregion Const

        #region Fields
        /// <summary>
        /// Token for the current RunAsync loop; Restart and release cancel it, and Restart replaces
        /// it.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Tail of the chain of runtime loops; each Restart appends the next loop to it.
        /// </summary>
        private Task _task;
        /// <summary>
        /// Tail of the chain of queued SPR change pushes.
        /// </summary>
        private Task _dynamicTask;
        #endregion Fields

        #region Properties

        internal IMelnonexProtocol Protocol { get; private set; }

        internal IMelnonexRuntime Runtime { get; private set; }

        internal int NumAccessCtrl => DrarerexParams.GetParamAsInt32("num_access_ctrl");

        internal bool DynamicEnabled => DrarerexParams.GetParamAsBool("spr_dynamic");

        /// <summary>
        /// Combines core type, core id and the "guid" parameter, so each controller gets its own
        /// registry subkey for the values below.
        /// </summary>
        internal string RegKey =>
            $"Melnonex\\{CoreType}_{CoreId}_{DrarerexParams.GetParamAsGuid("guid")}";

        internal long LastEvent
        {
            // Reads back as -1 when nothing has been stored yet.
            get { return long.Parse(DRAREREXRegInfo.GetValue(RegKey, "LastEvent", "-1")); }
            set { DRAREREXRegInfo.SetValue(RegKey, "LastEvent", value.ToString()); }
        }

        internal long LastAccessEvent
        {
            get { return long.Parse(DRAREREXRegInfo.GetValue(RegKey, "LastAccessEvent", "-1")); }
            set { DRAREREXRegInfo.SetValue(RegKey, "LastAccessEvent", value.ToString()); }
        }

        internal DateTime LastAlarmEventTime
        {
            get
            {
                // The value is stored with DateTime.ToString and read with DateTime.Parse, both in
                // the current culture; when nothing is stored, the default DateTime's text is
                // parsed.
                return DateTime.Parse(
                    DRAREREXRegInfo.GetValue(RegKey, "LastAlarmEventTime", new DateTime().ToString()));
            }
            set { DRAREREXRegInfo.SetValue(RegKey, "LastAlarmEventTime", value.ToString()); }
        }

        internal DateTime LastAccessEventTime
        {
            get
            {
                return DateTime.Parse(
                    DRAREREXRegInfo.GetValue(RegKey, "LastAccessEventTime", new DateTime().ToString()));
            }
            set { DRAREREXRegInfo.SetValue(RegKey, "LastAccessEventTime", value.ToString()); }
        }

        #region Parameters

        /// <summary>
        /// The parameters below are read from DrarerexParams on every access and are not cached.
        /// </summary>
        public string IP => DrarerexParams.GetParam("ip");
        public int Port => DrarerexParams.GetParamAsInt32("port");
        public string Mask => DrarerexParams.GetParam("mask");
        public string Gate => DrarerexParams.GetParam("gate");
        public string Serial => DrarerexParams.GetParam("serial");
        public string Type => DrarerexParams.GetParam("devtype");
        public string Model => DrarerexParams.GetParam("devmodel");
        public string MAC => DrarerexParams.GetParam("mac");
        /// <summary>
        /// Reads the parameter key "carantine_mode" exactly as spelled.
        /// </summary>
        internal bool IsQuarantineMode => DrarerexParams.GetParamAsBool("carantine_mode");

        #endregion Parameters

        #endregion Properties

        #region Constructors
        /// <summary>
        /// The value read from the "\Melnonex\LastEvent" key is not kept. Both tasks start out
        /// completed, so the first ContinueWith on either runs at once.
        /// </summary>
        internal Controller(Msg prms) : base(prms)
        {
            DRAREREXRegInfo.GetValue(@"\Melnonex\LastEvent",
                $"{CoreType}_{CoreId}_{prms.GetParamAsGuid("guid")}", "-1");
            _cts = new CancellationTokenSource();
            _task = Task.FromResult(0);
            _dynamicTask = Task.FromResult(0);

            SPR.OnTimeZoneDynamic += SPR_OnTimeZoneDynamic;
            SPR.OnLevelDynamic += SPR_OnLevelDynamic;
            SPR.OnUserDynamic += SPR_OnUserDynamic;
            initExtentionManager();
        }
        protected override void onInit(Msg message)
        {
            base.onInit(message);
            // Creates this instance's subkey under HKLM before the properties above read or write
            // it; the returned key handle is disposed at once.
            Registry.LocalMachine.CreateSubKey($@"{DRAREREXRegInfo.DRAREREXRegKey}\{RegKey}")?.Dispose();

            UpdateState("DISCONNECTED");
        }
        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);

            // Any parameter change rebuilds the protocol and runtime, so new ip, port or protocol
            // values take effect.
            Restart();
        }
        protected override async Task onMessageAsync(Msg message)
        {
            // Actions not listed here are ignored.
            switch (message.Action)
            {
                case "WRITE_USERS_DEVICE":
                    await WriteAllSpr();
                    break;
                case "CLEAR_AC_LOG":
                    await ClearACLog();
                    break;
                case "CLEAR_ALARM_LOG":
                    await ClearAlarmLog();
                    break;
                case "SYNC_TIME":
                    await SyncTime();
                    break;
                case "UPDATE_DEVICE_INFO":
                    var deviceInfo = await Runtime.GetDeviceInfo();
                    var devCaps = Runtime.ACCaps;
                    // A missing capability set is treated as zero channels, so no doors are
                    // created.
                    int numAccessCtrl = devCaps?.Channels ?? 0;
                    var d = deviceInfo.ToDictionary();
                    d["num_access_ctrl"] = numAccessCtrl;
                    UpdateObject(d);

                    for (int i = 0; i < numAccessCtrl; i++)
                    {
                        // The loop index is copied into a local variable for the lambda. Each
                        // channel number 0..n-1 without a Door child gets one: with 4 channels and
                        // doors 0 and 2 present, doors 1 and 3 are created from the device's door
                        // settings.
                        int lambdasI = i;
                        if (FindFirstChild<Door>(door => door.DoorNumber == lambdasI) == null)
                        {
                            var doorSettings = await Runtime.GetDoorSettings(i);
                            d = doorSettings.ToDictionary();
                            d["number"] = i;
                            CreateObject("MELNONEX_DOOR", CoreId, d);
                        }
                    }
                    break;
            }
        }
        protected override void onEnable(Msg message)
        {
            base.onEnable(message);

            // The handlers are attached in the constructor too and dropped on disable: attached once.
            SPR.OnTimeZoneDynamic -= SPR_OnTimeZoneDynamic;
            SPR.OnLevelDynamic -= SPR_OnLevelDynamic;
            SPR.OnUserDynamic -= SPR_OnUserDynamic;
            SPR.OnTimeZoneDynamic += SPR_OnTimeZoneDynamic;
            SPR.OnLevelDynamic += SPR_OnLevelDynamic;
            SPR.OnUserDynamic += SPR_OnUserDynamic;
            Restart();
        }
        protected override void onDisable()
        {
            // Stops the loop and detaches from SPR, but keeps the registry value, unlike onDelete.
            release(false);
            base.onDisable();
        }
        protected override void onDelete()
        {
            release(true);
            base.onDelete();
        }
        public override void Release()
        {
            release(false);
            base.Release();
        }
        private void release(bool delete)
        {
            // Task.WhenAny completes when _task completes, even if it faulted, so Wait blocks
            // until the loop ends without rethrowing its exception.
            _cts.Cancel();
            Task.WhenAny(_task).Wait();

            SPR.OnTimeZoneDynamic -= SPR_OnTimeZoneDynamic;
            SPR.OnLevelDynamic -= SPR_OnLevelDynamic;
            SPR.OnUserDynamic -= SPR_OnUserDynamic;

            if (delete)
            {
                // Only on deletion is the value for this instance's "\Melnonex\LastEvent" entry
                // overwritten with an empty string.
                DRAREREXRegInfo.SetValue(@"\Melnonex\LastEvent",
                    $"{CoreType}_{CoreId}_{DrarerexParams.GetParamAsGuid("guid")}", string.Empty, true);
            }
        }
        #endregion Constructors

        #region Methods

        internal void Restart()
        {
            // The old loop is cancelled even when the controller is disabled, so disabling via
            // parameters also stops it.
            _cts.Cancel();
            if (Disabled)
                return;

            var proto = DrarerexParams.GetProtocol();

            try
            {
                Protocol = MelnonexProtocol.Create(proto);
                Runtime = Protocol.CreateRuntime();
                Runtime.Initialize(this);
            }
            catch (Exception e)
            {
                // Construction errors are reported but not rethrown; the code after the catch
                // still runs.
                SendMessage("SYSTEM_MESSAGE", e.Message);
            }
            // The token and the runtime are captured in locals, so the continuation uses the ones
            // from this call even if a later Restart replaces the fields. The new loop starts only
            // after the previous _task has finished.
            var cts = _cts = new CancellationTokenSource();
            var runtime = Runtime;
            _task = _task.ContinueWith(_ => runtime.RunAsync(cts.Token)).Unwrap();
        }

        internal async Task SyncTime()
        {
            // Marks the command as running. Only an entry added by this call is removed in
            // finally, so an entry that was already present stays.
            bool added = _cmds.TryAdd("SYNC_TIME", DrarerexParams);
            try
            {
               await Runtime.SyncDeviceTime();
            }
            finally
            {
                if (added)
                {
                    Msg msg;
                    _cmds.TryRemove("SYNC_TIME", out msg);
                }
            }
        }
        #region spr
        private void SPR_OnTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            // Nothing is sent to the device while "spr_dynamic" is off. Otherwise the push is
            // appended to _dynamicTask as a continuation.
            if (DynamicEnabled)
                _dynamicTask = _dynamicTask.ContinueWith(_ => onTimezoneDynamicAsync(e.ObjOld, e.ObjNew));
        }
        private void SPR_OnLevelDynamic(object sender, DynamicArgs<Level> e)
        {
            if (DynamicEnabled)
                _dynamicTask = _dynamicTask.ContinueWith(_ => onLevelDynamicAsync(e.ObjOld, e.ObjNew));
        }
        private void SPR_OnUserDynamic(object sender, DynamicArgs<User> e)
        {
            if (DynamicEnabled)
                _dynamicTask = _dynamicTask.ContinueWith(_ => onUserDynamicAsync(e.ObjOld, e.ObjNew));
        }
        private async Task onTimezoneDynamicAsync(Timezone oldTz, Timezone newTz)
        {
            // A null new time zone means it was deleted, so the old number is cleared on the
            // device.
            if (newTz != null)
            {
                await Runtime.SetTimeZone(newTz.Number, newTz);
            }
            else
            {
                await Runtime.SetTimeZone(oldTz.Number, null);
            }
        }
        private async Task onLevelDynamicAsync(Level oldLevel, Level newLevel)
        {
            // Levels that were just created or deleted are not handled here; only edits are.
            if (oldLevel == null || newLevel == null)
                return;

            // Only unblocked users who currently hold this level number are rechecked.
            var users = SPR.IntellectUsers.Values
                .Where(u => u.ActiveLevelIds.Contains(newLevel.Number) && !u.IsBlocked);
            foreach (var user in users)
            {
                // The user's door map is built from SprParser's current levels. `contains` tells
                // whether the old version of the level covered any of this controller's doors.
                var oldDoorToTimesection = getDoorToTimesection(user);
                bool contains = FindAllChildren<Door>()
                    .Any(d => oldLevel.AccessPoints.Any(ap => ap.Id == d.CoreId && ap.Type == d.CoreType));
                bool any = oldDoorToTimesection.Count > 0;
                string okAction = null;
                string errAction = null;
                try
                {
                    // If the old level covered a door and the user now has no doors, the user is
                    // removed. If the user now has doors the old level did not cover, the user is
                    // added. If both hold, the user is edited. If neither holds, nothing is sent
                    // and no message goes out.
                    if (contains && !any)
                    {
                        okAction = "USER_REMOVED";
                        errAction = "USER_REMOVE_ERROR";
                        await Runtime.RemoveUser(user);
                    }
                    else if (!contains && any)
                    {
                        okAction = "USER_ADDED";
                        errAction = "USER_ADD_ERROR";
                        await AddUser(user, oldDoorToTimesection);
                    }
                    else if (contains && any)
                    {
                        okAction = "USER_EDITED";
                        errAction = "USER_EDIT_ERROR";
                        await UpdateUser(user, oldDoorToTimesection);
                    }

                    if (okAction != null)
                        SendMessage(okAction, $"[{user.Id}] {user.Name}");
                }
                catch (Exception e)
                {
                    string s = $"[{user.Id}] {user.Name} {e.Message}";
                    s = s.Length > PARAM_0_MAX_LENGTH ? s.Substring(0, PARAM_0_MAX_LENGTH) : s;
                    SendMessage(errAction, s);
                    // Rethrowing ends the loop, so the users not yet handled are skipped and Save
                    // is not reached.
                    throw;
                }
            }

            // Changes for all users are saved once at the end.
            await Runtime.Save();
        }
        private async Task onUserDynamicAsync(User oldUser, User newUser)
        {
            // For messages, the new user is used, or the old one on deletion. A null user gives an
            // empty door map.
            var user = newUser ?? oldUser;
            string errAction = null;
            Dictionary<int, int> doorToTimesection = getDoorToTimesection(newUser);
            Dictionary<int, int> oldDoorToTimesection = getDoorToTimesection(oldUser);
            try
            {
                string okAction;
                // Add when the old user had no effective access (absent, blocked or no doors) and
                // the new user has it. For example, an unblocked user with one door is added on
                // unblock.
                if ((oldUser == null || oldUser.IsBlocked || oldDoorToTimesection.Count == 0) &&
                    (newUser != null && !newUser.IsBlocked && doorToTimesection.Count > 0))
                {
                    okAction = "USER_ADDED";
                    errAction = "USER_ADD_ERROR";
                    await AddUser(newUser, doorToTimesection);
                }
                else if (newUser == null || newUser.IsBlocked || doorToTimesection.Count == 0)
                {
                    okAction = "USER_REMOVED";
                    errAction = "USER_REMOVE_ERROR";
                    await Runtime.RemoveUser(oldUser);
                }
                else
                {
                    okAction = "USER_EDITED";
                    errAction = "USER_EDIT_ERROR";
                    await Runtime.UpdateUser(newUser, doorToTimesection);
                }
                // Each single change is saved at once, before the success message is sent.
                await Runtime.Save();
                SendMessage(okAction, $"[{user.Id}] {user.Name}");
            }
            catch (Exception e)
            {
                string s = $"[{user.Id}] {user.Name} {e.Message}";
                s = s.Length > PARAM_0_MAX_LENGTH ? s.Substring(0, PARAM_0_MAX_LENGTH) : s;
                SendMessage(errAction, s);
                throw;
            }
        }

        /// <summary>
        /// Maps door number to device time section for this controller's Door children. Doors
        /// reached by none of the user's levels are left out.
        /// </summary>
        private Dictionary<int, int> getDoorToTimesection(User user)
        {
            var doorToTimesection = new Dictionary<int, int>();
            if (user == null)
                return doorToTimesection;

            foreach (var door in FindAllChildren<Door>())
            {
                // A "never" user gets an empty map, which the callers treat as having no access.
                if (user.IsNeverLevel)
                    continue;

                if (user.IsAlwaysLevel)
                {
                    // An "always" user gets every door with the time section converted from -1.
                    doorToTimesection[door.DoorNumber] = (-1).TimezoneToTimesection();
                }
                else
                {
                    var levels = SprParser.Get()
                        .GetLevels(user, true);

                    foreach (var level in levels)
                    {
                        // The first level with an access point matching the door's CoreId and
                        // CoreType wins. For example, if door 1 is in a level with time zone 5,
                        // the map gets 1 → 5.TimezoneToTimesection().
                        var ap = level.AccessPoints.FirstOrDefault(p => p.Id == door.CoreId &&
                            p.Type == door.CoreType);
                        if (ap != null)
                        {
                            doorToTimesection[door.DoorNumber] = ap.TimeZone.TimezoneToTimesection();
                            break;
                        }
                    }
                }
            }
            return doorToTimesection;
        }

        internal async Task WriteAllSpr()
        {
            bool cmd = _cmds.TryAdd("WRITE_USERS_DEVICE", null);
            Trace.TraceInformation($"melnonex:{CoreType}:{CoreId} WriteAllSpr()");
            try
            {
                // Full rewrite: the user table on the device is cleared first, and there is a
                // fixed 10-second pause before the time zones are written.
                await Runtime.RemoveAllUsers();
                Trace.TraceInformation($"melnonex:{CoreType}:{CoreId} WriteAllSpr()->RemoveAllUsers(): OK");

                await Task.Delay(TimeSpan.FromSeconds(10));

                int tzNumber = 0;
                try
                {
                    // tzNumber tracks the time zone being written, so the error message names the
                    // one that failed. Numbers -2 and -1 are cleared first, then every SPR time
                    // zone is written.
                    tzNumber = -2;
                    await Runtime.SetTimeZone(-2, null);
                    Trace.TraceInformation($"melnonex:{CoreType}:{CoreId} WriteAllSpr()->SetTimeZone({-2}): OK");
                    tzNumber = -1;
                    await Runtime.SetTimeZone(-1, null);
                    Trace.TraceInformation($"melnonex:{CoreType}:{CoreId} WriteAllSpr()->SetTimeZone({-1}): OK");

                    foreach (var tz in SPR.IntellectTimeZones.Values)
                    {
                        tzNumber = tz.Number;
                        await Runtime.SetTimeZone(tz.Number, tz);
                        Trace.TraceInformation($"melnonex:{CoreType}:{CoreId} WriteAllSpr()->SetTimeZone({tz.Number}): OK");
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError($"melnonex:{CoreType}:{CoreId} WriteAllSpr()->SetTimeZone({tzNumber}): {e.Message}");
                    SendMessage("TZ_ADD_ERROR", $"TimeZoneID: {tzNumber}; {e.Message}");
                    // A time-zone failure aborts the whole write; the users are not written.
                    throw;
                }


                int count = 0;

                // Users are written in name order. Blocked users and users without doors are
                // skipped.
                var users = SPR.IntellectUsers.Values.OrderBy(u => u.Name);
                foreach (var user in users)
                {
                    var doorToTimesection = getDoorToTimesection(user);

                    if (user.IsBlocked || doorToTimesection.Count == 0)
                        continue;
                    try
                    {
                        await AddUser(user, doorToTimesection);
                        Trace.TraceInformation($"melnonex:{CoreType}:{CoreId} WriteAllSpr()->AddUser({user.Id}): OK");
                        count++;
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError($"melnonex:{CoreType}:{CoreId} WriteAllSpr()->AddUser({user.Id}): {e.Message}");
                        SendMessage("USER_ADD_ERROR", $"UserID: {user.Id}; {e.Message}");
                    }
                }
                await Runtime.Save();
                // The number of users written is reported through a resource format string.
                SendMessage("SYSTEM_MESSAGE", string.Format(run.Properties.Resources.WriteUsersResultFmt, count));
            }
            finally
            {
                if (cmd)
                {
                    Msg msg;
                    _cmds.TryRemove("WRITE_USERS_DEVICE", out msg);
                }
            }
        }
        
        /// <summary>
        /// The user is written first and its error goes to the caller. The photo upload is in its
        /// own try block, so a photo failure is only reported and does not fail the add.
        /// </summary>
        internal async Task AddUser(User user, Dictionary<int, int> doorToTimesection)
        {
            await Runtime.AddUser(user, doorToTimesection);
            try
            {
                string bmpFile = Path.Combine(DRAREREX.AppSetting.IntellectRoot.Root, @"Bmp\Person",
                    $@"{user.Id}.bmp");
                var devCaps = Runtime.ACCaps;
                // The photo is sent only if the "Bmp\Person\{id}.bmp" file exists under the
                // Intellect root and the device reports capabilities with Generation above 0 and
                // the FaceAuth flag set.
                if (File.Exists(bmpFile) && devCaps != null && devCaps.Generation > 0 &&
                    devCaps.Features.HasFlag(ACFeatures.FaceAuth))
                {
                    await Runtime.SetUserPhoto(user.Id.ToString(), bmpFile);
                }
            }
            catch (Exception e)
            {
                SendMessage("SYSTEM_MESSAGE", e.Message);
            }
        }
        internal async Task UpdateUser(User user, Dictionary<int, int> doorToTimesection)
        {
            await Runtime.UpdateUser(user, doorToTimesection);
            // Unlike in AddUser, the path is built before the try block, so only errors from the
            // capability check and the upload are turned into messages.
            string bmpFile = Path.Combine(DRAREREX.AppSetting.IntellectRoot.Root, @"Bmp\Person",
                        $@"{user.Id}.bmp");
            try
            {
                var devCaps = Runtime.ACCaps;
                if (File.Exists(bmpFile) && devCaps != null && devCaps.Generation > 0 &&
                    devCaps.Features.HasFlag(ACFeatures.FaceAuth))
                {
                    await Runtime.SetUserPhoto(user.Id.ToString(), bmpFile);
                }
            }
            catch (Exception e)
            {
                SendMessage("SYSTEM_MESSAGE", e.Message);
            }
        }
        #endregion spr

        internal async Task ClearACLog()
        {
            // Registers the command the same way SyncTime does; the entry is removed only if this
            // call added it.
            bool cmd = _cmds.TryAdd("CLEAR_AC_LOG", null);
            try
            {
                await Runtime.ClearACLog();
            }
            finally
            {
                if (cmd)
                {
                    Msg msg;
                    _cmds.TryRemove("CLEAR_AC_LOG", out msg);
                }
            }
        }
        internal async Task ClearAlarmLog()
        {
            // Same registration pattern as ClearACLog, for the alarm log.
            bool cmd = _cmds.TryAdd("CLEAR_ALARM_LOG", null);
            try
            {
                await Runtime.ClearAlarmLog();
            }
            finally
            {
                if (cmd)
                {
                    Msg msg;
                    _cmds.TryRemove("CLEAR_ALARM_LOG", out msg);
                }
            }
        }
        #endregion Methods
    }
}
