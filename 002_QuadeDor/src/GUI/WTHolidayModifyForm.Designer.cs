namespace QuadeDor.GUI
{
    partial class WTHolidayModifyForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.saveButton = new AM.GUI.Theme.ColorizedButton();
            this.cancelButton = new AM.GUI.Theme.ColorizedButton();
            this.nameEdit = new System.Windows.Forms.TextBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.timeLabel = new System.Windows.Forms.Label();
            this.timePicker = new System.Windows.Forms.DateTimePicker();
            this.dateCalendar = new System.Windows.Forms.MonthCalendar();
            this.typeCombo = new System.Windows.Forms.ComboBox();
            this.typeLabel = new System.Windows.Forms.Label();
            this.datePicker = new System.Windows.Forms.DateTimePicker();
            this.dateLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // nameEdit
            // 
            this.nameEdit.Location = new System.Drawing.Point(73, 9);
            this.nameEdit.Name = "nameEdit";
            this.nameEdit.Size = new System.Drawing.Size(251, 20);
            this.nameEdit.TabIndex = 1;
            this.nameEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // nameLabel
            // 
            this.nameLabel.Location = new System.Drawing.Point(6, 9);
            this.nameLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(63, 20);
            this.nameLabel.TabIndex = 2;
            this.nameLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.Name;
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // saveButton
            // 
            this.saveButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.saveButton.Location = new System.Drawing.Point(156, 286);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(81, 23);
            this.saveButton.TabIndex = 16;
            this.saveButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonSave;
            this.saveButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cancelButton.Location = new System.Drawing.Point(243, 286);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(81, 23);
            this.cancelButton.TabIndex = 15;
            this.cancelButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // timeLabel
            // 
            this.timeLabel.Location = new System.Drawing.Point(6, 88);
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Size = new System.Drawing.Size(232, 20);
            this.timeLabel.TabIndex = 30;
            this.timeLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTHolidayTimeFlag;
            this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timePicker
            // 
            this.timePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.timePicker.CustomFormat = "HH\':\'mm\':\'ss";
            this.timePicker.Location = new System.Drawing.Point(250, 88);
            this.timePicker.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.timePicker.Name = "timePicker";
            this.timePicker.ShowUpDown = true;
            this.timePicker.Size = new System.Drawing.Size(74, 20);
            this.timePicker.TabIndex = 31;
            this.timePicker.Value = new System.DateTime(1900, 1, 1, 8, 0, 0, 0);
            // 
            // dateCalendar
            // 
            this.dateCalendar.CalendarDimensions = new System.Drawing.Size(2, 1);
            this.dateCalendar.Location = new System.Drawing.Point(0, 117);
            this.dateCalendar.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.dateCalendar.Name = "dateCalendar";
            this.dateCalendar.TabIndex = 32;
            // 
            // typeCombo
            // 
            this.typeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeCombo.FormattingEnabled = true;
            this.typeCombo.Location = new System.Drawing.Point(168, 61);
            this.typeCombo.Name = "typeCombo";
            this.typeCombo.Size = new System.Drawing.Size(156, 21);
            this.typeCombo.TabIndex = 33;
            // 
            // typeLabel
            // 
            this.typeLabel.Location = new System.Drawing.Point(6, 62);
            this.typeLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(155, 20);
            this.typeLabel.TabIndex = 34;
            this.typeLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTHolidayDayType;
            this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // datePicker
            // 
            this.datePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.datePicker.Location = new System.Drawing.Point(168, 35);
            this.datePicker.Name = "datePicker";
            this.datePicker.Size = new System.Drawing.Size(156, 20);
            this.datePicker.TabIndex = 35;
            // 
            // dateLabel
            // 
            this.dateLabel.Location = new System.Drawing.Point(6, 35);
            this.dateLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.Size = new System.Drawing.Size(155, 20);
            this.dateLabel.TabIndex = 36;
            this.dateLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTCommonDate;
            this.dateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // WTHolidayModifyForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = applyGUIParamsAndGetSize();
            this.Controls.Add(dateLabel);
            this.Controls.Add(datePicker);
            this.Controls.Add(typeLabel);
            this.Controls.Add(typeCombo);
            this.Controls.Add(dateCalendar);
            this.Controls.Add(timePicker);
            this.Controls.Add(timeLabel);
            this.Controls.Add(saveButton);
            this.Controls.Add(cancelButton);
            this.Controls.Add(nameLabel);
            this.Controls.Add(nameEdit);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = global::QuadeDor.account_manager_run.Properties.Resources.wt_holiday_any_icon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WTHolidayModifyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTHolidayModifyCaption;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox nameEdit;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label timeLabel;
        private System.Windows.Forms.DateTimePicker timePicker;
        private System.Windows.Forms.MonthCalendar dateCalendar;
        private AM.GUI.Theme.ColorizedButton saveButton;
        private AM.GUI.Theme.ColorizedButton cancelButton;
        private System.Windows.Forms.ComboBox typeCombo;
        private System.Windows.Forms.Label typeLabel;
        private System.Windows.Forms.DateTimePicker datePicker;
        private System.Windows.Forms.Label dateLabel;
    }
}
