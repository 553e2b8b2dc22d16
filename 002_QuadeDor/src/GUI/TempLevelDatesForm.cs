/*
 * Edits a start and an end moment, each picked as a calendar day plus a separate time of day, and
 * returns the pair from GetResult after OK. Selecting a day in either calendar keeps the end
 * calendar from going before the start day.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AM.GUI.Theme;
using Resources = QuadeDor.account_manager_run.Properties.Resources;

namespace QuadeDor.GUI
{
	class TempLevelDatesForm : VolatileDataBaseForm
	{
		/// <summary>
		/// Stays null until OK is pressed, so GetResult returns null for a dialog closed any other
		/// way.
		/// </summary>
		private Tuple<DateTime, DateTime> _result;

		internal TempLevelDatesForm()
		{
			InitializeComponent();
		}

		internal void SetDatesAndTimes(DateTime start, DateTime end)
		{
			startDatePicker.SetDate(start);
			startTimePicker.Value = start;

			endDatePicker.SetDate(end);
			endTimePicker.Value = end;

			// The end calendar then offers no days before the start day.
			endDatePicker.MinDate = startDatePicker.SelectionStart;
		}

		internal Tuple<DateTime, DateTime> GetResult() => _result;

		private void onOk(object sender, EventArgs e)
		{
			// Each value is the picked day at midnight plus the time picker's time of day in
			// seconds; e.g. a time of 14:30 adds 52200 seconds.
			_result = new Tuple<DateTime, DateTime>(startDatePicker.SelectionStart.Date.AddSeconds(startTimePicker.Value.TimeOfDay.TotalSeconds),
					endDatePicker.SelectionStart.Date.AddSeconds(endTimePicker.Value.TimeOfDay.TotalSeconds));

			DialogResult = DialogResult.OK;
			Close();
		}

		protected override Guid formGuid => Utils.TEMP_L_DAYS_MODIFY_GUID;

		private void onDateTimeChanged(object sender, DateRangeEventArgs e)
		{
			DateTime startDT =  startDatePicker.SelectionStart.AddSeconds(startTimePicker.Value.TimeOfDay.TotalSeconds);
			DateTime endDT = endDatePicker.SelectionStart.AddSeconds(endTimePicker.Value.TimeOfDay.TotalSeconds);

			// If the end falls before the start, the end calendar jumps to the day after the
			// start; e.g. with both on the same day, start at 18:00 and end at 09:00, the end
			// moves a day forward. Only the calendars' DateSelected events run this check.
			if (endDT < startDT)
				endDatePicker.SetDate(startDT.AddDays(1));

			endDatePicker.MinDate = startDatePicker.SelectionStart;
		}

		protected override Size defaultFormClienSize => new Size(328, 236);

		#region Windows Form Designer Code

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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.startTimePicker = new System.Windows.Forms.DateTimePicker();
			this.startDatePicker = new System.Windows.Forms.MonthCalendar();
			this.startDateTimeLabel = new System.Windows.Forms.Label();
			this.endDateTimeLabel = new System.Windows.Forms.Label();
			this.endDatePicker = new System.Windows.Forms.MonthCalendar();
			this.endTimePicker = new System.Windows.Forms.DateTimePicker();
			this.saveButton = new AM.GUI.Theme.ColorizedButton();
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.mainLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// startTimePicker
			// 
			this.mainLayout.SetColumnSpan(this.startTimePicker, 2);
			this.startTimePicker.Dock = System.Windows.Forms.DockStyle.Fill;
			this.startTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.startTimePicker.Location = new System.Drawing.Point(0, 24);
			this.startTimePicker.Margin = new System.Windows.Forms.Padding(0);
			this.startTimePicker.Name = "startTimePicker";
			this.startTimePicker.ShowUpDown = true;
			this.startTimePicker.Size = new System.Drawing.Size(164, 20);
			this.startTimePicker.TabIndex = 0;
			this.startTimePicker.ValueChanged += new System.EventHandler(this.startTimePicker_ValueChanged);
			// 
			// startDatePicker
			// 
			this.mainLayout.SetColumnSpan(this.startDatePicker, 2);
			this.startDatePicker.Dock = System.Windows.Forms.DockStyle.Fill;
			this.startDatePicker.Location = new System.Drawing.Point(0, 44);
			this.startDatePicker.Margin = new System.Windows.Forms.Padding(0);
			this.startDatePicker.Name = "startDatePicker";
			this.startDatePicker.TabIndex = 1;
			this.startDatePicker.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.onDateTimeChanged);
			// 
			// startDateTimeLabel
			// 
			this.mainLayout.SetColumnSpan(this.startDateTimeLabel, 2);
			this.startDateTimeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.startDateTimeLabel.Location = new System.Drawing.Point(0, 0);
			this.startDateTimeLabel.Margin = new System.Windows.Forms.Padding(0);
			this.startDateTimeLabel.Name = "startDateTimeLabel";
			this.startDateTimeLabel.Size = new System.Drawing.Size(164, 24);
			this.startDateTimeLabel.TabIndex = 2;
			this.startDateTimeLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUITempLevelStartDateLabel;
			this.startDateTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// endDateTimeLabel
			// 
			this.mainLayout.SetColumnSpan(this.endDateTimeLabel, 2);
			this.endDateTimeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.endDateTimeLabel.Location = new System.Drawing.Point(164, 0);
			this.endDateTimeLabel.Margin = new System.Windows.Forms.Padding(0);
			this.endDateTimeLabel.Name = "endDateTimeLabel";
			this.endDateTimeLabel.Size = new System.Drawing.Size(164, 24);
			this.endDateTimeLabel.TabIndex = 5;
			this.endDateTimeLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUITempLevelEndDateLabel;
			this.endDateTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// endDatePicker
			// 
			this.mainLayout.SetColumnSpan(this.endDatePicker, 2);
			this.endDatePicker.Dock = System.Windows.Forms.DockStyle.Fill;
			this.endDatePicker.Location = new System.Drawing.Point(164, 44);
			this.endDatePicker.Margin = new System.Windows.Forms.Padding(0);
			this.endDatePicker.Name = "endDatePicker";
			this.endDatePicker.TabIndex = 4;
			this.endDatePicker.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.onDateTimeChanged);
			// 
			// endTimePicker
			// 
			this.mainLayout.SetColumnSpan(this.endTimePicker, 2);
			this.endTimePicker.Dock = System.Windows.Forms.DockStyle.Fill;
			this.endTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.endTimePicker.Location = new System.Drawing.Point(164, 24);
			this.endTimePicker.Margin = new System.Windows.Forms.Padding(0);
			this.endTimePicker.Name = "endTimePicker";
			this.endTimePicker.ShowUpDown = true;
			this.endTimePicker.Size = new System.Drawing.Size(164, 20);
			this.endTimePicker.TabIndex = 3;
			// 
			// saveButton
			// 
			this.mainLayout.SetColumnSpan(this.saveButton, 2);
			this.saveButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.saveButton.Location = new System.Drawing.Point(114, 206);
			this.saveButton.Margin = new System.Windows.Forms.Padding(0);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(100, 30);
			this.saveButton.TabIndex = 6;
			this.saveButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonOK;
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += new System.EventHandler(this.onOk);
			// 
			// mainLayout
			// 
			this.mainLayout.ColumnCount = 4;
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.mainLayout.Controls.Add(this.startDateTimeLabel, 0, 0);
			this.mainLayout.Controls.Add(this.startDatePicker, 0, 2);
			this.mainLayout.Controls.Add(this.startTimePicker, 0, 1);
			this.mainLayout.Controls.Add(this.endDatePicker, 2, 2);
			this.mainLayout.Controls.Add(this.endTimePicker, 2, 1);
			this.mainLayout.Controls.Add(this.endDateTimeLabel, 2, 0);
			this.mainLayout.Controls.Add(this.saveButton, 1, 3);
			this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainLayout.Location = new System.Drawing.Point(0, 0);
			this.mainLayout.Name = "mainLayout";
			this.mainLayout.RowCount = 4;
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.mainLayout.Size = new System.Drawing.Size(328, 236);
			this.mainLayout.TabIndex = 7;
			// 
			// TempLevelDatesForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = this.applyGUIParamsAndGetSize();
			this.Controls.Add(this.mainLayout);
			this.DoubleBuffered = true;
			this.Icon = global::QuadeDor.account_manager_run.Properties.Resources.level_small_icon;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(328, 236);
			this.Name = "TempLevelDatesForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUITempLevelDatesFormCaption;
			this.TopMost = true;
			this.mainLayout.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		private System.ComponentModel.IContainer components;
		private DateTimePicker startTimePicker;
		private MonthCalendar startDatePicker;
		private Label startDateTimeLabel;
		private Label endDateTimeLabel;
		private MonthCalendar endDatePicker;
		private DateTimePicker endTimePicker;
		private Button saveButton;
		private TableLayoutPanel mainLayout;

		void startTimePicker_ValueChanged(object sender, EventArgs e)
		{

		}
	}
}
