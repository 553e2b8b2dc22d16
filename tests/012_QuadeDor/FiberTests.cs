extern alias FiberSensys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using FiberApu;
using FSI.DeviceSDK.FiberDefenderDevice;
using JaldeRen;
using FiberSensys::QuadeDor.run.Devices;
using Xunit;

namespace Tests.FiberSensys
{
    /// <summary>The fiber-optic sensor driver as Program joins it: the core's messages in, the APU stand-in on loopback.</summary>
    [Collection("TreeBase")]
    public class FiberTests : IDisposable
    {
        readonly CoreProbe _core = new CoreProbe();
        readonly Apu _apu = new Apu("APU1", 2);
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Root _root;

        /// <summary>Head device and its first channel from the core; the head's inits passed: the APU is connected.</summary>
        public FiberTests()
        {
            _listener.Start();
            FiberDefenderAPUDevice.DefaultListeningPort = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(() => _apu.Serve(_listener)) { IsBackground = true }.Start();
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(Root).Assembly.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new Root("1", creator, true, false);
            _root.SetMessageSender(_core);
            core("FIBERSENSYS_DEVICE|2|INIT|address=127.0.0.1|device_name=APU1|dynamic_read_cnfg=1");
            Assert.Equal("CONTROL", state("2"));
            core("FIBERSENSYS_CHANNEL|3|INIT|parent_id=2|channel_name=Ch1|gain=10");
            core("FIBERSENSYS_DEVICE|2|INITS_PASSED");
            Assert.Equal("Append device APU1", _core.Next("SYS_INFO").GetParam("param0"));
            Assert.Equal("3", _core.Next("UPDATE_OBJECT").GetParam("objid"));
            Assert.Equal("Ch2", _core.Next("CREATE_OBJECT").GetParam("channel_name"));
            core("FIBERSENSYS_DEVICE|2|INITS_PASSED|ID_CHILD=3");
        }

        public void Dispose() { _listener.Stop(); }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        string state(string id) { Msg msg; do msg = _core.Next("SET_STATE"); while (msg.GetParam("objid") != id); return msg.GetParam("state"); }

        [Fact]
        public void ChannelAlarmSetsItsStateAndHandleAlarmClearsIt()
        {
            _apu.Operate("alarm APU1.Ch1 Alarm AlarmOn");
            var set = _core.Next("SET_STATE");
            Assert.Equal(new[] { "FIBERSENSYS_CHANNEL", "3", "ALARM" }, new[] { set.GetParam("objtype"), set.GetParam("objid"), set.GetParam("state") });
            Assert.EndsWith("ALARM AlarmOn on device APU1.Ch1", _core.Next("ALARM").GetParam("param0"));
            core("FIBERSENSYS_CHANNEL|3|HANDLE_ALARM");
            Assert.Equal("CONTROL", state("3"));
        }

        [Fact]
        public void ReadConfigUpdatesTheHeadAndChannels()
        {
            core("FIBERSENSYS_DEVICE|2|READ_CONFIG");
            Assert.Equal(FiberDefenderAPUDevice.DefaultListeningPort.ToString(), _core.Next("UPDATE_OBJECT").GetParam("port"));
            Assert.Equal("10", _core.Next("UPDATE_OBJECT").GetParam("gain"));
            Assert.Equal("The configuration is read.", _core.Next("SYS_INFO").GetParam("param0"));
        }

        [Fact]
        public void ChannelParamsAreWrittenToTheApu()
        {
            core("FIBERSENSYS_CHANNEL|3|SET_PARAMS|parent_id=2|channel_name=Ch1|gain=12|wind_rejection=0|enable=1");
            Assert.Equal("The configuration is sent.", _core.Next("SYS_INFO").GetParam("param0"));
            Assert.Equal("12", _apu.Setting("APU1.Ch1", "Gain"));
            Assert.Equal("Disabled", _apu.Setting("APU1.Ch1", "Wind Processing"));
        }

        [Fact]
        public void SettingChangedAtTheApuUpdatesTheChannel()
        {
            _apu.Operate("set APU1.Ch1 Sensitivity=7");
            var update = _core.Next("UPDATE_OBJECT");
            Assert.Equal(new[] { "FIBERSENSYS_CHANNEL", "3", "7" }, new[] { update.GetParam("objtype"), update.GetParam("objid"), update.GetParam("sensitivity_factor") });
        }

        /// <summary>Keeps all messages: the reconnect sends CONNECTED and the re-read from two threads.</summary>
        class Recorder : SharpHandlers.IMessageSender
        {
            readonly List<string> _sent = new List<string>();
            public int SendMsg(ref Msg msg) { lock (_sent) _sent.Add(msg.ToString()); return 0; }
            public void WaitFor(string text)
            {
                for (int i = 0; i < 300; i++, Thread.Sleep(100)) lock (_sent) if (_sent.Any(s => s.Contains(text))) return;
                throw new TimeoutException("no " + text);
            }
        }

        [Fact]
        public void LostLinkReconnectsAndRereads()
        {
            var sent = new Recorder();
            _root.SetMessageSender(sent);
            _apu.Operate("drop");
            sent.WaitFor("|DISCONNECTED");
            sent.WaitFor("Attempt to connect to device 127.0.0.1");
            sent.WaitFor("|CONNECTED");
            sent.WaitFor("objtype=FIBERSENSYS_DEVICE|objid=2|device_name=APU1");
        }

        [Fact]
        public void NewAddressWithoutApuLeavesChannelEditsUnwritten()
        {
            core("FIBERSENSYS_DEVICE|2|SET_PARAMS|address=127.0.0.2|device_name=APU1");
            _core.Next("CHECK_INITS");
            core("FIBERSENSYS_DEVICE|2|INITS_PASSED");
            Assert.Equal("No connect to APU device.", _core.Next("SYS_INFO").GetParam("param0"));
            core("FIBERSENSYS_CHANNEL|3|SET_PARAMS|parent_id=2|channel_name=Ch1|gain=12");
            Assert.Equal("No connect to APU device.", _core.Next("ERROR").GetParam("param0"));
            Assert.Equal("10", _apu.Setting("APU1.Ch1", "Gain"));
        }
    }
}
