extern alias Ralnotix;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DRAREREX.Misc;
using RalnotixPanel;
using Xunit;
using Root = Ralnotix::Ralnotix.Root;

namespace Tests.Ralnotix
{
    /// <summary>
    /// The intrusion-panel driver as Program joins it: the core's messages into its Root, the panel
    /// stand-in on 127.0.0.2 (the driver refuses 127.0.0.1) with RID 4660, so the session is
    /// encrypted after LCL.
    /// </summary>
    public class RalnotixTests : IDisposable
    {
        readonly CoreProbe _core = new CoreProbe();
        readonly Root _root = new Root("1");
        readonly int _port = freePort();
        readonly Panel _panel;

        public RalnotixTests()
        {
            _panel = new Panel(IPAddress.Parse("127.0.0.2"), _port, 4660, "1234", "1:ER,2:E", "1:R,5:O");
            _panel.Up();
            _root.SetMessageSender(_core);
            core("RALNOTIX|1|INIT");
            _core.Next("CONFIRM_INIT");
        }

        /// <summary>The panel goes first: with its link closed, the driver sends no DCN and waits none.</summary>
        public void Dispose() { _panel.Down(); _root.Release(); }

        static int freePort() { var l = new TcpListener(IPAddress.Parse("127.0.0.2"), 0); l.Start(); var port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return port; }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        /// <summary>Waits for the state of object id to be set to expected (within the probe's bound).</summary>
        void state(string id, string expected)
        {
            Msg msg;
            do msg = _core.Next("SET_STATE"); while (msg.GetParam("objid") != id || msg.GetParam("state") != expected);
        }

        Msg next(string action, string id) { Msg msg; do msg = _core.Next(action); while (msg.SourceId != id); return msg; }

        static void waitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(100);
            Assert.True(done());
        }

        /// <summary>Panel 10 with partition 10.1 and zone 10.5 (and the given objects), connected.</summary>
        void connect(string accessCode = "1234", params string[] lines)
        {
            // the panel answers once every object is in: the driver reads the status of the children it holds when it links
            _panel.Down();
            core("RALNOTIX_PROSYSPLUS|10|INIT|parent_id=1|ip=127.0.0.2|port=" + _port + "|access_code=" + accessCode);
            core("RALNOTIX_PROSYSPLUS_PARTITION|10.1|INIT|parent_id=10");
            core("RALNOTIX_PROSYSPLUS_ZONE|10.5|INIT|parent_id=10");
            foreach (var line in lines) core(line);
            _panel.Up();
        }

        [Fact]
        public void ConnectLogsInThenReadsPanelAndChildStatus()
        {
            connect();
            Assert.Equal("127.0.0.2:" + _port, next("CONNECTED", "10").GetParam("param0"));
            state("10", "NORMAL");
            state("10.1", "R");
            state("10.5", "O");
            Assert.Equal(new[] { "RID?", "RMT=1234", "LCL", "SSTT?", "PSTT1?", "ZSTT5?" }, _panel.Received.Take(6));
        }

        [Fact]
        public void PanelEventsSetStatesOrBecomeSystemMessagesAndAreAcknowledged()
        {
            connect();
            state("10.5", "O");
            _panel.Operate("zone 5 OTB");
            state("10.5", "T");
            _panel.Operate("message Mains failure");
            Assert.Equal("Mains failure", next("SYSTEM_MESSAGE", "10").GetParam("param0"));
            _panel.Operate("zone 9 O");
            _panel.Operate("panel S");
            waitFor(() => _panel.Received.Count(r => r.EndsWith(" ACK")) == 4);
        }

        [Fact]
        public void StatesCollapseToTheirHighestGroup()
        {
            connect();
            state("10.1", "R");
            core("RALNOTIX_PROSYSPLUS_ZONE|10.5|SET_PARAMS|parent_id=10|masking=2");
            _panel.Operate("zone 5 T");
            state("10.5", "MASKING");
            _panel.Operate("zone 5 OTL");
            state("10.5", "L");
            _panel.Operate("part 1 ERA1");
            state("10.1", "A");
            _panel.Operate("part 1 ERTO");
            state("10.1", "T");
            _panel.Operate("part 1 E");
            state("10.1", "NOT_READY");
            _panel.Operate("panel FT");
            state("10", "T");
            _panel.Operate("panel FS");
            state("10", "NORMAL");
        }

