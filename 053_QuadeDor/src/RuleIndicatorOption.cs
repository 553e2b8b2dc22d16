/*
 * An indicator rule row from the IND table. It keeps a value range, a scale range and a color,
 * which RegisterBase.applyIndicator uses to map a register value onto a progress scale.
 * TryCreateOption accepts a row only when it is complete, and Check tests whether a value lies in
 * the inclusive value range.
 */
using DRAREREX.Misc;
using System;
using System.Diagnostics;
using QuadeDor.modbuswrapper_run.Utility;

namespace QuadeDor
{
    internal class RuleIndicatorOption : RuleOption
    {
        internal readonly object ValueMin;
        internal readonly object ValueMax;

        internal readonly int ScaleMin;
        internal readonly int ScaleMax;

        internal readonly Color Color;

        private RuleIndicatorOption(int number, object vMin, object vMax, int sMin, int sMax, Color clr)
            : base(number)
        {
            ValueMin = vMin;
            ValueMax = vMax;
            ScaleMin = sMin;
            ScaleMax = sMax;
            Color = clr;
        }

        internal static bool TryCreateOption(Msg prms, int i, out RuleIndicatorOption dest)
        {
            dest = null;

            // Rows with a blank color are skipped.
            if (string.IsNullOrWhiteSpace(Utils.GetFmtStr(prms, i, ModbusParams.RULE_CLR, ModbusObjects.RULE_IND_TABLE)))
                return false;

            object vMin;
            object vMax;
            // Both bounds must parse, and min must be strictly below max, so a row with min 10 and
            // max 10 is rejected.
            if (!tryParseDigitalValue(Utils.GetFmtStr(prms, i, ModbusParams.RULE_MIN, ModbusObjects.RULE_IND_TABLE), out vMin) ||
                !tryParseDigitalValue(Utils.GetFmtStr(prms, i, ModbusParams.RULE_MAX, ModbusObjects.RULE_IND_TABLE), out vMax))
                return false;

            if (Convert.ToDouble(vMin) >= Convert.ToDouble(vMax))
                return false;

            int sMin = Utils.GetFmtInt(prms, i, ModbusParams.RULE_SCL_MIN, ModbusObjects.RULE_IND_TABLE);
            int sMax = Utils.GetFmtInt(prms, i, ModbusParams.RULE_SCL_MAX, ModbusObjects.RULE_IND_TABLE);

            // A reversed scale is swapped, e.g. 100 and 0 become 0 and 100, so ScaleMin never
            // exceeds ScaleMax.
            if (sMin > sMax)
            {
                var tmp = sMin;
                sMin = sMax;
                sMax = tmp;
            }

            dest = new RuleIndicatorOption(
                Utils.GetFmtInt(prms, i, ModbusParams.RULE_NUM, ModbusObjects.RULE_IND_TABLE),
                vMin,
                vMax,
                sMin,
                sMax,
                Utils.GetFmtColor(prms, i, ModbusParams.RULE_CLR, ModbusObjects.RULE_IND_TABLE));
            return true;
        }

        internal override bool Check(RegisterValue value)
        {
            try
            {
                // Unlike the digit rule, neither bound is replaced by an open-ended default here.
                // Comparison failures are traced and count as no match.
                return value.CompareTo(ValueMin) >= 0 && value.CompareTo(ValueMax) <= 0;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("obvetix modbus: Indicator rule check error! Compare with {0}({1}). Rule vMin: {2}, vMax: {3}. Ex: {4}", 
                    value.Value, value.Value.GetType().Name, ValueMin, ValueMax, ex.Message));
                return false;
            }
        }
    }
}
