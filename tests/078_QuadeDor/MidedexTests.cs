using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using MidedexPanel;
using QuadeDor;
using SharpHandlers;
using Xunit;

namespace Tests.Midedex
{
    /// <summary>The fire-panel driver as Program joins it: the core's messages, the panel network stand-in on a pty as COM&lt;n&gt;.</summary>
    public class MidedexTests : IDisposable, IMessageSender
    {
        readonly List<Msg> _sent = new List<Msg>();
        int _mark;
        // Each test's line has a port number of its own: an earlier test's driver whose connector
        // reopens its line after Release (the working folder is shared) looks for its own COM<n>.
        static int _lastPort = 5;
        readonly int _port = _lastPort += 2;
        readonly SerialPair _serial = new SerialPair(_lastPort);
        readonly List<SerialPair> _more = new List<SerialPair>();
        readonly PanelNet _net = new PanelNet(1234);
        readonly ConcurrentQueue<string> _requests = new ConcurrentQueue<string>();
        readonly string _cwd = Environment.CurrentDirectory;
        readonly MidedexRoot _root;

        public MidedexTests()
        {
            serve(_net, _serial);
            _net.Log = _requests.Enqueue;
            Environment.CurrentDirectory = _serial.Folder;
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(MidedexRoot).Assembly.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new MidedexRoot("1", creator);
            _root.SetMessageSender(this);
            core("MIDEDEX|1|INIT|port=" + _port + "|baudrate=9600");
            wait("1", "CHECK_INIT");
            wait("1", "SET_STATE", "ARMED");
        }

        public void Dispose()
        {
            // Lines go after the driver stops polling, so no link loss restarts its connect loop.
            _root.Release();
            Environment.CurrentDirectory = _cwd;
            _serial.Dispose();
            _more.ForEach(pair => pair.Dispose());
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        SerialPair pair(int port)
        {
            var serial = new SerialPair(port);
            _more.Add(serial);
            return serial;
        }

        static void serve(PanelNet net, SerialPair serial)
        {
            var line = new FileStream(serial.Device, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() => { try { net.Serve(line); } catch (IOException) { } }) { IsBackground = true }.Start();
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        static bool matches(Msg m, string id, string action, string value)
        {
            return m.Action == action && (m.SourceId == id || m.GetParam("objid") == id) &&
                (value == null || m.GetParam(action == "SET_STATE" ? "state" : "param0") == value);
        }

        /// <summary>Waits (30 s at most) for a message sent since the last mark: this action of this object, with
        /// this state (SET_STATE) or text (param0).</summary>
        Msg wait(string id, string action, string value = null)
        {
            var until = DateTime.Now.AddSeconds(30);
            lock (_sent)
                while (true)
                {
                    var found = _sent.Skip(_mark).FirstOrDefault(m => matches(m, id, action, value));
                    if (found != null) return found;
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero),
                        string.Format("no {0} {1} {2}", id, action, value));
                }
        }

        void mark() { lock (_sent) _mark = _sent.Count; }

        List<Msg> sent() { lock (_sent) return _sent.ToList(); }

        /// <summary>The objects the core would INIT after a configuration read of the stand-in's master panel.</summary>
        void tree()
        {
            foreach (var line in new[] {
                "MIDEDEX_FP|1.1|INIT|parent_id=1|number=0|address=1234",
                "MIDEDEX_LOOP|1.1.1|INIT|parent_id=1.1|number=1",
                "MIDEDEX_FD71|1.1.1.1|INIT|parent_id=1.1.1|number=1",
                "MIDEDEX_FD7203IO|1.1.1.2|INIT|parent_id=1.1.1|number=2",
                "MIDEDEX_FD7203IO_IN|1.1.1.2.1|INIT|parent_id=1.1.1.2|number=1",
                "MIDEDEX_ZONE|1.1.1|INIT|parent_id=1.1|number=1",
                "MIDEDEX_ZONE|1.1.2|INIT|parent_id=1.1|number=2" })
                core(line);
            wait("1.1", "SYSTEM_MESSAGE", "States synchronized");
            mark();
        }

