/*
 * Keeps the controller's database in step with configured timezones, access levels, persons with
 * their cards, and holidays, by building SQL text with string.Format or SqlQueryBuilder and
 * running it through dbExecNonQuery on the shared _dbConnection. Timezone and access-level rows
 * carry a tag column that holds a hash from HashCodesCache. On insert, the parent row is written
 * first, then its item rows, and the tag last. dbSyncTimezoneIds compares those tags with fresh
 * hashes to decide which timezones to delete, rewrite or add. Two reserved ids, NEVER_NUMBER and
 * ALWAYS_NUMBER, get stub timezones and access levels that the sync keeps in place.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net.Sockets;
using System.Resources;
using System.Runtime.Serialization.Json;
using System.Web;
using DRAREREX;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.UsersStorage;
using RusDb.Misc;
using JaldeRen;

#endregion

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Database related functions

        /// <summary>
        /// Returns a map from each row's Id to its tag for the given table; dbSyncTimezoneIds uses
        /// it to compare stored tags with current hashes. The table name is put straight into the
        /// query text, so only fixed names are passed.
        /// </summary>
        private Dictionary<int, int> dbReadIds(string tableName)
        {
            var cmd = _dbConnection.CreateCommand();
            cmd.CommandText = string.Format("SELECT {0}, {1} from {2}", "Id", "tag", tableName);

            var dbIds = new Dictionary<int, int>();
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    var value = 0;
                    // TryParse turns a NULL or non-numeric tag into 0, so such a row never matches
                    // a real hash and gets rewritten on the next sync.
                    int.TryParse(dr["tag"].ToString(), out value);
                    // Id is parsed strictly, so a non-numeric Id throws. Since the indexer assigns
                    // rather than adds, a repeated Id keeps the last row's tag.
                    dbIds[int.Parse(dr["Id"].ToString())] = value;
                }
            }

            return dbIds;
        }

        #region Timezone-related functions

        /// <summary>
        /// Clears the tables that reference timezone ids before the timezone table itself, each
        /// through the batched delete in dbFastClearTable.
        /// </summary>
        private void dbDeleteAllTimezones()
        {
            dbFastClearTable("axxAccessLevelItem");
            dbFastClearTable("axxWeekScheduleItem");
            dbFastClearTable("axxTimezone");
        }

        /// <summary>
        /// Deletes every row that references the timezone (access-level items, week schedule items,
        /// shift work items) and then the timezone row. The id is formatted into the SQL as a
        /// number.
        /// </summary>
        private void dbDeleteTimezone(int id)
        {
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "TimezoneId", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where {1} = {2}", "axxWeekScheduleItem", "TimezoneId", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where TimezoneId = {1}", "axxShiftWorkItem", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where id = {1}", "axxTimezone", id));
        }

        /// <summary>
        /// If the cache has no hash for this timezone, nothing is written at all. The tag is
        /// written only after the intervals, so the stored tag is the value dbSyncTimezoneIds later
        /// compares against the cache.
        /// </summary>
        private void dbInsertTimezone(Timezone tz)
        {
            int tzHashCode;
            if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out tzHashCode))
            {
                Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
                return;
            }

            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxTimezone", "Id", tz.Number));
            dbInsertTimezoneIntervals(tz);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", tzHashCode, "Id", tz.Number));
        }

        /// <summary>
        /// Writes one week-schedule row per interval, with begin and end as quoted time strings
        /// from timeToString and the interval's Day value as given. A timezone with no intervals
        /// gets no rows.
        /// </summary>
        private void dbInsertTimezoneIntervals(Timezone tz)
        {
            foreach (var interval in tz.Intervals)
            {
                dbExecNonQuery(
                    string.Format(
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5} , {6} , {7} , {8})", "axxWeekScheduleItem",
                        "TimezoneId", "Begin", "End", "Days",
                        tz.Number, timeToString(interval.BeginTime), timeToString(interval.EndTime), interval.Day));
            }
        }

        /// <summary>
        /// Rewrites a timezone in place. The timezone row and any access-level items pointing at it
        /// stay. Only its schedule and shift-work rows are replaced, and then the tag is refreshed.
        /// A missing hash leaves the database untouched.
        /// </summary>
        private void dbUpdateTimezone(Timezone tz)
        {
            int tzhash;
            if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out tzhash))
            {
                Program.Log.InfoFormat("Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}", tz.Number);
                return;
            }
            // The old schedule rows must go before dbInsertTimezoneIntervals runs, or the old and
            // new intervals would both remain.
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxWeekScheduleItem", "TimezoneId", tz.Number));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxShiftWorkItem", "TimezoneId", tz.Number));

            dbInsertTimezoneIntervals(tz);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", tzhash, "Id", tz.Number));
        }

        /// <summary>
        /// Creates the two stub timezones before the two stub levels, because the level items
        /// written next refer to those timezone ids.
        /// </summary>
        private void dbInsertAlwaysNeverTimezonesAndLevels()
        {
            insertAlwaysTimezone();
            insertNeverTimezone();
            insertEverywhereLevel();
            insertNowhereLevel();
        }

        /// <summary>
        /// Builds the NEVER_NUMBER access level: one item per physical reader address from 1 to
        /// MAX_READER_ADDR and per virtual address in the virtual range. Each item uses
        /// NEVER_NUMBER as both level and timezone. All items go into a single multi-row INSERT.
        /// </summary>
        private void insertNowhereLevel()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel",
                new System.Collections.Specialized.NameValueCollection() { { "Id", NEVER_NUMBER.ToString() } }));
            var items = new List<string>();
            for (var i = 1; i <= MAX_READER_ADDR; i++)
            {
                items.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            }

            for (var i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; i++)
            {
                items.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            }

            // The list is empty only when both address ranges are empty. An INSERT with no VALUES
            // would be invalid SQL, so that case returns early.
            if (items.Count == 0)
            {
                return;
            }

            var query = new System.Text.StringBuilder();
            query.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}) VALUES ", "axxAccessLevelItem", "AccessLevelId",
                "TimezoneId", "ReaderAddress");
            query.Append(string.Join(",", items));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        // Insert stub timezone with Id = 65535 (never timezone)
        private void insertNeverTimezone()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone",
                new System.Collections.Specialized.NameValueCollection() { { "Id", NEVER_NUMBER.ToString() } }));
            // The never timezone gets one schedule row with begin and end both at 00:00:00 and
            // Days set to 0.
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new System.Collections.Specialized.NameValueCollection()
            {
                { "TimezoneId", NEVER_NUMBER.ToString() },
                { "Begin", timeToString(new DateTime(1,1,1,0,0,0)) },
                { "End", timeToString(new DateTime(1,1,1,0,0,0)) },
                { "Days", "0" }
            }));
        }

        // Insert stub timezone with Id = 65534 (always timezone)
        private void insertAlwaysTimezone()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone",
                new System.Collections.Specialized.NameValueCollection() { { "Id", ALWAYS_NUMBER.ToString() } }));
            // The always timezone gets one schedule row from 00:00:00 to 23:59:59 with Days set to
            // 127.
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new System.Collections.Specialized.NameValueCollection()
            {
                { "TimezoneId", ALWAYS_NUMBER.ToString() },
                { "Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) },
                { "End", timeToString(new DateTime(1, 1, 1, 23, 59, 59)) },
                { "Days", "127" }
            }));
        }

        #endregion

        #region AccessLevel-related functions

        /// <summary>
        /// Computes a virtual reader address for a KONE floor: 100000 plus the group number times
        /// MIN_VIRTUAL_READER_NUMBER plus the floor id. For group 2 and floor 5 that is 100000 + 2
        /// * MIN_VIRTUAL_READER_NUMBER + 5. Both the everywhere level and per-level items use this,
        /// so their addresses agree.
        /// </summary>
        private int getFloorReaderAddress(int koneGroup, int floorId)
        {
            return 100000 + MIN_VIRTUAL_READER_NUMBER * koneGroup + floorId;
        }

        /// <summary>
        /// Same scheme as getFloorReaderAddress, but based at 200000 and using the call-type
        /// number, so call-type and floor addresses of one group use different bases.
        /// </summary>
        private int getCallTypeReaderAddress(int koneGroupNumber, int ctNumber)
        {
            return 200000 + MIN_VIRTUAL_READER_NUMBER * koneGroupNumber + ctNumber;
        }

        /// <summary>
        /// Creates the ALWAYS_NUMBER access level row, then adds its reader, call-type and floor
        /// items, all bound to the always timezone.
        /// </summary>
        private void insertEverywhereLevel()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel",
                new System.Collections.Specialized.NameValueCollection() { { "Id", ALWAYS_NUMBER.ToString() } }));
            insertEverywhereLevelReaders();
            insertEverywhereLevelCallTypes();
            insertEverywhereLevelFloors();
        }

        /// <summary>
        /// Adds one always-timezone item for every physical address 1..MAX_READER_ADDR, whether or
        /// not a reader is configured there, plus every virtual address.
        /// </summary>
        private void insertEverywhereLevelReaders()
        {
            var items = new List<string>();

            for (var i = 1; i <= MAX_READER_ADDR; i++)
            {
                var pinCode = 0;
                BaseReader reader;
                if ((reader = findReaderByAddress(i)) != null)
                {
                    // A configured reader's _pin parameter is copied into UsePinCard. Addresses
                    // with no reader found keep 0.
                    pinCode = (reader as Reader).Parameters.GetParamAsInt32("_pin");
                }

                items.Add(string.Format("({0},{1},{2},{3})", ALWAYS_NUMBER, ALWAYS_NUMBER, i, pinCode));
            }

            // Virtual addresses always get 0 for UsePinCard.
            for (var i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; i++)
            {
                items.Add(string.Format("({0},{1},{2},{3})", ALWAYS_NUMBER, ALWAYS_NUMBER, i, 0));
            }

            if (items.Count == 0)
            {
                return;
            }

            var query = new System.Text.StringBuilder();
            query.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem",
                "AccessLevelId", "TimezoneId", "ReaderAddress", "UsePinCard");
            query.Append(string.Join(",", items));
            query.Append(";");
            dbExecNonQuery(query.ToString());

        }

        /// <summary>
        /// Adds one item per KONE call type of the controller's configured group. With no group
        /// settings, no call-type items are written.
        /// </summary>
        private void insertEverywhereLevelCallTypes()
        {
            var groupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            // If there are no known KONE groups, than there are no known call types as well
            if (groupSettings == null)
            {
                return;
            }

            var items = new List<string>();

            foreach (var settingsItem in groupSettings["MELSANIA_KONE_GROUP_CT"])
            {
                var permissionKE = settingsItem.GetParamAsInt32("_lifts");
                // Clear download mode for each ct
                permissionKE = permissionKE.SetBit(30, false);
                // Set number of passenger for each ct
                var number = settingsItem.GetParamAsInt32("_number_passengers");
                // The passenger count is shifted left by eight and added to the value. With 3
                // passengers this adds 768, so a _lifts value of 5 becomes 773 if SetBit left it
                // at 5.
                permissionKE = permissionKE + (number << 8);
                // The group number comes from the first MELSANIA_KONE_GROUP entry and is combined
                // with the call type's own _number.
                var readerAddress = getCallTypeReaderAddress(groupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), settingsItem.GetParamAsInt32("_number"));

                items.Add(
                    string.Format("({0}, {1}, {2}, {3})",
                        ALWAYS_NUMBER, readerAddress, ALWAYS_NUMBER, permissionKE
                        ));
            }

            if (items.Count == 0)
            {
                return;
            }

            var query = new System.Text.StringBuilder();
            // The column list here orders ReaderAddress before TimezoneId, which matches the order
            // of the values formatted above; the reader insert uses a different order.
            query.Append(
                string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem",
                    "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
            query.Append(string.Join(",", items));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        /// <summary>
        /// Adds one item per floor of the configured KONE group, addressed through
        /// getFloorReaderAddress. With no group settings, no floor items are written.
        /// </summary>
        private void insertEverywhereLevelFloors()
        {
            var groupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            // If there are no known KONE groups, than there are no known floors as well
            if (groupSettings == null)
            {
                return;
            }

            var items = new List<string>();

            foreach (var settingsItem in groupSettings["MELSANIA_KONE_GROUP_FLOOR"])
            {
                var readerAddress = getFloorReaderAddress(groupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), settingsItem.GetParamAsInt32("_floor_id"));
                var permissionKE = 0;
                // Bit 0 takes the front-side-served flag and bit 1 the rear-side-served flag; no
                // other bits are set for the everywhere level.
                permissionKE = permissionKE.SetBit(0, settingsItem.GetParamAsBool("_front_side_served"));
                permissionKE = permissionKE.SetBit(1, settingsItem.GetParamAsBool("_rear_side_served"));

                items.Add(
                    string.Format("({0}, {1}, {2}, {3})",
                        ALWAYS_NUMBER, readerAddress, ALWAYS_NUMBER, permissionKE
                        ));
            }

            if (items.Count == 0)
            {
                return;
            }

            var query = new System.Text.StringBuilder();
            query.Append(
                string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem",
                    "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
            query.Append(string.Join(",", items));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        /// <summary>
        /// Clears person-to-level links and level items before the levels they reference.
        /// </summary>
        private void dbDeleteAllLevels()
        {
            dbFastClearTable("axxPerson2AccessLevel");
            dbFastClearTable("axxAccessLevelItem");
            dbFastClearTable("axxAccessLevel");
        }

        /// <summary>
        /// Removes a single level by deleting its items, then its person links, then the level row.
        /// </summary>
        private void dbDeleteLevel(int levelId)
        {
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "AccessLevelId", levelId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxPerson2AccessLevel", "AccessLevelId", levelId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevel", "Id", levelId));
        }

        /// <summary>
        /// Writes the level row, then its items, then the hash tag. If the cache has no hash for
        /// the level, nothing is written.
        /// </summary>
        private void dbInsertLevel(Level level)
        {
            int levelHashCode;
            if (!HashCodesCache.Get().GetHashCodeForLevel(level, out levelHashCode))
            {
                Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                return;
            }
            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxAccessLevel", "Id", level.Number));

            dbInsertAccessLevelItems(level);

            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxAccessLevel", "tag", levelHashCode, "Id", level.Number));
        }

        /// <summary>
        /// Replaces only the level's items and refreshes its tag. The level row and the person
        /// links stay, so persons keep their assignment. A missing hash leaves everything
        /// unchanged.
        /// </summary>
        private void dbUpdateLevel(Level level)
        {
            int levelHashCode;
            if (!HashCodesCache.Get().GetHashCodeForLevel(level, out levelHashCode))
            {
                Program.Log.InfoFormat("Failed to update access level. Level: {0}", level.Number);
                return;
            }
            // The old items must be deleted before dbInsertAccessLevelItems runs, or stale and new
            // items would both remain.
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "AccessLevelId", level.Number));

            dbInsertAccessLevelItems(level);

            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxAccessLevel", "tag", levelHashCode, "Id", level.Number));
        }

        /// <summary>
        /// Writes one item per access point whose timezone resolves through getDbTimezoneId. Plain
        /// and virtual readers are matched against the known reader objects. KONE call types and
        /// floors are matched by SourceId against the stored group settings. An access point with
        /// an unknown type, an unresolved timezone or no match writes nothing.
        /// </summary>
        private void dbInsertAccessLevelItems(Level level)
        {
            var reders = new List<BaseChild>(findAllReaders());
            reders.AddRange(findAllVirtualReaders());
            var koneCts = findAllKoneCTs();
            var koneFloors = findAllKoneFloors();
            foreach (var ap in level.AccessPoints)
            {
                var dbTimezoneId = 0;
                // An access point with a timezone that is neither a special one nor known to
                // SprParser is skipped silently.
                if (getDbTimezoneId(ap.TimeZone, out dbTimezoneId))
                {
                    if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
                    {
                        // A reader matches only when both its IntellectType and IntellectId equal
                        // the access point's, so a plain reader and a virtual reader with the same
                        // id stay apart.
                        var reader = reders.Find(r => { return r.IntellectType == ap.Type && r.IntellectId == ap.Id; });
                        if (reader != null)
                        {
                            // The item stores the reader's Number as its address, its _pin
                            // parameter as UsePinCard, and the arm and disarm flags as 1 or 0.
                            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                                "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone",
                                level.Number, reader.Number, dbTimezoneId, reader.Parameters.GetParamAsInt32("_pin"),
                                ap.Arm ? 1 : 0, ap.Disarm ? 1 : 0));
                        }
                    }
                    // Kone call type
                    else if (ap.Type == "MELSANIA_KONE_GROUP_CT")
                    {
                        // A null or empty group name means no KONE group is set up, so call-type
                        // access points are skipped.
                        var koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (!string.IsNullOrEmpty(koneGroup))
                        {
                            var groupSettings = Storage.Inst.GetKoneGroupSettings(koneGroup);
                            if (groupSettings != null && groupSettings.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                            {
                                // Only the first call type with a matching SourceId is used; the
                                // group number always comes from the first MELSANIA_KONE_GROUP
                                // entry.
                                var msg = groupSettings["MELSANIA_KONE_GROUP_CT"].Find(c1 => { return c1.SourceId == ap.Id; });
                                if (msg != null)
                                {
                                    var permissionKE = msg.GetParamAsInt32("_lifts");
                                    // Unlike the everywhere level, which always clears bit 30,
                                    // here bit 30 is set whenever the access point is not marked
                                    // NotDownload.
                                    permissionKE = permissionKE.SetBit(30, !ap.NotDownload);

                                    // Add number of passengers
                                    var number = msg.GetParamAsInt32("_number_passengers");
                                    // For example, 4 passengers add 4 << 8 = 1024 to the value.
                                    permissionKE = permissionKE + (number << 8);

                                    // The address is derived the same way as in
                                    // insertEverywhereLevelCallTypes, so the per-level item and
                                    // the everywhere item for a call type share an address.
                                    var readerAddress = getCallTypeReaderAddress(groupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), msg.GetParamAsInt32("_number"));

                                    dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                                        "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe",
                                        level.Number, readerAddress, dbTimezoneId, permissionKE));
                                }
                            }
                        }
                    }
                    // Kone floor
                    else if (ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
                    {
                        var koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (!string.IsNullOrEmpty(koneGroup))
                        {
                            var groupSettings = Storage.Inst.GetKoneGroupSettings(koneGroup);
                            if (groupSettings != null && groupSettings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                            {
                                // The first floor entry with a matching SourceId is used.
                                var msg = groupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(c1 => { return c1.SourceId == ap.Id; });
                                if (msg != null)
                                {
                                    var readerAddress = getFloorReaderAddress(groupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), msg.GetParamAsInt32("_floor_id"));
                                    var permissionKE = 0;
                                    permissionKE = permissionKE.SetBit(0, msg.GetParamAsBool("_front_side_served"));
                                    permissionKE = permissionKE.SetBit(1, msg.GetParamAsBool("_rear_side_served"));

                                    // Arm alone clears bit 1 and Disarm alone clears bit 0. When
                                    // both or neither are set, the two side flags from settings
                                    // stay as they are.
                                    if (!ap.Arm && ap.Disarm)
                                    {
                                        permissionKE = permissionKE.SetBit(0, false);
                                    }

                                    if (ap.Arm && !ap.Disarm)
                                    {
                                        permissionKE = permissionKE.SetBit(1, false);
                                    }

                                    // Floors use bit 29 for the NotDownload flag, while call types
                                    // use bit 30.
                                    permissionKE = permissionKE.SetBit(29, !ap.NotDownload);

                                    dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                                        "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe",
                                        level.Number, readerAddress, dbTimezoneId, permissionKE));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps an operator timezone id to the id stored in the database. Never and Always map to
        /// the reserved numbers, and a known id maps to itself. Any other id yields -1 and false,
        /// and callers then skip the item.
        /// </summary>
        private bool getDbTimezoneId(int timezoneId, out int dbTimezoneId)
        {
            switch (timezoneId)
            {
                case (int)TimezoneType.Never:
                    dbTimezoneId = NEVER_NUMBER;
                    return true;

                case (int)TimezoneType.Always:
                    dbTimezoneId = ALWAYS_NUMBER;
                    return true;
            }

            // Known means present in SprParser's current timezone table, the same table
            // dbSyncTimezoneIds uses to decide which timezones exist in the database.
            if (!SprParser.Get().IntellectTimeZones.ContainsKey(timezoneId))
            {
                dbTimezoneId = -1;
                return false;
            }

            dbTimezoneId = timezoneId;
            return true;
        }

        #endregion

        #region User-related functions

        /// <summary>
        /// Clears cards and level links before the person rows they reference.
        /// </summary>
        private void dbDeleteAllPersons()
        {
            dbFastClearTable("kdCards");
            dbFastClearTable("axxPerson2AccessLevel");
            dbFastClearTable("axxPerson");
        }

        /// <summary>
        /// Deletes in batches of at most deleteRowsPerRequest rows and stops once a batch removes
        /// fewer. With 120000 rows and the default of 50000, three requests remove 50000, 50000 and
        /// 20000. With exactly 100000 rows, a third request removes 0 and ends the loop.
        /// </summary>
        private void dbFastClearTable(string tableName, int deleteRowsPerRequest = 50000)
        {
            var cmd = string.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
            int rows;
            do
            {
                rows = dbExecNonQuery(cmd);
            }
            while (rows == deleteRowsPerRequest);
        }

        /// <summary>
        /// Writes a person row, then one card row per card, then one link row per level that
        /// resolves through getDbLevelId. Blocked users and users whose Id is not an integer are
        /// not written.
        /// </summary>
        private void dbInsertPerson(User user)
        {
            if (user.IsBlocked)
            {
                return;
            }

            int personId;
            // The parsed value only checks the Id; the original string is what gets formatted into
            // the SQL.
            if (!int.TryParse(user.Id, out personId))
            {
                Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user.Id);
                return;
            }

            // A numeric PIN from the user is kept; otherwise a random one is generated for each
            // insert.
            var pinCode = getPinCode(user);
            dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                "axxPerson", "Id", "Begin", "End", "PinCode",
                user.Id, dateTimeToString(user.Begin), dateTimeToString(user.Expired), pinCode));

            // checkCard accepts every card, so each card gets a row.
            foreach (var card in user.Cards)
            {
                if (checkCard(card))
                {
                    dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES ({4},{5},{6})",
                        "kdCards", "cardPrx", "cardNum", "PersonId",
                        card.Facility, card.Code, user.Id));
                }
            }

            foreach (var levelInfo in user.Levels)
            {
                var dbLevelId = 0;
                // Levels that are neither special nor known to SprParser are skipped, but the log
                // line below still lists them.
                if (getDbLevelId(levelInfo.Id, out dbLevelId))
                {
                    // Temporary assignments carry their own Begin and End. A null bound becomes
                    // SQL NULL through dateTimeToString.
                    if (levelInfo.Temporary)
                    {
                        dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                            "axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End",
                            dbLevelId, user.Id, dateTimeToString(levelInfo.Begin),
                            dateTimeToString(levelInfo.End)));
                    }
                    else
                    {
                        dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2}) VALUES ({3},{4})",
                            "axxPerson2AccessLevel", "AccessLevelId", "PersonId",
                            dbLevelId, user.Id));
                    }
                }
            }

            Program.Log.InfoFormat("User {0} was inserted to controller with levels: {1}", user.Id, string.Join(",", user.Levels.Select(li => li.Id)));
        }

        /// <summary>
        /// Returns the user's PIN if it parses as a long; otherwise returns a random value from
        /// generateLongRandom between 1000000000 and 2147483647.
        /// </summary>
        private long getPinCode(User user)
        {
            long pinCode;
            if (long.TryParse(user.PinCode, out pinCode))
            {
                return pinCode;
            }
            return generateLongRandom(1000000000, 2147483647);
        }

        /// <summary>
        /// Draws eight bytes from the cryptographic generator, reads them as an Int64, and takes
        /// the remainder modulo max - min. The absolute value plus min gives a result from min up
        /// to max - 1.
        /// </summary>
        private long generateLongRandom(long min, long max)
        {
            byte[] buf = new byte[8];
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(buf);
            }
            // For example, a raw value of 5000000000 with the range above gives 5000000000 %
            // 1147483647 = 410065412, and adding 1000000000 gives 1410065412. A negative raw value
            // yields a negative remainder that Math.Abs turns positive.
            return Math.Abs((BitConverter.ToInt64(buf, 0) % (max - min))) + min;
        }

        /// <summary>
        /// The same mapping as getDbTimezoneId, applied to access-level ids and checked against
        /// SprParser's level table.
        /// </summary>
        private bool getDbLevelId(int levelId, out int dbLevelId)
        {
            switch (levelId)
            {
                case (int)LevelType.Never:
                    dbLevelId = NEVER_NUMBER;
                    return true;

                case (int)LevelType.Always:
                    dbLevelId = ALWAYS_NUMBER;
                    return true;
            }

            if (!SprParser.Get().IntellectLevels.ContainsKey(levelId))
            {
                dbLevelId = -1;
                return false;
            }

            dbLevelId = levelId;
            return true;
        }

        /// <summary>
        /// Card rows are deleted by facility and code before the Id check, so a user with a
        /// non-integer Id still loses its cards.
        /// </summary>
        private void dbDeletePerson(User user)
        {
            foreach (var card in user.Cards)
            {
                if (checkCard(card))
                {
                    dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1}={2} AND {3}={4}",
                        "kdCards", "cardPrx", card.Facility, "cardNum", card.Code));
                }
            }

            int personId;
            if (!int.TryParse(user.Id, out personId))
            {
                Program.Log.InfoFormat("Failed to delete person from DB. Cannot convert personId. PersonId: {0}", user.Id);
                return;
            }

            // Removes any remaining cards of the person, then the level links, then the person
            // row.
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1}={2}", "kdCards", "PersonId", personId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1}={2}", "axxPerson2AccessLevel", "PersonId", personId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1}={2}", "axxPerson", "Id", personId));

            Program.Log.InfoFormat("User {0} was deleted from controller.", user.Id);
        }

        #endregion

        #region Holiday-related functions

        /// <summary>
        /// Replaces the whole holiday table. Dates earlier than one day before now are dropped. If
        /// now is noon, a holiday stamped midnight yesterday is skipped, while today's midnight is
        /// kept.
        /// </summary>
        private void dbUpdateHolidays(List<DateTime> holidays)
        {
            dbDeleteHolidays();
            foreach (var dt in holidays)
            {
                if (dt < DateTime.Now.AddDays(-1))
                {
                    continue;
                }
                dbExecNonQuery(SqlQueryBuilder.INSERT("axxHoliday",
                    new System.Collections.Specialized.NameValueCollection { { "Day", dateTimeToString(dt) } }));
            }
        }

        private void dbDeleteHolidays()
        {
            dbExecNonQuery(string.Format("DELETE FROM {0}", "axxHoliday"));
        }

        #endregion

        /// <summary>
        /// Every statement in this file goes through here. It logs the SQL at debug level and
        /// returns the affected-row count that dbFastClearTable relies on.
        /// </summary>
        private int dbExecNonQuery(string query)
        {
            Program.Log.DebugFormat("SQL: {0}", query);
            var cmd = _dbConnection.CreateCommand();
            cmd.CommandText = query;
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns true for every card, so the insert and delete loops handle all of a user's
        /// cards.
        /// </summary>
        private bool checkCard(User.Card c)
        {
            // Here you can add some checks if need to exclude some cards
            return true;
        }

        /// <summary>
        /// A missing value becomes the unquoted SQL keyword NULL; otherwise it returns a quoted
        /// string with a four-digit year, then two-digit month, day, hour, minute and second.
        /// </summary>
        private string dateTimeToString(DateTime? dt)
        {
            if (!dt.HasValue)
            {
                return "NULL";
            }

            return string.Format("'{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}'",
                dt.Value.Year, dt.Value.Month, dt.Value.Day, dt.Value.Hour, dt.Value.Minute, dt.Value.Second);
        }

        /// <summary>
        /// Returns a quoted, zero-padded time, for example '23:59:59' for the end of the always
        /// timezone; the date part is ignored.
        /// </summary>
        private string timeToString(DateTime dt) {
            return string.Format("'{0:00}:{1:00}:{2:00}'", dt.Hour, dt.Minute, dt.Second);
        }

        #endregion

        #region Synchronization functions

        /// <summary>
        /// Brings the controller's timezones in line with SprParser. It ensures the two stub
        /// timezones exist, deletes stored ids that are no longer configured, rewrites those whose
        /// tag differs from the current hash, and inserts the missing ones. With stored {3, 5} and
        /// configured {5, 7}, 3 is deleted, 5 is compared and 7 is inserted.
        /// </summary>
        private void dbSyncTimezoneIds()
        {
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
            {
                return;
            }

            // Called before any database work in the sync; the early return above skips it too.
            delayDissconnection();

            // Read all timezones currently in the controller
            var dbTzs = dbReadIds("axxTimezone");
            // The stub ids are removed from the stored map so the delete step below cannot treat
            // them as stale. A missing stub is created here instead.
            if (dbTzs.ContainsKey(ALWAYS_NUMBER))
            {
                // Remove the always-timezone from database view so we won't delete it
                dbTzs.Remove(ALWAYS_NUMBER);
            }
            else
            {
                insertAlwaysTimezone();
            }

            if (dbTzs.ContainsKey(NEVER_NUMBER))
            {
                // Remove the never-timezone too (See above)
                dbTzs.Remove(NEVER_NUMBER);
            }
            else
            {
                insertNeverTimezone();
            }

            // The configured timezones are copied once into a dictionary and a set of ids, which
            // the three steps below work from.
            var updatedTzs = SprParser.Get().IntellectTimeZones.ToDictionary(entry => entry.Key, entry => entry.Value);
            var updatedTzIds = new HashSet<int>(updatedTzs.Select(tz => tz.Key));

            // Computes stored ids minus configured ids; each of these is removed with all rows
            // that reference it.
            var tzsToDelete = new HashSet<int>(dbTzs.Keys);
            tzsToDelete.ExceptWith(updatedTzIds); // (tzs to delete) = (timezones at controller) \ (updated timezones)
            foreach (var id in tzsToDelete)
            {
                dbDeleteTimezone(id);
            }

            // Update existing timezones
            foreach (var id in updatedTzIds.Intersect(dbTzs.Keys))
            {
                // The stored tag comes from dbReadIds, where a NULL or non-numeric tag reads as 0.
                var dbHash = dbTzs[id];
                int tzHashCode;
                // A timezone that has no hash any more is skipped and left untouched for this
                // pass.
                if (!HashCodesCache.Get().GetHashCodeForTimezone(updatedTzs[id], out tzHashCode))
                {
                    Program.Log.WarnFormat("Operator removed timezone during synchronization. Timezone: {0}", id);
                    continue;
                }

                // Only a differing hash causes a rewrite, so unchanged timezones cost no writes.
                if (dbHash != tzHashCode)
                {
                    dbUpdateTimezone(SprParser.Get().IntellectTimeZones[id]);
                    Program.Log.DebugFormat("Timezone {0} was updated", id);
                }
            }

            // Insert missing timezones
            updatedTzIds.ExceptWith(dbTzs.Keys);
            // By now updatedTzIds holds only configured ids that are not stored. TryGetValue skips
            // any id that has left SprParser's table since the copy was taken.
            foreach (var id in updatedTzIds) {
                Timezone tz;
                if (SprParser.Get().IntellectTimeZones.TryGetValue(id, out tz)) {
                    dbInsertTimezone(tz);
                }
            }
        }
		#endregion
    }
}
