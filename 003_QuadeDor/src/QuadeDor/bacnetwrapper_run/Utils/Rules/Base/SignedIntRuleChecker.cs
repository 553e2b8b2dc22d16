/*
 * Compares a boxed int BACnet value with a signed integer parsed from the rule text, supporting
 * equality and all four ordering signs.
 */
namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class SignedIntRuleChecker : IRuleChecker
    {
        #region Public methods

        public bool Check(object bacnetValue, Rule.Signs ruleSign, string ruleValue)
        {
            // The match must be exact, so a boxed uint or long throws InvalidType. A null value
            // throws NullReferenceException from GetType.
            if (bacnetValue.GetType() != typeof(int))
            {
                throw new RuleCheckerException(Properties.Resources.InvalidType);
            }

            int bacnetSignedIntValue = (int)bacnetValue;
            int ruleSignedIntValue = BacnetStringConverter.ToSignedInt(ruleValue);

            // The comparison is plain signed integer ordering: with a value of -3 and a rule of
            // "-5", More is true and Less is false.
            switch (ruleSign)
            {
                case Rule.Signs.Equal: return bacnetSignedIntValue == ruleSignedIntValue;
                case Rule.Signs.NotEqual: return bacnetSignedIntValue != ruleSignedIntValue;
                case Rule.Signs.More: return bacnetSignedIntValue > ruleSignedIntValue;
                case Rule.Signs.Less: return bacnetSignedIntValue < ruleSignedIntValue;
                case Rule.Signs.MoreOrEqual: return bacnetSignedIntValue >= ruleSignedIntValue;
                case Rule.Signs.LessOrEqual: return bacnetSignedIntValue <= ruleSignedIntValue;
                default: throw new RuleCheckerException(Properties.Resources.UnsupportedSign);
            }
        }

        #endregion Public methods
    }
}
