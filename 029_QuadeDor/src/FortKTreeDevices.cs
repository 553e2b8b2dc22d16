/*
 * Nodes for devices on a polled bus: PollableBase runs each node's poll cycle, and subclasses add
 * device reads, configuration writes and user commands. Poll first identifies the device with
 * CF_REQID until the reported type marker matches CoreType. After that, each normal cycle sends up
 * to five queued reactions, reads the base state, lets onCustomPoll add state names, sends a
 * message for each state that newly appears and then publishes the list. Message handlers never
 * talk to the device directly; they enqueue MelronorReact objects that a later poll sends.
 * SingleZone is not polled; other code calls its methods with zone data and with arm or alarm
 * changes.
 */
using DRAREREX.Misc;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QuadeDor.melronor_run.Properties;

namespace QuadeDor
{
    /// <summary>
    /// Node whose extra poll reads the PARAM_MIR parameter and which accepts MODE, TRESHOLD and
    /// SETUP commands; type codes 25 and 26 select a different bit layout, called format here.
    /// </summary>
    class Double : PollableBase
    {
        /// <summary>
        /// Set once from the construction message; it chooses both the decode layout in DoubleState
        /// and the command encoding in onCustomMessage.
        /// </summary>
        private bool _isFormat;
        /// <summary>
        /// Last decoded parameter reply. Null means not read yet or cleared by a link change or a
        /// completed command; that forces the next poll to read again and makes user commands wait.
        /// </summary>
        private DoubleState _state;
        /// <summary>
        /// Peak signal since the display was last reset, kept across polls so the indicator shows
        /// the maximum rather than the latest sample.
        /// </summary>
        private float _maxSignal;

        //**********************************************************************

        internal Double(Msg message)
            : base(message)
        {
            // Type 25 or 26 selects the format layout; any other value uses the standard layout.
            int type = message.GetParamAsInt32("type");
            _isFormat = (type == 25 || type == 26);
        }

        protected override void onLinkChanged(bool isLink)
        {
            base.onLinkChanged(isLink);
            // Dropping the cached state makes the next poll read the parameter again and check the
            // letter field again.
            _state = null;
        }

        //**********************************************************************

        private static readonly string[] _formatAlarms =
            { "ALARM_RB", "ALARM_IR" };

        /// <summary>
        /// Returns false only when the parameter read gets no reply or a reply that is not exactly
        /// five bytes. Poll ignores the result, so in that case newStates keeps only the base
        /// states.
        /// </summary>
        protected override bool onCustomPoll(Transport transport,
                                             List<string> newStates)
        {
            // The read is skipped only for a standard-layout device already known to be in duty
            // mode, with no display update interval and no ALARM from the base state; the cached
            // state then supplies the config states. Format devices read on every poll.
            var refreshData = _isFormat || _state == null ||
                _state.MelronorMode != MelronorMode.Duty ||
                DisplayParams.UpdateInterval > 0 || newStates.Contains("ALARM");

            if (refreshData)
            {
                var p = new MelronorPacket(LogicAddress, Proto.Commands.CF_PARSAVE,
                    new List<byte> { (byte)Proto.CfgParamIds.PARAM_MIR, 0, 0, 0, 0 });
                var response = transport.DoCommandSync(p, 3);
                // A missing or short reply leaves _state unchanged and adds no config states this
                // cycle.
                if (response == null || response.Data.Count != 5)
                    return false;

                // The low three bits of byte 3 hold the letter. They are compared with the stored
                // letter param only on the first read after a reset, and a mismatch sends an
                // update so the stored object follows the device.
                int letter = response.Data[3] & 7;
                if (_state == null && letter != DrarerexParams.GetParamAsInt32("letter"))
                {
                    TreeBase.SendMessage
                        (CoreMessageHelper.GetUpdateObjectMessage
                            (CoreType, CoreId, new Dictionary<string, object>
                                {{ "letter", letter }}));
                }

                _state = new DoubleState(response.Data, _isFormat);

                // _maxSignal starts at 0, so the first read sets it; readings of 1.2 and then 0.8
                // keep 1.2 on the display until the peak is cleared.
                _maxSignal = Math.Max(_maxSignal, _state.Signal);
                _state.UpdateDisplayParams(DisplayParams, _maxSignal);
                // Alarm bits are only added on a fresh read; a cached state adds config states
                // alone.
                _state.AppendAlarms(newStates);
            }

            // _state cannot be null here: a null state always forces the read above, and a failed
            // read has already returned.
            _state.AppendConfigStates(newStates);

            // With no update interval, the display is reset and the peak cleared after every poll,
            // so each read starts a new peak. With an interval, the peak holds until DisplayParams
            // reports that the window has expired.
            if (DisplayParams.UpdateInterval == 0)
            {
                DisplayParams.Reset();                
                _maxSignal = 0;
            }
            else if (DisplayParams.IsExpired)
                _maxSignal = 0;

            return true;
        }

