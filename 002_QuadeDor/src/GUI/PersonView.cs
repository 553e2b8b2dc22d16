/*
 * Displays the persons of one department in a list and shows the selected person in detail panes:
 * two property grids, cards, access levels, photo, responsible regions, identifiers, schedules and
 * documents. UpdateContent with a Tuple<Department, Person> sets the shared _personsDepartment,
 * builds the columns from the visible field descriptors for that department type and fills the
 * list. Each selection change calls updateMenuVisibility, which shows or hides the context-menu
 * items and rebuilds the type submenus from the current selection and user rights. Filling the
 * detail panes also asks the core for a fresh photo file, and ProcessCoreFileSentOrNotFound
 * reloads the photo once the core reports back. Saved splitter, grid and list layout is applied
 * while the controls are built and saved again when a splitter moves.
 */
namespace QuadeDor.GUI {
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Data;
   using System.Diagnostics;
   using System.Drawing;
   using System.Drawing.Printing;
   using System.IO;
   using System.Linq;
   using System.Linq.Expressions;
   using System.Text;
   using System.Windows.Forms;

   using AM.GUI.Theme;

   using DRAREREX.Misc;

   using QuadeDor.Objects;
   using QuadeDor.StorageObjects;

   using JaldeRen;

   using Properties = QuadeDor.account_manager_run.Properties;

   internal class PersonView : StorageViewBase<Person> {
      #region fields
      /// <summary>
      /// One default photo shared by all views; updatePersonPhoto compares against this instance by
      /// reference so it does not reassign the same image.
      /// </summary>
      private static readonly Image _personDefaultImageInstance = Properties.Resources.person_default_photo;
         
      /// <summary>
      /// Photo loaded from the local photo file; this view owns it and disposes it before each
      /// reload in updatePersonPhoto, and GetModifyForm hands it to the single-person edit form.
      /// </summary>
      private Image _personImageMemCopy;
      /// <summary>
      /// Department whose persons are listed; only UpdateContent sets it from a
      /// Tuple&lt;Department, Person&gt;. While it is null the create button and menu are disabled,
      /// Ctrl+N does nothing, AddItemToObjectsView ignores new persons and GetCreationForm throws.
      /// </summary>
      private Department _personsDepartment;
      /// <summary>
      /// The context-menu items below are created hidden in the constructor, and
      /// updateMenuVisibility switches them on and off for each selection.
      /// </summary>
      private System.Windows.Forms.ToolStripMenuItem _printCardMenuItem;
      private System.Windows.Forms.ToolStripMenuItem _bulkChangeMenuItem;
      private System.Windows.Forms.ToolStripMenuItem _changeDepartmentMenuItem;
      private System.Windows.Forms.ToolStripMenuItem _customSearchMenuItem;
      private System.Windows.Forms.ToolStripMenuItem _navigateToLocationMenuItem;
      private System.Windows.Forms.ToolStripMenuItem _makeCardReportMenuItem;
      private System.Windows.Forms.ToolStripMenuItem _makePersonsReportMenuItem;
      private System.Windows.Forms.ToolStripMenuItem _makePersonsResponsibleMenuItem;
      /// <summary>
      /// Created lazily by updateChangeDepTypeMenuItem, which also rebuilds its drop-down entries
      /// on every selection change.
      /// </summary>
      private System.Windows.Forms.ToolStripMenuItem _changeDepartmentTypeMenuItem;
      private System.Windows.Forms.ToolStripMenuItem _fastLockUnlockMenuItem;
      private System.Windows.Forms.ToolStripMenuItem _moveToRegionMenuItem;
      /// <summary>
      /// Copy of the descriptors last passed to updateColumnsAndSortDelegates; items created or
      /// updated later take their extra cells from it, so it must stay in step with the columns. It
      /// is null while only the two fixed columns exist.
      /// </summary>
      private List<CustomFieldDescriptor> _visibleDepTypeDescriptors;
      /// <summary>
      /// Read once in the constructor from the "isX64Server" parameter; when true, the photo path
      /// sent to the core starts with "\..".
      /// </summary>
      private readonly bool _isX64Server;
         private System.ComponentModel.IContainer components;
      private System.Windows.Forms.SplitContainer personSplitter;
      private ColorizedListView mainListView;
      private System.Windows.Forms.SplitContainer cardsPhotoSplitter;
      private System.Windows.Forms.PictureBox personPhoto;
      private System.Windows.Forms.SplitContainer levelsCardsPhotoSplitter;
      private ColorizedListView cardsListView;
      private ColorizedListView levelsList;
      private ColorizedListView responsiblesList;
      private ColorizedPropertyGrid commonPropGrid;
      private System.Windows.Forms.ColumnHeader cardColumn;
      private System.Windows.Forms.ColumnHeader levelColumn;
      private System.Windows.Forms.ColumnHeader commentColumn;
      private System.Windows.Forms.ColumnHeader tempBeginHeader;
      private System.Windows.Forms.ColumnHeader tempExpiredHeader;
      private System.Windows.Forms.ColumnHeader commentHeader;
      private System.Windows.Forms.ColumnHeader regionNameColumn;
      private System.Windows.Forms.ColumnHeader regionIdColumn;
      private System.Windows.Forms.SplitContainer propSplitter;
      private System.Windows.Forms.TabControl propTab;
      private ColorizedTabPage commonPropPage;
      private ColorizedTabPage exPropPage;
      private ColorizedTabPage responsiblesPage;
      private ColorizedTabPage identifiersPage;
      private ColorizedTabPage worktimePage;
      private ColorizedPropertyGrid exPropGrid;
      private System.Windows.Forms.Label personFIOLabel;
      private System.Windows.Forms.Panel obviousButtonsPanel;
      private ColorizedButton obviousCreateButton;
      private ColorizedButton obviousDeleteButton;
      private ColorizedButton obviousSearchButton;
      private System.Windows.Forms.SplitContainer scheduleDocsSplitter;
      private ColorizedListView schedulesListView;
      private System.Windows.Forms.ColumnHeader schNameColumn;
      private System.Windows.Forms.ColumnHeader schTypeColumn;
      private System.Windows.Forms.ColumnHeader schBeginColumn;
      private System.Windows.Forms.ColumnHeader schEndColumn;
      private ColorizedListView docListView;
      private System.Windows.Forms.ColumnHeader docNameHeader;
      private System.Windows.Forms.ColumnHeader docTypeColumn;
      private System.Windows.Forms.ColumnHeader docBeginColumn;
      private System.Windows.Forms.ColumnHeader docEndColumn;
      /// <summary>
      /// Content of the identifiers tab; UpdateObjectViewProperties refreshes it for the selected
      /// person, or with null when nothing is selected.
      /// </summary>
      private IdentifiersView _identifiersView;
      #endregion fields
      #region methods
      /// <summary>
      /// Rebuilds the main list columns: a 250-pixel name column, a number column, then one centred
      /// column per descriptor with the descriptor in Tag and its DBName as Name. Sort delegates
      /// are set up only when descriptors are given, so a null argument leaves only the two fixed
      /// columns.
      /// </summary>
      protected void updateColumnsAndSortDelegates(IEnumerable<CustomFieldDescriptor> descriptors) {
            // Copied into a new list so the stored set does not depend on re-enumerating the
            // caller's sequence, which is enumerated again below.
            _visibleDepTypeDescriptors = descriptors == null ? null : new List<CustomFieldDescriptor>(descriptors);
            var columns = new List<ColumnHeader> {
                  new ColumnHeader { Text = Properties.Resources.GUIPersonViewMainColumnName, Width = 250 },
                  new ColumnHeader { Text = Properties.Resources.GUICommonNumber }
                  };
            if (descriptors != null) {
                  columns.AddRange(descriptors.Select(d => new ColumnHeader {
                        Name = d.DBName,
                        Text = d.Title,
                        Tag = d,
                  TextAlign = HorizontalAlignment.Center
                  }));
               setupSortDelegates(new PersonFieldListViewSorter());
                  }
            // All columns are replaced at once, so callers must rebuild the items' cells to match,
            // as setAndSaveVisibleDescriptors and UpdateContent do.
            mainListView.Columns.Clear();
            mainListView.Columns.AddRange(columns.ToArray());
         }

      /// <summary>
      /// Collects the CoreId of every selected person and hands them to a report processor built
      /// from the root's connection string, logged user id and core id. With no selection nothing
      /// happens.
      /// </summary>
      private void onPersonsReport(object sender, EventArgs args) {
         if(mainListView.SelectedItems.Count == 0) {
                return;
                  }
         var reportGenerator = CoreSingleton.Get().ReportController.CreateProcessor(rootInstance.ConnectionString, rootInstance.LoggedUserId, rootInstance.CoreId);
         List<string> personsIds = new List<string>();
         foreach(PersonListItem selectedPersonListItem in mainListView.SelectedItems) {
            personsIds.Add(selectedPersonListItem.StorageObject.CoreId);
               }
         reportGenerator.ProcessPersonsReports(personsIds);
         }
      internal IdentifiersView GetIdentifiersView() {
         return _identifiersView;
      }
      /// <summary>
      /// Lets the user pick a region in a search form; on confirmation it raises a ToLocation
      /// navigation request carrying the region and the selected persons. Cancelling the form does
      /// nothing.
      /// </summary>
      private void onSetResponsibility(object sender, EventArgs args) {
         if(mainListView.SelectedItems.Count == 0) {
                return;
                  }
         CoreRegion selectedres;
         if(ObjTreeSearchFormBase<CoreRegion>.CreateRegionSearchForm().DoSearch(out selectedres)) {
            var selectedPersons = new List<Person>();
            foreach(PersonListItem selectedPersonListItem in mainListView.SelectedItems) {
               selectedPersons.Add(selectedPersonListItem.StorageObject);
                     }
            RaiseNavigateRequest(NavigationPoint.ToLocation, selectedres, selectedPersons);
               }

         }

