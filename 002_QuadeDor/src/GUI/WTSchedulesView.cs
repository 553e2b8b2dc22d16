/*
 * Shows the storage's working-time schedules as a list in the top pane. The bottom pane shows the
 * selected schedule: a caption, its regions and a property grid. UpdateContent rebuilds the list
 * from Storage.WTSchedules and makes sure some row is selected. UpdateObjectViewProperties fills
 * the bottom pane for one schedule, or clears it for null. Creating and editing both open
 * WTScheduleModifyForm with a schedule and its first region. During InitializeComponent, saved
 * view parameters restore the list and splitter layout, and getParamControls names the same three
 * controls for saving.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.account_manager_run;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;
using JaldeRen;

namespace QuadeDor.GUI
{
    internal class WTSchedulesView : StorageViewBase<WTSchedule>
    {
        /// <summary>
        /// Created in the constructor and inserted at the top of the schedules list's context menu.
        /// It is visible only while exactly one schedule with a non-null Scheme is selected.
        /// </summary>
        private ToolStripMenuItem _navigateToSchemeItem;
        
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Horizontal split: the schedules list in Panel1, settingsSplitContainer in Panel2.
        /// </summary>
        private System.Windows.Forms.SplitContainer mainSplitContainer;
        private System.Windows.Forms.TableLayoutPanel settingsLayout;

        private System.Windows.Forms.Label cmnSettingsLabel;

        private System.Windows.Forms.Button _addScheduleButton;

        private System.Windows.Forms.ListView schedulesListView;
        private System.Windows.Forms.ColumnHeader _idColumn;
        private System.Windows.Forms.ColumnHeader _nameColumn;
        private System.Windows.Forms.ColumnHeader _schemeColumn;
        private System.Windows.Forms.ColumnHeader _holidaysColumn;
        private System.Windows.Forms.ColumnHeader _dayBorderColumn;


        private System.Windows.Forms.PropertyGrid settingsGrid;
        /// <summary>
        /// Vertical split: the caption, add button and regions list on the left, settingsGrid on
        /// the right.
        /// </summary>
        private System.Windows.Forms.SplitContainer settingsSplitContainer;

        /// <summary>
        /// Rows are rebuilt from the selected schedule's Regions on every
        /// UpdateObjectViewProperties call. The list is disabled while no schedule is shown.
        /// </summary>
        private System.Windows.Forms.ListView regionsList;
        private System.Windows.Forms.ColumnHeader _regionNameColumn;
        private System.Windows.Forms.ColumnHeader _regionIDColumn;

        /// <summary>
        /// Runs from InitializeComponent when ClientSize is assigned, so every control already
        /// exists. If no parameters are saved for ViewGuid, the splitter handlers are attached
        /// directly and the default 869×519 size is used. Otherwise the saved list and splitter
        /// settings are applied, the handler is passed to Setup, and the saved client size is
        /// returned.
        /// </summary>
        private Size applyGUIParamsAndGetSize()
        {
            ViewGUIParamsBase viewParameters;
            if (!VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(ViewGuid, out viewParameters))
            {
                mainSplitContainer.SplitterMoved += onAnySplitterMoved;
                settingsSplitContainer.SplitterMoved += onAnySplitterMoved;

                return new Size(869, 519);
            }

            ParamsListView.Setup(schedulesListView, viewParameters.Controls);

            ParamsSplitConatainer.Setup(mainSplitContainer, viewParameters.Controls, onAnySplitterMoved);
            ParamsSplitConatainer.Setup(settingsSplitContainer, viewParameters.Controls, onAnySplitterMoved);
            
            return viewParameters.ClientSize;
        }
        
        /// <summary>
        /// Must list the same controls that applyGUIParamsAndGetSize restores; a control missing
        /// here would not be persisted for the next session.
        /// </summary>
        protected override List<ParamsControl> getParamControls()
        {
            return new List<ParamsControl>
            {
                new ParamsListView(schedulesListView),
                new ParamsSplitConatainer(mainSplitContainer),
                new ParamsSplitConatainer(settingsSplitContainer),
            };
        }
        
        public WTSchedulesView(Root root, WaitController waitController) : base(
            root, Utils.VIEW_WT_SCHEDULES_GUID, waitController)
        {
            // Must come first, because every later step uses the controls it creates.
            InitializeComponent();

            setupSortDelegates(new TextListViewSorter(new Dictionary<int, TextListViewSorter.CompareDelegate> {}));

            initializeViewLogic(true, false, false);

            _navigateToSchemeItem = new ToolStripMenuItem(Resources.WTNavigateToScheme, Resources.wt_scheme_any_small_png, onNavigateToScheme);
            // The list's ContextMenuStrip is not assigned in InitializeComponent, so this line
            // relies on it existing after initializeViewLogic. Index 0 puts the navigate item
            // first.
            schedulesListView.ContextMenuStrip.Items.Insert(0, _navigateToSchemeItem);

            // Runs on every selection change, including changes made from code such as
            // UpdateContent selecting the first row.
            schedulesListView.SelectedIndexChanged += onSchedulesListMouseDown;

            updateMenuVisibility();

            _addScheduleButton.Click += (s, e) =>
            {
                DoCreate(typeof (WTSchedule));
            };

            GUIHelper.SetListViewDoubleBuffered(schedulesListView);
            GUIHelper.SetListViewDoubleBuffered(regionsList);
        }

        #region Правое id меню

        private void onSchedulesListMouseDown(object sender, System.EventArgs e)
        {
            // The cast assumes every row is a WTScheduleListViewItem, which both UpdateContent and
            // CreateListViewObjectItem produce. With zero or several rows selected, the item is
            // hidden.
            _navigateToSchemeItem.SetVisibility(schedulesListView.SelectedItems.Count == 1 && (((WTScheduleListViewItem)schedulesListView.SelectedItems[0]).StorageObject.Scheme != null));
        }

        #endregion Правое id меню

        
        private void onNavigateToScheme(object sender, System.EventArgs args)
        {
            // Rechecks the selection and the null scheme, because the menu item's visibility can
            // lag behind the current state.
            if (schedulesListView.SelectedItems.Count == 1)
            {
                WTSchedule schedule = ((WTScheduleListViewItem)schedulesListView.SelectedItems[0]).StorageObject;
                if (schedule != null && schedule.Scheme != null)
                {
                    RaiseNavigateRequest(NavigationPoint.ToWorktime, schedule.Scheme, null);
                }
            }
        }

        protected override ModifyFormBase GetCreationForm(StorageObject parent, object exData = null)
        {
            // Gives the new schedule a name not yet used among storage.WTSchedules, built from the
            // short caption, then reuses GetModifyForm. The form's region is therefore null
            // whenever the new schedule has no regions.
            return GetModifyForm(new List<StorageObject>{WTSchedule.Create(
                Utils.GetFreeObjectName(CoreSingleton.Get().Storage.WTSchedules, Resources.WTScheduleShortCaption))});
        }

        protected override ListView ObjectsListView
        {
            get { return schedulesListView; }
        }

        protected override ListViewItem CreateListViewObjectItem(StorageObject obj)
        {
            return new WTScheduleListViewItem((WTSchedule)obj);
        }

        protected override StorageObject GetCurrentlySelectedViewObject()
        {
            // Returns null for both no selection and a multi-selection, so only a single schedule
            // is ever treated as current.
            return (schedulesListView.SelectedItems.Count == 1) ? ((WTScheduleListViewItem)schedulesListView.SelectedItems[0]).StorageObject : null;
        }

        protected override ModifyFormBase GetModifyForm(List<StorageObject> modifiableObjects, object exData = null)
        {
            // Only the first object is edited. The form is opened on the schedule's first region,
            // or null if it has none.
            WTSchedule schedule = modifiableObjects.First() as WTSchedule;
            return new WTScheduleModifyForm(
                    schedule,
                    schedule.Regions.Count > 0 ? schedule.Regions.First() : null
                );
        }

        internal override void UpdateContent(Storage storage, object extraData)
        {
            // Clearing and refilling between BeginUpdate and EndUpdate avoids repainting the list
            // once per added row.
            schedulesListView.BeginUpdate();
            schedulesListView.Items.Clear();
            schedulesListView.Items.AddRange(storage.WTSchedules.Select(p => new WTScheduleListViewItem(p)).ToArray());
            Utils.ResizeListColumsProperly(schedulesListView);
            schedulesListView.EndUpdate();

            if (schedulesListView.Items.Count == 0)
            {
                UpdateObjectViewProperties(null);
            }
            else
            {
                if (schedulesListView.SelectedItems.Count == 0)
                {
                    // Selecting a row from code raises SelectedIndexChanged, so the navigate item
                    // is refreshed just as for a user click.
                    schedulesListView.Items[0].Selected = true;
                }
                else if(schedulesListView.SelectedItems.Count == 1)
                {
                    // Scrolls an existing single selection into view after the rebuild.
                    schedulesListView.EnsureVisible(schedulesListView.SelectedIndices[0]);
                }
            }
        }

        #region Объекты дней

        /// <summary>
        /// Attached to regionsList.ColumnClick in InitializeComponent.
        /// </summary>
        private void onRegionsListColumnClick(object sender, ColumnClickEventArgs e)
        {
            //Нет операций для колонок с объектами
        }

        private void onRegionDoubleClick(object sender, MouseEventArgs e)
        {
            // The edit form needs both a schedule and a region. regionsList has MultiSelect off,
            // so at most one region row can be selected.
            if (regionsList.SelectedItems.Count == 1 && schedulesListView.SelectedItems.Count == 1)
            {
                var form = new WTScheduleModifyForm(((WTScheduleListViewItem) schedulesListView.SelectedItems[0]).StorageObject,
                    ((RegionListViewItem) regionsList.SelectedItems[0]).StorageObject);
                // The form is shown modally; this handler does not refresh the view afterwards.
                form.ShowDialog();
            }
        }

        #endregion Объекты дней

        /// <summary>
        /// Turns each field into display text for the grid. A null Scheme shows as an empty string,
        /// Holidays as the localized true/false text, and DayBorder in long time format.
        /// </summary>
        private CustomType getSchemePropGridObject(WTSchedule schedule)
        {
            return new CustomType(new List<CustomProperty>()
            {
                new CustomProperty(schedule.CoreId, Resources.GUICommonNumber, Resources.GUIPersonFormCommonProps, false, 1),
                
                new CustomProperty(schedule.Name, Resources.GUICommonName, Resources.GUIPersonFormCommonProps, false, 2),

                new CustomProperty(schedule.Scheme == null ? string.Empty : schedule.Scheme.Name, Resources.WTSchemeCaption, Resources.GUIPersonFormCommonProps, false, 3),

                new CustomProperty(schedule.Holidays ? Resources.GUICustomValueBoolTrue : Resources.GUICustomValueBoolFalse, Resources.WTPeriodHolFlag, Resources.GUIPersonFormCommonProps, false, 4),

                new CustomProperty(schedule.DayBorder.ToLongTimeString(), Resources.WTPeriodDayBorder, Resources.GUIPersonFormCommonProps, false, 5),
            });
        }

        protected override void UpdateObjectViewProperties(StorageObject obj)
        {
            if (obj != null)
            {
                WTSchedule schedule = obj as WTSchedule;

                // For a schedule named "Night" with CoreId 7, the caption reads "Night (ID 7)".
                cmnSettingsLabel.Text = $"{schedule.Name} (ID {schedule.CoreId})";

                settingsGrid.SelectedObject = getSchemePropGridObject(schedule);
                
                regionsList.BeginUpdate();
                regionsList.Items.Clear();
                regionsList.Items.AddRange(schedule.Regions.Select(r => new RegionListViewItem(r)).ToArray());
                // Re-enabled here because the null branch below disables the list.
                regionsList.Enabled = true;
                Utils.ResizeListColumsProperly(regionsList);
                regionsList.EndUpdate();
            }
            else
            {
                cmnSettingsLabel.Text = string.Empty;
                settingsGrid.SelectedObject = null;
                // Only the regions are cleared here; the schedules list itself is not touched.
                regionsList.Items.Clear();
                regionsList.Enabled = false;
            }
        }

        protected override SearchFormBase<WTSchedule> GetSearchForm()
        {
            return ObjListSearchFormBase<WTSchedule>.CreateWTScheduleSearchForm();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless something assigns it, so the check guards the Dispose
            // call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.settingsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.cmnSettingsLabel = new System.Windows.Forms.Label();
            this.schedulesListView = new AM.GUI.Theme.ColorizedListView();
            this._idColumn = new System.Windows.Forms.ColumnHeader();
            this._nameColumn = new System.Windows.Forms.ColumnHeader();
            this._schemeColumn = new System.Windows.Forms.ColumnHeader();
            this._holidaysColumn = new System.Windows.Forms.ColumnHeader();
            this._dayBorderColumn = new System.Windows.Forms.ColumnHeader();
            this._addScheduleButton = new AM.GUI.Theme.ColorizedButton();
            this.settingsGrid = new AM.GUI.Theme.ColorizedPropertyGrid();
            this.settingsSplitContainer = new System.Windows.Forms.SplitContainer();
            this.regionsList = new AM.GUI.Theme.ColorizedListView();
            this._regionNameColumn = new System.Windows.Forms.ColumnHeader();
            this._regionIDColumn = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            this.settingsLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.settingsSplitContainer)).BeginInit();
            this.settingsSplitContainer.Panel1.SuspendLayout();
            this.settingsSplitContainer.Panel2.SuspendLayout();
            this.settingsSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.mainSplitContainer.MinimumSize = new System.Drawing.Size(400, 200);
            this.mainSplitContainer.Name = "mainSplitContainer";
            this.mainSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // mainSplitContainer.Panel1
            // 
            this.mainSplitContainer.Panel1.Controls.Add(this.schedulesListView);
            this.mainSplitContainer.Panel1MinSize = 150;
            // 
            // mainSplitContainer.Panel2
            // 
            this.mainSplitContainer.Panel2.Controls.Add(this.settingsSplitContainer);
            this.mainSplitContainer.Panel2MinSize = 150;
            this.mainSplitContainer.Size = new System.Drawing.Size(915, 481);
            this.mainSplitContainer.SplitterDistance = 287;
            this.mainSplitContainer.TabIndex = 0;
            // 
            // settingsLayout
            // 
            this.settingsLayout.ColumnCount = 2;
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.settingsLayout.Controls.Add(this.cmnSettingsLabel, 0, 0);
            this.settingsLayout.Controls.Add(this.regionsList, 0, 1);
            this.settingsLayout.Controls.Add(this._addScheduleButton, 1, 0);
            this.settingsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsLayout.Location = new System.Drawing.Point(0, 0);
            this.settingsLayout.Margin = new System.Windows.Forms.Padding(0);
            this.settingsLayout.Name = "settingsLayout";
            this.settingsLayout.RowCount = 2;
            this.settingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.settingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.settingsLayout.Size = new System.Drawing.Size(635, 190);
            this.settingsLayout.TabIndex = 2;
            // 
            // cmnSettingsLabel
            // 
            this.cmnSettingsLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cmnSettingsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmnSettingsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.cmnSettingsLabel.Location = new System.Drawing.Point(0, 0);
            this.cmnSettingsLabel.Margin = new System.Windows.Forms.Padding(0);
            this.cmnSettingsLabel.Name = "cmnSettingsLabel";
            this.cmnSettingsLabel.Size = new System.Drawing.Size(605, 30);
            this.cmnSettingsLabel.TabIndex = 1;
            this.cmnSettingsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // schedulesListView
            // 
            this.schedulesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._nameColumn,
            this._idColumn,
            this._schemeColumn,
            this._holidaysColumn,
            this._dayBorderColumn});
            this.schedulesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schedulesListView.FullRowSelect = true;
            this.schedulesListView.HideSelection = false;
            this.schedulesListView.Location = new System.Drawing.Point(0, 0);
            this.schedulesListView.Margin = new System.Windows.Forms.Padding(0);
            this.schedulesListView.Name = "schemesListView";
            this.schedulesListView.Size = new System.Drawing.Size(915, 287);
            this.schedulesListView.TabIndex = 0;
            this.schedulesListView.UseCompatibleStateImageBehavior = false;
            this.schedulesListView.View = System.Windows.Forms.View.Details;
            this.schedulesListView.SmallImageList = new System.Windows.Forms.ImageList();
            this.schedulesListView.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.schedulesListView.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.schedulesListView.SmallImageList.Images.Add(Resources.wt_schedule_any_icon);
            this.schedulesListView.SmallImageList.Images.Add(Resources.wt_schedule_small_icon);
            this.schedulesListView.LargeImageList = new System.Windows.Forms.ImageList();
            this.schedulesListView.LargeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.schedulesListView.LargeImageList.ImageSize = new System.Drawing.Size(64, 64);
            this.schedulesListView.LargeImageList.Images.Add(Resources.wt_schedule_any_icon);
            this.schedulesListView.LargeImageList.Images.Add(Resources.wt_schedule_large_icon);
            // 
            // _idColumn
            // 
            this._idColumn.Text = Resources.GUICommonID;
            this._idColumn.Width = 50;
            // 
            // _nameColumn
            // 
            this._nameColumn.Text = Resources.GUICommonName;
            this._nameColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._nameColumn.Width = 120;
            // 
            // _schemeColumn
            // 
            this._schemeColumn.Text = Resources.WTSchemeCaption;
            this._schemeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._schemeColumn.Width = 120;
            // 
            // _holidaysColumn
            // 
            this._holidaysColumn.Text = Resources.WTHolidaysTabCaption;
            this._holidaysColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._holidaysColumn.Width = 50;
            // 
            // _dayBorderColumn
            // 
            this._dayBorderColumn.Text = Resources.WTPeriodDayBorder;
            this._dayBorderColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._dayBorderColumn.Width = 50;
            // 
            // _addScheduleButton
            // 
            this._addScheduleButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._addScheduleButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.schedule_add;
            this._addScheduleButton.Location = new System.Drawing.Point(605, 0);
            this._addScheduleButton.Margin = new System.Windows.Forms.Padding(0);
            this._addScheduleButton.Name = "_addScheduleButton";
            this._addScheduleButton.Size = new System.Drawing.Size(30, 30);
            this._addScheduleButton.TabIndex = 3;
            this._addScheduleButton.UseVisualStyleBackColor = true;
            // 
            // settingsGrid
            // 
            this.settingsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsGrid.HelpVisible = false;
            this.settingsGrid.Location = new System.Drawing.Point(0, 0);
            this.settingsGrid.Name = "settingsGrid";
            this.settingsGrid.Size = new System.Drawing.Size(276, 190);
            this.settingsGrid.TabIndex = 4;
            // 
            // settingsSplitContainer
            // 
            this.settingsSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.settingsSplitContainer.Name = "settingsSplitContainer";
            this.settingsSplitContainer.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // settingsSplitContainer.Panel1
            // 
            this.settingsSplitContainer.Panel1.Controls.Add(this.settingsLayout);
            // 
            // settingsSplitContainer.Panel2
            // 
            this.settingsSplitContainer.Panel2.Controls.Add(this.settingsGrid);
            this.settingsSplitContainer.Size = new System.Drawing.Size(915, 190);
            this.settingsSplitContainer.SplitterDistance = 635;
            this.settingsSplitContainer.TabIndex = 5;
            // 
            // regionsList
            // 
            this.settingsLayout.SetColumnSpan(this.regionsList, 2);
            this.regionsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._regionNameColumn,
            this._regionIDColumn});
            this.regionsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.regionsList.FullRowSelect = true;
            this.regionsList.GridLines = true;
            this.regionsList.HideSelection = false;
            this.regionsList.Location = new System.Drawing.Point(0, 30);
            this.regionsList.Margin = new System.Windows.Forms.Padding(0);
            this.regionsList.MultiSelect = false;
            this.regionsList.Name = "daysList";
            this.regionsList.Size = new System.Drawing.Size(635, 160);
            this.regionsList.SmallImageList = new System.Windows.Forms.ImageList();
            this.regionsList.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.regionsList.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.regionsList.SmallImageList.Images.Add(Resources.region_small_icon);
            this.regionsList.TabIndex = 1;
            this.regionsList.UseCompatibleStateImageBehavior = false;
            this.regionsList.View = System.Windows.Forms.View.Details;
            this.regionsList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.onRegionsListColumnClick);
            this.regionsList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onRegionDoubleClick);
            // 
            // _regionNameColumn
            // 
            this._regionNameColumn.Text = Resources.RegionCaption;
            this._regionNameColumn.Width = 120;
            this._regionNameColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // _regionIDColumn
            // 
            this._regionIDColumn.Text = Resources.GUICommonID;
            this._regionIDColumn.Width = 80;
            this._regionIDColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // WTSchemesView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.mainSplitContainer);
            this.ClientSize = applyGUIParamsAndGetSize();
            this.Name = "WTSchemesView";
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.settingsLayout.ResumeLayout(false);
            this.settingsSplitContainer.Panel1.ResumeLayout(false);
            this.settingsSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.settingsSplitContainer)).EndInit();
            this.settingsSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
