using System;
using System.Linq;
using DRAREREX.Misc;
using Lorroto;
using Xunit;

namespace Tests.Lorroto
{
    /// <summary>
    /// The gateway as Program joins it (HidController, the core's messages in), VertX.DLL standing in
    /// (stubs/VertX): a V1000 with V100/V200/V300 boards and a V2000, both announced and connected.
    /// </summary>
    public class LorrotoTests : IDisposable
    {
        const string V1000 = "00:06:8E:47:00:01", V2000 = "00:06:8E:47:00:02";
        const char S1 = '\x01', S2 = '\x02';
        readonly CoreProbe _core = new CoreProbe();
        readonly HidController _hid = new HidController("1");

        public LorrotoTests()
        {
            _hid.SetMessageSender(_core);
            core("HID|1|INIT|listen_port=6047|status_check_interval=600|config_timeout=5|dynamic=1");
            _core.Next("SEND_ACCESS_DATA");
            core("HID_V1000|1.1|INIT|mac=47:00:01|dynamic=1|parent_id=1");
            core("HID_V2000|1.1|INIT|mac=47:00:02|dynamic=1|parent_id=1");
            core("HID_V1000_V100|1.1.1|INIT|parent_id=1.1|address=1|door_behaviour=0");
            core("HID_V1000_V200|1.1.2|INIT|parent_id=1.1|address=2");
            core("HID_V1000_V300|1.1.3|INIT|parent_id=1.1|address=3");
            core("HID_V1000_V100_READER|1.1.1.1|INIT|parent_id=1.1.1|is_right=0|time_zone=1");
            core("HID_V1000_V100_DOOR|1.1.1.1|INIT|parent_id=1.1.1|is_right=0|normal_gat=500|rex_ud_option=01");
            core("HID_V2000_READER|1.1.1|INIT|parent_id=1.1|is_right=0|time_zone=2");
            core("HID_V1000_V200_IN|1.1.2.1|INIT|parent_id=1.1.2|address=1|enabled=1");
            core("HID_V1000_V300_RELAY|1.1.3.1|INIT|parent_id=1.1.3|address=1|timer_value=75");
            core("HID_V1000_RELAY|1.1.1|INIT|parent_id=1.1|address=1");
            _core.Next("STATE_DISCONNECT");
            vertx("controller " + V1000 + " V1000 0:V100 1:V200 2:V300");
            vertx("controller " + V2000 + " V2000 0:V100");
            vertx("connect " + V1000);
            vertx("connect " + V2000);
            next("STATE_CONNECTED", "HID_V2000");
        }

        public void Dispose() { _hid.Release(); }

        void core(string text) { var msg = new Msg(text); _hid.OnMessage(ref msg); }

        static void vertx(string line) { Assert.StartsWith("ok", VertXDLL.Execute(line)); }

        static VertXDLL.Controller device(string mac) { return VertXDLL.Controllers[mac]; }

        Msg next(string action, string type) { Msg msg; do msg = _core.Next(action); while (msg.SourceType != type); return msg; }

        /// <summary>The action from both controllers, in the order the driver goes through them.</summary>
        void fromBoth(string action)
        {
            Assert.Equal(new[] { "HID_V1000", "HID_V2000" }, new[] { _core.Next(action).SourceType, _core.Next(action).SourceType }.OrderBy(t => t));
        }

        static string accessData()
        {
            var tz = string.Join(S1.ToString(), string.Join(S2.ToString(), "1", "", "08:00:00", "18:00:00", "159"),
                string.Join(S2.ToString(), "2", "", "00:00:00", "23:59:00", "127"));
            var levels = string.Join(S1.ToString(), string.Join(S2.ToString(), "5", "HID_V1000_V100_READER", "1.1.1.1", "1", "0", "0", "0", "HID_V2000_READER", "1.1.1", "2", "0", "0", "0"));
            var accounts = string.Join(S1.ToString(), string.Join(S2.ToString(), "11", "Ann", "", "5", "", "10", "1001", "1234", "0", "0", "", "", ""),
                string.Join(S2.ToString(), "12", "Bob", "", "5", "", "10", "1002", "", "0", "1", "01.01.2026 00:00:00", "31.12.2027 23:59:59", ""),
                string.Join(S2.ToString(), "", "NoId", "", "5", "", "10", "1003", "", "0", "0", "", "", ""));
            var holidays = string.Join(S1.ToString(), "01-01-2027", "25-12-2026", "notadate");
            return "time_zones=" + tz + "|access_levels=" + levels + "|accounts=" + accounts + "|holidays=" + holidays;
        }

        [Fact]
        public void AccessDataIsWrittenToTheControllersByWriteScm()
        {
            core("HID|1|ACCESS_DATA|" + accessData());
            core("HID|1|WRITE_SCM");
            fromBoth("SUCCESS");
            var c = device(V1000);
            // the person without an id and the date that is none are left out
            Assert.Equal(new[] { "11", "12" }, c.Cards.Keys.ToArray());
            Assert.Equal(2, c.Files["/mnt/flash/TaskConfig/Holidays"].Split('\n').Length);
            // schedule 1: Monday-Friday, not on holidays (bit 7); schedule 2 every day and on holidays
            var schedules = c.Files["/mnt/flash/TaskConfig/Schedules"];
            Assert.Contains("i 1 4 0 8 0 0 18 0 0", schedules);
            Assert.Contains("h 1 1 0 0 0 0 0 0 0", schedules);
            Assert.Contains("h 2 1 0 0 0 0 23 59 0", schedules);
            // level 5 is access group 1 on each: its reader there (unique id) in that reader's schedule
            Assert.Matches(@"^1 \d+ 1$", c.Files["/mnt/flash/TaskConfig/AccessGroups"].Trim());
            Assert.Matches(@"^1 \d+ 2$", device(V2000).Files["/mnt/flash/TaskConfig/AccessGroups"].Trim());
        }

