/*
 * Shows the stored WTScheme objects in an upper list, and for the selected one fills a header
 * label, a read-only property grid and a numbered day list in the lower pane. The overrides supply
 * StorageViewBase with the list, its items, the selected object and the forms that create or
 * modify schemes. UpdateContent rebuilds the upper list from storage and picks a selection, and
 * UpdateObjectViewProperties redraws the lower pane for one scheme or clears it for none. Column
 * widths and splitter positions come from saved view parameters when they exist. The day list's
 * context menu offers navigation to a day's period.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Transactions;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.account_manager_run.Properties;

using QuadeDor.StorageObjects;
using JaldeRen;

namespace QuadeDor.GUI
{
    internal class WTSchemesView : StorageViewBase<WTScheme>
    {
        /// <summary>
        /// Sorts the day list; only column 0, the day number, gets Utils.SimpleIntComparer.
        /// </summary>
        private CustomListViewSorter _daysListItemsSorter;
        /// <summary>
        /// Context menu entry for the day list; onDaysListMouseDown decides whether it is visible.
        /// </summary>
        private ToolStripMenuItem _navigateToPeriodItem;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer mainSplitContainer;
        private System.Windows.Forms.TableLayoutPanel settingsLayout;
        private System.Windows.Forms.Label cmnSettingsLabel;
        private System.Windows.Forms.Button _addSchemeButton;
        private System.Windows.Forms.ListView schemesListView;
        private System.Windows.Forms.ColumnHeader _idColumn;
        private System.Windows.Forms.ColumnHeader _nameColumn;
        private System.Windows.Forms.ColumnHeader _descriptionColumn;
        private System.Windows.Forms.ColumnHeader _schemeTypeColumn;
        private ColumnHeader _schemeBeginColumn;
        private System.Windows.Forms.PropertyGrid settingsGrid;
        private System.Windows.Forms.SplitContainer settingsSplitContainer;
        private System.Windows.Forms.ListView daysList;
        private System.Windows.Forms.ColumnHeader _dayNumberColumn;
        private System.Windows.Forms.ColumnHeader _dayNameColumn;
        private System.Windows.Forms.ColumnHeader _dayPeriodColumn;

        /// <summary>
        /// Called from InitializeComponent once all controls exist. If saved parameters exist for
        /// ViewGuid, it restores the scheme list columns and both splitters, hands
        /// onAnySplitterMoved to Setup, and returns the saved client size. Otherwise it subscribes
        /// the handler directly and returns the default 869 x 519.
        /// </summary>
        Size applyGUIParamsAndGetSize()
        {
            ViewGUIParamsBase viewParams;
            if (VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(ViewGuid, out viewParams))
            {
                ParamsListView.Setup(schemesListView, viewParams.Controls);
                ParamsSplitConatainer.Setup(mainSplitContainer, viewParams.Controls, onAnySplitterMoved);
                ParamsSplitConatainer.Setup(settingsSplitContainer, viewParams.Controls, onAnySplitterMoved);
                return viewParams.ClientSize;
            }
            else
            {
                mainSplitContainer.SplitterMoved += onAnySplitterMoved;
                settingsSplitContainer.SplitterMoved += onAnySplitterMoved;
                return new Size(869, 519);
            }
        }

        /// <summary>
        /// Lists the same three controls that applyGUIParamsAndGetSize restores; adding a persisted
        /// control means changing both places.
        /// </summary>
        protected override List<ParamsControl> getParamControls()
        {
            return new List<ParamsControl>()
            {
                new ParamsListView(schemesListView),
                new ParamsSplitConatainer(mainSplitContainer),
                new ParamsSplitConatainer(settingsSplitContainer)
            };
        }

        /// <summary>
        /// InitializeComponent must run first, because every later line uses controls it creates.
        /// </summary>
        public WTSchemesView(Objects.Root root, WaitController waitController)
            : base(root, Utils.VIEW_WT_SCHEMES_GUID, waitController)
        {
            InitializeComponent();
            _daysListItemsSorter = new TextListViewSorter(new Dictionary<int, TextListViewSorter.CompareDelegate>() { { 0, Utils.SimpleIntComparer } });
            this.daysList.ListViewItemSorter = this._daysListItemsSorter;

            _navigateToPeriodItem = new ToolStripMenuItem(Resources.WTNavigateToPeriod, Resources.wt_period_common_small_png, onNavigateToPeriod);
            daysList.ContextMenuStrip = new ContextMenuStrip();
            daysList.ContextMenuStrip.Items.Add(_navigateToPeriodItem);
            // Hidden at start; each mouse down on the day list sets its visibility again before
            // the menu can open.
            _navigateToPeriodItem.Visible = false;
            this.daysList.MouseDown += onDaysListMouseDown;

            // Column 4 of the scheme list is the begin date (columns are name, ID, description,
            // type, begin), so it is compared as a date.
            setupSortDelegates(new TextListViewSorter(new Dictionary<int, TextListViewSorter.CompareDelegate>() { { 4, Utils.SimpleDateComparer } }));
            initializeViewLogic(true, false, false);

            updateMenuVisibility();

            // Creation passes only the type; parent and extra data are null.
            _addSchemeButton.Click += (s, e) => DoCreate(typeof(WTScheme), null, null);

            GUIHelper.SetListViewDoubleBuffered(this.schemesListView);
            GUIHelper.SetListViewDoubleBuffered(this.daysList);
        }

        /// <summary>
        /// GetItemAt returns null over empty space, and the cast gives null for any other item
        /// type, so the entry is shown only over a day that has a period.
        /// </summary>
        void onDaysListMouseDown(object sender, MouseEventArgs e)
        {
            var item = this.daysList.GetItemAt(e.X, e.Y) as WTSchemeDayListViewItem;
            _navigateToPeriodItem.Visible = (item != null && item.SchemeDay.Period != null);
        }

        /// <summary>
        /// Works from the selection rather than the clicked point, so it checks the period for null
        /// again. daysList has MultiSelect off, so at most one item is selected.
        /// </summary>
        void onNavigateToPeriod(object sender, System.EventArgs e)
        {
            if (daysList.SelectedItems.Count == 1)
            {
                var period = (daysList.SelectedItems[0] as WTSchemeDayListViewItem).SchemeDay.Period;
                if ( period != null )
                {
                    RaiseNavigateRequest(NavigationPoint.ToWorktime, period, null);
                }
            }
        }

        protected override QuadeDor.GUI.ModifyFormBase GetCreationForm(StorageObject parent, object exData = null)
        {
            // A new scheme gets a free name built from the scheme caption and is opened with no
            // day preselected.
            return new WTSchemeModifyForm(WTScheme.Create(Utils.GetFreeObjectName(CoreSingleton.Get().Storage.WTSchemes, Resources.WTSchemeCaption)), null);
        }

        protected override ListView ObjectsListView { get { return schemesListView; } }

        protected override ListViewItem CreateListViewObjectItem(StorageObject obj)
        {
            return new WTSchemeListViewItem(obj as WTScheme);
        }

        protected override StorageObject GetCurrentlySelectedViewObject()
        {
            // Returns null unless exactly one scheme is selected.
            return this.schemesListView.SelectedItems.Count == 1 ? (this.schemesListView.SelectedItems[0] as WTSchemeListViewItem).StorageObject : null;
        }

        /// <summary>
        /// Only the first object is edited. The preselected day is the scheme's first day, or null
        /// if it has none. onDayDoubleClick passes the clicked day to BeginModifyObject; when that
        /// day arrives here as exData, it takes precedence.
        /// </summary>
        protected override QuadeDor.GUI.ModifyFormBase GetModifyForm(List<StorageObject> modifiableObjects, object exData = null)
        {
            var scheme = modifiableObjects.First() as QuadeDor.StorageObjects.WTScheme;
            var day = scheme.Days.Count > 0 ? scheme.Days.First() : null;
            if ( exData is WTSchemeDay )
            {
                day = exData as WTSchemeDay;
            }
            
            return new WTSchemeModifyForm(scheme, day);
        }

        /// <summary>
        /// Rebuilds every item from storage inside BeginUpdate/EndUpdate, so the list redraws once.
        /// </summary>
        internal override void UpdateContent(Storage storage, object extraData)
        {
            this.schemesListView.BeginUpdate();

            schemesListView.Items.Clear();
            schemesListView.Items.AddRange(storage.WTSchemes.Select(p => new WTSchemeListViewItem(p)).ToArray());

            Utils.ResizeListColumsProperly(schemesListView, false);

            schemesListView.EndUpdate();

            // An empty list clears the lower pane. With items but no selection, the first item is
            // selected. A single selection is scrolled into view. With several selected, nothing
            // changes.
            if (schemesListView.Items.Count == 0)
            {
                UpdateObjectViewProperties(null);
            }
            else if (schemesListView.SelectedItems.Count == 0)
            {
                schemesListView.Items[0].Selected = true;
            }
            else if (schemesListView.SelectedItems.Count == 1)
            {
                schemesListView.EnsureVisible(schemesListView.SelectedIndices[0]);
            }
        }

        private void onDaysListColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.daysList.ChangeSortByColumnIndex(_daysListItemsSorter, e.Column);
        }

        void onDayDoubleClick(object sender, MouseEventArgs e)
        {
            // Acts only when one scheme and one day are selected, so a double click on empty space
            // does nothing.
            if ( schemesListView.SelectedItems.Count == 1 && daysList.SelectedItems.Count==1 )
            {
                this.BeginModifyObject( (schemesListView.SelectedItems[0] as WTSchemeListViewItem).StorageObject, (daysList.SelectedItems[0] as WTSchemeDayListViewItem).SchemeDay); 
            }
        }

        /// <summary>
        /// Builds seven read-only rows in one category, ordered 1 to 7. A current scheme day of 0
        /// means none and shows as an empty string.
        /// </summary>
        CustomType getSchemePropGridObject(WTScheme scheme)
        {
            List<CustomProperty> props = new List<CustomProperty>()
            {
                new CustomProperty( scheme.CoreId, Resources.GUICommonNumber,Resources.GUIPersonFormCommonProps, false, 1 ),
                new CustomProperty( scheme.Name, Resources.GUICommonName,Resources.GUIPersonFormCommonProps, false, 2 ),
                new CustomProperty( scheme.Description,  Resources.WTCommonDescr,Resources.GUIPersonFormCommonProps, false, 3 ),
                new CustomProperty( scheme.Length.ToString(), Resources.WTSchemeDaysCount, Resources.GUIPersonFormCommonProps,false,4 ),
                new CustomProperty( scheme.Begin.ToShortDateString(), Resources.WTCommonBeginDate, Resources.GUIPersonFormCommonProps,false,5 )
            };

            var curSchDay = scheme.GetCurrentSchemeDay();
            props.Add( new CustomProperty( curSchDay==0 ? string.Empty : curSchDay.ToString(), Resources.WTSchemeCurrentDay, Resources.GUIPersonFormCommonProps,false,6));
            props.Add(new CustomProperty(scheme.GetSchemeTypeName(), Resources.WTSchemeType, Resources.GUIPersonFormCommonProps, false, 7));

            return new CustomType(props);
        }

        /// <summary>
        /// With null, the pane is cleared and the day list disabled; a non-null object re-enables
        /// it.
        /// </summary>
        protected override void UpdateObjectViewProperties(StorageObject obj)
        {
            if ( obj == null )
            {
                cmnSettingsLabel.Text = string.Empty;
                settingsGrid.SelectedObject = null;
                daysList.Items.Clear();
                daysList.Enabled = false;
            }
            else
            {
                var scheme = obj as WTScheme;
                // For example, name "Night" and CoreId 7 give "Night (ID 7)".
                cmnSettingsLabel.Text = string.Format("{0} (ID {1})", scheme.Name, scheme.CoreId );
                settingsGrid.SelectedObject = getSchemePropGridObject(scheme);
                daysList.BeginUpdate();
                daysList.Items.Clear();
                int currentSchemeDay = scheme.GetCurrentSchemeDay();
                for (int i = 0; i < scheme.Days.Count; i++)
                {
                    // Days are numbered from 1: index 2 becomes day 3 and is marked current when
                    // GetCurrentSchemeDay returns 3.
                    daysList.Items.Add(new WTSchemeDayListViewItem(i + 1, scheme.Days[i], (currentSchemeDay != 0 && currentSchemeDay == (i + 1))));
                }

                daysList.Enabled = true;
                Utils.ResizeListColumsProperly(daysList, false);
                daysList.EndUpdate(); 
            }

        }

        protected override SearchFormBase<WTScheme> GetSearchForm() { return null; }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when called from Dispose() and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Both image lists get the same four scheme icons in the same order, so one image index
        /// picks a matching small and large icon. ClientSize is taken from applyGUIParamsAndGetSize
        /// only after every control is in its container, while layout is still suspended.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.settingsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.cmnSettingsLabel = new System.Windows.Forms.Label();
            this.schemesListView = new ColorizedListView();
            this._idColumn = new System.Windows.Forms.ColumnHeader();
            this._nameColumn = new System.Windows.Forms.ColumnHeader();
            this._descriptionColumn = new System.Windows.Forms.ColumnHeader();
            this._schemeTypeColumn = new System.Windows.Forms.ColumnHeader();
            this._schemeBeginColumn = new System.Windows.Forms.ColumnHeader();
            this._addSchemeButton = new ColorizedButton();
            this.settingsGrid = new ColorizedPropertyGrid();
            this.settingsSplitContainer = new System.Windows.Forms.SplitContainer();
            this.daysList = new ColorizedListView();
            this._dayNumberColumn = new System.Windows.Forms.ColumnHeader();
            this._dayNameColumn = new System.Windows.Forms.ColumnHeader();
            this._dayPeriodColumn = new System.Windows.Forms.ColumnHeader();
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
            this.mainSplitContainer.Panel1.Controls.Add(this.schemesListView);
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
            this.settingsLayout.Controls.Add(this.daysList, 0, 1);
            this.settingsLayout.Controls.Add(this._addSchemeButton, 1, 0);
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
            // schemesListView
            // 
            this.schemesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._nameColumn,
            this._idColumn,
            this._descriptionColumn,
            this._schemeTypeColumn,
            this._schemeBeginColumn});
            this.schemesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schemesListView.FullRowSelect = true;
            this.schemesListView.HideSelection = false;
            this.schemesListView.Location = new System.Drawing.Point(0, 0);
            this.schemesListView.Margin = new System.Windows.Forms.Padding(0);
            this.schemesListView.Name = "schemesListView";
            this.schemesListView.Size = new System.Drawing.Size(915, 287);
            this.schemesListView.TabIndex = 0;
            this.schemesListView.UseCompatibleStateImageBehavior = false;
            this.schemesListView.View = System.Windows.Forms.View.Details;

            this.schemesListView.SmallImageList = new System.Windows.Forms.ImageList();
            this.schemesListView.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.schemesListView.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.schemesListView.SmallImageList.Images.Add(Resources.wt_scheme_any_icon);
            this.schemesListView.SmallImageList.Images.Add(Resources.wt_scheme_week_small_icon);
            this.schemesListView.SmallImageList.Images.Add(Resources.wt_scheme_shift_small_icon);
            this.schemesListView.SmallImageList.Images.Add(Resources.wt_scheme_month_small_icon);

            this.schemesListView.LargeImageList = new System.Windows.Forms.ImageList();
            this.schemesListView.LargeImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.schemesListView.LargeImageList.ImageSize = new System.Drawing.Size(64, 64);
            this.schemesListView.LargeImageList.Images.Add(Resources.wt_scheme_any_icon);
            this.schemesListView.LargeImageList.Images.Add(Resources.wt_scheme_week_large_icon);
            this.schemesListView.LargeImageList.Images.Add(Resources.wt_scheme_shift_large_icon);
            this.schemesListView.LargeImageList.Images.Add(Resources.wt_scheme_month_large_icon);

            // 
            // idColumn
            // 
            this._idColumn.Text = Resources.GUICommonID;
            this._idColumn.Width = 50;
            // 
            // nameColumn
            // 
            this._nameColumn.Text = Resources.GUICommonName;
            this._nameColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._nameColumn.Width = 120;
            // 
            // descriptionColumn
            // 
            this._descriptionColumn.Text = Resources.WTCommonDescr;
            this._descriptionColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._descriptionColumn.Width = 120;

            this._schemeTypeColumn.Text = Resources.WTSchemeType;
            this._schemeTypeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._schemeTypeColumn.Width = 50;

            this._schemeBeginColumn.Text = Resources.WTCommonBeginDate;
            this._schemeBeginColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._schemeBeginColumn.Width = 50;

            // 
            // _addSchemeButton
            // 
            this._addSchemeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._addSchemeButton.Image = Resources.scheme_add;
            this._addSchemeButton.Location = new System.Drawing.Point(605, 0);
            this._addSchemeButton.Margin = new System.Windows.Forms.Padding(0);
            this._addSchemeButton.Name = "_addSchemeButton";
            this._addSchemeButton.Size = new System.Drawing.Size(30, 30);
            this._addSchemeButton.TabIndex = 3;
            this._addSchemeButton.UseVisualStyleBackColor = true;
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
            // daysList
            // 
            this.settingsLayout.SetColumnSpan(this.daysList, 2);
            this.daysList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._dayNumberColumn,
            this._dayNameColumn,
            this._dayPeriodColumn});
            this.daysList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.daysList.FullRowSelect = true;
            this.daysList.GridLines = true;
            this.daysList.HideSelection = false;
            this.daysList.Location = new System.Drawing.Point(0, 30);
            this.daysList.Margin = new System.Windows.Forms.Padding(0);
            this.daysList.MultiSelect = false;
            this.daysList.Name = "daysList";
            this.daysList.Size = new System.Drawing.Size(635, 160);
            this.daysList.TabIndex = 1;
            this.daysList.UseCompatibleStateImageBehavior = false;
            this.daysList.View = System.Windows.Forms.View.Details;
            this.daysList.ColumnClick += new ColumnClickEventHandler(onDaysListColumnClick);
            this.daysList.MouseDoubleClick += onDayDoubleClick;
            // 
            // schemeNumberColumn
            // 
            this._dayNumberColumn.Text = Resources.WTSchemeDay;
            this._dayNumberColumn.Width = 100;
            // 
            // schemeNameColumn
            // 
            this._dayNameColumn.Text = Resources.Name;
            this._dayNameColumn.Width = 120;
            this._dayNameColumn.TextAlign = HorizontalAlignment.Left;

            // 
            // schemePeriodColumn
            // 
            this._dayPeriodColumn.Text = Resources.WTPeriodCaption;
            this._dayPeriodColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._dayPeriodColumn.Width = 120;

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

        #endregion
    }
}
