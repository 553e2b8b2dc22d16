extern alias Fentador;
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using DRAREREX.Misc;
using FentadorPanel;
using Fentador::QuadeDor;
using JaldeRen;
using Xunit;

namespace Tests.Fentador
{
    /// <summary>The FENTADOR driver as Program joins it: the core's messages in, the panel stand-in on 127.0.0.1:10005.</summary>
    [Collection("TreeBase")]
    public class FentadorTests : IDisposable
    {
        static int s_run;
        readonly CoreProbe _core = new CoreProbe();
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 10005);
        readonly Panel _panel = new Panel { Print = s => { } };
        readonly GalaxyPanel _root;
        readonly string _id = "46" + Interlocked.Increment(ref s_run);

        /// <summary>Group 1, RIO 100 with zone 1001 and output 1001; persons written dynamically.</summary>
        public FentadorTests()
        {
            var events = new TcpListener(IPAddress.Loopback, 0);
            events.Start();
            _panel.EventsPort = ((IPEndPoint)events.LocalEndpoint).Port;
            events.Stop();
            // Mono may free the last test's panel port a moment after its Stop (its accept thread still
            // blocked there): wait for the port within bounds
            for (int i = 0; ; i++) try { _listener.Start(); break; } catch (SocketException) when (i < 300) { Thread.Sleep(100); }
            new Thread(() => _panel.Serve(_listener)) { IsBackground = true }.Start();
            var program = typeof(GalaxyPanel).Assembly.GetType("QuadeDor.Program");
            SprParser.Init(new Dictionary<int, string> { { 13, "comment" } });
            SprParser.InitReaderTypes("FENTADOR_GROUP");
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                program.GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            // the panel's card store lives beside the driver and outlives a run: this id starts empty
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(GalaxyPanel).Assembly.Location), "Glx2Store(FENTADOR," + _id + ").cdb"));
            _root = new GalaxyPanel(_id, creator);
            _root.SetMessageSender(_core);
            core("FENTADOR|" + _id + "|INIT|guid=test|connection_type=1|galaxy_address=127.0.0.1|event_address=127.0.0.1|event_port=" + _panel.EventsPort +
                "|remote_code=1234|timeout=2000|galaxy_type=0|language=0|sia_level=3|acs_dynamic=1|version=6");
            core("FENTADOR_GROUP|" + _id + ".1|INIT|parent_id=" + _id + "|address=1|name=Hall");
            core("FENTADOR_RIO|" + _id + ".2|INIT|parent_id=" + _id + "|address=100");
            core("FENTADOR_RIO_ZONE|" + _id + ".3|INIT|parent_id=" + _id + ".2|address=1");
            core("FENTADOR_RIO_OUTPUT|" + _id + ".4|INIT|parent_id=" + _id + ".2|address=1");
            Assert.Equal("GALAXY-520 v6.2", _core.Next("LINK_OK").GetParam("param0"));
            Assert.Equal("OFF", state(".4"));
        }

        public void Dispose() { _root.Release(); _listener.Stop(); }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        string state(string child) { Msg m; do m = _core.Next("SET_STATE"); while (m.GetParam("objid") != _id + child); return m.GetParam("state"); }

        Msg next(string action, string child) { Msg m; do m = _core.Next(action); while (m.SourceId != _id + child); return m; }

        [Fact]
        public void GroupSetIsCommandedAndComesBackAsEventAndState()
        {
            core("FENTADOR_GROUP|" + _id + ".1|MAKE_SET|react_description=Set");
            // The panel pushes CL on its own events connection, so it can come before the command's
            // answer or after the next poll's SET_STATE; the answer and the state come in this order.
            Msg done = null, cl = null, set = null;
            while (done == null || cl == null || set == null)
            {
                var m = _core.Next("SYSTEM_MESSAGE", "CL", "SET_STATE");
                if (m.Action == "CL" && m.SourceId == _id) cl = m;
                else if (m.Action == "SYSTEM_MESSAGE" && m.SourceId == _id + ".1") done = m;
                else if (m.Action == "SET_STATE" && m.GetParam("objid") == _id + ".1" && done != null && set == null) set = m;
            }
            Assert.Equal("Done. Set. (Administrator)", done.GetParam("param0"));
            Assert.Equal("FULLSETGroup Hall", cl.GetParam("param0"));
            Assert.Equal("SET", set.GetParam("state"));
        }

        [Fact]
        public void ZoneOmitAndAlarmFromThePanel()
        {
            core("FENTADOR_RIO_ZONE|" + _id + ".3|OMIT");
            Assert.Equal("OMIT|CLOSE", state(".3"));
            _panel.Operate("zone 1001 alarm");
            Assert.Equal("INTRUDER", next("BA", ".3").GetParam("param0"));
        }

        [Fact]
        public void OutputOnForATimeSwitchesBackByTheTimer()
        {
            // The timer runs from the command's queueing: 5 s leave a loaded poll loop time to report ON.
            core("FENTADOR_RIO_OUTPUT|" + _id + ".4|ON_TIME|switch_time=5");
            Assert.Equal("ON", state(".4"));
            Assert.Equal("Done. Output switched by timer", next("SYSTEM_MESSAGE", ".4").GetParam("param0"));
            Assert.Equal("OFF", state(".4"));
        }

        [Fact]
        public void PersonsAreWrittenDynamicallyAndAllAtOnce()
        {
            core("FENTADOR|" + _id + "|SETUP_LEVEL|level=3|READER.reader_id.count=1|READER.reader_type.0=FENTADOR_GROUP|READER.reader_id.0=" + _id + ".1|READER.time_zone.0=*");
            core("FENTADOR|" + _id + "|SETUP_PERSON|person_id=7|name=Ann|card=123456|level_id=3");
            Assert.Equal("Person 7 added", next("SYSTEM_MESSAGE", "").GetParam("param0"));
            Assert.Contains("7", Encoding.ASCII.GetString(_panel.Users[1]));
            core("FENTADOR|" + _id + "|WRITE_PERSONS");
            Assert.Equal("Done. Writing 1 users", next("SYSTEM_MESSAGE", "").GetParam("param0"));
            Assert.Equal("Done. Users written", next("SYSTEM_MESSAGE", "").GetParam("param0"));
            Assert.Equal(96, _panel.Users.Count);
        }

        [Fact]
        public void LidTamperIsThePanelsStateUntilHandled()
        {
            _panel.Operate("event TA1 LIDTAMP");
            Assert.Equal("NORM|TAMPER", state(""));
            core("FENTADOR|" + _id + "|HANDLE_ALARM");
            Assert.Equal("NORM", state(""));
        }

        [Fact]
        public void EventsTheDriverCannotPlaceAreReportedAsSuch()
        {
            _panel.Operate("event BA1001 NOSUCH");
            Assert.Equal("BA", _core.Next("UNKNWN_SIA_EVENT").GetParam("sia_name"));
            _panel.Operate("event BA2001 INTRUDER");
            Assert.Equal("2001", _core.Next("UNREF_SIA_EVENT").GetParam("sia_zone"));
        }

        [Fact]
        public void AWrongRemoteCodeLosesTheLink()
        {
            core("FENTADOR|" + _id + "|SEND_TIME|react_description=Time");
            Assert.Equal("Done. Time", next("SYSTEM_MESSAGE", "").GetParam("param0"));
            _panel.RemoteCode = "9999";
            Assert.Equal("LOST", state(""));
            // LOST is sent just before the transport marks itself offline.
            for (int i = 0; i < 600 && _root.IsOnline; i++) Thread.Sleep(50);
            core("FENTADOR|" + _id + "|TEST_CONNECTION");
            Assert.Equal("Connection test failed", next("SYSTEM_MESSAGE", "").GetParam("param0"));
        }

        [Fact]
        public void AnAnswerCutInTwoIsJoined()
        {
            _panel.Split = true;
            core("FENTADOR|" + _id + "|SEND_TIME|react_description=Time");
            Assert.Equal("Done. Time", next("SYSTEM_MESSAGE", "").GetParam("param0"));
        }

        [Fact]
        public void AnEventWithAShortTextStillReachesItsZone()
        {
            using (var client = new TcpClient("127.0.0.1", _panel.EventsPort))
            {
                var stream = client.GetStream();
                foreach (var packet in new[] { frame('N', "ti12:00/BA1001"), frame('A', " INTRUDER") })
                {
                    stream.Write(packet, 0, packet.Length);
                    stream.Read(new byte[3], 0, 3);
                }
            }
            Assert.Equal("INTRUDER", next("BA", ".3").GetParam("param0"));
        }

        static byte[] frame(char type, string text)
        {
            var raw = new List<byte> { (byte)text.Length, (byte)type };
            raw.AddRange(Encoding.ASCII.GetBytes(text));
            byte sum = 0xFF;
            foreach (var b in raw) sum ^= b;
            raw.Add(sum);
            return raw.ToArray();
        }
    }
}
