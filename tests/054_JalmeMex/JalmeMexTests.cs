using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DRAREREX.Misc;
using JalmeMexServer;
using Xunit;

namespace Tests.JalmeMex
{
    /// <summary>
    /// The JalmeMex program started as its own process (mono, from its bin folder), the core on
    /// 127.0.0.1:2054 played by the test, the system's stand-in (command socket 5054, web service
    /// 6054) in process.
    /// </summary>
    public class JalmeMexTests : IDisposable
    {
        const string Root = "1";
        readonly Site site = new Site();
        readonly List<string> served = new List<string>();
        readonly List<Msg> received = new List<Msg>();
        readonly TcpListener core = new TcpListener(IPAddress.Loopback, 2054);
        StreamWriter toModule;
        Process program;
        int mark;

        public JalmeMexTests()
        {
            site.Log = line => { lock (served) served.Add(line); };
            site.Listen(6054, 5054);
            core.Start();
            var bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "054_JalmeMex", "bin", "Debug"));
            program = Process.Start(new ProcessStartInfo("mono", "JalmeMex.run.exe " + Root) { WorkingDirectory = bin, UseShellExecute = false });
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
            send("JALMEMEX|" + Root + "|INIT|ip=127.0.0.1|port=5054|ws_address=http://127.0.0.1:6054/ws");
        }

        public void Dispose()
        {
            if (program != null && !program.HasExited) program.Kill();
            core.Stop();
            site.Stop();
        }

        void send(string text)
        {
            lock (received) mark = received.Count;
            toModule.WriteLine(new Msg(text).ToString());
        }

        /// <summary>The first message since the last one sent that matches, within 30 s.</summary>
        Msg next(string action, Func<Msg, bool> match = null)
        {
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
                lock (received)
                {
                    var m = received.Skip(mark).FirstOrDefault(s => s.Action == action && (match == null || match(s)));
                    if (m != null) return m;
                }
            throw new TimeoutException("no " + action);
        }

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

        static Func<Msg, bool> state(string id, string value) { return m => m.GetParam("objid") == id && m.GetParam("state") == value; }

        void doors()
        {
            send("JALMEMEX_CONTROLLER|10|INIT|parent_id=1|ctrl_name=AP7803 Hall|ctrl_key=K1");
            send("JALMEMEX_DOOR|101|INIT|parent_id=10|door_id=101|door_name=Front door|door_type=Door|service_key=K1:Front door|entrance_id=11");
            send("JALMEMEX_DOOR|102|INIT|parent_id=10|door_id=102|door_name=Back door|door_type=Door|service_key=K2:Back door|entrance_id=12");
        }

        /// <summary>
        /// Answers each CREATE_OBJECT of the search with the new object's INIT (ids from 100 on),
        /// as the core does, and returns them all once count have come.
        /// </summary>
        List<Msg> created(int count)
        {
            var done = new List<Msg>();
            for (int i = 0; i < 300 && done.Count < count; i++, Thread.Sleep(100))
            {
                List<Msg> fresh;
                lock (received) fresh = received.Where(m => m.Action == "CREATE_OBJECT").Skip(done.Count).ToList();
                foreach (var m in fresh)
                {
                    var init = new Msg(m.GetParam("objtype"), (200 + done.Count).ToString(), "INIT");
                    foreach (var p in m.Where(p => p.Key != "objtype"))
                        init.SetParam(p.Key, p.Value);
                    toModule.WriteLine(init.ToString());
                    done.Add(init);
                }
            }
            Assert.Equal(count, done.Count);
            return done;
        }

        [Fact]
        public void SearchCreatesKeptControllersTheirDoorsEntrancesAndOnlineGroups()
        {
            send("JALMEMEX|" + Root + "|SEARCH");
            var made = created(7);
            var controllers = made.Where(m => m.SourceType == "JALMEMEX_CONTROLLER").ToList();
            // AP5000 is no kept type, "AP7" too short a name: two of the four controllers.
            Assert.Equal(new[] { "K1 AP7803 Hall 1", "K2 AP7003 Yard 1" }, controllers.Select(c => c.GetParam("ctrl_key") + " " + c.GetParam("ctrl_name") + " " + c.GetParam("parent_id")));
            var k1 = controllers[0].SourceId;
            var k2 = controllers[1].SourceId;
            // The lift door's controller K3 was not kept: no door for it.
            Assert.Equal(new[] { "101 Front door Door K1:Front door 11 " + k1, "102 Back door Door K2:Back door 12 " + k2 },
                made.Where(m => m.SourceType == "JALMEMEX_DOOR").Select(d => string.Join(" ", d.GetParam("door_id"), d.GetParam("door_name"), d.GetParam("door_type"), d.GetParam("service_key"), d.GetParam("entrance_id"), d.GetParam("parent_id"))));
            Assert.Equal(new[] { "11 Main entrance Main " + k1, "12 Yard entrance Yard " + k2 },
                made.Where(m => m.SourceType == "JALMEMEX_ENTRANCE").Select(e => string.Join(" ", e.GetParam("e_id"), e.GetParam("e_name"), e.GetParam("e_type"), e.GetParam("parent_id"))));
            // Only online groups are asked for; "Roof" holds no entrance of ours.
            Assert.Equal(new[] { "21 Ground floor Floor " + k1 },
                made.Where(m => m.SourceType == "JALMEMEX_ENTRANCE_GROUP").Select(g => string.Join(" ", g.GetParam("eg_id"), g.GetParam("eg_name"), g.GetParam("eg_type"), g.GetParam("parent_id"))));
            log("findEntranceGroup OnLine -> 21 Ground floor, 23 Roof");
        }

        /// <summary>
        /// Each command's answer is skipped before the next check reads its own: a stale "OK" taken
        /// for the check's answer would drop the second "already Unlocked".
        /// </summary>
        [Fact]
        public void LockAndUnlockSayWhenTheDoorIsAlreadyInThatState()
        {
            doors();
            send("JALMEMEX_DOOR|101|LOCK");
            Assert.Equal("Access point is already Locked", next("SYS_MSG", m => m.SourceId == "101").GetParam(Msg.PARAM0));
            next("SET_STATE", state("101", "LOCKED"));
            send("JALMEMEX_DOOR|101|UNLOCK");
            next("SET_STATE", state("101", "UNLOCKED"));
            log("execute(unlock, \"K1:Front door\"); -> OK");
            lock (site) Assert.Equal("unlocked", site.Points[0].State);
            lock (received) Assert.DoesNotContain(received.Skip(mark), m => m.Action == "SYS_MSG");
            send("JALMEMEX_DOOR|101|UNLOCK");
            Assert.Equal("Access point is already Unlocked", next("SYS_MSG", m => m.SourceId == "101").GetParam(Msg.PARAM0));
            next("SET_STATE", state("101", "UNLOCKED"));
        }

        [Fact]
        public void ActiveNormalisesAndProvideAccessGrants()
        {
            doors();
            send("JALMEMEX_DOOR|101|ACTIVE");
            next("SET_STATE", state("101", "NORMAL"));
            log("execute(normal, \"K1:Front door\"); -> OK");
            send("JALMEMEX_DOOR|101|PROVIDE_ACCESS");
            next("SET_STATE", state("101", "PROVIDE_ACCESS"));
            log("execute(provideAccess, \"K1:Front door\"); -> OK");
        }

        [Fact]
        public void ConfirmAlarmConfirmsItAtTheServiceAndReportsNormal()
        {
            site.Input("alarm Front door");
            doors();
            send("JALMEMEX_DOOR|101|CONFIRM_ALARM");
            next("SET_STATE", state("101", "NORMAL"));
            Assert.Equal("Alarm confirmed", next("SYS_MSG", m => m.SourceId == "101").GetParam(Msg.PARAM0));
            Assert.Equal("confirmAccessPoints Front door (Door) -> Front door", log("confirmAccessPoints"));
            lock (site) Assert.False(site.Points[0].Alarm);
        }
    }
}
