namespace QuadeDor.GUI
{
    partial class DepartmentView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TreeView _depTree;
        private System.Windows.Forms.SplitContainer _treeToPropsSplitter;
        private System.Windows.Forms.PropertyGrid _depPropertyGrid;
        private System.Windows.Forms.Panel _buttonsPanel;
        private System.Windows.Forms.Button _searchDepartmentButton;
        private System.Windows.Forms.Button _addRootDepartmentButton;
        private System.Windows.Forms.ToolStripMenuItem _removeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _changeParentMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _changeParentToRootMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _createChilDepMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _createRootDepMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _makeDepartmentReportMenuItem;
        private System.Windows.Forms.SplitContainer _personTreeSplitter;
        private PersonView _mainPersonView;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent(QuadeDor.Objects.Root root, WaitController waitController)
        {
            this.components = new System.ComponentModel.Container();
            this._depTree = new AM.GUI.Theme.ColorizedTreeView();
            this._treeToPropsSplitter = new System.Windows.Forms.SplitContainer();
            this._buttonsPanel = new System.Windows.Forms.Panel();
            this._searchDepartmentButton = new AM.GUI.Theme.ColorizedButton();
            this._addRootDepartmentButton = new AM.GUI.Theme.ColorizedButton();
            this._depPropertyGrid = new AM.GUI.Theme.ColorizedPropertyGrid();
            this._removeMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUIDepViewMenuRemove, (global::System.Drawing.Image)(QuadeDor.account_manager_run.Properties.Resources.misc_cancel), new System.EventHandler((object s, System.EventArgs e) => { this.onRemove(); }));
            this._changeParentMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUIDepViewMenuMove, (global::System.Drawing.Image)QuadeDor.account_manager_run.Properties.Resources.misc_change, new System.EventHandler((object s, System.EventArgs e) => { this.onChangeParent(false); }));
            this._changeParentToRootMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUIDepViewMenuMoveRoot, (global::System.Drawing.Image)QuadeDor.account_manager_run.Properties.Resources.misc_change, new System.EventHandler((object s, System.EventArgs e) => { this.onChangeParent(true); }));
            this._createChilDepMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUIDepViewMenuCreateChild, (global::System.Drawing.Image)QuadeDor.account_manager_run.Properties.Resources.misc_add, this.onCreateChildDepartment);
            this._createRootDepMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUIDepViewMenuCreateRoot, (global::System.Drawing.Image)QuadeDor.account_manager_run.Properties.Resources.misc_add, this.onCreateRootDepartment);
            this._makeDepartmentReportMenuItem = new System.Windows.Forms.ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUIReportMenuDepartmentReport, (global::System.Drawing.Image)QuadeDor.account_manager_run.Properties.Resources.misc_report, this.onMakeDepartmentReport);
            this._mainPersonView = new PersonView(root, Utils.VIEW_DEP_PERSONS_GUID, waitController, true, true);
            this._personTreeSplitter = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this._treeToPropsSplitter)).BeginInit();
            this._treeToPropsSplitter.Panel1.SuspendLayout();
            this._treeToPropsSplitter.Panel2.SuspendLayout();
            this._treeToPropsSplitter.SuspendLayout();
            this._buttonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._personTreeSplitter)).BeginInit();
            this._personTreeSplitter.Panel1.SuspendLayout();
            this._personTreeSplitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // _depTree
            // 
            this._depTree.AllowDrop = true;
            this._depTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this._depTree.HideSelection = false;
            this._depTree.ImageIndex = 0;
            this._depTree.Location = new System.Drawing.Point(0, 0);
            this._depTree.Name = "_depTree";
            this._depTree.SelectedImageIndex = 0;
            this._depTree.Size = new System.Drawing.Size(223, 430);
            this._depTree.TabIndex = 0;
            this._depTree.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.beforeSelect);
            this._depTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.afterSelect);
            this._depTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.depTreeNodeMouseClick);
            this._depTree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.depTreeNodeMouseDoubleClick);
            this._depTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.onDragDrop);
            this._depTree.DragOver += new System.Windows.Forms.DragEventHandler(this.onDragOver);
            this._depTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this.onTreeKeyUp);
            this._depTree.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.depTreeMouseDoubleClick);
            this._depTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.depTreeMouseDown);
            this._depTree.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this._depTree.ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._removeMenuItem,
            this._changeParentMenuItem,
            this._changeParentToRootMenuItem,
            this._createChilDepMenuItem,
            this._createRootDepMenuItem,
            this._makeDepartmentReportMenuItem});
            this._depTree.ImageList = new System.Windows.Forms.ImageList();
            this._depTree.ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._depTree.ImageList.ImageSize = new System.Drawing.Size(16, 16);
            PersonIconsHelper.FillImageList(this._depTree.ImageList.Images);
            // 
            // _treeToPropsSplitter
            // 
            this._treeToPropsSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this._treeToPropsSplitter.Location = new System.Drawing.Point(0, 0);
            this._treeToPropsSplitter.Name = "_treeToPropsSplitter";
            this._treeToPropsSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _treeToPropsSplitter.Panel1
            // 
            this._treeToPropsSplitter.Panel1.Controls.Add(this._depTree);
            this._treeToPropsSplitter.Panel1.Controls.Add(this._buttonsPanel);
            // 
            // _treeToPropsSplitter.Panel2
            // 
            this._treeToPropsSplitter.Panel2.Controls.Add(this._depPropertyGrid);
            this._treeToPropsSplitter.Size = new System.Drawing.Size(223, 637);
            this._treeToPropsSplitter.SplitterDistance = 455;
            this._treeToPropsSplitter.TabIndex = 1;
            // 
            // _buttonsPanel
            // 
            this._buttonsPanel.Controls.Add(this._searchDepartmentButton);
            this._buttonsPanel.Controls.Add(this._addRootDepartmentButton);
            this._buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonsPanel.Location = new System.Drawing.Point(0, 430);
            this._buttonsPanel.Name = "_buttonsPanel";
            this._buttonsPanel.Size = new System.Drawing.Size(223, 25);
            this._buttonsPanel.TabIndex = 0;
            // 
            // _searchDepartmentButton
            // 
            this._searchDepartmentButton.Dock = System.Windows.Forms.DockStyle.Right;
            this._searchDepartmentButton.Image = QuadeDor.account_manager_run.Properties.Resources.misc_search;
            this._searchDepartmentButton.Location = new System.Drawing.Point(173, 0);
            this._searchDepartmentButton.Name = "_searchDepartmentButton";
            this._searchDepartmentButton.Size = new System.Drawing.Size(25, 25);
            this._searchDepartmentButton.TabIndex = 1;
            this._searchDepartmentButton.UseVisualStyleBackColor = true;
            this._searchDepartmentButton.Click += new System.EventHandler(this.onSearchDepartment);
            // 
            // _addRootDepartmentButton
            // 
            this._addRootDepartmentButton.Dock = System.Windows.Forms.DockStyle.Right;
            this._addRootDepartmentButton.Image = QuadeDor.account_manager_run.Properties.Resources.misc_add;
            this._addRootDepartmentButton.Location = new System.Drawing.Point(198, 0);
            this._addRootDepartmentButton.Name = "_addRootDepartmentButton";
            this._addRootDepartmentButton.Size = new System.Drawing.Size(25, 25);
            this._addRootDepartmentButton.TabIndex = 0;
            this._addRootDepartmentButton.UseVisualStyleBackColor = true;
            this._addRootDepartmentButton.Click += new System.EventHandler(this.onCreateRootDepartment);
            // 
            // _depPropertyGrid
            // 
            this._depPropertyGrid.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this._depPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._depPropertyGrid.HelpVisible = false;
            this._depPropertyGrid.Location = new System.Drawing.Point(0, 0);
            this._depPropertyGrid.Name = "_depPropertyGrid";
            this._depPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this._depPropertyGrid.Size = new System.Drawing.Size(223, 178);
            this._depPropertyGrid.TabIndex = 0;
            this._depPropertyGrid.ToolbarVisible = false;
            // 
            // _mainPersonView
            // 
            this._mainPersonView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainPersonView.Location = new System.Drawing.Point(0, 0);
            this._mainPersonView.Name = "personView";
            this._mainPersonView.Size = new System.Drawing.Size(486, 345);
            this._mainPersonView.TabIndex = 0;
            // 
            // _personTreeSplitter
            // 
            this._personTreeSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this._personTreeSplitter.Location = new System.Drawing.Point(0, 0);
            this._personTreeSplitter.Name = "_personTreeSplitter";
            // 
            // _personTreeSplitter.Panel1
            // 
            this._personTreeSplitter.Panel1.Controls.Add(this._treeToPropsSplitter);
            this._personTreeSplitter.Size = new System.Drawing.Size(670, 637);
            this._personTreeSplitter.SplitterDistance = 223;
            this._personTreeSplitter.TabIndex = 2;
            // 
            // _personTreeSplitter.Panel2
            // 
            this._personTreeSplitter.Panel2.Controls.Add(this._mainPersonView);
            // 
            // DepartmentView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._personTreeSplitter);
            this.Name = "DepartmentView";
            this.Size = applyGUIParamsAndGetSize();
            this._treeToPropsSplitter.Panel1.ResumeLayout(false);
            this._treeToPropsSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._treeToPropsSplitter)).EndInit();
            this._treeToPropsSplitter.ResumeLayout(false);
            this._buttonsPanel.ResumeLayout(false);
            this._personTreeSplitter.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._personTreeSplitter)).EndInit();
            this._personTreeSplitter.ResumeLayout(false);
            this.ResumeLayout(false);            
        }
        #endregion
    }
}
