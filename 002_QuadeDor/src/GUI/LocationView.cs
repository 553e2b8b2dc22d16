using System;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    /// <summary>The zone (area) or region chosen in the location tab, with the person to show.</summary>
    internal class SelectZoneOrRegionArgs : EventArgs
    {
        internal StorageObject SelectedObject { get; }
        internal Person SelectedPerson { get; }

        internal SelectZoneOrRegionArgs(StorageObject selectedObject, Person selectedPerson)
        {
            SelectedObject = selectedObject;
            SelectedPerson = selectedPerson;
        }
    }

    /// <summary>
    /// Location tab of the main form: tree of areas and their regions on the left, persons of the
    /// chosen area/region (PersonLocationView) on the right.
    /// </summary>
    internal class LocationView : UserControl, IStorageItemManager
    {
        readonly TreeView _tree = new AM.GUI.Theme.ColorizedTreeView();
        readonly PersonLocationView _personView;
        Storage _storage;

        internal event EventHandler<SelectZoneOrRegionArgs> OnZoneOrRegionSelected;
        internal event EventHandler<NavigationArgs> OnNavigationRequest;

        internal LocationView(Root root, WaitController waitController)
        {
            _personView = new PersonLocationView(root, waitController) { Dock = DockStyle.Fill };
            _personView.OnNavigationRequest += (s, e) => OnNavigationRequest.Raise(this, e);
            var split = new SplitContainer { Dock = DockStyle.Fill };
            _tree.Dock = DockStyle.Fill;
            _tree.HideSelection = false;
            _tree.AfterSelect += (s, e) => select(null);
            split.Panel1.Controls.Add(_tree);
            split.Panel2.Controls.Add(_personView);
            Controls.Add(split);
            JaldeRen.GUIHelper.SetTreeViewDoubleBuffered(_tree);
        }

        internal PersonLocationView GetPersonLocationView() => _personView;

        internal ToolStripItem[] GetTopMenuItems() => new ToolStripItem[0];

        internal void UpdateVolatileData() { }

        /// <summary>Rebuilds the tree from the storage: areas by name, each with its regions.</summary>
        internal void UpdateContent(Storage storage, object extraData)
        {
            _storage = storage;
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            foreach (var area in storage.Areas.OrderBy(a => a.Name))
            {
                var node = new AreaTreeNode(area);
                node.Nodes.AddRange(storage.Regions.Where(r => r.Owner == area).Select(r => new RegionTreeNode(r)).ToArray());
                _tree.Nodes.Add(node);
            }
            _tree.EndUpdate();
        }

        void select(Person person)
        {
            var obj = (_tree.SelectedNode as IStorageObjectViewItem)?.GetObject();
            if (obj != null)
                OnZoneOrRegionSelected.Raise(this, new SelectZoneOrRegionArgs(obj, person));
        }

        TreeNode find(StorageObject obj) =>
            _tree.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>()))
                .FirstOrDefault(n => (n as IStorageObjectViewItem).GetObject() == obj);

        void IStorageItemManager.RemoveItem(StorageObject obj) => Invoke(new Action(() => find(obj)?.Remove()));

        void IStorageItemManager.UpdateItem(StorageObject obj) => Invoke(new Action(() =>
        {
            var node = find(obj);
            if (node != null)
                (node as IStorageObjectViewItem).Update(obj);
            else if (_storage != null)
                UpdateContent(_storage, null);
        }));

        void IStorageItemManager.CreateItem(StorageObject obj) => ((IStorageItemManager)this).UpdateItem(obj);

        bool IStorageItemManager.IsInitialized() => IsHandleCreated;

        /// <summary>Selects the area/region; a person as extra data is then selected in the list.</summary>
        public void Navigate(StorageObject destination, object extraData)
        {
            var node = find(destination);
            if (node == null)
                return;
            _tree.SelectedNode = node;
            select(extraData as Person);
        }
    }
}
