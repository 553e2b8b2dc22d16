/*
 * Provides a drop-down list for picking one of a fixed set of string values, with a filter box
 * above the list. The constructor fills the list and selects the current value. Typing in the box
 * narrows the list, and the Up and Down keys move the selection. Clicking an item, or pressing
 * Enter, sets Result; a click also closes the drop-down through the editor service. The
 * _preventReturnFlag field marks selection changes made by code, so those changes do not commit a
 * value. The _filterChanged field tracks whether the gray placeholder text has been cleared yet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JaldeRen;
using System.ComponentModel;

namespace QuadeDor.GUI {
    internal class DroppedValuesComboControl : UserControl {
        /// <summary>
        /// Stays false while the placeholder is shown; resetFilter sets it to true once, and it
        /// never goes back to false.
        /// </summary>
        private bool _filterChanged;
        /// <summary>
        /// While true, selection changes come from code, so onResultsListItemSelectionChanged must
        /// neither set Result nor close the drop-down.
        /// </summary>
        private bool _preventReturnFlag = false;
        /// <summary>
        /// Reselected when the filter is emptied, and used as the Enter fallback; a non-empty
        /// filter that matches something replaces it with the first match.
        /// </summary>
        private string _initialValue;
        private List<string> _possibleValues;
        private IWindowsFormsEditorService _service;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TextBox filterText;
        private ListView resultsList;
        private ColumnHeader commonColumn;
        internal string Result { get; private set; }
        
        internal DroppedValuesComboControl() {
            InitializeComponent();
        }

        private void selectItemInListByValue(string value) {
            foreach (ListValueItem item in resultsList.Items) {
                if (item.ItemValue == value) {
                    item.Selected = true;
                    item.EnsureVisible();

                    return;
                }
            }
        }

        internal DroppedValuesComboControl(string value, object[] possibleValues, IWindowsFormsEditorService service) {
            _service = service;
            InitializeComponent();
            JaldeRen.GUIHelper.SetListViewDoubleBuffered(resultsList);

            // Narrows the single column by the scroll bar width so that it fits beside a vertical
            // scroll bar.
            resultsList.Columns[0].Width = this.Width - SystemInformation.VerticalScrollBarWidth;
            _filterChanged = false;
            _initialValue = value;
            Result = value;
            // Cast<string> throws if any element is not a string.
            _possibleValues = new List<string>(possibleValues.Cast<string>());

            // Selecting the initial value raises ItemSelectionChanged, which would otherwise
            // commit that value and close the drop-down at once.
            _preventReturnFlag = true;
            resultsList.Items.AddRange(_possibleValues.Select(v => new ListValueItem(v)).ToArray());
            selectItemInListByValue(_initialValue);

            _preventReturnFlag = false;
        }

        /// <summary>
        /// When Return is pressed in the filter box, Result takes the selected item. The key is
        /// reported as handled only when nothing is selected; otherwise normal Return handling goes
        /// on.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if (keyData == Keys.Return && msg.HWnd == filterText.Handle) {
                if (resultsList.SelectedItems.Count != 0) {
                    Result = ((ListValueItem)resultsList.SelectedItems[0]).ItemValue;
                }

                return resultsList.SelectedItems.Count == 0;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void onFilterTextChanged(object sender, EventArgs e) {
            if (!_filterChanged) {
                var cachedText = filterText.Text;

                // The first real edit clears the placeholder. The typed text is then put back, and
                // the caret is placed at its end.
                resetFilter();
                
                filterText.Text = cachedText;
                filterText.Select(cachedText.Length, 0);
            }

            // A filter that is empty or only whitespace shows every value.
            var filtered = new List<string>(string.IsNullOrWhiteSpace(filterText.Text) ? _possibleValues : _possibleValues.Where(v => v.ContainsNoCase(filterText.Text)));
            resultsList.BeginUpdate();
            resultsList.Items.Clear();
            resultsList.Items.AddRange(filtered.Select(v => new ListValueItem(v)).ToArray());
            
            if (filtered.Count > 0) {
                _preventReturnFlag = true;
                // With no filter, the initial value is selected again. Otherwise the first match
                // is selected and becomes the new fallback. For example, with the values "Alpha"
                // and "Beta" and the filter "et", only "Beta" is listed, it is selected, and
                // _initialValue becomes "Beta".
                if (string.IsNullOrWhiteSpace(filterText.Text) && filtered.Contains(_initialValue)) {
                    selectItemInListByValue(_initialValue);
                } else {
                    resultsList.Items[0].Selected = true;
                    _initialValue = ((ListValueItem)resultsList.Items[0]).ItemValue;
                }

                _preventReturnFlag = false;
            }

            Utils.ResizeListColumsProperly(resultsList, false);
            resultsList.EndUpdate();
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            Utils.ResizeListColumsProperly(resultsList, false);
        }

        /// <summary>
        /// Runs its body only once: it clears the placeholder and switches the box to black regular
        /// text.
        /// </summary>
        private void resetFilter() {
            if (!_filterChanged) {
                filterText.Text = string.Empty;
                filterText.ForeColor = Color.Black;
                filterText.Font = new Font(filterText.Font, FontStyle.Regular);
                
                _filterChanged = true;
            }
        }

        private void onFilterTextMouseDown(object sender, MouseEventArgs e) {
            resetFilter();
        }

        private void onFilterTextKeyDown(object sender, KeyEventArgs e) {
            if (e.KeyValue == (int)Keys.Down ||
                e.KeyValue == (int)Keys.Up) {

                // Marked as handled so that the text box ignores the arrow keys; they move the
                // list selection instead, without wrapping at either end.
                e.Handled = true;

                // There is nothing to move through with zero or one items, or without exactly one
                // selected item.
                if (resultsList.Items.Count <= 1 || resultsList.SelectedItems.Count != 1) {
                    return;
                }

                var selected = resultsList.SelectedIndices[0];

                _preventReturnFlag = true;
                if (e.KeyValue == (int)Keys.Down && selected < resultsList.Items.Count - 1) {
                    resultsList.SelectedItems.Clear();
                    resultsList.Items[++selected].Selected = true;
                    resultsList.SelectedItems[0].EnsureVisible();
                } else if (e.KeyValue == (int)Keys.Up && selected > 0) {
                    resultsList.SelectedItems.Clear();
                    resultsList.Items[--selected].Selected = true;
                    resultsList.SelectedItems[0].EnsureVisible();
                }
                _preventReturnFlag = false;
            }
        }

        private void onFilterTextPreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            if (e.KeyValue == (int)Keys.Enter) {
                // Takes the single selected item, or falls back to _initialValue when there is
                // none.
                Result = (resultsList.SelectedItems.Count == 1) ? ((ListValueItem)resultsList.SelectedItems[0]).ItemValue : _initialValue;
            }
        }

        private void onResultsListItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
            if (_preventReturnFlag) {
                return;
            }

            // Reached only for selections the user makes, because code-made changes return early
            // above.
            if (e.Item != null) {
                Result = ((ListValueItem)e.Item).ItemValue;
                _service.CloseDropDown();
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 20-pixel filter row above a list that fills the rest. The list has one
        /// headerless column and allows one selection at a time; the filter box starts with gray
        /// italic placeholder text.
        /// </summary>
        private void InitializeComponent() {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.filterText = new TextBox();
            this.resultsList = new AM.GUI.Theme.ColorizedListView();
            this.commonColumn = new ColumnHeader();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.filterText, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.resultsList, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(224, 189);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // filterText
            // 
            this.filterText.BorderStyle = BorderStyle.FixedSingle;
            this.filterText.Dock = DockStyle.Fill;
            this.filterText.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(204)));
            this.filterText.ForeColor = Color.Gray;
            this.filterText.Location = new Point(0, 0);
            this.filterText.Margin = new Padding(0);
            this.filterText.Name = "filterText";
            this.filterText.Size = new Size(224, 20);
            this.filterText.TabIndex = 0;
            this.filterText.Text = QuadeDor.account_manager_run.Properties.Resources.DroppedFilterDefault;
            this.filterText.TextChanged += new EventHandler(this.onFilterTextChanged);
            this.filterText.KeyDown += new KeyEventHandler(this.onFilterTextKeyDown);
            this.filterText.MouseDown += new MouseEventHandler(this.onFilterTextMouseDown);
            this.filterText.PreviewKeyDown += new PreviewKeyDownEventHandler(this.onFilterTextPreviewKeyDown);
            // 
            // resultsList
            // 
            this.resultsList.BorderStyle = BorderStyle.None;
            this.resultsList.Columns.AddRange(new ColumnHeader[] { this.commonColumn });
            this.resultsList.Dock = DockStyle.Fill;
            this.resultsList.FullRowSelect = true;
            this.resultsList.GridLines = true;
            this.resultsList.HeaderStyle = ColumnHeaderStyle.None;
            this.resultsList.HideSelection = false;
            this.resultsList.Location = new Point(0, 20);
            this.resultsList.Margin = new Padding(0);
            this.resultsList.MultiSelect = false;
            this.resultsList.Name = "resultsList";
            this.resultsList.Size = new Size(224, 169);
            this.resultsList.TabIndex = 1;
            this.resultsList.UseCompatibleStateImageBehavior = false;
            this.resultsList.View = View.Details;
            this.resultsList.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.onResultsListItemSelectionChanged);
            // 
            // DroppedValuesComboControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DroppedValuesComboControl";
            this.Size = new Size(224, 189);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
