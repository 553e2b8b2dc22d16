/*
 * A 2-byte unsigned parameter whose text comes from a converter delegate, such as one with
 * TryConvertsToAlcoInBlood's signature.
 */
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOParamsConvertUShort : EventIOParamsConvert<ushort>
    {
        protected override ushort parseFunc(IReadOnlyList<byte> raw)
        {
            return raw.ToArray().GetUInt16Reversed(0);
        }

        internal EventIOParamsConvertUShort(string description, ParamGroup group, ConvertDelegate convertFunc) :
            base(2, description, group, convertFunc)
        {
        }
    }
}
