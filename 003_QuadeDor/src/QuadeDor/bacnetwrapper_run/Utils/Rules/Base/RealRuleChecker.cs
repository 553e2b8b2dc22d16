/*
 * Compares a boxed float BACnet value with a number parsed from the rule text, supporting equality
 * and the four ordering signs.
 */
using System;
using System.Globalization;

namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class RealRuleChecker : IRuleChecker
    {
        #region Public methods

        public bool Check(object bacnetValue, Rule.Signs ruleSign, string ruleValue)
        {
            // The match must be exact, so a boxed double is rejected with InvalidType rather than
            // narrowed.
            if (bacnetValue.GetType() != typeof(float))
            {
                throw new RuleCheckerException(Properties.Resources.InvalidType);
            }

            float bacnetRealValue = (float)bacnetValue;
            // Commas are read as decimal points, so the same rule text works with either separator
            // in any culture.
            float ruleRealValue = Single.Parse(ruleValue.Replace(',', '.'), CultureInfo.InvariantCulture);

            switch (ruleSign)
            {
                // Both sides are single precision. A rule of "0.1" therefore matches a value only
                // if that value is bit-for-bit the float nearest to 0.1.
                case Rule.Signs.Equal: return bacnetRealValue == ruleRealValue;
                case Rule.Signs.NotEqual: return bacnetRealValue != ruleRealValue;
                case Rule.Signs.More: return bacnetRealValue > ruleRealValue;
                case Rule.Signs.Less: return bacnetRealValue < ruleRealValue;
                case Rule.Signs.MoreOrEqual: return bacnetRealValue >= ruleRealValue;
                case Rule.Signs.LessOrEqual: return bacnetRealValue <= ruleRealValue;
                default: throw new RuleCheckerException(Properties.Resources.UnsupportedSign);
            }
        }

        #endregion Public methods
    }
}