        /// <summary>
        /// Receives state names the base class does not handle. For format devices it sends
        /// ALARM_RB or ALARM_IR only when that state is not already in _currentStates.
        /// </summary>
        protected override void checkStateEx(string state)
        {
            if (_isFormat && _formatAlarms.Contains(state) && !_currentStates.Contains(state))
            {
                switch (state)
                {
                    case "ALARM_RB":
                        sendMessage("ALARM_RB", "");
                        break;
                    case "ALARM_IR":
                        sendMessage("ALARM_IR", "");
                        break;
                }
            }
        }

        /// <summary>
        /// Turns MODE, TRESHOLD and SETUP into a queued CF_PARSAVE reaction and ignores every other
        /// action. Nothing is sent here; the reaction goes out in the next poll's doReacts.
        /// </summary>
        protected override void onCustomMessage(Msg msg)
        {
            // _state is read once, so the checks and the encoding below use the same snapshot.
            var state = _state;
            if (msg.Action != "MODE" && msg.Action != "TRESHOLD" && msg.Action != "SETUP")
                return;
            // Commands need the current mode, threshold and delay to build the new value, so they
            // are refused until a poll has decoded the state.
            if (state == null)
            {
                SendSysMessage(Resources.WarningNotInited);
                return;
            }

            // Each SETUP field must lie in 0..max. In the format encoding, 0 keeps the current
            // value and n stores n-1.
            if (msg.Action == "SETUP" && (
                !checkSetupParam(msg, "mode", 4) ||
                !checkSetupParam(msg, "treshold", 16) ||
                !checkSetupParam(msg, "delay", 3)))
            {
                SendSysMessage(Resources.WarningInvalConfigParams);
                return;
            }
            // Standard devices accept TRESHOLD only while already in threshold mode.
            if (!_isFormat && (msg.Action == "TRESHOLD" && state.MelronorMode != MelronorMode.Threshold))
            {
                SendSysMessage(string.Format(Resources.WarningModeNotActiveFmt, Resources.ModeThreshold));
                return;
            }
            // A standard SETUP with delay 0 is dropped without a message. Delay d otherwise
            // becomes bit d-1 of the third byte, so delay 3 gives 0x04.
            if (!_isFormat && (msg.Action == "SETUP" && msg.GetParamAsInt32("delay") == 0))
            {
                return;
            }

            MelronorReact reaction;
            if (_isFormat)
            {
                // Format commands rewrite the whole packed byte, so they start from the decoded
                // values and change one field.
                byte mode = (byte)state.FormatMode, delay = (byte)state.Delay;
                int treshold = state.FormatThreshold;
                string information = null;

                switch (msg.Action)
                {
                    case "MODE":
                        // MODE cycles through four modes, with 3 wrapping to 0.
                        mode = (byte)((mode + 1) & 0x03);
                        information = Resources.CmdInfo8;
                        break;
                    case "TRESHOLD":
                        // TRESHOLD steps down and wraps, so 5 becomes 4 and 0 becomes 15.
                        treshold = (treshold == 0) ? 0x0F : (treshold - 1);
                        information = Resources.CmdInfo9;
                        break;
                    case "SETUP":
                        // Zero leaves a field unchanged; otherwise n stores n-1, so mode=4 gives
                        // mode 3 and delay=3 gives 2.
                        mode = (byte)(msg.GetParamAsInt32("mode") is var n1 && n1 != 0 ? n1 - 1 : mode);
                        treshold = (msg.GetParamAsInt32("treshold") is var n2 && n2 != 0) ? n2 - 1 : treshold;
                        delay = (byte)(msg.GetParamAsInt32("delay") is var n3 && n3 != 0 ? n3 - 1 : delay);
                        information = Resources.MIRConfigEcho;
                        break;
                    default:
                        return;
                }
                // The packed byte holds mode in bits 0-1, delay in bits 2-3 and threshold in bits
                // 4-7, matching DoubleState's decode. For example, mode 1, delay 2 and threshold 9
                // give 1|0x08|0x90 = 0x99.
                reaction = new MelronorReact(LogicAddress, Proto.Commands.CF_PARSAVE,
                    new List<byte>
                    {
                        (byte)Proto.CfgParamIds.PARAM_MIR,
                        (byte)(mode | (delay << 2) | treshold << 4),
                        1, 0, 0
                    }, information);
            }
            else
            {
                // Standard devices take an action code in the second byte: 2 for MODE, 1 for
                // TRESHOLD and 0 for SETUP, with the delay bit in the third byte.
                switch (msg.Action)
                {
                    case "MODE":
                        composeSetupReact(2, 0, Resources.CmdInfo8, out reaction);
                        break;
                    case "TRESHOLD":
                        composeSetupReact(1, 0, Resources.CmdInfo9, out reaction);
                        break;
                    case "SETUP":
                        composeSetupReact(0, (byte)(1 << msg.GetParamAsInt32("delay") - 1),
                            Resources.CmdInfo10, out reaction);
                        break;
                    default:
                        return;
                }
            }
            // Completion clears the cached state, so the next poll reads back the values the
            // device now reports.
            reaction.Completed += (s, e) => _state = null;
            _reactQueue.Enqueue(reaction);
        }

