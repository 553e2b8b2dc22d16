/*
 * Holds shared parsing regexes, a Msg comparison helper, and conversions between DateTime and two
 * packed numbers. One is a seconds count from the start of 2000 that treats every month as 31
 * days, and the other is a decimal YYYYMMDD value.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using DRAREREX.Misc;

namespace zk.run
{
    internal static class MiscUtils
    {
        internal static readonly Regex ParamRegex = new Regex("^(?<name>\\w+)=(?<value>.*)$");
        internal static readonly Regex StateEventsCommonRegex = new Regex(@"^type=(?<type>rtstate|rtlog)(?<data>(\t.+)+)$");

        /// <summary>
        /// Returns true when every named parameter has the same value in both messages, and also
        /// returns true when no names are given.
        /// </summary>
        internal static bool AreAllParamsEquals(this Msg msg1, Msg msg2, params string[] paramNames)
        {
            return paramNames.All(p => msg1.GetParam(p) == msg2.GetParam(p));
        }

        internal const int START_YEAR = 2000;
        internal const int START_MONTH = 1;
        internal const int START_DAY = 1;

        /// <summary>
        /// Static fields initialise in textual order, so each MAX and DIGITS field must stay below
        /// the field it reads, or it would see the default DateTime.
        /// </summary>
        internal static DateTime SDK_DATE_TIME_MIN = new DateTime(START_YEAR, START_MONTH, START_DAY);
        internal static DateTime SDK_DATE_TIME_MAX = SDK_DATE_TIME_MIN.AddYears(100);
        internal static uint SDK_DATE_TIME_MIN_DIGITS = TimeToSecond(SDK_DATE_TIME_MIN);
        /// <summary>
        /// 100 years × 12 × 31 × 86400 gives 3,214,080,000, which still fits in a uint.
        /// </summary>
        internal static uint SDK_DATE_TIME_MAX_DIGITS = TimeToSecond(SDK_DATE_TIME_MAX);

        internal static DateTime SDK_C3_DATE_MIN = new DateTime(START_YEAR, START_MONTH, START_DAY);
        internal static DateTime SDK_C3_DATE_MAX = SDK_C3_DATE_MIN.AddYears(100);
        internal static uint SDK_YYYYMMDD_DATE_MIN_DIGITS = TimeToYYYYMMDD(SDK_C3_DATE_MIN);
        internal static uint SDK_YYYYMMDD_DATE_MAX_DIGITS = TimeToYYYYMMDD(SDK_C3_DATE_MAX);

        /// <summary>
        /// For example, 20991231 splits into day 31, month 12 and year 2099. A month or day out of
        /// range makes the DateTime constructor throw.
        /// </summary>
        internal static DateTime TimeFromYYYYMMDDEx(uint value)
        {
            uint day = value % 100;
            value /= 100;
            uint month = value % 100;
            value /= 100;
            uint year = value;

            return new DateTime((int)year, (int)month, (int)day);
        }

        /// <summary>
        /// Inverse of TimeToSecond. Since every month counts 31 days, a number that decodes to a
        /// day such as 30 February throws instead of rolling over.
        /// </summary>
        internal static DateTime TimeFromSecond(this uint seconds)
        {
            uint second = seconds % 60;
            seconds /= 60;
            uint minute = seconds % 60;
            seconds /= 60;
            uint hour = seconds % 24;
            seconds /= 24;
            uint day = seconds % 31 + 1; // 1..31
            seconds /= 31;
            uint month = seconds % 12 + 1; // 1..12
            seconds /= 12;
            uint year = seconds;

            return new DateTime((int)year + START_YEAR, (int)month, (int)day, (int)hour, (int)minute, (int)second);
        }

        internal static uint TimeToSecond(this DateTime time)
        {
            // For example, one second after midnight on the second day of 2000 gives (1 × 24 × 60
            // × 60) + 1 = 86401.
            return (uint)((((((time.Year - START_YEAR) * 12 + (time.Month - 1)) * 31 + (time.Day - 1)) * 24
                + time.Hour) * 60 + time.Minute) * 60 + time.Second);
        }

        internal static uint TimeToYYYYMMDD(DateTime time)
        {
            return (uint)(time.Day + time.Month * 100 + time.Year * 10000);
        }
    }
}
