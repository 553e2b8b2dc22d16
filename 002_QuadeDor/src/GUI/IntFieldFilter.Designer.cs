namespace QuadeDor.GUI
{
    partial class IntFieldFilter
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
            this.fieldDescriptionLabel = new System.Windows.Forms.Label();
            this.opCombo = new System.Windows.Forms.ComboBox();
            this.startSpin = new System.Windows.Forms.NumericUpDown();
            this.endSpin = new System.Windows.Forms.NumericUpDown();
            this.SuspendLayout();
            // 
            // fieldDescriptionLabel
            // 
            this.fieldDescriptionLabel.Location = new System.Drawing.Point(3, 3);
            this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
            this.fieldDescriptionLabel.Size = new System.Drawing.Size(143, 32);
            this.fieldDescriptionLabel.TabIndex = 0;
            this.fieldDescriptionLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionTextFieldName;
            this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // opCombo
            // 
            this.opCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.opCombo.FormattingEnabled = true;
            this.opCombo.Items.AddRange(new object[] {
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationEqual,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationNotEqual,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationHigher,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationHigherOrEqual,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationLower,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationLowerOrEqual,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationInRange,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationOutOfRange});
            this.opCombo.Location = new System.Drawing.Point(152, 12);
            this.opCombo.Name = "opCombo";
            this.opCombo.Size = new System.Drawing.Size(143, 20);
            this.opCombo.TabIndex = 1;
            this.opCombo.SelectedIndexChanged += new System.EventHandler(this.opComboChanged);
            // 
            // startSpin
            // 
            this.startSpin.Location = new System.Drawing.Point(3, 37);
            this.startSpin.Name = "start";
            this.startSpin.Size = new System.Drawing.Size(143, 20);
            this.startSpin.TabIndex = 2;
            this.startSpin.ValueChanged += new System.EventHandler(this.onStartSpinChanged);
            this.startSpin.Maximum = new decimal(1000000);
            this.startSpin.Minimum = decimal.Zero;
            // 
            // endSpin
            // 
            this.endSpin.Location = new System.Drawing.Point(152, 37);
            this.endSpin.Name = "end";
            this.endSpin.Size = new System.Drawing.Size(143, 20);
            this.endSpin.TabIndex = 3;
            this.endSpin.Visible = false;
            this.endSpin.Maximum = new decimal(1000000);
            this.endSpin.Minimum = decimal.Zero;
            // 
            // IntFieldFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.startSpin);
            this.Controls.Add(this.endSpin);
            this.Controls.Add(this.fieldDescriptionLabel);
            this.Controls.Add(this.opCombo);
            this.Name = "IntFieldFilter";
            this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label fieldDescriptionLabel;
        private System.Windows.Forms.ComboBox opCombo;
        private System.Windows.Forms.NumericUpDown startSpin;
        private System.Windows.Forms.NumericUpDown endSpin;
    }
}
