/*
 * Drives one controller over a polled transport. A poll reads the version, mode and user-bank
 * limits when HardwareConfig is unknown, then the event bounds and new event records, then up to
 * ten queued reacts, and finally widens the bank limits if card storage has grown. Core commands
 * in onMessage and directory changes from SprParser do no I/O themselves: they enqueue
 * TransportReact items, which doReacts sends later. beforeReact patches user packets just before
 * they go out, and afterReact folds each answer into CStorage, _config or the flags. A missing
 * answer, seen by onPacket, or a failed poll drops HardwareConfig and reports LINK_LOST, and
 * AddReact refuses new work until the hardware is read again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using Properties = QuadeDor.welvenia_run.Properties;
using JaldeRen;

namespace QuadeDor
{
    /// <summary>
    /// Its fields are shared between the polling path, which performs all transport exchanges, and
    /// the message and directory-event handlers, which enqueue reacts through AddReact or
    /// AddReacts.
    /// </summary>
    internal class Controller : GateTreeBase, IPollable, ICommandReactor
    {
        /// <summary>
        /// When a bank limit must grow, the target becomes CStorage.LimitIndex plus this headroom,
        /// so the limit is not rewritten for each new user. For example, LimitIndex 100 gives a
        /// target of 120 slots.
        /// </summary>
        private readonly static ushort USER_LIMIT_DELTA = 20;
        /// <summary>
        /// Set by SendSpr. It is cleared by the EndUsersFullWrite react or by onPacket on a missing
        /// answer. While it is set, checkUserBanksLimits leaves the limits alone and SendSpr
        /// refuses to start another full write.
        /// </summary>
        private bool _fullCfgWriting = false;
        /// <summary>
        /// onPacket sets this to 10 on a missing answer, so the next ten polls return false
        /// straight away without touching the bus.
        /// </summary>
        int _pollSkipCount = 0;
        /// <summary>
        /// Holds LastEventNum, the event-ring position already consumed. onEventBounds reads it and
        /// moves it forward.
        /// </summary>
        GateRegistry _registry;
        /// <summary>
        /// Filled one part at a time by the Config* reacts queued for READ_CONFIG, and published
        /// when the free-logic part arrives.
        /// </summary>
        ControllerConfig _config;
        /// <summary>
        /// null means the link state is not known yet, so the first success or failure is treated
        /// as a change and reported.
        /// </summary>
        bool? _connected;
        /// <summary>
        /// Retry count passed to every DoCommandSync call. It defaults to 10 and is replaced only
        /// by a noanswer_count value from 1 to 10.
        /// </summary>
        int _noanswerTryCount;
        /// <summary>
        /// Utils.SystemTicks value when the last poll finished. Poll compares it with no_poll to
        /// space polls apart.
        /// </summary>
        int _lastPollTicks;
        /// <summary>
        /// Slot counts currently written as limits of the first and second bank. They are decoded
        /// from flash at connect time and replaced after limit writes and after a full user write.
        /// </summary>
        Tuple<ushort, ushort> _userBanksLimits; // select outer LimitIndex
        ConcurrentQueue<TransportReact> _reactsQueue;
        /// <summary>
        /// States last reported to the core. Seeded from initial_state in onInit, and replaced by
        /// LINK_LOST or by the port bits.
        /// </summary>
        List<string> _currentStates;
        /// <summary>
        /// Last free-places value read from a parking controller. null means unknown, which forces
        /// a read and a fresh ANALOG_PARAMS message.
        /// </summary>
        private uint? _parkingCounter;
        /// <summary>
        /// Set after events are read, after a ParkingLimitSet react and after a failed poll, so
        /// that the counter is read again on the next poll with no pending events.
        /// </summary>
        private bool _needUpdateParkingCounter;
        /// <summary>
        /// Maps directory user ids to controller card slots. It is recreated with the right size
        /// each time onControllerInfo runs.
        /// </summary>
        internal CardStorage CStorage { get; private set; }
        /// <summary>
        /// null until version and mode have been read. It is reset to null whenever the link is
        /// lost, which makes the next poll read it again.
        /// </summary>
        internal HardwareConfig HardwareConfig { get; private set; }

        /// <summary>
        /// Parse DRAREREX tzsync section.
        /// Key - tz index, Value - Timezone
        /// </summary>
        internal Dictionary<byte, JaldeRen.Timezone> GetTzSync()
        {
            return Utils.ParseTzSyncLib(DrarerexParams, 7);
        }

        /// <summary>
        /// Builds (logic byte, delay byte) pairs for slots 0 to 57. For each even slot i it looks
        /// for the FL entry whose msg_id equals i. If there is none, both i and i+1 get 0xFF/0xFF.
        /// FL.rdr then picks which slot of the pair receives the setting: 0 the even slot, 1 the
        /// odd slot, 2 both, 3 neither. Any other value throws.
        /// </summary>
        private Dictionary<byte, Tuple<byte, byte>> parseFreeLogicParams()
        {
            // Maps the FL entry index to its msg_id. With FL.msg_id.count at zero, every slot ends
            // up 0xFF/0xFF.
            Dictionary<int, byte> fllist = new Dictionary<int, byte>();
            int fllist_count = DrarerexParams.GetParamAsInt32("FL.msg_id.count");
            for (int i = 0; i < fllist_count; i++)
            {
                fllist[i] = DrarerexParams.GetParamAsByte($"FL.msg_id.{i}");
            };

            var result = new Dictionary<byte, Tuple<byte, byte>>();
            // i takes the values 0, 2, …, 56 and adds key i+1 each time, which gives exactly the
            // 58 keys that getFreeLogicWriteReacts indexes.
            for (byte i = 0; i <= 56; i += 2)
            {
                if (!fllist.ContainsValue(i))
                {
                    result.Add(i, new Tuple<byte, byte>(0xFF, 0xFF));
                    result.Add((byte)(i + 1), new Tuple<byte, byte>(0xFF, 0xFF));
                    continue;
                }
                // If several FL entries share a msg_id, only one of them is used.
                int fllist_index = fllist.FirstOrDefault(x => x.Value == i).Key;
                // Byte.Parse throws on text that is not a number from 0 to 255. A bad FL parameter
                // therefore aborts the whole parse, and SendConfig with it.
                byte readertype = Byte.Parse(DrarerexParams.GetParam($"FL.rdr.{fllist_index}")); // какие считыватели
                byte onoff = Byte.Parse(DrarerexParams.GetParam($"FL.onoff.{fllist_index}")); // включить, выключить, перемен, с фикс. уст,
                byte nc = Byte.Parse(DrarerexParams.GetParam($"FL.nc.{fllist_index}")); // нормально замкнутый/разомкн
                byte delay = Byte.Parse(DrarerexParams.GetParam($"FL.time.{fllist_index}")); // задержка
                // Traced for onoff=1 and nc=2: (1<<4)|0x08|0x60|2 = 0x10|0x08|0x60|0x02 = 0x7A.
                // Only bit 0 of onoff and the low three bits of nc reach the byte.
                byte normal = (byte)((((onoff & 1) << 4) | 0x8 | 0x60 | (nc & 7)));
                // Values 2 and 3 override both the computed byte and the configured delay with
                // fixed pairs, 0x73/0x55 and 0x73/0xAA.
                if (onoff == 2) // фиксированное состояние
                {
                    normal = 0x73;
                    delay = 0x55;
                }
                else if (onoff == 3)
                {
                    normal = 0x73;
                    delay = 0xAA;
                }
                switch (readertype)
                {
                    case 3: // на варианты управления тревогой здесь не смотрим, кроме как чтобы не ставить альг
                        result.Add(i, new Tuple<byte, byte>(0xFF, 0xFF));
                        result.Add((byte)(i + 1), new Tuple<byte, byte>(0xFF, 0xFF));
                        break;
                    case 0:
                        result.Add(i, new Tuple<byte, byte>(normal, delay));
                        result.Add((byte)(i + 1), new Tuple<byte, byte>(0xFF, 0xFF));
                        break;
                    case 1:
                        result.Add(i, new Tuple<byte, byte>(0xFF, 0xFF));
                        result.Add((byte)(i + 1), new Tuple<byte, byte>(normal, delay));
                        break;
                    case 2:
                        result.Add(i, new Tuple<byte, byte>(normal, delay));
                        result.Add((byte)(i + 1), new Tuple<byte, byte>(normal, delay));
                        break;
                    default:
                        throw new ArgumentException(Properties.Resources.CtrlInvalidFreeLogic);
                };
            };

            return result;
        }

        /// <summary>
        /// Flattens the parsed pairs into two 58-byte blocks in slot order. Logic bytes go to RTC
        /// address 0x100 and delays to 0x200, and only the second write carries an echo. No react
        /// is built if the parse throws.
        /// </summary>
        private List<TransportReact> getFreeLogicWriteReacts()
        {
            List<byte> logic_params = new List<byte>();
            List<byte> delays = new List<byte>();
            var free_logics = parseFreeLogicParams();
            for (byte i = 0; i <= 57; i++)
            {
                var free_logic = free_logics[i];
                logic_params.Add(free_logic.Item1);
                delays.Add(free_logic.Item2);
            };

            return new List<TransportReact>() {
                    new TransportReact(this, Commands.GetRtcWrite(
                            LogicAddress, 0x100, logic_params)),
                    new TransportReact(this, Commands.GetRtcWrite(
                            LogicAddress, 0x200, delays),
                            Properties.Resources.CtrlFLWritten)
                };
        }

        /// <summary>
        /// Only defaults and directory subscriptions are set here. Poll registration and
        /// _currentStates are set up in onInit.
        /// </summary>
        internal Controller(Msg prms)
            : base(prms)
        {
            HardwareConfig = null;
            _connected = null;
            _pollSkipCount = 0;
            _config = new ControllerConfig();
            _reactsQueue = new ConcurrentQueue<TransportReact>();
            _registry = new GateRegistry(prms.SourceId);
            // 10 is also the largest value updateTryCount accepts.
            _noanswerTryCount = 10;
            _lastPollTicks = 0;
            _userBanksLimits = null;

            // Directory changes become reacts through these handlers. The handlers drop them while
            // the hardware is unknown or unsupported.
            SprParser.Get().OnUserDynamic += onUserDynamic;
            SprParser.Get().OnTimeZoneDynamic += onTimeZoneDynamic;
            SprParser.Get().OnLevelDynamic += onLevelDynamic;
        }

        private void onLevelDynamic(object sender, DynamicArgs<Level> e) { }

        /// <summary>
        /// Any time-zone change rewrites the complete time-zone set, not just the changed zone.
        /// </summary>
        private void onTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            if (HardwareConfig == null || !HardwareConfig.Supported) return;
            AddReacts((new GateSpr(this)).GetAllTzWriteReact());
        }

        /// <summary>
        /// Builds reacts from the old and new user objects. Card slots are only resolved later, in
        /// beforeReact, just before sending.
        /// </summary>
        private void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            if (HardwareConfig == null || !HardwareConfig.Supported) return;
            AddReacts((new GateSpr(this)).GetUserDynamicReacts(e.ObjOld, e.ObjNew));
        }

        /// <summary>
        /// Does the link bookkeeping for every transport answer and returns whether a packet
        /// arrived; the packet content is not inspected. On a missing answer it reports LINK_LOST
        /// once per outage, and on any missing answer it drops HardwareConfig, ends a full write
        /// and schedules ten skipped polls. The first answer after an unknown or lost link sends
        /// LINK_OK.
        /// </summary>
        private bool onPacket(GatePacket packet)
        {
            bool result = packet != null;
            if (packet == null)
            {
                // The message, the storage close and the state reset happen only on the change
                // from connected or unknown, so repeated misses do not flood the core.
                if (_connected == null || _connected.Value)
                {
                    _connected = false;
                    sendMessage("LINK_LOST", "");
                    if (CStorage != null) CStorage.CloseStorage();
                    _currentStates.Clear();
                    _currentStates.Add("LINK_LOST");
                    sendStates();
                }
                // These run on every missing answer. Once the skips are used up, the next poll
                // reads version, mode and limits again.
                HardwareConfig = null;
                _fullCfgWriting = false;
                _pollSkipCount = 10;
            }
            else
            {
                // Only the message is sent here. States are reported again by onPortsReaded,
                // because LINK_LOST in _currentStates differs from the port states.
                if (_connected == null || _connected.Value == false)
                {
                    sendMessage("LINK_OK", "");
                    _connected = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Each read is tagged with a SpecialTypes value that afterReact passes to
        /// ModifyControllerConfig. The free-logic read is added last because its answer publishes
        /// _config; the parts queued before it must already be stored. The limits read from the
        /// extended bank is added only in parking mode.
        /// </summary>
        private List<TransportReact> getReadControllerConfigReacts()
        {
            List<TransportReact> result = new List<TransportReact>();
            result.Add(new TransportReact(this, Commands.GetFlashRead(LogicAddress,
                0x0, 4, Bank.First), new TransportReact.SpecialData(TransportReact.SpecialTypes.ConfigTimesInPart, null), ""));
            result.Add(new TransportReact(this, Commands.GetFlashRead(LogicAddress,
                0x0, 4, Bank.Second), new TransportReact.SpecialData(TransportReact.SpecialTypes.ConfigTimesOutPart, null), ""));
            result.Add(new TransportReact(this,
                Commands.GetRtcRead(LogicAddress, 0x16, 1), new TransportReact.SpecialData(TransportReact.SpecialTypes.ConfigApbPart, null), ""));
            result.Add(new TransportReact(this,
                Commands.GetEepromRead(LogicAddress, 0x2, 1), new TransportReact.SpecialData(TransportReact.SpecialTypes.ConfigRelayTimeout, null), ""));
            if (HardwareConfig.Mode == HardwareConfig.Modes.Parking)
                result.Add(new TransportReact(this, Commands.GetFlashRead(LogicAddress,
                    0x0, 4, Bank.Extended), new TransportReact.SpecialData(TransportReact.SpecialTypes.ConfigLimitsPart, null), ""));

            // freelogic ?
            result.Add(new TransportReact(this,
                Commands.GetEepromRead(LogicAddress, 0x00, 1), new TransportReact.SpecialData(TransportReact.SpecialTypes.ConfigFreeLogicPart, null), ""));
            return result;
        }

        /// <summary>
        /// Reverses the encodings used by SendConfig. gate_timeout is TimeAccessIn/2, so a stored
        /// 10 gives 5. relay_timeout is RelayTimeout*0.2 truncated, so 15 gives 3 and 14 gives 2.
        /// use_apb is true only for 0x16, the byte SendConfig writes when APB is enabled.
        /// </summary>
        internal static Dictionary<string, object> GetConfigParams(ControllerConfig cc, HardwareConfig hc)
        {
            var result = new Dictionary<string, object>() {
                {"time_relay_in", cc.TimeRelayIn},
                {"time_access_in", cc.TimeAccessIn},
                {"time_held_in", cc.TimeHeldIn},
                {"time_approve_in", cc.TimeApproveIn},
                {"time_relay_out", cc.TimeRelayOut},
                {"time_access_out", cc.TimeAccessOut},
                {"time_held_out", cc.TimeHeldOut},
                {"time_approve_out", cc.TimeApproveOut},
                {"gate_delay", cc.TimeRelayIn},
                {"gate_timeout", cc.TimeAccessIn / 2},
                {"relay_timeout", (int)(cc.RelayTimeout * 0.2)},

                {"use_apb", cc.UseApb == 0x16},
                {"use_free_logic", cc.UseFreeLogic}
            };
            // Outside parking mode the limits are reported as the full range 0 to 0xFFFF instead
            // of the values in cc.
            var isParking = hc.Mode == HardwareConfig.Modes.Parking;
            result.Add("limit_min", isParking ? cc.LimitMin : 0);
            result.Add("limit_max", isParking ? cc.LimitMax : 0xFFFF);

            // The same diagnostic string that onControllerInfo compares with the stored
            // version_str.
            result.Add("version_str", hc.GetDiagDataStr());

            return result;
        }

        internal Msg GetUpdateConfigMessage(ControllerConfig cc, HardwareConfig hc)
        {
            return CoreMessageHelper.GetUpdateObjectMessage(CoreType, CoreId,
                GetConfigParams(cc, hc));
        }

        private void debug(string info, string prefix = "debug")
        {
            Utils.WriteDiagInfo(info, CoreId, prefix);
        }

        #region Polling

        /// <summary>
        /// Splits a total slot count into per-bank counts. In TwoDoors mode both banks get the
        /// whole value. Otherwise the first bank fills up to UsersCount and the remainder goes to
        /// the second bank. With UsersCount 8000, index 300 gives (300, 0) and index 8050 gives
        /// (8000, 50).
        /// </summary>
        internal Tuple<ushort, ushort> GetBanksLimit(ushort liminIndex)
        {
            if (HardwareConfig.Mode == HardwareConfig.Modes.TwoDoors)
                return Tuple.Create(liminIndex, liminIndex);
            return (liminIndex <= HardwareConfig.UsersCount)
                ? Tuple.Create(liminIndex, (ushort)0)
                : Tuple.Create(HardwareConfig.UsersCount,
                (ushort)(liminIndex - HardwareConfig.UsersCount));
        }

        /// <summary>
        /// Makes sure both bank limits cover CStorage.LimitIndex. If either falls short, new limits
        /// are written to flash address 190 of each bank. _userBanksLimits is updated after each
        /// successful write, so if the second write fails, the first bank is already recorded and
        /// the next poll retries the rest.
        /// </summary>
        private bool checkUserBanksLimits(Transport transport, ref int transactionCount)
        {
            // During a full write, the EndUsersFullWrite react sets the limits itself.
            if (_fullCfgWriting) return true;
            // get cs limits
            var csLimits = GetBanksLimit(CStorage.LimitIndex);
            // Both banks must already reach the storage needs; otherwise both are rewritten.
            if (_userBanksLimits.Item1 >= csLimits.Item1 && _userBanksLimits.Item2 >= csLimits.Item2)
                return true;
            // change limits
            csLimits = GetBanksLimit((ushort)(CStorage.LimitIndex + USER_LIMIT_DELTA));
            // A limit is stored as a big-endian byte offset, 192 + slots*8. A target of 120 slots
            // gives 192 + 960 = 1152 = 0x0480, written as 0x04, 0x80. extractUserLimitFromOffset
            // decodes it back.
            ushort memOffset = (ushort)((csLimits.Item1 << 3) + 192);
            GatePacket ans = transport.DoCommandSync(Commands.GetFlashWrite(LogicAddress, 190,
                Bank.First, new List<byte> { (byte)((memOffset >> 8) & 0xFF), (byte)(memOffset & 0xFF) }),
                _noanswerTryCount);
            // A missing answer goes through onPacket, which also starts the link-lost handling.
            if (!onPacket(ans)) return false;
            Utils.WriteDiagInfo(string.Format("Change limit. Frist bank ok. Target: {0}/{1}",
                csLimits.Item1, csLimits.Item2), CoreId, "poll");
            // Every bus exchange is counted so that Poll can report the average answer time.
            transactionCount++;
            _userBanksLimits = Tuple.Create(csLimits.Item1, _userBanksLimits.Item2);
            memOffset = (ushort)((csLimits.Item2 << 3) + 192);
            ans = transport.DoCommandSync(Commands.GetFlashWrite(LogicAddress, 190,
                Bank.Second, new List<byte> { (byte)((memOffset >> 8) & 0xFF), (byte)(memOffset & 0xFF) }),
                _noanswerTryCount);
            if (!onPacket(ans)) return false;
            debug(string.Format("Change limit. Second bank ok. Target: {0}/{1}",
                csLimits.Item1, csLimits.Item2), "poll");
            transactionCount++;
            _userBanksLimits = Tuple.Create(csLimits.Item1, csLimits.Item2);

            return true;
        }

        /// <summary>
        /// 1) Проверить версию/режим и получить данные
        /// 2) Проверить границу в контроллере
        /// 3) Забрать столько, чтобы вмещалось в одну команду - вычесть полученные
        ///     отправить их в аплинк
        /// 4) Выполнить реакции
        /// 5) Проверку на лимит
        /// </summary>
        /// <returns>Success</returns>
        private bool poll(Transport transport, out int transactionCount)
        {
            // Zeroed first so that every early return reports the exchanges made so far, which
            // Poll divides the elapsed time by.
            transactionCount = 0;
            // Any exception is logged and counted as a failed poll, which Poll turns into
            // LINK_LOST handling.
            try
            {
                // Unsupported hardware is not polled again. This is not treated as a link loss.
                if (HardwareConfig != null && (!HardwareConfig.Supported)) return true;

                // Skipped polls return false. _connected is already false by then, so Poll does
                // not report LINK_LOST again.
                if (_pollSkipCount > 0)
                {
                    _pollSkipCount--;
                    Program.PerformanceFormInst.Update(CoreId, PerformancePart.SkipCount, _pollSkipCount);
                    return false;
                }

                Program.PerformanceFormInst.Update(CoreId, PerformancePart.SkipCount, _pollSkipCount);
                Program.PerformanceFormInst.Update(CoreId, PerformancePart.PollNow, "*");

                GatePacket ver_packet;
                GatePacket mode_packet;

                // Runs on the first poll and after every link loss. All four requests are sent
                // before any answer is checked. The && chain calls onControllerInfo only when all
                // four answers arrived, and it stops at the first missing one.
                if (HardwareConfig == null)
                {
                    ver_packet = transport.DoCommandSync(Commands.GetVersion(LogicAddress), _noanswerTryCount);
                    mode_packet = transport.DoCommandSync(Commands.GetMode(LogicAddress), _noanswerTryCount);
                    var firstBankLimitPacket = transport.DoCommandSync(Commands.GetFlashRead(LogicAddress, 190, 2, Bank.First), _noanswerTryCount);
                    var secondBankLimitPacket = transport.DoCommandSync(Commands.GetFlashRead(LogicAddress, 190, 2, Bank.Second), _noanswerTryCount);
                    transactionCount += 4;
                    if (!(onPacket(ver_packet) && onPacket(mode_packet) && onPacket(firstBankLimitPacket) && onPacket(secondBankLimitPacket) &&
                        onControllerInfo(ver_packet.Data, mode_packet.Data, firstBankLimitPacket.Data, secondBankLimitPacket.Data)))
                    {
                        debug("bad ver/mode/limits", "poll");
                        return false;
                    }
                }

                // The bounds are read on every poll. onEventBounds then decides between reading
                // events, repairing the bounds, or reading ports.
                var bounds_packet = transport.DoCommandSync(Commands.GetEventBounds(LogicAddress), _noanswerTryCount);
                transactionCount++;
                if (!onPacket(bounds_packet))
                {
                    debug("bad bounds", "poll");
                    return false;
                }

                if (!onEventBounds(bounds_packet.Data, transport, ref transactionCount))
                {
                    debug("bad events", "poll");
                    return false;
                }

                // Queued reacts run only after the events have been handled, at most ten per poll.
                if ((!doReacts(transport, ref transactionCount))) return false;

                // The limit check is the last step, and its result is the result of the poll.
                return checkUserBanksLimits(transport, ref transactionCount);
            }
            catch (Exception e)
            {
                debug("exception: "+e.ToString(), "poll");
                return false;
            }
        }

        /// <summary>
        /// A positive no_poll is a minimum number of ticks between polls. With no_poll 500, a last
        /// poll at 10000 and a current time of 10300, the call returns without polling. The value 1
        /// also removes the controller from polling in onSetParams and onInit.
        /// </summary>
        public void Poll(Transport transport)
        {
            int noPoll = DrarerexParams.GetParamAsInt32("no_poll");
            // If the tick counter has gone backwards, the interval restarts from now instead of
            // producing a negative difference.
            if (Utils.SystemTicks < _lastPollTicks)
                _lastPollTicks = Utils.SystemTicks;

            if ((noPoll > 0) && (Utils.SystemTicks - _lastPollTicks < noPoll))
                return;

            Program.PerformanceFormInst.Update(CoreId, PerformancePart.NoPollFlag, String.Empty);
            Program.PerformanceFormInst.Update(CoreId, PerformancePart.Name, DrarerexParams.GetParam("name"));

            // AnswerTime is the average number of ticks per exchange, or -1 when no exchange
            // happened, as on a skipped poll.
            int pollStartTicks = Utils.SystemTicks;
            int transactionCount; // listen.max.times
            var succeed = poll(transport, out transactionCount);
            _lastPollTicks = Utils.SystemTicks;
            Program.PerformanceFormInst.Update(CoreId, PerformancePart.AnswerTime,
                transactionCount == 0 ? -1 : (Utils.SystemTicks - pollStartTicks) / transactionCount);

            // A failure while connected or unknown performs the full link-lost reset, including
            // the parking counter, which onPacket does not touch.
            if (_connected == null || _connected.Value)
            {
                if (!succeed)
                {
                    if (CStorage != null) CStorage.CloseStorage();
                    _parkingCounter = null;
                    _needUpdateParkingCounter = true;
                    _currentStates.Clear();
                    _currentStates.Add("LINK_LOST");
                    sendMessage("LINK_LOST", "");
                    HardwareConfig = null;
                    sendStates();
                    _connected = false;
                }
            }
            // Success after an unknown or lost link marks the link up. The LINK_OK message has
            // already been sent by onPacket.
            if ((_connected == null || _connected.Value == false) && (succeed))
            {
                _connected = true;
            }
            Program.PerformanceFormInst.Update(CoreId, PerformancePart.PollNow, String.Empty);
            Program.PerformanceFormInst.Update(CoreId, PerformancePart.OnlineFlag, _connected);
        }
        #endregion

        /// <summary>
        /// Drops the card storage and removes the controller from the polling loop.
        /// </summary>
        protected override void onDelete()
        {
            if (CStorage != null) CStorage.RemoveStorage();
            GetParent<GateRoot>().RemoveFromPoll(this);
        }

        /// <summary>
        /// Values outside 1 to 10 and a missing parameter leave the current retry count unchanged.
        /// </summary>
        private void updateTryCount(Msg message)
        {
            if (message.ContainsParam("noanswer_count"))
            {
                int newCount = message.GetParamAsInt32("noanswer_count");
                if (newCount >= 1 && newCount <= 10) _noanswerTryCount = newCount;
            }
        }

        /// <summary>
        /// With no_poll equal to 1, queued reacts are dropped by replacing the queue and the
        /// controller leaves the polling loop. Any other value adds it back.
        /// </summary>
        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            updateTryCount(DrarerexParams);
            if (DrarerexParams.GetParamAsInt32("no_poll") == 1)
            {
                Program.PerformanceFormInst.Drop(CoreId, PerformancePart.NoPollFlag, "*");
                _reactsQueue = new ConcurrentQueue<TransportReact>();
                GetParent<GateRoot>().RemoveFromPoll(this);
            }
            else
                GetParent<GateRoot>().AddToPoll(this);
        }

        /// <summary>
        /// Applies the same no_poll rule as onSetParams. initial_state is split on '+', so
        /// "GERCON1+SENSOR2" seeds two states.
        /// </summary>
        protected override void onInit(Msg message)
        {
            updateTryCount(message);
            if (DrarerexParams.GetParamAsInt32("no_poll") != 1)
                GetParent<GateRoot>().AddToPoll(this);
            else
            {
                Program.PerformanceFormInst.Drop(CoreId, PerformancePart.NoPollFlag, "*");
                _reactsQueue = new ConcurrentQueue<TransportReact>();
            }
            _currentStates = new List<string>();
            if (message.ContainsParam("initial_state"))
                _currentStates.AddRange(
                    message.GetParam("initial_state").Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries)
                    );
        }

        /// <summary>
        /// Sends a system message stating the reason, and returns true only when the link is up and
        /// the hardware is known and supported.
        /// </summary>
        private bool checkReady()
        {
            if (_connected == null || !_connected.Value || HardwareConfig == null)
                SendSysMessage(Properties.Resources.CtrlNotInited);
            else if (!HardwareConfig.Supported)
                SendSysMessage(Properties.Resources.CtrlNotSupported);
            else
                return true;
            return false;
        }

        /// <summary>
        /// Only the low byte of the address parameter is used, so 257 becomes 1. Zero and an
        /// address already used by another controller under the same root are rejected. Version
        /// 0x41 with release 0x10 or 0x0A and below gets the address at offset 32 of both flash
        /// banks and of RTC. Other hardware gets it at EEPROM 1. The reboot is queued last, after
        /// the writes.
        /// </summary>
        private void setAddress(Msg message)
        {
            var addressToSet = (byte)(message.GetParamAsInt32("address") & 0xFF);
            if (addressToSet == 0)
            {
                SendSysMessage(string.Format(Properties.Resources.InvalidControllerAddressFormat, message.GetParam("address")));
                return;
            }

            if (GetParent<GateRoot>().FindFirstChild<Controller>(c => c.LogicAddress == addressToSet, false) != null)
            {
                SendSysMessage(string.Format(Properties.Resources.DuplicateControllerAddressFormat, addressToSet));
                return;
            }

            var reacts = new List<TransportReact>();
            var payload = new List<byte> { addressToSet };
            if (HardwareConfig.Version == 0x41 && (HardwareConfig.Release == 0x10 || HardwareConfig.Release <= 0x0A))
            // RM or RO<=A v1(Г )
            {
                reacts.Add(new TransportReact(this,
                    Commands.GetFlashWrite(LogicAddress, 32, Bank.First, payload), Properties.Resources.CtrlSetAddressInfo1));
                reacts.Add(new TransportReact(this,
                    Commands.GetFlashWrite(LogicAddress, 32, Bank.Second, payload), Properties.Resources.CtrlSetAddressInfo2));
                reacts.Add(new TransportReact(this,
                    Commands.GetRtcWrite(LogicAddress, 32, payload), Properties.Resources.CtrlSetAddressInfo3));
            }
            else
            {
                reacts.Add(new TransportReact(this,
                    Commands.GetEepromWrite(LogicAddress, 1, payload), Properties.Resources.CtrlSetAddressInfo));
            }
            reacts.Add(new TransportReact(this,
                Commands.SoftReboot(LogicAddress), Properties.Resources.CtrlSetAddressReboot));
            AddReacts(reacts);
        }

        /// <summary>
        /// Parking only. Limits come from the stored parameters and must satisfy 0 ≤ min &lt; max ≤
        /// 0xFFFF. The counter must fall inside them inclusively: with min 0 and max 100, 100 is
        /// accepted and 101 is rejected. The ParkingLimitSet tag makes afterReact request a counter
        /// reread.
        /// </summary>
        private void setLimitCounter(Msg message)
        {
            if (HardwareConfig.Mode != HardwareConfig.Modes.Parking)
            {
                SendSysMessage(Properties.Resources.LimitCounterErrorUnsupported);
                return;
            }
            var min = DrarerexParams.GetParamAsInt32("limit_min");
            var max = DrarerexParams.GetParamAsInt32("limit_max");
            if (min < 0 || max < 0 || max > 0xFFFF || min >= max)
            {
                SendSysMessage(Properties.Resources.LimitCounterBadArgs);
                return;
            }
            var counter = message.GetParamAsInt32("counter");
            if (counter >= min && counter <= max)
            {
                AddReact(new TransportReact(this, Commands.SetLimitCounter(LogicAddress, counter),
                    new TransportReact.SpecialData(TransportReact.SpecialTypes.ParkingLimitSet), Properties.Resources.LimitCounterSetEcho));
            }
            else
            {
                SendSysMessage(Properties.Resources.LimitCounterBadArgs);
            }
        }

        /// <summary>
        /// Every action first needs checkReady. Most actions only enqueue reacts, and unknown
        /// actions are ignored. In parking mode the entry open and close actions use barrier
        /// control, while the exit actions use door control in every mode.
        /// </summary>
        protected override void onMessage(Msg message)
        {
            if (!checkReady()) return;
            switch (message.Action)
            {
                case "SEND_TIME":
                    {
                        SendTime();
                        break;
                    }
                case "READ_CONFIG":
                    {
                        AddReacts(getReadControllerConfigReacts());
                        break;
                    }
                case "SEND_CONFIG":
                    { SendConfig(); break; }
                case "SEND_TZ":
                    { SendTimeZones(); break; }
                case "SEND_SPR":
                    { SendSpr(); break; }
                case "SET_ADDRESS":
                    { setAddress(message); break; }
                case "UPDATE_FLASH":
                    AddReact(new TransportReact(this, Commands.UpdateFlash(LogicAddress), Properties.Resources.CtrlFlashUpdate));
                    break;
                case "REBOOT":
                    AddReact(new TransportReact(this, Commands.SoftReboot(LogicAddress))); // witout echo
                    break;
                case "OPEN_IN":
                    AddReact(new TransportReact(this,
                        HardwareConfig.Mode == HardwareConfig.Modes.Parking
                        ? Commands.GetBarrierControl(LogicAddress, true)
                        : Commands.GetDoorControl(LogicAddress, true, true), Properties.Resources.CtrlOpenEntry));
                    break;
                case "OPEN_OUT":
                    AddReact(new TransportReact(this, Commands.GetDoorControl(LogicAddress, true, false),
                        Properties.Resources.CtrlOpenExit));
                    break;
                case "CLOSE_IN":
                    AddReact(new TransportReact(this, HardwareConfig.Mode == HardwareConfig.Modes.Parking
                        ? Commands.GetBarrierControl(LogicAddress, false)
                        : Commands.GetDoorControl(LogicAddress, false, true), Properties.Resources.CtrlCloseEntry));
                    break;
                case "CLOSE_OUT":
                    AddReact(new TransportReact(this, Commands.GetDoorControl(LogicAddress, false, false),
                        Properties.Resources.CtrlCloseExit));
                    break;
                // Both alarm actions write one byte to RTC 0x15 and then queue a reboot behind it.
                case "ALARM_ON":
                    AddReact(new TransportReact(this,
                        Commands.GetRtcWrite(LogicAddress, 0x15, new List<byte> { 0x73 }),
                        Properties.Resources.CtrlAlarmOpen));
                    AddReact(new TransportReact(this, Commands.SoftReboot(LogicAddress)));
                    break;
                case "ALARM_OFF":
                    AddReact(new TransportReact(this,
                        Commands.GetRtcWrite(LogicAddress, 0x15, new List<byte> { 0x00 }),
                        Properties.Resources.CtrlUndoAlarmOpen));
                    AddReact(new TransportReact(this, Commands.SoftReboot(LogicAddress)));
                    break;
                // Ignored unless person_id names a known user and the mode is OneDoor or
                // Turnstile. The new location is derived from the action name.
                case "SIMULATE_ENTER":
                case "SIMULATE_EXIT":
                    {
                        User user;
                        if (message.ContainsParam("person_id")
                            && SprParser.Get().IntellectUsers.TryGetValue(message.GetParam("person_id"), out user)
                            && HardwareConfig != null && HardwareConfig.Supported
                            && (HardwareConfig.Mode == HardwareConfig.Modes.OneDoor || HardwareConfig.Mode == HardwareConfig.Modes.Turnstile))
                            AddReacts((new GateSpr(this)).GetUserUpdateApbReacts(user, Utils.GetNewUserLocation(message.Action)));
                        break;
                    }
                case "SET_LIMIT_COUNTER":
                    setLimitCounter(message);
                    break;
            }
        }

        #region Internal Actions

        /// <summary>
        /// Execute only if it is safe to do and no performance limit has been reached
        /// </summary>
        public void SendTime()
        {
            // The readiness check is repeated here because SendSpr, SendTimeZones and outside
            // callers reach this method directly.
            if (!checkReady()) return;
            AddReact(new TransportReact(this,
                    Commands.GetSyncTime(LogicAddress), Properties.Resources.CtrlTimeSync));
        }

        public void SendConfig()
        {
            // Collects every write in a local list and enqueues it once at the end. A rejected
            // parking limit or an exception from the free-logic parse therefore leaves the queue
            // untouched.
            if (!checkReady()) return;
            List<byte> enterPayload = new List<byte>();
            List<byte> exitPayload = new List<byte>();

            // In parking mode the first two entry bytes carry gate_delay and gate_timeout doubled,
            // so 5 is written as 10. GetConfigParams halves it again.
            if (HardwareConfig.Mode == HardwareConfig.Modes.Parking)
            {
                enterPayload.Add(DrarerexParams.GetParamAsByte("gate_delay")); // [0] is gate_delay
                enterPayload.Add((byte)(DrarerexParams.GetParamAsByte("gate_timeout") << 1));
            }
            else
            {
                enterPayload.Add(DrarerexParams.GetParamAsByte("time_relay_in")); // 0 not used in not parking modes
                enterPayload.Add(DrarerexParams.GetParamAsByte("time_access_in")); // 1
            }
            enterPayload.Add(DrarerexParams.GetParamAsByte("time_held_in")); // 2
            enterPayload.Add(DrarerexParams.GetParamAsByte("time_approve_in")); // 3

            exitPayload.Add(DrarerexParams.GetParamAsByte("time_relay_out")); // 0
            exitPayload.Add(DrarerexParams.GetParamAsByte("time_access_out")); // 1
            exitPayload.Add(DrarerexParams.GetParamAsByte("time_held_out")); // 2
            exitPayload.Add(DrarerexParams.GetParamAsByte("time_approve_out")); // 3

            var rtcPayload = new List<byte>();
            // APB is enabled only by the exact text "1", which writes 0x16 to RTC 0x16.
            rtcPayload.Add((byte)(DrarerexParams.GetParam("use_apb") == "1" ? 0x16 : 0x00));

            var eepromFreeLogic = new List<byte>();
            eepromFreeLogic.Add((byte)(DrarerexParams.GetParam("use_free_logic") == "1" ? 1 : 0x0));

            var reacts = new List<TransportReact>();
            reacts.Add(new TransportReact(this, Commands.GetEepromWrite(LogicAddress, 0x0, eepromFreeLogic)));
            // write relay timeout in bit 2,3
            int relayTimeout = DrarerexParams.GetParamAsInt32("relay_timeout") * 5;
            // Zero or negative writes 0 to EEPROM 2 and 0x80 to EEPROM 3, instead of the value
            // with 0x00.
            if (relayTimeout > 0)
            {
                reacts.Add(new TransportReact(this, Commands.GetEepromWrite(LogicAddress, 0x2,
                    new List<byte> { (byte)(relayTimeout > 255 ? 255 : relayTimeout) })));
                reacts.Add(new TransportReact(this, Commands.GetEepromWrite(LogicAddress, 0x3,
                    new List<byte> { 0x00 })));
            }
            else // "unlimited" OR OFF
            {
                reacts.Add(new TransportReact(this, Commands.GetEepromWrite(LogicAddress, 0x2, new List<byte> { 0x00 })));
                reacts.Add(new TransportReact(this, Commands.GetEepromWrite(LogicAddress, 0x3,
                    new List<byte> { 0x80 })));
            }

            reacts.Add(new TransportReact(this,
                Commands.GetSyncTime(LogicAddress), Properties.Resources.CtrlTimeSync));
            // Entry times go to offset 0 of the first bank and exit times to offset 0 of the
            // second bank. These are the same locations getReadControllerConfigReacts reads back.
            reacts.Add(new TransportReact(this, Commands.GetFlashWrite(LogicAddress, 0x0, Bank.First, enterPayload)));
            reacts.Add(new TransportReact(this, Commands.GetFlashWrite(LogicAddress, 0x0, Bank.Second, exitPayload)));

            // free logic
            reacts.AddRange(getFreeLogicWriteReacts());
            // min and max are written big-endian to offset 0 of the extended bank. That is the
            // layout ModifyControllerConfig decodes for ConfigLimitsPart. min 10 and max 300 are
            // written as 00 0A 01 2C.
            if (HardwareConfig.Mode == HardwareConfig.Modes.Parking)
            {
                var min = DrarerexParams.GetParamAsInt32("limit_min");
                var max = DrarerexParams.GetParamAsInt32("limit_max");
                if (min < 0 || max < 0 || max > 0xFFFF || min >= max)
                {
                    SendSysMessage(Properties.Resources.LimitCounterBadArgs);
                    return;
                }
                reacts.Add(new TransportReact(this, Commands.GetFlashWrite(LogicAddress, 0, Bank.Extended, new List<byte> {
                (byte)((min >> 8) & 0xFF),
                (byte)(min & 0xFF),
                (byte)((max >> 8) & 0xFF),
                (byte)(max & 0xFF)
                }), Properties.Resources.LimitCounterBoundsEcho));
                // The counter is reset to min when the last known value is missing or falls
                // outside the new range.
                if (!(_parkingCounter != null && _parkingCounter >= min && _parkingCounter <= max))
                    reacts.Add(new TransportReact(this, Commands.SetLimitCounter(LogicAddress, min),
                       Properties.Resources.LimitCounterResetEcho));
            }
            // The APB write carries the success echo and is the last write before the reboot.
            reacts.Add(new TransportReact(this,
                Commands.GetRtcWrite(LogicAddress, 0x16, rtcPayload), Properties.Resources.CtrlCfgSuccess)); // если ПДД - нужна выдержка time_held_* + n

            reacts.Add(new TransportReact(this, Commands.SoftReboot(LogicAddress))); // without echo
            AddReacts(reacts);
        }

        /// <summary>
        /// Write card storage immediately
        /// </summary>
        public void SendSpr()
        {
            // The time sync is queued before the full-write check, so it goes out even when the
            // write is refused. The flag set below stays on until the EndUsersFullWrite react or a
            // link loss. Meanwhile checkUserBanksLimits leaves the limits to that react.
            if (!checkReady()) return;

            SendTime();

            if (_fullCfgWriting)
            {
                SendSysMessage(Properties.Resources.CtrlFullWriteInProcess);
                return;
            }

            if (HardwareConfig == null || !HardwareConfig.Supported)
            {
                SendSysMessage(Properties.Resources.InvalidControllerVersion);
            }

            _fullCfgWriting = true;
            AddReacts((new GateSpr(this)).GetAllTzWriteReact());
            AddReacts((new GateSpr(this)).GetAllUsersWriteReact());
        }

        /// <summary>
        /// Queues a time sync followed by the full time-zone set. Unlike SendSpr, it does not set
        /// the full-write flag.
        /// </summary>
        public void SendTimeZones()
        {
            if (!checkReady()) return;
            SendTime();
            AddReacts((new GateSpr(this)).GetAllTzWriteReact());
        }

        #endregion

        #region OnPoll

        /// <summary>
        /// Decodes a bank limit stored as 192 + slots*8. Offsets below 192 give 0, and offsets
        /// beyond UsersCount's slots give UsersCount. Bytes 0x04, 0x80 give 1152 and then
        /// (1152-192)/8 = 120.
        /// </summary>
        private ushort extractUserLimitFromOffset(List<byte> data)
        {
            var readedMemOffset = (ushort)((data[0] << 8) | data[1]);
            var maxMemOffset = (ushort)((HardwareConfig.UsersCount << 3) + 192);
            if (readedMemOffset < 192) return 0;
            if (readedMemOffset > maxMemOffset) return HardwareConfig.UsersCount;
            return (ushort)((readedMemOffset - 192) >> 3);
        }

        /// <summary>
        /// Runs after the four connect-time reads have all answered. Card storage is rebuilt: it
        /// gets UsersCount slots in TwoDoors mode and twice that otherwise, to cover two banks.
        /// When the diagnostic string differs from the stored version_str, the object is updated
        /// and the string is posted as a system message.
        /// </summary>
        private bool onControllerInfo(List<byte> ver, List<byte> mode, List<byte> firstBankLimit,
            List<byte> secondBankLimit)
        {
            HardwareConfig = new HardwareConfig(ver[0], ver[1], ver[2], ver[3], mode[0]);
            if (HardwareConfig.Mode == HardwareConfig.Modes.TwoDoors) // twodoors is special
                CStorage = new CardStorage(CoreId, CoreType, HardwareConfig.UsersCount); // single listed word
            else
                CStorage = new CardStorage(CoreId, CoreType, (ushort)(HardwareConfig.UsersCount << 1));
            _userBanksLimits = Tuple.Create(extractUserLimitFromOffset(firstBankLimit),
                extractUserLimitFromOffset(secondBankLimit));

            var cfgHash = HardwareConfig.GetDiagDataStr();
            if (DrarerexParams.GetParam("version_str") != cfgHash)
            {
                UpdateObject(new Dictionary<string, object> { { "version_str", cfgHash } });
                SendSysMessage(cfgHash);
            }

            return HardwareConfig != null;
        }

        /// <summary>
        /// Wiegand26 uses byte 3 as the facility and bytes 4–5 big-endian as the code, both in
        /// decimal: 0x7B, 0x01, 0xC8 gives "123" and "456". TouchMemory joins bytes 0–5 with byte 0
        /// lowest, formats them as 12 hex digits, and uses facility "0". Other key types give null.
        /// </summary>
        private Tuple<string, string> parseCardStr(List<byte> data)
        {
            // RO: D, E, H4, F, H, V, J1, J2, RM, K
            // parse card
            if (HardwareConfig.KeyType == HardwareConfig.KeyTypes.Wiegand26)
            {
                byte key = data[3];
                ushort val = (ushort)((data[4] << 8) | data[5]);
                return new Tuple<string, string>(key.ToString(), val.ToString());
            }
            else if (HardwareConfig.KeyType == HardwareConfig.KeyTypes.TouchMemory)
            {
                long key64 = ((long)data[5] << 40) | ((long)data[4] << 32) | ((long)data[3] << 24) | ((long)data[2] << 16) | ((long)data[1] << 8) | data[0];
                return new Tuple<string, string>("0", key64.ToString("X12"));
            }
            return null;
        }

        /// <summary>
        /// Reads the last card with a separate command and stores the facility and code. param1 is
        /// then set to the id of the first directory user holding a matching card, replacing any
        /// slot value set earlier. processEvent ignores the return value.
        /// </summary>
        private bool readAndAddCardData(Msg message, Transport transport)
        {
            var cardPacket = transport.DoCommandSync(Commands.GetLastCard(LogicAddress), _noanswerTryCount);
            if (!onPacket(cardPacket)) return false;
            var keyStr = parseCardStr(cardPacket.Data);
            message.SetParam("facility_code", keyStr.Item1);
            message.SetParam("card", keyStr.Item2);
            var user = SprParser.Get().IntellectUsers.Values
                .FirstOrDefault(x => x.Cards.FirstOrDefault(c => c.Facility == keyStr.Item1 && c.Code == keyStr.Item2) != null);
            if (user != null)
                message.SetParam("param1", user.Id);
            return true;
        }

        /// <summary>
        /// processEvent passes the slot index taken from the event. A GetCardSpace result of 0
        /// counts as not found and leaves param1 unset.
        /// </summary>
        private bool injectCardToMessage(Msg message, uint userId)
        {
            uint cardSpace = CStorage.GetCardSpace(userId);
            if (cardSpace != 0)
            {
                message.SetParam("param1", cardSpace.ToString());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads records of 8 bytes, starting at byte offset lastEventNum*8, for example event 25
        /// at offset 200. Records whose first byte is 0x55 or 0xFF are skipped but still advance
        /// the position. When the position equals EventsCount after a processed record, it is set
        /// back to 0 and the rest of the batch is dropped. isLast marks the final record of the
        /// final batch.
        /// </summary>
        private bool readEvents(ref ushort lastEventNum, Transport transport, ushort eventsToRead, bool isLast)
        {
            var result = transport.DoCommandSync(Commands.ReadEvents(LogicAddress, (ushort)(lastEventNum << 3), eventsToRead),
                _noanswerTryCount);
            if (!onPacket(result)) return false;

            for (int i = 0; i < eventsToRead; i++)
            {
                // GetRange throws if the answer holds fewer than eventsToRead*8 bytes. poll
                // catches the exception as a failure.
                var data = result.Data.GetRange(i << 3, 8);
                if (data[0] == 0x55 || data[0] == 0xFF)
                {
                    lastEventNum++;
                }
                else
                {
                    processEvent(data, transport, (i + 1) == eventsToRead && isLast);
                    if (lastEventNum == HardwareConfig.EventsCount)
                    {
                        lastEventNum = 0;
                        return true;
                    }
                    lastEventNum++;
                }
            }
            return true;
        }

        private bool processEvent(List<byte> data, Transport transport, bool isLast)
        {
            // The high bit of byte 0 is masked off for the lookup because it carries the
            // second-bank flag used further down.
            var params_tuple = EventsSync.GetSyncParams((byte)(data[0] & 0x7F));

            Msg message = new Msg(CoreType, CoreId, params_tuple.Item4, string.Empty);
            var message_text_value = string.Empty;
            if (params_tuple.Item2 == Channel.In)
                message_text_value += Properties.Resources.AcsEntry;
            else if (params_tuple.Item2 == Channel.Out)
                message_text_value += Properties.Resources.AcsExit;

            try
            {
                // Bytes 3–7 are BCD month, day, hour, minute and second. A month later than the
                // current one is taken as last year: in February, month 11 gets the previous year.
                // Invalid values throw, and the event is then sent without date and time.
                int day_num = JaldeRen.BSDParser.fromBCD(data[3]);
                DateTime dt = new DateTime((day_num > DateTime.Now.Month ? DateTime.Now.Year - 1 : DateTime.Now.Year), 
                        day_num, JaldeRen.BSDParser.fromBCD(data[4]),
                    JaldeRen.BSDParser.fromBCD(data[5]),
                    JaldeRen.BSDParser.fromBCD(data[6]),
                    JaldeRen.BSDParser.fromBCD(data[7])
                    );

                message.SetParam("date", dt.ToString("dd-MM-yy"));
                message.SetParam("time", dt.ToString("HH:mm:ss"));
            }
            catch (Exception) { };

            message_text_value += params_tuple.Item5;

            // A null or true third item attaches the user slot. The not-found text is added only
            // when the item is non-null.
            if (params_tuple.Item3 == null || params_tuple.Item3 == true)
            {
                bool isSecondBank = false;
                // The bank flag is honoured only when UsersCount exceeds 8000. On smaller hardware
                // the high bit is ignored.
                if (HardwareConfig.UsersCount > 8000) isSecondBank = (data[0] & 0x80) > 0x0;
                var userMemOffset = (ushort)((data[1] << 8) | data[2]);
                if (userMemOffset >= 192)
                {// 192/8 = 24: userid
                    // Offset 232 gives slot (232-192)/8 = 5. In the second bank with UsersCount
                    // 8000 it becomes 8005.
                    var cardSpaceIndex = (ushort)((userMemOffset - 192) >> 3);
                    if (isSecondBank) cardSpaceIndex += HardwareConfig.UsersCount;
                    if (!injectCardToMessage(message, cardSpaceIndex))
                    {
                        if (params_tuple.Item3 != null)
                            message_text_value += Properties.Resources.UserNotFoundInStore;
                    }
                }
            }

            // The card is read only for the final record of the final batch, so earlier records
            // never receive this last-card data.
            if (isLast)
            {
                // if type (04, 05) == 2, 3 then read card
                if (params_tuple.Item1 == 0x2 || params_tuple.Item1 == 0x3)
                    readAndAddCardData(message, transport);
            }

            if (!string.IsNullOrEmpty(message_text_value)) message.SetParam("param0", message_text_value);
            TreeBase.SendMessage(message);
            return true;
        }

        /// <summary>
        /// An empty state list is reported as LINK_OK.
        /// </summary>
        private void sendStates()
        {
            TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId,
                _currentStates.Count == 0 ? new string[] { "LINK_OK" } : _currentStates.ToArray()));
        }

        private void addState(List<string> list, byte source, byte mask, string stateName)
        {
            if ((source & mask) > 0) list.Add(stateName);
        }

        /// <summary>
        /// Free places are two big-endian bytes, so 0x00, 0x2A gives 42. ANALOG_PARAMS is sent only
        /// for the first value or a changed one. delete_previous asks the core to replace the old
        /// analog value.
        /// </summary>
        private bool onParkingCounterReaded(GatePacket answer)
        {
            if (!onPacket(answer)) return false;
            var freePlaces = (ushort)((answer.Data[0] << 8) | answer.Data[1]);
            if (_parkingCounter == null || _parkingCounter.Value != freePlaces)
            {
                Msg message = new Msg(CoreType, CoreId, "ANALOG_PARAMS", string.Empty);
                message.SetParamInt("delete_previous", 1);
                message.SetParamInt("ANALOG.count", 1);
                message.SetParam($"ANALOG.name.{0}", Properties.Resources.LimitCounterAnalogValue);
                message.SetParamInt($"ANALOG.value.{0}", freePlaces);
                message.SetParam($"ANALOG.unit.{0}", string.Empty);
                TreeBase.SendMessage(message);
            }
            _needUpdateParkingCounter = false;
            _parkingCounter = freePlaces;
            return true;
        }

        /// <summary>
        /// Bits 0–3 of the port byte map to the four states, so 0x05 gives GERCON1 and SENSOR1.
        /// With no bit set, the state is LINK_OK. The lists are compared as sets, so states are
        /// resent only when membership changes.
        /// </summary>
        private bool onPortsReaded(byte source)
        {
            List<string> states = new List<string>();
            addState(states, source, 0x01, "GERCON1");
            addState(states, source, 0x02, "GERCON2");
            addState(states, source, 0x04, "SENSOR1");
            addState(states, source, 0x08, "SENSOR2");
            if (states.Count == 0) states.Add("LINK_OK");
            // check if states changes
            if (states.Except(_currentStates).Count() > 0 ||
                _currentStates.Except(states).Count() > 0)
            {
                _currentStates = states;
                sendStates();
            }
            return true;
        }

        /// <summary>
        /// The bounds are byte offsets into the event ring, and dividing by 8 gives event numbers.
        /// Bad bounds are reset on the controller. A right bound above the left bound collapses
        /// both to the left bound. Otherwise the count of new events runs from the registry
        /// position, with wraparound. Example with EventsCount 1000: registry 990, left 10, right 5
        /// gives 1000-990+5 = 15; registry 4 and left 10 give 6.
        /// </summary>
        private bool onEventBounds(List<byte> data, Transport transport, ref int transactionCount)
        {
            var rightBound = (ushort)((data[2] << 8) | data[3]);
            var rightEventNum = (ushort)(rightBound >> 3);
            var leftBound = (ushort)((data[0] << 8) | data[1]);
            var leftEventNum = (ushort)(leftBound >> 3);
            // Only the low 16 bits of the stored position are used.
            var regEventNum = (ushort)(_registry.LastEventNum & 0xFFFF);

            debug(string.Format("{0:X4}-{1:X4}, {2}-{3}, {4}. Lim: {5}/{6}. Limit: {7}", rightBound, leftBound,
                rightEventNum, leftEventNum, regEventNum,
                _userBanksLimits.Item1, _userBanksLimits.Item2, CStorage.LimitIndex), "events/limits");

            Program.PerformanceFormInst.Update(CoreId, PerformancePart.LeftBound, rightBound / 8);
            Program.PerformanceFormInst.Update(CoreId, PerformancePart.RightBound, leftBound / 8);

            // Both bounds at zero while the registry is not zero restarts reading from event 0.
            if (rightBound == 0 && leftBound == 0 && regEventNum != 0)
            {
                _registry.LastEventNum = 0; regEventNum = 0;
            }

            // A stored position at or past the ring size wraps to 0.
            if (regEventNum >= HardwareConfig.EventsCount) regEventNum = 0;

            // Offsets that are not multiples of 8, or events beyond EventsCount, make the
            // controller reset its bounds. The registry is zeroed only if the controller answered,
            // and no events are read on this poll.
            if ((rightBound % 8 > 0) || (leftBound % 8 > 0) || rightEventNum > HardwareConfig.EventsCount
                || leftEventNum > HardwareConfig.EventsCount)
            {
                // wrong bounds
                SendSysMessage(Properties.Resources.CtrlResetEventBounds);
                Program.PerformanceFormInst.Update(CoreId, PerformancePart.EventsToRead, 0);
                transactionCount++;
                bool succeed = onPacket(transport.DoCommandSync(Commands.ResetEventBounds(LogicAddress), _noanswerTryCount));
                if (succeed) _registry.LastEventNum = 0;
                return succeed;
            }

            // Both bounds are set to the left bound and the registry jumps there. No events are
            // read on this poll.
            if (rightBound > leftBound)
            {
                // disable lazy 
                Program.PerformanceFormInst.Update(CoreId, PerformancePart.EventsToRead, 0);
                transactionCount++;
                bool succeed = onPacket(transport.DoCommandSync(Commands.SetEventBounds(LogicAddress, leftBound, leftBound),
                    _noanswerTryCount));
                if (succeed) _registry.LastEventNum = leftEventNum;
                return succeed;
            }

            // events bound is clear. true work
            ushort count = 0;

            // calculate new event count
            if (regEventNum > leftEventNum)
                count = (ushort)(HardwareConfig.EventsCount - regEventNum + rightEventNum);
            else if (regEventNum < leftEventNum)
                count = (ushort)(leftEventNum - regEventNum);

            Program.PerformanceFormInst.Update(CoreId, PerformancePart.EventsToRead, count);

            if (count > 0)
            {
                // At most MAX_EVENTS_COUNT_IN_REQUEST events are read per poll, and the rest wait
                // for later polls. isLast is true only when everything fits in this read.
                ushort readCount = (count > Commands.MAX_EVENTS_COUNT_IN_REQUEST) ? Commands.MAX_EVENTS_COUNT_IN_REQUEST : count;
                transactionCount++;
                if (!readEvents(ref regEventNum, transport, readCount,
                    count <= Commands.MAX_EVENTS_COUNT_IN_REQUEST))
                    return false;
                Program.PerformanceFormInst.Update(CoreId, PerformancePart.EventsToRead, count - readCount);
                // After events, the next poll with no events reads the parking counter again.
                _needUpdateParkingCounter = true;
            }
            else
            {
                // get ports state if doesn't readed any events?
                var portsPacket = transport.DoCommandSync(Commands.GetPorts(LogicAddress), _noanswerTryCount);
                // Ports, and in parking mode the counter, are read only on polls with no new
                // events.
                transactionCount++;
                if (!onPacket(portsPacket) || !onPortsReaded(portsPacket.Data[0])) return false;

                if (HardwareConfig.Mode == HardwareConfig.Modes.Parking)
                {
                    if (_parkingCounter == null || _needUpdateParkingCounter)
                    {
                        var counterPacket = transport.DoCommandSync(Commands.GetLimitCounter(LogicAddress), _noanswerTryCount);
                        transactionCount++;
                        if (!onParkingCounterReaded(counterPacket)) return false;
                    }
                }
            }

            // register step
            if (_registry.LastEventNum != regEventNum) _registry.LastEventNum = regEventNum;
            // The registry is written only when readEvents or the reset above changed the
            // position.
            return true;
        }
        #endregion

        #region Reacts
        /// <summary>
        /// Reacts are dropped, not deferred, while the hardware is unknown or unsupported or
        /// no_poll is "1". Unlike AddReacts, this does not update the ReactsToDo counter.
        /// </summary>
        public void AddReact(TransportReact react)
        {
            if (HardwareConfig == null || !HardwareConfig.Supported || DrarerexParams.GetParam("no_poll") == "1")
                return;
            _reactsQueue.Enqueue(react);
        }

        /// <summary>
        /// The same rejection rules as AddReact apply, to the whole list at once.
        /// </summary>
        public void AddReacts(List<TransportReact> reacts)
        {
            if (HardwareConfig == null || !HardwareConfig.Supported || DrarerexParams.GetParam("no_poll") == "1")
                return;
            reacts.ForEach(r => _reactsQueue.Enqueue(r));
            Program.PerformanceFormInst.Update(CoreId, PerformancePart.ReactsToDo, _reactsQueue.Count);
        }

        /// <summary>
        /// Finds the user's slot, or allocates a free one for a change. A remove for a user without
        /// a slot and a full storage both return false, so doReacts drops the react unsent. The
        /// chosen bank goes into packet byte 0 and the offset into bytes 3–4, big-endian. With
        /// UsersCount 8000, slot 8003 gives 192+24 = 216 = 0x00D8 in the second bank.
        /// </summary>
        private bool beforeUserSingle(TransportReact react)
        {
            var ud = react.ExData.Data as GateSpr.UserSpecialSingle;
            uint cardSpace;
            if (!CStorage.TryGetCardIndexById(ud.IntellectId, out cardSpace))
            {
                if (react.ExData.Type == TransportReact.SpecialTypes.RemoveUserDynamic)
                    return false;
                if (!CStorage.TryGetFreeCardSpace(out cardSpace))
                {
                    SendSysMessage(Properties.Resources.UserLimitReached);
                    return false;
                }
            }
            // Slots below UsersCount go to the first bank. Higher slots go to the second bank with
            // UsersCount subtracted. Example: slot 5 gives offset 192+40 = 232 = 0x00E8.
            if (cardSpace < HardwareConfig.UsersCount)
            {
                ud.MemOffset = (ushort)(192 + (cardSpace << 3));
                ud.BankToWrite = Bank.First;
                react.Packet.Data[0] = 0x0;
            }
            else
            {
                ud.MemOffset = (ushort)(192 + ((cardSpace - HardwareConfig.UsersCount) << 3));
                ud.BankToWrite = Bank.Second;
                react.Packet.Data[0] = 0x1;
            }
            react.Packet.Data[3] = (byte)((ud.MemOffset >> 8) & 0xFF);
            react.Packet.Data[4] = (byte)((ud.MemOffset) & 0xFF);
            System.Diagnostics.Trace.WriteLine($"gate spr: x BUSgl. id {ud.IntellectId}. {ud.BankToWrite} => {ud.MemOffset:X4}({ud.MemOffset / 8})");
            return true;
        }

        /// <summary>
        /// IsFirstBankWrited tracks the two-bank write. null stops further writes for this user.
        /// false means the first-bank write is next, and the slot and offset are resolved there.
        /// true means that write was answered, so the stored MemOffset is reused with the
        /// second-bank flag. A failed slot lookup sets null.
        /// </summary>
        private bool beforeUserDouble(TransportReact react)
        {
            var ud = react.ExData.Data as GateSpr.UserSpecialDouble;
            if (ud.IsFirstBankWrited == null) return false; // not need
            if (ud.IsFirstBankWrited == false)
            {
                uint cardSpace;
                if (!CStorage.TryGetCardIndexById(ud.IntellectId, out cardSpace))
                {
                    if (react.ExData.Type == TransportReact.SpecialTypes.RemoveUserDynamic)
                    {
                        ud.IsFirstBankWrited = null;
                        return false;
                    }
                    if (!CStorage.TryGetFreeCardSpace(out cardSpace))
                    {
                        SendSysMessage(Properties.Resources.UserLimitReached);
                        ud.IsFirstBankWrited = null;
                        return false;
                    }
                }
                ud.MemOffset = (ushort)(192 + (cardSpace << 3));
                react.Packet.Data[0] = 0x00; // first bank flag
            }
            else
            {
                react.Packet.Data[0] = 0x01; // second bank flag; mem offset is already exist
            }
            react.Packet.Data[3] = (byte)((ud.MemOffset >> 8) & 0xFF); // set data last
            react.Packet.Data[4] = (byte)((ud.MemOffset) & 0xFF);
            return true;
        }

        /// <summary>
        /// Only user-dynamic reacts are patched. A false result makes doReacts drop the react
        /// without sending it.
        /// </summary>
        private bool beforeReact(TransportReact react)
        {
            switch (react.ExData.Type)
            {
                case TransportReact.SpecialTypes.ChangeUserDynamic:
                case TransportReact.SpecialTypes.RemoveUserDynamic:
                    if (react.ExData.Data is GateSpr.UserSpecialDouble)
                        return beforeUserDouble(react);
                    if (react.ExData.Data is GateSpr.UserSpecialSingle)
                        return beforeUserSingle(react);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Block ParsePacket. 
        /// </summary>
        internal static void ModifyControllerConfig(ControllerConfig config,
            TransportReact.SpecialTypes partType, List<byte> data)
        {
            // Copies answer bytes into config by part type. The time and limit parts need at least
            // 4 bytes, and the limits are big-endian pairs. Other part types leave config
            // unchanged.
            switch (partType)
            {
                case TransportReact.SpecialTypes.ConfigTimesInPart:
                    config.TimeRelayIn = data[0];
                    config.TimeAccessIn = data[1];
                    config.TimeHeldIn = data[2];
                    config.TimeApproveIn = data[3];
                    break;
                case TransportReact.SpecialTypes.ConfigTimesOutPart:
                    config.TimeRelayOut = data[0];
                    config.TimeAccessOut = data[1];
                    config.TimeHeldOut = data[2];
                    config.TimeApproveOut = data[3];
                    break;
                case TransportReact.SpecialTypes.ConfigApbPart:
                    config.UseApb = data[0];
                    break;
                case TransportReact.SpecialTypes.ConfigRelayTimeout:
                    config.RelayTimeout = data[0];
                    break;
                case TransportReact.SpecialTypes.ConfigFreeLogicPart:
                    config.UseFreeLogic = data[0];
                    break;
                case TransportReact.SpecialTypes.ConfigLimitsPart:
                    config.LimitMin = (ushort)((data[0] << 8) | data[1]);
                    config.LimitMax = (ushort)((data[2] << 8) | data[3]);
                    break;
            }
        }

        /// <summary>
        /// Commits the slot only after the controller answered. A remove frees the slot. A change
        /// rebuilds the slot from the offset and bank: 0x00D8 in the second bank with UsersCount
        /// 8000 gives (216-192)/8 = 3, then 8003.
        /// </summary>
        private void afterUserSingle(TransportReact react)
        {
            var ud = react.ExData.Data as GateSpr.UserSpecialSingle;
            if (react.ExData.Type == TransportReact.SpecialTypes.RemoveUserDynamic)
                CStorage.RemoveCardSpace(ud.IntellectId);
            else if (react.ExData.Type == TransportReact.SpecialTypes.ChangeUserDynamic)
            {
                var memIndex = (uint)(ud.MemOffset - 192) >> 3;
                var cardIndex = memIndex + (uint)((ud.BankToWrite == Bank.Second) ? HardwareConfig.UsersCount : 0);
                CStorage.SetCardSpace(ud.IntellectId, cardIndex);
                System.Diagnostics.Trace.WriteLine(
                    $"gate spr: x AUsgl. id {ud.IntellectId}. {ud.BankToWrite} => {ud.MemOffset:X4}({ud.MemOffset / 8}) [{memIndex}] => {cardIndex}");
            }
        }

        /// <summary>
        /// Only the first-bank answer records the slot and moves the state to true. The second-bank
        /// answer changes nothing here.
        /// </summary>
        private void afterUserDouble(TransportReact react)
        {
            var ud = react.ExData.Data as GateSpr.UserSpecialDouble;
            if (ud.IsFirstBankWrited == null) return;
            if (ud.IsFirstBankWrited == false)
            {
                // first bank writed
                if (react.ExData.Type == TransportReact.SpecialTypes.RemoveUserDynamic)
                    CStorage.RemoveCardSpace(ud.IntellectId);
                else // furst only write
                    if (react.ExData.Type == TransportReact.SpecialTypes.ChangeUserDynamic)
                    CStorage.SetCardSpace(ud.IntellectId, (uint)(ud.MemOffset - 192) >> 3);
                ud.IsFirstBankWrited = true;
            }
        }

        /// <summary>
        /// Слепить обратно 
        /// </summary>
        private void afterReact(TransportReact react, GatePacket answer)
        {
            // Routes each answer by its tag. A full write clears all slots at its begin react,
            // records the (id, slot) pairs of each pack, and takes the final bank limits and
            // clears _fullCfgWriting at its end react. Config parts merge into _config, and the
            // free-logic part, queued last, publishes it. User data of an unexpected type throws,
            // which poll treats as a failed poll.
            switch (react.ExData.Type)
            {
                case TransportReact.SpecialTypes.ParkingLimitSet:
                    _needUpdateParkingCounter=true;
                    break;
                case TransportReact.SpecialTypes.BeginUsersFullWrite:
                    CStorage.CleanCardSpaces();
                    break;
                case TransportReact.SpecialTypes.WriteUserPack:
                    (react.ExData.Data as List<Tuple<uint, uint>>).ForEach(x => CStorage.SetCardSpace(x.Item1, x.Item2));
                    break;
                case TransportReact.SpecialTypes.RemoveUserDynamic:
                case TransportReact.SpecialTypes.ChangeUserDynamic:
                    if (react.ExData.Data is GateSpr.UserSpecialDouble)
                        afterUserDouble(react);
                    else if (react.ExData.Data is GateSpr.UserSpecialSingle)
                        afterUserSingle(react);
                    else
                        throw new ArgumentException("Bad!");
                    break;
                case TransportReact.SpecialTypes.ConfigTimesInPart:
                case TransportReact.SpecialTypes.ConfigTimesOutPart:
                case TransportReact.SpecialTypes.ConfigApbPart:
                case TransportReact.SpecialTypes.ConfigFreeLogicPart:
                case TransportReact.SpecialTypes.ConfigLimitsPart:
                case TransportReact.SpecialTypes.ConfigRelayTimeout:
                    ModifyControllerConfig(_config, react.ExData.Type, answer.Data);
                    if (react.ExData.Type == TransportReact.SpecialTypes.ConfigFreeLogicPart)
                        TreeBase.SendMessage(GetUpdateConfigMessage(_config, HardwareConfig));
                    break;
                case TransportReact.SpecialTypes.EndUsersFullWrite:
                    _userBanksLimits = react.ExData.Data as Tuple<ushort, ushort>;
                    _fullCfgWriting = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Выполняет реакции до контроллера.
        /// </summary>
        /// <returns>true if all reacts successfully done</returns>
        private bool doReacts(Transport transport, ref int transactionCount)
        {
            // Locks the queue object so that two calls cannot interleave reacts. Skipped reacts
            // still count toward the limit of ten per call. A react that gets no answer is already
            // dequeued and is not put back.
            lock (_reactsQueue)
            {
                Program.PerformanceFormInst.Update(CoreId, PerformancePart.ReactsToDo, _reactsQueue.Count);

                if (_reactsQueue.Count == 0) return true;
                for (int i = 0; (_reactsQueue.Count > 0 && i < 10); i++)
                {
                    TransportReact react;
                    if (!_reactsQueue.TryDequeue(out react)) continue;
                    if (!beforeReact(react)) continue;

                    var ans = transport.DoCommandSync(react.Packet, _noanswerTryCount);
                    transactionCount++;
                    if (!onPacket(ans))
                    {
                        debug("bad reacts", "poll");
                        return false;
                    }

                    Program.PerformanceFormInst.Update(CoreId, PerformancePart.ReactsToDo, _reactsQueue.Count);

                    // State is updated from the answer before the echo is sent, and the echo goes
                    // to the react's initiator rather than to this controller.
                    afterReact(react, ans);

                    if (!string.IsNullOrEmpty(react.CoreEcho))
                    {
                        react.Initiator.SendSysMessage(react.CoreEcho);
                    }
                }
                return true; // выполнено успешно
            }
        }
        #endregion
    }
}
