using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using RalroFen;
using RalroFen.run.Properties;
using SharpHandlers;
using W32_ACEInterface;
using Xunit;

namespace Tests.RalroFenAccess
{
    /// <summary>
    /// The RALROFEN driver as Program joins it: its root with Program's child factory and
    /// directory layout, the access-engine SDK stand-in in process (stubs/AceSdk, no control
    /// port), and a core probe that answers CREATE_OBJECT, UPDATE_OBJECT and DELETE_OBJECT as the
    /// core does (the new object's INIT, SETUP_LEVEL, SETUP_PERSON, DELETE).
    /// </summary>
    [Collection("TreeBase")]
    public class RalroFenTests : IDisposable
    {
        const string RootGuid = "11111111-2222-3333-4444-555555555555";
        const string Berger = "bbbbbbbb-0000-0000-0000-000000000501";
        const string Employee = "bis_parms={\"" + RootGuid + "\":{\"ClassId\":\"1\",\"ClassName\":\"Employee\",\"ClassBase\":\"E\"}}";

        readonly EchoCore _core = new EchoCore();
        readonly Root _root;
        readonly AceServer _server;
        readonly int _eventPort;

        public RalroFenTests()
        {
            Environment.SetEnvironmentVariable("ACE_CONTROL_PORT", "0");
            // the site of stubs/AceSdk, with Berger's guid already in the engine's sync field
            _server = AceServer.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ace_site.txt"))
                + "\nADDITIONALFIELDS|ID=900|PERSID=501|FIELDDESCID=1|VALUE=" + Berger + "\n");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _eventPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // what Program.Main sets up before the root
            RalroFen.Infrastructure.Diagnostics.Initialize("1", "RalroFen.run");
            SprParser.Init(new[] { "parent_id", "guid", "surname", "patronymic", "department", "bis_parms", "auto_number", "phone",
                "teleph_work", "post", "visit_purpose", "passport", "email", "tabnum" }.Select((n, i) => new { n, i }).ToDictionary(p => p.i, p => p.n));
            SprParser.InitAccessLevelExParams(new Dictionary<int, string> { { 0, "name" }, { 1, "bis_id" }, { 2, "bis_type" }, { 3, "bis_profile_is_visitor" } });
            SprParser.InitReaderTypes("RALROFEN_AUTHORIZATION", "RALROFEN_DMS_MAC_AMC_GROUP_READER");
            // the driver's singletons: no objects of an earlier root, the event descriptions shipped with the part
            ((System.Collections.IList)typeof(RalroFen.Core).GetField("_objects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RalroFen.Core.Get())).Clear();
            typeof(DdiHelper).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(DdiHelper).GetField("c_intellectDDI", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "036_RalroFen", "intellect.acfa.ralrofen.ddi"));
            typeof(DdiHelper).GetField("c_helperDDI", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Path.Combine(Path.GetTempPath(), "ralrofen" + Guid.NewGuid().ToString("N") + ".ddi"));

            var factory = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(Root).Assembly.GetType("RalroFen.Program").GetMethod("childFactory", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new Root("1", factory);
            _root.SetMessageSender(_core);
            _core.Root = _root;
        }

        public void Dispose()
        {
            _root.Release();
            _core.Dispose();
            _server.Stop();
        }

        string init(string password = "secret", string extra = "")
        {
            return "RALROFEN|1|INIT|computer=localhost|username=bis|password=" + password + "|event_host=127.0.0.1|event_port=" + _eventPort
                + "|bis_user_guid_field=CORE_GUID|guid=" + RootGuid + extra;
        }

        void connect(string extra = "")
        {
            _core.Send(init("secret", extra));
            _core.Until("EVENT_CHANNEL_OPEN");
        }

        void devices()
        {
            foreach (var line in new[] {
                "RALROFEN_DMS|103|INIT|parent_id=1|bis_id=DMS1|bis_type=DMS",
                "RALROFEN_DMS_MAC|104|INIT|parent_id=103|bis_id=MAC1|bis_type=MAC",
                "RALROFEN_DMS_MAC_AMC|107|INIT|parent_id=104|bis_id=AMC1|bis_type=AMC2_4W",
                "RALROFEN_DMS_MAC_AMC_GROUP|109|INIT|parent_id=107|bis_id=G1|bis_type=ENTRANCE",
                "RALROFEN_DMS_MAC_AMC_GROUP_DOOR|110|INIT|parent_id=109|bis_id=DOOR1|bis_type=DOOR_STD",
                "RALROFEN_DMS_MAC_AMC_GROUP_READER|111|INIT|parent_id=109|bis_id=RDR1|bis_type=RDR_WIEGAND" })
                _core.Send(line);
        }

        /// <summary>The react's closing notice (its name given as _react_description).</summary>
        string react(string line, string name = "job")
        {
            _core.Send(line + "|_react_description=" + name);
            var id = new Msg(line).SourceId;
            return _core.Until("SYSTEM_MESSAGE", m => m.SourceId == id
                && (m.GetParam("param0") == ok(name) || m.GetParam("param0") == string.Format(Resources.CmdErrorFmt, name))).GetParam("param0");
        }

        static string ok(string name = "job") { return string.Format(Resources.CmdSuccessFmt, name); }

        bool logged(string text) { return _server.Log.Any(l => l.Contains(text)); }

        [Fact]
        public void AWrongPasswordIsRefusedAndTheRightOneConnects()
        {
            _core.Send(init("wrong"));
            Assert.Contains("wrong user name or password", _core.Until("DISCONNECTED").GetParam("param0"));
            _core.Send(init().Replace("|INIT|", "|SET_PARAMS|"));
            Assert.Equal("localhost", _core.Until("CONNECTED").GetParam("param0"));
            _core.Until("EVENT_CHANNEL_OPEN");
            Assert.Equal("CONNECTED", _core.Until("SET_STATE", m => m.GetParam("objid") == "1").GetParam("state"));
        }

        [Fact]
        public void ReadCfgMirrorsTheDeviceTreeAndASecondReadKeepsIt()
        {
            connect();
            Assert.Equal(ok(), react("RALROFEN|1|READ_CFG"));
            var created = _core.Sent("CREATE_OBJECT").Select(m => m.GetParam("objtype") + ":" + m.GetParam("bis_id")).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { "RALROFEN_PERSON_CLASS:1", "RALROFEN_PERSON_CLASS:2", "RALROFEN_DMS:DMS1", "RALROFEN_DMS_MAC:MAC1",
                "RALROFEN_AUTHORIZATION:A1", "RALROFEN_AUTHORIZATION:A2", "RALROFEN_DMS_MAC_AMC:AMC1", "RALROFEN_DMS_MAC_AMC_AMCIO:IO1",
                "RALROFEN_DMS_MAC_AMC_GROUP:G1", "RALROFEN_DMS_MAC_AMC_GROUP_DOOR:DOOR1", "RALROFEN_DMS_MAC_AMC_GROUP_READER:RDR1",
                "RALROFEN_DMS_MAC_AMC_GROUP_READER:RDR2" }.OrderBy(s => s), created);
            // the door hangs under the group the core made, the authorization names the MAC's core id
            var group = _core.Sent("CREATE_OBJECT").Single(m => m.GetParam("bis_id") == "G1");
            Assert.Equal(_core.IdOf(group), _core.Sent("CREATE_OBJECT").Single(m => m.GetParam("bis_id") == "DOOR1").GetParam("parent_id"));
            Assert.Equal(_core.IdOf(_core.Sent("CREATE_OBJECT").Single(m => m.GetParam("bis_id") == "MAC1")),
                _core.Sent("CREATE_OBJECT").Single(m => m.GetParam("bis_id") == "A1").GetParam("mac_id"));

            Assert.Equal(ok(), react("RALROFEN|1|READ_CFG"));
            Assert.Equal(12, _core.Sent("CREATE_OBJECT").Count);
            Assert.Empty(_core.Sent("DELETE_OBJECT"));
        }