        //**************************************************

        private bool checkSetupParam(Msg msg, string paramName, int max)
        {
            // Accepts n in 0..max inclusive, provided the message carries a mode param.
            int n = msg.GetParamAsInt32(paramName);
            return msg.ContainsParam("mode") && n >= 0 && n <= max;
        }

        /// <summary>
        /// Builds a five-byte standard-layout CF_PARSAVE: parameter id, action code, argument and
        /// two zero bytes.
        /// </summary>
        private void composeSetupReact(byte par2, byte par3, string info, out MelronorReact react)
        {
            react = new MelronorReact(LogicAddress, Proto.Commands.CF_PARSAVE,
                new List<byte>
                {
                    (byte)Proto.CfgParamIds.PARAM_MIR,
                    par2, par3, 0, 0
                }, info);
        }
    }

    /// <summary>
    /// Read-only decode of one PARAM_MIR reply (bytes 1 to 3), with helpers that turn it into state
    /// names and display values.
    /// </summary>
    class DoubleState
    {
        internal readonly bool IsFormat;
        internal readonly float Signal;

        internal readonly FormatMode FormatMode;
        internal readonly MelronorMode MelronorMode;
        internal readonly Delay Delay;
        internal readonly DoubleAlarms Alarms;

        internal readonly byte FormatThreshold;

        internal DoubleState(List<byte> state, bool isFormat)
        {
            IsFormat = isFormat;
            if (IsFormat)
            {
                // Byte 1 is scaled so that 154 maps to 3.0; for example, 77 gives 1.5.
                Signal = (state[1] * 3f) / 154f;
                // Byte 2 packs mode (bits 0-1), delay (bits 2-3) and threshold (bits 4-7); the
                // alarms are the top five bits of byte 3.
                FormatMode = (FormatMode)(byte)((state[2] & 0x03));
                Delay = (Delay)(byte)((state[2] & 0x0C) >> 2);
                FormatThreshold = (byte)((state[2] & 0xF0) >> 4);
                Alarms = (DoubleAlarms)(byte)(state[3] >> 3);
                return;
            }

            // The standard layout divides by 187 instead, so 187 maps to 3.0.
            Signal = (state[1] * 3f) / 187f;
            // Mode is bits 0-2 of byte 2. The alarms are rebuilt from bit 6, moved to bit 7, and
            // bit 7, moved to bit 0.
            MelronorMode = (MelronorMode)(byte)(state[2] & 0x07);
            Delay = (Delay)(byte)((state[2] & 0x38) >> 4);
            Alarms = (DoubleAlarms)(byte)(((state[2] & 0x40) << 1) | ((state[2] & 0x80) >> 7));
        }

        /// <summary>
        /// ALARM, ALARM_RB and ALARM_IR are added only when the base state is not DISARMED, while
        /// LOW_POWER is added regardless. ALARM and LOW_POWER are not added twice if the base poll
        /// already listed them.
        /// </summary>
        internal void AppendAlarms(List<string> baseStates)
        {
            if (!baseStates.Contains("DISARMED"))
            {
                if (Alarms.HasFlag(DoubleAlarms.Alarm) && !baseStates.Contains("ALARM"))
                    baseStates.Add("ALARM");
                if (Alarms.HasFlag(DoubleAlarms.AlarmRB))
                    baseStates.Add("ALARM_RB");
                if (Alarms.HasFlag(DoubleAlarms.AlarmIR))
                    baseStates.Add("ALARM_IR");
            }
            if (Alarms.HasFlag(DoubleAlarms.LowPower) && !baseStates.Contains("LOW_POWER"))
                baseStates.Add("LOW_POWER");
        }

