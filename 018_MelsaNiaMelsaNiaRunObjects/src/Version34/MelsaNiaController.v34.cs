/*
 * Builds elevator access masks for a KONE group in the controller's database, tells the controller
 * to load or clear them, and runs firmware updates. Each send method empties its mask table and
 * finds the group settings through the _kone_group parameter. It then calls the matching write
 * helper for connections 1 and 2 and writes an extOpt code to kdUpdateConf; any wait result other
 * than Success counts as failure. The write helpers insert one row per listed floor, then a deny
 * row for every other floor id, calling checkEvents between rows with the caller's
 * lastReadEventsTime. A firmware update takes one of three paths, chosen by which pack file exists
 * in the update folder.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using Algorithms.Cryptography;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.ExceptionHandler;
using MelsaNia.MelsaNiaRun.ExceptionManager;
using MelsaNia.MelsaNiaRun.Objects.IntellectTerminalServer;
using MelsaNia.MelsaNiaRun.Objects.IntellectWatchServer;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.KONE.Cop;
using MelsaNia.MelsaNiaRun.Objects.KONE.Dop;
using MelsaNia.MelsaNiaRun.Objects.KONE.Floor;
using MelsaNia.MelsaNiaRun.Objects.Version34.DataHolder;
using MelsaNia.MelsaNiaRun.Objects.Version34.FieldFormatConvertors;
using MelsaNia.MelsaNiaRun.Objects.Version34.FieldIndirectCaller;
using MelsaNia.MelsaNiaRun.Objects.Version34.FieldIndirectHandler;
using MelsaNia.MelsaNiaRun.Objects.Version34.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version34.StateHolder;
using MelsaNia.MelsaNiaRun.Objects.Version34.StateHolder.StateHandler;
using MelsaNia.MelsaNiaRun.Objects.Version34.StructsSerializers;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Properties;
using Newtonsoft.Json;
using MelsaNia.IntegrationOfNumberCardReader;
using MelsaNia.MelsaNiaRun.Objects.Version34.RequestsParser;
using Renci.SshNet;
using Renci.SshNet.Common;
using CardReaderState = MelsaNia.MelsaNiaRun.Objects.Version34.StateHolder.CardReaderState;
using FireSecurityState = MelsaNia.MelsaNiaRun.Objects.Version34.StateHolder.FireSecurityState;
using HwMonitoringState2 = MelsaNia.MelsaNiaRun.Objects.Version34.StateHolder.HwMonitoringState2;
using PinReaderState = MelsaNia.MelsaNiaRun.Objects.Version34.StateHolder.PinReaderState;
using StateHolder = MelsaNia.MelsaNiaRun.Objects.Version34.StateHolder.StateHolder;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
   public partial class MelsaNiaController
   {
      /// <summary>
      /// Writes one DOP's floor-specific mask rows for connection conn into
      /// keDopSpecificAccessMask. It returns true without writing when _use_mask is off. It returns
      /// false when conn is not 1 or 2, or when the DOP's own floor is missing from the group's
      /// floor list.
      /// </summary>
      private bool writeDopSpecMasks(ref DateTime lastReadEventsTime, Msg dopSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
      {
         if (!dopSettings.GetParamAsBool("_use_mask"))
            return true;
         string prefix1, prefix2;
         // The connection picks which permission columns of the FLOOR list are read: conn 1 reads
         // c3 (front) and c4 (rear), conn 2 reads c1 and c2.
         switch (conn)
         {
            case 1:
               prefix1 = "c3";
               prefix2 = "c4";
               break;
            case 2:
               prefix1 = "c1";
               prefix2 = "c2";
               break;
            default:
               return false;
         }

         string prefix = "FLOOR";
         int dopId = dopSettings.GetParamAsInt32("_terminal_id");
         string dopFloorIntellectId = dopSettings.GetParam("_floor_id");
         if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
            return false;
         // The DOP stores its floor as a source id; the matching floor entry supplies the numeric
         // _floor_id that is written as dopFloorId.
         Msg dopFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == dopFloorIntellectId);
         if (dopFloor == null)
            return false;
         int dopFloorId = dopFloor.GetParamAsInt32("_floor_id");

         // listCnt is the length of the FLOOR/id list; the id and the permission entries at the
         // same index i describe one floor.
         int listCnt = MsgUtils.GetParamAsInt32(dopSettings, prefix, "id", "count");
         HashSet<int> set = new HashSet<int>();
         for (int i = 0; i < listCnt; i++)
         {
            // checkEvents runs before each row with the shared timestamp passed by ref, so the
            // caller sees any change it makes to lastReadEventsTime during a long write.
            checkEvents(ref lastReadEventsTime);
            string floorIntellectId = dopSettings.GetParam(prefix, "id", i);
            if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
               continue;
            Msg floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
            // A list entry whose floor no longer matches a group floor is skipped and never added
            // to set, so the fill loop below gives it a deny row.
            if (floor == null)
               continue;
            int floorId = floor.GetParamAsInt32("_floor_id");
            // set records every floor that got an explicit row, so the fill loop does not insert a
            // second row for it.
            set.Add(floorId);
            bool floorFrontServedByElevator = floor.GetParamAsBool("_front_side_served");
            bool floorRearServedByElevator = floor.GetParamAsBool("_rear_side_served");
            // A side the floor does not serve is written as 0 whatever the setting says. Example:
            // a floor with front served and rear not served, with c3=1 and c4=1 on conn 1, gives
            // front 1 and rear 0.
            int isAllowedForDopFloorFront = floorFrontServedByElevator ? MsgUtils.GetParamAsInt32(dopSettings, prefix, prefix1, i) : 0;
            int isAllowedForDopFloorRear = floorRearServedByElevator ? MsgUtils.GetParamAsInt32(dopSettings, prefix, prefix2, i) : 0;
            using (var stateCmd = _dbConnection.CreateCommand())
            {
               // The table name, the column names and the six integer values are all formatted
               // into the statement text; no command parameters are used here.
               stateCmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})", "keDopSpecificAccessMask", "systemState", "dopId", "dopFloorId", "floor", "allowedDestinationFront", "allowedDestinationRear", conn, dopId, dopFloorId, floorId, isAllowedForDopFloorFront, isAllowedForDopFloorRear);
               DbUtils.ExecuteNonQueryAndLog(stateCmd);
            }
         }

         // запрещаем проезд с отсутствующих в списке этажей
         int floorCnt = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
         // Floor ids from 1 up to _floor_count minus one that were not listed get front 0 and rear
         // 0. Example: _floor_count 5 with set {2, 4} inserts deny rows for floors 1 and 3.
         for (int floorId = 1; floorId < floorCnt; floorId++)
         {
            if (set.Contains(floorId))
               continue;
            checkEvents(ref lastReadEventsTime);
            using (var stateCmd = _dbConnection.CreateCommand())
            {
               stateCmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})", "keDopSpecificAccessMask", "systemState", "dopId", "dopFloorId", "floor", "allowedDestinationFront", "allowedDestinationRear", conn, dopId, dopFloorId, floorId, 0, 0);
               DbUtils.ExecuteNonQueryAndLog(stateCmd);
            }
         }
         return true;
      }

      /// <summary>
      /// Same scheme as writeDopSpecMasks for one COP, writing to keCopSpecificAccessMask. Rows are
      /// keyed by the COP's _elevator_id and the group's _number instead of by a DOP and its floor.
      /// </summary>
      private bool writeCopSpecMask(ref DateTime lastReadEventsTime, Msg copSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
      {
         if (!copSettings.GetParamAsBool("_use_mask"))
            return true;
         string prefix1, prefix2;
         switch (conn)
         {
            case 1:
               prefix1 = "c3";
               prefix2 = "c4";
               break;
            case 2:
               prefix1 = "c1";
               prefix2 = "c2";
               break;
            default:
               return false;
         }

         // The first MELSANIA_KONE_GROUP entry holds the group-wide settings; its _number becomes
         // elevatorGroupId on every row.
         Msg koneGroupSettings = koneGroup["MELSANIA_KONE_GROUP"][0];
         int copId = copSettings.GetParamAsInt32("_elevator_id");
         int copGroupId = koneGroupSettings.GetParamAsInt32("_number");

         string prefix = "FLOOR";
         int listCnt = MsgUtils.GetParamAsInt32(copSettings, prefix, "id", "count");
         HashSet<int> set = new HashSet<int>();
         for (int i = 0; i < listCnt; i++)
         {
            checkEvents(ref lastReadEventsTime);
            string floorIntellectId = copSettings.GetParam(prefix, "id", i);
            if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
               continue;
            Msg floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
            if (floor == null)
               continue;
            int floorId = floor.GetParamAsInt32("_floor_id");
            set.Add(floorId);
            bool floorFrontServedByElevator = floor.GetParamAsBool("_front_side_served");
            bool floorRearServedByElevator = floor.GetParamAsBool("_rear_side_served");
            // Same column choice as the DOP mask: conn 1 reads c3/c4, conn 2 reads c1/c2, and a
            // side the floor does not serve is written as 0.
            int isAllowedForCopFloorFront = floorFrontServedByElevator ? MsgUtils.GetParamAsInt32(copSettings, prefix, prefix1, i) : 0;
            int isAllowedForCopFloorRear = floorRearServedByElevator ? MsgUtils.GetParamAsInt32(copSettings, prefix, prefix2, i) : 0;
            using (var stateCmd = _dbConnection.CreateCommand())
            {
               stateCmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})", "keCopSpecificAccessMask", "systemState", "elevatorId", "elevatorGroupId", "floor", "allowedDestinationFront", "allowedDestinationRear", conn, copId, copGroupId, floorId, isAllowedForCopFloorFront, isAllowedForCopFloorRear);
               DbUtils.ExecuteNonQueryAndLog(stateCmd);
            }
         }

         // запрещаем проезд с отсутствующих в списке этажей
         int floorCnt = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
         // Every floor from 1 up to _floor_count minus one that is missing from this COP's list is
         // inserted with both sides denied.
         for (int floorId = 1; floorId < floorCnt; floorId++)
         {
            if (set.Contains(floorId))
               continue;
            checkEvents(ref lastReadEventsTime);
            using (var stateCmd = _dbConnection.CreateCommand())
            {
               stateCmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12})", "keCopSpecificAccessMask", "systemState", "elevatorId", "elevatorGroupId", "floor", "allowedDestinationFront", "allowedDestinationRear", conn, copId, copGroupId, floorId, 0, 0);
               DbUtils.ExecuteNonQueryAndLog(stateCmd);
            }
         }
         return true;
      }

      /// <summary>
      /// Writes the mask of one DOP for one call type into keDopSpecificAccessMaskWithCallTypes.
      /// The settings point to their DOP through parent_id and to a call type through _call_type.
      /// It returns false if the DOP, its floor or the call type is not found, and it has no
      /// _use_mask check.
      /// </summary>
      private bool writeDopCtMask(ref DateTime lastReadEventsTime, Msg dopCtSettings, Dictionary<string, List<Msg>> koneGroup, int conn)
      {
         string prefix1, prefix2;
         // Here the connections map the other way from the specific masks: conn 1 reads c1 (front)
         // and c2 (rear), conn 2 reads c3 and c4.
         switch (conn)
         {
            case 1:
               prefix1 = "c1";
               prefix2 = "c2";
               break;
            case 2:
               prefix1 = "c3";
               prefix2 = "c4";
               break;
            default:
               return false;
         }

         string dopIntellectId = dopCtSettings.GetParam("parent_id");
         Msg dop = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.SourceId == dopIntellectId);
         if (dop == null)
            return false;

         string prefix = "FLOOR";
         // The count, the floor ids and the permissions all come from the call-type settings,
         // indexed in parallel.
         int floorCnt = MsgUtils.GetParamAsInt32(dopCtSettings, prefix, "id", "count");
         HashSet<int> set = new HashSet<int>();
         // dopId, dopFloorId and ctId stay strings as read from the settings and are later bound
         // as command parameters.
         string dopId = dop.GetParam("_terminal_id");
         string dopFloorIntellectId = dop.GetParam("_floor_id");
         Msg dopFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.SourceId == dopFloorIntellectId);
         if (dopFloor == null)
            return false;
         string dopFloorId = dopFloor.GetParam("_floor_id");
         string ctIntellectId = dopCtSettings.GetParam("_call_type");
         Msg ct = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct1 => ct1.SourceId == ctIntellectId);
         if (ct == null)
            return false;
         string ctId = ct.GetParam("_number");

         for (int i = 0; i < floorCnt; i++)
         {
            checkEvents(ref lastReadEventsTime);
            string floorIntellectId = dopCtSettings.GetParam(prefix, "id", i);
            if (!koneGroup.ContainsKey("MELSANIA_KONE_GROUP_FLOOR"))
               continue;
            Msg floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(m => m.SourceId == floorIntellectId);
            if (floor == null)
               continue;
            int floorId = floor.GetParamAsInt32("_floor_id");
            set.Add(floorId);
            // There is no served-side check here: the stored permission values go into the row
            // exactly as read.
            int isAllowedForCopFloorFront = MsgUtils.GetParamAsInt32(dopCtSettings, prefix, prefix1, i);
            int isAllowedForCopFloorRear = MsgUtils.GetParamAsInt32(dopCtSettings, prefix, prefix2, i);
            using (var stateCmd = _dbConnection.CreateCommand())
            {
               // systemState, floor and both permissions are formatted into the text, while dopId,
               // dopFloorId and callType are bound as @ parameters.
               stateCmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, @dopId, @dopFloorId, {9}, @callType, {10}, {11})", "keDopSpecificAccessMaskWithCallTypes", "systemState", "dopId", "dopFloorId", "floor", "callType", "allowedDestinationFront", "allowedDestinationRear", conn, floorId, isAllowedForCopFloorFront, isAllowedForCopFloorRear);
               stateCmd.Parameters.AddWithValue("@dopId", dopId);
               stateCmd.Parameters.AddWithValue("@dopFloorId", dopFloorId);
               stateCmd.Parameters.AddWithValue("@callType", ctId);
               DbUtils.ExecuteNonQueryAndLog(stateCmd);
            }
         }

         // запрещаем проезд с отсутствующих в списке этажей
         int floorCnt1 = koneGroup["MELSANIA_KONE_GROUP"][0].GetParamAsInt32("_floor_count");
         // Floors 1 up to _floor_count minus one that are absent from the list get deny rows for
         // this DOP and call type.
         for (int floorId = 1; floorId < floorCnt1; floorId++)
         {
            if (set.Contains(floorId))
               continue;
            checkEvents(ref lastReadEventsTime);
            using (var stateCmd = _dbConnection.CreateCommand())
            {
               stateCmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}) VALUES ({8}, @dopId, @dopFloorId, {9}, @callType, {10}, {11})", "keDopSpecificAccessMaskWithCallTypes", "systemState", "dopId", "dopFloorId", "floor", "callType", "allowedDestinationFront", "allowedDestinationRear", conn, floorId, 0, 0);
               stateCmd.Parameters.AddWithValue("@dopId", dopId);
               stateCmd.Parameters.AddWithValue("@dopFloorId", dopFloorId);
               stateCmd.Parameters.AddWithValue("@callType", ctId);
               DbUtils.ExecuteNonQueryAndLog(stateCmd);
            }
         }
         return true;
      }

      /// <summary>
      /// Rebuilds keDopGlobalAccessMask for both connections. The table is emptied before the group
      /// lookup, so it stays empty when _kone_group is unset or unknown. Connection 1 rows are
      /// written and signalled with code 2101, and both must succeed before connection 2 is written
      /// and signalled with 2102. Any failure returns false at once.
      /// </summary>
      private bool sendDopGlobalMask(ref DateTime lastReadEventsTime, Msg react)
      {
         using (var cntCmd = _dbConnection.CreateCommand())
         {
            cntCmd.CommandText = string.Format("DELETE FROM {0}", "keDopGlobalAccessMask");
            DbUtils.ExecuteNonQueryAndLog(cntCmd);
         }

         string groupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");
         if (string.IsNullOrEmpty(groupIntellectId))
            return false;
         var koneGroup = Storage.Inst.GetKoneGroupSettings(groupIntellectId);
         if (koneGroup == null)
            return false;

         if (!writeDopGlobalMask(ref lastReadEventsTime, koneGroup, 1))
            return false;

         // A Timeout or Failure result is logged and stops the sequence before the second
         // connection is written.
         var tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2101, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }

         if (!writeDopGlobalMask(ref lastReadEventsTime, koneGroup, 2))
            return false;

         tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2102, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }
         return true;
      }

      /// <summary>
      /// Same sequence as sendDopGlobalMask, but over keCopGlobalAccessMask, with code 2105 for
      /// connection 1 and 2106 for connection 2.
      /// </summary>
      private bool sendCopGlobalMask(ref DateTime lastReadEventsTime, Msg react)
      {
         using (var cntCmd = _dbConnection.CreateCommand())
         {
            cntCmd.CommandText = string.Format("DELETE FROM {0}", "keCopGlobalAccessMask");
            DbUtils.ExecuteNonQueryAndLog(cntCmd);
         }

         string groupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");
         if (string.IsNullOrEmpty(groupIntellectId))
            return false;
         var koneGroup = Storage.Inst.GetKoneGroupSettings(groupIntellectId);
         if (koneGroup == null)
            return false;

         if (!writeCopGlobalMask(ref lastReadEventsTime, koneGroup, 1))
            return false;

         var tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2105, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }

         if (!writeCopGlobalMask(ref lastReadEventsTime, koneGroup, 2))
            return false;

         tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2106, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }
         return true;
      }

      /// <summary>
      /// Rebuilds keDopSpecificAccessMask for every DOP in the group, writing both connections per
      /// DOP, and only then sends code 2103 followed by 2104. A DOP whose write returns false adds
      /// no rows, and the loop goes on with the next DOP.
      /// </summary>
      private bool sendDopSpecMask(ref DateTime lastReadEventsTime)
      {
         using (var cntCmd = _dbConnection.CreateCommand())
         {
            cntCmd.CommandText = string.Format("DELETE FROM {0}", "keDopSpecificAccessMask");
            DbUtils.ExecuteNonQueryAndLog(cntCmd);
         }

         string groupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");
         if (string.IsNullOrEmpty(groupIntellectId))
            return false;
         var koneGroup = Storage.Inst.GetKoneGroupSettings(groupIntellectId);
         if (koneGroup == null)
            return false;

         foreach (Msg opcDop in koneGroup["MELSANIA_KONE_GROUP_DOP"])
         {
            checkEvents(ref lastReadEventsTime);
            writeDopSpecMasks(ref lastReadEventsTime, opcDop, koneGroup, 1);
            writeDopSpecMasks(ref lastReadEventsTime, opcDop, koneGroup, 2);
         }
         checkEvents(ref lastReadEventsTime);

         // Both codes are sent only after all rows for both connections are in the table; 2104 is
         // sent only if 2103 succeeded.
         var tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2103, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }
         checkEvents(ref lastReadEventsTime);
         tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2104, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }
         return true;
      }

      /// <summary>
      /// Same as sendDopSpecMask for COPs: it rebuilds keCopSpecificAccessMask, then sends codes
      /// 2107 and 2108.
      /// </summary>
      private bool sendCopSpecMask(ref DateTime lastReadEventsTime)
      {
         using (var cntCmd = _dbConnection.CreateCommand())
         {
            cntCmd.CommandText = string.Format(@"DELETE FROM {0}", "keCopSpecificAccessMask");
            DbUtils.ExecuteNonQueryAndLog(cntCmd);
         }

         string groupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");
         if (string.IsNullOrEmpty(groupIntellectId))
            return false;
         var koneGroup = Storage.Inst.GetKoneGroupSettings(groupIntellectId);
         if (koneGroup == null)
            return false;

         foreach (Msg opcCop in koneGroup["MELSANIA_KONE_GROUP_COP"])
         {
            checkEvents(ref lastReadEventsTime);
            writeCopSpecMask(ref lastReadEventsTime, opcCop, koneGroup, 1);
            writeCopSpecMask(ref lastReadEventsTime, opcCop, koneGroup, 2);
         }
         checkEvents(ref lastReadEventsTime);

         var tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2107, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }
         checkEvents(ref lastReadEventsTime);
         tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2108, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }
         return true;
      }

      /// <summary>
      /// Clearing writes no table and only sends a code: 2111 here, while clearCopGlobalMask,
      /// clearDopSpecMask and clearCopSpecMask send 2113, 2112 and 2114.
      /// </summary>
      private bool clearDopGlobalMask(Msg react)
      {
         var tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2111, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }
         return true;
      }

      private bool clearCopGlobalMask(Msg react)
      {
         var tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2113, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }
         return true;
      }

      /// <summary>
      /// Looks up the group by the reaction's SourceId rather than by the _kone_group parameter. It
      /// sends DisconnectWithControllersPacket with the group's _time_of_reconnection. A null reply
      /// closes every connection and raises link lost before returning false.
      /// </summary>
      private bool disconnectWithEvriDors(Msg react)
      {
         var groupSettings = Storage.Inst.GetKoneGroupSettings(react.SourceId);
         if (groupSettings == null)
            return false;

         var connectionTime = groupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsByte("_time_of_reconnection");
         var pkt = executeCommand(new DisconnectWithControllersPacket(1, connectionTime), 3, _dataHolder.IsAllLogLevel);
         if (pkt == null)
         {
            safeCloseAllConnectionsAndGenerateLinkLost();
            return false;
         }
         return true;
      }

      private bool clearDopSpecMask(ref DateTime lastReadEventsTime)
      {
         // This wait uses 3000 instead of TCP_DEFAULT_TIMEOUT.
         var tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2112, 3000);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }
         return true;
      }

      private bool clearCopSpecMask(ref DateTime lastReadEventsTime)
      {
         var tmp = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2114, TCP_DEFAULT_TIMEOUT);
         if (tmp != UpdateAndWaitResult.Success)
         {
            Program.Log.InfoFormat("{0}", tmp);
            return false;
         }
         return true;
      }

      /// <summary>
      /// Returns the first character of _devFwVersion when it is '1' or '2', and an empty string
      /// otherwise. Example: a value starting with '2' gives "2", so the PIC file name becomes
      /// "2PICfw.hex"; any other first character gives "", so the name is plain "PICfw.hex".
      /// </summary>
      internal string GetPicVersion()
      {
         if (_dataHolder.Params.Value == null)
         {
            Program.Log.Warn("Missing controller parameters!");
            return "";
         }
         string picVersion = _dataHolder.Params.Value.GetParam("_devFwVersion");
         if (picVersion.Length == 0)
         {
            Program.Log.Warn("Missing version of PIC in controller parameters!");
            return "";
         }
         if (picVersion[0] == '1' || picVersion[0] == '2')
            return picVersion[0].ToString();

         return "";
      }

      /// <summary>
      /// Реализация алгоритма обновления ПО.
      /// </summary>
      private void updateFirmware(Msg react)
      {
         // addInfo collects the names of the files actually delivered, and they are joined into
         // the final result text, for example "(update_auto.tar.cpt)".
         var addInfo = new List<string>();
         _dataHolder.SendCmdStartEvent(react, null);

         bool updateResult;
         string updatePath = react.GetParam("path");
         // The update folder decides the path: update_auto.tar.cpt is checked first, then
         // update_4reboot.tar.cpt, and if neither exists the per-file path is used.
         if (File.Exists(Path.Combine(updatePath, "update_auto.tar.cpt")))
         {
            updateResult = updateFirmwareInternalByOnePack(react, addInfo, "update_auto.tar.cpt");
            if (updateResult)
            {
               _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
               // After a successful auto-pack upload, the connections are closed with link lost
               // and the holder waits 240000 ms.
               safeCloseAllConnectionsAndGenerateLinkLost();
               _dataHolder.WaitingForUpdate(240000);
            }
         }
         else if (File.Exists(Path.Combine(updatePath, "update_4reboot.tar.cpt")))
         {
            // The COM channel is closed before the upload; connectTcp is called afterwards so that
            // RESTART_FULL can be sent.
            safeCloseComChannel();
            updateResult = updateFirmwareInternalByOnePack(react, addInfo, "update_4reboot.tar.cpt");
            if (updateResult)
            {
               _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
               if (connectTcp())
                  Program.Log.Info("Connection to restart established successfully.");

               // updateResult is replaced by the restart result, so a failed restart makes the
               // command report failure even though the pack was uploaded.
               updateResult = handleRestartReact(new Msg(react.SourceType, react.SourceId, "RESTART_FULL"));
               if (updateResult)
                  Program.Log.Info("Controller restarted to update");

               _dataHolder.WaitingForUpdate(230000); //с учетом перезагрузки = 4 минуты
            }
         }
         else
         {
            // This path drops all links, reconnects the database, and copies kdApp and then the
            // PIC hex file one at a time.
            safeCloseAllConnectionsAndGenerateLinkLost();
            if (connectDb())
               _dataHolder.SendInfoMessage(Resources.DBConnectedUpdating);
            else
               _dataHolder.SendCommandResult(react, false, null, Resources.ConnectionFaild);
            updateResult = updateFirmwareInternal(react, ref addInfo);
         }
         // One final result is sent whichever of the three paths ran.
         _dataHolder.SendCommandResult(react, updateResult, string.Format("({0})", string.Join(", ", addInfo.ToArray())), null);
      }

      /// <summary>
      /// Each CopyFileAndWaitUntilInstalled result has three outcomes: null skips the file without
      /// failing, true adds its name to addInfo, and false returns false. kdApp is handled first,
      /// so a kdApp failure means the PIC step never runs.
      /// </summary>
      private bool updateFirmwareInternal(Msg react, ref List<string> addInfo)
      {
         string updatePath = react.GetParam("path");
         // обновление старой платы
         bool? tmp = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, updatePath, "kdApp", 1);
         if (tmp != null)
         {
            if (tmp == true)
               addInfo.Add("kdApp");
            else
               return false;
         }

         string picFile = GetPicVersion() + "PICfw.hex";
         tmp = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, updatePath, picFile, 5);
         if (tmp != null)
         {
            if (tmp == true)
               addInfo.Add(picFile);
            else
               return false;
         }

         return true;
      }

      /// <summary>
      /// Uploads the files over FTP to the controller's _ip. It deletes PICfw.hex, copies the
      /// version-prefixed PIC file, copies checksum.md5 only if it exists locally, and then copies
      /// the pack. Only the checksum and pack copies can return false; the PIC copy result is
      /// ignored. On success, rights synchronization after connection is disabled.
      /// </summary>
      private bool updateFirmwareInternalByOnePack(Msg react, List<string> addInfo, string packFileName)
      {
         string updatePath = react.GetParam("path");
         BaseFtpUtils ftp = BaseFtpUtils.Create(_dataHolder.Params.Value.GetParam("_ip"), false, string.Empty, string.Empty);
         ftp.DeleteFileOnFtpServer("PICfw.hex");
         ftp.CopyFileToFtp(GetPicVersion() + "PICfw.hex", updatePath);
         if (File.Exists(Path.Combine(updatePath, "checksum.md5")) && !ftp.CopyFileToFtp("checksum.md5", updatePath))
            return false;
         if (!ftp.CopyFileToFtp(packFileName, updatePath))
            return false;
         addInfo.Add(packFileName);
         DisableRightsSynchronizationAfterConnection(true);
         return true;
      }

      /// <summary>
      /// Groups what one access request carries from step to step; only Trial is given a starting
      /// value, 0.
      /// </summary>
      private class AccessRequestStruct
      {
         internal byte[] EventId;
         internal BaseReader Reader;
         internal User User;
         internal int Trial;
         internal ulong Card;
         internal ulong FacilityCode;
         internal int PinReaderNumber;
         internal bool SuspeciousBehavior;
         internal int SecondAuthenticationFactor;

         internal AccessRequestStruct()
         {
            Trial = 0;
         }
      }

      /// <summary>
      /// Pre-built SQL strings for one user; both lists start empty, so callers can append to them
      /// without a null check.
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
         internal List<string> InsertKdCards { get; private set; }
         internal List<string> InsertAxxPersonToAccessLevel { get; private set; }
      }

      /// <summary>
      /// Pre-built SQL for one timezone; InsertIntervals stays null until it is assigned.
      /// </summary>
      private class TimezoneSql
      {
         internal TimezoneSql()
         {
         }

         internal int Number { get; set; }
         internal List<string> InsertIntervals { get; set; }
         internal string UpdateHashCode { get; set; }
      }

      /// <summary>
      /// Pre-built SQL for one access level; both item lists stay null until they are assigned.
      /// </summary>
      private class LevelSql
      {
         internal LevelSql()
         {
         }

         internal int Number { get; set; }
         internal List<string> InsertAccessLevelItems { get; set; }
         internal List<string> InsertAccessLevelKoneItems { get; set; }
         internal string UpdateHashCode { get; set; }
      }

      /// <summary>
      /// Result of updateFieldAndWaitUntilChanged; callers treat every value except Success as
      /// failure and log it.
      /// </summary>
      private enum UpdateAndWaitResult
      {
         Timeout,
         Success,
         Failure
      }
   }
}
