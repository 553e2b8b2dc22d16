/*
 * Puts an in-memory association storage in front of a database-backed one and offers both through
 * the same storage interface. Init sets up the database from a file name and copies its
 * intellect-side and device-side collections into the cache, so reads only see stored data once
 * Init has run. Writes go to both stores, most of them to the database first. Every get and find
 * is answered by the cache alone. Time zones and access levels are keyed by int intellect ids and
 * users by string ones. Each method except Init forwards to the same-named method of the inner
 * storages, all under one lock held by this instance.
 */
using System;
using QuadeDor.suprema_run.SprHelper.SprStorage.Base;
using QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase
{
    internal class DataBaseWithCacheAssociationStorage<TTimeZone, TAccessLevel, TUser>
        : IAssociationStorage<TTimeZone, TAccessLevel, TUser>
    {
        /// <summary>
        /// The copy that all reads are served from; within this class it changes only when Init
        /// loads it or when a write also goes to the database.
        /// </summary>
        private MemoryAssociationStorage<TTimeZone, TAccessLevel, TUser> _cache;
        /// <summary>
        /// Persistent store; this class reads from it only in Init and otherwise only sends it
        /// writes and removals.
        /// </summary>
        private DataBaseAssociationStorage<TTimeZone, TAccessLevel, TUser> _database;
        /// <summary>
        /// One lock for every method, so a write to both stores completes before another call can
        /// read or write either of them.
        /// </summary>
        private object _lock;

        /// <summary>
        /// Subscribing or unsubscribing is forwarded to the inner database storage, so handlers
        /// receive the errors that storage raises.
        /// </summary>
        internal event EventHandler<DataBaseAssociationStorageErrorEventArgs> Error
        {
            add { _database.Error += value; }
            remove { _database.Error -= value; }
        }

        /// <summary>
        /// The column type descriptors go to the database storage only; the cache is built without
        /// them.
        /// </summary>
        public DataBaseWithCacheAssociationStorage(
            IADBType<TTimeZone> timeZoneDeviceType,
            IADBType<TAccessLevel> accessLevelDeviceType,
            IADBType<TUser> userDeviceType
            )
        {
            _cache = new MemoryAssociationStorage<TTimeZone, TAccessLevel, TUser>();
            _database = new DataBaseAssociationStorage<TTimeZone, TAccessLevel, TUser>(
                timeZoneDeviceType,
                accessLevelDeviceType,
                userDeviceType);
            _lock = new object();
        }

        /// <summary>
        /// Sets up the database, then reads its intellect-side and device-side collections and
        /// hands each set to the cache. The lock is held throughout, so no other call can see the
        /// cache with only one side loaded.
        /// </summary>
        public void Init(string fileName)
        {
            lock (_lock)
            {
                // Has to run before the reads below, which take their data from the database
                // prepared here.
                _database.Init(fileName);

                AssociationCollection<int, TTimeZone> timeZoneCollection = null;
                AssociationCollection<int, TAccessLevel> accessLevelCollection = null;
                AssociationCollection<string, TUser> userCollection = null;
                _database.GetAllForIntellect(
                    out timeZoneCollection,
                    out accessLevelCollection,
                    out userCollection);
                // The cache receives exactly the collection objects the database returned.
                _cache.SetAllForIntellect(
                    timeZoneCollection,
                    accessLevelCollection,
                    userCollection);

                // The same out variables are reused for the device side; the intellect-side
                // collections were already passed to the cache above.
                _database.GetAllForDevice(
                    out timeZoneCollection,
                    out accessLevelCollection,
                    out userCollection);
                _cache.SetAllForDevice(
                    timeZoneCollection,
                    accessLevelCollection,
                    userCollection);
            }
        }

        /// <summary>
        /// Writes the same three collection objects to the database and then to the cache; if the
        /// database call throws, the exception leaves the lock and the cache is not changed.
        /// </summary>
        public void SetAllForIntellect(
            AssociationCollection<int, TTimeZone> timeZoneCollection,
            AssociationCollection<int, TAccessLevel> accessLevelCollection,
            AssociationCollection<string, TUser> userCollection
            )
        {
            lock (_lock)
            {
                _database.SetAllForIntellect(
                    timeZoneCollection,
                    accessLevelCollection,
                    userCollection);

                _cache.SetAllForIntellect(
                    timeZoneCollection,
                    accessLevelCollection,
                    userCollection);
            }
        }

        /// <summary>
        /// Answered from the cache only, without touching the database.
        /// </summary>
        public void GetAllForIntellect(
            out AssociationCollection<int, TTimeZone> timeZoneCollection,
            out AssociationCollection<int, TAccessLevel> accessLevelCollection,
            out AssociationCollection<string, TUser> userCollection
            )
        {
            lock (_lock)
            {
                _cache.GetAllForIntellect(
                    out timeZoneCollection,
                    out accessLevelCollection,
                    out userCollection);
            }
        }
        /// <summary>
        /// Like the other single-collection setters, this writes the database before the cache, so
        /// a database call that throws leaves the cache as it was.
        /// </summary>
        public void SetAllTimeZonesForIntellect(
            AssociationCollection<int, TTimeZone> timeZoneCollection
            )
        {
            lock (_lock)
            {
                _database.SetAllTimeZonesForIntellect(timeZoneCollection);
                _cache.SetAllTimeZonesForIntellect(timeZoneCollection);
            }
        }
        public void SetAllAccessLevelsForIntellect(
            AssociationCollection<int, TAccessLevel> accessLevelCollection
            )
        {
            lock (_lock)
            {
                _database.SetAllAccessLevelsForIntellect(accessLevelCollection);
                _cache.SetAllAccessLevelsForIntellect(accessLevelCollection);
            }
        }
        public void SetAllUsersForIntellect(
            AssociationCollection<string, TUser> userCollection
            )
        {
            lock (_lock)
            {
                _database.SetAllUsersForIntellect(userCollection);
                _cache.SetAllUsersForIntellect(userCollection);
            }
        }

        /// <summary>
        /// The lock covers only fetching the collection from the cache, not the caller's later use
        /// of it.
        /// </summary>
        public AssociationCollection<int, TTimeZone> GetAllTimeZonesForIntellect()
        {
            lock (_lock)
            {
                return _cache.GetAllTimeZonesForIntellect();
            }
        }
        public AssociationCollection<int, TAccessLevel> GetAllAccessLevelsForIntellect()
        {
            lock (_lock)
            {
                return _cache.GetAllAccessLevelsForIntellect();
            }
        }
        public AssociationCollection<string, TUser> GetAllUsersForIntellect()
        {
            lock (_lock)
            {
                return _cache.GetAllUsersForIntellect();
            }
        }

        /// <summary>
        /// The cache is updated only after the database call has returned.
        /// </summary>
        public void AddTimeZoneForIntellect(
            Association<int, TTimeZone> association
            )
        {
            lock (_lock)
            {
                _database.AddTimeZoneForIntellect(association);
                _cache.AddTimeZoneForIntellect(association);
            }
        }
        public void AddAccessLevelForIntellect(
            Association<int, TAccessLevel> association
            )
        {
            lock (_lock)
            {
                _cache.AddAccessLevelForIntellect(association);
                _database.AddAccessLevelForIntellect(association);
            }
        }
        public void AddUserForIntellect(
            Association<string, TUser> association
            )
        {
            lock (_lock)
            {
                _database.AddUserForIntellect(association);
                _cache.AddUserForIntellect(association);
            }
        }

        /// <summary>
        /// The result of the database removal is discarded; the caller receives what the cache
        /// returns for the same id, so the result reflects only the cache's contents.
        /// </summary>
        public Association<int, TTimeZone> RemoveTimeZoneForIntellect(
            int intellectId
            )
        {
            lock (_lock)
            {
                _database.RemoveTimeZoneForIntellect(intellectId);
                return _cache.RemoveTimeZoneForIntellect(intellectId);
            }
        }
        public Association<int, TAccessLevel> RemoveAccessLevelForIntellect(
            int intellectId
            )
        {
            lock (_lock)
            {
                _database.RemoveAccessLevelForIntellect(intellectId);
                return _cache.RemoveAccessLevelForIntellect(intellectId);
            }
        }
        /// <summary>
        /// User removal on the intellect side takes the string intellect id used as the key of the
        /// user collections.
        /// </summary>
        public Association<string, TUser> RemoveUserForIntellect(
            string intellectId
            )
        {
            lock (_lock)
            {
                _database.RemoveUserForIntellect(intellectId);
                return _cache.RemoveUserForIntellect(intellectId);
            }
        }

        /// <summary>
        /// Finds by device id and by intellect id read only the cache, so they reflect the data
        /// loaded by Init and the changes made through this class, not other changes to the
        /// database.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByDeviceIdForIntellect(
            TTimeZone deviceId
            )
        {
            lock (_lock)
            {
                return _cache.FindTimeZoneByDeviceIdForIntellect(deviceId);
            }
        }
        public Association<int, TAccessLevel> FindAccessLevelByDeviceIdForIntellect(
            TAccessLevel deviceId
            )
        {
            lock (_lock)
            {
                return _cache.FindAccessLevelByDeviceIdForIntellect(deviceId);
            }
        }
        public Association<string, TUser> FindUserByDeviceIdForIntellect(
            TUser deviceId
            )
        {
            lock (_lock)
            {
                return _cache.FindUserByDeviceIdForIntellect(deviceId);
            }
        }

        public Association<int, TTimeZone> FindTimeZoneByIntellectIdForIntellect(
            int intellectId
            )
        {
            lock (_lock)
            {
                return _cache.FindTimeZoneByIntellectIdForIntellect(intellectId);
            }
        }
        public Association<int, TAccessLevel> FindAccessLevelByIntellectIdForIntellect(
            int intellectId
            )
        {
            lock (_lock)
            {
                return _cache.FindAccessLevelByIntellectIdForIntellect(intellectId);
            }
        }
        /// <summary>
        /// Takes a string id, matching the string-keyed intellect side of the user collections.
        /// </summary>
        public Association<string, TUser> FindUserByIntellectIdForIntellect(
            string intellectId
            )
        {
            lock (_lock)
            {
                return _cache.FindUserByIntellectIdForIntellect(intellectId);
            }
        }



        /// <summary>
        /// Device-side counterpart of SetAllForIntellect: the same three collections go to the
        /// database first, then to the cache, under the lock.
        /// </summary>
        public void SetAllForDevice(
            AssociationCollection<int, TTimeZone> timeZoneCollection,
            AssociationCollection<int, TAccessLevel> accessLevelCollection,
            AssociationCollection<string, TUser> userCollection
            )
        {
            lock (_lock)
            {
                _database.SetAllForDevice(
                    timeZoneCollection,
                    accessLevelCollection,
                    userCollection);

                _cache.SetAllForDevice(
                    timeZoneCollection,
                    accessLevelCollection,
                    userCollection);
            }
        }

        /// <summary>
        /// Served from the cache, like the intellect-side reads.
        /// </summary>
        public void GetAllForDevice(
            out AssociationCollection<int, TTimeZone> timeZoneCollection,
            out AssociationCollection<int, TAccessLevel> accessLevelCollection,
            out AssociationCollection<string, TUser> userCollection
            )
        {
            lock (_lock)
            {
                _cache.GetAllForDevice(
                    out timeZoneCollection,
                    out accessLevelCollection,
                    out userCollection);
            }
        }
        /// <summary>
        /// The device-side setters keep the database-then-cache order, so a database call that
        /// throws leaves the cache unchanged.
        /// </summary>
        public void SetAllTimeZonesForDevice(
            AssociationCollection<int, TTimeZone> timeZoneCollection
            )
        {
            lock (_lock)
            {
                _database.SetAllTimeZonesForDevice(timeZoneCollection);
                _cache.SetAllTimeZonesForDevice(timeZoneCollection);
            }
        }
        public void SetAllAccessLevelsForDevice(
            AssociationCollection<int, TAccessLevel> accessLevelCollection
            )
        {
            lock (_lock)
            {
                _database.SetAllAccessLevelsForDevice(accessLevelCollection);
                _cache.SetAllAccessLevelsForDevice(accessLevelCollection);
            }
        }
        public void SetAllUsersForDevice(
            AssociationCollection<string, TUser> userCollection
            )
        {
            lock (_lock)
            {
                _database.SetAllUsersForDevice(userCollection);
                _cache.SetAllUsersForDevice(userCollection);
            }
        }

        /// <summary>
        /// Returns the cache's collection; the lock is held only while it is fetched.
        /// </summary>
        public AssociationCollection<int, TTimeZone> GetAllTimeZonesForDevice()
        {
            lock (_lock)
            {
                return _cache.GetAllTimeZonesForDevice();
            }
        }
        public AssociationCollection<int, TAccessLevel> GetAllAccessLevelsForDevice()
        {
            lock (_lock)
            {
                return _cache.GetAllAccessLevelsForDevice();
            }
        }
        public AssociationCollection<string, TUser> GetAllUsersForDevice()
        {
            lock (_lock)
            {
                return _cache.GetAllUsersForDevice();
            }
        }

        /// <summary>
        /// Device-side adds also update the cache only after the database call has returned.
        /// </summary>
        public void AddTimeZoneForDevice(
            Association<int, TTimeZone> association
            )
        {
            lock (_lock)
            {
                _database.AddTimeZoneForDevice(association);
                _cache.AddTimeZoneForDevice(association);
            }
        }
        public void AddAccessLevelForDevice(
            Association<int, TAccessLevel> association
            )
        {
            lock (_lock)
            {
                _database.AddAccessLevelForDevice(association);
                _cache.AddAccessLevelForDevice(association);
            }
        }
        public void AddUserForDevice(
            Association<string, TUser> association
            )
        {
            lock (_lock)
            {
                _database.AddUserForDevice(association);
                _cache.AddUserForDevice(association);
            }
        }

        /// <summary>
        /// As with the intellect-side removals, the association returned comes from the cache, and
        /// the database call's own result is not used.
        /// </summary>
        public Association<int, TTimeZone> RemoveTimeZoneForDevice(
            TTimeZone deviceId
            )
        {
            lock (_lock)
            {
                _database.RemoveTimeZoneForDevice(deviceId);
                return _cache.RemoveTimeZoneForDevice(deviceId);
            }
        }
        public Association<int, TAccessLevel> RemoveAccessLevelForDecvice(
            TAccessLevel deviceId
            )
        {
            lock (_lock)
            {
                _database.RemoveAccessLevelForDecvice(deviceId);
                return _cache.RemoveAccessLevelForDecvice(deviceId);
            }
        }
        /// <summary>
        /// Users are removed here by their TUser device id rather than by the string intellect id.
        /// </summary>
        public Association<string, TUser> RemoveUserForDevice(
            TUser deviceId
            )
        {
            lock (_lock)
            {
                _database.RemoveUserForDevice(deviceId);
                return _cache.RemoveUserForDevice(deviceId);
            }
        }

        /// <summary>
        /// Device-side finds consult only the cache, never the database.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByDeviceIdForDevice(
            TTimeZone deviceId
            )
        {
            lock (_lock)
            {
                return _cache.FindTimeZoneByDeviceIdForDevice(deviceId);
            }
        }
        public Association<int, TAccessLevel> FindAccessLevelByDeviceIdForDevice(
            TAccessLevel deviceId
            )
        {
            lock (_lock)
            {
                return _cache.FindAccessLevelByDeviceIdForDevice(deviceId);
            }
        }
        public Association<string, TUser> FindUserByDeviceIdForDevice(
            TUser deviceId
            )
        {
            lock (_lock)
            {
                return _cache.FindUserByDeviceIdForDevice(deviceId);
            }
        }

        /// <summary>
        /// Looks up the device-side time-zone data by its int intellect id, again from the cache
        /// alone.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByIntellectIdForDevice(
            int intellectId
            )
        {
            lock (_lock)
            {
                return _cache.FindTimeZoneByIntellectIdForDevice(intellectId);
            }
        }
        public Association<int, TAccessLevel> FindAccessLevelByIntellectIdForDevice(
            int intellectId
            )
        {
            lock (_lock)
            {
                return _cache.FindAccessLevelByIntellectIdForDevice(intellectId);
            }
        }
        public Association<string, TUser> FindUserByIntellectIdForDevice(
            string intellectId
            )
        {
            lock (_lock)
            {
                return _cache.FindUserByIntellectIdForDevice(intellectId);
            }
        }
    }
}
