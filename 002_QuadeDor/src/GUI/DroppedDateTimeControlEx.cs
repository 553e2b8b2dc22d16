using System;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Edits one date/time value. Result holds the chosen value, or DateTime.MinValue once the
	/// clear button is pressed.
	/// </summary>
	internal class DroppedDateTimeControlEx : UserControl
	{
		private System.ComponentModel.IContainer components;

		DateTimePicker _picker;
		Button _breakTimeButton;

		internal DateTime Result { get; private set; }

		internal DroppedDateTimeControlEx()
		{
			InitializeComponent();
		}

		internal DroppedDateTimeControlEx(DateTime value)
		{
			InitializeComponent();
			// The picker cannot take values below its MinDate, so an earlier value shows the
			// current time instead.
			_picker.Value = (value < _picker.MinDate) ? DateTime.Now : value;
			Result = value;
		}

		#region Event handlers

		// event raised when user wants to specify 'break time' value (minimal system date)
		void onBreakTime(object sender, EventArgs e)
		{
			// DateTime.MinValue is the marker for a cleared value.
			Result = DateTime.MinValue;
			// Sends Enter to whichever window has focus, so a cleared value is committed the same
			// way as a normal Enter press.
			SendKeys.Send("{ENTER}");
		}

		// Event raised when user changed desired date/time.
		void onDateTimeValueChanged(object sender, EventArgs e)
		{
			Result = _picker.Value;
		}

		#endregion Event handlers

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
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
			_picker = new DateTimePicker();
			_breakTimeButton = new ColorizedButton();
			SuspendLayout();
			// 
			// _picker
			// 
			_picker.CustomFormat = Utils.GetDateTimeFormat();
			_picker.Format = DateTimePickerFormat.Custom;
			_picker.Location = new System.Drawing.Point(0, 0);
			_picker.Name = "picker";
			_picker.Size = new System.Drawing.Size(200, 20);
			_picker.TabIndex = 0;
			_picker.ValueChanged += onDateTimeValueChanged;
			// 
			// _breakTimeButton
			// 
			_breakTimeButton.BackgroundImage = Resources.misc_cancel;
			_breakTimeButton.BackgroundImageLayout = ImageLayout.Zoom;
			_breakTimeButton.Location = new System.Drawing.Point(200, 0);
			_breakTimeButton.Name = "breakTimeButton";
			_breakTimeButton.Size = new System.Drawing.Size(25, 20);
			_breakTimeButton.TabIndex = 1;
			_breakTimeButton.UseVisualStyleBackColor = true;
			_breakTimeButton.Click += onBreakTime;
			// 
			// DroppedDateTimeControlEx
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.None;
			Controls.Add(_breakTimeButton);
			Controls.Add(_picker);
			Name = "DroppedDateTimeControlEx";
			Size = new System.Drawing.Size(224, 20);
			ResumeLayout(false);
		}

		#endregion Component Designer generated code
	}
}
