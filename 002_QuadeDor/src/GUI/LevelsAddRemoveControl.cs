/*
 * Keeps two pending lists of access levels, one to add and one to remove, plus start and end times
 * keyed by level for the add list, and shows them together in one list view. Buttons and context
 * menu items open a search form to replace either list, drop selected entries, or set and clear
 * dates on a single level marked to add. Each of these edits ends in refreshLevelsList, which
 * redraws the view through Utils.FillLevelsListView. A host reads the outcome through the four
 * read-only properties.
 */
using AM.GUI.Theme;
using QuadeDor.StorageObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Resources = QuadeDor.account_manager_run.Properties.Resources;

namespace QuadeDor.GUI
{
    partial class LevelsAddRemoveControl : UserControl
    {
        private readonly List<AccessLevel> _levelsToAdd;
        /// <summary>
        /// Item2 is the start and Item3 the end; setLevelDates swaps out any existing tuple for the
        /// level, so it adds at most one per level.
        /// </summary>
        private readonly List<Tuple<AccessLevel, DateTime, DateTime>> _levelsToAddTimes;
        private readonly List<Tuple<AccessLevel, string>> _levelsToAddComments;
        private readonly List<AccessLevel> _levelsToRemove;

        internal LevelsAddRemoveControl()
        {
            InitializeComponent();
            _levelsToAdd = new List<AccessLevel>();
            _levelsToRemove = new List<AccessLevel>();
            _levelsToAddTimes = new List<Tuple<AccessLevel, DateTime, DateTime>>();
            _levelsToAddComments = new List<Tuple<AccessLevel, string>>();

            // Must follow InitializeComponent, because it wires events on the buttons and menu
            // items created there.
            postInitialization();
        }

        /// <summary> 
        /// Mini designer
        /// </summary>
        private void postInitialization()
        {
            // A fresh context menu holds all five designer-made items, including those built
            // hidden; updateLevelsListMenuVisibility decides which of them show.
            levelsList.ContextMenuStrip = new ContextMenuStrip();
            levelsList.ContextMenuStrip.Items.AddRange(new ToolStripItem[]
            {
                levelsToAddChangeMenuItem,
                levelsToRemoveChangeMenuItem,
                deleteMenuItem,
                levelSetDatesMenuItem,
                levelRemoveDatesMenuItem
            });

            levelsList.ItemSelectionChanged += (a, b) =>
            {
                updateLevelsListMenuVisibility();
            };
            levelsList.MouseDoubleClick += (a, b) =>
            {
                setLevelDates();
            };

            changeLevelsToAddButton.Click += (s, e) => { onChangeLevels(true); };
            changeLevelsToRemoveButton.Click += (s, e) => { onChangeLevels(false); };
            deleteLevelsButton.Click += (s, e) => { onRemoveLevels(); };

            levelsToAddChangeMenuItem.Click += (s, e) => { onChangeLevels(true); };
            levelsToRemoveChangeMenuItem.Click += (s, e) => { onChangeLevels(false); };
            deleteMenuItem.Click += (s, e) => { onRemoveLevels(); };
            levelSetDatesMenuItem.Click += (s, e) => { setLevelDates(); };
            levelRemoveDatesMenuItem.Click += (s, e) => { removeLevelDates(); };

            // Run once so the menu starts in the no-selection state: both change items shown,
            // delete and both date items hidden.
            updateLevelsListMenuVisibility();
        }

        private void setLevelDates()
        {
            // Dates apply only to exactly one selected level marked to add; any other selection
            // returns with no change.
            if (levelsList.SelectedItems.Count != 1) return;
            var levelListItem = levelsList.SelectedItems[0] as PersonLevelListViewItem;
            if (levelListItem.LevelType != PersonLevelListViewItem.LevelTypes.MarkedToAdd)
                return;

            var timeInterval = _levelsToAddTimes.FirstOrDefault(l => l.Item1 == levelListItem.Level);

            var timesFrm = new TempLevelDatesForm();
            // With no stored interval the form opens on midnight tomorrow through one second
            // before midnight ending the day after; if today is day D, that is D+1 00:00:00 to D+2
            // 23:59:59.
            if (timeInterval == null)
                timesFrm.SetDatesAndTimes(DateTime.Now.Date.AddDays(1), DateTime.Now.Date.AddDays(3).AddSeconds(-1));
            else
                timesFrm.SetDatesAndTimes(timeInterval.Item2, timeInterval.Item3);

            if (timesFrm.ShowDialog() == DialogResult.OK)
            {
                var times = timesFrm.GetResult();
                // The old tuple goes before the new one is added, keeping one interval per level;
                // a cancelled dialog leaves the stored interval as it was.
                if (timeInterval != null)
                    _levelsToAddTimes.Remove(timeInterval);

                _levelsToAddTimes.Add(new Tuple<AccessLevel, DateTime, DateTime>(levelListItem.Level, times.Item1, times.Item2));
                refreshLevelsList();
            }
        }

