/*
 * Synchronizes timezone, access level and person records in the controller's MySQL database with
 * the in-memory storage from SprParser, and rebuilds the KONE elevator tables from the configured
 * KONE group. Each sync method does the same steps. It reads the stored ids with their stored hash
 * values and keeps the reserved ALWAYS/NEVER entries out of the comparison, creating them when
 * they are missing. It then deletes ids that storage no longer has, updates ids whose
 * HashCodesCache hash differs, and inserts new ids. sendKoneCfg first empties every KONE table,
 * then writes group controllers, global and per-device access masks through the write*Mask
 * helpers, and last the reader bindings. Each batch is sent as one multi-statement command on
 * _dbConnection.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using DRAREREX.Objects.MMS.Psim;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Helpers;
using MelsaNia.MelsaNiaRun.ObjectModel;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version33;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MSC;
using System.Linq;
using System.Windows.Forms;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Turns a nullable DateTime into a quoted 'yyyy-MM-dd HH:mm:ss' literal for building SQL
        /// text. With no value it returns the bare word NULL, so callers must not add quotes of
        /// their own.
        /// </summary>
        private string dateTimeToString(DateTime? dt)
        {
            // Leaving NULL unquoted makes the column a real SQL null rather than the text "NULL".
            if (!dt.HasValue) return "NULL";
            // Every part is zero-padded and the year is padded to four digits; fractional seconds
            // are dropped.
            return string.Format("'{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}'",
                dt.Value.Year, dt.Value.Month, dt.Value.Day, dt.Value.Hour, dt.Value.Minute, dt.Value.Second);
        }

        /// <summary>
        /// Quotes only the time of day on a 24-hour clock, e.g. 9:05:07 becomes '09:05:07'; the
        /// date and fractional seconds are dropped.
        /// </summary>
        private string timeToString(DateTime dt)
        {
            return string.Format("'{0:00}:{1:00}:{2:00}'",
                dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// Makes axxTimezone match storage by comparing id sets. DB ids that are not in storage are
        /// deleted, ids present on both sides are rewritten only when the hashes differ, and
        /// storage-only ids are inserted.
        /// </summary>
        private void dbSyncTimezoneIds()
        {
            // Timezone sync is switched off by the same "_disable_level_sync" flag as access level
            // sync, so that one setting stops both.
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
                return;

            // reading timezone ids from the DB
            var dictDbTz = dbReadIds("axxTimezone");

            // deleting "ALWAYS (65534)" and "NEVER (65535)" timeone numbers
            if (dictDbTz.ContainsKey(ALWAYS_NUMBER))
                dictDbTz.Remove(ALWAYS_NUMBER);
            else
                this.insertAlwaysTimezone();
            // Each reserved entry is inserted only when it is absent, so repeated syncs do not
            // duplicate it. Once removed from dictDbTz, the reserved numbers can never land in the
            // delete set below.
            if (dictDbTz.ContainsKey(NEVER_NUMBER))
                dictDbTz.Remove(NEVER_NUMBER);
            else
                this.insertNeverTimezone();

            // get timezones from UsersStorage
            Dictionary<int, MelsaNia.MelsaNiaRun.UsersStorage.Timezone> storageTz =
                SprParser.Get().IntellectTimeZones.ToDictionary(entry => entry.Key, entry => entry.Value);

            // storageTz is a snapshot of storage, and tzNumbers holds its ids; tzNumbers is later
            // reused in place as the insert set.
            HashSet<int> tzNumbers = new HashSet<int>(storageTz.Select(tz => tz.Key));

            // calc ids to remove
            HashSet<int> tzIdsToRemove = new HashSet<int>(dictDbTz.Keys);
            // The delete set is DB ids minus storage ids. Example: DB {1, 2} and storage {2, 3}
            // give a delete set of {1}.
            tzIdsToRemove.ExceptWith(tzNumbers);

            // remove unneeded timezones
            foreach (int tzId in tzIdsToRemove)
            {
                // Deletes run before updates and inserts, so the table never holds both an old row
                // and a new row for a dropped id.
                this.dbDeleteTimezone(tzId);
            }

            // calc ids to update
            var tzIdsToUpdate = tzNumbers.Intersect(dictDbTz.Keys);

            // update ids if needed
            foreach (int tzId in tzIdsToUpdate)
            {
                // The value dbReadIds returned for this id is compared with the hash of the
                // storage object; equal values mean the row is left untouched.
                var dbTzHashCode = dictDbTz[tzId];

                int tzHashCode;
                // When no hash can be obtained, the id is logged and skipped, so its DB row is
                // neither rewritten nor deleted in this pass.
                if (!HashCodesCache.Get().GetHashCodeForTimezone(storageTz[tzId], out tzHashCode))
                {
                    Program.Log.WarnFormat("Operator removed timezone during synchronization. Timezone: {0}", tzId);
                    continue;
                }

                // update if needed
                if (dbTzHashCode != tzHashCode)
                {
                    // The row is rewritten from the live IntellectTimeZones dictionary, not from
                    // the storageTz snapshot.
                    this.dbUpdateTimezone(SprParser.Get().IntellectTimeZones[tzId]);
                    Program.Log.DebugFormat("Timezone {0} was updated", tzId);
                }
            }

            // define timezones to insert
            var tzIdsToInsert = tzNumbers;
            // tzIdsToInsert is the same HashSet object as tzNumbers, so this ExceptWith changes it
            // in place. It must stay after the update loop, because tzIdsToUpdate is a deferred
            // Intersect that reads tzNumbers only when it is enumerated. Example: storage {2, 3}
            // and DB {2} leave {3} to insert.
            tzIdsToInsert.ExceptWith(dictDbTz.Keys);

            // insert timezones from storage
            foreach (int tzId in tzIdsToInsert)
            {
                MelsaNia.MelsaNiaRun.UsersStorage.Timezone cyrovexTimezone;
                // The lookup goes to live storage, so an id that disappeared after the snapshot is
                // skipped instead of throwing.
                if (SprParser.Get().IntellectTimeZones.TryGetValue(tzId, out cyrovexTimezone))
                    this.dbInsertTimezone(cyrovexTimezone);
            }
        }

        /// <summary>
        /// Same algorithm as the timezone sync, applied to axxAccessLevel. The reserved levels are
        /// created through insertEverywhereLevel and insertNowhereLevel.
        /// </summary>
        private void dbSyncLevelIds()
        {
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
                return;

            // reading level ids from the DB
            var dictDbLevels = dbReadIds("axxAccessLevel");

            // deleting "ALWAYS (65534)" and "NEVER (65535)" level numbers
            if (dictDbLevels.ContainsKey(ALWAYS_NUMBER))
                dictDbLevels.Remove(ALWAYS_NUMBER);
            else
                this.insertEverywhereLevel();
            // As with timezones, the reserved level numbers are taken out before the comparison,
            // so they are never deleted, and each is inserted only when missing.
            if (dictDbLevels.ContainsKey(NEVER_NUMBER))
                dictDbLevels.Remove(NEVER_NUMBER);
            else
                this.insertNowhereLevel();

            // get levels from UsersStorage
            Dictionary<int, MelsaNia.MelsaNiaRun.UsersStorage.Level> storageLevels =
                SprParser.Get().IntellectLevels.ToDictionary(entry => entry.Key, entry => entry.Value);

            // levelNumbers comes from a snapshot of IntellectLevels and is later mutated to become
            // the insert set.
            HashSet<int> levelNumbers = new HashSet<int>(storageLevels.Select(tz => tz.Key));

            // calc ids to remove
            HashSet<int> levelIdsToRemove = new HashSet<int>(dictDbLevels.Keys);
            // Example: DB levels {4, 5} and storage {5, 6} give a delete set of {4}, an update
            // check for {5} and an insert of {6}.
            levelIdsToRemove.ExceptWith(levelNumbers);

            // remove unneeded levels
            foreach (int tzId in levelIdsToRemove)
            {
                this.dbDeleteLevel(tzId);
            }

            // calc ids to update
            var tzIdsToUpdate = levelNumbers.Intersect(dictDbLevels.Keys);

            // update ids if needed
            foreach (int levelId in tzIdsToUpdate)
            {
                // The stored hash is compared with the cached hash of the storage level to decide
                // whether to rewrite the row.
                var dbTzHashCode = dictDbLevels[levelId];

                int levelHashCode;
                // A level with no cached hash is logged and left unchanged in the DB.
                if (!HashCodesCache.Get().GetHashCodeForLevel(storageLevels[levelId], out levelHashCode))
                {
                    Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", levelId);
                    continue;
                }

                // update if needed
                if (dbTzHashCode != levelHashCode)
                {
                    // The update reads from the live IntellectLevels dictionary rather than the
                    // storageLevels snapshot.
                    this.dbUpdateLevel(SprParser.Get().IntellectLevels[levelId]);
                    Program.Log.DebugFormat("Level {0} was updated", levelId);
                }
            }

            // define levels to insert
            var tzIdsToInsert = levelNumbers;
            // This must come after the update loop: tzIdsToUpdate is a deferred Intersect over
            // levelNumbers, and this call removes the shared ids from that same set.
            tzIdsToInsert.ExceptWith(dictDbLevels.Keys);

            // insert levels from storage
            foreach (int levelid in tzIdsToInsert)
            {
                MelsaNia.MelsaNiaRun.UsersStorage.Level cyrovexLevel;
                // TryGetValue skips levels removed from storage since the snapshot.
                if (SprParser.Get().IntellectLevels.TryGetValue(levelid, out cyrovexLevel))
                    this.dbInsertLevel(cyrovexLevel);
            }
        }

        /// <summary>
        /// Syncs axxPerson with IntellectUsers and is gated by its own "_disable_user_sync" flag.
        /// User keys are strings: Convert.ToInt32 turns them into ints so they can be compared with
        /// the DB ids, and it throws FormatException on a non-numeric key. There are no reserved
        /// persons.
        /// </summary>
        private void dbSyncUserIds()
        {
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_user_sync"))
                return;

            // This uses a timeout of 0, whereas sendKoneCfg passes RESTART_CONTROLLER_TIMEOUT to
            // the same method.
            this.delayDissconnection(0, true);

            // reading user ids from the DB
            var dictDbUsers = dbReadIds("axxPerson");

            // get users from UsersStorage
            HashSet<int> userNumbers = new HashSet<int>(SprParser.Get().IntellectUsers.Select(user => Convert.ToInt32(user.Key)));

            // calc ids to remove
            HashSet<int> userIdsToRemove = new HashSet<int>(dictDbUsers.Keys);
            // The delete set is DB person ids minus storage user ids.
            userIdsToRemove.ExceptWith(userNumbers);

            // remove unneeded users
            foreach (int userId in userIdsToRemove)
            {
                // Person ids are converted back to strings for the delete call and for the
                // IntellectUsers lookups below.
                this.dbDeletePersonById(userId.ToString());
            }

            // calc ids to update
            var userIdsToUpdate = userNumbers.Intersect(dictDbUsers.Keys);

            // update ids if needed
            foreach (int userId in userIdsToUpdate)
            {
                // dbUserHashCode is the stored value for this person and is compared with the
                // cached user hash.
                var dbUserHashCode = dictDbUsers[userId];

                int levelHashCode;
                User user;
                // The user is fetched from live storage by string key. A missing user and a
                // missing hash both lead to the same warning and skip, and the row is left as it
                // is.
                if (!SprParser.Get().IntellectUsers.TryGetValue(userId.ToString(), out user) ||
                    !HashCodesCache.Get().GetHashCodeForUser(user, out levelHashCode))
                {
                    Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", userId);
                    continue;
                }

                // update if needed
                if (dbUserHashCode != levelHashCode)
                {
                    // The person row is rewritten only when the hashes differ.
                    this.dbUpdatePerson(user);
                    Program.Log.DebugFormat("User {0} was updated", userId);
                }
            }

            // define users to insert
            var tzIdsToInsert = userNumbers;
            // This reuses and mutates userNumbers. It must run after the deferred userIdsToUpdate
            // has been enumerated.
            tzIdsToInsert.ExceptWith(dictDbUsers.Keys);

            // insert users from storage
            foreach (int userId in tzIdsToInsert)
            {
                User cyrovexUser;
                // Users removed from storage after the id set was built are skipped.
                if (SprParser.Get().IntellectUsers.TryGetValue(userId.ToString(), out cyrovexUser))
                    this.dbInsertPerson(cyrovexUser);
            }
        }

        /// <summary>
        /// Rebuilds all KONE tables from scratch on every call: wipe, group controllers, global
        /// masks, per-device masks, then reader bindings. Each stage runs as its own command, so a
        /// failure part-way leaves the tables only partly filled.
        /// </summary>
        private void sendKoneCfg()
        {
            // Called with RESTART_CONTROLLER_TIMEOUT before the tables are wiped.
            this.delayDissconnection(RESTART_CONTROLLER_TIMEOUT, true);

            Program.Log.Info("Cleaning of KONE related tables started");
            // clear all kone table before insert new ones
            using (var cmd = this._dbConnection.CreateCommand())
            {
                // All nine tables are cleared in one multi-statement command. The link tables and
                // specific masks come first, then the global masks and group controllers. Every
                // later insert therefore starts from empty tables, and no duplicate-key check is
                // needed.
                cmd.CommandText = string.Format("DELETE FROM {0};\r\n",
                    "keReader2CallType");
                cmd.CommandText += string.Format("DELETE FROM {0};\r\n",
                    "keReader2Cop");
                cmd.CommandText += string.Format("DELETE FROM {0};\r\n",
                    "keReader2Dop");
                cmd.CommandText += string.Format("DELETE FROM {0};\r\n",
                    "keCopSpecificAccessMask");
                cmd.CommandText += string.Format("DELETE FROM {0};\r\n",
                    "keDopSpecificAccessMaskWithCallTypes");
                cmd.CommandText += string.Format("DELETE FROM {0};\r\n",
                    "keDopSpecificAccessMask");
                cmd.CommandText += string.Format("DELETE FROM {0};\r\n",
                    "keCopGlobalAccessMask");
                cmd.CommandText += string.Format("DELETE FROM {0};\r\n",
                    "keDopGlobalAccessMask");
                cmd.CommandText += string.Format("DELETE FROM {0};",
                    "keGroupControllers");
                cmd.ExecuteNonQueryAndLog();
            }
            Program.Log.Info("Cleaning of KONE related tables finished");

            // With no "_kone_group" configured, or no settings found for it, the method returns
            // right after the wipe and leaves every KONE table empty.
            string koneGroupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroupIntellectId))
                return;

            var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGroupIntellectId);
            if (koneGroup == null)
                return;

            // insert group controllers
            using (var cmd = this._dbConnection.CreateCommand())
            {
                // paramIndex gives each controller its own parameter names (@ip0, @port0, @ip1,
                // …), because all the INSERTs share one command and one parameter collection.
                int paramIndex = 0;
                foreach (var groupController in koneGroup["MELSANIA_KONE_GROUP_CONTROLLER"])
                {
                    // The id is put into the SQL text as an integer, while ip, port, type and
                    // masks are bound as parameters.
                    int id = getControllerNumber(groupController.SourceId);
                    string ip = groupController.GetParam("_ip");
                    string port = groupController.GetParam("_port");
                    string type = groupController.GetParam("_type");
                    // whatSendOnStart takes the controller's "_what_send_on_start" only when
                    // "_send_masks" is on and the controller type is "1"; otherwise it is "0".
                    // Example: a type "2" controller stores "0" even with "_send_masks" on.
                    string masks = (_dataHolder.Params.Value.GetParamAsBool("_send_masks") &&
                                    type == "1")
                        ? groupController.GetParam("_what_send_on_start")
                        : "0";
                    cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, @ip{7}, @port{7}, @type{7}, @masks{7});\r\n",
                        "keGroupControllers",
                        "id", "ipAddress",
                        "portTCP", "type", "whatSendOnStart",
                        id, paramIndex);
                    cmd.Parameters.AddWithValue("@ip" + paramIndex, ip);
                    cmd.Parameters.AddWithValue("@port" + paramIndex, port);
                    cmd.Parameters.AddWithValue("@type" + paramIndex, type);
                    cmd.Parameters.AddWithValue("@masks" + paramIndex, masks);
                    paramIndex++;
                }
                // With no controllers the command text stays empty and nothing is sent.
                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                    cmd.ExecuteNonQueryAndLog();
            }

            // insert group params
            var group = koneGroup["MELSANIA_KONE_GROUP"][0];

            // FLOOR masks
            writeDopGlobalMask(koneGroup, 2);
            // Only the first MELSANIA_KONE_GROUP entry is used as group. Global DOP masks are
            // written for system state 2 and then 1. Each writer builds and runs its own command,
            // and the bool results are ignored here.
            writeDopGlobalMask(koneGroup, 1);

            // Global COP masks follow the same order, state 2 and then state 1.
            writeCopGlobalMask(koneGroup, 2);
            writeCopGlobalMask(koneGroup, 1);

            // Per-device masks are written for state 1 and then 2 for every DOP, then every COP,
            // then every DOP call-type entry. writeDopSpecMasks writes nothing for a DOP whose
            // "_use_mask" is off.
            foreach (var child in koneGroup["MELSANIA_KONE_GROUP_DOP"])
            {
                writeDopSpecMasks(child, koneGroup, 1);
                writeDopSpecMasks(child, koneGroup, 2);
            }
            foreach (var child in koneGroup["MELSANIA_KONE_GROUP_COP"])
            {
                writeCopSpecMask(child, koneGroup, 1);
                writeCopSpecMask(child, koneGroup, 2);
            }
            foreach (var child in koneGroup["MELSANIA_KONE_GROUP_DOP_CT"])
            {
                writeDopCtMask(child, koneGroup, 1);
                writeDopCtMask(child, koneGroup, 2);
            }

            // process readers
            using (var cmd = this._dbConnection.CreateCommand())
            {
                //  write reader to dop bonding
                foreach (var reader in this.findAllReaders())
                {
                    // The first pass binds DOP readers to virtual per-floor readers in
                    // keReader2Dop.
                    int readerNumber = reader.Parameters.GetParamAsInt32("_number");
                    // A reader matches when its "_dop_cop_type" names the DOP list and the group
                    // has DOPs. Its DOP is the entry whose SourceId equals "_dop_cop_id". A reader
                    // with no matching DOP produces no rows.
                    if (reader.Parameters.GetParam("_dop_cop_type") ==
                        "MELSANIA_KONE_GROUP_DOP"
                        && koneGroup.ContainsKey("MELSANIA_KONE_GROUP_DOP"))
                    {
                        var dopIntellectId = reader.Parameters.GetParam("_dop_cop_id");
                        var dop =
                            koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(
                                (d) => (d.SourceId == dopIntellectId));
                        if (dop != null)
                        {
                            // Terminal id, source floor side and the auto-send flag are copied
                            // unchanged into every row for this reader.
                            int terminalId = dop.GetParamAsInt32("_terminal_id");
                            int dopSourceFloorSide = dop.GetParamAsInt32("_source_floor_side");
                            int autoSendRcgifFrame = dop.GetParamAsInt32("_autoSendRcgifFrame");
                            var dopFloorIntellectId = dop.GetParam("_floor_id");
                            if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                            {
                                var floor =
                                    koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(
                                        (f) => (f.SourceId == dopFloorIntellectId));
                                // If the DOP's floor is not in the floor list, continue moves on
                                // to the next reader, so this reader gets no DOP rows.
                                if (floor == null)
                                    continue;
                                int dopFloorNumber = floor.GetParamAsInt32("_floor_id");
                                // One row is written for each floor of the group except the DOP's
                                // own floor. Example: floors 1, 2 and 3 with the DOP on floor 2
                                // give rows for floors 1 and 3.
                                foreach (var floor2 in koneGroup["MELSANIA_KONE_GROUP_FLOOR"])
                                {
                                    int floor2Number = floor2.GetParamAsInt32("_floor_id");
                                    if (floor2Number != dopFloorNumber)
                                    {
                                        // The virtual reader is 100000 + MIN_VIRTUAL_READER_NUMBER
                                        // × group "_number" + target floor number. Example: group
                                        // 1 and floor 3 give 100003 + MIN_VIRTUAL_READER_NUMBER.
                                        // The COP pass uses the same formula, so both passes map
                                        // one floor to the same virtual reader.
                                        int virtualReaderNumber = 100000 + MIN_VIRTUAL_READER_NUMBER *
                                                                  group.GetParamAsInt32(
                                                                      "_number") +
                                                                  floor2Number;
                                        cmd.CommandText +=
                                            string.Format(
                                                "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
                                                "keReader2Dop",
                                                "readerNumber",
                                                "dopId",
                                                "dopFloorId",
                                                "dopSourceSideId",
                                                "virtualReader",
                                                "floor",
                                                "autoSendRcgifFrame",
                                                readerNumber, terminalId, dopFloorNumber, dopSourceFloorSide,
                                                virtualReaderNumber, floor2Number, autoSendRcgifFrame);
                                    }
                                }
                            }
                        }
                    }
                }

                // write reader to cop bonding
                foreach (var reader in this.findAllReaders())
                {
                    // The second pass binds COP readers to keReader2Cop. The COP is looked up by
                    // SourceId in the same way as the DOP.
                    if (reader.Parameters.GetParam("_dop_cop_type") ==
                        "MELSANIA_KONE_GROUP_COP"
                        && koneGroup.ContainsKey("MELSANIA_KONE_GROUP_COP"))
                    {
                        var copIntellectId = reader.Parameters.GetParam("_dop_cop_id");
                        var cop =
                            koneGroup["MELSANIA_KONE_GROUP_COP"].Find(
                                (d) => (d.SourceId == copIntellectId));
                        if (cop != null)
                        {
                            int readerNumber = reader.Parameters.GetParamAsInt32("_number");
                            int elevatorId = cop.GetParamAsInt32("_elevator_id");
                            int groupId = group.GetParamAsInt32("_number");
                            // Unlike the DOP pass, every floor gets a row here, because there is
                            // no own floor to leave out.
                            foreach (var floor2 in koneGroup["MELSANIA_KONE_GROUP_FLOOR"])
                            {
                                int floor2Id = floor2.GetParamAsInt32("_floor_id");
                                int virtualReaderNumber = 100000 + MIN_VIRTUAL_READER_NUMBER * groupId +
                                                          floor2Id;
                                cmd.CommandText +=
                                    string.Format(
                                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, {7}, {8}, {9}, {10});\r\n",
                                        "keReader2Cop",
                                        "readerNumber",
                                        "elevatorId",
                                        "groupId",
                                        "virtualReader",
                                        "floor",
                                        readerNumber, elevatorId, groupId, virtualReaderNumber,
                                        floor2Id);
                            }
                        }
                    }
                }

                // write reader to call type
                foreach (var reader in this.findAllReaders())
                {
                    // The third pass gives every DOP-type reader one keReader2CallType row per
                    // call type. No DOP lookup is done, so this also covers readers whose DOP is
                    // not in the group.
                    if (reader.Parameters.GetParam("_dop_cop_type") ==
                        "MELSANIA_KONE_GROUP_DOP")
                    {
                        int readerNumber = reader.Parameters.GetParamAsInt32("_number");
                        int groupId = group.GetParamAsInt32("_number");
                        foreach (var callType in koneGroup["MELSANIA_KONE_GROUP_CT"])
                        {
                            int callTypeId = callType.GetParamAsInt32("_number");
                            // Call-type virtual readers use base 200000: 200000 +
                            // MIN_VIRTUAL_READER_NUMBER × group number + call type number.
                            // Example: group 1 and call type 4 give 200004 +
                            // MIN_VIRTUAL_READER_NUMBER.
                            int virtualReaderNumber = 200000 + MIN_VIRTUAL_READER_NUMBER * groupId + callTypeId;
                            int callTypeBypassId = callType.GetParamAsInt32("_number_bypass");
                            cmd.CommandText +=
                                string.Format(
                                    "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                                    "keReader2CallType",
                                    "readerNumber",
                                    "virtualReader",
                                    "callType",
                                    "callTypeBypass",
                                    readerNumber, virtualReaderNumber, callTypeId, callTypeBypassId);
                        }
                    }
                }
                // All three passes append to the same command, which runs once, and only if any
                // row was added.
                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                    cmd.ExecuteNonQueryAndLog();
            }
        }

        /// <summary>
        /// Writes keDopGlobalAccessMask rows for one system state from the group's GLOB_DOP table.
        /// It writes one row per listed floor that it can resolve, and then zero rows for the
        /// remaining floors from 1 to "_floor_count" − 1.
        /// </summary>
        private bool writeDopGlobalMask(Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string fSide, rSide, fBp, rBp;
            // conn is both the systemState value and the choice of GLOB_DOP columns: state 1 reads
            // c5–c8 and state 2 reads c1–c4, in the order front destination, rear destination,
            // front source, rear source. Any other value writes nothing and returns false.
            switch (conn)
            {
                case 1:
                    fSide = "c5";
                    rSide = "c6";
                    fBp = "c7";
                    rBp = "c8";
                    break;
                case 2:
                    fSide = "c1";
                    rSide = "c2";
                    fBp = "c3";
                    rBp = "c4";
                    break;
                default:
                    return false;
            }

            string globDop = "GLOB_DOP";
            var group = koneGroup["MELSANIA_KONE_GROUP"][0];
            HashSet<int> floorsDefinedInDevices = new HashSet<int>();

            // count is the number of rows in the GLOB_DOP "id" column; a count of 0 skips straight
            // to the zero fill.
            int count = MsgUtils.GetParamAsInt32(group, globDop, "id",
                "count");

            using (var cmd = this._dbConnection.CreateCommand())
            {
                for (int index = 0; index < count; index++)
                {
                    // Each row's id is a floor source id and is resolved against the group's floor
                    // list. Rows whose floor is not found are skipped and are not counted as
                    // defined.
                    var floorIntellectId = group.GetParam(globDop, "id", index);
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var floor =
                            koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(
                                (f) => (f.SourceId == floorIntellectId));
                        if (floor != null)
                        {
                            int floorNumber = floor.GetParamAsInt32("_floor_id");
                            // Recording the floor number keeps the zero fill below from writing a
                            // second row for this floor.
                            floorsDefinedInDevices.Add(floorNumber);
                            
                            // A side that the floor does not serve gets 0 in both its destination
                            // and source columns, whatever the stored mask says.
                            bool fs = floor.GetParamAsBool("_front_side_served");
                            bool rs = floor.GetParamAsBool("_rear_side_served");

                            int dest1Access = fs ? MsgUtils.GetParamAsInt32(group, globDop, fSide, index) : 0;
                            int dest2Access = rs ? MsgUtils.GetParamAsInt32(group, globDop, rSide, index) : 0;
                            int source1Access = fs ? MsgUtils.GetParamAsInt32(group, globDop, fBp, index) : 0;
                            int source2Access = rs ? MsgUtils.GetParamAsInt32(group, globDop, rBp, index) : 0;

                            cmd.CommandText +=
                                string.Format(
                                    "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                    "keDopGlobalAccessMask",
                                    "systemState",
                                    "floor",
                                    "allowedDestinationFront",
                                    "allowedDestinationRear",
                                    "allowedSourceFront",
                                    "allowedSourceRear",
                                    conn, floorNumber, dest1Access, dest2Access, source1Access, source2Access);
                        }
                    }
                }

                // Zero fill: each floor number from 1 up to "_floor_count" − 1 that had no row
                // above gets an all-zero row. Example: a "_floor_count" of 5 with rows for floors
                // 1 and 3 adds zero rows for floors 2 and 4.
                int floorsCountInDevice = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int floorIndex = 1; floorIndex < floorsCountInDevice; floorIndex++)
                {
                    if (!floorsDefinedInDevices.Contains(floorIndex))
                    {
                        cmd.CommandText +=
                            string.Format(
                                "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                "keDopGlobalAccessMask",
                                "systemState",
                                "floor",
                                "allowedDestinationFront",
                                "allowedDestinationRear",
                                "allowedSourceFront",
                                "allowedSourceRear",
                                conn, floorIndex, 0, 0, 0, 0);
                    }
                }

                // If no rows were built, no command is sent.
                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                    cmd.ExecuteNonQueryAndLog();
            }

            // Returns true even when no rows were written; false only comes from an unsupported
            // conn.
            return true;
        }

        /// <summary>
        /// Same procedure as writeDopGlobalMask, applied to keCopGlobalAccessMask from the GLOB_COP
        /// table. It has only the front and rear destination columns and no source columns.
        /// </summary>
        private bool writeCopGlobalMask(Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string fSide, rSide;
            // State 1 reads GLOB_COP columns c3/c4 and state 2 reads c1/c2; any other conn writes
            // nothing and returns false.
            switch (conn)
            {
                case 1:
                    fSide = "c3";
                    rSide = "c4";
                    break;
                case 2:
                    fSide = "c1";
                    rSide = "c2";
                    break;
                default:
                    return false;
            }

            string globCop = "GLOB_COP";
            var group = koneGroup["MELSANIA_KONE_GROUP"][0];
            HashSet<int> floorsDefinedInDevices = new HashSet<int>();

            int count = MsgUtils.GetParamAsInt32(group, globCop, "id",
                "count");

            using (var cmd = this._dbConnection.CreateCommand())
            {
                for (int index = 0; index < count; index++)
                {
                    // Each GLOB_COP row names a floor by source id. Unresolved floors are skipped
                    // and then receive zero rows in the fill below if their number is under
                    // "_floor_count".
                    var floorIntellectId = group.GetParam(globCop, "id", index);
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var floor =
                            koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(
                                (f) => (f.SourceId == floorIntellectId));
                        if (floor != null)
                        {
                            int floorNumber = floor.GetParamAsInt32("_floor_id");
                            floorsDefinedInDevices.Add(floorNumber);
                            
                            bool fs = floor.GetParamAsBool("_front_side_served");
                            bool rs = floor.GetParamAsBool("_rear_side_served");

                            // An unserved side is written as 0, so the front and rear values
                            // depend on the floor flags as well as the mask.
                            int dest1Access = fs ? MsgUtils.GetParamAsInt32(group, globCop, fSide, index) : 0;
                            int dest2Access = rs ? MsgUtils.GetParamAsInt32(group, globCop, rSide, index) : 0;

                            cmd.CommandText +=
                                string.Format(
                                    "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                                    "keCopGlobalAccessMask",
                                    "systemState",
                                    "floor",
                                    "allowedDestinationFront",
                                    "allowedDestinationRear",
                                    conn, floorNumber, dest1Access, dest2Access);
                        }
                    }
                }

                // Floors 1 to "_floor_count" − 1 that were not written above get zero destination
                // masks for this state.
                int floorsCountInDevice = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int floorIndex = 1; floorIndex < floorsCountInDevice; floorIndex++)
                {
                    if (!floorsDefinedInDevices.Contains(floorIndex))
                    {
                        cmd.CommandText +=
                            string.Format(
                                "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                                "keCopGlobalAccessMask",
                                "systemState",
                                "floor",
                                "allowedDestinationFront",
                                "allowedDestinationRear",
                                conn, floorIndex, 0, 0);
                    }
                }

                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                    cmd.ExecuteNonQueryAndLog();
            }

            return true;
        }
        
        /// <summary>
        /// Writes keDopSpecificAccessMask rows for one DOP and one state from the DOP's own FLOOR
        /// table. It returns true without writing when the DOP has no specific mask. It returns
        /// false without writing when the floor list or the DOP's own floor cannot be found.
        /// </summary>
        private bool writeDopSpecMasks(Msg dopSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            // use global maks if don't need to use specific mask
            if (!dopSettings.GetParamAsBool("_use_mask"))
                return true;

            // State 1 reads FLOOR columns c3/c4 and state 2 reads c1/c2; any other conn returns
            // false.
            string fSide, rSide;
            switch (conn)
            {
                case 1:
                    fSide = "c3";
                    rSide = "c4";
                    break;
                case 2:
                    fSide = "c1";
                    rSide = "c2";
                    break;
                default:
                    return false;
            }

            // floor data
            string floorKey = "FLOOR";

            // get DOP number
            int dopNumber = dopSettings.GetParamAsInt32("_terminal_id");

            // get DOP floor intellect id
            var dopFloorIntellectId = dopSettings.GetParam("_floor_id");

            // Without a floor list the DOP's own floor number cannot be resolved, and that number
            // is part of every row.
            if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                return false;

            var dopFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => (f.SourceId == dopFloorIntellectId));

            // error if can't find floor
            if (dopFloor == null)
                return false;

            // get floor number from dop
            int dopFloorNumber = dopFloor.GetParamAsInt32("_floor_id");

            // possible floors count
            int count = MsgUtils.GetParamAsInt32(dopSettings, floorKey, "id",
                "count");

            // floorsDefinedInDevices is local to this DOP and state, so the zero fill is done
            // separately for each DOP.
            HashSet<int> floorsDefinedInDevices = new HashSet<int>();
            using (var cmd = this._dbConnection.CreateCommand())
            {
                // check all floors from mask
                for (int index = 0; index < count; ++index)
                {
                    // Each FLOOR row refers to a target floor by source id; rows whose floor is
                    // not found are skipped.
                    var floorIntellectId = dopSettings.GetParam(floorKey, "id", index);
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var floor =
                            koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(
                                (f) => (f.SourceId == floorIntellectId));
                        if (floor != null)
                        {
                            int floorNumber = floor.GetParamAsInt32("_floor_id");
                            floorsDefinedInDevices.Add(floorNumber);

                            bool fs = floor.GetParamAsBool("_front_side_served");
                            bool rs = floor.GetParamAsBool("_rear_side_served");

                            // Each row carries the DOP terminal id and the DOP's own floor next to
                            // the target floor, and an unserved side is written as 0.
                            int dest1Access = fs ? MsgUtils.GetParamAsInt32(dopSettings, floorKey, fSide, index) : 0;
                            int dest2Access = rs ? MsgUtils.GetParamAsInt32(dopSettings, floorKey, rSide, index) : 0;

                            cmd.CommandText +=
                                string.Format(
                                    "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                    "keDopSpecificAccessMask",
                                    "systemState",
                                    "dopId",
                                    "dopFloorId",
                                    "floor",
                                    "allowedDestinationFront",
                                    "allowedDestinationRear",
                                    conn, dopNumber, dopFloorNumber, floorNumber, dest1Access, dest2Access);
                        }
                    }
                }

                // send all other floor masks with zero bits
                int floorsCountInDevice = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                // Every target floor from 1 to "_floor_count" − 1 missing from the mask gets a
                // zero row for this DOP. Example: a count of 4 with floor 2 defined adds zero rows
                // for floors 1 and 3.
                for (int floorIndex = 1; floorIndex < floorsCountInDevice; floorIndex++)
                {
                    if (!floorsDefinedInDevices.Contains(floorIndex))
                    {
                        cmd.CommandText +=
                            string.Format(
                                "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                "keDopSpecificAccessMask",
                                "systemState",
                                "dopId",
                                "dopFloorId",
                                "floor",
                                "allowedDestinationFront",
                                "allowedDestinationRear",
                                conn, dopNumber, dopFloorNumber, floorIndex, 0, 0);
                    }
                }

                // Rows are sent only when at least one was built.
                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                    cmd.ExecuteNonQueryAndLog();
            }

            // true here means the DOP's rows were written for this state.
            return true;
        }
    }
}
