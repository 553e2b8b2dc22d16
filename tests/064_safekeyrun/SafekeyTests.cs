using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using KeyCabinet;
using safekey.run.Intellect.Objects;
using SharpHandlers;
using Xunit;

namespace Tests.Safekey
{
    /// <summary>The key cabinet driver as Program joins it; the cabinet's web service stand-in on 127.0.0.1:18090.</summary>
    [Collection("TreeBase")]
    public class SafekeyTests : IMessageSender, IDisposable
    {
        const string Params = "name=Cabinet|_cabinet_ip=127.0.0.1|_cabinet_port=18090|_password=secret";
        readonly Cabinet cabinet = new Cabinet(1, 2, 2) { Password = "secret", Log = _ => { } };
        readonly List<Msg> sent = new List<Msg>();
        readonly Root root;
        int mark;

        public SafekeyTests()
        {
            cabinet.Listen(18090);
            var program = typeof(Root).Assembly.GetType("safekey.run.Program");
            // As Program.Main sets up the personnel model.
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" }, { 1, "patronymic" } }, null, new List<string> { "surname", "patronymic" });
            SprParser.InitReaderTypes("SAFEKEY_KEY");
            root = new Root("1", (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                program.GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static)));
            root.SetMessageSender(this);
        }

        public void Dispose()
        {
            root.Release();
            cabinet.Stop();
        }

        public int SendMsg(ref Msg msg)
        {
            lock (sent) sent.Add(new Msg(msg.ToString()));
            return 0;
        }

        /// <summary>Off the test thread, as the program's router thread hands the core's messages over.</summary>
        void send(string text)
        {
            lock (sent) mark = sent.Count;
            CoreProbe.OffTestThread(() => { var m = new Msg(text); root.OnMessage(ref m); });
        }

        /// <summary>The first message since the last one sent to the driver that matches, within 30 s.</summary>
        Msg next(string action, string id = null, string value = null, string name = "state")
        {
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
                lock (sent)
                {
                    var m = sent.Skip(mark).FirstOrDefault(s => s.Action == action && (id == null || s.SourceId == id || s.GetParam("objid") == id)
                        && (value == null || s.GetParam(name) == value));
                    if (m != null) return m;
                }
            throw new TimeoutException("no " + action + " " + id + " " + value);
        }

        void connect(string extra = "")
        {
            send("SAFEKEY|1|INIT|" + Params + extra);
            next("CONNECTED");
        }

        void person(string id, string card)
        {
            send("SAFEKEY|1|SETUP_TIMEZONE|time_zone=1|INTERVAL.days.count=1|INTERVAL.time1.0=00:00:00|INTERVAL.time2.0=23:59:59|INTERVAL.days.0=127");
            send("SAFEKEY|1|SETUP_LEVEL|level=10|READER.reader_id.count=1|READER.reader_type.0=SAFEKEY_KEY|READER.reader_id.0=1.2|READER.time_zone.0=1");
            send("SAFEKEY|1|SETUP_PERSON|person_id=" + id + "|name=Lee|surname=Ann|card=" + card + "|pin=43" + id + "|level_id=10");
        }

        string accesses(string owner)
        {
            lock (cabinet) return string.Join(",", cabinet.Owners[owner].Elements("ACCESS").Select(a => (string)a.Attribute("ACCESS_ID") + ":" + (string)a.Element("KEY").Attribute("KEY_ID")));
        }

        [Fact]
        public void ShowsPlaceAndKeyStatesAndForwardsKeyLogs()
        {
            connect();
            send("SAFEKEY_BLOCK|1.1|INIT|parent_id=1|_id=1");
            send("SAFEKEY_PLACE|1.1.1|INIT|parent_id=1.1|_id=1");
            send("SAFEKEY_KEY|1.2|INIT|parent_id=1|_id=K1");
            next("SET_STATE", "1.1.1", "HOLD");
            next("SET_STATE", "1.2", "PUTBACK");
            cabinet.Move("K1", "7");
            next("SET_STATE", "1.1.1", "OFF");
            next("ANALOG_PARAMS", "1.2", "7", "person_id");
            Assert.Equal("K1", next("KEYEVNT_1", "1.1.1").GetParam("_key_id"));
            Assert.Equal("7", next("ACCESS_OUT1", "1.2").GetParam("person_id"));
            send("SAFEKEY_KEY|1.2|REFRESH");
            next("SET_STATE", "1.2", "PICKUP");
        }

        [Fact]
        public void SyncCreatesTheCabinetsBlocksPlacesAndKeys()
        {
            connect();
            send("SAFEKEY|1|SYNC");
            next("SYNC_END");
            lock (sent)
                Assert.Equal(new[] { "SAFEKEY_BLOCK 1.1 1", "SAFEKEY_PLACE 1.1.1 1", "SAFEKEY_PLACE 1.1.2 2", "SAFEKEY_KEY 1.1 K1", "SAFEKEY_KEY 1.2 K2" },
                    sent.Where(m => m.Action == "CREATE_OBJECT").Select(m => m.GetParam("objtype") + " " + m.GetParam("objid") + " " + m.GetParam("_id")));
        }

        [Fact]
        public void SendUsersWritesOwnersWithCardPinAndKeys()
        {
            connect();
            send("SAFEKEY_KEY|1.2|INIT|parent_id=1|_id=K1");
            person("7", "100");
            send("SAFEKEY|1|SEND_USERS");
            next("USERS_STATIC_END");
            Assert.Equal("100:K1,437:K1", accesses("7"));
        }

        [Fact]
        public void PersonChangesArePushedWhenDynamic()
        {
            connect("|_internal_dynamic=1");
            send("SAFEKEY_KEY|1.2|INIT|parent_id=1|_id=K1");
            person("7", "100");
            next("USER_DYNAMIC_COMPLETE");
            send("SAFEKEY|1|SETUP_PERSON|person_id=7|name=Lee|card=200|level_id=10");
            Assert.Equal("7", next("USER_DYNAMIC_COMPLETE").GetParam("person_id"));
            Assert.Equal("200:K1", accesses("7"));
        }

        [Fact]
        public void CardHeldByAnotherOwnerFailsTheUpload()
        {
            connect();
            send("SAFEKEY_KEY|1.2|INIT|parent_id=1|_id=K1");
            person("7", "100");
            person("8", "100");
            send("SAFEKEY|1|SEND_USERS");
            next("USERS_STATIC_ERROR");
            lock (cabinet) Assert.Single(cabinet.Owners);
        }

        [Fact]
        public void BadAddressIsReportedOnceAndWrongPasswordAfterReconnect()
        {
            send("SAFEKEY|1|INIT|name=Cabinet|_cabinet_ip=|_cabinet_port=18090|_password=secret");
            Assert.Equal("Wrong cabinet address: :18090", next("CONNECTION_ERROR").GetParam("param0"));
            Thread.Sleep(500);
            lock (sent) Assert.Single(sent, m => m.Action == "CONNECTION_ERROR");
            send("SAFEKEY|1|SET_PARAMS|name=Cabinet|_cabinet_ip=127.0.0.1|_cabinet_port=18090|_password=wrong");
            next("CONNECTED");
            Assert.Equal("Wrong cabinet password", next("CONNECTION_ERROR").GetParam("param0"));
        }
    }
}
