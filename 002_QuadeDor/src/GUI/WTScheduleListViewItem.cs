using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	/// <summary> Отрисовка в списке элемента типа WTSchedule
	/// </summary>
	internal class WTScheduleListViewItem : StorageViewItem<WTSchedule>
	{
		/// <summary> Отрисовка в списке элемента типа WTSchedule
		/// </summary>
		/// <remarks>
		/// <para> 0 - наименование графика </para>
		/// <para> 1 - тип графика </para>
		/// <para> 2 - схема оплаты </para>
		/// <para> 3 - учитывать выходные (да/нет) </para>
		/// </remarks>
		/// <param name="schedule">элемент типа WTSchedule</param>
		internal WTScheduleListViewItem(WTSchedule schedule) : base(schedule)
		{
			// The constructor adds three subitems after whatever the base class sets up, and
			// update writes them back at indexes 2 to 4, so those indexes must match the order
			// added here.
			ImageIndex = 1;
			// A schedule without a payment scheme shows an empty cell instead of failing.
			SubItems.Add(new ListViewSubItem(this, StorageObject.Scheme == null ? string.Empty : StorageObject.Scheme.Name));
			SubItems.Add(new ListViewSubItem(this, StorageObject.Holidays ? account_manager_run.Properties.Resources.GUICustomValueBoolTrue : account_manager_run.Properties.Resources.GUICustomValueBoolFalse));
			SubItems.Add(new ListViewSubItem(this, StorageObject.DayBorder.ToLongTimeString()));
			// Turned off so each subitem can carry its own font or colour rather than the row
			// style.
			UseItemStyleForSubItems = false;
		}
		protected override void update()
		{
			SubItems[2].Text = StorageObject.Scheme == null ? string.Empty : StorageObject.Scheme.Name;
			SubItems[3].Text = StorageObject.Holidays ? account_manager_run.Properties.Resources.GUICustomValueBoolTrue : account_manager_run.Properties.Resources.GUICustomValueBoolFalse;
			SubItems[4].Text = StorageObject.DayBorder.ToLongTimeString();
		}
	}
}
