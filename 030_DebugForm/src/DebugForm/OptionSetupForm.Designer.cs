namespace DebugForm
{
    partial class OptionSetupForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button applyBtn;

        private System.Windows.Forms.Label textLabel;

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

        private System.Windows.Forms.CheckBox enableCheck;
        private System.Windows.Forms.Label ruleLabel;
        private System.Windows.Forms.TextBox textEdit;
        private System.Windows.Forms.ComboBox sourceCombo;
        private System.Windows.Forms.Label modeLabel;
        private System.Windows.Forms.ComboBox ruleCombo;
        private System.Windows.Forms.ComboBox modeCombo;
        private System.Windows.Forms.Label sourceLabel;
        private System.Windows.Forms.CheckBox invertedCheck;
        private System.Windows.Forms.Label parameterNameLabel;
        private System.Windows.Forms.TextBox parameterNameText;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.applyBtn = new System.Windows.Forms.Button();
            this.textLabel = new System.Windows.Forms.Label();
            this.enableCheck = new System.Windows.Forms.CheckBox();
            this.ruleLabel = new System.Windows.Forms.Label();
            this.textEdit = new System.Windows.Forms.TextBox();
            this.sourceCombo = new System.Windows.Forms.ComboBox();
            this.modeLabel = new System.Windows.Forms.Label();
            this.ruleCombo = new System.Windows.Forms.ComboBox();
            this.modeCombo = new System.Windows.Forms.ComboBox();
            this.sourceLabel = new System.Windows.Forms.Label();
            this.invertedCheck = new System.Windows.Forms.CheckBox();
            this.parameterNameLabel = new System.Windows.Forms.Label();
            this.parameterNameText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // applyBtn
            // 
            this.applyBtn.Location = new System.Drawing.Point(127, 183);
            this.applyBtn.Name = "applyBtn";
            this.applyBtn.Size = new System.Drawing.Size(75, 23);
            this.applyBtn.TabIndex = 1;
            this.applyBtn.Text = global::DebugForm.Properties.Resources.AllFormApply;
            this.applyBtn.UseVisualStyleBackColor = true;
            this.applyBtn.Click += new System.EventHandler(this.onApplyBtn);
            // 
            // texLabel
            // 
            this.textLabel.AutoSize = true;
            this.textLabel.Location = new System.Drawing.Point(5, 160);
            this.textLabel.Name = "texLabel";
            this.textLabel.Size = new System.Drawing.Size(28, 13);
            this.textLabel.TabIndex = 44;
            this.textLabel.Text = global::DebugForm.Properties.Resources.AllFormsText;
            // 
            // enableCheck
            // 
            this.enableCheck.Checked = true;
            this.enableCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.enableCheck.Location = new System.Drawing.Point(67, 4);
            this.enableCheck.Name = "enableCheck";
            this.enableCheck.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.enableCheck.Size = new System.Drawing.Size(135, 17);
            this.enableCheck.TabIndex = 39;
            this.enableCheck.Text = global::DebugForm.Properties.Resources.OSFormEnableCheck;
            this.enableCheck.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.enableCheck.UseVisualStyleBackColor = true;
            // 
            // ruleLabel
            // 
            this.ruleLabel.AutoSize = true;
            this.ruleLabel.Location = new System.Drawing.Point(5, 133);
            this.ruleLabel.Name = "ruleLabel";
            this.ruleLabel.Size = new System.Drawing.Size(29, 13);
            this.ruleLabel.TabIndex = 43;
            this.ruleLabel.Text = global::DebugForm.Properties.Resources.AllFormsRule;
            // 
            // textEdit
            // 
            this.textEdit.Location = new System.Drawing.Point(52, 157);
            this.textEdit.Name = "textEdit";
            this.textEdit.Size = new System.Drawing.Size(150, 20);
            this.textEdit.TabIndex = 36;
            // 
            // sourceCombo
            // 
            this.sourceCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sourceCombo.FormattingEnabled = true;
            this.sourceCombo.Location = new System.Drawing.Point(67, 50);
            this.sourceCombo.MaxDropDownItems = 3;
            this.sourceCombo.Name = "sourceCombo";
            this.sourceCombo.Size = new System.Drawing.Size(135, 21);
            this.sourceCombo.TabIndex = 38;
            // 
            // modeLabel
            // 
            this.modeLabel.AutoSize = true;
            this.modeLabel.Location = new System.Drawing.Point(5, 106);
            this.modeLabel.Name = "modeLabel";
            this.modeLabel.Size = new System.Drawing.Size(34, 13);
            this.modeLabel.TabIndex = 42;
            this.modeLabel.Text = global::DebugForm.Properties.Resources.AllFormsMode;
            // 
            // ruleCombo
            // 
            this.ruleCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ruleCombo.FormattingEnabled = true;
            this.ruleCombo.Location = new System.Drawing.Point(67, 130);
            this.ruleCombo.MaxDropDownItems = 3;
            this.ruleCombo.Name = "ruleCombo";
            this.ruleCombo.Size = new System.Drawing.Size(135, 21);
            this.ruleCombo.TabIndex = 37;
            // 
            // modeCombo
            // 
            this.modeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.modeCombo.FormattingEnabled = true;
            this.modeCombo.Location = new System.Drawing.Point(67, 103);
            this.modeCombo.MaxDropDownItems = 3;
            this.modeCombo.Name = "modeCombo";
            this.modeCombo.Size = new System.Drawing.Size(135, 21);
            this.modeCombo.TabIndex = 41;
            // 
            // sourceLabel
            // 
            this.sourceLabel.AutoSize = true;
            this.sourceLabel.Location = new System.Drawing.Point(5, 53);
            this.sourceLabel.Name = "sourceLabel";
            this.sourceLabel.Size = new System.Drawing.Size(41, 13);
            this.sourceLabel.TabIndex = 40;
            this.sourceLabel.Text = global::DebugForm.Properties.Resources.AllFormsSource;
            // 
            // invertedCheck
            // 
            this.invertedCheck.Location = new System.Drawing.Point(67, 27);
            this.invertedCheck.Name = "invertedCheck";
            this.invertedCheck.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.invertedCheck.Size = new System.Drawing.Size(135, 17);
            this.invertedCheck.TabIndex = 45;
            this.invertedCheck.Text = global::DebugForm.Properties.Resources.OSFormInvertedCheck;
            this.invertedCheck.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.invertedCheck.UseVisualStyleBackColor = true;
            // 
            // parameterNameLabel
            // 
            this.parameterNameLabel.AutoSize = true;
            this.parameterNameLabel.Location = new System.Drawing.Point(5, 80);
            this.parameterNameLabel.Name = "parameterNameLabel";
            this.parameterNameLabel.Size = new System.Drawing.Size(55, 13);
            this.parameterNameLabel.TabIndex = 47;
            this.parameterNameLabel.Text = global::DebugForm.Properties.Resources.OSFormParameterLabel;
            // 
            // parameterNameText
            // 
            this.parameterNameText.Location = new System.Drawing.Point(67, 77);
            this.parameterNameText.Name = "parameterNameText";
            this.parameterNameText.Size = new System.Drawing.Size(135, 20);
            this.parameterNameText.TabIndex = 46;
            // 
            // OptionSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.ClientSize = new System.Drawing.Size(206, 212);
            this.Controls.Add(this.parameterNameLabel);
            this.Controls.Add(this.parameterNameText);
            this.Controls.Add(this.invertedCheck);
            this.Controls.Add(this.textLabel);
            this.Controls.Add(this.enableCheck);
            this.Controls.Add(this.ruleLabel);
            this.Controls.Add(this.textEdit);
            this.Controls.Add(this.sourceCombo);
            this.Controls.Add(this.modeLabel);
            this.Controls.Add(this.ruleCombo);
            this.Controls.Add(this.modeCombo);
            this.Controls.Add(this.sourceLabel);
            this.Controls.Add(this.applyBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "OptionSetupForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = global::DebugForm.Properties.Resources.OSFormCaption;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
