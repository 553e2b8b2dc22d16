/*
 * A WinForms control for entering or viewing an SDK licence's trial flag plus a trial expiry date
 * and a maintenance expiry date. The public properties read and write the checkbox and the two
 * date pickers directly. The constructor builds the child controls, then Reset fills both pickers
 * with defaults counted from the current UTC time. Both date panels start hidden and appear when
 * the trial box is checked. PopulateWithLicence loads a licence's values, and DisplayMode locks
 * the control for viewing.
 */
using System;
using System.Windows.Forms;

namespace Rennovio.Cams.Core
{
    public class SdkLicenceOptions : UserControl
    {
        private const int TrialDays = 30;
        private const int MaintenanceYears = 2;

        private System.ComponentModel.IContainer components;
        private GroupBox SdkOptionsGroupBox;
        private CheckBox TrialCheckBox;
        private Panel TrialExpiryPanel;
        private Label TrialExpiryLabel;
        private DateTimePicker TrialDateTimePicker;
        private DateTimePicker MaintenanceDateTimePicker;
        private Label MaintenanceExpiryLabel;
        private Panel MaintenanceExpiryPanel;

        public bool IsTrial { get { return TrialCheckBox.Checked; } set { TrialCheckBox.Checked = value; } }
        public DateTime TrialExpiryDate { get { return TrialDateTimePicker.Value; } set { TrialDateTimePicker.Value = value; } }
        public DateTime MaintenanceContractExpiry { get { return MaintenanceDateTimePicker.Value; } set { MaintenanceDateTimePicker.Value = value; } }

        public SdkLicenceOptions()
        {
            InitializeComponent();
            // Reset must follow InitializeComponent, because it writes into the pickers that
            // method creates.
            Reset();
        }

        public void Reset()
        {
            TrialDateTimePicker.Value = DateTime.UtcNow.AddDays(TrialDays);
            MaintenanceDateTimePicker.Value = DateTime.UtcNow.AddYears(MaintenanceYears);
        }

        private void TrialCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            var element = sender as CheckBox;
            if (element == null)
            {
                return;
            }
            // One checkbox drives both panels, so the maintenance date is shown only while the
            // trial box is checked.
            TrialExpiryPanel.Visible = element.Checked;
            MaintenanceExpiryPanel.Visible = element.Checked;
        }

        public void DisplayMode()
        {
            // Both panels are disabled, but only the trial panel's visibility is resynced here.
            TrialCheckBox.Enabled = false;
            TrialExpiryPanel.Visible = TrialCheckBox.Checked;
            TrialExpiryPanel.Enabled = false;
            MaintenanceExpiryPanel.Enabled = false;
        }

