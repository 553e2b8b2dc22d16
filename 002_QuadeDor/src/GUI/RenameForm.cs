/*
 * A small rename dialog that starts with the current name filled in and returns the edited name
 * through GetResult. OK is enabled only while the text is not blank and differs from the initial
 * name. Escape closes the dialog as Cancel. Enter accepts when OK has focus, or when OK is enabled
 * and the registry apply-on-enter option is set.
 */
using AM.GUI.Theme;
using System;
using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI {
    internal class RenameForm : ColorizedForm {
        private string _result;
        private string _initialName;

        private System.ComponentModel.IContainer components;
        private Label nameLabel;
        private TextBox nameText;
        private Button okButton;

        /// <summary>
        /// _initialName must be set before nameText.Text, because that assignment can raise
        /// TextChanged, and onSurnameChanged compares the text against _initialName.
        /// </summary>
        internal RenameForm(string initialName) {
            InitializeComponent();

            _initialName = initialName;
            nameText.Text = initialName;
        }

        /// <summary>
        /// Returns null unless the dialog was closed through OK or Enter.
        /// </summary>
        internal string GetResult() {
            return _result;
        }

        protected override bool ProcessCmdKey( ref Message msg, Keys keyData ) {
            if( keyData == Keys.Escape ) {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return true;

            } else if( keyData == Keys.Enter ) {
                // When neither condition holds, Enter falls through to the base handling, and the
                // dialog stays open.
                if( okButton.Focused || ( okButton.Enabled && RegistryGUIHelper.Get().GetApplyOnEnterOption() ) ) {
                    _result = nameText.Text;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                    return true;
                }
            }
            return base.ProcessCmdKey( ref msg, keyData );
        }

        private void onSurnameChanged( object sender, EventArgs e ) {
            okButton.Enabled = !string.IsNullOrWhiteSpace( nameText.Text ) && nameText.Text != _initialName;
        }

        private void onOkButton( object sender, EventArgs e ) {
            _result = nameText.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.nameLabel = new Label();
            this.nameText = new TextBox();
            this.okButton = new ColorizedButton();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.Location = new System.Drawing.Point( 12, 5 );
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size( 59, 20 );
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = QuadeDor.account_manager_run.Properties.Resources.Name;
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // nameText
            // 
            this.nameText.Location = new System.Drawing.Point( 77, 6 );
            this.nameText.MaxLength = 255;
            this.nameText.Name = "nameText";
            this.nameText.Size = new System.Drawing.Size( 166, 20 );
            this.nameText.TabIndex = 1;
            this.nameText.Text = string.Empty;
            this.nameText.TextAlign = HorizontalAlignment.Center;
            this.nameText.TextChanged += new EventHandler( this.onSurnameChanged );
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point( 168, 32 );
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size( 75, 23 );
            this.okButton.TabIndex = 4;
            this.okButton.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonOK;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler( this.onOkButton );
            // 
            // RenameForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size( 247, 59 );
            this.Controls.Add( this.okButton );
            this.Controls.Add( this.nameText );
            this.Controls.Add( this.nameLabel );
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = QuadeDor.account_manager_run.Properties.Resources.mainGuiIcon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = QuadeDor.account_manager_run.Properties.Resources.GUIRenameFormCaption;
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
