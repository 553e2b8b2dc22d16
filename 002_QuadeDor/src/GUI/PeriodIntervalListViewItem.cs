/*
 * Shows one WTPeriodInterval as a row: its index as text, then start and end time, the next-day
 * type name and a yes/no lunch flag taken from resources.
 */
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Строка списка для интервалов периодов.
	/// </summary>
	internal class PeriodIntervalListViewItem : ListViewItem
	{
		internal int IntervalIndex { get; private set; }
		internal WTPeriodInterval Interval { get; private set; }

		/// <summary>
		/// Re-reads the same Interval object, so it shows edits made to that object in place.
		/// Indexes 1 to 4 are the four cells the constructor adds, in the same order.
		/// </summary>
		internal void Update()
		{
			SubItems[1].Text = Interval.StartTime.ToLongTimeString();
			SubItems[2].Text = Interval.EndTime.ToLongTimeString();
			SubItems[3].Text = Interval.GetNextDayTypeName();
			SubItems[4].Text = Interval.IsLunch ? Resources.GUICustomValueBoolTrue : Resources.GUICustomValueBoolFalse;
		}

		internal PeriodIntervalListViewItem(int intervalIndex, WTPeriodInterval interval) : base(intervalIndex.ToString())
		{
			IntervalIndex = intervalIndex;
			Interval = interval;
			SubItems.Add(new ListViewSubItem(this, interval.StartTime.ToLongTimeString()));
			SubItems.Add(new ListViewSubItem(this, interval.EndTime.ToLongTimeString()));
			SubItems.Add(new ListViewSubItem(this, Interval.GetNextDayTypeName()));
			SubItems.Add(new ListViewSubItem(this, Interval.IsLunch ? Resources.GUICustomValueBoolTrue : Resources.GUICustomValueBoolFalse));
		}
	}
}
