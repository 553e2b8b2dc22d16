using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun;
using SharpHandlers;
using Xunit;

namespace Tests.MelsaNiaRun
{
    /// <summary>
    /// The driver as Program joins it (Handler, the root MelsaNiaSystem, one controller on
    /// Version46) against the controller stand-in (stubs/MelsaNiaController) on 127.0.0.1 and a
    /// private MariaDB holding the controller's dbNAS (018_*/dbNAS.sql). The driver's singletons
    /// (zone storage, site list) live once a process, so one fixture starts it for all tests.
    /// </summary>
    public sealed class MelsaNiaFixture : IDisposable, IMessageSender
    {
        internal const int DbPort = 6118, DevicePort = 5118;
        /// <summary>The loopback address of the controller's SSH stand-in (the driver names no port: 22).</summary>
        internal const string SshAddress = "127.0.18.1";
        /// <summary>The controller's table of scripts (script 1.9, its file 9, on new logs) and its elevator group.</summary>
        const string Scripts = "|SCRIPTS.id.count=1|SCRIPTS.id.0=1.9|SCRIPTS.action_newLog.0=0|_kone_group=20";
        readonly string _dir = Path.Combine(Path.GetTempPath(), "018-tests-" + Process.GetCurrentProcess().Id);
        Process _db, _device, _ftp, _sshd;
        readonly List<Msg> _sent = new List<Msg>();
        readonly List<string> _deviceLines = new List<string>();
        readonly List<string> _serverLines = new List<string>();
        internal Handler Handler;
        internal string SystemInit;

        public MelsaNiaFixture()
        {
            try { start(); }
            catch (Exception) { Dispose(); throw; }
        }

        void start()
        {
            Directory.CreateDirectory(_dir);
            run("mariadb-install-db", "--no-defaults --datadir=" + _dir + "/data --auth-root-authentication-method=normal --user=" + Environment.UserName);
            _db = Process.Start(new ProcessStartInfo(File.Exists("/usr/sbin/mariadbd") ? "/usr/sbin/mariadbd" : "mysqld",
                "--no-defaults --datadir=" + _dir + "/data --port=" + DbPort + " --bind-address=127.0.0.1 --socket=" + _dir + "/sock --pid-file=" + _dir + "/pid --user=" + Environment.UserName)
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            _db.ErrorDataReceived += (s, e) => { };
            _db.BeginErrorReadLine();
            var end = DateTime.Now.AddSeconds(30);
            while (!File.Exists(_dir + "/sock") && DateTime.Now < end) Thread.Sleep(200);
            run("mariadb", "--no-defaults -S " + _dir + "/sock -uroot", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dbNAS.sql")));

            // the controller's FTP server: the driver's ftp://IP/files/ names no port, so it is 21
            _ftp = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --dir \"{1}/ftp\"",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MelsaNiaFtp.exe"), _dir))
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            _ftp.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_serverLines) { _serverLines.Add(e.Data); Monitor.PulseAll(_serverLines); } };
            _ftp.BeginOutputReadLine();
            ServerLine(l => l == "listening 21");

            // the controller's SSH server (OpenSSH, user "nas") with the two command keys
            Directory.CreateDirectory(_dir + "/ssh");
            foreach (var key in new[] { "cmd1", "cmd2" })
                run("ssh-keygen", "-q -t rsa -b 2048 -m PEM -N \"\" -f " + _dir + "/ssh/" + key);
            _sshd = Process.Start(new ProcessStartInfo("sh", string.Format("\"{0}\" {1}/ssh {2} {1}/ssh/cmd1.pub {1}/ssh/cmd2.pub",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sshd.sh"), _dir, SshAddress))
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            _sshd.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_serverLines) { _serverLines.Add(e.Data); Monitor.PulseAll(_serverLines); } };
            _sshd.BeginErrorReadLine();
            ServerLine(l => l.StartsWith("Server listening on " + SshAddress));

            _device = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --db \"SERVER=127.0.0.1;PORT={2};DATABASE=dbNAS;UID=dbUser;PASSWORD=<db-password>;SslMode=None\" --ftp-dir \"{3}/ftp\"",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MelsaNiaController.exe"), DevicePort, DbPort, _dir))
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
            _device.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_deviceLines) { _deviceLines.Add(e.Data); Monitor.PulseAll(_deviceLines); } };
            _device.BeginOutputReadLine();
            DeviceLine(l => l == "listening " + DevicePort);

