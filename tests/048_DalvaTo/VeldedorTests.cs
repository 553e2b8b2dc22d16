extern alias Veldedor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using Xunit;
using Root = Veldedor::QuadeDor.Root;
using Terminals = Veldedor::DalvaTo.Terminals;
using Terminal = Veldedor::DalvaTo.Terminal;
using DoorStatus = Veldedor::DalvaTo.DoorStatus;
using NET_DVR_TIME = Veldedor::DalvaTo.NET_DVR_TIME;
using SDKLogMajorTypesEnum = Veldedor::DalvaTo.SDKLogMajorTypesEnum;
using Resources = Veldedor::QuadeDor.veldedor_run.Properties.Resources;
using SADPRoutineSettings = Veldedor::QuadeDor.SADPRoutineSettings;
using DoorLockStatus = Veldedor::DalvaTo.DoorLockStatus;
using PhotoCacheHelper = Veldedor::QuadeDor.PhotoCacheHelper;
using ByteToAlarmEnum = Veldedor::DalvaTo.ByteToAlarmEnum;
using ByteToArmDisarm = Veldedor::DalvaTo.ByteToArmDisarm;
using SDKIComEventTypesEnum = Veldedor::DalvaTo.SDKIComEventTypesEnum;
using SDKIComAlarmTypesEnum = Veldedor::DalvaTo.SDKIComAlarmTypesEnum;

namespace Tests.Veldedor
{
    /// <summary>
    /// The door terminal driver as Program joins it: its root with Program's child factory and
    /// person fields, the SDK stand-in stubs/HCNetSdk (compiled into the program) driven in
    /// process: a 26X terminal with two doors; the core's tree is the terminal, door 1 and its
    /// readers 1 (in) and 2 (out).
    /// </summary>
    [Collection("TreeBase")]
    public class VeldedorTests : IDisposable
    {
        const string S1 = "\x01", S2 = "\x02";
        readonly CoreProbe _core = new CoreProbe();
        readonly Root _root;
        readonly Terminal _terminal;
        readonly ushort _port = (ushort)new Random().Next(20000, 30000);

        public VeldedorTests()
        {
            Environment.SetEnvironmentVariable("HCNETSDK_CONSOLE_PORT", "0");
            // xunit runs shadow copies: the SQLite provider's native library goes beside its copy, and
            // the terminals' sync storages to "acfa_storages" beside the program's copy, as beside the program.
            var provider = Path.GetDirectoryName(typeof(System.Data.SQLite.SQLiteConnection).Assembly.Location);
            if (!File.Exists(Path.Combine(provider, "SQLite.Interop.dll")))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQLite.Interop.dll"), Path.Combine(provider, "SQLite.Interop.dll"));
            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(typeof(Root).Assembly.Location), "acfa_storages"));
            _terminal = Terminals.Add("127.0.0.1", _port, "admin", "secret", 2, "DS0048");

