using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using ElredexPanel;
using JaldeRen;
using QuadeDor.run;
using Xunit;

namespace Tests.Elredex
{
    /// <summary>The ELREDEX driver as Program joins it: the core's messages in, the panel stand-in on loopback UDP.</summary>
    [Collection("TreeBase")]
    public class ElredexTests : IDisposable
    {
        readonly CoreProbe _core = new CoreProbe();
        readonly Panel _panel = new Panel("012");
        readonly UdpClient _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        readonly RootObject _root;
        int port { get { return ((IPEndPoint)_udp.Client.LocalEndPoint).Port; } }

        public ElredexTests()
        {
            new Thread(() => _panel.Serve(_udp)) { IsBackground = true }.Start();
            _panel.Operate("sensor 1 81");
            _panel.Operate("sensor 2 60");
            _panel.Operate("door 012.1 20");
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(RootObject).Assembly.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new RootObject("1", creator);
            _root.SetMessageSender(_core);
            core("ELREDEX|1|INIT|address_ip=127.0.0.1|port_ip=" + port);
            core("ELREDEX_ZONE|1.1|INIT|parent_id=1|number=1");
            core("ELREDEX_AREA|1.2|INIT|parent_id=1|number=2");
            core("ELREDEX_DOOR|1.3|INIT|parent_id=1|number=1|elredex_id=012.1");
            Assert.Equal("127.0.0.1:" + port, _core.Next("CONNECTED").GetParam("param0"));
            Assert.Equal("NORMAL", state("1"));
        }

        public void Dispose() { _root.Release(); _udp.Close(); }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        string state(string id) { Msg msg; do msg = _core.Next("SET_STATE"); while (msg.GetParam("objid") != id); return msg.GetParam("state"); }

        Msg next(string action, string id) { Msg msg; do msg = _core.Next(action); while (msg.SourceId != id); return msg; }

        [Fact]
        public void SensorAndDoorRepliesSetStates()
        {
            next("ARMED", "1.1");
            Assert.Equal("ARMED|OPENED", state("1.1"));
            Assert.Equal("ARMED", state("1.2"));
            Assert.Equal("ARMED|MODE_BY_CARD", state("1.3"));
        }

        [Fact]
        public void OpenSendsOpenDoorAndTheDoorShowsOpened()
        {
            state("1.3");
            core("ELREDEX_DOOR|1.3|OPEN");
            next("OPENED", "1.3");
            Assert.Equal("ARMED|OPENED|OPENED_OK|MODE_BY_CARD", state("1.3"));
        }

        [Fact]
        public void DeniedCardRaisesNotAllowedAndKeepsTheLogNumber()
        {
            _panel.Operate("card 012.1 0A1F40 denied");
            Assert.Equal("1", _core.Next("UPDATE_OBJECT").GetParam("event_number"));
            var denied = next("NOT_ALLOWED", "1.3");
            Assert.Equal("UNKN0WN USER, NO RIGHTS", denied.GetParam("param0"));
            Assert.Equal(DateTime.Now.ToString("dd-MM-yy"), denied.GetParam("date"));
            Assert.Equal(new[] { "10", "8000" }, new[] { denied.GetParam("facility_code"), denied.GetParam("card") });
        }

        [Fact]
        public void TwoSwipesBetweenLogPollsAreBothReported()
        {
            lock (_panel)
            {
                _panel.Operate("card 012.1 0C0FA1 granted");
                _panel.Operate("card 012.1 0A1F40 denied");
            }
            var granted = next("ACCESS_IN", "1.3");
            Assert.Equal(new[] { "12", "4001" }, new[] { granted.GetParam("facility_code"), granted.GetParam("card") });
            Assert.Equal("8000", next("NOT_ALLOWED", "1.3").GetParam("card"));
        }

        [Fact]
        public void InitResumesTheLogAfterTheStoredEventNumber()
        {
            _root.Release();
            _panel.Operate("card 012.1 0C0FA1 granted");
            _panel.Operate("card 012.1 0A1F40 denied");
            core("ELREDEX|1|INIT|address_ip=127.0.0.1|port_ip=" + port + "|event_number=2");
            _panel.Operate("card 012.1 0F1E61 granted");
            Assert.Equal("7777", _core.Next("ACCESS_IN", "NOT_ALLOWED").GetParam("card"));
        }

        [Fact]
        public void ReconnectSetsTheRootNormalAgain()
        {
            core("ELREDEX|1|RECONNECT");
            _core.Next("DISCONNECTED");
            Assert.Equal("UNKNOWN", state("1"));
            _core.Next("CONNECTED");
            Assert.Equal("NORMAL", state("1"));
        }

        [Fact]
        public void DisableStopsPollingUntilNewParams()
        {
            core("ELREDEX|1|DISABLE_OBJ");
            _core.Next("DISCONNECTED");
            Assert.Equal("UNKNOWN", state("1"));
            int requests = _panel.Requests;
            Thread.Sleep(3500);
            Assert.Equal(requests, _panel.Requests);
            core("ELREDEX|1|SET_PARAMS|address_ip=127.0.0.1|port_ip=" + port);
            Assert.Equal("NORMAL", state("1"));
            Thread.Sleep(2000);
            Assert.True(_panel.Requests > requests);
        }
    }
}