            log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MelsaNia.MelsaNiaRun.config"))); // the program's log beside the tests (its Program looks beside the shadow copy)
            Handler = new Handler("1");
            Handler.SetMessageSender(this);
            const char S1 = '\x01', S2 = '\x02';
            var tz = string.Join(S2.ToString(), "1", "", "00:00:00", "23:59:00", "127");
            var level = string.Join(S2.ToString(), "5", "MELSANIA_READER", "2.1", "1", "0", "0", "0");
            Func<string, string, string, string> person = (id, name, card) => string.Join(S2.ToString(),
                new[] { id, name, "", "5", "", "5", card, "", "0", "0", "", "", "", name + "son", "0", "0", "", "", "", "", "" });
            Core(SystemInit = "CYROVEX|1|INIT|name=System|time_zones=" + tz + "|access_levels=" + level + "|accounts=" + person("11", "Ann", "4711") + S1 + person("12", "Bob", "4712") +
                "|accounts_params_count=13|accounts_ex_params_count=8|time_zones_ex_params_count=0|access_levels_ex_params_count=0");
            Core("CYROVEX_SITE|3|INIT|parent_id=1|name=Site|_apb=0|_gapb=0");
            Core("MELSANIA_KONE_GROUP|20|INIT|parent_id=1|name=Lifts|_number=1|_time_of_reconnection=9");
            Core("MELSANIA|2|INIT|parent_id=3|cyrovex_parent_id=3|name=C1|_ip=127.0.0.1|_ip_port=" + DevicePort + "|_db_port=" + DbPort + "|_use_ssh=0|_number=1|_reader_update_max_attempts=1" + Scripts);
            // a second controller that nothing answers
            Core("MELSANIA|4|INIT|parent_id=3|cyrovex_parent_id=3|name=C2|_ip=127.0.0.1|_ip_port=" + (DevicePort + 1) + "|_db_port=" + DbPort + "|_use_ssh=0|_number=2|_delay=1000");
            Core("MELSANIA_READER|2.1|INIT|parent_id=2|name=Door|_number=1|_active=1|_output=1|_output_time=5|_acc_in_event=1|_onlineComEnable=1|SCRIPTS.id.count=1|SCRIPTS.id.0=1.9|SCRIPTS.action_newCard.0=1");
            Core("MELSANIA_READER|2.2|INIT|parent_id=2|name=Gate|_number=2|_active=1|_output=2|_output_time=5|_acc_in_event=1|_onlineComEnable=1|_pin_lock_count=2|_pin_lock_time=600");
            Core("MELSANIA_OUTPUT|2.5|INIT|parent_id=2|name=Lamp|_number=2");
            Sent(m => m.SourceId == "2" && m.Action == "LINK_SET");
            // the controller's configuration: it reconnects to take a new debug level
            Core("MELSANIA|2|SET_PARAMS|parent_id=3|cyrovex_parent_id=3|name=C1|_ip=127.0.0.1|_ip_port=" + DevicePort + "|_db_port=" + DbPort + "|_use_ssh=0|_number=1|_reader_update_max_attempts=1|_dec_time=3" + Scripts);
            Sent(m => m.SourceId == "2" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "SET_PARAMS");
            lock (_sent) _sent.RemoveAll(m => m.SourceId == "2" && m.Action == "LINK_SET");
            Sent(m => m.SourceId == "2" && m.Action == "LINK_SET");
        }

