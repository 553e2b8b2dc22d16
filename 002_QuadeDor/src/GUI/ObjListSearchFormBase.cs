/*
 * Builds modal single-choice pickers over the stored object collections, with static factories per
 * object kind. Each factory gives the base list-search form a search GUID, caption and icon. It
 * also supplies a delegate returning the source objects, a delegate wrapping each object in its
 * list view item, and the filters offered for that kind. DoSearch shows the form modally. When the
 * base form reports an item change, onItemChanged records the object and closes with OK, but only
 * if the user may access it. DoSearch then hands back the recorded object, or null when the dialog
 * ended any other way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.StorageObjects;

using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    internal class ObjListSearchFormBase<T> : ListSearchFormBase<T> where T : StorageObject
    {
        /// <summary>
        /// Offers every stored access level; the source delegate reads storage each time it is
        /// invoked, so the list reflects storage at that moment.
        /// </summary>
        internal static ObjListSearchFormBase<AccessLevel> CreateAccessLevelSearchForm()
        {
            return new ObjListSearchFormBase<AccessLevel>(
                Utils.LEVEL_SEARCH_GUID,
                Resources.GUIALSearchFormCaption,
                Resources.level_small_icon,
                () => CoreSingleton.Get().Storage.AccessLevels,
                (obj) => new LevelListViewItem(obj),
                new List<SimpleSearchFilterBase<AccessLevel>> {
                new SimpleFilterCoreName<AccessLevel>(),
                new SimpleFilterCoreId<AccessLevel>(),
                new SimpleFilterLevelFolder(),
                new SimpleFilterAccessLevelAP(),
                new SimpleFilterLevelEmpty()
                });
        }

        /// <summary>
        /// Hides the given levels from the choice. The storage collection is fetched once here and
        /// Except is deferred, so the difference is computed whenever the delegate's result is
        /// enumerated. Except uses default equality, drops duplicates, and throws
        /// ArgumentNullException if restrictedLevels is null.
        /// </summary>
        internal static ObjListSearchFormBase<AccessLevel> CreateAccessLevelSearchForm(IEnumerable<AccessLevel> restrictedLevels)
        {
            IEnumerable<AccessLevel> avaliableLevels = CoreSingleton.Get().Storage.AccessLevels.Except(restrictedLevels);

            return new ObjListSearchFormBase<AccessLevel>(
                Utils.LEVEL_SEARCH_GUID,
                Resources.GUIALSearchFormCaption,
                Resources.level_small_icon,
                () => avaliableLevels,
                (obj) => new LevelListViewItem(obj),
                new List<SimpleSearchFilterBase<AccessLevel>> {
                new SimpleFilterCoreName<AccessLevel>(),
                new SimpleFilterCoreId<AccessLevel>(),
                new SimpleFilterLevelFolder(),
                new SimpleFilterAccessLevelAP(),
                new SimpleFilterLevelEmpty()
                });
        }

        internal static ObjListSearchFormBase<Timezone> CreateTimezoneSearchForm()
        {
            return new ObjListSearchFormBase<Timezone>(
                Utils.TIMEZONE_SEARCH_GUID,
                Resources.GUITZSearchCaption,
                Resources.time_zone_small_icon,
                () => CoreSingleton.Get().Storage.TimeZones,
                (obj) => new TimezoneListViewItem(obj),
                new List<SimpleSearchFilterBase<Timezone>> {
                    new SimpleFilterCoreName<Timezone>(),
                    new SimpleFilterCoreId<Timezone>(),
                    new SimpleFilterTimezoneEmpty() });
        }

        /// <summary>
        /// Only departments whose IsVisibleForUser is true are listed, so hidden departments cannot
        /// be picked through this form at all.
        /// </summary>
        internal static ObjListSearchFormBase<Department> CreateDepartmentSearchForm()
        {
            return new ObjListSearchFormBase<Department>(
                Utils.DEPARTMENT_SEARCH_GUID,
                Resources.GUIDepSearchFormDefCaption,
                Resources.person_small_icon,
                () => CoreSingleton.Get().Storage.Departments.Where(d => d.IsVisibleForUser),
                (obj) => new DepartmentViewItem(obj),
                new List<SimpleSearchFilterBase<Department>> {
                new SimpleFilterCoreName<Department>(),
                new SimpleFilterCoreId<Department>(),
                new SimpleFilterDepExternalId(),
                new SimpleFilterDepAccessLevel()
                });
        }

        internal static ObjListSearchFormBase<WTPeriod> CreateWTPeriodSearchForm()
        {
            return new ObjListSearchFormBase<WTPeriod>(
                Utils.WT_PERIOD_SEARCH_GUID,
                Resources.WTSearchPeriod,
                Resources.wt_period_common_small_icon,
                () => CoreSingleton.Get().Storage.WTPeriods,
                (obj) => new WTPeriodListViewItem(obj),
                new List<SimpleSearchFilterBase<WTPeriod>> {
                    new SimpleFilterCoreName<WTPeriod>(),
                    new SimpleFilterCoreId<WTPeriod>() });
        }

        internal static ObjListSearchFormBase<WTScheme> CreateWTSchemeSearchForm()
        {
            return new ObjListSearchFormBase<WTScheme>(
                Utils.WT_SCHEME_SEARCH_GUID,
                Resources.WTSearchScheme,
                Resources.wt_scheme_any_icon,
                () => CoreSingleton.Get().Storage.WTSchemes,
                (obj) => new WTSchemeListViewItem(obj),
                new List<SimpleSearchFilterBase<WTScheme>> {
                    new SimpleFilterCoreName<WTScheme>(),
                    new SimpleFilterCoreId<WTScheme>() });
        }

        /// <summary>
        /// Besides the name and id filters, schedules also get SimpleFilterWTScheme, placed second
        /// in the filter list.
        /// </summary>
        internal static ObjListSearchFormBase<WTSchedule> CreateWTScheduleSearchForm()
        {
            return new ObjListSearchFormBase<WTSchedule>(
                Utils.WT_SCHEDULE_SEARCH_GUID,
                Resources.WTSearchSchedule,
                Resources.wt_schedule_small_icon,
                () => CoreSingleton.Get().Storage.WTSchedules,
                (obj) => new WTScheduleListViewItem(obj),
                new List<SimpleSearchFilterBase<WTSchedule>> {
                    new SimpleFilterCoreName<WTSchedule>(),
                    new SimpleFilterWTScheme(),
                    new SimpleFilterCoreId<WTSchedule>()});
        }

        /// <summary>
        /// Restricts the list to documents of docType; the lambda captures that value, so every
        /// reload of the list applies the same type.
        /// </summary>
        internal static ObjListSearchFormBase<WTDocument> CreateWTDocumentSearchForm(WTDocumentTypes docType)
        {
            return new ObjListSearchFormBase<WTDocument>(
                Utils.WT_DOCUMENT_SEARCH_GUID,
                Resources.WTSearchDocument,
                Resources.wt_document_any_icon,
                () => CoreSingleton.Get().Storage.WTDocuments.Where(d => d.DocType == docType),
                (obj) => new WTDocumentListViewItem(obj),
                new List<SimpleSearchFilterBase<WTDocument>> {
                    new SimpleFilterCoreName<WTDocument>(),
                    new SimpleFilterCoreId<WTDocument>()});
        }

        /// <summary>
        /// Uses the same GUID, caption and filters as the typed overload but lists every document
        /// regardless of type.
        /// </summary>
        internal static ObjListSearchFormBase<WTDocument> CreateWTDocumentSearchForm()
        {
            return new ObjListSearchFormBase<WTDocument>(
                Utils.WT_DOCUMENT_SEARCH_GUID,
                Resources.WTSearchDocument,
                Resources.wt_document_any_icon,
                () => CoreSingleton.Get().Storage.WTDocuments,
                (obj) => new WTDocumentListViewItem(obj),
                new List<SimpleSearchFilterBase<WTDocument>> {
                    new SimpleFilterCoreName<WTDocument>(),
                    new SimpleFilterCoreId<WTDocument>()});
        }

        internal static ObjListSearchFormBase<WTHoliday> CreateWTHolidaySearchForm()
        {
            return new ObjListSearchFormBase<WTHoliday>(
                Utils.WT_HOLIDAY_SEARCH_GUID,
                Resources.WTSearchHoliday,
                Resources.wt_holiday_any_icon,
                () => CoreSingleton.Get().Storage.WTHolidays,
                (obj) => new WTHolidayListViewItem(obj),
                new List<SimpleSearchFilterBase<WTHoliday>> {
                    new SimpleFilterCoreName<WTHoliday>(),
                    new SimpleFilterCoreId<WTHoliday>(),
                    new SimpleFilterWTHoliday()});
        }

        /// <summary>
        /// Holds the last accessible object chosen; it stays null until a choice is made and is
        /// read by DoSearch only after an OK close.
        /// </summary>
        protected T _selectedObject;

        /// <summary>
        /// Private, so instances come only from the factory methods above, each fixing the GUID,
        /// caption, icon and filters for one object kind; the selection starts empty.
        /// </summary>
        private ObjListSearchFormBase(Guid formGuid, string caption, System.Drawing.Icon icon, SourceCollectionDelegate sourceCollectionDelegate, ItemCreationDelegate creationDelegate, IEnumerable<SimpleSearchFilterBase<T>> filters)
            : base(formGuid, caption, false, icon, sourceCollectionDelegate, creationDelegate, filters)
        {
            _selectedObject = null;
        }

        protected override void onItemChanged(IStorageObjectViewItem selectedItem, bool? isChoosed)
        {
            // An object the user may not access is ignored and the dialog stays open, so the user
            // must pick another item or cancel. The as cast yields null for an object that is not
            // a T.
            if (selectedItem.GetObject().IsAccessibleForUser())
            {
                _selectedObject = selectedItem.GetObject() as T;
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
        }

        internal override bool DoSearch(out T result)
        {
            // ShowDialog blocks until the form closes; only an OK close, as set by onItemChanged,
            // counts as a successful search.
            bool searchResult = ShowDialog() == System.Windows.Forms.DialogResult.OK;

            // On any other close the out value is null even if a selection was recorded earlier,
            // so callers should use it only when the return value is true.
            result = (searchResult) ? _selectedObject : null;

            return searchResult;
        }

        internal override bool DoSearch(out List<T> result)
        {
            throw new NotImplementedException("'Multiple' search type not supported!");
        }
    }
}
