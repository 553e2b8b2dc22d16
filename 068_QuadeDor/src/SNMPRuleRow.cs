/*
 * Holds one rule row: a number, an OID, minimum and maximum bounds kept as unparsed strings, a
 * direct-use flag and a text, all set only by the constructor.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
    internal class SNMPRuleRow
    {
        internal int Number { get; private set; }
        internal string Oid { get; private set; }
        internal string MinValue { get; private set; }
        internal string MaxValue { get; private set; }
        internal bool IsDirectUse { get; private set; }
        internal string Text { get; private set; }

        internal SNMPRuleRow(int number, string oid, string minValue, string maxValue, bool isDirectUse, string text)
        {
            Number = number;
            Oid = oid;
            MinValue = minValue;
            MaxValue = maxValue;
            IsDirectUse = isDirectUse;
            Text = text;
        }
    }
}
