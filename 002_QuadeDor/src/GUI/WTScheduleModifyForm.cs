/*
 * Edits a cloned WTSchedule in a dialog. The constructor clones the schedule and fills the region
 * list. OnLoad copies the clone's values into the controls and only then attaches handlers, and
 * each handler writes its control's value straight back into the clone. Regions are replaced or
 * cleared through the list's context menu. GetResult returns the edited clone, and the Save button
 * is disabled while the name is blank.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;
using JaldeRen;

namespace QuadeDor.GUI
{
    internal class WTScheduleModifyForm : ModifyFormBase
    {
        private ToolTip _toolTip;
        /// <summary>
        /// The working copy that every handler writes to and GetResult returns.
        /// </summary>
        private WTSchedule _schedule;

        private ToolStripMenuItem _modifyRegionsMenuItem;
        private ToolStripMenuItem _removeAllRegionsMenuItem;


        protected override Guid formGuid
        {
            get { return Utils.WT_SCHEDULE_MODIFY_GUID; }
        }

        protected override Size defaultFormClienSize
        {
            get { return new Size(376, 416); }
        }

        /// <summary>
        /// Index 0 of schemeCombo is the "not set" placeholder; OnLoad and onSchemeChanged both
        /// treat index 0 as a null scheme, so schemes must be added after it.
        /// </summary>
        private void postInitializeComponent()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            _modifyRegionsMenuItem = new ToolStripMenuItem(Resources.WTScheduleMenuChangeRegions,
            Resources.misc_change, onBulkSetRegion);
            _removeAllRegionsMenuItem = new ToolStripMenuItem(Resources.WTScheduleMenuRemoveAllRegions,
                Resources.misc_cancel, onRemoveAllRegions);
            menu.Items.Add(_modifyRegionsMenuItem);
            menu.Items.Add(_removeAllRegionsMenuItem);
            regionsList.ContextMenuStrip = menu;
            schemeCombo.Items.Add(Resources.GUICommonNotSetStarts);
            schemeCombo.Items.AddRange(CoreSingleton.Get().Storage.WTSchemes.ToArray());
        }

        private void onBulkSetRegion(object sender, EventArgs args)
        {
            List<CoreRegion> regions;
            // The search form is seeded with the current regions; on confirmation the returned
            // list replaces the whole set rather than merging.
            var searchForm = ObjsListSearchFormBase<CoreRegion>.CreateRegionsSearchForm(_schedule.Regions);
            if (searchForm.DoSearch(out regions))
            {
                _schedule.Regions.Clear();
                _schedule.Regions.AddRange(regions);
                // Passing -1 leaves no row selected after the rebuild.
                refreshRegionsList(-1);
            }
        }

        private void onRemoveAllRegions(object sender, EventArgs e)
        {
            // Clears the view directly instead of calling refreshRegionsList; the visible result
            // is the same empty list.
            if (regionsList.Items.Count > 0)
            {
                regionsList.Items.Clear();
            }
            _schedule.Regions.Clear();
        }

        internal WTScheduleModifyForm(WTSchedule schedule, CoreRegion selectedRegion)
        {
            InitializeComponent();
            postInitializeComponent();
            _toolTip = new ToolTip();
            // Edits go to this clone, so the schedule passed in is never assigned to by the form's
            // handlers.
            _schedule = schedule.Clone() as WTSchedule;
            refreshRegionsList(-1);
            GUIHelper.SetListViewDoubleBuffered(regionsList);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            scheduleNameEdit.Text = _schedule.Name;
            dayBorderPicker.Value = _schedule.DayBorder;
            if (_schedule.Scheme == null)
            {
                schemeCombo.SelectedIndex = 0;
            }
            else
            {
                schemeCombo.SelectedItem = _schedule.Scheme;
            }
            abscenceUpDown.Value = _schedule.MaxAbscence;

            // Handlers are attached after the initial values are set, so loading does not write
            // values back or flash the empty-name warning.
            schemeCombo.SelectedIndexChanged += onSchemeChanged;
            scheduleNameEdit.TextChanged += onScheduleNameChanged;
            abscenceUpDown.ValueChanged += onAbscenceUpDownChanged;
            schemeSearchButton.Click += onSchemeSearchClick;
            dayBorderPicker.ValueChanged += onDayBorderValueChanged;
        }

        private void onDayBorderValueChanged(object sender, EventArgs e)
        {
            _schedule.DayBorder = dayBorderPicker.Value;
        }

        private void onSchemeSearchClick(object sender, EventArgs e)
        {
            WTScheme scheme;
            if (ObjListSearchFormBase<WTScheme>.CreateWTSchemeSearchForm().DoSearch(out scheme))
            {
                // Setting SelectedItem raises SelectedIndexChanged, so onSchemeChanged is what
                // stores the chosen scheme in the schedule.
                if (_schedule.Scheme != scheme)
                {
                    schemeCombo.SelectedItem = scheme;
                }
            }
        }

        private void onAbscenceUpDownChanged(object sender, EventArgs e)
        {
            // The cast cannot overflow because the control's Maximum is 999 and it shows no
            // decimal places.
            _schedule.MaxAbscence = (int)abscenceUpDown.Value;
        }

        internal override StorageObject GetResult()
        {
            return _schedule;
        }

        /// <summary>
        /// Rebuilds every row from _schedule.Regions inside BeginUpdate/EndUpdate and selects the
        /// row at the given index afterwards. With 5 regions and index 2, the third row is
        /// selected; with -1 or any index of 5 or more, nothing is selected.
        /// </summary>
        private void refreshRegionsList(int intervalIndexToSelect)
        {
            regionsList.BeginUpdate();
            regionsList.Items.Clear();
            RegionListViewItem item = null;
            for (int i = 0; i < _schedule.Regions.Count; i++)
            {
                RegionListViewItem intervalItem = new RegionListViewItem(_schedule.Regions[i]);
                if (i == intervalIndexToSelect)
                {
                    item = intervalItem;
                }
                regionsList.Items.Add(intervalItem);
            }
            regionsList.EndUpdate();
            if (item != null)
            {
                item.Selected = true;
            }
        }

        private void onSchemeChanged(object sender, EventArgs e)
        {
            // Index 0 maps to null; any other entry is taken as the WTScheme itself.
            _schedule.Scheme = schemeCombo.SelectedIndex == 0 ? null : schemeCombo.SelectedItem as WTScheme;
        }

        private void onScheduleNameChanged(object sender, EventArgs e)
        {
            _schedule.Name = scheduleNameEdit.Text;
            // Whitespace-only names count as blank: the tooltip shows for 2000 ms, 20 px below the
            // field, the field turns MistyRose and Save is disabled until text is entered.
            bool bad = string.IsNullOrWhiteSpace(_schedule.Name);
            if (bad)
            {
                _toolTip.Show(Resources.WTScheduleNameEmptyWarning, scheduleNameEdit, 0, 20, 2000);
            }
            scheduleNameEdit.BackColor = bad ? Color.MistyRose : Color.White;
            scheduleSaveButton.Enabled = !bad;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox scheduleNameEdit;
        private System.Windows.Forms.Label scheduleNameLabel;
        private System.Windows.Forms.Button scheduleSaveButton;
        private System.Windows.Forms.Button scheduleCancelButton;
        private System.Windows.Forms.ListView regionsList;
        private System.Windows.Forms.ColumnHeader nameColumn;
        private System.Windows.Forms.ColumnHeader idColumn;
        private System.Windows.Forms.Label dayBorderLabel;
        private System.Windows.Forms.DateTimePicker dayBorderPicker;
        private System.Windows.Forms.ComboBox schemeCombo;
        private System.Windows.Forms.Label schemeLabel;
        private System.Windows.Forms.Button schemeSearchButton;
        private System.Windows.Forms.NumericUpDown abscenceUpDown;
        private System.Windows.Forms.Label abscenceLabel;
        private CheckBox holidaysCheck;

        /// <summary>
        /// Designer layout; dayBorderPicker shows only a time through up/down arrows, and
        /// abscenceUpDown accepts whole numbers from 0 to 999.
        /// </summary>
        private void InitializeComponent()
        {
            this.scheduleNameEdit = new System.Windows.Forms.TextBox();
            this.scheduleNameLabel = new System.Windows.Forms.Label();
            this.scheduleSaveButton = new AM.GUI.Theme.ColorizedButton();
            this.scheduleCancelButton = new AM.GUI.Theme.ColorizedButton();
            this.regionsList = new AM.GUI.Theme.ColorizedListView();
            this.nameColumn = new System.Windows.Forms.ColumnHeader();
            this.idColumn = new System.Windows.Forms.ColumnHeader();
            this.dayBorderLabel = new System.Windows.Forms.Label();
            this.dayBorderPicker = new System.Windows.Forms.DateTimePicker();
            this.schemeCombo = new System.Windows.Forms.ComboBox();
            this.schemeLabel = new System.Windows.Forms.Label();
            this.schemeSearchButton = new AM.GUI.Theme.ColorizedButton();
            this.abscenceUpDown = new System.Windows.Forms.NumericUpDown();
            this.abscenceLabel = new System.Windows.Forms.Label();
            this.holidaysCheck = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.abscenceUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // scheduleNameEdit
            // 
            this.scheduleNameEdit.Location = new System.Drawing.Point(122, 6);
            this.scheduleNameEdit.Name = "scheduleNameEdit";
            this.scheduleNameEdit.Size = new System.Drawing.Size(249, 20);
            this.scheduleNameEdit.TabIndex = 1;
            this.scheduleNameEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // scheduleNameLabel
            // 
            this.scheduleNameLabel.Location = new System.Drawing.Point(8, 6);
            this.scheduleNameLabel.Name = "scheduleNameLabel";
            this.scheduleNameLabel.Size = new System.Drawing.Size(108, 20);
            this.scheduleNameLabel.TabIndex = 2;
            this.scheduleNameLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.Name;
            this.scheduleNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // scheduleSaveButton
            // 
            this.scheduleSaveButton.Location = new System.Drawing.Point(215, 389);
            this.scheduleSaveButton.Name = "scheduleSaveButton";
            this.scheduleSaveButton.Size = new System.Drawing.Size(75, 23);
            this.scheduleSaveButton.TabIndex = 16;
            this.scheduleSaveButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonSave;
            this.scheduleSaveButton.UseVisualStyleBackColor = true;
            this.scheduleSaveButton.Click += new System.EventHandler(this.OnSave);
            // 
            // scheduleCancelButton
            // 
            this.scheduleCancelButton.Location = new System.Drawing.Point(296, 389);
            this.scheduleCancelButton.Name = "scheduleCancelButton";
            this.scheduleCancelButton.Size = new System.Drawing.Size(75, 23);
            this.scheduleCancelButton.TabIndex = 15;
            this.scheduleCancelButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
            this.scheduleCancelButton.UseVisualStyleBackColor = true;
            this.scheduleCancelButton.Click += new System.EventHandler(this.OnCancel);
            // 
            // regionsList
            // 
            this.regionsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumn,
            this.idColumn});
            this.regionsList.FullRowSelect = true;
            this.regionsList.GridLines = true;
            this.regionsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.regionsList.HideSelection = false;
            this.regionsList.Location = new System.Drawing.Point(4, 113);
            this.regionsList.Name = "regionsList";
            this.regionsList.Size = new System.Drawing.Size(367, 270);
            this.regionsList.TabIndex = 26;
            this.regionsList.UseCompatibleStateImageBehavior = false;
            this.regionsList.View = System.Windows.Forms.View.Details;
            // 
            // nameColumn
            // 
            this.nameColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.RegionCaption;
            this.nameColumn.Width = 303;
            // 
            // idColumn
            // 
            this.idColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonID;
            this.idColumn.Width = 38;
            // 
            // dayBorderLabel
            // 
            this.dayBorderLabel.Location = new System.Drawing.Point(8, 59);
            this.dayBorderLabel.Name = "dayBorderLabel";
            this.dayBorderLabel.Size = new System.Drawing.Size(108, 20);
            this.dayBorderLabel.TabIndex = 30;
            this.dayBorderLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTPeriodDayBorder;
            this.dayBorderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dayBorderPicker
            // 
            this.dayBorderPicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dayBorderPicker.Location = new System.Drawing.Point(122, 59);
            this.dayBorderPicker.MaxDate = new System.DateTime(2037, 12, 31, 0, 0, 0, 0);
            this.dayBorderPicker.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dayBorderPicker.Name = "dayBorderPicker";
            this.dayBorderPicker.ShowUpDown = true;
            this.dayBorderPicker.Size = new System.Drawing.Size(75, 20);
            this.dayBorderPicker.TabIndex = 31;
            this.dayBorderPicker.Value = new System.DateTime(1900, 1, 1, 8, 0, 0, 0);
            // 
            // schemeCombo
            // 
            this.schemeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.schemeCombo.FormattingEnabled = true;
            this.schemeCombo.Location = new System.Drawing.Point(122, 32);
            this.schemeCombo.Name = "schemeCombo";
            this.schemeCombo.Size = new System.Drawing.Size(220, 21);
            this.schemeCombo.TabIndex = 34;
            // 
            // schemeLabel
            // 
            this.schemeLabel.Location = new System.Drawing.Point(8, 32);
            this.schemeLabel.Name = "schemeLabel";
            this.schemeLabel.Size = new System.Drawing.Size(108, 20);
            this.schemeLabel.TabIndex = 33;
            this.schemeLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTSchemeCaption;
            this.schemeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // schemeSearchButton
            // 
            this.schemeSearchButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
            this.schemeSearchButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.schemeSearchButton.Location = new System.Drawing.Point(348, 31);
            this.schemeSearchButton.Name = "schemeSearchButton";
            this.schemeSearchButton.Size = new System.Drawing.Size(23, 23);
            this.schemeSearchButton.TabIndex = 39;
            this.schemeSearchButton.UseVisualStyleBackColor = true;
            // 
            // abscenceUpDown
            // 
            this.abscenceUpDown.Location = new System.Drawing.Point(296, 85);
            this.abscenceUpDown.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.abscenceUpDown.Name = "abscenceUpDown";
            this.abscenceUpDown.Size = new System.Drawing.Size(75, 20);
            this.abscenceUpDown.TabIndex = 40;
            this.abscenceUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // abscenceLabel
            // 
            this.abscenceLabel.Location = new System.Drawing.Point(8, 85);
            this.abscenceLabel.Name = "abscenceLabel";
            this.abscenceLabel.Size = new System.Drawing.Size(282, 20);
            this.abscenceLabel.TabIndex = 41;
            this.abscenceLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTScheduleTimeInReg;
            this.abscenceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // holidaysCheck
            // 
            this.holidaysCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.holidaysCheck.Location = new System.Drawing.Point(203, 59);
            this.holidaysCheck.Name = "holidaysCheck";
            this.holidaysCheck.Size = new System.Drawing.Size(107, 20);
            this.holidaysCheck.TabIndex = 42;
            this.holidaysCheck.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTHolidaysTabCaption;
            this.holidaysCheck.UseVisualStyleBackColor = true;
            // 
            // WTScheduleModifyForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(376, 416);
            this.Controls.Add(this.holidaysCheck);
            this.Controls.Add(this.abscenceLabel);
            this.Controls.Add(this.abscenceUpDown);
            this.Controls.Add(this.schemeSearchButton);
            this.Controls.Add(this.schemeCombo);
            this.Controls.Add(this.schemeLabel);
            this.Controls.Add(this.dayBorderPicker);
            this.Controls.Add(this.dayBorderLabel);
            this.Controls.Add(this.regionsList);
            this.Controls.Add(this.scheduleSaveButton);
            this.Controls.Add(this.scheduleCancelButton);
            this.Controls.Add(this.scheduleNameLabel);
            this.Controls.Add(this.scheduleNameEdit);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = global::QuadeDor.account_manager_run.Properties.Resources.wt_scheme_any_icon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WTScheduleModifyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTScheduleModifyCaption;
            ((System.ComponentModel.ISupportInitialize)(this.abscenceUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