        /// <summary>
        /// Adds one delay state (none for other Delay values) and one mode state from FormatMode or
        /// MelronorMode, depending on the layout. Format AdjustRB shares ADJUST_MODE with standard
        /// Adjust.
        /// </summary>
        internal void AppendConfigStates(List<string> baseStates)
        {
            switch (Delay)
            {
                case Delay.Low:
                    baseStates.Add("INTRUDER_LOW");
                    break;
                case Delay.Mid:
                    baseStates.Add("INTRUDER_MID");
                    break;
                case Delay.High:
                    baseStates.Add("INTRUDER_HIGH");
                    break;
            }

            if (IsFormat)
            {
                switch (FormatMode)
                {
                    case FormatMode.Duty:
                        baseStates.Add("DUTY_MODE");
                        break;
                    case FormatMode.AdjustIR:
                        baseStates.Add("ADJ_IR_MODE");
                        break;
                    case FormatMode.AdjustRB:
                        baseStates.Add("ADJUST_MODE");
                        break;
                    case FormatMode.Threshold:
                        baseStates.Add("TRESHOLD_MODE");
                        break;
                }
                return;
            }

            switch (MelronorMode)
            {
                case MelronorMode.Duty:
                    baseStates.Add("DUTY_MODE");
                    break;
                case MelronorMode.Adjust:
                    baseStates.Add("ADJUST_MODE");
                    break;
                case MelronorMode.Threshold:
                    baseStates.Add("TRESHOLD_MODE");
                    break;
            }
        }

        /// <summary>
        /// Fills display slot 1 (mode name) and slot 2 (peak signal), plus the indicator colour and
        /// value for the mode; format devices also get slot 3 with the threshold.
        /// </summary>
        internal void UpdateDisplayParams(DisplayParams dp, float maxSignal)
        {
            // A NaN peak leaves the display untouched.
            if (dp == null || float.IsNaN(maxSignal))
                return;

            if (IsFormat)
            {
                // In duty mode a peak above 0.3 shows yellow. The adjust modes show green only for
                // a peak within 0.6-2.7 (RB) or at least 1.4 (IR).
                switch (FormatMode)
                {
                    case FormatMode.Duty:
                        setDPPrms(dp, Resources.ModeDuty, Resources.AnalogParamCrosstalk,
                            maxSignal > 0.3f ? Color.Yellow : Color.DarkGreen, maxSignal);
                        break;
                    case FormatMode.AdjustRB:
                        setDPPrms(dp, Resources.ModeAdjustRB, Resources.AnalogParamAdjust,
                            (maxSignal < 0.6f || maxSignal > 2.7f) ? Color.Yellow : Color.DarkGreen, maxSignal);
                        break;
                    case FormatMode.AdjustIR:
                        setDPPrms(dp, Resources.ModeAdjustIR, Resources.AnalogParamAdjust,
                            maxSignal < 1.4f ? Color.Yellow : Color.DarkGreen, maxSignal);
                        break;
                    case FormatMode.Threshold:
                        setDPPrms(dp, Resources.ModeThreshold, Resources.AnalogParamThreshold,
                            Color.Blue, maxSignal);
                        break;
                    default:
                        setDPPrms(dp, Resources.ModeUndetermined, Resources.AnalogParamSignal,
                            DisplayParams.DefaultColor, maxSignal);
                        break;
                }
                // The threshold field 0..15 is shown as 1.0..2.5; for example, 7 shows as 1.7.
                dp.SetAnalogParam(3, Resources.AnalogParamThreshold, ((FormatThreshold / 10f) + 1f).ToString("F1"), "V");
            }
            else
            {
                switch (MelronorMode)
                {
                    case MelronorMode.Duty:
                        setDPPrms(dp, Resources.ModeDuty, Resources.AnalogParamCrosstalk,
                            maxSignal > 0.3f ? Color.Yellow : Color.DarkGreen, maxSignal);
                        break;
                    case MelronorMode.Adjust:
                        setDPPrms(dp, Resources.ModeAdjust, Resources.AnalogParamAdjust,
                            (maxSignal < 0.6f || maxSignal > 2.7f) ? Color.Yellow : Color.DarkGreen, maxSignal);
                        break;
                    case MelronorMode.Threshold:
                        setDPPrms(dp, Resources.ModeThreshold, Resources.AnalogParamThreshold,
                            Color.Blue, maxSignal);
                        break;
                    default:
                        setDPPrms(dp, Resources.ModeUndetermined, Resources.AnalogParamSignal,
                            DisplayParams.DefaultColor, maxSignal);
                        break;
                }
            }
        }

