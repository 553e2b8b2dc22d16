extern alias lenelog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using lenelog::QuadeDor;
using Newtonsoft.Json.Linq;
using SharpHandlers;
using Xunit;

namespace Tests.Lenelog
{
    /// <summary>
    /// The bridge as Program joins it, against the server stand-in (stubs/OpenAccessServer) over
    /// HTTPS on 127.0.0.1:6051 with a certificate made for the run (tests/Shared/HttpsCertificate).
    /// </summary>
    [Collection("TreeBase")]
    public class OpenAccessServerTests : IDisposable, IMessageSender
    {
        const int PORT = 6051;
        readonly List<Msg> _sent = new List<Msg>();
        readonly HttpsCertificate _certificate = new HttpsCertificate(PORT);
        readonly OpenAccessServer.Server _server;
        readonly Root _root;

        public OpenAccessServerTests()
        {
            _server = new OpenAccessServer.Server(PORT, JObject.Parse(@"{
              'users': { 'admin': '' },
              'LNL_Panel': [ { 'ID': 1, 'PanelID': 1, 'Name': 'Panel one', 'IsOnline': true, 'HardwareStatus': 1 }, { 'ID': 2, 'PanelID': 2, 'Name': 'Panel two', 'IsOnline': false, 'HardwareStatus': 0 } ],
              'LNL_Reader': [ { 'PanelID': 1, 'ReaderID': 1, 'Name': 'Door A', 'HardwareStatus': 1 }, { 'PanelID': 1, 'ReaderID': 2, 'Name': 'Door B', 'HardwareStatus': 97 } ],
              'Lnl_OnBoardRelay': [ { 'PanelID': 1, 'ID': 5, 'DeviceID': 0, 'Name': 'Siren', 'HardwareStatus': 0 } ],
              'Lnl_OffBoardRelay': [ { 'PanelID': 1, 'ID': 7, 'DeviceID': 9, 'Name': 'Gate', 'HardwareStatus': 0 } ],
              'Lnl_IntrusionZone': [ { 'PanelID': 1, 'ID': 8, 'DeviceID': 10, 'Name': 'Hall zone', 'HardwareStatus': 1 } ],
              'Lnl_IntrusionArea': [ { 'PanelID': 1, 'ID': 3, 'AreaNumber': 12, 'Name': 'Office area', 'HardwareStatus': 1 } ],
              'method_events': {
                'Lnl_OffBoardRelay.Activate': { 'event_type': 5, 'event_subtype': 1, 'alarm_name': 'Relay activated' },
                'Lnl_IntrusionZone.Bypass': { 'event_type': 6, 'event_subtype': 1, 'alarm_name': 'Zone bypassed' },
                'Lnl_IntrusionArea.Arm': { 'event_type': 6, 'event_subtype': 2, 'alarm_name': 'Area armed' }
              },
              'Lnl_TimeZone': [ { 'ID': 3, 'Name': 'Work hours' }, { 'ID': 4, 'Name': 'Night' } ],
              'Lnl_TimeZoneInterval': [ { 'ID': 1, 'TimezoneID': 3, 'StartTime': '2000-01-01T08:00:00', 'EndTime': '2000-01-01T17:00:00', 'Monday': true, 'Friday': true },
                                        { 'ID': 2, 'TimezoneID': 4, 'StartTime': '2000-01-01T22:00:00', 'EndTime': '2000-01-01T23:59:00', 'Sunday': true } ],
              'Lnl_AccessLevel': [ { 'ID': 1, 'Name': 'Staff' }, { 'ID': 2, 'Name': 'Guards' } ],
              'Lnl_Cardholder': [ { 'ID': 1, 'FIRSTNAME': 'Ann', 'LASTNAME': 'Lee' }, { 'ID': 2, 'FIRSTNAME': 'Bob', 'LASTNAME': 'Kim' } ],
              'Lnl_Badge': [ { 'BADGEKEY': 1, 'ID': 1001, 'PERSONID': 1 }, { 'BADGEKEY': 2, 'ID': 1002, 'PERSONID': 2 } ]
            }"));
            _server.Start();

            var program = typeof(Root).Assembly.GetType("QuadeDor.Program");
            program.GetMethod("initAccessDatabase", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            _root = new Root("1", (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                program.GetMethod("createChild", BindingFlags.NonPublic | BindingFlags.Static)));
            _root.SetMessageSender(this);
        }

        public void Dispose()
        {
            _root.Release();
            _server.Stop();
            _certificate.Dispose();
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        Msg wait(string action, Func<Msg, bool> match)
        {
            var until = DateTime.Now.AddSeconds(30);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(m => m.Action == action && match(m));
                    if (found != null) { _sent.Remove(found); return found; }
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero),
                        "no " + action + "; sent: " + string.Join(" / ", _sent.Select(m => m.ToString())));
                }
        }

