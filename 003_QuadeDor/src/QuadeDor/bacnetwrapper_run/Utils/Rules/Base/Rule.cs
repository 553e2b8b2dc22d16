/*
 * Holds one rule: a number, an enabled flag, a comparison sign and the text value that a BACnet
 * value is compared against. The properties can only be set inside the class, so a rule is fixed
 * once constructed.
 */
namespace QuadeDor.bacnetwrapper_run.Utils.Rules.Base
{
    class Rule
    {
        #region Properties
        internal int Number { get; private set; }
        internal bool Enable { get; private set; }
        internal Signs Sign { get; private set; }
        internal string Value { get; private set; }
        #endregion

        #region Construction
        public Rule(int number, bool enable, Signs sign, string value)
        {
            Number = number;
            Enable = enable;
            Sign = sign;
            Value = value;
        }
        #endregion

        #region Enums
        /// <summary>
        /// Each type checker supports only some of these signs. Boolean, string and enumerated
        /// checkers accept only Equal and NotEqual.
        /// </summary>
        internal enum Signs
        {
            Equal,
            NotEqual,
            More,
            Less,
            MoreOrEqual,
            LessOrEqual,
        }
        #endregion
    }
}
