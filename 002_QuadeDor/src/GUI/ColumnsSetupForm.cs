/*
 * Lets the user choose and order the columns shown on the main form by moving field descriptors
 * between two source lists and an ordered result list. The source lists hold standard person
 * fields and custom storage fields, both filtered by access rights. Each list item records which
 * source list it belongs to, so removing it from the result sends it back there. Selection
 * handlers enable the buttons, and the up/down move sets _resultListManualChange so its own
 * re-selection does not re-run that logic. OK copies the result list into ResultDescriptors, and
 * Escape cancels without setting it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AM.GUI.Theme;


namespace QuadeDor.GUI
    {
    /// <summary>
    /// Класс формы выбора колонок для отображения на главной форме.
    /// </summary>
    internal class ColumnsSetupForm : ColorizedForm
        {
        #region Data members

        /// <summary>
        /// <b>true</b>, если идёт программное изменение списка полей. 
        /// Используется для того, чтобы избежать циклов.
        /// </summary>
        private bool _resultListManualChange;

        #endregion

        #region Public properties

        /// <summary>
        /// Результирующие дескрипторы.
        /// </summary>
        internal List<CustomFieldDescriptor> ResultDescriptors { get; private set; }

        #endregion

        #region Construction

        /// <summary>
        /// Конструктор с параметрами по умолчанию.
        /// </summary>
        internal ColumnsSetupForm()
            {
            // Leaves all three lists empty; only the parameterized constructor fills them.
            InitializeComponent();
            } // constructor

        /// <summary>
        /// Конструктор с параметрами.
        /// </summary>
        /// <param name="visibleDescriptors">Текущие видимые дескрипторы для инициализации 
        /// списка результирующих полей.</param>
        internal ColumnsSetupForm (IEnumerable<CustomFieldDescriptor> visibleDescriptors)
            {
            InitializeComponent();
            
            // Ничего не надо менять, если нет видимых полей.
            if (visibleDescriptors == null)
                return;

            // Определим скрытые поля.
            // По сотруднику.
            var root = CoreSingleton.Get().Root;
            // Standard person fields, minus those hidden by the current rights. The result is put
            // in a list because it is searched again for every visible descriptor below.
            var pCroppedDescriptors = new List<CustomFieldDescriptor>
                (   CoreUtils.GetCroppedStdPersonFieldDescriptors().Where (cfd => !root.IsFieldHiddenByRights (cfd)));

            // Хранилище нам даст все определения нестандартных полей, поэтому ошибки быть не может.
            var customPDescriptors = CoreSingleton.Get().Storage.CustomPersonFieldDescriptors.Where (cfd => !root.IsFieldHiddenByRights (cfd)).ToList();
            
            // Except relies on CustomFieldDescriptor equality and also drops duplicates, so fields
            // that are already visible stay out of the source list. The list is Sorted, so the
            // order of insertion does not matter.
            commonFieldsList.Items.AddRange
            (
                pCroppedDescriptors.Except (visibleDescriptors).Select
                    (
                        d => new DescriptorListItem (d, false)
                    ).ToArray()
            );

            // Custom fields are tagged as extra so that removing them from the result later sends
            // them back to extraFieldsList and not to commonFieldsList.
            extraFieldsList.Items.AddRange
            (
                customPDescriptors.Except (visibleDescriptors).Select
                    (
                        d => new DescriptorListItem (d, true)
                    ).ToArray()
            );

            // Заполняем список выбранных полей согласно переданному списку.
            foreach (var fieldDescriptor in visibleDescriptors)
                {
                // Visible descriptors that match neither filtered list, such as fields hidden by
                // rights, are dropped without notice. The rest keep the caller's order, which
                // becomes the column order.
                if (pCroppedDescriptors.Contains (fieldDescriptor))
                    resultsFieldsList.Items.Add (new DescriptorListItem (fieldDescriptor, false));
                else
                    if (customPDescriptors.Contains (fieldDescriptor))
                        resultsFieldsList.Items.Add (new DescriptorListItem (fieldDescriptor, true));
                } // foreach
            } // constructor
        
        #endregion

        #region message cracking

        /// <summary>
        /// перемещает выделенные результирующие поля на указанную позицию.
        /// </summary>
        /// <param name="isIncrement">если <b>true</b>, то перемещаем на 1 вниз, иначе
        /// перемещаем на 1 вверх.</param>
        private void moveSelectedResults (bool isIncrement)
            {
            // Assumes a contiguous selection, which the button enabling ensures: removing at the
            // lowest selected index Count times removes exactly the selected run. Example: A B C D
            // E F with C D E selected (2..4) becomes A B F. Moving down sets startIndex to 3, and
            // reinserting gives A B F C D E. Moving up sets it to 1 and gives A C D E B F.
            resultsFieldsList.BeginUpdate();

            // Включили программное изменение.
            _resultListManualChange = true;

            // The items are captured before removal because removing them also drops them from
            // SelectedItems.
            var selectedItems = resultsFieldsList.SelectedItems.Cast<DescriptorListItem>().ToList();
            // Min throws on an empty selection, so this is only reached while something is
            // selected.
            int startIndex = resultsFieldsList.SelectedIndices.Cast<int>().Min();

            // Сначала удаляем с исходного места.
            Enumerable.Repeat (0, resultsFieldsList.SelectedIndices.Count).ToList ()
                .ForEach
                    (
                        i =>
                        {
                            resultsFieldsList.Items.RemoveAt (startIndex);
                        }
                    );

            // Смещаем позицию стартовой точки
            startIndex += isIncrement ? 1 : -1;
            
            // Потом добавляем на новое место по одному (иначе они все аккумулируются
            // в одном месте).
            selectedItems.ForEach
                (
                    i =>
                    {
                        resultsFieldsList.Items.Insert (startIndex++, i);
                        // SetSelected raises SelectedIndexChanged, and the flag set above makes
                        // the handler return early on each of these calls.
                        resultsFieldsList.SetSelected (startIndex - 1, true);
                    }
                );

            // Выключили программное изменение.
            _resultListManualChange = false;

            resultsFieldsList.EndUpdate();

            // Runs the selection handler once after the flag is cleared, so the up/down buttons
            // reflect the new position; for example, Down turns off once the run reaches the last
            // item.
            onResultsFieldsListSelectionChanged (this, new System.EventArgs());
            } // moveResults
        
        /// <summary>
        /// обработчик события изменения выделения в списке исходных полей.
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">параметры</param>
        private void onSourceFieldsListSelectionChanged (object sender, System.EventArgs e)
            {
            // Add is enabled when either source list has a selection, because its handler takes
            // items from both lists in one click.
            moveToResultsButton.Enabled = commonFieldsList.SelectedItems.Count > 0 || 
                                   extraFieldsList.SelectedItems.Count > 0;
            } // onSourceFieldsListSelectionChanged

        /// <summary>
        /// обработчик события изменения выделения в списке результирующих полей.
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">параметры</param>
        private void onResultsFieldsListSelectionChanged (object sender, System.EventArgs e)
            {
            // Skips the update while moveSelectedResults is re-selecting items, since the partial
            // selection would give wrong button states; that method calls this handler itself when
            // it is done.
            if (_resultListManualChange)
                {
                return;
                }

            SuspendLayout();

            var hasSelection = resultsFieldsList.SelectedItems.Count > 0;
            // Compares the number of selected indices with the length of the run from the lowest
            // to the highest selected index; for indices 2, 3, 4 both sides are 3. The Count check
            // comes first, so Max and Min never see an empty sequence.
            var hasContiguousSelection = resultsFieldsList.SelectedIndices.Count > 0
                                         && resultsFieldsList.SelectedIndices.Cast<int>().Max()
                                            - resultsFieldsList.SelectedIndices.Cast<int>().Min() + 1 ==
                                            resultsFieldsList.SelectedIndices.Count;
            // True when the selection is one run and does not include the first item, so there is
            // room to move up; this value enables the Up button.
            var hasTopFieldSelected = hasContiguousSelection &&
                                      hasSelection && resultsFieldsList.SelectedItems.IndexOf
                                    (
                                      resultsFieldsList.Items [0]
                                    ) == -1;
            // True when the run does not include the last item, and this enables Down. Example:
            // with 6 items and indices 2..4 selected, both values are true; with 0..1 selected,
            // only Down is enabled.
            var hasBottomFieldSelected = hasContiguousSelection && hasSelection &&
                                         resultsFieldsList.SelectedItems.IndexOf
                                         (
                                            resultsFieldsList.Items [ resultsFieldsList.Items.Count - 1 ]
                                         ) == -1;

            // Removal works on any selection and does not need it to be contiguous, unlike the
            // moves.
            moveToSourceButton.Enabled = hasSelection;

            moveResultsUpButton.Enabled = hasTopFieldSelected;
            moveResultsDownButton.Enabled = hasBottomFieldSelected;

            ResumeLayout();
            } // onResultsFieldsListSelectionChanged

        /// <summary>
        /// обработчик события нажатия кнопки "переместить вниз".
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">параметры</param>
        private void onMoveResultsDownButton(object sender, System.EventArgs e)
            {
            moveSelectedResults (true);
            } // onMoveResultsDownButton

        /// <summary>
        /// обработчик события нажатия кнопки "переместить вверх".
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">параметры</param>
        private void onMoveResultsUpButton(object sender, System.EventArgs e)
            {
            moveSelectedResults (false);
            } // onMoveResultsUpButton

        /// <summary>
        /// обработчик события нажатия кнопки "убрать из отобажаемых полей".
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">аргументы</param>
        private void onMoveToSourceButton(object sender, System.EventArgs e)
            {
            // All three lists are held from redrawing while items move between them, and are
            // released together at the end.
            resultsFieldsList.BeginUpdate();
            commonFieldsList.BeginUpdate();
            extraFieldsList.BeginUpdate();

            // Здесь временно храним выбранные результирующие поля.
            var toDeleteItems = new List<DescriptorListItem>();

            // The selection is copied first because the loops below change the Items collections.
            // Each item then returns to the source list named by its IsExtraField flag.
            foreach(DescriptorListItem item in resultsFieldsList.SelectedItems)
                {
                toDeleteItems.Add (item);
                } // foreach

            // Сначала перемещаем дополнительные поля.
            extraFieldsList.Items.AddRange ( toDeleteItems.Where 
                (
                    d => d.IsExtraField).ToArray()
                );

            // Потом стандартные.
            commonFieldsList.Items.AddRange ( toDeleteItems.Where 
                (
                    d => !d.IsExtraField).ToArray()
                );

            // удаляем выделенные из результирующего списка
            toDeleteItems.ForEach (i => resultsFieldsList.Items.Remove (i));

            extraFieldsList.EndUpdate();
            commonFieldsList.EndUpdate();
            resultsFieldsList.EndUpdate();
            } // onMoveToSourceButton

        /// <summary>
        /// обработчик события нажатия кнопки "добавить в отображаемые поля".
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">аргументы</param>
        private void onMoveToResultsButton (object sender, System.EventArgs e)
            {
            resultsFieldsList.BeginUpdate();
            commonFieldsList.BeginUpdate();
            extraFieldsList.BeginUpdate();

            // Начало с общих полей.

            // Здесь временно храним выбранные общие исходные поля.
            var toDeleteCommonItems = new List<DescriptorListItem>();

            // Common items are appended to the end of the result list first, then extra ones.
            // Within each group they keep the sorted order of their source list.
            foreach(DescriptorListItem item in commonFieldsList.SelectedItems)
                {
                toDeleteCommonItems.Add (item);
                } // foreach

            // Удаляем их из исходного списка.
            toDeleteCommonItems.ForEach (i => commonFieldsList.Items.Remove (i));

            // Копируем их во вновь созданные места списка.
            resultsFieldsList.Items.AddRange ( toDeleteCommonItems.ToArray() );

            // Теперь работаем с доп. полями.

            // Здесь временно храним выбранные дополнительные исходные поля.
            var toDeleteExtraItems = new List<DescriptorListItem>();

            foreach(DescriptorListItem item in extraFieldsList.SelectedItems)
                {
                toDeleteExtraItems.Add (item);
                } // foreach

            // Удаляем их из исходного списка.
            toDeleteExtraItems.ForEach (i => extraFieldsList.Items.Remove (i));

            // Копируем их во вновь созданные места списка.
            resultsFieldsList.Items.AddRange ( toDeleteExtraItems.ToArray() );

            // Освобождаемся от всего.
            extraFieldsList.EndUpdate();
            commonFieldsList.EndUpdate();
            resultsFieldsList.EndUpdate();
            } // onMoveToResultsButton

        /// <summary>
        /// обработчик события нажатия кнопки OK.
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">параметры</param>
        private void onOkButton (object sender, System.EventArgs e)
            {
            // A new list is built on each OK, in the result list's top-to-bottom order, which is
            // the chosen column order. It stays null if the form closes before OK is ever pressed.
            ResultDescriptors = new List<CustomFieldDescriptor>();

            foreach (DescriptorListItem item in resultsFieldsList.Items)
                {
                ResultDescriptors.Add (item.Descriptor);
                }

            // Setting DialogResult on a form shown with ShowDialog closes it.
            DialogResult = DialogResult.OK;
            } // onOkButton

        /// <summary>
        /// Переопределяем метод обработки нажатий для перехвата Esc (санкцонирование
        /// закрытия формы).
        /// </summary>
        /// <param name="msg">сообщение Windows.</param>
        /// <param name="keyData">информация о нажатой клавише.</param>
        /// <returns><b>true</b>, если нажатие было обработано, иначе <b>false</b>.</returns>
        protected override bool ProcessCmdKey (ref Message msg, Keys keyData)
            {
            // Escape is caught here, before the focused control receives it, and cancels the
            // dialog.
            if (keyData == Keys.Escape)
                {
                // Отменяем и управляем выходом.
                DialogResult = DialogResult.Cancel;
                Close();
                // True marks the key as handled, so it is not processed further.
                return true;
                } // if

            return base.ProcessCmdKey (ref msg, keyData);
            } // ProcessCmdKey

        #endregion

        #region Disposal

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if managed resources should be
        /// disposed; otherwise, <see langword="false"/>.</param>
        protected override void Dispose(bool disposing)
            {
            if (disposing)
                {
                // The null-conditional call skips disposal when components is null.
                components?.Dispose();
                }

            base.Dispose (disposing);
            } // Dispose

        #endregion

        #region UI builder
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
            {
            this.mainSplitter = new System.Windows.Forms.SplitContainer();
            this.sourceAndButtonsSplitter = new System.Windows.Forms.SplitContainer();
            this.sourceCommonAndExtraSplitter = new System.Windows.Forms.SplitContainer();
            this.commonFieldsList = new System.Windows.Forms.ListBox();
            this.extraFieldsList = new System.Windows.Forms.ListBox();
            this.buttonsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.moveToResultsButton = new AM.GUI.Theme.ColorizedButton();
            this.moveToSourceButton = new AM.GUI.Theme.ColorizedButton();
            this.moveResultsUpButton = new AM.GUI.Theme.ColorizedButton();
            this.moveResultsDownButton = new AM.GUI.Theme.ColorizedButton();
            this.resultsAndOkButtonSplitter = new System.Windows.Forms.SplitContainer();
            this.resultsFieldsList = new System.Windows.Forms.ListBox();
            this.okButton = new AM.GUI.Theme.ColorizedButton();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).BeginInit();
            this.mainSplitter.Panel1.SuspendLayout();
            this.mainSplitter.Panel2.SuspendLayout();
            this.mainSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sourceAndButtonsSplitter)).BeginInit();
            this.sourceAndButtonsSplitter.Panel1.SuspendLayout();
            this.sourceAndButtonsSplitter.Panel2.SuspendLayout();
            this.sourceAndButtonsSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sourceCommonAndExtraSplitter)).BeginInit();
            this.sourceCommonAndExtraSplitter.Panel1.SuspendLayout();
            this.sourceCommonAndExtraSplitter.Panel2.SuspendLayout();
            this.sourceCommonAndExtraSplitter.SuspendLayout();
            this.buttonsLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.resultsAndOkButtonSplitter)).BeginInit();
            this.resultsAndOkButtonSplitter.Panel1.SuspendLayout();
            this.resultsAndOkButtonSplitter.Panel2.SuspendLayout();
            this.resultsAndOkButtonSplitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainSplitter
            // 
            this.mainSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitter.Location = new System.Drawing.Point(0, 0);
            this.mainSplitter.Name = "mainSplitter";
            // 
            // mainSplitter.Panel1
            // 
            this.mainSplitter.Panel1.Controls.Add(this.sourceAndButtonsSplitter);
            this.mainSplitter.Panel1MinSize = 224;
            // 
            // mainSplitter.Panel2
            // 
            this.mainSplitter.Panel2.Controls.Add(this.resultsAndOkButtonSplitter);
            this.mainSplitter.Panel2MinSize = 196;
            this.mainSplitter.Size = new System.Drawing.Size(584, 442);
            this.mainSplitter.SplitterDistance = 308;
            this.mainSplitter.TabIndex = 0;
            // 
            // sourceAndButtonsSplitter
            // 
            this.sourceAndButtonsSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourceAndButtonsSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.sourceAndButtonsSplitter.IsSplitterFixed = true;
            this.sourceAndButtonsSplitter.Location = new System.Drawing.Point(0, 0);
            this.sourceAndButtonsSplitter.Name = "sourceAndButtonsSplitter";
            // 
            // sourceAndButtonsSplitter.Panel1
            // 
            this.sourceAndButtonsSplitter.Panel1.Controls.Add(this.sourceCommonAndExtraSplitter);
            this.sourceAndButtonsSplitter.Panel1MinSize = 180;
            // 
            // sourceAndButtonsSplitter.Panel2
            // 
            this.sourceAndButtonsSplitter.Panel2.Controls.Add(this.buttonsLayout);
            this.sourceAndButtonsSplitter.Panel2MinSize = 40;
            this.sourceAndButtonsSplitter.Size = new System.Drawing.Size(308, 442);
            this.sourceAndButtonsSplitter.SplitterDistance = 264;
            this.sourceAndButtonsSplitter.TabIndex = 0;
            // 
            // sourceCommonAndExtraSplitter
            // 
            this.sourceCommonAndExtraSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sourceCommonAndExtraSplitter.Location = new System.Drawing.Point(0, 0);
            this.sourceCommonAndExtraSplitter.Name = "sourceCommonAndExtraSplitter";
            this.sourceCommonAndExtraSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // sourceCommonAndExtraSplitter.Panel1
            // 
            this.sourceCommonAndExtraSplitter.Panel1.Controls.Add(this.commonFieldsList);
            this.sourceCommonAndExtraSplitter.Panel1MinSize = 79;
            // 
            // sourceCommonAndExtraSplitter.Panel2
            // 
            this.sourceCommonAndExtraSplitter.Panel2.Controls.Add(this.extraFieldsList);
            this.sourceCommonAndExtraSplitter.Panel2MinSize = 79;
            this.sourceCommonAndExtraSplitter.Size = new System.Drawing.Size(264, 442);
            this.sourceCommonAndExtraSplitter.SplitterDistance = 215;
            this.sourceCommonAndExtraSplitter.TabIndex = 0;
            // 
            // commonFieldsList
            // 
            this.commonFieldsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commonFieldsList.Location = new System.Drawing.Point(0, 0);
            this.commonFieldsList.Name = "commonFieldsList";
            this.commonFieldsList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.commonFieldsList.Size = new System.Drawing.Size(264, 215);
            this.commonFieldsList.Sorted = true;
            this.commonFieldsList.TabIndex = 0;
            this.commonFieldsList.SelectedIndexChanged += new System.EventHandler(this.onSourceFieldsListSelectionChanged);
            // 
            // extraFieldsList
            // 
            this.extraFieldsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.extraFieldsList.Location = new System.Drawing.Point(0, 0);
            this.extraFieldsList.Name = "extraFieldsList";
            this.extraFieldsList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.extraFieldsList.Size = new System.Drawing.Size(264, 223);
            this.extraFieldsList.Sorted = true;
            this.extraFieldsList.TabIndex = 0;
            this.extraFieldsList.SelectedIndexChanged += new System.EventHandler(this.onSourceFieldsListSelectionChanged);
            // 
            // buttonsLayout
            // 
            this.buttonsLayout.ColumnCount = 1;
            this.buttonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.buttonsLayout.Controls.Add(this.moveToResultsButton, 0, 1);
            this.buttonsLayout.Controls.Add(this.moveToSourceButton, 0, 2);
            this.buttonsLayout.Controls.Add(this.moveResultsUpButton, 0, 3);
            this.buttonsLayout.Controls.Add(this.moveResultsDownButton, 0, 4);
            this.buttonsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonsLayout.Location = new System.Drawing.Point(0, 0);
            this.buttonsLayout.Name = "buttonsLayout";
            this.buttonsLayout.RowCount = 6;
            this.buttonsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.buttonsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.buttonsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.buttonsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.buttonsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.buttonsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.buttonsLayout.Size = new System.Drawing.Size(40, 442);
            this.buttonsLayout.TabIndex = 0;
            // 
            // moveToResultsButton
            // 
            this.moveToResultsButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_add;
            this.moveToResultsButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.moveToResultsButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.moveToResultsButton.Enabled = false;
            this.moveToResultsButton.Location = new System.Drawing.Point(3, 144);
            this.moveToResultsButton.Name = "moveToResultsButton";
            this.moveToResultsButton.Size = new System.Drawing.Size(34, 34);
            this.moveToResultsButton.TabIndex = 0;
            this.moveToResultsButton.UseVisualStyleBackColor = true;
            this.moveToResultsButton.Click += new System.EventHandler(this.onMoveToResultsButton);
            // 
            // moveToSourceButton
            // 
            this.moveToSourceButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
            this.moveToSourceButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.moveToSourceButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.moveToSourceButton.Enabled = false;
            this.moveToSourceButton.Location = new System.Drawing.Point(3, 184);
            this.moveToSourceButton.Name = "moveToSourceButton";
            this.moveToSourceButton.Size = new System.Drawing.Size(34, 34);
            this.moveToSourceButton.TabIndex = 1;
            this.moveToSourceButton.UseVisualStyleBackColor = true;
            this.moveToSourceButton.Click += new System.EventHandler(this.onMoveToSourceButton);
            // 
            // moveResultsUpButton
            // 
            this.moveResultsUpButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_up;
            this.moveResultsUpButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.moveResultsUpButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.moveResultsUpButton.Enabled = false;
            this.moveResultsUpButton.Location = new System.Drawing.Point(3, 224);
            this.moveResultsUpButton.Name = "moveResultsUpButton";
            this.moveResultsUpButton.Size = new System.Drawing.Size(34, 34);
            this.moveResultsUpButton.TabIndex = 2;
            this.moveResultsUpButton.UseVisualStyleBackColor = true;
            this.moveResultsUpButton.Click += new System.EventHandler(this.onMoveResultsUpButton);
            // 
            // moveResultsDownButton
            // 
            this.moveResultsDownButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_down;
            this.moveResultsDownButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.moveResultsDownButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.moveResultsDownButton.Enabled = false;
            this.moveResultsDownButton.Location = new System.Drawing.Point(3, 264);
            this.moveResultsDownButton.Name = "moveResultsDownButton";
            this.moveResultsDownButton.Size = new System.Drawing.Size(34, 34);
            this.moveResultsDownButton.TabIndex = 3;
            this.moveResultsDownButton.UseVisualStyleBackColor = true;
            this.moveResultsDownButton.Click += new System.EventHandler(this.onMoveResultsDownButton);
            // 
            // resultsAndOkButtonSplitter
            // 
            this.resultsAndOkButtonSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultsAndOkButtonSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.resultsAndOkButtonSplitter.IsSplitterFixed = true;
            this.resultsAndOkButtonSplitter.Location = new System.Drawing.Point(0, 0);
            this.resultsAndOkButtonSplitter.Name = "resultsAndOkButtonSplitter";
            this.resultsAndOkButtonSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // resultsAndOkButtonSplitter.Panel1
            // 
            this.resultsAndOkButtonSplitter.Panel1.Controls.Add(this.resultsFieldsList);
            // 
            // resultsAndOkButtonSplitter.Panel2
            // 
            this.resultsAndOkButtonSplitter.Panel2.Controls.Add(this.okButton);
            this.resultsAndOkButtonSplitter.Size = new System.Drawing.Size(272, 442);
            this.resultsAndOkButtonSplitter.SplitterDistance = 412;
            this.resultsAndOkButtonSplitter.TabIndex = 0;
            // 
            // resultsFieldsList
            // 
            this.resultsFieldsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultsFieldsList.Location = new System.Drawing.Point(0, 0);
            this.resultsFieldsList.Name = "resultsFieldsList";
            this.resultsFieldsList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.resultsFieldsList.Size = new System.Drawing.Size(272, 412);
            this.resultsFieldsList.TabIndex = 0;
            this.resultsFieldsList.SelectedIndexChanged += new System.EventHandler(this.onResultsFieldsListSelectionChanged);
            // 
            // okButton
            // 
            this.okButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.okButton.Location = new System.Drawing.Point(197, 0);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 26);
            this.okButton.TabIndex = 0;
            this.okButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonOK;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.onOkButton);
            // 
            // ColumnsSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(584, 442);
            this.Controls.Add(this.mainSplitter);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(440, 200);
            this.Name = "ColumnsSetupForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIColumnsFormCaption;
            this.mainSplitter.Panel1.ResumeLayout(false);
            this.mainSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).EndInit();
            this.mainSplitter.ResumeLayout(false);
            this.sourceAndButtonsSplitter.Panel1.ResumeLayout(false);
            this.sourceAndButtonsSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sourceAndButtonsSplitter)).EndInit();
            this.sourceAndButtonsSplitter.ResumeLayout(false);
            this.sourceCommonAndExtraSplitter.Panel1.ResumeLayout(false);
            this.sourceCommonAndExtraSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sourceCommonAndExtraSplitter)).EndInit();
            this.sourceCommonAndExtraSplitter.ResumeLayout(false);
            this.buttonsLayout.ResumeLayout(false);
            this.resultsAndOkButtonSplitter.Panel1.ResumeLayout(false);
            this.resultsAndOkButtonSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.resultsAndOkButtonSplitter)).EndInit();
            this.resultsAndOkButtonSplitter.ResumeLayout(false);
            this.ResumeLayout(false);

            } // component initializing.
        #endregion
        #endregion

        #region Private data members

        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private SplitContainer mainSplitter;
        private SplitContainer sourceCommonAndExtraSplitter;
        /// <summary>
        /// Both source lists are Sorted, so items returned to them fall into order by title, which
        /// is what DescriptorListItem.ToString shows.
        /// </summary>
        private ListBox commonFieldsList;
        private ListBox extraFieldsList;
        private SplitContainer sourceAndButtonsSplitter;
        private SplitContainer resultsAndOkButtonSplitter;
        /// <summary>
        /// This list is not Sorted: its item order is the column order that OK returns.
        /// </summary>
        private ListBox resultsFieldsList;
        private Button okButton;
        private TableLayoutPanel buttonsLayout;
        private Button moveToResultsButton;
        private Button moveToSourceButton;
        private Button moveResultsUpButton;
        private Button moveResultsDownButton;

        #endregion
        } // class ColumnsSetupForm
    } // namespace QuadeDor.GUI
