/*
 * Builds time-zone schedules from a delimited string or a Msg, and tells whether a schedule is
 * active now or which intervals fall on each weekday. Each entry has a begin time, an end time and
 * a days field. A days field that matches the shift pattern becomes a ShiftworkInterval, which has
 * a start date and a period in days. Any other days field becomes an Interval whose days value is
 * a bitmask. Entries that fail to parse are dropped without failing the whole schedule. Both
 * parsers also fill ExtendedParams from the names in SprParser.Get().ExtTimeZoneParams.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace JaldeRen
{
    /// <summary>
    /// Часоваой пояс
    /// </summary>
    internal sealed class Timezone
    {
        /// <summary>
        /// Sets how ConvertToDays numbers its keys: Monday start puts Monday at key 0, and Sunday
        /// start puts Sunday at key 0 and Monday at 1.
        /// </summary>
        internal enum StartOfTheWeek
        {
            Monday,
            Sunday
        }
        internal enum MergeMode
        {
            DoNotMerge,
            HolidaysMatter,
            SeparateHolidays
        }

        /// <summary>
        /// Matches a days field of the form code,dd.dd.yyyy,period, where the code is 640 or 512
        /// and the period has one to three digits; only such fields go to
        /// ShiftworkInterval.TryParse.
        /// </summary>
        private static readonly string SHIFTWORK_DAYS_REGEX = "^(640|512),(\\d{2}).(\\d{2}).(\\d{4}),(\\d{1,3})$";

        /// <summary>
        /// A time may take either form, for example "08:00:00" or "8:00"; the parsed DateTime also
        /// has a date part, but IsDayIncludesDateTime compares only TimeOfDay.
        /// </summary>
        private static readonly string[] TIME_FORMATS = { "HH:mm:ss", "H:mm" };

        /// <summary>
        /// Количество параметров обычного часового пояса
        /// </summary>
        private static readonly int DEFAULT_PARAMS_COUNT = 2;
        /// <summary>
        /// Номер часового пояса
        /// </summary>
        internal readonly int Number;

        /// <summary>
        /// Обычные интралы
        /// </summary>
        internal readonly IReadOnlyList<Interval> Intervals;
        /// <summary>
        /// Сменные интервалы
        /// </summary>
        internal readonly IReadOnlyList<ShiftworkInterval> ShiftworkIntervals;
        /// <summary>
        /// Дополнительные параметры
        /// </summary>
        internal readonly IReadOnlyDictionary<string, string> ExtendedParams;

        /// <summary>
        /// Null returns false without running the regex, so a missing days field falls through to
        /// Interval.TryParse.
        /// </summary>
        private static bool isShiftworkInterval(string daysStr)
        {
            return daysStr != null && Regex.Match(daysStr, SHIFTWORK_DAYS_REGEX).Success;
        }

        private Timezone(int number, IReadOnlyList<Interval> weekdayintervals,
                                 IReadOnlyList<ShiftworkInterval> shiftworkIntervals,
                                 IReadOnlyDictionary<string, string> extendedParams)
        {
            Number = number;
            Intervals = weekdayintervals;
            ShiftworkIntervals = shiftworkIntervals;
            ExtendedParams = extendedParams;
        }

        /// <summary>
        /// Expects fields split by SEPARATOR2: the zone number at index 0, extended values at index
        /// 2 plus their key, then triples of begin time, end time and days. It returns false only
        /// for a bad number or field count, never for a bad triple.
        /// </summary>
        internal static bool TryParse(string tzString, out Timezone destination)
        {
            destination = null;
            var splitted = tzString.Split(SeparatorConfig.SEPARATOR2).ToList();
            if (splitted.Count < DEFAULT_PARAMS_COUNT || !int.TryParse(splitted[0], out int number))
            {
                return false;
            }
            // считываем дополнительные параметры
            var extendedParams = new Dictionary<string, string>();
            // With n extended names, at least n + 2 fields are needed; each value is stored under
            // its name and taken from index 2 plus its key.
            var timezoneparams = SprParser.Get().ExtTimeZoneParams;
            if (timezoneparams.Count() > 0)
            {
                if (splitted.Count < timezoneparams.Count() + DEFAULT_PARAMS_COUNT)
                {
                    return false;
                }
                foreach (var item in timezoneparams)
                {
                    extendedParams[item.Value] = splitted[DEFAULT_PARAMS_COUNT + item.Key];
                }
                // Removing n fields from index 1 moves every later field n places left, so fields
                // that began at index n + 2 now start at index 2, where the interval loop begins.
                splitted.RemoveRange(1, timezoneparams.Count());
            }

            // The names are crossed with their types: weekdayIntervals holds ShiftworkInterval and
            // shiftworkIntervals holds Interval, and the constructor call at the end passes each
            // to the slot of its own type.
            var weekdayIntervals = new List<ShiftworkInterval>();
            var shiftworkIntervals = new List<Interval>();

            if (splitted.Count != 1)
            {
                // Fields after the first two must form whole triples: 5 fields give one triple, 8
                // give two, and 7 are rejected.
                if (splitted.Count < 2 || (splitted.Count - 2) % 3 != 0)
                {
                    return false;
                }
                // The condition is the same as count + 1 < Count; with Count 8 the loop visits
                // count 2 and 5 and stops at 8.
                for (int count = 2; 
                    (count + 3) - 2 < splitted.Count; 
                    count += 3)
                {
                    // A triple that fails its TryParse is skipped, and the loop goes on.
                    if (isShiftworkInterval(splitted[count + 2]))
                    {
                        if (ShiftworkInterval.TryParse(
                            splitted[count], 
                            splitted[count + 1], 
                            splitted[count + 2], 
                            out ShiftworkInterval interval))
                        {
                            weekdayIntervals.Add(interval);
                        }
                    }
                    else
                    {
                        if (Interval.TryParse(
                            splitted[count],
                            splitted[count+1],
                            splitted[count + 2],
                            out Interval interval))
                        {
                            shiftworkIntervals.Add(interval);
                        }
                    }
                }
            }
            // This is reached even when every triple failed, giving a zone with empty lists. For
            // the fields 5, x, 08:00, 17:00, 31 the result is zone 5 with one Interval from 08:00
            // to 17:00 and days mask 31, Monday to Friday.
            destination = new Timezone(number, shiftworkIntervals, weekdayIntervals, extendedParams);
            return true;
        }
        /// <summary>
        /// Reads the number from "time_zone", then for each index i below "INTERVAL.days.count"
        /// reads "INTERVAL.time1.i", "INTERVAL.time2.i" and "INTERVAL.days.i". It returns false
        /// only for a non-numeric zone number.
        /// </summary>
        internal static bool TryParse(Msg sprMessage, out Timezone destination)
        {
            if (!int.TryParse(sprMessage.GetParam("time_zone"), out int number))
            {
                destination = null;
                return false;
            }

            // A count of zero or less skips the loop and leaves both lists empty.
            int count = sprMessage.GetParamAsInt32("INTERVAL.days.count");

            var shiftworkintervals = new List<ShiftworkInterval>();
            var intervals = new List<Interval>();
            for (int idx = 0; idx < count; idx++)
            {
                string time1Param = sprMessage.GetParam(string.Format("INTERVAL.time1.{0}", idx));
                string time2param = sprMessage.GetParam(string.Format("INTERVAL.time2.{0}", idx));
                string daysParam = sprMessage.GetParam(string.Format("INTERVAL.days.{0}", idx));

                if (isShiftworkInterval(daysParam))
                {
                    if (ShiftworkInterval.TryParse(time1Param, time2param, daysParam, out ShiftworkInterval result))
                    {
                        shiftworkintervals.Add(result);
                    }
                }
                else if (Interval.TryParse(time1Param, time2param, daysParam, out Interval result))
                {
                    intervals.Add(result);
                }
            }
            var extendedParams = new Dictionary<string, string>();
            // Unlike the string parser, this one does not use the key: each value is read from the
            // message entry that has the same name.
            foreach (var timezoneparam in SprParser.Get().ExtTimeZoneParams)
            {
                extendedParams[timezoneparam.Value] = sprMessage.GetParam(timezoneparam.Value);
            }
            destination = new Timezone(number, intervals, shiftworkintervals, extendedParams);
            return true;
        }

        /// <summary>
        /// Проверяет, включен ли часовой пояс в данный момент
        /// </summary>
        internal bool IsActive
        {
            // Reads local time once per call; weekday intervals are tried first, and a match skips
            // the shift check.
            get
            {
                DateTime currentDateTime = DateTime.Now;

                return Intervals.Any((Interval interval) => interval.Includes(currentDateTime)) ||
                       ShiftworkIntervals.Any((ShiftworkInterval shiftworkInterval) => shiftworkInterval.Includes(currentDateTime));
            }
        }

        /// <summary>
        /// Returns keys 0 to 6, each with a list even when empty. Bit i of a days value (bit 0
        /// Monday through bit 6 Sunday) adds a DayInterval to key i. With Sunday start it goes to
        /// key i + 1 instead, and bit 6 goes to key 0. Bit 7 becomes SkipHolidays. For days value
        /// 65 the keys are 0 and 6 with Monday start, and 1 and 0 with Sunday start.
        /// </summary>
        internal Dictionary<int, List<DayInterval>> ConvertToDays(StartOfTheWeek sow,
                                                                MergeMode mergeMode,
                                                                bool withShiftwork = false)
        {
            var days_intervals = Enumerable.Range(0, 7).ToDictionary(k => k, v => new List<DayInterval>());
            var intervals = new List<Interval>(Intervals);
            if (withShiftwork)
            {
                // Shift intervals are turned into masks for the week that contains the current
                // time, so the result depends on when this runs.
                intervals.AddRange(ShiftworkIntervals.Select(shi => Interval.FromShiftwork(shi)));
            }
            
            foreach (var interval in intervals)
            {
                for (int i = 0; i < 7; i++)
                {
                    int dayIndex = i;
                    if (sow == StartOfTheWeek.Sunday)
                    {
                        dayIndex = (i == 6) ? 0 : i + 1;
                    }

                    if ((interval.Day & (1 << i)) != 0)
                    {
                        days_intervals[dayIndex].Add(
                            new DayInterval(interval.BeginTime, interval.EndTime, (interval.Day & 128) != 0));
                    }
                }
            }
            return days_intervals;
        }

        internal class DayInterval
        {
            internal DayInterval(DateTime beginTime, DateTime endTime, bool skipHolidays)
            {
                BeginTime = beginTime;
                EndTime = endTime;
                SkipHolidays = skipHolidays;
            }
            internal readonly DateTime BeginTime;
            internal readonly DateTime EndTime;
            internal readonly bool SkipHolidays;
        }

        /// <summary>
        /// Weekday rule. Day is a bitmask with bit 0 for Monday through bit 6 for Sunday;
        /// ConvertToDays reads bit 7 as the holiday flag. The rule applies over the time-of-day
        /// range from BeginTime to EndTime.
        /// </summary>
        internal class Interval
        {
            private Interval()
            {
            }
            private Interval(DateTime beginTime, DateTime endTime, int days)
            {
                Day = days;
                EndTime = endTime;
                BeginTime = beginTime;
            }

            internal readonly int Day;
            internal readonly DateTime EndTime;
            internal readonly DateTime BeginTime;

            internal static bool TryParse(string strBeginTime, string strEndTime, string strDays, out Interval result)
            {
                if (DateTime.TryParseExact(
                                    strBeginTime,
                                    TIME_FORMATS,
                                    null,
                                    DateTimeStyles.None,
                                    out DateTime beginTime) &&
                    DateTime.TryParseExact(
                                    strEndTime,
                                    TIME_FORMATS,
                                    null,
                                    DateTimeStyles.None,
                                    out DateTime endTime) &&
                    int.TryParse(strDays, out int days))
                {
                    result = new Interval(beginTime, endTime, days /*достаточно для проверки по битам*/);
                    return true;
                }
                result = null;
                return false;
            }

            /// <summary>
            /// Compares times of day only, with both ends inclusive. When the end is before the
            /// begin, the range crosses midnight: 22:00 to 06:00 includes 23:30 and 05:00 but not
            /// 12:00. Equal ends match only that exact time.
            /// </summary>
            internal static bool IsDayIncludesDateTime(DateTime wantedDateTime, DateTime beginDateTime, DateTime endDateTime)
            {
                var wantedTime = wantedDateTime.TimeOfDay;
                var endTime = endDateTime.TimeOfDay;
                var beginTime = beginDateTime.TimeOfDay;

                return endTime >= beginTime ? beginTime <= wantedTime && wantedTime <= endTime
                                            : wantedTime >= beginTime || wantedTime <= endTime;
            }

            internal bool Includes(DateTime dateTime)
            {
                // Keeps bits 0 to 6 and drops bit 7.
                int daysigFlag = Day & (1 << 7) - 1;

                // Rotating left by one moves Monday's bit 0 to bit 1 and Sunday's bit 6 to bit 0,
                // lining the mask up with DayOfWeek (Sunday 0, Monday 1). Days value 31 rotates to
                // 62: a Wednesday tests bit 3 and passes, while a Saturday tests bit 6 and fails.
                // For a range that crosses midnight, the day checked is the day the instant falls
                // on.
                return (((daysigFlag << 1 | daysigFlag >> 6) & (1 << (byte)dateTime.DayOfWeek)) != 0) &&
                       IsDayIncludesDateTime(dateTime, BeginTime, EndTime);
            }

            /// <summary>
            /// Builds a bitmask for the Monday-to-Sunday week that contains sourceTime. Days before
            /// StartDate are skipped. With period 0 only StartDate's own day is set; otherwise
            /// every day whose whole-day distance from StartDate is a multiple of the period is
            /// set. If StartDate is this week's Monday and the period is 2, bits 0, 2, 4 and 6 give
            /// 85, or 213 with SkipHolidays.
            /// </summary>
            internal static Interval FromShiftwork(ShiftworkInterval shiftworkInterval, DateTime sourceTime)
            {
                // Counts the days back to Monday: Sunday gives 6, Wednesday gives 2.
                int firstday = (int)sourceTime.DayOfWeek == (int)DayOfWeek.Sunday ? 6 : (int)sourceTime.DayOfWeek - 1;

                // Keeps sourceTime's time of day. StartDate is at midnight, so .Days drops the
                // partial day and the same-day distance is 0.
                var firstTime = sourceTime.AddDays(-firstday);
                int sparedFlags = shiftworkInterval.SkipHolidays ? 128 : 0;
                var current_time = firstTime;
                for (int i = 0; i < 7; current_time = current_time.AddDays(1), i++)
                {
                    if (current_time.Date >= shiftworkInterval.StartDate.Date)
                    {
                        if (shiftworkInterval.Period == 0)
                        {
                            if (current_time.Date == shiftworkInterval.StartDate.Date)
                            {
                                sparedFlags += (1 << i);
                                // A period-0 shift sets at most one day, so the loop can stop
                                // here.
                                break;
                            }
                            // переход в следующий день
                            continue;
                        }
                        else
                        {
                            if ((current_time - shiftworkInterval.StartDate).Days % shiftworkInterval.Period == 0)
                            {
                                sparedFlags += (1 << i);
                            }
                            continue;
                        }
                    }
                    continue;
                }

                return new Interval(
                        shiftworkInterval.BeginDateTime,
                        shiftworkInterval.EndDateTime,
                        sparedFlags);
            }

            /// <summary>
            /// Groups by exact begin and end DateTime values and ORs their masks, keeping the
            /// first-seen order. For example, 08:00 to 17:00 with days 3 and 12 merges into one
            /// interval with 15.
            /// </summary>
            internal static List<Interval> MergeByTime(List<Interval> source)
            {
                return source.ToLookup(x => Tuple.Create(x.BeginTime, x.EndTime))
                             .Select(x => x.Aggregate(0, (days, i) => days |= i.Day,
                                                          (ds) => new Interval(x.First().BeginTime, x.First().EndTime, ds))).ToList();
            }

            internal static Interval FromShiftwork(ShiftworkInterval shiftworkInterval)
            {
                return FromShiftwork(shiftworkInterval, DateTime.Now);
            }
        }

        /// <summary>
        /// Shift rule: active every Period days from StartDate, or only on StartDate when Period is
        /// 0, between the times of day of BeginDateTime and EndDateTime.
        /// </summary>
        internal class ShiftworkInterval
        {
            /// <summary>
            /// When the first value of a days field equals this, SkipHolidays is set; any other
            /// code, such as 512, leaves it false.
            /// </summary>
            private static readonly string HOLIDAY_FLAG = "640";
            /// <summary>
            /// Both two-digit and four-digit years are tried; these date-only formats put StartDate
            /// at midnight.
            /// </summary>
            private static readonly string DATE_FORMAT = "dd.MM.yy";
            private static readonly string LONG_DATE_FORMAT = "dd.MM.yyyy";

            private ShiftworkInterval()
            {
            }

            internal ShiftworkInterval(DateTime startDate, DateTime beginDateTime, DateTime endDateTime, int period, bool skipHolidays)
            {
                StartDate = startDate;
                EndDateTime = endDateTime;
                BeginDateTime = beginDateTime;
                Period = period;
                SkipHolidays = skipHolidays;
            }

            internal readonly int Period;
            internal readonly bool SkipHolidays;
            internal readonly DateTime StartDate;
            internal readonly DateTime EndDateTime;
            internal readonly DateTime BeginDateTime;
            
            internal static bool TryParse(string beginDateStr, string endDateStr, string daysDatePeriodStr, out ShiftworkInterval result)
            {
                // Split on a null string throws; both callers reach this point only after
                // isShiftworkInterval has matched, which rules out null.
                var parameters = daysDatePeriodStr.Split(',');
                if (parameters.Length != 3)
                {
                    result = null;
                    return false;
                }
                
                // The period must be zero or more, and zero is handled as a single day elsewhere.
                // Any one failure gives false with a null result.
                if (int.TryParse(parameters[2], out int period) &&
                    period >= 0 &&
                    DateTime.TryParseExact(parameters[1], new string[] { DATE_FORMAT, LONG_DATE_FORMAT }, null, DateTimeStyles.None, out DateTime startDate) &&
                    DateTime.TryParseExact(beginDateStr, TIME_FORMATS, null, DateTimeStyles.None, out DateTime beginTime) &&
                    DateTime.TryParseExact(endDateStr, TIME_FORMATS, null, DateTimeStyles.None, out DateTime endTime))
                {
                    result = new ShiftworkInterval(startDate, beginTime, endTime, period, parameters[0] == HOLIDAY_FLAG);
                    return true;
                }
                result = null;
                return false;
            }

            /// <summary>
            /// Times before StartDate's midnight are excluded. With period 3, StartDate and every
            /// third day after it match, counted in whole days from that midnight, and then the
            /// time-of-day range must also hold.
            /// </summary>
            internal bool Includes(DateTime dateTime)
            {
                if (dateTime < StartDate)
                {
                    return false;
                }
                return ((Period == 0) ? (dateTime.Date == StartDate.Date) : ((dateTime - StartDate).Days % Period == 0))
                    && Interval.IsDayIncludesDateTime(dateTime, BeginDateTime, EndDateTime);
            }
        }
    }
}
