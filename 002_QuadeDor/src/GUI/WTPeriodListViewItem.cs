/*
 * Shows a WTPeriod as a row with an icon, its description, the sliding flag and the sliding time.
 * update rewrites the same cells from the period's current state.
 */
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Строка списка для периодов ВТ.
	/// </summary>
	internal class WTPeriodListViewItem : StorageViewItem<WTPeriod>
	{
		internal WTPeriodListViewItem(WTPeriod period) : base(period)
		{
			// Icon 2 marks a sliding period and icon 1 any other. The time cell is filled only for
			// sliding periods, formatted as H:mm:ss without a leading zero on the hour, for
			// example 9:05:00.
			ImageIndex = StorageObject.Sliding ? 2 : 1;
			SubItems.Add(new ListViewSubItem(this, StorageObject.Description));
			SubItems.Add(new ListViewSubItem(this, StorageObject.Sliding ?
				Resources.GUICustomValueBoolTrue : Resources.GUICustomValueBoolFalse));
			SubItems.Add(new ListViewSubItem(this, StorageObject.Sliding ?
				StorageObject.SlidingTime.ToString("H:mm:ss") : string.Empty));
			UseItemStyleForSubItems = false;
		}

		protected override void update()
		{
			ImageIndex = StorageObject.Sliding ? 2 : 1;
			SubItems[2].Text = StorageObject.Description;
			SubItems[3].Text = StorageObject.Sliding ?
				Resources.GUICustomValueBoolTrue : Resources.GUICustomValueBoolFalse;
			SubItems[4].Text = StorageObject.Sliding ?
				StorageObject.SlidingTime.ToString("H:mm:ss") : string.Empty;
		}
	}
}
