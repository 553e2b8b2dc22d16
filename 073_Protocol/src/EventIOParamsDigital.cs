/*
 * A numeric parameter: a subclass parses the bytes, the value is checked against an inclusive
 * min..max range, and then it is either printed as is or scaled and printed with four decimals.
 */
using System;
using System.Collections.Generic;

namespace Protocol
{
    internal abstract class EventIOParamsDigital<T> : EventIOParamsBase where T : struct, IComparable<T>, IConvertible
    {
        /// <summary>
        /// These bounds are compared with CompareTo, so both ends count as valid.
        /// </summary>
        private readonly T _min;
        private readonly T _max;
        private readonly double? _multiplier;

        protected abstract T parseFunc(IReadOnlyList<byte> raw);

        protected EventIOParamsDigital(int size, string description, string unit, ParamGroup group, T min, T max, double? multiplier = null) : 
            base(size, description, unit, group)
        {
            _min = min;
            _max = max;
            _multiplier = multiplier;
        }

        protected override bool tryGetStringValue(IReadOnlyList<byte> raw, out string result)
        {
            var value = parseFunc(raw);

            // With min 0 and max 100, the value 100 passes and 101 fails. The failure text is
            // returned without a unit.
            if (value.CompareTo(_min) < 0 || value.CompareTo(_max) > 0)
            {
                result = "*Value is not in expected range*";
                return false;
            }

            // With a multiplier the value is converted to double and scaled, then shown with four
            // decimals. For example, 25 × 0.1 gives "2.5000".
            result = _multiplier == null ? value.ToString() : (value.ToDouble(null)*_multiplier.Value).ToString("F4");
            return true;
        }
    }
}
