/*
 * Adds case-insensitive comparisons that follow the current culture's rules, plus a check for any
 * of '<', '>' or '|'.
 */
using System;
using System.Globalization;

namespace QuadeDor
{
  /// <summary>
  /// Содержит методы расширения для поведения класса 'string'. 
  /// </summary>
  static class StringExtension
  {
    #region fields

    /// <summary> Символы, используемые при выполнении команд командной строки. </summary>
    private static readonly char[] RESTRICTED_CHARACTERS = new char[] { '<', '>', '|' };

    #endregion

    #region extension methods

    internal static bool CompareNoCase(this string theString, string value)
    {
      return CultureInfo.CurrentCulture.CompareInfo.Compare(theString, value,
        CompareOptions.IgnoreCase) == 0;
    }

    internal static bool ContainsNoCase(this string theString, string value)
    {
      return !(CultureInfo.CurrentCulture.CompareInfo.IndexOf(theString, value,
        CompareOptions.IgnoreCase) == -1);
    }

    internal static bool StartsWithNoCase(this string theString, string value)
    {
      // Searches the whole string and accepts only a match at index 0, so "Abc" with "aB" returns
      // true.
      return CultureInfo.CurrentCulture.CompareInfo.IndexOf(theString, value,
        CompareOptions.IgnoreCase) == 0;
    }

    internal static bool EndsWithNoCase(this string theString, string value)
    {
      // Takes the last case-insensitive match and requires it to end at the string's end; "abcBC"
      // with "bc" finds index 3, which equals 5 minus 2, so it returns true.
      int iResult = CultureInfo.CurrentCulture.CompareInfo.LastIndexOf(theString,
        value, CompareOptions.IgnoreCase);
      if (iResult == -1)
      {
        return false;
      }

      return iResult == theString.Length - value.Length;
    }

    internal static bool HasRestrictedCharacrters(this string theString)
    {
      return !(theString.IndexOfAny(RESTRICTED_CHARACTERS) == -1);
    }

    #endregion
  }
}
