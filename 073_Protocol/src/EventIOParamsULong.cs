/*
 * An 8-byte unsigned numeric parameter with an optional range and multiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOParamsULong : EventIOParamsDigital<ulong>
    {
        protected override ulong parseFunc(IReadOnlyList<byte> raw)
        {
            return raw.ToArray().GetUInt64Reversed(0);
        }

        /// <summary>
        /// With the default bounds the range check never rejects, so only an explicit min or max
        /// limits values.
        /// </summary>
        internal EventIOParamsULong(string description, string unit, ParamGroup group, ulong min = UInt64.MinValue,
            ulong max = UInt64.MaxValue, double? multiplier = null) :
            base(8, description, unit, group, min, max, multiplier) { }
        /// <summary>
        /// This overload gives scaling with the full ulong range.
        /// </summary>
        internal EventIOParamsULong(string description, string unit, ParamGroup group, double multiplier) :
            base(8, description, unit, group, UInt64.MinValue, UInt64.MaxValue, multiplier) { }
    }
}
