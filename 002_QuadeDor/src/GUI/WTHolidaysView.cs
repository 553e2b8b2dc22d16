/*
 * Shows the stored working-time holidays as rows in a details list with small and large icons. The
 * constructor builds the controls, registers a custom sort for one column, then sets up the shared
 * view logic. InitializeComponent sizes the view from saved GUI parameters when there are any.
 * UpdateContent rebuilds every row from storage and keeps one row selected or in view. Navigate
 * selects the row of a given holiday, and new holidays start from today's date.
 */
using AM.GUI.Theme;
using QuadeDor.StorageObjects;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Resources = QuadeDor.account_manager_run.Properties.Resources;

namespace QuadeDor.GUI
{
    internal class WTHolidaysView : StorageViewBase<WTHoliday>
    {
        private System.ComponentModel.IContainer components;
        private ColumnHeader _idColumn;
        private ColumnHeader _nameColumn;
        private ColumnHeader _dateColumn;
        private ColumnHeader _typeColumn;
        private ColumnHeader _durationColumn;
        private ColorizedListView holidaysListView;
        private ColumnHeader _weekdayColumn;

        private CustomListViewSorter _intervalsListItemsSorter;

        /// <summary>
        /// Saved parameters are looked up by ViewGuid and also set up the list's columns. Without
        /// them the view falls back to 869 by 519. This is called from InitializeComponent after
        /// holidaysListView exists, so Setup has a control to apply to.
        /// </summary>
        private Size applyGUIParamsAndGetSize()
        {
            if (VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(ViewGuid, out ViewGUIParamsBase viewParams))
            {
                ParamsListView.Setup(holidaysListView, viewParams.Controls);
                return viewParams.ClientSize;
            }

            return new Size(869, 519);
        }

        protected override List<ParamsControl> getParamControls()
        {
            return new List<ParamsControl>
            {
                new ParamsListView(holidaysListView)
            };
        }

        /// <summary>
        /// Blank or non-string cells count as today at midnight. A time-only string such as "10:30"
        /// parses to that time today, so "10:30" against "09:00" gives 5400. The sign orders the
        /// rows, and the seconds are truncated to int.
        /// </summary>
        private static int timeOnlyComparer(object left, object right)
        {
            DateTime leftValue = string.IsNullOrWhiteSpace(left as string) ? DateTime.Now.Date : DateTime.Parse(left as string);
            DateTime rightValue = string.IsNullOrWhiteSpace(right as string) ? DateTime.Now.Date : DateTime.Parse(right as string);

            return (int)(leftValue - rightValue).TotalSeconds;
        }

        public WTHolidaysView(Objects.Root root, WaitController waitController) :
            base(root, Utils.VIEW_WT_HOLIDAYS_GUID, waitController)
        {
            InitializeComponent();

            _intervalsListItemsSorter = new TextListViewSorter(
                new Dictionary<int, TextListViewSorter.CompareDelegate>()
                {
                    { 1, new TextListViewSorter.CompareDelegate(Utils.SimpleDateComparer) },
                    { 2, new TextListViewSorter.CompareDelegate(Utils.SimpleDateComparer) },
                });

            // Column 4 is the fifth header in InitializeComponent's AddRange order, the duration
            // column, so that column compares as times rather than text.
            setupSortDelegates(
                new TextListViewSorter(
                    new Dictionary<int, TextListViewSorter.CompareDelegate>()
                    {
                        { 4, new TextListViewSorter.CompareDelegate(timeOnlyComparer) }
                    }));

            initializeViewLogic(true, false, false);
            base.updateMenuVisibility();

            JaldeRen.GUIHelper.SetListViewDoubleBuffered(holidaysListView);
        }

        /// <summary>
        /// Ignores parent and exData. Seeds a new holiday named with today's long date string and
        /// dated today at midnight, then opens it in the same form used for editing.
        /// </summary>
        protected override ModifyFormBase GetCreationForm(StorageObject parent, object exData = null)
        {
            return GetModifyForm(new List<StorageObject>() { WTHoliday.Create(DateTime.Now.ToLongDateString(), DateTime.Now.Date) });
        }

        protected override ListView ObjectsListView => holidaysListView;

        protected override ListViewItem CreateListViewObjectItem(StorageObject obj) =>
            new WTHolidayListViewItem(obj as WTHoliday);

        /// <summary>
        /// Returns null when no row or several rows are selected, so callers get an object only for
        /// a single selection.
        /// </summary>
        protected override StorageObject GetCurrentlySelectedViewObject()
        {
            if (holidaysListView.SelectedItems.Count == 1)
            {
                WTHolidayListViewItem current = holidaysListView.SelectedItems[0] as WTHolidayListViewItem;
                return current.StorageObject;
            }
            return null;
        }

        /// <summary>
        /// Only the first object is edited; any further ones in the list are not passed to the
        /// form.
        /// </summary>
        protected override ModifyFormBase GetModifyForm(List<StorageObject> modifiableObjects, object exData = null)
        {
            return new WTHolidayModifyForm(modifiableObjects.First() as WTHoliday);
        }

