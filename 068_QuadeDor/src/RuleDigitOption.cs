/*
 * Builds a numeric range option from one indexed "DSTATES" parameter row and tests whether a
 * received SNMP variable's number falls inside that range. TryCreateOption rejects a row whose use
 * mode is None or whose min exceeds max. Check converts the variable's value to decimal according
 * to its frame type and compares it inclusively against both bounds.
 */
using System;
using DRAREREX.Misc;

namespace QuadeDor
{
    internal class RuleDigitOption : RuleOption
    {
        internal UseModes Mode { get; private set; }
        internal int ValueMin { get; private set; }
        internal int ValueMax { get; private set; }
        internal string Text { get; private set; }

        private RuleDigitOption(int number, UseModes mode, int vMin, int vMax, string txt) : base(number)
        {
            Mode = mode;
            ValueMin = vMin;
            ValueMax = vMax;
            Text = txt;
        }

        internal static bool TryCreateOption(Msg prms, int i, out RuleDigitOption dest)
        {
            dest = null;

            // The mode is read first, so a row switched off with None is rejected before its
            // bounds are read.
            var mode = (UseModes)Utils.GetFmtInt(prms, i, "use_mode", "DSTATES");
            if (mode == UseModes.None)
            {
                return false;
            }
            var vMin = Utils.GetFmtInt(prms, i, "min", "DSTATES");
            var vMax = Utils.GetFmtInt(prms, i, "max", "DSTATES");
            // Equal bounds are accepted and give a single-value range: min 5 and max 5 match only
            // 5.
            if (vMin > vMax)
            {
                return false;
            }

            dest = new RuleDigitOption(Utils.GetFmtInt(prms, i, "num", "DSTATES"), mode, vMin, vMax, Utils.GetFmtStr(prms, i, "txt", "DSTATES"));
            return true;
        }

        internal override bool Check(SNMPVariable variable)
        {
            // decimal holds every int, uint and UInt64 value exactly, so comparing against the int
            // bounds loses nothing.
            decimal testValue;
            switch(variable.Type) 
            {
                case SNMPFrame.Counter32:
                case SNMPFrame.Gauge32:
                case SNMPFrame.UInteger32:
                    // These casts unbox, so the stored object must be exactly the matching type;
                    // frame types not listed, such as TimeTicks, fall to default and never match.
                    testValue = (uint) variable.Value;
                    break;
                case SNMPFrame.Counter64:
                    testValue = (UInt64) variable.Value;
                    break;
                case SNMPFrame.Integer:
                    testValue = (int) variable.Value;
                    break;
                case SNMPFrame.Opaque:
                    testValue = Convert.ToDecimal(variable.Value);
                    break;
                default: return false;
            }
            // Both ends are inclusive: with min 10 and max 20, the values 10 and 20 pass and 21
            // fails.
            return testValue >= ValueMin && testValue <= ValueMax;
        }
    }
}
