/*
 * Describes one interval of a time zone: a day bit mask plus start and end times, and for shift
 * work also a start date and a period. Parsing reads either "mask" or "mask,date,period", and
 * clears IsValid on each failed step instead of throwing. InjectDatabaseParams writes the interval
 * back under keys that carry an index. Shift work is recognised by the SelectedDay flag. Shared
 * Always and Never instances represent the "*" and "-" zones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using QuadeDor;

namespace QuadeDor.StorageObjects
{
    internal class TimeZoneInterval : System.ICloneable
    {
        /// <summary>Named day sets of an interval (IntervalTreeNode's short texts), as Days bits.</summary>
        [Flags]
        internal enum DayTypes
        {
            FlagNone = 0,
            FlagMondayToFriday = Days.Monday | Days.Tuesday | Days.Wednesday | Days.Thursday | Days.Friday,
            FlagSaturdayAndSunday = Days.Saturday | Days.Sunday,
            FlagMondayToSunday = FlagMondayToFriday | FlagSaturdayAndSunday,
            FlagHolidays = Days.Holidays
        }

        private const string DAYS_GROUP = "days";
        private const string SHIFTWORK_GROUP = "shiftwork";
        private const string DATE_GROUP = "date";
        private const string PERIOD_GROUP = "period";

        internal static TimeZoneInterval Create(bool isShiftwork)
        {
            TimeZoneInterval result = new TimeZoneInterval();
            // Default times are 08:00 to 18:00 on the placeholder date 0001-01-01. IsValid stays
            // false and TimeZoneId stays null until the interval is parsed.
            result.StartTime = new DateTime(1,1,1, 8, 0, 0);
            result.EndTime = new DateTime(1,1,1, 18, 0, 0);
            if (isShiftwork)
            {
                // A new shift-work interval starts today with a period of 7 and the SelectedDay
                // flag.
                result.Period = 7;
                result.StartDate = DateTime.Now;
                result.Days = StorageObjects.Days.SelectedDay;
            }
            else
            {
                result.Days = StorageObjects.Days.Undefined;
            }
            return result;
        }

        private TimeZoneInterval()
        {
        }

        internal DateTime StartTime { get; set; }
        internal DateTime EndTime { get; set; }

        internal int Period { get; set; }
        internal DateTime StartDate { get; set; }

        internal Days Days { get; set; }

        internal bool IsValid { get; private set; }

        internal string TimeZoneId { get; private set; }

        /// <summary>
        /// Returns true only when the mask actually changed. For example, setting Monday when
        /// Monday is already set returns false.
        /// </summary>
        internal bool SetDay(StorageObjects.Days day, bool isSet)
		{
            if (isSet)
            {
                var testDay = (Days | day);
                if (Days != testDay)
                {
                    Days |= day;
                    return true;
                }
            }
            else
            {
                var testDay = (Days & ~day);
                if (Days != testDay)
                {
                    Days = (StorageObjects.Days)((int)Days & ~(int)day);
                    return true;
                }
            }
            return false;
		}

        internal static TimeZoneInterval Parse(string timeZoneId, string daysString, string time1, string time2)
		{
			TimeZoneInterval result = new TimeZoneInterval
			{
				TimeZoneId = timeZoneId,
				IsValid = !String.IsNullOrWhiteSpace(timeZoneId)
			};

			result.StartTime = CoreUtils.ParseTime(time1);
            result.EndTime = CoreUtils.ParseTime(time2);

            // The pattern is not anchored, so it takes the first run of digits found. "5" gives
            // mask 5 with no shift work. "mask,date,period" fills all three groups, with the
            // greedy date group backing off to the last comma.
            Match match = _timeZoneRegex.Match(daysString);
            // A failed step only clears IsValid. The values are still assigned, so a failed number
            // parse gives 0 and then Days 0.
            result.IsValid &= match.Success;

            int parsed;
            result.IsValid &= int.TryParse(match.Groups[DAYS_GROUP].Value, out parsed);
            result.Days = (Days)parsed;

            // The period and start date are set only when the shift-work suffix is present.
            // Otherwise they stay 0 and DateTime's default.
            if (match.Groups[SHIFTWORK_GROUP].Success)
            {
                result.IsValid &= int.TryParse(match.Groups[PERIOD_GROUP].Value, out parsed);
                result.Period = parsed;
                DateTime startDate;
                result.IsValid &= DateTime.TryParseExact(match.Groups[DATE_GROUP].Value, "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out startDate);
                result.StartDate = startDate;
            }
            return result;
		}

        internal void InjectDatabaseParams(Dictionary<string, object> prms, int index)
        {
            // A shift-work interval writes the fixed 512 prefix with its start date and period,
            // whatever other bits Days holds. Any other interval writes the mask as an integer.
            // Times are written as HH:mm:ss.
            prms.Add("INTERVAL.days." + index, IsShiftworkInterval ? string.Format("512,{0},{1}", StartDate.ToString("dd.MM.yyyy"), Period) : ((int)Days).ToString());
            prms.Add("INTERVAL.time1." + index, StartTime.ToString("HH:mm:ss"));
            prms.Add("INTERVAL.time2." + index, EndTime.ToString("HH:mm:ss"));
        }

        internal static TimeZoneInterval Parse(List<string> values)
		{
			TimeZoneInterval result = null;
			// A row must have exactly 4 values, in the order days, time1, time2, zone id. Any
			// other length returns null.
			if (values.Count == 4)
			{
                result = Parse(values[3], values[0], values[1], values[2]);
                result.IsValid &= !string.IsNullOrEmpty(values[3]);
			}
			return result;
		}

		internal bool IsShiftworkInterval
        {
            get { return this.Days.HasFlag(StorageObjects.Days.SelectedDay); }
        }

        internal string IntervalString
        {
            // Uses only hours and minutes, giving for example "08:00-18:00" for Create's defaults.
            get { return string.Format("{0:D2}:{1:D2}-{2:D2}:{3:D2}", StartTime.Hour, StartTime.Minute, EndTime.Hour, EndTime.Minute); }
        }

        public object Clone()
        {
            // IsValid is carried over to the clone.
            return new TimeZoneInterval
            {
                Days = this.Days,
                EndTime = this.EndTime,
                Period = this.Period,
                StartDate = this.StartDate,
                StartTime = this.StartTime,
                TimeZoneId = this.TimeZoneId,
                IsValid = this.IsValid,
            };
        }

        /// <summary>
        /// Always covers every day from 00:00:00 to 23:59:59 under zone id "*". Never has no days
        /// and zero length under "-". Both are marked valid.
        /// </summary>
        internal static TimeZoneInterval Always = new TimeZoneInterval 
        {
            Days = StorageObjects.Days.Always,
            StartTime = new DateTime(1, 1, 1, 0, 0, 0),
            EndTime = new DateTime(1, 1, 1, 23, 59, 59),
            IsValid = true,
            TimeZoneId = "*"
        };

        internal static TimeZoneInterval Never = new TimeZoneInterval
        {
            Days = StorageObjects.Days.Undefined,
            StartTime = new DateTime(1, 1, 1, 0, 0, 0),
            EndTime = new DateTime(1, 1, 1, 0, 0, 0),
            IsValid = true,
            TimeZoneId = "-"
        };

        private static Regex _timeZoneRegex = new Regex($"(?<{DAYS_GROUP}>\\d+)(?<{SHIFTWORK_GROUP}>,(?<{DATE_GROUP}>.*),(?<{PERIOD_GROUP}>\\d+))?", RegexOptions.None);
    }
}
