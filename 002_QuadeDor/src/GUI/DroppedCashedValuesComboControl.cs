/*
 * Provides a drop-down picker for one string value. It is built with a current value, a list of
 * known values and an IWindowsFormsEditorService, and it shows a filter box, a list that begins
 * with a "not set" row, and a button for entering a value that is not in the list. Typing rebuilds
 * the list from the known values, and the arrow keys move the selection. Enter, a row click or the
 * add button sets Result, and the last two also close the drop-down through the service. Every
 * selection made by code is wrapped in _preventReturnFlag, so the list's selection handler does
 * not take it for a user choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Linq;
using JaldeRen;
using QuadeDor.account_manager_run.Properties;
using AM.GUI.Theme;

namespace QuadeDor.GUI
{
    internal class DroppedCashedValuesComboControl : UserControl
    {
        #region Отображение

        /// <summary>
        /// Флаг того что фильтр был уже изменен.
        /// </summary>
        private bool _filterChanged;

        /// <summary>
        /// Флаг того что переход по списку нужно проигнорировать.
        /// </summary>
        private bool _preventReturnFlag;

        /// <summary>
        /// Value that Enter falls back to when no row is selected. It starts as the value passed
        /// in, but the filter handler replaces it with the first matching value whenever it selects
        /// row 1.
        /// </summary>
        private string _initialValue;

        /// <summary>
        /// Copy of the known values; every filter pass starts again from this list, so narrowing
        /// the filter never loses values.
        /// </summary>
        private List<string> _possibleValues;

        /// <summary>
        /// Used only to close the drop-down after a row click or the add button.
        /// </summary>
        private IWindowsFormsEditorService _service;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TextBox filterText;
        private ListView resultsList;
        private ColumnHeader commonColumn;
        private Button addValueButton;

        /// <summary>
        /// Перескроллить комбобокс на текущее значение.
        /// </summary>
        /// <param name="value"></param>
        private void selectItemInListByValue(string value) 
        {
            // Stops at the first row whose value equals the given one; if none matches, the
            // selection is left unchanged.
            foreach (ListValueItem item in resultsList.Items)
                if (item.ItemValue == value)
                {
                    item.Selected = true;
                    item.EnsureVisible();
                    break;
                }
        }

        #endregion

        /// <summary>
        /// Получить результат.
        /// </summary>
        internal string Result { get; private set; }

        /// <summary>
        /// Create new dropped control.
        /// </summary>
        internal DroppedCashedValuesComboControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Create new dropped control.
        /// </summary>
        internal DroppedCashedValuesComboControl(string value, IEnumerable<string> cashedValues, IWindowsFormsEditorService service) 
        {
            _service = service;
            // The designer code sets the placeholder text before the TextChanged handler is
            // attached, so no filtering runs during construction.
            InitializeComponent();

            // Поставим DoubleBuffered
            JaldeRen.GUIHelper.SetListViewDoubleBuffered(resultsList);

            // Выпадающий список не должен содержать заголовков
            resultsList.Columns[0].Width = Width - SystemInformation.VerticalScrollBarWidth;

            // Фильтр не был изменен пользователем
            _filterChanged = false;
            _initialValue = value;
            // Result starts as the incoming value and changes only when one of the handlers below
            // sets it.
            Result = value;
            _possibleValues = new List<string>(cashedValues);

            // Устанавливаем флаг того что первый переход по списку и записи в объект Result глушить не нужно
            _preventReturnFlag = true;

            // 1 - добавляем опцию не выбрано (пустая строка)
            resultsList.Items.Add(new ListValueItem(string.Empty, Resources.DroppedControlValueNotSet));

            // 2 - перебрать все варианты значений
            resultsList.Items.AddRange(_possibleValues.Select(v => new ListValueItem(v)).ToArray());

            // Выбрать требуемое значение
            selectItemInListByValue(_initialValue);

            // Больше не нужно
            _preventReturnFlag = false;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter in the filter box takes the selected row's value, or the initial value if none
            // is selected, as the preview handler does. Returning false lets the key go on to
            // normal handling.
            if (keyData == Keys.Enter && msg.HWnd == filterText.Handle)
            {
                Result = resultsList.SelectedItems.Count != 0 ? ((ListValueItem)resultsList.SelectedItems[0]).ItemValue : _initialValue;
                return false;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Изменим ширину колонок
            Utils.ResizeListColumsProperly(resultsList, false);
        }

        #region Обработчики событий

        #region Список значений

        /// <summary>
        /// Rebuilds the list on every change of the filter text. For example, with known values
        /// Alpha and Beta, typing Be gives the rows [not set, Beta], selects Beta and makes it the
        /// Enter fallback. Clearing the text lists both values again and reselects the fallback if
        /// it is among them.
        /// </summary>
        private void onFilterTextChanged(object sender, EventArgs e)
        {
            // При отмене только удаляем текст
            if (!_filterChanged)
            {
                // While _filterChanged is false, the box still held the placeholder. The typed
                // text is saved, resetFilter clears the box and sets the normal style, and the
                // text is put back with the caret at its end.
                string text = filterText.Text;
                resetFilter();
                filterText.Text = text;
                filterText.Select(text.Length, 0);
            }

            // Фильтруем варианты значений
            var filtered = string.IsNullOrWhiteSpace(filterText.Text) ?
                _possibleValues : 
                _possibleValues.Where(v => v.StartsWithNoCase(filterText.Text));

            // Заполним список вариантов выбора
            var newList = new List<string>(filtered);

            // Начать изменение списка вариантов
            resultsList.BeginUpdate();

            // 1 - очистить предыдущее
            resultsList.Items.Clear();

            // 2 - добавляем опцию не выбрано (пустая строка)
            resultsList.Items.Add(new ListValueItem(string.Empty, Resources.DroppedControlValueNotSet));

            // 3 - добавить фильтрованные варианты
            resultsList.Items.AddRange(newList.Select(v => new ListValueItem(v)).ToArray());

            // Определим исходя из фильтра нужно ли включить кнопку добавления нового значения
            bool needToLockAddButton = !string.IsNullOrWhiteSpace(filterText.Text) && !_possibleValues.Any(v => v.CompareNoCase(filterText.Text));
            // The add button is enabled and shows its icon only when the filter is not blank and
            // CompareNoCase matches no known value; otherwise it is grey and disabled.
            addValueButton.BackgroundImage = needToLockAddButton ? Resources.misc_add : null;
            addValueButton.BackColor = needToLockAddButton ? SystemColors.ButtonFace : Color.DarkGray;
            addValueButton.Enabled = needToLockAddButton;

            // Выбрать первый вариант со страховкой
            if (newList.Count > 0)
            {
                // Устанавливаем флаг того что первый переход по списку и записи в объект Result глушить не нужно
                _preventReturnFlag = true;

                // Выбираем ассоциированное с исходным значением значение в списке
                if (string.IsNullOrWhiteSpace(filterText.Text) && newList.Contains(_initialValue))
                    selectItemInListByValue(_initialValue);
                else
                { 
                    // Index 0 is the "not set" row, so index 1 is the first filtered value, and it
                    // also becomes the Enter fallback. With an empty filter, this branch runs when
                    // the fallback is not among the values. When nothing matches, the whole block
                    // is skipped and only the unselected "not set" row remains.
                    resultsList.Items[1].Selected = true;
                    _initialValue = ((ListValueItem)resultsList.Items[1]).ItemValue;
                }

                // Больше не нужно
                _preventReturnFlag = false;
            }

            // Изменим ширину колонок
            Utils.ResizeListColumsProperly(resultsList, false);

            // Конец изменения списка вариантов
            resultsList.EndUpdate();
        }

        /// <summary>
        /// Runs its body once: it empties the box, switches from the grey italic placeholder look
        /// to black regular text and sets _filterChanged, so later calls do nothing.
        /// </summary>
        private void resetFilter()
        {
            if (!_filterChanged)
            {
                // Отчищаем текст фильтра
                filterText.Text = string.Empty;
                filterText.ForeColor = Color.Black;
                filterText.Font = new Font(filterText.Font, FontStyle.Regular);

                // Больше не работаем в первом режиме
                _filterChanged = true;
            }
        }

        /// <summary>
        /// Обработчик события нажатия клавиши мышью в поле фильтра.
        /// </summary>
        /// <param name="sender">Объект генератор события.</param>
        /// <param name="e">Список аргументов события.</param>
        private void onFilterTextMouseDown(object sender, MouseEventArgs e)
        {
            resetFilter();
        }

        private void onFilterTextKeyDown(object sender, KeyEventArgs e)
        {
            // Работает ли стрелка вверх или вниз
            if (e.KeyValue == (int)Keys.Down || e.KeyValue == (int)Keys.Up)
            {
                // Up and Down are always marked handled so the caret in the box does not move,
                // even when there is nothing to move to, such as only the "not set" row or no
                // selected row.
                e.Handled = true;
                if (resultsList.Items.Count <= 1 || resultsList.SelectedItems.Count != 1)
                    return;

                int current = resultsList.SelectedIndices[0];

                // Игнорировать переход по списку
                _preventReturnFlag = true;

                // Переход вниз
                if (e.KeyValue == (int)Keys.Down && current < resultsList.Items.Count - 1)
                {
                    // Down stops at the last row and Up stops at row 0, the "not set" row. The
                    // flag keeps these changes from setting Result and closing the drop-down.
                    resultsList.SelectedItems.Clear();
                    resultsList.Items[++current].Selected = true;
                    resultsList.SelectedItems[0].EnsureVisible();
                }
                // Переход вверх
                else if (e.KeyValue == (int)Keys.Up && current > 0)
                {
                    resultsList.SelectedItems.Clear();
                    resultsList.Items[--current].Selected = true;
                    resultsList.SelectedItems[0].EnsureVisible();
                }

                // Больше не нужно
                _preventReturnFlag = false;
            }
        }

        /// <summary>
        /// Обработчик события нажатия клавиши в поле фильтра.
        /// </summary>
        /// <param name="sender">Объект генератор события.</param>
        /// <param name="e">Список аргументов события.</param>
        private void onFilterTextPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Enter)
            {
                Result = resultsList.SelectedItems.Count == 1 ?
                    ((ListValueItem)resultsList.SelectedItems[0]).ItemValue :
                    _initialValue;
            }
        }
        
        private void onResultsListItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Any selection change not made by code counts as the user's choice: the row's value
            // becomes Result and the drop-down closes at once.
            if (!_preventReturnFlag && e.Item != null)
            {
                Result = ((ListValueItem)e.Item).ItemValue;
                _service.CloseDropDown();
            }
        }

        #endregion

        private void onAddValueButtonClick(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(filterText.Text))
            {
                // The raw filter text becomes Result even though no known value matches it.
                Result = filterText.Text;
                _service.CloseDropDown();
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a two-by-two table: the filter box and a 20-pixel add button share a 20-pixel
        /// top row, and the header-less, single-selection list spans both columns below them.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.filterText = new TextBox();
            this.resultsList = new ColorizedListView();
            this.commonColumn = new ColumnHeader();
            this.addValueButton = new ColorizedButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.filterText, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.resultsList, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.addValueButton, 1, 0);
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
            this.filterText.Size = new Size(204, 20);
            this.filterText.TabIndex = 0;
            this.filterText.Text = Resources.DroppedFilterDefault;
            this.filterText.TextChanged += new EventHandler(this.onFilterTextChanged);
            this.filterText.KeyDown += new KeyEventHandler(this.onFilterTextKeyDown);
            this.filterText.MouseDown += new MouseEventHandler(this.onFilterTextMouseDown);
            this.filterText.PreviewKeyDown += new PreviewKeyDownEventHandler(this.onFilterTextPreviewKeyDown);
            // 
            // resultsList
            // 
            this.resultsList.BorderStyle = BorderStyle.None;
            this.resultsList.Columns.AddRange(new ColumnHeader[] {
                this.commonColumn});
            this.tableLayoutPanel1.SetColumnSpan(this.resultsList, 2);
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
            // addValueButton
            // 
            this.addValueButton.BackgroundImageLayout = ImageLayout.Center;
            this.addValueButton.Dock = DockStyle.Fill;
            this.addValueButton.Enabled = false;
            this.addValueButton.FlatStyle = FlatStyle.Flat;
            this.addValueButton.Location = new Point(204, 0);
            this.addValueButton.Margin = new Padding(0);
            this.addValueButton.Name = "addValueButton";
            this.addValueButton.Size = new Size(20, 20);
            this.addValueButton.TabIndex = 2;
            this.addValueButton.UseVisualStyleBackColor = true;
            this.addValueButton.Click += new EventHandler(this.onAddValueButtonClick);
            // 
            // DroppedCashedValuesComboControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DroppedCashedValuesComboControl";
            this.Size = new Size(224, 189);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
