using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen;
using Xunit;

namespace Tests.Personnel
{
    /// <summary>The personnel model as the drivers use it: SprParser.OnDynamic fed with the core's SETUP_* messages.</summary>
    [Collection("SprParser")]
    public class PersonnelTests
    {
        readonly CoreProbe core = new CoreProbe();
        readonly List<DynamicArgs<User>> userEvents = new List<DynamicArgs<User>>();

        static Msg msg(string action, params string[] nameValues)
        {
            var m = new Msg("ACS_ROOT", "1", action);
            for (int i = 0; i < nameValues.Length; i += 2)
                m.SetParam(nameValues[i], nameValues[i + 1]);
            return m;
        }

        static string time(double hours) { return DateTime.Now.AddHours(hours).ToString("HH:mm:ss"); }

        bool send(Msg m) { return SprParser.Get().OnDynamic(m, core); }

        // By name: a part under test may keep a JaldeRen.AccessState of its own.
        static string state(User user, string reader, string type = "ACS_READER", bool checkDates = false)
        {
            return user.CheckAccessState(reader, type, true, checkDates).ToString();
        }

        /// <summary>Zone 1 holds now, zone 2 does not; level 10 opens R1 in zone 1 and R2 in zone 2; persons 1 and 2.</summary>
        public PersonnelTests()
        {
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" } });
            SprParser.InitReaderTypes("ACS_READER");
            SprParser.Get().OnUserDynamic += (s, e) => userEvents.Add(e);
            send(msg("SETUP_TIMEZONE", "time_zone", "1", "INTERVAL.days.count", "1",
                "INTERVAL.time1.0", time(-1), "INTERVAL.time2.0", time(1), "INTERVAL.days.0", "255"));
            send(msg("SETUP_TIMEZONE", "time_zone", "2", "INTERVAL.days.count", "1",
                "INTERVAL.time1.0", time(2), "INTERVAL.time2.0", time(3), "INTERVAL.days.0", "127"));
            send(msg("SETUP_LEVEL", "level", "10", "READER.reader_id.count", "3",
                "READER.reader_type.0", "ACS_READER", "READER.reader_id.0", "R1", "READER.time_zone.0", "1",
                "READER.reader_type.1", "ACS_READER", "READER.reader_id.1", "R2", "READER.time_zone.1", "2",
                "READER.reader_type.2", "OTHER", "READER.reader_id.2", "R3", "READER.time_zone.2", "*"));
            send(msg("SETUP_PERSON", "person_id", "1", "name", "Ann", "surname", "Lee",
                "facility_code", "1", "card", "100", "level_id", "10"));
            send(msg("SETUP_PERSON", "person_id", "2", "name", "Bob", "facility_code", "1 1", "card", "200 201",
                "level_id", "10", "expired", "01.01.2000 00:00:00"));
        }

        [Fact]
        public void PersonsAreFoundByCardAndLetInByTheirLevelsTimeZones()
        {
            Assert.Equal(2, userEvents.Count);
            var ann = User.GetUserByCard("1", "100");
            Assert.Equal("Lee", ann.ExtendedParams["surname"]);
            Assert.Equal("2", User.GetUserByCard(new User.Card("201", "1")).Id);
            Assert.Null(User.GetUserByCard("2", "100"));

            Assert.Equal("AccessAllowed", state(ann, "R1"));
            Assert.Equal("WrongTimezone", state(ann, "R2"));
            // R3's reader type is not one the driver asked for, so level 10 does not hold it.
            Assert.Equal("WrongLevel", state(ann, "R3", "OTHER"));
            var bob = User.GetUserByCard("1", "200");
            Assert.Equal("AccessAllowed", state(bob, "R1"));
            Assert.Equal("CardExpired", state(bob, "R1", checkDates: true));
        }

        [Fact]
        public void AHolidayStopsTheIntervalsThatSkipHolidays()
        {
            send(msg("SETUP_HOLIDAY", "day0", DateTime.Now.ToString("dd.MM.yyyy")));
            // Zone 1's interval has day bit 128 set.
            Assert.Equal("WrongTimezone", state(User.GetUserByCard("1", "100"), "R1"));
        }

