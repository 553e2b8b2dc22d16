using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using DRAREREX.Misc;
using JaldeRen;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using QuadeDor;
using RalsalioTerminal;
using Xunit;

namespace Tests.Ralsalio
{
    /// <summary>The RalsalioLite driver as Program joins it: core messages in, the terminal stand-in on loopback TCP.</summary>
    public abstract class RalsalioBase : IDisposable
    {
        const string S1 = "\x01", S2 = "\x02";
        protected readonly CoreProbe _core = new CoreProbe();
        readonly BlockingCollection<string> _printed = new BlockingCollection<string>();
        protected readonly Terminal _terminal;
        readonly RalsalioRoot _root;
        protected readonly string _rootId = "r" + Guid.NewGuid().ToString("N");

        protected RalsalioBase(int capacity)
        {
            _terminal = new Terminal(capacity) { Print = _printed.Add };
            _terminal.Start(0);
            var program = typeof(RalsalioRoot).Assembly.GetType("QuadeDor.Program");
            SprParser.Init(new Dictionary<int, string> { { 0, "morpholite_fingerprint" }, { 1, "surname" } }, null, null);
            SprParser.InitReaderTypes("MORPHOLITE_SRV");
            _root = new RalsalioRoot(_rootId, (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                program.GetMethod("createChild", BindingFlags.NonPublic | BindingFlags.Static)));
            _root.SetMessageSender(_core);
            var finger = Convert.ToBase64String(Encoding.UTF8.GetBytes("[{\"FingerprintTemplate\":\"AQI=\",\"FingerprintNumber\":7,\"TemplateNumber\":true,\"BioStatus\":0,\"TemplateType\":0}]"));
            core("MORPHOLITE|" + _rootId + "|INIT|time_zones=1" + S2 + S2 + "08:00:00" + S2 + "18:00:00" + S2 + "127|time_zones_ex_params_count=0" +
                "|access_levels=10" + S2 + "MORPHOLITE_SRV" + S2 + "11" + S2 + "1" + S2 + "0" + S2 + "0" + S2 + "0|access_levels_ex_params_count=0" +
                "|departments=7" + S2 + "Staff" + S2 + "0" + S2 + S2 + "|departments_params_count=5|departments_ex_params_count=0" +
                "|accounts=" + string.Join(S2, "5", "Eve", "", "10", "", "1", "500", "", "0", "0", "", "", "", finger, "Moss") + S1 +
                string.Join(S2, "6", "Bob", "", "10", "", "1", "600", "", "0", "0", "", "", "", "", "Hart") + "|accounts_params_count=13|accounts_ex_params_count=2");
            core("MORPHOLITE_SRV|11|INIT|parent_id=" + _rootId + "|name=T1|ip=127.0.0.1|port=" + _terminal.Port +
                "|timeout_open_door=1|acs_dynamic=1|ralsalio_type=0|check_clear_log=0|gpi0=3|enable_general_purpose=1|min_duration=50");
            Assert.Equal("Connection established", sys());
            // The start-up configuration (access schedules enforced) is written on the first link.
            Assert.Equal("Configuration written to the terminal", sys());
            // The first log poll takes the log's size as its start; once the second one is asked
            // for, later records are reported.
            printed("call transaction_log_get_status");
            printed("call transaction_log_get_status");
        }

        public void Dispose()
        {
            _root.Release();
            _terminal.Stop();
            using (var key = Registry.LocalMachine.OpenSubKey(DRAREREXRegInfo.DRAREREXRegKey + "\\RalsalioLite", true))
                key?.DeleteValue(_rootId + ".11offset", false);
        }

        protected void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        protected string sys() { return _core.Next("SYSTEM_MESSAGE").GetParam("param0"); }

        /// <summary>Skips system messages up to the one with this text.</summary>
        protected void sys(string text) { while (sys() != text) { } }

        /// <summary>The next line the terminal stand-in prints that starts with prefix, within 30 s.</summary>
        protected string printed(string prefix)
        {
            string line;
            while (_printed.TryTake(out line, 30000))
                if (line.StartsWith(prefix)) return line;
            throw new TimeoutException("terminal printed no " + prefix);
        }
    }

