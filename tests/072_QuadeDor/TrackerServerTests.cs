extern alias q072;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using q072::QuadeDor;
using Xunit;

namespace Tests.QuadeDorTracker
{
    /// <summary>The server driver as Program joins it, fed by the core and by the tracker stand-in on loopback.</summary>
    public class TrackerServerTests : IDisposable
    {
        const string Imei = "356307042441013";
        // {"EventIOIDs":[66,21,239,246]}: external voltage, GSM signal, ignition, towing (eventual).
        const string RuleData = "eyJFdmVudElPSURzIjpbNjYsMjEsMjM5LDI0Nl19";

        readonly CoreProbe _core = new CoreProbe();
        readonly Root _root;
        readonly int _port;

        public TrackerServerTests()
        {
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(Root).Assembly.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new Root("1", creator);
            _root.SetMessageSender(_core);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }

        public void Dispose() { _root.Release(); }

        /// <summary>A core message, handled off the test's synchronization context as DebugForm's router thread does.</summary>
        void core(string text) { var msg = new Msg(text); CoreProbe.OffTestThread(() => _root.OnMessage(ref msg)); }

        void start(int mode = 3, string timeout = "600")
        {
            core(string.Format("JALTEREX|1|INIT|server_mode={0}|server_tcp_ip=127.0.0.1|server_tcp_port={1}|server_udp_ip=127.0.0.1|server_udp_port={1}", mode, _port));
            core("JALTEREX_RULE|20|INIT|parent_id=1|rule_data=" + RuleData);
            core("JALTEREX_DEVICE|10|INIT|parent_id=1|rule_id=20|timeout=" + timeout + "|imei=" + Imei);
        }

