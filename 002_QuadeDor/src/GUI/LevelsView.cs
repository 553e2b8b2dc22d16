/*
 * Shows access levels as a folder tree in the upper pane and, for the selected level, its
 * per-reader settings in a list in the lower pane. The class extends
 * StorageViewFolderBase<AccessLevel>, handing the base its tree, buttons and menu items through
 * overridden properties, and doing folder edits against a cloned CoreMain passed in by the caller.
 * Selecting or navigating to a level calls UpdateObjectViewProperties, which fills the settings
 * list. Rights and the ATLGDR checks from CoreSingleton decide what may be removed, edited or
 * shown. Report menu items are added only when a report controller exists, and saved layout
 * parameters are applied while the controls are built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AM.GUI.Theme;
using am_reports_lib;

using QuadeDor.Objects;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;
using SettingsListViewItem = QuadeDor.GUI.SettingsListViewItem;
using Utils = QuadeDor.Utils;

namespace QuadeDor.GUI
{
    internal class LevelsView : StorageViewFolderBase<AccessLevel>
    {
        /// <summary>
        /// Created in the constructor and also passed on each column click, so the list's active
        /// sorter and the one re-sorted stay the same object.
        /// </summary>
        private CustomListViewSorter _settingsListItemsSorter;
        private System.ComponentModel.IContainer components;
        private SplitContainer mainSplitContainer;
        /// <summary>
        /// Created as a ColorizedListView with MultiSelect off, so at most one setting row is
        /// selected at a time.
        /// </summary>
        private ListView settingsList;
        private ColumnHeader readerColumn;
        private ColumnHeader readerIdColumn;
        private ColumnHeader tzColumn;
        private ColumnHeader armColumn;
        private ColumnHeader disarmColumn;
        private ColumnHeader notDownloadCardsColumn;
        /// <summary>
        /// Image index 0 is the level icon and index 1 the folder icon, in the order
        /// InitializeComponent adds them.
        /// </summary>
        private TreeViewNoAutoExpand levelsTreeView;
        private ToolStripMenuItem _searchLevelMenuItem;
        private ToolStripMenuItem _removeLevelMenuItem;
        private ToolStripMenuItem _createLevelMenuItem;
        private ToolStripMenuItem _copyLevelMenuItem;
        private ToolStripMenuItem _createRootLevelMenuItem;
        private ToolStripMenuItem _changeLevelFolderMenuItem;
        private ToolStripMenuItem _changeLevelFolderToRootMenuItem;
        private ToolStripMenuItem _createFolderMenuItem;
        private ToolStripMenuItem _createRootFolderMenuItem;
        private ToolStripMenuItem _removeFolderMenuItem;
        private ToolStripMenuItem _changeFolderParentToRootMenuItem;
        private ToolStripMenuItem _changeFolderParentMenuItem;
        private ToolStripMenuItem _makeAccessPointReportMenuItem;
        private ToolStripMenuItem _navigateToTimezoneMenuItem;
        private ToolStripMenuItem _makeAccessLevelReportMenuItem;
        private TableLayoutPanel settingsLayout;
        private Label cmnSettingsLabel;
        private Button _addRootFolderButton;
        private Button _addRootLevelButton;

        /// <summary>
        /// Returns false with a filled warningString only when deletion restriction is on and the
        /// level is still linked to a department or person; in every other case warningString stays
        /// empty and the result is true.
        /// </summary>
        protected override bool canObjectBeRemoved(StorageObject obj, out string warningString)
        {
            warningString = string.Empty;

            // Если права не ограничены, то позволяем удалить.
            if (!CoreSingleton.Get().Rights.DelLvlRestrict)
            {
                return true;
            }

            // Objects that are not access levels are never blocked here.
            if (!(obj is AccessLevel levelToRemove))
            {
                return true;
            }

            Storage storage = CoreSingleton.Get().Storage;
            // Scans every department and every person in storage, so the check's cost grows with
            // storage size.
            var depsWithLevel = storage.Departments.Where(d => d.AccessLevels.Contains(levelToRemove)).ToList();
            var personsWithLevel = storage.Persons.Where(p => p.AccessLevels.Contains(levelToRemove)).ToList();
            if (depsWithLevel.Count == 0 && personsWithLevel.Count == 0)
            {
                return true;
            }

            // The message starts with the level name, then the restriction text, then a department
            // section and a person section, each added only when it has entries.
            var sb = new StringBuilder(levelToRemove.Name);
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine(Resources.GUIDeleteRestrictedByLinks);
            sb.AppendLine();
            sb.AppendLine();

            if (depsWithLevel.Count > 0)
            {
                // Each section is built with the same MAX_LINES_TO_SHOW_ON_DELETE cap of 10.
                Utils.AppendDeleteWarningData(sb, MAX_LINES_TO_SHOW_ON_DELETE, depsWithLevel,
                    Resources.GUIDeleteLevelLinkToDep);
                sb.AppendLine();
            }

            if (personsWithLevel.Count > 0)
            {
                Utils.AppendDeleteWarningData(sb, MAX_LINES_TO_SHOW_ON_DELETE, personsWithLevel,
                    Resources.GUIDeleteLevelLinkToUsers);
            }


            warningString = sb.ToString();
            return false;
        }

        /// <summary>
        /// No null check on ReportController here; the top-menu item that calls this is added by
        /// GetTopMenuItems only when the controller is not null.
        /// </summary>
        private void onGeneralAccessLevelsReport(object sender, EventArgs args)
        {
            IReportProcessor controller =
                CoreSingleton.Get()
                    .ReportController.CreateProcessor(rootInstance.ConnectionString, rootInstance.LoggedUserId,
                        rootInstance.CoreId);
            controller.ProcessAccessLevelsGeneralReports();
        }

        private void onMakeAccessPointWithSearchReport(object sender, EventArgs e)
        {
            if (CoreSingleton.Get().ReportController == null)
            {
                return;
            }

            // With no readers in storage the search form is never opened.
            if (CoreSingleton.Get().Storage.Readers.Cast<Reader>().ToList().Count <= 0)
            {
                return;
            }
            else
            {
                var searchForm = new AccessPoinSearchForm(CoreSingleton.Get().Storage.Readers.Cast<Reader>().ToList(),
                    false, true);
                if (searchForm.ShowDialog() == DialogResult.OK)
                {
                    // Uses the first reader returned by the search form as the report target.
                    Reader currentReader = searchForm.GetResult().First();
                    IReportProcessor controller =
                        CoreSingleton.Get()
                            .ReportController.CreateProcessor(rootInstance.ConnectionString, rootInstance.LoggedUserId,
                                rootInstance.CoreId);
                    controller.ProcessAccessPointReports(currentReader.CoreType, currentReader.CoreId);
                }
            }
        }

        /// <summary>
        /// Runs only with exactly one row selected; a setting with no reader produces no report
        /// even though the processor is already created.
        /// </summary>
        private void onMakeAccessPointReport(object sender, EventArgs e)
        {
            if (settingsList.SelectedItems.Count == 1)
            {
                SettingsListViewItem currentItem = settingsList.SelectedItems[0] as SettingsListViewItem;
                IReportProcessor controller =
                    CoreSingleton.Get()
                        .ReportController.CreateProcessor(rootInstance.ConnectionString, rootInstance.LoggedUserId,
                            rootInstance.CoreId);

                if (currentItem.Setting.Reader != null)
                {
                    controller.ProcessAccessPointReports(currentItem.Setting.Reader.CoreType,
                        currentItem.Setting.Reader.CoreId);
                }
            }
        }

        /// <summary>
        /// The access point report item needs both a report controller and a single selection; the
        /// timezone item needs a single selection whose timezone is neither Timezone.Always nor
        /// Timezone.Never.
        /// </summary>
        protected override void updateMenuVisibility()
        {
            bool singleSelection = settingsList.SelectedItems.Count == 1;
            _makeAccessPointReportMenuItem.Visible = CoreSingleton.Get().ReportController != null && singleSelection;

            if (!singleSelection)
            {
                _navigateToTimezoneMenuItem.Visible = false;
                return;
            }

            var currentItem = settingsList.SelectedItems[0] as SettingsListViewItem;
            _navigateToTimezoneMenuItem.Visible =
                currentItem.Setting.TimeZone != Timezone.Always && currentItem.Setting.TimeZone != Timezone.Never;
        }

        private void onSettingsListSelectionChanged(object sender, EventArgs e)
        {
            updateMenuVisibility();
        }

        /// <summary>
        /// Called from InitializeComponent to set ClientSize. Without saved parameters it hooks the
        /// splitter and column-width handlers itself and returns the designer size 869x519; with
        /// them, the Setup helpers apply the saved values, hook the same handlers and the saved
        /// client size is returned.
        /// </summary>
        private Size applyGUIParamsAndGetSize()
        {
            ViewGUIParamsBase guiParams;
            if (!VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(ViewGuid, out guiParams))
            {
                mainSplitContainer.SplitterMoved += onAnySplitterMoved;
                settingsList.ColumnWidthChanged += onAnyListViewColumnWidthChanged;
                return new Size(869, 519);
            }

            ParamsSplitConatainer.Setup(mainSplitContainer, guiParams.Controls, onAnySplitterMoved);
            ParamsFixedColumnsListView.Setup(settingsList, guiParams.Controls, onAnyListViewColumnWidthChanged);
            return guiParams.ClientSize;
        }

        /// <summary>
        /// Lists the same two controls that applyGUIParamsAndGetSize restores, so what is saved and
        /// what is restored match.
        /// </summary>
        protected override List<ParamsControl> getParamControls()
        {
            return new List<ParamsControl>
            {
                new ParamsSplitConatainer(mainSplitContainer),
                new ParamsFixedColumnsListView(settingsList)
            };
        }

        /// <summary>
        /// InitializeComponent must run first, because every later step uses controls it creates.
        /// </summary>
        public LevelsView(Root root, WaitController waitController)
            : base(root, Utils.VIEW_ACS_LEVELS_GUID, waitController)
        {
            InitializeComponent();

            _settingsListItemsSorter = new TextListViewSorter(new Dictionary<int, TextListViewSorter.CompareDelegate>());
            settingsList.ListViewItemSorter = _settingsListItemsSorter;

            if (CoreSingleton.Get().ReportController != null)
            {
                // Report items go at the end of the existing context menus, and only when
                // reporting is available.
                settingsList.ContextMenuStrip.Items.Add(_makeAccessPointReportMenuItem);
                levelsTreeView.ContextMenuStrip.Items.Add(_makeAccessLevelReportMenuItem);
            }

            // Sets the initial menu state; with nothing selected both settings-list menu items
            // start hidden.
            updateMenuVisibility();
            JaldeRen.GUIHelper.SetTreeViewDoubleBuffered(levelsTreeView);
            JaldeRen.GUIHelper.SetListViewDoubleBuffered(settingsList);
            Utils.SetupReadersListImageList(settingsList);
        }

        /// <summary>
        /// Only level nodes of type ObjWithFolderTreeNode produce a report; a null selection or a
        /// node of another type does nothing.
        /// </summary>
        private void onAccessLevelReport(object sender, EventArgs args)
        {
            if (levelsTreeView.SelectedNode != null && levelsTreeView.SelectedNode is ObjWithFolderTreeNode)
            {
                IReportProcessor controller =
                    CoreSingleton.Get()
                        .ReportController.CreateProcessor(rootInstance.ConnectionString, rootInstance.LoggedUserId,
                            rootInstance.CoreId);
                controller.ProcessAccessLevelReports(
                    ((levelsTreeView.SelectedNode) as ObjWithFolderTreeNode).Object.CoreId);
            }
        }

        /// <summary>
        /// Builds new menu items on each call: fast search is always present, while the access
        /// point and general access level reports appear only when a report controller exists.
        /// </summary>
        internal ToolStripItem[] GetTopMenuItems()
        {
            var visibleItems = new List<ToolStripItem>
            {
                new ToolStripMenuItem(Resources.GUIViewBaseMenuFastSearch, Resources.misc_search, onTopMenuLevelSearch)
            };

            if (CoreSingleton.Get().ReportController != null)
            {
                visibleItems.Add(new ToolStripMenuItem(Resources.GUIReportMenuAccessPointReport, Resources.misc_report,
                    onMakeAccessPointWithSearchReport));
                visibleItems.Add(new ToolStripMenuItem(Resources.GUIReportMenuALReports, Resources.misc_report,
                    onGeneralAccessLevelsReport));
            }

            return visibleItems.ToArray();
        }

        /// <summary>
        /// A null search form or a search that finds nothing ends silently; a hit is passed on as a
        /// navigation request to the found level.
        /// </summary>
        private void onTopMenuLevelSearch(object sender, EventArgs args)
        {
            SearchFormBase<AccessLevel> searchForm = GetSearchForm();
            if (searchForm != null)
            {
                if (searchForm.DoSearch(out AccessLevel foundObj))
                {
                    RaiseNavigateRequest(NavigationPoint.ToAccessLevel, foundObj);
                }
            }
        }

        /// <summary>
        /// These overrides map the base class's generic controls and menu items onto this view's
        /// level-specific ones.
        /// </summary>
        protected override TreeView objectsTreeView => levelsTreeView;
        protected override Button addRootFolderButton => _addRootFolderButton;
        protected override Button addRootObjButton => _addRootLevelButton;
        protected override ToolStripMenuItem removeObjMenuItem => _removeLevelMenuItem;
        protected override ToolStripMenuItem createObjMenuItem => _createLevelMenuItem;
        protected override ToolStripMenuItem changeObjFolderMenuItem => _changeLevelFolderMenuItem;
        protected override ToolStripMenuItem changeObjFolderToRootMenuItem => _changeLevelFolderToRootMenuItem;
        protected override ToolStripMenuItem createRootObjMenuItem => _createRootLevelMenuItem;
        protected override ToolStripMenuItem createRootFolderMenuItem => _createRootFolderMenuItem;
        protected override ToolStripMenuItem createFolderMenuItem => _createFolderMenuItem;
        protected override ToolStripMenuItem removeFolderMenuItem => _removeFolderMenuItem;
        protected override ToolStripMenuItem changeFolderParentToRootMenuItem => _changeFolderParentToRootMenuItem;
        protected override ToolStripMenuItem changeFolderParentMenuItem => _changeFolderParentMenuItem;
        protected override ToolStripMenuItem searchObjMenuItem => _searchLevelMenuItem;
        protected override ToolStripMenuItem copyObjMenuItem => _copyLevelMenuItem;
        protected override ToolStripMenuItem objCustomReportMenuItem => _makeAccessLevelReportMenuItem;

        protected override bool isFolderAccessible(Guid guid)
        {
            return CoreSingleton.Get().ATLGDR.IsAccessLevelFolderGuidAccessible(guid);
        }

        protected override List<LogicFolder> getFolders()
        {
            return CoreSingleton.Get().Storage.Main.LevelFolders;
        }

        /// <summary>
        /// First builds folder nodes recursively, recording each by its folder Guid, then places
        /// each level under its folder's node. A level with Guid.Empty, or with a folder Guid
        /// missing from the dictionary, goes to the tree root; for example a level whose folder no
        /// longer exists shows up at the top level.
        /// </summary>
        protected override Dictionary<Guid, FolderTreeNode> fillTreeAndFolders(Storage storage)
        {
            var foldersDictionary = new Dictionary<Guid, FolderTreeNode>();
            // objectsTreeView returns levelsTreeView, so folders and root levels land in the same
            // node collection.
            updateFolderRecourse(objectsTreeView.Nodes, storage.Main.LevelFolders, foldersDictionary);

            foreach (AccessLevel obj in storage.AccessLevels)
            {
                var node = new ObjWithFolderTreeNode(obj);
                Guid folderGuid = obj.FolderGuid;

                if (folderGuid != Guid.Empty && foldersDictionary.TryGetValue(folderGuid, out FolderTreeNode val))
                {
                    val.Nodes.Add(node);
                }
                else
                {
                    levelsTreeView.Nodes.Add(node);
                }
            }

            return foldersDictionary;
        }

        protected override LogicFolder getObjFolderByGuid(CoreMain clonedMain, Guid folderGuid)
        {
            return clonedMain.GetLevelFolderByGuid(folderGuid);
        }

        protected override LogicFolder getObjParentFolder(CoreMain clonedMain, LogicFolder folder)
        {
            return clonedMain.GetLevelFolderParent(folder);
        }

        /// <summary>
        /// Works on the cloned CoreMain given by the caller and reports whether the folder was
        /// actually in its list.
        /// </summary>
        protected override bool removeFolder(CoreMain clonedMain, LogicFolder folder)
        {
            return clonedMain.LevelFolders.Remove(folder);
        }

        protected override void addFolder(CoreMain clonedMain, LogicFolder folder)
        {
            clonedMain.LevelFolders.Add(folder);
        }

        protected override bool rootObjectsAccessible => CoreSingleton.Get().ATLGDR.RootLevelsAccessible;

        protected override bool isObjAccessible(ObjectWithFolder obj)
        {
            return CoreSingleton.Get().ATLGDR.IsAccessLevelGuidAccessible(obj.CoreGuid, obj.FolderGuid);
        }

        /// <summary>
        /// Picks one of three cases from exData: a LogicFolder gives a new level with a free
        /// default name in that folder; an AccessLevel gives a copy with the same name, folder and
        /// settings; anything else gives a root level (Guid.Empty) with a free default name.
        /// </summary>
        protected override ModifyFormBase getObjectCreationForm(StorageObject parent, object exData = null)
        {
            if (exData != null && exData is LogicFolder)
            {
                LogicFolder folderExData = exData as LogicFolder;
                if (folderExData == null)
                {
                    return null;
                }

                Guid folderGuid = folderExData.FolderGuid;
                var acsObj = AccessLevel.Create(
                    Utils.GetFreeObjectName(CoreSingleton.Get().Storage.AccessLevels, Resources.AccessLevelCaption),
                    folderGuid);
                return GetModifyForm(new List<StorageObject> { acsObj });
            }

            if (exData != null && exData is AccessLevel)
            {
                AccessLevel sLvl = (AccessLevel)exData;

                // The copy keeps the source's name rather than asking for a free one.
                var acsObj = AccessLevel.Create(sLvl.Name, sLvl.FolderGuid);
                acsObj.SetSettings(sLvl.Settings);
                return GetModifyForm(new List<StorageObject> { acsObj });
            }

            {
                // GetFreeObjectName picks the name against all access levels currently in storage.
                string acsObjName = Utils.GetFreeObjectName(CoreSingleton.Get().Storage.AccessLevels,
                    Resources.AccessLevelCaption);
                return GetModifyForm(new List<StorageObject> { AccessLevel.Create(acsObjName, Guid.Empty) });
            }
        }

        /// <summary>
        /// Opens the edit form with the level's first setting preselected, or with null when the
        /// level has no settings.
        /// </summary>
        protected override ModifyFormBase getObjectModifyForm(StorageObject obj)
        {
            if (!(obj is AccessLevel accessLevel))
            {
                throw new InvalidOperationException("Attempt to modify of nonexistent access level!");
            }

            return new LevelModifyForm(accessLevel,
                accessLevel.Settings.Count > 0 ? accessLevel.Settings.First() : null);
        }

        /// <summary>
        /// Uses the focused row; the menu item is visible only when exactly one row is selected.
        /// </summary>
        private void onSettingsGoTimezone(object sender, EventArgs e)
        {
            var currentItem = settingsList.FocusedItem as SettingsListViewItem;
            RaiseNavigateRequest(NavigationPoint.ToTimezone, currentItem.Setting.TimeZone);
        }

        private void onSettingsListColumnClick(object sender, ColumnClickEventArgs e)
        {
            settingsList.ChangeSortByColumnIndex(_settingsListItemsSorter, e.Column);
        }

        /// <summary>
        /// Opens the edit form only when the user may modify access levels and a level node is
        /// selected, preselecting the clicked setting; a confirmed result goes to
        /// ProcessUpdateItem.
        /// </summary>
        private void onSettingDoubleClick(object sender, MouseEventArgs e)
        {
            if (CoreSingleton.Get().Rights.GetRights(typeof(AccessLevel)).CanModify)
            {
                var currentNode = levelsTreeView.SelectedNode as ObjWithFolderTreeNode;
                if (currentNode != null)
                {
                    var form = new LevelModifyForm(currentNode.Object as AccessLevel,
                        (settingsList.SelectedItems[0] as SettingsListViewItem).Setting);
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        ProcessUpdateItem(form.GetResult());
                    }
                }
            }
        }

        /// <summary>
        /// A null object clears the header and the list. Otherwise the header reads as name plus
        /// ID, for example "Main (ID 5)", and the list is rebuilt between BeginUpdate and EndUpdate
        /// to avoid redraws per row.
        /// </summary>
        protected override void UpdateObjectViewProperties(StorageObject obj)
        {
            if (obj == null)
            {
                cmnSettingsLabel.Text = string.Empty;
                settingsList.Items.Clear();
                return;
            }

            var accessLevel = obj as AccessLevel;
            cmnSettingsLabel.Text = $"{accessLevel.Name} (ID {accessLevel.CoreId})";
            settingsList.BeginUpdate();
            settingsList.Items.Clear();

            // A level the user may not access leaves the list disabled and empty, so its settings
            // are not shown.
            if (!CoreSingleton.Get().ATLGDR.IsAccessLevelGuidAccessible(accessLevel.CoreGuid, accessLevel.FolderGuid))
            {
                settingsList.Enabled = false;
            }
            else
            {
                settingsList.Enabled = true;
                settingsList.Items.AddRange(accessLevel.Settings.Select(settings => new SettingsListViewItem(settings))
                    .ToArray());
            }

            settingsList.EndUpdate();
        }

        /// <summary>
        /// Acts only on access levels found in the tree: selects the node, scrolls it into view and
        /// refreshes the settings pane directly.
        /// </summary>
        public override void Navigate(StorageObject destination, object extraData)
        {
            if (destination != null && destination is AccessLevel &&
                TryFindInListView(destination, out ObjWithFolderTreeNode node, out _))
            {
                levelsTreeView.SelectedNode = node;
                levelsTreeView.SelectedNode.EnsureVisible();
                UpdateObjectViewProperties(node.Object);
            }
        }

        protected override SearchFormBase<AccessLevel> GetSearchForm()
        {
            return ObjListSearchFormBase<AccessLevel>.CreateAccessLevelSearchForm();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control and menu item, but the two report items are not placed in any menu
        /// here; the constructor adds them conditionally. ClientSize is set from
        /// applyGUIParamsAndGetSize near the end, after the split container and list are
        /// configured, so saved splitter and column values overwrite the designer defaults.
        /// </summary>
        private void InitializeComponent()
        {
            mainSplitContainer = new SplitContainer();
            levelsTreeView = new TreeViewNoAutoExpand();
            settingsLayout = new TableLayoutPanel();
            cmnSettingsLabel = new Label();
            settingsList = new ColorizedListView();
            readerColumn = new ColumnHeader();
            readerIdColumn = new ColumnHeader();
            tzColumn = new ColumnHeader();
            armColumn = new ColumnHeader();
            disarmColumn = new ColumnHeader();
            notDownloadCardsColumn = new ColumnHeader();
            _addRootFolderButton = new ColorizedButton();
            _addRootLevelButton = new ColorizedButton();
            _searchLevelMenuItem = new ToolStripMenuItem(Resources.GUIViewBaseMenuFastSearch, Resources.misc_search,
                (s, e) => DoSearch());
            _removeLevelMenuItem = new ToolStripMenuItem(Resources.GUICommonMenuRemove, Resources.misc_cancel,
                onRemoveObject);
            _createLevelMenuItem = new ToolStripMenuItem(Resources.GUIALViewMenuCreateLevel, Resources.misc_add,
                onCreateObj);
            _copyLevelMenuItem = new ToolStripMenuItem(Resources.GUICommonMenuCopy, Resources.misc_copy,
                onCreateObjCopy);
            _createRootLevelMenuItem = new ToolStripMenuItem(Resources.GUIALViewMenuCreateRootLevel,
                Resources.misc_add, onCreateRootObj);
            _changeLevelFolderMenuItem = new ToolStripMenuItem(Resources.GUICommonViewMenuChangeFolder,
                Resources.misc_change, onChangeObjFolder);
            _changeLevelFolderToRootMenuItem = new ToolStripMenuItem(Resources.GUICommonViewMenuChangeToRoot,
                Resources.misc_change, onChangeObjFolderToRoot);
            _createFolderMenuItem = new ToolStripMenuItem(Resources.GUICommonViewMenuCreateFolder,
                Resources.folder_add, onCreateFolder);
            _createRootFolderMenuItem = new ToolStripMenuItem(Resources.GUICommonViewMenuCreateRootFolder,
                Resources.folder_add, onCreateRootFolder);
            _removeFolderMenuItem = new ToolStripMenuItem(Resources.GUICommonMenuRemove, Resources.misc_cancel,
                onRemoveFolder);
            _changeFolderParentToRootMenuItem = new ToolStripMenuItem(Resources.GUICommonViewMenuChangeToRoot,
                Resources.misc_change, onChangeFolderParentToRoot);
            _changeFolderParentMenuItem = new ToolStripMenuItem(Resources.GUICommonViewMenuChangeFolder,
                Resources.misc_change, onChangeFolderParent);
            _navigateToTimezoneMenuItem = new ToolStripMenuItem(Resources.GUIGoToTimezone, Resources.go_timezone,
                onSettingsGoTimezone);
            _makeAccessPointReportMenuItem = new ToolStripMenuItem(Resources.GUIReportMenuAccessPointReport,
                Resources.misc_report, onMakeAccessPointReport);
            _makeAccessLevelReportMenuItem = new ToolStripMenuItem(Resources.GUIReportMenuAccessLevel,
                Resources.misc_report, onAccessLevelReport);
            ((System.ComponentModel.ISupportInitialize)mainSplitContainer).BeginInit();
            mainSplitContainer.Panel1.SuspendLayout();
            mainSplitContainer.Panel2.SuspendLayout();
            mainSplitContainer.SuspendLayout();
            settingsLayout.SuspendLayout();
            SuspendLayout();
            //
            // mainSplitContainer
            //
            mainSplitContainer.Dock = DockStyle.Fill;
            mainSplitContainer.Location = new Point(0, 0);
            mainSplitContainer.MinimumSize = new Size(400, 200);
            mainSplitContainer.Name = "mainSplitContainer";
            mainSplitContainer.Orientation = Orientation.Horizontal;
            mainSplitContainer.Panel1.Controls.Add(levelsTreeView);
            mainSplitContainer.Panel1MinSize = 150;
            mainSplitContainer.Panel2.Controls.Add(settingsLayout);
            mainSplitContainer.Panel2MinSize = 150;
            mainSplitContainer.Size = new Size(869, 519);
            mainSplitContainer.SplitterDistance = 297;
            mainSplitContainer.TabIndex = 0;
            //
            // levelsTreeView
            //
            levelsTreeView.Dock = DockStyle.Fill;
            levelsTreeView.Location = new Point(0, 0);
            levelsTreeView.Name = "levelsTreeView";
            levelsTreeView.Size = new Size(869, 297);
            levelsTreeView.TabIndex = 0;
            levelsTreeView.BeforeSelect += beforeSelect;
            levelsTreeView.AfterSelect += afterSelect;
            levelsTreeView.NodeMouseClick += objTreeNodeMouseClick;
            levelsTreeView.NodeMouseDoubleClick += objTreeNodeMouseDoubleClick;
            levelsTreeView.MouseDown += objTreeMouseDown;
            levelsTreeView.ImageList = new ImageList();
            levelsTreeView.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            levelsTreeView.ImageList.ImageSize = new Size(16, 16);
            levelsTreeView.ImageList.Images.Add(Resources.level_small_icon);
            levelsTreeView.ImageList.Images.Add(Resources.folder);
            levelsTreeView.ContextMenuStrip = new ContextMenuStrip();
            levelsTreeView.ContextMenuStrip.Items.AddRange(new ToolStripItem[]
            {
                _removeLevelMenuItem, _createLevelMenuItem, _copyLevelMenuItem, _createRootLevelMenuItem,
                _changeLevelFolderMenuItem, _changeLevelFolderToRootMenuItem, _createFolderMenuItem,
                _createRootFolderMenuItem, _removeFolderMenuItem, _changeFolderParentToRootMenuItem,
                _changeFolderParentMenuItem, _searchLevelMenuItem
            });
            //
            // settingsLayout
            //
            settingsLayout.ColumnCount = 3;
            settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
            settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
            settingsLayout.Controls.Add(cmnSettingsLabel, 0, 0);
            settingsLayout.Controls.Add(settingsList, 0, 1);
            settingsLayout.Controls.Add(_addRootFolderButton, 1, 0);
            settingsLayout.Controls.Add(_addRootLevelButton, 2, 0);
            settingsLayout.Dock = DockStyle.Fill;
            settingsLayout.Location = new Point(0, 0);
            settingsLayout.Margin = new Padding(0);
            settingsLayout.Name = "settingsLayout";
            settingsLayout.RowCount = 2;
            settingsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            settingsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            settingsLayout.Size = new Size(869, 218);
            settingsLayout.TabIndex = 2;
            //
            // cmnSettingsLabel
            //
            cmnSettingsLabel.BorderStyle = BorderStyle.FixedSingle;
            cmnSettingsLabel.Dock = DockStyle.Fill;
            cmnSettingsLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point,
                ((byte)(204)));
            cmnSettingsLabel.Location = new Point(0, 0);
            cmnSettingsLabel.Margin = new Padding(0);
            cmnSettingsLabel.Name = "cmnSettingsLabel";
            cmnSettingsLabel.Size = new Size(809, 30);
            cmnSettingsLabel.TabIndex = 1;
            cmnSettingsLabel.TextAlign = ContentAlignment.MiddleCenter;
            //
            // settingsList
            //
            settingsList.Columns.AddRange(new[]
            {
                readerColumn, readerIdColumn, tzColumn, armColumn, disarmColumn, notDownloadCardsColumn
            });
            settingsLayout.SetColumnSpan(settingsList, 3);
            settingsList.Dock = DockStyle.Fill;
            settingsList.FullRowSelect = true;
            settingsList.GridLines = true;
            settingsList.HideSelection = false;
            settingsList.Location = new Point(3, 33);
            settingsList.Margin = new Padding(0);
            settingsList.MultiSelect = false;
            settingsList.Name = "settingsList";
            settingsList.Size = new Size(863, 182);
            settingsList.TabIndex = 1;
            settingsList.UseCompatibleStateImageBehavior = false;
            settingsList.View = View.Details;
            settingsList.ColumnClick += onSettingsListColumnClick;
            settingsList.SelectedIndexChanged += onSettingsListSelectionChanged;
            settingsList.MouseDoubleClick += onSettingDoubleClick;
            settingsList.SelectedIndexChanged += onSettingsListSelectionChanged;
            settingsList.ContextMenuStrip = new ContextMenuStrip();
            settingsList.ContextMenuStrip.Items.AddRange(new ToolStripItem[] { _navigateToTimezoneMenuItem });
            //
            // readerColumn
            //
            readerColumn.Text = Resources.AccessPoint;
            readerColumn.Width = 232;
            //
            // readerIdColumn
            //
            readerIdColumn.Text = Resources.GUICommonID;
            readerIdColumn.TextAlign = HorizontalAlignment.Center;
            readerIdColumn.Width = 81;
            //
            // tzColumn
            //
            tzColumn.Text = Resources.TimeZone;
            tzColumn.TextAlign = HorizontalAlignment.Center;
            tzColumn.Width = 202;
            //
            // armColumn
            //
            armColumn.Text = Resources.GUIIntervalArm;
            armColumn.TextAlign = HorizontalAlignment.Center;
            armColumn.Width = 73;
            //
            // disarmColumn
            //
            disarmColumn.Text = Resources.GUIIntervalDisarm;
            disarmColumn.TextAlign = HorizontalAlignment.Center;
            disarmColumn.Width = 49;
            //
            // notDownloadCardsColumn
            //
            notDownloadCardsColumn.Text = Resources.GUIIntervalDND;
            notDownloadCardsColumn.TextAlign = HorizontalAlignment.Center;
            notDownloadCardsColumn.Width = 83;
            //
            // _addRootFolderButton
            //
            _addRootFolderButton.Dock = DockStyle.Fill;
            _addRootFolderButton.Image = Resources.folder_add;
            _addRootFolderButton.Location = new Point(809, 0);
            _addRootFolderButton.Margin = new Padding(0);
            _addRootFolderButton.Name = "_addRootFolderButton";
            _addRootFolderButton.Size = new Size(30, 30);
            _addRootFolderButton.TabIndex = 2;
            _addRootFolderButton.UseVisualStyleBackColor = true;
            _addRootFolderButton.Click += onCreateRootFolder;
            //
            // _addRootLevelButton
            //
            _addRootLevelButton.Dock = DockStyle.Fill;
            _addRootLevelButton.Image = Resources.level_add;
            _addRootLevelButton.Location = new Point(839, 0);
            _addRootLevelButton.Margin = new Padding(0);
            _addRootLevelButton.Name = "_addRootLevelButton";
            _addRootLevelButton.Size = new Size(30, 30);
            _addRootLevelButton.TabIndex = 3;
            _addRootLevelButton.UseVisualStyleBackColor = true;
            _addRootLevelButton.Click += onCreateRootObj;
            //
            // LevelsView
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = applyGUIParamsAndGetSize();
            Controls.Add(mainSplitContainer);
            Name = "LevelsView";
            mainSplitContainer.Panel1.ResumeLayout(false);
            mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)mainSplitContainer).EndInit();
            mainSplitContainer.ResumeLayout(false);
            settingsLayout.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Passed as the line cap for each of the department and person sections of the delete
        /// warning.
        /// </summary>
        private static readonly int MAX_LINES_TO_SHOW_ON_DELETE = 10;
    }
}
