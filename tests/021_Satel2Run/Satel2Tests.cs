using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using Satel2Run;
using Xunit;
using Panel = SatelPanel.Panel;

namespace Tests.Satel2
{
    /// <summary>
    /// The panel driver as Program joins it: SatelRoot with the core's messages in, the panel
    /// stand-in on a loopback port with the link encrypted. Partitions 1, 2; zones 1 (partition
    /// 1) and 3 (partition 2); output 1; the door of expander 0.
    /// </summary>
    [Collection("TreeBase")]
    public class Satel2Tests : IDisposable
    {
        static int s_run;
        readonly CoreProbe _core = new CoreProbe();
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Panel _panel = new Panel("secretkey123", "1111", true);
        readonly BlockingCollection<string> _printed = new BlockingCollection<string>();
        readonly SatelRoot _root;
        readonly string _id = (700 + Interlocked.Increment(ref s_run)).ToString();

        public Satel2Tests()
        {
            // Program's start sets the log up before the root is made.
            global::Satel2Run.Program.Log = log4net.LogManager.GetLogger(typeof(global::Satel2Run.Program));
            _panel.Print = s => _printed.Add(s);
            _listener.Start();
            new Thread(() => _panel.Serve(_listener)) { IsBackground = true }.Start();

            // xunit runs shadow copies: the SQLite provider's native library goes beside its copy, as
            // it stands beside the program. The driver's SQLite files go to "Satel2" beside its
            // assembly; a new file asks for a full send.
            var provider = Path.GetDirectoryName(typeof(System.Data.SQLite.SQLiteConnection).Assembly.Location);
            if (!File.Exists(Path.Combine(provider, "SQLite.Interop.dll")))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQLite.Interop.dll"), Path.Combine(provider, "SQLite.Interop.dll"));
            var folder = Path.Combine(Path.GetDirectoryName(typeof(SatelRoot).Assembly.Location), "Satel2");
            Directory.CreateDirectory(folder);
            File.Delete(Path.Combine(folder, "satel2_" + _id + ".db"));

            SprParser.Init(new Dictionary<int, string> { { 0, "surname" } }, null, null);
            SprParser.InitReaderTypes("SATEL2_GROUP", "SATEL2_DOOR", "SATEL2_TEMPLATE");
            _root = new SatelRoot("1");
            _root.SetMessageSender(_core);
            core("SATEL2_ROOT|1|INIT|dynamic=1|_states_delay=0");
            Assert.Equal("LINK_SET", state("SATEL2_ROOT", "1"));
        }

        public void Dispose()
        {
            _root.Release();
            _listener.Stop();
        }

        void start(string key = "secretkey123")
        {
            core("SATEL2|" + _id + "|INIT|parent_id=1|name=Panel|ip=127.0.0.1|port_tcp=" + ((IPEndPoint)_listener.LocalEndpoint).Port +
                 "|password=1111|_manage_users=1|_process_delay=20|_emulate_zone_violation_event=1|_emulate_output_event=1" +
                 "|_enable_encryption=1|_encryption_key=" + key + "|_count_of_children=6|_check_users_changed_interval=600" +
                 "|_check_users_changed_limit=10|_log_success_dynamic=1|_log_failed_dynamic=1|inherit_arm=1");
            core("SATEL2_GROUP|" + _id + ".1|INIT|parent_id=" + _id + ".1|name=Office");
            core("SATEL2_GROUP|" + _id + ".2|INIT|parent_id=" + _id + ".1|name=Store");
            core("SATEL2_ZONE|" + _id + ".1|INIT|parent_id=" + _id + ".1|name=Entrance");
            core("SATEL2_ZONE|" + _id + ".3|INIT|parent_id=" + _id + ".2|name=Store door");
            core("SATEL2_RELAY|" + _id + ".1|INIT|parent_id=" + _id + "|name=Siren");
            core("SATEL2_DOOR|" + _id + ".1|INIT|parent_id=" + _id + "|name=Door");
        }

