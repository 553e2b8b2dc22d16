/*
 * A 2-byte unsigned numeric parameter. With the default bounds covering the whole ushort span, no
 * value is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOParamsUShort : EventIOParamsDigital<ushort>
    {
        protected override ushort parseFunc(IReadOnlyList<byte> raw) => raw.ToArray().GetUInt16Reversed(0);

        internal EventIOParamsUShort(string description, string unit, ParamGroup group, ushort min = UInt16.MinValue,
            ushort max = UInt16.MaxValue, double? multiplier = null) :
            base(2, description, unit, group, min, max, multiplier) { }
        /// <summary>
        /// A multiplier-only overload: for example, with 0.01 a raw 1234 is shown as "12.3400".
        /// </summary>
        internal EventIOParamsUShort(string description, string unit, ParamGroup group, double multiplier) :
            base(2, description, unit, group, UInt16.MinValue, UInt16.MaxValue, multiplier) { }
    }
}
