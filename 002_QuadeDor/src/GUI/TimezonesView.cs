/*
 * A Windows Forms view that shows time zones in a folder tree on the left and, for the selected
 * time zone, its weekly intervals and its shift-work intervals in two lists on the right. It plugs
 * into StorageViewFolderBase<Timezone> by handing over its tree, buttons and menu items through
 * overridden properties. It also supplies the time-zone folder lookups, access checks, edit forms
 * and list items that the base class calls for. Selecting a node leads to
 * UpdateObjectViewProperties, which fills both lists. Double-clicking an interval opens an edit
 * form whose result goes back through ProcessUpdateItem. Holidays are edited by modifying the
 * shared Storage.Main object, which GetModifyForm routes to HolidaysModifyForm.
 */
using AM.GUI.Theme;
using DebugForm;
using QuadeDor.StorageObjects;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	internal class TimezonesView : StorageViewFolderBase<Timezone>
	{
		/// <summary>
		/// Caps how many linked access levels canObjectBeRemoved lists in its warning; it is passed
		/// on to Utils.AppendDeleteWarningData.
		/// </summary>
		private static readonly int MAX_LINES_TO_SHOW_ON_DELETE = 20;

		private IContainer components = null;

		private SplitContainer mainSplitContainer;

		private TreeViewNoAutoExpand timezonesTreeView;

		private ToolStripMenuItem _searchTimezoneMenuItem;

		private ToolStripMenuItem _removeTimezoneMenuItem;

		private ToolStripMenuItem _createTimezoneMenuItem;

		private ToolStripMenuItem _copyTimezoneMenuItem;

		private ToolStripMenuItem _createRootTimezoneMenuItem;

		private ToolStripMenuItem _changeTimezoneFolderMenuItem;

		private ToolStripMenuItem _changeTimezoneFolderToRootMenuItem;

		private ToolStripMenuItem _createFolderMenuItem;

		private ToolStripMenuItem _createRootFolderMenuItem;

		private ToolStripMenuItem _removeFolderMenuItem;

		private ToolStripMenuItem _changeFolderParentToRootMenuItem;

		private ToolStripMenuItem _changeFolderParentMenuItem;

		private ToolStripMenuItem _makeTimeZoneReportMenuItem;

		private Label cmnSettingsLabel;

		private SplitContainer intervalsSplitContainer;

		private ListView simpleIntervalsList;

		private ListView shiftworkIntervalsList;

		private ColumnHeader timeColumn;

		private ColumnHeader modayColumn;

		private ColumnHeader tuesdayColumn;

		private ColumnHeader wednesdayColumn;

		private ColumnHeader thursdayColumn;

		private ColumnHeader fridayColumn;

		private ColumnHeader saturdayColumn;

		private ColumnHeader sundayColumn;

		private ColumnHeader holidaysColumn;

		private ColumnHeader swDateColumn;

		private ColumnHeader swTimeColumn;

		private ColumnHeader swPeriodColumn;

		private TableLayoutPanel settingsLayout;

		private Button editHolidaysButton;

		private Button _addRootFolderButton;

		private Button _addRootTimezoneButton;

		/// <summary>
		/// These overrides give the base class the concrete controls built in InitializeComponent,
		/// so it can enable, hide and wire them without knowing their names.
		/// </summary>
		protected override TreeView objectsTreeView => timezonesTreeView;

		protected override Button addRootFolderButton => _addRootFolderButton;

		protected override Button addRootObjButton => _addRootTimezoneButton;

		protected override ToolStripMenuItem removeObjMenuItem => _removeTimezoneMenuItem;

		protected override ToolStripMenuItem createObjMenuItem => _createTimezoneMenuItem;

		protected override ToolStripMenuItem changeObjFolderMenuItem => _changeTimezoneFolderMenuItem;

		protected override ToolStripMenuItem changeObjFolderToRootMenuItem => _changeTimezoneFolderToRootMenuItem;

		protected override ToolStripMenuItem createRootObjMenuItem => _createRootTimezoneMenuItem;

		protected override ToolStripMenuItem createRootFolderMenuItem => _createRootFolderMenuItem;

		protected override ToolStripMenuItem createFolderMenuItem => _createFolderMenuItem;

		protected override ToolStripMenuItem removeFolderMenuItem => _removeFolderMenuItem;

		protected override ToolStripMenuItem changeFolderParentToRootMenuItem => _changeFolderParentToRootMenuItem;

		protected override ToolStripMenuItem changeFolderParentMenuItem => _changeFolderParentMenuItem;

		protected override ToolStripMenuItem searchObjMenuItem => _searchTimezoneMenuItem;

		protected override ToolStripMenuItem copyObjMenuItem => _copyTimezoneMenuItem;

		protected override ToolStripMenuItem objCustomReportMenuItem => _makeTimeZoneReportMenuItem;

		protected override bool rootObjectsAccessible => CoreSingleton.Get().ATTGDR.RootTimeZonesAccessible;

		public TimezonesView(Objects.Root root, WaitController waitController)
			: base(root, Utils.VIEW_TIMEZONES_GUID, waitController)
		{
			// Must run first, because the sorter setup, the column reordering and the menu
			// addition below all use controls that it creates.
			InitializeComponent();
			// Column 1 of the object list is given an integer comparer instead of being sorted as
			// text.
			base.setupSortDelegates(new TextListViewSorter(new Dictionary<int, TextListViewSorter.CompareDelegate>
			{
				{
					1,
					Utils.SimpleIntComparer
				}
			}));
			// The designer lays out the weekday columns Monday first, so they only need reordering
			// when the current culture starts the week on another day.
			if (System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek != DayOfWeek.Monday)
			{
				reorderWeekdayColumnsAsCultureRequires();
			}
			if (CoreSingleton.Get().ReportController != null)
			{
				// The single time-zone report item is not in the designer's context menu list; it
				// is added only when a report controller exists, and onTimeZoneReport relies on
				// that.
				timezonesTreeView.ContextMenuStrip.Items.Add(_makeTimeZoneReportMenuItem);
			}
			GUIHelper.SetTreeViewDoubleBuffered(timezonesTreeView);
			GUIHelper.SetListViewDoubleBuffered(simpleIntervalsList);
			GUIHelper.SetListViewDoubleBuffered(shiftworkIntervalsList);
		}

		/// <summary>
		/// Returns an empty array when there is no report controller; otherwise it returns one item
		/// that runs the general time-zone report.
		/// </summary>
		internal ToolStripItem[] GetTopMenuItems()
		{
			List<ToolStripItem> list = new List<ToolStripItem>();
			if (CoreSingleton.Get().ReportController != null)
			{
				list.Add(new ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUIReportMenuTimezones, QuadeDor.account_manager_run.Properties.Resources.misc_report, onGeneralTimeZonesReport));
			}
			return list.ToArray();
		}

		/// <summary>
		/// Allows removal, with an empty warning, unless Rights.DelTzRestrict is set and at least
		/// one access level has a non-null setting whose TimeZone is this object. A non-Timezone
		/// object is always allowed. When removal is blocked, the warning holds the name, a blank
		/// line, the restriction text, a blank line, and then at most MAX_LINES_TO_SHOW_ON_DELETE
		/// linked access levels.
		/// </summary>
		protected override bool canObjectBeRemoved(StorageObject obj, out string warningString)
		{
			warningString = string.Empty;
			if (!CoreSingleton.Get().Rights.DelTzRestrict)
			{
				return true;
			}
			Storage storage = CoreSingleton.Get().Storage;
			Timezone timezone = obj as Timezone;
			if (timezone == null)
			{
				return true;
			}
			List<AccessLevel> list = storage.AccessLevels.Where((AccessLevel a) => a.Settings.Any((AccessSetting s) => s != null && s.TimeZone == timezone)).ToList();
			if (list.Count <= 0)
			{
				return true;
			}
			StringBuilder stringBuilder = new StringBuilder(timezone.Name);
			stringBuilder.AppendLine();
			stringBuilder.AppendLine();
			stringBuilder.AppendLine(QuadeDor.account_manager_run.Properties.Resources.GUIDeleteRestrictedByLinks);
			stringBuilder.AppendLine();
			Utils.AppendDeleteWarningData(stringBuilder, MAX_LINES_TO_SHOW_ON_DELETE, list, QuadeDor.account_manager_run.Properties.Resources.GUIDeleteTzLinkToAl);
			warningString = stringBuilder.ToString();
			return false;
		}

		private Size applyGUIParamsAndGetSize()
		{
			// Called from InitializeComponent to set the view size. Without saved parameters, the
			// splitter handlers are hooked directly and the designer size of 724x436 is used.
			// Otherwise ParamsSplitConatainer.Setup applies the saved state and hooks
			// onAnySplitterMoved itself. Either way, both split containers report splitter moves.
			if (!VolatileGUIParametersHelper.Get().TryGetViewGUIParameters<ViewGUIParamsBase>(base.ViewGuid, out var guiParams))
			{
				mainSplitContainer.SplitterMoved += onAnySplitterMoved;
				intervalsSplitContainer.SplitterMoved += onAnySplitterMoved;
				return new Size(724, 436);
			}
			ParamsSplitConatainer.Setup(mainSplitContainer, guiParams.Controls, onAnySplitterMoved);
			ParamsSplitConatainer.Setup(intervalsSplitContainer, guiParams.Controls, onAnySplitterMoved);
			return guiParams.ClientSize;
		}

		protected override List<ParamsControl> getParamControls()
		{
			// Lists the same two split containers that applyGUIParamsAndGetSize restores.
			return new List<ParamsControl>
			{
				new ParamsSplitConatainer(mainSplitContainer),
				new ParamsSplitConatainer(intervalsSplitContainer)
			};
		}

		private void reorderWeekdayColumnsAsCultureRequires()
		{
			int firstDayOfWeek = (int)System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
			int dayIndex = 0;
			while (dayIndex < 7)
			{
				// Sunday (0) is treated as 7, so dayOffset is each day's offset from the culture's
				// first day. Example with Sunday first: Monday gives dayOffset = 0 - 7 + 1 = -6, so its
				// display index is 1 - 6 + 7 = 2; Sunday gives dayOffset = 0, so its display index is
				// 1.
				int dayOffset = dayIndex - ((firstDayOfWeek != 0) ? firstDayOfWeek : 7) + 1;
				// The resulting display indices always fall within 1..7, so the time column keeps
				// index 0 and the holidays column keeps index 8. Example with Saturday first (6):
				// Saturday (dayIndex 5) gives offset 0 and index 1, Sunday gives offset 1 and
				// index 2, and Monday gives offset -5 and index 3.
				simpleIntervalsList.Columns[dayIndex + 1].DisplayIndex = 1 + dayOffset + ((dayOffset < 0) ? 7 : 0);
				dayIndex++;
			}
		}

		private void onTimeZoneReport(object sender, EventArgs args)
		{
			// Folder nodes are ignored; only a time-zone node has an object whose CoreId can be
			// passed to the report.
			if (timezonesTreeView.SelectedNode != null && timezonesTreeView.SelectedNode is ObjWithFolderTreeNode)
			{
				CoreSingleton.Get().ReportController.CreateProcessor(rootInstance.ConnectionString, rootInstance.LoggedUserId, rootInstance.CoreId).ProcessTimeZoneReports((timezonesTreeView.SelectedNode as ObjWithFolderTreeNode).Object.CoreId);
			}
		}

		private void onGeneralTimeZonesReport(object sender, EventArgs args)
		{
			CoreSingleton.Get().ReportController.CreateProcessor(rootInstance.ConnectionString, rootInstance.LoggedUserId, rootInstance.CoreId).ProcessTimeZonesGeneralReports();
		}

		/// <summary>
		/// Access, folder and object checks all go through ATTGDR; objects are checked by both
		/// their own guid and their folder guid.
		/// </summary>
		protected override bool isFolderAccessible(Guid guid)
		{
			return CoreSingleton.Get().ATTGDR.IsTimeZoneFolderGuidAccessible(guid);
		}

		protected override List<LogicFolder> getFolders()
		{
			return CoreSingleton.Get().Storage.Main.TimeZoneFolders;
		}

		protected override Dictionary<Guid, FolderTreeNode> fillTreeAndFolders(Storage storage)
		{
			Dictionary<Guid, FolderTreeNode> foldersCollection = new Dictionary<Guid, FolderTreeNode>();
			// Folder nodes are built first and indexed by guid, so each time zone can then be hung
			// under its folder. A zone with an empty FolderGuid, or whose folder guid is not in
			// the map, is placed at the tree root.
			updateFolderRecourse(objectsTreeView.Nodes, storage.Main.TimeZoneFolders, foldersCollection);
			foreach (Timezone timeZone in storage.TimeZones)
			{
				ObjWithFolderTreeNode objWithFolderTreeNode = new ObjWithFolderTreeNode(timeZone);
				if (timeZone.FolderGuid != Guid.Empty && foldersCollection.TryGetValue(timeZone.FolderGuid, out var value))
				{
					value.Nodes.Add(objWithFolderTreeNode);
				}
				else
				{
					timezonesTreeView.Nodes.Add(objWithFolderTreeNode);
				}
			}
			return foldersCollection;
		}

		/// <summary>
		/// These four folder operations work on the CoreMain that the base class passes in, not on
		/// Storage.Main.
		/// </summary>
		protected override LogicFolder getObjFolderByGuid(CoreMain clonedMain, Guid folderGuid)
		{
			return clonedMain.GetTimeZoneFolderByGuid(folderGuid);
		}

		protected override LogicFolder getObjParentFolder(CoreMain clonedMain, LogicFolder folder)
		{
			return clonedMain.GetTimeZoneFolderParent(folder);
		}

		protected override bool removeFolder(CoreMain clonedMain, LogicFolder folder)
		{
			return clonedMain.TimeZoneFolders.Remove(folder);
		}

		protected override void addFolder(CoreMain clonedMain, LogicFolder folder)
		{
			clonedMain.TimeZoneFolders.Add(folder);
		}

		protected override bool isObjAccessible(ObjectWithFolder obj)
		{
			return CoreSingleton.Get().ATTGDR.IsTimeZoneGuidAccessible(obj.CoreGuid, obj.FolderGuid);
		}

		/// <summary>
		/// Handles three cases. A LogicFolder gives a new zone in that folder with a free default
		/// name. A Timezone gives a copy with the same name, folder and intervals. Anything else
		/// gives a new zone at the root, with Guid.Empty as its folder.
		/// </summary>
		protected override ModifyFormBase getObjectCreationForm(StorageObject parent, object exData = null)
		{
			if (exData != null && exData is LogicFolder)
			{
				LogicFolder obj = exData as LogicFolder;
				if (obj == null)
				{
					return null;
				}
				return GetModifyForm(new List<StorageObject>
				{
					Timezone.Create(Utils.GetFreeObjectName(CoreSingleton.Get().Storage.TimeZones, QuadeDor.account_manager_run.Properties.Resources.TimeZone), obj.FolderGuid)
				});
			}
			if (exData != null && exData is Timezone)
			{
				Timezone timezone = exData as Timezone;
				Timezone timezoneCopy = Timezone.Create(timezone.Name, timezone.FolderGuid);
				timezoneCopy.SetIntervals(timezone.Intervals);
				return GetModifyForm(new List<StorageObject>
				{
					timezoneCopy
				});
			}
			return GetModifyForm(new List<StorageObject>
			{
				Timezone.Create(Utils.GetFreeObjectName(CoreSingleton.Get().Storage.TimeZones, QuadeDor.account_manager_run.Properties.Resources.TimeZone), Guid.Empty)
			});
		}

		protected override ModifyFormBase GetModifyForm(List<StorageObject> modifiableObjects, object exData = null)
		{
			// This is the holidays route: a lone CoreMain with no extra data opens
			// HolidaysModifyForm, and every other request falls through to the base form.
			if (modifiableObjects.Count == 1 && modifiableObjects.First() is CoreMain && exData == null)
			{
				return new HolidaysModifyForm(modifiableObjects.First() as CoreMain);
			}
			return base.GetModifyForm(modifiableObjects, exData);
		}

		protected override ModifyFormBase getObjectModifyForm(StorageObject obj)
		{
			if (!(obj is Timezone timezone))
			{
				throw new InvalidOperationException("Attempt to modify of nonexistent timezone!");
			}
			// The form opens on the first interval, or with no interval when the zone has none.
			return new TimezoneModifyForm(timezone, (timezone.Intervals.Count == 0) ? null : timezone.Intervals.First());
		}

		private void onIntervalsDoubleClick(object sender, EventArgs e)
		{
			// Both interval lists share this handler, so sender decides which list's selected row
			// chooses the interval to edit. Nothing happens for folder nodes or when the user
			// lacks modify rights on Timezone.
			if (objectsTreeView.SelectedNode is ObjWithFolderTreeNode objWithFolderTreeNode && CoreSingleton.Get().Rights.GetRights(typeof(Timezone)).CanModify)
			{
				TimezoneModifyForm obj = new TimezoneModifyForm(objWithFolderTreeNode.Object as Timezone, ((sender as ListView).SelectedItems[0] as IntervalListViewItem).Interval);
				if (obj.ShowDialog() == DialogResult.OK)
				{
					ProcessUpdateItem(obj.GetResult());
				}
			}
		}

		private void onEditHolidays(object sender, EventArgs e)
		{
			BeginModifyObject(CoreSingleton.Get().Storage.Main);
		}

		protected override void UpdateObjectViewProperties(StorageObject obj)
		{
			// With no object selected, both lists are disabled and emptied and the label is
			// blanked.
			if (obj == null)
			{
				simpleIntervalsList.Enabled = false;
				shiftworkIntervalsList.Enabled = false;
				cmnSettingsLabel.Text = string.Empty;
				simpleIntervalsList.Items.Clear();
				shiftworkIntervalsList.Items.Clear();
				return;
			}
			Timezone timezone = obj as Timezone;
			// For example, a zone named Office with CoreId 5 shows "Office (ID 5)". The label is
			// set before the access check, so an inaccessible zone still shows its name.
			cmnSettingsLabel.Text = $"{timezone.Name} (ID {timezone.CoreId})";
			if (!CoreSingleton.Get().ATTGDR.IsTimeZoneGuidAccessible(timezone.CoreGuid, timezone.FolderGuid))
			{
				simpleIntervalsList.Enabled = false;
				shiftworkIntervalsList.Enabled = false;
				simpleIntervalsList.Items.Clear();
				shiftworkIntervalsList.Items.Clear();
				return;
			}
			simpleIntervalsList.Enabled = true;
			simpleIntervalsList.Items.Clear();
			// Plain intervals keep their stored order, and their panel is collapsed when there are
			// none.
			timezone.Intervals.FindAll((TimeZoneInterval i) => !i.IsShiftworkInterval).ForEach(delegate(TimeZoneInterval interval)
			{
				simpleIntervalsList.Items.Add(new IntervalListViewItem(interval));
			});
			intervalsSplitContainer.Panel1Collapsed = simpleIntervalsList.Items.Count == 0;
			Utils.ResizeListColumsProperly(simpleIntervalsList);
			shiftworkIntervalsList.Enabled = true;
			shiftworkIntervalsList.Items.Clear();
			// Shift-work intervals are sorted by StartDate before display, and their panel is
			// collapsed when the list is empty.
			List<TimeZoneInterval> list = (from i in timezone.Intervals.FindAll((TimeZoneInterval i) => i.IsShiftworkInterval)
				orderby i.StartDate
				select i).ToList();
			intervalsSplitContainer.Panel2Collapsed = list.Count() == 0;
			list.ForEach(delegate(TimeZoneInterval interval)
			{
				shiftworkIntervalsList.Items.Add(new IntervalListViewItem(interval));
			});
			Utils.ResizeListColumsProperly(shiftworkIntervalsList, false);
		}

		protected override ListViewItem CreateListViewObjectItem(StorageObject obj)
		{
			return new TimezoneListViewItem(obj as Timezone);
		}

		protected override SearchFormBase<Timezone> GetSearchForm()
		{
			return ObjListSearchFormBase<Timezone>.CreateTimezoneSearchForm();
		}

		public override void Navigate(StorageObject destination, object extraData)
		{
			bool isFolder;
			// Only a Timezone that TryFindInListView locates is handled; any other destination
			// leaves the view unchanged. The right pane is refreshed explicitly for the found
			// node.
			if (destination != null && destination is Timezone && TryFindInListView(destination, out ObjWithFolderTreeNode item, out isFolder))
			{
				objectsTreeView.SelectedNode = item;
				objectsTreeView.SelectedNode.EnsureVisible();
				UpdateObjectViewProperties(item.Object);
			}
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
		/// Builds the tree, lists and buttons, and wires their events to the base-class handlers.
		/// The size comes from applyGUIParamsAndGetSize before layout resumes, so saved splitter
		/// state is in place from the start. The report menu item is created here but is added to
		/// the context menu only in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
			this.timezonesTreeView = new QuadeDor.GUI.TreeViewNoAutoExpand();
			this.settingsLayout = new System.Windows.Forms.TableLayoutPanel();
			this.cmnSettingsLabel = new System.Windows.Forms.Label();
			this.intervalsSplitContainer = new System.Windows.Forms.SplitContainer();
			this.simpleIntervalsList = new AM.GUI.Theme.ColorizedListView();
			this._addRootFolderButton = new AM.GUI.Theme.ColorizedButton();
			this._addRootTimezoneButton = new AM.GUI.Theme.ColorizedButton();
			this._searchTimezoneMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUIViewBaseMenuFastSearch, QuadeDor.account_manager_run.Properties.Resources.misc_search, (object s, System.EventArgs e) =>
			{
                DoSearch();
            });
            this._removeTimezoneMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove, QuadeDor.account_manager_run.Properties.Resources.misc_cancel, new System.EventHandler(this.onRemoveObject));
            this._createTimezoneMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUITZViewMenuCreateTimezone, QuadeDor.account_manager_run.Properties.Resources.misc_add, new System.EventHandler(this.onCreateObj));
            this._copyTimezoneMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuCopy, QuadeDor.account_manager_run.Properties.Resources.misc_copy, new System.EventHandler(this.onCreateObjCopy));
            this._createRootTimezoneMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUITZViewMenuCreateRootTz, QuadeDor.account_manager_run.Properties.Resources.misc_add, new System.EventHandler(this.onCreateRootObj));
            this._changeTimezoneFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonViewMenuChangeFolder, QuadeDor.account_manager_run.Properties.Resources.misc_change, new System.EventHandler(this.onChangeObjFolder));
            this._changeTimezoneFolderToRootMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonViewMenuChangeToRoot, QuadeDor.account_manager_run.Properties.Resources.misc_change, new System.EventHandler(this.onChangeObjFolderToRoot));
            this._createFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonViewMenuCreateFolder, QuadeDor.account_manager_run.Properties.Resources.folder_add, new System.EventHandler(this.onCreateFolder));
            this._createRootFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonViewMenuCreateRootFolder, QuadeDor.account_manager_run.Properties.Resources.folder_add, new System.EventHandler(this.onCreateRootFolder));
            this._removeFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove, QuadeDor.account_manager_run.Properties.Resources.misc_cancel, new System.EventHandler(this.onRemoveFolder));
            this._changeFolderParentToRootMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonViewMenuChangeToRoot, QuadeDor.account_manager_run.Properties.Resources.misc_change, new System.EventHandler(this.onChangeFolderParentToRoot));
            this._changeFolderParentMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonViewMenuChangeFolder, QuadeDor.account_manager_run.Properties.Resources.misc_change, new System.EventHandler(this.onChangeFolderParent));
            this._makeTimeZoneReportMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUIReportMenuTimezone, QuadeDor.account_manager_run.Properties.Resources.misc_report, new System.EventHandler(this.onTimeZoneReport));
            this.editHolidaysButton = new AM.GUI.Theme.ColorizedButton();
            this.timeColumn = new System.Windows.Forms.ColumnHeader();
            this.modayColumn = new System.Windows.Forms.ColumnHeader();
            this.tuesdayColumn = new System.Windows.Forms.ColumnHeader();
            this.wednesdayColumn = new System.Windows.Forms.ColumnHeader();
            this.thursdayColumn = new System.Windows.Forms.ColumnHeader();
            this.fridayColumn = new System.Windows.Forms.ColumnHeader();
            this.saturdayColumn = new System.Windows.Forms.ColumnHeader();
            this.sundayColumn = new System.Windows.Forms.ColumnHeader();
            this.holidaysColumn = new System.Windows.Forms.ColumnHeader();
            this.shiftworkIntervalsList = new AM.GUI.Theme.ColorizedListView();
            this.swDateColumn = new System.Windows.Forms.ColumnHeader();
            this.swTimeColumn = new System.Windows.Forms.ColumnHeader();
            this.swPeriodColumn = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intervalsSplitContainer)).BeginInit();
            this.intervalsSplitContainer.Panel1.SuspendLayout();
            this.intervalsSplitContainer.Panel2.SuspendLayout();
            this.intervalsSplitContainer.SuspendLayout();
            this.settingsLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.mainSplitContainer.MinimumSize = new System.Drawing.Size(400, 200);
            this.mainSplitContainer.Name = "mainSplitContainer";
            // 
            // mainSplitContainer.Panel1
            // 
            this.mainSplitContainer.Panel1.Controls.Add(this.timezonesTreeView);
            this.mainSplitContainer.Panel1.Controls.Add(this.editHolidaysButton);
            this.mainSplitContainer.Panel1MinSize = 150;
            // 
            // mainSplitContainer.Panel2
            // 
            this.mainSplitContainer.Panel2.Controls.Add(this.settingsLayout);
            this.mainSplitContainer.Panel2MinSize = 280;
            this.mainSplitContainer.Size = new System.Drawing.Size(724, 436);
            this.mainSplitContainer.SplitterDistance = 283;
            this.mainSplitContainer.TabIndex = 0;
            // 
            // timezonesTreeView
            // 
            this.timezonesTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.timezonesTreeView.Location = new System.Drawing.Point(0, 0);
            this.timezonesTreeView.Name = "timezonesTreeView";
            this.timezonesTreeView.Size = new System.Drawing.Size(283, 415);
            this.timezonesTreeView.TabIndex = 0;
            this.timezonesTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.beforeSelect);
            this.timezonesTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.afterSelect);
            this.timezonesTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.objTreeNodeMouseClick);
            this.timezonesTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.objTreeNodeMouseDoubleClick);
            this.timezonesTreeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.objTreeMouseDown);
            // 
            // timezonesTreeView.ImageList
            // 
            this.timezonesTreeView.ImageList = new System.Windows.Forms.ImageList();
            this.timezonesTreeView.ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.timezonesTreeView.ImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.timezonesTreeView.ImageList.Images.Add(QuadeDor.account_manager_run.Properties.Resources.time_zone_small_icon);
            this.timezonesTreeView.ImageList.Images.Add(QuadeDor.account_manager_run.Properties.Resources.folder);
            // 
            // timezonesTreeView.ContextMenuStrip
            // 
            this.timezonesTreeView.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this.timezonesTreeView.ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._removeTimezoneMenuItem,
            this._createTimezoneMenuItem,
            this._copyTimezoneMenuItem,
            this._createRootTimezoneMenuItem,
            this._changeTimezoneFolderMenuItem,
            this._changeTimezoneFolderToRootMenuItem,
            this._createFolderMenuItem,
            this._createRootFolderMenuItem,
            this._removeFolderMenuItem,
            this._changeFolderParentToRootMenuItem,
            this._changeFolderParentMenuItem,
            this._searchTimezoneMenuItem});
            // 
            // _addRootFolderButton
            // 
            this._addRootFolderButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._addRootFolderButton.Image = QuadeDor.account_manager_run.Properties.Resources.folder_add;
            this._addRootFolderButton.Location = new System.Drawing.Point(809, 0);
            this._addRootFolderButton.Margin = new System.Windows.Forms.Padding(0);
            this._addRootFolderButton.Name = "_addRootFolderButton";
            this._addRootFolderButton.Size = new System.Drawing.Size(30, 30);
            this._addRootFolderButton.TabIndex = 2;
            this._addRootFolderButton.UseVisualStyleBackColor = true;
            this._addRootFolderButton.Click += new System.EventHandler(this.onCreateRootFolder);
            // 
            // _addRootTimezoneButton
            // 
            this._addRootTimezoneButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._addRootTimezoneButton.Image = QuadeDor.account_manager_run.Properties.Resources.timezone_add;
            this._addRootTimezoneButton.Location = new System.Drawing.Point(839, 0);
            this._addRootTimezoneButton.Margin = new System.Windows.Forms.Padding(0);
            this._addRootTimezoneButton.Name = "_addRootTimezoneButton";
            this._addRootTimezoneButton.Size = new System.Drawing.Size(30, 30);
            this._addRootTimezoneButton.TabIndex = 3;
            this._addRootTimezoneButton.UseVisualStyleBackColor = true;
            this._addRootTimezoneButton.Click += new System.EventHandler(this.onCreateRootObj);
            // 
            // editHolidaysButton
            // 
            this.editHolidaysButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.editHolidaysButton.Location = new System.Drawing.Point(0, 415);
            this.editHolidaysButton.Name = "editHolidaysButton";
            this.editHolidaysButton.Size = new System.Drawing.Size(283, 21);
            this.editHolidaysButton.TabIndex = 2;
            this.editHolidaysButton.Text = QuadeDor.account_manager_run.Properties.Resources.GUIHolildaysModButton;
            this.editHolidaysButton.UseVisualStyleBackColor = true;
            this.editHolidaysButton.Click += new System.EventHandler(this.onEditHolidays);
            // 
            // settingsLayout
            // 
            this.settingsLayout.ColumnCount = 3;
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.settingsLayout.Controls.Add(this.cmnSettingsLabel, 0, 0);
            this.settingsLayout.Controls.Add(this.intervalsSplitContainer, 0, 1);
            this.settingsLayout.Controls.Add(this._addRootFolderButton, 1, 0);
            this.settingsLayout.Controls.Add(this._addRootTimezoneButton, 2, 0);
            this.settingsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsLayout.Location = new System.Drawing.Point(0, 0);
            this.settingsLayout.Margin = new System.Windows.Forms.Padding(0);
            this.settingsLayout.Name = "settingsLayout";
            this.settingsLayout.RowCount = 2;
            this.settingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.settingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.settingsLayout.Size = new System.Drawing.Size(869, 218);
            this.settingsLayout.TabIndex = 2;
            // 
            // intervalsSplitContainer
            // 
            this.intervalsSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsLayout.SetColumnSpan(this.intervalsSplitContainer, 3);
            this.intervalsSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.intervalsSplitContainer.Margin = new System.Windows.Forms.Padding(0);
            this.intervalsSplitContainer.Name = "intervalsSplitContainer";
            this.intervalsSplitContainer.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // intervalsSplitContainer.Panel1
            // 
            this.intervalsSplitContainer.Panel1.Controls.Add(this.simpleIntervalsList);
            this.intervalsSplitContainer.Panel1MinSize = 100;
            // 
            // intervalsSplitContainer.Panel2
            // 
            this.intervalsSplitContainer.Panel2.Controls.Add(this.shiftworkIntervalsList);
            this.intervalsSplitContainer.Panel2MinSize = 100;
            this.intervalsSplitContainer.Size = new System.Drawing.Size(437, 415);
            this.intervalsSplitContainer.SplitterDistance = 231;
            this.intervalsSplitContainer.TabIndex = 0;
            // 
            // simpleIntervalsList
            // 
            this.simpleIntervalsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.timeColumn,
            this.modayColumn,
            this.tuesdayColumn,
            this.wednesdayColumn,
            this.thursdayColumn,
            this.fridayColumn,
            this.saturdayColumn,
            this.sundayColumn,
            this.holidaysColumn});
            this.simpleIntervalsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.simpleIntervalsList.FullRowSelect = true;
            this.simpleIntervalsList.GridLines = true;
            this.simpleIntervalsList.HideSelection = false;
            this.simpleIntervalsList.Location = new System.Drawing.Point(0, 0);
            this.simpleIntervalsList.MultiSelect = false;
            this.simpleIntervalsList.Name = "simpleIntervalsList";
            this.simpleIntervalsList.Size = new System.Drawing.Size(437, 231);
            this.simpleIntervalsList.TabIndex = 0;
            this.simpleIntervalsList.UseCompatibleStateImageBehavior = false;
            this.simpleIntervalsList.View = System.Windows.Forms.View.Details;
            this.simpleIntervalsList.DoubleClick += new System.EventHandler(this.onIntervalsDoubleClick);
            // 
            // timeColumn
            // 
            this.timeColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUITZIntervalCaption;
            this.timeColumn.Width = 70;
            // 
            // modayColumn
            // 
            this.modayColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUIShortWeekdayMonday;
            this.modayColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.modayColumn.Width = 29;
            // 
            // tuesdayColumn
            // 
            this.tuesdayColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUIShortWeekdayTuesday;
            this.tuesdayColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tuesdayColumn.Width = 29;
            // 
            // wednesdayColumn
            // 
            this.wednesdayColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUIShortWeekdayWednesday;
            this.wednesdayColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.wednesdayColumn.Width = 29;
            // 
            // thursdayColumn
            // 
            this.thursdayColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUIShortWeekdayThursday;
            this.thursdayColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.thursdayColumn.Width = 29;
            // 
            // fridayColumn
            // 
            this.fridayColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUIShortWeekdayFriday;
            this.fridayColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.fridayColumn.Width = 29;
            // 
            // saturdayColumn
            // 
            this.saturdayColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUIShortWeekdaySaturday;
            this.saturdayColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.saturdayColumn.Width = 29;
            // 
            // sundayColumn
            // 
            this.sundayColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUIShortWeekdaySunday;
            this.sundayColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.sundayColumn.Width = 29;
            // 
            // holidaysColumn
            // 
            this.holidaysColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUIShortWeekdayHolidays;
            this.holidaysColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.holidaysColumn.Width = 29;
            // 
            // shiftworkIntervalsList
            // 
            this.shiftworkIntervalsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.swDateColumn,
            this.swTimeColumn,
            this.swPeriodColumn});
            this.shiftworkIntervalsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.shiftworkIntervalsList.FullRowSelect = true;
            this.shiftworkIntervalsList.GridLines = true;
            this.shiftworkIntervalsList.HideSelection = false;
            this.shiftworkIntervalsList.Location = new System.Drawing.Point(0, 0);
            this.shiftworkIntervalsList.Name = "shiftworkIntervalsList";
            this.shiftworkIntervalsList.ShowItemToolTips = true;
            this.shiftworkIntervalsList.Size = new System.Drawing.Size(437, 180);
            this.shiftworkIntervalsList.TabIndex = 0;
            this.shiftworkIntervalsList.UseCompatibleStateImageBehavior = false;
            this.shiftworkIntervalsList.View = System.Windows.Forms.View.Details;
            this.shiftworkIntervalsList.DoubleClick += new System.EventHandler(this.onIntervalsDoubleClick);
            // 
            // swDateColumn
            // 
            this.swDateColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUITZShiftworkShortStartDate;
            this.swDateColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.swDateColumn.Width = 116;
            // 
            // swTimeColumn
            // 
            this.swTimeColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUITZIntervalCaption;
            this.swTimeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.swTimeColumn.Width = 70;
            // 
            // swPeriodColumn
            // 
            this.swPeriodColumn.Text = QuadeDor.account_manager_run.Properties.Resources.GUITZShiftworkPeriod;
            this.swPeriodColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.swPeriodColumn.Width = 50;
            // 
            // cmnSettingsLabel
            // 
            this.cmnSettingsLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cmnSettingsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmnSettingsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.cmnSettingsLabel.Location = new System.Drawing.Point(0, 0);
            this.cmnSettingsLabel.Margin = new System.Windows.Forms.Padding(0);
            this.cmnSettingsLabel.Name = "cmnSettingsLabel";
            this.cmnSettingsLabel.Size = new System.Drawing.Size(809, 30);
            this.cmnSettingsLabel.TabIndex = 0;
            this.cmnSettingsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TimezonesView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.mainSplitContainer);
            this.DoubleBuffered = true;
            this.Name = "TimezonesView";
            this.Size = this.applyGUIParamsAndGetSize();
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.settingsLayout.ResumeLayout(false);
            this.intervalsSplitContainer.Panel1.ResumeLayout(false);
            this.intervalsSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.intervalsSplitContainer)).EndInit();
            this.intervalsSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

		}
	}
}
