/*
 * Writes time zones, access levels, persons and holidays into the controller's MySQL tables, all
 * as SQL text sent over the shared _dbConnection through dbExecNonQuery. syncIds runs the time
 * zone, access level and person syncs in that order, each isolated so one failure does not stop
 * the next. Each time zone, level and person row has a tag column holding a hash from
 * HashCodesCache, and dbReadIds reads those tags back per Id. Before the sync, the disconnection
 * delay on the link is changed, and _lastDelayDisconnectionValue remembers the last delay that was
 * accepted.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    using DRAREREX.Misc;
    using MySql.Data.MySqlClient;
    using MelsaNia.MelsaNiaRun.Objects;
    using MelsaNia.MelsaNiaRun.Objects.KONE;
    using MelsaNia.MelsaNiaRun.Properties;
    using MelsaNia.MelsaNiaRun.UsersStorage;
    using JaldeRen;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;

    public partial class MelsaNiaController : IVersionSpecific
    {
        #region MAIN_SYNC_FUNCTION
        /// <summary>
        /// Marks the data holder busy, then runs time zones, access levels and users in that order,
        /// because levels point to time zone ids and persons point to level ids. A failure in one
        /// step is logged and reported through SendErrorMessage, and the next step still runs. A
        /// failure in clearIntegrationTable is only logged. The busy flag is cleared at the end on
        /// every path that does not throw.
        /// </summary>
        private void syncIds()
        {
            _dataHolder.UpdateState(_dataHolder.State, true, _dataHolder.AddInfo);
            // Sends a delay of 0 with disconnectIfFaild set, so if the controller rejects the
            // packet, all connections are closed and a link-lost event is raised before any sync
            // begins.
            this.delayDissconnection(0, true);
            DateTime _start = DateTime.Now;
            try
            {
                DateTime start = DateTime.Now;
                dbSyncTimezoneIds();
                Program.Log.InfoFormat("Time zones ids were synchronized. It took {0}s", (DateTime.Now - start).TotalSeconds);
            }
            catch(Exception ex)
            {
                Program.Log.InfoFormat("Failed to dbSyncTimezoneIds. Exception: {0}", ex.ToString());
                _dataHolder.SendErrorMessage(string.Format(Resources.FailSyncTimezoneIds, ex.Message));
            }
            try
            {
                DateTime start = DateTime.Now;
                dbSyncLevelIds();
                Program.Log.InfoFormat("Access levels ids were synchronized. It took {0}s", (DateTime.Now - start).TotalSeconds);
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to dbSyncLevelIds. Exception: {0}", ex.ToString());
                _dataHolder.SendErrorMessage(string.Format(Resources.FailSyncLevelIds, ex.Message));
            }
            try 
            {
                DateTime start = DateTime.Now;
                dbSyncUserIds();
                Program.Log.InfoFormat("Users ids were synchronized. It took {0}s", (DateTime.Now - start).TotalSeconds);
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to dbSyncUserIds. Exception: {0}", ex.ToString());
                _dataHolder.SendErrorMessage(string.Format(Resources.FailSyncUserIds, ex.Message));
            }
            try 
            {
                clearIntegrationTable();
            }
            catch(Exception ex)
            {
                Program.Log.InfoFormat("Failed to clearIntegrationTable. Exception: {0}", ex.ToString());
            }
            Program.Log.InfoFormat("syncIds finished. It took {0}s", (DateTime.Now - _start).TotalSeconds);
            _dataHolder.UpdateState(_dataHolder.State, false, _dataHolder.AddInfo);
        }
        #endregion

        #region NETWORK
        /// <summary>
        /// Sends a DelayDisconnectionPacket, allowing three tries, and caches the accepted value.
        /// Because the condition uses a non-short-circuit &amp;, executeCommand is always called.
        /// If the command returns null and disconnectIfFaild is false, the value is still cached
        /// and the method returns true.
        /// </summary>
        private bool delayDissconnection(int delayTime, bool disconnectIfFaild = true)
        {
            // Skips the packet only when the value 5 is asked for again. Any other value,
            // including a repeated one, is always sent.
            if (delayTime == 5 && _lastDelayDisconnectionValue == delayTime)
                return true;
            Packets.DelayDisconnectionPacket packet = new Packets.DelayDisconnectionPacket(1, (byte)delayTime);
            if (executeCommand(packet, 3, _dataHolder.IsAllLogLevel) == null & disconnectIfFaild)
            {
                Program.Log.ErrorFormat("Failed to delay disconnection for {0}s", delayTime);
                safeCloseAllConnectionsAndGenerateLinkLost(true);
                return false;
            }
            _lastDelayDisconnectionValue = delayTime;
            Program.Log.DebugFormat("Disconnection delayed for {0}s", delayTime);
            return true;
        }

        /// <summary>
        /// Returns null when the delay is already 5 and nothing was sent. Otherwise it returns the
        /// result of delayDissconnection(5), which may have closed the connections if that send
        /// failed.
        /// </summary>
        private bool? restoreDelayDisconnectionToDefault()
        {
            if (_lastDelayDisconnectionValue == 5)
                return null;
            Program.Log.DebugFormat("Reset disconnection delay to {0}s", 5);
            return delayDissconnection(5);
        }
        #endregion

        #region DB_SYNC

        /// <summary>
        /// Builds a map from each row's Id to its tag. A tag that is empty or does not parse
        /// becomes 0, while an Id that does not parse throws. If an Id appears twice, the later row
        /// replaces the earlier one.
        /// </summary>
        private Dictionary<int, int> dbReadIds(string tableName)
        {
            MySqlCommand command = _dbConnection.CreateCommand();
            command.CommandText = string.Format("SELECT {0}, {1} from {2}", "Id", "tag", tableName);
            Dictionary<int, int> timezoneIds = new Dictionary<int, int>();
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                while(reader.Read())
                {
                    int hashCode = 0;
                    Int32.TryParse(reader["tag"].ToString(), out hashCode);
                    timezoneIds[Int32.Parse(reader["Id"].ToString())] = hashCode;
                }
            }
            return timezoneIds;
        }

        #region TIMEZONE

        /// <summary>
        /// Empties the tables that refer to time zones before emptying axxTimezone itself. Each
        /// table is cleared in batches through dbFastClearTable.
        /// </summary>
        private void dbDeleteAllTimezones()
        {
            dbFastClearTable("axxAccessLevelItem");
            dbFastClearTable("axxWeekScheduleItem");
            dbFastClearTable("axxTimezone");
        }

        /// <summary>
        /// Removes every row that refers to the time zone (level items, week schedule items, shift
        /// work items) before removing the time zone row.
        /// </summary>
        private void dbDeleteTimezone(int id)
        {
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "TimezoneId", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where {1} = {2}", "axxWeekScheduleItem", "TimezoneId", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where TimezoneId = {1}", "axxShiftWorkItem", id));
            dbExecNonQuery(string.Format("DELETE FROM {0} where id = {1}", "axxTimezone", id));
        }

        /// <summary>
        /// Writes nothing when no hash is available. The tag is updated only after the interval
        /// rows are inserted, so if an interval insert throws, the new row never gets the hash that
        /// a later dbReadIds would compare against.
        /// </summary>
        private void dbInsertTimezone(Timezone tz)
        {
            int hashCode;
            if(!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
            {
                Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
                return;
            }
            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxTimezone", "Id", tz.Number));
            this.dbInsertTimezoneIntervals(tz);
            this.dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", hashCode, "Id", tz.Number));
        }

        /// <summary>
        /// Sends one INSERT per interval: a time zone with three intervals produces three
        /// axxWeekScheduleItem rows. Begin and End go through timeToString, and Days takes
        /// interval.Day as it is.
        /// </summary>
        private void dbInsertTimezoneIntervals(Timezone tz)
        {
            foreach (Timezone.Interval interval in tz.Intervals)
            {
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5} , {6} , {7} , {8})", "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days", tz.Number, timeToString(interval.BeginTime), timeToString(interval.EndTime), interval.Day));
            }
        }

        /// <summary>
        /// Rebuilds only the schedule and shift work rows and the tag. The axxTimezone row and the
        /// access level items that point to this time zone are kept. Logged at info level because a
        /// missing hash is treated here as a time zone that was removed.
        /// </summary>
        private void dbUpdateTimezone(Timezone tz)
        {
            int hashCode;
            if(!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
            {
                Program.Log.InfoFormat("Cannot to get hash code for timezone. It seems like the timezone has been removed. Timezone: {0}", tz.Number);
                return;
            }
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxWeekScheduleItem", "TimezoneId", tz.Number));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxShiftWorkItem", "TimezoneId", tz.Number));
            this.dbInsertTimezoneIntervals(tz);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxTimezone", "tag", hashCode, "Id", tz.Number));
        }
        #endregion

        #region ALWAYS_NEVER_TIMEZONES_LEVELS

        /// <summary>
        /// Creates the fixed time zones and levels: the two time zones first, because the items of
        /// the everywhere and nowhere levels point to ALWAYS_NUMBER and NEVER_NUMBER time zones.
        /// </summary>
        private void dbInsertAlwaysNeverTimezonesAndLevels()
        {
            insertAlwaysTimezone();
            insertNeverTimezone();
            insertEverywhereLevel();
            insertNowhereLevel();
        }

        /// <summary>
        /// Gives the NEVER level the NEVER time zone on every physical reader address from 1 to
        /// MAX_READER_ADDR and on every virtual reader number from MIN_VIRTUAL_READER_NUMBER to
        /// MAX_VIRTUAL_READER_NUMBER. All rows go into one multi-row INSERT.
        /// </summary>
        private void insertNowhereLevel()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel", new NameValueCollection() {
                {"Id", NEVER_NUMBER.ToString() },
            }));
            List<string> values = new List<string>();
            for (int i = 1; i <= (MAX_READER_ADDR); i++)
            {
                values.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            }
            for (int i = (int)MIN_VIRTUAL_READER_NUMBER; i <= (int)MAX_VIRTUAL_READER_NUMBER; i++)
            {
                values.Add(string.Format("({0},{1},{2})", NEVER_NUMBER, NEVER_NUMBER, i));
            }
            // Avoids sending an INSERT with an empty VALUES list if both ranges are empty.
            if (values.Count == 0)
                return;
            StringBuilder query = new StringBuilder();
            query.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress");
            query.Append(string.Join(",", values));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        /// <summary>
        /// The NEVER time zone gets one schedule item from 00:00:00 to 00:00:00 with Days 0. Only
        /// the time-of-day part of the DateTime is meant here, and year 1 is just the smallest
        /// valid date.
        /// </summary>
        private void insertNeverTimezone()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone", new NameValueCollection() {
                {"Id", NEVER_NUMBER.ToString()},
            }));
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new NameValueCollection() {
                { "TimezoneId" , NEVER_NUMBER.ToString()},
                {"Begin", timeToString(new DateTime(1,1,1,0,0,0)) },
                {"End", timeToString(new DateTime(1,1,1,0,0,0)) },
                {"Days", "0" },
            }));
        }

        /// <summary>
        /// The ALWAYS time zone gets one schedule item from 00:00:00 to 23:59:59 with Days 127,
        /// which has its low seven bits set.
        /// </summary>
        private void insertAlwaysTimezone()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxTimezone", new NameValueCollection() {
                {"Id", ALWAYS_NUMBER.ToString() },
            }));
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxWeekScheduleItem", new NameValueCollection() {
                { "TimezoneId" , ALWAYS_NUMBER.ToString()},
                {"Begin", timeToString(new DateTime(1,1,1,0,0,0)) },
                {"End", timeToString(new DateTime(1,1,1,23,59,59)) },
                {"Days", "127" },
            }));
        }
        /// <summary>
        /// Adds the floor id to 100000 plus the group number times MIN_VIRTUAL_READER_NUMBER. For
        /// example, if MIN_VIRTUAL_READER_NUMBER were 1000, group 2 and floor 5 would give 100000 +
        /// 2000 + 5 = 102005.
        /// </summary>
        private int getFloorReaderAddress(int koneGroup, int floorId)
        {
            return 100000 + MIN_VIRTUAL_READER_NUMBER * koneGroup + floorId;
        }

        /// <summary>
        /// Builds a call type address the same way as getFloorReaderAddress but from 200000, so
        /// call type and floor addresses for the same group and number stay apart. With a
        /// multiplier of 1000, group 2 and call type 5 give 202005.
        /// </summary>
        private int getCallTypeReaderAddress(int koneGroupNumber, int ctNumber)
        {
            return 200000 + MIN_VIRTUAL_READER_NUMBER * koneGroupNumber + ctNumber;
        }

        /// <summary>
        /// Creates the ALWAYS level row, then its items for readers, KONE call types and KONE
        /// floors, each written as its own batch insert.
        /// </summary>
        private void insertEverywhereLevel()
        {
            dbExecNonQuery(SqlQueryBuilder.INSERT("axxAccessLevel", new NameValueCollection() {
                {"Id", ALWAYS_NUMBER.ToString() },
            }));
            insertEverywhereLevelReaders();
            insertEverywhereLevelCallTypes();
            insertEverywhereLevelFloors();
        }

        /// <summary>
        /// Physical addresses 1 to MAX_READER_ADDR get the ALWAYS time zone with arm and disarm
        /// allowed (1,1). The UsePinCard value is the reader's _pin parameter when a reader is set
        /// up at that address, otherwise 0. Addresses 1000 to 1063 are added with pin 0 and no arm
        /// or disarm rights.
        /// </summary>
        private void insertEverywhereLevelReaders()
        {
            List<string> values = new List<string>();
            for(int i = 1; i <= MAX_READER_ADDR; i++)
            {
                int readerPin = 0;
                Reader reader;
                if((reader = (Reader)findReaderByAddress(i)) != null)
                {
                    readerPin = reader.Parameters.GetParamAsInt32("_pin");
                }
                values.Add(string.Format("({0},{1},{2},{3},1,1)", ALWAYS_NUMBER, ALWAYS_NUMBER, i, readerPin));
            }
            for(int i = 1000; i<=1063; i++)
            {
                values.Add(string.Format("({0},{1},{2},{3},0,0)", ALWAYS_NUMBER, ALWAYS_NUMBER, i, 0));
            }
            if (values.Count == 0)
                return;
            StringBuilder query = new StringBuilder();
            query.AppendFormat("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "TimezoneId", "ReaderAddress", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone");
            query.Append(string.Join(",", values));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        private void insertEverywhereLevelCallTypes()
        {
            // Without KONE group settings there are no call types to add. If the settings exist
            // but lack MELSANIA_KONE_GROUP_CT or MELSANIA_KONE_GROUP, the indexers below throw.
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroupSettings == null) return;

            List<string> values = new List<string>();
            foreach (Msg msg in koneGroupSettings["MELSANIA_KONE_GROUP_CT"])
            {
                int lifts = msg.GetParamAsInt32("_lifts");
                #region debug_mode
                // For the everywhere level the DEACTIVATE_DEBUG_MODE_AFTER bit is always cleared,
                // whereas per-level items set it from the access point's NotDownload flag.
                lifts = BitUtils.SetBit(lifts, DEACTIVATE_DEBUG_MODE_AFTER, false);
                #endregion
                int passNumber = msg.GetParamAsInt32("_number_passengers");
                // Adds the passenger count shifted to bit 8 and above to the lift mask. For
                // example, lifts 5 with 3 passengers gives 5 + 768 = 773.
                lifts += (passNumber << 8);
                // The group number always comes from the first MELSANIA_KONE_GROUP message.
                int ctReaderAddress = getCallTypeReaderAddress(koneGroupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), msg.GetParamAsInt32("_number"));
                values.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, ctReaderAddress, ALWAYS_NUMBER, lifts));
            }
            if (values.Count == 0)
                return;
            StringBuilder query = new StringBuilder();
            // The column order here (level, address, time zone, PermissionKe) differs from the
            // reader insert, and the values string above follows it.
            query.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
            query.Append(string.Join(",", values));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }

        /// <summary>
        /// Adds one ALWAYS level item per KONE floor at its virtual floor address. PermissionKe
        /// carries the served sides: bit 0 for front and bit 1 for rear. A floor served only at the
        /// front gives 1, and one served at both sides gives 3.
        /// </summary>
        private void insertEverywhereLevelFloors()
        {
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroupSettings == null) return;

            List<string> values = new List<string>();
            foreach (Msg msg in koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"])
            {
                int koneFloorReaderAddress = getFloorReaderAddress(koneGroupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), msg.GetParamAsInt32("_floor_id"));
                int permittedSides = 0;
                permittedSides = BitUtils.SetBit(permittedSides, 0, msg.GetParamAsBool("_front_side_served"));
                permittedSides = BitUtils.SetBit(permittedSides, 1, msg.GetParamAsBool("_rear_side_served"));
                values.Add(string.Format("({0}, {1}, {2}, {3})", ALWAYS_NUMBER, koneFloorReaderAddress, ALWAYS_NUMBER, permittedSides));
            }
            if (values.Count == 0)
                return;
            StringBuilder query = new StringBuilder();
            query.Append(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ", "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe"));
            query.Append(string.Join(",", values));
            query.Append(";");
            dbExecNonQuery(query.ToString());
        }



        #endregion

        #region ACCESS_LEVEL

        /// <summary>
        /// Clears person links and level items before the level rows, so no remaining row points to
        /// a deleted level.
        /// </summary>
        private void dbDeleteAllLevels()
        {
            dbFastClearTable("axxPerson2AccessLevel");
            dbFastClearTable("axxAccessLevelItem");
            dbFastClearTable("axxAccessLevel");
        }

        /// <summary>
        /// Deletes a single level's items and person links first, then the level row itself.
        /// </summary>
        private void dbDeleteLevel(int levelId)
        {
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "AccessLevelId", levelId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxPerson2AccessLevel", "AccessLevelId", levelId));
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevel", "Id", levelId));
        }

        /// <summary>
        /// Uses the same order as dbInsertTimezone: if there is no hash, nothing is written. The
        /// row is inserted, then its items, and the tag is set last.
        /// </summary>
        private void dbInsertLevel(Level level)
        {
            int hashCode;
            if(!HashCodesCache.Get().GetHashCodeForLevel(level, out hashCode))
            {
                Program.Log.WarnFormat("Failed to obtain hash code for level. Level: {0}", level.Number);
                return;
            }
            dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", "axxAccessLevel", "Id", level.Number));
            dbInsertAccessLevelItems(level);
            dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxAccessLevel", "tag", hashCode, "Id", level.Number));
        }

        /// <summary>
        /// Replaces all items of the level and refreshes its tag. Person links to the level are not
        /// touched.
        /// </summary>
        private void dbUpdateLevel(Level level)
        {
            int hashCode;
            if(!HashCodesCache.Get().GetHashCodeForLevel(level, out hashCode))
            {
                Program.Log.InfoFormat("Failed to update access level. Level: {0}",level.Number);
                return;
            }
            dbExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", "axxAccessLevelItem", "AccessLevelId", level.Number));
            dbInsertAccessLevelItems(level);
            this.dbExecNonQuery(string.Format("UPDATE {0} SET {1}={2} WHERE {3}={4}", "axxAccessLevel", "tag", hashCode, "Id", level.Number));
        }

        /// <summary>
        /// Builds the list of physical and virtual readers, then writes one axxAccessLevelItem row
        /// per access point whose time zone resolves through getDbTimezoneId. Reader points map to
        /// a reader address with pin and arm or disarm flags. KONE call type and floor points map
        /// to virtual addresses with a PermissionKe bit mask. Access points of any other type, or
        /// without a matching reader or KONE message, are skipped without logging.
        /// </summary>
        private void dbInsertAccessLevelItems(Level level)
        {
            List<BaseChild> readers = new List<BaseChild>(findAllReaders());
            readers.AddRange(findAllVirtualReaders());
            findAllKoneCTs();
            findAllKoneFloors();
            using (IEnumerator<Level.AccessPoint> enumerator = level.AccessPoints.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Level.AccessPoint ap = enumerator.Current;
                    int dbTimezoneId;
                    // Access points whose time zone is unknown to the configuration are dropped.
                    if(getDbTimezoneId(ap.TimeZone, out dbTimezoneId))
                    {
                        if(ap.Type == "MELSANIA_READER" || ap.Type == "MELSANIA_VIRTUAL_READER")
                        {
                            // A reader matches only when both its type and its id equal the access
                            // point's.
                            BaseChild reader = readers.Find((r) => { return r.IntellectType == ap.Type && r.IntellectId == ap.Id; });
                            if (reader != null)
                            {
                                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                                "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone",
                                level.Number, reader.Number, dbTimezoneId,
                                reader.Parameters.GetParamAsInt32("_pin"), ap.Arm ? 1 : 0, ap.Disarm ? 1 : 0));

                            }
                        } else if(ap.Type == "MELSANIA_KONE_GROUP_CT")
                        {
                            string koneGroupProcessId = _dataHolder.Params.Value.GetParam("_kone_group");
                            if (!string.IsNullOrEmpty(koneGroupProcessId))
                            {
                                Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupProcessId);
                                if(koneGroupSettings != null && koneGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                                {
                                    // Finds the call type message whose SourceId is the access
                                    // point's id, then encodes it as in
                                    // insertEverywhereLevelCallTypes, except for the debug bit.
                                    Msg koneCTMsg = koneGroupSettings["MELSANIA_KONE_GROUP_CT"].Find((c1) => { return c1.SourceId == ap.Id; });
                                    if(koneCTMsg != null)
                                    {
                                        int lifts = koneCTMsg.GetParamAsInt32("_lifts"); 
                                        #region debug_mode
                                        // The DEACTIVATE_DEBUG_MODE_AFTER bit is set when the
                                        // access point has NotDownload false, and cleared
                                        // otherwise.
                                        lifts = BitUtils.SetBit(lifts, DEACTIVATE_DEBUG_MODE_AFTER, !ap.NotDownload);
                                        #endregion
                                        int passNumber = koneCTMsg.GetParamAsInt32("_number_passengers");
                                        lifts += (passNumber << 8);
                                        int ctReaderAddress = getCallTypeReaderAddress(koneGroupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), koneCTMsg.GetParamAsInt32("_number"));
                                        dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                                        "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe",
                                        level.Number, ctReaderAddress, dbTimezoneId, lifts));
                                    }
                                }
                            }

                        } else if(ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
                        {
                            string koneGroupProcessId = _dataHolder.Params.Value.GetParam("_kone_group");
                            if (!string.IsNullOrEmpty(koneGroupProcessId))
                            {
                                Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupProcessId);
                                if (koneGroupSettings != null && koneGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                                {
                                    Msg koneFloorMsg = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find((c1) => { return c1.SourceId == ap.Id; });
                                    if(koneFloorMsg != null)
                                    {
                                        int koneFloorReaderAddress = getFloorReaderAddress(koneGroupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"), koneFloorMsg.GetParamAsInt32("_floor_id"));
                                        int permittedSides = 0;
                                        permittedSides = BitUtils.SetBit(permittedSides, 0, koneFloorMsg.GetParamAsBool("_front_side_served"));
                                        permittedSides = BitUtils.SetBit(permittedSides, 1, koneFloorMsg.GetParamAsBool("_rear_side_served"));
                                        // Arm without disarm clears the rear bit, and disarm
                                        // without arm clears the front bit. Both flags set, or
                                        // neither, keep the sides as served. For example, a floor
                                        // served at both sides (3) with only Arm set becomes 1.
                                        if (!ap.Arm && ap.Disarm)
                                        {
                                            permittedSides = BitUtils.SetBit(permittedSides, 0, false);
                                        }
                                        if (ap.Arm && !ap.Disarm)
                                        {
                                            permittedSides = BitUtils.SetBit(permittedSides, 1, false);
                                        }
                                        #region debug_mode
                                        // Bit 29 follows !NotDownload. In the example above, with
                                        // NotDownload false the stored value is 1 + 2^29 =
                                        // 536870913.
                                        permittedSides = BitUtils.SetBit(permittedSides, 29, !ap.NotDownload); 
                                        #endregion
                                        dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                                        "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe",
                                        level.Number, koneFloorReaderAddress, dbTimezoneId, permittedSides));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps -2 to NEVER_NUMBER and -1 to ALWAYS_NUMBER. Any other id is kept as it is, but only
        /// if SprParser knows it as a time zone. Otherwise the method returns false with -1 in the
        /// out value.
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
                default:
                    if (!SprParser.Get().IntellectTimeZones.ContainsKey(timezoneId))
                    {
                        dbTimezoneId = -1;
                        return false;
                    }
                    else
                    {
                        dbTimezoneId = timezoneId;
                        return true;
                    }
            }
        }
        #endregion

        #region PERSONS
        /// <summary>
        /// Clears cards and level links before the person rows, so nothing is left pointing to a
        /// removed person.
        /// </summary>
        private void dbDeleteAllPersons()
        {
            dbFastClearTable("kdCards");
            dbFastClearTable("axxPerson2AccessLevel");
            dbFastClearTable("axxPerson");
        }

        /// <summary>
        /// Deletes in chunks of deleteRowsPerRequest and loops while a chunk removes a full batch.
        /// With 120000 rows and the default of 50000, it runs three deletes: 50000, 50000, then
        /// 20000, and stops. With exactly 100000 rows, a third delete returns 0 and ends the loop.
        /// </summary>
        private void dbFastClearTable(string tableName, int deleteRowsPerRequest = 50000)
        {
            string query = string.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);
            int rows;
            do
            {
                rows = dbExecNonQuery(query);
            }
            while (rows == deleteRowsPerRequest);
        }

        /// <summary>
        /// Sends the person row, its cards and its level links as a single semicolon-joined
        /// command, without logging the SQL. Returns false if the Id is not an int or no hash is
        /// available, and in those cases nothing is written. Blocked users return true without
        /// being written.
        /// </summary>
        private bool dbInsertPerson(User user)
        {
            if (user.IsBlocked)
                return true;
            int id;
            if(!Int32.TryParse(user.Id, out id))
            {
                Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user.Id);
                return false;
            }
            // A PIN that does not parse is replaced by a random value, and pass mode falls back to
            // 0. See getPinCode and getPassMode.
            long pin = getPinCode(user);
            long passMode = getPassMode(user);
            int hashCode;
            if (!HashCodesCache.Get().GetHashCodeForUser(user, out hashCode))
            {
                Program.Log.InfoFormat("Failed to get user's hashcode. PersonId: {0}", user.Id);
                return false;
            }
            List<string> queries = new List<string>();
                queries.Add(string.Format("INSERT INTO {0} ({1},{2},{3},{4},{5},{6}) VALUES ({7},{8},{9},{10},{11},{12})", 
                "axxPerson", "Id", "Begin", "End", "PinCode", "passMode", "tag",
                    user.Id, dateTimeToString(user.Begin), dateTimeToString(user.Expired), pin, passMode, hashCode));
                foreach (User.Card card in user.Cards)
                {
                    if (checkCard(card))
                    {
                    queries.Add(string.Format("INSERT INTO {0} ({1},{2},{3}) VALUES ({4},{5},{6})", "kdCards", "cardPrx", "cardNum", "PersonId", sqlValue(card.Facility), sqlValue(card.Code), user.Id));
                    }
                }
                foreach (User.LevelInfo levelInfo in user.Levels)
                {
                    int hlevel;
                    // Levels that getDbLevelId cannot resolve are skipped. The debug log below
                    // still lists every level id the user has.
                    if (getDbLevelId(levelInfo.Id, out hlevel))
                    {
                    // Temporary levels also store their Begin and End. Permanent levels leave
                    // those columns to their defaults.
                    if (levelInfo.Temporary)
                    {
                        queries.Add(string.Format("INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                            "axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End",
                            hlevel, user.Id, dateTimeToString(levelInfo.Begin), dateTimeToString(levelInfo.End)
                            ));
                    }
                    else
                    {
                        queries.Add(string.Format("INSERT INTO {0} ({1},{2}) VALUES ({3},{4})",
                            "axxPerson2AccessLevel", "AccessLevelId", "PersonId",
                            hlevel, user.Id
                            ));
                    }
                    }
                }
            dbExecNonQuery(string.Join(";", queries.ToArray()), false);
            Program.Log.DebugFormat("User {0} was inserted to controller with levels: {1}", user.Id, string.Join(",", user.Levels.Select((li) => { return li.Id; })));

            return true;
        }

        /// <summary>
        /// Returns the PIN parsed as a long. If it is empty or not numeric, it draws a random value
        /// between 1000000000 and Int32.MaxValue, so every stored person has a numeric PIN.
        /// </summary>
        private long getPinCode(User user)
        {
            long pin;
            if (!Int64.TryParse(user.PinCode, out pin))
            {
                return generateLongRandom(1000000000, Int32.MaxValue);
            }
            else
            {
                return pin;
            }
        }

        /// <summary>
        /// Returns access_mode parsed as an int, and 0 when the value is null or does not parse.
        /// </summary>
        private int getPassMode(User user)
        {
            int passMode;
            if (!Int32.TryParse(user.ExtendedParams["access_mode"], out passMode))
            {
                return 0;
            }
            else
            {
                return passMode;
            }
        }

        /// <summary>
        /// Reads 8 random bytes from RandomNumberGenerator as an Int64, takes the absolute value of
        /// the remainder modulo (max - min) and adds min. The result lies from min up to max - 1.
        /// </summary>
        private long generateLongRandom(long min, long max)
        {
            byte[] raw = new byte[8];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(raw);
            }
            return (Math.Abs(BitConverter.ToInt64(raw, 0) % (max - min)) + min);
        }

        /// <summary>
        /// Resolves level ids the same way getDbTimezoneId resolves time zones, but checks
        /// SprParser's IntellectLevels.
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
                default:
                    if (!SprParser.Get().IntellectLevels.ContainsKey(levelId))
                    {
                        dbLevelId = -1;
                        return false;
                    }
                    else
                    {
                        dbLevelId = levelId;
                        return true;
                    }
            }
        }

        /// <summary>
        /// Deletes the user's cards by their facility and code, so a matching card row is removed
        /// even if it belongs to another PersonId. It then deletes by PersonId from cards, level
        /// links and persons, all sent as one command.
        /// </summary>
        private void dbDeletePerson(User user)
        {
            List<string> queries = new List<string>();
            foreach (User.Card card in user.Cards)
            {
                if (checkCard(card))
                {
                    queries.Add(string.Format("DELETE FROM {0} WHERE {1}={2} AND {3}={4}", "kdCards", "cardPrx", sqlValue(card.Facility), "cardNum", sqlValue(card.Code)));
                }
            }
            // The Id is quoted here, while dbInsertPerson writes it unquoted, and MySQL compares
            // the quoted text with the numeric column.
            queries.Add(string.Format("DELETE FROM {0} WHERE {1}={2}", "kdCards", "PersonId", sqlValue(user.Id)));
            queries.Add(string.Format("DELETE FROM {0} WHERE {1}={2}", "axxPerson2AccessLevel", "PersonId", sqlValue(user.Id)));
            queries.Add(string.Format("DELETE FROM {0} WHERE {1}={2}", "axxPerson", "Id", sqlValue(user.Id)));
            dbExecNonQuery(string.Join(";", queries.ToArray()));
            Program.Log.DebugFormat("User {0} was deleted from controller.", user.Id);
        }

        /// <summary>
        /// Same delete as dbDeletePerson but by id only, so card rows are removed only when linked
        /// to this PersonId.
        /// </summary>
        private void dbDeletePersonById(string userId)
        {
            List<string> queries = new List<string>();

            queries.Add(string.Format("DELETE FROM {0} WHERE {1}={2}", "kdCards", "PersonId", sqlValue(userId)));
            queries.Add(string.Format("DELETE FROM {0} WHERE {1}={2}", "axxPerson2AccessLevel", "PersonId", sqlValue(userId)));
            queries.Add(string.Format("DELETE FROM {0} WHERE {1}={2}", "axxPerson", "Id", sqlValue(userId)));
            dbExecNonQuery(string.Join(";", queries.ToArray()));
            Program.Log.DebugFormat("User {0} was deleted from controller.", userId);
        }

        /// <summary>
        /// Updates by deleting and reinserting. A user that is now blocked ends up removed, because
        /// dbInsertPerson writes nothing for blocked users.
        /// </summary>
        private void dbUpdatePerson(User user)
        {
            dbDeletePerson(user);
            dbInsertPerson(user);
        }
        #endregion

        #region HOLIDAYS
        /// <summary>
        /// Replaces the whole holiday table. For example, at 10:00 a holiday stored as midnight
        /// yesterday is earlier than 10:00 yesterday and is skipped, while one stored as midnight
        /// today is kept.
        /// </summary>
        private void dbUpdateHolidays(List<DateTime> holidays)
        {
            dbDeleteHolidays();
            foreach(DateTime holiday in holidays)
            {
                // удаляем праздники, у которых день меньше, чем вчера
                if (holiday < DateTime.Now.AddDays(-1))
                {
                    continue;
                }
                dbExecNonQuery(SqlQueryBuilder.INSERT("axxHoliday", new NameValueCollection() {
                    {"Day", dateTimeToString(holiday)},
                }));
            }
        }

        private void dbDeleteHolidays()
        {
            dbExecNonQuery(string.Format("DELETE FROM {0}", "axxHoliday"));
        }
        #endregion

        #region UTILS

        /// <summary>
        /// Runs the text as one command on the shared connection and returns the affected row
        /// count, which dbFastClearTable uses to decide when to stop. A statement that throws is
        /// passed on to the caller.
        /// </summary>
        private int dbExecNonQuery(string query, bool logQuery = true)
        {
            if (logQuery)
                Program.Log.DebugFormat("SQL: {0}", query);
            DbCommand command = _dbConnection.CreateCommand();
            command.CommandText = query;
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Turns null into the SQL literal NULL. Any other value is converted with ToString,
        /// escaped with MySqlHelper.EscapeString and wrapped in single quotes.
        /// </summary>
        private static string sqlValue(object value)
        {
            return value == null ? "NULL" : "'" + MySqlHelper.EscapeString(value.ToString()) + "'";
        }

        private bool checkCard(User.Card c)
        {
            return true;
        }

        #endregion

        #endregion

    }
}
