using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using DRAREREX.QuadeDor.Intellect.Objects;
using JaldeRen;
using QuadeDorPanel;
using Xunit;

namespace Tests.QuadeDorRun
{
    /// <summary>The panel driver as Program joins it: Root with Program's createDelegate and SprParser set up, the panel stand-in on 127.0.0.2.</summary>
    public class PanelTests
    {
        static string fields(params string[] f) { return string.Join("\x02", f); }
        static string user(string id, string level, string pin, string name) { return fields(id, name, "", level, "", "", "", pin, "0", "0", "", "", "", name.ToUpper(), "0", "0", "0"); }

        static string connection(int port, string password = "1234")
        {
            return "|type=1|connection=1|ip_address=127.0.0.2|ip_port=" + port + "|password=" + password + "|log=0|dynamic_send_users=1";
        }

        readonly CoreProbe core = new CoreProbe();
        Root root;

        /// <summary>The next message with this action whose parameter has this value.</summary>
        Msg next(string action, string name, string value)
        {
            var msg = core.Next(action);
            while (msg.GetParam(name) != value) msg = core.Next(action);
            return msg;
        }

        void send(string text)
        {
            var msg = new Msg(text);
            root.OnMessage(ref msg);
        }

        /// <summary>INIT of the panel (users Ann in area 1, Bob in area 2, Cid without level), areas, zones 1-2 and outputs 1 and 3, INIT_CHECKED.</summary>
        void start(int port, bool waitConnected = true, string link = null)
        {
            SprParser.Init(new Dictionary<int, string> { { 0, "texecom_name" }, { 1, "texecom_modifiers" }, { 2, "texecom_config" }, { 3, "texecom_locks" } });
            SprParser.InitReaderTypes(new[] { "TEXECOM_AREA" });
            var create = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(DRAREREX.QuadeDor.Program).GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            root = new Root("1", create);
            root.SetMessageSender(core);
            send("TEXECOM_PANEL|1|INIT" + (link ?? connection(port)) + "|accounts_params_count=13|accounts_ex_params_count=4|access_levels_ex_params_count=0" +
                "|access_levels=" + fields("1", "TEXECOM_AREA", "1.1", "*", "1", "1", "0") + "\x01" + fields("2", "TEXECOM_AREA", "1.2", "*", "1", "1", "0") +
                "|accounts=" + user("1", "1", "1234", "Ann") + "\x01" + user("2", "2", "5678", "Bob") + "\x01" + user("3", "-", "", "Cid"));
            core.Next("CHECK_INIT");
            send("TEXECOM_AREA|1.1|INIT|parent_id=1|number=1");
            send("TEXECOM_AREA|1.2|INIT|parent_id=1|number=2");
            send("TEXECOM_ZONE|1.z1|INIT|parent_id=1|number=1");
            send("TEXECOM_ZONE|1.z2|INIT|parent_id=1|number=2");
            send("TEXECOM_OUTPUT|1.o1|INIT|parent_id=1|number=1|location=0");
            send("TEXECOM_OUTPUT|1.o3|INIT|parent_id=1|number=3|location=0");
            send("TEXECOM_PANEL|1|INIT_CHECKED");
            if (waitConnected)
                Assert.Equal("Proto: 4.1, ID: Panel 24 V4.01", core.Next("CONNECTED").GetParam("param0").TrimEnd());
        }

        static Panel panel(int port = 0)
        {
            var p = new Panel("1234", 2, 24);
            p.Start(IPAddress.Parse("127.0.0.2"), port);
            return p;
        }

        [Fact]
        public void SessionLiveEventsAndEventLog()
        {
            var p = panel();
            try
            {
                // Two records in the panel's log before the link: zone 1's comes from its child, zone 5's has none and is dropped.
                p.SetZone(1, 1);
                p.SetZone(5, 1);
                start(p.Port);
                Assert.Equal("2", core.Next("CURRENT_LOG").GetParam("param0"));
                Assert.Equal("1.z1", core.Next("01_01").SourceId);
                p.SetZone(2, 1);
                Assert.Equal("1.z2", core.Next("ACTIVE").SourceId);
                Assert.Equal("ACTIVE", core.Next("SET_STATE").GetParam("state"));
                // frames cut across two reads are joined
                p.Split = true;
                p.SetZone(6, 1);
                Assert.Equal("6", core.Next("Z_EVENT").GetParam("param0"));
                p.SetOutputs(0, 4);
                Assert.Equal("1.o1", core.Next("SET_STATE").GetParam("objid"));
                Assert.Equal("ACTIVE", core.Next("SET_STATE").GetParam("state"));
            }
            finally { root.Release(); p.Stop(); }
        }

