/*
 * Describes one time window of a schedule: a recurrence, a weekday and start and end times,
 * compared by value. The resource manager is held only to turn enum values into display names in
 * ToString. An entry built without one shows as an empty string but still compares and hashes
 * normally.
 */
namespace Rennovio.Cams.Core
{
    using System;

    public class TimespanEntry
    {
        public Recurrence Recurrence { get; set; }

        public System.DayOfWeek Day { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        private Cams3ResourceManager resourceManager;

        public TimespanEntry(Cams3ResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
            // Set some sensible defaults for a fresh row.
            DateTime now = DateTime.Now;
            // A fresh entry is Permanent, with day, start and end all taken from the same local
            // moment.
            Recurrence = Rennovio.Cams.Core.Recurrence.Permanent;
            this.Day = now.DayOfWeek;
            this.StartTime = now;
            this.EndTime = now;
        }

        public TimespanEntry(Cams3ResourceManager resourceManager, TimespanEntry tsEntry)
        {
            this.resourceManager = resourceManager;
            // Takes the resource manager passed in, not the source's, and copies the four
            // value-typed settings.
            this.Recurrence = tsEntry.Recurrence;
            this.Day = tsEntry.Day;
            this.StartTime = tsEntry.StartTime;
            this.EndTime = tsEntry.EndTime;
        }

        public TimespanEntry(Recurrence recurrence, System.DayOfWeek day, System.DateTime startTime, System.DateTime endTime)
        {
            this.resourceManager = null;

            this.Recurrence = recurrence;
            this.Day = day;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.EndTime.ToLongTimeString();
        }

        public override string ToString()
        {
            if (resourceManager == null)
            {
                return "";
            }
            // Permanent shows only the name. Daily adds start and end times, and Weekly also puts
            // the day name between them, as name: day: start - end. Times use the current
            // culture's long time format, and any other recurrence value gives an empty string.
            string recurrenceName = resourceManager.EnumToConstName(Recurrence);
            switch (Recurrence)
            {
                case Recurrence.Permanent: return recurrenceName;
                case Recurrence.Daily: return recurrenceName + ": " + StartTime.ToLongTimeString() 
                    + " - " + EndTime.ToLongTimeString();
                case Recurrence.Weekly: 
                    string day = resourceManager.EnumToConstName(Day);
                    return recurrenceName + ": "+ day + ": " + 
                        StartTime.ToLongTimeString() + " - " + EndTime.ToLongTimeString();
                default: 
                    return "";
            }
        }

        public override bool Equals(object obj)
        {
            // Requires the exact type, so a derived instance never compares equal; the resource
            // manager takes no part in equality.
            if(obj == null || obj.GetType() != typeof(TimespanEntry))
            {
                return false;
            }
            TimespanEntry te = (TimespanEntry)obj;

            return te.Recurrence == Recurrence && te.Day == Day && te.StartTime == StartTime
                && te.EndTime == EndTime;
        }

        public override int GetHashCode()
        {
            // Combines the same four values that Equals compares, so equal entries hash alike;
            // unchecked lets the multiply-add wrap instead of throwing in a checked build.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + Recurrence.GetHashCode();
                hash = hash * 31 + Day.GetHashCode();
                hash = hash * 31 + StartTime.GetHashCode();
                hash = hash * 31 + EndTime.GetHashCode();
                return hash;
            }
        }
    }
}
