using System.Collections.Generic;
using System.Linq;

namespace QuadeDor
{
    // The SDK's panel records built from this module's own tables (PdxTimeZone, PdxLevel, PdxUser), and
    // its events read as APIEvent, for the ParadoxSDK back-end. Empty day, door and area fields are "0",
    // as WriteFullSpr also reads them back from the panel.

    partial class PanelSchedule
    {
        internal static PanelSchedule Create(int number, PdxTimeZone timezone)
        {
            return new PanelSchedule
            {
                ScheduleNo = number,
                ScheduleLabel = timezone?.Label ?? string.Empty,
                ScheduleDaysIntervalA = days(timezone?.IntervalA),
                ScheduleDaysIntervalB = days(timezone?.IntervalB),
                ScheduleTimesIntervalA = times(timezone?.IntervalA),
                ScheduleTimesIntervalB = times(timezone?.IntervalB)
            };
        }

        private static string days(JaldeRen.Timezone.Interval interval)
        {
            return interval == null ? "0" : interval.Day.ToString();
        }

        private static string times(JaldeRen.Timezone.Interval interval)
        {
            return interval == null ? string.Empty : string.Format("{0:HH:mm}-{1:HH:mm}", interval.BeginTime, interval.EndTime);
        }
    }

    partial class PanelAccessLevel
    {
        internal static PanelAccessLevel Create(int number, PdxLevel level)
        {
            var doors = level?.Doors ?? new int[0];
            return new PanelAccessLevel
            {
                AccessLevelNo = number,
                AccessLevelLabel = level?.Label ?? string.Empty,
                AccessLevelDoors = doors.Length == 0 ? "0" : string.Join(",", doors)
            };
        }
    }

    partial class PanelUser
    {
        internal static PanelUser Create(int number, PdxUser user)
        {
            if (user == null)
                return new PanelUser { UserNo = number, UserLabel = string.Empty, UserCode = string.Empty, UserCardSerialNo = string.Empty, UserPartitionAccess = "0" };

            return new PanelUser
            {
                UserNo = number,
                UserUsed = true,
                UserLabel = user.Name,
                UserCode = user.Pin,
                UserCardSerialNo = user.Card == 0 ? string.Empty : user.Card.ToString("X8"),
                UserPartitionAccess = user.Areas.Length == 0 ? "0" : string.Join(",", user.Areas),
                UserAccessLevel = user.Level,
                UserSchedule = user.TimeZone
            };
        }
    }

    static class PanelEventExtensions
    {
        /// <summary>
        /// Reads the SDK's event as the panel's stored 12-byte record, so both back-ends name and
        /// route an event alike (ParadoxEvent.AsAPIEvent); null for groups that map to nothing.
        /// </summary>
        internal static APIEvent AsAPIEvent(this PanelEvent panelEvent)
        {
            var d = panelEvent.EventDateTime;
            var raw = new List<byte>
            {
                (byte)(d.Day << 3 | d.Month >> 1),
                (byte)((d.Month & 1) << 7 | d.Year / 100),
                (byte)((d.Year % 100) << 1 | d.Hour >> 4),
                (byte)((d.Hour & 0xF) << 4 | d.Minute >> 2),
                (byte)((d.Minute & 3) << 6 | panelEvent.Group & 0x3F),
                (byte)(panelEvent.Partition << 4 | (panelEvent.Number1 >> 8 & 3) << 2 | panelEvent.Number2 >> 8 & 3),
                (byte)panelEvent.Number1,
                (byte)panelEvent.Number2,
                (byte)(panelEvent.SerialNo >> 24), (byte)(panelEvent.SerialNo >> 16), (byte)(panelEvent.SerialNo >> 8), (byte)panelEvent.SerialNo
            };
            return ParadoxEvent.Parse(raw, panelEvent.EventNo).AsAPIEvent();
        }
    }
}