        [Fact]
        public void SetupPersonUpdatesTheDynamicControllers()
        {
            core("HID|1|ACCESS_DATA|" + accessData());
            core("HID|1|SETUP_PERSON|person_id=13|level_id=5|facility_code=10|card=1004|is_locked=0");
            Assert.StartsWith("n 0 1004 ", device(V2000).Cards["13"]);
            core("HID|1|SETUP_DELPERSON|person_id=13|level_id=5|facility_code=10|card=1004|core_reassign=1");
            Assert.True(device(V1000).Cards.ContainsKey("13"));
            core("HID|1|SETUP_PERSON|person_id=13|level_id=5|facility_code=10|card=1004|is_locked=1");
            Assert.False(device(V1000).Cards.ContainsKey("13"));
            // a person without an id makes no card (and no crash)
            core("HID|1|SETUP_PERSON|name=nobody|facility_code=10|card=1009");
            Assert.DoesNotContain(device(V1000).Cards.Values, l => l.Contains(" 1009 "));
        }

        [Fact]
        public void WriteConfigWritesTheBoardsEeprom()
        {
            device(V2000).Commands.Clear();
            core("HID|1|WRITE_CONFIG");
            fromBoth("CONFIG_WRITE_END");
            var v1000 = device(V1000);
            lock (v1000)
            {
                // door 1 grant time 500 ms in 25 ms steps, low byte first; the V300 relay timer
                Assert.Contains("eeprom 0 0022 1400", string.Join(";", v1000.Commands));
                Assert.Equal(3, v1000.Memory["2:" + 0x22]);
            }
            // the V2000's own board takes the V2000's parameters: its EEPROM mark is written too
            lock (device(V2000)) Assert.Contains("eeprom 0 7700 FF", device(V2000).Commands);
        }

        [Fact]
        public void ReadConfigCreatesTheObjectsFound()
        {
            core("HID|1|READ_CFG");
            var v300 = _core.Next("CREATE_OBJECT");
            while (v300.GetParam("objtype") != "HID_V1000_V300") v300 = _core.Next("CREATE_OBJECT");
            Assert.Equal("1.1", v300.GetParam("parent_id"));
            var relays = 0;
            for (var m = _core.Next("CREATE_OBJECT"); m.GetParam("objtype") != "HID_V1000_V300_IN"; m = _core.Next("CREATE_OBJECT"))
                if (m.GetParam("objtype") == "HID_V1000_V300_RELAY") relays++;
            Assert.Equal(12, relays);
            _core.Next("CONFIG_READ_END");
        }

        [Fact]
        public void ReaderTwoWrittenToTheBoardReadsBack()
        {
            core("HID_V1000_V100_READER|1.1.1.2|INIT|parent_id=1.1.1|is_right=1|reader_type=5|alive_time=7");
            core("HID|1|WRITE_CONFIG");
            fromBoth("CONFIG_WRITE_END");
            core("HID|1|READ_CFG");
            var readers = new System.Collections.Generic.List<Msg>();
            for (var m = _core.Next("CREATE_OBJECT"); readers.Count < 2; m = _core.Next("CREATE_OBJECT"))
                if (m.GetParam("objtype") == "HID_V1000_V100_READER") readers.Add(m);
            Assert.Equal("5", readers[1].GetParam("reader_type"));
            Assert.Equal("7", readers[1].GetParam("alive_time"));
        }

        [Fact]
        public void TimeResetAndRestartReachTheListedControllers()
        {
            core("HID|1|SET_TIME|OBJECTS.type.count=1|OBJECTS.id.0=1.1|OBJECTS.type.0=HID_V2000");
            next("SUCCESS", "HID_V2000");
            Assert.NotEqual(string.Empty, device(V2000).Time);
            core("HID|1|RESET_COMM|OBJECTS.type.count=1|OBJECTS.id.0=1.1|OBJECTS.type.0=HID_V1000");
            lock (device(V1000)) Assert.Contains("reset thread", device(V1000).Commands);
            // no task given: nothing restarted; then task 2 (access) on both
            core("HID|1|RESTART_TASK|controller_task=0|OBJECTS.type.count=1|OBJECTS.id.0=1.1|OBJECTS.type.0=HID_V1000");
            core("HID|1|RESTART_TASK|controller_task=2|OBJECTS.type.count=2|OBJECTS.id.0=1.1|OBJECTS.type.0=HID_V1000|OBJECTS.id.1=1.1|OBJECTS.type.1=HID_V2000");
            next("RS_ACCESS", "HID_V1000");
            lock (device(V1000)) Assert.Single(device(V1000).Commands, "restart task 2");
        }

        [Fact]
        public void PollingReportsABoardInputInAlarm()
        {
            vertx("input " + V1000 + " 1 00 00 03 00 00 00");
            core("HID|1|SET_PARAMS|listen_port=6047|status_check_interval=10|config_timeout=5|dynamic=1");
            var alarm = next("STATE_ALARM", "HID_V1000_V200_IN");
            Assert.Equal("1.1.2.1", alarm.SourceId);
        }

        [Fact]
        public void RelayReactAndUnknownRelay()
        {
            core("HID_V1000_RELAY|1.1.1|TURN_ON");
            lock (device(V1000)) Assert.Equal(1, device(V1000).Outputs[32][0]);
            // a V300 has twelve relays: a thirteenth object is deleted
            core("HID_V1000_V300_RELAY|1.1.3.13|INIT|parent_id=1.1.3|address=13");
            Assert.Equal("1.1.3.13", _core.Next("DELETE_OBJECT").GetParam("objid"));
        }
    }
}
