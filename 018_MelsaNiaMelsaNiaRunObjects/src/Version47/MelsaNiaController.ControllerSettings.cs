/*
 * Pushes server-side settings into a 4.7 controller by writing rows of its MySQL configuration
 * tables (devInfoConfig and gc_scripts) over _dbConnection, then asking the controller to apply
 * them and waiting for its answer. sendControllerCfg drives the sequence: basic device parameters
 * and RS-485 port masks, then remote support, cloud redirect, SSH command keys, firewall and SSH
 * tunnel settings, with the debug level last. Most steps first read the controller's current
 * values and return early when nothing would change. Several steps copy results back into the
 * object's parameters through UpdateParams, which also notifies the server, and some end by
 * closing every connection so the link is rebuilt with the new settings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;
using JaldeRen.Dependency;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen.Exceptions;
using System.Runtime.CompilerServices;
using System.Net;
using MelsaNia.MelsaNiaRun.Dependency;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Constructors & etc

        /// <summary>
        /// Empties the controller's script tables in one batch. Rows in jsFilterFiles and jsFilters
        /// are removed before jsFiles. When removeAdoptFile is false, the jsFiles row named
        /// adopt.sh is kept.
        /// </summary>
        private void removeAllScriptsFromController(bool removeAdoptFile)
        {
            using (var comm = _dbConnection.CreateCommand())
            {
                comm.CommandText = string.Format("delete from {0};", "jsFilterFiles");
                comm.CommandText += string.Format("delete from {0};", "jsFilters");
                // With removeAdoptFile true the format adds nothing, giving "delete from
                // jsFiles;". Otherwise it appends the where clause that spares adopt.sh.
                comm.CommandText += string.Format("delete from {0}{1};", "jsFiles", removeAdoptFile ? string.Empty : " where name not like 'adopt.sh'");
                // All three deletes go to the database as a single multi-statement command text.
                DbUtils.ExecuteNonQueryAndLog(comm);
            }
        }

        /// <summary>
        /// Обновление настроек контроллера (версия 4.7)
        /// Дополнительные настройки, выбранные пользователем вступают в силу только после перезапуска контроллера
        /// </summary>
        private void sendControllerCfg()
        {
            // Called with 0 before any step runs. The firewall and SSH key steps later call it
            // again with their own values.
            delayDissconnection(0);
            sendBasicControllerSettings();
            sendRS485PortsMasksSettings();
            sendRemoteSupportSettings();
            sendCloudRedirectSettings();
            sendSSHKeysForCommands();
            sendFirewallSettings();
            sendSSHSettingsForCommunication();
            // Debug goes last because sendDebugSettings, once it has changed the level, ends by
            // closing all connections and raising link lost. Any step placed after it would have
            // no link. The Connected check skips it when an earlier step has already dropped the
            // connection.
            if (Connected) // Устанавливать debug уровень нужно в последнюю очередь
                sendDebugSettings();
        }

        /// <summary>
        /// Обновление общих настроек контроллера
        /// </summary>
        private void sendBasicControllerSettings()
        {
            // Writes the general device parameters into devInfoConfig with one UPDATE per
            // parameter, all in a single batch.
            using (var comm = _dbConnection.CreateCommand())
            {
                // Keys are paramName rows in devInfoConfig. A value starting with "_" names one of
                // this object's parameters, which is looked up at write time. Any other value is
                // written as literal text. Both osdpKey halves receive the same _osdp_key value,
                // and the listener address and port are set to an empty string.
                var fieldValues = new Dictionary<string, string>
                {
                    {"rdrsBitsConf1", "_rdrsBitsConf1"},
                    {"rdrsNumStartBitConf1", "_rdrsNumStartBitConf1"},
                    {"rdrsNumLenBitConf1", "_rdrsNumLenBitConf1"},
                    {"rdrsPrxStartBitConf1", "_rdrsPrxStartBitConf1"},
                    {"rdrsPrxLenBitConf1", "_rdrsPrxLenBitConf1"},

                    {"rdrsBitsConf2", "_rdrsBitsConf2"},
                    {"rdrsNumStartBitConf2", "_rdrsNumStartBitConf2"},
                    {"rdrsNumLenBitConf2", "_rdrsNumLenBitConf2"},
                    {"rdrsPrxStartBitConf2", "_rdrsPrxStartBitConf2"},
                    {"rdrsPrxLenBitConf2", "_rdrsPrxLenBitConf2"},

                    {"rdrsBitsConf3", "_rdrsBitsConf3"},
                    {"rdrsNumStartBitConf3", "_rdrsNumStartBitConf3"},
                    {"rdrsNumLenBitConf3", "_rdrsNumLenBitConf3"},
                    {"rdrsPrxStartBitConf3", "_rdrsPrxStartBitConf3"},
                    {"rdrsPrxLenBitConf3", "_rdrsPrxLenBitConf3"},

                    {"rdrsBitsConf4", "_rdrsBitsConf4"},
                    {"rdrsNumStartBitConf4", "_rdrsNumStartBitConf4"},
                    {"rdrsNumLenBitConf4", "_rdrsNumLenBitConf4"},
                    {"rdrsPrxStartBitConf4", "_rdrsPrxStartBitConf4"},
                    {"rdrsPrxLenBitConf4", "_rdrsPrxLenBitConf4"},

                    {"rdrsBitsConf5", "_rdrsBitsConf5"},
                    {"rdrsNumStartBitConf5", "_rdrsNumStartBitConf5"},
                    {"rdrsNumLenBitConf5", "_rdrsNumLenBitConf5"},
                    {"rdrsPrxStartBitConf5", "_rdrsPrxStartBitConf5"},
                    {"rdrsPrxLenBitConf5", "_rdrsPrxLenBitConf5"},

                    {"devAlarmOnNoServerCommTime", "_devAlarmOnNoServerCommTime"},
                    {"devAlarmOnNoServerCommRel", "_devAlarmOnNoServerCommRel"},
                    {"devAlarmOnSpecialInputRelayNum", "_devAlarmOnSpecialInputRelayNum"},
                    {"devAlarmOnSpecialInputRelayTime", "_devAlarmOnSpecialInputRelayTime"},

                    {"osdpBaudrate", "_osdb_baudrate"},
                    {"osdpKey1", "_osdp_key"},  //OSDP хранит ключ, разделенный на две 32-битных уинта. Пока захардкоженно задаем значения для обоих половин одним динамическим значением "_osdp_key"
                    {"osdpKey2", "_osdp_key"}, 

                    {"tcpIpAdr1", string.Empty}, //listener address
                    {"tcpPort1", string.Empty}, //listener port
	                {"accessVariant", "0"}, //вариант сервера
	                {"maxLogsInStemLogsTable", "20000"},
	                {"outputStateAfterRestart", "0"}, //состояние выхода после рестарта для Omnikey контроллера
                    
                    {"pinLenght", "_pinLenght"}, //количество цифр в пинкоде
                    {"pinDuress", "_pinDuress"}, //пинкод принуждения для выхода
                };

                // Each formatted line updates exactly one row, matched by paramName. A name with
                // no matching row changes nothing and raises no error.
                const string commandTemplate = "UPDATE devInfoConfig SET paramValue = '{0}' WHERE paramName = '{1}';\r\n";
                // The text is reset here because the loop below appends to it.
                comm.CommandText = "";
                // Every value is escaped before it goes into the quoted SQL literal. Entries
                // mapped to string.Empty or to a literal such as "0" are written as they are.
                foreach (var nameParamPair in fieldValues)
                    comm.CommandText += string.Format(commandTemplate, MySqlHelper.EscapeString(nameParamPair.Value.StartsWith("_") ? _dataHolder.Params.Value.GetParam(nameParamPair.Value) : nameParamPair.Value), nameParamPair.Key);
                // osdpTimeout is written from the integer parameter divided by 10 with integer
                // division. For example, _osdp_timeout 250 becomes 25, and 259 also becomes 25.
                comm.CommandText += string.Format(commandTemplate, _dataHolder.Params.Value.GetParamAsInt32("_osdp_timeout") / 10, "osdpTimeout");
                // The batch is only stored here. The controller applies it through the extOpt
                // request that sendRS485PortsMasksSettings issues afterwards.
                DbUtils.ExecuteNonQueryAndLog(comm);
            }
        }

        /// <summary>
        /// Обновление масок RS-485 контроллера (версия 4.7)
        /// Дополнительные настройки, выбранные пользователем вступают в силу только после перезапуска контроллера
        /// </summary>
        private void sendRS485PortsMasksSettings()
        {
            // Builds device type and address mask values for ports ext_P1 to ext_P4 from the
            // configured readers and iox/windas devices. It stores them in devInfoConfig and then
            // triggers applyControllerSettings.
            using (var comm = _dbConnection.CreateCommand())
            {
                // The same one-row UPDATE template is used for every port value written below.
                const string commandTemplate = "UPDATE devInfoConfig SET paramValue = '{0}' WHERE paramName = '{1}';\r\n";
                // Read once and used by both board branches to decide whether a port is marked as
                // the OSDP link to the server.
                var usedOsdpForConnectToServer = _dataHolder.Params.Value.GetParamAsBool("_use_osdp");
                // Ports of these devices are collected into usedPortsMask. That mask and
                // devTypeForPorts are written to ext_P4 at the end, whichever branch runs.
                var allIoxWindas = findAllIoxWindas();

                //Маска используемых портов и DevType портов для них
                int usedPortsMask = 0;
                // Stays 0 when there are no iox/windas devices and neither branch changes it.
                int devTypeForPorts = 0;

                // находим список настроенных считывателей
                var readers = findAllReaders();

                // Port numbers are 1-based, so port 1 maps to bit 0 and port 3 to bit 2. For
                // example, ports 1 and 3 give a mask of 5. Devices without a number are skipped.
                if (allIoxWindas.Any())
                {
                    devTypeForPorts = 1; //существуют iox или windas, работающие напрямую с контроллером, без IXH
                    foreach (var port in allIoxWindas)
                    {
                        if (!port.Number.HasValue)
                            continue;

                        usedPortsMask = usedPortsMask.SetBit(port.Number.Value - 1, true);
                    }
                }

                comm.CommandText = string.Empty;

                #region PXD turnstile, PACS or old schema

                // The branch is chosen by comparing the board version string with "2". Any other
                // value, including null, takes the else branch.
                if (GetPicVersion() == "2") // если используется контроллер PXD Turnstile или PACS (плата 15-11, версия 2)
                {
                    foreach (Reader reader in readers)
                    {
                        // A reader counts here only if it has a number, _active is greater than 0
                        // and _use_4rs is set. Each such reader adds its bit to usedPortsMask and
                        // resets devTypeForPorts to 0.
                        if (reader.Number.HasValue && reader.Parameters.GetParamAsInt32("_active") > 0 && reader.Parameters.GetParamAsBool("_use_4rs"))
                        {
                            usedPortsMask |= usedPortsMask.SetBit(reader.Number.Value - 1, true);
                            devTypeForPorts = 0;
                        }
                    }
                    // OSDP to the server overrides the type with 2, regardless of what the reader
                    // loop set.
                    if (usedOsdpForConnectToServer) //порт 3 используется под соединение с сервером через OSDP
                        devTypeForPorts = 2;
                    // All three ports are zeroed first, so P2 and P3 stay 0 in this branch. P1 is
                    // then overwritten by the next two lines, which run later in the same batch.
                    comm.CommandText += "UPDATE devInfoConfig SET paramValue = '0' WHERE paramName IN "
                        + string.Format("('{0}','{1}','{2}','{3}','{4}','{5}');\r\n",
                            "ext_P1_DevType", "ext_P1_DevAdrMask", "ext_P2_DevType", "ext_P2_DevAdrMask", "ext_P3_DevType", "ext_P3_DevAdrMask");
                    // P1 receives the same type and mask that are later written to P4.
                    comm.CommandText += string.Format(commandTemplate, devTypeForPorts, "ext_P1_DevType");
                    comm.CommandText += string.Format(commandTemplate, usedPortsMask, "ext_P1_DevAdrMask");
                }

                #endregion
                #region Other schema

                else // если PXD контроллер (не 485)
                {
                    //Для того, чтобы понять какой порт выделен под соединение с OSDP сервером
                    //нам нужно проанализировать все его параметры _osdp_port на предмет выбранного параметра  
                    for (int i = 1; i <= 3; i++)
                    {
                        string key = string.Format("_osdp_port{0}", i);
                        int value = 0; //не используем
                        // Port i is marked as 2 only when OSDP to the server is enabled and that
                        // port's own _osdp_port flag is set. Otherwise it is written as 0. Several
                        // ports can be marked if several flags are set.
                        if (usedOsdpForConnectToServer && _dataHolder.Params.Value.GetParamAsBool(key))
                            value = 2; //соединение с сервером выполняется через OSDP
                        key = string.Format("ext_P{0}_DevType", i);
                        comm.CommandText += string.Format(commandTemplate, value, key);
                    }

                    // подсчет маски сконфигурированных считывателей
                    int rdrPorts = 0;
                    // Every numbered active reader sets bit Number - 1. The _use_4rs flag is not
                    // checked in this branch.
                    foreach (Reader reader in readers)
                    {
                        if (reader.Number.HasValue && reader.Parameters.GetParamAsInt32("_active") > 0)
                            rdrPorts = rdrPorts.SetBit(reader.Number.Value - 1, true);
                    }

                    // Записать в селлы начиная с ext_P1_DevAdrMask все заполненные считыватели по 4 бита в каждую, соответствующие 
                    // расширенному режиму работы
                    for (int i = 1; i <= 3; i++)
                    {
                        string key = string.Format("ext_P{0}_DevAdrMask", i);
                        // The reader mask is sliced into 4-bit groups, one per port. For example,
                        // active readers 1, 2 and 6 give rdrPorts 0x23, which writes P1 = 3, P2 =
                        // 2 and P3 = 0. Readers numbered above 12 fall outside all three groups.
                        comm.CommandText += string.Format(commandTemplate, (rdrPorts >> (i - 1) * 4) & 0xF, key);
                    }

                    // PXD-RT встроенный считыватель
                    foreach (Reader reader in readers)
                    {
                        // The first reader whose _pinOnOtherReader equals 13 sets the P4 type to 3
                        // and stops the search. This replaces the 1 set for iox/windas devices.
                        if (reader.Number.HasValue && reader.Parameters.GetParamAsInt32("_pinOnOtherReader") == 13)
                        {
                            devTypeForPorts = 3; //используется PXD-RT
                            break;
                        }
                    }
                }

                // In the else branch usedPortsMask holds only the iox/windas ports, because
                // readers there go into rdrPorts instead.
                comm.CommandText += string.Format(commandTemplate, devTypeForPorts, "ext_P4_DevType");
                comm.CommandText += string.Format(commandTemplate, usedPortsMask, "ext_P4_DevAdrMask");
                #endregion

                DbUtils.ExecuteNonQueryAndLog(comm);
                // Runs after both devInfoConfig batches have been stored, so a single extOpt
                // request covers the basic settings as well as the port masks.
                applyControllerSettings();
            }
        }

        /// <summary>
        /// Применение настроек контпллера (TCP команда extOpt) (версия 4.7)
        /// Дополнительные настройки, выбранные пользователем вступают в силу тольько после перезапуска контроллера
        /// </summary>
        private void applyControllerSettings()
        {
            UpdateAndWaitResult res;
            // Asks the controller to run extOpt through kdUpdateConf and waits for the row to
            // change. Timeout and Failure stop the whole configuration by throwing. Any other
            // result passes silently.
            res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202);
            switch (res)
            {
                case UpdateAndWaitResult.Timeout:
                case UpdateAndWaitResult.Failure:
                    throw new InvalidOperationException(string.Format("Failed to update configuration of controller. Result: {0}", res.ToString()));
                case UpdateAndWaitResult.Success:
                    Program.Log.Debug("Settings of controller was applied");
                    break;
            }
        }

        /// <summary>
        /// Обновление настроек удаленной поддержки из основных параметров видеонаблюдения (версия 4.7)
        /// </summary>
        private void sendRemoteSupportSettings()
        {
            // Stores remote support as disabled in the nasweb row and waits for the controller to
            // process it. Nothing is written when the feature is already off and its status is
            // "[]".
            using (var comm = _dbConnection.CreateCommand())
            {
                var useRemoteSupport = false;
                var ipAddress = string.Empty;

                // A null read here only logs a warning and returns. The cloud redirect and debug
                // steps throw in the same situation.
                string useRemoteSupportInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "nasweb");
                if (useRemoteSupportInController == null)
                {
                    Program.Log.Warn("Failed to read data from DB [useRemoteSupportInController]");
                    return;
                }

                string remoteSupportInControllerStatus = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nasweb");
                if (remoteSupportInControllerStatus == null)
                {
                    Program.Log.Warn("Failed to read data from DB [useRemoteSupportInControllerStatus]");
                    return;
                }

                //Если удаленная поддержка не используется и не была настроена, обновлять настрйоки нет нужды (чтобы лишний раз не вносить изменения в контроллер)
                if (useRemoteSupportInController == "0" && remoteSupportInControllerStatus == "[]")
                    return;

                const string commandTemplate = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                // useRemoteSupport and ipAddress keep their initial values, so this always writes
                // "0" and an empty address.
                comm.CommandText = string.Format(commandTemplate, useRemoteSupport ? "1" : "0", ipAddress, "nasweb");
                DbUtils.ExecuteNonQueryAndLog(comm);


                // Waits up to 90000 for the nas_mode row's paramValue3 to change after the given
                // value is requested. Timeout or Failure aborts the configuration with an
                // exception.
                var res = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 105, "paramValue1", "nas_mode", 90000, 0);

                switch (res)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to update remote support settings. Result: {0}", res.ToString()));
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Remote support settings was updated (disabled)");
                        break;
                }
            }
        }

        /// <summary>
        /// Обновление настроек перенаправления в облако из основных параметров видеонаблюдения (версия 4.7)
        /// </summary>
        private void sendCloudRedirectSettings()
        {
            // Works the same way as the remote support step on the redirect row, but throws
            // instead of returning when either read fails.
            using (var comm = _dbConnection.CreateCommand())
            {
                // Because this is false, the update always writes "0" with an empty paramValue3.
                var cloudRedirectUsed = false; // Пока захардкожено на выключено

                string cloudRedirectInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "redirect");
                if (cloudRedirectInController == null)
                    throw new InvalidOperationException("Failed to read data from DB [useRedirectInController]");

                string cloudRedirectUsedInControllerStatus = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "redirect");
                if (cloudRedirectUsedInControllerStatus == null)
                    throw new InvalidOperationException("Failed to read data from DB [useRedirectInControllerStatus]");

                //Если перенаправление не используется и не была настроена, обновлять настрйоки нет нужды (чтобы лишний раз не вносить изменения в контроллер)
                if (cloudRedirectInController == "0" && cloudRedirectUsedInControllerStatus == "[]")
                    return;

                const string commandTemplate = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                comm.CommandText = string.Format(commandTemplate, cloudRedirectUsed ? "1" : "0", string.Empty, "redirect");
                DbUtils.ExecuteNonQueryAndLog(comm);

                // The value passed here differs from the one used by the remote support, debug and
                // firewall steps. The wait and failure handling are the same.
                var res = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 103, "paramValue1", "nas_mode", 90000, 0);

                switch (res)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to update cloud redirect settings. Result: {0}", res.ToString()));
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Cloud redirect settings was updated (disabled)");
                        break;
                }
            }
        }

        /// <summary>
        /// Обновление уровня debug
        /// </summary>
        /// <exception cref="InvalidOperationException">Не удалось обновить debug уровнень. Описание в сообщении</exception>
        private void sendDebugSettings()
        {
            // Compares the wanted debug level and coredump flag with the debug row. When they
            // differ, it writes them, waits for the controller, optionally queues a full restart,
            // and then drops all connections.
            using (var comm = _dbConnection.CreateCommand())
            {
                var debugLevel = _dataHolder.TryGetPositiveIntegerParam("_debug_level", 1);
                var debugCoredump = string.Empty;
                // Values of one million or more carry the coredump flag in the millions place. For
                // example, 1000005 becomes level 5 with "COREDUMP", while 5 gives level 5 with an
                // empty flag.
                if (debugLevel >= 1000000)
                {
                    debugLevel -= 1000000;
                    debugCoredump = "COREDUMP";
                }

                string debugLevelInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "debug");
                if (debugLevelInController == null)
                    throw new InvalidOperationException("Failed to read data from DB [useDebugInController]");

                string coredumpInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue3", "paramValue1", "debug");
                if (debugLevelInController == null)
                    throw new InvalidOperationException("Failed to read data from DB [useCoredumpInController]");

                //Если уровень debug в контроллере уже настроен так, как нам нужно, ничего не делаем - это бесполезно
                if (debugLevelInController == debugLevel.ToString() && coredumpInController == debugCoredump)
                {
                    Program.Log.DebugFormat("Debug is already level: {0}. Does not need to be updated.", debugLevelInController);
                    return;
                }

                _dataHolder.SendInfoMessage(Resources.UpdatingDebugLevel);

                const string commandTemplate = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                comm.CommandText = string.Format(commandTemplate, debugLevel, debugCoredump, "debug");
                DbUtils.ExecuteNonQueryAndLog(comm);
                // Timeout or Failure throws before any restart is queued or any connection is
                // closed.
                UpdateAndWaitResult res = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 102, "paramValue1", "nas_mode", 90000, 0);
                switch (res)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to update debug level. Result: {0}", res.ToString()));
                    case UpdateAndWaitResult.Success:
                        Program.Log.DebugFormat("Debug level was updated to {0}", debugLevel);
                        break;
                }

                // When the controller reports in paramValue4 that a reboot is needed, a
                // RESTART_FULL react is queued. Its data is "__dont_skip_react_if_link_lost<1>",
                // because the link is dropped right after.
                if (DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "debug") == "Please reboot")
                {
                    Program.Log.InfoFormat("Reboot is needed after debug level changed to {0}", debugLevel);
                    var data = string.Format("{0}<1>", "__dont_skip_react_if_link_lost");
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "RESTART_FULL", data));
                }

                // Reached on every successful update, whether or not a reboot was queued. This is
                // the reason sendControllerCfg calls this method last.
                safeCloseAllConnectionsAndGenerateLinkLost(false, Resources.DisconnectToChangeDebugLevel);
            }
        }

        /// <summary>
        /// Обновление настроек файрволла (версия 4.7)
        /// </summary>
        /// <exception cref="InvalidOperationException">Не удалось обновить настройки файрволла. Описание в сообщении</exception>
        private void sendFirewallSettings()
        {
            // Builds the allowed-host list and unprotect time, compares them with the controller's
            // ssh_hosts, mysql_hosts and nas_mode rows, and rewrites five host rows plus the
            // timeout only when something differs. It then stores the normalized address
            // parameters back on this object.
            using (var comm = _dbConnection.CreateCommand())
            {
                var firewallUsed = _dataHolder.Params.Value.GetParamAsBool("_use_firewall");
                var sshUsed = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");

                //В случае, если файрволл не используется, нам все равно нужно отправить в контроллер параметр отключения-таймаута
                //чтобы другие приложения, которые тоже используют этот параметр знали, что в контроллере выключен файрволл
                var unprotectTime = firewallUsed ? _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < DEACTIVATE_DEBUG_MODE_AFTER 
                    ? DEACTIVATE_DEBUG_MODE_AFTER //значение в файрволле не менее 30 секунд, поэтому, если мы указали значение меньше, записываем 30 секунд
                    : _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") 
                : 0;
                
                // This list is extended in place with the extra addresses, and its order sets the
                // order in the joined string.
                var managerPublicIpAddresses = GetAllUsefullIpAdresses(); //все IP адреса сервера
                var newIpAddressesForFirewall = new List<IPAddress>(); //список тех IP, которые нужно будет добавить к текущим параметрам
                // Holds every valid extra address, including ones already known to the server, so
                // the parameter can be rewritten in normalized form afterwards.
                var ipFromFirewallParams = new List<IPAddress>(); //список IP-адресов из параметров файрволла (транслируем их обратно после отправки)
                #region Проверка дополнительных IP в параметре
                if (!string.IsNullOrEmpty(_dataHolder.Params.Value.GetParam("_additional_ip")))
                {
                    var additionalIp = _dataHolder.Params.Value.GetParam("_additional_ip")
                        .Split(new[] {',', ';', ' '}, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string ipStr in additionalIp)
                    {
                        IPAddress ipAddr;
                        if (IPAddress.TryParse(ipStr, out ipAddr) &&
                            ipAddr.ToString() != "0.0.0.0")
                        {
                            ipFromFirewallParams.Add(ipAddr);
                            if (!managerPublicIpAddresses.Contains(ipAddr))
                                newIpAddressesForFirewall.Add(ipAddr);
                        }
                    }
                }
                // Only addresses not already in the server list are appended, so an extra address
                // equal to a server address is not listed twice.
                if (newIpAddressesForFirewall.Count > 0)
                    managerPublicIpAddresses.AddRange(newIpAddressesForFirewall);
                #endregion

                var ipAddressesInControllerFirewall = firewallUsed
                    ? String.Join(",", managerPublicIpAddresses.Select(ipAddr => ipAddr.ToString()))
                    : "0.0.0.0";

                var unprotectTimeInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "nas_mode");
                if (unprotectTimeInController == null)
                    throw new InvalidOperationException("Failed to read data from DB [unprotectTimeInController]");

                var ipAddressesInControllerFirewallInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "ssh_hosts");
                if (ipAddressesInControllerFirewallInController == null)
                    throw new InvalidOperationException("Failed to read data from DB [ipAddressesInController]");

                //Ограничение на длину ключа в контроллере
                if (firewallUsed && ipAddressesInControllerFirewall.Length > 512)
                {
                    Program.Log.ErrorFormat("Cannot enable firewall: server has to many IP addresses. String with all joined IP addresses is longer than 512 characters ({0}): {1}", ipAddressesInControllerFirewall.Length, ipAddressesInControllerFirewall);
                    _dataHolder.SendMessage("ERROR", Resources.ToManyIpAddresses);
                    firewallUsed = false;
                    ipAddressesInControllerFirewall = "0.0.0.0"; // по сути - файрволл выключается
                }

                var ipAddressesInControllerFirewallMySqlInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "mysql_hosts");
                if (ipAddressesInControllerFirewallMySqlInController == null)
                    throw new InvalidOperationException("Failed to read data from DB [ipAddressesMysqlInController]");

                var ipAddressesMysqlInController = (sshUsed && ipAddressesInControllerFirewallMySqlInController != "127.0.0.1")
                                || (!sshUsed && ipAddressesInControllerFirewallMySqlInController == "127.0.0.1");

                //Если файрволл в контроллере уже настроен так, как нам нужно, ничего не делаем - это бесполезно
                if (unprotectTimeInController == unprotectTime.ToString() && ipAddressesInControllerFirewallInController == ipAddressesInControllerFirewall && !ipAddressesMysqlInController)
                {
                    Program.Log.Debug("Firewall settings does not need to be updated.");
                    return;
                }

                _dataHolder.SendInfoMessage(Resources.UpdatingFirewallSettings);
                // Called before the writes with a larger value than the 5 used once the method
                // finishes.
                delayDissconnection(200);

                const string commandTemplate = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                comm.CommandText = string.Format(commandTemplate, ipAddressesInControllerFirewall, "22", "ssh_hosts");
                comm.CommandText += string.Format(commandTemplate, (sshUsed ? "127.0.0.1" : ipAddressesInControllerFirewall), "3306", "mysql_hosts"); //при подключении через сшх подключаемся только к локальному серверу
                comm.CommandText += string.Format(commandTemplate, (sshUsed ? "127.0.0.1" : ipAddressesInControllerFirewall), "80,443", "www_clients");
                comm.CommandText += string.Format(commandTemplate, (sshUsed ? "127.0.0.1" : ipAddressesInControllerFirewall), "7000", "tcp_hosts");
                comm.CommandText += string.Format(commandTemplate, ipAddressesInControllerFirewall, (sshUsed ? "22" : "20,21,49152:65534"), "ftp_hosts");
                // The timeout goes to paramValue2 of the row with id 1. It is 0 when the firewall
                // is off or was turned off by the length check.
                comm.CommandText += string.Format("UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'", "paramValue2", firewallUsed ? unprotectTime : 0, "id", 1);

                DbUtils.ExecuteNonQueryAndLog(comm);

                // The wait is longer here, 120000, because the comment says the controller handles
                // this request on its main cycle.
                var res = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 100, "paramValue1", "nas_mode", 120000, 0); //обновляется это на основном цикле контроллера, поэтому увеличиваем таймаут

                switch (res)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to update firewall settings. Result: {0}", res.ToString()));
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Firewall settings was updated");
                        break;
                }

                //трансляция IP-адресов из контроллера
                var ipsList = String.Join(",", ipFromFirewallParams.Select(ipAddr => ipAddr.ToString()));
                // The parameters are written back only when the stored _allowed_ips or the
                // normalized _additional_ip text differs. This keeps the server copy in step with
                // what was sent.
                if (ipAddressesInControllerFirewall != _dataHolder.Params.Value.GetParam("_allowed_ips") || ipsList != _dataHolder.Params.Value.GetParam("_additional_ip"))
                {
                    var updateParams = new Dictionary<string, object>
                    {
                        {"_additional_ip", ipsList},
                        {"_allowed_ips", ipAddressesInControllerFirewall},
                    };

                    // Only when the parameters are written back is a stored _unprotect_time below
                    // the minimum raised to it, to match the value sent to the controller.
                    if (_dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < DEACTIVATE_DEBUG_MODE_AFTER)
                        updateParams.Add("_unprotect_time", DEACTIVATE_DEBUG_MODE_AFTER);

                    UpdateParams(updateParams);
                }
                delayDissconnection(5);
            }
        }

        /// <summary>
        /// Обновление настроек SSH туннеля (версия 4.7)
        /// Выполняется только в случае изменения текущих настроек
        /// </summary>
        private void sendSSHSettingsForCommunication()
        {
            // With SSH enabled, keys are made or checked. With SSH disabled, stored keys are
            // cleared, and if a tunnel object exists the connection is dropped so it is rebuilt
            // without SSH.
            using (MySqlCommand comm = _dbConnection.CreateCommand())
            {
                if (_dataHolder.Params.Value.GetParamAsBool("_use_ssh"))
                    generateAndSaveSSHKeysForCommunication();
                
                else
                {
                    // The parameters are cleared, and the server is notified, only when at least
                    // one of the three still holds a value.
                    if (_dataHolder.Params.Value.GetParam("_ssh_private_key") != string.Empty || 
                        _dataHolder.Params.Value.GetParam("_ssh_public_key") != string.Empty ||
                        _dataHolder.Params.Value.GetParam("_ssh_public_key_id") != string.Empty)
                    {
                        _dataHolder.SendInfoMessage(Resources.UpdatingSshTunelSettings);

                        var updateParams = new Dictionary<string, object>
                        {
                            {"_ssh_private_key", string.Empty},
                            {"_ssh_public_key", string.Empty},
                            {"_ssh_public_key_id", string.Empty},
                        };
                        UpdateParams(updateParams);
                    }

                    //если нет объекта SSH, значит соединение было без использования SSH и НЕ обновляем контроллер (старое поведение)
                    if (_sshTunnel != null) 
                        safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.DisconnectToConnectWithoutSSH); //если был объект кидаем LINK_LOST
                 }
            }
        }

        /// <summary>
        /// Засохранять новые параметры контроллера и передавать в сервер
        /// </summary>
        private void UpdateParams(Dictionary<string, object> newParams)
        {
            // The local parameters are changed first. The same dictionary is then sent to the
            // server as an update-object message for this source.
            _dataHolder.UpdateParams(newParams);
            _eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, newParams));
        }

        /// <summary>
        /// Отключить синхронизацию прав доступа при каждом подключении (временно), записать изменения в контроллер при нахождении в сети
        /// </summary>
        public void DisableRightsSynchronizationAfterConnection(bool disable)
        {
            // Returns early when both sync flags already equal the requested state. Otherwise both
            // are set together, stored and sent through UpdateParams, and a message is shown.
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync") == disable &&
                _dataHolder.Params.Value.GetParamAsBool("_disable_user_sync") == disable)
                return; // параметры не меняются

            var updateParams = new Dictionary<string, object>
            {
                {"_disable_level_sync", disable ? 1 : 0},
                {"_disable_user_sync", disable ? 1 : 0},
            };
            UpdateParams(updateParams);

            _dataHolder.SendInfoMessage(disable ? Resources.RightsSyncDisabled : Resources.RightsSyncEnabled);
        }
        #endregion

        #region Генерирование и сохранение ключей для SSH туннеля (версия 4.7)

        /// <summary>
        /// Сгенерировать ключи для SSH туннеля (если они отсутствуют) и записать в конфигурацию контроллерa
        /// Делает пустую операцию в случае, если данные о ключах в конфигурации контроллера находятся в актуальном состоянии
        /// </summary>
        /// <param name="forceGenerateNewKeys">Принудительная генерация новых ключей, независимо от того заполнены они у нас или нет</param>
        private void generateAndSaveSSHKeysForCommunication(bool forceGenerateNewKeys = false)
        {
            // Takes stored keys, or generates a new 2048-bit pair, and sends the public key to the
            // controller through paramValue5 of row id 1. On success it stores both keys
            // base64-encoded with the controller's reply as the key id, and reconnects through SSH
            // when no tunnel exists or when forced.
            using (MySqlCommand comm = _dbConnection.CreateCommand())
            {
                //Декодирование необходимых данных для дальнейшей работы
                string privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
                string publicKey = _dataHolder.Params.Value.GetParam("_ssh_public_key");
                string publicKeyId = _dataHolder.Params.Value.GetParam("_ssh_public_key_id");
                // Stored keys are saved base64-encoded, as done below, so they are decoded when
                // they look like base64. The id is used as stored.
                if(Base64.IsBase64(privateKey)) privateKey = Base64.DecodeFrom64(privateKey);
                if(Base64.IsBase64(publicKey)) publicKey = Base64.DecodeFrom64(publicKey);

                //Проверяем, что ключи в БД не заполнены, либо мы очень хотим сгенерировать их принудительно
                if (string.IsNullOrEmpty(privateKey) || string.IsNullOrEmpty(publicKey) || string.IsNullOrEmpty(publicKeyId) || forceGenerateNewKeys)
                {
                    var keyGenerator = new SshKeyGenerator(2048);
                    privateKey = keyGenerator.ToPrivateKey();
                    publicKey = keyGenerator.ToRfcPublicKey();
                }
                else // проверяем, что id ключей в контроллере не отличаются от указанных в БД (значит ключ в конфиге уже актуальный)
                {
                    // The controller keeps its key id in paramValue5 of the nas_mode row. A match
                    // with the stored id means the key there is current and nothing is sent.
                    var publicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
                    if (publicKeyIdInController == null)
                        throw new InvalidOperationException("Failed to read data from DB [sshPublicKeyIdInController]");

                    if (!string.IsNullOrEmpty(publicKeyId) && publicKeyIdInController == publicKeyId)
                    {
                        Program.Log.DebugFormat("SSH public key does not need to be updated ({0})", publicKeyIdInController);
                        return;
                    }
                    Program.Log.DebugFormat("SSH public key ID in controller ({0}) is different than saved in local DB ({1})", publicKeyIdInController, publicKeyId);
                }

                _dataHolder.SendInfoMessage(Resources.UpdatingSshTunelSettings);

                // Disconnection is delayed with 70 here, compared with the 5 used after success.
                delayDissconnection(70); // отложим отключение, чтобы пользователь успел увидеть сообщения контроллера

                const string commandTemplate = "UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'";
                comm.CommandText = string.Format(commandTemplate, "paramValue5", publicKey, "id", 1);

                DbUtils.ExecuteNonQueryAndLog(comm);

                const int updateTimeout = 120000; //так как сервер может быть перегружен соединениями, ему нужно много времени, чтобы обработать запрос
                // The nas_mode row is waited on the same way as in the firewall step, with the
                // extra final argument and the same long timeout.
                UpdateAndWaitResult updateResult = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "100A", "paramValue1", "nas_mode", updateTimeout, 0, 20);
                
                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to apply public SSH key. Result: {0}", updateResult.ToString()));
                    
                    // Success and any other result apart from Timeout and Failure both read the
                    // controller's reply from paramValue5. A reply of two or more characters not
                    // starting with "OK" throws, and its text becomes the message.
                    case UpdateAndWaitResult.Success: // обрабатываем только OK комманду, в случае ошибки интерпретируется как исключение.
                    default:
                        string updateFail = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
                        if (updateFail == null)
                            throw new InvalidOperationException("Failed to read data from DB [keyProcessResult]");   

                        if (updateFail.Length >= 2 && updateFail.Substring(0, 2) != "OK")
                            throw new InvalidOperationException(string.Format("Failed to update public SSH key. {0}", updateFail));

                        Program.Log.Debug("SSH key was updated successfully.");
                        // The reply text itself is saved as _ssh_public_key_id. The next call
                        // compares it with the controller's paramValue5 to decide whether the key
                        // must be sent again.
                        var updateParams = new Dictionary<string, object>
                        {
                            {"_ssh_private_key", Base64.EncodeTo64(privateKey)},
                            {"_ssh_public_key", Base64.EncodeTo64(publicKey)},
                            {"_ssh_public_key_id", updateFail}
                        };
                        UpdateParams(updateParams);
                        delayDissconnection(5);

                        // Closing every connection raises link lost, so the next connection is
                        // made through SSH with the newly stored keys.
                        if (_sshTunnel == null || forceGenerateNewKeys) //значит ключи для SSH необходимо установить
                            safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.DisconnectToConnectWithSSH);
                        break;
                }
            }
        }
        #endregion
    }
}
