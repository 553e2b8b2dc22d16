/*
 * Keeps two independent in-memory sets of id associations, one under the Intellect methods and one
 * under the Device methods, each split into time zones, access levels and users. An association
 * pairs an int or string intellect id with a device id whose type is the matching generic
 * parameter. Bulk setters replace a stored collection with a new AssociationCollection built from
 * the argument, and bulk getters hand back a new one built from the stored field, so callers never
 * receive the field object itself. Single-item add, remove and find calls delegate straight to the
 * stored collection and change or read it in place.
 */
using QuadeDor.suprema_run.SprHelper.SprStorage.Base;

namespace QuadeDor.suprema_run.SprHelper.SprStorage
{
    /// <summary>
    /// Each generic parameter is the device-side id type for one kind of record, while the
    /// intellect-side key type is fixed: int for time zones and access levels, string for users.
    /// </summary>
    class MemoryAssociationStorage<TTimeZone, TAccessLevel, TUser> : IAssociationStorage
        <
            TTimeZone,
            TAccessLevel,
            TUser
        >
    {
        #region private fields

        /// <summary>
        /// Intellect-side collections; they are replaced wholesale by the SetAll…ForIntellect
        /// methods and edited in place by the Add and Remove methods.
        /// </summary>
        private AssociationCollection<int, TTimeZone> _intellectTimeZoneCollection;
        private AssociationCollection<int, TAccessLevel> _intellectAccessLevelCollection;
        private AssociationCollection<string, TUser> _intellectUserCollection;


        /// <summary>
        /// Device-side collections, with the same layout and key types as the intellect side but
        /// never shared with it, so changes on one side do not show on the other.
        /// </summary>
        private AssociationCollection<int, TTimeZone> _deviceTimeZoneCollection;
        private AssociationCollection<int, TAccessLevel> _deviceAccessLevelCollection;
        private AssociationCollection<string, TUser> _deviceUserCollection;

        #endregion

        #region public constructors
       
        /// <summary>
        /// All six collections start empty, so Add, Find and the bulk getters can be called before
        /// any bulk setter has run.
        /// </summary>
        public MemoryAssociationStorage()
        {
            _intellectTimeZoneCollection = new AssociationCollection<int, TTimeZone>();
            _intellectAccessLevelCollection = new AssociationCollection<int, TAccessLevel>();
            _intellectUserCollection = new AssociationCollection<string, TUser>();

            _deviceTimeZoneCollection = new AssociationCollection<int, TTimeZone>();
            _deviceAccessLevelCollection = new AssociationCollection<int, TAccessLevel>();
            _deviceUserCollection = new AssociationCollection<string, TUser>();
        }
        
        #endregion


        #region IAssociationStorage

        /// <summary>
        /// Replaces time zones, then access levels, then users; if a later step throws, the
        /// collections replaced before it stay replaced.
        /// </summary>
        public void SetAllForIntellect(AssociationCollection<int, TTimeZone> timeZoneCollection,
            AssociationCollection<int, TAccessLevel> accessLevelCollection,
            AssociationCollection<string, TUser> userCollection)
        {
            SetAllTimeZonesForIntellect(timeZoneCollection);
            SetAllAccessLevelsForIntellect(accessLevelCollection);
            SetAllUsersForIntellect(userCollection);
        }

        /// <summary>
        /// Each out value is a fresh collection from the matching getter, so adding to or removing
        /// from it leaves this storage unchanged.
        /// </summary>
        public void GetAllForIntellect(out AssociationCollection<int, TTimeZone> timeZoneCollection,
            out AssociationCollection<int, TAccessLevel> accessLevelCollection,
            out AssociationCollection<string, TUser> userCollection)
        {
            timeZoneCollection = GetAllTimeZonesForIntellect();
            accessLevelCollection = GetAllAccessLevelsForIntellect();
            userCollection = GetAllUsersForIntellect();
        }

        /// <summary>
        /// Assigns a new collection object rather than the argument itself, so the caller's later
        /// changes to that argument object do not reach the stored field.
        /// </summary>
        public void SetAllTimeZonesForIntellect(AssociationCollection<int, TTimeZone> timeZoneCollection)
            => _intellectTimeZoneCollection = new AssociationCollection<int, TTimeZone>(timeZoneCollection);

        public void SetAllAccessLevelsForIntellect(AssociationCollection<int, TAccessLevel> accessLevelCollection)
            => _intellectAccessLevelCollection = new AssociationCollection<int, TAccessLevel>(accessLevelCollection);

        public void SetAllUsersForIntellect(AssociationCollection<string, TUser> userCollection)
            => _intellectUserCollection = new AssociationCollection<string, TUser>(userCollection);

        /// <summary>
        /// Returns a new collection built from the field; repeated calls give distinct objects, and
        /// the caller cannot replace the stored field through them.
        /// </summary>
        public AssociationCollection<int, TTimeZone> GetAllTimeZonesForIntellect()
            => new AssociationCollection<int, TTimeZone>(_intellectTimeZoneCollection);

        public AssociationCollection<int, TAccessLevel> GetAllAccessLevelsForIntellect()
            => new AssociationCollection<int, TAccessLevel>(_intellectAccessLevelCollection);

        public AssociationCollection<string, TUser> GetAllUsersForIntellect()
            => new AssociationCollection<string, TUser>(_intellectUserCollection);


        /// <summary>
        /// Adds to the stored collection in place, unlike the bulk setters, so it is visible to
        /// every later Find and Get call on the intellect side.
        /// </summary>
        public void AddTimeZoneForIntellect(Association<int, TTimeZone> association)
            => _intellectTimeZoneCollection.Add(association);

        public void AddAccessLevelForIntellect(Association<int, TAccessLevel> association)
            => _intellectAccessLevelCollection.Add(association);

        public void AddUserForIntellect(Association<string, TUser> association)
            => _intellectUserCollection.Add(association);


        /// <summary>
        /// On the intellect side, entries are removed only by intellect id; the returned
        /// association is whatever RemoveByIntellectId gives back.
        /// </summary>
        public Association<int, TTimeZone> RemoveTimeZoneForIntellect(int intellectId)
            => _intellectTimeZoneCollection.RemoveByIntellectId(intellectId);

        public Association<int, TAccessLevel> RemoveAccessLevelForIntellect(int intellectId)
            => _intellectAccessLevelCollection.RemoveByIntellectId(intellectId);

        public Association<string, TUser> RemoveUserForIntellect(string intellectId)
            => _intellectUserCollection.RemoveByIntellectId(intellectId);


        /// <summary>
        /// Looks up by the device-side value of the pair even though this is the intellect-side
        /// store, so one association can be reached from either key.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByDeviceIdForIntellect(TTimeZone deviceId)
            => _intellectTimeZoneCollection.FindByDeviceId(deviceId);

        public Association<int, TAccessLevel> FindAccessLevelByDeviceIdForIntellect(TAccessLevel deviceId)
            => _intellectAccessLevelCollection.FindByDeviceId(deviceId);

        public Association<string, TUser> FindUserByDeviceIdForIntellect(TUser deviceId)
            => _intellectUserCollection.FindByDeviceId(deviceId);


        /// <summary>
        /// Same stored collection as the device-id lookups above, searched by the intellect-side
        /// key instead.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByIntellectIdForIntellect(int intellectId)
            => _intellectTimeZoneCollection.FindByIntellectId(intellectId);

        public Association<int, TAccessLevel> FindAccessLevelByIntellectIdForIntellect(int intellectId)
            => _intellectAccessLevelCollection.FindByIntellectId(intellectId);

        public Association<string, TUser> FindUserByIntellectIdForIntellect(string intellectId)
            => _intellectUserCollection.FindByIntellectId(intellectId);



        /// <summary>
        /// Device-side counterpart of SetAllForIntellect, with the same order (time zones, access
        /// levels, users) and the same effect if a step throws.
        /// </summary>
        public void SetAllForDevice(AssociationCollection<int, TTimeZone> timeZoneCollection,
            AssociationCollection<int, TAccessLevel> accessLevelCollection,
            AssociationCollection<string, TUser> userCollection)
        {
            SetAllTimeZonesForDevice(timeZoneCollection);
            SetAllAccessLevelsForDevice(accessLevelCollection);
            SetAllUsersForDevice(userCollection);
        }

        /// <summary>
        /// Returns fresh device-side collections built from the fields, so editing them does not
        /// change what this storage holds.
        /// </summary>
        public void GetAllForDevice(out AssociationCollection<int, TTimeZone> timeZoneCollection,
            out AssociationCollection<int, TAccessLevel> accessLevelCollection,
            out AssociationCollection<string, TUser> userCollection)
        {
            timeZoneCollection = GetAllTimeZonesForDevice();
            accessLevelCollection = GetAllAccessLevelsForDevice();
            userCollection = GetAllUsersForDevice();
        }

        /// <summary>
        /// Replaces only the device-side field; the intellect-side time zone collection is left as
        /// it was.
        /// </summary>
        public void SetAllTimeZonesForDevice(AssociationCollection<int, TTimeZone> timeZoneCollection)
            => _deviceTimeZoneCollection = new AssociationCollection<int, TTimeZone>(timeZoneCollection);

        public void SetAllAccessLevelsForDevice(AssociationCollection<int, TAccessLevel> accessLevelCollection)
            => _deviceAccessLevelCollection = new AssociationCollection<int, TAccessLevel>(accessLevelCollection);

        public void SetAllUsersForDevice(AssociationCollection<string, TUser> userCollection)
            => _deviceUserCollection = new AssociationCollection<string, TUser>(userCollection);

        /// <summary>
        /// Each call builds a new collection from the device-side field, so callers get an object
        /// they can change without touching the stored one.
        /// </summary>
        public AssociationCollection<int, TTimeZone> GetAllTimeZonesForDevice()
            => new AssociationCollection<int, TTimeZone>(_deviceTimeZoneCollection);

        public AssociationCollection<int, TAccessLevel> GetAllAccessLevelsForDevice()
            => new AssociationCollection<int, TAccessLevel>(_deviceAccessLevelCollection);

        public AssociationCollection<string, TUser> GetAllUsersForDevice()
            => new AssociationCollection<string, TUser>(_deviceUserCollection);


        /// <summary>
        /// In-place add to the device-side collection, seen by later device-side Find and Remove
        /// calls but not by the intellect side.
        /// </summary>
        public void AddTimeZoneForDevice(Association<int, TTimeZone> association)
            => _deviceTimeZoneCollection.Add(association);

        public void AddAccessLevelForDevice(Association<int, TAccessLevel> association)
            => _deviceAccessLevelCollection.Add(association);

        public void AddUserForDevice(Association<string, TUser> association)
            => _deviceUserCollection.Add(association);

        /// <summary>
        /// Unlike the intellect side, device-side entries are removed by device id, passing the
        /// generic-typed value to RemoveByDeviceId.
        /// </summary>
        public Association<int, TTimeZone> RemoveTimeZoneForDevice(TTimeZone deviceId)
            => _deviceTimeZoneCollection.RemoveByDeviceId(deviceId);

        public Association<int, TAccessLevel> RemoveAccessLevelForDecvice(TAccessLevel deviceId)
            => _deviceAccessLevelCollection.RemoveByDeviceId(deviceId);

        public Association<string, TUser> RemoveUserForDevice(TUser deviceId)
            => _deviceUserCollection.RemoveByDeviceId(deviceId);

        /// <summary>
        /// Device-side lookups mirror the intellect-side ones: by device id here and by intellect
        /// id below, both on the same stored collection.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByDeviceIdForDevice(TTimeZone deviceId)
            => _deviceTimeZoneCollection.FindByDeviceId(deviceId);

        public Association<int, TAccessLevel> FindAccessLevelByDeviceIdForDevice(TAccessLevel deviceId)
            => _deviceAccessLevelCollection.FindByDeviceId(deviceId);

        public Association<string, TUser> FindUserByDeviceIdForDevice(TUser deviceId)
            => _deviceUserCollection.FindByDeviceId(deviceId);

        /// <summary>
        /// Searches the device-side time zone collection by its int intellect id, giving the
        /// reverse of FindTimeZoneByDeviceIdForDevice.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByIntellectIdForDevice(int intellectId)
            => _deviceTimeZoneCollection.FindByIntellectId(intellectId);

        public Association<int, TAccessLevel> FindAccessLevelByIntellectIdForDevice(int intellectId)
            => _deviceAccessLevelCollection.FindByIntellectId(intellectId);

        public Association<string, TUser> FindUserByIntellectIdForDevice(string intellectId)
            => _deviceUserCollection.FindByIntellectId(intellectId);

        #endregion
    }
}
