/*
 * Rule that also carries a state string, set once in the constructor next to the base rule fields.
 */
using QuadeDor.bacnetwrapper_run.Utils.Rules.Base;

namespace QuadeDor.bacnetwrapper_run.Utils.Rules
{
    class RuleState : Rule
    {
        internal string State { get; private set; }

        public RuleState(int number, bool enable, Rule.Signs sign, string value, string state) : base(number, enable, sign, value)
        {
            State = state;
        }
    }
}
