/*
 * Models a numbered timezone as weekly intervals plus date-anchored shiftwork intervals, built by
 * TryParse from either a delimited string or a message's INTERVAL.* fields. Each days field is
 * sorted by a regex: matches become ShiftworkInterval, the rest become Interval with a day
 * bitmask, and entries that fail to parse are dropped silently. Extended parameters are named by
 * SprParser.Get().ExtTimeZoneParams. IsActive tests every interval against DateTime.Now, and
 * ConvertToDays spreads the bitmasks into per-weekday lists, optionally folding shiftwork into the
 * current week through Interval.FromShiftwork.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DRAREREX.Misc;

namespace JaldeRen
{
    /*
         * TIMEZONE format:
         * {TimezoneNum}-{INTERVAL_BEGIN}-{INTERVAL_END}-{DAYS}-...
         * Example: 
         * 3-20:43-03:39-640,16.12.16,0-17:00:00-18:00:00-127
         * =>
         * [3, 20:43, 03:39, 640, 16.12.16, 0, 17:00:00, 18:00:00, 127]
    */
    internal sealed class Timezone
    {
        /// <summary>
        /// A days field of the form flag,dd.MM.yy(yy),period, with flag 640 or 512 and a period of
        /// one to three digits, is treated as shiftwork; anything else goes to Interval.TryParse.
        /// </summary>
        private static readonly string SHIFTWORK_DAYS_REGEX = @"^(640|512),(\d{2}).(\d{2}).(\d{2}(?:\d{2})?),(\d{1,3})$";
        /// <summary>
        /// Parsed with a null provider, so the current culture applies; a time-only string yields
        /// today's date with that time.
        /// </summary>
        private static readonly string[] TIME_FORMATS = new[] { "HH:mm:ss", "H:mm" };
        /// <summary>
        /// Leading fields of the string form: the timezone number, plus one field that interval
        /// parsing skips.
        /// </summary>
        private static readonly int DEFAULT_PARAMS_COUNT = 2;

        internal enum StartOfTheWeek
        {
            Monday = 0,
            Sunday = 1
        }

        internal enum MergeMode
        {
            DoNotMerge = 0,
            HolidaysMatter = 1,
            SeparateHolidays = 2
        }
        
        /// <summary>
        /// One entry in a weekday list from ConvertToDays; SkipHolidays copies bit 128 of the
        /// source Interval.Day.
        /// </summary>
        internal class DayInterval
        {
            internal readonly DateTime BeginTime;
            internal readonly DateTime EndTime;
            internal readonly bool SkipHolidays;

            internal DayInterval(DateTime beginTime, DateTime endTime, bool skipHolidays)
            {
                this.BeginTime = beginTime;
                this.EndTime = endTime;
                this.SkipHolidays = skipHolidays;
            }
        }

        /// <summary>
        /// A weekly time window: bits 0-6 of Day mark Monday through Sunday, and bit 128 marks that
        /// holidays are skipped.
        /// </summary>
        internal class Interval
        {
            internal readonly int Day;
            internal readonly DateTime EndTime;
            internal readonly DateTime BeginTime;

            private Interval() { }

            private Interval(DateTime beginTime, DateTime endTime, int days)
            {
                this.Day = days;
                this.EndTime = endTime;
                this.BeginTime = beginTime;
            }

            internal static bool TryParse(string strBeginTime, string strEndTime, string strDays, out Interval result)
            {
                if (DateTime.TryParseExact(strBeginTime, TIME_FORMATS, null, DateTimeStyles.None, out var beginTime) &&
                    DateTime.TryParseExact(strEndTime, TIME_FORMATS, null, DateTimeStyles.None, out var endTime) &&
                    int.TryParse(strDays, out var days))
                {
                    result = new Interval(beginTime, endTime, days);
                    return true;
                }
                else
                {
                    result = null;
                    return false;
                }
            }
            
            /// <summary>
            /// Compares only times of day, with inclusive bounds; when end is earlier than begin
            /// the window wraps past midnight, e.g. 20:43-03:39 holds 22:00 and 02:00 but not
            /// 12:00.
            /// </summary>
            internal static bool IsDayIncludesDateTime(DateTime wantedDateTime, DateTime beginDateTime, DateTime endDateTime)
            {
                var wantedTime = wantedDateTime.TimeOfDay;
                var endTime = endDateTime.TimeOfDay;
                var beginTime = beginDateTime.TimeOfDay;

                return endTime < beginTime
                        ? wantedTime >= beginTime || wantedTime <= endTime
                        : beginTime <= wantedTime && wantedTime <= endTime;
            }

            internal bool Includes(DateTime dateTime)
            {
                // Drops the holiday flag, bit 128.
                var dayMask7 = this.Day & 0b1111111;
                // Rotates the Monday-first bits to line up with DayOfWeek, where Sunday is 0: Day
                // 1 gives 2, which is Monday; Day 64 gives 129, whose bit 0 is Sunday.
                var dayMask8 = dayMask7 << 1 | dayMask7 >> 6;
                // The day bit comes from dateTime's own date, so the after-midnight part of a
                // wrapping window is tested against the following day.
                var dayIncluded = (dayMask8 & 1 << (byte)dateTime.DayOfWeek) != 0;
                return dayIncluded && IsDayIncludesDateTime(dateTime, this.BeginTime, this.EndTime);
            }

            /// <summary>
            /// Projects a shiftwork rule onto the Monday-to-Sunday week that contains sourceTime,
            /// giving a one-week bitmask with the same times.
            /// </summary>
            internal static Interval FromShiftwork(ShiftworkInterval shiftworkInterval, DateTime sourceTime)
            {
                // Sunday ends a Monday-first week, so it lies 6 days after Monday; every other day
                // is DayOfWeek minus 1.
                var daysAfterMonday = (int)sourceTime.DayOfWeek == 0
                    ? (int)DayOfWeek.Saturday
                    : (int)sourceTime.DayOfWeek - 1;

                var newWeekStart = sourceTime.AddDays(-daysAfterMonday);

                // Carries SkipHolidays over as bit 128, the flag that Interval.Includes masks off
                // and ConvertToDays reads.
                var interval = shiftworkInterval.SkipHolidays ? 128 : 0;
                {
                    var d = newWeekStart;
                    for (int i = 0; i < 7; d = d.AddDays(1), ++i)
                    {
                        // Days before StartDate get no bit. With Period 2 and StartDate on this
                        // week's Monday, offsets 0, 2, 4 and 6 are set: 1+4+16+64 = 85, or 213
                        // with the holiday flag.
                        if (d.Date >= shiftworkInterval.StartDate.Date)
                        {
                            // Period 0 means a single occurrence on StartDate; once that day's bit
                            // is set, nothing later in the week can match, so the loop breaks.
                            if (shiftworkInterval.Period == 0)
                            {
                                if (d.Date != shiftworkInterval.StartDate.Date)
                                    continue;
                                interval |= (1 << i);
                                break;
                            }
                            // StartDate is parsed at midnight and .Days truncates, so sourceTime's
                            // time of day does not shift the offset.
                            if ((d - shiftworkInterval.StartDate).Days % shiftworkInterval.Period == 0)
                                interval |= (1 << i);
                        }
                    }
                }

                return new Interval(shiftworkInterval.BeginDateTime, shiftworkInterval.EndDateTime, interval);
            }

            /// <summary>
            /// Groups by the exact BeginTime/EndTime DateTime pair, dates included, and ORs the Day
            /// masks; e.g. 08:00-17:00 with Day 1 and with Day 4 become one interval with Day 5,
            /// and bit 128 survives if any member had it.
            /// </summary>
            internal static List<Interval> MergeByTime(List<Interval> source)
            {
                return source
                    .ToLookup(x => Tuple.Create(x.BeginTime, x.EndTime))
                    .Select(x => x.Aggregate(0, (days, i) => days | i.Day, ds => new Interval(x.First().BeginTime, x.First().EndTime, ds)))
                    .ToList();
            }

            /// <summary>
            /// Uses the week that contains the current local time.
            /// </summary>
            internal static Interval FromShiftwork(ShiftworkInterval shiftworkInterval)
            {
                return FromShiftwork(shiftworkInterval, DateTime.Now);
            }
        }

        /// <summary>
        /// A rule anchored on StartDate that repeats every Period days, or happens once when Period
        /// is 0, within a daily BeginDateTime-EndDateTime window.
        /// </summary>
        internal class ShiftworkInterval
        {
            private static readonly string HOLIDAY_FLAG = "640";
            private static readonly string DATE_FORMAT = "dd.MM.yy";
            private static readonly string LONG_DATE_FORMAT = "dd.MM.yyyy";

            internal readonly int Period;
            internal readonly bool SkipHolidays;
            internal readonly DateTime StartDate;
            internal readonly DateTime EndDateTime;
            internal readonly DateTime BeginDateTime;

            private ShiftworkInterval() { }

            internal ShiftworkInterval(DateTime startDate, DateTime beginDateTime, DateTime endDateTime, int period, bool skipHolidays)
            {
                StartDate = startDate;
                EndDateTime = endDateTime;
                BeginDateTime = beginDateTime;
                Period = period;
                SkipHolidays = skipHolidays;
            }

            internal static bool TryParse(string beginDateStr, string endDateStr, string daysDatePeriodStr, out ShiftworkInterval result)
            {
                // Expects exactly three parts: flag, date and period. The flag value is not
                // checked here; both callers have already matched it with the isShiftworkInterval
                // regex.
                var daysDatePeriod = daysDatePeriodStr.Split(',');
                if (daysDatePeriod.Length != 3)
                {
                    result = null;
                    return false;
                }

                int period;
                DateTime startDate,
                    endDateTime,
                    beginDateTime;
                // A negative period is rejected; StartDate accepts two- or four-digit years and
                // carries no time of day.
                if (int.TryParse(daysDatePeriod[2], out period) &&
                    period >= 0 &&
                    DateTime.TryParseExact(daysDatePeriod[1], new[] { DATE_FORMAT, LONG_DATE_FORMAT }, null, DateTimeStyles.None, out startDate) &&
                    DateTime.TryParseExact(beginDateStr, TIME_FORMATS, null, DateTimeStyles.None, out beginDateTime) &&
                    DateTime.TryParseExact(endDateStr, TIME_FORMATS, null, DateTimeStyles.None, out endDateTime))
                {
                    // Only flag 640 sets SkipHolidays; 512 leaves it false.
                    result = new ShiftworkInterval(startDate, beginDateTime, endDateTime, period, daysDatePeriod[0] == HOLIDAY_FLAG);
                    return true;
                }
                result = null;
                return false;
            }

            internal bool Includes(DateTime dateTime)
            {
                // StartDate is at midnight, so any time on the start day passes this check.
                if (dateTime < StartDate)
                    return false;

                // Period 3 includes days 0, 3, 6 and so on from StartDate; Period 0 includes only
                // the start day.
                var daysIncluded =
                    Period == 0
                    ? dateTime.Date == StartDate.Date
                    : (dateTime - StartDate).Days % Period == 0;

                return daysIncluded && Interval.IsDayIncludesDateTime(dateTime, BeginDateTime, EndDateTime);
            }
        }

        internal readonly int Number;
        internal readonly IReadOnlyList<Interval> Intervals;
        internal readonly IReadOnlyList<ShiftworkInterval> ShiftworkIntervals;
        internal readonly IReadOnlyDictionary<string, string> ExtendedParams;

        /// <summary>
        /// A null days field counts as weekly.
        /// </summary>
        private static bool isShiftworkInterval(string daysStr)
        {
            return daysStr != null && Regex.Match(daysStr, SHIFTWORK_DAYS_REGEX).Success;
        }

        private Timezone(
            int number,
            List<Interval> weekdayintervals,
            List<ShiftworkInterval> shiftworkIntervals,
            Dictionary<string, string> extendedParams)
        {
            this.Number = number;
            this.Intervals = weekdayintervals;
            this.ShiftworkIntervals = shiftworkIntervals;
            this.ExtendedParams = extendedParams;
        }

        /// <summary>
        /// Parses the string form: fields are split on SEPARATOR2, field 0 is the number, and
        /// triples of begin time, end time and days start at index 2. It returns false only on
        /// structural problems; bad triples are dropped and true is still returned.
        /// </summary>
        internal static bool TryParse(string tzString, out Timezone destination)
        {
            destination = null;

            var paramList = tzString.Split(SeparatorConfig.SEPARATOR2).ToList();
            if (paramList.Count < DEFAULT_PARAMS_COUNT || !int.TryParse(paramList[0], out var number)) return false;

            var extendedParamsList = new Dictionary<string, string>();
            var extendedParamConfiguration = SprParser.Get().ExtTimeZoneParams;
            if (extendedParamConfiguration.Count() > 0)
            {
                // Rejects lists too short to hold one field per configured extended parameter
                // after the leading fields; each value is taken from index DEFAULT_PARAMS_COUNT
                // plus that parameter's key.
                if (paramList.Count < extendedParamConfiguration.Count() + DEFAULT_PARAMS_COUNT) return false;

                foreach (var extParam in extendedParamConfiguration)
                {
                    extendedParamsList[extParam.Value] = paramList[DEFAULT_PARAMS_COUNT + extParam.Key];
                }
                paramList.RemoveRange(1, extendedParamConfiguration.Count());
            }

            var shiftworkIntervals = new List<ShiftworkInterval>();
            var weekdayIntervals = new List<Interval>();

            // A list left with only the number yields a timezone with no intervals.
            if (paramList.Count != 1)
            {
                // SIZE % 3 == 0
                if (paramList.Count < 2 || (paramList.Count - 2) % 3 != 0) return false;

                // Given the count check above, i + 2 is always in range: a list of 8 fields is
                // read as triples starting at 2 and 5.
                for (var i = 2; i + 1 < paramList.Count; i += 3)
                {
                    if (isShiftworkInterval(paramList[i + 2]))
                    {
                        if (ShiftworkInterval.TryParse(paramList[i], paramList[i + 1], paramList[i + 2], out var interval))
                        {
                            shiftworkIntervals.Add(interval);
                        }
                    }
                    else
                    {
                        if (Interval.TryParse(paramList[i], paramList[i + 1], paramList[i + 2], out var interval))
                        {
                            weekdayIntervals.Add(interval);
                        }
                    }
                }
            }

            destination = new Timezone(number, weekdayIntervals, shiftworkIntervals, extendedParamsList);
            return true;
        }

        /// <summary>
        /// Parses the message form: the number comes from time_zone, and for each i below
        /// INTERVAL.days.count the fields INTERVAL.time1.i, INTERVAL.time2.i and INTERVAL.days.i
        /// are read. It returns false only when the number cannot be parsed.
        /// </summary>
        internal static bool TryParse(Msg sprMessage, out Timezone destination)
        {
            int number;
            if (!int.TryParse(sprMessage.GetParam("time_zone"), out number))
            {
                destination = null;
                return false;
            }

            var intervalCount = sprMessage.GetParamAsInt32("INTERVAL.days.count");

            var shiftworkIntervals = new List<ShiftworkInterval>();
            var weekdayIntervals = new List<Interval>();

            for (var i = 0; i < intervalCount; ++i)
            {
                var beginTime = sprMessage.GetParam($"INTERVAL.time1.{i}");
                var endTime = sprMessage.GetParam($"INTERVAL.time2.{i}");
                var daysString = sprMessage.GetParam($"INTERVAL.days.{i}");

                // Same split as the string form: regex matches become shiftwork, and failures of
                // either parser are dropped.
                if (isShiftworkInterval(daysString))
                {
                    if (ShiftworkInterval.TryParse(beginTime, endTime, daysString, out var interval))
                    {
                        shiftworkIntervals.Add(interval);
                    }
                }
                else
                {
                    if (Interval.TryParse(beginTime, endTime, daysString, out var interval))
                    {
                        weekdayIntervals.Add(interval);
                    }
                }
            }

            var extendedParamsList = new Dictionary<string, string>();
            var extendedParamConfiguration = SprParser.Get().ExtTimeZoneParams;
            // Here extended parameters are read from message fields named after the configured
            // names, not by position.
            foreach (var extParam in extendedParamConfiguration)
            {
                extendedParamsList[extParam.Value] = sprMessage.GetParam(extParam.Value);
            }

            destination = new Timezone(number, weekdayIntervals, shiftworkIntervals, extendedParamsList);
            return true;
        }

        /// <summary>
        /// Reads the clock on each access, so two reads can differ; true if any weekly or shiftwork
        /// interval includes now.
        /// </summary>
        internal bool IsActive
        {
            get
            {
                var currentDateTime = DateTime.Now;
                return this.Intervals.Any(interval => interval.Includes(currentDateTime))
                    || this.ShiftworkIntervals.Any(shiftworkInterval => shiftworkInterval.Includes(currentDateTime));
            }
        }

        /// <summary>
        /// Returns keys 0-6, one list per weekday counted from the chosen first day of the week,
        /// with a DayInterval for every set day bit of every interval.
        /// </summary>
        internal Dictionary<int, List<DayInterval>> ConvertToDays(
            StartOfTheWeek sow,
            MergeMode mergeMode,
            bool withShiftwork = false)
        {
            var daysInWeek = 7;

            var result = Enumerable.Range(0, daysInWeek)
                .ToDictionary(k => k, v => new List<DayInterval>());

            var intervals = new List<Interval>(this.Intervals);

            // Shiftwork is converted for the current week only, so the result depends on when this
            // is called.
            if (withShiftwork)
                intervals.AddRange(this.ShiftworkIntervals.Select(shi => Interval.FromShiftwork(shi)));

            foreach (var interval in intervals)
            {
                for (var dayOffset = 0; dayOffset < daysInWeek; ++dayOffset)
                {
                    var index = dayOffset;

                    // Bits stay Monday-first; for a Sunday start each day moves up one key and
                    // Sunday, bit 6, goes to key 0, so Monday's bit 0 lands in key 1.
                    if (sow == StartOfTheWeek.Sunday)
                    {
                        index = dayOffset == daysInWeek - 1 ? 0 : dayOffset + 1;
                    }

                    if ((interval.Day & (1 << dayOffset)) != 0)
                    {
                        result[index].Add(new DayInterval(interval.BeginTime, interval.EndTime, (interval.Day & 128) != 0));
                    }
                }
            }

            return result;
        }
    }
}
