/*
 * Builds a string option from one "SSTATES" parameter row and matches only octet-string variables.
 * A variable matches when its text, with angle brackets removed, equals the stored value exactly.
 * TryCreateOption rejects rows whose use mode is None or whose value is null, empty or whitespace.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
    internal class RuleStringOption : RuleOption
    {
        internal UseModes Mode { get; private set; }
        internal string Value { get; private set; }
        internal string Text { get; private set; }

        private RuleStringOption(int number, UseModes mode, string val, string txt) : base(number)
        {
            Mode = mode;
            Value = val;
            Text = txt;
        }

        internal static bool TryCreateOption(Msg prms, int i, out RuleStringOption dest)
        {
            dest = null;

            var mode = (UseModes)Utils.GetFmtInt(prms, i, "use_mode", "SSTATES");
            if (mode == UseModes.None)
            {
                return false;
            }
            var val = Utils.GetFmtStr(prms, i, "val", "SSTATES");
            if (string.IsNullOrWhiteSpace(val))
            {
                return false;
            }

            dest = new RuleStringOption(Utils.GetFmtInt(prms, i, "num", "SSTATES"), mode, val, Utils.GetFmtStr(prms, i, "txt", "SSTATES"));
            return true;
        }

        internal override bool Check(SNMPVariable variable)
        {
            // Brackets are removed only on the variable side, so a received "<up>" matches a
            // stored "up".
            var testValue = variable.GetCorrectedStringValue();
            if (variable.Type != SNMPFrame.OctetString)
            {
                return false;
            }
            // The comparison is ordinal and case-sensitive: "Up" does not match "up".
            return Value == testValue;
        }
    }
}
