/*
 * Tree node that stands for one CoreArea and exposes it through IStorageObjectViewItem, so a view
 * can read the area back or refresh the node; it always uses image index 0.
 */
using System.Windows.Forms;

namespace QuadeDor.GUI
{
    internal class AreaTreeNode : TreeNode, IStorageObjectViewItem
    {
        internal StorageObjects.CoreArea Area { get; private set; }

        internal AreaTreeNode(StorageObjects.CoreArea zone) : base(zone.Name)
        {
            update(zone);
        }

        private void update(StorageObjects.CoreArea zone)
        {
            Area = zone;

            ImageIndex = 0;
            SelectedImageIndex = 0;
        }

        public StorageObjects.StorageObject GetObject()
        {
            return Area;
        }

        public void Update(StorageObjects.StorageObject obj)
        {
            // Text is set here because update does not touch it. An object that is not a CoreArea
            // leaves Area null.
            Text = obj.Name;
            update(obj as StorageObjects.CoreArea);
        }
    }
}
