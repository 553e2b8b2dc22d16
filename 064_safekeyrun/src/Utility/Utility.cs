// Helpers of namespace safekey.run.Utility that no part holds, written from their callers
// (XmlSerializer, the protocol classes' GetHashCode, SprConverter).
using System;
using System.Collections;
using System.Linq;

namespace safekey.run.Utility
{
    internal static class Guard
    {
        internal static void NotNullArgument(object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }
    }

    internal static class HashCodeUtility
    {
        internal static int Hash(params object[] objects)
        {
            return GetHashForObjects(objects);
        }

        /// <summary>Combines the hashes in order; a sequence (not a string) adds its items' hashes.</summary>
        internal static int GetHashForObjects(params object[] objects)
        {
            unchecked
            {
                int hash = 17;
                foreach (var item in objects)
                {
                    var items = item as IEnumerable;
                    hash = hash * 31 + (item is string || items == null ? (item == null ? 0 : item.GetHashCode()) : GetHashForObjects(items.Cast<object>().ToArray()));
                }
                return hash;
            }
        }
    }

    internal static class DateTimeExtensions
    {
        /// <summary>The date as the cabinet's SQL text, the fallback when there is none.</summary>
        internal static string ToSQLString(this DateTime? value, DateTime fallback)
        {
            return (value ?? fallback).ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
