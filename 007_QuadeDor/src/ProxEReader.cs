/*
 * Connects tree-node settings and parser events to one SDK reader device, which is attached later
 * through InitAbstarctDevice and stored in _abstractReader. onMessage maps text actions to config
 * read and write, card-list upload, card scan and relay commands. Change events for users and
 * levels from the JaldeRen.SprParser singleton become queued write or remove reactions on the
 * parent Controller. System settings travel as id/value pairs whose ids are offset by the reader's
 * Number, and I/O rules map to indexed "IO.*" keys. Every message handler and both event handlers
 * return early while no device is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TorlaRel;
using TorlaRel.DeviceSDK;
using QuadeDor.bsveins_run.Properties;

namespace QuadeDor
{
    class ProxEReader : BsTreeBase
    {
        #region Subsystem constants

        /// <summary>
        /// Offsets added to the reader's base id ((Number + 1) &lt;&lt; 7) to form system parameter
        /// ids: RdrSerial is 10, the next three follow at 11 to 13, RdrCardLength restarts at 15
        /// (16 and 17 follow), and MiniIdentType restarts at 19 through MiniRfidEnabled at 25, so
        /// offsets 14 and 18 have no name.
        /// </summary>
        private enum ReaderParams : int
        {
            RdrSerial = 10,
            RdrType,
            RdrDirection,
            RdrPassSensor,
            RdrCardLength = 15,
            RdrCloseMode,
            RdrTriggerMode,
            MiniIdentType = 19,
            MiniSensorType,
            MiniScanFar,
            MiniScanFingerRotate,
            MiniScanSpeed,
            MiniSensitivity,
            MiniRfidEnabled,
        }

        #endregion

        internal uint Serial = 0;

        /// <summary>
        /// Reader index that selects the block of parameter ids, e.g. Number 0 gives base 128 and
        /// Number 1 gives base 256.
        /// </summary>
        private int Number;
        /// <summary>
        /// Stays null until InitAbstarctDevice runs; while null, messages answer with
        /// NoConnectionToReader and dynamic events are dropped.
        /// </summary>
        private AbstractDevice _abstractReader = null;

        public ProxEReader(DRAREREX.Misc.Msg prms)
            : base(prms)
        {
            Number = prms.GetParamAsInt32("number");
            Serial = (uint)prms.GetParamAsInt32("serial");
        }

        /// <summary>
        /// Both handlers are subscribed unconditionally; each one checks the "acs_dynamic" flag and
        /// the device itself when it fires.
        /// </summary>
        protected override void onInit(DRAREREX.Misc.Msg message)
        {
            JaldeRen.SprParser.Get().OnUserDynamic += onUserDynamic;
            JaldeRen.SprParser.Get().OnLevelDynamic += onLevelDynamic;
        }

        /// <summary>
        /// Only acts when the root's "acs_dynamic" equals 1. A non-null ObjNew is a create or
        /// change, and the old record is queued for removal before the new one is written. A null
        /// ObjNew with a non-null ObjOld is a deletion.
        /// </summary>
        private void onUserDynamic(object sender, JaldeRen.DynamicArgs<JaldeRen.User> e)
        {
            if (GetParent<Root>().DrarerexParams.GetParamAsInt32("acs_dynamic") != 1
                || _abstractReader == null)
                return;

            Controller ctrl = GetParent<Controller>();

            if (e.ObjNew != null)
            {
                DSDK_USER_DATA userData = new DSDK_USER_DATA();

                if (e.ObjOld != null
                    && ctrl.tryGetUserData(e.ObjOld, out userData, CoreId, CoreType))
                    ctrl.AddReact(new DeviceReactSDK(this, DeviceCommands.USER_REMOVE, userData));

                if (ctrl.tryGetUserData(e.ObjNew, out userData, CoreId, CoreType))
                {
                    List<DSDK_USER_TEMPLATE> userTmpls = new List<DSDK_USER_TEMPLATE>();

                    if (_abstractReader.Type == DSDKTypes.DSDK_Type_Torlarel_Mini)
                        userTmpls = ctrl.getUserFingerSDK(e.ObjNew);

                    // && binds tighter than ||, so this is two checks: Begin still ahead, or
                    // Expired already past. Returning here skips only the write, so for a changed
                    // user any USER_REMOVE queued above still goes out and the user ends up
                    // removed.
                    if (e.ObjNew.Begin.HasValue && DateTime.Now < e.ObjNew.Begin
                        || e.ObjNew.Expired.HasValue && DateTime.Now > e.ObjNew.Expired)
                        return;

                    ctrl.AddReact(new DeviceReactSDK(this, DeviceCommands.USER_WRITE, userData, userTmpls));
                }
            }
            else
                if (e.ObjOld != null)
                {
                    DSDK_USER_DATA rdrUser = new DSDK_USER_DATA();

                    if (ctrl.tryGetUserData(e.ObjOld, out rdrUser, CoreId, CoreType))
                        ctrl.AddReact(new DeviceReactSDK(this, DeviceCommands.USER_REMOVE, rdrUser));
                }
        }

        /// <summary>
        /// Reacts only to level edits (both old and new present) where this reader's access point,
        /// matched on CoreType and CoreId, appears in the old or the new access point list. Every
        /// user holding the level's Number among ActiveLevelIds is then rewritten, or removed when
        /// no device record can be built.
        /// </summary>
        private void onLevelDynamic(object sender, JaldeRen.DynamicArgs<JaldeRen.Level> e)
        {
            if (GetParent<Root>().DrarerexParams.GetParamAsInt32("acs_dynamic") != 1
                || _abstractReader == null)
                return;

            if (e.ObjOld == null || e.ObjNew == null)
                return;

            if (e.ObjOld.AccessPoints.FirstOrDefault(ap => ap.Type == CoreType && ap.Id == CoreId) == null
                && e.ObjNew.AccessPoints.FirstOrDefault(ap => ap.Type == CoreType && ap.Id == CoreId) == null)
                return;

            // Reactions are gathered first and handed to the controller together after the loop.
            List<DeviceReactSDK> reactList = new List<DeviceReactSDK>();
            JaldeRen.SprParser sprParser = JaldeRen.SprParser.Get();
            Controller ctrl = GetParent<Controller>();

            foreach (var user in sprParser.IntellectUsers.Values)
            {
                if (!user.ActiveLevelIds.Contains(e.ObjNew.Number))
                    continue;

                DSDK_USER_DATA userData = new DSDK_USER_DATA();
                if (ctrl.tryGetUserData(user, out userData, CoreId, CoreType))
                {
                    List<DSDK_USER_TEMPLATE> userTmpls = new List<DSDK_USER_TEMPLATE>();

                    if (_abstractReader.Type == DSDKTypes.DSDK_Type_Torlarel_Mini)
                        userTmpls = ctrl.getUserFingerSDK(user);

                    reactList.Add(new DeviceReactSDK(this, DeviceCommands.USER_WRITE, userData, userTmpls));
                }
                else if (e.ObjOld != null)
                {
                    // Builds the removal uid by hand. With no cards, the user Id is parsed as a
                    // number. With cards, the first card gives facility << 16 | code, e.g.
                    // facility "12", code "345" gives 12 * 65536 + 345 = 786777. If parsing fails,
                    // uid keeps the value left by tryGetUserData.
                    UInt32 uid = 0;

                    if (user.Cards.Count == 0 && UInt32.TryParse(user.Id, out uid))
                        userData.uid = uid;
                    else if (user.Cards.Count > 0)
                    {
                        UInt16 facility_code = 0, user_code = 0;

                        if (UInt16.TryParse(user.Cards.First().Facility, out facility_code)
                            && UInt16.TryParse(user.Cards.First().Code, out user_code))
                            userData.uid = (uint)facility_code << 16 | user_code;
                    }

                    reactList.Add(new DeviceReactSDK(this, DeviceCommands.USER_REMOVE, userData));
                }
            }

            // Записать найденные карты пользователей в контроллер доступа (реакции)
            if (reactList.Count > 0)
                reactList.ForEach(pr => ctrl.AddReact(pr));
        }

        /// <summary>
        /// Actions not listed below are ignored. When no device is attached, readerIsNull reports
        /// that and no action runs.
        /// </summary>
        protected override void onMessage(DRAREREX.Misc.Msg message)
        {
            if (readerIsNull()) return;

            switch (message.Action)
            {
                case "GET_INFO":
                    getUserCount();
                    break;
                case "READ_CONFIG":
                    readConfig();
                    break;
                case "WRITE_CONFIG":
                    writeConfig();
                    break;
                case "CTRL_INIT":
                    initReader();
                    break;
                case "WRITE_SPR":
                    writeSPR();
                    break;
                case "BEGIN_READ_CARD":
                    scanCard();
                    break;
                case "RELAY_ON":
                    _abstractReader.OpenRelay();
                    break;
                case "RELAY_OFF":
                    _abstractReader.CloseRelay();
                    break;
                case "SET_IO":
                    writeIoConfig();
                    break;
            }
        }

        /// <summary>
        /// Queues a full user read-back through the controller, and does nothing when there is no
        /// Controller parent.
        /// </summary>
        private void getUserCount()
        {
            Controller ctrl = GetParent<Controller>();
            if (ctrl != null)
                ctrl.AddReact(new DeviceReactSDK(this, DeviceCommands.GET_ALL_USERS));
        }

        /// <summary>
        /// Stores the device before connecting it, so the reader counts as attached even if Connect
        /// does not succeed; the result of Connect is not checked here.
        /// </summary>
        internal void InitAbstarctDevice(AbstractDevice abstractReader)
        {
            _abstractReader = abstractReader;
            _abstractReader.Connect();
        }
        private void initReader()
        {
            Controller ctrl = GetParent<Controller>();
            if (ctrl != null)
                ctrl.AddReact(new DeviceReactSDK(this, DeviceCommands.INIT_READER));
        }

        /// <summary>
        /// A failed or throwing read of system parameters reports an error and leaves the node
        /// unchanged. A failed I/O read only omits the "IO.*" keys, and the success message is
        /// still sent.
        /// </summary>
        private void readConfig()
        {
            List<DSDK_SYS_PARAMETER> rdrConfig = new List<DSDK_SYS_PARAMETER>();
            try
            {
                if (!_abstractReader.GetSystemParameters(ref rdrConfig))
                {
                    SendSysMessage(Resources.UniPassConfigReadError);
                    return;
                }
            }
            catch
            {
                SendSysMessage(Resources.UniPassConfigReadError);
                return;
            }
            Dictionary<string, object> paramList = getUpdateParamsDictionary(rdrConfig);
            List<DSDK_IO_EVENT> ioEventList = new List<DSDK_IO_EVENT>();            
            if (_abstractReader.GetIOConfig(ref ioEventList))
            {                
                // Adds the I/O keys to the same dictionary, so UpdateObject applies system and I/O
                // settings in one call.
                setNewIo(ioEventList, ref paramList);
            }
            UpdateObject(paramList);
            SendSysMessage(Resources.UniPassConfigUpdatedSuccessfully);
        }
        /// <summary>
        /// Reads the reader's full parameter list first because SetSystemParameters sends the whole
        /// list back. Only entries whose id the reader reported and whose value differs are
        /// replaced. When nothing differs, the write is skipped with a rejection message. The I/O
        /// config is written afterwards in every case that gets past the initial read.
        /// </summary>
        private void writeConfig()
        {
            bool writeSysParamFlag = false;
            List<DSDK_SYS_PARAMETER> rdrConfig = new List<DSDK_SYS_PARAMETER>();
            try
            {
                if (!_abstractReader.GetSystemParameters(ref rdrConfig))
                {
                    SendSysMessage(Resources.UniPassConfigReadError);
                    return;
                }
            }
            catch
            {
                SendSysMessage(Resources.UniPassConfigReadError);
                return;
            }
            foreach (var param in getChangedParamsStructure())
            {                
                // FindIndex returns -1 for an id the reader did not report, and such a parameter
                // is skipped.
                int paramIndex = rdrConfig.FindIndex(p => p.id == param.id);
                if (paramIndex >= 0 && rdrConfig[paramIndex].value != param.value)
                {
                    rdrConfig[paramIndex] = param;
                    writeSysParamFlag = true;
                }
            }
            if (writeSysParamFlag)
            {
                if (!_abstractReader.SetSystemParameters(rdrConfig))
                {
                    SendSysMessage(string.Format(Resources.ActionNotDoneErrFmt, Resources.UniPassConfigWrite, _abstractReader.LastError));
                }
                else
                {
                    SendSysMessage(string.Format(Resources.ActionDoneFmt, Resources.UniPassConfigWrite));
                }
            }
            else
            {
                SendSysMessage(Resources.UniPassConfigWriteRejectedFullMatchWithCurrentConfig);
            }
            writeIoConfig();
        }

        /// <summary>
        /// Reports the missing connection as a side effect, so callers just return on true.
        /// </summary>
        private bool readerIsNull()
        {
            if (_abstractReader == null)
            {
                SendSysMessage(Resources.NoConnectionToReader);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null or empty list yields an empty dictionary, so no system keys get updated. Ids are
        /// base plus offset: for Number 0, "serial" is 138, "type" is 139 and "card_length" is 143.
        /// The key names match those read back in getChangedParamsStructure, so a read followed by
        /// a write round-trips. The Mini-only keys are added only for that device type.
        /// </summary>
        private Dictionary<string, object> getUpdateParamsDictionary(List<DSDK_SYS_PARAMETER> rdrConfig)
        {
            if (rdrConfig == null || rdrConfig.Count == 0)
                return new Dictionary<string, object>();
            int startIdParam = (Number + 1) << 7;            
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add("serial",                rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.RdrSerial).value);
            paramList.Add("type",                  rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.RdrType).value);
            paramList.Add("direction",             rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.RdrDirection).value);
            paramList.Add("pass_sensor",           rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.RdrPassSensor).value);
            paramList.Add("card_length",           rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.RdrCardLength).value);
            paramList.Add("close_mode",            rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.RdrCloseMode).value);
            paramList.Add("trigger_mode",          rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.RdrTriggerMode).value);
            if (_abstractReader.Type == DSDKTypes.DSDK_Type_Torlarel_Mini)
            {
                paramList.Add("ident_type",         rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.MiniIdentType).value);
                paramList.Add("scan_type",          rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.MiniSensorType).value);
                paramList.Add("scan_far",           rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.MiniScanFar).value);
                paramList.Add("scan_finger_rotate", rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.MiniScanFingerRotate).value);
                paramList.Add("scan_speed",         rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.MiniScanSpeed).value);
                paramList.Add("scan_sensitivity",   rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.MiniSensitivity).value);
                paramList.Add("rfid_enabled",       rdrConfig.Find(param => param.id == (int)startIdParam + (int)ReaderParams.MiniRfidEnabled).value);
            }
            return paramList;
        }
        /// <summary>
        /// Builds the desired values from the node's own parameters, with the same ids and the same
        /// type-dependent set as getUpdateParamsDictionary. Int values are cast to uint, so a
        /// negative setting wraps to a large value.
        /// </summary>
        private List<DSDK_SYS_PARAMETER> getChangedParamsStructure()
        {
            int startIdParam = ((this.Number + 1) << 7);
            List<DSDK_SYS_PARAMETER> rdrConfChanged = new List<DSDK_SYS_PARAMETER>();
            rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.RdrSerial), value = (uint)base.DrarerexParams.GetParamAsInt32("serial") }); 
            rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.RdrType), value = (uint)base.DrarerexParams.GetParamAsInt32("type") });
            rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.RdrDirection), value = (uint)base.DrarerexParams.GetParamAsInt32("direction") });
            rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.RdrPassSensor), value = (uint)base.DrarerexParams.GetParamAsInt32("pass_sensor") });
            rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.RdrCardLength), value = (uint)base.DrarerexParams.GetParamAsInt32("card_length") });
            rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.RdrCloseMode), value = (uint)base.DrarerexParams.GetParamAsInt32("close_mode") });
            rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.RdrTriggerMode), value = (uint)base.DrarerexParams.GetParamAsInt32("trigger_mode") });
            if (_abstractReader.Type == DSDKTypes.DSDK_Type_Torlarel_Mini)
            {
                rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.MiniIdentType), value = (uint)base.DrarerexParams.GetParamAsInt32("ident_type") });
                rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.MiniSensorType), value = (uint)base.DrarerexParams.GetParamAsInt32("scan_type") });
                rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.MiniScanFar), value = (uint)base.DrarerexParams.GetParamAsInt32("scan_far") });
                rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.MiniScanFingerRotate), value = (uint)base.DrarerexParams.GetParamAsInt32("scan_finger_rotate") });
                rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.MiniScanSpeed), value = (uint)base.DrarerexParams.GetParamAsInt32("scan_speed") });
                rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.MiniSensitivity), value = (uint)base.DrarerexParams.GetParamAsInt32("scan_sensitivity") });
                rdrConfChanged.Add(new DSDK_SYS_PARAMETER { id = (uint)(startIdParam + (int)ReaderParams.MiniRfidEnabled), value = (uint)base.DrarerexParams.GetParamAsInt32("rfid_enabled") });
            }
            return rdrConfChanged;
        }
        /// <summary>
        /// Row count comes from "IO.out.count". Each row i reads the "IO.&lt;field&gt;.&lt;i&gt;"
        /// keys, and each value is cast to ushort, so anything above 65535 loses its upper bits.
        /// </summary>
        private List<DSDK_IO_EVENT> getIoStructure()
        {
            List<DSDK_IO_EVENT> ioEventList = new List<DSDK_IO_EVENT>();
            int count = base.DrarerexParams.GetParamAsInt32("IO.out.count");
            for (int i = 0; i < count; i++)
            {
                DSDK_IO_EVENT ioEvent = new DSDK_IO_EVENT();
                ioEvent.event_code = (ushort)base.DrarerexParams.GetParamAsInt32($"IO.event.{i}");
                ioEvent.out_code = (ushort)base.DrarerexParams.GetParamAsInt32($"IO.out.{i}");
                ioEvent.period = (ushort)base.DrarerexParams.GetParamAsInt32($"IO.delay.{i}");
                ioEvent.count = (ushort)base.DrarerexParams.GetParamAsInt32($"IO.count.{i}");
                ioEvent.start_value = (ushort)base.DrarerexParams.GetParamAsInt32($"IO.active_lvl.{i}");
                ioEventList.Add(ioEvent);
            }
            return ioEventList;
        }
        /// <summary>
        /// Rows with a zero event_code or zero out_code are dropped and the rest renumbered from 0,
        /// e.g. rows (5,1), (0,2), (7,3) become indices 0 and 1 with count 2. The count goes under
        /// five keys, of which getIoStructure reads "IO.out.count". Add throws on an existing key,
        /// and the keys from getUpdateParamsDictionary never start with "IO.". A null list adds
        /// nothing.
        /// </summary>
        private void setNewIo(List<DSDK_IO_EVENT> ioEventList, ref Dictionary<string, object> paramList)
        {
            int count = 0;
            if (ioEventList != null)
            {
                foreach (var row in ioEventList)
                {
                    if (row.event_code != 0 && row.out_code != 0)
                    {
                        paramList.Add($"IO.event.{count}", row.event_code);
                        paramList.Add($"IO.out.{count}", row.out_code);
                        paramList.Add($"IO.delay.{count}", row.period);
                        paramList.Add($"IO.count.{count}", row.count);
                        paramList.Add($"IO.active_lvl.{count}", row.start_value);
                        count++;
                    }
                }
                paramList.Add("IO.event.count", count);
                paramList.Add("IO.out.count", count);
                paramList.Add("IO.delay.count", count);
                paramList.Add("IO.count.count", count);
                paramList.Add("IO.active_lvl.count", count);
            }
        }
        /// <summary>
        /// Queues INIT_READER first. Schedules go straight to the controller, ahead of all user
        /// writes, which are collected and added at the end.
        /// </summary>
        private void writeSPR()
        {
            initReader();
            Controller ctrl = GetParent<Controller>();
            List<DeviceReactSDK> reactList = new List<DeviceReactSDK>();
            JaldeRen.SprParser sprParser = JaldeRen.SprParser.Get();
            if (_abstractReader.HasFeature(Features.Schedule))
            {
                foreach (var timezone in sprParser.IntellectTimeZones.Values)
                {
                    DSDK_SCHEDULE_DATA tzData = ctrl.timezoneToScheduleSDK(timezone);
                    ctrl.AddReact(new DeviceReactSDK(this, DeviceCommands.INSTERT_SCHEDULE, tzData));
                }
            }
            foreach (var user in sprParser.IntellectUsers.Values)
            {
                DSDK_USER_DATA userData = new DSDK_USER_DATA();
                if (ctrl.tryGetUserData(user, out userData, CoreId, CoreType))
                {
                    List<DSDK_USER_TEMPLATE> userTmpls = new List<DSDK_USER_TEMPLATE>();

                    if (_abstractReader.Type == DSDKTypes.DSDK_Type_Torlarel_Mini)
                        userTmpls = ctrl.getUserFingerSDK(user);

                    reactList.Add(new DeviceReactSDK(this, DeviceCommands.USER_WRITE, userData, userTmpls));
                }
            }                            
            // The first user reaction carries the start echo with the count and the last one the
            // end echo. With exactly one user both are the same object, so only the end echo
            // remains.
            if (reactList.Count == 0)
                SendSysMessage(Resources.UnipassSPRMsgNothingToWrite);
            else
            {
                var first = reactList.First();
                first.Echo = string.Format(Resources.UnipassSPRMsgUsersBeginFmt, reactList.Count);
                var last = reactList.Last();
                last.Echo = Resources.UnipassSPRMsgUsersEnd;
            }
            // The user read-back is queued even when there was nothing to write.
            reactList.Add(new DeviceReactSDK(this, DeviceCommands.GET_ALL_USERS));                             
            reactList.ForEach(r => ctrl.AddReact(r));
        }

        /// <summary>
        /// stopPollFlag is raised for the whole blocking scan, and finally clears it on every exit
        /// path, including exceptions.
        /// </summary>
        private void scanCard()
        {
            Controller ctrl = GetParent<Controller>();
            ctrl.stopPollFlag = true;
            try
            {
            UInt64 rawCode = 0;
            // A raw code of 0 counts as a failed scan, the same as a false return.
            if (!_abstractReader.ScanCard(out rawCode) || rawCode == 0)
            {                
                SendSysMessage(string.Format(Resources.ActionNotDoneErrFmt, Resources.ScanCard, _abstractReader.LastError));
                ctrl.stopPollFlag = false;
                return;
            }            
            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(base.CoreType, base.CoreId, string.Empty);
            msg.SetParam("date", DateTime.Now.ToString("dd-MM-yy"));
            msg.SetParam("time", DateTime.Now.ToString("HH:mm:ss"));
            msg.Action = "BEGIN_READ_CARD";
            // The low 16 bits become the card code and the bits above them the facility code, e.g.
            // 0x000C0159 gives facility 12 and code 345, matching the uid packing used for users.
            uint facilityCode = (uint)(rawCode >> 16);
            uint userCode = (uint)(rawCode & 0xFFFF);
            msg.SetParam("facility_code", facilityCode);
            msg.SetParam("card", userCode);

            // The card is looked up by its decimal facility and code strings. When it belongs to a
            // user, that user's Id goes out as "param1".
            var user = JaldeRen.User.GetUserByCard(facilityCode.ToString(), userCode.ToString());

            if (user != null)
                msg.SetParam("param1", user.Id);

            JaldeRen.TreeBase.SendMessage(msg);
            ctrl.stopPollFlag = false;
            }
            finally
            {
                ctrl.stopPollFlag = false;
            }
        }
        
        /// <summary>
        /// Used by SET_IO and at the end of writeConfig. With zero configured rows it returns
        /// without calling the device or sending any message, so an empty setup leaves the reader's
        /// existing I/O rules in place.
        /// </summary>
        private void writeIoConfig()
        {            
            List<DSDK_IO_EVENT> ioEventList = getIoStructure();
            if (ioEventList.Count == 0)            
                return;
            if (_abstractReader.SetIOConfig(ioEventList))            
                SendSysMessage(string.Format(Resources.ActionDoneFmt, Resources.WritingIoSettings));            
            else            
                SendSysMessage(string.Format(Resources.ActionNotDoneErrFmt, Resources.WritingIoSettings, _abstractReader.LastError));            
        }
    }
}
