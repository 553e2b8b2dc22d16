using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using Valnotra.ValnotraRun;
using ValnotraController;
using Xunit;

namespace Tests.Valnotra
{
    /// <summary>
    /// The Valnotra driver as its Program joins it (Handler with the core probe as its sender) and
    /// the U700 stand-in connecting to its server from 127.0.0.2 with the key the driver is given.
    /// Controller 1.1, module 1.1.1, door 1.1.1.1 between zones 1.1 and 1.2 with readers 1 (side 0)
    /// and 2 (side 1); person 7 (card 1234, facility 5, uNum 5 * 65536 + 1234 = 328914) may pass
    /// reader 1 through time zone 1 and reader 2 always.
    /// </summary>
    [Collection("SprParser")]
    public class ValnotraTests : IDisposable
    {
        const string Key = "00112233445566778899AABBCCDDEEFF";
        const int Port = 6014;
        readonly CoreProbe _core = new CoreProbe();
        readonly Handler _handler;
        readonly BlockingCollection<string> _said = new BlockingCollection<string>();
        Controller _u700;

        public ValnotraTests()
        {
            SprParser.Init(new Dictionary<int, string> { { 0, "valnotra_code" }, { 1, "lift_handicapped" }, { 2, "lift_default_floor" }, { 3, "surname" } });
            SprParser.InitReaderTypes("VALNOTRA_U700_MODULE_ACP_READER", "VALNOTRA_FLOOR");
            _handler = new Handler("1");
            _handler.SetMessageSender(_core);
            core("VALNOTRA|1|INIT|_port=" + Port + "|_card_length=2|_facility_length=1|_detect_new_contr=1|_encryption_key=" + Key +
                "|_process_max_time=2000|_level_dynamic=1");
            Assert.Equal("1", _core.Next("LINK_SET").SourceId);
            core("VALNOTRA_ZONE|1.1|INIT|parent_id=1|objname=Hall|_flags=0");
            core("VALNOTRA_ZONE|1.2|INIT|parent_id=1|objname=Office|_flags=1");
            core("VALNOTRA_U700|1.1|INIT|parent_id=1|_ip=127.0.0.2|_loc_apb_beh=1|_loc_apb_reuse_id_time=10|_glob_apb_enable=1" +
                "|_glob_apb_timestamp=0|_glob_apb_conn_timeout=5|_glob_apb_call_timeout=3|_support_pin=0|_generate_user_update_events=1|_elevator=");
            core("VALNOTRA_U700_MODULE|1.1.1|INIT|parent_id=1.1|_location=1");
            core("VALNOTRA_U700_MODULE_ACP|1.1.1.1|INIT|parent_id=1.1.1|_location=1|_zone_side0=1.1|_zone_side1=1.2");
            core("VALNOTRA_U700_MODULE_ACP_READER|1.1.1.1.1|INIT|parent_id=1.1.1.1|_location=1|_side=0|_request_operator=0");
            core("VALNOTRA_U700_MODULE_ACP_READER|1.1.1.1.2|INIT|parent_id=1.1.1.1|_location=2|_side=1|_request_operator=1");
            core("VALNOTRA|1|SETUP_TIMEZONE|time_zone=1|INTERVAL.days.count=1|INTERVAL.time1.0=00:00:00|INTERVAL.time2.0=23:59:59|INTERVAL.days.0=127");
            core("VALNOTRA|1|SETUP_LEVEL|level=10|READER.reader_id.count=2|READER.reader_type.0=VALNOTRA_U700_MODULE_ACP_READER|READER.reader_id.0=1.1.1.1.1" +
                "|READER.time_zone.0=1|READER.reader_type.1=VALNOTRA_U700_MODULE_ACP_READER|READER.reader_id.1=1.1.1.1.2|READER.time_zone.1=-1");
        }

        public void Dispose()
        {
            if (_u700 != null) _u700.Drop();
            _handler.Release();
            // The release only asks the driver's thread to stop; the server is gone once its LINK_LOST is sent.
            next("LINK_LOST", "1");
        }

        void core(string text)
        {
            var msg = new Msg(text);
            _handler.OnMessage(ref msg);
        }

        /// <summary>The U700 stand-in connects; the driver reports the link and asks the door's state.</summary>
        void connect(string localIp = "127.0.0.2", string key = Key)
        {
            _u700 = new Controller("127.0.0.1:" + Port, localIp, key, "1:1,2") { Log = _said.Add };
            _u700.Connect();
        }

        void linkUp()
        {
            connect();
            Assert.Equal("1.1", _core.Next("LINK_SET").SourceId);
            Assert.Equal("IDLE", state("1.1.1.1"));
        }

