/*
 * Builds a department from an eight-value row or from a message, and writes it back as database
 * parameters. The raw access-level id string is matched against a supplied list of levels, and the
 * original string is kept so it can be written back. The parent is linked by looking up the owner
 * id in the storage's departments; when no match is found, only the id is kept. Work-time schedule
 * links are held as the "DEPARTMENT_WT" linked type. They are written out only when the work-time
 * feature is on, and UpdateLinked replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using QuadeDor;
using QuadeDor.account_manager_run;
using Properties = QuadeDor.account_manager_run.Properties;
using QuadeDor.Objects;

namespace QuadeDor.StorageObjects
{
	internal class Department : StorageObject, ICloneable
	{
		/// <summary>
		/// The raw level string is stored before parsing so that GetDatabaseParams can write it
		/// back unchanged. "DEPARTMENT_WT" is the only linked core type passed to the base.
		/// </summary>
		private Department(IEnumerable<AccessLevel> allAccessLevels,
			string coreId, string name, Guid guid, int flags,
			string externalId, string parentId, int type, string accessLevelsString) :
		   base("DEPARTMENT", coreId, guid, Properties.Resources.DepartmentCaption, "DEPARTMENT_WT")
		{
			_initialLevelsString = accessLevelsString;
			// Splitting on commas never gives an empty array: an empty string gives one empty id,
			// which matches no level and so ends up as Nowhere.
			string[] levelsIds = accessLevelsString.Split(',');
			Name = name;
			CoreFlags = flags;
			ExternalId = externalId;
			OwnerId = parentId;
			TypeIndex = type;
			AccessLevels = parseAccessLevels(allAccessLevels, levelsIds);
			Schedules = new List<WTScheduleLink>();
		}

		/// <summary>
		/// Парсит уровни доступа подразделения
		/// </summary>
		/// <param name="allAccessLevels">Уровни доступа в системе</param>
		/// <param name="accessLevelIds">Строка с id уровней доступа</param>
		/// <returns>Распарсшеные уровни доступа</returns>
		private static List<AccessLevel> parseAccessLevels(IEnumerable<AccessLevel> allAccessLevels, params string[] accessLevelIds)
		{
			List<AccessLevel> result;
			// Only a lone "*" means Everywhere. A value such as "*,5" goes to the lookup branch,
			// where "*" is treated as an ordinary id.
			if (accessLevelIds.Length == 1 && accessLevelIds[0] == "*") //На всех рабочих местах
			{
				result = new List<AccessLevel> { AccessLevel.Everywhere };
			}
			else
			{
				// Ids are looked up by CoreId in input order, and unknown ids are dropped. For
				// example, "3,9" with only level 3 known gives [level 3], and a repeated id gives
				// a repeated entry.
				result = accessLevelIds.Select(coreId => allAccessLevels.FirstOrDefault(al => al.CoreId == coreId)).
					Where(al => al != null).ToList();
			}
			// Nowhere is added when nothing matched, so the list is never empty and the First()
			// call in IsAccessLevelNowhere has an element to read.
			if (result.Count == 0)
				result.Add(AccessLevel.Nowhere);
			return result;
		}

		internal override List<string> GetOptionsWithRestrictionCharacters()
		{
            List<string> restrictedOptions = new List<string>();
            // Each field that is flagged adds its GUI caption, so the result is empty when neither
            // the name nor the external id is flagged.
            if (this.Name.HasRestrictedCharacrters())
            {
				restrictedOptions.Add(Properties.Resources.GUICommonName);
            }
            if (this.ExternalId.HasRestrictedCharacrters())
            {
				restrictedOptions.Add(Properties.Resources.GUIDepExternalID);
            }
			return restrictedOptions;
		}

		internal string OwnerId { get; set; }

		internal Department Owner { get; set; }

		internal List<AccessLevel> AccessLevels { get; private set; }


		internal bool IsAccessLevelNowhere { get { return AccessLevels.First() == AccessLevel.Nowhere; } }


		internal string ExternalId { get; set; }

		internal bool IsVisibleForUser { get; set; }
		
		/// <summary>
		/// Является ли данное подразделение дочерним для подразделения parent
		/// </summary>
        internal bool IsChildOf(Department parent)
        {
            if (parent == null)
                return false;
            return IsChildOfInternal(parent);
        }

        /// <summary>
        /// Walks the Owner chain upward from this department. A department counts as its own child,
        /// and the search stops at the first null Owner.
        /// </summary>
        private bool IsChildOfInternal(Department parent)
        {
            if (parent == this)
                return true;
			Department d = this.Owner;
			while (d != null)
			{
                if (d == parent)
                    return true;
                d = d.Owner;
			}
			return false;
        }

        internal List<WTScheduleLink> Schedules { get; private set; }

        internal DepartmentType DepartmentType { get; set; }
        internal int TypeIndex { get; set; }

        internal override bool IsValid
        {
            get { return true; }
        }

        internal override Dictionary<string, object> GetDatabaseParams()
        {
            // Three outcomes are possible. If the list is empty or starts with id "-", and the
            // stored string is empty or "-", the stored string is written back. If only the first
            // condition holds, an empty string is written. Otherwise the ids are joined, for
            // example "3,7".
            bool levelNowhereEverywherw = AccessLevels.Count == 0 ||
                AccessLevels.First().CoreId == "-";
            bool initialLevelError = string.IsNullOrEmpty(_initialLevelsString) ||
                _initialLevelsString == "-";
            string levelsString;
            if (levelNowhereEverywherw && initialLevelError)
                levelsString = _initialLevelsString;
            else if (levelNowhereEverywherw)
                levelsString = string.Empty;
            else
                levelsString = string.Join(",", AccessLevels.Select(al => al.CoreId).ToArray()); //В строку идентификаторов выделенных
            return new Dictionary<string, object>
			{
				{ "external_id", ExternalId },
				{ "guid", CoreGuid.ToString("B") },
				{ "name", Name },
				{ "flags", CoreFlags },
				{ "owner_id", Owner == null ? OwnerId : Owner.CoreId },
				{ "type", TypeIndex },
				{ "level_id", levelsString }
			};
        }

        internal override Dictionary<string, object> GetDatabaseLinkedParams(string linkedCoreType)
        {
            // Returns null for any other linked type, and also when the work-time feature is off.
            if (linkedCoreType != "DEPARTMENT_WT" || !CoreSingleton.Get().Storage.WorktimeFeature)
			{
				return null;
			}
			// Flattens each schedule's parameters, produced with its list position as the index,
			// into one dictionary.
			Dictionary<string,object> result = Enumerable.Range(0, Schedules.Count).SelectMany(i => Schedules[i].GetDatabaseParams(i)).ToDictionary(k => k.Key, v => v.Value);
			// Every count key receives the number of schedules.
			WTScheduleLink.GetDatabaseCountParams().ToList().ForEach(p => result.Add(p, Schedules.Count));
			return result;
        }

		private string _initialLevelsString;

		internal static Department Parse(List<string> values, IEnumerable<AccessLevel> allAccessLevels)
        {
			Department result = null;
			// Only a row of exactly 8 values is parsed; any other length returns null. The columns
			// are: 0 external id, 1 flags, 2 core id, 3 level string, 4 name, 5 parent id, 6 type,
			// 7 guid.
			if (values.Count == 8)
			{
				result = new Department (allAccessLevels, 
					values[2],	values[4],
					CoreUtils.ParseGuid(values[7]),
					CoreUtils.ParseInt(values[1], 0),
					values[0],	values[5],
					CoreUtils.ParseInt(values[6], 0),
					values[3]);
			}
			return result;
		}

		internal static Department Parse(Msg msg, Storage storage)
		{
			Department obj = new Department(storage.AccessLevels,
									 msg.GetParam("objid"),
									 msg.GetParam("name"),
									 CoreUtils.GetGuidFromMessage(msg, "guid"),
									 msg.GetParamAsInt32("flags"),
									 msg.GetParam("external_id"),
									 msg.GetParam("owner_id"),
									 msg.GetParamAsInt32("type"),
									 msg.GetParam("level_id"));
			// Owner is set only if the parent is already in storage.Departments. Otherwise it
			// stays null, and OwnerId is still kept.
			obj.Owner = storage.Departments.FirstOrDefault(d => d.CoreId == obj.OwnerId);
			// When the parameter is absent, IsVisibleForUser keeps its current value.
			if (msg.ContainsParam("is_visible_for_user"))
			{
				obj.IsVisibleForUser = msg.GetParamAsInt32("is_visible_for_user") == 1;
			}
			return obj;
		}
        internal override void Update(Msg updatedParams, Storage storage)
        {
            // The base sets the name and flags first. The owner is then looked up again using the
            // new owner_id.
            base.Update(updatedParams, storage);
			string ownerId = updatedParams.GetParam("owner_id");
			ExternalId = updatedParams.GetParam("external_id");
			Owner = storage.Departments.FirstOrDefault(d => d.CoreId == ownerId);
			OwnerId = ownerId;
			TypeIndex = updatedParams.GetParamAsInt32("type");
			_initialLevelsString = updatedParams.GetParam("level_id");
			AccessLevels = parseAccessLevels(storage.AccessLevels, _initialLevelsString.Split(','));
			if (updatedParams.ContainsParam("is_visible_for_user"))
			{
				this.IsVisibleForUser = updatedParams.GetParamAsInt32("is_visible_for_user") == 1;
			}
        }
        internal override bool UpdateLinked(Msg updatedParams, Storage storage)
        {
			List<WTScheduleLink> newSchedules = WTScheduleLink.Parse(updatedParams, storage.WTSchedules);
			// Compares the two lists element by element using WTScheduleLink equality. It returns
			// true only when the list was actually replaced.
			if (Schedules.SequenceEqual(newSchedules))
			{
				return false;
			}
			Schedules = newSchedules;
			return true;
        }

		internal static Department Create(string parentId)
        {
			// An empty level list plus "-" means the lookup finds nothing, so the new department
			// starts as Nowhere. Its core id is empty.
			return new Department(new List<AccessLevel>(),
                string.Empty,
                Properties.Resources.DepartmentCreateDefaultName,
                Guid.NewGuid(),
                0,
                string.Empty,
                parentId,
                0,
				"-");
        }

        public object Clone()
        {
            // The clone re-parses the stored level string, but only against copies of this
            // department's current levels. Schedules are cloned one by one. Owner,
            // IsVisibleForUser and DepartmentType are not set on the clone.
            return new Department(new List<AccessLevel>(AccessLevels), 
				CoreId, Name, CoreGuid, CoreFlags,
				ExternalId, OwnerId, TypeIndex, 
                _initialLevelsString)
            {
                Schedules = Schedules.Select(s => s.Clone() as WTScheduleLink).ToList()
            };
        }
    }

}
