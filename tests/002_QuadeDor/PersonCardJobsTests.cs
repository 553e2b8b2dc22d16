using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor;
using QuadeDor.GUI;
using QuadeDor.StorageObjects;
using Xunit;

namespace Tests.AccountManager
{
    /// <summary>
    /// The person card's peripheral jobs (002): its photo from a file and the camera, the crop, the
    /// face check, passport recognition and reports, with the root loaded from the core stand-in's
    /// data service and a probe for what goes to the core. The card runs modal on its own UI thread,
    /// as PersonView opens it; a test clicks its buttons and works the windows they open.
    /// </summary>
    [Collection("TreeBase")]
    public class PersonCardJobsTests : IDisposable
    {
        readonly Process _core;
        readonly string _dir = Path.Combine(Path.GetTempPath(), "002-card-" + Guid.NewGuid().ToString("N"));
        readonly CoreProbe _probe = new CoreProbe();
        readonly QuadeDor.Objects.Root _root;
        Thread _ui;
        PersonModifyForm _card;
        Exception _uiError;

        public PersonCardJobsTests()
        {
            Directory.CreateDirectory(_dir);
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            _core = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --data \"{2}\"",
                Path.Combine(bin, "Core.exe"), CoreWorker.CorePort, Path.Combine(bin, "002_data.txt")))
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            var listening = new ManualResetEventSlim();
            _core.OutputDataReceived += (s, e) => { if ((e.Data ?? "").StartsWith("core stand-in listening")) listening.Set(); };
            _core.BeginOutputReadLine();
            Assert.True(listening.Wait(20000), "no core stand-in");

            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(AmAppContext).GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            _root = new QuadeDor.Objects.Root("1", creator);
            _root.SetMessageSender(_probe);
            var init = new Msg("AM|1|INIT|name=AM|operator_id=1|firserver_host=127.0.0.1|firserver_id=1|firserver_port=6002|control_readers=1|db_data=Data Source=127.0.0.1");
            _root.OnMessage(ref init);
            try { _root.SetStorage(new DataConnector().Work(null, true).Result); }
            catch { _core.Kill(); throw; }
        }

        public void Dispose()
        {
            if (_ui != null && _ui.IsAlive)
            {
                // the innermost window first: the card closes once the dialog or box over it has ended its modal loop
                foreach (var f in Application.OpenForms.Cast<Form>().Reverse().ToList())
                    f.BeginInvoke(new Action(f.Close));
                _ui.Join(20000);
            }
            _core.Kill();
            _core.WaitForExit();
            _core.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>Opens Anna's card modal on a UI thread, as the persons view does.</summary>
        void openCard()
        {
            var person = _root.GetStorage().Persons.Single(p => p.CoreId == "1");
            _ui = new Thread(() =>
            {
                try { _card = new PersonModifyForm(person, null, null); _card.ShowDialog(); }
                catch (Exception e) { _uiError = e; }
            });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
            until(() => _uiError != null || _card != null && _card.IsHandleCreated);
            Assert.Null(_uiError);
        }

        static T window<T>(Func<Form, bool> match = null) where T : Form
        {
            Form form = null;
            until(() => (form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f is T && (match == null || match(f)))) != null && form.IsHandleCreated);
            return (T)form;
        }

        static Form windowNamed(string typeName)
        {
            Form form = null;
            for (var end = DateTime.Now.AddSeconds(20); DateTime.Now < end; Thread.Sleep(50))
                if ((form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name.Contains(typeName))) != null && form.Visible) return form;
            throw new Exception("open: " + string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.GetType().FullName)));
        }

        static void until(Func<bool> done)
        {
            for (var end = DateTime.Now.AddSeconds(20); DateTime.Now < end && !done(); Thread.Sleep(50)) { }
            Assert.True(done());
        }

        static object field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static T onUi<T>(Control c, Func<T> f) => (T)c.Invoke(f);

        /// <summary>Clicks a button as the user does (queued: a click may open a modal window).</summary>
        static void click(Form form, string name) => form.BeginInvoke(new Action(() =>
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke((Control)field(form, name), new object[] { EventArgs.Empty })));

        /// <summary>Picks a file in the open-file dialog that the click brought up.</summary>
        internal static void pickFile(string path)
        {
            var dlg = windowNamed("DialogForm");
            dlg.BeginInvoke(new Action(() =>
            {
                var all = new List<Control>();
                Action<Control> walk = null;
                walk = c => { all.Add(c); foreach (Control k in c.Controls) walk(k); };
                walk(dlg);
                // Mono's dialog form: its owner's file-name box; the folder first, as the dialog may stand
                // in a virtual folder (Desktop://, kept in ~/.mono/mwf_config) where a full path is not taken
                var owner = dlg.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                var name = (ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
                var open = all.OfType<Button>().First(b => b.Text == "Open");
                name.Text = Path.GetDirectoryName(path);
                open.PerformClick();
                name.Text = Path.GetFileName(path);
                open.PerformClick();
            }));
        }

        string image(string name, int w, int h)
        {
            var path = Path.Combine(_dir, name);
            using (var bmp = new Bitmap(w, h))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(System.Drawing.Color.White);
                g.FillEllipse(Brushes.Black, w / 4, h / 4, w / 2, h / 2);
                bmp.Save(path, ImageFormat.Png);
            }
            return path;
        }

        static Image photoOf(Msg sendFile) => Image.FromStream(new MemoryStream(Convert.FromBase64String(sendFile.GetParam("source"))));

        [Fact]
        public void PhotoFromFileIsCroppedAndSavedToTheCore()
        {
            openCard();
            click(_card, "_photoFromFileButton");
            pickFile(image("photo.png", 400, 300));
            until(() => onUi(_card, () => ((Image)field(_card, "_intialImage"))?.Width == 400));

            click(_card, "_photoCropButton");
            var crop = window<PhotoCropForm>();
            crop.Invoke(new Action(() =>
            {
                var scale = (float)crop.ClientSize.Width / 400;
                foreach (var step in new[] { "onFormMouseDown", "onFormMouseMove", "onFormMouseUp" })
                    crop.GetType().GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(crop, new object[] { crop,
                        new MouseEventArgs(MouseButtons.Left, 1, (int)((step == "onFormMouseDown" ? 100 : 300) * scale), (int)((step == "onFormMouseDown" ? 50 : 250) * scale), 0) });
            }));
            crop.BeginInvoke(new Action(() => crop.GetType().GetMethod("onFrameLabelMenuCrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(crop, new object[] { crop, EventArgs.Empty })));
            until(() => onUi(_card, () => ((Image)field(_card, "_intialImage"))?.Width != 400));

            click(_card, "_personSaveButton");
            var sent = _probe.Next("SEND_FILE");
            Assert.Equal("1", sent.GetParam("person_id"));
            using (var photo = photoOf(sent))
            {
                Assert.InRange(photo.Width, 150, 250);
                Assert.InRange(photo.Height, 150, 250);
            }
        }

        [Fact]
        public void PhotoFromTheCameraIsSavedToTheCore()
        {
            var frame = image("frame.png", 320, 240);
            Environment.SetEnvironmentVariable("CAMMONITOR_FRAME", frame);
            openCard();
            click(_card, "_photoFromCameraButton");
            var ask = _probe.Next("GET_CAMS_OPTIONS");
            Assert.Equal("1", ask.SourceId);
            var cams = new Msg("AM|1|CAMS_OPTIONS|cam.count=1|cam.0.id=2|cam.0.address=127.0.0.1|cam.0.name=Entrance|cam.0.stream=0|cam.0.compress=0");
            _root.OnMessage(ref cams);

            var cam = (PersonCamPhotoForm)windowNamed("PersonCamPhotoForm");
            until(() => onUi(cam, () => ((Control)field(cam, "captureButton")).Enabled));
            click(cam, "captureButton");
            until(() => onUi(cam, () => ((Control)field(cam, "saveButton")).Enabled));
            click(cam, "saveButton");
            until(() => onUi(_card, () => ((Image)field(_card, "_intialImage"))?.Width == 320));

            click(_card, "_personSaveButton");
            using (var photo = photoOf(_probe.Next("SEND_FILE")))
                Assert.Equal(new Size(320, 240), photo.Size);
        }

        [Fact]
        public void CardReadOnTheReaderIsAddedAndKeepsThePersonnelNumber()
        {
            openCard();
            click(_card, "_cardFromReaderButton");
            var read = window<PersonReadCardForm>();
            // the reader last used starts reading at once when the form loads (its list filled)
            until(() => onUi(read, () => ((ComboBox)field(read, "controlReaderCombo")).Items.Count > 0));
            if (!onUi(read, () => (bool)field(read, "_readInProgress"))) click(read, "beginReadButton");
            Assert.Equal("1", _probe.Next("BEGIN_READ_CARD").GetParam("reader_id"));
            var card = new Msg("AM|1|CARD_READ|reader_type=VELDEDOR_CARD_GEN|reader_id=1|facility=7|card=200");
            _root.OnMessage(ref card);
            var person = (Person)field(_card, "_person");
            until(() => onUi(_card, () => person.Cards.Any(c => c.CardCode == "200")));

            click(_card, "_personSaveButton");
            until(() => !_ui.IsAlive);
            // what the persons view sends in its UPDATE_OBJECT
            Assert.Equal("101", _card.GetResult().GetDatabaseParams()["tabnum"]);
        }

        [Fact]
        public void CardNumberOverTheFormatIsRefusedOnSave()
        {
            // the core gives Anna a card number over the AM object's format (0..255)
            var update = new Msg("CORE||UPDATE_OBJECT|objtype=PERSON|objid=1|guid=0f000000-0000-0000-0000-000000000001|name=Anna|surname=Berg|parent_id=1|level_id=1|tabnum=101|facility_code=7|card=300");
            _root.OnMessage(ref update);
            openCard();
            click(_card, "_personSaveButton");
            var refused = windowNamed("MessageBoxForm");
            Assert.EndsWith("\r  Card number: The value must be at most 255." + Environment.NewLine, (string)field(refused, "msgbox_text"));
        }

        [Fact]
        public void EnterDoesNotApplyACardNumberOverTheFormat()
        {
            QuadeDor.account_manager_run.Properties.Settings.Default["ApplyOnEnterAlways"] = true;
            try
            {
                openCard();
                click(_card, "_cardAddButton");
                var setup = window<PersonCardSetupForm>();
                var number = (NumericUpDown)field(field(setup, "_codeControl"), "fieldValueUpDown");
                until(() => onUi(setup, () => ((QuadeDor.GUI.Cards.CardFieldControlBase)field(setup, "_codeControl")).IsValueValid));
                // the user types a number over the AM object's format (0..255), which disables OK, then presses Enter
                onUi(setup, () => number.Value = 300);
                Assert.False(onUi(setup, () => ((Control)field(setup, "saveButton")).Enabled));
                var enter = new Message();
                var args = new object[] { enter, Keys.Enter };
                onUi(setup, () => typeof(PersonCardSetupForm).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(setup, args));
                Assert.NotEqual(DialogResult.OK, onUi(setup, () => setup.DialogResult));
                var person = (Person)field(_card, "_person");
                Assert.DoesNotContain(onUi(_card, () => person.Cards.ToList()), c => c.CardCode == "300");
            }
            finally { QuadeDor.account_manager_run.Properties.Settings.Default["ApplyOnEnterAlways"] = false; }
        }

        [Fact]
        public void LevelDatesStayClosedWhereLevelsMayNotBeChanged()
        {
            // the person card's levels control for an operator who may not change levels, as the card sets it up
            var person = _root.GetStorage().Persons.Single(p => p.CoreId == "1");
            Form host = null;
            PersonLevelsSetupControl levels = null;
            _ui = new Thread(() =>
            {
                try
                {
                    host = new Form();
                    levels = new PersonLevelsSetupControl { Dock = DockStyle.Fill };
                    host.Controls.Add(levels);
                    levels.Setup(person, false, false);
                    host.ShowDialog();
                }
                catch (Exception e) { _uiError = e; }
            });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
            until(() => _uiError != null || host != null && host.IsHandleCreated);
            Assert.Null(_uiError);
            var list = (ListView)field(levels, "_levelsList");
            onUi(host, () => list.Items[0].Selected = true);

            // the user double-clicks Anna's own level; what runs after the double-click sees whether it opened the dates dialog
            var datesOpened = new System.Threading.Tasks.TaskCompletionSource<bool>();
            host.BeginInvoke(new Action(() => typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0) })));
            host.BeginInvoke(new Action(() => datesOpened.SetResult(Application.OpenForms.OfType<TempLevelDatesForm>().Any())));
            Assert.True(datesOpened.Task.Wait(20000));
            Assert.False(datesOpened.Task.Result);
        }

        [Fact]
        public void FaceServerChecksTheLoadedPhoto()
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var lines = new List<string>();
            var server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port 6002 --id 1", Path.Combine(bin, "FaceServer.exe")))
                { UseShellExecute = false, RedirectStandardOutput = true });
            server.OutputDataReceived += (s, e) => { lock (lines) lines.Add(e.Data ?? ""); };
            server.BeginOutputReadLine();
            try
            {
                until(() => { lock (lines) return lines.Any(l => l.StartsWith("faceserver listening")); });
                openCard();
                click(_card, "_photoFromFileButton");
                pickFile(image("face.png", 200, 200));
                var label = (Control)field(_card, "_firInfoLabel");
                until(() => onUi(_card, () => label.Text.Contains("78")));
                lock (lines) Assert.Contains(lines, l => l.StartsWith("faceserver: 200x200 image, face"));
            }
            finally { server.Kill(); server.WaitForExit(); server.Dispose(); }
        }

        [Fact]
        public void PassportImageIsRecognizedIntoThePersonsFields()
        {
            var fields = Path.Combine(_dir, "fields.txt");
            File.WriteAllLines(fields, new[]
            {
                "ScanPassportAndDriveLic|PP_SurName|Surname|ok|Ivanova",
                "ScanPassportAndDriveLic|PP_Name|Name|ok|Anna",
                "ScanPassportAndDriveLic|PP_SecName|Patronymic|ok|Petrovna",
                "ScanPassportAndDriveLic|PP_Ser2|Series|ok|4501",
                "ScanPassportAndDriveLic|PP_Num2|Number|reject|12345?",
                "ScanPassportAndDriveLic|PP_Kem|Issued by|ok|OVD 7",
            });
            Environment.SetEnvironmentVariable("SCANIFY_FIELDS", fields);
            QuadeDor.account_manager_run.Properties.Settings.Default["ScanifyAPIEnabled"] = true;
            try
            {
                openCard();
                click(_card, "_scanButton");
                var form = window<Form>(f => f.GetType().Name.StartsWith("RecognizeForm"));
                until(() => onUi(form, () => ((Control)field(form, "imageFromFileButton")).Enabled));
                click(form, "imageFromFileButton");
                pickFile(image("passport.png", 600, 800));
                until(() => onUi(form, () => ((Control)field(form, "recognizeButton")).Enabled));
                click(form, "recognizeButton");
                until(() => onUi(form, () => ((Control)field(form, "applyButton")).Enabled));
                click(form, "applyButton");

                var person = (Person)field(_card, "_person");
                until(() => onUi(_card, () => (person.Fields.FirstOrDefault(f => f.Descriptor.DBName == "surname")?.Value as string) == "Anna"));
                Func<string, object> value = n => person.Fields.FirstOrDefault(f => f.Descriptor.DBName == n)?.Value;
                Assert.Equal("Ivanova", value("name"));
                Assert.Equal("Petrovna", value("patronymic"));
            }
            finally { QuadeDor.account_manager_run.Properties.Settings.Default["ScanifyAPIEnabled"] = false; }
        }

        [Fact]
        public void ReportPluginMakesThePersonsReport()
        {
            Environment.SetEnvironmentVariable("AMREPORTS_DIR", _dir);
            // CoreSingleton looks beside its own assembly, which xunit may run from a shadow copy
            var beside = Path.Combine(Path.GetDirectoryName(typeof(CoreSingleton).Assembly.Location), "custom_report.amreplib");
            var built = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "custom_report.amreplib");
            if (Path.GetFullPath(beside) != Path.GetFullPath(built)) File.Copy(built, beside, true);
            var reports = (am_reports_lib.IReportController)typeof(CoreSingleton).GetMethod("extractReportController", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.NotNull(reports);
            reports.CreateProcessor(_root.ConnectionString, _root.LoggedUserId, _root.CoreId).ProcessPersonsReports(new List<string> { "1", "2" });
            Assert.Equal(new[] { "database=127.0.0.1", "operator=1", "am=1", "person=1", "person=2" }, File.ReadAllLines(Path.Combine(_dir, "persons.txt")));
        }
    }
}