        [Fact]
        public void CheckAndNewPortParams()
        {
            core("MIDEDEX|1|CHECK_PASSED");
            Assert.True(MidedexRoot.IsInitsReceived);
            // The new port: a second pair, its driver end linked as COM<n+1> beside COM<n>.
            var serial8 = pair(_port + 1);
            var net8 = new PanelNet(1234);
            serve(net8, serial8);
            Process.Start("ln", "-s " + Path.Combine(serial8.Folder, "COM" + (_port + 1)) + " COM" + (_port + 1)).WaitForExit();
            core("MIDEDEX|1|SET_PARAMS|port=" + (_port + 1) + "|baudrate=9600");
            Thread.Sleep(1500);
            tree();
            net8.Operate("fire 0 1 1");
            wait("1.1.1.1", "SET_STATE", "FIRE");
        }

        /// <summary>Whether this process holds the line behind COM&lt;n&gt; open.</summary>
        static bool held(string line)
        {
            var find = Process.Start(new ProcessStartInfo("find", "/proc/" + Process.GetCurrentProcess().Id + "/fd -lname " + line)
                { UseShellExecute = false, RedirectStandardOutput = true });
            var found = find.StandardOutput.ReadToEnd();
            find.WaitForExit();
            return found.Trim().Length > 0;
        }

        [Fact]
        public void ANewPortLetsTheOldLineGo()
        {
            var readlink = Process.Start(new ProcessStartInfo("readlink", "-f COM" + _port) { UseShellExecute = false, RedirectStandardOutput = true });
            var line = readlink.StandardOutput.ReadToEnd().Trim();
            readlink.WaitForExit();
            Assert.True(held(line));
            var serial8 = pair(_port + 1);
            serve(new PanelNet(1234), serial8);
            Process.Start("ln", "-s " + Path.Combine(serial8.Folder, "COM" + (_port + 1)) + " COM" + (_port + 1)).WaitForExit();
            core("MIDEDEX|1|SET_PARAMS|port=" + (_port + 1) + "|baudrate=9600");
            var until = DateTime.Now.AddSeconds(30);
            while (held(line) && DateTime.Now < until) Thread.Sleep(100);
            Assert.False(held(line), "the old line is still open");
        }

        [Fact]
        public void LinkLostAndBack()
        {
            tree();
            _serial.Dispose();
            wait("1", "SET_STATE", "LOST");
            wait("1.1", "LINK_LOST");
            wait("1.1.2", "SET_STATE", "LOST");
            mark();
            var again = pair(_port);
            serve(new PanelNet(1234), again);
            Environment.CurrentDirectory = again.Folder;
            wait("1", "SET_STATE", "ARMED");
            wait("1.1", "SYSTEM_MESSAGE", "States synchronized");
            wait("1.1.2", "SET_STATE", "ARMED");
        }

        [Fact]
        public void PollRoutesEventsAndStates()
        {
            tree();
            // A spoiled checksum fails the poll: the panel and its zones lose the link, then resync.
            _net.Operate("garble");
            wait("1.1", "SET_STATE", "LOST");
            wait("1.1.1", "LINK_LOST");
            wait("1.1", "SYSTEM_MESSAGE", "States synchronized");
            mark();
            _net.Operate("input 0 1 2 1");
            _net.Operate("fault 0 5 0 1 2 0");
            _net.Operate("event 0 99 0 0 0 0");
            _net.Operate("fire 0 1 1");
            wait("1.1.1.2.1", "7_ON");
            wait("1.1.1.2", "5_ON");
            wait("1.1", "SYSTEM_MESSAGE", "Unknown event code: 99");
            wait("1.1.1.1", "2_ON");
            wait("1.1.1", "4_ON");
            wait("1.1.1.2", "SET_STATE", "FAULT");
            wait("1.1.1.2.1", "SET_STATE", "ACTIVATED");
            wait("1.1.1.1", "SET_STATE", "FIRE");
            wait("1.1", "SET_STATE", "FIRE");
            wait("1.1.1", "SET_STATE", "FIRE");
        }

