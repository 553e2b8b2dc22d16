/*
 * Mirrors controller configuration into the controller's MySQL database through two independent
 * jobs. The access-level sync reads the stored level ids and the hash codes they were written
 * with. It deletes levels that are gone from SprParser's parsed levels, rewrites those whose hash
 * changed, inserts new ones, and keeps the fixed always and never levels. The KONE job wipes every
 * KONE table and, when a KONE group is configured, refills them: controller rows first, then
 * global and per-panel floor masks for system states 1 and 2, then reader-to-DOP, reader-to-COP
 * and reader-to-call-type mappings with computed virtual reader numbers. Each mask writer fills
 * floor numbers the settings leave out, 1 to _floor_count minus 1, with zero masks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Configuration;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.ControllersUtils;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.XmlSettings;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Utils;
using CCTV.DomainObjects.OrbitaCCTV;
using DRAREREX.EntityBinding;
using MelsaNia.MelsaNiaRun.Objects.TelemetryUtils;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    public partial class MelsaNiaController : IVersionSpecific
    {
		/// <summary>
		/// Brings the axxAccessLevel table in line with SprParser's access levels while writing as
		/// little as possible, using each stored hash code to tell whether a level changed. The
		/// fixed levels are pulled out of oldLevelIds first, so the delete pass cannot reach them.
		/// Delete, update and insert then run on three disjoint id sets.
		/// </summary>
		private void dbSyncLevelIds()
		{
			// When this parameter is set, the whole sync is skipped, including recreation of a
			// missing always or never level.
			if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
            {
                return;
            }

			delayDissconnection(0);

			// Keys are level ids already in the table; values are the hash codes those levels were
			// written with, compared below against freshly computed ones.
			Dictionary<int, int> oldLevelIds = dbReadIds("axxAccessLevel");

			// Removing the always and never ids from oldLevelIds keeps them out of the delete set
			// below, whatever the parsed levels contain. If either id is missing from the table,
			// that level is inserted instead.
			if (oldLevelIds.ContainsKey(ALWAYS_NUMBER))
			{
				oldLevelIds.Remove(ALWAYS_NUMBER);
			}
			else
			{
				insertEverywhereLevel();
			}

			if (oldLevelIds.ContainsKey(NEVER_NUMBER))
			{
				oldLevelIds.Remove(NEVER_NUMBER);
			} 
			else 
			{
				insertNowhereLevel();
			}

            // ToDictionary copies the levels into a new dictionary, so the set arithmetic below
            // works on a fixed snapshot. The update and insert steps still read SprParser's live
            // collection.
            Dictionary<int, Level> newLevels = SprParser.Get().IntellectLevels.ToDictionary(entry => entry.Key, entry => entry.Value);
			
			HashSet<int> newLevelIds = new HashSet<int>(newLevels.Select(tz => tz.Key));
			
			// Example: stored ids {3, 4, 7} and parsed ids {4, 7, 9} give delete {3}, hash check
			// for {4, 7} and insert {9}.
			HashSet<int> oldLevelIdsToRemove = new HashSet<int>(oldLevelIds.Keys);
			oldLevelIdsToRemove.ExceptWith(newLevelIds);
			foreach (int oldLevelId in oldLevelIdsToRemove)
			{
				dbDeleteLevel(oldLevelId);	
			}
			
			// These ids exist on both sides; only their hash codes decide whether a write is
			// needed.
			HashSet<int> updatedLevelIds = new HashSet<int>(newLevelIds.Intersect(oldLevelIds.Keys));
			foreach (int updatedLevelId in updatedLevelIds)
			{
				int oldHashCode = oldLevelIds[updatedLevelId];
				int newHashCode;
                // When no hash code can be obtained for a level, it is logged and left as stored
                // rather than updated.
                if (!HashCodesCache.Get().GetHashCodeForLevel(newLevels[updatedLevelId], out newHashCode))
                {
                    Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}",
                                           updatedLevelId);
                    continue;
                }
				// Only a differing hash triggers a rewrite, so an unchanged level costs no
				// database write.
				if (oldHashCode != newHashCode)
				{
					// The level is read again by id from the live collection for the update, not
					// from the snapshot.
					dbUpdateLevel(SprParser.Get().IntellectLevels[updatedLevelId]);
					Program.Log.DebugFormat("Level {0} was updated", updatedLevelId);
				}
			}
			
			// After this, newLevelIds holds only ids absent from the table. TryGetValue skips any
			// level that has left the live collection since the snapshot was taken.
			newLevelIds.ExceptWith(oldLevelIds.Keys);
			foreach (int newLevelId in newLevelIds)
			{
                Level level;
                if (SprParser.Get().IntellectLevels.TryGetValue(newLevelId, out level))
                {
                    dbInsertLevel(level);
                }
			}
		}

        /// <summary>
        /// Rebuilds all KONE tables from the group named by the _kone_group parameter. The tables
        /// are cleared first and unconditionally, so with no group id, or an id storage has no
        /// settings for, they end up empty. Controller rows are written first, then masks, then the
        /// reader mappings.
        /// </summary>
        private void sendKoneCfg()
        {
            delayDissconnection(30);

            Program.Log.Info("Cleaning of KONE related tables started");
            // One command object is reused for every DELETE; only its text changes between
            // executions.
            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = String.Format("DELETE FROM {0}", "keReader2CallType");
				DbUtils.ExecuteNonQueryAndLog(cmd);

                cmd.CommandText = String.Format("DELETE FROM {0}", "keReader2Cop");
				DbUtils.ExecuteNonQueryAndLog(cmd);

                cmd.CommandText = String.Format("DELETE FROM {0}", "keReader2Dop");
				DbUtils.ExecuteNonQueryAndLog(cmd);

                cmd.CommandText = String.Format("DELETE FROM {0}", "keCopSpecificAccessMask");
				DbUtils.ExecuteNonQueryAndLog(cmd);

                cmd.CommandText = String.Format("DELETE FROM {0}", "keDopSpecificAccessMaskWithCallTypes");
				DbUtils.ExecuteNonQueryAndLog(cmd);

                cmd.CommandText = String.Format("DELETE FROM {0}", "keDopSpecificAccessMask");
				DbUtils.ExecuteNonQueryAndLog(cmd);

                cmd.CommandText = String.Format("DELETE FROM {0}", "keCopGlobalAccessMask");
				DbUtils.ExecuteNonQueryAndLog(cmd);
                
                cmd.CommandText = String.Format("DELETE FROM {0}", "keDopGlobalAccessMask");
				DbUtils.ExecuteNonQueryAndLog(cmd);

                cmd.CommandText = String.Format("DELETE FROM {0}", "keGroupControllers");
				DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            Program.Log.Info("Cleaning of KONE related tables finished");

            string koneGroupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");
            if (String.IsNullOrEmpty(koneGroupIntellectId))
            {
                return;
            }
            var koneGroup = Storage.Inst.GetKoneGroupSettings(koneGroupIntellectId);
            if (koneGroup == null)
            {
                return;
            }

            // Each controller row uses as its id the controller number derived from the
            // controller's source id.
            foreach (var ctrl in koneGroup["MELSANIA_KONE_GROUP_CONTROLLER"])
            {
                int ctrlNumber = getControllerNumber(ctrl.SourceId);
                string ip = ctrl.GetParam("_ip");
                string port = ctrl.GetParam("_port");
                string type = ctrl.GetParam("_type");
                string sendMasks;
                // The start-up send setting is taken from the controller only when the global
                // _send_masks switch is on and the controller type is "1"; every other controller
                // gets "0".
                if (_dataHolder.Params.Value.GetParamAsBool("_send_masks")
                    && type == "1")
                {
                    sendMasks = ctrl.GetParam("_what_send_on_start");
                }
                else
                {
                    sendMasks = "0";
                }

                using (var cmd = _dbConnection.CreateCommand())
                {
                    // The controller number is formatted into the SQL text as an integer, while
                    // ip, port, type and whatSendOnStart are bound as string parameters.
                    cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, @ip, @port, @type, @sendMasks)", 
                                        "keGroupControllers", "id", "ipAddress", "portTCP", "type", "whatSendOnStart",
                                        ctrlNumber);
                    cmd.Parameters.AddWithValue("@ip", ip);
                    cmd.Parameters.AddWithValue("@port", port);
                    cmd.Parameters.AddWithValue("@type", type);
                    cmd.Parameters.AddWithValue("@sendMasks", sendMasks);
					DbUtils.ExecuteNonQueryAndLog(cmd);
                }
            }

            // Only the first entry of MELSANIA_KONE_GROUP is used. Its _number and _floor_count
            // feed every mask and mapping below.
            var group = koneGroup["MELSANIA_KONE_GROUP"][0];

            // Both global tables get state 2 written before state 1, while the per-panel writers
            // below write state 1 first. Each writer returns false for a state other than 1 or 2
            // or for a missing reference, and that result is not checked here.
            writeDopGlobalMask(koneGroup, 2);
            writeDopGlobalMask(koneGroup, 1);
            writeCopGlobalMask(koneGroup, 2);
            writeCopGlobalMask(koneGroup, 1);
            
            // These loops index the DOP, COP and DOP_CT lists directly, so each key must exist in
            // the group. A DOP or COP with _use_mask off writes nothing but still counts as done.
            foreach (var dop in koneGroup["MELSANIA_KONE_GROUP_DOP"])
            {
                writeDopSpecMasks(dop, koneGroup, 1);
                writeDopSpecMasks(dop, koneGroup, 2);
            }

            foreach (var cop in koneGroup["MELSANIA_KONE_GROUP_COP"])
            {
                writeCopSpecMask(cop, koneGroup, 1);
                writeCopSpecMask(cop, koneGroup, 2);
            }
            
            foreach (var dopCt in koneGroup["MELSANIA_KONE_GROUP_DOP_CT"])
            {
                writeDopCtMask(dopCt, koneGroup, 1);
                writeDopCtMask(dopCt, koneGroup, 2);
            }
            
            // KONE GROUP 
            //    --> KONE GROUP DOP    *
            //         --> KONE GROUP FLOOR
            //         --> KONE GROUP CT    *
            //    --> KONE GROUP COP    *
            //         --> KONE GROUP FLOOR
            //    --> KONE GROUP FLOOR
            //    --> KONE GROUP CT    *            
            
            foreach (var reader in findAllReaders())
            {
                // parentNumber is the reader's own number, stored as readerNumber. Only readers
                // whose _dop_cop_type names the DOP list are mapped in this pass.
                int parentNumber = reader.Parameters.GetParamAsInt32("_number");

                // reader 2 DOP 
                if (reader.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_DOP" &&
                    koneGroup.ContainsKey("MELSANIA_KONE_GROUP_DOP"))
                {
                    String dopIntellectId = reader.Parameters.GetParam("_dop_cop_id");
                    var dopSettings = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
                    // A reader that points to a DOP id not found in the group is skipped without a
                    // log entry.
                    if (dopSettings != null)
                    {
                        int terminalId = dopSettings.GetParamAsInt32("_terminal_id");
                        int sourceSide = dopSettings.GetParamAsInt32("_source_floor_side");
                        String dopFloorIntellectId = dopSettings.GetParam("_floor_id");
                        int autoSendRcgifFrame = dopSettings.GetParamAsInt32("_autoSendRcgifFrame");

                        // Without the floor list, no keReader2Dop rows are written at all.
                        if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                        {
                            var dopFloorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
                            // continue skips the rest of this reader, so a DOP whose own floor is
                            // not in the floor list gets no mappings.
                            if (dopFloorSettings == null)
                            {
                                continue;
                            }

                            // The panel's own floor is identified by its _floor_id number, and
                            // that number is what the loop below excludes.
                            int dopFloorNumber = dopFloorSettings.GetParamAsInt32("_floor_id");

                            foreach (var floor in koneGroup["MELSANIA_KONE_GROUP_FLOOR"])
                            {
                                int floorNumber = floor.GetParamAsInt32("_floor_id");
                                // A DOP reader is mapped to every floor of the group except the
                                // one the panel stands on.
                                if (floorNumber != dopFloorNumber)
                                {
                                    // Floor virtual readers start at 100000 and are spaced by
                                    // MIN_VIRTUAL_READER_NUMBER per group number. For group 2 and
                                    // floor 5 the value is 100000 + 2 * MIN_VIRTUAL_READER_NUMBER
                                    // + 5. The COP pass uses the same formula, so a floor has one
                                    // virtual reader shared by DOP and COP readers.
                                    int virtualReader = 100000 + MIN_VIRTUAL_READER_NUMBER * group.GetParamAsInt32("_number") + floorNumber;
                                    using (var cmd = _dbConnection.CreateCommand())
                                    {
                                        cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14})",
                                            "keReader2Dop", "readerNumber", "dopId", "dopFloorId", "dopSourceSideId", "virtualReader", "floor", "autoSendRcgifFrame",
                                            parentNumber, terminalId, dopFloorNumber, sourceSide, virtualReader, floorNumber, autoSendRcgifFrame);
						                DbUtils.ExecuteNonQueryAndLog(cmd);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // reader 2 COP
            foreach (var reader in findAllReaders())
            {
                // reader 2 COP
                if (reader.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_COP" &&
                    koneGroup.ContainsKey("MELSANIA_KONE_GROUP_COP"))
                {
                    // COP readers are handled in a separate pass over findAllReaders, and a COP id
                    // not found in the group is skipped.
                    String copIntellectId = reader.Parameters.GetParam("_dop_cop_id");
                    var copSettings = koneGroup["MELSANIA_KONE_GROUP_COP"].Find(d => d.SourceId == copIntellectId);
                    if (copSettings != null)
                    {
                        int parentNumber = reader.Parameters.GetParamAsInt32("_number");
                        int elevator = copSettings.GetParamAsInt32("_elevator_id");
                        int elevatorGroup = group.GetParamAsInt32("_number");
                        // Unlike the DOP pass, no floor is excluded. The floor list is also
                        // indexed without a ContainsKey check, so it must be present whenever a
                        // COP reader matches.
                        foreach (var floor in koneGroup["MELSANIA_KONE_GROUP_FLOOR"])
                        {
                            int floorNumber = floor.GetParamAsInt32("_floor_id");
                            int virtualReader = 100000 + MIN_VIRTUAL_READER_NUMBER * elevatorGroup + floorNumber;
                            using (var cmd = _dbConnection.CreateCommand())
                            {
                                cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, {7}, {8}, {9}, {10})",
                                    "keReader2Cop", "readerNumber", "elevatorId", "groupId", "virtualReader", "floor",
                                    parentNumber, elevator, elevatorGroup, virtualReader, floorNumber);
								DbUtils.ExecuteNonQueryAndLog(cmd);
                            }
                           
                        }
                    }
                }
            }

            // reader 2 CallType
            foreach (var reader in findAllReaders())
            {
                // Every DOP-type reader is mapped to every call type. Its DOP id is not checked
                // against the group, and the CT list is indexed directly, so that list must exist.
                if (reader.Parameters.GetParam("_dop_cop_type") == "MELSANIA_KONE_GROUP_DOP")
                {
                    int readerNumber = reader.Parameters.GetParamAsInt32("_number");
                    int groupNumber = group.GetParamAsInt32("_number");
                    foreach (var ct in koneGroup["MELSANIA_KONE_GROUP_CT"])
                    {
                        int callType = ct.GetParamAsInt32("_number");
                        // Call-type virtual readers use base 200000 with the same per-group
                        // spacing. Group 2 and call type 3 give 200000 + 2 *
                        // MIN_VIRTUAL_READER_NUMBER + 3.
                        int virtualReader = 200000 + MIN_VIRTUAL_READER_NUMBER * groupNumber + callType;
                        // Each call type also carries a bypass number, stored in the same row.
                        int callTypeBypass = ct.GetParamAsInt32("_number_bypass");
                        using (var cmd = _dbConnection.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                                "keReader2CallType", "readerNumber", "virtualReader", "callType", "callTypeBypass",
                                readerNumber, virtualReader, callType, callTypeBypass);
							DbUtils.ExecuteNonQueryAndLog(cmd);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Writes the group-wide DOP mask table for one system state, conn 1 or 2. Each row of the
        /// group's GLOB_DOP table names a floor by source id and carries four mask columns, whose
        /// names depend on the state. Any other state returns false and writes nothing.
        /// </summary>
        private bool writeDopGlobalMask(Dictionary<String, List<Msg>> koneGroup, int conn)
        {
            String fieldName1;
            String fieldName2;
            String fieldName3;
            String fieldName4;
            // State 1 reads columns c5 to c8 and state 2 reads c1 to c4, in the order destination
            // front, destination rear, source front, source rear.
            switch (conn)
            {
                case 1:
                    fieldName1 = "c5";
                    fieldName2 = "c6";
                    fieldName3 = "c7";
                    fieldName4 = "c8";
                    break;
                case 2:
                    fieldName1 = "c1";
                    fieldName2 = "c2";
                    fieldName3 = "c3";
                    fieldName4 = "c4";
                    break;
                default:
                    return false;
            }
            
            string globDopGroupName = "GLOB_DOP";
            var group = koneGroup["MELSANIA_KONE_GROUP"][0];
            HashSet<int> setOfSavedI = new HashSet<int>();
            // Serves as the row count of GLOB_DOP. For row i, the id column holds a floor source
            // id that is resolved through the floor list.
            int countOfFloorsInGroupGlobal = MsgUtils.GetParamAsInt32(group, globDopGroupName, "id", "count");
            for (int i = 0; i < countOfFloorsInGroupGlobal; i++)
            {
                string floorIntellectId = group.GetParam(globDopGroupName, "id", i);
                if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                {
                    var floorSettigs = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    // A row naming a floor not found in the list writes nothing.
                    if (floorSettigs != null)
                    {
                        int floorNumber = floorSettigs.GetParamAsInt32("_floor_id");
                        // Floor numbers written here are remembered so that the fill loop below
                        // adds no second row for them.
                        setOfSavedI.Add(floorNumber);

                        // A side the floor does not serve gets mask 0, whatever value is
                        // configured for it.
                        bool serveFrontSide = floorSettigs.GetParamAsBool("_front_side_served");
                        bool serveRearSide = floorSettigs.GetParamAsBool("_rear_side_served");

                        int maskAllowedDestinationFront = serveFrontSide ? MsgUtils.GetParamAsInt32(group, globDopGroupName, fieldName1, i) : 0;
                        int maskAllowedDestinationRear = serveRearSide ? MsgUtils.GetParamAsInt32(group, globDopGroupName, fieldName2, i) : 0;
                        int maskAllowedSourceFront = serveFrontSide ? MsgUtils.GetParamAsInt32(group, globDopGroupName, fieldName3, i) : 0;
                        int maskAllowedSourceRear = serveRearSide ? MsgUtils.GetParamAsInt32(group, globDopGroupName, fieldName4, i) : 0;

                        using (var cmd = _dbConnection.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                                "keDopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear", "allowedSourceFront", "allowedSourceRear",
                                conn, floorNumber, maskAllowedDestinationFront, maskAllowedDestinationRear, maskAllowedSourceFront, maskAllowedSourceRear);
							DbUtils.ExecuteNonQueryAndLog(cmd);
                        }
                    }
                }
            }
            int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
            // Fills gaps with all-zero masks for floor numbers 1 through _floor_count minus 1.
            // Example: _floor_count 5 with written floors {1, 3} adds zero rows for floors 2 and
            // 4.
            for (int i = 1; i < floorCount; i++)
            {
                if (!setOfSavedI.Contains(i))
                {
                    using (var cmd = _dbConnection.CreateCommand())
                    {
                        cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                            "keDopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear", "allowedSourceFront", "allowedSourceRear",
                            conn, i, 0, 0, 0, 0);
						DbUtils.ExecuteNonQueryAndLog(cmd);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same scheme as writeDopGlobalMask for the GLOB_COP table, but with destination
        /// masks only. State 1 reads c3 and c4, state 2 reads c1 and c2, and any other state
        /// returns false.
        /// </summary>
        private bool writeCopGlobalMask(Dictionary<String, List<Msg>> koneGroup, int conn)
        {
            String fieldName1;
            String fieldName2;
            switch (conn)
            {
                case 1:
                    fieldName1 = "c3";
                    fieldName2 = "c4";
                    break;
                case 2:
                    fieldName1 = "c1";
                    fieldName2 = "c2";
                    break;
                default:
                    return false;
            }
            string globCopGroupName = "GLOB_COP";
            var group = koneGroup["MELSANIA_KONE_GROUP"][0];
            HashSet<int> setOfSavedI = new HashSet<int>();
            int countOfFloorsInGroupGlobal = MsgUtils.GetParamAsInt32(group, globCopGroupName, "id", "count");
            for (int i = 0; i < countOfFloorsInGroupGlobal; i++)
            {
                string floorIntellectId = group.GetParam(globCopGroupName, "id", i);
                if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                {
                    var floorSettigs = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    if (floorSettigs != null)
                    {
                        int floorNumber = floorSettigs.GetParamAsInt32("_floor_id");
                        setOfSavedI.Add(floorNumber);

                        bool serveFrontSide = floorSettigs.GetParamAsBool("_front_side_served");
                        bool serveRearSide = floorSettigs.GetParamAsBool("_rear_side_served");

                        // As in the DOP writer, a side the floor does not serve gets mask 0.
                        int maskAllowedDestinationFront = serveFrontSide ? MsgUtils.GetParamAsInt32(group, globCopGroupName, fieldName1, i) : 0;
                        int maskAllowedDestinationRear = serveRearSide ? MsgUtils.GetParamAsInt32(group, globCopGroupName, fieldName2, i) : 0;

                        using (var cmd = _dbConnection.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                                "keCopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear",
                                conn, floorNumber, maskAllowedDestinationFront, maskAllowedDestinationRear);
							DbUtils.ExecuteNonQueryAndLog(cmd);
                        }
                    }
                }
            }
            int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
            // Zero rows are added for floors 1 to _floor_count minus 1 that no GLOB_COP row wrote.
            for (int i = 1; i < floorCount; i++)
            {
                if (!setOfSavedI.Contains(i))
                {
                    using (var cmd = _dbConnection.CreateCommand())
                    {
                        cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8})",
                            "keCopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear",
                            conn, i, 0, 0);
						DbUtils.ExecuteNonQueryAndLog(cmd);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the per-panel mask of one DOP for one system state, taken from the DOP's own
        /// FLOOR table. Rows are keyed by the DOP's terminal id and by the number of the floor it
        /// stands on. A DOP with _use_mask off writes nothing and returns true.
        /// </summary>
        private bool writeDopSpecMasks(Msg dopSettings, Dictionary<String, List<Msg>> koneGroup, int conn)
        {
            if (!dopSettings.GetParamAsBool("_use_mask"))
            {
                return true;
            }

            String fieldName2;
            String fieldName3;
            // State 1 reads c3 and c4 and state 2 reads c1 and c2, used as front and rear
            // destination masks.
            switch (conn)
            {
                case 1:
                    fieldName2 = "c3";
                    fieldName3 = "c4";
                    break;
                case 2:
                    fieldName2 = "c1";
                    fieldName3 = "c2";
                    break;
                default:
                    return false;
            }

            int dopTerminalId = dopSettings.GetParamAsInt32("_terminal_id");
            var group = koneGroup["MELSANIA_KONE_GROUP"][0];

            //Dop
            string dopFloorIntellectId = dopSettings.GetParam("_floor_id");
            // Every row needs dopFloorId, so a missing floor list or an unknown DOP floor returns
            // false before anything is written.
            if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
            {
                return false;
            }
            var dopFloorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
            if (dopFloorSettings == null)
            {
                return false;
            }

            int dopFloorNumber = dopFloorSettings.GetParamAsInt32("_floor_id");
            
            // MASK
            string floorGroupName = "FLOOR";

            int countOfFloorsInGroup = MsgUtils.GetParamAsInt32(dopSettings, floorGroupName, "id", "count");
            HashSet<int> setOfSavedI = new HashSet<int>();
            for (int i = 0; i < countOfFloorsInGroup; i++)
            {
                string floorIntellectId = dopSettings.GetParam(floorGroupName, "id", i);
                if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                {
                    var floorSettigs = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    if (floorSettigs != null)
                    {
                        int floorNumber = floorSettigs.GetParamAsInt32("_floor_id");
                        setOfSavedI.Add(floorNumber);

                        bool serveFrontSide = floorSettigs.GetParamAsBool("_front_side_served");
                        bool serveRearSide = floorSettigs.GetParamAsBool("_rear_side_served");

                        // A side the floor does not serve gets mask 0, as in the global writers.
                        int maskAllowedDestinationFront = serveFrontSide ? MsgUtils.GetParamAsInt32(dopSettings, floorGroupName, fieldName2, i) : 0;
                        int maskAllowedDestinationRear = serveRearSide ? MsgUtils.GetParamAsInt32(dopSettings, floorGroupName, fieldName3, i) : 0;

                        using (var cmd = _dbConnection.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                                "keDopSpecificAccessMask", "systemState", "dopId", "dopFloorId", "floor", "allowedDestinationFront", "allowedDestinationRear",
                                conn, dopTerminalId, dopFloorNumber, floorNumber, maskAllowedDestinationFront, maskAllowedDestinationRear);
							DbUtils.ExecuteNonQueryAndLog(cmd);
                        }
                    }
                }

            }
            int floorCount = group.GetParamAsInt32("_floor_count");
            // Zero rows for unlisted floors 1 to _floor_count minus 1 carry the same dopId and
            // dopFloorId as the configured rows.
            for (int i = 1; i < floorCount; i++)
            {
                if (!setOfSavedI.Contains(i))
                {
                    using (var cmd = _dbConnection.CreateCommand())
                    {
                        cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                            "keDopSpecificAccessMask", "systemState", "dopId", "dopFloorId", "floor", "allowedDestinationFront", "allowedDestinationRear",
                            conn, dopTerminalId, dopFloorNumber, i, 0, 0);
						DbUtils.ExecuteNonQueryAndLog(cmd);
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Writes the per-elevator COP mask for one system state, keyed by the COP's _elevator_id
        /// and the group's _number. Floors come from the COP's own FLOOR table, with the same
        /// column choice, served-side rule and zero-fill as writeDopSpecMasks. A COP with _use_mask
        /// off writes nothing and returns true.
        /// </summary>
        private bool writeCopSpecMask(Msg copSettings, Dictionary<String, List<Msg>> koneGroup, int conn)
        {
            if (!copSettings.GetParamAsBool("_use_mask"))
            {
                return true;
            }

            String fieldName2;
            String fieldName3;
            switch (conn)
            {
                case 1:
                    fieldName2 = "c3";
                    fieldName3 = "c4";
                    break;
                case 2:
                    fieldName2 = "c1";
                    fieldName3 = "c2";
                    break;
                default:
                    return false;
            }

            // MASK
            var group = koneGroup["MELSANIA_KONE_GROUP"][0];
            int copElevators = copSettings.GetParamAsInt32("_elevator_id");
            int copElevatorGroup = group.GetParamAsInt32("_number");
            string floorGroupName = "FLOOR";

            int countOfFloorsInGroup = MsgUtils.GetParamAsInt32(copSettings, floorGroupName, "id", "count");
            HashSet<int> setOfSavedI = new HashSet<int>();
            for (int i = 0; i < countOfFloorsInGroup; i++)
            {
                string floorIntellectId = copSettings.GetParam(floorGroupName, "id", i);
                if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                {
                    var floorSettigs = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    if (floorSettigs != null)
                    {
                        int floorNumber = floorSettigs.GetParamAsInt32("_floor_id");
                        setOfSavedI.Add(floorNumber);

                        bool serveFrontSide = floorSettigs.GetParamAsBool("_front_side_served");
                        bool serveRearSide = floorSettigs.GetParamAsBool("_rear_side_served");

                        int maskAllowedDestinationFront = serveFrontSide ? MsgUtils.GetParamAsInt32(copSettings, floorGroupName, fieldName2, i) : 0;
                        int maskAllowedDestinationRear = serveRearSide ? MsgUtils.GetParamAsInt32(copSettings, floorGroupName, fieldName3, i) : 0;

                        using (var cmd = _dbConnection.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                                "keCopSpecificAccessMask", "systemState", "elevatorId", "elevatorGroupId", "floor", "allowedDestinationFront", "allowedDestinationRear",
                                conn, copElevators, copElevatorGroup, floorNumber, maskAllowedDestinationFront, maskAllowedDestinationRear);
							DbUtils.ExecuteNonQueryAndLog(cmd);
                        }
                    }
                }
            }
            int floorCount = group.GetParamAsInt32("_floor_count");
            // Zero rows are added for floors 1 to _floor_count minus 1 not listed in the COP's
            // FLOOR table.
            for (int i = 1; i < floorCount; i++)
            {
                if (!setOfSavedI.Contains(i))
                {
                    using (var cmd = _dbConnection.CreateCommand())
                    {
                        cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})",
                            "keCopSpecificAccessMask", "systemState", "elevatorId", "elevatorGroupId", "floor", "allowedDestinationFront", "allowedDestinationRear",
                            conn, copElevators, copElevatorGroup, i, 0, 0);
						DbUtils.ExecuteNonQueryAndLog(cmd);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the call-type-specific mask of one DOP for one system state. The entry's
        /// parent_id names the DOP and _call_type names a call type. If either of them, or the
        /// DOP's own floor, cannot be found, the method returns false without writing.
        /// </summary>
        private bool writeDopCtMask(Msg dopCtSettings, Dictionary<String, List<Msg>> koneGroup, int conn)
        {

            String fieldName1;
            String fieldName2;
            // Here state 1 reads c1 and c2 and state 2 reads c3 and c4, the opposite of the DOP
            // and COP specific writers.
            switch (conn)
            {
                case 1:
                    fieldName1 = "c1";
                    fieldName2 = "c2";
                    break;
                case 2:
                    fieldName1 = "c3";
                    fieldName2 = "c4";
                    break;
                default:
                    return false;
            }

            // Dop
            string dopIntellectId = dopCtSettings.GetParam("parent_id");
            // The DOP, floor and CT lists are indexed without ContainsKey checks, so each must
            // exist in the group for this method to run.
            var dopSettigs = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
            if (dopSettigs == null)
            {
                return false;
            }

            // MASK
            string floorGroupName = "FLOOR";
            int countOfFloorsInGroup = MsgUtils.GetParamAsInt32(dopCtSettings, floorGroupName, "id", "count");
            HashSet<int> setOfSavedI = new HashSet<int>();
            // Terminal id, DOP floor number and call-type number are kept as strings and bound as
            // parameters on every insert.
            String dopTerminalId = dopSettigs.GetParam("_terminal_id");

            // FloorDop
            string dopFloorIntellectId = dopSettigs.GetParam("_floor_id");
            var dopFloorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
            if (dopFloorSettings == null)
            {
                return false;
            }
            String dopFloorNumber = dopFloorSettings.GetParam("_floor_id");

            // CallType
            string ctIntellectId = dopCtSettings.GetParam("_call_type");
            var ctSettings = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct => ct.SourceId == ctIntellectId);
            if (ctSettings == null)
            {
                return false;
            }
            String callTypeNumber = ctSettings.GetParam("_number");

            for (int i = 0; i < countOfFloorsInGroup; i++)
            {
                string floorIntellectId = dopCtSettings.GetParam(floorGroupName, "id", i);
                if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                {
                    var floorSettigs = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    if (floorSettigs != null)
                    {
                        int floorNumber = floorSettigs.GetParamAsInt32("_floor_id");
                        setOfSavedI.Add(floorNumber);

                        // Masks are taken as configured, without checking the floor's served
                        // sides, unlike the other writers.
                        int maskAllowedDestinationFront = MsgUtils.GetParamAsInt32(dopCtSettings, floorGroupName, fieldName1, i);
                        int maskAllowedDestinationRear = MsgUtils.GetParamAsInt32(dopCtSettings, floorGroupName, fieldName2, i);

                        using (var cmd = _dbConnection.CreateCommand())
                        {
                            cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, @dopId, @dopFloorId, {9}, @callType, {10}, {11})",
                                "keDopSpecificAccessMaskWithCallTypes", "systemState", "dopId", "dopFloorId", "floor", "callType", "allowedDestinationFront", "allowedDestinationRear",
                                conn, floorNumber, maskAllowedDestinationFront, maskAllowedDestinationRear);
                            cmd.Parameters.AddWithValue("@dopId", dopTerminalId);
                            cmd.Parameters.AddWithValue("@dopFloorId", dopFloorNumber);
                            cmd.Parameters.AddWithValue("@callType", callTypeNumber);
							DbUtils.ExecuteNonQueryAndLog(cmd);
                        }
                    }
                }

            }
            var group = koneGroup["MELSANIA_KONE_GROUP"][0];
            int floorCount = group.GetParamAsInt32("_floor_count");
            // Zero rows are added for floors 1 to _floor_count minus 1, reusing the same DOP,
            // floor and call-type parameters.
            for (int i = 1; i < floorCount; i++)
            {
                if (!setOfSavedI.Contains(i))
                {
                    using (var cmd = _dbConnection.CreateCommand())
                    {
                        cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, @dopId, @dopFloorId, {9}, @callType, {10}, {11})",
                            "keDopSpecificAccessMaskWithCallTypes", "systemState", "dopId", "dopFloorId", "floor", "callType", "allowedDestinationFront", "allowedDestinationRear",
                            conn, i, 0, 0);
                        cmd.Parameters.AddWithValue("@dopId", dopTerminalId);
                        cmd.Parameters.AddWithValue("@dopFloorId", dopFloorNumber);
                        cmd.Parameters.AddWithValue("@callType", callTypeNumber);
						DbUtils.ExecuteNonQueryAndLog(cmd);
                    }
                }
            }
            return true;
        }
    }
}