        /// <summary>The rows of a query on the controller's database, a line each (columns joined by ' ').</summary>
        internal List<string> Query(string sql)
        {
            var rows = new List<string>();
            using (var c = new MySql.Data.MySqlClient.MySqlConnection("SERVER=127.0.0.1;PORT=" + DbPort + ";DATABASE=dbNAS;UID=dbUser;PASSWORD=<db-password>;SslMode=None"))
            {
                c.Open();
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = sql;
                    using (var r = cmd.ExecuteReader())
                        while (r.Read())
                            rows.Add(string.Join(" ", Enumerable.Range(0, r.FieldCount).Select(i => r[i].ToString())));
                }
            }
            return rows;
        }

        /// <summary>Waits until the zone store, which takes INITs on its own thread, holds the zone, as it does before the core sends the zone's commands.</summary>
        internal void ZoneStored(string id)
        {
            for (var end = DateTime.Now.AddSeconds(30); !MelsaNia.MelsaNiaRun.Objects.IAS.ZoneStorage.Instance.TryGetZoneSettings(id, out _) && DateTime.Now < end; Thread.Sleep(100)) { }
        }

        /// <summary>Waits (30 s at most) until the query's rows are the expected ones.</summary>
        internal void Rows(string sql, params string[] expected)
        {
            var end = DateTime.Now.AddSeconds(30);
            List<string> rows;
            while (!(rows = Query(sql)).SequenceEqual(expected) && DateTime.Now < end) Thread.Sleep(200);
            Assert.Equal(expected, rows);
        }

        static void run(string file, string args, string input = null)
        {
            using (var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                if (input != null) p.StandardInput.Write(input);
                p.StandardInput.Close();
                var err = p.StandardError.ReadToEndAsync();
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, file + ": " + err.Result);
            }
        }

        public void Dispose()
        {
            if (Handler != null) Handler.Release();
            foreach (var p in new[] { _device, _ftp, _sshd, _db }.Where(p => p != null))
            {
                try { p.Kill(); p.WaitForExit(); } catch (Exception) { }
                p.Dispose();
            }
            try { Directory.Delete(_dir, true); } catch (Exception) { }
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        /// <summary>A core message, off the test thread (the driver's router thread in the program).</summary>
        internal void Core(string text) { var msg = new Msg(text); CoreProbe.OffTestThread(() => Handler.OnMessage(ref msg)); }

        internal void Device(string line) { _device.StandardInput.WriteLine(line); }

        /// <summary>The first message the driver sent that matches, waiting 30 s at most.</summary>
        internal Msg Sent(Func<Msg, bool> match) { return waitFor(_sent, match, "driver message"); }

        internal List<Msg> SentSoFar() { lock (_sent) return _sent.ToList(); }

        internal List<string> DeviceLinesSoFar() { lock (_deviceLines) return _deviceLines.ToList(); }

        /// <summary>The first line the controller stand-in printed that matches, waiting 30 s at most.</summary>
        internal string DeviceLine(Func<string, bool> match) { return waitFor(_deviceLines, match, "controller line"); }

        /// <summary>The first line the controller's FTP or SSH stand-in printed that matches, waiting 30 s at most.</summary>
        internal string ServerLine(Func<string, bool> match) { return waitFor(_serverLines, match, "server line"); }

        /// <summary>A command key of the SSH stand-in, as the core hands it (Base64 of the PEM).</summary>
        internal string SshKey(string name) { return Convert.ToBase64String(File.ReadAllBytes(_dir + "/ssh/" + name)); }

        /// <summary>The commands the SSH stand-in ran, in order.</summary>
        internal string[] SshCommands() { return File.ReadAllLines(_dir + "/ssh/commands.log"); }

        /// <summary>A new folder under the fixture's, holding the named files of the given sizes.</summary>
        internal string Folder(string name, params Tuple<string, int>[] files)
        {
            var dir = Path.Combine(_dir, name);
            Directory.CreateDirectory(dir);
            foreach (var f in files) File.WriteAllBytes(Path.Combine(dir, f.Item1), new byte[f.Item2]);
            return dir;
        }

        static T waitFor<T>(List<T> list, Func<T, bool> match, string what)
        {
            var end = DateTime.Now.AddSeconds(30);
            lock (list)
                while (true)
                {
                    var found = list.FirstOrDefault(match);
                    if (found != null) return found;
                    var left = end - DateTime.Now;
                    Assert.True(left > TimeSpan.Zero, "no such " + what);
                    Monitor.Wait(list, left);
                }
        }
    }

    public class MelsaNiaTests : IClassFixture<MelsaNiaFixture>
    {
        readonly MelsaNiaFixture _f;

        public MelsaNiaTests(MelsaNiaFixture f) { _f = f; }

        [Fact]
        public void LinkReadsTheControllerDescriptionAndSetsItsClock()
        {
            var update = _f.Sent(m => m.Action == "UPDATE_OBJECT" && m.GetParam("objid") == "2" && m.ContainsParam("_devSN"));
            Assert.Equal("123456789ABC", update.GetParam("_devSN"));
            Assert.Equal("00:11:22:33:44:55", update.GetParam("_mac"));
            _f.DeviceLine(l => l.StartsWith("time set " + DateTime.Now.Year));
        }

        [Fact]
        public void ConfigurationIsWrittenAndAppliedByTheController()
        {
            _f.DeviceLine(l => l == "applied 2000");
            _f.DeviceLine(l => l == "service settings applied 107");
            var keys = _f.Sent(m => m.Action == "UPDATE_OBJECT" && m.GetParam("objid") == "2" && m.ContainsParam("_cmd1_public_key"));
            Assert.Equal("OK 1", keys.GetParam("_cmd1_public_key_id"));
            Assert.StartsWith("-----BEGIN RSA PRIVATE KEY-----", System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(keys.GetParam("_cmd1_private_key"))));
        }

        [Fact]
        public void AccountsAreWrittenToTheController()
        {
            _f.Core("MELSANIA|2|SEND_ACCOUNTS");
            _f.Sent(m => m.SourceId == "2" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "SEND_ACCOUNTS");
            Assert.Equal(new[] { "11 5 4711", "12 5 4712" }, _f.Query("SELECT DISTINCT PersonId, cardPrx, cardNum FROM kdCards ORDER BY PersonId"));
            Assert.Equal(new[] { "11", "12" }, _f.Query("SELECT DISTINCT Id FROM axxPerson ORDER BY Id"));
        }

        [Fact]
        public void AccountsAreClearedAndThePersonsWrittenAgain()
        {
            _f.Core("MELSANIA|2|CLEAR_ACCOUNTS");
            _f.Sent(m => m.SourceId == "2" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "CLEAR_ACCOUNTS");
            Assert.Empty(_f.Query("SELECT Id FROM axxPerson"));
            Assert.Empty(_f.Query("SELECT PersonId FROM kdCards"));
            Assert.Empty(_f.Query("SELECT Id FROM axxAccessLevel"));
            _f.Core("MELSANIA|2|UPDATE_PERSONS");
            _f.Sent(m => m.SourceId == "2" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "UPDATE_PERSONS");
            Assert.Equal(new[] { "11 5 4711", "12 5 4712" }, _f.Query("SELECT DISTINCT PersonId, cardPrx, cardNum FROM kdCards ORDER BY PersonId"));
            _f.Core("MELSANIA|2|SEND_ACCOUNTS"); // the levels and time zones back for the other tests
            _f.Rows("SELECT DISTINCT Id FROM axxAccessLevel WHERE Id < 65534", "5");
        }

        [Fact]
        public void PersonSetUpInTheCoreIsWrittenAndRemoved()
        {
            _f.Core("CYROVEX|1|SETUP_PERSON|person_id=13|name=Cy|surname=Cyson|level_id=5|facility_code=5|card=4713|is_locked=0");
            _f.Rows("SELECT DISTINCT PersonId, cardPrx, cardNum FROM kdCards WHERE PersonId = 13", "13 5 4713");
            _f.Core("CYROVEX|1|SETUP_DELPERSON|person_id=13|core_reassign=0");
            _f.Rows("SELECT Id FROM axxPerson WHERE Id = 13");
            Assert.Empty(_f.Query("SELECT PersonId FROM kdCards WHERE PersonId = 13"));
        }

        [Fact]
        public void TimeZoneLevelAndHolidaysSetUpInTheCoreAreWrittenAndRemoved()
        {
            _f.Core("CYROVEX|1|SETUP_TIMEZONE|time_zone=2|INTERVAL.days.count=1|INTERVAL.time1.0=08:00:00|INTERVAL.time2.0=16:00:00|INTERVAL.days.0=127");
            _f.Core("CYROVEX|1|SETUP_LEVEL|level=6|READER.reader_id.count=1|READER.reader_type.0=MELSANIA_READER|READER.reader_id.0=2.2|READER.time_zone.0=2");
            _f.Core("CYROVEX|1|SETUP_HOLIDAY|day0=24-12-2026|day1=25-12-2026");
            _f.Rows("SELECT Id FROM axxTimezone WHERE Id < 65534 ORDER BY Id", "1", "2");
            _f.Rows("SELECT AccessLevelId, ReaderAddress, TimezoneId FROM axxAccessLevelItem WHERE AccessLevelId = 6", "6 2 2");
            _f.Rows("SELECT DATE_FORMAT(Day, '%m-%d') FROM axxHoliday ORDER BY Day", "12-24", "12-25");
            _f.Core("CYROVEX|1|SETUP_DELLEVEL|level=6");
            _f.Core("CYROVEX|1|SETUP_DELTIMEZONE|time_zone=2");
            _f.Rows("SELECT Id FROM axxAccessLevel WHERE Id < 65534 ORDER BY Id", "5");
            _f.Rows("SELECT Id FROM axxTimezone WHERE Id < 65534 ORDER BY Id", "1");
        }

        [Fact]
        public void ControllerEventsReachTheCoreWithTheirCard()
        {
            _f.Device("event 16 1 4711 5");
            var ev = _f.Sent(m => m.SourceId == "2.1" && m.Action == "16" && m.GetParam("card") == "4711");
            Assert.Equal("MELSANIA_READER", ev.SourceType);
            Assert.Equal("5", ev.GetParam("facility_code"));
            // an event of a reader the driver does not know is reported on the controller
            _f.Device("event 16 9 4712 5");
            _f.Sent(m => m.SourceId == "2" && m.Action == "INFO" && m.GetParam("param0").Contains("Event 16 from an unknown object MELSANIA_READER 9"));
        }

        [Fact]
        public void AlarmSystemEventOfAnInputReachesTheCoreOnTheInput()
        {
            _f.Core("MELSANIA_INPUT|2.8|INIT|parent_id=2|name=Contact|_number=6");
            _f.Sent(m => m.Action == "SET_STATE" && m.GetParam("objid") == "2.8"); // the driver holds the input
            _f.Query("INSERT INTO kdLogs (czas, kod_zdarzenia, czujka_sswin_id) VALUES (NOW(), 5030, 6)");
            _f.Device("event 16 1 4711 5"); // a second row, with the status bit that makes the driver read the log
            _f.Sent(m => m.SourceId == "2.8" && m.Action == "5030");
        }

        [Fact]
        public void SecondWrongPinLocksThePerson()
        {
            _f.Device("event 8041 2 4712 5 12");
            _f.Sent(m => m.SourceId == "2.2" && m.Action == "8041");
            Assert.DoesNotContain(_f.SentSoFar(), m => m.Action == "LOCKED_BY_WRONG_PIN");
            _f.Device("event 8041 2 4712 5 12");
            _f.Sent(m => m.SourceId == "2.2" && m.Action == "LOCKED_BY_WRONG_PIN");
            var update = _f.Sent(m => m.Action == "UPDATE_OBJECT" && m.GetParam("objtype") == "PERSON" && m.GetParam("objid") == "12");
            Assert.Equal("1", update.GetParam("is_locked"));
            Assert.Equal("2.2", update.GetParam("cyrovex_locked_by_reader"));
        }

        [Fact]
        public void OnlineRequestIsAnsweredByThePersonsLevel()
        {
            // Ann's level holds the door (reader 1), not the gate (reader 2)
            _f.Device("card 1 4711 5");
            _f.DeviceLine(l => l.EndsWith(" granted at reader 1"));
            _f.Device("card 2 4711 5");
            _f.DeviceLine(l => l.EndsWith(" denied at reader 2"));
        }

        [Fact]
        public void OnlineRequestIsGrantedByALaterLevelOfThePerson()
        {
            // Dan's first level (5) holds the door only, his second (7) the gate
            _f.Core("CYROVEX|1|SETUP_LEVEL|level=7|READER.reader_id.count=1|READER.reader_type.0=MELSANIA_READER|READER.reader_id.0=2.2|READER.time_zone.0=1");
            _f.Core("CYROVEX|1|SETUP_PERSON|person_id=14|name=Dan|surname=Danson|level_id=5,7|facility_code=5|card=4714|is_locked=0");
            try
            {
                _f.Rows("SELECT DISTINCT PersonId, cardPrx, cardNum FROM kdCards WHERE PersonId = 14", "14 5 4714");
                var earlier = _f.DeviceLinesSoFar();
                _f.Device("card 2 4714 5");
                var request = _f.DeviceLine(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^request \d+$") && !earlier.Contains(l));
                Assert.EndsWith(" granted at reader 2", _f.DeviceLine(l => l.StartsWith(request + " ") && l.EndsWith(" at reader 2")));
            }
            finally
            {
                _f.Core("CYROVEX|1|SETUP_DELPERSON|person_id=14|core_reassign=0");
                _f.Core("CYROVEX|1|SETUP_DELLEVEL|level=7");
                _f.Rows("SELECT Id FROM axxPerson WHERE Id = 14");
                _f.Rows("SELECT Id FROM axxAccessLevel WHERE Id = 7");
            }
        }

        [Fact]
        public void ReaderThatLetsAllCardsPassAnswersOnlyWithTheGrant()
        {
            _f.Core("MELSANIA_READER|2.7|INIT|parent_id=2|name=Turnstile|_number=4|_active=1|_output=4|_output_time=5|_onlineComEnable=1|_accessAllowedForAllCards=1");
            _f.Sent(m => m.Action == "SET_STATE" && m.GetParam("objid") == "2.7"); // the driver holds the reader
            // a card that no person holds
            _f.Device("card 4 999 5");
            var id = int.Parse(_f.DeviceLine(l => l.EndsWith(" granted at reader 4")).Split(' ')[1]);
            // the next request is answered after anything else the driver sent for this one
            _f.Device("card 1 4711 5");
            _f.DeviceLine(l => l == "request " + (id + 1) + " granted at reader 1");
            Assert.DoesNotContain("request " + id + " denied at reader 4", _f.DeviceLinesSoFar());
        }

        [Fact]
        public void ScriptIsWrittenWithTheEventsThatStartIt()
        {
            var js = "function newCard(r){ log(r); }";
            _f.Core("CYROVEX_SCRIPT|1.9|INIT|name=door.js|_debug_mode=0|_remove_older_than=7|_script=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(js)));
            _f.Core("CYROVEX_SCRIPT|1.9|SET_PARAMS|name=door.js|_debug_mode=1|_remove_older_than=7|_script=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(js)));
            _f.Sent(m => m.SourceId == "2" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "SET_PARAMS" && m.GetParam("param0").Contains("door.js"));
            _f.DeviceLine(l => l == "scripts reloaded");
            // an INIT still queued when the SET_PARAMS comes is written too (its rows removed first): wait for the rows
            _f.Rows("SELECT id, REPLACE(REPLACE(content, '\r', ''), '\n', '') FROM jsFiles WHERE id = 9", "9 " + js);
            _f.Rows("SELECT perm_id, perm_type, perm_action FROM jsFilters ORDER BY perm_id", "0 CONTROLLER dbQueryError", "1 READER newCard");
            // a print call whose bracket closes on a later line keeps its line
            js = "function newCard(r){\n print(r,\n 1);\n}";
            _f.Core("CYROVEX_SCRIPT|1.9|SET_PARAMS|name=door.js|_debug_mode=1|_remove_older_than=7|_script=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(js)));
            _f.Rows("SELECT id, REPLACE(REPLACE(content, '\r', ''), '\n', '') FROM jsFiles WHERE id = 9", "9 function newCard(r){ print(r, 1);}");
        }

        [Fact]
        public void PersonChangedWhileDynamicUpdatesAreOffStaysOnTheController()
        {
            _f.Core(_f.SystemInit.Replace("|INIT|", "|SET_PARAMS|") + "|_fake_dynamic=1");
            try
            {
                _f.Core("CYROVEX|1|SETUP_PERSON|person_id=12|name=Rob|surname=Bobson|level_id=5|facility_code=5|card=4712|is_locked=0");
                _f.Core("CYROVEX|1|SETUP_TIMEZONE|time_zone=3|INTERVAL.days.count=1|INTERVAL.time1.0=08:00:00|INTERVAL.time2.0=16:00:00|INTERVAL.days.0=127");
                _f.Rows("SELECT Id FROM axxTimezone WHERE Id = 3", "3"); // written after the person's change
                Assert.Equal(new[] { "12" }, _f.Query("SELECT Id FROM axxPerson WHERE Id = 12"));
            }
            finally
            {
                _f.Core("CYROVEX|1|SETUP_DELTIMEZONE|time_zone=3");
                _f.Core(_f.SystemInit.Replace("|INIT|", "|SET_PARAMS|"));
                _f.Rows("SELECT Id FROM axxTimezone WHERE Id = 3");
            }
        }

        [Fact]
        public void ZoneIsWrittenArmedAndItsInputBlocked()
        {
            _f.Core("MELSANIA_INPUT|2.3|INIT|parent_id=2|name=PIR|_number=3");
            _f.Core("MELSANIA_ZONE|5|INIT|parent_id=3|name=Hall|_number=5|INPUTS.id.count=1|INPUTS.id.0=2.3|INPUTS.type.0=MELSANIA_INPUT|INPUTS.use.0=1|INPUTS.parent_id.0=2");
            _f.ZoneStored("5");
            _f.Core("MELSANIA_ZONE|5|SEND_CFG");
            _f.Sent(m => m.SourceId == "5" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "SEND_CFG");
            Assert.Contains("5 3 PIR", _f.Query("SELECT id_strefy, numerWejscia, nazwa FROM axxZonesInputs"));
            _f.Core("MELSANIA_ZONE|5|ARM|user_id=51");
            _f.DeviceLine(l => l == "zone 5 arm by 51");
            _f.Sent(m => m.SourceId == "5" && m.Action == "CMD_DONE" && m.GetParam("user_id") == "51");
            _f.Core("MELSANIA_INPUT|2.3|BLOCK|user_id=52");
            _f.DeviceLine(l => l == "zone 5 input 3 blocked by 52");
            _f.Sent(m => m.SourceId == "2.3" && m.Action == "CMD_DONE" && m.GetParam("user_id") == "52");
        }

        [Fact]
        public void ZoneGivenTheNumberOfAnotherZoneIsWritten()
        {
            _f.Core("MELSANIA_INPUT|2.4|INIT|parent_id=2|name=Contact|_number=4");
            _f.Core("MELSANIA_ZONE|8|INIT|parent_id=3|name=Store|_number=8");
            // a second zone configured with the same number
            _f.Core("MELSANIA_ZONE|9|INIT|parent_id=3|name=Office|_number=8|INPUTS.id.count=1|INPUTS.id.0=2.4|INPUTS.type.0=MELSANIA_INPUT|INPUTS.use.0=1|INPUTS.parent_id.0=2");
            _f.ZoneStored("9");
            _f.Core("MELSANIA_ZONE|9|SEND_CFG");
            _f.Sent(m => m.SourceId == "9" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "SEND_CFG");
            Assert.Contains("8 4 Contact", _f.Query("SELECT id_strefy, numerWejscia, nazwa FROM axxZonesInputs"));
        }

        [Fact]
        public void ElevatorGroupCommandsReachTheController()
        {
            _f.Core("MELSANIA_KONE_GROUP|20|DISCONNECT_WITH_CONTROLLERS");
            _f.DeviceLine(l => l == "< 2C 09");
            _f.Sent(m => m.SourceId == "20" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "DISCONNECT_WITH_CONTROLLERS");
            _f.Core("MELSANIA_KONE_GROUP|20|DOP_CLEAR_MASK");
            _f.Sent(m => m.SourceId == "20" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "DOP_CLEAR_MASK");
        }

        [Fact]
        public void SyncAsksTheCoreForTheControllersObjects()
        {
            _f.Core("MELSANIA|2|SYNC");
            _f.Sent(m => m.SourceId == "2" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "SYNC");
            var input = _f.Sent(m => m.Action == "CREATE_OBJECT" && m.GetParam("objtype") == "MELSANIA_INPUT" && m.GetParam("_number") == "4");
            Assert.Equal("2", input.GetParam("parent_id"));
            _f.Sent(m => m.Action == "CREATE_OBJECT" && m.GetParam("objtype") == "MELSANIA_READER" && m.GetParam("_number") == "3" && m.GetParam("_active") == "0");
        }

        [Fact]
        public void SyncGivesAReaderItsRelayDelayTime()
        {
            _f.Query("UPDATE kdReaders SET closeRelayAfterOpenOrClose = 1, closeRelayDelayTime = 7 WHERE numRdr = 3");
            _f.Core("MELSANIA|2|SYNC");
            var reader = _f.Sent(m => m.Action == "CREATE_OBJECT" && m.GetParam("objtype") == "MELSANIA_READER" && m.GetParam("_number") == "3" && m.GetParam("_closeRelayAfterOpenOrClose") == "1");
            Assert.Equal("7", reader.GetParam("_closeRelayDelayTime"));
        }

        [Fact]
        public void ReactOfAControllerWithoutLinkFails()
        {
            _f.Sent(m => m.SourceId == "4" && m.Action == "LINK_LOST");
            _f.Core("MELSANIA|4|SEND_TIME");
            var fail = _f.Sent(m => m.SourceId == "4" && m.Action == "CMD_FAIL" && m.GetParam("source_react") == "SEND_TIME");
            Assert.Contains("No link to the controller", fail.GetParam("param0"));
        }

        [Fact]
        public void FirmwareOfAnOfflineControllerIsUploadedAndInstalled()
        {
            _f.Sent(m => m.SourceId == "4" && m.Action == "LINK_LOST");
            // the PIC version comes from the file name ("1"), dropped from the name on the server
            var dir = _f.Folder("fw", Tuple.Create("kdApp", 1000), Tuple.Create("1PICfw.hex", 300));
            _f.Core("MELSANIA|4|UPDATE_FIRMWARE|path=" + dir);
            _f.ServerLine(l => l == "renamed /files/temp_kdApp to /files/kdApp");
            _f.DeviceLine(l => l == "installed kdApp 1000 bytes");
            _f.ServerLine(l => l == "renamed /files/temp_PICfw.hex to /files/PICfw.hex");
            _f.DeviceLine(l => l == "installed PICfw.hex 300 bytes");
            var done = _f.Sent(m => m.SourceId == "4" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "UPDATE_FIRMWARE");
            Assert.Contains("(kdApp, 1PICfw.hex)", done.ToString());
        }

        [Fact]
        public void ReaderAndIo16FirmwareIsUploadedToTheController()
        {
            var dir = _f.Folder("rdrfw", Tuple.Create("rdrFw.hex.cpt", 700), Tuple.Create("io16Fw.hex.cpt", 500));
            _f.Core("MELSANIA|2|READERS_UPDATE_PREPARATION|path=" + dir);
            _f.ServerLine(l => l == "renamed /files/temp_rdrFw.hex.cpt to /files/rdrFw.hex.cpt");
            _f.ServerLine(l => l == "renamed /files/temp_io16Fw.hex.cpt to /files/io16Fw.hex.cpt");
            _f.Sent(m => m.SourceId == "2" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "READERS_UPDATE_PREPARATION");
        }

        [Fact]
        public void ReaderFirmwareIsWrittenByTheControllerUntilItsProgressEnds()
        {
            _f.Device("fw 1 R415000001"); // below 500: the plain reader firmware (rdrFw.hex.cpt)
            var dir = _f.Folder("rdrfw1", Tuple.Create("rdrFw.hex.cpt", 701));
            _f.Core("MELSANIA|2|READERS_UPDATE_PREPARATION|path=" + dir);
            _f.Core("MELSANIA_READER|2.1|UPDATE_READER_FIRMWARE");
            _f.DeviceLine(l => l == "update peripheral 1 baud 2 frame 10 file /mnt/nas/uploadFw/files/rdrFw.hex.cpt");
            _f.DeviceLine(l => l == "peripheral 1 written from rdrFw.hex.cpt 701 bytes");
            _f.DeviceLine(l => l == "update progress 0 6 0");
            _f.Sent(m => m.SourceId == "2.1" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "UPDATE_READER_FIRMWARE");
        }

        [Fact]
        public void Io16FirmwareIsWrittenAndTheModuleLinksAgain()
        {
            _f.Device("io16 3 1");
            _f.Device("fw 3 I415000001");
            _f.Core("MELSANIA_IO16|2.30|INIT|parent_id=2|name=IO16b|_number=3|_active=1");
            var dir = _f.Folder("io16fw", Tuple.Create("io16Fw.hex.cpt", 501));
            _f.Core("MELSANIA|2|READERS_UPDATE_PREPARATION|path=" + dir);
            _f.Core("MELSANIA_IO16|2.30|UPDATE_IO16_FIRMWARE");
            _f.DeviceLine(l => l == "peripheral 3 written from io16Fw.hex.cpt 501 bytes");
            _f.Sent(m => m.SourceId == "2.30" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "UPDATE_IO16_FIRMWARE");
        }

        [Fact]
        public void ReaderFirmwareUpdateIsCancelledWhileTheControllerWrites()
        {
            _f.Device("fw 2 R415000001");
            var dir = _f.Folder("rdrfw2", Tuple.Create("rdrFw.hex.cpt", 702));
            _f.Core("MELSANIA|2|READERS_UPDATE_PREPARATION|path=" + dir);
            _f.Core("MELSANIA_READER|2.2|UPDATE_READER_FIRMWARE");
            _f.DeviceLine(l => l == "peripheral 2 written from rdrFw.hex.cpt 702 bytes");
            _f.Core("MELSANIA_READER|2.2|READER_UPDATE_CANCEL");
            _f.Sent(m => m.SourceId == "2.2" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "READER_UPDATE_CANCEL");
            _f.Sent(m => m.SourceId == "2.2" && m.Action == "CMD_FAIL" && m.GetParam("source_react") == "UPDATE_READER_FIRMWARE");
        }

        [Fact]
        public void CommandKeysRebootAnOfflineControllerOverSsh()
        {
            _f.Core("MELSANIA|6|INIT|parent_id=3|cyrovex_parent_id=3|name=C3|_ip=" + MelsaNiaFixture.SshAddress + "|_ip_port=5120|_db_port=" + MelsaNiaFixture.DbPort +
                "|_use_ssh=0|_number=3|_delay=500|_cmd1_private_key=" + _f.SshKey("cmd1") + "|_cmd2_private_key=" + _f.SshKey("cmd2"));
            _f.Sent(m => m.SourceId == "6" && m.Action == "LINK_LOST");
            _f.Core("MELSANIA|6|REBOOT_BY_SSH_CMD");
            _f.Sent(m => m.SourceId == "6" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "REBOOT_BY_SSH_CMD");
            _f.Core("MELSANIA|6|WATCHDOG_TEST_BY_SSH_CMD");
            _f.Sent(m => m.SourceId == "6" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "WATCHDOG_TEST_BY_SSH_CMD");
            Assert.Equal(new[] { "reboot", "watchdog" }, _f.SshCommands());
        }

        [Fact]
        public void VirtualReaderCommandIsWrittenForTheController()
        {
            _f.Core("MELSANIA_IO16|2.20|INIT|parent_id=2|name=IO16|_number=1|_active=1");
            _f.Core("MELSANIA_VIRTUAL_READER|2.21|INIT|parent_id=2|cyrovex_parent_id=2.20|name=VR1|_num_virtual_rdr=1001");
            _f.Core("MELSANIA_VIRTUAL_READER|2.21|OPEN|parent_id=2|cyrovex_parent_id=2.20|user_id=7");
            _f.DeviceLine(l => l == "virtual reader 1001 command B0 by 7");
            _f.Sent(m => m.SourceId == "2.21" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "OPEN");
        }

        [Fact]
        public void ControllerReactsGoOutAsPackets()
        {
            _f.Core("MELSANIA|2|DEC_ON|user_id=21");
            _f.DeviceLine(l => l == "dec on");
            _f.Sent(m => m.SourceId == "2" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "DEC_ON");
            _f.Core("MELSANIA|2|DEC_IMPULSE|time=3|count=2");
            _f.DeviceLine(l => l == "dec impulse 3 x2");
            _f.Sent(m => m.SourceId == "2" && m.Action == "CMD_DONE" && m.GetParam("source_react") == "DEC_IMPULSE");
        }

        [Fact]
        public void ReaderCommandIsWrittenForTheController()
        {
            _f.Core("MELSANIA_READER|2.1|OPEN|user_id=31");
            _f.DeviceLine(l => l == "reader 1 command B0 by 31");
            _f.Sent(m => m.SourceId == "2.1" && m.Action == "CMD_DONE" && m.GetParam("user_id") == "31");
        }

        [Fact]
        public void OutputIsSwitchedOnAndOff()
        {
            _f.Core("MELSANIA_OUTPUT|2.5|ON|user_id=41");
            _f.DeviceLine(l => l.StartsWith("output 2 on"));
            _f.Sent(m => m.SourceId == "2.5" && m.Action == "CMD_DONE" && m.GetParam("user_id") == "41");
            _f.Core("MELSANIA_OUTPUT|2.5|OFF|user_id=42");
            _f.DeviceLine(l => l.StartsWith("output 2 off"));
            _f.Sent(m => m.SourceId == "2.5" && m.Action == "CMD_DONE" && m.GetParam("user_id") == "42");
        }
    }
}