    [Collection("TreeBase")]
    public class RalsalioTests : RalsalioBase
    {
        public RalsalioTests() : base(1000) { }

        [Fact]
        public void WriteSprPutsSchedulesAndUsersWithTheirTemplatesOnTheTerminal()
        {
            core("MORPHOLITE_SRV|11|WRITE_SPR");
            Assert.Equal("Writing the access configuration started", sys());
            Assert.Equal("Writing the access configuration finished", sys());
            Assert.Equal("schedule 1 periods 1", printed("schedule"));
            Assert.Equal("schedule 58 periods 1", printed("schedule"));
            var users = new[] { printed("user "), printed("user ") };
            Assert.Contains("user 5 Eve schedule 1 templates 1", users);
            Assert.Contains("user 6 Bob schedule 1 templates 0", users);
        }

        [Fact]
        public void ReadUserSendsTheTerminalsPersonsWithTheirFingerprints()
        {
            core("MORPHOLITE_SRV|11|WRITE_SPR");
            printed("user ");
            printed("user ");
            core("MORPHOLITE_SRV|11|READ_USER");
            var department = _core.Next("UPDATE_OBJECT");
            Assert.Equal("8", department.GetParam("objid"));
            var persons = new[] { _core.Next("UPDATE_OBJECT"), _core.Next("UPDATE_OBJECT") };
            var eve = Array.Find(persons, p => p.GetParam("name") == "Eve");
            Assert.Equal("8", eve.GetParam("parent_id"));
            var templates = JArray.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(eve.GetParam("morpholite_fingerprint"))));
            Assert.Equal(7, (int)templates[0]["FingerprintNumber"]);
            Assert.Equal("AQI=", (string)templates[0]["FingerprintTemplate"]);
        }

        [Fact]
        public void LogRecordsBecomeEventsAndStates()
        {
            _terminal.AddEvent(Transaction_log_action_code.tlac_user_control_successful, "5");
            Assert.Equal("5", _core.Next("ACCESS_IN").GetParam("param1"));
            _terminal.AddEvent(Transaction_log_action_code.tlac_door_forced_open, null);
            // a link lost and found again on a busy machine reports its states first
            string state;
            do state = _core.Next("SET_STATE").GetParam("state"); while (state != "CONNECTED|CRACKED");
            core("MORPHOLITE_SRV|11|PROCESS_ALARM");
            // HELD and CRACKED are removed one after the other, each with its state message.
            _core.Next("SET_STATE");
            Assert.Equal("CONNECTED", _core.Next("SET_STATE").GetParam("state"));
        }

        [Fact]
        public void OpenDoorPulsesTheRelay()
        {
            core("MORPHOLITE_SRV|11|OPEN_DOOR");
            Assert.Equal("Door open command sent", sys());
            Assert.Equal("Door opened", sys());
            Assert.Equal("The door is closed", sys());
        }

        [Fact]
        public void WrittenConfigurationIsReadBack()
        {
            core("MORPHOLITE_SRV|11|WRITE_CFG");
            Assert.Equal("Configuration written to the terminal", sys());
            core("MORPHOLITE_SRV|11|READ_CFG");
            var update = _core.Next("UPDATE_OBJECT");
            Assert.Equal("3", update.GetParam("gpi0"));
            Assert.Equal("1", update.GetParam("enable_general_purpose"));
        }

        [Fact]
        public void OpenDoorLongSwitchesTheTimeOverrideMode()
        {
            core("MORPHOLITE_SRV|11|OPEN_DOOR_LONG");
            core("MORPHOLITE_SRV|11|READ_CFG");
            Assert.Equal("1", _core.Next("UPDATE_OBJECT").GetParam("enable_time_override_mode"));
            core("MORPHOLITE_SRV|11|NORMAL_MODE");
            core("MORPHOLITE_SRV|11|READ_CFG");
            Assert.Equal("0", _core.Next("UPDATE_OBJECT").GetParam("enable_time_override_mode"));
        }

        [Fact]
        public void SyncTimeSetsTheTerminalClock()
        {
            core("MORPHOLITE_SRV|11|SYNC_TIME");
            Assert.Equal("Time set on the terminal", sys());
            Assert.StartsWith("clock " + DateTime.Now.ToString("yyyy-MM-dd"), printed("clock"));
        }

        [Fact]
        public void ClearLogEmptiesTheTerminalsLog()
        {
            _terminal.AddEvent(Transaction_log_action_code.tlac_tamper_detected, null);
            core("MORPHOLITE_SRV|11|CLEAR_LOG");
            _core.Next("LOGS_ALL_DELETE");
            Assert.Equal("call transaction_log_delete_all", printed("call transaction_log_delete"));
        }

        [Fact]
        public void ACaptureSessionReturnsTheEnrolledTemplates()
        {
            core("MORPHOLITE_SRV|11|EXT_SESSION_START|ext_session=s1");
            core("MORPHOLITE_SRV|11|START_CAPTURE|ext_session=s1|count_fingerprint=4|first_fingerprint=1");
            for (int i = 0; i < 4; i++)
                Assert.Equal("80%", _core.Next("CAPTURE_DONE").GetParam("quality"));
            core("MORPHOLITE_SRV|11|GET_CAPTURE_RESULT|ext_session=s1");
            var result = _core.Next("CAPTURE_RESULT");
            Assert.Equal("s1", result.GetParam("ext_session"));
            var templates = JArray.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(result.GetParam("second_template"))));
            Assert.Equal(4, templates.Count);
            Assert.Equal(4, (int)templates[3]["FingerprintNumber"]);
        }

        [Fact]
        public void AnotherSessionEndingLeavesTheOwnersCapture()
        {
            core("MORPHOLITE_SRV|11|EXT_SESSION_START|ext_session=s1");
            core("MORPHOLITE_SRV|11|EXT_SESSION_START|ext_session=s2");
            core("MORPHOLITE_SRV|11|EXT_SESSION_END|ext_session=s2");
            core("MORPHOLITE_SRV|11|START_CAPTURE|ext_session=s1|count_fingerprint=1|first_fingerprint=1");
            Assert.Equal("80%", _core.Next("CAPTURE_DONE").GetParam("quality"));
        }

        [Fact]
        public void APersonAddedOrDeletedInTheCoreFollowsOnTheTerminal()
        {
            core("MORPHOLITE|" + _rootId + "|SETUP_PERSON|person_id=9|name=Cy|parent_id=7|facility_code=1|card=900|level_id=10|surname=Lane");
            Assert.Equal("user 9 Cy schedule 1 templates 0", printed("user "));
            core("MORPHOLITE|" + _rootId + "|SETUP_DELPERSON|person_id=9|core_reassign=0");
            Assert.Equal("call user_DB_delete_records", printed("call user_DB_delete_records"));
        }

        [Fact]
        public void CommandsAreRefusedWhileTheTerminalIsUnreachable()
        {
            core("MORPHOLITE_SRV|11|SET_PARAMS|parent_id=" + _rootId + "|name=T1|ip=127.0.0.1|port=1|timeout_open_door=1");
            sys("Connection lost");
            core("MORPHOLITE_SRV|11|OPEN_DOOR");
            Assert.Equal("Command not sent: no connection to the terminal", sys());
        }
    }

    /// <summary>A terminal with room for one user.</summary>
    [Collection("TreeBase")]
    public class RalsalioSmallTerminalTests : RalsalioBase
    {
        public RalsalioSmallTerminalTests() : base(1) { }

        [Fact]
        public void WriteSprStoresOnlyWhatFitsAndSaysSo()
        {
            core("MORPHOLITE_SRV|11|WRITE_SPR");
            Assert.Equal("Writing the access configuration started", sys());
            Assert.Equal("Not enough space on the terminal: capacity 1, users 2", sys());
        }
    }
}