            var program = typeof(Root).Assembly.GetType("QuadeDor.Program");
            SprParser.Init(new Dictionary<int, string> { { 0, "guid" }, { 1, "hik_user_msg" }, { 2, "surname" }, { 3, "patronymic" } },
                null, new List<string> { "guid", "hik_ext", "hik_user_msg", "hik_face", "hik_fingers", "surname", "patronymic" });
            SprParser.InitReaderTypes("VELDEDOR_26X_DOOR", "VELDEDOR_28X_DOOR", "VELDEDOR_K1T605XF_DOOR", "VELDEDOR_KVX",
                "VELDEDOR_K5603X_DOOR", "VELDEDOR_K1T606X_DOOR", "VELDEDOR_K1T671X_DOOR", "VELDEDOR_TERMINAL_DOOR");
            _root = new Root("1", (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                program.GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static)));
            _root.SetMessageSender(_core);
            core("VELDEDOR|1|INIT" + config());
            next("SYSTEM_MESSAGE", "1");
        }

        public void Dispose() { _root.Release(); }

        [Fact]
        public void ARenamedPhotoIsKnownUnderItsNewNameOnly()
        {
            // what the photo folder's watcher reports of a photo put in and then renamed (a folder
            // path of the core's form can't be watched under Mono)
            var onEvent = typeof(PhotoCacheHelper).GetMethod("onFsPhotoEvent", BindingFlags.NonPublic | BindingFlags.Static);
            var folder = DRAREREX.AppSetting.IntellectRoot.Root + @"\Bmp\Person";
            onEvent.Invoke(null, new object[] { null, new FileSystemEventArgs(WatcherChangeTypes.Created, folder, "71.bmp") });
            Assert.True(PhotoCacheHelper.IsPersonPhotoExists("71"));
            onEvent.Invoke(null, new object[] { null, new RenamedEventArgs(WatcherChangeTypes.Renamed, folder, "72.bmp", "71.bmp") });
            Assert.True(PhotoCacheHelper.IsPersonPhotoExists("72"));
            Assert.False(PhotoCacheHelper.IsPersonPhotoExists("71"));
            onEvent.Invoke(null, new object[] { null, new FileSystemEventArgs(WatcherChangeTypes.Deleted, folder, "72.bmp") });
        }

        void core(string text) { var msg = new Msg(text); CoreProbe.OffTestThread(() => _root.OnMessage(ref msg)); }

        Msg next(string action, string id) { Msg msg; do msg = _core.Next(action); while (msg.SourceId != id); return msg; }

        string state(string id) { Msg msg; do msg = _core.Next("SET_STATE"); while (msg.GetParam("objid") != id); return msg.GetParam("state"); }

        static string account(string id, string name, string card, string pin, string locked, string surname)
        {
            return string.Join(S2, id, name, "", "10", "", "7", card, pin, locked, "0", "", "", "", Guid.NewGuid().ToString(), "", surname, "");
        }

        /// <summary>One time zone, level 10 on door 3 (of a 26X or a K1T671X), three persons (Ann locked).</summary>
        static string config()
        {
            return "|time_zones=" + string.Join(S2, "1", "", "08:00:00", "18:00:00", "127") + "|time_zones_ex_params_count=0" +
                "|access_levels=" + string.Join(S2, "10", "VELDEDOR_26X_DOOR", "3", "1", "0", "0", "0", "VELDEDOR_K1T671X_DOOR", "3", "1", "0", "0", "0") + "|access_levels_ex_params_count=0" +
                "|accounts=" + account("5", "Eve", "1001", "1234", "0", "Doe") + S1 + account("6", "Bob", "1002", "", "0", "Roe") + S1 +
                account("7", "Ann", "1003", "", "1", "Lee") + "|accounts_params_count=13|accounts_ex_params_count=4|acs_dynamic=1";
        }

        void terminal(string pass, string door = "", string type = "VELDEDOR_26X")
        {
            core(type + "|2|INIT|parent_id=1|ip=127.0.0.1|ip_port=" + _port + "|login=admin|pass=" + pass + "|guid=" + Guid.NewGuid());
            core(type + "_DOOR|3|INIT|parent_id=2|number=1|guid=" + Guid.NewGuid() + door);
            core(type + "_READER|4|INIT|parent_id=3|number=1|guid=" + Guid.NewGuid());
            core(type + "_READER|5|INIT|parent_id=3|number=2|guid=" + Guid.NewGuid());
        }

        [Fact]
        public void TerminalLinksAndReportsItsDoor()
        {
            terminal("secret");
            next("LINK_OK", "2");
            Assert.Equal("DOOR_NORMAL", state("3"));
        }

        [Fact]
        public void WrongPasswordLosesTheLink()
        {
            terminal("wrong");
            Assert.Equal("NET_DVR_PASSWORD_ERROR", next("LINK_LOST", "2").GetParam("param0"));
        }

        [Fact]
        public void RemainOpenReachesTheDoorAndItsState()
        {
            terminal("secret");
            Assert.Equal("DOOR_NORMAL", state("3"));
            core("VELDEDOR_26X_DOOR|3|REMAIN_OPEN");
            Assert.Equal("[" + string.Format(Resources.ActionGatewayRemainOpen, 1) + "]", next("SYSTEM_MESSAGE", "3").GetParam("param0"));
            Assert.Equal(DoorStatus.NORMALLY_OPEN, _terminal.DoorStates[0]);
            Assert.Equal("DOOR_P_OPEN", state("3"));
        }

        [Fact]
        public void AccessEventsComeFromTheReaderTheyName()
        {
            terminal("secret");
            next("LINK_OK", "2");
            // cards 459753 and 459754 are (7)1001 and (7)1002; the alarm channel is armed before LINK_OK
            Assert.True(Terminals.RaiseEvent(_terminal, SDKLogMajorTypesEnum.MAJOR_EVENT, 1, "459753", 1, 1));
            var msg = next("ACCESS_IN", "4");
            Assert.Equal("LEGAL_CARD_PASS", msg.GetParam("sdk_event_minor_type"));
            Assert.Equal("1001", msg.GetParam("card"));
            Assert.Equal("Eve Doe", msg.GetParam("param0"));
            Terminals.RaiseEvent(_terminal, SDKLogMajorTypesEnum.MAJOR_EVENT, 1, "459754", 2, 1);
            Assert.Equal("1002", next("ACCESS_OUT1", "5").GetParam("card"));
        }

        [Fact]
        public void WriteSprPutsTheUnlockedPersonsCardsOnTheTerminal()
        {
            terminal("secret");
            next("LINK_OK", "2");
            foreach (var id in new[] { "5", "6", "7" })
                core("VELDEDOR|1|PERSON_BIO|person_id=" + id + "|hik_face=|hik_ext=|hik_fingers=");
            core("VELDEDOR_26X|2|WRITE_SPR");
            Msg msg;
            do msg = next("SYSTEM_MESSAGE", "2"); while (msg.GetParam("param0") != "[" + Resources.SprSyncCompleted + "]");
            lock (_terminal.Sync)
            {
                Assert.Equal(new[] { "459753", "459754" }, _terminal.Cards.Keys.OrderBy(k => k));
                Assert.Equal("1234", Encoding.ASCII.GetString(_terminal.Cards["459753"].byCardPassword).TrimEnd('\0'));
            }
        }

        Msg sys(string id, string text)
        {
            Msg msg;
            do msg = next("SYSTEM_MESSAGE", id); while (!msg.GetParam("param0").Contains(text));
            return msg;
        }

        [Fact]
        public void WrittenDoorConfigurationReadsBackAndOneRunsAtATime()
        {
            terminal("secret", "|door_name=Front|lock_time=7");
            next("LINK_OK", "2");
            core("VELDEDOR_26X|2|WRITE_CFG");
            core("VELDEDOR_26X|2|READ_CFG");
            sys("2", Resources.ConfigurationInProgress.Split('{')[0]);
            sys("2", Resources.EchoConfigurationWritten);
            core("VELDEDOR_26X|2|READ_CFG");
            Msg msg;
            do msg = _core.Next("UPDATE_OBJECT"); while (msg.GetParam("objid") != "3");
            Assert.Equal("Front", msg.GetParam("door_name"));
            Assert.Equal("7", msg.GetParam("lock_time"));
        }

        bool hasCard(string card)
        {
            lock (_terminal.Sync) return _terminal.Cards.ContainsKey(card);
        }

        static void until(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < end) System.Threading.Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void PersonChangesReachTheTerminalAtOnce()
        {
            terminal("secret");
            next("LINK_OK", "2");
            // a person without a level gets no card; (7)1004 and (7)1005 are 459756 and 459757
            core("VELDEDOR|1|SETUP_PERSON|person_id=9|name=Kim|facility_code=7|card=1005|level_id=|is_locked=0");
            core("VELDEDOR|1|SETUP_PERSON|person_id=8|name=Dan|facility_code=7|card=1004|level_id=10|is_locked=0");
            until(() => hasCard("459756"));
            Assert.False(hasCard("459757"));
            core("VELDEDOR|1|SETUP_PERSON|person_id=8|name=Dan|facility_code=7|card=1004|level_id=10|is_locked=1");
            until(() => !hasCard("459756"));
        }

        [Fact]
        public void ASecondCardTakenFromAPersonLeavesTheTerminal()
        {
            terminal("secret");
            next("LINK_OK", "2");
            // (7)1004 and (7)1006 are 459756 and 459758; the person keeps the first
            core("VELDEDOR|1|SETUP_PERSON|person_id=8|name=Dan|facility_code=7 7|card=1004 1006|level_id=10|is_locked=0");
            until(() => hasCard("459756") && hasCard("459758"));
            core("VELDEDOR|1|SETUP_PERSON|person_id=8|name=Dan|facility_code=7|card=1004|level_id=10|is_locked=0");
            until(() => !hasCard("459758"));
            until(() => hasCard("459756"));
        }

        [Fact]
        public void GetTimeReadsTheTerminalsClock()
        {
            terminal("secret");
            next("LINK_OK", "2");
            var time = new DateTime(2026, 3, 4, 5, 6, 7);
            lock (_terminal.Sync) _terminal.Time = new NET_DVR_TIME(time);
            core("VELDEDOR_26X|2|GET_TIME");
            Assert.Equal("[GetTime] " + time, next("SYSTEM_MESSAGE", "2").GetParam("param0"));
        }

        /// <summary>An ISAPI terminal linked, the persons' bio data from the core, then WRITE_SPR to its end.</summary>
        void isapiWriteSpr()
        {
            terminal("secret", type: "VELDEDOR_K1T671X");
            next("LINK_OK", "2");
            foreach (var id in new[] { "5", "6", "7" })
                core("VELDEDOR|1|PERSON_BIO|person_id=" + id + "|hik_face=|hik_ext=|hik_fingers=");
            core("VELDEDOR_K1T671X|2|WRITE_SPR");
            sys("2", Resources.SprSyncCompleted);
        }

        [Fact]
        public void IsapiWriteSprSendsTheUnlockedPersonsWithTheirCards()
        {
            isapiWriteSpr();
            lock (_terminal.Sync)
            {
                Assert.Equal(new[] { "Bob", "Eve" }, _terminal.IsapiUsers.Values.Select(u => (string)Newtonsoft.Json.Linq.JObject.Parse(u)["name"]).OrderBy(n => n));
                Assert.Equal(new[] { "459753", "459754" }, _terminal.IsapiCards.Keys.OrderBy(k => k));
            }
        }

        [Fact]
        public void APersonWhosePeriodEndsBeforeItBeginsGetsNoAccessOnAnIsapiTerminal()
        {
            // Bob's begin and expired dates reversed in the core's configuration
            var cfg = config();
            var bob = cfg.Split('|').Single(p => p.StartsWith("accounts=")).Substring(9).Split(S1[0])[1];
            var fields = bob.Split(S2[0]);
            fields[10] = "01.06.2026 00:00:00";
            fields[11] = "01.01.2026 00:00:00";
            SprParser.Get().ParseSPRConfig(new Msg("VELDEDOR|1|INIT" + cfg.Replace(bob, string.Join(S2, fields))), "time_zones", "access_levels", "accounts", "departments", "holidays");
            isapiWriteSpr();
            Newtonsoft.Json.Linq.JToken valid;
            lock (_terminal.Sync) valid = _terminal.IsapiUsers.Values.Select(Newtonsoft.Json.Linq.JObject.Parse).Single(u => (string)u["name"] == "Bob")["Valid"];
            Assert.True((bool)valid["enable"]);
            Assert.True((DateTime)valid["endTime"] < DateTime.Now);
        }

        [Fact]
        public void UpdateInfoSendsTheTerminalsSerial()
        {
            terminal("secret");
            next("LINK_OK", "2");
            core("VELDEDOR_26X|2|UPDATE_INFO");
            Msg msg;
            do msg = _core.Next("UPDATE_OBJECT"); while (msg.GetParam("objid") != "2");
            Assert.Equal("DS0048", msg.GetParam("info_serial"));
            Assert.NotEqual("", msg.GetParam("info_text"));
        }

        [Fact]
        public void SearchCreatesTheTerminalsFoundOnTheNetwork()
        {
            var other = Terminals.Add("127.0.0.2", 8000, "admin", "", 1, "DS0048T");
            other.DeviceType = 0xD0020;
            core("VELDEDOR|1|SEARCH");
            var created = new[] { _core.Next("CREATE_OBJECT"), _core.Next("CREATE_OBJECT") }.OrderBy(m => m.GetParam("objtype")).ToList();
            Assert.Equal("VELDEDOR_26X", created[0].GetParam("objtype"));
            Assert.Equal(new[] { "1.1", "1.1" }, created.Select(m => m.GetParam("objid")));
            Assert.Equal(_port.ToString(), created[0].GetParam("ip_port"));
            Assert.Equal("DS0048", created[0].GetParam("info_serial"));
            Assert.Equal("VELDEDOR_TERMINAL", created[1].GetParam("objtype"));
            Assert.Equal("127.0.0.2", created[1].GetParam("ip"));
            Assert.Equal("DS0048T", created[1].GetParam("info_serial"));
        }

        [Fact]
        public void MagnetFaultsComeFromTheMagneticContact()
        {
            lock (_terminal.Sync) _terminal.Magnets[0] = DoorLockStatus.DAMAGE_SHORT;
            terminal("secret");
            Assert.Equal("DOOR_NORMAL|MAGNET_SHORT", state("3"));
        }

        [Fact]
        public void BioSessionCapturesAFingerAndAFace()
        {
            _terminal.Capture = true;
            terminal("secret", type: "VELDEDOR_K1T605XF");
            next("LINK_OK", "2");
            core("VELDEDOR_K1T605XF_DOOR|3|EXT_SESSION_START|ext_session=A");
            next("SESSION_ACCEPTED", "3");
            core("VELDEDOR_K1T605XF_DOOR|3|EXT_SESSION_START|ext_session=B");
            Assert.Equal("B", next("SESSION_REJECTED", "3").GetParam("ext_session"));
            core("VELDEDOR_K1T605XF_DOOR|3|START_CAPTURE_FINGER|ext_session=A|finger_number=2");
            until(() => _terminal.CaptureHandle != 0);
            Assert.True(Terminals.Present(_terminal, false, 80, "finger-2"));
            var finger = next("SESSION_FINGER_DATA", "3");
            Assert.Equal("80", finger.GetParam("finger_q"));
            Assert.StartsWith("finger-2\0", Encoding.ASCII.GetString(Convert.FromBase64String(finger.GetParam("finger_t"))));
            core("VELDEDOR_K1T605XF_DOOR|3|START_CAPTURE_FACE|ext_session=A");
            until(() => _terminal.CaptureHandle != 0);
            Assert.True(Terminals.Present(_terminal, true, 91, "face"));
            var face = next("SESSION_FACE_DATA", "3");
            Assert.Equal("face", Encoding.ASCII.GetString(Convert.FromBase64String(face.GetParam("face_t1"))));
            Assert.Equal("DS0048", face.GetParam("face_cd_hw_serial"));
        }

        void reaches(string id, string value)
        {
            while (state(id) != value) { }
        }

        [Fact]
        public void InputsArmAndAlarmOutputsSwitch()
        {
            terminal("secret");
            core("VELDEDOR_26X_INPUT|6|INIT|parent_id=2|number=1|guid=" + Guid.NewGuid());
            core("VELDEDOR_26X_OUTPUT|8|INIT|parent_id=2|number=2|guid=" + Guid.NewGuid());
            next("LINK_OK", "2");
            core("VELDEDOR_26X_INPUT|6|GUARD");
            reaches("6", "INPUT_ARMED");
            Assert.Equal(ByteToArmDisarm.ARMED, _terminal.Inputs[0]);
            lock (_terminal.Sync) _terminal.AlarmIns[0] = ByteToAlarmEnum.ALARM;
            Assert.True(Terminals.RaiseEvent(_terminal, SDKLogMajorTypesEnum.MAJOR_ALARM, 7, "", 0, 0, 1));
            next("EVENT00010007", "6");
            reaches("6", "INPUT_ARMED|INPUT_ALARM");
            core("VELDEDOR_26X_OUTPUT|8|ON");
            reaches("8", "ON");
            Assert.Equal(ByteToAlarmEnum.ALARM, _terminal.Outputs[1]);
            // the terminal has two outputs: a third is refused
            core("VELDEDOR_26X_OUTPUT|9|INIT|parent_id=2|number=3|guid=" + Guid.NewGuid());
            core("VELDEDOR_26X_OUTPUT|9|ON");
            Assert.StartsWith("[OuptutControl]", next("SYSTEM_MESSAGE", "9").GetParam("param0"));
        }

        [Fact]
        public void IntercomOpensItsDoorAndReportsItsEvents()
        {
            core("VELDEDOR_KVX|2|INIT|parent_id=1|ip=127.0.0.1|ip_port=" + _port + "|login=admin|pass=secret|guid=" + Guid.NewGuid());
            next("LINK_OK", "2");
            core("VELDEDOR_KVX|2|OPEN");
            next("ACCESS_IN", "2");
            lock (_terminal.Sync) Assert.Contains(_terminal.Log, l => l.StartsWith("gateway 1 OPEN"));
            Assert.True(Terminals.RaiseIntercomEvent(_terminal, SDKIComEventTypesEnum.ICOM_UNLOCK, "459754"));
            var unlock = next("ACCESS_IN", "2");
            Assert.Equal("1002", unlock.GetParam("card"));
            Assert.Equal("6", unlock.GetParam("param1"));
            Terminals.RaiseIntercomAlarm(_terminal, SDKIComAlarmTypesEnum.ZONE_ALARM);
            next("ALARM00", "2");
        }

        void sadp(SADPRoutineSettings settings)
        {
            core("VELDEDOR_26X|2|SADP_ROUTINE|routine_data=" + settings.GetSerializedBase64String().Replace("=", "\\="));
        }

        [Fact]
        public void SadpActivatesTheTerminalAndMovesIt()
        {
            var fresh = Terminals.Add("127.0.0.4", 8048, "admin", null, 1, "DS0048N");
            fresh.Activated = false;
            core("VELDEDOR_26X|2|INIT|parent_id=1|ip=127.0.0.4|ip_port=8048|login=admin|pass=|info_serial=DS0048N|mac=" + fresh.Mac + "|guid=" + Guid.NewGuid());
            next("LINK_LOST", "2");
            sadp(new SADPRoutineSettings { Activate = true, Password = "" });
            Assert.Equal(Resources.DeviceActivationEmptyPassword, next("SYSTEM_MESSAGE", "2").GetParam("param0"));
            sadp(new SADPRoutineSettings { Activate = true, Password = "Secret1", OverwritePassword = true });
            Assert.Equal(Resources.DeviceActivated, next("SYSTEM_MESSAGE", "2").GetParam("param0"));
            Assert.Equal("Secret1", _core.Next("UPDATE_OBJECT").GetParam("pass"));
            // moved where the search test declares its terminal, which replaces it there
            sadp(new SADPRoutineSettings { SetupNetwork = true, Password = "Secret1", IpAddress = "127.0.0.2", SubnetMask = "255.255.255.0",
                Gateway = "127.0.0.1", IpPort = 8000, OverwriteNetSettings = true });
            Assert.Equal(Resources.NetworkSettingsChanged, next("SYSTEM_MESSAGE", "2").GetParam("param0"));
            var moved = _core.Next("UPDATE_OBJECT");
            Assert.Equal("127.0.0.2", moved.GetParam("ip"));
            Assert.Equal("8000", moved.GetParam("ip_port"));
            Assert.Same(fresh, Terminals.Find("127.0.0.2"));
            Assert.Equal("Secret1", fresh.Password);
        }
    }
}
