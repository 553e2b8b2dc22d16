/*
 * Drives one polled detector over a shared transport. Each poll may read the device's status block
 * with CF_PARREAD, write back the address letter if the device reports another one, and decode the
 * reply into a MelronorMState. That state then yields state strings and display values. Changes
 * from SETUP messages or a new letter parameter are queued as CF_PARSAVE reacts; completing one,
 * or a link change, drops the cached state so the next poll rereads it. ARM and DISARM keep a
 * local DISARMED state that suppresses ALARM and ARMED and is carried into every state comparison.
 */
using DRAREREX.Misc;
using QuadeDor.melronor_run;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Properties = QuadeDor.melronor_run.Properties;

namespace QuadeDor
{
    internal class MelronorM : PollableBase
    {
        /// <summary>
        /// Last decoded device state. Null means unknown and forces a full read on the next poll.
        /// </summary>
        private MelronorMState _state;
        /// <summary>
        /// Peak signal since the last display refresh; it is shown instead of the instantaneous
        /// value.
        /// </summary>
        private int _maxSignal;
        private byte _letter;

        internal MelronorM(Msg prms) : base(prms)
        {
            setCurrentLetter(prms);
        }

        private void setCurrentLetter(Msg prms)
        {
            var letter = prms.GetParamAsInt32("letter");
            // Letters 1 to 8 map to 0 to 7. Zero or negative values give 0, and 9 wraps to 0
            // through the three-bit mask.
            _letter = (byte)(letter >= 1 ? (letter - 1) & 0x07 : 0);
        }

        protected override void checkStateEx(string state)
        {
            // TAMPER is sent only on the transition, while it isn't yet among the current states.
            if (state == "TAMPER" && !_currentStates.Contains(state))
            {
                sendMessage("TAMPER", "");
            }
        }

        protected override void onLinkChanged(bool isLink)
        {
            // Forgets the cached state, so the first poll after the link changes does a full read.
            _state = null;
            base.onLinkChanged(isLink);
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            if(DrarerexParams.GetParamAsByte("letter") != oldParams.GetParamAsByte("letter"))
            {
                setCurrentLetter(DrarerexParams);
                var state = _state;
                if(state != null && state.Mode != MMode.PwrUpTuning)
                {
                    // Writes the device's current threshold, delay and mode bits back unchanged,
                    // so only the letter byte differs. This is skipped while the state is unknown
                    // or the device is in power-up tuning.
                    scheduleConfigWrite((byte)(state.Threshold | state.Delay | (byte)state.Mode));
                }
            }
        }

        protected override bool onCustomPoll(Transport transport, List<string> newStates)
        {
            if (_currentStates.Contains("DISARMED"))
            {
                // While locally disarmed, alarm and armed states reported by the device are
                // dropped.
                newStates.RemoveAll(s => s == "ALARM" || s == "ARMED");
            }
            // The device is read only when needed: the state is unknown, the device is not in duty
            // mode, display refresh is on, or the base poll already reported an alarm.
            if (_state == null || _state.Mode != MMode.Duty || DisplayParams.UpdateInterval > 0 || newStates.Contains("ALARM"))
            {
                // The second request byte is 0 when the state is unknown or in duty mode, and 1
                // otherwise.
                var mode = (_state == null || _state.Mode == MMode.Duty ? (byte)0 : (byte)1);
                var poll = new MelronorPacket(LogicAddress, Proto.Commands.CF_PARREAD, new List<byte> { 3, mode, 0, 0, 0 });
                var response = transport.DoCommandSync(poll, 3);
                if (response == null || response.Data.Count != 5)
                {
                    return false;
                }
                // The low three bits of the third reply byte hold the letter. On a mismatch, the
                // config byte just read is written back together with the expected letter.
                if (_letter != (response.Data[2] & 0x07))
                {
                    var changeLtr = new MelronorPacket(LogicAddress, Proto.Commands.CF_PARSAVE, new List<byte> { 3, response.Data[1], _letter, 0, 0 });
                    if (null == transport.DoCommandSync(changeLtr, 3))
                    {
                        return false;
                    }
                }
                _state = (MelronorMState)response.Data;
                // Peak hold: readings of 40, 65 and 50 show 65 until _maxSignal is reset below.
                _maxSignal = Math.Max(_maxSignal, _state.Signal);
                _state.AppendAlarms(newStates);
                _state.UpdateDisplayParams(DisplayParams, _maxSignal);
            }
            // _state cannot be null here, since a null state forces the read above, which either
            // sets it or returns false.
            _state.AppendConfigStates(newStates);
            if (DisplayParams.UpdateInterval == 0)
            {
                // With display updates off, the display is cleared and the peak is forgotten on
                // every cycle.
                DisplayParams.Reset();
                _maxSignal = 0;
            }
            else if (DisplayParams.IsExpired)
            {
                // Once the interval has elapsed, the peak restarts after being handed to the
                // display above, so each refresh shows the highest signal of its own interval.
                _maxSignal = 0;
            }
            return true;
        }

