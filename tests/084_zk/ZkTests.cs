using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using Xunit;
using zk.run.Devices;
using ZkController;

namespace Tests.Zk
{
    /// <summary>The door-controller driver as Program joins it; the controller stand-in on 127.0.0.1:4370.</summary>
    [Collection("TreeBase")]
    public class ZkTests : IDisposable
    {
        static readonly Device device = listen();
        readonly CoreProbe core = new CoreProbe();
        readonly Root root;

        static Device listen()
        {
            var d = new Device(4) { Log = _ => { } };
            d.Listen(4370);
            return d;
        }

        public ZkTests()
        {
            // As Program.Main sets up the personnel model.
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" }, { 1, "patronymic" } }, null,
                new List<string> { "zk_fingerprints", "surname", "patronymic" });
            SprParser.InitReaderTypes("ZK_DOOR", "ZK_DOOR_C5", "ZK_DOOR_INBIO", "ZK_DOOR_EC10");
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(Root).Assembly.GetType("zk.run.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            root = new Root("1", creator);
            root.SetMessageSender(core);
            send("ZK|1|INIT|internal_dynamic=1");
            core.Next("CHECK_INITS");
        }

        public void Dispose()
        {
            root.FindAllChildren<Controller>().ForEach(c => c.Release());
            device.Drop();
            lock (device)
            {
                for (int i = 0; i < 4; i++) { device.Sensors[i] = 1; device.Relays[i] = device.Alarms[i] = false; }
                device.Tables.Values.ToList().ForEach(t => t.Clear());
            }
        }

        /// <summary>Off the test thread, as the program's router thread hands the core's messages over.</summary>
        void send(string text)
        {
            CoreProbe.OffTestThread(() => { var m = new Msg(text); root.OnMessage(ref m); });
        }

        /// <summary>The next message with this action and this value of name; others are passed over.</summary>
        Msg next(string action, string name, string value)
        {
            Msg m;
            while ((m = core.Next(action)).GetParam(name) != value) { }
            return m;
        }

        void sysMsg(string text) { next("SYS_MSG", "param0", text); }

        void state(string door, string value) { while (next("SET_STATE", "state", value).GetParam("objid") != door) { } }

        T atDevice<T>(Func<T> read)
        {
            lock (device) return read();
        }

        void connect(string type = "ZK_CONTROLLER", string extra = "")
        {
            send(type + "|2|INIT|parent_id=1|ip=127.0.0.1|local_ip=0.0.0.0|password=" + extra);
            Assert.Contains("[DDG7010000001]", core.Next("CONNECTED").GetParam("param0"));
        }

        void person()
        {
            send("ZK|1|SETUP_TIMEZONE|time_zone=1|INTERVAL.days.count=1|INTERVAL.time1.0=00:00:00|INTERVAL.time2.0=23:59:00|INTERVAL.days.0=127");
            send("ZK|1|SETUP_LEVEL|level=10|READER.reader_id.count=1|READER.reader_type.0=ZK_DOOR|READER.reader_id.0=3|READER.time_zone.0=1");
            send("ZK|1|SETUP_PERSON|person_id=7|name=Ann|surname=Lee|facility_code=1|card=100|level_id=10");
        }

        [Fact]
        public void ConnectsThenReportsDoorStatesAndEvents()
        {
            connect();
            send("ZK_DOOR|3|INIT|parent_id=2|number=1");
            state("3", "CL");
            person();
            device.Command("door 1 open");
            state("3", "OL");

            device.AddEvent(0, 1, 0x10064, 7, 1);
            var exit = core.Next("ACCESS_OUT1");
            Assert.Equal(new[] { "3", "1", "100", "7", "(exit). Ann Lee" },
                new[] { exit.SourceId, exit.GetParam("facility_code"), exit.GetParam("card"), exit.GetParam("param1"), exit.GetParam("param0") });
            device.AddEvent(27, 1, 999);
            Assert.Equal("(entry). (0) 999", core.Next("EVENT1B").GetParam("param0"));
        }