        /// <summary>Starts the tracker stand-in on these commands; finish returns what it printed.</summary>
        Process tracker(string transport, params string[] commands)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AVLTracker.exe");
            var process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} {2}", path, transport, _port))
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true });
            foreach (var command in commands) process.StandardInput.WriteLine(command);
            return process;
        }

        static string finish(Process process)
        {
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            Assert.True(process.WaitForExit(20000));
            process.Dispose();
            return output;
        }

        [Fact]
        public void TcpSessionReportsLinkPositionEventsAndTheRulesAnalogValues()
        {
            start();
            var output = finish(tracker("tcp", "imei " + Imei,
                "record 239 55.7558 37.6173 90 40 239=01 66=2EE0 21=04",
                "record 0 55.756 37.618 95 42 239=01 66=2F44 21=05 246=00", "send"));
            Assert.Contains("<- 01", output);
            Assert.Contains("<- 00 00 00 02", output);
            Assert.Equal("", _core.Next("LINK_OK").GetParam("param0"));
            Assert.Equal("LINK_OK", _core.Next("SET_STATE").GetParam("state"));
            var geometry = _core.Next("SET_OBJECT_GEOMETRY");
            Assert.Equal(new[] { "10", "55.756", "37.618", "95" }, new[] { geometry.GetParam("objid"), geometry.GetParam("x"), geometry.GetParam("y"), geometry.GetParam("a") });
            Assert.Matches(@"^\d\d-\d\d-\d\d$", _core.Next("EVENT00239").GetParam("date"));
            var analog = _core.Next("ANALOG_PARAMS");
            Assert.Equal("3", analog.GetParam("ANALOG.count"));
            Assert.Equal("Ignition=On", analog.GetParam("ANALOG.name.0") + "=" + analog.GetParam("ANALOG.value.0"));
            Assert.Equal("GSM Signal=5", analog.GetParam("ANALOG.name.1") + "=" + analog.GetParam("ANALOG.value.1"));
            Assert.Equal("External Voltage=12.1000 V", analog.GetParam("ANALOG.name.2") + "=" + analog.GetParam("ANALOG.value.2"));

            core("JALTEREX_DEVICE|10|GET_COORDINATES");
            var coords = _core.Next("GET_COORDINATES");
            Assert.Equal("55.756/37.618/95/42", string.Join("/", coords.GetParam("LATITUDE"), coords.GetParam("LONGTITUDE"), coords.GetParam("COURSE"), coords.GetParam("SPEED")));
        }

        [Fact]
        public void UdpDatagramIsAnsweredAndReachesTheDeviceUntilItsTimeout()
        {
            start(mode: 2, timeout: "1");
            var output = finish(tracker("udp", "imei " + Imei, "record 0 55.7558 37.6173 90 40 66=2EE0", "send"));
            Assert.Contains("<- 00 05 00 01 01 01 01", output);
            _core.Next("LINK_OK");
            Assert.Equal("Communication timeout", _core.Next("LINK_LOST").GetParam("param0"));
        }

        [Fact]
        public void SearchCreatesConnectedTrackersNotInTheTree()
        {
            start(mode: 1);
            var connected = tracker("tcp", "imei 356307042441099", "sleep 2000");
            connected.StandardOutput.ReadLine();
            Assert.Equal("<- 01", connected.StandardOutput.ReadLine());
            core("JALTEREX|1|SEARCH");
            var create = _core.Next("CREATE_OBJECT");
            Assert.Equal("JALTEREX_DEVICE/356307042441099/142/Device 356307042441099", string.Join("/", create.GetParam("objtype"), create.GetParam("imei"), create.GetParam("codec"), create.GetParam("objname")));
            Assert.Contains("Search completed. Existed: 0, new: 1", _core.Next("SYSTEM_MESSAGE").GetParam("param0"));
            finish(connected);
        }

        [Fact]
        public void SecondTrackerFromTheSameAddressLeavesTheFirstConnected()
        {
            start(mode: 1);
            var first = tracker("tcp", "imei 356307042441099");
            first.StandardOutput.ReadLine();
            Assert.Equal("<- 01", first.StandardOutput.ReadLine());
            Assert.Contains("<- 00 00 00 01", finish(tracker("tcp", "imei " + Imei, "record 0 55.7558 37.6173 90 40", "send")));
            first.StandardInput.WriteLine("record 0 55.7558 37.6173 90 40");
            first.StandardInput.WriteLine("send");
            Assert.Contains("<- 00 00 00 01", finish(first));
        }

        [Fact]
        public void DisconnectedTrackerIsNoLongerFoundBySearch()
        {
            start(mode: 1);
            finish(tracker("tcp", "imei 356307042441099"));
            Assert.True(System.Threading.SpinWait.SpinUntil(() =>
            {
                core("JALTEREX|1|SEARCH");
                return _core.Next("SYSTEM_MESSAGE").GetParam("param0").Contains("new: 0");
            }, 30000));
        }

        [Fact]
        public void BadParametersAndObjectsAreReported()
        {
            core("JALTEREX|1|INIT|server_mode=1|server_tcp_ip=127.0.0.1|server_tcp_port=0");
            Assert.Contains("Invalid server TCP parameters", _core.Next("SYSTEM_MESSAGE").GetParam("param0"));
            core("JALTEREX_DEVICE|12|INIT|parent_id=1|imei=12345");
            _core.Next("Manual objects creation restricted.");
            Assert.Equal("12", _core.Next("DELETE_OBJECT").GetParam("objid"));
        }

        [Fact]
        public void RecordsWithoutIOElementsAreAllRead()
        {
            start(mode: 1);
            // the packet comes in two pieces
            var output = finish(tracker("tcp", "imei " + Imei, "record 0 55.7558 37.6173 90 40", "record 0 55.756 37.618 95 42", "send split"));
            Assert.Contains("<- 00 00 00 02", output);
            var geometry = _core.Next("SET_OBJECT_GEOMETRY");
            Assert.Equal("55.756/37.618", geometry.GetParam("x") + "/" + geometry.GetParam("y"));
        }

        [Fact]
        public void SouthernAndWesternCoordinatesAreReportedNegative()
        {
            start(mode: 1);
            Assert.Contains("<- 00 00 00 01", finish(tracker("tcp", "imei " + Imei, "record 0 -33.4489 -70.6693 90 40", "send")));
            var geometry = _core.Next("SET_OBJECT_GEOMETRY");
            Assert.Equal("-33.4489/-70.6693", geometry.GetParam("x") + "/" + geometry.GetParam("y"));
        }

        [Fact]
        public void CoordinatesCarryTheTimeOfTheLastFix()
        {
            start(mode: 1);
            const string imei = "356307042441099";
            core("JALTEREX_DEVICE|11|INIT|parent_id=1|timeout=600|imei=" + imei);
            var device = tracker("tcp", "imei " + imei, "record 0 55.7558 37.6173 90 40", "send");
            while (!device.StandardOutput.ReadLine().StartsWith("<- 00 00 00")) { }
            _core.Next("SET_OBJECT_GEOMETRY");
            // The core gets whole seconds: the second fix is taken in a later second than the first.
            var now = DateTime.Now;
            var nextSecond = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second).AddSeconds(1);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => DateTime.Now >= nextSecond, 5000));
            device.StandardInput.WriteLine("record 0 55.756 37.618 95 42");
            device.StandardInput.WriteLine("send");
            Assert.Contains("<- 00 00 00 01", finish(device));
            _core.Next("SET_OBJECT_GEOMETRY");
            core("JALTEREX_DEVICE|11|GET_COORDINATES");
            var coords = _core.Next("GET_COORDINATES");
            Assert.Equal("55.756", coords.GetParam("LATITUDE"));
            Assert.True(DateTime.Parse(coords.GetParam("TIMESTAMP"), System.Globalization.CultureInfo.InvariantCulture) >= nextSecond, coords.GetParam("TIMESTAMP"));
        }

        [Fact]
        public void PacketWithBadCrcIsNotAnswered()
        {
            start(mode: 1);
            var output = finish(tracker("tcp", "imei " + Imei, "record 0 55.7558 37.6173 90 40", "send badcrc"));
            Assert.Contains("<- (no answer)", output);
        }
    }
}
