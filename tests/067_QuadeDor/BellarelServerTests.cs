extern alias Bellarel;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using DRAREREX.Misc;
using JaldeRen;
using Bellarel::QuadeDor;
using Xunit;

namespace Tests.QuadeDorBellarel
{
    /// <summary>The network manager driver as Program joins it, fed by the core and by a manager on loopback.</summary>
    [Collection("TreeBase")]
    public class BellarelServerTests : IDisposable
    {
        readonly CoreProbe _core = new CoreProbe();
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        NetworkStream _device;
        BellarelServer _root;
        string _id;

        public BellarelServerTests() { _listener.Start(); }

        public void Dispose() { _device?.Close(); _listener.Stop(); }

        int port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        /// <summary>The root with its own id (threads of earlier tests' roots keep running), started on port.</summary>
        void start(string id, int rootPort)
        {
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(BellarelServer).Assembly.GetType("QuadeDor.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _id = id;
            _root = new BellarelServer(id, creator);
            _root.SetMessageSender(_core);
            core(string.Format("BELLAREL_SRV|{0}|INIT|ip=127.0.0.1|port={1}|ping=1", id, rootPort));
        }

        void accept()
        {
            var accepting = _listener.AcceptTcpClientAsync();
            Assert.True(accepting.Wait(30000), "the driver did not connect");
            _device = accepting.Result.GetStream();
            _device.ReadTimeout = 30000;
        }

        /// <summary>The next event of this object with this action.</summary>
        Msg next(string action, string id)
        {
            Msg msg;
            do msg = _core.Next(action); while (msg.SourceId != id);
            return msg;
        }

        /// <summary>The address of the next NM_MT_DEVC_TYPE request the manager reads (loopbacks skipped).</summary>
        int typeRequest()
        {
            var deadline = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < deadline)
            {
                var header = read(5);
                var data = read(BitConverter.ToUInt16(header, 2) - 1);
                if (header[4] == 2) return BitConverter.ToUInt16(data, 0);
            }
            throw new TimeoutException("no type request");
        }

        byte[] read(int count)
        {
            var buffer = new byte[count];
            for (int got = 0, n; got < count; got += n)
                if ((n = _device.Read(buffer, got, count - got)) == 0) throw new EndOfStreamException();
            return buffer;
        }

        void send(byte type, params ushort[] words) { send(type, words.SelectMany(BitConverter.GetBytes).ToArray()); }

        void send(byte type, byte[] data)
        {
            var frame = BitConverter.GetBytes((ushort)0x31E0).Concat(BitConverter.GetBytes((ushort)(data.Length + 1)))
                .Concat(new[] { type }).Concat(data).ToArray();
            _device.Write(frame, 0, frame.Length);
        }

        [Fact]
        public void ReadCfgIsRefusedUntilConnectedAndEveryControllerIsAskedItsTypeOnConnect()
        {
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            start("671", closedPort);
            next("DISCONNECT", _id);
            core("BELLAREL_SRV|671|READ_CFG");
            Assert.Contains("failed", next("SYSTEM_MESSAGE", _id).GetParam("param0"));
            core("BELLAREL_CNT|671.3|INIT|parent_id=671|address=3");
            core("BELLAREL_CNT|671.4|INIT|parent_id=671|address=4");

            core(string.Format("BELLAREL_SRV|671|SET_PARAMS|ip=127.0.0.1|port={0}|ping=1", port));
            accept();
            next("CONNECT", _id);
            Assert.Equal(3, typeRequest());
            Assert.Equal(4, typeRequest());
        }

        [Fact]
        public void ReadCfgCreatesAControllerWithItsInputsAndOutputs()
        {
            start("672", port);
            accept();
            next("CONNECT", _id);
            core("BELLAREL_SRV|672|READ_CFG");
            next("SYSTEM_MESSAGE", _id);
            Assert.Equal(0, typeRequest());
            send(2, 0, 0x201, 0, 2, 1);
            Assert.Equal(1, typeRequest());
            send(2, 1, 0x201, 0, 0, 0);
            var created = Enumerable.Range(0, 5).Select(i => _core.Next("CREATE_OBJECT")).ToList();
            Assert.Equal(new[] { "BELLAREL_CNT|672.0|672", "BELLAREL_INPUT|672.0.0|672.0", "BELLAREL_INPUT|672.0.1|672.0", "BELLAREL_OUTPUT|672.0.0|672.0", "BELLAREL_CNT|672.1|672" },
                created.Select(m => m.GetParam("objtype") + "|" + m.GetParam("objid") + "|" + m.GetParam("parent_id")));
        }