        [Fact]
        public void AreaZoneAndOutputReacts()
        {
            var p = panel();
            try
            {
                start(p.Port);
                p.SetZone(1, 1);
                send("TEXECOM_AREA|1.1|ARM");
                Assert.Equal("ARM", core.Next("CMD_FAIL").GetParam("cmd_name"));
                send("TEXECOM_ZONE|1.z1|OMIT");
                send("TEXECOM_AREA|1.1|ARM");
                Assert.Equal("1.1", core.Next("ARMED").SourceId);
                send("TEXECOM_OUTPUT|1.o3|TURN_ON");
                next("CMD_DONE", "cmd_name", "TURN_ON");
                Assert.Equal(4, p.Outputs[0]);
            }
            finally { root.Release(); p.Stop(); }
        }

        [Fact]
        public void ReadConfigClockAndPower()
        {
            var p = panel();
            try
            {
                start(p.Port);
                send("TEXECOM_PANEL|1|GET_POWER");
                Assert.StartsWith("System voltage 14.4,", core.Next("SYSTEM_POWER").GetParam("param0"));
                send("TEXECOM_PANEL|1|GET_TIME");
                Assert.Equal(DateTime.Now.Year.ToString(), core.Next("DATETIME").GetParam("param0").Substring(0, 4));
                send("TEXECOM_PANEL|1|READ_CONFIG");
                var zone = next("UPDATE_OBJECT", "objid", "1.z1");
                Assert.Equal(new[] { "1.z1", "1.1", "Zone 1" }, new[] { zone.GetParam("objid"), zone.GetParam("AREAS.id.0"), zone.GetParam("text").TrimEnd() });
                Assert.Equal("3", core.Next("CREATE_OBJECT").GetParam("number"));
                Assert.Equal("READ_CONFIG", core.Next("CMD_DONE").GetParam("cmd_name"));
            }
            finally { root.Release(); p.Stop(); }
        }

        [Fact]
        public void UsersFromConfigLevelChangesAndDynamics()
        {
            var p = panel();
            try
            {
                start(p.Port);
                send("TEXECOM_PANEL|1|SEND_USERS");
                Assert.Equal("Person 3 has no valid access level: not sent to the panel.", core.Next("CMD_FAIL").GetParam("param0")); // Cid has no area
                core.Next("CMD_DONE");
                core.Next("CMD_DONE");
                Assert.Equal(new[] { 1, 2 }, p.Users.Keys.ToArray());
                Assert.Equal("BOB     ", System.Text.Encoding.ASCII.GetString(p.Users[2], 0, 8));

                // Level 2 now opens both areas: Bob goes to the panel with areas 1 and 2 (bitmap 3).
                send("TEXECOM_PANEL|1|SETUP_LEVEL|level=2|READER.reader_id.count=2|READER.reader_type.0=TEXECOM_AREA|READER.reader_id.0=1.1" +
                     "|READER.time_zone.0=*|READER.reader_type.1=TEXECOM_AREA|READER.reader_id.1=1.2|READER.time_zone.1=*");
                send("TEXECOM_PANEL|1|SEND_USERS");
                core.Next("CMD_FAIL");
                core.Next("CMD_DONE");
                core.Next("CMD_DONE");
                Assert.Equal(3, p.Users[2][11]);

                send("TEXECOM_PANEL|1|SETUP_PERSON|person_id=4|name=Dan|level_id=1|pin=4321|texecom_name=DAN");
                Assert.Equal("ADD_USER", core.Next("CMD_DONE").GetParam("cmd_name"));
                send("TEXECOM_PANEL|1|SETUP_DELPERSON|person_id=4|core_reassign=0");
                Assert.Equal("DELETE_USER", core.Next("CMD_DONE").GetParam("cmd_name"));
                send("TEXECOM_PANEL|1|SETUP_DELPERSON|person_id=3|core_reassign=0");
                Assert.Equal("DELETE_USER", core.Next("CMD_FAIL").GetParam("cmd_name"));
            }
            finally { root.Release(); p.Stop(); }
        }

