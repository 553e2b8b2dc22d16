/*
 * Edits several Person records at once in a single dialog. The constructor clones the first person
 * into an intermediate person, which backs the level-setup control. On Load, onFormLoad reads the
 * card and level field modes for the involved type indexes, enables only the allowed options, and
 * fills two property grids with the field values the persons share. OnSave re-clones the originals
 * and applies, in order, card removal, level changes, changed fields and the forced type index,
 * then validates every clone. The form closes with OK only when validation passes, and GetResults
 * returns the clones built by the last OnSave.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Reports MultiModify as true; the edited clones exist only after OnSave has run and are read
    /// back through GetResults.
    /// </summary>
    internal class PersonsModifyForm : ModifyFormBase
    {
        #region Constructor

        /// <summary>
        /// persons must contain at least one element, because First() throws on an empty sequence;
        /// _fieldsList is created here but filled only when the form loads.
        /// </summary>
        internal PersonsModifyForm(IEnumerable<Person> persons, int? forceDepTypeIndex)
        {
            _initialPersons = persons.ToList();
            // The intermediate person starts as a clone of the first person; its access levels
            // feed the setup control and are copied to every person in Setup mode.
            _intermediatePerson = persons.First().Clone() as Person;
            _requiredFieldsDBNames = new List<string>();
            // When set, this index replaces every person's TypeIndex on save and is the only index
            // used to look up field modes.
            _forceDepTypeIndex = forceDepTypeIndex;
            InitializeComponent();

            // Needs the designer controls and _initialPersons, so it must run after both are set.
            postInitialization();
            _fieldsList = new List<PersonField>();
        }

        #endregion

        #region Overrides

        protected override Guid formGuid => Utils.PERSONS_MODIFY_GUID;
        protected override Size defaultFormClienSize => new Size(670, 637);

        internal override bool MultiModify => true;

        #region Protected

        protected override void OnSave(object sender, EventArgs e)
        {
            // Only grid fields the user actually edited are copied onto the persons.
            var changedFields = _fieldsList.Where(f => f.Changed).ToList();

            // With no field edits, no card or level option and no forced type, the dialog closes
            // as Cancel so the caller applies nothing.
            if (changedFields.Count == 0 &&
                levelsRadioSkip.Checked &&
                cardsRadioSkip.Checked &&
                _forceDepTypeIndex == null)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }

            var core = CoreSingleton.Get();
            // A changed field whose descriptor is unique blocks the whole save with a message, and
            // the form stays open.
            if (changedFields.Any(f => f.Valid && f.Descriptor.IsUnique))
            {
                MessageBox.Show(Resources.GUIPersonsBulkUniqueError,
                    Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Сохраняем текущие данные пользователя
            var loggedPerson = CoreSingleton.Get().LoggedPerson;
            // An empty string is stamped when no one is logged in; this name goes into who_card
            // and who_level.
            var loggedPersonFIO = loggedPerson == null ? string.Empty : loggedPerson.GetPersonFIO();

            // Every save attempt clones again from the untouched originals, so a save rejected by
            // validation leaves no partial changes behind.
            _modifiedPersons = _initialPersons.Select(p => p.Clone() as Person).ToList();

            // Удаление карт (при необходимости)
            if (cardsRadioRemoveAll.Checked)
            {
                _modifiedPersons.ForEach(p =>
                {
                    p.Cards.Clear();
                    // Records the logged person's name in who_card for every person whose cards
                    // were cleared.
                    p.Fields.FirstOrDefault(f => f.Descriptor.DBName == "who_card").Value = loggedPersonFIO;
                });
            }

            // Setup mode gives every person the same levels, level times and owner-levels flag as
            // the intermediate person.
            if (levelsRadioSetup.Checked)
            {
                // Назначения уровней (при необходимости)
                _modifiedPersons.ForEach(p =>
                {
                    p.Fields.FirstOrDefault(f => f.Descriptor.DBName == "who_level").Value = loggedPersonFIO;
                    p.AccessLevels.Clear();
                    p.AccessLevels.AddRange(_intermediatePerson.AccessLevels);
                    p.OwnerLevelsUsed = _intermediatePerson.OwnerLevelsUsed;
                    p.LevelsTimes.Clear();
                    p.LevelsTimes.AddRange(_intermediatePerson.LevelsTimes);
                });
            }
            else if (levelsRadioAddRemove.Checked)
            {
                // The add, time and remove lists are read once, so every person gets the same
                // sets.
                var levelsToAdd = _addRemoveLevelsControl.LevelsToAdd.ToList();
                var levelsToAddTime = _addRemoveLevelsControl.LevelsToAddTimes.ToList();
                var levelsToRemove = _addRemoveLevelsControl.LevelsToRemove.ToList();
                foreach (var person in _modifiedPersons)
                {
                    var whoLevelModified = false;
                    // Predefined levels are dropped only when something is being added, so a
                    // remove-only change keeps them.
                    if (person.AccessLevels.Any(l => l.IsPredefined) && levelsToAdd.Count > 0)
                        whoLevelModified |= person.AccessLevels.RemoveAll(l => l.IsPredefined) > 0;

                    whoLevelModified |= person.AccessLevels.RemoveAll(l => levelsToRemove.Contains(l)) > 0;
                    // Levels being added are removed first, together with their LevelsTimes
                    // entries, so re-adding does not duplicate them and the new times replace the
                    // old ones. Example: a person with {A,B}, add {B,C}, remove {A}, ends with
                    // {B,C}.
                    whoLevelModified |= person.AccessLevels.RemoveAll(l => levelsToAdd.Contains(l)) > 0;

                    whoLevelModified |= person.LevelsTimes.RemoveAll(l => levelsToAdd.Contains(l.Item1)) > 0;

                    // Levels the owner already grants are not added personally, and neither are
                    // their times. Example: the owner has {B}, add {B,C}, and the person gains
                    // only C.
                    if (person.OwnerLevelsUsed)
                    {
                        person.AccessLevels.AddRange(levelsToAdd.Except(person.Owner.AccessLevels));

                        person.LevelsTimes.AddRange(levelsToAddTime.Where(
                            p => !person.Owner.AccessLevels.Contains(p.Item1)));
                    }
                    else
                    {
                        person.AccessLevels.AddRange(levelsToAdd);
                        person.LevelsTimes.AddRange(levelsToAddTime);
                    }

                    // A person who does not use owner levels is never left with an empty list;
                    // Nowhere is added, and this counts as a change.
                    if (person.AccessLevels.Count == 0 && !person.OwnerLevelsUsed)
                    {
                        whoLevelModified = true;
                        person.AccessLevels.Add(AccessLevel.Nowhere);
                    }

                    // who_level is stamped only when the level list really changed.
                    if (whoLevelModified)
                        person.Fields.FirstOrDefault(f => f.Descriptor.DBName == "who_level").Value = loggedPersonFIO;
                }
            }

            _modifiedPersons.ForEach(p =>
            {
                // Each person's field with the same DBName as a changed field is removed before
                // the changed instance is appended; reversing these two steps would leave two
                // fields with one name. The appended PersonField objects are the same instances
                // for all persons.
                p.Fields.RemoveAll(f => changedFields.FirstOrDefault(cf => cf.Descriptor.DBName == f.Descriptor.DBName) != null);
            });

            _modifiedPersons.ForEach(p =>
            {
                p.Fields.AddRange(changedFields);
            });

            // The forced type is applied before validation, so Validate checks against the new
            // type.
            if (_forceDepTypeIndex != null)
            {
                _modifiedPersons.ForEach(p =>
                {
                    p.TypeIndex = _forceDepTypeIndex.Value;
                });
            }

            // Validate receives the root, the required field names, whether cards were cleared and
            // whether levels were touched. Failed results are paired with their persons.
            var conflictedPersons = _modifiedPersons.Select(p => Tuple.Create(p, p.Validate(core.Root,
                _requiredFieldsDBNames, cardsRadioRemoveAll.Checked, !levelsRadioSkip.Checked))).Where(p => !p.Item2.IsSuccess).ToList();
            // On any conflict the dialog lists the failures, and the form stays open without a
            // DialogResult so the user can correct the input and save again.
            if (conflictedPersons.Count > 0)
            {
                var form = new ModifyConflictsDialog(conflictedPersons);
                form.ShowDialog();
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Saves the client size, both splitters and both grids so the layout can be restored next
        /// time.
        /// </summary>
        protected override ViewGUIParamsBase createViewParams()
        {
            return new ViewGUIParamsBase(ClientSize, new List<ParamsControl>
            {
                new ParamsSplitConatainer(_mainSplitter),
                new ParamsSplitConatainer(_fieldsSplitter),
                new ParamsPropertyGrid(_fieldsGrid), 
                new ParamsPropertyGrid(_exFieldsGrid)
            });
        }

        /// <summary>
        /// Only the splitters are restored here; grid settings are applied in onFormLoad after the
        /// grids have their objects.
        /// </summary>
        protected override void applyGUIParamsEx(ViewGUIParamsBase guiParams)
        {
            ParamsSplitConatainer.Setup(_fieldsSplitter, guiParams.Controls);
            ParamsSplitConatainer.Setup(_mainSplitter, guiParams.Controls);
        }

        #endregion

        #endregion

        #region Members
        /// <summary>
        /// Save is wired in InitializeComponent, and Cancel and the level radios are wired here;
        /// the caption is formatted with the number of persons.
        /// </summary>
        private void postInitialization()
        {
            levelsRadioSkip.CheckedChanged += levelsRadioSkipChanged;
            levelsRadioSetup.CheckedChanged += levelsRadioSetupChanged;
            levelsRadioAddRemove.CheckedChanged += levelsRadioAddRemoveChanged;

            _personsCancelButton.Click += OnCancel;

            Text = string.Format(Resources.GUIPersonsFormCaptionFormat, _initialPersons.Count);
        }

        #region Event handlers
        /// <summary>
        /// Unchecking one level radio raises its own CheckedChanged, so each option hides the
        /// control it showed.
        /// </summary>
        private void levelsRadioSkipChanged(object sender, EventArgs e)
        {
            if (levelsRadioSkip.Checked)
            {
                _addRemoveLevelsControl.Visible = false;
                _personLevelsSetupControl.Visible = false;
            }
        }

        private void levelsRadioSetupChanged(object sender, EventArgs e)
        {
            _personLevelsSetupControl.Visible = levelsRadioSetup.Checked;
        }

        private void levelsRadioAddRemoveChanged(object sender, EventArgs e)
        {
            _addRemoveLevelsControl.Visible = levelsRadioAddRemove.Checked;
        }
        #endregion

        #region Other

        internal override List<StorageObject> GetResults()
        {
            return _modifiedPersons.Cast<StorageObject>().ToList();
        }
        
        /// <summary>
        /// Builds one editable property per non-unique descriptor. auto_number, external_id, pin
        /// and email are also skipped when the duplication settings make them unique. The values
        /// are collected from all persons with duplicates removed; a descriptor that no person
        /// carries is skipped. With one common value the field holds that value; with different
        /// values (emails "a" and "b", count 2) it gets the default instance. Every built field
        /// joins intermediatePerson, but only visible, writable ones are returned, and required
        /// ones are added to requiredFieldNames.
        /// </summary>
        private static List<CustomEditableProperty> getPersonProperties(List<int> depIndexes, IEnumerable<Person> persons, IEnumerable<CustomFieldDescriptor> descriptors,
            Person intermediatePerson, List<string> requiredFieldNames)
        {
            var resultProperties = new List<CustomEditableProperty>();
            foreach (var descriptor in descriptors)
                if (!descriptor.IsUnique)
                {
                    switch (descriptor.DBName)
                    {
                        case "auto_number":
                            if (CoreSingleton.Get().DuplicationSettings.AutoNumberIsUnique)
                                continue;
                            break;
                        case "external_id":
                            if (CoreSingleton.Get().DuplicationSettings.ExternalIDIsUnique)
                                continue;
                            break;
                        case "pin":
                            if (CoreSingleton.Get().DuplicationSettings.PINIsUnique)
                                continue;
                            break;
                        case "email":
                            if (CoreSingleton.Get().DuplicationSettings.EmailIsUnique)
                                continue;
                            break;
                    }

                    var values = persons.Select(p => p.Fields.FirstOrDefault(f => f.Descriptor.DBName == descriptor.DBName)).Where(f => f != null).Select(f => f.Value).Distinct().ToList();

                    if (values.Count == 0)
                        continue;
                    
                    var property = values.Count > 1 ?
                        Person.GetDefaultFieldInstance(descriptor) :
                        new PersonField(descriptor, values.Count > 1 ? null : values.First());

                    intermediatePerson.Fields.Add(property);
                    bool required, readonly_, hidden;
                    var customProperty = Utils.GetPersonProperty(depIndexes, property, out required, out readonly_, out hidden);
                    if (customProperty != null && !readonly_ && !hidden)
                    {
                        resultProperties.Add(customProperty);
                        if (required) requiredFieldNames.Add(property.Descriptor.DBName);
                    }   
                }
            
            return resultProperties;
        }

        private void onFormLoad(object sender, EventArgs e)
        {
            // These are the distinct owners of the persons; the first owner's levels are the
            // reference for comparison.
            var initialDepartments = _initialPersons.Select(p => p.Owner).Distinct().ToList();
            var firstDepLevels = initialDepartments.First().AccessLevels;

            // The forced index, when given, replaces the persons' own distinct type indexes.
            var depIndexes = _forceDepTypeIndex != null ? new List<int>() { _forceDepTypeIndex.Value } : _initialPersons.Select(
                    p => p.TypeIndex).Distinct().ToList();

            Dictionary<FieldModes, HashSet<int>> cardsModes, levelsModes;
            CoreSingleton.Get().Root.GetCardsAndLevelsModesByDepTypeIndexes(depIndexes, out cardsModes, out levelsModes);

            // A Disabled or Readonly level mode for any type disables both level options and
            // leaves the setup control unconfigured.
            if (levelsModes.Any(l => l.Key == FieldModes.Disabled || l.Key == FieldModes.Readonly))
            {
                levelsRadioSetup.Enabled = false;
                levelsRadioAddRemove.Enabled = false;
            }
            else
            {
                // SequenceEqual compares order too, so owners with the same levels in a different
                // order count as unequal.
                var levelsEqual = initialDepartments.All(d => d.AccessLevels.SequenceEqual(firstDepLevels));
                if (!levelsEqual)
                {
                    // присвоить всем пользователям первый уровень в списке доступа из коллекции, в который входят все пользователя

                    AccessLevel baseLevel;
                    // When the owners differ, the base level is Nowhere, else Everywhere, else the
                    // first accessible stored level; with none available, Setup is disabled.
                    if (AccessLevel.Nowhere.IsAccessibleForUser())
                        baseLevel = AccessLevel.Nowhere;
                    else if (AccessLevel.Everywhere.IsAccessibleForUser())
                        baseLevel = AccessLevel.Everywhere;
                    else
                        baseLevel = CoreSingleton.Get().Storage.AccessLevels.FirstOrDefault(l => l.IsAccessibleForUser());

                    if (baseLevel == null) levelsRadioSetup.Enabled = false;
                    else
                    {
                        _intermediatePerson.OwnerLevelsUsed = false;
                        _intermediatePerson.AccessLevels.Clear();
                        _intermediatePerson.AccessLevels.Add(baseLevel);
                    }
                }

                // Edits made in the setup control change the intermediate person, and OnSave
                // copies that to every person.
                _personLevelsSetupControl.Setup(_intermediatePerson, levelsRadioSetup.Enabled, levelsEqual);
            }

            if (cardsModes.Any(l => l.Key == FieldModes.Disabled || l.Key == FieldModes.Readonly))
                cardsRadioRemoveAll.Enabled = false;

            // The settings panel collapses when no card or level option is usable.
            if (!cardsRadioRemoveAll.Enabled && !levelsRadioSetup.Enabled && !levelsRadioAddRemove.Enabled)
                _mainSplitter.Panel1Collapsed = true;

            // The lists are reset so a reload rebuilds them; the intermediate fields are cleared
            // before both grid builds add to them.
            _requiredFieldsDBNames = new List<string>();

            _fieldsList.Clear();
            _intermediatePerson.Fields.Clear();

            // Standard fields go to the left grid and custom fields to the right; both feed
            // _fieldsList, so OnSave sees edits from either grid.
            var fieldsList1 = getPersonProperties(depIndexes, _initialPersons, CoreUtils.GetCroppedStdPersonFieldDescriptors(), _intermediatePerson, _requiredFieldsDBNames);
            _fieldsList.AddRange(fieldsList1.Select(p => p.Field));
            _fieldsGrid.SelectedObject = new CustomType(fieldsList1);

            var fieldsList2 = getPersonProperties(depIndexes, _initialPersons, CoreSingleton.Get().Storage.CustomPersonFieldDescriptors, _intermediatePerson, _requiredFieldsDBNames);
            _fieldsList.AddRange(fieldsList2.Select(p => p.Field));
            _exFieldsGrid.SelectedObject = new CustomType(fieldsList2);

            ViewGUIParamsBase savedViewGUIParameters;
            // Applies the grid settings saved under this form's guid, once the grids have objects.
            if (VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(formGuid, out savedViewGUIParameters))
            {
                ParamsPropertyGrid.Setup(_fieldsGrid, savedViewGUIParameters.Controls);
                ParamsPropertyGrid.Setup(_exFieldsGrid, savedViewGUIParameters.Controls);
            }
        }

        #endregion

        #region Fields
        /// <summary>
        /// These are the field objects bound in both grids; Changed selects the ones OnSave copies
        /// to every person.
        /// </summary>
        private List<PersonField> _fieldsList;

        private int? _forceDepTypeIndex;
        private Person _intermediatePerson;
        private List<Person> _initialPersons;
        private List<Person> _modifiedPersons;
        /// <summary>
        /// Holds the DB names of shown fields that are required for the used type indexes; Validate
        /// receives it.
        /// </summary>
        private List<string> _requiredFieldsDBNames;
        #endregion
        #endregion

        #region Designer fields
        private IContainer components;
        private Button _personsSaveButton;
        private Button _personsCancelButton;
        private TabbedPropertyGrid _fieldsGrid;
        private SplitContainer _mainSplitter;
        private SplitContainer _fieldsSplitter;
        private TabbedPropertyGrid _exFieldsGrid;
        private Panel _buttonsPanel;
        private TableLayoutPanel settingsLayout;
        private GroupBox cardsRadioGroup;
        private RadioButton cardsRadioSkip;
        private RadioButton cardsRadioRemoveAll;
        private GroupBox levelsRadioGroup;
        private RadioButton levelsRadioAddRemove;
        private RadioButton levelsRadioSkip;
        private RadioButton levelsRadioSetup;
        private Panel levelsPanel;
        private LevelsAddRemoveControl _addRemoveLevelsControl;
        private PersonLevelsSetupControl _personLevelsSetupControl;
        #endregion

        #region Designer methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The top panel of the main splitter holds the card group, the level group and
        /// levelsPanel. levelsPanel spans both rows and stacks the two level controls, which the
        /// radio handlers show or hide. The grids sit in the lower splitter. ClientSize comes from
        /// the saved GUI parameters, and Load runs onFormLoad.
        /// </summary>
        private void InitializeComponent()
        {
            _personsSaveButton = new AM.GUI.Theme.ColorizedButton();
            _personsCancelButton = new AM.GUI.Theme.ColorizedButton();
            _mainSplitter = new SplitContainer();
            _fieldsSplitter = new SplitContainer();
            _buttonsPanel = new Panel();
            levelsRadioGroup = new AM.GUI.Theme.ColorizedGroupBox();
            levelsRadioSetup = new RadioButton();
            levelsRadioSkip = new RadioButton();
            levelsRadioAddRemove = new RadioButton();
            cardsRadioGroup = new AM.GUI.Theme.ColorizedGroupBox();
            cardsRadioRemoveAll = new RadioButton();
            cardsRadioSkip = new RadioButton();
            _addRemoveLevelsControl = new LevelsAddRemoveControl();
            _personLevelsSetupControl = new PersonLevelsSetupControl();
            _fieldsGrid = new TabbedPropertyGrid();
            _exFieldsGrid = new TabbedPropertyGrid();
            settingsLayout = new TableLayoutPanel();
            levelsPanel = new Panel();
            ((ISupportInitialize)(_mainSplitter)).BeginInit();
            _mainSplitter.Panel1.SuspendLayout();
            _mainSplitter.Panel2.SuspendLayout();
            _mainSplitter.SuspendLayout();
            ((ISupportInitialize)(_fieldsSplitter)).BeginInit();
            _fieldsSplitter.Panel1.SuspendLayout();
            _fieldsSplitter.Panel2.SuspendLayout();
            _fieldsSplitter.SuspendLayout();
            _buttonsPanel.SuspendLayout();
            levelsRadioGroup.SuspendLayout();
            cardsRadioGroup.SuspendLayout();
            settingsLayout.SuspendLayout();
            SuspendLayout();
            // 
            // _personsSaveButton
            // 
            _personsSaveButton.Dock = DockStyle.Right;
            _personsSaveButton.Location = new System.Drawing.Point(474, 0);
            _personsSaveButton.Name = "_personsSaveButton";
            _personsSaveButton.Size = new System.Drawing.Size(75, 23);
            _personsSaveButton.TabIndex = 16;
            _personsSaveButton.Text = Resources.GUICommonSave;
            _personsSaveButton.UseVisualStyleBackColor = true;
            _personsSaveButton.Click += OnSave;
            // 
            // _personsCancelButton
            // 
            _personsCancelButton.Dock = DockStyle.Right;
            _personsCancelButton.Location = new System.Drawing.Point(549, 0);
            _personsCancelButton.Name = "_personsCancelButton";
            _personsCancelButton.Size = new System.Drawing.Size(75, 23);
            _personsCancelButton.TabIndex = 15;
            _personsCancelButton.Text = Resources.GUICommonCancel;
            _personsCancelButton.UseVisualStyleBackColor = true;
            // 
            // _mainSplitter
            // 
            _mainSplitter.Dock = DockStyle.Fill;
            _mainSplitter.FixedPanel = FixedPanel.Panel1;
            _mainSplitter.Location = new System.Drawing.Point(0, 0);
            _mainSplitter.Name = "_mainSplitter";
            _mainSplitter.Orientation = Orientation.Horizontal;
            // 
            // _mainSplitter.Panel1
            // 
            _mainSplitter.Panel1.Controls.Add(settingsLayout);
            // 
            // _mainSplitter.Panel2
            // 
            _mainSplitter.Panel2.Controls.Add(_fieldsSplitter);
            _mainSplitter.Size = new System.Drawing.Size(624, 532);
            _mainSplitter.SplitterDistance = 176;
            _mainSplitter.TabIndex = 18;
            // 
            // _fieldsSplitter
            // 
            _fieldsSplitter.Dock = DockStyle.Fill;
            _fieldsSplitter.Location = new System.Drawing.Point(0, 0);
            _fieldsSplitter.Name = "_fieldsSplitter";
            // 
            // _fieldsSplitter.Panel1
            // 
            _fieldsSplitter.Panel1.Controls.Add(_fieldsGrid);
            _fieldsSplitter.Panel1MinSize = 200;
            // 
            // _fieldsSplitter.Panel2
            // 
            _fieldsSplitter.Panel2.Controls.Add(_exFieldsGrid);
            _fieldsSplitter.Panel2MinSize = 200;
            _fieldsSplitter.Size = new System.Drawing.Size(624, 364);
            _fieldsSplitter.SplitterDistance = 309;
            _fieldsSplitter.TabIndex = 0;
            // 
            // _fieldsGrid
            // 
            _fieldsGrid.Dock = DockStyle.Fill;
            _fieldsGrid.HelpVisible = false;
            _fieldsGrid.Location = new System.Drawing.Point(0, 0);
            _fieldsGrid.Name = "_fieldsGrid";
            _fieldsGrid.Size = new System.Drawing.Size(309, 364);
            _fieldsGrid.TabIndex = 17;
            // 
            // _exFieldsGrid
            // 
            _exFieldsGrid.Dock = DockStyle.Fill;
            _exFieldsGrid.HelpVisible = false;
            _exFieldsGrid.Location = new System.Drawing.Point(0, 0);
            _exFieldsGrid.Name = "_exFieldsGrid";
            _exFieldsGrid.Size = new System.Drawing.Size(311, 364);
            _exFieldsGrid.TabIndex = 18;
            // 
            // _buttonsPanel
            // 
            _buttonsPanel.Controls.Add(_personsSaveButton);
            _buttonsPanel.Controls.Add(_personsCancelButton);
            _buttonsPanel.Dock = DockStyle.Bottom;
            _buttonsPanel.Location = new System.Drawing.Point(0, 532);
            _buttonsPanel.Name = "_buttonsPanel";
            _buttonsPanel.Size = new System.Drawing.Size(624, 23);
            _buttonsPanel.TabIndex = 19;
            // 
            // levelsRadioGroup
            // 
            levelsRadioGroup.Controls.Add(levelsRadioAddRemove);
            levelsRadioGroup.Controls.Add(levelsRadioSkip);
            levelsRadioGroup.Controls.Add(levelsRadioSetup);
            levelsRadioGroup.Dock = DockStyle.Fill;
            levelsRadioGroup.Location = new Point(3, 73);
            levelsRadioGroup.Name = "levelsRadioGroup";
            levelsRadioGroup.Size = new Size(164, 88);
            levelsRadioGroup.TabIndex = 2;
            levelsRadioGroup.TabStop = false;
            levelsRadioGroup.Text = Resources.AccessLevelsCaption;
            // 
            // levelsRadioSetup
            // 
            levelsRadioSetup.Location = new Point(6, 42);
            levelsRadioSetup.Name = "levelsRadioSetup";
            levelsRadioSetup.Size = new Size(125, 17);
            levelsRadioSetup.TabIndex = 0;
            levelsRadioSetup.Text = Resources.GUIPersonBulkChangeLevelsAssign;
            levelsRadioSetup.UseVisualStyleBackColor = true;
            // 
            // levelsRadioSkip
            // 
            levelsRadioSkip.Checked = true;
            levelsRadioSkip.Location = new Point(6, 19);
            levelsRadioSkip.Name = "levelsRadioSkip";
            levelsRadioSkip.Size = new Size(125, 17);
            levelsRadioSkip.TabIndex = 1;
            levelsRadioSkip.TabStop = true;
            levelsRadioSkip.Text = Resources.GUICommonNoChange;
            levelsRadioSkip.UseVisualStyleBackColor = true;
            // 
            // levelsRadioAddRemove
            // 
            levelsRadioAddRemove.Location = new Point(6, 65);
            levelsRadioAddRemove.Name = "levelsRadioAddRemove";
            levelsRadioAddRemove.Size = new Size(125, 17);
            levelsRadioAddRemove.TabIndex = 2;
            levelsRadioAddRemove.Text = Resources.GUIPersonBulkChangeLevelsAddRemove;
            levelsRadioAddRemove.UseVisualStyleBackColor = true;
            // 
            // cardsRadioGroup
            // 
            cardsRadioGroup.Controls.Add(cardsRadioSkip);
            cardsRadioGroup.Controls.Add(cardsRadioRemoveAll);
            cardsRadioGroup.Dock = DockStyle.Fill;
            cardsRadioGroup.Location = new Point(3, 3);
            cardsRadioGroup.Name = "cardsRadioGroup";
            cardsRadioGroup.Size = new Size(164, 64);
            cardsRadioGroup.TabIndex = 3;
            cardsRadioGroup.TabStop = false;
            cardsRadioGroup.Text = Resources.GUIPersonModFormPersonCards;
            // 
            // cardsRadioRemoveAll
            // 
            cardsRadioRemoveAll.Location = new Point(6, 42);
            cardsRadioRemoveAll.Name = "cardsRadioRemoveAll";
            cardsRadioRemoveAll.Size = new Size(120, 17);
            cardsRadioRemoveAll.TabIndex = 0;
            cardsRadioRemoveAll.Text = Resources.GUIPersonBulkChangeCardsRemoveAll;
            cardsRadioRemoveAll.UseVisualStyleBackColor = true;
            // 
            // _addRemoveLevelsControl
            // 
            _addRemoveLevelsControl.Name = "_addRemoveLevelsControl";
            _addRemoveLevelsControl.Dock = DockStyle.Fill;
            _addRemoveLevelsControl.Visible = false;
            // 
            // _personLevelsSetupControl
            // 
            _personLevelsSetupControl.Name = "_personLevelsSetupControl";
            _personLevelsSetupControl.Dock = DockStyle.Fill;
            _personLevelsSetupControl.Visible = false;
            // 
            // cardsRadioSkip
            // 
            cardsRadioSkip.Checked = true;
            cardsRadioSkip.Location = new Point(6, 19);
            cardsRadioSkip.Name = "cardsRadioSkip";
            cardsRadioSkip.Size = new Size(120, 17);
            cardsRadioSkip.TabIndex = 1;
            cardsRadioSkip.TabStop = true;
            cardsRadioSkip.Text = Resources.GUICommonNoChange;
            cardsRadioSkip.UseVisualStyleBackColor = true;
            // 
            // settingsLayout
            // 
            settingsLayout.ColumnCount = 2;
            settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 142F));
            settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            settingsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            settingsLayout.Controls.Add(cardsRadioGroup, 0, 0);
            settingsLayout.Controls.Add(levelsRadioGroup, 0, 1);
            settingsLayout.Controls.Add(levelsPanel, 1, 0);
            settingsLayout.Dock = DockStyle.Fill;
            settingsLayout.Location = new Point(0, 0);
            settingsLayout.Name = "settingsLayout";
            settingsLayout.RowCount = 2;
            settingsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 75F));
            settingsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 95F));
            settingsLayout.Size = new Size(624, 164);
            settingsLayout.TabIndex = 4;
            // 
            // levelsPanel
            // 
            levelsPanel.Controls.Add(_addRemoveLevelsControl);
            levelsPanel.Controls.Add(_personLevelsSetupControl);
            levelsPanel.Dock = DockStyle.Fill;
            levelsPanel.Location = new Point(171, 1);
            levelsPanel.Margin = new Padding(1);
            levelsPanel.Name = "levelsPanel";
            settingsLayout.SetRowSpan(levelsPanel, 2);
            levelsPanel.Size = new Size(452, 162);
            levelsPanel.TabIndex = 4;
            // 
            // PersonsModifyForm
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = applyGUIParamsAndGetSize();
            Controls.Add(_mainSplitter);
            Controls.Add(_buttonsPanel);
            DoubleBuffered = true;
            Icon = Resources.person_small_icon;
            MinimizeBox = false;
            MinimumSize = new Size(350, 250);
            Name = "PersonsModifyForm";
            StartPosition = FormStartPosition.CenterParent;
            Load += onFormLoad;
            _mainSplitter.Panel1.ResumeLayout(false);
            _mainSplitter.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(_mainSplitter)).EndInit();
            _mainSplitter.ResumeLayout(false);
            _fieldsSplitter.Panel1.ResumeLayout(false);
            _fieldsSplitter.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(_fieldsSplitter)).EndInit();
            _fieldsSplitter.ResumeLayout(false);
            _buttonsPanel.ResumeLayout(false);
            levelsRadioGroup.ResumeLayout(false);
            cardsRadioGroup.ResumeLayout(false);
            settingsLayout.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
