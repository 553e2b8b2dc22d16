/*
 * Shows storage objects that sit in folders as a tree: the subclass builds the folder nodes, each
 * object node goes under the folder whose guid it carries or at the top level, and the
 * context-menu items shown depend on the selected node. Folder edits (create, rename, move,
 * remove) never change the live folder tree directly. They clone CoreMain, change the clone and
 * pass it to the base class's modify-form or update flow. Moving an object clones the object and
 * changes its FolderGuid. When updates come back, PreUpdateItem and AddItemToObjectsView re-home
 * single nodes, while UpdateContent rebuilds the whole tree and keeps expanded folders expanded.
 * Two markers carry selection across these steps: _folderGuidToSelect picks the folder to select
 * after a rebuild, and LastCreatedObjectGuid selects the next node placed for that object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

using QuadeDor.StorageObjects;
using QuadeDor.Objects;
using DebugForm;
using QuadeDor.account_manager_run;
using Properties = QuadeDor.account_manager_run.Properties;


namespace QuadeDor.GUI
{
    //Base class with general operations upon ObjectWithFolder and LogicFolder (folder view) storage objects
    //also connects gui lists view with actions 
    internal abstract class StorageViewFolderBase<T> : StorageViewBase<T> where T : StorageObject
    {
        /// <summary>
        /// The subclass fills the tree for the given storage and returns folder nodes keyed by
        /// FolderGuid; UpdateContent uses this map to re-expand folders and to select the pending
        /// folder.
        /// </summary>
        protected abstract Dictionary<Guid, FolderTreeNode> fillTreeAndFolders(Storage storage);
        protected abstract bool rootObjectsAccessible { get; }
        protected abstract bool isObjAccessible(ObjectWithFolder obj);
        protected abstract bool isFolderAccessible(Guid guid);
        protected abstract TreeView objectsTreeView { get; }
        protected abstract Button addRootFolderButton { get; }
        protected abstract Button addRootObjButton { get; }
        protected abstract ToolStripMenuItem removeObjMenuItem { get; }
        protected abstract ToolStripMenuItem createObjMenuItem { get; }
        protected abstract ToolStripMenuItem changeObjFolderMenuItem { get; }
        protected abstract ToolStripMenuItem changeObjFolderToRootMenuItem { get; }
        protected abstract ToolStripMenuItem createRootObjMenuItem { get; }
        protected abstract ToolStripMenuItem createRootFolderMenuItem { get; }
        protected abstract ToolStripMenuItem createFolderMenuItem { get; }
        protected abstract ToolStripMenuItem removeFolderMenuItem { get; }
        protected abstract ToolStripMenuItem changeFolderParentToRootMenuItem { get; }
        protected abstract ToolStripMenuItem changeFolderParentMenuItem { get; }
        protected abstract ToolStripMenuItem searchObjMenuItem { get; }
        protected abstract ToolStripMenuItem copyObjMenuItem { get; }
        protected abstract ToolStripMenuItem objCustomReportMenuItem { get; }
        /// <summary>
        /// The folder lookups and edits below take a CoreMain; every caller in this class passes a
        /// clone and later submits that clone as an update or through a modify form.
        /// </summary>
        protected abstract LogicFolder getObjFolderByGuid(CoreMain clonedMain, Guid folderGuid);
        protected abstract LogicFolder getObjParentFolder(CoreMain clonedMain, LogicFolder folder);
        protected abstract bool removeFolder(CoreMain clonedMain, LogicFolder folder);
        protected abstract void addFolder(CoreMain clonedMain, LogicFolder folder);
        protected abstract List<LogicFolder> getFolders();
        protected abstract ModifyFormBase getObjectModifyForm(StorageObject obj);
        protected abstract ModifyFormBase getObjectCreationForm(StorageObject parent, Object exData = null);
        /// <summary>
        /// Folder to select after the next UpdateContent rebuild. The folder handlers and form
        /// factories set it, and UpdateContent resets it to null after one use. A value of
        /// Guid.Empty means reset without selecting anything.
        /// </summary>
        Guid? _folderGuidToSelect = null;

        /// <summary>
        /// Depth-first search that compares objects by reference and returns the first matching
        /// object node, or null. A non-matching object node is skipped without looking at its
        /// children; only other nodes are descended into.
        /// </summary>
        private ObjWithFolderTreeNode tryFindNodeRecourse(StorageObject obj, TreeNodeCollection currentLayer)
        {
            foreach (TreeNode node in currentLayer)
            {
                if (node is ObjWithFolderTreeNode)
                {
                    if ((node as ObjWithFolderTreeNode).Object != obj)
                        continue;
                    return node as ObjWithFolderTreeNode;
                }
                if (node.Nodes.Count > 0)
                {
                    ObjWithFolderTreeNode res = tryFindNodeRecourse(obj, node.Nodes);
                    if (res != null)
                        return res;
                }
            }
            return null;
        }

        /// <summary>
        /// Object actions need an object node the user can access, and folder actions need an
        /// accessible folder node. Root-level create and search appear only when no node is passed,
        /// which happens after a click on empty space. The "to root" items are hidden for top-level
        /// nodes. Example: with an object inside folder F selected, remove, report, change folder,
        /// to root and copy are shown, and both root create items are hidden.
        /// </summary>
        private void setMenuVisibleRule(TreeNode selectedNode)
        {
            bool isObjSelected = selectedNode != null && (selectedNode is ObjWithFolderTreeNode) &&
                                 (selectedNode as ObjWithFolderTreeNode).Object.IsAccessibleForUser();
            bool isFolderSelected = selectedNode != null && (selectedNode is FolderTreeNode) &&
                                    isFolderAccessible((selectedNode as FolderTreeNode).Folder.FolderGuid);
            removeObjMenuItem.SetVisibility(isObjSelected);
            objCustomReportMenuItem.SetVisibility(isObjSelected);
            createObjMenuItem.SetVisibility(isFolderSelected);
            changeObjFolderMenuItem.SetVisibility(isObjSelected);
            changeObjFolderToRootMenuItem.SetVisibility(isObjSelected && selectedNode.Parent != null);
            createRootObjMenuItem.SetVisibility(selectedNode == null && rootObjectsAccessible);
            createRootFolderMenuItem.SetVisibility(selectedNode == null && rootObjectsAccessible);
            createFolderMenuItem.SetVisibility(isFolderSelected);
            removeFolderMenuItem.SetVisibility(isFolderSelected);
            changeFolderParentToRootMenuItem.SetVisibility(isFolderSelected && selectedNode.Parent != null);
            changeFolderParentMenuItem.SetVisibility(isFolderSelected);
            searchObjMenuItem.SetVisibility(selectedNode == null);
            copyObjMenuItem.SetVisibility(isObjSelected);
        }

        private void changeNodeParent(FolderTreeNode newParent, ObjWithFolderTreeNode source)
        {
            // The node is detached from its current collection first, because WinForms refuses to
            // add a node that already belongs to a tree.
            if (source.Parent != null)
                source.Parent.Nodes.Remove(source);
            else
                objectsTreeView.Nodes.Remove(source);
            if (newParent == null)
                objectsTreeView.Nodes.Add(source);
            else
                newParent.Nodes.Add(source);

            // The object that onChangeObjFolder or onChangeObjFolderToRoot just moved is selected
            // once, and its details are shown. The marker is then cleared so later updates do not
            // take the selection.
            if (LastCreatedObjectGuid != Guid.Empty && LastCreatedObjectGuid == source.Object.CoreGuid)
            {
                LastCreatedObjectGuid = Guid.Empty;

                objectsTreeView.SelectedNode = source;
                UpdateObjectViewProperties(source.Object);
            }
        }

        /// <summary>
        /// Returns true only when it moved the node. A top-level node whose object now has a
        /// FolderGuid goes under that folder if the folder is found; otherwise it stays where it is
        /// and the method returns false. A nested node goes to the top level when FolderGuid is
        /// empty. It moves to the matching folder, or to the top level if none is found, when its
        /// parent folder's guid differs. Example: a root object whose FolderGuid becomes G is found
        /// under the G node, moved there, and true is returned.
        /// </summary>
        protected override bool PreUpdateItem(IStorageObjectViewItem listItem, bool isItemSelectedSingle)
        {
            ObjWithFolderTreeNode source = listItem as ObjWithFolderTreeNode;
            if (source == null)
                return false;
            if (source.Parent == null)
            {
                if (source.Object.FolderGuid != Guid.Empty)
                {
                    FolderTreeNode newNode = tryFindFolderRecourse(source.Object.FolderGuid, objectsTreeView.Nodes);
                    if (newNode != null)
                    {
                        changeNodeParent(newNode, source);
                        return true;
                    }
                }
            }
            else
            {
                if (source.Object.FolderGuid == Guid.Empty)
                {
                    changeNodeParent(null, source);
                    return true;
                }
                // The parent of a nested object node is taken to be a FolderTreeNode, as the tree
                // is built with objects under folders.
                if ((source.Parent as FolderTreeNode).Folder.FolderGuid != source.Object.FolderGuid)
                {
                    FolderTreeNode newNode = tryFindFolderRecourse(source.Object.FolderGuid, objectsTreeView.Nodes);
                    changeNodeParent(newNode == null ? null : newNode, source);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search that descends only through folder nodes and skips object nodes
        /// entirely. Returns null when no folder carries the guid.
        /// </summary>
        private FolderTreeNode tryFindFolderRecourse(Guid folderGuid, TreeNodeCollection currentLayer)
        {
            foreach (TreeNode node in currentLayer)
            {
                if (node is FolderTreeNode)
                {
                    if ((node as FolderTreeNode).Folder.FolderGuid == folderGuid)
                        return node as FolderTreeNode;
                    if (node.Nodes.Count > 0)
                    {
                        FolderTreeNode res = tryFindFolderRecourse(folderGuid, node.Nodes);
                        if (res != null)
                            return res;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Records the guid of each expanded folder at any depth, including folders under collapsed
        /// parents, because IsExpanded belongs to each node.
        /// </summary>
        private void collectExpandedNodesRecourse(TreeNodeCollection currentLayer, List<Guid> guids)
        {
            foreach (TreeNode node in currentLayer)
            {
                if (node is FolderTreeNode)
                {
                    if (node.IsExpanded)
                        guids.Add((node as FolderTreeNode).Folder.FolderGuid);
                    if (node.Nodes.Count > 0)
                        collectExpandedNodesRecourse(node.Nodes, guids);
                }
            }
        }

        /// <summary>
        /// Builds a new FolderTreeNode for each LogicFolder and adds its children before adding the
        /// node itself to the layer. Each node is also recorded in sync under its FolderGuid, and a
        /// repeated guid overwrites the earlier entry. Accessibility is worked out separately for
        /// every folder.
        /// </summary>
        protected void updateFolderRecourse(TreeNodeCollection currentLayer, List<LogicFolder> folders,
                                            Dictionary<Guid, FolderTreeNode> sync)
        {
            var storage = CoreSingleton.Get().ATLGDR;
            foreach (LogicFolder folder in folders)
            {
                FolderTreeNode folderNode = new FolderTreeNode(folder, isFolderAccessible(folder.FolderGuid));
                if (folder.Children.Count > 0)
                    updateFolderRecourse(folderNode.Nodes, folder.Children, sync);
                sync[folder.FolderGuid] = folderNode;
                currentLayer.Add(folderNode);
            }
        }

        /// <summary>
        /// Collects objects at any depth under the given layer, subfolders included, so removing a
        /// folder accounts for everything beneath it. Non-object nodes are treated as folder nodes
        /// and descended into.
        /// </summary>
        private void getFolderObjectsRecourse(TreeNodeCollection currentLayer, List<ObjectWithFolder> objs)
        {
            foreach (TreeNode node in currentLayer)
                if (node is ObjWithFolderTreeNode)
                    objs.Add((node as ObjWithFolderTreeNode).Object);
                else
                {
                    FolderTreeNode folderNode = node as FolderTreeNode;
                    if (folderNode.Nodes.Count > 0)
                        getFolderObjectsRecourse(folderNode.Nodes, objs);
                }
        }

        internal StorageViewFolderBase(Root root, Guid viewGuid, WaitController waitController)
            : base(root, viewGuid, waitController)
        {
            // Double buffering reduces flicker while the tree is cleared and rebuilt.
            DoubleBuffered = true;
            _folderGuidToSelect = null;
        }

        /// <summary>
        /// Full rebuild. Expanded folders are recorded before Clear, because the rebuilt nodes are
        /// new objects and are matched back by FolderGuid. BeginUpdate and EndUpdate hold off
        /// redraws during the rebuild. Sorting happens afterwards, and the menus drop back to the
        /// nothing-selected set.
        /// </summary>
        internal override void UpdateContent(Storage storage, Object extraData)
        {
            List<Guid> expandedNodes = new List<Guid>();
            collectExpandedNodesRecourse(objectsTreeView.Nodes, expandedNodes);
            // Both root-level buttons follow the single rootObjectsAccessible rule.
            addRootFolderButton.Enabled = rootObjectsAccessible;
            addRootObjButton.Enabled = addRootFolderButton.Enabled;

            objectsTreeView.BeginUpdate();
            objectsTreeView.Nodes.Clear();

            Dictionary<Guid, FolderTreeNode> sync = fillTreeAndFolders(storage);
            //restore expanded state
            foreach (KeyValuePair<Guid, FolderTreeNode> pair in sync)
                if (expandedNodes.Contains(pair.Key))
                    pair.Value.Expand();
            // The pending folder is used at most once. It is cleared whether or not a node was
            // found, so a stale guid never affects a later rebuild.
            if (_folderGuidToSelect != null)
            {
                if (_folderGuidToSelect.Value != Guid.Empty)
                {
                    FolderTreeNode folderNode;
                    if (sync.TryGetValue(_folderGuidToSelect.Value, out folderNode))
                        objectsTreeView.SelectedNode = folderNode;
                }
                _folderGuidToSelect = null;
            }

            objectsTreeView.EndUpdate();
            objectsTreeView.Sort();
            setMenuVisibleRule(null);
        }
        

        /// <summary>
        /// This view has no list items; tree nodes play that role, created in AddItemToObjectsView
        /// and found in TryFindInListView.
        /// </summary>
        protected override ListView ObjectsListView
        {
            //there is no ListView objects at all in this kind of views
            get { return null; }
        }
        protected override ListViewItem CreateListViewObjectItem(StorageObject obj)
        {
            //there is no ListView objects at all in this kind of views
            return null;
        }

        /// <summary>
        /// A CoreMain parent means a folder is being created; the folder handlers below pass
        /// Storage.Main for this. The new folder is attached to a clone before the form opens,
        /// under the clone's copy of the given parent folder, or at the top level when none is
        /// given. It gets the default name, and its guid is saved so the rebuild selects it. Any
        /// other parent goes to the subclass's object creation form.
        /// </summary>
        protected override ModifyFormBase GetCreationForm(StorageObject parent, object exData = null)
        {
            //here we process folders modify
            if (parent != null && (parent is CoreMain))
            {
                CoreMain cloned = (parent as CoreMain).Clone() as CoreMain;
                // Extra data that is not a LogicFolder counts as null, so a root folder is
                // created.
                LogicFolder initialFolder = exData == null ? null : (exData as LogicFolder);
                LogicFolder createdFolder = new LogicFolder();
                if (initialFolder == null) //no parent folder for new folder
                    addFolder(cloned, createdFolder);

                else
                {
                    //must be already synchronized
                    LogicFolder parentFolderSync = getObjFolderByGuid(cloned, initialFolder.FolderGuid);
                    if (parentFolderSync == null)
                        throw new InvalidOperationException("Cloned CoreMain parent folder absent!");
                    parentFolderSync.Children.Add(createdFolder);
                }
                _folderGuidToSelect = createdFolder.FolderGuid;
                createdFolder.Name = Properties.Resources.FolderCreateDefaultName;
                return new FolderModifyForm(cloned, createdFolder);
            }
            // if no folder then object modify
            return getObjectCreationForm(parent, exData);
        }

        /// <summary>
        /// Exactly one object is required. A CoreMain with a LogicFolder as extra data means
        /// editing that folder, the pair that a double-click on a folder node sends. The folder is
        /// found by guid in a fresh clone and saved for reselection. Any other object opens the
        /// subclass's modify form.
        /// </summary>
        protected override ModifyFormBase GetModifyForm(List<StorageObject> modifiableObjects, Object exData = null)
        {
            if (modifiableObjects == null || modifiableObjects.Count != 1)
                throw new InvalidOperationException("Wrong objects to modify");
            if (modifiableObjects.First() is CoreMain)
            {
                CoreMain cloned = (modifiableObjects.First() as CoreMain).Clone() as CoreMain;
                if (exData == null || !(exData is LogicFolder))
                    throw new InvalidOperationException("Modify form instantiation failed. Folder is absent!");
                LogicFolder folderSync = getObjFolderByGuid(cloned, (exData as LogicFolder).FolderGuid);
                if (folderSync == null)
                    throw new InvalidOperationException("Modify form instantiation failed. Cloned folder not found!");
                _folderGuidToSelect = folderSync.FolderGuid;
                return new FolderModifyForm(cloned, folderSync);
            }
            return getObjectModifyForm(modifiableObjects.First());
        }

        /// <summary>
        /// Only object nodes count as a selected view object; a selected folder gives null.
        /// </summary>
        protected override StorageObject GetCurrentlySelectedViewObject()
        {
            ObjWithFolderTreeNode node = objectsTreeView.SelectedNode as ObjWithFolderTreeNode;
            if (node != null)
                return node.Object;
            return null;
        }

        /// <summary>
        /// The selected node is tried first, then the whole tree. Afterwards the details panel
        /// shows whatever object the tree now selects, or nothing. If the object is not shown at
        /// all, nothing changes.
        /// </summary>
        protected override void RemoveItemFromObjectsView(StorageObject obj)
        {
            bool selected;
            ObjWithFolderTreeNode nodeToRemove;
            ObjWithFolderTreeNode selectedNode = objectsTreeView.SelectedNode as ObjWithFolderTreeNode;
            if (selectedNode != null && selectedNode.Object == obj)
                objectsTreeView.Nodes.Remove(objectsTreeView.SelectedNode);
            else if (TryFindInListView(obj, out nodeToRemove, out selected))
                objectsTreeView.Nodes.Remove(nodeToRemove);
            else
                return;
            ObjWithFolderTreeNode newSelectedNode = objectsTreeView.SelectedNode as ObjWithFolderTreeNode;
            UpdateObjectViewProperties(newSelectedNode == null ? null : newSelectedNode.Object);
        }

        /// <summary>
        /// The object must be an ObjectWithFolder. An empty FolderGuid puts it at the top level,
        /// and so does a guid with no matching folder node.
        /// </summary>
        protected override void AddItemToObjectsView(StorageObject obj)
        {
            ObjectWithFolder objWithFolder = obj as ObjectWithFolder;
            ObjWithFolderTreeNode node = new ObjWithFolderTreeNode(objWithFolder);
            if (objWithFolder.FolderGuid == Guid.Empty) //in root
                objectsTreeView.Nodes.Add(node);
            else
            {
                FolderTreeNode parent = tryFindFolderRecourse(objWithFolder.FolderGuid, objectsTreeView.Nodes);
                if (parent == null)
                    objectsTreeView.Nodes.Add(node); //or to the root with error message
                else
                    parent.Nodes.Add(node);
            }
            // Uses the same selection marker as changeNodeParent, so a newly added object is
            // selected and shown once.
            if (node != null && LastCreatedObjectGuid != Guid.Empty && LastCreatedObjectGuid == obj.CoreGuid)
            {
                LastCreatedObjectGuid = Guid.Empty;
                objectsTreeView.SelectedNode = node;
                UpdateObjectViewProperties(obj);
            }
        }

        /// <summary>
        /// A CoreMain has no node of its own. It gets a CoreFoldersFakeItem whose callback rebuilds
        /// the tree from the current storage, and it is never reported as selected. For other
        /// objects, the selected node is checked with Equals before the reference-based tree
        /// search; only that first check reports isSelected true.
        /// </summary>
        protected override bool TryFindInListView<I>(StorageObject obj, out I item, out bool isSelected)
        {
            //need this when create root folders...
            if (obj is CoreMain)
            {
                item = new CoreFoldersFakeItem(() =>
                {
                    UpdateContent(CoreSingleton.Get().Storage, null);
                }) as I;
                isSelected = false; //main is not controlled as item so it can not be prepared as explicitly selected
                return true;
            }
            ObjWithFolderTreeNode selectedNode = objectsTreeView.SelectedNode as ObjWithFolderTreeNode;
            if (selectedNode != null && selectedNode.Object.Equals(obj))
            {
                isSelected = true;
                item = objectsTreeView.SelectedNode as I;
                return true;
            }
            isSelected = false;
            ObjWithFolderTreeNode res = tryFindNodeRecourse(obj as ObjectWithFolder, objectsTreeView.Nodes);
            item = res == null ? null : res as I;
            return res == null ? false : true;
        }

        #region event handlers
        protected void onRemoveObject(object sender, EventArgs e)
        {
            // The user's rights for T are checked before the selection is even looked at.
            if (!CoreSingleton.Get().Rights.GetRights(typeof (T)).CanRemove)
            {
                MessageBox.Show(Properties.Resources.GUILogicRightRemoveRestrict,
                                Properties.Resources.GUILogicIncorrectOperationCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            ObjWithFolderTreeNode selectedNode = objectsTreeView.SelectedNode as ObjWithFolderTreeNode;
            if (selectedNode == null)
                return;
            string warningString = string.Empty;
            // canObjectBeRemoved supplies the reason shown when removal is refused.
            if (!canObjectBeRemoved(selectedNode.Object, out warningString))
            {
                MessageBox.Show(warningString, Properties.Resources.GUILogicIncorrectOperationCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            ProcessRemoveItems(new List<StorageObject>() { selectedNode.Object }, null);
        }
        /// <summary>
        /// The selected object is passed as the extra data to DoCreate, the same slot onCreateObj
        /// uses for the target folder.
        /// </summary>
        protected void onCreateObjCopy(object sender, EventArgs e)
        {
            ObjWithFolderTreeNode selectedNode = objectsTreeView.SelectedNode as ObjWithFolderTreeNode;
            if (selectedNode != null)
                DoCreate(typeof(T), null, selectedNode.Object);
        }
        protected void onCreateObj(object sender, EventArgs e)
        {
            FolderTreeNode selectedNode = objectsTreeView.SelectedNode as FolderTreeNode;
            if (selectedNode != null)
                DoCreate(typeof(T), null, selectedNode.Folder);
        }
        protected void onCreateRootObj(object sender, EventArgs e)
        {
            DoCreate(typeof(T), null, null);
        }
        /// <summary>
        /// After the rights check, the user picks a target folder. Nothing happens when no object
        /// is selected or when the pick is the node's current parent (compared by reference). A
        /// clone of the object gets the new FolderGuid and goes through ProcessUpdateItem, so the
        /// live object changes only through the update. LastCreatedObjectGuid makes the moved node
        /// selected when PreUpdateItem re-homes it.
        /// </summary>
        protected void onChangeObjFolder(object sender, EventArgs e)
        {
            if (!CoreSingleton.Get().Rights.GetRights(typeof(T)).CanModify)
            {
                MessageBox.Show(Properties.Resources.GUILogicRightModifyRestrict,
                                Properties.Resources.GUILogicIncorrectOperationCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            LogicFolder selectedFolder;
            FolderSearchForm form = new FolderSearchForm(null, getFolders, isFolderAccessible);
            if (form.DoSearch(out selectedFolder))
            {
                ObjWithFolderTreeNode selectedNode = objectsTreeView.SelectedNode as ObjWithFolderTreeNode;
                if (selectedNode == null || (selectedNode.Parent != null &&
                    (selectedNode.Parent as FolderTreeNode).Folder == selectedFolder))
                    return;
                ObjectWithFolder newObj = selectedNode.Object.Clone() as ObjectWithFolder;
                newObj.FolderGuid = selectedFolder.FolderGuid;
                LastCreatedObjectGuid = newObj.CoreGuid;
                ProcessUpdateItem(newObj, null);
            }
        }
        protected void onChangeObjFolderToRoot(object sender, EventArgs e)
        {
            if (objectsTreeView.SelectedNode is ObjWithFolderTreeNode)
            {
                if (!CoreSingleton.Get().Rights.GetRights(typeof(T)).CanModify)
                {
                    MessageBox.Show(Properties.Resources.GUILogicRightModifyRestrict,
                                    Properties.Resources.GUILogicIncorrectOperationCaption,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Same flow as a folder change, with Guid.Empty meaning the top level; only acts
                // when an object node is selected.
                ObjectWithFolder newObj = (objectsTreeView.SelectedNode as ObjWithFolderTreeNode).Object.Clone() as ObjectWithFolder;
                newObj.FolderGuid = Guid.Empty;
                LastCreatedObjectGuid = newObj.CoreGuid;
                ProcessUpdateItem(newObj, null);
            }
        }
        protected void onCreateFolder(object sender, EventArgs e)
        {
            if (objectsTreeView.SelectedNode is FolderTreeNode)
            {
                // Storage.Main plus the selected folder asks for a subfolder; GetCreationForm's
                // CoreMain branch handles it.
                DoCreate(typeof(T), CoreSingleton.Get().Storage.Main, (objectsTreeView.SelectedNode as FolderTreeNode).Folder);
            }
        }
        protected void onCreateRootFolder(object sender, EventArgs e)
        {
            // Storage.Main with no folder asks for a new top-level folder.
            DoCreate(typeof(T), CoreSingleton.Get().Storage.Main, null);
        }
        /// <summary>
        /// Folder removal works on a clone of CoreMain. Objects anywhere under the node are
        /// gathered, and if there are any, a setup dialog decides their fate; cancelling aborts.
        /// Removals are submitted first; only if that succeeds do the moved objects and the edited
        /// clone follow as one update batch, with the clone last.
        /// </summary>
        protected void onRemoveFolder(object sender, EventArgs e)
        {
            if (objectsTreeView.SelectedNode == null ||
                !(objectsTreeView.SelectedNode is FolderTreeNode))
                return;
            if (!CoreSingleton.Get().Rights.GetRights(typeof(T)).CanRemove)
            {
                MessageBox.Show(Properties.Resources.GUILogicRightRemoveRestrict,
                                Properties.Resources.GUILogicIncorrectOperationCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            CoreMain cloned = CoreSingleton.Get().Storage.Main.Clone() as CoreMain;
            LogicFolder folder = getObjFolderByGuid(cloned, (objectsTreeView.SelectedNode as FolderTreeNode).Folder.FolderGuid);
            // If the selected folder cannot be found in the clone, nothing is done.
            if (folder == null)
                return;
            List<ObjectWithFolder> contents = new List<ObjectWithFolder>();
            getFolderObjectsRecourse((objectsTreeView.SelectedNode as FolderTreeNode).Nodes, contents);
            List<StorageObject> updateBefore = new List<StorageObject>();
            List<StorageObject> removeBefore = new List<StorageObject>();
            if (contents.Count > 0)
            {
                RemoveFolderSetupForm form = new RemoveFolderSetupForm((objectsTreeView.SelectedNode as FolderTreeNode).Folder,
                                                                       getFolders, isFolderAccessible);
                if (form.ShowDialog() != DialogResult.OK)
                    return;
                switch (form.SetupAction)
                {
                    case RemoveFolderSetupForm.SetupActions.MoveToRoot:
                    // Both move choices queue a clone of each object with its new FolderGuid:
                    // empty for root, or the folder picked in the dialog.
                    case RemoveFolderSetupForm.SetupActions.MoveToOtherFolder:
                        foreach (ObjectWithFolder objContent in contents)
                        {
                            ObjectWithFolder newObj = objContent.Clone() as ObjectWithFolder;
                            newObj.FolderGuid = (form.SetupAction == RemoveFolderSetupForm.SetupActions.MoveToRoot)
                                                    ? Guid.Empty
                                                    : form.FolderToMove.FolderGuid;
                            updateBefore.Add(newObj);
                        }
                        break;

                    case RemoveFolderSetupForm.SetupActions.RemoveWithContents:
                        string warningString = string.Empty;
                        // Any stops at the first object that cannot be removed, so warningString
                        // holds that object's reason; the whole removal is then abandoned.
                        if (contents.Any(al => !canObjectBeRemoved(al, out warningString)))
                        {
                            MessageBox.Show(warningString, Properties.Resources.GUILogicIncorrectOperationCaption,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;

                        }
                        removeBefore.AddRange(contents);
                        break;
                }
            }
            // Detaching the folder also detaches its subfolders. A nested folder leaves its
            // parent's Children, and the parent is selected after the rebuild. A top-level folder
            // is removed through removeFolder.
            LogicFolder parent = getObjParentFolder(cloned, folder);
            if (parent != null)
            {
                _folderGuidToSelect = parent.FolderGuid;
                parent.Children.Remove(folder);
            }
            else
                removeFolder(cloned, folder);
            if (!ProcessRemoveItems(removeBefore, new Tuple<string, string>(Properties.Resources.GUIAsyncLogicObjectRemoveQuestion,
                                                                           Properties.Resources.GUIAsyncLogicObjectsRemoveQuestion)))
                return;
            updateBefore.Add(cloned);
            ProcessUpdateItems(updateBefore);
        }
        /// <summary>
        /// Moves the selected folder, with its subtree, from its parent in the clone to the top
        /// level, then selects it after the rebuild.
        /// </summary>
        protected void onChangeFolderParentToRoot(object sender, EventArgs e)
        {
            if (objectsTreeView.SelectedNode == null ||
            !(objectsTreeView.SelectedNode is FolderTreeNode))
                return;
            if (!CoreSingleton.Get().Rights.GetRights(typeof(T)).CanModify)
            {
                MessageBox.Show(Properties.Resources.GUILogicRightModifyRestrict,
                                Properties.Resources.GUILogicIncorrectOperationCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            LogicFolder folder = (objectsTreeView.SelectedNode as FolderTreeNode).Folder;
            CoreMain cloned = CoreSingleton.Get().Storage.Main.Clone() as CoreMain;
            LogicFolder folderCloned = getObjFolderByGuid(cloned, folder.FolderGuid);
            LogicFolder parentFolderCloned = getObjParentFolder(cloned, folderCloned);
            // The menu item is hidden for top-level nodes, so a folder with no parent here is
            // treated as a broken state.
            if (parentFolderCloned == null) //already in root
                throw new InvalidOperationException("Unbale to move folder to Root. Already in root...");
            parentFolderCloned.Children.Remove(folderCloned);
            addFolder(cloned, folderCloned);
            _folderGuidToSelect = folderCloned.FolderGuid;
            ProcessUpdateItem(cloned, null);
        }

        /// <summary>
        /// The user picks a new parent. Both folders are looked up again by guid in a fresh clone.
        /// Picking the current parent ends without any update. Otherwise the folder leaves its old
        /// place, either its parent's Children or the top level via removeFolder, and is added
        /// under the target.
        /// </summary>
        protected void onChangeFolderParent(object sender, EventArgs e)
        {
            if (objectsTreeView.SelectedNode == null ||
            !(objectsTreeView.SelectedNode is FolderTreeNode))
                return;
            if (!CoreSingleton.Get().Rights.GetRights(typeof(T)).CanModify)
            {
                MessageBox.Show(Properties.Resources.GUILogicRightModifyRestrict,
                                Properties.Resources.GUILogicIncorrectOperationCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            LogicFolder folder = (objectsTreeView.SelectedNode as FolderTreeNode).Folder;
            LogicFolder folderToMove;
            FolderSearchForm form = new FolderSearchForm(folder, getFolders, isFolderAccessible);
            if (form.DoSearch(out folderToMove))
            {
                CoreMain cloned = CoreSingleton.Get().Storage.Main.Clone() as CoreMain;
                LogicFolder folderCloned = getObjFolderByGuid(cloned, folder.FolderGuid);
                LogicFolder folderToMoveCloned = getObjFolderByGuid(cloned, folderToMove.FolderGuid);
                if (folderCloned == null || folderToMoveCloned == null)
                    throw new InvalidOperationException("Unbale to find sync folders on moving in cloned main...");
                LogicFolder parentFolderCloned = getObjParentFolder(cloned, folderCloned);
                if (parentFolderCloned != null)
                {
                    if (parentFolderCloned == folderToMoveCloned)//does not changed
                        return;
                    parentFolderCloned.Children.Remove(folderCloned);
                }
                else
                    removeFolder(cloned, folderCloned);
                folderToMoveCloned.Children.Add(folderCloned);
                _folderGuidToSelect = folderCloned.FolderGuid;
                ProcessUpdateItem(cloned, null);
            }
        }

        protected void afterSelect(object sender, TreeViewEventArgs e)
        {
            // Mouse selection updates the details in objTreeMouseDown; here only keyboard
            // selection does.
            if (e.Action == TreeViewAction.ByKeyboard)
                UpdateObjectViewProperties(e.Node is ObjWithFolderTreeNode ? (e.Node as ObjWithFolderTreeNode).Object : null);
            // The selected node is drawn bold and underlined. Reassigning Text makes the tree
            // re-measure the node for the wider font.
            e.Node.NodeFont = new Font(objectsTreeView.Font, FontStyle.Underline | FontStyle.Bold);
            e.Node.Text = e.Node.Text;
        }

        protected void beforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // The previous node goes back to the tree's font, so only one node looks highlighted.
            if (objectsTreeView.SelectedNode != null)
                objectsTreeView.SelectedNode.NodeFont = objectsTreeView.Font;
        }

        /// <summary>
        /// Selects the node under the cursor on any button, so the context menu acts on the node
        /// that was clicked. Pressing on the already selected node is ignored. Pressing on empty
        /// space leaves the selection alone but switches the menus to the root-level set.
        /// </summary>
        protected void objTreeMouseDown(object sender, MouseEventArgs e)
        {
            TreeNode currentNode = objectsTreeView.GetNodeAt(e.Location);
            if (currentNode != null && currentNode == objectsTreeView.SelectedNode)
                return; //prevent deselection on GUI
            if (currentNode == null)
            {
                setMenuVisibleRule(null);
                return;
            }
            objectsTreeView.SelectedNode = currentNode;
            setMenuVisibleRule(currentNode);
            UpdateObjectViewProperties(currentNode is ObjWithFolderTreeNode ? (currentNode as ObjWithFolderTreeNode).Object : null);
        }

        protected void objTreeNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
             //need to update DetailsView (see AfterSelect) and menu
             setMenuVisibleRule(e.Node);
        }

        protected void objTreeNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Objects open their modify form only if isObjAccessible allows it. Folders need
            // modify rights and folder access, then pass Storage.Main with the folder, the pair
            // GetModifyForm expects for folder editing.
            if (objectsTreeView.SelectedNode != null)
            {
                if (objectsTreeView.SelectedNode is ObjWithFolderTreeNode)
                {
                    ObjectWithFolder obj = (objectsTreeView.SelectedNode as ObjWithFolderTreeNode).Object;
                    if (isObjAccessible(obj))
                        BeginModifyObject(obj, null);
                }
                else if (objectsTreeView.SelectedNode is FolderTreeNode)
                {
                    if (!CoreSingleton.Get().Rights.GetRights(typeof(T)).CanModify)
                    {
                        MessageBox.Show(Properties.Resources.GUILogicRightModifyRestrict,
                                        Properties.Resources.GUILogicIncorrectOperationCaption,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    LogicFolder folder = (objectsTreeView.SelectedNode as FolderTreeNode).Folder;
                    if (isFolderAccessible(folder.FolderGuid))
                        BeginModifyObject(CoreSingleton.Get().Storage.Main, folder);
                }
            }
        }
        #endregion event handlers
    }
}
