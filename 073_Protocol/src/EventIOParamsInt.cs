/*
 * A 4-byte signed numeric parameter with a caller-given range and optional multiplier.
 */
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOParamsInt : EventIOParamsDigital<int>
    {
        /// <summary>
        /// Reads from offset 0, so raw must hold at least four bytes.
        /// </summary>
        protected override int parseFunc(IReadOnlyList<byte> raw) => raw.ToArray().GetInt32Reversed(0);

        internal EventIOParamsInt(string description, string unit, ParamGroup group, int min, int max, double? multiplier = null) :
            base(4, description, unit, group, min, max, multiplier) { }
    }
}
