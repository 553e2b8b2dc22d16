/*
 * Shows a small dialog where the user picks one of four filter save modes and reports the file
 * name that mode maps to. The init routine links each radio button to a SaveModes value. It then
 * bolds every button whose filter file (name from Utils.GetFilterFileName plus ".mff") already
 * exists in the executable's folder. Pressing the button turns the checked mode into
 * ExpectedFileName, sets DialogResult.OK and closes the form. The caller reads ExpectedFileName
 * after ShowDialog returns.
 */
using DebugForm.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DebugForm
{
	internal class FilterSaveModeForm : Form
	{
		private IContainer components;
		private RadioButton radioSaveUnique;
		private RadioButton radioSaveGlobal;
		private RadioButton radioSaveType;
		private GroupBox groupBox1;
		private RadioButton radioSaveModule;
		private Button saveButton;
		private ToolTip optionsToolTip;
		private ushort _port;
		private string _id;
		private Dictionary<RadioButton, SaveModes> _radioSync;

		/// <summary>
		/// Stays empty unless the save button is pressed while a mode is checked, so callers can
		/// treat empty as "nothing chosen".
		/// </summary>
		internal string ExpectedFileName { get; private set; }

		private void init(ushort port, string id)
		{
			_port = port;
			_id = id;
			ExpectedFileName = string.Empty;
			InitializeComponent();
			// Built only after InitializeComponent, because the radio fields are null before it
			// and a null dictionary key would throw.
			_radioSync =
				new Dictionary<RadioButton, SaveModes>()
				{
					{ radioSaveUnique, SaveModes.Unique }, { radioSaveModule, SaveModes.Module },
					{ radioSaveType, SaveModes.ModuleType }, { radioSaveGlobal, SaveModes.Global }
				};
			string appDir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
			foreach (KeyValuePair<RadioButton, SaveModes> control in _radioSync)
			{
				// Marks a mode only if its name is not blank and the file exists. For example, a
				// name "abc" is checked as "<appDir>\abc.mff".
				string fileName = Utils.GetFilterFileName(_port, _id, control.Value);
				if (!string.IsNullOrWhiteSpace(fileName) &&
					System.IO.File.Exists(string.Format(@"{0}\{1}.mff", appDir, fileName)))
				{
					// Derives a bold font from the button's current font, so size and family are
					// kept.
					control.Key.Font = new Font(control.Key.Font, FontStyle.Bold);
				}
			}
		}

		internal FilterSaveModeForm() : base()
		{
			// The parameterless form asks for file names with port 0 and an empty id.
			init(0, string.Empty);
		}

		internal FilterSaveModeForm(ushort port, string id) : base()
		{
			init(port, id);
		}

		private void onSaveButton(Object sender, EventArgs e)
		{
			// With no checked button, FirstOrDefault yields a default pair whose Key is null. The
			// null check then does nothing, leaving the dialog open.
			KeyValuePair<RadioButton, SaveModes> control = _radioSync.FirstOrDefault<KeyValuePair<RadioButton, SaveModes>>(s => s.Key.Checked);
			if (control.Key != null)
			{
				ExpectedFileName = Utils.GetFilterFileName(_port, _id, control.Value);
				DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Освободите все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором форм Windows

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.radioSaveUnique = new System.Windows.Forms.RadioButton();
			this.radioSaveGlobal = new System.Windows.Forms.RadioButton();
			this.radioSaveType = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioSaveModule = new System.Windows.Forms.RadioButton();
			this.saveButton = new System.Windows.Forms.Button();
			this.optionsToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// radioSaveUnique
			// 
			this.radioSaveUnique.AutoSize = true;
			this.radioSaveUnique.Checked = true;
			this.radioSaveUnique.Location = new System.Drawing.Point(15, 19);
			this.radioSaveUnique.Name = "radioSaveUnique";
			this.radioSaveUnique.Size = new System.Drawing.Size(132, 17);
			this.radioSaveUnique.TabIndex = 0;
			this.radioSaveUnique.TabStop = true;
			this.radioSaveUnique.Text = Resources.SOFormUniqueRadio;
			this.optionsToolTip.SetToolTip(this.radioSaveUnique, Resources.SOFormUniqueToolTip);
			this.radioSaveUnique.UseVisualStyleBackColor = true;
			// 
			// radioSaveGlobal
			// 
			this.radioSaveGlobal.AutoSize = true;
			this.radioSaveGlobal.Location = new System.Drawing.Point(15, 88);
			this.radioSaveGlobal.Name = "radioSaveGlobal";
			this.radioSaveGlobal.Size = new System.Drawing.Size(191, 17);
			this.radioSaveGlobal.TabIndex = 1;
			this.radioSaveGlobal.Text = Resources.SOFormGlobalRadio;
			this.optionsToolTip.SetToolTip(this.radioSaveGlobal, Resources.SOFormGlobalToolTip);
			this.radioSaveGlobal.UseVisualStyleBackColor = true;
			// 
			// radioSaveType
			// 
			this.radioSaveType.AutoSize = true;
			this.radioSaveType.Location = new System.Drawing.Point(15, 65);
			this.radioSaveType.Name = "radioSaveType";
			this.radioSaveType.Size = new System.Drawing.Size(248, 17);
			this.radioSaveType.TabIndex = 2;
			this.radioSaveType.Text = Resources.SOFormModuleTypeRadio;
			this.optionsToolTip.SetToolTip(this.radioSaveType, Resources.SOFormModuleTypeToolTip);
			this.radioSaveType.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioSaveModule);
			this.groupBox1.Controls.Add(this.radioSaveUnique);
			this.groupBox1.Controls.Add(this.radioSaveType);
			this.groupBox1.Controls.Add(this.radioSaveGlobal);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(290, 118);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = Resources.SOFormSaveAsGroup;
			// 
			// radioSaveModule
			// 
			this.radioSaveModule.AutoSize = true;
			this.radioSaveModule.Location = new System.Drawing.Point(15, 42);
			this.radioSaveModule.Name = "radioSaveModule";
			this.radioSaveModule.Size = new System.Drawing.Size(190, 17);
			this.radioSaveModule.TabIndex = 3;
			this.radioSaveModule.Text = Resources.SOFormModuleRadio;
			this.optionsToolTip.SetToolTip(this.radioSaveModule, Resources.SOFormModuleToolTip);
			this.radioSaveModule.UseVisualStyleBackColor = true;
			// 
			// saveButton
			// 
			this.saveButton.Location = new System.Drawing.Point(227, 136);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(75, 23);
			this.saveButton.TabIndex = 4;
			this.saveButton.Text = Resources.SOFormContinueBtn;
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += this.onSaveButton;
			// 
			// FilterSaveModeForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.ClientSize = new System.Drawing.Size(314, 169);
			this.Controls.Add(this.saveButton);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FilterSaveModeForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Resources.SOFormCaption;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
