/*
 * Tree node for one CoreRegion that exposes the region through IStorageObjectViewItem; it uses
 * image index 1, where the area node uses 0.
 */
using System.Windows.Forms;

namespace QuadeDor.GUI
{
    internal class RegionTreeNode : TreeNode, IStorageObjectViewItem
    {
        internal StorageObjects.CoreRegion Region { get; private set; }

        internal RegionTreeNode(StorageObjects.CoreRegion region) : base(region.Name)
        {
            update(region);
        }

        private void update(StorageObjects.CoreRegion region)
        {
            Region = region;

            ImageIndex = 1;
            SelectedImageIndex = 1;
        }

        public StorageObjects.StorageObject GetObject()
        {
            return Region;
        }

        public void Update(StorageObjects.StorageObject obj)
        {
            // Text is set here because update leaves it alone. An object that is not a CoreRegion
            // leaves Region null.
            Text = obj.Name;
            update(obj as StorageObjects.CoreRegion);
        }
    }
}