        [Fact]
        public void APartitionWithoutEIsReportedAsNotExisting()
        {
            connect();
            state("10.1", "R");
            _panel.Operate("part 1");
            state("10.1", "NOT_EXIST");
        }

        [Fact]
        public void AFrameWhoseStartCameWithThePreviousOneIsReadWhole()
        {
            connect();
            state("10.5", "O");
            _panel.Operate("pair zone 5 T ; zone 5 OL");
            state("10.5", "T");
            state("10.5", "L");
        }

        [Fact]
        public void ReadConfigCreatesTheMissingPartitionsAndZones()
        {
            connect();
            next("CONNECTED", "10");
            core("RALNOTIX_PROSYSPLUS|10|READ_CONFIG");
            var created = new[] { _core.Next("CREATE_OBJECT"), _core.Next("CREATE_OBJECT") };
            Assert.Equal(new[] { "RALNOTIX_PROSYSPLUS_PARTITION 10.2 10", "RALNOTIX_PROSYSPLUS_ZONE 10.1 10" },
                created.Select(m => m.GetParam("objtype") + " " + m.GetParam("objid") + " " + m.GetParam("parent_id")));
        }

        [Fact]
        public void ReactsArmPartitionsAndBypassZonesOrReportTheRefusal()
        {
            connect("1234", "RALNOTIX_PROSYSPLUS_PARTITION|10.2|INIT|parent_id=10");
            state("10.2", "NOT_READY");
            core("RALNOTIX_PROSYSPLUS_PARTITION|10.1|ARMP");
            state("10.1", "A");
            core("RALNOTIX_PROSYSPLUS_ZONE|10.5|ZBYPAS");
            waitFor(() => _panel.Zone(5) == "OB");
            core("RALNOTIX_PROSYSPLUS_PARTITION|10.2|STAYP");
            Assert.StartsWith("N24", next("SYSTEM_MESSAGE", "10.2").GetParam("param0"));
            core("RALNOTIX_PROSYSPLUS|10|DISARM");
            state("10.1", "R");
            Assert.Contains("DISARM", _panel.Received);
        }

        [Fact]
        public void LostLinkDisconnectsResetsAndReconnects()
        {
            connect();
            state("10", "NORMAL");
            _panel.Operate("drop");
            Assert.NotEqual("", next("DISCONNECTED", "10").GetParam("param0"));
            state("10", "DISCONNECTED");
            next("CONNECTED", "10");
            state("10", "NORMAL");
        }

        [Fact]
        public void LoopbackIsRefusedAndAWrongAccessCodeIsReportedOnce()
        {
            core("RALNOTIX_PROSYSPLUS|10|INIT|parent_id=1|ip=127.0.0.1|port=" + _port + "|access_code=1234");
            core("RALNOTIX_PROSYSPLUS_PARTITION|10.1|INIT|parent_id=10");
            Assert.Equal("Invalid controller IP address «127.0.0.1».", next("SYSTEM_MESSAGE", "10").GetParam("param0"));
            core("RALNOTIX_PROSYSPLUS_PARTITION|10.1|ARMP");
            Assert.Equal("No connection to the controller", next("SYSTEM_MESSAGE", "10.1").GetParam("param0"));
            core("RALNOTIX_PROSYSPLUS|10|SET_PARAMS|ip=127.0.0.2|port=" + _port + "|access_code=1111");
            Assert.Equal("N07: Wrong password.", next("DISCONNECTED", "10").GetParam("param0"));
            waitFor(() => _panel.Received.Count(r => r == "RMT=1111") >= 3);
            core("RALNOTIX_PROSYSPLUS|10|SET_PARAMS|ip=127.0.0.2|port=" + _port + "|access_code=1234");
            Assert.Equal("", next("DISCONNECTED", "10").GetParam("param0"));
            next("CONNECTED", "10");
        }
    }
}
