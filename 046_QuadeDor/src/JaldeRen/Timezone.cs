/*
 * Models a numbered schedule of weekday intervals and shift-work intervals, parsed from a
 * delimited string or from a message with indexed INTERVAL parameters. It answers whether the
 * schedule is active at the current local time. A days field matching SHIFTWORK_DAYS_REGEX becomes
 * a ShiftworkInterval with a start date, period and holiday flag. Any other days field is read as
 * a weekday bit mask for an Interval: bits 0 to 6 are Monday to Sunday and bit 128 skips holidays.
 * Holidays and extended parameter names come from the shared SprParser, and ConvertToDays and
 * FromShiftwork project both kinds onto a seven-day week.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using System.Text.RegularExpressions;

using DRAREREX.Misc;

namespace JaldeRen
{
    /// <summary>
    /// Класс описывает информацию об часовом поясе: номер, интервалы для сокращённого и расширенного расписания.
    /// </summary>
    internal sealed class Timezone
    {

        /// <summary>
        /// Рекомендуем почитать https://msdn.microsoft.com/en-us/library/8kb3ddd4%28v=vs.110%29.aspx
        /// </summary>
        private static readonly string SHIFTWORK_DAYS_REGEX = @"^(640|512),(\d{2}).(\d{2}).(\d{2}(?:\d{2})?),(\d{1,3})$";

        /// <summary>
        /// Times parse with the current culture. A time-only format gets today's date, so only
        /// TimeOfDay takes part in the comparisons below.
        /// </summary>
        private static readonly string[] TIME_FORMATS = new string[] { "HH:mm:ss", "H:mm" };

        internal readonly int Number;
        /// <summary>
        /// Интервалы сокращённого расписания (по дням недели).
        /// </summary>
        internal readonly IReadOnlyList<Interval> Intervals;

        /// <summary>
        /// Интервалы расширенного расписания (сменный график).
        /// </summary>
        internal readonly IReadOnlyList<ShiftworkInterval> ShiftworkIntervals;

        internal readonly IReadOnlyDictionary<string, string> ExtendedParams;

        /// <summary>
        /// The interval loop starts at index 2, so index 1 of the split string is never read as an
        /// interval field.
        /// </summary>
        private static readonly int DEFAULT_PARAMS_COUNT = 2;

        /// <summary>
        /// Вернуть <c>true</c>, если <paramref name="daysStr"/> содержит информацию
        /// об сменном графике.
        /// </summary>
        /// <param name="daysStr"></param>
        /// <returns></returns>
        private static bool isShiftworkInterval(string daysStr)
        {
            // A null days field goes to the weekday branch, where Interval.TryParse then fails on
            // the day mask.
            return daysStr == null ? false : Regex.Match(daysStr, SHIFTWORK_DAYS_REGEX).Success;
        }

        private Timezone( int number, List<Interval> weekdayintervals, List<ShiftworkInterval> shiftworkIntervals, Dictionary<string, string> extendedParams )
        {
            Number = number;
            Intervals = weekdayintervals;
            ShiftworkIntervals = shiftworkIntervals;
            ExtendedParams = extendedParams;
        }

        /// <summary>
        /// Сконвертировать строку <paramref name="tzString"/> в объект
        /// <see cref="JaldeRen.Timezone"/> и сохранить в <paramref name="destination"/>.
        /// </summary>
        /// <param name="tzString">Представление объекта в виде строки.</param>
        /// <param name="destination">Объект-назначение.</param>
        /// <returns><c>true</c>, если сконвертировать успешно, иначе <c>false</c>.</returns>
        internal static bool TryParse(string tzString, out Timezone destination)
        {
            destination = null;

            // The layout is: number, one unread field, then triples of begin time, end time and
            // days. Configured extended values are read at index 2 plus their key, and then that
            // many fields are removed starting at index 1.
            var tzattrs = tzString.Split(SeparatorConfig.SEPARATOR2).ToList();
            int tznum;
            if (tzattrs.Count < 1 || !int.TryParse(tzattrs[0], out tznum))
            {
                return false;
            }

            var extendentParams = new Dictionary<string, string>();
            {
                var extendedNames = SprParser.Get().ExtTimeZoneParams;
                if (extendedNames.Count() > 0)
                {
                    if (tzattrs.Count < extendedNames.Count() + DEFAULT_PARAMS_COUNT)
                    {
                        return false;
                    }
                    foreach (var exName in extendedNames)
                    {
                        // Assignment through the indexer means a repeated name keeps its last
                        // value.
                        extendentParams[exName.Value] =
                            tzattrs[DEFAULT_PARAMS_COUNT + exName.Key];
                    }
                    tzattrs.RemoveRange(1, extendedNames.Count());
                }
            }

            var shiftworkIntervals = new List<ShiftworkInterval>();
            var intervals = new List<Interval>();

            // A count of 1 is the number alone, and means no intervals.
            if (tzattrs.Count != 1)
            {
                // For example, 8 fields give triples starting at 2 and 5, while 7 fields leave an
                // incomplete triple and fail. The loop test i + 1 < count holds for every triple
                // start.
                if (tzattrs.Count < 2 || (tzattrs.Count - 2) % 3 != 0)
                {
                    return false;
                }

                for (int i = 2; i + 3 - 2 < tzattrs.Count; i += 3)
                {
                    // An interval that fails to parse is dropped silently, and the zone is still
                    // returned.
                    if (isShiftworkInterval(tzattrs[i + 2]))
                    {
                        ShiftworkInterval shiftworkInterval;
                        if (ShiftworkInterval.TryParse(tzattrs[i], tzattrs[i + 1], tzattrs[i + 2], out shiftworkInterval))
                        {
                            shiftworkIntervals.Add(shiftworkInterval);
                        }
                    }
                    else
                    {
                        Interval weekdayInterval;
                        if (Interval.TryParse(tzattrs[i], tzattrs[i + 1], tzattrs[i + 2], out weekdayInterval))
                        {
                            intervals.Add(weekdayInterval);
                        }
                    }
                }
            }

            destination = new Timezone(tznum, intervals, shiftworkIntervals, extendentParams);

            return true;
        }

        internal static bool TryParse(Msg sprMessage, out Timezone destination)
        {
            int tznum;

            if (!int.TryParse(sprMessage.GetParam("time_zone"), out tznum))
            {
                destination = null;
                return false;
            }

            // In the message form, the count comes from INTERVAL.days.count, then time1, time2 and
            // days are read for each index. Parse failures are dropped as in the string form.
            var intervalsCount = sprMessage.GetParamAsInt32("INTERVAL.days.count");

            var shiftworkIntervals = new List<ShiftworkInterval>();
            var intervals = new List<Interval>();

            for (int i = 0; i < intervalsCount; ++i)
            {
                string time1 = sprMessage.GetParam(string.Format("INTERVAL.time1.{0}", i));
                string time2 = sprMessage.GetParam(string.Format("INTERVAL.time2.{0}", i));
                string days = sprMessage.GetParam(string.Format("INTERVAL.days.{0}", i));
                if (isShiftworkInterval(days))
                {
                    ShiftworkInterval shiftworkInterval;
                    if (ShiftworkInterval.TryParse(time1, time2, days, out shiftworkInterval))
                    {
                        shiftworkIntervals.Add(shiftworkInterval);
                    }
                }
                else
                {
                    Interval weekdayInterval;
                    if (Interval.TryParse(time1, time2, days, out weekdayInterval))
                    {
                        intervals.Add(weekdayInterval);
                    }
                }
            }

            var extendentParams = new Dictionary<string, string>();
            foreach (var exParam in SprParser.Get().ExtTimeZoneParams)
            {
                // Extended values come from message parameters of the same names.
                extendentParams[exParam.Value] = sprMessage.GetParam(exParam.Value);
            }

            destination = new Timezone(tznum, intervals, shiftworkIntervals, extendentParams);

            return true;
        }

        /// <summary>
        /// <c>true</c>, если этот часовой пояс сейчас активен.
        /// </summary>
        internal bool IsActive
        {
            get
            {
                // Uses local time; a timezone with no intervals is never active. On a holiday the
                // intervals that skip holidays (day bit 128, shift work flag 640) do not act.
                var currentDateTime = DateTime.Now;
                bool holiday = SprParser.Get().IntellectHolidays.Any(h => h.Date == currentDateTime.Date);
                return Intervals.Any(interval => interval.Includes(currentDateTime) && !(holiday && (interval.Day & 128) != 0)) ||
                       ShiftworkIntervals.Any(shiftworkInterval => shiftworkInterval.Includes(currentDateTime) && !(holiday && shiftworkInterval.SkipHolidays));
            }
        }

        /// <summary>
        /// Decides which dictionary key ConvertToDays gives to Sunday.
        /// </summary>
        internal enum StartOfTheWeek
        {
            Monday, Sunday
        };

        internal enum MergeMode
        {
            DoNotMerge, HolidaysMatter, SeparateHolidays
        };



        /// <summary>
        /// Описывает расписание по дням без учёта часового пояса.
        /// </summary>
        internal class DayInterval
        {
            /// <summary>
            /// The times of one day's interval. SkipHolidays is copied from bit 128 of the source
            /// mask.
            /// </summary>
            internal readonly DateTime BeginTime;
            internal readonly DateTime EndTime;
            internal readonly bool SkipHolidays;

            internal DayInterval(DateTime beginTime, DateTime endTime, bool skipHolidays) 
            {
                BeginTime = beginTime;
                EndTime = endTime;
                SkipHolidays = skipHolidays;
            }
        }

        internal System.Collections.Generic.Dictionary<int, List<DayInterval>> ConvertToDays(StartOfTheWeek sow,
                                                                                             MergeMode mergeMode,
                                                                                             bool withShiftwork = false)
        {
            // Keys 0 to 6 always exist, even when there are no intervals.
            var result = Enumerable.Range(0, 7).ToDictionary(k => k, v => new List<DayInterval>());

            List<Interval> workIntervals = new List<Interval>(this.Intervals);
            if (withShiftwork)
            {
                // Shift work is turned into masks for the week of the current time, so the result
                // can differ from week to week.
                workIntervals.AddRange(this.ShiftworkIntervals.Select(shi => Timezone.Interval.FromShiftwork(shi)));
            }
            foreach (var interval in workIntervals)
            {
                for (int i = 0; i < 7; ++i)
                {
                    int dayNumber = 0;
                    // Mask bit i is Monday plus i days. With a Sunday start, Sunday (bit 6)
                    // becomes key 0 and Monday to Saturday become keys 1 to 6, so mask 65 (Monday
                    // and Sunday) fills keys 1 and 0. With a Monday start the key is the bit
                    // index.
                    if (sow == StartOfTheWeek.Sunday)
                    {
                        dayNumber = (i == 6 ? 0 : (i + 1));
                    }
                    else
                    {
                        dayNumber = i;
                    }

                    if ((interval.Day & (1 << (i))) != 0)
                    {
                        result[dayNumber].Add(new DayInterval(interval.BeginTime, interval.EndTime, (interval.Day & 128) != 0));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Описывает сокращённое расписание (по дням недели) для часового пояса.
        /// </summary>
        internal class Interval
        {

            /// <summary>
            /// Compares times of day only, with inclusive bounds. An end before the begin means the
            /// span crosses midnight, so 22:00-06:00 includes 23:30 and 05:00 but not 12:00. Equal
            /// begin and end match only that exact time.
            /// </summary>
            internal static bool IsDayIncludesDateTime(DateTime wantedDateTime, DateTime beginDateTime, DateTime endDateTime)
            {
                TimeSpan wanted = wantedDateTime.TimeOfDay;
                TimeSpan endTime = endDateTime.TimeOfDay;
                TimeSpan beginTime = beginDateTime.TimeOfDay;
                return endTime < beginTime ?
                    beginTime <= wanted || wanted <= endTime :
                    beginTime <= wanted && wanted <= endTime;
            }

            /// <summary>
            /// Дни, котоые входят в этот интервал.
            /// </summary>
            internal readonly int Day;

            /// <summary>
            /// Время окончания.
            /// </summary>
            internal readonly DateTime EndTime;

            /// <summary>
            /// Время начала.
            /// </summary>
            internal readonly DateTime BeginTime;

            private Interval()
            {
            }

            private Interval(DateTime beginTime, DateTime endTime, int days)
            {
                Day = days; EndTime = endTime; BeginTime = beginTime;
            }

            internal static bool TryParse(string strBeginTime, string strEndTime, string strDays, out Interval result)
            {
                DateTime beginTime;
                DateTime endTime;
                int days;

                if (DateTime.TryParseExact(strBeginTime, TIME_FORMATS, null, DateTimeStyles.None, out beginTime) &&
                    DateTime.TryParseExact(strEndTime, TIME_FORMATS, null, DateTimeStyles.None, out endTime) &&
                    int.TryParse(strDays, out days))
                {
                    result = new Interval(beginTime, endTime, days);
                    return true;
                }

                result = null; 
                return false;
            }

            internal bool Includes(DateTime dateTime)
            {
                // Mask bits run Monday to Sunday, while DayOfWeek counts Sunday as 0. The seven
                // bits are therefore rotated left by one, with Sunday wrapping to bit 0: mask 1
                // (Monday) becomes 2, matching DayOfWeek 1, and mask 64 becomes 1 for Sunday. Bit
                // 128 is masked off first. The day tested is always that of dateTime itself,
                // including for the after-midnight part of a span.
                int rotatedDay = this.Day & 127;
                return (int)(((rotatedDay << 1) | (rotatedDay >> 6)) & (1 << (byte)dateTime.DayOfWeek)) != 0 &&
                    IsDayIncludesDateTime(dateTime, BeginTime, EndTime);
            }

            internal static Interval FromShiftwork(ShiftworkInterval shiftworkInterval, DateTime sourceTime)
            {
                    
                // Monday counts as 0 and Sunday as 6. Subtracting that count gives the Monday of
                // sourceTime's week, keeping its time of day.
                int calendarDayOfWeek = (int)sourceTime.DayOfWeek == 0 ? 6 : ((int)sourceTime.DayOfWeek) - 1;
                DateTime dayOfWeekDateTime = sourceTime.AddDays(0 - calendarDayOfWeek);
                int days = shiftworkInterval.SkipHolidays ? 128 : 0;
                DateTime dateTime = dayOfWeekDateTime;
                // Example: the start date is a Wednesday, the period is 2, and this week's Monday
                // is 5 days later. Tuesday, Thursday and Saturday fall 6, 8 and 10 days after the
                // start, giving mask 42, plus 128 if holidays are skipped. Days before the start
                // date are never set.
                for (int day = 0; day < 7; ++day, dateTime = dateTime.AddDays(1))
                {
                    if (dateTime.Date >= shiftworkInterval.StartDate.Date)
                    {
                        if (shiftworkInterval.Period == 0)
                        {
                            // Compares the dates only, so a period-0 shift matches its start
                            // day whatever the time of day.
                            if (dateTime.Date == shiftworkInterval.StartDate.Date)
                            {
                                days |= (1 << day); break;
                            }
                        }
                        else
                        {
                            if ((dateTime - shiftworkInterval.StartDate).Days % shiftworkInterval.Period == 0)
                            {
                                days |= (1 << day);
                            }
                        }
                    }
                }

                return new Interval(shiftworkInterval.BeginDateTime, shiftworkInterval.EndDateTime, days);
            }

            internal static List<Interval> MergeByTime(List<Interval> source)
            {
                // Intervals with the same begin and end time collapse into one whose mask is the
                // OR of theirs, so masks 1 and 4 give 5.
                return source.ToLookup(x => Tuple.Create(x.BeginTime, x.EndTime)).Select(x => x.Aggregate(0, (days, i) => days | i.Day, (ds) => new Interval(x.First().BeginTime, x.First().EndTime, ds))).ToList();
            }

            /// <summary>
            /// Uses the week of the current local time.
            /// </summary>
            internal static Interval FromShiftwork(ShiftworkInterval shiftworkInterval)
            {
                return FromShiftwork(shiftworkInterval, DateTime.Now);
            }

        }

        /// <summary>
        /// Описывает интервал сменного графика.
        /// </summary>
        internal class ShiftworkInterval
        {

            /// <summary>
            /// The days-field prefix that sets SkipHolidays. The other prefix the regex accepts,
            /// 512, leaves it false.
            /// </summary>
            private static readonly string HOLIDAY_FLAG = "640";
            private static readonly string DATE_FORMAT = "dd.MM.yy";
            private static readonly string LONG_DATE_FORMAT = "dd.MM.yyyy";

            /// <summary>
            /// Период.
            /// Если 0, то <see cref="JaldeRen.Timezone.ShiftworkInterval.BeginDateTime"/>
            /// должно совпадать с <see cref="JaldeRen.Timezone.ShiftworkInterval.StartDate"/>.
            /// </summary>
            internal readonly int Period;

            /// <summary>
            /// <c>true</c>, если при действии сменного графика не надо
            /// действовать в выходные/праздничные дни календаря.
            /// </summary>
            internal readonly bool SkipHolidays;

            /// <summary>
            /// Дата, с которой работает с сменным графиком.
            /// </summary>
            internal readonly DateTime StartDate;

            /// <summary>
            /// Дата и время окончания действия расписания.
            /// </summary>
            internal readonly DateTime EndDateTime;

            /// <summary>
            /// Дата и время начала действия расписания.
            /// </summary>
            internal readonly DateTime BeginDateTime;

            private ShiftworkInterval()
            {
            }

            internal ShiftworkInterval(DateTime startDate, DateTime beginDateTime, DateTime endDateTime, int period, bool skipHolidays)
            {
                StartDate = startDate;
                EndDateTime = endDateTime; BeginDateTime = beginDateTime;
                Period = period; SkipHolidays = skipHolidays;
            }

            internal static bool TryParse(string beginDateStr, string endDateStr, string daysDatePeriodStr, out ShiftworkInterval result)
            {
                // The days field holds a flag, a start date as dd.MM.yy or dd.MM.yyyy, and a
                // non-negative period. For example, 512, a start date and 7 give a shift every
                // seventh day with no holiday skipping. Any other number of comma parts fails.
                var databyweek = daysDatePeriodStr.Split(',');
                if (databyweek.Length != 3)
                {
                    result = null;
                    return false;
                }

                int period;
                DateTime startDate;
                DateTime bdDT;
                DateTime edDT;

                if (int.TryParse(databyweek[2], out period) && period >= 0 &&
                    DateTime.TryParseExact(databyweek[1], new string[] { DATE_FORMAT, LONG_DATE_FORMAT }, null, DateTimeStyles.None, out startDate) &&
                    DateTime.TryParseExact(beginDateStr, TIME_FORMATS, null, DateTimeStyles.None, out bdDT) &&
                    DateTime.TryParseExact(endDateStr, TIME_FORMATS, null, DateTimeStyles.None, out edDT))
                {
                    // Begin and end come from time-only strings, so only their times of day matter
                    // in Includes.
                    result = new ShiftworkInterval(startDate, bdDT, edDT, period, databyweek[0] == HOLIDAY_FLAG);
                    return true;
                }

                result = null; 
                return false;
            }

            internal bool Includes(DateTime dateTime)
            {
                // StartDate has no time of day, so any moment on the start date passes this test.
                if (dateTime < StartDate) return false;

                // Example: period 3 matches whole days 0, 3, 6 and so on after the start date,
                // within the begin-end window; period 0 matches the start date alone.
                return (Period == 0 ? dateTime.Date == StartDate.Date : (((dateTime - StartDate).Days % Period) == 0)) &&
                    Interval.IsDayIncludesDateTime(dateTime, BeginDateTime, EndDateTime);
            }

        }

    }
}
