/*
 * A digital-state rule row from the DSTATES table. TryCreateOption builds it from one row of rule
 * parameters, and Check tells whether a register value lies inside its inclusive range.
 * RegisterBase uses the Mode and Text of the options it receives to build states, events or both.
 */
using DRAREREX.Misc;
using System;
using System.Diagnostics;
using QuadeDor.modbuswrapper_run.Utility;

namespace QuadeDor
{
    internal sealed class RuleDigitOption : RuleOption
    {
        internal readonly UseModes Mode;
        internal readonly object ValueMin;
        internal readonly object ValueMax;
        internal readonly string Text;

        private RuleDigitOption(int number, UseModes mode, object vMin, object vMax, string txt)
            : base(number)
        {
            Mode = mode;
            ValueMin = vMin;
            ValueMax = vMax;
            Text = txt;
        }

        internal static bool TryCreateOption(Msg prms, int i, out RuleDigitOption dest)
        {
            dest = null;

            UseModes mode = (UseModes)Utils.GetFmtInt(prms, i, ModbusParams.RULE_MODE, ModbusObjects.RULE_DSTATES_TABLE);
            // Rows with mode None are skipped.
            if (mode == UseModes.None)
                return false;

            object vMin;
            bool minOk = tryParseDigitalValue(Utils.GetFmtStr(prms, i, ModbusParams.RULE_MIN, ModbusObjects.RULE_DSTATES_TABLE), out vMin);

            object vMax;
            bool maxOk = tryParseDigitalValue(Utils.GetFmtStr(prms, i, ModbusParams.RULE_MAX, ModbusObjects.RULE_DSTATES_TABLE), out vMax);

            // A row is kept when at least one bound parses.
            if (!minOk && !maxOk)
                return false;

            dest = new RuleDigitOption(
                Utils.GetFmtInt(prms, i, ModbusParams.RULE_NUM, ModbusObjects.RULE_DSTATES_TABLE),
                mode,
                vMin,
                vMax,
                Utils.GetFmtStr(prms, i, ModbusParams.RULE_TXT, ModbusObjects.RULE_DSTATES_TABLE));
            return true;
        }

        internal override bool Check(RegisterValue value)
        {
            // A null bound becomes open-ended, e.g. min 10 with no max matches every value from 10
            // up.
            object vMin = ValueMin ?? double.MinValue;
            object vMax = ValueMax ?? double.MaxValue;
            try
            {
                var min = Convert.ToDouble(vMin);
                var max = Convert.ToDouble(vMax);
                // Bounds are inclusive, and a min above the max never matches, e.g. min 5 with max
                // 2. Conversion or comparison failures are traced and count as no match.
                return min <= max && value.CompareTo(vMin) >= 0 && value.CompareTo(vMax) <= 0;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("obvetix modbus: Digital rule check error! Compare with {0}({1}). Rule vMin: {2}, vMax: {3}. Ex: {4}", 
                    value.Value, value.Value.GetType().Name, ValueMin, ValueMax, ex.Message));
                return false;
            }
        }
    }
}
