extern alias calteto;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CaltetoServer;
using DRAREREX.Misc;
using SharpHandlers;
using Xunit;
using Driver = calteto::Calteto.Run.Calteto;

namespace Tests.CaltetoRun
{
    /// <summary>
    /// The Calteto driver as its Program joins it: the handler gets the core's messages, the lock
    /// server (the stand-in, on loopback) gets its commands. One server for the class; each test
    /// uses its own doors, users and levels.
    /// </summary>
    public class CaltetoTests : IDisposable, IMessageSender
    {
        const int Port = 5065;
        static readonly LockServer Server = startServer();
        readonly List<Msg> _sent = new List<Msg>();
        readonly Driver _driver;

        static LockServer startServer()
        {
            var server = new LockServer(Port, TextWriter.Null);
            server.Start();
            return server;
        }

        static string acs(params string[] lines)
        {
            return Convert.ToBase64String(Encoding.Default.GetBytes(string.Join("\n", lines)));
        }

        public CaltetoTests()
        {
            _driver = new Driver("1");
            _driver.SetMessageSender(this);
        }

        public void Dispose() { _driver.Release(); }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        void core(string text) { var msg = new Msg(text); _driver.OnMessage(ref msg); }

        void init(params string[] config)
        {
            core("CALTETO|1|INIT|ip=127.0.0.1|port=" + Port + "|encoder_id=21|acs_param=" + acs(config));
            wait(m => m.Action == "LINK_ON");
        }

        /// <summary>The first message not waited for yet that matches, within 20 s.</summary>
        Msg wait(Func<Msg, bool> match, string what = null)
        {
            var until = DateTime.Now.AddSeconds(20);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(match);
                    if (found != null) { _sent.Remove(found); return found; }
                    var left = until - DateTime.Now;
                    Assert.True(Monitor.Wait(_sent, left > TimeSpan.Zero ? left : TimeSpan.Zero), "no message " + what);
                }
        }

        Msg wait(string type, string id, string action)
        {
            return wait(m => m.Action == action && (m.SourceType == type && m.SourceId == id || m.GetParam("objtype") == type && m.GetParam("objid") == id),
                type + " " + id + " " + action);
        }

