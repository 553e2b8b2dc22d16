extern alias webapi;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using DoorWebService;
using DRAREREX.Misc;
using JaldeRen;
using SharpHandlers;
using Xunit;
using Root = webapi::QuadeDor.Root;

namespace Tests.WebApi
{
    /// <summary>
    /// The web-service driver as Program joins it: the core's messages to its root, the web service
    /// (the stand-in) on loopback. The core is played here: a new object's INIT for CREATE_OBJECT,
    /// SET_PARAMS for an update of the root, the record again for an update of a directory record.
    /// </summary>
    [Collection("TreeBase")]
    public class WebApiTests : IDisposable, IMessageSender
    {
        const int Port = 5079;
        readonly Service _service = new Service(Port);
        readonly List<Msg> _sent = new List<Msg>();
        readonly BlockingCollection<string> _replies = new BlockingCollection<string>();
        readonly Dictionary<string, Msg> _records = new Dictionary<string, Msg>();
        readonly Msg _rootParams;
        readonly Root _root;
        int _nextId;

        public WebApiTests()
        {
            foreach (var line in new[] { "device 1 Gate", "door 1 11 Gate in", "door 1 12 Gate out", "device 2 Office", "door 2 21 Office door", "device 3 Store" })
                _service.Command(line);
            _service.Start();
            _root = new Root("1", (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(Root).Assembly.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static)));
            _root.SetMessageSender(this);
            new Thread(() => { foreach (var text in _replies.GetConsumingEnumerable()) core(text); }) { IsBackground = true }.Start();
            _rootParams = new Msg("UPROX|1|INIT|ip=127.0.0.1|port=" + Port + "|dynamic=1");
            core(_rootParams.ToString());
            // the fixed schedules and groups are on the root before a test begins
            wait(m => m.Action == "UPDATE_OBJECT" && m.GetParam("objtype") == "UPROX", "root update", false);
        }

        public void Dispose()
        {
            core("UPROX|1|DELETE");
            _replies.CompleteAdding();
            _service.Stop();
        }

        public int SendMsg(ref Msg msg)
        {
            var copy = new Msg(msg.ToString());
            lock (_sent) { _sent.Add(copy); Monitor.PulseAll(_sent); }
            reply(copy);
            return 0;
        }

