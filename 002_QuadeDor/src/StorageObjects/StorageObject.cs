/*
 * Abstract base for items in the storage. Identity (core type, id and guid) and the title are
 * fixed at construction, while Name and flags can change. Equality and hashing use only the core
 * type and id. Derived classes override the virtual hooks: message update, linked update,
 * restricted-character check, database parameters and accessibility. The defaults do nothing or
 * return empty, null, false or true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using QuadeDor;
using QuadeDor.account_manager_run;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.StorageObjects
{
    /// <summary>
    /// Абстрактный класс для элементов хранилища
    /// </summary>
    internal abstract class StorageObject
    {
        protected StorageObject(string coreType, string coreId, Guid coreGuid, string title, params string[] linkedCoreTypes)
        {
            CoreType = coreType;
            CoreId = coreId;
            CoreGuid = coreGuid;
            Title = title;
            // A null params array, as passed by the four-argument constructor, becomes an empty
            // list.
            LinkedCoreTypes = linkedCoreTypes == null ? new List<string> { } : linkedCoreTypes.ToList();
        }

        /// <summary>
        /// The copy constructor also copies Name and flags, and gives the copy its own list of
        /// linked types.
        /// </summary>
        protected StorageObject(StorageObject source)
        {
            CoreType = source.CoreType;
            CoreId = source.CoreId;
            CoreGuid = source.CoreGuid;
            Title = source.Title;
			Name = source.Name;
			CoreFlags = source.CoreFlags;
            LinkedCoreTypes = source.LinkedCoreTypes == null ? new List<string> { } : source.LinkedCoreTypes.ToList();
        }

        internal string Name { get; set; }
        protected internal int CoreFlags { get; protected set; }

        internal readonly string Title;
        internal readonly string CoreType;
        internal readonly Guid CoreGuid;
        internal readonly string CoreId;
        internal readonly System.Collections.Generic.IReadOnlyList<string> LinkedCoreTypes;

        internal virtual bool IsValid
        {
            get
            {
                // The default needs a non-blank Name and CoreId. Department overrides this to
                // always true, and Timezone also requires valid intervals.
                return !string.IsNullOrWhiteSpace(Name) && !string.IsNullOrWhiteSpace(CoreId);
            }
        }

        protected StorageObject(string coreType, string coreId, Guid coreGuid, string title)
            : this(coreType, coreId, coreGuid, title, null)
        {
        }

        public override bool Equals(object obj)
        {
            var other = obj as StorageObject;
            // Two objects with the same type and id are equal even when their guid or name differ,
            // for example two "DEPARTMENT" objects both with id "5".
            return other != null && other.CoreType == CoreType && other.CoreId == CoreId;
        }

        public override int GetHashCode()
        {
            // The hash uses type and id, the same fields that Equals compares.
            unchecked
            {
                return ((CoreType == null ? 0 : CoreType.GetHashCode()) * 397) ^ (CoreId == null ? 0 : CoreId.GetHashCode());
            }
        }

        internal virtual void Update(Msg updatedParams, Storage storage)
        {
			// Only "name" and "flags" are read here. Derived Update overrides call this first and
			// then read their own fields.
			this.Name = updatedParams.GetParam("name");
			this.CoreFlags = updatedParams.GetParamAsInt32("flags");
		}

        internal virtual bool UpdateLinked(Msg updatedParams, Storage storage)
        {
            return false;
        }

        internal virtual List<string> GetOptionsWithRestrictionCharacters()
        {
            var restrictedOptions = new List<string>();
            if (this.Name.HasRestrictedCharacrters()) 
            {
				restrictedOptions.Add(Properties.Resources.Name);
            }
            return restrictedOptions;
        }

        internal virtual Dictionary<string, object> GetDatabaseParams()
        {
            return new Dictionary<string, object>();
        }

        internal virtual Dictionary<string, object> GetDatabaseLinkedParams(string linkedCoreType)
        {
            // Null means the object has no parameters for that linked type. Department overrides
            // this for "DEPARTMENT_WT".
            return null;
        }

        internal virtual bool IsAccessibleForUser()
        {
            return true;
        }

		public override string ToString()
        {
			// Returns Name directly, so the result is null whenever Name is unset.
			return this.Name;
        }
	}
}