        /// <summary>
        /// A relay from 127.0.0.4 to the driver, which it reaches from 127.0.0.2. It passes on each
        /// piece the stand-in writes in two parts, the first 4 bytes and, 100 ms later, the rest, so
        /// the driver gets every message in two reads.
        /// </summary>
        static int splittingRelay()
        {
            var listener = new TcpListener(IPAddress.Parse("127.0.0.4"), 0);
            listener.Start();
            new Thread(() =>
            {
                using (var from = listener.AcceptTcpClient())
                using (var to = new TcpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0)) { NoDelay = true })
                {
                    listener.Stop();
                    to.Connect(IPAddress.Loopback, Port);
                    var up = from.GetStream();
                    var down = to.GetStream();
                    new Thread(() => { try { down.CopyTo(up); } catch (Exception) { } from.Close(); }) { IsBackground = true }.Start();
                    var buffer = new byte[4096];
                    int n;
                    try
                    {
                        while ((n = up.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            down.Write(buffer, 0, Math.Min(4, n));
                            Thread.Sleep(100);
                            down.Write(buffer, Math.Min(4, n), n - Math.Min(4, n));
                        }
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        string state(string objid)
        {
            Msg m;
            do m = _core.Next("SET_STATE"); while (m.GetParam("objid") != objid);
            return m.GetParam("state");
        }

        Msg next(string action, string sourceId)
        {
            Msg m;
            do m = _core.Next(action); while (m.SourceId != sourceId);
            return m;
        }

        /// <summary>The next line of the stand-in that starts with the text, within 20 s.</summary>
        string said(string start)
        {
            string line;
            while (_said.TryTake(out line, 20000))
                if (line.StartsWith(start)) return line;
            throw new TimeoutException("the controller stand-in said no " + start);
        }

        [Fact]
        public void AControllerOfAnotherAddressIsReportedAndOneWithAnotherKeyIsRefused()
        {
            connect("127.0.0.3");
            Assert.Equal("IP address: 127.0.0.3", _core.Next("NEW_CONTROLLER").GetParam("param0"));
            _u700.Drop();
            connect(key: "0011");
            said("link refused");
        }

        [Fact]
        public void AControllerWhoseMessagesArriveInPiecesIsLinked()
        {
            _u700 = new Controller("127.0.0.4:" + splittingRelay(), "127.0.0.5", Key, "1:1,2") { Log = _said.Add };
            _u700.Connect();
            Assert.Equal("1.1", _core.Next("LINK_SET").SourceId);
        }

        [Fact]
        public void SettingsAreWrittenBetweenCfgStartAndDone()
        {
            linkUp();
            core("VALNOTRA|1|SEND_SETTINGS");
            Assert.Equal("SEND_SETTINGS", _core.Next("CFG_START").GetParam("param0"));
            Assert.Equal("1.1", _core.Next("CFG_DONE").SourceId);
            Assert.Equal(1, _u700.Config[3]);
            Assert.Equal(new uint[] { 1, 0 }, _u700.Zones[1].Single());
            Assert.Equal(new uint[] { 1, 1 }, _u700.Zones[2].Single());
        }

        [Fact]
        public void APersonIsWrittenAndLetInByTheRulesAndAnUnknownCardIsDenied()
        {
            linkUp();
            core("VALNOTRA|1|SEND_SETTINGS");
            _core.Next("CFG_DONE");
            core("VALNOTRA|1|SETUP_PERSON|person_id=7|name=Ann|surname=Lee|facility_code=5|card=1234|level_id=10");
            Assert.Equal("PersonId: 7", _core.Next("CARD_ADDED").GetParam("param0"));
            core("VALNOTRA|1|SEND_ACCOUNTS_INFORMATION");
            _core.Next("CFG_DONE");
            // Timezone 1 is shared rule 3 at reader 1 (side 0), "always" rule 2 at reader 2.
            Assert.Equal(new uint[] { 3, 2 }, _u700.Identifiers["1:328914"].Rules[1]);
            Assert.Equal(new[] { "Lee", "Ann", "0" }, _u700.Persons[7]);
            _u700.Command("card 1 328914");
            var granted = next("ACCESS_GRANTED", "1.1.1.1.1");
            Assert.Equal("7", granted.GetParam("param1"));
            Assert.Equal(" (Hall - Office)", next("ENTRY_ACHIEVED", "1.1.1.1.1").GetParam("param0"));
            _u700.Command("card 1 555");
            var denied = next("ACCESS_DENIED", "1.1.1.1.1");
            Assert.Equal(new[] { "555", "0", "Refused, reason code 1," }, new[] { denied.GetParam("card"), denied.GetParam("facility_code"), denied.GetParam("param0") });

            core("VALNOTRA|1|SETUP_DELPERSON|person_id=7|core_reassign=0");
            _core.Next("CARD_REMOVED");
            Assert.False(_u700.Identifiers.ContainsKey("1:328914"));
        }

        [Fact]
        public void HolidaysAndTheClockGoToTheController()
        {
            linkUp();
            core("VALNOTRA|1|SETUP_HOLIDAY|day0=01.01.2030|day1=07.01.2030");
            core("VALNOTRA|1|SET_DATE_TIME");
            said("<- SET_DATE_TIME");
            Assert.Equal(new[] { new DateTime(2030, 1, 1), new DateTime(2030, 1, 7) }, _u700.Holidays.OrderBy(d => d));
        }

        [Fact]
        public void DoorCommandsAreDoneAndItsStateComesBackFromTheEventLog()
        {
            linkUp();
            core("VALNOTRA_U700_MODULE_ACP|1.1.1.1|STABLE_UNLOCKED|sender=op");
            Assert.Equal("STABLE_UNLOCKED - op : ADMIN [0]", next("CMD_DONE", "1.1.1.1").GetParam("param0"));
            Assert.Equal("STABLE_UNLOCKED", state("1.1.1.1"));
            Assert.Equal(2u, _u700.Modules[0].Doors[0].State);
            _u700.Command("door 1 open");
            Assert.Equal("STABLE_UNLOCKED|OPEN", state("1.1.1.1"));
            core("VALNOTRA_U700|1.1|CLEAN_APB_DB");
            said("<- WRITE_CONFIG_ELEMENTS { 1: uint = 4;");
            Assert.NotEqual(0, _u700.Config[4]);
        }

        [Fact]
        public void SyncCreatesTheDoorsAndReadersTheControllerHasAndThePlatformLacks()
        {
            linkUp();
            core("VALNOTRA_U700|1.1|SYNC");
            var door = _core.Next("CREATE_OBJECT");
            Assert.Equal(new[] { "VALNOTRA_U700_MODULE_ACP", "1.1.1.2", "1.1.1", "2" },
                new[] { door.GetParam("objtype"), door.GetParam("objid"), door.GetParam("parent_id"), door.GetParam("_location") });
            var reader = _core.Next("CREATE_OBJECT");
            Assert.Equal(new[] { "1.1.1.2.3", "0" }, new[] { reader.GetParam("objid"), reader.GetParam("_side") });
        }

        [Fact]
        public void AnOperatorReaderAsksTheOperatorAndAnOperatorUnlockLetsThePersonPass()
        {
            core("VALNOTRA|1|SETUP_PERSON|person_id=7|name=Ann|surname=Lee|facility_code=5|card=1234|level_id=10|is_apb=1");
            linkUp();
            core("VALNOTRA|1|SEND_SETTINGS");
            _core.Next("CFG_DONE");
            core("VALNOTRA|1|SEND_ACCOUNTS_INFORMATION");
            _core.Next("CFG_DONE");
            _u700.Command("card 2 328914");
            Assert.Equal("anti-passback answer CANCEL", said("anti-passback answer"));
            var ask = next("REQUEST_OPERATOR", "1.1.1.1.2");
            Assert.Equal(new[] { "7", "1", "1" }, new[] { ask.GetParam("param1"), ask.GetParam("acp_location"), ask.GetParam("side") });
            Assert.Equal("Refused, reason code 5,", next("ACCESS_DENIED", "1.1.1.1.2").GetParam("param0"));
            core("VALNOTRA_U700_MODULE_ACP_READER|1.1.1.1.2|UNLOCK_ONCE|param1=7|sender=op");
            next("CMD_DONE", "1.1.1.1.2");
            _u700.Command("card 2 328914");
            Assert.Equal("anti-passback answer ACK", said("anti-passback answer"));
            Assert.Equal("7", next("ACCESS_GRANTED", "1.1.1.1.2").GetParam("param1"));
        }

        [Fact]
        public void ALostLinkIsReportedAndTheControllerComesBack()
        {
            linkUp();
            _u700.Drop();
            Assert.Equal("1.1", _core.Next("LINK_LOST").SourceId);
            Assert.Equal("LINK_LOST", state("1.1.1.1"));
            _u700.Connect();
            Assert.Equal("1.1", _core.Next("LINK_SET").SourceId);
        }
    }
}
