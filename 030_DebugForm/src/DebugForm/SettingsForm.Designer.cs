namespace DebugForm
{
    internal partial class SettingsForm
    {
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Required method for Designer support.</summary>
        private void InitializeComponent()
        {
            this.addFilterMenuItem = new System.Windows.Forms.MenuItem();
            this.removeFilterMenuItem = new System.Windows.Forms.MenuItem();
            this.nameColumn = new System.Windows.Forms.ColumnHeader();
            this.shortDescrColumn = new System.Windows.Forms.ColumnHeader();
            this.countColumn = new System.Windows.Forms.ColumnHeader();
            this.filtersListView = new System.Windows.Forms.ListView();
            this.applyBtn = new System.Windows.Forms.Button();
            this.saveBtn = new System.Windows.Forms.Button();
            this.loadBtn = new System.Windows.Forms.Button();
            this.filtersGroup = new System.Windows.Forms.GroupBox();
            this.splitFilterOthers = new System.Windows.Forms.SplitContainer();
            this.splitColumnsSysColors = new System.Windows.Forms.SplitContainer();
            this.columnsGroup = new System.Windows.Forms.GroupBox();
            this.splitColumnButtons = new System.Windows.Forms.SplitContainer();
            this.columnsListView = new System.Windows.Forms.ListView();
            this.paramNameColumn = new System.Windows.Forms.ColumnHeader();
            this.addColumnMenu = new System.Windows.Forms.MenuItem();
            this.removeColumnMenu = new System.Windows.Forms.MenuItem();
            this.downBtn = new System.Windows.Forms.Button();
            this.upBtn = new System.Windows.Forms.Button();
            this.splitSysColorControlButtons = new System.Windows.Forms.SplitContainer();
            this.sysColorsGroup = new System.Windows.Forms.GroupBox();
            this.sysColorsDefaultLabel = new System.Windows.Forms.Label();
            this.sysColorsCoreSetStateLabel = new System.Windows.Forms.Label();
            this.sysColorsDynamicLabel = new System.Windows.Forms.Label();
            this.sysColorsCoreCrUpdDelLabel = new System.Windows.Forms.Label();
            this.sysColorsInitSetParamsLabel = new System.Windows.Forms.Label();
            this.colorColumn = new System.Windows.Forms.ColumnHeader();
            this.filtersGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitFilterOthers)).BeginInit();
            this.splitFilterOthers.Panel1.SuspendLayout();
            this.splitFilterOthers.Panel2.SuspendLayout();
            this.splitFilterOthers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitColumnsSysColors)).BeginInit();
            this.splitColumnsSysColors.Panel1.SuspendLayout();
            this.splitColumnsSysColors.Panel2.SuspendLayout();
            this.splitColumnsSysColors.SuspendLayout();
            this.columnsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitColumnButtons)).BeginInit();
            this.splitColumnButtons.Panel1.SuspendLayout();
            this.splitColumnButtons.Panel2.SuspendLayout();
            this.splitColumnButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitSysColorControlButtons)).BeginInit();
            this.splitSysColorControlButtons.Panel1.SuspendLayout();
            this.splitSysColorControlButtons.Panel2.SuspendLayout();
            this.splitSysColorControlButtons.SuspendLayout();
            this.sysColorsGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // addFilterMenuItem
            // 
            this.addFilterMenuItem.Index = 0;
            this.addFilterMenuItem.Text = global::DebugForm.Properties.Resources.SFormMenuAddFilter;
            this.addFilterMenuItem.Click += new System.EventHandler(this.onAddFilterMenu);
            // 
            // removeFilterMenuItem
            // 
            this.removeFilterMenuItem.Index = 1;
            this.removeFilterMenuItem.Text = global::DebugForm.Properties.Resources.SFormMenuRemoveFilter;
            this.removeFilterMenuItem.Click += new System.EventHandler(this.onRemoveFilterMenu);
            // 
            // nameColumn
            // 
            this.nameColumn.Text = global::DebugForm.Properties.Resources.AllFormsName;
            this.nameColumn.Width = 106;
            // 
            // shortDescrColumn
            // 
            this.shortDescrColumn.Text = global::DebugForm.Properties.Resources.SFormColumnShortDescription;
            this.shortDescrColumn.Width = 189;
            // 
            // countColumn
            // 
            this.countColumn.Text = global::DebugForm.Properties.Resources.SFormColumnCount;
            this.countColumn.Width = 41;
            // 
            // filtersListView
            // 
            this.filtersListView.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.filtersListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colorColumn,
            this.nameColumn,
            this.shortDescrColumn,
            this.countColumn});
            this.filtersListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filtersListView.FullRowSelect = true;
            this.filtersListView.GridLines = true;
            this.filtersListView.HideSelection = false;
            this.filtersListView.Location = new System.Drawing.Point(3, 16);
            this.filtersListView.Name = "filtersListView";
            this.filtersListView.Size = new System.Drawing.Size(379, 98);
            this.filtersListView.TabIndex = 11;
            this.filtersListView.UseCompatibleStateImageBehavior = false;
            this.filtersListView.View = System.Windows.Forms.View.Details;
            this.filtersListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onFiltersListDoubleClick);
            this.filtersListView.ContextMenu = new System.Windows.Forms.ContextMenu(new System.Windows.Forms.MenuItem[] {
            this.addFilterMenuItem,
            this.removeFilterMenuItem});
            // 
            // applyBtn
            // 
            this.applyBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.applyBtn.Location = new System.Drawing.Point(0, 0);
            this.applyBtn.Name = "applyBtn";
            this.applyBtn.Size = new System.Drawing.Size(75, 26);
            this.applyBtn.TabIndex = 7;
            this.applyBtn.Text = global::DebugForm.Properties.Resources.AllFormApply;
            this.applyBtn.UseVisualStyleBackColor = true;
            this.applyBtn.Click += new System.EventHandler(this.onApply);
            // 
            // saveBtn
            // 
            this.saveBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.saveBtn.Location = new System.Drawing.Point(150, 0);
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Size = new System.Drawing.Size(75, 26);
            this.saveBtn.TabIndex = 12;
            this.saveBtn.Text = global::DebugForm.Properties.Resources.SFormSaveBtn;
            this.saveBtn.UseVisualStyleBackColor = true;
            this.saveBtn.Click += new System.EventHandler(this.onSaveBtn);
            // 
            // loadBtn
            // 
            this.loadBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.loadBtn.Location = new System.Drawing.Point(75, 0);
            this.loadBtn.Name = "loadBtn";
            this.loadBtn.Size = new System.Drawing.Size(75, 26);
            this.loadBtn.TabIndex = 13;
            this.loadBtn.Text = global::DebugForm.Properties.Resources.SFormLoadBtn;
            this.loadBtn.UseVisualStyleBackColor = true;
            this.loadBtn.Click += new System.EventHandler(this.onLoadBtn);
            // 
            // filtersGroup
            // 
            this.filtersGroup.Controls.Add(this.filtersListView);
            this.filtersGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filtersGroup.Location = new System.Drawing.Point(0, 0);
            this.filtersGroup.Name = "filtersGroup";
            this.filtersGroup.Size = new System.Drawing.Size(385, 117);
            this.filtersGroup.TabIndex = 14;
            this.filtersGroup.TabStop = false;
            this.filtersGroup.Text = global::DebugForm.Properties.Resources.SFormGroupFilters;
            // 
            // splitFilterOthers
            // 
            this.splitFilterOthers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitFilterOthers.Location = new System.Drawing.Point(0, 0);
            this.splitFilterOthers.Name = "splitFilterOthers";
            this.splitFilterOthers.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitFilterOthers.Panel1.Controls.Add(this.filtersGroup);
            this.splitFilterOthers.Panel1MinSize = 114;
            this.splitFilterOthers.Panel2.Controls.Add(this.splitColumnsSysColors);
            this.splitFilterOthers.Panel2MinSize = 161;
            this.splitFilterOthers.Size = new System.Drawing.Size(385, 282);
            this.splitFilterOthers.SplitterDistance = 117;
            this.splitFilterOthers.TabIndex = 15;
            // 
            // splitColumnsSysColors
            // 
            this.splitColumnsSysColors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitColumnsSysColors.Location = new System.Drawing.Point(0, 0);
            this.splitColumnsSysColors.Name = "splitColumnsSysColors";
            this.splitColumnsSysColors.Panel1.Controls.Add(this.columnsGroup);
            this.splitColumnsSysColors.Panel1MinSize = 156;
            this.splitColumnsSysColors.Panel2.Controls.Add(this.splitSysColorControlButtons);
            this.splitColumnsSysColors.Panel2MinSize = 225;
            this.splitColumnsSysColors.Size = new System.Drawing.Size(385, 161);
            this.splitColumnsSysColors.SplitterDistance = 156;
            this.splitColumnsSysColors.TabIndex = 0;
            // 
            // columnsGroup
            // 
            this.columnsGroup.Controls.Add(this.splitColumnButtons);
            this.columnsGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.columnsGroup.Location = new System.Drawing.Point(0, 0);
            this.columnsGroup.Name = "columnsGroup";
            this.columnsGroup.Size = new System.Drawing.Size(156, 161);
            this.columnsGroup.TabIndex = 19;
            this.columnsGroup.TabStop = false;
            this.columnsGroup.Text = global::DebugForm.Properties.Resources.SFormGroupParamColumns;
            // 
            // splitColumnButtons
            // 
            this.splitColumnButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitColumnButtons.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitColumnButtons.IsSplitterFixed = true;
            this.splitColumnButtons.Location = new System.Drawing.Point(3, 16);
            this.splitColumnButtons.Name = "splitColumnButtons";
            this.splitColumnButtons.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitColumnButtons.Panel1.Controls.Add(this.columnsListView);
            this.splitColumnButtons.Panel2.Controls.Add(this.downBtn);
            this.splitColumnButtons.Panel2.Controls.Add(this.upBtn);
            this.splitColumnButtons.Size = new System.Drawing.Size(150, 142);
            this.splitColumnButtons.SplitterDistance = 112;
            this.splitColumnButtons.TabIndex = 19;
            // 
            // columnsListView
            // 
            this.columnsListView.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.columnsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.paramNameColumn});
            this.columnsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.columnsListView.FullRowSelect = true;
            this.columnsListView.GridLines = true;
            this.columnsListView.HideSelection = false;
            this.columnsListView.Location = new System.Drawing.Point(0, 0);
            this.columnsListView.Name = "columnsListView";
            this.columnsListView.Size = new System.Drawing.Size(150, 112);
            this.columnsListView.TabIndex = 16;
            this.columnsListView.UseCompatibleStateImageBehavior = false;
            this.columnsListView.View = System.Windows.Forms.View.Details;
            this.columnsListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onColumnsListMouseDoubleClick);
            this.columnsListView.SelectedIndexChanged += new System.EventHandler(this.onColumnsSelectionChanged);
            this.columnsListView.ContextMenu = new System.Windows.Forms.ContextMenu(new System.Windows.Forms.MenuItem[] {
            this.addColumnMenu,
            this.removeColumnMenu});
            // 
            // paramNameColumn
            // 
            this.paramNameColumn.Text = global::DebugForm.Properties.Resources.SFormColumnParameterName;
            this.paramNameColumn.Width = 125;
            // 
            // addColumnMenu
            // 
            this.addColumnMenu.Index = 0;
            this.addColumnMenu.Text = global::DebugForm.Properties.Resources.SFormColumnAddColumn;
            this.addColumnMenu.Click += new System.EventHandler(this.onAddColumnMenu);
            // 
            // removeColumnMenu
            // 
            this.removeColumnMenu.Index = 1;
            this.removeColumnMenu.Text = global::DebugForm.Properties.Resources.SFormColumnRemoveColumn;
            this.removeColumnMenu.Click += new System.EventHandler(this.onRemoveColumnMenu);
            // 
            // downBtn
            // 
            this.downBtn.Dock = System.Windows.Forms.DockStyle.Left;
            this.downBtn.Enabled = false;
            this.downBtn.Location = new System.Drawing.Point(75, 0);
            this.downBtn.Name = "downBtn";
            this.downBtn.Size = new System.Drawing.Size(75, 26);
            this.downBtn.TabIndex = 18;
            this.downBtn.Text = global::DebugForm.Properties.Resources.SFormDonwBtn;
            this.downBtn.UseVisualStyleBackColor = true;
            this.downBtn.Click += new System.EventHandler(this.onColumnsDownBtn);
            // 
            // upBtn
            // 
            this.upBtn.Dock = System.Windows.Forms.DockStyle.Left;
            this.upBtn.Enabled = false;
            this.upBtn.Location = new System.Drawing.Point(0, 0);
            this.upBtn.Name = "upBtn";
            this.upBtn.Size = new System.Drawing.Size(75, 26);
            this.upBtn.TabIndex = 17;
            this.upBtn.Text = global::DebugForm.Properties.Resources.SFormUpBtn;
            this.upBtn.UseVisualStyleBackColor = true;
            this.upBtn.Click += new System.EventHandler(this.onColumnsUpBtn);
            // 
            // splitSysColorControlButtons
            // 
            this.splitSysColorControlButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitSysColorControlButtons.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitSysColorControlButtons.IsSplitterFixed = true;
            this.splitSysColorControlButtons.Location = new System.Drawing.Point(0, 0);
            this.splitSysColorControlButtons.Name = "splitSysColorControlButtons";
            this.splitSysColorControlButtons.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitSysColorControlButtons.Panel1.Controls.Add(this.sysColorsGroup);
            this.splitSysColorControlButtons.Panel2.Controls.Add(this.applyBtn);
            this.splitSysColorControlButtons.Panel2.Controls.Add(this.loadBtn);
            this.splitSysColorControlButtons.Panel2.Controls.Add(this.saveBtn);
            this.splitSysColorControlButtons.Size = new System.Drawing.Size(225, 161);
            this.splitSysColorControlButtons.SplitterDistance = 131;
            this.splitSysColorControlButtons.TabIndex = 0;
            // 
            // sysColorsGroup
            // 
            this.sysColorsGroup.Controls.Add(this.sysColorsDefaultLabel);
            this.sysColorsGroup.Controls.Add(this.sysColorsCoreSetStateLabel);
            this.sysColorsGroup.Controls.Add(this.sysColorsDynamicLabel);
            this.sysColorsGroup.Controls.Add(this.sysColorsCoreCrUpdDelLabel);
            this.sysColorsGroup.Controls.Add(this.sysColorsInitSetParamsLabel);
            this.sysColorsGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysColorsGroup.Location = new System.Drawing.Point(0, 0);
            this.sysColorsGroup.Name = "sysColorsGroup";
            this.sysColorsGroup.Size = new System.Drawing.Size(225, 131);
            this.sysColorsGroup.TabIndex = 0;
            this.sysColorsGroup.TabStop = false;
            this.sysColorsGroup.Text = global::DebugForm.Properties.Resources.SFormGroupPredefColors;
            // 
            // sysColorsDefaultLabel
            // 
            this.sysColorsDefaultLabel.BackColor = System.Drawing.Color.LimeGreen;
            this.sysColorsDefaultLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sysColorsDefaultLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.sysColorsDefaultLabel.Location = new System.Drawing.Point(3, 108);
            this.sysColorsDefaultLabel.Name = "sysColorsDefaultLabel";
            this.sysColorsDefaultLabel.Size = new System.Drawing.Size(219, 23);
            this.sysColorsDefaultLabel.TabIndex = 4;
            this.sysColorsDefaultLabel.Text = global::DebugForm.Properties.Resources.SFormSysColorDefault;
            this.sysColorsDefaultLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.sysColorsDefaultLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onSysColorsLabelMouseDoubleClick);
            // 
            // sysColorsCoreSetStateLabel
            // 
            this.sysColorsCoreSetStateLabel.BackColor = System.Drawing.Color.SpringGreen;
            this.sysColorsCoreSetStateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sysColorsCoreSetStateLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.sysColorsCoreSetStateLabel.Location = new System.Drawing.Point(3, 85);
            this.sysColorsCoreSetStateLabel.Name = "sysColorsCoreSetStateLabel";
            this.sysColorsCoreSetStateLabel.Size = new System.Drawing.Size(219, 23);
            this.sysColorsCoreSetStateLabel.TabIndex = 3;
            this.sysColorsCoreSetStateLabel.Text = global::DebugForm.Properties.Resources.SFormSysColorSetState;
            this.sysColorsCoreSetStateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.sysColorsCoreSetStateLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onSysColorsLabelMouseDoubleClick);
            // 
            // sysColorsDynamicLabel
            // 
            this.sysColorsDynamicLabel.BackColor = System.Drawing.Color.Aqua;
            this.sysColorsDynamicLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sysColorsDynamicLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.sysColorsDynamicLabel.Location = new System.Drawing.Point(3, 62);
            this.sysColorsDynamicLabel.Name = "sysColorsDynamicLabel";
            this.sysColorsDynamicLabel.Size = new System.Drawing.Size(219, 23);
            this.sysColorsDynamicLabel.TabIndex = 2;
            this.sysColorsDynamicLabel.Text = global::DebugForm.Properties.Resources.SFormSysColorACSDynamic;
            this.sysColorsDynamicLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.sysColorsDynamicLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onSysColorsLabelMouseDoubleClick);
            // 
            // sysColorsCoreCrUpdDelLabel
            // 
            this.sysColorsCoreCrUpdDelLabel.BackColor = System.Drawing.Color.Fuchsia;
            this.sysColorsCoreCrUpdDelLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sysColorsCoreCrUpdDelLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.sysColorsCoreCrUpdDelLabel.Location = new System.Drawing.Point(3, 39);
            this.sysColorsCoreCrUpdDelLabel.Name = "sysColorsCoreCrUpdDelLabel";
            this.sysColorsCoreCrUpdDelLabel.Size = new System.Drawing.Size(219, 23);
            this.sysColorsCoreCrUpdDelLabel.TabIndex = 1;
            this.sysColorsCoreCrUpdDelLabel.Text = global::DebugForm.Properties.Resources.SFormSysColorCrUpdDel;
            this.sysColorsCoreCrUpdDelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.sysColorsCoreCrUpdDelLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onSysColorsLabelMouseDoubleClick);
            // 
            // sysColorsInitSetParamsLabel
            // 
            this.sysColorsInitSetParamsLabel.BackColor = System.Drawing.Color.Yellow;
            this.sysColorsInitSetParamsLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sysColorsInitSetParamsLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.sysColorsInitSetParamsLabel.Location = new System.Drawing.Point(3, 16);
            this.sysColorsInitSetParamsLabel.Name = "sysColorsInitSetParamsLabel";
            this.sysColorsInitSetParamsLabel.Size = new System.Drawing.Size(219, 23);
            this.sysColorsInitSetParamsLabel.TabIndex = 0;
            this.sysColorsInitSetParamsLabel.Text = global::DebugForm.Properties.Resources.SFormSysColorInitSetParams;
            this.sysColorsInitSetParamsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.sysColorsInitSetParamsLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onSysColorsLabelMouseDoubleClick);
            // 
            // colorColumn
            // 
            this.colorColumn.Text = "";
            this.colorColumn.Width = 20;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.ClientSize = new System.Drawing.Size(385, 282);
            this.Controls.Add(this.splitFilterOthers);
            this.DoubleBuffered = true;
            this.Icon = global::DebugForm.Properties.Resources.defaultIcon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(401, 320);
            this.Name = "SettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::DebugForm.Properties.Resources.SFormCaption;
            this.filtersGroup.ResumeLayout(false);
            this.splitFilterOthers.Panel1.ResumeLayout(false);
            this.splitFilterOthers.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitFilterOthers)).EndInit();
            this.splitFilterOthers.ResumeLayout(false);
            this.splitColumnsSysColors.Panel1.ResumeLayout(false);
            this.splitColumnsSysColors.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitColumnsSysColors)).EndInit();
            this.splitColumnsSysColors.ResumeLayout(false);
            this.columnsGroup.ResumeLayout(false);
            this.splitColumnButtons.Panel1.ResumeLayout(false);
            this.splitColumnButtons.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitColumnButtons)).EndInit();
            this.splitColumnButtons.ResumeLayout(false);
            this.splitSysColorControlButtons.Panel1.ResumeLayout(false);
            this.splitSysColorControlButtons.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitSysColorControlButtons)).EndInit();
            this.splitSysColorControlButtons.ResumeLayout(false);
            this.sysColorsGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.MenuItem addFilterMenuItem;
        private System.Windows.Forms.MenuItem removeFilterMenuItem;
        private System.Windows.Forms.ColumnHeader nameColumn;
        private System.Windows.Forms.ColumnHeader shortDescrColumn;
        private System.Windows.Forms.ColumnHeader countColumn;
        private System.Windows.Forms.ListView filtersListView;
        private System.Windows.Forms.Button applyBtn;
        private System.Windows.Forms.Button saveBtn;
        private System.Windows.Forms.Button loadBtn;
        private System.Windows.Forms.GroupBox filtersGroup;
        private System.Windows.Forms.SplitContainer splitFilterOthers;
        private System.Windows.Forms.SplitContainer splitColumnsSysColors;
        private System.Windows.Forms.SplitContainer splitSysColorControlButtons;
        private System.Windows.Forms.GroupBox sysColorsGroup;
        private System.Windows.Forms.Label sysColorsDynamicLabel;
        private System.Windows.Forms.Label sysColorsCoreCrUpdDelLabel;
        private System.Windows.Forms.Label sysColorsInitSetParamsLabel;
        private System.Windows.Forms.GroupBox columnsGroup;
        private System.Windows.Forms.SplitContainer splitColumnButtons;
        private System.Windows.Forms.ListView columnsListView;
        private System.Windows.Forms.MenuItem addColumnMenu;
        private System.Windows.Forms.MenuItem removeColumnMenu;
        private System.Windows.Forms.ColumnHeader paramNameColumn;
        private System.Windows.Forms.Button downBtn;
        private System.Windows.Forms.Button upBtn;
        private System.Windows.Forms.Label sysColorsCoreSetStateLabel;
        private System.Windows.Forms.Label sysColorsDefaultLabel;
        private System.Windows.Forms.ColumnHeader colorColumn;
    }
}
