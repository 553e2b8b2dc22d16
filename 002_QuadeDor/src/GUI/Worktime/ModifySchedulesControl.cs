/*
 * A WinForms user control for editing a list of schedule links, each a schedule with a start and
 * an end date. The constructor fills the list with the caller's own links, or, if there are none,
 * with the nearest links shown as read-only Common rows. Selecting one row copies its link into
 * the combo and date pickers, and edits made there are written back through the row's Update. The
 * _preventUIChanges flag stops those handlers from writing back while the code itself is changing
 * controls. GetResult returns only the Own rows.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;
using AM.GUI.Theme;
using JaldeRen;

namespace QuadeDor.GUI.Worktime
{
    // пришлось сделать двойной код в подстройках ввиду необходимости поддержать дизайнер!!!
    public class ModifySchedulesControl: UserControl
    {
        #region Private members

        /// <summary>
        /// Links that are shown as Common rows when there are no Own rows; onRemoveSchedule reuses
        /// them to refill a list that has become empty.
        /// </summary>
        readonly IReadOnlyList<WTScheduleLink> _nearestLinks;
        // will be setup always at first record if user will modify UI components!
        ScheduleLinkListViewItem _lastSelectedLink = null;
        /// <summary>
        /// Set while code fills the list or loads the editors, so that the change events this
        /// raises do not write values back into the selected link.
        /// </summary>
        bool _preventUIChanges = false;
        /// <summary>
        /// These editors are shown or hidden together when the selection changes, and they are
        /// enabled only for Own rows.
        /// </summary>
        readonly List<Control> _settingsControls;

        #endregion private members
        #region Ctors

        /// <summary>
        /// Used by the designer; it leaves the list empty.
        /// </summary>
        public ModifySchedulesControl()
        {
            InitializeComponent();
            _nearestLinks = new List<WTScheduleLink>();
            _lastSelectedLink = null;
        }

        internal ModifySchedulesControl(IEnumerable<WTScheduleLink> nearestLinks, IEnumerable<WTScheduleLink> ownLinks)
        {
            InitializeComponent();
            _settingsControls = new List<Control>
            {
                scheduleCombo, scheduleLabel, datesLabel, beginPicker, endPicker, findScheduleButton, scheduleRemoveButton
            };

            _nearestLinks = nearestLinks.ToList();
            // The combo holds every stored schedule; the selection handler later finds a row's
            // schedule among these items with ==.
            scheduleCombo.Items.AddRange(CoreSingleton.Get().Storage.WTSchedules.ToArray());

            _preventUIChanges = true; // To allow fill the list!
            schedulesList.BeginUpdate();
            schedulesList.Items.Clear();
            // Own links take precedence, and Common rows appear only when ownLinks is empty;
            // ownLinks is enumerated twice here, once by Count and once by Select.
            if (ownLinks.Count() > 0)
                schedulesList.Items.AddRange(
                    ownLinks.Select(l => new ScheduleLinkListViewItem(l, ScheduleLinkListViewItem.LinkTypes.Own)).ToArray());
            else if (_nearestLinks.Count > 0)
                    schedulesList.Items.AddRange(
                        _nearestLinks.Select(l => new ScheduleLinkListViewItem(l, ScheduleLinkListViewItem.LinkTypes.Common)).ToArray());

            JaldeRen.GUIHelper.SetListViewDoubleBuffered(schedulesList);
            Utils.ResizeListColumsProperly(schedulesList, false);
            schedulesList.EndUpdate();
            _preventUIChanges = false;
        }
        #endregion ctors

        #region Private methods

        /// <summary>
        /// Rebuilds the selected row's link from the combo and both pickers, keeping the row's
        /// LinkType.
        /// </summary>
        void onScheduleComboChanged(object sender, EventArgs e)
        {
            if (_preventUIChanges || _lastSelectedLink == null)
                return;
            _lastSelectedLink.Update(
                new WTScheduleLink(
                    scheduleCombo.SelectedItem as WTSchedule,
                    beginPicker.Value, endPicker.Value),
                    _lastSelectedLink.LinkType);
            Utils.ResizeListColumsProperly(schedulesList, false);
        }

        /// <summary>
        /// Keeps begin at or before end by moving the other picker one month away. For example, if
        /// begin is set a day after end, end becomes that day plus one month. Setting the other
        /// picker raises its own change event, which re-enters here. That nested call finds the
        /// order correct and only updates the link. The schedule is taken from the current link,
        /// not from the combo.
        /// </summary>
        void onPickerChanged(bool isBegin)
        {
            if (!_preventUIChanges && _lastSelectedLink != null)
            {
                if (isBegin && beginPicker.Value > endPicker.Value)
                    endPicker.Value = beginPicker.Value.AddMonths(1);
                if (!isBegin && endPicker.Value < beginPicker.Value)
                    beginPicker.Value = endPicker.Value.AddMonths(-1);
                _lastSelectedLink.Update(new WTScheduleLink(_lastSelectedLink.Link.Schedule, beginPicker.Value, endPicker.Value), _lastSelectedLink.LinkType);
            }
        }

        void onBeginChanged(object sender, EventArgs e)
        {
            onPickerChanged(true);
        }

        void onEndChanged(object sender, EventArgs e)
        {
            onPickerChanged(false);
        }

        /// <summary>
        /// Opens the schedule search form, and acts only if a schedule was chosen that differs from
        /// the row's current one.
        /// </summary>
        void onFindScheduleButton(object sender, EventArgs e)
        {
            WTSchedule schedule;
            if (!_preventUIChanges && _lastSelectedLink != null && ObjListSearchFormBase<WTSchedule>.CreateWTScheduleSearchForm().DoSearch(out schedule)
                && _lastSelectedLink.Link.Schedule != schedule)
            {
                // With the flag clear, this also fires onScheduleComboChanged, which updates the
                // link with the same values before the next line does.
                scheduleCombo.SelectedItem = schedule;
                _lastSelectedLink.Update(new WTScheduleLink(schedule, beginPicker.Value, endPicker.Value), _lastSelectedLink.LinkType);
                Utils.ResizeListColumsProperly(schedulesList, false);
            }
        }

        // For tuning UI
        void onSchedulesListSelectionChanged(object sender, EventArgs e)
        {
            // Returns early on changes this control makes itself, including the re-entry caused by
            // setting the pickers and combo below.
            if (_preventUIChanges)
                return;
            // Tune UI
            _preventUIChanges = true;

            // MultiSelect is off, so this branch means nothing is selected.
            if (schedulesList.SelectedItems.Count != 1)
            {
                // may be removed for deselect itmecode
                if (_lastSelectedLink != null)
                {
                    _lastSelectedLink = null;
                    beginPicker.Value = beginPicker.MinDate;
                    endPicker.Value = endPicker.MinDate;
                    scheduleCombo.SelectedItem = null;
                    _settingsControls.ForEach(c => c.Visible = false);
                }
            }
            else
            {
                var item = schedulesList.SelectedItems[0] as ScheduleLinkListViewItem;
                // Selecting the same row again does not reload the editors.
                if (_lastSelectedLink != item)
                {
                    _lastSelectedLink = item;
                    beginPicker.Value = item.Link.Start;
                    endPicker.Value = item.Link.End;
                    // If no combo item matches, the combo keeps its previous selection.
                    foreach (WTSchedule schedule in scheduleCombo.Items)
                    {
                        if (schedule == item.Link.Schedule)
                        {
                            scheduleCombo.SelectedItem = schedule;
                            break;
                        }
                    }
                    _settingsControls.ForEach(c => c.Visible = true);
                    // Common rows can be viewed but not edited.
                    _settingsControls.ForEach(c => c.Enabled = _lastSelectedLink.LinkType == ScheduleLinkListViewItem.LinkTypes.Own);
                }
            }
            _preventUIChanges = false;
        }

        /// <summary>
        /// Adds an Own link running from today's date for 100 years. Adding it removes every Common
        /// row, because the list then holds own links.
        /// </summary>
        void onAddScheduleButton(object sender, EventArgs e)
        {
            WTSchedule schedule;
            if (ObjListSearchFormBase<WTSchedule>.CreateWTScheduleSearchForm().DoSearch(out schedule))
            {
                // Собственно создадим линк с текущей датой, по умолчанию c текущей датой и на 100 лет
                var link = new ScheduleLinkListViewItem(
                    new WTScheduleLink(schedule, DateTime.Now.Date, DateTime.Now.Date.AddYears(100)), ScheduleLinkListViewItem.LinkTypes.Own);

                schedulesList.BeginUpdate();
                // Сначала снимем все выделения
                schedulesList.SelectedItems.Clear();
                // Уберём всё лишнее!
                var toRemove = new List<ScheduleLinkListViewItem>();
                foreach (ScheduleLinkListViewItem item in schedulesList.Items)
                {
                    if (item.LinkType == ScheduleLinkListViewItem.LinkTypes.Common)
                        toRemove.Add(item);
                }
                // Уберём всё лишнее
                toRemove.ForEach(i => schedulesList.Items.Remove(i));
                // Добавим новый
                schedulesList.Items.Add(link);
                // Selecting the new row raises the selection handler, which loads the row into the
                // editors.
                link.Selected = true;
                Utils.ResizeListColumsProperly(schedulesList, false);
                schedulesList.EndUpdate();
                schedulesList.Focus();
            }
        }

        /// <summary>
        /// Removes the selected row. If the list is left empty and there are nearest links, those
        /// links come back as Common rows.
        /// </summary>
        void onRemoveSchedule(object sender, EventArgs e)
        {
            if (_lastSelectedLink == null)
                return;
            schedulesList.BeginUpdate();
            // Сначала убираем текущий
            schedulesList.Items.Remove(_lastSelectedLink);
            // Если список пустой, вернём "Общие"
            if (schedulesList.Items.Count == 0 && _nearestLinks.Count > 0)
            {
                schedulesList.Items.AddRange(
                    _nearestLinks.Select(l => new ScheduleLinkListViewItem(l, ScheduleLinkListViewItem.LinkTypes.Common)).ToArray());
                Utils.ResizeListColumsProperly(schedulesList, false);
            }
            schedulesList.EndUpdate();
        }
        #endregion private methods
        #region Internal methods

        /// <summary>
        /// Returns only the Own rows' links, so a list that shows only Common rows gives an empty
        /// result.
        /// </summary>
        internal List<WTScheduleLink> GetResult()
        {
            // Every item is cast with as, so each item must be a ScheduleLinkListViewItem or
            // LinkType fails.
            return Enumerable.Range(0, schedulesList.Items.Count).Select(i => schedulesList.Items[i] as ScheduleLinkListViewItem)
                    .Where(i => i.LinkType == ScheduleLinkListViewItem.LinkTypes.Own).Select(i => i.Link).ToList();
        }
        #endregion InternalMethods

        #region Component Designer generated code

        IContainer components;
        TableLayoutPanel mainLayout;
        ColorizedListView schedulesList;
        ColumnHeader scheduleColumn;
        ColumnHeader scheduleTypeColumn;
        ColumnHeader startColumn;
        ColumnHeader endColumn;
        Label scheduleLabel;
        Label datesLabel;
        ColorizedButton findScheduleButton;
        ComboBox scheduleCombo;
        DateTimePicker beginPicker;
        DateTimePicker endPicker;
        Button scheduleAddButton;
        Button scheduleRemoveButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The editors start hidden and disabled until a row is selected. The add and remove
        /// buttons sit in the first layout column. The list spans the remaining four columns and
        /// the first three rows.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new Container();
            this.mainLayout = new TableLayoutPanel();
            this.schedulesList = new ColorizedListView();
            this.findScheduleButton = new ColorizedButton();
            this.scheduleColumn = new ColumnHeader();
            this.scheduleTypeColumn = new ColumnHeader();
            this.startColumn = new ColumnHeader();
            this.endColumn = new ColumnHeader();
            this.scheduleLabel = new Label();
            this.datesLabel = new Label();
            this.scheduleCombo = new ComboBox();
            this.beginPicker = new DateTimePicker();
            this.endPicker = new DateTimePicker();
            this.scheduleAddButton = new Button();
            this.scheduleRemoveButton = new Button();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            //
            // mainLayout
            //
            this.mainLayout.ColumnCount = 5;
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 29F));
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 24F));
            this.mainLayout.Controls.Add(this.schedulesList, 1, 0);
            this.mainLayout.Controls.Add(this.scheduleLabel, 1, 3);
            this.mainLayout.Controls.Add(this.datesLabel, 1, 4);
            this.mainLayout.Controls.Add(this.findScheduleButton, 4, 3);
            this.mainLayout.Controls.Add(this.scheduleCombo, 2, 3);
            this.mainLayout.Controls.Add(this.beginPicker, 2, 4);
            this.mainLayout.Controls.Add(this.endPicker, 3, 4);
            this.mainLayout.Controls.Add(this.scheduleAddButton, 0, 0);
            this.mainLayout.Controls.Add(this.scheduleRemoveButton, 0, 1);
            this.mainLayout.Dock = DockStyle.Fill;
            this.mainLayout.Location = new Point(0, 0);
            this.mainLayout.Margin = new Padding(0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 5;
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            this.mainLayout.Size = new Size(415, 186);
            this.mainLayout.TabIndex = 0;
            //
            // schedulesList
            //
            this.schedulesList.BackColor = Color.AliceBlue;
            this.schedulesList.Columns.AddRange(new ColumnHeader[] {
                this.scheduleColumn,
                this.scheduleTypeColumn,
                this.startColumn,
                this.endColumn});
            this.mainLayout.SetColumnSpan(this.schedulesList, 4);
            this.schedulesList.Dock = DockStyle.Fill;
            this.schedulesList.ForeColor = SystemColors.WindowText;
            this.schedulesList.FullRowSelect = true;
            this.schedulesList.GridLines = true;
            this.schedulesList.HideSelection = false;
            this.schedulesList.Location = new Point(30, 1);
            this.schedulesList.Margin = new Padding(1);
            this.schedulesList.MultiSelect = false;
            this.schedulesList.Name = "schedulesList";
            this.mainLayout.SetRowSpan(this.schedulesList, 3);
            this.schedulesList.Size = new Size(384, 136);
            this.schedulesList.SmallImageList = new ImageList();
            this.schedulesList.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
            this.schedulesList.SmallImageList.ImageSize = new Size(16, 16);
            this.schedulesList.SmallImageList.Images.Add(Resources.wt_schedule_common_small_icon);
            this.schedulesList.SmallImageList.Images.Add(Resources.wt_schedule_small_icon);
            this.schedulesList.TabIndex = 1;
            this.schedulesList.UseCompatibleStateImageBehavior = false;
            this.schedulesList.View = View.Details;
            this.schedulesList.SelectedIndexChanged += new EventHandler(this.onSchedulesListSelectionChanged);
            //
            // scheduleColumn
            //
            this.scheduleColumn.Text = Resources.WTScheduleShortCaption;
            this.scheduleColumn.Width = 134;
            //
            // scheduleTypeColumn
            //
            this.scheduleTypeColumn.Text = Resources.WTCommonType;
            this.scheduleTypeColumn.Width = 98;
            //
            // startColumn
            //
            this.startColumn.Text = Resources.WTCommonBegin;
            this.startColumn.TextAlign = HorizontalAlignment.Center;
            this.startColumn.Width = 73;
            //
            // endColumn
            //
            this.endColumn.Text = Resources.WTCommonEnd;
            this.endColumn.TextAlign = HorizontalAlignment.Center;
            this.endColumn.Width = 75;
            //
            // scheduleLabel
            //
            this.scheduleLabel.Dock = DockStyle.Fill;
            this.scheduleLabel.Location = new Point(32, 138);
            this.scheduleLabel.Name = "scheduleLabel";
            this.scheduleLabel.Size = new Size(54, 24);
            this.scheduleLabel.TabIndex = 2;
            this.scheduleLabel.Text = Resources.WTScheduleShortCaption;
            this.scheduleLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.scheduleLabel.Visible = false;
            //
            // datesLabel
            //
            this.datesLabel.Dock = DockStyle.Fill;
            this.datesLabel.Location = new Point(32, 162);
            this.datesLabel.Name = "datesLabel";
            this.datesLabel.Size = new Size(54, 24);
            this.datesLabel.TabIndex = 3;
            this.datesLabel.Text = Resources.WTCommonDates;
            this.datesLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.datesLabel.Visible = false;
            //
            // findScheduleButton
            //
            this.findScheduleButton.BackgroundImage = Resources.misc_search;
            this.findScheduleButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.findScheduleButton.Dock = DockStyle.Fill;
            this.findScheduleButton.Enabled = false;
            this.findScheduleButton.ForeColor = SystemColors.ControlText;
            this.findScheduleButton.Location = new Point(392, 139);
            this.findScheduleButton.Margin = new Padding(1);
            this.findScheduleButton.Name = "findScheduleButton";
            this.findScheduleButton.Size = new Size(22, 22);
            this.findScheduleButton.TabIndex = 5;
            this.findScheduleButton.UseVisualStyleBackColor = true;
            this.findScheduleButton.Visible = false;
            this.findScheduleButton.Click += new EventHandler(this.onFindScheduleButton);
            //
            // scheduleCombo
            //
            this.mainLayout.SetColumnSpan(this.scheduleCombo, 2);
            this.scheduleCombo.Dock = DockStyle.Fill;
            this.scheduleCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.scheduleCombo.Enabled = false;
            this.scheduleCombo.FormattingEnabled = true;
            this.scheduleCombo.Location = new Point(91, 140);
            this.scheduleCombo.Margin = new Padding(2);
            this.scheduleCombo.Name = "scheduleCombo";
            this.scheduleCombo.Size = new Size(298, 21);
            this.scheduleCombo.TabIndex = 6;
            this.scheduleCombo.Visible = false;
            this.scheduleCombo.SelectedIndexChanged += new EventHandler(this.onScheduleComboChanged);
            //
            // beginPicker
            //
            this.beginPicker.Format = DateTimePickerFormat.Short;
            this.beginPicker.Dock = DockStyle.Fill;
            this.beginPicker.Enabled = false;
            this.beginPicker.Location = new Point(91, 164);
            this.beginPicker.Margin = new Padding(2);
            this.beginPicker.Name = "beginPicker";
            this.beginPicker.Size = new Size(147, 20);
            this.beginPicker.TabIndex = 7;
            this.beginPicker.Visible = false;
            this.beginPicker.ValueChanged += new EventHandler(this.onBeginChanged);
            //
            // endPicker
            //
            this.endPicker.Format = DateTimePickerFormat.Short;
            this.endPicker.Dock = DockStyle.Fill;
            this.endPicker.Enabled = false;
            this.endPicker.Location = new Point(242, 164);
            this.endPicker.Margin = new Padding(2);
            this.endPicker.Name = "endPicker";
            this.endPicker.Size = new Size(147, 20);
            this.endPicker.TabIndex = 8;
            this.endPicker.Visible = false;
            this.endPicker.ValueChanged += new EventHandler(this.onEndChanged);
            //
            // scheduleAddButton
            //
            this.scheduleAddButton.BackgroundImage = Resources.misc_add;
            this.scheduleAddButton.BackgroundImageLayout = ImageLayout.Center;
            this.scheduleAddButton.Dock = DockStyle.Fill;
            this.scheduleAddButton.Location = new Point(1, 1);
            this.scheduleAddButton.Margin = new Padding(1);
            this.scheduleAddButton.Name = "scheduleAddButton";
            this.scheduleAddButton.Size = new Size(27, 27);
            this.scheduleAddButton.TabIndex = 9;
            this.scheduleAddButton.UseVisualStyleBackColor = true;
            this.scheduleAddButton.Click += new EventHandler(this.onAddScheduleButton);
            //
            // scheduleRemoveButton
            //
            this.scheduleRemoveButton.BackgroundImage = Resources.misc_cancel;
            this.scheduleRemoveButton.BackgroundImageLayout = ImageLayout.Center;
            this.scheduleRemoveButton.Dock = DockStyle.Fill;
            this.scheduleRemoveButton.Enabled = false;
            this.scheduleRemoveButton.Location = new Point(1, 30);
            this.scheduleRemoveButton.Margin = new Padding(1);
            this.scheduleRemoveButton.Name = "scheduleRemoveButton";
            this.scheduleRemoveButton.Size = new Size(27, 27);
            this.scheduleRemoveButton.TabIndex = 10;
            this.scheduleRemoveButton.UseVisualStyleBackColor = true;
            this.scheduleRemoveButton.Click += new EventHandler(this.onRemoveSchedule);
            //
            // ModifySchedulesControl
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.DoubleBuffered = true;
            this.Name = "ModifySchedulesControl";
            this.Size = new Size(415, 186);
            this.mainLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
