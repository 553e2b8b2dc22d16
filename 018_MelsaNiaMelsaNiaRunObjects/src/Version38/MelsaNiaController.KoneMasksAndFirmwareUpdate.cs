/*
 * Writes KONE elevator access masks into controller database tables, tells the controller to apply
 * them, and updates controller firmware. Each send method empties one mask table and loads the
 * group settings named by the controller's "_kone_group" parameter. It then calls the matching
 * write method for connection numbers 1 and 2 and, between or after those writes, sets
 * kdUpdateConf.extOpt to a step code and waits for the change. Write methods build one
 * multi-statement INSERT: a row for each listed floor found among the group's floor messages, then
 * zero rows for the other floors. Firmware update either uploads a pack over FTP or copies files
 * through a fresh database connection, then reports one combined result.
 */
#region using

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAREREX.Exceptions;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.ServerProtocol.data.TO.definedDataStructure;
using MelsaNia.MelsaNiaRun.Properties;

#endregion

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	#region Class MelsaNiaController    ========================================

	public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Holds the SQL text for one user: a delete, a person insert, and lists of card and
        /// access-level inserts.
        /// </summary>
        private class UserSql
        {
            internal UserSql()
            {
                // Both lists are created here, so callers can Add to them right away; their
                // setters are private, so the list instances stay the same for the object's life.
                InsertKdCards = new List<string>();
                InsertAxxPersonToAccessLevel = new List<string>();
            }

            internal string DeleteId { get; set; }
            internal string InsertAxxPerson { get; set; }
            internal List<string> InsertKdCards { get; private set; }
            internal List<string> InsertAxxPersonToAccessLevel { get; private set; }
        }

        private partial class TimezoneSql
        {
            internal TimezoneSql()
            {

            }

            /// <summary>
            /// Only settable number carried by this part of the partial class; other members may be
            /// declared elsewhere.
            /// </summary>
            internal int Number { get; set; }
        }

        /// <summary>
        /// Bundles the data for one access request: event id, reader, resolved user, card value and
        /// bytes, facility code, PIN reader number, a suspicious-behaviour flag and the second
        /// authentication factor.
        /// </summary>
        private class AccessRequestStruct
        {
            internal byte[] EventId;
            internal Reader Reader;
            internal UsersStorage.User User;
            internal Int32 Trial;
            internal UInt64 Card;
            internal byte[] CardBytes;
            internal UInt64 FacilityCode;
            internal byte PinReaderNumber;
            internal Boolean SuspeciousBehavior;
            internal SiteManager.SecondAuthFactor SecondAuthenticationFactor;

            internal AccessRequestStruct()
            {
                // Trial starts at zero for each new request.
                Trial = 0;
            }
        }

        /// <summary>
        /// Builds and runs the destination-panel global mask rows for one connection. The
        /// connection number picks which GLOB_DOP columns supply the four values: 1 reads c5 to c8,
        /// and 2 reads c1 to c4. Any other number returns false before the database is touched. It
        /// returns true even when no rows were written.
        /// </summary>
        private bool writeDopGlobalMask(Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string allowedDestinationFrontName, allowedDestinationRearName, allowedSourceFrontNane, allowedSourceRearName;
            switch (conn)
            {
                case 1:
                    allowedDestinationFrontName = "c5";
                    allowedDestinationRearName = "c6";
                    allowedSourceFrontNane = "c7";
                    allowedSourceRearName = "c8";
                    break;
                case 2:
                    allowedDestinationFrontName = "c1";
                    allowedDestinationRearName = "c2";
                    allowedSourceFrontNane = "c3";
                    allowedSourceRearName = "c4";
                    break;
                default:
                    return false;
            }
            string elementName = "GLOB_DOP";
            // The group message supplies both the GLOB_DOP element and, further down,
            // "_floor_count"; if the MELSANIA_KONE_GROUP key is absent, the dictionary lookup
            // throws.
            var msgGroup = koneGroup["MELSANIA_KONE_GROUP"][0];
            // Records floor numbers written by the first loop so the filler loop does not write
            // them again. A floor listed twice still gets two INSERTs, because the set only
            // affects the filler.
            HashSet<int> sentFloors = new HashSet<int>();
            // Number of GLOB_DOP entries. With zero, the first loop writes nothing and every floor
            // gets an all-zero row from the filler.
            int count = msgGroup.GetParamAsInt32(elementName, "id", "count");
            using (var cmd = _dbConnection.CreateCommand())
            {
                for (int i = 0; i < count; i++)
                {
                    // Entry i holds a floor's source id. It is matched against the SourceId of the
                    // group's floor messages; entries with no match are skipped and later receive
                    // a zero row.
                    string floorIntellectId = msgGroup.GetParam(elementName, "id", i);
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var msgFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                        if (msgFloor != null)
                        {
                            int floorId = msgFloor.GetParamAsInt32("_floor_id");
                            sentFloors.Add(floorId);
                            bool isFrontServed = msgFloor.GetParamAsBool("_front_side_served");
                            bool isRearServed = msgFloor.GetParamAsBool("_rear_side_served");
                            // A side that the floor does not serve is forced to 0 whatever the
                            // mask holds. Example with conn 1: front served, rear not, c5 = 7, c6
                            // = 3 gives allowedDestinationFront 7 and allowedDestinationRear 0.
                            int allowedDestinationFront = isFrontServed ? msgGroup.GetParamAsInt32(elementName, allowedDestinationFrontName, i) : 0;
                            int allowedDestinationRear = isRearServed ? msgGroup.GetParamAsInt32(elementName, allowedDestinationRearName, i) : 0;
                            int allowedSourceFront = isFrontServed ? msgGroup.GetParamAsInt32(elementName, allowedSourceFrontNane, i) : 0;
                            int allowedSourceRear = isRearServed ? msgGroup.GetParamAsInt32(elementName, allowedSourceRearName, i) : 0;
                            // Statements are appended to CommandText and separated by CRLF, so a
                            // single execute runs them all. The systemState column carries the
                            // connection number, which keeps conn 1 and conn 2 rows apart in the
                            // same table.
                            cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                                            "keDopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear", "allowedSourceFront", "allowedSourceRear",
                                                            conn, floorId, allowedDestinationFront, allowedDestinationRear, allowedSourceFront, allowedSourceRear);
                        }
                    }
                }

                // Floor count comes from the group message again rather than from msgGroup, but
                // both read element 0 of the same list.
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                // Fills floors 1 through floorCount-1 that were not written above. Example:
                // _floor_count 5 with listed floors 2 and 3 gives zero rows for floors 1 and 4.
                for (int floorId = 1; floorId < floorCount; floorId++)
                {
                    if (!sentFloors.Contains(floorId))
                    {
                        cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                                        "keDopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear", "allowedSourceFront", "allowedSourceRear",
                                                        conn, floorId, 0, 0, 0, 0);
                    }
                }

                // Nothing is executed when no statement was built, for example when no listed
                // floor matched and floorCount is 1 or less.
                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(cmd);                    
                }
            }
            return true;
        }

        /// <summary>
        /// Car-panel global mask counterpart with only two destination columns. Connection 1 reads
        /// c3 and c4 of GLOB_COP, connection 2 reads c1 and c2, and any other number returns false
        /// without writing.
        /// </summary>
        private bool writeCopGlobalMask(Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string allowedDestinationFrontName, allowedDestinationRearName;
            switch (conn)
            {
                case 1:
                    allowedDestinationFrontName = "c3";
                    allowedDestinationRearName = "c4";
                    break;
                case 2:
                    allowedDestinationFrontName = "c1";
                    allowedDestinationRearName = "c2";
                    break;
                default:
                    return false;
            }
            string elementName = "GLOB_COP";
            // Needs at least one MELSANIA_KONE_GROUP message. An empty list throws.
            var msgGroup = koneGroup["MELSANIA_KONE_GROUP"][0];
            HashSet<int> sentFloors = new HashSet<int>();
            int count = msgGroup.GetParamAsInt32(elementName, "id", "count");
            using (var cmd = _dbConnection.CreateCommand())
            {
                for (int i = 0; i < count; i++)
                {
                    string floorIntellectId = msgGroup.GetParam(elementName, "id", i);
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var msgFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                        if (msgFloor != null)
                        {
                            int floorId = msgFloor.GetParamAsInt32("_floor_id");
                            sentFloors.Add(floorId);
                            bool isFrontServed = msgFloor.GetParamAsBool("_front_side_served");
                            bool isRearServed = msgFloor.GetParamAsBool("_rear_side_served");
                            // Unserved sides become 0, as in the destination-panel version.
                            int allowedDestinationFront = isFrontServed ? msgGroup.GetParamAsInt32(elementName, allowedDestinationFrontName, i) : 0;
                            int allowedDestinationRear = isRearServed ? msgGroup.GetParamAsInt32(elementName, allowedDestinationRearName, i) : 0;
                            cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                                                            "keCopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear",
                                                            conn, floorId, allowedDestinationFront, allowedDestinationRear);
                        }
                    }
                }

                // Zero rows cover floors 1 to floorCount-1 that had no listed entry, so each floor
                // in that range ends up with a row for this connection.
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int floorId = 1; floorId < floorCount; floorId++)
                {
                    if (!sentFloors.Contains(floorId))
                    {
                        cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                                                        "keCopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear",
                                                        conn, floorId, 0, 0);
                    }
                }

                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(cmd);                    
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the specific mask for one destination panel and one connection. When "_use_mask"
        /// is false it returns true and writes nothing for that panel. Floor entries are read from
        /// the panel's own FLOOR element, not from the group message. Each row is keyed by the
        /// panel's terminal id and the number of the floor where the panel stands.
        /// </summary>
        private bool writeDopSpecMasks(Msg dopSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            if (!dopSettings.GetParamAsBool("_use_mask"))
            {
                return true;
            }
            string allowedDestinationFrontName, allowedDestinationRearName;
            switch (conn)
            {
                case 1:
                    allowedDestinationFrontName = "c3";
                    allowedDestinationRearName = "c4";
                    break;
                case 2:
                    allowedDestinationFrontName = "c1";
                    allowedDestinationRearName = "c2";
                    break;
                default:
                    return false;
            }
            string elementName = "FLOOR";
            int terminalId = dopSettings.GetParamAsInt32("_terminal_id");

            string dopFloorIntellectId = dopSettings.GetParam("_floor_id");
            // The panel's own floor must resolve to a floor message. If the floor list is missing
            // or the panel's floor is not found, the method returns false with nothing written.
            if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
            {
                return false;
            }
            var dopMsgFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == dopFloorIntellectId);
            if (dopMsgFloor == null)
            {
                return false;
            }
            int dopFloorId = dopMsgFloor.GetParamAsInt32("_floor_id");
            int count = dopSettings.GetParamAsInt32(elementName, "id", "count");
            HashSet<int> sentFloors = new HashSet<int>();

            using (var cmd = _dbConnection.CreateCommand())
            {
                for (int i = 0; i < count; i++)
                {
                    string floorIntellectId = dopSettings.GetParam(elementName, "id", i);
                    // This check cannot fail here, because the method already returned when the
                    // floor list key was missing.
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var msgFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                        if (msgFloor != null)
                        {
                            int floorId = msgFloor.GetParamAsInt32("_floor_id");
                            sentFloors.Add(floorId);
                            bool isFrontServed = msgFloor.GetParamAsBool("_front_side_served");
                            bool isRearServed = msgFloor.GetParamAsBool("_rear_side_served");
                            // Mask values come from the panel settings message; unserved sides are
                            // still forced to 0.
                            int allowedDestinationFront = isFrontServed ? dopSettings.GetParamAsInt32(elementName, allowedDestinationFrontName, i) : 0;
                            int allowedDestinationRear = isRearServed ? dopSettings.GetParamAsInt32(elementName, allowedDestinationRearName, i) : 0;
                            cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                                            "keDopSpecificAccessMask", "systemState", "dopId", "dopFloorId", "floor", "allowedDestinationFront", "allowedDestinationRear",
                                                            conn, terminalId, dopFloorId, floorId, allowedDestinationFront, allowedDestinationRear);
                        }
                    }
                }

                // Needs the MELSANIA_KONE_GROUP list as well as the floor list; the filler rows
                // carry the same terminal id and panel floor as the listed rows.
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int floorId = 1; floorId < floorCount; floorId++)
                {
                    if (!sentFloors.Contains(floorId))
                    {
                        cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                                        "keDopSpecificAccessMask", "systemState", "dopId", "dopFloorId", "floor", "allowedDestinationFront", "allowedDestinationRear",
                                                        conn, terminalId, dopFloorId, floorId, 0, 0);
                    }
                }

                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(cmd);                    
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the specific mask for one car panel and one connection. A false "_use_mask"
        /// returns true with nothing written. Rows are keyed by the panel's "_elevator_id" and the
        /// group's "_number", so two groups can share elevator ids without their rows colliding.
        /// </summary>
        private bool writeCopSpecMask(Msg copSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            if (!copSettings.GetParamAsBool("_use_mask"))
            {
                return true;
            }
            string allowedDestinationFrontName, allowedDestinationRearName;
            switch (conn)
            {
                case 1:
                    allowedDestinationFrontName = "c3";
                    allowedDestinationRearName = "c4";
                    break;
                case 2:
                    allowedDestinationFrontName = "c1";
                    allowedDestinationRearName = "c2";
                    break;
                default:
                    return false;
            }
			// Indexing element 0 throws when the group list is missing or empty.
			var koneGroupMsg = koneGroup["MELSANIA_KONE_GROUP"][0];
			int elevatorId = copSettings.GetParamAsInt32("_elevator_id");
			int elevatorGroupId = koneGroupMsg.GetParamAsInt32("_number");
			string elementName = "FLOOR";
            int count = copSettings.GetParamAsInt32(elementName, "id", "count");
            HashSet<int> sentFloors = new HashSet<int>();

            using (var cmd = _dbConnection.CreateCommand())
            {
                for (int i = 0; i < count; i++)
                {
                    string floorIntellectId = copSettings.GetParam(elementName, "id", i);
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var msgFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                        if (msgFloor != null)
                        {
                            int floorId = msgFloor.GetParamAsInt32("_floor_id");
                            sentFloors.Add(floorId);
                            bool isFrontServed = msgFloor.GetParamAsBool("_front_side_served");
                            bool isRearServed = msgFloor.GetParamAsBool("_rear_side_served");
                            // Served-side gating matches the other writers: an unserved side
                            // stores 0.
                            int allowedDestinationFront = isFrontServed ? copSettings.GetParamAsInt32(elementName, allowedDestinationFrontName, i) : 0;
                            int allowedDestinationRear = isRearServed ? copSettings.GetParamAsInt32(elementName, allowedDestinationRearName, i) : 0;
                            cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                                            "keCopSpecificAccessMask", "systemState", "elevatorId", "elevatorGroupId", "floor", "allowedDestinationFront", "allowedDestinationRear",
                                                            conn, elevatorId, elevatorGroupId, floorId, allowedDestinationFront, allowedDestinationRear);
                        }
                    }
                }

                // Filler rows reuse the same elevator and group ids, with zero masks for floors 1
                // to floorCount-1 not written above.
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int floorId = 1; floorId < floorCount; floorId++)
                {
                    if (!sentFloors.Contains(floorId))
                    {
                        cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                                        "keCopSpecificAccessMask", "systemState", "elevatorId", "elevatorGroupId", "floor", "allowedDestinationFront", "allowedDestinationRear",
                                                        conn, elevatorId, elevatorGroupId, floorId, 0, 0);
                    }
                }

                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(cmd);                    
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the destination-panel mask for one call type. The column mapping is reversed
        /// compared with the other specific writers: connection 1 reads c1 and c2, connection 2
        /// reads c3 and c4. It returns false if the parent panel, its floor or the call type cannot
        /// be found. These lookups index MELSANIA_KONE_GROUP_DOP, MELSANIA_KONE_GROUP_FLOOR and
        /// MELSANIA_KONE_GROUP_CT directly, so an absent key throws instead of returning false.
        /// </summary>
        private bool writeDopCtMask(Msg dopCtSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string allowedDestinationFrontName, allowedDestinationRearName;
            switch (conn)
            {
                case 1:
                    allowedDestinationFrontName = "c1";
                    allowedDestinationRearName = "c2";
                    break;
                case 2:
                    allowedDestinationFrontName = "c3";
                    allowedDestinationRearName = "c4";
                    break;
                default:
                    return false;
            }
            // The call-type settings point to their panel through "parent_id", which is matched
            // against the SourceId of the panel messages.
            var dopIntellectId = dopCtSettings.GetParam("parent_id");
            var dopMsg = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
            if (dopMsg == null)
            {
                return false;
            }
            string elementName = "FLOOR";
            int count = dopCtSettings.GetParamAsInt32(elementName, "id", "count");
            HashSet<int> sentFloors = new HashSet<int>();
            // Terminal id, panel floor and call type are kept as strings and passed to the command
            // as named parameters, not formatted into the text.
            string terminalId = dopMsg.GetParam("_terminal_id");
            var dopFloorIntellectId = dopMsg.GetParam("_floor_id");
            var dopMsgFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
            if (dopMsgFloor == null)
            {
                return false;
            }
            string dopFloorId = dopMsgFloor.GetParam("_floor_id");
            // "_call_type" holds the source id of a call-type message, and that message's
            // "_number" is the value stored.
            var ctIntellectId = dopCtSettings.GetParam("_call_type");
            var ctMsg = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct => ct.SourceId == ctIntellectId);
            if (ctMsg == null)
            {
                return false;
            }
            string callType = ctMsg.GetParam("_number");
            using (var cmd = _dbConnection.CreateCommand())
            {
                // Each parameter is bound once. Every INSERT in the batch names @dopId,
                // @dopFloorId and @callType, so all rows share those three values, while
                // connection, floor and masks are formatted into the text.
                cmd.Parameters.AddWithValue("@dopId", terminalId);
                cmd.Parameters.AddWithValue("@dopFloorId", dopFloorId);
                cmd.Parameters.AddWithValue("@callType", callType);
                for (int i = 0; i < count; i++)
                {
                    string floorIntellectId = dopCtSettings.GetParam(elementName, "id", i);
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var msgFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                        if (msgFloor != null)
                        {
                            int floorId = msgFloor.GetParamAsInt32("_floor_id");
                            sentFloors.Add(floorId);
                            // Unlike the other writers, there is no served-side check here: both
                            // mask values are stored as read, even for a side the floor does not
                            // serve.
                            int allowedDestinationFront = dopCtSettings.GetParamAsInt32(elementName, allowedDestinationFrontName, i);
                            int allowedDestinationRear = dopCtSettings.GetParamAsInt32(elementName, allowedDestinationRearName, i);
                            cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
                                                            "keDopSpecificAccessMaskWithCallTypes", "systemState", "dopId", "dopFloorId", "floor", "callType", "allowedDestinationFront", "allowedDestinationRear",
                                                            conn, "@dopId", "@dopFloorId", floorId, "@callType", allowedDestinationFront, allowedDestinationRear);
                        }
                    }
                }

                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int floorId = 1; floorId < floorCount; floorId++)
                {
                    if (!sentFloors.Contains(floorId))
                    {
                        // Filler rows name the same parameters, so they also carry this panel's
                        // terminal id, floor and call type.
                        cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
                                                        "keDopSpecificAccessMaskWithCallTypes", "systemState", "dopId", "dopFloorId", "floor", "callType", "allowedDestinationFront", "allowedDestinationRear",
                                                        conn, "@dopId", "@dopFloorId", floorId, "@callType", 0, 0);
                    }
                }

                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(cmd);                    
                }
            }
            return true;
        }

        /// <summary>
        /// Sends the destination-panel global mask in a fixed order: empty the table, load the
        /// group, write connection 1, signal 2101 and wait, write connection 2, signal 2102 and
        /// wait. The table is emptied only once, so connection 1 rows stay when connection 2 rows
        /// are added. The react argument is not read.
        /// </summary>
        private bool sendDopGlobalMask(Msg react)
        {
            string intellectId;
            Dictionary<string, List<Msg>> koneGroup;

            using (var cmd = _dbConnection.CreateCommand())
            {
                // The delete runs before any check. An early false return leaves the table empty,
                // or holding only connection 1 rows if the failure comes after the first write.
                cmd.CommandText = string.Format("DELETE FROM {0}", "keDopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            // The group is identified by the controller parameter "_kone_group"; an empty or null
            // id returns false.
            intellectId = _dataHolder.Params.Value.GetParam("_kone_group");
            
            if (string.IsNullOrEmpty(intellectId))
            {
                return false;
            }
            // A null settings result returns false before any rows are written.
            koneGroup = Storage.Inst.GetKoneGroupSettings(intellectId);
            if (koneGroup == null)
            {
                return false;
            }
            if (!writeDopGlobalMask(koneGroup, 1))
            {
                return false;
            }
            // The controller is signalled only after the connection 1 rows are in the table. Any
            // result other than Success is logged and stops the sequence, so connection 2 is never
            // written.
            UpdateAndWaitResult busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2101, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }

            if (!writeDopGlobalMask(koneGroup, 2))
            {
                return false;
            }
            // The second code is sent only after the connection 2 rows exist, and its result
            // decides the method's outcome.
            busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2102, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same sequence as the destination-panel global mask, but for car panels, with step codes
        /// 2105 and 2106 and the keCopGlobalAccessMask table.
        /// </summary>
        private bool sendCopGlobalMask(Msg react)
        {
            string intellectId;
            Dictionary<string, List<Msg>> koneGroup;

            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("DELETE FROM {0}", "keCopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            intellectId = _dataHolder.Params.Value.GetParam("_kone_group");
            
            if (string.IsNullOrEmpty(intellectId))
            {
                return false;
            }
            koneGroup = Storage.Inst.GetKoneGroupSettings(intellectId);
            if (koneGroup == null)
            {
                return false;
            }
            if (!writeCopGlobalMask(koneGroup, 1))
            {
                return false;
            }
            // Failure here leaves connection 1 rows in the table and skips the connection 2 write.
            UpdateAndWaitResult busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2105, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }

            if (!writeCopGlobalMask(koneGroup, 2))
            {
                return false;
            }
            busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2106, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes both connections for every destination panel first, then signals 2103 and waits,
        /// then 2104 and waits. The writers' return values are ignored: a panel with no mask, or
        /// with an unresolved floor, adds no rows, and the loop goes on.
        /// </summary>
        private bool sendDopSpecMask()
        {
            string intellectId;
            Dictionary<string, List<Msg>> koneGroup;

            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("DELETE FROM {0}", "keDopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            intellectId = _dataHolder.Params.Value.GetParam("_kone_group");

            if (string.IsNullOrEmpty(intellectId))
            {
                return false;
            }
            koneGroup = Storage.Inst.GetKoneGroupSettings(intellectId);
            if (koneGroup == null)
            {
                return false;
            }
            // Requires a MELSANIA_KONE_GROUP_DOP list in the group settings. If the key is
            // absent, the lookup throws.
            foreach (var dopSettings in koneGroup["MELSANIA_KONE_GROUP_DOP"])
            {
                writeDopSpecMasks(dopSettings, koneGroup, 1);
                writeDopSpecMasks(dopSettings, koneGroup, 2);
            }
            // Signals come only after all panels and both connections are written. The second
            // signal is sent only if the first one succeeded.
            UpdateAndWaitResult busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2103, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }

            busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2104, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as the destination-panel specific mask, but for car panels. It iterates
        /// MELSANIA_KONE_GROUP_COP, and that key must be present.
        /// </summary>
        private bool sendCopSpecMask()
        {
            string intellectId;
            Dictionary<string, List<Msg>> koneGroup;

            // The table is emptied before any check, as in the other send methods.
            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("DELETE FROM {0}", "keCopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            intellectId = _dataHolder.Params.Value.GetParam("_kone_group");

            if (string.IsNullOrEmpty(intellectId))
            {
                return false;
            }
            koneGroup = Storage.Inst.GetKoneGroupSettings(intellectId);
            if (koneGroup == null)
            {
                return false;
            }
            // Every car panel writes connection 1 then connection 2 rows; their return values are
            // not checked.
            foreach (var copSettings in koneGroup["MELSANIA_KONE_GROUP_COP"])
            {
                writeCopSpecMask(copSettings, koneGroup, 1);
                writeCopSpecMask(copSettings, koneGroup, 2);
            }
            // Step codes 2107 and 2108 are signalled in order after all rows exist; the first
            // failure logs and returns false.
            UpdateAndWaitResult busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2107, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }

            busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2108, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clear methods touch no table. Each one only sets its step code on kdUpdateConf.extOpt
        /// and waits, logging and returning false on any result other than Success.
        /// </summary>
        private bool clearDopGlobalMask(Msg react)
        {
            UpdateAndWaitResult busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2111, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }

            return true;
        }

        private bool clearCopGlobalMask(Msg react)
        {
            // Car-panel global clear uses its own step code; apart from that, the flow is
            // identical to the destination-panel clear.
            UpdateAndWaitResult busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2113, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the controller to drop its elevator connections for a time taken from the group
        /// settings. Unlike the send methods, the group is looked up by react.SourceId rather than
        /// by the controller's "_kone_group" parameter.
        /// </summary>
        private bool disconnectWithEvriDors(Msg react)
        {
            var koneGroup = Storage.Inst.GetKoneGroupSettings(react.SourceId);
            if (koneGroup == null)
            {
                return false;
            }

            // "_time_of_reconnection" is read as a byte from the first group message and passed to
            // the packet together with 1.
            var timeOfReconnection = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsByte("_time_of_reconnection");
            var result = executeCommand(new Version34.Packets.DisconnectWithControllersPacket(1, timeOfReconnection), 3, _dataHolder.IsAllLogLevel);
            // A null command result closes all connections and generates link-lost before
            // returning false.
            if (result == null)
            {
                safeCloseAllConnectionsAndGenerateLinkLost(true, null);
                return false;
            }

            return true;
        }

        private bool clearDopSpecMask()
        {
            // Clears the destination-panel specific mask by sending its step code only; the
            // keDopSpecificAccessMask rows are left in place.
            UpdateAndWaitResult busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2112, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }

            return true;
        }

        private bool clearCopSpecMask()
        {
            // Clears the car-panel specific mask with its own step code; like the other clear
            // methods, it writes nothing to the database.
            UpdateAndWaitResult busySign = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2114, APPLY_TIMEOUT);
            if (busySign != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", busySign);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the first character of "_devFwVersion" when it is '1' or '2', and "" otherwise.
        /// Example: "2.05" gives "2", while "3.1" or an empty version gives "". The result is used
        /// as a prefix of the PIC hex file name.
        /// </summary>
        internal string GetPicVersion()
        {
            // Missing controller parameters log a warning and yield "", which makes the hex name
            // plain "PICfw.hex".
            if (_dataHolder.Params.Value == null)
            {
                Program.Log.Warn("Missing controller parameters!");
                return "";
            }

            var version = _dataHolder.Params.Value.GetParam("_devFwVersion");
            if (version.Length == 0)
            {
                Program.Log.Warn("Missing version of PIC in controller parameters!");
                return "";
            }

            var versionFirstChar = version[0];
            if (versionFirstChar == '1' || versionFirstChar == '2')
            {
                return versionFirstChar.ToString();
            }

            return "";
        }

        /// <summary>
        /// Chooses the update path by which pack file exists in the directory given by the react
        /// "path" parameter. With "update_auto.tar.cpt" it uploads the pack. With
        /// "update_4reboot.tar.cpt" it uploads and then restarts fully. Otherwise it copies files
        /// through a database connection. The outcome is reported once at the end with the
        /// installed names, e.g. "(kdApp, 2PICfw.hex)".
        /// </summary>
        private void updateFirmware(Msg react)
        {
            // The disconnection delay and the start event both come before any file work, so they
            // also apply when the update later fails.
            delayDissconnection(120);
            var addInfo = new List<string>();
            _dataHolder.SendCmdStartEvent(react, null);
            bool result;
            var path = react.GetParam("path");
            if (File.Exists(Path.Combine(path, "update_auto.tar.cpt")))
            {
                // After a successful upload, the info message goes out, connections are closed
                // with link-lost, and the method waits 240000 for the update. A failed upload
                // skips all of that and goes straight to the final result.
                result = updateFirmwareInternalByOnePack(react, addInfo, "update_auto.tar.cpt");

                if (result)
                {
                    _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);

                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
                    _dataHolder.WaitingForUpdate(240000);

                }
            }
            else if (File.Exists(Path.Combine(path, "update_4reboot.tar.cpt")))
            {
                result = updateFirmwareInternalByOnePack(react, addInfo, "update_4reboot.tar.cpt");

                if (result)
                {
                    // The upload result is replaced by the restart result, so the reported outcome
                    // is that of the RESTART_FULL request; the info message, close and wait run
                    // whatever the restart returned.
                    result = handleRestartReact(new Msg(react.SourceType, react.SourceId, "RESTART_FULL"));
                    _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);

                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
                    _dataHolder.WaitingForUpdate(240000);

                }
            }
            else
            {
                // Connections are closed first, so the copy path runs over the database connection
                // opened next.
                safeCloseAllConnectionsAndGenerateLinkLost(false, Resources.ByUpdater);

                if (connectDb())
                {
                    _dataHolder.SendInfoMessage(Resources.DBConnectedUpdating);
                }
                else
                {
                    // When the database cannot be reached, the failure is reported, the SSH tunnel
                    // is closed, and the method returns before the final result line.
                    _dataHolder.SendCommandResult(react, false, failReason: Resources.ConnectionFaild);
                    safeCloseSSHTunnel();
                    return;
                }

                // The copy is attempted only after connectDb succeeded.
                result = updateFirmwareInternal(react, addInfo);
                // The tunnel is closed whatever the copy result is.
                safeCloseSSHTunnel();
            }
			// Result text is addInfo joined with ", " in parentheses; it is "()" when nothing was
			// added.
			_dataHolder.SendCommandResult(react, result, $"({string.Join(", ", addInfo)})");
        }

        /// <summary>
        /// Copies kdApp, then the PIC hex file, through the database connection and waits for each
        /// to install. A null result counts as neither success nor failure: the file is not added
        /// to addInfo and the next step still runs. A false result returns false at once, so a
        /// failed kdApp stops the PIC copy.
        /// </summary>
        private bool updateFirmwareInternal(Msg react, List<string> addInfo)
        {
            var path = react.GetParam("path");

            bool? result;
			result = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, path, "kdApp", 1);
            if (result != null)
            {
                if (result.Value)
                {
                    addInfo.Add("kdApp");
                }
                else return false;
            }

            // The name carries the PIC version prefix, e.g. "1PICfw.hex"; when the version is
            // unknown, it is "PICfw.hex".
            var picName = GetPicVersion() + "PICfw.hex";
			result = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, path, picName, 5);
            if (result != null)
            {
                if (result.Value)
                {
                    addInfo.Add(picName);
                }
                else return false;
            }

            return true;
        }

		/// <summary>
		/// Uploads one update pack over FTP to the controller's "_ip", with empty credentials. It
		/// removes "PICfw.hex" on the server and uploads the version-prefixed hex file; neither
		/// result is checked.
		/// </summary>
		private bool updateFirmwareInternalByOnePack(Msg react, List<string> addInfo, string packFileName)
        {
            string path = react.GetParam("path");
            var BaseFtpUtilsObj = BaseFtpUtils.Create(_dataHolder.Params.Value.GetParam("_ip"), false, string.Empty, string.Empty);
            BaseFtpUtilsObj.DeleteFileOnFtpServer("PICfw.hex");
            BaseFtpUtilsObj.CopyFileToFtp(GetPicVersion() + "PICfw.hex", path);

            // The checksum file is uploaded only when it exists locally; if it exists but fails to
            // upload, the method returns false before the pack is sent.
            if (File.Exists(Path.Combine(path, "checksum.md5")))
                if (!BaseFtpUtilsObj.CopyFileToFtp("checksum.md5", path))
                    return false;

            if (!BaseFtpUtilsObj.CopyFileToFtp(packFileName, path))
                return false;

            // Only after the pack upload succeeds is its name recorded and rights synchronization
            // after reconnection disabled.
            addInfo.Add(packFileName);
            DisableRightsSynchronizationAfterConnection(true);
            return true;
        }		
		
	}
	#endregion
}
