/*
 * A one-byte unsigned parameter with a range check and optional scaling.
 */
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOParamsByte : EventIOParamsDigital<byte>
    {
        protected override byte parseFunc(IReadOnlyList<byte> raw)
        {
            // Reads only the first element; an empty list makes First throw
            // InvalidOperationException.
            return raw.First();
        }

        internal EventIOParamsByte(string description, string unit, ParamGroup group, byte min, byte max, double? multiplier = null) :
            base(1, description, unit, group, min, max, multiplier)
        { }
    }
}
