/*
 * Copies elevator-group settings from Storage into local MySQL tables: the group's controllers,
 * global and per-terminal floor access masks per system state, and mappings from physical reader
 * numbers to virtual reader numbers. sendKoneCfg does a full rebuild: it clears every related
 * table and, if a group is configured, refills the controllers, calls the write* helpers for the
 * masks, and then adds the reader mappings. Each write* helper builds one INSERT batch for one
 * state (conn 1 or 2). It also adds all-zero rows for every floor from 1 to floor count − 1 that
 * the settings do not list. The write* helpers never delete rows, so their callers clear the table
 * first. The send*Mask methods refresh a single mask table and call updateFieldAndWaitUntilChanged
 * on kdUpdateConf/extOpt with a per-step code, returning false at the first failure.
 */
using DRAREREX.Misc;
using DRAREREX.Mysql41;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.DebugForm;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Config;
using MelsaNia.MelsaNiaRun.Util;
using System.Net.NetworkInformation;
using System.Data.Common;
using System.Collections.Concurrent;
using MelsaNia.MelsaNiaRun.Objects.Data;
using MelsaNia.MelsaNiaRun.Objects.COMMON;
using MelsaNia.MelsaNiaRun.Objects.PERCo;
using MelsaNia.MelsaNiaRun.Enums;
using MelsaNia.MelsaNiaRun.Objects.Interlocks;
using MelsaNia.MelsaNiaRun.Exceptions;
using System.Windows.Forms;
using System.Data.SQLite;
using DRAREREX.Comm;
using System.Web;
using System.Net.Http;
using System.Net.Mail;
using System.Net.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography.X509Certificates;
using MelsaNia.MelsaNiaRun.Objects.SMTP;
using Renci.SshNet;
using System.Security.Cryptography;
using MelsaNia.MelsaNiaRun.Enums.PERCo;
using MelsaNia.MelsaNiaRun.Objects.OPC;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Private Methods

        /// <summary>
        /// Rebuilds every group-related table from scratch. The delete batch runs before the group
        /// id is checked. A controller with no group configured, or whose group Storage returns as
        /// null, therefore ends with all nine tables empty. With a group, the order is: controller
        /// rows, global masks, per-DOP and per-COP masks, DOP call-type masks, then the reader
        /// mappings, each as its own batch.
        /// </summary>
        private void sendKoneCfg()
        {
			delayDissconnection(RESTART_CONTROLLER_TIMEOUT, true);

            Program.Log.Info("Cleaning of KONE related tables started");

            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                // All nine deletes go into one command text separated by CRLF and run as a single
                // ExecuteNonQueryAndLog call.
                command.CommandText = string.Format("DELETE FROM {0};\r\n", "keReader2CallType");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keReader2Cop");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keReader2Dop");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keCopSpecificAccessMask");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keDopSpecificAccessMaskWithCallTypes");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keDopSpecificAccessMask");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keCopGlobalAccessMask");
                command.CommandText += string.Format("DELETE FROM {0};\r\n", "keDopGlobalAccessMask");
                command.CommandText += string.Format("DELETE FROM {0};", "keGroupControllers");

                DbUtils.ExecuteNonQueryAndLog(command);
            }

            Program.Log.Info("Cleaning of KONE related tables finished");

            // An empty or missing group id ends the method here, after the tables were already
            // cleared, so nothing is reinserted.
            string koneGroupId = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroupId))
                return;

            // Settings come back keyed by record kind, each key holding a list of Msg records.
            // Several keys (controllers, group, DOP, COP, DOP_CT, CT) are indexed directly below,
            // so the dictionary must contain them or the indexer throws KeyNotFoundException.
            Dictionary<string, List<DRAREREX.Misc.Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupId);
            if (koneGroupSettings == null)
                return;

            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                // index makes parameter names unique per row: the first controller binds @ip0,
                // @port0, @type0 and @whatSendOnStart0, the second @ip1 and so on. This lets all
                // rows share one command's parameter collection.
                int index = 0;

                foreach (Msg ctrl in koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"])
                {
                    // The row id comes from getControllerNumber on the source id and is formatted
                    // straight into the SQL, while the text values are bound as parameters.
                    int number = getControllerNumber(ctrl.SourceId);
                    string ip = ctrl.GetParam("_ip");
                    string port = ctrl.GetParam("_port");
                    string type = ctrl.GetParam("_type");

                    string whatSendOnStart;

                    // The start-up value is taken from the group controller only when this
                    // controller's own _send_masks flag is set and the group controller's _type is
                    // the string "1"; otherwise "0" is stored. Example: _send_masks true with
                    // _type "2" stores "0".
                    if (_dataHolder.Params.Value.GetParamAsBool("_send_masks") && type == "1")
                        whatSendOnStart = ctrl.GetParam("_what_send_on_start");
                    else
                        whatSendOnStart = "0";

                    // CommandText starts empty on a new command, so += appends one INSERT per
                    // controller into a single batch.
                    command.CommandText += string.Format
                    (
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, @ip{7}, @port{7}, @type{7}, @whatSendOnStart{7});\r\n",
                        "keGroupControllers",
                        "id",
                        "ipAddress",
                        "portTCP",
                        "type",
                        "whatSendOnStart",
                        number, index
                    );
                    command.Parameters.AddWithValue("@ip" + index, ip);
                    command.Parameters.AddWithValue("@port" + index, port);
                    command.Parameters.AddWithValue("@type" + index, type);
                    command.Parameters.AddWithValue("@whatSendOnStart" + index, whatSendOnStart);
                    index++;
                }

                // With no controllers the text stays empty and no query is sent.
                if(!string.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }

            // The first entry of the group list is taken as the group record; its _number feeds
            // the virtual reader numbers below.
            Msg koneGroup = koneGroupSettings["MELSANIA_KONE_GROUP"][0];

            // Global masks are written for state 2 before state 1; each call sends its own batch
            // into the already cleared table.
            writeDopGlobalMask(koneGroupSettings, 2);
            writeDopGlobalMask(koneGroupSettings, 1);

            writeCopGlobalMask(koneGroupSettings, 2);
            writeCopGlobalMask(koneGroupSettings, 1);

            // Per-terminal masks are written for state 1 then state 2. An entry whose _use_mask is
            // false adds no rows, and the boolean results are not checked here.
            foreach (Msg dopSettings in koneGroupSettings["MELSANIA_KONE_GROUP_DOP"])
            {
                writeDopSpecMasks(dopSettings, koneGroupSettings, 1);
                writeDopSpecMasks(dopSettings, koneGroupSettings, 2);
            }

            foreach (Msg copSettings in koneGroupSettings["MELSANIA_KONE_GROUP_COP"])
            {
                writeCopSpecMask(copSettings, koneGroupSettings, 1);
                writeCopSpecMask(copSettings, koneGroupSettings, 2);
            }

            // Each DOP_CT entry is linked to its parent DOP and a call type. An entry whose
            // parent, DOP floor or call type cannot be found writes no rows.
            foreach (Msg dopCtSettings in koneGroupSettings["MELSANIA_KONE_GROUP_DOP_CT"])
            {
                writeDopCtMask(dopCtSettings, koneGroupSettings, 1);
                writeDopCtMask(dopCtSettings, koneGroupSettings, 2);
            }

            // The three mapping loops share this command, so all keReader2Dop, keReader2Cop and
            // keReader2CallType rows are sent in one batch at the end.
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                // findAllReaders is called again for each loop. A reader is matched to DOP
                // settings when its _dop_cop_id equals the settings entry's SourceId.
                foreach (BaseChild dop in findAllReaders())
                {
                    int readerNumber = dop.Parameters.GetParamAsInt32("_number");

                    // Readers of any other kind, or a group without a DOP list, are skipped.
                    if (dop.Parameters.GetParam("_dop_cop_type") != "MELSANIA_KONE_GROUP_DOP" || !koneGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_DOP"))
                        continue;

                    string dopIntellectId = dop.Parameters.GetParam("_dop_cop_id");

                    // A reader pointing at a DOP id that is not in the group gets no rows.
                    Msg dopSettings = koneGroupSettings["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
                    if (dopSettings == null)
                        continue;

                    int dopId = dopSettings.GetParamAsInt32("_terminal_id");
                    int dopSourceSide = dopSettings.GetParamAsInt32("_source_floor_side");
                    int autoSendRcgifFrame = dopSettings.GetParamAsInt32("_autoSendRcgifFrame");

                    string dopFloorIntellectId = dopSettings.GetParam("_floor_id");
                    // The floor list is checked only after the DOP lookup; without it the reader
                    // is skipped.
                    if (!koneGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                        continue;

                    // The DOP's _floor_id holds a floor entry's SourceId, which is resolved here
                    // to that floor's numeric _floor_id.
                    Msg dopFloorSettings = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
                    if (dopFloorSettings == null)
                        continue;

                    int dopFloor = dopFloorSettings.GetParamAsInt32("_floor_id");

                    // Each floor entry whose _floor_id differs from the DOP's own floor gives one
                    // row. With five floor entries, one of them the DOP's floor, a reader gets
                    // four rows.
                    foreach (Msg floorSettings in koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"])
                    {
                        int floor = floorSettings.GetParamAsInt32("_floor_id");
                        if (floor == dopFloor)
                            continue;

                        // Floor virtual readers use the 100000 base: 100000 +
                        // MIN_VIRTUAL_READER_NUMBER × group _number + floor. With the constant
                        // written M, group 2 and floor 7 give 100000 + 2M + 7. The COP loop uses
                        // the same formula, so a floor gets the same virtual number in both
                        // tables.
                        int virtualReader = 100000 + MIN_VIRTUAL_READER_NUMBER * koneGroup.GetParamAsInt32("_number") + floor;

                        command.CommandText += string.Format
                        (
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
                            "keReader2Dop", "readerNumber",
                            "dopId", "dopFloorId",
                            "dopSourceSideId", "virtualReader",
                            "floor", "autoSendRcgifFrame",
                            readerNumber, dopId, dopFloor, dopSourceSide, virtualReader, floor, autoSendRcgifFrame
                        );
                    }
                }

                // COP readers are matched to COP settings by SourceId in the same way and keyed by
                // the COP's _elevator_id and the group number.
                foreach (BaseChild cop in findAllReaders())
                {
                    if (cop.Parameters.GetParam("_dop_cop_type") != "MELSANIA_KONE_GROUP_COP" || !koneGroupSettings.ContainsKey("MELSANIA_KONE_GROUP_COP"))
                        continue;

                    string copIntellectId = cop.Parameters.GetParam("_dop_cop_id");

                    Msg copSettings = koneGroupSettings["MELSANIA_KONE_GROUP_COP"].Find(d => d.SourceId == copIntellectId);
                    if (copSettings == null)
                        continue;

                    int readerNumber = cop.Parameters.GetParamAsInt32("_number");
                    int elevatorId = copSettings.GetParamAsInt32("_elevator_id");
                    int groupId = koneGroup.GetParamAsInt32("_number");

                    // Every floor entry gives one row; no floor is excluded here.
                    foreach (Msg floorSettings in koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"])
                    {
                        int floor = floorSettings.GetParamAsInt32("_floor_id");
                        int virtualReader = 100000 + MIN_VIRTUAL_READER_NUMBER * groupId + floor;

                        command.CommandText += string.Format
                        (
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6}, {7}, {8}, {9}, {10});\r\n",
                            "keReader2Cop",
                            "readerNumber",
                            "elevatorId", "groupId",
                            "virtualReader", "floor",
                            readerNumber, elevatorId, groupId, virtualReader, floor
                        );
                    }
                }

                // Call-type rows are made for every DOP reader, without looking up its DOP
                // settings; each call type in the group gives one row per reader.
                foreach (BaseChild dop in findAllReaders())
                {
                    if (dop.Parameters.GetParam("_dop_cop_type") != "MELSANIA_KONE_GROUP_DOP")
                        continue;

                    int readerNumber = dop.Parameters.GetParamAsInt32("_number");

                    int groupId = koneGroup.GetParamAsInt32("_number");

                    foreach (Msg ctSettings in koneGroupSettings["MELSANIA_KONE_GROUP_CT"])
                    {
                        int ct = ctSettings.GetParamAsInt32("_number");
                        // Call types use the 200000 base: with the constant written M, group 2 and
                        // call type 3 give 200000 + 2M + 3. _number_bypass is stored alongside as
                        // read.
                        int virtualReader = 200000 + MIN_VIRTUAL_READER_NUMBER * groupId + ct;
                        int ctBypass = ctSettings.GetParamAsInt32("_number_bypass");

                        command.CommandText += string.Format
                        (
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                            "keReader2CallType",
                            "readerNumber", "virtualReader",
                            "callType", "callTypeBypass",
                            readerNumber, virtualReader, ct, ctBypass
                        );
                    }
                }

                // When no reader matched, the text stays empty and execution is skipped.
                if(!string.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }
        }

        /// <summary>
        /// Writes the group-wide DOP mask for one state into keDopGlobalAccessMask, taking
        /// per-floor values from the GLOB_DOP table parameter of the group record. Returns false
        /// only for a conn other than 1 or 2, before anything is written; otherwise it returns true
        /// even if no rows were added.
        /// </summary>
        private bool writeDopGlobalMask(Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string srvFrontField, srvRearField, dstFrontField, dstRearField;

            // conn picks which four GLOB_DOP columns are read: state 1 uses c5–c8, state 2 uses
            // c1–c4. Following the INSERT column order, the first pair goes into the two
            // allowedDestination columns and the second pair into the two allowedSource columns.
            switch (conn)
            {
                case 1:
                    srvFrontField = "c5";
                    srvRearField = "c6";
                    dstFrontField = "c7";
                    dstRearField = "c8";
                    break;
                case 2:
                    srvFrontField = "c1";
                    srvRearField = "c2";
                    dstFrontField = "c3";
                    dstRearField = "c4";
                    break;
                default:
                    return false;
            }

            string paramName = "GLOB_DOP";

            Msg groupSettings = koneGroup["MELSANIA_KONE_GROUP"][0];
            // floorSet collects each floor written from the settings, so the padding loop adds
            // zero rows only for floors not listed.
            HashSet<int> floorSet = new HashSet<int>();

            // The number of GLOB_DOP rows is read through MsgUtils from the "count" entry of its
            // "id" column; row i names a floor by its SourceId.
            int count = MsgUtils.GetParamAsInt32(groupSettings, paramName, "id", "count");

            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                for (int i = 0; i < count; i++)
                {
                    string floorIntellectId = groupSettings.GetParam(paramName, "id", i);
                    // A row is skipped when the group has no floor list or the named floor is
                    // absent; such a floor is then padded with zeros if it lies in range.
                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    if (floorSettings == null) continue;

                    int floor = floorSettings.GetParamAsInt32("_floor_id");
                    floorSet.Add(floor);

                    bool frontSide = floorSettings.GetParamAsBool("_front_side_served");
                    bool rearSide = floorSettings.GetParamAsBool("_rear_side_served");

                    // A side the floor does not serve always gets 0x00, whatever the table holds.
                    // Example: front served and rear not, with c5 = 3 and c6 = 5 on state 1, gives
                    // 3 in the front column and 0 in the rear.
                    int srvFront = frontSide ? MsgUtils.GetParamAsInt32(groupSettings, paramName, srvFrontField, i) : 0x00;
                    int srvRear = rearSide ? MsgUtils.GetParamAsInt32(groupSettings, paramName, srvRearField, i) : 0x00;
                    int dstFront = frontSide ? MsgUtils.GetParamAsInt32(groupSettings, paramName, dstFrontField, i) : 0x00;
                    int dstRear = rearSide ? MsgUtils.GetParamAsInt32(groupSettings, paramName, dstRearField, i) : 0x00;
                    command.CommandText += string.Format
                    (
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "keDopGlobalAccessMask", "systemState",
                        "floor", "allowedDestinationFront",
                        "allowedDestinationRear", "allowedSourceFront",
                        "allowedSourceRear",
                        conn, floor, srvFront, srvRear, dstFront, dstRear
                    );
                }

                // Padding covers floors 1 through _floor_count − 1. With _floor_count 5, floors
                // 1–4 missing from floorSet each get an all-zero row, while floor 0 and floors 5
                // and up are never padded.
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");

                for (int i = 1; i < floorCount; i++)
                    if (!floorSet.Contains(i))
                        command.CommandText += string.Format
                        (
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                            "keDopGlobalAccessMask", "systemState",
                            "floor", "allowedDestinationFront",
                            "allowedDestinationRear", "allowedSourceFront",
                            "allowedSourceRear",
                            conn, i, 0x00, 0x00, 0x00, 0x00
                        );

                // If GLOB_DOP has no rows and _floor_count is 1 or less, the text stays empty and
                // nothing is executed.
                if(!string.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }

            return true;
        }

        /// <summary>
        /// Writes the group-wide COP mask, which has only destination columns, for one state into
        /// keCopGlobalAccessMask from the group's GLOB_COP table. Returns false only for an unknown
        /// conn; rows are appended without clearing the table.
        /// </summary>
        private bool writeCopGlobalMask(Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string dstFrontField, dstRearField;
            // State 1 reads c3/c4 and state 2 reads c1/c2 of GLOB_COP.
            switch (conn)
            {
                case 1:
                    dstFrontField = "c3";
                    dstRearField = "c4";
                    break;
                case 2:
                    dstFrontField = "c1";
                    dstRearField = "c2";
                    break;
                default:
                    return false;
            }

            string paramName = "GLOB_COP";

            Msg groupSettings = koneGroup["MELSANIA_KONE_GROUP"][0];
            HashSet<int> floorSet = new HashSet<int>();

            // The GLOB_COP row count is read the same way as for GLOB_DOP.
            int count = MsgUtils.GetParamAsInt32(groupSettings, paramName, "id", "count");

            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                for (int i = 0; i < count; i++)
                {
                    string floorIntellectId = groupSettings.GetParam(paramName, "id", i);
                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    if (floorSettings == null) continue;

                    int floor = floorSettings.GetParamAsInt32("_floor_id");
                    floorSet.Add(floor);

                    bool frontSide = floorSettings.GetParamAsBool("_front_side_served");
                    bool rearSide = floorSettings.GetParamAsBool("_rear_side_served");

                    // Unserved sides are forced to 0x00 here too.
                    int dstFront = frontSide ? MsgUtils.GetParamAsInt32(groupSettings, paramName, dstFrontField, i) : 0x00;
                    int dstRear = rearSide ? MsgUtils.GetParamAsInt32(groupSettings, paramName, dstRearField, i) : 0x00;
                    command.CommandText += string.Format
                    (
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                        "keCopGlobalAccessMask", "systemState",
                        "floor",
                        "allowedDestinationFront", "allowedDestinationRear",
                        conn, floor, dstFront, dstRear
                    );
                }

                // Floors 1 to _floor_count − 1 that GLOB_COP does not list get rows with both
                // destination columns 0.
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");

                for (int i = 1; i < floorCount; i++)
                    if (!floorSet.Contains(i))
                        command.CommandText += string.Format
                        (
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5}, {6}, {7}, {8});\r\n",
                            "keCopGlobalAccessMask", "systemState",
                            "floor",
                            "allowedDestinationFront", "allowedDestinationRear",
                            conn, i, 0x00, 0x00
                        );

                if(!string.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }

            return true;
        }

        /// <summary>
        /// Writes one DOP's own mask from its FLOOR table parameter into keDopSpecificAccessMask
        /// for one state. A DOP with _use_mask false returns true and writes nothing. Returns false
        /// for an unknown conn, when the group has no floor list, or when the DOP's _floor_id names
        /// no floor entry. Rows carry the DOP's _terminal_id and the numeric floor of its own
        /// floor.
        /// </summary>
        private bool writeDopSpecMasks(Msg dopSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            if (!dopSettings.GetParamAsBool("_use_mask"))
                return true;

            string dstFrontField, dstRearField;
            // State 1 reads c3/c4 and state 2 reads c1/c2 of the DOP's FLOOR table.
            switch (conn)
            {
                case 1:
                    dstFrontField = "c3";
                    dstRearField = "c4";
                    break;
                case 2:
                    dstFrontField = "c1";
                    dstRearField = "c2";
                    break;
                default:
                    return false;
            }

            string paramName = "FLOOR";

            int dopId = dopSettings.GetParamAsInt32("_terminal_id");

            string dopFloorIntellectId = dopSettings.GetParam("_floor_id");
            if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) return false;
            Msg dopFloorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == dopFloorIntellectId);
            if (dopFloorSettings == null) return false;
            int dopFloor = dopFloorSettings.GetParamAsInt32("_floor_id");

            // Row count of this DOP's FLOOR table; each row names a floor by SourceId.
            int count = MsgUtils.GetParamAsInt32(dopSettings, paramName, "id", "count");

            HashSet<int> floorSet = new HashSet<int>();

            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                for (int i = 0; i < count; i++)
                {
                    string floorIntellectId = dopSettings.GetParam(paramName, "id", i);
                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    if (floorSettings == null) continue;

                    int floor = floorSettings.GetParamAsInt32("_floor_id");
                    floorSet.Add(floor);

                    bool frontSide = floorSettings.GetParamAsBool("_front_side_served");
                    bool rearSide = floorSettings.GetParamAsBool("_rear_side_served");

                    // As in the global masks, an unserved side is written as 0x00.
                    int dstFront = frontSide ? MsgUtils.GetParamAsInt32(dopSettings, paramName, dstFrontField, i) : 0x00;
                    int dstRear = rearSide ? MsgUtils.GetParamAsInt32(dopSettings, paramName, dstRearField, i) : 0x00;

                    command.CommandText += string.Format
                    (
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "keDopSpecificAccessMask", "systemState",
                        "dopId", "dopFloorId",
                        "floor", "allowedDestinationFront",
                        "allowedDestinationRear",
                        conn, dopId, dopFloor, floor, dstFront, dstRear
                    );
                }

                // Floors 1 to _floor_count − 1 absent from this DOP's FLOOR table get both
                // destinations 0, so each masked DOP has a row for every floor in that range.
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");

                for (int i = 1; i < floorCount; i++)
                    if (!floorSet.Contains(i))
                        command.CommandText += string.Format
                        (
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                            "keDopSpecificAccessMask", "systemState",
                            "dopId", "dopFloorId",
                            "floor", "allowedDestinationFront",
                            "allowedDestinationRear",
                            conn, dopId, dopFloor, i, 0x00, 0x00
                        );

                if(!string.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }

            return true;
        }

        /// <summary>
        /// Writes one COP's own mask into keCopSpecificAccessMask for one state, keyed by its
        /// _elevator_id and the group's _number. _use_mask false returns true with no rows, and an
        /// unknown conn returns false. A missing floor list only skips the listed rows; padding
        /// still runs and the method returns true.
        /// </summary>
        private bool writeCopSpecMask(Msg copSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            if (!copSettings.GetParamAsBool("_use_mask"))
                return true;

            string dstFrontField, dstRearField;
            // State 1 reads c3/c4 and state 2 reads c1/c2 of the COP's FLOOR table.
            switch (conn)
            {
                case 1:
                    dstFrontField = "c3";
                    dstRearField = "c4";
                    break;
                case 2:
                    dstFrontField = "c1";
                    dstRearField = "c2";
                    break;
                default:
                    return false;
            }

            Msg groupSettings = koneGroup["MELSANIA_KONE_GROUP"][0];

            int elevatorId = copSettings.GetParamAsInt32("_elevator_id");
            int elevatorGroup = groupSettings.GetParamAsInt32("_number");

            string paramName = "FLOOR";

            // Row count of the COP's FLOOR table; each row names a floor by SourceId.
            int count = MsgUtils.GetParamAsInt32(copSettings, paramName, "id", "count");

            HashSet<int> floorSet = new HashSet<int>();

            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                for (int i = 0; i < count; i++)
                {
                    string floorIntellectId = copSettings.GetParam(paramName, "id", i);
                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    if (floorSettings == null) continue;

                    int floor = floorSettings.GetParamAsInt32("_floor_id");
                    floorSet.Add(floor);

                    bool frontSide = floorSettings.GetParamAsBool("_front_side_served");
                    bool rearSide = floorSettings.GetParamAsBool("_rear_side_served");

                    // Unserved sides are written as 0x00.
                    int dstFront = frontSide ? MsgUtils.GetParamAsInt32(copSettings, paramName, dstFrontField, i) : 0x00;
                    int dstRear = rearSide ? MsgUtils.GetParamAsInt32(copSettings, paramName, dstRearField, i) : 0x00;

                    command.CommandText += string.Format
                    (
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "keCopSpecificAccessMask", "systemState",
                        "elevatorId", "elevatorGroupId",
                        "floor", "allowedDestinationFront",
                        "allowedDestinationRear",
                        conn, elevatorId, elevatorGroup, floor, dstFront, dstRear
                    );
                }

                // Missing floors 1 to _floor_count − 1 get zero rows for this elevator and group.
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");

                for (int i = 1; i < floorCount; i++)
                    if (!floorSet.Contains(i))
                        command.CommandText += string.Format
                        (
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                            "keCopSpecificAccessMask", "systemState",
                            "elevatorId", "elevatorGroupId",
                            "floor", "allowedDestinationFront",
                            "allowedDestinationRear",
                            conn, elevatorId, elevatorGroup, i, 0x00, 0x00
                        );

                if(!string.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }

            return true;
        }

        /// <summary>
        /// Writes a DOP mask limited to one call type into keDopSpecificAccessMaskWithCallTypes.
        /// There is no _use_mask check. Returns false for an unknown conn or when the parent DOP,
        /// its floor or the call type cannot be found.
        /// </summary>
        private bool writeDopCtMask(Msg dopCtSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string dstFrontField, dstRearField;
            // Here state 1 reads c1/c2 and state 2 reads c3/c4, the reverse of the two
            // per-terminal writers above.
            switch (conn)
            {
                case 1:
                    dstFrontField = "c1";
                    dstRearField = "c2";
                    break;
                case 2:
                    dstFrontField = "c3";
                    dstRearField = "c4";
                    break;
                default:
                    return false;
            }

            // parent_id of the call-type entry holds the SourceId of its DOP, and _call_type holds
            // the SourceId of a call-type entry whose _number is stored.
            string dopIntellectId = dopCtSettings.GetParam("parent_id");
            Msg dopSettings = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
            if (dopSettings == null)
                return false;

            string paramName = "FLOOR";

            int count = MsgUtils.GetParamAsInt32(dopCtSettings, paramName, "id", "count");

            HashSet<int> floorSet = new HashSet<int>();

            // The DOP's terminal id, its floor and the call type are read as strings and bound
            // once as @dopId, @dopFloorId and @callType. They are the same for every row of this
            // call, so one binding serves the whole batch.
            string dopId = dopSettings.GetParam("_terminal_id");
            string dopFloorIntellectId = dopSettings.GetParam("_floor_id");
            Msg dopFloorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
            if (dopFloorSettings == null)
                return false;
            string dopFloor = dopFloorSettings.GetParam("_floor_id");

            string ctIntellectId = dopCtSettings.GetParam("_call_type");
            Msg ctSettings = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct => ct.SourceId == ctIntellectId);

            if (ctSettings == null)
                return false;
            string ct = ctSettings.GetParam("_number");

            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                command.Parameters.AddWithValue("@dopId", dopId);
                command.Parameters.AddWithValue("@dopFloorId", dopFloor);
                command.Parameters.AddWithValue("@callType", ct);

                for (int i = 0; i < count; i++)
                {
                    string floorIntellectId = dopCtSettings.GetParam(paramName, "id", i);
                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    if (floorSettings == null) continue;

                    int floor = floorSettings.GetParamAsInt32("_floor_id");
                    floorSet.Add(floor);

                    // Values are taken as configured: the floor's served sides are not checked
                    // here, so an unserved side keeps its table value.
                    int dstFront = MsgUtils.GetParamAsInt32(dopCtSettings, paramName, dstFrontField, i);
                    int dstRear = MsgUtils.GetParamAsInt32(dopCtSettings, paramName, dstRearField, i);

                    command.CommandText += string.Format
                    (
                        "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, @dopId, @dopFloorId, {9}, @callType, {10}, {11});\r\n",
                        "keDopSpecificAccessMaskWithCallTypes", "systemState",
                        "dopId", "dopFloorId",
                        "floor", "callType",
                        "allowedDestinationFront", "allowedDestinationRear",
                        conn, floor, dstFront, dstRear
                    );
                }

                // Floors 1 to _floor_count − 1 not listed get zero rows that still carry this DOP,
                // its floor and the call type.
                int floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");

                for (int i = 1; i < floorCount; i++)
                    if (!floorSet.Contains(i))
                        command.CommandText += string.Format
                        (
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, @dopId, @dopFloorId, {9}, @callType, {10}, {11});\r\n",
                            "keDopSpecificAccessMaskWithCallTypes", "systemState",
                            "dopId", "dopFloorId",
                            "floor", "callType",
                            "allowedDestinationFront", "allowedDestinationRear",
                            conn, i, 0x00, 0x00
                        );

                if(!string.IsNullOrWhiteSpace(command.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(command);
            }

            return true;
        }

        /// <summary>
        /// Refreshes only the global DOP mask. It clears keDopGlobalAccessMask, writes state 1 and
        /// calls updateFieldAndWaitUntilChanged with 2101, then writes state 2 and does the same
        /// with 2102. The table is cleared before the group id check, so a false return can leave
        /// it empty or holding only state 1 rows. Any result other than Success is logged and ends
        /// the method with false.
        /// </summary>
        private bool sendDopGlobalMask(Msg react)
        {
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                command.CommandText = string.Format("DELETE FROM {0}", "keDopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(command);
            }

            string koneGroupId = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroupId))
                return false;

            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupId);
            if (koneGroupSettings == null)
                return false;

            if (!writeDopGlobalMask(koneGroupSettings, 1))
                return false;

            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2101, APPLY_TIMEOUT, -1);
            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            // State 2 rows are written only after the 2101 step returned Success, so that step
            // runs with only state 1 rows in the table.
            if (!writeDopGlobalMask(koneGroupSettings, 2))
                return false;

            result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2102, APPLY_TIMEOUT, -1);
            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same sequence for keCopGlobalAccessMask, using 2105 after state 1 and 2106 after state
        /// 2; a non-Success result is logged and returns false.
        /// </summary>
        private bool sendCopGlobalMask(Msg react)
        {
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                command.CommandText = string.Format("DELETE FROM {0}", "keCopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(command);
            }

            string koneGroupId = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroupId))
                return false;

            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupId);
            if (koneGroupSettings == null)
                return false;

            if (!writeCopGlobalMask(koneGroupSettings, 1))
                return false;

            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2105, APPLY_TIMEOUT, -1);
            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            if (!writeCopGlobalMask(koneGroupSettings, 2))
                return false;

            result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2106, APPLY_TIMEOUT, -1);
            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Refreshes keDopSpecificAccessMask: after clearing it, writes both states for every DOP,
        /// then runs the 2103 and 2104 steps one after the other. A false result from
        /// writeDopSpecMasks for one DOP does not stop the other DOPs or the update steps.
        /// </summary>
        private bool sendDopSpecMask()
        {
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                command.CommandText = string.Format("DELETE FROM {0}", "keDopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(command);
            }

            string koneGroupId = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroupId))
                return false;

            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupId);
            if (koneGroupSettings == null)
                return false;

            foreach (Msg dopSettings in koneGroupSettings["MELSANIA_KONE_GROUP_DOP"])
            {
                writeDopSpecMasks(dopSettings, koneGroupSettings, 1);
                writeDopSpecMasks(dopSettings, koneGroupSettings, 2);
            }

            // Unlike the global variants, both states are already in the table before the first
            // step runs.
            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2103, APPLY_TIMEOUT, -1);
            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2104, APPLY_TIMEOUT, -1);
            if (result != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }

            return true;
        }
        #endregion
    }
}
