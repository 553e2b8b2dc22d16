/*
 * Dialog that records a temperature and a yes/no symptoms answer and formats them into Comment on
 * OK. Key handlers steer the text box toward the NN.N form, leaving the box completes partial
 * entries, and each text or radio change re-runs the check that enables OK.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace QuadeDor.event_manager_run.GUI {
	
	internal class OperatorCustomForm : Form {

		internal OperatorCustomForm() {
			Comment = string.Empty;

			InitializeComponent();

			temperatureEdit.Focus();
		}

		private void onOKBtn(object sender, EventArgs e) {
			Comment = string.Format(@"Temperature: {0}°C  (other symptoms {1})",
				temperatureEdit.Text,
				symptomsYesRadio.Checked ? "exists" : "absent");
			
			DialogResult = DialogResult.OK;
			Close();
		}

		private void onCancelBtn(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Here ok means blocked. It is set when the text does not parse as an invariant-culture
		/// decimal from 35.0 to 42.0, or when no radio is chosen. For example, '36.6' with Yes
		/// enables OK, but '34.9' does not.
		/// </summary>
		private void checkOkPossible() {
			var ok = false;
			if (!double.TryParse(temperatureEdit.Text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var temperature)
				|| 35.0 > temperature
				|| temperature > 42.0
				) {
				ok |= true;
			}

			ok |= !symptomsNoRadio.Checked && !symptomsYesRadio.Checked;
			okBtn.Enabled = !ok;
		}

		private void onSymptomsRadioChanged(object sender, EventArgs e) {
			checkOkPossible();
		}

		private void onTemperatureEditKeyDown(object sender, KeyEventArgs e) {
			// Delete clears the whole field. Backspace also clears it unless the caret is at the
			// end with nothing selected.
			if (e.KeyCode == Keys.Delete) {
				temperatureEdit.Text = string.Empty;
				e.Handled = true;
				return;
			}

			if (e.KeyCode == Keys.Back) {
				if (temperatureEdit.SelectionLength > 0
					|| temperatureEdit.SelectionStart != temperatureEdit.Text.Length) {
					temperatureEdit.Text = string.Empty;
					e.Handled = true;
					return;
				}
			}
		}

		private void onTemperatureEditKeyPress(object sender, KeyPressEventArgs e) {
			var l = temperatureEdit.Text.Length;

			// Input stops at four characters, except for backspace; only the current length
			// counts.
			if (e.KeyChar != '\b' && l >= 4) {
				e.Handled = true;
				return;
			}

			if ('0' <= e.KeyChar && e.KeyChar <= '9') {

				if (l == 0) {
					if (e.KeyChar < '3' || e.KeyChar > '4') {
						e.Handled = true;
						return;
					}
				}

				if (l <= 1) {
					e.Handled = false;
					return;
				}

				// Typing a third digit first appends '.', so the keys 3, 6, 6 give '36.6'.
				if (l == 2) {
					temperatureEdit.AppendText(@".");
					e.Handled = false;
					return;
				}
			}
			else if (e.KeyChar == '.' || e.KeyChar == ',' || e.KeyChar == '`') {
				// A separator is accepted only directly after two digits and is always turned into
				// '.'.
				if (l != 2) {
					e.Handled = true;
					return;
				}

				e.KeyChar = '.';
			}
			else if (e.KeyChar != '\b') {
				e.Handled = true;
			}
		}

		private void onTemperatureEditTextChanged(object sender, EventArgs e) {
			checkOkPossible();
		}

		/// <summary>
		/// On leaving, two digits gain '.0' and a trailing separator gains '0', so '37' and '37.'
		/// both become '37.0'.
		/// </summary>
		private void onTemperatureEditLeave(object sender, EventArgs e) {
			if (temperatureEdit.Text.Length == 2) {
				temperatureEdit.Text += @".0";
				return;
			}

			if (temperatureEdit.Text.TrimEnd(new[] { '.', ',', '`' }) != temperatureEdit.Text) {
				temperatureEdit.Text += @"0";
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			cancelBtn = new Button();
			okBtn = new Button();
			temperatureLabel = new Label();
			groupBox1 = new GroupBox();
			symptomsNoRadio = new RadioButton();
			symptomsYesRadio = new RadioButton();
			temperatureEdit = new TextBox();
            groupBox1.SuspendLayout();
			SuspendLayout();
			cancelBtn.Location = new System.Drawing.Point(127, 116);
			cancelBtn.Name = "cancelBtn";
			cancelBtn.Size = new System.Drawing.Size(75, 23);
			cancelBtn.TabIndex = 4;
			cancelBtn.Text = Properties.Resources.GUICommonCancel;
			cancelBtn.UseVisualStyleBackColor = true;
			cancelBtn.Click += new System.EventHandler(onCancelBtn);
			okBtn.Enabled = false;
			okBtn.Location = new System.Drawing.Point(46, 116);
			okBtn.Name = "okBtn";
			okBtn.Size = new System.Drawing.Size(75, 23);
			okBtn.TabIndex = 3;
			okBtn.Text = Properties.Resources.GUICommonOK;
			okBtn.UseVisualStyleBackColor = true;
			okBtn.Click += new System.EventHandler(onOKBtn);
			temperatureLabel.Location = new System.Drawing.Point(12, 8);
			temperatureLabel.Name = "temperatureLabel";
			temperatureLabel.Size = new System.Drawing.Size(107, 20);
			temperatureLabel.TabIndex = 0;
			temperatureLabel.Text = "Temperature";
			temperatureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.groupBox1.Controls.Add((System.Windows.Forms.Control)this.symptomsNoRadio);
			this.groupBox1.Controls.Add((System.Windows.Forms.Control)this.symptomsYesRadio);
			this.groupBox1.Location = new System.Drawing.Point(12, 37);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(190, 73);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Any other fever symptoms present?";
			this.symptomsNoRadio.Location = new System.Drawing.Point(6, 45);
			this.symptomsNoRadio.Name = "symptomsNoRadio";
			this.symptomsNoRadio.Size = new System.Drawing.Size(100, 20);
			this.symptomsNoRadio.TabIndex = 0;
			this.symptomsNoRadio.TabStop = true;
			this.symptomsNoRadio.Text = "No";
			this.symptomsNoRadio.UseVisualStyleBackColor = true;
			this.symptomsNoRadio.CheckedChanged += new System.EventHandler(this.onSymptomsRadioChanged);
			this.symptomsYesRadio.Location = new System.Drawing.Point(6, 19);
			this.symptomsYesRadio.Name = "symptomsYesRadio";
			this.symptomsYesRadio.Size = new System.Drawing.Size(100, 20);
			this.symptomsYesRadio.TabIndex = 1;
			this.symptomsYesRadio.TabStop = true;
			this.symptomsYesRadio.Text = "Yes";
			this.symptomsYesRadio.UseVisualStyleBackColor = true;
			this.symptomsYesRadio.CheckedChanged += new System.EventHandler(this.onSymptomsRadioChanged);
			temperatureEdit.Location = new System.Drawing.Point(125, 8);
			temperatureEdit.Name = "temperatureEdit";
			temperatureEdit.Size = new System.Drawing.Size(77, 20);
			temperatureEdit.TabIndex = 1;
			temperatureEdit.TextChanged += new System.EventHandler(onTemperatureEditTextChanged);
			temperatureEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(onTemperatureEditKeyDown);
			temperatureEdit.KeyPress += new System.Windows.Forms.KeyPressEventHandler(onTemperatureEditKeyPress);
			temperatureEdit.Leave += new System.EventHandler(onTemperatureEditLeave);
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = Properties.Settings.Default.MainBackcolor;
			ClientSize = new System.Drawing.Size(214, 147);
			Controls.Add((System.Windows.Forms.Control)this.temperatureEdit);
			Controls.Add((System.Windows.Forms.Control)this.groupBox1);
			Controls.Add((System.Windows.Forms.Control)this.temperatureLabel);
			Controls.Add((System.Windows.Forms.Control)this.okBtn);
			Controls.Add((System.Windows.Forms.Control)this.cancelBtn);
			ForeColor = Properties.Settings.Default.MainForecolor;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			Icon = Properties.Resources.notifyIcon;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "OperatorCustomForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = Properties.Resources.GUIOpFormCaption;
			TopMost = true;
            this.groupBox1.ResumeLayout(false);
            ResumeLayout(false);
			PerformLayout();
		}

        internal string Comment { get; private set; }

		private IContainer components;
		private Button cancelBtn;
		private Button okBtn;
		private Label temperatureLabel;
		private GroupBox groupBox1;
		private RadioButton symptomsNoRadio;
		private RadioButton symptomsYesRadio;
		private TextBox temperatureEdit;
	}

}
