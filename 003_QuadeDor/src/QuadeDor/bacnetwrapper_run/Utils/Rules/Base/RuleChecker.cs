/*
 * Chooses a type-specific checker from a BacnetValue's application tag and hands it the boxed
 * value, a sign and the rule text. Failure happens at three levels: an unregistered tag throws
 * UnsupportedType here, a Value whose runtime type the checker rejects throws InvalidType, and an
 * unsupported sign throws from the checker's default branch.
 */
using System.IO.BACnet;
using System.Collections.Generic;

namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    static class RuleChecker
    {
        #region Fields
        /// <summary>
        /// Octet, character and bit string tags each get their own StringRuleChecker instance. Each
        /// one still requires the boxed value to be a string at runtime. Unsigned and enumerated
        /// values are both uint, but they go to checkers with different sets of signs.
        /// </summary>
        private static Dictionary<BacnetApplicationTags, IRuleChecker> _ruleItemCheckerCollection =
            new Dictionary<BacnetApplicationTags, IRuleChecker>
            {
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN, new BooleanRuleChecker() },
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, new UnsignedIntRuleItemChecker() },
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT, new SignedIntRuleChecker() },
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, new RealRuleChecker() },
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE, new DoubleRuleChecker() },
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING, new StringRuleChecker() },
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, new StringRuleChecker() },
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING, new StringRuleChecker() },
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, new EnumeratedRuleChecker() },
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE, new DateRuleChecker() },
                { BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME, new TimeRuleChecker() },
            };
        #endregion

        #region Public methods
        /// <summary>
        /// Returns the checker's result unchanged. Parse errors in the rule text, such as a
        /// FormatException, are passed on to the caller rather than turned into
        /// RuleCheckerException.
        /// </summary>
        public static bool Check(BacnetValue bacnetValue, Rule.Signs ruleSign, string ruleValue)
        {
            IRuleChecker ruleItemChecker = null;
            if (!_ruleItemCheckerCollection.TryGetValue(bacnetValue.Tag, out ruleItemChecker))
            {
                throw new RuleCheckerException(Properties.Resources.UnsupportedType);
            }

            return ruleItemChecker.Check(bacnetValue.Value, ruleSign, ruleValue);
        }
        #endregion
    }
}
