/*
 * Provides a modal tree-based picker that returns one chosen storage object, and builds the region
 * picker through its factory. CreateRegionSearchForm gives the base search form the region source,
 * three filters and two static handlers. The base form calls fillTree to build area-to-region
 * nodes, and calls onTreeNodeDoubleClick when a node is double-clicked. A double-click on a region
 * node stores that region in _selectedObject and closes the form with OK, and DoSearch then
 * returns it to the caller. Only single-object search is supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    class ObjTreeSearchFormBase<T> : TreeSearchFormBase<T> where T : StorageObject
    {
        private delegate void FillTreeHandler(TreeNodeCollection treeRootLevel, IEnumerable<T> avaliableObjects);
        private delegate bool TreeNodeDoubleClickHandler(TreeNode node, out T resultedObject);

        /// <summary>
        /// Set only when the double-click handler accepts a node; DoSearch reads it after the
        /// dialog closes with OK.
        /// </summary>
        protected T _selectedObject = default(T);

        private TreeNodeDoubleClickHandler _doubleClickHandler = null;
        private FillTreeHandler _fillTreeHandler = null;

        /// <summary>
        /// Constructor
        /// </summary>
        private ObjTreeSearchFormBase(Guid formGuid, String caption, System.Drawing.Icon icon,
            FillTreeHandler fillTreeHandler, TreeNodeDoubleClickHandler nodeDoubleClickHandler,
            SourceCollectionDelegate sourceCollectionDelegate, IEnumerable<SimpleSearchFilterBase<T>> filters)
            : base(formGuid, caption, icon, sourceCollectionDelegate, filters)
        {
            _fillTreeHandler = fillTreeHandler;
            _doubleClickHandler = nodeDoubleClickHandler;

            InitializeComponent();
        }

        /// <summary>
        /// Accepts only region nodes: a double-click on an area node yields false, so the form
        /// stays open and nothing is selected.
        /// </summary>
        private static bool onRegionsNodeMouseDoubleClick(TreeNode node, out CoreRegion resultedObject)
        {
            resultedObject = node is RegionTreeNode ? (node as RegionTreeNode).Region : null;
            return node is RegionTreeNode;
        }

        private static void onRegionsFillTree(TreeNodeCollection treeRootLevel, IEnumerable<CoreRegion> avaliableObjects)
        {
            // Groups regions under their owning area and sorts the areas by name. For example,
            // regions R1 and R2 owned by North and R3 owned by East give root East with R3, then
            // North with R1 and R2 in source order.
            var areas = avaliableObjects.GroupBy(r => r.Owner).OrderBy(g => g.Key.Name);
            foreach (var a in areas)
            {
                AreaTreeNode rNode = new AreaTreeNode(a.Key);
                rNode.Nodes.AddRange(a.Select(rt => new RegionTreeNode(rt)).ToArray());
                treeRootLevel.Add(rNode);
            }
        }

        /// <summary>
        /// Точка входа для поиска регионов.
        /// </summary>
        internal static ObjTreeSearchFormBase<CoreRegion> CreateRegionSearchForm()
        {
            var formGuid = Utils.REGIONS_SEARCH_GUID;
            var formCaption = Resources.GUIRegionSearchFormCaption;
            var icon = Resources.level_small_icon;
            var fillTreeHandler = new ObjTreeSearchFormBase<CoreRegion>.FillTreeHandler(onRegionsFillTree);
            var deubleClickHandler = new ObjTreeSearchFormBase<CoreRegion>.TreeNodeDoubleClickHandler(onRegionsNodeMouseDoubleClick);
            // The source delegate reads the storage's region collection each time the tree is
            // refreshed, not once at creation.
            var sourceCollectionDelegate = new TreeSearchFormBase<CoreRegion>.SourceCollectionDelegate( () => { return CoreSingleton.Get().Storage.Regions; });
            var formFilters = new List<SimpleSearchFilterBase<CoreRegion>>()
            { 
                new SimpleFilterCoreName<CoreRegion>(),
                new SimpleFilterCoreId<CoreRegion>(),
                new SimpleFilterRegionAP()
            };

            // The constructor is private, so this factory is how a region form is obtained; it
            // passes the handlers that fillTree and onTreeNodeDoubleClick forward to.
            return new ObjTreeSearchFormBase<CoreRegion>(formGuid, formCaption, icon,
                fillTreeHandler, deubleClickHandler,
                sourceCollectionDelegate, formFilters);
        }

        protected override void fillTree(TreeNodeCollection treeRootLevel, IEnumerable<T> avaliableObjects)
        {            
            _fillTreeHandler.Invoke(treeRootLevel, avaliableObjects);
        }

        protected override void onTreeNodeDoubleClick(TreeNode node)
        {
            T resultObj = default(T);
            // On false the form stays open and _selectedObject keeps its previous value.
            var result = _doubleClickHandler.Invoke(node, out resultObj);
            if (result)
            {
                _selectedObject = resultObj;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        internal override bool DoSearch(out List<T> result) 
        {            
            throw new NotImplementedException("'Multiple' search type not supported!");
        }

        internal override bool DoSearch(out T result)
        {            
            // Blocks until the form closes; Escape in the base form closes with Cancel, so res is
            // false and result is the default.
            var res = ShowDialog() == DialogResult.OK;
            result = res ? _selectedObject : default(T);
            return res;
        }

        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Visual Studio Controls

        private IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ObjTreeSearchFormBase
            // 
            this.ResumeLayout(false);

        }

        #endregion
    }
}
