/*
 * A parameter whose raw value is looked up in a table of named values. It has no unit, and a value
 * not in the table fails with fixed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal abstract class EventIOParamsValues<T> : EventIOParamsBase
        where T : struct , IComparable<T>, IConvertible
    {
        /// <summary>
        /// Holds only the keys given at construction; there is no range or fallback beyond this
        /// table.
        /// </summary>
        private IReadOnlyDictionary<T, string> _possibleValues;

        protected abstract T parseFunc(IReadOnlyList<byte> raw);

        protected EventIOParamsValues(int size, string description, ParamGroup group, params KeyValuePair<T, string>[] values) :
            base(size, description, null, group)
        {
            // ToDictionary throws ArgumentException if two pairs share a key, so each key may
            // appear only once.
            _possibleValues = values.ToDictionary(p => p.Key, p => p.Value);
        }

        protected EventIOParamsValues(int size, string description, ParamGroup group, Dictionary<T, string> values) :
            base(size, description, null, group)
        {
            // The caller's dictionary is kept by reference, so later changes to it change what
            // this parameter reports.
            _possibleValues = values;
        }

        protected override bool tryGetStringValue(IReadOnlyList<byte> raw, out string result)
        {
            var value = parseFunc(raw);

            // A miss leaves result null, which is then replaced, so the caller always gets text.
            if (!_possibleValues.TryGetValue(value, out result))
            {
                result = "*Undefined value*";
                return false;
            }
            return true;
        }
    }
}
