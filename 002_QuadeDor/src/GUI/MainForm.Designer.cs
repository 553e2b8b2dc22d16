namespace QuadeDor.GUI
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Windows.Forms;

    using System.ComponentModel;
    using System.Drawing;
    using QuadeDor.account_manager_run.Properties;
    using static Utils;
    internal partial class MainForm
    {
        private System.ComponentModel.IContainer components;
        private TabControl mainTab;
        private TabPage tzPage;
        private TimezonesView _timezonesView;
        private TabPage levelPage;
        private LevelsView _levelsView;
        private TabPage depPage;
        private DepartmentView _departmentsView;
        private TabPage locationPage;
        private LocationView _locationView;
        private TabPage worktimePage;
        private TabControl worktimeTab;
        private TabPage wtPeriodsPage;
        private WTPeriodsView _wtPeriodsView;
        private TabPage wtSchemesPage;
        private WTSchemesView _wtSchemesView;
        private TabPage wtSchedulesPage;
        private WTSchedulesView _wtSchedulesView;
        private TabPage wtHolidaysPage;
        private WTHolidaysView _wtHolidaysView;
        private TabPage wtDocumentsPage;
        private WTDocumentsView _wtDocumentsView;

        [DebuggerStepThrough, GeneratedCode("System.Windows.Forms.Design", "4.0.0.0")]
        private void InitializeComponent(Size clientSize, Point? location, int selectedTabIndex)
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.mainTab = new System.Windows.Forms.TabControl();
            this.tzPage = new AM.GUI.Theme.ColorizedTabPage();
            this._timezonesView = new QuadeDor.GUI.TimezonesView(_rootInstance, _waitController);
            this.levelPage = new AM.GUI.Theme.ColorizedTabPage();
            this._levelsView = new LevelsView(_rootInstance, _waitController);
            this.depPage = new AM.GUI.Theme.ColorizedTabPage();
            this._departmentsView = new DepartmentView(_rootInstance, _waitController);
            this.locationPage = new AM.GUI.Theme.ColorizedTabPage();
            this._locationView = new LocationView(_rootInstance, _waitController);
            this.worktimePage = new AM.GUI.Theme.ColorizedTabPage();
            this.worktimeTab = new System.Windows.Forms.TabControl();
            this.wtPeriodsPage = new AM.GUI.Theme.ColorizedTabPage();
            this._wtPeriodsView = new WTPeriodsView(_rootInstance, _waitController);
            this.wtSchemesPage = new AM.GUI.Theme.ColorizedTabPage();
            this._wtSchemesView = new WTSchemesView(_rootInstance, _waitController);
            this.wtSchedulesPage = new AM.GUI.Theme.ColorizedTabPage();
            this._wtSchedulesView = new WTSchedulesView(_rootInstance, _waitController);
            this.wtHolidaysPage = new AM.GUI.Theme.ColorizedTabPage();
            this._wtHolidaysView = new WTHolidaysView(_rootInstance, _waitController);
            this.wtDocumentsPage = new AM.GUI.Theme.ColorizedTabPage();
            this._wtDocumentsView = new WTDocumentsView(_rootInstance, _waitController);
            this.mainTab.SuspendLayout();
            this.tzPage.SuspendLayout();
            this.levelPage.SuspendLayout();
            this.depPage.SuspendLayout();
            this.worktimeTab.SuspendLayout();
            this.worktimePage.SuspendLayout();
            this.wtPeriodsPage.SuspendLayout();
            this.wtSchemesPage.SuspendLayout();
            this.wtSchedulesPage.SuspendLayout();
            this.wtHolidaysPage.SuspendLayout();
            this.wtDocumentsPage.SuspendLayout();
            base.SuspendLayout();
            this.mainTab.Controls.Add(this.depPage);
            this.mainTab.Controls.Add(this.tzPage);
            this.mainTab.Controls.Add(this.levelPage);
            this.mainTab.Controls.Add(this.locationPage);
            this.mainTab.Controls.Add(this.worktimePage);
            this.mainTab.Padding = new Point(0, 0);
            this.mainTab.Margin = new Padding(0);
            this.mainTab.Dock = DockStyle.Fill;
            this.mainTab.Location = new Point(0, 0);
            this.mainTab.Multiline = true;
            this.mainTab.Name = "mainTab";
            this.mainTab.SelectedIndex = selectedTabIndex;
            this.mainTab.Size = clientSize;
            this.mainTab.TabIndex = 0;
            this.mainTab.Enabled = false;
            this.mainTab.MouseUp += onMainTabMouseUp;
            this.mainTab.SelectedIndexChanged += onMainTabIndexChanged;
            
            #region ImageList Binding
             
            this.mainTab.ImageList = new ImageList();
            this.mainTab.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.mainTab.ImageList.ImageSize = new Size(24, 24);
            
            this.mainTab.ImageList.Images.Add(Resources.time_zone_large_icon);
            
            this.mainTab.ImageList.Images.Add(Resources.level_large_icon);

            this.mainTab.ImageList.Images.Add(Resources.person_large_icon);
            
            this.mainTab.ImageList.Images.Add(Resources.holidays_large_icon);

            this.mainTab.ImageList.Images.Add(Resources.misc_search_large_icon);
            this.mainTab.ImageList.Images.Add(Resources.location_large_icon);

            this.mainTab.ImageList.Images.Add(Resources.worktime_any_icon);
            
            #endregion

            this.tzPage.Controls.Add(this._timezonesView);
            this.tzPage.ImageIndex = 0;
            this.tzPage.Name = "tzPage";
            this.tzPage.Margin = new Padding(0);
            this.tzPage.Padding = new Padding(0);
            this.tzPage.Size = new Size(734, 345);
            this.tzPage.TabIndex = 0;
            this.tzPage.Tag = "TIMEZONE";
            this.tzPage.Text = QuadeDor.account_manager_run.Properties.Resources.TimeZonesCaption;
            this.tzPage.UseVisualStyleBackColor = true;
            this._timezonesView.Dock = DockStyle.Fill;
            this._timezonesView.Location = new Point(3, 3);
            this._timezonesView.Name = "timezonesView";
            this._timezonesView.Size = new Size(728, 339);
            this._timezonesView.TabIndex = 0;
            this.levelPage.Controls.Add(this._levelsView);
            this.levelPage.ImageIndex = 1;
            this.levelPage.Name = "levelPage";
            this.levelPage.Margin = new Padding(0);
            this.levelPage.Padding = new Padding(0);
            this.levelPage.Size = new Size(734, 345);
            this.levelPage.TabIndex = 1;
            this.levelPage.Tag = "LEVEL";
            this.levelPage.Text = QuadeDor.account_manager_run.Properties.Resources.AccessLevelsCaption;
            this.levelPage.UseVisualStyleBackColor = true;
            this._levelsView.Dock = DockStyle.Fill;
            this._levelsView.Name = "levelsView";
            this._levelsView.Size = new Size(728, 339);
            this._levelsView.TabIndex = 0;
            this.depPage.Controls.Add(this._departmentsView);
            this.depPage.ImageIndex = 2;
            this.depPage.Margin = new Padding(0);
            this.depPage.Padding = new Padding(0);
            this.depPage.Name = "depPage";
            this.depPage.Size = new Size(734, 345);
            this.depPage.TabIndex = 2;
            this.depPage.Tag = "DEPARTMENT";
            this.depPage.Text = QuadeDor.account_manager_run.Properties.Resources.DepartmentsCaption;
            this.depPage.UseVisualStyleBackColor = true;
            this._departmentsView.Dock = DockStyle.Fill;
            this._departmentsView.Name = "departmentsView";
            this._departmentsView.Size = new Size(244, 345);
            this._departmentsView.TabIndex = 0;
            this.locationPage.Controls.Add(this._locationView);
            this.locationPage.ImageIndex = 5;
            this.locationPage.Name = "locationPage";
            this.locationPage.Margin = new Padding(0);
            this.locationPage.Padding = new Padding(0);
            this.locationPage.Size = new Size(734, 345);
            this.locationPage.TabIndex = 5;
            this.locationPage.Tag = "REGION";
            this.locationPage.Text = QuadeDor.account_manager_run.Properties.Resources.LocationCaption;
            this.locationPage.UseVisualStyleBackColor = true;
            this._locationView.Dock = DockStyle.Fill;
            this._locationView.Name = "regionsView";
            this._locationView.Size = new Size(244, 345);
            this._locationView.TabIndex = 0;            
            this.worktimePage.Controls.Add(this.worktimeTab);
            this.worktimePage.ImageIndex = 6;
            this.worktimePage.Location = new Point(4, 0x1f);
            this.worktimePage.Name = "worktimePage";
            this.worktimePage.Size = new Size(0x2de, 0x159);
            this.worktimePage.TabIndex = 6;
            this.worktimePage.Tag = "WORK_SCHEDULE";
            this.worktimePage.Text = QuadeDor.account_manager_run.Properties.Resources.WTMainTabCaption;
            this.worktimePage.UseVisualStyleBackColor = true;
            this.worktimeTab.Alignment = TabAlignment.Bottom;
            this.worktimeTab.Controls.Add(this.wtPeriodsPage);
            this.worktimeTab.Controls.Add(this.wtSchemesPage);
            this.worktimeTab.Controls.Add(this.wtSchedulesPage);
            this.worktimeTab.Controls.Add(this.wtHolidaysPage);
            this.worktimeTab.Controls.Add(this.wtDocumentsPage);
            this.worktimeTab.Dock = DockStyle.Fill;
            this.worktimeTab.Location = new Point(0, 0);
            this.worktimeTab.Multiline = true;
            this.worktimeTab.Name = "worktimeTab";
            this.worktimeTab.TabIndex = 0;
            this.worktimeTab.Enabled = true;
            
            #region Worktime Subtabs Icons Binding

            this.worktimeTab.ImageList = new ImageList();
            this.worktimeTab.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.worktimeTab.ImageList.ImageSize = new Size(24, 24);

            this.worktimeTab.ImageList.Images.Add(Resources.worktime_any_icon);

            this.worktimeTab.ImageList.Images.Add(Resources.wt_scheme_any_icon);

            this.worktimeTab.ImageList.Images.Add(Resources.wt_schedule_any_icon);

            this.worktimeTab.ImageList.Images.Add(Resources.wt_holiday_any_icon);

            this.worktimeTab.ImageList.Images.Add(Resources.wt_document_any_icon);

            #endregion

            this.wtPeriodsPage.Controls.Add(this._wtPeriodsView);
            this.wtPeriodsPage.ImageIndex = 0;
            this.wtPeriodsPage.Location = new Point(4, 0x1f);
            this.wtPeriodsPage.Name = "wtPeriodsPage";
            this.wtPeriodsPage.Size = new Size(0x2de, 0x159);
            this.wtPeriodsPage.TabIndex = 0;
            this.wtPeriodsPage.Text = QuadeDor.account_manager_run.Properties.Resources.WTPeriodsTabCaption;
            this.wtPeriodsPage.UseVisualStyleBackColor = true;
            this._wtPeriodsView.Dock = DockStyle.Fill;
            this._wtPeriodsView.Location = new Point(3, 3);
            this._wtPeriodsView.Name = "_wtPeriodsView";
            this._wtPeriodsView.Size = new Size(0x2d8, 0x153);
            this._wtPeriodsView.TabIndex = 0;
            this.wtSchemesPage.Controls.Add(this._wtSchemesView);
            this.wtSchemesPage.ImageIndex = 1;
            this.wtSchemesPage.Location = new Point(4, 0x1f);
            this.wtSchemesPage.Name = "wtSchemesPage";
            this.wtSchemesPage.Size = new Size(0x2de, 0x159);
            this.wtSchemesPage.TabIndex = 1;
            this.wtSchemesPage.Text = QuadeDor.account_manager_run.Properties.Resources.WTSchemesTabCaption;
            this.wtSchemesPage.UseVisualStyleBackColor = true;
            this._wtSchemesView.Dock = DockStyle.Fill;
            this._wtSchemesView.Location = new Point(3, 3);
            this._wtSchemesView.Name = "_wtSchemesView";
            this._wtSchemesView.Size = new Size(0x2d8, 0x153);
            this._wtSchemesView.TabIndex = 0;
            this.wtSchedulesPage.Controls.Add(this._wtSchedulesView);
            this.wtSchedulesPage.ImageIndex = 2;
            this.wtSchedulesPage.Location = new Point(4, 0x1f);
            this.wtSchedulesPage.Name = "wtSchedulesPage";
            this.wtSchedulesPage.Size = new Size(0x2de, 0x159);
            this.wtSchedulesPage.TabIndex = 2;
            this.wtSchedulesPage.Text = QuadeDor.account_manager_run.Properties.Resources.WTSchedulesTabCaption;
            this.wtSchedulesPage.UseVisualStyleBackColor = true;
            this._wtSchedulesView.Dock = DockStyle.Fill;
            this._wtSchedulesView.Location = new Point(3, 3);
            this._wtSchedulesView.Name = "_wtSchedulesView";
            this._wtSchedulesView.Size = new Size(0x2d8, 0x153);
            this._wtSchedulesView.TabIndex = 0;
            this.wtHolidaysPage.Controls.Add(this._wtHolidaysView);
            this.wtHolidaysPage.ImageIndex = 3;
            this.wtHolidaysPage.Location = new Point(4, 0x1f);
            this.wtHolidaysPage.Name = "wtHolidaysPage";
            this.wtHolidaysPage.Size = new Size(0x2de, 0x159);
            this.wtHolidaysPage.TabIndex = 3;
            this.wtHolidaysPage.Text = QuadeDor.account_manager_run.Properties.Resources.WTHolidaysTabCaption;
            this.wtHolidaysPage.UseVisualStyleBackColor = true;
            this._wtHolidaysView.Dock = DockStyle.Fill;
            this._wtHolidaysView.Location = new Point(3, 3);
            this._wtHolidaysView.Name = "_wtHolidaysView";
            this._wtHolidaysView.Size = new Size(0x2d8, 0x153);
            this._wtHolidaysView.TabIndex = 0;
            this.wtDocumentsPage.Controls.Add(this._wtDocumentsView);
            this.wtDocumentsPage.ImageIndex = 4;
            this.wtDocumentsPage.Location = new Point(4, 0x1f);
            this.wtDocumentsPage.Name = "wtDocumentsPage";
            this.wtDocumentsPage.Size = new Size(0x2de, 0x159);
            this.wtDocumentsPage.TabIndex = 4;
            this.wtDocumentsPage.Text = QuadeDor.account_manager_run.Properties.Resources.WTDocumentsTabCaption;
            this.wtDocumentsPage.UseVisualStyleBackColor = true;
            this._wtDocumentsView.Dock = DockStyle.Fill;
            this._wtDocumentsView.Location = new Point(3, 3);
            this._wtDocumentsView.Name = "_wtDocumentsView";
            this._wtDocumentsView.Size = new Size(0x2d8, 0x153);
            this._wtDocumentsView.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.None;
            base.ClientSize = clientSize;
            if (location.HasValue)
            {
                StartPosition = FormStartPosition.Manual;
                Location = location.Value;
            }
            base.Controls.Add(this.mainTab);
            this.DoubleBuffered = true;
            base.Visible = false;
            base.Icon = Resources.mainGuiIcon;
            this.MinimumSize = new Size(450, 250);
            base.Name = "MainForm";
            this.Text = QuadeDor.account_manager_run.Properties.Resources.GUIMainCaption;
            this.mainTab.ResumeLayout(false);
            this.tzPage.ResumeLayout(false);
            this.levelPage.ResumeLayout(false);
            this.depPage.ResumeLayout(false);
            this.worktimePage.ResumeLayout(false);
            this.worktimeTab.ResumeLayout(false);
            this.wtPeriodsPage.ResumeLayout(false);
            this.wtSchemesPage.ResumeLayout(false);
            this.wtSchedulesPage.ResumeLayout(false);
            this.wtHolidaysPage.ResumeLayout(false);
            this.wtDocumentsPage.ResumeLayout(false);
            base.ResumeLayout(false);
        }


        #region Dispose method

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
