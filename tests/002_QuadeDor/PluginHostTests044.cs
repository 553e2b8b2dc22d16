using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using QuadeDor;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.AccountManager
{
    /// <summary>044's enrolment through 002's loader and connector, on the scanner stand-in (stubs/ZkFpScanner).</summary>
    public partial class PluginHostTests
    {
        [Fact]
        public void ZkScannerEnrolsTwoFingersAndRefusesAPrintAlreadyEnrolled()
        {
            var finger = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("ZKFP_FINGER", finger);
            try
            {
                var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("ZK_FP_READER"));
                var prms = new Dictionary<string, object>();
                using (var run = new PluginWindow(() => ext.ProcessExtension(personData("ZK_FP_READER", "1"), ref prms)))
                {
                    var form = window(run, "FPCaptureForm");
                    Func<string, bool> shown = text => (bool)form.Invoke(new Func<bool>(() => all(form).OfType<Label>().Any(l => l.Text == text)));
                    Action<int, byte> capture = (slot, gray) =>
                    {
                        File.WriteAllBytes(finger, Enumerable.Repeat(gray, 64).ToArray());
                        form.BeginInvoke(new Action(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(form.Controls.Find("captureButton", true)[slot], new object[] { EventArgs.Empty })));
                    };
                    Until(() => shown("Initialized:  , S/N ZKSTANDIN01"));
                    capture(0, 40);
                    Until(() => shown("Registered"));
                    capture(1, 40);                                  // the same finger again
                    Until(() => shown("Found: this print is already enrolled as finger 0 (score 100)"));
                    capture(1, 200);
                    Until(() => shown("Registered"));
                    // laid out again at each capture, the window still fits on the screen
                    var size = (System.Drawing.Size)form.Invoke(new Func<System.Drawing.Size>(() => form.Size));
                    Assert.True(Screen.PrimaryScreen.WorkingArea.Height >= size.Height && Screen.PrimaryScreen.WorkingArea.Width >= size.Width, size.ToString());
                    form.BeginInvoke(new Action(() => all(form).OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick()));
                    Assert.True((bool)run.Done());
                }
                var fingers = JArray.Parse((string)prms["zk_fingerprints"]);
                Assert.Equal(new[] { "ZKSTANDIN01", "ZKSTANDIN01" }, fingers.Take(2).Select(f => (string)f["ReaderSerial"]));
                Assert.All(fingers.Skip(2), f => Assert.Equal(JTokenType.Null, f.Type));
                Assert.NotEqual((string)fingers[0]["FingerData"], (string)fingers[1]["FingerData"]);
                Assert.Equal("ZKSTANDIN01", prms["serial_number"]);
            }
            finally { Environment.SetEnvironmentVariable("ZKFP_FINGER", null); File.Delete(finger); }
        }
    }
}
