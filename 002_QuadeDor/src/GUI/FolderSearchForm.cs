/*
 * A modal picker that shows the folder tree as a sorted, fully expanded TreeView and returns the
 * folder the user selects. The constructor only stores delegates, and the tree is built in
 * `onLoad`, so the folders are read when the form opens. Each folder's accessibility is checked
 * through `_isFolderAccessibleFunc`, both when building the nodes and when a node is selected.
 * Only accessible folders become `_selectedFolder`. `DoSearch` shows the dialog and returns that
 * folder only when the dialog ends with OK.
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
    internal class FolderSearchForm : AM.GUI.Theme.ColorizedForm
    {
        private LogicFolder _selectedFolder;
        /// <summary>
        /// This folder and everything under it are left out of the tree.
        /// </summary>
        private LogicFolder _initialFolder;
        private Func<List<LogicFolder>> _getFoldersFunc;
        /// <summary>
        /// Takes a folder GUID and tells whether that folder may be chosen.
        /// </summary>
        private Func<Guid, bool> _isFolderAccessibleFunc;

        private System.ComponentModel.IContainer components;
        private TreeView mainTreeView;
        private SplitContainer mainSplitter;
        private Button okButton;

        internal FolderSearchForm(LogicFolder initialFolder, Func<List<LogicFolder>> getFoldersFunc, Func<Guid, bool> isFolderAccessibleFunc)
        {
            InitializeComponent();
            GUIHelper.SetTreeViewDoubleBuffered(mainTreeView);
            _initialFolder = initialFolder;
            _getFoldersFunc = getFoldersFunc;
            _isFolderAccessibleFunc = isFolderAccessibleFunc;
        }

        internal LogicFolder GetResult()
        {
            return _selectedFolder;
        }

        /// <summary>
        /// Builds each child subtree before adding its parent node, so every node is complete when
        /// it joins the view. Skipping `_initialFolder` also drops all of its descendants.
        /// </summary>
        private void updateFolderRecourse(TreeNodeCollection currentLayer, List<LogicFolder> folders)
        {
            foreach (LogicFolder level in folders)
            {
                if (_initialFolder != null && _initialFolder == level)
                {
                    continue;
                }

                FolderTreeNode currentNode = new FolderTreeNode(level, _isFolderAccessibleFunc(level.FolderGuid));
                if (level.Children.Count > 0)
                {
                    updateFolderRecourse(currentNode.Nodes, level.Children);
                }

                currentLayer.Add(currentNode);
            }
        }

        private void onLoad(object sender, EventArgs e)
        {
            // BeginUpdate and EndUpdate hold back repainting while all the nodes are added,
            // expanded and sorted.
            mainTreeView.BeginUpdate();
            updateFolderRecourse(mainTreeView.Nodes, _getFoldersFunc());
            mainTreeView.ExpandAll();
            mainTreeView.Sort();
            mainTreeView.EndUpdate();
        }

        private void onMainTreeViewKeyUp(object sender, KeyEventArgs e)
        {
            // KeyValue 13 is Enter. It closes the dialog only after an accessible folder has been
            // selected at least once.
            if (e.KeyValue == 13 && _selectedFolder != null)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void onAfterNodeSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null || !(e.Node is FolderTreeNode))
            {
                okButton.Enabled = false;
                return;
            }

            LogicFolder selectedFolder = (e.Node as FolderTreeNode).Folder;
            // Selecting an inaccessible folder changes nothing, so the earlier selection and the
            // enabled OK button stay as they were.
            if (_isFolderAccessibleFunc(selectedFolder.FolderGuid))
            {
                okButton.Enabled = true;
                _selectedFolder = selectedFolder;
            }
        }

        internal bool DoSearch(out LogicFolder result)
        {
            // Any close other than OK, such as Escape or the window close box, returns false and a
            // null result.
            bool done = (ShowDialog() == DialogResult.OK);
            result = done ? _selectedFolder : null;
            return done;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape is caught here so that it cancels the dialog even while the tree view has
            // focus.
            if (keyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void onOkButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of the images sets the indices: the level icon is 0 and the folder icon is 1.
        /// Panel2 is fixed, so the OK row keeps its height when the form is resized.
        /// </summary>
        private void InitializeComponent()
        {
            mainTreeView = new AM.GUI.Theme.ColorizedTreeView();
            mainSplitter = new SplitContainer();
            okButton = new AM.GUI.Theme.ColorizedButton();
            ((System.ComponentModel.ISupportInitialize)mainSplitter).BeginInit();
            mainSplitter.Panel1.SuspendLayout();
            mainSplitter.Panel2.SuspendLayout();
            mainSplitter.SuspendLayout();
            SuspendLayout();

            mainTreeView.Dock = DockStyle.Fill;
            mainTreeView.Location = new Point(0, 0);
            mainTreeView.Name = "mainTreeView";
            mainTreeView.Size = new Size(376, 416);
            mainTreeView.TabIndex = 22;
            mainTreeView.AfterSelect += new TreeViewEventHandler(onAfterNodeSelect);
            mainTreeView.ImageList = new ImageList();
            mainTreeView.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            mainTreeView.ImageList.ImageSize = new Size(16, 16);
            mainTreeView.ImageList.Images.Add(Resources.level_small_icon);
            mainTreeView.ImageList.Images.Add(Resources.folder);
            mainTreeView.KeyUp += new KeyEventHandler(onMainTreeViewKeyUp);

            mainSplitter.Dock = DockStyle.Fill;
            mainSplitter.FixedPanel = FixedPanel.Panel2;
            mainSplitter.Location = new Point(0, 0);
            mainSplitter.Name = "mainSplitter";
            mainSplitter.Orientation = Orientation.Horizontal;
            mainSplitter.Panel1.Controls.Add(mainTreeView);
            mainSplitter.Panel2.Controls.Add(okButton);
            mainSplitter.Size = new Size(376, 445);
            mainSplitter.SplitterDistance = 416;
            mainSplitter.TabIndex = 23;

            okButton.Dock = DockStyle.Right;
            okButton.Enabled = false;
            okButton.Location = new Point(288, 0);
            okButton.Name = "okButton";
            okButton.Size = new Size(88, 25);
            okButton.TabIndex = 0;
            okButton.Text = Resources.GUICommonOK;
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(onOkButton);

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(376, 445);
            Controls.Add(mainSplitter);
            Icon = Resources.folder;
            DoubleBuffered = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FolderSearchForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = Resources.GUIFolderSearchFormCaption;
            Load += new EventHandler(onLoad);
            mainSplitter.Panel1.ResumeLayout(false);
            mainSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)mainSplitter).EndInit();
            mainSplitter.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
