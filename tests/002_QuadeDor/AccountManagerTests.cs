using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor;
using QuadeDor.GUI;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;
using Xunit;

namespace Tests.AccountManager
{
    /// <summary>
    /// The account manager (002) as AmAppContext joins it, with the core stand-in on its port and
    /// the core's data service serving tests/002_QuadeDor/data.txt (two of each object; the night
    /// shift has an interval whose days are no number).
    /// </summary>
    [Collection("TreeBase")]
    public class AccountManagerTests : IDisposable
    {
        readonly Process _core;
        readonly List<string> _coreOut = new List<string>();

        public AccountManagerTests()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            _core = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --port {1} --data \"{2}\"",
                Path.Combine(dir, "Core.exe"), CoreWorker.CorePort, Path.Combine(dir, "002_data.txt")))
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            _core.OutputDataReceived += (s, e) => { lock (_coreOut) { _coreOut.Add(e.Data ?? ""); Monitor.PulseAll(_coreOut); } };
            _core.BeginOutputReadLine();
            coreLine(l => l.StartsWith("core stand-in listening"));
        }

        public void Dispose()
        {
            _core.Kill();
            _core.WaitForExit();
            _core.Dispose();
        }

        /// <summary>The first line of the core stand-in's output that matches, within 20 s.</summary>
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

        static QuadeDor.Objects.Root newRoot()
        {
            var creator = (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                typeof(AmAppContext).GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static));
            return new QuadeDor.Objects.Root("1", creator);
        }

        static bool until(Func<bool> done)
        {
            for (var end = DateTime.Now.AddSeconds(20); DateTime.Now < end; Thread.Sleep(50))
                if (done()) return true;
            return done();
        }

        [Fact]
        public void LoadsTheCoresTablesFromTheDataService()
        {
            var storage = new DataConnector().Work(null, true).Result;

            Assert.Equal(new[] { "Sales", "Security" }, storage.Departments.Select(d => d.Name).OrderBy(n => n));
            Assert.Equal(new[] { "Anna", "Boris" }, storage.Persons.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal("Security", storage.Persons.Single(p => p.CoreId == "2").Owner.Name);
            Assert.Equal(new[] { "Guards", "Staff" }, storage.AccessLevels.Select(l => l.Name).OrderBy(n => n));
            Assert.True(storage.TimeZones.Single(t => t.CoreId == "1").IsValid);
            Assert.False(storage.TimeZones.Single(t => t.CoreId == "2").IsValid);
            Assert.False(storage.WorktimeFeature);
        }

        [Fact]
        public void ScheduleRowGivesMaxAbsenceAndFlagsFromTheirOwnColumns()
        {
            // the columns DataConnector asks for: id, parent_id, name, day_border, flags, guid, max_absence, scheme_id, with_holiday
            var schedule = WTSchedule.Parse(new List<string> { "4", "", "Shifts", "", "3", "", "15", "", "1" }, new WTScheme[0], new Dictionary<string, List<CoreRegion>>());
            Assert.Equal(15, schedule.MaxAbscence);
            Assert.Equal(3, schedule.CoreFlags);
        }

        [Fact]
        public void KeepsTheStorageInStepWithTheCoresObjectMessages()
        {
            var root = newRoot();
            root.SetMessageSender(new CoreProbe());
            var initialized = false;
            root.Initialized += delegate { initialized = true; };
            root.SetStorage(new DataConnector().Work(null, true).Result);
            Assert.True(initialized);

            var update = new Msg("CORE||UPDATE_OBJECT|objtype=PERSON|objid=2|guid=0f000000-0000-0000-0000-000000000002|name=Boris|parent_id=1|level_id=1");
            root.OnMessage(ref update);
            Assert.Equal("Sales", root.GetStorage().Persons.Single(p => p.CoreId == "2").Owner.Name);

            var delete = new Msg("CORE||DELETE_OBJECT|objtype=DEPARTMENT|objid=2");
            root.OnMessage(ref delete);
            Assert.Equal(new[] { "Sales" }, root.GetStorage().Departments.Select(d => d.Name));
        }

        [Fact]
        public void AHiddenCellStaysBlankWhenTheCoreUpdatesItsPerson()
        {
            var root = newRoot();
            root.SetMessageSender(new CoreProbe());
            var init = new Msg("AM|1|INIT|name=AM|operator_id=1");
            root.OnMessage(ref init);
            root.SetStorage(new DataConnector().Work(null, true).Result);
            Func<Person> anna = () => root.GetStorage().Persons.Single(p => p.CoreId == "1");
            // a persons list row whose post column is hidden from this operator
            var row = new PersonListItem(anna(), new List<Tuple<PersonField, bool>> {
                Tuple.Create(anna().Fields.Single(f => f.Descriptor.DBName == "post"), true) });
            Assert.Equal("", row.SubItems[2].Text);

            var update = new Msg("CORE||UPDATE_OBJECT|objtype=PERSON|objid=1|guid=0f000000-0000-0000-0000-000000000001|name=Anna|surname=Berg|parent_id=1|level_id=1|tabnum=101|post=Director");
            root.OnMessage(ref update);
            row.Update(anna());
            Assert.Equal("", row.SubItems[2].Text);
        }

        /// <summary>
        /// The core sends a level that still lists a reader it no longer has before a known one:
        /// the level, saved again, sends the known reader's setting at the first index, within the
        /// count, where the core reads it.
        /// </summary>
        [Fact]
        public void LevelWithAnUnknownReaderFirstIsSavedWithTheKnownReadersSetting()
        {
            var root = newRoot();
            root.SetMessageSender(new CoreProbe());
            root.SetStorage(new DataConnector().Work(null, true).Result);

            var update = new Msg("CORE||UPDATE_OBJECT|objtype=LEVEL|objid=1|guid=0d000000-0000-0000-0000-000000000001|name=Staff|flags=0|am_folder_guid="
                + "|READER.reader_id.count=2|READER.reader_type.0=VELDEDOR_CARD_GEN|READER.reader_id.0=9|READER.time_zone.0=1|READER.arm.0=|READER.disarm.0=|READER.not_download_cards.0=0"
                + "|READER.reader_type.1=VELDEDOR_CARD_GEN|READER.reader_id.1=1|READER.time_zone.1=1|READER.arm.1=|READER.disarm.1=|READER.not_download_cards.1=0");
            root.OnMessage(ref update);
            var level = root.GetStorage().AccessLevels.Single(l => l.CoreId == "1");
            Assert.Equal(2, level.Settings.Count);

            // what the levels view sends in its UPDATE_OBJECT
            var sent = level.GetDatabaseParams();
            Assert.Equal(1, sent["READER.reader_id.count"]);
            Assert.True(sent.ContainsKey("READER.reader_id.0"), "no reader setting at index 0: " + string.Join(", ", sent.Keys));
            Assert.Equal("1", sent["READER.reader_id.0"]);
            Assert.Equal("1", sent["READER.time_zone.0"]);
        }

        /// <summary>
        /// In the departments tree, a department dropped onto its own sub-department is refused
        /// with a message before any move goes to the core.
        /// </summary>
        [Fact]
        public void DepartmentDroppedOntoItsSubDepartmentIsRefused()
        {
            var root = newRoot();
            root.SetMessageSender(new CoreProbe());
            var init = new Msg("AM|1|INIT|name=AM|operator_id=1|departments_change=1");
            root.OnMessage(ref init);
            root.SetStorage(new DataConnector().Work(null, true).Result);
            // Security becomes a sub-department of Sales
            var update = new Msg("CORE||UPDATE_OBJECT|objtype=DEPARTMENT|objid=2|guid=0e000000-0000-0000-0000-000000000002|name=Security|owner_id=1|level_id=2|type=0|flags=0|external_id=");
            root.OnMessage(ref update);

            Form host = null;
            DepartmentView view = null;
            Exception uiError = null;
            var ui = new Thread(() =>
            {
                try
                {
                    host = new Form { Size = new Size(640, 520) };
                    view = new DepartmentView(root, new WaitController(host)) { Dock = DockStyle.Fill };
                    host.Controls.Add(view);
                    host.Load += delegate { view.UpdateContent(root.GetStorage(), null); };
                    Application.Run(host);
                }
                catch (Exception e) { uiError = e; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            try
            {
                Assert.True(until(() => uiError != null || host != null && host.IsHandleCreated), "no departments view");
                Assert.Null(uiError);
                // the user drags Sales with Ctrl held and drops it on Security
                host.BeginInvoke(new Action(() =>
                {
                    var tree = (TreeView)typeof(DepartmentView).GetField("_depTree", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
                    tree.ExpandAll();
                    var sales = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Sales");
                    var security = sales.Nodes[0];
                    var at = tree.PointToScreen(new Point(security.Bounds.X + 2, security.Bounds.Y + security.Bounds.Height / 2));
                    typeof(DepartmentView).GetMethod("onDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { tree,
                        new DragEventArgs(new DataObject(sales.GetType().ToString(), sales), 0, at.X, at.Y, DragDropEffects.Link, DragDropEffects.Link) });
                }));
                Form box = null;
                Assert.True(until(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBoxForm"))) != null),
                    "no refusal; open: " + string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name)));
                Assert.StartsWith("A department cannot be moved into itself.",
                    (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
            }
            finally
            {
                // the message box first: the view's form closes once the box's modal loop has ended
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f != host).ToList())
                    f.BeginInvoke(new Action(f.Close));
                until(() => Application.OpenForms.Cast<Form>().All(f => f == host));
                if (host != null && host.IsHandleCreated) host.BeginInvoke(new Action(host.Close));
                ui.Join(20000);
            }
        }

        /// <summary>
        /// From the start: the worker links the root to the core and loads the storage; creating,
        /// editing and deleting a department and a person go to the core as StorageViewBase sends
        /// them and come back as the core's echo into the storage.
        /// </summary>
        [Fact]
        public void StartsThenCreatesEditsAndDeletesThroughTheCore()
        {
            var root = newRoot();
            var initialized = new ManualResetEventSlim();
            root.Initialized += delegate { initialized.Set(); };
            CoreWorker.Instance.BeginWork(WorkCommand.Load, root);
            _core.StandardInput.WriteLine("AM|1|INIT|name=AM|operator_id=1|departments_add=1|users_add=1");
            Assert.True(initialized.Wait(20000), "the root was not initialized");
            Assert.True(until(() => root.CoreType == "AM"), "no INIT of the AM object");
            Assert.Equal("Anna", CoreSingleton.Get().LoggedPerson.Name);
            var storage = root.GetStorage();
            var core = CoreSingleton.Get();

            var depGuid = Guid.NewGuid();
            core.Send(new List<Msg> { CoreMessageHelper.GetCreateObjectMessage("DEPARTMENT", null, new Dictionary<string, object>
                { { "name", "Logistics" }, { "guid", depGuid.ToString() }, { "level_id", "1" } }) });
            Assert.Contains("__operator_id=1", coreLine(l => l.StartsWith("<- CORE||CREATE_OBJECT|") && l.Contains("Logistics")));
            Assert.True(until(() => storage.Departments.Any(d => d.CoreGuid == depGuid)), "no echo of the new department");
            var dep = storage.Departments.Single(d => d.CoreGuid == depGuid);
            Assert.Equal("3", dep.CoreId);

            core.Send(new List<Msg> { CoreMessageHelper.GetCreateObjectMessage("PERSON", null, new Dictionary<string, object>
                { { "name", "Clara" }, { "guid", Guid.NewGuid().ToString() }, { "parent_id", dep.CoreId } }) });
            Assert.True(until(() => storage.Persons.Any(p => p.Name == "Clara" && p.Owner == dep)), "no echo of the new person");
            var person = storage.Persons.Single(p => p.Name == "Clara");

            core.Send(new List<Msg> { CoreMessageHelper.GetUpdateObjectMessage("PERSON", person.CoreId, new Dictionary<string, object> { { "name", "Clara M." } }),
                CoreMessageHelper.GetUpdateObjectMessage("DEPARTMENT", dep.CoreId, new Dictionary<string, object> { { "name", "Logistics 2" } }) });
            Assert.True(until(() => person.Name == "Clara M." && dep.Name == "Logistics 2"), "no echo of the edits");

            core.Send(new List<Msg> { CoreMessageHelper.GetDeleteObjectMessage("PERSON", person.CoreId), CoreMessageHelper.GetDeleteObjectMessage("DEPARTMENT", dep.CoreId) });
            Assert.True(until(() => !storage.Persons.Contains(person) && !storage.Departments.Contains(dep)), "no echo of the deletes");
        }
    }
}