        [Fact]
        public void SyncCreatesAndDeletes()
        {
            tree();
            core("MIDEDEX_FP|1.2|INIT|parent_id=1|number=1|address=1235");
            core("MIDEDEX|1|SYNC_CFG_FULL|address=1234");
            core("MIDEDEX|1|SYNC_CFG_FULL|address=1234");
            wait("1", "SYSTEM_MESSAGE", "Synchronization is already in progress");
            wait("1", "SYSTEM_MESSAGE", "Configuration read completed");
            var created = sent().Where(m => m.Action == "CREATE_OBJECT").Select(m => m.GetParam("objtype") + " " + m.GetParam("objid")).ToList();
            Assert.Equal(19, created.Count);
            Assert.Contains("MIDEDEX_FD7203IO_IN 1.1.1.2.1", created);
            Assert.Contains("MIDEDEX_ZONE 1.1.2", created);
            Assert.DoesNotContain("MIDEDEX_FD71 1.1.1.4", created);
            Assert.Equal("1.1", wait("1.2", "CREATE_OBJECT").GetParam("master_id"));
            Assert.DoesNotContain(sent(), m => m.Action == "DELETE_OBJECT");
            mark();
            _net.Operate("remove 1");
            core("MIDEDEX|1|SYNC_ONLY_PANELS|address=1234");
            Assert.Equal("MIDEDEX_FP", wait("1.2", "DELETE_OBJECT").GetParam("objtype"));
            wait("1", "SYSTEM_MESSAGE", "Configuration read completed");
            core("MIDEDEX_FP|1.1|SYNC_CFG");
            core("MIDEDEX|1|STOP_SYNC");
            wait("1", "SYSTEM_MESSAGE", "Configuration read interrupted");
        }

        [Fact]
        public void RootCommandsReachPanels()
        {
            tree();
            _net.Operate("fire 0 1 1");
            wait("1.1", "SET_STATE", "FIRE");
            core("MIDEDEX|1|OFF_SIREN");
            wait("1.1", "SYSTEM_MESSAGE", "Executed: stop sirens");
            core("MIDEDEX|1|RESET_FIRES");
            wait("1.1", "SYSTEM_MESSAGE", "Executed: reset fires");
            wait("1.1.1.1", "2_OFF");
            core("MIDEDEX|1|SET_DATETIME");
            wait("1.1", "SYSTEM_MESSAGE", "Executed: set panel date and time");
            Assert.Contains("request 29 [00-10-00] -> 00", _requests);
            Assert.Contains("request 29 [00-02-00] -> 00", _requests);
            Assert.True(Math.Abs(_net.Panels[0].ClockShift.TotalSeconds) < 5);
        }

        [Fact]
        public void PanelCommands()
        {
            tree();
            core("MIDEDEX_FP|1.1|GET_DATETIME");
            core("MIDEDEX_FP|1.1|RESTART");
            wait("1.1", "SYSTEM_MESSAGE", "Executed: read panel date and time");
            wait("1.1", "SYSTEM_MESSAGE", "Executed: restart panel");
            Assert.Contains(sent(), m => m.GetParam("param0").StartsWith("Panel date and time: "));
            wait("1.1", "1_ON");
            mark();
            core("MIDEDEX_FP|1.1|REFRESH_STATES");
            wait("1.1", "SYSTEM_MESSAGE", "States synchronized");
        }

        [Fact]
        public void ZoneAndDeviceDisable()
        {
            tree();
            core("MIDEDEX_ZONE|1.1.2|SET_DISABLE");
            core("MIDEDEX_FD7203IO|1.1.1.2|SET_DISABLE");
            wait("1.1.2", "SYSTEM_MESSAGE", "Executed: disable zone");
            wait("1.1.1.2", "SYSTEM_MESSAGE", "Executed: disable device");
            wait("1.1.2", "SET_STATE", "DISABLED");
            wait("1.1.1.2.1", "SET_STATE", "DISABLED");
            Assert.Equal(new byte[] { 2 }, _net.Panels[0].DisabledIO);
            core("MIDEDEX_FD7203IO|1.1.1.2|SET_ENABLE");
            wait("1.1.1.2", "SET_STATE", "ARMED");
            Assert.Empty(_net.Panels[0].DisabledIO);
        }
    }
}