        [Fact]
        public void ImportSprNeedsAClassDepartmentThenBringsThePersonsIn()
        {
            connect();
            react("RALROFEN|1|READ_CFG");
            Assert.Equal(string.Format(Resources.CmdErrorFmt, Resources.REACT_IMPORT_SPR), react("RALROFEN|1|IMPORT_SPR", Resources.REACT_IMPORT_SPR));
            var employee = _core.IdOf(_core.Sent("CREATE_OBJECT").Single(m => m.GetParam("objtype") == "RALROFEN_PERSON_CLASS" && m.GetParam("bis_id") == "1"));
            _core.Send("RALROFEN_PERSON_CLASS|" + employee + "|SET_PARAMS|parent_id=1|bis_id=1|bis_type=E|bis_name=Employee|name=Employee|department_id=D1");

            Assert.Equal(ok(Resources.REACT_IMPORT_SPR), react("RALROFEN|1|IMPORT_SPR", Resources.REACT_IMPORT_SPR));
            var levels = _core.Sent("CREATE_OBJECT").Where(m => m.GetParam("objtype") == "ACCESS_LEVEL").ToList();
            Assert.Equal(new[] { "A1", "A2", "P1" }, levels.Select(m => m.GetParam("bis_id")).OrderBy(s => s));
            // both come in, in the class department: Berger with her guid and her profile's level,
            // Krause with the level of his one authorization and a new guid the engine keeps
            var persons = _core.Sent("CREATE_OBJECT").Where(m => m.GetParam("objtype") == "PERSON").ToDictionary(m => m.GetParam("name"));
            Assert.Equal(new[] { Berger, _core.IdOf(levels.Single(l => l.GetParam("bis_id") == "P1")) },
                new[] { persons["Berger"].GetParam("guid"), persons["Berger"].GetParam("level_id") });
            var krause = persons["Krause"];
            Assert.Equal(new[] { "D1", "Krause", "Jonas", "346", "12", "T-502" }, new[] { "parent_id", "name", "surname", "card", "facility_code", "tabnum" }
                .Select(n => krause.GetParam(n)));
            Assert.Equal(_core.IdOf(levels.Single(l => l.GetParam("bis_id") == "A2")), krause.GetParam("level_id"));
            Assert.Equal(krause.GetParam("guid"), _server.Rows("ADDITIONALFIELDS", "PERSID", "502").Single()["VALUE"]);
        }

