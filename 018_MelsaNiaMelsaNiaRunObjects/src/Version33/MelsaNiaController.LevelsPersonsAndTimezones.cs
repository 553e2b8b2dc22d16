/*
 * Writes the access-control configuration held by SprParser (access levels, timezones, persons
 * with their cards, and holidays) into MySQL tables through the shared _dbConnection, building
 * each SQL statement as text and running it with dbExecNonQuery. The bulk paths (insertAllLevels,
 * updatePersons, and dbFastClearTable with a ref time) call checkEvents between statements; it
 * runs ReadEventsAndUpdateStates once more than two seconds have passed since the caller-owned
 * lastReadEventsTime, so events keep being read during long writes. The per-item methods for
 * levels, timezones and persons issue one statement per row and write a hash code into a tag
 * column after the rows; dbReadIds reads those Id-to-tag pairs back. Source Ids -1 and -2 map to
 * ALWAYS_NUMBER and NEVER_NUMBER, whose timezones and levels dbInsertAlwaysNeverTimezonesAndLevels
 * creates. Every delete sequence removes rows that point at a level, timezone or person before
 * that row itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Properties;

namespace MelsaNia.MelsaNiaRun.Objects.Version33
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Rebuilds every access level with three multi-row statements instead of one statement per
        /// row. The first pass turns each level into value tuples, and the second pass concatenates
        /// them. Then the level Ids are inserted, then their items, then the tag hash codes. A
        /// level with no hash code gets no row, no items and no tag.
        /// </summary>
        private void insertAllLevels(ref DateTime lastReadEventsTime)
        {
            // Physical and virtual readers are searched together; an access point is matched by
            // IntellectType and IntellectId, and Find takes the first match.
            var readers = new List<BaseChild>(findAllReaders());
            readers.AddRange(findAllVirtualReaders());

            var levels = new List<LevelSql>();

            foreach (Level storageLevel in SprParser.Get().IntellectLevels.Values)
            {
                int hashCode;
                // A level whose hash code cannot be obtained is dropped from every statement
                // below, not just the tag update.
                if (!HashCodesCache.Get().GetHashCodeForLevel(storageLevel, out hashCode))
                {
                    Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", storageLevel.Number);
                    continue;
                }

                var curLevel = new LevelSql();
                curLevel.Number = storageLevel.Number;
                curLevel.InsertAccessLevelItems = new List<string>();        
                foreach (Level.AccessPoint ap in storageLevel.AccessPoints)
                {
                    BaseChild reader = readers.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                    int tzid;

                    // An access point is skipped without logging when no reader matches it or its
                    // timezone is neither -1, -2 nor known to SprParser.
                    if (reader != null && getDbTimezoneId(ap.TimeZone, out tzid))
                    {
                        // Tuple order matches the column list AccessLevelId, ReaderAddress,
                        // TimezoneId, UsePinCard, with UsePinCard taken from the reader's "_pin"
                        // parameter.
                        curLevel.InsertAccessLevelItems.Add(string.Format("({0}, {1}, {2}, {3})",
                            storageLevel.Number, reader.Number, tzid, reader.Parameters.GetParamAsInt32("_pin")));
                    }
                }
                // The tuple fills the columns id, name and tag. Because the upsert below updates
                // only tag on duplicate keys, the empty name is used only if the row does not
                // already exist.
                curLevel.UpdateHashCode = string.Format("({0},'',{1})", curLevel.Number, hashCode);
                levels.Add(curLevel);
            }

            StringBuilder levelIds = new StringBuilder();
            StringBuilder insertLevelItemsValues = new StringBuilder();
            StringBuilder updateHashCodeValues = new StringBuilder();
            foreach (LevelSql level in levels)
            {
                // Every tuple is followed by a comma; the trailing one is cut with Length-- before
                // the statement runs, e.g. levels 5 and 7 give "(5),(7)".
                levelIds.AppendFormat("({0})", level.Number).Append(",");
                foreach (string insertIntelItem in level.InsertAccessLevelItems)
                {
                    insertLevelItemsValues.Append(insertIntelItem).Append(",");
                }
                updateHashCodeValues.Append(level.UpdateHashCode).Append(",");
            }

            checkEvents(ref lastReadEventsTime);

            // Each statement is built only when it has at least one tuple, so no "VALUES" clause
            // is ever left empty.
            if (levelIds.Length > 0)
            {
                levelIds.Length--;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}",
                    "axxAccessLevel", "Id", levelIds));

                checkEvents(ref lastReadEventsTime);
            }

            if (insertLevelItemsValues.Length > 0)
            {
                insertLevelItemsValues.Length--;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}", "axxAccessLevelItem",
                    "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", insertLevelItemsValues));

                checkEvents(ref lastReadEventsTime);
            }

            if (updateHashCodeValues.Length > 0)
            {
                updateHashCodeValues.Length--;
                // The level rows were inserted just above, so ON DUPLICATE KEY UPDATE sets only
                // their tag column.
                dbExecNonQuery(String.Format("INSERT INTO axxAccessLevel (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", updateHashCodeValues));

                checkEvents(ref lastReadEventsTime);
            }
        }

        /// <summary>
        /// Scans the cards of all users, blocked ones included, keyed by the (Code, Facility) pair.
        /// The first user seen with a pair is recorded. Each later card with the same pair sends a
        /// CARD_DUPLICATE event naming the current user and that first owner. Scanning continues,
        /// so every duplicate is reported. For example, if user A and then user B hold Code 100 at
        /// Facility 3, one event names B and A and the result is false. The same card twice on one
        /// user is also reported.
        /// </summary>
        private bool checkDuplicateCards()
        {
            var result = true;
            var found = new Dictionary<Tuple<UInt64, UInt64>, string>();
            foreach (var user in SprParser.Get().IntellectUsers.Values)
            {
                foreach (var card in user.Cards)
                {
                    string foundId;
                    if (found.TryGetValue(new Tuple<UInt64, UInt64>(card.Code, card.Facility), out foundId))
                    {
                        var msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
                        msg.SetParam("param0", string.Format(Properties.Resources.CardDuplicate, user.Id, foundId, card.Facility, card.Code));
                        _eventSender.SendEvent(msg);
                        result = false;
                        continue;
                    }

                    // Only the first owner is stored, because duplicates jump past this line via
                    // continue.
                    found[new Tuple<UInt64, UInt64>(card.Code, card.Facility)] = user.Id;
                }
            }

            return result;
        }

        /// <summary>
        /// Refuses to write anything if duplicate cards exist. Otherwise it builds one UserSql per
        /// unblocked user and processes them in batches. For each batch it deletes the users'
        /// cards, level links and person rows, then reinserts them. Any exception is logged and
        /// yields false. The elapsed time is logged in finally whatever the outcome.
        /// </summary>
        private bool updatePersons()
        {
            if (!checkDuplicateCards())
            {
                return false;
            }

            // changedUsers is only the start time for the duration log in finally.
            var changedUsers = DateTime.Now;
            // Starting the event timer at now means the first event read happens only after two
            // seconds of work.
            var lastReadEventsTime = DateTime.Now;
            try
            {
                var users = new Queue<UserSql>();
                foreach (var user in SprParser.Get().IntellectUsers)
                {
                    var curUser = new UserSql();
                    // The delete key is the escaped, quoted dictionary key, while the inserts
                    // below use the user's Id parsed as an int.
                    var userId = string.Format("'{0}'", MySqlHelper.EscapeString(user.Key));
                    curUser.DeleteId = userId;

                    // Blocked users are never queued, so this method neither deletes nor inserts
                    // their rows.
                    if (!user.Value.IsBlocked)
                    {
                        int userIdInt;
                        if (!int.TryParse(user.Value.Id, out userIdInt))
                        {
                            Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user.Value.Id);
                            continue;
                        }

                        // getPinCode returns the stored PIN when it parses as a long, otherwise a
                        // fresh random value.
                        var pin = getPinCode(user.Value);
                        curUser.InsertAxxPerson = string.Format("({0},{1},{2},{3})", 
                            userIdInt, dateTimeToString(user.Value.Begin), dateTimeToString(user.Value.Expired), pin);

                        foreach (var card in user.Value.Cards)
                        {
                            if (!checkCard(card))
                            {
                                continue;
                            }

                            curUser.InsertKdCards.Add(
                                string.Format("({0},{1},{2})", card.Facility, card.Code, userIdInt));
                        }

                        foreach (User.LevelInfo li in user.Value.Levels)
                        {
                            int dbLevelId;
                            // Levels that are not -1, -2 or known to SprParser are left out
                            // without logging.
                            if (getDbLevelId(li.Id, out dbLevelId))
                            {
                                // Temporary levels carry their Begin and End dates, while
                                // permanent ones store NULL in both columns.
                                if (li.Temporary)
                                {
                                    curUser.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},{2},{3})", dbLevelId, userIdInt,
                                        dateTimeToString(li.Begin), dateTimeToString(li.End)));
                                }
                                else
                                {
                                    curUser.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},NULL,NULL)", dbLevelId, userIdInt));
                                }
                            }
                        }

                        users.Enqueue(curUser);
                    }
                }


                // With nothing queued it reports success without touching the database.
                if (users.Count < 1)
                {
                    return true;
                }

                checkEvents(ref lastReadEventsTime);
                // The batch size is the MIN_VIRTUAL_READER_NUMBER constant. The iteration count is
                // a ceiling division: if it were 100, 250 users give 249/100+1 = 3 batches of 100,
                // 100 and 50.
                const int perQuery = MIN_VIRTUAL_READER_NUMBER;
                int iterations = (users.Count-1)/perQuery+1;

                for (int i = 0; i < iterations; i++)
                {
                    // The Id list is wrapped in parentheses for the IN clause, e.g. "('12','15')".
                    var usersIdsValues = new StringBuilder("(");
                    var axxPersonValues = new StringBuilder();
                    var kdCardsValues = new StringBuilder();
                    var axxPerson2AccessLevelValues = new StringBuilder();

                    for (int j = 0; j < perQuery && users.Count != 0; j++)
                    {
                        var user = users.Dequeue();
                        usersIdsValues.Append(user.DeleteId).Append(',');
                        axxPersonValues.Append(user.InsertAxxPerson).Append(',');

                        foreach (string insertKdCard in user.InsertKdCards)
                        {
                            kdCardsValues.Append(insertKdCard).Append(',');
                        }

                        foreach (string insertAccessLevelItem in user.InsertAxxPersonToAccessLevel)
                        {
                            axxPerson2AccessLevelValues.Append(insertAccessLevelItem).Append(',');
                        }
                    }

                    // Every batch dequeues at least one user, so the Id and person lists always
                    // end in a comma to cut. The card and level lists may be empty, so they are
                    // cut only when non-empty.
                    usersIdsValues.Length--;
                    usersIdsValues.Append(')');
                    axxPersonValues.Length--;
                    if (kdCardsValues.Length > 0)
                        kdCardsValues.Length--;
                    if (axxPerson2AccessLevelValues.Length > 0)
                        axxPerson2AccessLevelValues.Length--;

                    checkEvents(ref lastReadEventsTime);

                    using (MySqlCommand cmd = _dbConnection.CreateCommand())
                    {
                        // Cards and level links for the batch's persons are removed before the
                        // persons themselves, matching the other delete sequences.
                        cmd.CommandText = String.Format("DELETE FROM {0} WHERE {1} IN {2}", "kdCards", "PersonId", usersIdsValues);
                        cmd.ExecuteNonQuery();

                        checkEvents(ref lastReadEventsTime);

                        cmd.CommandText = String.Format("DELETE FROM {0} WHERE {1} IN {2}", "axxPerson2AccessLevel", "PersonId", usersIdsValues);
                        cmd.ExecuteNonQuery();

                        checkEvents(ref lastReadEventsTime);

                        cmd.CommandText = String.Format("DELETE FROM {0} WHERE {1} IN {2}", "axxPerson", "Id", usersIdsValues);
                        cmd.ExecuteNonQuery();

                        checkEvents(ref lastReadEventsTime);

                        cmd.CommandText = String.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}", "axxPerson", "Id", "Begin", "End", "PinCode", axxPersonValues);
                        cmd.ExecuteNonQuery();

                        checkEvents(ref lastReadEventsTime);

                        // A batch whose users have no cards skips the card insert instead of
                        // sending an empty VALUES list.
                        if (kdCardsValues.Length > 0)
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}", "kdCards",
                                "cardPrx", "cardNum", "PersonId", kdCardsValues);
                            cmd.ExecuteNonQuery();
                        }

                        checkEvents(ref lastReadEventsTime);

                        if (!String.IsNullOrEmpty(axxPerson2AccessLevelValues.ToString()))
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}",
                                "axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End", axxPerson2AccessLevelValues);
                            cmd.ExecuteNonQuery();

                            checkEvents(ref lastReadEventsTime);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to updatePersons. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("sendAccouts took: {0} seconds", (DateTime.Now - changedUsers).TotalSeconds);
            }
        }

        /// <summary>
        /// Reads events and updates states only when more than two seconds have passed since the
        /// last read. The timestamp is reset after the read finishes, so the read's own duration
        /// does not count toward the next interval. Callers pass the same variable down the whole
        /// chain so the interval is shared across nested calls.
        /// </summary>
        private void checkEvents(ref DateTime lastReadEventsTime)
        {
            if ((DateTime.Now - lastReadEventsTime).TotalSeconds > 2)
            {
                var changed = DateTime.Now;
                ReadEventsAndUpdateStates();
                Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (DateTime.Now - changed).TotalMilliseconds);
                lastReadEventsTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Syncs timezone Ids and then level Ids. An exception in the first call skips the second
        /// one, and either failure is logged and returns false.
        /// </summary>
        private bool syncIds()
        {
            try
            {
                dbSyncTimezoneIds();
                dbSyncLevelIds();

                return true;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to syncIds. Exception: {0}", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns a map from each row's Id to its tag. A tag that does not parse as an int,
        /// including NULL, becomes 0. An Id that does not parse throws, and a repeated Id keeps the
        /// last tag read.
        /// </summary>
        private Dictionary<int, int> dbReadIds(string tableName)
        {
            MySqlCommand command = _dbConnection.CreateCommand();
            command.CommandText = String.Format("SELECT {0}, {1} from {2}", "Id", "tag", tableName);
            Dictionary<int, int> result = new Dictionary<int, int>();
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    int tagId = 0;
                    Int32.TryParse(reader["tag"].ToString(), out tagId);
                    result[Int32.Parse(reader["Id"].ToString())] = tagId;
                }
            }
            return result;
        }


        /// <summary>
        /// Clears the level items that reference timezones, then the weekly schedule items, then
        /// the timezones, reading events between deletion chunks.
        /// </summary>
        private void dbDeleteAllTimezones(ref DateTime lastReadEventsTime)
        {
            dbFastClearTable("axxAccessLevelItem", ref lastReadEventsTime);

            dbFastClearTable("axxWeekScheduleItem", ref lastReadEventsTime);

            dbFastClearTable("axxTimezone", ref lastReadEventsTime);
        }

        /// <summary>
        /// Removes everything pointing at one timezone (level items, schedule items, shift-work
        /// items) and then the timezone row.
        /// </summary>
        private void dbDeleteTimezone(int id)
        {
            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}",
                "axxAccessLevelItem", "TimezoneId", id));

            dbExecNonQuery(String.Format("DELETE FROM {0} where {1} = {2}",
                "axxWeekScheduleItem", "TimezoneId", id));

            dbExecNonQuery(String.Format("DELETE FROM {0} where TimezoneId = {1}",
                "axxShiftWorkItem", id));

            dbExecNonQuery(String.Format("DELETE FROM {0} where id = {1}", "axxTimezone", id));
        }


        /// <summary>
        /// Inserts the bare timezone row, then its intervals, and sets tag last, so the tag is
        /// written only after the interval inserts ran without an exception. A timezone without a
        /// hash code is logged and not written.
        /// </summary>
        private void dbInsertTimezone(Timezone tz)
        {
            int tag;
            if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out tag))
            {
                Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
                return;
            }

            dbExecNonQuery(String.Format("INSERT INTO {0} ({1}) VALUES ({2})",
                "axxTimezone", "Id", tz.Number));

            dbInsertTimezoneIntervals(tz);

            dbExecNonQuery(String.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
                "axxTimezone", "tag", tag, "Id", tz.Number));
        }

        /// <summary>
        /// One INSERT per interval. Begin and End keep only the time of day, and Day is written as
        /// given.
        /// </summary>
        private void dbInsertTimezoneIntervals(Timezone tz)
        {
            foreach (Timezone.Interval item in tz.Intervals)
            {
                dbExecNonQuery(String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5} , {6} , {7} , {8})",
                    "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days",
                        tz.Number, timeToString(item.BeginTime), timeToString(item.EndTime), item.Day));
            }
        }

        /// <summary>
        /// Keeps the axxTimezone row and the level items that use it, replaces its schedule items,
        /// drops its shift-work items, and then refreshes tag. A missing hash code is logged, and
        /// nothing is changed.
        /// </summary>
        private void dbUpdateTimezone(Timezone tz)
        {
            int tag;
            if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out tag))
            {
                Program.Log.InfoFormat("Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}", tz.Number);
                return;
            }

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}", "axxWeekScheduleItem",
                "TimezoneId", tz.Number));

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}", "axxShiftWorkItem", 
                "TimezoneId", tz.Number));

            dbInsertTimezoneIntervals(tz);

            dbExecNonQuery(String.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", tag, "Id", tz.Number));
        }

        /// <summary>
        /// Creates the always and never timezones before the levels whose items refer to those
        /// timezone Ids, reading events before and between the two steps.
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
        /// Creates the NEVER_NUMBER level with one item per reader address from 1 to
        /// MAX_READER_ADDR and from MIN_VIRTUAL_READER_NUMBER to MAX_VIRTUAL_READER_NUMBER. Each
        /// item uses the NEVER_NUMBER timezone, and all items go into a single multi-row insert.
        /// </summary>
        private void insertNowhereLevel(ref DateTime lastReadEventsTime)
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel", new NameValueCollection
            {
                { "Id", NEVER_NUMBER.ToString() }
            }));
            var valuesList = new List<string>();
            for (int i = 1; i <= MAX_READER_ADDR; i++)
            {      
                // Tuple order follows the column list AccessLevelId, TimezoneId, ReaderAddress,
                // which differs from the order used in insertAllLevels.
                valuesList.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            }

            for (int i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; i++)
            {
                valuesList.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            }

            // The list is empty only if both address ranges are empty, and then no item statement
            // is sent.
            if (valuesList.Count == 0)
            {
                return;
            }

            var sb = new StringBuilder();
            sb.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}) VALUES ", "axxAccessLevelItem", "AccessLevelId",
                        "TimezoneId", "ReaderAddress");
            sb.Append(string.Join(",", valuesList));
            sb.Append(";");
            dbExecNonQuery(sb.ToString());
        }

        /// <summary>
        /// Creates the ALWAYS_NUMBER level with an item for every physical and virtual reader
        /// address, all using the ALWAYS_NUMBER timezone.
        /// </summary>
        private void insertEverywhereLevel(ref DateTime lastReadEventsTime)
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel", new NameValueCollection
            {
                { "Id", ALWAYS_NUMBER.ToString() }
            }));
            var valuesList = new List<string>();
            for (int i = 1; i <= MAX_READER_ADDR; i++)
            {
                int pin = 0;
                BaseReader reader;
                // A physical address with a configured reader takes that reader's "_pin" parameter
                // as UsePinCard; an address with no reader gets 0.
                if ((reader = findReaderByAddress(i)) != null)
                {
                    pin = (reader as Reader).Parameters.GetParamAsInt32("_pin");
                }

                valuesList.Add(string.Format("({0},{1},{2},{3})", ALWAYS_NUMBER, ALWAYS_NUMBER, i, pin));
            }

            for (int i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; i++)
            {
                // Virtual reader addresses always get UsePinCard 0.
                valuesList.Add(string.Format("({0},{1},{2},{3})", ALWAYS_NUMBER, ALWAYS_NUMBER, i, 0));
            }

            if (valuesList.Count == 0)
            {
                return;
            }

           var sb = new StringBuilder();
            sb.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem", "AccessLevelId", 
                "TimezoneId", "ReaderAddress", "UsePinCard");
            sb.Append(string.Join(",", valuesList));
            sb.Append(";");
            dbExecNonQuery(sb.ToString());
        }

        /// <summary>
        /// The never timezone has one schedule item from 00:00:00 to 00:00:00 with Days 0. Only the
        /// time of day of these DateTime values reaches the SQL.
        /// </summary>
        private void insertNeverTimezone()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone", new NameValueCollection
            {
                { "Id", NEVER_NUMBER.ToString() }
            }));

            dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new NameValueCollection
            {
                { "TimezoneId", NEVER_NUMBER.ToString() },
                { "Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) },
                { "End", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) },
                { "Days", "0" }
            }));
        }

        /// <summary>
        /// The always timezone has one schedule item from 00:00:00 to 23:59:59 with Days 127.
        /// </summary>
        private void insertAlwaysTimezone()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone", new NameValueCollection
            {
                { "Id", ALWAYS_NUMBER.ToString() }
            }));

            dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new NameValueCollection
            {
                { "TimezoneId", ALWAYS_NUMBER.ToString() },
                { "Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) },
                { "End", timeToString(new DateTime(1, 1, 1, 23, 59, 59)) },
                { "Days", "127" }
            }));
        }

        /// <summary>
        /// Clears person-to-level links, then level items, then levels, reading events between
        /// deletion chunks.
        /// </summary>
        private void dbDeleteAllLevels(ref DateTime lastReadEventsTime)
        {
            dbFastClearTable("axxPerson2AccessLevel", ref lastReadEventsTime);

            dbFastClearTable("axxAccessLevelItem", ref lastReadEventsTime);

            dbFastClearTable("axxAccessLevel", ref lastReadEventsTime);
        }

        /// <summary>
        /// Removes a level's items and person links before the level row.
        /// </summary>
        private void dbDeleteLevel(int levelId)
        {
            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}",
                "axxAccessLevelItem", "AccessLevelId", levelId));

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}",
                            "axxPerson2AccessLevel", "AccessLevelId", levelId));

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}",
                "axxAccessLevel", "Id", levelId));
        }

        /// <summary>
        /// Same order as dbInsertTimezone: bare row, then items, then tag. A level without a hash
        /// code is logged and not written.
        /// </summary>
        private void dbInsertLevel(Level level)
        {
            int tag;
            if (!HashCodesCache.Get().GetHashCodeForLevel(level, out tag))
            {
                Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                return;
            }

            dbExecNonQuery(String.Format("INSERT INTO {0} ({1}) VALUES ({2})",
                "axxAccessLevel", "Id", level.Number));

            dbInsertAccessLevelItems(level);

            dbExecNonQuery(String.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
                "axxAccessLevel", "tag", tag, "Id", level.Number));
        }

        /// <summary>
        /// Keeps the level row and its person links, replaces only its items, then refreshes tag. A
        /// missing hash code is logged and leaves the level unchanged.
        /// </summary>
        private void dbUpdateLevel(Level level)
        {
            int tag;
            if (!HashCodesCache.Get().GetHashCodeForLevel(level, out tag))
            {
                Program.Log.InfoFormat("Failed to update access level. Level: {0}", level.Number);
                return;
            }

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1} = {2}",
                "axxAccessLevelItem", "AccessLevelId", level.Number));

            dbInsertAccessLevelItems(level);

            dbExecNonQuery(String.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
                "axxAccessLevel", "tag", tag, "Id", level.Number));
        }

        /// <summary>
        /// Per-row counterpart of the item building in insertAllLevels, with the same reader
        /// matching and the same timezone checks.
        /// </summary>
        private void dbInsertAccessLevelItems(Level level)
        {
            var readers = new List<BaseChild>(findAllReaders());
            readers.AddRange(findAllVirtualReaders());

            foreach (Level.AccessPoint ap in level.AccessPoints)
            {
                BaseChild reader = readers.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                int tzid;

                if (reader != null && getDbTimezoneId(ap.TimeZone, out tzid))
                {
                    dbExecNonQuery(String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                        "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard",
                        level.Number, reader.Number, tzid, reader.Parameters.GetParamAsInt32("_pin")));
                }
            }
        }

        /// <summary>
        /// Maps -2 to NEVER_NUMBER and -1 to ALWAYS_NUMBER. Any other Id known to SprParser is used
        /// unchanged. An unknown Id returns false and sets the output to -1.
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

            if (!SprParser.Get().IntellectTimeZones.ContainsKey(timezoneId))
            {
                dbTimezoneId = -1;
                return false;
            }

            dbTimezoneId = timezoneId;
            return true;
        }

        /// <summary>
        /// Clears cards and level links before persons, reading events between deletion chunks.
        /// </summary>
        private void dbDeleteAllPersons(ref DateTime lastReadEventsTime)
        {
            dbFastClearTable("kdCards", ref lastReadEventsTime);

            dbFastClearTable("axxPerson2AccessLevel", ref lastReadEventsTime);

            dbFastClearTable("axxPerson", ref lastReadEventsTime);
        }

        /// <summary>
        /// Deletes in chunks of deleteRowsPerRequest rows until a chunk removes a different count
        /// than requested, reading events after every chunk. With the default 30000, a table of
        /// 65000 rows takes chunks of 30000, 30000 and 5000. A table of 60000 rows needs a fourth
        /// statement, which deletes 0 rows and ends the loop.
        /// </summary>
        private void dbFastClearTable(string tableName, ref DateTime lastReadEventsTime, int deleteRowsPerRequest = 30000)
        {      
            string query = String.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
            do
            {
                int deletedRows = dbExecNonQuery(query);
                checkEvents(ref lastReadEventsTime);
                if (deletedRows != deleteRowsPerRequest)
                    return;
            } while (true);
        }

        /// <summary>
        /// Same loop without event reads and with a default of 50000. A call that passes a ref
        /// DateTime selects the overload above.
        /// </summary>
        private void dbFastClearTable(string tableName, int deleteRowsPerRequest = 50000)
        {
            string query = String.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
            do
            {
                int deletedRows = dbExecNonQuery(query);
                if (deletedRows != deleteRowsPerRequest)
                    return;
            } while (true);
        }

        /// <summary>
        /// Inserts one unblocked person with one statement per row: the person, then each card,
        /// then each level link. The Id is only checked by int parsing; the statements use the Id
        /// string itself.
        /// </summary>
        private void dbInsertPerson(User user)
        {
            if (user.IsBlocked)
            {
                return;
            }

            int userId;
            if (!Int32.TryParse(user.Id, out userId))
            {
                Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user.Id);
                return;
            }
            var pinCode = getPinCode(user);
            dbExecNonQuery(String.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                "axxPerson", "Id", "Begin", "End", "PinCode", user.Id, dateTimeToString(user.Begin), 
                dateTimeToString(user.Expired), pinCode));

            foreach (var card in user.Cards)
            {
                if (checkCard(card))
                {
                    dbExecNonQuery(String.Format("INSERT INTO {0} ({1},{2},{3}) VALUES ({4},{5},{6})",
                        "kdCards", "cardPrx", "cardNum", "PersonId", card.Facility, card.Code, user.Id));
                }
            }


            foreach (User.LevelInfo li in user.Levels)
            {
                int dbLevelId;
              
                if (getDbLevelId(li.Id, out dbLevelId))
                {
                    if (li.Temporary)
                    {
                        dbExecNonQuery(String.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                              "axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End",
                            dbLevelId, user.Id, dateTimeToString(li.Begin), dateTimeToString(li.End)));
                    }
                    else
                    {
                        dbExecNonQuery(String.Format("INSERT INTO {0} ({1},{2}) VALUES ({3},{4})",
                            "axxPerson2AccessLevel", "AccessLevelId", "PersonId",
                            dbLevelId, user.Id));
                    }
                }

            }
            // The log lists every level Id of the user, including those getDbLevelId rejected
            // above.
            Program.Log.InfoFormat("User {0} was inserted to controller with levels: {1}",
                user.Id,
                string.Join(",", user.Levels.Select(li => li.Id)));

        }
        /// <summary>
        /// A PIN that does not parse as a long is replaced by a random value that is not stored on
        /// the user, so each call yields a new one.
        /// </summary>
        private long getPinCode(User user)
        {
            long pin;
            if (Int64.TryParse(user.PinCode, out pin))
            {
                return pin;
            }

            return generateLongRandom(1000000000, 2147483647);
        }

        /// <summary>
        /// Takes 8 bytes from the cryptographic generator as an Int64 and reduces it into the range
        /// from min up to max-1. For min 10 and max 20, a raw value of -37 gives -37 % 10 = -7,
        /// then 7 after Abs, then 17. It requires max &gt; min, since max - min is used as the
        /// divisor.
        /// </summary>
        private long generateLongRandom(long min, long max)
        {
            byte[] bytes = new byte[8];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return Math.Abs((BitConverter.ToInt64(bytes, 0) % (max - min))) + min;
        }


        /// <summary>
        /// Same mapping as getDbTimezoneId, but checked against SprParser's levels.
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

            if (!SprParser.Get().IntellectLevels.ContainsKey(levelId))
            {
                dbLevelId = -1;
                return false;    
            }

            dbLevelId = levelId;
            return true;
        }

        private void dbDeletePerson(User user)
        {
            // Rows holding this user's card numbers are deleted by facility and code, whatever
            // PersonId they are stored under. The remaining rows are then deleted by PersonId.
            foreach(var card in user.Cards)
            {
                if (checkCard(card))
                {
                    dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1}={2} AND {3}={4}",
                        "kdCards", "cardPrx", card.Facility, "cardNum", card.Code));
                }
            }

            // A null Id becomes an empty string before escaping, so the deletes below then match
            // only rows with an empty Id.
            var escapedUserId = MySqlHelper.EscapeString(user.Id ?? string.Empty);

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1}='{2}'",
                "kdCards", "PersonId", escapedUserId));

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1}='{2}'",
                            "axxPerson2AccessLevel", "PersonId", escapedUserId));

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1}='{2}'",
                "axxPerson", "Id", escapedUserId));

            Program.Log.InfoFormat("User {0} was deleted from controller.", user.Id);
        }      

        /// <summary>
        /// Replaces all holidays. Only holidays on or after one day before now are reinserted.
        /// Called at noon, the cutoff is noon of the previous day, so yesterday's midnight-stamped
        /// holiday is dropped and today's is kept.
        /// </summary>
        private void dbUpdateHolidays(List<DateTime> holidays)
        {
            dbDeleteHolidays();

            foreach (var holiday in holidays)
            {
                if (holiday < DateTime.Now.AddDays(-1))
                {
                    continue;
                }
                dbExecNonQuery(SqlQueryBuilder.INSERT("axxHoliday", new NameValueCollection
                {
                    { "Day", dateTimeToString(holiday) }
                }));
            }
        }

        private void dbDeleteHolidays()
        {
            dbExecNonQuery(String.Format("DELETE FROM {0}", "axxHoliday"));
        }

        /// <summary>
        /// Logs the SQL at debug level and returns the affected-row count that dbFastClearTable
        /// relies on. Exceptions from the command propagate to the caller.
        /// </summary>
        private int dbExecNonQuery(string query)
        {
            Program.Log.DebugFormat("SQL: {0}", query);
            var cmd = _dbConnection.CreateCommand();
            cmd.CommandText = query;
            return cmd.ExecuteNonQuery();
        }

        private bool checkCard(User.Card c)
        {
            return true;
        }

        /// <summary>
        /// Returns an unquoted NULL for a missing value, otherwise a quoted zero-padded timestamp;
        /// year 5, month 3, day 9, 4:05:06 gives '0005-03-09 04:05:06'.
        /// </summary>
        private string dateTimeToString(DateTime? dt)
        {
            if (!dt.HasValue)
            {
                return "NULL";
            }

            return String.Format("'{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}'",
                dt.Value.Year, dt.Value.Month, dt.Value.Day, dt.Value.Hour, dt.Value.Minute, dt.Value.Second);
        }

        /// <summary>
        /// Returns only the quoted time of day, e.g. '07:05:00', discarding the date part.
        /// </summary>
        private string timeToString(DateTime dt)
        {
            return String.Format("'{0:00}:{1:00}:{2:00}'", dt.Hour, dt.Minute, dt.Second);
        }
    }
}
