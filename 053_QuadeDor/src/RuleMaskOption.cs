/*
 * A mask-state rule row from the MSTATES table. TryCreateOption parses value and mask in the row's
 * own number format. Check matches a register value either by its bits against the mask or by
 * exact equality with the value.
 */
using DRAREREX.Misc;
using System;
using QuadeDor.modbuswrapper_run.Utility;
using Protocol;

namespace QuadeDor
{
    internal class RuleMaskOption : RuleOption
    {
        internal readonly UseModes Mode;
        internal readonly ulong? Value;
        internal readonly ValueFormat Format;
        internal readonly string Text;
        internal readonly ulong? Mask;

        private RuleMaskOption(int number, UseModes mode, ulong? val, ValueFormat format, string txt, ulong? mask) 
            : base(number)
        {
            Mode = mode;
            Value = val;
            Format = format;
            Text = txt;
            Mask = mask;
        }

        internal static bool TryCreateOption(Msg prms, int i, out RuleMaskOption dest, out string error)
        {
            dest = null;
            error = null;

            UseModes mode = (UseModes)Utils.GetFmtInt(prms, i, ModbusParams.RULE_MODE, ModbusObjects.RULE_MSTATES_TABLE);
            // Rows with mode None are skipped.
            if (mode == UseModes.None)
                return false;

            ValueFormat format = (ValueFormat)Utils.GetFmtInt(prms, i, ModbusParams.RULE_FORMAT, ModbusObjects.RULE_MSTATES_TABLE);

            string valStr = Utils.GetFmtStr(prms, i, ModbusParams.RULE_VAL, ModbusObjects.RULE_MSTATES_TABLE);
            uint val;
            uint? vValue = Utils.TryParseFmtVal(valStr, format, out val) ? val : (uint?)null;
            // A blank value is allowed, but a non-blank value that does not parse in the given
            // format returns false with an error text.
            if (!vValue.HasValue && !string.IsNullOrWhiteSpace(valStr))
            {
                error = string.Format(modbuswrapper_run.Properties.Resources.VALUE_ERROR_FORMAT, valStr, format);
                return false;
            }

            string maskStr = Utils.GetFmtStr(prms, i, ModbusParams.RULE_MASK, ModbusObjects.RULE_MSTATES_TABLE);
            // An unparsable mask is treated as no mask, without an error; the row still needs a
            // value or a mask.
            uint? vMask = Utils.TryParseFmtVal(maskStr, format, out val) ? val : (uint?)null;
            if (!vValue.HasValue && !vMask.HasValue)
                return false;

            dest = new RuleMaskOption(
                Utils.GetFmtInt(prms, i, ModbusParams.RULE_NUM, ModbusObjects.RULE_MSTATES_TABLE),
                mode,
                vValue,
                format,
                Utils.GetFmtStr(prms, i, ModbusParams.RULE_TXT, ModbusObjects.RULE_MSTATES_TABLE),
                vMask);
            return true;
        }

        internal override bool Check(RegisterValue value)
        {
            try
            {
                var actual = Convert.ToUInt64(value.Value);
                // With a mask, every mask bit must be set and Value is ignored, e.g. mask 0x05
                // matches 0x0D (0x0D & 0x05 = 0x05) but not 0x0C. Without a mask, the value must
                // equal Value exactly. Values that cannot convert to ulong, such as negative
                // numbers, give false.
                return Mask.HasValue ? (actual & Mask.Value) == Mask.Value : actual == Value;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
