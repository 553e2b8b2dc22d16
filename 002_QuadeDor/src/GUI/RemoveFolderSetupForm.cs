using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Asks what becomes of a non-empty folder's contents when the folder is removed: moved to the
    /// root, moved to another folder (chosen with FolderSearchForm), or removed with the folder.
    /// </summary>
    internal class RemoveFolderSetupForm : ColorizedForm
    {
        internal enum SetupActions { MoveToRoot, MoveToOtherFolder, RemoveWithContents }

        readonly LogicFolder _folder;
        readonly Func<List<LogicFolder>> _getFolders;
        readonly Func<Guid, bool> _isFolderAccessible;
        readonly RadioButton _toRoot, _toOther, _withContents;

        internal SetupActions SetupAction { get; private set; }
        internal LogicFolder FolderToMove { get; private set; }

        internal RemoveFolderSetupForm(LogicFolder folder, Func<List<LogicFolder>> getFolders, Func<Guid, bool> isFolderAccessible)
        {
            _folder = folder;
            _getFolders = getFolders;
            _isFolderAccessible = isFolderAccessible;

            Text = Resources.GUIRemoveFolderCaption + " " + folder.Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(340, 140);

            _toRoot = new RadioButton { Text = Resources.GUIRemoveFolderMoveToRoot, Location = new Point(12, 12), Width = 316, Checked = true };
            _toOther = new RadioButton { Text = Resources.GUIRemoveFolderMoveToOther, Location = new Point(12, 38), Width = 316 };
            _withContents = new RadioButton { Text = Resources.GUIRemoveFolderWithContents, Location = new Point(12, 64), Width = 316 };
            var ok = new Button { Text = Resources.GUICommonOK, Location = new Point(172, 104) };
            var cancel = new Button { Text = Resources.GUICommonCancel, Location = new Point(253, 104), DialogResult = DialogResult.Cancel };
            ok.Click += onOk;
            Controls.AddRange(new Control[] { _toRoot, _toOther, _withContents, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        void onOk(object sender, EventArgs e)
        {
            if (_toOther.Checked)
            {
                LogicFolder target;
                // The folder being removed can't take its own contents.
                if (!new FolderSearchForm(null, _getFolders, _isFolderAccessible).DoSearch(out target) || target == null
                    || target.FolderGuid == _folder.FolderGuid)
                    return;
                FolderToMove = target;
                SetupAction = SetupActions.MoveToOtherFolder;
            }
            else
                SetupAction = _toRoot.Checked ? SetupActions.MoveToRoot : SetupActions.RemoveWithContents;
            DialogResult = DialogResult.OK;
        }
    }
}
