/*
 * Decodes the status bytes of a CF_PARREAD reply into a read-only snapshot: mode, alarm flags,
 * threshold, delay, signal type and a signal percentage. The snapshot adds alarm and configuration
 * state strings to a caller's list. It also writes mode, peak signal and sensitivity into a
 * DisplayParams and colours the indicator by signal type.
 */
using QuadeDor.melronor_run;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using Properties = QuadeDor.melronor_run.Properties;

namespace QuadeDor
{
    internal class MelronorMState
    {
        internal readonly MMode Mode;
        internal readonly MAlarms Alarms;
        internal readonly byte Threshold;
        internal readonly byte Delay;
        internal readonly MSigType SigType;
        internal readonly int Signal;

        private MelronorMState(List<byte> state)
        {
            // Bits are kept in place rather than shifted down. Mode holds bits 6–7 of byte 1,
            // Delay bits 4–5 (0x00, 0x10, 0x20 or 0x30) and Threshold bits 0–3, while byte 2
            // carries alarm flags and signal type.
            Mode = (MMode)(state[1] & 0xC0);
            Alarms = (MAlarms)(state[2] & 0x58);
            Threshold = (byte)(state[1] & 0x0F);
            Delay = (byte)(state[1] & 0x30);
            SigType = (MSigType)(state[2] & 0x20);
            // The raw signal is scaled to percent by a divisor chosen by signal type. For example,
            // a raw 154 under SigPRM gives 100.
            Signal = (int)Math.Round(state[3] / (SigType == MSigType.SigPRM ? 1.54 : 1.53));
        }

        internal void AppendAlarms(List<string> baseStates)
        {
            // Each alarm string is added only if the list doesn't already hold it.
            if (Alarms.HasFlag(MAlarms.Tamper) && !baseStates.Contains("TAMPER"))
            {
                baseStates.Add("TAMPER");
            }
            if (Alarms.HasFlag(MAlarms.LowPower) && !baseStates.Contains("LOW_POWER"))
            {
                baseStates.Add("LOW_POWER");
            }
        }

        internal void AppendConfigStates(List<string> baseStates)
        {
            switch (Mode)
            {
                case MMode.Duty:
                    baseStates.Add("DUTY_MODE");
                    break;
                case MMode.Adjust:
                    baseStates.Add("ADJUST_MODE");
                    break;
                case MMode.PwrUpTuning:
                    baseStates.Add("POWER_UP_TUNING");
                    break;
                default:
                    break;
            }
            // Delay is compared in its unshifted form; 0x30 adds no state.
            switch (Delay)
            {
                case 0:
                    baseStates.Add("INTRUDER_LOW");
                    break;
                case 0x10:
                    baseStates.Add("INTRUDER_MID");
                    break;
                case 0x20:
                    baseStates.Add("INTRUDER_HIGH");
                    break;
                default:
                    break;
            }
        }

        internal void UpdateDisplayParams(DisplayParams dp, int maxSignal)
        {
            // Values are refreshed only once the display interval has elapsed; in between, the
            // shown values stay as they were.
            if (dp != null && dp.IsExpired)
            {
                // Shifting the two mode bits down gives an index of 0–3, which always falls inside
                // ModeNames.
                dp.SetAnalogParam(0, Properties.Resources.AnalogParamMode, ModeNames[((byte)Mode >> 6)]);
                dp.SetAnalogParam(1, Properties.Resources.AnalogParamSignal, maxSignal.ToString(), "%");
                // Threshold 0–15 maps to a sensitivity of 100 down to 10 percent; for example,
                // threshold 5 gives 70.
                dp.SetAnalogParam(2, Properties.Resources.AnalogParamSensitivity, (100 - Threshold * 6).ToString(), "%");
                dp.IndicatorValue = maxSignal;
                // For SigPRM the signal turns red above threshold * 6. For SigPRD it turns red at
                // 20% or below, or at 90% or above.
                if ((SigType == MSigType.SigPRM && maxSignal > Threshold * 6)
                    || (SigType == MSigType.SigPRD && (maxSignal <= 20 || maxSignal >= 90)))
                {
                    // Example under SigPRM with threshold 5: a peak of 31 is red and a peak of 30
                    // is green.
                    dp.IndicatorColor = Color.Red;
                }
                else
                {
                    dp.IndicatorColor = Color.Green;
                }
            }
        }

        /// <summary>
        /// Indexed by the mode bits; the fourth entry covers the bit pattern that has no named
        /// mode.
        /// </summary>
        internal static List<string> ModeNames = new List<string>{
            Properties.Resources.ModeDuty,
            Properties.Resources.ModeAdjust,
            Properties.Resources.ModePwrUpTuning,
            "-"
        };

        public static explicit operator MelronorMState(List<byte> stateData)
        {
            // A null byte list gives a null state instead of throwing. A non-null list needs at
            // least four bytes.
            if (stateData == null)
            {
                return null;
            }
            return new MelronorMState(stateData);
        }
    }
}
