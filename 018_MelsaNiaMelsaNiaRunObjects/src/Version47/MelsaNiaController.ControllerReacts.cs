/*
 * Handles command messages ("reacts") addressed to the controller and reports their outcome
 * through `_dataHolder`. `handleControllerReact` works in three stages. First come actions that
 * run whatever the link state is. Then a gate stops or fails most remaining actions unless the
 * link is `LINK_SET`. Last come actions that need the link, followed by one shared result send.
 * Script storage keeps script text in `jsFiles` and links triggers through `jsFilters` and
 * `jsFilterFiles` on `_dbConnection`, then asks the controller to reload its scripts. Device
 * commands send a packet through `executeCommand` and judge success by the bytes of the response.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Enums;
using MelsaNia.MelsaNiaRun.Objects.Version47.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Packets.Exceptions;
using MelsaNia.MelsaNiaRun.Properties;
using Newtonsoft.Json;
using Renci.SshNet;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Returns false in one case only: the link is not set and the react carries a true
        /// `__dont_skip_react_if_link_lost`. Every other path returns true, whether or not a result
        /// was sent.
        /// </summary>
        private bool handleControllerReact(Msg react)
        {
            // Taken before any work and passed only to the final shared `SendCommandResult` at the
            // end of the method.
            var dtstart = DateTime.Now;
            // Stays null for actions that never assign it, such as `START_DEBUGGING` or
            // `SYNC_IDS`. Those actions then reach the final send with a null result.
            Nullable<bool> result = null;
            // Actions that return here report their own result (or none) and skip the link check.
            // Actions that break fall through to the link gate and the shared result send.
            switch (react.Action)
            {
                case "UPDATE_FIRMWARE":
                    updateFirmware(react);
                    return true;
                case "RESTART":
                    // `restartController` is given the on-demand reason text, and its nullable
                    // result is reported as is.
                    result = restartController(Resources.OnDemand);
                    _dataHolder.SendCommandResult(react, result);
                    return true;
                case "CONFIRM_ALARM_RECEIPT":
                    _dataHolder.SendCommandResult(react, true);
                    return true;
                case "UPDATE_PARAMS":
                    handleUpdateParams(react);
                    return true;
                case "REBOOT_BY_SSH_CMD":
                    // Both SSH cases call the same method and differ only in the key name string
                    // they pass.
                    result = rebootBySSHCmd("_cmd1_private_key");
                    _dataHolder.SendCommandResult(react, result);
                    return true;
                case "WATCHDOG_TEST_BY_SSH_CMD":
                    result = rebootBySSHCmd("_cmd2_private_key");
                    string errorMsg = null;
                    // The wait-for-reboot text is attached only when the command succeeded. A
                    // failed or null result is reported with no message.
                    if (result.HasValue && result.Value)
                    {
                        errorMsg = Resources.WaitForControllerReboot;
                    }
                    _dataHolder.SendCommandResult(react, result, errorMsg);
                    return true;

                case "START_DEBUGGING":
                    // The set changes before the link check. If the link is down, a link-lost
                    // failure is still reported even though the id was already added or removed.
                    _debugScriptIds.Add(react.GetParam("script_id"));
                    break;
                case "STOP_DEBUGGING":
                    _debugScriptIds.Remove(react.GetParam("script_id"));
                    break;

                case "WRITE_SCRIPT":
                    string scriptId = react.GetParam("script_id");
                    // With no `Script` parameters for the id, the result is false and nothing is
                    // written. The result computed here is only reported if the link is set;
                    // otherwise the link-lost failure replaces it.
                    Script script = Scripts.Inst.GetParams(scriptId);
                    if (script != null)
                        result = writeScript(scriptId, react.GetParam("js"), script.GetParamBool("_debug_mode"));
                    else
                        result = false;
                    break;
                case "GET_SSH_PORTS":
                    responseToGetSshPortsReact(react);
                    return true;
            }

            // Every react that reaches this point without having returned is subject to the link
            // check.
            if (_dataHolder.State != LinkState.LINK_SET)
            {
                switch (react.Action)
                {
                    // These three actions are dropped silently while the link is not set: no
                    // result is sent and the caller sees true.
                    case "FORCE_UPDATE_STATES":
                    case "GET_READER_FIRMWARE_INFO":
                    case "SYNC_IDS":
                        return true;
                        //Если реагировать (и блокировать) после перехода в состояние
                        //LinkLost не требуется ставим соответствующий флаг
                    default:
                        // The flag must be both present and true to opt out. Only then is false
                        // returned and no result sent.
                        if (react.ContainsParam("__dont_skip_react_if_link_lost") &&
                            react.GetParamAsBool("__dont_skip_react_if_link_lost"))
                            return false;
                        // A false result with the link-lost reason is sent, so the requester gets
                        // an answer instead of waiting.
                        _dataHolder.SendCommandResult(react, false, null, Resources.LinkLost);
                        return true;
                }
            }

            // Reached only while the link state is `LINK_SET`.
            switch (react.Action)
            {
                case "SET_PARAMS":
                    sendControllerCfg();
                    // Scripts are resent only when the old and new controller parameters differ in
                    // their scripts. The config is always resent.
                    if (checkIfScriptsWereChanged(_dataHolder.OldParams.Value, _dataHolder.Params.Value))
                        sendScripts();
                    result = true;
                    break;
                case "SYNC":
                    _dataHolder.SendCmdStartEvent(react);
                    result = sync();
                    break;
                case "SEND_CFG":
                    _dataHolder.SendCmdStartEvent(react);
                    result = sendCfg();
                    break;
                case "FORCE_UPDATE_STATES": //принудительное обновление состояний только для запросов этого действия
                    // The flag is set before `ReadEventsAndUpdateStates` so that this read is
                    // forced. No command result is sent for this action.
                    _forceUpdateState = true;
                    ReadEventsAndUpdateStates();
                    return true;
                case "SEND_ACCOUNTS":
                    _dataHolder.SendCmdStartEvent(react);
                    // The second argument is set to true before the account transfer and back to
                    // false after it, with the state and `AddInfo` left unchanged.
                    _dataHolder.UpdateState(_dataHolder.State, true, _dataHolder.AddInfo);
                    result = sendAccounts();
                    _dataHolder.UpdateState(_dataHolder.State, false, _dataHolder.AddInfo);
                    // A failed transfer passes true and a successful one passes false. This relies
                    // on `sendAccounts` returning a value, since `.Value` is read.
                    DisableRightsSynchronizationAfterConnection(!result.Value);
                    break;
                case "CLEAR_ACCOUNTS":
                    _dataHolder.SendCmdStartEvent(react);
                    _dataHolder.UpdateState(_dataHolder.State, true, _dataHolder.AddInfo);
                    result = clearAccounts();
                    _dataHolder.UpdateState(_dataHolder.State, false, _dataHolder.AddInfo);
                    // Only a successful clear passes true. A failed clear leaves the setting
                    // untouched.
                    if (result.Value)
                        DisableRightsSynchronizationAfterConnection(true);
                    break;
                case "SEND_TIME":
                    result = sendTime();
                    break;
                case "RESTORE_FACTORY_SETTINGS":
                    _dataHolder.SendCmdStartEvent(react);
                    result = restoreFactorySettings();
                    break;

                case "DEC_ON":
                case "DEC_OFF":
                case "DEC_IMPULSE":
                    // DEC actions send their own result and return, so `IsSilentReact` and the
                    // final send are never applied to them.
                    result = handleDecReact(react);
                    _dataHolder.SendCommandResult(react, result);
                    return true;

                case "UPDATE_PERSONS":
                    _dataHolder.SendCmdStartEvent(react);
                    _dataHolder.UpdateState(_dataHolder.State, true, _dataHolder.AddInfo);
                    // The person list is taken from the parser's `IntellectUsers`, with the same
                    // state flag set and cleared around it as for accounts.
                    result = updatePersons(UsersStorage.SprParser.Get().IntellectUsers);
                    _dataHolder.UpdateState(_dataHolder.State, false, _dataHolder.AddInfo);
                    break;
                case "READERS_UPDATE_PREPARATION":
                    result = prepareUpdateReaders(react);
                    break;
                case "UPDATE_FIRMWARE_IN_ALL_READERS":
                    result = updateAllReaders(react);
                    break;
                case "GET_FIRMWARE_INFO":
                    result = getFirmwareInfo();
                    break;
                case "RESTART_KDAPP":
                case "RESTART_FULL":
                    // Both restart actions go through the `Msg` overload, which dispatches on
                    // `react.Action` itself.
                    result = handleRestartReact(react, Resources.OnDemand);
                    break;
                case "SYNC_IDS":
                    syncIds();
                    break;
                case "GENERATE_NEW_RSA_KEYS":
                    _dataHolder.SendCmdStartEvent(react);
                    result = generateNewRSAKeys();
                    break;
                case "RESTART_CONNECTION":
                    // Success is reported right after the connections are closed, without waiting
                    // for the link to come back.
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.OnDemand);
                    _dataHolder.SendCommandResult(react, true);
                    return true;
                case "GET_READER_FIRMWARE_INFO":
                    // Called with print false, and the method returns without sending a command
                    // result.
                    result = readPeripheralFwInfo(false);
                    return true;
                case "RESTART_READER":
                    result = restartConectionWithAllReaders(react);
                    break;

                case "WRITE_NFC_KEY":
                    result = writeAllNfcKeysToAllReader(react);
                    break;

            }

            // Silent reacts still ran their action; only the final result message is suppressed.
            if (IsSilentReact(react))
                return true;
            _dataHolder.SendCommandResult(react, result, null, null, dtstart);
            return true;
        }

        /// <summary>
        /// Answers by copying the react (serialised with `ToString` and parsed back), renaming the
        /// action and sending it as an event, not as a command result. The three port parameters
        /// are added only when `_use_ssh` is true and both the tunnel and its port set exist;
        /// otherwise only `_use_ssh` is sent.
        /// </summary>
        private void responseToGetSshPortsReact(Msg react)
        {
            var rsp = new Msg(react.ToString());
            //Отправляем ответ на команду GET_SSH_PORTS
            rsp.Action = "GET_SSH_PORTS_RESPONSE";
            bool useSsh = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
            rsp.SetParam("_use_ssh", useSsh);
            if (useSsh && _sshTunnel != null && _sshTunnel.SshPorts != null)
            {
                rsp.SetParam("_ssh_port_tcp", _sshTunnel.SshPorts.TcpPort);
                rsp.SetParam("_ssh_port_db", _sshTunnel.SshPorts.DbPort);
                rsp.SetParam("_ssh_port_web", _sshTunnel.SshPorts.WebPort);
            }
            _eventSender.SendEvent(rsp);
        }

        /// <summary>
        /// `delayDissconnection` is called before the script is touched. The old database rows are
        /// then deleted and the new script is written with the message's `_script` text and
        /// `_debug_mode` flag.
        /// </summary>
        private Nullable<bool> updateScript(Msg msg)
        {
            delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, true);
            if (!deleteScript(msg))
                return false;
            return writeScript(msg.SourceId, msg.GetParam("_script"), msg.GetParamAsBool("_debug_mode"));
        }

        /// <summary>
        /// Removes a script and its trigger links from the database. For the adopt file it returns
        /// true without deleting anything. Otherwise the file id is the last dot-separated part of
        /// `SourceId`, parsed as an int; for example "x.y.12" gives 12. `int.Parse` throws on a
        /// non-numeric tail.
        /// </summary>
        private bool deleteScript(Msg msg)
        {
            if (IsScriptAdoptFile(msg.SourceId))
                return true;
            //Удаление производим только если ID является файлом
            int scriptFileId = int.Parse(msg.SourceId.Split('.').Last());

            // `filterIdList` collects `jsFilterFiles` row ids (column `id`). `perimssionIdList`
            // collects the `filter_id` values that point into `jsFilters`.
            var filterIdList = new HashSet<string>();
            var perimssionIdList = new HashSet<string>();

            using (var selCmd = _dbConnection.CreateCommand())
            {
                selCmd.CommandText = string.Format("select {0}, {1} from {2} where {3}={4}",
                    "id", "filter_id",
                    "jsFilterFiles",
                    "file_id", scriptFileId);

                using (MySqlDataReader reader = selCmd.ExecuteReader())
                    while (reader.Read())
                    {
                        filterIdList.Add(reader[0].ToString());
                        perimssionIdList.Add(reader[1].ToString());
                    }
            }

            var queryList = new List<string>();

            // Each delete is added only when its set is non-empty, because an empty `in ()` list
            // is not valid MySQL.
            if (filterIdList.Count > 0)
                queryList.Add(string.Format("delete from {0} where {1} in ({2})",
                    "jsFilterFiles", "id",
                    string.Join(",", filterIdList)));

            if (perimssionIdList.Count > 0)
                queryList.Add(string.Format("delete from {0} where {1} in ({2})",
                    "jsFilters", "id",
                    string.Join(",", perimssionIdList)));

            // The `jsFiles` row is always deleted, even when no filter links were found.
            queryList.Add(string.Format("delete from {0} where {1}='{2}'",
                "jsFiles", "id",
                scriptFileId));
            dbExecNonQuery(queryList);

            return true;
        }

        /// <summary>
        /// Returns true without storing anything when the encoded text is blank, when no trigger
        /// applies, or when the decoded text is blank. Adopt-file ids are passed to
        /// `writeAdoptFile`. Otherwise the script is rewritten, its `jsFiles` row is replaced,
        /// missing filters and links are inserted, and a reload packet is sent.
        /// </summary>
        private Nullable<bool> writeScript(string scriptId, string jsEncoded, bool debugMode)
        {
            if (string.IsNullOrWhiteSpace(jsEncoded))
            {
                Program.Log.InfoFormat("Skipped empty script with ID {0}", scriptId);
                return true;
            }

            if (IsScriptAdoptFile(scriptId))
                return writeAdoptFile(jsEncoded);

            //Блок инициализации триггеров
            var filerButtonList = new List<Tuple</*filterId*/int, /*permId*/string, /*permType*/string, /*actionType*/string>>();

            // A child triggers only for the `SCRIPTS.id.N` entries that equal this `scriptId`,
            // with N running from 0 to `SCRIPTS.id.count` minus 1.
            foreach (BaseChild child in _children)
            {
                int scriptCount = child.Parameters.GetParamAsInt32("SCRIPTS.id.count");

                for (int scriptIndex = 0; scriptIndex < scriptCount; scriptIndex++)
                {
                    string scriptIdKey = string.Format("SCRIPTS.id.{0}", scriptIndex);
                    if (child.Parameters.GetParam(scriptIdKey) != scriptId)
                        continue;                    //Скрипт не назначен компоненту

                    switch (child.IntellectType)
                    {
                        // Reader trigger ids are 10000 + 100 × reader number + k, where k is 1 to
                        // 4 for `newCard`, `newPin`, `newOnlineCardEvent` and
                        // `newOfflineCardEvent`. For reader 3 with `newPin`: 10000 + 300 + 2 =
                        // 10302. Each is added only when its `SCRIPTS.action_*.N` flag equals 1.
                        case "MELSANIA_READER":
                            //Скрипт назначен ридеру: создаем триггеры бузеров
                            if (child.Parameters
                                .GetParamAsInt32(string.Format("SCRIPTS.action_newCard.{0}", scriptIndex)) == 1)
                                filerButtonList.Add(new Tuple<int, string, string, string>(
                                    10000 + 100 * child.Number.Value + 1,
                                    child.Number.ToString(), "READER", "newCard"));

                            if (child.Parameters
                                    .GetParamAsInt32(string.Format("SCRIPTS.action_newPin.{0}", scriptIndex)) == 1)
                                filerButtonList.Add(new Tuple<int, string, string, string>(
                                    10000 + 100 * child.Number.Value + 2,
                                    child.Number.ToString(), "READER", "newPin"));

                            if (child.Parameters
                                .GetParamAsInt32(string.Format("SCRIPTS.action_newOnlineCardEvent.{0}", scriptIndex)) == 1)
                                filerButtonList.Add(new Tuple<int, string, string, string>(
                                    10000 + 100 * child.Number.Value + 3,
                                    child.Number.ToString(), "READER", "newOnlineCardEvent"));

                            if (child.Parameters
                                    .GetParamAsInt32(string.Format("SCRIPTS.action_newOfflineCardEvent.{0}", scriptIndex)) == 1)
                                filerButtonList.Add(new Tuple<int, string, string, string>(
                                    10000 + 100 * child.Number.Value + 4,
                                    child.Number.ToString(), "READER", "newOfflineCardEvent"));

                            break;
                        // Input trigger ids are 20000 + 100 × input number + 1. For example, input
                        // 5 gives 20501.
                        case "MELSANIA_INPUT":
                            //Скрипт назначен входу: создаем триггер
                            if (child.Parameters
                                    .GetParamAsInt32(string.Format("SCRIPTS.action_newState.{0}", scriptIndex)) == 1)
                                filerButtonList.Add(new Tuple<int, string, string, string>(
                                    20000 + 100 * child.Number.Value + 1,
                                    child.Number.ToString(), "INPUT", "newState"));

                            break;
                        default:
                            // Inside the `for` loop this `continue` moves on to the next script
                            // index. Children of any other type add no triggers.
                            continue;
                    }
                }
            }

            //Скрипт назначен контроллеру
            //Создаем триггеры для зарезервированных кнопо
            //Их id должен находиться в диапазоне >90000

            //Предварительно проверяем установленны ли галки в GUI для этих кнопок
            int controllerScriptCount = _dataHolder.Params.Value.GetParamAsInt32("SCRIPTS.id.count");
            // Controller triggers use the fixed ids 90000 to 90003 with `perm_id` "0".
            // `dbQueryError` (90000) is added whenever the script is assigned to the controller.
            // The other three also need their action flag set to 1.
            for (int scriptIndex = 0; scriptIndex < controllerScriptCount; scriptIndex++)
            {
                string scriptIdKey = string.Format("SCRIPTS.id.{0}", scriptIndex);

                //Всегда создаем триггер для отлова ошибки таблицы
                if (_dataHolder.Params.Value.GetParam(scriptIdKey) == scriptId)
                    filerButtonList.Add(new Tuple<int, string, string, string>(90000, "0",
                        "CONTROLLER", "dbQueryError"));

                //Триггер для лога
                if (_dataHolder.Params.Value.GetParam(scriptIdKey) == scriptId)
                {
                    // For example, with the script at controller index 2 and
                    // `SCRIPTS.action_newLog.2` equal to 1, trigger 90001 is added.
                    string setting =
                        string.Format("SCRIPTS.action_newLog.{0}", scriptIndex);
                    if (_dataHolder.Params.Value.GetParamAsInt32(setting) == 1)
                        filerButtonList.Add(new Tuple<int, string, string, string>(90001, "0",
                            "CONTROLLER", "newLog"));
                }
                
                //Триггер для подключения
                if (_dataHolder.Params.Value.GetParam(scriptIdKey) == scriptId)
                {
                    string setting =
                        string.Format("SCRIPTS.action_clientConnected.{0}", scriptIndex);
                    if (_dataHolder.Params.Value.GetParamAsInt32(setting) == 1)
                        filerButtonList.Add(new Tuple<int, string, string, string>(90002, "0",
                            "CONTROLLER", "clientConnected"));
                }

                //Триггер для отключения
                if (_dataHolder.Params.Value.GetParam(scriptIdKey) == scriptId)
                {
                    string setting =
                        string.Format("SCRIPTS.action_clientDisconnected.{0}", scriptIndex);
                    if (_dataHolder.Params.Value.GetParamAsInt32(setting) == 1)
                        filerButtonList.Add(new Tuple<int, string, string, string>(90003, "0",
                            "CONTROLLER", "clientDisconnected"));
                }
            }

            // With no trigger, the script is not stored in `jsFiles` and no reload is requested.
            if (filerButtonList.Count == 0)
                return true;                             //Скрипт предназначен только для plain application
            //Если мы дошли до сюда, то скрипт точно с необходимостью запускам на контроллере

            string js = Base64Utils.Base64Decode(jsEncoded);

            if (string.IsNullOrWhiteSpace(js))
                return true;

            using (var sw = new StringWriter())
            {
                using (var sr = new StringReader(js))
                {
                    string line;
                    int printNumber = 1;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.Contains("print("))
                        {
                            string newLine = line.Replace("print(", debugMode
                                ? "printWithLineNumber("
                                : "//printWithLineNumber(");
                            int index = newLine.LastIndexOf(')');
                            // A line that contains print( but no ')' is written as it is.
                            if (index != -1)
                            {
                                //(printNumber, scriptId)
                                newLine = newLine.Substring(0, index)
                                          + string.Format(",\"{0}\", {1}", scriptId, printNumber)
                                          + newLine.Substring(index);
                                sw.WriteLine(newLine);
                            }
                            else
                            {
                                sw.WriteLine(line);
                            }
                        }
                        else
                        {
                            sw.WriteLine(line);
                        }

                        // Counts every line, not only print lines, so the inserted number is the
                        // 1-based source line.
                        printNumber++;
                    }
                }

                // `WriteLine` ends the rebuilt text with a line break even if the decoded text had
                // none.
                js = sw.ToString();
            }

            // The same parsing as in `deleteScript`: the last dot-separated part of the id, as an
            // int.
            int scriptFileId = int.Parse(scriptId.Split('.').Last());
            using (MySqlCommand selCmd = _dbConnection.CreateCommand())
            {
                // Delete and insert go in one command text, so the row with this id is replaced.
                // Name and content are bound as parameters; the numeric id is formatted into the
                // text.
                selCmd.CommandText =
                    string.Format("delete from {0} where {1}={2};", 
                        "jsFiles", "id", scriptFileId);

                selCmd.CommandText +=
                    string.Format("insert into {0} ({1}, {2}, {3}) values ({4}, @name, @content)",
                        "jsFiles", "id", "name", "content",
                        scriptFileId);
                selCmd.Parameters.AddWithValue("@name", scriptId);
                selCmd.Parameters.AddWithValue("@content", js);

                DbUtils.ExecuteNonQueryAndLog(selCmd);
            }

            // For each trigger, a `jsFilters` row is looked up by `perm_id`, `perm_type` and
            // `perm_action` and inserted with the trigger id only when none exists. A matching row
            // already present is kept as it is, whatever its id.
            foreach (var tup in filerButtonList)
            {
                using (MySqlCommand selCmd = _dbConnection.CreateCommand())
                {
                    selCmd.CommandText = string.Format("select {0} from {1} where {2}={3} and {4}='{5}' and {6}='{7}'",
                        "id",
                        "jsFilters",
                        "perm_id", tup.Item2,
                        "perm_type", tup.Item3,
                        "perm_action", tup.Item4);

                    // The same command object is reused for the insert by replacing its text.
                    if (selCmd.ExecuteScalar() == null)
                    {
                        selCmd.CommandText = string.Format("insert {0} ({1},{2},{3},{4}) values ('{5}','{6}','{7}','{8}')",
                            "jsFilters",
                            "id", "perm_id", "perm_type", "perm_action",
                            tup.Item1, tup.Item2, tup.Item3, tup.Item4);

                        DbUtils.ExecuteNonQueryAndLog(selCmd);
                    }
                }

                using (MySqlCommand selCmd = _dbConnection.CreateCommand())
                {
                    // Link id = 100000 × file id + trigger id. File 12 with trigger 10302 gives
                    // 1210302. With `int` arithmetic this holds only while file ids are at most
                    // 21474.
                    int id = 100000 * scriptFileId + tup.Item1;
                    selCmd.CommandText = string.Format("select {0} from {1} where {2}={3} and {4}= {5}",
                        "id",
                        "jsFilterFiles",
                        "file_id", scriptFileId,
                        "filter_id", tup.Item1);

                    // A link row is inserted only if none exists for this file and trigger, so
                    // repeated writes do not duplicate links.
                    if (selCmd.ExecuteScalar() == null)
                    {
                        selCmd.CommandText =
                            string.Format("insert into {0} ({1},{2},{3}) values ({4},{5},{6})",
                                "jsFilterFiles",
                                "id", "file_id", "filter_id",
                                id, scriptFileId, tup.Item1);

                        DbUtils.ExecuteNonQueryAndLog(selCmd);
                    }
                }
            }

            //запустить пакетом ReloadAllScriptsPacket
            ReloadAllScriptsPacket pack = new ReloadAllScriptsPacket(1);
            // The reload request is sent with 3 and the controller's all-log-level flag.
            Packet result = executeCommand(pack, 3, _dataHolder.IsAllLogLevel);
            // Success requires a response whose command data is exactly one byte equal to 1. A
            // null response gives false.
            return result != null && result.Command.Length == 1 && result.Command[0] == 1;
        }

        /// <summary>
        /// Stores the decoded adopt file as the `jsFiles` row with id 0. A blank decoded text, or
        /// text identical to the stored content, returns true without writing or restarting.
        /// </summary>
        private Nullable<bool> writeAdoptFile(string contentBase64)
        {
            string content = Base64Utils.Base64Decode(contentBase64);
            if (string.IsNullOrWhiteSpace(content))
                return true;

            string oldContent = DbUtils.ReadField(_dbConnection,
                "jsFiles", "content", "id", "0");

            // With no stored row (`oldContent` null) the file is always written.
            if (oldContent != null && string.Equals(content, oldContent))
            {
                Program.Log.Info("No need to update adopt file. Scripts are the same.");
                return true;
            }

            using (MySqlCommand selCmd = _dbConnection.CreateCommand())
            {
                selCmd.CommandText =
                    string.Format("delete from {0} where {1}={2};",
                         "jsFiles", "id", "0");
                selCmd.CommandText +=
                    string.Format("insert into {0} ({1}, {2}, {3}) values ({4}, N'{5}', @content);",
                        "jsFiles", "id", "name", "content",
                        "0", "adopt.sh");
                selCmd.Parameters.AddWithValue("@content", content);

                // The row is replaced with delete then insert in one command, and the name is
                // fixed as "adopt.sh".
                DbUtils.ExecuteNonQueryAndLog(selCmd);
            }

            // The outcome of the full restart becomes the result of the write.
            return handleRestartReact("RESTART_FULL", Resources.ToReloadScriptAdoptFile);
        }

        /// <summary>
        /// Restarts each reader in turn with a 100 ms pause and logs its `IntellectId`. Every
        /// reader is attempted even after one fails. `All` over an empty list gives true, so with
        /// no readers the result is success.
        /// </summary>
        private Nullable<bool> restartConectionWithAllReaders(Msg react)
        {
            var readers = findAllReaders();
            var res = new List<bool>();
            foreach (Reader reader in readers)
            {
                res.Add(restartReader(reader));
                Thread.Sleep(100);
                Program.Log.Info(reader.IntellectId);
            }
            return res.All(x => x);
        }

        /// <summary>
        /// Writes the NFC keys to each reader in turn with a 100 ms pause. Success needs every
        /// reader to succeed, and no readers counts as success.
        /// </summary>
        private Nullable<bool> writeAllNfcKeysToAllReader(Msg react)
        {
            var readers = findAllReaders();
            var res = new List<bool>();
            foreach (Reader reader in readers)
            {
                res.Add(writeNfcKeys(reader));
                Thread.Sleep(100);
            }
            return res.All(x => x);
        }

        /// <summary>
        /// Forwards the received parameters as an `UPDATE_OBJECT` event from the core. The event is
        /// sent before the success result.
        /// </summary>
        private void handleUpdateParams(Msg react)
        {
            //отсылаем изменения изменения, полученные от ICE, в UPDATE_OBJECT
            Msg require = new Msg(react.ToString());
            // The original source type and id are kept as `objtype` and `objid` before the source
            // fields are overwritten just below.
            require.SetParam("objtype", react.SourceType);
            require.SetParam("objid", react.SourceId);
            require.SourceType = "CORE";
            require.SourceId = string.Empty;
            require.Action = "UPDATE_OBJECT";
            _eventSender.SendEvent(require);
            _dataHolder.SendCommandResult(react, true); //Посылаем SUCCESS в ICE-core. Чтобы он сохранил параметры.
        }

        private bool handleDecReact(Msg react)
        {
            Packet pack;
            switch (react.Action)
            {
                case "DEC_ON":
                    pack = new DecOnPacket(1);
                    break;
                case "DEC_OFF":
                    pack = new DecOffPacket(1);
                    break;
                case "DEC_IMPULSE":
                    // Declares `count` uninitialised and `time` from the react. `count` is read on
                    // the next line.
                    Byte count, time = react.GetParamAsByte("time");
                    count = react.GetParamAsByte("count");
                    // A zero from the react falls back to the controller's `_dec_time` or
                    // `_dec_count`. For example, time 0 and count 3 send the configured time with
                    // count 3.
                    if (0 == time)
                        time = _dataHolder.Params.Value.GetParamAsByte("_dec_time");
                    if (0 == count)
                        count = _dataHolder.Params.Value.GetParamAsByte("_dec_count");
                    pack = new DecImpulsePacket(1, time, count);
                    break;
                default:
                    Program.Log.WarnFormat("Unknown command. Action: {0}", react.Action);
                    return false;
            }
            // Success requires a non-empty response whose first byte is 0.
            Packet res = executeCommand(pack, 3, _dataHolder.IsAllLogLevel);
            if (null == res)
            {
                Program.Log.Error("Failed to handle dec command. No response");
                return false;
            }
            if (0 == res.Command.Length ||
                res.Command[0] != 0)
            {
                Program.Log.Error("Failed to handle dec react. Bad response was received.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends a restart packet and expects the first response byte to be 1 for `RESTART_KDAPP`
        /// or 2 for `RESTART_FULL`. On a match it closes all connections, generates link-lost with
        /// the given reason, and blocks the calling thread for 10 seconds before returning true.
        /// </summary>
        private bool handleRestartReact(string action, string reason)
        {
            Packet pack;
            byte expectedResponse = 0;
            switch (action)
            {
                case "RESTART_KDAPP":
                    pack = new RestartKdAppPacket(1);
                    expectedResponse = 1;
                    break;
                case "RESTART_FULL":
                    pack = new RestartFullPacket(1);
                    expectedResponse = 2;
                    break;
                default:
                    Program.Log.WarnFormat("Unknown command. Action: {0}", action);
                    return false;
            }
            Packet res = executeCommand(pack, 3, _dataHolder.IsAllLogLevel);
            if (null == res)
            {
                Program.Log.Error("Failed to handle restart command. No response");
                return false;
            }
            if (0 == res.Command.Length ||
                res.Command[0] != expectedResponse)
            {
                Program.Log.Error("Failed to handle restart react. Bad response was received.");
                return false;
            }

            safeCloseAllConnectionsAndGenerateLinkLost(true, reason);
            Thread.Sleep(10 * 1000);
            return true;
        }

        /// <summary>
        /// Dispatches on the react's action, so only the two restart action names succeed.
        /// </summary>
        private bool handleRestartReact(Msg react, string reason)
        {
            return handleRestartReact(react.Action, reason);
        }

        /// <summary>
        /// Queries serial number, application version, PIC firmware, PC info, PC time, PC uptime
        /// and voltage in that order. Each is sent as an info message, then peripheral firmware is
        /// read with printing on. The first missing or wrongly sized response returns false, so the
        /// later items are not sent.
        /// </summary>
        private bool getFirmwareInfo()
        {
            Program.Log.Info("Start of reading controller informations");
            Packet pack = new SerialNumberInfoPacket(1);
            Packet res = executeCommand(pack, 3, _dataHolder.IsAllLogLevel);
            if (null == res)
            {
                Program.Log.Error("Failed to read serial number. No response");

                return false;
            }
            if (8 != res.Command.Length) //Serial# consists of 8 bytes
            {
                Program.Log.Error("Failed to read serial number. Bad response was received.");
                return false;
            }
            _dataHolder.SendInfoMessage(
                string.Format(Resources.InfoSN
                    , ByteUtils.ArrayToHexString(res.Command)));

            pack = new FirmwareVersionPacket(1);
            res = executeCommand(pack, 3, _dataHolder.IsAllLogLevel);
            if (null == res)
            {
                Program.Log.Error("Failed to read firmware version. No response");
                return false;
            }
            if (24 != res.Command.Length) //Firmware version string consists of 24 characters
            {
                Program.Log.Error("Failed to read firmware version. Bad response was received.");
                return false;
            }
            string str = Encoding.ASCII.GetString(res.Command);
            // Each character in `Msg.FORBIDDEN_CHARACTERS` is removed from the 24-character
            // version text before it is placed in a message.
            foreach (var c in Msg.FORBIDDEN_CHARACTERS)
                str = str.Replace(c.ToString(), "");

            _dataHolder.SendInfoMessage(
                String.Format(Resources.InfoAppVersion, str));

            pack = new PicFwInfoPacket(1);
            res = executeCommand(pack, 3, _dataHolder.IsAllLogLevel);
            if (null == res)
            {
                Program.Log.Error("Failed to read PIC firmware version. No response");
                return false;
            }
            if (10 != res.Command.Length) //Firmware version string consists of 10 characters
            {
                Program.Log.Error("Failed to read PIC firmware version. Bad response was received.");
                return false;
            }
            _dataHolder.SendInfoMessage(
                String.Format(Resources.InfoFw, Encoding.ASCII.GetString(res.Command)));


            pack = new PcInfoPacket(1);
            res = executeCommand(pack, 3, _dataHolder.IsAllLogLevel);
            if (null == res)
            {
                Program.Log.Error("Failed to read PC info. No response");
                return false;
            }
            _dataHolder.SendInfoMessage(
                String.Format(Resources.PcInfo, Encoding.ASCII.GetString(res.Command).Replace("\n", "")));

            pack = new PcTimePacket(1);
            res = executeCommand(pack, 3, _dataHolder.IsAllLogLevel);
            if (null == res)
            {
                Program.Log.Error("Failed to read PC time. No response");
                return false;
            }
            _dataHolder.SendInfoMessage(
                String.Format(Resources.PcTime, Encoding.ASCII.GetString(res.Command).Replace("\n", "")));


            pack = new PcUpTimePacket(1);
            res = executeCommand(pack, 3, _dataHolder.IsAllLogLevel);
            if (null == res)
            {
                Program.Log.Error("Failed to read PC up time. No response");
                return false;
            }
            _dataHolder.SendInfoMessage(
                String.Format(Resources.PcUpTime, Encoding.ASCII.GetString(res.Command).Replace("\n", "")));

            // A null voltage ends the sequence with false, after the earlier info messages have
            // already been sent.
            float? voltage = getEnvironmentParameters();

            if (!voltage.HasValue)
            {
                Program.Log.Info("Failed to read environment parameters");
                return false;
            }

            Program.Log.Info("voltage: " + voltage.Value.ToString());
            _dataHolder.SendInfoMessage(
                String.Format(Resources.VoltageInfo, voltage.Value.ToString("0.0")));

            return readPeripheralFwInfo(true);
        }

        /// <summary>
        /// Returns the result of `readPeripheralFw` and passes `print` through. Success is only
        /// logged, while failure sends an error message to the user.
        /// </summary>
        private bool readPeripheralFwInfo(bool print)
        {
            bool res = readPeripheralFw(print);

            if (res)
                Program.Log.InfoFormat("readReadersFw success");
            else
                _dataHolder.SendErrorMessage(Resources.FailReadReaderFw);

            return res;
        }
    }
}
