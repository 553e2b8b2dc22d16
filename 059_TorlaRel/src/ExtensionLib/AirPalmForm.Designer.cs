namespace ExtensionLib {
    partial class AirPalmForm {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AirPalmForm));
            this.cancelButton = new System.Windows.Forms.Button();
            this.infoLabel = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.fingerPicture = new System.Windows.Forms.PictureBox();
            this.directionPicture = new System.Windows.Forms.PictureBox();
            this.qualityLabel = new System.Windows.Forms.Label();
            this.minQualityLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnRefreshScanners = new System.Windows.Forms.Button();
            this.cbScanners = new System.Windows.Forms.ComboBox();
            this.searchPicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.directionPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(262, 528);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(110, 24);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = global::ExtensionLib.Properties.Resources.GUI_CANCEL;
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // infoLabel
            // 
            this.infoLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.infoLabel.Location = new System.Drawing.Point(-1, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(378, 50);
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = global::ExtensionLib.Properties.Resources.GUI_FF_INIT_SESSION;
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(262, 502);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(110, 24);
            this.okButton.TabIndex = 2;
            this.okButton.Text = global::ExtensionLib.Properties.Resources.GUI_OK;
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // fingerPicture
            // 
            this.fingerPicture.Image = global::ExtensionLib.Properties.Resources.reader;
            this.fingerPicture.Location = new System.Drawing.Point(-3, 53);
            this.fingerPicture.Name = "fingerPicture";
            this.fingerPicture.Size = new System.Drawing.Size(380, 420);
            this.fingerPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.fingerPicture.TabIndex = 10;
            this.fingerPicture.TabStop = false;
            // 
            // directionPicture
            // 
            this.directionPicture.BackColor = System.Drawing.Color.Transparent;
            this.directionPicture.Location = new System.Drawing.Point(212, 503);
            this.directionPicture.Name = "directionPicture";
            this.directionPicture.Size = new System.Drawing.Size(48, 48);
            this.directionPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.directionPicture.TabIndex = 11;
            this.directionPicture.TabStop = false;
            // 
            // qualityLabel
            // 
            this.qualityLabel.AutoSize = true;
            this.qualityLabel.Location = new System.Drawing.Point(4, 507);
            this.qualityLabel.Name = "qualityLabel";
            this.qualityLabel.Size = new System.Drawing.Size(104, 13);
            this.qualityLabel.TabIndex = 12;
            this.qualityLabel.Text = global::ExtensionLib.Properties.Resources.GUI_MEF_TEMPLATE_QUALITY;
            this.qualityLabel.Visible = false;
            // 
            // minQualityLabel
            // 
            this.minQualityLabel.AutoSize = true;
            this.minQualityLabel.Location = new System.Drawing.Point(4, 531);
            this.minQualityLabel.Name = "minQualityLabel";
            this.minQualityLabel.Size = new System.Drawing.Size(130, 13);
            this.minQualityLabel.TabIndex = 13;
            this.minQualityLabel.Text = global::ExtensionLib.Properties.Resources.MinQualityFrmt;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 483);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = global::ExtensionLib.Properties.Resources.GUI_SCANNER;
            // 
            // btnRefreshScanners
            // 
            this.btnRefreshScanners.Location = new System.Drawing.Point(349, 477);
            this.btnRefreshScanners.Name = "btnRefreshScanners";
            this.btnRefreshScanners.Size = new System.Drawing.Size(23, 23);
            this.btnRefreshScanners.TabIndex = 16;
            this.btnRefreshScanners.Text = "↺";
            this.btnRefreshScanners.UseVisualStyleBackColor = true;
            this.btnRefreshScanners.Click += new System.EventHandler(this.btnRefreshScanners_Click);
            // 
            // cbScanners
            // 
            this.cbScanners.FormattingEnabled = true;
            this.cbScanners.Location = new System.Drawing.Point(212, 478);
            this.cbScanners.Name = "cbScanners";
            this.cbScanners.Size = new System.Drawing.Size(133, 21);
            this.cbScanners.TabIndex = 15;
            this.cbScanners.SelectedIndexChanged += new System.EventHandler(this.cbScanners_SelectedIndexChanged);
            // 
            // searchPicture
            // 
            this.searchPicture.BackColor = System.Drawing.Color.Transparent;
            this.searchPicture.Location = new System.Drawing.Point(186, 477);
            this.searchPicture.Name = "searchPicture";
            this.searchPicture.Size = new System.Drawing.Size(23, 23);
            this.searchPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.searchPicture.TabIndex = 17;
            this.searchPicture.TabStop = false;
            // 
            // AirPalmForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(377, 561);
            this.Controls.Add(this.searchPicture);
            this.Controls.Add(this.btnRefreshScanners);
            this.Controls.Add(this.cbScanners);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.qualityLabel);
            this.Controls.Add(this.minQualityLabel);
            this.Controls.Add(this.directionPicture);
            this.Controls.Add(this.fingerPicture);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.cancelButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AirPalmForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::ExtensionLib.Properties.Resources.GUI_FF_CAPTION;
            ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.directionPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.PictureBox fingerPicture;
        private System.Windows.Forms.PictureBox directionPicture;
        private System.Windows.Forms.Label qualityLabel;
        private System.Windows.Forms.Label minQualityLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnRefreshScanners;
        private System.Windows.Forms.ComboBox cbScanners;
        private System.Windows.Forms.PictureBox searchPicture;
    }
}
