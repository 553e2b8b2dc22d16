extern alias Welvenia;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using Welvenia::QuadeDor;
using WelveniaGate;
using Xunit;

namespace Tests.Welvenia
{
    /// <summary>The WELVENIA driver as Program joins it: the core's messages in, the controllers' stand-in on loopback TCP.</summary>
    public abstract class WelveniaBase : IDisposable
    {
        protected readonly CoreProbe _core = new CoreProbe();
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        protected readonly Gate _gate;
        readonly GateRoot _root;

        protected int port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        /// <summary>Controllers at addresses 1 and 2 (mode 3 one door, 6 parking); object 1.1 at address 1 is set up and polled.</summary>
        protected WelveniaBase(byte mode, string childParams)
        {
            _listener.Start();
            _gate = new Gate(mode, 1, 2) { Print = s => { } };
            new Thread(() => _gate.Serve(_listener)) { IsBackground = true }.Start();
            var program = typeof(GateRoot).Assembly.GetType("QuadeDor.Program");
            program.GetProperty("PerformanceFormInst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new PerformanceForm("1"));
            SprParser.Init(new Dictionary<int, string> { { 0, "welvenia_acs_type" }, { 1, "welvenia_guest_card" } });
            SprParser.InitReaderTypes("WELVENIA_SINGLE");
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                program.GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new GateRoot("1", creator);
            _root.SetMessageSender(_core);
            core("WELVENIA_SKD|1|INIT|transport=1|ip=127.0.0.1|ip_port=" + port + "|timeout=5000|search_begin=1|search_end=3");
            Assert.Equal("The connection is established", _core.Next("SYSTEM_MESSAGE").GetParam("param0"));
            core("WELVENIA_SINGLE|1.1|INIT|parent_id=1|address=1" + childParams);
            Assert.Equal("LINK_OK", state());
        }

        /// <summary>Deleting the controllers closes their card store files for the next test.</summary>
        public void Dispose()
        {
            _root.Release();
            _root.FindAllChildren<TreeBase>().ForEach(c => core("WELVENIA_SINGLE|" + c.CoreId + "|DELETE"));
            _listener.Stop();
        }

        protected void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        protected string state() { return _core.Next("SET_STATE").GetParam("state"); }

        protected string echo() { return _core.Next("SYSTEM_MESSAGE").GetParam("param0"); }
    }

    [Collection("TreeBase")]
    public class WelveniaTests : WelveniaBase
    {
        public WelveniaTests() : base(3, "") { }

        [Fact]
        public void FirstPollReadsTheVersionAndCommandsComeBackAsLogEvents()
        {
            core("WELVENIA_SINGLE|1.1|OPEN_IN");
            Assert.Equal("Open entry", echo());
            Assert.Equal("Entry. ", _core.Next("OPEN_PC").GetParam("param0"));
            _gate.Operate("card 1 10 1234");
            var unknown = _core.Next("UNKNOWN_CARD");
            Assert.Equal(new[] { "10", "1234" }, new[] { unknown.GetParam("facility_code"), unknown.GetParam("card") });
        }

        [Fact]
        public void PortsBecomeStates()
        {
            _gate.Operate("ports 1 05");
            Assert.Equal("GERCON1|SENSOR1", state());
        }

        [Fact]
        public void APersonFromTheCoreIsWrittenAndKnownAtTheReader()
        {
            core("WELVENIA_SKD|1|SETUP_PERSON|person_id=7|name=Ann|facility_code=10|card=1234|level_id=*");
            Assert.Equal("User written", echo());
            _gate.Operate("card 1 10 1234");
            Assert.Equal("7", _core.Next("ACCESS_ALLOWED").GetParam("param1"));
        }

        [Fact]
        public void APersonWithAnIdAboveInt32IsFoundAgainAndRemoved()
        {
            core("WELVENIA_SKD|1|SETUP_PERSON|person_id=3000000000|name=Bob|facility_code=10|card=4321|level_id=*");
            Assert.Equal("User written", echo());
            core("WELVENIA_SKD|1|SETUP_DELPERSON|person_id=3000000000|core_reassign=0");
            Assert.Equal("User removed", echo());
            _gate.Operate("card 1 10 4321");
            Assert.Equal("UNKNOWN_CARD", _core.Next("UNKNOWN_CARD", "ACCESS_ALLOWED").Action);
        }

