/*
 * Narrows a sequence of access levels to those stored in one folder that the user picks. The
 * constructor fills the drop-down with an empty entry plus every stored level folder at every
 * depth. Picking an entry, directly or through the search dialog, calls onFilterOptionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	internal partial class SimpleFilterLevelFolder : SimpleSearchFilterBase<AccessLevel>
	{
		internal SimpleFilterLevelFolder()
		{
			InitializeComponent();
			// The empty entry is not a FolderComboItem, so selecting it makes Filter return its
			// input unchanged.
			_folderCombo.Items.Add(string.Empty);
			this.recourseAddFoldersToCombo(CoreSingleton.Get().Storage.Main.LevelFolders);
		}

		/// <summary>
		/// Adds each folder before recursing into its children, so nested folders are listed too.
		/// </summary>
		private void recourseAddFoldersToCombo(List<LogicFolder> foldersLevel)
		{
			foreach (LogicFolder current in foldersLevel)
			{
				this._folderCombo.Items.Add(new FolderComboItem(current));
				if (current.Children.Count > 0)
				{
					this.recourseAddFoldersToCombo(current.Children);
				}
			}
		}

		internal override IEnumerable<AccessLevel> Filter(IEnumerable<AccessLevel> current)
		{
			if (!(this._folderCombo.SelectedItem is FolderComboItem))
			{
				return current;
			}
			Guid guidFilteringFolder = (this._folderCombo.SelectedItem as FolderComboItem).Folder.FolderGuid;
			// Only levels whose FolderGuid equals this folder's guid match; levels in its
			// subfolders do not.
			return from l in current
			where l.FolderGuid == guidFilteringFolder
			select l;
		}

		private void onFolderComboSelectedIndexChanged(object sender, EventArgs e)
		{
			this.onFilterOptionChanged();
		}

		private void onFolderSearchButtonClick(object sender, EventArgs e)
		{
			LogicFolder folderToSearch;
			bool doSearch = new FolderSearchForm(null, () => CoreSingleton.Get().Storage.Main.LevelFolders, new Func<Guid, bool>(CoreSingleton.Get().ATLGDR.IsAccessLevelFolderGuidAccessible)).DoSearch(out folderToSearch);
			if (doSearch)
			{
				foreach (object current in this._folderCombo.Items)
				{
					if (current is FolderComboItem && (current as FolderComboItem).Folder == folderToSearch)
					{
						this._folderCombo.SelectedItem = current;
						return;
					}
				}
				// A found folder missing from the list falls back to index zero.
				this._folderCombo.SelectedIndex = 0;
			}
		}
	}
}
