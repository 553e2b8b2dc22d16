extern alias tortavio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using SharpHandlers;
using tortavio::tortavio.run.Intellect;
using TortavioController;
using Xunit;

namespace Tests.Tortavio
{
    /// <summary>The tortavio driver as Program joins it: the core's messages to its root, controllers (the stand-in) connecting to its server.</summary>
    [Collection("TreeBase")]
    public class TortavioTests : IDisposable, IMessageSender
    {
        const int Port = 6160;
        readonly List<Msg> _sent = new List<Msg>();
        readonly List<Controller> _controllers = new List<Controller>();
        readonly Root _root;

        public TortavioTests()
        {
            _root = new Root("1", (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(Root).Assembly.GetType("tortavio.run.Program").GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static)));
            _root.SetMessageSender(this);
            core("TORTAVIO|1|INIT|_ip_address=127.0.0.1|_ip_port=" + Port);
            wait("1", "SERVER_RUNNING", "127.0.0.1:" + Port);
            core("TORTAVIO_DEVICE|2|INIT|parent_id=1|_mac_address=00:11:22:33:44:55|analysis=1");
            core("TORTAVIO_DEVICE|3|INIT|parent_id=1|_mac_address=00-11-22-33-44-66");
            wait("2", "SET_STATE", "DISCONNECTED");
        }

        public void Dispose()
        {
            foreach (var c in _controllers) c.Command("drop");
            core("TORTAVIO|1|DELETE");
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        Controller connect(string mac, string version)
        {
            var controller = new Controller("127.0.0.1", Port, mac.Split('-').Select(b => Convert.ToByte(b, 16)).ToArray(), version);
            _controllers.Add(controller);
            controller.Start();
            return controller;
        }

        /// <summary>Waits (30 s at most) for a message not waited for yet: this action of this object, with this
        /// state (SET_STATE) or param0.</summary>
        Msg wait(string id, string action, string value = null, string param = null)
        {
            var until = DateTime.Now.AddSeconds(30);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(m => m.Action == action && (m.SourceId == id || m.GetParam("objid") == id) &&
                        (value == null || m.GetParam(param ?? (action == "SET_STATE" ? "state" : "param0")) == value));
                    if (found != null) { _sent.Remove(found); return found; }
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero),
                        string.Format("no {0} {1} {2}", id, action, value));
                }
        }

        [Fact]
        public void ControllersConnectAreListedAndDisconnect()
        {
            connect("00-11-22-33-44-55", "V1.5");
            var other = connect("00-11-22-33-44-66", "V2.0");
            wait("2", "CONNECTED", "V1.5");
            wait("3", "CONNECTED", "V2.0");
            // the list every 5 s names each connected controller once
            string[] list;
            do list = wait("1", "DEVICES").GetParam("list").Split(';'); while (list.Length < 2);
            Assert.Equal(new[] { "001122334455,V1.5,127.0.0.1", "001122334466,V2.0,127.0.0.1" }, list.OrderBy(x => x));
            // a controller that connects again before its old connection is dropped is listed once, and the lists go on
            connect("00-11-22-33-44-55", "V1.6");
            wait("2", "CONNECTED", "V1.6");
            lock (_sent) _sent.RemoveAll(m => m.Action == "DEVICES");
            Assert.Single(wait("1", "DEVICES").GetParam("list").Split(';'), x => x.StartsWith("001122334455"));
            // a controller no object names is reported on the root
            connect("00-11-22-33-44-77", "V3.0");
            wait("1", "SYSTEM_MESSAGE", "Found device: 001122334477");
            // an object made after the controller connected asks the server whether it is online
            core("TORTAVIO_DEVICE|4|INIT|parent_id=1|_mac_address=001122334477");
            wait("4", "SET_STATE", "CONNECTED");
            other.Command("drop");
            wait("3", "DISCONNECTED");
            wait("3", "SET_STATE", "DISCONNECTED");
            // the server moved to a busy port is refused
            var busy = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, Port + 1);
            busy.Start();
            try
            {
                core("TORTAVIO|1|SET_PARAMS|_ip_address=127.0.0.1|_ip_port=" + (Port + 1));
                wait("1", "SYSTEM_MESSAGE", "Request error: 127.0.0.1:" + (Port + 1));
            }
            finally { busy.Stop(); }
        }

        [Fact]
        public void CardsQrCodesAndRecordsReachTheDeviceObject()
        {
            var controller = connect("00-11-22-33-44-55", "V1.5");
            wait("2", "CONNECTED", "V1.5");
            controller.Command("garble");
            controller.Command("card 1 1001");
            Assert.Equal("1", wait("2", "BARCODE_READ", "1001", "_barcode").GetParam("reader"));
            controller.Command("qr PASS-0001");
            wait("2", "BARCODE_READ", "PASS-0001", "_barcode");
            controller.Command("records");
            Assert.Equal("1", wait("2", "BARCODE_READ", "1001", "_barcode").GetParam("event"));
            Assert.Equal("2", wait("2", "BARCODE_READ", "0", "_barcode").GetParam("event"));
        }

        [Fact]
        public void DoorAndClockCommandsAreAnswered()
        {
            connect("00-11-22-33-44-55", "V1.5");
            wait("2", "CONNECTED");
            core("TORTAVIO_DEVICE|2|OPEN");
            wait("2", "OPEN");
            wait("2", "SET_STATE", "OPEN");
            core("TORTAVIO_DEVICE|2|CLOSE");
            wait("2", "CLOSED");
            wait("2", "SET_STATE", "CLOSED");
            core("TORTAVIO_DEVICE|2|SET_TIME");
            wait("2", "SYSTEM_MESSAGE", "Time set");
            core("TORTAVIO_DEVICE|2|GET_TIME");
            var time = DateTime.Parse(wait("2", "SYSTEM_MESSAGE").GetParam("param0").Substring("Get time: ".Length));
            Assert.True(Math.Abs((time - DateTime.Now).TotalSeconds) < 60);
            // a command to a controller that is not connected goes nowhere
            core("TORTAVIO_DEVICE|3|OPEN");
            lock (_sent) Assert.DoesNotContain(_sent, m => m.SourceId == "3" && m.Action == "OPEN");
        }
    }
}
