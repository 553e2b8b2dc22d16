extern alias Detectomat;
using System;
using System.Net;
using System.Net.Sockets;
using DetectomatPanel;
using DRAREREX.Misc;
using Xunit;
using DTMRoot = Detectomat::QuadeDor.DTMRoot;

namespace Tests.Detectomat
{
    /// <summary>The fire panel driver as Program joins it: the core's messages in, the panel stand-in on loopback TCP.</summary>
    public class DetectomatTests : IDisposable
    {
        readonly CoreProbe _core = new CoreProbe();
        readonly Panel _panel;
        readonly DTMRoot _root = new DTMRoot("1");

        /// <summary>Root, device (uid "&lt;JD1&gt;" in base64) and its parts; CHECK_PASSED starts the polling.</summary>
        public DetectomatTests()
        {
            int port = freePort();
            _panel = new Panel("<JD1>", port);
            _panel.Up();
            _panel.Operate("input 2 1");
            _root.SetMessageSender(_core);
            core("DETECTOMAT|1|INIT");
            _core.Next("CHECK_INIT");
            core("DETECTOMAT_DEVICE|1.1|INIT|ip=127.0.0.1|port=" + port + "|uid=PEpEMT4\\=");
            core("DETECTOMAT_LOOP|1.1.1|INIT|number=2");
            core("DETECTOMAT_ZONE|1.1.2|INIT|number=3");
            core("DETECTOMAT_DETECTOR|1.1.2.1|INIT|number=1");
            core("DETECTOMAT_ZONE|1.1.3|INIT|number=4");
            core("DETECTOMAT_DETECTOR|1.1.3.1|INIT|number=1");
            core("DETECTOMAT_INPUT|1.1.4|INIT|number=2");
            core("DETECTOMAT_OUTPUT|1.1.5|INIT|number=1");
            core("DETECTOMAT|1|CHECK_PASSED");
            Assert.Equal("1.1", _core.Next("LINK_OK").SourceId);
        }

        public void Dispose() { _root.Release(); _panel.Down(); }

        static int freePort() { var l = new TcpListener(IPAddress.Loopback, 0); l.Start(); var port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return port; }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        string state(string id) { Msg msg; do msg = _core.Next("SET_STATE"); while (msg.GetParam("objid") != id); return msg.GetParam("state"); }

        Msg next(string action, string id) { Msg msg; do msg = _core.Next(action); while (msg.SourceId != id); return msg; }

        [Fact]
        public void StatusSetsInputsAndPower()
        {
            Assert.Equal("ON", state("1.1.4"));
            _panel.Operate("power 0");
            next("POWER_MISSING", "1.1");
            Assert.Equal("POWER_EX", state("1.1"));
        }

        [Fact]
        public void PanelEventsReachTheZoneDetectorAndLoopTheyName()
        {
            _panel.Operate("event 01 03010407");
            _panel.Operate("event 02 AA020000");
            Assert.Equal("1.1.2", _core.Next("ALARM").SourceId);
            Assert.Equal("1.1.2.1", _core.Next("ALARM").SourceId);
            Assert.Equal("1.1.1", _core.Next("FAILURE").SourceId);
            Assert.Equal("FAILURE", state("1.1.1"));
        }

        [Fact]
        public void SwitchOnIsSentToThePanel()
        {
            core("DETECTOMAT_OUTPUT|1.1.5|SWITCH_ON");
            Assert.Equal("Command executed successfully", next("SYSTEM_MESSAGE", "1.1").GetParam("param0"));
            Assert.Equal("1000", _panel.Outputs);
            next("ON", "1.1.5");
        }

        [Fact]
        public void TestAlarmIsClearedByVirtualReset()
        {
            core("DETECTOMAT_DEVICE|1.1|DO_ALARM");
            Assert.Equal("ALARM", state("1.1.2.1"));
            core("DETECTOMAT_DEVICE|1.1|VIRTUAL_RESET");
            Assert.Equal("Virtual reset done", next("SYSTEM_MESSAGE", "1.1.2").GetParam("param0"));
            Assert.Equal("", state("1.1.2.1"));
        }

        [Fact]
        public void LostPanelSetsLostAndNewParamsReconnect()
        {
            _panel.Down();
            next("LINK_LOST", "1.1");
            Assert.Equal("LOST", state("1.1.2"));
            int port = freePort();
            var other = new Panel("<JD1>", port);
            other.Up();
            try
            {
                core("DETECTOMAT_DEVICE|1.1|SET_PARAMS|ip=127.0.0.1|port=" + port + "|uid=PEpEMT4\\=");
                next("LINK_OK", "1.1");
                Assert.Equal("", state("1.1.2"));
            }
            finally { other.Down(); }
        }
    }
}
