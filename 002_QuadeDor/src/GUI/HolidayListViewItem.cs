using AM.GUI.Theme;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Элемент списка для строк с датами для выходных дней.
	/// </summary>
	internal class HolidayListViewItem : ListViewItem
	{
		internal DateTime Date { get; private set; }

		/// <summary>
		/// Инициализирует строку списка для даты.
		/// </summary>
		/// <param name="date">дата</param>
		internal HolidayListViewItem(DateTime date)
		{
			Update(date, false);
		}

		/// <summary>
		/// Marking a row as duplicated only recolours it. Text uses the current culture's long
		/// date, so it changes with the locale.
		/// </summary>
		internal void Update(DateTime date, bool duplicated)
		{
			Date = date;
			ForeColor = duplicated ? Color.DarkRed : Settings.Default.ListForeColor;
			Text = Date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern);
		}
	}
}
