/*
 * Mirrors the access configuration into the controller's MySQL tables: timezones, access levels
 * with their reader and KONE lift items, persons with their cards and level links, and holidays.
 * dbSyncTimezoneIds and dbSyncLevelIds compare SprParser's current data with what dbReadIds
 * returns from the controller tables. They delete rows that are gone, rewrite changed rows and
 * insert new ones. A change is detected by comparing the stored tag column with a HashCodesCache
 * hash. Every statement is built as a string and sent through dbExecNonQuery, and several methods
 * batch their statements with ";" into one call. The ids -1 and -2 map to the ALWAYS_NUMBER and
 * NEVER_NUMBER rows, which the sync methods create when they are missing and never delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region levels

        /// <summary>
        /// Fills the ALWAYS_NUMBER level with one item per floor of the configured KONE group,
        /// using ALWAYS_NUMBER as the timezone. All rows go into a single multi-row INSERT. Nothing
        /// is written when the group settings are null or the group has no floors.
        /// </summary>
        private void insertEverywhereLevelFloors()
        {
            Dictionary<string, List<DRAREREX.Misc.Msg>> everywhereLevel =
                MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (everywhereLevel == null)
                return;

            List<string> values = new List<string>();
            foreach (DRAREREX.Misc.Msg floor in everywhereLevel["MELSANIA_KONE_GROUP_FLOOR"])
            {
                // The address comes from the group's number (the first MELSANIA_KONE_GROUP entry)
                // together with the floor id.
                int address =
                    getFloorReaderAddress(everywhereLevel["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), floor.GetParamAsInt32("_floor_id"));
                int permissions = 0;
                // Bit 0 of the permission value carries the front side and bit 1 the rear side.
                // Access points in dbInsertAccessLevelItems use the same layout.
                permissions = JaldeRen.BitUtils.SetBit(permissions, 0, floor.GetParamAsBool("_front_side_served"));
                permissions = JaldeRen.BitUtils.SetBit(permissions, 1, floor.GetParamAsBool("_rear_side_served"));
                values.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, address, ALWAYS_NUMBER, permissions));
            }
            if (values.Count == 0)
                return;
            StringBuilder query = new StringBuilder();

            query.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "ReaderAddress",
                "TimezoneId", "PermissionKe"));
            query.Append(string.Join(",", values));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        /// <summary>
        /// Rows keyed by AccessLevelId are removed before the axxAccessLevel rows they point at.
        /// Each table is emptied in chunks by dbFastClearTable.
        /// </summary>
        private void dbDeleteAllLevels()
        {
            dbFastClearTable("axxPerson2AccessLevel");
            dbFastClearTable("axxAccessLevelItem");
            dbFastClearTable("axxAccessLevel");
        }

        /// <summary>
        /// Uses the same child-first order as dbDeleteAllLevels, but only for the one level id.
        /// </summary>
        private void dbDeleteLevel(int levelId)
        {
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "AccessLevelId", levelId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxPerson2AccessLevel", "AccessLevelId", levelId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevel", "Id", levelId));
        }

        /// <summary>
        /// The hash is fetched first, so a level whose hash cannot be obtained leaves no row
        /// behind. The tag is written last, after the items. The next dbSyncLevelIds compares this
        /// stored tag to decide whether the level changed.
        /// </summary>
        private void dbInsertLevel(MelsaNia.MelsaNiaRun.UsersStorage.Level level)
        {
            int levelHash;
            if (!HashCodesCache.Get().GetHashCodeForLevel(level, out levelHash))
            {
                Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                return;
            }
            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxAccessLevel", "Id", level.Number));
            dbInsertAccessLevelItems(level);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxAccessLevel", "tag", levelHash, "Id", level.Number));
        }

        /// <summary>
        /// Only the items are replaced. The axxAccessLevel row keeps its Id, and just its tag is
        /// rewritten to the new hash, so links in axxPerson2AccessLevel survive an update.
        /// </summary>
        private void dbUpdateLevel(MelsaNia.MelsaNiaRun.UsersStorage.Level level)
        {
            int levelHash;
            if (!HashCodesCache.Get().GetHashCodeForLevel(level, out levelHash))
            {
                Program.Log.InfoFormat("Failed to update access level. Level: {0}", level.Number);
                return;
            }
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "AccessLevelId", level.Number));
            dbInsertAccessLevelItems(level);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxAccessLevel", "tag", levelHash, "Id", level.Number));
        }

        /// <summary>
        /// Writes one axxAccessLevelItem row per access point that can be resolved. An access point
        /// is skipped without error when its timezone is unknown, its reader or KONE entry cannot
        /// be found, its type is not one of the four handled types, or no KONE group is configured.
        /// </summary>
        private void dbInsertAccessLevelItems(MelsaNia.MelsaNiaRun.UsersStorage.Level level)
        {
            List<BaseChild> readers = new List<BaseChild>(findAllReaders());
            readers.AddRange(findAllVirtualReaders());
            findAllKoneCTs();
            findAllKoneFloors();
            foreach (MelsaNia.MelsaNiaRun.UsersStorage.Level.AccessPoint ap in level.AccessPoints)
            {
                int timezone;
                // Access point timezones are mapped through getDbTimezoneId, so -1 and -2 become
                // the ALWAYS and NEVER rows.
                if (!getDbTimezoneId(ap.TimeZone, out timezone))
                    continue;
                if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
                {
                    // A reader matches on both IntellectType and IntellectId. The row stores the
                    // reader's Number as ReaderAddress, not the access point id.
                    BaseChild reader = readers.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                    if (reader == null)
                        continue;

                    // UsePinCard is copied from the reader's _pin parameter. The arm and disarm
                    // flags are stored as 1 or 0.
                    dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                         "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", "PermmisionToArmZone",
                         "PermmisionToDisarmZone", level.Number, reader.Number, timezone, reader.Parameters.GetParamAsInt32("_pin"),
                         ap.Arm ? 1 : 0, ap.Disarm ? 1 : 0));

                    continue;
                }
                if (ap.Type != "MELSANIA_KONE_GROUP_CT" && ap.Type != "MELSANIA_KONE_GROUP_FLOOR")
                    continue;
                // The group name is read again for each KONE access point. An empty name skips the
                // point instead of stopping the whole level.
                string koneGroupName = _dataHolder.Params.Value.GetParam("_kone_group");
                if (string.IsNullOrEmpty(koneGroupName))
                    continue;
                Dictionary<string, List<DRAREREX.Misc.Msg>> koneGroup = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(koneGroupName);

                if (koneGroup == null)
                    continue;

                if (ap.Type == "MELSANIA_KONE_GROUP_CT")
                {
                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                        continue;
                    DRAREREX.Misc.Msg ct = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(c => c.SourceId == ap.Id);
                    if (ct == null)
                        continue;
                    int lifts = ct.GetParamAsInt32("_lifts");
                    // The packed value keeps the lift bits from _lifts, puts the download flag in
                    // bit 30 and adds the passenger count shifted left by 8. For example, 3
                    // passengers add 3 << 8 = 768. The count is added, not OR-ed, so it relies on
                    // bits 8 and up of _lifts being clear.
                    lifts = JaldeRen.BitUtils.SetBit(lifts, 30, !ap.NotDownload);
                    int passingers = ct.GetParamAsInt32("_number_passengers");
                    lifts += passingers << 8;
                    int address =
                        getCallTypeReaderAddress(koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                        ct.GetParamAsInt32("_number"));
                    dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                        "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe",
                        level.Number, address, timezone, lifts));

                }
                else if (ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
                {
                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                        continue;
                    DRAREREX.Misc.Msg floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(c => c.SourceId == ap.Id);
                    if (floor == null)
                        continue;
                    int address =
                        getFloorReaderAddress(koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                        floor.GetParamAsInt32("_floor_id"));
                    int permissions = 0;
                    permissions = JaldeRen.BitUtils.SetBit(permissions, 0, floor.GetParamAsBool("_front_side_served"));
                    permissions = JaldeRen.BitUtils.SetBit(permissions, 1, floor.GetParamAsBool("_rear_side_served"));
                    // Bit 0 (front) and bit 1 (rear) start from what the floor serves. Disarm
                    // without Arm clears the front bit, and Arm without Disarm clears the rear
                    // bit. When both flags or neither are set, both served sides stay. Bit 29
                    // carries the download flag.
                    if (!ap.Arm && ap.Disarm)
                        permissions = JaldeRen.BitUtils.SetBit(permissions, 0, false);
                    if (ap.Arm && !ap.Disarm)
                        permissions = JaldeRen.BitUtils.SetBit(permissions, 1, false);
                    permissions = JaldeRen.BitUtils.SetBit(permissions, 29, !ap.NotDownload);
                    dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                        "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe",
                        level.Number, address, timezone, permissions));
                }
            }
        }

        /// <summary>
        /// Maps -2 to NEVER_NUMBER and -1 to ALWAYS_NUMBER. Any other id is passed through
        /// unchanged, but only if SprParser knows it. Otherwise the out value is -1 and the result
        /// is false, which callers treat as "skip".
        /// </summary>
        private bool getDbTimezoneId(int timezoneId, out int dbTimezoneId)
        {
            switch (timezoneId)
            {
                case -2:
                    dbTimezoneId = NEVER_NUMBER;
                    return true;
                case -1:
                    dbTimezoneId = ALWAYS_NUMBER;
                    return true;
            }

            if (!MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().IntellectTimeZones.ContainsKey(timezoneId))
            {
                dbTimezoneId = -1;
                return false;
            }
            dbTimezoneId = timezoneId;
            return true;
        }


        #endregion

        #region persons

        /// <summary>
        /// Empties the card and link tables before axxPerson, in the same child-first order used
        /// for levels.
        /// </summary>
        private void dbDeleteAllPersons()
        {
            dbFastClearTable("kdCards");
            dbFastClearTable("axxPerson2AccessLevel");
            dbFastClearTable("axxPerson");
        }

        /// <summary>
        /// MySQL's DELETE ... LIMIT removes at most deleteRowsPerRequest rows per statement. The
        /// loop repeats while a full chunk was deleted. With 120000 rows and the default 50000, the
        /// counts are 50000, 50000 and 20000, and the loop stops. With exactly 100000 rows, one
        /// extra statement returns 0.
        /// </summary>
        private void dbFastClearTable(string tableName, int deleteRowsPerRequest = 50000)
        {
            string query = string.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
            int rowsAffected;
            do
            {
                rowsAffected = dbExecNonQuery(query);
            } while (rowsAffected == deleteRowsPerRequest);
        }

        /// <summary>
        /// Returns false only when the user id is not an integer. A blocked user returns true
        /// without writing anything, so callers see it as handled. The person row, its card rows
        /// and its level links are joined with ";" and sent in a single dbExecNonQuery call.
        /// </summary>
        private bool dbInsertPerson(MelsaNia.MelsaNiaRun.UsersStorage.User user)
        {
            if (user.IsBlocked)
                return true;
            int personId;
            if (!Int32.TryParse(user.Id, out personId))
            {
                Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user.Id);
                return false;
            }
            // A pin that does not parse as a long is replaced with a random one, so every inserted
            // person has a pin.
            long pinCode = getPinCode(user);
            List<string> queries = new List<string>();
            queries.Add(string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                "axxPerson", "Id", "Begin", "End", "PinCode", personId, dateTimeToString(user.Begin), dateTimeToString(user.Expired), pinCode));
            foreach (MelsaNia.MelsaNiaRun.UsersStorage.User.Card card in user.Cards)
            {
                if (checkCard(card))
                {
                    queries.Add(
                        string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES ({4},{5},{6})", "kdCards",
                        "cardPrx", "cardNum", "PersonId", card.Facility, card.Code, personId));
                }
            }
            foreach (MelsaNia.MelsaNiaRun.UsersStorage.User.LevelInfo li in user.Levels)
            {
                int dbLevelId;
                // Level ids go through getDbLevelId. A level unknown to SprParser is left out,
                // while the person is still inserted.
                if (!getDbLevelId(li.Id, out dbLevelId))
                    continue;
                // Temporary links carry Begin and End. dateTimeToString writes NULL for a missing
                // date.
                if (li.Temporary)
                {
                    queries.Add(
                        string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                        "axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End",
                        dbLevelId, personId, dateTimeToString(li.Begin), dateTimeToString(li.End)));
                }
                else
                {
                    queries.Add(
                        string.Format("INSERT INTO {0} ({1},{2}) VALUES ({3},{4})",
                        "axxPerson2AccessLevel", "AccessLevelId", "PersonId",
                        dbLevelId, personId));
                }
            }
            dbExecNonQuery(string.Join(";", queries.ToArray()));
            Program.Log.DebugFormat("User {0} was inserted to controller with levels: {1}",
                user.Id, string.Join(",", user.Levels.Select(li => li.Id)));
            return true;
        }

        /// <summary>
        /// Parses the user's PinCode. If that fails, it draws a random value from
        /// generateLongRandom with the bounds 1000000000 and 2147483647, which keeps the result
        /// inside the int range.
        /// </summary>
        private long getPinCode(MelsaNia.MelsaNiaRun.UsersStorage.User user)
        {
            long pinCode;
            if (long.TryParse(user.PinCode, out pinCode))
                return pinCode;
            return generateLongRandom(1000000000, 2147483647);
        }

        /// <summary>
        /// Takes 8 bytes from the cryptographic generator as an Int64, then reduces them modulo
        /// (max - min). The absolute value of that remainder plus min lies in min to max - 1. With
        /// the pin bounds, that is 1000000000 to 2147483646.
        /// </summary>
        private long generateLongRandom(long min, long max)
        {
            byte[] buf = new byte[8];
            using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                rng.GetBytes(buf);
            return (Math.Abs(BitConverter.ToInt64(buf, 0) % (max - min)) + min);
        }

        /// <summary>
        /// Same mapping as getDbTimezoneId, but it checks SprParser's IntellectLevels instead of
        /// its timezones.
        /// </summary>
        private bool getDbLevelId(int levelId, out int dbLevelId)
        {
            switch (levelId)
            {
                case -2:
                    dbLevelId = NEVER_NUMBER;
                    return true;
                case -1:
                    dbLevelId = ALWAYS_NUMBER;
                    return true;
            }

            if (!MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().IntellectLevels.ContainsKey(levelId))
            {
                dbLevelId = -1;
                return false;
            }
            dbLevelId = levelId;
            return true;
        }

        /// <summary>
        /// Card rows are first removed by prefix and number, whatever PersonId they carry. Then
        /// every remaining card of this person is removed, then the level links, and last the
        /// person row. All of these are sent as one batch. A non-integer id logs a message and
        /// writes nothing.
        /// </summary>
        private void dbDeletePerson(MelsaNia.MelsaNiaRun.UsersStorage.User user)
        {
            int personId;
            if (!Int32.TryParse(user.Id, out personId))
            {
                Program.Log.InfoFormat("Failed to delete person from DB. Cannot convert personId. PersonId: {0}", user.Id);
                return;
            }
            List<string> queries = new List<string>();
            foreach (MelsaNia.MelsaNiaRun.UsersStorage.User.Card card in user.Cards)
            {
                if (checkCard(card))
                {
                    queries.Add(
                        string.Format("DELETE FROM {0} WHERE {1}={2} AND {3}={4}", "kdCards",
                        "cardPrx", card.Facility, "cardNum", card.Code));
                }
            }
            queries.Add(string.Format("DELETE FROM {0} WHERE {1}={2}", "kdCards", "PersonId", personId));
            queries.Add(string.Format("DELETE FROM {0} WHERE {1}={2}", "axxPerson2AccessLevel", "PersonId", personId));
            queries.Add(string.Format("DELETE FROM {0} WHERE {1}={2}", "axxPerson", "Id", personId));
            dbExecNonQuery(string.Join(";", queries.ToArray()));
            Program.Log.DebugFormat("User {0} was deleted from controller.", user.Id);
        }

        #endregion

        #region holidays

        /// <summary>
        /// Replaces every holiday row. Days older than one day before the current moment are not
        /// inserted. For example, a run at 08:00 skips a holiday stored at midnight of the previous
        /// day, because midnight is earlier than 08:00 a day ago.
        /// </summary>
        private void dbUpdateHolidays(List<DateTime> holidays)
        {
            dbDeleteHolidays();
            foreach (DateTime day in holidays)
            {
                if (day < DateTime.Now.AddDays(-1))
                    continue;
                dbExecNonQuery(SqlQueryBuilder.INSERT("axxHoliday",
                    new System.Collections.Specialized.NameValueCollection {
                        { "Day", dateTimeToString(day) }
                    })
                );
            }
        }

        private void dbDeleteHolidays()
        {
            dbExecNonQuery(string.Format("DELETE FROM {0}", "axxHoliday"));
        }

        #endregion

        /// <summary>
        /// Logs the SQL, runs it on _dbConnection and returns the affected-row count.
        /// dbFastClearTable's loop depends on that count. Callers that join statements with ";"
        /// rely on the connection accepting several statements in one command.
        /// </summary>
        private int dbExecNonQuery(string query)
        {
            Program.Log.DebugFormat("SQL: {0}", query);
            MySql.Data.MySqlClient.MySqlCommand cmd = _dbConnection.CreateCommand();
            cmd.CommandText = query;
            return cmd.ExecuteNonQuery();
        }

        #region misc

        private bool checkCard(MelsaNia.MelsaNiaRun.UsersStorage.User.Card c)
        {
            return true;
        }

        /// <summary>
        /// Produces a quoted 'yyyy-MM-dd HH:mm:ss' literal, or the unquoted keyword NULL, so the
        /// result can be placed directly into a VALUES list.
        /// </summary>
        private string dateTimeToString(DateTime? dt)
        {
            return dt != null
                ? string.Format("'{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}'",
                    dt.Value.Year, dt.Value.Month, dt.Value.Day, dt.Value.Hour, dt.Value.Minute, dt.Value.Second)
                : "NULL";
        }

        /// <summary>
        /// Produces a quoted 'HH:mm:ss' literal with no date part.
        /// </summary>
        private string timeToString(DateTime dt)
        {
            return string.Format("'{0:00}:{1:00}:{2:00}'", dt.Hour, dt.Minute, dt.Second);
        }

        #endregion

        #region synchronize spr

        /// <summary>
        /// Does nothing when _disable_level_sync is set, so one flag stops both timezone and level
        /// sync. The ALWAYS and NEVER ids are inserted if absent and then taken out of the
        /// comparison, so they are never deleted or updated. For example, with database ids {1,2,3}
        /// and parsed ids {2,3,4}, timezone 1 is deleted, 2 and 3 have their hashes compared, and 4
        /// is inserted.
        /// </summary>
        private void dbSyncTimezoneIds()
        {
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
                return;

            delayDissconnection(0, true);
            Dictionary<int, int> dbTimezones = dbReadIds("axxTimezone");
            if (dbTimezones.ContainsKey(ALWAYS_NUMBER))
                dbTimezones.Remove(ALWAYS_NUMBER);
            else
                insertAlwaysTimezone();

            if (dbTimezones.ContainsKey(NEVER_NUMBER))
                dbTimezones.Remove(NEVER_NUMBER);
            else
                insertNeverTimezone();

            // A snapshot copy of the parsed timezones is used to compute the three id sets. Later
            // lookups go back to the live SprParser data.
            Dictionary<int, MelsaNia.MelsaNiaRun.UsersStorage.Timezone> parsedTimezones = MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().IntellectTimeZones.ToDictionary(
                entry => entry.Key, entry => entry.Value);
            HashSet<int> parsedTimezoneIds = new HashSet<int>(parsedTimezones.Select(tz => tz.Key));

            HashSet<int> deleteTimezoneIds = new HashSet<int>(dbTimezones.Keys);
            deleteTimezoneIds.ExceptWith(parsedTimezoneIds);
            foreach (int id in deleteTimezoneIds)
            {
                dbDeleteTimezone(id);
            }
            foreach (int tzId in parsedTimezoneIds.Intersect(dbTimezones.Keys))
            {
                int oldTzHash = dbTimezones[tzId];
                int newTzHash;
                // If the hash cannot be computed, the timezone is left as it is in the database
                // for this run.
                if (!HashCodesCache.Get().GetHashCodeForTimezone(parsedTimezones[tzId], out newTzHash))
                {
                    Program.Log.WarnFormat("Operator removed timezone during synchronization. Timezone: {0}", tzId);
                    continue;
                }

                if (oldTzHash != newTzHash)
                {
                    dbUpdateTimezone(MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().IntellectTimeZones[tzId]);
                    Program.Log.DebugFormat("Timezone {0} was updated", tzId);
                }
            }
            // The set is changed only here, after the intersection loop has read it. From this
            // point it holds just the ids that are missing from the database.
            parsedTimezoneIds.ExceptWith(dbTimezones.Keys);
            foreach (int tzId in parsedTimezoneIds)
            {
                MelsaNia.MelsaNiaRun.UsersStorage.Timezone tz;
                // TryGetValue against the live data skips an id that disappeared after the
                // snapshot was taken.
                if (MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().IntellectTimeZones.TryGetValue(tzId, out tz))
                    dbInsertTimezone(tz);
            }
        }

        /// <summary>
        /// Works like dbSyncTimezoneIds, applied to axxAccessLevel. It deletes levels that are no
        /// longer parsed, updates levels whose stored tag differs from the current hash, and
        /// inserts new ones. The ALWAYS and NEVER level rows are created if missing and are
        /// excluded from the comparison.
        /// </summary>
        private void dbSyncLevelIds()
        {
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
                return;

            delayDissconnection(0, true);
            Dictionary<int, int> dbLevels = dbReadIds("axxAccessLevel");
            if (dbLevels.ContainsKey(ALWAYS_NUMBER))
                dbLevels.Remove(ALWAYS_NUMBER);
            else
                insertEverywhereLevel();

            if (dbLevels.ContainsKey(NEVER_NUMBER))
                dbLevels.Remove(NEVER_NUMBER);
            else
                insertNowhereLevel();

            Dictionary<int, MelsaNia.MelsaNiaRun.UsersStorage.Level> intellectLevels =
                MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().IntellectLevels.ToDictionary(
                    entry => entry.Key, entry => entry.Value);
            HashSet<int> intellectLevelIds = new HashSet<int>(intellectLevels.Select(tz => tz.Key));

            HashSet<int> deleteLevelIds = new HashSet<int>(dbLevels.Keys);
            deleteLevelIds.ExceptWith(intellectLevelIds);
            foreach (int id in deleteLevelIds)
            {
                dbDeleteLevel(id);
            }

            foreach (int levelId in intellectLevelIds.Intersect(dbLevels.Keys))
            {
                int oldLevelHash = dbLevels[levelId];
                int newLevelHash;
                if (!HashCodesCache.Get().GetHashCodeForLevel(intellectLevels[levelId], out newLevelHash))
                {
                    Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", levelId);
                    continue;
                }

                if (oldLevelHash != newLevelHash)
                {
                    dbUpdateLevel(MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().IntellectLevels[levelId]);
                    Program.Log.DebugFormat("Level {0} was updated", levelId);
                }
            }
            // Runs after the intersection loop, for the same reason as in the timezone sync, and
            // leaves only the level ids that are not in the database yet.
            intellectLevelIds.ExceptWith(dbLevels.Keys);
            foreach (int levelId in intellectLevelIds)
            {
                MelsaNia.MelsaNiaRun.UsersStorage.Level level;
                if (MelsaNia.MelsaNiaRun.UsersStorage.SprParser.Get().IntellectLevels.TryGetValue(levelId, out level))
                    dbInsertLevel(level);
            }
        }

        #endregion

    }
}
