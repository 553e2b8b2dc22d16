/*
 * Extension that returns the string unless it is null or empty, otherwise the fallback.
 */
using System;

internal static class StringExtensions
{
    public static string Default(this string source, string def)
    {
        if (!String.IsNullOrEmpty(source))
        {
            return source;
        }

        return def;
    }
}
