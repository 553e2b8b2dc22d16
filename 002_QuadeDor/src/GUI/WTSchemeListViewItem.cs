/*
 * Shows a WTScheme as a row with its description, the scheme type name and the short begin date.
 * update rewrites the same cells from the scheme's current state.
 */
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Строка списка для схемы ВТ.
	/// </summary>
	internal class WTSchemeListViewItem : StorageViewItem<WTScheme>
	{
		internal WTSchemeListViewItem(WTScheme scheme) : base(scheme)
		{
			// The icon index is the numeric value of SchemeType, so the image list order must
			// follow the enum's values.
			ImageIndex = (int)StorageObject.SchemeType;
			SubItems.Add(new ListViewSubItem(this, StorageObject.Description));
			SubItems.Add(new ListViewSubItem(this, StorageObject.GetSchemeTypeName()));
			SubItems.Add(new ListViewSubItem(this, StorageObject.Begin.ToShortDateString()));
			UseItemStyleForSubItems = false;
		}

		protected override void update()
		{
			ImageIndex = (int)StorageObject.SchemeType;
			SubItems[2].Text = StorageObject.Description;
			SubItems[3].Text = StorageObject.GetSchemeTypeName();
			SubItems[4].Text = StorageObject.Begin.ToShortDateString();
		}
	}
}
