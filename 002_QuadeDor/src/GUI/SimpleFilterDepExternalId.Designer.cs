namespace QuadeDor.GUI
{
    partial class SimpleFilterDepExternalId
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._depExternalIdLabel = new System.Windows.Forms.Label();
            this._depExternalIdText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _depExternalIdLabel
            // 
            this._depExternalIdLabel.Location = new System.Drawing.Point(8, 0);
            this._depExternalIdLabel.Name = "_depExternalIdLabel";
            this._depExternalIdLabel.Size = new System.Drawing.Size(120, 23);
            this._depExternalIdLabel.TabIndex = 0;
            this._depExternalIdLabel.Text = QuadeDor.account_manager_run.Properties.Resources.GUIDepExternalID;
            this._depExternalIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _depExternalIdText
            // 
            this._depExternalIdText.Location = new System.Drawing.Point(134, 1);
            this._depExternalIdText.Name = "_depExternalIdText";
            this._depExternalIdText.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._depExternalIdText.Size = new System.Drawing.Size(188, 20);
            this._depExternalIdText.TabIndex = 1;
            this._depExternalIdText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._depExternalIdText.KeyUp += new System.Windows.Forms.KeyEventHandler(this.onCoreNameTextKeyUp);
            this._depExternalIdText.LostFocus += new System.EventHandler(this.onCoreIdTextLostFocus);
            // 
            // SimpleFilterDepExternalId
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._depExternalIdLabel);
            this.Controls.Add(this._depExternalIdText);
            this.Name = "SimpleFilterDepExternalId";
            this.Size = new System.Drawing.Size(356, 23);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _depExternalIdLabel;
        private System.Windows.Forms.TextBox _depExternalIdText;
    }
}
