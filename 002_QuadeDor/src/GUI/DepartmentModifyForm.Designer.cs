namespace QuadeDor.GUI
{
    partial class DepartmentModifyForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TextBox depNameEdit;
        private System.Windows.Forms.Label depNameLabel;

        private System.Windows.Forms.Label externalIDLabel;
        private System.Windows.Forms.TextBox externalIDText;

        private System.Windows.Forms.ComboBox depTypeCombo;
        private System.Windows.Forms.Label depTypeLabel;
               
        private System.Windows.Forms.TableLayoutPanel paramsLayout;        

        private AM.GUI.Theme.ColorizedButton depSaveButton;
        private AM.GUI.Theme.ColorizedButton depCancelButton;

        #region W_TIME

        private GUI.Worktime.ModifySchedulesControl schedulesControl;

        #endregion

        #region TAB_CTRL

        private System.Windows.Forms.TabControl mainTab;
        private AM.GUI.Theme.ColorizedTabPage levelsPage;
        private QuadeDor.GUI.DepLevelsSetupControl levelsControl;
        private AM.GUI.Theme.ColorizedTabPage worktimePage;

        #endregion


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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.depNameEdit = new System.Windows.Forms.TextBox();
            this.depNameLabel = new System.Windows.Forms.Label();
            this.depCancelButton = new AM.GUI.Theme.ColorizedButton();
            this.depSaveButton = new AM.GUI.Theme.ColorizedButton();
            this.externalIDLabel = new System.Windows.Forms.Label();
            this.externalIDText = new System.Windows.Forms.TextBox();
            this.depTypeCombo = new System.Windows.Forms.ComboBox();
            this.depTypeLabel = new System.Windows.Forms.Label();
            this.paramsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.levelsControl = new QuadeDor.GUI.DepLevelsSetupControl();
            this.mainTab = new System.Windows.Forms.TabControl();
            this.levelsPage = new AM.GUI.Theme.ColorizedTabPage();
            this.worktimePage = new AM.GUI.Theme.ColorizedTabPage();
            this.paramsLayout.SuspendLayout();
            this.mainTab.SuspendLayout();
            this.levelsPage.SuspendLayout();
            this.worktimePage.SuspendLayout();
            this.SuspendLayout();
            // 
            // depNameEdit
            // 
            this.depNameEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.depNameEdit.Location = new System.Drawing.Point(153, 3);
            this.depNameEdit.Name = "depNameEdit";
            this.depNameEdit.Size = new System.Drawing.Size(222, 20);
            this.depNameEdit.TabIndex = 1;
            this.depNameEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // depNameLabel
            // 
            this.depNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.depNameLabel.Location = new System.Drawing.Point(3, 0);
            this.depNameLabel.Name = "depNameLabel";
            this.depNameLabel.Size = new System.Drawing.Size(144, 25);
            this.depNameLabel.TabIndex = 2;
            this.depNameLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.Name;
            this.depNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // depCancelButton
            // 
            this.depCancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.depCancelButton.Location = new System.Drawing.Point(308, 321);
            this.depCancelButton.Name = "depCancelButton";
            this.depCancelButton.Size = new System.Drawing.Size(75, 23);
            this.depCancelButton.TabIndex = 15;
            this.depCancelButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
            this.depCancelButton.UseVisualStyleBackColor = true;
            // 
            // depSaveButton
            // 
            this.depSaveButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.depSaveButton.Location = new System.Drawing.Point(227, 321);
            this.depSaveButton.Name = "depSaveButton";
            this.depSaveButton.Size = new System.Drawing.Size(75, 23);
            this.depSaveButton.TabIndex = 16;
            this.depSaveButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonSave;
            this.depSaveButton.UseVisualStyleBackColor = true;
            // 
            // externalIDLabel
            // 
            this.externalIDLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.externalIDLabel.Location = new System.Drawing.Point(3, 25);
            this.externalIDLabel.Name = "externalIDLabel";
            this.externalIDLabel.Size = new System.Drawing.Size(144, 25);
            this.externalIDLabel.TabIndex = 9;
            this.externalIDLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIDepExternalID;
            this.externalIDLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // externalIDText
            // 
            this.externalIDText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.externalIDText.Location = new System.Drawing.Point(153, 28);
            this.externalIDText.Name = "externalIDText";
            this.externalIDText.Size = new System.Drawing.Size(222, 20);
            this.externalIDText.TabIndex = 8;
            this.externalIDText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // depTypeCombo
            // 
            this.depTypeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.depTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.depTypeCombo.FormattingEnabled = true;
            this.depTypeCombo.Location = new System.Drawing.Point(153, 53);
            this.depTypeCombo.Name = "depTypeCombo";
            this.depTypeCombo.Size = new System.Drawing.Size(222, 21);
            this.depTypeCombo.TabIndex = 11;
            // 
            // depTypeLabel
            // 
            this.depTypeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.depTypeLabel.Location = new System.Drawing.Point(3, 50);
            this.depTypeLabel.Name = "depTypeLabel";
            this.depTypeLabel.Size = new System.Drawing.Size(144, 26);
            this.depTypeLabel.TabIndex = 10;
            this.depTypeLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIDepType;
            this.depTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // paramsLayout
            // 
            this.paramsLayout.ColumnCount = 2;
            this.paramsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.paramsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.paramsLayout.Controls.Add(this.depNameLabel, 0, 0);
            this.paramsLayout.Controls.Add(this.depTypeCombo, 1, 2);
            this.paramsLayout.Controls.Add(this.externalIDLabel, 0, 1);
            this.paramsLayout.Controls.Add(this.depTypeLabel, 0, 2);
            this.paramsLayout.Controls.Add(this.externalIDText, 1, 1);
            this.paramsLayout.Controls.Add(this.depNameEdit, 1, 0);
            this.paramsLayout.Location = new System.Drawing.Point(5, 4);
            this.paramsLayout.Name = "paramsLayout";
            this.paramsLayout.RowCount = 3;
            this.paramsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.paramsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.paramsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.paramsLayout.Size = new System.Drawing.Size(378, 76);
            this.paramsLayout.TabIndex = 17;
            // 
            // schedulesControl
            // 
            this.schedulesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schedulesControl.Location = new System.Drawing.Point(0, 0);
            this.schedulesControl.Margin = new System.Windows.Forms.Padding(0);
            this.schedulesControl.Name = "schedulesControl";
            this.schedulesControl.Size = new System.Drawing.Size(372, 200);
            this.schedulesControl.TabIndex = 18;
            // 
            // mainTab
            // 
            this.mainTab.Controls.Add(this.levelsPage);
            this.mainTab.Controls.Add(this.worktimePage);
            this.mainTab.ImageList = new System.Windows.Forms.ImageList();
            this.mainTab.ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.mainTab.ImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.mainTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_small_icon);
            this.mainTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.wt_schedule_small_icon);
            this.mainTab.Location = new System.Drawing.Point(3, 86);
            this.mainTab.Name = "mainTab";
            this.mainTab.Padding = new System.Drawing.Point(0);
            this.mainTab.SelectedIndex = 0;
            this.mainTab.Size = new System.Drawing.Size(384, 229);
            this.mainTab.TabIndex = 19;
            // 
            // levelsPage
            // 
            this.levelsPage.Controls.Add(this.levelsControl);
            this.levelsPage.ImageIndex = 0;
            this.levelsPage.Location = new System.Drawing.Point(4, 22);
            this.levelsPage.Name = "levelsPage";
            this.levelsPage.Padding = new System.Windows.Forms.Padding(0);
            this.levelsPage.Size = new System.Drawing.Size(376, 203);
            this.levelsPage.TabIndex = 0;
            this.levelsPage.Text = global::QuadeDor.account_manager_run.Properties.Resources.AccessLevelsCaption;
            this.levelsPage.UseVisualStyleBackColor = true;
            // 
            // worktimePage
            // 
            this.worktimePage.Controls.Add(this.schedulesControl);
            this.worktimePage.ImageIndex = 1;
            this.worktimePage.Location = new System.Drawing.Point(4, 22);
            this.worktimePage.Name = "worktimePage";
            this.worktimePage.Padding = new System.Windows.Forms.Padding(0);
            this.worktimePage.Size = new System.Drawing.Size(376, 203);
            this.worktimePage.TabIndex = 1;
            this.worktimePage.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTSchedulesCaption;
            this.worktimePage.UseVisualStyleBackColor = true;
            // 
            // levelsControl
            // 
            this.levelsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.levelsControl.Location = new System.Drawing.Point(3, 3);
            this.levelsControl.Margin = new System.Windows.Forms.Padding(0);
            this.levelsControl.Name = "levelsControl";
            this.levelsControl.Size = new System.Drawing.Size(370, 197);
            this.levelsControl.TabIndex = 7;
            // 
            // DepartmentModifyForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(388, 351);
            this.Controls.Add(this.mainTab);
            this.Controls.Add(this.paramsLayout);
            this.Controls.Add(this.depSaveButton);
            this.Controls.Add(this.depCancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DepartmentModifyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.paramsLayout.ResumeLayout(false);
            this.paramsLayout.PerformLayout();
            this.mainTab.ResumeLayout(false);
            this.levelsPage.ResumeLayout(false);
            this.worktimePage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
