/*
 * An 8-byte unsigned parameter for converter delegates, such as one with
 * TryConvertToEcoMixedAxis's signature. It reads from offset 0 of raw.
 */
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOConvertULong : EventIOParamsConvert<ulong>
    {
        protected override ulong parseFunc(IReadOnlyList<byte> raw)
        {
            return raw.ToArray().GetUInt64Reversed(0);
        }

        internal EventIOConvertULong(string description, ParamGroup group, ConvertDelegate convertFunc) :
            base(8, description, group, convertFunc)
        {
        }
    }
}
