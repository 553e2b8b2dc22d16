/*
 * Lets a user edit one person's access levels inside a WinForms list with side buttons and a
 * context menu. Setup stores the person and two permission flags, wires the handlers through
 * postInitialization, fills the list and sets which controls are available. Each action (change,
 * swipe, remove, set everywhere or nowhere, inherit, dates, comment) changes the shared Person
 * directly. It then refills the list with Utils.FillPersonLevelsListView and calls
 * updateLevelsMenuVisibility again, so the controls always match the current selection and level
 * set. Setup must run before any handler fires, because every action reads _person.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Transactions;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    internal class PersonLevelsSetupControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Null until Setup runs. The handlers change its AccessLevels, LevelsTimes, LevelsComments
        /// and OwnerLevelsUsed in place, and write nothing back on their own.
        /// </summary>
        private QuadeDor.StorageObjects.Person _person;
        /// <summary>
        /// Set by Setup. When false, updateLevelsMenuVisibility disables or hides every editing
        /// control, and setLevelDates returns at once.
        /// </summary>
        private bool _changeLevelsPossible;
        /// <summary>
        /// When false, the inherit and not-inherit controls stay off, removeLevels falls back to
        /// the Nowhere level, and modifyLevelsInheritance throws.
        /// </summary>
        private bool _inheritancePossble;

        /// <summary>
        /// One sorter instance serves the list and every header click, so the sort column and order
        /// carry over between clicks.
        /// </summary>
        private CustomListViewSorter _sorter;
        System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel _levelsButtonsPanel;
        private System.Windows.Forms.Button _levelRemoveButton;
        private System.Windows.Forms.Button _levelChangeButton;
        private System.Windows.Forms.Button _levelSetAnywhereButton;
        private System.Windows.Forms.ListView _levelsList;
        private System.Windows.Forms.ColumnHeader _levelNameHeader;
        private System.Windows.Forms.ColumnHeader _levelNoteHeader;
        private System.Windows.Forms.Button _levelSetNowhereButton;
        private System.Windows.Forms.Button _levelInheritButton;
        private System.Windows.Forms.Button _levelNotInheritButton;
        private System.Windows.Forms.ToolStripMenuItem _levelChangeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _levelSetAnywhereMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _levelSetNowhereMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _levelNotInheritMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _levelInheritMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _levelSetDatesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _levelRemoveDatesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _levelRemoveMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _levelSwipeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _levelSetCommentMenuItem;
        private System.Windows.Forms.ToolTip _buttonsToolTip;
        private System.Windows.Forms.ColumnHeader _levelTempBeginHeader;
        private System.Windows.Forms.ColumnHeader _levelTempExpiredHeader;
        private System.Windows.Forms.ColumnHeader _levelCommentHeader;

        internal PersonLevelsSetupControl()
        {
            InitializeComponent();

            _person = null;
            _changeLevelsPossible=false;
            _inheritancePossble = false;

            // The dictionary of compare delegates is empty, so no column gets a custom comparer.
            // Sorting starts ascending on the second column.
            _sorter = new TextListViewSorter(new Dictionary<int, TextListViewSorter.CompareDelegate>());
            _sorter.SortingOrder = System.Windows.Forms.SortOrder.Ascending;
            _sorter.SortingColumnIndex = 1;
        }

        /// <summary>
        /// Reads _person.OwnerLevelsUsed, so it must run after _person is set. It subscribes all
        /// handlers each time it runs, so a second Setup call would make each click run its action
        /// once more.
        /// </summary>
        private void postInitialization()
        {
            // The context menu is built here rather than in InitializeComponent. The menu items
            // are shared with it, and their visibility is then driven by
            // updateLevelsMenuVisibility.
            _levelsList.ContextMenuStrip = new ContextMenuStrip();
            _levelsList.ContextMenuStrip.Items.AddRange(new ToolStripMenuItem[] { _levelChangeMenuItem, _levelSetAnywhereMenuItem, _levelSetNowhereMenuItem, 
                _levelNotInheritMenuItem, _levelInheritMenuItem, _levelRemoveMenuItem, _levelSwipeMenuItem, _levelSetDatesMenuItem, _levelRemoveDatesMenuItem, _levelSetCommentMenuItem });
            _levelsList.ItemSelectionChanged += (a, b) => { updateLevelsMenuVisibility(); };
            // A double-click edits dates for the selected rows. setLevelDates itself ignores rows
            // that cannot take dates, so the handler needs no check.
            _levelsList.MouseDoubleClick += (a, b) => { setLevelDates(); };
            _levelsList.ColumnClick += (a, b) =>
                {
                    _levelsList.ChangeSortByColumnIndex(_sorter, b.Column);
                };
            _levelsList.ListViewItemSorter = _sorter;

            _levelChangeMenuItem.Click += (s, e) => { changeLevels(); };
            _levelChangeButton.Click += (s, e) => { changeLevels(); };

            _levelSetAnywhereMenuItem.Click += (s, e) => { setPredefinedLevel(true); };
            _levelSetAnywhereButton.Click += (s, e) => { setPredefinedLevel(true); };

            _levelSetNowhereMenuItem.Click += (s, e) => { setPredefinedLevel(false); };
            _levelSetNowhereButton.Click += (s, e) => { setPredefinedLevel(false); };

            _levelNotInheritMenuItem.Click += (s, e) => { modifyLevelsInheritance(false); };
            _levelNotInheritButton.Click += (s, e) => { modifyLevelsInheritance(false); };
            _levelNotInheritMenuItem.Visible = _person.OwnerLevelsUsed;

            _levelInheritMenuItem.Click += (s, e) => { modifyLevelsInheritance(true); };
            _levelInheritButton.Click += (s, e) => { modifyLevelsInheritance(true); };
            _levelInheritMenuItem.Visible = !_person.OwnerLevelsUsed;

            _levelSetDatesMenuItem.Click += (s, e) => { setLevelDates(); };
            _levelRemoveDatesMenuItem.Click += (s, e) => { removeLevelDates(); };
            _levelRemoveMenuItem.Click += (s, e) => { removeLevels(); };
            _levelRemoveButton.Click += (s, e) => { removeLevels(); };
            _levelSwipeMenuItem.Click += (s, e) => { swipeLevel(); };
            _levelSetCommentMenuItem.Click += (s, e) => { setLevelComment(); };           
        }

        /// <summary>
        /// The foreach casts every selected item, so the list must hold only
        /// PersonLevelListViewItem rows or it throws InvalidCastException. The result is a separate
        /// list, so changes to it do not touch the ListView selection.
        /// </summary>
        private List<PersonLevelListViewItem> getSelectedItems()
        {
            List<PersonLevelListViewItem> selectedItems = new List<PersonLevelListViewItem>();
            foreach (PersonLevelListViewItem item in _levelsList.SelectedItems)
                selectedItems.Add(item);
            return selectedItems;
        }

        /// <summary>
        /// The order matters: the fields are stored first, because postInitialization and
        /// updateLevelsMenuVisibility both read them, and only then are the list filled and the
        /// controls set.
        /// </summary>
        internal void Setup(QuadeDor.StorageObjects.Person person, bool changeLevelsPossible, bool inheritancePossble)
        {
            _person = person;
            _changeLevelsPossible = changeLevelsPossible;
            _inheritancePossble = inheritancePossble;
            postInitialization();

            Utils.FillPersonLevelsListView(_levelsList, _person, _levelTempBeginHeader, _levelTempExpiredHeader, _levelCommentHeader);

            updateLevelsMenuVisibility();
        }

        /// <summary>
        /// Buttons are enabled or disabled, while the matching menu items are shown or hidden.
        /// Several menu items also require an empty selection even where their button does not, so
        /// a right-click on rows offers only row actions.
        /// </summary>
        private void updateLevelsMenuVisibility()
        {
            // The AlwaysLevelAccessible, NeverLevelAccessible and CommonLevelAccessible flags of
            // this object gate the everywhere, nowhere and inheritance controls, whatever the
            // person's state.
            LevelsDataRoot accLevelsDataRoot = CoreSingleton.Get().ATLGDR;
            bool isNothingSelected = _levelsList.SelectedItems.Count == 0;
            List<PersonLevelListViewItem> selectedItems = getSelectedItems();

            _levelChangeButton.Enabled= _changeLevelsPossible & isNothingSelected;
            _levelChangeMenuItem.SetVisibility(_levelChangeButton.Enabled);

            // Despite its name, this flag is true when the person already has Everywhere, and that
            // disables the set-anywhere controls. Example: with AccessLevels = [Everywhere] and
            // editing allowed, the button is off and only Nowhere can be chosen.
            bool isSetEverywherePossible = _person.AccessLevels.Contains(AccessLevel.Everywhere);
            _levelSetAnywhereButton.Enabled = _changeLevelsPossible && !isSetEverywherePossible && accLevelsDataRoot.AlwaysLevelAccessible;
            _levelSetAnywhereMenuItem.SetVisibility(_changeLevelsPossible && !isSetEverywherePossible && isNothingSelected && accLevelsDataRoot.AlwaysLevelAccessible);

            bool isSetNowherePossible = _person.AccessLevels.Contains(AccessLevel.Nowhere);
            _levelSetNowhereButton.Enabled = _changeLevelsPossible && !isSetNowherePossible && accLevelsDataRoot.NeverLevelAccessible;
            _levelSetNowhereMenuItem.SetVisibility(_changeLevelsPossible && !isSetNowherePossible && isNothingSelected && accLevelsDataRoot.NeverLevelAccessible);

            bool isInheritPossible = _changeLevelsPossible && !_person.OwnerLevelsUsed;
            bool isNotInheritPossible = _changeLevelsPossible && _person.OwnerLevelsUsed;

            // Both inheritance directions switch off together when this control disallows
            // inheritance or the level data forbids common levels. Otherwise, exactly one of them
            // is on, depending on OwnerLevelsUsed.
            if (!_inheritancePossble || !accLevelsDataRoot.CommonLevelAccessible)
                isInheritPossible = isNotInheritPossible = false;

            _levelInheritButton.Enabled = isInheritPossible;
            _levelNotInheritButton.Enabled = isNotInheritPossible;
            _levelInheritMenuItem.SetVisibility(isNothingSelected && isInheritPossible);
            _levelNotInheritMenuItem.SetVisibility(isNothingSelected && isNotInheritPossible);
            
            // Remove and swipe need a non-empty selection in which every row is user-accessible
            // and not of type Nested. A single inherited row disables both.
            bool isSwipePossible = _changeLevelsPossible && !isNothingSelected && 
                selectedItems.All((item) => item.Level.IsAccessibleForUser() && item.LevelType != PersonLevelListViewItem.LevelTypes.Nested);
            _levelRemoveButton.Enabled= isSwipePossible;
            _levelRemoveMenuItem.SetVisibility(isSwipePossible);
            _levelSwipeMenuItem.SetVisibility(isSwipePossible);
            if (!_changeLevelsPossible || isNothingSelected)
            {
                _levelSetDatesMenuItem.SetVisibility(false);
                _levelRemoveDatesMenuItem.SetVisibility(false);
                _levelSetCommentMenuItem.SetVisibility(false);
            }
            else
            {
                // Dates and comment apply only when every selected row is an Own, user-accessible,
                // non-predefined level. One row that fails hides all three items.
                bool hasUnchangeableLevel = selectedItems.Any((l)=>
                {
                    return l.LevelType != PersonLevelListViewItem.LevelTypes.Own || !l.Level.IsAccessibleForUser() || l.Level.IsPredefined;
                });
                if (hasUnchangeableLevel)
                {
                    _levelSetDatesMenuItem.SetVisibility(false);
                    _levelRemoveDatesMenuItem.SetVisibility(false);
                    _levelSetCommentMenuItem.SetVisibility(false);
                }
                else
                {
                    _levelSetDatesMenuItem.SetVisibility(true);
                    // This counts the distinct selected levels that already have a time entry.
                    // Example: A and B are selected and LevelsTimes has an entry only for B, so
                    // the count is 1 and the remove-dates item is shown.
                    int selectedLevelsCount = selectedItems.Select(l=>l.Level).Intersect(_person.LevelsTimes.Select((lt) => lt.Item1)).Count();
                    _levelRemoveDatesMenuItem.SetVisibility(selectedLevelsCount>0);
                    _levelSetCommentMenuItem.SetVisibility(true);
                }
            }
        }

        /// <summary>
        /// Replaces the whole own level list with the single Everywhere or Nowhere level and turns
        /// inheritance off.
        /// </summary>
        private void setPredefinedLevel(bool isEverywhere)
        {
            AccessLevel newLevel = isEverywhere ? AccessLevel.Everywhere : AccessLevel.Nowhere;
            // If any current level is not accessible to the user, clearing the list would drop a
            // level the user cannot manage, so the action is refused before anything changes.
            bool isRemovePossible = _person.AccessLevels.Any((al) => !al.IsAccessibleForUser());
            if (isRemovePossible)
            {
                System.Windows.Forms.MessageBox.Show(account_manager_run.Properties.Resources.GUIPersonModUnableRemoveProhibited, account_manager_run.Properties.Resources.GUILogicActionDecline,
                     MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            _person.AccessLevels.Clear();
            _person.OwnerLevelsUsed = false;
            _person.AccessLevels.Add(newLevel);
            _person.RemoveExcessLevelsTimesAndComments();

            Utils.FillPersonLevelsListView(_levelsList, _person, _levelTempBeginHeader, _levelTempExpiredHeader, _levelCommentHeader);
            updateLevelsMenuVisibility();
        }


        /// <summary>
        /// Replaces the selected own levels with one level that the user picks from the search
        /// form.
        /// </summary>
        private void swipeLevel()
        {
            if (_levelsList.SelectedItems.Count == 0)
                return;

            List<PersonLevelListViewItem> levelsToSwipe = getSelectedItems();
            bool isInheritedLevelSelected = levelsToSwipe.Any((item) => item.LevelType == PersonLevelListViewItem.LevelTypes.Nested);
            if (isInheritedLevelSelected)
            {
                System.Windows.Forms.MessageBox.Show(account_manager_run.Properties.Resources.GUIPersonModUnableRemoveInherited, account_manager_run.Properties.Resources.GUILogicActionDecline,
                                             MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            bool isInaccessibleLevelSelected = levelsToSwipe.Any((item) => !item.Level.IsAccessibleForUser());
            if (isInaccessibleLevelSelected)
            {
                System.Windows.Forms.MessageBox.Show(account_manager_run.Properties.Resources.GUIPersonModUnableRemoveProhibited, account_manager_run.Properties.Resources.GUILogicActionDecline,
                                           MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            List<AccessLevel> notAccessible;
            // The candidates are the accessible levels from GetFullAccessLevels, followed by the
            // inaccessible ones from its out list, all in one list.
            List<AccessLevel> newLevels = _person.GetFullAccessLevels(out notAccessible);
            newLevels.AddRange(notAccessible);

            AccessLevel newLevelForSwipe;
            var newLevelForSwipeForm = ObjListSearchFormBase<AccessLevel>.CreateAccessLevelSearchForm(newLevels);
            // If the search is cancelled, nothing has changed yet, because all removals come after
            // this point.
            if (!newLevelForSwipeForm.DoSearch(out newLevelForSwipe))
                return;

            _person.AccessLevels.RemoveAll((l) => levelsToSwipe.Any((item) => item.Level == l));
            _person.AccessLevels.Add(newLevelForSwipe);
            // A time window is copied only when one row is swapped. With several rows, there is no
            // single window to carry over, so the new level gets none.
            if (levelsToSwipe.Count == 1)
            {
                var levelBeginExpired = _person.LevelsTimes.FirstOrDefault((l) => l.Item1 == levelsToSwipe.First().Level);
                if (levelBeginExpired != null)
                    _person.LevelsTimes.Add(Tuple.Create(newLevelForSwipe, levelBeginExpired.Item2, levelBeginExpired.Item3));
            }

            _person.RemoveExcessLevelsTimesAndComments();

            Utils.FillPersonLevelsListView(_levelsList, _person, _levelTempBeginHeader, _levelTempExpiredHeader, _levelCommentHeader);
            updateLevelsMenuVisibility();
        }
        
        /// <summary>
        /// The checks run in order, inherited rows first and then inaccessible rows, so a selection
        /// with both kinds shows only the inherited-level message.
        /// </summary>
        private void removeLevels()
        {
            if (_levelsList.SelectedItems.Count == 0)
                return;


            List<PersonLevelListViewItem> selectedItems = getSelectedItems();

            bool isInheritedLevelSelected = selectedItems.Any((item) => item.LevelType == PersonLevelListViewItem.LevelTypes.Nested);
            if (isInheritedLevelSelected)
            {
                System.Windows.Forms.MessageBox.Show(account_manager_run.Properties.Resources.GUIPersonModUnableRemoveInherited, account_manager_run.Properties.Resources.GUILogicActionDecline,
                                             MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            bool isInaccessibleLevelSelected = selectedItems.Any((item) => !item.Level.IsAccessibleForUser());
            if (isInaccessibleLevelSelected)
            {
                System.Windows.Forms.MessageBox.Show(account_manager_run.Properties.Resources.GUIPersonModUnableRemoveProhibited, account_manager_run.Properties.Resources.GUILogicActionDecline,
                                           MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Levels are matched against the selected rows with ==, and every matching entry is
            // removed.
            _person.AccessLevels.RemoveAll((l) => selectedItems.FirstOrDefault((item)=>item.Level==l) != null);
            // An empty own list is not left as is. It becomes inherit-only when inheritance is
            // allowed, and otherwise the single Nowhere level.
            if (_person.AccessLevels.Count == 0)
            {
                if (_inheritancePossble)
                    _person.OwnerLevelsUsed = true;//such situation can't exist when person's owner has no access levels on stage of levels modification
                else
                {
                    _person.OwnerLevelsUsed = false;
                    _person.AccessLevels.Add(AccessLevel.Nowhere);
                }
            }
            _person.RemoveExcessLevelsTimesAndComments();

            Utils.FillPersonLevelsListView(_levelsList, _person, _levelTempBeginHeader, _levelTempExpiredHeader, _levelCommentHeader);
            updateLevelsMenuVisibility();
        }

        /// <summary>
        /// Sets one shared begin and end window on every selected own level. Rows that are nested,
        /// predefined or inaccessible make it do nothing.
        /// </summary>
        private void setLevelDates()
        {
            List<PersonLevelListViewItem> selectedItems = getSelectedItems();
            if(!_changeLevelsPossible || selectedItems.Count<1 || selectedItems.Any((item) => item.LevelType == PersonLevelListViewItem.LevelTypes.Nested ||
                item.Level.IsPredefined || !item.Level.IsAccessibleForUser()))
                return;//nothing selected or was selected level without object ownership
            List<Tuple<AccessLevel, DateTime, DateTime>> selectedExistsLevelTimes = _person.LevelsTimes.Where((l) =>
                 selectedItems.FirstOrDefault((item) => item.Level == l.Item1) != null).ToList();

            TempLevelDatesForm datesForm = new TempLevelDatesForm();
            // With no existing window, the default runs from tomorrow 00:00:00 to the end of the
            // day after. Example: run on day D at 15:00, it gives D+1 00:00:00 to D+2 23:59:59.
            // Otherwise, the first matching entry pre-fills the form, even if the selected levels
            // have different windows.
            if (selectedExistsLevelTimes.Count == 0)
                datesForm.SetDatesAndTimes(DateTime.Now.Date.AddDays(1), DateTime.Now.Date.AddDays(3).AddSeconds(-1));
            else
                datesForm.SetDatesAndTimes(selectedExistsLevelTimes.First().Item2, selectedExistsLevelTimes.First().Item3);
            if (datesForm.ShowDialog() == DialogResult.OK)
            {
                var newTimes = datesForm.GetResult();
                // Old entries for the selected levels are removed before one new entry per level
                // is added, so each level keeps at most one window from this action.
                selectedExistsLevelTimes.ForEach((lt) => _person.LevelsTimes.Remove(lt));
                _person.LevelsTimes.AddRange(selectedItems.Select(lt =>
                    Tuple.Create(lt.Level, newTimes.Item1, newTimes.Item2)));
                Utils.FillPersonLevelsListView(_levelsList, _person, _levelTempBeginHeader, _levelTempExpiredHeader, _levelCommentHeader);
                updateLevelsMenuVisibility();
            }
        }

        /// <summary>
        /// This method does not check _changeLevelsPossible. It is reached only from the context
        /// menu item, which updateLevelsMenuVisibility hides when editing is off.
        /// </summary>
        private void setLevelComment()
        {
            List<PersonLevelListViewItem> selectedItems = getSelectedItems();
            if (selectedItems.Count < 1 || selectedItems.Any((item) => item.LevelType == PersonLevelListViewItem.LevelTypes.Nested ||
                item.Level.IsPredefined || !item.Level.IsAccessibleForUser()))
                return;//nothing selected or was selected level without object ownership
            var selectedExistsLevelComment = _person.LevelsComments.Where((l) =>
                 selectedItems.FirstOrDefault((item) => item.Level == l.Item1) != null).ToList();

            LevelCommentForm commentForm = new LevelCommentForm(selectedExistsLevelComment.Count == 0 ? string.Empty : selectedExistsLevelComment.First().Item2);
            if (commentForm.ShowDialog() == DialogResult.OK)
            {
                var newComment = commentForm.GetResult();
                selectedExistsLevelComment.ForEach((lt) => _person.LevelsComments.Remove(lt));
                // An empty result removes the comments of the selected levels without adding new
                // ones, so an emptied comment clears it.
                if (!string.IsNullOrEmpty(newComment))
                    _person.LevelsComments.AddRange(selectedItems.Select(lt => Tuple.Create(lt.Level, newComment))); 
                
                Utils.FillPersonLevelsListView(_levelsList, _person, _levelTempBeginHeader, _levelTempExpiredHeader, _levelCommentHeader);
                updateLevelsMenuVisibility();
            }
        }

        /// <summary>
        /// All or nothing: if any selected row is nested, predefined or inaccessible, no window is
        /// removed and the list is not refilled.
        /// </summary>
        internal void removeLevelDates()
        {
            List<PersonLevelListViewItem> selectedItems = getSelectedItems();
            if (selectedItems.Count > 0)
            {
                bool isLevelDatesRemovingPossible = selectedItems.All((item) =>
                {
                    return item.LevelType != PersonLevelListViewItem.LevelTypes.Nested && !item.Level.IsPredefined && item.Level.IsAccessibleForUser();
                });
                if (isLevelDatesRemovingPossible)
                {
                    _person.LevelsTimes.RemoveAll((lt) =>
                    selectedItems.FirstOrDefault((item) => item.Level == lt.Item1) != null);

                    Utils.FillPersonLevelsListView(_levelsList, _person, _levelTempBeginHeader, _levelTempExpiredHeader, _levelCommentHeader);
                    updateLevelsMenuVisibility();
                }
            }
        }

        /// <summary>
        /// Switches whether the person also uses the owner's levels. isSet is true to inherit and
        /// false to stop.
        /// </summary>
        private void modifyLevelsInheritance(bool isSet)
        {
            if (!_inheritancePossble)
                throw new InvalidOperationException("Modification on inheritance when it impossible");

            _person.OwnerLevelsUsed = isSet;
            if (isSet)
            {
                // When inheriting, any own level the owner already has is removed, since it now
                // comes from the owner.
                _person.AccessLevels.RemoveAll((al) => al.IsPredefined || _person.Owner.AccessLevels.Contains(al));//predefined levels can't be inherited
            }//AL Owner guaranteed not empty - predefined level available from separate buttons
            else//not inherit
            {
                // When inheritance is turned off with no own levels left, the person would have no
                // access at all. The user must pick levels, and cancelling restores the flag.
                if (_person.AccessLevels.Count == 0)
                {
                    if (!changeLevels())//set levels because empty levels access unpossible
                        _person.OwnerLevelsUsed = !isSet;
                    return; //on success list is refilled and menu updated by sublogic
                }
            }

            _person.RemoveExcessLevelsTimesAndComments();

            Utils.FillPersonLevelsListView(_levelsList, _person, _levelTempBeginHeader, _levelTempExpiredHeader, _levelCommentHeader);
            updateLevelsMenuVisibility();
        }

        /// <summary>
        /// Returns false on cancel, with the person unchanged. On success, it replaces the whole
        /// own level list with the picked levels and refreshes the view. modifyLevelsInheritance
        /// relies on this refresh.
        /// </summary>
        private bool changeLevels()
        {
            List<AccessLevel> inaccessibleAccLevels;
            // The search form gets the accessible levels and the inaccessible ones as separate
            // lists, unlike swipeLevel, which joins them.
            List<AccessLevel> levels = _person.GetFullAccessLevels(out inaccessibleAccLevels);

            var levelsSelectionForm = ObjsListSearchFormBase<AccessLevel>.CreateAccessLevelsSearchForm(levels, inaccessibleAccLevels);
            List<AccessLevel> newLevels;
            if (!levelsSelectionForm.DoSearch(out newLevels))
                return false;

            _person.AccessLevels.Clear();
            _person.AccessLevels.AddRange(newLevels);
            _person.RemoveExcessLevelsTimesAndComments();

            Utils.FillPersonLevelsListView(_levelsList, _person, _levelTempBeginHeader, _levelTempExpiredHeader, _levelCommentHeader);
            updateLevelsMenuVisibility();
            return true;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the tooltip created in InitializeComponent, so disposing it
            // releases the tooltip too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._levelsButtonsPanel = new System.Windows.Forms.TableLayoutPanel();
            this._levelSetAnywhereButton = new AM.GUI.Theme.ColorizedButton();
            this._levelsList = new AM.GUI.Theme.ColorizedListView();
            this._levelNameHeader = new System.Windows.Forms.ColumnHeader();
            this._levelNoteHeader = new System.Windows.Forms.ColumnHeader();
            this._levelRemoveButton = new AM.GUI.Theme.ColorizedButton();
            this._levelSetNowhereButton = new AM.GUI.Theme.ColorizedButton();
            this._levelInheritButton = new AM.GUI.Theme.ColorizedButton();
            this._levelNotInheritButton = new AM.GUI.Theme.ColorizedButton();
            this._levelChangeButton = new AM.GUI.Theme.ColorizedButton();
            this._levelChangeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._levelSetAnywhereMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._levelSetNowhereMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._levelNotInheritMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._levelInheritMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._levelSetDatesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._levelSetCommentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._levelRemoveDatesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._levelRemoveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._levelSwipeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._buttonsToolTip = new System.Windows.Forms.ToolTip(this.components);
            this._levelTempBeginHeader = new System.Windows.Forms.ColumnHeader();
            this._levelTempExpiredHeader = new System.Windows.Forms.ColumnHeader();
            this._levelCommentHeader = new System.Windows.Forms.ColumnHeader();
            this._levelsButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _levelsButtonsPanel
            // 
            this._levelsButtonsPanel.ColumnCount = 2;
            this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._levelsButtonsPanel.Controls.Add(this._levelSetAnywhereButton, 0, 0);
            this._levelsButtonsPanel.Controls.Add(this._levelsList, 1, 0);
            this._levelsButtonsPanel.Controls.Add(this._levelRemoveButton, 0, 4);
            this._levelsButtonsPanel.Controls.Add(this._levelSetNowhereButton, 0, 1);
            this._levelsButtonsPanel.Controls.Add(this._levelInheritButton, 0, 2);
            this._levelsButtonsPanel.Controls.Add(this._levelNotInheritButton, 0, 3);
            this._levelsButtonsPanel.Controls.Add(this._levelChangeButton, 0, 5);
            this._levelsButtonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._levelsButtonsPanel.Location = new System.Drawing.Point(0, 0);
            this._levelsButtonsPanel.Name = "_levelsButtonsPanel";
            this._levelsButtonsPanel.RowCount = 7;
            this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._levelsButtonsPanel.Size = new System.Drawing.Size(480, 200);
            this._levelsButtonsPanel.TabIndex = 22;
            // 
            // _levelSetAnywhereButton
            // 
            this._levelSetAnywhereButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.level_always_small;
            this._levelSetAnywhereButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._levelSetAnywhereButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._levelSetAnywhereButton.Location = new System.Drawing.Point(0, 0);
            this._levelSetAnywhereButton.Margin = new System.Windows.Forms.Padding(0);
            this._levelSetAnywhereButton.Name = "_levelSetAnywhereButton";
            this._levelSetAnywhereButton.Size = new System.Drawing.Size(29, 29);
            this._levelSetAnywhereButton.TabIndex = 1;
            this._buttonsToolTip.SetToolTip(this._levelSetAnywhereButton, global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuFullAL);
            this._levelSetAnywhereButton.UseVisualStyleBackColor = true;
            // 
            // _levelsList
            // 
            this._levelsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._levelNameHeader,
            this._levelNoteHeader});
            this._levelsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._levelsList.FullRowSelect = true;
            this._levelsList.GridLines = true;
            this._levelsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._levelsList.HideSelection = false;
            this._levelsList.SmallImageList = new System.Windows.Forms.ImageList();
            this._levelsList.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._levelsList.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
            this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_small_icon);
            this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_common_small_icon);
            this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_always_small_icon);
            this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_never_small_icon);
            this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_always_common_small_icon);
            this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_never_common_small_icon);
            this._levelsList.Location = new System.Drawing.Point(30, 1);
            this._levelsList.Margin = new System.Windows.Forms.Padding(1);
            this._levelsList.MultiSelect = true;
            this._levelsList.Name = "_levelsList";
            this._levelsButtonsPanel.SetRowSpan(this._levelsList, 7);
            this._levelsList.Size = new System.Drawing.Size(449, 198);
            this._levelsList.TabIndex = 20;
            this._levelsList.UseCompatibleStateImageBehavior = false;
            this._levelsList.View = System.Windows.Forms.View.Details;
            // 
            // _levelNameHeader
            // 
            this._levelNameHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.AccessLevelCaption;
            this._levelNameHeader.Width = 161;
            // 
            // _levelNoteHeader
            // 
            this._levelNoteHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonType;
            this._levelNoteHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._levelNoteHeader.Width = 80;
            // 
            // _levelRemoveButton
            // 
            this._levelRemoveButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
            this._levelRemoveButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._levelRemoveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._levelRemoveButton.Location = new System.Drawing.Point(0, 116);
            this._levelRemoveButton.Margin = new System.Windows.Forms.Padding(0);
            this._levelRemoveButton.Name = "_levelRemoveButton";
            this._levelRemoveButton.Size = new System.Drawing.Size(29, 29);
            this._levelRemoveButton.TabIndex = 21;
            this._buttonsToolTip.SetToolTip(this._levelRemoveButton, global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove);
            this._levelRemoveButton.UseVisualStyleBackColor = true;
            // 
            // _levelSetNowhereButton
            // 
            this._levelSetNowhereButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.level_never_small;
            this._levelSetNowhereButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._levelSetNowhereButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._levelSetNowhereButton.Location = new System.Drawing.Point(0, 29);
            this._levelSetNowhereButton.Margin = new System.Windows.Forms.Padding(0);
            this._levelSetNowhereButton.Name = "_levelSetNowhereButton";
            this._levelSetNowhereButton.Size = new System.Drawing.Size(29, 29);
            this._levelSetNowhereButton.TabIndex = 2;
            this._buttonsToolTip.SetToolTip(this._levelSetNowhereButton, global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuNowhereAL);
            this._levelSetNowhereButton.UseVisualStyleBackColor = true;
            // 
            // _levelInheritButton
            // 
            this._levelInheritButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.level_common_small;
            this._levelInheritButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._levelInheritButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._levelInheritButton.Location = new System.Drawing.Point(0, 58);
            this._levelInheritButton.Margin = new System.Windows.Forms.Padding(0);
            this._levelInheritButton.Name = "_levelInheritButton";
            this._levelInheritButton.Size = new System.Drawing.Size(29, 29);
            this._levelInheritButton.TabIndex = 3;
            this._buttonsToolTip.SetToolTip(this._levelInheritButton, global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuInheritDepAL);
            this._levelInheritButton.UseVisualStyleBackColor = true;
            // 
            // _levelNotInheritButton
            // 
            this._levelNotInheritButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.level_not_common_small;
            this._levelNotInheritButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._levelNotInheritButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._levelNotInheritButton.Location = new System.Drawing.Point(0, 87);
            this._levelNotInheritButton.Margin = new System.Windows.Forms.Padding(0);
            this._levelNotInheritButton.Name = "_levelNotInheritButton";
            this._levelNotInheritButton.Size = new System.Drawing.Size(29, 29);
            this._levelNotInheritButton.TabIndex = 3;
            this._buttonsToolTip.SetToolTip(this._levelNotInheritButton, global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuNotInheritDepAL);
            this._levelNotInheritButton.UseVisualStyleBackColor = true;
            // 
            // _levelChangeButton
            // 
            this._levelChangeButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_select;
            this._levelChangeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this._levelChangeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._levelChangeButton.Location = new System.Drawing.Point(0, 145);
            this._levelChangeButton.Margin = new System.Windows.Forms.Padding(0);
            this._levelChangeButton.Name = "_levelChangeButton";
            this._levelChangeButton.Size = new System.Drawing.Size(29, 29);
            this._levelChangeButton.TabIndex = 21;
            this._buttonsToolTip.SetToolTip(this._levelChangeButton, global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuChange);
            this._levelChangeButton.UseVisualStyleBackColor = true;
            // 
            // _levelChangeMenuItem
            // 
            this._levelChangeMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_select;
            this._levelChangeMenuItem.Name = "_levelChangeMenuItem";
            this._levelChangeMenuItem.Size = new System.Drawing.Size(32, 19);
            this._levelChangeMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuChange;
            // 
            // _levelSetAnywhereMenuItem
            // 
            this._levelSetAnywhereMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.level_always_small;
            this._levelSetAnywhereMenuItem.Name = "_levelSetAnywhereMenuItem";
            this._levelSetAnywhereMenuItem.Size = new System.Drawing.Size(32, 19);
            this._levelSetAnywhereMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuFullAL;
            // 
            // _levelSetNowhereMenuItem
            // 
            this._levelSetNowhereMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.level_never_small;
            this._levelSetNowhereMenuItem.Name = "_levelSetNowhereMenuItem";
            this._levelSetNowhereMenuItem.Size = new System.Drawing.Size(32, 19);
            this._levelSetNowhereMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuNowhereAL;
            // 
            // _levelNotInheritMenuItem
            // 
            this._levelNotInheritMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.level_common_small;
            this._levelNotInheritMenuItem.Name = "_levelNotInheritMenuItem";
            this._levelNotInheritMenuItem.Size = new System.Drawing.Size(32, 19);
            this._levelNotInheritMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuNotInheritDepAL;
            // 
            // _levelInheritMenuItem
            // 
            this._levelInheritMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.level_common_small;
            this._levelInheritMenuItem.Name = "_levelInheritMenuItem";
            this._levelInheritMenuItem.Size = new System.Drawing.Size(32, 19);
            this._levelInheritMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuInheritDepAL;
            // 
            // _levelSetDatesMenuItem
            // 
            this._levelSetDatesMenuItem.Name = "_levelSetDatesMenuItem";
            this._levelSetDatesMenuItem.Size = new System.Drawing.Size(32, 19);
            this._levelSetDatesMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonTempLevelSetDateMenu;
            // 
            // _levelSetCommentMenuItem
            // 
            this._levelSetCommentMenuItem.Name = "_levelSetCommentMenuItem";
            this._levelSetCommentMenuItem.Size = new System.Drawing.Size(32, 19);
            this._levelSetCommentMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIRegionCommentLabel;
            // 
            // _levelRemoveDatesMenuItem
            // 
            this._levelRemoveDatesMenuItem.Name = "_levelRemoveDatesMenuItem";
            this._levelRemoveDatesMenuItem.Size = new System.Drawing.Size(32, 19);
            this._levelRemoveDatesMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonTempLevelRemoveDateMenu;
            // 
            // _levelRemoveMenuItem
            // 
            this._levelRemoveMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
            this._levelRemoveMenuItem.Name = "_levelRemoveMenuItem";
            this._levelRemoveMenuItem.Size = new System.Drawing.Size(32, 19);
            this._levelRemoveMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove;
            // 
            // _levelSwipeMenuItem
            // 
            this._levelSwipeMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_change;
            this._levelSwipeMenuItem.Name = "_levelSwipeMenuItem";
            this._levelSwipeMenuItem.Size = new System.Drawing.Size(32, 19);
            this._levelSwipeMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonCommonMenuSwipe;
            // 
            // _levelTempBeginHeader
            // 
            this._levelTempBeginHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.StartTime;
            this._levelTempBeginHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._levelTempBeginHeader.Width = 80;
            // 
            // _levelTempExpiredHeader
            // 
            this._levelTempExpiredHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.EndTime;
            this._levelTempExpiredHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._levelTempExpiredHeader.Width = 80;
            // 
            // _levelCommentHeader
            // 
            this._levelCommentHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIRegionCommentLabel;
            this._levelCommentHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this._levelCommentHeader.Width = 80;
            // 
            // PersonLevelsSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._levelsButtonsPanel);
            this.Name = "PersonLevelsSetupControl";
            this.Size = new System.Drawing.Size(480, 200);
            this._levelsButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