        /// <summary>
        /// Any non-zero alarm bit turns the colour red, whatever the mode colour. The indicator
        /// value is the peak as a percentage of 3.0, so 1.5 gives 50.
        /// </summary>
        private void setDPPrms(DisplayParams dp, string modeName, string signalMeaning,
                               Color color, float maxSignal)
        {
            dp.SetAnalogParam(1, Resources.AnalogParamMode, modeName, "");
            dp.SetAnalogParam(2, signalMeaning, maxSignal.ToString("F1"), "V");
            dp.IndicatorColor = Alarms == 0 ? color : Color.Red;
            dp.IndicatorValue = (int)((maxSignal * 100f) / 3f);
        }
    }

    /// <summary>
    /// Each instance adds itself to the MelronorRoot parent's poll list on init and removes itself
    /// on delete.
    /// </summary>
    abstract class PollableBase : MelronorTreeBase
    {
        /// <summary>
        /// Filled by the message handlers and drained by doReacts during Poll.
        /// </summary>
        protected ConcurrentQueue<MelronorReact> _reactQueue;

        internal virtual PollPriority Priority { get { return PollPriority.High; } }

        internal PollableBase(Msg message)
            : base(message)
        {
            _pollState = PollState.Unknown;
            _reactQueue = new ConcurrentQueue<MelronorReact>();
            _alarmStates.AddRange(new[] { "ALARM", "ALARM_RC",
                                          "ALARM_INIT", "TAMPER", "LOW_POWER" });
        }

        internal bool HasReacts
        {
            // True only when work is queued and the poll state is Normal.
            get { return _reactQueue != null && !_reactQueue.IsEmpty && _pollState == PollState.Normal; }
        }

        //**************************************************

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            GetParent<MelronorRoot>().AddToPoll(this);
        }

        /// <summary>
        /// Sends at most five reactions per poll. Complete runs before the reply is checked, so
        /// Completed handlers also fire when the command fails. A missing reply stops the batch and
        /// returns false, which makes Poll report the link down; that reaction is not queued again.
        /// A first byte of 0xFF on CF_PARSAVE or CF_CMD is reported as rejected, and the next
        /// reaction is tried.
        /// </summary>
        protected bool doReacts(Transport transport)
        {
            MelronorReact r;
            for (int count = 0; count < 5 && _reactQueue.TryDequeue(out r); count++)
            {
                var response = transport.DoCommandSync(r.React, 3);
                r.Complete();

                if (response == null)
                {
                    SendSysMessage(Resources.CmdFailed + r.Echo);
                    return false;
                }

                if ((r.React.Command == Proto.Commands.CF_PARSAVE ||
                     r.React.Command == Proto.Commands.CF_CMD) && response.Data[0] == 0xFF)
                {
                    SendSysMessage(string.Format(Resources.CmdRejectFmt, r.Echo));
                    continue;
                }

                // The echo is announced after success only when it is not blank; setBrightness
                // passes an empty echo to stay silent.
                if (!string.IsNullOrWhiteSpace(r.Echo))
                    SendSysMessage(r.Echo);
            }
            return true;
        }

        protected override void onLinkChanged(bool isLink)
        {
            // Queued commands are dropped on every link change, up or down; Led enqueues after
            // calling this, so its brightness survives.
            _reactQueue = new ConcurrentQueue<MelronorReact>();
        }        

        /// <summary>
        /// Receives every action that onCommonMessage does not map itself.
        /// </summary>
        protected virtual void onCustomMessage(Msg message) {}

        //**************************************************

        private void addSimpleCmdReact(Proto.CmdCodes code, string echo)
        {
            _reactQueue.Enqueue(new MelronorReact(LogicAddress, Proto.Commands.CF_CMD,
                new List<byte> { (byte)code, 0, 0, 0, 0 }, echo));
        }

        /// <summary>
        /// The fixed actions become CF_CMD reactions holding a command code and four zero bytes.
        /// SEND_CFG enqueues whatever getWriteCfgReactions returns, which is nothing by default.
        /// </summary>
        protected override void onCommonMessage(Msg message)
        {
            switch (message.Action)
            {
                case "ARM":
                    addSimpleCmdReact(Proto.CmdCodes.CMD_ARM, Resources.CmdInfo0);
                    break;
                case "DISARM":
                    addSimpleCmdReact(Proto.CmdCodes.CMD_DISARM, Resources.CmdInfo1);
                    break;
                case "REMOTE_CONTROL":
                    addSimpleCmdReact(Proto.CmdCodes.CMD_REMOTE_CONTROL, Resources.CmdInfo2);
                    break;
                case "WORK_MODE":
                    addSimpleCmdReact(Proto.CmdCodes.CMD_WORK_MODE, Resources.CmdInfo3);
                    break;
                case "LEARN_MODE":
                    addSimpleCmdReact(Proto.CmdCodes.CMD_LEARN_MODE, Resources.CmdInfo4);
                    break;
                case "SET_POWER":
                    addSimpleCmdReact(Proto.CmdCodes.CMD_SET_POWER_AE, Resources.CmdInfo5);
                    break;
                case "UNSET_POWER":
                    addSimpleCmdReact(Proto.CmdCodes.CMD_UNSET_POWER_AE, Resources.CmdInfo6);
                    break;
                case "SEND_CFG":
                    getWriteCfgReactions().ForEach(r => _reactQueue.Enqueue(r));
                    break;
                default:
                    onCustomMessage(message);
                    break;
            }
        }