        [Fact]
        public void APinWithAZeroPairInTheMiddleReachesThePanelAsIs()
        {
            var p = panel();
            try
            {
                start(p.Port);
                send("TEXECOM_PANEL|1|SETUP_PERSON|person_id=5|name=Eve|level_id=1|pin=120034|texecom_name=EVE");
                Assert.Equal("ADD_USER", core.Next("CMD_DONE").GetParam("cmd_name"));
                Assert.Equal(new byte[] { 0x12, 0x00, 0x34 }, p.Users[5].Skip(8).Take(3).ToArray());
            }
            finally { root.Release(); p.Stop(); }
        }

        [Fact]
        public void AnElite168AreaBitmapIsReadAsItIsWritten()
        {
            // Elite 168: two bitmap bytes; a zone's areas read back must be the areas a command addresses.
            var protocol = DRAREREX.QuadeDor.Protocol.PanelProtocol.GetProtocol(DRAREREX.QuadeDor.Protocol.Consts.PanelType.Elite168);
            Assert.Equal(new byte[] { 1, 10 }, protocol.GetAreaBitmap(protocol.GetAreaBitmap(1, 10).ToArray(), 0));
        }

        [Fact]
        public void RefusedLinkIsRetriedAndSetParamsMovesToTheNewPanel()
        {
            var first = panel();
            var port = first.Port;
            first.Stop();
            Panel second = null, third = panel();
            try
            {
                start(port, false);
                Assert.Contains("refused", core.Next("DISCONNECTED").GetParam("param0"));
                second = panel(port);
                core.Next("CONNECTED");
                send("TEXECOM_PANEL|1|SET_PARAMS" + connection(third.Port));
                core.Next("CONNECTED");
                send("TEXECOM_PANEL|1|GET_POWER");
                core.Next("SYSTEM_POWER");
                send("TEXECOM_ZONE|1.z2|OMIT");
                core.Next("CMD_DONE");
                Assert.Equal(32, third.ZoneStates[2]);
                Assert.Equal(0, second.ZoneStates[2]);
            }
            finally { root.Release(); second?.Stop(); third.Stop(); }
        }

        [Fact]
        public void SerialSessionEventsAndReacts()
        {
            // The panel's serial side: a pty linked as COM5 in a folder of its own, joined by socat to the stand-in's port.
            var p = panel();
            var folder = Path.Combine(Path.GetTempPath(), "serial" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var socat = Process.Start(new ProcessStartInfo("socat",
                string.Format("pty,link={0}/COM5,raw,echo=0 TCP:127.0.0.2:{1}", folder, p.Port)) { UseShellExecute = false });
            var cwd = Environment.CurrentDirectory;
            try
            {
                for (int i = 0; i < 50 && !File.Exists(Path.Combine(folder, "COM5")); i++) Thread.Sleep(100);
                Environment.CurrentDirectory = folder;
                start(0, true, "|type=1|connection=0|com_port=COM5|password=1234|log=0|dynamic_send_users=1");
                p.SetZone(1, 1);
                Assert.Equal("1.z1", core.Next("ACTIVE").SourceId);
                send("TEXECOM_AREA|1.1|ARM");
                Assert.Equal("ARM", core.Next("CMD_FAIL").GetParam("cmd_name"));
                send("TEXECOM_ZONE|1.z1|OMIT");
                send("TEXECOM_AREA|1.1|ARM");
                Assert.Equal("1.1", core.Next("ARMED").SourceId);
                send("TEXECOM_PANEL|1|READ_CONFIG");
                Assert.Equal("READ_CONFIG", next("CMD_DONE", "cmd_name", "READ_CONFIG").GetParam("cmd_name"));
            }
            finally
            {
                root.Release();
                Environment.CurrentDirectory = cwd;
                if (!socat.HasExited) socat.Kill();
                p.Stop();
            }
        }
    }
}
