/*
 * Writes access-control data into the controller's MySQL tables: access level items, persons with
 * their cards and level links, and holidays. It also syncs timezone and level ids against storage
 * and rebuilds the KONE elevator group configuration. Shared state is the controller's
 * `_dbConnection`, the `_dataHolder` parameters (`_kone_group`, `_disable_level_sync`,
 * `_send_masks`), the `SprParser.Get()` dictionaries and `Storage.Inst` group settings. Most
 * writes go through `dbExecNonQuery`, one statement at a time. `sendKoneCfg` instead packs many
 * statements into a single command, and it must clear the KONE tables before refilling them.
 */
using System;
using System.Net.Sockets;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.UsersStorage.Exceptions;
using MelsaNia.MelsaNiaRun.Tracers.MelsaNia;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Managers;
using log4net;
using JaldeRen;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using System.Data.Common;
using System.Collections.Specialized;
using System.Security.Cryptography;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region AccessLevels

        /// <summary>
        /// Inserts one axxAccessLevelItem row per access point of the level, with columns chosen by
        /// the point's type. Any lookup that fails (timezone, reader, KONE group, settings entry)
        /// skips just that point through `continue`, so a level can end up with fewer rows than
        /// access points and no error is raised.
        /// </summary>
        private void dbInsertAccessLevelItems(Level level)
        {
            var allReaders = findAllReaders();
            // Readers and virtual readers are merged so that a single `Find` on both
            // `IntellectType` and `IntellectId` serves both access point types.
            var allReadersWithvirtualReaders = new List<BaseChild>(allReaders);
            allReadersWithvirtualReaders.AddRange(findAllVirtualReaders());

            var allKoneCts = findAllKoneCTs();
            var allKoneFloors = findAllKoneFloors();
            
            
            foreach(var ap in level.AccessPoints)
            {
                int dbTimezoneId;
                // An unknown timezone skips the point rather than writing a row that points at a
                // timezone the controller does not hold.
                if (!getDbTimezoneId(ap.TimeZone, out dbTimezoneId))
                    continue;
                
                if (new[] { "MELSANIA_READER", "MELSANIA_VIRTUAL_READER" }.Contains(ap.Type))
                {
                    var childReaderVarirutalReader = allReadersWithvirtualReaders.Find(r => r.IntellectType == ap.Type && r.IntellectId == ap.Id);
                    if (childReaderVarirutalReader == null)
                        continue;

                    // All values are formatted straight into the SQL text. `UsePinCard` takes the
                    // reader's `_pin` parameter as an integer, and the arm/disarm flags become 1
                    // or 0.
                    dbExecNonQuery(string.Format(@"INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
    "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "UsePinCard", "PermmisionToArmZone", "PermmisionToDisarmZone",
    level.Number, childReaderVarirutalReader.Number, dbTimezoneId, childReaderVarirutalReader.Parameters.GetParamAsInt32("_pin"),
    ap.Arm ? 1 : 0, ap.Disarm ? 1 : 0));
                }
                else if (ap.Type == "MELSANIA_KONE_GROUP_CT")
                {
                    // The KONE group is read from this controller's own parameters, not from the
                    // access point, so all KONE points are skipped when the controller has no
                    // `_kone_group`.
                    var konegroup = _dataHolder.Params.Value.GetParam("_kone_group");
                    if (string.IsNullOrEmpty(konegroup))
                        continue;

                    var settings = Storage.Inst.GetKoneGroupSettings(konegroup);
                    if (settings == null)
                        continue;

                    if (!settings.ContainsKey("MELSANIA_KONE_GROUP_CT"))
                        continue;

                    var ct = settings["MELSANIA_KONE_GROUP_CT"].Find(c => c.SourceId == ap.Id);
                    if (ct == null)
                        continue;

                    // PermissionKe starts from the call type's `_lifts` value, has bit 30 driven
                    // by `!ap.NotDownload`, and then has the passenger count added shifted left by
                    // 8. For example, 3 passengers add 3 << 8 = 768.
                    var permissionKe = ct.GetParamAsInt32("_lifts");
                    permissionKe = permissionKe.SetBit(30, !ap.NotDownload);
                    var numberPassengers = ct.GetParamAsInt32("_number_passengers");
                    permissionKe += (numberPassengers << 8);

                    // The reader address is derived from the group number (the first
                    // MELSANIA_KONE_GROUP entry) together with the call type number.
                    var readerAddress = getCallTypeReaderAddress(settings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                        ct.GetParamAsInt32("_number"));

                    dbExecNonQuery(string.Format(@"INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
            "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe",
            level.Number, readerAddress, dbTimezoneId, permissionKe));
                }
                else if (ap.Type == "MELSANIA_KONE_GROUP_FLOOR")
                {
                    var konegroup = _dataHolder.Params.Value.GetParam("_kone_group");
                    if (string.IsNullOrEmpty(konegroup))
                        continue;

                    var settings = Storage.Inst.GetKoneGroupSettings(konegroup);
                    if (settings == null)
                        continue;

                    if (!settings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                        continue;

                    var floor = settings["MELSANIA_KONE_GROUP_FLOOR"].Find(c => c.SourceId == ap.Id);
                    if (floor == null)
                        continue;

                    // The floor's reader address is built from the group number (first
                    // MELSANIA_KONE_GROUP entry) and the floor's `_floor_id`, in the same way the
                    // call type address uses the call type number.
                    var readerAddress = getFloorReaderAddress(settings["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_number"),
                        floor.GetParamAsInt32("_floor_id"));
                   
                    int permissionKe = 0;

                    // Bit 0 follows the floor's front side served flag and bit 1 follows its rear
                    // side served flag.
                    permissionKe = permissionKe.SetBit(0, floor.GetParamAsBool("_front_side_served"));
                    permissionKe = permissionKe.SetBit(1, floor.GetParamAsBool("_rear_side_served"));

                    // Disarm without Arm clears the front-side bit, leaving only the rear side.
                    // Arm without Disarm clears the rear-side bit below. When both or neither are
                    // set, the served flags stay as configured.
                    if (!ap.Arm && ap.Disarm)
                    {
                        permissionKe = permissionKe.SetBit(0, false);
                    }

                    if (ap.Arm && !ap.Disarm)
                    {
                        permissionKe = permissionKe.SetBit(1, false);
                    }
                    // Bit 29 plays the same role here as bit 30 does for call types: it is set
                    // when the point is not marked NotDownload.
                    permissionKe = permissionKe.SetBit(29, !ap.NotDownload);


                    dbExecNonQuery(string.Format(@"INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
            "axxAccessLevelItem", "AccessLevelId", "ReaderAddress", "TimezoneId", "PermissionKe",
            level.Number, readerAddress, dbTimezoneId, permissionKe));
                }
            }
        }

        /// <summary>
        /// Maps a storage timezone id to the id used in the controller DB. -2 maps to NEVER_NUMBER
        /// and -1 to ALWAYS_NUMBER, known ids pass through unchanged, and anything else returns
        /// false with -1 in the out value.
        /// </summary>
        private bool getDbTimezoneId(int timezoneId, out int dbTimezoneId)
        {
            if (timezoneId == -2)
            {
                dbTimezoneId = NEVER_NUMBER;
                return true;
            }
            if(timezoneId == -1)
            {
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
        #endregion

        #region Persons

        /// <summary>
        /// The card and level-link tables, whose rows refer to persons by PersonId, are cleared
        /// before axxPerson itself.
        /// </summary>
        private void dbDeleteAllPersons()
        {
            dbFastClearTable("kdCards");
            dbFastClearTable("axxPerson2AccessLevel");
            dbFastClearTable("axxPerson");
        }

        /// <summary>
        /// Deletes in batches of `deleteRowsPerRequest` rows and repeats while a full batch was
        /// removed. With 120000 rows and the default size, the counts run 50000, 50000, 20000, and
        /// the short batch ends the loop. With exactly 100000 rows, a third query returns 0 and
        /// ends it.
        /// </summary>
        private void dbFastClearTable(string tableName, int deleteRowsPerRequest = 50000)
        {
            var sql = string.Format("DELETE FROM {0} LIMIT {1}", tableName, deleteRowsPerRequest);

            int deletedCount;
            do
            {
                deletedCount = dbExecNonQuery(sql);
            } while (deletedCount == deleteRowsPerRequest);
        }

        /// <summary>
        /// Blocked users get no rows at all. A non-numeric Id is logged and skipped before anything
        /// is written. Otherwise the person row is written first, then the cards, then the level
        /// links, all under the parsed integer id.
        /// </summary>
        private void dbInsertPerson(User user)
        {
            if (user.IsBlocked)
                return;
            int personId;
            if (!int.TryParse(user.Id, out personId))
            {
                Program.Log.InfoFormat("Failed to insert person to DB. Cannot convert personId. PersonId: {0}", user.Id);
                return;
            }

            // A missing or unparsable pin is replaced by a random one. The random value is used
            // only in this insert.
            var pinCode = getPinCode(user);
            
            dbExecNonQuery(string.Format(@"INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                            "axxPerson", "Id", "Begin", "End", "PinCode",
                            personId, dateTimeToString(user.Begin), dateTimeToString(user.Expired), pinCode));

            foreach (var card in user.Cards)
            {
                if (!checkCard(card))
                    continue;
                // Card facility and code go in as MySQL parameters, while PersonId is formatted
                // into the text.
                dbExecNonQuery(string.Format(@"INSERT INTO {0} ({1},{2},{3}) VALUES (@facility,@code,{4})",
                            "kdCards", "cardPrx", "cardNum", "PersonId",
                            personId),
                            new MySqlParameter("@facility", card.Facility),
                            new MySqlParameter("@code", card.Code));
            }


            foreach (var level in user.Levels)
            {
                int dbLevelId;
                // Levels unknown to SprParser are skipped. The ids -1 and -2 map to the everywhere
                // and nowhere levels.
                if (!getDbLevelId(level.Id, out dbLevelId))
                    continue;

                // Temporary links store their own Begin and End. Either may become an unquoted
                // NULL through `dateTimeToString`.
                if (level.Temporary)
                {
                    dbExecNonQuery(string.Format(@"INSERT INTO {0} ({1},{2},{3},{4}) VALUES ({5},{6},{7},{8})",
                                "axxPerson2AccessLevel", "AccessLevelId", "PersonId", "Begin", "End",
                                dbLevelId, personId, dateTimeToString(level.Begin), dateTimeToString(level.End)));
                }
                else
                {
                    dbExecNonQuery(string.Format(@"INSERT INTO {0} ({1},{2}) VALUES ({3},{4})",
                                "axxPerson2AccessLevel", "AccessLevelId", "PersonId",
                                dbLevelId, personId));
                }
            }

            Program.Log.InfoFormat("User {0} was inserted to controller with levels: {1}",
                                    user.Id, string.Join(",", user.Levels.Select(li => li.Id)));
        }

        /// <summary>
        /// Returns the user's pin when it parses as a long, otherwise a random value from
        /// `generateLongRandom`.
        /// </summary>
        private long getPinCode(User user)
        {
            long pinCode;
            if (long.TryParse(user.PinCode, out pinCode))
                return pinCode;

            return generateLongRandom(1000000000, 2147483647);
        }

        /// <summary>
        /// Draws 8 bytes from a cryptographic RNG and folds them into the range min to max - 1. The
        /// remainder of `% (max - min)` has a magnitude below max - min, so `Math.Abs` cannot
        /// overflow. For (1000000000, 2147483647), results lie in 1000000000..2147483646.
        /// </summary>
        private long generateLongRandom(long min, long max)
        {
            byte[] buf = new byte[8];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(buf);
            long longRand = BitConverter.ToInt64(buf, 0);

            return (Math.Abs(longRand % (max - min)) + min);
        }

        /// <summary>
        /// Same mapping as `getDbTimezoneId`, but for access level ids checked against
        /// `SprParser.Get().IntellectLevels`.
        /// </summary>
        private bool getDbLevelId(int levelId, out int dbLevelId)
        {
            if (levelId == -2)
            {
                dbLevelId = NEVER_NUMBER;
                return true;
            }
            if (levelId == -1)
            {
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

        /// <summary>
        /// Removes each of the user's cards by facility and code, which also removes a matching
        /// card row stored under another PersonId. It then removes every remaining row keyed by the
        /// user's id, from the cards and level links first and the person row last. `user.Id` is
        /// passed as a string parameter.
        /// </summary>
        private void dbDeletePerson(User user)
        {
            foreach (var card in user.Cards)
            {
                if (!checkCard(card))
                    continue;
                dbExecNonQuery(string.Format(@"DELETE FROM {0} WHERE {1}=@facility AND {2}=@code",
                            "kdCards", "cardPrx", "cardNum"),
                            new MySqlParameter("@facility", card.Facility),
                            new MySqlParameter("@code", card.Code));
            }

            dbExecNonQuery(string.Format(@"DELETE FROM {0} WHERE {1}=@personId", "kdCards", "PersonId"), new MySqlParameter("@personId", user.Id));
            dbExecNonQuery(string.Format(@"DELETE FROM {0} WHERE {1}=@personId", "axxPerson2AccessLevel", "PersonId"), new MySqlParameter("@personId", user.Id));
            dbExecNonQuery(string.Format(@"DELETE FROM {0} WHERE {1}=@personId", "axxPerson", "Id"), new MySqlParameter("@personId", user.Id));

            Program.Log.InfoFormat("User {0} was deleted from controller.", user.Id);
        }
        #endregion

        #region Holidays
        /// <summary>
        /// Replaces the whole holiday table. Days earlier than exactly 24 hours before now are
        /// dropped. At 10:00, yesterday's midnight entry is skipped while today's midnight entry is
        /// kept.
        /// </summary>
        private void dbUpdateHolidays(List<DateTime> holidays)
        {
            dbDeleteHolidays();
            foreach (var holiday in holidays)
            {
                if (holiday < DateTime.Now.AddDays(-1))
                    continue;

                var nvc = new NameValueCollection();
                nvc.Add("Day", dateTimeToString(holiday));

                dbExecNonQuery(SqlQueryBuilder.INSERT("axxHoliday", nvc));
            }
        }

        private void dbDeleteHolidays()
        {
            dbExecNonQuery(string.Format("DELETE FROM {0}", "axxHoliday"));
        }
        #endregion

        #region Common
        /// <summary>
        /// Runs one statement on the shared connection and returns the affected row count, which
        /// `dbFastClearTable` relies on to decide whether to delete another batch.
        /// </summary>
        private int dbExecNonQuery(string query, params MySqlParameter[] parameters)
        {
            Program.Log.DebugFormat("SQL: {0}", query);
            var command = (DbCommand)_dbConnection.CreateCommand();
            command.CommandText = query;
            command.Parameters.AddRange(parameters);
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns true for every card, so the card filters in `dbInsertPerson` and
        /// `dbDeletePerson` keep all cards.
        /// </summary>
        private bool checkCard(User.Card c)
        {
            return true;
        }

        /// <summary>
        /// Produces a SQL literal. Null becomes the bare word NULL, so callers can format the
        /// result straight into VALUES. Any other value becomes a quoted 'yyyy-MM-dd HH:mm:ss'
        /// string with zero-padded fields.
        /// </summary>
        private string dateTimeToString(DateTime? dt)
        {
            if (dt == null)
            {
                return "NULL";
            }

            return string.Format("'{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}'",
                dt.Value.Year, dt.Value.Month, dt.Value.Day, dt.Value.Hour, dt.Value.Minute, dt.Value.Second);
        }

        /// <summary>
        /// Produces a quoted, zero-padded 'HH:mm:ss' SQL literal from the time of day, ignoring the
        /// date.
        /// </summary>
        private string timeToString(DateTime dt)
        {
            return string.Format("'{0:00}:{1:00}:{2:00}'", dt.Hour, dt.Minute, dt.Second);
        }
        #endregion

        #region Timezones
        /// <summary>
        /// Brings the controller's axxTimezone rows in line with storage. Ids held only on the
        /// controller are deleted, ids in both are updated when their hash codes differ, and ids
        /// held only in storage are inserted. For example, controller {1, 2} and storage {2, 3}
        /// deletes 1, compares 2 and inserts 3.
        /// </summary>
        private void dbSyncTimezoneIds()
        {
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
                return;
            
            delayDissconnection(0);
            // Judging by the comparison below, the values read with each id are the hash codes the
            // controller holds for those rows.
            var timezonesOnControllerIds = dbReadIds("axxTimezone");
            // ALWAYS_NUMBER and NEVER_NUMBER are taken out of the compared set so they are never
            // deleted or rewritten. Whichever is absent gets inserted first.
            if (timezonesOnControllerIds.ContainsKey(ALWAYS_NUMBER))
                timezonesOnControllerIds.Remove(ALWAYS_NUMBER);
            else
                insertAlwaysTimezone();
            if (timezonesOnControllerIds.ContainsKey(NEVER_NUMBER))
                timezonesOnControllerIds.Remove(NEVER_NUMBER);
            else
                insertNeverTimezone();
            // A snapshot is taken so the three passes work on one fixed set of ids even if storage
            // changes meanwhile.
            var timezonesInStorageDict = SprParser.Get().IntellectTimeZones.ToDictionary(entry => entry.Key, entry => entry.Value);
            var timezonesInStorage = new HashSet<int>(timezonesInStorageDict.Select(tz => tz.Key));
            //delete timezones at controller
            var intersection = new HashSet<int>(timezonesOnControllerIds.Keys);
            intersection.ExceptWith(timezonesInStorage);
            foreach (var tzId in intersection)
            {
                dbDeleteTimezone(tzId);
            }
            //update timezones at controller
            foreach (var tzId in new HashSet<int>(timezonesInStorage).Intersect(timezonesOnControllerIds.Keys))
            {
                var tzOnControllerHashCode = timezonesOnControllerIds[tzId];
                int tzInStorageHashCode;
                // A timezone whose hash cannot be computed is treated as removed by the operator
                // and left untouched.
                if (!HashCodesCache.Get().GetHashCodeForTimezone(timezonesInStorageDict[tzId], out tzInStorageHashCode))
                {
                    Program.Log.WarnFormat("Operator removed timezone during synchronization. Timezone: {0}", tzId);
                    continue;
                }
                if (tzOnControllerHashCode != tzInStorageHashCode)
                {
                    // The update reads the live `SprParser` entry rather than the snapshot.
                    dbUpdateTimezone(SprParser.Get().IntellectTimeZones[tzId]);
                    Program.Log.DebugFormat("Timezone {0} was updated", tzId);
                }
            }

            //insert timezones into controller
            timezonesInStorage.ExceptWith(timezonesOnControllerIds.Keys);
            // After `ExceptWith`, only ids absent from the controller remain. `TryGetValue` drops
            // any id that left storage after the snapshot was taken.
            foreach (var tzId in timezonesInStorage)
            {
                Timezone timezone;
                if (SprParser.Get().IntellectTimeZones.TryGetValue(tzId, out timezone))
                {
                    dbInsertTimezone(timezone);
                }
            }
        }
        #endregion


        #region Levels
        /// <summary>
        /// Same three-pass sync as `dbSyncTimezoneIds`, applied to axxAccessLevel. Here
        /// `timezonesOnControllerIds` holds the level ids and hash codes read from that table, and
        /// the everywhere and nowhere levels take the places of ALWAYS_NUMBER and NEVER_NUMBER.
        /// </summary>
        private void dbSyncLevelIds()
        {
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
                return;

            delayDissconnection(0);
            var timezonesOnControllerIds = dbReadIds("axxAccessLevel");
            if (timezonesOnControllerIds.ContainsKey(ALWAYS_NUMBER))
                timezonesOnControllerIds.Remove(ALWAYS_NUMBER);
            else
                insertEverywhereLevel();
            if (timezonesOnControllerIds.ContainsKey(NEVER_NUMBER))
                timezonesOnControllerIds.Remove(NEVER_NUMBER);
            else
                insertNowhereLevel();
            var levelsInStorageDict = SprParser.Get().IntellectLevels.ToDictionary(entry => entry.Key, entry => entry.Value);
            var levelsInStorage = new HashSet<int>(levelsInStorageDict.Select(tz => tz.Key));
            //delete levels at controller
            var intersection = new HashSet<int>(timezonesOnControllerIds.Keys);
            intersection.ExceptWith(levelsInStorage);
            foreach (var levelId in intersection)
            {
                dbDeleteLevel(levelId);
            }
            //update levels at controller
            foreach (var levelId in new HashSet<int>(levelsInStorage).Intersect(timezonesOnControllerIds.Keys))
            {
                var levelOnControllerHashCode = timezonesOnControllerIds[levelId];
                int levelInStorageHashCode;
                // A level whose hash cannot be computed is logged as removed and skipped, so the
                // controller keeps its current row for it.
                if (!HashCodesCache.Get().GetHashCodeForLevel(levelsInStorageDict[levelId], out levelInStorageHashCode))
                {
                    Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", levelId);
                    continue;
                }
                if (levelOnControllerHashCode != levelInStorageHashCode)
                {
                    dbUpdateLevel(SprParser.Get().IntellectLevels[levelId]);
                    Program.Log.DebugFormat("Level {0} was updated", levelId);
                }
            }

            //insert levels into controller
            levelsInStorage.ExceptWith(timezonesOnControllerIds.Keys);
            foreach (var levelId in levelsInStorage)
            {
                Level level;
                if (SprParser.Get().IntellectLevels.TryGetValue(levelId, out level))
                {
                    dbInsertLevel(level);
                }
            }
        }
        #endregion

        #region KONE
        /// <summary>
        /// Rebuilds the KONE configuration. All nine KONE tables are cleared first and stay empty
        /// when no group is configured. Then group controllers, global masks, DOP, COP and call
        /// type masks, and the reader-to-DOP, reader-to-COP and reader-to-call-type mappings are
        /// written.
        /// </summary>
        private void sendKoneCfg()
        {
            delayDissconnection(RESTART_CONTROLLER_TIMEOUT);
            Program.Log.Info("Cleaning of KONE related tables started");

            // The deletes are joined into one command text separated by CRLF, so the connection
            // must accept several statements in a single command.
            using (var command = _dbConnection.CreateCommand())
            {
                command.CommandText = string.Format("DELETE FROM {0};\r\n", "keReader2CallType");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keReader2Cop");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keReader2Dop");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keCopSpecificAccessMask");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keDopSpecificAccessMaskWithCallTypes");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keDopSpecificAccessMask");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keCopGlobalAccessMask");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keDopGlobalAccessMask");
                command.CommandText += string.Format("DELETE FROM {0};", "keGroupControllers");
                command.ExecuteNonQueryAndLog();
            }

            Program.Log.Info("Cleaning of KONE related tables finished");

            var konegroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(konegroup))
                return;

            var settings = Storage.Inst.GetKoneGroupSettings(konegroup);
            if (settings == null)
                return;

            using (var command = _dbConnection.CreateCommand())
            {
                // All controller inserts share one command, so the running index keeps parameter
                // names unique. The second controller uses @ip1, @port1, @type1 and
                // @whatSendOnStart1.
                var controllerIndex = 0;
                foreach (var master in settings["MELSANIA_KONE_GROUP_CONTROLLER"])
                {
                    // The row id comes from `getControllerNumber` on the entry's SourceId and is
                    // formatted into the text, while ip, port, type and whatSendOnStart are passed
                    // as parameters.
                    var number = getControllerNumber(master.SourceId);
                    var ip = master.GetParam("_ip");
                    var port = master.GetParam("_port");
                    var type = master.GetParam("_type");
                    string whatSendOnStart;
                    // `_what_send_on_start` is used only when this controller has `_send_masks`
                    // set and the entry's type is "1". Every other entry stores "0".
                    if (_dataHolder.Params.Value.GetParamAsBool("_send_masks") && type == "1")
                    {
                        whatSendOnStart = master.GetParam("_what_send_on_start");
                    }
                    else
                    {
                        whatSendOnStart = "0";
                    }
                    var ipParameter = "@ip" + controllerIndex;
                    var portParameter = "@port" + controllerIndex;
                    var typeParameter = "@type" + controllerIndex;
                    var whatSendOnStartParameter = "@whatSendOnStart" + controllerIndex;
                    controllerIndex++;
                    command.Parameters.AddWithValue(ipParameter, ip);
                    command.Parameters.AddWithValue(portParameter, port);
                    command.Parameters.AddWithValue(typeParameter, type);
                    command.Parameters.AddWithValue(whatSendOnStartParameter, whatSendOnStart);
                    command.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, {7}, {8}, {9}, {10});\r\n",
                      "keGroupControllers", "id", "ipAddress", "portTCP", "type", "whatSendOnStart", number, ipParameter, portParameter, typeParameter, whatSendOnStartParameter);
                }
                // Nothing runs when no controller entries were appended.
                if (!string.IsNullOrWhiteSpace(command.CommandText))
                    command.ExecuteNonQueryAndLog();
            }

            // The first MELSANIA_KONE_GROUP entry supplies the group number used in all virtual
            // reader numbers below. Unlike the reader loops, these settings lookups are not
            // guarded by `ContainsKey`.
            var konegroupMsg = settings["MELSANIA_KONE_GROUP"][0];

            writeDopGlobalMask(settings, 2);
            writeDopGlobalMask(settings, 1);
            writeCopGlobalMask(settings, 2);
            writeCopGlobalMask(settings, 1);

            foreach (var kd in settings["MELSANIA_KONE_GROUP_DOP"])
            {
                writeDopSpecMasks(kd, settings, 1);
                writeDopSpecMasks(kd, settings, 2);
            }
            foreach (var kc in settings["MELSANIA_KONE_GROUP_COP"])
            {
                writeCopSpecMask(kc, settings, 1);
                writeCopSpecMask(kc, settings, 2);
            }
            foreach (var kct in settings["MELSANIA_KONE_GROUP_DOP_CT"])
            {
                writeDopCtMask(kct, settings, 1);
                writeDopCtMask(kct, settings, 2);
            }


            // All reader mappings accumulate in command1 and are sent in one execution at the end.
            using (var command1 = _dbConnection.CreateCommand())
            {
                foreach (var reader in findAllReaders())
                {
                    var readerNumber = reader.Parameters.GetParamAsInt32("_number");

                    // Readers bound to a DOP absent from settings, or whose DOP floor is absent,
                    // are skipped.
                    if (reader.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_DOP"
                        && settings.ContainsKey("MELSANIA_KONE_GROUP_DOP"))
                    {
                        var dopIntellectId = reader.Parameters.GetParam("_dop_cop_id");

                        var dop = settings["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
                        if (dop == null)
                            continue;
                        var dopId = dop.GetParamAsInt32("_terminal_id");
                        var sourceSideId = dop.GetParamAsInt32("_source_floor_side");
                        var rcgifFrame = dop.GetParamAsInt32("_autoSendRcgifFrame");
                        var dopFloorIntellectId = dop.GetParam("_floor_id");

                        if (settings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                        {
                            var floor = settings["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
                            // A DOP whose floor cannot be found skips only this reader.
                            if (floor == null)
                                continue;
                            var dopFloorId = floor.GetParamAsInt32("_floor_id");

                            foreach (var floorMsg in settings["MELSANIA_KONE_GROUP_FLOOR"])
                            {
                                var floorId = floorMsg.GetParamAsInt32("_floor_id");

                                // A DOP reader is mapped to every floor except the DOP's own
                                // floor.
                                if (floorId == dopFloorId)
                                {
                                    continue;
                                }

                                // Floor virtual readers are numbered 100000 +
                                // MIN_VIRTUAL_READER_NUMBER × group number + floor id. With
                                // MIN_VIRTUAL_READER_NUMBER written as M, group 2 and floor 5 give
                                // 100000 + 2M + 5.
                                var virtualReader = 100000 + MIN_VIRTUAL_READER_NUMBER * konegroupMsg.GetParamAsInt32("_number") + floorId;

                                command1.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
                                  "keReader2Dop", "readerNumber", "dopId", "dopFloorId", "dopSourceSideId", "virtualReader", "floor", "autoSendRcgifFrame",
                                  readerNumber, dopId, dopFloorId, sourceSideId, virtualReader, floorId, rcgifFrame);
                            }
                        }
                    }
                }

                foreach (var reader in findAllReaders())
                {
                    if (reader.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_COP"
                        && settings.ContainsKey("MELSANIA_KONE_GROUP_COP"))
                    {
                        var copIntellectId = reader.Parameters.GetParam("_dop_cop_id");

                        var cop = settings["MELSANIA_KONE_GROUP_COP"].Find(d => d.SourceId == copIntellectId);
                        if (cop == null)
                            continue;

                        var readerNumber = reader.Parameters.GetParamAsInt32("_number");
                        var elevatorId = cop.GetParamAsInt32("_elevator_id");
                        var konegroupId = konegroupMsg.GetParamAsInt32("_number");

                        // COP readers are mapped to every floor of the group, with the same
                        // virtual reader numbering as the DOP rows.
                        foreach (var floorMsg in settings["MELSANIA_KONE_GROUP_FLOOR"])
                        {
                            var floorId = floorMsg.GetParamAsInt32("_floor_id");

                            var virtualReader = 100000 + MIN_VIRTUAL_READER_NUMBER * konegroupId + floorId;

                            command1.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, {7}, {8}, {9}, {10});\r\n",
                              "keReader2Cop", "readerNumber", "elevatorId", "groupId", "virtualReader", "floor",
                              readerNumber, elevatorId, konegroupId, virtualReader, floorId);
                        }

                    }
                }

                // Every reader typed as a DOP gets one row per call type, without checking that
                // its DOP exists in settings.
                foreach (var reader in findAllReaders())
                {
                    if (reader.Parameters.GetParam("_dop_cop_type") != "MELSANIA_KONE_GROUP_DOP")
                        continue;
                    var readerNumber = reader.Parameters.GetParamAsInt32("_number");
                    var konegroupId = konegroupMsg.GetParamAsInt32("_number");
                    foreach (var kct in settings["MELSANIA_KONE_GROUP_CT"])
                    {
                        var callTypeNumber = kct.GetParamAsInt32("_number");
                        // Call type virtual readers use the 200000 base instead of 100000, so they
                        // are numbered apart from the floor virtual readers.
                        var virtualReader = 200000 + MIN_VIRTUAL_READER_NUMBER * konegroupId + callTypeNumber;
                        var callTypeBypass = kct.GetParamAsInt32("_number_bypass");
                        command1.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                            "keReader2CallType", "readerNumber", "virtualReader", "callType", "callTypeBypass",
                            readerNumber, virtualReader, callTypeNumber, callTypeBypass);
                    }
                }

                // The batch is skipped when no reader produced a mapping row.
                if (!string.IsNullOrWhiteSpace(command1.CommandText))
                    command1.ExecuteNonQueryAndLog();
            }
        }
        #endregion
    }
}
