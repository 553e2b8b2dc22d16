using QuadeDor.GUI;
using AM;
using AM;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    partial class CustomValuesFieldFilter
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.fieldDescriptionLabel = new System.Windows.Forms.Label();
            this.bitCheck = new System.Windows.Forms.CheckBox();
            this.valuesCombo = new System.Windows.Forms.ComboBox();
            this.valuesLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // fieldDescriptionLabel
            // 
            this.fieldDescriptionLabel.Location = new System.Drawing.Point(3, 2);
            this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
            this.fieldDescriptionLabel.Size = new System.Drawing.Size(157, 18);
            this.fieldDescriptionLabel.TabIndex = 2;
            this.fieldDescriptionLabel.Text = Properties.Resources.GUIExpressionTextFieldName;
            this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bitCheck
            // 
            this.bitCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bitCheck.Location = new System.Drawing.Point(166, 3);
            this.bitCheck.Name = "bitCheck";
            this.bitCheck.Size = new System.Drawing.Size(131, 17);
            this.bitCheck.TabIndex = 4;
            this.bitCheck.Text = Properties.Resources.GUIExpressionInvert;
            this.bitCheck.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bitCheck.UseVisualStyleBackColor = true;
            // 
            // valuesCombo
            // 
            this.valuesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.valuesCombo.FormattingEnabled = true;
            this.valuesCombo.Location = new System.Drawing.Point(105, 26);
            this.valuesCombo.Name = "valuesCombo";
            this.valuesCombo.Size = new System.Drawing.Size(192, 21);
            this.valuesCombo.TabIndex = 5;
            // 
            // valuesLabel
            // 
            this.valuesLabel.Location = new System.Drawing.Point(6, 26);
            this.valuesLabel.Name = "valuesLabel";
            this.valuesLabel.Size = new System.Drawing.Size(97, 20);
            this.valuesLabel.TabIndex = 6;
            this.valuesLabel.Text = Properties.Resources.GuiExpressionValue;
            this.valuesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CustomValuesFieldFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.valuesLabel);
            this.Controls.Add(this.valuesCombo);
            this.Controls.Add(this.bitCheck);
            this.Controls.Add(this.fieldDescriptionLabel);
            this.Name = "CustomValuesFieldFilter";
            this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Label fieldDescriptionLabel;
        private System.Windows.Forms.CheckBox bitCheck;
        private System.Windows.Forms.ComboBox valuesCombo;
        private System.Windows.Forms.Label valuesLabel;
    }
    partial class CoreFieldFilter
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.opCombo = new System.Windows.Forms.ComboBox();
            this.expressionText = new System.Windows.Forms.TextBox();
            this.fieldDescriptionLabel = new System.Windows.Forms.Label();
            this.checkRegister = new System.Windows.Forms.CheckBox();
            this.invertCheck = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // opCombo
            // 
            this.opCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.opCombo.FormattingEnabled = true;
            this.opCombo.Items.AddRange(new object[] {
            Properties.Resources.GUIExpressionOperationEqual,
            Properties.Resources.GUIExpressionOperationContains,
            Properties.Resources.GUIExpressionOperationStartsWith,
            Properties.Resources.GUIExpressionOperationEndsWith});
            this.opCombo.Location = new System.Drawing.Point(3, 24);
            this.opCombo.Name = "opCombo";
            this.opCombo.Size = new System.Drawing.Size(157, 21);
            this.opCombo.TabIndex = 0;
            this.opCombo.SelectedIndexChanged += new System.EventHandler(this.onOpComboChanged);
            // 
            // expressionText
            // 
            this.expressionText.Location = new System.Drawing.Point(3, 50);
            this.expressionText.Name = "expressionText";
            this.expressionText.Size = new System.Drawing.Size(294, 20);
            this.expressionText.TabIndex = 1;
            this.expressionText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.expressionText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.onExpressionTextKeyPress);
            // 
            // fieldDescriptionLabel
            // 
            this.fieldDescriptionLabel.Location = new System.Drawing.Point(3, 2);
            this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
            this.fieldDescriptionLabel.Size = new System.Drawing.Size(157, 18);
            this.fieldDescriptionLabel.TabIndex = 2;
            this.fieldDescriptionLabel.Text = Properties.Resources.GUIExpressionTextFieldName;
            this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // checkRegister
            // 
            this.checkRegister.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkRegister.Location = new System.Drawing.Point(173, 3);
            this.checkRegister.Name = "checkRegister";
            this.checkRegister.Size = new System.Drawing.Size(124, 17);
            this.checkRegister.TabIndex = 3;
            this.checkRegister.Text = Properties.Resources.GUIExpressionCheckCase;
            this.checkRegister.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkRegister.UseVisualStyleBackColor = true;
            // 
            // invertCheck
            // 
            this.invertCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.invertCheck.Location = new System.Drawing.Point(173, 26);
            this.invertCheck.Name = "invertCheck";
            this.invertCheck.Size = new System.Drawing.Size(124, 17);
            this.invertCheck.TabIndex = 4;
            this.invertCheck.Text = Properties.Resources.GUIExpressionInvert;
            this.invertCheck.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.invertCheck.UseVisualStyleBackColor = true;
            // 
            // CoreFieldFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.invertCheck);
            this.Controls.Add(this.checkRegister);
            this.Controls.Add(this.fieldDescriptionLabel);
            this.Controls.Add(this.expressionText);
            this.Controls.Add(this.opCombo);
            this.Name = "CoreFieldFilter";
            this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox opCombo;
        private System.Windows.Forms.TextBox expressionText;
        private System.Windows.Forms.Label fieldDescriptionLabel;
        private System.Windows.Forms.CheckBox checkRegister;
        private System.Windows.Forms.CheckBox invertCheck;
    }
    partial class DateTimeFieldFilter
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.fieldDescriptionLabel = new System.Windows.Forms.Label();
            this.opCombo = new System.Windows.Forms.ComboBox();
            this.startPicker = new System.Windows.Forms.DateTimePicker();
            this.endPicker = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // 
            // fieldDescriptionLabel
            // 
            this.fieldDescriptionLabel.Location = new System.Drawing.Point(3, 3);
            this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
            this.fieldDescriptionLabel.Size = new System.Drawing.Size(143, 32);
            this.fieldDescriptionLabel.TabIndex = 2;
            this.fieldDescriptionLabel.Text = Properties.Resources.GUIExpressionTextFieldName;
            this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // opCombo
            // 
            this.opCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.opCombo.FormattingEnabled = true;
            this.opCombo.Items.AddRange(new object[] {
            Properties.Resources.GUIExpressionOperationEqual,
            Properties.Resources.GUIExpressionOperationNotEqual,
            Properties.Resources.GUIExpressionOperationHigher,
            Properties.Resources.GUIExpressionOperationLower,
            Properties.Resources.GUIExpressionOperationInRange,
            Properties.Resources.GUIExpressionOperationOutOfRange});
            this.opCombo.Location = new System.Drawing.Point(3, 40);
            this.opCombo.Name = "opCombo";
            this.opCombo.Size = new System.Drawing.Size(145, 21);
            this.opCombo.TabIndex = 0;
            this.opCombo.SelectedIndexChanged += new System.EventHandler(this.opComboChanged);
            // 
            // startPicker
            // 
            this.startPicker.CustomFormat = Utils.GetDateTimeFormat();
            this.startPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startPicker.Location = new System.Drawing.Point(152, 15);
            this.startPicker.Name = "startPicker";
            this.startPicker.Size = new System.Drawing.Size(143, 20);
            this.startPicker.TabIndex = 3;
            this.startPicker.ValueChanged += new System.EventHandler(this.onStartPickerChanged);
            // 
            // endPicker
            // 
            this.endPicker.CustomFormat = Utils.GetDateTimeFormat();
            this.endPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.endPicker.Location = new System.Drawing.Point(152, 41);
            this.endPicker.Name = "endPicker";
            this.endPicker.Size = new System.Drawing.Size(143, 20);
            this.endPicker.TabIndex = 4;
            this.endPicker.Visible = false;
            // 
            // DateTimeFieldFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.endPicker);
            this.Controls.Add(this.startPicker);
            this.Controls.Add(this.fieldDescriptionLabel);
            this.Controls.Add(this.opCombo);
            this.Name = "DateTimeFieldFilter";
            this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label fieldDescriptionLabel;
        private System.Windows.Forms.ComboBox opCombo;
        private System.Windows.Forms.DateTimePicker startPicker;
        private System.Windows.Forms.DateTimePicker endPicker;
    }
}
