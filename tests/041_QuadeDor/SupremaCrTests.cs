using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;
using Suprema;
using SupremaSdk;
using Xunit;

namespace Tests.SupremaCr
{
    /// <summary>The SUPREMA_CR driver as Program makes it, with the simulated scanner on loopback.</summary>
    [Collection("TreeBase")]
    public class SupremaCrTests : IDisposable
    {
        readonly CoreProbe _core = new CoreProbe();
        readonly SimulatedScanner _scanner = new SimulatedScanner { Log = s => { } };
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        readonly TreeBase _root;

        public SupremaCrTests()
        {
            _listener.Start();
            UFScannerManager.Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(() => { try { _scanner.Serve(_listener); } catch (SocketException) { } }) { IsBackground = true }.Start();
            var type = Type.GetType("QuadeDor.suprema_cr_run.IntellectObjects.SupremaCr, QuadeDor.suprema_cr_run");
            _root = (TreeBase)Activator.CreateInstance(type, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new object[] { "1", (CreateChildDelegate)(m => { throw new InvalidOperationException("Bad tree structure"); }) }, null);
            _root.SetMessageSender(_core);
            core("SUPREMA_CR|1|INIT|_security_level=4");
            core("SUPREMA_CR|1|EXT_SESSION_START|ext_session=s1");
            _core.Next("PEXT_SESSION_ACCEPTED");
        }

        public void Dispose() { _root.Release(); _listener.Stop(); }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        void capture(string guid) { core("SUPREMA_CR|1|PEXT_FINGERPRINTS_CAPTURE|ext_session=s1|capture_mode=0|quality=60|operation_session_guid=" + guid); }

        [Fact]
        public void CaptureWaitsForTheQualityAndSendsTemplateAndImage()
        {
            _scanner.Operate("finger thumb 40");
            capture("g1");
            Thread.Sleep(500);
            _scanner.Operate("finger thumb 75");
            var msg = _core.Next("PEXT_FINGERPRINTS_CAPTURE_SUCCESS");
            Assert.Equal(new[] { "g1", "1", "0", "75" }, new[] { msg.GetParam("operation_session_guid"), msg.GetParam("count"), msg.GetParam("finger_type.0"), msg.GetParam("quality.0") });
            Assert.Equal(384, Convert.FromBase64String(msg.GetParam("template.0")).Length);
            Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(msg.GetParam("image.0")), 0, 2));
        }

        [Fact]
        public void VerificationGivesResultAndScorePerPair()
        {
            string a = Convert.ToBase64String(new byte[384]), b = Convert.ToBase64String(Enumerable.Repeat((byte)1, 384).ToArray());
            core("SUPREMA_CR|1|PEXT_FINGERPRINTS_VERIFICATION|ext_session=s1|operation_session_guid=g2|count=2|template1.0=" + a + "|template2.0=" + a + "|template1.1=" + a + "|template2.1=" + b);
            var msg = _core.Next("PEXT_FINGERPRINTS_VERIFICATION_SUCCESS");
            Assert.Equal(new[] { "2", "1", "1", "0", "0" }, new[] { msg.GetParam("count"), msg.GetParam("match_result.0"), msg.GetParam("match_score.0"), msg.GetParam("match_result.1"), msg.GetParam("match_score.1") });
        }

        [Fact]
        public void ASecondSessionIsRejectedUntilTheFirstEnds()
        {
            core("SUPREMA_CR|1|EXT_SESSION_START|ext_session=s2");
            Assert.Equal("s2", _core.Next("PEXT_SESSION_REJECTED").GetParam("ext_session"));
            core("SUPREMA_CR|1|EXT_SESSION_END|ext_session=s1");
            core("SUPREMA_CR|1|EXT_SESSION_START|ext_session=s3");
            Assert.Equal("s3", _core.Next("PEXT_SESSION_ACCEPTED").GetParam("ext_session"));
        }

        [Fact]
        public void CaptureFailsWithoutAScannerAndAfterDisable()
        {
            _listener.Stop();
            UFScannerManager.Port = 1;
            capture("g3");
            Assert.Equal("The scanner is not found", _core.Next("PEXT_FINGERPRINTS_CAPTURE_FAIL").GetParam("error"));
            core("SUPREMA_CR|1|DISABLE_OBJ");
            capture("g4");
            Assert.Equal("The scanner framework has not been initialized yet (-202)", _core.Next("PEXT_FINGERPRINTS_CAPTURE_FAIL").GetParam("error"));
        }

        [Fact]
        public void BadTemplateOrCaptureModeFails()
        {
            core("SUPREMA_CR|1|PEXT_FINGERPRINTS_VERIFICATION|ext_session=s1|operation_session_guid=g5|count=1|template1.0=%%|template2.0=AAAA");
            Assert.Equal("The fingerprint data has a wrong format", _core.Next("PEXT_FINGERPRINTS_VERIFICATION_FAIL").GetParam("error"));
            core("SUPREMA_CR|1|PEXT_FINGERPRINTS_CAPTURE|ext_session=s1|capture_mode=1|operation_session_guid=g6");
            Assert.Equal("Not supported function (-111)", _core.Next("PEXT_FINGERPRINTS_CAPTURE_FAIL").GetParam("error"));
        }
    }
}
