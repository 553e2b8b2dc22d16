using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.run;
using Xunit;

namespace Tests.QuadeDorOptex
{
    /// <summary>The perimeter sensor driver as Program joins it: the core's messages in, sensors and a camera on loopback.</summary>
    [Collection("TreeBase")]
    public class OptexTests : IDisposable
    {
        readonly CoreProbe _core = new CoreProbe();
        OptexRoot _root;

        public void Dispose() { _root?.Release(); }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        /// <summary>The root with the program's createChild, its objects, then INITS_RECEIVED (the listeners start).</summary>
        void start(string id, params string[] objects)
        {
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(OptexRoot).Assembly.GetType("QuadeDor.Program").GetMethod("createChild", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new OptexRoot(id, creator);
            _root.SetMessageSender(_core);
            core("OPTEX|" + id + "|INIT");
            _core.Next("CHECK_INITS");
            foreach (var text in objects) core(text);
            core("OPTEX|" + id + "|INITS_RECEIVED");
        }

        Msg next(string action, string id) { Msg msg; do msg = _core.Next(action); while (msg.SourceId != id); return msg; }

        string state(string id) { Msg msg; do msg = _core.Next("SET_STATE"); while (msg.GetParam("objid") != id); return msg.GetParam("state"); }

        static int freePort() { var l = new TcpListener(IPAddress.Loopback, 0); l.Start(); var port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return port; }

        static byte[] frame(string text) { return Encoding.ASCII.GetBytes(text.PadRight(26)); }

        static TcpClient connect(int port)
        {
            var client = new TcpClient();
            for (int i = 0; !client.Connected; i++)
                try { client.Connect(IPAddress.Loopback, port); } catch (SocketException) when (i < 30) { System.Threading.Thread.Sleep(100); }
            return client;
        }

        [Fact]
        public void FramesRaiseAreaAlarmsAndTheWatchdogReportsLinkLoss()
        {
            int tcpPort = freePort(), udpPort = freePort();
            start("11", "OPTEX_SENSOR|19|INIT|parent_id=11|ip=sensor|port=" + tcpPort,
                "OPTEX_SENSOR|12|INIT|parent_id=11|ip=127.0.0.1|port=" + tcpPort,
                "OPTEX_SENSOR_AREA|13|INIT|parent_id=12|type=0", "OPTEX_SENSOR_AREA|14|INIT|parent_id=12|type=1",
                "OPTEX_SENSOR|15|INIT|parent_id=11|ip=127.0.0.1|proto_type=1|port=" + udpPort, "OPTEX_SENSOR_AREA|16|INIT|parent_id=15|type=0");
            using (var sensor = connect(tcpPort))
            using (var udp = new UdpClient())
            {
                var data = frame("RLS001MOA1XYCC");
                sensor.GetStream().Write(data, 0, data.Length);
                next("ALARM", "13");
                next("ALARM", "14");
                Assert.Equal("AREA_ALARM", state("12"));
                next("LINK_ON", "12");

                data = frame("RLS001  A1  TA");
                sensor.GetStream().Write(data, 0, data.Length);
                next("RELEASE", "14");
                Assert.Equal("ALARMED_OLD", state("14"));
                Assert.Equal("TAMPERED|AREA_ALARM", state("12"));
                next("TAMPER_ON", "12");

                data = frame("PIE002MOA1  CC");
                udp.Send(data, data.Length, "127.0.0.1", udpPort);
                next("ALARM", "16");
                next("LINK_ON", "15");

                next("LINK_LOST", "12");
                Assert.Equal("ALARMED|LINK_LOST", state("13"));
            }
        }

        [Fact]
        public void ProcessAlarmDisarmAndAProtocolChange()
        {
            int port = freePort();
            start("21", "OPTEX_SENSOR|22|INIT|parent_id=21|ip=127.0.0.1|proto_type=1|port=" + port, "OPTEX_SENSOR_AREA|23|INIT|parent_id=22|type=12");
            using (var udp = new UdpClient())
            {
                var data = frame("RLS001  FR  DQ");
                udp.Send(data, data.Length, "127.0.0.1", port);
                next("ALARM", "23");
                Assert.Equal("DISQUAL|AREA_ALARM", state("22"));
                core("OPTEX_SENSOR|22|PROCESS_ALARM");
                next("RELEASE", "23");
                Assert.Equal("NORM", state("23"));
                Assert.Equal("NORM", state("22"));
                next("PROCESS_ALARM", "22");

                core("OPTEX_SENSOR|22|DISARM");
                Assert.Equal("1", _core.Next("UPDATE_OBJECT").GetParam("disarmed"));
                core("OPTEX_SENSOR|22|SET_PARAMS|parent_id=21|ip=127.0.0.1|proto_type=1|disarmed=1|port=" + port);
                next("DISARM", "22");
                Assert.Equal("DISARM", state("23"));
                core("OPTEX_SENSOR|22|ARM");
                Assert.Equal("0", _core.Next("UPDATE_OBJECT").GetParam("disarmed"));
            }
            core("OPTEX_SENSOR|22|SET_PARAMS|parent_id=21|ip=127.0.0.1|proto_type=0|disarmed=0|port=" + port);
            using (var sensor = connect(port))
            {
                var data = frame("RLS001  FR    ");
                sensor.GetStream().Write(data, 0, data.Length);
                next("ALARM", "23");
            }
        }

        [Fact]
        public void ArmingAgainClearsTheDisarmState()
        {
            int port = freePort();
            start("41", "OPTEX_SENSOR|42|INIT|parent_id=41|ip=127.0.0.1|proto_type=1|disarmed=1|port=" + port);
            Assert.Equal("LINK_LOST", state("42"));
            Assert.Equal("DISARM", state("42"));
            core("OPTEX_SENSOR|42|SET_PARAMS|parent_id=41|ip=127.0.0.1|proto_type=1|disarmed=0|port=" + port);
            Assert.Equal("NORM", state("42"));
        }

        [Fact]
        public void OnvifEventsAndSubscriptionLoss()
        {
            var camera = new TcpListener(IPAddress.Loopback, 0);
            camera.Start();
            try
            {
                start("31", "OPTEX_RLS50100V|38|INIT|parent_id=31|ip=camera|port=80",
                    "OPTEX_RLS50100V|32|INIT|parent_id=31|ip=127.0.0.1|login=admin|pass=secret|port=" + ((IPEndPoint)camera.LocalEndpoint).Port);
                var accepting = camera.AcceptTcpClientAsync();
                Assert.True(accepting.Wait(30000), "no subscription");
                using (var client = accepting.Result)
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream);
                    Assert.Equal(new[] { "admin", "secret" }, new[] { reader.ReadLine(), reader.ReadLine() });
                    var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
                    const string note = "<Message PropertyOperation=\"{0}\"><Source><SimpleItem Name=\"{1}\" Value=\"{2}\"/></Source><Data><SimpleItem Name=\"State\" Value=\"{3}\"/></Data></Message>";
                    writer.WriteLine("OK");
                    writer.WriteLine(note, "Initialized", "VideoSourceToken", "VS1", "false");
                    next("LINK_ON", "32");
                    Assert.Equal("NORM", state("32"));
                    writer.WriteLine(note, "Changed", "VideoSourceToken", "VS1", "true");
                    Assert.Equal("Source: VS1", next("MOTION_ALARM", "32").GetParam("param0"));
                    Assert.Equal("MOTION_ALARM", state("32"));
                    writer.WriteLine(note, "Changed", "InputToken", "IN1", "true");
                    Assert.Equal("Source: IN1", next("INPUT_ALARM", "32").GetParam("param0"));
                }
                next("LINK_LOST", "32");
            }
            finally { camera.Stop(); }
        }

        [Fact]
        public void ABusyPortIsReportedAndRetriedAndReleaseFreesIt()
        {
            int port = freePort();
            var blocker = new TcpListener(IPAddress.Loopback, port);
            blocker.Start();
            start("41", "OPTEX_SENSOR|42|INIT|parent_id=41|ip=127.0.0.1|port=" + port);
            var error = next("SYSTEM_ERROR", "41");
            Assert.Equal("0.0.0.0:" + port, error.GetParam("ep"));
            blocker.Stop();
            using (var sensor = connect(port))
            {
                var data = frame("PIE001  A2    ");
                sensor.GetStream().Write(data, 0, data.Length);
                next("LINK_ON", "42");
            }
            _root.Release();
            blocker.Start();
            blocker.Stop();
        }
    }
}