        private void removeLevelDates()
        {
            if (levelsList.SelectedItems.Count != 1)
                return;
            var levelListItem = levelsList.SelectedItems[0] as PersonLevelListViewItem;
            if (levelListItem.LevelType != PersonLevelListViewItem.LevelTypes.MarkedToAdd)
                return;

            // Drops every tuple for the level, so it goes back to having no interval.
            _levelsToAddTimes.RemoveAll(lt => lt.Item1 == levelListItem.Level);
            refreshLevelsList();
        }

        private void updateLevelsListMenuVisibility()
        {
            // Nothing selected shows the two change items and hides delete; any selection does the
            // reverse.
            var noSelectedItems = levelsList.SelectedItems.Count == 0;
            deleteMenuItem.SetVisibility(!noSelectedItems);
            levelsToAddChangeMenuItem.SetVisibility(noSelectedItems);
            levelsToRemoveChangeMenuItem.SetVisibility(noSelectedItems);
            var setDatesVisibility = false;
            var removeDatesVisibility = false;
            // Set dates needs a single level marked to add; remove dates also needs that level to
            // have a stored interval.
            if (levelsList.SelectedItems.Count == 1)
            {
                var lvi = levelsList.SelectedItems[0] as PersonLevelListViewItem;
                if (lvi.LevelType == PersonLevelListViewItem.LevelTypes.MarkedToAdd)
                {
                    setDatesVisibility = true;
                    if(_levelsToAddTimes.Any(l=>l.Item1 == lvi.Level))
                        removeDatesVisibility = true;
                }
            }
            levelSetDatesMenuItem.SetVisibility(setDatesVisibility);
            levelRemoveDatesMenuItem.SetVisibility(removeDatesVisibility);
        }

        private void refreshLevelsList()
        {
            // Rebuilds the whole view from the collections each time, so it runs after every edit
            // and on load.
            Utils.FillLevelsListView(levelsList, 
                _levelsToAdd, 
                _levelsToRemove, 
                _levelsToAddTimes, 
                _levelsToAddComments, 
                true, 
                _levelTempBeginHeader, 
                _levelTempExpiredHeader,
                null);
        }

        /// <summary>
        /// These hand out the backing lists, so each read sees the contents at the moment it is
        /// enumerated.
        /// </summary>
        internal IEnumerable<AccessLevel> LevelsToAdd { get { return _levelsToAdd; } }
        internal IEnumerable<Tuple<AccessLevel, DateTime, DateTime>> LevelsToAddTimes { get { return _levelsToAddTimes; } }
        internal IEnumerable<Tuple<AccessLevel, string>> LevelsToAddComments { get { return _levelsToAddComments; } }
        internal IEnumerable<AccessLevel> LevelsToRemove { get { return _levelsToRemove; } }

        protected override void OnLoad(EventArgs e)
        {
            // Filled before base.OnLoad raises Load, so Load handlers already see the populated
            // list.
            refreshLevelsList();
            base.OnLoad(e);
        }

        private void onRemoveLevels()
        {
            var removed = false;
            // A level marked to add also loses its times; removed records whether anything
            // changed, so the view is redrawn only then.
            foreach (PersonLevelListViewItem item in levelsList.SelectedItems)
            {
                if (item.LevelType == PersonLevelListViewItem.LevelTypes.MarkedToAdd)
                {
                    removed |= _levelsToAdd.Remove(item.Level);
                    removed |= _levelsToAddTimes.RemoveAll(l=>l.Item1 == item.Level) > 0;
                }
                else if (item.LevelType == PersonLevelListViewItem.LevelTypes.MarkedToRemove)
                    removed |= _levelsToRemove.Remove(item.Level);
            }
            if (removed)
                refreshLevelsList();
        }

        private void onChangeLevels(bool isLevelsToAdd)
        {
            var targetList = isLevelsToAdd ? _levelsToAdd : _levelsToRemove;
            var oppositeList = isLevelsToAdd ? _levelsToRemove : _levelsToAdd;
            List<AccessLevel> newList;
            // The search form gets both lists and returns the new contents for the target one; a
            // false result leaves both untouched.
            if (ObjsListSearchFormBase<AccessLevel>.CreateAccessLevelsSearchForm(targetList, oppositeList)
                .DoSearch(out newList))
            {
                targetList.Clear();
                targetList.AddRange(newList);
                // After the add list is replaced, times for levels no longer in it are dropped so
                // no interval outlives its level.
                _levelsToAddTimes.RemoveAll(l => !_levelsToAdd.Contains(l.Item1));
                refreshLevelsList();
            }
        }
    }
}