        /// <summary>
        /// For the seven known names, sends a message only when the name is not already in
        /// _currentStates; every other name goes to checkStateEx. Poll calls it for each state
        /// before compareAndSendNewStates.
        /// </summary>
        private void checkState(string state)
        {
            string checkedState;
            switch (state)
            {
                case "ARMED":
                    checkedState = "ARMED";
                    break;
                case "DISARMED":
                    checkedState = "DISARMED";
                    break;
                case "ALARM_RC":
                    checkedState = "ALARM_RC";
                    break;
                case "ALARM_INIT":
                    checkedState = "ALARM_INIT";
                    break;
                case "ALARM":
                    checkedState = "ALARM";
                    break;
                case "TAMPER":
                    checkedState = "TAMPER";
                    break;
                case "LOW_POWER":
                    checkedState = "LOW_POWER";
                    break;
                default:
                    checkStateEx(state);
                    return;
            }
            if (!_currentStates.Contains(state))
                sendMessage(checkedState, "");
        }

        protected virtual void checkStateEx(string state) {}

        /// <summary>
        /// Decodes an ANS_STATE payload. The low seven bits of byte 0 give at most one of five arm
        /// or alarm states, and other values add none. LOW_POWER needs both bits 0 and 2 of byte 1,
        /// and bit 6 of byte 2 means TAMPER. For example, 0x84, 0x05, 0x40 give ALARM, LOW_POWER
        /// and TAMPER.
        /// </summary>
        protected void processNewState(List<byte> stateData, List<string> newStates)
        {
            switch (stateData[0] & 0x7F)
            {
                case 0:
                    newStates.Add("ARMED");
                    break;
                case 1:
                    newStates.Add("DISARMED");
                    break;
                case 2:
                    newStates.Add("ALARM_RC");
                    break;
                case 3:
                    newStates.Add("ALARM_INIT");
                    break;
                case 4:
                    newStates.Add("ALARM");
                    break;
            }

            if ((stateData[1] & 0x05) == 0x05)
                newStates.Add("LOW_POWER");
            if ((stateData[2] & 0x40) == 0x40)
                newStates.Add("TAMPER");
        }

        protected virtual bool onCustomPoll(Transport transport, List<String> newStates)
        {
            return true;
        }

        protected virtual List<MelronorReact> getWriteCfgReactions()
        {
            return new List<MelronorReact>();
        }

        /// <summary>
        /// Returns false with null states only when CF_REQSTATE gets no reply. An answer other than
        /// the three handled ones gives an empty list but still counts as success.
        /// </summary>
        protected virtual bool tryGetBasePollStates(Transport transport,
            out List<string> newStates)
        {
            // получить состояние датчика
            var p = new MelronorPacket(LogicAddress, Proto.Commands.CF_REQSTATE);
            var response = transport.DoCommandSync(p, 3);

            if (response == null)
            {
                newStates = null;
                return false;
            }

            newStates = new List<string>();
            switch ((Proto.Answers)response.Command)
            {
                case Proto.Answers.ANS_STATENORM:
                    newStates.Add("ARMED");
                    break;
                case Proto.Answers.ANS_STATENOPROT:
                    newStates.Add("DISARMED");
                    break;
                case Proto.Answers.ANS_STATE:
                    processNewState(response.Data, newStates);
                    break;
            }
            return true;
        }

        protected override void onDelete()
        {
            GetParent<MelronorRoot>().RemoveFromPoll(this);
        }

        //**************************************************

