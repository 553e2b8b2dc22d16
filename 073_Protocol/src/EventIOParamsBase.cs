/*
 * Root of the event parameter types. Each subclass parses raw bytes and supplies text through
 * tryGetStringValue, and GetStringValue adds the unit.
 */
using System.Collections.Generic;

namespace Protocol
{
    internal abstract class EventIOParamsBase
    {
        /// <summary>
        /// The number of bytes the parser reads from raw.
        /// </summary>
        internal readonly int Size;

        internal readonly string Description;
        internal readonly ParamGroup Group;
        internal readonly string Units;

        protected abstract bool tryGetStringValue(IReadOnlyList<byte> raw, out string result);

        /// <summary>
        /// On failure the subclass's error text comes back without a unit. On success a non-blank
        /// unit is appended, so "12.5" with "V" gives "12.5 V".
        /// </summary>
        internal string GetStringValue(IReadOnlyList<byte> raw)
        {
            string result;
            return !tryGetStringValue(raw, out result) ? result : 
                (!string.IsNullOrWhiteSpace(Units) ? 
                    string.Format("{0} {1}", result, Units) : 
                    result);
        }

        protected EventIOParamsBase(int size, string description, string unit, ParamGroup group)
        {
            Size = size;
            Description = description;
            Units = unit;
            Group = group;
        }
    }
}