      /// <summary>
      /// Reports on one access card: it acts only when exactly one card is selected, matching the
      /// rule onCardsListViewSelectionChanged uses to show this menu item.
      /// </summary>
      private void onCardReport(object sender, EventArgs args) {
         if(cardsListView.SelectedItems.Count != 1) {
                return;
            }
         var selectedCardListViewItem = (cardsListView.SelectedItems[0] as CardListItem);
         // The "as" cast yields null for any other item type, and then no report is made.
         if(selectedCardListViewItem != null)
            CoreSingleton.Get().ReportController.CreateProcessor(rootInstance.ConnectionString, rootInstance.LoggedUserId, rootInstance.CoreId)
               .ProcessAccessCardReports(selectedCardListViewItem.Card.Facility, selectedCardListViewItem.Card.CardCode);
      }
      /// <summary>
      /// Shows the quick lock/unlock item only when every selected person has an "is_locked" field
      /// that is visible for that person's type and all values agree. Example: values true, true
      /// show the unlock text and icon; true, false hide the item; an empty selection hides it too.
      /// </summary>
      private void updateFastLockUnlockMenuItem(List<Person> persons) {
         if(persons.Count <= 0) {
            _fastLockUnlockMenuItem.Visible = false;
            return;
               }
         bool? isLocked = null;
         foreach(Person p in persons) {
            PersonField pF = p.Fields.FirstOrDefault(f => f.Descriptor.DBName == "is_locked");
            if(pF == null) {
               _fastLockUnlockMenuItem.Visible = false;
                  return;
                  }
            bool isHidden; string category;
            // Either a true return from the option lookup or a true isHidden counts as hidden and
            // hides the item for the whole selection.
            if(rootInstance.GetFieldOptionsByDepTypeIndex(p.TypeIndex, pF.Descriptor, out isHidden, out category) || isHidden) {
               _fastLockUnlockMenuItem.Visible = false;
                  return;
                  }
            // The first person's value becomes the one that every later person must match.
            if(!isLocked.HasValue) {
               isLocked = (bool)pF.Value;
               continue;
                  }
            if(isLocked.Value != (bool)pF.Value) {
               _fastLockUnlockMenuItem.Visible = false;
                  return;
            }
               }

         // When the persons are locked the item offers unlocking, and when they are unlocked it
         // offers locking; onFastLocUnlock then flips the value.
         _fastLockUnlockMenuItem.Image = isLocked.Value ? Properties.Resources.user_unlock : Properties.Resources.user_lock;
         _fastLockUnlockMenuItem.Text = isLocked.Value ? Properties.Resources.GUIPersonMenuFastUnlock : Properties.Resources.GUIPersonMenuFastLock;
         _fastLockUnlockMenuItem.Visible = true;
         }
      /// <summary>
      /// Rebuilds the type entries on every selection change. The create submenu lists a null entry
      /// plus every department type, but only when the user may change types. The change-type
      /// submenu lists the null entry and every type except the one that all selected persons
      /// already share. A null entry stands for type index 0 in both onCreateTyped and
      /// onChangeType.
      /// </summary>
      private void updateChangeDepTypeMenuItem(List<Person> persons) {
         if(_changeDepartmentTypeMenuItem == null) {
            // Starts hidden; updateMenuVisibility sets its visibility after this method returns.
            _changeDepartmentTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem(Properties.Resources.GUIPersonTypeChangeMenu, Properties.Resources.misc_switch) { Visible = false };
               }
         _changeDepartmentTypeMenuItem.DropDownItems.Clear();
         List<DepartmentType> allDepTypes = CoreSingleton.Get().Root.FindAllChildren<DepartmentType>(false);
         // Sorted so both submenus list types in the order that DepartmentType's comparison
         // defines.
         allDepTypes.Sort();
         if(CreateMenuItem != null) {
            CreateMenuItem.DropDownItems.Clear();
            if(CoreSingleton.Get().Rights.ChangeTypePossible) {
               CreateMenuItem.DropDownItems.Add(new DepTypeToolStripItem(null, onCreateTyped));
               CreateMenuItem.DropDownItems.AddRange(allDepTypes.Select(dt => new DepTypeToolStripItem(dt, onCreateTyped)).ToArray());
               }
               }
         // Example: types 2 and 2 give depIndexToSkip 2, so the type-2 entry is left out; types 2
         // and 3 give -1, so nothing is skipped; all type 0 drops the null entry. For an empty
         // list the distinct count is 0, so First() is never called.
         bool allTypesTheSame = persons.Select(p => p.TypeIndex).Distinct().Count() == 1;
         int depIndexToSkip = allTypesTheSame ? persons.First().TypeIndex : -1;
         if(persons.Count > 0) {
            if(depIndexToSkip != 0) {
               _changeDepartmentTypeMenuItem.DropDownItems.Add(new DepTypeToolStripItem(null, onChangeType));
                     }
            _changeDepartmentTypeMenuItem.DropDownItems.AddRange(allDepTypes.Where(dt => dt.TypeIndex != depIndexToSkip).Select(dt => new DepTypeToolStripItem(dt, onChangeType)).ToArray());
            }
         if(allDepTypes.Count > 0 && persons.Count > 0) {
            // Inserted at index 1, after the context menu's first item, like the items added in
            // the constructor.
            mainListView.ContextMenuStrip.Items.Insert(1, _changeDepartmentTypeMenuItem);
         }
      }
      #endregion methods

      /// <summary>
      /// With the DelUsrRestrict right off, removal is always allowed. Otherwise removal is refused
      /// when any custom identifier is owned by this object, and warningString gets the person's
      /// name, the restriction message and the linked identifiers.
      /// </summary>
      protected override bool canObjectBeRemoved(StorageObject obj, out string warningString) {
         warningString = string.Empty;
         if(!CoreSingleton.Get().Rights.DelUsrRestrict) {
            return true;
                  }
         // Owners are matched by CoreId, not by reference.
         var objIdentifiers = CoreSingleton.Get().Storage.CustomIdentifiers.Where(cii => cii.Owner.CoreId == obj.CoreId).ToList();
         if(objIdentifiers.Count == 0) {
            return true;
                  }

         // The cast assumes obj is a Person, which holds for objects shown in this view.
         StringBuilder builder = new StringBuilder((obj as Person).GetPersonFIO());
         builder.AppendLine();
         builder.AppendLine();
         builder.AppendLine(Properties.Resources.GUIDeleteRestrictedByLinks);
         builder.AppendLine();
         builder.AppendLine();

         Utils.AppendDeleteWarningData(builder, 5, objIdentifiers, Properties.Resources.GUIDeletePersonLinkToCII);

         warningString = builder.ToString();
         return false;
      }

      /// <summary>
      /// InitializeComponent must run first because every later step uses its controls, and it also
      /// applies saved layout. Each menu item is inserted at index 1, so the last one inserted ends
      /// up first: after index 0 come navigate, print, change department, bulk change, responsible,
      /// move to region and quick lock/unlock. mainListView.ContextMenuStrip is used only after
      /// initializeViewLogic has run. The final updateMenuVisibility call sets visibility for the
      /// empty starting selection.
      /// </summary>
      internal PersonView(Root root, Guid viewGuid, WaitController waitController, bool canCreateItems, bool hasSearch) : base(root, viewGuid, waitController) {
         InitializeComponent(root, waitController);
         _isX64Server = root.DrarerexParams.GetParamAsBool("isX64Server");
         // This button passes a null parent, while Ctrl+N passes _personsDepartment;
         // GetCreationForm places the new person in _personsDepartment either way.
         obviousCreateButton.Click += (s, e) => {
            if(_personsDepartment != null) {
               DoCreate(typeof(Person), null, null);
                  }
               };
         obviousDeleteButton.Click += (s, e) => { DoRemove(); };
         schedulesListView.MouseDoubleClick += onScheduleDoubleClick;
         docListView.MouseDoubleClick += onDocumentDoubleClick;
         _personsDepartment = null;
         // No department yet, so only the two fixed columns are created.
         updateColumnsAndSortDelegates(null);
         initializeViewLogic(canCreateItems, true, true);
         // Created with empty text; updateFastLockUnlockMenuItem sets the text and icon whenever
         // it shows the item.
         _fastLockUnlockMenuItem = new System.Windows.Forms.ToolStripMenuItem("", null, onFastLocUnlock) { Visible = false };
         mainListView.ContextMenuStrip.Items.Insert(1, _fastLockUnlockMenuItem);
         _moveToRegionMenuItem = new System.Windows.Forms.ToolStripMenuItem(Properties.Resources.GUIPersonLocChangeMenuItem, Properties.Resources.location_change, moveToRegion) { Visible = false };
         mainListView.ContextMenuStrip.Items.Insert(1, _moveToRegionMenuItem);
         _makePersonsResponsibleMenuItem = new System.Windows.Forms.ToolStripMenuItem(Properties.Resources.GUIPersonSetResponsibleMenu, Properties.Resources.misc_responsible, onSetResponsibility) { Visible = false };
         mainListView.ContextMenuStrip.Items.Insert(1, _makePersonsResponsibleMenuItem);
         _bulkChangeMenuItem = new System.Windows.Forms.ToolStripMenuItem(Properties.Resources.GUIPersonBulkChangesMenu, Properties.Resources.misc_bulk_change, onBulkChange) { Visible = false };
         mainListView.ContextMenuStrip.Items.Insert(1, _bulkChangeMenuItem);
         _changeDepartmentMenuItem = new System.Windows.Forms.ToolStripMenuItem(Properties.Resources.GUIPersonViewMenuChangeDep, Properties.Resources.misc_change, onChangeDepartment) { Visible = false };
         mainListView.ContextMenuStrip.Items.Insert(1, _changeDepartmentMenuItem);
         _printCardMenuItem = new System.Windows.Forms.ToolStripMenuItem(Properties.Resources.GUIPersonViewMenuPrintCard, Properties.Resources.misc_print_card, onPrintCard) { Visible = false };
         mainListView.ContextMenuStrip.Items.Insert(1, _printCardMenuItem);
         _navigateToLocationMenuItem = new System.Windows.Forms.ToolStripMenuItem(Properties.Resources.GUIPersonViewMenuNavigateLoc, Properties.Resources.misc_location, onNavigateToLocation) { Visible = false };
         mainListView.ContextMenuStrip.Items.Insert(1, _navigateToLocationMenuItem);
         _makeCardReportMenuItem = new System.Windows.Forms.ToolStripMenuItem(Properties.Resources.GUIReportMenuAccessCardReport, Properties.Resources.misc_report, onCardReport) { Visible = false };
            _makePersonsReportMenuItem = new System.Windows.Forms.ToolStripMenuItem(Properties.Resources.GUIReportMenuPersonsReport, Properties.Resources.misc_report, onPersonsReport) { Visible = false };
         // Both report items are added only when a report controller exists; otherwise they stay
         // out of every menu.
         if(CoreSingleton.Get().ReportController != null) {
            // The cards list gets its own context menu only here, holding just the card report
            // item.
            cardsListView.ContextMenuStrip = new ContextMenuStrip();
            cardsListView.ContextMenuStrip.Items.Add(_makeCardReportMenuItem);
            mainListView.ContextMenuStrip.Items.Add(_makePersonsReportMenuItem);
                  }
         if(hasSearch) {
            // Takes the search submenu from a freshly built GetTopMenuItems array, so the items it
            // holds are not shared with another menu.
            _customSearchMenuItem = GetTopMenuItems().First() as System.Windows.Forms.ToolStripMenuItem;
            mainListView.ContextMenuStrip.Items.Add(_customSearchMenuItem);
            obviousSearchButton.Visible = true;
                  }
         if(canCreateItems) {
            obviousCreateButton.Visible = true;
                  }
         updateMenuVisibility();

         levelsList.ShowItemToolTips = true;

         // Double buffering is turned on for all six lists of the view.
         JaldeRen.GUIHelper.SetListViewDoubleBuffered(mainListView);
         JaldeRen.GUIHelper.SetListViewDoubleBuffered(levelsList);
         JaldeRen.GUIHelper.SetListViewDoubleBuffered(cardsListView);
         JaldeRen.GUIHelper.SetListViewDoubleBuffered(responsiblesList);
         JaldeRen.GUIHelper.SetListViewDoubleBuffered(schedulesListView);
         JaldeRen.GUIHelper.SetListViewDoubleBuffered(docListView);
            }
      /// <summary>
      /// The document list has MultiSelect off, so the check admits the single selected item; it
      /// navigates to the worktime view for the linked document.
      /// </summary>
      private void onDocumentDoubleClick(object sender, MouseEventArgs e) {
         if(docListView.SelectedItems.Count == 1) {
            var item = docListView.SelectedItems[0] as PersonDocumentListViewItem;
            RaiseNavigateRequest(NavigationPoint.ToWorktime, item.DocumentLink.Document, null);
            }
         }
      /// <summary>
      /// Same as the document handler, but navigates to the linked schedule.
      /// </summary>
      private void onScheduleDoubleClick(object sender, MouseEventArgs e) {
         if(schedulesListView.SelectedItems.Count == 1) {
            var item = schedulesListView.SelectedItems[0] as ScheduleLinkListViewItem;
            RaiseNavigateRequest(NavigationPoint.ToWorktime, item.Link.Schedule, null);
            }
         }

      /// <summary>
      /// Subscribes only once a window handle exists; OnHandleDestroyed unsubscribes, so the root
      /// stops calling into a view whose handle is gone.
      /// </summary>
      protected override void OnHandleCreated(EventArgs e) {
         base.OnHandleCreated(e);
         rootInstance.OnPersonRegionChanged += onPersonRegionChanged;
         }
      protected override void OnHandleDestroyed(EventArgs e) {
         rootInstance.OnPersonRegionChanged -= onPersonRegionChanged;
         base.OnHandleDestroyed(e);
         }
      /// <summary>
      /// Invoke runs the refresh on the control's thread, so the handler works when the root raises
      /// the event from another thread. Only the header label is refreshed, and only when the
      /// changed person is the single selected one.
      /// </summary>
      protected virtual void onPersonRegionChanged(object sender, PersonRegionChangedArgs e) {
         Invoke(new Action(() => {
            var viewedPerson = GetCurrentlySelectedViewObject() as Person;
            if(viewedPerson != null && e.Person == viewedPerson) {
               updatePersonFIOLabel(viewedPerson);
                  }
               }));
         }

