/*
 * Supplies helpers for tree-based object views: a name comparer, tree nodes for storage objects
 * and folders that grey out entries the user cannot access, and a non-node view item standing for
 * the storage's main object. The two view items answer GetObject and Update for callers that
 * refresh them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    internal class StorageObjectNameComparer : IComparer<StorageObject>
    {
        public int Compare(StorageObject x, StorageObject y)
        {
            // String.Compare is culture-sensitive and sorts a null name before any other.
            return String.Compare(x.Name, y.Name);
        }
    }

    internal class ObjWithFolderTreeNode : TreeNode, IStorageObjectViewItem
    {
        internal ObjectWithFolder Object { get; private set; }
        internal ObjWithFolderTreeNode(ObjectWithFolder obj)
            : base(obj.Name)
        {
            update(obj);
        }

        void update(ObjectWithFolder obj)
        {
            Object = obj;
            ImageIndex = 0;
            SelectedImageIndex = ImageIndex;
            ForeColor = Object.IsAccessibleForUser()
                                                        ? AM.GUI.Theme.Settings.Default.TreeForeColor
                                                        : AM.GUI.Theme.Settings.Default.TreeDisabledForeColor;
        }

        public StorageObject GetObject()
        {
            return Object;
        }

        /// <summary>
        /// obj must be an ObjectWithFolder; otherwise the cast gives null and update fails when it
        /// reads accessibility.
        /// </summary>
        public void Update(StorageObject obj)
        {
            Text = obj.Name;
            update(obj as ObjectWithFolder);
        }
    }

    internal class FolderTreeNode : TreeNode
    {
        internal LogicFolder Folder { get; private set; }
        internal FolderTreeNode(LogicFolder folder, bool accessible)
            : base(folder.Name)
        {
            update(folder, accessible);
        }

        void update(LogicFolder folder, bool accessible)
        {
            Folder = folder;
            // Folder nodes use the LogicFolder type value as image index, while object nodes use
            // index 0.
            ImageIndex = (int)StorageObjectTypes.LogicFolder;
            SelectedImageIndex = ImageIndex;
            ForeColor = accessible ? AM.GUI.Theme.Settings.Default.TreeForeColor : AM.GUI.Theme.Settings.Default.TreeDisabledForeColor;
        }
    }

    internal class CoreFoldersFakeItem : IStorageObjectViewItem
    {
        Action _updateNotify;
        internal CoreFoldersFakeItem(Action updateNotify)
        {
            _updateNotify = updateNotify;
        }

        public StorageObject GetObject()
        {
            return CoreSingleton.Get().Storage.Main;
        }

        public void Update(StorageObject obj)
        {
            // The passed object is ignored; the callback given at construction does the refresh.
            _updateNotify();
        }
    }
}
