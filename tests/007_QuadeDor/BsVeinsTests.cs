using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using SharpHandlers;
using Xunit;

namespace Tests.BsVeins
{
    /// <summary>
    /// The palm-vein terminal driver as Program joins it: its Root with Program's child factory and person fields,
    /// the device SDK stand-in (stubs/TorlaRelSdk) and stubs/TorlaRelDevice's terminals (UniPass 1001, ProxE 2002
    /// with reader 2101) on a free port, which also answers the search there.
    /// </summary>
    [Collection("TreeBase")]
    public class BsVeinsTests : IDisposable, IMessageSender
    {
        const string S1 = "\x01", S2 = "\x02";
        readonly List<Msg> _sent = new List<Msg>();
        readonly BlockingCollection<string> _printed = new BlockingCollection<string>();
        readonly Process _device;
        readonly TreeBase _root;
        readonly int _port = freePort();

        static int freePort()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        public BsVeinsTests()
        {
            var program = Assembly.Load("QuadeDor.bsveins_run").GetType("QuadeDor.Program");
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" }, { 1, "patronymic" }, { 2, "palm_veins" }, { 3, "torlarel2_fingerprint" }, { 4, "torlarel_face" } }, null, null);
            SprParser.InitReaderTypes("BSVEINS_UNIPASS", "BSVEINS_WTC", "BSVEINS_BS4", "BSVEINS_BS5M", "BSVEINS_PROXE", "BSVEINS_QUASAR", "BSVEINS_QUASAR_7",
                "BSVEINS_UNIPASS_PRO", "BSVEINS_UNIPASS_PRO_2", "BSVEINS_KEYPASS", "BSVEINS_PROXE_READER", "BSVEINS_PROXE_MINI", "BSVEINS_PALM_JET", "BSVEINS_PALM_JET_2", "BSVEINS_OSDP");
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                program.GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _root = (TreeBase)Activator.CreateInstance(program.Assembly.GetType("QuadeDor.Root"), BindingFlags.Public | BindingFlags.Instance, null,
                new object[] { "1", creator }, null);
            _root.SetMessageSender(this);
            // The palm template cache is one a process and the root of the test before shut it down on release.
            program.Assembly.GetType("QuadeDor.TemplatesCacheHelper").GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            Environment.SetEnvironmentVariable("TORLAREL_SEARCH_PORT", _port.ToString());
            _device = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} 1001:1 2002:6:2101/6",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TorlaRelDevice.exe"), _port))
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            Task.Run(() => { string line; while ((line = _device.StandardOutput.ReadLine()) != null) _printed.Add(line); });
            printed("terminals on");
        }

        public void Dispose()
        {
            foreach (var child in _root.FindAllChildren<TreeBase>(true))
                child.Release();
            _root.Release();
            if (!_device.HasExited) _device.Kill();
            _device.WaitForExit(5000);
            _device.Dispose();
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        void device(string line) { _device.StandardInput.WriteLine(line); }

        /// <summary>Waits (30 s at most) for a message not waited for yet: this action of this object, with this
        /// state (SET_STATE) or param0.</summary>
        Msg wait(string id, string action, string value = null)
        {
            var until = DateTime.Now.AddSeconds(30);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(m => m.Action == action && (m.SourceId == id || m.GetParam("objid") == id) &&
                        (value == null || m.GetParam(action == "SET_STATE" ? "state" : "param0") == value));
                    if (found != null) { _sent.Remove(found); return found; }
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero),
                        string.Format("no {0} {1} {2} in {3}", id, action, value, string.Join(" / ", _sent.Select(m => m.ToString()))));
                }
        }

        /// <summary>The next line the terminals print that contains text, within 30 s.</summary>
        string printed(string text)
        {
            string line;
            while (_printed.TryTake(out line, 30000))
                if (line.Contains(text)) return line;
            throw new TimeoutException("the terminals printed no " + text);
        }

        /// <summary>This machine's IPv4 address on an interface that is up (the identification server listens there).</summary>
        static string localAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Where(ni => ni.OperationalStatus == OperationalStatus.Up)
                .SelectMany(ni => ni.GetIPProperties().UnicastAddresses).Select(ua => ua.Address)
                .First(a => a.AddressFamily == AddressFamily.InterNetwork).ToString();
        }

        /// <summary>A time zone, a level on controller 11, two persons with cards (Eve 500, Bob 600).</summary>
        string init(string ip)
        {
            return "BSVEINS|1|INIT|ident_use=1|ident_ip=" + ip + "|ident_port=" + freePort() + "|ident_match_level=2|acs_dynamic=1" +
                "|time_zones=" + string.Join(S2, "1", "", "08:00:00", "18:00:00", "127") + "|time_zones_ex_params_count=0" +
                "|access_levels=" + string.Join(S2, "10", "BSVEINS_UNIPASS", "11", "1", "0", "0", "0") + "|access_levels_ex_params_count=0" +
                "|departments=" + string.Join(S2, "7", "Staff", "0", "", "") + "|departments_params_count=5|departments_ex_params_count=0" +
                "|accounts=" + string.Join(S2, "5", "Eve", "", "10", "", "1", "500", "", "0", "0", "", "", "", "Moss", "Ann", "", "", "") + S1 +
                string.Join(S2, "6", "Bob", "", "10", "", "1", "600", "", "0", "0", "", "", "", "Hart", "Ivan", "", "", "") +
                "|accounts_params_count=13|accounts_ex_params_count=5";
        }

        void link(string settings = "")
        {
            core(init(localAddress()));
            core("BSVEINS_UNIPASS|11|INIT|parent_id=1|serial=1001|ip=127.0.0.1|ip_port=" + _port + "|system_mode=0" + settings);
            linked("BSVEINS_UNIPASS", "11");
        }

        /// <summary>Waits until the object's poll loop runs on a link: the controller takes commands only once
        /// it has stored the link, after the LINK_OK state is out; GET_INFO is answered from the loop.</summary>
        void linked(string type, string id)
        {
            wait(id, "SET_STATE", "LINK_OK");
            core(type + "|" + id + "|GET_INFO");
            wait(id, "INFO");
        }

        [Fact]
        public void InitStartsTheIdentificationServerOnlyOnAnAddressOfThisMachine()
        {
            core(init("192.0.2.254"));
            wait("1", "SYSTEM_MESSAGE", "Identification server settings are invalid: the server is not started");
            core(init(localAddress()).Replace("|INIT|", "|SET_PARAMS|"));
            wait("1", "SYSTEM_MESSAGE", "Identification server: running");
        }

        [Fact]
        public void SearchCreatesAnObjectPerTerminal()
        {
            core(init(localAddress()));
            core("BSVEINS|1|SEARCH");
            wait("1", "SYSTEM_MESSAGE", "Device search started");
            wait("1", "SYSTEM_MESSAGE", "Search finished, devices found: 2");
            lock (_sent)
            {
                var created = _sent.Where(m => m.Action == "CREATE_OBJECT").ToDictionary(m => m.GetParam("serial"));
                Assert.Equal("BSVEINS_UNIPASS", created["1001"].GetParam("objtype"));
                Assert.Equal("BSVEINS_PROXE", created["2002"].GetParam("objtype"));
                Assert.Equal(_port.ToString(), created["1001"].GetParam("ip_port"));
                Assert.Equal("1000", created["1001"].GetParam("users_max"));
            }
        }

        [Fact]
        public void TerminalEventsAndCommandsPassThroughTheLink()
        {
            link();
            device("event 1001 0401 5");
            Assert.Equal("5", wait("11", "ACCESS_IN").GetParam("param1"));
            core("BSVEINS_UNIPASS|11|RELAY_ON");
            printed("1001: relay on");
            wait("11", "SYSTEM_MESSAGE", "Relay open command sent");
            core("BSVEINS_UNIPASS|11|GET_INFO");
            Assert.Equal("0", wait("11", "INFO").GetParam("users_count"));
        }

        [Fact]
        public void WriteSprPutsScheduleAndUsersOnTheTerminal()
        {
            link();
            core("BSVEINS_UNIPASS|11|WRITE_SPR");
            Assert.EndsWith("schedule 1: 480-1080,480-1080,480-1080,480-1080,480-1080,480-1080,480-1080", printed("1001: schedule 1"));
            Assert.Contains("Moss Eve Ann cards 66036", printed("1001: user 5"));
            wait("11", "SYSTEM_MESSAGE", "Users written");
            Assert.Equal("2", wait("11", "INFO").GetParam("users_count"));
        }
        [Fact]
        public void WrittenConfigurationIsReadBack()
        {
            link("|u_palms_count=2|no_req_time=45|acs_mode=1");
            core("BSVEINS_UNIPASS|11|WRITE_CONFIG");
            Assert.EndsWith("params 1=1000,2=3000,4=2,5=45,11=1,14=0", printed("1001: params"));
            wait("11", "LINK_LOST", "Reconnecting after the configuration write");
            linked("BSVEINS_UNIPASS", "11");
            core("BSVEINS_UNIPASS|11|READ_CONFIG");
            var read = wait("11", "UPDATE_OBJECT");
            Assert.Equal("45", read.GetParam("no_req_time"));
            Assert.Equal("1", read.GetParam("acs_mode"));
            wait("11", "SYSTEM_MESSAGE", "Configuration read");
        }

        [Fact]
        public void PersonChangesFollowOnTheTerminal()
        {
            link();
            core("BSVEINS|1|SETUP_PERSON|person_id=8|name=Tom|parent_id=7|level_id=10|levels_times=|facility_code=1|card=800|pin=|is_locked=0|is_apb=0" +
                "|begin=|expired=|area_id=|surname=Ray|patronymic=|palm_veins=|torlarel2_fingerprint=|torlarel_face=");
            Assert.Contains("Ray Tom  cards 66336", printed("1001: user 8"));
            core("BSVEINS|1|SETUP_DELPERSON|person_id=8|core_reassign=0");
            printed("1001: user 8 removed");
        }

        /// <summary>Trace lines of the program (the root's biometric summary goes there).</summary>
        class TraceLines : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }
        }

        /// <summary>A 532-byte palm template (the size the palm matchers take), its bytes from seed.</summary>
        static string palm(int seed)
        {
            return Convert.ToBase64String(Enumerable.Range(0, 532).Select(i => (byte)(i * seed + seed)).ToArray());
        }

        [Fact]
        public void PersonPalmsFromTheCoreFillTheTemplateCache()
        {
            var trace = new TraceLines();
            Trace.Listeners.Add(trace);
            try
            {
                core(init(localAddress()));
                core("BSVEINS|1|PERSON_PALMS|person_id=5|palm_veins=" + palm(1) + " " + palm(2));
                core("BSVEINS|1|PERSON_PALMS|person_id=6|palm_veins=" + palm(3));
                core("BSVEINS|1|PERSON_PALMS|person_id=6|palm_veins=no#base64");
                wait("1", "SYSTEM_MESSAGE", "User 6 has invalid biometric data");
                core("BSVEINS|1|PERSON_PALMS_SENT|TotalPersonsCount=2|PersonsWithPalms=2|PersonsWithFace=0");
                wait("1", "SYSTEM_MESSAGE", "Biometrics are synchronized");
                lock (trace.Lines)
                {
                    Assert.Contains("bsveins: Received 3 reactions with palm templates", trace.Lines);
                    Assert.Contains("bsveins: Real number of users with palms in cache: 2", trace.Lines);
                }
            }
            finally { Trace.Listeners.Remove(trace); }
        }

        [Fact]
        public void CaptureSessionsScanOnTheTerminal()
        {
            link();
            core("BSVEINS|1|PERSON_PALMS|person_id=5|palm_veins=" + palm(1));
            core("BSVEINS_UNIPASS|11|EXT_SESSION_START|ext_session=s1");
            wait("11", "SESSION_ACCEPTED");
            core("BSVEINS_UNIPASS|11|EXT_SESSION_START|ext_session=s2");
            Assert.Equal("Another session is in progress", wait("11", "SESSION_REJECTED").GetParam("reject_reason"));
            device("palm 1001 " + palm(1) + " 90");
            core("BSVEINS_UNIPASS|11|START_CAPTURE_PALM|ext_session=s1");
            var data = wait("11", "SESSION_PALM_DATA");
            Assert.Equal(palm(1) + " ", data.GetParam("palm_template"));
            Assert.Equal("5", data.GetParam("palm_user"));
            Assert.Equal("Eve Moss Ann (5)", data.GetParam("palm_user_info"));
            core("BSVEINS_UNIPASS|11|START_CAPTURE_FINGER|ext_session=s1");
            Assert.StartsWith("Scanning failed with error", wait("11", "SESSION_MESSAGE").GetParam("info"));
            device("palm 1001 AQID 70");
            core("BSVEINS_UNIPASS|11|START_CAPTURE_FACE|ext_session=s1");
            data = wait("11", "SESSION_FACE_DATA");
            Assert.Equal("AQID ", data.GetParam("palm_template"));
            Assert.Equal("70", data.GetParam("palm_quality"));
        }

        [Fact]
        public void IdentityChecksFindThePersonOfATemplate()
        {
            core(init(localAddress()));
            var eve = Enumerable.Repeat((byte)50, 256).ToArray();
            core("BSVEINS|1|PERSON_FACES|person_id=5|torlarel_face=" + Convert.ToBase64String(eve));
            core("BSVEINS|1|PERSON_FACES|person_id=6|torlarel_face=" + Convert.ToBase64String(Enumerable.Repeat((byte)200, 256).ToArray()));
            core("BSVEINS|1|EXT_SESSION_START|ext_session=f1");
            eve[0] = 60;
            core("BSVEINS|1|CHECK_FACE_IDENTITY|ext_session=f1|face_template=" + Convert.ToBase64String(eve));
            Assert.Equal("5", wait("1", "SESSION_FACE_DATA").GetParam("face_user"));
            core("BSVEINS|1|CHECK_FACE_IDENTITY|ext_session=f1|face_template=no#base64");
            Assert.Equal("-2", wait("1", "SESSION_FACE_DATA").GetParam("face_user"));

            core("BSVEINS|1|PERSON_PALMS|person_id=5|palm_veins=" + palm(1));
            core("BSVEINS|1|PERSON_PALMS|person_id=6|palm_veins=" + palm(3));
            core("BSVEINS_PALM_SCANNER|21|INIT|parent_id=1");
            core("BSVEINS_PALM_SCANNER|21|EXT_SESSION_START|ext_session=p1");
            wait("21", "SESSION_ACCEPTED");
            core("BSVEINS_PALM_SCANNER|21|CHECK_PALM_IDENTITY|ext_session=p1|palm_template=" + palm(3));
            Assert.Equal("Bob Hart Ivan (6)", wait("21", "SESSION_PALM_DATA").GetParam("palm_user_info"));
            core("BSVEINS_PALM_SCANNER|21|CHECK_PALM_IDENTITY|ext_session=p1|palm_template=" + palm(7));
            Assert.Equal("", wait("21", "SESSION_PALM_DATA").GetParam("palm_user"));
        }

        static ushort crc16(IEnumerable<byte> bytes)
        {
            ushort crc = 0xFFFF;
            foreach (var x in bytes)
            {
                crc ^= x;
                for (int i = 0; i < 8; i++) crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }

        /// <summary>A frame of the identification protocol: START, body and its CRC-16/MODBUS (little-endian)
        /// with 0x81..0x83 escaped, END.</summary>
        static byte[] frame(IEnumerable<byte> body)
        {
            var b = body.Concat(BitConverter.GetBytes(crc16(body))).ToList();
            var raw = new List<byte> { 0x81 };
            foreach (var x in b)
            {
                if (x >= 0x81 && x <= 0x83) raw.Add(0x83);
                raw.Add(x);
            }
            raw.Add(0x82);
            return raw.ToArray();
        }

        /// <summary>The next answer frame on the stream, unescaped, its CRC checked and cut off.</summary>
        static List<byte> answer(NetworkStream stream)
        {
            stream.ReadTimeout = 20000;
            Assert.Equal(0x81, stream.ReadByte());
            var body = new List<byte>();
            int x;
            while ((x = stream.ReadByte()) != 0x82)
                body.Add((byte)(x == 0x83 ? stream.ReadByte() : x));
            Assert.Equal(crc16(body.Take(body.Count - 2)), BitConverter.ToUInt16(body.ToArray(), body.Count - 2));
            return body.Take(body.Count - 2).ToList();
        }

        [Fact]
        public void IdentificationServerAnswersTheTerminalsRequests()
        {
            var settings = init(localAddress()).Replace("08:00:00", "00:00:00").Replace("18:00:00", "23:59:59");
            var identPort = int.Parse(settings.Split('|').First(p => p.StartsWith("ident_port=")).Substring(11));
            core(settings);
            wait("1", "SYSTEM_MESSAGE", "Identification server: running");
            core("BSVEINS_UNIPASS|11|INIT|parent_id=1|serial=1001|ip=127.0.0.1|ip_port=" + _port);
            wait("11", "SET_STATE", "LINK_OK");
            using (var client = new TcpClient(localAddress(), identPort))
            {
                var stream = client.GetStream();
                Func<uint, byte[]> le = v => BitConverter.GetBytes(v);
                // SERVER_IDENT from terminal 1001: Eve's card 1/500, no PIN, no template.
                var request = frame(le(1001).Concat(new byte[] { 0x10 }).Concat(le(66036)).Concat(new byte[20]));
                stream.Write(request, 0, request.Length);
                var eve = answer(stream);
                Assert.Equal(le(1001).Concat(new byte[] { 0x10, 1 }).Concat(le(5)).Concat(le(66036)), eve.Take(14));
                Assert.Equal(0, eve[18]);
                Assert.Equal(3, eve[69]);
                Assert.Equal("Eve", System.Text.Encoding.UTF8.GetString(eve.ToArray(), 70, 3));
                // BS4_IDENT_CARD: the terminal's address in bytes 2-3, Bob's card 1/600.
                request = frame(new byte[] { 0, 0 }.Concat(BitConverter.GetBytes((ushort)1001)).Concat(new byte[] { 0x11 }).Concat(le(66136)));
                stream.Write(request, 0, request.Length);
                var bob = answer(stream);
                Assert.Equal(le(1001).Concat(new byte[] { 0x11, 1 }).Concat(le(6)), bob.Take(10));
                // A card nobody holds is refused.
                request = frame(le(1001).Concat(new byte[] { 0x10 }).Concat(le(66999)).Concat(new byte[20]));
                stream.Write(request, 0, request.Length);
                var nobody = answer(stream);
                Assert.Equal(new byte[] { 0x10, 0, 0, 0, 0, 0 }, nobody.Skip(4).Take(6));
                Assert.Equal(4, nobody[18]);
            }
        }

        [Fact]
        public void RelayAndInputObjectsFollowTheTerminal()
        {
            link();
            core("BSVEINS_RELAY|31|INIT|parent_id=11|number=9");
            core("BSVEINS_INPUT|32|INIT|parent_id=11|number=2");
            wait("31", "DEACTIVATED");
            wait("32", "DEACTIVATED");
            core("BSVEINS_UNIPASS|11|RELAY_ON");
            wait("31", "ACTIVATED");
            device("input 1001 2 1");
            wait("32", "ACTIVATED");
        }

        [Fact]
        public void HandleAlarmClearsAnIntrusion()
        {
            link();
            core("BSVEINS_UNIPASS|11|HANDLE_ALARM");
            device("event 1001 0901");
            wait("11", "SET_STATE", "CRACKED");
            core("BSVEINS_UNIPASS|11|HANDLE_ALARM");
            wait("11", "SET_STATE", "LINK_OK");
            wait("11", "SYSTEM_MESSAGE", "Alarm handled");
            lock (_sent) Assert.DoesNotContain(_sent, m => m.GetParam("param0") == "Alarm handled");
        }

        [Fact]
        public void WriteNetConfigSetsIdentificationAndAddress()
        {
            link("|ident_ip=no.such.ip|ident_port=5007|system_mode=2");
            core("BSVEINS_UNIPASS|11|WRITE_NET_CONFIG");
            wait("11", "SYSTEM_MESSAGE", "Network configuration not written: bad addresses or port");
            core("BSVEINS_PROXE|12|INIT|parent_id=1|serial=2002|ip=127.0.0.1|ip_port=" + _port + "|system_mode=2|ident_ip=" + localAddress() +
                "|ident_port=5007|new_ip=127.0.0.1|new_port=" + _port + "|mask=255.255.0.0|gateway=127.0.0.9");
            linked("BSVEINS_PROXE", "12");
            core("BSVEINS_PROXE|12|WRITE_NET_CONFIG");
            printed("2002: identification by " + localAddress() + ":5007");
            Assert.Contains("127.0.0.1 " + _port + " 255.255.0.0 127.0.0.9", printed("2002: net"));
            wait("12", "SYSTEM_MESSAGE", "Network configuration write: done");
            Assert.Equal(_port.ToString(), wait("12", "UPDATE_OBJECT").GetParam("ip_port"));
            wait("12", "LINK_LOST", "Reconnecting after the network configuration write");
            wait("12", "SET_STATE", "LINK_OK");
        }

        [Fact]
        public void CardReadTimeAndInitRunOnTheTerminal()
        {
            link();
            core("BSVEINS_UNIPASS|11|BEGIN_READ_CARD");
            wait("11", "SYSTEM_MESSAGE", "Card scan: failed, error 3");
            device("card 1001 66036");
            core("BSVEINS_UNIPASS|11|BEGIN_READ_CARD");
            var read = wait("11", "BEGIN_READ_CARD");
            Assert.Equal("500", read.GetParam("card"));
            Assert.Equal("5", read.GetParam("param1"));
            core("BSVEINS_UNIPASS|11|CTRL_INIT");
            printed("1001: initialized");
            wait("11", "SET_STATE", "LINK_OK");
        }

        [Fact]
        public void ProxEFindsItsReadersAndTakesItsIoTable()
        {
            core(init(localAddress()));
            core("BSVEINS_PROXE|12|INIT|parent_id=1|serial=2002|ip=127.0.0.1|ip_port=" + _port +
                "|IO.out.count=2|IO.event.0=1|IO.out.0=2|IO.delay.0=30|IO.count.0=1|IO.active_lvl.0=1|IO.event.1=4|IO.out.1=1|IO.delay.1=5|IO.count.1=2|IO.active_lvl.1=0");
            linked("BSVEINS_PROXE", "12");
            // Linked, the terminal looks for its readers: the core creates the object asked for.
            Msg created;
            lock (_sent)
                while ((created = _sent.FirstOrDefault(m => m.Action == "CREATE_OBJECT")) == null)
                    Assert.True(Monitor.Wait(_sent, 30000), "no reader created");
            Assert.Equal("BSVEINS_PROXE_READER", created.GetParam("objtype"));
            Assert.Equal("12", created.GetParam("parent_id"));
            core("BSVEINS_PROXE_READER|41|INIT|parent_id=12|serial=" + created.GetParam("serial"));
            wait("12", "SYSTEM_MESSAGE", "Readers found: 1");
            // SEARCH_RDR finds the reader it has: no object to create.
            core("BSVEINS_PROXE|12|SEARCH_RDR");
            wait("12", "SYSTEM_MESSAGE", "Readers found: 1");
            lock (_sent) Assert.Equal(1, _sent.Count(m => m.Action == "CREATE_OBJECT"));

            core("BSVEINS_PROXE|12|SET_IO");
            Assert.EndsWith("io 1:2:30:1:1,4:1:5:2:0", printed("2002: io"));
            wait("12", "SYSTEM_MESSAGE", "IO settings write: done");
        }
    }
}
