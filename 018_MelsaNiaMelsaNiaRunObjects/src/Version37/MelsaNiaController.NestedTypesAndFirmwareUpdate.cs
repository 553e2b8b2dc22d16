/*
 * Pushes access-mask and firmware updates from a KONE group's settings to this controller, and
 * defines the small holder types the controller uses for access requests and SQL batches. Each
 * mask routine first empties its local table, reads the group named by the controller's
 * _kone_group parameter, and writes the mask rows. It then sets extOpt in kdUpdateConf to a step
 * code and waits for the change to be seen, failing on anything but Success. updateFirmware picks
 * one of three install routes depending on which pack file sits in the given folder. The one-pack
 * routes copy files over FTP. The other route copies kdApp and the PIC hex file through the
 * database connection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DebugForm;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Assistants;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version34.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version37.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.SiteManager;

namespace MelsaNia.MelsaNiaRun.Objects.Version37 {
    public partial class MelsaNiaController : IVersionSpecific {
        #region Fields

        /// <summary>
        /// Result of updateFieldAndWaitUntilChanged; every caller here treats Timeout and Failure
        /// alike, logging the enum name and returning false.
        /// </summary>
        private enum UpdateAndWaitResult { Timeout, Success, Failure }

        #endregion Fields

        #region Methods

        /// <summary>
        /// Writes the DOP global mask in two parts, and each part is confirmed by the controller
        /// before the next is written: part 1 is signalled with 2101, part 2 with 2102.
        /// </summary>
        private bool sendDopGlobalMask(Msg react) {
            using (var dbCommand = _dbConnection.CreateCommand()) {
                // The table is emptied before the group lookup, so a missing or unknown
                // _kone_group still leaves keDopGlobalAccessMask empty when the method returns
                // false.
                dbCommand.CommandText = string.Format("DELETE FROM {0}", "keDopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(dbCommand);
            }
            string groupStringSelected = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(groupStringSelected))
                return false;
            var paramFromGroup = Storage.Inst.GetKoneGroupSettings(groupStringSelected);
            if (paramFromGroup == null)
                return false;
            if (!writeDopGlobalMask(paramFromGroup, 1))
                return false;
            // The wait happens between the two writes, so part 2 is not written until the
            // controller has taken part 1; a Timeout or Failure here stops before part 2.
            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2101, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            if (!writeDopGlobalMask(paramFromGroup, 2))
                return false;
            result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2102, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same two-step sequence as sendDopGlobalMask, but for the COP table and with step codes
        /// 2105 and 2106.
        /// </summary>
        private bool sendCopGlobalMask(Msg react) {
            using (var dbCommand = _dbConnection.CreateCommand()) {
                dbCommand.CommandText = string.Format("DELETE FROM {0}", "keCopGlobalAccessMask");
                DbUtils.ExecuteNonQueryAndLog(dbCommand);
            }
            string groupStringSelected = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(groupStringSelected))
                return false;
            var paramFromGroup = Storage.Inst.GetKoneGroupSettings(groupStringSelected);
            if (paramFromGroup == null)
                return false;
            if (!writeCopGlobalMask(paramFromGroup, 1))
                return false;
            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2105, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            if (!writeCopGlobalMask(paramFromGroup, 2))
                return false;
            result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2106, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the global masks, all specific-mask rows for both parts are written first and
        /// only then are codes 2103 and 2104 signalled one after the other.
        /// </summary>
        private bool sendDopSpecMask() {
            using (var dbCommand = _dbConnection.CreateCommand()) {
                dbCommand.CommandText = string.Format("DELETE FROM {0}", "keDopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(dbCommand);
            }
            string groupStringSelected = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(groupStringSelected))
                return false;
            var paramFromGroup = Storage.Inst.GetKoneGroupSettings(groupStringSelected);
            if (paramFromGroup == null)
                return false;
            // Iterates the group's MELSANIA_KONE_GROUP_DOP messages; the return values of
            // writeDopSpecMasks are not checked, so the signals are sent even if a row write
            // fails.
            foreach (Msg dopMsg in paramFromGroup["MELSANIA_KONE_GROUP_DOP"]) {
                writeDopSpecMasks(dopMsg, paramFromGroup, 1);
                writeDopSpecMasks(dopMsg, paramFromGroup, 2);
            }
            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2103, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2104, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// COP counterpart of sendDopSpecMask, reading MELSANIA_KONE_GROUP_COP and signalling 2107
        /// then 2108.
        /// </summary>
        private bool sendCopSpecMask() {
            using (var dbCommand = _dbConnection.CreateCommand()) {
                dbCommand.CommandText = string.Format("DELETE FROM {0}", "keCopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(dbCommand);
            }
            string groupStringSelected = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(groupStringSelected))
                return false;
            var paramFromGroup = Storage.Inst.GetKoneGroupSettings(groupStringSelected);
            if (paramFromGroup == null)
                return false;
            foreach (Msg copMsg in paramFromGroup["MELSANIA_KONE_GROUP_COP"]) {
                writeCopSpecMask(copMsg, paramFromGroup, 1);
                writeCopSpecMask(copMsg, paramFromGroup, 2);
            }
            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2107, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2108, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clearing writes no rows; it only signals code 2111 and waits for the controller to pick
        /// it up.
        /// </summary>
        private bool clearDopGlobalMask(Msg react) {
            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2111, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            return true;
        }

        private bool clearCopGlobalMask(Msg react) {
            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2113, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks the group up by the message's SourceId, not by the _kone_group parameter the mask
        /// routines use.
        /// </summary>
        private bool disconnectWithEvriDors(Msg react) {
            var paramFromGroup = Storage.Inst.GetKoneGroupSettings(react.SourceId);
            if (paramFromGroup == null)
                return false;
            // Takes the reconnection time from the first MELSANIA_KONE_GROUP message only.
            byte timeToReconnection = paramFromGroup["MELSANIA_KONE_GROUP"][0].GetParamAsByte("_time_of_reconnection");
            // Uses the Version34 packet class with address 1 and passes 3 to executeCommand; a
            // null reply counts as no answer.
            byte[] receivedBytes = executeCommand(new Version34.Packets.DisconnectWithControllersPacket(1, timeToReconnection), 3, _dataHolder.IsAllLogLevel);
            if (receivedBytes == null) {
                // With no reply the link is treated as lost, so all connections are closed and a
                // link-lost state is raised before returning false.
                safeCloseAllConnectionsAndGenerateLinkLost(true);
                return false;
            }
            return true;
        }

        private bool clearDopSpecMask() {
            // Waits a fixed 3000 instead of TCP_DEFAULT_TIMEOUT, after signalling code 2112.
            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2112, 3000);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            return true;
        }

        private bool clearCopSpecMask() {
            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2114, TCP_DEFAULT_TIMEOUT);
            if (result != UpdateAndWaitResult.Success) {
                Program.Log.InfoFormat("{0}", result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the PIC hardware generation as a one-character prefix for the firmware file
        /// name, or an empty string when it cannot be determined.
        /// </summary>
        internal string GetPicVersion() {
            if (_dataHolder.Params.Value == null) {
                Program.Log.Warn("Missing controller parameters!");
                return string.Empty;
            }
            string version = _dataHolder.Params.Value.GetParam("_devFwVersion");
            // Only the first character counts: "2.05" gives "2", so the file becomes "2PICfw.hex";
            // "3.1" or any other first character gives "" and plain "PICfw.hex".
            if (version.Length == 0) {
                Program.Log.Warn("Missing version of PIC in controller parameters!");
                return string.Empty;
            }
            char picVersion = version[0];
            return picVersion == '1' || picVersion == '2' ? picVersion.ToString() : string.Empty;
        }

        /// <summary>
        /// Extends the controller's disconnect delay to 120 first, then installs from the folder in
        /// the message's path parameter and reports the files handled in the command result, e.g.
        /// "(update_auto.tar.cpt)".
        /// </summary>
        private void updateFirmware(Msg react) {
            delayDissconnection(120);
            var resultRelatedFiles = new List<string>();
            _dataHolder.SendCmdStartEvent(react);
            bool hasError;
            string folder = react.GetParam("path");
            // update_auto is checked first, so if both pack files exist only update_auto is
            // installed.
            if (System.IO.File.Exists(System.IO.Path.Combine(folder, "update_auto.tar.cpt"))) {
                hasError = updateFirmwareInternalByOnePack(react, resultRelatedFiles, "update_auto.tar.cpt");
                // updateFirmwareInternalByOnePack returns true once the pack is copied; the
                // connection is then dropped and the code waits up to 240000 for the device to
                // come back.
                if (hasError) {
                    _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
                    _dataHolder.WaitingForUpdate(240000);
                }
            } else if (System.IO.File.Exists(System.IO.Path.Combine(folder, "update_4reboot.tar.cpt"))) {
                hasError = updateFirmwareInternalByOnePack(react, resultRelatedFiles, "update_4reboot.tar.cpt");
                if (hasError) {
                    // The reboot pack also needs a full restart, which is sent before the
                    // connection is dropped.
                    var restartMsg = new Msg(react.SourceType, react.SourceId, "RESTART_FULL");
                    hasError = handleRestartReact(restartMsg);
                    _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
                    _dataHolder.WaitingForUpdate(240000);
                }
            } else {
                // Without a pack, connections are closed first and a database connection is opened
                // to copy the files one by one; the copy is attempted even if connectDb fails,
                // after reporting the failure.
                safeCloseAllConnectionsAndGenerateLinkLost(false, Resources.ByUpdater);

                if (connectDb())
                    _dataHolder.SendInfoMessage(Resources.DBConnectedUpdating);
                else {
                    _dataHolder.SendCommandResult(react, false, null, Resources.ConnectionFaild);
                }
                hasError = updateFirmwareInternal(react, ref resultRelatedFiles);
                // The SSH tunnel opened for this route is closed before the final result is sent.
                safeCloseSSHTunnel();
            }
            _dataHolder.SendCommandResult(react, hasError, string.Format("({0})", string.Join(", ", resultRelatedFiles.ToArray())));
        }

        /// <summary>
        /// Copies kdApp and then the PIC firmware through the database and waits for each to be
        /// installed, adding each installed name to addInfo.
        /// </summary>
        private bool updateFirmwareInternal(Msg react, ref List<string> addInfo) {
            string folder = react.GetParam("path");
            bool? result = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, folder, "kdApp", 1);
            // A null result neither fails nor adds a name; false returns at once, so the PIC file
            // is not tried after a failed kdApp.
            if (result != null) {
                if ((bool)result)
                    addInfo.Add("kdApp");
                else
                    return false;
            }
            // The PIC file name gets the generation prefix from GetPicVersion, e.g. "1PICfw.hex".
            string picFile = GetPicVersion() + "PICfw.hex";
            result = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, folder, picFile, 5);
            if (result != null) {
                if ((bool)result)
                    addInfo.Add(picFile);
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads the pack and its companion files to the controller's FTP server at the _ip
        /// parameter, with no user name or password.
        /// </summary>
        private bool updateFirmwareInternalByOnePack(Msg react, List<string> addInfo, string packFileName) {
            string folder = react.GetParam("path");
            var ftpUtils = BaseFtpUtils.Create(_dataHolder.Params.Value.GetParam("_ip"), false, string.Empty, string.Empty);
            // The plain PICfw.hex is removed from the server before the prefixed file is uploaded;
            // the outcome of that upload does not affect the return value.
            ftpUtils.DeleteFileOnFtpServer("PICfw.hex");
            ftpUtils.CopyFileToFtp(GetPicVersion() + "PICfw.hex", folder);
            // checksum.md5 is optional and is uploaded only if it exists locally, but once present
            // a failed upload aborts before the pack is sent.
            if (System.IO.File.Exists(System.IO.Path.Combine(folder, "checksum.md5"))) {
                if (!ftpUtils.CopyFileToFtp("checksum.md5", folder))
                    return false;
            }
            if (!ftpUtils.CopyFileToFtp(packFileName, folder))
                return false;
            addInfo.Add(packFileName);
            // Rights synchronization is disabled for the next connection, which follows the device
            // restart.
            DisableRightsSynchronizationAfterConnection(true);
            return true;
        }

        #endregion

        #region Nested type: AccessRequestStruct

        /// <summary>
        /// Per-request state for an access attempt: event id, reader, user, card data and second
        /// factor. Trial starts at 0.
        /// </summary>
        private class AccessRequestStruct {
            #region Fields

            internal byte[] EventId;
            internal Reader Reader;
            internal User User;
            internal int Trial;
            internal ulong Card;
            internal byte[] CardBytes;
            internal ulong FacilityCode;
            internal byte PinReaderNumber;
            internal bool SuspeciousBehavior;
            internal SecondAuthFactor SecondAuthenticationFactor;

            #endregion

            #region .ctor

            internal AccessRequestStruct() {
                Trial = 0;
            }

            #endregion
        }

        #endregion

        #region Nested type: UserSql

        /// <summary>
        /// SQL statements for one user; the two lists are created in the constructor with private
        /// setters, so callers add to them without null checks and cannot swap them.
        /// </summary>
        private class UserSql {
            #region .ctor

            internal UserSql() {
                InsertKdCards = new List<string>();
                InsertAxxPersonToAccessLevel = new List<string>();
            }

            #endregion

            #region Properties

            internal string DeleteId { get; set; }
            internal string InsertAxxPerson { get; set; }
            internal List<string> InsertKdCards { get; private set; }
            internal List<string> InsertAxxPersonToAccessLevel { get; private set; }

            #endregion
        }

        #endregion

        #region Nested type: TimezoneSql

        /// <summary>
        /// SQL for one time zone; InsertIntervals is not created by the constructor and stays null
        /// until assigned.
        /// </summary>
        private class TimezoneSql {
            #region .ctor

            internal TimezoneSql() {
            }

            #endregion

            #region Properties

            internal int Number { get; set; }
            internal List<string> InsertIntervals { get; set; }
            internal string UpdateHashCode { get; set; }

            #endregion
        }

        #endregion

        #region Nested type: LevelSql

        /// <summary>
        /// SQL for one access level; both item lists stay null until assigned, unlike UserSql.
        /// </summary>
        private class LevelSql {
            #region .ctor

            internal LevelSql() {
            }

            #endregion

            #region Properties

            internal int Number { get; set; }
            internal List<string> InsertAccessLevelItems { get; set; }
            internal List<string> InsertAccessLevelKoneItems { get; set; }
            internal string UpdateHashCode { get; set; }

            #endregion
        }

        #endregion
    }
}
