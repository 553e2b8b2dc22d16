      /*
       * Writes the Intellect-side configuration into the controller's MySQL database: it deletes
       * people and their cards, rewrites holidays, reconciles timezone and access-level rows by id
       * and content hash, and rebuilds the KONE elevator tables from the group settings. SQL text
       * is mostly built with String.Format and run on the shared _dbConnection, either through
       * dbExecNonQuery or through MySqlCommand.ExecuteNonQueryAndLog. Both sync methods follow one
       * pattern: read id-to-hash pairs from the database, keep the fixed Always and Never rows out
       * of the diff, then delete, update and insert. Long loops call checkEvents with a
       * lastReadEventsTime passed by reference, so checkEvents runs between writes and may advance
       * that shared timestamp. sendKoneCfg empties every KONE table first and then refills them,
       * writing global masks for system state 2 and then 1.
       */
      using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Utils;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
    // О понятии "уровень доступа".
    // В Интеллекте это any_details.MSG_SYVOLOR_DETAILS, в котором обязательно есть атрибут MSG_CHILD с именем MSG_SYVOLOR_SCHEDULE.
    // MSG_CHILD с SourceId=-1 - расписание "Всегда", SourceId=-2 - расписание "Никогда"
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Maps an Intellect level id to the id stored in the controller: -1 becomes ALWAYS_NUMBER
        /// and -2 becomes NEVER_NUMBER, matching the SourceId convention described above. Any other
        /// id is kept unchanged, but only if SprParser currently knows that level; otherwise the
        /// method returns false and sets dbLevelId to -1, so callers must check the return value
        /// before using the output.
        /// </summary>
        private bool getDbLevelId(int levelId, out int dbLevelId)
        {
            if (levelId == -1)
            {
                dbLevelId = ALWAYS_NUMBER;
                return true;
            }
            else if (levelId == -2)
            {
                dbLevelId = NEVER_NUMBER;
                return true;
            }
            else
            {
                if (!UsersStorage.SprParser.Get().IntellectLevels.ContainsKey(levelId))
                {
                    dbLevelId = -1;
                    return false;
                }

                dbLevelId = levelId;
                return true;
            }
        }

        /// <summary>
        /// Removes a person in four steps. Cards are deleted first by prefix and number, then by
        /// PersonId, then the person's access-level links, and the axxPerson row comes last, so
        /// rows that refer to the person are gone before the person row itself.
        /// </summary>
        private void dbDeletePerson(User user)
        {
            // Deleting each card by facility and code also removes that card number from kdCards
            // when it is stored under a different PersonId.
            foreach (User.Card c in user.Cards)
            {
                if (checkCard(c))
                {
                    dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1}={2} AND {3}={4}",
                        "kdCards",
                        "cardPrx", c.Facility, "cardNum", c.Code
                    ));
                }
            }

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1}={2}",
                "kdCards",
                "PersonId", user.Id
            ));

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1}={2}",
                "axxPerson2AccessLevel",
                "PersonId", user.Id
            ));

            dbExecNonQuery(String.Format("DELETE FROM {0} WHERE {1}={2}",
                "axxPerson",
                "Id", user.Id
            ));


            Program.Log.InfoFormat("User {0} was deleted from controller.", user.Id);
        }

        /// <summary>
        /// Replaces the whole axxHoliday table with the given list, so passing an empty list leaves
        /// no holidays at all.
        /// </summary>
        private void dbUpdateHolidays(List<DateTime> holidays)
        {
            dbDeleteHolidays();

            foreach (DateTime dt in holidays)
            {
                // Only days no older than one day before now are written. At 12:00 the cutoff is
                // 12:00 yesterday, so an entry for yesterday at 00:00 is dropped while today's is
                // kept.
                if (dt >= DateTime.Now.AddDays(-1))
                {
                    dbExecNonQuery(SqlQueryBuilder.INSERT("axxHoliday",
                        new NameValueCollection
                        {
                            {"Day", dateTimeToString(dt)},
                        }
                    ));
                }
            }
        }

        private void dbDeleteHolidays()
        {
            dbExecNonQuery(String.Format("DELETE FROM {0}",
                "axxHoliday"
            ));
        }

        /// <summary>
        /// Logs the SQL at debug level, runs it on the shared _dbConnection and returns the
        /// affected row count reported by ExecuteNonQuery.
        /// </summary>
        private int dbExecNonQuery(string query)
        {
            Program.Log.DebugFormat("SQL: {0}", query);
            System.Data.Common.DbCommand cmd = _dbConnection.CreateCommand();
            cmd.CommandText = query;
            return cmd.ExecuteNonQuery();
        }

        private bool checkCard(User.Card c)
        {
            return true;
        }   

        /// <summary>
        /// Produces a value ready to drop into SQL text: an unquoted NULL when there is no value,
        /// otherwise a quoted year-month-day hour:minute:second literal. Each part is zero-padded,
        /// so month 3 and minute 5 appear as 03 and 05.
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
        /// Same quoted, zero-padded form as dateTimeToString but with the time of day only; the
        /// date part is ignored.
        /// </summary>
        private string timeToString(DateTime dt)
        {
            return string.Format("'{0:00}:{1:00}:{2:00}'", dt.Hour, dt.Minute, dt.Second);
        }

        // Number ids used in IRS and ids used in controller have same meanings,
        // but equal ids in intellect can be differ from that in controller.
        private void dbSyncTimezoneIds()
        {
            // The _disable_level_sync parameter turns off both this timezone sync and the
            // access-level sync below.
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
            {
                return;
            }

            DateTime lastReadEventsTime = DateTime.Now;

            // dbReadIds gives a map from row id to stored hash. The Always and Never rows are
            // removed from this map so the diff below can never delete or rewrite them; if either
            // is absent it is inserted once here.
            Dictionary<int, int> dbTzIdToTzHash = dbReadIds("axxTimezone");
            if (dbTzIdToTzHash.ContainsKey(ALWAYS_NUMBER))
            {
                dbTzIdToTzHash.Remove(ALWAYS_NUMBER);
            }
            else
            {
                insertAlwaysTimezone();
            }
            if (dbTzIdToTzHash.ContainsKey(NEVER_NUMBER))
            {
                dbTzIdToTzHash.Remove(NEVER_NUMBER);
            }
            else
            {
                insertNeverTimezone();
            }

            // ToDictionary makes a snapshot of the Intellect timezones, so the id sets stay fixed
            // even if SprParser's collection changes during the sync.
            Dictionary<int, Timezone> irsTimezones = SprParser.Get().IntellectTimeZones.ToDictionary(entry => entry.Key, entry => entry.Value);

            HashSet<int> irsTimezoneIds = new HashSet<int>(irsTimezones.Select(tz => tz.Key));
            // Ids only in the database are deleted. With database ids {1, 2, 5} and Intellect ids
            // {2, 5, 7}, timezone 1 is removed, 2 and 5 are compared by hash, and 7 is added.
            HashSet<int> toBeRemoved = new HashSet<int>(dbTzIdToTzHash.Keys);
            toBeRemoved.ExceptWith(irsTimezoneIds);
            foreach (int tzId in toBeRemoved)
            {
                dbDeleteTimezone(tzId);

                checkEvents(ref lastReadEventsTime);
            }

            // Intersect is lazy, but the foreach enumerates it fully before irsTimezoneIds is
            // changed in place below.
            IEnumerable<int> toBeUpdated = irsTimezoneIds.Intersect(dbTzIdToTzHash.Keys);
            foreach (int id in toBeUpdated)
            {
                checkEvents(ref lastReadEventsTime);

                int dbTzHash = dbTzIdToTzHash[id];

                int irsTzHash;
                // A timezone is rewritten only when its hash differs from the stored one. If no
                // hash can be computed, the timezone is taken as removed by the operator and
                // skipped.
                if (!HashCodesCache.Get().GetHashCodeForTimezone(irsTimezones[id], out irsTzHash))
                {
                    Program.Log.WarnFormat("Operator removed timezone during synchronization. Timezone: {0}", id);
                    continue;
                }

                if (dbTzHash != irsTzHash)
                {
                    dbUpdateTimezone(SprParser.Get().IntellectTimeZones[id]);
                    Program.Log.DebugFormat("Timezone {0} was updated", id);
                }
            }

            // toBeAdded is the same set object as irsTimezoneIds, so ExceptWith changes
            // irsTimezoneIds too; nothing after this point reads the original set.
            HashSet<int> toBeAdded = irsTimezoneIds;
            toBeAdded.ExceptWith(dbTzIdToTzHash.Keys);
            foreach (int id in toBeAdded)
            {
                checkEvents(ref lastReadEventsTime);

                Timezone tz;
                // Looked up again in the live SprParser collection rather than the snapshot, so a
                // timezone removed since the snapshot is silently skipped.
                if (!SprParser.Get().IntellectTimeZones.TryGetValue(id, out tz))
                {
                    continue;
                }

                dbInsertTimezone(tz);
            }
        }

        /// <summary>
        /// Mirrors dbSyncTimezoneIds for access levels in axxAccessLevel: delete ids missing in
        /// Intellect, rewrite ids whose hash differs, insert new ids, with checkEvents before each
        /// write.
        /// </summary>
        private void dbSyncLevelIds()
        {
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
            {
                return;
            }

            DateTime lastReadEventsTime = DateTime.Now;

            // Key - level id, value - level hash
            Dictionary<int, int> dbLvlIdToLvlHash = dbReadIds("axxAccessLevel");
            // The Everywhere and Nowhere levels are kept out of the diff under ALWAYS_NUMBER and
            // NEVER_NUMBER and inserted only when missing; unlike the timezone case, these inserts
            // receive lastReadEventsTime.
            if (dbLvlIdToLvlHash.ContainsKey(ALWAYS_NUMBER))
            {
                dbLvlIdToLvlHash.Remove(ALWAYS_NUMBER);
            }
            else
            {
                insertEverywhereLevel(ref lastReadEventsTime);
            }
            if (dbLvlIdToLvlHash.ContainsKey(NEVER_NUMBER))
            {
                dbLvlIdToLvlHash.Remove(NEVER_NUMBER);
            }
            else
            {
                insertNowhereLevel(ref lastReadEventsTime);
            }

            Dictionary<int, Level> irsLevels = SprParser.Get().IntellectLevels.ToDictionary(entry => entry.Key, entry => entry.Value);

            HashSet<int> irsLevelIds = new HashSet<int>(irsLevels.Select(tz => tz.Key));
            HashSet<int> toBeRemoved = new HashSet<int>(dbLvlIdToLvlHash.Keys);
            toBeRemoved.ExceptWith(irsLevelIds);
            foreach (int lvlId in toBeRemoved)
            {
                checkEvents(ref lastReadEventsTime);
                dbDeleteLevel(lvlId);
            }

            // Hash comparison as for timezones: an unequal hash triggers dbUpdateLevel, and a
            // failed hash lookup logs a warning and skips the level.
            IEnumerable<int> toBeUpdated = irsLevelIds.Intersect(dbLvlIdToLvlHash.Keys);
            foreach (int id in toBeUpdated)
            {
                checkEvents(ref lastReadEventsTime);

                int dbTzHash = dbLvlIdToLvlHash[id];

                int irsTzHash;
                if (!HashCodesCache.Get().GetHashCodeForLevel(irsLevels[id], out irsTzHash))
                {
                    Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", id);
                    continue;
                }
                if (dbTzHash != irsTzHash)
                {
                    dbUpdateLevel(SprParser.Get().IntellectLevels[id]);
                    Program.Log.DebugFormat("Level {0} was updated", id);
                }
            }

            // As in the timezone sync, toBeAdded aliases irsLevelIds and ExceptWith modifies it in
            // place.
            HashSet<int> toBeAdded = irsLevelIds;
            toBeAdded.ExceptWith(dbLvlIdToLvlHash.Keys);
            foreach (int id in toBeAdded)
            {
                checkEvents(ref lastReadEventsTime);

                Level lvl;
                if (!SprParser.Get().IntellectLevels.TryGetValue(id, out lvl))
                {
                    continue;
                }

                dbInsertLevel(lvl);
            }
        }

        /// <summary>
        /// Rebuilds all KONE tables from scratch. The nine tables are always emptied first, even
        /// when no KONE group is configured, so clearing _kone_group or losing its settings leaves
        /// the tables empty.
        /// </summary>
        private void sendKoneCfg(ref DateTime lastReadEventsTime)
        {
            checkEvents(ref lastReadEventsTime);

            Program.Log.Info("Cleaning of KONE related tables started");
            // A single command object is reused for every DELETE; only CommandText changes between
            // executions.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = String.Format("DELETE FROM {0}",
                    "keReader2CallType"
                );
                cmd.ExecuteNonQueryAndLog();

                cmd.CommandText = String.Format("DELETE FROM {0}",
                    "keReader2Cop"
                );
                cmd.ExecuteNonQueryAndLog();

                cmd.CommandText = String.Format("DELETE FROM {0}",
                    "keReader2Dop"
                );
                cmd.ExecuteNonQueryAndLog();

                cmd.CommandText = String.Format("DELETE FROM {0}",
                    "keCopSpecificAccessMask"
                );
                cmd.ExecuteNonQueryAndLog();

                cmd.CommandText = String.Format("DELETE FROM {0}",
                    "keDopSpecificAccessMaskWithCallTypes"
                );
                cmd.ExecuteNonQueryAndLog();

                cmd.CommandText = String.Format("DELETE FROM {0}",
                    "keDopSpecificAccessMask"
                );
                cmd.ExecuteNonQueryAndLog();

                cmd.CommandText = String.Format("DELETE FROM {0}",
                    "keCopGlobalAccessMask"
                );
                cmd.ExecuteNonQueryAndLog();

                cmd.CommandText = String.Format("DELETE FROM {0}",
                    "keDopGlobalAccessMask"
                );
                cmd.ExecuteNonQueryAndLog();

                cmd.CommandText = String.Format("DELETE FROM {0}",
                    "keGroupControllers"
                );
                cmd.ExecuteNonQueryAndLog();
            }
            Program.Log.Info("Cleaning of KONE related tables finished");

            // With no group id or no stored settings for it, the method stops after the cleanup.
            String koneGrId = _dataHolder.Params.Value.GetParam("_kone_group");
            if (String.IsNullOrEmpty(koneGrId))
            {
                return;
            }

            var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGrId);
            if (koneGroup == null)
            {
                return;
            }

            // Each group controller becomes one keGroupControllers row whose id is the controller
            // number derived from its SourceId. The indexers here and below assume the group's
            // lists exist; a missing key throws KeyNotFoundException.
            foreach (Msg child in koneGroup["MELSANIA_KONE_GROUP_CONTROLLER"])
            {
                checkEvents(ref lastReadEventsTime);

                int controllerNumber = getControllerNumber(child.SourceId);
                string ip = child.GetParam("_ip");
                string port = child.GetParam("_port");
                string type = child.GetParam("_type");

                String whatSendOnStart;
                // The controller's start-up setting is sent only when _send_masks is on and the
                // controller type is "1"; every other controller gets "0".
                if (_dataHolder.Params.Value.GetParamAsBool("_send_masks") && type == "1")
                {
                    whatSendOnStart = child.GetParam("_what_send_on_start");
                }
                else
                {
                    whatSendOnStart = "0";
                }

                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {
                    cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, @ipAddress, @portTCP, @type, @whatSendOnStart)",
                        "keGroupControllers",
                        "id", "ipAddress", "portTCP", "type", "whatSendOnStart",
                        controllerNumber
                    );
                    // A missing IP is stored as an empty string; port, type and start-up setting
                    // go in as parameters unchanged.
                    cmd.Parameters.AddWithValue("@ipAddress", ip ?? String.Empty);
                    cmd.Parameters.AddWithValue("@portTCP", port);
                    cmd.Parameters.AddWithValue("@type", type);
                    cmd.Parameters.AddWithValue("@whatSendOnStart", whatSendOnStart);
                    cmd.ExecuteNonQueryAndLog();
                }
            }

            // The first MELSANIA_KONE_GROUP entry supplies the group number used in the virtual
            // reader formulas below.
            Msg groupMsg = koneGroup["MELSANIA_KONE_GROUP"][0];

            // Global masks are written for system state 2 and then 1, each call inserting one row
            // per floor.
            writeDopGlobalMask(ref lastReadEventsTime, koneGroup, 2);
            writeDopGlobalMask(ref lastReadEventsTime, koneGroup, 1);

            writeCopGlobalMask(ref lastReadEventsTime, koneGroup, 2);
            writeCopGlobalMask(ref lastReadEventsTime, koneGroup, 1);

            // Specific masks are written per DOP, COP and DOP_CT entry, each for system states 1
            // and 2.
            foreach (Msg dop in koneGroup["MELSANIA_KONE_GROUP_DOP"])
            {
                writeDopSpecMasks(ref lastReadEventsTime, dop, koneGroup, 1);
                writeDopSpecMasks(ref lastReadEventsTime, dop, koneGroup, 2);
            }

            foreach (Msg cop in koneGroup["MELSANIA_KONE_GROUP_COP"])
            {
                writeCopSpecMask(ref lastReadEventsTime, cop, koneGroup, 1);
                writeCopSpecMask(ref lastReadEventsTime, cop, koneGroup, 2);
            }

            foreach (Msg dopCT in koneGroup["MELSANIA_KONE_GROUP_DOP_CT"])
            {
                writeDopCtMask(ref lastReadEventsTime, dopCT, koneGroup, 1);
                writeDopCtMask(ref lastReadEventsTime, dopCT, koneGroup, 2);
            }

            // Reader that represents DOPs and COPs.
            foreach (var reader in findAllReaders())
            {
                checkEvents(ref lastReadEventsTime);

                // A reader of DOP type is matched to its DOP through _dop_cop_id compared against
                // SourceId. Readers whose DOP or whose DOP floor cannot be found, or groups
                // without a floor list, produce no keReader2Dop rows.
                int readerNumber = reader.Parameters.GetParamAsInt32("_number");

                if (reader.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_DOP" && koneGroup.ContainsKey("MELSANIA_KONE_GROUP_DOP"))
                {
                    var dopIntellectId = reader.Parameters.GetParam("_dop_cop_id");
                    var dop = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
                    if (dop != null)
                    {
                        int dopId = dop.GetParamAsInt32("_terminal_id");
                        int dopSourceSideId = dop.GetParamAsInt32("_source_floor_side");
                        int autoSendRcgifFrame = dop.GetParamAsInt32("_autoSendRcgifFrame");

                        var dopFloorIntellectId = dop.GetParam("_floor_id");
                        if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                        {
                            Msg dopFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
                            if (dopFloor == null)
                            {
                                // This reader is skipped and the next reader is handled.
                                continue;
                            }

                            int dopFloorId = dopFloor.GetParamAsInt32("_floor_id");

                            // One row is written for every floor except the DOP's own floor. With
                            // floors 1, 2 and 3 and a DOP on floor 2, rows are written for floors
                            // 1 and 3.
                            foreach (Msg floorMsg in koneGroup["MELSANIA_KONE_GROUP_FLOOR"])
                            {
                                checkEvents(ref lastReadEventsTime);

                                int floorId = floorMsg.GetParamAsInt32("_floor_id");
                                if (floorId != dopFloorId)
                                {
                                    // For group number 2 and floor 5 the virtual reader is 100000
                                    // + 2 × MIN_VIRTUAL_READER_NUMBER + 5.
                                    int virtualReader = 100000 + MIN_VIRTUAL_READER_NUMBER * groupMsg.GetParamAsInt32("_number") + floorId;

                                    using (MySqlCommand cmd = _dbConnection.CreateCommand())
                                    {
                                        cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14})",
                                            "keReader2Dop",
                                            "readerNumber", "dopId", "dopFloorId", "dopSourceSideId", "virtualReader", "floor", "autoSendRcgifFrame",
                                            readerNumber, dopId, dopFloorId, dopSourceSideId, virtualReader, floorId, autoSendRcgifFrame
                                        );
                                        cmd.ExecuteNonQueryAndLog();
                                    }
                                }
                            }
                        }
                    }
                }
            }


            foreach (var reader in findAllReaders())
            {
                checkEvents(ref lastReadEventsTime);

                // For COP readers one keReader2Cop row is written for every floor of the group,
                // including the elevator's own position, since no floor is excluded.
                if (reader.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_COP")
                {
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_COP"))
                    {
                        var copIntellectId = reader.Parameters.GetParam("_dop_cop_id");
                        var cop = koneGroup["MELSANIA_KONE_GROUP_COP"].Find(c => c.SourceId == copIntellectId);
                        if (cop != null)
                        {
                            int readerNumber = reader.Parameters.GetParamAsInt32("_number");
                            int elevatorId = cop.GetParamAsInt32("_elevator_id");
                            int groupId = groupMsg.GetParamAsInt32("_number");

                            foreach (Msg floorMsg in koneGroup["MELSANIA_KONE_GROUP_FLOOR"])
                            {
                                checkEvents(ref lastReadEventsTime);

                                int floorId = floorMsg.GetParamAsInt32("_floor_id");
                                // Uses the same formula as the DOP rows, so a COP row and a DOP
                                // row for the same group and floor carry the same virtual reader
                                // number.
                                int virtualReader = 100000 + MIN_VIRTUAL_READER_NUMBER * groupId + floorId;
                                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                                {
                                    cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, {7}, {8}, {9}, {10})",
                                        "keReader2Cop",
                                        "readerNumber", "elevatorId", "groupId", "virtualReader", "floor",
                                        readerNumber, elevatorId, groupId, virtualReader, floorId
                                    );
                                    cmd.ExecuteNonQueryAndLog();
                                }
                            }
                        }
                    }
                }
            }


            // Every DOP-type reader gets one keReader2CallType row per call type; unlike the
            // keReader2Dop pass, there is no check that the reader's DOP exists in the group.
            foreach (var reader in findAllReaders())
            {
                checkEvents(ref lastReadEventsTime);

                if (reader.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_DOP")
                {
                    int readerNumber = reader.Parameters.GetParamAsInt32("_number");
                    int groupId = groupMsg.GetParamAsInt32("_number");

                    foreach (Msg callType in koneGroup["MELSANIA_KONE_GROUP_CT"])
                    {
                        checkEvents(ref lastReadEventsTime);

                        int callTypeId = callType.GetParamAsInt32("_number");
                        // The 200000 base keeps call-type virtual readers apart from floor virtual
                        // readers as long as floor ids and call type numbers stay below the
                        // multiplier range. For group 2 and call type 3 the value is 200000 + 2 ×
                        // MIN_VIRTUAL_READER_NUMBER + 3.
                        int virtualReader = 200000 + MIN_VIRTUAL_READER_NUMBER * groupId + callTypeId;
                        int callTypeBypass = callType.GetParamAsInt32("_number_bypass");
                        using (MySqlCommand cmd = _dbConnection.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                                "keReader2CallType",
                                "readerNumber", "virtualReader", "callType", "callTypeBypass",
                                readerNumber, virtualReader, callTypeId, callTypeBypass
                            );
                            cmd.ExecuteNonQueryAndLog();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes keDopGlobalAccessMask rows for one system state. conn picks the column group of
        /// the GLOB_DOP table: 1 reads c5 to c8, 2 reads c1 to c4, and any other value writes
        /// nothing and returns false.
        /// </summary>
        private bool writeDopGlobalMask(ref DateTime lastReadEventsTime, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string inputField;
            string outputField;
            string inputDestField;
            string outputDestField;

            switch (conn)
            {
                case 1: inputField = "c5"; outputField = "c6"; inputDestField = "c7"; outputDestField = "c8"; break;
                case 2: inputField = "c1"; outputField = "c2"; inputDestField = "c3"; outputDestField = "c4"; break;
                default: return false;
            }

            string field = "GLOB_DOP";
            Msg group = koneGroup["MELSANIA_KONE_GROUP"][0];

            HashSet<int> floorsSet = new HashSet<int>();

            // GLOB_DOP is a table inside the group message; its id column holds one floor's
            // Intellect id per row and its count gives the number of rows.
            int flowersCount = MsgUtils.GetParamAsInt32(group, field, "id", "count");
            for (int i = 0; i < flowersCount; i++)
            {
                checkEvents(ref lastReadEventsTime);

                string floorIntellectId = group.GetParam(field, "id", i);
                // Rows whose floor list is missing or whose floor id is not found are skipped and
                // later filled as empty masks. A floor listed twice yields two inserted rows,
                // since HashSet.Add only reports the duplicate.
                if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                {
                    continue;
                }

                Msg floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == floorIntellectId);
                if (floor == null)
                {
                    continue;
                }

                int floorId = floor.GetParamAsInt32("_floor_id");
                floorsSet.Add(floorId);

                bool frontSideServed = floor.GetParamAsBool("_front_side_served");
                bool rearSideServed = floor.GetParamAsBool("_rear_side_served");

                // A side that the floor does not serve always gets mask 0, whatever the table
                // holds. The first two values fill the allowedDestination columns and the last two
                // the allowedSource columns.
                int allowedDestFront = frontSideServed ? MsgUtils.GetParamAsInt32(group, field, inputField, i) : 0;
                int allowedDestRear = rearSideServed ? MsgUtils.GetParamAsInt32(group, field, outputField, i) : 0;
                int allowedSrcFront = frontSideServed ? MsgUtils.GetParamAsInt32(group, field, inputDestField, i) : 0;
                int allowedSrcRear = rearSideServed ? MsgUtils.GetParamAsInt32(group, field, outputDestField, i) : 0;

                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {
                    cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                        "keDopGlobalAccessMask",
                        "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear", "allowedSourceFront", "allowedSourceRear",
                        conn, floorId, allowedDestFront, allowedDestRear, allowedSrcFront, allowedSrcRear
                    );
                    cmd.ExecuteNonQueryAndLog();
                }
            }

            // Запись пустых Global DOP для тех этажей, для которых нет Flower'а. Если Flowers'ов нет вовсе, то пишем global DOP для каждого этажа.
            {
                // Floors numbered from 1 up to _floor_count minus 1 that received no row above get
                // an all-zero row, so when GLOB_DOP is empty every such floor still has a row for
                // this state.
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");

                for (int floorId = 1; floorId < floorCount; floorId++)
                {
                    if (!floorsSet.Contains(floorId))
                    {
                        checkEvents(ref lastReadEventsTime);
                        using (MySqlCommand cmd = _dbConnection.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                                "keDopGlobalAccessMask",
                                "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear", "allowedSourceFront", "allowedSourceRear",
                                conn, floorId, 0, 0, 0, 0
                            );
                            cmd.ExecuteNonQueryAndLog();
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes keCopGlobalAccessMask rows the same way as writeDopGlobalMask, but only
        /// destination masks: conn 1 reads c3 and c4, conn 2 reads c1 and c2, and any other value
        /// returns false without writing.
        /// </summary>
        private bool writeCopGlobalMask(ref DateTime lastReadEventsTime, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string inputField;
            string outputField;

            switch (conn)
            {
                case 1: inputField = "c3"; outputField = "c4"; break;
                case 2: inputField = "c1"; outputField = "c2"; break;
                default: return false;
            }

            string field = "GLOB_COP";
            Msg group = koneGroup["MELSANIA_KONE_GROUP"][0];

            HashSet<int> floorsSet = new HashSet<int>();

            int flowersCount = MsgUtils.GetParamAsInt32(group, field, "id", "count");
            for (int i = 0; i < flowersCount; i++)
            {
                checkEvents(ref lastReadEventsTime);

                string floorIntellectId = group.GetParam(field, "id", i);
                if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                {
                    continue;
                }

                Msg floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == floorIntellectId);
                if (floor == null)
                {
                    continue;
                }

                int floorId = floor.GetParamAsInt32("_floor_id");
                floorsSet.Add(floorId);

                bool frontSideServed = floor.GetParamAsBool("_front_side_served");
                bool rearSideServed = floor.GetParamAsBool("_rear_side_served");

                // An unserved front or rear side always gets 0 regardless of the GLOB_COP value.
                int allowedDestFront = frontSideServed ? MsgUtils.GetParamAsInt32(group, field, inputField, i) : 0;
                int allowedDestRear = rearSideServed ? MsgUtils.GetParamAsInt32(group, field, outputField, i) : 0;

                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {
                    cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                        "keCopGlobalAccessMask",
                        "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear",
                        conn, floorId, allowedDestFront, allowedDestRear
                    );
                    cmd.ExecuteNonQueryAndLog();
                }
            }

            // Запись пустых Global COP для тех этажей, для которых нет Flower'а. Если Flowers'ов нет вовсе, то пишем global COP для каждого этажа.
            {
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");

                // Zero rows are added for floors 1 up to _floor_count minus 1 that no GLOB_COP row
                // covered, as in the DOP case.
                for (int floorId = 1; floorId < floorCount; floorId++)
                {
                    if (!floorsSet.Contains(floorId))
                    {
                        checkEvents(ref lastReadEventsTime);
                        using (MySqlCommand cmd = _dbConnection.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                                "keCopGlobalAccessMask",
                                "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear",
                                conn, floorId, 0, 0
                            );
                            cmd.ExecuteNonQueryAndLog();
                        }
                    }
                }
            }

            return true;
        }
    }
}
