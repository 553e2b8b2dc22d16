/*
 * Provides the shared base for controls that edit an access level's per-reader settings, keeping a
 * cached list of storage readers that no setting of the level uses yet. Adding a setting first
 * needs a usable time zone and at least one free reader, optionally lets the user pick readers in
 * a search dialog, then creates one setting per chosen reader with that time zone. Removal works
 * by predicate, either by setting instance or by reader type. After any successful change the
 * free-reader list is rebuilt and the updateMenus hook runs; subclasses redraw through
 * refreshSettings.
 */
using QuadeDor.StorageObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuadeDor.GUI {
    internal abstract class LevelSettingsControl : UserControl {
        private readonly AccessLevel _level;
        /// <summary>
        /// Rebuilt by updateFreeReaders after each add or remove, so getUnusedReaders reflects the
        /// level's latest settings.
        /// </summary>
        private IReadOnlyList<Reader> _freeReaders;

        protected LevelSettingsControl(AccessLevel level) {
            _level = level;
            _freeReaders = CoreSingleton.Get().Storage.Readers.Except(_level.Settings.Select(s => s.Reader)).ToList();
        }

        /// <summary>
        /// Free readers are recomputed before the subclass redraws, so anything built from them is
        /// current; passing null preselects no setting.
        /// </summary>
        internal void RefreshSettings() {
            updateFreeReaders();
            refreshSettings(null);
        }

        /// <summary>
        /// A null or empty type returns every free reader; otherwise readers are matched by exact
        /// CoreType string. Each call returns a new list, so callers may modify it.
        /// </summary>
        protected List<Reader> getUnusedReaders(string byType = null) {
            if (string.IsNullOrEmpty(byType)) {
                return _freeReaders.ToList();
            } else {
                return _freeReaders.Where(r => byType == r.CoreType).ToList();
            }
        }

        /// <summary>
        /// Called at the end of every free-reader recomputation; the base version does nothing.
        /// </summary>
        protected virtual void updateMenus() {
        }

        protected IEnumerable<AccessSetting> getSettings() {
            return _level.Settings;
        }

        protected HashSet<string> getUsedTypes() {
            return new HashSet<string>(_level.Settings.Where(r => r.Reader != null).Select(s => s.Reader.DBInfo.CoreType));
        }

        protected void updateFreeReaders() {
            _freeReaders = CoreSingleton.Get().Storage.Readers.Except(_level.Settings.Select(s => s.Reader)).ToList();
            updateMenus();
        }

        /// <summary>
        /// Global flags win in order, Always then Never; otherwise the first stored time zone
        /// accessible to the user is taken, and when none is, the result is null and the method
        /// returns false.
        /// </summary>
        private bool checkAvaliableTimeZones(out Timezone avaliableTimezone) {
            CoreSingleton core = CoreSingleton.Get();
            if (core.ATTGDR.AlwaysTimeZoneAccessible) {
                avaliableTimezone = Timezone.Always;
            } else if (core.ATTGDR.NeverTimeZoneAccessible) {
                avaliableTimezone = Timezone.Never;
            } else {
                avaliableTimezone = core.Storage.TimeZones.FirstOrDefault(tz => tz.IsAccessibleForUser());
            }
            return avaliableTimezone != null;
        }

        protected abstract void refreshSettings(AccessSetting settingToSelect);

        protected bool tryAddSettings(string byType, out List<AccessSetting> addedSettings) {
            Timezone avaliableTimezone;
            addedSettings = new List<AccessSetting>();
            if (!checkAvaliableTimeZones(out avaliableTimezone)) {
                MessageBox.Show(account_manager_run.Properties.Resources.GUINoUsefulTZ,
                    account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            List<Reader> unusedReaders = getUnusedReaders(byType);
            if (unusedReaders.Count == 0) {
                MessageBox.Show(account_manager_run.Properties.Resources.GUINoUsefulAPOfType,
                    account_manager_run.Properties.Resources.GUILogicIncorrectOperationCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            // With exactly one free reader it is used directly and no dialog is shown.
            List<Reader> selectedReaders = new List<Reader> { unusedReaders.First() };
            if (unusedReaders.Count > 1) {
                AccessPoinSearchForm form = new AccessPoinSearchForm(unusedReaders, false, false);
                if (form.ShowDialog() != DialogResult.OK) {
                    return false;
                }
                // The user's selection replaces the default single reader.
                selectedReaders = form.GetResult();
            }
            foreach (Reader reader in selectedReaders) {
                AccessSetting setting = AccessSetting.Create(avaliableTimezone);
                setting.Reader = reader;
                _level.Settings.Add(setting);
                addedSettings.Add(setting);
            }
            // Recomputing removes the newly assigned readers from the free list.
            updateFreeReaders();
            return true;
        }

        private bool tryRemoveSettings(Predicate<AccessSetting> predicate) {
            // Free readers are recomputed only when at least one setting was actually removed.
            if (_level.Settings.RemoveAll(predicate) > 0) {
                updateFreeReaders();
                return true;
            } else {
                return false;
            }
        }

        protected bool tryRemoveSettings(params AccessSetting[] settingsToRemove) {
            return tryRemoveSettings(s => settingsToRemove.Contains(s));
        }

        /// <summary>
        /// Settings without a reader never match, so they are kept.
        /// </summary>
        protected bool tryRemoveSettings(string readerType) {
            return tryRemoveSettings(s => s.Reader != null && s.Reader.CoreType == readerType);
        }
    }
}