        const string S1 = "\x01", S2 = "\x02";

        /// <summary>
        /// The root's INIT with the core's access database: level 10 "Staff" linked to the server's
        /// level 1, level 11 "Night shift" (reader 1 in time zone 2, reader 2 always) not linked;
        /// persons 5 Moss and 6 Hart not linked, 7 Lee linked to cardholder 1.
        /// </summary>
        static string initWithAccessDatabase(string dynamic)
        {
            string person(string id, string name, string level, string elrevexId, string surname) =>
                string.Join(S2, id, name, "", level, "", "", "", "", "0", "0", "", "", "", elrevexId, surname, "", "", "", "");
            return "LENELOG|1|INIT|server=127.0.0.1|server_port=6051|login=admin|password=|guid=|acs_dynamic=" + dynamic +
                "|time_zones=|time_zones_ex_params_count=1" +
                "|access_levels=" + string.Join(S2, "10", "1", "Staff", "LENELOG_READER", "1.1.1", "1", "0", "0", "0") + S1 +
                string.Join(S2, "11", "", "Night shift", "LENELOG_READER", "1.1.1", "2", "0", "0", "0", "LENELOG_READER", "1.1.2", "*", "0", "0", "0") +
                "|access_levels_ex_params_count=2|departments=|departments_params_count=5|departments_ex_params_count=0" +
                "|accounts=" + person("5", "Moss", "11", "", "Eve") + S1 + person("6", "Hart", "11", "", "Bob") + S1 + person("7", "Lee", "10", "1", "Ann") +
                "|accounts_params_count=13|accounts_ex_params_count=6";
        }

        JObject[] instances(string type, Func<JObject, bool> match)
        {
            lock (_server) return _server.Instances(type).Cast<JObject>().Where(match).ToArray();
        }

        [Fact]
        public void WriteAcsDbAddsTheUnlinkedLevelsAndPersonsToTheServer()
        {
            core(initWithAccessDatabase("0"));
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "OpenAccess session created successfuly");
            core("LENELOG|1|WRITE_ACS_DB|");
            var level = wait("UPDATE_OBJECT", m => m.GetParam("objtype") == "LEVEL" && m.GetParam("objid") == "11");
            wait("UPDATE_OBJECT", m => m.GetParam("objtype") == "PERSON" && m.GetParam("objid") == "5");
            var hart = wait("UPDATE_OBJECT", m => m.GetParam("objtype") == "PERSON" && m.GetParam("objid") == "6");

            // the new level with its two readers; the linked level and person are not added again
            var nightShift = instances("Lnl_AccessLevel", l => (string)l["Name"] == "Night shift").Single();
            Assert.Equal(level.GetParam("elrevex_id"), (string)nightShift["ID"]);
            Assert.Equal(2, instances("Lnl_AccessLevelReaderAssignment", a => (string)a["AccessLevelID"] == (string)nightShift["ID"]).Length);
            Assert.Single(instances("Lnl_AccessLevel", l => (string)l["Name"] == "Staff"));
            Assert.Equal("Bob", (string)instances("Lnl_Cardholder", c => (string)c["ID"] == hart.GetParam("elrevex_id")).Single()["FIRSTNAME"]);
            Assert.Single(instances("Lnl_Cardholder", c => (string)c["LASTNAME"] == "Lee"));
        }

