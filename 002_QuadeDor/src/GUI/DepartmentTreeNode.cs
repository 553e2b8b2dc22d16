/*
 * A tree node that shows one Department, using its name as the node text and an icon that `Utils`
 * picks for it.
 */
using System.Windows.Forms;

using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    internal class DepartmentTreeNode : TreeNode, IStorageObjectViewItem
    {
        internal Department Department { get; private set; }

        internal DepartmentTreeNode(Department department) : base(department.Name)
        {
            update(department);
        }

        private void update(Department department)
        {
            Department = department;
            int index = Utils.GetDepartmentIconIndex(department);
            // The same index goes to both image properties, so the icon does not change when the
            // node is selected.
            ImageIndex = index;
            SelectedImageIndex = index;
        }
        
        public StorageObject GetObject()
        {
            return Department;
        }

        /// <summary>
        /// The text is refreshed here because `update` sets only the stored department and the
        /// icon.
        /// </summary>
        public void Update(StorageObject obj)
        {
            Text = obj.Name;
            update(obj as Department);
        }
    }
}