        [Fact]
        public void AShiftIntervalWithATwoDigitYearHolds()
        {
            // Flag, start date, period (0: that day alone), as the format's example 640,16.12.16,0.
            send(msg("SETUP_TIMEZONE", "time_zone", "2", "INTERVAL.days.count", "1", "INTERVAL.time1.0", time(-1),
                "INTERVAL.time2.0", time(1), "INTERVAL.days.0", "512," + DateTime.Now.ToString("dd.MM.yy") + ",0"));
            Assert.Equal("AccessAllowed", state(User.GetUserByCard("1", "100"), "R2"));
        }

        [Fact]
        public void DeletingAPersonRaisesTheDeleteEvent()
        {
            // Without core_reassign the core is asked first and the person stays until USER_REMOVED.
            Assert.True(send(msg("SETUP_DELPERSON", "person_id", "2")));
            Assert.Equal("IS_USER_REMOVED", core.Next("IS_USER_REMOVED").Action);
            Assert.NotNull(User.GetUserByCard("1", "200"));

            send(msg("SETUP_DELPERSON", "person_id", "2", "core_reassign", "0"));
            var removed = userEvents[userEvents.Count - 1];
            Assert.Null(removed.ObjNew);
            Assert.Equal("2", removed.ObjOld.Id);
            Assert.True(removed.ObjOld.IsOld);
            Assert.Null(User.GetUserByCard("1", "200"));
        }

        [Fact]
        public void DepartmentLevelsAreInheritedAndFollowTheDepartment()
        {
            send(msg("SETUP_DEPARTMENT", "department", "D1", "name", "Staff", "level_id", "10"));
            send(msg("SETUP_PERSON", "person_id", "3", "name", "Cy", "parent_id", "D1", "facility_code", "1", "card", "300", "level_id", ""));
            Assert.Equal("AccessAllowed", state(User.GetUserByCard("1", "300"), "R1"));

            send(msg("SETUP_DEPARTMENT", "department", "D1", "name", "Staff", "level_id", "-",
                "core_reassign", "1", "obj_action", "update", "levels_changed", "1"));
            Assert.Equal("NeverLevel", state(User.GetUserByCard("1", "300"), "R1"));
            Assert.Equal("3", userEvents[userEvents.Count - 1].ObjNew.Id);
        }

        [Fact]
        public void TheFullConfigReplacesTheDirectory()
        {
            var config = msg("INIT", "time_zones", string.Join("\x02", "1", "", time(-1), time(1), "127"), "time_zones_ex_params_count", "0",
                "access_levels", string.Join("\x02", "10", "ACS_READER", "R1", "1", "0", "0", "0"), "access_levels_ex_params_count", "0",
                "accounts", string.Join("\x02", "5", "Eve", "", "10", "", "1", "500", "", "0", "0", "", "", "", "Moss"),
                "accounts_params_count", "13", "accounts_ex_params_count", "1");
            SprParser.Get().ParseSPRConfig(config);

            Assert.Null(User.GetUserByCard("1", "100"));
            var eve = User.GetUserByCard("1", "500");
            Assert.Equal("Moss", eve.ExtendedParams["surname"]);
            Assert.Equal("AccessAllowed", state(eve, "R1"));
        }

        [Fact]
        public void MalformedMessagesChangeNothing()
        {
            int events = userEvents.Count;
            Assert.True(send(msg("SETUP_TIMEZONE", "time_zone", "x")));
            Assert.True(send(msg("SETUP_PERSON", "name", "Nobody", "facility_code", "1", "card", "400")));
            Assert.Equal(2, SprParser.Get().IntellectTimeZones.Count);
            Assert.Null(User.GetUserByCard("1", "400"));
            Assert.Equal(events, userEvents.Count);
            Assert.False(send(msg("SOMETHING_ELSE")));
        }
    }
}