      /// <summary>
      /// Builds six search entries, each tagged with a PersonSearchCommonFilters value that
      /// onMenuSearchBy switches on. New instances are built on each call because a ToolStripItem
      /// can belong to only one menu at a time.
      /// </summary>
      private SearchMenuItem[] getSearchMenuItems() {
         return new[] {new SearchMenuItem(Properties.Resources.GUIPersonViewMenuSurname, null, PersonSearchCommonFilters.Surname, onMenuSearchBy),
                  new SearchMenuItem(Properties.Resources.GUIPersonViewMenuNumber, null, PersonSearchCommonFilters.Id, onMenuSearchBy),
                  new SearchMenuItem(Properties.Resources.GUIPersonViewMenuCard, null, PersonSearchCommonFilters.Cards, onMenuSearchBy),
                  new SearchMenuItem(Properties.Resources.GUIPersonViewMenuCardReader, null, PersonSearchCommonFilters.CardByReader, onMenuSearchBy),
                  new SearchMenuItem(Properties.Resources.GUIPersonViewMenuAL, null, PersonSearchCommonFilters.AccessLevel, onMenuSearchBy),
                  new SearchMenuItem(Properties.Resources.GUIPersonViewMenuCommon, null, PersonSearchCommonFilters.Common, onMenuSearchBy),
                  };
         }
      /// <summary>
      /// Wraps the search entries in a single top-level submenu with the search icon.
      /// </summary>
      internal ToolStripItem[] GetTopMenuItems() {
         return new System.Windows.Forms.ToolStripMenuItem[] { new System.Windows.Forms.ToolStripMenuItem(Properties.Resources.GUIPersonViewMenuSearch, Properties.Resources.misc_search, getSearchMenuItems()) };
         }

      /// <summary>
      /// Lists the layout pieces whose state is saved: four splitters, both property grids and the
      /// button panel's visibility. getParamControls then adds the main list.
      /// </summary>
      protected List<ParamsControl> getParamControlsWithoutMainListView() {
         return new List<ParamsControl> {
                new ParamsSplitConatainer(personSplitter),
                new ParamsSplitConatainer(propSplitter),
                new ParamsSplitConatainer(levelsCardsPhotoSplitter),
                new ParamsSplitConatainer(cardsPhotoSplitter),
                new ParamsPropertyGrid(exPropGrid),
                new ParamsPropertyGrid(commonPropGrid),
                new ParamsSimpleVisibilityControl(obviousButtonsPanel),
                };
            }
      protected override List<ParamsControl> getParamControls() {
         var res = getParamControlsWithoutMainListView();
         res.Add(new ParamsListView(mainListView));
         return res;
         }

      /// <summary>
      /// Virtual so a derived view can restore its main list differently; applyGUIParamsAndGetSize
      /// calls it last.
      /// </summary>
      protected virtual void applyMainListViewParams(ViewGUIParamsBase guiParams) {
         ParamsListView.Setup(mainListView, guiParams.Controls);
         }
      /// <summary>
      /// Called from InitializeComponent to get the view size. Without saved parameters for this
      /// ViewGuid it attaches the change handlers directly and returns the designed size. Otherwise
      /// each splitter and the panel are restored from the saved parameters with the same handlers,
      /// the main list is restored, and the saved client size is returned.
      /// </summary>
      private Size applyGUIParamsAndGetSize() {
         ViewGUIParamsBase guiParams = null;
         if(!VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(ViewGuid, out guiParams)) {
            personSplitter.SplitterMoved += onAnySplitterMoved;
            propSplitter.SplitterMoved += onAnySplitterMoved;
            levelsCardsPhotoSplitter.SplitterMoved += onAnySplitterMoved;
            cardsPhotoSplitter.SplitterMoved += onAnySplitterMoved;
            propSplitter.SplitterMoved += onAnySplitterMoved;
            obviousButtonsPanel.VisibleChanged += (s, e) => updateViewGUIParameters();
            // Same as the designed size of personSplitter.
            return new Size(992, 588);
            }
         ParamsSplitConatainer.Setup(personSplitter, guiParams.Controls, onAnySplitterMoved);
         ParamsSplitConatainer.Setup(propSplitter, guiParams.Controls, onAnySplitterMoved);
         ParamsSplitConatainer.Setup(levelsCardsPhotoSplitter, guiParams.Controls, onAnySplitterMoved);
         ParamsSplitConatainer.Setup(cardsPhotoSplitter, guiParams.Controls, onAnySplitterMoved);
         ParamsSplitConatainer.Setup(propSplitter, guiParams.Controls, onAnySplitterMoved);
         ParamsSimpleVisibilityControl.Setup(obviousButtonsPanel, guiParams.Controls, (s, e) => updateViewGUIParameters());
                  applyMainListViewParams(guiParams);
         return guiParams.ClientSize;
                  }

      /// <summary>
      /// Ctrl+N creates a person when the list has focus and a department is set, Ctrl+Shift+M
      /// toggles the button panel, and Ctrl+A selects every item inside BeginUpdate/EndUpdate.
      /// Every key still goes to the base, so none is consumed here.
      /// </summary>
      protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
         // Extra modifiers are not excluded, so Ctrl+Shift+N also creates a person.
         if(mainListView.Focused && _personsDepartment != null && keyData.HasFlag(Keys.Control) && (keyData & Keys.KeyCode) == Keys.N) {
            DoCreate(typeof(Person), _personsDepartment, null);
            }
         if(keyData.HasFlag(Keys.Control) && keyData.HasFlag(Keys.Shift) && (keyData & Keys.KeyCode) == Keys.M) {
            obviousButtonsPanel.Visible = !obviousButtonsPanel.Visible;
            }
         // Extra modifiers are not excluded here either, so Ctrl+Shift+A also selects all.
         if(keyData.HasFlag(Keys.Control) && (keyData & Keys.KeyCode) == Keys.A) {
            ObjectsListView.BeginUpdate();
            foreach(PersonListItem item in ObjectsListView.Items) {
               item.Selected = true;
                  }
            ObjectsListView.EndUpdate();
            }
         return base.ProcessCmdKey(ref msg, keyData);
               }

      /// <summary>
      /// Acts only for a single selection; the person itself is the navigation target.
      /// </summary>
      private void onNavigateToLocation(object sender, EventArgs e) {
         if(mainListView.SelectedItems.Count == 1) {
            RaiseNavigateRequest(NavigationPoint.ToPersonLocation, (mainListView.SelectedItems[0] as PersonListItem).StorageObject);
               }
         }

      /// <summary>
      /// A null type means index 0. For one person the change starts only if the type differs. For
      /// several persons all of them are passed on, including those already of that type.
      /// </summary>
      private void onChangeType(DepartmentType depType) {
         int newTypeIndex = depType == null ? 0 : depType.TypeIndex;
         if(mainListView.SelectedItems.Count == 1) {
            var selectedPerson = (mainListView.SelectedItems[0] as PersonListItem).StorageObject;
            if(selectedPerson.TypeIndex != newTypeIndex) {
               BeginModifyObject(selectedPerson, newTypeIndex);
               }
         } else if(mainListView.SelectedItems.Count > 1) {
            var selectedPersons = new List<StorageObject>();
            foreach(PersonListItem s in mainListView.SelectedItems) {
               selectedPersons.Add(s.StorageObject);
               }
            BeginModifyObjects(selectedPersons, newTypeIndex);
               }
         }

