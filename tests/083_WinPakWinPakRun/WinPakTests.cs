using System;
using System.Linq;
using DRAREREX.Misc;
using WinPak.WinPakRun;
using WinPakCom;
using Xunit;

namespace Tests.WinPakRun
{
    /// <summary>The driver as Program joins it (Handler and the core's messages) on the in-memory site behind the COM servers.</summary>
    [Collection("SprParser")]
    public class WinPakTests : IDisposable
    {
        readonly CoreProbe core = new CoreProbe();
        readonly Site site = new Site(new[] { "operator admin secret", "account 1 Main", "device 100 1 22 Panel A",
            "device 101 1 50 Front door", "device 102 1 30 Hall sensor", "device 103 1 40 Siren", "level 5 Lobby" });
        readonly Handler handler;

        public WinPakTests()
        {
            Site.Current = site;
            handler = new Handler("1");
            handler.SetMessageSender(core);
            send("WINPAK|1|INIT|_login=admin|_password=secret|_account=Main|_upd_state_int=1|_access_levels=5;Lobby|_persons=");
            Assert.Equal("LINK_SET", core.Next("SET_STATE").GetParam("state"));
        }

        public void Dispose() { handler.Release(); }

        void send(string text)
        {
            var msg = new Msg(text);
            handler.OnMessage(ref msg);
        }

        /// <summary>The next message with this action for this object (by objid or source id).</summary>
        Msg next(string action, string id)
        {
            for (;;)
            {
                var msg = core.Next(action);
                if (msg.GetParam("objid") == id || msg.SourceId == id) return msg;
            }
        }

        static void wait(Func<bool> done)
        {
            for (int i = 0; i < 600 && !done(); i++) System.Threading.Thread.Sleep(50);
            Assert.True(done());
        }

        void children()
        {
            send("HID_ENTRANCE|101|INIT|parent_id=100|_winpak_type=50|_winpak_id=101");
            send("HID_INPUT|102|INIT|parent_id=100|_winpak_type=30|_winpak_id=102");
            send("HID_OUTPUT|103|INIT|parent_id=100|_winpak_type=40|_winpak_id=103|_timed_pulse_unit=1|_timed_pulse_time=5");
            Assert.Equal("303", next("SET_STATE", "101").GetParam("state"));
        }

        [Fact]
        public void SyncAndReadAccessLevelsMirrorTheSite()
        {
            send("WINPAK|1|SETUP_LEVEL|level=9");
            send("WINPAK|1|SYNC");
            Assert.Equal("1", next("CREATE_OBJECT", "100").GetParam("parent_id"));
            var door = next("CREATE_OBJECT", "101");
            Assert.Equal(new[] { "HID_ENTRANCE", "100", "Front door", "50" },
                new[] { door.GetParam("objtype"), door.GetParam("parent_id"), door.GetParam("name"), door.GetParam("_winpak_type") });
            Assert.Equal("SYNC", core.Next("CMD_DONE").GetParam("param0"));

            send("WINPAK|1|READ_ACCESS_LEVELS");
            Assert.Equal("LEVEL", next("DELETE_OBJECT", "9").GetParam("objtype"));
            Assert.Equal("Lobby", next("CREATE_OBJECT", "5").GetParam("name"));
            Assert.Equal("5;Lobby", core.Next("UPDATE_OBJECT").GetParam("_access_levels"));
            Assert.Equal("READ_ACCESS_LEVELS", core.Next("CMD_DONE").GetParam("param0"));
        }

