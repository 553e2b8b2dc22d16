/*
 * Writes the access-control setup into the controller's MySQL tables, reading its source objects
 * from SprParser.Get(): access levels with their reader and lift items, persons with cards and
 * level links, timezones with weekly intervals, and the fixed always/never timezones and levels.
 * Most writers build each row as a "(a,b,c)" text tuple, join the tuples with commas and send them
 * in one multi-row INSERT, so nothing is written for an empty list. Each level or timezone also
 * stores a hash from HashCodesCache in its tag column; dbReadIds reads those Id/tag pairs back.
 * Deletes always remove the rows that point at a level, timezone or person before the row itself,
 * and the tag is written after the items. Lift rows need the KONE group settings named by the
 * "_kone_group" parameter in _dataHolder.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;

using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Objects.Version35.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version35.Packets.Errors;
using JaldeRen;
using JaldeRen.Net;
using JaldeRen.DataBase;
using DRAREREX.Misc;
using DRAREREX.DriverHost;
using DRAREREX.SimpleOperation;
using DRAREREX.BaseEntities2;
using Org.Mentalis.Network.ProxySocket;
using MySql.Data.MySqlClient;
using MelsaNia.NodereGate;
using MelsaNia.MelsaNiaRun.IntellectStormStorage;
using MelsaNia.MelsaNiaRun.Objects.Version35.ReaderMessages;
using MelsaNia.MelsaNiaRun.Objects.Version35.DirectnessMessages;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using JaldeRen.StringUtils;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Update Objects And Settings

        /// <summary>
        /// Rebuilds every access level in batch: one row per level in axxAccessLevel, one item row
        /// per resolvable reader, call type or floor, then the hash tags. A level whose hash cannot
        /// be obtained is skipped completely and gets no rows at all.
        /// </summary>
        private void insertAllLevels()
        {
            // Physical and virtual readers are merged so that one Find call below serves both
            // MELSANIA_READER and MELSANIA_VIRTUAL_READER access points.
            var allReaders = new List<BaseChild>(findAllReaders());
            allReaders.AddRange(findAllVirtualReaders());
            findAllKoneCTs();
            findAllKoneFloors();

            var levels = new List<LevelSql>();

            foreach (var level in SprParser.Get().IntellectLevels.Values)
            {
                int hashCode;
                if (!HashCodesCache.Get().GetHashCodeForLevel(level, out hashCode))
                {
                    Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                    continue;
                }

                var levelSql = new LevelSql();
                levelSql.Number = level.Number;
                levelSql.InsertAccessLevelItems = new List<string>();
                levelSql.InsertAccessLevelKoneItems = new List<string>();
                // Access points of any other type match none of the three branches and are
                // ignored. An access point whose timezone has no database id is dropped before its
                // type is checked.
                foreach (var ap in level.AccessPoints)
                {
                    int dbTimezoneId;
                    if (!getDbTimezoneId(ap.TimeZone, out dbTimezoneId))
                        continue;

                    if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
                    {
                        // The reader is matched on both IntellectType and IntellectId, and its
                        // Number becomes the ReaderAddress. If no reader matches, the access point
                        // adds no row.
                        BaseChild bChild = allReaders.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                        if (bChild != null)
                            levelSql.InsertAccessLevelItems.Add(string.Format(
                                    "({0}, {1}, {2}, {3}, {4}, {5})",
                                    level.Number, bChild.Number, dbTimezoneId,
                                    bChild.Parameters.GetParamAsInt32("_pin"), ap.Arm ? 1 : 0, ap.Disarm ? 1 : 0));
                        continue;
                    }

                    if (ap.Type == "MELSANIA_KONE_GROUP_CT")
                    {
                        string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(koneGroup))
                            continue;

                        var drivers = Storage.Inst.GetKoneGroupSettings(koneGroup);
                        if (drivers == null || !drivers.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                            continue;

                        var callType = drivers["MELSANIA_KONE_GROUP_CT"].Find(c1 => c1.SourceId == ap.Id);
                        if (callType == null)
                            continue;

                        // Worked example: _lifts = 5 and _number_passengers = 3 with NotDownload
                        // false gives 5 plus bit 30 (1073741824) = 1073741829, then plus 3 << 8 =
                        // 768, so 1073742597. The passenger count is added, not ORed, into bits 8
                        // and up.
                        int permissions = callType.GetParamAsInt32("_lifts");
                        permissions = permissions.SetBit(30, !ap.NotDownload);

                        int numberPassengers = callType.GetParamAsInt32("_number_passengers");
                        permissions += numberPassengers << 8;

                        // This uses the first MELSANIA_KONE_GROUP entry as the group number. It
                        // throws if that key is missing or its list is empty, because only the
                        // call-type and floor keys are checked above.
                        int readerAddress = getCallTypeReaderAddress(drivers["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), callType.GetParamAsInt32("_number"));
                        levelSql.InsertAccessLevelKoneItems.Add(string.Format(
                               "({0}, {1}, {2}, {3})", level.Number, readerAddress, dbTimezoneId, permissions));
                        continue;
                    }

                    if (ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
                    {
                        string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(koneGroup))
                            continue;

                        var drivers = Storage.Inst.GetKoneGroupSettings(koneGroup);
                        if (drivers == null || !drivers.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                            continue;

                        var floor = drivers["MELSANIA_KONE_GROUP_FLOOR"].Find(c1 => c1.SourceId == ap.Id);
                        if (floor == null)
                            continue;

                        // Floor rows get addresses in the 100000 band and call-type rows in the
                        // 200000 band, so both kinds share the same ReaderAddress column without
                        // colliding.
                        int readerAddress = getFloorReaderAddress(drivers["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), floor.GetParamAsInt32("_floor_id"));
                        int permissions = 0;
                        // Bit 0 follows the front side and bit 1 the rear side. An access point
                        // with only Disarm set then clears bit 0, and one with only Arm set clears
                        // bit 1. Example: both sides served, Arm true, Disarm false gives 1. With
                        // NotDownload false, bit 29 is added as well, giving 536870913.
                        permissions = permissions.SetBit(0, floor.GetParamAsBool("_front_side_served"));
                        permissions = permissions.SetBit(1, floor.GetParamAsBool("_rear_side_served"));
                        if(!ap.Arm && ap.Disarm)
                            permissions = permissions.SetBit(0, false);

                        if (ap.Arm && !ap.Disarm)
                            permissions = permissions.SetBit(1, false);

                        permissions = permissions.SetBit(29, !ap.NotDownload);

                        levelSql.InsertAccessLevelKoneItems.Add(string.Format(
                               "({0}, {1}, {2}, {3})", level.Number, readerAddress, dbTimezoneId, permissions));
                        continue;
                    }
                }
                // A level is kept even when it has no items, so it still gets its axxAccessLevel
                // row and its tag.
                levelSql.UpdateHashCode = string.Format("({0},'',{1})", levelSql.Number, hashCode);
                levels.Add(levelSql);
            }

            StringBuilder deleteAccessLevels = new StringBuilder();
            StringBuilder insertAccessLevelItems = new StringBuilder();
            StringBuilder insertAccessLevelKoneItems = new StringBuilder();
            StringBuilder updateHashCodes = new StringBuilder();

            foreach (var level in levels)
            {
                // Every tuple is followed by a comma. Each batch below trims the last comma with
                // Length-- only when the builder is non-empty.
                deleteAccessLevels.AppendFormat("({0})", level.Number).Append(",");
                foreach (var item in level.InsertAccessLevelItems)
                    insertAccessLevelItems.Append(item).Append(",");

                foreach (var item in level.InsertAccessLevelKoneItems)
                    insertAccessLevelKoneItems.Append(item).Append(",");

                updateHashCodes.Append(level.UpdateHashCode).Append(",");
            }

            if (deleteAccessLevels.Length > 0)
            {
                deleteAccessLevels.Length--;
                // This inserts one axxAccessLevel row per level Id. The tag upsert at the end
                // relies on these rows already existing.
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxAccessLevel", "Id", deleteAccessLevels));
            }

            if (insertAccessLevelItems.Length > 0)
            {
                insertAccessLevelItems.Length--;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES {7}",
                    "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId",
                    "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone", insertAccessLevelItems));
            }
            // Lift items go into the same axxAccessLevelItem table as reader items, but fill
            // PermissionKe in place of the pin and arm/disarm columns.
            if (insertAccessLevelKoneItems.Length > 0)
            {
                insertAccessLevelKoneItems.Length--;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
                    "axxAccessLevelItem", "AccessLevelId", "ReaderAddress",
                    "TimezoneId", "PermissionKe", insertAccessLevelKoneItems));
            }

            if (updateHashCodes.Length > 0)
            {
                updateHashCodes.Length--;
                // This runs last, so the hash is stored only after all item rows have been
                // inserted. ON DUPLICATE KEY UPDATE changes only tag, and the empty name value is
                // applied only to a row that does not exist yet.
                dbExecNonQuery(string.Format("INSERT INTO axxAccessLevel (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)",
                    updateHashCodes.ToString()));
            }
        }

        /// <summary>
        /// Scans the cards of all users, blocked ones included, keyed by (Code, Facility). The
        /// first user seen keeps a card. Every later holder, even the same user listing the card
        /// twice, raises a CARD_DUPLICATE event. The scan does not stop at the first hit, so all
        /// duplicates are reported before false is returned.
        /// </summary>
        private bool checkDuplicateCards()
        {
            bool result = true;
            Dictionary<Tuple<ulong, ulong>, string> cards = new Dictionary<Tuple<ulong, ulong>, string>();
            foreach (var user in SprParser.Get().IntellectUsers.Values)
            {
                foreach (var card in user.Cards)
                {
                    string existPerson;
                    if (cards.TryGetValue(new Tuple<ulong, ulong>(card.Code, card.Facility), out existPerson))
                    {
                        Msg errorMsg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
                        errorMsg.SetParam("param0", string.Format(Resources.CardDuplicate, user.Id, existPerson, card.Facility, card.Code));
                        _eventSender.SendEvent(errorMsg);
                        result = false;
                    }
                    else
                        cards[new Tuple<ulong, ulong>(card.Code, card.Facility)] = user.Id;
                }
            }

            return result;
        }

        /// <summary>
        /// Rewrites persons page by page: for each page it deletes their cards, level links and
        /// person rows, then re-inserts them. A duplicate card aborts the update before the
        /// database is touched and before the timing log starts. The result of
        /// delayDissconnection(0) is not checked.
        /// </summary>
        private bool updatePersons()
        {
            delayDissconnection(0);
            if (!checkDuplicateCards())
                return false;

            DateTime dbTime = DateTime.Now;
            try
            {
                Queue<UserSql> usersQueue = new Queue<UserSql>();
                foreach (var user in SprParser.Get().IntellectUsers) //obtain users form KD
                {
                    UserSql userSql = new UserSql();
                    // The delete uses the escaped dictionary key, written unquoted into the IN
                    // list, while the inserts use the parsed numeric user.Value.Id.
                    string userId = MySqlHelper.EscapeString(user.Key);
                    userSql.DeleteId = userId;

                    // A blocked user is never enqueued, so this pass neither deletes nor
                    // re-inserts that user's rows. The same holds for a user whose Id is not an
                    // integer.
                    if (user.Value.IsBlocked) continue;

                    int iPersonId;
                    if (!int.TryParse(user.Value.Id, out iPersonId))
                    {
                        Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user.Value.Id);
                        continue;
                    }

                    long pinCodeLong = getPinCode(user.Value);
                    userSql.InsertAxxPerson = string.Format("({0},{1},{2},{3})",
                        iPersonId, dateTimeToString(user.Value.Begin), dateTimeToString(user.Value.Expired), pinCodeLong);

                    foreach (var card in user.Value.Cards)
                    {
                        // Cards rejected by checkCard are left out of kdCards, but the person row
                        // is still written.
                        if (checkCard(card))
                            userSql.InsertKdCards.Add(string.Format("({0},{1},{2})", card.Facility, card.Code, iPersonId));
                    }

                    foreach (var level in user.Value.Levels)
                    {
                        int dbLevel;
                        if (getDbLevelId(level.Id, out dbLevel))
                        {
                            // Temporary levels carry their own Begin/End. Permanent ones get NULL
                            // for both, so the link has no date limits.
                            if (level.Temporary)
                                userSql.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},{2},{3})",
                                    dbLevel, iPersonId, dateTimeToString(level.Begin), dateTimeToString(level.End)));
                            else
                                userSql.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},NULL,NULL)", dbLevel, iPersonId));
                        }
                    }
                    usersQueue.Enqueue(userSql);
                }
                // The early return sits inside try, so the finally block still logs the elapsed
                // time.
                if (usersQueue.Count < 1)
                    return true;

                // The page count rounds up. For example, 2500 users with a page size of 1000 gives
                // (2499)/1000 + 1 = 3 pages of 1000, 1000 and 500.
                int pageSize = MIN_VIRTUAL_READER_NUMBER;
                int numberOfPackages = (usersQueue.Count - 1) / pageSize + 1;
                for (int i = 0; i < numberOfPackages; i++)
                {
                    StringBuilder deleteQuery = new StringBuilder("(");
                    StringBuilder axxPersonQuery = new StringBuilder();
                    StringBuilder kdCardsQuery = new StringBuilder();
                    StringBuilder axxPerson2AccessLevelQuery = new StringBuilder();

                    // Every page takes at least one user, because the page count comes from the
                    // queue size. That is why deleteQuery and axxPersonQuery are trimmed below
                    // without a length check.
                    for (int j = 0; j < pageSize && usersQueue.Count != 0; j++)
                    {
                        var userSql = usersQueue.Dequeue();
                        deleteQuery.Append(userSql.DeleteId).Append(',');
                        axxPersonQuery.Append(userSql.InsertAxxPerson).Append(',');
                        foreach (var card in userSql.InsertKdCards)
                            kdCardsQuery.Append(card).Append(',');
                        foreach (var youShallPass in userSql.InsertAxxPersonToAccessLevel)
                            axxPerson2AccessLevelQuery.Append(youShallPass).Append(',');
                    }
                    deleteQuery.Length--;
                    deleteQuery.Append(')');
                    axxPersonQuery.Length--;
                    if (kdCardsQuery.Length > 0)
                        kdCardsQuery.Length--;
                    if (axxPerson2AccessLevelQuery.Length > 0)
                        axxPerson2AccessLevelQuery.Length--;

                    using (var cmd = _dbConnection.CreateCommand())
                    {
                        // Rows in kdCards and axxPerson2AccessLevel that refer to a person by
                        // PersonId are removed before that person's axxPerson row.
                        cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}", "kdCards", "PersonId", deleteQuery);
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}",
                            "axxPerson2AccessLevel", "PersonId", deleteQuery);
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}",
                            "axxPerson", "Id", deleteQuery);
                        cmd.ExecuteNonQuery();

                        string axxPersonQueryString = String.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}", "axxPerson",
                            "Id", "Begin", "End", "PinCode", axxPersonQuery);
                        cmd.CommandText = axxPersonQueryString;
                        cmd.ExecuteNonQuery();

                        if (kdCardsQuery.Length > 0)
                        {
                            string kdCardsQueryString = String.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}", "kdCards",
                                "cardPrx", "cardNum", "PersonId", kdCardsQuery);
                            cmd.CommandText = kdCardsQueryString;
                            cmd.ExecuteNonQuery();
                        }

                        if (!string.IsNullOrEmpty(axxPerson2AccessLevelQuery.ToString()))
                        {
                            string axxPerson2AccessLevelQueryString = String.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}", "axxPerson2AccessLevel",
                                "AccessLevelId", "PersonId", "Begin", "End", axxPerson2AccessLevelQuery);
                            cmd.CommandText = axxPerson2AccessLevelQueryString;
                            cmd.ExecuteNonQuery();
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
                Program.Log.InfoFormat("sendAccouts took: {0} seconds", (DateTime.Now - dbTime).TotalSeconds);
            }
        }

        /// <summary>
        /// Throttles ReadEventsAndUpdateStates to at most once every 2 seconds. The caller's
        /// timestamp is reset after the read finishes, so the next 2 seconds count from the end of
        /// the read, not from its start.
        /// </summary>
        private void checkEvents(ref DateTime lastReadEventsTime)
        {
            if ((DateTime.Now - lastReadEventsTime).TotalSeconds > 2)
            {
                DateTime timer = DateTime.Now;
                ReadEventsAndUpdateStates();
                Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (DateTime.Now - timer).TotalMilliseconds);
                lastReadEventsTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Timezone ids are synced before level ids. If the timezone sync throws, the level sync is
        /// skipped and false is returned.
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
        /// Delay disconnection for driver.
        /// </summary>
        /// <param name="time">
        /// Time in seconds for disconnection delay.
        /// </param>
        private bool delayDissconnection(Int32 time)
        {
            // The time is cast to byte, so values above 255 wrap around; for example 300 becomes
            // 44. A null reply from executeCommand counts as failure.
            DelayDisconnectionPacket packet = new DelayDisconnectionPacket(1, (byte)time);
            if (executeCommand(packet, 3, _dataHolder.IsAllLogLevel) == null)
            {
                Program.Log.DebugFormat("Failed to delay disconnection for {0}s", time);
                return false;
            }
            Program.Log.DebugFormat("Disconnection delayed for {0}s", time);
            return true;
        }

        /// <summary>
        /// Returns a map from Id to tag. A null or non-numeric tag becomes 0 because TryParse
        /// outputs 0 on failure. A non-numeric Id makes int.Parse throw, and a repeated Id keeps
        /// its last tag.
        /// </summary>
        private Dictionary<int, int> dbReadIds(string tableName)
        {
            var cmd = _dbConnection.CreateCommand();
            cmd.CommandText = string.Format("SELECT {0}, {1} from {2}", "Id", "tag", tableName);
            var result = new Dictionary<int, int>();
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                {
                    int tag = 0;
                    int.TryParse(reader["tag"].ToString(), out tag);
                    result[int.Parse(reader["Id"].ToString())] = tag;
                }
            return result;
        }
        #endregion Update Objects And Settings

        #region DB Timezones

        /// <summary>
        /// Access-level items and week schedule items are cleared before axxTimezone, so no cleared
        /// row is left pointing at a timezone.
        /// </summary>
        private void dbDeleteAllTimezones()
        {
            dbFastClearTable("axxAccessLevelItem", 50000);
            dbFastClearTable("axxWeekScheduleItem", 50000);
            dbFastClearTable("axxTimezone", 50000);
        }

        /// <summary>
        /// Unlike the bulk clear, this also removes the timezone's axxShiftWorkItem rows. The
        /// axxTimezone row is deleted last.
        /// </summary>
        private void dbDeleteTimezone(int id)
        {
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "TimezoneId", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where {1} = {2}", "axxWeekScheduleItem", "TimezoneId", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where TimezoneId = {1}", "axxShiftWorkItem", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where id = {1}", "axxTimezone", id));
        }

        /// <summary>
        /// Without a hash nothing is written. Otherwise the row, then its intervals, then the tag
        /// are written in that order, so the tag is set last.
        /// </summary>
        private void dbInsertTimezone(Timezone tz)
        {
            int dbHashCode;
            if(!HashCodesCache.Get().GetHashCodeForTimezone(tz, out dbHashCode))
            {
                Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
                return;
            }

            dbExecNonQuery(String.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxTimezone", "Id", tz.Number));
            dbInsertTimezoneIntervals(tz);

            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", dbHashCode, "Id", tz.Number));
        }

        /// <summary>
        /// Sends one INSERT per interval rather than a batched statement. A timezone with no
        /// intervals gets no schedule rows.
        /// </summary>
        private void dbInsertTimezoneIntervals(Timezone tz)
        {
            foreach (var interval in tz.Intervals)
            {
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4})" +
                     " VALUES ({5} , {6} , {7} , {8})", "axxWeekScheduleItem",
                     "TimezoneId", "Begin",
                     "End", "Days",
                     tz.Number, timeToString(interval.BeginTime), timeToString(interval.EndTime), interval.Day));
            }
        }

        /// <summary>
        /// Replaces the schedule of an existing timezone: its week and shift items are deleted and
        /// its intervals re-inserted. The axxTimezone row and the access-level items that use it
        /// are kept.
        /// </summary>
        private void dbUpdateTimezone(Timezone tz)
        {
            int dbHashCode;
            if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out dbHashCode))
            {
                Program.Log.InfoFormat("Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}", tz.Number);
                return;
            }

            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxWeekScheduleItem", "TimezoneId", tz.Number));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxShiftWorkItem", "TimezoneId", tz.Number));

            dbInsertTimezoneIntervals(tz);

            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", dbHashCode, "Id", tz.Number));
        }

        /// <summary>
        /// Writes the built-in rows: the two timezones first, then the two levels, whose item rows
        /// reference those timezone ids.
        /// </summary>
        private void dbInsertAlwaysNeverTimezonesAndLevels()
        {
            insertAlwaysTimezone();
            insertNeverTimezone();
            insertEverywhereLevel();
            insertNowhereLevel();
        }

        private void insertNowhereLevel()
        {
            dbExecNonQuery(
                SqlQueryBuilder.INSERT("axxAccessLevel",
                new NameValueCollection()
                {
                    {"Id", NEVER_NUMBER.ToString()}
                }));
            // The never level gets an item for every physical address from 1 to MAX_READER_ADDR
            // and every virtual address from MIN_VIRTUAL_READER_NUMBER to
            // MAX_VIRTUAL_READER_NUMBER, all tied to the never timezone. The list is empty only if
            // both ranges are empty.
            List<string> insertQuery = new List<string>();
            for (var i = 1; i <= MAX_READER_ADDR; i++)
                insertQuery.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            for (var i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; i++)
                insertQuery.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));

            if (insertQuery.Count == 0)
                return;

            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}) VALUES ",
                "axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress");
            queryBuilder.Append(string.Join(",", insertQuery));
            queryBuilder.Append(";");
            dbExecNonQuery(queryBuilder.ToString());
        }

        private void insertNeverTimezone()
        {
            dbExecNonQuery(
                SqlQueryBuilder.INSERT("axxTimezone",
                new NameValueCollection()
                {
                    {"Id", NEVER_NUMBER.ToString()}                    
                }));
            // Begin and End are both 00:00:00 and Days is 0, so this schedule item sets no day
            // bits.
            dbExecNonQuery(
                SqlQueryBuilder.INSERT("axxWeekScheduleItem",
                new NameValueCollection()
                {
                    {"TimezoneId", NEVER_NUMBER.ToString()},
                    {"Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0))},
                    {"End", timeToString(new DateTime(1, 1, 1, 0, 0, 0))},
                    {"Days", "0"},
                }));
        }

        private void insertAlwaysTimezone()
        {
            dbExecNonQuery(
                SqlQueryBuilder.INSERT("axxTimezone",
                new NameValueCollection()
                {
                    {"Id", ALWAYS_NUMBER.ToString()}                    
                }));

            // This item spans 00:00:00 to 23:59:59 with Days 127, which sets the low seven bits;
            // the never timezone uses 0.
            dbExecNonQuery(
                SqlQueryBuilder.INSERT("axxWeekScheduleItem",
                new NameValueCollection()
                {
                    {"TimezoneId", ALWAYS_NUMBER.ToString()},
                    {"Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0))},
                    {"End", timeToString(new DateTime(1, 1, 1, 23, 59, 59))},
                    {"Days", "127"},
                }));
        }

        private int getFloorReaderAddress(int koneGroup, int floorId)
        {
            // Example: group 2 and floor 5 give 100000 + 2 × MIN_VIRTUAL_READER_NUMBER + 5. The
            // floor and call-type bands stay apart as long as MIN_VIRTUAL_READER_NUMBER × group +
            // id stays below 100000.
            return 100000 + MIN_VIRTUAL_READER_NUMBER * koneGroup+floorId;
        }

        private int getCallTypeReaderAddress(int koneGroupNumber, int ctNumber)
        {
            return 200000 + MIN_VIRTUAL_READER_NUMBER * koneGroupNumber+ctNumber;
        }

        /// <summary>
        /// The always level covers every reader address and, when KONE group settings exist, every
        /// call type and floor of the configured group.
        /// </summary>
        private void insertEverywhereLevel()
        {
            dbExecNonQuery(
                SqlQueryBuilder.INSERT("axxAccessLevel",
                new NameValueCollection()
                {
                    {"Id", ALWAYS_NUMBER.ToString()}
                }));


            //ReadersAndVirtualReaders
            insertEverywhereLevelReaders();

            //CallTypes
            insertEverywhereLevelCallTypes();

            //Floors
            insertEverywhereLevelFloors();
        }

        private void insertEverywhereLevelReaders()
        {
            List<string> insertQuery = new List<string>();

            // Physical addresses take the _pin of the reader found at that address, or 0 when no
            // reader is found. Virtual addresses below always use 0.
            for (var i = 1; i <= MAX_READER_ADDR; i++)
            {
                int pin = 0;
                BaseReader reader;
                if ((reader = findReaderByAddress(i)) != null)
                    pin = (reader as Reader).Parameters.GetParamAsInt32("_pin");

                insertQuery.Add(string.Format("({0},{1},{2},{3})",
                    ALWAYS_NUMBER, ALWAYS_NUMBER, i, pin));
            }

            for (var i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; i++)
                insertQuery.Add(string.Format("({0},{1},{2},{3})",
                    ALWAYS_NUMBER, ALWAYS_NUMBER, i, 0));

            if (insertQuery.Count == 0)
                return;

            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ",
                "axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress",
                "UsePinCard");
            queryBuilder.Append(string.Join(",", insertQuery));
            queryBuilder.Append(";");
            dbExecNonQuery(queryBuilder.ToString());
        }

        private void insertEverywhereLevelCallTypes()
        {
            var drivers = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (drivers == null)
                return;

            List<string> insertQuery = new List<string>();
            // This throws if the group settings lack a MELSANIA_KONE_GROUP_CT entry.
            // insertAllLevels checks for that key, but this method does not.
            foreach (var callType in drivers["MELSANIA_KONE_GROUP_CT"])
            {
                // Here bit 30 is always cleared, whereas insertAllLevels sets it from NotDownload.
                // The passenger count is added in bits 8 and up as there.
                int permissions = callType.GetParamAsInt32("_lifts");
                permissions = permissions.SetBit(30, false);

                int numberPassengers = callType.GetParamAsInt32("_number_passengers");
                permissions += numberPassengers << 8;
                int readerAddress = getCallTypeReaderAddress(drivers["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                        callType.GetParamAsInt32("_number"));

                insertQuery.Add(string.Format("({0}, {1}, {2}, {3})",
                        ALWAYS_NUMBER, readerAddress, ALWAYS_NUMBER, permissions));
            }
            if (insertQuery.Count == 0)
                return;

            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ",
                "axxAccessLevelItem", "AccessLevelId", "ReaderAddress",
                "TimezoneId", "PermissionKe"));
            queryBuilder.Append(string.Join(",", insertQuery));
            queryBuilder.Append(";");
            dbExecNonQuery(queryBuilder.ToString());
        }

        private void insertEverywhereLevelFloors()
        {
            var drivers = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (drivers == null)
                return;

            List<string> insertQuery = new List<string>();
            // The settings must contain both a MELSANIA_KONE_GROUP_FLOOR entry and a non-empty
            // MELSANIA_KONE_GROUP list, or the indexers throw.
            foreach (var floor in drivers["MELSANIA_KONE_GROUP_FLOOR"])
            {
                int readerAddress = getFloorReaderAddress(
                    drivers["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), floor.GetParamAsInt32("_floor_id"));

                // Only the served-side bits 0 and 1 are set. Neither the Arm/Disarm clearing nor
                // bit 29 from insertAllLevels applies to these rows.
                int permissions = 0;
                permissions = permissions.SetBit(0, floor.GetParamAsBool("_front_side_served"));
                permissions = permissions.SetBit(1, floor.GetParamAsBool("_rear_side_served"));

                insertQuery.Add(string.Format("({0}, {1}, {2}, {3})",
                        ALWAYS_NUMBER, readerAddress, ALWAYS_NUMBER, permissions));
            }
            if (insertQuery.Count == 0)
                return;

            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ",
                "axxAccessLevelItem", "AccessLevelId", "ReaderAddress",
                "TimezoneId", "PermissionKe"));
            queryBuilder.Append(string.Join(",", insertQuery));
            queryBuilder.Append(";");
            dbExecNonQuery(queryBuilder.ToString());
        }

        #endregion DB Timezones

        #region DB Levels

        /// <summary>
        /// Person links and level items are cleared before axxAccessLevel, so none are left
        /// pointing at a removed level.
        /// </summary>
        private void dbDeleteAllLevels()
        {
            dbFastClearTable("axxPerson2AccessLevel", 50000);
            dbFastClearTable("axxAccessLevelItem", 50000);
            dbFastClearTable("axxAccessLevel", 50000);
        }

        /// <summary>
        /// Deletes a level in the same order as the bulk clear: items, then person links, then the
        /// level row.
        /// </summary>
        private void dbDeleteLevel(int levelId)
        {
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "AccessLevelId", levelId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxPerson2AccessLevel", "AccessLevelId", levelId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevel", "Id", levelId));
        }

        /// <summary>
        /// Without a hash nothing is written. Otherwise the level row, its items and finally its
        /// tag are written, so the tag is set only after the items.
        /// </summary>
        private void dbInsertLevel(Level level)
        {
            int hashcode;
            if (!HashCodesCache.Get().GetHashCodeForLevel(level, out hashcode))
            {
                Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                return;
            }
            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxAccessLevel", "Id", level.Number));
            dbInsertAccessLevelItems(level);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxAccessLevel", "tag", hashcode, "Id", level.Number));
        }

        /// <summary>
        /// Replaces only the level's items and tag. The axxAccessLevel row and the persons linked
        /// to the level stay in place.
        /// </summary>
        private void dbUpdateLevel(Level level)
        {
            int hashCode;
            if (!HashCodesCache.Get().GetHashCodeForLevel(level, out hashCode))
            {
                Program.Log.InfoFormat("Failed to update access level. Level: {0}", level.Number);
                return;
            }
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "AccessLevelId", level.Number));
            dbInsertAccessLevelItems(level);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxAccessLevel", "tag", hashCode, "Id", level.Number));
        }
        #endregion DB Levels
    }
}
