/*
 * Shows the stored work-time periods in an upper list and, below it, the selected period's title
 * label, a property-grid summary and a numbered list of its intervals. It plugs into
 * StorageViewBase by supplying the periods list, its item factory, the create, modify and search
 * forms, and the current selection, and UpdateObjectViewProperties fills the lower pane for one
 * period or clears it for null. Split positions, list layout and client size come from saved
 * volatile GUI parameters while InitializeComponent runs, with a fixed default size when none are
 * saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JaldeRen;
using QuadeDor.GUI;
using QuadeDor.StorageObjects;
using AM.GUI.Theme;

namespace QuadeDor.GUI
{
	internal class WTPeriodsView : StorageViewBase<WTPeriod>
	{
		/// <summary>
		/// Lists the same three controls that applyGUIParamsAndGetSize restores, so keep the two in
		/// step when a persisted control is added or removed.
		/// </summary>
		protected override List<ParamsControl>  getParamControls()
		{
			return new List<ParamsControl>{new ParamsListView(periodsListView),new ParamsSplitConatainer(mainSplitContainer),new ParamsSplitConatainer(settingsSplitContainer)};
		}

		/// <summary>
		/// Runs inside InitializeComponent while ClientSize is assigned, so the split containers
		/// and the periods list already exist. With no saved parameters for ViewGuid, the splitter
		/// handlers are attached directly and the default 869x519 size is used; otherwise each
		/// Setup call applies the saved values and receives the handler itself.
		/// </summary>
		Size applyGUIParamsAndGetSize()
		{
			ViewGUIParamsBase visParams;
			if(!VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(ViewGuid,out visParams))
			{
				mainSplitContainer.SplitterMoved +=onAnySplitterMoved;
				settingsSplitContainer.SplitterMoved +=onAnySplitterMoved;
				return  new Size(869,519);
			}

			ParamsListView.Setup(periodsListView,visParams.Controls);
			ParamsSplitConatainer.Setup(mainSplitContainer,visParams.Controls,onAnySplitterMoved);
			ParamsSplitConatainer.Setup(settingsSplitContainer,visParams.Controls,onAnySplitterMoved);

			return visParams.ClientSize;

		}

		/// <summary>
		/// Blank or non-string cells count as midnight today; any other text goes through
		/// DateTime.Parse, which throws on unparseable text. A time-only string parses onto today's
		/// date, so "09:00" against "08:30" yields 1800, and the seconds are truncated to int.
		/// </summary>
		private static int timeOnlyComparer(object left,object right)
		{
			var l = string.IsNullOrWhiteSpace(left as string) ? DateTime.Now.Date : DateTime.Parse(left as string);
			var r = string.IsNullOrWhiteSpace(right as string) ? DateTime.Now.Date : DateTime.Parse(right as string);

			return (int)(l - r).TotalSeconds;  
		}


		public WTPeriodsView(Objects.Root root, WaitController waitController) 
			: base(root, Utils.VIEW_WT_PERIODS_GUID, waitController)
		{
			InitializeComponent();
            
			// Columns 1 and 2 of the interval list, the begin and end times, compare with the date
			// comparer.
			_intervalsListItemsSorter = new TextListViewSorter (
				new Dictionary<int, TextListViewSorter.CompareDelegate> {
					{ 1, Utils.SimpleDateComparer }, 
					{ 2, Utils.SimpleDateComparer }
				}
			);

			// The sorter is kept in a field so that column clicks re-sort through this same
			// instance.
			intervalsList.ListViewItemSorter = _intervalsListItemsSorter;

			// Column 4 of the periods list is the sliding work-time column, whose cells may be
			// empty.
			setupSortDelegates ( new TextListViewSorter( new Dictionary<int, TextListViewSorter.CompareDelegate> { { 4, timeOnlyComparer } } ));

			initializeViewLogic(true, false, false);
			updateMenuVisibility();

			_addPeriodButton.Click += 
				(object s,EventArgs e) =>  { DoCreate(typeof(WTPeriod)); };

			GUIHelper.SetListViewDoubleBuffered(periodsListView);
			GUIHelper.SetListViewDoubleBuffered(intervalsList);

		}

		protected override ModifyFormBase GetCreationForm(StorageObject parent, object exData = null)
		{
			// The new period gets a name not yet used in storage, built from the period caption,
			// and no interval is preselected in the form.
			return new WTPeriodModifyForm(WTPeriod.Create(Utils.GetFreeObjectName<WTPeriod>(CoreSingleton.Get().Storage.WTPeriods,account_manager_run.Properties.Resources.WTPeriodCaption)),null);
		}


		protected override ListView ObjectsListView
		{
			get
			{
				return periodsListView;
			}
		}

		protected override ListViewItem CreateListViewObjectItem(StorageObject obj)
		{
			return new WTPeriodListViewItem(obj as WTPeriod);
		}

		protected override StorageObject GetCurrentlySelectedViewObject()
		{
			// Zero or several selected periods both yield null.
			if(periodsListView.SelectedItems.Count != 1)
			{
				return null;
			}

			return (periodsListView.SelectedItems[0] as WTPeriodListViewItem).StorageObject;
		}

		protected override ModifyFormBase GetModifyForm(List<StorageObject> modifiableObjects, object exData = null)
		{
			// Only the first object is edited; First throws on an empty list, and a period without
			// intervals opens the form with a null interval.
			var first = modifiableObjects.First() as WTPeriod;

			return new WTPeriodModifyForm(first,first.Intervals.Count > 0 ? first.Intervals.First() : null );
		}


		internal override void UpdateContent(Storage storage, object extraData)
		{
			// BeginUpdate and EndUpdate suppress redrawing while every item is replaced and the
			// columns are resized.
			periodsListView.BeginUpdate();

			periodsListView.Items.Clear();

			periodsListView.Items.AddRange (
				storage.WTPeriods.Select(p=>new WTPeriodListViewItem(p)).ToArray()
			);

			Utils.ResizeListColumsProperly(periodsListView);
			periodsListView.EndUpdate();

			// With no periods the detail pane is cleared, and selection handling below is skipped
			// because Items[0] would not exist.
			if (periodsListView.Items.Count==0)
			{
				UpdateObjectViewProperties(null);
				return;
			}

			// The first period is selected when nothing is selected; a single existing selection
			// is scrolled into view instead.
			if (periodsListView.SelectedItems.Count==0)
			{
				periodsListView.Items[0].Selected = true;
			}
			else
			{	
				if(periodsListView.SelectedItems.Count==1)
				{
					periodsListView.EnsureVisible(periodsListView.SelectedIndices[0]);
				}
			}

		}

		private void onIntervalsListColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Re-sorts the intervals by the clicked column through the shared sorter.
			intervalsList.ChangeSortByColumnIndex(_intervalsListItemsSorter, e.Column);
		}



		private void onIntervalDoubleClick(object sender,MouseEventArgs e)
		{
			
            // Needs exactly one interval and exactly one period selected; otherwise the double
            // click does nothing.
            if (intervalsList.SelectedItems.Count != 1 || periodsListView.SelectedItems.Count != 1) return;

			var period = periodsListView.SelectedItems[0] as WTPeriodListViewItem;
			var interval = intervalsList.SelectedItems[0] as PeriodIntervalListViewItem;

			var form = new WTPeriodModifyForm(period.StorageObject, interval.Interval);

			// Only an OK result is passed on for updating, so a cancelled dialog leaves storage
			// untouched.
			if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				ProcessUpdateItem(form.GetResult());					
			}
                    
		}

		/// <summary>
		/// Builds the grid rows ordered 1 to 6 in one category; the sliding-time row 5 is added
		/// only for sliding periods, so a non-sliding period shows five rows. The sliding flag
		/// appears as localized yes/no text.
		/// </summary>
		CustomType getPeriodPropGridObject(WTPeriod period)
		{
			var proplist = new List<CustomProperty>();

			proplist.Add(new CustomProperty(period.CoreId,account_manager_run.Properties.Resources.GUICommonNumber,account_manager_run.Properties.Resources.GUIPersonFormCommonProps,false,1));

			proplist.Add(new CustomProperty(period.Name,account_manager_run.Properties.Resources.GUICommonName,account_manager_run.Properties.Resources.GUIPersonFormCommonProps,false,2));
			proplist.Add(new CustomProperty(period.Description,account_manager_run.Properties.Resources.WTCommonDescr,account_manager_run.Properties.Resources.GUIPersonFormCommonProps,false,3));
			proplist.Add(new CustomProperty(period.Sliding? account_manager_run.Properties.Resources.GUICustomValueBoolTrue : account_manager_run.Properties.Resources.GUICustomValueBoolFalse ,account_manager_run.Properties.Resources.WTPeriodSlide,account_manager_run.Properties.Resources.GUIPersonFormCommonProps,false,4));

			if (period.Sliding)
				proplist.Add(new CustomProperty(period.SlidingTime.ToLongTimeString(),account_manager_run.Properties.Resources.WTPeriodWorkTime,account_manager_run.Properties.Resources.GUIPersonFormCommonProps,false,5));
			
			proplist.Add(new CustomProperty(period.Intervals.Count.ToString(),account_manager_run.Properties.Resources.WTPeriodIntCount,account_manager_run.Properties.Resources.GUIPersonFormCommonProps,false,6));
            
			return new CustomType(proplist);
		}

		protected override void UpdateObjectViewProperties(StorageObject obj)
		{
			// Null clears the label, grid and intervals and disables the interval list, so a stale
			// double click cannot reach an empty selection.
			if (obj == null)
			{
				cmnSettingsLabel.Text = string.Empty;
				settingsGrid.SelectedObject = null;
				intervalsList.Items.Clear();
				intervalsList.Enabled = false;
				return;
			}

			var p = obj as WTPeriod;

			// The title combines the name and core id, e.g. "Day shift (ID 7)".
			cmnSettingsLabel.Text = p.Name + " (ID "+p.CoreId+")";
			settingsGrid.SelectedObject = getPeriodPropGridObject(p);

			intervalsList.BeginUpdate ();
			intervalsList.Items.Clear();

			// Row numbers start at 1, so the third interval shows 3 in the # column.
			for(var i = 0; i < p.Intervals.Count; i++)
			{
				intervalsList.Items.Add(new PeriodIntervalListViewItem(i+1,p.Intervals[i])); 
			}


			intervalsList.Enabled = true;

			Utils.ResizeListColumsProperly(intervalsList);
			intervalsList.EndUpdate ();
		}

		public override void Navigate(StorageObject destination, object extraData)
		{
			// Only WTPeriod destinations are handled; an item that is found but reported hidden is
			// neither selected nor scrolled to.
			if (destination != null && destination is WTPeriod)
			{
				WTPeriodListViewItem lvItem;
				bool hidden;
                if (TryFindInListView(destination,out lvItem,out hidden) && !hidden)
				{
					lvItem.Selected = true;
					lvItem.EnsureVisible();
				}
			}

		}

		protected override SearchFormBase<WTPeriod> GetSearchForm()
		{
			return ObjListSearchFormBase<WTPeriod>.CreateWTPeriodSearchForm();
		}

		#region component designer code

		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only on an explicit dispose, not from a finalizer, before the
			// base cleanup.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Обязательный метод для поддержки конструктора - не изменяйте 
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.ImageList periodsListView_SmallImageList = new System.Windows.Forms.ImageList();
			System.Windows.Forms.ImageList periodsListView_LargeImageList = new System.Windows.Forms.ImageList();
			this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
			this.settingsLayout = new System.Windows.Forms.TableLayoutPanel();
			this.cmnSettingsLabel = new System.Windows.Forms.Label();
			this.periodsListView = new AM.GUI.Theme.ColorizedListView();
			this._idColumn = new System.Windows.Forms.ColumnHeader();
			this._nameColumn = new System.Windows.Forms.ColumnHeader();
			this._descriptionColumn = new System.Windows.Forms.ColumnHeader();
			this._slideColumn = new System.Windows.Forms.ColumnHeader();
			this._slideTimeColumn = new System.Windows.Forms.ColumnHeader();
			this._addPeriodButton = new AM.GUI.Theme.ColorizedButton();
			this.settingsGrid = new AM.GUI.Theme.ColorizedPropertyGrid();
			this.settingsSplitContainer = new System.Windows.Forms.SplitContainer();
			this.intervalsList = new AM.GUI.Theme.ColorizedListView();
			this._indexColumn = new System.Windows.Forms.ColumnHeader();
			this._beginTimeColumn = new System.Windows.Forms.ColumnHeader();
			this._endTimeColumn = new System.Windows.Forms.ColumnHeader();
			this._nextDayColumn = new System.Windows.Forms.ColumnHeader();
			this._isLunchColumn = new System.Windows.Forms.ColumnHeader();
			((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
			this.mainSplitContainer.Panel1.SuspendLayout();
			this.mainSplitContainer.Panel2.SuspendLayout();
			this.mainSplitContainer.SuspendLayout();
			this.settingsLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.settingsSplitContainer)).BeginInit();
			this.settingsSplitContainer.Panel1.SuspendLayout();
			this.settingsSplitContainer.Panel2.SuspendLayout();
			this.settingsSplitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainSplitContainer
			// 
			this.mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainSplitContainer.Location = new System.Drawing.Point(0, 0);
			this.mainSplitContainer.MinimumSize = new System.Drawing.Size(400, 200);
			this.mainSplitContainer.Name = "mainSplitContainer";
			this.mainSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// mainSplitContainer.Panel1
			// 
			this.mainSplitContainer.Panel1.Controls.Add(this.periodsListView);
			this.mainSplitContainer.Panel1MinSize = 150;
			// 
			// mainSplitContainer.Panel2
			// 
			this.mainSplitContainer.Panel2.Controls.Add(this.settingsSplitContainer);
			this.mainSplitContainer.Panel2MinSize = 150;
			this.mainSplitContainer.Size = new System.Drawing.Size(915, 481);
			this.mainSplitContainer.SplitterDistance = 287;
			this.mainSplitContainer.TabIndex = 0;
			// 
			// settingsLayout
			// 
			this.settingsLayout.ColumnCount = 2;
			this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.settingsLayout.Controls.Add(this.cmnSettingsLabel, 0, 0);
			this.settingsLayout.Controls.Add(this.intervalsList, 0, 1);
			this.settingsLayout.Controls.Add(this._addPeriodButton, 1, 0);
			this.settingsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.settingsLayout.Location = new System.Drawing.Point(0, 0);
			this.settingsLayout.Margin = new System.Windows.Forms.Padding(0);
			this.settingsLayout.Name = "settingsLayout";
			this.settingsLayout.RowCount = 2;
			this.settingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.settingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.settingsLayout.Size = new System.Drawing.Size(635, 190);
			this.settingsLayout.TabIndex = 2;
			// 
			// cmnSettingsLabel
			// 
			this.cmnSettingsLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cmnSettingsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cmnSettingsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.cmnSettingsLabel.Location = new System.Drawing.Point(0, 0);
			this.cmnSettingsLabel.Margin = new System.Windows.Forms.Padding(0);
			this.cmnSettingsLabel.Name = "cmnSettingsLabel";
			this.cmnSettingsLabel.Size = new System.Drawing.Size(605, 30);
			this.cmnSettingsLabel.TabIndex = 1;
			this.cmnSettingsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// periodsListView
			// 
			this.periodsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._nameColumn,
            this._idColumn,
            this._descriptionColumn,
			this._slideColumn,
			this._slideTimeColumn});
			this.periodsListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.periodsListView.FullRowSelect = true;
			this.periodsListView.HideSelection = false;
			this.periodsListView.Location = new System.Drawing.Point(0, 0);
			this.periodsListView.Margin = new System.Windows.Forms.Padding(0);
			this.periodsListView.Name = "periodsListView";
			this.periodsListView.Size = new System.Drawing.Size(915, 287);
			this.periodsListView.TabIndex = 0;
			this.periodsListView.UseCompatibleStateImageBehavior = false;
			this.periodsListView.View = System.Windows.Forms.View.Details;
			{
				periodsListView_SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
				periodsListView_SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
				periodsListView_SmallImageList.Images.Add(account_manager_run.Properties.Resources.worktime_any_icon);
				periodsListView_SmallImageList.Images.Add(account_manager_run.Properties.Resources.wt_period_common_small_icon);
				periodsListView_SmallImageList.Images.Add(account_manager_run.Properties.Resources.wt_period_slide_small_icon);
				this.periodsListView.SmallImageList = periodsListView_SmallImageList;

				periodsListView_LargeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
				periodsListView_LargeImageList.ImageSize = new System.Drawing.Size(64, 64);
				periodsListView_LargeImageList.Images.Add(account_manager_run.Properties.Resources.worktime_any_icon);
				periodsListView_LargeImageList.Images.Add(account_manager_run.Properties.Resources.wt_period_common_large_icon);
				periodsListView_LargeImageList.Images.Add(account_manager_run.Properties.Resources.wt_period_slide_large_icon);
				this.periodsListView.LargeImageList = periodsListView_LargeImageList;
			}
			// 
			// _idColumn
			// 
			this._idColumn.Text = account_manager_run.Properties.Resources.GUICommonID;
			this._idColumn.Width = 50;
			// 
			// _nameColumn
			// 
			this._nameColumn.Text = account_manager_run.Properties.Resources.GUICommonName;
			this._nameColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._nameColumn.Width = 120;
			// 
			// _descriptionColumn
			// 
			this._descriptionColumn.Text = account_manager_run.Properties.Resources.WTCommonDescr;
			this._descriptionColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._descriptionColumn.Width = 120;
			// 
			// _slideColumn
			// 
			this._slideColumn.Text = account_manager_run.Properties.Resources.WTPeriodSlide;
			this._slideColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._slideColumn.Width = 50;
			// 
			// _slideTimeColumn
			// 
			this._slideTimeColumn.Text = account_manager_run.Properties.Resources.WTPeriodWorkTime;
			this._slideTimeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._slideTimeColumn.Width = 50;
			// 
			// _addPeriodButton
			// 
			this._addPeriodButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._addPeriodButton.Image = account_manager_run.Properties.Resources.period_add;
			this._addPeriodButton.Location = new System.Drawing.Point(605, 0);
			this._addPeriodButton.Margin = new System.Windows.Forms.Padding(0);
			this._addPeriodButton.Name = "_addPeriodButton";
			this._addPeriodButton.Size = new System.Drawing.Size(30, 30);
			this._addPeriodButton.TabIndex = 3;
			this._addPeriodButton.UseVisualStyleBackColor = true;
			// 
			// settingsGrid
			// 
			this.settingsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.settingsGrid.HelpVisible = false;
			this.settingsGrid.Location = new System.Drawing.Point(0, 0);
			this.settingsGrid.Name = "settingsGrid";
			this.settingsGrid.Size = new System.Drawing.Size(276, 190);
			this.settingsGrid.TabIndex = 4;
			// 
			// settingsSplitContainer
			// 
			this.settingsSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.settingsSplitContainer.Location = new System.Drawing.Point(0, 0);
			this.settingsSplitContainer.Name = "settingsSplitContainer";
			this.settingsSplitContainer.Orientation = System.Windows.Forms.Orientation.Vertical;
			// 
			// settingsSplitContainer.Panel1
			// 
			this.settingsSplitContainer.Panel1.Controls.Add(this.settingsLayout);
			// 
			// settingsSplitContainer.Panel2
			// 
			this.settingsSplitContainer.Panel2.Controls.Add(this.settingsGrid);
			this.settingsSplitContainer.Size = new System.Drawing.Size(915, 190);
			this.settingsSplitContainer.SplitterDistance = 635;
			this.settingsSplitContainer.TabIndex = 5;
			// 
			// intervalsList
			// 
			this.settingsLayout.SetColumnSpan(this.intervalsList, 2);
			this.intervalsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._indexColumn,
            this._beginTimeColumn,
            this._endTimeColumn,
            this._nextDayColumn,
            this._isLunchColumn});
			this.intervalsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.intervalsList.FullRowSelect = true;
			this.intervalsList.GridLines = true;
			this.intervalsList.HideSelection = false;
			this.intervalsList.Location = new System.Drawing.Point(0, 30);
			this.intervalsList.Margin = new System.Windows.Forms.Padding(0);
			this.intervalsList.MultiSelect = false;
			this.intervalsList.Name = "intervalsList";
			this.intervalsList.Size = new System.Drawing.Size(635, 160);
			this.intervalsList.TabIndex = 1;
			this.intervalsList.UseCompatibleStateImageBehavior = false;
			this.intervalsList.View = System.Windows.Forms.View.Details;
			this.intervalsList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.onIntervalsListColumnClick);
			this.intervalsList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onIntervalDoubleClick);
			// 
			// _indexColumn
			// 
			this._indexColumn.Text = "#";
			this._indexColumn.Width = 30;
			// 
			// _beginTimeColumn
			// 
			this._beginTimeColumn.Text = account_manager_run.Properties.Resources.WTPeriodBeginTime;
			this._beginTimeColumn.Width = 120;
			this._beginTimeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// _endTimeColumn
			// 
			this._endTimeColumn.Text = account_manager_run.Properties.Resources.WTPeriodEndTime;
			this._endTimeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._endTimeColumn.Width = 120;
			// 
			// _nextDayColumn
			// 
			this._nextDayColumn.Text = account_manager_run.Properties.Resources.WTPeriodNextDay;
			this._nextDayColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._nextDayColumn.Width = 120;
			// 
			// _isLunchColumn
			// 
			this._isLunchColumn.Text = account_manager_run.Properties.Resources.WTPeriodLunch;
			this._isLunchColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._isLunchColumn.Width = 50;
			// 
			// WTPeriodsView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.mainSplitContainer);
			this.ClientSize = applyGUIParamsAndGetSize();
			this.Name = "WTPeriodsView";
			this.mainSplitContainer.Panel1.ResumeLayout(false);
			this.mainSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
			this.mainSplitContainer.ResumeLayout(false);
			this.settingsLayout.ResumeLayout(false);
			this.settingsSplitContainer.Panel1.ResumeLayout(false);
			this.settingsSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.settingsSplitContainer)).EndInit();
			this.settingsSplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Disposed in Dispose when not null.
		/// </summary>
		private IContainer components;
		private System.Windows.Forms.SplitContainer mainSplitContainer;
		private System.Windows.Forms.TableLayoutPanel settingsLayout;
		private System.Windows.Forms.Label cmnSettingsLabel;
		private System.Windows.Forms.Button _addPeriodButton;
		private CustomListViewSorter _intervalsListItemsSorter;
		private System.Windows.Forms.ListView periodsListView;
		private System.Windows.Forms.ColumnHeader _idColumn;
		private System.Windows.Forms.ColumnHeader _nameColumn;
		private System.Windows.Forms.ColumnHeader _descriptionColumn;
		private System.Windows.Forms.ColumnHeader _slideColumn;
		private System.Windows.Forms.ColumnHeader _slideTimeColumn;
		private System.Windows.Forms.PropertyGrid settingsGrid;
		private System.Windows.Forms.SplitContainer settingsSplitContainer;
		private System.Windows.Forms.ListView intervalsList;
		private System.Windows.Forms.ColumnHeader _indexColumn;
		private System.Windows.Forms.ColumnHeader _beginTimeColumn;
		private System.Windows.Forms.ColumnHeader _endTimeColumn;
		private System.Windows.Forms.ColumnHeader _nextDayColumn;
		private System.Windows.Forms.ColumnHeader _isLunchColumn;
		#endregion
	}
}
