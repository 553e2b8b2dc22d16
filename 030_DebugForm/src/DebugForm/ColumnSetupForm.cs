/*
 * Modal dialog that asks for a parameter name and returns it only when the user confirms a valid
 * one. The constructor copies the existing names and puts any initial name in the edit box. Each
 * text change re-runs the validation, which sets the info label and enables or disables Apply.
 * Apply, or Enter while Apply is enabled, stores the text and closes with OK. Escape closes with
 * Cancel. Callers read GetParamName after the dialog closes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using DebugForm.Properties;

namespace DebugForm
{
    internal class ColumnSetupForm : Form
    {
        /// <summary>
        /// Null when a new name is being entered. Otherwise it holds the name being edited and is
        /// used to keep Apply disabled while the text is unchanged.
        /// </summary>
        private string _initialParamName;
        private string _resultParamName;
        private List<string> _existedParamNames;

        private IContainer components;
        private Label paramNameLabel;
        private TextBox paramNameEdit;
        private Button applyBtn;
        private Label infoLabel;

        internal ColumnSetupForm(IEnumerable<string> existedParamNames, string initialParamName)
        {
            InitializeComponent();
            _resultParamName = string.Empty;
            _existedParamNames = new List<string>(existedParamNames);
            _initialParamName = initialParamName;
            // Assigning Text raises TextChanged, which runs the validation. Without an initial
            // name the box stays empty, so the validation is called directly and the empty-name
            // warning shows at once.
            if (null != initialParamName)
            {
                paramNameEdit.Text = initialParamName;
            }
            else
            {
                onParamNameChanged(this, new EventArgs());
            }
        }

        internal string GetParamName()
        {
            // Stays empty unless the name was confirmed by Apply or Enter. Escape or closing the
            // window leaves it empty.
            return _resultParamName;
        }

        private void onApplyBtn(object sender, EventArgs e)
        {
            _resultParamName = paramNameEdit.Text;
            DialogResult = DialogResult.OK;
        }

        private void onParamNameChanged(object sender, EventArgs e)
        {
            // Checks run in order: blank, then duplicate, then unchanged. For example, with
            // existing names {"x"}, typing "x" shows the duplicate warning.
            if (string.IsNullOrWhiteSpace(paramNameEdit.Text))
            {
                infoLabel.Text = Resources.CSFormParamWarningEmpty;
                applyBtn.Enabled = false;
                return;
            }
            // The match is exact and case-sensitive. Find returns null when no name matches.
            if (null != _existedParamNames.Find(p => p == paramNameEdit.Text))
            {
                infoLabel.Text = Resources.CSFormParamWarningExists;
                applyBtn.Enabled = false;
                return;
            }
            // An unchanged name shows no warning, but Apply stays disabled.
            if ((null != _initialParamName) && (paramNameEdit.Text == _initialParamName))
            {
                infoLabel.Text = string.Empty;
                applyBtn.Enabled = false;
                return;
            }
            infoLabel.Text = string.Empty;
            applyBtn.Enabled = true;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey receives keys before the focused TextBox, so Escape and Enter work
            // while typing.
            if (keyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                this.Close();
                return true;
            }
            // Enter is handled only when Apply is enabled, so the keyboard path obeys the same
            // validation. Otherwise the key passes to the base class.
            if ((keyData == Keys.Return) && applyBtn.Enabled)
            {
                _resultParamName = paramNameEdit.Text;
                DialogResult = DialogResult.OK;
                this.Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != components)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.paramNameLabel = new System.Windows.Forms.Label();
            this.paramNameEdit = new System.Windows.Forms.TextBox();
            this.applyBtn = new System.Windows.Forms.Button();
            this.infoLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // paramNameLabel
            //
            this.paramNameLabel.AutoSize = true;
            this.paramNameLabel.Location = new System.Drawing.Point(12, 9);
            this.paramNameLabel.Name = "paramNameLabel";
            this.paramNameLabel.Size = new System.Drawing.Size(84, 13);
            this.paramNameLabel.TabIndex = 0;
            this.paramNameLabel.Text = Resources.CSFormParameterName;
            // 
            // paramNameEdit
            // 
            this.paramNameEdit.Location = new System.Drawing.Point(102, 6);
            this.paramNameEdit.Name = "paramNameEdit";
            this.paramNameEdit.Size = new System.Drawing.Size(153, 20);
            this.paramNameEdit.TabIndex = 1;
            this.paramNameEdit.TextChanged += new System.EventHandler(this.onParamNameChanged);
            // 
            // applyBtn
            // 
            this.applyBtn.Enabled = false;
            this.applyBtn.Location = new System.Drawing.Point(180, 32);
            this.applyBtn.Name = "applyBtn";
            this.applyBtn.Size = new System.Drawing.Size(75, 23);
            this.applyBtn.TabIndex = 2;
            this.applyBtn.Text = Resources.AllFormApply;
            this.applyBtn.UseVisualStyleBackColor = true;
            this.applyBtn.Click += new System.EventHandler(this.onApplyBtn);
            // 
            // infoLabel
            // 
            this.infoLabel.Location = new System.Drawing.Point(12, 32);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(162, 30);
            this.infoLabel.TabIndex = 3;
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ColumnSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.ClientSize = new System.Drawing.Size(261, 62);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.applyBtn);
            this.Controls.Add(this.paramNameEdit);
            this.Controls.Add(this.paramNameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ColumnSetupForm";
            this.Text = Resources.CSFormCaption;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