        protected override void onCommonMessage(Msg message)
        {
            switch (message.Action)
            {
                case "SETUP":
                    setup(message);
                    break;
                case "HANDLE_ALARMS":
                    handleAlarms();
                    break;
                case "ARM":
                    arm();
                    break;
                case "DISARM":
                    disarm();
                    break;
            }
        }

        private void setup(Msg msg)
        {
            byte mode, delay, threshold;
            // Every parameter must be present and in range: mode 0–2, delay 0–3 and "treshold"
            // 0–16. A value of 0 keeps the current setting.
            if (!tryGetSetupParam(msg, "mode", 2, out mode) ||
                !tryGetSetupParam(msg, "delay", 3, out delay) ||
                !tryGetSetupParam(msg, "treshold", 16, out threshold))
            {
                SendSysMessage(Properties.Resources.WarningInvalConfigParams);
                return;
            }
            var state = _state;
            if (state == null || state.Mode == MMode.PwrUpTuning)
            {
                SendSysMessage(Properties.Resources.WarningNotInited);
                return;
            }
            // Nonzero values are 1-based and are shifted into one config byte: threshold in bits
            // 0–3, delay in bits 4–5 and mode in bits 6–7. For example, mode 1, delay 2 and
            // threshold 5 give 0x00 | 0x10 | 0x04 = 0x14. A zero reuses the bits already read from
            // the device.
            var par1 = (threshold > 0) ? (threshold = (byte)(threshold - 1)) : state.Threshold;
            par1 |= (byte)((delay > 0) ? ((delay = (byte)(delay - 1)) << 4) : state.Delay);
            par1 |= (byte)((mode > 0) ? ((mode = (byte)(mode - 1)) << 6) : (byte)state.Mode);
            scheduleConfigWrite(par1);
        }

        private void scheduleConfigWrite(byte par1)
        {
            // Queues CF_PARSAVE with the config byte and the current letter. When the react
            // completes, the cached state is dropped so the next poll reads back the result.
            var react = new MelronorReact(LogicAddress, Proto.Commands.CF_PARSAVE, new List<byte> { 3, par1, _letter, 0, 0 }, Properties.Resources.MelronorMConfigEcho);
            react.Completed += (s, e) => { _state = null; };
            _reactQueue.Enqueue(react);
        }


        private static bool tryGetSetupParam(Msg msg, string paramName, byte maxValue, out byte value)
        {
            value = msg.GetParamAsByte(paramName);
            // The byte is read first; ContainsParam alone decides whether that value counts.
            return msg.ContainsParam(paramName) && value >= 0 && value <= maxValue;
        }

        /// <summary>
        /// Synchronized locks on this instance, so arm, disarm and the state comparison can't
        /// interleave.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void arm()
        {
            if (_currentStates.Contains("DISARMED"))
            {
                // A new list replaces the shared one instead of being changed in place.
                _currentStates = _currentStates
                    .Where(s => s != "DISARMED")
                    .ToList();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void disarm()
        {
            if (!_currentStates.Contains("DISARMED"))
            {
                var l = new List<string>(_currentStates.Count + 1);
                // DISARMED goes first in the new list and is announced once.
                l.Add("DISARMED");
                l.AddRange(_currentStates);
                _currentStates = l;
                sendMessage("DISARMED", "");
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void compareAndSendNewStates(List<string> newStates)
        {
            if (_currentStates.Contains("DISARMED"))
            {
                // Re-adds DISARMED so the base comparison doesn't see it vanish from the polled
                // states.
                newStates.Add("DISARMED");
            }
            base.compareAndSendNewStates(newStates);
        }
    }
}
