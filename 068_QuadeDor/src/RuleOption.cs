/*
 * Base for rule options: each keeps its number, and through Check each decides whether a given
 * variable matches.
 */
namespace QuadeDor
{
    internal abstract class RuleOption
    {
        internal int Number { get; private set; }

        protected RuleOption(int number)
        {
            Number = number;
        }

        internal abstract bool Check(SNMPVariable variable);
    }
}
