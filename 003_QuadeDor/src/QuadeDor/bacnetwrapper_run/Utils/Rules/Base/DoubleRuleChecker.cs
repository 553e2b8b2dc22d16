/*
 * Compares a boxed double BACnet value with a number parsed from the rule text, supporting
 * equality and the four ordering signs.
 */
using System;
using System.Globalization;

namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class DoubleRuleChecker : IRuleChecker
    {
        #region Public methods

        public bool Check(object bacnetValue, Rule.Signs ruleSign, string ruleValue)
        {
            // A null value throws NullReferenceException from GetType. A boxed float is rejected
            // here even though RealRuleChecker would accept it.
            if (bacnetValue.GetType() != typeof(double))
            {
                throw new RuleCheckerException(Properties.Resources.InvalidType);
            }

            double bacnetDoubleValue = (double)bacnetValue;
            // A comma in the rule text is read as a decimal point, so "21.5" and "21,5" both give
            // the same number in any culture.
            double ruleDoubleValue = Double.Parse(ruleValue.Replace(',', '.'), CultureInfo.InvariantCulture);

            switch (ruleSign)
            {
                // Equal and NotEqual compare exact binary values, so a computed value that differs
                // in its last bits from the parsed one is not Equal.
                case Rule.Signs.Equal: return bacnetDoubleValue == ruleDoubleValue;
                case Rule.Signs.NotEqual: return bacnetDoubleValue != ruleDoubleValue;
                case Rule.Signs.More: return bacnetDoubleValue > ruleDoubleValue;
                case Rule.Signs.Less: return bacnetDoubleValue < ruleDoubleValue;
                case Rule.Signs.MoreOrEqual: return bacnetDoubleValue >= ruleDoubleValue;
                case Rule.Signs.LessOrEqual: return bacnetDoubleValue <= ruleDoubleValue;
                default: throw new RuleCheckerException(Properties.Resources.UnsupportedType);
            }
        }

        #endregion Public methods
    }
}
