using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor;
using QuadeDor.Transport;
using QuadeDor.modbuswrapper_run.Protocol;
using SharpHandlers;
using Xunit;

namespace Tests.ModbusWrapper
{
    [Collection("TreeBase")]
    public class ModbusTests
    {
        class Core : IMessageSender
        {
            readonly List<string> _sent = new List<string>();
            public int SendMsg(ref Msg msg) { lock (_sent) _sent.Add(msg.ToString()); return 0; }
            public List<string> Sent { get { lock (_sent) return _sent.ToList(); } }
            public bool WaitFor(Func<List<string>, bool> done)
            {
                for (int i = 0; i < 600 && !done(Sent); i++) Thread.Sleep(50);
                return done(Sent);
            }
        }

        /// <summary>A Modbus device answering the frames the part builds, holding register values by address.</summary>
        class Device : ITransport
        {
            public readonly Dictionary<int, ushort> Registers = new Dictionary<int, ushort>();
            public readonly List<string> Requests = new List<string>();
            public byte? Exception;

            public Task<R> Execute<R>(ModbusRequest request, ModbusChannel.ResponseConvertDelegate<R> parse) where R : ModbusResponse
            {
                var pdu = request.ToBytes(1, 1).Skip(7).ToList();
                Requests.Add(BitConverter.ToString(pdu.ToArray()));
                int address = pdu.Count > 4 ? pdu[1] << 8 | pdu[2] : 0, value = pdu.Count > 4 ? pdu[3] << 8 | pdu[4] : 0;
                if (Exception.HasValue) pdu = new List<byte> { (byte)(pdu[0] | 0x80), Exception.Value };
                else if (pdu[0] == 17) pdu = new List<byte> { 17, 1, 0xFF };
                else if (pdu[0] == 5 || pdu[0] == 6) Registers[address] = (ushort)value;
                else
                {
                    ushort v; Registers.TryGetValue(address, out v);
                    pdu = pdu[0] <= 2 ? new List<byte> { pdu[0], 1, (byte)(v == 0 ? 0 : 1) } : new List<byte> { pdu[0], 2, (byte)(v >> 8), (byte)v };
                }
                var frame = new List<byte> { 0, 1, 0, 0, 0, (byte)(pdu.Count + 1), 1 };
                frame.AddRange(pdu);
                ModbusResponse response;
                TcpResponse.TryParse(frame.ToArray(), frame.Count, out response);
                return Task.FromResult(parse(response));
            }
        }

