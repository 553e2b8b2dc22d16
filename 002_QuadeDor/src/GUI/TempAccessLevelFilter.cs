/*
 * Builds a filter row that matches people by when they held an access level. One level or "any" is
 * chosen, together with a comparison mode and a start and end date. Control events keep the
 * _compare, _start, _end and _level fields current, and checkPerson reads only those fields.
 * TryUnpack and appendDataToXElement convert the same state to and from XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;

using QuadeDor.StorageObjects;


namespace QuadeDor.GUI {
	internal partial class TempAccessLevelFilter : ExpressionControl {
		private int _compare;
		private DateTime _start;
		private DateTime _end;
		/// <summary>
		/// Null means any level, which is matched against every level the person holds.
		/// </summary>
		private AccessLevel _level;

		private void init(AccessLevel levelToSelect, int compare, DateTime beginDateTime, DateTime endDateTime) {
			InitializeComponent();
			
			alCombo.Items.Add(account_manager_run.Properties.Resources.GUIExpressionALAny);

			var lvList = new List<AccessLevel>(CoreSingleton.Get().Storage.AccessLevels);
			lvList.Sort(new StorageObjectNameComparer());
			alCombo.Items.AddRange(lvList.ToArray());
			
			// A null level falls back to the first level by name, so "any" (index 0) is only
			// reached when no access levels exist, the user picks it, or a filter saved with any
			// level is unpacked.
			_level = levelToSelect??lvList.FirstOrDefault();

			alCombo.SelectedItem = _level;
			// Selecting the "any" string at index 0 makes the cast yield null, which switches
			// checkPerson to any-level matching.
			alCombo.SelectedIndexChanged += (object s, EventArgs e) => {
				_level = alCombo.SelectedItem as AccessLevel;
			};
			
			_compare = compare;
			opCombo.SelectedIndex = _compare;
			
			_start = beginDateTime;
			// The start is set before the end, so onStartPickerChanged has already raised
			// endPicker.MinDate when the end value is assigned.
			startPicker.Value = beginDateTime;
			
			_end = endDateTime;
			endPicker.Value = endDateTime;
			
			endPicker.ValueChanged += (object s, EventArgs e) => {
				_end = endPicker.Value;
			};
		}
		
		internal TempAccessLevelFilter() {
			// Defaults are the first level by name, activation-date mode, and an interval from
			// today to tomorrow.
			init(null, 0, DateTime.Now.Date, DateTime.Now.Date.AddDays(1));
		}

		private TempAccessLevelFilter(AccessLevel levelToSelect, int compare, DateTime beginDateTime, DateTime endDateTime) {
			init(levelToSelect, compare, beginDateTime, endDateTime);
		}
		
		internal static bool TryUnpack(XElement data, out ExpressionControl filter) {
			AccessLevel level = null;

			var gLev = data.Attribute("obj_guid");					// Guid AccessLevel
			var compare = data.Attribute("compare");				// тип сравнения
			var dtBegin = data.Attribute("dt_begin");				// начальная дата
			var dtEnd = data.Attribute("dt_end");					// конечная дата
			
			int compareOperator;					
			
			DateTime start, end;
			
			if (gLev == null || gLev.Value == null || compare == null || dtBegin == null || dtEnd == null 
			|| !int.TryParse(compare.Value, out compareOperator) || compareOperator > 3 || compareOperator < 0 || !DateTime.TryParse(dtBegin.Value, out start) || !DateTime.TryParse(dtEnd.Value, out end)) {
				filter = null;
				return false;
			}

			// An unparsable or unknown GUID leaves level null. The constructor then falls back to
			// the first level, not to "any".
			if (!string.IsNullOrWhiteSpace(gLev.Value)) {
				Guid levelGuid;
				if (Guid.TryParse(gLev.Value, out levelGuid)) {
					AccessLevel level_obj = CoreSingleton.Get().Storage.AccessLevels.FirstOrDefault(l => l.CoreGuid == levelGuid);
					if (level_obj != null) {
						level = level_obj;
					}
				}
			}
			
			var tempFilter = new TempAccessLevelFilter(level, compareOperator, start, end);
			// Only an empty obj_guid restores "any". The level is set after construction because a
			// null constructor argument would pick the first level.
			if (string.IsNullOrWhiteSpace(gLev.Value)) {
				tempFilter.alCombo.SelectedIndex = 0;
			}
			filter = tempFilter;
			return true;
		}
		
		private void onBrowseLevel(object sender, EventArgs e) {
			AccessLevel level;
			if (ObjListSearchFormBase<AccessLevel>.CreateAccessLevelSearchForm().DoSearch(out level)) {
				alCombo.SelectedItem = level;
			}
		}
		
		protected override void appendDataToXElement(XElement root) {
			var level = alCombo.SelectedItem as AccessLevel;
			
			// An empty string is written for "any", which TryUnpack turns back into index 0.
			root.Add(new XAttribute("obj_guid", level == null ? string.Empty : level.CoreGuid.ToString()),
			         new XAttribute("compare", opCombo.SelectedIndex),
			         new XAttribute("dt_begin", startPicker.Value),
						 new XAttribute("dt_end", endPicker.Value));
		}

		/// <summary>
		/// Item2 and Item3 are the start and end of the person's hold on the level. A null tuple,
		/// returned by Find when the person lacks that level, never matches.
		/// </summary>
		private static bool checkDateTimeRanges(Tuple<AccessLevel, DateTime, DateTime> levelToTimesTuple, int opMode, DateTime requestBegin, DateTime requestEnd) {
			if (levelToTimesTuple == null)
				return false;

			switch (opMode) {
				case 0:
					return levelToTimesTuple.Item2.Date == requestBegin.Date;
				case 1:
					return requestBegin.Date >= levelToTimesTuple.Item2.Date && requestBegin.Date <= levelToTimesTuple.Item3.Date;
				case 2:
					return requestBegin >= levelToTimesTuple.Item2 && requestEnd <= levelToTimesTuple.Item3;
				case 3:
					// Mode 3 is an overlap test: a grant of days 10–20 and a request of days 15–25
					// give 15 <= 20 and 25 >= 10, so it matches.
					return requestBegin <= levelToTimesTuple.Item3 && requestEnd >= levelToTimesTuple.Item2;
			}

			return false;
		}

		private void onStartPickerChanged(object sender, EventArgs e) {
			_start = startPicker.Value;
			// This keeps the end picker from being set earlier than the start.
			endPicker.MinDate = _start;
		}
		
		private void opComboChanged(object sender, EventArgs e) {
			_compare = opCombo.SelectedIndex;
			// Modes 0 and 1 use only the start date, so the end picker is shown only for the
			// interval modes 2 and 3.
			endPicker.Visible = _compare >= 2;
		}

		protected override bool checkPerson(Person person) {
			if (_level == null) {
				return person.LevelsTimes.Any(levelToTimesTuple => checkDateTimeRanges(levelToTimesTuple, _compare, _start, _end));
			} else {
				return checkDateTimeRanges(person.LevelsTimes.Find((Tuple<AccessLevel, DateTime, DateTime> l) => l.Item1 == _level), _compare, _start, _end);
			}
		}
	}
}
