/*
 * Writes the controller's access-control configuration into MySQL tables: access levels and their
 * reader and elevator items, persons with their cards and level links, timezones with their weekly
 * intervals, and the fixed always/never timezones and everywhere/nowhere levels. Source data comes
 * from the levels and users parsed by SprParser and from the Kone group settings held in Storage.
 * Each record is turned into SQL value tuples, and these are sent as multi-row INSERTs through
 * dbExecNonQuery or a shared MySqlCommand. A hash code from HashCodesCache is written into each
 * level's or timezone's tag column after its rows, and dbReadIds reads these id-to-tag pairs back.
 * Delete helpers remove dependent rows such as items, person links and schedules before the parent
 * row.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using DRAREREX.Misc;
using System.Collections.Generic;
using System.Data.Common;
using Convertor;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Settings.ED;
using MelsaNia.MelsaNiaRun.Objects.Version33.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version38.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Access Levels
        
        /// <summary>
        /// Builds the rows for every parsed level in memory, then writes them with at most four
        /// statements: level ids, reader items, Kone items, then the tag upsert. The returned lists
        /// of findAllKoneCTs and findAllKoneFloors are not kept; the Kone data used below is read
        /// from Storage.
        /// </summary>
        private void insertAllLevels()
        {
            // Physical and virtual readers go into one list, so a single Find by Intellect type
            // and id resolves either kind of access point.
            List<BaseChild> listNGC = new List<BaseChild>(findAllReaders());
            listNGC.AddRange(findAllVirtualReaders());
            findAllKoneCTs();
            findAllKoneFloors();

            var newLevels = new List<LevelSql>();
            foreach (Level level in SprParser.Get().IntellectLevels.Values)
            {
                int levelHashCode;
                // A level whose hash code cannot be obtained is skipped entirely, so it gets no
                // axxAccessLevel row and no items in this pass.
                if ( !HashCodesCache.Get().GetHashCodeForLevel( level, out levelHashCode ) )
                {
                    Program.Log.WarnFormat( "Failed to obtain hash code for level. Level: {0}", level.Number );
                    continue;
                }
                var newLevel = new LevelSql();
                newLevel.Number = level.Number;
                newLevel.InsertAccessLevelItems = new List<string>();
                newLevel.InsertAccessLevelKoneItems = new List<string>();
                foreach (Level.AccessPoint ap in level.AccessPoints)
                {
                    int newTzNum;
                    // An access point whose timezone has no database id is dropped, while the rest
                    // of the level is still written.
                    if ( !getDbTimezoneId(ap.TimeZone, out newTzNum) )
                    {
                        continue;
                    }

                    if (ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
                    {
                        // The match needs both type and id, so a physical and a virtual reader
                        // that share an Intellect id cannot be confused.
                        BaseChild bc = listNGC.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                        if (bc != null)
                        {
                            // The tuple order must match the column list of the reader-item INSERT
                            // below: level, reader address, timezone, the reader's _pin parameter
                            // as UsePinCard, then arm and disarm as 1 or 0.
                            newLevel.InsertAccessLevelItems.Add(string.Format("({0}, {1}, {2}, {3}, {4}, {5})",
                                                                         level.Number, 
                                                                         bc.Number, 
                                                                         newTzNum, 
                                                                         bc.Parameters.GetParamAsInt32("_pin"), 
                                                                         ap.Arm ? 1 : 0, 
                                                                         ap.Disarm ? 1 : 0));
                        }
                    }
                    else if ( ap.Type == "MELSANIA_KONE_GROUP_CT" )
                    {
                        // The Kone group comes from this controller's own parameters, not from the
                        // access point, so each Kone access point is looked up in the same group.
                        string kone_group_id = _dataHolder.Params.Value.GetParam("_kone_group");
                        if ( string.IsNullOrEmpty( kone_group_id ) )
                        {
                            continue;
                        }
                        Dictionary<string, List<Msg>> konegr = Storage.Inst.GetKoneGroupSettings( kone_group_id );
                        // A missing group or a group without call terminals drops this access
                        // point silently, with no log entry.
                        if ( konegr == null || !konegr.ContainsKey( "MELSANIA_KONE_GROUP_CT" ) )
                        {
                            continue;
                        }
                        Msg koneCt = konegr["MELSANIA_KONE_GROUP_CT"].Find(c1 => c1.SourceId == ap.Id);
                        if ( koneCt == null )
                        {
                            continue;
                        }
                        int ktlf = koneCt.GetParamAsInt32("_lifts");
                        // Bit 30 of the Kone permission value follows !NotDownload, and the
                        // passenger count is then added shifted left by 8; for example, 3
                        // passengers adds 3 << 8 = 768.
                        ktlf = BitUtils.SetBit( ktlf, 30, !ap.NotDownload );
                        int koneCtPassCount =  koneCt.GetParamAsInt32("_number_passengers");
                        // This is an addition, not an OR, so any bits of _lifts at position 8 or
                        // above are summed with the passenger field.
                        ktlf += koneCtPassCount << 8;

                        // Elevator call terminals get a reader address from a range separate from
                        // physical and virtual readers, so they can share axxAccessLevelItem with
                        // them. The group number comes from the first "MELSANIA_KONE_GROUP"
                        // entry.
                        int koneCtAddress = getCallTypeReaderAddress( konegr["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), koneCt.GetParamAsInt32("_number") );
                        
                        // Kone tuples have four values and are kept in their own list because they
                        // fill PermissionKe instead of the pin and arm columns.
                        newLevel.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})",
                                                                            level.Number, 
                                                                            koneCtAddress, 
                                                                            newTzNum, 
                                                                            ktlf));                        
                    }
                    else if ( ap.Type == "MELSANIA_KONE_GROUP_FLOOR" )
                    {
                        string kone_group_id = _dataHolder.Params.Value.GetParam("_kone_group");
                        if (string.IsNullOrEmpty(kone_group_id))
                        {
                            continue;
                        }
                        Dictionary<string, List<Msg>> konegr = Storage.Inst.GetKoneGroupSettings( kone_group_id );
                        if ( konegr == null || !konegr.ContainsKey( "MELSANIA_KONE_GROUP_FLOOR" ) )
                        {
                            continue;
                        }
                        Msg koneFlr = konegr["MELSANIA_KONE_GROUP_FLOOR"].Find(c1 => c1.SourceId == ap.Id);
                        if ( koneFlr == null )
                        {
                            continue;
                        }

                        // Floor items use the floor address range instead of the call-terminal
                        // range; the group number again comes from the first MELSANIA_KONE_GROUP
                        // entry.
                        int koneFlrAddress = getFloorReaderAddress( konegr["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), koneFlr.GetParamAsInt32("_floor_id") );
                        int kf = 0;
                        // Bit 0 starts from the front-side flag and bit 1 from the rear-side flag.
                        kf = BitUtils.SetBit( kf, 0, koneFlr.GetParamAsBool("_front_side_served") );
                        kf = BitUtils.SetBit( kf, 1, koneFlr.GetParamAsBool( "_rear_side_served" ) );
                        // Arm without Disarm keeps only the front bit, and Disarm without Arm
                        // keeps only the rear bit; for example, both sides served with Arm only
                        // gives kf = 1. With both flags or neither, both served bits stay.
                        if (ap.Arm && !ap.Disarm) 
                        {
                            kf = BitUtils.SetBit(kf, 1, false);
                        }
                        if (ap.Disarm && !ap.Arm) 
                        {
                            kf = BitUtils.SetBit(kf, 0, false);
                        }

                        // Bit 29 follows !NotDownload for floors, where call terminals use bit 30.
                        kf = BitUtils.SetBit( kf, 29, !ap.NotDownload );

                        newLevel.InsertAccessLevelKoneItems.Add(string.Format("({0}, {1}, {2}, {3})",
                                                                            level.Number, 
                                                                            koneFlrAddress, 
                                                                            newTzNum, 
                                                                            kf));   
                    }
                }
                // The tuple is (id, empty name, hash) for the upsert at the end, which writes the
                // tag once all item rows are inserted.
                newLevel.UpdateHashCode = string.Format( "({0},'',{1})", newLevel.Number, levelHashCode );
                newLevels.Add(newLevel);
            }

            var levelNums = new StringBuilder();
            var levApItems = new StringBuilder();
            var levKoneApItems = new StringBuilder();
            var levUpdHashCode = new StringBuilder();
            foreach (var l in newLevels)
            {
                // Every value is followed by a comma, and the last comma is cut off by shortening
                // the builder by one before each INSERT.
                levelNums.AppendFormat("({0})", l.Number).Append(",");
                foreach (string item in l.InsertAccessLevelItems)
                {
                    levApItems.Append(item).Append(",");
                }
                foreach (string item in l.InsertAccessLevelKoneItems)
                {
                    levKoneApItems.Append(item).Append(",");
                }
                levUpdHashCode.Append(l.UpdateHashCode).Append(",");
            }
            // Each INSERT runs only when its builder holds values, since an empty VALUES list is
            // not valid SQL; a level with no usable access points still gets its axxAccessLevel
            // row.
            if (levelNums.Length > 0)
            {
                levelNums.Length--;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxAccessLevel", "Id", levelNums));
            }
            if (levApItems.Length > 0)
            {
                levApItems.Length--;
                dbExecNonQuery(string.Format(
                    "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES {7}",
                    "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone", levApItems));
            }
            // Kone items go to the same axxAccessLevelItem table but in a separate statement,
            // because they fill a different column set.
            if (levKoneApItems.Length > 0)
            {
                levKoneApItems.Length--;
                dbExecNonQuery(string.Format(
                    "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
                    "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe", levKoneApItems));
            }
            if (levUpdHashCode.Length > 0)
            {
                levUpdHashCode.Length--;
                // The level rows inserted above already exist, so ON DUPLICATE KEY UPDATE only
                // sets tag on them and the empty name is never applied to them.
                dbExecNonQuery(string.Format("INSERT INTO axxAccessLevel (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", levUpdHashCode.ToString()));
            }
        }
        #endregion

        #region Persons

        /// <summary>
        /// This function checks the USAGE of cards for uniqueness
        /// </summary>
        private bool checkDuplicateCards()
        {
            // Stays true only if no card pair is seen twice. Scanning does not stop at the first
            // repeat, so every repeat is reported.
            bool ret = true;

            // Key is the (card code, facility) pair, and the value is the id of the first user
            // found holding it; that user keeps the card in later reports.
            Dictionary<Tuple<ulong, ulong>, string> usedCards = new Dictionary<Tuple<ulong, ulong>, string>();
            foreach (User user in SprParser.Get().IntellectUsers.Values) 
            {
                foreach (User.Card card in user.Cards) 
                {
                    string usedByUser;
                    // A repeat is reported even when the same user lists the same card twice,
                    // because the check does not compare user ids.
                    if (usedCards.TryGetValue(new Tuple<ulong, ulong>(card.Code, card.Facility), out usedByUser))
                    {
                        // Each duplicate sends its own CARD_DUPLICATE event from this controller's
                        // source, with the text naming both users, the facility and the code.
                        Msg message = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CARD_DUPLICATE");
                        message.SetParam("param0", string.Format(Properties.Resources.CardDuplicate, user.Id, usedByUser, card.Facility, card.Code));
                        _eventSender.SendEvent(message);
                        ret = false;
                    }
                    else 
                    {
                        usedCards[new Tuple<ulong, ulong>(card.Code, card.Facility)] = user.Id;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Replaces the database rows of every non-blocked user in batches: for each batch it
        /// deletes cards, level links and person rows, then inserts them again. It returns false if
        /// the disconnection delay ran but duplicates were found, or if any SQL step threw; true
        /// when all batches ran or there were no users to write.
        /// </summary>
        private bool updatePersons()
        {
            // Called with 0 seconds before the duplicate check; its result is ignored, so a failed
            // delay does not stop the update.
            delayDissconnection(0);

            // Any duplicate card pair aborts the whole update before any table is touched.
            if (!checkDuplicateCards()) {
                return false;
            }

            DateTime t1 = DateTime.Now;
            try
            {
                Queue<UserSql> sqlQueue = new Queue<UserSql>();
                foreach (var kvp in SprParser.Get().IntellectUsers)
                {
                    var newUser = new UserSql();
                    // The dictionary key is escaped and quoted because it goes straight into the
                    // DELETE ... IN list as a string literal.
                    string key = MySqlHelper.EscapeString(kvp.Key);
                    newUser.DeleteId = string.Format("'{0}'", key);
                    // Blocked users are left out of the queue, so no DELETE or INSERT is issued
                    // for them in this pass.
                    if (kvp.Value.IsBlocked)
                    {
                        continue;
                    }
                    int personId;
                    // axxPerson.Id needs an integer; a user whose Id does not parse is logged and
                    // skipped, cards and levels included.
                    if (!int.TryParse(kvp.Value.Id, out personId))
                    {
                        Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}",
                                      kvp.Value.Id);
                        continue;
                    }
                    long pinCode = getPinCode( kvp.Value );
                    newUser.InsertAxxPerson = string.Format("({0},{1},{2},{3})",
                                                                personId, 
                                                                dateTimeToString(kvp.Value.Begin),
                                                                dateTimeToString(kvp.Value.Expired), 
                                                                pinCode);
                    foreach (User.Card card in kvp.Value.Cards)
                    {
                        // Cards rejected by checkCard are left out without logging, and the person
                        // row is still inserted.
                        if ( !checkCard(card) )
                        {
                            continue;
                        }
                        newUser.InsertKdCards.Add(string.Format("({0},{1},{2})",card.Facility,card.Code,personId));
                    }
                    foreach (User.LevelInfo level in kvp.Value.Levels)
                    {
                        int levelId;
                        // A level link is written only when the level has a database id; links to
                        // unknown levels are dropped.
                        if ( !getDbLevelId( level.Id, out levelId ) )
                        {
                            continue;
                        }
                        // Temporary levels carry their begin and end dates, and permanent ones
                        // store NULL for both.
                        if (level.Temporary)
                        {
                            newUser.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},{2},{3})",
                                                                       levelId,
                                                                       personId,
                                                                       dateTimeToString(level.Begin), 
                                                                       dateTimeToString(level.End)));
                        }
                        else
                        {
                            newUser.InsertAxxPersonToAccessLevel.Add(string.Format("({0},{1},NULL,NULL)",
                                                                       levelId,
                                                                       personId));
                        }
                    }
                    sqlQueue.Enqueue(newUser);
                }
                // Nothing to write returns true without issuing any SQL.
                if (sqlQueue.Count < 1)
                {
                    return true;
                }

                //по какой то причине sql не выполняет больше 1000 запросов за раз
                int maxCountPerQuery = MIN_VIRTUAL_READER_NUMBER;
                // Rounds up the number of batches; for example, 2500 users with a batch size of
                // 1000 gives (2499)/1000 + 1 = 3 batches of 1000, 1000 and 500.
                int iterationsCount = (sqlQueue.Count - 1) / maxCountPerQuery + 1;
                for (int i = 0; i < iterationsCount; i++)
                {
                    var queueIdSb = new StringBuilder("(");
                    var personsSb = new StringBuilder();
                    var kdCardsSb = new StringBuilder();
                    var personToLevelSb = new StringBuilder();
                    // Fills one batch until it reaches the batch size or the queue is empty.
                    for (int n = 0; n < maxCountPerQuery && sqlQueue.Count != 0; n++)
                    {
                        UserSql newUser = sqlQueue.Dequeue();
                        queueIdSb.Append(newUser.DeleteId).Append(',');
                        personsSb.Append(newUser.InsertAxxPerson).Append(',');
                        foreach (string kdCard in newUser.InsertKdCards)
                        {
                            kdCardsSb.Append(kdCard).Append(',');
                        }
                        foreach (string personLevel in newUser.InsertAxxPersonToAccessLevel)
                        {
                            personToLevelSb.Append(personLevel).Append(',');
                        }
                    }
                    // Drops the last comma and closes the id list. The queue is never empty here,
                    // because the iteration count matches the queue size, so the person builders
                    // always hold at least one entry.
                    queueIdSb.Length--;
                    queueIdSb.Append(')');
                    personsSb.Length--;
                    // Cards and level links may be absent for a whole batch, so their trailing
                    // comma is trimmed only when something was appended.
                    if (kdCardsSb.Length > 0)
                    {
                        kdCardsSb.Length--;
                    }
                    if (personToLevelSb.Length > 0)
                    {
                        personToLevelSb.Length--;
                    }
                    // One command object is reused for all six statements of the batch. No
                    // transaction is used here, so batches already executed stay in place if a
                    // later statement throws.
                    using (MySqlCommand sqlCommand = _dbConnection.CreateCommand())
                    {
                        // Child rows are deleted before axxPerson so nothing is left pointing at a
                        // removed person.
                        sqlCommand.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}",
                                                               "kdCards",
                                                               "PersonId",
                                                               queueIdSb);
                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}",
                                                               "axxPerson2AccessLevel",
                                                               "PersonId",
                                                               queueIdSb);
                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2}",
                                                               "axxPerson",
                                                               "Id",
                                                               queueIdSb); 
                        sqlCommand.ExecuteNonQuery();
                        // The person rows are inserted before the cards and level links that refer
                        // to them.
                        sqlCommand.CommandText =
                            string.Format(
                                "INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}", "axxPerson", "Id", "Begin", "End", "PinCode", personsSb);
                        sqlCommand.ExecuteNonQuery();
                        if (kdCardsSb.Length > 0)
                        {
                            sqlCommand.CommandText =
                                string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES {4}",
                                              "kdCards", "cardPrx", "cardNum", "PersonId", kdCardsSb);
                            sqlCommand.ExecuteNonQuery();
                        }

                        // Same emptiness test as for cards; skipping it would send an INSERT with
                        // an empty VALUES list.
                        if (!string.IsNullOrEmpty(personToLevelSb.ToString()))
                        {
                            sqlCommand.CommandText =
                                   string.Format(
                                       "INSERT INTO {0} ({1},{2},{3},{4}) VALUES {5}",
                                       "axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End", personToLevelSb);
                            sqlCommand.ExecuteNonQuery();
                        }
                    }
                }
                return true;
            }
            catch( Exception ex )
            {
                // Any exception is logged at Info level and turns into a false result after the
                // finally block.
                Program.Log.InfoFormat( "Failed to updatePersons. Exception: {0}", ex.ToString() );
            }
            finally
            {
                // The elapsed time is logged on every exit: success, the empty-queue return, or an
                // exception.
                Program.Log.InfoFormat("sendAccouts took: {0} seconds", (DateTime.Now - t1).TotalSeconds);
            }
            return false;
        }

        #endregion

        #region Events
        /// <summary>
        /// Reads events at most once per two seconds. The caller's timestamp is updated through the
        /// ref parameter after the read, so the next interval counts from the end of this read.
        /// </summary>
        private void checkEvents( ref DateTime lastReadEventsTime )
        {
            if ((DateTime.Now - lastReadEventsTime).TotalSeconds > 2)
            {
                DateTime t1 = DateTime.Now;
                ReadEventsAndUpdateStates();
                Program.Log.InfoFormat("readEventsAndUpdateStates took {0} ms", (DateTime.Now - t1).TotalMilliseconds);
                lastReadEventsTime = DateTime.Now;
            }
        }

       #endregion

        #region Helpers
        /// <summary>
        /// Syncs timezone ids before level ids. The first exception stops the sequence, is logged,
        /// and returns false.
        /// </summary>
        private bool syncIds()
        {
            try
            {
                dbSyncTimezoneIds();
                dbSyncLevelIds();
                return true;
            }
            catch ( Exception ex )
            {
                Program.Log.InfoFormat( "Failed to syncIds. Exception: {0}", ex.ToString() );
                return false;
            }
        }

        #region Delay Disconnection
        /// <summary>
        /// Delay disconnection on ED
        /// </summary>
        /// <param name="time">In seconds</param>
        private bool delayDissconnection( int time )
        {
            // The time is cast to a byte, so in the default unchecked context values above 255
            // wrap; for example, 300 becomes 44.
            DelayDisconnectionPacket packet = new DelayDisconnectionPacket( 1, (byte)time);
            var executeCommandResult = executeCommand( packet, 3, _dataHolder.IsAllLogLevel );
            // A null result from executeCommand counts as failure and is only logged at Debug
            // level.
            if ( executeCommandResult == null )
            {
                Program.Log.DebugFormat( "Failed to delay disconnection for {0}s", time );
                return false;
            }
            Program.Log.DebugFormat( "Disconnection delayed for {0}s", time );
            return true;
        }
        #endregion
        
        #region Ids

        /// <summary>
        /// Returns a map from each row's Id to its stored tag hash, so callers can compare database
        /// hashes with current ones.
        /// </summary>
        private Dictionary<int, int> dbReadIds( string tableName )
        {
            MySqlCommand selectCommand = _dbConnection.CreateCommand();
            selectCommand.CommandText = string.Format("SELECT {0}, {1} from {2}", "Id", "tag", tableName);
            Dictionary<int, int> result = new Dictionary<int, int>();
            using (MySqlDataReader reader = selectCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    int hashCode = 0;
                    // A tag that does not parse as an int, including a NULL tag, maps to 0 instead
                    // of throwing.
                    int.TryParse( reader["tag"].ToString(), out hashCode );
                    // Id is parsed strictly and throws on a non-integer value. A repeated Id keeps
                    // the last tag read.
                    result[int.Parse(reader["Id"].ToString())] = hashCode;
                }
            }
            return result;
        }

        #region Timezones
        /// <summary>
        /// Access level items and week schedule items refer to timezones, so they are cleared
        /// before axxTimezone.
        /// </summary>
        private void dbDeleteAllTimezones()
        {
            dbFastClearTable("axxAccessLevelItem", 50000);
            dbFastClearTable("axxWeekScheduleItem", 50000);
            dbFastClearTable("axxTimezone", 50000);
        }

        /// <summary>
        /// Rows that refer to the timezone are removed from three tables before the timezone row
        /// itself.
        /// </summary>
        private void dbDeleteTimezone( int id )
        {
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "TimezoneId", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where {1} = {2}", "axxWeekScheduleItem", "TimezoneId", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where TimezoneId = {1}", "axxShiftWorkItem", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where id = {1}", "axxTimezone", id));
        }

        /// <summary>
        /// Skips the timezone with a warning when no hash code is available, so no row is created
        /// for it.
        /// </summary>
        private void dbInsertTimezone( Timezone tz )
        {
            int tzHashCode;
            if ( !HashCodesCache.Get().GetHashCodeForTimezone( tz, out tzHashCode ) )
            {
                Program.Log.WarnFormat( "Cannot get hash code for timezone. Timezone: {0}", tz.Number );
                return;
            }
            // Row first, then its intervals, and the tag last, so the tag is written only after
            // all interval inserts succeed.
            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxTimezone", "Id", tz.Number));
            dbInsertTimezoneIntervals(tz);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", tzHashCode, "Id", tz.Number));
        }

        /// <summary>
        /// One INSERT per interval, with no batching; a timezone with no intervals gets no schedule
        /// rows.
        /// </summary>
        private void dbInsertTimezoneIntervals(Timezone tz)
        {
            foreach (Timezone.Interval interval in tz.Intervals)
            {
                // Days goes in as the interval's raw Day value, and the times are formatted by
                // timeToString.
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5} , {6} , {7} , {8})",
                              "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days",
                              tz.Number, timeToString(interval.BeginTime), timeToString(interval.EndTime),
                              interval.Day));
            }
        }
        /// <summary>
        /// Rewrites a timezone's schedule in place. Missing hash codes are logged at Info level and
        /// leave the database rows untouched.
        /// </summary>
        private void dbUpdateTimezone(Timezone tz)
        {
            int sprHashCode;
            if ( !HashCodesCache.Get().GetHashCodeForTimezone( tz, out sprHashCode ) )
            {
                Program.Log.InfoFormat( "Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}", tz.Number );
                return;
            }
            // Week schedule and shift work items are deleted but only weekly intervals are
            // inserted again; access level items that use this timezone are kept.
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxWeekScheduleItem", "TimezoneId", tz.Number));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxShiftWorkItem", "TimezoneId", tz.Number));
            dbInsertTimezoneIntervals(tz);
            // The new hash is written last, once the intervals are replaced.
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", sprHashCode, "Id", tz.Number));
        }

        /// <summary>
        /// Timezones are inserted before levels because the everywhere and nowhere level items use
        /// ALWAYS_NUMBER and NEVER_NUMBER as their timezone ids.
        /// </summary>
        private void dbInsertAlwaysNeverTimezonesAndLevels()
        {
            insertAlwaysTimezone();
            insertNeverTimezone();
            insertEverywhereLevel();
            insertNowhereLevel();
        }

        /// <summary>
        /// Creates the NEVER_NUMBER level with one item per physical reader address and per virtual
        /// reader number, each bound to the NEVER_NUMBER timezone.
        /// </summary>
        private void insertNowhereLevel()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel",
                                                  new NameValueCollection { { "Id", NEVER_NUMBER.ToString() } }));
            var levelItems = new List<string>();
            // Physical addresses start at 1, and virtual ones cover MIN_VIRTUAL_READER_NUMBER
            // through MAX_VIRTUAL_READER_NUMBER inclusive.
            for (int i = 1; i <= MAX_READER_ADDR; i++)
            {
                levelItems.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            }
            for (int i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; i++)
            {
                levelItems.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            }
            // The list is empty only when both address ranges are empty; this avoids an INSERT
            // with no VALUES.
            if (levelItems.Count == 0)
            {
                return;
            }
            StringBuilder query = new StringBuilder();
            // Column order here is level, timezone, address, which differs from the reader-item
            // INSERT in insertAllLevels, so the tuples above put the address last.
            query.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress");
            query.Append(string.Join(",", levelItems));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        /// <summary>
        /// The never timezone has a single schedule row starting and ending at midnight with Days
        /// 0.
        /// </summary>
        private void insertNeverTimezone()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone", new NameValueCollection { { "Id", NEVER_NUMBER.ToString() } }));
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new NameValueCollection
                                                                              {
                                                                                  {"TimezoneId", NEVER_NUMBER.ToString()},
                                                                                  {"Begin", timeToString(new DateTime(1,1,1,0,0,0))},
                                                                                  {"End", timeToString(new DateTime(1,1,1,0,0,0))},
                                                                                  {"Days", "0"}//Никогда
                                                                              }));
        }

        /// <summary>
        /// The always timezone has one schedule row from 00:00:00 to 23:59:59 with Days 127, a
        /// value with its seven low bits set.
        /// </summary>
        private void insertAlwaysTimezone()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone", new NameValueCollection { { "Id", ALWAYS_NUMBER.ToString() } }));
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new NameValueCollection
                                                                              {
                                                                                  {"TimezoneId", ALWAYS_NUMBER.ToString()},
                                                                                  {"Begin", timeToString(new DateTime(1,1,1,0,0,0))},
                                                                                  {"End", timeToString(new DateTime(1,1,1,23,59,59))},
                                                                                  {"Days", "127"}//Каждый день круглые сутки
                                                                              }));
        }

        #endregion

        /// <summary>
        /// Floor address is 100000 plus MIN_VIRTUAL_READER_NUMBER times the group number plus the
        /// floor id; for example, group 2, floor 5 gives 100000 + 2 × MIN_VIRTUAL_READER_NUMBER +
        /// 5.
        /// </summary>
        private int getFloorReaderAddress( int koneGroup, int floorId )
        {
            //для этажей - после лифтовых терминалов
            return 100000 + MIN_VIRTUAL_READER_NUMBER * koneGroup + floorId;
        }

        /// <summary>
        /// Call-terminal addresses use the same layout from a base of 200000; for example, group 1,
        /// terminal 3 gives 200000 + MIN_VIRTUAL_READER_NUMBER + 3.
        /// </summary>
        private int getCallTypeReaderAddress(int koneGroupNumber, int ctNumber)
        {
            return 200000 + MIN_VIRTUAL_READER_NUMBER * koneGroupNumber + ctNumber;
        }

        #region Levels
        /// <summary>
        /// Creates the ALWAYS_NUMBER level, then adds its reader, call-terminal and floor items in
        /// that order.
        /// </summary>
        private void insertEverywhereLevel()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel", new NameValueCollection { { "Id", ALWAYS_NUMBER.ToString() } }));
            insertEverywhereLevelReaders();
            insertEverywhereLevelCallTypes();
            insertEverywhereLevelFloors();
        }

        /// <summary>
        /// Gives the everywhere level an item for every physical and virtual reader address, all
        /// under the ALWAYS_NUMBER timezone.
        /// </summary>
        private void insertEverywhereLevelReaders()
        {
            var levelItems = new List<string>();
            for (int i = 1; i <= MAX_READER_ADDR; i++)
            {
                int pin = 0;
                BaseReader bc;
                if ( ( bc = findReaderByAddress( i ) ) != null )
                {
                    // When a reader exists at the address, its _pin parameter becomes UsePinCard;
                    // addresses with no reader get 0.
                    pin = (bc as Reader).Parameters.GetParamAsInt32("_pin");
                }
                levelItems.Add(string.Format("({0},{1},{2},{3})", ALWAYS_NUMBER, ALWAYS_NUMBER, i, pin));
            }
            // Virtual reader numbers always get UsePinCard 0.
            for (int i = MIN_VIRTUAL_READER_NUMBER; i <= MAX_VIRTUAL_READER_NUMBER; i++)
            {
                levelItems.Add(string.Format("({0},{1},{2},{3})", ALWAYS_NUMBER, ALWAYS_NUMBER, i, 0));
            }
            if (levelItems.Count == 0)
            {
                return;
            }
            StringBuilder query = new StringBuilder();
            query.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress", "UsePinCard");
            query.Append(string.Join(",", levelItems));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        /// <summary>
        /// Adds a Kone item for every call terminal in this controller's group to the everywhere
        /// level.
        /// </summary>
        private void insertEverywhereLevelCallTypes()
        {

            // The _kone_group parameter is passed as read, without the empty check that
            // insertAllLevels does first; a null settings result ends the method without writing
            // anything.
            Dictionary<string, List<Msg>> konegr = Storage.Inst.GetKoneGroupSettings( _dataHolder.Params.Value.GetParam("_kone_group") );
            if ( konegr == null )
            {
                return;
            }


            var levelItems = new List<string>();
            // The Kone group settings are assumed to hold both the "MELSANIA_KONE_GROUP_CT" and
            // "MELSANIA_KONE_GROUP" keys once the group is found.
            foreach ( Msg koneCt in konegr["MELSANIA_KONE_GROUP_CT"] )
            {
                int ktlf = koneCt.GetParamAsInt32("_lifts");
                // Bit 30 is always cleared here, where insertAllLevels sets it from !NotDownload;
                // the passenger count is added shifted left by 8 as there.
                ktlf = BitUtils.SetBit( ktlf, 30, false );
                int koneCtPassCount = koneCt.GetParamAsInt32("_number_passengers");
                ktlf = ktlf + (koneCtPassCount << 8);

                // The address uses the same group number and terminal number as the per-level
                // items, so both refer to the same ReaderAddress.
                int koneCtAddress = getCallTypeReaderAddress(konegr["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), koneCt.GetParamAsInt32("_number"));
                
                levelItems.Add(string.Format("({0}, {1}, {2}, {3})",
                                             ALWAYS_NUMBER, 
                                             koneCtAddress, 
                                             ALWAYS_NUMBER, 
                                             ktlf));
            }
            if ( levelItems.Count == 0 )
            {
                return;
            }
            StringBuilder query = new StringBuilder();
            query.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
            query.Append(string.Join(",", levelItems));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        /// <summary>
        /// Adds a Kone item for every floor in this controller's group to the everywhere level,
        /// with both served bits taken from the floor settings.
        /// </summary>
        private void insertEverywhereLevelFloors()
        {
            Dictionary<string, List<Msg>> konegr = Storage.Inst.GetKoneGroupSettings( _dataHolder.Params.Value.GetParam("_kone_group") );
            if ( konegr == null )
            {
                return;
            }

            var levelItems = new List<string>();
            foreach ( Msg koneFloor in konegr["MELSANIA_KONE_GROUP_FLOOR"] )
            {
                int koneFlrReader = getFloorReaderAddress(konegr["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), koneFloor.GetParamAsInt32("_floor_id") );
                int kf = 0;
                // Only bits 0 and 1 are set; there are no arm or disarm limits, and bit 29 stays 0
                // because kf starts at 0.
                kf = BitUtils.SetBit( kf, 0, koneFloor.GetParamAsBool("_front_side_served") );
                kf = BitUtils.SetBit( kf, 1, koneFloor.GetParamAsBool("_rear_side_served") );

                // Same four-column layout as the call-terminal items, with ALWAYS_NUMBER as both
                // the level and the timezone.
                levelItems.Add(string.Format("({0}, {1}, {2}, {3})",
                                             ALWAYS_NUMBER, 
                                             koneFlrReader, 
                                             ALWAYS_NUMBER, 
                                             kf));
            }
            
            if ( levelItems.Count == 0 )
            {
                return;
            }
            StringBuilder query = new StringBuilder();
            query.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
            query.Append(string.Join(",", levelItems));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        /// <summary>
        /// Person links and level items refer to levels, so they are cleared before axxAccessLevel.
        /// </summary>
        private void dbDeleteAllLevels()
        {
            dbFastClearTable("axxPerson2AccessLevel", 50000);
            dbFastClearTable("axxAccessLevelItem", 50000);
            dbFastClearTable("axxAccessLevel", 50000);
        }

        /// <summary>
        /// Removes the level's items and person links, then the level row; persons themselves are
        /// kept.
        /// </summary>
        private void dbDeleteLevel( int levelId )
        {
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "AccessLevelId", levelId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxPerson2AccessLevel", "AccessLevelId", levelId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevel", "Id", levelId));
        }

        /// <summary>
        /// A level with no hash code is skipped with a warning, so neither the level row nor any
        /// items are created.
        /// </summary>
        private void dbInsertLevel(Level level)
        {
            int levelHash;
            if ( !HashCodesCache.Get().GetHashCodeForLevel( level, out levelHash ) )
            {
                Program.Log.WarnFormat( "Failed to obtain hash code for level. Level: {0}", level.Number );
                return;
            }
            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxAccessLevel", "Id", level.Number));
            dbInsertAccessLevelItems(level);
            // The tag is written after the items, so a level whose item insert threw has no tag
            // set by this call.
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxAccessLevel", "tag", levelHash, "Id", level.Number));
        }

        /// <summary>
        /// Replaces a level's items and then its tag. The axxAccessLevel row and its person links
        /// are left in place.
        /// </summary>
        private void dbUpdateLevel(Level level)
        {
            int sprHashCode;
            if ( !HashCodesCache.Get().GetHashCodeForLevel( level, out sprHashCode ) )
            {
                Program.Log.InfoFormat( "Failed to update access level. Level: {0}", level.Number );
                return;
            }
            // All current items of the level are removed first so the re-insert does not leave
            // duplicate or outdated access points.
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "AccessLevelId", level.Number));
            dbInsertAccessLevelItems(level);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxAccessLevel", "tag", sprHashCode, "Id", level.Number));
        }
        #endregion

        #endregion
        #endregion

    }
}
