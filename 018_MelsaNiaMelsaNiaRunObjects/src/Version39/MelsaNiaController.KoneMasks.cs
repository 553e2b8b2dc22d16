/*
 * Rebuilds the KONE elevator tables in the local MySQL database from the group settings that
 * Storage returns for this controller's _kone_group parameter. sendKoneCfg clears all nine tables
 * it later fills. It then writes controller rows, global, per-DOP, per-COP and per-DOP-call-type
 * access masks through the write* helpers, and finally maps card readers to virtual reader
 * numbers. Each write* helper builds one multi-statement INSERT command for a single system state,
 * 1 or 2, stored in the systemState column, and gives floors missing from its table all-zero rows.
 * The send* methods empty one mask table, rewrite it in steps, and after each step call
 * updateFieldAndWaitUntilChanged on kdUpdateConf.extOpt with a distinct code, returning false at
 * the first failure.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Iec104;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.Iec104;
using MelsaNia.MelsaNiaRun.Objects.Iec104.Types;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.KONE.EventsCache;
using Log = log4net.ILog;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region KONE

        /// <summary>
        /// Full rebuild: the tables are emptied first so the inserts below never meet rows from an
        /// earlier run. If _kone_group is empty or Storage returns null, the method stops after
        /// cleaning and leaves every table empty. The list lookups such as
        /// MELSANIA_KONE_GROUP_CONTROLLER use the Dictionary indexer, which throws
        /// KeyNotFoundException when a key is absent, so the settings must contain those lists.
        /// </summary>
        private void sendKoneCfg()
        {
            delayDissconnection(RESTART_CONTROLLER_TIMEOUT, true);
            Program.Log.Info("Cleaning of KONE related tables started");
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                // All nine DELETE statements are joined into one command text, separated by \r\n,
                // and run in a single ExecuteNonQueryAndLog call.
                command.CommandText = String.Format("DELETE FROM {0};\r\n", "keReader2CallType");
                command.CommandText += String.Format("DELETE FROM {0};\r\n", "keReader2Cop");
                command.CommandText += String.Format("DELETE FROM {0};\r\n", "keReader2Dop");
                command.CommandText += String.Format("DELETE FROM {0};\r\n", "keCopSpecificAccessMask");
                command.CommandText += String.Format("DELETE FROM {0};\r\n", "keDopSpecificAccessMaskWithCallTypes");
                command.CommandText += String.Format("DELETE FROM {0};\r\n", "keDopSpecificAccessMask");
                command.CommandText += String.Format("DELETE FROM {0};\r\n", "keCopGlobalAccessMask");
                command.CommandText += String.Format("DELETE FROM {0};\r\n", "keDopGlobalAccessMask");
                command.CommandText += String.Format("DELETE FROM {0};", "keGroupControllers");
                DbUtils.ExecuteNonQueryAndLog(command);
            }
            Program.Log.Info("Cleaning of KONE related tables finished");

            string koneGroupSourceId = this._dataHolder.Params.Value.GetParam("_kone_group");
            if (String.IsNullOrEmpty(koneGroupSourceId)) return;

            // The result maps object type names such as MELSANIA_KONE_GROUP_DOP or
            // MELSANIA_KONE_GROUP_FLOOR to the list of Msg objects of that type; a null result
            // ends the method.
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupSourceId);
            if (koneGroupSettings == null) return;
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                // controllerIndex only numbers the SQL parameter names, so each row in the shared
                // command gets its own names; the second controller, for example, binds
                // @ipAddress1, @portTCP1, @type1 and @whatSendOnStart1. The id column takes
                // getControllerNumber's value inline instead.
                int controllerIndex = 0;
                foreach (Msg controller in koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"])
                {
                    int controllerNum = getControllerNumber(controller.SourceId);

                    string ipAddress = controller.GetParam("_ip");
                    string portTCP = controller.GetParam("_port");
                    string type = controller.GetParam("_type");

                    string whatSendOnStart;
                    // whatSendOnStart comes from the controller only when this controller's
                    // _send_masks flag is set and the group controller's _type is the string "1";
                    // every other case stores "0".
                    if (_dataHolder.Params.Value.GetParamAsBool("_send_masks") && type == "1")
                        whatSendOnStart = controller.GetParam("_what_send_on_start");
                    else
                        whatSendOnStart = "0";

                    command.CommandText += String.Format(
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, @ipAddress{7}, @portTCP{7}, @type{7}, @whatSendOnStart{7});\r\n", "keGroupControllers",
                        "id", "ipAddress", "portTCP", "type", "whatSendOnStart",
                        controllerNum, controllerIndex);
                    command.Parameters.AddWithValue("@ipAddress" + controllerIndex, ipAddress);
                    command.Parameters.AddWithValue("@portTCP" + controllerIndex, portTCP);
                    command.Parameters.AddWithValue("@type" + controllerIndex, type);
                    command.Parameters.AddWithValue("@whatSendOnStart" + controllerIndex, whatSendOnStart);
                    controllerIndex++;
                }
                // With no controllers the command text stays blank and no statement is sent.
                if (!String.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }

            // Index [0] throws if the MELSANIA_KONE_GROUP list is empty. Only the first group
            // object is used.
            Msg koneGroupParams = koneGroupSettings["MELSANIA_KONE_GROUP"][0];

            // Global masks are written for system state 2 and then 1. Each call runs its own
            // command, and both sets of rows stay in the table, told apart by the systemState
            // column.
            this.writeDopGlobalMask(koneGroupSettings, 2);
            this.writeDopGlobalMask(koneGroupSettings, 1);

            this.writeCopGlobalMask(koneGroupSettings, 2);
            this.writeCopGlobalMask(koneGroupSettings, 1);

            // Per-DOP and per-COP masks are written for state 1 then state 2. The helpers skip
            // objects whose _use_mask is false and return false for unmatched floors; these return
            // values are not checked here.
            foreach (Msg dopSpec in koneGroupSettings["MELSANIA_KONE_GROUP_DOP"])
            {
                this.writeDopSpecMasks(dopSpec, koneGroupSettings, 1);
                this.writeDopSpecMasks(dopSpec, koneGroupSettings, 2);
            }

            foreach (Msg copSpec in koneGroupSettings["MELSANIA_KONE_GROUP_COP"])
            {
                this.writeCopSpecMask(copSpec, koneGroupSettings, 1);
                this.writeCopSpecMask(copSpec, koneGroupSettings, 2);
            }

            // Each DOP call-type entry names its parent DOP through parent_id. An entry whose DOP,
            // DOP floor or call type cannot be found writes nothing.
            foreach (Msg dopCt in koneGroupSettings["MELSANIA_KONE_GROUP_DOP_CT"])
            {
                this.writeDopCtMask(dopCt, koneGroupSettings, 1);
                this.writeDopCtMask(dopCt, koneGroupSettings, 2);
            }

            // One command collects the reader mapping rows for DOP floors, COP floors and DOP call
            // types. Each of the three loops walks findAllReaders separately and picks readers by
            // their _dop_cop_type.
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                foreach (BaseChild item in this.findAllReaders())
                {
                    int readerNumber = item.Parameters.GetParamAsInt32("_number");

                    // A reader is linked to a DOP when its _dop_cop_id equals the DOP's SourceId.
                    // A reader with no matching DOP, or whose DOP floor is not among the group
                    // floors, is skipped without a row.
                    if (item.Parameters.GetParam("_dop_cop_type") != "MELSANIA_KONE_GROUP_DOP") continue;
                    if (!koneGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_DOP")) continue;

                    string dopIntellectId = item.Parameters.GetParam("_dop_cop_id");
                    Msg dopSettings = koneGroupSettings["MELSANIA_KONE_GROUP_DOP"].Find((d) => d.SourceId == dopIntellectId);

                    if (dopSettings == null) continue;

                    int terminalId = dopSettings.GetParamAsInt32("_terminal_id");
                    int sourceSide = dopSettings.GetParamAsInt32("_source_floor_side");
                    int autoSendRcgifFrame =
                        dopSettings.GetParamAsInt32("_autoSendRcgifFrame");

                    string dopFloorIntellectId = dopSettings.GetParam("_floor_id");

                    if (!koneGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;

                    Msg dopFloorSettings =
                        koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(
                            (f) => f.SourceId == dopFloorIntellectId);

                    if (dopFloorSettings == null) continue;

                    int floorId = dopFloorSettings.GetParamAsInt32("_floor_id");

                    // One keReader2Dop row is written for every group floor except the DOP's own
                    // floor. Example: floors with _floor_id 1 to 4 and a DOP on floor 2 give rows
                    // for floors 1, 3 and 4, each with virtualReader 100000 +
                    // MIN_VIRTUAL_READER_NUMBER * group _number + that floor.
                    foreach (var floorSetting in koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"])
                    {
                        int curFloorId = floorSetting.GetParamAsInt32("_floor_id");
                        if (curFloorId != floorId)
                        {
                            // The COP loop below uses the same formula, so a given group and floor
                            // map to the same virtual reader number in both tables. Numbers from
                            // different groups stay apart only while floor ids are below
                            // MIN_VIRTUAL_READER_NUMBER.
                            int virtualReaderNumber = 100000 + MIN_VIRTUAL_READER_NUMBER*koneGroupParams.GetParamAsInt32("_number") + curFloorId;

                            command.CommandText += String.Format(
                                "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
                                "keReader2Dop", "readerNumber", "dopId", "dopFloorId", "dopSourceSideId", "virtualReader", "floor",
                                "autoSendRcgifFrame", readerNumber, terminalId, floorId, sourceSide, virtualReaderNumber, curFloorId, autoSendRcgifFrame);
                        }
                    }
                }

                foreach (BaseChild item in this.findAllReaders())
                {
                    // Unlike the DOP loop, no floor is excluded here: a COP reader gets one
                    // keReader2Cop row per group floor, carrying the COP's _elevator_id and the
                    // group _number.
                    if (item.Parameters.GetParam("_dop_cop_type") != "MELSANIA_KONE_GROUP_COP") continue;

                    if (!koneGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_COP")) continue;

                    string copIntellectId = item.Parameters.GetParam("_dop_cop_id");
                    Msg copSettings = koneGroupSettings["MELSANIA_KONE_GROUP_COP"].Find((d) => d.SourceId == copIntellectId);
                    if (copSettings == null) continue;

                    int readerNumber = item.Parameters.GetParamAsInt32("_number");
                    int elevatorId = copSettings.GetParamAsInt32("_elevator_id");
                    int groupId = koneGroupParams.GetParamAsInt32("_number");

                    foreach (var floorSetting in koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"])
                    {
                        int floorId = floorSetting.GetParamAsInt32("_floor_id");

                        int virtualReaderNumber = 100000 + MIN_VIRTUAL_READER_NUMBER * groupId + floorId;

                        command.CommandText += String.Format(
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, {7}, {8}, {9}, {10});\r\n",
                            "keReader2Cop", "readerNumber", "elevatorId", "groupId", "virtualReader", "floor",
                            readerNumber, elevatorId, groupId, virtualReaderNumber, floorId);
                    }
                }

                // Every reader of DOP type gets one keReader2CallType row per call type, whether
                // or not its _dop_cop_id matches a DOP object. Example: group 3 and call type 2
                // give virtualReader 200000 + 3 * MIN_VIRTUAL_READER_NUMBER + 2.
                foreach (BaseChild item in this.findAllReaders())
                {
                    if (item.Parameters.GetParam("_dop_cop_type") != "MELSANIA_KONE_GROUP_DOP") continue;

                    int readerNumber = item.Parameters.GetParamAsInt32("_number");
                    int groupId = koneGroupParams.GetParamAsInt32("_number");

                    foreach (var callTypeSettings in koneGroupSettings["MELSANIA_KONE_GROUP_CT"])
                    {
                        int callTypeNumber = callTypeSettings.GetParamAsInt32("_number");
                        int virtualReaderNumber = 200000 + MIN_VIRTUAL_READER_NUMBER * groupId + callTypeNumber;
                        int callTypeBypassNumber = callTypeSettings.GetParamAsInt32("_number_bypass");

                        command.CommandText += String.Format(
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                            "keReader2CallType", "readerNumber", "virtualReader", "callType",
                            "callTypeBypass", readerNumber, virtualReaderNumber, callTypeNumber, callTypeBypassNumber);
                    }
                }

                // Runs once for all three loops; nothing is sent when no reader produced a row.
                if (!String.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }
        }

        /// <summary>
        /// Appends one keDopGlobalAccessMask row for each floor listed in the group's GLOB_DOP
        /// table, for the given system state, and executes the rows in one command. conn 1 reads
        /// columns c5 to c8 and conn 2 reads c1 to c4. Any other value returns false before the
        /// database is touched; otherwise the method returns true, even when no row was written.
        /// </summary>
        private bool writeDopGlobalMask(Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string outFieldName, innFieldName, upOutFieldName, upInnFieldName;
            switch (conn)
            {
                case 1:
                    outFieldName = "c5";
                    innFieldName = "c6";
                    upOutFieldName = "c7";
                    upInnFieldName = "c8";
                    break;
                case 2:
                    outFieldName = "c1";
                    innFieldName = "c2";
                    upOutFieldName = "c3";
                    upInnFieldName = "c4";
                    break;
                default:
                    return false;
            }
            string tableId = "GLOB_DOP";

            // The table is read from the first MELSANIA_KONE_GROUP entry only.
            Msg koneGroupParams = koneGroup["MELSANIA_KONE_GROUP"][0];

            // availableFloors records each floor that got a row from the table so the filler loop
            // can skip it. A floor listed twice in the table still produces two rows.
            var availableFloors = new HashSet<int>();
            // The row count of the GLOB_DOP table drives the loop. Each row carries a floor object
            // id in column id and the mask values in the c columns.
            int floorCount = MsgUtils.GetParamAsInt32(koneGroupParams, tableId, "id", "count");


            using (MySqlCommand command = this._dbConnection.CreateCommand())
            {
                for (int it = 0; it < floorCount; it++)
                {
                    string floorIntellectId = koneGroupParams.GetParam(tableId, "id", it);

                    // A row whose floor id matches no MELSANIA_KONE_GROUP_FLOOR object, or any row
                    // when that list is absent, is skipped. It adds nothing to availableFloors, so
                    // the filler loop writes that floor as zeros if the floor lies in range.
                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorParams =
                        koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find((m) => m.SourceId == floorIntellectId);

                    if (floorParams == null) continue;

                    int floorId = floorParams.GetParamAsInt32("_floor_id");

                    availableFloors.Add(floorId);

                    bool upFrontAvail = floorParams.GetParamAsBool("_front_side_served");
                    bool upRearAvail = floorParams.GetParamAsBool("_rear_side_served");

                    // A side the floor does not serve gets 0 instead of its table value. Example:
                    // a floor with the front served and the rear not served takes
                    // allowedDestinationFront and allowedSourceFront from the table and stores 0
                    // in both rear columns.
                    int outFloors = upFrontAvail ? MsgUtils.GetParamAsInt32(koneGroupParams, tableId, outFieldName, it) : 0;
                    int innFloors = upRearAvail ? MsgUtils.GetParamAsInt32(koneGroupParams, tableId, innFieldName, it) : 0;
                    int upOutFloors = upFrontAvail ? MsgUtils.GetParamAsInt32(koneGroupParams, tableId, upOutFieldName, it) : 0;
                    int upInnFloors = upRearAvail ? MsgUtils.GetParamAsInt32(koneGroupParams, tableId, upInnFieldName, it) : 0;

                    command.CommandText +=
                        String.Format(
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                            "keDopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear",
                            "allowedSourceFront", "allowedSourceRear",
                            conn, floorId, outFloors, innFloors, upOutFloors, upInnFloors);
                }
                // Filler rows: every floor number from 1 up to _floor_count minus 1 that got no
                // row above gets a row with all four masks 0. Example: _floor_count 5 and table
                // floors {2, 3} add rows for floors 1 and 4; floor numbers 0 and 5 are never
                // filled.
                int floorCountAvailable = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int it = 1; it < floorCountAvailable; it++)
                {
                    if (availableFloors.Contains(it)) continue;
                    command.CommandText +=
                        String.Format(
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                            "keDopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear",
                            "allowedSourceFront", "allowedSourceRear",
                            conn, it, 0, 0, 0, 0);
                }

                if (!String.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }

            return true;
        }

        /// <summary>
        /// Follows the same pattern as writeDopGlobalMask for the GLOB_COP table, but with
        /// destination masks only. conn 1 reads c3 and c4, conn 2 reads c1 and c2, and other values
        /// return false. Each listed floor gets a keCopGlobalAccessMask row, and missing floors
        /// from 1 to _floor_count minus 1 get zero rows, all sent in one command.
        /// </summary>
        private bool writeCopGlobalMask(Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string outFieldName, innFieldName;
            switch (conn)
            {
                case 1:
                    outFieldName = "c3";
                    innFieldName = "c4";
                    break;
                case 2:
                    outFieldName = "c1";
                    innFieldName = "c2";
                    break;
                default:
                    return false;
            }
            string tableId = "GLOB_COP";

            Msg koneGroupParams = koneGroup["MELSANIA_KONE_GROUP"][0];

            var availableFloors = new HashSet<int>();
            int floorCount = MsgUtils.GetParamAsInt32(koneGroupParams, tableId, "id", "count");

            using (MySqlCommand command = this._dbConnection.CreateCommand())
            {
                for (int it = 0; it < floorCount; it++)
                {
                    string floorIntellectId = koneGroupParams.GetParam(tableId, "id", it);

                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorParams =
                        koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find((m) => m.SourceId == floorIntellectId);

                    if (floorParams == null) continue;

                    int floorId = floorParams.GetParamAsInt32("_floor_id");

                    availableFloors.Add(floorId);

                    bool upFrontAvail = floorParams.GetParamAsBool("_front_side_served");
                    bool upRearAvail = floorParams.GetParamAsBool("_rear_side_served");

                    // Unserved sides again store 0, whatever the table holds.
                    int outFloors = upFrontAvail ? MsgUtils.GetParamAsInt32(koneGroupParams, tableId, outFieldName, it) : 0;
                    int innFloors = upRearAvail ? MsgUtils.GetParamAsInt32(koneGroupParams, tableId, innFieldName, it) : 0;

                    command.CommandText +=
                        String.Format(
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                            "keCopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear", conn,
                            floorId, outFloors, innFloors);
                }
                int floorCountAvailable = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int it = 1; it < floorCountAvailable; it++)
                {
                    if (availableFloors.Contains(it)) continue;
                    command.CommandText +=
                        String.Format(
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                            "keCopGlobalAccessMask", "systemState", "floor", "allowedDestinationFront", "allowedDestinationRear", conn,
                            it, 0, 0);
                }
                if (!String.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }

            return true;
        }

        /// <summary>
        /// Writes one DOP object's FLOOR table into keDopSpecificAccessMask for one system state.
        /// dopId comes from _terminal_id and dopFloorId from the _floor_id of the floor object the
        /// DOP points to. A DOP with _use_mask false writes nothing and returns true. An unknown
        /// conn, an absent floor list or an unmatched DOP floor returns false with nothing written.
        /// </summary>
        private bool writeDopSpecMasks(Msg dopSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {


            if (!dopSettings.GetParamAsBool("_use_mask")) return true;

            string outFieldName, innFieldName;
            switch (conn)
            {
                case 1:
                    outFieldName = "c3";
                    innFieldName = "c4";
                    break;
                case 2:
                    outFieldName = "c1";
                    innFieldName = "c2";
                    break;
                default:
                    return false;
            }
            string tableId = "FLOOR";

            int terminalId = dopSettings.GetParamAsInt32("_terminal_id");
            string dopFloorIntellectId = dopSettings.GetParam("_floor_id");
            // The DOP's own floor must resolve, because every row carries its dopFloorId.
            if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) return false;
            Msg dopFloorSettings =
                koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find((m) => m.SourceId == dopFloorIntellectId);
            if (dopFloorSettings == null) return false;

            int dopFloorId = dopFloorSettings.GetParamAsInt32("_floor_id");

            // The row count here comes from the DOP's own FLOOR table, not from the group object.
            int floorCount = MsgUtils.GetParamAsInt32(dopSettings, tableId, "id", "count");

            var availableFloors = new HashSet<int>();
            using (MySqlCommand command = this._dbConnection.CreateCommand())
            {
                for (int it = 0; it < floorCount; it++)
                {
                    string floorIntellectId = dopSettings.GetParam(tableId, "id", it);

                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorParams =
                        koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find((m) => m.SourceId == floorIntellectId);

                    if (floorParams == null) continue;

                    int floorId = floorParams.GetParamAsInt32("_floor_id");
                    availableFloors.Add(floorId);

                    bool upFrontAvail = floorParams.GetParamAsBool("_front_side_served");
                    bool upRearAvail = floorParams.GetParamAsBool("_rear_side_served");

                    // Each DOP has only the two destination masks; served sides gate them as in
                    // the global masks.
                    int outFloors = upFrontAvail ? MsgUtils.GetParamAsInt32(dopSettings, tableId, outFieldName, it) : 0;
                    int innFloors = upRearAvail ? MsgUtils.GetParamAsInt32(dopSettings, tableId, innFieldName, it) : 0;
                    command.CommandText += String.Format(
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "keDopSpecificAccessMask", "systemState", "dopId", "dopFloorId", "floor",
                        "allowedDestinationFront", "allowedDestinationRear", conn, terminalId, dopFloorId, floorId,
                        outFloors, innFloors);
                }
                // Filler floors use the group's _floor_count. A DOP table that lists fewer floors
                // still yields a row for each floor 1 to _floor_count minus 1, with zeros for the
                // unlisted ones.
                int floorCountAvailable = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int it = 1; it < floorCountAvailable; it++)
                {
                    if (availableFloors.Contains(it)) continue;
                    command.CommandText += String.Format(
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "keDopSpecificAccessMask", "systemState", "dopId", "dopFloorId", "floor",
                        "allowedDestinationFront", "allowedDestinationRear", conn, terminalId, dopFloorId, it,
                        0, 0);
                }

                if (!String.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);

            }
            return true;
        }

        /// <summary>
        /// Writes one COP object's FLOOR table into keCopSpecificAccessMask for one system state,
        /// keyed by the COP's _elevator_id and the group _number. _use_mask false returns true with
        /// no rows, and an unknown conn returns false. No floor lookup is needed up front, so the
        /// method returns true even when none of its floors match.
        /// </summary>
        private bool writeCopSpecMask(Msg copSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {

            if (!copSettings.GetParamAsBool("_use_mask")) return true;

            string outFieldName, innFieldName;
            switch (conn)
            {
                case 1:
                    outFieldName = "c3";
                    innFieldName = "c4";
                    break;
                case 2:
                    outFieldName = "c1";
                    innFieldName = "c2";
                    break;
                default:
                    return false;
            }

            // The elevator group number is taken from the first MELSANIA_KONE_GROUP entry and is
            // written into every row.
            Msg koneGroupParams = koneGroup["MELSANIA_KONE_GROUP"][0];

            int elevatorId = copSettings.GetParamAsInt32("_elevator_id");
            int elevatorGroupId = koneGroupParams.GetParamAsInt32("_number");

            string tableId = "FLOOR";

            int floorCount = MsgUtils.GetParamAsInt32(copSettings, tableId, "id", "count");

            var availableFloors = new HashSet<int>();

            using (MySqlCommand command = this._dbConnection.CreateCommand())
            {
                for (int it = 0; it < floorCount; it++)
                {
                    string floorIntellectId = copSettings.GetParam(tableId, "id", it);

                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorParams =
                        koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find((m) => m.SourceId == floorIntellectId);

                    if (floorParams == null) continue;

                    int floorId = floorParams.GetParamAsInt32("_floor_id");
                    availableFloors.Add(floorId);

                    bool upFrontAvail = floorParams.GetParamAsBool("_front_side_served");
                    bool upRearAvail = floorParams.GetParamAsBool("_rear_side_served");

                    // Served sides gate the two destination masks, as in writeDopSpecMasks.
                    int outFloors = upFrontAvail ? MsgUtils.GetParamAsInt32(copSettings, tableId, outFieldName, it) : 0;
                    int innFloors = upRearAvail ? MsgUtils.GetParamAsInt32(copSettings, tableId, innFieldName, it) : 0;
                    command.CommandText += String.Format(
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "keCopSpecificAccessMask", "systemState", "elevatorId", "elevatorGroupId", "floor",
                        "allowedDestinationFront", "allowedDestinationRear", conn, elevatorId, elevatorGroupId,
                        floorId, outFloors, innFloors);
                }
                // Fills floors 1 to _floor_count minus 1 not listed in this COP's table with zero
                // masks for the same elevator.
                int floorCountAvailable = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int it = 1; it < floorCountAvailable; it++)
                {
                    if (availableFloors.Contains(it)) continue;
                    command.CommandText += String.Format(
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "keCopSpecificAccessMask", "systemState", "elevatorId", "elevatorGroupId", "floor",
                        "allowedDestinationFront", "allowedDestinationRear", conn, elevatorId, elevatorGroupId,
                        it, 0, 0);
                }

                if (!String.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);

            }
            return true;
        }

        /// <summary>
        /// Writes one DOP call-type mask into keDopSpecificAccessMaskWithCallTypes for one system
        /// state; conn 1 reads c1 and c2 and conn 2 reads c3 and c4. The parent DOP, its floor and
        /// the call type are resolved first, and if any lookup fails the method returns false and
        /// writes nothing. The DOP, FLOOR and CT lists are indexed directly, so an absent key
        /// throws KeyNotFoundException.
        /// </summary>
        private bool writeDopCtMask(Msg dopCtSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string outFieldName, innFieldName;
            switch (conn)
            {
                case 1:
                    outFieldName = "c1";
                    innFieldName = "c2";
                    break;
                case 2:
                    outFieldName = "c3";
                    innFieldName = "c4";
                    break;
                default:
                    return false;
            }

            string dopIntellectId = dopCtSettings.GetParam("parent_id");
            Msg dopSettings = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find((d) => d.SourceId == dopIntellectId);
            if (dopSettings == null) return false;

            string tableId = "FLOOR";

            int floorCount = MsgUtils.GetParamAsInt32(dopCtSettings, tableId, "id", "count");

            var availableFloors = new HashSet<int>();

            // terminalId, dopFloorId and ctNumber stay as strings here and are bound below as
            // parameters.
            string terminalId = dopSettings.GetParam("_terminal_id");
            string dopFloorIntellectId = dopSettings.GetParam("_floor_id");
            Msg dopFloorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find((f) => f.SourceId == dopFloorIntellectId);
            if (dopFloorSettings == null) return false;
            string dopFloorId = dopFloorSettings.GetParam("_floor_id");

            string ctIntellectId = dopCtSettings.GetParam("_call_type");
            Msg ctSettings = koneGroup["MELSANIA_KONE_GROUP_CT"].Find((ct) => ct.SourceId == ctIntellectId);
            if (ctSettings == null) return false;
            string ctNumber = ctSettings.GetParam("_number");

            using (MySqlCommand command = this._dbConnection.CreateCommand())
            {
                // The three parameters are bound once and shared by every row in the command,
                // since their values are the same for all rows.
                command.Parameters.AddWithValue("@dopId", terminalId);
                command.Parameters.AddWithValue("@dopFloorId", dopFloorId);
                command.Parameters.AddWithValue("@callType", ctNumber);

                for (int it = 0; it < floorCount; it++)
                {
                    string floorIntellectId = dopCtSettings.GetParam(tableId, "id", it);

                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorParams =
                        koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find((m) => m.SourceId == floorIntellectId);

                    if (floorParams == null) continue;

                    int floorId = floorParams.GetParamAsInt32("_floor_id");
                    availableFloors.Add(floorId);

                    // There is no served-side check here: both masks come straight from the table
                    // for every matched floor.
                    int outFloors = MsgUtils.GetParamAsInt32(dopCtSettings, tableId, outFieldName, it);
                    int innFloors = MsgUtils.GetParamAsInt32(dopCtSettings, tableId, innFieldName, it);

                    command.CommandText += String.Format(
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, @dopId, @dopFloorId, {9}, @callType, {10}, {11});\r\n",
                        "keDopSpecificAccessMaskWithCallTypes", "systemState", "dopId", "dopFloorId", "floor", "callType",
                        "allowedDestinationFront", "allowedDestinationRear", conn,
                        floorId, outFloors, innFloors);
                }
                // Filler rows reuse the same @dopId, @dopFloorId and @callType values with zero
                // masks.
                int floorCountAvailable = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int it = 1; it < floorCountAvailable; it++)
                {
                    if (availableFloors.Contains(it)) continue;
                    command.CommandText += String.Format(
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, @dopId, @dopFloorId, {9}, @callType, {10}, {11});\r\n",
                        "keDopSpecificAccessMaskWithCallTypes", "systemState", "dopId", "dopFloorId", "floor", "callType",
                        "allowedDestinationFront", "allowedDestinationRear", conn,
                        it, 0, 0);
                }

                if (!String.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }
            return true;
        }

        /// <summary>
        /// Rewrites keDopGlobalAccessMask. The table is emptied once, then state 1 rows are written
        /// and updateFieldAndWaitUntilChanged is called with 2101, then state 2 rows are added and
        /// the call is repeated with 2102. The delete runs before the group lookup, so a missing
        /// _kone_group or missing settings leaves the table empty and returns false.
        /// </summary>
        private bool sendDopGlobalMask(Msg react)
        {
            using (MySqlCommand command = this._dbConnection.CreateCommand())
            {
                command.CommandText = String.Format("DELETE FROM {0}", "keDopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(command);
            }

            string koneGroupSourceId = this._dataHolder.Params.Value.GetParam("_kone_group");
            if (String.IsNullOrEmpty(koneGroupSourceId)) return false;

            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupSourceId);
            if (koneGroupSettings == null) return false;


            if (!this.writeDopGlobalMask(koneGroupSettings, 1))
                return false;

            // State 2 rows are written only after this call returns Success. A failure logs the
            // result and returns false with only state 1 rows in the table.
            UpdateAndWaitResult result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2101, APPLY_TIMEOUT);

            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            if (!this.writeDopGlobalMask(koneGroupSettings, 2))
                return false;

            result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2102, APPLY_TIMEOUT);

            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the same sequence for keCopGlobalAccessMask with codes 2105 and 2106: clear,
        /// write state 1, wait, write state 2, wait. Any failure returns false and leaves whatever
        /// rows were written so far.
        /// </summary>
        private bool sendCopGlobalMask(Msg react)
        {
            using (MySqlCommand command = this._dbConnection.CreateCommand())
            {
                command.CommandText = String.Format("DELETE FROM {0}", "keCopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(command);
            }

            string koneGroupSourceId = this._dataHolder.Params.Value.GetParam("_kone_group");
            if (String.IsNullOrEmpty(koneGroupSourceId)) return false;

            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupSourceId);
            if (koneGroupSettings == null) return false;


            if (!this.writeCopGlobalMask(koneGroupSettings, 1))
                return false;

            UpdateAndWaitResult result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2105, APPLY_TIMEOUT);

            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            if (!this.writeCopGlobalMask(koneGroupSettings, 2))
                return false;

            result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2106, APPLY_TIMEOUT);

            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears keDopSpecificAccessMask and writes both system states for every DOP before any
        /// update call. It then calls updateFieldAndWaitUntilChanged with 2103 and afterwards 2104,
        /// returning false at the first result other than Success. The helper's return values are
        /// not checked, so a DOP without a resolvable floor contributes no rows.
        /// </summary>
        private bool sendDopSpecMask()
        {
            using (MySqlCommand command = this._dbConnection.CreateCommand())
            {
                command.CommandText = String.Format("DELETE FROM {0}", "keDopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(command);
            }

            string koneGroupSourceId = this._dataHolder.Params.Value.GetParam("_kone_group");
            if (String.IsNullOrEmpty(koneGroupSourceId)) return false;

            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupSourceId);
            if (koneGroupSettings == null) return false;

            foreach (Msg dopSpec in koneGroupSettings["MELSANIA_KONE_GROUP_DOP"])
            {
                this.writeDopSpecMasks(dopSpec, koneGroupSettings, 1);
                this.writeDopSpecMasks(dopSpec, koneGroupSettings, 2);
            }
            UpdateAndWaitResult result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2103, APPLY_TIMEOUT);

            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2104, APPLY_TIMEOUT);

            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            return true;
        }

        #endregion KONE
    }
}
