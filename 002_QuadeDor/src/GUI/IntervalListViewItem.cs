/*
 * Turns a TimeZoneInterval into a list row. A shift-work interval shows its start date in long
 * date form, then its interval string and its period. Any other interval shows its interval
 * string, followed by weekday cells built from its Days flags.
 */
using QuadeDor.StorageObjects;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Элемент списка для строк с интервалами часовых поясов временных зон.
	/// </summary>
	internal class IntervalListViewItem : ListViewItem
	{
		internal TimeZoneInterval Interval { get; private set; }

		private static void addWeekdaySubitem(ListViewItem intervalItem, Days days)
		{
			// Bits 0 to 7 are tested, so a row that is not shift-work always gets exactly eight
			// cells, each marked "+" on light green when its bit is set. For example, i = 2 tests
			// the flag value 4.
			for (int i = 0; i < 8; i++)
			{
				bool daySet = days.HasFlag((Days)(1 << i));
				var subItem = new ListViewSubItem();
				subItem.Text = daySet ? "+" : "";
				subItem.BackColor = daySet ? System.Drawing.Color.LightGreen : System.Drawing.Color.LightGray;
				intervalItem.SubItems.Add(subItem);
			}
		}

		private static string generateText(TimeZoneInterval interval)
		{
			if (!interval.IsShiftworkInterval) return interval.IntervalString;
			return interval.StartDate.ToString("D");
		}

		/// <summary>
		/// Инициализирует строку списка для интервала часового пояса.
		/// </summary>
		/// <param name="interval">интервал</param>
		internal IntervalListViewItem(TimeZoneInterval interval) : base(generateText(interval))
		{
			if (interval.IsShiftworkInterval)
			{
				SubItems.Add(interval.IntervalString);
				SubItems.Add(new ListViewSubItem(this, interval.Period.ToString()));
			}
			else
			{
				addWeekdaySubitem(this, interval.Days);
			}
			Interval = interval;
		}
	}
}
