/*
 * Shows one OPC DA browse element in a tree view, labelled by its item ID. A branch with no
 * children starts as browsed; any other waits as not browsed. UpdateState keeps the state and its
 * icon in step.
 */
using System.Windows.Forms;
using AxxOpcRcw;

namespace QuadeDor.GUI
{
    class OpcDaBranchNode : TreeNode
    {
        internal readonly IBrowseElementDa Branch;

        // Specific browsing status
        internal BrowseStates State { get; private set; }

        internal OpcDaBranchNode(IBrowseElementDa branch) :base(branch.ItemID)
        {
            Branch        = branch;
            State         = branch.HasChildren ? BrowseStates.NotBrowsed : BrowseStates.Browsed;
            updateImageIndex();
        }

        // Sets image index based on state
        private void updateImageIndex()
        {
            // Any state not listed here keeps the previous ImageIndex.
            switch (State)
            {
                case BrowseStates.NotBrowsed:
                    ImageIndex = 0;
                    break;
                case BrowseStates.Browsed:
                    ImageIndex = 1;
                    break;
                case BrowseStates.Failed:
                    ImageIndex = 2;
                    break;
            }
            // Keeps the node's icon the same while it is selected.
            SelectedImageIndex = ImageIndex;
        }

        // Updates state and its corresponding image representation
        internal void UpdateState(BrowseStates state)
        {
            State = state;
            updateImageIndex();
        }
    }
}
