/*
 * Collects a surname, first name and patronymic in a small modal dialog and returns them as a
 * three-string tuple. Pressing OK, or pressing Enter as ProcessCmdKey allows, builds the tuple and
 * closes with DialogResult.OK. Escape closes with Cancel and leaves the result unset. The OK
 * button is re-checked on every surname edit and disabled while the surname is empty or
 * whitespace. Constructor flags can hide the patronymic row or grey it out.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Диалог ввода имени человека
    /// </summary>
    internal class PersonNameForm : AM.GUI.Theme.ColorizedForm
    {
        /// <summary>
        /// Тройка Фамилия-Имя-Отчество. Если возвращается null, то диалог закрыт без сохранения
        /// изменений
        /// </summary>
        private Tuple<string, string, string> _result;

        #region Автоматическое построение формы

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Label personSurnameLabel;
        private System.Windows.Forms.TextBox personSurnameText;
        private System.Windows.Forms.TextBox personNameText;
        private System.Windows.Forms.Label personNameLabel;
        private System.Windows.Forms.TextBox personPatronymicText;
        private System.Windows.Forms.Label personPatronymicLabel;
        private System.Windows.Forms.Button okButton;

        private void InitializeComponent()
        {
            this.personSurnameLabel = new System.Windows.Forms.Label();
            this.personSurnameText = new System.Windows.Forms.TextBox();
            this.personNameText = new System.Windows.Forms.TextBox();
            this.personNameLabel = new System.Windows.Forms.Label();
            this.personPatronymicText = new System.Windows.Forms.TextBox();
            this.personPatronymicLabel = new System.Windows.Forms.Label();
            this.okButton = new AM.GUI.Theme.ColorizedButton();
            this.SuspendLayout();

            //  
            // personSurnameLabel
            //  
            this.personSurnameLabel.Location = new System.Drawing.Point(12, 5);
            this.personSurnameLabel.Name = "personSurnameLabel";
            this.personSurnameLabel.Size = new System.Drawing.Size(100, 20);
            this.personSurnameLabel.TabIndex = 0;
            this.personSurnameLabel.Text = account_manager_run.Properties.Resources.PersonLastName;
            this.personSurnameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //  
            // personSurnameText
            //  
            this.personSurnameText.Location = new System.Drawing.Point(118, 6);
            this.personSurnameText.MaxLength = 255;
            this.personSurnameText.Name = "personSurnameText";
            this.personSurnameText.Size = new System.Drawing.Size(166, 20);
            this.personSurnameText.TabIndex = 1;
            this.personSurnameText.Text = account_manager_run.Properties.Resources.GUIPersonCultureSpecificDefaultSurname;
            this.personSurnameText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.personSurnameText.TextChanged += new System.EventHandler(this.onSurnameChanged);
            //  
            // personNameText
            //  
            this.personNameText.Location = new System.Drawing.Point(118, 32);
            this.personNameText.MaxLength = 255;
            this.personNameText.Name = "personNameText";
            this.personNameText.Size = new System.Drawing.Size(166, 20);
            this.personNameText.TabIndex = 2;
            this.personNameText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //  
            // personNameLabel
            //  
            this.personNameLabel.Location = new System.Drawing.Point(12, 31);
            this.personNameLabel.Name = "personNameLabel";
            this.personNameLabel.Size = new System.Drawing.Size(100, 20);
            this.personNameLabel.TabIndex = 0;
            this.personNameLabel.Text = account_manager_run.Properties.Resources.PersonFirstName;
            this.personNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //  
            // personPatronymicText
            //  
            this.personPatronymicText.Location = new System.Drawing.Point(118, 58);
            this.personPatronymicText.MaxLength = 255;
            this.personPatronymicText.Name = "personPatronymicText";
            this.personPatronymicText.Size = new System.Drawing.Size(166, 20);
            this.personPatronymicText.TabIndex = 3;
            this.personPatronymicText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            //  
            // personPatronymicLabel
            //  
            this.personPatronymicLabel.Location = new System.Drawing.Point(12, 57);
            this.personPatronymicLabel.Name = "personPatronymicLabel";
            this.personPatronymicLabel.Size = new System.Drawing.Size(100, 20);
            this.personPatronymicLabel.TabIndex = 0;
            this.personPatronymicLabel.Text = account_manager_run.Properties.Resources.PersonPatromynic;
            this.personPatronymicLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //  
            // okButton
            //  
            this.okButton.Location = new System.Drawing.Point(209, 84);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = account_manager_run.Properties.Resources.GUICommonOK;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.onOkButton);
            //  
            // PersonNameForm
            //  
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(292, 110);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.personPatronymicText);
            this.Controls.Add(this.personPatronymicLabel);
            this.Controls.Add(this.personNameText);
            this.Controls.Add(this.personNameLabel);
            this.Controls.Add(this.personSurnameText);
            this.Controls.Add(this.personSurnameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = account_manager_run.Properties.Resources.person_small_icon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PersonNameForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = account_manager_run.Properties.Resources.GUIPersonNameFormCaption;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Hiding takes precedence: when patronymicHidden is true, patronymicReadonly is ignored. A
        /// disabled patronymic box still contributes its Text to the result tuple.
        /// </summary>
        internal PersonNameForm(bool patronymicHidden = false, bool patronymicReadonly = false)
        {
            InitializeComponent();
            if (patronymicHidden)
            {
                personPatronymicLabel.Visible = false;
                personPatronymicText.Visible = false;
            }
            else
            {
                if (patronymicReadonly)
                {
                    personPatronymicLabel.Enabled = false;
                    personPatronymicText.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Доступ к выдернутым данным о ФИО
        /// </summary>
        internal Tuple<string, string, string> GetResult()
        {
            return _result;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // _result is never assigned on this path, so GetResult returns null and the caller
                // sees a cancelled dialog; returning true marks the key as handled.
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                Close();
                return true;
            }
            if (keyData == Keys.Return)
            {
                // Enter confirms when the OK button has focus, or when OK is enabled and the
                // registry apply-on-enter option is set. Otherwise the key falls through to base
                // handling, so it behaves normally in the text boxes.
                if (okButton.Focused || (okButton.Enabled && (RegistryGUIHelper.Get().GetApplyOnEnterOption())))
                {
                    _result = new Tuple<string, string, string>(
                        personSurnameText.Text,
                        personNameText.Text,
                        personPatronymicText.Text);
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    Close();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void onSurnameChanged(object sender, EventArgs e)
        {
            // The button's initial state comes from the designer, because the default surname is
            // assigned before this handler is attached. After that, it follows each surname
            // change.
            okButton.Enabled = !string.IsNullOrWhiteSpace(personSurnameText.Text);
        }

        private void onOkButton(object sender, EventArgs e)
        {
            // Field values are taken exactly as typed, with no trimming, in the order surname,
            // name, patronymic, the same as the Enter path.
            _result = new Tuple<string, string, string>(
                        personSurnameText.Text,
                        personNameText.Text,
                        personPatronymicText.Text);
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
    }
}
