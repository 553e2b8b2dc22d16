/*
 * Hosts the application's main window: a tab strip of storage views (departments, time zones,
 * access levels, locations, optional worktime sub-tabs) plus up to five person-search tabs added
 * at run time. Storage events reach ObjectCreated, ObjectUpdated and ObjectRemoved, which look up
 * the views showing that object type and forward the change, then notify the shared
 * WaitController. Most internal methods are called from other threads and marshal onto the UI
 * thread with Invoke. Navigation events from the views all go to onNavigationRequest, which picks
 * a tab by NavigationPoint. Window size, position and selected tab are saved to and restored from
 * the registry helper or a placement config.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.GUI.Worktime;
using QuadeDor;
using System.Linq;

namespace QuadeDor.GUI
{
    internal partial class MainForm : ColorizedForm
    {
        /// <summary>
        /// Set only by RefreshAllViews; handlers that pass storage to views read it from here, so
        /// they see null until that call.
        /// </summary>
        private Storage _storage;
        /// <summary>
        /// Must be assigned before InitializeComponent, because the designer code passes it into
        /// each view's constructor.
        /// </summary>
        private QuadeDor.Objects.Root _rootInstance; 
        private WaitController _waitController; 
        /// <summary>
        /// Pairs each search TabPage with its view so menu handlers can find the view from the
        /// page; onPersonSearchRequest caps it at five entries.
        /// </summary>
        private List<Tuple<TabPage, PersonSearchControlView>> _searchPages; 
        /// <summary>
        /// Taken from the location view after InitializeComponent; it is not a tab of its own.
        /// </summary>
        private PersonLocationView _personLocationView; 
        /// <summary>
        /// Shown only while the form is hidden by OnClosing, and hidden again on double-click or by
        /// SetInterfaceState.
        /// </summary>
        private NotifyIcon _trayIcon;

        /// <summary>
        /// Saves the new size, position and selected tab after every user resize or move.
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);

            // Read before the new parameters are saved, so the old ClientSize can be compared with
            // the current one.
            MainFormParams prevFormParams = RegistryGUIHelper.Get().GetMainFormParameters();

            RegistryGUIHelper.Get().SetMainFormParameters(new MainFormParams(ClientSize, Location, 
                mainTab.SelectedIndex));

            // Views refresh their volatile data only on the first save or when the client size
            // changed; a pure move skips this.
            if ((prevFormParams == null) || prevFormParams.ClientSize != ClientSize)
            {
                _locationView.UpdateVolatileData();
                _personLocationView.UpdateVolatileData();
                _departmentsView.UpdateVolatileData();
                _departmentsView.GetPersonView().UpdateVolatileData();
                _timezonesView.UpdateVolatileData();
                _levelsView.UpdateVolatileData();

                _searchPages.ForEach((SearchPage) => SearchPage.Item2.UpdateVolatileData());
            }
        }
        
        /// <summary>
        /// The tray icon, wait controller, search list and root are set before InitializeComponent
        /// because the designer code uses the last two; event wiring comes after, once the views
        /// exist.
        /// </summary>
        internal MainForm(QuadeDor.Objects.Root root, Size clientSize, Point? location, int selectedTabIndex)
        {
            _trayIcon = new NotifyIcon();
            _trayIcon.Text = QuadeDor.account_manager_run.Properties.Resources.GUIMainCaption;
            _trayIcon.Icon = QuadeDor.account_manager_run.Properties.Resources.mainGuiIcon;
            _trayIcon.Visible = false;
            _trayIcon.MouseDoubleClick += onTrayMouseDoubleClick;

            _waitController = new WaitController(this);

            _searchPages = new List<Tuple<TabPage, PersonSearchControlView>>();
            _rootInstance = root;
            InitializeComponent(clientSize, location, selectedTabIndex);

            // Can only run here, since _locationView is created inside InitializeComponent.
            _personLocationView = _locationView.GetPersonLocationView();

            _departmentsView.OnDepartmentTypeIndexChanged += onDepartmentTypeIndexChanged;
            _levelsView.OnNavigationRequest += onNavigationRequest;
            _departmentsView.OnNavigationRequest += onNavigationRequest;
            _departmentsView.GetPersonView().OnNavigationRequest += onNavigationRequest;
            _departmentsView.GetPersonView().OnPersonSearchRequest += onPersonSearchRequest;
            _locationView.OnZoneOrRegionSelected += onZoneOrRegionSelected;
            _locationView.OnNavigationRequest += onNavigationRequest;
            _personLocationView.OnNavigationRequest += onNavigationRequest;
            _wtSchemesView.OnNavigationRequest += onNavigationRequest;
            _wtSchedulesView.OnNavigationRequest += onNavigationRequest;
        }

        /// <summary>
        /// The person location view gets a (region object, person) tuple when a person is selected,
        /// otherwise the bare selected object.
        /// </summary>
        private void onZoneOrRegionSelected(object sender, SelectZoneOrRegionArgs e)
        {
            _personLocationView.UpdateContent(_storage,
                e.SelectedPerson != null ? (object)Tuple.Create(e.SelectedObject, e.SelectedPerson) : (object)e.SelectedObject);
        }

        private void updateCaptions(string caption)
        {
            _trayIcon.Text = caption;
            Text = caption;
        }

        /// <summary>
        /// Removes only the pages from the tab control; the caller clears _searchPages.
        /// </summary>
        private void clearSearch()
        {
            mainTab.SuspendLayout();
            _searchPages.ForEach((sp) => mainTab.TabPages.Remove(sp.Item1));
            mainTab.ResumeLayout();
        }

        /// <summary>
        /// Rebuilds search tabs from saved volatile parameters, passing createOnLoadFlag true so
        /// the selected tab does not jump to each new page.
        /// </summary>
        internal void CreateSearchTabsByVolatileData()
        {
            // Page removal runs on the UI thread; the list is cleared after it so clearSearch
            // still sees the old pages.
            Invoke((Action) (() =>
            {
                clearSearch();
            }));
            _searchPages.Clear(); 
            VolatileGUIParametersHelper.Get().GetSerachViews().ForEach((kvp) => createSearchTab(
                kvp.Item1, kvp.Item2.PersonViewGuid, kvp.Item2.Expressions, 
                kvp.Item2.SearchTabName, kvp.Item2.SearchLimit, true));
        }

        /// <summary>
        /// May be called from any thread; the caption goes to both the window title and the tray
        /// tooltip.
        /// </summary>
        internal void UpdateCaptions(string caption)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string>(updateCaptions), caption);
            }
            else
            {
                updateCaptions(caption);
            }
        }

        private void doExternalNavigation(QuadeDor.StorageObjects.StorageObject navObj)
        {            
            // A Person goes to its department tab; anything else, which DoExternalNavigation
            // limits to CoreRegion, goes to the location tab.
            onNavigationRequest(this,
                new NavigationArgs(navObj is QuadeDor.StorageObjects.Person
                    ? NavigationPoint.ToPersonDepartment
                    : NavigationPoint.ToLocation, navObj, null));
        }

        internal void DoExternalNavigation(QuadeDor.StorageObjects.StorageObject navObj)
        {
            // Requests are dropped while the wait controller is busy and for any type other than
            // Person or CoreRegion.
            if ((navObj != null) && (!_waitController.Waiting))
            {
                if ((navObj is QuadeDor.StorageObjects.Person) || (navObj is QuadeDor.StorageObjects.CoreRegion))
                {
                    Invoke(new Action<QuadeDor.StorageObjects.StorageObject>(doExternalNavigation), 
                        navObj);
                }
            }
        }

        /// <summary>
        /// Sends the same (department, type index) tuple to the department person view and to each
        /// search tab's person view.
        /// </summary>
        private void onDepartmentTypeIndexChanged(object sender, ChangeDepartmentTypeIndexArgs e)
        {
            Tuple<QuadeDor.StorageObjects.Department, int> data = new Tuple<QuadeDor.StorageObjects.Department, int>(
                e.SelectedDepartment, e.CurrentIndex);
            _departmentsView.GetPersonView().UpdateContent(_storage, data);
            _searchPages.ForEach((sp) => Invoke(new Action<Storage, object>(sp.Item2.GetPersonView().UpdateContent), _storage, data));
        }

        /// <summary>
        /// Closing really happens only after CoreWorker reports it is released; before that the
        /// close is cancelled and the window hides to the tray.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (CoreWorker.Instance.IsReleased)
            {
                // Persists volatile view parameters such as search tabs before the form closes.
                VolatileGUIParametersHelper.Get().UpdateRegistry();
                base.OnClosing(e);
            }
            else
            {
                e.Cancel = true;
                _trayIcon.Visible = true;
                Hide();
            }
        }
        
        /// <summary>
        /// Double-clicking the tray icon shows the hidden form, or brings it to the front if
        /// already visible, then hides the icon.
        /// </summary>
        private void onTrayMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!Visible)
            {
                Show();
            }
            else
            {
                Activate();
            }

            _trayIcon.Visible = false;
        }        

        /// <summary>
        /// Forwards the file result to the main person view and to the person view of each open
        /// search tab, each on the UI thread.
        /// </summary>
        internal void ProcessCoreFileSentOrNotFound(string fileFullPath, bool isSentFlag)
        {
            Invoke(new Action<string, bool>(_departmentsView.GetPersonView().ProcessCoreFileSentOrNotFound),
                fileFullPath, isSentFlag);
            _searchPages.ForEach((sp) => Invoke(new Action<string, bool>(sp.Item2.GetPersonView().ProcessCoreFileSentOrNotFound),
                fileFullPath, isSentFlag));
        }

        internal void DepartmentsVisibilityChanged(Storage storage)
        {
            Invoke(new Action<Storage, object>(_departmentsView.UpdateContent), storage, null);
        }

        /// <summary>
        /// Visibility follows isActive; the tray icon is hidden only on request, otherwise left as
        /// it is.
        /// </summary>
        private void setInterfaceState(bool isActive, bool hideTrayIcon)
        {
            Visible = isActive;
            if (hideTrayIcon)
            {
                _trayIcon.Visible = false;
            }
        }

        internal void SetInterfaceState(bool isActive, bool hideTrayIcon)
        {
            Invoke((Action)(() => setInterfaceState(isActive, hideTrayIcon)));
        }

        /// <summary>
        /// Fallback placement used when the placement config has zero width and height.
        /// </summary>
        private void refreshPlacementByRegistrySettings()
        {
            MainFormParams refreshParams = RegistryGUIHelper.Get().GetMainFormParameters();
            // With nothing saved, the designer's size, location and tab stay and only the tab
            // control is made visible.
            if (refreshParams == null)
            {
                mainTab.Visible = true;
                return;
            }
            // The form is hidden while location, size and tab change, then shown again.
            Hide();
            Location = refreshParams.Location;
            ClientSize = refreshParams.ClientSize;
            mainTab.SelectedIndex = refreshParams.SelectedTabIndex;
            Show();
        }

        /// <summary>
        /// While the root reports an inactive status the form hides itself instead of activating.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            if (!_rootInstance.CurrentActivationStatus)
            {
                Visible = false;
            }
            else
            {
                base.OnActivated(e);            
            }            
        }

        /// <summary>
        /// Places the form from the placement config as percentages of a chosen monitor, optionally
        /// rebuilding saved search tabs first.
        /// </summary>
        private void refreshPlacement(bool loadAndApplyRegistryData)
        {
            if (loadAndApplyRegistryData)
            {
                CreateSearchTabsByVolatileData();
            }
            PlacementCfg cfg = CoreSingleton.Get().WindowConfig;
            // A width and height of zero both mean no config placement, so the registry settings
            // apply instead.
            if (cfg.Location.Width == 0 && cfg.Location.Height == 0)
            {
                refreshPlacementByRegistrySettings();
                return;
            }
            SuspendLayout();
            
            // A fixed layout removes the border so the user cannot resize the window.
            FormBorderStyle = cfg.IsFixedLayout ? FormBorderStyle.None : FormBorderStyle.Sizable;
            int monitor = cfg.Monitor;
            List<Screen> screens = Screen.AllScreens.ToList();
            // Monitors are sorted left to right by X, so cfg.Monitor counts screens from the left.
            screens.Sort((s1, s2) => s1.Bounds.X.CompareTo(s2.Bounds.X));
            // An index past the last monitor falls back to the leftmost one; with two screens and
            // Monitor 2, screen 0 is used.
            if (screens.Count < monitor + 1)
            {
                monitor = 0;
            }
            // Restores from minimized so the new location and size apply to a normal window.
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            Screen monitorScreen = screens[monitor];
            // Percentages of the monitor bounds: for a 1920x1080 screen at (0,0) with X 10 and Y 5
            // the form is placed at (192, 54).
            Location = new Point(monitorScreen.Bounds.Left + (monitorScreen.Bounds.Width * cfg.Location.X / 100), monitorScreen.Bounds.Top + (monitorScreen.Bounds.Height * cfg.Location.Y / 100));
            // Width and height have minimums of 30% and 20%; on that screen Width 50 and Height 10
            // give 960x216.
            Size = new Size(monitorScreen.Bounds.Width * Math.Max(30, cfg.Location.Width) / 100, monitorScreen.Bounds.Height * Math.Max(20, cfg.Location.Height) / 100);
            
            ResumeLayout();
        }

        /// <summary>
        /// Placement runs first, then visibility; the tray icon is left as it is here.
        /// </summary>
        internal void SetupGUI(bool interfaceState, bool loadAndApplyRegistryData)
        {
            Invoke((Action<bool>)((flag) => refreshPlacement(flag)), loadAndApplyRegistryData);
            Invoke((Action<bool, bool>)setInterfaceState, interfaceState, false);
        }

        internal void ProcessUpdateUserRights(UserRight userRight)
        {
            Invoke(new Action<UserRight>(_departmentsView.GetPersonView().ProcessUpdateUserRights), userRight);
        }

        internal void ProcessUpdateLevelsData()
        {
            Invoke(new Action<Storage, object>(_levelsView.UpdateContent), _storage, null);
        }

        internal void ProcessUpdateTimeZonesData()
        {
            Invoke(new Action<Storage, object>(_timezonesView.UpdateContent), _storage, null);
        }

        /// <summary>
        /// Department view gets the raw icon index, but search tabs get it plus one: type 1 with
        /// icon 2 sends (1, 3).
        /// </summary>
        internal void ProcessUpdateDepartmentTypeIconChange(int typeIndex, int actualIconIndex)
        {
            Invoke(new Action<int, int>(_departmentsView.ProcessUpdateDepartmentTypeIconChange), typeIndex, actualIconIndex);
            Tuple<int, int> switchArgs = new Tuple<int, int>(typeIndex, actualIconIndex + 1);
            _searchPages.ForEach((sp) => Invoke(new Action<Storage, object>(sp.Item2.UpdateContent), _storage, switchArgs));
        }

        /// <summary>
        /// Refreshes property display of the selected object in the department person view, the
        /// department view and every search tab.
        /// </summary>
        internal void ProcessUpdateOptionsVisibility()
        {
            Invoke(new Action(_departmentsView.GetPersonView().UpdateCurrentlySelectedViewObjectProperties));
            Invoke(new Action(_departmentsView.UpdateCurrentlySelectedViewObjectProperties));
            _searchPages.ForEach((sf) => Invoke(new Action(sf.Item2.UpdateCurrentlySelectedViewObjectProperties)));
        }

        /// <summary>
        /// Saves placement only for the four fixed tabs at indexes 0 to 3 (departments, time zones,
        /// levels, locations); worktime and search tabs are not saved as the start tab.
        /// </summary>
        private void onMainTabIndexChanged(object sender, EventArgs e)
        {
            if ((mainTab.SelectedIndex <= 3))
            {
                RegistryGUIHelper.Get().SetMainFormParameters(
                     new MainFormParams(ClientSize, Location, mainTab.SelectedIndex));
            }
        }

        /// <summary>
        /// On right click, finds the tab under the cursor and builds a context menu from that
        /// page's Tag string.
        /// </summary>
        private void onMainTabMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                for (int searchRequest = 0; searchRequest < mainTab.TabCount; searchRequest++)
                {
                    if (mainTab.GetTabRect(searchRequest).Contains(e.Location))
                    {
                        ContextMenuStrip cms = new ContextMenuStrip();
                        string type = mainTab.TabPages[searchRequest].Tag as string;

                        // Tabs without a string Tag get no menu.
                        if (type == null)
                        {
                            return;
                        }

                        switch (type)
                        {
                            case "DEPARTMENT":
                                cms.Items.AddRange(_departmentsView.GetPersonView().GetTopMenuItems());
                                cms.Items.AddRange(_departmentsView.GetTopMenuItems());
                                break;
                            case "TIMEZONE":
                                cms.Items.AddRange(_timezonesView.GetTopMenuItems());
                                break;
                            case "LEVEL":
                                cms.Items.AddRange(_levelsView.GetTopMenuItems());
                                break;
                            case "REGION":
                                cms.Items.AddRange(_locationView.GetTopMenuItems());
                                break;
                            case "WORK_SCHEDULE":
                                cms.Items.Add(new ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.WTUtilCaption, 
                                    Resources.wt_tool_png, onMenuWorktimeUtility));
                                cms.Items.Add(new ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.WTReportsRedirectMenu,
                                    Resources.misc_report, onShowWebReports));
                                break;
                            // Only createSearchTab assigns this tag, so these pages are always
                            // search tabs and can be closed or renamed.
                            case "PERSON":
                                // here we just know type is person search tab
                                cms.Items.Add(new TabOperationMenuItem(mainTab.TabPages[searchRequest], 
                                    Resources.misc_cancel, onMenuSearchTabClose, QuadeDor.account_manager_run.Properties.Resources.GUISearchTabMenuClose));
                                cms.Items.Add(new TabOperationMenuItem(mainTab.TabPages[searchRequest], 
                                    Resources.misc_rename, onMenuSearchTabRename, QuadeDor.account_manager_run.Properties.Resources.GUISearchTabMenuRename));
                                break;
                            default:
                                return;
                        }

                        // The menu is shown only when the chosen views returned items; any click
                        // on a tab returns without reaching base.OnMouseUp.
                        if (cms.Items.Count > 0)
                        {
                            cms.Show(this, e.Location);
                        }
                        return;
                    }
                }
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Creates a search tab and its view and records the pair in _searchPages; the Tag "PERSON"
        /// is what enables the close and rename menu.
        /// </summary>
        private void createSearchTab(Guid viewGuid, Guid personsViewGuid, List<List<ExpressionControl>> expressions, string tabName,
            int searchLimit, bool createOnLoadFlag)
        {
            // Size is copied from the first tab; ImageIndex 4 is the fifth image in the main tab's
            // image list.
            TabPage newPage = new ColorizedTabPage
            {
                Size = mainTab.TabPages[0].Size,
                Text = tabName,
                Tag = "PERSON",
                ImageIndex = 4,
                UseVisualStyleBackColor = true,
                Name = "Search"
            };

            PersonSearchControlView searchView = new PersonSearchControlView(_rootInstance, 
                viewGuid, personsViewGuid, tabName, _waitController, expressions, searchLimit);
            searchView.OnNavigationRequest += onNavigationRequest;
            _searchPages.Add(new Tuple<TabPage, PersonSearchControlView>(newPage, searchView));

            mainTab.TabPages.Add(newPage);
            newPage.Controls.Add(searchView);
            // Tabs opened by the user are selected at once; tabs rebuilt on load are not.
            if (!createOnLoadFlag)
            {
                mainTab.SelectedTab = newPage;
            }
        }

        /// <summary>
        /// A person view asked for a new search tab; at most five may be open at once.
        /// </summary>
        private void onPersonSearchRequest(object sender, PersonSearchArgs e)
        {
            if (_searchPages.Count >= 5)
            {
                MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.GUISearchTabsLimit, QuadeDor.account_manager_run.Properties.Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // Fresh GUIDs give the new search view and its person view their own saved-parameter
            // keys.
            Guid viewGuid = Guid.NewGuid();
            Guid pViewGuid = Guid.NewGuid();
            // Incoming expressions become a single group; null stays null. Search limit 0 is
            // passed for new tabs.
            List<List<ExpressionControl>> exprs = (e.Expressions != null) ?
                new List<List<ExpressionControl>>() {new List<ExpressionControl>(e.Expressions)} : 
                null;
            // A blank or whitespace-only tab name is replaced by the default caption.
            createSearchTab(viewGuid, pViewGuid, exprs, 
                string.IsNullOrWhiteSpace(e.TabName) ? QuadeDor.account_manager_run.Properties.Resources.GUISearchDefTabCation : e.TabName, 0, false);
        }

        private void onMenuWorktimeUtility(object sender, EventArgs e)
        {
            UpdateDBForm ufrm = new UpdateDBForm();
            ufrm.ShowDialog();
        }

        private void onShowWebReports(object sender, EventArgs e)
        {
            // Uses the first WTSupport child of the root; with none, the menu item does nothing.
            WTSupport wts = _rootInstance.FindFirstChild<WTSupport>((Predicate<WTSupport>)((WTSupport c) => true), false);
            if (wts == null)
            {
                return;
            }
            // A null URL and an empty URL show different messages and icons.
            if (wts.ReportsURL == null)
            {
                MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.WTReportsBadURL, QuadeDor.account_manager_run.Properties.Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (string.IsNullOrEmpty(wts.ReportsURL))
            {
                MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.WTReportsEmptyURL, QuadeDor.account_manager_run.Properties.Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // Opens the reports URL through the shell with its default handler.
            Process.Start(wts.ReportsURL);
        }

        private void onMenuSearchTabClose(object sender, EventArgs e)
        {
            // FindAll returns a separate list, so removing entries from _searchPages inside
            // ForEach does not alter the list being looped over.
            _searchPages.FindAll((sp) => sp.Item1 == (sender as TabOperationMenuItem).Page).ForEach((sp) =>
            {
                    // Saved parameters for both the person view and the search view are removed so
                    // the tab is not rebuilt on the next load.
                    VolatileGUIParametersHelper.Get().RemoveView(sp.Item2.GetPersonView().ViewGuid);
                    VolatileGUIParametersHelper.Get().RemoveView(sp.Item2.ViewGuid);
                    sp.Item2.OnNavigationRequest -= onNavigationRequest;
                    _searchPages.Remove(sp);
            });
            mainTab.TabPages.Remove((sender as TabOperationMenuItem).Page);
        }

        /// <summary>
        /// Renames a search tab through a dialog; the new name goes to the page caption and to the
        /// search view.
        /// </summary>
        private void onMenuSearchTabRename(object sender, EventArgs e)
        {
            TabPage renPage = (sender as TabOperationMenuItem).Page;
            RenameForm rForm = new RenameForm(renPage.Text);
            if (rForm.ShowDialog() == DialogResult.OK)
            {
                (sender as TabOperationMenuItem).Page.Text = rForm.GetResult();
                _searchPages.FindAll((sp) => 
                    sp.Item1 == (sender as TabOperationMenuItem).Page).ForEach((sp) =>
                {
                    sp.Item2.OnSearchTabCaptionRenamed(rForm.GetResult());
                });
            }
        }

        /// <summary>
        /// Chooses tab and view by NavigationPoint, selects that tab, then asks the view to show
        /// the subject.
        /// </summary>
        private void onNavigationRequest(object sender, NavigationArgs e)
        {
            TabPage page;
            IStorageItemManager navView;

            switch (e.Where)
            {
                // Index 0 is the departments page because it is added to mainTab first; indexes 1
                // to 3 follow the designer's add order.
                case NavigationPoint.ToPersonDepartment:
                    page = mainTab.TabPages[0];
                    navView = _departmentsView;
                    break;
                case NavigationPoint.ToTimezone:
                    page = mainTab.TabPages[1];
                    navView = _timezonesView;
                    break;
                case NavigationPoint.ToAccessLevel:
                    page = mainTab.TabPages[2];
                    navView = _levelsView;
                    break;
                case NavigationPoint.ToLocation:
                // Person-location requests go to the location view, the same as plain location
                // requests.
                case NavigationPoint.ToPersonLocation:
                    page = mainTab.TabPages[3];
                    navView = _locationView;
                    break;
                case NavigationPoint.ToWorktime:
                    // Ignored when the storage lacks the worktime feature, because then
                    // RefreshAllViews removes that page.
                    if (!_storage.WorktimeFeature)
                    {
                        return;
                    }
                    page = worktimePage;
                    // The sub-tab follows the subject type; other subjects, holidays included, are
                    // ignored.
                    if (e.Subject is WTSchedule)
                    {
                        worktimeTab.SelectedTab = wtSchedulesPage;
                        navView = _wtSchedulesView;
                    }
                    else if (e.Subject is WTDocument)
                    {
                        worktimeTab.SelectedTab = wtDocumentsPage;
                        navView = _wtDocumentsView;
                    }
                    else if (e.Subject is WTScheme)
                    {
                        worktimeTab.SelectedTab = wtSchemesPage;
                        navView = _wtSchemesView;
                    }
                    else if (e.Subject is WTPeriod)
                    {
                        worktimeTab.SelectedTab = wtPeriodsPage;
                        navView = _wtPeriodsView;
                    }
                    else
                    {
                        return;
                    }
                    break;
                default:
                    return;
            }

            // The tab is selected before Navigate so the view is on screen when it moves to the
            // item.
            mainTab.SelectedTab = page;
            navView.Navigate(e.Subject, e.ExtraData);
        }

        /// <summary>
        /// Lists the initialized views that show a given object; isNavigateReason limits this to
        /// the one view a navigation targets.
        /// </summary>
        private List<IStorageItemManager> getCorrespondedViewsByObject(
            QuadeDor.StorageObjects.StorageObject obj, bool isNavigateReason)
        {
            // Looked up by exact runtime type, so a subclass of a listed type gets no direct
            // entry.
            Dictionary<Type, IStorageItemManager> classToView = new Dictionary<Type, IStorageItemManager>()
            {
                {typeof (QuadeDor.StorageObjects.Timezone), _timezonesView},
                {typeof (QuadeDor.StorageObjects.AccessLevel), _levelsView},
                {typeof (QuadeDor.StorageObjects.Department), _departmentsView},
                {typeof (QuadeDor.StorageObjects.Person), isNavigateReason ? (IStorageItemManager)_departmentsView : _departmentsView.GetPersonView()},
                {typeof (QuadeDor.StorageObjects.CustomIdentifier), _departmentsView.GetPersonView().GetIdentifiersView()},
                {typeof (QuadeDor.StorageObjects.CoreArea), _locationView},
                {typeof (QuadeDor.StorageObjects.CoreRegion), _locationView}                
            };

            // Worktime types have views only when the storage has the feature.
            if (_storage.WorktimeFeature)
            {
                classToView[typeof (QuadeDor.StorageObjects.WTPeriod)] = _wtPeriodsView;
                classToView[typeof (QuadeDor.StorageObjects.WTScheme)] = _wtSchemesView;
                classToView[typeof (QuadeDor.StorageObjects.WTSchedule)] = _wtSchedulesView;
                classToView[typeof (QuadeDor.StorageObjects.WTHoliday)] = _wtHolidaysView;
                classToView[typeof (QuadeDor.StorageObjects.WTDocument)] = _wtDocumentsView;
            }

            List<IStorageItemManager> affectedViews = new List<IStorageItemManager>();
            IStorageItemManager directType;
            if (classToView.TryGetValue(obj.GetType(), out directType))
            {
                affectedViews.Add(directType);
            }

            // These extra views get changes only, never navigation: CoreMain changes also refresh
            // levels and time zones.
            if ((obj is QuadeDor.StorageObjects.CoreMain) && (!isNavigateReason))
            {
                affectedViews.Add(_levelsView);
                affectedViews.Add(_timezonesView);
            }

            // A person change also reaches the person location view and the person view of each
            // search tab.
            if ((obj is QuadeDor.StorageObjects.Person) && (!isNavigateReason))
            {
                affectedViews.Add(_personLocationView);
                affectedViews.AddRange(_searchPages.Select((sp) => sp.Item2.GetPersonView()));
            }

            if ((obj is QuadeDor.StorageObjects.CustomIdentifier) && (!isNavigateReason))
            {
                affectedViews.Add(_personLocationView.GetIdentifiersView());
                affectedViews.AddRange(_searchPages.Select((sp) => sp.Item2.GetPersonView().GetIdentifiersView()));
            }

            // Views not yet initialized are left out, so they get no item calls.
            return affectedViews.Where((view) => view.IsInitialized()).ToList();
        }

        internal void ObjectRemoved(QuadeDor.StorageObjects.StorageObject obj)
        {
            // Each matching view drops the item, then the wait controller sees the event; the same
            // order holds for updates and creates.
            getCorrespondedViewsByObject(obj, false).ForEach((view) => view.RemoveItem(obj));
            _waitController.ProcessStorageEvent(obj);
        }

        internal void ObjectUpdated(QuadeDor.StorageObjects.StorageObject obj)
        {
            getCorrespondedViewsByObject(obj, false).ForEach((view) => view.UpdateItem(obj));
            _waitController.ProcessStorageEvent(obj);
        }

        internal void ObjectCreated(QuadeDor.StorageObjects.StorageObject obj)
        {
            getCorrespondedViewsByObject(obj, false).ForEach((view) => view.CreateItem(obj));
            _waitController.ProcessStorageEvent(obj);
        }

        private void enableMainTab()
        {
            mainTab.Enabled = true;
        }

        /// <summary>
        /// The root learns of the form only after the base load has run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _rootInstance.SetMainForm(this);
        }

        /// <summary>
        /// Enables the tab control disabled in the designer, stores the storage, and loads every
        /// view.
        /// </summary>
        internal void RefreshAllViews(Storage storage)
        {
            Invoke(new Action(enableMainTab));
            // Stored here, after the UI-thread enable call, for handlers that later pass _storage
            // to views.
            _storage = storage;
            _timezonesView.UpdateContent(storage, null);
            _levelsView.UpdateContent(storage, null);
            _departmentsView.UpdateContent(storage, null);
            _locationView.UpdateContent(storage, null);
            // Without the worktime feature the worktime views are not loaded and their page is
            // removed on the UI thread.
            if (_storage.WorktimeFeature)
            {
                _wtPeriodsView.UpdateContent(storage, null);
                _wtSchemesView.UpdateContent(storage, null);
                _wtSchedulesView.UpdateContent(storage, null);
                _wtHolidaysView.UpdateContent(storage, null);
                _wtDocumentsView.UpdateContent(storage, null);
            }
            else
            {
                Invoke((Action)(() => mainTab.TabPages.Remove(worktimePage)));
            }
        }
    }
}
