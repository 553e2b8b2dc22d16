using System;
using System.Linq;
using CyrovexEw2;
using CyrovexEw2Bus;
using DRAREREX.Misc;
using JaldeRen;
using Xunit;

namespace Tests.CyrovexEw2Run
{
    /// <summary>
    /// The driver as Program joins it (Handler with the core's messages) on the controller-bus
    /// stand-in over TCP loopback: controllers 1 and 2 answer, 3 doesn't.
    /// </summary>
    public class CyrovexEw2Tests : IDisposable
    {
        const char S1 = '\x01', S2 = '\x02';
        readonly CoreProbe _core = new CoreProbe();
        readonly Bus _bus = new Bus(new byte[] { 1, 2 }) { Print = t => { } };
        readonly Handler _handler;
        readonly int _port;

        public CyrovexEw2Tests()
        {
            _port = _bus.Start(0);
            SprParser.Init();
            _handler = new Handler("1");
            _handler.SetMessageSender(_core);
        }

        public void Dispose() { _handler.Release(); }

        void send(string text) { var msg = new Msg(text); _handler.OnMessage(ref msg); }

        Msg next(string action, string id) { Msg msg; do msg = _core.Next(action); while (msg.SourceId != id); return msg; }

        /// <summary>The next UPDATE_OBJECT that sets this parameter: its value.</summary>
        string update(string param) { Msg msg; do msg = _core.Next("UPDATE_OBJECT"); while (!msg.ContainsParam(param)); return msg.GetParam(param); }

        void init()
        {
            var tz = string.Join(S2.ToString(), "1", "", "00:00:00", "23:59:00", "127");
            var levels = string.Join(S2.ToString(), "5", "CYROVEX_EW2_READER", "1.1.1", "1", "0", "0", "0", "CYROVEX_EW2_READER", "1.1.2", "-1", "0", "0", "0");
            var accounts = string.Join(S1.ToString(), string.Join(S2.ToString(), "11", "Ann", "", "5", "", "10", "1001", "", "0", "0", "", "", ""),
                string.Join(S2.ToString(), "12", "Bob", "", "5", "", "10", "1002", "", "1", "0", "", "", ""));
            send("CYROVEX_EW2|1|INIT|_con_mode=1|_ip=127.0.0.1|_ip_port=" + _port + "|_card_format=0|_update_index_interval=1|time_zones=" + tz +
                "|access_levels=" + levels + "|accounts=" + accounts + "|accounts_params_count=13|accounts_ex_params_count=0|time_zones_ex_params_count=0|access_levels_ex_params_count=0");
            next("LINK_SET", "1");
        }

        void controller(string id, int address, bool readers)
        {
            send("CYROVEX_EW2_CONTROLLER|" + id + "|INIT|parent_id=1|name=C|_address=" + address + "|_delay_time=5|_0x304041=207");
            if (readers)
                for (int n = 1; n <= 2; n++)
                    send("CYROVEX_EW2_READER|" + id + "." + n + "|INIT|parent_id=" + id + "|_number=" + n + "|_0x304035=10|_use_pin=0");
            send("CYROVEX_EW2_OUTPUT|" + id + ".5|INIT|parent_id=" + id + "|_number=2|_t0=3|_t1=2|_t2=5");
        }

        [Fact]
        public void FindControllersCreatesTheAnsweringOnesWithReadersAndOutputs()
        {
            init();
            send("CYROVEX_EW2|1|FIND_CONTROLLERS|start=1|end=3|timeout=300");
            next("CMD_START", "1");
            var created = Enumerable.Range(0, 14).Select(i => _core.Next("CREATE_OBJECT")).ToList();
            next("CMD_DONE", "1");
            Assert.Equal(new[] { "1.1", "1.2" }, created.Where(m => m.GetParam("objtype") == "CYROVEX_EW2_CONTROLLER").Select(m => m.GetParam("objid")));
            Assert.Equal(new[] { "1.1.1", "1.1.2" }, created.Where(m => m.GetParam("parent_id") == "1.1" && m.GetParam("objtype") == "CYROVEX_EW2_READER").Select(m => m.GetParam("objid")));
            Assert.Equal(8, created.Count(m => m.GetParam("objtype") == "CYROVEX_EW2_OUTPUT"));
            Assert.False(_bus.Units[1].Async || _bus.Units[2].Async);
        }

