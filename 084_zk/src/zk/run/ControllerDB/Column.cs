/*
 * Parses one column definition, a name paired with a short code, into a name, an index and a .NET
 * type, and derives a bit mask from the index.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace zk.run.ControllerDB
{
    class Column
    {
        /// <summary>
        /// A code is one type letter (i int, s string, B byte array, L long) followed by one or two
        /// digits; for example "s12" gives string at index 12.
        /// </summary>
        private static readonly Regex _columnDefRegex = new Regex("^(?<dbType>[isBL])(?<dbIndex>\\d{1,2})$");

        private Column(string name, byte index, Type dbType)
        {
            Name = name;
            Index = index;
            DBType = dbType;
        }

        internal readonly string Name;
        internal readonly byte Index;
        internal readonly Type DBType;
        /// <summary>
        /// Bit for this column in a 32-bit mask: Index 3 gives 1u &lt;&lt; 2 = 4.
        /// </summary>
        internal uint Option => 1u << (Index - 1);

        /// <summary>
        /// Returns false for a blank name or a code that doesn't match the pattern.
        /// </summary>
        internal static bool TryParse(KeyValuePair<string, string> row, out Column result)
        {
            result = null;
            var m = _columnDefRegex.Match(row.Value);
            if (string.IsNullOrWhiteSpace(row.Key) || !m.Success) return false;
            Type dbType;
            switch (m.Groups["dbType"].Value)
            {
                case "i": dbType = typeof(int); break;
                case "s": dbType = typeof(string); break;
                case "B": dbType = typeof(byte[]); break;
                case "L": dbType = typeof(long); break;
                default:
                    throw new InvalidOperationException("Unexpected table column type!");
            }
            result = new Column(row.Key, byte.Parse(m.Groups["dbIndex"].Value), dbType);
            return true;
        }
        public override string ToString()
        {
            return string.Format("{0}. {1} ({2})", Index, Name, DBType);
        }

    }
}
