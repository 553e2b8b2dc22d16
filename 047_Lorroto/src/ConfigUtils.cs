using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;
using Lorroto.Intellect;
using Lorroto.lorroto.Utils;

namespace Lorroto
{
    /// <summary>
    /// Turns the core's access data (ACCESS_DATA, WRITE_SCM, SETUP_PERSON), read through the
    /// personnel model of 030 (Timezone, Level, User), into this driver's controller data:
    /// schedules, holidays, access levels per controller and cards; and a few helpers of the
    /// configuration read.
    /// </summary>
    internal static class ConfigUtils
    {
        private static readonly string[] _dateFormats = { "dd-MM-yyyy", "dd-MM-yy", "dd-MM-yyyy HH:mm:ss", "dd.MM.yyyy", "dd.MM.yy" };
        private const string DATE_TIME_FORMAT = "dd.MM.yyyy HH:mm:ss";

        // The personnel model's parser keeps the extended parameter names the entries are read with: none here.
        static ConfigUtils()
        {
            SprParser.Init();
        }

        private static IEnumerable<string> split(string value)
        {
            return string.IsNullOrEmpty(value) ? Enumerable.Empty<string>() : value.Split(SeparatorConfig.SEPARATOR1).Where(s => !string.IsNullOrEmpty(s));
        }

        /// <summary>Each core time zone becomes a schedule (HID ids from 1 in the order received).</summary>
        internal static IEnumerable<Schedule> CreateScheduleData(Msg message)
        {
            int hidId = 1;
            foreach (string s in split(message.GetParam("time_zones")))
            {
                Timezone tz;
                if (!Timezone.TryParse(s, out tz))
                    continue;
                var schedule = new Schedule(tz.Number.ToString(), hidId++);
                // Interval.Day is the personnel model's day mask: bits 0-6 the days of the week (Monday
                // first), bit 7 "not on holidays"; an interval without it also goes to the holiday slot.
                schedule.AddIntervals(tz.Intervals.SelectMany(i => Enumerable.Range(0, 7).Where(d => (i.Day & (1 << d)) != 0)
                    .Select(d => new ScheduleInterval(d, false, i.BeginTime, i.EndTime))
                    .Concat((i.Day & 128) == 0 ? new[] { new ScheduleInterval(1, true, i.BeginTime, i.EndTime) } : new ScheduleInterval[0])));
                yield return schedule;
            }
        }

        internal static IEnumerable<Holiday> CreateHolidayData(Msg message)
        {
            foreach (string s in split(message.GetParam("holidays")))
            {
                DateTime date;
                if (DateTime.TryParseExact(s, _dateFormats, null, DateTimeStyles.None, out date))
                    yield return new Holiday(date.Month.ToString(), date.Day.ToString(), date.Year.ToString());
            }
        }

        /// <summary>
        /// Each core access level becomes, on every controller that holds one of its readers, an
        /// access group: "reader-unique-id schedule-id" for each reader, HID ids from 1.
        /// </summary>
        internal static IEnumerable<AccessLevel> CreateAccessLevelData(Msg message, IEnumerable<VertX_Controller> controllers, IEnumerable<Schedule> schedules)
        {
            var scheduleList = (schedules ?? Enumerable.Empty<Schedule>()).ToList();
            int hidId = 1;
            foreach (string s in split(message.GetParam("access_levels")))
            {
                Level level;
                if (!Level.TryParse(s, null, out level))
                    continue;
                int levelHidId = hidId++;
                foreach (var controller in controllers)
                {
                    AccessLevel accessLevel = null;
                    foreach (var reader in controller.GetAllReaders())
                    {
                        var point = level.AccessPoints.FirstOrDefault(p => p.Id == reader.IntellectId && p.Type == reader.IntellectType);
                        if (point == null)
                            continue;
                        var schedule = scheduleList.FirstOrDefault(p => p.IntellectID == point.TimeZone.ToString());
                        if (accessLevel == null)
                            accessLevel = new AccessLevel(controller.MAC, level.Number.ToString(), levelHidId);
                        accessLevel.AddItem(string.Format("{0} {1}", reader.UniqueID, schedule != null ? schedule.HidID : 0));
                    }
                    if (accessLevel != null)
                        yield return accessLevel;
                }
            }
        }

