/*
 * Culture-aware, case-insensitive string equality; MIBTreeHelper uses it when an exact parent-name
 * match fails.
 */
using System;
using System.Globalization;

namespace QuadeDor
{

    public static class StringExtention
    {
        public static bool CompareNoCase(this String theString, String value)
        {
            return CultureInfo.CurrentCulture.CompareInfo.Compare(theString, value, CompareOptions.IgnoreCase) == 0;
        }
    }
}
