using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BS2Net;
using BS2Sdk;
using CSharpRunUtils.AssociationStorage;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.zalrifen_run;
using QuadeDor.zalrifen_run.IntellectObjects;
using QuadeDor.zalrifen_run.Utils;
using QuadeDor.zalrifen_run.Utils.AM;
using QuadeDor.zalrifen_run.Utils.AssociationStorage;
using Xunit;

namespace Tests.RunUtils
{
    /// <summary>
    /// The converters from the core's access model to the terminal SDK's structures, fed with the
    /// core's SETUP_* messages as the driver reads them (JaldeRen, SprParser); PIN and QR code go
    /// through the SDK stand-in (stubs/BS2Sdk).
    /// </summary>
    [Collection("SprParser")]
    public class ConverterTests : IDisposable
    {
        readonly CoreProbe core = new CoreProbe();
        readonly SupremaAssociationStorage storage = new SupremaAssociationStorage();
        readonly List<DoorIntellectObject> doors = new List<DoorIntellectObject>
        {
            new DoorIntellectObject(11, "ACS_READER", "D1"),
            new DoorIntellectObject(12, "ACS_READER", "D2"),
            new DoorIntellectObject(13, "ACS_READER", "D3"),
            new DoorIntellectObject(14, "ACS_READER", "D4"),
        };

        static Msg msg(string action, params string[] nameValues)
        {
            var m = new Msg("ACS_ROOT", "1", action);
            for (int i = 0; i < nameValues.Length; i += 2)
                m.SetParam(nameValues[i], nameValues[i + 1]);
            return m;
        }

