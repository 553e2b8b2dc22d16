using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	/// <summary> Отрисовка в списке элемента типа WTHoliday
	/// </summary>
	internal class WTHolidayListViewItem : StorageViewItem<WTHoliday>
	{
		/// <summary> Отрисовка в списке элемента типа WTHoliday
		/// </summary>
		/// <remarks>
		/// <para> 0 - наименование </para>
		/// <para> 1 - дата </para>
		/// <para> 2 - тип доп. дня(выходной/сокращенный) </para>
		/// <para> 3 - продолжительность </para>
		/// </remarks>
		/// <param name="holiday">элемент типа WTHoliday</param>
		internal WTHolidayListViewItem(WTHoliday holiday) : base(holiday)
		{
			ImageIndex = StorageObject.HolidayType == HolidayTypes.PreHoliday ? 2 : 1;
			SubItems.Add(new ListViewSubItem(this, StorageObject.Date.ToLongDateString()));
			SubItems.Add(new ListViewSubItem(this, StorageObject.GetHolidayTypeName()));
			SubItems.Add(new ListViewSubItem(this, StorageObject.Duration.TimeOfDay.ToString()));
			SubItems.Add(new ListViewSubItem(this, Utils.DOWS[StorageObject.Date.DayOfWeek]));
			UseItemStyleForSubItems = false;
		}
		protected override void update()
		{
			ImageIndex = StorageObject.HolidayType == HolidayTypes.PreHoliday ? 2 : 1;
			this.UpdateSubitem(2, StorageObject.Date.ToLongDateString());
			this.UpdateSubitem(3, StorageObject.GetHolidayTypeName());
			this.UpdateSubitem(4, StorageObject.Duration.TimeOfDay.ToString());
			this.UpdateSubitem(5, Utils.DOWS[StorageObject.Date.DayOfWeek]);
		}
	}
}