        [Fact]
        public void AnUnsupportedControllerIsNotReportedLinkLost()
        {
            _gate.Controllers[2].Version[0] = 0x21;
            core("WELVENIA_SINGLE|1.2|INIT|parent_id=1|address=2");
            for (int i = 0; i < 4; i++)
            {
                _gate.Operate("event 1 20");
                Assert.Equal("REBOOT", _core.Next("REBOOT", "LINK_LOST").Action);
            }
        }

        [Fact]
        public void SentConfigIsReadBackByReadConfigAndBySearch()
        {
            core("WELVENIA_SINGLE|1.1|SET_PARAMS|address=1|time_relay_in=3|relay_timeout=12|use_apb=1|use_free_logic=1");
            core("WELVENIA_SINGLE|1.1|SEND_CONFIG");
            while (echo() != "Configuration written") { }
            core("WELVENIA_SINGLE|1.1|READ_CONFIG");
            var read = _core.Next("UPDATE_OBJECT");
            Assert.Equal(new[] { "3", "12", "1", "1" },
                new[] { read.GetParam("time_relay_in"), read.GetParam("relay_timeout"), read.GetParam("use_apb"), read.GetParam("use_free_logic") });
            core("WELVENIA_SKD|1|AUTOCONFIG");
            var found = _core.Next("UPDATE_OBJECT");
            Assert.Equal(new[] { "1.1", "12", "1", "1" },
                new[] { found.GetParam("objid"), found.GetParam("relay_timeout"), found.GetParam("use_apb"), found.GetParam("use_free_logic") });
            Assert.Equal("2", _core.Next("CREATE_OBJECT").GetParam("address"));
            Assert.Equal("Search completed: 1 existing, 1 new controllers", _core.Next("SYSTEM_MESSAGE").GetParam("param0"));
        }

        [Fact]
        public void ASilentControllerIsLinkLostAndRefusesCommands()
        {
            core("WELVENIA_SINGLE|1.9|INIT|parent_id=1|address=9|noanswer_count=1");
            Msg lost;
            do lost = _core.Next("LINK_LOST"); while (lost.SourceId != "1.9");
            core("WELVENIA_SINGLE|1.9|OPEN_IN");
            Assert.Equal("Controller is not connected or not initialized", echo());
        }

        [Fact]
        public void AnAddressTakenBySiblingOrZeroIsRefused()
        {
            core("WELVENIA_SINGLE|1.2|INIT|parent_id=1|address=2");
            core("WELVENIA_SINGLE|1.1|SET_ADDRESS|address=2");
            Assert.Equal("A controller with address 2 already exists", echo());
            core("WELVENIA_SINGLE|1.1|SET_ADDRESS|address=256");
            Assert.Equal("Invalid controller address 256", echo());
        }
    }

    [Collection("TreeBase")]
    public class WelveniaParkingTests : WelveniaBase
    {
        public WelveniaParkingTests() : base(6, "|limit_min=10|limit_max=100") { }

        [Fact]
        public void TheLimitCounterIsSetWithinTheLimitsAndReadAsFreePlaces()
        {
            Assert.Equal("0", _core.Next("ANALOG_PARAMS").GetParam("ANALOG.value.0"));
            core("WELVENIA_SINGLE|1.1|SET_LIMIT_COUNTER|counter=101");
            Assert.Equal("Invalid limit counter values", echo());
            core("WELVENIA_SINGLE|1.1|SET_LIMIT_COUNTER|counter=40");
            Assert.Equal("Limit counter set", echo());
            Assert.Equal("40", _core.Next("ANALOG_PARAMS").GetParam("ANALOG.value.0"));
            core("WELVENIA_SINGLE|1.1|CLOSE_IN");
            Assert.Equal("Close entry", echo());
            Assert.Equal(" (parking)", _core.Next("GATE_CLOSE").GetParam("param0"));
        }
    }
}