        void started()
        {
            start();
            Assert.Equal("INTEGRA 64 v1.21 2020-11-05, ETHM-1 v2.05 2021-03-15", next("NORMAL", "SATEL2", "").GetParam("param0"));
            Assert.Equal("NORMAL_SECURED", state("SATEL2", _id));
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        Msg next(string action, string type, string child)
        {
            Msg m;
            do m = _core.Next(action); while (m.SourceType != type || m.SourceId != _id + child);
            return m;
        }

        string state(string type, string id)
        {
            Msg m;
            do m = _core.Next("SET_STATE"); while (m.GetParam("objtype") != type || m.GetParam("objid") != id);
            return m.GetParam("state");
        }

        /// <summary>The next line the panel prints that holds text (trimmed), within 20 s.</summary>
        string printed(string text)
        {
            string line;
            while (_printed.TryTake(out line, 60000))
                if (line.Contains(text)) return line.Trim();
            throw new TimeoutException("the panel printed no " + text);
        }

        [Fact]
        public void PanelConnectsOverTheEncryptedLinkAndZoneAndOutputChangesComeBack()
        {
            started();
            _panel.Operate("zone 1 1");
            next("VIOLATION", "SATEL2_ZONE", ".1");
            Assert.Equal("VIOLATED_ZONES", state("SATEL2_GROUP", _id + ".1"));
            Assert.Equal("VIOLATION", state("SATEL2_ZONE", _id + ".1"));

            _panel.Operate("output 1 1");
            next("ON", "SATEL2_RELAY", ".1");
            Assert.Equal("ON", state("SATEL2_RELAY", _id + ".1"));
        }

        [Fact]
        public void AWrongLinkKeyLeavesThePanelLost()
        {
            start("otherkey1234");
            Assert.Equal("LOST", state("SATEL2", _id));
        }

        [Fact]
        public void EventLogRecordsGoToTheirObjectsWithTheirText()
        {
            started();
            // A state change comes back only after the driver has read the log once (it keeps its newest record).
            _panel.Operate("zone 3 1");
            next("VIOLATION", "SATEL2_ZONE", ".3");
            _panel.Operate("event 99 11 1 0 Entrance violated");
            var msg = next("VIOLATION", "SATEL2_ZONE", ".1");
            Assert.Equal("Entrance violated", msg.GetParam("param0"));
            Assert.Equal("99", msg.GetParam("event_code"));
        }

        [Fact]
        public void AnEventsTimeOfReadingIsOnTheTwentyFourHourClock()
        {
            started();
            _panel.Operate("zone 3 1");
            next("VIOLATION", "SATEL2_ZONE", ".3");
            _panel.Operate("event 99 11 1 0 Entrance violated");
            var read = DateTime.ParseExact(next("VIOLATION", "SATEL2_ZONE", ".1").GetParam("time_of_reading"), "yyyy-MM-dd HH:mm:ss.fff", null);
            Assert.True((DateTime.Now - read).Duration() < TimeSpan.FromMinutes(10), "read at " + read);
        }

        [Fact]
        public void ArmingIsRefusedOverAViolatedZoneAndForcedArmingArms()
        {
            started();
            _panel.Operate("zone 1 1");
            next("VIOLATION", "SATEL2_ZONE", ".1");

            core("SATEL2_GROUP|" + _id + ".1|ARMING");
            Assert.Equal("ARMING Panel answer: Arming is not possible, but force arming is", next("CMD_FAIL", "SATEL2_GROUP", ".1").GetParam("param0"));

            core("SATEL2_GROUP|" + _id + ".1|FORCE_ARMING");
            next("CMD_DONE", "SATEL2_GROUP", ".1");
            Assert.Equal("armed partitions 1", printed("armed partitions"));
            Assert.Contains("ARM", state("SATEL2_GROUP", _id + ".1").Split('|'));
        }

        [Fact]
        public void OutputZoneAndDoorCommandsReachTheirElements()
        {
            started();
            core("SATEL2_RELAY|" + _id + ".1|MAKE_ON");
            next("CMD_DONE", "SATEL2_RELAY", ".1");
            Assert.Equal("outputs 1: on", printed("outputs"));

            core("SATEL2_ZONE|" + _id + ".3|BYPASSING");
            next("CMD_DONE", "SATEL2_ZONE", ".3");
            Assert.Equal("zones 3 bypassed", printed("zones"));
            Assert.Equal("BYPASS", state("SATEL2_ZONE", _id + ".3"));

            core("SATEL2_DOOR|" + _id + ".1|OPEN_DOOR");
            next("CMD_DONE", "SATEL2_DOOR", ".1");
            Assert.Equal("doors 0 opened", printed("doors"));
        }

        [Fact]
        public void HandleTroubleListsTheTroublesAndClearsTheirMemory()
        {
            started();
            // After the driver's first pass (its clock read also reads the basic status).
            _panel.Operate("zone 3 1");
            next("VIOLATION", "SATEL2_ZONE", ".3");
            _panel.Operate("trouble 1");
            Assert.Equal("NORMAL_SECURED|TROUBLE", state("SATEL2", _id));

            core("SATEL2|" + _id + "|HANDLE_TROUBLE");
            Assert.Equal("AC power trouble", next("TROUBLES_LIST", "SATEL2", "").GetParam("param0"));
            Assert.Equal("AC power trouble", next("TROUBLES_LIST_MEM", "SATEL2", "").GetParam("param0"));
            next("CMD_DONE", "SATEL2", "");
            printed("trouble memory cleared");
        }

        [Fact]
        public void SetClockSetsThePanelsClock()
        {
            started();
            core("SATEL2|" + _id + "|SET_CLOCK");
            next("CMD_DONE", "SATEL2", "");
            var set = DateTime.ParseExact(printed("clock set to").Substring("clock set to ".Length), "yyyy-MM-dd HH:mm:ss", null);
            Assert.InRange((DateTime.Now - set).TotalSeconds, -5, 30);
        }

        [Fact]
        public void ReadConfigCreatesThePanelsObjectsAndDeletesTheMissingOnes()
        {
            started();
            core("SATEL2|" + _id + "|READ_CONFIG");
            var created = new List<Msg>();
            Msg m;
            while ((m = _core.Next("UPDATE_OBJECT")).GetParam("objtype") != "SATEL2_LCD")
                created.Add(m);
            var smoke = created.Single(o => o.GetParam("objid") == _id + ".4" && o.GetParam("objtype") == "SATEL2_ZONE");
            Assert.Equal("Store smoke (" + _id + ".4)", smoke.GetParam("name"));
            Assert.Equal(_id + ".2", smoke.GetParam("parent_id"));
            Assert.Equal("satel2_firemcp", smoke.GetParam("_marker"));
            Assert.Equal("satel2_exp", created.Single(o => o.GetParam("objtype") == "SATEL2_EXPANDER").GetParam("_marker"));
            Assert.Equal(_id + ".1", created.Single(o => o.GetParam("objtype") == "SATEL2_DOOR").GetParam("objid"));
            var deleted = _core.Next("DELETE_OBJECT");
            Assert.Equal(_id + ".2", deleted.GetParam("objid"));
            Assert.Equal("SATEL2_OBJECT", deleted.GetParam("objtype"));
            Msg sync;
            do sync = next("SYNC_HARDWARE", "SATEL2", ""); while (sync.GetParam("param0") != "Configuration read finished");
        }

        [Fact]
        public void SendAccountsWritesTheUsersAndLeavesOutTheWrongOnes()
        {
            started();
            string far = DateTime.Now.AddDays(400).ToString("dd.MM.yyyy HH:mm:ss"), past = DateTime.Now.AddDays(-1).ToString("dd.MM.yyyy HH:mm:ss");
            core("SATEL2_TEMPLATE|" + _id + ".100|INIT|parent_id=" + _id + "|name=Rights|_user_rights=255|_user_type=1");
            core("SATEL2_ROOT|1|SETUP_LEVEL|level=3|READER.reader_id.count=3|READER.reader_type.0=SATEL2_GROUP|READER.reader_id.0=" + _id + ".2|READER.time_zone.0=*" +
                 "|READER.reader_type.1=SATEL2_DOOR|READER.reader_id.1=" + _id + ".1|READER.time_zone.1=*|READER.reader_type.2=SATEL2_TEMPLATE|READER.reader_id.2=" + _id + ".100|READER.time_zone.2=*");
            core("SATEL2_ROOT|1|SETUP_PERSON|person_id=21" + _id + "|name=Ann|pin=1234|level_id=3|card=1001|facility_code=0|expired=" + far);
            core("SATEL2_ROOT|1|SETUP_PERSON|person_id=22" + _id + "|name=Cy|pin=12|level_id=3");
            core("SATEL2_ROOT|1|SETUP_PERSON|person_id=23" + _id + "|name=Old|pin=4321|level_id=3|expired=" + past);
            core("SATEL2|" + _id + "|SEND_ACCOUNTS");
            next("CMD_START", "SATEL2", "");
            Assert.Equal("Wrong PIN of user 22" + _id + " (Cy): user not written", next("OPERATOR_MESSAGE", "SATEL2", "").GetParam("param0"));
            Msg done;
            do done = next("CMD_DONE", "SATEL2", ""); while (done.GetParam("param0") != "SEND_ACCOUNTS");

            _panel.Operate("users");
            var ann = printed("\"Ann\" pin");
            Assert.Contains("\"Ann\" pin 1234 partitions 0x00000002", ann);
            Assert.Contains("days 254 locks 01-00-00-00-00-00-00-00 card 1001", ann);
            Assert.Equal("users: 1", printed("users:"));
        }

        [Fact]
        public void ACardTakenFromAPersonIsTakenFromThePanel()
        {
            started();
            core("SATEL2_ROOT|1|SETUP_LEVEL|level=5|READER.reader_id.count=1|READER.reader_type.0=SATEL2_GROUP|READER.reader_id.0=" + _id + ".1|READER.time_zone.0=*");
            core("SATEL2_ROOT|1|SETUP_PERSON|person_id=25" + _id + "|name=Ann|pin=1234|level_id=5|card=1001|facility_code=0");
            core("SATEL2|" + _id + "|SEND_ACCOUNTS");
            Msg done;
            do done = next("CMD_DONE", "SATEL2", ""); while (done.GetParam("param0") != "SEND_ACCOUNTS");
            _panel.Operate("users");
            Assert.EndsWith("card 1001", printed("\"Ann\" pin"));

            core("SATEL2_ROOT|1|SETUP_PERSON|person_id=25" + _id + "|name=Ann|pin=1234|level_id=5");
            printed("created: \"Ann\"");
            _panel.Operate("users");
            Assert.EndsWith("card -", printed("\"Ann\" pin"));
        }

        [Fact]
        public void ATemporaryLevelThatBeginsWritesItsUser()
        {
            started();
            core("SATEL2|" + _id + "|SEND_ACCOUNTS");
            Msg done;
            do done = next("CMD_DONE", "SATEL2", ""); while (done.GetParam("param0") != "SEND_ACCOUNTS");

            core("SATEL2_ROOT|1|SETUP_LEVEL|level=4|READER.reader_id.count=1|READER.reader_type.0=SATEL2_GROUP|READER.reader_id.0=" + _id + ".1|READER.time_zone.0=*");
            string begin = DateTime.Now.AddSeconds(3).ToString("dd-MM-yy H:mm:ss"), end = DateTime.Now.AddHours(1).ToString("dd-MM-yy H:mm:ss");
            core("SATEL2_ROOT|1|SETUP_PERSON|person_id=24" + _id + "|name=Eve|pin=2468|level_id=,4|levels_times=4_" + begin + "*" + end);
            Assert.Contains("\"Eve\" partitions 0x00000001", printed("created: \"Eve\""));
        }

        [Fact]
        public void ASerialPanelAnswersItsCommandsAndASilentLineIsLost()
        {
            // Plain frames on ptys linked as COM21 (the panel stand-in) and COM22 (nothing), numbers
            // no other test uses: the driver's ports outlive the root. It opens COM<n> in the
            // working folder when it connects.
            var cwd = Environment.CurrentDirectory;
            using (var serial = new SerialPair(21))
            using (var silent = new SerialPair(22))
            {
                var panel = new Panel(null, "1111", true) { Print = s => _printed.Add(s) };
                new Thread(() => { try { panel.Serve(serial.Device); } catch (IOException) { } }) { IsBackground = true }.Start();
                try
                {
                    Environment.CurrentDirectory = serial.Folder;
                    core("SATEL2|" + _id + "|INIT|parent_id=1|name=Panel|conn_is_rs=1|port=21|ip=0.0.0.0|password=1111|_process_delay=20|_count_of_children=2");
                    core("SATEL2_GROUP|" + _id + ".1|INIT|parent_id=" + _id + ".1|name=Office");
                    core("SATEL2_ZONE|" + _id + ".1|INIT|parent_id=" + _id + ".1|name=Entrance");
                    Assert.Equal("INTEGRA 64 v1.21 2020-11-05, ETHM-1 v2.05 2021-03-15", next("NORMAL", "SATEL2", "").GetParam("param0"));
                    panel.Operate("zone 1 1");
                    core("SATEL2_GROUP|" + _id + ".1|ARMING");
                    Assert.Equal("ARMING Panel answer: Arming is not possible, but force arming is", next("CMD_FAIL", "SATEL2_GROUP", ".1").GetParam("param0"));
                    core("SATEL2_GROUP|" + _id + ".1|FORCE_ARMING");
                    next("CMD_DONE", "SATEL2_GROUP", ".1");
                    Assert.Equal("armed partitions 1", printed("armed partitions"));

                    // No answer: each try ends after its 6 s and the link is lost (Mono's 0-byte
                    // read used to wait for ever).
                    Environment.CurrentDirectory = silent.Folder;
                    core("SATEL2|9" + _id + "|INIT|parent_id=1|name=Silent|conn_is_rs=1|port=22|ip=0.0.0.0|password=1111|_count_of_children=0");
                    Assert.Equal("LOST", state("SATEL2", "9" + _id));
                }
                finally
                {
                    Environment.CurrentDirectory = cwd;
                }
            }
        }

        [Fact]
        public void NetworkTestFindsThePanelsPortOpen()
        {
            started();
            core("SATEL2|" + _id + "|CHECK_NETWORK");
            Msg port;
            do port = next("SYS_MSG", "SATEL2", ""); while (!port.GetParam("param0").StartsWith("Port"));
            Assert.Equal("Port " + ((IPEndPoint)_listener.LocalEndpoint).Port + " is open", port.GetParam("param0"));
            next("CMD_DONE", "SATEL2", "");
        }
    }
}
