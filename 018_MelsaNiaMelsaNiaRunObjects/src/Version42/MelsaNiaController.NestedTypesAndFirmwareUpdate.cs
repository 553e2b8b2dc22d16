/*
 * Uploads elevator access masks for a KONE group into the controller's MySQL tables, tells the
 * controller to apply them, and updates the controller firmware. Each mask upload empties its
 * table, loads the group settings named by the controller's _kone_group parameter and writes rows
 * for connections 1 and 2. It then writes a code into kdUpdateConf.extOpt through
 * updateFieldAndWaitUntilChanged and stops at the first result other than Success. The global
 * masks are signalled after each connection; the specific masks are signalled after both
 * connections are written. The clear methods only signal their code. updateFirmware picks one of
 * three upload paths by which pack file exists in the given folder, and reports the uploaded file
 * names in the command result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.DirectoryServices;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using DRAREREX.Misc;
using DRAREREX.Objects.Core;
using DRAREREX.Objects.Interfaces.Readers;
using LTST.Module.Common;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using MySql.Data.Types;
using JaldeRen;

using MelsaNia.MelsaNiaRun;
using MelsaNia.MelsaNiaRun.Controller.Cards;
using MelsaNia.MelsaNiaRun.Controller.EventHandlers;
using MelsaNia.MelsaNiaRun.Controller.Packets;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Dependency.Identifiers;
using MelsaNia.MelsaNiaRun.Dependency.ValueScopes;
using MelsaNia.MelsaNiaRun.Dependency.Version;
using MelsaNia.MelsaNiaRun.Dependency.Wrappers;
using MelsaNia.MelsaNiaRun.HelpClasses;
using MelsaNia.MelsaNiaRun.HelpClasses.LogRecords;
using MelsaNia.MelsaNiaRun.KONE.Deadline;
using MelsaNia.MelsaNiaRun.KONE.Deadline.Gate;
using MelsaNia.MelsaNiaRun.KONE.Deadline.Zone;
using MelsaNia.MelsaNiaRun.KONE.EventHandlers;
using MelsaNia.MelsaNiaRun.KONE.Packets;
using MelsaNia.MelsaNiaRun.KONE.SharedOnly;
using MelsaNia.MelsaNiaRun.KONE.SharedOnly.Cards;
using MelsaNia.MelsaNiaRun.KONE.SharedOnly.Packets;
using MelsaNia.MelsaNiaRun.Menu;
using MelsaNia.MelsaNiaRun.MessageSending;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version42.Controller;
using MelsaNia.MelsaNiaRun.Objects.Version42.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Remoting;
using MelsaNia.MelsaNiaRun.SiteManager.SiteObjects;
using MelsaNia.MelsaNiaRun.UnhandledCardsReader.SiteObjects;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    /// <summary>
    ///     Объект конкретного исполнения
    /// </summary>
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region KONE mask methods

        /// <summary>
        /// Загрузка маски обслуживания СОР для одного контроллера KONE
        /// </summary>
        /// <param name="copSettings">настройки СОР</param>
        /// <param name="koneGroup">список объектов KONE</param>
        /// <param name="conn">коннект, к которому подключен СОР</param>
        /// <returns>успешность загрузки</returns>
        private bool writeCopSpecMask(Msg copSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            // When _use_mask is false nothing is written and true is returned, so this COP counts
            // as uploaded without any rows of its own.
            if (!copSettings.GetParamAsBool("_use_mask")) return true;

            // Column prefixes in the FLOOR table of the COP settings that hold the front and rear
            // destinations: connection 1 reads c3/c4 and connection 2 reads c1/c2, the opposite
            // pairing to writeDopCtMask.
            string allow_front_ref;
            string allow_rear_ref;
            switch (conn)
            {
                case 1:
                    allow_front_ref = "c3";
                    allow_rear_ref = "c4";
                    break;
                case 2:
                    allow_front_ref = "c1";
                    allow_rear_ref = "c2";
                    break;
                default:
                    // должно было быть обработано при подключении, но лучше перестраховаться
                    return false;
            }

            // Throws if the dictionary has no MELSANIA_KONE_GROUP entry or that list is empty;
            // only the first item is used.
            Msg kONEGroup = koneGroup["MELSANIA_KONE_GROUP"][0];

            int copId = copSettings.GetParamAsInt32("_elevator_id");
            int koneGroupNumber = kONEGroup.GetParamAsInt32("_number");

            const string floor_variable = "FLOOR";
            // Row count of the FLOOR table in the COP settings; row i pairs an Intellect floor id
            // with the destination values at the same index.
            int floorCount = MsgUtils.GetParamAsInt32(copSettings, floor_variable, "id", "count");
            // KONE floor numbers that already got a row, so the second loop does not write the
            // same floor again.
            HashSet<int> copFloors = new HashSet<int>();

            // Every INSERT is appended to one CommandText and sent in a single execution at the
            // end.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                for (int i = 0; i < floorCount; i++)
                {
                    string floorIntellectId = copSettings.GetParam(floor_variable, "id", i);
                    // The floor list is checked on each row; without it every row is skipped and
                    // only the zero rows of the second loop are written.
                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorInKONE = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    // A COP floor that is not configured in the KONE group produces no row.
                    if (floorInKONE == null) continue;
                    int koneFloorNumber = floorInKONE.GetParamAsInt32("_floor_id");
                    copFloors.Add(koneFloorNumber);
                    bool frontSide = floorInKONE.GetParamAsBool("_front_side_served");
                    bool rearSide = floorInKONE.GetParamAsBool("_rear_side_served");
                    // A side the floor does not serve gets 0 instead of its configured value.
                    int allowedDestinationFront = frontSide ? MsgUtils.GetParamAsInt32(copSettings, floor_variable, allow_front_ref, i) : 0;
                    int allowedDestinationRear = rearSide ? MsgUtils.GetParamAsInt32(copSettings, floor_variable, allow_rear_ref, i) : 0;

                    // Values are formatted straight into the SQL, and systemState receives the
                    // connection number; connection 2, elevator 3, group 1, floor 4, front 15,
                    // rear 0 gives VALUES (2, 3, 1, 4, 15, 0).
                    cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "keCopSpecificAccessMask", "systemState", "elevatorId", "elevatorGroupId", "floor", "allowedDestinationFront", "allowedDestinationRear",
                        conn, copId, koneGroupNumber, koneFloorNumber, allowedDestinationFront, allowedDestinationRear);
                }

                // Each floor number from 1 to _floor_count - 1 without a row gets one with zero
                // front and rear; for _floor_count 5 and explicit floors {2, 3}, rows for floors 1
                // and 4 are added.
                int floorsOfGroup = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int i = 1; i < floorsOfGroup; i++)
                {
                    if (copFloors.Contains(i)) continue;
                    cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "keCopSpecificAccessMask", "systemState", "elevatorId", "elevatorGroupId", "floor", "allowedDestinationFront", "allowedDestinationRear",
                        conn, copId, koneGroupNumber, i, 0, 0);
                }

                // No database call is made when neither loop produced a statement, e.g. with no
                // matched floors and _floor_count of 1 or less.
                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }
            }

            // Only the rows are stored here; sendCopSpecMask signals the controller afterwards.
            return true;
        }


        /// <summary>
        /// Выгружает в БД специфичную маску ДОП
        /// </summary>
        /// <param name="dopCtSettings">Настройки координатора терминалов</param>
        /// <param name="koneGroup">список объектов KONE</param>
        /// <param name="conn">коннект, к которому подключен ДОП(CT)</param>
        /// <returns>Верен ли результат загрузки маски</returns>
        private bool writeDopCtMask(Msg dopCtSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
        {
            string allow_front_ref;         // ссылка на выходящие параметры для дверей спереди
            string allow_rear_ref;          // ссылка на выходящие параметры для дверей сзади

            // Connection 1 reads c1/c2 and connection 2 reads c3/c4 from the FLOOR table of the
            // terminal coordinator settings.
            switch (conn)
            {
                case 1:
                    allow_front_ref = "c1";
                    allow_rear_ref = "c2";
                    break;
                case 2:
                    allow_front_ref = "c3";
                    allow_rear_ref = "c4";
                    break;
                default:
                    // должно было быть обработано при подключении, но лучше перестраховаться
                    return false;
            }

            string dopIntellectId = dopCtSettings.GetParam("parent_id"); // фильтр по значению внутри выбранной группы
            // Throws if the group has no MELSANIA_KONE_GROUP_DOP list; a missing DOP item returns
            // false before any SQL is built.
            Msg dopInKONE = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
            if (dopInKONE == null)
            {
                return false;
                // назначенного дополнительного вызывного поста не существует либо ещё не прочитаны настройки для выбранного комплекса
            }

            const string floorVariable = "FLOOR";
            // The row count comes from the coordinator settings, but the floor id at index i is
            // read from the DOP object, so both FLOOR tables are indexed in parallel.
            int floorCount = MsgUtils.GetParamAsInt32(dopCtSettings, floorVariable, "id", "count");
            HashSet<int> copFloors = new HashSet<int>();

            // получаем terminalId, floorId, callType на основании нового формата настроек.
            string terminalId = dopInKONE.GetParam("_terminal_id");

            string dopFloorIntellectId = dopInKONE.GetParam("_floor_id");
            // The DOP's own floor must be in the group floor list, otherwise nothing is written;
            // its _floor_id fills the dopFloorId column.
            Msg dopFloorInKONE = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
            if (dopFloorInKONE == null) return false;

            string floorId = dopFloorInKONE.GetParam("_floor_id");

            string ctIntellectId = dopCtSettings.GetParam("_call_type");
            // The call type chosen in the coordinator settings is resolved to its KONE _number.
            Msg dopCTInKONE = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct => ct.SourceId == ctIntellectId);
            if (dopCTInKONE == null) return false;

            string callType = dopCTInKONE.GetParam("_number");

            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // The three values are bound once as parameters, and their placeholder names are
                // written as text into every INSERT, so all rows share the same terminal, floor
                // and call type.
                cmd.Parameters.AddWithValue("@terminalId", terminalId);
                cmd.Parameters.AddWithValue("@floorId", floorId);
                cmd.Parameters.AddWithValue("@callType", callType);

                for (int i = 0; i < floorCount; i++)
                {
                    string floorIntellectId = dopInKONE.GetParam(floorVariable, "id", i);
                    if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR")) continue;
                    Msg floorInKONE = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
                    if (floorInKONE == null) continue;
                    int koneFloorNumber = floorInKONE.GetParamAsInt32("_floor_id");
                    copFloors.Add(koneFloorNumber);
                    // Unlike the COP mask, both sides are taken as configured, without checking
                    // which sides the floor serves.
                    int allowedDestinationFront = MsgUtils.GetParamAsInt32(dopCtSettings, floorVariable, allow_front_ref, i);
                    int allowedDestinationRear = MsgUtils.GetParamAsInt32(dopCtSettings, floorVariable, allow_rear_ref, i);

                    // Connection 1, floor 6, front 7, rear 0 gives VALUES (1, @terminalId,
                    // @floorId, 6, @callType, 7, 0).
                    cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
                        "keDopSpecificAccessMaskWithCallTypes", "systemState", "dopId", "dopFloorId",
                        "floor", "callType", "allowedDestinationFront", "allowedDestinationRear",
                        conn, "@terminalId", "@floorId", koneFloorNumber, "@callType", allowedDestinationFront, allowedDestinationRear);
                }

                // Same zero filling as in writeCopSpecMask for floors 1 to _floor_count - 1 not
                // written above; throws if MELSANIA_KONE_GROUP is missing.
                int floorsOfGroup = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
                for (int i = 1; i < floorsOfGroup; i++)
                {
                    if (copFloors.Contains(i)) continue;
                    cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, {9}, {10}, {11}, {12}, {13}, {14});\r\n",
                        "keDopSpecificAccessMaskWithCallTypes", "systemState", "dopId", "dopFloorId",
                        "floor", "callType", "allowedDestinationFront", "allowedDestinationRear",
                        conn, "@terminalId", "@floorId", i, "@callType", 0, 0);
                }

                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }
            }

            return true;
        }

        /// <summary>
        /// Загружает в контроллер глобальную маску ДОП
        /// </summary>
        /// <returns>загружена ли маска</returns>
        private bool sendDopGlobalMask(Msg react)
        {
            // Очищаем
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // The table is emptied before the settings are looked up, so any later false
                // return leaves it empty.
                cmd.CommandText = string.Format("DELETE FROM {0}", "keDopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            // The group id comes from this controller's _kone_group parameter, while
            // disconnectWithEvriDors takes it from the react source id.
            string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroup)) return false;
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroup);
            if (koneGroupSettings == null) return false; // настройки не найдены
            // загружаем в контроллер настройки глобальной маски ДОП для коннекта 1            
            if (!writeDopGlobalMask(koneGroupSettings, 1)) return false;

            // Code 2101 is written into kdUpdateConf.extOpt and the field is waited on for up to
            // APPLY_TIMEOUT; connection 2 is written only after this reports Success, and Timeout
            // or Failure is logged and returns false.
            UpdateAndWaitResult checkGm = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2101, APPLY_TIMEOUT);
            if (checkGm != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", checkGm);
                return false; // таблица глобальной маски первого коннекта не обновилась
            }

            // загружаем в контроллер настройки глобальной маски ДОП для коннекта 2
            if (!writeDopGlobalMask(koneGroupSettings, 2)) return false;
            // Code 2102 is the connection 2 counterpart of 2101.
            checkGm = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2102, APPLY_TIMEOUT);
            if (checkGm != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", checkGm);
                return false; // таблица глобальной маски второго коннекта не обновилась
            }

            // всё OK
            return true;
        }

        /// <summary>
        /// Загружает в контроллер глобальную маску СОР
        /// </summary>
        /// <returns>загружена ли маска</returns>
        private bool sendCopGlobalMask(Msg react)
        {
            // Очищаем
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // Same flow as sendDopGlobalMask, with table keCopGlobalAccessMask and codes 2105
                // and 2106.
                cmd.CommandText = string.Format("DELETE FROM {0}", "keCopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroup)) return false;
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroup);
            if (koneGroupSettings == null) return false; // настройки не найдены
            // загружаем в контроллер настройки глобальной маски СОР для коннекта 1            
            if (!writeCopGlobalMask(koneGroupSettings, 1)) return false;

            UpdateAndWaitResult checkGm = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2105, APPLY_TIMEOUT);
            if (checkGm != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", checkGm);
                return false; // таблица глобальной маски первого коннекта не обновилась
            }

            // загружаем в контроллер настройки глобальной маски СОР для коннекта 2
            if (!writeCopGlobalMask(koneGroupSettings, 2)) return false;
            checkGm = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2106, APPLY_TIMEOUT);
            if (checkGm != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", checkGm);
                return false; // таблица глобальной маски второго коннекта не обновилась
            }

            // всё OK
            return true;
        }

        /// <summary>
        /// Загружает в контроллер специфичную маску ДОП для всех DOP-объектов KONE из указанной группы
        /// </summary>
        /// <returns>загружена ли маска</returns>
        private bool sendDopSpecMask()
        {
            // Очищаем
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // Rows for every DOP object and both connections are written first; codes 2103 and
                // 2104 are then signalled in turn.
                cmd.CommandText = string.Format("DELETE FROM {0}", "keDopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroup)) return false;
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroup);
            if (koneGroupSettings == null) return false; // настройки не найдены

            // Throws if the group has no MELSANIA_KONE_GROUP_DOP list; an empty list writes no
            // rows but still signals both codes.
            foreach (Msg dopSetting in koneGroupSettings["MELSANIA_KONE_GROUP_DOP"])
            {
                // Отсылаем настройки масок для первого коннекта первого контроллера с маской вызывного поста                
                writeDopSpecMasks(dopSetting, koneGroupSettings, 1);
                // Отсылаем настройки масок для второго коннекта первого контроллера с маской вызывного поста                
                writeDopSpecMasks(dopSetting, koneGroupSettings, 2);
            }

            // Connection 2 (2104) is only signalled after connection 1 (2103) reports Success.
            UpdateAndWaitResult checkDopSm = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2103, APPLY_TIMEOUT);
            if (checkDopSm != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", checkDopSm);
                return false; // таблица первого коннекта не обновилась
            }
            checkDopSm = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2104, APPLY_TIMEOUT);
            if (checkDopSm != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", checkDopSm);
                return false; // таблица второго коннекта не обновилась
            }

            return true;
        }

        /// <summary>
        /// Загружает в контроллер специфичную маску СОР для всех СОР из списка
        /// </summary>
        /// <returns>загружена ли маска</returns>
        private bool sendCopSpecMask()
        {
            // Очищаем
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // keCopSpecificAccessMask is the table filled by writeCopSpecMask.
                cmd.CommandText = string.Format("DELETE FROM {0}", "keCopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroup)) return false;
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroup);
            if (koneGroupSettings == null) return false; // настройки не найдены

            // writeCopSpecMask is only called with connections 1 and 2 here, so its false branch
            // for other connection numbers is not reached and its result is not checked.
            foreach (Msg copSetting in koneGroupSettings["MELSANIA_KONE_GROUP_COP"])
            {
                // Отсылаем настройки масок для первого коннекта первого контроллера
                // с маской вызывного поста
                writeCopSpecMask(copSetting, koneGroupSettings, 1);
                // Отсылаем настройки масок для второго коннекта первого контроллера
                // с маской вызывного поста
                writeCopSpecMask(copSetting, koneGroupSettings, 2);
            }

            // Codes 2107 and 2108 apply the connection 1 and connection 2 tables, in that order.
            UpdateAndWaitResult check = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2107, APPLY_TIMEOUT);
            if (check != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", check);
                return false; // таблица первого коннекта не обновилась
            }
            check = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2108, APPLY_TIMEOUT);
            if (check != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", check);
                return false; // таблица второго коннекта не обновилась
            }

            return true;
        }

        /// <summary>
        /// Очищает глобальную маску ДОП в контроллере
        /// </summary>
        /// <returns>успешно ли очищена маска</returns>
        private bool clearDopGlobalMask(Msg react)
        {
            // Clearing only signals code 2111 and waits; no database rows are changed by this
            // method.
            UpdateAndWaitResult clearDop = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2111, APPLY_TIMEOUT);
            if (clearDop != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", clearDop);
                return false; // таблица глобальной маски ДОП не обновилась
            }
            return true;
        }

        /// <summary>
        /// Очищает глобальную маску СОР в контроллере
        /// </summary>
        /// <returns>успешно ли очищена маска</returns>
        private bool clearCopGlobalMask(Msg react)
        {
            // Code 2113 clears the COP global mask the same way.
            UpdateAndWaitResult clearCop = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2113, APPLY_TIMEOUT);
            if (clearCop != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", clearCop);
                return false; // таблица глобальной маски СОР не обновилась
            }
            return true;
        }

        /// <summary>
        /// Разрывает соединения со всеми коннектами во всех контроллерах KONE из группы указанной в react (необходимо перед загрузкой масок)
        /// </summary>
        /// <returns>успешно ли</returns>
        private bool disconnectWithEvriDors(Msg react)
        {
            // The group id is the react's source id; an unknown group returns false without
            // sending anything.
            string koneGroupId = react.SourceId;
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupId);
            if (koneGroupSettings == null) return false;
            Msg kONEGroup = koneGroupSettings["MELSANIA_KONE_GROUP"][0];
            // Throws if the group has no MELSANIA_KONE_GROUP item; the reconnection time is passed
            // to the packet as a byte.
            byte time = kONEGroup.GetParamAsByte("_time_of_reconnection");
            // отправили пакет отключения контроллеров всем контроллерам с учётом их стартового номера
            if (executeCommand(new DisconnectWithControllersPacket(1, time), 3, _dataHolder.IsAllLogLevel) == null)
            {
                // A null reply to the disconnect packet means the controller did not answer, so
                // every connection is closed and link lost is generated before returning false.
                safeCloseAllConnectionsAndGenerateLinkLost(true);
                return false; // не смогли отключиться перед загрузкой масок (контроллер не был на связи)
            }
            else
            {
                return true; // отправка пакета отключения контроллеров всем контроллерам удалась
            }
        }

        /// <summary>
        /// Очищает специфичную маску ДОП в контроллере
        /// </summary>
        /// <returns></returns>
        private bool clearDopSpecMask()
        {
            // Code 2112 clears the DOP specific mask.
            UpdateAndWaitResult clearDop = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2112, APPLY_TIMEOUT);
            if (clearDop != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", clearDop);
                return false; // таблица специфичной маски ДОП не обновилась
            }
            return true;
        }

        /// <summary>
        /// Очищает специфичную маску СОР в контроллере
        /// </summary>
        /// <returns></returns>
        private bool clearCopSpecMask()
        {
            // Code 2114 clears the COP specific mask.
            UpdateAndWaitResult clearCop = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2114, APPLY_TIMEOUT);
            if (clearCop != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", clearCop);
                return false; // таблица специфичной маски СОР не обновилась
            }
            return true;
        }

        #endregion

        #region Update commands

        /// <summary>
        /// Возвращает версию PIC, основываясь на версии этого контроллера
        /// </summary>
        /// <returns>код версии PIC</returns>
        internal string GetPicVersion()
        {
            // Returns an empty string when parameters are missing, the version is empty or it
            // starts with anything but 1 or 2; for _devFwVersion "2.3" it returns "2", which
            // callers turn into "2PICfw.hex", while an empty result gives "PICfw.hex".
            if (_dataHolder.Params.Value == null)
            {
                Program.Log.Warn("Missing controller parameters!");
                return "";
            }

            string version = _dataHolder.Params.Value.GetParam("_devFwVersion");
            if (version.Length == 0)
            {
                Program.Log.Warn("Missing version of PIC in controller parameters!");
                return "";
            }

            char firstCh = version[0];
            if (firstCh == '1' || firstCh == '2') return firstCh.ToString();
            return "";
        }

        /// <summary>
        /// Обновление контроллера
        /// </summary>
        private void updateFirmware(Msg react)
        {
            // Disconnection is delayed before the start event and any upload.
            delayDissconnection(120, true);

            List<string> addInfo = new List<string>();
            _dataHolder.SendCmdStartEvent(react);

            bool res;
            string path = react.GetParam("path");
            // The unprotect time only counts when _use_firewall is set.
            int unprotectTime = _dataHolder.Params.Value.GetParamAsBool("_use_firewall")
                ? _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time")
                : 0;
            // The wait after a successful pack upload is (240 + unprotectTime) multiplied by
            // MIN_VIRTUAL_READER_NUMBER.
            int waitingTimeForFwUpdate = (240 + unprotectTime)
                                                *MelsaNiaController.MIN_VIRTUAL_READER_NUMBER;

            // update_auto.tar.cpt takes precedence over update_4reboot.tar.cpt; if neither exists
            // the files are installed one by one through the database. A failed pack upload skips
            // the close and the wait and goes straight to the result.
            if (File.Exists(Path.Combine(path, "update_auto.tar.cpt")))
            {
                res = updateFirmwareInternalByOnePack(react, addInfo, "update_auto.tar.cpt");
                if (res)
                {
                    _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
                    _dataHolder.WaitingForUpdate(waitingTimeForFwUpdate);
                }
            }
            else if (File.Exists(Path.Combine(path, "update_4reboot.tar.cpt")))
            {
                res = updateFirmwareInternalByOnePack(react, addInfo, "update_4reboot.tar.cpt");
                if (res)
                {
                    // res is replaced by the restart result, so a failed restart reports failure
                    // even though the pack was uploaded; the info message, close and wait still
                    // follow.
                    res = handleRestartReact(new Msg(react.SourceType, react.SourceId, "RESTART_FULL"), Resources.OnDemand);
                    _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
                    _dataHolder.WaitingForUpdate(waitingTimeForFwUpdate);
                }
            }
            else
            {
                // Here connections are closed with false, unlike the pack branches, and the
                // database is connected again for the per-file install.
                safeCloseAllConnectionsAndGenerateLinkLost(false, Resources.ByUpdater);
                if (connectDb())
                {
                    _dataHolder.SendInfoMessage(Resources.DBConnectedUpdating);
                }
                else
                {
                    // After a failed database connect the result is sent here and the method
                    // returns, so the final SendCommandResult is not reached.
                    _dataHolder.SendCommandResult(react, false, null, Resources.ConnectionFaild);
                    safeCloseSSHTunnel();
                    return;
                }

                res = updateFirmwareInternal(react, ref addInfo);
                safeCloseSSHTunnel();
            }

            // addInfo lists what was uploaded or installed, e.g. "(kdApp, 2PICfw.hex)" or
            // "(update_auto.tar.cpt)".
            _dataHolder.SendCommandResult(react, res, string.Format("({0})", string.Join(", ", addInfo.ToArray())));
        }

        /// <summary>
        /// Обновление вне автомата
        /// </summary>
        /// <returns></returns>
        private bool updateFirmwareInternal(Msg react, ref List<string> addInfo)
        {
            string path = react.GetParam("path");

            // CopyFileAndWaitUntilInstalled returns null, true or false: null leaves the file out
            // of addInfo and carries on, false stops the update, and true records the file name.
            bool? res = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, path, "kdApp", 1);
            if (res != null)
            {
                if (res.Value)
                {
                    addInfo.Add("kdApp");
                }
                else
                {
                    return false;
                }
            }

            // An unknown PIC version yields plain "PICfw.hex".
            string picVersionFileName = GetPicVersion() + "PICfw.hex";            

            res = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, path, picVersionFileName, 5); // грузим для 2 и более коннекта            
            if (res != null)
            {
                if (res.Value)
                {
                    addInfo.Add(picVersionFileName);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Обновление вне автомата одним пакетом
        /// </summary>
        /// <returns></returns>
        private bool updateFirmwareInternalByOnePack(Msg react, List<string> addInfo, string packFileName)
        {
            string path = react.GetParam("path");
            // Host, SSH flag and private key come from the controller parameters; the key is
            // decoded first when it is Base64.
            string host = _dataHolder.Params.Value.GetParam("_ip");
            bool useSsh = _dataHolder.Params.Value.GetParamAsInt32("_use_ssh") == 1;
            string privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
            if (Base64.IsBase64(privateKey)) privateKey = Base64.DecodeFrom64(privateKey);

            BaseFtpUtils ftp = BaseFtpUtils.Create(host, useSsh, "NDRintll",                            
                privateKey);

            // The unversioned PIC file on the server is deleted, then the versioned local file is
            // uploaded; a failed PIC upload only suppresses the info message and does not stop the
            // update.
            ftp.DeleteFileOnFtpServer("PICfw.hex");

            if (ftp.CopyFileToFtp(GetPicVersion() + "PICfw.hex", path))
            {
                _dataHolder.SendInfoMessage(string.Format(Resources.FileUploadedSuccessfully, Path.Combine(path, GetPicVersion() + "PICfw.hex")));
            }

            string md5File = Path.Combine(path, "checksum.md5");
            // The checksum file is optional, but if it exists and its upload fails, the whole
            // update fails.
            if (File.Exists(md5File))
            {
                if (!ftp.CopyFileToFtp("checksum.md5", path))
                {
                    return false;
                }
                _dataHolder.SendInfoMessage(string.Format(Resources.FileUploadedSuccessfully, md5File));
            }

            // The pack itself is required; its name goes into addInfo only after a successful
            // upload.
            if (!ftp.CopyFileToFtp(packFileName, path))
            {
                return false;
            }

            _dataHolder.SendInfoMessage(string.Format(Resources.FileUploadedSuccessfully, Path.Combine(path, packFileName)));
            addInfo.Add(packFileName);

            // Необходимо выключить обновление прав при подключении, чтобы сервер приложений не пытался записывать что-то в пакет прав, при его работе, что прерывает его установку контроллером            
            DisableRightsSynchronizationAfterConnection(true);

            return true;
        }
        #endregion

        #region Local sub-classes

        /// <summary>
        ///     Хранит в себе параметры для запроса доступа
        /// </summary>
        private class AccessRequestStruct
        {
            /// <summary>
            /// Trial starts at zero; every other field keeps its default until the caller sets it.
            /// </summary>
            internal AccessRequestStruct()
            {
                this.Trial = 0;
            }

            internal byte[] EventId;
            internal Reader Reader;
            internal User User;
            internal int Trial;
            internal ulong Card;
            internal byte[] CardBytes;
            internal ulong FacilityCode;
            internal byte PinReaderNumber;
            internal bool SuspeciousBehavior;
            internal SiteManager.SecondAuthFactor SecondAuthenticationFactor;
        }

        /// <summary>
        /// Holds the reader and card of a zone request, together with a creation time fixed in the
        /// constructor from local DateTime.Now.
        /// </summary>
        private class OnlineModeZoneRequest
        {
            internal OnlineModeZoneRequest()
            {
                DateTime = DateTime.Now;
            }

            internal readonly DateTime DateTime;

            internal Reader Reader;
            internal ulong Card;
            internal ulong FacilityCode;
        }

        /// <summary>
        ///     Хранит полученный онлайн запрос на постановку зоны от оператора
        /// </summary>
        private class OnlineModeZoneRequestToOperator
        {
            internal OnlineModeZoneRequestToOperator()
            {
                DateTime = DateTime.Now;
            }

            /// <summary>
            /// Set once in the constructor from local DateTime.Now and readonly afterwards.
            /// </summary>
            internal readonly DateTime DateTime;

            internal byte[] EventId;
            internal bool ToArm;
            internal int ZoneNumber;
            internal Reader Reader;
            internal User User;
            internal ulong Card;
            internal ulong FacilityCode;
        }

        #endregion Local sub-classes

        #region User-Table-Defined Enumerates

        private enum CheckUserZoneRightsResult
        {
            ZONE_ACTION_ALLOWED,
            ONLY_ACCESS_ALLOWED,
            NO_ACCESS_AT_ALL
        }

        #endregion

        #region Nested type: LevelSql

        /// <summary>
        /// Holds the generated INSERT statements and the update hash for one access level; the
        /// constructor creates no lists, so they stay null until assigned.
        /// </summary>
        private class LevelSql
        {
            internal LevelSql()
            {
            }

            internal int Number { get; set; }

            internal List<string> InsertAccessLevelItems { get; set; }
            internal List<string> InsertAccessLevelKoneItems { get; set; }            
            /// <summary>
            ///     Хэш-код, вычисляемый путем сложения хэшкодов всех TZ-записей,
            ///     и используемый для определения необходимости обновлении CRC в таблице уровней
            /// </summary>
            internal string UpdateHashCode { get; set; }
        }

        #endregion

        #region UPDATE-DS

        #region Nested type: TimezoneSql

        /// <summary>
        /// Same shape as LevelSql for one time zone; InsertIntervals stays null until assigned.
        /// </summary>
        private class TimezoneSql
        {
            internal TimezoneSql()
            {
            }

            internal int Number { get; set; }

            internal List<string> InsertIntervals { get; set; }

            /// <summary>
            ///     Хэш-код, вычисляемый путем сложения хэшкодов всех TZ-записей,
            ///     и используемый для определения необходимости обновлении CRC в таблице временных зон
            /// </summary>
            internal string UpdateHashCode { get; set; }
        }

        #endregion

        #region Nested type: UserSql

        /// <summary>
        /// Both list properties are created in the constructor and have private setters, so they
        /// are never null; DeleteId and InsertAxxPerson start as null.
        /// </summary>
        private class UserSql
        {
            internal UserSql()
            {
                InsertKdCards = new List<string>();
                InsertAxxPersonToAccessLevel = new List<string>();
            }

            internal string DeleteId { get; set; }
            internal string InsertAxxPerson { get; set; }
            //внутри содержится sql-команда добавления карты в таблицу kdCard
            internal List<string> InsertKdCards { get; private set; }
            internal List<string> InsertAxxPersonToAccessLevel { get; private set; }
        }

        #endregion        

        /// <summary>
        /// Every caller in this file treats only Success as done; Timeout and Failure are logged
        /// and turn into false.
        /// </summary>
        private enum UpdateAndWaitResult { Timeout, Success, Failure }        
        #endregion
    }
}
