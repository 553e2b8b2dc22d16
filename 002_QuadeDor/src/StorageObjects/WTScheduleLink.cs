/*
 * Ties a WTSchedule to a start and end time. Links arrive from the server as indexed parameters
 * "SCHEDULE.<field>.<i>" with a count, or from a 4-value database row through TryParse, which also
 * hands back the person id. GetDatabaseParams writes the indexed keys for one position, and
 * GetDatabaseCountParams names the count keys. Links are immutable, and equality and hashing cover
 * the schedule, start and end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace QuadeDor.StorageObjects
{
    /// <summary>
    /// Связка график-дата
    /// </summary>
    internal class WTScheduleLink : ICloneable
    {
        /// <summary>
        /// График
        /// </summary>
        internal readonly WTSchedule Schedule;

        /// <summary>
        /// Дата и время начала действия графика
        /// </summary>
        internal readonly DateTime Start;
        /// <summary>
        /// Дата и время конца действия графика
        /// </summary>
        internal readonly DateTime End;

        internal static WTScheduleLink Create(WTSchedule schedule)
        {
            // The default period runs from now to one day later.
            return new WTScheduleLink(schedule, DateTime.Now, DateTime.Now.AddDays(1));
        }

        internal WTScheduleLink(WTSchedule schedule, DateTime start, DateTime end)
        {
            Schedule = schedule;
            Start = start;
            End = end;
        }

        public override int GetHashCode()
        {
            return Schedule.GetHashCode() ^ Start.GetHashCode() ^ End.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is WTScheduleLink))
            {
                return false;
            }
            var link = obj as WTScheduleLink;
            // Equals uses the same three fields as GetHashCode.
            return Schedule == link.Schedule && Start == link.Start && End == link.End;
        }

        /// <summary>
        /// Разобрать из сообщения, полученного с сервера
        /// </summary>
        internal static List<WTScheduleLink> Parse(Msg message, IEnumerable<WTSchedule> allSchedules)
        {
            var result = new List<WTScheduleLink>();
            // The count comes from schedule_id.count; each index i reads schedule_id.i, start.i
            // and end.i.
            var count = message.GetParamAsInt32("SCHEDULE.schedule_id.count");
            for (var i = 0; i < count; ++i)
            {
                var scheduleId = message.GetParam(string.Format("SCHEDULE.schedule_id.{0}", i));
                var schedule = allSchedules.FirstOrDefault(s => s.CoreId == scheduleId);
                // Indexes whose schedule id matches no known schedule are skipped.
                if (schedule != null)
                {
                    var start = CoreUtils.ParseDate(message.GetParam(string.Format("SCHEDULE.start.{0}", i)), false);
                    var end = CoreUtils.ParseDate(message.GetParam(string.Format("SCHEDULE.end.{0}", i)), false);
                    // A link is kept only when both dates parsed to something other than
                    // DateTime.MinValue and start is not after end; for example, start 10:00 and
                    // end 09:00 on the same day is dropped.
                    if (start != DateTime.MinValue && end != DateTime.MinValue && start <= end)
                    {
                        result.Add(new WTScheduleLink(schedule, start, end));
                    }
                }
            }
            return result;
        }

        internal IEnumerable<KeyValuePair<string, object>> GetDatabaseParams(int index)
        {
            // Three pairs per position, with dates in CORE_DATE_TIME_DB_FORMAT.
            yield return new KeyValuePair<string, object>(string.Format("SCHEDULE.schedule_id.{0}", index), Schedule.CoreId);
            yield return new KeyValuePair<string, object>(string.Format("SCHEDULE.start.{0}", index), Start.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT));
            yield return new KeyValuePair<string, object>(string.Format("SCHEDULE.end.{0}", index), End.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT));
        }

        internal static IEnumerable<string> GetDatabaseCountParams()
        {
            yield return "SCHEDULE.schedule_id.count";
            yield return "SCHEDULE.start.count";
            yield return "SCHEDULE.end.count";
        }

        internal static bool TryParse(List<string> values, IEnumerable<WTSchedule> allSchedules, out WTScheduleLink result, out string personId)
        {
            result = null;
            personId = null;
            // Row layout: [0] person id, [2] schedule id; Start is read from [3] and End from [1].
            // Unlike the message path, the dates are not checked.
            if (values.Count == 4)
            {
                personId = values[0];
                var schedule = allSchedules.FirstOrDefault(s => s.CoreId == values[2]);
                if (schedule != null)
                {
                    result = new WTScheduleLink(schedule, CoreUtils.ParseDate(values[3], false), CoreUtils.ParseDate(values[1], false));
                }
            }
            return result != null;
        }

        public object Clone()
        {
            // The clone shares the same Schedule instance.
            return new WTScheduleLink(Schedule, Start, End);
        }
    }
}
