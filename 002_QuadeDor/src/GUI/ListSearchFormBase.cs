/*
 * A generic search dialog that takes objects from a source delegate, passes them through each
 * filter control in list order, and shows what remains as items built by a creation delegate. The
 * filter controls are stacked in the settings group during construction. Any filter change, and
 * the form's Load event, calls refreshTree, which skips the rebuild when the filtered sequence
 * equals the one last shown. Clicking a column header re-sorts through a TextListViewSorter.
 * Double-click or Space in single-choice mode, and checkbox toggles in checkbox mode, reach
 * onItemChanged. Subclasses override onItemChanged together with isItemChoosed to track what is
 * chosen.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;
using AM.GUI.Theme;

namespace QuadeDor.GUI
{
	abstract class ListSearchFormBase<T> : SearchFormBase<T> where T : StorageObject
	{
		protected delegate System.Collections.Generic.IEnumerable<T> SourceCollectionDelegate();
		protected delegate ListViewItem ItemCreationDelegate(T obj);

		private CustomListViewSorter _resultsSorter;
		private readonly System.Collections.Generic.List<SimpleSearchFilterBase<T>> _filters;
		/// <summary>
		/// The filtered sequence last put into the view; refreshTree compares against it with
		/// SequenceEqual. It starts empty, so a first result that is also empty causes no rebuild,
		/// and the view is already empty then.
		/// </summary>
		private System.Collections.Generic.List<T> _lastSearchResult;
		private readonly SourceCollectionDelegate _sourceCollectionDelegate;
		private readonly ItemCreationDelegate _creationDelegate;
		private readonly bool _checkBoxes;

		private IContainer components;
		private ColumnHeader _titleColumn;
		private ColumnHeader _numberColumn;
		private ListView _resultsView;
		private GroupBox _settingsGroup;

		/// <summary>
		/// Applies saved control parameters to the results view; createViewParams is the matching
		/// side, capturing ClientSize and a ParamsFixedColumnsListView of the same view.
		/// </summary>
		protected override void applyGUIParamsEx(ViewGUIParamsBase guiParams)
		{
			ParamsFixedColumnsListView.Setup(_resultsView, guiParams.Controls);
		}

		protected ListSearchFormBase(System.Guid formGuid, string caption, bool checkBoxes, System.Drawing.Icon icon,
			SourceCollectionDelegate sourceCollectionDelegate, ItemCreationDelegate creationDelegate,
			IEnumerable<SimpleSearchFilterBase<T>> filters) : base(formGuid)
		{
			// Must be assigned before InitializeComponent, which reads it for both MultiSelect and
			// CheckBoxes.
			_checkBoxes = checkBoxes;
			_filters = new System.Collections.Generic.List<SimpleSearchFilterBase<T>>(filters);
			_creationDelegate = creationDelegate;
			_sourceCollectionDelegate = sourceCollectionDelegate;
			_lastSearchResult = new System.Collections.Generic.List<T>();
			InitializeComponent();

			Text = caption;
			Icon = icon;


			// Stacks filters downward from y=15, each one starting at the previous bottom. For
			// example, two filters of height 23 get tops 15 and 38, and curFilterY ends at 61; the
			// group height becomes 66 and the results view top becomes 71.
			int curFilterY = 15;
			foreach (var filter in _filters)
			{
				_settingsGroup.Controls.Add(filter);
				// Each filter's option change goes straight to refreshTree.
				filter.FilterOptionChanged += onSomeFilterParamsChanged;
				filter.Top = curFilterY;
				filter.Left = 2;
				curFilterY = filter.Bottom;
			}
			_settingsGroup.Height = curFilterY + 5;
			_resultsView.Top = _settingsGroup.Height + 5;

			var headers = new System.Collections.Generic.List<ColumnHeader>() { _titleColumn, _numberColumn };
			// Only column index 1, the number column, gets its own compare delegate.
			setHeadersAndSorter(headers, new System.Collections.Generic.Dictionary<int, TextListViewSorter.CompareDelegate>() { { 1, Utils.SimpleIntComparer } });
			JaldeRen.GUIHelper.SetListViewDoubleBuffered(_resultsView);
		}

		protected override ViewGUIParamsBase createViewParams()
		{
			return new ViewGUIParamsBase(ClientSize, new System.Collections.Generic.List<ParamsControl>() { new ParamsFixedColumnsListView(_resultsView) });
		}

		private void onLoad(object sender, System.EventArgs e)
		{
			refreshTree();
		}

		private void setHeadersAndSorter(System.Collections.Generic.IEnumerable<ColumnHeader> headers, System.Collections.Generic.Dictionary<int, TextListViewSorter.CompareDelegate> sortDelegates)
		{
			_resultsSorter = new TextListViewSorter(sortDelegates);
			_resultsView.ListViewItemSorter = _resultsSorter;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Escape cancels and closes. Space, while the list has focus, behaves like a
			// double-click. Returning true stops any further key handling.
			if (keyData == Keys.Escape)
			{
				DialogResult = DialogResult.Cancel;
				Close();
				return true;
			}
			else if (keyData == Keys.Space && _resultsView.Focused)
			{
				onListDoubleClick(_resultsView, new System.EventArgs());
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected void onSomeFilterParamsChanged(object sender, EventArgs e)
		{
			refreshTree();
		}

		protected virtual void onItemChanged(IStorageObjectViewItem selectedItem, bool? isChoosed)
		{

		}

		private void onListDoubleClick(object sender, EventArgs e)
		{
			// Acts only in single-choice mode with exactly one selected item. It passes null as
			// the choice state, whereas checkbox toggles pass true or false.
			if (!_checkBoxes && _resultsView.SelectedItems.Count == 1)
			{
				var item = _resultsView.SelectedItems[0] as IStorageObjectViewItem;
				if (item != null)
					onItemChanged(item, null);
			}
		}

		/// <summary>
		/// ItemCheck fires before the state changes, so the new state comes from e.NewValue rather
		/// than item.Checked. Checked items are shown in bold.
		/// </summary>
		private void onItemChecked(object sender, ItemCheckEventArgs e)
		{
			var item = _resultsView.Items[e.Index];
			var viewItem = item as IStorageObjectViewItem;
			var addOrRemove = e.NewValue == CheckState.Checked;
			if (viewItem != null)
			{
				item.Font = new Font(_resultsView.Font, addOrRemove ? FontStyle.Bold : FontStyle.Regular);
				item.Text = item.Text;
				onItemChanged(viewItem, addOrRemove);
			}
		}

		protected virtual bool isItemChoosed(IStorageObjectViewItem item)
		{
			return false;
		}

		/// <summary>
		/// A new column resets to ascending, and the same column flips the order: clicking column 1
		/// twice sorts ascending, then descending.
		/// </summary>
		private void onListViewColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (_resultsSorter.SortingColumnIndex != e.Column)
			{
				_resultsSorter.SortingColumnIndex = e.Column;
				_resultsSorter.SortingOrder = SortOrder.Ascending;
			}
			else
			{
				_resultsSorter.SortingOrder = (_resultsSorter.SortingOrder == SortOrder.Ascending)
					? SortOrder.Descending : SortOrder.Ascending;
			}
			_resultsView.Sort();
		}

		private void refreshTree()
		{
			// Each filter receives the previous filter's output, so every filter can only narrow
			// the set.
			var avaliableObjects = _sourceCollectionDelegate();
			_filters.ForEach(f => { avaliableObjects = f.Filter(avaliableObjects); });
			if (_lastSearchResult.SequenceEqual(avaliableObjects))
				return;

			// Layout and drawing are suspended until the matching ResumeLayout and EndUpdate, so
			// the view redraws once.
			_resultsView.BeginUpdate();
			_resultsView.SuspendLayout();
			_resultsView.Items.Clear();

			var objListItems = avaliableObjects.Select(d => _creationDelegate(d)).ToArray();
			_resultsView.Items.AddRange(objListItems);

			foreach (var item in objListItems)
			{
				// Setting Checked to true raises ItemCheck, so onItemChecked makes chosen items
				// bold and reports them to onItemChanged.
				item.Checked = isItemChoosed(item as IStorageObjectViewItem);
			}

			// Re-sorts with the current column and order so new items follow the user's last
			// header click.
			_resultsView.Sort();
			_resultsView.ResumeLayout();
			_resultsView.EndUpdate();

			// Stored as a materialized copy, so the next comparison does not re-run the lazy
			// filter chain.
			_lastSearchResult = new System.Collections.Generic.List<T>(avaliableObjects);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the title and number columns, docks the results view to fill and the settings
		/// group to the top, and takes ClientSize from applyGUIParamsAndGetSize.
		/// </summary>
		private void InitializeComponent()
		{
			this._titleColumn = new System.Windows.Forms.ColumnHeader();
			this._numberColumn = new System.Windows.Forms.ColumnHeader();
			this._resultsView = new AM.GUI.Theme.ColorizedListView();
			this._settingsGroup = new AM.GUI.Theme.ColorizedGroupBox();
			this.SuspendLayout();
			// 
			// _titleColumn
			// 
			this._titleColumn.Text = Resources.GUICommonTitle;
			this._titleColumn.Width = 280;
			// 
			// _numberColumn
			// 
			this._numberColumn.Text = Resources.GUICommonNumber;
			this._numberColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._numberColumn.Width = 64;
			// 
			// _resultsView
			// 
			this._resultsView.Dock = System.Windows.Forms.DockStyle.Fill;
			this._resultsView.FullRowSelect = true;
			this._resultsView.GridLines = true;
			this._resultsView.HideSelection = false;
			this._resultsView.Location = new System.Drawing.Point(0, 164);
			this._resultsView.MultiSelect = _checkBoxes;
			this._resultsView.CheckBoxes = _checkBoxes;
			this._resultsView.Name = "_resultsView";
			this._resultsView.Size = new System.Drawing.Size(376, 307);
			this._resultsView.TabIndex = 1;
			this._resultsView.UseCompatibleStateImageBehavior = false;
			this._resultsView.View = System.Windows.Forms.View.Details;
			this._resultsView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.onListViewColumnClick);
			this._resultsView.DoubleClick += new System.EventHandler(this.onListDoubleClick);
			this._resultsView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.onItemChecked);
			this._resultsView.Columns.AddRange(new[] {
			this._titleColumn,
			this._numberColumn});
			// 
			// _settingsGroup
			// 
			this._settingsGroup.Dock = System.Windows.Forms.DockStyle.Top;
			this._settingsGroup.Location = new System.Drawing.Point(0, 0);
			this._settingsGroup.Name = "_settingsGroup";
			this._settingsGroup.Size = new System.Drawing.Size(376, 164);
			this._settingsGroup.TabIndex = 0;
			this._settingsGroup.TabStop = false;
			this._settingsGroup.Text = Resources.GUISearchParameters;
			// 
			// SearchFormBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = applyGUIParamsAndGetSize();
			this.Controls.Add(this._resultsView);
			this.Controls.Add(this._settingsGroup);
			this.DoubleBuffered = true;
			this.MinimumSize = new System.Drawing.Size(376, 471);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.Load += new System.EventHandler(this.onLoad);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SearchFormBase";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "TheSearchForm";
			this.ResumeLayout(false);
		}
	}
}
