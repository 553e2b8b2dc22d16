/*
 * A masked text box with a cancel button that accepts only digits and reports its text through
 * Result. Result follows every text change, and blank or whitespace-only text is reported as null.
 * The cancel button sets Result to null and runs the caller's close callback. Any other typed
 * character is rejected by the key-press handler, which shows a tooltip under the box for five
 * seconds.
 */
using QuadeDor;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExtensionLib
{

  internal class DroppedPasswordControl : UserControl
  {
    private ToolTip _badInputToolTip;
    private readonly Action _closeAction;

    internal string Result { get; private set; }

    internal DroppedPasswordControl()
    {
      InitializeComponent();
    }

    internal DroppedPasswordControl(Action closeAction, int maxLength)
    {
      InitializeComponent();

      Result = null;
      // maxLength caps how many characters the box accepts.
      this.passText.MaxLength = maxLength;

      _closeAction = closeAction;
      // One tooltip is created here and reused for every rejected keystroke.
      _badInputToolTip = new ToolTip();
    }

    private void onBreakTime(object sender, EventArgs e)
    {
      Result = null;
      _closeAction();
    }

    private void onPassChanged(object sender, EventArgs e) { Result = string.IsNullOrWhiteSpace(passText.Text) ? null : passText.Text; }

    private void onKeyPress(object sender, KeyPressEventArgs e)
    {
      // Control characters such as Backspace must pass, or the user could not delete digits.
      // Setting Handled to true discards the character before it reaches the box.
      if (char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar))
      {
        e.Handled = false;
      }
      else
      {
        _badInputToolTip.Show("Unacceptable Character\r You can only type a number here.", passText, new Point(0, passText.Height), 5000);
        e.Handled = true;
      }
    }

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button breakButton;
    private System.Windows.Forms.TableLayoutPanel mainLayout;
    private System.Windows.Forms.TextBox passText;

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

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.breakButton = new System.Windows.Forms.Button();
      this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
      this.passText = new System.Windows.Forms.TextBox();
      this.mainLayout.SuspendLayout();
      this.SuspendLayout();
      // 
      // breakButton
      // 
      this.breakButton.BackgroundImage = ExtensionLib.Properties.Resources.misc_cancel;
      this.breakButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
      this.breakButton.Dock = System.Windows.Forms.DockStyle.Fill;
      this.breakButton.Location = new System.Drawing.Point(130, 0);
      this.breakButton.Margin = new System.Windows.Forms.Padding(0);
      this.breakButton.Name = "breakButton";
      this.breakButton.Size = new System.Drawing.Size(20, 20);
      this.breakButton.TabIndex = 2;
      this.breakButton.UseVisualStyleBackColor = true;
      this.breakButton.Click += new System.EventHandler(this.onBreakTime);
      // 
      // mainLayout
      // 
      this.mainLayout.ColumnCount = 2;
      this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.mainLayout.Controls.Add(this.breakButton, 1, 0);
      this.mainLayout.Controls.Add(this.passText, 0, 0);
      this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
      this.mainLayout.Location = new System.Drawing.Point(0, 0);
      this.mainLayout.Margin = new System.Windows.Forms.Padding(0);
      this.mainLayout.Name = "mainLayout";
      this.mainLayout.RowCount = 1;
      this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.mainLayout.Size = new System.Drawing.Size(150, 20);
      this.mainLayout.TabIndex = 3;
      // 
      // passText
      // 
      this.passText.Dock = System.Windows.Forms.DockStyle.Fill;
      this.passText.Location = new System.Drawing.Point(0, 0);
      this.passText.Margin = new System.Windows.Forms.Padding(0);
      this.passText.Name = "passText";
      this.passText.PasswordChar = '*';
      this.passText.Size = new System.Drawing.Size(130, 20);
      this.passText.TabIndex = 1;
      this.passText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.passText.UseSystemPasswordChar = true;
      this.passText.WordWrap = false;
      this.passText.TextChanged += new System.EventHandler(this.onPassChanged);
      this.passText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.onKeyPress);
      // 
      // DroppedPasswordControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.mainLayout);
      this.Name = "DroppedPasswordControl";
      this.Size = new System.Drawing.Size(150, 20);
      this.mainLayout.ResumeLayout(false);
      this.mainLayout.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

  }
}
