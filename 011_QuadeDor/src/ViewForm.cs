/*
 * Keeps a WinForms window that lists incoming event messages, shows the selected one in a hosted
 * WPF template editor and its parameters in a property grid, and lets the operator or an outside
 * caller approve them. AddTemplateMessage wraps each message in an EventInstance, appends it to
 * _templateMessages and to the list view at the same index, trims the oldest, then re-evaluates
 * visibility, selection and sound. A one-second timer expires old events and flags overdue ones,
 * while onTemplateButtonPressed and ApproveEvent handle approvals. Window placement comes from a
 * Placement in screen percentages, and splitter and column layout is saved to the registry and
 * restored once.
 */
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.event_manager_run.GUI;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Drawing;
using System.Timers;
using System.ComponentModel;
using System.IO;
using EditorWpf;

namespace QuadeDor
{
    public class ViewForm : Form
    {
        /// <summary>
        /// Supplied by SetSettings, not the constructor; the person-id parameter name and photo
        /// folder are read from it, so it must be set before any photo lookup or photo
        /// notification.
        /// </summary>
        AdaptSettings _adaptSettings;
        /// <summary>
        /// Key under which RegistryGUIHelper stores and reads this window's layout.
        /// </summary>
        string _rootId;
        private MediaPlayer _audioPlayer;
        /// <summary>
        /// True from play() until MediaEnded or MediaFailed; while it is set, play() drops new
        /// sounds rather than queuing them.
        /// </summary>
        private bool _somethingPlaing;
        /// <summary>
        /// The event shown in the editor, set by onSelectionChanged and cleared when that event is
        /// removed.
        /// </summary>
        private EventInstance _currentInstance;

        private ShowConfiguration _showConfig;
        /// <summary>
        /// The EventInstances themselves are the list view rows, and index i here is row i in
        /// eventslistView, so adds and removes must keep both in the same order.
        /// </summary>
        private List<EventInstance> _templateMessages;
        /// <summary>
        /// Last value given to ChangeVisibility; the timer, AddTemplateMessage and the Clear menu
        /// pass it back in so a forced hide persists.
        /// </summary>
        private bool _forcedHide;
        private System.Timers.Timer _skipTimer;
        /// <summary>
        /// Null until RefreshMainFormLocation is called; refreshFormLocation does nothing while it
        /// is null.
        /// </summary>
        private Placement _placement;

        private ILogicController _controller;
        /// <summary>
        /// Stays false until the first placement pass, so resize and column events raised while the
        /// form is built or first sized do not overwrite the stored layout.
        /// </summary>
        private bool _guiParamsSet;
        /// <summary>
        /// True while an operator comment dialog is open; ChangeVisibility then neither shows nor
        /// repositions the form.
        /// </summary>
        private volatile bool _commentFormShown;

        internal void SetSettings(AdaptSettings settings)
        {
            _adaptSettings = settings;
        }

        /// <summary>
        /// The column headers are made here rather than by the designer code; they are only added
        /// to the list view later, by SetShowConfig.
        /// </summary>
        internal ViewForm(string rootId, ShowConfiguration showConfig, ILogicController controller)
        {
            _rootId = rootId;            
            _commentFormShown = false;
            this._listTypeColumn = new System.Windows.Forms.ColumnHeader() { Text = event_manager_run.Properties.Resources.GUIFormColumnHeader1 };
            this._listObjectColumn = new System.Windows.Forms.ColumnHeader() { Text = event_manager_run.Properties.Resources.GUIFormColumnHeader2 };
            this._listActionColumn = new System.Windows.Forms.ColumnHeader() { Text = event_manager_run.Properties.Resources.GUIFormColumnHeader3 };
            this._listUserColumn = new System.Windows.Forms.ColumnHeader() { Text = event_manager_run.Properties.Resources.GUIFormColumnHeader5 };
            this._listDateTimeColumn = new System.Windows.Forms.ColumnHeader() { Text = event_manager_run.Properties.Resources.GUIFormColumnHeader4 };

            InitializeComponent();
            _forcedHide = false;
            _guiParamsSet = false;

            _audioPlayer = new System.Windows.Media.MediaPlayer();            
            _audioPlayer.MediaEnded += onAudioEnded;
            _audioPlayer.MediaFailed += onAudioFailed;
            _audioPlayer.MediaOpened += onAudioOpened;
            _somethingPlaing = false;

            _controller = controller;
            _controller.OnPersonPhotoSent += onPhotoSent;

            // With SynchronizingObject set to the form, Elapsed handlers are marshalled through
            // the form's Invoke once its handle exists; the interval is 1000 ms.
            _skipTimer = new System.Timers.Timer(1000);
            _skipTimer.Elapsed += onSkipTimer;
            _skipTimer.SynchronizingObject = this;
            _skipTimer.Start();

            _templateMessages = new List<EventInstance>();
            _showConfig = showConfig;
            _currentInstance = null;

            // Buttons inside the loaded template report through this event to
            // onTemplateButtonPressed.
            obvetixEditorControl.OnTemplateButtonPressed += onTemplateButtonPressed;
            GUIHelper.SetListViewDoubleBuffered(eventslistView);
            GUIHelper.SetPropertyGridDoubleBuffered(paramsProperyGrid);
            this.DoubleBuffered = true;

            // modifyInstanceState sets ImageIndex to (int)state, so the order of these images has
            // to follow the EventsState values.
            ImageList il = new ImageList();

            il.Images.Add(event_manager_run.Properties.Resources.event_attention);
            il.Images.Add(event_manager_run.Properties.Resources.event_info);
            il.Images.Add(event_manager_run.Properties.Resources.event_approve);
            il.Images.Add(event_manager_run.Properties.Resources.event_external_approve);
            il.Images.Add(event_manager_run.Properties.Resources.event_expired);
            il.Images.Add(event_manager_run.Properties.Resources.event_expired_action);
            il.ColorDepth = ColorDepth.Depth32Bit;

            eventslistView.SmallImageList = il;
            // Hidden until showTemplate loads a template.
            obvetixEditorControl.Visibility = Visibility.Hidden;


            // Each of these layout changes saves the whole layout through onGUIParamsChanged;
            // ColumnWidthChanged has its own args type, hence the lambda.
            eventslistView.Resize += onGUIParamsChanged;
            paramsProperyGrid.Resize += onGUIParamsChanged;
            paramsProperyGrid.PropertySortChanged += onGUIParamsChanged;
            eventslistView.ColumnWidthChanged += (s, e) => { onGUIParamsChanged(s, new EventArgs()); };
        }

