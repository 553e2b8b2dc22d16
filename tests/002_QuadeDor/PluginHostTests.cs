using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using DRAREREX.Misc;
using QuadeDor;
using QuadeDor.Objects;
using JaldeRen;
using Xunit;
using static Tests.PluginWindow;

namespace Tests.AccountManager
{
    /// <summary>
    /// The plug-ins as 002 hosts them: its loader picks each *.amextlib beside the program, and a
    /// job runs through 002's own connector (CoreConnectorImpl, ExtentionData) to the core stand-in,
    /// which answers on its input as the core does (PEXT_MESSAGE with the session guid).
    /// </summary>
    [Collection("TreeBase")]
    public partial class PluginHostTests : IDisposable
    {
        readonly Process _core;
        readonly List<string> _coreOut = new List<string>();
        static Root _root;

        public PluginHostTests()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            _core = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --data \"{2}\"",
                Path.Combine(dir, "Core.exe"), CoreWorker.CorePort, Path.Combine(dir, "002_data.txt")))
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            _core.OutputDataReceived += (s, e) => { lock (_coreOut) { _coreOut.Add(e.Data ?? ""); Monitor.PulseAll(_coreOut); } };
            _core.BeginOutputReadLine();
            coreLine(l => l.StartsWith("core stand-in listening"));
            // the worker links one root a process: a new one for this core stand-in
            typeof(CoreWorker).GetField("_messageRouter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(CoreWorker.Instance, null);
            _root = new Root("1", (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(AmAppContext).GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static)));
            var initialized = new ManualResetEventSlim();
            _root.Initialized += delegate { initialized.Set(); };
            CoreWorker.Instance.BeginWork(WorkCommand.Load, _root);
            _core.StandardInput.WriteLine("AM|1|INIT|name=AM|operator_id=1|departments_add=1|users_add=1|control_readers=1");
            Assert.True(initialized.Wait(20000), "the root was not initialized");
        }

        public void Dispose()
        {
            typeof(CoreWorker).GetField("_messageRouter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(CoreWorker.Instance, null);
            _core.Kill();
            _core.WaitForExit();
            _core.Dispose();
        }

        string coreLine(Func<string, bool> match)
        {
            var end = DateTime.Now.AddSeconds(20);
            lock (_coreOut)
                while (true)
                {
                    var line = _coreOut.FirstOrDefault(match);
                    if (line != null) return line;
                    var left = end - DateTime.Now;
                    Assert.True(left > TimeSpan.Zero, "core stand-in printed no such line:\n" + string.Join("\n", _coreOut));
                    Monitor.Wait(_coreOut, left);
                }
        }

        /// <summary>What the plug-in sent with this action, as the core got it.</summary>
        Msg sent(string action) => new Msg(coreLine(l => l.StartsWith("<- ") && new Msg(l.Substring(3)).Action == action).Substring(3));

        /// <summary>The core's answer to a plug-in's session, routed as 002's root and connector expect.</summary>
        void answer(Msg request, string action, string fields) =>
            _core.StandardInput.WriteLine("AM|1|PEXT_MESSAGE|pext_session_guid=" + request.GetParam("pext_session_guid") + "|pext_action=" + action + fields);

        static Form window(PluginWindow run, string typeName)
        {
            Form form = null;
            Until(() => run.Error != null || (form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == typeName)) != null && form.IsHandleCreated);
            Assert.Null(run.Error);
            return form;
        }

        static ExtentionData personData(string readerType, string readerId) =>
            new ExtentionData(new CoreConnectorImpl(CoreSingleton.Get().Root, readerType, readerId), CoreSingleton.Get().Storage.Persons.Single(p => p.CoreId == "2"));

        [Fact]
        public void LoaderFindsEveryPluginBesideTheProgram()
        {
            var core = CoreSingleton.Get();
            var loaded = core.PersonExtentions.Cast<object>().Concat(core.CardReaderExtentions).Concat(core.CardManagerExtentions)
                .Concat(core.CustomIdentifierExtentions).Concat(core.ParamExtentions).Select(e => e.GetType().Assembly.GetName().Name).Distinct();
            Assert.Equal(new[] { "ExtensionLib.Draromex", "ExtensionLib.RalsalioLite_ext_lib", "ExtensionLib.obsavan", "ExtensionLib.torlarel", "ExtensionLib.torlarel2", "ExtensionLib.veldedor",
                "ExtensionLib.zk", "ExtentionLib", "SolveTra", "common.readers.amext", "dralaria.dralaria_extlib" }, loaded.OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void FingerprintPluginAsksTheCoreForTheStoredFingersAndAddsACapture()
        {
            var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("BSVEINS_BS4"));
            var prms = new Dictionary<string, object>();
            using (var run = new PluginWindow(() => ext.ProcessExtension(personData("BSVEINS_BS4", "3"), ref prms)))
            {
                var main = window(run, "MainExtensionForm");
                var ask = sent("GET_PERSON_FINGERS");
                Assert.Equal("2", ask.GetParam("person_id"));
                answer(ask, "GET_PERSON_FINGERS", "|torlarel2_fingerprint=" + Convert.ToBase64String(Encoding.ASCII.GetBytes("<root><fingerprint>T1</fingerprint></root>")) + "|quality=60");
                Until(() => Text(main, "infoLabel") == "Total templates: 1");

                Click(main, "addFingerButton");
                var capture = window(run, "QuadeDorForm");
                var start = sent("START_CAPTURE_FINGER");
                Assert.Equal("1", start.GetParam("pext_redirect"));
                answer(start, "SESSION_FINGER_DATA", "|finger_template=T2|finger_quality=77");
                Until(() => Enabled(capture, "okButton"));
                Click(capture, "okButton");
                Until(() => Text(main, "infoLabel") == "Total templates: 2");
                Click(main, "okButton");
                Assert.True((bool)run.Done());
                Assert.Equal(2, prms["torlarel2_fingerprint_info"]);
            }
        }

        [Fact]
        public void FaceEditorGetsThePersonsFacesFromTheController()
        {
            var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("ZALRIFEN_HOST"));
            var prms = new Dictionary<string, object>();
            using (var run = new PluginWindow(() => ext.ProcessExtension(personData("ZALRIFEN_HOST", "4"), ref prms)))
            {
                var ask = sent("PEXT_FACES_GET_DATA");
                Assert.Equal("2", ask.GetParam("person_id"));
                answer(ask, "PEXT_FACES_GET_DATA", "|operation_session_guid=" + Guid.NewGuid() + "|zalrifen_faces=[]");  // another session's answer: still waiting
                answer(ask, "PEXT_FACES_GET_DATA", "|operation_session_guid=" + ask.GetParam("operation_session_guid") + "|zalrifen_faces=[]");
                var edit = window(run, "FaceEditForm");
                Click(edit, "_addButton");
                var capture = window(run, "FaceCaptureForm");
                Click(capture, "_captureButton");
                var start = sent("PEXT_FACES_CAPTURE");
                answer(start, "PEXT_FACES_CAPTURE_SUCCESS", "|operation_session_guid=" + start.GetParam("operation_session_guid") + "|count=1|template.0=AQID");
                Until(() => Enabled(capture, "_okButton"));
                Click(capture, "_okButton");
                Until(() => !(bool)edit.Invoke(new Func<bool>(() => capture.Visible)));
                Click(edit, "_okButton");
                Assert.True((bool)run.Done());
                Assert.Equal(1, prms["zalrifen_faces_count"]);
            }
        }

        [Fact]
        public void QrPassPluginListsTheDevicesOfItsTreeRequest()
        {
            var ext = CoreSingleton.Get().PersonExtentions.Single(e => e.SuitableReaders.Contains("TORTAVIO_DEVICE"));
            var prms = new Dictionary<string, object>();
            using (var run = new PluginWindow(() => ext.ProcessExtension(personData("TORTAVIO_DEVICE", "1"), ref prms)))
            {
                var form = window(run, "QrCodeForm");
                var ask = sent("TREE_REQUEST");
                Func<string, string, string> tree = (guid, children) => "AM|1|TREE_RESULT|pext_session_guid=" + guid + "|tree=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "<TreeResult success=\"true\" requestedType=\"TORTAVIO_DEVICE\">" + children + "</TreeResult>"));
                Func<string, string, string> device = (name, mac) => "<Child type=\"TORTAVIO_DEVICE\" id=\"" + name + "\" name=\"" + name + "\"><Param name=\"_mac_address\" value=\"" + mac + "\"/></Child>";
                _core.StandardInput.WriteLine(tree(Guid.NewGuid().ToString("B"), device("Other", "00:11:22:00:00:01")));  // another session's tree
                _core.StandardInput.WriteLine(tree(ask.GetParam("pext_session_guid"), device("Gate", "00:11:22:AA:BB:CC") + device("Door", "00:11:22:DD:EE:FF")));
                var devices = (CheckedListBox)form.Invoke(new Func<Control>(() => form.Controls.OfType<CheckedListBox>().Single()));
                Until(() => (int)form.Invoke(new Func<int>(() => devices.Items.Count)) == 2);
                Assert.Equal(new[] { "Gate", "Door" }, (string[])form.Invoke(new Func<string[]>(() => devices.Items.Cast<string>().ToArray())));
            }
        }

        [Fact]
        public void CardWriterTakesTheCounterFromTheCore()
        {
            var card = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("IM1100U_CARD", card);
            try
            {
                var ext = CoreSingleton.Get().CardReaderExtentions.Single(e => e.SuitableReaders.Contains("DRAROMEX"));
                using (var run = new PluginWindow(() => ext.ProcessExtension(personData("DRAROMEX", "1"))))
                {
                    var form = window(run, "MainExtentionForm");
                    var ask = sent("UPDATE_COUNTER");
                    answer(ask, "UPDATE_COUNTER", "|USERS_CARD=|draromex_counter=543001");
                    Until(() => Text(form, "textBoxDataW") == "0000543001000000");
                    Click(form, "WriteCardBlockButton");
                    Until(() => Text(form, "textBoxLog").Contains("Card block written: 0000543001000000"));
                    Click(form, "DoneButton");
                    Assert.Equal("543001", ((AM.Extension.Model.ReadCardData)run.Done()).CardCode);
                }
            }
            finally { Environment.SetEnvironmentVariable("IM1100U_CARD", null); File.Delete(card); }
        }
    }
}
