namespace QuadeDor.GUI
{
  partial class LevelModifyForm
  {
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.levelNameEdit = new System.Windows.Forms.TextBox();
      this.levelNameLabel = new System.Windows.Forms.Label();
      this.presentationTab = new System.Windows.Forms.TabControl();
      this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
      this.listPage = new AM.GUI.Theme.ColorizedTabPage();
      this.alSaveButton = new AM.GUI.Theme.ColorizedButton();
      this.alCancelButton = new AM.GUI.Theme.ColorizedButton();
      this.treePage = new AM.GUI.Theme.ColorizedTabPage();
      this.presentationTab.SuspendLayout();
      this.treePage.SuspendLayout();
      this.listPage.SuspendLayout();
      this.mainLayout.SuspendLayout();
      this.SuspendLayout();
      // 
      // levelNameEdit
      // 
      this.levelNameEdit.Dock = System.Windows.Forms.DockStyle.Fill;
      this.levelNameEdit.Location = new System.Drawing.Point(111, 3);
      this.levelNameEdit.Name = "levelNameEdit";
      this.levelNameEdit.Size = new System.Drawing.Size(356, 20);
      this.levelNameEdit.TabIndex = 1;
      this.levelNameEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // levelNameLabel
      // 
      this.levelNameLabel.AutoSize = true;
      this.levelNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.levelNameLabel.Location = new System.Drawing.Point(3, 0);
      this.levelNameLabel.Name = "levelNameLabel";
      this.levelNameLabel.Size = new System.Drawing.Size(102, 26);
      this.levelNameLabel.TabIndex = 2;
      this.levelNameLabel.Text = QuadeDor.account_manager_run.Properties.Resources.Name;
      this.levelNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // presentationTab
      // 
      this.mainLayout.SetColumnSpan(this.presentationTab, 4);
      this.presentationTab.Controls.Add(this.treePage);
      this.presentationTab.Controls.Add(this.listPage);
      this.presentationTab.Dock = System.Windows.Forms.DockStyle.Fill;
      this.presentationTab.Location = new System.Drawing.Point(0, 26);
      this.presentationTab.Margin = new System.Windows.Forms.Padding(0);
      this.presentationTab.Name = "presentationTab";
      this.presentationTab.SelectedIndex = 0;
      this.presentationTab.Size = new System.Drawing.Size(670, 363);
      this.presentationTab.TabIndex = 26;
      // 
      // treePage
      // 
      this.treePage.Controls.Add(this.levelSettingsTreeControl);
      this.treePage.ImageIndex = 0;
      this.treePage.Location = new System.Drawing.Point(4, 22);
      this.treePage.Name = "treePage";
      this.treePage.Size = new System.Drawing.Size(662, 337);
      this.treePage.TabIndex = 2;
      this.treePage.Text = QuadeDor.account_manager_run.Properties.Resources.GUITreeCommon;
      this.treePage.UseVisualStyleBackColor = true;
      // 
      // levelSettingsTreeControl
      // 
      this.levelSettingsTreeControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.levelSettingsTreeControl.Location = new System.Drawing.Point(0, 0);
      this.levelSettingsTreeControl.Margin = new System.Windows.Forms.Padding(0);
      this.levelSettingsTreeControl.Name = "levelSettingsTreeControl";
      this.levelSettingsTreeControl.Size = new System.Drawing.Size(662, 337);
      this.levelSettingsTreeControl.TabIndex = 0;
      // 
      // listPage
      // 
      this.listPage.Controls.Add(this.levelSettingsListControl);
      this.listPage.ImageIndex = 1;
      this.listPage.Location = new System.Drawing.Point(4, 22);
      this.listPage.Name = "listPage";
      this.listPage.Size = new System.Drawing.Size(455, 259);
      this.listPage.TabIndex = 1;
      this.listPage.Text = QuadeDor.account_manager_run.Properties.Resources.GUIListCommon;
      this.listPage.UseVisualStyleBackColor = true;
      // 
      // levelSettingsListControl
      // 
      this.levelSettingsListControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.levelSettingsListControl.Location = new System.Drawing.Point(0, 0);
      this.levelSettingsListControl.Margin = new System.Windows.Forms.Padding(0);
      this.levelSettingsListControl.Name = "levelSettingsListControl";
      this.levelSettingsListControl.Size = new System.Drawing.Size(455, 259);
      this.levelSettingsListControl.TabIndex = 0;
      // 
      // mainLayout
      // 
      this.mainLayout.ColumnCount = 4;
      this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 108F));
      this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
      this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
      this.mainLayout.Controls.Add(this.levelNameLabel, 0, 0);
      this.mainLayout.Controls.Add(this.alSaveButton, 2, 2);
      this.mainLayout.Controls.Add(this.alCancelButton, 3, 2);
      this.mainLayout.Controls.Add(this.presentationTab, 0, 1);
      this.mainLayout.Controls.Add(this.levelNameEdit, 1, 0);
      this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
      this.mainLayout.Location = new System.Drawing.Point(0, 0);
      this.mainLayout.Name = "mainLayout";
      this.mainLayout.RowCount = 3;
      this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
      this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
      this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.mainLayout.Size = new System.Drawing.Size(670, 416);
      this.mainLayout.TabIndex = 27;
      // 
      // alSaveButton
      // 
      this.alSaveButton.Dock = System.Windows.Forms.DockStyle.Fill;
      this.alSaveButton.Location = new System.Drawing.Point(473, 392);
      this.alSaveButton.Name = "alSaveButton";
      this.alSaveButton.Size = new System.Drawing.Size(94, 21);
      this.alSaveButton.TabIndex = 16;
      this.alSaveButton.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonSave;
      this.alSaveButton.UseVisualStyleBackColor = true;
      // 
      // alCancelButton
      // 
      this.alCancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
      this.alCancelButton.ForeColor = System.Drawing.SystemColors.ControlText;
      this.alCancelButton.Location = new System.Drawing.Point(573, 392);
      this.alCancelButton.Name = "alCancelButton";
      this.alCancelButton.Size = new System.Drawing.Size(94, 21);
      this.alCancelButton.TabIndex = 15;
      this.alCancelButton.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
      this.alCancelButton.UseVisualStyleBackColor = true;
      // 
      // LevelModifyForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(670, 416);
      this.Controls.Add(this.mainLayout);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = QuadeDor.account_manager_run.Properties.Resources.level_small_icon;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "LevelModifyForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = QuadeDor.account_manager_run.Properties.Resources.GUIALModFormCaption;
      this.presentationTab.ResumeLayout(false);
      this.treePage.ResumeLayout(false);
      this.listPage.ResumeLayout(false);
      this.mainLayout.ResumeLayout(false);
      this.mainLayout.PerformLayout();
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.TextBox levelNameEdit;
    private System.Windows.Forms.Label levelNameLabel;
    private System.Windows.Forms.TableLayoutPanel mainLayout;
    private System.Windows.Forms.TabControl presentationTab;
    private AM.GUI.Theme.ColorizedTabPage listPage;
    private AM.GUI.Theme.ColorizedButton alSaveButton;
    private AM.GUI.Theme.ColorizedButton alCancelButton;
    private AM.GUI.Theme.ColorizedTabPage treePage;
    private LevelSettingsTreeControl levelSettingsTreeControl;
    private LevelSettingsListControl levelSettingsListControl;
  }
}
