/*
 * Compares the time of day of a boxed DateTime BACnet value with a time written in the rule text,
 * supporting all six signs. Both sides are moved onto the same fixed date first, so only hours,
 * minutes, seconds and milliseconds matter.
 */
using System;

namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class TimeRuleChecker : IRuleChecker
    {
        #region Public methods

        public bool Check(object bacnetValue, Rule.Signs ruleSign, string ruleValue)
        {
            if (bacnetValue.GetType() != typeof(DateTime))
            {
                throw new RuleCheckerException(Properties.Resources.InvalidType);
            }

            DateTime bacnetTimeValue = convert((DateTime)bacnetValue);
            // The format "H:m:s" accepts 24-hour text with one or two digits per part, such as
            // 8:5:0 or 18:05:30. Other shapes make ParseExact throw FormatException.
            DateTime ruleTimeValue = convert(DateTime.ParseExact(ruleValue, "H:m:s", null));

            switch (ruleSign)
            {
                case Rule.Signs.Equal: return bacnetTimeValue == ruleTimeValue;
                case Rule.Signs.NotEqual: return bacnetTimeValue != ruleTimeValue;
                case Rule.Signs.More: return bacnetTimeValue > ruleTimeValue;
                case Rule.Signs.Less: return bacnetTimeValue < ruleTimeValue;
                case Rule.Signs.MoreOrEqual: return bacnetTimeValue >= ruleTimeValue;
                case Rule.Signs.LessOrEqual: return bacnetTimeValue <= ruleTimeValue;
                default: throw new RuleCheckerException(Properties.Resources.UnsupportedSign);
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Puts the time on DateTime.MinValue's date and keeps milliseconds. The rule text has
        /// none, so a value of 8:05:30.500 is More than a rule of 8:05:30, not Equal.
        /// </summary>
        private DateTime convert(DateTime value)
        {
            return new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day,
                value.Hour, value.Minute, value.Second, value.Millisecond);
        }

        #endregion Private methods
    }
}
