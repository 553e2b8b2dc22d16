/*
 * Stores two-way id mappings for time zones, access levels and users in a SQL Server Compact
 * database file. Each kind has an intellect-side table and a device-side table, so there are six
 * tables, and all of them share one layout: intellect id, device id and info text, with a unique
 * index on each id. IADBType converters turn typed values into row cells and back, and they also
 * supply the SQL column types. Init must run first: it prepares the directory and, when the file
 * is missing, creates the database and its tables. Every later operation runs through execute or
 * getAllForIntellect, which take the shared lock, open the connection, do the work and close it.
 * Exceptions are caught there and passed to the Error event, and the caller then gets null or
 * empty collections.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using QuadeDor.suprema_run.SprHelper.SprStorage.Base;
using QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase
{
    // У класса только для Suprema, поэтому не стал заморачиваться с абстракциями
    internal class DataBaseAssociationStorage<TTimeZone, TAccessLevel, TUser> : IAssociationStorage<TTimeZone, TAccessLevel, TUser>
    {
        /// <summary>
        /// Table names. The INTELLECT_* and DEVICE_* tables for one kind use the same converter
        /// triple, so both sides have identical schemas but keep separate data.
        /// </summary>
        private const string INTELLECT_TIME_ZONE_TABLE = "INTELLECT_TIME_ZONE";
        private const string INTELLECT_ACCESS_LEVEL_TABLE = "INTELLECT_ACCESS_LEVEL";
        private const string INTELLECT_USER_TABLE = "INTELLECT_USER";
        private const string DEVICE_TIME_ZONE_TABLE = "DEVICE_TIME_ZONE";
        private const string DEVICE_ACCESS_LEVEL_TABLE = "DEVICE_ACCESS_LEVEL";
        private const string DEVICE_USER_TABLE = "DEVICE_USER";

        /// <summary>
        /// Column names. createTable creates them in this order, so getTable, setTable and the seek
        /// helpers can address them by ordinals 0, 1 and 2.
        /// </summary>
        private const string INTELLECT_FIELD = "intellect";
        private const string DEVICE_FIELD = "device";
        private const string INFO_FIELD = "info";

        /// <summary>
        /// Index names. createTable builds both as unique indexes in every table, and Seek in
        /// addValue, getValue and removeValue relies on them.
        /// </summary>
        private const string INTELLECT_INDEX = "idxIntellect";
        private const string DEVICE_INDEX = "idxDevice";

        /// <summary>
        /// Single connection shared by every operation. Init replaces it with one that has a
        /// connection string, and each operation opens it and closes it again.
        /// </summary>
        private SqlCeConnection _connection;
        /// <summary>
        /// Serializes Init and every operation, because they all open, use and close the same
        /// _connection.
        /// </summary>
        private readonly object _lock;

        /// <summary>
        /// Per-column converters. Time zones and access levels use int intellect ids, users use
        /// string ids, info is always text, and the device-id types come from the constructor.
        /// </summary>
        private IADBType<int> _timeZoneIntellectType;
        private IADBType<TTimeZone> _timeZoneDeviceType;
        private IADBType<string> _timeZoneInfoType;
        private IADBType<int> _accessLevelIntellectType;
        private IADBType<TAccessLevel> _accessLevelDeviceType;
        private IADBType<string> _accessLevelInfoType;
        private IADBType<string> _userIntellectType;
        private IADBType<TUser> _userDeviceType;
        private IADBType<string> _userInfoType;

        /// <summary>
        /// Raised by onError for each exception caught in Init or in an operation; callers learn of
        /// failures only through this event.
        /// </summary>
        internal event EventHandler<DataBaseAssociationStorageErrorEventArgs> Error;

        /// <summary>
        /// Takes only the device-side converters; the intellect-id and info converters are fixed
        /// here.
        /// </summary>
        public DataBaseAssociationStorage(IADBType<TTimeZone> timeZoneDeviceType, IADBType<TAccessLevel> accessLevelDeviceType, IADBType<TUser> userDeviceType)
        {
            // Placeholder without a connection string. If Init has not succeeded, Open fails
            // inside the try blocks and the failure is reported through Error.
            _connection = new SqlCeConnection();
            _lock = new object();

            _timeZoneIntellectType = ADBType.Int();
            _timeZoneDeviceType = timeZoneDeviceType;
            _timeZoneInfoType = ADBType.Text();
            _accessLevelIntellectType = ADBType.Int();
            _accessLevelDeviceType = accessLevelDeviceType;
            _accessLevelInfoType = ADBType.Text();
            // User intellect ids are strings, so their column is built from ADBType.String(40)
            // rather than Int.
            _userIntellectType = ADBType.String(40);
            _userDeviceType = userDeviceType;
            _userInfoType = ADBType.Text();
        }

        /// <summary>
        /// Prepares the database file under the lock. It must be called before any other operation.
        /// </summary>
        public void Init(string fileName)
        {
            lock (_lock)
            {
                try
                {
                    // Only a backslash counts as a separator. For "C:\data\assoc.sdf", index is 7
                    // and "C:\data" is created; a bare file name gives -1 and the directory step
                    // is skipped.
                    int index = fileName.LastIndexOf('\\');
                    if (index >= 0)
                    {
                        try
                        {
                            Directory.CreateDirectory(fileName.Substring(0, index));

                        }
                        catch (Exception ex)
                        {
                            // If the directory cannot be created, the error is reported and Init
                            // stops before the connection is replaced.
                            onError(ex);
                            return;
                        }
                    }

                    string conn = string.Format("Data Source={0}; Max Buffer Size=256", fileName);
                    SqlCeEngine engine = new SqlCeEngine(conn);
                    // A missing file leads to creation of the database and all tables. An existing
                    // file is opened as it is, and its tables are not checked.
                    if (!File.Exists(fileName))
                    {
                        engine.CreateDatabase();

                        // первый раз - создадим таблицы.
                        _connection = new SqlCeConnection(conn);
                        // createTable issues its commands through _connection, so the connection
                        // must be open before the six calls.
                        _connection.Open();

                        // Intellect and device tables of one kind get the same converter triple,
                        // which gives them identical column types.
                        createTable(INTELLECT_TIME_ZONE_TABLE, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
                        createTable(INTELLECT_ACCESS_LEVEL_TABLE, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
                        createTable(INTELLECT_USER_TABLE, _userIntellectType, _userDeviceType, _userInfoType);
                        createTable(DEVICE_TIME_ZONE_TABLE, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
                        createTable(DEVICE_ACCESS_LEVEL_TABLE, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
                        createTable(DEVICE_USER_TABLE, _userIntellectType, _userDeviceType, _userInfoType); 
                        
                        // Left closed, because execute and getAllForIntellect open the connection
                        // themselves on every call.
                        _connection.Close();
                    }
                    else
                    {
                        // соединение с базой
                        _connection = new SqlCeConnection(conn);
                    }
                }
                catch (Exception ex)
                {
                    // Failures from the engine, database creation or table creation are reported;
                    // no exception leaves Init.
                    onError(ex);
                }
            }
        }

        /// <summary>
        /// Replaces all three intellect tables during one open connection. Each setTable runs
        /// without an enclosing transaction, so if a later table fails, the tables already
        /// rewritten stay rewritten.
        /// </summary>
        public void SetAllForIntellect(AssociationCollection<int, TTimeZone> timeZoneCollection, AssociationCollection<int, TAccessLevel> accessLevelCollection, AssociationCollection<string, TUser> userCollection)
        {
            execute(delegate()
            {
                setTable(INTELLECT_TIME_ZONE_TABLE, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType, timeZoneCollection);
                setTable(INTELLECT_ACCESS_LEVEL_TABLE, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType, accessLevelCollection);
                setTable(INTELLECT_USER_TABLE, _userIntellectType, _userDeviceType, _userInfoType, userCollection);
            });
        }

        /// <summary>
        /// Reads the three intellect tables through the shared reader, which returns empty
        /// collections rather than null on failure.
        /// </summary>
        public void GetAllForIntellect(out AssociationCollection<int, TTimeZone> timeZoneCollection, out AssociationCollection<int, TAccessLevel> accessLevelCollection, out AssociationCollection<string, TUser> userCollection)
        {
            getAllForIntellect(INTELLECT_TIME_ZONE_TABLE, INTELLECT_ACCESS_LEVEL_TABLE, INTELLECT_USER_TABLE, out timeZoneCollection, out accessLevelCollection, out userCollection);
        }

        public void SetAllTimeZonesForIntellect(AssociationCollection<int, TTimeZone> timeZoneCollection)
        {
            execute(delegate()
            {
                setTable(INTELLECT_TIME_ZONE_TABLE, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType, timeZoneCollection);
            });
        }

        public void SetAllAccessLevelsForIntellect(AssociationCollection<int, TAccessLevel> accessLevelCollection)
        {
            execute(delegate()
            {
                setTable(INTELLECT_ACCESS_LEVEL_TABLE, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType, accessLevelCollection);
            });
        }

        public void SetAllUsersForIntellect(AssociationCollection<string, TUser> userCollection)
        {
            execute(delegate()
            {
                setTable(INTELLECT_USER_TABLE, _userIntellectType, _userDeviceType, _userInfoType, userCollection);
            });
        }

        /// <summary>
        /// On failure execute&lt;T&gt; returns null here, unlike GetAllForIntellect, which hands
        /// back empty collections.
        /// </summary>
        public AssociationCollection<int, TTimeZone> GetAllTimeZonesForIntellect()
        {
            return execute(delegate()
            {
                return getTable(INTELLECT_TIME_ZONE_TABLE, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
            });
        }

        public AssociationCollection<int, TAccessLevel> GetAllAccessLevelsForIntellect()
        {
            return execute(delegate()
            {
                return getTable(INTELLECT_ACCESS_LEVEL_TABLE, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
            });
        }

        public AssociationCollection<string, TUser> GetAllUsersForIntellect()
        {
            return execute(delegate()
            {
                return getTable(INTELLECT_USER_TABLE, _userIntellectType, _userDeviceType, _userInfoType);
            });
        }

        /// <summary>
        /// Works as an upsert. addValue first deletes any row with the same intellect id or the
        /// same device id, so both unique indexes still hold after the insert.
        /// </summary>
        public void AddTimeZoneForIntellect(Association<int, TTimeZone> association)
        {
            execute(delegate()
            {
                addValue(INTELLECT_TIME_ZONE_TABLE, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType, association);
            });
        }

        public void AddAccessLevelForIntellect(Association<int, TAccessLevel> association)
        {
            execute(delegate()
            {
                addValue(INTELLECT_ACCESS_LEVEL_TABLE, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType, association);
            });
        }

        public void AddUserForIntellect(Association<string, TUser> association)
        {
            execute(delegate()
            {
                addValue(INTELLECT_USER_TABLE, _userIntellectType, _userDeviceType, _userInfoType, association);
            });
        }

        /// <summary>
        /// Looks up the row by intellect id, deletes it and returns what it held. The result is
        /// null when no row matches or when an error was reported.
        /// </summary>
        public Association<int, TTimeZone> RemoveTimeZoneForIntellect(int intellectId)
        {
            return execute(delegate()
            {
                return removeValue(INTELLECT_TIME_ZONE_TABLE, INTELLECT_INDEX, intellectId, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
            });
        }

        public Association<int, TAccessLevel> RemoveAccessLevelForIntellect(int intellectId)
        {
            return execute(delegate()
            {
                return removeValue(INTELLECT_ACCESS_LEVEL_TABLE, INTELLECT_INDEX, intellectId, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
            });
        }

        public Association<string, TUser> RemoveUserForIntellect(string intellectId)
        {
            return execute(delegate()
            {
                return removeValue(INTELLECT_USER_TABLE, INTELLECT_INDEX, intellectId, _userIntellectType, _userDeviceType, _userInfoType);
            });
        }

        /// <summary>
        /// Seeks on the device-id index of the intellect time-zone table and returns null when
        /// nothing matches.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByDeviceIdForIntellect(TTimeZone deviceId)
        {
            return execute(delegate()
            {
                return getValue(INTELLECT_TIME_ZONE_TABLE, DEVICE_INDEX, deviceId, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
            });
        }

        public Association<int, TAccessLevel> FindAccessLevelByDeviceIdForIntellect(TAccessLevel deviceId)
        {
            return execute(delegate()
            {
                return getValue(INTELLECT_ACCESS_LEVEL_TABLE, DEVICE_INDEX, deviceId, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
            });
        }

        public Association<string, TUser> FindUserByDeviceIdForIntellect(TUser deviceId)
        {
            return execute(delegate()
            {
                return getValue(INTELLECT_USER_TABLE, DEVICE_INDEX, deviceId, _userIntellectType, _userDeviceType, _userInfoType);
            });
        }

        /// <summary>
        /// The same lookup as above, but keyed on the intellect-id index.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByIntellectIdForIntellect(int intellectId)
        {
            return execute(delegate()
            {
                return getValue(INTELLECT_TIME_ZONE_TABLE, INTELLECT_INDEX, intellectId, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
            });
        }

        public Association<int, TAccessLevel> FindAccessLevelByIntellectIdForIntellect(int intellectId)
        {
            return execute(delegate()
            {
                return getValue(INTELLECT_ACCESS_LEVEL_TABLE, INTELLECT_INDEX, intellectId, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
            });
        }

        public Association<string, TUser> FindUserByIntellectIdForIntellect(string intellectId)
        {
            return execute(delegate()
            {
                return getValue(INTELLECT_USER_TABLE, INTELLECT_INDEX, intellectId, _userIntellectType, _userDeviceType, _userInfoType);
            });
        }

        /// <summary>
        /// Device-side counterpart of SetAllForIntellect. It writes the DEVICE_* tables, and like
        /// that method it has no transaction across the three tables.
        /// </summary>
        public void SetAllForDevice(AssociationCollection<int, TTimeZone> timeZoneCollection, AssociationCollection<int, TAccessLevel> accessLevelCollection, AssociationCollection<string, TUser> userCollection)
        {
            execute(delegate()
            {
                setTable(DEVICE_TIME_ZONE_TABLE, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType, timeZoneCollection);
                setTable(DEVICE_ACCESS_LEVEL_TABLE, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType, accessLevelCollection);
                setTable(DEVICE_USER_TABLE, _userIntellectType, _userDeviceType, _userInfoType, userCollection);
            });
        }

        /// <summary>
        /// Reuses getAllForIntellect with the device table names; the helper reads whichever tables
        /// it is given.
        /// </summary>
        public void GetAllForDevice(out AssociationCollection<int, TTimeZone> timeZoneCollection, out AssociationCollection<int, TAccessLevel> accessLevelCollection, out AssociationCollection<string, TUser> userCollection)
        {
            getAllForIntellect(DEVICE_TIME_ZONE_TABLE, DEVICE_ACCESS_LEVEL_TABLE, DEVICE_USER_TABLE, out timeZoneCollection, out accessLevelCollection, out userCollection);
        }

        public void SetAllTimeZonesForDevice(AssociationCollection<int, TTimeZone> timeZoneCollection)
        {
            execute(delegate()
            {
                setTable(DEVICE_TIME_ZONE_TABLE, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType, timeZoneCollection);
            });
        }

        public void SetAllAccessLevelsForDevice(AssociationCollection<int, TAccessLevel> accessLevelCollection)
        {
            execute(delegate()
            {
                setTable(DEVICE_ACCESS_LEVEL_TABLE, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType, accessLevelCollection);
            });
        }

        public void SetAllUsersForDevice(AssociationCollection<string, TUser> userCollection)
        {
            execute(delegate()
            {
                setTable(DEVICE_USER_TABLE, _userIntellectType, _userDeviceType, _userInfoType, userCollection);
            });
        }

        public AssociationCollection<int, TTimeZone> GetAllTimeZonesForDevice()
        {
            return execute(delegate()
            {
                return getTable(DEVICE_TIME_ZONE_TABLE, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
            });
        }

        public AssociationCollection<int, TAccessLevel> GetAllAccessLevelsForDevice()
        {
            return execute(delegate()
            {
                return getTable(DEVICE_ACCESS_LEVEL_TABLE, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
            });
        }

        public AssociationCollection<string, TUser> GetAllUsersForDevice()
        {
            return execute(delegate()
            {
                return getTable(DEVICE_USER_TABLE, _userIntellectType, _userDeviceType, _userInfoType);
            });
        }

        public void AddTimeZoneForDevice(Association<int, TTimeZone> association)
        {
            execute(delegate()
            {
                addValue(DEVICE_TIME_ZONE_TABLE, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType, association);
            });
        }

        public void AddAccessLevelForDevice(Association<int, TAccessLevel> association)
        {
            execute(delegate()
            {
                addValue(DEVICE_ACCESS_LEVEL_TABLE, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType, association);
            });
        }

        public void AddUserForDevice(Association<string, TUser> association)
        {
            execute(delegate()
            {
                addValue(DEVICE_USER_TABLE, _userIntellectType, _userDeviceType, _userInfoType, association);
            });
        }

        /// <summary>
        /// Device-side removals are keyed by device id and seek on DEVICE_INDEX, whereas
        /// intellect-side removals are keyed by intellect id.
        /// </summary>
        public Association<int, TTimeZone> RemoveTimeZoneForDevice(TTimeZone deviceId)
        {
            return execute(delegate()
            {
                return removeValue(DEVICE_TIME_ZONE_TABLE, DEVICE_INDEX, deviceId, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
            });
        }

        /// <summary>
        /// Removes the access-level row with this device id and returns its contents, or null.
        /// </summary>
        public Association<int, TAccessLevel> RemoveAccessLevelForDecvice(TAccessLevel deviceId)
        {
            return execute(delegate()
            {
                return removeValue(DEVICE_ACCESS_LEVEL_TABLE, DEVICE_INDEX, deviceId, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
            });
        }

        public Association<string, TUser> RemoveUserForDevice(TUser deviceId)
        {
            return execute(delegate()
            {
                return removeValue(DEVICE_USER_TABLE, DEVICE_INDEX, deviceId, _userIntellectType, _userDeviceType, _userInfoType);
            });
        }

        /// <summary>
        /// Device-side lookups mirror the intellect-side ones, but they search the DEVICE_* tables.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByDeviceIdForDevice(TTimeZone deviceId)
        {
            return execute(delegate()
            {
                return getValue(DEVICE_TIME_ZONE_TABLE, DEVICE_INDEX, deviceId, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
            });
        }

        public Association<int, TAccessLevel> FindAccessLevelByDeviceIdForDevice(TAccessLevel deviceId)
        {
            return execute(delegate()
            {
                return getValue(DEVICE_ACCESS_LEVEL_TABLE, DEVICE_INDEX, deviceId, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
            });
        }

        public Association<string, TUser> FindUserByDeviceIdForDevice(TUser deviceId)
        {
            return execute(delegate()
            {
                return getValue(DEVICE_USER_TABLE, DEVICE_INDEX, deviceId, _userIntellectType, _userDeviceType, _userInfoType);
            });
        }

        /// <summary>
        /// Looks up a device time-zone row by its intellect id.
        /// </summary>
        public Association<int, TTimeZone> FindTimeZoneByIntellectIdForDevice(int intellectId)
        {
            return execute(delegate()
            {
                return getValue(DEVICE_TIME_ZONE_TABLE, INTELLECT_INDEX, intellectId, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
            });
        }

        public Association<int, TAccessLevel> FindAccessLevelByIntellectIdForDevice(int intellectId)
        {
            return execute(delegate()
            {
                return getValue(DEVICE_ACCESS_LEVEL_TABLE, INTELLECT_INDEX, intellectId, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
            });
        }

        public Association<string, TUser> FindUserByIntellectIdForDevice(string intellectId)
        {
            return execute(delegate()
            {
                return getValue(DEVICE_USER_TABLE, INTELLECT_INDEX, intellectId, _userIntellectType, _userDeviceType, _userInfoType);
            });
        }

        /// <summary>
        /// Creates one table with three NOT NULL columns, typed by each converter's SqlType, and
        /// then a unique index on each id column. The table must exist before the indexes can be
        /// created. Because of the indexes, inserting a duplicate intellect id or device id fails.
        /// </summary>
        private void createTable<TIntellect, TDevice>(string table, IADBType<TIntellect> intellectType, IADBType<TDevice> deviceType, IADBType<string> infoType)
        {
            using (SqlCeCommand command = _connection.CreateCommand())
            {
                command.CommandText = string.Format("CREATE TABLE {0} ({1} {2} NOT NULL, {3} {4} NOT NULL, {5} {6} NOT NULL)",
                                                    table,
                                                    INTELLECT_FIELD, intellectType.SqlType,
                                                    DEVICE_FIELD, deviceType.SqlType,
                                                    INFO_FIELD, infoType.SqlType);
                command.ExecuteNonQuery();
                // The same command object is reused; only CommandText changes between executions.
                command.CommandText = string.Format("CREATE UNIQUE INDEX {0} ON {1}({2})", INTELLECT_INDEX, table, INTELLECT_FIELD);
                command.ExecuteNonQuery();
                command.CommandText = string.Format("CREATE UNIQUE INDEX {0} ON {1}({2})", DEVICE_INDEX, table, DEVICE_FIELD);
                command.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Reads a whole table into a new collection. TableDirect opens the table by name without
        /// an SQL query, and an empty table yields an empty collection.
        /// </summary>
        private AssociationCollection<TIntellect, TDevice> getTable<TIntellect, TDevice>(
            string table,
            IADBType<TIntellect> intellectType,
            IADBType<TDevice> deviceType,
            IADBType<string> infoType)
        {
            AssociationCollection<TIntellect, TDevice> collection = new AssociationCollection<TIntellect, TDevice>();
            using (SqlCeCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.TableDirect;
                command.CommandText = table;

                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Updatable))
                {
                    while (results.Read())
                    {
                        // Ordinals 0, 1 and 2 follow the column order that createTable defines.
                        collection.Add(new Association<TIntellect, TDevice>(
                                                             intellectType.GetValue(results, 0),
                                                             deviceType.GetValue(results, 1),
                                                             infoType.GetValue(results, 2)));
                    }
                }
            }
            return collection;
        }

        /// <summary>
        /// Makes the table contain exactly the given collection: every existing row is deleted,
        /// then each association is inserted. If the collection repeats an intellect id or a device
        /// id, Insert throws partway through, and the deletes and inserts done before that point
        /// are not undone here.
        /// </summary>
        private void setTable<TIntellect, TDevice>(string table,
               IADBType<TIntellect> intellectType,
               IADBType<TDevice> deviceType,
               IADBType<string> infoType,
               AssociationCollection<TIntellect, TDevice> collection)
        {
            using (SqlCeCommand command  = _connection.CreateCommand())
            {
                command.CommandType = CommandType.TableDirect;
                command.CommandText = table;
                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Updatable))
                {
                    // Delete removes the current row, and the next Read moves to the following
                    // one, so the loop empties the table.
                    while (results.Read())
                    {
                        results.Delete();
                    }

                    foreach (Association<TIntellect, TDevice> association in collection)
                    {
                        // CreateRecord returns a record shaped like the table's columns, and the
                        // converters fill it by ordinal.
                        SqlCeUpdatableRecord record = results.CreateRecord();
                        intellectType.SetValue(record, 0, association.IntellectId);
                        deviceType.SetValue(record, 1, association.DeviceId);
                        infoType.SetValue(record, 2, association.Info);
                        results.Insert(record);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one association after removing rows that would clash with it. Example: the table
        /// holds (1,A) and (2,B) and (1,B) is added; the first pass deletes (1,A) by intellect id,
        /// the second deletes (2,B) by device id, and the table ends with the single row (1,B).
        /// </summary>
        private void addValue<TIntellect, TDevice>(string table,
               IADBType<TIntellect> intellectType,
               IADBType<TDevice> deviceType,
               IADBType<string> infoType,
               Association<TIntellect, TDevice> association)
        {
            using (SqlCeCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.TableDirect;
                command.CommandText = table;

                // Пробуем удалить записи с таким же intellectId.
                command.IndexName = INTELLECT_INDEX;
                // Seek needs IndexName set and a scrollable result set. It positions the cursor at
                // the match, Read makes that row current, and the unique index means at most one
                // row matches.
                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
                {
                    if (results.Seek(DbSeekOptions.FirstEqual, association.IntellectId) &&
                        results.Read())
                    {
                        results.Delete();
                    }
                }

                // Пробуем удалить записи с таким же deviceId.
                command.IndexName = DEVICE_INDEX;
                // A fresh result set is opened on the device index, because IndexName is fixed
                // once a result set has been executed.
                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
                {
                    if (results.Seek(DbSeekOptions.FirstEqual, association.DeviceId) &&
                        results.Read())
                    {
                        results.Delete();
                    }
                }

                // Добавляем
                command.IndexName = string.Empty;
                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
                {
                    SqlCeUpdatableRecord record = results.CreateRecord();
                    intellectType.SetValue(record, 0, association.IntellectId);
                    deviceType.SetValue(record, 1, association.DeviceId);
                    infoType.SetValue(record, 2, association.Info);
                    results.Insert(record);
                }
            }
        }

        /// <summary>
        /// Finds one row by key. TId must match the column behind the given index, so it is an
        /// intellect id for INTELLECT_INDEX and a device id for DEVICE_INDEX. Returns null when
        /// there is no match.
        /// </summary>
        private Association<TIntellect, TDevice> getValue<TIntellect, TDevice, TId>(string table,
                                                                                    string index,
                                                                                    TId id,
                                                                                    IADBType<TIntellect> intellectType,
                                                                                    IADBType<TDevice> deviceType,
                                                                                    IADBType<string> infoType)
        {
            using (SqlCeCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.TableDirect;
                command.CommandText = table;
                command.IndexName = index;
                
                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
                {
                    // Seek returns false when the key is absent. Only after Seek and Read both
                    // succeed is the cursor on the matching row.
                    if (results.Seek(DbSeekOptions.FirstEqual, id) &&
                        results.Read())
                    {
                        return new Association<TIntellect, TDevice>(
                            intellectType.GetValue(results, 0),
                            deviceType.GetValue(results, 1),
                            infoType.GetValue(results, 2));
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Same seek as getValue, but the matched row is deleted as well.
        /// </summary>
        private Association<TIntellect, TDevice> removeValue<TIntellect, TDevice, TId>(string table,
                                                                                       string index,
                                                                                       TId id,
                                                                                       IADBType<TIntellect> intellectType,
                                                                                       IADBType<TDevice> deviceType,
                                                                                       IADBType<string> infoType)
        {
            using (SqlCeCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.TableDirect;
                command.CommandText = table;
                command.IndexName = index;

                using (SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
                {
                    if (results.Seek(DbSeekOptions.FirstEqual, id) &&
                        results.Read())
                    {
                        // The values are read before Delete, so the returned association describes
                        // the row that was removed.
                        Association<TIntellect, TDevice> result = new Association<TIntellect, TDevice>(
                                                          intellectType.GetValue(results, 0),
                                                          deviceType.GetValue(results, 1),
                                                          infoType.GetValue(results, 2));
                        results.Delete();
                        return result;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs an action under the lock while the connection is open. Open sits inside the try, so
        /// a failure to open is also reported, and the finally block closes the connection on every
        /// path.
        /// </summary>
        private void execute(Action action)
        {
            lock (_lock)
            {
                try
                {
                    _connection.Open();
                    action();
                }
                catch (Exception ex)
                {
                    onError(ex);
                }
                finally
                {
                    _connection.Close();
                }
            }
        }

        /// <summary>
        /// Value-returning variant of execute. The class constraint allows null on error, so a null
        /// result can mean either no match or a reported failure.
        /// </summary>
        private T execute<T>(Func<T> action)
            where T: class
        {
            lock (_lock)
            {
                try
                {
                    _connection.Open();
                    return action();
                }
                catch (Exception ex)
                {
                    onError(ex);
                    return null;
                }
                finally
                {
                    _connection.Close();
                }
            }
        }

        /// <summary>
        /// Reads three tables during one open connection. On any failure, all three out values are
        /// replaced with new empty collections, which also discards any tables already read, and
        /// the error is reported.
        /// </summary>
        private void getAllForIntellect(string timeZoneTable, string accessLevelTable, string userTable, out AssociationCollection<int, TTimeZone> timeZoneCollection,
                                                                             out AssociationCollection<int, TAccessLevel> accessLevelCollection,
                                                                             out AssociationCollection<string, TUser> userCollection)
        {
            lock (_lock)
            {
                try
                {
                    _connection.Open();

                    timeZoneCollection = getTable(timeZoneTable, _timeZoneIntellectType, _timeZoneDeviceType, _timeZoneInfoType);
                    accessLevelCollection = getTable(accessLevelTable, _accessLevelIntellectType, _accessLevelDeviceType, _accessLevelInfoType);
                    userCollection = getTable(userTable, _userIntellectType, _userDeviceType, _userInfoType);
                }
                catch (Exception ex)
                {
                    // Both the try and the catch path assign every out parameter, which the
                    // compiler requires before the method returns.
                    timeZoneCollection = new AssociationCollection<int, TTimeZone>();
                    accessLevelCollection = new AssociationCollection<int, TAccessLevel>();
                    userCollection = new AssociationCollection<string, TUser>();
                    onError(ex);
                }
                finally
                {
                    _connection.Close();
                }
            }
        }


        /// <summary>
        /// Copies Error to a local, so that a handler removed between the null check and the call
        /// cannot cause a null invocation. With no subscribers, the exception is dropped.
        /// </summary>
        private void onError(Exception ex)
        {
            EventHandler<DataBaseAssociationStorageErrorEventArgs> handler = Error;
            if (handler != null)
            {
                handler(this, new DataBaseAssociationStorageErrorEventArgs(ex));
            }
        }
    }
}