        public void Poll(Transport transport)
        {
            // Identification runs while the state is Unknown or WrongType, so a device of the
            // wrong type is checked again on every poll.
            if (_pollState == PollState.Unknown || _pollState == PollState.WrongType)
            {
                var p = new MelronorPacket(LogicAddress, Proto.Commands.CF_REQID);
                var response = transport.DoCommandSync(p, 1);

                // No reply, or fewer than two bytes, reports the link down; byte 1 is the device
                // type code.
                if (response == null || response.Data.Count < 2)
                {
                    doLinkRoutine(false);
                    return;
                }

                // The stored type is used only in the mismatch message.
                byte type = DrarerexParams.GetParamAsByte("type");
                Tuple<string, string, string> mType;

                // The marker's first item must equal CoreType. A mismatch is reported once, when
                // the state first becomes WrongType, and this poll ends there.
                if (!Proto.TryGetMarkerByType(response.Data[1], out mType) || mType.Item1 != CoreType)
                {
                    if (_pollState != PollState.WrongType)
                    {
                        SendSysMessage(string.Format(Resources.DevWrongTypeFmt, type, response.Data[1]));
                        _pollState = PollState.WrongType;
                    }
                    return;
                }

                // On a match the link is reported up, and if the state is then Normal, the same
                // poll goes on to the normal cycle.
                doLinkRoutine(true);
            }

            if (_pollState == PollState.Normal)
            {
                // Queued commands go first, so the state read afterwards can reflect them; if
                // either step fails, the link is reported down and the custom poll is skipped.
                if (!doReacts(transport) || !tryGetBasePollStates(transport, out var newStates))
                {
                    doLinkRoutine(false);
                    return;
                }
                // Its result is ignored, so base states are still processed after a failed custom
                // read.
                onCustomPoll(transport, newStates);
                newStates.ForEach(checkState);
                compareAndSendNewStates(newStates);
            }
        }
    }

    class Sensor : PollableBase
    {
        internal Sensor(Msg message)
            : base(message) {}

        /// <summary>
        /// The stored sensivity is sent after the id with its bytes reversed from BitConverter
        /// order; on a little-endian host 300 becomes 00 00 01 2C.
        /// </summary>
        protected override List<MelronorReact> getWriteCfgReactions()
        {
            var dt = new List<byte> { (byte)Proto.CfgParamIds.PARAM_SENS };
            dt.AddRange(BitConverter.GetBytes(DrarerexParams.GetParamAsInt32("sensivity")).Reverse());
            return new List<MelronorReact>
            {
                new MelronorReact(LogicAddress, Proto.Commands.CF_PARSAVE, dt, Resources.ChangeSensivity)
            };
        }
    }

    class FortK : PollableBase
    {
        internal FortK(Msg message)
            : base(message) {}

        /// <summary>
        /// Lets child nodes queue commands that are sent during this device's poll.
        /// </summary>
        internal void AddReact(MelronorReact react)
        {
            _reactQueue.Enqueue(react);
        }
    }

    class FortKRelay : MelronorTreeBase
    {
        internal FortKRelay(Msg message)
            : base(message) {}

        /// <summary>
        /// ON gives code 3 and OFF gives 2. Address 1 uses bits 0-1 and any other address uses bits
        /// 2-3, so OFF on address 2 gives 0x08. The command is queued on the parent FortK under the
        /// parent's address.
        /// </summary>
        protected override void onMessage(Msg message)
        {
            if (message.Action == "ON" || message.Action == "OFF")
            {
                var kind = (message.Action == "ON") ? 0x03 : 0x02;
                kind <<= LogicAddress == 1 ? 0 : 2;

                var parent = GetParent<FortK>();
                parent.AddReact(new MelronorReact(parent.LogicAddress, Proto.Commands.CF_RELAY,
                    new List<byte>
                    {
                        0,
                        0, 0, (byte)kind, 0
                    }, Resources.CmdInfo7));
            }
        }
    }

    class Led : PollableBase
    {
        private byte _brightness;

        internal override PollPriority Priority { get { return PollPriority.OncePerCycle; } }

        internal Led(Msg message)
            : base(message)
        {
            // Initial brightness from the construction message, sent again on each link change.
            _brightness = message.GetParamAsByte("brightness");
        }

        protected override void onLinkChanged(bool isLink)
        {
            base.onLinkChanged(isLink);
            // Queues the last brightness again after the base class has cleared the queue.
            setBrightness(_brightness);
        }

        protected override void onCustomMessage(Msg message)
        {
            // SET_BR_INIT restores the brightness stored in params.
            if (message.Action == "SET_BR_INIT")
            {
                setBrightness(DrarerexParams.GetParamAsByte("brightness"));
                return;
            }
            // SET_BR_<d> takes a percentage 0..100 scaled to 0..255. 100 maps straight to 255, and
            // other values to d*2.5 truncated, so 40 gives 100 and 99 gives 247. Non-numbers and
            // out-of-range values are ignored.
            if (message.Action.StartsWith("SET_BR_"))
            {
                if (int.TryParse(message.Action.Substring(7), out var d) && d >= 0 && d <= 100)
                    setBrightness((byte)((d == 100) ? 255 : (d * 2.5)));
            }
        }

        /// <summary>
        /// Remembers the value for later link changes and queues a CF_TEST display-brightness
        /// command with no echo.
        /// </summary>
        private void setBrightness(byte value)
        {
            _brightness = value;
            _reactQueue.Enqueue(new MelronorReact(LogicAddress, Proto.Commands.CF_TEST,
                new List<byte>
                {
                    (byte)Proto.TestCodes.TEST_DISPLAY_LED_BR,
                    _brightness, 0, 0, 0
                }, ""));
        }
    }

    /// <summary>
    /// Zone node that holds arm and alarm states; WAS_ALARM marks an alarm that has ended but has
    /// not been handled yet.
    /// </summary>
    sealed class SingleZone : MelronorTreeBase
    {
        internal SingleZone(Msg message)
            : base(message)
        {
            _alarmStates.Add("ALARM");
        }

        internal bool WasAlarm { get { return _currentStates.Contains("WAS_ALARM"); } }

        /// <summary>
        /// Turns a live ALARM into WAS_ALARM, which stays until handleAlarms or a disarm with alarm
        /// removal clears it; nothing happens if ALARM is absent.
        /// </summary>
        internal void ReleasePhisycalAlarm()
        {
            if (_currentStates.Remove("ALARM"))
            {
                _currentStates.Add("WAS_ALARM");
                sendCurrentStates();
            }
        }

        /// <summary>
        /// Does nothing further if the requested state is already present, but the opposite state
        /// is removed first in every case.
        /// </summary>
        internal void ArmDisarm(bool isArmed, bool removeAlarms)
        {
            var state = isArmed ? "ARMED" : "DISARMED";
            var old = isArmed ? "DISARMED" : "ARMED";
            _currentStates.Remove(old);

            if (!_currentStates.Contains(state))
            {
                _currentStates.Add(state);
                if (removeAlarms)
                {
                    _currentStates.Remove("ALARM");
                    _currentStates.Remove("WAS_ALARM");
                }
                // The clear throws away every other state, so on a real transition only ARMED or
                // DISARMED is left, plus the alarm states when removeAlarms is false.
                var kept = _currentStates.Where(s => !removeAlarms && (s == "ALARM" || s == "WAS_ALARM")).ToList();
                _currentStates.Clear();
                _currentStates.Add(state);
                kept.ForEach(s => _currentStates.Add(s));
                sendCurrentStates();
                sendMessage(isArmed ? "ARMED" : "DISARMED", "");
            }
        }

        /// <summary>
        /// A new alarm replaces a pending WAS_ALARM, and the message is sent only on the change
        /// into ALARM.
        /// </summary>
        internal void SetPhisycalAlarm()
        {
            _currentStates.Remove("WAS_ALARM");
            if (!_currentStates.Contains("ALARM"))
            {
                _currentStates.Add("ALARM");
                sendCurrentStates();
                sendMessage("ALARM", "");
            }
        }

        /// <summary>
        /// Handles an ended alarm. If WAS_ALARM was present and nothing else remains, the arm state
        /// is restored from the parent Single's IsDisarmed.
        /// </summary>
        protected override void handleAlarms()
        {
            if (_currentStates.Remove("WAS_ALARM"))
            {
                if (_currentStates.Count == 0)
                    _currentStates.Add(GetParent<Single>().IsDisarmed ? "DISARMED" : "ARMED");
                sendCurrentStates();
                sendMessage("ALARMS_HANDLED", "");
            }
        }

        /// <summary>
        /// Null data means the device is offline. Otherwise the zone's byte sits at LogicAddress-1,
        /// with bit 7 as the alarm flag and bits 0-6 as the indicator level, so 0x85 means alarm at
        /// level 5. With skipAlarms set, an alarmed zone adds no state at all.
        /// </summary>
        internal void CheckLevelsAndState(List<byte> allZonesData, bool skipAlarms,
                                          bool deviceArmed)
        {
            List<string> newStates = new List<string>();
            if (allZonesData == null)
            {
                newStates.Add("OFFLINE");
            }
            else
            {
                var data = allZonesData[LogicAddress - 1];

                if ((data & 0x80) == 0)
                {
                    newStates.Add(deviceArmed ? "ARMED" : "DISARMED");
                }
                else if (!skipAlarms)
                {
                    // The ALARM message is sent only when the zone was not already in ALARM.
                    if (!_currentStates.Contains("ALARM"))
                        sendMessage("ALARM", "");
                    newStates.Add("ALARM");
                }

                DisplayParams.IndicatorValue = (byte)(data & 0x7F);
                DisplayParams.IndicatorColor = Color.DarkGreen;
            }

            compareAndSendNewStates(newStates);
        }
    }
}
