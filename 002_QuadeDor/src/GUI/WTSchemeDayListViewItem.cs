/*
 * Shows one day of a scheme as a row: the day number, the day name and its period's name, or a
 * not-set text when the day has no period. The fore colour marks the current day. Update rewrites
 * the name and period from the same SchemeDay object and recolours the row.
 */
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;
using System.Windows.Forms;
using System.Drawing;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Строка списка для дней схем.
	/// </summary>
	internal class WTSchemeDayListViewItem : ListViewItem
	{
		internal int DayNumber { get; private set; }
		internal bool IsCurrent { get; private set; }
		internal WTSchemeDay SchemeDay { get; private set; }

		internal void Update(bool isCurrent)
		{
			SubItems[1].Text = SchemeDay.Name;
			SubItems[2].Text = SchemeDay.Period == null ? Resources.GUICommonNotSetStarts : SchemeDay.Period.Name;
			ForeColor = isCurrent ? Color.DarkCyan : Color.Black;
		}

		internal WTSchemeDayListViewItem(int dayNumber, WTSchemeDay schemeDay, bool isCurrent) : base(dayNumber.ToString())
		{
			SchemeDay = schemeDay;
			IsCurrent = isCurrent;
			SubItems.Add(new ListViewSubItem(this, schemeDay.Name));
			SubItems.Add(new ListViewSubItem(this, schemeDay.Period == null ? Resources.GUICommonNotSetStarts : schemeDay.Period.Name));
			ForeColor = isCurrent ? Color.DarkGreen : Color.Black;
		}
	}
}