        [Fact]
        public void AccountsCardsAndEventsReachTheCore()
        {
            init();
            controller("1.1", 1, true);
            next("LINK_SET", "1.1");
            send("CYROVEX_EW2_CONTROLLER|1.1|SEND_ACCOUNTS");
            Assert.Equal("0:0-1439,-", update("_schedules"));
            Assert.Equal(new[] { "10:1001", "10:1002" }, update("_cards").Split(';').Select(c => c.Substring(0, 7)).OrderBy(c => c));
            next("CMD_DONE", "1.1");

            _bus.Command("card 1 1 10 1001");
            var granted = next("ACCESS_IN", "1.1.1");
            Assert.Equal(new[] { "1001", "10" }, new[] { granted.GetParam("card"), granted.GetParam("facility_code") });
            _bus.Command("card 1 2 10 1002");
            Assert.Equal("1002", next("16", "1.1.2").GetParam("card"));
            _bus.Command("tamper 1 on");
            next("195", "1.1");

            // a person added later is written to the active area and found once the index is rebuilt
            send("CYROVEX_EW2|1|SETUP_PERSON|person_id=13|name=Cy|level_id=5|facility_code=10|card=1003|is_locked=0");
            next("INFO", "1.1");
            Assert.Equal("0", update("_need_update_index"));
            _bus.Command("card 1 1 10 1003");
            Assert.Equal("1003", next("ACCESS_IN", "1.1.1").GetParam("card"));
        }

        [Fact]
        public void AccountsAreSentToAControllerWithReaderOneOnly()
        {
            init();
            controller("1.1", 1, false);
            send("CYROVEX_EW2_READER|1.1.1|INIT|parent_id=1.1|_number=1|_0x304035=10|_use_pin=0");
            next("LINK_SET", "1.1");
            send("CYROVEX_EW2_CONTROLLER|1.1|SEND_ACCOUNTS");
            Assert.Equal("CMD_DONE", _core.Next("CMD_DONE", "CMD_FAIL").Action);
            _bus.Command("card 1 1 10 1001");
            next("ACCESS_IN", "1.1.1");
        }

        [Fact]
        public void DoorsAndOutputsAreSetInControllerMemory()
        {
            init();
            controller("1.1", 1, true);
            next("LINK_SET", "1.1");
            send("CYROVEX_EW2_READER|1.1.2|OPEN");
            next("CMD_DONE", "1.1.2");
            Assert.Equal(0xB0, _bus.Units[1][Bus.DOOR_2 + 4]);
            send("CYROVEX_EW2_OUTPUT|1.1.5|ON");
            next("CMD_DONE", "1.1.5");
            Assert.Equal(0x02, _bus.Units[1][Bus.OUTPUTS]);
            send("CYROVEX_EW2_OUTPUT|1.1.5|ON_ONCE");
            next("CMD_DONE", "1.1.5");
            Assert.Equal(new byte[] { 0x82, 0x00, 0x09, 0x02, 0x00 }, _bus.Units[1].Read(Bus.PULSES + 32, 5));
            // OFF after a pulse clears the pulse slot's start byte.
            send("CYROVEX_EW2_OUTPUT|1.1.5|OFF");
            next("CMD_DONE", "1.1.5");
            Assert.Equal(0x00, _bus.Units[1][Bus.PULSES + 32]);
            Assert.Equal(0x00, _bus.Units[1][Bus.OUTPUTS]);
        }

        [Fact]
        public void MistakesFailTheCommandAndALostLinkIsReported()
        {
            init();
            controller("1.2", 2, false);
            next("LINK_SET", "1.2");
            send("CYROVEX_EW2_CONTROLLER|1.2|SEND_CFG");
            Assert.Contains("Reader wasn't found", next("ERROR", "1").GetParam("param0"));
            next("CMD_FAIL", "1.2");
            send("CYROVEX_EW2_CONTROLLER|1.2|UPDATE_APPLICATION|data=");
            next("CMD_FAIL", "1.2");
            Assert.Equal(0, _bus.Units[2].Restarts);

            _bus.Command("drop");
            next("LINK_LOST", "1");
            next("LINK_SET", "1");
        }
    }
}
