using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using Xunit;
using Device = EdpPanel.Panel;
using Root = Zenbebex.SPC.run.Intellect.Objects.Root;

namespace Tests.ZenbebexSPC
{
    /// <summary>The driver as Program joins it (Root + createDelegate), a panel stand-in on loopback over UDP or TCP.</summary>
    [Collection("TreeBase")]
    public class SpcTests : IDisposable
    {
        static readonly CreateChildDelegate create = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
            typeof(Root).Assembly.GetType("Zenbebex.SPC.run.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));

        readonly CoreProbe core = new CoreProbe();
        readonly Root root;
        readonly int gatePort = port(), panelPort = port();
        readonly Device panel = new Device(100, 2, 1, 1);
        readonly List<string> frames = new List<string>(), states = new List<string>();

        public SpcTests()
        {
            root = new Root("1", create);
            root.SetMessageSender(core);
            panel.Log += line => { lock (frames) frames.Add(line); };
        }

        static int port()
        {
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
        }

        void send(string text)
        {
            var msg = new Msg(text);
            root.OnMessage(ref msg);
        }

        /// <summary>Root, gate g1 on the given layer, panel p1 (serial 100) with zones z1 z2, area a1, output o1.</summary>
        void tree(int layer, int pollMaster = 1, int period = 3)
        {
            send("MITAVIA|1|INIT|number=1");
            send("ZENBEBEX_GATE|g1|INIT|parent_id=1|ip_address=127.0.0.1|transport_layer=" + layer + "|port=" + gatePort);
            send("ZENBEBEX_PANEL|p1|INIT|parent_id=1|gate=g1|number=100|ip_address=127.0.0.1|port=" + panelPort + "|period=" + period + "|poll_master=" + pollMaster);
            send("ZENBEBEX_ZONE|z1|INIT|parent_id=p1|number=1");
            send("ZENBEBEX_ZONE|z2|INIT|parent_id=p1|number=2");
            send("ZENBEBEX_AREA|a1|INIT|parent_id=p1|number=1");
            send("ZENBEBEX_OUTPUT|o1|INIT|parent_id=p1|number=1");
        }

        void connect(int layer)
        {
            tree(layer);
            panel.Start(new IPEndPoint(IPAddress.Loopback, gatePort), layer == 1, panelPort);
            core.Next("CONNECTED");
        }

        /// <summary>Waits for this state of the object; the states of one refresh come in any order.</summary>
        void expect(string id, string state)
        {
            while (!states.Contains(id + "=" + state))
            {
                var msg = core.Next("SET_STATE");
                states.Add(msg.GetParam("objid") + "=" + msg.GetParam("state"));
            }
        }

        /// <summary>The next reply to a command, from the object it names.</summary>
        string result(string id, string action = "COMMAND_COMLETED")
        {
            var msg = core.Next(action);
            Assert.Equal(id, msg.SourceId);
            return msg.GetParam("param0");
        }

        bool seen(string frame)
        {
            for (int i = 0; i < 600; i++, Thread.Sleep(50))
                lock (frames) if (frames.Exists(f => f.StartsWith(frame))) return true;
            return false;
        }

        public void Dispose()
        {
            send("ZENBEBEX_PANEL|p1|DELETE");
            send("ZENBEBEX_GATE|g1|DELETE");
            send("ZENBEBEX_GATE|g2|DELETE");
        }

        [Fact]
        public void UdpPanelConnectsReportsEventsAndStates()
        {
            tree(0);
            Assert.Equal("CHECK_INITS", core.Next("CHECK_INITS").Action);
            Assert.Equal(gatePort.ToString(), core.Next("ENABLE").GetParam("port"));
            panel.Start(new IPEndPoint(IPAddress.Loopback, gatePort), false, panelPort);
            Assert.Equal("p1", core.Next("CONNECTED").SourceId);
            Assert.True(seen("in 1/1"));
            panel.Flags["TAMPER"] = 1;
            panel.SetZone(2, "Open");
            Assert.Equal("z2", core.Next("EVENT_ZO").SourceId);
            expect("z2", "OPEN");
            expect("p1", "CONNECTED|TAMPER|PSU_MAIN");

            var moved = port();
            send("ZENBEBEX_GATE|g1|SET_PARAMS|parent_id=1|ip_address=127.0.0.1|transport_layer=0|port=" + moved);
            core.Next("DISABLE");
            Assert.Equal(moved.ToString(), core.Next("ENABLE").GetParam("port"));
        }

        [Fact]
        public void AreaCommandsAreRefusedWhileAZoneIsOpenThenSet()
        {
            connect(0);
            panel.Zones[1] = "Open";
            send("ZENBEBEX_PANEL|p1|SET");
            Assert.Equal("'Set'. Area not ready", result("a1", "COMMAND_ERROR"));
            send("ZENBEBEX_AREA|a1|PARTSET_B");
            result("a1");
            Assert.Equal(2, panel.Areas[1]);
        }

        [Fact]
        public void ZoneCommandsAndAcknowledge()
        {
            connect(0);
            send("ZENBEBEX_ZONE|z1|ISOLATE");
            result("z1");
            Assert.Equal("Isolate", panel.Zones[1]);
            panel.Zones[2] = "Alarm";
            expect("z2", "ALARM");
            send("ZENBEBEX_ZONE|z2|ACKNOWLEDGE");
            expect("z2", "ALARM_CONFIRMED");
            Assert.Equal("Reset alerts", result("p1"));
            Assert.Equal("Closed", panel.Zones[2]);
        }

        [Fact]
        public void OutputAndPanelCommands()
        {
            connect(0);
            send("ZENBEBEX_OUTPUT|o1|SET");
            result("o1");
            Assert.True(panel.Outputs[1]);
            panel.ClockOffset = TimeSpan.FromHours(5);
            send("ZENBEBEX_PANEL|p1|SET_TIME");
            Assert.Equal("Set panel time", result("p1"));
            Assert.True(Math.Abs(panel.ClockOffset.TotalSeconds) < 2);
            send("ZENBEBEX_PANEL|p2|INIT|parent_id=1|gate=g9|number=200");
            send("ZENBEBEX_PANEL|p2|SET_TIME");
            Assert.Equal("'Set panel time' Gate not selected", result("p2", "COMMAND_ERROR"));
        }

        /// <summary>The driver polls a panel that never spoke (it threw on the unknown endpoint), loses it and times a command out.</summary>
        [Fact]
        public void DriverPollsSilentPanelThenTimesOut()
        {
            tree(0, 0, 1);
            panel.Silent = true;
            panel.Start(new IPEndPoint(IPAddress.Loopback, gatePort), false, panelPort);
            Assert.True(seen("in 1/0"));
            expect("p1", "DISCONNECTED");
            panel.Silent = false;
            core.Next("CONNECTED");
            panel.Silent = true;
            send("ZENBEBEX_OUTPUT|o1|SET");
            // the poll's loss and the command's time-out come in either order
            var first = core.Next("DISCONNECTED", "COMMAND_ERROR");
            var second = core.Next(first.Action == "DISCONNECTED" ? "COMMAND_ERROR" : "DISCONNECTED");
            var error = first.Action == "COMMAND_ERROR" ? first : second;
            Assert.Equal("p1", (first == error ? second : first).SourceId);
            Assert.Equal("o1", error.SourceId);
            Assert.Equal("'Set %auto sec' no reply", error.GetParam("param0"));
        }

        /// <summary>Over TCP the panel is found by its address and the replies reach it; a second gate on the port fails.</summary>
        [Fact]
        public void TcpPanelIsFoundAndAnswered()
        {
            connect(1);
            Assert.True(seen("in 1/3"));
            send("ZENBEBEX_AREA|a1|SET");
            result("a1");
            Assert.Equal(3, panel.Areas[1]);
            send("ZENBEBEX_GATE|g2|INIT|parent_id=1|ip_address=127.0.0.1|transport_layer=1|port=" + gatePort);
            Assert.Equal("g2", core.Next("FAILURE").SourceId);
        }
    }
}
