/*
 * Copies the person, card, access-level and timezone data held in UsersStorage into a MySQL
 * database through _dbConnection, using SQL text built with string.Format. Persons are written
 * either in bulk by updatePersons, which groups users into batches and replaces their kdCards,
 * axxPerson2AccessLevel and axxPerson rows one batch at a time, or one by one by dbInsertPerson.
 * Timezones and levels are inserted or updated one row at a time, and the hash code from
 * HashCodesCache goes into the tag column last; dbReadIds later reads it back as an Id-to-tag map.
 * Long-running methods pass one lastReadEventsTime by ref through checkEvents, so
 * ReadEventsAndUpdateStates runs between SQL steps whenever more than two seconds have passed.
 * Built-in always and never timezones and levels use ALWAYS_NUMBER and NEVER_NUMBER, which
 * getDbTimezoneId returns for the ids -1 and -2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DRAREREX.Commands;
using DRAREREX.Events;
using DRAREREX.Exceptions;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.Code.Config;
using MelsaNia.Code.Controllers;
using MelsaNia.Code.Controllers.CommandNone;
using MelsaNia.Code.Controllers.CommandParsers;
using MelsaNia.Code.Controllers.EventParsers;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Replaces the database rows of every non-blocked user whose Id parses as an int. It first
        /// builds a UserSql set of value tuples for each user, then sends them in batches: delete
        /// the old cards, level links and person rows, then insert the new ones. Returns false when
        /// checkDuplicateCards fails or any statement throws. Returns true otherwise, including
        /// when no user qualifies. Blocked users and users with a non-numeric Id are never
        /// enqueued, so this method leaves their existing rows untouched.
        /// </summary>
        private bool updatePersons()
        {
            // Nothing is written to the database unless the duplicate-card check passes.
            if (!checkDuplicateCards())
            {
                return false;
            }

            // commandBeg is only used by the timing log in the finally block.
            DateTime commandBeg = DateTime.Now;
            // Starting the throttle clock at now means the first checkEvents call reads events
            // only after the user loop has taken more than two seconds.
            DateTime lastReadEventsTime = DateTime.Now;

            try
            {
                // Queue of per-user SQL fragments, built in full before any statement runs and
                // then dequeued in batches.
                Queue<UserSql> userSqls = new Queue<UserSql>();

                foreach(var pair in UsersStorage.SprParser.Get().IntellectUsers)
                {
                    UserSql dbUser = new UserSql();
                    // The key is escaped and wrapped in quotes below, so it can go inside the IN
                    // (...) list of the batch DELETE statements.
                    string escapedUserId = MySqlHelper.EscapeString(pair.Key);

                    dbUser.DeleteId = "'" + escapedUserId + "'";

                    // DeleteId is already set at this point, but the continue skips the Enqueue,
                    // so a blocked user gets no delete either.
                    if(pair.Value.IsBlocked)
                    {
                        continue;
                    }
                    
                    int intUserId;
                    // The numeric form of Id is what goes into every inserted tuple; the quoted
                    // key is used only for the deletes.
                    if(!Int32.TryParse(pair.Value.Id, out intUserId))
                    {
                        Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}",
                                               pair.Value.Id);
                        continue;
                    }

                    // A user with no parsable pin gets a new random pin on every run (see
                    // getPinCode).
                    long pinCode = getPinCode(pair.Value);
                    // Tuple order matches the axxPerson column list (Id, Begin, End, PinCode) of
                    // the batch INSERT.
                    dbUser.InsertAxxPerson = String.Format("({0},{1},{2},{3})",
                                                           intUserId,
                                                           dateTimeToString(pair.Value.Begin),
                                                           dateTimeToString(pair.Value.Expired),
                                                           pinCode);

                    foreach(UsersStorage.User.Card card in pair.Value.Cards)
                    {
                        // Only cards accepted by checkCard are stored; a user may end up with no
                        // cards.
                        if(checkCard(card))
                        {
                            dbUser.InsertKdCards.Add(String.Format("({0},{1},{2})",
                                                                   card.Facility,
                                                                   card.Code,
                                                                   intUserId));
                        }
                    }

                    foreach(UsersStorage.User.LevelInfo level in pair.Value.Levels)
                    {
                        int dbLevelId;

                        // Levels with no database id are skipped; the person is still inserted.
                        if(!getDbLevelId(level.Id, out dbLevelId))
                        {
                            continue;
                        }

                        // Temporary links carry their own Begin and End; permanent ones store NULL
                        // in both columns.
                        if(level.Temporary)
                        {
                            dbUser.InsertAxxPersonToAccessLevel.Add(String.Format("({0},{1},{2},{3})",
                                                                                  dbLevelId,
                                                                                  intUserId,
                                                                                  dateTimeToString(level.Begin),
                                                                                  dateTimeToString(level.End)));
                        }
                        else
                        {
                            dbUser.InsertAxxPersonToAccessLevel.Add(String.Format("({0},{1},NULL,NULL)", dbLevelId, intUserId));
                        }
                    }
                    
                    userSqls.Enqueue(dbUser);
                }

                // With no qualifying users, no DELETE or INSERT is sent and the run counts as a
                // success.
                if(userSqls.Count < 1)
                {
                    return true;
                }

                checkEvents(ref lastReadEventsTime);

                // The batch size reuses the value of MIN_VIRTUAL_READER_NUMBER.
                const int maxUsersPerSqlRequest = MIN_VIRTUAL_READER_NUMBER;
                // Ceiling division, safe because the count is at least 1 here. For example, 250
                // users with a batch size of 100 give (249 / 100) + 1 = 3 batches of 100, 100 and
                // 50.
                int iterationCount = (userSqls.Count - 1) / maxUsersPerSqlRequest + 1;

                for(int i = 0; i < iterationCount; i++)
                {
                    StringBuilder dbIdsBuilder = new StringBuilder("(");

                    StringBuilder insertAxxPersonRequestBuilder = new StringBuilder();
                    StringBuilder insertKdCardsValuesStrBuilder = new StringBuilder();
                    StringBuilder insertAxxPerson2AccessLevelValuesStrBuilder = new StringBuilder();

                    // Stops at the batch size or when the queue runs out, so only the last batch
                    // can be shorter.
                    for(int j = 0; j < maxUsersPerSqlRequest && userSqls.Count != 0; j++)
                    {
                        UserSql sql = userSqls.Dequeue();

                        dbIdsBuilder.Append(sql.DeleteId).Append(',');

                        insertAxxPersonRequestBuilder.Append(sql.InsertAxxPerson).Append(',');

                        foreach(string kdCardSql in sql.InsertKdCards)
                        {
                            insertKdCardsValuesStrBuilder.Append(kdCardSql).Append(',');
                        }

                        foreach(string personToLevelSql in sql.InsertAxxPersonToAccessLevel)
                        {
                            insertAxxPerson2AccessLevelValuesStrBuilder.Append(personToLevelSql).Append(',');
                        }
                    }

                    // Every batch holds at least one user, so the ids list always ends with a
                    // comma to drop. For example, "('5','7'," becomes "('5','7')".
                    dbIdsBuilder.Length--;
                    dbIdsBuilder.Append(')');
                    // The persons list is never empty either, because each user adds exactly one
                    // tuple.
                    insertAxxPersonRequestBuilder.Length--;

                    // The card and level lists can be empty when no user in the batch has valid
                    // cards or mapped levels, so they are trimmed only when non-empty.
                    if(insertKdCardsValuesStrBuilder.Length > 0)
                    {
                        insertKdCardsValuesStrBuilder.Length--;
                    }

                    if(insertAxxPerson2AccessLevelValuesStrBuilder.Length > 0)
                    {
                        insertAxxPerson2AccessLevelValuesStrBuilder.Length--;
                    }

                    checkEvents(ref lastReadEventsTime);

                    // One command object is reused for all six statements of the batch by changing
                    // CommandText.
                    using(MySqlCommand command = _dbConnection.CreateCommand())
                    {
                        // Dependent rows (cards, then level links) are deleted before the person
                        // rows they point to, and the inserts below run in the opposite order.
                        command.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}",
                                                            "kdCards",
                                                            "PersonId",
                                                            dbIdsBuilder);
                        command.ExecuteNonQuery();

                        checkEvents(ref lastReadEventsTime);

                        command.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}",
                                                            "axxPerson2AccessLevel",
                                                            "PersonId",
                                                            dbIdsBuilder);
                        command.ExecuteNonQuery();

                        checkEvents(ref lastReadEventsTime);
                        
                        command.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}",
                                                            "axxPerson",
                                                            "Id",
                                                            dbIdsBuilder);
                        command.ExecuteNonQuery();

                        checkEvents(ref lastReadEventsTime);

                        // The persons are inserted before their cards and level links, which refer
                        // to them by PersonId.
                        command.CommandText = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}",
                                                            "axxPerson",
                                                            "Id",
                                                            "Begin",
                                                            "End",
                                                            "PinCode",
                                                            insertAxxPersonRequestBuilder);
                        command.ExecuteNonQuery();

                        checkEvents(ref lastReadEventsTime);

                        // Like the level links below, a batch in which no user has a valid card
                        // produces no statement at all.
                        if(insertKdCardsValuesStrBuilder.Length > 0)
                        {
                            command.CommandText = string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}",
                                                                "kdCards",
                                                                "cardPrx",
                                                                "cardNum",
                                                                "PersonId",
                                                                insertKdCardsValuesStrBuilder);
                            command.ExecuteNonQuery();

                            checkEvents(ref lastReadEventsTime);
                        }

                        // Same test as the card list above, done through ToString.
                        if(!String.IsNullOrEmpty(insertAxxPerson2AccessLevelValuesStrBuilder.ToString()))
                        {
                            command.CommandText = string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}",
                                                                "axxPerson2AccessLevel",
                                                                "AccessLevelId",
                                                                "PersonId",
                                                                "Begin",
                                                                "End",
                                                                insertAxxPerson2AccessLevelValuesStrBuilder);
                            command.ExecuteNonQuery();

                            checkEvents(ref lastReadEventsTime);
                        }
                    }
                }

                return true;
            }
            catch(Exception e)
            {
                // The exception is logged and false is returned. Batches already sent stay in the
                // database, because this method opens no transaction.
                Program.Log.InfoFormat("Failed to updatePersons. Exception: {0}", e);
                return false;
            }
            finally
            {
                // Runs on success and on failure, so the elapsed time is always logged, under the
                // name sendAccouts.
                Program.Log.InfoFormat("sendAccouts took: {0} seconds", (DateTime.Now - commandBeg).TotalSeconds);
            }
        }

        /// <summary>
        /// Throttles event reading during long database work. The callers share one timestamp by
        /// ref, and ReadEventsAndUpdateStates runs only when more than two seconds have passed
        /// since it was last set. The timestamp is reset after the read finishes, so the time the
        /// read itself takes is not counted toward the next interval.
        /// </summary>
        private void checkEvents(ref DateTime lastReadEventsTime)
        {
            if((DateTime.Now - lastReadEventsTime).TotalSeconds > 2)
            {
                DateTime readStarted = DateTime.Now;
                ReadEventsAndUpdateStates();
                Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (DateTime.Now - readStarted).TotalMilliseconds);
                lastReadEventsTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Syncs timezones before levels. If the timezone sync throws, the level sync is skipped,
        /// and the exception is logged and reported as false.
        /// </summary>
        private bool syncIds()
        {
            try
            {
                dbSyncTimezoneIds();
                dbSyncLevelIds();
                return true;
            }
            catch(Exception e)
            {
                Program.Log.InfoFormat("Failed to syncIds. Exception: {0}", e);
                return false;
            }
        }

        /// <summary>
        /// Reads every row of tableName into a map from Id to the hash in the tag column. An empty
        /// or non-numeric tag maps to 0, because TryParse leaves its out value at 0 on failure. A
        /// non-numeric Id makes Int32.Parse throw. If an Id repeats, the last row read wins,
        /// because the indexer overwrites.
        /// </summary>
        private Dictionary<int, int> dbReadIds(string tableName)
        {
            MySqlCommand getHashesCommand = _dbConnection.CreateCommand();
            getHashesCommand.CommandText = string.Format("SELECT {0}, {1} from {2}",
                                                         "Id",
                                                         "tag",
                                                         tableName);

            var result = new Dictionary<int, int>();
            using(MySqlDataReader reader = getHashesCommand.ExecuteReader())
            {
                while(reader.Read())
                {
                    int hash = 0;

                    //hash code may not be set
                    Int32.TryParse(reader["tag"].ToString(), out hash);

                    result[Int32.Parse(reader["Id"].ToString())] = hash;
                }
            }

            return result;
        }

        /// <summary>
        /// Level items and week schedule items are cleared before axxTimezone because both have a
        /// TimezoneId column that points at it.
        /// </summary>
        private void dbDeleteAllTimezones(ref DateTime lastReadEventsTime)
        {
            dbFastClearTable("axxAccessLevelItem", ref lastReadEventsTime);
            dbFastClearTable("axxWeekScheduleItem", ref lastReadEventsTime);
            dbFastClearTable("axxTimezone", ref lastReadEventsTime);
        }

        /// <summary>
        /// Removes every row that uses the timezone (level items, schedule items, shift work items)
        /// before the axxTimezone row itself.
        /// </summary>
        private void dbDeleteTimezone(int id)
        {
            dbExecNonQuery(
                string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "TimezoneId", id));

            dbExecNonQuery(string.Format("DELETE FROM {0} where {1} = {2}",
                                         "axxWeekScheduleItem",
                                         "TimezoneId",
                                         id));

            dbExecNonQuery(string.Format("DELETE FROM {0} where TimezoneId = {1}",
                                         "axxShiftWorkItem",
                                         id));

            dbExecNonQuery(string.Format("DELETE FROM {0} where id = {1}",
                                         "axxTimezone",
                                         id));
        }

        /// <summary>
        /// Inserts the timezone row, then its intervals, then the tag. If the cache has no hash for
        /// the timezone, nothing is written. Because the tag is written last, a run that fails
        /// partway leaves the tag unset, and dbReadIds then reads it as 0.
        /// </summary>
        private void dbInsertTimezone(UsersStorage.Timezone tz)
        {
            int hashCode;
            if(!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
            {
                Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
                return;
            }

            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})",
                                         "axxTimezone",
                                         "Id",
                                         tz.Number));

            dbInsertTimezoneIntervals(tz);

            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
                                         "axxTimezone",
                                         "tag",
                                         hashCode,
                                         "Id",
                                         tz.Number));
        }

        /// <summary>
        /// Adds one axxWeekScheduleItem row per interval, with times formatted by timeToString and
        /// interval.Day in the Days column. Existing rows are not removed here.
        /// </summary>
        private void dbInsertTimezoneIntervals(UsersStorage.Timezone tz)
        {
            foreach(UsersStorage.Timezone.Interval interval in tz.Intervals)
            {
                dbExecNonQuery(
                    string.Format(
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5} , {6} , {7} , {8})",
                        "axxWeekScheduleItem",
                        "TimezoneId",
                        "Begin",
                        "End",
                        "Days",
                        tz.Number,
                        timeToString(interval.BeginTime),
                        timeToString(interval.EndTime),
                        interval.Day));
            }
        }

        /// <summary>
        /// Keeps the axxTimezone row and the level items that use it, replaces its schedule and
        /// shift work rows, and then rewrites the tag. It inserts no axxTimezone row, so the row
        /// must already exist. When no hash is cached, the method logs and returns without changing
        /// anything.
        /// </summary>
        private void dbUpdateTimezone(UsersStorage.Timezone tz)
        {
            int hashCode;
            if(!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
            {
                Program.Log.InfoFormat(
                    "Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}",
                    tz.Number);
                return;
            }

            dbExecNonQuery(
                string.Format("DELETE FROM {0} WHERE {1} = {2}", 
                              "axxWeekScheduleItem",
                              "TimezoneId",
                              tz.Number));

            dbExecNonQuery(
                string.Format("DELETE FROM {0} WHERE {1} = {2}", 
                              "axxShiftWorkItem",
                              "TimezoneId",
                              tz.Number));

            dbInsertTimezoneIntervals(tz);

            dbExecNonQuery(
                string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
                              "axxTimezone",
                              "tag",
                              hashCode,
                              "Id",
                              tz.Number));
        }

        /// <summary>
        /// The always and never timezones are inserted before the levels, because the level items
        /// added afterwards refer to them as TimezoneId.
        /// </summary>
        private void dbInsertAlwaysNeverTimezonesAndLevels(ref DateTime lastReadEventsTime)
        {
            checkEvents(ref lastReadEventsTime);
            insertAlwaysTimezone();
            insertNeverTimezone();

            checkEvents(ref lastReadEventsTime);
            insertEverywhereLevel(ref lastReadEventsTime);
            insertNowhereLevel(ref lastReadEventsTime);
        }

        /// <summary>
        /// Creates the NEVER_NUMBER level with one item per physical reader address (1 to
        /// MAX_READER_ADDR) and per virtual reader address (MIN_VIRTUAL_READER_NUMBER to
        /// MAX_VIRTUAL_READER_NUMBER). Every item uses the never timezone, and all items go in one
        /// multi-row INSERT.
        /// </summary>
        private void insertNowhereLevel(ref DateTime lastReadEventsTime)
        {
            //insert level
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel",
                                                  new NameValueCollection {{"Id", NEVER_NUMBER.ToString()}}));

            //insert level items
            List<string> values = new List<string>();

            for(int readerNumber = 1; readerNumber <= MAX_READER_ADDR; readerNumber++)
            {
                values.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, readerNumber));
            }

            for(int readerNumber = MIN_VIRTUAL_READER_NUMBER; readerNumber <= MAX_VIRTUAL_READER_NUMBER; readerNumber++)
            {
                values.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, readerNumber));
            }

            // The list is empty only when both address ranges are empty. An INSERT with no VALUES
            // tuples would be invalid SQL.
            if(values.Count == 0)
            {
                return;
            }

            StringBuilder commandBuilder = new StringBuilder();
            commandBuilder.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}) VALUES ",
                                        "axxAccessLevelItem",
                                        "AccessLevelId",
                                        "TimezoneId",
                                        "ReaderAddress");
            //insert all values to this request
            commandBuilder.Append(String.Join(",", values));
            commandBuilder.Append(";");

            dbExecNonQuery(commandBuilder.ToString());
        }

        /// <summary>
        /// The never timezone gets a single schedule item from 00:00:00 to 00:00:00 with Days set
        /// to 0.
        /// </summary>
        private void insertNeverTimezone()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone",
                                                  new NameValueCollection { { "Id", NEVER_NUMBER.ToString() } }));

            dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem",
                                      new NameValueCollection
                                      {
                                          { "TimezoneId", NEVER_NUMBER.ToString() },
                                          { "Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) },
                                          { "End", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) },
                                          { "Days", "0" },
                                      }));
        }

        /// <summary>
        /// The always timezone gets a single schedule item from 00:00:00 to 23:59:59 with Days 127,
        /// which is binary 1111111, the seven low bits set.
        /// </summary>
        private void insertAlwaysTimezone()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone",
                                                  new NameValueCollection { { "Id", ALWAYS_NUMBER.ToString() } }));

            dbExecNonQuery(
                SqlQueryBuilder.INSERT("axxWeekScheduleItem",
                                  new NameValueCollection
                                  {
                                      {"TimezoneId", ALWAYS_NUMBER.ToString()},
                                      {"Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0))},
                                      { "End", timeToString(new DateTime(1, 1, 1, 23, 59, 59)) },
                                      { "Days", "127"}
                                  }));
        }

        /// <summary>
        /// Builds the address of a virtual reader for an elevator floor. With
        /// MIN_VIRTUAL_READER_NUMBER written as M, group 2 and floor 5 give 100000 + 2M + 5. Floors
        /// of different groups stay apart only while floorId is below M.
        /// </summary>
        private int getFloorReaderAddress(int koneGroup, int floorId)
        {
            return 100000 + MIN_VIRTUAL_READER_NUMBER*koneGroup + floorId;
        }

        /// <summary>
        /// Same scheme as the floor addresses but based at 200000, so call-type addresses stay
        /// separate from floor addresses as long as each range stays below 100000.
        /// </summary>
        private int getCallTypeReaderAddress(int koneGroupNumber, int ctNumber)
        {
            return 200000 + MIN_VIRTUAL_READER_NUMBER * koneGroupNumber + ctNumber;
        }

        /// <summary>
        /// Creates the ALWAYS_NUMBER level, then its reader, call-type and floor items, each added
        /// by a separate multi-row INSERT.
        /// </summary>
        private void insertEverywhereLevel(ref DateTime lastReadEventsTime)
        {
            //insert level
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel",
                                                  new NameValueCollection {{"Id", ALWAYS_NUMBER.ToString()}}));

            //insert level items
            insertEverywhereLevelReaders();
            insertEverywhereLevelCallTypes();
            insertEverywhereLevelFloors();
        }

        /// <summary>
        /// Adds an always-timezone item for every physical and virtual reader address. For a
        /// physical address that has a configured reader, UsePinCard is that reader's _pin
        /// parameter; for unconfigured addresses and all virtual addresses it is 0.
        /// </summary>
        private void insertEverywhereLevelReaders()
        {
            List<string> levelItemParams = new List<string>();

            //insert level item
            for(int readerNumber = 1; readerNumber <= MAX_READER_ADDR; readerNumber++)
            {
                int pinCode = 0;
                // The result is cast to Reader, so a reader found here that is not a Reader throws
                // InvalidCastException.
                BaseReader reader = findReaderByAddress(readerNumber);
                if(reader != null)
                {
                    pinCode = ((Reader) reader).Parameters.GetParamAsInt32("_pin");
                }

                levelItemParams.Add(string.Format("({0},{1},{2},{3})", ALWAYS_NUMBER, ALWAYS_NUMBER, readerNumber, pinCode));
            }

            for(int readerNumber = MIN_VIRTUAL_READER_NUMBER; readerNumber <= MAX_VIRTUAL_READER_NUMBER; readerNumber++)
            {
                levelItemParams.Add(string.Format("({0},{1},{2},{3})", ALWAYS_NUMBER, ALWAYS_NUMBER, readerNumber, 0));
            }

            if(levelItemParams.Count == 0)
            {
                return;
            }

            StringBuilder commandBuilder = new StringBuilder();
            commandBuilder.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ",
                                        "axxAccessLevelItem",
                                        "AccessLevelId",
                                        "TimezoneId",
                                        "ReaderAddress",
                                        "UsePinCard");

            //insert all values to this request
            commandBuilder.Append(String.Join(",", levelItemParams));
            commandBuilder.Append(";");

            dbExecNonQuery(commandBuilder.ToString());
        }

        /// <summary>
        /// Adds an always-level item for each call type of the controller's KONE group, at the
        /// address from getCallTypeReaderAddress. The column list puts ReaderAddress before
        /// TimezoneId, and the tuples follow that order. When the group is not found, nothing is
        /// inserted.
        /// </summary>
        private void insertEverywhereLevelCallTypes()
        {
            var group = KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (group == null)
            {
                return;
            }

            List<string> levelItemParams = new List<string>();

            //insert level item
            foreach (var ct in group["MELSANIA_KONE_GROUP_CT"])
            {
               // PermissionKe starts as the _lifts value with bit 30 turned off;
               // dbInsertAccessLevelItems instead sets bit 30 from !accessPoint.NotDownload.
               int permissionKe = ct.GetParamAsInt32("_lifts");
               permissionKe = permissionKe.SetBit(30, false);
               int numberOfPassengers = ct.GetParamAsInt32("_number_passengers");
               // The passenger count is added shifted by 8 bits. For example, _lifts 5 and 3
               // passengers give 5 + (3 << 8) = 773.
               permissionKe += (numberOfPassengers << 8);
               // This assumes the group settings always hold at least one MELSANIA_KONE_GROUP
               // entry. Index 0 throws otherwise.
               int readerNumber = getCallTypeReaderAddress(group["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), ct.GetParamAsInt32("_number"));

               levelItemParams.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, readerNumber, ALWAYS_NUMBER, permissionKe));
            }

            // Empty when the group has no call types, in which case no statement is sent.
            if(levelItemParams.Count == 0)
            {
                return;
            }

            StringBuilder commandBuilder = new StringBuilder();
            commandBuilder.Append(String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ",
                                        "axxAccessLevelItem",
                                        "AccessLevelId",
                                        "ReaderAddress",
                                        "TimezoneId",
                                        "PermissionKe"));

            //insert all values to this request
            commandBuilder.Append(String.Join(",", levelItemParams));
            commandBuilder.Append(";");

            dbExecNonQuery(commandBuilder.ToString());
        }

        /// <summary>
        /// Adds an always-level item for each floor of the KONE group. PermissionKe bit 0 comes
        /// from _front_side_served and bit 1 from _rear_side_served, so a floor served on both
        /// sides gets 3 and a front-only floor gets 1. Unlike level items built from access points,
        /// bit 29 is never set here.
        /// </summary>
        private void insertEverywhereLevelFloors()
        {
            var group = KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (group == null)
            {
                return;
            }

            List<string> levelItemParams = new List<string>();

            //insert level item
            foreach (var floor in group["MELSANIA_KONE_GROUP_FLOOR"])
            {
                // Like the call types, the group number is taken from the first
                // MELSANIA_KONE_GROUP entry.
                int readerNumber = getFloorReaderAddress(group["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), floor.GetParamAsInt32("_floor_id"));
                int permissionKe = 0;
                permissionKe = permissionKe.SetBit(0, floor.GetParamAsBool("_front_side_served"));
                permissionKe = permissionKe.SetBit(1, floor.GetParamAsBool("_rear_side_served"));

                levelItemParams.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, readerNumber, ALWAYS_NUMBER, permissionKe));
            }

            if (levelItemParams.Count == 0)
            {
                return;
            }

            StringBuilder commandBuilder = new StringBuilder();
            commandBuilder.Append(String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ",
                                        "axxAccessLevelItem",
                                        "AccessLevelId",
                                        "ReaderAddress",
                                        "TimezoneId",
                                        "PermissionKe"));

            //insert all values to this request
            commandBuilder.Append(String.Join(",", levelItemParams));
            commandBuilder.Append(";");

            dbExecNonQuery(commandBuilder.ToString());
        }

        /// <summary>
        /// Person links and level items are cleared before axxAccessLevel, since both point to
        /// levels by AccessLevelId.
        /// </summary>
        private void dbDeleteAllLevels(ref DateTime lastReadEventsTime)
        {
            dbFastClearTable("axxPerson2AccessLevel", ref lastReadEventsTime);
            dbFastClearTable("axxAccessLevelItem", ref lastReadEventsTime);
            dbFastClearTable("axxAccessLevel", ref lastReadEventsTime);
        }

        /// <summary>
        /// Removes the level's items and person links before the level row itself.
        /// </summary>
        private void dbDeleteLevel(int levelId)
        {
            dbExecNonQuery(
                string.Format("DELETE FROM {0} WHERE {1} = {2}",
                              "axxAccessLevelItem",
                              "AccessLevelId",
                              levelId));

            dbExecNonQuery(
                string.Format("DELETE FROM {0} WHERE {1} = {2}",
                              "axxPerson2AccessLevel",
                              "AccessLevelId",
                              levelId));

            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}",
                                         "axxAccessLevel",
                                         "Id",
                                         levelId));
        }

        /// <summary>
        /// Same order as dbInsertTimezone: insert the level row, then its items, then the tag.
        /// Nothing is written when the cache has no hash for the level.
        /// </summary>
        private void dbInsertLevel(UsersStorage.Level level)
        {
            int hashCode;
            if(!HashCodesCache.Get().GetHashCodeForLevel(level, out hashCode))
            {
                Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                return;
            }

            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})",
                                         "axxAccessLevel",
                                         "Id",
                                         level.Number));

            dbInsertAccessLevelItems(level);

            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
                                         "axxAccessLevel",
                                         "tag",
                                         hashCode,
                                         "Id",
                                         level.Number));
        }

        /// <summary>
        /// Replaces only the level's items and then the tag. The axxAccessLevel row and the person
        /// links stay as they are. No hash means no change.
        /// </summary>
        private void dbUpdateLevel(UsersStorage.Level level)
        {
            int hashCode;
            if(!HashCodesCache.Get().GetHashCodeForLevel(level, out hashCode))
            {
                Program.Log.InfoFormat("Failed to update access level. Level: {0}", level.Number);
                return;
            }

            dbExecNonQuery(
                string.Format("DELETE FROM {0} WHERE {1} = {2}",
                              "axxAccessLevelItem",
                              "AccessLevelId",
                              level.Number));

            dbInsertAccessLevelItems(level);

            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
                                         "axxAccessLevel",
                                         "tag",
                                         hashCode,
                                         "Id",
                                         level.Number));
        }

        /// <summary>
        /// Inserts one axxAccessLevelItem row for each access point of the level whose timezone
        /// maps to a database id. Readers and virtual readers are matched by type and id and get
        /// UsePinCard plus arm and disarm flags. KONE call types and floors are matched by SourceId
        /// within the controller's group and get a PermissionKe bit mask instead.
        /// </summary>
        private void dbInsertAccessLevelItems(UsersStorage.Level level)
        {
            // Physical and virtual readers are merged into one list so that one Find covers both
            // reader types.
            List<BaseChild> readers = new List<BaseChild>(findAllReaders());
            readers.AddRange(findAllVirtualReaders());

            findAllKoneCTs();
            findAllKoneFloors();

            foreach (UsersStorage.Level.AccessPoint accessPoint in level.AccessPoints)
            {
                int timezoneId;
                // Access points whose timezone is neither built-in nor known to UsersStorage are
                // skipped.
                if(!getDbTimezoneId(accessPoint.TimeZone, out timezoneId))
                {
                    continue;
                }

                if(accessPoint.Type == "MELSANIA_READER" || accessPoint.Type == "MELSANIA_VIRTUAL_READER")
                {
                    // Find returns the first reader whose type and id both match. A match without
                    // a Number cannot give a ReaderAddress, so it is skipped.
                    var reader = readers.Find(r => r.IntellectType == accessPoint.Type && r.IntellectId == accessPoint.Id);
                    if (reader != null && reader.Number.HasValue)
                    {
                        // UsePinCard comes from the reader's _pin parameter, and Arm and Disarm
                        // are stored as 1 or 0.
                        dbExecNonQuery(
                            string.Format(
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                            "axxAccessLevelItem",
                            "AccessLevelId",
                            "ReaderAddress",
                            "TimezoneId",
                            "UsePinCard",
                            "PermmisionToArmZone",
                            "PermmisionToDisarmZone",
                            level.Number,
                            reader.Number,
                            timezoneId,
                            reader.Parameters.GetParamAsInt32("_pin"),
                            accessPoint.Arm ? 1 : 0,
                            accessPoint.Disarm ? 1 : 0));
                    }
                }
                else if (accessPoint.Type == "MELSANIA_KONE_GROUP_CT")
                {
                    // Call-type points need the controller's _kone_group setting; without one, the
                    // point is skipped.
                    string group = _dataHolder.Params.Value.GetParam("_kone_group");
                    if (String.IsNullOrEmpty(group))
                        continue;

                    var elevatorGroupSettings = KONE.Storage.Inst.GetKoneGroupSettings(group);
                    if (elevatorGroupSettings == null || !elevatorGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                        continue;

                    // The call type is looked up by its SourceId, and a point with no matching
                    // call type adds no row.
                    var ct = elevatorGroupSettings["MELSANIA_KONE_GROUP_CT"].Find(c => c.SourceId == accessPoint.Id);
                    if (ct != null)
                    {
                        int permissionKe = ct.GetParamAsInt32("_lifts");
                        // Bit 30 is set when the point is to be downloaded, which is when
                        // NotDownload is false.
                        permissionKe = permissionKe.SetBit(30, !accessPoint.NotDownload);
                        int numberOfPassengers = ct.GetParamAsInt32("_number_passengers");
                        // Same layout as the always level: for example, _lifts 5 with 3 passengers
                        // and download allowed gives 5 + (1 << 30) + (3 << 8).
                        permissionKe += (numberOfPassengers << 8);
                        int readerNumber = getCallTypeReaderAddress(elevatorGroupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), ct.GetParamAsInt32("_number"));

                        dbExecNonQuery(
                            string.Format(
                                "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                                "axxAccessLevelItem",
                                "AccessLevelId",
                                "ReaderAddress",
                                "TimezoneId",
                                "PermissionKe",
                                level.Number,
                                readerNumber,
                                timezoneId,
                                permissionKe));
                    }
                }
                else if (accessPoint.Type == "MELSANIA_KONE_GROUP_FLOOR")
                {
                    // Same group lookup as for call types, but checked against the floor list.
                    string group = _dataHolder.Params.Value.GetParam("_kone_group");
                    if (String.IsNullOrEmpty(group))
                        continue;

                    var elevatorGroupSettings = KONE.Storage.Inst.GetKoneGroupSettings(group);
                    if (elevatorGroupSettings == null || !elevatorGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                        continue;

                    var floor = elevatorGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(c => c.SourceId == accessPoint.Id);
                    if (floor != null)
                    {
                        int readerNumber = getFloorReaderAddress(elevatorGroupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), floor.GetParamAsInt32("_floor_id"));
                        int permissionKe = 0;

                        // Starts from the configured sides: bit 0 front, bit 1 rear.
                        permissionKe = permissionKe.SetBit(0, floor.GetParamAsBool("_front_side_served"));
                        permissionKe = permissionKe.SetBit(1, floor.GetParamAsBool("_rear_side_served"));

                        // Disarm without Arm keeps only the rear bit, and Arm without Disarm keeps
                        // only the front bit. Both or neither leave the configured sides
                        // unchanged.
                        if (!accessPoint.Arm && accessPoint.Disarm)
                        {
                            permissionKe = permissionKe.SetBit(0, false);
                        }
                        if (accessPoint.Arm && !accessPoint.Disarm)
                        {
                            permissionKe = permissionKe.SetBit(1, false);
                        }
                        // For example, a floor served on both sides (3) with Arm only becomes 1,
                        // and with download allowed becomes 1 + (1 << 29) = 536870913.
                        permissionKe = permissionKe.SetBit(29, !accessPoint.NotDownload);

                        dbExecNonQuery(
                            string.Format(
                                "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                                "axxAccessLevelItem",
                                "AccessLevelId",
                                "ReaderAddress",
                                "TimezoneId",
                                "PermissionKe",
                                level.Number,
                                readerNumber,
                                timezoneId,
                                permissionKe));
                    }
                }
            }
        }

        /// <summary>
        /// Maps a UsersStorage timezone id to the id stored in the database. -2 maps to
        /// NEVER_NUMBER and -1 to ALWAYS_NUMBER, and ids known to UsersStorage pass through
        /// unchanged. Any other id returns false with -1 in the out value.
        /// </summary>
        private bool getDbTimezoneId(int timezoneId, out int dbTimezoneId)
        {
            switch (timezoneId)
            {
                case -2: //never
                    dbTimezoneId = NEVER_NUMBER;
                    return true;

                case -1: //always
                    dbTimezoneId = ALWAYS_NUMBER;
                    return true;
            }

            if(!UsersStorage.SprParser.Get().IntellectTimeZones.ContainsKey(timezoneId))
            {
                dbTimezoneId = -1;
                return false;
            }

            dbTimezoneId = timezoneId;
            return true;
        }

        /// <summary>
        /// Cards and level links are cleared before axxPerson, since both point to persons by
        /// PersonId.
        /// </summary>
        private void dbDeleteAllPersons(ref DateTime lastReadEventsTime)
        {
            dbFastClearTable("kdCards", ref lastReadEventsTime);
            dbFastClearTable("axxPerson2AccessLevel", ref lastReadEventsTime);
            dbFastClearTable("axxPerson", ref lastReadEventsTime);
        }

        /// <summary>
        /// Deletes the table in chunks until a chunk removes fewer rows than the limit, calling
        /// checkEvents after each chunk. For example, 65000 rows with a limit of 30000 take three
        /// statements (30000, 30000, 5000). Exactly 60000 rows take a third statement that deletes
        /// 0.
        /// </summary>
        private void dbFastClearTable(string tableName, ref DateTime lastReadEventsTime, int deleteRowsPerRequest = 30000)
        {
            //we use this type of command in order to speed up process, otherwise (without LIMIT) it takes very long time (especially for "kdAdgCards" table)
            //see http://www.mysqlperformanceblog.com/2009/05/14/why-mysqls-binlog-do-db-option-is-dangerous/
            string deleteRowsByRequestFormat = string.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
            int rowsDeletedCount;

            do
            {
                rowsDeletedCount = dbExecNonQuery(deleteRowsByRequestFormat);
                checkEvents(ref lastReadEventsTime);
            } while(rowsDeletedCount == deleteRowsPerRequest);
        }

        /// <summary>
        /// Same chunked delete without event reading, and with a larger default chunk size of
        /// 50000.
        /// </summary>
        private void dbFastClearTable(string tableName, int deleteRowsPerRequest = 50000)
        {
            //we use this type of command in order to speed up process, otherwise (without LIMIT) it takes very long time (especially for "kdAdgCards" table)
            //see http://www.mysqlperformanceblog.com/2009/05/14/why-mysqls-binlog-do-db-option-is-dangerous/
            string deleteRowsByRequestFormat = string.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
            int rowsDeletedCount;

            do
            {
                rowsDeletedCount = dbExecNonQuery(deleteRowsByRequestFormat);
            } while(rowsDeletedCount == deleteRowsPerRequest);
        }

        /// <summary>
        /// Single-user path. It inserts the person, each card that passes checkCard, and each level
        /// link with a database id, one statement per row, without deleting existing rows first.
        /// Blocked users and users with a non-numeric Id are skipped. Permanent links omit Begin
        /// and End rather than writing NULL. The final log lists all of the user's level ids,
        /// including those skipped.
        /// </summary>
        private void dbInsertPerson(UsersStorage.User user)
        {
            if(user.IsBlocked)
            {
                return;
            }

            int userId;
            if(!Int32.TryParse(user.Id, out userId))
            {
                Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user.Id);
                return;
            }

            //insert person
            long pinCode = getPinCode(user);
            // user.Id is written as its original string; it has only been checked to parse as an
            // int.
            dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                                         "axxPerson",
                                         "Id",
                                         "Begin",
                                         "End",
                                         "PinCode",
                                         user.Id,
                                         dateTimeToString(user.Begin),
                                         dateTimeToString(user.Expired),
                                         pinCode));

            //insert card
            foreach(UsersStorage.User.Card card in user.Cards)
            {
                if(checkCard(card))
                {
                    dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES ({4},{5},{6})",
                                                 "kdCards",
                                                 "cardPrx",
                                                 "cardNum",
                                                 "PersonId",
                                                 card.Facility,
                                                 card.Code,
                                                 user.Id));
                }
            }

            //insert level
            foreach(UsersStorage.User.LevelInfo acceptLevelInfo in user.Levels)
            {
                int dbLevelId;

                if(!getDbLevelId(acceptLevelInfo.Id, out dbLevelId))
                {
                    continue;
                }

                if(acceptLevelInfo.Temporary)
                {
                    dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                                                 "axxPerson2AccessLevel",
                                                 "AccessLevelId",
                                                 "PersonId",
                                                 "Begin",
                                                 "End",
                                                 dbLevelId,
                                                 user.Id,
                                                 dateTimeToString(acceptLevelInfo.Begin),
                                                 dateTimeToString(acceptLevelInfo.End)));
                }
                else
                {
                    dbExecNonQuery(string.Format("INSERT INTO {0} ({1},{2}) VALUES ({3},{4})",
                                                 "axxPerson2AccessLevel",
                                                 "AccessLevelId",
                                                 "PersonId",
                                                 dbLevelId,
                                                 user.Id));
                }
            }

            //log
            Program.Log.InfoFormat("User {0} was inserted to controller with levels: {1}",
                                   user.Id,
                                   String.Join(",", user.Levels.Select(li => li.Id)));
        }

        /// <summary>
        /// Uses the stored pin when it parses as a long; otherwise a random value from 1000000000
        /// up to Int32.MaxValue - 1 is returned.
        /// </summary>
        private long getPinCode(UsersStorage.User user)
        {
            long pinCode;
            if(Int64.TryParse(user.PinCode, out pinCode))
            {
                return pinCode;
            }

            return generateLongRandom(1000000000, Int32.MaxValue);
        }

        /// <summary>
        /// Returns a value from min to max - 1 using 8 bytes from RandomNumberGenerator. The
        /// remainder modulo (max - min) lies strictly between -(max - min) and max - min, so
        /// Math.Abs cannot overflow, and adding min moves the result into range. For example, with
        /// min 1000000000 and max 2147483647 the result lies between 1000000000 and 2147483646.
        /// </summary>
        private long generateLongRandom(long min, long max)
        {
            byte[] buffer = new byte[8];
            using(RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }
            return Math.Abs(BitConverter.ToInt64(buffer, 0) % (max - min)) + min;
        }
    }
}
