/*
 * Runs the editor window that saves and loads templates. Outside external modify mode a template
 * is a file holding base64 of UTF-8 text. In external mode, saveTemplate exchanges commands over
 * the socket manager. Each step waits up to one second on _sendReset, which onCommandReceived sets
 * when an acknowledgment arrives. _initialTemplate holds the last saved or loaded template, so
 * requestToExit can detect changes and prompt. _forceExit skips that prompt. onMenuExit and
 * onClosing both go through requestToExit, and in external mode a close that was not forced sends
 * CANCEL_MODIFY.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace EditorWpf
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Null until a template is loaded or saved; requestToExit compares it with the current
        /// editor contents.
        /// </summary>
        string _initialTemplate;
        string _templatePath;
        /// <summary>
        /// An AutoResetEvent releases one WaitOne per Set and then clears itself, so each
        /// acknowledgment answers exactly one wait in saveTemplate.
        /// </summary>
        AutoResetEvent _sendReset;

        /// <summary>
        /// Set when the window must close without the unsaved-changes prompt: after an external
        /// save, on an external exit request, or after a confirmed menu exit.
        /// </summary>
        private bool _forceExit;
        public MainWindow()
        {
            InitializeComponent();
            _sendReset = new AutoResetEvent(false);
            _templatePath = string.Empty;
            _initialTemplate = null;
            _forceExit = false;
            this.Loaded += new RoutedEventHandler(onMainWindowLoaded);
        }

        /// <summary>
        /// Clears the "saved" banner; it is posted through the Dispatcher because it touches UI
        /// elements.
        /// </summary>
        private void notifySaveTask()
        {
            statusTextBlock.Background = null;
            statusTextBlock.Text = string.Empty;
        }

        private void onMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (App.ExternalModifyMode)
            {
                //disable saving to file, because ini path is external
                ((gridMenu.Items[0] as MenuItem).Items[2] as MenuItem).IsEnabled = false;
            }
        }

        /// <summary>
        /// Returns true on success and false when the dialog is cancelled or an acknowledgment does
        /// not arrive within a second; alternate forces the file dialog, as Save As does.
        /// </summary>
        private bool saveTemplate(bool alternate)
        {
            if (App.ExternalModifyMode)
            {
                var socketManager = SocketManagerSingleton.Get();
                socketManager.OnCommandReceived += onCommandReceived;
                // Clears any leftover signal so the first wait only matches the acknowledgment to
                // this request.
                _sendReset.Reset();
                socketManager.Send("READY_SEND_TEMPLATE");
                if (!_sendReset.WaitOne(1000))
                {
                    return false;
                }
                // The template is sent in the same base64-of-UTF-8 form that is written to files.
                socketManager.Send(Convert.ToBase64String(Encoding.UTF8.GetBytes(mainEditor.GetTemplateData())));
                socketManager.Send("TEMPLATE_END");
                if (!_sendReset.WaitOne(1000))
                {
                    return false;
                }
                socketManager.Send("READY_SEND_THUMBNAIL");
                if (!_sendReset.WaitOne(1000))
                {
                    return false;
                }
                socketManager.Send(mainEditor.GetScreenShotBase64());
                socketManager.Send("THUMBNAIL_END");
                if (!_sendReset.WaitOne(1000))
                {
                    return false;
                }
                // After the last acknowledgment the session ends and _forceExit is set, so the
                // Closing handler raised by Shutdown neither prompts nor sends CANCEL_MODIFY.
                socketManager.Send("END_TEMPLATE_MODIFY");
                socketManager.Stop();
                _forceExit = true;
                Application.Current.Shutdown();
            }
            else
            {
                // The dialog appears when there is no existing file yet, including the initial
                // empty path, or when Save As was chosen.
                if (!File.Exists(_templatePath) | alternate)
                {
                    SaveFileDialog SaveFile = new SaveFileDialog();
                    SaveFile.DefaultExt = ".axt";
                    SaveFile.Filter = "Templates (.axt)|*.axt";
                    SaveFile.FileName = "ObvetixTemplate";
                    bool? result = SaveFile.ShowDialog();
                    // ShowDialog returns false or null when the user cancels, and saving stops.
                    if (!result.HasValue||!result.Value)
                    {
                        return false;
                    }
                    _templatePath = SaveFile.FileName;
                }
                // _initialTemplate is updated with exactly what was written, so closing right
                // after a save finds no changes.
                _initialTemplate = mainEditor.GetTemplateData();
                File.WriteAllText(_templatePath, Convert.ToBase64String(Encoding.UTF8.GetBytes(_initialTemplate)));
                Title = Path.GetFileName(Path.GetFileName(_templatePath));
                // A semi-transparent green banner (alpha 96) confirms the save.
                statusTextBlock.Background = new SolidColorBrush(Color.FromArgb(96, 0, 0xE1, 0));
                statusTextBlock.Text = EditorWpf.Properties.Resources.TEMPLATE_SAVED;
                // The pause runs on a background task so the UI stays responsive, and the banner
                // is cleared two seconds later on the UI thread.
                var notifySaveTaskObj = new Task(new Action(() =>
                {
                    Thread.Sleep(2000);
                    Dispatcher.BeginInvoke(new Action(notifySaveTask));
                }));
                notifySaveTaskObj.Start();
            }
            return true;
        }

        private void onMenuSave(object sender, RoutedEventArgs e)
        {
            saveTemplate(false);
        }

        private void onMenuSaveAs(object sender, RoutedEventArgs e)
        {
            saveTemplate(true);
        }

        /// <summary>
        /// Any of the four acknowledgments releases the pending wait in saveTemplate; all other
        /// commands are ignored here.
        /// </summary>
        private void onCommandReceived(object sender, CommandArgs e)
        {
            if (
                (e.Command == "READY_RECEIVE_TEMPLATE")
                ||
                (e.Command == "TEMPLATE_RECEIVED")
                ||
                (e.Command == "READY_RECEIVE_THUMBNAIL")
                ||
                (e.Command == "THUMBNAIL_RECEIVED")
                )
            {
                _sendReset.Set();
            }
        }

        internal void ProcessExternalExit()
        {
            _forceExit = true;
        }

        private void onMenuExit(object sender, RoutedEventArgs e)
        {            
            // CANCEL_MODIFY is sent here and _forceExit is then set, so the Closing handler
            // neither asks again nor sends the cancel message a second time.
            if (requestToExit())
            {
                if (App.ExternalModifyMode)
                {
                    SocketManagerSingleton.Get().Send("CANCEL_MODIFY");
                }
                _forceExit = true;
                Close();
            }
        }

        /// <summary>
        /// Loads a template held in memory; _initialTemplate changes only when the editor accepted
        /// it.
        /// </summary>
        internal void LoadTemplate(string template, bool toShow)
        {
            if(mainEditor.LoadTemplate(template, toShow, true))
            {
                _initialTemplate = template;
            }
        }

        internal void LoadTemplate(string fullPath)
        {
            string template;
            try
            {
                // A file that is not valid base64 is silently ignored, and the current template
                // stays loaded.
                template = Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(fullPath)));
            }
            catch (FormatException)
            {
                return;
            }

            if (mainEditor.LoadTemplate(template, false, true))
            {
                _templatePath = fullPath;
                _initialTemplate = template;
                Title = Path.GetFileName(fullPath);
            }
        }

        private void onMenuTemplateOpen(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.DefaultExt = ".axt";
            openFile.Filter = "Templates (.axt)|*.axt";
            bool? result = openFile.ShowDialog();
            if (result.HasValue && result.Value)
            {
                string template;
                try
                {
                    template = Encoding.UTF8.GetString( Convert.FromBase64String(File.ReadAllText(openFile.FileName)));
                }
                catch (FormatException)
                {
                    return;
                }
                if (mainEditor.LoadTemplate(template, false, true))
                {
                    _templatePath = openFile.FileName;
                    //disable setting template name for external mode because editor gets templates from memory
                    if (!App.ExternalModifyMode)
                    {
                        Title = Path.GetFileName(openFile.FileName);
                        _initialTemplate = template;
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether closing may proceed. The comparison ignores case under the current
        /// culture. A null _initialTemplate never matches the editor's data, so an unsaved new
        /// template always prompts. Yes returns the save result, No discards the changes, and
        /// Cancel keeps the window open.
        /// </summary>
        private bool requestToExit()
        {
            if(_forceExit)
            {
                return true;
            }
            string current = mainEditor.GetTemplateData();
            if (StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true).Compare(_initialTemplate, current) == 0)
            {
                return true;
            }
            switch(MessageBox.Show(EditorWpf.Properties.Resources.PROMOTE_SAVE, 
                EditorWpf.Properties.Resources.EDITOR_TITLE, 
                MessageBoxButton.YesNoCancel))
            {
                case MessageBoxResult.Yes:
                    return saveTemplate(false);
                case MessageBoxResult.No:
                    return true;
            default:
                    return false;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl+S works only outside external mode and saves only when the data differs
            // ordinally from the last saved template.
            if ((App.ExternalModifyMode == false) && (e.Key == Key.S && e.KeyboardDevice.Modifiers == ModifierKeys.Control))
            {
                if (_initialTemplate != mainEditor.GetTemplateData())
                {
                    saveTemplate(false);
                }
                return;
            }
            // Modifiers must equal Control exactly, so Ctrl+Shift+Z does nothing here; true asks
            // for undo and false for redo.
            if(e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                if (e.Key == Key.Z)
                {
                    mainEditor.UndoRedoRequest(true);
                    return;
                }
                else if (e.Key == Key.Y)
                {
                    mainEditor.UndoRedoRequest(false);
                    return;
                }
                else if(e.Key == Key.Delete || e.Key == Key.Back)
                {
                    mainEditor.RemoveSelectedItems();
                    return;
                }
            }
            // Arrow keys move the selection, and Shift is passed along; marking the event handled
            // stops WPF's default focus navigation.
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
            {
                mainEditor.ProcessMoveByArrows(e.Key, e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift));
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// A refused exit cancels the close. An accepted one also closes the settings window and,
        /// in external mode, sends CANCEL_MODIFY unless the exit was forced, as when the title
        /// bar's close button is used.
        /// </summary>
        private void onClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(!requestToExit())
            {
                e.Cancel = true;
            }
            else
            {
                SettingsSingleton.Get().SettingsWindow.FinalClose();
                if(App.ExternalModifyMode && !_forceExit)
                {
                    SocketManagerSingleton.Get().Send("CANCEL_MODIFY");
                }
            }
        }

        /// <summary>
        /// Minimizing hides the settings window, and only a return to Normal shows it again;
        /// maximizing leaves it as it is.
        /// </summary>
        private void onWindowStateChanged(object sender, EventArgs e)
        {
            var settingsWindow=SettingsSingleton.Get().SettingsWindow;
            if (WindowState==WindowState.Minimized)
            {
                settingsWindow.Hide();
                return;
            }
            if(WindowState==WindowState.Normal && settingsWindow.Visibility!=Visibility.Visible)
            {
                settingsWindow.Show();
            }
        }
    }
}
