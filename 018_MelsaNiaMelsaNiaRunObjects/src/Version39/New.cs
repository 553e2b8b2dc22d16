/*
 * Implements the firmware-update and access-mask commands of the controller class, and the reader
 * objects that publish their state to StatesManager. Each mask command writes a code to
 * kdUpdateConf.extOpt through updateFieldAndWaitUntilChanged, stops at the first result other than
 * Success and logs it. A firmware update takes one of three routes, chosen by which files exist in
 * the command's path: a single auto pack, a single pack followed by a full restart, or separate
 * kdApp and PIC files copied over the database connection. Reader and VirtualReader combine the
 * link state pushed from their parent with their own activity, reader-state or relay data, and
 * republish whenever one of these changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version34.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version39.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Per-request container with no logic of its own; the constructor sets Trial to zero, and
        /// every other field keeps its type default until a caller fills it.
        /// </summary>
        private class AccessRequestStruct
        {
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

            internal AccessRequestStruct() { Trial = 0; }
        }

        /// <summary>
        /// The keCopSpecificAccessMask table is emptied before any check, so it is left empty when
        /// _kone_group is missing or has no stored settings and the method returns false.
        /// </summary>
        private bool sendCopSpecMask()
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("DELETE FROM {0}", "keCopSpecificAccessMask");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            var koneGroupId = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroupId)) return false;
            var data = Storage.Inst.GetKoneGroupSettings(koneGroupId);
            if (data == null) return false;
            // Each COP address gets two writes, for the values 1 and 2 in that order; an empty
            // address list goes straight to the apply step.
            foreach (var addr in data["MELSANIA_KONE_GROUP_COP"])
            {
                writeCopSpecMask(addr, data, 1);        // message to both cop one after another
                writeCopSpecMask(addr, data, 2);
            }
            // The two apply codes are sent in sequence, the second only after the first reports
            // Success; a Timeout or Failure is logged by name and returns false.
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
        /// Single-step pattern shared by the clear methods below: write one code to
        /// kdUpdateConf.extOpt, wait up to APPLY_TIMEOUT for it to change, and log the result name
        /// when it is not Success.
        /// </summary>
        private bool clearDopGlobalMask(Msg react)
        {
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2111, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }

        private bool clearCopGlobalMask(Msg react)
        {
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2113, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The reconnection time comes from the first MELSANIA_KONE_GROUP entry of the settings
        /// keyed by the command's SourceId; without those settings nothing is sent and false is
        /// returned.
        /// </summary>
        private bool disconnectWithEvriDors(Msg react)
        {
            var param = Storage.Inst.GetKoneGroupSettings(react.SourceId);
            if (param == null) return false;
            var timeOfReconnection = param["MELSANIA_KONE_GROUP"][0].GetParamAsByte("_time_of_reconnection");
            // The name is qualified because both the Version34 and Version39 packet namespaces are
            // imported. A null reply is treated as a lost link: all connections are closed and a
            // link-lost event is generated before returning false.
            if (executeCommand(new Version34.Packets.DisconnectWithControllersPacket(1, timeOfReconnection), 3, _dataHolder.IsAllLogLevel) == null)
            {
                safeCloseAllConnectionsAndGenerateLinkLost(true);
                return false;
            }
            return true;
        }

        private bool clearDopSpecMask()
        {
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2112, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }

        private bool clearCopSpecMask()
        {
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2114, APPLY_TIMEOUT);
            if (res != UpdateAndWaitResult.Success)
            {
                Program.Log.InfoFormat("{0}", res);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the first character of _devFwVersion as the PIC file prefix: "2.05" gives "2", so
        /// the file is 2PICfw.hex, while "3.1" gives an empty prefix and the plain PICfw.hex name.
        /// </summary>
        internal string GetPicVersion()
        {
            if (_dataHolder.Params.Value == null)
            {
                Program.Log.Warn("Missing controller parameters!");
                return "";
            }
            var v = _dataHolder.Params.Value.GetParam("_devFwVersion");
            if (v.Length == 0)
            {
                Program.Log.Warn("Missing version of PIC in controller parameters!");
                return "";
            }
            var major = v[0];
            if (major == '1' || major == '2') return major.ToString();
            return "";
        }

        /// <summary>
        /// Requests the disconnection delay first, sends a start event, and reports one result at
        /// the end listing the uploaded items in parentheses, such as "(kdApp, 2PICfw.hex)".
        /// </summary>
        private void updateFirmware(Msg react)
        {
            delayDissconnection(120, true);
            var addInfo = new List<string>();
            _dataHolder.SendCmdStartEvent(react);
            bool success;
            var path = react.GetParam("path");
            // The wait is 240 seconds plus _unprotect_time when the firewall is in use, in
            // milliseconds: an unprotect time of 60 gives 300 s, so 300000 ms.
            var unprotectTime = _dataHolder.Params.Value.GetParamAsBool("_use_firewall")
                ? _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") : 0;
            var s = 240 + unprotectTime;
            int timeToWait = s * 1000;
            var fileAuto = System.IO.Path.Combine(path, "update_auto.tar.cpt");
            var fileReboot = System.IO.Path.Combine(path, "update_4reboot.tar.cpt");
            // The auto pack is checked first, so when both packs exist only update_auto.tar.cpt is
            // used. If an upload fails, connections stay open, no wait happens and the failure
            // goes into the final result.
            if (System.IO.File.Exists(fileAuto))
            {
                success = updateFirmwareInternalByOnePack(react, addInfo, "update_auto.tar.cpt");
                if (success)
                {
                    _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
                    // Закрываем соединение с сетью, и генерируем потемение о разриве и продолжительности обновления прошивки
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
                    _dataHolder.WaitingForUpdate(timeToWait);
                }
            }
            else if (System.IO.File.Exists(fileReboot))
            {
                success = updateFirmwareInternalByOnePack(react, addInfo, "update_4reboot.tar.cpt");
                if (success)
                {
                    // success is replaced here by the restart result, so an upload followed by a
                    // failed restart is reported as a failure.
                    success = handleRestartReact(new Msg(react.SourceType, react.SourceId, "RESTART_FULL"), Resources.OnDemand);
                    _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
                    // Закрываем соединение с сетью, и генерируем потемение о разриве и продолжительности обновления прошивки
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
                    _dataHolder.WaitingForUpdate(timeToWait);
                }
            }
            else
            {
                // Закрываем соединение с сетью, и генерируем потемение о разриве
                safeCloseAllConnectionsAndGenerateLinkLost(false, Resources.ByUpdater);
                // With neither pack present, the per-file route runs after the database connection
                // attempt, and the SSH tunnel is closed afterwards whatever the outcome.
                if (connectDb()) _dataHolder.SendInfoMessage(Resources.DBConnectedUpdating);
                else _dataHolder.SendCommandResult(react, false, null, Resources.ConnectionFaild);
                success = updateFirmwareInternal(react, ref addInfo);
                safeCloseSSHTunnel();
            }
            _dataHolder.SendCommandResult(react, success, string.Format("({0})", string.Join(", ", addInfo.ToArray())));
        }

        /// <summary>
        /// Copies kdApp, then the version-prefixed PIC file, waiting for each to install. A null
        /// result passes without failing, true records the name in addInfo, and false stops at
        /// once, so the PIC file is not tried after a kdApp failure.
        /// </summary>
        private bool updateFirmwareInternal(Msg react, ref List<string> addInfo)
        {
            var path = react.GetParam("path");

            var conf = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, path, "kdApp", 1);
            if (conf.HasValue)
            {
                if (conf.Value)
                    addInfo.Add("kdApp");
                else
                    return false;
            }
            string picFile = GetPicVersion() + "PICfw.hex";
            conf = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, path, picFile, 5);
            if (conf.HasValue)
            {
                if (conf.Value)
                    addInfo.Add(picFile);
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads to the controller's _ip over SSH when _use_ssh is 1; the PIC file, the optional
        /// checksum and the pack are sent in that order.
        /// </summary>
        private bool updateFirmwareInternalByOnePack(Msg react, List<string> addInfo, string packFileName)
        {
            var path = react.GetParam("path");

            var ip = _dataHolder.Params.Value.GetParam("_ip");
            var useSsh = _dataHolder.Params.Value.GetParamAsInt32("_use_ssh") == 1;
            var privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
            // The key may be stored base64-encoded or raw; only a value that passes IsBase64 is
            // decoded.
            if (Base64.IsBase64(privateKey))
                privateKey = Base64.DecodeFrom64(privateKey);
            BaseFtpUtils ftpUtils = BaseFtpUtils.Create(ip, useSsh, "<ftp-password>", privateKey);

            // The remote PICfw.hex is deleted before the version-prefixed file is sent; a failed
            // PIC upload only suppresses the info message and does not abort.
            ftpUtils.DeleteFileOnFtpServer("PICfw.hex");
            if (ftpUtils.CopyFileToFtp(GetPicVersion() + "PICfw.hex", path))
                _dataHolder.SendInfoMessage(string.Format(Resources.FileUploadedSuccessfully, System.IO.Path.Combine(path, GetPicVersion() + "PICfw.hex")));
            var md5FilePath = System.IO.Path.Combine(path, "checksum.md5");
            // checksum.md5 is sent only if it exists locally, but once it is attempted its failure
            // returns false.
            if (System.IO.File.Exists(md5FilePath))
            {
                if (!ftpUtils.CopyFileToFtp("checksum.md5", path))
                    return false;
                _dataHolder.SendInfoMessage(string.Format(Resources.FileUploadedSuccessfully, md5FilePath));
            }
            // The pack name is added to addInfo, and rights synchronization after connection is
            // disabled, only once the pack itself is uploaded.
            if (!ftpUtils.CopyFileToFtp(packFileName, path)) return false;
            _dataHolder.SendInfoMessage(string.Format(Resources.FileUploadedSuccessfully, System.IO.Path.Combine(path, packFileName)));
            addInfo.Add(packFileName);
            DisableRightsSynchronizationAfterConnection(true);
            return true;
        }

        /// <summary>
        /// The constructor creates both lists, so callers can add to them at once; the string
        /// properties stay null until set.
        /// </summary>
        private class UserSql
        {
            internal UserSql()
            {
                InsertKdCards = new List<string>();
                InsertAxxPersonToAccessLevel = new List<string>();
            }
            
            /// <summary>
            /// Номер пользователя в кеш-банки контроллера
            /// </summary>
            internal string DeleteId { get; set; }

            /// <summary>
            /// Свойства пользователя
            /// </summary>
            internal string InsertAxxPerson { get; set; }

            /// <summary>
            /// Коллекция карт пользователя.
            /// </summary>
            internal List<string> InsertKdCards { get; private set; }

            /// <summary>
            /// Коллекция сведений об уровнях доступа пользователя.
            /// </summary>
            internal List<string> InsertAxxPersonToAccessLevel { get; private set; }
        }

        /// <summary>
        /// Unlike UserSql, the list properties here and in LevelSql are not created by a
        /// constructor and are null until assigned.
        /// </summary>
        private class TimezoneSql
        {
            internal TimezoneSql() { }

            /// <summary>
            /// Номер временной зоны.
            /// </summary>
            internal int Number { get; set; }

            /// <summary>
            /// Коллекция инструкций записи интервалов действия временной зоны.
            /// </summary>
            internal List<string> InsertIntervals { get; set; }

            /// <summary>
            /// Инструкция обновления хеш-кода временной зоны.
            /// </summary>
            internal string UpdateHashCode { get; set; }
        }

        private class LevelSql
        {
            internal LevelSql() { }

            /// <summary>
            /// Номер уровня доступа.
            /// </summary>
            internal int Number { get; set; }
            /// <summary>
            /// Коллекция инструкций записи правил действия уровня доступа.
            /// </summary>
            internal List<string> InsertAccessLevelItems { get; set; }
            /// <summary>
            /// Коллекция инструкций записи правил действия конроллеров-носителей уровня доступа.
            /// </summary>
            internal List<string> InsertAccessLevelKoneItems { get; set; }
            /// <summary>
            /// Инструкция обновления хеш-кода уровня доступа.
            /// </summary>
            internal string UpdateHashCode { get; set; }
        }

        /// <summary>
        /// Callers in this file accept only Success; Timeout and Failure are both logged by name
        /// and turned into false.
        /// </summary>
        private enum UpdateAndWaitResult
        {
            Timeout,
            Success,
            Failure
        }
    }

    /// <summary> Считыватель на НЭ12 </summary>
    public class Reader : BaseReader
    {
        private LinkState _state;
        /// <summary>
        /// Reset to UNKNOWN on every link-state change, and also when state is published while the
        /// link is not LINK_SET.
        /// </summary>
        private ActiveState _activeState = ActiveState.UNKNOWN;
        /// <summary>
        /// Last list accepted by UpdateReaderState; it is replaced with an empty list on LINK_LOST
        /// or UPDATING and cleared whenever the reader is published as not active.
        /// </summary>
        private List<ReaderState> _readerStates = new List<ReaderState>();

        public Reader(Msg msg, MessageSenderWrapper messageSender)
            : base(msg, messageSender)
        {
            // Publishes the starting link state right after the base constructor has run.
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
        }

        internal ActiveState Active { get { return _activeState; } }

        internal override Msg Parameters
        {
            get { return base.Parameters; }
            set { base.Parameters = value; }
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            UpdateState(newState);
        }

        /// <summary>
        /// Repeats are ignored. Any real change resets activity to UNKNOWN, but only LINK_LOST and
        /// UPDATING are published here; other states, such as LINK_SET, appear only when
        /// UpdateState(ActiveState) later calls sendCurrentStateInIntellect.
        /// </summary>
        internal override void UpdateState(LinkState newState)
        {
            if (_state == newState) return;
            _activeState = ActiveState.UNKNOWN;
            _state = newState;
            if (_state == LinkState.LINK_LOST || _state == LinkState.UPDATING)
            {
                _readerStates = new List<ReaderState>();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
            }
        }

        internal void UpdateState(ActiveState newActiveState)
        {
            if (_activeState == newActiveState) return;
            _activeState = newActiveState;
            sendCurrentStateInIntellect();
        }

        /// <summary> Обновление состояния считывателя </summary>
        internal void UpdateReaderState(List<ReaderState> readerStates)
        {
            // Reader states are kept only while the reader is ACTIVE; otherwise the list is
            // dropped without publishing.
            if (_activeState != ActiveState.ACTIVE) return;

            // With _ignore_link_lost at 1, one LINK_LOST is swapped for LINK_SET at the end, so
            // [ALARM, LINK_LOST] becomes [ALARM, LINK_SET]. The caller's list is modified and kept
            // by reference; SequenceEqual is order-sensitive, so a reordering counts as a change.
            if ((_parameters.GetParamAsInt32("_ignore_link_lost") == 1) && readerStates.Remove(ReaderState.LINK_LOST))
                readerStates.Add(ReaderState.LINK_SET);

            if (_readerStates.SequenceEqual(readerStates)) return;
            _readerStates = readerStates;
            sendCurrentStateInIntellect();
        }



        internal bool IsAlarmActive()
        {
            return _readerStates.Contains(ReaderState.ALARM);
        }

        internal bool IsDoorCrackedActive()
        {
            return _readerStates.Contains(ReaderState.DOOR_CRACKED);
        }

        /// <summary>
        /// Sends the update only when the value differs from the local copy, but stores it locally
        /// only for _FwVersion and _marker; for other names the same value is sent again on each
        /// call.
        /// </summary>
        internal override void UpdateParamInCore(string paramName, string paramValue)
        {
            if (_parameters.GetParam(paramName) == paramValue) return;

            var newParameters = new Dictionary<string, object> { { paramName, paramValue } };
            _messageSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(IntellectType, IntellectId, newParameters));
            if (paramName == "_FwVersion" || paramName == "_marker")
                _parameters.SetParam(paramName, paramValue);
        }

        #region Устройство состояния считывателя

        /// <summary>
        /// Publishes in priority order: the link state when it is not LINK_SET, also clearing
        /// states and activity; then the activity when it is not ACTIVE; otherwise the reader-state
        /// list.
        /// </summary>
        private void sendCurrentStateInIntellect()
        {
            if (_state != LinkState.LINK_SET)
            {
                _readerStates.Clear();
                _activeState = ActiveState.UNKNOWN;
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
                return;
            }
            if (_activeState != ActiveState.ACTIVE)
            {
                _readerStates.Clear();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _activeState.ToString());
                return;
            }
            // Works on a copy so the stored list is unchanged. LINK_SET is dropped only when other
            // states are present: [LINK_SET, ALARM] publishes ALARM alone, [LINK_SET] publishes
            // LINK_SET, and an empty list publishes nothing.
            var f = new List<ReaderState>(_readerStates);
            if (_readerStates.Count > 1)
                f.RemoveAll(v => v == ReaderState.LINK_SET);
            if (f.Count > 0)
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, Array.ConvertAll(f.ToArray(), tmp => tmp.ToString()));
        }

        /// <summary>
        /// An empty list counts as disconnected, and so does any list containing LINK_LOST; the
        /// method never returns null.
        /// </summary>
        internal override bool? IsConnected()
        {
            if (_readerStates.Count == 0)
                return false;
            if (_readerStates.Contains(ReaderState.LINK_LOST))
                return false;
            return true;
        }

        #endregion
    }

    internal class VirtualReader : BaseReader
    {
        private bool _relayOn;
        private LinkState _linkState;

        internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender, LinkState rootLinkState)
            : base(parameters, msgSender)
        {
            // If the starting link state equals the field's default, updateState sees no change
            // and nothing is published at construction.
            updateState(rootLinkState);
        }

        /// <summary>
        /// Only values of 1000 and above count as a virtual reader number: 1000 is returned as is,
        /// while 999 gives null.
        /// </summary>
        internal override int? Number
        {
            get
            {
                var num = _parameters.GetParamAsInt32("_num_virtual_rdr");
                if (num >= 1000) return num;
                return null;
            }
        }

        internal override void UpdateState(LinkState newState)
        {
            updateState(newState);
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            updateState(newState);
        }

        /// <summary>
        /// A relay change is published even while the link is down, but the published text is then
        /// the link state.
        /// </summary>
        internal void UpdateState(bool newRelayState)
        {
            if (_relayOn == newRelayState) return;

            _relayOn = newRelayState;

            updateStateInIntellect();
        }

        private void updateState(LinkState newState)
        {
            if (newState == _linkState) return;
            _linkState = newState;
            updateStateInIntellect();
        }

        /// <summary>
        /// Text is the link state whenever it is not LINK_SET; otherwise RELAY_UNLOCK when the
        /// relay is on and LINK_SET when it is off.
        /// </summary>
        private void updateStateInIntellect()
        {
            string state;
            if (_linkState != LinkState.LINK_SET) state = _linkState.ToString();
            else if (_relayOn) state = ReaderState.RELAY_UNLOCK.ToString();
            else
                state = LinkState.LINK_SET.ToString();

            StatesManager.Inst.UpdateState(Parameters.SourceType, Parameters.SourceId, state);
        }
    }
}
