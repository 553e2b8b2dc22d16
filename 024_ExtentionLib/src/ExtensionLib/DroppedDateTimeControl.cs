/*
 * A date editor, or date and time editor, made of a DateTimePicker and a cancel button, with the
 * chosen value exposed through Result. The constructor sets Result from the incoming value and
 * subscribes to ValueChanged only after loading the picker, so that first assignment does not
 * overwrite Result. A null value is displayed as the picker's MinDate, but Result stays null until
 * the user changes the date. The button clears Result and sends an Enter keystroke.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace ExtensionLib
{
  internal class DroppedDateTimeControl : UserControl
  {
    private readonly bool _showTime;

    internal DateTime? Result { get; private set; }

    internal DroppedDateTimeControl()
    {
      InitializeComponent();
    }

    internal DroppedDateTimeControl(DateTime? value, bool showTime)
    {
      // _showTime must be set before InitializeComponent, which reads it to build the custom
      // format from the short date pattern, with or without the short time pattern.
      _showTime = showTime;
      InitializeComponent();

      Result = value;
      _picker.Value = value ?? _picker.MinDate;
      _picker.ValueChanged += onDateTimeValueChanged;
    }

    private void onBreakTime(object sender, EventArgs e)
    {
      Result = null;
      SendKeys.Send("{ENTER}");
    }

    /// <summary>
    /// The picked value is stamped as local time.
    /// </summary>
    private void onDateTimeValueChanged(object sender, EventArgs e) { Result = DateTime.SpecifyKind(_picker.Value, DateTimeKind.Local); }

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.DateTimePicker _picker;
    private System.Windows.Forms.Button _breakTimeButton;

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
      this._picker = new System.Windows.Forms.DateTimePicker();
      this._breakTimeButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // picker
      // 
      this._picker.CustomFormat = _showTime ? $"{CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern} {CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern}" : $"{CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern}";
      this._picker.Format = DateTimePickerFormat.Custom;
      this._picker.Location = new System.Drawing.Point(0, 0);
      this._picker.Name = "picker";
      this._picker.Size = new System.Drawing.Size(200, 20);
      this._picker.TabIndex = 0;
      // 
      // breakTimeButton
      // 
      this._breakTimeButton.BackgroundImage = ExtensionLib.Properties.Resources.misc_cancel;
      this._breakTimeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
      this._breakTimeButton.Location = new System.Drawing.Point(200, 0);
      this._breakTimeButton.Name = "breakTimeButton";
      this._breakTimeButton.Size = new System.Drawing.Size(25, 20);
      this._breakTimeButton.TabIndex = 1;
      this._breakTimeButton.UseVisualStyleBackColor = true;
      this._breakTimeButton.Click += new System.EventHandler(this.onBreakTime);
      // 
      // DroppedDateTimeControlEx
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this._breakTimeButton);
      this.Controls.Add(this._picker);
      this.Name = "DroppedDateTimeControlEx";
      this.Size = new System.Drawing.Size(224, 20);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
