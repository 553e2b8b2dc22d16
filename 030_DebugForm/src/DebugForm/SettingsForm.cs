namespace DebugForm
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Properties;
    using System.Drawing;

    /// <summary>The settings form.</summary>
    internal partial class SettingsForm : Form
    {
        /// <summary>Listener port.</summary>
        private ushort _port;

        /// <summary>Identifier.</summary>
        private string _id;

        /// <summary>Flag of manual changes in columns list.</summary>
        private bool _columnsListManualChange;

        /// <summary>Gets the result filters.</summary>
        internal List<CompareFilter> ResultFilters { get; private set; }

        /// <summary>Gets the result columns.</summary>
        internal List<string> ResultColumns { get; private set; }

        /// <summary>Gets the colors configuration.</summary>
        internal PredefColorsConfig ColorsConfig { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="SettingsForm" /> class.</summary>
        internal SettingsForm()
        {
            this.InitializeComponent();
            _port = 0;
            _id = string.Empty;
            // The Result properties stay null until onApply fills them.
            this.ResultFilters = null;
            this.ResultColumns = null;
            this.ColorsConfig = null;
        }
        /// <summary>Inits lists on settings form.</summary>
        /// <param name="filters">Filters to display to user.</param>
        /// <param name="existedColumns">Columns to display to user.</param>
        /// <param name="predefColors">Configuration of predefined colors to display to user.</param>
        /// <param name="filterApplyMode">How should filters from 'filters' be applied on list.</param>
        /// <param name="columnsApplyMode">How should columns from 'existedColumns' be applied on list.</param>
        /// <param name="colorsAppendMode">The colors append mode.</param>
        internal void initSettings(IEnumerable<CompareFilter> filters,
                                       IEnumerable<string> existedColumns,
                                       PredefColorsConfig predefColors,
                                       ApplyModes filterApplyMode,
                                       ApplyModes columnsApplyMode,
                                       ApplyModes colorsAppendMode)
        {
            // Any mode other than None or Overwrite keeps the current items and adds the new ones
            // after them, without checking for duplicates.
            if (filters != null && filterApplyMode != ApplyModes.None)
            {
                this.filtersListView.BeginUpdate();
                if (filterApplyMode == ApplyModes.Overwrite)
                {
                    this.filtersListView.Items.Clear();
                }
                this.filtersListView.Items.AddRange(filters
                    .Select(f => new FilterListItem(f.Clone()))
                    .ToArray());
                this.filtersListView.EndUpdate();
            }
            if (existedColumns != null && columnsApplyMode != ApplyModes.None)
            {
                this.columnsListView.BeginUpdate();
                if (columnsApplyMode == ApplyModes.Overwrite)
                {
                    this.columnsListView.Items.Clear();
                }
                this.columnsListView.Items.AddRange(existedColumns
                    .Select(c => new ListViewItem(c))
                    .ToArray());
                this.columnsListView.EndUpdate();
            }
            // Colors have no append form: any mode other than None replaces all five colors.
            if (predefColors != null && colorsAppendMode != ApplyModes.None)
            {
                this.sysColorsInitSetParamsLabel.BackColor = predefColors.InitSetParamsColor;
                this.sysColorsCoreCrUpdDelLabel.BackColor = predefColors.CoreCrUpdDelColor;
                this.sysColorsDynamicLabel.BackColor = predefColors.CoreDynamicColor;
                this.sysColorsCoreSetStateLabel.BackColor = predefColors.CoreSetStateColor;
                this.sysColorsDefaultLabel.BackColor = predefColors.DefaultColor;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="SettingsForm" /> class.</summary>
        /// <param name="icon">The icon image.</param>
        /// <param name="port">Listener port.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="filters">Filters to display to user.</param>
        /// <param name="existedColumns">Columns to display to user.</param>
        /// <param name="predefColors">Configuration of predefined colors to display to user.</param>
        internal SettingsForm(Icon icon, 
                              ushort port, 
                              string id, 
                              IEnumerable<CompareFilter> filters, 
                              IEnumerable<string> existedColumns,
                              PredefColorsConfig predefColors)
        {
            // Port and id are used only when saving. The parameterless constructor leaves them 0
            // and empty.
            _port = port;
            _id = id;
            this.ResultFilters = null;
            this.ResultColumns = null;
            this.ColorsConfig = null;
            // Must come before initSettings, which fills the list views created here.
            this.InitializeComponent();
            this.Icon = icon;
            _columnsListManualChange = false;
            // The passed settings always replace the designer defaults here.
            this.initSettings(filters, existedColumns, predefColors, ApplyModes.Overwrite, ApplyModes.Overwrite, ApplyModes.Overwrite);
        }

        /// <summary>Eventhandler for add filter menu on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onAddFilterMenu(object sender, EventArgs e)
        {
            var form = new FilterSetupForm();
            if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            this.filtersListView.Items.Add(new FilterListItem(form.GetFilter()));
        }
        
        /// <summary>Eventhandler for remove filter menu on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onRemoveFilterMenu(object sender, EventArgs e)
        {
            // SelectedItems shrinks as items are removed, so the items are collected first.
            var itemToRemove = new List<ListViewItem>();
            foreach (ListViewItem item in this.filtersListView.SelectedItems)
            {
                itemToRemove.Add(item);
            }
            //remove after enumeration
            if (itemToRemove.Count > 0)
            {
                this.filtersListView.BeginUpdate();
                itemToRemove.ForEach(item => this.filtersListView.Items.Remove(item));
                this.filtersListView.EndUpdate();
            }
        }

        /// <summary>Eventhandler for edit filter menu on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onFiltersListDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.filtersListView.SelectedItems.Count != 1)
            {
                return;
            }
            // The filters list only ever receives FilterListItem entries, from initSettings and
            // onAddFilterMenu, so this cast and the one in getFilters hold.
            var item = this.filtersListView.SelectedItems[0] as FilterListItem;
            var form = new FilterSetupForm(item.Filter);
            if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            item.AssignFilter(form.GetFilter());
        }

        /// <summary>Oneventhandler for edit column menu on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onColumnsListMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.columnsListView.SelectedItems.Count != 1)
            {
                return;
            }
            // The edited column is left out of the names passed on, while onAddColumnMenu passes
            // every name.
            var existedColumns = new List<string>();
            foreach (ListViewItem item in this.columnsListView.Items)
            {
                if (item != this.columnsListView.SelectedItems[0])
                {
                    existedColumns.Add(item.Text);
                }                
            }
            // The current name is passed as the second argument; onAddColumnMenu passes null there
            // instead.
            var form = new ColumnSetupForm(existedColumns, this.columnsListView.SelectedItems[0].Text);
            if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            this.columnsListView.SelectedItems[0].Text = form.GetParamName();
        }
        
        /// <summary>Eventhandler for remove column menu on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onRemoveColumnMenu(object sender, EventArgs e)
        {
            // SelectedItems shrinks as items are removed, so the items are collected first.
            var itemToRemove = new List<ListViewItem>();
            foreach (ListViewItem item in this.columnsListView.SelectedItems)
            {
                itemToRemove.Add(item);
            }
            //remove after enumeration
            if (itemToRemove.Count > 0)
            {
                this.columnsListView.BeginUpdate();
                itemToRemove.ForEach(item => this.columnsListView.Items.Remove(item));
                this.columnsListView.EndUpdate();
            }
        }

        /// <summary>Eventhandler for add column menu on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onAddColumnMenu(object sender, EventArgs e)
        {
            var existedColumns = new List<string>();
            foreach (ListViewItem item in this.columnsListView.Items)
            {
                existedColumns.Add(item.Text);
            }
            var form = new ColumnSetupForm(existedColumns, null);
            if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            this.columnsListView.Items.Add(new ListViewItem(form.GetParamName()));
        }

        /// <summary>Moves the columns selection.</summary>
        /// <param name="isIncrement">
        /// if set to <c>true</c> selection index will be incremented on move; 
        /// otherwise decremented on move.
        /// </param>
        private void moveColumnsSelection(bool isIncrement)
        {
            this.columnsListView.BeginUpdate();
            // Keeps onColumnsSelectionChanged from running on the half-moved list while items are
            // removed and re-inserted.
            _columnsListManualChange = true;
            // Selected items are copied first because removing them empties the live SelectedItems
            // collection.
            var itemsToMove = new List<ListViewItem>(this.columnsListView.SelectedItems.Cast<ListViewItem>());
            // Min throws on an empty selection. The buttons that call this are disabled when
            // nothing is selected.
            int movePosition = (this.columnsListView.SelectedIndices.Cast<int>()).Min();
            (Enumerable.Repeat(0, this.columnsListView.SelectedIndices.Count).ToList()).ForEach(i => this.columnsListView.Items.RemoveAt(movePosition));
            // The block goes back one slot before or after where it started. With A B C D and B,C
            // selected, Down gives A D B C and Up gives B C A D.
            movePosition += isIncrement ? 1 : -1;
            itemsToMove.ForEach(i => this.columnsListView.Items.Insert(movePosition++, i));
            _columnsListManualChange = false;
            this.columnsListView.EndUpdate();

            // The button state is refreshed by hand, because the selection events were suppressed
            // during the move.
            onColumnsSelectionChanged(this, new EventArgs());//update Up/Down button state
        }
        
        /// <summary>Eventhandler for columns selection changed on event.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onColumnsSelectionChanged(object sender, EventArgs e)
        {
            // Set only while moveColumnsSelection rearranges the list.
            if (_columnsListManualChange)
            {
                return;
            }
            this.SuspendLayout();
            bool selected = this.columnsListView.SelectedItems.Count > 0;
            //find if selection is solid
            var selectedIndex = new List<int>(this.columnsListView.SelectedIndices.Cast<int>());
            // Selected indices are distinct, so the run is solid when Max - Min + 1 equals the
            // count. For 2,3,4 the span is 3; for 1,2,5 it is 5 against a count of 3.
            bool solidSelection = selectedIndex.Count > 0 && (selectedIndex.Max() - selectedIndex.Min() + 1 == selectedIndex.Count);
            // The selected count is tested before Items[0] is read, so an empty list never reaches
            // the index.
            this.upBtn.Enabled = solidSelection && selected && (this.columnsListView.SelectedItems.IndexOf(this.columnsListView.Items[0]) == -1);
            this.downBtn.Enabled = solidSelection && selected && (this.columnsListView.SelectedItems.IndexOf(this.columnsListView.Items[this.columnsListView.Items.Count-1]) == -1);
            this.ResumeLayout();
        }

        /// <summary>Eventhandler for up columns button on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onColumnsUpBtn(object sender, EventArgs e)
        {
            this.moveColumnsSelection(false);
        }

        /// <summary>Eventhandler for down columns button on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onColumnsDownBtn(object sender, EventArgs e)
        {
            this.moveColumnsSelection(true);
        }

        /// <summary>Eventhandler for predefined color label on double click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onSysColorsLabelMouseDoubleClick(object sender, MouseEventArgs e)
        {
            var colorDlg = new ColorDialog();
            // Only the five color labels are wired to this handler, so sender is always a Label.
            colorDlg.Color = (sender as Label).BackColor;
            if (colorDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                (sender as Label).BackColor = colorDlg.Color;
            }
        }
        
        /// <summary>Eventhandler for load button on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onLoadBtn(object sender, EventArgs e)
        {
            var fileDlg = new OpenFileDialog();
            fileDlg.Filter = Resources.SystemFilterFileTypes;

            if (fileDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            List<CompareFilter> filters;
            List<string> columns;
            PredefColorsConfig predefColors;
            string errorMsg;
            // On failure only the error is shown, and the form is left unchanged.
            if (!Utils.TryLoadFilters(fileDlg.FileName, out filters, out columns, out predefColors, out errorMsg))
            {
                MessageBox.Show(errorMsg, Resources.SystemUnableToLoadFilters, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Nothing is applied until the user picks the load modes. Cancelling here keeps the
            // current lists and colors.
            var loadMode = new LoadSettingsForm(filters.Count, columns.Count);
            if (loadMode.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            initSettings(filters, 
                         columns,
                         predefColors,
                         loadMode.FiltersMode,
                         loadMode.ColumnsMode, 
                         loadMode.PredefColorsMode);
        }

        /// <summary>Eventhandler for save button on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onSaveBtn(object sender, EventArgs e)
        {
            var saveTypeForm = new FilterSaveModeForm(_port, _id);
            if (saveTypeForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var fileDlg = new SaveFileDialog();
            fileDlg.Filter = Resources.SystemFilterFileTypes;
            // The suggested name is used only when it is not blank. Otherwise the dialog opens
            // with no name filled in.
            if (!string.IsNullOrWhiteSpace(saveTypeForm.ExpectedFileName))
            {
                fileDlg.FileName = saveTypeForm.ExpectedFileName;
            }
            if (fileDlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                // Saves what is on the form now, including edits not yet applied, not the Result
                // properties.
                string content = XMLHelper.PackSettings(this.getFilters(), this.getColumns(), this.getPredefinedColorsConfig());
                System.IO.File.WriteAllText(fileDlg.FileName, content);
            }
            catch (Exception ex)
            {
                // Packing and writing failures both end here, and the settings form stays open.
                MessageBox.Show(ex.ToString(), Resources.SystemUnableToSaveFilters, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>Gets the columns list.</summary>
        /// <returns>Columns list.</returns>
        private List<string> getColumns()
        {
            var columns = new List<string>();
            foreach (ListViewItem item in this.columnsListView.Items)
            {
                columns.Add(item.Text);
            }
            return columns;
        }

        /// <summary>Gets the filters list.</summary>
        /// <returns>Filters list.</returns>
        private List<CompareFilter> getFilters()
        {
            var filters = new List<CompareFilter>();
            foreach (FilterListItem item in this.filtersListView.Items)
            {
                filters.Add(item.Filter);
            }
            return filters;
        }

        /// <summary>Gets the predefined colors configuration.</summary>
        /// <returns>Predefined colors configuration.</returns>
        private PredefColorsConfig getPredefinedColorsConfig()
        {
            return new PredefColorsConfig(
                this.sysColorsInitSetParamsLabel.BackColor,
                this.sysColorsCoreCrUpdDelLabel.BackColor,
                this.sysColorsDynamicLabel.BackColor,
                this.sysColorsCoreSetStateLabel.BackColor,
                this.sysColorsDefaultLabel.BackColor);
        }

        /// <summary>Eventhandler for apply button on click.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameter.</param>
        private void onApply(object sender, EventArgs e)
        {
            // Callers read these after an OK result. Closing any other way leaves them null.
            this.ResultFilters = this.getFilters();
            this.ResultColumns = this.getColumns();
            this.ColorsConfig = this.getPredefinedColorsConfig();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
