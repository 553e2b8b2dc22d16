/*
 * Keeps in-memory lists of access-control objects (readers, persons, departments, levels, time
 * zones, areas, regions, pin generators, custom identifiers and optional worktime objects) in step
 * with incoming Msg messages. A message is routed either by its "objtype" parameter or through a
 * dedicated Update/Delete method to a generic helper. That helper finds the target by guid, or by
 * type and id, and then creates, updates or removes it in the matching list. Changes raise
 * ObjectAdded, ObjectUpdated or ObjectDeleted so listeners can react. The lists handed to the
 * constructors are kept by reference and changed in place. A small attribute at the end takes
 * DisplayName text from the resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DRAREREX.Misc;
using QuadeDor.StorageObjects;
using Department = QuadeDor.StorageObjects.Department;
using System.ComponentModel;

namespace QuadeDor
{
    internal class Storage
    {
        /// <summary>
        /// True only when the worktime constructor was used. With the plain constructor the
        /// worktime lists exist but start empty.
        /// </summary>
        internal readonly bool WorktimeFeature;

        internal readonly CoreMain Main;

        private readonly List<AccessLevel> _accessLevels;

        internal readonly IReadOnlyList<CustomFieldDescriptor> CustomLevelFieldDescriptors;
        internal readonly IReadOnlyList<CustomFieldDescriptor> CustomPersonFieldDescriptors;
        
        private readonly List<Department> _departments;
        private readonly List<Person> _persons;
        private readonly List<CustomIdentifier> _ciis;
        private readonly List<PinGenerator> _pinGenerators;

        /// <summary>
        /// Stored exactly as passed to the constructor; nothing in this class reads it.
        /// </summary>
        internal readonly IReadOnlyDictionary<string, StorageParamsObject.Info> ObjParamsInfos;

        private readonly List<Reader> _readers;

        private readonly List<Timezone> _timeZones;

        private readonly List<CoreArea> _areas;

        private readonly List<CoreRegion> _regions;

        // worktime objects
        private readonly List<WTPeriod> _wtPeriods;
        private readonly List<WTScheme> _wtSchemes;
        private readonly List<WTSchedule> _wtSchedules;
        private readonly List<WTDocument> _wtDocuments;
        private readonly List<WTHoliday> _wtHolidays;

        /// <summary>
        /// Worktime variant: it first chains to the plain constructor, which sets WorktimeFeature
        /// to false and creates empty worktime lists. It then overwrites both here. A readonly
        /// field may be assigned in any constructor body, so these later assignments are the ones
        /// that stick.
        /// </summary>
        internal Storage(CoreMain main, List<Reader> rdrs, List<PinGenerator> pinGens, List<Timezone> tzs, List<AccessLevel> lvls, List<Department> deps, List<CoreArea> areas, List<CoreRegion> regions,
            List<Person> persons, List<WTPeriod> wtPeriods, List<WTScheme> wtSchemes, List<WTSchedule> wtSchedules, List<WTDocument> wtDocuments, List<WTHoliday> wtHolidays, List<CustomIdentifier> ciis, Dictionary<string, StorageParamsObject.Info> infos,
			List<CustomFieldDescriptor> personDescr, List<CustomFieldDescriptor> levelDescrs) :
            this(main, rdrs, pinGens, tzs, lvls, deps, areas, regions, persons, ciis, infos, personDescr, levelDescrs)
        {
            WorktimeFeature = true;
            _wtPeriods = wtPeriods;
            _wtSchemes = wtSchemes;
            _wtSchedules = wtSchedules;
            _wtDocuments = wtDocuments;
            _wtHolidays = wtHolidays;
        }

		internal Storage(CoreMain main, List<Reader> rdrs, List<PinGenerator> pinGens, List<Timezone> tzs, List<AccessLevel> lvls, List<Department> deps, List<CoreArea> areas, List<CoreRegion> regions,
			List<Person> persons, List<CustomIdentifier> ciis, Dictionary<string, StorageParamsObject.Info> infos, List<CustomFieldDescriptor> personDescr, List<CustomFieldDescriptor> levelDescrs)
        {
            WorktimeFeature = false;

            Main = main;
            _readers = rdrs;
            _pinGenerators = pinGens;
            _timeZones = tzs;
            _accessLevels = lvls;
            _departments = deps;
            _areas = areas;
            _regions = regions;
            _persons = persons;
            _ciis = ciis;
            ObjParamsInfos = infos;
            CustomPersonFieldDescriptors = personDescr;
            CustomLevelFieldDescriptors = levelDescrs;

            // Empty lists rather than null, so the WT properties and the worktime cases of
            // UpdateObject and DeleteObject work on empty collections when the feature is off. For
            // example, a WORK_PERIOD update still adds its period here.
            _wtPeriods = new List<WTPeriod>();
            _wtSchemes = new List<WTScheme>();
            _wtSchedules = new List<WTSchedule>();
            _wtDocuments = new List<WTDocument>();
            _wtHolidays = new List<WTHoliday>();
        }
        
        /// <summary>
        /// These return the live lists, not snapshots. A List enumerator throws if the list is
        /// modified mid-enumeration, so enumerating one of them while an update message is applied
        /// can fail.
        /// </summary>
        internal IEnumerable<AccessLevel> AccessLevels { get { return _accessLevels; } }
        internal IEnumerable<Department> Departments { get { return _departments; } }
        internal IEnumerable<Person> Persons { get { return _persons; } }
		internal IEnumerable<CustomIdentifier> CustomIdentifiers => _ciis;

		internal IEnumerable<PinGenerator> PinGenerators { get { return _pinGenerators; } }

        internal IEnumerable<Reader> Readers { get { return _readers; } }

        internal IEnumerable<Timezone> TimeZones { get { return _timeZones; } }
        internal IEnumerable<CoreArea> Areas { get { return _areas; } }
        internal IEnumerable<CoreRegion> Regions { get { return _regions; } }
        
        /// <summary>
        /// Factory that updateStorageObject calls to build a new object when no existing one
        /// matches. It receives the message together with this Storage instance.
        /// </summary>
        private delegate T ParseObjectDelegate<T>(Msg prms, Storage storage) where T : StorageObject;

        // worktime
        internal IEnumerable<WTPeriod> WTPeriods { get { return _wtPeriods; } }
        internal IEnumerable<WTScheme> WTSchemes { get { return _wtSchemes; } }
        internal IEnumerable<WTSchedule> WTSchedules { get { return _wtSchedules; } }
        internal IEnumerable<WTDocument> WTDocuments { get { return _wtDocuments; } }
        internal IEnumerable<WTHoliday> WTHolidays { get { return _wtHolidays; } }

        /// <summary>
        /// Raised after the list has already changed. The sender is this Storage and the argument
        /// is the added, updated or deleted object.
        /// </summary>
        internal event EventHandler<StorageObject> ObjectAdded;
        internal event EventHandler<StorageObject> ObjectUpdated;
        internal event EventHandler<StorageObject> ObjectDeleted;

        /// <summary>
        /// Two-step lookup: it tries the "guid" parameter first and falls back to the "objtype"
        /// plus "objid" pair. Returns null when neither finds a match.
        /// </summary>
        private T getObjectFromCollection<T>(Msg objParams, List<T> collection) where T : StorageObject
        {
            var objGuid = CoreUtils.GetGuidFromMessage(objParams, "guid");

            T obj = null;
            // Guid.Empty means the message carried no usable guid, so matching on it would be
            // meaningless and is skipped.
            if (objGuid != Guid.Empty)
            {
                obj = collection.FirstOrDefault(d => d.CoreGuid == objGuid);
            }

            // Also reached when a non-empty guid matched nothing. Both CoreType and CoreId must
            // then be equal, so an id shared by two types cannot match the wrong one.
            if (obj == null)
            {
                var objCoreId = objParams.GetParam("objid");
                var objCoreType = objParams.GetParam("objtype");
                obj = collection.FirstOrDefault(d => d.CoreType == objCoreType && d.CoreId == objCoreId);
            }

            return obj;
        }

        /// <summary>
        /// Insert-or-update: when the lookup finds nothing, the factory parses a new object, which
        /// is appended and announced through ObjectAdded. Otherwise the existing instance is
        /// updated in place, so references held elsewhere stay valid, and ObjectUpdated fires.
        /// </summary>
        private void updateStorageObject<T>(Msg updatedParams, List<T> typedCollection, ParseObjectDelegate<T> createInstanceDelegate) where T : StorageObject
        {
            var existedObj = getObjectFromCollection(updatedParams, typedCollection);
            if (existedObj == null)
            {
                var updatedObj = createInstanceDelegate(updatedParams, this);
                typedCollection.Add(updatedObj);
                ObjectAdded.Raise(this, updatedObj);
            }
            else
            {
                existedObj.Update(updatedParams, this);
                ObjectUpdated.Raise(this, existedObj);
            }
        }

        /// <summary>
        /// Uses the same guid-then-type-and-id lookup as updates, removes the found object from the
        /// list and raises ObjectDeleted with it.
        /// </summary>
        private void deleteStorageObject<T>(Msg deleteParams, List<T> typedCollection) where T : StorageObject
        {
            var obj = getObjectFromCollection(deleteParams, typedCollection);
            typedCollection.Remove(obj);
            ObjectDeleted.Raise(this, obj);
        }

        /// <summary>
        /// Applies a message that adds linked data to an object that already exists. The match is
        /// by CoreId alone, without guid or type. If no object matches, nothing happens.
        /// ObjectUpdated fires only when UpdateLinked reports a real change.
        /// </summary>
        private void updateLinkedStorageObject<T>(Msg updatedLinkedParams, List<T> typedCollection) where T : StorageObject
        {
            var linkedObjId = updatedLinkedParams.GetParam("objid");
            var linkedObj = typedCollection.FirstOrDefault(d => d.CoreId == linkedObjId);
            if (linkedObj != null)
            {
                var wasUpdated = linkedObj.UpdateLinked(updatedLinkedParams, this);
                if (wasUpdated) ObjectUpdated.Raise(this, linkedObj);
            }
        }

        /// <summary>
        /// Dispatches on the "objtype" text. An unrecognised type is ignored without error.
        /// DEPARTMENT_WT and PERSON_DOCS never create objects; they only enrich existing
        /// departments or persons.
        /// </summary>
        internal void UpdateObject(Msg message)
        {
            var objtype = message.GetParam("objtype");
            switch (objtype)
            {
                case "DEPARTMENT": 
                    updateStorageObject(message, _departments, Department.Parse); 
                break;

                case "PERSON": 
                    updateStorageObject(message, _persons, Person.Parse); 
                break;

                case "LEVEL": 
                    updateStorageObject(message, _accessLevels, AccessLevel.Parse); 
                break;

                case "TIME_ZONE":
                    updateStorageObject(message, _timeZones, Timezone.Parse);
                break;

                case "ZONE":
                    updateStorageObject(message, _areas, CoreArea.Parse);
                break;

                case "REGION":
                    updateStorageObject(message, _regions, CoreRegion.Parse);
                break;

                case "WORK_PERIOD":
                    updateStorageObject(message, _wtPeriods, WTPeriod.Parse);
                break;

                case "WORK_SCHEME":
                    updateStorageObject(message, _wtSchemes, WTScheme.Parse);
                break;

                case "WORK_SCHEDULE":
                    updateStorageObject(message, _wtSchedules, WTSchedule.Parse);
                break;

                case "DOCUMENT":
                    updateStorageObject(message, _wtDocuments, WTDocument.Parse);
                break;

                case "WORK_HOLIDAY":
                    updateStorageObject(message, _wtHolidays, WTHoliday.Parse);
                break;

                case "DEPARTMENT_WT":
                    updateLinkedStorageObject(message, _departments);
                break;

                case "PERSON_DOCS":
                    updateLinkedStorageObject(message, _persons);
                break;

                // The single CoreMain instance is not held in a list, so it is updated directly
                // and then announced like any other object.
                case "MAIN":
                    Main.Update(message, this);
                    ObjectUpdated.Raise(this, Main);
                break;
            }
        }

        /// <summary>
        /// Covers only plain object types. Linked types and MAIN have no delete case, and an
        /// unrecognised type is ignored.
        /// </summary>
        internal void DeleteObject(Msg message)
        {
            var objtype = message.GetParam("objtype");

            switch (objtype)
            {
                case "DEPARTMENT":
                    deleteStorageObject(message, _departments);
                    break;

                case "PERSON":
                    deleteStorageObject(message, _persons);
                    break;

                case "LEVEL":
                    deleteStorageObject(message, _accessLevels);
                    break;

                case "TIME_ZONE":
                    deleteStorageObject(message, _timeZones);
                    break;

                case "ZONE":
                    deleteStorageObject(message, _areas);
                    break;

                case "REGION":
                    deleteStorageObject(message, _regions);
                    break;

                case "WORK_PERIOD":
                    deleteStorageObject(message, _wtPeriods);
                    break;

                case "WORK_SCHEME":
                    deleteStorageObject(message, _wtSchemes);
                    break;

                case "WORK_SCHEDULE":
                    deleteStorageObject(message, _wtSchedules);
                    break;

                case "DOCUMENT":
                    deleteStorageObject(message, _wtDocuments);
                    break;

                case "WORK_HOLIDAY":
                    deleteStorageObject(message, _wtHolidays);
                    break;
            }
        }

        /// <summary>
        /// Readers, custom identifiers and pin generators do not go through the objtype switch.
        /// Their own methods call the same generic helpers.
        /// </summary>
        internal void UpdateReader(Msg readerParams) { updateStorageObject(readerParams, _readers, Reader.Parse); }
        internal void DeleteReader(Msg readerParams) { deleteStorageObject(readerParams, _readers); }
		
        internal void UpdateCustomIdentifier(Msg ciiParams) { updateStorageObject(ciiParams, _ciis, (msg, storage) => CustomIdentifier.Parse(msg, storage)); }
        internal void DeleteCustomIdentifier(Msg ciiParams) { deleteStorageObject(ciiParams, _ciis); }
		
		internal void UpdatePinGenerator(Msg pgmParams) { updateStorageObject(pgmParams, _pinGenerators, PinGenerator.Parse); }
        internal void DeletePinGenerator(Msg pgmParams) { deleteStorageObject(pgmParams, _pinGenerators); }

        /// <summary>
        /// Overwrites the flag on every department: departments whose CoreId is listed become
        /// visible and all others become hidden. For example, ids {"5"} with departments "5" and
        /// "7" give true and false. Contains scans visibleDepIds once per department.
        /// </summary>
        internal void UpdateDepartmentsVisibility(IEnumerable<string> visibleDepIds)
        {
            _departments.ForEach(d => d.IsVisibleForUser = visibleDepIds.Contains(d.CoreId));
        }
    }

    /// <summary>
    /// Атрибут, показывающий свойство DisplayName из локального ресурса.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    internal class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// The resource string for the key is looked up once, when the attribute is constructed,
        /// and passed to DisplayNameAttribute as its display name.
        /// </summary>
        public LocalizedDisplayNameAttribute(string key)
            : base(QuadeDor.account_manager_run.Properties.Resources.ResourceManager.GetString(key))
        {
        }
    }
}
