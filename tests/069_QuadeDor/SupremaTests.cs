using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.suprema_run.Devices;
using SharpHandlers;
using Xunit;

namespace Tests.Suprema
{
    /// <summary>
    /// The terminal driver as Program joins it: its root with Program's child factory and person
    /// fields, the terminal SDK stand-in compiled into it, and stubs/BioStarSdk's simulated
    /// terminals (1001 BioEntry Plus at the address, 2002 XPass and 3003 XStation behind it).
    /// </summary>
    [Collection("TreeBase")]
    public class SupremaTests : IDisposable, IMessageSender
    {
        const string S1 = "\x01", S2 = "\x02";
        const int _port = 5069;
        readonly string _id = new Random().Next(100000, 999999).ToString();
        readonly BlockingCollection<Msg> _sent = new BlockingCollection<Msg>();
        readonly BlockingCollection<string> _printed = new BlockingCollection<string>();
        readonly Process _terminal;
        readonly SupremaRoot _root;

        public SupremaTests()
        {
            _terminal = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} 1001:BioEntryPlus 2002:XPass 3003:XStation",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BioStarTerminal.exe"), _port))
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            Task.Run(() => { string line; while ((line = _terminal.StandardOutput.ReadLine()) != null) _printed.Add(line); });
            printed("terminals listening");

            var program = typeof(SupremaRoot).Assembly.GetType("QuadeDor.suprema_run.Program");
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" }, { 1, "patronymic" }, { 2, "suprema_template" }, { 3, "suprema_security_level" }, { 4, "suprema_bypass_card" } },
                null, new List<string> { "surname", "patronymic", "suprema_template", "suprema_fingerprints", "suprema_security_level", "suprema_bypass_card" });
            SprParser.InitReaderTypes(new[] { "SUPREMA_HOST", "SUPREMA_SLAVE" });
            _root = new SupremaRoot("1", (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                program.GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static)));
            _root.SetMessageSender(this);

            core("SUPREMA|1|INIT" + config());
            wait("1", "CHECK_INITS");
            core("SUPREMA_HOST|" + _id + "|INIT|parent_id=1|_ip=127.0.0.1|_port=" + _port + "|_autoreconnect=1|_autoreconnect_time=2|_type=1|_id=1001" +
                "|_write_user_option=1|_write_data_option=2|_ignore_users_never_access_level=0|_support_actuality_users=0");
            core("SUPREMA_HOST_DOOR|" + _id + "1|INIT|parent_id=" + _id + "|_id=0");
            core("SUPREMA_SLAVE|" + _id + "2|INIT|parent_id=" + _id + "|_type=3|_id=2002|_write_user_option=0|_write_data_option=0");
            core("SUPREMA_SLAVE|" + _id + "3|INIT|parent_id=" + _id + "|_type=5|_id=3003|_write_user_option=0|_write_data_option=0");
            core("SUPREMA|1|INITS_PASSED");
            wait(_id, "NORMAL_LINK");
        }

        public void Dispose()
        {
            _root.Release();
            foreach (var child in _root.FindAllChildren<SupremaSlave>(true))
                child.Release();
            _terminal.Kill();
            _terminal.WaitForExit();
            _terminal.Dispose();
        }

        public int SendMsg(ref Msg msg)
        {
            _sent.Add(new Msg(msg.ToString()));
            return 0;
        }

        void core(string text) { var msg = new Msg(text); CoreProbe.OffTestThread(() => _root.OnMessage(ref msg)); }

        void terminal(string line) { _terminal.StandardInput.WriteLine(line); }

        /// <summary>The next message of this object with this action, within 30 s (others are skipped).</summary>
        Msg wait(string id, string action)
        {
            Msg msg;
            while (_sent.TryTake(out msg, 30000))
                if (msg.SourceId == id && msg.Action == action) return msg;
            throw new TimeoutException("no " + action + " of " + id);
        }

        /// <summary>The next line the terminals print that contains text, within 30 s.</summary>
        string printed(string text)
        {
            string line;
            while (_printed.TryTake(out line, 30000))
                if (line.Contains(text)) return line;
            throw new TimeoutException("the terminals printed no " + text);
        }

        static string account(string id, string name, string level, string card, string pin, string security, string bypass)
        {
            return string.Join(S2, id, name, "", level, "", "7", card, pin, "0", "0", "", "", "", "Doe", "", "", security, bypass);
        }

        /// <summary>Two time zones, two levels on the host, two persons (Bob on level 11 with a bypass card).</summary>
        string config()
        {
            return "|time_zones=" + string.Join(S2, "1", "", "08:00:00", "18:00:00", "127") + S1 + string.Join(S2, "2", "", "00:00:00", "23:59:00", "127") +
                "|time_zones_ex_params_count=0|access_levels=" + string.Join(S2, "10", "SUPREMA_HOST", _id, "1", "0", "0", "0") + S1 +
                string.Join(S2, "11", "SUPREMA_HOST", _id, "2", "0", "0", "0") + "|access_levels_ex_params_count=0" +
                "|accounts=" + account("5", "Eve", "10", "1001", "1234", "0", "0") + S1 + account("6", "Bob", "11", "1002", "", "2", "1") +
                "|accounts_params_count=13|accounts_ex_params_count=5";
        }

        [Fact]
        public void WriteUsersPutsSchedulesGroupsAndUsersOnTheTerminal()
        {
            core("SUPREMA|1|WRITE_USERS" + config());
            Assert.Equal("Written: time zones 2, access levels 2, users 2, fingerprints 0", wait(_id, "WRITE_USERS_SUCESS").GetParam("param0"));
            Assert.Contains("Time Zone 1: 0:480-1080;1:480-1080", printed("schedule 1 written"));
            Assert.EndsWith("Access Level 11: 1001:2", printed("access group 2 written"));
            // Bob: level 11 is device group 2, security level index 2 is Low (262), bypass card
            Assert.Contains("card=7/1002 bypass=1 groups=0xFFFFFF02 admin=0 security=262", printed("user 1 enrolled"));
            Assert.Contains("pin=1234 card=7/1001 bypass=0 groups=0xFFFFFF01", printed("user 2 enrolled"));
        }

        [Fact]
        public void PersonChangesFollowOnTheTerminal()
        {
            core("SUPREMA|1|WRITE_USERS" + config());
            wait(_id, "WRITE_USERS_SUCESS");
            core("SUPREMA|1|SETUP_PERSON|person_id=7|name=Ann|parent_id=|level_id=10|levels_times=|facility_code=9|card=3003|pin=77|is_locked=0" +
                "|is_apb=0|begin=|expired=|area_id=|surname=Lee|suprema_security_level=4|suprema_bypass_card=0|suprema_fingerprints=");
            Assert.Equal("\"Ann Lee\"(ID: 7 Cards: (9)3003)", wait(_id, "ADD_USER_SUCCESS").GetParam("param0"));
            Assert.Contains("pin=77 card=9/3003 bypass=0 groups=0xFFFFFF01 admin=0 security=264", printed("user 3 enrolled"));
            core("SUPREMA|1|SETUP_DELPERSON|person_id=5|core_reassign=0");
            wait(_id, "DELETE_USER_SUCCESS");
            printed("user 2 deleted");
        }

        [Fact]
        public void TerminalEventsReachTheirObjects()
        {
            core("SUPREMA|1|WRITE_USERS" + config());
            wait(_id, "WRITE_USERS_SUCESS");
            terminal("event 0x78 1 0x2F");
            var denied = wait(_id, "0x78");
            Assert.Equal("Verify: card; \"Bob Doe\"(ID: 6 Cards: (7)1002)", denied.GetParam("param0"));
            Assert.Equal("6", denied.GetParam("param1"));
            terminal("event 0x27");
            wait(_id, "ACCESS_IN");
            terminal("event @3003 0x99 4");
            wait(_id + "3", "0x99");

            core("SUPREMA_HOST_DOOR|" + _id + "1|OPEN");
            wait(_id + "1", "ON_SUCCESS");
            printed("door 0 opened");
            wait(_id + "1", "OPENED");
        }

        [Fact]
        public void AFingerOnlyVerificationIsNamedSo()
        {
            core("SUPREMA|1|WRITE_USERS" + config());
            wait(_id, "WRITE_USERS_SUCESS");
            terminal("event 0x78 1 0x2B");
            Assert.Equal("Verify: fingerprint; \"Bob Doe\"(ID: 6 Cards: (7)1002)", wait(_id, "0x78").GetParam("param0"));
        }

        [Fact]
        public void APersonChangeOnAnXStationKeepsItsName()
        {
            // Bob on level 12 of the XStation 3003
            var level = S1 + string.Join(S2, "12", "SUPREMA_SLAVE", _id + "3", "2", "0", "0", "0") + "|access_levels_ex_params_count";
            core("SUPREMA|1|WRITE_USERS" + config().Replace("|access_levels_ex_params_count", level)
                .Replace(account("6", "Bob", "11", "1002", "", "2", "1"), account("6", "Bob", "12", "1002", "", "2", "1")));
            wait(_id + "3", "WRITE_USERS_SUCESS");
            Assert.Contains("name=Bob pin=", printed("terminal 3003: user 1 enrolled"));
            core("SUPREMA|1|SETUP_PERSON|person_id=6|name=Rob|parent_id=|level_id=12|levels_times=|facility_code=7|card=1002|pin=|is_locked=0" +
                "|is_apb=0|begin=|expired=|area_id=|surname=Doe|suprema_security_level=2|suprema_bypass_card=1|suprema_fingerprints=");
            wait(_id + "3", "UPDATE_USER_SUCCESS");
            Assert.Contains("name=Rob pin=", printed("terminal 3003: user 1 enrolled"));
        }

        [Fact]
        public void AGrantedAccessNamesItsPerson()
        {
            core("SUPREMA|1|WRITE_USERS" + config());
            wait(_id, "WRITE_USERS_SUCESS");
            terminal("event 0x37 2");
            var granted = wait(_id, "ACCESS_IN");
            Assert.Equal("\"Eve Doe\"(ID: 5 Cards: (7)1001)", granted.GetParam("param0"));
            Assert.Equal("5", granted.GetParam("param1"));
        }

        [Fact]
        public void CardAndFingerprintAreReadAtTheTerminal()
        {
            core("SUPREMA_HOST|" + _id + "|BEGIN_READ_CARD");
            terminal("card 4242 12");
            var card = wait(_id, "CARD_READ_SUCCESS");
            Assert.Equal("4242", card.GetParam("card"));
            Assert.Equal("12", card.GetParam("facility_code"));

            core("SUPREMA_HOST|" + _id + "|EXT_SESSION_START|ext_session=s1");
            wait(_id, "PEXT_SESSION_ACCEPTED");
            core("SUPREMA_HOST|" + _id + "|EXT_SESSION_START|ext_session=s2");
            Assert.Equal("s2", wait(_id, "PEXT_SESSION_REJECTED").GetParam("ext_session"));
            core("SUPREMA_HOST|" + _id + "|PEXT_FINGERPRINTS_CAPTURE|ext_session=s1|capture_mode=1|operation_session_guid=g0");
            Assert.Equal("Not supported", wait(_id, "PEXT_FINGERPRINTS_CAPTURE_FAIL").GetParam("error"));
            core("SUPREMA_HOST|" + _id + "|PEXT_FINGERPRINTS_CAPTURE|ext_session=s1|capture_mode=0|operation_session_guid=g1");
            terminal("finger thumb");
            var capture = wait(_id, "PEXT_FINGERPRINTS_CAPTURE_SUCCESS");
            Assert.Equal("g1", capture.GetParam("operation_session_guid"));
            Assert.Equal(384, Convert.FromBase64String(capture.GetParam("template.0")).Length);
        }

        [Fact]
        public void LinkLossIsReportedAndReconnected()
        {
            // a host made after INITS_PASSED connects on its parameters (its INIT waits for the root)
            var host = "|parent_id=1|_ip=127.0.0.1|_port=" + (_port + 100) + "|_autoreconnect=0|_autoreconnect_time=2|_type=1|_id=9";
            core("SUPREMA_HOST|" + _id + "9|INIT" + host);
            core("SUPREMA_HOST|" + _id + "9|SET_PARAMS" + host);
            Assert.Equal("The socket is closed", wait(_id + "9", "LOST_LINK").GetParam("param0"));
            core("SUPREMA_HOST|" + _id + "9|RECONNECT");
            Assert.Equal("Cannot connect to the terminal", wait(_id + "9", "RECONNECT_FAIL").GetParam("param0"));

            terminal("drop");
            Assert.Equal("The channel is closed", wait(_id, "LOST_LINK").GetParam("param0"));
            wait(_id, "AUTORECONNECT_SUCCESS");
            wait(_id, "NORMAL_LINK");
        }

        [Fact]
        public void SlaveCommandsAndEventReadsRunOnTheirTerminal()
        {
            core("SUPREMA_SLAVE|" + _id + "3|LOCK");
            wait(_id + "3", "LOCK_SUCCESS");
            printed("terminal 3003: disabled for 300 s");
            core("SUPREMA_SLAVE|" + _id + "2|LOCK");
            Assert.Equal("Not supported", wait(_id + "2", "LOCK_FAIL").GetParam("param0"));

            terminal("event @2002 0x55");
            wait(_id + "2", "0x55");
            core("SUPREMA|1|GET_EVENTS_DEVICE|date_time_begin=bad|date_time_end=2030-01-01 00:00:00|get_events_type=SUPREMA_SLAVE|get_events_id=" + _id + "2");
            Assert.Equal("Command GET_EVENTS failed. Invalid param \"date_time_begin\"", wait("1", "SYSTEM_MESSAGE").GetParam("param0"));
            core("SUPREMA|1|GET_EVENTS_DEVICE|date_time_begin=2020-01-01 00:00:00|date_time_end=2040-01-01 00:00:00|get_events_type=SUPREMA_SLAVE|get_events_id=" + _id + "2");
            Assert.Equal("Command GET_EVENTS succeeded", wait(_id + "2", "SYSTEM_MESSAGE").GetParam("param0"));
            wait(_id + "2", "0x55");
        }

        [Fact]
        public void ImportFromTheVendorDatabaseNeedsItsIndexField()
        {
            core("SUPREMA|1|IMPORT_USERS_FROM_DB|server_address=127.0.0.1|department_id=7");
            Assert.Equal("Users import started", wait("1", "SYSTEM_MESSAGE").GetParam("param0"));
            Assert.Equal("Users import failed: not found \"db_index_field\"", wait("1", "SYSTEM_MESSAGE").GetParam("param0"));
        }
    }
}
