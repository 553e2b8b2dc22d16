/*
 * Edits a cloned work-time period in a dialog: the name, the description, the optional sliding
 * time and a list of intervals picked from a list view and edited in a settings group. Each
 * control writes straight into the clone's selected interval. onIntervalLinkedOptionChanged then
 * copies the interval's values back to the other controls. The shared _preventTrackChanges flag
 * stops those programmatic updates from triggering more edits. Save checks the sliding rules
 * before handing off to the base class, and GetResult returns the clone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.StorageObjects;
using JaldeRen;
using AM.GUI.Theme;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Форма редактирования периода рабочего времени.
    /// </summary>
	internal partial class WTPeriodModifyForm : ModifyFormBase
	{
        protected override Guid formGuid { get { return Utils.WT_PERIOD_MODIFY_GUID; } }
        protected override Size defaultFormClienSize { get { return new Size(376, 416); } }

        private ToolTip _toolTip;
        private WTPeriod _period;
        private PeriodIntervalListViewItem _selectedIntervalItem;

        private ToolStripMenuItem _addIntervalMenuItem;
        private ToolStripMenuItem _removeIntervalMenuItem;

        /// <summary>
        /// True while code sets control values itself. The next-day handler and
        /// onIntervalLinkedOptionChanged ignore events while it is set, so the sync does not feed
        /// back into the model.
        /// </summary>
        private bool _preventTrackChanges;

        private void postInitializeComponent()
        {
            periodSaveButton.Click += onPeriodSaveButtonClick;
            periodCancelButton.Click += OnCancel;

            intervalLunchCheck.CheckedChanged += (s, e) => { _selectedIntervalItem.Interval.IsLunch = intervalLunchCheck.Checked; _selectedIntervalItem.Update(); };
            intervalsList.SelectedIndexChanged += onIntervlasListSelectedIndexChanged;
            nextDayCheck.CheckedChanged += (s, e) =>
            {
                if (!_preventTrackChanges)
                {
                    _selectedIntervalItem.Interval.NextDay = (_selectedIntervalItem.Interval.NextDay == PeriodNextDay.Yes)
                        ? PeriodNextDay.No
                        : PeriodNextDay.Yes;
                    onIntervalLinkedOptionChanged();
                }
            };
            
            intervalEndTrack.ValueChanged += (s, e) => 
            {
                var dt = _selectedIntervalItem.Interval.EndTime;
                if (_selectedIntervalItem.Interval.ChangeTime(false, new DateTime(dt.Year, dt.Month, dt.Day, intervalEndTrack.Value, dt.Minute, dt.Second)))
                {
                    onIntervalLinkedOptionChanged();
                }
            };
            intervalEndPicker.ValueChanged += (s, e) =>
            {
                if (_selectedIntervalItem.Interval.ChangeTime(false, intervalEndPicker.Value))
                {
                    onIntervalLinkedOptionChanged();
                }
            };
            periodDescrEdit.TextChanged += (s, e) => { _period.Description = periodDescrEdit.Text; };
            intervalStartTrack.ValueChanged += (s, e) => 
            {
                var dt = _selectedIntervalItem.Interval.StartTime;
                if (_selectedIntervalItem.Interval.ChangeTime(true, new DateTime(dt.Year, dt.Month, dt.Day, intervalStartTrack.Value, dt.Minute, dt.Second)))
                {
                    onIntervalLinkedOptionChanged();
                }
            };
            intervalStartPicker.ValueChanged += (s, e) =>
            {
                if (_selectedIntervalItem.Interval.ChangeTime(true, intervalStartPicker.Value))
                {
                    onIntervalLinkedOptionChanged();
                }
            };
        }
        
        internal WTPeriodModifyForm(WTPeriod period, WTPeriodInterval selectedInterval)
        {
            InitializeComponent();
            postInitializeComponent();
            _toolTip = new ToolTip();
            // Edits go to a clone, so the caller's period is unchanged unless it reads GetResult
            // after save. The row to select is the index of selectedInterval in the caller's list,
            // or -1 for no selection.
            _period = period.Clone() as WTPeriod;
            intervalSettingsGroup.Visible = false;
            var menu = new ContextMenuStrip();
            _addIntervalMenuItem = new ToolStripMenuItem(Properties.Resources.GUICommonMenuAdd, Properties.Resources.misc_add, onAddinterval);
            _removeIntervalMenuItem = new ToolStripMenuItem(Properties.Resources.GUICommonMenuRemove, Properties.Resources.misc_cancel, onRemoveInterval);
            menu.Items.Add(_addIntervalMenuItem);
            menu.Items.Add(_removeIntervalMenuItem);
            intervalsList.ContextMenuStrip = menu;
            _selectedIntervalItem = null;
            refreshIntervalsList((selectedInterval == null) ? -1 : period.Intervals.IndexOf(selectedInterval));
            //for some some reason items are not refresh (double buffering)
            GUIHelper.SetListViewDoubleBuffered(intervalsList);
        }

        private void onPeriodSaveButtonClick(object sender, EventArgs e)
        {
            if (_period.Sliding)
            {
                // A checked sliding picker set to 00:00:00 gives zero seconds, which is rejected.
                if (_period.SlidingTime.TimeOfDay.TotalSeconds == 0)
                {
                    MessageBox.Show(Properties.Resources.WTPeriodSlideDurError);
                    return;
                }
                if (_period.Intervals.Count != 1)
                {
                    MessageBox.Show(Properties.Resources.WTPeriodSlideSingleError);
                    return;
                }
                // The total duration of the intervals must reach the sliding time. Duration is
                // compared against seconds, so a sliding time of 08:00:00 needs a total of at
                // least 28800.
                if (_period.Intervals.Sum(i => i.Duration) < _period.SlidingTime.TimeOfDay.TotalSeconds)
                {
                    MessageBox.Show(Properties.Resources.WTPeriodSlideLimitTimeError);
                    return;
                }
            }
            OnSave(this, e);
        }

        protected override void OnLoad(EventArgs e) 
        {
            base.OnLoad(e);
            periodNameEdit.Text = _period.Name;
            periodDescrEdit.Text = _period.Description;
            // The pickers hold only a time of day, anchored to MinDate. Only TimeOfDay is copied
            // from the model.
            periodSlidingTimePicker.Value = periodSlidingTimePicker.MinDate.Add(_period.SlidingTime.TimeOfDay);
            periodSlidingTimePicker.Checked = _period.Sliding;
            onIntervalLinkedOptionChanged();
            // The handlers are attached after the initial values are set. This keeps loading from
            // raising the empty-name warning and from writing Sliding and SlidingTime back.
            periodNameEdit.TextChanged += onNameChanged;
            periodSlidingTimePicker.ValueChanged += (s, f) =>
            {
                _period.Sliding = periodSlidingTimePicker.Checked;
                _period.SlidingTime = periodSlidingTimePicker.Value;
            };
        }

        internal override StorageObject GetResult() { return _period; }

        private void showIntervalSettings(WTPeriodInterval interval)
        {
            if (interval == null)
            {
                // Without a selection the group is disabled but stays visible if it was shown
                // before. It starts hidden from the constructor.
                intervalSettingsGroup.Enabled = false;
                return;
            }
            SuspendLayout();
            if (!intervalSettingsGroup.Visible) 
            { 
                intervalSettingsGroup.Visible = true; 
            }
            // The next-day handler and the linked sync stay silent while the controls are filled.
            // The picker and track handlers still fire, but they pass the interval's own times to
            // ChangeTime.
            _preventTrackChanges = true;
            if (intervalLunchCheck.Checked != interval.IsLunch) { intervalLunchCheck.Checked = interval.IsLunch; }
            intervalStartPicker.Value = intervalStartPicker.MinDate.Add(interval.StartTime.TimeOfDay);
            intervalStartTrack.Value = interval.StartTime.Hour;
            intervalEndPicker.Value = intervalEndPicker.MinDate.Add(interval.EndTime.TimeOfDay);
            intervalEndTrack.Value = interval.EndTime.Hour;
            nextDayCheck.Checked = interval.NextDay != PeriodNextDay.No;
            nextDayCheck.Enabled = !(interval.NextDay == PeriodNextDay.Cross);
            _preventTrackChanges = false;
            intervalSettingsGroup.Enabled = true;
            ResumeLayout();
        }

        private void refreshIntervalsList(int intervalIndexToSelect)
        {
            intervalsList.BeginUpdate();
            intervalsList.Items.Clear();
            PeriodIntervalListViewItem intervalToSelect = null;
            for (int i = 0; i < _period.Intervals.Count; i++)
            {
                // Rows are numbered from 1, while intervalIndexToSelect is 0-based.
                var item = new PeriodIntervalListViewItem(i + 1, _period.Intervals[i]);
                if (i == intervalIndexToSelect) { intervalToSelect = item; }
                intervalsList.Items.Add(item);
            }
            intervalsList.EndUpdate();
            //show select one of items after all updating
            if (intervalToSelect != null) 
            { 
                // Setting Selected raises SelectedIndexChanged. That handler sets
                // _selectedIntervalItem and shows the settings, so selecting only after EndUpdate
                // lets the row draw first.
                intervalToSelect.Selected = true; 
            }
            else 
            { 
                showIntervalSettings(null); 
            }
            updateMenuVisibility();
        }

        private void onRemoveInterval(object sender, EventArgs e)
        {
            if (intervalsList.SelectedItems.Count == 1 && 
                _period.Intervals.Remove((intervalsList.SelectedItems[0] as PeriodIntervalListViewItem).Interval))
            {
                // After a removal nothing is selected, so the settings group is disabled and only
                // the Add menu item remains visible.
                refreshIntervalsList(-1);
            }
        }

        private void onAddinterval(object sender, EventArgs e)
        {
            _period.Intervals.Add(WTPeriodInterval.Create(_period.CoreId));
            // The new interval is appended and its row, the last one, is selected for editing.
            refreshIntervalsList(_period.Intervals.Count - 1);
        }

        private void onNameChanged(object sender, EventArgs e)
        {
            _period.Name = periodNameEdit.Text;
            bool empty = String.IsNullOrWhiteSpace(_period.Name);
            // Whitespace-only names count as empty. The tooltip appears 20 pixels below the text
            // box for 2000 ms, and Save stays disabled until a name is entered.
            if (empty) { _toolTip.Show(Properties.Resources.WTPeriodNameEmptyWarning, periodNameEdit, 0, 20, 2000); }
            periodNameEdit.BackColor = empty ? Color.MistyRose : Color.White;
            periodSaveButton.Enabled = !empty;
        }

        private void updateMenuVisibility()
        {
            bool isEmptySelection = intervalsList.SelectedItems.Count == 0;
            // Add shows only with no selected row, and Remove shows only with one.
            _addIntervalMenuItem.SetVisibility(isEmptySelection);
            _removeIntervalMenuItem.SetVisibility(!isEmptySelection);
        }

        private void onIntervlasListSelectedIndexChanged(object sender, EventArgs e)
        {
            _selectedIntervalItem = (intervalsList.SelectedItems.Count == 1) ? intervalsList.SelectedItems[0] as PeriodIntervalListViewItem : null;
            showIntervalSettings((_selectedIntervalItem == null) ? null : _selectedIntervalItem.Interval);
            updateMenuVisibility();
        }

        private void onIntervalLinkedOptionChanged()
        {
            // Returns early when there is no selection, as at load. It also returns early when
            // called from inside its own updates or from showIntervalSettings.
            if (_selectedIntervalItem == null || _preventTrackChanges) { return; }
            _preventTrackChanges = true;
            var interval = _selectedIntervalItem.Interval;
            nextDayCheck.Checked = interval.NextDay != PeriodNextDay.No;
            nextDayCheck.Enabled = !(interval.NextDay == PeriodNextDay.Cross);
            // ChangeTime may alter the other end or the next-day state. These checks copy the
            // model back into the pickers only where the values differ.
            if (_selectedIntervalItem.Interval.StartTime.TimeOfDay != intervalStartPicker.Value.TimeOfDay)
            {
                intervalStartPicker.Value = intervalStartPicker.MinDate.Add(_selectedIntervalItem.Interval.StartTime.TimeOfDay);
            }
            if (_selectedIntervalItem.Interval.EndTime.TimeOfDay != intervalEndPicker.Value.TimeOfDay)
            {
                intervalEndPicker.Value = intervalEndPicker.MinDate.Add(_selectedIntervalItem.Interval.EndTime.TimeOfDay);
            }
            if (_selectedIntervalItem.Interval.StartTime.TimeOfDay.Hours != intervalStartTrack.Value) 
            { 
                // The track hour is taken from the picker that was just synced above, so both
                // controls show the model's hour.
                intervalStartTrack.Value = intervalStartPicker.Value.TimeOfDay.Hours; 
            }
            if (_selectedIntervalItem.Interval.EndTime.TimeOfDay.Hours != intervalEndTrack.Value) 
            { 
                intervalEndTrack.Value = intervalEndPicker.Value.TimeOfDay.Hours; 
            }
            _preventTrackChanges = false;
            // Redraws the list row so its columns match the edited interval.
            _selectedIntervalItem.Update();
        }
    }
}
