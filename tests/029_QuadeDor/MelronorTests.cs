extern alias melronor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using MelronorLine;
using melronor::QuadeDor;
using SharpHandlers;
using Xunit;

namespace Tests.Melronor
{
    /// <summary>The MELRONOR line driver as Program joins it: the core's messages, the line stand-in on a pty as COM5.</summary>
    [Collection("TreeBase")]
    public class MelronorTests : IDisposable, IMessageSender
    {
        readonly List<Msg> _sent = new List<Msg>();
        readonly SerialPair _serial = new SerialPair(5);
        readonly Line _line = new Line("1:0", "2:7", "3:41", "4:6", "5:10", "6:20");
        readonly string _cwd = Environment.CurrentDirectory;
        readonly MelronorRoot _root;

        public MelronorTests()
        {
            _line.Log = s => { };
            var bus = new FileStream(_serial.Device, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() => { try { _line.Serve(bus); } catch (IOException) { } }) { IsBackground = true }.Start();
            Environment.CurrentDirectory = _serial.Folder;
            _root = new MelronorRoot("1", (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(MelronorRoot).Assembly.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static)));
            _root.SetMessageSender(this);
            core("MELRONOR|1|INIT|port=5");
            wait("1", "SYSTEM_MESSAGE", "The serial port is open");
        }

