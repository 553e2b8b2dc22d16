extern alias melnonex;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using SharpHandlers;
using Xunit;

namespace Tests.Melnonex
{
    /// <summary>
    /// The MELNONEX driver as Program joins it: its Root with Program's child factory and person fields, the
    /// network SDK stand-in compiled into it, and stubs/MelnonexSdk's controller (MelnonexDevice.exe, two doors)
    /// on a free port.
    /// </summary>
    [Collection("TreeBase")]
    public class MelnonexTests : IDisposable, IMessageSender
    {
        const string S1 = "\x01", S2 = "\x02";
        readonly List<Msg> _sent = new List<Msg>();
        readonly BlockingCollection<string> _printed = new BlockingCollection<string>();
        readonly Process _device;
        readonly TreeBase _root;
        readonly int _port;
        readonly string _guid = Guid.NewGuid().ToString();

        public MelnonexTests()
        {
            var assembly = typeof(melnonex::NetSDKCS.NETClient).Assembly;
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" }, { 1, "patronymic" }, { 2, "melnonex_fingerprints" } });
            SprParser.InitTimeZoneExParams(new Dictionary<int, string> { { 0, "name" } });
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                assembly.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _root = (TreeBase)Activator.CreateInstance(assembly.GetType("QuadeDor.Root"), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { "1", creator }, null);
            _root.SetMessageSender(this);

            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            _port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            _device = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --password secret --serial SN0001 --doors 2",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MelnonexDevice.exe"), _port))
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            Task.Run(() => { string line; while ((line = _device.StandardOutput.ReadLine()) != null) _printed.Add(line); });
            printed("controller SN0001");

            core("MELNONEX_ROOT|1|INIT" + spr());
            core("MELNONEX_AC_CONTROLLER|10|INIT|parent_id=1|ip=127.0.0.1|port=" + _port + "|login=admin|password=secret|guid=" + _guid + "|spr_dynamic=1");
            wait("10", "SET_STATE", "DISCONNECTED");
        }

        public void Dispose()
        {
            _root.Release();
            if (!_device.HasExited) _device.Kill();
            _device.WaitForExit(5000);
            _device.Dispose();
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        void device(string line) { _device.StandardInput.WriteLine(line); }

        /// <summary>Waits (30 s at most) for a message not waited for yet: this action of this object, with this
        /// state (SET_STATE) or param0.</summary>
        Msg wait(string id, string action, string value = null, int seconds = 30)
        {
            return wait(id, new[] { action }, value, seconds);
        }

        Msg wait(string id, string[] actions, string value = null, int seconds = 30)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(m => actions.Contains(m.Action) && (m.SourceId == id || m.GetParam("objid") == id) &&
                        (value == null || m.GetParam(m.Action == "SET_STATE" ? "state" : "param0").StartsWith(value)));
                    if (found != null) { _sent.Remove(found); return found; }
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero),
                        string.Format("no {0} {1} {2}; got {3}", id, string.Join("/", actions), value, string.Join("; ", _sent.Select(m => m.ToString()))));
                }
        }

        /// <summary>The next line the controller prints that contains text, within 30 s.</summary>
        string printed(string text)
        {
            string line;
            while (_printed.TryTake(out line, 30000))
                if (line.Contains(text)) return line;
            throw new TimeoutException("the controller printed no " + text);
        }

        /// <summary>A time zone, a level with both doors, two persons with cards (Eve 0xABCDEF, Bob 0x1234, Bob locked).</summary>
        static string spr()
        {
            return "|time_zones=" + string.Join(S2, "1", "", "Day", "00:00:00", "23:59:00", "127") + "|time_zones_ex_params_count=1" +
                "|access_levels=" + string.Join(S2, "20", "MELNONEX_DOOR", "11", "1", "0", "0", "0", "MELNONEX_DOOR", "12", "1", "0", "0", "0") +
                "|access_levels_ex_params_count=0|departments=|departments_params_count=5|departments_ex_params_count=0" +
                "|accounts=" + string.Join(S2, "5", "Eve", "", "20", "", "0", "11259375", "", "0", "0", "", "", "", "Moss", "", "") + S1 +
                string.Join(S2, "6", "Bob", "", "20", "", "0", "4660", "", "1", "0", "", "", "", "Hart", "", "") +
                "|accounts_params_count=13|accounts_ex_params_count=3";
        }

        void enable()
        {
            core("MELNONEX_AC_CONTROLLER|10|ENABLE_OBJ");
            wait("10", "SET_STATE", "CONNECTED");
            core("MELNONEX_DOOR|11|INIT|parent_id=10|number=0");
            core("MELNONEX_DOOR|12|INIT|parent_id=10|number=1");
            wait("11", "SET_STATE", "CLOSE");
            wait("12", "SET_STATE", "CLOSE");
            // Commands are refused ("No connection to the controller") until the session's job queue is up (after the
            // missed logs are read). The probe is a door's command no test sends next: an object runs one command of an
            // action at a time and frees it only after its COMMAND_DONE.
            var until = DateTime.Now.AddSeconds(30);
            while (true)
            {
                core("MELNONEX_DOOR|11|GET_SETTINGS");
                var answer = wait("11", new[] { "COMMAND_DONE", "COMMAND_FAIL" }, "Read the door settings");
                if (answer.Action == "COMMAND_DONE") return;
                Assert.Equal("Read the door settings: No connection to the controller", answer.GetParam("param0"));
                Assert.True(DateTime.Now < until, "the controller's job queue is not up");
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void EnableLogsInReportsTheDeviceAndCreatesItsDoors()
        {
            core("MELNONEX_AC_CONTROLLER|10|ENABLE_OBJ");
            Assert.Equal("SN0001", wait("10", "UPDATE_OBJECT").GetParam("serial"));
            Assert.Equal("2", wait("10", "UPDATE_OBJECT").GetParam("num_access_ctrl"));
            wait("10", "SET_STATE", "CONNECTED");
            lock (_sent)
                Assert.Equal(new[] { "0", "1" }, _sent.Where(m => m.Action == "CREATE_OBJECT" && m.GetParam("objtype") == "MELNONEX_DOOR")
                    .Select(m => m.GetParam("number")).OrderBy(n => n));
            printed("linked");
        }

        [Fact]
        public void ControllerEventsReachTheirDoors()
        {
            enable();
            device("door 0 open");
            wait("11", "SET_STATE", "OPEN");
            device("card 0 00ABCDEF");
            Assert.Equal("11259375", wait("11", "NOT_ACCESS").GetParam("card"));
            device("alarm breakin 1");
            wait("12", "BREAK_IN");
            wait("12", "SET_STATE", "BREAK_IN");
        }

        [Fact]
        public void CommandsRunOnTheController()
        {
            enable();
            core("MELNONEX_AC_CONTROLLER|10|SYNC_TIME");
            wait("10", "COMMAND_STARTED", "Set the controller clock");
            wait("10", "COMMAND_DONE", "Set the controller clock");
            printed("< time ");
            core("MELNONEX_DOOR|11|OPEN");
            printed("< door 0 open");
            core("MELNONEX_DOOR|12|GET_SETTINGS");
            Assert.Equal("3000", wait("12", "UPDATE_OBJECT").GetParam("unlock_hold"));
            wait("12", "COMMAND_DONE", "Read the door settings");
        }

        [Fact]
        public void ALostLinkComesBackAndWhatHappenedMeanwhileIsReadFromTheLogs()
        {
            enable();
            device("drop");
            printed("unlinked"); // the drop's, so that the one waited for below is the disable's
            wait("10", "SET_STATE", "DISCONNECTED");
            wait("10", "SET_STATE", "CONNECTED");
            core("MELNONEX_AC_CONTROLLER|10|DISABLE_OBJ");
            printed("unlinked");
            device("card 0 00000777");
            device("alarm breakin 1");
            printed("kept alarm");
            core("MELNONEX_AC_CONTROLLER|10|ENABLE_OBJ");
            wait("10", "SET_STATE", "CONNECTED");
            var missed = wait("11", "NOT_ACCESS");
            Assert.Equal("1911", missed.GetParam("card"));
            Assert.Equal("CARD", missed.GetParam("emMethod"));
            wait("12", "BREAK_IN");
        }
        [Fact]
        public void WriteUsersPutsTheScheduleAndTheUnlockedUsersOnTheController()
        {
            enable();
            core("MELNONEX_AC_CONTROLLER|10|WRITE_USERS_DEVICE");
            printed("< users cleared");
            Assert.EndsWith("Day 0:0000-2359,1:0000-2359,2:0000-2359,3:0000-2359,4:0000-2359,5:0000-2359,6:0000-2359", printed("< schedule 3"));
            Assert.EndsWith("user 5 Eve Moss doors 0:3,1:3", printed("< user "));
            printed("< card 00ABCDEF user 5");
            wait("10", "SYSTEM_MESSAGE", "1 users written to the controller");
            wait("10", "COMMAND_DONE", "Write the users to the controller");
            device("card 1 00ABCDEF");
            Assert.Equal("5", wait("12", "ACCESS_IN").GetParam("param1"));
        }

        [Fact]
        public void PersonAndTimeZoneChangesFollowOnTheController()
        {
            enable();
            core("MELNONEX_ROOT|1|SETUP_PERSON|person_id=7|name=Ann|parent_id=|level_id=20|levels_times=|facility_code=0|card=12291|pin=|is_locked=0" +
                "|is_apb=0|begin=|expired=|area_id=|surname=Lee|patronymic=|melnonex_fingerprints=");
            wait("10", "USER_ADDED", "[7] Ann");
            Assert.EndsWith("user 7 Ann Lee doors 0:3,1:3", printed("< user 7"));
            core("MELNONEX_ROOT|1|SETUP_TIMEZONE|time_zone=1|name=Night|INTERVAL.days.count=1|INTERVAL.time1.0=20:00:00|INTERVAL.time2.0=23:00:00|INTERVAL.days.0=127");
            Assert.Contains("Night 0:2000-2300", printed("< schedule 3"));
            core("MELNONEX_ROOT|1|SETUP_DELTIMEZONE|time_zone=1");
            printed("< schedule 3 disabled");
            core("MELNONEX_ROOT|1|SETUP_DELPERSON|person_id=7|core_reassign=0");
            wait("10", "USER_REMOVED", "[7] Ann");
            printed("< user 7 removed");
            lock (_sent) Assert.DoesNotContain(_sent, m => m.Action.EndsWith("_ERROR"));
        }

        [Fact]
        public void APersonGetsEveryCardUpToTheCap()
        {
            enable();
            // The controller takes five cards a user: all five are written.
            core("MELNONEX_ROOT|1|SETUP_PERSON|person_id=8|name=Kim|parent_id=|level_id=20|levels_times=|facility_code=0 0 0 0 0|card=1 2 3 4 5|pin=" +
                "|is_locked=0|is_apb=0|begin=|expired=|area_id=|surname=Roe|patronymic=|melnonex_fingerprints=");
            wait("10", "USER_ADDED", "[8] Kim");
            printed("< card 00000005 user 8");
        }

        [Fact]
        public void LevelChangesFollowOnTheController()
        {
            enable();
            // A new level is not pushed (its persons come with their own SETUP_PERSON); the edit after it is.
            core("MELNONEX_ROOT|1|SETUP_LEVEL|level=21|READER.reader_id.count=1|READER.reader_type.0=MELNONEX_DOOR|READER.reader_id.0=12|READER.time_zone.0=1");
            core("MELNONEX_ROOT|1|SETUP_LEVEL|level=20|READER.reader_id.count=1|READER.reader_type.0=MELNONEX_DOOR|READER.reader_id.0=11|READER.time_zone.0=1");
            wait("10", "USER_EDITED", "[5] Eve");
            Assert.EndsWith("user 5 Eve Moss doors 0:3", printed("< user 5"));
            core("MELNONEX_ROOT|1|SETUP_LEVEL|level=20|READER.reader_id.count=0");
            wait("10", "USER_REMOVED", "[5] Eve");
            printed("< user 5 removed");
            // Bob is locked: no level change reaches him; nothing else was sent for the new level.
            lock (_sent) Assert.DoesNotContain(_sent, m => m.Action.StartsWith("USER_"));
        }

        [Fact]
        public void DoorCommandsRunOnTheController()
        {
            enable();
            core("MELNONEX_DOOR|11|GRANT_ACCESS|user_id=5|_cmd_name=Grant");
            wait("11", "COMMAND_DONE", "Grant");
            Assert.EndsWith("door 0 open remote EM_REMOTE_CHECK_CODE_SUCCESS user 5", printed("< door 0 open"));
            // (On the other door: a door frees its action only after COMMAND_DONE is sent.)
            core("MELNONEX_DOOR|12|GRANT_ACCESS|_cmd_name=Grant");
            Assert.Equal("Grant: The user id is not given", wait("12", "COMMAND_FAIL", "Grant").GetParam("param0"));
            core("MELNONEX_DOOR|12|OPEN_ALWAYS");
            printed("< door 1 config state OPENALWAYS");
            core("MELNONEX_DOOR|12|CLOSE");
            printed("< door 1 config state NORMAL");
            printed("< door 1 close");
            core("MELNONEX_DOOR|12|SET_PARAMS|parent_id=10|number=1|unlock_hold=5000|close_timeout=30|access_state=1|open_method=2|control_flags=0");
            core("MELNONEX_DOOR|12|SET_SETTINGS");
            wait("12", "COMMAND_DONE", "Write the door settings");
            Assert.EndsWith("door 1 config state CLOSEALWAYS method 2 hold 5000 timeout 30", printed("< door 1 config"));

            core("MELNONEX_DOOR|11|SCAN_FINGERPRINT|user_id=5|finger_number=2|reader_id=");
            printed("< capture finger on 0");
            device("finger 0 A1B2C3D4");
            var scanned = wait("11", "SCAN_FINGERPRINT_SUCCESS");
            Assert.Equal("2", scanned.GetParam("finger_number"));
            Assert.Contains("\"FingerPrintInfo\":\"obLD1A==\"", scanned.GetParam("finger_data"));
            wait("11", "COMMAND_DONE", "Scan a fingerprint");
            core("MELNONEX_DOOR|12|SCAN_FINGERPRINT|user_id=5|finger_number=3|reader_id=");
            printed("< capture finger on 1");
            device("finger 1 fail");
            wait("12", "SCAN_FINGERPRINT_ERROR", "Collection failed");
            wait("12", "COMMAND_FAIL", "Scan a fingerprint: Collection failed");

            device("alarm breakin 1");
            wait("12", "SET_STATE", "BREAK_IN");
            core("MELNONEX_DOOR|12|CLEAR_ALARM");
            wait("12", "SET_STATE", "CLOSE");
        }

        [Fact]
        public void AlarmsStillArriveAfterAFingerprintScanTimesOut()
        {
            enable();
            core("MELNONEX_DOOR|11|SCAN_FINGERPRINT|user_id=5|finger_number=2|reader_id=");
            printed("< capture finger on 0");
            // No finger is put on the reader: the scan gives up after 30 s.
            wait("11", "SCAN_FINGERPRINT_ERROR", null, 90);
            device("alarm breakin 1");
            wait("12", "BREAK_IN");
        }

        [Fact]
        public void LogsAreClearedAndDeviceInfoIsReadOnCommand()
        {
            enable();
            core("MELNONEX_AC_CONTROLLER|10|CLEAR_AC_LOG");
            wait("10", "COMMAND_DONE", "Clear the access log");
            printed("< clear ACCESSCTLCARDREC_EX");
            core("MELNONEX_AC_CONTROLLER|10|CLEAR_ALARM_LOG");
            wait("10", "COMMAND_DONE", "Clear the alarm log");
            printed("< clear ACCESS_ALARMRECORD");
            lock (_sent) _sent.Clear();
            core("MELNONEX_AC_CONTROLLER|10|UPDATE_DEVICE_INFO");
            var info = wait("10", "UPDATE_OBJECT");
            Assert.Equal("SN0001", info.GetParam("serial"));
            Assert.Equal("2", info.GetParam("num_access_ctrl"));
            wait("10", "COMMAND_DONE", "Read the controller information");
            lock (_sent) Assert.DoesNotContain(_sent, m => m.Action == "CREATE_OBJECT");
        }

        [Fact]
        public void SearchCreatesAControllerNotKnownYet()
        {
            core("MELNONEX_ROOT|1|SEARCH_DEVICES|search_time=2000");
            wait("1", "COMMAND_DONE", "Search for controllers");
            Msg created;
            lock (_sent) created = _sent.Single(m => m.Action == "CREATE_OBJECT");
            Assert.Equal("MELNONEX_AC_CONTROLLER", created.GetParam("objtype"));
            Assert.Equal(_port.ToString(), created.GetParam("port"));
            lock (_sent) _sent.Clear();
            core("MELNONEX_AC_CONTROLLER|10|SET_PARAMS|parent_id=1|ip=127.0.0.1|port=" + _port + "|login=admin|password=secret|guid=" + _guid + "|serial=SN0001");
            core("MELNONEX_ROOT|1|SEARCH_DEVICES|search_time=2000");
            wait("1", "COMMAND_DONE", "Search for controllers");
            lock (_sent) Assert.DoesNotContain(_sent, m => m.Action == "CREATE_OBJECT" && m.GetParam("objtype") == "MELNONEX_AC_CONTROLLER");
        }

        [Fact]
        public void AWrongPasswordIsReportedAndTheRightOneLogsIn()
        {
            core("MELNONEX_AC_CONTROLLER|10|SET_PARAMS|parent_id=1|ip=127.0.0.1|port=" + _port + "|login=admin|password=wrong|guid=" + _guid);
            core("MELNONEX_AC_CONTROLLER|10|ENABLE_OBJ");
            wait("10", "DISCONNECTED", "127.0.0.1:" + _port + " Login refused: password");
            printed("login refused: password");
            core("MELNONEX_AC_CONTROLLER|10|SET_PARAMS|parent_id=1|ip=127.0.0.1|port=" + _port + "|login=admin|password=secret|guid=" + _guid);
            wait("10", "SET_STATE", "CONNECTED");
        }
    }
}
