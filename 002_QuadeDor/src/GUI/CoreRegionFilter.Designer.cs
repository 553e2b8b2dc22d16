namespace QuadeDor.GUI {
    partial class CoreRegionFilter {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
		private  System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label fieldRegionLabel;
		private System.Windows.Forms.ComboBox regionCombo;
		private System.Windows.Forms.ComboBox modeCombo;
		private System.Windows.Forms.ComboBox operatorCombo;
        private System.Windows.Forms.NumericUpDown spanEdit;
        private System.Windows.Forms.Label locationDescriptionLabel;
        private System.Windows.Forms.ComboBox logicInverseCombo;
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

        #region Код, автоматически созданный конструктором

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent() {
			this.fieldRegionLabel = new System.Windows.Forms.Label();
			this.regionCombo = new System.Windows.Forms.ComboBox();
			this.modeCombo = new System.Windows.Forms.ComboBox();
			this.operatorCombo = new System.Windows.Forms.ComboBox();
            this.spanEdit = new System.Windows.Forms.NumericUpDown();
            this.locationDescriptionLabel = new System.Windows.Forms.Label();
            this.logicInverseCombo = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.spanEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // fieldRegionLabel
            // 
            this.fieldRegionLabel.Location = new System.Drawing.Point(2, 26);
            this.fieldRegionLabel.Name = "fieldRegionLabel";
            this.fieldRegionLabel.Size = new System.Drawing.Size(75, 21);
            this.fieldRegionLabel.TabIndex = 2;
            this.fieldRegionLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.RegionCaption;
            this.fieldRegionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // regionCombo
            // 
            this.regionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.regionCombo.FormattingEnabled = true;
            this.regionCombo.Location = new System.Drawing.Point(78, 26);
            this.regionCombo.Name = "regionCombo";
            this.regionCombo.Size = new System.Drawing.Size(220, 21);
            this.regionCombo.TabIndex = 0;
            // 
            // modeCombo
            // 
            this.modeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.modeCombo.FormattingEnabled = true;
            this.modeCombo.Items.AddRange(new object[] {
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionRegionMinutes,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionRegionHours,
            global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionRegionDays});
            this.modeCombo.Location = new System.Drawing.Point(120, 50);
            this.modeCombo.Name = "modeCombo";
            this.modeCombo.Size = new System.Drawing.Size(116, 21);
            this.modeCombo.TabIndex = 5;
			// 
			// operatorCombo
            // 
            this.operatorCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.operatorCombo.FormattingEnabled = true;
            this.operatorCombo.Items.AddRange(new object[] {
                        global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationEqual,
                        global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationNotEqual,
                        global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationHigher,
                        global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationHigherOrEqual,
                        global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationLower,
                        global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionOperationLowerOrEqual});
			this.operatorCombo.Location = new System.Drawing.Point(2, 50);
			this.operatorCombo.Name = "operatorCombo";
            this.operatorCombo.Size = new System.Drawing.Size(116, 21);
			this.operatorCombo.TabIndex = 7;
            // 
            // spanEdit
            // 
            this.spanEdit.Location = new System.Drawing.Point(239, 51);
            this.spanEdit.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
            this.spanEdit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spanEdit.Name = "spanEdit";
            this.spanEdit.Size = new System.Drawing.Size(59, 20);
            this.spanEdit.TabIndex = 10;
            this.spanEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.spanEdit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // locationDescriptionLabel
            // 
            this.locationDescriptionLabel.Location = new System.Drawing.Point(0, 2);
            this.locationDescriptionLabel.Name = "locationDescriptionLabel";
            this.locationDescriptionLabel.Size = new System.Drawing.Size(159, 21);
            this.locationDescriptionLabel.TabIndex = 11;
            this.locationDescriptionLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionRegionText;
            this.locationDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // logicInverseCombo
            // 
            this.logicInverseCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.logicInverseCombo.FormattingEnabled = true;
            this.logicInverseCombo.Items.AddRange(new object[] {
                        global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionRegionAbsence,
                        global::QuadeDor.account_manager_run.Properties.Resources.GUIExpressionRegionPresence});
            this.logicInverseCombo.Location = new System.Drawing.Point(165, 2);
            this.logicInverseCombo.Name = "logicInverseCombo";
            this.logicInverseCombo.Size = new System.Drawing.Size(133, 21);
            this.logicInverseCombo.TabIndex = 12;
            // 
            // CoreRegionFilter
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.logicInverseCombo);
            this.Controls.Add(this.locationDescriptionLabel);
            this.Controls.Add(this.spanEdit);
            this.Controls.Add(this.operatorCombo);
            this.Controls.Add(this.modeCombo);
            this.Controls.Add(this.fieldRegionLabel);
            this.Controls.Add(this.regionCombo);
            this.Name = "CoreRegionFilter";
            this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            ((System.ComponentModel.ISupportInitialize)(this.spanEdit)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
