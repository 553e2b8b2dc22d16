/*
 * Rule that also carries a red, green and blue colour, set once in the constructor next to the
 * base rule fields.
 */
using QuadeDor.bacnetwrapper_run.Utils.Rules.Base;

namespace QuadeDor.bacnetwrapper_run.Utils.Rules
{
    class RuleIndicator : Rule
    {
        /// <summary>
        /// The colour parts are stored exactly as given, with no range check.
        /// </summary>
        internal int ColorRed { get; private set; }
        internal int ColorGreen { get; private set; }
        internal int ColorBlue { get; private set; }

        public RuleIndicator(int number, bool enable, Rule.Signs sign, string value, int colorRed, int colorGreen, int colorBlue) : base(number, enable, sign, value)
        {
            ColorRed = colorRed;
            ColorGreen = colorGreen;
            ColorBlue = colorBlue;
        }
    }
}
