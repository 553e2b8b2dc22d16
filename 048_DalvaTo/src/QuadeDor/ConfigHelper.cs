/*
 * Moves access-controller configuration between device structures and the object tree, in both
 * directions. Callers fill per-kind lists through the Append and Set methods, where list entry i
 * stands for the device item numbered i + 1, and Clear empties them for a new pass.
 * GetConfigurationActions walks those lists, overwrites each entry with the parameters of the tree
 * object that has the same number, and turns it into a write action. For multicard, output and
 * card group data it uses either the ISAPI or the SDK structures, chosen by
 * controller.ISAPISupport. GetUpdateMessages goes the other way and builds create, update and
 * delete messages for the tree; its later steps depend on where earlier steps put their messages
 * and on the index-aligned id lists those steps return.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using JaldeRen;

using DRAREREX.Misc;

using DalvaTo;
using DalvaTo.ISAPIObjects;

using Properties = QuadeDor.veldedor_run.Properties;

namespace QuadeDor {
    /// <summary>
    /// class to collect initial config from messages
    /// all collected actions can be obtained using GetConfigurationActions
    /// all collected messages can be obtained using GetUpdateMessages
    /// </summary>
    internal class ConfigHelper {
        /// <summary>
        /// Controller-wide anti-passback settings, null until SetAPB. GetUpdateMessages reads its
        /// Value without checking, so SetAPB must run after the last Clear and before that call;
        /// otherwise Nullable.Value throws InvalidOperationException.
        /// </summary>
        private NET_DVR_ANTI_SNEAK_CFG? _apb;

        /// <summary>
        /// Multi-door interlock table, null until SetInterlock. While it is null,
        /// appendInterlockGroupsActions adds no action and appendILockGroupMessages treats every
        /// door slot as empty.
        /// </summary>
        private NET_DVR_MULTI_DOOR_INTERLOCK_CFG? _interlock;

        /// <summary>
        /// Door structures in device order: entry i describes door number i + 1. Reader pairing,
        /// multicard parent lookup and interlock door references all index the id list built from
        /// this list, so it must cover every door those lists refer to.
        /// </summary>
        private List<NET_DVR_DOOR_CFG> _doors;
        /// <summary>
        /// Reader structures in device order, two per door. Entry i belongs to door i / 2 as its
        /// local reader (i % 2) + 1, and a device reader number N points back to entry N - 1.
        /// </summary>
        private List<NET_DVR_CARD_READER_CFG_V50> _readers;
        /// <summary>
        /// Weekly access plans aligned by index with _readers: updateReadersSchedule writes entry i
        /// into the message built for reader i, so this list must not be longer than _readers.
        /// </summary>
        private List<NET_DVR_WEEK_PLAN_CFG> _readersSchedule;
        /// <summary>
        /// Per-reader anti-passback structures, aligned by index with _readers in the same way as
        /// the schedules.
        /// </summary>
        private List<NET_DVR_CARD_READER_ANTI_SNEAK_CFG> _readersApb;
        /// <summary>
        /// Alarm input structures. Entry i is input number i + 1 in the tree but index i on the
        /// device, which is why writes pass decrementNumber.
        /// </summary>
        private List<NET_DVR_ALARMIN_PARAM_V50> _inputs;
        /// <summary>
        /// SDK alarm output structures, numbered like inputs. Used only when the controller has no
        /// ISAPI support.
        /// </summary>
        private List<NET_DVR_ALARMOUT_PARAM> _outputs;
        /// <summary>
        /// ISAPI alarm output structures, the counterpart of _outputs for controllers with ISAPI
        /// support.
        /// </summary>
        private List<AlarmOutInternal.AlarmOutCfg> _ISAPIOutputs;
        /// <summary>
        /// SDK card group structures; entry i is card group number i + 1. Multicard combinations
        /// refer to groups by that number.
        /// </summary>
        private List<NET_DVR_GROUP_CFG> _groups;
        /// <summary>
        /// ISAPI card group structures, used instead of _groups when the controller supports ISAPI.
        /// </summary>
        private List<GroupCfgRoot.CfgInternal> _ISAPIGroups;
        /// <summary>
        /// SDK multicard structures, one per door: entry i belongs to door number i + 1, and each
        /// holds twenty group slots.
        /// </summary>
        private List<NET_DVR_MULTI_CARD_CFG_V50> _multiCards;
        /// <summary>
        /// ISAPI multicard structures, one per door, aligned with doors like _multiCards.
        /// </summary>
        private List<MCFGRoot.MCFGInternal> _ISAPIMultiCards;

        /// <summary>
        /// Device collect mode. In free mode we simple collect all
        /// info device responds with.
        /// Otherwise, we wait until device hisenses match running config. 
        /// This mode is used by Interactive Search and Auto Detect.  
        /// </summary>
        internal CollectMode Mode { get; set; }
        
        /// <summary>
        /// Starts in free mode with every list allocated, so Append calls can follow construction
        /// directly.
        /// </summary>
        internal ConfigHelper() {
            Clear(CollectMode.Free);
        }

        /// <summary>
        /// Resets the helper for a new collection pass. It sets the mode, drops the optional APB
        /// and interlock values and replaces every list with a new empty one, so data from a
        /// previous pass cannot reach the next GetConfigurationActions or GetUpdateMessages.
        /// </summary>
        internal void Clear(CollectMode modeToSet) {
            Mode = modeToSet;

            _apb = null;

            _interlock = null;

            _doors = new List<NET_DVR_DOOR_CFG>();
            _readers = new List<NET_DVR_CARD_READER_CFG_V50>();
            _readersApb = new List<NET_DVR_CARD_READER_ANTI_SNEAK_CFG>();
            _readersSchedule = new List<NET_DVR_WEEK_PLAN_CFG>();
            _inputs = new List<NET_DVR_ALARMIN_PARAM_V50>();
            _outputs = new List<NET_DVR_ALARMOUT_PARAM>();
            _ISAPIOutputs = new List<AlarmOutInternal.AlarmOutCfg>();
            _groups = new List<NET_DVR_GROUP_CFG>();
            _ISAPIGroups = new List<GroupCfgRoot.CfgInternal>();
            _multiCards = new List<NET_DVR_MULTI_CARD_CFG_V50>();
            _ISAPIMultiCards = new List<MCFGRoot.MCFGInternal>();
        }

        #region Generic configuration actions setup
        /// <summary>
        /// Signature shared by the setup functions: fill value from the tree parameters in msg for
        /// the given controller. msg is null when appendItemsActions writes an item that has no
        /// tree object, which happens only with forceWriteAll.
        /// </summary>
        private delegate void setupStructDelegate<C>(KBase controller, ref C value, Msg msg);

        /// <typeparam name="T">KBase-derived child class</typeparam>
        /// <typeparam name="C">Configuration structure type</typeparam>
        /// <param name="forceWriteAll">If true - index-based collection all non-collected instances with empty params</param>
        /// <returns>true if something was added to actions list</returns>
        private bool appendItemsActions<T, C>(
                KBase controller,
                List<C> cfgList,
                setupStructDelegate<C> setupStructFunc,
                Func<KBase, int, C, SDKAction> actionCtor,
                List<SDKAction> actions,
                bool decrementNumber = false,
                bool forceWriteAll = false)
            where T : HikNumberBase {

            // Becomes true once any action is added. Callers use it to attach echo text to the
            // last action in the list, so only the final action of each batch carries that text.
            bool collected = false;

            for (int i = 0; i < cfgList.Count; i++) {
                var itemCfg = cfgList[i];
                // List position i stands for the device item numbered i + 1, and the tree child of
                // type T with that Number supplies the parameters.
                int itemNumber = i + 1;

                var item = controller.FindFirstChild<T>(
                    d => d.Number == itemNumber, true);
                // Without forceWriteAll, items that have no tree object are not written. With it,
                // the setup function gets a null message and must handle it. The door, multicard
                // and card group setups check for null; the reader, reader APB, schedule, input
                // and output setups read msg directly and are only ever passed here without
                // forceWriteAll.
                if(item != null || forceWriteAll) {
                    collected = true;

                    // The tree object's DrarerexParams is the message the setup function reads,
                    // and it overwrites fields of the collected structure.
                    setupStructFunc(controller,
                        ref itemCfg,
                        item == null ? null : ((TreeBase)item).DrarerexParams);

                    // decrementNumber passes a zero-based device index instead of the one-based
                    // number, so input number 1 reaches the action as 0.
                    actions.Add(
                        actionCtor(controller, itemNumber - (decrementNumber ? 1 : 0), itemCfg));
                }
            }

            // False means the list was empty or no item matched a tree object, and the caller then
            // sets no echo text.
            return collected;
        }
        #endregion

        #region Generic single procedures
        /// <summary>
        /// Set door structure from message. No actions.
        /// </summary>
        /// <param name="cfg"></param>
        private void setupDoorParams(KBase controller, ref NET_DVR_DOOR_CFG cfg, Msg msg) {
            // With no tree object the collected structure is left unchanged, so the door settings
            // read from the device are written back as they are. Otherwise every field below is
            // replaced from the door's parameters.
            if(msg != null) {
                // The door name is converted with StringToByteArray to 32 bytes, and the duress,
                // super and dismiss codes to 8 bytes each.
                cfg.byDoorName = msg.GetParam("door_name").StringToByteArray(32);
                cfg.byMagneticType = (CommonInputMode)msg.GetParamAsInt32("magnetic");
                cfg.byOpenButtonType = (CommonInputMode)msg.GetParamAsInt32("exit_button");
                // Byte casts keep only the low eight bits, so a lock_time of 300 would be sent as
                // 44. The same applies to the other byte-sized fields.
                cfg.byOpenDuration = (byte)msg.GetParamAsInt32("lock_time");
                cfg.byDisabledOpenDuration = (byte)msg.GetParamAsInt32("lock_pass");
                cfg.byStressPassword = msg.GetParam("duress_code").StringToByteArray(8);
                cfg.bySuperPassword = msg.GetParam("super_pass").StringToByteArray(8);
                cfg.byUnlockPassword = msg.GetParam("dismiss_code").StringToByteArray(8);
                cfg.byMagneticAlarmTimeout = (byte)msg.GetParamAsInt32("alarm_time");
                cfg.byEnableDoorLock = (ByteToBoolEnum)msg.GetParamAsInt32("eldwdc");
                cfg.byEnableLeaderCard = (ByteToBoolEnum)msg.GetParamAsInt32("enable_f_card");
                cfg.byLeaderCardMode = (LeaderCardMode)msg.GetParamAsInt32("lcard_mode");
                cfg.dwLeaderCardOpenDuration = (uint)msg.GetParamAsInt32("reamin_open_time");
            }
        }

        /// <summary>
        /// Disables one multicard group slot in place and zeroes its template number, offline flag,
        /// two reserved bytes and all eight combinations. byRes1 must already hold at least 2
        /// entries and struGroupCombination at least 8.
        /// </summary>
        private void clearCombinations(ref NET_DVR_MULTI_CARD_GROUP_CFG_V50 mCfg) {
            mCfg.byEnable = ByteToBoolEnum.NO;
            mCfg.byEnableOfflineVerifyMode = ByteToBoolEnum.NO;
            mCfg.dwTemplateNo = 0;
            mCfg.byRes1[0] = 0;
            mCfg.byRes1[1] = 0;
            for(int i = 0; i < 8; i++) {
                mCfg.struGroupCombination[i].byEnable = ByteToBoolEnum.NO;
                mCfg.struGroupCombination[i].byMemberNum = 0;
                mCfg.struGroupCombination[i].bySequenceNo = 0;
                mCfg.struGroupCombination[i].dwGroupNo = 0;
                mCfg.struGroupCombination[i].byRes = 0;
            }
        }

        /// <summary>
        /// ISAPI form of the multicard group builder. It follows the same slot rules as the SDK
        /// overload below but produces eight GroupCombInternal objects and marks the auth type with
        /// 0xFFFF or 0xFFFE in the 16-bit group number. It returns true only if multicard_cfg
        /// yielded at least one card group combination.
        /// </summary>
        private bool setupMulticardGroup(
            KBase controller,
            KBaseDoorMCFG mcfg,
            List<string> groupToName,
            ref MCFGRoot.MCFGInternal.GroupCfgInternal groupCfg) {

            // Set only by real card group combinations; an auth-type marker alone leaves it false.
            bool enabled = false;
            int authType = mcfg.DrarerexParams.GetParamAsInt32("auth_type");
            // With authType 0 no marker entry is added, so the flag starts true. Any other value
            // allows exactly one marker right after the listed groups.
            bool authTypeOverridenToNone = authType == 0; //when auth_type eq 0 no conditional multicard can be chosen
            List<Tuple<string, int>> groupIdToSwipeTimes;
            // multicard_cfg is decoded against the controller's card group CoreIds into ordered
            // (card group id, swipe count) pairs.
            MulticardOptionsHelper.Extract(
                groupToName, mcfg.DrarerexParams.GetParam("multicard_cfg"), out groupIdToSwipeTimes);

            var groupCombination = new List<MCFGRoot.MCFGInternal.GroupCfgInternal.GroupCombInternal>();
            // Eight slots are always produced: first the decoded pairs with sequence numbers 1, 2
            // and so on, then at most one marker, then empty entries. With two pairs and authType
            // 1, slots 1 and 2 hold the groups, slot 3 holds 0xFFFF and slots 4 to 8 are empty.
            for(var i = (byte)0; i < 8; i++) {
                if(i < groupIdToSwipeTimes.Count) {
                    groupCombination.Add(new MCFGRoot.MCFGInternal.GroupCfgInternal.GroupCombInternal(
                        true,
                        (byte)groupIdToSwipeTimes[i].Item2,
                        (byte)(i + 1),
                        (ushort)(byte)controller.FindFirstChild<KBaseCardGrp>(
                            g => g.CoreId == groupIdToSwipeTimes[i].Item1, false).Number));
                    enabled = true;
                } else if(!authTypeOverridenToNone) {
                    groupCombination.Add(new MCFGRoot.MCFGInternal.GroupCfgInternal.GroupCombInternal(
                        true,
                        (byte)1,
                        (byte)(i + 1),
                        authType == 1 ? (ushort)0xFFFF : (ushort)0xFFFE));
                    // Marks the marker as placed, so the remaining slots fall to the empty branch.
                    authTypeOverridenToNone = true;
                } else { //authTypeOverridenToNone == true, i.e. card group must be destroyed
                    groupCombination.Add(new MCFGRoot.MCFGInternal.GroupCfgInternal.GroupCombInternal());
                }
            }

            // Id comes from the multicard's own number parameter, not from its slot position.
            groupCfg.Id = mcfg.DrarerexParams.GetParamAsInt32("number");
            groupCfg.Enabled = enabled;
            groupCfg.GroupCombination = groupCombination.ToArray();

            // offline_auth counts as enabled only when it is exactly "1".
            var offlineAuthEnabled = mcfg.DrarerexParams.GetParam("offline_auth") == "1";
            // The schedule template and the offline mode are set only when a card group
            // combination exists. Offline verification is kept only for authType 1 and is forced
            // off for any other value.
            if(enabled) {
                groupCfg.TemplateNo = Utils.ScheduleToHikTemplate(mcfg.DrarerexParams.GetParam("schedule_id"));

                if(authType == 1) {
                    groupCfg.OfflineVerifyModeEnabled = offlineAuthEnabled;
                } else {
                    groupCfg.OfflineVerifyModeEnabled = false;
                }
            }

            return enabled;
        }

        /// <summary>
        /// SDK form: writes the same slot layout straight into a device group structure. A marker
        /// of 0xFFFFFFFF stands for authType 1 and 0xFFFFFFFE for any other non-zero authType;
        /// updateDoorsMilticard maps these values back to auth types 1 and 2.
        /// </summary>
        private bool setupMulticardGroup(
                KBase controller, 
                KBaseDoorMCFG mcfg,
                List<string> groupToName, 
                ref NET_DVR_MULTI_CARD_GROUP_CFG_V50 groupCfg) {

            bool enabled = false;
            int authType = mcfg.DrarerexParams.GetParamAsInt32("auth_type");
            // As in the ISAPI overload, authType 0 allows no marker, and any other value allows
            // one marker after the listed groups.
            bool authTypeOverridenToNone = authType == 0; //when auth_type eq 0 no conditional multicard can be chosen
            List<Tuple<string, int>> groupIdToSwipeTimes;
            MulticardOptionsHelper.Extract(
                groupToName, mcfg.DrarerexParams.GetParam("multicard_cfg"), out groupIdToSwipeTimes);
            
            // Changes slots of the structure passed by ref in place, so struGroupCombination must
            // already hold eight entries.
            for(var i = 0; i < 8; i++) {
                if(i < groupIdToSwipeTimes.Count) {
                    groupCfg.struGroupCombination[i].byEnable = ByteToBoolEnum.YES;
                    groupCfg.struGroupCombination[i].byMemberNum = (byte)groupIdToSwipeTimes[i].Item2;
                    groupCfg.struGroupCombination[i].bySequenceNo = (byte)(i + 1);
                    groupCfg.struGroupCombination[i].byRes = 0;
                    groupCfg.struGroupCombination[i].dwGroupNo = 
                        (byte)controller.FindFirstChild<KBaseCardGrp>(
                            g => g.CoreId == groupIdToSwipeTimes[i].Item1, false).Number;
                    enabled = true;
                } else if(!authTypeOverridenToNone) {
                    groupCfg.struGroupCombination[i].byEnable = ByteToBoolEnum.YES;
                    groupCfg.struGroupCombination[i].bySequenceNo = (byte)(i + 1);
                    groupCfg.struGroupCombination[i].byMemberNum = 1;
                    groupCfg.struGroupCombination[i].byRes = 0;
                    // unchecked turns -1 and -2 into the two largest uint values.
                    // updateDoorsMilticard compares against the same expressions when reading them
                    // back.
                    groupCfg.struGroupCombination[i].dwGroupNo = unchecked(authType == 1 ? (uint)-1 : (uint)-2);
                    authTypeOverridenToNone = true;
                } else { //authTypeOverridenToNone == true, i.e. card group must be destroyed
                    groupCfg.struGroupCombination[i].byEnable = ByteToBoolEnum.NO;
                    groupCfg.struGroupCombination[i].bySequenceNo = 0;
                    groupCfg.struGroupCombination[i].byRes = 0;
                    groupCfg.struGroupCombination[i].byMemberNum = 0;
                    groupCfg.struGroupCombination[i].dwGroupNo = 0;
                }
            }

            // The group is enabled only when a real card group combination was written; a marker
            // alone leaves it disabled.
            groupCfg.byEnable = enabled ? ByteToBoolEnum.YES : ByteToBoolEnum.NO;

            var offlineAuthEnabled = mcfg.DrarerexParams.GetParam("offline_auth") == "1";
            // If no combination was written, dwTemplateNo and byEnableOfflineVerifyMode keep
            // whatever the structure already held.
            if(enabled) {
                groupCfg.dwTemplateNo = Utils.ScheduleToHikTemplate(mcfg.DrarerexParams.GetParam("schedule_id"));

                if(authType == 1) {
                    groupCfg.byEnableOfflineVerifyMode = 
                        offlineAuthEnabled ? ByteToBoolEnum.YES : ByteToBoolEnum.NO;
                } else {
                    groupCfg.byEnableOfflineVerifyMode = ByteToBoolEnum.NO;
                }
            }

            return enabled;
        }

        /// <summary>
        /// Set door structure from message. No actions.
        /// </summary>
        /// <param name="cfg"></param>
        private void setupDoorMulticardParams(KBase controller, ref NET_DVR_MULTI_CARD_CFG_V50 cfg, Msg msg) {
            // A door with no tree object gets a disabled multicard configuration with a swipe
            // timeout of 20 and all twenty group slots cleared.
            if(msg == null) {
                cfg.bySwipeIntervalTimeout = 20;
                cfg.byEnable = ByteToBoolEnum.NO;
                for(var i = 0; i < 20; i++) {
                    clearCombinations(ref cfg.struGroupCfg[i]);
                }
                return;
            }
            
            // CoreIds of the controller's card groups: the name list against which
            // MulticardOptionsHelper.Extract decodes multicard_cfg.
            var controllerGroups = controller.FindAllChildren<KBaseCardGrp>(c => true, false)
                .Select(g => g.CoreId).ToList();

            cfg.bySwipeIntervalTimeout = (byte)msg.GetParamAsInt32("swipe_time");
            // Collects the multicards whose parent door has the CoreId this door message came
            // from. Slot i is then filled from the one numbered i + 1, and FirstOrDefault means
            // the first one found wins if numbers repeat.
            var mcfgs = controller.FindAllChildren<KBaseDoorMCFG>(
                c => c.GetParent<KBaseDoor>().CoreId == msg.SourceId, true);

            // Set when any slot ends up with at least one card group combination; slots that hold
            // only a marker do not count.
            var untilNow = false;
            for (var i = 0; i < 20; i++) {
                var mcfg = mcfgs.FirstOrDefault(o => o.Number == i + 1);

                if(mcfg == null) {
                    // Slots with no multicard of that number are cleared rather than left with the
                    // device values.
                    clearCombinations(ref cfg.struGroupCfg[i]);
                    continue;
                }

                // The slot is filled in place through ref, so struGroupCfg must already hold
                // twenty entries.
                if(setupMulticardGroup(controller, mcfg, controllerGroups, ref cfg.struGroupCfg[i])) {
                    untilNow = true;
                }
            }

            // The door-level switch follows the slots: with no populated slot the whole multicard
            // configuration is disabled.
            cfg.byEnable = untilNow ? ByteToBoolEnum.YES : ByteToBoolEnum.NO;
        }

        /// <summary>
        /// Set door structure from message. No actions.
        /// </summary>
        /// <param name="cfg"></param>
        private void setupDoorMulticardParams(KBase controller, ref MCFGRoot.MCFGInternal cfg, Msg msg) {
            // Without a tree object the door's multicard configuration is sent disabled, with
            // timeout 20 and an empty group array.
            if(msg == null) {
                cfg.SwipeIntervalTimeout = 20;
                cfg.Enabled = false;
                cfg.GroupCfg = new MCFGRoot.MCFGInternal.GroupCfgInternal[0];
                return;
            }

            // Card group CoreIds used to decode each multicard's multicard_cfg, as in the SDK
            // overload.
            var controllerGroups = controller.FindAllChildren<KBaseCardGrp>(c => true, false)
                .Select(g => g.CoreId).ToList();

            cfg.SwipeIntervalTimeout = (byte)msg.GetParamAsInt32("swipe_time");
            var mcfgs = controller.FindAllChildren<KBaseDoorMCFG>(
                c => c.GetParent<KBaseDoor>().CoreId == msg.SourceId, true);

            // Keeps only groups with at least one combination, in slot order. Missing numbers and
            // disabled groups are left out, so the array can be shorter than twenty and its
            // positions need not match the numbers; each entry carries its number in Id.
            var groupCfgs = new List<MCFGRoot.MCFGInternal.GroupCfgInternal>();
            for (var i = 0; i < 20; i++) {
                var mcfg = mcfgs.FirstOrDefault(o => o.Number == i + 1);

                // A slot without a multicard of that number adds nothing, unlike the SDK overload,
                // which sends a cleared slot.
                if(mcfg == null) 
                    continue;

                var groupCfg = new MCFGRoot.MCFGInternal.GroupCfgInternal();

                // A fresh GroupCfgInternal is filled for each present multicard and kept only if
                // setupMulticardGroup reports a combination.
                if(setupMulticardGroup(controller, mcfg, controllerGroups, ref groupCfg)) {
                    groupCfgs.Add(groupCfg);
                }
            }

            // Enabled follows from whether any group survived, so a door whose multicards all lack
            // card groups is sent disabled.
            cfg.GroupCfg = groupCfgs.ToArray();
            cfg.Enabled = groupCfgs.Count > 0;
        }

        /// <summary>
        /// Set input structure from message. No actions.
        /// </summary>
        /// <param name="cfg"></param>
        private void setupInputParams(KBase controller, ref NET_DVR_ALARMIN_PARAM_V50 cfg, Msg msg) {
            // Called only for inputs that have a tree object. The values are cast straight to the
            // device enums without range checks, and the name is converted to 32 bytes.
            cfg.byName = msg.GetParam("zone_name").StringToByteArray(32);
            cfg.byType = (ZoneTypesEnum)msg.GetParamAsInt32("zone_type");
            cfg.wDetectorType = (DetectorType)msg.GetParamAsInt32("detector_type");
            cfg.bySensitivityParam = (AlarmInSensivity)msg.GetParamAsInt32("sensivity");
        }

        /// <summary>
        /// Set output structure from message. No actions.
        /// </summary>
        /// <param name="cfg"></param>
        private void setupOutputParams(KBase controller, ref NET_DVR_ALARMOUT_PARAM cfg, Msg msg) {
            // Called only for outputs that have a tree object. The relay name is converted to 32
            // bytes and the delay is cast to ushort.
            cfg.byName = msg.GetParam("relay_name").StringToByteArray(32);
            cfg.wDelay = (ushort)msg.GetParamAsInt32("output_delay");
        }

        private void setupOutputParams(KBase controller, ref AlarmOutInternal.AlarmOutCfg cfg, Msg msg) {
            // The ISAPI output keeps the relay name as a plain string, with no byte-length
            // conversion.
            cfg.Name = msg.GetParam("relay_name");
            cfg.Delay = (ushort)msg.GetParamAsInt32("output_delay");
        }

        private void setupCardGroupParams(KBase controller, ref NET_DVR_GROUP_CFG cfg, Msg msg) {
            // A card group slot with no tree object is written disabled, with both validity dates
            // at DateTime.MinValue.
            if(msg == null) {
                cfg.byEnable = ByteToBoolEnum.NO;
                cfg.struValidPeriodCfg = new NET_DVR_VALID_PERIOD_CFG(
                    DateTime.MinValue, DateTime.MinValue);
                return;
            }

            // date_range must be two timestamps joined by '+', each in CORE_DATE_TIME_FORMAT. The
            // null provider makes TryParseExact use the current culture.
            var split = msg.GetParam("date_range").Split('+');
            var format = NET_DVR_TIME_EX.CORE_DATE_TIME_FORMAT;
            DateTime beginDate, endDate;
            if(split.Length != 2 || 
                    !DateTime.TryParseExact(split[0], format, null, DateTimeStyles.None, out beginDate) ||
                    !DateTime.TryParseExact(split[1], format, null, DateTimeStyles.None, out endDate)) {
                // A malformed range disables the group and leaves the collected group name
                // untouched.
                cfg.byEnable = ByteToBoolEnum.NO;
                cfg.struValidPeriodCfg = new NET_DVR_VALID_PERIOD_CFG(
                    DateTime.MinValue, DateTime.MinValue);
                return;
            }
            // The name is replaced only on this path, once both dates have parsed.
            cfg.byEnable = ByteToBoolEnum.YES;
            cfg.byGroupName = msg.GetParam("group_name").StringToByteArray(32);
            cfg.struValidPeriodCfg = new NET_DVR_VALID_PERIOD_CFG(beginDate, endDate);
        }

        private void setupCardGroupParams(KBase controller, ref GroupCfgRoot.CfgInternal cfg, Msg msg) {
            // An ISAPI group with no tree object is sent disabled, with an empty name and a
            // default period.
            if(msg == null) {
                cfg.Enabled = false;
                cfg.GroupName = String.Empty;
                cfg.Period = new GroupCfgRoot.CfgInternal.PeriodInternal();
                return;
            }

            var split = msg.GetParam("date_range").Split('+');
            var format = NET_DVR_TIME_EX.CORE_DATE_TIME_FORMAT;

            // Unlike the SDK form, the ISAPI group stays enabled and takes its name even when
            // date_range is malformed; only the period falls back to the default instance.
            cfg.Enabled = true;
            cfg.GroupName = msg.GetParam("group_name");
            if(split.Length != 2 ||
                    !DateTime.TryParseExact(split[0], format, null, DateTimeStyles.None, out var beginDate) ||
                    !DateTime.TryParseExact(split[1], format, null, DateTimeStyles.None, out var endDate)) {
                // A default period instance stands for a group without a valid date range.
                cfg.Period = new GroupCfgRoot.CfgInternal.PeriodInternal();
            } else {
                cfg.Period = new GroupCfgRoot.CfgInternal.PeriodInternal(true, beginDate, endDate);
            }
        }

        /// <summary>
        /// Set reader structure from message. No actions.
        /// </summary>
        /// <param name="cfg"></param>
        private void setupReaderParams(KBase controller, ref NET_DVR_CARD_READER_CFG_V50 cfg, Msg msg) {
            // Copies the common reader fields from the reader's parameters. The description is
            // converted to 32 bytes, and the other values are cast to byte or the device enums.
            cfg.byCardReaderDescription = msg.GetParam("description").StringToByteArray(32);
            cfg.byErrorLedPolarity = (Polarity)msg.GetParamAsInt32("error_polarity");
            cfg.byBuzzerPolarity = (Polarity)msg.GetParamAsInt32("buzzer_polarity");
            cfg.byOkLedPolarity = (Polarity)msg.GetParamAsInt32("ok_polarity");
            cfg.bySwipeInterval = (byte)msg.GetParamAsInt32("swipe_interval");
            cfg.byPressTimeout = (byte)msg.GetParamAsInt32("pass_interval");
            cfg.byMaxReadCardFailNum = (byte)msg.GetParamAsInt32("swipe_fail_times");
            cfg.byOfflineCheckTime = (byte)msg.GetParamAsInt32("offline_time");
            cfg.byEnable = (ByteToBoolEnum)msg.GetParamAsInt32("enable");
            cfg.byEnableFailAlarm = (ByteToBoolEnum)msg.GetParamAsInt32("fail_limit");
            cfg.byEnableTamperCheck = (ByteToBoolEnum)msg.GetParamAsInt32("tamper");

            //if this reader supports fingerprint identification
            if(controller.GetTransport().Abilities.FingerprintSupported) {
                cfg.byFingerPrintCheckLevel = (FPRecognitionLevel)msg.GetParamAsInt32("fp_rec_level");
            }

            //if this reader supports face identification
            if(controller.GetTransport().Abilities.FaceSupported) {
                // All eleven face-related fields are written together, gated only by the
                // controller's face ability.
                cfg.byFaceRecogizeInterval = (byte)msg.GetParamAsInt32("fc_rec_interval");
                cfg.byLivingBodyDetect = (HumanDetection)msg.GetParamAsInt32("human_detection");
                cfg.byFaceMatch1SecurityLevel = (FaceMatchLevel)msg.GetParamAsInt32("fc_11_msl");
                cfg.byFaceMatchNSecurityLevel = (FaceMatchLevel)msg.GetParamAsInt32("fc_1n_msl");
                cfg.byLiveDetLevelSet = (LiveDetectLevel)msg.GetParamAsInt32("live_det_level");
                cfg.byEnvirMode = (EnvirMode)msg.GetParamAsInt32("app_mode");
                cfg.byFaceRecogizeTimeOut = (byte)msg.GetParamAsInt32("recog_timeout");
                cfg.byFaceQuality = (byte)msg.GetParamAsInt32("face_quality");
                cfg.byEnableReverseCardNo = (ByteToBoolEnum)msg.GetParamAsInt32("card_reversing");
                cfg.byFaceMatchThreshold1 = (byte)msg.GetParamAsInt32("fc_11_thrs");
                cfg.byFaceMatchThresholdN = (byte)msg.GetParamAsInt32("fc_1n_thrs");
            }
        }
        
        private void setupReaderApbParams(
                KBase controller, 
                ref NET_DVR_CARD_READER_ANTI_SNEAK_CFG cfg,
                Msg msg) {

            // Device numbers of the readers that may follow this one, taken from up to eight
            // APB.type.i / APB.id.i parameter pairs in slot order.
            var readerIds = new List<uint>();

            for(var i = 0; i < 8; i++) {
                var typeField = String.Format("{0}.type.{1}", "APB", i);
                var idField = String.Format("{0}.id.{1}", "APB", i);

                // A slot counts only when both its type and id parameters exist.
                if(msg.ContainsParam(typeField) && msg.ContainsParam(idField)) {
                    var readerId = msg.GetParam(idField);
                    // Blank ids and ids that match no reader are skipped, so later entries move
                    // up.
                    if(string.IsNullOrWhiteSpace(readerId)) continue;

                    var readerInstance = controller.FindFirstChild<KBaseReader>(
                        r => r.CoreId == readerId, true);

                    if(readerInstance != null)
                        readerIds.Add((uint)readerInstance.Number);
                }
            }

            // The eight slots are filled front to back and padded with zeros: ids in slots 0 and 3
            // that resolve to readers 2 and 5 give 2, 5, 0, 0, 0, 0, 0, 0.
            for(var i = 0; i < 8; i++) {
                cfg.dwFollowUpCardReader[i] = (uint)(readerIds.Count > i ? readerIds[i] : 0);
            }
            // Anti-passback is enabled for the reader only if at least one follow-up reader
            // resolved.
            cfg.byEnable = readerIds.Count > 0 ? 
                ByteToBoolEnum.YES : ByteToBoolEnum.NO;
        }

        private void setupReaderPlanParams(
            KBase controller, 
            ref NET_DVR_WEEK_PLAN_CFG cfg, 
            Msg msg) {

            // acs_plan is parsed into a list of periods per weekday, each with an access type and
            // begin and end minutes.
            var periodsDict = AcsModesXmlHelper.Parse(msg.GetParam("acs_plan"));

            bool intervalsFound = false;

            for(var d = 0; d < 7; d++) {
                //serialize as "sun sat mon tue wed thu fri"
                var day = (DayOfWeek)(d == 6 ? 0 : d + 1);
                // d runs from Monday (d 0) to Saturday (d 5) and ends with Sunday (d 6).
                // updateReadersSchedule uses the same mapping when reading back.
                var periods = periodsDict[day];

                for(var i = 0; i < 8; i++) {
                    // The plan is a flat array of 7 × 8 segments; Wednesday (d 2), third period (i
                    // 2) lands at index 18.
                    var idx = d * 8 + i;

                    if(periods.Count <= i) {
                        // Segments past the day's last period are reset to disabled, so old device
                        // periods do not remain.
                        cfg.struPlanCfg[idx] = new NET_DVR_SINGLE_PLAN_SEGMENT(false);
                        continue;
                    }

                    // Periods beyond the eighth for a day are not written, because only eight
                    // segments exist per day.
                    cfg.struPlanCfg[idx].byEnable = ByteToBoolEnum.YES;
                    cfg.struPlanCfg[idx].byVerifyMode = (VerifyMethods)periods[i].AcsType;
                    cfg.struPlanCfg[idx].struTimeSegment = 
                        new NET_DVR_TIME_SEGMENT(periods[i].BeginMinutes, periods[i].EndMinutes);

                    intervalsFound = true;
                }
            }

            // The plan as a whole is enabled only if any day has at least one period.
            cfg.byEnable = intervalsFound ? ByteToBoolEnum.YES : ByteToBoolEnum.NO;
        }

        private void appendInterlockGroupsActions(KBase controller, List<SDKAction> actions) {
            // Nothing is written when no interlock table was collected.
            if(_interlock == null) return;

            NET_DVR_MULTI_DOOR_INTERLOCK_CFG cfg;
            // A fresh sized structure is used instead of the collected one; only the length of its
            // group array is taken from the collected table.
            MarshalUtils.GetSizedStruct(out cfg);
            cfg.dwMultiDoorGroup = new uint[_interlock.Value.dwMultiDoorGroup.Length];

            // Eight interlock groups of eight doors fill the flat array. Group number g + 1 starts
            // at offset g * 8, so group 2 occupies entries 8 to 15, and the array must hold at
            // least 64 entries.
            for(var g = 0; g < 8; g++) {
                var groupNumber = g + 1;
                var group = controller.FindFirstChild<KBaseILockGrp>(c => c.Number == groupNumber, false);
                var doorNumbers = new List<uint>();

                for(var d = 0; d < 8; d++) {
                    // A group missing from the tree still writes eight zeros to its range, which
                    // clears it on the device.
                    if (group != null) {
                        var typeField = string.Format("{0}.type.{1}", "DOORS", d);
                        var idField = string.Format("{0}.id.{1}", "DOORS", d);

                        if(group.DrarerexParams.ContainsParam(typeField) && group.DrarerexParams.ContainsParam(idField)) {
                            var interlockDoorID = group.DrarerexParams.GetParam(idField);
                            if(string.IsNullOrWhiteSpace(interlockDoorID))
                                continue;

                            var interlockDoor = controller.FindFirstChild<KBaseDoor>(door => door.CoreId == interlockDoorID, false);

                            // Doors are referred to by their device number; ids that are blank or
                            // match no door are skipped, so later doors move up.
                            if(interlockDoor != null)
                                doorNumbers.Add((uint)interlockDoor.Number);
                        }
                    }
                }

                // Door numbers are packed to the front of the group's range and the rest is padded
                // with zeros.
                var intervalOffset = g * 8;
                for(var d = 0; d < 8; d++) {
                    cfg.dwMultiDoorGroup[intervalOffset + d] = (uint)(doorNumbers.Count > d ? doorNumbers[d] : 0);
                }
                // byEnable is set once any group lists a door; otherwise it keeps the value the
                // sized structure started with.
                if(doorNumbers.Count != 0) {
                    cfg.byEnable = ByteToBoolEnum.YES;
                }
            }

            // One interlock action covers all eight groups.
            actions.Add(new SetInterlockConfig(controller, cfg,
                Properties.Resources.EchoInterlockConfiguration));
        }

        #endregion

        #region Collect / act

        /// <summary>
        /// Builds the write sequence. The controller anti-passback action comes first, then doors,
        /// readers, reader anti-passback, reader schedules and inputs, then multicard, output and
        /// card group data through ISAPI or SDK, and the interlock table last. Each batch except
        /// the first comes from a collected list, so a kind that was never collected adds no
        /// actions.
        /// </summary>
        internal List<SDKAction> GetConfigurationActions(KBase controller) {
            //this is not an array
            var apb = controller.DrarerexParams.GetParamAsInt32("apb_enabled") == 1;

            // The APB structure is built from scratch, with its reserved arrays set to 3 and 64
            // bytes; the collected _apb is not used here.
            NET_DVR_ANTI_SNEAK_CFG apbCfg;
            MarshalUtils.GetSizedStruct(out apbCfg);
            apbCfg.byRes1 = new byte[3];
            apbCfg.byRes2 = new byte[64];
            apbCfg.byEnable = apb ? ByteToBoolEnum.YES : ByteToBoolEnum.NO;

            var apbReaderId = controller.DrarerexParams.GetParam("apb_reader_id");
            // A blank or unknown start reader id becomes reader number 0.
            if(String.IsNullOrWhiteSpace(apbReaderId)) {
                apbCfg.dwStartCardReaderNo = 0;
            } else {
                var apbReader = controller.FindFirstChild<KBaseReader>(
                    r => r.CoreId == apbReaderId, true);
                apbCfg.dwStartCardReaderNo = (uint)(apbReader == null ? 0 : apbReader.Number);
            }

            // The controller anti-passback action is always present and always first.
            var actions = new List<SDKAction> { new SetAPBConfig(controller, apbCfg,
                Properties.Resources.EchoAPBConfiguration) };

            // Doors are written even without tree objects; in that case the collected structure
            // goes back unchanged.
            if(appendItemsActions<KBaseDoor, NET_DVR_DOOR_CFG>(
                controller, 
                _doors, 
                setupDoorParams,
                (a, n, c) => new SetDoorConfig(a, n, c, string.Empty),
                actions,
                forceWriteAll: true)) {
                actions.Last().ServiceData = new ActionServiceData(
                    Properties.Resources.EchoReadingDoorConfiguration);
            }

            // Readers, reader anti-passback and schedules are written only for readers that exist
            // in the tree, matched by Number.
            if(appendItemsActions<KBaseReader, NET_DVR_CARD_READER_CFG_V50>(
                controller,
                _readers,
                setupReaderParams,
                (a, n, c) => new SetReaderConfig(a, n, c, string.Empty),
                actions)) {
                actions.Last().ServiceData = new ActionServiceData(
                    Properties.Resources.EchoReaderConfiguration);
            }

            if(appendItemsActions<KBaseReader, NET_DVR_CARD_READER_ANTI_SNEAK_CFG>(
                controller,
                _readersApb,
                setupReaderApbParams,
                (a, n, c) => new SetReaderAPBConfig(a, n, c, string.Empty),
                actions)) {
                actions.Last().ServiceData = new ActionServiceData(
                    Properties.Resources.EchoReaderAPBConfiguration);
            }

            if(appendItemsActions<KBaseReader, NET_DVR_WEEK_PLAN_CFG>(
                controller,
                _readersSchedule,
                setupReaderPlanParams,
                (a, n, c) => new SetReaderScheduleAction(a, n, c, string.Empty),
                actions)) {
                actions.Last().ServiceData = new ActionServiceData(
                    Properties.Resources.EchoReaderScheduleAction);
            }

            // Inputs are sent with zero-based device indexes.
            if(appendItemsActions<KBaseInput, NET_DVR_ALARMIN_PARAM_V50>(
                controller,
                _inputs,
                setupInputParams,
                (a, n, c) => new SetInputConfig(a, n, c, string.Empty),
                actions,
                decrementNumber: true)) {
                actions.Last().ServiceData = new ActionServiceData(
                    Properties.Resources.EchoInputConfiguration);
            }

            // Multicard, output and card group data each have an ISAPI and an SDK form, and only
            // the form matching the controller's protocol is written.
            if(controller.ISAPISupport) {
                // ISAPI multicard data is keyed by door: the door's parameters arrive as msg,
                // setupDoorMulticardParams finds the door's multicards by the message's SourceId,
                // and the door number n goes into the single-item URL.
                if(appendItemsActions<KBaseDoor, MCFGRoot.MCFGInternal>(
                    controller,
                    _ISAPIMultiCards,
                    setupDoorMulticardParams,
                    (a, n, c) => new ISAPIPutOrPost<MCFGRoot>(a,
                        string.Format(ISAPIURLs.PUT_MCFG_SINGLE_URL, n),
                        new MCFGRoot { MultiCardCfg = c },
                        Properties.Resources.EchoMulticardConfiguration),
                    actions,
                    forceWriteAll: true)) {
                    actions.Last().ServiceData = new ActionServiceData(
                        Properties.Resources.EchoMulticardConfiguration);
                }

                // ISAPI outputs use the zero-based index in their URL, like the SDK outputs below.
                if(appendItemsActions<KBaseOutput, AlarmOutInternal.AlarmOutCfg>(
                    controller,
                    _ISAPIOutputs,
                    setupOutputParams,
                    (a, n, c) => new ISAPIPutOrPost<AlarmOutInternal>(a,
                        string.Format(ISAPIURLs.PUT_ALARM_OUT_CFG_SINGLE_URL, n),
                        new AlarmOutInternal { OutCfg = c },
                        Properties.Resources.EchoOutputConfiguration),
                    actions,
                    decrementNumber: true)) {
                    actions.Last().ServiceData = new ActionServiceData(
                        Properties.Resources.EchoOutputConfiguration);
                }

                // ISAPI card groups without a tree object are skipped, whereas the SDK branch
                // below writes them disabled through forceWriteAll.
                if(appendItemsActions<KBaseCardGrp, GroupCfgRoot.CfgInternal>(
                    controller,
                    _ISAPIGroups,
                    setupCardGroupParams,
                    (a, n, c) => new ISAPIPutOrPost<GroupCfgRoot>(a,
                        string.Format(ISAPIURLs.PUT_GROUP_CFG_SINGLE_URL, n),
                        new GroupCfgRoot { Cfg = c },
                        Properties.Resources.EchoCardGroupConfiguration),
                    actions)) {
                    actions.Last().ServiceData = new ActionServiceData(
                        Properties.Resources.EchoCardGroupConfiguration);
                }
            } else {
                // SDK multicard data is likewise written for every collected door; doors without
                // tree objects get a disabled configuration.
                if (appendItemsActions<KBaseDoor, NET_DVR_MULTI_CARD_CFG_V50>(
                    controller,
                    _multiCards, 
                    setupDoorMulticardParams,
                    (a, n, c) => new SetMultiCardConfig(a, n, c, string.Empty), 
                    actions, 
                    forceWriteAll: true)) {
                    actions.Last().ServiceData = new ActionServiceData(
                        Properties.Resources.EchoMulticardConfiguration);
                }
                if(appendItemsActions<KBaseOutput, NET_DVR_ALARMOUT_PARAM>(
                    controller, 
                    _outputs, 
                    setupOutputParams, 
                    (a, n, c) => new SetOutputConfig(a, n, c, string.Empty), 
                    actions, 
                    decrementNumber: true)) {
                    actions.Last().ServiceData = new ActionServiceData(
                        Properties.Resources.EchoOutputConfiguration);
                }

                // SDK card groups missing from the tree are written disabled with empty validity
                // dates.
                if (appendItemsActions<KBaseCardGrp, NET_DVR_GROUP_CFG>(
                    controller,
                    _groups, 
                    setupCardGroupParams, 
                    (a, n, c) => new SetGroupConfig(a, n, c, string.Empty), 
                    actions, 
                    forceWriteAll: true)) {
                    actions.Last().ServiceData = new ActionServiceData(
                        Properties.Resources.EchoCardGroupConfiguration);
                }
            }

            // The interlock action, if any, is appended last.
            appendInterlockGroupsActions(controller, actions);
            return actions;
        }


        /// <summary>
        /// Append order defines device numbering: the k-th door appended is door number k.
        /// </summary>
        internal void AppendDoor(NET_DVR_DOOR_CFG doorCfg) {
            _doors.Add(doorCfg);
        }

        /// <summary>
        /// Readers must be appended two per door, in door order, for the pairing used in
        /// appendReaderMessages to hold.
        /// </summary>
        internal void AppendReader(NET_DVR_CARD_READER_CFG_V50 readerCfg) {
            _readers.Add(readerCfg);
        }

        /// <summary>
        /// Must be appended in the same order as readers; position i pairs with reader i.
        /// </summary>
        internal void AppendReaderSchedule(NET_DVR_WEEK_PLAN_CFG readerSchedule) {
            _readersSchedule.Add(readerSchedule);
        }

        /// <summary>
        /// Must be appended in reader order as well; position i is the anti-passback setting of
        /// reader i.
        /// </summary>
        internal void AppendReaderAPB(NET_DVR_CARD_READER_ANTI_SNEAK_CFG readerApbCfg) {
            _readersApb.Add(readerApbCfg);
        }

        /// <summary>
        /// The k-th input appended is input number k, and device index k - 1.
        /// </summary>
        internal void AppendInput(NET_DVR_ALARMIN_PARAM_V50 inputCfg) {
            _inputs.Add(inputCfg);
        }

        /// <summary>
        /// ISAPI output, kept apart from the SDK overload below; only the list matching the
        /// controller's protocol is used.
        /// </summary>
        internal void AppendOutput(AlarmOutInternal.AlarmOutCfg outputCfg) {
            _ISAPIOutputs.Add(outputCfg);
        }

        internal void AppendOutput(NET_DVR_ALARMOUT_PARAM outputCfg) {
            _outputs.Add(outputCfg);
        }

        /// <summary>
        /// Replaces any earlier table. Only the last value set is used.
        /// </summary>
        internal void SetInterlock(NET_DVR_MULTI_DOOR_INTERLOCK_CFG interlockCfg) {
            _interlock = interlockCfg;
        }

        /// <summary>
        /// Replaces any earlier value. GetUpdateMessages needs this to have been called since the
        /// last Clear.
        /// </summary>
        internal void SetAPB(NET_DVR_ANTI_SNEAK_CFG apbCfg) {
            _apb = apbCfg;
        }

        /// <summary>
        /// The k-th group appended is card group number k; multicard combinations refer to it by
        /// that number.
        /// </summary>
        internal void AppendGroup(NET_DVR_GROUP_CFG groupCfg) {
            _groups.Add(groupCfg);
        }

        internal void AppendGroup(GroupCfgRoot.CfgInternal groupCfg) {
            _ISAPIGroups.Add(groupCfg);
        }

        /// <summary>
        /// The k-th multicard structure belongs to door number k.
        /// </summary>
        internal void AppendMultiGroup(NET_DVR_MULTI_CARD_CFG_V50 multiCardCfg) {
            _multiCards.Add(multiCardCfg);
        }

        /// <summary>
        /// ISAPI multicard structure of door number k for the k-th call.
        /// </summary>
        internal void AppendMultiGroup(MCFGRoot.MCFGInternal multiCardCfg) {
            _ISAPIMultiCards.Add(multiCardCfg);
        }
        #endregion

        #region Collect / update

        /// <summary>
        /// Returns up to amount unused ids of the form parent.CoreId + "." + n, for n from 1 to
        /// 999, skipping the CoreIds of existing children of type T. With parent c and children c.1
        /// and c.3, asking for two yields c.2 and c.4. Fewer ids come back if the range runs out,
        /// and Dequeue on the empty queue then throws InvalidOperationException.
        /// </summary>
        private static Queue<string> getFreeChildIds<T>(HikTreeBase parent, int amount) where T : HikTreeBase {
            var result = new Queue<string>();

            var alreadyExist = parent.FindAllChildren<T>(c => true, false).Select(c => c.CoreId).ToList();
            // The ids are only computed, not registered anywhere, so each call sees only the
            // objects already in the tree.
            for(var i = 1; i < 1000 && result.Count < amount; i++) {
                var candidate = string.Format("{0}.{1}", parent.CoreId, i);
                if(!alreadyExist.Contains(candidate)) {
                    result.Enqueue(candidate);
                }
            }

            return result;
        }

        /// <summary>
        /// Turns collected structures into create or update messages for children of the
        /// controller. It returns one (id, instance) pair per structure, index-aligned with
        /// cfgItemsList: existing objects give their CoreId and instance, new ones a reserved free
        /// id and null, and structures for which getParamsFunc returns null give an empty id, null
        /// and no message.
        /// </summary>
        internal List<Tuple<string, T>> appendCtrlItemsMessages<T, C>(
                KBase controller,
                string itemCoreType,
                Func<C, Dictionary<string, object>> getParamsFunc,
                Func<C, string> getNameFunc,
                List<C> cfgItemsList,
                List<Msg> updateMessages) where T : HikNumberBase {

            // Reserves one free id per structure up front, so each created object has an id to
            // dequeue.
            var freeIds = getFreeChildIds<T>(controller, cfgItemsList.Count);
            var idToTinstance = new List<Tuple<string, T>>();

            for(var i = 0; i < cfgItemsList.Count; i++) {
                var cfg = cfgItemsList[i];
                var updateParams = getParamsFunc(cfg);

                if(updateParams != null) {
                    // The tree object is matched by Number i + 1, the same rule appendItemsActions
                    // uses when writing.
                    var t = controller.FindFirstChild<T>(d => d.Number == i + 1, false);

                    if(t == null) { //no object found, create message
                        var newId = freeIds.Dequeue();
                        idToTinstance.Add(new Tuple<string, T>(newId, null));

                        // New objects get their number and, when the device name is not blank, a
                        // name made of the device name and the new id; Gate with id c.2 gives Gate
                        // c.2.
                        updateParams.Add("number", i + 1);
                        var name = getNameFunc(cfg);
                        if(!string.IsNullOrWhiteSpace(name)) {
                            updateParams.Add("name", string.Format("{0} {1}", name, newId));
                        }

                        updateMessages.Add(CoreMessageHelper.GetCreateObjectMessage(itemCoreType, controller.CoreId, updateParams));

                    } else { //object found, update message
                        // Existing objects keep their own type and id and receive only the
                        // converted parameters.
                        idToTinstance.Add(Tuple.Create(t.CoreId, t));
                        updateMessages.Add(CoreMessageHelper.GetUpdateObjectMessage(t.CoreType, t.CoreId, updateParams));
                    }

                } else { //(updateParams == null) - object non found
                    // Skipped structures keep their position in the returned list, so later
                    // lookups by number - 1 stay aligned.
                    idToTinstance.Add(new Tuple<string, T>(string.Empty, null));
                }

            }
            return idToTinstance;
        }

        /// <summary>
        /// Adds exactly one message per reader structure, create or update, and returns reader ids
        /// index-aligned with _readers. updateReadersApb and updateReadersSchedule rely on both of
        /// these facts.
        /// </summary>
        private List<Tuple<string, KBaseReader>> appendReaderMessages(KBase controller, List<Tuple<string, KBaseDoor>> doorIdToInstance, List<Msg> updateMessages) {
            var idToTinstance = new List<Tuple<string, KBaseReader>>();
            
            for(var i = 0; i < _readers.Count; i++) {
                var cfg = _readers[i];
                // Every reader field is copied whatever the transport abilities are, and
                // control_reader and reader_485 are always sent as 0.
                var updateParams = new Dictionary<string, object> {
                    {"description", Utils.ByteArrayToString(cfg.byCardReaderDescription)},
                    {"type_name", cfg.byCardReaderType.ToString()},
                    {"error_polarity", (int)cfg.byErrorLedPolarity},
                    {"buzzer_polarity", (int)cfg.byBuzzerPolarity},
                    {"ok_polarity", (int)cfg.byOkLedPolarity},
                    {"swipe_interval", (int)cfg.bySwipeInterval},
                    {"pass_interval", (int)cfg.byPressTimeout},
                    {"swipe_fail_times", (int)cfg.byMaxReadCardFailNum},
                    {"offline_time", (int)cfg.byOfflineCheckTime},
                    {"enable", (int)cfg.byEnable},
                    {"fail_limit", (int)cfg.byEnableFailAlarm},
                    {"tamper", (int)cfg.byEnableTamperCheck},
                    {"fp_rec_level", (int)cfg.byFingerPrintCheckLevel},
                    {"fc_rec_interval", (int)cfg.byFaceRecogizeInterval},
                    {"human_detection", (int)cfg.byLivingBodyDetect},
                    {"fc_11_msl", (int)cfg.byFaceMatch1SecurityLevel},
                    {"fc_1n_msl", (int)cfg.byFaceMatchNSecurityLevel},
                    {"live_det_level", (int)cfg.byLiveDetLevelSet},
                    {"app_mode", (int)cfg.byEnvirMode},
                    {"recog_timeout", (int)cfg.byFaceRecogizeTimeOut},
                    {"face_quality", (int)cfg.byFaceQuality},
                    {"card_reversing", (int)cfg.byEnableReverseCardNo},
                    {"fc_11_thrs", (int)cfg.byFaceMatchThreshold1},
                    {"fc_1n_thrs", (int)cfg.byFaceMatchThresholdN},
                    {"control_reader", 0},
                    {"reader_485", 0},
                };

                // Reader i belongs to door i / 2 as local reader (i % 2) + 1, so reader index 3
                // goes to the second door as its reader 2. doorIdToInstance must hold an entry for
                // every such door.
                var doorIdInstance = doorIdToInstance[i / 2];
                var localReaderNumber = ((i % 2) + 1);

                // For a door that is itself being created, the reader id is built from the new
                // door id, so door c.2 gives reader c.2.2, and the create message names the new
                // door as parent.
                if (doorIdInstance.Item2 == null) {
                    var newReaderId = string.Format("{0}.{1}", doorIdInstance.Item1, 
                        localReaderNumber);
                    idToTinstance.Add(new Tuple<string, KBaseReader>(newReaderId, null));

                    if(!string.IsNullOrWhiteSpace(Utils.ByteArrayToString(cfg.byCardReaderDescription))) {
                        updateParams.Add("name", string.Format("{0} {1}", Utils.ByteArrayToString(cfg.byCardReaderDescription), newReaderId));
                    }
                    // number here is the local reader number, 1 or 2, not the reader's position in
                    // _readers.
                    updateParams.Add("number", localReaderNumber);
                    updateMessages.Add(CoreMessageHelper.GetCreateObjectMessage(controller.ReaderType, doorIdInstance.Item1, updateParams));

                } else {
                    // Readers of an existing door are matched by LocalNumber. If that reader is
                    // missing, a free id under the door is reserved for it.
                    var readerInstance = doorIdInstance.Item2.FindFirstChild<KBaseReader>(
                        d => d.LocalNumber == localReaderNumber, false);

                    if (readerInstance == null) {
                        // Each missing reader asks for one free id under its door.
                        var newReaderId = getFreeChildIds<KBaseReader>(doorIdInstance.Item2, 1).Dequeue();
                        idToTinstance.Add(new Tuple<string, KBaseReader>(newReaderId, null));

                        if(!string.IsNullOrWhiteSpace(Utils.ByteArrayToString(cfg.byCardReaderDescription))) {
                            updateParams.Add("name", string.Format("{0} {1}", Utils.ByteArrayToString(cfg.byCardReaderDescription), newReaderId));
                        }
                        updateParams.Add("number", localReaderNumber);
                        updateMessages.Add(CoreMessageHelper.GetCreateObjectMessage(controller.ReaderType, newReaderId, doorIdInstance.Item1, updateParams));

                    } else {
                        idToTinstance.Add(new Tuple<string, KBaseReader>(readerInstance.CoreId, readerInstance));
                        updateMessages.Add(CoreMessageHelper.GetUpdateObjectMessage(readerInstance.CoreType, readerInstance.CoreId, updateParams));
                    }
                }
            }
            return idToTinstance;
        }

        private void updateReadersApb(KBase controller,
                List<Tuple<string, KBaseReader>> readerIdToInstance,
                List<Msg> updateMessages) {
            // Adds APB reference parameters to reader messages already built; no message is added
            // here.
            for(var i = 0; i < _readersApb.Count; i++) {
                var cfg = _readersApb[i];
                // Reader messages are the last _readers.Count entries, so reader i's message sits
                // at Count - _readers.Count + i; with 10 messages and 4 readers, reader 0 is at
                // index 6. This holds only if nothing is appended between appendReaderMessages and
                // this call.
                var updateMessagesNumber = updateMessages.Count - _readers.Count + i;
                for(var j = 0; j < 8; j++) {
                    var typeField = String.Format("{0}.type.{1}", "APB", j);
                    var idField = String.Format("{0}.id.{1}", "APB", j);
                    // A follow-up reader number N is the device number of reader N - 1 in
                    // _readers, and its id comes from readerIdToInstance.
                    if(cfg.byEnable == ByteToBoolEnum.YES && cfg.dwFollowUpCardReader[j] != 0) {
                        var readerIndex = (int)cfg.dwFollowUpCardReader[j] - 1;
                        updateMessages[updateMessagesNumber].SetParam(typeField, controller.ReaderType);
                        updateMessages[updateMessagesNumber].SetParam(idField, readerIdToInstance[readerIndex].Item1);
                    } else {
                        // Unused or disabled slots are written as empty strings, so earlier
                        // references on the tree object are cleared.
                        updateMessages[updateMessagesNumber].SetParam(typeField, String.Empty);
                        updateMessages[updateMessagesNumber].SetParam(idField, String.Empty);
                    }
                }
                // Both counts are fixed at 8 to match the eight slots written.
                updateMessages[updateMessagesNumber].SetParamInt(string.Format("{0}.type.count", "APB"), 8);
                updateMessages[updateMessagesNumber].SetParamInt(string.Format("{0}.id.count", "APB"), 8);
            }
        }

        /// <summary>
        /// Updates "multicard" strings in door messages.
        /// Takes into account that doors and multicards may be unmatched in count, 
        /// delete child doors if necessary
        /// </summary>
        private void updateDoorsMilticard(
            KBase controller,
            List<Tuple<string, KBaseDoor>> doorIdToInstance,
            List<Tuple<string, KBaseCardGrp>> cardGroupIdToInstance,
            List<Msg> updateMessages) {

            // Multicard create, update and delete messages are collected here and added after all
            // per-door parameters have been set.
            var tempUpdateMessages = new List<Msg>();

            for(var deviceNumber = 0; deviceNumber < _multiCards.Count; deviceNumber++) {
                var cfg = _multiCards[deviceNumber];
                // Door messages occupy the first _doors.Count entries, because doors are processed
                // first and every door yields a message, so entry deviceNumber belongs to door
                // deviceNumber + 1. _multiCards must not be longer than _doors.
                updateMessages[deviceNumber].SetParamInt("swipe_time", cfg.bySwipeIntervalTimeout);

                // Only doors that already exist can own multicard objects to update or delete; a
                // door being created starts with none.
                var doorIdInstanceNumberMatch = doorIdToInstance.FirstOrDefault(d => 
                    d.Item2 != null && d.Item2.Number == (deviceNumber + 1));

                var mcfgs = doorIdInstanceNumberMatch == null ? 
                    new List<KBaseDoorMCFG>() : doorIdInstanceNumberMatch.Item2.FindAllChildren<KBaseDoorMCFG>(
                    d => true, false);

                // When the door-level switch is on, each of the twenty slots is reconciled with
                // the door's multicard object of the same number.
                if(cfg.byEnable == ByteToBoolEnum.YES) {
                    for(var slotNumber = 0; slotNumber < 20; slotNumber++) {
                        var match = mcfgs.FirstOrDefault(d => d.Number == (slotNumber + 1));
                        var slot = cfg.struGroupCfg[slotNumber];

                        //in multicard config door level there are 20 "slots" that represent top-level multicards
                        //since doors should represent only "actual" multicards collect only enabled instances
                        //also - if card group identifier is wrong, it's actually not enabled
                        if(slot.byEnable != ByteToBoolEnum.YES) {
                            if(match != null) {
                                tempUpdateMessages.Add(
                                    CoreMessageHelper.GetDeleteObjectMessage(match.CoreType, match.CoreId));
                            }
                            continue;
                        }

                        // An enabled slot becomes a multicard object with offline_auth as "1" or
                        // "0", the schedule id converted back from the template number, the packed
                        // group list and the auth type.
                        var updateParams = new Dictionary<string, object> { 
                            { "offline_auth", slot.byEnableOfflineVerifyMode == ByteToBoolEnum.YES ? "1" : "0" }};
                        updateParams["schedule_id"] = Utils.HikTemplateToScheduleId((uint)slot.dwTemplateNo);
                        var multicardCfg = new List<Tuple<string, int>>();
                        var authType = 0;
                        // Combinations are read up to the first disabled entry or the first
                        // marker. A marker ends the list and sets auth_type, with 0xFFFFFFFF
                        // giving 1 and 0xFFFFFFFE giving 2, which reverses setupMulticardGroup.
                        for(var swipe = 0; swipe < 8; swipe++) {
                            var groupCfgInstance = slot.struGroupCombination[swipe];

                            if(groupCfgInstance.byEnable != ByteToBoolEnum.YES)
                                break;
                            if(groupCfgInstance.dwGroupNo == unchecked((uint)-1)) {
                                authType = 1;
                                break;
                            }
                            if(groupCfgInstance.dwGroupNo == unchecked((uint)-2)) {
                                authType = 2;
                                break;
                            }
                            // Group number G refers to card group structure G - 1, so its id may
                            // be an existing CoreId, a newly reserved id, or an empty string when
                            // that group was disabled.
                            multicardCfg.Add(Tuple.Create(
                                cardGroupIdToInstance[(int)groupCfgInstance.dwGroupNo - 1].Item1, 
                                (int)groupCfgInstance.byMemberNum));
                        }
                        var newMcfg = MulticardOptionsHelper.Pack(multicardCfg);
                        updateParams["multicard_cfg"] = newMcfg;
                        updateParams["auth_type"] = authType;

                        // For a door without an existing object, the parent is the id
                        // appendCtrlItemsMessages recorded at the same position.
                        var parentId = doorIdInstanceNumberMatch == null ?
                            doorIdToInstance[deviceNumber].Item1 : doorIdInstanceNumberMatch.Item1;

                        tempUpdateMessages.Add(
                            match == null ? 
                            CoreMessageHelper.GetCreateObjectMessage(controller.DoorMCFGType, parentId, updateParams) :
                            CoreMessageHelper.GetUpdateObjectMessage(controller.DoorMCFGType, match.CoreId, updateParams));
                    }

                    // The door message gets an empty multicard_cfg; the per-slot data goes into
                    // the child multicard objects instead.
                    var newMulticard = string.Empty;

                    updateMessages[deviceNumber].SetParam("multicard_cfg", newMulticard);
                } else if(doorIdInstanceNumberMatch != null) { //controller multicard is not enabled, but we still have enabled child multicards, delete all of them
                    mcfgs.ForEach(d => tempUpdateMessages.Add(
                        CoreMessageHelper.GetDeleteObjectMessage(d.CoreType, d.CoreId)));
                }
            }

            // Child messages end up after every message built so far, including the card group
            // messages.
            updateMessages.AddRange(tempUpdateMessages);
        }

        /// <summary>
        /// Updates "multicard" strings in door messages.
        /// Takes into account that doors and multicards may be unmatched in count, 
        /// delete child doors if necessary
        /// </summary>
        private void updateDoorsMilticardISAPI(
            KBase controller,
            List<Tuple<string, KBaseDoor>> doorIdToInstance,
            List<Tuple<string, KBaseCardGrp>> cardGroupIdToInstance,
            List<Msg> updateMessages) {

            // ISAPI counterpart of updateDoorsMilticard, with the same door-message indexing and
            // the same delete, create and update rules.
            var tempUpdateMessages = new List<Msg>();

            // Door messages are again assumed to sit at the start, so _ISAPIMultiCards must not be
            // longer than _doors.
            for(var deviceNumber = 0; deviceNumber < _ISAPIMultiCards.Count; deviceNumber++) {
                var cfg = _ISAPIMultiCards[deviceNumber];
                updateMessages[deviceNumber].SetParamInt("swipe_time", cfg.SwipeIntervalTimeout);

                var doorIdInstanceNumberMatch = doorIdToInstance.FirstOrDefault(d => 
                    d.Item2 != null && d.Item2.Number == (deviceNumber + 1));

                var mcfgs = doorIdInstanceNumberMatch == null ? 
                    new List<KBaseDoorMCFG>() : doorIdInstanceNumberMatch.Item2.FindAllChildren<KBaseDoorMCFG>(
                    d => true, false);

                if(cfg.Enabled) {
                    // Slots are taken by position in GroupCfg, up to twenty, and matched to
                    // multicard objects numbered position + 1. Because setupDoorMulticardParams
                    // drops empty groups, a position and the Id a group carries can differ.
                    for(var slotNumber = 0; slotNumber < 20 && slotNumber < cfg.GroupCfg.Length; slotNumber++) {
                        var match = mcfgs.FirstOrDefault(d => d.Number == (slotNumber + 1));
                        var slot = cfg.GroupCfg[slotNumber];

                        //in multicard config door level there are 20 "slots" that represent top-level multicards
                        //since doors should represent only "actual" multicards collect only enabled instances
                        //also - if card group identifier is wrong, it's actually not enabled
                        if(!slot.Enabled) {
                            if(match != null) {
                                tempUpdateMessages.Add(
                                    CoreMessageHelper.GetDeleteObjectMessage(match.CoreType, match.CoreId));
                            }
                            continue;
                        }

                        var updateParams = new Dictionary<string, object> {
                            { "offline_auth", slot.OfflineVerifyModeEnabled ? "1" : "0" }};
                        
                        updateParams["schedule_id"] = Utils.HikTemplateToScheduleId(slot.TemplateNo);

                        var multicardCfg = new List<Tuple<string, int>>();
                        var authType = 0;
                        for(var swipe = 0; swipe < 8; swipe++) {
                            // Expects eight combinations per group, as setupMulticardGroup
                            // produces. The 16-bit markers 0xFFFF and 0xFFFE map to auth types 1
                            // and 2.
                            var groupCfgInstance = slot.GroupCombination[swipe];

                            if(!groupCfgInstance.Enabled)
                                break;
                            if(groupCfgInstance.GroupNumber == 0xFFFF) {
                                authType = 1;
                                break;
                            }
                            if(groupCfgInstance.GroupNumber == 0xFFFE) {
                                authType = 2;
                                break;
                            }
                            // Group number G maps to the card group at position G - 1 of
                            // cardGroupIdToInstance, as in the SDK path.
                            multicardCfg.Add(Tuple.Create(
                                cardGroupIdToInstance[groupCfgInstance.GroupNumber - 1].Item1, 
                                (int)groupCfgInstance.MemberCount));
                        }
                        var newMcfg = MulticardOptionsHelper.Pack(multicardCfg);
                        updateParams["multicard_cfg"] = newMcfg;
                        updateParams["auth_type"] = authType;

                        var parentId = doorIdInstanceNumberMatch == null ?
                            doorIdToInstance[deviceNumber].Item1 : doorIdInstanceNumberMatch.Item1;

                        tempUpdateMessages.Add(
                            match == null ? 
                            CoreMessageHelper.GetCreateObjectMessage(controller.DoorMCFGType, parentId, updateParams) :
                            CoreMessageHelper.GetUpdateObjectMessage(controller.DoorMCFGType, match.CoreId, updateParams));
                    }

                    var newMulticard = string.Empty;

                    updateMessages[deviceNumber].SetParam("multicard_cfg", newMulticard);
                } else if(doorIdInstanceNumberMatch != null) { //controller multicard is not enabled, but we still have enabled child multicards, delete all of them
                    mcfgs.ForEach(d => tempUpdateMessages.Add(
                        CoreMessageHelper.GetDeleteObjectMessage(d.CoreType, d.CoreId)));
                }
            }

            updateMessages.AddRange(tempUpdateMessages);
        }

        private void updateReadersSchedule(List<Tuple<string, KBaseReader>> readerIdToInstance, List<Msg> updateMessages) {
            // Adds acs_plan to reader messages already built; no message is added here.
            for(var i = 0; i < _readersSchedule.Count; i++) {
                var cfg = _readersSchedule[i];
                // Uses the same end-relative indexing as updateReadersApb. That call only sets
                // parameters, so reader messages are still the last _readers.Count entries.
                var updateMessagesNumber = updateMessages.Count - _readers.Count + i;

                var acsModeString = string.Empty;
                // A disabled plan sends an empty acs_plan string.
                if(cfg.byEnable == ByteToBoolEnum.YES) {
                    var scheduleConverted = new Dictionary<DayOfWeek, List<Tuple<int, int, int>>>();
                    for(var d = 0; d < 7; d++) {
                        var intervals = new List<Tuple<int, int, int>>();
                        for(var i2 = 0; i2 < 8; i2++) {
                            var interval = cfg.struPlanCfg[d * 8 + i2];
                            // Each day's periods end at the first disabled segment, even if later
                            // segments are enabled.
                            if((byte)interval.byEnable == 0)
                                break;
                            // Times become minutes since midnight, hour × MINUTES_IN_HOUR +
                            // minute, and the verify mode becomes the access type.
                            intervals.Add(Tuple.Create((int)(byte)interval.byVerifyMode,
                                interval.struTimeSegment.struBeginTime.byMinute +
                                    interval.struTimeSegment.struBeginTime.byHour * TimeUtil.MINUTES_IN_HOUR,
                                interval.struTimeSegment.struEndTime.byMinute +
                                    interval.struTimeSegment.struEndTime.byHour * TimeUtil.MINUTES_IN_HOUR));
                        }
                        // Same day mapping as setupReaderPlanParams: d 0 to 5 are Monday to
                        // Saturday, and d 6 is Sunday.
                        var day = (DayOfWeek)(d == 6 ? 0 : d + 1);
                        scheduleConverted[day] = intervals;
                    }
                    var acsModeXml = AcsModesXmlHelper.Pack(scheduleConverted);
                    // The packed XML is stored Base64-encoded from its UTF-8 bytes.
                    acsModeString = Convert.ToBase64String(Encoding.UTF8.GetBytes(acsModeXml));
                }
                updateMessages[updateMessagesNumber].SetParam("acs_plan", acsModeString);
            }
        }

        private void appendILockGroupMessages(
            KBase controller,
            List<Tuple<string, KBaseDoor>> doorIdToInstance,
            List<Msg> updateMessages) {

            // Controllers without an interlock group type get no interlock messages.
            var iLockGroupType = controller.ILockGrpType;
            if(string.IsNullOrWhiteSpace(iLockGroupType)) {
                return;
            }

            // Eight ids are reserved up front, one for each group that might need creating.
            var freePortalGroupIds = getFreeChildIds<KBaseILockGrp>(controller, 8);

            for(var g = 0; g < 8; g++) {
                var groupNumber = g + 1;
                var group = controller.FindFirstChild<KBaseILockGrp>(d => d.Number == groupNumber, false);
                var updateParams = new Dictionary<string, object>();
                var instanceWasSet = false;

                for(var d = 0; d < 8; d++) {
                    // Door slot d of group g + 1 sits at index g * 8 + d of the flat table, as in
                    // appendInterlockGroupsActions.
                    var portalNumber = g * 8 + d;
                    var typeField = String.Format("{0}.type.{1}", "DOORS", d);
                    var idField = String.Format("{0}.id.{1}", "DOORS", d);

                    // Only values 1 to 4 become door references, picking door value - 1 from
                    // doorIdToInstance. Any other value, or a missing table, leaves the slot
                    // empty.
                    if(_interlock.HasValue && _interlock.Value.dwMultiDoorGroup[portalNumber] >= 1 &&
                            _interlock.Value.dwMultiDoorGroup[portalNumber] <= 4) {
                        updateParams.Add(typeField, controller.DoorType);
                        updateParams.Add(idField,
                            doorIdToInstance[(int)_interlock.Value.dwMultiDoorGroup[portalNumber] - 1].Item1);
                        instanceWasSet = true;
                    } else {
                        updateParams.Add(typeField, string.Empty);
                        updateParams.Add(idField, string.Empty);
                    }
                }

                updateParams.Add(String.Format("{0}.type.count", "DOORS"), 8);
                updateParams.Add(String.Format("{0}.id.count", "DOORS"), 8);

                // Existing groups are always updated, which clears their doors when none were
                // found. A missing group is created only if at least one door was set.
                if(group != null) {
                    updateMessages.Add(CoreMessageHelper.GetUpdateObjectMessage(
                        group.CoreType, group.CoreId, updateParams));
                } else if (instanceWasSet) {
                    // New groups get their one-based number and the reserved id, with the
                    // controller as parent.
                    updateParams.Add("number", groupNumber);
                    updateMessages.Add(CoreMessageHelper.GetCreateObjectMessage(
                        iLockGroupType,
                        freePortalGroupIds.Dequeue(),
                        controller.CoreId,
                        updateParams));
                }
            }
        }

        /// <summary>
        /// Builds messages in a fixed order that later steps depend on: doors first so their
        /// messages sit at the start, then card groups and multicard objects, then readers directly
        /// followed by the reader APB and schedule edits, then inputs, outputs, interlock groups
        /// and finally the controller update.
        /// </summary>
        internal List<Msg> GetUpdateMessages(KBase controller) {
            var updateMessages = new List<Msg>();

            // The door parameter function never returns null, so every door yields a message and
            // door messages fill the first _doors.Count positions.
            var doorIdToInstance = appendCtrlItemsMessages<KBaseDoor, NET_DVR_DOOR_CFG>(
                controller, controller.DoorType, 
                cfg => new Dictionary<string, object> {
                    {"door_name", Utils.ByteArrayToString(cfg.byDoorName)},
                    {"magnetic", (int)cfg.byMagneticType},
                    {"exit_button", (int)cfg.byOpenButtonType},
                    {"lock_time", (int)cfg.byOpenDuration},
                    {"lock_pass", (int)cfg.byDisabledOpenDuration},
                    {"duress_code", Utils.ByteArrayToString(cfg.byStressPassword)},
                    {"super_pass", Utils.ByteArrayToString(cfg.bySuperPassword)},
                    {"dismiss_code", Utils.ByteArrayToString(cfg.byUnlockPassword)},
                    {"alarm_time", (int)cfg.byMagneticAlarmTimeout},
                    {"eldwdc", (int)cfg.byEnableDoorLock},
                    {"enable_f_card", (int)cfg.byEnableLeaderCard},
                    {"lcard_mode", (int)cfg.byLeaderCardMode},
                    {"reamin_open_time", (int)cfg.dwLeaderCardOpenDuration},
                }, cfg => Utils.ByteArrayToString(cfg.byDoorName), _doors, updateMessages);
            
            var cardGroupType = controller.CardGroupType;
            // Card groups and multicard objects are handled only when the controller defines a
            // card group type.
            if(!string.IsNullOrWhiteSpace(cardGroupType)) {
                List<Tuple<string, KBaseCardGrp>> cardGroupInstances;
                // The protocol decides which card group and multicard lists are read; the other
                // pair is ignored.
                if(controller.ISAPISupport) {
                    cardGroupInstances = appendCtrlItemsMessages<KBaseCardGrp, GroupCfgRoot.CfgInternal>(
                        controller, 
                        cardGroupType,
                        cfg => {
                            // Disabled groups produce no message but keep their position in
                            // cardGroupInstances, so multicard lookups by group number still line
                            // up.
                            if(cfg.Enabled)
                                return new Dictionary<string, object> {
                                    {"group_name", cfg.GroupName},
                                    {"date_range", cfg.Period.ToString()}};
                            return null;
                        }, 
                        cfg => cfg.GroupName,
                        _ISAPIGroups,
                        updateMessages);
                    updateDoorsMilticardISAPI(controller, doorIdToInstance, cardGroupInstances, updateMessages);
                } else {
                    cardGroupInstances = appendCtrlItemsMessages<KBaseCardGrp, NET_DVR_GROUP_CFG>(
                        controller,
                        cardGroupType,
                        cfg => {
                            if(cfg.byEnable == ByteToBoolEnum.YES)
                                return new Dictionary<string, object> {
                                    {"group_name", Utils.ByteArrayToString(cfg.byGroupName)},
                                    {"date_range", cfg.struValidPeriodCfg.ToString()}};
                            return null;
                        },
                        cfg => Utils.ByteArrayToString(cfg.byGroupName),
                        _groups,
                        updateMessages);

                    updateDoorsMilticard(controller, doorIdToInstance, cardGroupInstances, updateMessages);
                }
            } //CardGroupType is supported

            // Must come after the door step, because readers are placed under the door ids it
            // returned.
            var readerIdToInstance = appendReaderMessages(controller, doorIdToInstance, updateMessages);
            // These two calls must follow appendReaderMessages directly, since both address reader
            // messages by their distance from the end of the list.
            updateReadersApb(controller, readerIdToInstance, updateMessages);
            updateReadersSchedule(readerIdToInstance, updateMessages);

            // Input messages are built for every collected input; any ids they return are not
            // needed later.
            appendCtrlItemsMessages<KBaseInput, NET_DVR_ALARMIN_PARAM_V50>(
                controller,
                controller.InputType,
                cfg => new Dictionary<string, object> {
                    {"zone_name", Utils.ByteArrayToString(cfg.byName)},
                    {"detector_type", (int)cfg.wDetectorType},
                    {"zone_type", (int)cfg.byType},
                    {"sensivity", (int)cfg.bySensitivityParam},
                }, cfg => Utils.ByteArrayToString(cfg.byName), _inputs, updateMessages);

            // Outputs follow the same protocol choice as card groups.
            if(controller.ISAPISupport) {
                appendCtrlItemsMessages<KBaseOutput, AlarmOutInternal.AlarmOutCfg>(
                    controller,
                    controller.OutputType,
                    cfg => new Dictionary<string, object> {
                        {"relay_name", cfg.Name},
                        {"output_delay", cfg.Delay}},
                    cfg => cfg.Name,
                    _ISAPIOutputs,
                    updateMessages);
            } else {
                appendCtrlItemsMessages<KBaseOutput, NET_DVR_ALARMOUT_PARAM>(
                    controller,
                    controller.OutputType,
                    cfg => new Dictionary<string, object> {
                        {"relay_name", Utils.ByteArrayToString(cfg.byName)},
                        {"output_delay", cfg.wDelay}},
                    cfg => Utils.ByteArrayToString(cfg.byName),
                    _outputs,
                    updateMessages);
            }
            
            // Interlock groups refer to doors through the door id list built first.
            appendILockGroupMessages(controller, doorIdToInstance, updateMessages);

            // Requires SetAPB to have run. A start reader number N becomes the id of reader N - 1,
            // and 0 means no start reader.
            var apbReaderId = _apb.Value.dwStartCardReaderNo == 0 ? 
                String.Empty : readerIdToInstance[(int)_apb.Value.dwStartCardReaderNo - 1].Item1;

            // Besides anti-passback, the controller update carries a readable abilities summary
            // from the transport and the controller serial.
            var apbParams = new Dictionary<string, object> {
                {"apb_reader_id", apbReaderId},
                {"apb_enabled", (int)_apb.Value.byEnable},
                {"info_text", controller.GetTransport().GetAbilitiesReadableInfo()},
                {"info_serial", controller.GetSerial()},
            };
            // The controller's own update is always the last message.
            updateMessages.Add(CoreMessageHelper.GetUpdateObjectMessage(
                controller.CoreType, controller.CoreId, apbParams));

            return updateMessages;
        }

        #endregion
    }
}
