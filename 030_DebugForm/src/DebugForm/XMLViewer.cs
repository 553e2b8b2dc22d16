/*
 * Shows an XML element in a tool window in two ways: a read-only rich text box with the element's
 * text, and a tree of its nested elements next to a property grid. The XElement constructor fills
 * both views. Selecting a tree node builds a property list from the element carried by that
 * TreeXNode and hands it to the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace DebugForm
{
    /// <summary>
    /// Host window for XML viewer.
    /// </summary>
    class XMLViewer : Form
    {
        /// <summary>
        /// Container for window components.
        /// </summary>
        private IContainer components;
        /// Treeview for XML tree.
        private TreeView xmlTreeView;
        /// Main splitter with XML tree at left and property Grid at right.
        private SplitContainer mainSplitter;
        /// Property grid for element.
        private PropertyGrid elementPropGrid;
        /// Main tab control.
        private TabControl mainTabView;
        /// Plain tab page.
        private TabPage plainViewTabPage;
        /// Plain rich text box.
        private RichTextBox plainRichText;
        /// Tree view tab page.
        private TabPage treeViewTabPage;

        /// Default constructor
        internal XMLViewer() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Convert XML element and its links to tree node..
        /// </summary>
        /// <param name="element">Element to convert.</param>
        /// <param name="nodesLayer">Collection layer of node.</param>
        private void addNodeRecourse(XElement element, TreeNodeCollection nodesLayer)
        {
            // The node is labelled with the element's local name. Its children are attached before
            // the node joins the layer, so each subtree is complete when added: <a><b/><c/></a>
            // gives node a with children b and c in document order.
            TreeXNode node = new TreeXNode(element);
            if (element.HasElements)
            {
                foreach (XElement subElement in element.Elements())
                {
                    addNodeRecourse(subElement, node.Nodes);
                }
            }
            nodesLayer.Add(node);
        }

        /// <summary>
        /// XML element based constructor.
        /// </summary>
        internal XMLViewer(XElement rootElement) : base()
        {
            InitializeComponent();
            // BeginUpdate and EndUpdate stop the tree repainting after every insertion. ExpandAll
            // runs afterwards so the whole hierarchy is visible when the window opens.
            xmlTreeView.BeginUpdate();
            addNodeRecourse(rootElement, xmlTreeView.Nodes);
            xmlTreeView.EndUpdate();
            xmlTreeView.ExpandAll();
            // XElement.ToString returns the element with indentation, so the plain tab shows
            // formatted XML.
            plainRichText.Text = rootElement.ToString();
        }

        /// <summary>
        /// Select element.
        /// </summary>
        /// <param name="sender">Caller.</param>
        /// <param name="e">Arguments.</param>
        private void afterSelectElement(object sender, TreeViewEventArgs e)
        {
            // Nodes that are not TreeXNode carry no element, so the grid is cleared.
            TreeXNode selectedNode = e.Node as TreeXNode;
            if (selectedNode == null)
            {
                elementPropGrid.SelectedObject = null;
                return;
            }

            List<CustomProperty> propList = new List<CustomProperty>()
            { new CustomProperty(selectedNode.Element.Name.LocalName, "Name", "Common") };

            // Value is shown only for leaf elements, because the Value of an element with children
            // joins the text of all its descendants.
            if (!selectedNode.Element.HasElements)
            {
                propList.Add(new CustomProperty(selectedNode.Element.Value, "Value", "Common"));
            }

            // For a leaf <item id="5">x</item>, the grid shows Name=item and Value=x under Common,
            // and id=5 under Attributes.
            propList.AddRange(selectedNode.Element.Attributes().Select(attr => new CustomProperty(attr.Value, attr.Name.LocalName, "Attributes")));
            elementPropGrid.SelectedObject = new CustomType(propList);
        }

        /// Dispose.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Window form generated code
        private void InitializeComponent()
        {
            this.xmlTreeView = new System.Windows.Forms.TreeView();
            this.mainSplitter = new System.Windows.Forms.SplitContainer();
            this.elementPropGrid = new System.Windows.Forms.PropertyGrid();
            this.mainTabView = new System.Windows.Forms.TabControl();
            this.plainViewTabPage = new System.Windows.Forms.TabPage();
            this.plainRichText = new System.Windows.Forms.RichTextBox();
            this.treeViewTabPage = new System.Windows.Forms.TabPage();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).BeginInit();
            this.mainSplitter.Panel1.SuspendLayout();
            this.mainSplitter.Panel2.SuspendLayout();
            this.mainSplitter.SuspendLayout();
            this.mainTabView.SuspendLayout();
            this.plainViewTabPage.SuspendLayout();
            this.treeViewTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // xmlTreeView
            // 
            this.xmlTreeView.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.xmlTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xmlTreeView.Location = new System.Drawing.Point(0, 0);
            this.xmlTreeView.Name = "xmlTreeView";
            this.xmlTreeView.Size = new System.Drawing.Size(362, 461);
            this.xmlTreeView.TabIndex = 0;
            this.xmlTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.afterSelectElement);
            // 
            // mainSplitter
            // 
            this.mainSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitter.Location = new System.Drawing.Point(3, 3);
            this.mainSplitter.Name = "mainSplitter";
            // 
            // mainSplitter.Panel1
            // 
            this.mainSplitter.Panel1.Controls.Add(this.xmlTreeView);
            // 
            // mainSplitter.Panel2
            // 
            this.mainSplitter.Panel2.Controls.Add(this.elementPropGrid);
            this.mainSplitter.Size = new System.Drawing.Size(672, 461);
            this.mainSplitter.SplitterDistance = 362;
            this.mainSplitter.TabIndex = 1;
            // 
            // elementPropGrid
            // 
            this.elementPropGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementPropGrid.HelpVisible = false;
            this.elementPropGrid.Location = new System.Drawing.Point(0, 0);
            this.elementPropGrid.Name = "elementPropGrid";
            this.elementPropGrid.Size = new System.Drawing.Size(306, 461);
            this.elementPropGrid.TabIndex = 0;
            this.elementPropGrid.ViewBackColor = System.Drawing.SystemColors.InactiveBorder;
            // 
            // mainTabView
            // 
            this.mainTabView.Controls.Add(this.plainViewTabPage);
            this.mainTabView.Controls.Add(this.treeViewTabPage);
            this.mainTabView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTabView.Location = new System.Drawing.Point(0, 0);
            this.mainTabView.Margin = new System.Windows.Forms.Padding(0);
            this.mainTabView.Name = "mainTabView";
            this.mainTabView.SelectedIndex = 0;
            this.mainTabView.Size = new System.Drawing.Size(686, 493);
            this.mainTabView.TabIndex = 2;
            // 
            // plainViewTabPage
            // 
            this.plainViewTabPage.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.plainViewTabPage.Controls.Add(this.plainRichText);
            this.plainViewTabPage.Location = new System.Drawing.Point(4, 22);
            this.plainViewTabPage.Name = "plainViewTabPage";
            this.plainViewTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.plainViewTabPage.Size = new System.Drawing.Size(679, 467);
            this.plainViewTabPage.TabIndex = 0;
            this.plainViewTabPage.Text = "Plain view";
            // 
            // plainRichText
            // 
            this.plainRichText.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.plainRichText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.plainRichText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plainRichText.Location = new System.Drawing.Point(3, 3);
            this.plainRichText.Name = "plainRichText";
            this.plainRichText.ReadOnly = true;
            this.plainRichText.Size = new System.Drawing.Size(673, 461);
            this.plainRichText.TabIndex = 0;
            this.plainRichText.Text = "";
            // 
            // treeViewTabPage
            // 
            this.treeViewTabPage.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.treeViewTabPage.Controls.Add(this.mainSplitter);
            this.treeViewTabPage.Location = new System.Drawing.Point(4, 22);
            this.treeViewTabPage.Name = "treeViewTabPage";
            this.treeViewTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.treeViewTabPage.Size = new System.Drawing.Size(678, 467);
            this.treeViewTabPage.TabIndex = 1;
            this.treeViewTabPage.Text = "Tree view";
            // 
            // XMLViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.ClientSize = new System.Drawing.Size(686, 493);
            this.Controls.Add(this.mainTabView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "XMLViewer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "XMLViewer";
            this.mainSplitter.Panel1.ResumeLayout(false);
            this.mainSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).EndInit();
            this.mainSplitter.ResumeLayout(false);
            this.mainTabView.ResumeLayout(false);
            this.plainViewTabPage.ResumeLayout(false);
            this.treeViewTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Tree View node based on <see cref="XElement"/> element.
    /// </summary>
    class TreeXNode : TreeNode
    {
        /// Element property
        internal XElement Element { get; private set; }

        /// Element based constructor. 
        internal TreeXNode(XElement element) : base(element.Name.LocalName)
        {
            // Kept so that afterSelectElement can read the element behind the selected node.
            Element = element;
        }
    }
}