        public ConverterTests()
        {
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" }, { 1, "zalrifen_card_auth_mode" },
                { 2, "zalrifen_qr_code" }, { 3, "suprema_fingerprints" }, { 4, "zalrifen_ex_id_auth_mode" } });
            SprParser.InitReaderTypes("ACS_READER");
            storage.TimeZones.Add(Association.Create(5, 12u, "Day"));
            storage.AccessLevels.Add(Association.Create(10, 3u, "Staff"));
            BS2NetConnection.UnInitialize();
            BS2NetConnection.Initialize();
        }

        public void Dispose()
        {
            BS2NetConnection.UnInitialize();
        }

        [Fact]
        public void WeeklyTimeZoneFillsItsDaysAndHolidays()
        {
            Timezone tz;
            Assert.True(Timezone.TryParse(msg("SETUP_TIMEZONE", "time_zone", "5", "INTERVAL.days.count", "2",
                "INTERVAL.time1.0", "08:00:00", "INTERVAL.time2.0", "12:30:00", "INTERVAL.days.0", "5",
                "INTERVAL.time1.1", "13:00:00", "INTERVAL.time2.1", "17:00:00", "INTERVAL.days.1", "129"), out tz));

            BS2NetSchedule s = AMConverter.ConvertTimeZone(12, "Day", tz);
            Assert.False(s.IsDaily);
            // Day bit 1 is weekly slot 1, bit 4 slot 3; the second interval (1 | 128) also fills the holiday schedule.
            Assert.Equal(2, s.Weekly.Schedule[1].NumPeriods);
            Assert.Equal(480, s.Weekly.Schedule[1].Periods[0].StartTime);
            Assert.Equal(750, s.Weekly.Schedule[1].Periods[0].EndTime);
            Assert.Equal(1, s.Weekly.Schedule[3].NumPeriods);
            Assert.Equal(0, s.Weekly.Schedule[2].NumPeriods);
            Assert.Equal(1, s.NumHolidayShedules);
            Assert.Equal(780, s.HolidaySchedules[0].Schedule.Periods[0].StartTime);
        }

        [Fact]
        public void ShiftTimeZoneBecomesADailyCycle()
        {
            Timezone tz;
            Assert.True(Timezone.TryParse(msg("SETUP_TIMEZONE", "time_zone", "6", "INTERVAL.days.count", "2",
                "INTERVAL.time1.0", "08:00:00", "INTERVAL.time2.0", "20:00:00", "INTERVAL.days.0", "512,01.02.2024,4",
                "INTERVAL.time1.1", "20:00:00", "INTERVAL.time2.1", "23:00:00", "INTERVAL.days.1", "512,03.02.2024,4"), out tz));

            BS2NetSchedule s = AMConverter.ConvertTimeZone(13, "Shift", tz);
            Assert.True(s.IsDaily);
            Assert.Equal(4, s.Daily.NumDays);
            Assert.Equal(new DateTime(2024, 2, 1), s.Daily.StartDate);
            Assert.Equal(480, s.Daily.Schedule[0].Periods[0].StartTime);
            Assert.Equal(0, s.Daily.Schedule[1].NumPeriods);
            Assert.Equal(1200, s.Daily.Schedule[2].Periods[0].StartTime);
        }

        [Fact]
        public void HolidayGroupKeepsTodayAndLater()
        {
            var g = AMConverter.ConvertHolidayGroup(BS2NetHolidayRecurrence.None,
                new List<DateTime> { DateTime.Today.AddDays(-1), DateTime.Today, DateTime.Today.AddDays(7) });
            Assert.Equal(1u, g.Id);
            Assert.Equal("Holidays", g.Name);
            Assert.Equal(new[] { DateTime.Today, DateTime.Today.AddDays(7) }, g.Holidays.Select(h => h.Date).ToArray());
        }

        [Fact]
        public void LevelGivesEachKnownDoorItsSchedule()
        {
            Level level;
            Assert.True(Level.TryParse(msg("SETUP_LEVEL", "level", "10", "READER.reader_id.count", "5",
                "READER.reader_type.0", "ACS_READER", "READER.reader_id.0", "D1", "READER.time_zone.0", "*",
                "READER.reader_type.1", "ACS_READER", "READER.reader_id.1", "D2", "READER.time_zone.1", "-",
                "READER.reader_type.2", "ACS_READER", "READER.reader_id.2", "D3", "READER.time_zone.2", "5",
                "READER.reader_type.3", "ACS_READER", "READER.reader_id.3", "D4", "READER.time_zone.3", "6",
                "READER.reader_type.4", "ACS_READER", "READER.reader_id.4", "D9", "READER.time_zone.4", "*"),
                new[] { "ACS_READER" }, out level));

            var result = AMConverter.ConvertAccessLevel(3, "Staff", level, doors, storage);
            // D4's time zone 6 has no link to the terminal and D9 is no door of it: both left out.
            Assert.Equal(3, result.Item1.NumDoorSchedules);
            Assert.Equal(new[] { "11:1", "12:0", "13:12" }, Enumerable.Range(0, 3)
                .Select(i => result.Item1.DoorSchedules[i].DoorId + ":" + result.Item1.DoorSchedules[i].ScheduleId).ToArray());
            Assert.Equal(3u, result.Item2.Id);
            Assert.Equal(3u, result.Item2.AccessLevels[0]);

            var always = AMConverter.ConvertAlwaysAccessLevel("Always", doors, storage);
            Assert.Equal(4, always.Item1.NumDoorSchedules);
            Assert.Equal(1u, always.Item1.DoorSchedules[3].ScheduleId);
            Assert.Equal(1u, always.Item2.AccessLevels[0]);
        }

        [Fact]
        public void LockUnlockZoneNamesItsDoorsAndSchedules()
        {
            var zone = new LockUnlockZone(5, 7, new Dictionary<string, uint> { { "D1", 1 }, { "D3", 2 }, { "D8", 3 } });
            var z = AMConverter.ConvertScheduledLockUnlockZone(2, zone, doors, storage);
            Assert.Equal(2u, z.ZoneId);
            Assert.Equal(12u, z.LockScheduleId);
            Assert.Equal(0u, z.UnlockScheduleId);
            Assert.Equal(new uint[] { 11, 13 }, z.DoorIds);
        }

        User person(params string[] nameValues)
        {
            Assert.True(SprParser.Get().OnDynamic(msg("SETUP_PERSON", nameValues), core));
            return SprParser.Get().IntellectUsers[nameValues[1]];
        }

        [Fact]
        public void UserCarriesItsCardsPinQrCodeLevelsAndFingerprints()
        {
            string half = Convert.ToBase64String(Enumerable.Repeat((byte)7, 384).ToArray());
            User ann = person("person_id", "381", "name", "Ann", "surname", "Lee", "facility_code", "1 x",
                "card", "300 4660", "pin", "1234", "level_id", "10,20", "is_locked", "1",
                "zalrifen_card_auth_mode", "4", "zalrifen_qr_code", "QR-381", "zalrifen_ex_id_auth_mode", "2",
                "suprema_fingerprints", "[{\"guid\":\"g\",\"type\":1,\"flag\":1,\"template1\":\"" + half + "\",\"template2\":\"" + half +
                "\",\"is_verify\":false,\"has_verify_score\":false,\"verify_score\":0}]");
            CustomIds.Instance.UserCards["381"] = new List<User.Card> { new User.Card("77", "suprema_csn") };

            BS2NetUserFaceExBlob blob = AMConverter.ConvertUser("381", ann, Support.Pin | Support.Card | Support.Finger,
                BS2Support.Qrcode, doors, storage);
            CustomIds.Instance.UserCards.Remove("381");

            Assert.Equal(BS2NetUserFlag.UserIsInactive, blob.User.Flag);
            Assert.Equal("\"Ann Lee", blob.UserName);
            Assert.Equal(BS2NetUserCardAuthMode.CardAndPin, blob.Setting.CardAuthMode);
            Assert.Equal(BS2NetIdAuthMode.IdAndPin, blob.SettingEx.IdAuthMode);
            // Level 10 is linked to group 3; level 20 has no link.
            Assert.Equal(3u, blob.AccessGroupId[0]);
            Assert.Equal(0u, blob.AccessGroupId[1]);
            using (var sha = SHA256.Create())
                Assert.Equal(sha.ComputeHash(Encoding.ASCII.GetBytes("1234")), blob.Pin.ToArray());

            Assert.Equal(4, blob.User.NumCards);
            string fac, card;
            Assert.True(CardConverter.TryGetCardFromBS2NetCard(blob.CardObjs[0], out fac, out card));
            Assert.Equal("1/300", fac + "/" + card);
            Assert.Equal(BS2NetCardType.CSN, blob.CardObjs[1].Type);
            Assert.Equal(0x12, blob.CardObjs[1].Data[30]);
            Assert.True(CardConverter.TryGetCardFromBS2NetCard(blob.CardObjs[2], out fac, out card));
            Assert.Equal("suprema_csn/77", fac + "/" + card);
            Assert.Equal("QR-381", Encoding.ASCII.GetString(blob.CardObjs[3].Data.Skip(26).ToArray()));

            Assert.Equal(1, blob.User.NumFingers);
            Assert.Equal(BS2NetFingerprintFlag.Duress, blob.FingerObjs[0].Flag);
            Assert.Equal(7, blob.FingerObjs[0].Data[1][383]);
        }

        [Fact]
        public void QrCodeTheTerminalRefusesStopsTheUser()
        {
            User bob = person("person_id", "382", "name", "Bob", "level_id", "*", "zalrifen_qr_code", new string('Q', 40));
            var e = Assert.Throws<Exception>(() => AMConverter.ConvertUser("382", bob, Support.None, BS2Support.Qrcode, doors, storage));
            Assert.Contains("BS2 error", e.Message);

            // Without QR support the code is not sent; "always" gives group 1.
            var blob = AMConverter.ConvertUser("382", bob, Support.None, BS2Support.None, doors, storage);
            Assert.Equal(0, blob.User.NumCards);
            Assert.Equal(1u, blob.AccessGroupId[0]);
        }

        [Fact]
        public void PhotoOfAFaceIsCheckedForSizeAndABadOneRaisesANotice()
        {
            string path = AMConverter.GetPersonPhotoPath("38077");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var notices = new List<string>();
            EventHandler<QuadeDor.NoticeEventArgs> onNotice = (s, e) => notices.Add(e.Message);
            AMConverter.Notice += onNotice;
            try
            {
                Assert.Empty(AMConverter.ConvertFaceExs("38077", new Dictionary<string, string>(), "zalrifen_faces"));
                using (var bmp = new Bitmap(300, 260))
                    bmp.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
                Assert.True(AMConverter.CheckUserHasSuitablePhoto("38077"));
                Assert.Single(AMConverter.ConvertFaceExs("38077", new Dictionary<string, string>(), "zalrifen_faces"));

                using (var bmp = new Bitmap(300, 200))
                    bmp.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
                Assert.False(AMConverter.CheckUserHasSuitablePhoto("38077"));

                File.WriteAllText(path, "not an image");
                Assert.Empty(AMConverter.ConvertFaceExs("38077", new Dictionary<string, string>(), "zalrifen_faces"));
                Assert.Equal(new[] { "The photo of person 38077 can't be read" }, notices);
            }
            finally
            {
                AMConverter.Notice -= onNotice;
                File.Delete(path);
            }
        }

        [Fact]
        public void CardTextAndTerminalCardsConvertBothWays()
        {
            BS2NetCSNCard csn;
            Assert.True(CardConverter.TryGetBS2NetCardFromCard("2", "65535", out csn));
            Assert.Equal(BS2NetCardType.ACCESS_ON_SECURE_CARD_DEFAULT, csn.Type);
            Assert.True(CardConverter.TryGetBS2NetCardFromCard("suprema_secure", "123456789", out csn));
            Assert.Equal(BS2NetCardType.ACCESS_ON_SECURE_CARD, csn.Type);
            string fac, card;
            Assert.True(CardConverter.TryGetCardFromBS2NetCard(csn, out fac, out card));
            Assert.Equal("suprema_secure/123456789", fac + "/" + card);
            Assert.True(CardConverter.CheckCardType("suprema_0"));
            Assert.False(CardConverter.CheckCardType("mifare"));
            Assert.False(CardConverter.TryGetBS2NetCardFromCard("1", "12ab", out csn));
            Assert.False(CardConverter.TryGetCardFromBS2NetCard(new BS2NetCSNCard(), out fac, out card));
        }
    }
}
