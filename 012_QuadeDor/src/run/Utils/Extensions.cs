// JaldeRen.Extensions of the host SDK, which no part declares (030_DebugForm does not hold it yet):
// the member States calls.
using System;
using System.Collections.Generic;

namespace JaldeRen.Extensions
{
    internal static class EnumerableExtensions
    {
        internal static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source) action(item);
        }
    }
}
