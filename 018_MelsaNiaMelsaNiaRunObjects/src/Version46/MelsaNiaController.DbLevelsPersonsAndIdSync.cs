/*
 * Keeps the controller's MySQL database in step with the access levels, time zones, persons and
 * holidays held by the host side. Each sync method reads the id-to-hash pairs stored on the
 * controller and compares them with hashes from HashCodesCache. It deletes rows whose ids are
 * gone, rewrites rows whose hash differs, and inserts ids the controller lacks. Single-row helpers
 * build lists of SQL text that dbExecNonQuery joins into one multi-statement command. The
 * _userIdsAndHashesFromController field is filled by dbSyncUserIds and then kept current by
 * dbInsertPerson and dbDeletePerson.
 */
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DRAREREX.Misc;
using Level = JaldeRen.Level;
using Timezone = JaldeRen.Timezone;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController:IVersionSpecific
    {
        /// <summary>
        /// Removes one access level in three statements sent as a single batch. Level items and
        /// person-to-level links that refer to the level go first, and the level row itself goes
        /// last.
        /// </summary>
        private void dbDeleteLevel(int levelId)
        {
            List<string> queryList = new List<string>();
            queryList.Add(string.Format(@"DELETE FROM {0} WHERE {1} = {2}", SqlQueryBuilder.TABLE_ACCESS_LEVEL_ITEM, SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_LEVEL_ID, levelId));
            queryList.Add(string.Format(@"DELETE FROM {0} WHERE {1} = {2}", SqlQueryBuilder.TABLE_PERSON_ACCESS_LEVEL, SqlQueryBuilder.COLUMN_PERSON_ACCESS_LEVEL_LEVEL_ID, levelId));
            queryList.Add(string.Format(@"DELETE FROM {0} WHERE {1} = {2}", SqlQueryBuilder.TABLE_ACCESS_LEVEL, SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ID, levelId));

            dbExecNonQuery(queryList);
        }

        /// <summary>
        /// Writes a new access level. If no hash can be obtained, it logs a warning and returns
        /// before anything is written.
        /// </summary>
        private void dbInsertLevel(Level level)
        {
            int levelHashCode;
            if (!HashCodesCache.Get().GetHashCodeForLevel(level, out levelHashCode))
            {
                Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                return;
            }
            
            List<string> queryList = new List<string>();
            // The level row must exist before its items and before the tag update below that
            // targets it by id.
            queryList.Add(string.Format(@"INSERT INTO {0} ({1}) VALUES ({2})", SqlQueryBuilder.TABLE_ACCESS_LEVEL, SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ID, level.Number));

            queryList.AddRange(getDbInsertAccessLevelItems(level));

            // Stores the hash as the level's tag. dbReadIds later reads it back, and
            // dbSyncLevelIds compares it with the expected hash to decide whether the level needs
            // rewriting.
            queryList.Add(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", SqlQueryBuilder.TABLE_ACCESS_LEVEL, SqlQueryBuilder.COLUMN_ACCESS_LEVEL_TAG, levelHashCode, SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ID, level.Number));

            dbExecNonQuery(queryList);            
        }

        /// <summary>
        /// Rewrites an existing level by deleting all its items and inserting them again from the
        /// current access points, then refreshing the tag hash. The level row and person-to-level
        /// links stay untouched. Nothing is written if the hash cannot be obtained.
        /// </summary>
        private void dbUpdateLevel(Level level)
        {
            int levelHashCode;
            if (!HashCodesCache.Get().GetHashCodeForLevel(level, out levelHashCode))
            {
                Program.Log.WarnFormat("Failed to update access level. Level: {0}", level.Number);
                return;
            }

            List<string> queryList = new List<string>();
            // Удаляем все записи, связанные с этим уровнем
            queryList.Add(string.Format(@"DELETE FROM {0} WHERE {1} = {2}", SqlQueryBuilder.TABLE_ACCESS_LEVEL_ITEM, SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_LEVEL_ID, level.Number));

            // If every access point is skipped, the level is left with no items, but the tag is
            // still updated.
            queryList.AddRange(getDbInsertAccessLevelItems(level));


            // The tag is written last in the same batch, so the stored hash describes the items
            // inserted just before it.
            queryList.Add(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", SqlQueryBuilder.TABLE_ACCESS_LEVEL, SqlQueryBuilder.COLUMN_ACCESS_LEVEL_TAG, levelHashCode, SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ID, level.Number));

            dbExecNonQuery(queryList);   
        }

        /// <summary>
        /// Builds one access-level-item INSERT for each usable access point of the level; the
        /// caller executes them. An access point whose time zone does not map is skipped. So are
        /// unknown reader types, readers that are not found or have no Number, and KONE entries
        /// whose group settings are missing. Three kinds are handled: ordinary and virtual readers,
        /// KONE group call types, and KONE group floors.
        /// </summary>
        private List<string> getDbInsertAccessLevelItems(Level level)
        {
            List<string> queryList = new List<string>();
            // Physical and virtual readers are merged so that one lookup serves both reader types
            // below.
            List<BaseChild> allReaders = new List<BaseChild>(findAllReaders());
            allReaders.AddRange(findAllVirtualReaders());
            findAllKoneCTs();
            findAllKoneFloors();

            foreach (var ap in level.AccessPoints)
            {
                int dbTimezoneId;
                // getDbTimezoneId maps the access point's time zone to the id stored in the item.
                // Any access point whose time zone is neither -1, -2 nor a known host time zone
                // produces no item.
                if (getDbTimezoneId(ap.TimeZone, out dbTimezoneId))
                {
                    if (ap.Type == Device.TYPE_MELSANIA_READER ||
                        ap.Type == MelsaNiaReader.TYPE_MELSANIA_VIRTUAL_READER)
                    {
                        // A reader matches only when both its type and its host id equal those of
                        // the access point.
                        var reader = allReaders.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                        if (reader == null || !reader.Number.HasValue) continue;

                        // The reader address column gets the reader's Number, and the pin flag
                        // comes from the reader's PIN parameter. Arm and disarm are stored as 1 or
                        // 0.
                        queryList.Add(string.Format(@"INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                                                                         SqlQueryBuilder.TABLE_ACCESS_LEVEL_ITEM,
                                                                         SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_LEVEL_ID,
                                                                         SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_READER_ADDRESS,
                                                                         SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_TIMEZONE_ID,
                                                                         SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_USE_PIN_CARD,
                                                                         SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_PERMISSION_TO_ARM_ZONE,
                                                                         SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_PERMISSION_TO_DISARM_ZONE,
                                                                         
                                                                         level.Number, reader.Number, dbTimezoneId, reader.Parameters.GetParamAsInt32(Device.PARAM_PIN), (ap.Arm ? 1 : 0), (ap.Disarm ? 1: 0)));
                    }
                    else if (ap.Type == Device.TYPE_MELSANIA_KONE_GROUP_CT)
                    {
                        // The KONE group id comes from this controller's own parameters. Without
                        // it, no KONE item can be built, so the access point is skipped.
                        string koneGroupId = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(koneGroupId)) continue;

                        Dictionary<string, List<Msg>> group = Storage.Inst.GetKoneGroupSettings(koneGroupId);
                        // The settings map is keyed by class name, and each class holds a list of
                        // messages. The call type list must be present to search it.
                        if (group == null || !group.ContainsKey(Device.CLASS_MELSANIA_KONE_GROUP_CT)) continue;

                        
                        // The call type is matched by its SourceId against the access point's id.
                        var koneCt = group[Device.CLASS_MELSANIA_KONE_GROUP_CT].Find(c1 => c1.SourceId == ap.Id);
                        if (koneCt == null) continue;

                        // The permission value starts from the lifts parameter. Its
                        // DEACTIVATE_DEBUG_MODE_AFTER bit is then set when the access point is to
                        // be downloaded, that is, when NotDownload is false.
                        int readerNumber = koneCt.GetParamAsInt32(KONE.KONE.PARAM_LIFTS);
                        // Deactivate debug mode
                        readerNumber = readerNumber.SetBit(DEACTIVATE_DEBUG_MODE_AFTER, !ap.NotDownload);

                        int passengerNumber = koneCt.GetParamAsInt32(KONE.KONE.PARAM_NUMBER_PASSENGERS);
                        // The passenger count is added shifted left by 8 bits. For example, lifts
                        // 5 and passengers 3 give 5 + (3 << 8) = 773, before the debug bit is
                        // applied.
                        readerNumber += passengerNumber << 8;

                        // The reader address is derived from the number of the first message in
                        // the group class and the call type's number. The packed lifts value goes
                        // into the permission column instead.
                        int ktReaderNumber = getCallTypeReaderAddress(group[Device.CLASS_MELSANIA_KONE_GROUP][0].GetParamAsInt32(KONE.KONE.PARAM_NUMBER), koneCt.GetParamAsInt32(KONE.KONE.PARAM_NUMBER));
                        queryList.Add(String.Format(@"INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                            SqlQueryBuilder.TABLE_ACCESS_LEVEL_ITEM,
                            SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_LEVEL_ID,
                            SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_READER_ADDRESS,
                            SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_TIMEZONE_ID,
                            SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_PERMISSION_KE,

                            level.Number, ktReaderNumber, dbTimezoneId, readerNumber));
                    }
                    else if (ap.Type == Device.TYPE_MELSANIA_KONE_GROUP_FLOOR)
                    {
                        string koneGroupId = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(koneGroupId)) continue;

                        Dictionary<string, List<Msg>> group = Storage.Inst.GetKoneGroupSettings(koneGroupId);
                        if (group == null || !group.ContainsKey(Device.CLASS_MELSANIA_KONE_GROUP_FLOOR)) continue;


                        // Floors are matched like call types: by SourceId within the floor class
                        // list of the group settings.
                        var koneFloor = group[Device.CLASS_MELSANIA_KONE_GROUP_FLOOR].Find(c1 => c1.SourceId == ap.Id);
                        if (koneFloor == null) continue;

                        // The floor's reader address is derived from the group number and the
                        // floor id parameter.
                        int readerNumber = getFloorReaderAddress(group[Device.CLASS_MELSANIA_KONE_GROUP][0].GetParamAsInt32(KONE.KONE.PARAM_NUMBER), koneFloor.GetParamAsInt32(KONE.KONE.PARAM_FLOOR_ID));
                        
                        // Bit 0 marks the front side as served and bit 1 the rear side, taken from
                        // the floor's parameters.
                        int permissionKe = 0;
                        permissionKe = permissionKe.SetBit(0, koneFloor.GetParamAsBool(KONE.KONE.PARAM_FRONT_SIDE_SERVED));
                        permissionKe = permissionKe.SetBit(1, koneFloor.GetParamAsBool(KONE.KONE.PARAM_REAR_SIDE_SERVED));

                        // Disarm alone keeps only the rear side, and Arm alone, in the next block,
                        // keeps only the front side. When both or neither are set, the served bits
                        // are left as read. For example, both sides served with Arm only gives 1.
                        if (!ap.Arm && ap.Disarm)
                        {
                            // Отменяем установки front
                            permissionKe = permissionKe.SetBit(0, false);
                        }

                        if (ap.Arm && !ap.Disarm)
                        {
                            // Отменяем установки rear
                            permissionKe = permissionKe.SetBit(1, false);
                        }

                        // Bit 29 carries the download flag. For example, a front-only value of 1
                        // with download enabled becomes 1 + 536870912 = 536870913.
                        permissionKe = permissionKe.SetBit(29, !ap.NotDownload);

                        queryList.Add(String.Format(@"INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                            SqlQueryBuilder.TABLE_ACCESS_LEVEL_ITEM,
                            SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_LEVEL_ID,
                            SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_READER_ADDRESS,
                            SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_TIMEZONE_ID,
                            SqlQueryBuilder.COLUMN_ACCESS_LEVEL_ITEM_PERMISSION_KE,

                            level.Number, readerNumber, dbTimezoneId, permissionKe));
                    }
                }
            }

            return queryList;
        }

        /// <summary>
        /// Maps a host time zone id to the id stored on the controller. -2 becomes NEVER_NUMBER and
        /// -1 becomes ALWAYS_NUMBER. Any other id passes through unchanged if the host knows it.
        /// Otherwise the method returns false with -1 as the out value, and callers skip the entry.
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

            // This checks the live host time zone table, so a time zone removed meanwhile makes
            // its access points drop out.
            if (!JaldeRen.SprParser.Get().IntellectTimeZones.ContainsKey(timezoneId))
            {
                dbTimezoneId = -1;
                return false;
            }

            dbTimezoneId = timezoneId;
            return true;
        }

        /// <summary>
        /// Empties the person data in dependent-first order: cards, then person-to-level links,
        /// then persons. The time taken is logged.
        /// </summary>
        private void dbDeleteAllPersons()
        {
            DateTime begin = DateTime.Now;
            dbFastClearTable(SqlQueryBuilder.TABLE_CARDS);
            dbFastClearTable(SqlQueryBuilder.TABLE_PERSON_ACCESS_LEVEL);
            dbFastClearTable(SqlQueryBuilder.TABLE_PERSON);
            Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - begin).TotalSeconds);
        }

        /// <summary>
        /// Deletes all rows of a table in chunks of deleteRowsPerRequest rows. It keeps going while
        /// a chunk removes exactly that many rows. With the default of 50000, a table of 120000
        /// rows takes three requests that delete 50000, 50000 and 20000 rows. A table of exactly
        /// 100000 rows needs a third request that deletes 0.
        /// </summary>
        private void dbFastClearTable(string tableName, int deleteRowsPerRequest = 50000)
        {
            string request = string.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
            int deletedRowsInLastRequest;
            do
            {
                // The loop condition relies on the affected-row count returned by ExecuteNonQuery.
                deletedRowsInLastRequest = dbExecNonQuery(request);
            } while (deletedRowsInLastRequest == deleteRowsPerRequest);
        }

        /// <summary>
        /// Writes one person with their cards and level links in a single batch and records the
        /// person's hash in _userIdsAndHashesFromController. It returns false, without writing,
        /// when the id is not an integer or no hash is available.
        /// </summary>
        private bool dbInsertPerson(User user)
        {
            // A blocked user is not written but still counts as success, so callers treat it as
            // handled.
            if (user.IsBlocked)
            {
                return true;
            }

            int userId;
            if (!Int32.TryParse(user.Id, out userId))
            {
                Program.Log.WarnFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user.Id);
                return false;
            }

            int userHashCode;
            if (!HashCodesCache.Get().GetHashCodeForUser(user, out userHashCode))
            {
                Program.Log.WarnFormat("Failed to get user's hashcode. PersonId: {0}", user.Id);
                return false;
            }

            List<string> queryList = new List<string>();
            // Dates become quoted literals or NULL. The pin is either parsed or random, and a
            // missing or zero access code becomes NULL. The hash is stored so that dbReadIds can
            // later return it for comparison.
            queryList.Add(String.Format(@"INSERT INTO {0} ({1},{2},{3},{4},{5},{6},{7}) VALUES ({8},{9},{10},{11},{12},{13},{14})", 
                SqlQueryBuilder.TABLE_PERSON,
                SqlQueryBuilder.COLUMN_PERSON_ID, SqlQueryBuilder.COLUMN_PERSON_BEGIN_DATE, SqlQueryBuilder.COLUMN_PERSON_END_DATE,
                SqlQueryBuilder.COLUMN_PERSON_PIN_CODE, SqlQueryBuilder.COLUMN_PERSON_PASS_MODE, SqlQueryBuilder.COLUMN_PERSON_ACCESS_CODE,
                SqlQueryBuilder.COLUMN_PERSON_HASH_CODE,

                userId, dateTimeToString(user.Begin), dateTimeToString(user.Expired),
                getPinCode(user), getPassMode(user), getAccessCodeAsDbStr(user), userHashCode
                ));

            // checkCard accepts every card, so each card of the user gets a row keyed by facility
            // and code.
            foreach (var card in user.Cards)
            {
                if(checkCard(card))
                {
                    queryList.Add(String.Format(@"INSERT INTO {0} ({1},{2},{3}) VALUES ({4},{5},{6})",
                        SqlQueryBuilder.TABLE_CARDS, SqlQueryBuilder.COLUMN_CARDS_PREFIX, SqlQueryBuilder.COLUMN_CARDS_NUMBER, SqlQueryBuilder.COLUMN_CARDS_PERSON_ID,
                        card.Facility, card.Code, userId));
                }
            }

            foreach (var level in user.Levels)
            {
                int dbLevelId;
                // Level ids are mapped like time zones: -1 and -2 become the ALWAYS and NEVER
                // levels, and levels unknown to the host are left out without failing the insert.
                if (getDbLevelId(level.Id, out dbLevelId))
                {
                    // A temporary level also stores its begin and end dates, while a permanent
                    // level stores only the pair of ids.
                    if (level.Temporary)
                    {
                        queryList.Add(String.Format(@"INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                        SqlQueryBuilder.TABLE_PERSON_ACCESS_LEVEL, SqlQueryBuilder.COLUMN_PERSON_ACCESS_LEVEL_LEVEL_ID, SqlQueryBuilder.COLUMN_PERSON_ACCESS_LEVEL_PERSON_ID,
                        SqlQueryBuilder.COLUMN_PERSON_ACCESS_LEVEL_BEGIN_DATE, SqlQueryBuilder.COLUMN_PERSON_ACCESS_LEVEL_END_DATE,
                        dbLevelId, userId, dateTimeToString(level.Begin), dateTimeToString(level.End)));
                    }
                    else
                    {
                        queryList.Add(String.Format(@"INSERT INTO {0} ({1},{2}) VALUES ({3},{4})",
                        SqlQueryBuilder.TABLE_PERSON_ACCESS_LEVEL, SqlQueryBuilder.COLUMN_PERSON_ACCESS_LEVEL_LEVEL_ID, SqlQueryBuilder.COLUMN_PERSON_ACCESS_LEVEL_PERSON_ID,
                        dbLevelId, userId));
                    }                    
                }
            }
            // All statements for this person run as one multi-statement command.
            dbExecNonQuery(queryList);

            // Records the hash right away, so the next comparison against the controller does not
            // treat this person as changed.
            _userIdsAndHashesFromController[userId] = userHashCode;
            Program.Log.DebugFormat("User {0} was inserted to controller with levels: {1}", user.Id, String.Join(",", user.Levels.Select(li => li.Id)));
            return true;
        }

        /// <summary>
        /// Uses the user's pin when it parses as a 64-bit number. Otherwise the user gets a random
        /// value from 1000000000 up to 2147483646.
        /// </summary>
        private long getPinCode(User user)
        {
            long pinCode;
            if (Int64.TryParse(user.PinCode, out pinCode))
            {
                return pinCode;
            }
            else
            {
                return generateLongRandom(1000000000, 2147483647);
            }
        }

        /// <summary>
        /// Reads the pass mode from the "access_mode" extended parameter and falls back to 0 when
        /// it does not parse as an integer.
        /// </summary>
        private int getPassMode(User user)
        {
            int passMode;
            if (Int32.TryParse(user.ExtendedParams["access_mode"], out passMode))
            {
                return passMode;
            }
            return 0;
        }

        /// <summary>
        /// Returns the "cyrovex_access_code" extended parameter as an unsigned 64-bit number, or
        /// null when it does not parse.
        /// </summary>
        private ulong? getAccessCode(User user)
        {
            ulong access_code_as_int;
            if (UInt64.TryParse(user.ExtendedParams["cyrovex_access_code"], out access_code_as_int))
            {
                return access_code_as_int;
            }
            return null;
        }

        /// <summary>
        /// Turns the access code into SQL text. Null and zero both become the unquoted keyword
        /// NULL, and any other value is written as plain digits.
        /// </summary>
        private string getAccessCodeAsDbStr(User user)
        {

            var access_code = getAccessCode(user);
            if (access_code == null || access_code.Value == 0)
            {
                return "NULL";
            }
            return access_code.Value.ToString();
        }

        /// <summary>
        /// Draws 8 bytes from the cryptographic generator and reduces them into a range that starts
        /// at min and stops one short of max.
        /// </summary>
        private long generateLongRandom(long min, long max)
        {
            byte[] buf = new Byte[8];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buf);
            }
            // The remainder lies strictly between -(max - min) and max - min, so its absolute
            // value runs from 0 to max - min - 1. For the pin range, max - min = 1147483647, so
            // results run from 1000000000 to 2147483646. Taking the remainder first also keeps
            // Math.Abs away from long.MinValue.
            return Math.Abs(BitConverter.ToInt64(buf, 0) % (max - min)) + min;
        }

        /// <summary>
        /// Maps a host level id to the stored id: -2 becomes NEVER_NUMBER and -1 becomes
        /// ALWAYS_NUMBER. Ids known to the host pass through, and others return false with -1.
        /// </summary>
        private bool getDbLevelId(int levelId, out int dbLevelId)
        {
            switch (levelId)
            {
                case -2: dbLevelId = NEVER_NUMBER; return true;
                case -1: dbLevelId = ALWAYS_NUMBER; return true;
            }

            if (!JaldeRen.SprParser.Get().IntellectLevels.ContainsKey(levelId))
            {
                dbLevelId = -1;
                return false;
            }

            dbLevelId = levelId;
            return true;
        }

        /// <summary>
        /// Removes a person's cards by facility and code even when the user id does not parse. The
        /// person-keyed deletes and the cache removal happen only for a valid integer id. The
        /// deletion is logged in either case.
        /// </summary>
        private void dbDeletePerson(User user)
        {
            int userId;
            bool isUserIdValid = Int32.TryParse(user.Id, out userId);

            List<string> queryList = new List<string>();
            // Card rows are matched by facility and code, so they are removed no matter which
            // person id they carry.
            foreach (var card in user.Cards)
            {
                if(checkCard(card))
                {
                    queryList.Add(String.Format(@"DELETE FROM {0} WHERE {1}={2} AND {3}={4}",
                                            SqlQueryBuilder.TABLE_CARDS, SqlQueryBuilder.COLUMN_CARDS_PREFIX, card.Facility, SqlQueryBuilder.COLUMN_CARDS_NUMBER, card.Code));
                }
            }
            // Child rows are removed before the person row, in the same order as
            // dbDeleteAllPersons.
            if (isUserIdValid)
            {
                queryList.Add(String.Format(@"DELETE FROM {0} WHERE {1}={2}",
                                                SqlQueryBuilder.TABLE_CARDS, SqlQueryBuilder.COLUMN_CARDS_PERSON_ID, userId));

                queryList.Add(String.Format(@"DELETE FROM {0} WHERE {1}={2}",
                                                SqlQueryBuilder.TABLE_PERSON_ACCESS_LEVEL, SqlQueryBuilder.COLUMN_PERSON_ACCESS_LEVEL_PERSON_ID, userId));

                queryList.Add(String.Format(@"DELETE FROM {0} WHERE {1}={2}",
                                                SqlQueryBuilder.TABLE_PERSON, SqlQueryBuilder.COLUMN_PERSON_ID, userId));
            }
            dbExecNonQuery(queryList);

            // Dropping the id keeps the hash cache in line with the rows just deleted.
            if (isUserIdValid)
            {
                _userIdsAndHashesFromController.Remove(userId);
            }

            Program.Log.DebugFormat("User {0} was deleted from controller.", user.Id);
        }

        /// <summary>
        /// Deletes a person by id alone, for when no User object is at hand. A non-integer id is
        /// logged as a warning and nothing is executed. This path does not touch
        /// _userIdsAndHashesFromController.
        /// </summary>
        private void dbDeletePersonById(string userId)
        {
            int personId;
            if (!Int32.TryParse(userId, out personId))
            {
                Program.Log.WarnFormat("Failed to delete person from DB. Cannot convert personId. PersonId: {0}", userId);
                return;
            }

            List<string> queryList = new List<string>();
            queryList.Add(String.Format(@"DELETE FROM {0} WHERE {1}={2}", SqlQueryBuilder.TABLE_CARDS, SqlQueryBuilder.COLUMN_CARDS_PERSON_ID, personId));

            queryList.Add(String.Format(@"DELETE FROM {0} WHERE {1}={2}", SqlQueryBuilder.TABLE_PERSON_ACCESS_LEVEL, SqlQueryBuilder.COLUMN_PERSON_ACCESS_LEVEL_PERSON_ID, personId));

            queryList.Add(String.Format(@"DELETE FROM {0} WHERE {1}={2}", SqlQueryBuilder.TABLE_PERSON, SqlQueryBuilder.COLUMN_PERSON_ID, personId));
            dbExecNonQuery(queryList);
           
            Program.Log.DebugFormat("User {0} was deleted from controller.", userId);
        }

        /// <summary>
        /// Replaces the holiday table. It empties the table in its own command, then inserts only
        /// the dates that are at most one day in the past.
        /// </summary>
        private void dbUpdateHolidays(List<DateTime> holidays)
        {
            // The delete runs before and apart from the inserts, so if no date qualifies, the
            // table ends up empty.
            dbDeleteHolidays();

            List<string> queryList = new List<string>();

            // A single parameter collection is reused: its one value is overwritten for each date,
            // and the INSERT text is built at once so each query keeps its own date.
            NameValueCollection queryParams = new NameValueCollection();
            queryParams[SqlQueryBuilder.COLUMN_HOLIDAY_DATE] = "";

            foreach (DateTime d in holidays)
            {
                // The cutoff is the current moment minus one day, time of day included, not
                // midnight.
                if(d >= DateTime.Now.AddDays(-1))
                {
                    queryParams[SqlQueryBuilder.COLUMN_HOLIDAY_DATE] = dateTimeToString(d);
                    queryList.Add(SqlQueryBuilder.INSERT(SqlQueryBuilder.TABLE_HOLIDAY, queryParams));
                }  
            }

            // With no qualifying dates, the list is empty and no insert is sent.
            dbExecNonQuery(queryList);            
        }


        private void dbDeleteHolidays()
        {
            dbExecNonQuery(String.Format(@"DELETE FROM {0}", SqlQueryBuilder.TABLE_HOLIDAY));
        }

        /// <summary>
        /// Runs one SQL text on the shared connection, logging it at debug level first, and returns
        /// the affected-row count from ExecuteNonQuery.
        /// </summary>
        private int dbExecNonQuery(string query)
        {
            Program.Log.DebugFormat("SQL: {0}", query);
            DbCommand dbCommand = (DbCommand)_dbConnection.CreateCommand();
            dbCommand.CommandText = query;
            return dbCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Sends a list of statements as one command. An empty list returns 0 with no database
        /// call. Null and empty entries are dropped, and the rest are joined with semicolons.
        /// </summary>
        private int dbExecNonQuery(List<string> queryList)
        {
            if (queryList.Count == 0)
            {
                return 0;
            }

            IEnumerable<string> q = queryList.Where(c => c != null && c != string.Empty);

            // Joining lets a whole person or level update go to the server in one round trip
            // instead of one command per statement.
            string bulkQuery = String.Join(";", q.ToArray());

            return dbExecNonQuery(bulkQuery);
        }

        /// <summary>
        /// Every card passes this check.
        /// </summary>
        private bool checkCard(User.Card c)
        {
            return true;
        }

        /// <summary>
        /// Formats a nullable date as a single-quoted literal with a four-digit year and two-digit
        /// month, day, hour, minute and second. Fractions of a second are dropped. Null becomes the
        /// unquoted keyword NULL, so callers can put the result straight into SQL.
        /// </summary>
        private string dateTimeToString(DateTime? dt)
        {
            if (dt == null)
            {
                return String.Format("NULL");
            }
            return String.Format(@"'{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}'", dt.Value.Year, dt.Value.Month, dt.Value.Day, dt.Value.Hour, dt.Value.Minute, dt.Value.Second);
        }

        /// <summary>
        /// Formats only the time of day as a quoted literal; for example, 7:05:09 becomes
        /// '07:05:09'.
        /// </summary>
        private string timeToString(DateTime dt)
        {
            return String.Format(@"'{0:00}:{1:00}:{2:00}'", dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// Brings controller time zones in line with the host: first deletions, then updates where
        /// hashes differ, then inserts. It is skipped when the level sync flag is set, the same
        /// flag that dbSyncLevelIds checks. Any exception stops the pass, is logged and is reported
        /// through the data holder. The elapsed time is logged either way.
        /// </summary>
        private void dbSyncTimezoneIds()
        {
            if (_dataHolder.Params.Value.GetParamAsBool(MelsaNiaControllerDataHolder.PARAM_DISABLE_LEVEL_SYNC))
            {
                return;
            }

            DateTime startTime = DateTime.Now;
            try
            {
                // get list of key, value of all time zones on controller
                Dictionary<int, int> controllerLevelsIdHashCodes = dbReadIds(SqlQueryBuilder.TABLE_TIMEZONE);
                // The ALWAYS and NEVER time zones exist only on the controller. They are removed
                // from the compared set so they are never deleted, and they are created if
                // missing.
                if (controllerLevelsIdHashCodes.ContainsKey(ALWAYS_NUMBER))
                {
                    controllerLevelsIdHashCodes.Remove(ALWAYS_NUMBER);
                }
                else
                {
                    insertAlwaysTimezone();
                }

                if (controllerLevelsIdHashCodes.ContainsKey(NEVER_NUMBER))
                {
                    controllerLevelsIdHashCodes.Remove(NEVER_NUMBER);
                }
                else
                {
                    insertNeverTimezone();
                }

                // A copy of the host time zones keeps the id set fixed for this pass even if the
                // live table changes meanwhile.
                Dictionary<int, Timezone> intellectTimeZones = SprParser.Get().IntellectTimeZones.ToDictionary(entry => entry.Key, entry => entry.Value);
                HashSet<int> intellectTimezoneIds = new HashSet<int>(intellectTimeZones.Select(tz => tz.Key));

                // delete timezones from controller
                HashSet<int> timezoneIdsToDelete = new HashSet<int>(controllerLevelsIdHashCodes.Keys);
                // Controller ids the host no longer has are deleted.
                timezoneIdsToDelete.ExceptWith(intellectTimezoneIds);

                foreach (int tzId in timezoneIdsToDelete)
                {
                    // delete timezone
                    dbDeleteTimezone(tzId);
                    Program.Log.DebugFormat("Timezone {0} was deleted", tzId);
                }

                // update timezones on controller
                foreach (int tzId in intellectTimezoneIds.Intersect(controllerLevelsIdHashCodes.Keys))
                {
                    int hashCodeOnController = controllerLevelsIdHashCodes[tzId];
                    int expectedHashCodeOnController;
                    // A missing hash is treated as the time zone having been removed on the host
                    // during the pass, so it is skipped.
                    if (!HashCodesCache.Get().GetHashCodeForTimezone(intellectTimeZones[tzId], out expectedHashCodeOnController))
                    {
                        Program.Log.WarnFormat("Operator removed timezone during synchronization. Timezone: {0}", tzId);
                        continue;
                    }

                    if (hashCodeOnController != expectedHashCodeOnController)
                    {
                        Timezone liveTimezone;
                        // The update uses a fresh lookup in the live table, not the copy, so a
                        // time zone removed after the hash check is skipped instead of written.
                        if (!SprParser.Get().IntellectTimeZones.TryGetValue(tzId, out liveTimezone))
                        {
                            Program.Log.WarnFormat("Operator removed timezone during synchronization. Timezone: {0}", tzId);
                            continue;
                        }
                        dbUpdateTimezone(liveTimezone);
                        Program.Log.DebugFormat("Timezone {0} was updated", tzId);
                    }
                }

                // insert timezones missing on controller
                intellectTimezoneIds.ExceptWith(controllerLevelsIdHashCodes.Keys);
                // The ExceptWith above must run after the update loop, because that loop's
                // Intersect is evaluated lazily over the same set. What remains are host ids the
                // controller lacks, each checked again against the live table before insertion.
                foreach (int tzId in intellectTimezoneIds)
                {
                    Timezone timezone;
                    if (SprParser.Get().IntellectTimeZones.TryGetValue(tzId, out timezone))
                    {
                        dbInsertTimezone(timezone);
                        Program.Log.DebugFormat("Timezone {0} was inserted", tzId);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged at info level and also sent as an error message, and the
                // method then falls through to the timing log.
                Program.Log.InfoFormat("Failed to dbSyncTimezoneIds. Exception: {0}", e.ToString());
                _dataHolder.SendErrorMessage(String.Format(Resources.FailSyncTimezoneIds, e.Message));
            }
            // Logged on success, after an exception, but not when the sync flag returns early.
            Program.Log.InfoFormat("Time zones ids were synchronized. It took {0}s", (DateTime.Now - startTime).TotalSeconds);
        }

        /// <summary>
        /// Same delete, update and insert pass as dbSyncTimezoneIds, applied to access levels and
        /// skipped by the same flag. The variables named for time zones hold level ids here. Level
        /// updates go through dbUpdateLevel, which rebuilds every item of a level whose tag hash
        /// differs.
        /// </summary>
        private void dbSyncLevelIds()
        {
            if (_dataHolder.Params.Value.GetParamAsBool(MelsaNiaControllerDataHolder.PARAM_DISABLE_LEVEL_SYNC))
            {
                return;
            }

            DateTime startTime = DateTime.Now;
            try
            {
                // get list of key, value of all access levels on controller
                Dictionary<int, int> controllerLevelsIdHashCodes = dbReadIds(SqlQueryBuilder.TABLE_ACCESS_LEVEL);
                // The ALWAYS and NEVER levels are excluded from comparison and deletion, and
                // created if missing, as with time zones.
                if (controllerLevelsIdHashCodes.ContainsKey(ALWAYS_NUMBER))
                {
                    controllerLevelsIdHashCodes.Remove(ALWAYS_NUMBER);
                }
                else
                {
                    insertEverywhereLevel();
                }

                if (controllerLevelsIdHashCodes.ContainsKey(NEVER_NUMBER))
                {
                    controllerLevelsIdHashCodes.Remove(NEVER_NUMBER);
                }
                else
                {
                    insertNowhereLevel();
                }

                // A copy of the host levels fixes the set of ids for this pass.
                Dictionary<int, Level> intellectLevels = SprParser.Get().IntellectLevels.ToDictionary(entry => entry.Key, entry => entry.Value);
                HashSet<int> intellectTimezoneIds = new HashSet<int>(intellectLevels.Select(tz => tz.Key));

                // delete access levels from controller
                HashSet<int> timezoneIdsToDelete = new HashSet<int>(controllerLevelsIdHashCodes.Keys);
                // Controller levels the host no longer has are deleted together with their items
                // and person links.
                timezoneIdsToDelete.ExceptWith(intellectTimezoneIds);

                foreach (int tzId in timezoneIdsToDelete)
                {
                    // delete access level
                    dbDeleteLevel(tzId);
                    Program.Log.DebugFormat("Level {0} was deleted", tzId);
                }

                // update access levels on controller
                foreach (int levelId in intellectTimezoneIds.Intersect(controllerLevelsIdHashCodes.Keys))
                {
                    int hashCodeOnController = controllerLevelsIdHashCodes[levelId];
                    int expectedHashCodeOnController;
                    // Without a hash, the level is taken as removed on the host during the pass
                    // and is skipped.
                    if (!HashCodesCache.Get().GetHashCodeForLevel(intellectLevels[levelId], out expectedHashCodeOnController))
                    {
                        Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", levelId);
                        continue;
                    }

                    if (hashCodeOnController != expectedHashCodeOnController)
                    {
                        Level liveLevel;
                        // The update reads the live level again, so one removed after the hash
                        // check is not written.
                        if (!SprParser.Get().IntellectLevels.TryGetValue(levelId, out liveLevel))
                        {
                            Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", levelId);
                            continue;
                        }
                        dbUpdateLevel(liveLevel);
                        Program.Log.DebugFormat("Level {0} was updated", levelId);
                    }
                }

                // insert access levels missing on controller
                intellectTimezoneIds.ExceptWith(controllerLevelsIdHashCodes.Keys);
                // Remaining ids exist only on the host and are inserted after one more live-table
                // check.
                foreach (var levelId in intellectTimezoneIds)
                {
                    Level level;
                    if (SprParser.Get().IntellectLevels.TryGetValue(levelId, out level))
                    {
                        dbInsertLevel(level);
                        Program.Log.DebugFormat("Level {0} was inserted", levelId);
                    }
                }
            }
            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to dbSyncLevelIds. Exception: {0}", e.ToString());
                _dataHolder.SendErrorMessage(String.Format(Resources.FailSyncLevelIds, e.Message));
            }
            Program.Log.InfoFormat("Access levels ids were synchronized. It took {0}s", (DateTime.Now - startTime).TotalSeconds);
        }

        /// <summary>
        /// Synchronizes persons: it deletes controller persons the host lacks, then writes persons
        /// that are missing or whose hash differs. Exceptions are caught, logged and reported, and
        /// the elapsed time is logged.
        /// </summary>
        private void dbSyncUserIds()
        {
            DateTime startTime = DateTime.Now;
            try
            {
                // get list of HashCodes and UserID of all users on controller
                _userIdsAndHashesFromController = dbReadIds(SqlQueryBuilder.TABLE_PERSON);

                // The user sync flag is checked only after the controller's id-to-hash map is
                // loaded, so the field is filled even when syncing is switched off.
                if (_dataHolder.Params.Value.GetParamAsBool(MelsaNiaControllerDataHolder.PARAM_DISABLE_USER_SYNC))
                {
                    return;
                }

                // смотрим каких пользователей нет в спр, удаляем эти ID из списка ID пользователей на контроллере
                HashSet<int> intellectUserIdsHashSet = new HashSet<int>(SprParser.Get().IntellectUsers.Select(user => Convert.ToInt32(user.Key)));
                // Host user keys are converted with Convert.ToInt32, so a non-numeric key throws
                // and ends the pass through the catch below.
                HashSet<int> userIdsToDelete = new HashSet<int>(_userIdsAndHashesFromController.Keys);
                userIdsToDelete.ExceptWith(intellectUserIdsHashSet);
                // Deleting first means the insert and update pass below works only on persons the
                // host still has.
                deleteUsersWithBatching(userIdsToDelete);
                

                // вставляем пользователей, которых нет, и обновляем тех, чьи хэши не совпадают
                updateAndInsertPersonsWithBatching();
            }
            catch (Exception e)
            {
                Program.Log.InfoFormat("Failed to dbSyncUserIds. Exception: {0}", e.ToString());
                _dataHolder.SendErrorMessage(String.Format(Resources.FailSyncUserIds, e.Message));
            }
            Program.Log.InfoFormat("Users ids were synchronized. It took {0}s", (DateTime.Now - startTime).TotalSeconds);
        }

        /// <summary>
        /// Collects every host user whose id is not on the controller, or whose stored hash differs
        /// from the expected one. The collection is handed to updatePersons.
        /// </summary>
        private void updateAndInsertPersonsWithBatching()
        {
            ConcurrentDictionary<string, User> usersToUpdate = new ConcurrentDictionary<string, User>();
            foreach (var entry in SprParser.Get().IntellectUsers)
            {
                // Int32.Parse throws on a non-numeric key, and the exception reaches
                // dbSyncUserIds' handler.
                int userId = Int32.Parse(entry.Key);
                if (_userIdsAndHashesFromController.ContainsKey(userId))
                {
                    int hashCodeFromController = _userIdsAndHashesFromController[userId];
                    int intellectHashCode;
                    // A user without a hash is skipped and stays as it is on the controller. The
                    // warning text speaks of access levels but refers to this user's key.
                    if (!HashCodesCache.Get().GetHashCodeForUser(entry.Value, out intellectHashCode))
                    {
                        Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", entry.Key);
                        continue;
                    }
                    if (hashCodeFromController != intellectHashCode)
                    {
                        usersToUpdate[entry.Key] = entry.Value;
                    }
                }
                else
                {
                    usersToUpdate[entry.Key] = entry.Value;
                }
            }
            // Users whose hashes match are not included, so an unchanged person is not rewritten.
            updatePersons(usersToUpdate);
        }

        /// <summary>
        /// Deletes persons in chunks of MIN_VIRTUAL_READER_NUMBER ids. Each chunk runs one command
        /// that removes cards, person-to-level links and person rows for the ids in an IN list. An
        /// empty set returns at once, so no empty IN list is built.
        /// </summary>
        private void deleteUsersWithBatching(HashSet<int> userIdsToDeleteHashSet)
        {
            if (userIdsToDeleteHashSet.Count == 0) return;
            List<int> userIdsToDeleteList = userIdsToDeleteHashSet.ToList();

            int userIdsPerRequestCount = MIN_VIRTUAL_READER_NUMBER;
            // This is the ceiling of count divided by chunk size. For example, with a chunk size
            // of 100, 250 ids give (249 / 100) + 1 = 3 commands covering 100, 100 and 50 ids.
            int requestsCountTotal = (userIdsToDeleteList.Count - 1) / userIdsPerRequestCount + 1;

            for (int i = 0; i < requestsCountTotal; i++)
            {
                StringBuilder userIds = new StringBuilder("(");
                // Ids are taken from the front of the list and removed as they are used, so each
                // chunk starts where the last one ended.
                for (int j = 0; j < userIdsPerRequestCount && userIdsToDeleteList.Count > 0; j++, userIdsToDeleteList.RemoveAt(0))
                {
                    int userId = userIdsToDeleteList[0];
                    userIds.Append(userId).Append(',');
                }
                // Убираем последнюю запятую и закрываем скобочку
                userIds.Length--;
                // The trailing comma is dropped by shortening the builder before the closing
                // bracket; each chunk has at least one id, so this never cuts the opening bracket.
                userIds.Append(')');

                // The command comes from the connection as a MySqlCommand and is disposed after
                // each chunk.
                using (MySqlCommand mySqlQueryCommandTransaction = _dbConnection.CreateCommand())
                {
                    // Child rows are deleted before person rows, in the same order used by the
                    // single-person deletes.
                    mySqlQueryCommandTransaction.CommandText = String.Format(@"DELETE FROM {0} WHERE {1} IN {2}; ",
                                            SqlQueryBuilder.TABLE_CARDS, SqlQueryBuilder.COLUMN_CARDS_PERSON_ID, userIds);
                    mySqlQueryCommandTransaction.CommandText += String.Format(@"DELETE FROM {0} WHERE {1} IN {2}; ",
                                            SqlQueryBuilder.TABLE_PERSON_ACCESS_LEVEL, SqlQueryBuilder.COLUMN_PERSON_ACCESS_LEVEL_PERSON_ID, userIds);
                    mySqlQueryCommandTransaction.CommandText += String.Format(@"DELETE FROM {0} WHERE {1} IN {2}; ",
                                            SqlQueryBuilder.TABLE_PERSON, SqlQueryBuilder.COLUMN_PERSON_ID, userIds);
                    mySqlQueryCommandTransaction.ExecuteNonQuery();
                }
            }
        }
    }
}
