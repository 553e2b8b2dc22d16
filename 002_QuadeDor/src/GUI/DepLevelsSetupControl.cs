/*
 * Lets the user edit the access levels of one Department, shown in a list view with side buttons
 * and a context menu that offer the same actions. Setup stores the department, attaches every
 * handler, fills the list and sets which actions are available. Each action edits the department's
 * AccessLevels list in place, then refills the list and recomputes availability. Call Setup once
 * before the control is used: every call attaches another set of handlers.
 */
using AM.GUI;
using AM.GUI.Theme;
using QuadeDor.StorageObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	internal partial class DepLevelsSetupControl : UserControl
	{
		private Department _department;
		private CustomListViewSorter _sorter;

		#region Public methods
		internal DepLevelsSetupControl() {
			this.InitializeComponent();

			_department = null;
			// No per-column compare delegates are given, so the sorter uses its text comparison,
			// ascending on column index 1.
			_sorter = new TextListViewSorter(new Dictionary<int, TextListViewSorter.CompareDelegate>());
			_sorter.SortingOrder = SortOrder.Ascending;
			_sorter.SortingColumnIndex = 1;
		}

		/// <summary>
		/// The designer creates the four menu items but does not attach them to any menu, so they
		/// are placed in a new context menu here. Each action's button and menu item call the same
		/// method.
		/// </summary>
		private void postInitialization() {
			this._levelsList.ContextMenuStrip = new ContextMenuStrip();
			this._levelsList.ContextMenuStrip.Items.AddRange(new ToolStripItem[] { this._levelChangeMenuItem, this._levelSetAnywhereMenuItem, this._levelSetNowhereMenuItem, this._levelRemoveMenuItem });

			//-------------------------------------------------------------------------
			( _levelsList as ListView ).ItemSelectionChanged += ( a, b ) => {
				this.updateLevelsMenuVisibility();
			};

			( _levelsList as ListView ).ColumnClick += ( a, b ) => {
				this._levelsList.ChangeSortByColumnIndex(this._sorter, b.Column);
			};

			( _levelsList as ListView ).ListViewItemSorter = _sorter;

			_levelChangeMenuItem.Click += ( s, e ) => this.changeLevels();
			_levelChangeButton.Click += ( s, e ) => this.changeLevels();

			_levelSetAnywhereMenuItem.Click += ( s, e ) => this.setPredefinedLevel(true);
			_levelSetAnywhereButton.Click += ( s, e ) => this.setPredefinedLevel(true);

			_levelSetNowhereMenuItem.Click += ( s, e ) => this.setPredefinedLevel(false);
			_levelSetNowhereButton.Click += ( s, e ) => this.setPredefinedLevel(false);

			_levelRemoveMenuItem.Click += ( s, e ) => this.removeLevels();
			_levelRemoveButton.Click += ( s, e ) => this.removeLevels();
		}
		#endregion
		#region Details list managing

		/// <summary>
		/// The cast in the loop relies on fillLevelsListView adding only LevelListViewItem objects.
		/// </summary>
		private List<LevelListViewItem> getSelectedItems() {
			var selectedItems = new List<LevelListViewItem>();
			foreach ( LevelListViewItem item in this._levelsList.SelectedItems ) {
				selectedItems.Add(item);
			}
			return selectedItems;
		}

		/// <summary>
		/// Rebuilds every row from the department's AccessLevels. BeginUpdate and EndUpdate keep
		/// the list from redrawing once per added item, and sorting comes after the columns are
		/// resized.
		/// </summary>
		private void fillLevelsListView() {
			this._levelsList.BeginUpdate();
			this._levelsList.SuspendLayout();
			this._levelsList.Items.Clear();
			this._levelsList.Items.AddRange(this._department.AccessLevels.Select(l => new LevelListViewItem(l)).ToArray());

			Utils.ResizeListColumsProperly(this._levelsList, false);

			this._levelsList.Sort();
			this._levelsList.ResumeLayout();
			this._levelsList.EndUpdate();
		}
		#endregion

		internal void Setup(Department department) {
			this._department = department;
			this.postInitialization();

			this.fillLevelsListView();
			this.updateLevelsMenuVisibility();
		}

		#region Logic
		private void updateLevelsMenuVisibility() {
			var levelsDataRoot = CoreSingleton.Get().ATLGDR;
			//----------------------------------------------------------------------------------------------
			var selectedLevelItemsList = getSelectedItems();

			// isSelection is true when nothing is selected. As a result, the Anywhere and Nowhere
			// menu items show only with an empty selection, while the matching buttons ignore the
			// selection.
			var isSelection = 0 == selectedLevelItemsList.Count;

			var isEveryPresent = this._department.AccessLevels.Contains(AccessLevel.Everywhere);
			this._levelSetAnywhereButton.Enabled = !isEveryPresent && levelsDataRoot.AlwaysLevelAccessible;
			this._levelSetAnywhereMenuItem.SetVisibility( !isEveryPresent && isSelection && levelsDataRoot.AlwaysLevelAccessible);

			var isNowherePresent = this._department.AccessLevels.Contains(AccessLevel.Nowhere);
			this._levelSetNowhereButton.Enabled = !isNowherePresent && levelsDataRoot.NeverLevelAccessible;
			this._levelSetNowhereMenuItem.SetVisibility( !isNowherePresent && isSelection && levelsDataRoot.NeverLevelAccessible);

			// All() returns true on an empty list, so an empty selection is checked first and
			// leaves removal disabled.
			var isLevelSelectedToRemove = 0 == selectedLevelItemsList.Count ? false : selectedLevelItemsList.All(item => item.StorageObject.IsAccessibleForUser());
			this._levelRemoveButton.Enabled = isLevelSelectedToRemove;
			this._levelRemoveMenuItem.SetVisibility(isLevelSelectedToRemove);
		}

		/// <summary>
		/// Refuses when any current level is not accessible to the user, because Clear would also
		/// drop that level. Otherwise the list is replaced by the single chosen level.
		/// </summary>
		private void setPredefinedLevel(bool isEverywhere) {
			var newSingleLevel = isEverywhere ? AccessLevel.Everywhere : AccessLevel.Nowhere;
			if ( this._department.AccessLevels.Any(al => !al.IsAccessibleForUser()) ) {
				MessageBox.Show(
					QuadeDor.account_manager_run.Properties.Resources.GUIPersonModUnableRemoveProhibited,
					QuadeDor.account_manager_run.Properties.Resources.GUILogicActionDecline,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}
			this._department.AccessLevels.Clear();
			this._department.AccessLevels.Add(newSingleLevel);

			this.fillLevelsListView();
			this.updateLevelsMenuVisibility();
		}
		private void removeLevels() {
			if ( this._levelsList.SelectedItems.Count == 0 ) { return; }
			var selectedItems = getSelectedItems();
			if ( selectedItems.Any(item => !item.StorageObject.IsAccessibleForUser()) ) {
				MessageBox.Show(
					QuadeDor.account_manager_run.Properties.Resources.GUIPersonModUnableRemoveProhibited,
					QuadeDor.account_manager_run.Properties.Resources.GUILogicActionDecline,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return;
			}
			// A level is removed when it is the same object as some selected item's StorageObject.
			this._department.AccessLevels.RemoveAll(l => selectedItems.FirstOrDefault(item => item.StorageObject == l) != null);

			// Keeps the list from ending up empty: for example, if both of two levels are selected
			// and removed, the list becomes [Nowhere].
			if ( this._department.AccessLevels.Count == 0 ) {
				this._department.AccessLevels.Add(AccessLevel.Nowhere);
			}

			this.fillLevelsListView();
			this.updateLevelsMenuVisibility();
		}

		private bool changeLevels() {
			List<AccessLevel> selectedLevels;
			// The search form opens seeded with the current levels. If DoSearch returns false,
			// nothing changes and the method returns false. Otherwise its result replaces the
			// whole list.
			if ( !ObjsListSearchFormBase<AccessLevel>.CreateAccessLevelsSearchForm(this._department.AccessLevels, Enumerable.Empty<AccessLevel>()).DoSearch(out selectedLevels) ) { return false; }

			this._department.AccessLevels.Clear();
			this._department.AccessLevels.AddRange(selectedLevels);

			this.fillLevelsListView();
			this.updateLevelsMenuVisibility();
			return true;
		}
		#endregion
	}
}
