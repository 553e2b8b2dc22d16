namespace QuadeDor.GUI
{
    partial class SimpleFilterDepAccessLevel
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
            this._depLevelLabel = new System.Windows.Forms.Label();
            this._depLevelCombo = new System.Windows.Forms.ComboBox();
            this._depLevelSearchButton = new AM.GUI.Theme.ColorizedButton();
            this.SuspendLayout();
            // 
            // _depLevelLabel
            // 
            this._depLevelLabel.Location = new System.Drawing.Point(8, 0);
            this._depLevelLabel.Name = "_depLevelLabel";
            this._depLevelLabel.Size = new System.Drawing.Size(120, 23);
            this._depLevelLabel.TabIndex = 0;
            this._depLevelLabel.Text = QuadeDor.account_manager_run.Properties.Resources.AccessLevelCaption;
            this._depLevelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _depLevelCombo
            // 
            this._depLevelCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._depLevelCombo.FormattingEnabled = true;
            this._depLevelCombo.Location = new System.Drawing.Point(134, 1);
            this._depLevelCombo.Name = "_depLevelCombo";
            this._depLevelCombo.Size = new System.Drawing.Size(188, 21);
            this._depLevelCombo.TabIndex = 1;
            this._depLevelCombo.SelectedValueChanged += new System.EventHandler(this.onDepLevelComboSelectedValueChanged);
            // 
            // _depLevelSearchButton
            // 
            this._depLevelSearchButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
            this._depLevelSearchButton.Location = new System.Drawing.Point(328, 0);
            this._depLevelSearchButton.Name = "_depLevelSearchButton";
            this._depLevelSearchButton.Size = new System.Drawing.Size(23, 23);
            this._depLevelSearchButton.TabIndex = 2;
            this._depLevelSearchButton.UseVisualStyleBackColor = true;
            this._depLevelSearchButton.Click += new System.EventHandler(this.onDepLevelSearchButtonClick);
            // 
            // SimpleFilterDepAccessLevel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._depLevelLabel);
            this.Controls.Add(this._depLevelCombo);
            this.Controls.Add(this._depLevelSearchButton);
            this.Name = "SimpleFilterDepAccessLevel";
            this.Size = new System.Drawing.Size(356, 23);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _depLevelLabel;
        private System.Windows.Forms.ComboBox _depLevelCombo;
        private System.Windows.Forms.Button _depLevelSearchButton;
    }
}
