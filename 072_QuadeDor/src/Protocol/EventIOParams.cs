/*
 * Turns one IO property's raw bytes into text. EventIOParamsBase holds the byte size, description,
 * group and units, and its GetStringValue calls the subclass's tryGetStringValue, adding units
 * only on success. Three generic families implement that step: one passes the parsed value to a
 * convert delegate, one looks it up in a table of names, and one range-checks it and may scale it.
 * Concrete subclasses fix the size given to the base and the parseFunc that reads that width from
 * the start of the raw list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal abstract class EventIOParamsConvert<T> : EventIOParamsBase where T: struct, IComparable<T>, IConvertible
    {
        /// <summary>
        /// Matches the Converters methods: true with text on success, false when the value cannot
        /// be converted.
        /// </summary>
        internal delegate bool ConvertDelegate(T source, out string result);

        private readonly ConvertDelegate _convertFunc;

        protected override bool tryGetStringValue(IReadOnlyList<Byte> raw, out string result)
        {
            T value = parseFunc(raw);
            // A failed conversion replaces whatever the delegate wrote with a fixed marker, which
            // GetStringValue returns as is.
            if(!_convertFunc(value, out result))
            {
                result = "*Value cann`t be converted*";
                return false;
            }
            return true;
        }

        protected abstract T parseFunc(IReadOnlyList<Byte> raw);

        /// <summary>
        /// Units are passed as null, so converted text never gets a suffix, and any unit must come
        /// from the delegate itself.
        /// </summary>
        protected EventIOParamsConvert(Int32 size, string description, ParamGroup group, ConvertDelegate convertFunc)
            : base(size, description, null, group)
        {
            _convertFunc = convertFunc;
        }
    }

    internal class EventIOParamsConvertUShort: EventIOParamsConvert<UInt16>
    {
        protected override UInt16 parseFunc(IReadOnlyList<Byte> raw)
        {
            // Only the two bytes at index 0 are read; the list is copied to an array because the
            // reader extension is called on arrays.
            return raw.ToArray().GetUInt16Reversed(0);
        }

        internal EventIOParamsConvertUShort(string description, ParamGroup group, ConvertDelegate convertFunc)
            : base(2, description, group, convertFunc)
        {
        }
    }

    internal class EventIOConvertULong: EventIOParamsConvert<UInt64>
    {
        protected override UInt64 parseFunc(IReadOnlyList<Byte> raw)
        {
            return raw.ToArray().GetUInt64Reversed(0);
        }

        internal EventIOConvertULong(string description, ParamGroup group, ConvertDelegate convertFunc)
            : base(8, description, group, convertFunc)
        {
        }
    }

    internal class EventIOConvertInt : EventIOParamsConvert<Int32>
    {
        protected override Int32 parseFunc(IReadOnlyList<Byte> raw)
        {
            return raw.ToArray().GetInt32Reversed(0);
        }

        internal EventIOConvertInt(string description, ParamGroup group, ConvertDelegate convertFunc)
            : base(4, description, group, convertFunc)
        {
        }
    }

    internal abstract class EventIOParamsValues<T> : EventIOParamsBase where T : struct, IComparable<T>, IConvertible
    {
        private IReadOnlyDictionary<T, string> _possibleValues;

        protected override bool tryGetStringValue(IReadOnlyList<Byte> raw, out string result)
        {
            T value = parseFunc(raw);

            // A value missing from the table yields the marker text and false rather than an
            // exception.
            if(!_possibleValues.TryGetValue(value, out result))
            {
                result = "*Undefined value*";
                return false;
            }
            return true;
        }

        protected abstract T parseFunc(IReadOnlyList<Byte> raw);

        /// <summary>
        /// Units are null, so looked-up names get no suffix. ToDictionary throws ArgumentException
        /// if two pairs share a key.
        /// </summary>
        protected EventIOParamsValues(Int32 size, string description, ParamGroup group, params KeyValuePair<T, string>[] values)
            : base(size, description, null, group)
        {
            _possibleValues = values.ToDictionary(p => p.Key, p => p.Value);
        }

        protected EventIOParamsValues(Int32 size, string description, ParamGroup group, Dictionary<T, string> values)
            : base(size, description, null, group)
        {
            // The caller's dictionary instance is stored as is, so later changes to it change the
            // lookups.
            _possibleValues = values;
        }
    }

    internal class EventIOParamsValuesByte: EventIOParamsValues<Byte>
    {
        protected override Byte parseFunc(IReadOnlyList<Byte> raw)
        {
            // Reads only the first byte; an empty list makes First throw
            // InvalidOperationException.
            return raw.First();
        }

        internal EventIOParamsValuesByte(string description, ParamGroup group, params KeyValuePair<Byte, string>[] values)
            : base(1, description, group, values)
        {
        }

        internal EventIOParamsValuesByte(string description, ParamGroup group, Dictionary<Byte, string> values)
            : base(1, description, group, values)
        {
        }
    }

    internal abstract class EventIOParamsDigital<T>: EventIOParamsBase where T : struct, IComparable<T>, IConvertible
    {
        private readonly T _min;
        private readonly T _max;
        private readonly Double? _multiplier;

        protected override bool tryGetStringValue(IReadOnlyList<Byte> raw, out string result)
        {
            T value = parseFunc(raw);
            // Both bounds are inclusive, and the check runs on the raw value before any
            // multiplier.
            if (value.CompareTo(_min) < 0 || value.CompareTo(_max) > 0)
            {
                result = "*Value is not in expected range*";
                return false;
            }

            // Scaled results always get four decimals; for example, 1234 times 0.001 gives
            // "1.2340".
            if (_multiplier.HasValue)
                result = (value.ToDouble(null) * _multiplier.Value).ToString("F4");
            else
                result = value.ToString();

            return true;
        }

        protected abstract T parseFunc(IReadOnlyList<Byte> raw);

        protected EventIOParamsDigital(Int32 size, string description, string unit, ParamGroup group, T min, T max, Double? multiplier = null)
            : base(size, description, unit, group)
        {
            _min = min;
            _max = max;
            _multiplier = multiplier;
        }
    }

    internal class EventIOParamsByte: EventIOParamsDigital<Byte>
    {
        protected override Byte parseFunc(IReadOnlyList<Byte> raw)
        {
            return raw.First();
        }

        internal EventIOParamsByte(string description, string unit, ParamGroup group, Byte min, Byte max, Double? multiplier = null)
            : base(1, description, unit, group, min, max, multiplier)
        {
        }
    }

    internal class EventIOParamsSByte : EventIOParamsDigital<SByte>
    {
        protected override SByte parseFunc(IReadOnlyList<Byte> raw)
        {
            // The byte is reinterpreted as signed, so 0xFF gives -1 before the range check.
            return (SByte)raw.First();
        }

        internal EventIOParamsSByte(string description, string unit, ParamGroup group, SByte min, SByte max, Double? multiplier = null)
            : base(1, description, unit, group, min, max, multiplier)
        {
        }
    }

    internal class EventIOParamsUShort: EventIOParamsDigital<UInt16>
    {
        protected override UInt16 parseFunc(IReadOnlyList<Byte> raw)
        {
            return raw.ToArray().GetUInt16Reversed(0);
        }

        /// <summary>
        /// The default bounds span the whole UInt16 range, so every value passes unless narrower
        /// bounds are given.
        /// </summary>
        internal EventIOParamsUShort(string description, string unit, ParamGroup group, UInt16 min = UInt16.MinValue, UInt16 max = UInt16.MaxValue, Double? multiplier = null)
            : base(2, description, unit, group, min, max, multiplier)
        {
        }

        /// <summary>
        /// Takes only a multiplier and keeps the full UInt16 range as bounds.
        /// </summary>
        internal EventIOParamsUShort(string description, string unit, ParamGroup group, Double multiplier)
            : base(2, description, unit, group, UInt16.MinValue, UInt16.MaxValue, multiplier)
        {
        }
    }

    internal class EventIOParamsShort : EventIOParamsDigital<Int16>
    {
        protected override Int16 parseFunc(IReadOnlyList<Byte> raw)
        {
            // The two bytes are read as a signed value, so the constructor's min and max may be
            // negative.
            return raw.ToArray().GetInt16Reversed(0);
        }

        internal EventIOParamsShort(string description, string unit, ParamGroup group, Int16 min, Int16 max,Double? multiplier = null)
            : base(2, description, unit, group, min, max, multiplier)
        {
        }
    }

    internal class EventIOParamsUInt: EventIOParamsDigital<UInt32>
    {
        protected override UInt32 parseFunc(IReadOnlyList<Byte> raw)
        {
            return raw.ToArray().GetUInt32Reversed(0);
        }

        internal EventIOParamsUInt(string description, string unit, ParamGroup group, UInt32 min = 0, UInt32 max = UInt32.MaxValue, Double? multiplier = null)
            : base(4, description, unit, group, min, max, multiplier)
        {
        }

        internal EventIOParamsUInt(string description, string unit, ParamGroup group, Double multiplier)
            : base(4, description, unit, group, 0, UInt32.MaxValue, multiplier)
        {
        }
    }

    internal class EventIOParamsInt: EventIOParamsDigital<Int32>
    {
        protected override Int32 parseFunc(IReadOnlyList<Byte> raw)
        {
            return raw.ToArray().GetInt32Reversed(0);
        }

        internal EventIOParamsInt(string description, string unit, ParamGroup group, Int32 min, Int32 max, Double? multiplier = null)
            : base(4, description, unit, group, min, max, multiplier)
        {
        }
    }

    internal class EventIOParamsULong : EventIOParamsDigital<UInt64>
    {
        protected override UInt64 parseFunc(IReadOnlyList<Byte> raw)
        {
            return raw.ToArray().GetUInt64Reversed(0);
        }

        internal EventIOParamsULong(string description, string unit, ParamGroup group, UInt64 min = 0, UInt64 max = UInt64.MaxValue, Double? multiplier = null)
            : base(8, description, unit, group, min, max, multiplier)
        {
        }

        /// <summary>
        /// The value is converted to double before scaling, so UInt64 values above 2^53 lose
        /// precision in the result.
        /// </summary>
        internal EventIOParamsULong(string description, string unit, ParamGroup group, Double multiplier)
            : base(8, description, unit, group, 0, UInt64.MaxValue, multiplier)
        {
        }
    }

    internal class EventIOParamsLong : EventIOParamsDigital<Int64>
    {
        protected override Int64 parseFunc(IReadOnlyList<Byte> raw)
        {
            return raw.ToArray().GetInt64Reversed(0);
        }

        internal EventIOParamsLong(string description, string unit, ParamGroup group, Int64 min, Int64 max, Double? multiplier = null)
            : base(8, description, unit, group, min, max, multiplier)
        {
        }
    }

    internal abstract class EventIOParamsBase
    {
        protected abstract bool tryGetStringValue(IReadOnlyList<Byte> raw, out string result);

        internal readonly int Size;
        internal readonly string Description;
        internal readonly ParamGroup Group;
        internal readonly string Units;

        internal string GetStringValue(IReadOnlyList<Byte> raw)
        {
            String value;
            // A failure marker from tryGetStringValue is returned without units, so it never reads
            // like a measurement.
            if (!tryGetStringValue(raw, out value))
                return value;

            // Units follow after one space, so a scaled value with unit V prints as "12.5000 V".
            if (!String.IsNullOrWhiteSpace(Units))
                return String.Format("{0} {1}", value, Units);

            return value;
        }

        /// <summary>
        /// Size is only stored here; each subclass's parseFunc reads its own fixed width from index
        /// 0.
        /// </summary>
        protected EventIOParamsBase(Int32 size, string description, string unit, ParamGroup group)
        {
            Size = size;
            Description = description;
            Units = unit;
            Group = group;
        }
    }
}
