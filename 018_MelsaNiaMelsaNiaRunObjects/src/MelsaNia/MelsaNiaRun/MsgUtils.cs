// Message helpers (declared nowhere in the part): written from their callers (command results, zone
// and elevator tables, distributed zone commands).
using System.Collections.Generic;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun
{
    internal static class MsgUtils
    {
        private const int MAX_VALUE_LENGTH = 32;

        /// <summary>
        /// The react's parameters as " (name=value, ...)" for the text of its CMD_* event, each
        /// value cut to 32 characters; empty when it has none.
        /// </summary>
        internal static string AddInfoFromReact(Msg react)
        {
            var parts = new List<string>();
            foreach (var param in react)
            {
                string value = param.Value ?? string.Empty;
                parts.Add(param.Key + "=" + (value.Length > MAX_VALUE_LENGTH ? value.Substring(0, MAX_VALUE_LENGTH) + "..." : value));
            }
            return parts.Count == 0 ? string.Empty : " (" + string.Join(", ", parts) + ")";
        }

        /// <summary>The table cell table.column.row as a number (row "count" gives the row count).</summary>
        internal static int GetParamAsInt32(Msg msg, string table, string column, string row)
        {
            return msg.GetParamAsInt32(table + "." + column + "." + row);
        }

        internal static int GetParamAsInt32(Msg msg, string table, string column, int row)
        {
            return msg.GetParamAsInt32(table, column, row);
        }

        /// <summary>The parent's id of a dotted object id ("7.2" gives "7"); an id without a dot is its own.</summary>
        internal static string GetParentId(string id)
        {
            if (string.IsNullOrEmpty(id)) return id;
            int dot = id.LastIndexOf('.');
            return dot < 0 ? id : id.Substring(0, dot);
        }
    }
}
