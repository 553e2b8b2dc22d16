using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using abc_2_run.Intellect.Objects;
using DRAREREX.Misc;
using JaldeRen;
using SharpHandlers;
using Xunit;

namespace Tests.Abc2
{
    /// <summary>The ABC-2 driver as Program joins it, with the controller stand-in (stubs/Abc2Controller) on 127.0.0.1.</summary>
    [Collection("TreeBase")]
    public class Abc2Tests : IDisposable, IMessageSender
    {
        const int Port = 47201;
        readonly List<Msg> _sent = new List<Msg>();
        readonly Process _device;
        readonly Abc2IntellectObject _root;

        public Abc2Tests()
        {
            _device = Process.Start(new ProcessStartInfo("mono",
                string.Format("\"{0}\" {1} 7", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Abc2Controller.exe"), Port))
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
            var first = _device.StandardOutput.ReadLine();
            Assert.True(first == "listening " + Port, first ?? _device.StandardError.ReadToEnd());
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" }, { 1, "patronymic" } }, null, null);
            SprParser.InitReaderTypes(new[] { "ABC_2_ARC_READER" });
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(Abc2IntellectObject).Assembly.GetType("abc_2_run.Program").GetMethod("createChild", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new Abc2IntellectObject("1", creator);
            _root.SetMessageSender(this);
        }

        public void Dispose()
        {
            _root.Release();
            _device.Kill();
            _device.WaitForExit();
            _device.Dispose();
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        // The driver starts its connection loop from the message: off the test thread.
        void core(string text) { var msg = new Msg(text); CoreProbe.OffTestThread(() => _root.OnMessage(ref msg)); }

        void device(string line) { _device.StandardInput.WriteLine(line); }

        /// <summary>Waits (30 s at most) for this action of this object, or a SET_STATE of it to this state.</summary>
        Msg wait(string id, string action, string state = null)
        {
            var end = DateTime.Now.AddSeconds(30);
            lock (_sent)
                while (true)
                {
                    var i = _sent.FindIndex(m => m.Action == action &&
                        (state == null ? m.SourceId == id : m.GetParam("objid") == id && m.GetParam("state") == state));
                    if (i >= 0) { var m = _sent[i]; _sent.RemoveRange(0, i + 1); return m; }
                    var left = end - DateTime.Now;
                    Assert.True(left > TimeSpan.Zero, "no " + action + " " + state + " of " + id);
                    Monitor.Wait(_sent, left);
                }
        }

        void start(int port = Port)
        {
            core("ABC_2|1|INIT|_udp_address=127.0.0.1|_udp_command_port=" + port + "|_udp_event_port=47202|_controller_version=19|_abc_id=7|_unhandled_events=1");
            core("ABC_2_ARC|2|INIT|parent_id=1|_address=1");
            core("ABC_2_ARC_READER|3|INIT|parent_id=2|_address=2");
        }

        [Fact]
        public void ConnectsAndReportsStates()
        {
            start();
            wait("1", "CONNECTED");
            wait("1", "SET_STATE", "WORK_MODE");
            wait("2", "SET_STATE", "NORMAL");
            wait("3", "SET_STATE", "DUTY");
        }

        [Fact]
        public void DeviceEventsBecomeCoreEvents()
        {
            start();
            wait("1", "CONNECTED");
            device("event 0x23 0x80");
            wait("1", "AC_TROUBLE_EVENT");
            device("event 0x61 0x02");
            wait("3", "READER_MANUAL_OPEN_MODE_EVENT");
            device("event 0x7F 0x05");
            Assert.Contains("EventType:0x7F", wait("1", "UNHANDLED_EVENT").GetParam("param0"));
        }

        [Fact]
        public void CardRequestsAreChecked()
        {
            start();
            wait("1", "CONNECTED");
            device("rar 0 2 12 345");
            Assert.Equal("345", wait("3", "INTELLECT_ACCESS_FORBID_UC_EVENT").GetParam("card"));
            core("ABC_2|1|SETUP_PERSON|person_id=5|name=Eve|facility_code=12|card=345|level_id=");
            device("rar 0 2 12 345");
            Assert.Equal("5", wait("3", "INTELLECT_ACCESS_FORBID_AL_EVENT").GetParam("param1"));
        }

        [Fact]
        public void ControllerReacts()
        {
            start();
            wait("1", "CONNECTED");
            core("ABC_2|1|WRITE_DATE_TIME");
            wait("1", "WRITE_DATE_TIME_SUCCESS");
            core("ABC_2|1|FIRE_ALARM_DEACTIVATE");
            wait("1", "FIRE_ALARM_DEACTIVATE_SUCCESS");
            core("ABC_2|1|WRITE_RAM_MAP");
            wait("1", "WRITE_RAM_MAP_SUCCESS");
            core("ABC_2|1|WRITE_CONFIG");
            wait("1", "WRITE_CONFIG_SUCCESS");
            core("ABC_2|1|WRITE_ACS");
            wait("1", "WRITE_ACS_SUCCESS");
        }

        [Fact]
        public void ReaderReacts()
        {
            start();
            wait("3", "SET_STATE", "DUTY");
            core("ABC_2_ARC_READER|3|OPEN");
            wait("3", "OPEN_SUCCESS");
            wait("3", "SET_STATE", "OPEN");
            core("ABC_2_ARC_READER|3|FORCED_ACCESS");
            wait("3", "FORCED_ACCESS_SUCCESS");
        }

        [Fact]
        public void CardOfALevelThatComesBackIsWrittenAgain()
        {
            const string level = "ABC_2|1|SETUP_LEVEL|level=1|READER.reader_id.count=1|READER.reader_type.0=ABC_2_ARC_READER|READER.reader_id.0=3|READER.time_zone.0=";
            core("ABC_2|1|INIT|_udp_address=127.0.0.1|_udp_command_port=" + Port + "|_udp_event_port=47202|_controller_version=19|_abc_id=7|_dynamic=1");
            core("ABC_2_ARC|2|INIT|parent_id=1|_address=1");
            core("ABC_2_ARC_READER|3|INIT|parent_id=2|_address=2");
            wait("1", "CONNECTED");
            core("ABC_2|1|WRITE_ACS");
            wait("1", "WRITE_ACS_SUCCESS");
            core(level + "*");
            wait("1", "ADD_ACCESS_LEVEL_SUCCESS");
            core("ABC_2|1|SETUP_PERSON|person_id=5|name=Eve|facility_code=12|card=345|level_id=1");
            wait("1", "ADD_CARD_SUCCESS");
            core(level + "-");
            wait("1", "REMOVE_CARD_SUCCESS");
            core(level + "*");
            wait("1", "ADD_ACCESS_LEVEL_SUCCESS");
            wait("1", "ADD_CARD_SUCCESS");
        }

        [Fact]
        public void NoControllerIsReported()
        {
            start(47299);
            Assert.NotEmpty(wait("1", "DISCONNECTED").GetParam("param0"));
        }
    }
}