        public void Dispose()
        {
            _root.Release();
            _serial.Dispose();
            Environment.CurrentDirectory = _cwd;
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        /// <summary>Waits (30 s at most) for a message not waited for yet: this action of this object, with this
        /// state (SET_STATE) or param0.</summary>
        Msg wait(string id, string action, string value = null)
        {
            var until = DateTime.Now.AddSeconds(30);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(m => m.Action == action && (m.SourceId == id || m.GetParam("objid") == id) &&
                        (value == null || m.GetParam(action == "SET_STATE" ? "state" : "param0") == value));
                    if (found != null) { _sent.Remove(found); return found; }
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero),
                        string.Format("no {0} {1} {2}", id, action, value));
                }
        }

        [Fact]
        public void SearchCreatesTheDevicesWithZonesAndRelays()
        {
            core("MELRONOR|1|SEARCH");
            wait("1", "SYSTEM_MESSAGE", "Searching for devices on the line");
            wait("1", "SYSTEM_MESSAGE", "Search done: 0 updated, 6 created, 0 deleted");
            lock (_sent)
            {
                var created = _sent.Where(m => m.Action == "CREATE_OBJECT").ToList();
                Assert.Equal("300", created.Single(m => m.GetParam("objid") == "1.2").GetParam("sensivity"));
                Assert.Equal(12, created.Count(m => m.GetParam("objtype") == "MELRONOR_SINGLE_ZONE" && m.GetParam("parent_id") == "1.3"));
                Assert.Equal(2, created.Count(m => m.GetParam("objtype") == "MELRONOR_FORT_K_RELAY"));
                Assert.Equal("1", created.Single(m => m.GetParam("objid") == "1.4").GetParam("letter"));
            }
        }

        [Fact]
        public void ASecondSearchOverAnUnchangedLineChangesNothing()
        {
            core("MELRONOR|1|SEARCH");
            wait("1", "SYSTEM_MESSAGE", "Search done: 0 updated, 6 created, 0 deleted");
            List<Msg> created;
            lock (_sent) created = _sent.Where(m => m.Action == "CREATE_OBJECT").ToList();
            foreach (var m in created)
            {
                var init = new Msg(m.GetParam("objtype"), m.GetParam("objid"), "INIT");
                foreach (var p in m) init.SetParam(p.Key, p.Value);
                _root.OnMessage(ref init);
            }
            core("MELRONOR|1|SEARCH");
            wait("1", "SYSTEM_MESSAGE", "Search done: 6 updated, 0 created, 0 deleted");
        }

        [Fact]
        public void PolledStatesRaiseEventsAndASilentDeviceIsLost()
        {
            core("MELRONOR_SENSOR|1.2|INIT|parent_id=1|address=1|type=0");
            wait("1.2", "LINK_OK");
            wait("1.2", "SET_STATE", "DISARMED");
            core("MELRONOR_SENSOR|1.2|ARM");
            wait("1.2", "SYSTEM_MESSAGE", "Arm");
            wait("1.2", "ARMED");
            wait("1.2", "SET_STATE", "ARMED");
            _line.Operate("tamper 1 1");
            wait("1.2", "TAMPER");
            wait("1.2", "SET_STATE", "ARMED|TAMPER");
            _line.Operate("tamper 1 0");
            core("MELRONOR_SENSOR|1.2|HANDLE_ALARMS");
            wait("1.2", "SET_STATE", "ARMED");
            wait("1.2", "ALARMS_HANDLED");
            _line.Operate("off 1");
            wait("1.2", "LINK_LOST");
            wait("1.2", "SET_STATE", "OFFLINE");
        }

        [Fact]
        public void AnAnswerWithABadCrcIsAskedAgain()
        {
            core("MELRONOR_SENSOR|1.2|INIT|parent_id=1|address=1|type=0");
            wait("1.2", "LINK_OK");
            _line.Operate("garble 1");
            core("MELRONOR_SENSOR|1.2|SEND_CFG");
            wait("1.2", "SYSTEM_MESSAGE", "Sensitivity written");
            lock (_sent) Assert.DoesNotContain(_sent, m => m.Action == "LINK_LOST");
        }

        [Fact]
        public void AnotherTypeAtTheAddressIsReportedOnce()
        {
            core("MELRONOR_SINGLE|1.8|INIT|parent_id=1|address=1|type=7");
            wait("1.8", "SYSTEM_MESSAGE", "Wrong device type: expected 7, the device answers 0");
            core("MELRONOR_DOUBLE|1.6|INIT|parent_id=1|address=5|type=10");
            wait("1.6", "LINK_OK");
            lock (_sent) Assert.DoesNotContain(_sent, m => m.SourceId == "1.8");
        }

        [Fact]
        public void SingleZoneAlarmIsKeptUntilHandled()
        {
            core("MELRONOR_SINGLE|1.3|INIT|parent_id=1|address=2|type=7|ctrl_mode=128");
            core("MELRONOR_SINGLE_ZONE|1.3.1|INIT|parent_id=1.3|address=1");
            core("MELRONOR_SINGLE_ZONE|1.3.2|INIT|parent_id=1.3|address=2");
            wait("1.3.2", "SET_STATE", "DISARMED");
            _line.Operate("zone 2 2");
            wait("1.3.2", "ALARM");
            _line.Operate("zone 2 1");
            wait("1.3.1", "ALARM");
            wait("1.3.2", "SET_STATE", "DISARMED|WAS_ALARM");
            core("MELRONOR_SINGLE_ZONE|1.3.2|HANDLE_ALARMS");
            wait("1.3.2", "ALARMS_HANDLED");
            core("MELRONOR_SINGLE|1.3|SET_ADJUST_MODE");
            wait("1.3", "SYSTEM_MESSAGE", "Mode changed");
            Assert.Equal(0xA0, _line.Devices[2].Params[0x22][1]);
        }

        [Fact]
        public void SingleZoneAlarmOutlivesTheArming()
        {
            core("MELRONOR_SINGLE|1.3|INIT|parent_id=1|address=2|type=7|ctrl_mode=128");
            core("MELRONOR_SINGLE_ZONE|1.3.2|INIT|parent_id=1.3|address=2");
            wait("1.3.2", "SET_STATE", "DISARMED");
            _line.Operate("zone 2 2");
            wait("1.3.2", "ALARM");
            _line.Operate("zone 2 0");  // the alarm ends and the block answers armed
            wait("1.3.2", "SET_STATE", "ARMED|WAS_ALARM");
        }

        [Fact]
        public void DoubleModeAndSetupAreWrittenAndReadBack()
        {
            core("MELRONOR_DOUBLE|1.6|INIT|parent_id=1|address=5|type=10|letter=0");
            wait("1.6", "SET_STATE", "DISARMED|INTRUDER_LOW|DUTY_MODE");
            core("MELRONOR_DOUBLE|1.6|TRESHOLD");
            wait("1.6", "SYSTEM_MESSAGE", "The mode Threshold is not active");
            core("MELRONOR_DOUBLE|1.6|MODE");
            wait("1.6", "SYSTEM_MESSAGE", "Mode changed");
            wait("1.6", "SET_STATE", "DISARMED|INTRUDER_LOW|ADJUST_MODE");
            core("MELRONOR_DOUBLE|1.6|SETUP|mode=1|treshold=2|delay=3");
            wait("1.6", "SET_STATE", "DISARMED|INTRUDER_HIGH|ADJUST_MODE");
        }

        [Fact]
        public void BlockMSetupDisarmAndAnalogDisplay()
        {
            core("MELRONOR_MELRONOR_M|1.4|INIT|parent_id=1|address=3|type=41|letter=1|ind_timeout=1");
            wait("1.4", "DISARMED");
            wait("1.4", "SET_STATE", "DISARMED|DUTY_MODE|INTRUDER_LOW");
            var analog = wait("1.4", "ANALOG_PARAMS");
            Assert.Equal("3", analog.GetParam("ANALOG.count"));
            Assert.Equal("70", analog.GetParam("ANALOG.value.2"));
            core("MELRONOR_MELRONOR_M|1.4|SETUP|mode=9|delay=1|treshold=1");
            wait("1.4", "SYSTEM_MESSAGE", "Invalid configuration parameters");
            // each parameter is looked for itself, not the mode alone
            core("MELRONOR_MELRONOR_M|1.4|SETUP|mode=2|delay=3");
            wait("1.4", "SYSTEM_MESSAGE", "Invalid configuration parameters");
            core("MELRONOR_MELRONOR_M|1.4|SETUP|mode=2|delay=3|treshold=4");
            wait("1.4", "SYSTEM_MESSAGE", "Block M configuration written");
            wait("1.4", "SET_STATE", "DISARMED|ADJUST_MODE|INTRUDER_HIGH");
            _line.Operate("state 3 0");
            core("MELRONOR_MELRONOR_M|1.4|ARM");
            wait("1.4", "SET_STATE", "ARMED|ADJUST_MODE|INTRUDER_HIGH");
            core("MELRONOR_MELRONOR_M|1.4|DISARM");
            wait("1.4", "DISARMED");
            wait("1.4", "SET_STATE", "ADJUST_MODE|INTRUDER_HIGH|DISARMED");
        }

        [Fact]
        public void BlockMSetupWritesTheLetterAsSynced()
        {
            var written = new List<string>();
            _line.Log = s => { lock (written) if (s.StartsWith("parameter 03 of 3")) written.Add(s); };
            core("MELRONOR_MELRONOR_M|1.4|INIT|parent_id=1|address=3|type=41|letter=2");
            wait("1.4", "SET_STATE", "DISARMED|DUTY_MODE|INTRUDER_LOW");
            core("MELRONOR_MELRONOR_M|1.4|SETUP|mode=2|delay=3|treshold=4");
            wait("1.4", "SYSTEM_MESSAGE", "Block M configuration written");
            lock (written) Assert.Equal(new[] { "parameter 03 of 3 = 05-01-00-00", "parameter 03 of 3 = 63-01-00-00" }, written);
        }

        [Fact]
        public void RelayAndLedCommandsReachTheDevices()
        {
            core("MELRONOR_FORT_K|1.5|INIT|parent_id=1|address=4|type=6");
            core("MELRONOR_FORT_K_RELAY|1.5.2|INIT|parent_id=1.5|address=2");
            core("MELRONOR_LED|1.7|INIT|parent_id=1|address=6|type=20|brightness=128");
            wait("1.5", "LINK_OK");
            core("MELRONOR_FORT_K_RELAY|1.5.2|ON");
            wait("1.5", "SYSTEM_MESSAGE", "Relay switched");
            Assert.Equal(2, _line.Devices[4].Relays);
            wait("1.7", "LINK_OK");
            core("MELRONOR_LED|1.7|SET_BR_50");
            var until = DateTime.Now.AddSeconds(20);
            while (_line.Devices[6].Brightness != 125 && DateTime.Now < until) Thread.Sleep(50);
            Assert.Equal(125, _line.Devices[6].Brightness);
        }
    }
}