        [Fact]
        public void WriteSprFillsTheControllerTables()
        {
            connect();
            send("ZK_DOOR|3|INIT|parent_id=2|number=1");
            person();
            send("ZK|1|PERSON_FP|person_id=7|zk_fingerprints=[null,{\"FingerData\":\"AQID\"},null,null,null,null,null,null,null,null]");
            send("ZK|1|WRITE_SPR");
            sysMsg("Controller database upload finished");
            Func<string, string> table = name => atDevice(() => string.Join(";", device.Tables[name].Select(r => string.Join(",", r.OrderBy(c => c.Key).Select(c => c.Key + "=" + c.Value)))));
            Assert.Equal("CardNo=65636,EndTime=21000101,Pin=7,StartTime=20000101", table("user"));
            Assert.Equal("AuthorizeDoorId=1,AuthorizeTimezoneId=2,Pin=7", table("userauthorize"));
            Assert.Equal("FingerID=2,Pin=7,Template=AQID,Valid=1", table("templatev10"));
            Assert.Equal(new[] { "1", "2" }, atDevice(() => device.Tables["timezone"].Select(r => r["TimezoneId"]).ToArray()));
        }

        [Fact]
        public void PersonChangesGoToTheControllerAtOnce()
        {
            connect();
            send("ZK_DOOR|3|INIT|parent_id=2|number=1");
            person();
            sysMsg("Person updated in the controller");
            Assert.Equal("7", atDevice(() => device.Tables["userauthorize"].Single()["Pin"]));
            send("ZK|1|SETUP_DELPERSON|person_id=7|core_reassign=0");
            sysMsg("Person updated in the controller");
            Assert.Empty(atDevice(() => device.Tables["user"].ToList()));
        }

        [Fact]
        public void ReadsAndWritesTheConfigurationAndClock()
        {
            connect(extra: "|anti_passback=1|interlock=0|watch_dog=0|backup_time=2|door4_to_door2=0");
            send("ZK_DOOR|3|INIT|parent_id=2|number=1|driver_time=9");
            send("ZK_CONTROLLER|2|READ_CFG");
            Assert.Equal(atDevice(() => device.Params["AntiPassback"]), core.Next("UPDATE_OBJECT").GetParam("anti_passback"));
            Assert.Equal("3", core.Next("UPDATE_OBJECT").GetParam("objid"));
            Assert.Equal(new[] { "2", "3", "4" }, new[] { 0, 1, 2 }.Select(_ => core.Next("CREATE_OBJECT").GetParam("number")));

            send("ZK_CONTROLLER|2|WRITE_CFG");
            sysMsg("Configuration written to the controller");
            Assert.Equal(new[] { "1", "2", "9" }, atDevice(() => new[] { "AntiPassback", "BackupTime", "Door1Drivertime" }.Select(p => device.Params[p]).ToArray()));

            device.Handle(new[] { "SETPARAM", "DateTime=0" });
            send("ZK_CONTROLLER|2|SET_TIME");
            sysMsg("Controller time set to the server time");
            send("ZK_CONTROLLER|2|GET_TIME");
            var time = DateTime.Parse(core.Next("SYS_MSG").GetParam("param0").Substring("Controller time: ".Length));
            Assert.True(Math.Abs((time - DateTime.Now).TotalSeconds) < 10);
        }

        [Fact]
        public void AConfigurationReadIsReportedOnce()
        {
            connect();
            send("ZK_CONTROLLER|2|READ_CFG");
            send("ZK_CONTROLLER|2|SET_TIME");
            var texts = new List<string>();
            while (texts.LastOrDefault() != "Controller time set to the server time")
                texts.Add(core.Next("SYS_MSG").GetParam("param0"));
            Assert.Single(texts, "Configuration read");
        }