        internal static IEnumerable<Card> CreateCardsData(Msg message, IEnumerable<AccessLevel> accessLevels)
        {
            foreach (string s in split(message.GetParam("accounts")))
            {
                User user;
                if (User.TryParse(s, null, out user))
                    yield return createCard(user, accessLevels);
            }
        }

        /// <summary>The card of one person from SETUP_PERSON/SETUP_DELPERSON: the person's parameters as the Card takes them.</summary>
        internal static Card CreateCardData(Msg message, IEnumerable<AccessLevel> accessLevels)
        {
            return new Card(message.GetParam("person_id"), accessLevels ?? Enumerable.Empty<AccessLevel>(), message.GetParam("level_id"),
                message.GetParam("begin"), message.GetParam("expired"), message.GetParam("facility_code"), message.GetParam("card"),
                message.GetParam("pin"), message.GetParam("is_apb") == "1");
        }

        private static Card createCard(User user, IEnumerable<AccessLevel> accessLevels)
        {
            return new Card(user.Id, accessLevels ?? Enumerable.Empty<AccessLevel>(), string.Join(",", user.ActiveLevelIds.Select(i => i.ToString()).ToArray()),
                user.Begin.HasValue ? user.Begin.Value.ToString(DATE_TIME_FORMAT) : string.Empty,
                user.Expired.HasValue ? user.Expired.Value.ToString(DATE_TIME_FORMAT) : string.Empty,
                string.Join(" ", user.Cards.Select(c => c.Facility).ToArray()), string.Join(" ", user.Cards.Select(c => c.Code).ToArray()),
                user.PinCode, user.IsApb);
        }

        /// <summary>Cards of the new list replace those of the same person; the others are added.</summary>
        internal static void MergeCardLists(List<Card> cards, List<Card> newCards)
        {
            foreach (var card in newCards)
            {
                cards.RemoveAll(c => c.UniqueID == card.UniqueID);
                cards.Add(card);
            }
        }

        /// <summary>After the boards are discovered: every board knows its controller, and its main IO rules are taken.</summary>
        internal static void InitControllerFields(VertX_Controller controller)
        {
            var v1000 = controller as VertX_V1000_Controller;
            if (v1000 != null)
                v1000.InterfaceList.ForEach(p => p.SetController(controller));
            controller.Ident = 0;
        }

        /// <summary>A controller's elevator takes its object type and, when new, an id under the controller.</summary>
        internal static void SetElevatorParams(VertX_Controller controller)
        {
            if (controller.ControllerElevator == null)
                return;
            controller.ControllerElevator.IntellectType = Utils.GetElevatorType(controller.IntellectType);
            if (string.IsNullOrEmpty(controller.ControllerElevator.IntellectId))
                controller.ControllerElevator.IntellectId = Utils.CreateIntellectID(controller.IntellectId, 1);
        }

        /// <summary>The saved outputs of a board ("output,state;..."), all off, after its address.</summary>
        internal static string GetOutputStr(string interfaceType)
        {
            IEnumerable<int> outputs;
            switch (interfaceType)
            {
                case ObjectTypes.HID_V1000_V200:
                    outputs = Enumerable.Range(0, 2);
                    break;
                case ObjectTypes.HID_V1000_V300:
                    outputs = Enumerable.Range(0, 12);
                    break;
                default:
                    outputs = Enumerable.Range(0, 5).Concat(Enumerable.Range(16, 5));
                    break;
            }
            return " " + string.Join(";", outputs.Select(o => o + ",0").ToArray());
        }

        /// <summary>A core flag parameter: "1" or "true".</summary>
        internal static bool CheckBitField(string value)
        {
            bool b;
            return value == "1" || (bool.TryParse(value, out b) && b);
        }

        internal static Dictionary<int, int> GetMainIORules(Msg message)
        {
            return MainIORulesNumPairs.GetPulesPair(message.SourceType, message.GetParamAsInt32("main_io_rules"));
        }
    }
}
