/*
 * Makes a Windows Forms tree node that shows one time zone interval or a group heading for such
 * intervals. The interval constructor builds the node text from the interval and adds a Remove
 * menu item. The group constructor takes fixed text, leaves Interval null and adds an Add menu
 * item. Either menu item passes the node itself, not the menu item, to the handler the caller
 * supplied.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	class IntervalTreeNode : TreeNode
	{
		internal enum LogicTypes { SimpleIntevalsNode, SimpleInterval, ShiftworksNode, ShiftworkInterval }

		internal LogicTypes LogicType { get; private set; }
		internal TimeZoneInterval Interval { get; private set; }
		/// <summary>
		/// Only the interval constructor sets this field and only the group constructor sets
		/// _addHandler, so each node's menu calls just the handler it was given.
		/// </summary>
		private EventHandler _removeHandler;
		private EventHandler _addHandler;

		/// <summary>
		/// Shiftwork intervals use the resource format with the long start date, both times and the
		/// period; other intervals become "start-end (days)".
		/// </summary>
		private static string generateText(TimeZoneInterval interval)
		{
			if (interval.IsShiftworkInterval)
			{
				return string.Format(QuadeDor.account_manager_run.Properties.Resources.GUITZShiftworkTextFormat, interval.StartDate.ToString("D"),
					interval.StartTime.ToString("HH:mm"), interval.EndTime.ToString("HH:mm"), interval.Period);
			}

			string daysString = string.Empty;

			// The ru-RU branch also has short names for weekdays and weekends, with or without
			// holidays. In other cultures those combinations go to the default case and get the
			// per-day text from Utils.
			if (Thread.CurrentThread.CurrentCulture.Name == "ru-RU")
			{
				// The cast flag value must equal a case exactly: a set such as Monday with Tuesday
				// matches no case and falls to default.
				switch ((TimeZoneInterval.DayTypes)interval.Days)
				{
				case TimeZoneInterval.DayTypes.FlagNone:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortEmpty;
					break;
				case TimeZoneInterval.DayTypes.FlagMondayToSunday:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortWholeWeek;
					break;
				case TimeZoneInterval.DayTypes.FlagMondayToSunday | TimeZoneInterval.DayTypes.FlagHolidays:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortWholeWeekAndHol;
					break;
				case TimeZoneInterval.DayTypes.FlagMondayToFriday:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortWeekdays;
					break;
				case TimeZoneInterval.DayTypes.FlagMondayToFriday | TimeZoneInterval.DayTypes.FlagHolidays:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortWeekdaysAndHol;
					break;
				case TimeZoneInterval.DayTypes.FlagHolidays | TimeZoneInterval.DayTypes.FlagSaturdayAndSunday:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortWeekendAndHol;
					break;
				case TimeZoneInterval.DayTypes.FlagSaturdayAndSunday:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortWeekend;
					break;
				case TimeZoneInterval.DayTypes.FlagHolidays:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortHol;
					break;
				default:
					daysString = Utils.GetSelectedDaysToString(interval.Days);
					break;
				}
			}
			else
			{
				switch ((TimeZoneInterval.DayTypes)interval.Days)
				{
				case TimeZoneInterval.DayTypes.FlagNone:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortEmpty;
					break;
				case TimeZoneInterval.DayTypes.FlagMondayToSunday:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortWholeWeek;
					break;
				case TimeZoneInterval.DayTypes.FlagMondayToSunday | TimeZoneInterval.DayTypes.FlagHolidays:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortWholeWeekAndHol;
					break;
				case TimeZoneInterval.DayTypes.FlagHolidays:
					daysString = QuadeDor.account_manager_run.Properties.Resources.GUITZSimpleIntervalShortHol;
					break;
				default:
					daysString = Utils.GetSelectedDaysToString(interval.Days);
					break;
				}
			}
			// For example, 08:00 to 17:00 on the whole week gives "08:00-17:00 (" plus the
			// whole-week resource text and ")".
			return string.Format("{0}-{1} ({2})", interval.StartTime.ToString("HH:mm"), interval.EndTime.ToString("HH:mm"), daysString);
		}

		internal IntervalTreeNode(LogicTypes logicType, TimeZoneInterval interval, EventHandler removeHandler) : base(generateText(interval))
		{
			_removeHandler = removeHandler;
			LogicType = logicType;
			Interval = interval;
			ContextMenu = new ContextMenu(new[] {new MenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove, onMenuRemove)});
		}

		internal IntervalTreeNode(string text, LogicTypes logicType, EventHandler addHandler) : base(text)
		{
			_addHandler = addHandler;
			LogicType = logicType;
			Interval = null;
			ContextMenu = new ContextMenu(new[] {new MenuItem(QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuAdd, onMenuAdd)});
		}

		private void onMenuAdd(object sender, EventArgs e)
		{
			// The node is passed as sender so the handler knows which group to add to.
			_addHandler.Invoke(this, e);
		}

		private void onMenuRemove(object sender, EventArgs e)
		{
			// The handler gets this node and can read its Interval to find what to remove.
			_removeHandler.Invoke(this, e);
		}

		/// <summary>
		/// Text is only set when the node is built, so call this after changing the interval's
		/// fields to refresh the label.
		/// </summary>
		internal void UpdateText()
		{
			Text = generateText(Interval);
		}
	}
}
