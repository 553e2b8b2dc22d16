/*
 * Pushes the local configuration into the controller by writing rows into the controller's MySQL
 * tables (devInfoConfig, gc_scripts and the js script tables) through _dbConnection, then usually
 * waiting, through updateFieldAndWaitUntilChanged, for the controller to report that it processed
 * the change. sendControllerCfg runs the steps in a fixed order, and a Timeout or Failure from any
 * wait throws InvalidOperationException, which aborts the steps after it. Several steps first read
 * what the controller already holds and return early when nothing differs. Some steps write
 * results back to local params through UpdateParams, which updates the data holder and notifies
 * Core. Others close all connections with a link-lost message so the next connection uses the new
 * firewall, SSH or debug settings, and delayDissconnection calls widen the disconnect delay around
 * long operations.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using Renci.SshNet;
using Renci.SshNet.Common;
using JaldeRen;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using Newtonsoft.Json.Linq;
using System.Data;
using MelsaNia.MelsaNiaRun.Dependency;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region CONTROLLER CONNECTION
        /// <summary>
        /// Remove all downloaded files of js scripts and clear their location in db 
        /// </summary>
        /// <param name="removeAdoptFile">True - remove also adopt.sh</param>
        private void removeAllScriptsFromController(bool removeAdoptFile)
        {
            // Clears the script tables in one batched command. The filter tables are emptied
            // before jsFiles.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // The three DELETE statements are joined with semicolons into a single CommandText
                // and executed together by one ExecuteNonQueryAndLog call.
                cmd.CommandText = string.Format("delete from {0};", "jsFilterFiles");
                cmd.CommandText += string.Format("delete from {0};", "jsFilters");
                // With removeAdoptFile false, a WHERE clause keeps the row whose name matches
                // 'adopt.sh'. With true, the clause is empty and every jsFiles row is deleted.
                cmd.CommandText += string.Format("delete from {0}{1};", "jsFiles", (removeAdoptFile ? string.Empty : " where name not like 'adopt.sh'"));
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
        }
        /// <summary>
        /// Send all local configuration to controller
        /// </summary>
        private void sendControllerCfg()
        {
            //alow to send all data
            delayDissconnection(0, true);

            // Basic settings must be written before the RS485 step, because that step ends with
            // applyControllerSettings, which makes the controller apply all devInfoConfig values
            // written so far, including these.
            sendBasicControllerSettings();
            sendRS485PortsMasksSettings();
            sendRemoteSupportSettings();
            // The remote support and cloud redirect steps can only switch their feature off in the
            // controller, because the values they write are fixed to "0" and empty.
            sendCloudRedirectSettings();//Cloud redirect
            // The firewall and SSH steps come after the settings writes. Both can close
            // connections, and sendSSHSettingsForCommunication may even reconnect.
            sendSSHKeysForCommands(false);
            sendFirewallSettings();
            sendSSHSettingsForCommunication();

            // sendDebugSettings always ends by closing all connections when it gets past its early
            // return, so it runs last. It is skipped if an earlier step has already dropped the
            // connection.
            if (Connected)
                sendDebugSettings();
        }
        /// <summary>
        /// Send basic controller settings needed
        /// </summary>
        private void sendBasicControllerSettings()
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // from variable name to controller variabel name
                Dictionary<string, string> keyMapIt = new Dictionary<string, string>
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
                    {"osdpKey1", "_osdp_key"},
                    {"osdpKey2", "_osdp_key"},
                    {"tcpIpAdr1", string.Empty},
                    {"tcpPort1", string.Empty},
                    {"accessVariant", "0"},
                    {"maxLogsInStemLogsTable", "20000"},
                    { "outputStateAfterRestart", "0"},
                    {"pinLenght", "_pinLenght"},
                    {"pinDuress", "_pinDuress"}
                };

                // Each map entry writes the local parameter named by the value (or the value itself
                // when it does not start with "_") into the controller
                // row named by the key. Both osdpKey1 and osdpKey2 receive the same _osdp_key.
                // Values are escaped because they are spliced into the SQL text.
                const string update = "UPDATE devInfoConfig SET paramValue = '{0}' WHERE paramName = '{1}';\r\n";
                // The command text is reset because the loop below appends to it with +=.
                cmd.CommandText = "";

                // Example: "pinLenght" maps to "_pinLenght", so the stored local param value is
                // written. "accessVariant" maps to "0", and "tcpIpAdr1" maps to an empty string,
                // so both write their literal, and tcpIpAdr1 is cleared to ''.
                foreach (var kvp in keyMapIt)
                    cmd.CommandText += string.Format(update, MySqlHelper.EscapeString(kvp.Value.StartsWith("_") ? _dataHolder.Params.Value.GetParam(kvp.Value) : kvp.Value), kvp.Key);
                // The OSDP timeout is sent in units ten times larger, using integer division: a
                // local value of 259 is written as 25.
                cmd.CommandText += string.Format(update, _dataHolder.Params.Value.GetParamAsInt32("_osdp_timeout") / 10, "osdpTimeout");
                // All UPDATEs are executed as one batch. Nothing waits here; the controller picks
                // the values up when applyControllerSettings runs in the RS485 step.
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
        }
        /// <summary>
        /// Send main device and RS485 ports settings
        /// </summary>
        private void sendRS485PortsMasksSettings()
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                const string update = "UPDATE devInfoConfig SET paramValue = '{0}' WHERE paramName = '{1}';\r\n";
                // Port settings are built into ext_P1..P4 DevType and DevAdrMask rows. Port 4 uses
                // p4DevType and p4DevAdrMask, which the branches below keep changing.
                bool isOsdpOn = _dataHolder.Params.Value.GetParamAsBool("_use_osdp");
                IEnumerable<BaseChild> allIoxWindas = findAllIoxWindas();
                int p4DevType = 0;
                int p4DevAdrMask = 0;
                IEnumerable<BaseChild> allReaders = findAllReaders();
                int allReadersMask = 0;
                // Each numbered Iox Winda child sets bit (Number − 1) of the port 4 mask and makes
                // port 4 type 1. For example, children numbered 1 and 3 give mask 0b101 = 5.
                // Children without a number are ignored.
                if (allIoxWindas.Any())
                {
                    p4DevType = 1;
                    foreach (BaseChild baseChild in allIoxWindas)
                    {
                        if (baseChild.Number != null)
                            p4DevAdrMask = BitUtils.SetBit(p4DevAdrMask, baseChild.Number.Value - 1, true);
                    }
                }
                cmd.CommandText = string.Empty;

                // When GetPicVersion returns anything other than "2", readers are spread across
                // ports 1–3. With "2", only port 1 and port 4 are configured.
                if (GetPicVersion() != "2")
                {
                    // Only numbered readers whose _active is above 0 get a bit, at position Number
                    // − 1.
                    foreach (Reader reader in allReaders)
                    {
                        if (reader.Number != null)
                        {
                            if (reader.Parameters.GetParamAsInt32("_active") > 0)
                                allReadersMask = BitUtils.SetBit(allReadersMask, reader.Number.Value - 1, true);
                        }
                    }

                    // Ports 1–3 become OSDP (type 2) only when both the global _use_osdp flag and
                    // that port's _osdp_portN flag are set. Otherwise the type is written as 0.
                    for (int i = 1; i <= 3; i++)
                    {
                        var prmName = string.Format("_osdp_port{0}", i);
                        var devType = 0;
                        if (isOsdpOn && _dataHolder.Params.Value.GetParamAsBool(prmName))
                            devType = 2; // OSDP
                        prmName = string.Format("ext_P{0}_DevType", i);
                        cmd.CommandText += string.Format(update, devType, prmName);
                    }

                    for (int i = 1; i <= 3; i++)
                    {
                        string name = string.Format("ext_P{0}_DevAdrMask", i);
                        // Each port takes its own 4-bit slice of the reader mask. For example,
                        // active readers 1, 2 and 5 give mask 19 (0b10011), so port 1 gets 19 & 15
                        // = 3, port 2 gets (19 >> 4) & 15 = 1, and port 3 gets 0. Reader numbers
                        // above 12 fall outside ports 1–3.
                        cmd.CommandText += string.Format(update, (allReadersMask >> (i - 1) * 4) & 15, name);
                    }

                    //allow connection of NasRdr2Pp
                    foreach (Reader reader in allReaders)
                    {
                        // A single reader with _pinOnOtherReader equal to 13 switches port 4 to
                        // type 3. This overrides the type 1 set for Iox Windas but leaves their
                        // address mask in place.
                        if (reader.Number != null)
                        {
                            if (reader.Parameters.GetParamAsInt32("_pinOnOtherReader") == 13)
                            {
                                p4DevType = 3;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Here, only numbered, active readers with _use_4rs add their bit to the port
                    // 4 mask, and each such reader resets the type to 0, overriding the Iox Winda
                    // type 1.
                    foreach (Reader reader in allReaders)
                    {
                        if (reader.Number != null && reader.Parameters.GetParamAsInt32("_active") > 0 && reader.Parameters.GetParamAsBool("_use_4rs"))
                        {
                            p4DevAdrMask |= BitUtils.SetBit(p4DevAdrMask, reader.Number.Value - 1, true);
                            p4DevType = 0;
                        }
                    }

                    // OSDP takes priority: when _use_osdp is on, port 4 and port 1 become type 2
                    // whatever the loop above set.
                    if (isOsdpOn)
                        p4DevType = 2;

                    // Statements in the batch run in order. All six port 1–3 rows are zeroed
                    // first, then the two port 1 rows are overwritten with the port 4 values.
                    cmd.CommandText += "UPDATE devInfoConfig SET paramValue = '0' WHERE paramName IN " +
                        string.Format("('{0}','{1}','{2}','{3}','{4}','{5}');\r\n",
                            "ext_P1_DevType", "ext_P1_DevAdrMask", "ext_P2_DevType", "ext_P2_DevAdrMask", "ext_P3_DevType", "ext_P3_DevAdrMask");
                    cmd.CommandText += string.Format(update, p4DevType, "ext_P1_DevType");
                    cmd.CommandText += string.Format(update, p4DevAdrMask, "ext_P1_DevAdrMask");
                }

                // port 4 is for OSDP or WG
                cmd.CommandText += string.Format(update, p4DevType, "ext_P4_DevType");
                cmd.CommandText += string.Format(update, p4DevAdrMask, "ext_P4_DevAdrMask");

                DbUtils.ExecuteNonQueryAndLog(cmd);
                // The controller is told to apply everything written to devInfoConfig by this step
                // and by sendBasicControllerSettings, and the call blocks until the change is
                // confirmed or it throws.
                applyControllerSettings();
            }
        }
        /// <summary>
        /// Waits while the setting will change controller
        /// </summary>
        private void applyControllerSettings()
        {
            // The controller is signalled through the extOpt field of kdUpdateConf, with code 202
            // and the TCP_DEFAULT_TIMEOUT and APPLY_TIMEOUT limits.
            var updateResult = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202);
            // Timeout and Failure throw, which stops sendControllerCfg. Success only logs, and any
            // other result passes through the switch without action.
            switch (updateResult)
            {
                case UpdateAndWaitResult.Timeout:
                case UpdateAndWaitResult.Failure:
                    throw new InvalidOperationException(string.Format("Failed to update configuration of controller. Result: {0}", updateResult.ToString()));
                case UpdateAndWaitResult.Success:
                    Program.Log.Debug("Settings of controller was applied");
                    break;
            }
        }
        /// <summary>
        /// Send remote support settings
        /// </summary>
        private void sendRemoteSupportSettings()
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // These values are fixed to false and empty, so the write below always sets the
                // nasweb row to off ("0") with an empty status.
                bool useRemoteSupportInController = false;
                string useRemoteSupportInControllerStatus = string.Empty;
                // Reads paramValue2 of the gc_scripts row whose paramValue1 is "nasweb". Unlike
                // the redirect and debug steps, a failed read here only logs a warning and returns
                // instead of throwing.
                string useRemoteSupportLocalyDb = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "nasweb");
                if (useRemoteSupportLocalyDb == null)
                {
                    Program.Log.Warn("Failed to read data from DB [useRemoteSupportInController]");
                    return;
                }
                string useRemoteSupportInControllerStatusLocalyDb = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nasweb");
                if (useRemoteSupportInControllerStatusLocalyDb == null)
                {
                    Program.Log.Warn("Failed to read data from DB [useRemoteSupportInControllerStatus]");
                    return;
                }
                // Nothing is written when the controller already reports "0" and a status of "[]".
                if (useRemoteSupportLocalyDb == "0" && useRemoteSupportInControllerStatusLocalyDb == "[]")
                    return;
                
                const string update = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                // No escaping is needed, since both values are constants.
                cmd.CommandText = string.Format(update, useRemoteSupportInController ? "1" : "0", useRemoteSupportInControllerStatus, "nasweb");
                DbUtils.ExecuteNonQueryAndLog(cmd);
                // After the write, the method waits on paramValue3 of the nas_mode row with code
                // 105. Each gc_scripts step uses its own code: 100 firewall, 102 debug, 103
                // redirect, 105 remote support, "100A" SSH key.
                var updateResult = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 105,
                                                                  "paramValue1", "nas_mode", 90000, 0);
                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to update remote support settings. Result: {0}", updateResult.ToString()));
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Remote support settings was updated (disabled)");
                        break;
                }
            }
        }
        /// <summary>
        /// Send information about server where controller can bo found
        /// </summary>
        private void sendCloudRedirectSettings()
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // This mirrors sendRemoteSupportSettings for the "redirect" row: the value written
                // is always off with an empty status.
                bool useRedirectInController = false;
                
                string useRedirectLocalyDb = 
                    DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "redirect");
                // A missing row here is fatal and aborts sendControllerCfg, unlike the remote
                // support step.
                if (useRedirectLocalyDb == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useRedirectInController]");
                }
                string useRedirectInControllerStatusLocalyDb = 
                    DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "redirect");
                if (useRedirectInControllerStatusLocalyDb == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useRedirectInControllerStatus]");
                }
                // Already off with status "[]" means nothing is sent and nothing is waited for.
                if (useRedirectLocalyDb == "0" && useRedirectInControllerStatusLocalyDb == "[]")
                    return;
                string useRedirectInControllerStatus = string.Empty;
                string redirect_update = 
                    "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                cmd.CommandText = string.Format(redirect_update,
                    useRedirectInController ? "1" : "0", 
                    useRedirectInControllerStatus, "redirect");
                DbUtils.ExecuteNonQueryAndLog(cmd);
                // The method waits for code 103 in paramValue3 of the nas_mode row.
                var updateResult = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3",
                    103, "paramValue1", "nas_mode", 90000, 0);
                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(
                            $"Failed to update cloud redirect settings. Result: {updateResult}");
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Cloud redirect settings was updated (disabled)");
                        break;
                }
            }
        }
        /// <summary>
        /// Send debug settings
        /// </summary>
        private void sendDebugSettings()
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // Values of 1000000 or more carry a core-dump flag on top of the level. For
                // example, 1000003 becomes level 3 with "COREDUMP", and 3 becomes level 3 with an
                // empty coredump string.
                int useDebugInController = _dataHolder.TryGetPositiveIntegerParam("_debug_level", 1);
                string useCoredumpInController = string.Empty;
                // The offset is removed so that only the plain level is compared and written to
                // paramValue2.
                if (useDebugInController >= 1000000)
                {
                    useDebugInController-= 1000000;
                    useCoredumpInController = "COREDUMP";
                }
                string useDebugLocalyDb = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "debug");
                if (useDebugLocalyDb == null)
                    throw new InvalidOperationException("Failed to read data from DB [useDebugInController]");
                string useCoredumpLocalyDb = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue3", "paramValue1", "debug");
                if (useDebugLocalyDb == null)
                    throw new InvalidOperationException("Failed to read data from DB [useCoredumpInController]");
                // When both the level (paramValue2) and the coredump flag (paramValue3) already
                // match the debug row, the method returns without touching the connection.
                if (useDebugLocalyDb == useDebugInController.ToString() && useCoredumpLocalyDb == useCoredumpInController)
                {
                    Program.Log.DebugFormat("Debug is already level: {0}. Does not need to be updated.", useDebugLocalyDb);
                    return;
                }
                // From here on, the connection is always closed at the end of the method.
                _dataHolder.SendInfoMessage(Properties.Resources.UpdatingDebugLevel);
                const string update = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                cmd.CommandText = string.Format(update, useDebugInController, useCoredumpInController, "debug");
                DbUtils.ExecuteNonQueryAndLog(cmd);
                var updateResult = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 102, "paramValue1", "nas_mode", 90000, 0);
                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to update debug level. Result: {0}", updateResult.ToString()));
                    case UpdateAndWaitResult.Success:
                        Program.Log.DebugFormat("Debug level was updated to {0}", useDebugInController);
                        break;
                }

                // Check if controller wants restart
                if (DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "debug") == "Please reboot")
                {
                    Program.Log.InfoFormat("Reboot is needed after debug level changed to {0}", useDebugInController);

                    // Send RESTART_FULL reaction
                    var msg = string.Format("{0}<1>", "__dont_skip_react_if_link_lost");
                    // A RESTART_FULL reaction is queued for this object's source, with
                    // "__dont_skip_react_if_link_lost<1>" as its parameter text, so it is queued
                    // before the link-lost closing below.
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "RESTART_FULL", msg));                    
                }
                // All connections are closed and link lost is raised, whether or not a reboot was
                // requested.
                safeCloseAllConnectionsAndGenerateLinkLost(false, Properties.Resources.DisconnectToChangeDebugLevel);
            }
        }
        /// <summary>
        /// Send firewall settings
        /// </summary>
        private void sendFirewallSettings()
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                bool useFirewall = _dataHolder.Params.Value.GetParamAsBool("_use_firewall");
                bool useSsh = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
                // With the firewall off, the unprotect time is 0. With it on, _unprotect_time is
                // raised to at least DEACTIVATE_DEBUG_MODE_AFTER.
                int unprotectTime = useFirewall ? (_dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < DEACTIVATE_DEBUG_MODE_AFTER ? DEACTIVATE_DEBUG_MODE_AFTER : _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time")) : 0;
                List<IPAddress> ipAddresses = GetAllUsefullIpAdresses();
                List<IPAddress> additionalIPadrrOnly = new List<IPAddress>();
                List<IPAddress> allAdditionalIPs = new List<IPAddress>();
                // ------ additional_ip------
                if (!string.IsNullOrEmpty(_dataHolder.Params.Value.GetParam("_additional_ip")))
                {
                    string[] adittionalIps = _dataHolder.Params.Value.GetParam("_additional_ip").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string adittionalIp in adittionalIps)
                    {
                        IPAddress ipAddr;
                        if (IPAddress.TryParse(adittionalIp, out ipAddr) && ipAddr.ToString() != "0.0.0.0")
                        {
                            allAdditionalIPs.Add(ipAddr);
                            if (!ipAddresses.Contains(ipAddr))
                                additionalIPadrrOnly.Add(ipAddr);
                        }
                    }
                }

                // Additional addresses are appended after the server's own, so the joined list
                // starts with the server addresses.
                if (additionalIPadrrOnly.Count > 0)
                    ipAddresses.AddRange(additionalIPadrrOnly);

                string ipAddressesAsString = useFirewall ? string.Join(",", ipAddresses.Select(ipAddr => ipAddr.ToString())) : "0.0.0.0";
                string unprotectTimeInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "nas_mode");
                if (unprotectTimeInController == null)
                    throw new InvalidOperationException("Failed to read data from DB [unprotectTimeInController]");
                string ipAddressesInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "ssh_hosts");
                if (ipAddressesInController == null)
                    throw new InvalidOperationException("Failed to read data from DB [ipAddressesInController]");
                if (useFirewall && ipAddressesAsString.Length > 512)
                {
                    Program.Log.ErrorFormat("Cannot enable firewall: server has to many IP addresses. String with all joined IP addresses is longer than 512 characters ({0}): {1}",
                        ipAddressesAsString.Length, ipAddressesAsString);
                    _dataHolder.SendMessage("ERROR", Properties.Resources.ToManyIpAddresses, null);
                    useFirewall = false;
                    ipAddressesAsString = "0.0.0.0";
                }
                string ipAddressesMysqlInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "mysql_hosts");
                if (ipAddressesMysqlInController == null)
                    throw new InvalidOperationException("Failed to read data from DB [ipAddressesMysqlInController]");
                bool mysqlRuleHasToChange = (useSsh && ipAddressesMysqlInController != "127.0.0.1") || (!useSsh && ipAddressesMysqlInController == "127.0.0.1");
                // Nothing is sent when the controller's unprotect time, its ssh_hosts list and its
                // MySQL rule all already match.
                if (unprotectTimeInController == unprotectTime.ToString() && ipAddressesInController == ipAddressesAsString && !mysqlRuleHasToChange)
                {
                    Program.Log.Debug("Firewall settings does not need to be updated.");
                    return;
                }

                _dataHolder.SendInfoMessage(Properties.Resources.UpdatingFirewallSettings);
                // The disconnect delay is widened before the firewall is rewritten, then narrowed
                // to 5 once the change is confirmed.
                delayDissconnection(200, true);
                const string update = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                // SSH (port 22) is always limited to the computed host list.
                cmd.CommandText = string.Format(update, ipAddressesAsString, "22", "ssh_hosts"); // Firewall rule for SSH
                // With SSH, MySQL, HTTP(S) and port 7000 are limited to localhost, so they are
                // reached only through the tunnel. Without SSH, they use the host list.
                cmd.CommandText += string.Format(update, useSsh ? "127.0.0.1" : ipAddressesAsString, "3306", "mysql_hosts"); // Firewall rule for MySQL
                cmd.CommandText += string.Format(update, useSsh ? "127.0.0.1" : ipAddressesAsString, "80,443", "www_clients"); // Firewall rule for http
                cmd.CommandText += string.Format(update, useSsh ? "127.0.0.1" : ipAddressesAsString, "7000", "tcp_hosts"); // Firewall rule for cyrovex
                // FTP uses the host list. Its ports are 22 with SSH, and otherwise 20, 21 and the
                // 49152:65534 range.
                cmd.CommandText += string.Format(update, ipAddressesAsString, useSsh ? "22" : "20,21,49152:65534", "ftp_hosts"); // Firewall rule for ftp
                //only set unprotect time if it is needed, reset it has no effect if it is allready zero
                cmd.CommandText += string.Format("UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'", "paramValue2", useFirewall ? unprotectTime : 0, "id", 1);
                DbUtils.ExecuteNonQueryAndLog(cmd);
                // The method waits up to the 120000 limit for code 100 in the nas_mode row.
                var updateResult = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 100,
                                                                  "paramValue1", "nas_mode", 120000, 0);
                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to update firewall settings. Result: {0}", updateResult.ToString()));
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Firewall settings was updated");
                        break;
                }


                string allAdditionalIPadrrStr = string.Join(",", allAdditionalIPs.Select(ipAddr => ipAddr.ToString()));
                if (ipAddressesAsString != _dataHolder.Params.Value.GetParam("_allowed_ips") || allAdditionalIPadrrStr != _dataHolder.Params.Value.GetParam("_additional_ip"))
                {
                    //add rule to NasCyrovex, that will mimic NasWeb functionality for additional_ip in firewall
                    Dictionary<string, object> updateParam = new Dictionary<string, object> { { "_additional_ip", allAdditionalIPadrrStr }, { "_allowed_ips", ipAddressesAsString } };
                    // If the stored unprotect time is below the minimum, it is raised locally to
                    // DEACTIVATE_DEBUG_MODE_AFTER, matching the value used above.
                    if (_dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < DEACTIVATE_DEBUG_MODE_AFTER)
                        updateParam.Add("_unprotect_time", DEACTIVATE_DEBUG_MODE_AFTER);
                    UpdateParams(updateParam);
                }
                //we can allow connectio after update of firewall
                delayDissconnection(5, true);
            }
        }
        /// <summary>
        /// Send SSH setting for communication with controller
        /// </summary>
        private void sendSSHSettingsForCommunication()
        {
            using (_dbConnection.CreateCommand())
            {
                // With SSH on, key handling is fully delegated. Without forcing, existing keys are
                // reused and only re-sent if the controller's key ID differs.
                if (_dataHolder.Params.Value.GetParamAsBool("_use_ssh"))
                {
                    generateAndSaveSSHKeysForCommunication(false);
                    return;
                }
                // Without SSH, any stored key material is cleared, but only when at least one of
                // the three params is non-empty, so repeated runs send no update.
                if (_dataHolder.Params.Value.GetParam("_ssh_private_key") != string.Empty
                 || _dataHolder.Params.Value.GetParam("_ssh_public_key") != string.Empty
                 || _dataHolder.Params.Value.GetParam("_ssh_public_key_id") != string.Empty)
                {
                    _dataHolder.SendInfoMessage(Properties.Resources.UpdatingSshTunelSettings);

                    Dictionary<string, object> updateParam = new Dictionary<string, object>
                    {
                        { "_ssh_private_key" , string.Empty },
                        { "_ssh_public_key" , string.Empty },
                        { "_ssh_public_key_id" , string.Empty }
                    };
                    UpdateParams(updateParam);
                }
                // An existing tunnel means the current link runs over SSH, so all connections are
                // closed and link lost is raised to reconnect directly.
                if (_sshTunnel != null)
                {
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Properties.Resources.DisconnectToConnectWithoutSSH);

                }
            }
        }

        //Call method to update params in JaldeRen and to send message to Core
        private void UpdateParams(Dictionary<string, object> newParams)
        {
            // The data holder is updated first; Core is then sent the same dictionary as an
            // update-object message for this source.
            _dataHolder.UpdateParams(newParams);
            // Only the changed keys are sent, not the full parameter set.
            _eventSender.SendEvent(JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, newParams));
        }

        /// <summary>
        /// Disables rights synchronization to controller after connection was estabilished.
        /// </summary>
        /// <param name="disable">True/False</param>
        public void DisableRightsSynchronizationAfterConnection(bool disable)
        {
            // If both sync flags already equal the requested state, nothing is written and no
            // message is sent.
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync") == disable && _dataHolder.Params.Value.GetParamAsBool("_disable_user_sync") == disable)
                return;
            // Both flags are always written together as 1 or 0, even if only one of them differed.
            Dictionary<string, object> updateParam = new Dictionary<string, object> { { "_disable_level_sync", disable ? 1 : 0 }, { "_disable_user_sync", disable ? 1 : 0 } };
            UpdateParams(updateParam);
            _dataHolder.SendInfoMessage(disable ? Properties.Resources.RightsSyncDisabled : Properties.Resources.RightsSyncEnabled);
        }

        /// <param name="forceGenerateNewKeys">Default value false: If public and private keys exists in DB it will not generate new keys</param>
        private void generateAndSaveSSHKeysForCommunication(bool forceGenerateNewKeys = false)
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                #region Read ssh keys

                //--- General info ---
                //Database should have keys saved in base64 format
                //If key is already in DB it should be decoded from Base64

                string privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
                // Keys are stored Base64-encoded in params and decoded here when they look like
                // Base64. The key ID is used as stored.
                string publicKey = _dataHolder.Params.Value.GetParam("_ssh_public_key");
                string publicKeyId = _dataHolder.Params.Value.GetParam("_ssh_public_key_id");
                if (Base64.IsBase64(privateKey))
                    privateKey = Base64.DecodeFrom64(privateKey);
                if (Base64.IsBase64(publicKey))
                    publicKey = Base64.DecodeFrom64(publicKey);
                

                // Any missing key, a missing ID, or forceGenerateNewKeys produces a fresh 2048-bit
                // pair, which is uploaded without first checking the controller.
                if ((string.IsNullOrEmpty(privateKey) || string.IsNullOrEmpty(publicKey) || string.IsNullOrEmpty(publicKeyId)) || forceGenerateNewKeys)
                {
                    var gen = new SshKeyGenerator(2048);
                    privateKey = gen.ToPrivateKey();
                    publicKey = gen.ToRfcPublicKey();
                }
                else
                {
                    // The key ID is read from paramValue5 of the nas_mode row, which the
                    // controller fills with its processing result after a key upload.
                    string publicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
                    if (publicKeyIdInController == null)
                        throw new InvalidOperationException("Failed to read data from DB [sshPublicKeyIdInController]");
                    // A matching, non-empty ID means the controller already holds the stored key,
                    // so nothing is uploaded and the connection is left alone.
                    if (!string.IsNullOrEmpty(publicKeyId) && publicKeyIdInController == publicKeyId)
                    {
                        Program.Log.DebugFormat("SSH public key does not need to be updated ({0})", publicKeyIdInController);
                        return;
                    }
                    Program.Log.DebugFormat("SSH public key ID in controller ({0}) is different than saved in local DB ({1})", publicKeyIdInController, publicKeyId);
                }
                #endregion
                _dataHolder.SendInfoMessage(Properties.Resources.UpdatingSshTunelSettings);

                //alow to send all data
                delayDissconnection(70, true);

                // The public key is escaped because it is spliced into the SQL text, and it is
                // written to paramValue5 of the row with id 1.
                const string update = "UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'";
                cmd.CommandText = string.Format(update, "paramValue5", MySqlHelper.EscapeString(publicKey), "id", 1);
                DbUtils.ExecuteNonQueryAndLog(cmd);
                // The method waits for code "100A" in the nas_mode row's paramValue3, passing an
                // extra argument of 20 that the other steps do not use.
                var updateResult = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "100A", "paramValue1", "nas_mode", 120000, 0, 20);
                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to apply public SSH key. Result: {0}", updateResult.ToString()));
                    // Success, and any result other than Timeout or Failure, continues into key
                    // verification.
                    default:
                        string processResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
                        if (processResult == null)
                            throw new InvalidOperationException("Failed to read data from DB [keyProcessResult]");
                        // The controller's result text must start with "OK"; otherwise the text is
                        // included in the thrown message. Only results of two or more characters
                        // are checked for that prefix.
                        if (processResult.Length >= 2 && processResult.Substring(0, 2) != "OK")
                            throw new InvalidOperationException(string.Format("Failed to update public SSH key. {0}", processResult));
                        Program.Log.Debug("SSH key was updated successfully.");


                        // The keys are saved re-encoded to Base64, and the controller's result
                        // text becomes the key ID compared on the next call.
                        Dictionary<string, object> updateParam = new Dictionary<string, object>
                        {
                            { "_ssh_private_key" , Base64.EncodeTo64(privateKey) },
                            { "_ssh_public_key" , Base64.EncodeTo64(publicKey) },
                            { "_ssh_public_key_id" , processResult }
                        };                        
                        UpdateParams(updateParam);
                        //we can allow connectio after update of ssh key
                        delayDissconnection(5, true);

                        // An existing tunnel is kept when the keys were not forced. Otherwise,
                        // connections are closed so the next connection is made over SSH with the
                        // new key.
                        if (_sshTunnel == null || forceGenerateNewKeys) // Reconnect when no tunnel was created before or new keys were forced
                            safeCloseAllConnectionsAndGenerateLinkLost(true, Properties.Resources.DisconnectToConnectWithSSH);
                        break;
                }

            }
        }

        #endregion

    }
}