            /// <summary>
            /// The chosen type index goes to GetCreationForm as exData, where an int overrides the
            /// department's type.
            /// </summary>
            private void onCreateTyped(DepartmentType depType) {
         if(_personsDepartment != null) {
            DoCreate(typeof(Person), _personsDepartment, depType == null ? 0 : depType.TypeIndex);
               }
         }
      /// <summary>
      /// In order: a selection is required, the ChangeDepPossible right is checked with an error
      /// box, a department is chosen, the change is refused when all persons are already there, and
      /// then owners are changed and saved. Example: persons in A and B with A chosen are not all
      /// in one department, so both are assigned to A.
      /// </summary>
      private void onChangeDepartment(object sender, EventArgs e) {
         if(mainListView.SelectedItems.Count == 0) {
            return;
            }
         if(!CoreSingleton.Get().Rights.ChangeDepPossible) {
            MessageBox.Show(Properties.Resources.GUILogicRightDepChangeRestrict, Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
            }
         var selectedPersons = new List<Person>();
         foreach(PersonListItem selectedPersonListItem in mainListView.SelectedItems) {
            selectedPersons.Add(selectedPersonListItem.StorageObject);
            }
         Department selectedDepartment;
         if(!ObjListSearchFormBase<Department>.CreateDepartmentSearchForm().DoSearch(out selectedDepartment)) {
            return;
            }

         if(selectedPersons.All(p => p.Owner == selectedPersons.First().Owner) && selectedPersons.First().Owner == selectedDepartment) {
            MessageBox.Show(selectedPersons.Count > 1 ? Properties.Resources.GUIPersonViewPersonsAlreadyInThisDep : Properties.Resources.GUIPersonViewPersonAlreadyInThisDep, Properties.Resources.GUILogicActionDecline, MessageBoxButtons.OK);
            return; 
                  }

         // The owner is changed in memory before the update is pushed; PreUpdateItem then drops
         // these persons from the list because they no longer belong to the shown department.
         selectedPersons.ForEach(p => p.Owner = selectedDepartment);
         if(selectedPersons.Count == 1) {
            ProcessUpdateItem(selectedPersons.First());
         } else {
            ProcessUpdateItems(selectedPersons.Cast<StorageObject>().ToList());
               }
         }
      /// <summary>
      /// Always reports the item as handled. A person whose owner is no longer the shown department
      /// is removed from the list. Otherwise its cells are rebuilt from the current visible
      /// descriptors, and the detail panes are refreshed when it is the single selected person.
      /// </summary>
      protected override bool PreUpdateItem(IStorageObjectViewItem listItem, bool isItemSelectedSingle) {
         var concreteListItem = listItem as PersonListItem;
         Person person = concreteListItem.StorageObject;
         if(person.Owner != _personsDepartment) {
            mainListView.Items.Remove(listItem as PersonListItem);
            return true;
                  }
         concreteListItem.UpdateEx(getPersonProperties(person.TypeIndex, person.Fields, _visibleDepTypeDescriptors, personListItemDataCreator));
         if(isItemSelectedSingle) {
            UpdateObjectViewProperties(person);
                  }
         return true;
         }
      /// <summary>
      /// Needs at least two selected persons; one person is edited through the normal edit path
      /// instead.
      /// </summary>
      private void onBulkChange(object sender, EventArgs e) {
         if(mainListView.SelectedItems.Count <= 1) {
            return;
                  }
         var selectedPersons = new List<StorageObject>();
         foreach(PersonListItem s in mainListView.SelectedItems) {
            selectedPersons.Add(s.StorageObject);
                  }
         BeginModifyObjects(selectedPersons);
         }
      /// <summary>
      /// Flips "is_locked" on each selected person and saves them all in one batch, then refreshes
      /// the menus so the item's text matches the new state. The item is shown only when every
      /// selected person has a visible is_locked field with the same value, so all end up in the
      /// same new state.
      /// </summary>
      private void onFastLocUnlock(object sender, EventArgs e) {
         if(mainListView.SelectedItems.Count <= 0) {
            return;
                  }
         var selectedPersons = new List<StorageObject>();
         foreach(PersonListItem s in mainListView.SelectedItems) {
            PersonField pF = s.StorageObject.Fields.FirstOrDefault(f => f.Descriptor.DBName == "is_locked");
            pF.Value = !(bool)pF.Value;
            selectedPersons.Add(s.StorageObject);
               }
         ProcessUpdateItems(selectedPersons);
         updateMenuVisibility();

         }
      /// <summary>
      /// Moves persons by emulating an access event at a reader. It needs a selection and the
      /// ChangeRegionPossible right, and at most one distinct known location. Only readers with
      /// both regions set are used; when a location is known, the reader must touch that location.
      /// One usable reader is taken directly, and several are offered in a picker. The move happens
      /// after the user confirms.
      /// </summary>
      private void moveToRegion(object sender, EventArgs e) {
         var selectedItems = mainListView.GetSelectedItems<PersonListItem>();
         if(selectedItems.Count <= 0) {
            return;
         }

         if(!CoreSingleton.Get().Rights.ChangeRegionPossible) {
            MessageBox.Show(Properties.Resources.GUIPersonLocRightsRestrict, Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
               }
         // Persons without a location are ignored. Example: one person in R and one with no
         // location give [R], but persons in R and S give two locations and the method stops
         // silently.
         var locations = selectedItems.Where(p => p.StorageObject.Location != null).Select(p => p.StorageObject.Location).Distinct().ToList();
         if(locations.Count > 1) {
            return;
               }
         var correctReaders = rootInstance.GetStorage().Readers.Where(r => r.RegionIn != null && r.RegionOut != null);
         List<Reader> availableReaders = locations.Count == 0 ? correctReaders.ToList() : correctReaders.Where(r => r.RegionIn == locations.First() || r.RegionOut == locations.First()).ToList();
         if(availableReaders.Count == 0) {
            MessageBox.Show(Properties.Resources.GUIPersonLocNoUsefulReaders, Properties.Resources.GUILogicActionDecline);
            return;
               }

         Reader reader;
         if(availableReaders.Count == 1) {
            reader = availableReaders.First();
            } else {
            AccessPoinSearchForm apsf = new AccessPoinSearchForm(availableReaders, false, true);
            if(apsf.ShowDialog() != DialogResult.OK) {
               return;
            }
            // Only the first reader returned by the picker is used.
            reader = apsf.GetResult().First();
               }
         // Example: persons in R and a reader with RegionIn S and RegionOut R give entry, with
         // destination S; a reader with RegionIn R and RegionOut T gives exit, with destination T.
         // With no known location every move counts as entry into RegionIn.
         bool entry = locations.Count == 0 || reader.RegionOut == locations.First();
         string info;
         if(selectedItems.Count == 1) {
            var p = selectedItems.First().StorageObject;
            info = string.Format(Properties.Resources.GUIPersonLocSingleInfoFtm, p.GetPersonFIO(), p.CoreId, reader.Name, reader.CoreId, entry ? Properties.Resources.GUIPersonLocEntry : Properties.Resources.GUIPersonLocExit, (entry ? reader.RegionIn : reader.RegionOut).Name);
         } else {
            info = string.Format(Properties.Resources.GUIPersonLocMultiInfoFtm, selectedItems.Count, reader.Name, reader.CoreId, entry ? Properties.Resources.GUIPersonLocEntry : Properties.Resources.GUIPersonLocExit, (entry ? reader.RegionIn : reader.RegionOut).Name);
               }
         if(MessageBox.Show(info, Properties.Resources.GUIPersonLocChangeCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
            rootInstance.EmulateAccessEvent(selectedItems.Select(p => p.StorageObject).ToList(), reader, entry);
               }
         }
      /// <summary>
      /// Needs a selection and at least one installed printer; then it opens the print manager for
      /// the selected persons as a modal dialog that is disposed afterwards.
      /// </summary>
      private void onPrintCard(object sender, EventArgs e) {
         if(mainListView.SelectedItems.Count == 0) {
            return;
            }
            try {
                    // Zero printers is turned into an exception so that it shares the message path
                    // with any failure while reading the printer list.
                    if (PrinterSettings.InstalledPrinters.Count == 0) {
                        throw new Exception();
                        }
                } catch(Exception) {
                MessageBox.Show(Properties.Resources.GUIPrintNoAvaliablePrinters);
                return;
                }
         List<Person> selectedPersons = new List<Person>();

         foreach(PersonListItem selectedPerson in mainListView.SelectedItems) {
            selectedPersons.Add(selectedPerson.StorageObject);
            }
         using(var form = new PrintManagerForm()) {
            form.Adapt(selectedPersons);
            form.ShowDialog();
         }
         }

      /// <summary>
      /// New objects are added only when they belong to the shown department; with no department,
      /// every new object is ignored.
      /// </summary>
      protected override void AddItemToObjectsView(StorageObject obj) {
         if(_personsDepartment != null && (obj as Person).Owner == _personsDepartment) {
            base.AddItemToObjectsView(obj);
            }
         }

      /// <summary>
      /// Maps the chosen filter to preset expressions and a caption, then raises a search request.
      /// The Common entry sends a null expression array. CardByReader reads a card from a control
      /// reader and searches by its facility and code; with no readers, or when the dialog is
      /// cancelled, no request is raised.
      /// </summary>
      private void onMenuSearchBy(object sender, EventArgs e) {
         string criteria = string.Empty;
         var expressions = new List<ExpressionControl>();
         var searchFilter = (sender as SearchMenuItem).Filter;
         switch(searchFilter) {
            case PersonSearchCommonFilters.Id:
               expressions.Add(new CoreFieldFilter("id"));
               criteria = Properties.Resources.GUIPersonViewMenuByNumber;
               break;
            case PersonSearchCommonFilters.Surname:
               expressions.Add(new CoreFieldFilter("name"));
               criteria = Properties.Resources.GUIPersonViewMenuBySurname;
               break;
            case PersonSearchCommonFilters.Cards:
               expressions.Add(new CardsFilter());
               criteria = Properties.Resources.GUIPersonViewMenuByCard;
               break;
            case PersonSearchCommonFilters.AccessLevel:
               expressions.Add(new AccessLevelFilter());
               criteria = Properties.Resources.GUIPersonViewMenuByAL;
               break;
            case PersonSearchCommonFilters.CardByReader:
               var availableReaders = CoreSingleton.Get().Root.GetAvaliableControlReaders();
               if(availableReaders.Count == 0) {
                  System.Windows.Forms.MessageBox.Show(Properties.Resources.GUIPersonModNotAvaliableControlReaders, Properties.Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Information);
                  return;
               }
               using(var form = new PersonReadCardForm(CoreSingleton.Get().Root, availableReaders, null)) {
                  if(form.ShowDialog() != DialogResult.OK) {
                     return;
                  }
                  expressions.Add(new CardsFilter(form.CardResult.Facility, form.CardResult.CardCode));
                  criteria = Properties.Resources.GUIPersonViewMenuByCard;
               }
               break;
            default:
               criteria = Properties.Resources.GUIPersonViewMenuCommon;
               expressions = null;
               break;
            }
         // A null list becomes a null array rather than an empty one.
         RaisePersonSearchRequest(criteria, expressions == null ? null : expressions.ToArray());
         }

      /// <summary>
      /// A new context menu holding fresh search entries is built on each click and shown at the
      /// cursor.
      /// </summary>
      private void onObviousSearchButton(object sender, EventArgs e) {
         var cm = new System.Windows.Forms.ContextMenuStrip();
         cm.Items.AddRange(getSearchMenuItems());
         cm.Show(obviousSearchButton, obviousSearchButton.PointToClient(Cursor.Position));
            }

      /// <summary>
      /// Recomputes every item from the selection count and user rights. Example: with three
      /// selected, print, bulk change, report and responsible are shown, change department is shown
      /// if the right allows, and navigate is hidden. It also rebuilds the type submenus and the
      /// quick lock item.
      /// </summary>
      protected override void updateMenuVisibility() {
         var noneSelected = mainListView.SelectedItems.Count == 0;
         var oneSelected = mainListView.SelectedItems.Count == 1;

         if(_customSearchMenuItem != null) {
            _customSearchMenuItem.Visible = true;
                  }
         if(CreateMenuItem != null) {
            CreateMenuItem.Visible = _personsDepartment != null;
                  }

         _printCardMenuItem.Visible = !noneSelected;
         _bulkChangeMenuItem.Visible = mainListView.SelectedItems.Count > 1;
         _navigateToLocationMenuItem.Visible = oneSelected;
         _changeDepartmentMenuItem.Visible = !noneSelected && CoreSingleton.Get().Rights.ChangeDepPossible;
         _makePersonsReportMenuItem.Visible = !noneSelected;
         _makePersonsResponsibleMenuItem.Visible = !noneSelected;
         List<Person> gPersons = new List<Person>();
         foreach(PersonListItem listItem in mainListView.SelectedItems) {
            gPersons.Add(listItem.StorageObject);
            }
         updateChangeDepTypeMenuItem(gPersons);
         updateFastLockUnlockMenuItem(gPersons);
         // Same rule as moveToRegion: shown only when the selected persons have at most one
         // distinct known location.
         _moveToRegionMenuItem.Visible = !noneSelected && CoreSingleton.Get().Rights.ChangeRegionPossible && gPersons.Select(p => p.Location).Where(p => p != null).Distinct().Count() <= 1;
         _changeDepartmentTypeMenuItem.Visible = !noneSelected && CoreSingleton.Get().Rights.ChangeTypePossible;

         obviousCreateButton.Enabled = _personsDepartment != null;
         obviousDeleteButton.Enabled = !noneSelected;
         // The base method runs last, after this view's items are set.
         base.updateMenuVisibility();
         }
      /// <summary>
      /// Shows the card report item only for exactly one selected card.
      /// </summary>
      private void onCardsListViewSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
         _makeCardReportMenuItem.Visible = cardsListView.SelectedItems.Count == 1;
         }
      private void personListItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
         updateMenuVisibility();
         }

      /// <summary>
      /// Returns the stored visible descriptors for the shown department's type, or null when there
      /// is no department or nothing is stored.
      /// </summary>
      protected override IEnumerable<CustomFieldDescriptor> getVisibleDescriptors() {
         if(_personsDepartment == null) {
            return null;
                  }
         IEnumerable<CustomFieldDescriptor> visibleDescriptors;
         if(VolatileGUIParametersHelper.Get().TryGetDepTypeVisibleDescriptors(_personsDepartment.TypeIndex, out visibleDescriptors)) {
            return visibleDescriptors;
                  }
         return null;
         }
      /// <summary>
      /// Stores the set for the department type, rebuilds the columns and every item's cells from
      /// the new descriptors, then refreshes menus and column widths, all inside
      /// BeginUpdate/EndUpdate. Without a department nothing happens.
      /// </summary>
      protected override void setAndSaveVisibleDescriptors(IEnumerable<CustomFieldDescriptor> descriptors) {
         if(_personsDepartment != null) {
            VolatileGUIParametersHelper.Get().SetDepTypeVisibleDescriptors(_personsDepartment.TypeIndex, descriptors);
            mainListView.BeginUpdate();
            updateColumnsAndSortDelegates(descriptors);
            foreach(PersonListItem item in mainListView.Items) {
               item.UpdateEx(getPersonProperties(_personsDepartment.TypeIndex, item.StorageObject.Fields, descriptors, personListItemDataCreator));
                     }
            prepareMainListViewToUpdate();
            mainListView.EndUpdate();
                  }
         }

      /// <summary>
      /// A Tuple&lt;Department, Person&gt; reloads the list for that department and selects the
      /// given person. A Tuple&lt;int, int&gt; sets the icon index Item2 on items whose type is
      /// Item1 and returns early. Any other value only clears the detail panes. Afterwards an empty
      /// list clears the details, no selection selects the first item, and a single selection is
      /// focused and scrolled into view.
      /// </summary>
      internal override void UpdateContent(Storage storage, object extraData) {
         mainListView.BeginUpdate();
         if(extraData is Tuple<Department, Person>) {
            var typedData = extraData as Tuple<Department, Person>;
            // The list is cleared even when the new department is null, which leaves it empty.
            mainListView.Items.Clear();
            _personsDepartment = typedData.Item1;
            if(_personsDepartment != null) {
               IEnumerable<CustomFieldDescriptor> descriptors;
               if(!VolatileGUIParametersHelper.Get().TryGetDepTypeVisibleDescriptors(_personsDepartment.TypeIndex, out descriptors)) {
                  // The first time a department type is shown, its visible set is built from the
                  // cropped standard descriptors followed by the custom ones. It is then stored so
                  // later departments of the same type reuse it.
                  var combinedList = getDepartmentVisibleFieldDescriptors(_personsDepartment.TypeIndex, CoreUtils.GetCroppedStdPersonFieldDescriptors());
                  combinedList.AddRange(getDepartmentVisibleFieldDescriptors(_personsDepartment.TypeIndex, CoreSingleton.Get().Storage.CustomPersonFieldDescriptors));
                  VolatileGUIParametersHelper.Get().SetDepTypeVisibleDescriptors(_personsDepartment.TypeIndex, combinedList);
                  descriptors = combinedList;
                     }
               updateColumnsAndSortDelegates(descriptors);
               // Selection is set while the items are built; when the given person is null or not
               // in the department nothing is selected, and the first item gets selected below.
               mainListView.Items.AddRange(storage.Persons.Where(p => p.Owner == typedData.Item1).Select(p => new PersonListItem(p, getPersonProperties(p.TypeIndex, p.Fields, descriptors, personListItemDataCreator)) { Selected = p == typedData.Item2 }).ToArray());
                  }
         } else if(extraData is Tuple<int, int>) {
            var typedData = extraData as Tuple<int, int>;
            if(mainListView.Items.Count > 0) {
               foreach(PersonListItem personListItem in mainListView.Items) {
                  if(personListItem.StorageObject.TypeIndex == typedData.Item1) {
                     personListItem.ImageIndex = typedData.Item2;
                           }
                        }
                  }
               // The early return skips the column resize and the selection handling below.
               mainListView.EndUpdate();
            return;
            } else {
               UpdateObjectViewProperties(null);
                  }
         prepareMainListViewToUpdate();
         mainListView.EndUpdate();
         if(mainListView.Items.Count == 0) {
            UpdateObjectViewProperties(null);
            return;
                  }
         if(mainListView.SelectedItems.Count == 0) {
            // Selecting the first item raises ItemSelectionChanged, which refreshes the menus
            // again.
            mainListView.Items[0].Selected = true;
         } else if(mainListView.SelectedItems.Count == 1) {
            int index = mainListView.SelectedIndices[0];
            mainListView.Items[index].Focused = true;
            mainListView.EnsureVisible(index);
            mainListView.Select();
               }
         }
      /// <summary>
      /// Menus come first, then column widths fitted to the current contents.
      /// </summary>
      protected void prepareMainListViewToUpdate() {
         updateMenuVisibility();
         Utils.ResizeListColumsProperly(mainListView, false);
         }
      protected override ListView ObjectsListView {
         get {
            return mainListView;
               }
         }
      /// <summary>
      /// A hidden field yields null, which getPersonProperties drops, so it never reaches the grid.
      /// A MaskMode at or above ReadOnly makes the property read-only.
      /// </summary>
      private CustomProperty customPropCreator(PersonField personField, string category, bool hidden) {
         return hidden ? null : new CustomProperty(Utils.GetDecorateFieldValue(personField), personField.Descriptor.Title, category, personField.Descriptor.MaskMode >= MaskModes.ReadOnly, Utils.GetPersonFieldOrder(personField));
         }
      /// <summary>
      /// Unlike customPropCreator, this keeps hidden fields and only records the flag with each
      /// field for the list cells.
      /// </summary>
      static protected Tuple<PersonField, bool> personListItemDataCreator(PersonField personField, string category, bool hidden) {
         return new Tuple<PersonField, bool>(personField, hidden);
         }
      /// <summary>
      /// Keeps the descriptors for which the option lookup returns false; a true return treats the
      /// field as hidden for that type.
      /// </summary>
      private List<CustomFieldDescriptor> getDepartmentVisibleFieldDescriptors(int depTypeIndex, IEnumerable<CustomFieldDescriptor> descriptors) {
         var result = new List<CustomFieldDescriptor>();
         foreach(var descriptor in descriptors) {
            bool isHidden; string category;
            if(!CoreSingleton.Get().Root.GetFieldOptionsByDepTypeIndex(depTypeIndex, descriptor, out isHidden, out category)) {
               result.Add(descriptor);
                  }
               }
         return result;
         }

      /// <summary>
      /// For each descriptor, in its order, it finds the person's field with the same DBName and
      /// skips the descriptor if there is none. The option lookup's return value goes to the
      /// creator as the hidden flag, and null results are dropped. Example: descriptors a, b, c
      /// with fields a and c, where c is hidden, give [a] with customPropCreator and [(a,false),
      /// (c,true)] with personListItemDataCreator.
      /// </summary>
      protected List<T> getPersonProperties<T>(int depTypeIndex, List<PersonField> personFields, IEnumerable<CustomFieldDescriptor> fieldDescriptors, Func<PersonField, string, bool, T> propCreatorFunc) where T : class {
         bool hidden; string category;
         var res = new List<T>();
         foreach(var exFieldDescriptor in fieldDescriptors) {
            var personField = personFields.FirstOrDefault(f => f.Descriptor.DBName == exFieldDescriptor.DBName);
            if(personField != null) {
               var isHidden = rootInstance.GetFieldOptionsByDepTypeIndex(depTypeIndex, exFieldDescriptor, out hidden, out category);
               var prop = propCreatorFunc(personField, category, isHidden);
               if(prop != null) {
                  res.Add(prop);
                     }
                  }
               }
         return res;
         }
      /// <summary>
      /// Rebuilds the card list. Each card's facility and code are checked against the person's
      /// card settings, and the failing messages are joined one per line, or left as an empty
      /// string when both pass, and passed to the list item.
      /// </summary>
      private void updateCardsData(Person person) {
         cardsListView.BeginUpdate();
         cardsListView.SuspendLayout();
         cardsListView.Items.Clear();
         var cs = person.GetCardsSettings(rootInstance);
         foreach(Person.Card c in person.Cards) {
            StringBuilder errors = new StringBuilder();
            string error;
            if(!cs.FacilitySettings.ValidateValue(c.Facility, out error)) {
               errors.AppendLine(error);
                  }
            if(!cs.CodeSettings.ValidateValue(c.CardCode, out error)) {
               errors.AppendLine(error);
                  }
            cardsListView.Items.Add(new CardListItem(c, errors.ToString()));
               }
         Utils.ResizeListColumsProperly(cardsListView);
         cardsListView.ResumeLayout();
         cardsListView.EndUpdate();
         }
      internal void ProcessUpdateUserRights(UserRight userRight) {
            }
      /// <summary>
      /// Refreshes the details only when the single selected person has the changed type.
      /// </summary>
      internal void ProcessUpdateDepartmentType(DepartmentType depType) {
         if(mainListView.SelectedItems.Count != 1) {
            return;
                  }
         Person selectedPerson = (mainListView.SelectedItems[0] as PersonListItem).StorageObject;
         if(selectedPerson.TypeIndex == depType.TypeIndex) {
            UpdateObjectViewProperties(selectedPerson);
                  }
         }
      /// <summary>
      /// Predefined levels and levels the user cannot access open nothing; other levels navigate to
      /// the access-level view.
      /// </summary>
      private void onLevelsListDoubleClick(object sender, EventArgs e) {
         AccessLevel selALevel = ((levelsList.SelectedItems[0] as PersonLevelListViewItem).Level);
         if(!selALevel.IsPredefined && selALevel.IsAccessibleForUser()) {
            RaiseNavigateRequest(NavigationPoint.ToAccessLevel, selALevel);
            }
         }
      /// <summary>
      /// Releases the previous photo first. A null person gets the default image. Otherwise the
      /// local file name comes from PersonPhotoFileFormat. With the flag set, a GET_FILE message
      /// asks the core to copy the person's bmp to that file, and the file is loaded immediately.
      /// The immediate load may show an older copy until ProcessCoreFileSentOrNotFound reloads it.
      /// </summary>
      private void updatePersonPhoto(Person person, bool requestActualPhotoFlag) {
         if(_personImageMemCopy != null) {
            _personImageMemCopy.Dispose();
            _personImageMemCopy = null;
            GC.Collect();
                  }
         if(person == null) {
            // Compared by reference so the picture box is not reassigned the image it already
            // shows.
            if(personPhoto.Image != _personDefaultImageInstance) {
               personPhoto.Image = _personDefaultImageInstance;
            }
            return;
            }
         string fileName = string.Format(CoreSingleton.Get().PersonPhotoFileFormat, person.CoreId);
         if(requestActualPhotoFlag) {
            Msg msg = new Msg("CORE", string.Empty, "GET_FILE");
            msg.SetParam("objtype", "AM");
            msg.SetParam("objid", CoreSingleton.Get().Root.CoreId);
            // The path is relative (relative set to 1); when _isX64Server is true it starts one
            // directory up.
            string filePath = string.Format((_isX64Server ? @"\.." : "") + @"\bmp\Person\{0}.bmp", person.CoreId);
            msg.SetParam("filename", filePath);
            msg.SetParamInt("relative", 1);
            msg.SetParamInt("core_global", 0);
            msg.SetParam("file_to", fileName);
            msg.SetParamInt("reply_if_not_found", 1);
            // The date ("dd-MM-yy") and time ("HH:mm:ss") of the existing local copy are sent only
            // when that copy exists.
            if (File.Exists(fileName)) {
               DateTime lastWrite = File.GetLastWriteTime(fileName);
               msg.SetParam("date", lastWrite.ToString("dd-MM-yy"));
               msg.SetParam("time", lastWrite.ToString("HH:mm:ss"));
                     }
            CoreSingleton.Get().Send(msg);
                  }
         try {
            // A failed load shows the default photo; an exception is only traced and leaves the
            // current image in place.
            personPhoto.Image = Utils.LoadImageFormFile(fileName, out _personImageMemCopy, false) ? _personImageMemCopy : Properties.Resources.person_default_photo;
                  } catch {
            Trace.WriteLine(string.Format("am_run: unable to load photo. Path {0}", fileName));
                  }
         }
      /// <summary>
      /// Called when the core reports the file as sent or not found. The photo reloads only when
      /// the path equals the single selected person's photo file, and with the flag false so no new
      /// request is sent.
      /// </summary>
      internal void ProcessCoreFileSentOrNotFound(string fileFullPath, bool isSentFlag) {
         if(mainListView.SelectedItems.Count != 1) {
            return;
               }
         var person = (mainListView.SelectedItems[0] as PersonListItem).StorageObject;
         if(String.Format(CoreSingleton.Get().PersonPhotoFileFormat, person.CoreId) == fileFullPath) {
            updatePersonPhoto(person, false);
                  }
               }

      /// <summary>
      /// Null clears every detail pane, removes both temporary-period columns when the levels list
      /// has exactly four columns, and shows the default photo. For a person it fills both grids
      /// from the standard and custom fields and collapses the cards or levels panel when its mode
      /// for the type is Hidden. The responsibilities tab appears only when the person is
      /// responsible for some region. Then come the label, cards, levels, photo request,
      /// identifiers, schedules and documents.
      /// </summary>
      protected override void UpdateObjectViewProperties(StorageObject obj) {
         var person = obj as Person;
         if(person == null) {
            cardsListView.Items.Clear();
            levelsList.Items.Clear();
            if(levelsList.Columns.Count == 4) {
               levelsList.Columns.Remove(tempBeginHeader);
               levelsList.Columns.Remove(tempExpiredHeader);
               }
            responsiblesList.Items.Clear();
            schedulesListView.Items.Clear();
            docListView.Items.Clear();
            commonPropGrid.SelectedObject = null;
            exPropGrid.SelectedObject = null;
            personFIOLabel.Text = string.Empty;
            _identifiersView.UpdateContent(rootInstance.GetStorage(), null);
            updatePersonPhoto(null, false);
            return;
                  }
         // Layout is suspended while every pane is refilled and resumed at the end.
         SuspendLayout();
         commonPropGrid.SelectedObject = new CustomType(getPersonProperties(person.TypeIndex, person.Fields, CoreUtils.GetStdPersonFieldDescriptors(), customPropCreator));
         exPropGrid.SelectedObject = new CustomType(getPersonProperties(person.TypeIndex, person.Fields, CoreSingleton.Get().Storage.CustomPersonFieldDescriptors, customPropCreator));
         FieldModes cardsMode, accLevelsMode;
         rootInstance.GetCardsAndLevelsModesByDepTypeIndex(person.TypeIndex, out cardsMode, out accLevelsMode);
         cardsPhotoSplitter.Panel1Collapsed = cardsMode == FieldModes.Hidden;
         levelsCardsPhotoSplitter.Panel2Collapsed = accLevelsMode == FieldModes.Hidden;
         responsiblesList.Items.Clear();
         var responsibleRegions = CoreSingleton.Get().Storage.Regions.Where(r => r.Responsibles.Contains(person)).ToList();
         if(responsibleRegions.Count == 0) {
            if(propTab.TabPages.Contains(responsiblesPage)) {
               propTab.TabPages.Remove(responsiblesPage);
                  }
         } else {
            if(!propTab.TabPages.Contains(responsiblesPage)) {
               propTab.TabPages.Add(responsiblesPage);
                  }
            responsiblesList.Items.AddRange(responsibleRegions.Select(r => new RegionListViewItem(r)).ToArray());
               }
         updatePersonFIOLabel(person);
         updateCardsData(person);
         Utils.FillPersonLevelsListView(levelsList, person, tempBeginHeader, tempExpiredHeader, commentHeader);
         updatePersonPhoto(person, true);
         _identifiersView.UpdateContent(rootInstance.GetStorage(), person);

         schedulesListView.Items.Clear();
         // The person's own schedules take priority; the department's schedules are shown as
         // common ones only when the person has none.
         if(person.Schedules.Count > 0) {
            schedulesListView.Items.AddRange(person.Schedules.Select(s => new ScheduleLinkListViewItem(s, ScheduleLinkListViewItem.LinkTypes.Own)).ToArray());
         } else if(person.Owner.Schedules.Count > 0) {
            schedulesListView.Items.AddRange(person.Owner.Schedules.Select(s => new ScheduleLinkListViewItem(s, ScheduleLinkListViewItem.LinkTypes.Common)).ToArray());
               }
         Utils.ResizeListColumsProperly(schedulesListView);
         docListView.Items.Clear();
         docListView.Items.AddRange(person.Documents.Select(s => new PersonDocumentListViewItem(s)).ToArray());
         Utils.ResizeListColumsProperly(docListView);
         ResumeLayout();
         }
      /// <summary>
      /// Builds "\r"-separated lines: name and id, department and id, the type name when the type
      /// is not 0, location with change time when either is known, and the last access point. The
      /// label is 14 pixels per line, so five lines give 70.
      /// </summary>
      private void updatePersonFIOLabel(Person selectedPerson) {
         var sb = new StringBuilder();
         sb.AppendFormat("{0} ( {1} )", selectedPerson.GetPersonFIO(), selectedPerson.CoreId);
         sb.AppendFormat("\r{0} ( {1} )", selectedPerson.Owner.Name, selectedPerson.Owner.CoreId);
         int rowCount = 2;
         if(selectedPerson.TypeIndex != 0) {
            string depTypeName;
            CoreSingleton.Get().Root.GetDepTypeIconAndName(selectedPerson.TypeIndex, out depTypeName);
            sb.AppendFormat("\r{0}", depTypeName);
            rowCount++;
            }
         if(selectedPerson.WhenLocationChanged != DateTime.MinValue || selectedPerson.Location != null) {
            string when = "-";
            if(selectedPerson.WhenLocationChanged != DateTime.MinValue) {
               TimeSpan ts = selectedPerson.WhenLocationChanged.TimeOfDay;
               // Milliseconds are dropped so the time shows whole seconds, e.g. 09:15:30.250
               // becomes 09:15:30.
               if(ts.Milliseconds != 0) {
                  ts = new TimeSpan(ts.Hours, ts.Minutes, ts.Seconds);
                     }
               // Today and yesterday get their own formats; older changes use the default DateTime
               // text.
               if(selectedPerson.WhenLocationChanged.Date == DateTime.Now.Date) {
                  when = string.Format(Properties.Resources.GUIPersonAreaTodayAtFmt, ts);
               } else if(selectedPerson.WhenLocationChanged.Date == DateTime.Now.Date.AddDays(-1)) {
                  when = string.Format(Properties.Resources.GUIPersonAreaYesterdayInFmt, ts);
               } else {
                  when = selectedPerson.WhenLocationChanged.ToString();
                  }
               }
            rowCount++;
            sb.AppendFormat("\r{0} ( {1} )", selectedPerson.Location == null ? string.Empty : selectedPerson.Location.Name, when);
               }
         if(selectedPerson.LastAccessPoint != null) {
            sb.AppendFormat("\r{0} ( {1} )", selectedPerson.LastAccessPoint.Name, selectedPerson.LastAccessPoint.CoreId);
            rowCount++;
            }
         personFIOLabel.SuspendLayout();
         personFIOLabel.Height = 14 * rowCount;
         personFIOLabel.Text = sb.ToString();
         personFIOLabel.ResumeLayout();
         }
      /// <summary>
      /// Cells come from the current visible descriptors, so they match the columns set by
      /// updateColumnsAndSortDelegates.
      /// </summary>
      protected override ListViewItem CreateListViewObjectItem(StorageObject obj) {
         var person = obj as Person;
         return new PersonListItem(person, getPersonProperties(person.TypeIndex, person.Fields, _visibleDepTypeDescriptors, personListItemDataCreator));
         }
      /// <summary>
      /// Throws without a department. An int exData overrides the department's type. The patronymic
      /// options for that type configure the name form. A duplicate found by the FIO criterion
      /// shows a message and returns null, as cancelling does. Otherwise the new person is created
      /// in the department, gets is_apb set when "users_apb" is "1", and is opened in the edit
      /// form.
      /// </summary>
      protected override ModifyFormBase GetCreationForm(StorageObject parent, object exData = null) {
         if(_personsDepartment == null) {
            throw new InvalidOperationException("Attempt to create an orphan!");
                  }
         CustomFieldDescriptor patrDescr = CoreUtils.GetStdPersonFieldDescriptors().FirstOrDefault(pf => pf.DBName == "patronymic");
         bool hidden; string category;
         int depTypeIndex = _personsDepartment.TypeIndex;
         if(exData is int) {
            depTypeIndex = (int)exData;
                  }
         using(var form = new PersonNameForm(
               rootInstance.GetFieldOptionsByDepTypeIndex(depTypeIndex, patrDescr, out hidden, out category),
               hidden)) {
            if(form.ShowDialog() != DialogResult.OK) {
               return null;
            }
            var result = form.GetResult();
            CoreSingleton core = CoreSingleton.Get();
            Person personToLink;
            if(Utils.TryGetPersonWithFIO(core.Storage, core.DuplicationSettings.FIOCriterion, result, string.Empty, out personToLink)) {
               System.Windows.Forms.MessageBox.Show(string.Format(Properties.Resources.GUIPersonAlreadyExistsFormat, personToLink.CoreId, personToLink.Owner.Name, personToLink.Owner.CoreId), Properties.Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Information);
               return null;
                     }
            var person = Person.Create(_personsDepartment, result.Item1, result.Item2, result.Item3, depTypeIndex);
            if(rootInstance.DrarerexParams.GetParam("users_apb") == "1") {
               PersonField pf = person.Fields.FirstOrDefault(f => f.Descriptor.DBName == "is_apb");
               if(pf != null) {
                  pf.Value = true;
                        }
                     }
            return GetModifyForm(new List<StorageObject>() { person }, null);
            }
         }
      /// <summary>
      /// Throws unless given a non-empty list containing only persons. An int exData becomes the
      /// new type. One person gets the single-person form with the current photo; several get the
      /// bulk form.
      /// </summary>
      protected override ModifyFormBase GetModifyForm(List<StorageObject> modifiableObjects, object exData = null) {
         if(modifiableObjects == null || modifiableObjects.Count == 0 || !modifiableObjects.All(o => o is Person)) {
            throw new InvalidOperationException("Wrong objects to modify");
                  }
         int? newTypeParameter = null;
         if(exData is int) {
            newTypeParameter = (int)exData;
               }
         if(modifiableObjects.Count == 1) {
            return new PersonModifyForm(modifiableObjects.First() as Person, _personImageMemCopy, newTypeParameter);
               } else {
            return new PersonsModifyForm(modifiableObjects.Cast<Person>(), newTypeParameter);
               }
         }
      /// <summary>
      /// Raises a search request with a department filter when a department is set, otherwise a
      /// general one. It returns null, so the search runs through the raised request and no form is
      /// returned.
      /// </summary>
      protected override SearchFormBase<Person> GetSearchForm() {
         var preliminaryExpressions = new List<ExpressionControl>();
         if(_personsDepartment != null) {
            preliminaryExpressions.Add(new DepartmentFilter(_personsDepartment, false));
               }
         RaisePersonSearchRequest(_personsDepartment == null ? Properties.Resources.GUIPersonViewMenuCommon : Properties.Resources.GUIPersonViewMenuSearchInDep, preliminaryExpressions.ToArray());
         return null;
         }

      /// <summary>
      /// Null for no selection and for multiple selection alike.
      /// </summary>
      protected override StorageObject GetCurrentlySelectedViewObject() {
         return mainListView.SelectedItems.Count == 1 ? (mainListView.SelectedItems[0] as PersonListItem).StorageObject : null;
         }

      /// <summary>
      /// Disposes the components container before the base disposal.
      /// </summary>
      protected override void Dispose(bool disposing) {
         if(disposing) {
            if(components != null) {
               components.Dispose();
                  }
               }
         base.Dispose(disposing);
         }

         /// <summary>
         /// Builds and nests all controls. The identifiers tab is added only when custom identifier
         /// extensions exist, and the worktime tab only when the worktime feature is on. The
         /// responsibilities tab is always added here, and UpdateObjectViewProperties later removes
         /// or re-adds it. The view size comes from applyGUIParamsAndGetSize, which also restores
         /// saved layout.
         /// </summary>
         protected void InitializeComponent(Root root, WaitController waitController) {
         this.components = new System.ComponentModel.Container();
         this.personSplitter = new System.Windows.Forms.SplitContainer();
         this.mainListView = new ColorizedListView();
         this.propSplitter = new System.Windows.Forms.SplitContainer();
         this.levelsCardsPhotoSplitter = new System.Windows.Forms.SplitContainer();
         this.cardsPhotoSplitter = new System.Windows.Forms.SplitContainer();
         this.cardsListView = new ColorizedListView();
         this.cardColumn = new System.Windows.Forms.ColumnHeader();
         this.personPhoto = new System.Windows.Forms.PictureBox();
         this.levelsList = new ColorizedListView();
         this.levelColumn = new System.Windows.Forms.ColumnHeader();
         this.commentColumn = new System.Windows.Forms.ColumnHeader();
         this.tempBeginHeader = new System.Windows.Forms.ColumnHeader();
         this.tempExpiredHeader = new System.Windows.Forms.ColumnHeader();
         this.commentHeader = new System.Windows.Forms.ColumnHeader();
         this.responsiblesList = new ColorizedListView();
         this.regionNameColumn = new System.Windows.Forms.ColumnHeader();
         this.regionIdColumn = new System.Windows.Forms.ColumnHeader();
         this.commonPropGrid = new ColorizedPropertyGrid();
         this.propTab = new System.Windows.Forms.TabControl();
         this.commonPropPage = new ColorizedTabPage();
         this.exPropPage = new ColorizedTabPage();
         this.responsiblesPage = new ColorizedTabPage();
         this.identifiersPage = new ColorizedTabPage();
         this.worktimePage = new ColorizedTabPage();
         this.exPropGrid = new ColorizedPropertyGrid();
         this.personFIOLabel = new System.Windows.Forms.Label();
         this.scheduleDocsSplitter = new System.Windows.Forms.SplitContainer();
         this.schedulesListView = new ColorizedListView();
         this.schNameColumn = new System.Windows.Forms.ColumnHeader();
         this.schTypeColumn = new System.Windows.Forms.ColumnHeader();
         this.schBeginColumn = new System.Windows.Forms.ColumnHeader();
         this.schEndColumn = new System.Windows.Forms.ColumnHeader();
         this.docListView = new ColorizedListView();
         this.docNameHeader = new System.Windows.Forms.ColumnHeader();
         this.docTypeColumn = new System.Windows.Forms.ColumnHeader();
         this.docBeginColumn = new System.Windows.Forms.ColumnHeader();
         this.docEndColumn = new System.Windows.Forms.ColumnHeader();
         this.obviousButtonsPanel = new System.Windows.Forms.Panel();
         this.obviousCreateButton = new ColorizedButton();
         this.obviousDeleteButton = new ColorizedButton();
         this.obviousSearchButton = new ColorizedButton();
         this._identifiersView = new IdentifiersView(root, waitController);
         ((System.ComponentModel.ISupportInitialize)(this.personSplitter)).BeginInit();
         this.personSplitter.Panel1.SuspendLayout();
         this.personSplitter.Panel2.SuspendLayout();
         this.personSplitter.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.propSplitter)).BeginInit();
         this.propSplitter.Panel1.SuspendLayout();
         this.propSplitter.Panel2.SuspendLayout();
         this.propSplitter.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.levelsCardsPhotoSplitter)).BeginInit();
         this.levelsCardsPhotoSplitter.Panel1.SuspendLayout();
         this.levelsCardsPhotoSplitter.Panel2.SuspendLayout();
         this.levelsCardsPhotoSplitter.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.cardsPhotoSplitter)).BeginInit();
         this.cardsPhotoSplitter.Panel1.SuspendLayout();
         this.cardsPhotoSplitter.Panel2.SuspendLayout();
         this.cardsPhotoSplitter.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.personPhoto)).BeginInit();
         this.propTab.SuspendLayout();
         this.commonPropPage.SuspendLayout();
         this.exPropPage.SuspendLayout();
         this.responsiblesPage.SuspendLayout();
         this.identifiersPage.SuspendLayout();
         this.worktimePage.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.scheduleDocsSplitter)).BeginInit();
         this.scheduleDocsSplitter.Panel1.SuspendLayout();
         this.scheduleDocsSplitter.Panel2.SuspendLayout();
         this.scheduleDocsSplitter.SuspendLayout();
         this.SuspendLayout();
         // 
         // personFIOLabel
         // 
         this.personFIOLabel.Dock = System.Windows.Forms.DockStyle.Top;
         this.personFIOLabel.Location = new System.Drawing.Point(0, 0);
         this.personFIOLabel.Size = new System.Drawing.Size(308, 28);
         this.personFIOLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
         //
         // personSplitter
         //
         this.personSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
         this.personSplitter.Location = new System.Drawing.Point(0, 0);
         this.personSplitter.Name = "personSplitter";          
         this.personSplitter.Panel2MinSize = 200;
         this.personSplitter.Panel1.Controls.Add(this.obviousButtonsPanel);
         this.personSplitter.Panel1.Controls.Add(this.mainListView);
         this.personSplitter.Panel2.Controls.Add(this.propSplitter);
         this.personSplitter.Size = new System.Drawing.Size(992, 588);
         this.personSplitter.SplitterDistance = 672;
         this.personSplitter.TabIndex = 0;
         //
         // mainListView
         //
         this.mainListView.Dock = System.Windows.Forms.DockStyle.Fill;
         this.mainListView.HideSelection = false;
         this.mainListView.Location = new System.Drawing.Point(0, 0);
         this.mainListView.Name = "mainListView";
         this.mainListView.Size = new System.Drawing.Size(672, 588);
         this.mainListView.TabIndex = 0;
         this.mainListView.FullRowSelect = true;
         this.mainListView.UseCompatibleStateImageBehavior = false;
         this.mainListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.personListItemSelectionChanged);
         this.mainListView.SmallImageList = new System.Windows.Forms.ImageList();
         this.mainListView.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
         this.mainListView.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
         PersonIconsHelper.FillImageList(this.mainListView.SmallImageList.Images, false);
         this.mainListView.LargeImageList = new System.Windows.Forms.ImageList();
         this.mainListView.LargeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
         this.mainListView.LargeImageList.ImageSize = new System.Drawing.Size(64, 64);
         PersonIconsHelper.FillImageList(this.mainListView.LargeImageList.Images, true);
         //
         // propSplitter
         //
         this.propSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
         this.propSplitter.Location = new System.Drawing.Point(0, 0);
         this.propSplitter.Name = "propSplitter";
         this.propSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
         this.propSplitter.Panel1.Controls.Add(this.levelsCardsPhotoSplitter);
         this.propSplitter.Panel1MinSize = 90;
         this.propSplitter.Panel2.Controls.Add(this.propTab);          
         this.propSplitter.Panel2.Controls.Add(this.personFIOLabel);
         this.propSplitter.Panel2MinSize = 100;
         this.propSplitter.Size = new System.Drawing.Size(316, 588);
         this.propSplitter.SplitterDistance = 163;
         this.propSplitter.TabIndex = 1;
         //
         // levelsCardsPhotoSplitter
         //
         this.levelsCardsPhotoSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
         this.levelsCardsPhotoSplitter.Location = new System.Drawing.Point(0, 0);
         this.levelsCardsPhotoSplitter.Name = "levelsCardsPhotoSplitter";
         this.levelsCardsPhotoSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
         this.levelsCardsPhotoSplitter.Panel1.Controls.Add(this.cardsPhotoSplitter);
         this.levelsCardsPhotoSplitter.Panel1MinSize = 50;
         this.levelsCardsPhotoSplitter.Panel2.Controls.Add(this.levelsList);
         this.levelsCardsPhotoSplitter.Panel2MinSize = 80;
         this.levelsCardsPhotoSplitter.Size = new System.Drawing.Size(316, 163);
         this.levelsCardsPhotoSplitter.SplitterDistance = 70;
         this.levelsCardsPhotoSplitter.TabIndex = 0;
         //
         // cardsPhotoSplitter
         //
         this.cardsPhotoSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
         this.cardsPhotoSplitter.Location = new System.Drawing.Point(0, 0);
         this.cardsPhotoSplitter.Name = "cardsPhotoSplitter";
         this.cardsPhotoSplitter.Panel1.Controls.Add(this.cardsListView);
         this.cardsPhotoSplitter.Panel1MinSize = 100;
         this.cardsPhotoSplitter.Panel2.Controls.Add(this.personPhoto);
         this.cardsPhotoSplitter.Panel2MinSize = 70;
         this.cardsPhotoSplitter.Size = new System.Drawing.Size(316, 70);
         this.cardsPhotoSplitter.SplitterDistance = 70;
         this.cardsPhotoSplitter.TabIndex = 0;
         //
         // cardsListView
         //
         this.cardsListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.cardsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.cardColumn });
         this.cardsListView.Dock = System.Windows.Forms.DockStyle.Fill;
         this.cardsListView.FullRowSelect = true;
         this.cardsListView.GridLines = true;
         this.cardsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
         this.cardsListView.HideSelection = false;
         this.cardsListView.Location = new System.Drawing.Point(0, 0);
         this.cardsListView.Name = "cardsListView";
         this.cardsListView.ShowItemToolTips = true;
         this.cardsListView.Size = new System.Drawing.Size(151, 70);
         this.cardsListView.TabIndex = 1;
         this.cardsListView.UseCompatibleStateImageBehavior = false;
         this.cardsListView.View = System.Windows.Forms.View.Details;
         this.cardsListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.onCardsListViewSelectionChanged);
         // 
         // cardColumn
         //
         this.cardColumn.Text = Properties.Resources.GUIPersonModFormPersonCards;
         this.cardColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.cardColumn.Width = 352;
         //
         // personPhoto
         //
         this.personPhoto.Dock = System.Windows.Forms.DockStyle.Fill;
         this.personPhoto.InitialImage = global::QuadeDor.account_manager_run.Properties.Resources.person_default_photo;
         this.personPhoto.Location = new System.Drawing.Point(0, 0);
         this.personPhoto.Name = "personPhoto";
         this.personPhoto.Size = new System.Drawing.Size(161, 70);
         this.personPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
         this.personPhoto.TabIndex = 0;
         this.personPhoto.TabStop = false;
         this.personPhoto.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.personPhoto.MinimumSize = new System.Drawing.Size(16, 16);
         //
         // levelsList
         //
         this.levelsList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.levelsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.levelColumn, this.commentColumn, this.tempBeginHeader, this.tempExpiredHeader, this.commentHeader });
         this.levelsList.Dock = System.Windows.Forms.DockStyle.Fill;
         this.levelsList.FullRowSelect = true;
         this.levelsList.GridLines = true;
         this.levelsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
         this.levelsList.HideSelection = false;
         this.levelsList.SmallImageList = new System.Windows.Forms.ImageList();
         this.levelsList.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
         this.levelsList.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
         this.levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_small_icon);
         this.levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_common_small_icon);
         this.levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_always_small_icon);
         this.levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_never_small_icon);
         this.levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_always_common_small_icon);
         this.levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_never_common_small_icon);
         this.levelsList.Location = new System.Drawing.Point(0, 0);
         this.levelsList.Name = "levelsList";
         this.levelsList.Size = new System.Drawing.Size(316, 89);
         this.levelsList.TabIndex = 0;
         this.levelsList.UseCompatibleStateImageBehavior = false;
         this.levelsList.View = System.Windows.Forms.View.Details;
         this.levelsList.DoubleClick += new System.EventHandler(this.onLevelsListDoubleClick);
         //
         // levelColumn
         //
         this.levelColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.AccessLevelCaption;
         this.levelColumn.Width = 102;
         //
         // commentColumn
         //
         this.commentColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonType;
         this.commentColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.commentColumn.Width = 90;
         //
         // tempBeginHeader
         //
         this.tempBeginHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.StartTime;
         this.tempBeginHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.tempBeginHeader.Width = 80;
         //
         // tempExpiredHeader
         //
         this.tempExpiredHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.EndTime;
         this.tempExpiredHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.tempExpiredHeader.Width = 80;
         //
         // commentHeader
         //
         this.commentHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIRegionCommentLabel;
         this.commentHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
         this.commentHeader.Width = 80;
         //
         // commonPropGrid
         //
         this.commonPropGrid.Dock = System.Windows.Forms.DockStyle.Fill;
         this.commonPropGrid.HelpVisible = false;
         this.commonPropGrid.Location = new System.Drawing.Point(0, 0);
         this.commonPropGrid.Name = "commonPropGrid";
         this.commonPropGrid.Size = new System.Drawing.Size(238, 342);
         this.commonPropGrid.TabIndex = 0;
         //
         // propTab
         //
         this.propTab.Controls.Add(this.commonPropPage);
         this.propTab.Controls.Add(this.exPropPage);
         this.propTab.Controls.Add(this.responsiblesPage);
         if(CoreSingleton.Get().CustomIdentifierExtentions.Count > 0) {
            this.propTab.Controls.Add(this.identifiersPage);
                  }
         if(rootInstance.GetStorage().WorktimeFeature) {
            this.propTab.Controls.Add(this.worktimePage);
                  }
         this.propTab.Dock = System.Windows.Forms.DockStyle.Fill;
         this.propTab.ImageList = new System.Windows.Forms.ImageList();
         this.propTab.ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
         this.propTab.ImageList.ImageSize = new System.Drawing.Size(16, 16);
         this.propTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.fields_icon);
         this.propTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.extra_fields_icon);
         this.propTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.misc_responsible_icon);
         this.propTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.identifier_small);
         this.propTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.wt_period_common_small_icon);
         this.propTab.Location = new System.Drawing.Point(0, 0);
         this.propTab.Name = "propTab";
         this.propTab.SelectedIndex = 0;
         this.propTab.Size = new System.Drawing.Size(316, 421);
         this.propTab.TabIndex = 1;
         //
         // commonPropPage
         //
         this.commonPropPage.Controls.Add(this.commonPropGrid);
         this.commonPropPage.ImageIndex = 0;
         this.commonPropPage.Location = new System.Drawing.Point(4, 22);
         this.commonPropPage.Margin = new System.Windows.Forms.Padding(0);
         this.commonPropPage.Padding = new System.Windows.Forms.Padding(0);
         this.commonPropPage.Name = "commonPropPage";
         this.commonPropPage.Size = new System.Drawing.Size(238, 342);
         this.commonPropPage.TabIndex = 0;
         this.commonPropPage.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonFormCommonProps;
         this.commonPropPage.UseVisualStyleBackColor = true;
         //
         // exPropPage
         //
         this.exPropPage.Controls.Add(this.exPropGrid);
         this.exPropPage.ImageIndex = 1;
         this.exPropPage.Location = new System.Drawing.Point(4, 22);
         this.exPropPage.Margin = new System.Windows.Forms.Padding(0);
         this.exPropPage.Name = "exPropPage";
         this.exPropPage.Size = new System.Drawing.Size(308, 395);
         this.exPropPage.TabIndex = 1;
         this.exPropPage.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonFormExProps;
         this.exPropPage.UseVisualStyleBackColor = true;
         //
         // responsiblesPage
         //
         this.responsiblesPage.Controls.Add(this.responsiblesList);
         this.responsiblesPage.ImageIndex = 2;
         this.responsiblesPage.Location = new System.Drawing.Point(4, 22);
         this.responsiblesPage.Margin = new System.Windows.Forms.Padding(0);
         this.responsiblesPage.Name = "responsiblesPage";
         this.responsiblesPage.Size = new System.Drawing.Size(308, 395);
         this.responsiblesPage.TabIndex = 2;
         this.responsiblesPage.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonResponsibilityCaption;
         this.responsiblesPage.UseVisualStyleBackColor = true;
         //
         // responsiblesList
         //
         this.responsiblesList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.responsiblesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.regionNameColumn, this.regionIdColumn });
         this.responsiblesList.Dock = System.Windows.Forms.DockStyle.Fill;
         this.responsiblesList.FullRowSelect = true;
         this.responsiblesList.GridLines = true;
         this.responsiblesList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
         this.responsiblesList.HideSelection = false;
         this.responsiblesList.Location = new System.Drawing.Point(0, 0);
         this.responsiblesList.Name = "responsiblesList";
         this.responsiblesList.Size = new System.Drawing.Size(316, 89);
         this.responsiblesList.SmallImageList = new System.Windows.Forms.ImageList();
         this.responsiblesList.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
         this.responsiblesList.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
         this.responsiblesList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.region_small_icon);
         this.responsiblesList.TabIndex = 0;
         this.responsiblesList.UseCompatibleStateImageBehavior = false;
         this.responsiblesList.View = System.Windows.Forms.View.Details;
         //
         // regionNameColumn
         //
         this.regionNameColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.RegionCaption;
         this.regionNameColumn.Width = 144;
         //
         // regionIdColumn
         //
         this.regionIdColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonID;
         this.regionIdColumn.Width = 40;
            //
            // identifiersPage
            //
            this.identifiersPage.Controls.Add(this._identifiersView);
            this.identifiersPage.ImageIndex = 3;
            this.identifiersPage.Location = new System.Drawing.Point(4, 22);
            this.identifiersPage.Margin = new System.Windows.Forms.Padding(0);
            this.identifiersPage.Name = "identifiersPage";
            this.identifiersPage.Size = new System.Drawing.Size(308, 395);
            this.identifiersPage.TabIndex = 2;
            this.identifiersPage.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonIdentifiers;
            this.identifiersPage.UseVisualStyleBackColor = true;
         //
         // worktimePage
         //
         this.worktimePage.Controls.Add(this.scheduleDocsSplitter);
         this.worktimePage.ImageIndex = 4;
         this.worktimePage.Location = new System.Drawing.Point(4, 22);
         this.worktimePage.Margin = new System.Windows.Forms.Padding(0);
         this.worktimePage.Name = "worktimePage";
         this.worktimePage.Size = new System.Drawing.Size(308, 395);
         this.worktimePage.TabIndex = 2;
         this.worktimePage.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTMainShortCaption;
         this.worktimePage.UseVisualStyleBackColor = true;        
         //
         // exPropGrid
         //
         this.exPropGrid.Dock = System.Windows.Forms.DockStyle.Fill;
         this.exPropGrid.HelpVisible = false;
         this.exPropGrid.Location = new System.Drawing.Point(0, 0);
         this.exPropGrid.Name = "exPropGrid";
         this.exPropGrid.Size = new System.Drawing.Size(308, 395);
         this.exPropGrid.TabIndex = 2;
         //
         // obviousButtonsPanel
         //

         this.obviousButtonsPanel.Dock = DockStyle.Bottom;
         this.obviousButtonsPanel.BorderStyle = BorderStyle.FixedSingle;
         this.obviousButtonsPanel.Height = 30;
         this.obviousButtonsPanel.Name = "obviousButtonsPanel";
         this.obviousButtonsPanel.Visible = false;
         this.obviousButtonsPanel.Controls.Add(this.obviousCreateButton);
         this.obviousButtonsPanel.Controls.Add(this.obviousDeleteButton);
         this.obviousButtonsPanel.Controls.Add(this.obviousSearchButton);

         this.obviousCreateButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_add;
         this.obviousCreateButton.BackgroundImageLayout = ImageLayout.Center;
         this.obviousCreateButton.Dock = System.Windows.Forms.DockStyle.Left;
         this.obviousCreateButton.ImageAlign = ContentAlignment.MiddleLeft;
         this.obviousCreateButton.Name = "obviousCreateButton";
         this.obviousCreateButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuCreate;
         this.obviousCreateButton.UseVisualStyleBackColor = true;
         this.obviousCreateButton.Visible = false;
         this.obviousCreateButton.Width = 100;
         this.obviousCreateButton.Enabled = false;

         this.obviousDeleteButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
         this.obviousDeleteButton.BackgroundImageLayout = ImageLayout.Center;
         this.obviousDeleteButton.Dock = System.Windows.Forms.DockStyle.Left;
         this.obviousDeleteButton.ImageAlign = ContentAlignment.MiddleLeft;
         this.obviousDeleteButton.Name = "obviousDeleteButton";
         this.obviousDeleteButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove;
         this.obviousDeleteButton.UseVisualStyleBackColor = true;
         this.obviousDeleteButton.Width = 100;
         this.obviousDeleteButton.Enabled = false;

         this.obviousSearchButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
         this.obviousSearchButton.BackgroundImageLayout = ImageLayout.Center;
         this.obviousSearchButton.Dock = System.Windows.Forms.DockStyle.Left;
         this.obviousSearchButton.ImageAlign = ContentAlignment.MiddleLeft;
         this.obviousSearchButton.Name = "obviousSearchButton";
         this.obviousSearchButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonViewMenuSearch;
         this.obviousSearchButton.UseVisualStyleBackColor = true;
         this.obviousSearchButton.Visible = false;                 
         this.obviousSearchButton.Width = 100;
         this.obviousSearchButton.Click += onObviousSearchButton;

         //
         // _identifiersView
         //
         this._identifiersView.Dock = System.Windows.Forms.DockStyle.Fill;
         this._identifiersView.Location = new System.Drawing.Point(0, 0);
         this._identifiersView.Name = "_identifiersView";
         this._identifiersView.Size = new System.Drawing.Size(486, 345);
         this._identifiersView.TabIndex = 0;
         //
         // scheduleDocsSplitter
         //
         this.scheduleDocsSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
         this.scheduleDocsSplitter.Location = new System.Drawing.Point(0, 0);
         this.scheduleDocsSplitter.Margin = new System.Windows.Forms.Padding(0);
         this.scheduleDocsSplitter.Name = "scheduleDocsSplitter";
         this.scheduleDocsSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
         this.scheduleDocsSplitter.Panel1.Controls.Add(this.schedulesListView);
         this.scheduleDocsSplitter.Panel2.Controls.Add(this.docListView);
         this.scheduleDocsSplitter.Size = new System.Drawing.Size(301, 399);
         this.scheduleDocsSplitter.SplitterDistance = 144;
         this.scheduleDocsSplitter.TabIndex = 0;
         //
         // schedulesListView
         //
         this.schedulesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.schNameColumn, this.schTypeColumn, this.schBeginColumn, this.schEndColumn });
         this.schedulesListView.Dock = System.Windows.Forms.DockStyle.Fill;
         this.schedulesListView.FullRowSelect = true;
         this.schedulesListView.GridLines = true;
         this.schedulesListView.HideSelection = false;
         this.schedulesListView.SmallImageList = new System.Windows.Forms.ImageList();
         this.schedulesListView.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
         this.schedulesListView.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
         this.schedulesListView.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.wt_schedule_common_small_icon);
         this.schedulesListView.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.wt_schedule_small_icon);
         this.schedulesListView.Location = new System.Drawing.Point(0, 0);
         this.schedulesListView.Margin = new System.Windows.Forms.Padding(0);
         this.schedulesListView.MultiSelect = false;
         this.schedulesListView.Name = "schedulesListView";
         this.schedulesListView.Size = new System.Drawing.Size(301, 144);
         this.schedulesListView.TabIndex = 0;
         this.schedulesListView.UseCompatibleStateImageBehavior = false;
         this.schedulesListView.View = System.Windows.Forms.View.Details;
         //
         // schNameColumn
         //
         this.schNameColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTScheduleShortCaption;
         this.schNameColumn.Width = 120;
         //
         // schTypeColumn
         //
         this.schTypeColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTCommonType;
         this.schTypeColumn.Width = 80;
         //
         // schBeginColumn
         //
         this.schBeginColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTCommonBegin;
         this.schBeginColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.schBeginColumn.Width = 74;
         //
         // schEndColumn
         //
         this.schEndColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTCommonEnd;
         this.schEndColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.schEndColumn.Width = 74;
         //
         // docListView
         //
         this.docListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.docNameHeader, this.docTypeColumn, this.docBeginColumn, this.docEndColumn });
         this.docListView.Dock = System.Windows.Forms.DockStyle.Fill;
         this.docListView.FullRowSelect = true;
         this.docListView.GridLines = true;
         this.docListView.HideSelection = false;
         this.docListView.SmallImageList = new System.Windows.Forms.ImageList();
         this.docListView.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
         this.docListView.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
         this.docListView.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.wt_doc_exc_small_icon);
         this.docListView.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.wt_doc_ovr_small_icon);
         this.docListView.Location = new System.Drawing.Point(0, 0);
         this.docListView.Margin = new System.Windows.Forms.Padding(0);
         this.docListView.MultiSelect = false;
         this.docListView.Name = "docListView";
         this.docListView.Size = new System.Drawing.Size(301, 251);
         this.docListView.TabIndex = 1;
         this.docListView.UseCompatibleStateImageBehavior = false;
         this.docListView.View = System.Windows.Forms.View.Details;
         //
         // docNameHeader
         //
         this.docNameHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTDocumentCaption;
         this.docNameHeader.Width = 120;
         //
         // docTypeColumn
         //
         this.docTypeColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTDocType;
         this.docTypeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.docTypeColumn.Width = 90;
         //
         // docBeginColumn
         //
         this.docBeginColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTCommonBegin;
         this.docBeginColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.docBeginColumn.Width = 74;
         //
         // docEndColumn
         //
         this.docEndColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTCommonEnd;
         this.docEndColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
         this.docEndColumn.Width = 74;
         //
         // PersonView
         //
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.Controls.Add(this.personSplitter);
         this.Name = "PersonView";
         this.Size = this.applyGUIParamsAndGetSize();
         this.personSplitter.Panel1.ResumeLayout(false);
         this.personSplitter.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.personSplitter)).EndInit();
         this.personSplitter.ResumeLayout(false);
         this.propSplitter.Panel1.ResumeLayout(false);
         this.propSplitter.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.propSplitter)).EndInit();
         this.propSplitter.ResumeLayout(false);
         this.levelsCardsPhotoSplitter.Panel1.ResumeLayout(false);
         this.levelsCardsPhotoSplitter.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.levelsCardsPhotoSplitter)).EndInit();
         this.levelsCardsPhotoSplitter.ResumeLayout(false);
         this.cardsPhotoSplitter.Panel1.ResumeLayout(false);
         this.cardsPhotoSplitter.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.cardsPhotoSplitter)).EndInit();
         this.cardsPhotoSplitter.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.personPhoto)).EndInit();
         this.propTab.ResumeLayout(false);
         this.commonPropPage.ResumeLayout(false);
         this.exPropPage.ResumeLayout(false);
         this.responsiblesPage.ResumeLayout(false);
         this.identifiersPage.ResumeLayout(false);
         this.worktimePage.ResumeLayout();
         this.scheduleDocsSplitter.Panel1.ResumeLayout(false);
         this.scheduleDocsSplitter.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.scheduleDocsSplitter)).EndInit();
         this.scheduleDocsSplitter.ResumeLayout(false);
         this.ResumeLayout(false);
      }
   }
}