        [Fact]
        public void WriteCfgPushesTheDirectoryAndReportsAUserWithoutClass()
        {
            connect();
            _core.Send("RALROFEN|1|SETUP_PERSON|person_id=200|parent_id=D1|guid=aaaaaaaa-0000-0000-0000-000000000200|name=Novak|surname=Petra|level_id=|card=777|facility_code=12|tabnum=T-200|" + Employee);
            _core.Send("RALROFEN|1|SETUP_PERSON|person_id=201|parent_id=D9|guid=aaaaaaaa-0000-0000-0000-000000000201|name=Orphan|surname=Otto|level_id=|card=|facility_code=");

            Assert.Equal(ok(), react("RALROFEN|1|WRITE_CFG"));
            Assert.Contains("'D9'", _core.Sent("DATA_SYNC_MESSAGE").First().GetParam("param0"));
            var novak = _server.Rows("PERSONS", "LASTNAME", "Novak").Single();
            Assert.Equal(new[] { "Petra", "T-200", "1" }, new[] { novak["FIRSTNAME"], novak["PERSNO"], novak["PERSCLASSID"] });
            Assert.Equal(novak["PERSID"], _server.Rows("CARDS", "CODEDATA", "0000000C00000309").Single()["PERSID"]);
            Assert.Empty(_server.Rows("PERSONS", "LASTNAME", "Orphan"));
        }

