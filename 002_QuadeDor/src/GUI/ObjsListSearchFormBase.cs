/*
 * A multi-choice search dialog that keeps a list of chosen objects, seeded with ones already in
 * use, and returns a copy of that list when OK is pressed. It always runs the base form in
 * checkbox mode, so check toggles add or remove objects, and isItemChoosed pre-checks items
 * already in the list. Two factory methods set it up for access levels and regions, each with its
 * own source, item type and filters. OK starts disabled, and onItemChanged enables it only while
 * the list is non-empty.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;
using AM.GUI.Theme;

namespace QuadeDor.GUI
{
	class ObjsListSearchFormBase<T> : ListSearchFormBase<T> where T : StorageObject
	{
		private IContainer components;
		private Panel _buttonPanel;
		private Button _okButton;

		protected System.Collections.Generic.List<T> _selectedObjectsList;

		private ObjsListSearchFormBase(Guid formGuid, string caption, System.Drawing.Icon icon,
			SourceCollectionDelegate sourceCollectionDelegate,
			IEnumerable<T> alreadyUsedObjects, ItemCreationDelegate creationDelegate,
			IEnumerable<SimpleSearchFilterBase<T>> filters) :
			base(formGuid, caption, true, icon, sourceCollectionDelegate, creationDelegate, filters)
		{
			// A null seed becomes an empty list. This InitializeComponent runs after the base
			// constructor and adds the OK button panel.
			_selectedObjectsList = new System.Collections.Generic.List<T>(alreadyUsedObjects ?? Enumerable.Empty<T>());
			InitializeComponent();
		}



		/// <summary>
		/// The source excludes restrictedLevels, predefined levels are dropped from the pre-chosen
		/// set, and five filters are stacked in the order given.
		/// </summary>
		internal static ObjsListSearchFormBase<AccessLevel> CreateAccessLevelsSearchForm(IEnumerable<AccessLevel> usedLevels, IEnumerable<AccessLevel> restrictedLevels)
		{
			return new ObjsListSearchFormBase<AccessLevel>(Utils.LEVELS_SEARCH_GUID, Resources.GUIALSearchFormCaption, Resources.level_small_icon,
				() => { return CoreSingleton.Get().Storage.AccessLevels.Except(restrictedLevels); },
				usedLevels.Where(l => !l.IsPredefined), (obj) => { return new LevelListViewItem(obj); },
				new System.Collections.Generic.List<SimpleSearchFilterBase<AccessLevel>>() {
					  new SimpleFilterCoreName<AccessLevel>(), new SimpleFilterCoreId<AccessLevel>(),
				new SimpleFilterLevelFolder(),new SimpleFilterAccessLevelAP(), new SimpleFilterLevelEmpty() } );
		}

		internal static ObjsListSearchFormBase<CoreRegion> CreateRegionsSearchForm(IEnumerable<CoreRegion> usedRegions)
		{
			return new ObjsListSearchFormBase<CoreRegion>(Utils.REGIONS_SEARCH_GUID, Resources.GUIRegionSearchFormCaption, Resources.region_small_icon,
				() => { return CoreSingleton.Get().Storage.Regions; },
				usedRegions, (obj) => { return new RegionListViewItem(obj); },
				new System.Collections.Generic.List<SimpleSearchFilterBase<CoreRegion>>() {
					new SimpleFilterCoreName<CoreRegion>(),  new SimpleFilterCoreId<CoreRegion>(),
					new SimpleFilterRegionAP()} );
		}

		protected override bool isItemChoosed(IStorageObjectViewItem item)
		{
			return _selectedObjectsList.Contains<StorageObject>(item.GetObject());
		}

		private void okButtonClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		protected override void onItemChanged(IStorageObjectViewItem selectedItem, bool? isChoosed)
		{
			T storage = selectedItem.GetObject() as T;

			// Objects not accessible to the user leave both the list and the OK button state
			// untouched.
			if (!storage.IsAccessibleForUser())
				return;

			var wasAdded = _selectedObjectsList.Contains(storage);
			// A null state counts as adding. Rechecking an already chosen object gives wasAdded
			// true and adding true, so nothing changes and no duplicate is added.
			var adding = !isChoosed.HasValue || isChoosed.Value;
			if (wasAdded != adding)
			{
				if (adding)
				{
					_selectedObjectsList.Add(storage);
				}
				else
				{
					_selectedObjectsList.Remove(storage);
				}
			}
			_okButton.Enabled = _selectedObjectsList.Count > 0;
		}

		/// <summary>
		/// Single-result search always throws here; only the list overload works.
		/// </summary>
		internal override bool DoSearch(out T result)
		{
			throw new NotImplementedException("'Single' search type not supported!");
		}

		/// <summary>
		/// On OK it returns a copy of the chosen list, so later changes to the form's list do not
		/// affect the caller. Otherwise it returns null and false.
		/// </summary>
		internal override bool DoSearch(out System.Collections.Generic.List<T> result)
		{
			bool ok = ShowDialog() == DialogResult.OK;
			result = ok ? _selectedObjectsList.ToList() : null;
			return ok;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region WindowsElements
		/// <summary>
		/// Puts a 23-pixel bottom panel holding a right-docked OK button, disabled at first.
		/// </summary>
		private void InitializeComponent()
		{
			this._buttonPanel = new System.Windows.Forms.Panel();
			this._okButton = new ColorizedButton();
			this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.Text = Resources.GUICommonOK;
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Enabled = false;
			this._okButton.Dock = System.Windows.Forms.DockStyle.Right;
			this._okButton.Click += new System.EventHandler(this.okButtonClick);
			this._okButton.Size = new System.Drawing.Size(75, 23);
			// 
			// _buttonPanel
			// 
			this._buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._buttonPanel.Height = 23;
			this._buttonPanel.Controls.Add(this._okButton);
			// 
			// SearchFormBase
			// 
			this.Controls.Add(this._buttonPanel);
			this.ResumeLayout(false);
		}
		#endregion


	}
}
