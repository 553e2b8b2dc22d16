/*
 * An abstract search dialog that stacks filter controls above a tree view and rebuilds the tree
 * whenever a filter reports a change. Each refresh pulls the full collection from the source
 * delegate, passes it through every filter in list order and hands the result to the subclass's
 * fillTree. A double-click on a node is forwarded to the subclass's onTreeNodeDoubleClick. The
 * first fill happens on Load, after the constructor has wired up the filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;
using AM.GUI.Theme;
using JaldeRen;

namespace QuadeDor.GUI
{    
    abstract class TreeSearchFormBase<T> : SearchFormBase<T> where T : StorageObject
    {
        // helper delegate to providing data for search.
        protected delegate IEnumerable<T> SourceCollectionDelegate();

        private List<SimpleSearchFilterBase<T>> _filters;        
        /// <summary>
        /// Items shown by the last rebuild; it starts empty, so a first refresh that finds nothing
        /// skips fillTree entirely.
        /// </summary>
        private List<T> _lastSearchResult = null;

        private SourceCollectionDelegate _sourceCollectionDelegate = null;

        protected override System.Drawing.Size defaultFormClienSize
        {
            get
            {
                // Matches the designer's client size below.
                return new System.Drawing.Size(376, 471);
            }
        }

        #region .ctor and onLoad()

        protected TreeSearchFormBase(Guid formGuid, String caption, System.Drawing.Icon icon,
            SourceCollectionDelegate sourceCollectionDelegate, IEnumerable<SimpleSearchFilterBase<T>> filters)
            : base(formGuid)
        {
            _filters = new List<SimpleSearchFilterBase<T>>(filters);
            _sourceCollectionDelegate = sourceCollectionDelegate;
            _lastSearchResult = new List<T>();

            InitializeComponent();

            Text = caption;
            Icon = icon;

            // compute absent height and top controls on _settingsGroup
            int currentTop = 15;
            // Filters are stacked top to bottom, each starting where the previous one ends. For
            // example, three filters 56 pixels tall get tops 15, 71 and 127; the last ends at 183,
            // so the group is 188 high and the results view starts at 193.
            foreach (SimpleSearchFilterBase<T> filter in _filters)
            {
                _settingsGroup.Controls.Add(filter);
                filter.FilterOptionChanged += onSomeFilterParamsChanged;
                filter.Left = 2;
                filter.Top = currentTop;
                currentTop = filter.Bottom;
            }

            // set controls with.
            _settingsGroup.Height = currentTop + 5;
            _resultsView.Top = _settingsGroup.Height + 5;            
            ClientSize = new System.Drawing.Size(ClientSize.Width, _resultsView.Bottom + 5);

            GUIHelper.SetTreeViewDoubleBuffered(_resultsView);
        }

        //делаем при загрузке окна
        private void onLoad(object sender, EventArgs e)
        {
            refreshTree();
        }
        #endregion

        private void onSomeFilterParamsChanged(object sender, EventArgs e)
        {
            refreshTree();
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Masking with KeyCode makes Escape match even with modifier keys held; returning true
            // consumes the key, and Cancel makes a dialog search report no result.
            if ((keyData & Keys.KeyCode) == Keys.Escape)
            {
                // close form if escape pressed
                DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Вызов действия при дабл клике на выбранную область в списке
        /// </summary>
        private void onNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            onTreeNodeDoubleClick(e.Node);
        }

        /// <summary>
        /// Наполнение дерева в выбранной зонах, регионы.
        /// </summary>
        private void refreshTree()
        {
            var avaliableObjects = _sourceCollectionDelegate();
            // Each filter receives the previous filter's output, so their effects combine as an
            // AND in list order. The query is lazy and is run again by the comparison, by fillTree
            // and by the list copy.
            _filters.ForEach(f => avaliableObjects = f.Filter(avaliableObjects));
            // When the same items appear in the same order, the tree is not rebuilt, which leaves
            // its nodes, expansion and selection untouched.
            if (_lastSearchResult.SequenceEqual(avaliableObjects))
                return;

            // производим замену начала конца списка
            _resultsView.BeginUpdate();
            _resultsView.Nodes.Clear();
            fillTree(_resultsView.Nodes, avaliableObjects);
            _resultsView.ExpandAll();
            _resultsView.EndUpdate();
            
            _lastSearchResult = new List<T>(avaliableObjects);
        }

        protected abstract void onTreeNodeDoubleClick(TreeNode node);

        protected abstract void fillTree(TreeNodeCollection treeRootLevel, IEnumerable<T> avaliableObjects);


        #region IDisposable Members
        /// <summary>
        /// dispose components in form!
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

        private System.ComponentModel.IContainer components = null;
        private ColorizedGroupBox _settingsGroup;
        private ColorizedTreeView _resultsView;


        private void InitializeComponent()
        {
            this._settingsGroup = new AM.GUI.Theme.ColorizedGroupBox();
            this._resultsView = new ColorizedTreeView();
            this.SuspendLayout();
            // 
            // _settingsGroup
            // 
            this._settingsGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this._settingsGroup.Location = new System.Drawing.Point(0, 0);
            this._settingsGroup.Name = "_settingsGroup";
            this._settingsGroup.Size = new System.Drawing.Size(376, 164);
            this._settingsGroup.TabStop = false;
            this._settingsGroup.Text = Resources.GUISearchParameters;
            // 
            // _resultsView
            //             
            this._resultsView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resultsView.Location = new System.Drawing.Point(0, 164);
            this._resultsView.Name = "_resultsView";
            this._resultsView.Size = new System.Drawing.Size(376, 307);
            this._resultsView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.onNodeMouseDoubleClick);
            // 
            // TreeSearchFormBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(376, 471);
            this.Controls.Add(this._resultsView);
            this.Controls.Add(this._settingsGroup);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = this.ClientSize;
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Name = "TreeSearchFormBase";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TheSearchForm";
            this.Load += new System.EventHandler(this.onLoad);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Both overloads are redeclared abstract, so every concrete subclass must provide both
        /// single and multiple search.
        /// </summary>
        internal abstract override bool DoSearch(out List<T> result);
        internal abstract override bool DoSearch(out T result);
    }
}
