/*
 * Compares a boxed bool BACnet value with a rule's text value. Only equality and inequality are
 * supported.
 */
namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class BooleanRuleChecker : IRuleChecker
    {
        #region Public methods

        public bool Check(object bacnetValue, Rule.Signs ruleSign, string ruleValue)
        {
            // The match must be exact, so a value whose runtime type is not bool throws
            // InvalidType before the rule text is parsed.
            if (bacnetValue.GetType() != typeof(bool))
            {
                throw new RuleCheckerException(Properties.Resources.InvalidType);
            }

            bool bacnetBoolValue = (bool)bacnetValue;
            bool ruleBoolValue = BacnetStringConverter.ToBoolean(ruleValue);

            // More, Less and the other ordering signs fall to the default branch and throw
            // UnsupportedSign.
            switch (ruleSign)
            {
                case Rule.Signs.Equal: return bacnetBoolValue == ruleBoolValue;
                case Rule.Signs.NotEqual: return bacnetBoolValue != ruleBoolValue;
                default: throw new RuleCheckerException(Properties.Resources.UnsupportedSign);
            }
        }

        #endregion Public methods
    }
}
