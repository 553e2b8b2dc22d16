/*
 * A one-byte parameter that names its value from a lookup table given as pairs or as a dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    internal class EventIOParamsValuesByte : EventIOParamsValues<byte>
    {
        protected override byte parseFunc(IReadOnlyList<byte> raw)
        {
            // Only the first element is read; an empty list throws InvalidOperationException.
            return raw.First();
        }

        /// <summary>
        /// With params, pairs can be listed inline, and a repeated key throws at construction.
        /// </summary>
        internal EventIOParamsValuesByte(string description, ParamGroup group, params KeyValuePair<byte, string>[] values) :
            base(1, description, group, values)
        {
        }
        internal EventIOParamsValuesByte(string description, ParamGroup group, Dictionary<byte, string> values) :
            base(1, description, group, values)
        {
        }
    }
}
