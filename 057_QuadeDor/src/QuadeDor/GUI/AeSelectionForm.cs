/*
 * Shows a modal checkbox tree built from an AE server configuration and returns the sources the
 * user picks. The constructor fills three top-level branches: areas; event types with their
 * categories, attributes, conditions and sub-conditions; and sources. Each source node is paired
 * with a matching item already under the existing server, if there is one. Checking a node pushes
 * its state down the subtree, and double-clicking a source toggles it and shows it in bold.
 * Proceed copies only checked source nodes into the result list and closes the dialog with OK, so
 * GetResult is read after ShowDialog returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.opc_wrapper_run.Properties;
using AxxOpcRcw.Misc;
using JaldeRen;
using JaldeRen.Synchronization;
using DRAREREX.Misc;

namespace QuadeDor.GUI
{
    internal class AeSelectionForm : Form
    {
        /// <summary>
        /// Parent of the source nodes, kept so Proceed can walk them without searching the tree.
        /// </summary>
        private TreeNode _sourcesNode;

        /// <summary>
        /// Returns the live list, not a copy. It stays empty until Proceed, and is null when the
        /// designer constructor was used.
        /// </summary>
        internal List<Tuple<AeSource, ItemAe>> GetResult()
        {
            return _resultElements;
        }

        /// <summary>
        /// May be null, and then no source is matched to an existing item.
        /// </summary>
        private readonly DrarerexServerBase _existedServer;
        private List<Tuple<AeSource, ItemAe>> _resultElements;

        private IContainer components;
        private TreeViewNoAutoExpand itemsTree;
        private Button proceedButton;
        private TableLayoutPanel tableLayoutPanel1;

        internal AeSelectionForm() // required for designer
        {
            _resultElements = null;
            _sourcesNode = null;
            InitializeComponent();
        }

        internal AeSelectionForm(DrarerexServerBase existedServer, AeConfiguration configuration)
        {
            _existedServer = existedServer;
            _resultElements = new List<Tuple<AeSource, ItemAe>>();
            InitializeComponent();

            GUIHelper.SetTreeViewDoubleBuffered(itemsTree);
            // Image indices follow the order of adding: 0 area, 1 event, 2 category, 3 attribute,
            // 4 condition, 5 sub-condition, 6 source. The node constructors below and
            // OpcAeSourceNode rely on these numbers.
            var imgList = new ImageList();
            imgList.Images.Add(Resources.ae_area);
            imgList.Images.Add(Resources.ae_event);
            imgList.Images.Add(Resources.ae_cat);
            imgList.Images.Add(Resources.ae_attr);
            imgList.Images.Add(Resources.ae_cond);
            imgList.Images.Add(Resources.ae_sub_cond);
            imgList.Images.Add(Resources.ae_source);
            imgList.ColorDepth = ColorDepth.Depth32Bit;
            imgList.ImageSize = new Size(14, 14);
            itemsTree.ImageList = imgList;
            // Batches the node inserts so the tree repaints once at EndUpdate.
            itemsTree.BeginUpdate();

            // Area text prefers the qualified name and falls back to the plain name when the
            // qualified name is null or empty.
            itemsTree.Nodes.Add(new TreeNode(
                "Areas",
                0,
                0,
                configuration.Areas.Select(a => new TreeNode(String.IsNullOrEmpty(a.QualifiedName) ? a.Name : a.QualifiedName)).ToArray()
                ));

            var eventTypes = new TreeNode("Event types", 1, 1);
            // Every enum value gets a node, even when the configuration lists no categories for
            // it; such nodes stay empty.
            foreach (AeEventType eventType in Enum.GetValues(typeof(AeEventType)))
            {
                var etype = new TreeNode(eventType.ToString(), 1, 1);
                IReadOnlyList<AeEventCategory> eventCategories;
                if (configuration.EventCategories.TryGetValue(eventType, out eventCategories))
                {
                    foreach (var eventCategory in eventCategories)
                    {
                        var cat = new TreeNode(eventCategory.Description, 2, 2);
                        cat.Nodes.AddRange(eventCategory.Attributes.Select(attr => new TreeNode(attr.Value.Description, 3, 3)).ToArray());
                        cat.Nodes.AddRange(eventCategory.Conditions
                            .Select(cond => new TreeNode(cond.Name, 4, 4, cond.SubConditions
                                .Select(sc => new TreeNode(sc, 5, 5))
                                .ToArray()
                                )).ToArray());
                        etype.Nodes.Add(cat);
                    }
                }
                eventTypes.Nodes.Add(etype);
            }
            itemsTree.Nodes.Add(eventTypes);

            // Each source is matched to the first ItemAe under the existing server whose ItemID
            // equals the source name. No match, or no existing server, leaves the link null.
            _sourcesNode = new TreeNode(
                "Sources",
                6,
                6,
                configuration.Sources.Select(source => new OpcAeSourceNode(source, _existedServer == null ? null : _existedServer.FindFirstChild<ItemAe>(i => i.ItemID == source.Name, false))).ToArray()
                );
            itemsTree.Nodes.Add(_sourcesNode);

            itemsTree.EndUpdate();
        }

        private void afterNodeCheckChanged(object sender, TreeViewEventArgs e)
        {
            // Setting Checked on a child raises AfterCheck again, so this handler recurses and the
            // whole subtree follows the clicked node.
            foreach (var node in e.Node.Nodes)
                ((TreeNode)node).Checked = e.Node.Checked;
        }

        private void onApplyButton(object sender, EventArgs e)
        {
            // The cast holds because the constructor fills this branch only with OpcAeSourceNode.
            // Checks on area or event-type nodes are never collected.
            foreach(OpcAeSourceNode node in _sourcesNode.Nodes)
                if (node.Checked)
                    _resultElements.Add(Tuple.Create<AeSource, ItemAe>(node.Source, node.ExistedItem));

            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        private void onNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var node = e.Node as OpcAeSourceNode;
            if (null != node)
            {
                node.Checked = !node.Checked;
                node.NodeFont = new Font(SystemFonts.DefaultFont, (node.Checked) ? FontStyle.Bold : FontStyle.Regular);
                node.Text = node.Text; // to renew font
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AeSelectionForm));
            proceedButton = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            itemsTree = new TreeViewNoAutoExpand();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // proceedButton
            // 
            proceedButton.Dock = DockStyle.Right;
            proceedButton.Location = new Point(250, 404);
            proceedButton.Margin = new Padding(1);
            proceedButton.Name = "proceedButton";
            proceedButton.Size = new Size(75, 24);
            proceedButton.TabIndex = 1;
            proceedButton.Text = "Proceed";
            proceedButton.UseVisualStyleBackColor = true;
            proceedButton.Click += onApplyButton;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.BackColor = Color.Transparent;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(proceedButton, 0, 1);
            tableLayoutPanel1.Controls.Add(itemsTree, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            tableLayoutPanel1.Size = new Size(326, 429);
            tableLayoutPanel1.TabIndex = 3;
            // 
            // itemsTree
            // 
            itemsTree.BackColor = SystemColors.GradientInactiveCaption;
            itemsTree.Dock = DockStyle.Fill;
            itemsTree.Location = new Point(1, 1);
            itemsTree.Margin = new Padding(1);
            itemsTree.Name = "itemsTree";
            itemsTree.ShowNodeToolTips = true;
            itemsTree.Size = new Size(324, 401);
            itemsTree.TabIndex = 1;
            itemsTree.AfterCheck += afterNodeCheckChanged;
            itemsTree.NodeMouseDoubleClick += onNodeMouseDoubleClick;
            // 
            // AeSelectionForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ActiveCaption;
            ClientSize = new Size(326, 429);
            Controls.Add(tableLayoutPanel1);
            DoubleBuffered = true;
            Icon = Resources.ae_icon;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(320, 400);
            Name = "AeSelectionForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "AE sources selection";
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Tree node for one AE source that carries the source and the already existing item, if any. A
    /// linked node is drawn in the hot-track color.
    /// </summary>
    internal class OpcAeSourceNode : TreeNode
    {
        internal readonly AeSource Source;
        internal readonly ItemAe ExistedItem;

        internal OpcAeSourceNode(AeSource element, ItemAe existedItem) : base(element.Name)
        {
            Source = element;
            ExistedItem = existedItem;

            if (null != ExistedItem)
                ForeColor = SystemColors.HotTrack;

            ImageIndex = 6;
            SelectedImageIndex = ImageIndex;
        }
    }
}
