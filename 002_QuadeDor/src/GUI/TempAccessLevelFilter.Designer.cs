namespace QuadeDor.GUI {
    partial class TempAccessLevelFilter {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent() {
            this.alCombo = new System.Windows.Forms.ComboBox();
            this.fieldDescriptionLabel = new System.Windows.Forms.Label();
            this.levelSearchButton = new AM.GUI.Theme.ColorizedButton();
            this.endPicker = new System.Windows.Forms.DateTimePicker();
            this.startPicker = new System.Windows.Forms.DateTimePicker();
            this.opCombo = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // alCombo
            // 
            this.alCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.alCombo.FormattingEnabled = true;
            this.alCombo.Location = new System.Drawing.Point(6, 48);
            this.alCombo.Name = "alCombo";
            this.alCombo.Size = new System.Drawing.Size(259, 21);
            this.alCombo.TabIndex = 0;
            // 
            // fieldDescriptionLabel
            // 
            this.fieldDescriptionLabel.Location = new System.Drawing.Point(6, 1);
            this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
            this.fieldDescriptionLabel.Size = new System.Drawing.Size(139, 20);
            this.fieldDescriptionLabel.TabIndex = 2;
            this.fieldDescriptionLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionALSearchTempShort;
            this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // levelSearchButton
            // 
            this.levelSearchButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
            this.levelSearchButton.Location = new System.Drawing.Point(271, 47);
            this.levelSearchButton.Name = "levelSearchButton";
            this.levelSearchButton.Size = new System.Drawing.Size(23, 23);
            this.levelSearchButton.TabIndex = 5;
            this.levelSearchButton.UseVisualStyleBackColor = true;
            this.levelSearchButton.Click += new System.EventHandler(this.onBrowseLevel);
            // 
            // endPicker
            // 
            this.endPicker.CustomFormat = Utils.GetDateTimeFormat();
            this.endPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.endPicker.Location = new System.Drawing.Point(151, 24);
            this.endPicker.Name = "endPicker";
            this.endPicker.Size = new System.Drawing.Size(143, 20);
            this.endPicker.TabIndex = 7;
            this.endPicker.Visible = false;
            // 
            // startPicker
            // 
            this.startPicker.CustomFormat = Utils.GetDateTimeFormat();
            this.startPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startPicker.Location = new System.Drawing.Point(151, 1);
            this.startPicker.Name = "startPicker";
            this.startPicker.Size = new System.Drawing.Size(143, 20);
            this.startPicker.TabIndex = 6;
            this.startPicker.ValueChanged += new System.EventHandler(this.onStartPickerChanged);
            // 
            // opCombo
            // 
            this.opCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.opCombo.FormattingEnabled = true;
            this.opCombo.Items.AddRange(new object[] {
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOpALActivationDate,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOpALActiveOnThisDay,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOpALActiveWholeInterval,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOpALActiveInThisInterval});
            this.opCombo.Location = new System.Drawing.Point(6, 23);
            this.opCombo.Name = "opCombo";
            this.opCombo.Size = new System.Drawing.Size(139, 21);
            this.opCombo.TabIndex = 10;
            this.opCombo.SelectedIndexChanged += new System.EventHandler(this.opComboChanged);
            // 
            // TempAccessLevelFilter
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.opCombo);
            this.Controls.Add(this.endPicker);
            this.Controls.Add(this.startPicker);
            this.Controls.Add(this.levelSearchButton);
            this.Controls.Add(this.fieldDescriptionLabel);
            this.Controls.Add(this.alCombo);
            this.Name = "TempAccessLevelFilter";
            this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox alCombo;
        private System.Windows.Forms.Label fieldDescriptionLabel;
        private System.Windows.Forms.Button levelSearchButton;
        private System.Windows.Forms.DateTimePicker endPicker;
        private System.Windows.Forms.DateTimePicker startPicker;
        private System.Windows.Forms.ComboBox opCombo;
    }
}
