/*
 * Rule that also carries an event name and text, set once in the constructor next to the base rule
 * fields.
 */
using QuadeDor.bacnetwrapper_run.Utils.Rules.Base;

namespace QuadeDor.bacnetwrapper_run.Utils.Rules
{
    class RuleEvent : Rule
    {
        internal string Event { get; private set; }
        internal string Text { get; private set; }

        public RuleEvent(int number, bool enable, Rule.Signs sign, string value, string evnt, string text) : base(number, enable, sign, value)
        {
            Event = evnt;
            Text = text;
        }
    }
}