        static readonly CreateChildDelegate createDelegate = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
            typeof(ModbusRoot).Assembly.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));

        static void send(TreeBase root, string text)
        {
            var msg = new Msg(text);
            root.OnMessage(ref msg);
        }

        /// <summary>Root, a TCP device 10 at 127.0.0.2:port and the given objects.</summary>
        static ModbusRoot tree(Core core, int port, params string[] lines)
        {
            var root = new ModbusRoot("1", createDelegate);
            root.SetMessageSender(core);
            send(root, "MODBUS_WRAPPER|1|INIT|com_port=3|baudrate=1200|parity=0|stop_bits=10|data_bits=8");
            send(root, "MODBUS_WRAPPER_DEVICE|10|INIT|parent_id=1|address=1|protocol=0|ip_addr=127.0.0.2|port=" + port);
            foreach (var line in lines) send(root, line);
            return root;
        }

        static int closedPort()
        {
            var listener = new TcpListener(IPAddress.Parse("127.0.0.2"), 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static T find<T>(TreeBase root, string id) where T : TreeBase { return root.FindFirstChild<T>(o => o.CoreId == id); }

        [Fact]
        public void StartupPollsASharedChannelWhoseFailureDisconnectsEachDeviceAndDeletesCloseIt()
        {
            var core = new Core();
            int port = closedPort();
            var root = tree(core, port,
                "MODBUS_WRAPPER_DEVICE|11|INIT|parent_id=1|address=300|protocol=0|ip_addr=127.0.0.2|port=" + port,
                "MODBUS_WRAPPER_DEVICE|12|INIT|parent_id=1|address=2|protocol=1",
                "MODBUS_WRAPPER_DEVICE|13|INIT|parent_id=1|address=2|protocol=0|ip_addr=127.0.0.2|port=" + port,
                "MODBUS_WRAPPER_HOLDING|100|INIT|parent_id=10|register_address=5|enable_up=1",
                "MODBUS_WRAPPER_INPUT|101|INIT|parent_id=13|register_address=4|enable_up=1",
                "MODBUS_WRAPPER|1|INITS_PASSED");
            try
            {
                Assert.True(core.WaitFor(s => s.Contains("MODBUS_WRAPPER_DEVICE|13|DISCONNECTED|param0=")));
                var sent = core.Sent;
                Assert.Equal("MODBUS_WRAPPER|1|CHECK_INITS|param0=", sent[0]);
                Assert.Contains("MODBUS_WRAPPER_DEVICE|11|SYSTEM_MESSAGE|param0=Incorrect device address", sent);
                Assert.Contains("MODBUS_WRAPPER_DEVICE|12|SYSTEM_MESSAGE|param0=The connection settings are not valid", sent);
                Assert.Contains("MODBUS_WRAPPER_DEVICE|10|DISCONNECTED|param0=", sent);
                Assert.Single(sent, s => s.Contains(port + " (at 127.0.0.1) error: Connection refused"));
                send(root, "MODBUS_WRAPPER_HOLDING|100|DELETE");
                Assert.DoesNotContain(core.Sent, s => s.Contains("Channel closed"));
                send(root, "MODBUS_WRAPPER_INPUT|101|DELETE");
                Assert.Equal("MODBUS_WRAPPER|1|SYSTEM_MESSAGE|param0=Channel closed: 127.0.0.2:" + port + " (at 127.0.0.1)", core.Sent.Last());
            }
            finally { root.Release(); }
        }

        [Fact]
        public void PollDecodesReportsLinkAndAModbusErrorOnce()
        {
            var core = new Core();
            var device = new Device();
            var root = tree(core, 502, "MODBUS_WRAPPER_INPUT|101|INIT|parent_id=10|register_address=3|skip_ap=1|options="
                + Convert.ToBase64String(Encoding.Default.GetBytes("{\"Mode\":1}")).Replace("=", "\\="));
            var input = find<InputRegister>(root, "101");
            device.Registers[3] = 0xFFFE;
            input.Poll(device).Wait();
            input.Poll(device).Wait();
            device.Exception = 2;
            input.Poll(device).Wait();
            input.Poll(device).Wait();
            Assert.Equal(new[] { "04-00-03-00-01", "11", "04-00-03-00-01", "04-00-03-00-01", "04-00-03-00-01" }, device.Requests);
            Assert.Equal(new[] {
                "MODBUS_WRAPPER_DEVICE|10|CONNECTED|param0=",
                "MODBUS_WRAPPER_INPUT|101|VALUE_CHANGED|param0=-2",
                "MODBUS_WRAPPER_INPUT|101|SYSTEM_MESSAGE|param0=Error: ILLEGAL_DATA_ADDRESS (2)" }, core.Sent.Skip(1));
        }

        [Fact]
        public void RuleSetsStatesEventsAndIndicator()
        {
            var flat = "X|1|A|DSTATES.use_mode.0=3|DSTATES.min.0=100|DSTATES.max.0=199|DSTATES.num.0=1|DSTATES.txt.0=high"
                + "|MSTATES.use_mode.0=2|MSTATES.format.0=2|MSTATES.mask.0=8|MSTATES.num.0=2|MSTATES.txt.0=bit3"
                + "|IND.clr.0=255|IND.min.0=0|IND.max.0=1000|IND.scl_min.0=0|IND.scl_max.0=100";
            var core = new Core();
            var device = new Device();
            var root = tree(core, 502,
                "MODBUS_WRAPPER_RULE|50|INIT|parent_id=1|encoded=" + Convert.ToBase64String(Encoding.Default.GetBytes(flat)).Replace("=", "\\="),
                "MODBUS_WRAPPER_HOLDING|100|INIT|parent_id=10|register_address=5|skip_ap=1",
                "MODBUS_WRAPPER_HOLDING|100|SET_PARAMS|parent_id=10|register_address=5|skip_ap=1|rule_id=50");
            var holding = find<HoldingRegister>(root, "100");
            device.Registers[5] = 150;
            holding.Poll(device).Wait();
            device.Registers[5] = 8;
            holding.Poll(device).Wait();
            Assert.Equal(new[] {
                "CORE||SET_STATE|objtype=MODBUS_WRAPPER_HOLDING|objid=100|state=STATE1",
                "MODBUS_WRAPPER_HOLDING|100|CUSTOM_EVENT|param0=high|param1=1",
                "MODBUS_WRAPPER_HOLDING|100|PROGRESS_PARAMS|value=15|color=255:0:0|hide_progress=0",
                "CORE||SET_STATE|objtype=MODBUS_WRAPPER_HOLDING|objid=100|state=NORMAL",
                "MODBUS_WRAPPER_HOLDING|100|CUSTOM_EVENT|param0=bit3|param1=2",
                "MODBUS_WRAPPER_HOLDING|100|PROGRESS_PARAMS|value=1|color=255:0:0|hide_progress=0" },
                core.Sent.Where(s => !s.Contains("CONNECTED") && !s.Contains("VALUE_CHANGED")).Skip(1));
        }

        [Fact]
        public void HoldingWriteGoesOutOnTheNextPollAndABadValueIsRefused()
        {
            var core = new Core();
            var device = new Device();
            var root = tree(core, 502, "MODBUS_WRAPPER_HOLDING|100|INIT|parent_id=10|register_address=5|skip_ap=1|skip_vc=1");
            send(root, "MODBUS_WRAPPER_HOLDING|100|CHANGE_VALUE|value=70000");
            send(root, "MODBUS_WRAPPER_HOLDING|100|CHANGE_VALUE|value=777");
            find<HoldingRegister>(root, "100").Poll(device).Wait();
            Assert.Equal("06-00-05-03-09", device.Requests.Last());
            Assert.Equal((ushort)777, device.Registers[5]);
            Assert.Equal(new[] { "MODBUS_WRAPPER_HOLDING|100|VALUE_ERROR|param0=", "MODBUS_WRAPPER_DEVICE|10|CONNECTED|param0=",
                "MODBUS_WRAPPER_HOLDING|100|SYSTEM_MESSAGE|param0=Holding register written: 777" }, core.Sent.Skip(1));
        }

        [Fact]
        public void CoilSetAndResetAreWrittenAsFF00And0000()
        {
            var core = new Core();
            var device = new Device();
            var root = tree(core, 502, "MODBUS_WRAPPER_COIL|102|INIT|parent_id=10|register_address=2|skip_ap=1|skip_vc=1");
            var coil = find<CoilRegister>(root, "102");
            send(root, "MODBUS_WRAPPER_COIL|102|SET_VALUE");
            coil.Poll(device).Wait();
            send(root, "MODBUS_WRAPPER_COIL|102|RESET_VALUE");
            coil.Poll(device).Wait();
            Assert.Equal(new[] { "05-00-02-FF-00", "05-00-02-00-00" }, device.Requests.Where(r => r.StartsWith("05")));
            Assert.Equal(new[] { "Coil written: True", "Coil written: False" },
                core.Sent.Where(s => s.Contains("SYSTEM_MESSAGE")).Select(s => new Msg(s).GetParam("param0")));
        }

        [Fact]
        public void DebugValueTellsUnknownThenTheDecodedValue()
        {
            var core = new Core();
            var device = new Device();
            var root = tree(core, closedPort(), "MODBUS_WRAPPER_HOLDING|100|INIT|parent_id=10|register_address=5|skip_ap=1|skip_vc=1",
                "MODBUS_WRAPPER_HOLDING|100|SET_PARAMS|parent_id=10|register_address=5|skip_ap=1|skip_vc=1|enable_up=1");
            try
            {
                send(root, "MODBUS_WRAPPER_HOLDING|100|START_DEBUG_VALUE");
                device.Registers[5] = 0x0102;
                find<HoldingRegister>(root, "100").Poll(device).Wait();
                send(root, "MODBUS_WRAPPER_HOLDING|100|STOP_DEBUG_VALUE");
                device.Registers[5] = 3;
                find<HoldingRegister>(root, "100").Poll(device).Wait();
                var debug = core.Sent.Where(s => s.Contains("DEBUG_VALUE")).Select(s => new Msg(s).GetParam("reg_value")).ToList();
                Assert.Equal(2, debug.Count);
                Assert.Equal("unknown", debug[0]);
                Assert.StartsWith("Value: 258" + Environment.NewLine + "Type: UInt16" + Environment.NewLine + "Raw hex: 0102", debug[1]);
            }
            finally { send(root, "MODBUS_WRAPPER_HOLDING|100|SET_PARAMS|parent_id=10|register_address=5"); }
        }

        [Fact]
        public void ImportCreatesOnlyNewRegistersAndReportsABadFile()
        {
            var core = new Core();
            var root = tree(core, 502, "MODBUS_WRAPPER_HOLDING|100|INIT|parent_id=10|register_address=5");
            var file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "{\"holdings\":[{\"name\":\"H5\",\"address\":5,\"update\":true},{\"name\":\"H7\",\"address\":7,\"update\":true}],"
                    + "\"inputs\":[],\"coils\":[{\"name\":\"C1\",\"address\":1,\"update\":false}],\"discrets\":[]}");
                send(root, "MODBUS_WRAPPER_DEVICE|10|READ_CONFIG|file_name=" + file);
                File.WriteAllText(file, "{\"holdings\":[");
                send(root, "MODBUS_WRAPPER_DEVICE|10|READ_CONFIG|file_name=" + file);
            }
            finally { File.Delete(file); }
            Assert.Equal(new[] {
                "CORE||CREATE_OBJECT|parent_id=10|objtype=MODBUS_WRAPPER_HOLDING|name=H7|objname=H7|enable_up=1|register_address=7",
                "CORE||CREATE_OBJECT|parent_id=10|objtype=MODBUS_WRAPPER_COIL|name=C1|objname=C1|enable_up=0|register_address=1",
                "MODBUS_WRAPPER_DEVICE|10|SYSTEM_MESSAGE|param0=Configuration loaded",
                "MODBUS_WRAPPER_DEVICE|10|SYSTEM_MESSAGE|param0=Configuration loading error" }, core.Sent.Skip(1));
        }

        [Fact]
        public void RtuDevicePolledAndWrittenOverTheSerialLine()
        {
            // The RTU slave stand-in on the device end of a pty pair whose driver end is COM53 (a number no other test uses: the channel outlives the root).
            var core = new Core();
            var cwd = Environment.CurrentDirectory;
            var serial = new SerialPair(53);
            var slave = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModbusSlave.exe") +
                " --serial " + serial.Device) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            ModbusRoot root = null;
            try
            {
                slave.StandardOutput.ReadLine();
                slave.StandardInput.WriteLine("holding 5 150");
                slave.StandardInput.WriteLine("coil 2 1");
                Environment.CurrentDirectory = serial.Folder;
                root = new ModbusRoot("1", createDelegate);
                root.SetMessageSender(core);
                foreach (var line in new[] {
                    "MODBUS_WRAPPER|1|INIT|com_port=53|baudrate=9600|parity=0|stop_bits=10|data_bits=8",
                    "MODBUS_WRAPPER_DEVICE|20|INIT|parent_id=1|address=1|protocol=1|period=200|timeout=1000",
                    "MODBUS_WRAPPER_HOLDING|200|INIT|parent_id=20|register_address=5|skip_ap=1",
                    "MODBUS_WRAPPER_COIL|202|INIT|parent_id=20|register_address=2|skip_ap=1",
                    "MODBUS_WRAPPER_HOLDING|203|INIT|parent_id=20|register_address=150|skip_ap=1",
                    // INITS_PASSED acts once a process (another test sends it), so polling is switched on by SET_PARAMS.
                    "MODBUS_WRAPPER_HOLDING|200|SET_PARAMS|parent_id=20|register_address=5|skip_ap=1|enable_up=1",
                    "MODBUS_WRAPPER_COIL|202|SET_PARAMS|parent_id=20|register_address=2|skip_ap=1|enable_up=1",
                    "MODBUS_WRAPPER_HOLDING|203|SET_PARAMS|parent_id=20|register_address=150|skip_ap=1|enable_up=1" })
                    send(root, line);
                Func<string, bool> arrived = text =>
                {
                    for (int i = 0; i < 400 && !core.Sent.Contains(text); i++) Thread.Sleep(50);
                    return core.Sent.Contains(text);
                };
                Assert.True(arrived("MODBUS_WRAPPER|1|SYSTEM_MESSAGE|param0=Channel opened: COM53:9600"));
                Assert.True(arrived("MODBUS_WRAPPER_DEVICE|20|CONNECTED|param0="));
                Assert.True(arrived("MODBUS_WRAPPER_HOLDING|200|VALUE_CHANGED|param0=150"));
                Assert.True(arrived("MODBUS_WRAPPER_COIL|202|VALUE_CHANGED|param0=True"));
                Assert.True(arrived("MODBUS_WRAPPER_HOLDING|203|SYSTEM_MESSAGE|param0=Error: ILLEGAL_DATA_ADDRESS (2)"));
                send(root, "MODBUS_WRAPPER_HOLDING|200|CHANGE_VALUE|value=777");
                Assert.True(arrived("MODBUS_WRAPPER_HOLDING|200|SYSTEM_MESSAGE|param0=Holding register written: 777"));
                Assert.True(arrived("MODBUS_WRAPPER_HOLDING|200|VALUE_CHANGED|param0=777"));
            }
            finally
            {
                root?.Release();
                Environment.CurrentDirectory = cwd;
                if (!slave.HasExited) slave.Kill();
                serial.Dispose();
            }
        }
    }
}
