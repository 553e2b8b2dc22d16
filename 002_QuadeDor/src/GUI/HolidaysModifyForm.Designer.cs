namespace QuadeDor.GUI
{
  partial class HolidaysModifyForm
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
      this.mainListView = new AM.GUI.Theme.ColorizedListView();
      this.addHolidayMenuItem = new System.Windows.Forms.MenuItem();
      this.removeHolidayMenuItem = new System.Windows.Forms.MenuItem();
      this.cancelButton = new AM.GUI.Theme.ColorizedButton();
      this.okButton = new AM.GUI.Theme.ColorizedButton();
      this.buttonsPanel = new System.Windows.Forms.Panel();
      this.buttonsPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainListView
      // 
      this.mainListView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.mainListView.GridLines = true;
      this.mainListView.Location = new System.Drawing.Point(0, 0);
      this.mainListView.Name = "mainListView";
      this.mainListView.Size = new System.Drawing.Size(234, 238);
      this.mainListView.TabIndex = 0;
      this.mainListView.UseCompatibleStateImageBehavior = false;
      this.mainListView.View = System.Windows.Forms.View.List;
      this.mainListView.ContextMenu = new System.Windows.Forms.ContextMenu(new System.Windows.Forms.MenuItem[] { this.addHolidayMenuItem, this.removeHolidayMenuItem });
      this.mainListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.onHolidayDateSelected);
      this.mainListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onItemDoubleClick);
      // 
      // addHolidayMenuItem
      // 
      this.addHolidayMenuItem.Index = 0;
      this.addHolidayMenuItem.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuAdd;
      this.addHolidayMenuItem.Click += new System.EventHandler(this.onAddHoliday);
      // 
      // removeHolidayMenuItem
      // 
      this.removeHolidayMenuItem.Index = 1;
      this.removeHolidayMenuItem.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove;
      this.removeHolidayMenuItem.Visible = false;
      this.removeHolidayMenuItem.Click += new System.EventHandler(this.onRemoveHoliday);
      // 
      // cancelButton
      // 
      this.cancelButton.Dock = System.Windows.Forms.DockStyle.Right;
      this.cancelButton.Location = new System.Drawing.Point(143, 0);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(91, 24);
      this.cancelButton.TabIndex = 1;
      this.cancelButton.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.onCancel);
      // 
      // okButton
      // 
      this.okButton.Dock = System.Windows.Forms.DockStyle.Right;
      this.okButton.Location = new System.Drawing.Point(52, 0);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(91, 24);
      this.okButton.TabIndex = 2;
      this.okButton.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonSave;
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(this.onOk);
      // 
      // buttonsPanel
      // 
      this.buttonsPanel.Controls.Add(this.okButton);
      this.buttonsPanel.Controls.Add(this.cancelButton);
      this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.buttonsPanel.Location = new System.Drawing.Point(0, 238);
      this.buttonsPanel.Name = "buttonsPanel";
      this.buttonsPanel.Size = new System.Drawing.Size(234, 24);
      this.buttonsPanel.TabIndex = 3;
      // 
      // HolidaysModifyForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(234, 262);
      this.Controls.Add(this.mainListView);
      this.Controls.Add(this.buttonsPanel);
      this.Icon = QuadeDor.account_manager_run.Properties.Resources.holidays_large_icon;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(250, 300);
      this.Name = "HolidaysModifyForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = QuadeDor.account_manager_run.Properties.Resources.GUIHolidayModFormCaption;
      this.Load += new System.EventHandler(this.onLoad);
      this.buttonsPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.ListView mainListView;
    private System.Windows.Forms.MenuItem addHolidayMenuItem;
    private System.Windows.Forms.MenuItem removeHolidayMenuItem;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Panel buttonsPanel;
  }
}
