using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.DeviceProtocol;
using Xunit;

namespace Tests.DeviceProtocol
{
    public class DevEventTests
    {
        static byte[] data(params (int at, byte value)[] bytes)
        {
            var d = new byte[40];
            foreach (var b in bytes) d[b.at] = b.value;
            return d;
        }

        [Fact]
        public void AccessEventActionsStateAndText()
        {
            var ev = new AccessEv { ExtCmnd = 0x05, Direction = Direction.Out, Packet = new Packet(data((38, 0x01), (39, 0x25))) };
            Assert.Equal(new[] { "ACCESS_OPENDOOR", "ACCESS_OUT1" }, ev.GetEventAction().ToArray());
            Assert.Equal("Exit Analysis complete, promille: " + 1.25f, ev.GetEventInfo());

            var crack = new AccessEv { ExtCmnd = 0x00, Direction = Direction.In, Packet = new Packet(data((38, 0xFF), (39, 0xFF))) };
            Assert.Equal(new[] { "CRACK_DOOR" }, crack.GetEventAction().ToArray());
            Assert.Equal("Entry", crack.GetEventInfo());
            var states = new List<string>();
            Assert.True(crack.SetState(ref states));
            Assert.False(crack.SetState(ref states));
            Assert.Equal(new[] { "CRACKED" }, states.ToArray());
        }

        [Fact]
        public void BreathalyserAndPlateCamera()
        {
            var alco = new AlcoEvent { ExtCmnd = 0x71, Packet = new Packet(data((25, 0x00), (26, 0x42))) };
            Assert.Equal("ALCO_DONE", alco.GetEventAction().Single());
            Assert.Equal("Analysis complete, promille: " + 0.42f, alco.GetEventInfo());
            alco.ExtCmnd = 0x40;
            Assert.Equal("Breathalyser ready", alco.GetEventInfo());
            alco.ExtCmnd = 0xF0;
            Assert.Equal("", alco.GetEventInfo());

            var plate = data();
            var text = System.Text.Encoding.UTF8.GetBytes("A123BC");
            Array.Copy(text, 0, plate, 26, text.Length);
            var cam = new CamEvents { Direction = Direction.In, Packet = new Packet(plate) };
            Assert.Equal("Entry, A123BC", cam.GetEventInfo());
        }
    }

    [Collection("SprParser")]
    public class ModeTests
    {
        class ById : IEqualityComparer<Level.AccessPoint>
        {
            public bool Equals(Level.AccessPoint a, Level.AccessPoint b) => a.Id == b.Id;
            public int GetHashCode(Level.AccessPoint a) => a.Id.GetHashCode();
        }

        static string row(params string[] fields) => string.Join("\x02", fields);

        [Fact]
        public void ModesFromLevelsAndControllerRules()
        {
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" } });
            SprParser.InitReaderTypes("ACS_READER");
            var config = new Msg("ACS_ROOT", "1", "INIT");
            config.SetParam("time_zones", row("1", "", "00:00:00", "23:59:59", "127"));
            config.SetParam("time_zones_ex_params_count", "0");
            config.SetParam("access_levels", row("10", "ACS_READER", "R1", "1", "0", "0", "0", "ACS_READER", "R2", "2", "0", "0", "0")
                + "\x01" + row("11", "ACS_READER", "R3", "3", "0", "0", "0"));
            config.SetParam("access_levels_ex_params_count", "0");
            config.SetParam("accounts", row("5", "Eve", "", "10", "", "1", "500", "", "0", "0", "", "", "", "Moss"));
            config.SetParam("accounts_params_count", "13");
            config.SetParam("accounts_ex_params_count", "1");
            SprParser.Get().ParseSPRConfig(config);

            Mode.InitTimeZoneCollections(SprParser.Get(), new ById());
            Assert.Equal(new[] { 0, 1, 2, 3 }, Mode.Mods.Select(m => m.TimezoneID).OrderBy(i => i).ToArray());
            var eve = User.GetUserByCard("1", "500");
            Assert.Equal(new[] { 1, 2 }, Mode.GetMods(eve).Select(m => m.TimezoneID).OrderBy(i => i).ToArray());

            // the last access point of zone 3 goes: the mode goes with it
            var changes = new List<ChangesType>();
            EventHandler<ModeChangeArgs> seen = (s, e) => changes.Add(e.TypeChanges);
            Mode.OnChangeMode += seen;
            try
            {
                var r3 = Mode.Mods.Single(m => m.TimezoneID == 3).Aps[0];
                Mode.ChangeAPs(new List<Tuple<ChangesType, Level.AccessPoint>> { Tuple.Create(ChangesType.APRemoved, r3) });
            }
            finally { Mode.OnChangeMode -= seen; }
            Assert.Equal(new[] { ChangesType.APRemoved, ChangesType.TZRemoved }, changes.ToArray());
            Assert.DoesNotContain(Mode.Mods, m => m.TimezoneID == 3);

            // controller rules: the rule named for zone 1 and the full-access rule
            var db = (DbConnection)Activator.CreateInstance(Type.GetType(
                "Mono.Data.Sqlite.SqliteConnection, Mono.Data.Sqlite, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756", true));
            db.ConnectionString = "Data Source=:memory:";
            db.Open();
            using (db)
            {
                var cmd = db.CreateCommand();
                cmd.CommandText = "create table ACCESSRULES(id int, name text); insert into ACCESSRULES values"
                    + "(4, 'DRAREREXFullAccess'), (7, '|ITVTZ1|R1'), (8, '|ITVTZ11|R9')";
                cmd.ExecuteNonQuery();
                var one = Mode.Mods.Single(m => m.TimezoneID == 1).UpdateMode(db, CancellationToken.None).Result;
                Assert.Equal(7, one.DataBaseID);
                Assert.Equal(4, Mode.Mods.Single(m => m.TimezoneID == 0).UpdateMode(db, CancellationToken.None).Result.DataBaseID);

                var rule = one.GetRuleConfig();
                Assert.Equal(7, rule.Table);
                Assert.Equal(new object[] { "1", "|ITVTZ1|", 0 }, rule.Values.ToArray());
                var bind = one.GetDevBinds(new[] { new SphinxAp { CoreId = "R1", ApId = 21 }, new SphinxAp { CoreId = "R9", ApId = 22 } }).Single();
                Assert.Equal(new object[] { 21, 7 }, bind.Values.ToArray());
            }
        }
    }
}
