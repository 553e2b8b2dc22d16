namespace QuadeDor.GUI
{
  partial class DateSelectionForm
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
      this.monthCalendar = new System.Windows.Forms.MonthCalendar();
      this.cancelButton = new AM.GUI.Theme.ColorizedButton();
      this.okButton = new AM.GUI.Theme.ColorizedButton();
      this.SuspendLayout();
      // 
      // monthCalendar
      // 
      this.monthCalendar.Location = new System.Drawing.Point(0, 0);
      this.monthCalendar.MaxSelectionCount = 1;
      this.monthCalendar.Name = "monthCalendar";
      this.monthCalendar.TabIndex = 1;
      this.monthCalendar.DateChanged += new System.Windows.Forms.DateRangeEventHandler(this.onDateChanged);
      // 
      // cancelButton
      // 
      this.cancelButton.Location = new System.Drawing.Point(85, 162);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(75, 23);
      this.cancelButton.TabIndex = 2;
      this.cancelButton.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new System.EventHandler(this.onCancel);
      // 
      // okButton
      // 
      this.okButton.Location = new System.Drawing.Point(4, 162);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(75, 23);
      this.okButton.TabIndex = 3;
      this.okButton.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonOK;
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new System.EventHandler(this.onOk);
      // 
      // DateSelectionForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(229, 186);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.monthCalendar);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "DateSelectionForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "DateSelectionForm";
      this.Load += new System.EventHandler(this.onLoad);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.MonthCalendar monthCalendar;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Button okButton;
  }
}
