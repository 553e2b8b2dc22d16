/*
 * Compares a boxed uint enumerated BACnet value with an unsigned number parsed from the rule text.
 * Only Equal and NotEqual are supported.
 */
namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class EnumeratedRuleChecker : IRuleChecker
    {
        #region Public methods

        public bool Check(object bacnetValue, Rule.Signs ruleSign, string ruleValue)
        {
            if (bacnetValue.GetType() != typeof(uint))
            {
                throw new RuleCheckerException(Properties.Resources.InvalidType);
            }

            uint bacnetUnsignedIntValue = (uint)bacnetValue;
            uint ruleUnsignedIntValue = BacnetStringConverter.ToUnsignedInt(ruleValue);

            // The values are unsigned integers, like in UnsignedIntRuleItemChecker, but this
            // checker rejects the ordering signs with UnsupportedSign.
            switch (ruleSign)
            {
                case Rule.Signs.Equal: return bacnetUnsignedIntValue == ruleUnsignedIntValue;
                case Rule.Signs.NotEqual: return bacnetUnsignedIntValue != ruleUnsignedIntValue;
                default: throw new RuleCheckerException(Properties.Resources.UnsupportedSign);
            }
        }

        #endregion Public methods
    }
}
