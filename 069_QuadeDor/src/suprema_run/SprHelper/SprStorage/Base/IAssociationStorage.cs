/*
 * A mapping store that pairs Intellect ids with device ids for time zones, access levels and
 * users. Intellect ids are int for time zones and access levels and string for users. Each type
 * parameter is the device-side id type for its kind. Every operation comes in a ForIntellect form
 * and a ForDevice form, and the two forms differ in what they remove by: the Intellect id or the
 * device id.
 */
namespace QuadeDor.suprema_run.SprHelper.SprStorage.Base {
    /// <summary>
    /// Association&lt;int, TTimeZone&gt; holds the Intellect id first and the device id second, as
    /// the Find methods show by taking an int intellectId or a TTimeZone deviceId.
    /// </summary>
    interface IAssociationStorage<TTimeZone, TAccessLevel, TUser> {
        /// <summary>
        /// Sets or reads all three kinds at once; the per-kind setters and getters below handle one
        /// collection each.
        /// </summary>
        void SetAllForIntellect(AssociationCollection<int, TTimeZone> timeZoneCollection, AssociationCollection<int, TAccessLevel> accessLevelCollection, AssociationCollection<string, TUser> userCollection);
        void GetAllForIntellect(out AssociationCollection<int, TTimeZone> timeZoneCollection, out AssociationCollection<int, TAccessLevel> accessLevelCollection, out AssociationCollection<string, TUser> userCollection);

        void SetAllTimeZonesForIntellect(AssociationCollection<int, TTimeZone> timeZoneCollection);
        void SetAllAccessLevelsForIntellect(AssociationCollection<int, TAccessLevel> accessLevelCollection);
        void SetAllUsersForIntellect(AssociationCollection<string, TUser> userCollection);

        AssociationCollection<int, TTimeZone> GetAllTimeZonesForIntellect();
        AssociationCollection<int, TAccessLevel> GetAllAccessLevelsForIntellect();
        AssociationCollection<string, TUser> GetAllUsersForIntellect();

        /// <summary>
        /// Adds a single association of one kind to the Intellect-side store.
        /// </summary>
        void AddTimeZoneForIntellect(Association<int, TTimeZone> association);
        void AddAccessLevelForIntellect(Association<int, TAccessLevel> association);
        void AddUserForIntellect(Association<string, TUser> association);

        /// <summary>
        /// Removes by Intellect id and returns the association that was removed.
        /// </summary>
        Association<int, TTimeZone> RemoveTimeZoneForIntellect(int intellectId);
        Association<int, TAccessLevel> RemoveAccessLevelForIntellect(int intellectId);
        Association<string, TUser> RemoveUserForIntellect(string intellectId);

        /// <summary>
        /// Looks an entry up by its device-side id; the IntellectId variants below look it up by
        /// Intellect id instead.
        /// </summary>
        Association<int, TTimeZone> FindTimeZoneByDeviceIdForIntellect(TTimeZone deviceId);
        Association<int, TAccessLevel> FindAccessLevelByDeviceIdForIntellect(TAccessLevel deviceId);
        Association<string, TUser> FindUserByDeviceIdForIntellect(TUser deviceId);

        Association<int, TTimeZone> FindTimeZoneByIntellectIdForIntellect(int intellectId);
        Association<int, TAccessLevel> FindAccessLevelByIntellectIdForIntellect(int intellectId);
        Association<string, TUser> FindUserByIntellectIdForIntellect(string intellectId);

        /// <summary>
        /// The same set, get, add and find operations as above, on the device-side store.
        /// </summary>
        void SetAllForDevice(AssociationCollection<int, TTimeZone> timeZoneCollection, AssociationCollection<int, TAccessLevel> accessLevelCollection, AssociationCollection<string, TUser> userCollection);
        void GetAllForDevice(out AssociationCollection<int, TTimeZone> timeZoneCollection, out AssociationCollection<int, TAccessLevel> accessLevelCollection, out AssociationCollection<string, TUser> userCollection);

        void SetAllTimeZonesForDevice(AssociationCollection<int, TTimeZone> timeZoneCollection);
        void SetAllAccessLevelsForDevice(AssociationCollection<int, TAccessLevel> accessLevelCollection);
        void SetAllUsersForDevice(AssociationCollection<string, TUser> userCollection);

        AssociationCollection<int, TTimeZone> GetAllTimeZonesForDevice();
        AssociationCollection<int, TAccessLevel> GetAllAccessLevelsForDevice();
        AssociationCollection<string, TUser> GetAllUsersForDevice();

        void AddTimeZoneForDevice(Association<int, TTimeZone> association);
        void AddAccessLevelForDevice(Association<int, TAccessLevel> association);
        void AddUserForDevice(Association<string, TUser> association);

        /// <summary>
        /// Unlike the ForIntellect removals, these take the device-side id as the key and return
        /// the removed association.
        /// </summary>
        Association<int, TTimeZone> RemoveTimeZoneForDevice(TTimeZone deviceId);
        Association<int, TAccessLevel> RemoveAccessLevelForDecvice(TAccessLevel deviceId);
        Association<string, TUser> RemoveUserForDevice(TUser deviceId);

        Association<int, TTimeZone> FindTimeZoneByDeviceIdForDevice(TTimeZone deviceId);
        Association<int, TAccessLevel> FindAccessLevelByDeviceIdForDevice(TAccessLevel deviceId);
        Association<string, TUser> FindUserByDeviceIdForDevice(TUser deviceId);

        /// <summary>
        /// Device-side lookups by Intellect id, mirroring the ForIntellect finders.
        /// </summary>
        Association<int, TTimeZone> FindTimeZoneByIntellectIdForDevice(int intellectId);
        Association<int, TAccessLevel> FindAccessLevelByIntellectIdForDevice(int intellectId);
        Association<string, TUser> FindUserByIntellectIdForDevice(string intellectId);
    }
}