        public void PopulateWithLicence(ClientLicenceInfo licence)
        {
            // Changing Checked raises CheckedChanged, which updates both panels' visibility.
            TrialCheckBox.Checked = licence.IsTrial;
            TrialDateTimePicker.Value = licence.TrialExpiry;
            MaintenanceDateTimePicker.Value = licence.MaintenanceContractExpiry;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SdkOptionsGroupBox = new GroupBox();
            TrialCheckBox = new CheckBox();
            MaintenanceExpiryPanel = new Panel();
            MaintenanceExpiryLabel = new Label();
            MaintenanceDateTimePicker = new DateTimePicker();
            TrialExpiryPanel = new Panel();
            TrialExpiryLabel = new Label();
            TrialDateTimePicker = new DateTimePicker();
            SdkOptionsGroupBox.SuspendLayout();
            MaintenanceExpiryPanel.SuspendLayout();
            TrialExpiryPanel.SuspendLayout();
            SuspendLayout();
            //
            // SdkOptionsGroupBox
            //
            SdkOptionsGroupBox.AutoSize = true;
            SdkOptionsGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            SdkOptionsGroupBox.Controls.Add(TrialCheckBox);
            SdkOptionsGroupBox.Controls.Add(MaintenanceExpiryPanel);
            SdkOptionsGroupBox.Controls.Add(TrialExpiryPanel);
            SdkOptionsGroupBox.Dock = DockStyle.Fill;
            SdkOptionsGroupBox.Location = new System.Drawing.Point(0, 0);
            SdkOptionsGroupBox.Name = "SdkOptionsGroupBox";
            SdkOptionsGroupBox.Size = new System.Drawing.Size(242, 95);
            SdkOptionsGroupBox.TabIndex = 0;
            SdkOptionsGroupBox.TabStop = false;
            SdkOptionsGroupBox.Text = "SDK Licence Options";
            //
            // TrialCheckBox
            //
            TrialCheckBox.Location = new System.Drawing.Point(3, 16);
            TrialCheckBox.Margin = new Padding(0);
            TrialCheckBox.Name = "TrialCheckBox";
            TrialCheckBox.Size = new System.Drawing.Size(147, 17);
            TrialCheckBox.TabIndex = 1;
            TrialCheckBox.Text = "Trial";
            TrialCheckBox.UseVisualStyleBackColor = true;
            TrialCheckBox.CheckedChanged += new EventHandler(TrialCheckBox_CheckedChanged);
            //
            // MaintenanceExpiryPanel
            //
            MaintenanceExpiryPanel.AutoSize = true;
            MaintenanceExpiryPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MaintenanceExpiryPanel.Controls.Add(MaintenanceExpiryLabel);
            MaintenanceExpiryPanel.Controls.Add(MaintenanceDateTimePicker);
            MaintenanceExpiryPanel.Location = new System.Drawing.Point(3, 56);
            MaintenanceExpiryPanel.Margin = new Padding(0);
            MaintenanceExpiryPanel.Name = "MaintenanceExpiryPanel";
            MaintenanceExpiryPanel.Size = new System.Drawing.Size(236, 23);
            MaintenanceExpiryPanel.TabIndex = 8;
            MaintenanceExpiryPanel.Visible = false;
            //
            // MaintenanceExpiryLabel
            //
            MaintenanceExpiryLabel.AutoSize = true;
            MaintenanceExpiryLabel.Location = new System.Drawing.Point(-3, 4);
            MaintenanceExpiryLabel.Margin = new Padding(0, 0, 3, 0);
            MaintenanceExpiryLabel.Name = "MaintenanceExpiryLabel";
            MaintenanceExpiryLabel.Size = new System.Drawing.Size(129, 13);
            MaintenanceExpiryLabel.TabIndex = 5;
            MaintenanceExpiryLabel.Text = "Maintenance Expiry Date:";
            //
            // MaintenanceDateTimePicker
            //
            MaintenanceDateTimePicker.Format = DateTimePickerFormat.Short;
            MaintenanceDateTimePicker.Location = new System.Drawing.Point(131, 0);
            MaintenanceDateTimePicker.Name = "MaintenanceDateTimePicker";
            MaintenanceDateTimePicker.Size = new System.Drawing.Size(102, 20);
            MaintenanceDateTimePicker.TabIndex = 6;
            //
            // TrialExpiryPanel
            //
            TrialExpiryPanel.AutoSize = true;
            TrialExpiryPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            TrialExpiryPanel.Controls.Add(TrialExpiryLabel);
            TrialExpiryPanel.Controls.Add(TrialDateTimePicker);
            TrialExpiryPanel.Location = new System.Drawing.Point(3, 33);
            TrialExpiryPanel.Margin = new Padding(0);
            TrialExpiryPanel.Name = "TrialExpiryPanel";
            TrialExpiryPanel.Size = new System.Drawing.Size(236, 23);
            TrialExpiryPanel.TabIndex = 7;
            TrialExpiryPanel.Visible = false;
            //
            // TrialExpiryLabel
            //
            TrialExpiryLabel.AutoSize = true;
            TrialExpiryLabel.Location = new System.Drawing.Point(-3, 4);
            TrialExpiryLabel.Margin = new Padding(0, 0, 3, 0);
            TrialExpiryLabel.Name = "TrialExpiryLabel";
            TrialExpiryLabel.Size = new System.Drawing.Size(87, 13);
            TrialExpiryLabel.TabIndex = 3;
            TrialExpiryLabel.Text = "Trial Expiry Date:";
            //
            // TrialDateTimePicker
            //
            TrialDateTimePicker.Format = DateTimePickerFormat.Short;
            TrialDateTimePicker.Location = new System.Drawing.Point(131, 0);
            TrialDateTimePicker.Name = "TrialDateTimePicker";
            TrialDateTimePicker.Size = new System.Drawing.Size(102, 20);
            TrialDateTimePicker.TabIndex = 4;
            //
            // SdkLicenceOptions
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(SdkOptionsGroupBox);
            Name = "SdkLicenceOptions";
            Size = new System.Drawing.Size(242, 95);
            SdkOptionsGroupBox.ResumeLayout(false);
            SdkOptionsGroupBox.PerformLayout();
            MaintenanceExpiryPanel.ResumeLayout(false);
            MaintenanceExpiryPanel.PerformLayout();
            TrialExpiryPanel.ResumeLayout(false);
            TrialExpiryPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
