/*
 * A 4-byte signed parameter whose text comes from a converter delegate, such as one with
 * TryConvertToDallasTemperature's signature.
 */
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOConvertInt : EventIOParamsConvert<int>
    {
        protected override int parseFunc(IReadOnlyList<byte> raw)
        {
            // Reads from offset 0, so raw must hold at least four bytes.
            return raw.ToArray().GetInt32Reversed(0);
        }

        internal EventIOConvertInt(string description, ParamGroup group, ConvertDelegate convertFunc) :
            base(4, description, group, convertFunc)
        {
        }
    }
}