        /// <summary>What the core answers.</summary>
        void reply(Msg msg)
        {
            var type = msg.GetParam("objtype");
            var id = msg.GetParam("objid");
            var parms = msg.Where(p => p.Key != "objtype" && p.Key != "objid").ToList();
            switch (msg.Action)
            {
                case "CREATE_OBJECT":
                    var init = new Msg(type, msg.GetParam("parent_id") + "." + Interlocked.Increment(ref _nextId), "INIT");
                    foreach (var p in parms) init.SetParam(p.Key, p.Value);
                    _replies.Add(init.ToString());
                    break;
                case "DELETE_OBJECT":
                    _replies.Add(type + "|" + id + "|DELETE");
                    break;
                case "UPDATE_OBJECT":
                    Msg record;
                    lock (_records)
                        if (type == "UPROX") record = _rootParams;
                        else if (!_records.TryGetValue(type + "." + id, out record)) return;
                    foreach (var p in parms) record.SetParam(p.Key, p.Value);
                    var again = new Msg(record.ToString());
                    if (type == "UPROX") again = new Msg(again.SourceType, again.SourceId, "SET_PARAMS") { };
                    if (type == "UPROX") foreach (var p in record) again.SetParam(p.Key, p.Value);
                    _replies.Add(again.ToString());
                    break;
            }
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        /// <summary>A directory record sent to the root, kept to be sent again with its updates.</summary>
        void setup(string type, string key, string text)
        {
            var msg = new Msg(text);
            lock (_records) _records[type + "." + msg.GetParam(key)] = msg;
            core(text);
        }

        /// <summary>Waits (30 s at most) for a message not waited for yet.</summary>
        Msg wait(Func<Msg, bool> match, string what = null, bool remove = true)
        {
            var until = DateTime.Now.AddSeconds(30);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(match);
                    if (found != null) { if (remove) _sent.Remove(found); return found; }
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero), "no " + what);
                }
        }

        Msg systemMessage(string text) => wait(m => m.Action == "SYSTEM_MESSAGE" && m.GetParam("param0") == text, text);

        /// <summary>Waits until the service holds what match looks for.</summary>
        void waitService(string kind, Func<Dictionary<int, Newtonsoft.Json.Linq.JObject>, bool> match, string what)
        {
            var until = DateTime.Now.AddSeconds(30);
            while (!match(_service.Records(kind)))
            {
                Assert.True(DateTime.Now < until, "the service has no " + what);
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void DevicesAndDoorsAreMirroredAndFollowTheService()
        {
            // at the start: every device and door once (the list comes in pages of two)
            var created = new List<Msg>();
            for (int i = 0; i < 6; i++) created.Add(wait(m => m.Action == "CREATE_OBJECT", "creation " + i));
            Assert.Equal(new[] { "UPROX_DEVICE 1", "UPROX_DOOR 11", "UPROX_DOOR 12", "UPROX_DEVICE 2", "UPROX_DOOR 21", "UPROX_DEVICE 3" },
                created.Select(m => m.GetParam("objtype") + " " + m.GetParam("token")));

            _service.Command("remove device 3");
            _service.Command("device 4 Yard");
            _service.Command("door 4 41 Yard gate");
            core("UPROX|1|READ_CFG|_react_description=Read");
            core("UPROX|1|READ_CFG|_react_description=Read");
            systemMessage("Read: still running, wait until it ends");
            systemMessage("Read: done");
            Assert.Equal("1.6", wait(m => m.Action == "DELETE_OBJECT", "delete").GetParam("objid"));
            lock (_sent)
                Assert.Equal(new[] { "4", "41" }, _sent.Where(m => m.Action == "CREATE_OBJECT").Select(m => m.GetParam("token")));
        }

        [Fact]
        public void FixedSchedulesAndGroupsAreWrittenAndKeptOnTheRoot()
        {
            var update = wait(m => m.Action == "UPDATE_OBJECT" && m.GetParam("objtype") == "UPROX", "root update");
            var schedules = _service.Records("schedule");
            var groups = _service.Records("group");
            Assert.Equal("Always", (string)schedules[int.Parse(update.GetParam("schedule_always"))]["Name"]);
            Assert.Equal("Never", (string)schedules[int.Parse(update.GetParam("schedule_never"))]["Name"]);
            var always = groups[int.Parse(update.GetParam("access_group_always"))];
            Assert.Equal(new[] { 11, 12, 21 }, always["Rules"].Select(r => (int)r["DoorToken"]).OrderBy(t => t));
            Assert.All(always["Rules"], r => Assert.Equal(update.GetParam("schedule_always"), (string)r["ScheduleToken"]));
            Assert.Empty(groups[int.Parse(update.GetParam("access_group_never"))]["Rules"]);
        }

        [Fact]
        public void DirectoryIsWrittenInOrderAndARefusedRecordStopsIt()
        {
            core("UPROX|1|SET_PARAMS|ip=127.0.0.1|port=" + Port + "|dynamic=0");
            setup("TIME_ZONE", "time_zone", "UPROX|1|SETUP_TIMEZONE|time_zone=1|name=Day|INTERVAL.days.count=1|INTERVAL.time1.0=08:00:00|INTERVAL.time2.0=18:00:00|INTERVAL.days.0=31");
            setup("LEVEL", "level", "UPROX|1|SETUP_LEVEL|level=1|name=Staff|READER.reader_id.count=1|READER.reader_type.0=UPROX_DOOR|READER.reader_id.0=1.1.2|READER.time_zone.0=1");
            setup("DEPARTMENT", "department", "UPROX|1|SETUP_DEPARTMENT|department=1|name=Sales|owner_id=|level_id=1");
            setup("DEPARTMENT", "department", "UPROX|1|SETUP_DEPARTMENT|department=2|name=Sales east|owner_id=1|level_id=1");
            setup("PERSON", "person_id", "UPROX|1|SETUP_PERSON|person_id=1|name=Brown|parent_id=2|level_id=1|card=347 abc|facility_code=12 12");
            setup("TIME_ZONE", "time_zone", "UPROX|1|SETUP_TIMEZONE|time_zone=2|name=|INTERVAL.days.count=0");
            core("UPROX|1|WRITE_CFG|_react_description=Write");
            systemMessage("Write: failed: The time zone  was not written to the service");

            setup("TIME_ZONE", "time_zone", "UPROX|1|SETUP_TIMEZONE|time_zone=2|name=Night|INTERVAL.days.count=0");
            core("UPROX|1|WRITE_CFG|_react_description=Write");
            systemMessage("Write: done");
            var day = _service.Records("schedule").Values.Single(s => (string)s["Name"] == "Day");
            var staff = _service.Records("group").Values.Single(g => (string)g["Name"] == "Staff");
            Assert.Equal((int)day["Token"], (int)staff["Rules"].Single()["ScheduleToken"]);
            var departments = _service.Records("department").Values.ToList();
            var sales = departments.Single(d => (string)d["Name"] == "Sales");
            Assert.Equal((int)sales["Token"], (int)departments.Single(d => (string)d["Name"] == "Sales east")["ParentToken"]);
            Assert.Equal((int)staff["Token"], (int)sales["AccessGroupToken"]);
            // the card that is no number is left out, the person written with the other
            var employee = _service.Records("employee").Values.Single();
            Assert.Equal((int)staff["Token"], (int)employee["AccessGroupToken"]);
            Assert.Equal(new[] { "0000000C015B" }, employee["CardCodes"].Select(c => (string)c));
        }

        [Fact]
        public void DirectoryChangesArePassedOnAsTheyCome()
        {
            setup("DEPARTMENT", "department", "UPROX|1|SETUP_DEPARTMENT|department=1|name=Sales|owner_id=|level_id=*");
            waitService("department", d => d.Count == 1, "department");
            setup("PERSON", "person_id", "UPROX|1|SETUP_PERSON|person_id=3|name=Green|parent_id=1|level_id=|card=400 401|facility_code=");
            waitService("employee", e => e.Values.Any(x => (string)x["Name"] == "Green"), "employee");
            // the core sends the person back with its token: its cards stay
            wait(m => m.Action == "UPDATE_OBJECT" && m.GetParam("objtype") == "PERSON", "person token");
            // the changes are written in order: once a later one is at the service, the echo has been handled
            setup("DEPARTMENT", "department", "UPROX|1|SETUP_DEPARTMENT|department=2|name=Stores|owner_id=|level_id=*");
            waitService("department", d => d.Count == 2, "second department");
            Assert.Equal(2, _service.Records("card").Count);
            setup("PERSON", "person_id", "UPROX|1|SETUP_PERSON|person_id=3|name=Green|parent_id=1|level_id=|card=400|facility_code=|uprox_token="
                + _service.Records("employee").Keys.Single());
            waitService("card", c => c.Count == 1, "single card");
            Assert.Equal("000000000190", (string)_service.Records("card").Values.Single()["Code"]);

            core("UPROX|1|SETUP_DELPERSON|person_id=3|core_reassign=0");
            waitService("employee", e => e.Count == 0, "employee removed");
        }
    }
}
