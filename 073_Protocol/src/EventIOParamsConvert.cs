/*
 * A parameter that parses a value of type T and hands it to a delegate that formats it, with no
 * range check and no unit.
 */
using System;
using System.Collections.Generic;

namespace Protocol
{
    internal abstract class EventIOParamsConvert<T> : EventIOParamsBase
        where T : struct, IComparable<T>, IConvertible
    {
        internal delegate bool ConvertDelegate(T source, out string result);

        private readonly ConvertDelegate _convertFunc;

        protected abstract T parseFunc(IReadOnlyList<byte> raw);

        protected override bool tryGetStringValue(IReadOnlyList<byte> raw, out string result)
        {
            var value = parseFunc(raw);
            // When the delegate fails, whatever text it set, often null, is replaced by a fixed
            // message, so GetStringValue never returns null from here.
            if (!_convertFunc(value, out result))
            {
                result = "*Value cann`t be converted*";
                return false;
            }
            return true;
        }

        /// <summary>
        /// The unit is passed as null, so GetStringValue never adds a suffix for these parameters.
        /// </summary>
        protected EventIOParamsConvert(int size, string description, ParamGroup group, ConvertDelegate convertFunc) : 
            base(size, description, null, group)
        {
            _convertFunc = convertFunc;
        }
    }
}
