/*
 * Reads a named regex group and converts its text to T with the type's TypeConverter; for example,
 * a group "port" holding "8080", read as int, gives 8080.
 */
using System;
using System.Text.RegularExpressions;

namespace RalroFen.Utils
{
    internal static class MatchExt
    {
        internal static T Get<T>(this Match match, string groupName)
        {
            if (match == null)
            {
                throw new NullReferenceException();
            }

            if (groupName == null)
            {
                throw new ArgumentNullException(nameof(groupName));
            }

            // An unknown group name also lands here, since its group reports Success as false.
            if (!match.Success || !match.Groups[groupName].Success)
            {
                throw new InvalidOperationException();
            }

            var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
            return (T)converter.ConvertFromString(match.Groups[groupName].Value);
        }
    }
}
