/*
 * Edits a clone of a timezone in a dialog, so the caller's object changes only if it takes
 * GetResult. The constructor clones the timezone and finds the clone's copy of the preselected
 * interval. The load handler builds a tree with a simple-interval branch and a shiftwork branch.
 * Selecting a node fills the shared interval group from that interval, and each editor handler
 * writes its change back into the selected node's interval and refreshes the node text. Time
 * pickers and track bars mirror each other's hour, and each handler skips writes when values
 * already match, so the two events stop after one round trip.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuadeDor.StorageObjects;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI {
	internal partial class TimezoneModifyForm : ModifyFormBase {
		private ToolTip _tzNameToolTip;
		/// <summary>
		/// Working clone that all edits go into, and the object GetResult returns.
		/// </summary>
		private Timezone _timezone;
		/// <summary>
		/// The clone's interval matching the one passed in, or null; onFormLoad selects its node.
		/// </summary>
		private TimeZoneInterval _selectedInterval;

		protected override Guid formGuid { get { return Utils.TIMEZONE_MODIFY_GUID; } }
		protected override Size defaultFormClienSize { get { return new Size(376, 430); } }

		/// <summary>
		/// The index of the selected interval is taken from the original list and then read from
		/// the clone's list, so the clone is made first.
		/// </summary>
		internal TimezoneModifyForm(Timezone timezone, TimeZoneInterval selectedInterval) {
			InitializeComponent();
			_tzNameToolTip = new ToolTip();
			_timezone = timezone.Clone() as Timezone;
			tzIntervalGroup.Visible = false;
			_selectedInterval = null;
			if (selectedInterval != null) {
				_selectedInterval = _timezone.Intervals[timezone.Intervals.IndexOf(selectedInterval)];
			}
			// The designer lays the weekday boxes out Monday-first, so only cultures starting on
			// another day need them moved.
			if (Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek != DayOfWeek.Monday) {
				replaceWeekdayControlsAsCultureRequires();
			}
		}

		/// <summary>
		/// Uses Monday's left edge and width and the Monday-to-Tuesday gap as a grid, then places
		/// the seven boxes starting from the culture's first day. With Sunday first, the width is
		/// 26 and the gap is 73-42-26=5, giving a step of 31. Sunday goes to 42, Monday to 73, and
		/// Saturday to 228, with tab indices 4 to 10. The holidays box is not moved.
		/// </summary>
		private void replaceWeekdayControlsAsCultureRequires() {
			Dictionary<DayOfWeek, CheckBox> weekDays = new Dictionary<DayOfWeek, CheckBox>() {
				{ DayOfWeek.Monday, tzSimpleMonday },
				{ DayOfWeek.Tuesday, tzSimpleTuesday },
				{ DayOfWeek.Wednesday, tzSimpleWednesday },
				{ DayOfWeek.Thursday, tzSimpleThursday },
				{ DayOfWeek.Friday, tzSimpleFriday },
				{ DayOfWeek.Saturday, tzSimpleSaturday },
				{ DayOfWeek.Sunday, tzSimpleSunday }
			};
			int controlTabIndex = tzSimpleMonday.TabIndex;
			int VIRTUAL_INDENT_HORIZONTAL = tzSimpleMonday.Left;
			int VIRTUAL_CONTROL_WIDTH = tzSimpleMonday.Width;
			int VIRTUAL_CONTROL_SPACING = tzSimpleTuesday.Left - VIRTUAL_INDENT_HORIZONTAL - VIRTUAL_CONTROL_WIDTH;
			int culturalFirstDayOfWeek = (int)Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
			for (int offset = 0; offset < 7; offset++) {
				int dayOfWeekIndex = culturalFirstDayOfWeek + offset;
				// DayOfWeek runs from 0 (Sunday) to 6, so sums above 6 wrap. For example, Saturday
				// (6) plus offset 2 gives 8, which becomes 1, Monday.
				CheckBox weekdayControl = weekDays[(DayOfWeek)(dayOfWeekIndex > 6 ? dayOfWeekIndex - 7 : dayOfWeekIndex)];
				weekdayControl.Left = VIRTUAL_INDENT_HORIZONTAL + (VIRTUAL_CONTROL_WIDTH + VIRTUAL_CONTROL_SPACING) * offset;
				weekdayControl.TabIndex = controlTabIndex + offset;
			}
		}

		internal override StorageObject GetResult() {
			return _timezone;
		}

		/// <summary>
		/// Keeps the picker's date, minutes and seconds and replaces only its hour with the
		/// track's. For example, a picker at 08:30 with the track at 14 is moved by AddHours(6) to
		/// 14:30. Assigning the picker raises its ValueChanged, and onTimePickerChanged then finds
		/// everything equal and stops.
		/// </summary>
		private void onTimeTrackChanged(DateTimePicker picker, TrackBar trackBar, bool isStart) {
			IntervalTreeNode node = tzIntervalsTree.SelectedNode as IntervalTreeNode;
			if (node != null) {
				DateTime dt = picker.Value.AddHours(trackBar.Value - picker.Value.Hour);
				if ((isStart ? node.Interval.StartTime : node.Interval.EndTime) != dt) {
					if (isStart) {
						node.Interval.StartTime = dt;
					} else {
						node.Interval.EndTime = dt;
					}
					node.UpdateText();
				}
				if (picker.Value != dt) {
					picker.Value = dt;
				}
			}
		}

		private void onStartTrackChanged(object sender, EventArgs e) { onTimeTrackChanged(tzStartPicker, tzStartTrack, true); }
		private void onEndTrackChanged(object sender, EventArgs e) { onTimeTrackChanged(tzEndPicker, tzEndTrack, false); }

		/// <summary>
		/// Simple intervals show the times and the weekday and holiday boxes. Shiftwork intervals
		/// show the times, the period and the start date. Any other type hides all of them.
		/// </summary>
		private void setSettingsState(IntervalTreeNode.LogicTypes nodeLogicType) {
			bool timePickersVisible = false;
			bool weekdaysVisible = false;
			bool holidaysVisible = false;
			bool shiftworkControlsVisible = false;
			switch (nodeLogicType) {
			case IntervalTreeNode.LogicTypes.SimpleInterval:
				timePickersVisible = true;
				weekdaysVisible = true;
				break;
			case IntervalTreeNode.LogicTypes.ShiftworkInterval:
				timePickersVisible = true;
				shiftworkControlsVisible = true;
				holidaysVisible = true;
				break;
			default:
				break;
			}

			tzStartLabel.Visible = tzEndLabel.Visible = tzStartTrack.Visible = tzStartPicker.Visible = tzEndTrack.Visible
				= tzEndPicker.Visible = timePickersVisible;
			tzSchemePeriodLabel.Visible = tzSchemePeriodSpin.Visible = shiftworkControlsVisible;
			tzShiftworkDateLabel.Visible = tzShiftworkDatePicker.Visible = shiftworkControlsVisible;
			tzSimpleMonday.Visible = tzSimpleTuesday.Visible = tzSimpleWednesday.Visible = tzSimpleThursday.Visible
				= tzSimpleFriday.Visible = tzSimpleSaturday.Visible = tzSimpleSunday.Visible = tzSimpleHolidays.Visible = weekdaysVisible;
		}

		private void afterSelectNode(object sender, TreeViewEventArgs e) {
			showIntervalSettings(e.Node as IntervalTreeNode);
		}

		/// <summary>
		/// Nodes without an interval, with logic type 0, or of type ShiftworksNode hide the whole
		/// group.
		/// </summary>
		private void showIntervalSettings(IntervalTreeNode node) {
			TimeZoneInterval interval = node.Interval;
			if (interval == null || node.LogicType == 0 || node.LogicType == IntervalTreeNode.LogicTypes.ShiftworksNode) {
				tzIntervalGroup.Visible = false;
				return;
			}
			tzIntervalGroup.Visible = true;
			DateTime dt = interval.StartTime;
			// DateTimePicker rejects dates before 1753-01-01, so only the year is shifted and the
			// time of day stays. Assigning the picker raises onTimePickerChanged, which stores the
			// shifted value in the interval when it differs.
			if (interval.StartTime.Year < 1753) { dt = dt.AddYears(1753 - interval.StartTime.Year); }
			tzStartPicker.Value = dt;
			tzStartTrack.Value = dt.Hour;
			dt = interval.EndTime;
			if (interval.EndTime.Year < 1753) { dt = dt.AddYears(1753 - interval.EndTime.Year); }
			tzEndPicker.Value = dt;
			tzEndTrack.Value = dt.Hour;
			// Setting these controls raises their changed handlers against the already-selected
			// node, so values are compared there before anything is written.
			if (interval.IsShiftworkInterval) {
				tzShiftworkDatePicker.Value = interval.StartDate;
				tzSchemePeriodSpin.Value = interval.Period;
			} else {
				tzSimpleMonday.Checked = (interval.Days).HasFlag(Days.Monday);
				tzSimpleTuesday.Checked = (interval.Days).HasFlag(Days.Tuesday);
				tzSimpleWednesday.Checked = (interval.Days).HasFlag(Days.Wednesday);
				tzSimpleThursday.Checked = (interval.Days).HasFlag(Days.Thursday);
				tzSimpleFriday.Checked = (interval.Days).HasFlag(Days.Friday);
				tzSimpleSaturday.Checked = (interval.Days).HasFlag(Days.Saturday);
				tzSimpleSunday.Checked = (interval.Days).HasFlag(Days.Sunday);
				tzSimpleHolidays.Checked = (interval.Days).HasFlag(Days.Holidays);
			}
			setSettingsState(node.LogicType);
		}

		/// <summary>
		/// Root 0 must be the simple branch and root 1 the shiftwork branch, because the add
		/// handlers index Nodes[0] and Nodes[1]. Simple intervals are sorted by start time and
		/// shiftwork intervals by start date. Setting SelectedNode raises AfterSelect, which fills
		/// the group.
		/// </summary>
		private void onFormLoad(object sender, EventArgs e) {
			tzNameEdit.Text = _timezone.Name;
			IntervalTreeNode selectedNode = null;
			tzIntervalsTree.BeginUpdate();
			tzIntervalsTree.Nodes.Clear();
			IntervalTreeNode simpleNode = new IntervalTreeNode(Properties.Resources.GUITZModFormSimpleInterals, IntervalTreeNode.LogicTypes.SimpleIntevalsNode, onAddSimpleInterval);
			foreach (TimeZoneInterval interval in _timezone.Intervals.FindAll(i => !i.IsShiftworkInterval).OrderBy(i => i.StartTime).ToList()) {
				IntervalTreeNode node = new IntervalTreeNode(IntervalTreeNode.LogicTypes.SimpleInterval, interval, onRemoveInterval);
				if (_selectedInterval != null && interval == _selectedInterval) {
					selectedNode = node;
				}
				simpleNode.Nodes.Add(node);
			}
			tzIntervalsTree.Nodes.Add(simpleNode);
			IntervalTreeNode shiftworkNode = new IntervalTreeNode(Properties.Resources.GUITZModFormShiftworkIntervals, IntervalTreeNode.LogicTypes.ShiftworksNode, onAddShiftworkInterval);
			foreach (TimeZoneInterval interval in _timezone.Intervals.FindAll(i => i.IsShiftworkInterval).OrderBy(i => i.StartDate).ToList()) {
				IntervalTreeNode node = new IntervalTreeNode(IntervalTreeNode.LogicTypes.ShiftworkInterval, interval, onRemoveInterval);
				if (_selectedInterval != null && interval == _selectedInterval) {
					selectedNode = node;
				}
				shiftworkNode.Nodes.Add(node);
			}
			tzIntervalsTree.Nodes.Add(shiftworkNode);
			if (selectedNode != null) {
				tzIntervalsTree.SelectedNode = selectedNode;
			}
			tzIntervalsTree.ExpandAll();
			tzIntervalsTree.EndUpdate();
		}

		/// <summary>
		/// Adds the interval to both the model and the tree, then selects the new node so the
		/// editors show it.
		/// </summary>
		private void onAddSimpleInterval(object sender, EventArgs e) {
			TimeZoneInterval interval = TimeZoneInterval.Create(false);
			_timezone.Intervals.Add(interval);
			IntervalTreeNode node = new IntervalTreeNode(IntervalTreeNode.LogicTypes.SimpleInterval, interval, onRemoveInterval);
			tzIntervalsTree.Nodes[0].Nodes.Add(node);
			tzIntervalsTree.SelectedNode = node;
		}

		private void onAddShiftworkInterval(object sender, EventArgs e) {
			TimeZoneInterval interval = TimeZoneInterval.Create(true);
			_timezone.Intervals.Add(interval);
			IntervalTreeNode node = new IntervalTreeNode(IntervalTreeNode.LogicTypes.ShiftworkInterval, interval, onRemoveInterval);
			tzIntervalsTree.Nodes[1].Nodes.Add(node);
			tzIntervalsTree.SelectedNode = node;
		}

		/// <summary>
		/// The sender is the node itself; its interval is taken out of the clone's list before the
		/// node leaves the tree.
		/// </summary>
		private void onRemoveInterval(object sender, EventArgs e) {
			IntervalTreeNode node = sender as IntervalTreeNode;
			_timezone.Intervals.Remove(node.Interval);
			tzIntervalsTree.Nodes.Remove(node);
		}

		/// <summary>
		/// Stores the picker's full value, date included, then moves the track to its hour. The
		/// track's handler rebuilds the same time and makes no further change.
		/// </summary>
		private void onTimePickerChanged(DateTimePicker picker, TrackBar trackBar, bool isStart) {
			IntervalTreeNode node = tzIntervalsTree.SelectedNode as IntervalTreeNode;
			if (node != null) {
				if ((isStart ? node.Interval.StartTime : node.Interval.EndTime) != picker.Value) {
					if (isStart) {
						node.Interval.StartTime = picker.Value;
					} else {
						node.Interval.EndTime = picker.Value;
					}
					node.UpdateText();
				}
				if (trackBar.Value != picker.Value.Hour) {
					trackBar.Value = picker.Value.Hour;
				}
			}
		}

		private void onStartPickerChanged(object sender, EventArgs e) { onTimePickerChanged(tzStartPicker, tzStartTrack, true); }
		private void onEndPickerChanged(object sender, EventArgs e) { onTimePickerChanged(tzEndPicker, tzEndTrack, false); }

		/// <summary>
		/// Each box's Tag holds its Days flag as decimal text, such as "4" for Wednesday and "128"
		/// for holidays. The node text is refreshed only when SetDay returns true.
		/// </summary>
		private void onWeekDayCheckedChanged(object sender, EventArgs e) {
			IntervalTreeNode node = tzIntervalsTree.SelectedNode as IntervalTreeNode;
			if (node != null) {
				if (node.Interval.SetDay((Days)int.Parse((sender as Control).Tag as string), (sender as CheckBox).Checked)) {
					node.UpdateText();
				}
			}
		}

		/// <summary>
		/// The spin box limits the value to 0–365. The value is applied only to shiftwork nodes and
		/// only when it differs from the stored period.
		/// </summary>
		private void onPeriodChanged(object sender, EventArgs e) {
			IntervalTreeNode node = tzIntervalsTree.SelectedNode as IntervalTreeNode;
			if (node != null
				&& node.LogicType == IntervalTreeNode.LogicTypes.ShiftworkInterval
				&& node.Interval.Period != (int)tzSchemePeriodSpin.Value
				) {
				node.Interval.Period = (int)tzSchemePeriodSpin.Value;
				node.UpdateText();
			}
		}
		/// <summary>
		/// Applied only to shiftwork nodes, and only when the date differs from the stored one.
		/// </summary>
		private void tzShiftworkDateChanged(object sender, EventArgs e) {
			IntervalTreeNode node = tzIntervalsTree.SelectedNode as IntervalTreeNode;
			if (node != null
				&& node.LogicType == IntervalTreeNode.LogicTypes.ShiftworkInterval
				&& node.Interval.StartDate != tzShiftworkDatePicker.Value
				) {
				node.Interval.StartDate = tzShiftworkDatePicker.Value;
				node.UpdateText();
			}
		}

		/// <summary>
		/// The name is stored on every edit, even when blank. A blank or whitespace name shows a
		/// tooltip under the box for 2000 ms, tints the box and disables Save until text is
		/// entered.
		/// </summary>
		private void onNameChanged(object sender, EventArgs e) {
			_timezone.Name = tzNameEdit.Text;
			bool isEmpty = string.IsNullOrWhiteSpace(_timezone.Name);
			if (isEmpty) {
				_tzNameToolTip.Show(Properties.Resources.GUITZNameIsEmpty, tzNameEdit, 0, 20, 2000);
			}
			tzNameEdit.BackColor = isEmpty ? Color.MistyRose : SystemColors.Window;
			tzSaveButton.Enabled = !isEmpty;
		}
	}
}
