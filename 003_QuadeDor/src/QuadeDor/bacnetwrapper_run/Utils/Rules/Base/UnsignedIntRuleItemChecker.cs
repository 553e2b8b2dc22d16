/*
 * Compares a boxed uint BACnet value with an unsigned integer parsed from the rule text,
 * supporting equality and all four ordering signs.
 */
namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class UnsignedIntRuleItemChecker : IRuleChecker
    {
        #region Public methods

        public bool Check(object bacnetValue, Rule.Signs ruleSign, string ruleValue)
        {
            // The match must be exact, so a boxed int is rejected with InvalidType even when it is
            // not negative.
            if (bacnetValue.GetType() != typeof(uint))
            {
                throw new RuleCheckerException(Properties.Resources.InvalidType);
            }

            uint bacnetUnsignedIntValue = (uint)bacnetValue;
            uint ruleUnsignedIntValue = BacnetStringConverter.ToUnsignedInt(ruleValue);

            // The comparison is unsigned: a value of 0 is Less than any non-zero rule value, and
            // no negative rule value can be represented.
            switch (ruleSign)
            {
                case Rule.Signs.Equal: return bacnetUnsignedIntValue == ruleUnsignedIntValue;
                case Rule.Signs.NotEqual: return bacnetUnsignedIntValue != ruleUnsignedIntValue;
                case Rule.Signs.More: return bacnetUnsignedIntValue > ruleUnsignedIntValue;
                case Rule.Signs.Less: return bacnetUnsignedIntValue < ruleUnsignedIntValue;
                case Rule.Signs.MoreOrEqual: return bacnetUnsignedIntValue >= ruleUnsignedIntValue;
                case Rule.Signs.LessOrEqual: return bacnetUnsignedIntValue <= ruleUnsignedIntValue;
                default: throw new RuleCheckerException(Properties.Resources.UnsupportedSign);
            }
        }

        #endregion Public methods
    }
}
