/*
 * Shows departments as a tree, with a property grid summarising the selected department and an
 * embedded person view listing that department's people. Selecting a node by mouse or keyboard
 * goes through UpdateObjectViewProperties, which fills the grid and refreshes the person view
 * together. Creation, modification and removal go through the base class: this view supplies the
 * forms, the rights and deletion checks, and the tree-node versions of the list-view hooks (add,
 * remove, find, PreUpdateItem). Moves by drag-and-drop or the context menu set Owner and OwnerId
 * and call ProcessUpdateItem. LastCreatedObjectGuid marks which node to reselect when it is later
 * added or re-parented. Rights from CoreSingleton gate modify, remove and root-level actions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.StorageObjects;

using QuadeDor.Objects;

namespace QuadeDor.GUI
{
    internal partial class DepartmentView : StorageViewBase<Department>
    {
        /// <summary>
        /// Raised from PreUpdateItem when a node's ImageIndex differs from the icon index Utils
        /// computes for its department, and only when a handler is attached.
        /// </summary>
        internal event EventHandler<ChangeDepartmentTypeIndexArgs> OnDepartmentTypeIndexChanged;

        public DepartmentView(Root root, WaitController waitController) : base(root, Utils.VIEW_DEPARTMENTS_GUID, waitController)
        {
            // The designer method takes root and waitController because it builds the embedded
            // PersonView from them.
            InitializeComponent(root, waitController);
            // Starts hidden; setMenuVisibleRule shows it once a node is clicked.
            _createChilDepMenuItem.Visible = false;
            JaldeRen.GUIHelper.SetTreeViewDoubleBuffered(_depTree);
        }

        private void onGeneralReport(object sender, EventArgs args)
        {
            // Builds a report processor for the root's connection string, logged user and core id,
            // then runs the general reports. This is reachable only through the menu item from
            // GetTopMenuItems, which is hidden when ReportController is null.
            CoreSingleton.Get().ReportController.CreateProcessor(rootInstance.ConnectionString, rootInstance.LoggedUserId, rootInstance.CoreId).ProcessGeneralReports();
        }

        internal ToolStripItem[] GetTopMenuItems()
        {
            // Builds a new item on every call, so each caller gets its own instance.
            return new ToolStripItem[]
            {
                new ToolStripMenuItem(QuadeDor.account_manager_run.Properties.Resources.GUIReportMenuGeneralReports, QuadeDor.account_manager_run.Properties.Resources.misc_report, onGeneralReport){Visible = CoreSingleton.Get().ReportController != null }
            };
        }

        /// <summary>
        /// Called from InitializeComponent to size the control. With no saved parameters for this
        /// view's guid, both splitters are subscribed to onAnySplitterMoved directly and the
        /// default 634x522 size is used. Otherwise ParamsSplitConatainer.Setup restores each
        /// splitter from the saved controls, receiving the same handler, and the saved client size
        /// is returned.
        /// </summary>
        private Size applyGUIParamsAndGetSize()
        {
            ViewGUIParamsBase viewGuiParams;
            if (!VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(ViewGuid, out viewGuiParams))
            {
                _personTreeSplitter.SplitterMoved += onAnySplitterMoved;
                _treeToPropsSplitter.SplitterMoved += onAnySplitterMoved;
                return new Size(634, 522);
            }
            ParamsSplitConatainer.Setup(_personTreeSplitter, viewGuiParams.Controls, onAnySplitterMoved);
            ParamsSplitConatainer.Setup(_treeToPropsSplitter, viewGuiParams.Controls, onAnySplitterMoved);
            return viewGuiParams.ClientSize;
        }

        /// <summary>
        /// Adds a node for dep, either at the top level when parentNode is null or under
        /// parentNode. It then recurses for every department in the list whose OwnerId equals dep's
        /// CoreId. Only the given list is searched, so departments left out of it never appear,
        /// even as children. Each level scans the whole list.
        /// </summary>
        private void buildDepartemntNodeRecourse(List<Department> departments, DepartmentTreeNode parentNode, Department dep)
        {
            var actualDep = dep;
            var node = new DepartmentTreeNode(actualDep);
            if (parentNode == null)
            {
                _depTree.Nodes.Add(node);
            }
            else
            {
                parentNode.Nodes.Add(node);
            }
            foreach (var department in departments.FindAll(d => d.OwnerId == actualDep.CoreId))
            {
                buildDepartemntNodeRecourse(departments, node, department);
            }
        }

        /// <summary>
        /// The property grid layout is restored here at load, separately from the splitters, which
        /// are restored during InitializeComponent.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ViewGUIParamsBase viewGuiParams;
            if (VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(ViewGuid, out viewGuiParams))
            {
                ParamsPropertyGrid.Setup(_depPropertyGrid, viewGuiParams.Controls);
            }
        }

        private void afterSelect(object sender, TreeViewEventArgs e)
        {
            // Mouse selection already refreshes the grid in depTreeMouseDown. Keyboard navigation
            // does not go through that handler, so it is refreshed here.
            if (e.Action == TreeViewAction.ByKeyboard)
            {
                UpdateObjectViewProperties(((DepartmentTreeNode)e.Node).Department);
            }
            // Marks the current node bold and underlined. beforeSelect puts the previous node back
            // to the tree font.
            e.Node.NodeFont = new Font(_depTree.Font, FontStyle.Bold | FontStyle.Underline);
            // Reassigning the same text makes the tree re-measure the label for the wider bold
            // font, so it is not clipped.
            e.Node.Text = e.Node.Text;
        }

        /// <summary>
        /// Lists the controls whose layout is saved: both splitters and the property grid, the same
        /// ones restored in applyGUIParamsAndGetSize and OnLoad.
        /// </summary>
        protected override List<ParamsControl> getParamControls()
        {
            return new List<ParamsControl>
            {
                new ParamsSplitConatainer(_personTreeSplitter), 
                new ParamsSplitConatainer(_treeToPropsSplitter),
                new ParamsPropertyGrid(_depPropertyGrid)
            };
        }

        private void beforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Runs before the selection changes, so SelectedNode is still the node being left.
            if (_depTree.SelectedNode != null)
            {
                _depTree.SelectedNode.NodeFont = _depTree.Font;
            }
        }

        internal PersonView GetPersonView()
        {
            return _mainPersonView;
        }

        /// <summary>
        /// Rebuilds the whole tree from scratch. BeginUpdate and SuspendLayout keep it from
        /// repainting for each added node.
        /// </summary>
        private void buildDepartmentsTree(IEnumerable<Department> departments)
        {
            _depTree.BeginUpdate();
            _depTree.SuspendLayout();
            _depTree.Nodes.Clear();
            // Only departments visible to the user are kept. Hidden ones and everything reachable
            // only through them are left out of the recursion below.
            var visibleDepartments = departments.Where(d => d.IsVisibleForUser).ToList();
            // A department becomes a top-level node when it has no owner, a blank OwnerId, or an
            // owner hidden from the user. For example, visible A owned by hidden B, with visible
            // child C, gives A at the top and C under A. The Owner null check comes first so
            // Owner.IsVisibleForUser is never read on null.
            visibleDepartments.FindAll(d => d.Owner == null || string.IsNullOrWhiteSpace(d.OwnerId) || !d.Owner.IsVisibleForUser).ToList().
                               ForEach(rd => buildDepartemntNodeRecourse(visibleDepartments, null, rd));
            // TreeView.Sort with no sorter orders the nodes at every level by their text.
            _depTree.Sort(); 
            _depTree.ResumeLayout();
            _depTree.EndUpdate();
        }

        /// <summary>
        /// Builds the read-only summary shown in the grid: name, number, external id, person count,
        /// type, optional schedules and access levels. The trailing numbers 1 to 7 follow the order
        /// in which the rows are added.
        /// </summary>
        private CustomType getDepartmentPropGridObject(Department department)
        {
            var selfSingleton = CoreSingleton.Get();
            var gridItems = new List<CustomProperty>();
            gridItems.Add(new CustomProperty(department.Name, QuadeDor.account_manager_run.Properties.Resources.Name, String.Empty, false, 1));
            gridItems.Add(new CustomProperty(department.CoreId, QuadeDor.account_manager_run.Properties.Resources.GUICommonNumber, String.Empty, false, 2));
            gridItems.Add(new CustomProperty(department.ExternalId, QuadeDor.account_manager_run.Properties.Resources.GUIDepExternalID, String.Empty, false, 3));
            // Counts only persons whose direct owner's CoreId matches, so people in
            // sub-departments are not included.
            gridItems.Add(new CustomProperty((selfSingleton.Storage.Persons).Count(p => p.Owner != null && p.Owner.CoreId == department.CoreId).ToString(), QuadeDor.account_manager_run.Properties.Resources.GUIDepGridUsersCount, String.Empty, false, 4));

            // TypeIndex 0 keeps the default type text. A non-zero index falls back to the default
            // too when no DepartmentType in Root has that index.
            var depTypeName = QuadeDor.account_manager_run.Properties.Resources.GUIDepDefaultType;
            if (department.TypeIndex != 0)
            {
                var depType = selfSingleton.Root.FindFirstChild<DepartmentType>(dt => dt.TypeIndex == department.TypeIndex, false);
                if (depType != null)
                {
                    depTypeName = depType.DrarerexParams.GetParam("name");
                }
            }

            gridItems.Add(new CustomProperty(depTypeName, QuadeDor.account_manager_run.Properties.Resources.GUIDepType, String.Empty, false, 5));

            // The schedules row exists only when the worktime feature is on. Zero schedules show
            // the not-set text, one shows its name, and more show the generic list text.
            if (selfSingleton.Storage.WorktimeFeature)
            {
                string schedStr = QuadeDor.account_manager_run.Properties.Resources.DroppedControlValueNotSet;
                if (department.Schedules.Count == 1)
                {
                    schedStr = department.Schedules.First().Schedule.Name;
                }
                else if (department.Schedules.Count > 1)
                {
                    schedStr = QuadeDor.account_manager_run.Properties.Resources.GUIListCommon;
                }

                gridItems.Add(new CustomProperty(schedStr, QuadeDor.account_manager_run.Properties.Resources.WTSchedulesCaption, String.Empty, false, 6));
            }

            // Same pattern as schedules: no access levels shows the Nowhere level's name, one
            // shows its name, and several show the list text.
            var alevelStr = AccessLevel.Nowhere.Name;
            if (department.AccessLevels.Count == 1)
            {
                alevelStr = department.AccessLevels.First().Name;
            }
            else if (department.AccessLevels.Count > 1)
            {
                alevelStr = QuadeDor.account_manager_run.Properties.Resources.GUIListCommon;
            }
            gridItems.Add(new CustomProperty(alevelStr, QuadeDor.account_manager_run.Properties.Resources.AccessLevelCaption, String.Empty, false, 7));

            return new CustomType(gridItems);
        }

        private void onDragOver(object sender, DragEventArgs e)
        {
            // Only DepartmentTreeNode payloads, the kind started in onDepTreeMouseDown, are
            // accepted. Anything else gets no drop effect.
            var draggedNode = e.Data.GetData(typeof(DepartmentTreeNode).ToString()) as DepartmentTreeNode;
            if (draggedNode == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Drag coordinates are in screen space, so they are converted before hit-testing the
            // tree.
            var targetNode = _depTree.GetNodeAt(_depTree.PointToClient(new Point(e.X, e.Y))) as DepartmentTreeNode;
            if (targetNode == null)
            {
                // Empty space means moving to the top level, shown as Copy. Another node means
                // re-parenting, shown as Link. Hovering over the dragged node itself gets None.
                // Descendant targets are not excluded here; onDragDrop rejects them.
                e.Effect = DragDropEffects.Copy;
                return;
            }

            e.Effect = draggedNode == targetNode ? DragDropEffects.None : DragDropEffects.Link;
        }

        private void onDragDrop(object sender, DragEventArgs e)
        {
            // Checks run in order: the modify right, the right to place a department at top level
            // when dropped on empty space, and then rejection of a target that is a child of the
            // dragged department. Any failure shows an error and changes nothing.
            var draggedNode = e.Data.GetData(typeof(DepartmentTreeNode).ToString()) as DepartmentTreeNode;
            if (draggedNode != null)
            {
                if (!CoreSingleton.Get().Rights.GetRights(typeof(Department)).CanModify)
                {
                    MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.GUILogicRightModifyRestrict, QuadeDor.account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Owner and OwnerId are changed on this clone, not on the node's own department,
                // and the clone is what ProcessUpdateItem receives.
                var movedDepartment = draggedNode.Department.Clone() as Department;
                var targetNode = _depTree.GetNodeAt(_depTree.PointToClient(new Point(e.X, e.Y))) as DepartmentTreeNode;
                if (targetNode == null && !CoreSingleton.Get().Rights.NewRootDepVisible)
                {
                    MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.GUILogicDepMoveRootRestrict, QuadeDor.account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (targetNode != null && targetNode.Department.IsChildOf(draggedNode.Department))
                {
                    MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.GUIDepSelfMovingRestrict, QuadeDor.account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                movedDepartment.Owner = targetNode == null ? null : targetNode.Department;
                movedDepartment.OwnerId = targetNode == null ? string.Empty : targetNode.Department.CoreId;
                // Marks the moved department so changeNodeParent or AddItemToObjectsView selects
                // its node once the update reaches the tree.
                LastCreatedObjectGuid = movedDepartment.CoreGuid;
                ProcessUpdateItem(movedDepartment);
            }
        }

        private void onDepTreeMouseDown(object sender, MouseEventArgs e)
        {
            // Control+left button starts dragging the selected node, offering the Copy and Link
            // effects that onDragOver chooses between.
            if (e.Button == MouseButtons.Left && ModifierKeys == Keys.Control)
            {
                _depTree.DoDragDrop(_depTree.SelectedNode, DragDropEffects.Copy | DragDropEffects.Link);
            }
        }

        private void onTreeKeyUp(object sender, KeyEventArgs e)
        {
            // All shortcuts need Control: Ctrl+N creates a child of the selection (or a root with
            // none), Ctrl+Delete removes, and Ctrl+R creates a root.
            if (!e.Control)
            {
                return;
            }
            switch (e.KeyValue)
            {
                case (int)Keys.N:
                    {
                        if (_depTree.SelectedNode == null)
                        {
                            onCreateRootDepartment(sender, EventArgs.Empty);
                            return;
                        }
                        // Passing the selected department as parent makes GetCreationForm create
                        // the new department with that parent's CoreId as owner.
                        DoCreate(typeof(Department), ((DepartmentTreeNode)_depTree.SelectedNode).Department);
                        return;
                    }
                case (int)Keys.Delete:
                    {
                        onRemove();
                        return;
                    }
                case (int)Keys.R:
                    {
                        onCreateRootDepartment(sender, EventArgs.Empty);
                        return;
                    }
            }
        }

        /// <summary>
        /// Accepts a department, or a person, whose owning department is used instead. Other
        /// objects and persons without an owner are ignored. If the department has no node, because
        /// it is hidden, nothing happens.
        /// </summary>
        public override void Navigate(StorageObject destination, object extraData)
        {
            bool isPerson = false;
            Department destinationDepartment = null;
            if (destination is Department)
            {
                destinationDepartment = destination as Department;
            }
            else if (destination is Person)
            {
                isPerson = true;
                destinationDepartment = (destination as Person).Owner;
            }

            if (destinationDepartment == null)
            {
                return;
            }
            bool selflag;
            IStorageObjectViewItem department;
            if (TryFindInListView(destinationDepartment, out department, out selflag))
            {
                // Skips reselection when the node is already selected, then refreshes the grid and
                // the person view, passing the person along when navigating to a person.
                if (!selflag)
                {
                    _depTree.SelectedNode = department as DepartmentTreeNode;
                }
                updateObjectViewPropertiesWithPerson(destinationDepartment, isPerson ? destination as Person : null);
            }
        }

        /// <summary>
        /// isToRoot false lets the user pick a new parent through the department search form.
        /// Cancelling aborts, and a parent that is a child of the moved department is rejected.
        /// isToRoot true needs the right to create top-level departments and leaves the new parent
        /// null. This assumes a selected node; the menu items that call it are shown only with a
        /// selection.
        /// </summary>
        private void onChangeParent(bool isToRoot)
        {
            if (!CoreSingleton.Get().Rights.GetRights(typeof(Department)).CanModify)
            {
                MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.GUILogicRightModifyRestrict, QuadeDor.account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var department = ((DepartmentTreeNode)_depTree.SelectedNode).Department;
            Department newParentDepartment = null;
            if (!isToRoot)
            {
                if (!ObjListSearchFormBase<Department>.CreateDepartmentSearchForm().DoSearch(out newParentDepartment))
                {
                    return;
                }
                if (newParentDepartment.IsChildOf(department))
                {
                    MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.GUIDepSelfMovingRestrict, QuadeDor.account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                if (!CoreSingleton.Get().Rights.NewRootDepVisible)
                {
                    MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.GUILogicDepMoveRootRestrict, QuadeDor.account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            // Unlike onDragDrop, this changes the selected node's department object directly
            // before handing it to ProcessUpdateItem.
            department.Owner = newParentDepartment;
            department.OwnerId = newParentDepartment == null ? string.Empty : newParentDepartment.CoreId;
            LastCreatedObjectGuid = department.CoreGuid;
            ProcessUpdateItem(department);
        }

        /// <summary>
        /// Walks the storage, not the tree, so hidden descendants are included too. Children are
        /// matched by Owner reference and added depth-first in pre-order.
        /// </summary>
        private void appendChildDepartmentsRecourse(Storage storage, Department current, List<Department> list)
        {
            var innerDeps = storage.Departments.Where(d => d.Owner == current);
            foreach (var department in innerDeps)
            {
                list.Add(department);
                appendChildDepartmentsRecourse(storage, department, list);
            }
        }

        /// <summary>
        /// Returns the parent followed by all its descendants. For A owning B, which owns C, the
        /// result is [A, B, C].
        /// </summary>
        private List<Department> getDepartmentChildren(Department parent)
        {
            var selfSingleton = CoreSingleton.Get();
            var retList = new List<Department>();
            retList.Add(parent);
            appendChildDepartmentsRecourse(selfSingleton.Storage, parent, retList);
            return retList;
        }


        /// <summary>
        /// Without the DelDepRestrict right flag every department may be removed. With it, a
        /// department that directly owns any person is refused, and the warning is its name, two
        /// carriage returns, and the restriction notice.
        /// </summary>
        protected override bool canObjectBeRemoved(StorageObject obj, out string warningString)
        {
            warningString = string.Empty;
            if (!CoreSingleton.Get().Rights.DelDepRestrict)
            {
                return true;
            }
            if (CoreSingleton.Get().Storage.Persons.Any(p => p.Owner == obj))
            {
                warningString = obj.Name + "\r\r" + QuadeDor.account_manager_run.Properties.Resources.GUIDepRemoveRestrictedNotify;
                return false;
            }
            return true;
        }

        private void onRemove()
        {
            if (!CoreSingleton.Get().Rights.GetRights(typeof(Department)).CanRemove)
            {
                MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.GUILogicRightRemoveRestrict, QuadeDor.account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (_depTree.SelectedNode == null)
            {
                return;
            }

            // The selected department and its whole subtree are removed together.
            var toRemove = getDepartmentChildren(((DepartmentTreeNode)_depTree.SelectedNode).Department);

            string warningString = string.Empty;
            // Any stops at the first refused department, so warningString holds that department's
            // message when it is shown.
            if (toRemove.Any(d => !canObjectBeRemoved(d, out warningString)))
            {
                MessageBox.Show(warningString, QuadeDor.account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Reversing puts descendants before ancestors, so [A, B, C] is removed as [C, B, A].
            // The tuple carries the single-item message and the multi-item message formatted with
            // the count.
            toRemove.Reverse();
            ProcessRemoveItems(toRemove.ToList<StorageObject>(), new Tuple<string, string>(QuadeDor.account_manager_run.Properties.Resources.GUIDepRemoveDepNotify, string.Format(QuadeDor.account_manager_run.Properties.Resources.GUIDepRemoveDepsNotifFormat, toRemove.Count)));
        }

        private void onCreateChildDepartment(object sender, EventArgs e)
        {
            // Assumes a selected node. The menu item is shown only when one was clicked.
            DoCreate(typeof(Department), ((DepartmentTreeNode)_depTree.SelectedNode).Department);
        }

        private void onSearchDepartment(object sender, EventArgs e)
        {
            DoSearch();
        }

        private void onMakeDepartmentReport(object sender, EventArgs e)
        {
            // Runs department reports for the selected node's CoreId. The menu item is visible
            // only when ReportController exists.
            if (_depTree.SelectedNode != null && _depTree.SelectedNode is DepartmentTreeNode)
            {
                var node = _depTree.SelectedNode as DepartmentTreeNode;
                CoreSingleton.Get().ReportController.CreateProcessor(rootInstance.ConnectionString, rootInstance.LoggedUserId, rootInstance.CoreId).ProcessDepartmentReports(node.Department.CoreId);
            }
        }

        private void onCreateRootDepartment(object sender, EventArgs e)
        {
            // Shared by the add button, the context menu and the Ctrl+N and Ctrl+R shortcuts, so
            // the root-creation right is checked here once.
            if (!CoreSingleton.Get().Rights.NewRootDepVisible)
            {
                MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.GUILogicDepCreateRootRestrict, QuadeDor.account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DoCreate(typeof(Department));
        }

        /// <summary>
        /// Hidden departments get no node. A department without an owner is added at the top level;
        /// otherwise it goes under its owner's node, and a critical error is shown if that node
        /// cannot be found.
        /// </summary>
        protected override void AddItemToObjectsView(StorageObject obj)
        {
            TreeNode newNode = null;
            var dep = obj as Department;
            if (!dep.IsVisibleForUser)
            {
                return;
            }
            if (dep.Owner == null)
            {
                newNode = new DepartmentTreeNode(dep);
                _depTree.Nodes.Add(newNode);
            }
            else
            {
                var node = tryFindNodeRecourse(dep.Owner, _depTree.Nodes);
                if (node == null)
                {
                    MessageBox.Show(QuadeDor.account_manager_run.Properties.Resources.GUILogicDepParentNotFound, QuadeDor.account_manager_run.Properties.Resources.GUILogicCriticalErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                newNode = new DepartmentTreeNode(dep);
                node.Nodes.Add(newNode);
            }

            // Selects and shows the new node only when it is the one marked by
            // LastCreatedObjectGuid. The mark is cleared so later additions don't steal the
            // selection.
            if (newNode != null && LastCreatedObjectGuid != Guid.Empty && LastCreatedObjectGuid == obj.CoreGuid)
            {
                LastCreatedObjectGuid = Guid.Empty;
                _depTree.SelectedNode = newNode;
                UpdateObjectViewProperties(obj);
            }
        }

        private void onNavigate(NavigationPoint navPoint, StorageObject obj)
        {
            RaiseNavigateRequest(navPoint, obj);
        }

        /// <summary>
        /// selectedFlag tells whether the menu acts on a node or on empty space. manyRootsFlag is
        /// true when more than one department is visible, so moving is offered only when another
        /// department exists. Move-to-root also needs the selected department to have an owner.
        /// Child and root creation are offered in the opposite cases, and the report item also
        /// needs a ReportController.
        /// </summary>
        private void setMenuVisibleRule(bool selectedFlag)
        {
            bool manyRootsFlag = CoreSingleton.Get().Storage.Departments.Count(d => d.IsVisibleForUser) > 1;
            
            _removeMenuItem.SetVisibility(selectedFlag);
            _changeParentMenuItem.SetVisibility(manyRootsFlag & selectedFlag);
            _changeParentToRootMenuItem.SetVisibility(_depTree.SelectedNode != null && ((DepartmentTreeNode)_depTree.SelectedNode).Department.Owner != null && manyRootsFlag & selectedFlag);
            _createChilDepMenuItem.SetVisibility(selectedFlag);
            _createRootDepMenuItem.SetVisibility(!selectedFlag);
            _makeDepartmentReportMenuItem.Visible = selectedFlag && (CoreSingleton.Get().ReportController != null);
        }

        /// <summary>
        /// MouseDown fires for every button, so a right-click also selects the node under the
        /// cursor before the context menu opens and acts on it. Clicking the node that is already
        /// selected does nothing here. Empty space switches the menu to no-selection mode but keeps
        /// the current selection.
        /// </summary>
        private void depTreeMouseDown(object sender, MouseEventArgs e)
        {
            var lastNode = _depTree.GetNodeAt(e.Location) as DepartmentTreeNode;
            if (lastNode != null &&  _depTree.SelectedNode == lastNode)
            {
                return;
            }
            if (lastNode == null)
            {
                setMenuVisibleRule(false);
                return;
            }
            
            _depTree.SelectedNode = lastNode;
            setMenuVisibleRule(true);
            UpdateObjectViewProperties(lastNode.Department);
        }

        private void depTreeMouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        private void depTreeNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Covers clicks on the already-selected node, where depTreeMouseDown returns before
            // updating the menu.
            setMenuVisibleRule(true);
        }
        private void depTreeNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (_depTree.SelectedNode != null)
            {
                // Double-clicking a node opens the modify flow for the selected department.
                BeginModifyObject(((DepartmentTreeNode)_depTree.SelectedNode).Department);
            }
        }

        internal override void UpdateContent(Storage storage, object extraData)
        {
            // Rebuilds the whole tree on every content update; extraData is not used.
            buildDepartmentsTree(storage.Departments);
        }

        /// <summary>
        /// The view has no list view. Items live in _depTree, so finding, adding and removing are
        /// overridden to work on tree nodes.
        /// </summary>
        protected override System.Windows.Forms.ListView ObjectsListView
        {
            get
            {
                return null;
            }
        }

        protected override void RemoveItemFromObjectsView(StorageObject obj)
        {
            // TreeNodeCollection.Remove detaches the node from whichever parent holds it, so
            // calling it on _depTree.Nodes also works for nested nodes. A department with no node
            // returns without refreshing the grid.
            if (_depTree.SelectedNode != null && ((DepartmentTreeNode)_depTree.SelectedNode).Department == obj)
            {
                _depTree.Nodes.Remove(_depTree.SelectedNode);
            }
            else
            {
                bool findSelected;
                IStorageObjectViewItem item;
                if (TryFindInListView(obj, out item, out findSelected))
                {
                    _depTree.Nodes.Remove(item as DepartmentTreeNode);
                }
                else
                {
                    return;
                }
            }
            // After removal the grid and person view follow the new selection, or are cleared when
            // nothing is selected.
            UpdateObjectViewProperties(_depTree.SelectedNode == null ? null : ((DepartmentTreeNode)_depTree.SelectedNode).Department);
        }

        /// <summary>
        /// Walks every level. Each node whose department has the given type gets image indices one
        /// higher than actualIconIndex. If that node is selected, the person view is refreshed for
        /// its department.
        /// </summary>
        private void updateNodeIconIndexIfNecessaryRecourse(int depTypeIndex, int actualIconIndex, TreeNodeCollection currentLayer)
        {
            foreach (DepartmentTreeNode node in currentLayer)
            {
                if (node.Department.TypeIndex == depTypeIndex)
                {
                    node.ImageIndex = actualIconIndex + 1;
                    node.SelectedImageIndex = actualIconIndex + 1;
                    if (node.IsSelected)
                    {
                        _mainPersonView.UpdateContent(rootInstance.GetStorage(), new Tuple<Department, Person>(node.Department, null));
                    }
                }
                updateNodeIconIndexIfNecessaryRecourse(depTypeIndex, actualIconIndex, node.Nodes);
            }
        }

        /// <summary>
        /// Depth-first search comparing departments with ==. Returns the first matching node, or
        /// null when the department has no node, for example when it is hidden.
        /// </summary>
        private DepartmentTreeNode tryFindNodeRecourse(Department department, TreeNodeCollection currentLayer)
        {
            foreach (DepartmentTreeNode node in currentLayer)
            {
                if (node.Department == department)
                {
                    return node;
                }
                var foundNode = tryFindNodeRecourse(department, node.Nodes);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }
            return null;
        }


        /// <summary>
        /// Detaches source from its parent or from the top level, then attaches it under newParent,
        /// or at the top level when newParent is null. Its child nodes move with it. Selection
        /// follows the same LastCreatedObjectGuid rule as AddItemToObjectsView.
        /// </summary>
        private void changeNodeParent(DepartmentTreeNode newParent, DepartmentTreeNode source)
        {
            if (source.Parent != null)
            {
                source.Parent.Nodes.Remove(source);
            }
            else
            {
                _depTree.Nodes.Remove(source);
            }

            if (newParent == null)
            {
                _depTree.Nodes.Add(source);
            }
            else
            {
                newParent.Nodes.Add(source);
            }
            if (LastCreatedObjectGuid != Guid.Empty && LastCreatedObjectGuid == source.Department.CoreGuid)
            {
                LastCreatedObjectGuid = Guid.Empty;
                _depTree.SelectedNode = source;
                UpdateObjectViewProperties(source.Department);
            }
        }

        /// <summary>
        /// Makes a node's position match its department's current owner and returns true only for
        /// nested nodes whose owner changed or became null. A top-level node with a visible owner
        /// is moved under the owner's node, or dropped when that node is missing, and false is
        /// returned. It also reports icon changes through OnDepartmentTypeIndexChanged.
        /// </summary>
        protected override bool PreUpdateItem(IStorageObjectViewItem listItem, bool isItemSelectedSingle)
        {
            var node = listItem as DepartmentTreeNode;
            if (node == null)
            {
                return false;
            }
            if (OnDepartmentTypeIndexChanged != null)
            {

                var badge = Utils.GetDepartmentIconIndex(node.Department);
                if (node.ImageIndex != badge)
                {
                    OnDepartmentTypeIndexChanged(this, new ChangeDepartmentTypeIndexArgs(node.Department, badge));
                }
            }
            if (node.Parent == null)
            {
                if (node.Department.Owner == null || !node.Department.Owner.IsVisibleForUser)
                {
                    return false;
                }
                var ownerNode = tryFindNodeRecourse(node.Department.Owner, _depTree.Nodes);
                if (ownerNode == null)
                {
                    _depTree.Nodes.Remove(node);
                    return false;
                }
                if (ownerNode != null)
                {
                    changeNodeParent(ownerNode, node);
                }
                return false;
            }
            // A nested department that lost its owner moves to the top level, or is removed if it
            // is no longer visible.
            if (node.Department.Owner == null)
            {
                if (!node.Department.IsVisibleForUser)
                {
                    _depTree.Nodes.Remove(node);
                }
                else
                {
                    changeNodeParent(null, node);
                }
                return true;
            }
            var parentNode = node.Parent as DepartmentTreeNode;
            // The owner changed. A department that is now hidden is moved to the top level.
            // Otherwise it goes under the new owner's node, or is removed when that owner has no
            // node.
            if (parentNode.Department != node.Department.Owner)
            {
                if (!node.Department.IsVisibleForUser)
                {
                    changeNodeParent(null, node);
                    return true;
                }
                var ownerNode = tryFindNodeRecourse(node.Department.Owner, _depTree.Nodes);
                if (ownerNode != null)
                {
                    changeNodeParent(ownerNode, node);
                    return true;
                }
                parentNode.Nodes.Remove(node);
                return true;
            }
            return false;
        }

        protected override bool TryFindInListView<T>(StorageObject obj, out T item, out bool isSelected)
        {
            // The selected node is checked first with Equals and reported through isSelected.
            // Other nodes are found by the recursive search, which compares with ==.
            if (_depTree.SelectedNode != null && ((DepartmentTreeNode)_depTree.SelectedNode).Department.Equals(obj))
            {
                isSelected = true;
                item = _depTree.SelectedNode as T;
                return true;
            }
            else
            {
                isSelected = false;
                var foundNode = tryFindNodeRecourse(obj as Department, _depTree.Nodes);
                item = foundNode == null ? default(T) : foundNode as T;
                return foundNode != null;
            }
        }

        internal void ProcessUpdateDepartmentTypeIconChange(int typeIndex, int actualIconIndex)
        {
            // Icon changes are applied to all nodes inside one BeginUpdate/EndUpdate pair, so the
            // tree repaints once.
            _depTree.BeginUpdate();
            updateNodeIconIndexIfNecessaryRecourse(typeIndex, actualIconIndex, _depTree.Nodes);
            _depTree.EndUpdate();
        }

        private void updateObjectViewPropertiesWithPerson(Department department, Person person)
        {
            // A null department clears the grid, but the person view is still updated with the
            // null department.
            if (department == null)
            {
                _depPropertyGrid.SelectedObject = null;
            }
            else
            {
                _depPropertyGrid.SelectedObject = getDepartmentPropGridObject(department);
            }
            _mainPersonView.UpdateContent(rootInstance.GetStorage(), new Tuple<Department, Person>(department, person));
        }

        protected override void UpdateObjectViewProperties(StorageObject obj)
        {
            // Objects that are not departments become null here, so they clear the grid.
            updateObjectViewPropertiesWithPerson(obj as Department, null);
        }

        protected override ListViewItem CreateListViewObjectItem(StorageObject obj)
        {
            return null;
        }

        protected override ModifyFormBase GetCreationForm(StorageObject parent, object exData = null)
        {
            // A new department is created with the parent's CoreId as owner, or an empty owner for
            // a root, and edited in the same form used for modification.
            return GetModifyForm(new List<StorageObject> { Department.Create(parent == null ? string.Empty : parent.CoreId) });
        }

        protected override ModifyFormBase GetModifyForm(List<StorageObject> modifiableObjects, object exData = null)
        {
            // Exactly one department is accepted; anything else throws, so departments cannot be
            // edited as a group.
            if (modifiableObjects == null || modifiableObjects.Count != 1)
            {
                throw new InvalidOperationException("Wrong objects to modify");
            }
            var objectToModify = modifiableObjects.First() as Department;
            if (objectToModify == null)
            {
                throw new InvalidOperationException("Attempt to modify of nonexistent department!");
            }
            return new DepartmentModifyForm(objectToModify);
        }

        protected override SearchFormBase<Department> GetSearchForm()
        {
            return ObjListSearchFormBase<Department>.CreateDepartmentSearchForm();
        }

        protected override StorageObject GetCurrentlySelectedViewObject()
        {
            return _depTree.SelectedNode == null ? null : ((DepartmentTreeNode)_depTree.SelectedNode).Department;
        }
    }

}
