extern alias q057;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AxxOpcRcw;
using AxxOpcRcw.Misc;
using DRAREREX.Misc;
using JaldeRen;
using OpcSimulator;
using q057::JaldeRen.Synchronization;
using q057::QuadeDor;
using q057::QuadeDor.GUI;
using Xunit;

namespace Tests.Opc
{
    /// <summary>The OPC driver as Program joins it, with the simulated OPC servers on loopback.</summary>
    [Collection("TreeBase")]
    public class OpcTests : IDisposable
    {
        const string DA = "11111111-1111-1111-1111-111111111111", AE = "22222222-2222-2222-2222-222222222222";
        readonly CoreProbe _core = new CoreProbe();
        readonly Simulator _sim = new Simulator { Log = s => { } };
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Root _root;

        public OpcTests()
        {
            _listener.Start();
            Factory.Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(() => { try { _sim.Serve(_listener); } catch (SocketException) { } }) { IsBackground = true }.Start();
            foreach (var line in new[] { "server " + DA + " da SimDA", "server " + AE + " ae SimAE", "item " + DA + " Plant.Tank1.Level 10",
                "item " + DA + " Plant.Tank1.Temp 20", "item " + DA + " Plant.Pump1.Speed 900", "source " + AE + " Area1.Pump1" })
                _sim.Operate(line);
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(Root).Assembly.GetType("QuadeDor.Program").GetMethod("createChild", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new Root("1", creator);
            _root.SetMessageSender(_core);
            core("OPC_WRAPPER|1|INIT");
            core("OPC_DA_RULE|1.1|INIT|parent_id=1|name=Level|STATES.use.0=1|STATES.num.0=1|STATES.min.0=80|STATES.max.0=100|STATES.txt.0=Level high" +
                "|IND.use.0=1|IND.min.0=0|IND.max.0=200|IND.scl_min.0=0|IND.scl_max.0=100|IND.clr_r.0=0|IND.clr_g.0=128|IND.clr_b.0=255");
            core("OPC_AE_SERVER|1.3|INIT|parent_id=1|opc_connect=1|server_url=" + url(ServerInfo.Spec.AE, AE, "SimAE"));
            core("OPC_AE_ITEM|1.3.1|INIT|parent_id=1.3|item_name=Area1.Pump1");
            core("OPC_DA_SERVER|1.2|INIT|parent_id=1|opc_connect=1|server_url=" + url(ServerInfo.Spec.DA, DA, "SimDA"));
            core("OPC_DA_ITEM|1.2.1|INIT|parent_id=1.2|item_name=Plant.Tank1.Level|monitoring=1|rule_id=1.1");
            core("OPC_DA_ITEM|1.2.2|INIT|parent_id=1.2|item_name=Plant.Pump1.Speed|monitoring=0");
            core("OPC_WRAPPER|1|INITS_PASSED");
            // The servers start in tree order: the AE server first, so the DA item's first value comes last.
            Assert.Equal("1.3", _core.Next("CONNECTED").SourceId);
            Assert.Equal("1.2", _core.Next("CONNECTED").SourceId);
            Assert.Equal("10", _core.Next("VALUE_CHANGED").GetParam("param0"));
        }

        public void Dispose() { _root.Release(); _listener.Stop(); }

        static string url(ServerInfo.Spec spec, string clsid, string name) { return new ServerInfo("127.0.0.1", spec, new Guid(clsid), name).URL; }

        /// <summary>A core message, handled off the test thread as DebugForm's router does.</summary>
        void core(string text) { var msg = new Msg(text); CoreProbe.OffTestThread(() => _root.OnMessage(ref msg)); }

        Msg next(string action, string id) { Msg msg; do msg = _core.Next(action); while (msg.SourceId != id && msg.GetParam("objid") != id); return msg; }

        [Fact]
        public void AValueInARuleRangeSetsItsStateEventAndIndicator()
        {
            _sim.Operate("item " + DA + " Plant.Tank1.Level 90");
            Assert.Equal("STATE1", next("SET_STATE", "1.2.1").GetParam("state"));
            Assert.Equal("Level high", _core.Next("CUSTOM_EVENT").GetParam("param0"));
            Assert.Equal("45", _core.Next("PROGRESS_PARAMS").GetParam("value"));
            Assert.Equal("90", _core.Next("VALUE_CHANGED").GetParam("param0"));
        }

        [Fact]
        public void ARepeatedValueIsDropped()
        {
            _sim.Operate("item " + DA + " Plant.Tank1.Level 30");
            _sim.Operate("item " + DA + " Plant.Tank1.Level 30");
            _sim.Operate("item " + DA + " Plant.Tank1.Level 40");
            Assert.Equal("30", _core.Next("VALUE_CHANGED").GetParam("param0"));
            Assert.Equal("40", _core.Next("VALUE_CHANGED").GetParam("param0"));
        }

        [Fact]
        public void ChangeValueWritesTheItem()
        {
            core("OPC_DA_ITEM|1.2.2|CHANGE_VALUE|value=1200");
            Assert.Equal("Written", next("SYSTEM_MESSAGE", "1.2.2").GetParam("param0"));
            core("OPC_DA_ITEM|1.2.2|SET_PARAMS|parent_id=1.2|item_name=Plant.Pump1.Speed|monitoring=1");
            Assert.Equal("1200", next("VALUE_CHANGED", "1.2.2").GetParam("param0"));
        }

        [Fact]
        public void AeEventsGoToTheItemOfTheirSourceElseTheServer()
        {
            _sim.Operate("event " + AE + " CONDITION Area1.Pump1 700 HI HIHI Overheat");
            var condition = next("CONDITION_EVENT", "1.3.1");
            Assert.Equal(new[] { "Overheat. (HI[HIHI])", "700", "1" }, new[] { condition.GetParam("param0"), condition.GetParam("ae_severity"), condition.GetParam("ae_ack_required") });
            _sim.Operate("event " + AE + " SIMPLE Area2.Valve 100 - - Valve moved");
            Assert.Equal("Valve moved.", next("SIMPLE_EVENT", "1.3").GetParam("param0"));
        }

        [Fact]
        public void ServiceSyncUpdatesTheKnownItemAndCreatesTheNew()
        {
            using (var server = Factory.CreateDAServer(new Guid(DA), "127.0.0.1", new NetworkCredential()))
            {
                var browsed = server.Browse("Plant.Tank1");
                Assert.Equal(new[] { "Plant.Tank1.Level", "Plant.Tank1.Temp" }, browsed.Select(b => b.ItemID));
                var level = _root.FindFirstChild<ItemDa>(i => i.ItemID == "Plant.Tank1.Level");
                var rule = _root.FindFirstChild<DaRule>(r => true, false);
                var serverElement = new ServerElement(server, "OPC_DA_SERVER");
                var elements = new List<Element> { serverElement,
                    new DaItemElement(serverElement, new DaElementWithOptions(browsed[0], level, rule, false)),
                    new DaItemElement(serverElement, new DaElementWithOptions(browsed[1], null, null, true)) };
                var typeTree = (TypeTreeElement)typeof(ServerBrowseForm).GetField("SyncRoot", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                var result = TreeSync<OpcTreeBase, Element>.Sync(typeTree, _root, new OPCSyncElement(new RootElement(), elements), SyncFlags.UpdateExisting | SyncFlags.CreateNew);
                var texts = result.Select(m => string.Join(",", m.Action, m.GetParam("objid"), m.GetParam("item_name"), m.GetParam("monitoring"))).ToList();
                Assert.Contains("UPDATE_OBJECT,1.2.1,Plant.Tank1.Level,0", texts);
                Assert.Contains("CREATE_OBJECT,1.2.3,Plant.Tank1.Temp,1", texts);
            }
        }

        [Fact]
        public void ObjectsWithoutAddressAreDeleted()
        {
            core("OPC_DA_ITEM|1.2.9|INIT|parent_id=1.2");
            Assert.Contains("item_name", next("SYSTEM_MESSAGE", "1.2.9").GetParam("param0"));
            Assert.Equal("OPC_DA_ITEM", next("DELETE_OBJECT", "1.2.9").GetParam("objtype"));
        }

        [Fact]
        public void ShutdownSetsOfflineAndWritesFail()
        {
            _sim.Operate("shutdown " + DA + " Stopped");
            Assert.Equal("Stopped", next("DISCONNECTED", "1.2").GetParam("param0"));
            Assert.Equal("OFFLINE", next("SET_STATE", "1.2").GetParam("state"));
            core("OPC_DA_ITEM|1.2.2|CHANGE_VALUE|value=1");
            Assert.Equal("Writing error 'CONNECT_E_NOCONNECTION'", next("SYSTEM_MESSAGE", "1.2.2").GetParam("param0"));
        }

        [Fact]
        public void AWriteOfAnUnknownItemReportsTheServerError()
        {
            core("OPC_DA_ITEM|1.2.7|INIT|parent_id=1.2|item_name=Plant.None|monitoring=0");
            core("OPC_DA_ITEM|1.2.7|CHANGE_VALUE|value=1");
            Assert.Equal("Writing error 'OPC_E_UNKNOWNITEMID'", next("SYSTEM_MESSAGE", "1.2.7").GetParam("param0"));
        }
    }
}
