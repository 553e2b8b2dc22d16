using System;
using System.Collections.Generic;

namespace DalvaTo
{
    /// <summary>Element-wise comparison of the status arrays the SDK fills.</summary>
    internal static class ArrayExtension
    {
        /// <summary>True when both are null, or both have the same length and equal elements.</summary>
        internal static bool Compare<T>(T[] first, T[] second)
        {
            if (ReferenceEquals(first, second))
                return true;
            if (first == null || second == null || first.Length != second.Length)
                return false;
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < first.Length; i++)
                if (!comparer.Equals(first[i], second[i]))
                    return false;
            return true;
        }
    }

    internal static class TimeUtil
    {
        internal const int MINUTES_IN_HOUR = 60;
    }
}
