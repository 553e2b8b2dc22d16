/*
 * Writes the access-control configuration parsed by SprParser into a MySQL database: timezones
 * with their week-schedule intervals, access levels with reader and KONE elevator items, and
 * persons with their cards and level links. It also adds fixed ALWAYS_NUMBER and NEVER_NUMBER
 * timezones and levels. SQL text is assembled from formatted value tuples, joined into multi-row
 * INSERTs, and run through dbExecNonQuery or, for persons, one MySqlCommand per batch. Each row's
 * hash code from HashCodesCache goes into a tag column, and dbReadIds reads these back as an
 * Id-to-tag map. Before long database work, delayDissconnection sends a DelayDisconnectionPacket
 * to the device, and a failed send can close every connection.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects.Version47.Packets;
using stdMsg = DRAREREX.Misc.Msg;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System.Net.NetworkInformation;
using log4net;
using DRAREREX.ObjectInterface;
using MelsaNia.MelsaNiaRun.Objects.Events;
using ReaderParameters = System.Collections.Generic.SortedDictionary<string, string>;

using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.KONE.CallType;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Methods

        /// <summary>
        /// Builds every level's rows first, then queues up to four statements and runs them in one
        /// dbExecNonQuery call. A level whose hash code is missing gets no rows at all. An access
        /// point whose timezone, reader or KONE settings cannot be resolved is dropped without a
        /// log entry, but the rest of its level is still written.
        /// </summary>
        private void insertAllLevels()
        {
            DateTime start = DateTime.Now;

            // Physical and virtual readers are merged into one list so a single Find call can
            // match either access point type.
            List<BaseChild> allItems = new List<BaseChild>(findAllReaders());
            allItems.AddRange(findAllVirtualReaders());
            findAllKoneCTs();
            findAllKoneFloors();

            List<LevelSql> sqlData = new List<LevelSql>();
            foreach (Level level in SprParser.Get().IntellectLevels.Values)
            {
                int hashCode;
                // A level that fails here is left out of both axxAccessLevel inserts, so none of
                // its items are written either.
                if (!HashCodesCache.Get().GetHashCodeForLevel(level, out hashCode))
                {
                    Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                    continue;
                }

                LevelSql sqlItem = new LevelSql();
                sqlItem.Number = level.Number;
                sqlItem.InsertAccessLevelItems = new List<string>();
                sqlItem.InsertAccessLevelKoneItems = new List<string>();
                // Each access point yields at most one row. The type string picks the reader form
                // (six columns) or one of the two KONE forms (four columns). Any other type adds
                // nothing.
                foreach (Level.AccessPoint ap in level.AccessPoints)
                {
                    int dbTimezoneId;
                    // The access point's own timezone must map to a database timezone id, or the
                    // point is skipped before its type is even checked.
                    if (!getDbTimezoneId(ap.TimeZone, out dbTimezoneId))
                        continue;

                    if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
                    {
                        // Both type and id must match, because a physical and a virtual reader can
                        // share an IntellectId.
                        BaseChild child = allItems.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                        if (child == null)
                            continue;

                        // Tuple order is AccessLevelId, ReaderAddress, TimezoneId, UsePinCard,
                        // arm, disarm. For example, level 3, reader 12, timezone 5, _pin 1 with
                        // Arm only gives "(3, 12, 5, 1, 1, 0)".
                        sqlItem.InsertAccessLevelItems.Add(string.Format(
                            "({0}, {1}, {2}, {3}, {4}, {5})",
                            level.Number,
                            child.Number,
                            dbTimezoneId,
                            child.Parameters.GetParamAsInt32("_pin"),
                            (ap.Arm ? 1 : 0),
                            (ap.Disarm ? 1 : 0)));

                        continue;
                    }

                    if (ap.Type == "MELSANIA_KONE_GROUP_CT")
                    {
                        // The KONE group name comes from the controller's own parameters, not from
                        // the access point, so every call-type point on this controller looks in
                        // the same group.
                        string koneGroupName = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(koneGroupName))
                            continue;

                        Dictionary<string, List<Msg>> groupSettings = KONE.Storage.Inst.GetKoneGroupSettings(koneGroupName);
                        if (groupSettings == null)
                            continue;

                        if (!groupSettings.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                            continue;

                        // The call type is found by matching its settings message's SourceId to
                        // the access point id. The first match is used.
                        Msg ctSettings = groupSettings["MELSANIA_KONE_GROUP_CT"].Find(c => c.SourceId == ap.Id);

                        if (ctSettings == null)
                            continue;

                        // PermissionKe for a call type starts from the _lifts bits. The
                        // DEACTIVATE_DEBUG_MODE_AFTER bit is set only when the point is downloaded
                        // (NotDownload false).
                        int specParams = ctSettings.GetParamAsInt32("_lifts");
                        specParams = BitUtils.SetBit(specParams, DEACTIVATE_DEBUG_MODE_AFTER, !ap.NotDownload);

                        // The passenger count is added in shifted left by 8. For example,
                        // _number_passengers 2 adds 512, so _lifts 5 becomes 517 before the flag
                        // bit is counted.
                        int call_type_passengers_parm = ctSettings.GetParamAsInt32("_number_passengers");
                        specParams += (call_type_passengers_parm << 8);

                        // The call-type address comes from the first MELSANIA_KONE_GROUP entry's
                        // _number combined with the call type's own _number.
                        int readerAddress = getCallTypeReaderAddress(
                            groupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                            ctSettings.GetParamAsInt32("_number"));

                        // KONE rows go into the same axxAccessLevelItem table as reader rows but
                        // fill PermissionKe instead of the pin and arm/disarm columns, so they
                        // need a separate INSERT.
                        sqlItem.InsertAccessLevelKoneItems.Add(string.Format(
                            "({0}, {1}, {2}, {3})",
                            level.Number,
                            readerAddress,
                            dbTimezoneId,
                            specParams));

                        continue;
                    }

                    if (ap.Type == "MELSANIA_KONE_GROUP_FLOOR") {

                        string koneGroupName = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(koneGroupName))
                            continue;

                        Dictionary<string, List<Msg>> groupSettings = KONE.Storage.Inst.GetKoneGroupSettings(koneGroupName);
                        if (groupSettings == null)
                            continue;

                        if (!groupSettings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                            continue;

                        Msg floorSettings = groupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(c => c.SourceId == ap.Id);

                        if (floorSettings == null)
                            continue;

                        // Floor points are addressed by the group's _number and the floor's
                        // _floor_id rather than by a call-type number.
                        int readerAddress = getFloorReaderAddress(
                            groupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                            floorSettings.GetParamAsInt32("_floor_id"));

                        // Bit 0 carries front-side service and bit 1 rear-side service, taken from
                        // the floor settings.
                        int params_ke = 0;
                        params_ke = BitUtils.SetBit(params_ke, 0, floorSettings.GetParamAsBool("_front_side_served"));
                        params_ke = BitUtils.SetBit(params_ke, 1, floorSettings.GetParamAsBool("_rear_side_served"));
                        // Disarm without Arm clears the front bit, and Arm without Disarm clears
                        // the rear bit. With both flags set, or neither, the settings' bits stay
                        // as they are.
                        if (ap.Arm == false && ap.Disarm == true)
                            params_ke = BitUtils.SetBit(params_ke, 0, false);
                        if (ap.Arm == true && ap.Disarm == false)
                            params_ke = BitUtils.SetBit(params_ke, 1, false);
                        // Bit 29 marks a downloaded point. For example, front and rear served, Arm
                        // only and NotDownload false gives bit 0 plus 2^29, which is 536870913.
                        params_ke = BitUtils.SetBit(params_ke, 29, !ap.NotDownload);

                        sqlItem.InsertAccessLevelKoneItems.Add(string.Format(
                            "({0}, {1}, {2}, {3})",
                            level.Number,
                            readerAddress,
                            dbTimezoneId,
                            params_ke));

                        continue;
                     }
                }

                // The tuple fills id, name and tag. It is used only by the ON DUPLICATE KEY
                // statement below.
                sqlItem.UpdateHashCode = string.Format("({0},'',{1})", sqlItem.Number, hashCode);
                sqlData.Add(sqlItem);
            }

            // Each fragment is followed by a comma. Each non-empty builder later drops its last
            // character, so the VALUES lists end cleanly.
            StringBuilder dbAccessLevel = new StringBuilder();
            StringBuilder dbAccessLevelItem = new StringBuilder();
            StringBuilder dbAccessLevelKoneItem = new StringBuilder();
            StringBuilder dbUpdateAccessLevel = new StringBuilder();
            foreach (LevelSql data in sqlData)
            {
                dbAccessLevel.AppendFormat("({0})", data.Number).Append(",");
                foreach (string item in data.InsertAccessLevelItems)
                    dbAccessLevelItem.Append(item).Append(",");
                foreach (string item in data.InsertAccessLevelKoneItems)
                    dbAccessLevelKoneItem.Append(item).Append(",");
                dbUpdateAccessLevel.Append(data.UpdateHashCode).Append(",");
            }
            
            List<string> queries = new List<string>();

            // An empty builder means no level or item survived, and that statement is not queued
            // at all.
            if (dbAccessLevel.Length > 0)
            {
                --dbAccessLevel.Length;
                queries.Add(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxAccessLevel", "Id", dbAccessLevel));
            }
            
            if (dbAccessLevelItem.Length > 0)
            {
                --dbAccessLevelItem.Length;
                queries.Add(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES {7}",
                    "axxAccessLevelItem",
                    "AccessLevelId",
                    "ReaderAddress",
                    "TimezoneId",
                    "UsePinCard",
                    "PermmisionToArmZone",
                    "PermmisionToDisarmZone",
                    dbAccessLevelItem));
            }

            // Only four columns are given here, so the pin and arm/disarm columns take their table
            // defaults for KONE rows.
            if (dbAccessLevelKoneItem.Length > 0) { 
                --dbAccessLevelKoneItem.Length;
                queries.Add(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
                   "axxAccessLevelItem",
                   "AccessLevelId",
                   "ReaderAddress",
                   "TimezoneId",
                   "PermissionKe",
                   dbAccessLevelKoneItem));
            }


            // This is queued after the plain insert of the same ids, so those rows hit the
            // duplicate-key path. There only tag is changed, and the name from the conflicting row
            // stays as it was.
            if (dbUpdateAccessLevel.Length > 0)
            {
                --dbUpdateAccessLevel.Length;
                queries.Add(
                    string.Format("INSERT INTO {0} (id,name,tag) VALUES {1} ON DUPLICATE KEY UPDATE tag = VALUES(tag)",
                    "axxAccessLevel",
                    dbUpdateAccessLevel));
            }

            dbExecNonQuery(queries);

            Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - start).TotalSeconds);
        }
        
        /// <summary>
        /// Keys each card by its (Code, Facility) pair. The first user holding a pair owns it.
        /// Every later holder, including the same user listing the card twice, raises one
        /// CARD_DUPLICATE event naming both user ids. The scan continues after a hit so that all
        /// duplicates are reported, and the method returns false if any was found.
        /// </summary>
        private bool checkDuplicateCards()
        {
            bool result = true;

            Dictionary<Tuple<ulong, ulong>, string> cards = new Dictionary<Tuple<ulong, ulong>, string>();
            foreach (User user in SprParser.Get().IntellectUsers.Values)
            {
                foreach (User.Card card in user.Cards)
                {
                    string userId;
                    if (cards.TryGetValue(new Tuple<ulong, ulong>(card.Code, card.Facility), out userId)){
                        Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
                        msg.SetParam("param0", string.Format(Resources.CardDuplicate, user.Id, userId, card.Facility, card.Code));
                        _eventSender.SendEvent(msg);
                        result = false;
                    } else {
                        cards[new Tuple<ulong, ulong>(card.Code, card.Facility)] = user.Id;
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Replaces the rows of every person in the map. The steps are: delay the device
        /// disconnection, refuse to write when cards are duplicated, build one UserSql per entry,
        /// then run batches of deletes followed by inserts. Blocked persons get only the delete, so
        /// they are removed from the database.
        /// </summary>
        private bool updatePersons(System.Collections.Concurrent.ConcurrentDictionary<string, User> idToUsersMap)
        {
            delayDissconnection(0, true);

            // This return happens before start is set and before the try block, so no duration is
            // logged for it.
            if (!checkDuplicateCards())
                return false;

            DateTime start = DateTime.Now;

            try
            {
                Queue<UserSql> data = new Queue<UserSql>();

                foreach (var item in idToUsersMap)
                {
                    // Every kept entry removes old rows by the map key. The new rows use the
                    // parsed item.Value.Id.
                    UserSql userData = new UserSql();

                    //для очистки старых записей
                    string userDeleteId = "'" + MySqlHelper.EscapeString(item.Key) + "'";
                    // The key is escaped with MySqlHelper.EscapeString and wrapped in quotes
                    // because it is placed straight into an IN list.
                    userData.DeleteId = userDeleteId;

                    //для записи новых значений
                    if (!item.Value.IsBlocked) { 
                        int dbUserId;

                        // A non-numeric id drops the whole entry before Enqueue, so its old rows
                        // are not deleted either.
                        if (!int.TryParse(item.Value.Id, out dbUserId))
                        {
                            Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", item.Value.Id);
                            continue;
                        }

                        int hashCode;
                        // A missing hash code aborts the whole update before any batch is
                        // executed. The finally block still logs the duration.
                        if (!HashCodesCache.Get().GetHashCodeForUser(item.Value, out hashCode))
                        {
                            Program.Log.WarnFormat("Failed to get user's hashcode. PersonId: {0}", item.Value.Id);
                            return false;
                        }

                        userData.InsertAxxPerson = string.Format(
                            "({0},{1},{2},{3},{4},{5},{6})",
                            dbUserId,
                            dateTimeToString(item.Value.Begin),
                            dateTimeToString(item.Value.Expired),
                            getPinCode(item.Value),
                            getPassMode(item.Value),
                            getAccessCodeAsDbStr(item.Value),
                            hashCode);

                        foreach (var card in item.Value.Cards)
                        {
                            // Only cards that pass checkCard get a kdCards row. The others are
                            // dropped quietly.
                            if (checkCard(card))
                                userData.InsertKdCards.Add(string.Format("({0},{1},{2})", card.Facility, card.Code, dbUserId));
                        }

                        foreach (User.LevelInfo level in item.Value.Levels)
                        {
                            int dbLevelId;
                            // Levels without a database id are skipped, and the person keeps the
                            // remaining ones.
                            if (!getDbLevelId(level.Id, out dbLevelId))
                                continue;

                            // Temporary levels store their Begin and End. Permanent ones store
                            // NULL for both.
                            if (level.Temporary)
                                userData.InsertAxxPersonToAccessLevel.Add(
                                    string.Format("({0},{1},{2},{3})", dbLevelId, dbUserId, dateTimeToString(level.Begin), dateTimeToString(level.End)));
                            else
                                userData.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},NULL,NULL)", dbLevelId, dbUserId));
                        }
                    }

                    data.Enqueue(userData);

                }

                // An empty map returns before any command is built, so no DELETE with an empty IN
                // list is produced.
                if (data.Count < 1)
                    return true;
                
                // MIN_VIRTUAL_READER_NUMBER is used as the batch size, and count is the ceiling of
                // entries divided by step. For example, a step of 100 with 250 entries gives (249
                // / 100) + 1 = 3 batches of 100, 100 and 50.
                int step = MIN_VIRTUAL_READER_NUMBER;
                int count = (Convert.ToInt32(data.Count - 1) / step) + 1;
                for (int i = 0; i < count; i++)
                {
                    StringBuilder deleteUserId = new StringBuilder("(");
                    StringBuilder insertAxxPerson = new StringBuilder();
                    StringBuilder insertKdCards = new StringBuilder();
                    StringBuilder insertAxxPerson2AccessLevel = new StringBuilder();

                    // Because count is a ceiling, every batch dequeues at least one entry. That
                    // keeps deleteUserId non-empty, so trimming its comma is valid.
                    for (int y = 0; y < step && data.Count != 0; y++)
                    {
                        UserSql sqlData = data.Dequeue();
                        deleteUserId.Append(sqlData.DeleteId).Append(',');

                        if (!string.IsNullOrEmpty(sqlData.InsertAxxPerson))
                        {
                            insertAxxPerson.Append(sqlData.InsertAxxPerson).Append(',');
                        }

                        if (sqlData.InsertKdCards.Count > 0)
                        {
                            foreach (string data1 in sqlData.InsertKdCards)
                                insertKdCards.Append(data1).Append(',');
                        }

                        if (sqlData.InsertAxxPersonToAccessLevel.Count > 0)
                        {
                            foreach (string data1 in sqlData.InsertAxxPersonToAccessLevel)
                                insertAxxPerson2AccessLevel.Append(data1).Append(',');
                        }
                    }

                    deleteUserId.Length--;
                    deleteUserId.Append(')');

                    if (insertAxxPerson.Length > 0)
                        insertAxxPerson.Length--;
                    if (insertKdCards.Length > 0)
                        insertKdCards.Length--;
                    if (insertAxxPerson2AccessLevel.Length > 0)
                        insertAxxPerson2AccessLevel.Length--;

                    // Each batch is one multi-statement command. Card and level-link rows are
                    // deleted before the axxPerson rows that they point to, and the new rows are
                    // inserted only after all deletes.
                    using (MySqlCommand cmd = _dbConnection.CreateCommand())
                    {
                        cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}; ",
                                                        "kdCards", "PersonId",
                                                        deleteUserId.ToString());
                        cmd.CommandText += string.Format("DELETE FROM {0} WHERE {1} IN {2}; ",
                                                         "axxPerson2AccessLevel",
                                                         "PersonId",
                                                         deleteUserId.ToString());
                        cmd.CommandText += string.Format("DELETE FROM {0} WHERE {1} IN {2}; ",
                                                         "axxPerson", "Id", deleteUserId.ToString());

                        if (insertAxxPerson.Length > 0)
                            cmd.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3},{4},{5},{6},{7}) VALUES {8}; ",
                                                             "axxPerson",
                                                             "Id",
                                                             "Begin",
                                                             "End",
                                                             "PinCode",
                                                             "passMode",
                                                             "AccessCode",
                                                             "tag",
                                                             insertAxxPerson);

                        if (insertKdCards.Length > 0)
                            cmd.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}; ",
                                                             "kdCards",
                                                             "cardPrx",
                                                             "cardNum",
                                                             "PersonId",
                                                             insertKdCards);

                        if (insertAxxPerson2AccessLevel.Length > 0)
                            cmd.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5};",
                                                             "axxPerson2AccessLevel",
                                                             "AccessLevelId",
                                                             "PersonId",
                                                             "Begin",
                                                             "End",
                                                             insertAxxPerson2AccessLevel);

                        // If a later batch throws, batches already executed are not undone here.
                        // The catch only logs the error and returns false.
                        cmd.ExecuteNonQuery();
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
                // This runs on every exit from the try block, including the early returns for an
                // empty map or a missing hash code.
                Program.Log.InfoFormat("Finished persons inserting/updating in {0} seconds",
                                       (DateTime.Now - start).TotalSeconds);
            }
        }

        /// <summary>
        /// Throttles event reading to once every two seconds or more. The caller's timestamp is
        /// updated through ref after the read finishes, so the gap is measured from the end of the
        /// previous read.
        /// </summary>
        private void checkEvents(ref DateTime lastReadEventsTime)
        {
            if ((DateTime.Now - lastReadEventsTime).TotalSeconds > 2)
            {
                DateTime mark = DateTime.Now;
                ReadEventsAndUpdateStates();
                Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (DateTime.Now - mark).TotalMilliseconds);
                lastReadEventsTime = DateTime.Now;
            }
        }

        /// <summary>
        /// The second UpdateState argument is true while the id sync runs and false afterwards.
        /// Timezones are synced first, then levels, then users, and the integration table is
        /// cleared last.
        /// </summary>
        private void syncIds()
        {
            _dataHolder.UpdateState(_dataHolder.State, true, _dataHolder.AddInfo);
            delayDissconnection(0, true);
            DateTime start = DateTime.Now;

            dbSyncTimezoneIds();
            dbSyncLevelIds();
            dbSyncUserIds();
            clearIntegrationTable();

            Program.Log.InfoFormat("syncIds finished. It took {0}s", (DateTime.Now - start).TotalSeconds);
            _dataHolder.UpdateState(_dataHolder.State, false, _dataHolder.AddInfo);
        }

        /// <summary>
        /// A request for 5 seconds is skipped when 5 is already in effect, but any other value is
        /// always sent. When the command returns null and disconnectIfFaild is false, the method
        /// still records the value and returns true.
        /// </summary>
        private bool delayDissconnection(int delayTime, bool disconnectIfFaild = true)
        {
            if (delayTime == 5 && _lastDelayDisconnectionValue == delayTime)
                return true;

            DelayDisconnectionPacket request = new DelayDisconnectionPacket(1, (byte)delayTime);
            if (null == executeCommand(request, 3, _dataHolder.IsAllLogLevel) && disconnectIfFaild)
            {
                Program.Log.ErrorFormat("Failed to delay disconnection for {0}s", delayTime);
                // When the device does not answer, every connection is closed and a link-lost
                // event is raised before false is returned.
                safeCloseAllConnectionsAndGenerateLinkLost();
                return false;
            }

            _lastDelayDisconnectionValue = delayTime;
            Program.Log.DebugFormat("Disconnection delayed for {0}s", delayTime);
            return true;
        }

        /// <summary>
        /// Returns null when the delay is already 5 and nothing was sent. Otherwise it returns
        /// whether the reset command succeeded.
        /// </summary>
        private bool? restoreDelayDisconnectionToDefault()
        {
            if (_lastDelayDisconnectionValue == 5)
                return null;

            Program.Log.DebugFormat("Reset disconnection delay to {0}s", 5);
            return delayDissconnection(5);
        }

        /// <summary>
        /// Maps each row's Id to its tag. A tag that is null or not an integer becomes 0 through
        /// TryParse. A non-integer Id makes int.Parse throw, and a repeated Id keeps the last row
        /// read.
        /// </summary>
        private Dictionary<int, int> dbReadIds(string tableName)
        {
            MySqlCommand cmd = _dbConnection.CreateCommand();
            cmd.CommandText = string.Format("SELECT {0}, {1} from {2}", "Id", "tag", tableName);
            Dictionary<int, int> dbCurrData = new Dictionary<int, int>();
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    int tag = 0;
                    Int32.TryParse(reader["tag"].ToString(), out tag);
                    dbCurrData[int.Parse(reader["Id"].ToString())] = tag;
                }
            }
            return dbCurrData;
        }

        /// <summary>
        /// Rows that refer to timezones are cleared before the timezone table itself.
        /// </summary>
        private void dbDeleteAllTimezones()
        {
            dbFastClearTable("axxAccessLevelItem");
            dbFastClearTable("axxWeekScheduleItem");
            dbFastClearTable("axxTimezone");
        }

        /// <summary>
        /// Access-level items, week-schedule items and shift-work rows for this timezone are
        /// removed before the axxTimezone row they reference.
        /// </summary>
        private void dbDeleteTimezone(int id)
        {
            List<string> queries = new List<string>();
            queries.Add(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "TimezoneId", id));
            queries.Add(string.Format("DELETE FROM {0} where {1} = {2}", "axxWeekScheduleItem", "TimezoneId", id));
            queries.Add(string.Format("DELETE FROM {0} where TimezoneId = {1}", "axxShiftWorkItem", id)); // This statement deprecated. But DB should be cleared.
            queries.Add(string.Format("DELETE FROM {0} where id = {1}", "axxTimezone", id));
            dbExecNonQuery(queries);
        }

        /// <summary>
        /// With no hash code nothing is written, so the timezone stays absent from the database.
        /// The tag is set last, after the id row and intervals are in place.
        /// </summary>
        private void dbInsertTimezone(Timezone tz)
        {
            int hashCode;
            if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
            {
                Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
                return;
            }

            List<string> queries = new List<string>();
            queries.Add(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxTimezone", "Id", tz.Number));
            queries.AddRange(getDbInsertTimezoneIntervals(tz));
            queries.Add(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
                                      "axxTimezone",
                                      "tag",
                                      hashCode,
                                      "Id",
                                      tz.Number));
            dbExecNonQuery(queries);
        }

        /// <summary>
        /// Returns one single-row INSERT per interval and does not run them. The caller adds them
        /// to its own batch.
        /// </summary>
        private List<string> getDbInsertTimezoneIntervals(Timezone tz)
        {
            List<string> queries = new List<string>();
            foreach (Timezone.Interval interval in tz.Intervals)
            {
                queries.Add(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5} , {6} , {7} , {8})",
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

            return queries;
        }

        /// <summary>
        /// The axxTimezone row and the access-level items using it are kept. Only its intervals are
        /// replaced and its tag refreshed.
        /// </summary>
        private void dbUpdateTimezone(Timezone tz)
        {
            int hashCode;
            if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
            {
                Program.Log.WarnFormat("Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}", tz.Number);
                return;
            }

            List<string> queries = new List<string>();
            queries.Add(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxWeekScheduleItem", "TimezoneId", tz.Number));
            queries.Add(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxShiftWorkItem", "TimezoneId", tz.Number));
            queries.AddRange(getDbInsertTimezoneIntervals(tz));
            queries.Add(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}",
                                      "axxTimezone",
                                      "tag",
                                      hashCode,
                                      "Id",
                                      tz.Number));
            dbExecNonQuery(queries);
        }

        /// <summary>
        /// The two timezones are inserted before the two levels whose items refer to them.
        /// </summary>
        private void dbInsertAlwaysNeverTimezonesAndLevels()
        {
            insertAlwaysTimezone();
            insertNeverTimezone();
            insertEverywhereLevel();
            insertNowhereLevel();
        }

        /// <summary>
        /// The NEVER_NUMBER level gets one item per physical address from 1 to MAX_READER_ADDR and
        /// one per virtual address, each bound to the NEVER_NUMBER timezone. No statement runs only
        /// when both ranges are empty.
        /// </summary>
        private void insertNowhereLevel()
        {
            List<string> queries = new List<string>();
            queries.Add(SqlQueryBuilder.INSERT(
                "axxAccessLevel",
                new System.Collections.Specialized.NameValueCollection() { { "Id", NEVER_NUMBER.ToString() } }));

            List<string> values = new List<string>();
            for (int i = 1; i <= MAX_READER_ADDR; ++i)
                values.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));

            for (int i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; ++i)
                values.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            if (values.Count == 0) 
                return;

            StringBuilder sqlVHash = new StringBuilder();
            sqlVHash.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}) VALUES ",
                "axxAccessLevelItem",
                "AccessLevelId",
                "TimezoneId",
                "ReaderAddress");
            sqlVHash.Append(string.Join(",", values));
            sqlVHash.Append(";");
            queries.Add(sqlVHash.ToString());

            dbExecNonQuery(queries);
        }

        /// <summary>
        /// The never timezone has a single zero-length interval from 00:00:00 to 00:00:00 with Days
        /// 0.
        /// </summary>
        private void insertNeverTimezone()
        {
            List<string> queries = new List<string>();
            queries.Add(SqlQueryBuilder.INSERT(
                "axxTimezone",
                new System.Collections.Specialized.NameValueCollection() { { "Id", NEVER_NUMBER.ToString() } }));
            
            queries.Add(
                SqlQueryBuilder.INSERT(
                    "axxWeekScheduleItem",
                    new System.Collections.Specialized.NameValueCollection() { 
                        { "TimezoneId", NEVER_NUMBER.ToString() }, 
                        { "Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) }, 
                        { "End", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) },
                        { "Days", "0" } }));
            
            dbExecNonQuery(queries);
        }

        /// <summary>
        /// The always timezone covers 00:00:00 to 23:59:59, and Days 127 has the low seven bits
        /// set.
        /// </summary>
        private void insertAlwaysTimezone()
        {
            List<string> queries = new List<string>();
            queries.Add(SqlQueryBuilder.INSERT(
                "axxTimezone",
                new System.Collections.Specialized.NameValueCollection() { { "Id", ALWAYS_NUMBER.ToString() } }));

            queries.Add(
                SqlQueryBuilder.INSERT(
                    "axxWeekScheduleItem",
                    new System.Collections.Specialized.NameValueCollection() { 
                        { "TimezoneId", ALWAYS_NUMBER.ToString() }, 
                        { "Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) }, 
                        { "End", timeToString(new DateTime(1, 1, 1, 23, 59, 59)) },
                        { "Days", "127" } }));

            dbExecNonQuery(queries);
        }

        /// <summary>
        /// Floor addresses start at 100000 plus MIN_VIRTUAL_READER_NUMBER times the group. For
        /// example, if that constant were 1000, group 2 and floor 7 would give 102007.
        /// </summary>
        private int getFloorReaderAddress(int koneGroup, int floorId) {
            return 100000 + MIN_VIRTUAL_READER_NUMBER * koneGroup + floorId;
        }

        /// <summary>
        /// Call-type addresses use the same layout from a 200000 base, so they stay apart from
        /// floor addresses as long as the group term stays below 100000.
        /// </summary>
        private int getCallTypeReaderAddress(int koneGroupNumber, int ctNumber) {
            return 200000 + MIN_VIRTUAL_READER_NUMBER * koneGroupNumber + ctNumber;
        }

        /// <summary>
        /// The ALWAYS_NUMBER level gets the reader, call-type and floor statements. Each of the
        /// three builders may return null instead of a statement.
        /// </summary>
        private void insertEverywhereLevel()
        {
            List<string> queries = new List<string>();
            queries.Add(SqlQueryBuilder.INSERT(
                "axxAccessLevel",
                new System.Collections.Specialized.NameValueCollection() { { "Id", ALWAYS_NUMBER.ToString() } }));
            queries.Add(getInsertEverywhereLevelReaders());
            queries.Add(getInsertEverywhereLevelCallTypes());
            queries.Add(getInsertEverywhereLevelFloors());
            dbExecNonQuery(queries);
        }

        /// <summary>
        /// Each physical address takes its _pin from the reader found at that address, or 0 when
        /// there is none, and gets both arm and disarm. Virtual addresses get 0 for all three.
        /// </summary>
        private string getInsertEverywhereLevelReaders()
        {
            List<string> values = new List<string>();
            for (int i = 1; i <= MAX_READER_ADDR; ++i)
            {
                int pin = 0;
                BaseReader reader = findReaderByAddress(i);
                if (reader != null)
                    pin = (reader as Reader).Parameters.GetParamAsInt32("_pin");
                values.Add(string.Format("({0},{1},{2},{3},{4},{5})", ALWAYS_NUMBER, ALWAYS_NUMBER, i, pin, 1, 1));
            }

            for (int i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; ++i)
                values.Add(string.Format("({0},{1},{2},{3},{4},{5})", ALWAYS_NUMBER, ALWAYS_NUMBER, i, 0, 0, 0));
            if (values.Count == 0)
                return null;

            StringBuilder sqlItem = new StringBuilder();
            sqlItem.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ",
                "axxAccessLevelItem",
                "AccessLevelId",
                "TimezoneId",
                "ReaderAddress",
                "UsePinCard",
                "PermmisionToArmZone",
                "PermmisionToDisarmZone");
            sqlItem.Append(string.Join(",", values));
            sqlItem.Append(";");
            return sqlItem.ToString();
        }

        /// <summary>
        /// Every call type in the controller's KONE group is granted. Unlike insertAllLevels, the
        /// DEACTIVATE_DEBUG_MODE_AFTER bit is always cleared here.
        /// </summary>
        private string getInsertEverywhereLevelCallTypes()
        {
            Dictionary<string, List<Msg>> groupSettings = KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (groupSettings == null)
                return null;
            
            List<string> values = new List<string>();
            // This assumes the group has a MELSANIA_KONE_GROUP_CT list; there is no key check
            // here, unlike in insertAllLevels.
            foreach (Msg ctSettings in groupSettings["MELSANIA_KONE_GROUP_CT"])
            {
                int specParams = ctSettings.GetParamAsInt32("_lifts");
                specParams = BitUtils.SetBit(specParams, DEACTIVATE_DEBUG_MODE_AFTER, false);

                int call_type_passengers_parm = ctSettings.GetParamAsInt32("_number_passengers");
                specParams += (call_type_passengers_parm << 8);

                int readerAddress = getCallTypeReaderAddress(
                    groupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                    ctSettings.GetParamAsInt32("_number"));

                values.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, readerAddress, ALWAYS_NUMBER, specParams));
            }

            if (values.Count == 0)
                return null;

            StringBuilder sqlItem = new StringBuilder();
            sqlItem.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ",
                "axxAccessLevelItem",
                "AccessLevelId",
                "ReaderAddress",
                "TimezoneId",
                "PermissionKe"));
            sqlItem.Append(string.Join(",", values));
            sqlItem.Append(";");
            return sqlItem.ToString();
        }

        /// <summary>
        /// Every floor in the group gets only its front/rear bits. The arm/disarm trimming and bit
        /// 29 from insertAllLevels are not applied here.
        /// </summary>
        private string getInsertEverywhereLevelFloors()
        {
            Dictionary<string, List<Msg>> groupSettings = KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (groupSettings == null)
                return null;

            List<string> values = new List<string>();
            foreach (Msg floorSettings in groupSettings["MELSANIA_KONE_GROUP_FLOOR"])
            {
                int readerAddress = getFloorReaderAddress(
                    groupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                    floorSettings.GetParamAsInt32("_floor_id"));

                int params_ke = 0;
                params_ke = BitUtils.SetBit(params_ke, 0, floorSettings.GetParamAsBool("_front_side_served"));
                params_ke = BitUtils.SetBit(params_ke, 1, floorSettings.GetParamAsBool("_rear_side_served"));

                values.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, readerAddress, ALWAYS_NUMBER, params_ke));
            }

            if (values.Count == 0)
                return null;

            StringBuilder sqlItem = new StringBuilder();
            sqlItem.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ",
                "axxAccessLevelItem",
                "AccessLevelId",
                "ReaderAddress",
                "TimezoneId",
                "PermissionKe"));
            sqlItem.Append(string.Join(",", values));
            sqlItem.Append(";");
            return sqlItem.ToString();
        }

        /// <summary>
        /// Person links are cleared first, then level items, then the levels that both refer to.
        /// </summary>
        private void dbDeleteAllLevels()
        {
            dbFastClearTable("axxPerson2AccessLevel");
            dbFastClearTable("axxAccessLevelItem");
            dbFastClearTable("axxAccessLevel");
        }

        #endregion
    }
}