        [Fact]
        public void ATypedControllerReportsDiagnosticsLinkAndInputs()
        {
            start("673", port);
            accept();
            core("BELLAREL_CNT|673.5|INIT|parent_id=673|address=5");
            core("BELLAREL_INPUT|673.5.1|INIT|parent_id=673.5|address=1");
            core("BELLAREL_INPUT|673.5.2|INIT|parent_id=673.5|address=2");
            Assert.Equal(5, typeRequest());
            send(2, 5, 0x201, 0, 2, 0); // OmniTrax: tamper bits report supervision
            System.Threading.Thread.Sleep(300);

            send(4, BitConverter.GetBytes((ushort)5).Concat(BitConverter.GetBytes((ushort)10)).Concat(new byte[] { 1 }).ToArray());
            next("batteryfault", "673.5");
            send(4, BitConverter.GetBytes((ushort)5).Concat(BitConverter.GetBytes((ushort)10)).Concat(new byte[] { 0 }).ToArray());
            next("batteryfaultinactive", "673.5");
            send(3, new byte[] { 5, 0, 0, 1 });
            next("DISCONNECT", "673.5");
            next("SIDEAFAULT", "673.5");
            send(6, new byte[] { 5, 0, 1, 0, 2, 1, 0 });
            next("SUPERVISION", "673.5.1");
            next("SUPERVISION", "673.5.2");
            send(6, new byte[] { 5, 0, 2, 0, 1, 0, 0 });
            next("ALARM", "673.5.2");
        }

        /// <summary>Keeps the lines the driver traces.</summary>
        class TraceLines : TraceListener
        {
            public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();
            public override void Write(string message) { Lines.Add(message); }
            public override void WriteLine(string message) { Lines.Add(message); }
        }

        [Fact]
        public void AMalformedAddressEndsTheConnectLoopAndTheNextAddressConnects()
        {
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            var trace = new TraceLines();
            Trace.Listeners.Add(trace);
            try
            {
                start("676", closedPort);
                core(string.Format("BELLAREL_SRV|676|SET_PARAMS|ip=127.0.0.1x|port={0}|ping=1", closedPort));
                var deadline = DateTime.Now.AddSeconds(30);
                string line = null;
                while (line == null || !(line.StartsWith("Transport: start:") && line.Contains("IP address")))
                {
                    Assert.True(DateTime.Now < deadline, "the malformed address was not tried");
                    trace.Lines.TryTake(out line, 1000);
                }
                // the loop traces before it ends: a new address only starts a new loop once it has ended
                var transport = typeof(BellarelServer).GetField("_transport", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_root);
                Assert.True(((System.Threading.Thread)transport.GetType().GetField("_connect", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(transport)).Join(30000));
                core(string.Format("BELLAREL_SRV|676|SET_PARAMS|ip=127.0.0.1|port={0}|ping=1", port));
                accept();
            }
            finally { Trace.Listeners.Remove(trace); }
        }

        [Fact]
        public void ADiagnosticAlarmBeforeTheTypeIsKnownAsksTheTypeAgain()
        {
            start("674", port);
            accept();
            core("BELLAREL_CNT|674.6|INIT|parent_id=674|address=6");
            Assert.Equal(6, typeRequest());
            send(4, new byte[] { 6, 0, 10, 0, 1 });
            Assert.Equal(6, typeRequest());
            send(2, 6, 0x201, 0, 0, 0);
            System.Threading.Thread.Sleep(300);
            send(4, new byte[] { 6, 0, 11, 0, 1 });
            next("inputpowerfail", "674.6");
        }
    }
}
