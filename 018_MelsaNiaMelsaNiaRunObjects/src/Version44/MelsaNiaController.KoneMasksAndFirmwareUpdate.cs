/*
 * Builds the KONE lift access masks and runs the firmware update steps of the controller. The mask
 * writers read DOP and COP settings plus the KONE group settings from Storage. They turn every
 * configured floor into INSERT rows in the controller database connection and pad unlisted floors
 * with zero masks. The send methods clear a mask table, write rows for threads 1 and 2, and call
 * updateFieldAndWaitUntilChanged on kdUpdateConf.extOpt, continuing only on Success. A firmware
 * update either uploads one pack over FTP or SSH, or copies files through the database connection.
 * The nested types hold access-request, zone-request and prepared SQL data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DebugForm;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Controller;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version44.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version44.Summaries;
using MelsaNia.MelsaNiaRun.UsersStorage;
using Renci.SshNet;
using MelsaNia.MelsaNiaRun.Dependency;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Запись маски доступа для DOP'ов
        /// </summary>
        /// <param name="dopSettings">Настройки DOP</param>
        /// <param name="koneGroup">Настройки группы КОNE</param>
        /// <param name="conn">Номер нитки [1,2]</param>
        /// <returns></returns>
        private bool writeDopSpecMasks(Msg dopSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            // A DOP with _use_mask off needs no specific mask, so it counts as success and nothing
            // is written to the database.
            if (!dopSettings.GetParamAsBool("_use_mask"))
                return true;
            string frontFieldName, rearFieldName;
            // Each thread reads its own pair of per-floor columns: thread 1 takes front from c3
            // and rear from c4, and thread 2 takes c1 and c2. Any other conn value writes nothing
            // and returns false.
            switch (conn)
            {
                case 1:
                    frontFieldName = "c3";
                    rearFieldName = "c4";
                    break;
                case 2:
                    frontFieldName = "c1";
                    rearFieldName = "c2";
                    break;
                default:
                    return false;
            }

            var floorNodeName = "FLOOR";

            // terminalId goes into the dopId column. The DOP's _floor_id holds the SourceId of a
            // floor message, not a floor number, so it is resolved below.
            var terminalId = dopSettings.GetParamAsInt32("_terminal_id");
            var dopFloorIntellectId = dopSettings.GetParam("_floor_id");

            // Without the floor list, or without a floor message matching the DOP's own floor, the
            // row key dopFloorId cannot be built, so the whole DOP is rejected before any SQL is
            // written.
            if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                return false;
            var dopFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(
                    m => m.SourceId == dopFloorIntellectId
                    );
            if (dopFloor == null)
                return false;
            // dopFloorId is the numeric floor of the DOP itself, repeated in every row written for
            // this DOP together with terminalId and conn.
            var dopFloorId = dopFloor.GetParamAsInt32("_floor_id");

            // count is the number of entries under the FLOOR node. Entry i supplies the floor
            // SourceId in id and the masks in the conn's column pair.
            var count = MsgUtils.GetParamAsInt32(dopSettings, floorNodeName, "id", "count");
            // Collects the floor numbers already given a row, so the padding loop below only adds
            // floors that the settings do not list.
            var setFloorIds = new HashSet<int>();

            // All INSERT statements are appended to one command text and executed as a single
            // batch at the end. The using block disposes the command afterwards.
            using (var com = _dbConnection.CreateCommand())
            {
                for (var i = 0; i < count; ++i)
                {
                    // GetParam with index i reads the i-th id under FLOOR. This is a floor
                    // SourceId, compared below against each floor message's SourceId.
                    var floorIntellectId = dopSettings.GetParam(floorNodeName, "id", i);
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(
                            m => m.SourceId == floorIntellectId
                            );
                        // Entries whose id matches no floor message produce no row and add nothing
                        // to setFloorIds.
                        if (floor != null)
                        {
                            var floorId = floor.GetParamAsInt32("_floor_id");
                            // If two entries resolve to the same floor, the set keeps one number,
                            // but two INSERT rows are still written for that floor.
                            setFloorIds.Add(floorId);
                            var frontSideServed = floor.GetParamAsBool("_front_side_served");
                            var rearSideServed = floor.GetParamAsBool("_rear_side_served");
                            // A side the floor does not serve always gets mask 0, whatever the
                            // settings hold. For example, a floor with only the front served and
                            // c3 = 5 under thread 1 yields front 5 and rear 0.
                            var frontAccess = frontSideServed ? MsgUtils.GetParamAsInt32(dopSettings, floorNodeName, frontFieldName, i) : 0;
                            var rearAccess = rearSideServed ? MsgUtils.GetParamAsInt32(dopSettings, floorNodeName, rearFieldName, i) : 0;

                            // Values are formatted straight into the statement text, so the ids
                            // and masks appear as integer literals; the table and column names are
                            // fixed.
                            com.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                "keDopSpecificAccessMask",
                                    "systemState",
                                    "dopId",
                                    "dopFloorId",
                                    "floor",
                                    "allowedDestinationFront",
                                    "allowedDestinationRear",
                                conn,
                                terminalId,
                                dopFloorId,
                                floorId,
                                frontAccess,
                                rearAccess
                                );
                        }
                    }
                }


                //заполнение оставшихся полей
                var floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                // Padding covers floor numbers 1 up to _floor_count minus 1, taken from the first
                // group message. With _floor_count 5 and listed floors {2, 3}, zero rows are added
                // for floors 1 and 4. Floor 0 and floors at or above _floor_count are never
                // padded. A missing MELSANIA_KONE_GROUP key throws KeyNotFoundException.
                for (var i = 1; i < floorCount; i++)
                {
                    if (!setFloorIds.Contains(i))
                    {
                        com.CommandText += string.Format(
                                "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                "keDopSpecificAccessMask",
                                    "systemState",
                                    "dopId",
                                    "dopFloorId",
                                    "floor",
                                    "allowedDestinationFront",
                                    "allowedDestinationRear",
                                conn,
                                terminalId,
                                dopFloorId,
                                i,
                                "0",
                                "0");
                    }
                }

                // When no listed floor was found and _floor_count is at most 1, no statement is
                // built and the command is not executed.
                if (!string.IsNullOrWhiteSpace(com.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(com);
                }

            }

            return true;
        }

        /// <summary>
        /// Запись маски доступа для СОP'ов
        /// </summary>
        /// <param name="copSettings">Настройки COP</param>
        /// <param name="koneGroup">Настройки группы КОNE</param>
        /// <param name="conn">Номер нитки [1,2]</param>
        /// <returns></returns>
        private bool writeCopSpecMask(Msg copSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            // Same early exit as for DOPs: a COP without _use_mask is treated as done.
            if (!copSettings.GetParamAsBool("_use_mask"))
                return true;
            string frontFieldName, rearFieldName;
            // The thread-to-column mapping matches writeDopSpecMasks: thread 1 reads c3/c4 and
            // thread 2 reads c1/c2.
            switch (conn)
            {
                case 1:
                    frontFieldName = "c3";
                    rearFieldName = "c4";
                    break;
                case 2:
                    frontFieldName = "c1";
                    rearFieldName = "c2";
                    break;
                default:
                    return false;
            }

            //получение индефикаторов
            var kGroup = koneGroup["MELSANIA_KONE_GROUP"][0];
            // A COP row is keyed by its elevator number and the group's _number instead of a
            // terminal and DOP floor, so no floor lookup for the panel itself is needed. The first
            // MELSANIA_KONE_GROUP message is read before any check, so a missing key throws.
            var elevatorId = copSettings.GetParamAsInt32("_elevator_id");
            var elevatorGroupId = kGroup.GetParamAsInt32("_number");

            var floorNodeName = "FLOOR";

            // Same FLOOR node layout as for DOPs: count entries, each with a floor SourceId and
            // per-thread mask columns.
            var count = MsgUtils.GetParamAsInt32(copSettings, floorNodeName, "id", "count");
            var setFloorIds = new HashSet<int>();

            using (var com = _dbConnection.CreateCommand())
            {
                for (var i = 0; i < count; ++i)
                {
                    var floorIntellectId = copSettings.GetParam(floorNodeName, "id", i);
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(
                                m => m.SourceId == floorIntellectId
                                );
                        if (floor != null)
                        {
                            var floorId = floor.GetParamAsInt32("_floor_id");
                            setFloorIds.Add(floorId);
                            var frontSideServed = floor.GetParamAsBool("_front_side_served");
                            var rearSideServed = floor.GetParamAsBool("_rear_side_served");
                            // Unserved sides again force a 0 mask. The row goes to
                            // keCopSpecificAccessMask with elevatorId and elevatorGroupId in place
                            // of dopId and dopFloorId.
                            var frontAccess = frontSideServed ? MsgUtils.GetParamAsInt32(copSettings, floorNodeName, frontFieldName, i) : 0;
                            var rearAccess = rearSideServed ? MsgUtils.GetParamAsInt32(copSettings, floorNodeName, rearFieldName, i) : 0;

                            com.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                "keCopSpecificAccessMask",
                                    "systemState",
                                    "elevatorId",
                                    "elevatorGroupId",
                                    "floor",
                                    "allowedDestinationFront",
                                    "allowedDestinationRear",
                                conn,
                                elevatorId,
                                elevatorGroupId,
                                floorId,
                                frontAccess,
                                rearAccess
                                );
                        }

                    }
                }

                //заполнение оставшихся полей
                var floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                // Pads the same range as for DOPs: floors 1 to _floor_count minus 1 that got no
                // row receive front and rear masks of 0.
                for (var i = 1; i < floorCount; i++)
                {
                    if (!setFloorIds.Contains(i))
                    {
                        com.CommandText += string.Format(
                                "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                                "keCopSpecificAccessMask",
                                    "systemState",
                                    "elevatorId",
                                    "elevatorGroupId",
                                    "floor",
                                    "allowedDestinationFront",
                                    "allowedDestinationRear",
                                conn,
                                elevatorId,
                                elevatorGroupId,
                                i,
                                "0",
                                "0");
                    }
                }

                // One batched execution runs per COP and thread; nothing runs when no statement
                // was appended.
                if (!string.IsNullOrWhiteSpace(com.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(com);
                }

            }

            return true;
        }

        /// <summary>
        /// Запись маски доступа для DOP'ов с типами вызова
        /// </summary>
        /// <param name="dopCtSettings">Настройки DOP</param>
        /// <param name="koneGroup">Настройки группы КОNE</param>
        /// <param name="conn">Номер нитки [1,2]</param>
        /// <returns></returns>
        private bool writeDopCtMask(Msg dopCtSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            // Unlike the two specific-mask writers, there is no _use_mask check, and the column
            // pair is swapped: thread 1 reads c1/c2 and thread 2 reads c3/c4.
            string frontFieldName, rearFieldName;
            switch (conn)
            {
                case 1:
                    frontFieldName = "c1";
                    rearFieldName = "c2";
                    break;
                case 2:
                    frontFieldName = "c3";
                    rearFieldName = "c4";
                    break;
                default:
                    return false;
            }


            //получение ДОПа по привязке
            var dopIntellectId = dopCtSettings.GetParam("parent_id");
            // The call-type mask's parent_id names the DOP it belongs to, and its terminal id and
            // floor come from that DOP message. A mask whose DOP is not in MELSANIA_KONE_GROUP_DOP
            // writes nothing and returns false.
            var dop = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(
                    d => d.SourceId == dopIntellectId
                    );
            if (dop == null)
                return false;

            var floorNodeName = "FLOOR";

            var count = MsgUtils.GetParamAsInt32(dopCtSettings, floorNodeName, "id", "count");
            var setFloorIds = new HashSet<int>();
            // terminalId is kept here as the raw parameter string and passed as an SQL parameter
            // rather than formatted into the text.
            var terminalId = dop.GetParam("_terminal_id");

            //Получение привязанного этажа
            var dopFloorIntellectId = dop.GetParam("_floor_id");
            // Resolves the DOP's floor SourceId to its floor message, whose _floor_id string
            // becomes @dopFloorId.
            var dopFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(
                    f => f.SourceId == dopFloorIntellectId
                    );
            if (dopFloor == null)
                return false;
            // Kept as the string returned by GetParam, since it is only used as a parameter value.
            var dopFloorId = dopFloor.GetParam("_floor_id");

            //Получение привязанного типа вызова
            var ctIntellectId = dopCtSettings.GetParam("_call_type");
            // The _call_type parameter is a SourceId in MELSANIA_KONE_GROUP_CT, and that message's
            // _number is the call type written to every row. An unknown call type rejects the
            // whole mask.
            var callType = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(
                    ct => ct.SourceId == ctIntellectId
                );
            if (callType == null)
                return false;
            var ctId = callType.GetParam("_number");

            using (var com = _dbConnection.CreateCommand())
            {
                // The three parameters are bound once and referenced by name in every INSERT of
                // the batch, so each row shares the same DOP, DOP floor and call type.
                com.Parameters.AddWithValue("@terminalId", terminalId);
                com.Parameters.AddWithValue("@dopFloorId", dopFloorId);
                com.Parameters.AddWithValue("@callTypeId", ctId);

                for (var i = 0; i < count; ++i)
                {
                    var floorIntellectId = dopCtSettings.GetParam(floorNodeName, "id", i);
                    if (koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
                    {
                        var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                        if (floor != null)
                        {
                            var floorId = floor.GetParamAsInt32("_floor_id");
                            setFloorIds.Add(floorId);
                            // Both masks are read for every listed floor, without the served-side
                            // check used by the other writers.
                            var frontAccess = MsgUtils.GetParamAsInt32(dopCtSettings, floorNodeName, frontFieldName, i);
                            var rearAccess = MsgUtils.GetParamAsInt32(dopCtSettings, floorNodeName, rearFieldName, i);

                            // The parameter placeholders are passed as format arguments, so the
                            // text contains @terminalId, @dopFloorId and @callTypeId literally,
                            // while conn, floor and the masks are inlined.
                            com.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
                                "keDopSpecificAccessMaskWithCallTypes",
                                    "systemState",
                                    "dopId",
                                    "dopFloorId",
                                    "floor",
                                    "callType",
                                    "allowedDestinationFront",
                                    "allowedDestinationRear",
                                conn,
                                "@terminalId",
                                "@dopFloorId",
                                floorId,
                                "@callTypeId",
                                frontAccess,
                                rearAccess
                                );
                        }

                    }
                }

                //заполнение оставшихся полей
                var floorCount = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                // Unlisted floors 1 to _floor_count minus 1 get zero masks under the same call
                // type.
                for (var i = 1; i < floorCount; i++)
                {
                    if (!setFloorIds.Contains(i))
                    {
                        com.CommandText += string.Format(
                            "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
                            "keDopSpecificAccessMaskWithCallTypes",
                                    "systemState",
                                    "dopId",
                                    "dopFloorId",
                                    "floor",
                                    "callType",
                                    "allowedDestinationFront",
                                    "allowedDestinationRear",
                            conn,
                            "@terminalId",
                            "@dopFloorId",
                            i,
                            "@callTypeId",
                            "0",
                            "0");
                    }
                }

                // The batch runs with the three bound parameters in effect for every row.
                if (!string.IsNullOrWhiteSpace(com.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(com);
                }

            }

            return true;
        }

        #region Маскирование полей обращения

        /// <summary>
        /// Отправка данных на контроллер по глобальным DOP-ам
        /// </summary>
        /// <returns></returns>
        private bool sendDopGlobalMask(Msg react)
        {
            // The table is emptied before anything is checked, so an early false below leaves
            // keDopGlobalAccessMask empty.
            using (var com = _dbConnection.CreateCommand())
            {
                com.CommandText = string.Format("DELETE FROM {0}", "keDopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(com);
            }

            // The controller's _kone_group parameter selects the KONE group settings. An empty
            // value or an unknown group ends the send with false.
            var konegroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(konegroup))
                return false;
            var konegroupsettings = Storage.Inst.GetKoneGroupSettings(konegroup);
            if (konegroupsettings == null)
                return false;

            // Thread 1 rows are written and signalled with code 2101 before thread 2 rows are
            // written and signalled with 2102. Each later step runs only if the earlier one
            // succeeded.
            if (!writeDopGlobalMask(konegroupsettings, 1))
                return false;


            // Any result other than UpdateAndWaitResult.Success, meaning Timeout or Failure, is
            // logged by name and aborts the sequence.
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2101, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }

            // Thread 2 is written only after the update for thread 1 returned Success, so a
            // Timeout on 2101 leaves thread 2 unsent.
            if (!writeDopGlobalMask(konegroupsettings, 2))
                return false;


            res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2102, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Отправка данных на контроллер по глобальным COP-ам
        /// </summary>
        /// <returns></returns>
        private bool sendCopGlobalMask(Msg react)
        {
            // Same sequence as sendDopGlobalMask, but on keCopGlobalAccessMask, with code 2105 for
            // thread 1 and 2106 for thread 2.
            using (var com = _dbConnection.CreateCommand())
            {
                com.CommandText = string.Format("DELETE FROM {0}", "keCopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(com);
            }

            var konegroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(konegroup))
                return false;
            var konegroupsettings = Storage.Inst.GetKoneGroupSettings(konegroup);
            if (konegroupsettings == null)
                return false;

            if (!writeCopGlobalMask(konegroupsettings, 1))
                return false;


            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2105, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }

            if (!writeCopGlobalMask(konegroupsettings, 2))
                return false;


            res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2106, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Отправка данных на контроллер по специфичным DOP-ам
        /// </summary>
        /// <returns></returns>
        private bool sendDopSpecMask()
        {
            // Clears keDopSpecificAccessMask once for the whole group; each DOP then adds its rows
            // for both threads.
            using (var com = _dbConnection.CreateCommand())
            {
                com.CommandText = string.Format("DELETE FROM {0}", "keDopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(com);
            }

            var konegroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(konegroup))
                return false;
            var konegroupsettings = Storage.Inst.GetKoneGroupSettings(konegroup);
            if (konegroupsettings == null)
                return false;

            // Indexing MELSANIA_KONE_GROUP_DOP throws KeyNotFoundException when the group has no
            // DOP list.
            var dopslist = konegroupsettings["MELSANIA_KONE_GROUP_DOP"];
            foreach (var dopsettings in dopslist)
            {
                // The write results are not checked. A DOP that returns false contributes no rows,
                // and the loop and the signalling below still run.
                writeDopSpecMasks(dopsettings, konegroupsettings, 1);
                writeDopSpecMasks(dopsettings, konegroupsettings, 2);
            }

            // Unlike the global masks, the rows for both threads are already in the table before
            // any code is sent. 2104 follows 2103 only on Success.
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2103, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }

            res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2104, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Отправка данных на контроллер по специфичным COP-ам
        /// </summary>
        /// <returns></returns>
        private bool sendCopSpecMask()
        {
            using (var com = _dbConnection.CreateCommand())
            {
                com.CommandText = string.Format("DELETE FROM {0}", "keCopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(com);
            }

            var konegroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(konegroup))
                return false;
            var konegroupsettings = Storage.Inst.GetKoneGroupSettings(konegroup);
            if (konegroupsettings == null)
                return false;

            // Same flow as sendDopSpecMask, applied to every COP in MELSANIA_KONE_GROUP_COP and
            // signalled with 2107 then 2108.
            var copslist = konegroupsettings["MELSANIA_KONE_GROUP_COP"];
            foreach (var copsettings in copslist)
            {
                writeCopSpecMask(copsettings, konegroupsettings, 1);
                writeCopSpecMask(copsettings, konegroupsettings, 2);
            }

            // 2108 is sent only if 2107 returned Success.
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2107, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }

            res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2108, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Включение глобального режима для DOP-ов
        /// </summary>
        /// <returns></returns>
        private bool clearDopGlobalMask(Msg react)
        {
            // Writes only code 2111 and waits. keDopGlobalAccessMask is left as is, and a
            // non-Success result is logged and turned into false.
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2111, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Включение глобального режима для COP-ов
        /// </summary>
        /// <returns></returns>
        private bool clearCopGlobalMask(Msg react)
        {
            // Same as clearDopGlobalMask, with code 2113.
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2113, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Команда для отключения от контроллеров
        /// </summary>
        /// <param name="react">Команда</param>
        /// <returns></returns>
        private bool disconnectWithEvriDors(Msg react)
        {
            // Here the group is taken from the command's SourceId, not from the controller's
            // _kone_group parameter.
            var konegroupsettings = Storage.Inst.GetKoneGroupSettings(react.SourceId);
            if (konegroupsettings == null)
                return false;
            // The reconnection time is read as a byte from the first group message and sent in the
            // packet.
            var time = konegroupsettings["MELSANIA_KONE_GROUP"][0].GetParamAsByte("_time_of_reconnection");

            var disconnectPacket = new DisconnectWithControllersPacket(1, time);
            // A null reply from executeCommand leads to
            // safeCloseAllConnectionsAndGenerateLinkLost(true) and a false result.
            var disconnectPacketreceived = executeCommand(disconnectPacket, 3, _dataHolder.IsAllLogLevel);
            if (disconnectPacketreceived == null)
            {
                safeCloseAllConnectionsAndGenerateLinkLost(true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Включение DOP-ов в глобальный режим
        /// </summary>
        /// <returns></returns>
        private bool clearDopSpecMask()
        {
            // clearDopSpecMask differs from clearDopGlobalMask only in the code it writes. Neither
            // deletes the mask tables, so their rows remain until the next send.
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2112, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Включение COP-ов в глобальный режим
        /// </summary>
        /// <returns></returns>
        private bool clearCopSpecMask()
        {
            // Same pattern, with code 2114.
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2114, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }


        #endregion


        /// <summary>
        /// Получить версию PIC по параметрам контроллера из БД
        /// </summary>
        /// <returns></returns>
        internal string GetPicVersion()
        {
            // Every failure path returns the empty string rather than null, so callers can prepend
            // the result to a file name directly.
            if (_dataHolder.Params.Value == null)
            {
                Program.Log.Warn("Missing controller parameters!");
                return "";
            }
            // A missing firmware version string is detected by its length and gives the empty
            // prefix.
            var picversion = _dataHolder.Params.Value.GetParam("_devFwVersion");
            if (picversion.Length == 0)
            {
                Program.Log.Warn("Missing version of PIC in controller parameters!");
                return "";
            }
            // Only the leading character decides. "2.10" yields "2", so callers look for
            // 2PICfw.hex, while "3.0" yields "" and the name stays PICfw.hex.
            var ver = picversion[0];
            if (ver == '1' || ver == '2')
                return ver.ToString();

            return "";
        }

        /// <summary>
        /// Обновление прошивки
        /// </summary>
        /// <param name="react">Команда</param>
        private void updateFirmware(Msg react)
        {
            //удлинняем таймаут
            delayDissconnection(120, true);

            // addInfo collects the names of installed files, which are sent back in the command
            // result.
            var addInfo = new List<string>();
            _dataHolder.SendCmdStartEvent(react);

            bool result;
            var pathToUpdateFiles = react.GetParam("path");

            // With the firewall option on, _unprotect_time is added to a base of 240 before
            // scaling by 1000. For example, _unprotect_time 60 gives (240 + 60) * 1000 = 300000;
            // with the option off the value is 240000.
            var ping = _dataHolder.Params.Value.GetParamAsBool("_use_firewall")
                ? _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time")
                : 0;
            var waitingTimeout = (240 + ping) * 1000;

            // The pack file present in the path picks the method: update_auto.tar.cpt first, then
            // update_4reboot.tar.cpt, and otherwise the file-by-file copy through the controller
            // database.
            if (File.Exists(Path.Combine(pathToUpdateFiles, "update_auto.tar.cpt")))
            {
                result = updateFirmwareInternalByOnePack(react, addInfo, "update_auto.tar.cpt");
                // After a successful upload, safeCloseAllConnectionsAndGenerateLinkLost(true) runs
                // and WaitingForUpdate is called with waitingTimeout. A failed upload skips this,
                // and only the false result is reported.
                if (result)
                {
                    _dataHolder.SendInfoMessage(Properties.Resources.FirmwareUpdateMsg);
                    //т.к. после перезагрузки сокета будут другие, то для перехвата закрытия с той стороны мы в этом месте
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Properties.Resources.ByUpdater);

                    _dataHolder.WaitingForUpdate(waitingTimeout);
                }
            }
            else if (File.Exists(Path.Combine(pathToUpdateFiles, "update_4reboot.tar.cpt")))
            {
                // The reboot pack is uploaded the same way but then needs an explicit
                // RESTART_FULL. result becomes the restart outcome, yet the close and the wait run
                // regardless of it.
                result = updateFirmwareInternalByOnePack(react, addInfo, "update_4reboot.tar.cpt");
                if (result)
                {
                    // The restart message is built from the incoming command's source type and id
                    // with the RESTART_FULL action.
                    result = handleRestartReact(new Msg(react.SourceType, react.SourceId, "RESTART_FULL"), Properties.Resources.OnDemand);
                    _dataHolder.SendInfoMessage(Properties.Resources.FirmwareUpdateMsg);
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Properties.Resources.ByUpdater);
                    _dataHolder.WaitingForUpdate(waitingTimeout);
                }

            }
            else
            {
                // This path passes false to safeCloseAllConnectionsAndGenerateLinkLost, unlike the
                // pack branches, then connects to the database to copy files. A failed connect
                // reports false and returns early; the SSH tunnel is closed on both paths.
                safeCloseAllConnectionsAndGenerateLinkLost(false, Properties.Resources.ByUpdater);
                if (connectDb())
                    _dataHolder.SendInfoMessage(Properties.Resources.DBConnectedUpdating);
                else
                {
                    _dataHolder.SendCommandResult(react, false, addInfo: Properties.Resources.ConnectionFaild);
                    safeCloseSSHTunnel();
                    return;
                }

                // updateFirmwareInternal gets the list by reference and appends each installed
                // file to it.
                result = updateFirmwareInternal(react, ref addInfo);

                safeCloseSSHTunnel();
            }

            // The result carries the installed file names as a parenthesised list: kdApp and
            // 2PICfw.hex give "(kdApp, 2PICfw.hex)", and nothing installed gives "()".
            _dataHolder.SendCommandResult(react, result, string.Format("({0})", string.Join(", ", addInfo.ToArray())));
        }

        /// <summary>
        /// Обновление прошивки
        /// </summary>
        /// <param name="react">Команда</param>
        /// <param name="addInfo">Дополнительная информация об обновлении</param>
        private bool updateFirmwareInternal(Msg react, ref List<string> addInfo)
        {
            var pathToUpdateFiles = react.GetParam("path");

            // CopyFileAndWaitUntilInstalled returns a nullable bool. True records the file name,
            // false stops the update with false, and null leaves addInfo unchanged and moves on.
            // The else pairs with the inner if, so it is reached only for false.
            var result = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, pathToUpdateFiles, "kdApp");
            if (result != null )
                if(result.Value)
                    addInfo.Add("kdApp");
                else
                    return false;

            // The PIC file name depends on GetPicVersion, and its copy passes an extra argument of
            // 5 that the kdApp copy does not. The method returns true even if both copies returned
            // null.
            var filename = GetPicVersion() + "PICfw.hex";
            result = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, pathToUpdateFiles, filename, 5);
            if (result != null)
                if (result.Value)
                    addInfo.Add(filename);
                else
                    return false;

            return true;
        }

        /// <summary>
        /// Обновление прошивки на основе пакета
        /// </summary>
        /// <param name="react">Команда</param>
        /// <param name="addInfo">Дополнитнльная информация</param>
        /// <param name="packFileName">Имя пакета</param>
        private bool updateFirmwareInternalByOnePack(Msg react, List<string> addInfo, string packFileName)
        {
            var pathToUpdateFiles = react.GetParam("path");

            // Connection details come from the controller parameters; _use_ssh must equal exactly
            // 1 to enable SSH.
            var ip = _dataHolder.Params.Value.GetParam("_ip");
            var useSSH = _dataHolder.Params.Value.GetParamAsInt32("_use_ssh") == 1;
            var privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");

            // The private key may be stored either Base64-encoded or as plain text; only a value
            // that passes Base64.IsBase64 is decoded.
            if (Base64.IsBase64(privateKey))
                privateKey = Base64.DecodeFrom64(privateKey);
            

            // BaseFtpUtils.Create receives the address, the SSH flag, the fixed user name and the
            // key. The same ftp object serves the delete and every upload that follows.
            var ftp = BaseFtpUtils.Create(ip, useSSH, "NDRintll", privateKey);

            // The unversioned PICfw.hex on the server is deleted before the uploads, and the
            // result of the delete is not checked.
            ftp.DeleteFileOnFtpServer("PICfw.hex");

            //Загрузка прошивки контроллера
            if (ftp.CopyFileToFtp(GetPicVersion() + "PICfw.hex", pathToUpdateFiles))
                _dataHolder.SendInfoMessage(string.Format(Properties.Resources.FileUploadedSuccessfully, Path.Combine(pathToUpdateFiles, GetPicVersion() + "PICfw.hex")));

            //загрузка файла хэш-суммы
            var hashFilePath = Path.Combine(pathToUpdateFiles, "checksum.md5");
            // The PIC firmware upload above only produces an info message and never fails the
            // update. The checksum, when present locally, and the pack itself must both upload, or
            // the method returns false.
            if (File.Exists(hashFilePath))
            {
                if (!ftp.CopyFileToFtp("checksum.md5", pathToUpdateFiles))
                    return false;
                _dataHolder.SendInfoMessage(string.Format(Properties.Resources.FileUploadedSuccessfully, hashFilePath));
            }

            //загрузка пакета
            if (!ftp.CopyFileToFtp(packFileName, pathToUpdateFiles))
                return false;

            // Each successful upload is announced with the full local path of the file.
            _dataHolder.SendInfoMessage(string.Format(Properties.Resources.FileUploadedSuccessfully, Path.Combine(pathToUpdateFiles, packFileName)));


            // Only after every required upload has succeeded is the pack recorded and
            // DisableRightsSynchronizationAfterConnection(true) called.
            addInfo.Add(packFileName);
            DisableRightsSynchronizationAfterConnection(true);

            return true;
        }

        #region Контроллер

        /// <summary>
        /// Структура запроса доступа
        /// </summary>
        private class AccessRequestStruct
        {
            /// <summary>
            /// Идентификатор события
            /// </summary>
            internal byte[] EventId;

            /// <summary>
            /// Ридер
            /// </summary>
            internal Reader Reader;

            /// <summary>
            /// Фактический пользователь
            /// </summary>
            internal User User;

            /// <summary>
            /// Попытка
            /// </summary>
            internal int Trial;

            /// <summary>
            /// Карта
            /// </summary>
            internal ulong Card;

            /// <summary>
            /// Карта в байтах
            /// </summary>
            internal byte[] CardBytes;

            /// <summary>
            /// Код объекта
            /// </summary>
            internal ulong FacilityCode;

            /// <summary>
            /// Номер считывателя с пином
            /// </summary>
            internal byte PinReaderNumber;

            /// <summary>
            /// Номер считывателя с идентификатором
            /// </summary>
            internal byte OtherReaderNumber;

            /// <summary>
            /// Значение, говорящее о подозрительном поведении
            /// </summary>
            internal bool SuspeciousBehavior;

            /// <summary>
            /// Фактор второго уровня идентификации
            /// </summary>
            internal SiteManager.SecondAuthFactor SecondAuthenticationFactor;

            /// <summary>
            /// Истина, если используется кодовый замок
            /// </summary>
            internal bool isAccessCode;

            /// <summary>
            /// Конструктор
            /// </summary>
            internal AccessRequestStruct()
            {
                // Trial starts at zero; the other fields keep their defaults until the caller
                // fills them.
                Trial = 0;
            }
        }

        /// <summary>
        /// Запрос на установку охраны в режиме OnLine
        /// </summary>
        private class OnlineModeZoneRequest
        {
            /// <summary>
            /// Дата запроса
            /// </summary>
            internal readonly DateTime DateTime;

            /// <summary>
            /// Ридер
            /// </summary>
            internal Reader Reader;

            /// <summary>
            /// Карта
            /// </summary>
            internal ulong Card;

            /// <summary>
            /// КО
            /// </summary>
            internal ulong FacilityCode;

            /// <summary>
            /// Конструктор
            /// </summary>
            internal OnlineModeZoneRequest()
            {
                // The request time is fixed once at construction, in local time, and cannot change
                // afterwards because the field is readonly.
                DateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Запрос на операторное постановку на охрану/снятие с охраны в режиме OnLine
        /// </summary>
        private class OnlineModeZoneRequestToOperator
        {
            /// <summary>
            /// Дата запроса
            /// </summary>
            internal readonly DateTime DateTime;

            /// <summary>
            /// Идентификатор события
            /// </summary>
            internal byte[] EventId;

            /// <summary>
            /// Поставить на охрану
            /// </summary>
            internal bool ToArm;

            /// <summary>
            /// Номер зоны охраны
            /// </summary>
            internal int ZoneNumber;

            /// <summary>
            /// Ридер
            /// </summary>
            internal Reader Reader;

            /// <summary>
            /// Пользователь
            /// </summary>
            internal User User;

            /// <summary>
            /// Карта
            /// </summary>
            internal ulong Card;

            /// <summary>
            /// КО
            /// </summary>
            internal ulong FacilityCode;

            /// <summary>
            /// Конструктор
            /// </summary>
            internal OnlineModeZoneRequestToOperator()
            {
                // As with OnlineModeZoneRequest, the time is fixed at creation in local time.
                DateTime = DateTime.Now;
            }
        }

        #region Результат проверки прав на зону

        /// <summary>
        /// Результат проверки прав на зону
        /// </summary>
        private enum CheckUserZoneRightsResult
        {
            /// <summary>
            /// Зона, действия по зоне разрешены
            /// </summary>
            ZONE_ACTION_ALLOWED,

            /// <summary>
            /// Только доступ
            /// </summary>
            ONLY_ACCESS_ALLOWED,

            /// <summary>
            /// Нет доступа
            /// </summary>
            NO_ACCESS_AT_ALL
        }

        #endregion

        #region Пользователи

        /// <summary>
        /// Структура с подготовленными SQL-запросами по пользователю
        /// </summary>
        private class UserSql
        {
            /// <summary>
            /// Запрос на удаление пользователя
            /// </summary>
            internal string DeleteId { get; set; }

            /// <summary>
            /// Запрос на добавление пользователя
            /// </summary>
            internal string InsertAxxPerson { get; set; }

            /// <summary>
            /// Запросы на добавление карт пользователя
            /// </summary>
            internal List<string> InsertKdCards { get; private set; }

            /// <summary>
            /// Запросы на добавление связей пользователя и уровней доступа
            /// </summary>
            internal List<string> InsertAxxPersonToAccessLevel { get; private set; }

            /// <summary>
            /// Конструктор
            /// </summary>
            internal UserSql()
            {
                // Both lists are created here and have private setters, so they are never null;
                // callers add statements to them instead of replacing them.
                InsertKdCards = new List<string>();
                InsertAxxPersonToAccessLevel = new List<string>();
            }
        }

        #endregion

        #region Временные зоны

        /// <summary>
        /// Структура с подготовленными SQL-запросами по временной зоне
        /// </summary>
        private class TimezoneSql
        {
            /// <summary>
            /// Номер секции FLASH-памяти контроллера
            /// </summary>
            internal int Number { get; set; }

            /// <summary>
            /// Запросы на добавление интервалов
            /// </summary>
            internal List<string> InsertIntervals { get; set; }

            /// <summary>
            /// Запрос на обновление хэш-кода
            /// </summary>
            internal string UpdateHashCode { get; set; }
        }

        #endregion

        #region Уровни доступа

        /// <summary>
        /// Структура с подготовленными SQL-запросами по уровню доступа
        /// </summary>
        private class LevelSql
        {
            /// <summary>
            /// Номер секции FLASH-памяти контроллера
            /// </summary>
            internal int Number { get; set; }

            /// <summary>
            /// Запросы на добавление элементов уровня доступа
            /// </summary>
            internal List<string> InsertAccessLevelItems { get; set; }

            /// <summary>
            /// Запросы на добавление элементов уровня доступа для КONE
            /// </summary>
            internal List<string> InsertAccessLevelKoneItems { get; set; }

            /// <summary>
            /// Запрос на обновление хэш-кода
            /// </summary>
            internal string UpdateHashCode { get; set; }
        }

        #endregion

        /// <summary>
        /// Результат обновление и ожидания значения из папки
        /// </summary>
        private enum UpdateAndWaitResult
        {
            /// <summary>
            /// Время ожидания истекло
            /// </summary>
            Timeout,

            /// <summary>
            /// Успешное применение обновления
            /// </summary>
            Success,

            /// <summary>
            /// Не удалось применить обновление
            /// </summary>
            Failure
        }

        #endregion
    }
}
