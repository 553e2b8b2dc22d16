/*
 * A 2-byte signed numeric parameter with a caller-given range and optional multiplier.
 */
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOParamsShort : EventIOParamsDigital<short>
    {
        /// <summary>
        /// Reads from offset 0, so raw needs at least two bytes.
        /// </summary>
        protected override short parseFunc(IReadOnlyList<byte> raw) => raw.ToArray().GetInt16Reversed(0);

        internal EventIOParamsShort(string description, string unit, ParamGroup group, short min, short max, double? multiplier = null) :
            base(2, description, unit, group, min, max, multiplier) { }
    }
}
