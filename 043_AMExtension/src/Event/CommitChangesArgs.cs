/*
 * Event data carrying committed parameter values as a read-only map from parameter name to
 * converted string value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AM.Extension.Event
{
    public class CommitChangesArgs : EventArgs
    {
        public readonly IReadOnlyDictionary<string, string> Parameters;    // ключ - имя параметра, значение - преобразованное строковое значение

        public CommitChangesArgs(IEnumerable<KeyValuePair<string, string>> parameters)
        {
            // ToDictionary builds a new map, so a repeated key throws ArgumentException and each
            // name must appear once.
            Parameters = parameters.ToDictionary(p => p.Key, p => p.Value);
        }
    }
}
