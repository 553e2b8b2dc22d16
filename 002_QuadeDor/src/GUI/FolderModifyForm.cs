/*
 * A small dialog that renames one LogicFolder inside the CoreMain folder tree. It writes the new
 * name to the folder, then checks the whole tree for another folder with the same name. A warning
 * appears if a name matches exactly or differs only in letter case. If the user accepts the
 * warning, the dialog still closes with OK. The OK button and the Enter key both go through
 * `checkUpdatedData`, and the caller reads the outcome from `DialogResult` and `GetResult`.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;
using JaldeRen;

namespace QuadeDor.GUI
{
    internal class FolderModifyForm : ModifyFormBase
    {
        private CoreMain _coreMain;
        private LogicFolder _folder;

        private System.ComponentModel.IContainer components;
        private Label folderNameLabel;
        private TextBox folderNameText;
        private Button cancelButton;
        private Button okButton;

        protected override Guid formGuid
        {
            get { return Utils.FOLDER_MODIFY_GUID; }
        }

        /// <summary>
        /// Matches the ClientSize set in InitializeComponent.
        /// </summary>
        protected override Size defaultFormClienSize
        {
            get { return new Size(352, 68); }
        }

        internal FolderModifyForm(CoreMain coreMain, LogicFolder folder)
        {
            InitializeComponent();
            _folder = folder;
            _coreMain = coreMain;
            // Assigning the text raises TextChanged, so `onNameChanged` enables OK at once when
            // the current name is not blank.
            folderNameText.Text = _folder.Name;
        }

        /// <summary>
        /// Returns the whole CoreMain rather than the folder, because the folder is renamed in
        /// place inside it.
        /// </summary>
        internal override StorageObject GetResult()
        {
            return _coreMain;
        }

        private void onNameChanged(object sender, EventArgs e)
        {
            okButton.Enabled = !string.IsNullOrWhiteSpace(folderNameText.Text);
        }

        /// <summary>
        /// Walks one level and then each subtree depth-first, and stops at the first clash. An
        /// exact match reports the precise-duplicate message; otherwise a case-insensitive match
        /// reports the case message. For example, an existing "Work" against "work" gives the case
        /// warning. `folderToSkip` is passed over together with its children, so names inside the
        /// edited folder's own subtree are never compared.
        /// </summary>
        private bool checkFolderName(List<LogicFolder> foldersLevel, string checkedName, LogicFolder folderToSkip, out string warningMessage)
        {
            foreach (LogicFolder f in foldersLevel)
            {
                if (f == folderToSkip)
                {
                    continue;
                }

                if (f.Name == checkedName)
                {
                    warningMessage = Resources.GUIFolderModFormPrecDupl;
                    return false;
                }

                if (StringExtension.CompareNoCase(f.Name, checkedName))
                {
                    warningMessage = Resources.GUIFolderModFormCaseDupl;
                    return false;
                }

                // The recursive call fills `warningMessage`, which is returned unchanged.
                if (f.Children.Count > 0 && !checkFolderName(f.Children, checkedName, folderToSkip, out warningMessage))
                {
                    return false;
                }
            }

            warningMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// The name is written to the folder before validation, so the folder keeps the typed name
        /// even if the user cancels the warning and the dialog stays open.
        /// </summary>
        private void checkUpdatedData()
        {
            _folder.Name = folderNameText.Text;
            string warning;
            // On a clash, choosing OK in the warning lets the rename go through anyway; Cancel
            // leaves the dialog open for another edit.
            if (!checkFolderName(_coreMain.LevelFolders, folderNameText.Text, _folder, out warning)
                && MessageBox.Show(warning, Resources.GUILogicSystemWarning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
            {
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void onOkButton(object sender, EventArgs e)
        {
            checkUpdatedData();
        }

        private void onCancelButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter works only when the box is not blank, the same rule that enables the OK
            // button.
            if (keyData == Keys.Return && !string.IsNullOrWhiteSpace(folderNameText.Text))
            {
                checkUpdatedData();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            folderNameLabel = new Label();
            folderNameText = new TextBox();
            cancelButton = new AM.GUI.Theme.ColorizedButton();
            okButton = new AM.GUI.Theme.ColorizedButton();
            SuspendLayout();

            folderNameLabel.Location = new Point(5, 16);
            folderNameLabel.Name = "folderNameLabel";
            folderNameLabel.Size = new Size(51, 13);
            folderNameLabel.TabIndex = 0;
            folderNameLabel.Text = Resources.GUICommonName;

            folderNameText.Location = new Point(62, 13);
            folderNameText.Name = "folderNameText";
            folderNameText.Size = new Size(286, 20);
            folderNameText.TabIndex = 1;
            folderNameText.TextChanged += new EventHandler(onNameChanged);

            cancelButton.Location = new Point(271, 39);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(77, 23);
            cancelButton.TabIndex = 2;
            cancelButton.Text = Resources.GUICommonCancel;
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new EventHandler(onCancelButton);

            okButton.Enabled = false;
            okButton.Location = new Point(188, 39);
            okButton.Name = "okButton";
            okButton.Size = new Size(77, 23);
            okButton.TabIndex = 3;
            okButton.Text = Resources.GUICommonOK;
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(onOkButton);

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(352, 68);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            Controls.Add(folderNameText);
            Controls.Add(folderNameLabel);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = Resources.folder;
            Name = "FolderNameForm";
            Text = Resources.GUIFolderModFormCaption;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
