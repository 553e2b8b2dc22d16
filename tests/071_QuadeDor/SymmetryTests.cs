using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AccessWebService;
using DRAREREX.Misc;
using Microsoft.Win32;
using Xunit;

namespace Tests.Symmetry
{
    /// <summary>
    /// The Symmetry_run program started as its own process (mono, from a copy of its bin folder:
    /// Main, its endpoint configuration and routing file), the core on 127.0.0.1:2404 played by the
    /// test, the access server's web service stand-in on 127.0.0.1:6071 in process.
    /// </summary>
    public class SymmetryTests : IDisposable
    {
        const string Root = "71";
        readonly Site site = new Site();
        readonly List<string> served = new List<string>();
        readonly List<Msg> received = new List<Msg>();
        readonly TcpListener core = new TcpListener(IPAddress.Loopback, 2404);
        readonly string folder = Path.Combine(Path.GetTempPath(), "symmetry" + Guid.NewGuid().ToString("N"));
        StreamWriter toModule;
        Process program;
        int mark;

        public SymmetryTests()
        {
            site.Log = line => { lock (served) served.Add(line); };
            site.Listen(6071);
            core.Start();
            var bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "071_QuadeDor", "bin", "Debug"));
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(bin))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            // A new server object reads the activity log from its first entry.
            using (var key = Registry.LocalMachine.OpenSubKey(@"Software\DRAREREX\INTELLECT\Symmetry", true))
                if (key != null) key.DeleteValue("offset" + Root, false);
        }

        public void Dispose()
        {
            if (program != null && !program.HasExited) program.Kill();
            core.Stop();
            site.Stop();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>Starts the program with the root's id and waits for it to join the core.</summary>
        void start(string routing = null)
        {
            if (routing != null)
                File.WriteAllText(Path.Combine(folder, "Symmetry_routing.json"), routing);
            program = Process.Start(new ProcessStartInfo("mono", "QuadeDor.Symmetry_run.exe " + Root) { WorkingDirectory = folder, UseShellExecute = false });
            var accepted = core.AcceptTcpClientAsync();
            Assert.True(accepted.Wait(30000), "the program did not join the core");
            var stream = accepted.Result.GetStream();
            toModule = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            new Thread(() =>
            {
                try
                {
                    var reader = new StreamReader(stream, Encoding.UTF8);
                    string text;
                    while ((text = reader.ReadLine()) != null)
                        lock (received) received.Add(new Msg(text));
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        void send(string text)
        {
            lock (received) mark = received.Count;
            toModule.WriteLine(new Msg(text).ToString());
        }

        /// <summary>The first message since the last one sent that matches, within 30 s.</summary>
        Msg next(string action, string id = null, Func<Msg, bool> match = null)
        {
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
                lock (received)
                {
                    var m = received.Skip(mark).FirstOrDefault(s => s.Action == action && (id == null || s.SourceId == id || s.GetParam("objid") == id) && (match == null || match(s)));
                    if (m != null) return m;
                }
            throw new TimeoutException("no " + action + " " + id);
        }

        static Func<Msg, bool> state(string value) { return m => m.GetParam("state") == value; }

        /// <summary>The first stand-in log line that starts with this text, within 30 s.</summary>
        string log(string start)
        {
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
                lock (served)
                {
                    var line = served.FirstOrDefault(s => s.StartsWith(start));
                    if (line != null) return line;
                }
            throw new TimeoutException("the stand-in logged no " + start);
        }

        void connect(string password = "secret")
        {
            send("SYMMETRY_SRV|" + Root + "|INIT|login=admin|password=" + password);
            send("SYMMETRY_DOOR|11|INIT|parent_id=" + Root + "|address=1|device_name=Front Door");
            send("SYMMETRY_READER|21|INIT|parent_id=" + Root + "|address=1|device_name=Front Reader");
        }

        [Fact]
        public void ConnectsReportsOldAlarmsAndListsEachDevicesCommands()
        {
            site.Input("event door 1 18001 Door Forced Open");
            start();
            connect();
            next("CONNECT", Root);
            Assert.Equal("Lock door;Unlock door;Grant access", next("UPDATE_OBJECT", "11", m => m.GetParam("react_list") != "").GetParam("react_list"));
            Assert.Equal("1", next("18001", "11").GetParam("event_id"));
            next("SET_STATE", "11", state("LOCKED|A18001|ALARM"));
            lock (site) Assert.Empty(site.Alarms);
        }

        [Fact]
        public void AnEmptyRoutingFileStartsWithoutRouting()
        {
            start("");
            connect();
            next("CONNECT", Root);
        }

        [Fact]
        public void RoutingFileBesideTheProgramDropsEntriesWithoutReset()
        {
            start("[{\"DeviceType\":\"DOOR_DEVICE\",\"EnglishResponseName\":\"Door Forced Open\",\"ResponseMnemonic\":18001,\"ResetMnemonic\":18002},"
                + "{\"DeviceType\":\"DOOR_DEVICE\",\"EnglishResponseName\":\"Door Held Open\",\"ResponseMnemonic\":18003,\"ResetMnemonic\":0}]");
            connect();
            next("SET_STATE", "11", state("LOCKED"));
            site.Input("event door 1 18003 Door Held Open");
            next("18003", "11");
            site.Input("event door 1 18001 Door Forced Open");
            next("SET_STATE", "11", state("LOCKED|A18001|ALARM"));
            lock (received) Assert.DoesNotContain(received, m => m.Action == "SET_STATE" && m.GetParam("state").Contains("A18003"));
        }

        [Fact]
        public void ChangedPasswordConnectsAgain()
        {
            start();
            connect("wrong");
            log("G4TGetOutstandingAlarms: refused");
            send("SYMMETRY_SRV|" + Root + "|SET_PARAMS|login=admin|password=secret");
            next("UPDATE_OBJECT", "11", m => m.GetParam("react_list") != "");
        }

        [Fact]
        public void ActivitiesRaiseAndResetAlarmsCardsAndServerEvents()
        {
            start();
            connect();
            next("SET_STATE", "11", state("LOCKED"));
            site.Input("event door 1 18001 Door Forced Open");
            next("SET_STATE", "11", state("LOCKED|A18001|ALARM"));
            site.Input("event door 1 18002");
            next("SET_STATE", "11", state("LOCKED|ALARM"));
            Assert.Equal("2", next("18002", "11").GetParam("event_id"));
            send("SYMMETRY_DOOR|11|PROCESS_ALARM");
            next("ALARM_PROC", "11");
            next("SET_STATE", "11", state("LOCKED"));

            site.Input("swipe 1 1001");
            var card = next("SEND_CARD", "21");
            Assert.Equal(new[] { "Anna Berg", "12", "1001" }, new[] { card.GetParam("param0"), card.GetParam("facility_code"), card.GetParam("card") });
            site.Input("swipe 1 4711");
            next("17240", "21");
            site.Input("system 30001");
            next("30001", Root);
            site.Input("status door 1 UNLOCKED,FORCED");
            next("SET_STATE", "11", m => m.GetParam("state").Split('|').OrderBy(s => s).SequenceEqual(new[] { "FORCED", "UNLOCKED" }));
        }

        [Fact]
        public void ReadConfigurationCreatesOnlyNewDevices()
        {
            start();
            connect();
            send("SYMMETRY_SRV|" + Root + "|READ_CFG");
            Assert.Equal("Configuration not read: no connection to the server", next("SYSTEM_MESSAGE", Root).GetParam("param0"));
            next("CONNECT", Root);
            send("SYMMETRY_SRV|" + Root + "|READ_CFG");
            next("SYSTEM_MESSAGE", Root, m => m.GetParam("param0") == "Configuration read");
            lock (received)
                Assert.Equal(new[] { "SYMMETRY_PANEL 1 Panel 1", "SYMMETRY_READER 2 Back Reader", "SYMMETRY_OUTPUT 1 Siren", "SYMMETRY_MONITOR 1 Window Contact", "SYMMETRY_DOOR 2 Back Door" },
                    received.Skip(mark).Where(m => m.Action == "CREATE_OBJECT").Select(m => m.GetParam("objtype") + " " + m.GetParam("address") + " " + m.GetParam("device_name")));
        }

        [Fact]
        public void DisabledAndEnabledAgainTheServerStartsANewSession()
        {
            start();
            connect();
            log("G4TGetCommands DOOR_DEVICE");
            send("SYMMETRY_SRV|" + Root + "|DISABLE_OBJ");
            lock (served) served.Clear();
            send("SYMMETRY_SRV|" + Root + "|ENABLE_OBJ");
            log("G4TGetCommands DOOR_DEVICE");
        }

        [Fact]
        public void ManualCommandsByIndexCodeOrText()
        {
            start();
            connect();
            next("UPDATE_OBJECT", "11", m => m.GetParam("react_list") != "");
            send("SYMMETRY_DOOR|11|READ_REACT|react_ok=1");
            Assert.Equal("Command sent", next("SYSTEM_MESSAGE", "11").GetParam("param0"));
            next("SET_STATE", "11", state("UNLOCKED"));
            send("SYMMETRY_DOOR|11|SYMETRY_TEXT_lockdoor");
            next("SET_STATE", "11", state("LOCKED"));
            send("SYMMETRY_DOOR|11|SYMETRY_3");
            next("SYSTEM_MESSAGE", "11");
            log("G4TSendDeviceCommand DOOR_DEVICE 1 \"Grant access\"");
            send("SYMMETRY_DOOR|11|READ_REACT|react_ok=5");
            Assert.Equal("Command not found", next("SYSTEM_MESSAGE", "11").GetParam("param0"));
            lock (site) Assert.Equal(new[] { "DOOR_DEVICE 1 2", "DOOR_DEVICE 1 1", "DOOR_DEVICE 1 3" }, site.Sent);
        }

        [Fact]
        public void ClearAndAcknowledgeTheAlarmsAnObjectHolds()
        {
            start();
            connect();
            next("SET_STATE", "11", state("LOCKED"));
            site.Input("event door 1 18001 Door Forced Open");
            next("SET_STATE", "11", state("LOCKED|A18001|ALARM"));
            site.Input("swipe 1 4711");
            next("17240", "21");
            lock (served) served.Clear();
            send("SYMMETRY_DOOR|11|ACKNOWLEDGE_ALL");
            log("alarm 1: Ack,");
            lock (served) served.Clear();
            send("SYMMETRY_DOOR|11|CLEAR_ALL");
            log("alarm 1: Clear, not outstanding");
            lock (served) served.Clear();
            send("SYMMETRY_READER|21|CLEAR_ALL_OBJ");
            log("alarm 2: Clear");
        }
    }
}
