/*
 * An 8-byte signed numeric parameter with a caller-given range and optional multiplier.
 */
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOParamsLong : EventIOParamsDigital<long>
    {
        /// <summary>
        /// Reads from offset 0, so raw needs at least eight bytes.
        /// </summary>
        protected override long parseFunc(IReadOnlyList<byte> raw) => raw.ToArray().GetInt64Reversed(0);

        internal EventIOParamsLong(string description, string unit, ParamGroup group, long min, long max, double? multiplier = null) :
            base(8, description, unit, group, min, max, multiplier) { }
    }
}
