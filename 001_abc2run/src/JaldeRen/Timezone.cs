/*
 * Describes numbered time zones made of weekday intervals and shiftwork intervals, parsed from
 * either a SEPARATOR2-delimited string or a Msg. Each interval's days field decides its kind: text
 * matching the shiftwork pattern becomes a ShiftworkInterval and anything else a weekday Interval.
 * Intervals that fail to parse are dropped without failing the zone. IsActive tests the current
 * local time against all intervals, and ConvertToDays spreads weekday intervals, optionally with
 * this week's shiftwork days, into per-day lists.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using DRAREREX.Misc;

namespace JaldeRen
{
    internal sealed class Timezone
    {
        internal enum StartOfTheWeek { Monday, Sunday };

        internal enum MergeMode { DoNotMerge, HolidaysMatter, SeparateHolidays };

        /// <summary>
        /// Matches a days field of the form flag,date,period. The flag is 640 or 512, the date has
        /// a two-digit day and month and a four-digit year, and the period has one to three digits.
        /// </summary>
        private const string SHIFTWORK_DAYS_REGEX = @"^(640|512),(\d{2}).(\d{2}).(\d{4}),(\d{1,3})$";

        internal readonly int Number;
        internal readonly IReadOnlyList<Interval> Intervals;
        internal readonly IReadOnlyList<ShiftworkInterval> ShiftworkIntervals;
        internal readonly IReadOnlyDictionary<string, string> ExtendedParams;

        private static bool isShiftworkInterval(string daysStr)
        {
            return daysStr != null && Regex.Match(daysStr, SHIFTWORK_DAYS_REGEX).Success;
        }

        private Timezone(int number, List<Interval> weekdayintervals, List<ShiftworkInterval> shiftworkIntervals,
            Dictionary<string, string> extendedParams)
        {
            Number = number;
            Intervals = weekdayintervals;
            ShiftworkIntervals = shiftworkIntervals;
            ExtendedParams = extendedParams;
        }

        /// <summary>
        /// Index 0 is the zone number, and an extended setting with Key k is read from index 2 + k.
        /// Once the extended fields are removed, intervals follow as triples of begin time, end
        /// time and days starting at index 2.
        /// </summary>
        internal static bool TryParse(string tzString, out Timezone destination)
        {
            destination = null;

            var timezoneParamsSplit = tzString.Split(SeparatorConfig.SEPARATOR2).ToList();

            int timezoneNumber;
            if (timezoneParamsSplit.Count < 1 || !int.TryParse(timezoneParamsSplit[0], out timezoneNumber))
            {
                return false;
            }

            var extendedParams = new Dictionary<string, string>();
            var extendedParamsSettings = SprParser.Get().ExtTimeZoneParams;

            if (extendedParamsSettings.Count() > 0)
            {
                if (timezoneParamsSplit.Count < extendedParamsSettings.Count() + DEFAULT_PARAMS_COUNT)
                {
                    return false;
                }

                foreach (var extendedParam in extendedParamsSettings)
                {
                    extendedParams[extendedParam.Value] = timezoneParamsSplit[DEFAULT_PARAMS_COUNT + extendedParam.Key];
                }

                timezoneParamsSplit.RemoveRange(1, extendedParamsSettings.Count());
            }

            //Защита на случай кривой настройки, когда просто номер ТЗ в клиентах, но нет процедуры
            var shiftworkIntervals = new List<ShiftworkInterval>();
            var weekdayIntervals = new List<Interval>();

            // A count of exactly 1 leaves both lists empty and still succeeds. Otherwise the field
            // count minus 2 must be a multiple of 3: 8 fields give triples at indexes 2 and 5,
            // while 7 fields fail.
            if (timezoneParamsSplit.Count != 1)
            {
                if (timezoneParamsSplit.Count < 2 || (timezoneParamsSplit.Count - 2) % 3 != 0)
                {
                    return false;
                }

                //индекс первого элемента интервала
                for (int iteratorIdx = 2; iteratorIdx + 3 - 2 < timezoneParamsSplit.Count; iteratorIdx += 3)
                {
                    if (isShiftworkInterval(timezoneParamsSplit[iteratorIdx + 2]))
                    {
                        ShiftworkInterval shiftworkInterval;
                        if (ShiftworkInterval.TryParse(timezoneParamsSplit[iteratorIdx], timezoneParamsSplit[iteratorIdx + 1],
                            timezoneParamsSplit[iteratorIdx + 2], out shiftworkInterval))
                        {
                            shiftworkIntervals.Add(shiftworkInterval);
                        }
                    }
                    else
                    {
                        Interval simpleInterval;
                        if (Interval.TryParse(timezoneParamsSplit[iteratorIdx], timezoneParamsSplit[iteratorIdx + 1],
                            timezoneParamsSplit[iteratorIdx + 2], out simpleInterval))
                        {
                            weekdayIntervals.Add(simpleInterval);
                        }
                    }
                }
            }

            destination = new Timezone(timezoneNumber, weekdayIntervals, shiftworkIntervals, extendedParams);
            return true;
        }

        /// <summary>
        /// Reads the zone number from time_zone and the interval count from INTERVAL.days.count.
        /// Each interval comes from INTERVAL.time1, time2 and days with the index appended, and
        /// extended values are read by the setting's name.
        /// </summary>
        internal static bool TryParse(Msg sprMessage, out Timezone destination)
        {
            int timezoneNumber;
            if (!int.TryParse(sprMessage.GetParam("time_zone"), out timezoneNumber))
            {
                destination = null;
                return false;
            }

            var intervalsCount = sprMessage.GetParamAsInt32("INTERVAL.days.count");

            var shiftworkIntervals = new List<ShiftworkInterval>();
            var weekdayIntervals = new List<Interval>();

            string converterIntervalTimeStrValue;
            string converterDaysStrValue;

            for (int intervalIndex = 0; intervalIndex < intervalsCount; intervalIndex++)
            {
                converterIntervalTimeStrValue = sprMessage.GetParam(string.Format("INTERVAL.time1.{0}", intervalIndex));
                var intervalEnd = sprMessage.GetParam(string.Format("INTERVAL.time2.{0}", intervalIndex));
                converterDaysStrValue = sprMessage.GetParam(string.Format("INTERVAL.days.{0}", intervalIndex));

                if (isShiftworkInterval(converterDaysStrValue))
                {
                    ShiftworkInterval shiftworkInterval;
                    if (ShiftworkInterval.TryParse(converterIntervalTimeStrValue, intervalEnd, converterDaysStrValue,
                            out shiftworkInterval))
                    {
                        shiftworkIntervals.Add(shiftworkInterval);
                    }
                }
                else
                {
                    Interval weekdayInterval;
                    if (Interval.TryParse(converterIntervalTimeStrValue, intervalEnd, converterDaysStrValue, out weekdayInterval))
                    {
                        weekdayIntervals.Add(weekdayInterval);
                    }
                }
            }

            var extendedParams = new Dictionary<string, string>();
            foreach (var settings in SprParser.Get().ExtTimeZoneParams)
            {
                extendedParams[settings.Value] = sprMessage.GetParam(settings.Value);
            }

            destination = new Timezone(timezoneNumber, weekdayIntervals, shiftworkIntervals, extendedParams);
            return true;
        }

        /// <summary>
        /// Evaluated against DateTime.Now on every read, so the result can change between calls; a
        /// zone with no intervals is never active.
        /// </summary>
        internal bool IsActive
        {
            get
            {
                DateTime currentDateTime = DateTime.Now;

                return Intervals.Any(interval => interval.Includes(currentDateTime))
                    || ShiftworkIntervals.Any(shiftworkInterval => shiftworkInterval.Includes(currentDateTime));
            }
        }

        /// <summary>
        /// Returns seven buckets keyed 0 to 6. Bit i (0 to 6) of an interval's Day lands in bucket
        /// i for a Monday start. A Sunday start shifts every day up by one and wraps bit 6 to
        /// bucket 0. Bit 7 (value 128) becomes SkipHolidays on each DayInterval produced.
        /// </summary>
        internal Dictionary<int, List<DayInterval>> ConvertToDays(StartOfTheWeek sow, MergeMode mergeMode, bool withShiftwork = false)
        {
            var daysIntervals = Enumerable.Range(0, 7).ToDictionary(k => k, v => new List<DayInterval>());

            var allIntervals = new List<Interval>(Intervals);
            if (withShiftwork)
            {
                // Shiftwork intervals are projected onto the week containing the current local
                // date, so the result depends on when this is called.
                allIntervals.AddRange(ShiftworkIntervals.Select(shi => Interval.FromShiftwork(shi)));
            }

            foreach (var interval in allIntervals)
            {
                for (int dayIndex = 0; dayIndex < 7; dayIndex++)
                {
                    int targetDay = dayIndex;
                    if (sow == StartOfTheWeek.Sunday)
                    {
                        targetDay = dayIndex == 6 ? 0 : dayIndex + 1;
                    }

                    if ((interval.Day & (1 << dayIndex)) != 0)
                    {
                        daysIntervals[targetDay].Add(new DayInterval(interval.BeginTime, interval.EndTime, (interval.Day & 128) != 0));
                    }
                }
            }

            return daysIntervals;
        }

        internal class Interval
        {
            internal readonly int Day;
            internal readonly DateTime EndTime;
            internal readonly DateTime BeginTime;

            private Interval() { }

            private Interval(DateTime beginTime, DateTime endTime, int days)
            {
                Day = days;
                EndTime = endTime;
                BeginTime = beginTime;
            }

            /// <summary>
            /// Both times must match TIME_FORMATS under the current culture, and days must parse as
            /// an integer bit mask; any failure yields null and false.
            /// </summary>
            internal static bool TryParse(string strBeginTime, string strEndTime, string strDays, out Interval result)
            {
                int days;
                DateTime beginTime, endTime;
                if (DateTime.TryParseExact(strBeginTime, TIME_FORMATS, null, System.Globalization.DateTimeStyles.None, out beginTime)
                    && DateTime.TryParseExact(strEndTime, TIME_FORMATS, null, System.Globalization.DateTimeStyles.None, out endTime)
                    && int.TryParse(strDays, out days))
                {
                    result = new Interval(beginTime, endTime, days);
                    return true;
                }

                result = null;
                return false;
            }

            /// <summary>
            /// Compares time of day only. When end is not before begin the range is inclusive at
            /// both ends; otherwise it wraps midnight, so 22:00 to 06:00 includes 23:30 and 05:00
            /// but not 12:00.
            /// </summary>
            internal static bool IsDayIncludesDateTime(DateTime wantedDateTime, DateTime beginDateTime, DateTime endDateTime)
            {
                TimeSpan wantedTime = wantedDateTime.TimeOfDay;
                TimeSpan endTime = endDateTime.TimeOfDay;
                TimeSpan beginTime = beginDateTime.TimeOfDay;
                if (endTime >= beginTime)
                {
                    return beginTime <= wantedTime && wantedTime <= endTime;
                }
                else
                {
                    return wantedTime >= beginTime || wantedTime <= endTime;
                }
            }

            /// <summary>
            /// Day bits 0 to 6 run Monday to Sunday, while DayOfWeek numbers Sunday 0 to Saturday
            /// 6, so the seven low bits are rotated left by one. For Day 0x41 the rotation gives
            /// 0x83, setting bit 0 (Sunday) and bit 1 (Monday), so only Sundays and Mondays pass
            /// before the time check.
            /// </summary>
            internal bool Includes(DateTime dateTime)
            {
                int withoutHolidayFlag = Day & 0x7f;
                uint shift = (uint)dateTime.DayOfWeek;
                return (((withoutHolidayFlag << 1 | withoutHolidayFlag >> 6) & (1 << (byte)shift)) != 0)
                    && IsDayIncludesDateTime(dateTime, BeginTime, EndTime);
            }

            /// <summary>
            /// Builds a weekday mask for the Monday-to-Sunday week containing sourceTime, with
            /// Sunday counted as the last day, and skips days before StartDate. A period of 0 flags
            /// only the StartDate day; otherwise a day is flagged when its truncated day distance
            /// from StartDate is a multiple of the period. For example, with StartDate on this
            /// week's Wednesday and period 2, Wednesday, Friday and Sunday give 4 + 16 + 64 = 84,
            /// plus 128 when holidays are skipped.
            /// </summary>
            internal static Interval FromShiftwork(ShiftworkInterval shiftworkInterval, DateTime sourceTime)
            {
                int dayFlags = 0;
                int holidayFlag = shiftworkInterval.SkipHolidays ? 128 : 0;

                int indexOfMonday = sourceTime.DayOfWeek == System.DayOfWeek.Sunday ? 6 : ((int)sourceTime.DayOfWeek - 1);
                DateTime monday = sourceTime.AddDays(-indexOfMonday);

                DateTime currentDate = monday;
                for (int i = 0; i < 7; currentDate = currentDate.AddDays(1), i++)
                {
                    if (currentDate.Date >= shiftworkInterval.StartDate.Date)
                    {
                        if (shiftworkInterval.Period == 0)
                        {
                            if (currentDate.Date == shiftworkInterval.StartDate.Date)
                            {
                                dayFlags |= (1 << i);
                                break;
                            }
                        }
                        else
                        {
                            if ((int)(currentDate - shiftworkInterval.StartDate).TotalDays % shiftworkInterval.Period == 0)
                            {
                                dayFlags |= (1 << i);
                            }
                        }
                    }
                }

                return new Interval(shiftworkInterval.BeginDateTime, shiftworkInterval.EndDateTime, dayFlags | holidayFlag);
            }

            /// <summary>
            /// Groups intervals with equal BeginTime and EndTime and ORs their Day masks into one
            /// interval per pair, holiday bit included. So 08:00–17:00 with 0x01 and again with
            /// 0x04 become one interval with 0x05.
            /// </summary>
            internal static List<Interval> MergeByTime(List<Interval> source)
            {
                return source.ToLookup(x => Tuple.Create(x.BeginTime, x.EndTime))
                    .Select(x => x.Aggregate(0, (days, i) => days | i.Day,
                        ds => new Interval(x.First().BeginTime, x.First().EndTime, ds)))
                    .ToList();
            }

            internal static Interval FromShiftwork(ShiftworkInterval shiftworkInterval)
            {
                return FromShiftwork(shiftworkInterval, DateTime.Now);
            }
        }

        internal class DayInterval
        {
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

        internal class ShiftworkInterval
        {
            private static readonly string HOLIDAY_FLAG = "640";
            private static readonly string DATE_FORMAT = "dd.MM.yy";
            private static readonly string LONG_DATE_FORMAT = "dd.MM.yyyy";

            internal readonly int Period;
            internal readonly DateTime EndDateTime;
            internal readonly DateTime StartDate;
            internal readonly DateTime BeginDateTime;
            internal readonly bool SkipHolidays;

            private ShiftworkInterval() { }

            internal ShiftworkInterval(DateTime startDate, DateTime beginDateTime, DateTime endDateTime, int period, bool skipHolidays)
            {
                this.StartDate = startDate;
                this.EndDateTime = endDateTime;
                this.BeginDateTime = beginDateTime;
                this.Period = period;
                this.SkipHolidays = skipHolidays;
            }

            /// <summary>
            /// From StartDate onward, matches when the date is StartDate itself for period 0, or
            /// when the truncated day distance from StartDate is a multiple of Period. The time of
            /// day must also fall in the begin-end window, which may wrap midnight.
            /// </summary>
            internal bool Includes(DateTime dateTime)
            {
                if (dateTime < StartDate)
                {
                    return false;
                }

                return ((Period == 0)
                        ? dateTime.Date == StartDate.Date
                        : ((int)(dateTime - this.StartDate).TotalDays) % Period == 0)
                    && Interval.IsDayIncludesDateTime(dateTime, this.BeginDateTime, this.EndDateTime);
            }

            /// <summary>
            /// The days field splits on commas into flag, start date and period. The period must be
            /// a non-negative integer and the date must match dd.MM.yy or dd.MM.yyyy; a flag equal
            /// to 640 sets SkipHolidays.
            /// </summary>
            internal static bool TryParse(string beginDateStr, string endDateStr, string daysDatePeriodStr, out ShiftworkInterval result)
            {
                var daysDatePeroid = daysDatePeriodStr.Split(',');
                if (daysDatePeroid.Length != 3)
                {
                    result = null;
                    return false;
                }

                int period;
                DateTime startDate, beginDateTime, endDateTime;

                if (int.TryParse(daysDatePeroid[2], out period) && period >= 0
                    && DateTime.TryParseExact(daysDatePeroid[1], new string[] { DATE_FORMAT, LONG_DATE_FORMAT }, null,
                            System.Globalization.DateTimeStyles.None, out startDate)
                    && DateTime.TryParseExact(beginDateStr, TIME_FORMATS, null,
                            System.Globalization.DateTimeStyles.None, out beginDateTime)
                    && DateTime.TryParseExact(endDateStr, TIME_FORMATS, null,
                            System.Globalization.DateTimeStyles.None, out endDateTime))
                {
                    result = new ShiftworkInterval(
                        startDate, beginDateTime, endDateTime, period, daysDatePeroid[0] == HOLIDAY_FLAG);
                    return true;
                }

                result = null;
                return false;
            }
        }

        /// <summary>
        /// "H:mm" accepts a one- or two-digit hour without seconds, while "HH:mm:ss" needs a
        /// two-digit hour and seconds.
        /// </summary>
        private static readonly string[] TIME_FORMATS = new string[] { "HH:mm:ss", "H:mm" };
        /// <summary>
        /// Number of fields ahead of the extended ones; the string TryParse requires at least this
        /// many plus one per extended setting.
        /// </summary>
        private static readonly int DEFAULT_PARAMS_COUNT = 2;
    }
}