        [Fact]
        public void DynamicChangesOfLevelsAndPersonsReachTheServer()
        {
            core(initWithAccessDatabase("1"));
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "OpenAccess session created successfuly");

            // a new level and a new person are added and linked in the core
            core("LENELOG|1|SETUP_LEVEL|level=20|elrevex_id=|name=Cleaners|READER.reader_id.count=1|READER.reader_type.0=LENELOG_READER|READER.reader_id.0=1.1.2|READER.time_zone.0=1");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "Access Level Cleaners added");
            var cleaners = instances("Lnl_AccessLevel", l => (string)l["Name"] == "Cleaners").Single();
            Assert.Equal("3", (string)instances("Lnl_AccessLevelReaderAssignment", a => (string)a["AccessLevelID"] == (string)cleaners["ID"] && (string)a["ReaderID"] == "2").Single()["TimezoneID"]);
            // a time zone linked to the server's time zone 4 goes by that id
            core("LENELOG|1|SETUP_TIMEZONE|time_zone=7|elrevex_id=4|INTERVAL.days.count=0");
            core("LENELOG|1|SETUP_LEVEL|level=21|elrevex_id=|name=Guards2|READER.reader_id.count=1|READER.reader_type.0=LENELOG_READER|READER.reader_id.0=1.1.2|READER.time_zone.0=7");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "Access Level Guards2 added");
            var guards = instances("Lnl_AccessLevel", l => (string)l["Name"] == "Guards2").Single();
            Assert.Equal("4", (string)instances("Lnl_AccessLevelReaderAssignment", a => (string)a["AccessLevelID"] == (string)guards["ID"]).Single()["TimezoneID"]);
            core("LENELOG|1|SETUP_PERSON|person_id=30|name=Stone|level_id=20|elrevex_id=|surname=Jo|phone=777");
            var stone = wait("UPDATE_OBJECT", m => m.GetParam("objtype") == "PERSON" && m.GetParam("objid") == "30").GetParam("elrevex_id");
            Assert.Equal("777", (string)instances("Lnl_Cardholder", c => (string)c["ID"] == stone).Single()["PHONE"]);

            // a linked person changed, then a linked person removed
            core("LENELOG|1|SETUP_PERSON|person_id=7|name=Lee|level_id=10|elrevex_id=1|surname=Anna");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "Cardholder Lee updated");
            Assert.Equal("Anna", (string)instances("Lnl_Cardholder", c => (string)c["ID"] == "1").Single()["FIRSTNAME"]);
            core("LENELOG|1|SETUP_PERSON|person_id=30|name=Stone|level_id=20|elrevex_id=" + stone + "|surname=Jo|phone=777");
            core("LENELOG|1|SETUP_DELPERSON|person_id=30|core_reassign=0");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "Cardholder Stone removed");
            Assert.Empty(instances("Lnl_Cardholder", c => (string)c["ID"] == stone));
        }

        [Fact]
        public void ReleaseStopsTheSubscriptionOnTheServer()
        {
            var log = new List<string>();
            _server.OnLog += t => { lock (log) { log.Add(t); Monitor.PulseAll(log); } };
            core("LENELOG|1|INIT|server=127.0.0.1|server_port=6051|login=admin|password=|guid=|acs_dynamic=0");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "Events bridge connection established");
            _root.Release();
            lock (log)
                while (!log.Contains("hub StopSubscription"))
                    Assert.True(Monitor.Wait(log, 30000), "no StopSubscription; log: " + string.Join(" / ", log));
        }

        [Fact]
        public void PanelRelayZoneAndAreaCommandsReachTheServerAndTheirEventsComeBack()
        {
            core("LENELOG|1|INIT|server=127.0.0.1|server_port=6051|login=admin|password=|guid=|acs_dynamic=0");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "Events bridge connection established");
            core("LENELOG|1|READ_CONFIG|");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0").StartsWith("Configuration read."));
            List<Msg> created;
            lock (_sent) created = _sent.Where(m => m.Action == "CREATE_OBJECT").ToList();
            foreach (var m in created.Where(m => m.GetParam("objtype") == "LENELOG_PANEL").Concat(created.Where(m => m.GetParam("objtype") != "LENELOG_PANEL")))
                core($"{m.GetParam("objtype")}|{m.GetParam("objid")}|INIT|parent_id={m.GetParam("parent_id")}|name={m.GetParam("name")}|api_data={m.GetParam("api_data")}");

            core("LENELOG_PANEL|1.1|SET_CLOCK");
            wait("SYSTEM_MESSAGE", m => m.SourceId == "1.1" && m.GetParam("param0") == "Command 'SetClock' executed");
            core("LENELOG_PANEL|1.1|UPDATE_STATUS");
            wait("SET_STATE", m => m.GetParam("objid") == "1.1" && m.GetParam("state") == "LINK_OK");

            // the relay is activated on the server, says so, and reads back active when its panel's status is updated
            core("LENELOG_OFFBRELAY|1.1.7|ACTIVATE");
            var relayEvent = wait("EVENT050001", m => m.SourceId == "1.1.7");
            Assert.Equal("Relay activated", relayEvent.GetParam("param0"));
            Assert.Equal("1", (string)instances("Lnl_OffBoardRelay", r => (string)r["ID"] == "7").Single()["HardwareStatus"]);
            core("LENELOG_PANEL|1.1|UPDATE_STATUS");
            wait("SET_STATE", m => m.GetParam("objid") == "1.1.7" && m.GetParam("state") == "ACTIVE");

            core("LENELOG_INTR_ZONE|1.1.8|BYPASS");
            wait("EVENT060001", m => m.SourceId == "1.1.8");
            Assert.True((bool)instances("Lnl_IntrusionZone", z => (string)z["ID"] == "8").Single()["Bypassed"]);

            // arm type 8 does not exist: not sent; type 3 is
            core("LENELOG_INTR_AREA|1.1.3|ARM_8");
            core("LENELOG_INTR_AREA|1.1.3|ARM_3");
            wait("EVENT060002", m => m.SourceId == "1.1.3");
            Assert.Equal("3", (string)instances("Lnl_IntrusionArea", a => (string)a["ID"] == "3").Single()["ArmType"]);
            lock (_server.Executed) Assert.Single(_server.Executed, e => e.StartsWith("Lnl_IntrusionArea.Arm"));

            // the panel's link lost, pushed by the hub
            _server.Raise(JObject.Parse("{'business_event_class':'hardware_event','timestamp':1700000000000,'event_type':4,'event_subtype':76,'controller_id':1,'device_id':0,'subdevice_id':0,'alarm_id':9,'alarm_name':'Communications Lost'}"));
            wait("SET_STATE", m => m.GetParam("objid") == "1.1" && m.GetParam("state") == "LINK_LOST");
        }

        [Fact]
        public void ConnectsOverHttpsAndReadsTheConfiguration()
        {
            core("LENELOG|1|INIT|server=127.0.0.1|server_port=6051|login=admin|password=|guid=|acs_dynamic=0");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "OpenAccess session created successfuly");
            core("LENELOG|1|READ_CONFIG|");
            var done = wait("SYSTEM_MESSAGE", m => m.GetParam("param0").StartsWith("Configuration read."));
            var created = new List<Msg>();
            lock (_sent) created.AddRange(_sent.Where(m => m.Action == "CREATE_OBJECT"));
            Assert.Contains(created, m => m.ToString().Contains("Panel one"));
            Assert.Contains(created, m => m.ToString().Contains("Door B"));
        }

        [Fact]
        public void ImportBringsTimeZonesLevelsAndCardholdersStageByStage()
        {
            core("LENELOG|1|INIT|server=127.0.0.1|server_port=6051|login=admin|password=|guid=|acs_dynamic=0");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "OpenAccess session created successfuly");
            core("LENELOG|1|IMPORT|import_mode=4");
            wait("CHECK_IMPORT", m => m.GetParam("import_status") == "1" && m.GetParam("import_created") == "2");
            var zone = wait("CREATE_OBJECT", m => m.GetParam("objtype") == "TIME_ZONE" && m.GetParam("name") == "OnGuard. Work hours");
            Assert.Equal("08:00:00", zone.GetParam("INTERVAL.time1.0"));
            Assert.Equal("17", zone.GetParam("INTERVAL.days.0"));   // Monday 1 + Friday 16
            // a second IMPORT while one runs is refused
            core("LENELOG|1|IMPORT|import_mode=4");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "OnGuard import already in progress.");

            core("LENELOG|1|IMPORT_PASSED|import_mode=4|import_status=1");
            wait("CHECK_IMPORT", m => m.GetParam("import_status") == "2" && m.GetParam("import_created") == "2");
            wait("CREATE_OBJECT", m => m.GetParam("objtype") == "LEVEL" && m.GetParam("name") == "OnGuard. Guards");
            core("LENELOG|1|IMPORT_PASSED|import_mode=4|import_status=2");
            wait("CHECK_IMPORT", m => m.GetParam("import_status") == "3");
            wait("CREATE_OBJECT", m => m.GetParam("objtype") == "DEPARTMENT" && m.GetParam("elrevex_id") == "9999");
            // the core creates the department and hands its setup on; cardholders without a department go there
            core("DEPARTMENT|12|SETUP_DEPARTMENT|department=12|name=OnGuard default department|elrevex_id=9999");
            core("LENELOG|1|IMPORT_PASSED|import_mode=4|import_status=3");
            wait("CHECK_IMPORT", m => m.GetParam("import_status") == "4" && m.GetParam("import_created") == "2");
            var person = wait("CREATE_OBJECT", m => m.GetParam("objtype") == "PERSON" && m.GetParam("name") == "Kim");
            Assert.Equal("12", person.GetParam("parent_id"));
            Assert.Equal("Bob", person.GetParam("surname"));
            core("LENELOG|1|IMPORT_PASSED|import_mode=4|import_status=4");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "Import completed");
        }

        /// <summary>READ_CONFIG, then the core's INIT of each created object, panels first.</summary>
        List<Msg> readConfig()
        {
            core("LENELOG|1|INIT|server=127.0.0.1|server_port=6051|login=admin|password=|guid=|acs_dynamic=0");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "OpenAccess session created successfuly");
            core("LENELOG|1|READ_CONFIG|");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0").StartsWith("Configuration read."));
            List<Msg> created;
            lock (_sent) created = _sent.Where(m => m.Action == "CREATE_OBJECT").ToList();
            foreach (var m in created.Where(m => m.GetParam("objtype") == "LENELOG_PANEL").Concat(created.Where(m => m.GetParam("objtype") != "LENELOG_PANEL")))
                core($"{m.GetParam("objtype")}|{m.GetParam("objid")}|INIT|parent_id={m.GetParam("parent_id")}|name={m.GetParam("name")}|api_data={m.GetParam("api_data")}");
            return created;
        }

        [Fact]
        public void ImportedLevelSkipsTheReaderWhoseTimeZoneIsNotLinked()
        {
            readConfig();
            // time zone 4 is on the server but not linked in the core
            _server.Instances("Lnl_AccessLevelReaderAssignment").Add(JObject.Parse("{ 'AccessLevelID': 2, 'PanelID': 1, 'ReaderID': 1, 'TimezoneID': 4 }"));
            _server.Instances("Lnl_AccessLevelReaderAssignment").Add(JObject.Parse("{ 'AccessLevelID': 2, 'PanelID': 1, 'ReaderID': 2, 'TimezoneID': 2 }"));
            core("LENELOG|1|IMPORT|import_mode=2");
            wait("CHECK_IMPORT", m => m.GetParam("import_status") == "1");
            core("LENELOG|1|IMPORT_PASSED|import_mode=2|import_status=1");
            wait("CHECK_IMPORT", m => m.GetParam("import_status") == "2");
            var guards = wait("CREATE_OBJECT", m => m.GetParam("objtype") == "LEVEL" && m.GetParam("name") == "OnGuard. Guards");
            Assert.Equal("1", guards.GetParam("READER.reader_id.count"));
            Assert.Equal("1.1.2", guards.GetParam("READER.reader_id.0"));
            Assert.Equal("*", guards.GetParam("READER.time_zone.0"));
        }

        [Fact]
        public void ReaderModeCommandsSetTheModeOnTheServer()
        {
            var doorA = readConfig().First(m => m.GetParam("name").Contains("Door A")).GetParam("objid");
            core("LENELOG_READER|" + doorA + "|MODE_CARD");
            wait("SYSTEM_MESSAGE", m => m.SourceId == doorA && m.GetParam("param0") == "Method 'SetMode' executed");
            Assert.Equal("1", (string)instances("LNL_Reader", r => (string)r["ReaderID"] == "1").Single()["Mode"]);
        }

        [Fact]
        public void ReaderReactsAndHardwareEventsOfTheHubReachTheCore()
        {
            core("LENELOG|1|INIT|server=127.0.0.1|server_port=6051|login=admin|password=|guid=|acs_dynamic=0");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0") == "OpenAccess session created successfuly");
            core("LENELOG|1|READ_CONFIG|");
            wait("SYSTEM_MESSAGE", m => m.GetParam("param0").StartsWith("Configuration read."));
            // the core creates what was asked for and hands each object its INIT, parents first
            List<Msg> created;
            lock (_sent) created = _sent.Where(m => m.Action == "CREATE_OBJECT").ToList();
            foreach (var m in created.Where(m => m.GetParam("objtype") == "LENELOG_PANEL").Concat(created.Where(m => m.GetParam("objtype") == "LENELOG_READER")))
                core($"{m.GetParam("objtype")}|{m.GetParam("objid")}|INIT|parent_id={m.GetParam("parent_id")}|name={m.GetParam("name")}|api_data={m.GetParam("api_data")}");
            var doorB = created.First(m => m.GetParam("name").Contains("Door B")).GetParam("objid");

            core("LENELOG_READER|" + doorB + "|OPEN_DOOR");
            wait("SYSTEM_MESSAGE", m => m.SourceId == doorB && m.GetParam("param0") == "Method 'OpenDoor' executed");
            lock (_server.Executed) Assert.Contains(_server.Executed, e => e.Contains("OpenDoor") && e.Contains("\"ReaderID\":2"));

            // a granted access on reader 2 of panel 1, pushed by the hub once the subscription stands
            var until = DateTime.Now.AddSeconds(30);
            Msg access = null;
            while (access == null && DateTime.Now < until)
            {
                _server.Raise(JObject.Parse("{'business_event_class':'hardware_event','timestamp':1700000000000,'event_type':0,'event_subtype':0,'controller_id':1,'device_id':2,'subdevice_id':0,'alarm_id':7,'alarm_name':'Access Granted'}"));
                lock (_sent) { Monitor.Wait(_sent, 1000); access = _sent.FirstOrDefault(m => m.Action == "ACCESS_IN"); }
            }
            Assert.NotNull(access);
            Assert.Equal(doorB, access.SourceId);
            Assert.Equal("7", access.GetParam("alarm_id"));
        }
    }
}
