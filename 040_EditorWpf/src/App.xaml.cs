/*
 * Starts the editor in one of two modes, chosen from the first command-line argument. If that
 * argument contains "-modify", the app runs a handshake over the shared socket. On connect it
 * requests service data and buffers chunks until an end marker. It then decodes the reaction and
 * camera lists and requests the template, buffering until a second marker. Finally it loads the
 * template into the main window, asks the server to begin modification and activates the menus;
 * after that only a SHUTDOWN command is acted on. If instead the argument is an existing ".axt"
 * path, it is kept and loaded on the first activation. Socket events arrive off the UI thread, so
 * every window change is queued through the Dispatcher.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using System.Threading;

namespace EditorWpf
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 3 * 1024 * 1024 = 3,145,728; in this class it only sets the starting capacity of the
        /// template buffer.
        /// </summary>
        internal static readonly int MAX_LAYOUT_IMAGE_WEIGHT = 3 * 1024 * 1024;
        /// <summary>
        /// 1 * 1024 * 1024 = 1,048,576.
        /// </summary>
        internal static readonly int MAX_IMAGE_WEIGHT = 1 * 1024 * 1024;
        internal static readonly int MAX_AUDIO_WEIGHT = 1 * 1024 * 1024;

        /// <summary>
        /// Set true only in OnStartup for the "-modify" path; onAppActivated reads it to skip the
        /// Topmost reset and the startup-file load.
        /// </summary>
        internal static bool ExternalModifyMode { get; private set; }
        /// <summary>
        /// Accumulates Base64 service-data chunks plus the trailing end marker until the marker is
        /// seen; created only in modify mode.
        /// </summary>
        private StringBuilder _serviceData;
        /// <summary>
        /// Phase flag: false while service data is being collected; once true, incoming chunks go
        /// to the template buffer instead.
        /// </summary>
        private bool _serviceDataReceived;
        private StringBuilder _template;
        /// <summary>
        /// Path of an existing ".axt" file given on the command line; stays null when none was
        /// passed.
        /// </summary>
        private string _stratupTemplateFullPath;
        /// <summary>
        /// Second phase flag; once true, chunks are only checked for SHUTDOWN, and onDisconnected
        /// no longer shuts the app down.
        /// </summary>
        private bool _templateReceived;
        /// <summary>
        /// Ensures the startup template is loaded on the first activation only, not on every
        /// activation.
        /// </summary>
        private bool _activatedFirstTime;

        protected override void OnStartup(StartupEventArgs e)
        {
            // Default camera list used until server data replaces it: ids "1" to "50", each named
            // by the localized prefix plus its number, e.g. id "7" gets the prefix followed by "
            // 7".
            CameraSource.Source = new IdNameSource(Enumerable.Range(1, 50).Select(x => new { Id = x.ToString(), Name = string.Format("{0} {1}", EditorWpf.Properties.Resources.DEFAULT_CAM_NAME_PREFIX, x) })
                .ToDictionary(k => k.Id, v => v.Name), 
                EditorWpf.Properties.Resources.CAMERA_NOT_SET);
            // Default reaction list: ids "1.1" to "1.10", named by the localized prefix plus the
            // number after the dot.
            ReactSource.Source = new IdNameSource(Enumerable.Range(1, 10).Select(x => new { Id = string.Format("1.{0}", x), Name = string.Format("{0} {1}", EditorWpf.Properties.Resources.DEFAULT_REACT_PREFIX, x) })
                .ToDictionary(k => k.Id, v => v.Name),
                EditorWpf.Properties.Resources.REACT_NOT_SET);
            _activatedFirstTime = false;
            base.OnStartup(e);
            DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(Properties.Resources));
            DebugForm.Utility.CreateNativeConnector();
            // Contains is used, so any first argument holding "-modify" selects modify mode.
            // Handlers are attached before Start so that the connect or failure event cannot fire
            // unobserved.
            if (e.Args.Count() > 0 && e.Args.First().Contains("-modify"))
            {
                // The template is collected as text, so the byte limit serves only as an initial
                // character capacity.
                _template = new StringBuilder(MAX_LAYOUT_IMAGE_WEIGHT);
                _serviceData = new StringBuilder();
                ExternalModifyMode = true;
                SocketManagerSingleton.Get().OnConnected += onSocketConnected;
                SocketManagerSingleton.Get().OnDisconnected += onDisconnected;
                SocketManagerSingleton.Get().OnCommandReceived += onCommandReceived;
                SocketManagerSingleton.Get().Start();
                // Queued rather than called directly, so the title is set after startup has
                // finished rather than inside OnStartup.
                Dispatcher.BeginInvoke(new Action<string>(setTitle), "Connecting to server...");
            }
            else if (e.Args.Length > 0 && e.Args.First().EndsWith(".axt") && File.Exists(e.Args.First()))
            {
                _stratupTemplateFullPath = e.Args.First();

            }
        }

        /// <summary>
        /// Raised from the socket side on a failed connect, a peer close or a receive error. The
        /// app exits only if the template never fully arrived. Invoke blocks until the main window
        /// has handled the exit, and the shutdown is posted after a one-second pause.
        /// </summary>
        private void onDisconnected(object sender, EventArgs e)
        {
            if (!_templateReceived)
            {
                Dispatcher.BeginInvoke(new Action<string>(setTitle), "Server is not runned. Shutdown...");
                Dispatcher.Invoke(new Action(() => (MainWindow as MainWindow).ProcessExternalExit()));
                Thread.Sleep(1000);
                Dispatcher.BeginInvoke(new Action(shutdown));
            }
        }

        private void activateMenus()
        {
            (MainWindow as MainWindow).mainEditor.ActivateMenu();
        }

        private void setTitle(string title)
        {
            this.MainWindow.Title = title;
        }

        private void loadTemplate(string template, bool forShow)
        {
            (MainWindow as MainWindow).LoadTemplate(template, forShow);
        }

        private void shutdown()
        {
            Current.Shutdown();
        }

        /// <summary>
        /// Parses "id\x0001name" entries separated by \x0002. Empty entries are dropped, an entry
        /// without exactly one \x0001 is skipped, and a repeated id keeps its last name. For
        /// example, "5\x0001Gate\x00026\x0001Door" gives {"5":"Gate","6":"Door"}.
        /// </summary>
        private Dictionary<string, string> parseObjToName(string source)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            var objects = source.Split(new char[] { '\x0002' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var o in objects)
            {
                var pair = o.Split(new char[] { '\x0001' });
                if (pair.Length == 2)
                {
                    result[pair[0]] = pair[1];
                }
            }
            return result;
        }

        /// <summary>
        /// The buffer holds only Base64 here, because the marker was already removed. The bytes are
        /// decoded with the system default code page and must split on \x0003 into exactly two
        /// parts, reactions first and cameras second. Any other count leaves the current sources
        /// unchanged.
        /// </summary>
        private void applyServiceData()
        {
            string[] allData = Encoding.Default
                .GetString(Convert.FromBase64String(_serviceData.ToString()))
                .Split(new char[] { '\x0003' });
            if (allData.Length == 2)
            {
                ReactSource.Source = new IdNameSource(parseObjToName(allData[0]), EditorWpf.Properties.Resources.REACT_NOT_SET);
                CameraSource.Source = new IdNameSource(parseObjToName(allData[1]), EditorWpf.Properties.Resources.CAMERA_NOT_SET);
            }
        }

        /// <summary>
        /// Runs on the socket's callback thread and works as a three-phase state machine: service
        /// data, then template, then commands. A chunk is whatever one receive returned, so a
        /// marker may arrive split across chunks or together with other text.
        /// </summary>
        private void onCommandReceived(object sender, CommandArgs e)
        {
            if (!_serviceDataReceived)
            {
                _serviceData.Append(e.Command);
                // This marker, like the template marker below, is checked against the whole
                // buffer's tail, so it is found even when split across chunks.
                if (_serviceData.ToString().EndsWith("SERVICE_DATA_END", StringComparison.Ordinal))
                {
                    // Strips the marker so that only Base64 remains for applyServiceData.
                    _serviceData.Remove(_serviceData.Length - "SERVICE_DATA_END".Length, "SERVICE_DATA_END".Length);
                    _serviceDataReceived = true;
                    applyServiceData();
                    // The template is requested only after the lists are applied, which keeps the
                    // two payloads from interleaving in the buffers.
                    SocketManagerSingleton.Get().Send("READY_RECEIVE_TEMPLATE");
                    return;
                }
            }
            else if (!_templateReceived)
            {
                _template.Append(e.Command);
                // Buffers shorter than the marker fall through without a check; longer ones are
                // compared on their last "TEMPLATE_END".Length characters.
                if (_template.Length >= "TEMPLATE_END".Length)
                {
                    char[] lastCmd = new char["TEMPLATE_END".Length];
                    _template.CopyTo(_template.Length - "TEMPLATE_END".Length, lastCmd, 0, "TEMPLATE_END".Length);
                    string lastStr = new string(lastCmd);
                    if (lastStr == "TEMPLATE_END")
                    {
                        _template.Remove(_template.Length - "TEMPLATE_END".Length, "TEMPLATE_END".Length);
                        _templateReceived = true;
                        // Unlike the service data, the template bytes are decoded as UTF-8. The
                        // queued calls run on the UI thread in the order posted: load, then title,
                        // then menus. Send on the next line runs at once on this thread, possibly
                        // before the load has executed.
                        Dispatcher.BeginInvoke(new Action<string, bool>(loadTemplate), Encoding.UTF8.GetString(Convert.FromBase64String(_template.ToString())), false);
                        Dispatcher.BeginInvoke(new Action<string>(setTitle), EditorWpf.Properties.Resources.EDITOR_TITLE);
                        SocketManagerSingleton.Get().Send("BEGIN_TEMPLATE_MODIFY");
                        Dispatcher.BeginInvoke(new Action(activateMenus));
                    }
                    // Returns after any tail check, matched or not, so a template chunk is never
                    // treated as a command.
                    return;
                }
            }
            else if (e.Command == "SHUTDOWN")
            {
                Dispatcher.BeginInvoke(new Action(shutdown));
            }
        }

        private void onSocketConnected(object sender, EventArgs e)
        {
            // First message of the handshake; the server's reply is handled by onCommandReceived.
            SocketManagerSingleton.Get().Send("READY_RECEIVE_SERVICE_DATA");
        }
        /// <summary>
        /// In normal mode, clears Topmost on the main and settings windows on each activation. On
        /// the first activation with a startup path, it queues the template load and then the menu
        /// activation, so the menus activate after the load has run.
        /// </summary>
        private void onAppActivated(object sender, EventArgs e)
        {
            if (!ExternalModifyMode)
            {
                Dispatcher.BeginInvoke(new Action(() => {
                    (MainWindow as MainWindow).Topmost = false;
                }));
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    SettingsSingleton.Get().SettingsWindow.Topmost = false;
                }));
            }
            if (!_activatedFirstTime && !ExternalModifyMode && !string.IsNullOrWhiteSpace(_stratupTemplateFullPath))
            {
                _activatedFirstTime = true;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    (MainWindow as MainWindow).LoadTemplate(_stratupTemplateFullPath);
                }));
                Dispatcher.BeginInvoke(new Action(activateMenus));
            }
        }
    }
}