        [Fact]
        public void PersonsBecomeCardHoldersWhoseCardsOpenTheDoor()
        {
            children();
            send("WINPAK|1|SETUP_PERSON|person_id=1|name=Ann|surname=Lee|facility_code=0|card=1001|level_id=5");
            Assert.Equal("1 1", core.Next("UPDATE_OBJECT").GetParam("_persons"));
            send("WINPAK|1|SETUP_PERSON|person_id=2|name=Bob|facility_code=0|card=1002|level_id=5|expired=01.01.2020 00:00:00");
            Assert.Equal("1 1 2 2", core.Next("UPDATE_OBJECT").GetParam("_persons"));

            send("WINPAK|1|WRITE_PERSONS");
            Assert.Equal("WRITE_PERSONS", core.Next("CMD_DONE").GetParam("param0"));
            var persons = core.Next("UPDATE_OBJECT").GetParam("_persons");
            Assert.Contains("1 3", persons);
            Assert.Contains("2 4", persons);

            site.Panel("card 101 1001");
            var valid = core.Next("VALID_CARD");
            Assert.Equal(new[] { "HID_ENTRANCE", "101", "1001", "0" },
                new[] { valid.SourceType, valid.SourceId, valid.GetParam("card"), valid.GetParam("facility_code") });
            // An expired person keeps the card holder but gets no card.
            site.Panel("card 101 1002");
            Assert.Equal("1002", core.Next("CARD_NOT_FOUND").GetParam("card"));

            send("WINPAK|1|SETUP_PERSON|person_id=1|name=Ann|surname=Lee|facility_code=0|card=1005|level_id=5");
            Assert.Equal("2 4", core.Next("UPDATE_OBJECT").GetParam("_persons"));
            Assert.Equal("2 4 1 5", core.Next("UPDATE_OBJECT").GetParam("_persons"));
            Assert.Equal(new[] { "1005" }, site.Cards.Keys);
            Assert.Equal(new[] { 4, 5 }, site.Holders.Keys.OrderBy(k => k));
        }

        [Fact]
        public void CommandsEventsAlarmsAndStates()
        {
            children();
            send("HID_ENTRANCE|101|UNLOCK");
            next("DOOR_UNLOCKED", "101");
            send("HID_ENTRANCE|101|MODE_CARD");
            Assert.Equal("MODE_CARD", next("SET_STATE", "101").GetParam("state"));
            Assert.Equal(5, site.Devices.Find(d => d.DeviceID == 101).Mode);
            send("HID_OUTPUT|103|TIMED_PULSE");
            next("OUTPUT_ENERGIZED", "103");
            next("OUTPUT_DEENERGIZED", "103");

            // An alarm is kept for ACK_ALARM, not forwarded; the plain event is.
            site.Panel("alarm 102 501 3");
            site.Panel("event 102 501");
            next("INPUT_ALARM", "102");
            send("HID_INPUT|102|ACK_ALARM");
            wait(() => site.Alarms.Count == 0);
            site.Panel("status 102 402");
            Assert.Equal("402", next("SET_STATE", "102").GetParam("state"));

            site.Panel("event 102 599");
            next("599", "102");
            // A time in another form is left out of its event, and the events after it still come.
            foreach (var callback in site.Callbacks.ToArray())
                callback.OnEvent("<NLZ><HID>102</HID><Idx>-1</Idx><EventID>598</EventID><Date>12/17/2026</Date><Time>12.00.00</Time></NLZ>");
            Assert.True(string.IsNullOrEmpty(next("598", "102").GetParam("time")));
            site.Panel("message Door left open");
            Assert.Equal("Door left open", core.Next("NOTIFICATION").GetParam("param0"));
            site.Panel("event 999 501");
            Assert.Equal("Unknown source", core.Next("BAD_EVENT_RECEIVED").GetParam("param0"));
            send("HID_ENTRANCE|404|LOCK");
            Assert.Equal("LOCK", core.Next("CMD_FAIL").GetParam("param0"));
        }

        [Fact]
        public void ALostServerFailsCommandsUntilItIsBack()
        {
            children();
            site.Panel("stop");
            Assert.Equal("LINK_LOST", next("SET_STATE", "1").GetParam("state"));
            send("WINPAK|1|SYNC");
            Assert.Equal("SYNC", core.Next("CMD_FAIL").GetParam("param0"));
            send("HID_ENTRANCE|101|UNLOCK");
            Assert.Equal("UNLOCK", core.Next("CMD_FAIL").GetParam("param0"));
            // A person set up meanwhile is written once the server is back.
            send("WINPAK|1|SETUP_PERSON|person_id=1|name=Ann|facility_code=0|card=1001|level_id=5");
            Assert.Equal("SETUP_PERSON", core.Next("CMD_FAIL").GetParam("param0"));
            site.Panel("start");
            Assert.Equal("LINK_SET", next("SET_STATE", "1").GetParam("state"));
            send("WINPAK|1|WRITE_PERSONS");
            Assert.Equal("WRITE_PERSONS", core.Next("CMD_DONE").GetParam("param0"));
            Assert.Equal(new[] { "1001" }, site.Cards.Keys);

            handler.Release();
            wait(() => site.Callbacks.Count == 0);
        }
    }
}
