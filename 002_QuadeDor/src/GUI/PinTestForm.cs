/*
 * Runs three PIN checks (repeat, mirror and increment) side by side and shows each one's verdict
 * in its own panel. Every validator is built from its group's current control values. Any change
 * to one group's settings replaces only that group's validator, and then all three checks run
 * again on the current PIN. Editing the PIN reruns all three with the existing validators. A
 * failing check returns one colour for each character, and that colour is painted onto the panel's
 * rich text box.
 */
using QuadeDor.StorageObjects;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuadeDor.GUI {
    public class PinTestForm : Form {
        /// <summary>
        /// Each validator is replaced whole, never changed in place, whenever its group's controls
        /// change, so it always matches the values on screen.
        /// </summary>
        private RepeatValidator _repeatValidator;
        private MirrorValidator _mirrorValidator;
        private IncrementValidator _incrementValidator;

        private System.ComponentModel.IContainer components;
        private TextBox pinText;
        private RichTextBox rTestResultRich;
        private GroupBox groupBox1;
        private Label rMinRepeatLengthLabel;
        private Label rMinRepeatCountLabel;
        private NumericUpDown rMinRepeatCountSpin;
        private NumericUpDown rMinRepeatLengthSpin;
        private CheckBox rCheckInsideCheck;
        private CheckBox rSkipLeadingZerosCheck;
        private GroupBox groupBox2;
        private Label mMinRepeatLengthLabel;
        private NumericUpDown mMinRepeatLengthSpin;
        private CheckBox mCheckInsideCheck;
        private CheckBox mSkipLeadingZerosCheck;
        private RichTextBox mTestResultRich;
        private GroupBox groupBox3;
        private Label iMinRepeatLengthLabel;
        private NumericUpDown iMinRepeatLengthSpin;
        private CheckBox iCheckInsideCheck;
        private RichTextBox iTestResultRich;
        private CheckBox iSkipLeadingZerosCheck;

        public PinTestForm() {
            // Must run first because the validators below read their settings from the controls
            // this creates.
            InitializeComponent();

            _repeatValidator = new RepeatValidator((int)rMinRepeatCountSpin.Value, (int)rMinRepeatLengthSpin.Value, rSkipLeadingZerosCheck.Checked, rCheckInsideCheck.Checked);
            _mirrorValidator = new MirrorValidator((int)mMinRepeatLengthSpin.Value, mSkipLeadingZerosCheck.Checked, mCheckInsideCheck.Checked);
            // The increment mode has no control and stays Both, both here and in
            // incrementSettingsChanged.
            _incrementValidator = new IncrementValidator((int)iMinRepeatLengthSpin.Value, IncrementModes.Both, iSkipLeadingZerosCheck.Checked, iCheckInsideCheck.Checked);
        }

        /// <summary>
        /// Runs all three validators on the current PIN text, even when only one group's settings
        /// changed, and writes each result into its own panel.
        /// </summary>
        private void validate() {
            string pin = pinText.Text;

            List<Tuple<char, System.Drawing.Color>> rTestResult;
            // On failure, rTestResult holds one character and a colour for each entry, and these
            // are rendered in order.
            if (_repeatValidator.Vaidate(pin, out rTestResult)) {
                rTestResultRich.Select(0, 0);
                rTestResultRich.Text = "*check passed*";
            } else {
                // Clears the box first so the coloured characters replace the earlier output
                // instead of being added after it.
                rTestResultRich.Text = string.Empty;

                rTestResultRich.SuspendLayout();
                foreach (var ch in rTestResult) {
                    rTestResultRich.AppendText(new string(ch.Item1, 1));
                    // Selects only the character just appended, so each SelectionColor applies to
                    // one character: for the result ('1', Red), ('2', Black) the box shows "12"
                    // with only the 1 in red.
                    rTestResultRich.Select(rTestResultRich.TextLength - 1, 1);
                    rTestResultRich.SelectionColor = ch.Item2;
                }
                rTestResultRich.ResumeLayout();
            }

            List<Tuple<char, System.Drawing.Color>> mTestResult;
            if (_mirrorValidator.Vaidate(pin, out mTestResult)) {
                mTestResultRich.Select(0, 0);
                mTestResultRich.Text = "*check passed*";
            } else {
                mTestResultRich.Text = string.Empty;

                mTestResultRich.SuspendLayout();
                foreach (var ch in mTestResult) {
                    mTestResultRich.AppendText(new string(ch.Item1, 1));
                    mTestResultRich.Select(mTestResultRich.TextLength - 1, 1);
                    mTestResultRich.SelectionColor = ch.Item2;
                }
                mTestResultRich.ResumeLayout();
            }


            List<Tuple<char, System.Drawing.Color>> iTestResult;
            if (_incrementValidator.Vaidate(pin, out iTestResult)) {
                iTestResultRich.Select(0, 0);
                iTestResultRich.Text = "*check passed*";
            } else {
                iTestResultRich.Text = string.Empty;

                iTestResultRich.SuspendLayout();
                foreach (var ch in iTestResult) {
                    iTestResultRich.AppendText(new string(ch.Item1, 1));
                    iTestResultRich.Select(iTestResultRich.TextLength - 1, 1);
                    iTestResultRich.SelectionColor = ch.Item2;
                }
                iTestResultRich.ResumeLayout();
            }
        }

        /// <summary>
        /// Wired to every control in the repeat group, so changing either spin box or either check
        /// box rebuilds the repeat validator from all four values.
        /// </summary>
        private void repeatSettingsChanged(object sender, EventArgs e) {
            _repeatValidator = new RepeatValidator((int)rMinRepeatCountSpin.Value, (int)rMinRepeatLengthSpin.Value, rSkipLeadingZerosCheck.Checked, rCheckInsideCheck.Checked);
            validate();
        }

        private void mirrorSettingsChanged(object sender, EventArgs e) {
            _mirrorValidator = new MirrorValidator((int)mMinRepeatLengthSpin.Value, mSkipLeadingZerosCheck.Checked, mCheckInsideCheck.Checked);
            validate();
        }

        /// <summary>
        /// Rebuilds the validator in the same way as the constructor, which keeps Both as the
        /// increment mode.
        /// </summary>
        private void incrementSettingsChanged(object sender, EventArgs e) {
            _incrementValidator = new IncrementValidator((int)iMinRepeatLengthSpin.Value, IncrementModes.Both, iSkipLeadingZerosCheck.Checked, iCheckInsideCheck.Checked);
            validate();
        }

        private void onPinTextChanged(object sender, EventArgs e) {
            validate();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.pinText = new TextBox();
            this.rTestResultRich = new RichTextBox();
            this.groupBox1 = new GroupBox();
            this.rMinRepeatLengthLabel = new Label();
            this.rMinRepeatCountLabel = new Label();
            this.rMinRepeatCountSpin = new NumericUpDown();
            this.rMinRepeatLengthSpin = new NumericUpDown();
            this.rCheckInsideCheck = new CheckBox();
            this.rSkipLeadingZerosCheck = new CheckBox();
            this.groupBox2 = new GroupBox();
            this.mMinRepeatLengthLabel = new Label();
            this.mMinRepeatLengthSpin = new NumericUpDown();
            this.mCheckInsideCheck = new CheckBox();
            this.mSkipLeadingZerosCheck = new CheckBox();
            this.mTestResultRich = new RichTextBox();
            this.groupBox3 = new GroupBox();
            this.iSkipLeadingZerosCheck = new CheckBox();
            this.iMinRepeatLengthLabel = new Label();
            this.iMinRepeatLengthSpin = new NumericUpDown();
            this.iCheckInsideCheck = new CheckBox();
            this.iTestResultRich = new RichTextBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rMinRepeatCountSpin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rMinRepeatLengthSpin)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mMinRepeatLengthSpin)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iMinRepeatLengthSpin)).BeginInit();
            this.SuspendLayout();
            // 
            // pinText
            // 
            this.pinText.Location = new System.Drawing.Point(12, 12);
            this.pinText.Name = "pinText";
            this.pinText.Size = new System.Drawing.Size(192, 20);
            this.pinText.TabIndex = 0;
            this.pinText.TextChanged += new EventHandler(this.onPinTextChanged);
            // 
            // rTestResultRich
            // 
            this.rTestResultRich.BorderStyle = BorderStyle.None;
            this.rTestResultRich.Location = new System.Drawing.Point(9, 120);
            this.rTestResultRich.Name = "rTestResultRich";
            this.rTestResultRich.Size = new System.Drawing.Size(173, 143);
            this.rTestResultRich.TabIndex = 1;
            this.rTestResultRich.Text = "";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rMinRepeatLengthLabel);
            this.groupBox1.Controls.Add(this.rMinRepeatCountLabel);
            this.groupBox1.Controls.Add(this.rMinRepeatCountSpin);
            this.groupBox1.Controls.Add(this.rMinRepeatLengthSpin);
            this.groupBox1.Controls.Add(this.rCheckInsideCheck);
            this.groupBox1.Controls.Add(this.rSkipLeadingZerosCheck);
            this.groupBox1.Controls.Add(this.rTestResultRich);
            this.groupBox1.Location = new System.Drawing.Point(12, 38);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(192, 274);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Repeat validation";
            // 
            // rMinRepeatLengthLabel
            // 
            this.rMinRepeatLengthLabel.Location = new System.Drawing.Point(6, 40);
            this.rMinRepeatLengthLabel.Name = "rMinRepeatLengthLabel";
            this.rMinRepeatLengthLabel.Size = new System.Drawing.Size(114, 20);
            this.rMinRepeatLengthLabel.TabIndex = 7;
            this.rMinRepeatLengthLabel.Text = "Min repeat length";
            this.rMinRepeatLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rMinRepeatCountLabel
            // 
            this.rMinRepeatCountLabel.Location = new System.Drawing.Point(6, 16);
            this.rMinRepeatCountLabel.Name = "rMinRepeatCountLabel";
            this.rMinRepeatCountLabel.Size = new System.Drawing.Size(114, 20);
            this.rMinRepeatCountLabel.TabIndex = 6;
            this.rMinRepeatCountLabel.Text = "Min repeat count";
            this.rMinRepeatCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rMinRepeatCountSpin
            // 
            this.rMinRepeatCountSpin.Location = new System.Drawing.Point(126, 16);
            this.rMinRepeatCountSpin.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.rMinRepeatCountSpin.Name = "rMinRepeatCountSpin";
            this.rMinRepeatCountSpin.Size = new System.Drawing.Size(56, 20);
            this.rMinRepeatCountSpin.TabIndex = 5;
            this.rMinRepeatCountSpin.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.rMinRepeatCountSpin.ValueChanged += new EventHandler(this.repeatSettingsChanged);
            // 
            // rMinRepeatLengthSpin
            // 
            this.rMinRepeatLengthSpin.Location = new System.Drawing.Point(126, 42);
            this.rMinRepeatLengthSpin.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.rMinRepeatLengthSpin.Name = "rMinRepeatLengthSpin";
            this.rMinRepeatLengthSpin.Size = new System.Drawing.Size(56, 20);
            this.rMinRepeatLengthSpin.TabIndex = 4;
            this.rMinRepeatLengthSpin.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.rMinRepeatLengthSpin.ValueChanged += new EventHandler(this.repeatSettingsChanged);
            // 
            // rCheckInsideCheck
            // 
            this.rCheckInsideCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rCheckInsideCheck.Location = new System.Drawing.Point(6, 94);
            this.rCheckInsideCheck.Name = "rCheckInsideCheck";
            this.rCheckInsideCheck.Size = new System.Drawing.Size(134, 20);
            this.rCheckInsideCheck.TabIndex = 3;
            this.rCheckInsideCheck.Text = "Check inside";
            this.rCheckInsideCheck.UseVisualStyleBackColor = true;
            this.rCheckInsideCheck.CheckedChanged += new EventHandler(this.repeatSettingsChanged);
            // 
            // rSkipLeadingZerosCheck
            // 
            this.rSkipLeadingZerosCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rSkipLeadingZerosCheck.Location = new System.Drawing.Point(6, 68);
            this.rSkipLeadingZerosCheck.Name = "rSkipLeadingZerosCheck";
            this.rSkipLeadingZerosCheck.Size = new System.Drawing.Size(134, 20);
            this.rSkipLeadingZerosCheck.TabIndex = 2;
            this.rSkipLeadingZerosCheck.Text = "Skip leading zeros";
            this.rSkipLeadingZerosCheck.UseVisualStyleBackColor = true;
            this.rSkipLeadingZerosCheck.CheckedChanged += new EventHandler(this.repeatSettingsChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.mMinRepeatLengthLabel);
            this.groupBox2.Controls.Add(this.mMinRepeatLengthSpin);
            this.groupBox2.Controls.Add(this.mCheckInsideCheck);
            this.groupBox2.Controls.Add(this.mSkipLeadingZerosCheck);
            this.groupBox2.Controls.Add(this.mTestResultRich);
            this.groupBox2.Location = new System.Drawing.Point(210, 38);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(192, 274);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Mirror validation";
            // 
            // mMinRepeatLengthLabel
            // 
            this.mMinRepeatLengthLabel.Location = new System.Drawing.Point(6, 16);
            this.mMinRepeatLengthLabel.Name = "mMinRepeatLengthLabel";
            this.mMinRepeatLengthLabel.Size = new System.Drawing.Size(114, 20);
            this.mMinRepeatLengthLabel.TabIndex = 7;
            this.mMinRepeatLengthLabel.Text = "Min side length";
            this.mMinRepeatLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mMinRepeatLengthSpin
            // 
            this.mMinRepeatLengthSpin.Location = new System.Drawing.Point(126, 18);
            this.mMinRepeatLengthSpin.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.mMinRepeatLengthSpin.Name = "mMinRepeatLengthSpin";
            this.mMinRepeatLengthSpin.Size = new System.Drawing.Size(56, 20);
            this.mMinRepeatLengthSpin.TabIndex = 4;
            this.mMinRepeatLengthSpin.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.mMinRepeatLengthSpin.ValueChanged += new EventHandler(this.mirrorSettingsChanged);
            // 
            // mCheckInsideCheck
            // 
            this.mCheckInsideCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mCheckInsideCheck.Location = new System.Drawing.Point(6, 70);
            this.mCheckInsideCheck.Name = "mCheckInsideCheck";
            this.mCheckInsideCheck.Size = new System.Drawing.Size(134, 20);
            this.mCheckInsideCheck.TabIndex = 3;
            this.mCheckInsideCheck.Text = "Check inside";
            this.mCheckInsideCheck.UseVisualStyleBackColor = true;
            this.mCheckInsideCheck.CheckedChanged += new EventHandler(this.mirrorSettingsChanged);
            // 
            // mSkipLeadingZerosCheck
            // 
            this.mSkipLeadingZerosCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.mSkipLeadingZerosCheck.Location = new System.Drawing.Point(6, 44);
            this.mSkipLeadingZerosCheck.Name = "mSkipLeadingZerosCheck";
            this.mSkipLeadingZerosCheck.Size = new System.Drawing.Size(134, 20);
            this.mSkipLeadingZerosCheck.TabIndex = 2;
            this.mSkipLeadingZerosCheck.Text = "Skip leading zeros";
            this.mSkipLeadingZerosCheck.UseVisualStyleBackColor = true;
            this.mSkipLeadingZerosCheck.CheckedChanged += new EventHandler(this.mirrorSettingsChanged);
            // 
            // mTestResultRich
            // 
            this.mTestResultRich.BorderStyle = BorderStyle.None;
            this.mTestResultRich.Location = new System.Drawing.Point(9, 120);
            this.mTestResultRich.Name = "mTestResultRich";
            this.mTestResultRich.Size = new System.Drawing.Size(173, 143);
            this.mTestResultRich.TabIndex = 1;
            this.mTestResultRich.Text = "";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.iSkipLeadingZerosCheck);
            this.groupBox3.Controls.Add(this.iMinRepeatLengthLabel);
            this.groupBox3.Controls.Add(this.iMinRepeatLengthSpin);
            this.groupBox3.Controls.Add(this.iCheckInsideCheck);
            this.groupBox3.Controls.Add(this.iTestResultRich);
            this.groupBox3.Location = new System.Drawing.Point(408, 38);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(192, 274);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Increment validation";
            // 
            // iSkipLeadingZerosCheck
            // 
            this.iSkipLeadingZerosCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.iSkipLeadingZerosCheck.Location = new System.Drawing.Point(6, 44);
            this.iSkipLeadingZerosCheck.Name = "iSkipLeadingZerosCheck";
            this.iSkipLeadingZerosCheck.Size = new System.Drawing.Size(134, 20);
            this.iSkipLeadingZerosCheck.TabIndex = 8;
            this.iSkipLeadingZerosCheck.Text = "Skip leading zeros";
            this.iSkipLeadingZerosCheck.UseVisualStyleBackColor = true;
            this.iSkipLeadingZerosCheck.CheckedChanged += new EventHandler(this.incrementSettingsChanged);
            // 
            // iMinRepeatLengthLabel
            // 
            this.iMinRepeatLengthLabel.Location = new System.Drawing.Point(6, 16);
            this.iMinRepeatLengthLabel.Name = "iMinRepeatLengthLabel";
            this.iMinRepeatLengthLabel.Size = new System.Drawing.Size(114, 20);
            this.iMinRepeatLengthLabel.TabIndex = 7;
            this.iMinRepeatLengthLabel.Text = "Min side length";
            this.iMinRepeatLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // iMinRepeatLengthSpin
            // 
            this.iMinRepeatLengthSpin.Location = new System.Drawing.Point(126, 18);
            this.iMinRepeatLengthSpin.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.iMinRepeatLengthSpin.Name = "iMinRepeatLengthSpin";
            this.iMinRepeatLengthSpin.Size = new System.Drawing.Size(56, 20);
            this.iMinRepeatLengthSpin.TabIndex = 4;
            this.iMinRepeatLengthSpin.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.iMinRepeatLengthSpin.ValueChanged += new EventHandler(this.incrementSettingsChanged);
            // 
            // iCheckInsideCheck
            // 
            this.iCheckInsideCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.iCheckInsideCheck.Location = new System.Drawing.Point(6, 68);
            this.iCheckInsideCheck.Name = "iCheckInsideCheck";
            this.iCheckInsideCheck.Size = new System.Drawing.Size(134, 20);
            this.iCheckInsideCheck.TabIndex = 3;
            this.iCheckInsideCheck.Text = "Check inside";
            this.iCheckInsideCheck.UseVisualStyleBackColor = true;
            this.iCheckInsideCheck.CheckedChanged += new EventHandler(this.incrementSettingsChanged);
            // 
            // iTestResultRich
            // 
            this.iTestResultRich.BorderStyle = BorderStyle.None;
            this.iTestResultRich.Location = new System.Drawing.Point(9, 120);
            this.iTestResultRich.Name = "iTestResultRich";
            this.iTestResultRich.Size = new System.Drawing.Size(173, 143);
            this.iTestResultRich.TabIndex = 1;
            this.iTestResultRich.Text = "";
            // 
            // PinTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(611, 321);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pinText);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PinTestForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PinTestForm";
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rMinRepeatCountSpin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rMinRepeatLengthSpin)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mMinRepeatLengthSpin)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.iMinRepeatLengthSpin)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