        internal override void UpdateContent(Storage storage, object extraData)
        {
            // BeginUpdate and EndUpdate keep the list from repainting during the clear, bulk add
            // and column resize.
            holidaysListView.BeginUpdate();

            holidaysListView.Items.Clear();
            holidaysListView.Items.AddRange(storage.WTHolidays.Select(p => new WTHolidayListViewItem(p)).ToArray());

            Utils.ResizeListColumsProperly(this.holidaysListView, false);

            holidaysListView.EndUpdate();

            // An empty list passes null so the property display is cleared. Otherwise the first
            // row is selected if nothing is, and a single selected row is scrolled into view.
            if (holidaysListView.Items.Count == 0)
            {
                UpdateObjectViewProperties(null);
            }
            else
            {
                if (holidaysListView.SelectedItems.Count == 0)
                {
                    holidaysListView.Items[0].Selected = true;
                }
                else if (holidaysListView.SelectedItems.Count == 1)
                {
                    holidaysListView.EnsureVisible(holidaysListView.SelectedIndices[0]);
                }
            }
        }

        protected override void UpdateObjectViewProperties(StorageObject obj)
        {
        }

        public override void Navigate(StorageObject destination, object extraData)
        {
            // Selection changes only for a WTHoliday whose row is found and is not yet selected;
            // in every other case the list is left as it is.
            if ((destination != null) && (destination is WTHoliday) &&
                TryFindInListView(destination, out WTHolidayListViewItem item, out bool alreadySelected) &&
                !alreadySelected)
            {
                item.Selected = true;
                item.EnsureVisible();
            }
        }

        protected override SearchFormBase<WTHoliday> GetSearchForm() =>
            ObjListSearchFormBase<WTHoliday>.CreateWTHolidaySearchForm();

        protected override void Dispose(bool disposing)
        {
            // Frees the components container created in InitializeComponent before the base class
            // cleans up.
            if (disposing && (components is object))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            holidaysListView = new ColorizedListView();
            _nameColumn = new ColumnHeader();
            _idColumn = new ColumnHeader();
            _dateColumn = new ColumnHeader();
            _typeColumn = new ColumnHeader();
            _durationColumn = new ColumnHeader();
            _weekdayColumn = new ColumnHeader();
            SuspendLayout();
            // 
            // holidaysListView
            // 
            holidaysListView.BackColor = Color.AliceBlue;
            holidaysListView.Columns.AddRange(new ColumnHeader[] { _nameColumn, _idColumn, _dateColumn, _typeColumn, _durationColumn, _weekdayColumn });
            holidaysListView.Dock = DockStyle.Fill;
            holidaysListView.ForeColor = SystemColors.WindowText;
            holidaysListView.FullRowSelect = true;
            holidaysListView.HideSelection = false;
            holidaysListView.Location = new Point(0, 0);
            holidaysListView.Margin = new Padding(0);
            holidaysListView.Name = "holidaysListView";
            holidaysListView.Size = new Size(769, 606);
            holidaysListView.TabIndex = 0;
            holidaysListView.UseCompatibleStateImageBehavior = false;
            holidaysListView.View = View.Details;
            holidaysListView.SmallImageList = new ImageList();
            holidaysListView.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
            holidaysListView.SmallImageList.ImageSize = new Size(16, 16);
            holidaysListView.SmallImageList.Images.Add(Resources.wt_holiday_any_icon);
            holidaysListView.SmallImageList.Images.Add(Resources.wt_holiday_cmn_small_icon);
            holidaysListView.SmallImageList.Images.Add(Resources.wt_holiday_pre_small_icon);
            holidaysListView.LargeImageList = new ImageList();
            holidaysListView.LargeImageList.ColorDepth = ColorDepth.Depth32Bit;
            holidaysListView.LargeImageList.ImageSize = new Size(64, 64);
            holidaysListView.LargeImageList.Images.Add(Resources.wt_holiday_any_icon);
            holidaysListView.LargeImageList.Images.Add(Resources.wt_holiday_cmn_large_icon);
            holidaysListView.LargeImageList.Images.Add(Resources.wt_holiday_pre_large_icon);
            // 
            // _nameColumn
            // 
            _nameColumn.Text = Resources.Name;
            _nameColumn.TextAlign = HorizontalAlignment.Center;
            _nameColumn.Width = 120;
            // 
            // _idColumn
            // 
            _idColumn.Text = Resources.GUICommonID;
            _idColumn.Width = 35;
            // 
            // _dateColumn
            // 
            _dateColumn.Text = Resources.WTCommonDate;
            _dateColumn.TextAlign = HorizontalAlignment.Center;
            _dateColumn.Width = 80;
            // 
            // _typeColumn
            // 
            _typeColumn.Text = Resources.WTHolidayDayType;
            _typeColumn.TextAlign = HorizontalAlignment.Center;
            _typeColumn.Width = 148;
            // 
            // _durationColumn
            // 
            _durationColumn.Text = Resources.WTHolidayTimeFlag;
            _durationColumn.TextAlign = HorizontalAlignment.Center;
            _durationColumn.Width = 212;
            // 
            // _weekdayColumn
            // 
            _weekdayColumn.Text = Resources.WTHolidayWeekDay;
            _weekdayColumn.TextAlign = HorizontalAlignment.Center;
            _weekdayColumn.Width = 98;
            // 
            // WTHolidaysView
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(holidaysListView);
            Name = "WTHolidaysView";
            Size = ClientSize = applyGUIParamsAndGetSize();
            ResumeLayout(false);
        }
    }
}
