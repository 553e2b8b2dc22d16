extern alias paradox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using ParadoxPanel;
using SharpHandlers;
using Xunit;

namespace Tests.Paradox
{
    /// <summary>The panel driver as Program joins it (event map, personnel model, Root) on its low-level serial
    /// back-end: the panel stand-in on a pty as COM5.</summary>
    public class ParadoxTests : IDisposable, IMessageSender
    {
        readonly List<Msg> _sent = new List<Msg>();
        readonly SerialPair _serial = new SerialPair(5);
        readonly Panel _panel = new Panel("1234") { Print = s => { } };
        readonly string _cwd = Environment.CurrentDirectory;
        readonly TreeBase _root;
        // Each test its root id: the driver keeps a card store file by id, open while it runs.
        static int _next = 58;
        readonly string R = (_next++).ToString();

        public ParadoxTests()
        {
            var line = new FileStream(_serial.Device, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() => { try { _panel.Serve(line); } catch (IOException) { } }) { IsBackground = true }.Start();
            Environment.CurrentDirectory = _serial.Folder;
            var part = typeof(paradox::QuadeDor.ParadoxException).Assembly;
            part.GetType("QuadeDor.Interpreter").GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "paradox_evt_stat.xml") });
            Assert.True(paradox::QuadeDor.ParadoxAPI.Succeeded(paradox::QuadeDor.ParadoxAPI.RegisterAllCallback()));
            SprParser.Init(new Dictionary<int, string> { { 0, "area_id" }, { 1, "surname" }, { 2, "patronymic" } }, null, null);
            SprParser.InitAccessLevelExParams(new Dictionary<int, string> { { 0, "name" } });
            SprParser.InitTimeZoneExParams(new Dictionary<int, string> { { 0, "name" } });
            SprParser.InitReaderTypes("PARADOX", "PARADOX_ACST", "PARADOX_AREA", "PARADOX_DEV_DOOR");
            DRAREREXRegInfo.SetValue("Paradox", R, "-1");
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ParadoxStore(PARADOX," + R + ").cdb"));
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                part.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _root = (TreeBase)Activator.CreateInstance(part.GetType("QuadeDor.Root"), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { R, creator, SprParser.Get() }, null);
            _root.SetMessageSender(this);
        }

        public void Dispose()
        {
            _root.Release();
            Environment.CurrentDirectory = _cwd;
            _serial.Dispose();
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        /// <summary>Waits (30 s or the given seconds at most) for a message of this object with this action and, if given,
        /// state or param0.</summary>
        Msg wait(string id, string action, string value = null, int seconds = 30)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(m => m.Action == action && (m.SourceId == id || m.GetParam("objid") == id) &&
                        (value == null || m.GetParam(action == "SET_STATE" ? "state" : "param0") == value));
                    if (found != null) return found;
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero),
                        string.Format("no {0} {1} {2}", id, action, value));
                }
        }

        /// <summary>The core's tables: time zones 1 (08-18) and 2 (20-23) and levels 10 (panel, area 1, zone 1) and
        /// 11 (panel, door R.5) in panel slots 1 and 2; persons 5 (card 1/100, PIN 1203, level 10), 6 (PIN 4567,
        /// level 11) and 7 (neither PIN nor card, so never written).</summary>
        string tables()
        {
            string s1 = "\x01", s2 = "\x02";
            Func<string, string, string, string, string, string> person = (id, level, fc, card, pin) =>
                string.Join(s2, id, "P" + id, "", level, "", fc, card, pin, "0", "0", "", "", "", "", "", "");
            return "|TZ.intellect_tz.count=2|TZ.intellect_tz.0=1|TZ.table_number.0=1|TZ.intellect_tz.1=2|TZ.table_number.1=2" +
                "|AL.intellect_al.count=2|AL.intellect_al.0=10|AL.table_number.0=1|AL.intellect_al.1=11|AL.table_number.1=2" +
                "|time_zones=" + string.Join(s2, "1", "", "Day", "08:00:00", "18:00:00", "31") + s1 + string.Join(s2, "2", "", "Evening", "20:00:00", "23:00:00", "96") +
                "|access_levels=" + string.Join(s2, "10", "Staff", "PARADOX", R, "1", "0", "0", "0", "PARADOX_AREA", R + ".1", "1", "0", "0", "0") +
                s1 + string.Join(s2, "11", "Guards", "PARADOX", R, "*", "0", "0", "0", "PARADOX_DEV_DOOR", R + ".5", "*", "0", "0", "0") +
                "|accounts=" + string.Join(s1, person("5", "10", "1", "100", "1203"), person("6", "11", "", "", "4567"), person("7", "10", "", "", "")) +
                "|accounts_params_count=13|accounts_ex_params_count=3|time_zones_ex_params_count=1|access_levels_ex_params_count=1";
        }

        void start(string userCode, string connection = "interface=1|port=5", string tables = "")
        {
            core("PARADOX|" + R + "|INIT|" + connection + "|user_code=" + userCode + tables);
            core("PARADOX_DEV|" + R + ".4|INIT|parent_id=" + R + "|number=1");
            core("PARADOX_DEV_DOOR|" + R + ".5|INIT|parent_id=" + R + ".4|number=1");
            core("PARADOX_AREA|" + R + ".1|INIT|parent_id=" + R + "|number=1");
            core("PARADOX_ZONE|" + R + ".1.2|INIT|parent_id=" + R + ".1|number=2");
            core("PARADOX_ZONE|" + R + ".1.9|INIT|parent_id=" + R + ".1");
            wait(R, "CHECK_INIT");
            core("PARADOX|" + R + "|CHECK_PASSED");
        }

        [Fact]
        public void LinkJobsEventsAndConfig()
        {
            start("1234");
            wait(R + ".1.9", "SYSTEM_MESSAGE", "Objects without a number are not allowed: the object is deleted");
            wait(R, "LINK_OK");
            wait(R + ".1", "SET_STATE", "READY_TO_ARM");

            core("PARADOX_AREA|" + R + ".1|STAY_ARM");
            wait(R + ".1", "SYSTEM_MESSAGE", "Command completed: Stay arm area");
            Assert.Equal("Armed from PC", wait(R + ".1", "ARMED").GetParam("param0"));
            wait(R + ".1", "SET_STATE", "ARMED|ARMED_STAY");

            core("PARADOX_ZONE|" + R + ".1.2|SET_BYPASS");
            wait(R + ".1.2", "SET_STATE", "BYPASSED");
            _panel.Operate("alarm 2");
            Assert.Equal("EVENT001", wait(R + ".1.2", "ALARM").GetParam("paradox_event"));

            core("PARADOX_DEV_DOOR|" + R + ".5|LOCK");
            wait(R + ".5", "SYSTEM_MESSAGE", "Command failed: Lock door");

            core("PARADOX|" + R + "|READ_CFG");
            Assert.Equal("0A0B0C0D", wait(R, "UPDATE_OBJECT").GetParam("serial"));
            wait(R + ".1.1", "CREATE_OBJECT");
            wait(R, "SYSTEM_MESSAGE", "Command completed: Read panel configuration");
            lock (_sent) Assert.Equal("Main door " + R + ".5", _sent.Last(m => m.GetParam("objtype") == "PARADOX_DEV_DOOR").GetParam("name"));
        }

        /// <summary>A panel user record as the stand-in keeps it, found by its PIN (digits as nibbles, 0 as A).</summary>
        byte[] user(int pin)
        {
            lock (_panel) return _panel.Users.Values.FirstOrDefault(u => (u[0] << 16 | u[1] << 8 | u[2]) == pin);
        }

        byte[] eeprom(int at, int count) { lock (_panel) return _panel.Eeprom.Skip(at).Take(count).ToArray(); }

        [Fact]
        public void SendSprWritesTheCoreTablesToThePanel()
        {
            start("1234", tables: tables());
            wait(R, "LINK_OK");
            core("PARADOX|" + R + "|SEND_SPR");
            // 4 time zone and level frames and 250 of users, each answer read after 200 ms.
            wait(R, "SYSTEM_MESSAGE", "Command completed: Write access configuration", 240);
            // Time zones from 0x365C, 10 bytes each; levels from 0x37BC, door bits; users: PIN, options, areas,
            // level << 4 | time zone, card options, card (facility << 16 | code).
            Assert.Equal(new byte[] { 8, 0, 18, 0, 0x3E, 0, 0, 0, 0, 0, 20, 0, 23, 0, 0x41 }, eeprom(0x365C, 15));
            Assert.Equal(new byte[] { 0, 0, 0, 0, 1, 0, 0, 0 }, eeprom(0x37BC, 8));
            Assert.Equal(new byte[] { 0x12, 0xA3, 0xAA, 0x6E, 0x01, 0x11, 0x01, 0x01, 0x00, 0x64 }, user(0x12A3AA).Take(10));
            Assert.Equal(0x20, user(0x4567AA)[5]);
            lock (_panel) Assert.Equal(2, _panel.Users.Count);
        }

        [Fact]
        public void DynamicChangesReachTheirPanelSlots()
        {
            start("1234", tables: tables());
            wait(R, "LINK_OK");
            core("PARADOX|" + R + "|SETUP_TIMEZONE|time_zone=1|name=Day|INTERVAL.days.count=1|INTERVAL.time1.0=09:00:00|INTERVAL.time2.0=17:00:00|INTERVAL.days.0=31");
            wait(R, "SYSTEM_MESSAGE", "Command completed: Modify time zone 1");
            Assert.Equal(new byte[] { 9, 0, 17, 0, 0x3E, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, eeprom(0x365C, 15));
            // Level 10 (slot 1) gains door 1, which stands under its device as READ_CFG puts it.
            core("PARADOX|" + R + "|SETUP_LEVEL|level=10|name=Staff|READER.reader_id.count=2|READER.reader_type.0=PARADOX|READER.reader_id.0=" + R +
                "|READER.time_zone.0=1|READER.reader_type.1=PARADOX_DEV_DOOR|READER.reader_id.1=" + R + ".5|READER.time_zone.1=1");
            wait(R, "SYSTEM_MESSAGE", "Command completed: Modify access level 1");
            Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 }, eeprom(0x37BC, 8));
            // A PIN that is no PIN and no card: not written. Then a new person and a removed one.
            core("PARADOX|" + R + "|SETUP_PERSON|person_id=9|name=Eve|pin=12x|level_id=10");
            core("PARADOX|" + R + "|SETUP_PERSON|person_id=8|name=Dan|facility_code=2|card=300|pin=7777|level_id=10");
            wait(R, "SYSTEM_MESSAGE", "Command completed: Add user 4");
            Assert.Equal(new byte[] { 0x77, 0x77, 0xAA, 0x6E, 0x00, 0x11, 0x01, 0x02, 0x01, 0x2C }, user(0x7777AA).Take(10));
            core("PARADOX|" + R + "|SETUP_DELPERSON|person_id=8|core_reassign=0");
            wait(R, "SYSTEM_MESSAGE", "Command completed: Remove user 4");
            lock (_panel) Assert.Empty(_panel.Users);
        }

        [Fact]
        public void NewSlotMapsReachThePanel()
        {
            start("1234", tables: tables());
            wait(R, "LINK_OK");
            // Time zones 1 and 2 change slots.
            core("PARADOX|" + R + "|SET_PARAMS|interface=1|port=5|user_code=1234" + tables()
                .Replace("TZ.intellect_tz.0=1", "TZ.intellect_tz.0=2").Replace("TZ.intellect_tz.1=2", "TZ.intellect_tz.1=1"));
            wait(R, "SYSTEM_MESSAGE", "Command completed: Modify time zone 1");
            wait(R, "SYSTEM_MESSAGE", "Command completed: Modify time zone 2");
            Assert.Equal(new byte[] { 20, 0, 23, 0, 0x41, 0, 0, 0, 0, 0, 8, 0, 18, 0, 0x3E }, eeprom(0x365C, 15));
        }

        [Fact]
        public void BusDumpMarksTheConfiguredModuleOnTheBus()
        {
            start("1234");
            wait(R, "LINK_OK");
            // READ_CFG numbers the module by its bit of the bus map: device 1 (R.4).
            core("PARADOX|" + R + "|READ_CFG");
            Assert.Equal("1", wait(R + ".4", "UPDATE_OBJECT").GetParam("number"));
            core("PARADOX|" + R + "|MAKE_BUS_DUMP");
            wait(R, "SYSTEM_MESSAGE", "(000-031): FCFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
            wait(R, "SYSTEM_MESSAGE", "Dump summary: Coincidence: 1, Deficit: 0, Excessive: 0, Free: 255");
        }

        [Fact]
        public void SdkBackEndArmsBypassesAndWritesTheTables()
        {
            start("1234", "interface=0", tables());
            wait(R, "LINK_OK");
            wait(R + ".1", "SET_STATE", "READY_TO_ARM");
            core("PARADOX_AREA|" + R + ".1|STAY_ARM");
            Assert.Equal("EVENT012", wait(R + ".1", "ARMED").GetParam("paradox_event"));
            wait(R + ".1", "SET_STATE", "ARMED_STAY");
            core("PARADOX_ZONE|" + R + ".1.2|SET_BYPASS");
            Assert.Equal("EVENT003", wait(R + ".1.2", "BYPASSED").GetParam("paradox_event"));
            wait(R + ".1.2", "SET_STATE", "CLOSED|BYPASSED");
            core("PARADOX_ZONE|" + R + ".1.2|CLEAR_ALARM_MEM");
            wait(R + ".1.2", "SYSTEM_MESSAGE", "Command failed: Clear zone alarm memory");
            core("PARADOX|" + R + "|SEND_SPR");
            wait(R, "SYSTEM_MESSAGE", "Command completed: Write access configuration");
            List<paradox::QuadeDor.PanelUser> users;
            Assert.Equal(0, paradox::QuadeDor.ParadoxAPI.ReadAllUsers(int.Parse(R), 0, out users));
            var ann = users.Single(u => u.UserCode == "1203");
            Assert.Equal(new object[] { true, "00010064", "1", 1, 1 }, new object[] { ann.UserUsed, ann.UserCardSerialNo, ann.UserPartitionAccess, ann.UserAccessLevel, ann.UserSchedule });
            // The panel's state, polled twice a second, reaches the core once while it stays the same.
            lock (_sent) Assert.Single(_sent, m => m.Action == "SET_STATE" && m.GetParam("objid") == R);
        }

        [Fact]
        public void WrongUserCodeLosesLink()
        {
            start("4321");
            wait(R, "LINK_LOST", "The panel refused the log-in: wrong user code.");
        }
    }
}
