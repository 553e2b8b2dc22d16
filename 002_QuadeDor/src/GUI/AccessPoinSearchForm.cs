/*
 * Runs a dialog for picking access points (readers) from a tree grouped by reader core type,
 * narrowed by filters for type, name, ID, area, region and in/out region. The caller passes the
 * readers to offer and two mode flags, and after an OK close reads GetResult for the marked
 * readers or GetTypeResult for a chosen type. Every filter change goes through applyFilter, which
 * starts from a copy of the full reader list, removes readers that do not match and rebuilds the
 * tree with refreshTree. The name and ID boxes delay filtering with a one-second timer. Marked
 * readers live in _selectedReaders, which outlasts each rebuild, so node marks are restored from
 * it.
 */
namespace QuadeDor.GUI
{
    using AM.GUI.Theme;
    using QuadeDor.account_manager_run.Properties;
    using QuadeDor.StorageObjects;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    internal class AccessPoinSearchForm : VolatileDataBaseForm
    {
        /// <summary>
        /// When true, a double-click returns one result and closes the dialog; it also hides the OK
        /// button and gives a shorter default height.
        /// </summary>
        private bool _isSingleSelectMode;
        /// <summary>
        /// Lets a whole type node be returned in single-select mode; when set, the bulk select menu
        /// items are not added.
        /// </summary>
        private bool _apTypePossibleAsResult;
        /// <summary>
        /// Core type string of a picked type node; stays empty unless a type node was accepted.
        /// </summary>
        private string _selectedAccessPointType;
        /// <summary>
        /// Readers the user has marked, returned by GetResult. Additions are guarded by Contains or
        /// by the node's SelectedByUser flag, so a reader is added once.
        /// </summary>
        private List<Reader> _selectedReaders;
        /// <summary>
        /// Unfiltered source set; each filter pass starts from a fresh copy of it.
        /// </summary>
        private IEnumerable<Reader> _avaliableReaders;
        private ToolStripMenuItem _bulkSelectMenuItem;
        private ToolStripMenuItem _bulkDeselectMenuItem;
        /// <summary>
        /// Delay timer for the name and ID boxes: each key restarts it, so filtering runs one
        /// second after the last key.
        /// </summary>
        private Timer _refreshTimer;
        private IContainer components;
        private ComboBox accessPointTypeCombo;
        private ColorizedButton okButton;
        private Label accessPointTypeLabel;
        private TextBox accessPointNameText;
        private Label accessPointNameLabel;
        private Label accessPointIDLabel;
        private TextBox accessPointIDText;
        private System.Windows.Forms.Panel buttonPanel;
        private ColorizedTreeView readersTree;
        private ColorizedGroupBox filterSettingsGroup;
        private ComboBox accessPointRegionCombo;
        private Label accessPointRegionLabel;
        private ComboBox accessPointAreaCombo;
        private Label accessPointAreaLabel;
        private ComboBox accessPointRegionOutCombo;
        private Label accessPointRegionOutLabel;
        private ComboBox accessPointRegionInCombo;
        private Label accessPointRegionInLabel;

        public AccessPoinSearchForm(IEnumerable<Reader> avaliableReaders, bool apTypePossibleAsResult, bool isSingleSelectMode)
        {
            _isSingleSelectMode = isSingleSelectMode;
            _selectedAccessPointType = string.Empty;
            _apTypePossibleAsResult = apTypePossibleAsResult;
            _avaliableReaders = avaliableReaders;
            _selectedReaders = new List<Reader>();
            _refreshTimer = new Timer();
            _refreshTimer.Interval = 1000;
            _refreshTimer.Tick += onRefreshTimer;
            // The designer code reads _isSingleSelectMode for the OK button's visibility, so the
            // mode fields must be set before this call.
            InitializeComponent();

            _bulkSelectMenuItem = new ToolStripMenuItem(Resources.GUIALModMenuSelectAllVisibleAps, Resources.misc_add, (s, e) => { onSelectDeselectAll(true); });
            _bulkDeselectMenuItem = new ToolStripMenuItem(Resources.GUIALModMenuDeselectAllVisibleAps, Resources.misc_cancel, (s, e) => { onSelectDeselectAll(false); });
            readersTree.ContextMenuStrip = new ContextMenuStrip();
            // Bulk marking is offered only when several readers can be chosen and types are not
            // results; otherwise the context menu stays empty.
            if ((!apTypePossibleAsResult) && (!isSingleSelectMode))
            {
                readersTree.ContextMenuStrip.Items.Add(_bulkSelectMenuItem);
                readersTree.ContextMenuStrip.Items.Add(_bulkDeselectMenuItem);
            }

            Utils.SetupReadersTreeImageList(readersTree);
        }

        private void onRefreshTimer(object sender, EventArgs e)
        {
            applyFilter();
        }

        /// <summary>
        /// Marks or unmarks every child of the selected type node, which are the readers the
        /// current filter shows. A reader node or no selection does nothing. Nodes already in the
        /// target state are skipped, so the list never gets a reader twice.
        /// </summary>
        private void onSelectDeselectAll(bool isSelected)
        {
            AccessPointTreeNode currNode = readersTree.SelectedNode as AccessPointTreeNode;
            if (currNode == null)
                return;
            if (currNode.LogicType != AccessPointTreeNode.LogicTypes.ReaderTypeNode)
                return;

            // Suppresses redraws while many nodes change.
            readersTree.BeginUpdate();
            foreach (AccessPointTreeNode subNode in currNode.Nodes)
                if (subNode.SelectedByUser != isSelected)
                {
                    subNode.SelectedByUser = isSelected;
                    if (isSelected)
                        _selectedReaders.Add(subNode.AccessPoint);
                    else
                        _selectedReaders.Remove(subNode.AccessPoint);
                }
            readersTree.EndUpdate();
            // OK stays usable only while at least one reader is marked.
            okButton.Enabled = _selectedReaders.Count != 0;
        }

        protected override Guid formGuid
        {
            get
            {
                return Utils.ACCESS_POINT_SEARCH_GUID;
            }
        }

        protected override Size defaultFormClienSize
        {
            get
            {
                // Multi-select mode is 34 pixels taller (471 against 437).
                return new Size(376, _isSingleSelectMode ? 437 : 471);
            }
        }

        internal string GetTypeResult()
        {
            return _selectedAccessPointType;
        }

        internal List<Reader> GetResult()
        {
            // Hands out the live list, not a copy; in single-select mode it is replaced by a
            // one-element list.
            return _selectedReaders;
        }

        /// <summary>
        /// Clears and rebuilds every node: one type node per distinct CoreType, titled from its
        /// first reader's DBInfo.TypeName, with one child per reader. For readers A and B of type X
        /// and C of type Y, this gives node X with two children and node Y with one.
        /// </summary>
        private void refreshTree(IEnumerable<Reader> currentlyAvaliableReaders, bool fillTypeNameCombo)
        {
            readersTree.BeginUpdate();
            readersTree.Nodes.Clear();

            var storage = CoreSingleton.Get().Storage;

            foreach (var rtypeGroup in currentlyAvaliableReaders.GroupBy(s => s.CoreType).ToList())
            {
                string typeName = rtypeGroup.First().DBInfo.TypeName;
                // Only the first load passes true, so the type combo lists types from the
                // unfiltered set and is not refilled while filtering.
                if (fillTypeNameCombo)
                    accessPointTypeCombo.Items.Add(new AccessPointTypeComboItem(typeName, rtypeGroup.Key));
                AccessPointTreeNode typeNode = new AccessPointTreeNode(typeName, rtypeGroup.Key, readersTree.Font);
                foreach (var reader in rtypeGroup)
                {
                    AccessPointTreeNode readerNode = new AccessPointTreeNode(reader, readersTree.Font);
                    typeNode.Nodes.Add(readerNode);
                    // Restores the mark on readers chosen before this rebuild.
                    if (_selectedReaders.Contains(reader))
                        readerNode.SelectedByUser = true;
                }
                readersTree.Nodes.Add(typeNode);
            }
            readersTree.ExpandAll();
            readersTree.EndUpdate();
            // Sorting runs after EndUpdate, on the finished node set.
            readersTree.Sort();
        }

        private void onFormLoad(object sender, EventArgs e)
        {
            // Item 0 is the "any" entry with an empty core type; applyFilter treats index 0 as no
            // type filter.
            accessPointTypeCombo.Items.Add(new AccessPointTypeComboItem(Resources.GUIAPSearchAnyAP, string.Empty));
            accessPointTypeCombo.SelectedItem = accessPointTypeCombo.Items[0];

            // The leading empty string is not a combo item class, so the casts in applyFilter
            // yield null for it and that filter is skipped.
            accessPointAreaCombo.Items.Add(string.Empty);
            accessPointAreaCombo.Items.AddRange(CoreSingleton.Get().Storage.Areas.Select(a => new AreaComboItem(a)).ToArray());

            accessPointRegionInCombo.Items.Add(string.Empty);
            accessPointRegionInCombo.Items.AddRange(CoreSingleton.Get().Storage.Regions.Select(r => new RegionComboItem(r)).ToArray());
            accessPointRegionOutCombo.Items.Add(string.Empty);
            accessPointRegionOutCombo.Items.AddRange(CoreSingleton.Get().Storage.Regions.Select(r => new RegionComboItem(r)).ToArray());

            // The first build uses the full list and fills the type combo.
            refreshTree(_avaliableReaders, true);
        }

        /// <summary>
        /// Select-all shows only if the clicked type node has an unmarked child, deselect-all only
        /// if it has a marked one. selectedFlag is false when the click missed every node.
        /// </summary>
        private void updateMenuVisibility(bool selectedFlag)
        {
            AccessPointTreeNode currNode = readersTree.SelectedNode as AccessPointTreeNode;
            if (currNode == null)
            {
                _bulkSelectMenuItem.SetVisibility(false);
                _bulkDeselectMenuItem.SetVisibility(false);
                return;
            }
            bool isTypeNode = currNode.LogicType == AccessPointTreeNode.LogicTypes.ReaderTypeNode;
            bool hasSelected = false;
            bool hasDeselected = false;
            foreach (var subNode in currNode.Nodes)
                if ((subNode as AccessPointTreeNode).SelectedByUser)
                    hasSelected = true;
                else
                    hasDeselected = true;

            _bulkSelectMenuItem.SetVisibility(isTypeNode && selectedFlag && hasDeselected);
            _bulkDeselectMenuItem.SetVisibility(isTypeNode && selectedFlag && hasSelected);
        }

        private void onReadersTreeMouseDown(object sender, MouseEventArgs e)
        {
            // Any mouse button first selects the node under the cursor, so the context menu and
            // double-click act on the clicked node rather than the earlier selection.
            AccessPointTreeNode currNode = readersTree.GetNodeAt(e.Location) as AccessPointTreeNode;
            if (currNode == null)
            {
                updateMenuVisibility(false);
                return;
            }
            readersTree.SelectedNode = currNode;
            updateMenuVisibility(true);
        }

        private void onElementDoubleClick(object sender, EventArgs e)
        {
            AccessPointTreeNode currNode = readersTree.SelectedNode as AccessPointTreeNode;
            if (currNode == null)
                return;

            // A type node is accepted only when types may be results; a reader node becomes the
            // sole result. Both cases close with OK.
            if (_isSingleSelectMode)
            {
                if (_apTypePossibleAsResult && (currNode.LogicType == AccessPointTreeNode.LogicTypes.ReaderTypeNode))
                {
                    _selectedAccessPointType = currNode.AccessPointTypeString;
                    DialogResult = DialogResult.OK;
                    Close();
                }

                if (currNode.LogicType == AccessPointTreeNode.LogicTypes.ReaderNode)
                {
                    _selectedReaders = new List<Reader>() { currNode.AccessPoint };
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else
            {
                // Type nodes are not toggled here; bulk marking goes through the context menu.
                // Reader nodes flip between marked and unmarked.
                if (currNode.LogicType != AccessPointTreeNode.LogicTypes.ReaderTypeNode)
                {
                    if (!_selectedReaders.Contains(currNode.AccessPoint))
                    {
                        _selectedReaders.Add(currNode.AccessPoint);
                        currNode.SelectedByUser = true;
                    }
                    else
                    {
                        _selectedReaders.Remove(currNode.AccessPoint);
                        currNode.SelectedByUser = false;
                    }

                    okButton.Enabled = _selectedReaders.Count != 0;
                }
            }
        }

        private void okButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void applyFilter()
        {
            // Stops a pending delayed run so the filter does not repeat on the next tick.
            if (_refreshTimer.Enabled)
                _refreshTimer.Stop();

            List<Reader> currentlyAvaliableReaders = new List<Reader>(_avaliableReaders);

            // Each filter is a further RemoveAll on the copy, so all active filters must match.
            // The name test ignores case; the ID test uses plain Contains.
            if (accessPointTypeCombo.SelectedIndex != 0)
                currentlyAvaliableReaders.RemoveAll(r => r.CoreType != (accessPointTypeCombo.SelectedItem as AccessPointTypeComboItem).CoreTypeString);
            if (!string.IsNullOrWhiteSpace(accessPointNameText.Text))
                currentlyAvaliableReaders.RemoveAll(r => !r.Name.ContainsNoCase(accessPointNameText.Text));
            if (!string.IsNullOrWhiteSpace(accessPointIDText.Text))
                currentlyAvaliableReaders.RemoveAll(r => !r.CoreId.Contains(accessPointIDText.Text));

            // A chosen region overrides the area filter. Area alone keeps readers whose Region is
            // one of the area's regions: if an area owns R1 and R2, a reader in R3 is removed.
            RegionComboItem regionComboItem = accessPointRegionCombo.SelectedItem as RegionComboItem;
            if (regionComboItem != null)
                currentlyAvaliableReaders.RemoveAll(r => r.Region != regionComboItem.Region);
            else
            {
                AreaComboItem areaComboItem = accessPointAreaCombo.SelectedItem as AreaComboItem;
                if (areaComboItem != null)
                {
                    List<CoreRegion> areaRegions = CoreSingleton.Get().Storage.Regions.Where(r => r.Owner == areaComboItem.Area).ToList();
                    currentlyAvaliableReaders.RemoveAll(r => areaRegions.FirstOrDefault(ar => ar == r.Region) == null);
                }
            }

            // The in and out region filters apply independently of the area and region choice.
            RegionComboItem regionInComboItem = accessPointRegionInCombo.SelectedItem as RegionComboItem;
            if (regionInComboItem != null)
                currentlyAvaliableReaders.RemoveAll(r => r.RegionIn != regionInComboItem.Region);

            RegionComboItem regionOutComboItem = accessPointRegionOutCombo.SelectedItem as RegionComboItem;
            if (regionOutComboItem != null)
                currentlyAvaliableReaders.RemoveAll(r => r.RegionOut != regionOutComboItem.Region);

            // Marked readers hidden by the filter stay in _selectedReaders and still come back
            // from GetResult.
            refreshTree(currentlyAvaliableReaders, false);
        }

        private void onReadersTreeKeyPress(object sender, KeyPressEventArgs e)
        {
            // Space acts like a double-click on the selected node.
            if (e.KeyChar == ' ')
                onElementDoubleClick(this, new EventArgs());
        }

        private void onSomeFilterParamsChanged(object sender, EventArgs e)
        {
            applyFilter();
        }

        private void onAreaChanged(object sender, EventArgs e)
        {
            // Refills the region combo with the empty entry plus the chosen area's regions. The
            // clear drops any region choice, so the area filter takes over. Choosing the empty
            // area leaves only the empty region entry.
            accessPointRegionCombo.Items.Clear();
            accessPointRegionCombo.Items.Add(string.Empty);
            if ((accessPointAreaCombo.SelectedItem != null) && (accessPointAreaCombo.SelectedItem is AreaComboItem))
            {
                AreaComboItem currAreaItem = accessPointAreaCombo.SelectedItem as AreaComboItem;
                accessPointRegionCombo.Items.AddRange(CoreSingleton.Get().Storage.Regions.Where(r => r.Owner.CoreId == currAreaItem.Area.CoreId).Select(r => new RegionComboItem(r)).ToArray());
            }

            applyFilter();
        }

        private void onFilterTextKeyUp(object sender, KeyEventArgs e)
        {
            // Enter (key value 13) filters at once; any other key restarts the one-second delay.
            if (e.KeyValue == 13)
            {
                applyFilter();
                return;
            }
            _refreshTimer.Stop();
            _refreshTimer.Start();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Unhooks and stops the timer so a pending tick cannot filter a closing form.
            _refreshTimer.Tick -= onRefreshTimer;
            _refreshTimer.Stop();
            base.OnClosing(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container when present, then lets the base form release its
            // own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            readersTree = new ColorizedTreeView();
            accessPointTypeCombo = new System.Windows.Forms.ComboBox();
            accessPointTypeLabel = new System.Windows.Forms.Label();
            accessPointNameText = new System.Windows.Forms.TextBox();
            accessPointNameLabel = new System.Windows.Forms.Label();
            accessPointIDLabel = new System.Windows.Forms.Label();
            accessPointIDText = new System.Windows.Forms.TextBox();
            filterSettingsGroup = new ColorizedGroupBox();
            accessPointRegionCombo = new System.Windows.Forms.ComboBox();
            accessPointRegionLabel = new System.Windows.Forms.Label();
            accessPointAreaCombo = new System.Windows.Forms.ComboBox();
            accessPointAreaLabel = new System.Windows.Forms.Label();
            okButton = new ColorizedButton();
            buttonPanel = new Panel();
            accessPointRegionInCombo = new ComboBox();
            accessPointRegionInLabel = new Label();
            accessPointRegionOutCombo = new ComboBox();
            accessPointRegionOutLabel = new Label();
            filterSettingsGroup.SuspendLayout();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            //
            // readersTree
            //
            readersTree.Dock = DockStyle.Fill;
            readersTree.FullRowSelect = true;
            readersTree.HideSelection = false;
            readersTree.Location = new Point(0, 194);
            readersTree.Name = "readersTree";
            readersTree.Size = new Size(481, 284);
            readersTree.TabIndex = 4;
            readersTree.DoubleClick += onElementDoubleClick;
            readersTree.KeyPress += onReadersTreeKeyPress;
            readersTree.MouseDown += onReadersTreeMouseDown;
            //
            // accessPointTypeCombo
            //
            accessPointTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            accessPointTypeCombo.FormattingEnabled = true;
            accessPointTypeCombo.Location = new Point(116, 19);
            accessPointTypeCombo.Name = "accessPointTypeCombo";
            accessPointTypeCombo.Size = new Size(189, 21);
            accessPointTypeCombo.TabIndex = 1;
            accessPointTypeCombo.SelectedValueChanged += onSomeFilterParamsChanged;
            //
            // accessPointTypeLabel
            //
            accessPointTypeLabel.Location = new Point(12, 22);
            accessPointTypeLabel.Name = "accessPointTypeLabel";
            accessPointTypeLabel.Size = new Size(99, 13);
            accessPointTypeLabel.TabIndex = 16;
            accessPointTypeLabel.Text = Resources.GUICommonType;
            accessPointTypeLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // accessPointNameText
            //
            accessPointNameText.Location = new Point(116, 144);
            accessPointNameText.Name = "accessPointNameText";
            accessPointNameText.Size = new Size(188, 20);
            accessPointNameText.TabIndex = 2;
            accessPointNameText.TextAlign = HorizontalAlignment.Center;
            accessPointNameText.KeyUp += onFilterTextKeyUp;
            //
            // accessPointNameLabel
            //
            accessPointNameLabel.Location = new Point(11, 147);
            accessPointNameLabel.Name = "accessPointNameLabel";
            accessPointNameLabel.Size = new Size(99, 13);
            accessPointNameLabel.TabIndex = 18;
            accessPointNameLabel.Text = Resources.GUICommonName;
            accessPointNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // accessPointIDLabel
            //
            accessPointIDLabel.Location = new Point(11, 171);
            accessPointIDLabel.Name = "accessPointIDLabel";
            accessPointIDLabel.Size = new Size(99, 13);
            accessPointIDLabel.TabIndex = 19;
            accessPointIDLabel.Text = Resources.GUICommonID;
            accessPointIDLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // accessPointIDText
            //
            accessPointIDText.Location = new Point(116, 168);
            accessPointIDText.Name = "accessPointIDText";
            accessPointIDText.Size = new Size(188, 20);
            accessPointIDText.TabIndex = 3;
            accessPointIDText.TextAlign = HorizontalAlignment.Center;
            accessPointIDText.KeyUp += onFilterTextKeyUp;
            //
            // filterSettingsGroup
            //
            filterSettingsGroup.Controls.Add(accessPointRegionOutCombo);
            filterSettingsGroup.Controls.Add(accessPointRegionOutLabel);
            filterSettingsGroup.Controls.Add(accessPointRegionInCombo);
            filterSettingsGroup.Controls.Add(accessPointRegionInLabel);
            filterSettingsGroup.Controls.Add(accessPointRegionCombo);
            filterSettingsGroup.Controls.Add(accessPointRegionLabel);
            filterSettingsGroup.Controls.Add(accessPointAreaCombo);
            filterSettingsGroup.Controls.Add(accessPointAreaLabel);
            filterSettingsGroup.Controls.Add(accessPointIDText);
            filterSettingsGroup.Controls.Add(accessPointTypeCombo);
            filterSettingsGroup.Controls.Add(accessPointIDLabel);
            filterSettingsGroup.Controls.Add(accessPointTypeLabel);
            filterSettingsGroup.Controls.Add(accessPointNameLabel);
            filterSettingsGroup.Controls.Add(accessPointNameText);
            filterSettingsGroup.Dock = DockStyle.Top;
            filterSettingsGroup.Location = new Point(0, 0);
            filterSettingsGroup.Name = "filterSettingsGroup";
            filterSettingsGroup.Size = new Size(481, 194);
            filterSettingsGroup.TabIndex = 21;
            filterSettingsGroup.TabStop = false;
            filterSettingsGroup.Text = Resources.GUISearchParameters;
            //
            // accessPointRegionCombo
            //
            accessPointRegionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            accessPointRegionCombo.FormattingEnabled = true;
            accessPointRegionCombo.Location = new Point(116, 69);
            accessPointRegionCombo.Name = "accessPointRegionCombo";
            accessPointRegionCombo.Size = new Size(189, 21);
            accessPointRegionCombo.TabIndex = 22;
            accessPointRegionCombo.SelectedValueChanged += onSomeFilterParamsChanged;
            //
            // accessPointRegionLabel
            //
            accessPointRegionLabel.Location = new Point(12, 72);
            accessPointRegionLabel.Name = "accessPointRegionLabel";
            accessPointRegionLabel.Size = new Size(99, 13);
            accessPointRegionLabel.TabIndex = 23;
            accessPointRegionLabel.Text = Resources.RegionCaption;
            accessPointRegionLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // accessPointAreaCombo
            //
            accessPointAreaCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            accessPointAreaCombo.FormattingEnabled = true;
            accessPointAreaCombo.Location = new Point(116, 44);
            accessPointAreaCombo.Name = "accessPointAreaCombo";
            accessPointAreaCombo.Size = new Size(189, 21);
            accessPointAreaCombo.TabIndex = 20;
            accessPointAreaCombo.SelectedValueChanged += onAreaChanged;
            //
            // accessPointAreaLabel
            //
            accessPointAreaLabel.Location = new Point(12, 47);
            accessPointAreaLabel.Name = "accessPointAreaLabel";
            accessPointAreaLabel.Size = new Size(99, 13);
            accessPointAreaLabel.TabIndex = 21;
            accessPointAreaLabel.Text = Resources.AreaCaption;
            accessPointAreaLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // okButton
            //
            okButton.Dock = DockStyle.Right;
            okButton.Enabled = false;
            okButton.Location = new Point(406, 0);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 22;
            okButton.Text = Resources.GUICommonOK;
            okButton.UseVisualStyleBackColor = true;
            okButton.Visible = !_isSingleSelectMode;
            okButton.Click += okButtonClick;
            //
            // buttonPanel
            //
            buttonPanel.Controls.Add(okButton);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Location = new Point(0, 478);
            buttonPanel.Name = "buttonPanel";
            buttonPanel.Size = new Size(481, 23);
            buttonPanel.TabIndex = 22;
            //
            // accessPointRegionInCombo
            //
            accessPointRegionInCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            accessPointRegionInCombo.FormattingEnabled = true;
            accessPointRegionInCombo.Location = new Point(116, 94);
            accessPointRegionInCombo.Name = "accessPointRegionInCombo";
            accessPointRegionInCombo.Size = new Size(189, 21);
            accessPointRegionInCombo.TabIndex = 24;
            accessPointRegionInCombo.SelectedValueChanged += onSomeFilterParamsChanged;
            //
            // accessPointRegionInLabel
            //
            accessPointRegionInLabel.Location = new Point(12, 97);
            accessPointRegionInLabel.Name = "accessPointRegionInLabel";
            accessPointRegionInLabel.Size = new Size(99, 13);
            accessPointRegionInLabel.TabIndex = 25;
            accessPointRegionInLabel.Text = Resources.GUIPersonLocFilterExit;
            accessPointRegionInLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // accessPointRegionOutCombo
            //
            accessPointRegionOutCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            accessPointRegionOutCombo.FormattingEnabled = true;
            accessPointRegionOutCombo.Location = new Point(116, 119);
            accessPointRegionOutCombo.Name = "accessPointRegionOutCombo";
            accessPointRegionOutCombo.Size = new Size(189, 21);
            accessPointRegionOutCombo.TabIndex = 26;
            accessPointRegionOutCombo.SelectedValueChanged += onSomeFilterParamsChanged;
            //
            // accessPointRegionOutLabel
            //
            accessPointRegionOutLabel.Location = new Point(12, 122);
            accessPointRegionOutLabel.Name = "accessPointRegionOutLabel";
            accessPointRegionOutLabel.Size = new Size(99, 13);
            accessPointRegionOutLabel.TabIndex = 27;
            accessPointRegionOutLabel.Text = Resources.GUIPersonLocFilterEntry;
            accessPointRegionOutLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // AccessPoinSearchForm
            //
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            ClientSize = applyGUIParamsAndGetSize();
            MinimumSize = ClientSize;
            Controls.Add(readersTree);
            Controls.Add(filterSettingsGroup);
            Controls.Add(buttonPanel);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.Sizable;
            Icon = Resources.level_small_icon;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AccessPoinSearchForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = Resources.GUIAPSearchFormCaption;
            Load += onFormLoad;
            filterSettingsGroup.ResumeLayout(false);
            filterSettingsGroup.PerformLayout();
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
