using Properties = QuadeDor.account_manager_run.Properties;
namespace QuadeDor.GUI {
	partial class TimezoneModifyForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.tzNameEdit = new System.Windows.Forms.TextBox();
			this.tzNameLabel = new System.Windows.Forms.Label();
			this.tzStartPicker = new System.Windows.Forms.DateTimePicker();
			this.tzEndPicker = new System.Windows.Forms.DateTimePicker();
			this.tzSimpleMonday = new System.Windows.Forms.CheckBox();
			this.tzSimpleTuesday = new System.Windows.Forms.CheckBox();
			this.tzSimpleWednesday = new System.Windows.Forms.CheckBox();
			this.tzSimpleSaturday = new System.Windows.Forms.CheckBox();
			this.tzSimpleFriday = new System.Windows.Forms.CheckBox();
			this.tzSimpleThursday = new System.Windows.Forms.CheckBox();
			this.tzSimpleSunday = new System.Windows.Forms.CheckBox();
			this.tzIntervalGroup = new AM.GUI.Theme.ColorizedGroupBox();
			this.tzSchemePeriodLabel = new System.Windows.Forms.Label();
			this.tzEndTrack = new System.Windows.Forms.TrackBar();
			this.tzSchemePeriodSpin = new System.Windows.Forms.NumericUpDown();
			this.tzStartTrack = new System.Windows.Forms.TrackBar();
			this.tzShiftworkDatePicker = new System.Windows.Forms.DateTimePicker();
			this.tzShiftworkDateLabel = new System.Windows.Forms.Label();
			this.tzEndLabel = new System.Windows.Forms.Label();
			this.tzStartLabel = new System.Windows.Forms.Label();
			this.tzSimpleHolidays = new System.Windows.Forms.CheckBox();
			this.tzIntervalsTree = new AM.GUI.Theme.ColorizedTreeView();
			this.tzSaveButton = new AM.GUI.Theme.ColorizedButton();
			this.tzCancelButton = new AM.GUI.Theme.ColorizedButton();
			this.tzIntervalGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tzEndTrack)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tzSchemePeriodSpin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tzStartTrack)).BeginInit();
			this.SuspendLayout();
			// 
			// tzNameEdit
			// 
			this.tzNameEdit.Location = new System.Drawing.Point(67, 6);
			this.tzNameEdit.Name = "tzNameEdit";
			this.tzNameEdit.Size = new System.Drawing.Size(304, 20);
			this.tzNameEdit.TabIndex = 1;
			this.tzNameEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tzNameEdit.TextChanged += new System.EventHandler(this.onNameChanged);
			// 
			// tzNameLabel
			// 
			this.tzNameLabel.AutoSize = true;
			this.tzNameLabel.Location = new System.Drawing.Point(4, 9);
			this.tzNameLabel.Name = "tzNameLabel";
			this.tzNameLabel.Size = new System.Drawing.Size(57, 13);
			this.tzNameLabel.TabIndex = 2;
			this.tzNameLabel.Text = Properties.Resources.GUICommonTitle;
			this.tzNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tzStartPicker
			// 
			this.tzStartPicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.tzStartPicker.Location = new System.Drawing.Point(75, 20);
			this.tzStartPicker.Name = "tzStartPicker";
			this.tzStartPicker.ShowUpDown = true;
			this.tzStartPicker.Size = new System.Drawing.Size(79, 20);
			this.tzStartPicker.TabIndex = 2;
			this.tzStartPicker.ValueChanged += new System.EventHandler(this.onStartPickerChanged);
			// 
			// tzEndPicker
			// 
			this.tzEndPicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.tzEndPicker.Location = new System.Drawing.Point(75, 46);
			this.tzEndPicker.Name = "tzEndPicker";
			this.tzEndPicker.ShowUpDown = true;
			this.tzEndPicker.Size = new System.Drawing.Size(79, 20);
			this.tzEndPicker.TabIndex = 3;
			this.tzEndPicker.ValueChanged += new System.EventHandler(this.onEndPickerChanged);
			// 
			// tzSimpleMonday
			// 
			this.tzSimpleMonday.AutoSize = true;
			this.tzSimpleMonday.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
			this.tzSimpleMonday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.tzSimpleMonday.Location = new System.Drawing.Point(42, 72);
			this.tzSimpleMonday.Name = "tzSimpleMonday";
			this.tzSimpleMonday.Size = new System.Drawing.Size(26, 28);
			this.tzSimpleMonday.TabIndex = 4;
			this.tzSimpleMonday.Tag = "1";
			this.tzSimpleMonday.Text = Properties.Resources.GUIShortWeekdayMonday;
			this.tzSimpleMonday.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.tzSimpleMonday.UseVisualStyleBackColor = true;
			this.tzSimpleMonday.CheckedChanged += new System.EventHandler(this.onWeekDayCheckedChanged);
			// 
			// tzSimpleTuesday
			// 
			this.tzSimpleTuesday.AutoSize = true;
			this.tzSimpleTuesday.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
			this.tzSimpleTuesday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.tzSimpleTuesday.Location = new System.Drawing.Point(73, 72);
			this.tzSimpleTuesday.Name = "tzSimpleTuesday";
			this.tzSimpleTuesday.Size = new System.Drawing.Size(24, 28);
			this.tzSimpleTuesday.TabIndex = 5;
			this.tzSimpleTuesday.Tag = "2";
			this.tzSimpleTuesday.Text = Properties.Resources.GUIShortWeekdayTuesday;
			this.tzSimpleTuesday.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.tzSimpleTuesday.UseVisualStyleBackColor = true;
			this.tzSimpleTuesday.CheckedChanged += new System.EventHandler(this.onWeekDayCheckedChanged);
			// 
			// tzSimpleWednesday
			// 
			this.tzSimpleWednesday.AutoSize = true;
			this.tzSimpleWednesday.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
			this.tzSimpleWednesday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.tzSimpleWednesday.Location = new System.Drawing.Point(104, 72);
			this.tzSimpleWednesday.Name = "tzSimpleWednesday";
			this.tzSimpleWednesday.Size = new System.Drawing.Size(28, 28);
			this.tzSimpleWednesday.TabIndex = 6;
			this.tzSimpleWednesday.Tag = "4";
			this.tzSimpleWednesday.Text = Properties.Resources.GUIShortWeekdayWednesday;
			this.tzSimpleWednesday.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.tzSimpleWednesday.UseVisualStyleBackColor = true;
			this.tzSimpleWednesday.CheckedChanged += new System.EventHandler(this.onWeekDayCheckedChanged);
			// 
			// tzSimpleSaturday
			// 
			this.tzSimpleSaturday.AutoSize = true;
			this.tzSimpleSaturday.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
			this.tzSimpleSaturday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.tzSimpleSaturday.Location = new System.Drawing.Point(197, 72);
			this.tzSimpleSaturday.Name = "tzSimpleSaturday";
			this.tzSimpleSaturday.Size = new System.Drawing.Size(24, 28);
			this.tzSimpleSaturday.TabIndex = 9;
			this.tzSimpleSaturday.Tag = "32";
			this.tzSimpleSaturday.Text = Properties.Resources.GUIShortWeekdaySaturday;
			this.tzSimpleSaturday.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.tzSimpleSaturday.UseVisualStyleBackColor = true;
			this.tzSimpleSaturday.CheckedChanged += new System.EventHandler(this.onWeekDayCheckedChanged);
			// 
			// tzSimpleFriday
			// 
			this.tzSimpleFriday.AutoSize = true;
			this.tzSimpleFriday.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
			this.tzSimpleFriday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.tzSimpleFriday.Location = new System.Drawing.Point(166, 72);
			this.tzSimpleFriday.Name = "tzSimpleFriday";
			this.tzSimpleFriday.Size = new System.Drawing.Size(20, 28);
			this.tzSimpleFriday.TabIndex = 8;
			this.tzSimpleFriday.Tag = "16";
			this.tzSimpleFriday.Text = Properties.Resources.GUIShortWeekdayFriday;
			this.tzSimpleFriday.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.tzSimpleFriday.UseVisualStyleBackColor = true;
			this.tzSimpleFriday.CheckedChanged += new System.EventHandler(this.onWeekDayCheckedChanged);
			// 
			// tzSimpleThursday
			// 
			this.tzSimpleThursday.AutoSize = true;
			this.tzSimpleThursday.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
			this.tzSimpleThursday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.tzSimpleThursday.Location = new System.Drawing.Point(135, 72);
			this.tzSimpleThursday.Name = "tzSimpleThursday";
			this.tzSimpleThursday.Size = new System.Drawing.Size(24, 28);
			this.tzSimpleThursday.TabIndex = 7;
			this.tzSimpleThursday.Tag = "8";
			this.tzSimpleThursday.Text = Properties.Resources.GUIShortWeekdayThursday;
			this.tzSimpleThursday.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.tzSimpleThursday.UseVisualStyleBackColor = true;
			this.tzSimpleThursday.CheckedChanged += new System.EventHandler(this.onWeekDayCheckedChanged);
			// 
			// tzSimpleSunday
			// 
			this.tzSimpleSunday.AutoSize = true;
			this.tzSimpleSunday.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
			this.tzSimpleSunday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.tzSimpleSunday.Location = new System.Drawing.Point(228, 72);
			this.tzSimpleSunday.Name = "tzSimpleSunday";
			this.tzSimpleSunday.Size = new System.Drawing.Size(24, 28);
			this.tzSimpleSunday.TabIndex = 11;
			this.tzSimpleSunday.Tag = "64";
			this.tzSimpleSunday.Text = Properties.Resources.GUIShortWeekdaySunday;
			this.tzSimpleSunday.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.tzSimpleSunday.UseVisualStyleBackColor = true;
			this.tzSimpleSunday.CheckedChanged += new System.EventHandler(this.onWeekDayCheckedChanged);
			// 
			// tzIntervalGroup
			// 
			this.tzIntervalGroup.Controls.Add(this.tzSchemePeriodLabel);
			this.tzIntervalGroup.Controls.Add(this.tzEndTrack);
			this.tzIntervalGroup.Controls.Add(this.tzSchemePeriodSpin);
			this.tzIntervalGroup.Controls.Add(this.tzEndPicker);
			this.tzIntervalGroup.Controls.Add(this.tzStartTrack);
			this.tzIntervalGroup.Controls.Add(this.tzShiftworkDatePicker);
			this.tzIntervalGroup.Controls.Add(this.tzSimpleTuesday);
			this.tzIntervalGroup.Controls.Add(this.tzShiftworkDateLabel);
			this.tzIntervalGroup.Controls.Add(this.tzEndLabel);
			this.tzIntervalGroup.Controls.Add(this.tzSimpleThursday);
			this.tzIntervalGroup.Controls.Add(this.tzStartLabel);
			this.tzIntervalGroup.Controls.Add(this.tzSimpleFriday);
			this.tzIntervalGroup.Controls.Add(this.tzSimpleHolidays);
			this.tzIntervalGroup.Controls.Add(this.tzSimpleWednesday);
			this.tzIntervalGroup.Controls.Add(this.tzSimpleMonday);
			this.tzIntervalGroup.Controls.Add(this.tzStartPicker);
			this.tzIntervalGroup.Controls.Add(this.tzSimpleSaturday);
			this.tzIntervalGroup.Controls.Add(this.tzSimpleSunday);
			this.tzIntervalGroup.Location = new System.Drawing.Point(4, 287);
			this.tzIntervalGroup.Name = "tzIntervalGroup";
			this.tzIntervalGroup.Size = new System.Drawing.Size(367, 108);
			this.tzIntervalGroup.TabIndex = 13;
			this.tzIntervalGroup.TabStop = false;
			this.tzIntervalGroup.Text = Properties.Resources.GUITZSimpleIntervalParameters;
			// 
			// tzSchemePeriodLabel
			// 
			this.tzSchemePeriodLabel.AutoSize = true;
			this.tzSchemePeriodLabel.Location = new System.Drawing.Point(249, 77);
			this.tzSchemePeriodLabel.Name = "tzSchemePeriodLabel";
			this.tzSchemePeriodLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tzSchemePeriodLabel.Size = new System.Drawing.Size(45, 13);
			this.tzSchemePeriodLabel.TabIndex = 19;
			this.tzSchemePeriodLabel.Text = Properties.Resources.GUITZShiftworkPeriod;
			// 
			// tzEndTrack
			// 
			this.tzEndTrack.AutoSize = false;
			this.tzEndTrack.LargeChange = 1;
			this.tzEndTrack.Location = new System.Drawing.Point(160, 46);
			this.tzEndTrack.Maximum = 23;
			this.tzEndTrack.Name = "tzEndTrack";
			this.tzEndTrack.Size = new System.Drawing.Size(203, 20);
			this.tzEndTrack.TabIndex = 17;
			this.tzEndTrack.TickStyle = System.Windows.Forms.TickStyle.None;
			this.tzEndTrack.ValueChanged += new System.EventHandler(this.onEndTrackChanged);
			// 
			// tzSchemePeriodSpin
			// 
			this.tzSchemePeriodSpin.Location = new System.Drawing.Point(297, 74);
			this.tzSchemePeriodSpin.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
			this.tzSchemePeriodSpin.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.tzSchemePeriodSpin.Name = "tzSchemePeriodSpin";
			this.tzSchemePeriodSpin.Size = new System.Drawing.Size(51, 20);
			this.tzSchemePeriodSpin.TabIndex = 5;
			this.tzSchemePeriodSpin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tzSchemePeriodSpin.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.tzSchemePeriodSpin.ValueChanged += new System.EventHandler(this.onPeriodChanged);
			// 
			// tzStartTrack
			// 
			this.tzStartTrack.AutoSize = false;
			this.tzStartTrack.LargeChange = 1;
			this.tzStartTrack.Location = new System.Drawing.Point(160, 20);
			this.tzStartTrack.Maximum = 23;
			this.tzStartTrack.Name = "tzStartTrack";
			this.tzStartTrack.Size = new System.Drawing.Size(203, 20);
			this.tzStartTrack.TabIndex = 16;
			this.tzStartTrack.TickStyle = System.Windows.Forms.TickStyle.None;
			this.tzStartTrack.ValueChanged += new System.EventHandler(this.onStartTrackChanged);
			// 
			// tzShiftworkDatePicker
			// 
			this.tzShiftworkDatePicker.Location = new System.Drawing.Point(85, 74);
			this.tzShiftworkDatePicker.MaxDate = new System.DateTime(2222, 12, 31, 0, 0, 0, 0);
			this.tzShiftworkDatePicker.MinDate = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			this.tzShiftworkDatePicker.Name = "tzShiftworkDatePicker";
			this.tzShiftworkDatePicker.Size = new System.Drawing.Size(142, 20);
			this.tzShiftworkDatePicker.TabIndex = 4;
			this.tzShiftworkDatePicker.Value = new System.DateTime(2015, 11, 12, 11, 42, 38, 0);
			this.tzShiftworkDatePicker.ValueChanged += new System.EventHandler(this.tzShiftworkDateChanged);
			// 
			// tzShiftworkDateLabel
			// 
			this.tzShiftworkDateLabel.AutoSize = true;
			this.tzShiftworkDateLabel.Location = new System.Drawing.Point(12, 77);
			this.tzShiftworkDateLabel.Name = "tzShiftworkDateLabel";
			this.tzShiftworkDateLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.tzShiftworkDateLabel.Size = new System.Drawing.Size(71, 13);
			this.tzShiftworkDateLabel.TabIndex = 14;
			this.tzShiftworkDateLabel.Text = Properties.Resources.GUITZShiftworkStartDate;
			// 
			// tzEndLabel
			// 
			this.tzEndLabel.Location = new System.Drawing.Point(6, 46);
			this.tzEndLabel.Name = "tzEndLabel";
			this.tzEndLabel.Size = new System.Drawing.Size(67, 20);
			this.tzEndLabel.TabIndex = 15;
			this.tzEndLabel.Text = Properties.Resources.GUITZShiftworkEndTime;
			this.tzEndLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tzStartLabel
			// 
			this.tzStartLabel.Location = new System.Drawing.Point(6, 20);
			this.tzStartLabel.Name = "tzStartLabel";
			this.tzStartLabel.Size = new System.Drawing.Size(67, 20);
			this.tzStartLabel.TabIndex = 14;
			this.tzStartLabel.Text = Properties.Resources.GUITZShiftworkStartTime;
			this.tzStartLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tzSimpleHolidays
			// 
			this.tzSimpleHolidays.AutoSize = true;
			this.tzSimpleHolidays.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
			this.tzSimpleHolidays.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.tzSimpleHolidays.Location = new System.Drawing.Point(252, 72);
			this.tzSimpleHolidays.Name = "tzSimpleHolidays";
			this.tzSimpleHolidays.Size = new System.Drawing.Size(67, 28);
			this.tzSimpleHolidays.TabIndex = 12;
			this.tzSimpleHolidays.Tag = "128";
			this.tzSimpleHolidays.Text = Properties.Resources.GUITimezoneHolidays;
			this.tzSimpleHolidays.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.tzSimpleHolidays.UseVisualStyleBackColor = true;
			this.tzSimpleHolidays.CheckedChanged += new System.EventHandler(this.onWeekDayCheckedChanged);
			// 
			// tzIntervalsTree
			// 
			this.tzIntervalsTree.FullRowSelect = true;
			this.tzIntervalsTree.HideSelection = false;
			this.tzIntervalsTree.Location = new System.Drawing.Point(4, 32);
			this.tzIntervalsTree.Name = "tzIntervalsTree";
			this.tzIntervalsTree.Size = new System.Drawing.Size(367, 249);
			this.tzIntervalsTree.TabIndex = 14;
			this.tzIntervalsTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.afterSelectNode);
			// 
			// tzSaveButton
			// 
			this.tzSaveButton.Location = new System.Drawing.Point(215, 401);
			this.tzSaveButton.Name = "tzSaveButton";
			this.tzSaveButton.Size = new System.Drawing.Size(75, 23);
			this.tzSaveButton.TabIndex = 16;
			this.tzSaveButton.Text = Properties.Resources.GUICommonSave;
			this.tzSaveButton.UseVisualStyleBackColor = true;
			this.tzSaveButton.Click += new System.EventHandler(this.OnSave);
			// 
			// tzCancelButton
			// 
			this.tzCancelButton.Location = new System.Drawing.Point(296, 401);
			this.tzCancelButton.Name = "tzCancelButton";
			this.tzCancelButton.Size = new System.Drawing.Size(75, 23);
			this.tzCancelButton.TabIndex = 15;
			this.tzCancelButton.Text = Properties.Resources.GUICommonCancel;
			this.tzCancelButton.UseVisualStyleBackColor = true;
			this.tzCancelButton.Click += new System.EventHandler(this.OnCancel);
			// 
			// TimezoneModifyForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(376, 430);
			this.Controls.Add(this.tzSaveButton);
			this.Controls.Add(this.tzCancelButton);
			this.Controls.Add(this.tzIntervalsTree);
			this.Controls.Add(this.tzIntervalGroup);
			this.Controls.Add(this.tzNameLabel);
			this.Controls.Add(this.tzNameEdit);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = Properties.Resources.time_zone_small_icon;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TimezoneModifyForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Properties.Resources.GUITZModFormCaption;
			this.Load += new System.EventHandler(this.onFormLoad);
			this.tzIntervalGroup.ResumeLayout(false);
			this.tzIntervalGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.tzEndTrack)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tzSchemePeriodSpin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tzStartTrack)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TextBox tzNameEdit;
		private System.Windows.Forms.Label tzNameLabel;
		private System.Windows.Forms.DateTimePicker tzStartPicker;
		private System.Windows.Forms.DateTimePicker tzEndPicker;
		private System.Windows.Forms.CheckBox tzSimpleMonday;
		private System.Windows.Forms.CheckBox tzSimpleTuesday;
		private System.Windows.Forms.CheckBox tzSimpleWednesday;
		private System.Windows.Forms.CheckBox tzSimpleSaturday;
		private System.Windows.Forms.CheckBox tzSimpleFriday;
		private System.Windows.Forms.CheckBox tzSimpleThursday;
		private System.Windows.Forms.CheckBox tzSimpleSunday;
		private System.Windows.Forms.GroupBox tzIntervalGroup;
		private System.Windows.Forms.Label tzSchemePeriodLabel;
		private System.Windows.Forms.TrackBar tzEndTrack;
		private System.Windows.Forms.NumericUpDown tzSchemePeriodSpin;
		private System.Windows.Forms.TrackBar tzStartTrack;
		private System.Windows.Forms.DateTimePicker tzShiftworkDatePicker;
		private System.Windows.Forms.Label tzShiftworkDateLabel;
		private System.Windows.Forms.Label tzEndLabel;
		private System.Windows.Forms.Label tzStartLabel;
		private System.Windows.Forms.CheckBox tzSimpleHolidays;
		private System.Windows.Forms.TreeView tzIntervalsTree;
		private System.Windows.Forms.Button tzSaveButton;
		private System.Windows.Forms.Button tzCancelButton;
	}
}