        [Fact]
        public void DynamicSyncWritesAChangedUserAndDeletesARemovedOne()
        {
            connect("|dynamic_sync=1");
            _core.Send("RALROFEN|1|SETUP_PERSON|person_id=200|parent_id=D1|guid=aaaaaaaa-0000-0000-0000-000000000200|name=Novak|surname=Petra|level_id=|card=777|facility_code=12|" + Employee);
            Assert.Equal(string.Format(Resources.DynamicCreatedFmt, 1), _core.Until("DATA_SYNC_MESSAGE").GetParam("param0"));
            Assert.Single(_server.Rows("PERSONS", "LASTNAME", "Novak"));

            _core.Send("RALROFEN|1|SETUP_DELPERSON|person_id=200|core_reassign=0");
            Assert.Equal(string.Format(Resources.DynamicDeletedFmt, 1), _core.Until("DATA_SYNC_MESSAGE").GetParam("param0"));
            Assert.True(_server.Rows("PERSONS", "LASTNAME", "Novak").Single().ContainsKey("DATEDELETED"));
            // the engine is read again with Novak's card left unassigned
            Assert.Equal(ok(), react("RALROFEN|1|READ_CFG"));
        }

        [Fact]
        public void PinIsSetAndTheCardUnblockedThroughTheExtensionSession()
        {
            connect();
            _core.Send("RALROFEN|1|EXT_SESSION_START|ext_session=S1");
            _core.Send("RALROFEN|1|SET_PIN|ext_session=S1|person_guid=" + Berger + "|person_pin=4711|person_pin_date=");
            Assert.Equal("T-501", _core.Until("SET_PIN_SUCCESS").GetParam("param0"));
            Assert.True(logged("501 pin set"));

            _core.Send("RALROFEN|1|UNBLOCK_PIN|ext_session=S1|person_guid=" + Berger);
            Assert.Equal("T-501", _core.Until("UNBLOCK_PIN_SUCCESS").GetParam("param0"));
            Assert.Equal("0", _server.Rows("CARDS", "CARDID", "801").Single()["PINLOCKED"]);

            _core.Send("RALROFEN|1|SET_PIN|ext_session=S1|person_guid=aaaaaaaa-0000-0000-0000-00000000dead|person_pin=1234");
            Assert.Contains("aaaaaaaa-0000-0000-0000-00000000dead", _core.Until("SET_PIN_ERROR").GetParam("param0"));
        }

        [Fact]
        public void ControllerDoorAndReaderCommandsReachTheEngine()
        {
            connect();
            devices();
            Assert.Equal(ok(), react("RALROFEN_DMS_MAC|104|COLD_START"));
            Assert.True(logged("RequestStartMAC MAC1 COLD_START"));
            Assert.Equal(ok(), react("RALROFEN_DMS_MAC_AMC|107|WARM_START"));
            Assert.True(logged("RequestStartAMC AMC1 ActResetAmcWarm"));
            Assert.Equal(ok(), react("RALROFEN_DMS_MAC_AMC_GROUP_READER|111|ANTIPASSBACK_ON"));
            Assert.True(logged("SetAntiPassback RDR1 True"));

            // the door answers with its new state through the event stream
            Assert.Equal(ok(), react("RALROFEN_DMS_MAC_AMC_GROUP_DOOR|110|BLOCK"));
            Assert.Equal("BLOCKED", _core.Until("SET_STATE", m => m.GetParam("objid") == "110" && m.GetParam("state") != "DEFAULT").GetParam("state"));

            _core.Send("RALROFEN_DMS_MAC_AMC_GROUP_DOOR|150|INIT|parent_id=109|bis_id=DOOR9|bis_type=DOOR_STD");
            Assert.Equal(string.Format(Resources.CmdErrorFmt, "job"), react("RALROFEN_DMS_MAC_AMC_GROUP_DOOR|150|OPEN"));
        }

        [Fact]
        public void ADeviceKeepsTheStateAndFlagsItIsInitializedWith()
        {
            connect();
            _core.Until("SET_STATE", m => m.GetParam("objid") == "1" && m.GetParam("state") == "CONNECTED");
            _core.Send("RALROFEN_DMS|103|INIT|parent_id=1|bis_id=DMS1|bis_type=DMS|_obj_state=DEFAULT+SABOTAGE");
            Assert.Equal("DEFAULT|SABOTAGE", _core.Until("SET_STATE", m => m.GetParam("objid") == "103").GetParam("state"));
        }