        [Fact]
        public void DoorCommandsWorkTheLockRelay()
        {
            connect();
            send("ZK_DOOR|3|INIT|parent_id=2|number=1|driver_time=5");
            send("ZK_DOOR|3|OPEN");
            sysMsg("Door opened for its driver time");
            Assert.True(atDevice(() => device.Relays[0]));
            send("ZK_DOOR|3|CLOSE");
            sysMsg("Door closed");
            Assert.False(atDevice(() => device.Relays[0]));
            device.Command("alarm 1");
            state("3", "CLA");
            send("ZK_DOOR|3|CANCEL_ALARM");
            state("3", "CL");
        }

        [Fact]
        public void SearchUpdatesTheControllerFoundBySerial()
        {
            DRAREREXRegInfo.SetValue(null, "ZK Search Address", "127.0.0.1");
            send("ZK_CONTROLLER|2|INIT|parent_id=1|ip=none|serial_number=DDG7010000001");
            send("ZK|1|SEARCH");
            send("ZK|1|SEARCH");
            sysMsg("Please wait for the previous search to end");
            var update = core.Next("UPDATE_OBJECT");
            Assert.Equal(new[] { "2", "C3-400" }, new[] { update.GetParam("objid"), update.GetParam("dev_type") });
            sysMsg("Search done: 1 known controllers found, 0 new created");
        }

        [Fact]
        public void WithoutTheLinkCommandsAreRefused()
        {
            send("ZK_CONTROLLER|2|INIT|parent_id=1|ip=127.0.0.1|local_ip=0.0.0.0|password=wrong");
            Assert.Equal("Device (127.0.0.1:4370) is not answered", core.Next("DISCONNECTED").GetParam("param0"));
            send("ZK_CONTROLLER|2|GET_TIME");
            sysMsg("No link with the controller");
            send("ZK_GROUP|5|INIT|parent_id=1|number=0");
            Assert.Equal("5", core.Next("DELETE_OBJECT").GetParam("objid"));
        }

        [Fact]
        public void ArchiveRequestsAreCheckedAndKept()
        {
            connect();
            send("ZK_CONTROLLER|2|READ_EVENTS|begin=02-01-2024 00:00:00|end=01-01-2024 00:00:00");
            sysMsg("Event archive request refused: bad period");
            send("ZK_CONTROLLER|2|READ_EVENTS|begin=01-01-2024 00:00:00|end=02-01-2024 00:00:00");
            send("ZK_CONTROLLER|2|READ_EVENTS|begin=01-01-2024 00:00:00|end=02-01-2024 00:00:00");
            sysMsg("The event archive is being read already");
        }

        [Fact]
        public void ElevatorDoorReadsCardsForTheCore()
        {
            connect("ZK_EC10");
            send("ZK_DOOR_EC10|3|INIT|parent_id=2|number=5");
            send("ZK_DOOR_EC10|3|OPEN");
            Assert.Equal("3", core.Next("EVENTC9").SourceId);
            send("ZK_DOOR_EC10|3|BEGIN_READ_CARD");
            device.AddEvent(27, 5, 0x20007);
            var read = core.Next("CARD_READING");
            Assert.Equal(new[] { "3", "2", "7" }, new[] { read.SourceId, read.GetParam("facility_code"), read.GetParam("card") });
        }

        [Fact]
        public void TheFloorsOfOneCardAccessReachTheCoreAsOneEvent()
        {
            connect("ZK_EC10");
            send("ZK_DOOR_EC10|3|INIT|parent_id=2|number=5");
            // both floors in the same second of the terminal's clock
            SpinWait.SpinUntil(() => DateTime.Now.Millisecond < 500);
            device.AddEvent(0, 5, 0x10064, 7);
            device.AddEvent(0, 6, 0x10064, 7);
            device.AddEvent(27, 5, 0x20007);
            var access = core.Next("ACCESS_IN");
            Assert.Equal("3", access.SourceId);
            Assert.Contains("Access allowed to floors 5, 6. ", access.GetParam("param0"));
            Assert.Equal("3", core.Next("EVENT1B").SourceId);
        }
    }
}
