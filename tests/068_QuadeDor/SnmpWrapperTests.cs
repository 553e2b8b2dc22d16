extern alias snmp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using snmp::QuadeDor;
using SnmpAgent;
using Xunit;

namespace Tests.SnmpWrapper
{
    /// <summary>
    /// The SNMP manager driver as its program joins it: the root made with the program's
    /// createDelegate, core messages fed to it, and the SnmpAgent stand-in on loopback as device.
    /// </summary>
    [Collection("TreeBase")]
    public class SnmpWrapperTests : IDisposable
    {
        const string To = "127.0.0.1:16262", U1 = "usr1,eng01,MD5,authpass1,DES,privpass1";
        const string Level = "1.3.6.1.4.1.9999.1.1", SysName = "1.3.6.1.2.1.1.5.0";
        static readonly CreateChildDelegate createDelegate = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
            typeof(SNMPRoot).Assembly.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));

        readonly CoreProbe core = new CoreProbe();
        readonly SNMPRoot root = new SNMPRoot("1", createDelegate);
        readonly Agent agent = new Agent(16261, "public", new List<Usm> { new Usm(U1) });

        public SnmpWrapperTests()
        {
            root.SetMessageSender(core);
            agent.Set(SysName, "s:dev-one");
            agent.Set(Level, "i:42");
        }

        public void Dispose()
        {
            root.Release();
            agent.Dispose();
        }

        void send(string text)
        {
            var msg = new Msg(text);
            root.OnMessage(ref msg);
        }

        /// <summary>Root on trap port 16262, user usr1 (MD5/DES), device d1 at the agent, then the given objects.</summary>
        void start(string rootParams, string version, params string[] lines)
        {
            send("SNMP_WRAPPER|1|INIT|local_ip=127.0.0.1|trap_port=16262" + rootParams);
            Assert.Equal("Module started", core.Next("SYSTEM_MESSAGE").GetParam("param0"));
            send("SNMP_WRAPPER_USER|u1|INIT|user_name=usr1|engine_id=eng01|auth_model=0|auth_pass=authpass1|priv_proto=0|priv_pass=privpass1");
            send("SNMP_WRAPPER_DEVICE|d1|INIT|ip_addr=127.0.0.1|port=16261|community=public|enterprise_oid=1.3.6.1.4.1.9999|finding_algorithm=OnlyIP|request_user_id=u1|request_version=" + version);
            foreach (var line in lines) send(line);
        }

        static string channel(string id, string oid, int type, string more = "")
        {
            return "SNMP_WRAPPER_CHANNEL|" + id + "|INIT|parent_id=d1|channel_oid=" + oid + "|channel_type=" + type + more;
        }

        /// <summary>Rule r1 with its tables as Base64 of a message holding the cells.</summary>
        static string rule(string action, params string[] cells)
        {
            var table = new Msg("SNMP_WRAPPER_RULE", "r1", "");
            foreach (var cell in cells) { var kv = cell.Split('='); table.SetParam(kv[0], kv[1]); }
            var msg = new Msg("SNMP_WRAPPER_RULE", "r1", action);
            msg.SetParam("encoded", Convert.ToBase64String(Encoding.Default.GetBytes(table.ToString())));
            return msg.ToString();
        }

        [Fact]
        public void ARootParamChangeRebindsAndABadPortIsReported()
        {
            start("", "V2");
            send("SNMP_WRAPPER|1|SET_PARAMS|local_ip=127.0.0.1|trap_port=16263");
            Assert.Equal("Module started", core.Next("SYSTEM_MESSAGE").GetParam("param0"));
            agent.Trap2("127.0.0.1:16263", "1.3.6.1.4.1.9999.0.1", new string[0]);
            core.Next("TRAPV2_RECEIVED");
            send("SNMP_WRAPPER|1|SET_PARAMS|local_ip=127.0.0.1|trap_port=70000");
            var failed = core.Next("SYSTEM_MESSAGE");
            Assert.Equal("Module start failed", failed.GetParam("param0"));
            Assert.Contains("port", failed.GetParam("info"));
        }

        [Fact]
        public void V1AndV2cTrapsReachTheDeviceAndItsChannel()
        {
            start("", "V2", channel("c1", Level, 2, "|skip_ap=1"));
            agent.Trap1(To, "1.3.6.1.4.1.9999", 6, 5, new[] { Level + "=i:7" });
            var v1 = core.Next("TRAPV1_RECEIVED");
            Assert.Equal("d1", v1.SourceId);
            Assert.Equal("1.3.6.1.4.1.9999", v1.GetParam("enterprise_oid"));
            Assert.Equal("5", v1.GetParam("enterprise_specific"));
            Assert.Equal("7", core.Next("VALUE_CHANGED").GetParam("value_str"));
            agent.Trap2(To, "1.3.6.1.4.1.9999.0.1", new[] { Level + "=i:8" });
            Assert.Equal("1.3.6.1.4.1.9999.0.1", core.Next("TRAPV2_RECEIVED").GetParam("param0"));
            Assert.Equal("8", core.Next("VALUE_CHANGED").GetParam("value_str"));
        }

        [Fact]
        public void AV3TrapIsAuthenticatedAndDecrypted()
        {
            start("", "V2");
            agent.Trap3(To, new Usm(U1), "priv", "1.3.6.1.4.1.9999.0.2", new string[0]);
            Assert.Contains("(Authentication Success) -> (Decryption Success)", core.Next("TRAPV3_RECEIVED").GetParam("param0"));
        }

        [Fact]
        public void AV3TrapFromAnEngineIdWithBytesAbove127IsAuthenticatedAndDecrypted()
        {
            start("", "V2");
            send("SNMP_WRAPPER_USER|u2|INIT|user_name=usr2|engine_id=\u0080\u001f\u0088eng02|auth_model=0|auth_pass=authpass2|priv_proto=0|priv_pass=privpass2");
            agent.Trap3(To, new Usm("usr2,\u0080\u001f\u0088eng02,MD5,authpass2,DES,privpass2"), "priv", "1.3.6.1.4.1.9999.0.2", new string[0]);
            Assert.Contains("(Authentication Success) -> (Decryption Success)", core.Next("TRAPV3_RECEIVED").GetParam("param0"));
        }

        [Fact]
        public void AnEncryptedV3TrapWithAWrongAuthPasswordIsReported()
        {
            start("", "V2");
            agent.Trap3(To, new Usm("usr1,eng01,MD5,wrongpass,DES,privpass1"), "priv", "1.3.6.1.4.1.9999.0.2", new string[0]);
            Assert.Equal("Failed", core.Next("SYSTEM_MESSAGE").GetParam("auth_error"));
        }

        [Fact]
        public void AnOpaqueValueThatIsNoNumberLeavesTheListenerWorking()
        {
            start("", "V2", channel("c1", Level, 2, "|skip_ap=1"));
            agent.Trap2(To, "1.3.6.1.4.1.9999.0.1", new[] { Level + "=q:0102" });
            agent.Trap2(To, "1.3.6.1.4.1.9999.0.2", new[] { Level + "=i:8" });
            Assert.Equal("8", core.Next("VALUE_CHANGED").GetParam("value_str"));
        }

        /// <summary>Holds the first message with this action until released, as a slow core would.</summary>
        class Gate : SharpHandlers.IMessageSender
        {
            readonly CoreProbe _core;
            readonly string _action;
            public readonly ManualResetEventSlim Entered = new ManualResetEventSlim(), Released = new ManualResetEventSlim();
            public Gate(CoreProbe core, string action) { _core = core; _action = action; }
            public int SendMsg(ref Msg msg)
            {
                if (msg.Action == _action && !Entered.IsSet) { Entered.Set(); Released.Wait(30000); }
                return _core.SendMsg(ref msg);
            }
        }

        [Fact]
        public void StoppingTheListenerWhileATrapIsHandledRaisesNoUnhandledError()
        {
            start("", "V2");
            var gate = new Gate(core, "TRAPV2_RECEIVED");
            root.SetMessageSender(gate);
            var errors = new System.Collections.Concurrent.ConcurrentQueue<object>();
            UnhandledExceptionEventHandler unhandled = (sender, e) => errors.Enqueue(e.ExceptionObject);
            AppDomain.CurrentDomain.UnhandledException += unhandled;
            try
            {
                agent.Trap2(To, "1.3.6.1.4.1.9999.0.1", new string[0]);
                Assert.True(gate.Entered.Wait(30000), "the trap was not handled");
                var rebind = System.Threading.Tasks.Task.Factory.StartNew(() => send("SNMP_WRAPPER|1|SET_PARAMS|local_ip=127.0.0.1|trap_port=16263"), System.Threading.Tasks.TaskCreationOptions.LongRunning);
                // The listener's socket is closed once its port can be bound again.
                for (var deadline = DateTime.Now.AddSeconds(30); ; Thread.Sleep(20))
                {
                    Assert.True(DateTime.Now < deadline, "the listener was not closed");
                    try { using (new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 16262))) break; }
                    catch (System.Net.Sockets.SocketException) { }
                }
                gate.Released.Set();
                Assert.True(rebind.Wait(30000), "the listener did not restart");
                Assert.Equal("Module started", core.Next("SYSTEM_MESSAGE").GetParam("param0"));
                agent.Trap2("127.0.0.1:16263", "1.3.6.1.4.1.9999.0.1", new string[0]);
                core.Next("TRAPV2_RECEIVED");
                Assert.Empty(errors);
            }
            finally
            {
                AppDomain.CurrentDomain.UnhandledException -= unhandled;
                gate.Released.Set();
            }
        }

        [Fact]
        public void ATrapWithoutTrapOidIsReported()
        {
            start("", "V2");
            agent.Trap2(To, "-", new[] { Level + "=i:8" });
            Assert.EndsWith("OID is not present", core.Next("SYSTEM_MESSAGE").GetParam("param0"));
        }

        [Fact]
        public void AValueIsMappedThroughTheRule()
        {
            start("", "V2", rule("INIT", "DSTATES.use_mode.0=3", "DSTATES.num.0=1", "DSTATES.min.0=50", "DSTATES.max.0=100", "DSTATES.txt.0=High",
                "IND.use.0=1", "IND.min.0=0", "IND.max.0=200", "IND.scl_min.0=0", "IND.scl_max.0=100", "IND.clr_r.0=255", "IND.clr_g.0=0", "IND.clr_b.0=0"),
                channel("c1", Level, 2, "|rule_id=r1"));
            agent.Trap2(To, "1.3.6.1.4.1.9999.0.1", new[] { Level + "=i:75" });
            Assert.Equal("75", core.Next("VALUE_CHANGED").GetParam("value_str"));
            Assert.Equal("STATE1", core.Next("SET_STATE").GetParam("state"));
            var ev = core.Next("CUSTOM_EVENT");
            Assert.Equal("High", ev.GetParam("param0"));
            Assert.Equal("1", ev.GetParam("param1"));
            var progress = core.Next("PROGRESS_PARAMS");
            Assert.Equal("38", progress.GetParam("value"));
            Assert.Equal("255:0:0", progress.GetParam("color"));
            Assert.Equal(" 75", core.Next("ANALOG_PARAMS").GetParam("ANALOG.value.0"));
        }

        [Fact]
        public void RuleTablesSkipAReversedRangeAndFollowNewParams()
        {
            start("", "V2", rule("INIT", "DSTATES.use_mode.0=3", "DSTATES.num.0=1", "DSTATES.min.0=10", "DSTATES.max.0=5",
                "DSTATES.use_mode.1=1", "DSTATES.num.1=2", "DSTATES.min.1=0", "DSTATES.max.1=49"));
            var r1 = root.FindFirstChild<SNMPRule>(r => r.CoreId == "r1");
            var seven = SNMPVariable.Create(SNMPOID.Parse(Level), SNMPFrame.Integer, "7");
            Assert.True(r1.TryGetSuitableOptions(seven, out var digits, out var strings, out var indicator));
            Assert.Equal(2, Assert.Single(digits).Number);
            send(rule("SET_PARAMS", "DSTATES.use_mode.0=2", "DSTATES.num.0=5", "DSTATES.min.0=0", "DSTATES.max.0=1000"));
            Assert.True(r1.TryGetSuitableOptions(seven, out digits, out strings, out indicator));
            Assert.Equal(5, Assert.Single(digits).Number);
        }

        [Fact]
        public void AnUnknownOidCreatesAChannelPastOneWithABadOid()
        {
            start("|channels_auto=1", "V2", channel("c9", "abc", 2));
            Assert.Equal("OID is not valid", core.Next("SYSTEM_MESSAGE").GetParam("param0"));
            agent.Trap1(To, "1.3.6.1.4.1.9999", 6, 7, new[] { "1.3.6.1.4.1.9999.1.7=s:open" });
            var create = core.Next("CREATE_OBJECT");
            Assert.Equal("d1", create.GetParam("parent_id"));
            Assert.Equal("1.3.6.1.4.1.9999.1.7", create.GetParam("channel_oid"));
            Assert.Equal("4", create.GetParam("channel_type"));
            Assert.Equal("Channel created for '1.3.6.1.4.1.9999.1.7'", core.Next("SYSTEM_MESSAGE").GetParam("param0"));
        }

        [Fact]
        public void AChannelIsPolledInV2c()
        {
            start("", "V2", channel("c1", SysName, 4, "|request_enabled=1|request_interval=1"));
            Assert.Equal("dev-one", core.Next("VALUE_CHANGED").GetParam("value_str"));
            agent.Set(SysName, "s:dev-two");
            Assert.Equal("dev-two", core.Next("VALUE_CHANGED").GetParam("value_str"));
        }

        [Fact]
        public void AChannelIsPolledInV3WithAuthAndPrivacy()
        {
            start("", "V3", channel("c1", SysName, 4, "|request_enabled=1|request_interval=1"));
            Assert.Equal("dev-one", core.Next("VALUE_CHANGED").GetParam("value_str"));
        }

        [Fact]
        public void SetWritesTheDeviceAndABadValueIsReported()
        {
            start("", "V1", channel("c1", Level, 2));
            send("SNMP_WRAPPER_CHANNEL|c1|SET|val=33");
            Assert.Equal("33", core.Next("VALUE_CHANGED").GetParam("value_str"));
            Assert.Equal("i:33", agent.Value(Level));
            send("SNMP_WRAPPER_CHANNEL|c1|SET|val=abc|txt=level");
            Assert.StartsWith("Error creating 'level'", core.Next("SYSTEM_MESSAGE").GetParam("param0"));
        }

        [Fact]
        public void MibInfoNamesTheOids()
        {
            start("", "V2", channel("c1", SysName, 4));
            send("SNMP_WRAPPER_DEVICE|d1|GET_MIB_INFO");
            Assert.Equal("\riso\rorg\rdod\rinternet\rprivate\renterprises\r9999", core.Next("MIB_INFO").GetParam("mib"));
            send("SNMP_WRAPPER_CHANNEL|c1|GET_MIB_INFO");
            Assert.EndsWith("\rmib-2\rsystem\rsysName\r0", core.Next("MIB_INFO").GetParam("mib"));
        }

        [Fact]
        public void TheMibHelperParsesRfcTextIntoTheXmlUtilsReads()
        {
            var folder = Path.Combine(Path.GetTempPath(), "mib" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "rfc1213.txt"), new[] { "RFC1213-MIB DEFINITIONS ::= BEGIN",
                "mgmt OBJECT IDENTIFIER ::= { internet 2 }", "mib-2 OBJECT IDENTIFIER ::= { mgmt 1 }", "system OBJECT IDENTIFIER ::= { mib-2 1 }",
                "sysName OBJECT-TYPE", "    SYNTAX DisplayString -- the node's name", "    ::= { system 5 }", "END" });
            var item = MIBTreeHelper.XmlToItem(MIBTreeHelper.ItemToXml(MIBTreeHelper.Parse(folder)));
            Directory.Delete(folder, true);
            foreach (var index in new uint[] { 3, 6, 1, 2, 1, 1, 5 }) item = item.Children.Single(c => c.Index == index);
            Assert.Equal(".iso.org.dod.internet.mgmt.mib-2.system.sysName", item.ToString());
        }

        [Fact]
        public void DeletingTheChannelAndDisablingTheRootStopPolling()
        {
            start("", "V2", channel("c1", SysName, 4, "|request_enabled=1|request_interval=1"));
            core.Next("VALUE_CHANGED");
            send("SNMP_WRAPPER_CHANNEL|c1|DELETE");
            Thread.Sleep(300);
            var before = agent.Requests;
            Thread.Sleep(2500);
            Assert.Equal(before, agent.Requests);
            send(channel("c2", Level, 2, "|request_enabled=1|request_interval=1"));
            Assert.Equal("42", core.Next("VALUE_CHANGED").GetParam("value_str"));
            send("SNMP_WRAPPER|1|DISABLE_OBJ");
            Thread.Sleep(300);
            before = agent.Requests;
            Thread.Sleep(2500);
            Assert.Equal(before, agent.Requests);
        }
    }
}
