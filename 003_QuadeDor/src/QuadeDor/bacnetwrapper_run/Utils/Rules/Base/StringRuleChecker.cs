/*
 * Compares a boxed string BACnet value with the rule text, unchanged, supporting only Equal and
 * NotEqual.
 */
namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class StringRuleChecker : IRuleChecker
    {
        #region Public methods

        public bool Check(object bacnetValue, Rule.Signs ruleSign, string ruleValue)
        {
            if (bacnetValue.GetType() != typeof(string))
            {
                throw new RuleCheckerException(Properties.Resources.InvalidType);
            }

            string bacnetStringValue = (string)bacnetValue;
            string ruleStringValue = ruleValue;

            switch (ruleSign)
            {
                // String == is ordinal and case-sensitive, so "On" and "on" are not Equal. Leading
                // or trailing spaces also count.
                case Rule.Signs.Equal: return bacnetStringValue == ruleStringValue;
                case Rule.Signs.NotEqual: return bacnetStringValue != ruleStringValue;
                default: throw new RuleCheckerException(Properties.Resources.UnsupportedSign);
            }
        }

        #endregion Public methods
    }
}
