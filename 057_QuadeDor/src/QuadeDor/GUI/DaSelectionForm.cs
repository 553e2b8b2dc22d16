/*
 * Lets the user pick items from the server's browse tree, loading it lazily. The constructor
 * browses the root level, and selecting a branch node browses that branch's children once.
 * Checking a node cascades to its loaded children. Proceed walks the whole tree and collects each
 * checked leaf item, paired with any matching item already in the existing server, into the list
 * returned by GetResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AxxOpcRcw.Misc;
using JaldeRen;

namespace QuadeDor.GUI
{
    partial class DaSelectionForm : Form
    {
        private readonly DrarerexServerBase _existedServer;
        private readonly AxxOpcRcw.IServerDa _server;

        /// <summary>
        /// Stays null with the parameterless constructor; otherwise empty until onApplyButton fills
        /// it.
        /// </summary>
        private List<Tuple<AxxOpcRcw.IBrowseElementDa, ItemDa>> _resultElements;

        internal List<Tuple<AxxOpcRcw.IBrowseElementDa, ItemDa>> GetResult()
        {
            return _resultElements;
        }

        /// <summary>
        /// Sets no server, so no browsing happens and GetResult returns null.
        /// </summary>
        internal DaSelectionForm()
        {
            _resultElements = null;
            InitializeComponent();
        }

        internal DaSelectionForm(DrarerexServerBase existedServer, AxxOpcRcw.IServerDa server)
        {
            _existedServer = existedServer;
            _server = server;

            _resultElements = new List<Tuple<AxxOpcRcw.IBrowseElementDa, ItemDa>>();

            InitializeComponent();

            GUIHelper.SetTreeViewDoubleBuffered(itemsTree);

            // The order fixes the image indices; OpcDaItemNode relies on index 3 for the item
            // image.
            var il = new ImageList();
            il.Images.Add(opc_wrapper_run.Properties.Resources.folder);
            il.Images.Add(opc_wrapper_run.Properties.Resources.folder_browsed);
            il.Images.Add(opc_wrapper_run.Properties.Resources.folder_failed);
            il.Images.Add(opc_wrapper_run.Properties.Resources.item);
            il.ColorDepth = ColorDepth.Depth32Bit;
            il.ImageSize = new System.Drawing.Size(16, 16);
            itemsTree.ImageList = il;

            // A null branch loads the root level straight into itemsTree.Nodes.
            browseNode(null);
        }

        private void browseNode(OpcDaBranchNode branch)
        {
            // The root is browsed every time it is asked for, but a branch only while NotBrowsed,
            // so a Failed branch is never retried.
            if (branch != null)
                if (branch.State != BrowseStates.NotBrowsed)
                    return;

            Cursor.Current = Cursors.WaitCursor;

            List<AxxOpcRcw.IBrowseElementDa> elements;

            try
            {
                // An empty ItemID asks the server for its root level.
                elements = _server.Browse(branch == null ? String.Empty : branch.Branch.ItemID);

                if (branch != null)
                    branch.UpdateState(BrowseStates.Browsed);
            }
            catch
            {
                // On failure nothing is added to the tree and only the branch state changes.
                if (branch != null)
                    branch.UpdateState(BrowseStates.Failed);
                Cursor.Current = Cursors.Default;
                return;
            }

            itemsTree.BeginUpdate();

            TreeNodeCollection nodes = branch == null ? itemsTree.Nodes : branch.Nodes;

            // Each item element is paired with the first ItemDa in the existing server whose
            // ItemID matches, or null when there is no match or no existing server.
            foreach (var element in elements)
                if (!element.IsItem)
                    nodes.Add(new OpcDaBranchNode(element));
                else
                    nodes.Add(new OpcDaItemNode(element, _existedServer == null
                        ? null
                        : _existedServer.FindFirstChild<ItemDa>(i => i.ItemID == element.ItemID, false)));

            // Only a branch that actually received children is expanded.
            if (branch != null && nodes.Count > 0)
                branch.Expand();

            itemsTree.EndUpdate();

            Cursor.Current = Cursors.Default;
        }

        private void afterNodeCheckChanged(object sender, TreeViewEventArgs e)
        {
            // Setting Checked raises AfterCheck again for each child, so the check cascades
            // through every loaded descendant. Children loaded later start unchecked.
            foreach (var child in e.Node.Nodes)
                ((TreeNode) child).Checked = e.Node.Checked;
        }

        private void onCancelButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void applyTreeResultRecourse(TreeNodeCollection currentLevel)
        {
            foreach (TreeNode nodeIterator in currentLevel)
            {
                if (nodeIterator is OpcDaItemNode)
                {
                    var item = nodeIterator as OpcDaItemNode;
                    // An item that also has children is skipped even when checked, but its child
                    // nodes are still visited below.
                    if (item != null  && item.Checked && 
                        (item.Element.IsItem && !item.Element.HasChildren)) // could be item with children
                        _resultElements.Add(Tuple.Create(item.Element, item.ExistedItem));
                }

                // Recursion also runs through unchecked nodes, so checked items under an unchecked
                // parent are still collected.
                if (nodeIterator.Nodes.Count > 0)
                    applyTreeResultRecourse(nodeIterator.Nodes);
            }
        }

        private void onApplyButton(object sender, EventArgs e)
        {
            applyTreeResultRecourse(itemsTree.Nodes);
            DialogResult = DialogResult.OK;
        }

        private void onAfterSelectNode(object sender, TreeViewEventArgs e)
        {
            // Selecting a branch triggers its lazy browse, which returns early if the branch was
            // browsed before.
            if (e.Node is OpcDaBranchNode)
                browseNode(e.Node as OpcDaBranchNode);
        }
    }

    class OpcDaItemNode : TreeNode
    {
        internal readonly AxxOpcRcw.IBrowseElementDa Element;

        internal readonly ItemDa ExistedItem;

        /// <summary>
        /// The node text is the element's ItemID.
        /// </summary>
        internal OpcDaItemNode(AxxOpcRcw.IBrowseElementDa element, ItemDa existedItem) : base(element.ItemID)
        {
            Element = element;
            ExistedItem = existedItem;

            // Items already present in the existing server are shown in bold and in the hot-track
            // colour.
            if (ExistedItem != null)
            {
                ForeColor = System.Drawing.SystemColors.HotTrack;
                NodeFont = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont,
                    System.Drawing.FontStyle.Bold);
            }


            ImageIndex = 3;
            SelectedImageIndex = ImageIndex;
        }

        internal string Info
        {
            get
            {
                // Each property adds three lines (Descr, Type, Value), and properties are
                // separated by a blank line. For example, two properties give 3 + 1 + 3 lines. A
                // null value shows "-" as its type.
                if (Element.Properties == null || Element.Properties.Count() == 0)
                    return String.Empty;

                var sb = new System.Text.StringBuilder();

                foreach (var p in Element.Properties)
                {
                    if (sb.Length > 0)
                        sb.AppendLine();

                    sb.AppendLine(String.Format("Descr: {0}", p.Description));
                    sb.AppendLine(String.Format("Type : {0}", p.Value == null ? "-" : p.Value.GetType().ToString()));
                    sb.AppendLine(String.Format("Value: {0}", p.Value));
                }
                return sb.ToString();
            }
        }
    }
}
