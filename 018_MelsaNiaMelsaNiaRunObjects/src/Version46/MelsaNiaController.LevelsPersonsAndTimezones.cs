/*
 * Mirrors the parsed access levels, persons and time zones into the controller's MySQL tables, and
 * adds the fixed always/never time zones and levels. Level sync collects readers, turns each
 * level's access points into row tuples, then joins them into multi-row INSERT statements passed
 * to dbExecNonQuery as one list. Person sync first stops on duplicate cards, then deletes and
 * reinserts each person's rows in batches on _dbConnection. Time zone helpers read Id/tag pairs
 * and delete, insert or rewrite schedule rows, storing a hash code in the tag column. Several
 * paths first call delayDissconnection, which sends a packet to the controller and records the
 * last delay sent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region -- Работа с уровнями --

        /// <summary>
        /// Builds one LevelSql per level that has a hash code and fills it with value tuples.
        /// Reader access points give (level, reader number, time zone, pin, arm, disarm) rows, and
        /// KONE call types and floors give (level, address, time zone, permission bits) rows. All
        /// tuples are then joined into at most four statements and run together.
        /// </summary>
        private void insertAllLevels()
        {
            // Used only to log the elapsed seconds at the end.
            var ts = DateTime.Now;
            // Physical and virtual readers are merged so that one Find by IntellectType and
            // IntellectId serves both reader access-point types.
            var readers = new List<BaseChild>(findAllReaders());
            readers.AddRange(findAllVirtualReaders());
            findAllKoneCTs();
            findAllKoneFloors();


            #region -- Сгенерить инструкции для вставки уровней в БД --

            List<LevelSql> levelsSql = new List<LevelSql>();

            foreach (var level in JaldeRen.SprParser.Get().IntellectLevels.Values)
            {
                int levelHashCode;
                // A level with no hash code is logged and dropped whole, so it gets no
                // axxAccessLevel row and none of its items are written.
                if (!HashCodesCache.Get().GetHashCodeForLevel(level, out levelHashCode))
                {
                    Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                    continue;
                }

                // Both item lists start empty, so the joining loops below never meet null.
                var lvlSql = new LevelSql()
                {
                    Number = level.Number,
                    InsertAccessLevelItems = new List<string>(),
                    InsertAccessLevelKoneItems = new List<string>(),
                };
                // Added before its items are filled; the list keeps the same object, so items
                // added later still reach the joining step.
                levelsSql.Add(lvlSql);

                foreach (var ap in level.AccessPoints)
                {
                    int dbTimezoneId;
                    // An access point whose time zone has no database id is skipped without a log
                    // entry.
                    if (!getDbTimezoneId(ap.TimeZone, out dbTimezoneId))
                        continue;
                    if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
                    {
                        //ищем по типу и Id
                        var bch = readers.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                        // A reader that is not found, or has no Number, gives no row. Example:
                        // level 3, reader 7, time zone 2, pin 1, Arm true, Disarm false gives "(3,
                        // 7, 2, 1, 1, 0)".
                        if (bch != null && bch.Number.HasValue)
                        {
                            lvlSql.InsertAccessLevelItems.Add(string.Format("({0}, {1}, {2}, {3}, {4}, {5})", 
                                level.Number, bch.Number, dbTimezoneId, bch.Parameters.GetParamAsInt32("_pin"), ap.Arm?1:0, ap.Disarm?1:0));
                        }
                    }
                    else if (ap.Type == "MELSANIA_KONE_GROUP_CT")
                    {
                        // The KONE group id comes from this controller's parameters; with no
                        // group, KONE access points are skipped.
                        string groupIdStr = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(groupIdStr))
                            continue;

                        // Settings are lists of Msg keyed by type name; the call-type list must be
                        // present, and the group's own number is read from the first
                        // "MELSANIA_KONE_GROUP" entry.
                        Dictionary<string, List<Msg>> allSettings = Objects.KONE.Storage.Inst.GetKoneGroupSettings(groupIdStr);
                        if (allSettings == null || !allSettings.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                            continue;

                        // The call-type entry is matched by its SourceId equal to the access
                        // point's Id.
                        Msg modiffication = allSettings["MELSANIA_KONE_GROUP_CT"].Find(c => c.SourceId == ap.Id); //модификация по id
                        if (modiffication == null)
                            continue;

                        int lifts = modiffication.GetParamAsInt32("_lifts");
                        // The bit at DEACTIVATE_DEBUG_MODE_AFTER is set when the access point is
                        // to be downloaded (NotDownload false) and cleared otherwise.
                        lifts = JaldeRen.BitUtils.SetBit(lifts, DEACTIVATE_DEBUG_MODE_AFTER, !ap.NotDownload);

                        int np = modiffication.GetParamAsInt32("_number_passengers"); //количество пассажиров в одном вызове
                        // The passenger count is added shifted left by 8. Example: lifts 5 and np
                        // 2 give 5 + 512 = 517.
                        lifts += np << 8;

                        // Gives the address in the 200000 range; see getCallTypeReaderAddress.
                        int ctAddr = getCallTypeReaderAddress(
                            allSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                            modiffication.GetParamAsInt32("_number")
                        );

                        lvlSql.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})",
                            level.Number, ctAddr, dbTimezoneId, lifts
                        ));
                    }
                    else if (ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
                    {
                        string groupIdStr = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(groupIdStr))
                            continue;

                        Dictionary<string, List<Msg>> allSettings = Objects.KONE.Storage.Inst.GetKoneGroupSettings(groupIdStr);
                        if (allSettings == null || !allSettings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                            continue;

                        Msg modiffication = allSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(c => c.SourceId == ap.Id); //модификация по id
                        if (modiffication == null)
                            continue;

                        // Gives the floor address in the 100000 range, built from the group number
                        // and the floor's _floor_id.
                        int fAddr = getFloorReaderAddress(
                            allSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                            modiffication.GetParamAsInt32("_floor_id")
                        );

                        // Bit 0 comes from the front-side setting and bit 1 from the rear-side
                        // setting.
                        int target = 0;
                        target = JaldeRen.BitUtils.SetBit(target, 0, modiffication.GetParamAsBool("_front_side_served"));
                        target = JaldeRen.BitUtils.SetBit(target, 1, modiffication.GetParamAsBool("_rear_side_served"));


                        // With Disarm but not Arm, bit 0 is cleared; with Arm but not Disarm, bit
                        // 1 is cleared; both or neither keep the configured sides. Example: both
                        // sides served (3) with Arm only gives 1.
                        if (!ap.Arm && ap.Disarm)
                            target = JaldeRen.BitUtils.SetBit(target, 0, false);

                        if (ap.Arm && !ap.Disarm)
                            target = JaldeRen.BitUtils.SetBit(target, 1, false);

                        // Bit 29 marks a downloaded access point. Example: 3 with download becomes
                        // 3 + 536870912 = 536870915.
                        target = JaldeRen.BitUtils.SetBit(target, 29, !ap.NotDownload);

                        lvlSql.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})",
                            level.Number, fAddr, dbTimezoneId, target
                        ));
                    }
                }

                // Tuple for (id, name, tag) with an empty name, used by the upsert that writes the
                // level's hash code.
                lvlSql.UpdateHashCode = string.Format("({0},'',{1})", lvlSql.Number, levelHashCode);
            }
            #endregion //Сгенерить инструкции для вставки уровней в БД

            #region -- Сгенерить инструкции для вставки в БД --
            // Each builder collects comma-terminated tuples; the final comma is removed with
            // Length-- before the statement is built.
            var sb1 = new StringBuilder();
            var sb2 = new StringBuilder();
            var sbKoneItems = new StringBuilder();
            var sbUpdate = new StringBuilder(); 

            foreach (var item in levelsSql)
            {
                // Every kept level gets an Id row, even one with no items.
                sb1.AppendFormat("({0})", item.Number).Append(",");

                foreach (var insertAccessLevelItem in item.InsertAccessLevelItems)
                    sb2.Append(insertAccessLevelItem).Append(",");

                foreach (string insertAccessLevelKoneItem in item.InsertAccessLevelKoneItems)
                    sbKoneItems.Append(insertAccessLevelKoneItem).Append(",");

                sbUpdate.Append(item.UpdateHashCode).Append(",");
            }


            List<string> sqlCommandTexts = new List<string>();

            // An empty builder produces no statement, so with no levels an empty list is passed
            // on.
            if (sb1.Length > 0)
            {
                sb1.Length--;
                sqlCommandTexts.Add(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxAccessLevel", "Id", sb1.ToString()));
            }

            if (sb2.Length > 0)
            {
                sb2.Length--;
                // Reader items fill six columns of axxAccessLevelItem; KONE items below fill a
                // different four-column set of the same table.
                sqlCommandTexts.Add(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES {7}", 
                    "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone", sb2.ToString()));
            }

            if (sbKoneItems.Length > 0)
            {
                sbKoneItems.Length--;
                sqlCommandTexts.Add(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}", 
                    "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe", sbKoneItems.ToString()));
            }

            if (sbUpdate.Length > 0)
            {
                sbUpdate.Length--;
                // Comes after the plain inserts in the list; where the Id row already exists, only
                // tag is replaced and name keeps its value.
                sqlCommandTexts.Add(string.Format("INSERT INTO axxAccessLevel (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", sbUpdate.ToString()));
            }

            #endregion //Сгенерить инструкции для вставки в БД

            // All statements are handed over in one list, in the order built above.
            dbExecNonQuery(sqlCommandTexts);
            Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - ts).TotalSeconds);
        }
        #endregion //Работа с уровнями

        #region -- Работа с пользователями --

        /// <summary>
        /// check duplicate cards. 
        /// If found such a card, send an error msg and return false.
        /// </summary>
        private bool checkDuplicateCards()
        {
            // Maps each (Code, Facility) pair to the first user id seen with it. Every later
            // holder triggers a CARD_DUPLICATE event naming both ids, and scanning goes on so that
            // all duplicates are reported. Example: users A and B with the same card store A, then
            // report B with A as the other user. A card listed twice for one user is also
            // reported.
            bool success = true;
            var checkWhether = new Dictionary<Tuple<string, string>, string>();
            foreach (var u in JaldeRen.SprParser.Get().IntellectUsers.Values)
            {
                foreach (var card in u.Cards)
                {
                    string duplicatedUser;
                    if (checkWhether.TryGetValue(new Tuple<string, string>(card.Code, card.Facility), out duplicatedUser))
                    {
                        // The event carries this controller's source type and id.
                        var msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
                        msg.SetParam("param0", string.Format(Properties.Resources.CardDuplicate, u.Id, duplicatedUser, card.Facility, card.Code));
                        _eventSender.SendEvent(msg);
                        success = false;
                    }
                    else
                    {
                        checkWhether[new Tuple<string, string>(card.Code, card.Facility)] = u.Id;
                    }
                }
            }
            return success;
        }


        /// <summary>
        /// Обеспечить присутствие пользователя/обновить пользователя в БД
        /// </summary>
        /// <param name="idToUsersMap">Присланный нам пользователь. Ключом является personId (по нему стираем пользователя, если нужно обновить его)</param>
        /// <returns>Возвращает true - Если удалось успешно обновить/добавить всех id</returns>
        private bool updatePersons(System.Collections.Concurrent.ConcurrentDictionary<string, JaldeRen.User> idToUsersMap)
        {
            // Sends a delay of 0 before anything else; its return value is not checked here.
            delayDissconnection(0);
            // Any duplicate card stops the whole update before SQL is generated, and outside the
            // try, so no timing is logged.
            if (!checkDuplicateCards())
                return false;

            var tsAll = DateTime.Now;

            try
            {
                #region -- сгенерить текст SQL инструкции --

                // Every queued UserSql has a DeleteId; blocked users get nothing else, so their
                // rows are deleted and not reinserted.
                var sqlDeleteValues = new Queue<UserSql>();
                foreach (var kvp in idToUsersMap)
                {
                    var user = new UserSql();
                    // The key is escaped and quoted for the DELETE ... IN list.
                    var escapedKey = MySql.Data.MySqlClient.MySqlHelper.EscapeString(kvp.Key);
                    user.DeleteId = "'" + escapedKey + "'";

                    if (!kvp.Value.IsBlocked)
                    {
                        int iPersonId;
                        // A non-numeric person id is logged and skipped before enqueueing, so that
                        // person's old rows are not deleted either.
                        if (!int.TryParse(kvp.Value.Id, out iPersonId))
                        {
                            Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", kvp.Value.Id);
                            continue;
                        }

                        int userHashCode;
                        // All rows are generated before any batch runs, so returning false here
                        // leaves the database untouched.
                        if (!HashCodesCache.Get().GetHashCodeForUser(kvp.Value, out userHashCode))
                        {
                            Program.Log.WarnFormat("Failed to get user's hashcode. PersonId: {0}", kvp.Value.Id);
                            //часто бывает, когда пользователя отдали, а потом он удаляется, и спрашивать, какой у пользователя hashcode - не имеет смысла
                            return false;
                        }

                        // Seven values in column order: Id, Begin, End, PinCode, passMode,
                        // AccessCode, tag.
                        user.InsertAxxPerson = string.Format("({0},{1},{2},{3},{4},{5},{6})", 
                            iPersonId, 
                            dateTimeToString(kvp.Value.Begin), 
                            dateTimeToString(kvp.Value.Expired), 
                            getPinCode(kvp.Value), 
                            getPassMode(kvp.Value), 
                            getAccessCodeAsDbStr(kvp.Value), 
                            userHashCode);

                        foreach (var card in kvp.Value.Cards)
                        {
                            // Cards rejected by checkCard are left out while the person is still
                            // inserted.
                            if (checkCard(card))
                                user.InsertKdCards.Add(string.Format("({0},{1},{2})", card.Facility, card.Code, iPersonId));
                        }

                        foreach (var lvl in kvp.Value.Levels)
                        {
                            int levelIdInDb;
                            // Levels with no database id are skipped for this person.
                            if (!getDbLevelId(lvl.Id, out levelIdInDb))
                                continue;
                            // Temporary levels carry their Begin and End; permanent ones store
                            // NULL in both.
                            if (lvl.Temporary)
                            {
                                user.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},{2},{3})",
                                    levelIdInDb, iPersonId, dateTimeToString(lvl.Begin), dateTimeToString(lvl.End)));
                            }
                            else
                            {
                                user.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},NULL,NULL)", levelIdInDb, iPersonId));
                            }
                        }
                    }

                    sqlDeleteValues.Enqueue(user);
                }

                // With nothing queued, no SQL is sent and the call succeeds.
                if (sqlDeleteValues.Count < 1)
                {
                    return true;
                }
                
                // The batch size reuses MIN_VIRTUAL_READER_NUMBER. The count rounds up; for
                // example, 250 users with a size of 100 give (249 / 100) + 1 = 3 batches.
                int batchSize = MIN_VIRTUAL_READER_NUMBER;
                int itemCount = (sqlDeleteValues.Count - 1) / batchSize + 1; //с округлением вверх

                for (int i = 0; i < itemCount; i++)
                {
                    var sbPersonId = new StringBuilder("(");
                    var sbInsertAxxPerson = new StringBuilder();
                    var sbInsertKdCards = new StringBuilder();
                    var sbInsertAxxPerson2AccessLevel = new StringBuilder();

                    // Stops at the batch size or an empty queue, so only the last batch can be
                    // shorter.
                    for (int j = 0; j < batchSize && sqlDeleteValues.Count != 0; j++)
                    {
                        UserSql s = sqlDeleteValues.Dequeue();
                        sbPersonId.Append(s.DeleteId).Append(',');

                        if (!string.IsNullOrEmpty(s.InsertAxxPerson))
                            sbInsertAxxPerson.Append(s.InsertAxxPerson).Append(',');

                        if (s.InsertKdCards.Count > 0)
                        {
                            foreach (var card in s.InsertKdCards)
                                sbInsertKdCards.Append(card).Append(',');
                        }

                        if (s.InsertAxxPersonToAccessLevel.Count > 0)
                        {
                            foreach (var al in s.InsertAxxPersonToAccessLevel)
                                sbInsertAxxPerson2AccessLevel.Append(al).Append(',');
                        }
                    }

                    // Each batch holds at least one DeleteId, so this removes a trailing comma,
                    // giving for example "('1','2')".
                    sbPersonId.Length--;
                    sbPersonId.Append(')');

                    if (sbInsertAxxPerson.Length > 0)
                        sbInsertAxxPerson.Length--;
                    if (sbInsertKdCards.Length > 0)
                        sbInsertKdCards.Length--;
                    if (sbInsertAxxPerson2AccessLevel.Length > 0)
                        sbInsertAxxPerson2AccessLevel.Length--;
                    #endregion //сгенерить текст SQL инструкции

                    // One command holds all statements of a batch. Cards, level links and then
                    // persons are deleted, after which persons are inserted before their cards and
                    // level links.
                    using (var c = _dbConnection.CreateCommand())
                    {
                        c.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}; ", "kdCards", "PersonId", sbPersonId);
                        c.CommandText += string.Format("DELETE FROM {0} WHERE {1} IN {2}; ", "axxPerson2AccessLevel", "PersonId", sbPersonId);
                        c.CommandText += string.Format("DELETE FROM {0} WHERE {1} IN {2}; ", "axxPerson", "Id", sbPersonId);

                        if (sbInsertAxxPerson.Length > 0)
                            c.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3},{4},{5},{6},{7}) VALUES {8}; ", "axxPerson", "Id", "Begin", "End", "PinCode", "passMode", "AccessCode", "tag", sbInsertAxxPerson);

                        if (sbInsertKdCards.Length > 0)
                            c.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}; ", "kdCards", "cardPrx", "cardNum", "PersonId", sbInsertKdCards);

                        if (sbInsertAxxPerson2AccessLevel.Length > 0)
                            c.CommandText += string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5};", "axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End", sbInsertAxxPerson2AccessLevel);

                        
                        // Batches are executed one by one; if a later batch throws, earlier
                        // batches stay applied and the method returns false.
                        c.ExecuteNonQuery();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions are logged at Info level, not Error.
                Program.Log.InfoFormat("Failed to updatePersons. Exception: {0}", e.ToString()); 
                return false;
            }
            finally
            {
                // Runs on every exit from the try, including the early true and false returns.
                Program.Log.InfoFormat("Finished persons inserting/updating in {0} seconds", (DateTime.Now - tsAll).TotalSeconds);
            }
        }
        #endregion //Работа с пользователями

        #region -- Engine --

        /// <summary>
        /// Runs ReadEventsAndUpdateStates only when more than 2 seconds have passed.
        /// lastReadEventsTime is passed by ref and set after the read ends, so the interval counts
        /// from the end of the previous read.
        /// </summary>
        private void checkEvents(ref DateTime lastReadEventsTime)
        {
            if ((DateTime.Now - lastReadEventsTime).TotalSeconds > 2)
            {
                var ts = DateTime.Now;
                ReadEventsAndUpdateStates();
                Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (DateTime.Now - ts).TotalMilliseconds);
                lastReadEventsTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Sets the state's boolean flag to true while time zone, level and user ids are synced in
        /// that order, then the integration table is cleared, and the flag is set back to false.
        /// </summary>
        private void syncIds()
        {
            
            // State and AddInfo are passed unchanged; only the middle argument changes.
            _dataHolder.UpdateState(_dataHolder.State, true, _dataHolder.AddInfo);
            delayDissconnection(0);
            var ts = DateTime.Now;
            dbSyncTimezoneIds();
            dbSyncLevelIds();
            dbSyncUserIds();
            clearIntegrationTable();
            Program.Log.InfoFormat("syncIds finished. It took {0}s", (DateTime.Now - ts).TotalSeconds);
            _dataHolder.UpdateState(_dataHolder.State, false, _dataHolder.AddInfo);
            
        }

        #endregion //Engine

        #region -- Работа с функциями этого контроллера --

        /// <summary>
        /// Sends DelayDisconnectionPacket unless a delay of 5 is asked for while 5 was the last
        /// value sent. delayTime is cast to byte, so only 0 to 255 are kept unchanged.
        /// </summary>
        private bool delayDissconnection(int delayTime, bool disconnectIfFaild=true)
        {
            if(delayTime == 5 && _lastDelayDisconnectionValue == delayTime)
                return true;

            var p = new MelsaNia.MelsaNiaRun.Objects.Version46.Packets.DelayDisconnectionPacket(1, (byte)delayTime);

            // When executeCommand returns null and disconnectIfFaild is true, all connections are
            // closed with link-lost handling and false is returned. With disconnectIfFaild false,
            // a failure falls through and the value is recorded as sent.
            if (executeCommand(p, 3, _dataHolder.IsAllLogLevel) == null && disconnectIfFaild)
            {
                Program.Log.ErrorFormat("Failed to delay disconnection for {0}s", delayTime);
                safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                return false;
            }

            _lastDelayDisconnectionValue = delayTime;
            Program.Log.DebugFormat("Disconnection delayed for {0}s", delayTime);

            return true;
        }
        /// <summary>
        /// Returns null without sending when 5 is already the last value; otherwise returns the
        /// result of sending 5.
        /// </summary>
        private bool? restoreDelayDisconnectionToDefault()
        {
            if(_lastDelayDisconnectionValue == 5)
                return null;
            Program.Log.DebugFormat("Reset disconnection delay to {0}s", 5);
            return delayDissconnection(5, true);
        }

        #endregion //Работа с функциями этого контроллера

        #region -- Список таймзон --
        /// <summary>
        /// Прочитать из бд список таймзон.
        /// Результирующий словарь выглядит так:
        /// &lt;таймзона: таймзона.конфигурация&gt;
        /// </summary>
        private Dictionary<int, int> dbReadIds(string tableName)
        {
            // Id is parsed strictly, so a non-numeric Id throws. tag is parsed leniently, so NULL
            // (whose ToString is empty) or text gives 0. A repeated Id keeps the last row read.
            var cmd = _dbConnection.CreateCommand();
            cmd.CommandText = string.Format("SELECT {0}, {1} from {2}", "Id", "tag", tableName);

            var rv = new Dictionary<int, int>();
            using (var r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    int tag = 0;
                    int.TryParse(r["tag"].ToString(), out tag);
                    rv[int.Parse(r["Id"].ToString())] = tag;
                }
            }
            return rv;
        }

        /// <summary>
        /// The dependent tables that hold TimezoneId are cleared before axxTimezone itself.
        /// </summary>
        private void dbDeleteAllTimezones()
        {
            dbFastClearTable("axxAccessLevelItem", 50000);
            dbFastClearTable("axxWeekScheduleItem", 50000);
            dbFastClearTable("axxShiftWorkItem", 50000);
            dbFastClearTable("axxTimezone", 50000);
        }

        /// <summary>
        /// Deletes in the same dependent-first order, for one time zone number.
        /// </summary>
        private void dbDeleteTimezone(int id)
        {
            var sqlInstructs = new List<string>();
            sqlInstructs.Add(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "TimezoneId", id));
            sqlInstructs.Add(string.Format("DELETE FROM {0} where {1} = {2}", "axxWeekScheduleItem", "TimezoneId", id));
            sqlInstructs.Add(string.Format("DELETE FROM {0} where TimezoneId = {1}", "axxShiftWorkItem", id));
            sqlInstructs.Add(string.Format("DELETE FROM {0} where id = {1}", "axxTimezone", id));
            dbExecNonQuery(sqlInstructs);
        }

        /// <summary>
        /// Without a hash code nothing is written. Otherwise it inserts the Id row, then one
        /// schedule row per interval, and sets tag last.
        /// </summary>
        private void dbInsertTimezone(JaldeRen.Timezone tz)
        {
            int hashCode;
            if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
            {
                Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
                return;
            }

            var sqlInstructs = new List<string>();
            sqlInstructs.Add(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxTimezone", "Id", tz.Number));
            sqlInstructs.AddRange(getDbInsertTimezoneIntervals(tz));
            sqlInstructs.Add(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", hashCode, "Id", tz.Number));

            dbExecNonQuery(sqlInstructs);
        }

        private List<string> getDbInsertTimezoneIntervals(JaldeRen.Timezone tz)
        {
            var rv = new List<string>();
            foreach (var tzi in tz.Intervals)
            {
                // Example: time zone 4 with an interval on Days 1 gives "VALUES (4 , begin , end ,
                // 1)", with times formatted by timeToString.
                rv.Add(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5} , {6} , {7} , {8})",
                    "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days", tz.Number, timeToString(tzi.BeginTime), timeToString(tzi.EndTime), tzi.Day));
            }

            return rv;
        }

        /// <summary>
        /// Keeps the axxTimezone row and its access-level items, replaces the schedule and shift
        /// rows with the current intervals, then rewrites tag.
        /// </summary>
        private void dbUpdateTimezone(JaldeRen.Timezone tz)
        {
            int hashCode;
            if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
            {
                Program.Log.WarnFormat("Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}", tz.Number);
                //тут можно вызвать dbDeleteTimezone, но операция дорого стоит + у нас умрет кеш полученных хэшей
                return;
            }

            var sqlInstructs = new List<string>();
            sqlInstructs.Add(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxWeekScheduleItem", "TimezoneId", tz.Number));
            sqlInstructs.Add(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxShiftWorkItem", "TimezoneId", tz.Number));

            sqlInstructs.AddRange(getDbInsertTimezoneIntervals(tz));
            sqlInstructs.Add(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", hashCode, "Id", tz.Number));

            dbExecNonQuery(sqlInstructs);
        }

        /// <summary>
        /// Всегда-таймзона и никогда-таймзона нужны для корректной работы фонового кода и фонового исполнителя
        /// </summary>
        private void dbInsertAlwaysNeverTimezonesAndLevels()
        {
            // Time zones are inserted before levels, because the level items use ALWAYS_NUMBER and
            // NEVER_NUMBER as TimezoneId.
            insertAlwaysTimezone();
            insertNeverTimezone();

            insertEverywhereLevel();
            insertNowhereLevel();
        }

        /// <summary>
        /// Creates level NEVER_NUMBER with one item for each physical address from 1 to
        /// MAX_READER_ADDR and each virtual number, all tied to the never time zone.
        /// </summary>
        private void insertNowhereLevel()
        {
            var sqlInstructs = new List<string>();
            sqlInstructs.Add(SqlQueryBuilder.INSERT("axxAccessLevel", new System.Collections.Specialized.NameValueCollection()
            {
                { "Id", NEVER_NUMBER.ToString() },
            }));

            var values = new List<string>();
            for (int i = 1; i <= MAX_READER_ADDR; i++)
            {
                // Tuple order matches the columns AccessLevelId, TimezoneId, ReaderAddress.
                values.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            }
            for (int i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; i++)
            {
                values.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            }

            // Empty only when both address ranges are empty.
            if (values.Count == 0)
                return;

            var sb = new StringBuilder();
            sb.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress");
            sb.Append(string.Join(",", values));
            sb.Append(";");
            sqlInstructs.Add(sb.ToString());

            dbExecNonQuery(sqlInstructs);
        }

        private void insertNeverTimezone()
        {
            var sqlInstructs = new List<string>();
            sqlInstructs.Add(SqlQueryBuilder.INSERT("axxTimezone", new System.Collections.Specialized.NameValueCollection()
            {
                { "Id", NEVER_NUMBER.ToString() },
            }));
            // The never time zone has one interval from 00:00 to 00:00 with Days 0.
            sqlInstructs.Add(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new System.Collections.Specialized.NameValueCollection()
            {
                { "TimezoneId", NEVER_NUMBER.ToString() },
                { "Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) },
                { "End", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) },
                { "Days", 0.ToString() },
            }));

            dbExecNonQuery(sqlInstructs);
        }
        private void insertAlwaysTimezone()
        {
            var sqlInstructs = new List<string>();
            sqlInstructs.Add(SqlQueryBuilder.INSERT("axxTimezone", new System.Collections.Specialized.NameValueCollection()
            {
                { "Id", ALWAYS_NUMBER.ToString() },
            }));
            // The always time zone spans 00:00:00 to 23:59:59 with Days 127, the seven lowest bits
            // set.
            sqlInstructs.Add(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new System.Collections.Specialized.NameValueCollection()
            {
                { "TimezoneId", ALWAYS_NUMBER.ToString() },
                { "Begin", timeToString(new DateTime(1, 1, 1, 0, 0, 0)) },
                { "End", timeToString(new DateTime(1, 1, 1, 23, 59, 59)) },
                { "Days", 127.ToString() },
            }));

            dbExecNonQuery(sqlInstructs);
        }

        /// <summary>
        /// Example with M = MIN_VIRTUAL_READER_NUMBER: group 2 and floor 5 give 100000 + 2M + 5.
        /// Call types use the same form from 200000.
        /// </summary>
        private int getFloorReaderAddress(int koneGroup, int floorId)
        {
            return 100000 + MIN_VIRTUAL_READER_NUMBER * koneGroup + floorId;
        }
        private int getCallTypeReaderAddress(int koneGroupNumber, int ctNumber)
        {
            return 200000 + MIN_VIRTUAL_READER_NUMBER * koneGroupNumber + ctNumber;
        }

        /// <summary>
        /// Inserts level ALWAYS_NUMBER with reader, call-type and floor items; each item builder
        /// may return null when it has nothing to add.
        /// </summary>
        private void insertEverywhereLevel()
        {
            var sqlInstructs = new List<string>();

            sqlInstructs.Add(SqlQueryBuilder.INSERT("axxAccessLevel", new System.Collections.Specialized.NameValueCollection()
            {
                { "Id", ALWAYS_NUMBER.ToString() },
            }));

            sqlInstructs.Add(getInsertEverywhereLevelReaders());
            sqlInstructs.Add(getInsertEverywhereLevelCallTypes());
            sqlInstructs.Add(getInsertEverywhereLevelFloors());

            dbExecNonQuery(sqlInstructs);
        }

        /// <summary>
        /// Physical addresses get the configured reader's _pin, or 0 when no reader is found, with
        /// arm and disarm set to 1. Virtual numbers get pin 0 and no arm or disarm.
        /// </summary>
        private string getInsertEverywhereLevelReaders()
        {
            var values = new List<string>();
            for (int addr = 1; addr <= MAX_READER_ADDR; addr++)
            {
                int pin = 0;
                BaseReader rr;
                if ((rr = findReaderByAddress(addr)) != null)
                {
                    pin = (rr as Reader).Parameters.GetParamAsInt32("_pin");
                }

                values.Add(string.Format("({0},{1},{2},{3},1,1)", ALWAYS_NUMBER, ALWAYS_NUMBER, addr, pin));
            }
            for (int readerNumber = MIN_VIRTUAL_READER_NUMBER; readerNumber <= MAX_VIRTUAL_READER_NUMBER; readerNumber++)
            {
                values.Add(string.Format("({0},{1},{2},{3},0,0)", ALWAYS_NUMBER, ALWAYS_NUMBER, readerNumber, 0));
            }


            if (values.Count == 0)
                return null;

            var sb = new StringBuilder();
            sb.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone");
            sb.Append(string.Join(",", values));
            sb.Append(";");
            return sb.ToString();
        }

        /// <summary>
        /// Like the per-level call-type rows, except that the DEACTIVATE_DEBUG_MODE_AFTER bit is
        /// always cleared. Returns null when the group has no settings or no call types.
        /// </summary>
        private string getInsertEverywhereLevelCallTypes()
        {
            Dictionary<string, List<Msg>> settings = Objects.KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (settings == null)
                return null;

            var values = new List<string>();
            foreach (var ct in settings["MELSANIA_KONE_GROUP_CT"])
            {
                int lifts = ct.GetParamAsInt32("_lifts");
                lifts = JaldeRen.BitUtils.SetBit(lifts, DEACTIVATE_DEBUG_MODE_AFTER, false);

                int np = ct.GetParamAsInt32("_number_passengers"); //количество пассажиров в одном вызове
                lifts += np << 8;

                int ctAddr = getCallTypeReaderAddress(settings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), ct.GetParamAsInt32("_number"));

                values.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, ctAddr, ALWAYS_NUMBER, lifts));
            }

            if (values.Count == 0)
                return null;

            var sb = new StringBuilder();
            sb.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
            sb.Append(string.Join(",", values));
            sb.Append(";");
            return sb.ToString();
        }

        /// <summary>
        /// Floors keep only the two side bits from settings; bit 29 and the arm/disarm narrowing
        /// apply only to per-level rows.
        /// </summary>
        private string getInsertEverywhereLevelFloors()
        {
            Dictionary<string, List<Msg>> settings = Objects.KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (settings == null)
                return null;

            var values = new List<string>();
            foreach (var ct in settings["MELSANIA_KONE_GROUP_FLOOR"])
            {
                int fAddr = getFloorReaderAddress(settings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), ct.GetParamAsInt32("_floor_id"));

                int target = 0;

                target = JaldeRen.BitUtils.SetBit(target, 0, ct.GetParamAsBool("_front_side_served"));
                target = JaldeRen.BitUtils.SetBit(target, 1, ct.GetParamAsBool("_rear_side_served"));

                values.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, fAddr, ALWAYS_NUMBER, target));
            }

            if (values.Count == 0)
                return null;

            var sb = new StringBuilder();
            sb.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
            sb.Append(string.Join(",", values));
            sb.Append(";");
            return sb.ToString();
        }

        /// <summary>
        /// Clears person-to-level links and level items before the levels themselves.
        /// </summary>
        private void dbDeleteAllLevels()
        {
            dbFastClearTable("axxPerson2AccessLevel", 50000);
            dbFastClearTable("axxAccessLevelItem", 50000);
            dbFastClearTable("axxAccessLevel", 50000);
        }
        #endregion //Список таймзон
    }
}