        private void onAudioOpened(object sender, EventArgs e)
        {
            this._somethingPlaing = true;
        }

        /// <summary>
        /// A failed open clears the flag like a normal end, so the next play() call is not blocked.
        /// </summary>
        private void onAudioFailed(object sender, ExceptionEventArgs e)
        {
            this._somethingPlaing = false;
        }

        private void onAudioEnded(object sender, EventArgs e)
        {
            this._somethingPlaing = false;
        }

        /// <summary>
        /// Closing is cancelled and the form only hidden, so the same instance can be shown again
        /// by ChangeVisibility.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            base.OnClosing(e);
            this.Hide();
        }

        /// <summary>
        /// When the controller delivers a photo for the person of the shown event, that event's
        /// data is reloaded so the editor picks it up; Invoke runs the refresh on the form's thread
        /// whatever thread raises the event.
        /// </summary>
        private void onPhotoSent(object sender, PersonPhotoSentArgs e)
        {
            if (_currentInstance != null)
                if (_currentInstance.Message.GetParam(_adaptSettings.PERSON_ID_PARAM) == e.PersonId)
                {

                    this.Invoke(new Action<EventInstance>(refreshTemplateData), new object[] { _currentInstance });
                }
        }

        /// <summary>
        /// Finds the row by the instance's index in _templateMessages; the back color set here
        /// replaces the one taken from rule_service_color when the event was added.
        /// </summary>
        private void modifyInstanceState(EventInstance instance, EventsState newState)
        {
            instance.State = newState;
            eventslistView.Items[_templateMessages.IndexOf(instance)].ImageIndex = (int)newState;
            eventslistView.Items[_templateMessages.IndexOf(instance)].BackColor = 
                (instance.State == EventsState.ExpiredAction) ? System.Drawing.Color.Red : System.Drawing.Color.LightGray;
        }

