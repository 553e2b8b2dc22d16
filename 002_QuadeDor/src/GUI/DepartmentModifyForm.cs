/*
 * Edits a clone of a department and hands it back through GetResult. Designer controls are built
 * in the constructor, and change handlers write each field edit straight into the clone. OnLoad
 * fills the fields and the type list, and levelsControl is bound to the same clone. OnSave stops
 * with a warning when access points are duplicated within the department's levels or against
 * persons that use its levels; otherwise it defers to the base save. GetResult copies the
 * schedules from their control when the worktime feature is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using QuadeDor.StorageObjects;
using QuadeDor.Objects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Форма для создания и модификации отделов
    /// </summary>
    partial class DepartmentModifyForm : ModifyFormBase
    {
        /// <summary>
        /// Компонент для вывода ошибок
        /// </summary>
        private ToolTip _depToolTip;

        /// <summary>
        /// Отдел на модификацию. Если создаётся новый - пустой
        /// </summary>
        private Department _department;


        internal DepartmentModifyForm(Department department)
        {
            // All edits go to the object returned by Clone, not to the department passed in;
            // callers get that edited object only through GetResult.
            _department = department.Clone() as Department;
            // This must run before InitializeComponent: the designer code sets properties on
            // schedulesControl and adds it to worktimePage but never creates it, so moving this
            // line later would throw a NullReferenceException there.
            this.schedulesControl = new GUI.Worktime.ModifySchedulesControl(Enumerable.Empty<WTScheduleLink>(), _department.Schedules);
            this.InitializeComponent();
            this._depToolTip = new ToolTip();
            // Handlers are attached here, before OnLoad, so the values OnLoad assigns to the name
            // box and the type combo already pass through them and are written back into the
            // clone.
            postInitialization();
        }


        /// <summary>
        /// Выполняет действия по настройке компонентов после их инициализации
        /// </summary>
        private void postInitialization()
        {
            depNameEdit.TextChanged += new EventHandler(onNameChanged);
            // Enter in the name box is a second route to OnSave, besides the Save button.
            depNameEdit.KeyUp += new KeyEventHandler(onDepNameKeyUp);

            depSaveButton.Click += this.OnSave;
            depCancelButton.Click += this.OnCancel;            

            externalIDText.TextChanged += onExternalIDChanged;

            depTypeCombo.SelectedValueChanged += depTypeComboChanged;

            this.Icon = Resources.person_small_icon;
            this.Text = Resources.GUIDepModFormCaption;

            // With the feature off, the schedules tab is removed, and GetResult leaves the cloned
            // schedules untouched.
            if (!CoreSingleton.Get().Storage.WorktimeFeature)
            {
                this.mainTab.TabPages.Remove(this.worktimePage);
            }
        }


        protected override Guid formGuid
        {
            get
            {
                return Utils.DEPARTMENT_MODIFY_GUID;
            }
        }


        protected override Size defaultFormClienSize
        {
            get
            {
                return new Size(376, 288);
            }
        }


        protected override void OnSave(object sender, EventArgs e)
        {
            if (CoreSingleton.Get().DuplicationSettings.APInALUnique)
            {
                // First check: duplicates among the department's own levels, compared against an
                // empty list.
                string duplicateApInAlWarning = Utils.CheckLevelsApDuplications(new List<AccessLevel>(), _department.AccessLevels);
                if (!String.IsNullOrEmpty(duplicateApInAlWarning))
                {
                    MessageBox.Show(duplicateApInAlWarning, Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Проверка вложенных объектов - только для тех которые используют dep.Owner уровни
                StringBuilder apInALNestedConflicts = new StringBuilder();
                int conflictsCount = 0;
                // Only persons owned by this department that use owner levels and have their own
                // levels can clash with the department's levels.
                foreach (Person nestedPerson in CoreSingleton.Get().Storage.Persons.Where(
                    p => p.OwnerLevelsUsed && _department.Equals(p.Owner) && p.AccessLevels.Count > 0))
                {
                    if (Utils.IsLevelsApDuplicated(_department.AccessLevels, nestedPerson.AccessLevels))
                    {
                        // At most 10 names are listed. For example, 13 conflicts give the header,
                        // 10 names and then the line " ... (+3)".
                        if (++conflictsCount <= 10)
                        {
                            if (conflictsCount == 1) apInALNestedConflicts.AppendLine(Resources.GUIDepModApInAlNestedConflictsFound);
                            apInALNestedConflicts.AppendLine($" '{nestedPerson.GetPersonFIO()}' (ID: {nestedPerson.CoreId})");
                        }
                    }
                }

                if (conflictsCount > 0)
                {
                    if (conflictsCount > 10) apInALNestedConflicts.AppendLine($" ... (+{conflictsCount - 10})");
                    MessageBox.Show(apInALNestedConflicts.ToString(), Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }            
            // Reached only when the duplication setting is off or no conflict was found.
            base.OnSave(sender, e);
        }

        /// <summary>
        /// Обрабатывает событие загрузки окна - настраивает значения
        /// элементов, загружает некоторые списки
        /// </summary>
        /// <param name="e">Параметры события</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Assigning Text raises onNameChanged, so an empty stored name at once tints the box,
            // shows the tooltip and disables Save.
            depNameEdit.Text = this._department.Name;
            externalIDText.Text = _department.ExternalId;

            // Связка с типами
            depTypeCombo.Items.Add(new DepartmentTypeComboItem(null));
            List<DepartmentType> types = CoreSingleton.Get().Root.FindAllChildren<DepartmentType>((DepartmentType c) => { return true; }, false);
            bool typeFound = false;
            for (int i=0; i<types.Count; i++)
            {
                int index = depTypeCombo.Items.Add(new DepartmentTypeComboItem(types[i]));                
                if (this._department.TypeIndex != 0 && types[i].TypeIndex == this._department.TypeIndex) // особенность поведения - если не добавлять отдельное условие, то у отделов с пустым DepTypeIndex выбирается последний тип
                {
                    typeFound = true;
                    depTypeCombo.SelectedIndex = index;
                }
            }
            // Setting SelectedIndex raises depTypeComboChanged. With no match, the placeholder is
            // chosen and TypeIndex is written back as 0, even if the department had a nonzero
            // index that matched no type.
            if (!typeFound) depTypeCombo.SelectedIndex = 0;

            levelsControl.Setup(this._department);
        }


        /// <summary>
        /// Обработчик события - изменился текст наименования отдела
        /// </summary>
        private void onNameChanged(object sender, EventArgs e)
        {
            this._department.Name = this.depNameEdit.Text;
            // Whitespace-only names count as empty: the box turns MistyRose and Save is disabled.
            bool incorrect = String.IsNullOrWhiteSpace(this._department.Name);
            if (incorrect) this._depToolTip.Show(Resources.GUIDepEmptyName, depNameEdit, 0, 20, 2000);
            depNameEdit.BackColor = incorrect ? Color.MistyRose : SystemColors.Window;
            depSaveButton.Enabled = !incorrect;
        }


        /// <summary>
        /// Обработчик события - при вводе имени нажата Enter -> сохранение
        /// </summary>
        private void onDepNameKeyUp(object sender, KeyEventArgs e)
        {
            // KeyValue 13 is Enter. The whitespace test repeats onNameChanged's rule, because this
            // path calls OnSave directly and does not check the disabled button.
            if (e.KeyValue == 13 && !string.IsNullOrWhiteSpace(depNameEdit.Text))
            {
                this.OnSave(sender, e);
            }
        }


        /// <summary>
        /// Обработчик события - изменился выбор ТИПА Депа
        /// </summary>        
        private void depTypeComboChanged(object sender, EventArgs e)
        {
            DepartmentTypeComboItem depType = depTypeCombo.SelectedItem as DepartmentTypeComboItem;
            // The placeholder item carries a null DepType and stores 0.
            this._department.TypeIndex = (depType.DepType == null) ? 0 : depType.DepType.TypeIndex;
        }


        /// <summary>
        /// Обработчик события - изменился текст внешнего ID
        /// </summary>
        private void onExternalIDChanged(object sender, EventArgs e)
        {
            _department.ExternalId = externalIDText.Text;
            if (!string.IsNullOrWhiteSpace(_department.ExternalId))
            {
                // The storage may hold this department itself. The warning needs a match with a
                // different CoreId, so a new department with an empty CoreId never gets it.
                Department dep = CoreSingleton.Get().Storage.Departments.FirstOrDefault(d => d.ExternalId == _department.ExternalId);
                if (dep != null && !string.IsNullOrWhiteSpace(_department.CoreId) && _department.CoreId != dep.CoreId)
                {
                    externalIDText.BackColor = Color.LightYellow;
                    // Only a warning: the duplicate ExternalId is kept and saving is not blocked.
                    _depToolTip.Show(Resources.GUIDepExternalIDExists, externalIDText, 0, 20, 2000);
                }
                else externalIDText.BackColor = SystemColors.Window;
            }
        }


        /// <summary>
        /// Получить созданный или модифицированый объект
        /// </summary>
        /// <returns></returns>
        internal override StorageObject GetResult() {
            if(CoreSingleton.Get().Storage.WorktimeFeature)
            {
                // Clear then AddRange replaces the schedule list with the control's result rather
                // than merging the two.
                _department.Schedules.Clear();
                _department.Schedules.AddRange(schedulesControl.GetResult());
            }
            return this._department;
        }
        
    }
}
