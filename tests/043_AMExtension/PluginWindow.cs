using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>Runs a plug-in's entry call as 002 does (on a UI thread, its window modal) and lets a test work that window.</summary>
    public sealed class PluginWindow : IDisposable
    {
        readonly Thread _ui;
        public object Result { get; private set; }
        public Exception Error { get; private set; }

        public PluginWindow(Func<object> entry)
        {
            _ui = new Thread(() =>
            {
                // Plug-ins capture the UI thread's context, as in the host. Mono's WinForms context
                // posts to one static control of whichever thread came first, so this thread gets
                // its own while the plug-in runs.
                var auto = WindowsFormsSynchronizationContext.AutoInstall;
                WindowsFormsSynchronizationContext.AutoInstall = false;
                var marshal = new Control();
                marshal.CreateControl();
                SynchronizationContext.SetSynchronizationContext(new UiContext(marshal));
                try { Result = entry(); } catch (Exception e) { Error = e; }
                finally { WindowsFormsSynchronizationContext.AutoInstall = auto; marshal.Dispose(); }
            });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
        }

        public static void Until(Func<bool> done)
        {
            // once seen, the state counts: a window may move on before a second look
            var seen = false;
            for (int i = 0; i < 300 && !(seen = done()); i++) Thread.Sleep(100);
            Assert.True(seen || done());
        }

        /// <summary>The open window of this type, once it shows.</summary>
        public Form Window<T>() where T : Form
        {
            Form form = null;
            Until(() => Error != null || (form = Application.OpenForms.OfType<T>().LastOrDefault()) != null && form.IsHandleCreated);
            Assert.Null(Error);
            return form;
        }

        public static Control Get(Form form, string name) => form.Controls.Find(name, true).Single();
        public static string Text(Form form, string name) => (string)form.Invoke(new Func<string>(() => Get(form, name).Text));
        public static void Set(Form form, string name, string value) => form.Invoke(new Action(() => Get(form, name).Text = value));
        public static bool Enabled(Form form, string name) => (bool)form.Invoke(new Func<bool>(() => Get(form, name).Enabled));
        /// <summary>Clicks a button as the user does (BeginInvoke: a click may open a modal window).</summary>
        public static void Click(Form form, string name) => form.BeginInvoke(new Action(() =>
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get(form, name), new object[] { EventArgs.Empty })));

        /// <summary>Waits for the entry call to return (the window closed).</summary>
        public object Done()
        {
            Assert.True(_ui.Join(10000));
            return Result;
        }

        sealed class UiContext : SynchronizationContext
        {
            readonly Control _marshal;
            public UiContext(Control marshal) { _marshal = marshal; }
            public override void Post(SendOrPostCallback d, object state) => _marshal.BeginInvoke(d, state);
            public override void Send(SendOrPostCallback d, object state) => _marshal.Invoke(d, state);
            public override SynchronizationContext CreateCopy() => this;
        }

        public void Dispose()
        {
            foreach (var f in Application.OpenForms.Cast<Form>().ToList())
                if (_ui.IsAlive) f.BeginInvoke(new Action(f.Close));
            _ui.Join(5000);
        }
    }
}