        /// <summary>
        /// Silently does nothing when the form is hidden, a sound is already playing, or the name
        /// or data is empty.
        /// </summary>
        private void play(byte[] audioData, string path)
        {
            if (!this.Visible || _somethingPlaing || String.IsNullOrWhiteSpace(path) || audioData == null || audioData.Length == 0)
                return;

            // The audio is cached as a file next to the executing assembly; it is rewritten only
            // when missing or when its length differs from the supplied bytes, so same-sized new
            // content reuses the old file.
            string fullPath = System.IO.Path.GetDirectoryName(System.
                Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + path;

            if (!System.IO.File.Exists(fullPath) || new System.IO.FileInfo(fullPath).Length != audioData.Length)
                System.IO.File.WriteAllBytes(fullPath, audioData);

            _audioPlayer.Open(new Uri(fullPath, UriKind.Absolute));
            // Set here, before MediaOpened fires, so a second call right after this one is already
            // refused.
            _somethingPlaing = true;
            _audioPlayer.Play();
        }

        /// <summary>
        /// Runs once a second, on the UI thread once the handle exists and on a System.Timers.Timer
        /// thread before that, so every change to controls goes through Invoke. It first moves
        /// expired events to Expired (or removes them), then marks
        /// overdue unapproved ones as ExpiredAction, then re-evaluates visibility.
        /// </summary>
        private void onSkipTimer(object sender, ElapsedEventArgs e)
        {
            // Lifetime check: NeedsApprove and ExpiredAction events whose rule says the event
            // itself has expired are removed or turned to Expired.
            List<EventInstance> expiredMessages = _templateMessages.FindAll(tm => (tm.State == EventsState.NeedsApprove ||
                tm.State == EventsState.ExpiredAction) &&
                tm.Rule.IsEventExpired(tm.TimeStamp));

            expiredMessages.ForEach(ee =>
            {
                if (_showConfig.RemoveApproved)
                {
                    this.Invoke(new Action<EventInstance>(removeApprovedEvent), new object[] { ee });
                }
                else
                {
                    this.Invoke(new Action<EventInstance, EventsState>(modifyInstanceState),
                        new object[] { ee, EventsState.Expired });
                    // The editor is refreshed only when the expired event is the one currently
                    // shown.
                    if (_currentInstance != null && ee == _currentInstance)
                        this.Invoke(new Action<EventInstance>(refreshTemplateData), new object[] { ee });
                }
                
                checkCurrentSelection();
            });

            // Runs after the lifetime pass, so events just made Expired are not picked up; since
            // ExpiredAction is not NeedsApprove, each event is flagged and sounded at most once,
            // and the sound is lost if another one is playing.
            List<EventInstance> expiredActions = _templateMessages.FindAll(tm => tm.State == EventsState.NeedsApprove &&
                tm.Rule.IsActionExpired(tm.TimeStamp));

            expiredActions.ForEach(ee =>
            {
                this.Invoke(new Action<EventInstance, EventsState>(modifyInstanceState),
                        new object[] { ee, EventsState.ExpiredAction });
                this.Invoke(new Action<byte[], string>(play),
                    new object[] { ee.Template.GetAudioBytes(true), ee.Template.GetAudioFileName(true) });
            });

            // With ShowType Always the timer never changes visibility.
            if ((_showConfig != null) && (_showConfig.ShowType != ShowConfiguration.ShowTypes.Always))
                ChangeVisibility(_forcedHide);
        }

        private void refreshFormLocation()
        {
            if (_placement == null) return;

            // A fixed layout gets no border, so the user cannot resize it.
            this.FormBorderStyle = (_placement.IsFixedLayout) ? FormBorderStyle.None : FormBorderStyle.Sizable;
            TopMost = _placement.IsTopLevel;
            int monitor = _placement.Monitor;

            // Screens are ordered by left edge here and then re-sorted by top edge below. Two
            // screens side by side at top 0 with left 0 and 1920 are not swapped by the Top pass,
            // so Monitor 1 is the left one and Monitor 2 the right one.
            Screen[] screens = Screen.AllScreens;
            for (int i = 0; i < screens.Length; i++)
            {
                for (int k = i; k < screens.Length; k++)
                {
                    if (screens[k].Bounds.Left < screens[i].Bounds.Left)
                    {
                        Screen sc = screens[k];
                        screens[k] = screens[i];
                        screens[i] = sc;
                    }
                }
            }

            for (int i = 0; i < screens.Length; i++)
            {
                for (int k = i; k < screens.Length; k++)
                {
                    if (screens[k].Bounds.Top < screens[i].Bounds.Top)
                    {
                        Screen sc = screens[k];
                        screens[k] = screens[i];
                        screens[i] = sc;
                    }
                }
            }

            Screen screen;
            // Monitor 0 means the primary screen. A positive value is 1-based into the sorted
            // array, and a value past the end falls back to index 0; Monitor 3 with two screens
            // becomes 2, and since 2 < 3 it becomes 0.
            if (monitor == 0) screen = Screen.PrimaryScreen;
            else
            {
                if (monitor > 0) monitor--;
                if (screens.Count() < monitor + 1) monitor = 0;
                screen = screens[monitor];
            }

            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;

            // Rect values are percentages of the chosen screen, with width and height at least 16.
            // On a 1920x1080 screen, X 50 and Width 10 give left 960 and width 1920*16/100 = 307
            // by integer division.
            Location = new System.Drawing.Point(
                screen.Bounds.Left + screen.Bounds.Width * _placement.Rect.X / 100,
                screen.Bounds.Top + screen.Bounds.Height * _placement.Rect.Y / 100);
            Size = new System.Drawing.Size(
                screen.Bounds.Width * Math.Max(16, _placement.Rect.Width) / 100,
                screen.Bounds.Height * Math.Max(16, _placement.Rect.Height) / 100);

            // Saved layout is restored only on the first pass and only if the saved client size
            // equals the size just computed; the flag is set either way, and saving starts from
            // then on.
            GUIParams gparams = RegistryGUIHelper.GetGUIParams(_rootId);
            if (!_guiParamsSet && (gparams!=null))
                if (ClientSize == gparams.ClientSize)
                {
                    this.SuspendLayout();
                    paramsProperyGrid.PropertySort = gparams.PropSort;
                    // Sizes are applied before the splitter distances that are bounded by them;
                    // SuspendLayout holds the layout passes until all values are in.
                    mainSplitContanier.Size = gparams.ClientSize;
                    propCommentSplitter.Size = gparams.PropSplitSize;

                    internalSplitContainer.SplitterDistance = gparams.InternalSplitterDistance;
                    mainSplitContanier.SplitterDistance = gparams.MainSplitterDistance;
                    propCommentSplitter.SplitterDistance = gparams.PropSplitterSplitterDistance;                    
                    _listTypeColumn.Width = gparams.ListTypeColumnWidth;
                    _listObjectColumn.Width = gparams.ListObjectColumnWidth;
                    _listActionColumn.Width = gparams.ListActionColumnWidth;
                    _listUserColumn.Width = gparams.ListUserColumnWidth;
                    _listDateTimeColumn.Width = gparams.ListDateTimeColumnWidth;
                    paramsProperyGrid.MoveSplitterTo(gparams.GridSplitterDistance);

                    this.ResumeLayout();
                }

            _guiParamsSet = true;
        }
        
        /// <summary>
        /// Stores the placement and applies it at once; ChangeVisibility applies it again whenever
        /// it shows the form.
        /// </summary>
        internal void RefreshMainFormLocation(Placement placement)
        {
            _placement = placement;
            refreshFormLocation();
        }

        internal void SetShowConfig(ShowConfiguration config)
        {
            ShowConfiguration oldConfig = _showConfig;
            _showConfig = config;

            // Switching to remove-approved mode also drops events that already finished: Expired,
            // ExternalApprove and Approved.
            if (_showConfig.RemoveApproved)
                _templateMessages.FindAll(tm => tm.State == EventsState.Expired ||
                    tm.State == EventsState.ExternalApprove || tm.State == EventsState.Approved).
                        ForEach(tm => removeApprovedEvent(tm));
                    
            // A length of zero or less collapses the list panel and skips trimming here.
            if (_showConfig.MaxListLength <= 0)
                internalSplitContainer.Panel2Collapsed = true;
            else
            {
                // Keeps the newest MaxListLength events. With 12 events and a limit of 10,
                // GetRange(0, 2) removes the two oldest; GetRange returns a copy, so the removals
                // do not disturb the ForEach.
                if (_templateMessages.Count > _showConfig.MaxListLength)
                    _templateMessages.GetRange(0, _templateMessages.Count - _showConfig.MaxListLength).
                        ForEach(tm => removeApprovedEvent(tm));

                internalSplitContainer.Panel2Collapsed = false;
            }
            
            // The Clear menu is usable only when the configuration allows clearing.
            eventslistView.ContextMenuStrip.Enabled = config.CanBeCleared;                

            // Columns are rebuilt only on the first configuration or when an option that adds or
            // removes a column changes. The object and date-time columns are always present, and
            // each row then rebuilds its subitems to match.
            if ((oldConfig == null) ||
                (config.HideType != oldConfig.HideType) ||
                (config.HideEvent != oldConfig.HideEvent) ||
                (config.UserViewMode != oldConfig.UserViewMode))
            {              
                eventslistView.SuspendLayout();
                eventslistView.Columns.Clear();

                if (!config.HideType)
                    eventslistView.Columns.Add(_listTypeColumn);

                eventslistView.Columns.Add(_listObjectColumn);
                if (!config.HideEvent)
                    eventslistView.Columns.Add(_listActionColumn);
                                
                if (config.UserViewMode != ShowConfiguration.UserViewModes.Hide)
                    eventslistView.Columns.Add(_listUserColumn);
                                   
                eventslistView.Columns.Add(_listDateTimeColumn);

                _templateMessages.ForEach(m => m.UpdateSubitems(config));

                eventslistView.ResumeLayout();
            }
            // Selection is re-evaluated because the select mode or the list contents may have
            // changed.
            checkCurrentSelection();
        }
        
        /// <summary>
        /// A changed template is reloaded in full (refreshOnly false), but only when the shown
        /// event uses it.
        /// </summary>
        internal void TemplateChanged(Template source)
        {
            if ((_currentInstance != null) && (_currentInstance.Template == source))
                showTemplate(_currentInstance, false);
        }

        /// <summary>
        /// Checks run in order: Always wins, then an empty list hides, then NeverHides shows, then
        /// the unapproved rule, and otherwise the timed rule.
        /// </summary>
        private bool getExpectedVisibility()
        {
            if (_showConfig.ShowType == ShowConfiguration.ShowTypes.Always)
                return true;
            if (_templateMessages.Count == 0)
                return false;
            if (_showConfig.ShowTime == ShowConfiguration.ShowTimes.NeverHides)
                return true;
            if (_showConfig.ShowTime == ShowConfiguration.ShowTimes.WhileUnapprovedExists)
                return _templateMessages.Any(tm => tm.State == EventsState.NeedsApprove);
            else
            {
                // The ShowTime value, as an integer, indexes these delays in seconds. The newest
                // event's age is compared with it, so with index 3 (15 s) an event 20 s old hides
                // the form.
                double[] delays = new double[] { 5, 7, 10, 15, 20, 30, 60, 120, 300, 600 };
                double showingTime = (DateTime.Now - _templateMessages.Last().TimeStamp).TotalSeconds;

                return (showingTime < delays[(int)_showConfig.ShowTime]);
            }
        }

        /// <summary>
        /// forceHide is stored even when the handle is missing, so later calls that pass
        /// _forcedHide back keep it; Invoke needs a handle, hence the early return.
        /// </summary>
        internal void ChangeVisibility(bool forceHide)
        {
            this._forcedHide = forceHide;

            if (!this.IsHandleCreated)
                return;

            if (forceHide)
            {
                this.Invoke(new Action(this.Hide));
            }
            else
            {
                // Each call that finds the form should be visible, including each timer tick,
                // shows it and re-applies the placement, unless a comment dialog is open.
                if (getExpectedVisibility())
                {
                    if (!_commentFormShown)
                    {
                        this.Invoke(new Action(this.Show));
                        this.Invoke(new Action(refreshFormLocation));
                    }
                }
                else
                    this.Invoke(new Action(this.Hide));
            }
        }

        /// <summary>
        /// The row is removed first because removeInstanceFromEventList finds it by the instance's
        /// position in _templateMessages, which is gone after Remove.
        /// </summary>
        private void removeApprovedEvent(EventInstance instance)
        {         
            removeInstanceFromEventList(instance);
            if (_currentInstance == instance)
                _currentInstance = null;
            _templateMessages.Remove(instance);
            
            // An empty list also clears the editor.
            if (_templateMessages.Count == 0)
                showTemplate(null, false);
        }

        private void onTemplateButtonPressed(object sender, ButtonArgs e)
        {
            #region comments
            // The selected row index is used directly as the _templateMessages index, which relies
            // on both lists keeping the same order. Without a selection the event shown in the
            // editor is used.
            EventInstance inst = eventslistView.SelectedIndices.Count > 0 ? _templateMessages[eventslistView.SelectedIndices[0]] : _currentInstance;
            if (inst == null) return;
            string Comment = string.Empty;
            // If the reaction needs a comment, a modal dialog asks for it; which dialog depends on
            // the OperatorCustomMark setting, and anything but OK abandons the approval without
            // telling the controller.
            if (_controller.IsReactNeedsToBeCommented(e.ReactID))
            {
                _commentFormShown = true;
                if (event_manager_run.Properties.Settings.Default.OperatorCustomMark)
                {
                    OperatorCustomForm ff = new OperatorCustomForm();
                    if (ff.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        _commentFormShown = false;
                        return;
                    }
                    else
                        Comment = ff.Comment;
                }
                else
                {
                    OperatorCommentForm ff = new OperatorCommentForm();
                    if (ff.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        _commentFormShown = false;
                        return;
                    }
                    else
                        Comment = ff.Comment;
                }
                                
                _commentFormShown = false;
                // While the dialog was open the timer may have expired or removed the event, so
                // nothing is reported unless it is still awaiting approval and still in the list.
                if ((inst.State != EventsState.NeedsApprove && inst.State != EventsState.ExpiredAction) || !this._templateMessages.Contains(inst))
                    return;
            }
            #endregion comments

            if (_showConfig.RemoveApproved)
                removeApprovedEvent(inst);
            else
            {
                modifyInstanceState(inst, EventsState.Approved);
                refreshTemplateData(inst);
            }

            checkCurrentSelection();

            // The controller is told last, with the comment, which is empty when none was
            // required.
            _controller.TemplateReactOccurs(e, inst.Message, Comment);
        }
        #region events

        /// <summary>
        /// Clears the list, the event collection and the editor together; with an empty list the
        /// form then hides unless ShowType is Always.
        /// </summary>
        private void onEventsMenuClear(object sender, EventArgs e)
        {
            if (_templateMessages.Count > 0)
            {
                eventslistView.Items.Clear();
                _templateMessages.Clear();
                _currentInstance = null;
                showTemplate(null, false);
                checkCurrentSelection();
                ChangeVisibility(_forcedHide);
            }
        }

        #endregion events

        /// <summary>
        /// Writes a full layout snapshot on every change, but only after the first placement pass.
        /// </summary>
        private void onGUIParamsChanged(object sender, EventArgs e)
        {
            if (!_guiParamsSet) return;

            RegistryGUIHelper.SetGUIParams(_rootId, new GUIParams()
            {
                ClientSize = ClientSize,
                PropSplitSize = propCommentSplitter.Size,//Size

                MainSplitterDistance = mainSplitContanier.SplitterDistance,//int
                InternalSplitterDistance = internalSplitContainer.SplitterDistance,//int 
                PropSplitterSplitterDistance = propCommentSplitter.SplitterDistance,//int
                PropSort = paramsProperyGrid.PropertySort,

                ListTypeColumnWidth = _listTypeColumn.Width,//int
                ListObjectColumnWidth = _listObjectColumn.Width,//int
                ListActionColumnWidth = _listActionColumn.Width,//int
                ListUserColumnWidth = _listUserColumn.Width,//int
                ListDateTimeColumnWidth = _listDateTimeColumn.Width,//int

                GridSplitterDistance = paramsProperyGrid.GetInternalLabelWidth()//int
            });
        }
        /// <summary>
        /// The rule builds the object shown in the grid and an optional comment text from the
        /// message; null clears both.
        /// </summary>
        private void updatePropsGUI(EventInstance instance)
        {
            bool dontUserView = false;
            string commentString = null;


            CustomType type = instance == null ? null : instance.Rule.GetParameterizedObject(instance.Message, out dontUserView, out commentString);
            this.paramsProperyGrid.SelectedObject = type;
            this.commentRichText.Text = commentString ?? String.Empty;
            // The comment panel is collapsed when there is no comment. The grid panel is collapsed
            // when there is a comment and dontUserView is false, so both are never collapsed
            // together.
            this.propCommentSplitter.Panel2Collapsed = commentString == null;
            this.propCommentSplitter.Panel1Collapsed = commentString != null && !dontUserView;

            switch (_showConfig.PropShowType)
            {

                case ShowConfiguration.PropShowTypes.Always:
                    this.mainSplitContanier.Panel2Collapsed = false;
                    break;
                case ShowConfiguration.PropShowTypes.Never:
                    this.mainSplitContanier.Panel2Collapsed = true;
                    break;
                // In the remaining mode the properties panel appears only for messages carrying
                // the rule_service_pflag parameter.
                default:
                    this.mainSplitContanier.Panel2Collapsed = instance == null || !instance.Message.ContainsParam("rule_service_pflag");
                    break;
            }
        }

        /// <summary>
        /// The row may not exist yet: AddTemplateMessage adds to _templateMessages before the row
        /// is added, and may remove the oldest event in between.
        /// </summary>
        private void removeInstanceFromEventList(EventInstance instance)
        {
            int ind = this._templateMessages.IndexOf(instance);
            if (ind != -1 && this.eventslistView.Items.Count > ind)
            {
                eventslistView.Items.RemoveAt(ind);
            }
        }
        /// <summary>
        /// Runs once per instance through PhotoUpdated, and ids with characters that are invalid in
        /// file names are skipped.
        /// </summary>
        private void checkPersonPhoto(EventInstance instance)
        {
            if (instance == null || instance.Message == null || instance.PhotoUpdated) return;
            instance.PhotoUpdated = true;

            string personId = instance.Message.GetParam(_adaptSettings.PERSON_ID_PARAM);
            if (!string.IsNullOrWhiteSpace(personId) && personId.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0)
            {
                // The local file is person-id.bmp in the photo folder under the parent of the
                // application's base directory. The controller gets whether it exists, its
                // last-write time (MinValue if missing), the relative path and the local path; a
                // delivered photo comes back through onPhotoSent.
                string fileName = string.Format("{0}..\\{1}\\{2}.bmp", System.AppDomain.CurrentDomain.BaseDirectory, _adaptSettings.PHOTO_FOLDER,  personId);
                bool exists = System.IO.File.Exists(fileName);
                _controller.PersonFileRequested(personId, exists, exists ? System.IO.File.GetLastWriteTime(fileName) : DateTime.MinValue,
                    string.Format("\\{0}\\{1}.bmp", _adaptSettings.PHOTO_FOLDER, personId), fileName);
            }
        }

        private void refreshTemplateData(EventInstance instance)
        {
            // Finished events (Approved, ExternalApprove, Expired) pass false as the editor's last
            // argument, and all other states pass true.
            bool forceRequeryAll = instance.State == EventsState.Approved || instance.State == EventsState.ExternalApprove || instance.State == EventsState.Expired;
            checkPersonPhoto(instance);
            obvetixEditorControl.RefreshTemplateData(instance.Message, _adaptSettings, !forceRequeryAll);
        }

        /// <summary>
        /// With refreshOnly true the XAML is not decoded and reloaded, and only the data is
        /// refreshed.
        /// </summary>
        private void showTemplate(EventInstance instance, bool refreshOnly)
        {
            if (instance == null)
            {
                obvetixEditorControl.LoadTemplate(null, true, false);
                return;
            }
            // Controls the controller holds are released before the editor content is replaced.
            _controller.FreeAllControls();
            if (!refreshOnly)
            {
                // The template XAML is stored base64-encoded as UTF-8 in the template's "template"
                // parameter.
                String xaml = Encoding.UTF8.GetString(Convert.FromBase64String(instance.Template.DrarerexParams.GetParam("template")));
                obvetixEditorControl.LoadTemplate(xaml, true, false);
                GC.Collect();
            }
            refreshTemplateData(instance);
            obvetixEditorControl.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Removes the row and the event at the same index, keeping both collections aligned.
        /// </summary>
        private void removeTemplate(int index)
        {
            eventslistView.Items.RemoveAt(index);
            _templateMessages.RemoveAt(index);
        }

        /// <summary>
        /// Approval coming from outside, matched by rule_service_guid against the first event that
        /// is NeedsApprove or Approved.
        /// </summary>
        internal void ApproveEvent(string guid)
        {
            if (String.IsNullOrWhiteSpace(guid)) return;
            EventInstance eventInstance = _templateMessages.FirstOrDefault(tm =>
                tm.Message.GetParam("rule_service_guid") == guid && (tm.State == EventsState.NeedsApprove || tm.State == EventsState.Approved));

            if (eventInstance == null) return;

            int index = _templateMessages.IndexOf(eventInstance);

            // In remove-approved mode even an already Approved match is removed. Otherwise only
            // NeedsApprove changes: its state becomes Approved while the row shows the
            // ExternalApprove image, and its back color is left as it was.
            if (_showConfig.RemoveApproved)
                removeApprovedEvent(eventInstance);
            else
                if (eventInstance.State == EventsState.NeedsApprove)
                {
                    eventInstance.State = EventsState.Approved;
                    refreshTemplateData(eventInstance);
                    eventslistView.Items[index].ImageIndex = (int)EventsState.ExternalApprove;
                }

            checkCurrentSelection();
        }

        private void setEventsListViewSelectedIndex(int index)
        {
            // Selecting the row raises ItemSelectionChanged, so onSelectionChanged sets
            // _currentInstance and loads the editor.
            this.eventslistView.Items[index].Selected = true;
        }

        /// <summary>
        /// Picks the event to select: events awaiting approval come first, otherwise the last Info
        /// event if SelectLastInfo is on, otherwise the current one. With states [Info,
        /// NeedsApprove, ExpiredAction], LastUnapproved picks index 2 and FirstUnaproved index 1.
        /// </summary>
        private void checkCurrentSelection()
        {
            EventInstance newInstance = _currentInstance;
            bool hasApprovable = _templateMessages.Any(tm => tm.State == EventsState.NeedsApprove || tm.State == EventsState.ExpiredAction);
            bool hasInfo = _templateMessages.Any(tm => tm.State == EventsState.Info);

            if (hasApprovable)
            {
                if (_showConfig.SelectType == ShowConfiguration.SelectTypes.LastUnapproved)
                    newInstance = _templateMessages.Last(tm => tm.State == EventsState.NeedsApprove || tm.State == EventsState.ExpiredAction);
                else
                    if (_showConfig.SelectType == ShowConfiguration.SelectTypes.FirstUnaproved)
                        newInstance = _templateMessages.First(tm => tm.State == EventsState.NeedsApprove || tm.State == EventsState.ExpiredAction);
            }
            else
                if (_showConfig.SelectLastInfo && hasInfo)
                    newInstance = _templateMessages.Last(tm => tm.State == EventsState.Info);

            // The row is selected only when the choice changed, but the property grid is refreshed
            // every time; both go through Invoke so timer-thread callers work.
            if (newInstance != null && newInstance != _currentInstance)
            {
                this.Invoke(new Action<int>(setEventsListViewSelectedIndex), new object[] { _templateMessages.IndexOf(newInstance) });
            }
            this.Invoke(new Action<EventInstance>(updatePropsGUI), new object[] { newInstance });
        }

        /// <summary>
        /// Copies source type, source id and action from message parameters into the message's
        /// fields. Templates with buttons start as NeedsApprove and others as Info.
        /// </summary>
        internal void AddTemplateMessage(ref Msg message, Template template, Rule rule)
        {
            message.SourceType = message.GetParam("rule_service_src_type");
            message.SourceId = message.GetParam("rule_service_src_id");
            message.Action = message.GetParam("rule_service_action");
            EventInstance instance = new EventInstance(
                message,
                template,
                rule,
                template.AreButtonsExists() ? EventsState.NeedsApprove : EventsState.Info,
                _showConfig);
            instance.UseItemStyleForSubItems = true;
            // Row color comes from rule_service_color, falling back to the configured background
            // color.
            instance.BackColor = Utils.ParseCOLORREF(message.GetParam("rule_service_color"), _showConfig.BGColor);
                       
            this.Invoke(new Action(() => { _templateMessages.Add(instance); }));
            // A limit of 0 keeps only the new event. Otherwise one oldest event is dropped per
            // add, so with a limit of 3 and 3 events, the fourth add briefly makes 4 and removing
            // index 0 brings it back to 3.
            if (_showConfig.MaxListLength == 0)
            {
                if (_templateMessages.Count > 1)
                    this.Invoke(new Action<EventInstance>(removeApprovedEvent), new object[] { _templateMessages[0] });
            }
            else
                if (_templateMessages.Count > _showConfig.MaxListLength)
                    this.Invoke(new Action<EventInstance>(removeApprovedEvent), new object[] { _templateMessages[0] });

            // The row is appended after the trim so its index matches the instance's new position
            // in _templateMessages.
            this.Invoke(new Action(() => { eventslistView.Items.Add(instance); }));

            ChangeVisibility(_forcedHide);
            checkCurrentSelection();
            // Rules that notify play the template's normal sound, and the timer plays the overdue
            // variant.
            if (rule.NotifyOnEvent)
                this.Invoke(new Action<byte[], string>(play), new object[] { template.GetAudioBytes(false), template.GetAudioFileName(false) });
        }

        /// <summary>
        /// A deselection with events still listed is ignored, so the editor keeps showing the last
        /// event.
        /// </summary>
        private void onSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            EventInstance inst = !e.IsSelected ? null : _templateMessages[e.ItemIndex];
            if (inst != null || _templateMessages.Count == 0)
            {
                // When the new event shares the current one's template, showTemplate only
                // refreshes data instead of reloading the XAML.
                bool hasSameTemplate = _currentInstance != null && _currentInstance.Template == inst.Template;
                _currentInstance = inst;
                showTemplate(inst, hasSameTemplate);
                e.Item.EnsureVisible();
                updatePropsGUI(inst);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.editorHostControl = new System.Windows.Forms.Integration.ElementHost();
            this.obvetixEditorControl = new EditorWpf.ObvetixEditor();
            this.eventslistView = new QuadeDor.DeselectableLisView();
            this.eventsListViewMenuClear = new System.Windows.Forms.ToolStripMenuItem();
            this.mainSplitContanier = new System.Windows.Forms.SplitContainer();
            this.internalSplitContainer = new System.Windows.Forms.SplitContainer();
            this.propCommentSplitter = new System.Windows.Forms.SplitContainer();
            this.paramsProperyGrid = new System.Windows.Forms.PropertyGrid();
            this.commentRichText = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContanier)).BeginInit();
            this.mainSplitContanier.Panel1.SuspendLayout();
            this.mainSplitContanier.Panel2.SuspendLayout();
            this.mainSplitContanier.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.internalSplitContainer)).BeginInit();
            this.internalSplitContainer.Panel1.SuspendLayout();
            this.internalSplitContainer.Panel2.SuspendLayout();
            this.internalSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.propCommentSplitter)).BeginInit();
            this.propCommentSplitter.Panel1.SuspendLayout();
            this.propCommentSplitter.Panel2.SuspendLayout();
            this.propCommentSplitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // editorHostControl
            // 
            this.editorHostControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editorHostControl.Location = new System.Drawing.Point(0, 0);
            this.editorHostControl.Name = "editorHostControl";
            this.editorHostControl.Size = new System.Drawing.Size(438, 338);
            this.editorHostControl.TabIndex = 3;
            this.editorHostControl.Text = "editorHostControl";
            this.editorHostControl.Child = this.obvetixEditorControl;
            // 
            // eventslistView
            // 
            this.eventslistView.BackColor = QuadeDor.event_manager_run.Properties.Settings.Default.ListBackColor;
            this.eventslistView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eventslistView.ForeColor = QuadeDor.event_manager_run.Properties.Settings.Default.ListForecolor;
            this.eventslistView.FullRowSelect = true;
            this.eventslistView.HideSelection = false;
            this.eventslistView.Location = new System.Drawing.Point(0, 0);
            this.eventslistView.MultiSelect = false;
            this.eventslistView.Name = "eventslistView";
            this.eventslistView.Size = new System.Drawing.Size(438, 135);
            this.eventslistView.TabIndex = 7;
            this.eventslistView.UseCompatibleStateImageBehavior = false;
            this.eventslistView.View = System.Windows.Forms.View.Details;
            this.eventslistView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.onSelectionChanged);
            // 
            // eventsListViewMenuClear
            // 
            this.eventslistView.ContextMenuStrip = new ContextMenuStrip();
            this.eventslistView.ContextMenuStrip.Items.Add(this.eventsListViewMenuClear);
            this.eventsListViewMenuClear.Name = "eventsListViewMenuClear";
            this.eventsListViewMenuClear.Size = new System.Drawing.Size(32, 19);
            this.eventsListViewMenuClear.Text = QuadeDor.event_manager_run.Properties.Resources.GUIMenuRemoveList;
            this.eventsListViewMenuClear.Click += new System.EventHandler(this.onEventsMenuClear);
            // 
            // mainSplitContanier
            // 
            this.mainSplitContanier.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitContanier.Location = new System.Drawing.Point(0, 0);
            this.mainSplitContanier.Name = "mainSplitContanier";
            // 
            // mainSplitContanier.Panel1
            // 
            this.mainSplitContanier.Panel1.Controls.Add(this.internalSplitContainer);
            this.mainSplitContanier.Panel1MinSize = 172;
            // 
            // mainSplitContanier.Panel2
            // 
            this.mainSplitContanier.Panel2.Controls.Add(this.propCommentSplitter);
            this.mainSplitContanier.Panel2MinSize = 100;
            this.mainSplitContanier.Size = new System.Drawing.Size(816, 477);
            this.mainSplitContanier.SplitterDistance = 438;
            this.mainSplitContanier.TabIndex = 8;
            // 
            // internalSplitContainer
            // 
            this.internalSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.internalSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.internalSplitContainer.Name = "intenalSplitContainer";
            this.internalSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // internalSplitContainer.Panel1
            // 
            this.internalSplitContainer.Panel1.Controls.Add(this.editorHostControl);
            this.internalSplitContainer.Panel1MinSize = 144;
            // 
            // internalSplitContainer.Panel2
            // 
            this.internalSplitContainer.Panel2.Controls.Add(this.eventslistView);
            this.internalSplitContainer.Panel2MinSize = 70;
            this.internalSplitContainer.Size = new System.Drawing.Size(438, 477);
            this.internalSplitContainer.SplitterDistance = 338;
            this.internalSplitContainer.TabIndex = 0;
            // 
            // propCommentSplitter
            // 
            this.propCommentSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propCommentSplitter.Location = new System.Drawing.Point(0, 0);
            this.propCommentSplitter.Name = "propCommentSplitter";
            this.propCommentSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // propCommentSplitter.Panel1
            // 
            this.propCommentSplitter.Panel1.Controls.Add(this.paramsProperyGrid);
            this.propCommentSplitter.Panel2.Controls.Add(this.commentRichText);
            this.propCommentSplitter.Size = new System.Drawing.Size(374, 477);
            this.propCommentSplitter.SplitterDistance = 194;
            this.propCommentSplitter.TabIndex = 1;
            // 
            // paramsProperyGrid
            // 
            this.paramsProperyGrid.BackColor = QuadeDor.event_manager_run.Properties.Settings.Default.MainBackcolor;
            this.paramsProperyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paramsProperyGrid.HelpVisible = false;
            this.paramsProperyGrid.Location = new System.Drawing.Point(0, 0);
            this.paramsProperyGrid.Name = "paramsProperyGrid";
            this.paramsProperyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.paramsProperyGrid.Size = new System.Drawing.Size(374, 194);
            this.paramsProperyGrid.ViewBackColor = QuadeDor.event_manager_run.Properties.Settings.Default.GridBackcolor;
            this.paramsProperyGrid.ViewForeColor = QuadeDor.event_manager_run.Properties.Settings.Default.GridForecolor;
            this.paramsProperyGrid.TabIndex = 0;
            // 
            // commentRichText
            // 
            this.commentRichText.BackColor = QuadeDor.event_manager_run.Properties.Settings.Default.ControlsBackcolor;
            this.commentRichText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.commentRichText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commentRichText.ForeColor = QuadeDor.event_manager_run.Properties.Settings.Default.ControlsForecolor;
            this.commentRichText.Location = new System.Drawing.Point(0, 0);
            this.commentRichText.Name = "commentRichText";
            this.commentRichText.ReadOnly = true;
            this.commentRichText.Size = new System.Drawing.Size(374, 279);
            this.commentRichText.TabIndex = 0;
            this.commentRichText.Text = "";
            // 
            // ViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = QuadeDor.event_manager_run.Properties.Settings.Default.MainBackcolor;
            this.ClientSize = new System.Drawing.Size(816, 477);
            this.Controls.Add(this.mainSplitContanier);
            this.ForeColor = QuadeDor.event_manager_run.Properties.Settings.Default.MainForecolor;
            this.Icon = global::QuadeDor.event_manager_run.Properties.Resources.notifyIcon;
            this.MinimumSize = new System.Drawing.Size(320, 240);
            this.Name = "ViewForm";
            this.Text = global::QuadeDor.event_manager_run.Properties.Resources.GUIFormCaption;
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.mainSplitContanier.Panel1.ResumeLayout(false);
            this.mainSplitContanier.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContanier)).EndInit();
            this.mainSplitContanier.ResumeLayout(false);
            this.internalSplitContainer.Panel1.ResumeLayout(false);
            this.internalSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.internalSplitContainer)).EndInit();
            this.internalSplitContainer.ResumeLayout(false);
            this.propCommentSplitter.Panel1.ResumeLayout(false);
            this.propCommentSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.propCommentSplitter)).EndInit();
            this.propCommentSplitter.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Hosts the WPF template editor inside this WinForms window.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost editorHostControl;
        private EditorWpf.ObvetixEditor obvetixEditorControl;
        /// <summary>
        /// Kept as fields so SetShowConfig can add and remove them and the layout code can save and
        /// restore their widths.
        /// </summary>
        private System.Windows.Forms.ColumnHeader _listTypeColumn;
        private System.Windows.Forms.ColumnHeader _listObjectColumn;
        private System.Windows.Forms.ColumnHeader _listActionColumn;
        private System.Windows.Forms.ColumnHeader _listUserColumn;
        private System.Windows.Forms.ColumnHeader _listDateTimeColumn;
        private QuadeDor.DeselectableLisView eventslistView;
        private System.Windows.Forms.ToolStripMenuItem eventsListViewMenuClear;
        private System.Windows.Forms.SplitContainer mainSplitContanier;
        private System.Windows.Forms.SplitContainer internalSplitContainer;
        private System.Windows.Forms.PropertyGrid paramsProperyGrid;
        private System.Windows.Forms.SplitContainer propCommentSplitter;
        private System.Windows.Forms.RichTextBox commentRichText;
        private System.ComponentModel.IContainer components;
    }
}
