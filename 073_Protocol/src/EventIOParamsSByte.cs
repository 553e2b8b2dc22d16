/*
 * A one-byte signed numeric parameter with range check and optional multiplier.
 */
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOParamsSByte : EventIOParamsDigital<sbyte>
    {
        protected override sbyte parseFunc(IReadOnlyList<byte> raw)
        {
            // The unchecked cast reinterprets the bits: 0xFF gives −1 and 0x80 gives −128. An
            // empty list throws.
            return unchecked((sbyte)raw.First());
        }

        internal EventIOParamsSByte(string description, string unit, ParamGroup group, sbyte min, sbyte max, double? multiplier = null) :
            base(1, description, unit, group, min, max, multiplier)
        { }
    }
}
