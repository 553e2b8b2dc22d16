using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CamsSimulator;
using DRAREREX.Misc;
using JaldeRen;
using Rennovio.Cams.Sdk;
using rennovio.run;
using Xunit;

namespace Tests.Perimeter
{
    /// <summary>The RENNOVIO driver as Program joins it, its SDK talking to the simulated CAMS server on loopback.</summary>
    [Collection("TreeBase")]
    public class RennovioTests : IDisposable
    {
        readonly CoreProbe _core = new CoreProbe();
        readonly Server _server = new Server { Log = s => { } };
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        readonly RENNOVIO _root;

        public RennovioTests()
        {
            _listener.Start();
            Cams3SdkBase.Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(() => { try { _server.Serve(_listener); } catch (SocketException) { } }) { IsBackground = true }.Start();
            foreach (var line in new[] { "controller 10 127.0.0.1 5000 North", "sensor 20 10 1 A", "zone 30 20:0-500 Gate", "zone 31 20:500-1000 Rear" })
                _server.Operate(line);
            // The SDK user and the event list are the program's, one a process: each test starts its own
            // (the connect that clears the list may come before the tree is built, and is then dropped).
            typeof(RENNOVIOSdkUser).GetField("_rennovioSdkUser", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            RENNOVIOTreeBase.EventList.Clear();
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(RENNOVIO).Assembly.GetType("rennovio.run.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new RENNOVIO("1", creator);
            _root.SetMessageSender(_core);
            core("RENNOVIO|1|INIT");
            core("RENNOVIO_CONTROLLER|1.1|INIT|parent_id=1|rennovio_id=10|rennovio_name=North|rennovio_connected=Connected");
            core("RENNOVIO_SENSOR|1.1.1|INIT|parent_id=1.1|rennovio_id=20|rennovio_controller_id=10|rennovio_number=1|rennovio_name=A");
            core("RENNOVIO_ZONE|1.1.1.1|INIT|parent_id=1.1.1|rennovio_id=30|rennovio_name=Gate|rennovio_cable_start=0|rennovio_cable_end=500");
            core("RENNOVIO|1|INITS_PASSED");
            Assert.Equal("31", _core.Next("CREATE_OBJECT").GetParam("rennovio_id"));
            _core.Next("MSG_TREE_REFRESHED");
            core("RENNOVIO_ZONE|1.1.1.2|INIT|parent_id=1.1.1|rennovio_id=31|rennovio_name=Rear|rennovio_cable_start=500|rennovio_cable_end=1000");
        }

        public void Dispose() { _root.Release(); _listener.Stop(); }

        void core(string text) { var msg = new Msg(text); CoreProbe.OffTestThread(() => _root.OnMessage(ref msg)); }

        Msg next(string action, string id) { Msg msg; do msg = _core.Next(action); while (msg.SourceId != id && msg.GetParam("objid") != id); return msg; }

        [Fact]
        public void SyncCreatesAZoneAddedOnTheServer()
        {
            _server.Operate("zone 32 20:1000-1500 Far");
            core("RENNOVIO|1|SYNC");
            var created = _core.Next("CREATE_OBJECT");
            Assert.Equal(new[] { "1.1.1.3", "1.1.1", "32", "1000" }, new[] { created.GetParam("objid"), created.GetParam("parent_id"), created.GetParam("rennovio_id"), created.GetParam("rennovio_cable_start") });
            _core.Next("MSG_TREE_REFRESHED");
        }

        [Fact]
        public void AZoneOnTwoSensorsGetsANodeUnderEachAndKeepsThemOnTheNextSync()
        {
            _server.Operate("sensor 21 10 2 B");
            _server.Operate("zone 33 20:1000-1500,21:0-300 Span");
            core("RENNOVIO|1|SYNC");
            foreach (var expected in new[] { "1.1.1.3 1.1.1 33", "1.1.2 1.1 21", "1.1.2.1 1.1.2 33" })
            {
                var created = _core.Next("CREATE_OBJECT");
                Assert.Equal(expected, string.Join(" ", created.GetParam("objid"), created.GetParam("parent_id"), created.GetParam("rennovio_id")));
            }
            _core.Next("MSG_TREE_REFRESHED");
            core("RENNOVIO_ZONE|1.1.1.3|INIT|parent_id=1.1.1|rennovio_id=33|rennovio_name=Span|rennovio_cable_start=1000|rennovio_cable_end=1500");
            core("RENNOVIO_SENSOR|1.1.2|INIT|parent_id=1.1|rennovio_id=21|rennovio_controller_id=10|rennovio_number=2|rennovio_name=B");
            core("RENNOVIO_ZONE|1.1.2.1|INIT|parent_id=1.1.2|rennovio_id=33|rennovio_name=Span|rennovio_cable_start=0|rennovio_cable_end=300");
            core("RENNOVIO|1|SYNC");
            Assert.Equal("MSG_TREE_REFRESHED", _core.Next("DELETE_OBJECT", "MSG_TREE_REFRESHED").Action);
        }

        [Fact]
        public void AZoneAlarmSetsStatePointAndEvent()
        {
            _server.Operate("zone-alarm 30 Intrusion 250");
            Assert.Equal("ZONE_ALARM_ACTIVE", next("SET_STATE", "1.1.1.1").GetParam("state"));
            var point = next("SET_ALARM_POINT", "1.1.1.1");
            Assert.Equal(new[] { "50000", "255:0:0" }, new[] { point.GetParam("point_dist"), point.GetParam("color") });
            var alarm = next("MSG_ZONE_ALARM_ACTIVE", "1.1.1.1");
            Assert.Equal(new[] { "Intrusion", "250" }, new[] { alarm.GetParam("param2"), alarm.GetParam("param3") });
        }

        [Fact]
        public void AcknowledgeConfirmsTheZoneAlarmsOnce()
        {
            _server.Operate("zone-alarm 30 Intrusion 250");
            next("MSG_ZONE_ALARM_ACTIVE", "1.1.1.1");
            core("RENNOVIO_ZONE|1.1.1.1|ACKNOWLEDGE|operator=Ivan");
            Assert.Equal("Ivan", next("MSG_ZONE_ALARM_CONFIRMED", "1.1.1.1").GetParam("param1"));
            core("RENNOVIO_ZONE|1.1.1.1|ACKNOWLEDGE|operator=Ivan");
            Assert.Equal("Tracking not resumed.", next("SYSTEM_MESSAGE", "1.1.1.1").GetParam("param0"));
        }

        [Fact]
        public void IsolateTogglesTheZoneOnTheServer()
        {
            core("RENNOVIO_ZONE|1.1.1.2|ISOLATE|operator=Ivan");
            Assert.Equal("Ivan", next("MSG_ISOLATED", "1.1.1.2").GetParam("param1"));
            Assert.Equal("Isolated", next("UPDATE_OBJECT", "1.1.1.2").GetParam("rennovio_isolated"));
            core("RENNOVIO_ZONE|1.1.1.2|ISOLATE|operator=Ivan");
            Assert.Equal("Zone: Rear", next("MSG_ONLINE", "1.1.1.2").GetParam("param0"));
        }

        [Fact]
        public void ASensorAlarmPointGoesToTheZoneOfItsDistance()
        {
            _server.Operate("sensor-alarm 20 FibreBreak 700");
            Assert.Equal("40000", next("SET_ALARM_POINT", "1.1.1.2").GetParam("point_dist"));
            Assert.Equal("700", next("MSG_SENSOR_ALARM_POS_ACTIVE", "1.1.1").GetParam("param3"));
        }

        [Fact]
        public void ASensorAlarmBeforeAZonesCableStartLeavesThatZonesState()
        {
            _server.Operate("sensor-alarm 20 FibreBreak 250");
            Msg msg;
            while ((msg = _core.Next("SET_STATE", "MSG_SENSOR_ALARM_POS_ACTIVE")).Action == "SET_STATE")
                Assert.False(msg.GetParam("objid") == "1.1.1.2" && msg.GetParam("state") == "SENSOR_ALARM_POS_ACTIVE");
        }

        [Fact]
        public void AClearedZoneEventRemovesItsPoint()
        {
            _server.Operate("zone-event 31 750 Climb");
            next("MSG_ZONE_EVENT_ACTIVE", "1.1.1.2");
            _server.Operate("clear 1");
            Assert.Equal("50000", next("DEL_ALARM_POINT", "1.1.1.2").GetParam("point_dist"));
            next("MSG_ZONE_EVENT_CLEARED", "1.1.1.2");
        }

        [Fact]
        public void ControllerOfflineSetsItsZonesOffline()
        {
            _server.Operate("status 10 offline");
            Assert.Equal("OFFLINE", next("SET_STATE", "1.1.1.1").GetParam("state"));
            Assert.Equal("Disconnected", next("UPDATE_OBJECT", "1.1").GetParam("rennovio_connected"));
        }

        [Fact]
        public void ALostServerIsReportedAndReconnected()
        {
            _server.Operate("licence Licence file missing");
            Assert.Equal("Unknown error", next("UPDATE_OBJECT", "1").GetParam("rennovio_server_licence"));
            _server.Operate("drop");
            next("MSG_DISCONNECTED", "1");
            next("DEL_ALL_AP", "1.1.1.1");
            Assert.Equal("CAMS-SIM", next("MSG_CONNECTED", "1").GetParam("param0"));
            next("MSG_TREE_REFRESHED", "1");
        }
    }
}
