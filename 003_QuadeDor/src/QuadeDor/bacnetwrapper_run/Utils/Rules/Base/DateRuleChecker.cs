/*
 * Compares the calendar day of a boxed DateTime BACnet value with a day written in the rule text,
 * supporting all six signs. Both sides have their time of day removed first, so the comparison
 * works on whole days.
 */
using System;

namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class DateRuleChecker : IRuleChecker
    {
        #region Public methods

        public bool Check(object bacnetValue, Rule.Signs ruleSign, string ruleValue)
        {
            if (bacnetValue.GetType() != typeof(DateTime))
            {
                throw new RuleCheckerException(Properties.Resources.InvalidType);
            }

            DateTime bacnetDateValue = convert((DateTime)bacnetValue);
            // The rule text must be day, month and four-digit year separated by dots. Day and
            // month may have one or two digits. Any other shape makes ParseExact throw
            // FormatException, and the null provider means the current culture is used.
            DateTime ruleDateValue = convert(DateTime.ParseExact(ruleValue, "d.M.yyyy", null));

            switch (ruleSign)
            {
                case Rule.Signs.Equal: return bacnetDateValue == ruleDateValue;
                case Rule.Signs.NotEqual: return bacnetDateValue != ruleDateValue;
                case Rule.Signs.More: return bacnetDateValue > ruleDateValue;
                case Rule.Signs.Less: return bacnetDateValue < ruleDateValue;
                case Rule.Signs.MoreOrEqual: return bacnetDateValue >= ruleDateValue;
                case Rule.Signs.LessOrEqual: return bacnetDateValue <= ruleDateValue;
                default: throw new RuleCheckerException(Properties.Resources.UnsupportedType);
            }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Keeps only year, month and day, resetting the time to midnight. Two values on the same
        /// day but at different hours therefore compare as Equal.
        /// </summary>
        private DateTime convert(DateTime value)
        {
            return new DateTime(value.Year, value.Month, value.Day);
        }

        #endregion Private methods
    }
}
