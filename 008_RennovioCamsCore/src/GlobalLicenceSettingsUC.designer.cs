namespace Rennovio.Cams.Core
{
    partial class GlobalLicenceSettingsUC
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel GlobalTableLayoutPanel;
        private System.Windows.Forms.Panel ResetAdminPanel;
        private System.Windows.Forms.CheckBox ResetAdminPasswordCheckBox;
        private System.Windows.Forms.Panel MaintenanceExpiryPanel;
        private System.Windows.Forms.Label MainteanceExpiryLabel;
        private System.Windows.Forms.DateTimePicker MaintenanceContractTimePicker;
        private System.Windows.Forms.Panel TrialExpiryPanel;
        private System.Windows.Forms.Label TrialExpiryabel;
        private System.Windows.Forms.DateTimePicker TrialExpiryDateTimePicker;
        private System.Windows.Forms.CheckBox TrialCheckBox;
        private System.Windows.Forms.Panel TrialSummaryPanel;
        private System.Windows.Forms.Label TrialSummaryLabel;
        private System.Windows.Forms.Panel ResetPasswordLifespanPanel;
        private System.Windows.Forms.DateTimePicker ResetPasswordDateTimePicker;
        private System.Windows.Forms.Label ResetPasswordExpiryLabel;
        private System.Windows.Forms.Panel ServerIdPanel;
        private System.Windows.Forms.Label ServerIdValueLabel;
        private System.Windows.Forms.Label ServerIdLabel;
        private System.Windows.Forms.Panel DongleIdPanel;
        private System.Windows.Forms.Label DongleIdValueLabel;
        private System.Windows.Forms.Label DongleIdLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.GlobalTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ResetAdminPanel = new System.Windows.Forms.Panel();
            this.ResetAdminPasswordCheckBox = new System.Windows.Forms.CheckBox();
            this.MaintenanceExpiryPanel = new System.Windows.Forms.Panel();
            this.MainteanceExpiryLabel = new System.Windows.Forms.Label();
            this.MaintenanceContractTimePicker = new System.Windows.Forms.DateTimePicker();
            this.TrialExpiryPanel = new System.Windows.Forms.Panel();
            this.TrialExpiryabel = new System.Windows.Forms.Label();
            this.TrialExpiryDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.TrialCheckBox = new System.Windows.Forms.CheckBox();
            this.TrialSummaryPanel = new System.Windows.Forms.Panel();
            this.TrialSummaryLabel = new System.Windows.Forms.Label();
            this.ResetPasswordLifespanPanel = new System.Windows.Forms.Panel();
            this.ResetPasswordDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ResetPasswordExpiryLabel = new System.Windows.Forms.Label();
            this.ServerIdPanel = new System.Windows.Forms.Panel();
            this.ServerIdValueLabel = new System.Windows.Forms.Label();
            this.ServerIdLabel = new System.Windows.Forms.Label();
            this.DongleIdPanel = new System.Windows.Forms.Panel();
            this.DongleIdValueLabel = new System.Windows.Forms.Label();
            this.DongleIdLabel = new System.Windows.Forms.Label();
            this.GlobalTableLayoutPanel.SuspendLayout();
            this.ResetAdminPanel.SuspendLayout();
            this.MaintenanceExpiryPanel.SuspendLayout();
            this.TrialExpiryPanel.SuspendLayout();
            this.TrialSummaryPanel.SuspendLayout();
            this.ResetPasswordLifespanPanel.SuspendLayout();
            this.ServerIdPanel.SuspendLayout();
            this.DongleIdPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // GlobalTableLayoutPanel
            // 
            this.GlobalTableLayoutPanel.AutoSize = true;
            this.GlobalTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.GlobalTableLayoutPanel.ColumnCount = 1;
            this.GlobalTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.GlobalTableLayoutPanel.Controls.Add(this.ResetAdminPanel, 0, 4);
            this.GlobalTableLayoutPanel.Controls.Add(this.MaintenanceExpiryPanel, 0, 3);
            this.GlobalTableLayoutPanel.Controls.Add(this.TrialExpiryPanel, 0, 2);
            this.GlobalTableLayoutPanel.Controls.Add(this.TrialCheckBox, 0, 1);
            this.GlobalTableLayoutPanel.Controls.Add(this.TrialSummaryPanel, 0, 0);
            this.GlobalTableLayoutPanel.Controls.Add(this.ResetPasswordLifespanPanel, 0, 5);
            this.GlobalTableLayoutPanel.Controls.Add(this.ServerIdPanel, 0, 6);
            this.GlobalTableLayoutPanel.Controls.Add(this.DongleIdPanel, 0, 7);
            this.GlobalTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GlobalTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.GlobalTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.GlobalTableLayoutPanel.Name = "GlobalTableLayoutPanel";
            this.GlobalTableLayoutPanel.Padding = new System.Windows.Forms.Padding(1);
            this.GlobalTableLayoutPanel.RowCount = 8;
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.Size = new System.Drawing.Size(410, 155);
            this.GlobalTableLayoutPanel.TabIndex = 34;
            // 
            // ResetAdminPanel
            // 
            this.ResetAdminPanel.AutoSize = true;
            this.ResetAdminPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ResetAdminPanel.Controls.Add(this.ResetAdminPasswordCheckBox);
            this.ResetAdminPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResetAdminPanel.Location = new System.Drawing.Point(1, 74);
            this.ResetAdminPanel.Margin = new System.Windows.Forms.Padding(0);
            this.ResetAdminPanel.Name = "ResetAdminPanel";
            this.ResetAdminPanel.Size = new System.Drawing.Size(408, 20);
            this.ResetAdminPanel.TabIndex = 16;
            // 
            // ResetAdminPasswordCheckBox
            // 
            this.ResetAdminPasswordCheckBox.Location = new System.Drawing.Point(2, 0);
            this.ResetAdminPasswordCheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.ResetAdminPasswordCheckBox.Name = "ResetAdminPasswordCheckBox";
            this.ResetAdminPasswordCheckBox.Size = new System.Drawing.Size(174, 20);
            this.ResetAdminPasswordCheckBox.TabIndex = 4;
            this.ResetAdminPasswordCheckBox.Text = "Reset Administrator password";
            this.ResetAdminPasswordCheckBox.UseVisualStyleBackColor = true;
            this.ResetAdminPasswordCheckBox.CheckedChanged += new System.EventHandler(this.ResetAdminPasswordCheckBox_CheckedChanged);
            // 
            // MaintenanceExpiryPanel
            // 
            this.MaintenanceExpiryPanel.AutoSize = true;
            this.MaintenanceExpiryPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.MaintenanceExpiryPanel.Controls.Add(this.MainteanceExpiryLabel);
            this.MaintenanceExpiryPanel.Controls.Add(this.MaintenanceContractTimePicker);
            this.MaintenanceExpiryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MaintenanceExpiryPanel.Location = new System.Drawing.Point(1, 54);
            this.MaintenanceExpiryPanel.Margin = new System.Windows.Forms.Padding(0);
            this.MaintenanceExpiryPanel.Name = "MaintenanceExpiryPanel";
            this.MaintenanceExpiryPanel.Size = new System.Drawing.Size(408, 20);
            this.MaintenanceExpiryPanel.TabIndex = 34;
            this.MaintenanceExpiryPanel.Visible = false;
            // 
            // MainteanceExpiryLabel
            // 
            this.MainteanceExpiryLabel.Location = new System.Drawing.Point(2, 2);
            this.MainteanceExpiryLabel.Margin = new System.Windows.Forms.Padding(0);
            this.MainteanceExpiryLabel.Name = "MainteanceExpiryLabel";
            this.MainteanceExpiryLabel.Size = new System.Drawing.Size(102, 18);
            this.MainteanceExpiryLabel.TabIndex = 23;
            this.MainteanceExpiryLabel.Text = "Maintenance expiry:";
            // 
            // MaintenanceContractTimePicker
            // 
            this.MaintenanceContractTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.MaintenanceContractTimePicker.Location = new System.Drawing.Point(121, 0);
            this.MaintenanceContractTimePicker.Margin = new System.Windows.Forms.Padding(0);
            this.MaintenanceContractTimePicker.Name = "MaintenanceContractTimePicker";
            this.MaintenanceContractTimePicker.Size = new System.Drawing.Size(99, 20);
            this.MaintenanceContractTimePicker.TabIndex = 3;
            // 
            // TrialExpiryPanel
            // 
            this.TrialExpiryPanel.AutoSize = true;
            this.TrialExpiryPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TrialExpiryPanel.Controls.Add(this.TrialExpiryabel);
            this.TrialExpiryPanel.Controls.Add(this.TrialExpiryDateTimePicker);
            this.TrialExpiryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TrialExpiryPanel.Location = new System.Drawing.Point(1, 34);
            this.TrialExpiryPanel.Margin = new System.Windows.Forms.Padding(0);
            this.TrialExpiryPanel.Name = "TrialExpiryPanel";
            this.TrialExpiryPanel.Size = new System.Drawing.Size(408, 20);
            this.TrialExpiryPanel.TabIndex = 34;
            this.TrialExpiryPanel.Visible = false;
            // 
            // TrialExpiryabel
            // 
            this.TrialExpiryabel.Location = new System.Drawing.Point(2, 2);
            this.TrialExpiryabel.Margin = new System.Windows.Forms.Padding(0);
            this.TrialExpiryabel.Name = "TrialExpiryabel";
            this.TrialExpiryabel.Size = new System.Drawing.Size(102, 18);
            this.TrialExpiryabel.TabIndex = 19;
            this.TrialExpiryabel.Text = "Trial expiry";
            // 
            // TrialExpiryDateTimePicker
            // 
            this.TrialExpiryDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.TrialExpiryDateTimePicker.Location = new System.Drawing.Point(121, 0);
            this.TrialExpiryDateTimePicker.Margin = new System.Windows.Forms.Padding(0);
            this.TrialExpiryDateTimePicker.Name = "TrialExpiryDateTimePicker";
            this.TrialExpiryDateTimePicker.Size = new System.Drawing.Size(99, 20);
            this.TrialExpiryDateTimePicker.TabIndex = 2;
            // 
            // TrialCheckBox
            // 
            this.TrialCheckBox.Location = new System.Drawing.Point(3, 17);
            this.TrialCheckBox.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.TrialCheckBox.Name = "TrialCheckBox";
            this.TrialCheckBox.Size = new System.Drawing.Size(81, 17);
            this.TrialCheckBox.TabIndex = 1;
            this.TrialCheckBox.Text = "Trial";
            this.TrialCheckBox.UseVisualStyleBackColor = true;
            this.TrialCheckBox.CheckedChanged += new System.EventHandler(this.TrialCheckBox_CheckedChanged);
            // 
            // TrialSummaryPanel
            // 
            this.TrialSummaryPanel.AutoSize = true;
            this.TrialSummaryPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TrialSummaryPanel.Controls.Add(this.TrialSummaryLabel);
            this.TrialSummaryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TrialSummaryPanel.Location = new System.Drawing.Point(1, 1);
            this.TrialSummaryPanel.Margin = new System.Windows.Forms.Padding(0);
            this.TrialSummaryPanel.Name = "TrialSummaryPanel";
            this.TrialSummaryPanel.Size = new System.Drawing.Size(408, 16);
            this.TrialSummaryPanel.TabIndex = 15;
            this.TrialSummaryPanel.Visible = false;
            // 
            // TrialSummaryLabel
            // 
            this.TrialSummaryLabel.AutoSize = true;
            this.TrialSummaryLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TrialSummaryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TrialSummaryLabel.ForeColor = System.Drawing.Color.Firebrick;
            this.TrialSummaryLabel.Location = new System.Drawing.Point(0, 0);
            this.TrialSummaryLabel.Margin = new System.Windows.Forms.Padding(0);
            this.TrialSummaryLabel.Name = "TrialSummaryLabel";
            this.TrialSummaryLabel.Size = new System.Drawing.Size(310, 16);
            this.TrialSummaryLabel.TabIndex = 0;
            this.TrialSummaryLabel.Text = "Trial licence. Licence expires on 30/12/2009";
            // 
            // ResetPasswordLifespanPanel
            // 
            this.ResetPasswordLifespanPanel.AutoSize = true;
            this.ResetPasswordLifespanPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ResetPasswordLifespanPanel.Controls.Add(this.ResetPasswordDateTimePicker);
            this.ResetPasswordLifespanPanel.Controls.Add(this.ResetPasswordExpiryLabel);
            this.ResetPasswordLifespanPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResetPasswordLifespanPanel.Location = new System.Drawing.Point(1, 94);
            this.ResetPasswordLifespanPanel.Margin = new System.Windows.Forms.Padding(0);
            this.ResetPasswordLifespanPanel.Name = "ResetPasswordLifespanPanel";
            this.ResetPasswordLifespanPanel.Size = new System.Drawing.Size(408, 20);
            this.ResetPasswordLifespanPanel.TabIndex = 36;
            this.ResetPasswordLifespanPanel.Visible = false;
            // 
            // ResetPasswordDateTimePicker
            // 
            this.ResetPasswordDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.ResetPasswordDateTimePicker.Location = new System.Drawing.Point(121, 0);
            this.ResetPasswordDateTimePicker.Margin = new System.Windows.Forms.Padding(0);
            this.ResetPasswordDateTimePicker.Name = "ResetPasswordDateTimePicker";
            this.ResetPasswordDateTimePicker.Size = new System.Drawing.Size(97, 20);
            this.ResetPasswordDateTimePicker.TabIndex = 5;
            // 
            // ResetPasswordExpiryLabel
            // 
            this.ResetPasswordExpiryLabel.Location = new System.Drawing.Point(2, 2);
            this.ResetPasswordExpiryLabel.Margin = new System.Windows.Forms.Padding(0);
            this.ResetPasswordExpiryLabel.Name = "ResetPasswordExpiryLabel";
            this.ResetPasswordExpiryLabel.Size = new System.Drawing.Size(116, 15);
            this.ResetPasswordExpiryLabel.TabIndex = 0;
            this.ResetPasswordExpiryLabel.Text = "Reset password expiry:";
            // 
            // ServerIdPanel
            // 
            this.ServerIdPanel.AutoSize = true;
            this.ServerIdPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ServerIdPanel.Controls.Add(this.ServerIdValueLabel);
            this.ServerIdPanel.Controls.Add(this.ServerIdLabel);
            this.ServerIdPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ServerIdPanel.Location = new System.Drawing.Point(1, 114);
            this.ServerIdPanel.Margin = new System.Windows.Forms.Padding(0);
            this.ServerIdPanel.Name = "ServerIdPanel";
            this.ServerIdPanel.Size = new System.Drawing.Size(408, 20);
            this.ServerIdPanel.TabIndex = 37;
            this.ServerIdPanel.Visible = false;
            // 
            // ServerIdValueLabel
            // 
            this.ServerIdValueLabel.AutoSize = true;
            this.ServerIdValueLabel.Location = new System.Drawing.Point(63, 2);
            this.ServerIdValueLabel.Margin = new System.Windows.Forms.Padding(0);
            this.ServerIdValueLabel.Name = "ServerIdValueLabel";
            this.ServerIdValueLabel.Size = new System.Drawing.Size(37, 13);
            this.ServerIdValueLabel.TabIndex = 1;
            this.ServerIdValueLabel.Text = "00000";
            // 
            // ServerIdLabel
            // 
            this.ServerIdLabel.Location = new System.Drawing.Point(2, 2);
            this.ServerIdLabel.Margin = new System.Windows.Forms.Padding(0);
            this.ServerIdLabel.Name = "ServerIdLabel";
            this.ServerIdLabel.Size = new System.Drawing.Size(55, 18);
            this.ServerIdLabel.TabIndex = 0;
            this.ServerIdLabel.Text = "Server ID:";
            // 
            // DongleIdPanel
            // 
            this.DongleIdPanel.AutoSize = true;
            this.DongleIdPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DongleIdPanel.Controls.Add(this.DongleIdValueLabel);
            this.DongleIdPanel.Controls.Add(this.DongleIdLabel);
            this.DongleIdPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DongleIdPanel.Location = new System.Drawing.Point(1, 134);
            this.DongleIdPanel.Margin = new System.Windows.Forms.Padding(0);
            this.DongleIdPanel.Name = "DongleIdPanel";
            this.DongleIdPanel.Size = new System.Drawing.Size(408, 20);
            this.DongleIdPanel.TabIndex = 38;
            this.DongleIdPanel.Visible = false;
            // 
            // DongleIdValueLabel
            // 
            this.DongleIdValueLabel.AutoSize = true;
            this.DongleIdValueLabel.Location = new System.Drawing.Point(63, 2);
            this.DongleIdValueLabel.Name = "DongleIdValueLabel";
            this.DongleIdValueLabel.Size = new System.Drawing.Size(37, 13);
            this.DongleIdValueLabel.TabIndex = 1;
            this.DongleIdValueLabel.Text = "00000";
            // 
            // DongleIdLabel
            // 
            this.DongleIdLabel.Location = new System.Drawing.Point(2, 2);
            this.DongleIdLabel.Margin = new System.Windows.Forms.Padding(0);
            this.DongleIdLabel.Name = "DongleIdLabel";
            this.DongleIdLabel.Size = new System.Drawing.Size(58, 18);
            this.DongleIdLabel.TabIndex = 0;
            this.DongleIdLabel.Text = "Dongle ID:";
            // 
            // GlobalLicenceSettingsUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GlobalTableLayoutPanel);
            this.Name = "GlobalLicenceSettingsUC";
            this.Size = new System.Drawing.Size(410, 155);
            this.GlobalTableLayoutPanel.ResumeLayout(false);
            this.GlobalTableLayoutPanel.PerformLayout();
            this.ResetAdminPanel.ResumeLayout(false);
            this.MaintenanceExpiryPanel.ResumeLayout(false);
            this.TrialExpiryPanel.ResumeLayout(false);
            this.TrialSummaryPanel.ResumeLayout(false);
            this.TrialSummaryPanel.PerformLayout();
            this.ResetPasswordLifespanPanel.ResumeLayout(false);
            this.ServerIdPanel.ResumeLayout(false);
            this.ServerIdPanel.PerformLayout();
            this.DongleIdPanel.ResumeLayout(false);
            this.DongleIdPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
