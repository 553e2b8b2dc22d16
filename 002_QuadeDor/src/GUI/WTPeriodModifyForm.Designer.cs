using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuadeDor.StorageObjects;
using AM.GUI.Theme;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Форма редактирования периода рабочего времени.
    /// </summary>
    partial class WTPeriodModifyForm
    {
        private IContainer components;

        private System.Windows.Forms.TextBox periodNameEdit;
        private System.Windows.Forms.Label periodNameLabel;
        private System.Windows.Forms.Button periodSaveButton;
        private System.Windows.Forms.Button periodCancelButton;
        private System.Windows.Forms.Label intervalEndLabel;
        private System.Windows.Forms.Label intervalStartLabel;
        private System.Windows.Forms.CheckBox intervalLunchCheck;
        private GroupBox intervalSettingsGroup;
        private ListView intervalsList;
        private ColumnHeader numberColumn;
        private ColumnHeader beginTimeColumn;
        private ColumnHeader endTimeColumn;
        private ColumnHeader nextDayColumn;
        private ColumnHeader lunchColumn;
        private Label levelDescrLabel;
        private TextBox periodDescrEdit;
        private Label periodSlidingTimeLabel;
        private DateTimePicker periodSlidingTimePicker;
        private TrackBar intervalEndTrack;
        private DateTimePicker intervalEndPicker;
        private TrackBar intervalStartTrack;
        private DateTimePicker intervalStartPicker;
        private CheckBox nextDayCheck;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.periodNameEdit = new System.Windows.Forms.TextBox();
            this.periodNameLabel = new System.Windows.Forms.Label();
            this.periodSaveButton = new AM.GUI.Theme.ColorizedButton();
            this.periodCancelButton = new AM.GUI.Theme.ColorizedButton();
            this.intervalLunchCheck = new System.Windows.Forms.CheckBox();
            this.intervalSettingsGroup = new AM.GUI.Theme.ColorizedGroupBox();
            this.intervalEndTrack = new System.Windows.Forms.TrackBar();
            this.intervalEndPicker = new System.Windows.Forms.DateTimePicker();
            this.intervalStartTrack = new System.Windows.Forms.TrackBar();
            this.intervalEndLabel = new System.Windows.Forms.Label();
            this.intervalStartLabel = new System.Windows.Forms.Label();
            this.intervalStartPicker = new System.Windows.Forms.DateTimePicker();
            this.intervalsList = new AM.GUI.Theme.ColorizedListView();
            this.numberColumn = new System.Windows.Forms.ColumnHeader();
            this.beginTimeColumn = new System.Windows.Forms.ColumnHeader();
            this.endTimeColumn = new System.Windows.Forms.ColumnHeader();
            this.nextDayColumn = new System.Windows.Forms.ColumnHeader();
            this.lunchColumn = new System.Windows.Forms.ColumnHeader();
            this.levelDescrLabel = new System.Windows.Forms.Label();
            this.periodDescrEdit = new System.Windows.Forms.TextBox();
            this.periodSlidingTimeLabel = new System.Windows.Forms.Label();
            this.periodSlidingTimePicker = new System.Windows.Forms.DateTimePicker();
            this.nextDayCheck = new System.Windows.Forms.CheckBox();
            this.intervalSettingsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.intervalEndTrack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.intervalStartTrack)).BeginInit();
            this.SuspendLayout();
            // 
            // periodNameEdit
            // 
            this.periodNameEdit.Location = new System.Drawing.Point(85, 6);
            this.periodNameEdit.Name = "periodNameEdit";
            this.periodNameEdit.Size = new System.Drawing.Size(286, 20);
            this.periodNameEdit.TabIndex = 1;
            this.periodNameEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // periodNameLabel
            // 
            this.periodNameLabel.Location = new System.Drawing.Point(8, 6);
            this.periodNameLabel.Name = "periodNameLabel";
            this.periodNameLabel.Size = new System.Drawing.Size(71, 20);
            this.periodNameLabel.TabIndex = 2;
            this.periodNameLabel.Text = Properties.Resources.Name;
            this.periodNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // periodSaveButton
            // 
            this.periodSaveButton.Location = new System.Drawing.Point(215, 389);
            this.periodSaveButton.Name = "periodSaveButton";
            this.periodSaveButton.Size = new System.Drawing.Size(75, 23);
            this.periodSaveButton.TabIndex = 16;
            this.periodSaveButton.Text = Properties.Resources.GUICommonSave;
            this.periodSaveButton.UseVisualStyleBackColor = true;
            // 
            // periodCancelButton
            // 
            this.periodCancelButton.Location = new System.Drawing.Point(296, 389);
            this.periodCancelButton.Name = "periodCancelButton";
            this.periodCancelButton.Size = new System.Drawing.Size(75, 23);
            this.periodCancelButton.TabIndex = 15;
            this.periodCancelButton.Text = Properties.Resources.GUICommonCancel;
            this.periodCancelButton.UseVisualStyleBackColor = true;
            // 
            // intervalLunchCheck
            // 
            this.intervalLunchCheck.Location = new System.Drawing.Point(287, 88);
            this.intervalLunchCheck.Name = "intervalLunchCheck";
            this.intervalLunchCheck.Size = new System.Drawing.Size(74, 17);
            this.intervalLunchCheck.TabIndex = 22;
            this.intervalLunchCheck.Text = Properties.Resources.WTPeriodLunch;
            this.intervalLunchCheck.UseVisualStyleBackColor = true;
            // 
            // intervalSettingsGroup
            // 
            this.intervalSettingsGroup.Controls.Add(this.nextDayCheck);
            this.intervalSettingsGroup.Controls.Add(this.intervalEndTrack);
            this.intervalSettingsGroup.Controls.Add(this.intervalEndPicker);
            this.intervalSettingsGroup.Controls.Add(this.intervalStartTrack);
            this.intervalSettingsGroup.Controls.Add(this.intervalEndLabel);
            this.intervalSettingsGroup.Controls.Add(this.intervalStartLabel);
            this.intervalSettingsGroup.Controls.Add(this.intervalStartPicker);
            this.intervalSettingsGroup.Controls.Add(this.intervalLunchCheck);
            this.intervalSettingsGroup.Location = new System.Drawing.Point(4, 269);
            this.intervalSettingsGroup.Name = "intervalSettingsGroup";
            this.intervalSettingsGroup.Size = new System.Drawing.Size(367, 114);
            this.intervalSettingsGroup.TabIndex = 25;
            this.intervalSettingsGroup.TabStop = false;
            this.intervalSettingsGroup.Text = Properties.Resources.WTPeriodIntervalSettingsGroup;
            // 
            // intervalEndTrack
            // 
            this.intervalEndTrack.AutoSize = false;
            this.intervalEndTrack.LargeChange = 1;
            this.intervalEndTrack.Location = new System.Drawing.Point(164, 52);
            this.intervalEndTrack.Maximum = 23;
            this.intervalEndTrack.Name = "intervalEndTrack";
            this.intervalEndTrack.Size = new System.Drawing.Size(197, 30);
            this.intervalEndTrack.TabIndex = 33;
            this.intervalEndTrack.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            // 
            // intervalEndPicker
            // 
            this.intervalEndPicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.intervalEndPicker.Location = new System.Drawing.Point(73, 57);
            this.intervalEndPicker.Name = "intervalEndPicker";
            this.intervalEndPicker.ShowUpDown = true;
            this.intervalEndPicker.Size = new System.Drawing.Size(85, 20);
            this.intervalEndPicker.TabIndex = 29;
            this.intervalEndPicker.Value = new System.DateTime(1900, 1, 1, 18, 0, 0, 0);
            // 
            // intervalStartTrack
            // 
            this.intervalStartTrack.AutoSize = false;
            this.intervalStartTrack.LargeChange = 1;
            this.intervalStartTrack.Location = new System.Drawing.Point(164, 14);
            this.intervalStartTrack.Maximum = 23;
            this.intervalStartTrack.Name = "intervalStartTrack";
            this.intervalStartTrack.Size = new System.Drawing.Size(197, 30);
            this.intervalStartTrack.TabIndex = 32;
            this.intervalStartTrack.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            // 
            // intervalEndLabel
            // 
            this.intervalEndLabel.Location = new System.Drawing.Point(4, 57);
            this.intervalEndLabel.Name = "intervalEndLabel";
            this.intervalEndLabel.Size = new System.Drawing.Size(67, 20);
            this.intervalEndLabel.TabIndex = 31;
            this.intervalEndLabel.Text = Properties.Resources.WTCommonEnd;
            this.intervalEndLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // intervalStartLabel
            // 
            this.intervalStartLabel.Location = new System.Drawing.Point(4, 19);
            this.intervalStartLabel.Name = "intervalStartLabel";
            this.intervalStartLabel.Size = new System.Drawing.Size(67, 20);
            this.intervalStartLabel.TabIndex = 30;
            this.intervalStartLabel.Text = Properties.Resources.WTCommonBegin;
            this.intervalStartLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // intervalStartPicker
            // 
            this.intervalStartPicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.intervalStartPicker.Location = new System.Drawing.Point(73, 19);
            this.intervalStartPicker.Name = "intervalStartPicker";
            this.intervalStartPicker.ShowUpDown = true;
            this.intervalStartPicker.Size = new System.Drawing.Size(85, 20);
            this.intervalStartPicker.TabIndex = 28;
            this.intervalStartPicker.Value = new System.DateTime(1900, 1, 1, 8, 0, 0, 0);
            // 
            // intervalsList
            // 
            this.intervalsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.numberColumn,
            this.beginTimeColumn,
            this.endTimeColumn,
            this.nextDayColumn,
            this.lunchColumn});
            this.intervalsList.FullRowSelect = true;
            this.intervalsList.GridLines = true;
            this.intervalsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.intervalsList.HideSelection = false;
            this.intervalsList.Location = new System.Drawing.Point(4, 84);
            this.intervalsList.MultiSelect = false;
            this.intervalsList.Name = "intervalsList";
            this.intervalsList.Size = new System.Drawing.Size(367, 179);
            this.intervalsList.TabIndex = 26;
            this.intervalsList.UseCompatibleStateImageBehavior = false;
            this.intervalsList.View = System.Windows.Forms.View.Details;
            // 
            // numberColumn
            // 
            this.numberColumn.Text = "#";
            this.numberColumn.Width = 30;
            // 
            // beginTimeColumn
            // 
            this.beginTimeColumn.Text = Properties.Resources.WTCommonBegin;
            this.beginTimeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.beginTimeColumn.Width = 80;
            // 
            // endTimeColumn
            // 
            this.endTimeColumn.Text = Properties.Resources.WTCommonEnd;
            this.endTimeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.endTimeColumn.Width = 80;
            // 
            // nextDayColumn
            // 
            this.nextDayColumn.Text = Properties.Resources.WTPeriodNextDay;
            this.nextDayColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nextDayColumn.Width = 100;
            // 
            // lunchColumn
            // 
            this.lunchColumn.Text = Properties.Resources.WTPeriodLunch;
            this.lunchColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.lunchColumn.Width = 55;
            // 
            // levelDescrLabel
            // 
            this.levelDescrLabel.Location = new System.Drawing.Point(8, 32);
            this.levelDescrLabel.Name = "levelDescrLabel";
            this.levelDescrLabel.Size = new System.Drawing.Size(71, 20);
            this.levelDescrLabel.TabIndex = 28;
            this.levelDescrLabel.Text = Properties.Resources.WTCommonDescr;
            this.levelDescrLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // periodDescrEdit
            // 
            this.periodDescrEdit.Location = new System.Drawing.Point(85, 32);
            this.periodDescrEdit.Name = "periodDescrEdit";
            this.periodDescrEdit.Size = new System.Drawing.Size(286, 20);
            this.periodDescrEdit.TabIndex = 27;
            this.periodDescrEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // periodSlidingTimeLabel
            // 
            this.periodSlidingTimeLabel.Location = new System.Drawing.Point(100, 58);
            this.periodSlidingTimeLabel.Name = "periodSlidingTimeLabel";
            this.periodSlidingTimeLabel.Size = new System.Drawing.Size(171, 20);
            this.periodSlidingTimeLabel.TabIndex = 30;
            this.periodSlidingTimeLabel.Text = Properties.Resources.WTPeriodSlideForShift;
            this.periodSlidingTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // periodSlidingTimePicker
            // 
            this.periodSlidingTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.periodSlidingTimePicker.CustomFormat = "HH':'mm':'ss";
            this.periodSlidingTimePicker.Location = new System.Drawing.Point(277, 58);
            this.periodSlidingTimePicker.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.periodSlidingTimePicker.Name = "periodSlidingTimePicker";
            this.periodSlidingTimePicker.ShowCheckBox = true;
            this.periodSlidingTimePicker.ShowUpDown = true;
            this.periodSlidingTimePicker.Size = new System.Drawing.Size(94, 20);
            this.periodSlidingTimePicker.TabIndex = 31;
            this.periodSlidingTimePicker.Value = new System.DateTime(1900, 1, 1, 8, 0, 0, 0);
            // 
            // nextDayCheck
            // 
            this.nextDayCheck.Location = new System.Drawing.Point(207, 88);
            this.nextDayCheck.Name = "nextDayCheck";
            this.nextDayCheck.Size = new System.Drawing.Size(74, 17);
            this.nextDayCheck.TabIndex = 35;
            this.nextDayCheck.Text = Properties.Resources.WTPeriodDayJump;
            this.nextDayCheck.UseVisualStyleBackColor = true;
            // 
            // WTPeriodModifyForm        
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(376, 416);
            this.Controls.Add(this.periodSlidingTimePicker);
            this.Controls.Add(this.periodSlidingTimeLabel);
            this.Controls.Add(this.levelDescrLabel);
            this.Controls.Add(this.periodDescrEdit);
            this.Controls.Add(this.intervalsList);
            this.Controls.Add(this.intervalSettingsGroup);
            this.Controls.Add(this.periodSaveButton);
            this.Controls.Add(this.periodCancelButton);
            this.Controls.Add(this.periodNameLabel);
            this.Controls.Add(this.periodNameEdit);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = Properties.Resources.worktime_any_icon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WTPeriodModifyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Properties.Resources.WTModifyPeriodCaption;
            this.intervalSettingsGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.intervalEndTrack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.intervalStartTrack)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
