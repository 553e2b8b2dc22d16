/*
 * Helpers that pull named values out of text, either by searching for "name=value" with a
 * character class or by reading named groups from a regex Match. A converter turns the text into
 * the wanted type, and a default is used when nothing matched.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Zenbebex.SPC.run.Utils
{
    internal static class RegexHelper
    {
        internal static T ParseNamedValueAs<T>(string input, string name, Converter<string, T> converter, string pattern, T defValue = default(T))
        {
            // name goes into the pattern unescaped and pattern becomes the body of a character
            // class. For input "id=42;port=5000", name "port" and pattern \d, the regex is
            // port=([\d]+), and the result is converter("5000").
            var match = Regex.Match(input, string.Format("{0}=([{1}]+)", name, pattern));
            return match.Success ? converter(match.Groups[1].Value) : defValue;
        }

        internal static int ParseNamedValueInt(string input, string name)
        {
            // Only digits are matched, so the sign is never part of the value, and a run of digits
            // above int.MaxValue makes int.Parse throw OverflowException. A missing name yields 0.
            return ParseNamedValueAs(input, name, int.Parse, @"\d");
        }

        internal static bool ParseNamedValueBool(string input, string name)
        {
            // Any nonzero digit run gives true, as in "flag=2". A missing name gives false.
            return ParseNamedValueInt(input, name) != 0;
        }

        internal static T GetParamAs<T>(this Match match, string name, Converter<string, T> converter, T defValue = default(T))
        {
            return match.Success ? converter(match.Groups[name].Value) : defValue;
        }

        internal static string GetParam(this Match match, string name, string defValue = "")
        {
            return match.GetParamAs(name, s => s, defValue);
        }

        internal static DateTime GetParamAsDateTimeEx(this Match match, string name, string format, DateTime defValue = default(DateTime))
        {
            // A new DateTimeFormatInfo carries invariant settings, so parsing doesn't depend on
            // the current culture. A text that doesn't fit format makes ParseExact throw.
            return match.Success
                ? DateTime.ParseExact(match.Groups[name].Value, format, new DateTimeFormatInfo())
                : defValue;
        }

        internal static int GetParamAsInt(this Match match, string name, int defValue = 0)
        {
            return match.GetParamAs(name, int.Parse, defValue);
        }

        internal static ushort GetParamAsUInt16(this Match match, string name, ushort defValue = 0)
        {
            return match.GetParamAs(name, ushort.Parse, defValue);
        }

        internal static TEnum GetParamAsEnum<TEnum>(this Match match, string name, TEnum defValue = default(TEnum))
            where TEnum : struct
        {
            var result = defValue;
            // Enum.TryParse ignores case, and its bool result is discarded. The value reaches
            // result through the captured local. If the match failed, the converter never runs and
            // defValue is returned.
            match.GetParamAs(name, e => Enum.TryParse(e, true, out result));
            return result;
        }
    }
}
