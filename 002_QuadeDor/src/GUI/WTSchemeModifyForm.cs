/*
 * Edits a working-time scheme in a dialog: its name, description, start date, type, length and,
 * for each day, a name and a period. The constructor clones the given scheme, every handler writes
 * into that clone, and GetResult returns it. Changing the type or length rebuilds the clone's
 * Days, and refreshDaysList then redraws the list view from Days in order, so a row's Index is its
 * position in Days. The _preventRecourceChanges flag stops the length handler from rebuilding days
 * while the form itself is setting controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JaldeRen;

using AM.GUI.Theme;

using QuadeDor.StorageObjects;

using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI {
	internal class WTSchemeModifyForm : ModifyFormBase {
		#region Private fields
		/// <summary>
		/// Shows the empty-name warning under the name box.
		/// </summary>
		private ToolTip _toolTip;
		/// <summary>
		/// The working copy being edited; it is what GetResult returns.
		/// </summary>
		private WTScheme _scheme;
		/// <summary>
		/// Set only while exactly one row is selected, otherwise null; onPeriodSearchClick reads
		/// its SchemeDay.
		/// </summary>
		private WTSchemeDayListViewItem _selectedScheduleDayItem;

		private ToolStripMenuItem _setRegionMenuItem, _setAllRegionMenuItem, _resetRegionMenuItem, _resetAllRegionMenuItem;

		/// <summary>
		/// While true, onSchemeLengthChanged and onSchemeTypeChanged ignore combo changes, so
		/// setting a combo from code does not rebuild Days a second time.
		/// </summary>
		private bool _preventRecourceChanges;
		#endregion

		#region Protected properties
		protected override Guid formGuid { get { return Utils.WT_SCHEME_MODIFY_GUID; } }
		/// <summary>
		/// Matches the ClientSize set in InitializeComponent.
		/// </summary>
		protected override Size defaultFormClienSize { get { return new Size(376, 416); } }
		#endregion

		#region Private methods

		/// <summary>
		/// Needs the controls from InitializeComponent. Length entries "1" to "99" sit at indexes 0
		/// to 98, so a length n is index n - 1. The type items are added in an order that OnLoad's
		/// SelectedIndex = SchemeType - 1 relies on.
		/// </summary>
		private void postInitializeComponent() {
			_preventRecourceChanges = false;
			ContextMenuStrip scheduleDaysContextMenu = new ContextMenuStrip();
			_setRegionMenuItem = new ToolStripMenuItem(Properties.Resources.WTSchemeMenuSetPeriods, Properties.Resources.misc_change, (s, e) => onBulkSetRegion(/*is_all=*/false, /*is_reset=*/false));
			_resetRegionMenuItem = new ToolStripMenuItem(Properties.Resources.WTSchemeMenuClearPeriods, Properties.Resources.misc_cancel, (s, e) => onBulkSetRegion(/*is_all=*/false, /*is_reset=*/true));
			_setAllRegionMenuItem = new ToolStripMenuItem(Properties.Resources.WTSchemeMenuSetAllPeriods, Properties.Resources.misc_change, (s, e) => onBulkSetRegion(/*is_all=*/true, /*is_reset=*/false));
			_resetAllRegionMenuItem = new ToolStripMenuItem(Properties.Resources.WTSchemeMenuClearAllPeriods, Properties.Resources.misc_cancel, (s, e) => onBulkSetRegion(/*is_all=*/true, /*is_reset=*/true));
			scheduleDaysContextMenu.Items.Add(_setRegionMenuItem);
			scheduleDaysContextMenu.Items.Add(_resetRegionMenuItem);
			scheduleDaysContextMenu.Items.Add(_setAllRegionMenuItem);
			scheduleDaysContextMenu.Items.Add(_resetAllRegionMenuItem);
			schemeDaysList.ContextMenuStrip = scheduleDaysContextMenu;

			schemeLengthCombo.Items.AddRange(Enumerable.Range(1, 99).Select(c => c.ToString()).ToArray());
			schemeTypeCombo.Items.Add(new SchemeTypeComboItem(SchemeTypes.Weekly));
			schemeTypeCombo.Items.Add(new SchemeTypeComboItem(SchemeTypes.Shiftwork));
			schemeTypeCombo.Items.Add(new SchemeTypeComboItem(SchemeTypes.Monthly));

			schemeDayPeriodCombo.Items.Add(Properties.Resources.GUICommonNotSetStarts);
			schemeDayPeriodCombo.Items.AddRange(CoreSingleton.Get().Storage.WTPeriods.ToArray());

			schemeSaveButton.Click += OnSave;
			schemeCancelButton.Click += OnCancel;
		}

		internal WTSchemeModifyForm(WTScheme scheme, WTSchemeDay selectedSchemeDay) {
			InitializeComponent();
			postInitializeComponent();

			_toolTip = new ToolTip();

			// Rows, handlers and GetResult all work on this copy.
			_scheme = scheme.Clone() as WTScheme;
			_selectedScheduleDayItem = null;

			// The index is looked up in the passed scheme's Days and used to pick the same
			// position in the copy; -1 selects no row and hides the day settings.
			refreshDaysList(selectedSchemeDay != null ? scheme.Days.IndexOf(selectedSchemeDay) : -1);

			JaldeRen.GUIHelper.SetListViewDoubleBuffered(this.schemeDaysList);
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			schemeNameEdit.Text = _scheme.Name;
			schemeDescrEdit.Text = _scheme.Description;

			schemeBeginPicker.Value = _scheme.Begin;

			// Assumes the SchemeTypes values, minus one, give the item order added in
			// postInitializeComponent.
			schemeTypeCombo.SelectedIndex = (int)_scheme.SchemeType - 1;

			// A scheme with 3 days selects index 2, the entry "3".
			schemeLengthCombo.SelectedIndex = _scheme.Days.Count - 1;
			schemeLengthCombo.Enabled = _scheme.SchemeType == SchemeTypes.Shiftwork;

			// Handlers are attached only after the controls are filled, so the filling above does
			// not rebuild Days; this call brings the settings group and menu in line with the
			// starting selection.
			onScheduleDayListIndexChanged(schemeDaysList, new EventArgs());

			schemeDaysList.SelectedIndexChanged += onScheduleDayListIndexChanged;

			schemeLengthCombo.SelectedIndexChanged += onSchemeLengthChanged;
			schemeTypeCombo.SelectedIndexChanged += onSchemeTypeChanged;

			schemeDescrEdit.TextChanged += onSchemeDescrChanged;

			schemeDayPeriodCombo.SelectedIndexChanged += onSchemeDayPeriodChanged;
			schemeDayDescrEdit.TextChanged += onSchemeDayDescrChanged;
			schemeNameEdit.TextChanged += onSchemeNameChanged;

			periodSearchButton.Click += onPeriodSearchClick;

			schemeBeginPicker.ValueChanged += onBeginPickerChanged;
		}

		internal override StorageObject GetResult() {
			return _scheme;
		}

		private void onBeginPickerChanged(object sender, EventArgs e) {
			_scheme.Begin = schemeBeginPicker.Value;
		}

		private void showSchemeDaySettings(WTSchemeDay schemeDay) {
			if (schemeDay == null) {
				schemeDaySettingsGroup.Visible = false;
			} else {
				SuspendLayout();

				if (!schemeDaySettingsGroup.Visible)
					schemeDaySettingsGroup.Visible = true;

				// A day with no period selects the "not set" entry.
				if (schemeDay.Period == null) {
					schemeDayPeriodCombo.SelectedIndex = 0;
				} else
					schemeDayPeriodCombo.SelectedItem = schemeDay.Period;

				{
					// The flag is held while the day name is copied into the text box.
					_preventRecourceChanges = true;
					schemeDayDescrEdit.Text = schemeDay.Name;
					schemeDaySettingsGroup.Visible = true;
					_preventRecourceChanges = false;
				}

				ResumeLayout();
			}
		}

		/// <summary>
		/// Rows are numbered from 1. GetCurrentSchemeDay is compared one-based, and 0 marks no row
		/// as current. The caller's flag value is saved and put back, so the call nests inside
		/// onSchemeTypeChanged.
		/// </summary>
		private void refreshDaysList(int intervalIndexToSelect) {
			var savedProcState = _preventRecourceChanges;
			_preventRecourceChanges = true;
			schemeDaysList.BeginUpdate();
			schemeDaysList.Items.Clear();
			WTSchemeDayListViewItem itemToSelect = null;
			var currentSheemDay = _scheme.GetCurrentSchemeDay();
			for (int i = 0; i < _scheme.Days.Count; ++i) {
				var lvi = new WTSchemeDayListViewItem(i + 1, _scheme.Days[i], currentSheemDay != 0 && currentSheemDay == i + 1);
				if (i == intervalIndexToSelect)
					itemToSelect = lvi;
				schemeDaysList.Items.Add(lvi);
			}
			schemeDaysList.EndUpdate();
			schemeDaysList.Focus();

			// Selecting after EndUpdate lets the selection show on the refilled list.
			if (itemToSelect != null)
				itemToSelect.Selected = true;

			showSchemeDaySettings(itemToSelect == null ? null : itemToSelect.SchemeDay);

			this.updateMenuVisibility();

			_preventRecourceChanges = savedProcState;
		}

		/// <summary>
		/// Unless resetting, the user picks a period first; cancelling the search leaves everything
		/// as it was. A reset sets a null period. Days is rebuilt in row order, setting the period
		/// on selected rows or, with isAll, on every row. The rows are then redrawn with none
		/// selected.
		/// </summary>
		private void onBulkSetRegion(bool isAll, bool isReset) {
			WTPeriod periodToSet = null;
			if (!isReset && !ObjListSearchFormBase<WTPeriod>.CreateWTPeriodSearchForm().DoSearch(out periodToSet))
				return;

			List<WTSchemeDay> updatedList = new List<WTSchemeDay>();

			foreach (WTSchemeDayListViewItem item in schemeDaysList.Items) {
				updatedList.Add(item.SchemeDay);
				if (isAll || item.Selected)
					updatedList.Last().Period = periodToSet;
			}

			_scheme.Days.Clear();
			_scheme.Days.AddRange(updatedList);

			refreshDaysList(-1);
		}

		/// <summary>
		/// With more than one row selected only the range items show, and with none selected only
		/// the all-rows items show. With exactly one selected, none of the four show and the
		/// settings group is used instead.
		/// </summary>
		private void updateMenuVisibility() {
			var isRegion = schemeDaysList.SelectedItems.Count > 1;
			var isAll = schemeDaysList.SelectedItems.Count == 0;
			_setRegionMenuItem.SetVisibility(isRegion);
			_resetRegionMenuItem.SetVisibility(isRegion);
			_setAllRegionMenuItem.SetVisibility(isAll);
			_resetAllRegionMenuItem.SetVisibility(isAll);
		}

		private void onScheduleDayListIndexChanged(object sender, EventArgs e) {
			_selectedScheduleDayItem = schemeDaysList.SelectedItems.Count == 1 ? schemeDaysList.SelectedItems[0] as WTSchemeDayListViewItem : null;
			showSchemeDaySettings(_selectedScheduleDayItem == null ? null : _selectedScheduleDayItem.SchemeDay);
			updateMenuVisibility();
		}

		/// <summary>
		/// Shrinking keeps the first days; growing appends new numbered days. From 3 to 5, Range(4,
		/// 2) creates days 4 and 5, and an unchanged length adds nothing.
		/// </summary>
		private void onSchemeLengthChanged(object sender, EventArgs e) {
			if (!_preventRecourceChanges) {
				var oldLength = _scheme.Length;
				_scheme.Length = schemeLengthCombo.SelectedIndex + 1;
				if (oldLength > _scheme.Length) {
					var lessList = _scheme.Days.Take(_scheme.Length).ToList();
					_scheme.Days.Clear();
					_scheme.Days.AddRange(lessList);
				} else
					_scheme.Days.AddRange(Enumerable.Range(oldLength + 1, _scheme.Length - oldLength).Select((d) => WTSchemeDay.Create(_scheme.CoreId, string.Format(Properties.Resources.WTSchemeDayNumberFmt, d))));
				refreshDaysList(-1);
			}
		}

		/// <summary>
		/// Changing the type throws away all days and builds defaults: 7 days named from Utils.DOWS
		/// for weekly, 31 numbered days for monthly, 3 numbered days for shift work. The flag stops
		/// setting the length combo below from running onSchemeLengthChanged. Only shift work lets
		/// the user change the length.
		/// </summary>
		private void onSchemeTypeChanged(object sender, EventArgs e) {
			if (!_preventRecourceChanges) {
				_preventRecourceChanges = true;
				_scheme.SchemeType = (schemeTypeCombo.SelectedItem as SchemeTypeComboItem).SchemeType;
				_scheme.Days.Clear();

				switch (_scheme.SchemeType) {
					case SchemeTypes.Weekly:
						_scheme.Length = 7;
						_scheme.Days.AddRange(Utils.DOWS.Select(d => WTSchemeDay.Create(_scheme.CoreId, d.Value)));
						break;
					case SchemeTypes.Monthly:
						_scheme.Length = 31;
						_scheme.Days.AddRange(Enumerable.Range(1, _scheme.Length).Select((d) => WTSchemeDay.Create(_scheme.CoreId, string.Format(Properties.Resources.WTSchemeDayNumberFmt, d))));
						break;
					case SchemeTypes.Shiftwork:
						_scheme.Length = 3;
						_scheme.Days.AddRange(Enumerable.Range(1, _scheme.Length).Select((d) => WTSchemeDay.Create(_scheme.CoreId, string.Format(Properties.Resources.WTSchemeDayNumberFmt, d))));
						break;
					default:
						throw new InvalidOperationException("Unexpected WTScheme type!");
				}

				schemeLengthCombo.SelectedIndex = _scheme.Length - 1;
				schemeLengthCombo.Enabled = _scheme.SchemeType == SchemeTypes.Shiftwork;

				refreshDaysList(-1);

				_preventRecourceChanges = false;
			}
		}

		private void onSchemeDescrChanged(object sender, EventArgs e) {
			_scheme.Description = schemeDescrEdit.Text;
		}

		/// <summary>
		/// A blank or whitespace-only name shows a two-second tooltip, tints the box and disables
		/// Save until a name is typed.
		/// </summary>
		private void onSchemeNameChanged(object sender, EventArgs e) {
			_scheme.Name = schemeNameEdit.Text;
			var isEmpty = string.IsNullOrWhiteSpace(_scheme.Name);
			if (isEmpty)
				_toolTip.Show(Properties.Resources.WTSchemeNameEmptyWarning, schemeNameEdit, 0, 20, 2000);
			schemeNameEdit.BackColor = isEmpty ? Color.MistyRose : Color.White;
			schemeSaveButton.Enabled = !isEmpty;
		}

		/// <summary>
		/// The "not set" entry is a string, so the cast gives null and clears the day's period.
		/// lvi.Index points into Days because refreshDaysList adds rows in Days order.
		/// </summary>
		private void onSchemeDayPeriodChanged(object sender, EventArgs e) {
			if (schemeDaysList.SelectedItems.Count == 1) {
				var lvi = schemeDaysList.SelectedItems[0] as WTSchemeDayListViewItem;
				if (lvi != null) {
					_scheme.Days[lvi.Index].Period = schemeDayPeriodCombo.SelectedItem as WTPeriod;
					lvi.Update(false);
				}
			}
		}

		/// <summary>
		/// Writes the typed name into the selected day and redraws its row, when exactly one row is
		/// selected.
		/// </summary>
		private void onSchemeDayDescrChanged(object sender, EventArgs e) {
			if (schemeDaysList.SelectedItems.Count == 1) {
				var lvi = schemeDaysList.SelectedItems[0] as WTSchemeDayListViewItem;
				if (lvi != null) {
					_scheme.Days[lvi.Index].Name = schemeDayDescrEdit.Text;
					lvi.Update(false);
				}
			}
		}

		/// <summary>
		/// The found period is only put into the combo, and onSchemeDayPeriodChanged then stores it
		/// on the day. Choosing the period the day already has changes nothing.
		/// </summary>
		private void onPeriodSearchClick(object sender, EventArgs e) {
			WTPeriod result;
			if (ObjListSearchFormBase<WTPeriod>.CreateWTPeriodSearchForm().DoSearch(out result)) {
				if (!object.ReferenceEquals(_selectedScheduleDayItem.SchemeDay.Period, result))
					schemeDayPeriodCombo.SelectedItem = result;
			}
		}
		#endregion

		#region Component designer generated code
		#region Constructors and destructors
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Windows Form Designer generated methods
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			schemeNameEdit = new System.Windows.Forms.TextBox();
			schemeNameLabel = new System.Windows.Forms.Label();
			schemeSaveButton = new AM.GUI.Theme.ColorizedButton();
			schemeCancelButton = new AM.GUI.Theme.ColorizedButton();
			schemeDaySettingsGroup = new AM.GUI.Theme.ColorizedGroupBox();
			schemeDayDescrEdit = new System.Windows.Forms.TextBox();
			schemeDayPeriodCombo = new System.Windows.Forms.ComboBox();
			schemeDayDescrLabel = new System.Windows.Forms.Label();
			schemeDayPeriodLabel = new System.Windows.Forms.Label();
			schemeDaysList = new AM.GUI.Theme.ColorizedListView();
			dayNumberColumn = new System.Windows.Forms.ColumnHeader();
			dayDescrColumn = new System.Windows.Forms.ColumnHeader();
			dayPeriodColumn = new System.Windows.Forms.ColumnHeader();
			schemeDescrLabel = new System.Windows.Forms.Label();
			schemeDescrEdit = new System.Windows.Forms.TextBox();
			schemeBeginLabel = new System.Windows.Forms.Label();
			schemeBeginPicker = new System.Windows.Forms.DateTimePicker();
			schemeTypeCombo = new System.Windows.Forms.ComboBox();
			schemeTypeLabel = new System.Windows.Forms.Label();
			schemeLengthCombo = new System.Windows.Forms.ComboBox();
			schemeLengthLabel = new System.Windows.Forms.Label();
			periodSearchButton = new AM.GUI.Theme.ColorizedButton();
			schemeDaySettingsGroup.SuspendLayout();
			SuspendLayout();
			// schemeNameEdit
			schemeNameEdit.Location = new System.Drawing.Point(85, 6);
			schemeNameEdit.Name = "schemeNameEdit";
			schemeNameEdit.Size = new System.Drawing.Size(286, 20);
			schemeNameEdit.TabIndex = 1;
			schemeNameEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// schemeNameLabel
			schemeNameLabel.Location = new System.Drawing.Point(8, 6);
			schemeNameLabel.Name = "schemeNameLabel";
			schemeNameLabel.Size = new System.Drawing.Size(71, 20);
			schemeNameLabel.TabIndex = 2;
			schemeNameLabel.Text = Properties.Resources.Name;
			schemeNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// schemeSaveButton
			schemeSaveButton.Location = new System.Drawing.Point(215, 389);
			schemeSaveButton.Name = "schemeSaveButton";
			schemeSaveButton.Size = new System.Drawing.Size(75, 23);
			schemeSaveButton.TabIndex = 16;
			schemeSaveButton.Text = Properties.Resources.GUICommonSave;
			schemeSaveButton.UseVisualStyleBackColor = true;
			// schemeCancelButton
			schemeCancelButton.Location = new System.Drawing.Point(296, 389);
			schemeCancelButton.Name = "schemeCancelButton";
			schemeCancelButton.Size = new System.Drawing.Size(75, 23);
			schemeCancelButton.TabIndex = 15;
			schemeCancelButton.Text = Properties.Resources.GUICommonCancel;
			schemeCancelButton.UseVisualStyleBackColor = true;
			// schemeDaySettingsGroup
			schemeDaySettingsGroup.Controls.Add(periodSearchButton);
			schemeDaySettingsGroup.Controls.Add(schemeDayDescrEdit);
			schemeDaySettingsGroup.Controls.Add(schemeDayPeriodCombo);
			schemeDaySettingsGroup.Controls.Add(schemeDayDescrLabel);
			schemeDaySettingsGroup.Controls.Add(schemeDayPeriodLabel);
			schemeDaySettingsGroup.Location = new System.Drawing.Point(4, 308);
			schemeDaySettingsGroup.Name = "schemeDaySettingsGroup";
			schemeDaySettingsGroup.Size = new System.Drawing.Size(367, 75);
			schemeDaySettingsGroup.TabIndex = 25;
			schemeDaySettingsGroup.TabStop = false;
			schemeDaySettingsGroup.Text = Properties.Resources.WTSchemeSettingsGourp;
			schemeDaySettingsGroup.Visible = false;
			// schemeDayDescrEdit
			schemeDayDescrEdit.Location = new System.Drawing.Point(121, 46);
			schemeDayDescrEdit.Name = "schemeDayDescrEdit";
			schemeDayDescrEdit.Size = new System.Drawing.Size(240, 20);
			schemeDayDescrEdit.TabIndex = 33;
			schemeDayDescrEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// schemeDayPeriodCombo
			schemeDayPeriodCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			schemeDayPeriodCombo.FormattingEnabled = true;
			schemeDayPeriodCombo.Location = new System.Drawing.Point(121, 19);
			schemeDayPeriodCombo.Name = "schemeDayPeriodCombo";
			schemeDayPeriodCombo.Size = new System.Drawing.Size(211, 21);
			schemeDayPeriodCombo.Sorted = true;
			schemeDayPeriodCombo.TabIndex = 32;
			// schemeDayDescrLabel
			schemeDayDescrLabel.Location = new System.Drawing.Point(9, 46);
			schemeDayDescrLabel.Name = "schemeDayDescrLabel";
			schemeDayDescrLabel.Size = new System.Drawing.Size(106, 20);
			schemeDayDescrLabel.TabIndex = 31;
			schemeDayDescrLabel.Text = Properties.Resources.WTCommonDescr;
			schemeDayDescrLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// schemeDayPeriodLabel
			schemeDayPeriodLabel.Location = new System.Drawing.Point(9, 19);
			schemeDayPeriodLabel.Name = "schemeDayPeriodLabel";
			schemeDayPeriodLabel.Size = new System.Drawing.Size(106, 21);
			schemeDayPeriodLabel.TabIndex = 30;
			schemeDayPeriodLabel.Text = Properties.Resources.WTPeriodCaption;
			schemeDayPeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// schemeDaysList
			schemeDaysList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { dayNumberColumn, dayDescrColumn, dayPeriodColumn });
			schemeDaysList.FullRowSelect = true;
			schemeDaysList.GridLines = true;
			schemeDaysList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			schemeDaysList.HideSelection = false;
			schemeDaysList.Location = new System.Drawing.Point(4, 113);
			schemeDaysList.Name = "schemeDaysList";
			schemeDaysList.Size = new System.Drawing.Size(367, 189);
			schemeDaysList.TabIndex = 26;
			schemeDaysList.UseCompatibleStateImageBehavior = false;
			schemeDaysList.View = System.Windows.Forms.View.Details;
			// dayNumberColumn
			dayNumberColumn.Text = "#";
			dayNumberColumn.Width = 23;
			// dayDescrColumn
			dayDescrColumn.Text = Properties.Resources.Name;
			dayDescrColumn.Width = 160;
			// dayPeriodColumn
			dayPeriodColumn.Text = Properties.Resources.WTPeriodCaption;
			dayPeriodColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			dayPeriodColumn.Width = 140;
			// schemeDescrLabel
			schemeDescrLabel.Location = new System.Drawing.Point(8, 32);
			schemeDescrLabel.Name = "schemeDescrLabel";
			schemeDescrLabel.Size = new System.Drawing.Size(71, 20);
			schemeDescrLabel.TabIndex = 28;
			schemeDescrLabel.Text = Properties.Resources.WTCommonDescr;
			schemeDescrLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// schemeDescrEdit
			schemeDescrEdit.Location = new System.Drawing.Point(85, 32);
			schemeDescrEdit.Name = "schemeDescrEdit";
			schemeDescrEdit.Size = new System.Drawing.Size(286, 20);
			schemeDescrEdit.TabIndex = 27;
			schemeDescrEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// schemeBeginLabel
			schemeBeginLabel.Location = new System.Drawing.Point(154, 86);
			schemeBeginLabel.Name = "schemeBeginLabel";
			schemeBeginLabel.Size = new System.Drawing.Size(100, 20);
			schemeBeginLabel.TabIndex = 30;
			schemeBeginLabel.Text = Properties.Resources.WTCommonBeginDate;
			schemeBeginLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// schemeBeginPicker
			schemeBeginPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			schemeBeginPicker.Location = new System.Drawing.Point(260, 87);
			schemeBeginPicker.MaxDate = new System.DateTime(2037, 12, 31, 0, 0, 0, 0);
			schemeBeginPicker.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
			schemeBeginPicker.Name = "schemeBeginPicker";
			schemeBeginPicker.Size = new System.Drawing.Size(111, 20);
			schemeBeginPicker.TabIndex = 31;
			schemeBeginPicker.Value = new System.DateTime(1900, 1, 1, 8, 0, 0, 0);
			// schemeTypeCombo
			schemeTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			schemeTypeCombo.FormattingEnabled = true;
			schemeTypeCombo.Location = new System.Drawing.Point(85, 59);
			schemeTypeCombo.Name = "schemeTypeCombo";
			schemeTypeCombo.Size = new System.Drawing.Size(112, 21);
			schemeTypeCombo.Sorted = false;
			schemeTypeCombo.TabIndex = 34;
			// schemeTypeLabel
			schemeTypeLabel.Location = new System.Drawing.Point(8, 59);
			schemeTypeLabel.Name = "schemeTypeLabel";
			schemeTypeLabel.Size = new System.Drawing.Size(71, 20);
			schemeTypeLabel.TabIndex = 33;
			schemeTypeLabel.Text = Properties.Resources.WTSchemeType;
			schemeTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// schemeLengthCombo
			schemeLengthCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			schemeLengthCombo.FormattingEnabled = true;
			schemeLengthCombo.Location = new System.Drawing.Point(296, 60);
			schemeLengthCombo.Name = "schemeLengthCombo";
			schemeLengthCombo.Size = new System.Drawing.Size(75, 21);
			schemeLengthCombo.TabIndex = 36;
			// schemeLengthLabel
			schemeLengthLabel.Location = new System.Drawing.Point(203, 59);
			schemeLengthLabel.Name = "schemeLengthLabel";
			schemeLengthLabel.Size = new System.Drawing.Size(87, 20);
			schemeLengthLabel.TabIndex = 35;
			schemeLengthLabel.Text = Properties.Resources.WTCommonDur;
			schemeLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// periodSearchButton
			periodSearchButton.BackgroundImage = Properties.Resources.misc_search;
			periodSearchButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			periodSearchButton.Location = new System.Drawing.Point(338, 18);
			periodSearchButton.Name = "periodSearchButton";
			periodSearchButton.Size = new System.Drawing.Size(23, 23);
			periodSearchButton.TabIndex = 34;
			periodSearchButton.UseVisualStyleBackColor = true;
			// WTSchemeModifyForm
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			ClientSize = new System.Drawing.Size(376, 416);
			Controls.Add(schemeLengthCombo);
			Controls.Add(schemeLengthLabel);
			Controls.Add(schemeTypeCombo);
			Controls.Add(schemeTypeLabel);
			Controls.Add(schemeBeginPicker);
			Controls.Add(schemeBeginLabel);
			Controls.Add(schemeDescrLabel);
			Controls.Add(schemeDescrEdit);
			Controls.Add(schemeDaysList);
			Controls.Add(schemeDaySettingsGroup);
			Controls.Add(schemeSaveButton);
			Controls.Add(schemeCancelButton);
			Controls.Add(schemeNameLabel);
			Controls.Add(schemeNameEdit);
			DoubleBuffered = true;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			Icon = Properties.Resources.wt_scheme_any_icon;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "WTSchemeModifyForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = Properties.Resources.WTModifySchemeCaption;
			schemeDaySettingsGroup.ResumeLayout(false);
			schemeDaySettingsGroup.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// These fields are declared as plain WinForms types, while InitializeComponent assigns the
		/// themed AM.GUI.Theme buttons, group box and list view to them.
		/// </summary>
		private System.Windows.Forms.TextBox schemeNameEdit;
		private System.Windows.Forms.Label schemeNameLabel;
		private System.Windows.Forms.Button schemeSaveButton;
		private System.Windows.Forms.Button schemeCancelButton;
		private System.Windows.Forms.GroupBox schemeDaySettingsGroup;
		private System.Windows.Forms.ListView schemeDaysList;
		private System.Windows.Forms.ColumnHeader dayNumberColumn;
		private System.Windows.Forms.ColumnHeader dayDescrColumn;
		private System.Windows.Forms.ColumnHeader dayPeriodColumn;
		private System.Windows.Forms.Label schemeDescrLabel;
		private System.Windows.Forms.TextBox schemeDescrEdit;
		private System.Windows.Forms.Label schemeBeginLabel;
		private System.Windows.Forms.DateTimePicker schemeBeginPicker;
		private System.Windows.Forms.Label schemeDayDescrLabel;
		private System.Windows.Forms.Label schemeDayPeriodLabel;
		private System.Windows.Forms.TextBox schemeDayDescrEdit;
		private System.Windows.Forms.ComboBox schemeDayPeriodCombo;
		private System.Windows.Forms.ComboBox schemeTypeCombo;
		private System.Windows.Forms.Label schemeTypeLabel;
		private System.Windows.Forms.ComboBox schemeLengthCombo;
		private System.Windows.Forms.Label schemeLengthLabel;
		private System.Windows.Forms.Button periodSearchButton;
		#endregion
		#endregion
	}
}
