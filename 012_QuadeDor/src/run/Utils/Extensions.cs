// JaldeRen.Extensions of the host SDK, which no part declares: the members 012's States, 063's
// ProSys and 058's Root/LowLevelAPI call. Built once in 030_DebugForm (linked there), left out of 012.
using System;
using System.Collections.Generic;
using DRAREREX.Misc;

namespace JaldeRen.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source) action(item);
        }
    }

    public static class MsgExtensions
    {
        /// <summary>Row count of a table column: the parameter "table.column.count".</summary>
        public static int GetCount(this Msg msg, string tableColumn)
        {
            return msg.GetParamAsInt32(tableColumn + ".count");
        }
    }
}