        /// <summary>Waits until the stand-in's dump holds the text (20 s).</summary>
        static void atServer(string text, bool present = true)
        {
            var until = DateTime.Now.AddSeconds(20);
            while (Server.Command("dump").Contains(text) != present)
            {
                Assert.True(DateTime.Now < until, (present ? "server lacks " : "server still has ") + text);
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void ReadTreeCreatesDoorsEncodersAndZones()
        {
            Server.Command("door 111 Gate");
            Server.Command("door 112 Hall");
            Server.Command("encoder E111 Desk");
            Server.Command("zone Z111 Front 111,112");
            init();
            core("CALTETO|1|READ_TREE");
            Assert.Equal("Gate", wait("CALTETO_DOOR", "111", "CREATE_OBJECT").GetParam("name"));
            wait("CALTETO_DOOR", "112", "CREATE_OBJECT");
            wait(m => m.Action == "CREATE_OBJECT" && m.GetParam("objtype") == "CALTETO_ENCODER" && m.GetParam("calteto_id") == "E111", "encoder");
            Assert.Equal("111,112", wait(m => m.Action == "CREATE_OBJECT" && m.GetParam("objtype") == "CALTETO_ZONE" &&
                m.GetParam("calteto_id") == "Z111", "zone").GetParam("doors"));
        }

        [Fact]
        public void SendCfgWritesTheCoreConfigurationAndRefusesABadOne()
        {
            Server.Command("door 121 Lab");
            Server.Command("door 122 Unused");
            init();
            core("CALTETO_DOOR|121|INIT|parent_id=1|calteto_id=121|name=Lab");
            core("CALTETO|1|SEND_CFG|acs_param=" + acs(
                "CALTETO|1|SETUP_TIMEZONE|time_zone=12|name=Day|INTERVAL.time1.0=08:00:00|INTERVAL.time2.0=18:00:00|INTERVAL.days.0=31|INTERVAL.days.count=1",
                "CALTETO|1|SETUP_HOLIDAY|day0=01-01-2030",
                "CALTETO|1|SETUP_LEVEL|level=12|name=Lab staff|READER.reader_id.0=121|READER.reader_type.0=CALTETO_DOOR|READER.time_zone.0=12|READER.reader_id.count=1",
                "CALTETO|1|SETUP_PERSON|person_id=1201|name=Ann|level_id=12",
                "CALTETO|1|SETUP_PERSON|person_id=1202|name=Bob|level_id=12"));
            Assert.Equal("12", wait("CALTETO", "1", "UPDATE_OBJECT").GetParam("level_ids"));
            wait("CALTETO", "1", "CFG_WRITE_DONE");
            atServer("user 1202 Bob groups=12");
            string dump = Server.Command("dump");
            Assert.Contains("user 1201 Ann groups=12", dump);
            Assert.Contains("<ExtGroupID>12</ExtGroupID><Name>Lab staff</Name><DoorList><Door><ExtDoorID>121</ExtDoorID><TimezoneTableID>12</TimezoneTableID>", dump);
            Assert.Contains("2030-01-01", dump);
            Assert.DoesNotContain("door 122", dump);

            core("CALTETO|1|SEND_CFG|acs_param=not base64");
            wait("CALTETO", "1", "CFG_WRITE_FAILED");
        }

        [Fact]
        public void ANewSendCfgAfterABreakEndsTheRunningWriteFirst()
        {
            Server.Command("door 181 Lab");
            init();
            core("CALTETO_DOOR|181|INIT|parent_id=1|calteto_id=181|name=Lab");
            string sendCfg = "CALTETO|1|SEND_CFG|acs_param=" + acs("CALTETO|1|SETUP_PERSON|person_id=1801|name=Dan");
            core(sendCfg);
            core("CALTETO|1|BREAK_CFG");
            core(sendCfg);
            wait("CALTETO", "1", "CFG_WRITE_BROKEN");
            wait("CALTETO", "1", "CFG_WRITE_DONE");
            atServer("user 1801 Dan");
        }

        [Fact]
        public void PersonsAndLevelsFollowTheCore()
        {
            Server.Command("encoder E131 Desk");
            Server.Command("door 131 Gym");
            init("CALTETO|1|SETUP_PERSON|person_id=1301|name=Cid|level_id=13");
            core("CALTETO_ENCODER|21|INIT|parent_id=1|calteto_id=E131");
            core("CALTETO_DOOR|131|INIT|parent_id=1|calteto_id=131");
            core("CALTETO|1|SETUP_LEVEL|level=13|acs_param=" + acs(
                "CALTETO|1|SETUP_LEVEL|level=13|name=Gym|READER.reader_id.0=131|READER.reader_type.0=CALTETO_DOOR|READER.time_zone.0=-1|READER.reader_id.count=1"));
            Assert.Contains("13", wait("CALTETO", "1", "UPDATE_OBJECT").GetParam("level_ids").Split(','));
            atServer("<ExtGroupID>13</ExtGroupID>");

            // A known person is written and gets a key on the default encoder.
            core("CALTETO|1|REAL_SETUP_PERSON|person_id=1301|name=Cid|level_id=13");
            atServer("user 1301 Cid groups=13 key=1");

            core("CALTETO|1|SETUP_DELPERSON|person_id=1301");
            Assert.Equal("1301", wait("CALTETO", "1", "CHECK_PERSON").GetParam("person_id"));
            Assert.Contains("user 1301", Server.Command("dump"));
            core("CALTETO|1|REAL_DEL_PERSON|person_id=1301");
            atServer("user 1301", false);

            core("CALTETO|1|SETUP_DELLEVEL|level=13");
            atServer("<ExtGroupID>13</ExtGroupID>", false);
        }

        [Fact]
        public void DoorCommandsReportTheServersResult()
        {
            Server.Command("door 141 Front");
            Server.Command("door 142 Back");
            Server.Command("offline 142");
            // Doors known before the link get their state from the link.
            core("CALTETO_DOOR|141|INIT|parent_id=1|calteto_id=141");
            core("CALTETO_DOOR|142|INIT|parent_id=1|calteto_id=142");
            Assert.Equal("UNKNOWN", wait("CALTETO_DOOR", "141", "SET_STATE").GetParam("state"));
            init();
            Assert.Equal("NORMAL", wait("CALTETO_DOOR", "141", "SET_STATE").GetParam("state"));
            core("CALTETO_DOOR|141|OPEN");
            wait("CALTETO_DOOR", "141", "OPEN");
            Assert.Contains("door 141 Front online=1 open=1", Server.Command("dump"));
            core("CALTETO_DOOR|142|OPEN");
            Assert.Equal("1", wait("CALTETO_DOOR", "142", "SERVER_ERROR").GetParam("param0"));
        }

        [Fact]
        public void AuditEventsReachTheCoreWithAccessAndWatermark()
        {
            Server.Command("door 151 Side");
            init();
            core("CALTETO_DOOR|151|INIT|parent_id=1|calteto_id=151");
            Server.Command("event 17 151 entry card 1501");
            Assert.Equal("1501", wait("CALTETO_DOOR", "151", "DOOR_OPENED_KEY").GetParam("person_id"));
            Assert.Equal("1501", wait("CALTETO_DOOR", "151", "ACCESS_IN").GetParam("person_id"));
            Assert.False(string.IsNullOrEmpty(wait(m => m.Action == "UPDATE_OBJECT" && m.GetParam("last_audit_trail") != null, "watermark").GetParam("last_audit_trail")));
            Server.Command("sleep 1100");
            Server.Command("event 60 - - operator admin");
            Assert.Equal("Operator: admin", wait("CALTETO", "1", "HOST_USER_CHANGED").GetParam("user_id"));
        }

        [Fact]
        public void AuditEventsOfOneSecondAreAllReadOneAReadAtATime()
        {
            Server.Command("door 152 Back");
            core("CALTETO|1|INIT|ip=127.0.0.1|port=" + Port + "|encoder_id=21|message_count=1|last_audit_trail=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "|acs_param=" + acs());
            wait(m => m.Action == "LINK_ON");
            core("CALTETO_DOOR|152|INIT|parent_id=1|calteto_id=152");
            // two events in one second, from a second after the stored watermark's
            var second = DateTime.Now.Second;
            while (DateTime.Now.Second == second || DateTime.Now.Millisecond > 500) Thread.Sleep(10);
            Server.Command("event 17 152 entry card 1521");
            Server.Command("event 17 152 entry card 1522");
            Assert.Equal("1521", wait("CALTETO_DOOR", "152", "DOOR_OPENED_KEY").GetParam("person_id"));
            Assert.Equal("1522", wait("CALTETO_DOOR", "152", "DOOR_OPENED_KEY").GetParam("person_id"));
        }

        [Fact]
        public void LinkLossIsReportedAndTheLinkComesBack()
        {
            Server.Command("door 161 Shed");
            core("CALTETO_DOOR|161|INIT|parent_id=1|calteto_id=161");
            Assert.Equal("UNKNOWN", wait("CALTETO_DOOR", "161", "SET_STATE").GetParam("state"));
            init();
            Assert.Equal("NORMAL", wait("CALTETO_DOOR", "161", "SET_STATE").GetParam("state"));
            // the driver reports its link on connect, the stand-in may take the connection later: drop until the loss shows
            lock (_sent)
                for (var until = DateTime.Now.AddSeconds(20); !_sent.Any(m => m.SourceType == "CALTETO" && m.Action == "LINK_LOST"); Monitor.Wait(_sent, 1000))
                {
                    Assert.True(DateTime.Now < until, "no message CALTETO 1 LINK_LOST");
                    Server.Command("drop");
                }
            wait("CALTETO", "1", "LINK_LOST");
            Assert.Equal("UNKNOWN", wait("CALTETO_DOOR", "161", "SET_STATE").GetParam("state"));
            wait("CALTETO", "1", "LINK_ON");
            Assert.Equal("NORMAL", wait("CALTETO_DOOR", "161", "SET_STATE").GetParam("state"));
        }

        [Fact]
        public void TimezonesHolidaysAndEncoderErrors()
        {
            Server.Command("encoder E171 Desk");
            init();
            core("CALTETO|1|SETUP_TIMEZONE|time_zone=17|name=Night|INTERVAL.time1.0=20:00:00|INTERVAL.time2.0=06:00:00|INTERVAL.days.0=127|INTERVAL.days.count=1");
            atServer("<TimezoneTableID>17</TimezoneTableID><Name>Night</Name>");
            core("CALTETO|1|SETUP_DELTIMEZONE|time_zone=17");
            atServer("<TimezoneTableID>17</TimezoneTableID>", false);
            core("CALTETO|1|SETUP_HOLIDAY|day0=24-12-2031|day1=31-02-2031");
            atServer("holidays 2031-12-24\n");

            core("CALTETO_ENCODER|21|INIT|parent_id=1|calteto_id=E171");
            core("CALTETO_ENCODER|21|UPDATE_KEY|person_id=1799");
            Assert.Contains("No user 1799", wait("CALTETO", "1", "SERVER_ERROR").GetParam("param0"));
        }
    }
}
