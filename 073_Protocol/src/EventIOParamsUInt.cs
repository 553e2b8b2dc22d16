/*
 * A 4-byte unsigned numeric parameter. Its range defaults to the whole uint span, so the range
 * check only matters when bounds are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOParamsUInt : EventIOParamsDigital<uint>
    {
        protected override uint parseFunc(IReadOnlyList<byte> raw) => raw.ToArray().GetUInt32Reversed(0);

        internal EventIOParamsUInt(string description, string unit, ParamGroup group, uint min = UInt32.MinValue,
            uint max = UInt32.MaxValue, double? multiplier = null) :
            base(4, description, unit, group, min, max, multiplier) { }
        /// <summary>
        /// Takes only a multiplier and keeps the full range. A double argument cannot bind to a
        /// uint bound, so it picks this overload.
        /// </summary>
        internal EventIOParamsUInt(string description, string unit, ParamGroup group, double multiplier) :
            base(4, description, unit, group, UInt32.MinValue, UInt32.MaxValue, multiplier) { }
    }
}
