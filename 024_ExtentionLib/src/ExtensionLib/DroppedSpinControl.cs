/*
 * An integer spinner with a cancel button, exposing its value through Result and supporting a
 * read-only mode. In read-only mode both controls are disabled and neither handler touches Result.
 * Otherwise each spinner change copies the value into Result, and the cancel button sets Result to
 * null and runs the caller's close callback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExtensionLib
{
  internal class DroppedSpinControl : UserControl
  {
    private readonly bool _isReadonly;
    private readonly Action _closeAction;

    internal int? Result { get; private set; }

    internal DroppedSpinControl()
    {
      InitializeComponent();
    }

    internal DroppedSpinControl(int? value, Action closeAction, bool isReadonly)
    {
      InitializeComponent();

      Result = value;
      // This must be set before spin.Value is assigned, because ValueChanged is already wired by
      // InitializeComponent and its handler checks the flag.
      _isReadonly = isReadonly;

      this._closeAction = closeAction;

      // Null is displayed as 0. Since 0 is the spinner's starting value, no change event fires and
      // Result stays null. A value of 5 fires the event and writes 5 back. A value outside 0 to
      // int.MaxValue makes this assignment throw.
      this.spin.Value = (decimal)(value ?? 0);

      if (isReadonly)
      {
        spin.Enabled = breakButton.Enabled = false;
      }
      else
      {
        // Selects the whole number so the first keystroke replaces it.
        spin.Select(0, spin.Value.ToString().Length);
      }
    }

    private void onBreakTime(object sender, EventArgs e)
    {
      if (!_isReadonly)
      {
        Result = null;
        _closeAction();
      }
    }

    private void onSpinValueChanged(object sender, EventArgs e) { if (!_isReadonly) { Result = (int)spin.Value; } }

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button breakButton;
    private System.Windows.Forms.TableLayoutPanel mainLayout;
    private System.Windows.Forms.NumericUpDown spin;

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
      this.spin = new System.Windows.Forms.NumericUpDown();
      this.mainLayout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.spin)).BeginInit();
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
      this.mainLayout.Controls.Add(this.spin, 0, 0);
      this.mainLayout.Controls.Add(this.breakButton, 1, 0);
      this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
      this.mainLayout.Location = new System.Drawing.Point(0, 0);
      this.mainLayout.Margin = new System.Windows.Forms.Padding(0);
      this.mainLayout.Name = "mainLayout";
      this.mainLayout.RowCount = 1;
      this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.mainLayout.Size = new System.Drawing.Size(150, 20);
      this.mainLayout.TabIndex = 3;
      // 
      // spin
      // 
      this.spin.Dock = System.Windows.Forms.DockStyle.Fill;
      this.spin.Location = new System.Drawing.Point(0, 0);
      this.spin.Margin = new System.Windows.Forms.Padding(0);
      this.spin.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
      this.spin.Name = "spin";
      this.spin.Size = new System.Drawing.Size(130, 20);
      this.spin.TabIndex = 1;
      this.spin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.spin.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
      this.spin.ValueChanged += new System.EventHandler(this.onSpinValueChanged);
      // 
      // DroppedSpinControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.mainLayout);
      this.Name = "DroppedSpinControl";
      this.Size = new System.Drawing.Size(150, 20);
      this.Dock = DockStyle.Right;
      this.MaximumSize = new Size(200, 20);
      this.MinimumSize = new Size(100, 20);
      this.mainLayout.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.spin)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