        [Fact]
        public void ServerEventsReachTheirDeviceWithCardAndUser()
        {
            connect();
            devices();
            _core.Send("RALROFEN|1|SETUP_PERSON|person_id=42|parent_id=D1|guid=" + Berger + "|name=Berger|surname=Anna|level_id=|card=345|facility_code=12|" + Employee);

            _server.RaiseEvent("ACS_ACCESS", "RDR1", new Dictionary<string, string> { { "Persons.persid", "501" }, { "Cards.cardid", "801" } });
            var access = _core.Until("ACCESS_IN");
            Assert.Equal(new[] { "111", "345", "12", "42" }, new[] { access.SourceId, access.GetParam("card"), access.GetParam("facility_code"), access.GetParam("param1") });

            _server.RaiseEvent("ACS_LINE_DOWN", "MAC1");
            Assert.Equal("104", _core.Until("ACS_LINE_DOWN").SourceId);
            Assert.Equal("LINE_DOWN", _core.Until("SET_STATE", m => m.GetParam("objid") == "104").GetParam("state"));

            _server.RaiseEvent("ACS_DOOR_CLOSED", "DOOR7");
            Assert.Equal("1", _core.Until("UNKNOWN_BIS_DEVICE").SourceId);
            // an event type the shipped descriptions lack goes out as BIS with its type
            _server.RaiseEvent("ACS_STRANGE_THING", "DOOR1");
            Assert.Equal("ACS_STRANGE_THING", _core.Until("BIS").GetParam("AceEventType.Symbol"));
        }

        /// <summary>
        /// Keeps what the driver sends and answers as the core does, from its own thread: a
        /// created tree object comes back as its INIT with a new id, a level as SETUP_LEVEL, a
        /// person as SETUP_PERSON, a deleted object as DELETE.
        /// </summary>
        sealed class EchoCore : IMessageSender, IDisposable
        {
            readonly CoreProbe _probe = new CoreProbe();
            readonly List<Msg> _sent = new List<Msg>();
            readonly Dictionary<Msg, string> _ids = new Dictionary<Msg, string>();
            readonly BlockingCollection<string> _replies = new BlockingCollection<string>();
            int _next = 100;
            internal Root Root;

            internal EchoCore()
            {
                new Thread(() => { foreach (var line in _replies.GetConsumingEnumerable()) Send(line); }) { IsBackground = true }.Start();
            }

            public int SendMsg(ref Msg msg)
            {
                var copy = new Msg(msg.ToString());
                string reply = null;
                lock (_sent)
                {
                    _sent.Add(copy);
                    if (copy.SourceType == "CORE" && copy.Action.EndsWith("_OBJECT"))
                    {
                        var id = copy.Action == "CREATE_OBJECT" ? (++_next).ToString() : copy.GetParam("objid");
                        _ids[copy] = id;
                        var type = copy.GetParam("objtype");
                        var parms = string.Join("|", copy.ToString().Split(new[] { '|' }, 4).Last().Split('|')
                            .Where(p => !p.StartsWith("objtype=") && !p.StartsWith("objid=")));
                        if (copy.Action == "DELETE_OBJECT") reply = type + "|" + id + "|DELETE";
                        else if (type == "ACCESS_LEVEL") reply = "RALROFEN|1|SETUP_LEVEL|level=" + id + "|" + parms;
                        else if (type == "PERSON") reply = "RALROFEN|1|SETUP_PERSON|person_id=" + id + "|" + parms;
                        else if (copy.Action == "CREATE_OBJECT") reply = type + "|" + id + "|INIT|" + parms;
                    }
                }
                if (reply != null) _replies.Add(reply);
                return _probe.SendMsg(ref msg);
            }

            internal void Send(string line)
            {
                var msg = new Msg(line);
                CoreProbe.OffTestThread(() => Root.OnMessage(ref msg));
            }

            internal Msg Until(string action, Func<Msg, bool> match = null)
            {
                Msg msg;
                do msg = _probe.Next(action); while (match != null && !match(msg));
                return msg;
            }

            internal List<Msg> Sent(string action) { lock (_sent) return _sent.Where(m => m.Action == action).ToList(); }

            internal string IdOf(Msg created) { lock (_sent) return _ids[created]; }

            public void Dispose() { _replies.CompleteAdding(); }
        }
    }
}
