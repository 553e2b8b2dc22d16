/*
 * Routes commands that arrive as Msg objects to a single controller and reports each outcome
 * through _dataHolder.SendCommandResult, or sends nothing for some actions. Firmware, restart,
 * SSH, parameter and script-debugging commands are handled first, before the link state is
 * checked; every other action needs the link to be LINK_SET, and with the link down it gets a
 * LinkLost failure or is dropped. Script writes store the decoded JavaScript in the MySQL jsFiles
 * table and connect it to event filters in jsFilters and jsFilterFiles. The event filters come
 * from the script slots in the parameters of the child devices and of the controller itself; the
 * controller is then asked to reload its scripts. Commands to the device go through executeCommand
 * with the same arguments every time, and each one checks the length or the first byte of the
 * response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.Version46.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Обработать реакцию от контроллера
        /// </summary>
        /// <param name="react">реакция</param>
        /// <returns>обработано</returns>
        private bool handleControllerReact(Msg react)
        {
            // Taken before any work starts, but only the final SendCommandResult at the end of the
            // method receives it; cases that report earlier send no start time.
            DateTime? startTime = DateTime.Now;
            // Stays null for cases that set no result, such as the debugging commands and
            // SYNC_IDS, and is passed to the final report as it is.
            bool? result = null;

            #region Команды, работающие без активного соединения

            // Cases that return here report their own result, or none, whatever the link state.
            // Cases that break go on to the link check, so with the link down they are reported as
            // LinkLost after their local work is already done.
            switch (react.Action)
            {
                // Returns at once; this method sends no command result for firmware updates.
                case "UPDATE_FIRMWARE":
                    updateFirmware(react);
                    return true;
                case "RESTART":
                    // A restart asked for by a command always passes Resources.OnDemand as its
                    // reason.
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
                    // Both SSH commands use the same method and differ only in the key name passed
                    // in; only the watchdog test adds a success message.
                    result = rebootBySSHCmd("_cmd1_private_key");
                    _dataHolder.SendCommandResult(react, result);
                    return true;

                case "WATCHDOG_TEST_BY_SSH_CMD":
                    result = rebootBySSHCmd("_cmd2_private_key");
                    string successMsg = null;
                    // A message is attached only to a true result; a null or false result is sent
                    // without one.
                    if (result != null && result.Value)
                        successMsg = Resources.WaitForControllerReboot;
                    _dataHolder.SendCommandResult(react, result, successMsg);
                    return true;

                case "START_DEBUGGING":
                    // Only the id is stored in _debugScriptIds; the command then goes through the
                    // link check and, with the link up, reaches the final report with a null
                    // result.
                    _debugScriptIds.Add(react.GetParam("script_id"));
                    break;
                case "STOP_DEBUGGING":
                    _debugScriptIds.Remove(react.GetParam("script_id"));
                    break;
                case "WRITE_SCRIPT":
                    string scriptId = react.GetParam("script_id");
                    Script script = Scripts.Inst.GetParams(scriptId);
                    // A script id unknown to Scripts.Inst gives false and writes nothing. Debug
                    // mode comes from the stored script parameters, not from the command.
                    result = script != null
                        ? writeScript(scriptId, react.GetParam("js"), script.GetParamBool("_debug_mode"))
                        : false;
                    break;

                case "GET_SSH_PORTS":
                    responseToGetSshPortsReact(react);
                    return true;
            }

            #endregion


            // Every action below this point needs an established link.
            if (_dataHolder.State != LinkState.LINK_SET)
            {
                switch (react.Action)
                {
                    // These three are ignored without any report while the link is down, because
                    // they ask for device data that cannot be read then.
                    case "FORCE_UPDATE_STATES":
                    case "GET_READER_FIRMWARE_INFO":
                    case "SYNC_IDS":
                        return true;
                }
                // Если задан флаг, при потере связи команда не считается обработанной
                if(react.ContainsParam("__dont_skip_react_if_link_lost") && react.GetParamAsBool("__dont_skip_react_if_link_lost"))
                    return false;

                // Any other command is answered with a failure and the LinkLost text, and counts
                // as handled.
                _dataHolder.SendCommandResult(react, false, null, Resources.LinkLost);
                return true;
            }

            switch (react.Action)
            {
                case "SET_PARAMS":
                    sendControllerCfg();
                    // Scripts are sent again only when the old and new parameter sets differ in
                    // their scripts; the configuration is always sent first.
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

                case "FORCE_UPDATE_STATES":
                    // The flag is set before the read so that the update that follows is forced;
                    // the method returns without a command result.
                    _forceUpdateState = true;
                    ReadEventsAndUpdateStates();
                    return true;

                case "SEND_ACCOUNTS":
                    _dataHolder.SendCmdStartEvent(react);
                    // The second argument is set to true around the long operation and back to
                    // false afterwards, while State and AddInfo stay as they were. The same
                    // pattern wraps CLEAR_ACCOUNTS and UPDATE_PERSONS.
                    _dataHolder.UpdateState(_dataHolder.State, true, _dataHolder.AddInfo);
                    result = sendAccounts();
                    _dataHolder.UpdateState(_dataHolder.State, false, _dataHolder.AddInfo);

                    // Passes true when sending the accounts failed and false when it succeeded.
                    DisableRightsSynchronizationAfterConnection(!result.Value);

                    break;

                case "CLEAR_ACCOUNTS":
                    _dataHolder.SendCmdStartEvent(react);
                    _dataHolder.UpdateState(_dataHolder.State, true, _dataHolder.AddInfo);
                    result = clearAccounts();
                    _dataHolder.UpdateState(_dataHolder.State, false, _dataHolder.AddInfo);

                    // Only a successful clear disables rights synchronization; a failed clear
                    // leaves the setting as it was.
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
                    // The DEC result is reported here and the method returns, so the final report
                    // with the start time is not reached.
                    result = handleDecReact(react);
                    _dataHolder.SendCommandResult(react, result);
                    return true;

                case "UPDATE_PERSONS":
                    _dataHolder.SendCmdStartEvent(react);
                    _dataHolder.UpdateState(_dataHolder.State, true, _dataHolder.AddInfo);
                    // The person list passed in is the IntellectUsers collection from the parser
                    // singleton.
                    result = updatePersons(JaldeRen.SprParser.Get().IntellectUsers);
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
                    // The overload that takes a Msg passes react.Action on, so both restart kinds
                    // share one path.
                    result = handleRestartReact(react, Resources.OnDemand);
                    break;

                case "SYNC_IDS":
                    // No result is assigned, so the final report receives null.
                    syncIds();
                    break;

                case "GENERATE_NEW_RSA_KEYS":
                    _dataHolder.SendCmdStartEvent(react);
                    result = generateNewRSAKeys();
                    break;

                case "RESTART_CONNECTION":
                    // The connections are closed and a link-lost event is raised before true is
                    // reported.
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.OnDemand);
                    _dataHolder.SendCommandResult(react, true);
                    break;

                case "GET_READER_FIRMWARE_INFO":
                    // Called with print set to false; the method returns before the final report.
                    result = readPeripheralFwInfo(false);
                    return true;

                case "RESTART_READER":
                    result = restartConectionWithAllReaders(react);
                    break;

                case "WRITE_NFC_KEY":
                    result = writeAllNfcKeysToAllReader(react);
                    break;
            }

            //Silent команды для ServiceTool
            if (IsSilentReact(react))
                return true;

            // Commands that IsSilentReact accepts have already returned above. All other commands
            // that reach this line are reported here with the start time.
            _dataHolder.SendCommandResult(react, result, null, null, startTime);
            return true;
        }

        /// <summary>
        /// Answers with a new event rather than a command result. The port numbers are included
        /// only when _use_ssh is set and the tunnel and its port set both exist; otherwise the
        /// answer carries only the _use_ssh flag.
        /// </summary>
        private void responseToGetSshPortsReact(Msg react)
        {
            // The copy is built from the serialized command, so it carries all of the command's
            // parameters and the original Msg is not changed.
            Msg response = new Msg(react.ToString());
            response.Action = "GET_SSH_PORTS_RESPONSE";
            bool useSsh = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
            response.SetParam("_use_ssh", useSsh);
            if (useSsh && _sshTunnel != null && _sshTunnel.SshPorts != null)
            {
                response.SetParam("_ssh_port_tcp", _sshTunnel.SshPorts.TcpPort);
                response.SetParam("_ssh_port_db", _sshTunnel.SshPorts.DbPort);
                response.SetParam("_ssh_port_web", _sshTunnel.SshPorts.WebPort);
            }

            _eventSender.SendEvent(response);
        }

        /// <summary>
        /// Обновить скрипт
        /// </summary>
        /// <param name="msg">сообщение</param>
        /// <returns>результат</returns>
        private bool? updateScript(Msg msg) 
        {
            //При обновлении скриптов сбрасываем автоматическое отключение
            delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, true);
            // The old database rows are removed before the new content is written; a false result
            // from the delete stops the update.
            if (!deleteScript(msg)) return false;
            // Uses the message's SourceId as the script id, and takes the content and debug flag
            // from its own parameters.
            return writeScript(msg.SourceId, msg.GetParam("_script"), msg.GetParamAsBool("_debug_mode"));
        }

        private bool deleteScript(Msg msg)
        {
            // The adopt file has no filter rows, so nothing is deleted for it and true is
            // returned.
            if (IsScriptAdoptFile(msg.SourceId))
                return true;
            // The file id is the number after the last dot of SourceId: "X.17" gives 17. A suffix
            // that is not numeric makes int.Parse throw.
            int fileId = int.Parse(msg.SourceId.Split('.').Last());
            HashSet<string> jsFilterFileIds = new HashSet<string>();
            HashSet<string> jsFilterIds = new HashSet<string>();
            // Reads every link row of this file to collect the link ids and the filter ids they
            // point to.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("select {0}, {1} from {2} where {3}={4}",
                    "id", "filter_id", "jsFilterFiles", "file_id",
                    fileId);
                using (MySqlDataReader res = cmd.ExecuteReader())
                {
                    while (res.Read())
                    {
                        jsFilterFileIds.Add(res[0].ToString());
                        jsFilterIds.Add(res[1].ToString());
                    }
                }
            }
            List<string> deleteQueries = new List<string>();
            // A delete statement is added only for a non-empty set, because "in ()" with nothing
            // in it is not valid SQL. The jsFiles row is deleted in every case.
            if (jsFilterFileIds.Count > 0)
                deleteQueries.Add(String.Format("delete from {0} where {1} in ({2})", "jsFilterFiles", "id", String.Join(",", jsFilterFileIds)));
            if (jsFilterIds.Count > 0)
                deleteQueries.Add(String.Format("delete from {0} where {1} in ({2})", "jsFilters", "id", String.Join(",", jsFilterIds)));
            deleteQueries.Add(String.Format("delete from {0} where {1}='{2}'", "jsFiles", "id", fileId));
            dbExecNonQuery(deleteQueries);
            return true;
        }

        private bool? writeScript(string scriptId, string jsEncoded, bool debugMode)
        {
            // Empty or whitespace content counts as success, and nothing is stored.
            if (string.IsNullOrWhiteSpace(jsEncoded))
            {
                Program.Log.InfoFormat("Skipped empty script with ID {0}", scriptId);
                return true;
            }
            // The adopt file takes a separate path that ends in a full restart.
            if (IsScriptAdoptFile(scriptId))
                return writeAdoptFile(jsEncoded);

            // Each tuple holds the filter id, perm_id, perm_type and perm_action of one event that
            // must trigger this script.
            List<Tuple<int, string, string, string>> events = new List<Tuple<int, string, string, string>>();
            // Each child keeps its script slots as SCRIPTS.id.0 to SCRIPTS.id.(count-1). Only
            // slots holding this script id are checked, and each action flag equal to 1 adds one
            // event.
            foreach (BaseChild child in _children)
            {
                int scriptCount = child.Parameters.GetParamAsInt32("SCRIPTS.id.count");
                for (int ic = 0; ic < scriptCount; ic++)
                    if (child.Parameters.GetParam("SCRIPTS.id." + ic) == scriptId)
                        switch (child.IntellectType)
                        {
                            case "MELSANIA_READER":
                                // Reader filter ids are 10000 + 100*Number + k, with k from 1 to 4
                                // for the four card and PIN events. For example, reader 3 with
                                // newPin set gives 10302.
                                string fieldKey = "SCRIPTS.action_newCard." + ic;
                                if (child.Parameters.GetParamAsInt32(fieldKey) == 1)
                                    events.Add(new Tuple<int, string, string, string>(
                                        10000 + 100*(int) child.Number + 1, child.Number.ToString(),
                                        "READER",
                                        "newCard"));
                                fieldKey = "SCRIPTS.action_newPin." + ic;
                                if (child.Parameters.GetParamAsInt32(fieldKey) == 1)
                                    events.Add(new Tuple<int, string, string, string>(
                                        10000 + 100*(int) child.Number + 2,
                                        child.Number.ToString(), "READER", "newPin"));
                                
                                fieldKey = "SCRIPTS.action_newOnlineCardEvent." + ic;
                                if (child.Parameters.GetParamAsInt32(fieldKey) == 1)
                                    events.Add(new Tuple<int, string, string, string>(
                                        10000 + 100 * (int)child.Number + 3,
                                        child.Number.ToString(), "READER", "newOnlineCardEvent"));

                                fieldKey = "SCRIPTS.action_newOfflineCardEvent." + ic;
                                if (child.Parameters.GetParamAsInt32(fieldKey) == 1)
                                    events.Add(new Tuple<int, string, string, string>(
                                        10000 + 100 * (int)child.Number + 4,
                                        child.Number.ToString(), "READER", "newOfflineCardEvent"));
                                break;

                            // Input filter ids are 20000 + 100*Number + 1; for example, input 5
                            // gives 20501.
                            case "MELSANIA_INPUT":
                                fieldKey = "SCRIPTS.action_newState." + ic;
                                if (child.Parameters.GetParamAsInt32(fieldKey) == 1)
                                    events.Add(new Tuple<int, string, string, string>(
                                        20000 + 100*(int) child.Number + 1, child.Number.ToString(),
                                        "INPUT", "newState"));
                                break;
                        }
            }
            {
                // The controller's own slots use fixed ids with perm_id "0". Any slot bound to
                // this script adds dbQueryError (90000) without checking a flag, and the other
                // three events are added only when their action flag is 1.
                int scriptCount = _dataHolder.Params.Value.GetParamAsInt32("SCRIPTS.id.count");
                for (int ic = 0; ic < scriptCount; ic++)
                {
                    string fieldKey = "SCRIPTS.id." + ic;
                    if (_dataHolder.Params.Value.GetParam(fieldKey) == scriptId)
                        events.Add(new Tuple<int, string, string, string>(
                            90000, "0", "CONTROLLER", "dbQueryError"));
                    if (_dataHolder.Params.Value.GetParam(fieldKey) == scriptId)
                    {
                        string actionKey = "SCRIPTS.action_newLog." + ic;
                        if (_dataHolder.Params.Value.GetParamAsInt32(actionKey) == 1)
                            events.Add(new Tuple<int, string, string, string>(
                                90001, "0", "CONTROLLER", "newLog"));
                    }
                    if (_dataHolder.Params.Value.GetParam(fieldKey) == scriptId)
                    {
                        string actionKey = "SCRIPTS.action_clientConnected." + ic;
                        if (_dataHolder.Params.Value.GetParamAsInt32(actionKey) == 1)
                            events.Add(new Tuple<int, string, string, string>(
                                90002, "0", "CONTROLLER", "clientConnected"));
                    }
                    if (_dataHolder.Params.Value.GetParam(fieldKey) == scriptId)
                    {
                        string actionKey = "SCRIPTS.action_clientDisconnected." + ic;
                        if (_dataHolder.Params.Value.GetParamAsInt32(actionKey) == 1)
                            events.Add(new Tuple<int, string, string, string>(
                                90003, "0", "CONTROLLER", "clientDisconnected"));
                    }
                }
            }
            // A script bound to no event is neither stored nor reloaded, and the result is still
            // success.
            if (events.Count == 0)
                return true;
            // Content that decodes to nothing is also treated as success.
            string js = Base64Utils.Base64Decode(jsEncoded);
            if (string.IsNullOrWhiteSpace(js))
                return true;

            using (var sw = new StringWriter())
            {
                using (var reader = new StringReader(js))
                {
                    string str;
                    int strNum = 1;
                    while ((str = reader.ReadLine()) != null)
                    {
                        if (str.Contains("print("))
                        {
                            string changedStr = str.Replace("print(",
                                debugMode ? "printWithLineNumber(" : "//printWithLineNumber(");
                            // The extra arguments go before the last ')' on the line. A print(
                            // line with no ')' is written as it is.
                            int lastBracketPos = changedStr.LastIndexOf(')');
                            if (lastBracketPos != -1)
                            {
                                changedStr = changedStr.Substring(0, lastBracketPos) +
                                             string.Format(",\"{0}\", {1}", scriptId, strNum) +
                                             changedStr.Substring(lastBracketPos);
                                sw.WriteLine(changedStr);
                            }
                            else
                                sw.WriteLine(str);
                        }
                        else
                            sw.WriteLine(str);
                        // The counter goes up for every line, not only for print lines, so the
                        // number added matches the line's position in the source, counted from 1.
                        strNum++;
                    }
                }
                js = sw.ToString();
            }
            // The numeric id after the last dot is the jsFiles key; the full script id is stored
            // as the name.
            int scriptIdInt = int.Parse(scriptId.Split('.').Last());
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // The delete and the insert go in one command text, so the row is replaced. The
                // name and content are passed as parameters.
                cmd.CommandText = string.Format("delete from {0} where {1}={2};", "jsFiles",
                    "id", scriptIdInt);
                cmd.CommandText += string.Format("insert into {0} ({1}, {2}, {3}) values ({4}, @name, @content)",
                    "jsFiles", "id", "name", "content",
                    scriptIdInt);
                cmd.Parameters.AddWithValue("@name", scriptId);
                cmd.Parameters.AddWithValue("@content", js);
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            // For each event, a filter row is made only if none exists yet for the same perm_id,
            // perm_type and perm_action; an existing filter keeps its own id.
            foreach (Tuple<int, string, string, string> evt in events)
            {
                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {
                    cmd.CommandText = string.Format("select {0} from {1} where {2}={3} and {4}='{5}' and {6}='{7}'", "id", "jsFilters", "perm_id", evt.Item2, "perm_type", evt.Item3, "perm_action", evt.Item4);
                    object existingFilterId = cmd.ExecuteScalar();
                    if (existingFilterId == null)
                    {
                        cmd.CommandText = string.Format("insert {0} ({1},{2},{3},{4}) values ('{5}','{6}','{7}','{8}')", "jsFilters", "id", "perm_id", "perm_type", "perm_action", evt.Item1, evt.Item2, evt.Item3, evt.Item4);
                        DbUtils.ExecuteNonQueryAndLog(cmd);
                    }
                }
                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {
                    // The link id joins the file and the filter: script 12 with filter 10302 gives
                    // 100000*12 + 10302 = 1210302.
                    int jsFilterFilesId = 100000*scriptIdInt + evt.Item1;
                    cmd.CommandText = string.Format("select {0} from {1} where {2}={3} and {4}= {5}", "id",
                        "jsFilterFiles", "file_id", scriptIdInt,
                        "filter_id", evt.Item1);
                    // The link is inserted only when no row exists yet for this file and filter,
                    // so writing the same script again adds no duplicate links.
                    if (cmd.ExecuteScalar() == null)
                    {
                        cmd.CommandText = string.Format("insert into {0} ({1},{2},{3}) values ({4},{5},{6})",
                            "jsFilterFiles", "id", "file_id",
                            "filter_id", jsFilterFilesId, scriptIdInt, evt.Item1);
                        DbUtils.ExecuteNonQueryAndLog(cmd);
                    }
                }
            }
            // The controller reloads its scripts only after all rows are written. The result is
            // true only for a one-byte response equal to 0x01; no response or any other response
            // gives false.
            ReloadAllScriptsPacket resetAllScriptsPacket = new ReloadAllScriptsPacket(1);
            Packet response = executeCommand(resetAllScriptsPacket, 3, _dataHolder.IsAllLogLevel);
            return response != null && response.Command.Length == 1 && response.Command[0] == 0x01;
        }

        /// <summary>
        /// The adopt script is kept in jsFiles under id 0 with the name adopt.sh. Content identical
        /// to the stored copy is skipped; new content replaces the row and then triggers a full
        /// restart.
        /// </summary>
        private bool? writeAdoptFile(string contentBase64)
        {
            string content = Base64Utils.Base64Decode(contentBase64);
            if (string.IsNullOrWhiteSpace(content))
                return true;

            // A null result means no row exists yet, so the content is compared only against an
            // existing row.
            string currentScripts = DbUtils.ReadField(_dbConnection, "jsFiles", "content",
                "id", "0"); 
            if (currentScripts != null && string.Equals(content, currentScripts))
            {
                Program.Log.Info("No need to update adopt file. Scripts are the same.");
                return true;
            }

            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("delete from {0} where {1}={2};", "jsFiles",
                    "id", "0");
               cmd.CommandText += string.Format("insert into {0} ({1}, {2}, {3}) values ({4}, N'{5}', @content);",
               "jsFiles", "id", "name", "content",
               "0", "adopt.sh");
                cmd.Parameters.AddWithValue("@content", content);
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            // The result of the full restart becomes the result of the write.
            return handleRestartReact("RESTART_FULL", Resources.ToReloadScriptAdoptFile);
        }

        



        /***************
         * 
         * 
         *  RESTART
         *  
         * 
         * *************/

        /// <summary>
        /// Перезагрузить считыватели
        /// </summary>
        /// <param name="react">реакция</param>
        /// <returns>результат</returns>
        private bool? restartConectionWithAllReaders(Msg react)
        {
            // Readers are restarted one at a time, with a 100 ms pause after each and their
            // IntellectId logged.
            IEnumerable<BaseChild> foundReaders = findAllReaders();
            List<bool> restartResult = new List<bool>();
            foreach (Reader reader in foundReaders)
            {
                restartResult.Add(restartReader(reader));
                Thread.Sleep(100);
                Program.Log.Info(reader.IntellectId);
            }
            // Every reader is tried even after one fails, because the results are collected before
            // All checks them. With no readers found, All returns true.
            return restartResult.All(x => x);
        }

        /******************
 *  
 *  WRITE NFC KEY
 *  
 * ******************/

        /// <summary>
        /// Запись NFC ключей в считыватели
        /// </summary>
        /// <param name="react">реакция</param>
        /// <returns>результат</returns>
        private bool? writeAllNfcKeysToAllReader(Msg react)
        {
            // Works like the restart loop: the keys are written to each reader in turn, with a 100
            // ms pause after each.
            IEnumerable<BaseChild> foundReaders = findAllReaders();
            List<bool> writeResult = new List<bool>();
            foreach (Reader reader in foundReaders)
            {
                writeResult.Add(writeNfcKeys(reader));
                Thread.Sleep(100);
            }
            // True only when every write succeeded, and also true when no readers were found.
            return writeResult.All(x => x);
        }

        /// <summary>
        /// Обработать смену параметров объекта
        /// </summary>
        /// <param name="react">реакция</param>
        private void handleUpdateParams(Msg react)
        {
            //Для сокращения обильных логов при установке параметров контроллера посылаем команду UPDATE_OBJECT
            Msg updateObjectMsg = new Msg(react.ToString());
            // The copy is resent as UPDATE_OBJECT from CORE with an empty SourceId. objtype and
            // objid carry the type and id of the original sender.
            updateObjectMsg.SetParam("objtype", react.SourceType);
            updateObjectMsg.SetParam("objid", react.SourceId);
            updateObjectMsg.SourceType = "CORE";
            updateObjectMsg.SourceId = String.Empty;
            updateObjectMsg.Action = "UPDATE_OBJECT";
            _eventSender.SendEvent(updateObjectMsg);

            // The original command is always reported as successful once the event has been sent.
            _dataHolder.SendCommandResult(react, true);
        }

        /// <summary>
        /// Обработать активацию/деактивации ДУ
        /// </summary>
        /// <param name="react">реактивная команда</param>
        /// <returns>результат</returns>
        private bool handleDecReact(Msg react)
        {
            Packet command;

            switch (react.Action)
            {
                case "DEC_ON":
                    command = new DecOnPacket(1);
                    break;

                case "DEC_OFF":
                    command = new DecOffPacket(1);
                    break;

                case "DEC_IMPULSE":
                    // A value of 0 in the command is replaced by the controller default _dec_time
                    // or _dec_count. For example, time 0 and count 3 use _dec_time and keep 3.
                    byte? paramTime = react.GetParamAsByte("time");
                    byte? paramCount = react.GetParamAsByte("count");
                    byte? time = paramTime == 0 ? _dataHolder.Params.Value.GetParamAsByte("_dec_time") :
                        paramTime;
                    byte? count = paramCount == 0 ? _dataHolder.Params.Value.GetParamAsByte("_dec_count") :
                        paramCount;
                    command = new DecImpulsePacket(1, time.Value, count.Value);
                    break;

                default:
                    Program.Log.WarnFormat("Unknown command. Action: {0}", react.Action);
                    return false;
            }

            // For every DEC command a first response byte of 0x00 means success; an empty response
            // is a failure.
            Packet response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to handle dec command. No response");
                return false;
            }
            if (response.Command.Length == 0 || response.Command[0] != 0x00)
            {
                Program.Log.Error("Failed to handle dec react. Bad response was received.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Обработать перезагрузку
        /// </summary>
        /// <param name="action">действие</param>
        /// <param name="reason">причина</param>
        /// <returns>результат</returns>
        private bool handleRestartReact(string action, string reason)
        {
            Packet command;
            // The controller is expected to echo the restart type as the first byte of its
            // response: 1 for the application restart, 2 for the full restart.
            byte restartType = 0;
            switch (action)
            {
                case "RESTART_KDAPP":
                    command = new RestartKdAppPacket(1);
                    restartType = 1;
                    break;

                case "RESTART_FULL":
                    command = new RestartFullPacket(1);
                    restartType = 2;
                    break;

                default:
                    Program.Log.WarnFormat("Unknown command. Action: {0}", action);
                    return false;
            }

            Packet response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to handle restart command. No response");
                return false;
            }
            if (response.Command.Length == 0 || response.Command[0] != restartType)
            {
                Program.Log.ErrorFormat("Failed to handle restart react. Bad response was received.");
                return false;
            }
            // After a confirmed restart the connections are closed, link lost is raised with the
            // given reason, and the thread waits 10 seconds before returning true.
            safeCloseAllConnectionsAndGenerateLinkLost(true, reason);
            Thread.Sleep(10000);
            return true;
        }

        /// <summary>
        /// Lets command handlers pass a Msg; handleRestartReact only looks at its Action.
        /// </summary>
        private bool handleRestartReact(Msg react, string reason)
        {
            return handleRestartReact(react.Action, reason);
        }

        /// <summary>
        /// Получить информацию об устройстве
        /// </summary>
        /// <returns>получилось</returns>
        private bool getFirmwareInfo()
        {
            // The device is queried in a fixed order: serial number, application version, PIC
            // firmware, PC info, PC time, uptime, environment, then peripherals. The first failure
            // stops the sequence, but info messages already sent for earlier steps stay sent.
            Program.Log.Info("Start of reading controller informations");

            //SN
            Packet command = new SerialNumberInfoPacket(1);
            Packet response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to read serial number. No response");
                return false;
            }
            // The serial number must be exactly 8 bytes and is sent as a hex string.
            if (response.Command.Length != 8)
            {
                Program.Log.ErrorFormat("Failed to read serial number. Bad response was received.");
                return false;
            }

            _dataHolder.SendInfoMessage(string.Format(Resources.InfoSN, ByteUtils.ArrayToHexString(response.Command)));

            //KD_APP_VERSION
            command = new FirmwareVersionPacket(1);
            response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to read firmware version. No response");
                return false;
            }
            // The version must be exactly 24 bytes and is read as ASCII.
            if (response.Command.Length != 24)
            {
                Program.Log.ErrorFormat("Failed to read firmware version. Bad response was received.");
                return false;
            }

            string appVersion = Encoding.ASCII.GetString(response.Command);
            // Characters listed in Msg.FORBIDDEN_CHARACTERS are removed, so the version can be
            // placed in an info message.
            foreach (char c in Msg.FORBIDDEN_CHARACTERS)
                appVersion = appVersion.Replace(c.ToString(), "");

            _dataHolder.SendInfoMessage(string.Format(Resources.InfoAppVersion, appVersion));

            //PIC_FW_VERSION
            command = new PicFwInfoPacket(1);
            response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to read PIC firmware version. No response");
                return false;
            }
            // The PIC firmware reply must be exactly 10 bytes. The PC info, time and uptime
            // replies below have no length check and only have their newlines removed.
            if (response.Command.Length != 10)
            {
                Program.Log.ErrorFormat("Failed to read PIC firmware version. Bad response was received.");
                return false;
            }
            _dataHolder.SendInfoMessage(string.Format(Resources.InfoFw, Encoding.ASCII.GetString(response.Command)));

            command = new PcInfoPacket(1);
            response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to read PC info. No response");
                return false;
            }
            _dataHolder.SendInfoMessage(string.Format(Resources.PcInfo, Encoding.ASCII.GetString(response.Command).Replace("\n", "")));

            command = new PcTimePacket(1);
            response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to read PC time. No response");
                return false;
            }
            _dataHolder.SendInfoMessage(string.Format(Resources.PcTime, Encoding.ASCII.GetString(response.Command).Replace("\n", "")));

            command = new PcUpTimePacket(1);
            response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to read PC up time. No response");
                return false;
            }
            _dataHolder.SendInfoMessage(string.Format(Resources.PcUpTime, Encoding.ASCII.GetString(response.Command).Replace("\n", "")));

            //читаем напряжение и температуру
            float? enviromentParameters = getEnvironmentParameters();
            // A null value from getEnvironmentParameters means the read failed, and it stops the
            // sequence.
            if (!enviromentParameters.HasValue)
            { 
                Program.Log.Info("Failed to read environment parameters");
                return false;
            }
            else Program.Log.Info("voltage: " + enviromentParameters.Value.ToString());

            // The voltage is sent with one decimal place, so 12.34 becomes "12.3".
            _dataHolder.SendInfoMessage(string.Format(Resources.VoltageInfo,
                enviromentParameters.Value.ToString("0.0")));

            // The overall result is the result of the peripheral read, which is called with print
            // set to true.
            return readPeripheralFwInfo(true);
        }

        /// <summary>
        /// On success only a log line is written; on failure an error message with
        /// Resources.FailReadReaderFw is sent. In both cases the read's own result is returned.
        /// </summary>
        private bool readPeripheralFwInfo(bool print)
        {
            bool result = readPeripheralFw(print);
            if (result) Program.Log.InfoFormat("readReadersFw success");
            else _dataHolder.SendErrorMessage(Resources.FailReadReaderFw);
            return result;
        }

    }
}
