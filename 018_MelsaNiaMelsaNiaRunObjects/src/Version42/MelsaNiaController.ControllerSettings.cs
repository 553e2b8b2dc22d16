/*
 * Pushes this controller's settings into its configuration database by building MySQL UPDATE
 * statements on the shared `_dbConnection` and running each batch with
 * `DbUtils.ExecuteNonQueryAndLog`. The values come mostly from `_dataHolder.Params.Value` and go
 * to rows of `devInfoConfig` and `gc_scripts`. Most `gc_scripts` methods first read the
 * controller's current values and return early when nothing would change. After writing, they call
 * `updateFieldAndWaitUntilChanged` and throw `InvalidOperationException` on Timeout or Failure.
 * Values that must persist locally go through `UpdateParams`, and several methods end by closing
 * connections through `safeCloseAllConnectionsAndGenerateLinkLost`.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Threading;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    /// <summary>
    /// Controller instence. Implements IVersionSpecific.
    /// </summary>
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Sends basic settings.
        /// </summary>
        private void sendBasicControllerSettings()
        {
            // Each key is a `devInfoConfig` paramName and goes into the WHERE clause. Each value
            // is a parameter name passed to `GetParam`, whose result becomes `paramValue`. Entries
            // such as "accessVariant" → "0" are also looked up through `GetParam`, so the written
            // value is whatever `GetParam` returns for that name, not the literal. "osdpKey1" and
            // "osdpKey2" both read "_osdp_key", so those two rows get the same value.
            Dictionary<string, string> extOptNameToParamNameMap = new Dictionary<string, string>
            {
                {"rdrsBitsConf1", "_rdrsBitsConf1"},
                {"rdrsNumStartBitConf1","_rdrsNumStartBitConf1"},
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
                {"outputStateAfterRestart", "0"},
                {"pinLenght", "_pinLenght"},
                {"pinDuress", "_pinDuress"}
            };

            // Every statement is appended to one `CommandText` and the whole batch is run with a
            // single call at the end.
            using (var cmd = _dbConnection.CreateCommand())
            {
                // `{0}` is the value and `{1}` the paramName. The trailing ";\r\n" lets the
                // formatted statements be concatenated into one multi-statement batch.
                const string query = "UPDATE devInfoConfig SET paramValue = '{0}' WHERE paramName = '{1}';\r\n";

                // Starting from an empty text makes the loop's concatenation produce exactly one
                // statement per map entry.
                cmd.CommandText = string.Empty;
                foreach (var kvp in extOptNameToParamNameMap)
                {
                    // Parameter values are escaped with `MySqlHelper.EscapeString` before being
                    // placed inside quotes. The paramNames are constants from the map and are
                    // inserted unescaped.
                    cmd.CommandText = cmd.CommandText + string.Format(query,
                        MySqlHelper.EscapeString(_dataHolder.Params.Value.GetParam(kvp.Value)), kvp.Key);
                }

                // `GetParamAsInt32` returns an int, so this is integer division: "_osdp_timeout"
                // 250 gives 25, and 259 also gives 25.
                cmd.CommandText = cmd.CommandText + string.Format(query, _dataHolder.Params.Value.GetParamAsInt32("_osdp_timeout") / 10, "osdpTimeout");
                
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
        }

        /// <summary>
        /// Sends bit masks for device controllers using RS485 protocol.
        /// </summary>
        private void sendRS485PortsMasksSettings()
        {
            // Fills the `ext_P*_DevType` and `ext_P*_DevAdrMask` rows, then asks the controller to
            // apply its configuration. The layout written depends on whether `GetPicVersion`
            // reports the new board ("2") or another one.
            using (var cmd = _dbConnection.CreateCommand())
            {
                const string query = "UPDATE devInfoConfig SET paramValue = '{0}' WHERE paramName = '{1}';\r\n";

                // Read once and used by both board branches.
                bool useOsdp = _dataHolder.Params.Value.GetParamAsBool("_use_osdp");

                IEnumerable<BaseChild> allIoxWindas = findAllIoxWindas();

                // `controllerType` starts at 0, becomes 1 when any IoxWinda exists, can be reset
                // or raised by the branches below, and always ends up in the P4 type row.
                // `readerMask` collects IoxWinda bits and, on the new board only, reader bits.
                // `oldReaderMask` is filled only on the old board.
                int controllerType = 0;
                int readerMask = 0;
                IEnumerable<BaseChild> readersForMask = findAllReaders();
                int oldReaderMask = 0;

                // A device numbered n is mapped to bit index n−1, so number 1 uses bit 0. Devices
                // with a null `Number` contribute no bit.
                if (allIoxWindas.Any())
                {
                    controllerType = 1;
                    foreach (var iw in allIoxWindas)
                    {
                        if (iw.Number != null)
                            readerMask = BitUtils.SetBit(readerMask, iw.Number.Value - 1, true);
                    }
                }

                cmd.CommandText = string.Empty;
                // Only the exact string "2" selects the new-board layout; any other value,
                // including null, takes the old-board path.
                if (GetPicVersion() == "2")
                {
                    // Новая плата
                    foreach (Reader reader in readersForMask)
                    {
                        // Only readers that are active ("_active" > 0) and have "_use_4rs" set
                        // join the mask. Each such reader also resets `controllerType` to 0,
                        // overriding the 1 set for IoxWindas.
                        if (reader.Number != null
                            && reader.Parameters.GetParamAsInt32("_active") > 0 && reader.Parameters.GetParamAsBool("_use_4rs"))
                        {
                            readerMask |= BitUtils.SetBit(readerMask, reader.Number.Value - 1, true);
                            controllerType = 0;
                        }
                    }

                    // OSDP is checked after the reader loop, so when it is on the type is 2
                    // whatever the readers set.
                    if (useOsdp)
                    {
                        controllerType = 2;
                    }

                    // All P1–P3 type and mask rows are zeroed first, and the next two statements
                    // then overwrite P1. The order inside the batch matters: reversing it would
                    // leave P1 at zero.
                    cmd.CommandText = cmd.CommandText + string.Format("UPDATE devInfoConfig SET paramValue = '0' WHERE paramName IN " + "('{0}','{1}','{2}','{3}','{4}','{5}');\r\n", "ext_P1_DevType", "ext_P1_DevAdrMask", "ext_P2_DevType", "ext_P2_DevAdrMask", "ext_P3_DevType", "ext_P3_DevAdrMask");
                    cmd.CommandText = cmd.CommandText + string.Format(query, controllerType, "ext_P1_DevType");
                    cmd.CommandText = cmd.CommandText + string.Format(query, readerMask, "ext_P1_DevAdrMask");
                }
                else
                {
                    // Старая плата
                    for (int portNum = 1; portNum <= 3; portNum++)
                    {
                        // A port is marked as type 2 only when OSDP is enabled globally and its
                        // own "_osdp_portN" flag is set; otherwise its type row gets 0. The
                        // variable is reused afterwards for the row name.
                        var ossdName = string.Format("_osdp_port{0}", portNum);
                        var oldControllerType = 0;
                        if (useOsdp
                            && _dataHolder.Params.Value.GetParamAsBool(ossdName))
                        {
                            oldControllerType = 2;
                        }

                        ossdName = string.Format("ext_P{0}_DevType", portNum);
                        cmd.CommandText = cmd.CommandText + string.Format(query, oldControllerType, ossdName);
                    }

                    // On the old board every active reader with a number counts, without the
                    // "_use_4rs" check. These bits go into `oldReaderMask`, so `readerMask` keeps
                    // only IoxWinda bits for P4.
                    foreach (Reader reader in readersForMask)
                    {
                        if (reader.Number != null
                            && reader.Parameters.GetParamAsInt32("_active") > 0)
                        {
                            oldReaderMask = BitUtils.SetBit(oldReaderMask, reader.Number.Value - 1, true);
                        }
                    }

                    // Each port receives a 4-bit slice: port 1 gets bits 0–3, port 2 bits 4–7 and
                    // port 3 bits 8–11. For example, `oldReaderMask` 0x125 writes 5, 2 and 1.
                    // Readers numbered above 12 fall outside every slice.
                    for (int portNum = 1; portNum <= 3; portNum++)
                    {
                        var bitMasl = string.Format("ext_P{0}_DevAdrMask", portNum);
                        cmd.CommandText = cmd.CommandText + string.Format(query, (oldReaderMask >> ((portNum - 1) * 4)) & 0xF, bitMasl);
                    }
                    

                    // The first reader with "_pinOnOtherReader" equal to `Wiegand34` sets the P4
                    // type to the `OldWiegand04` value and ends the search. This only affects the
                    // P4 rows written below.
                    foreach (Reader reader in readersForMask)
                    {
                        if (reader.Number != null
                            && reader.Parameters.GetParamAsInt32("_pinOnOtherReader") == (int)KeyEmulatingMode.Wiegand34)
                        {
                            controllerType = (int)KeyEmulatingMode.OldWiegand04;
                            break;
                        }
                    }
                }
                
                // P4 is written in both branches, using whatever `controllerType` and `readerMask`
                // the chosen branch left.
                cmd.CommandText = cmd.CommandText + string.Format(query, controllerType, "ext_P4_DevType");
                cmd.CommandText = cmd.CommandText + string.Format(query, readerMask, "ext_P4_DevAdrMask");

                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Runs only after the batch has executed. If applying fails, the exception leaves
                // this method with the new rows already stored.
                applyControllerSettings();
            }
        }

        /// <summary>
        /// Sends command that tells controller to apply all new settings.
        /// </summary>
        private void applyControllerSettings()
        {
            // Timeout and Failure throw. Success only logs, and any other result value passes
            // through without action.
            UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, reactTag: 202);
            switch (result)
            {
                case UpdateAndWaitResult.Timeout:
                case UpdateAndWaitResult.Failure:
                    throw new InvalidOperationException("Failed to update configuration of controller. Result: " + result);
                case UpdateAndWaitResult.Success:
                    Program.Log.Debug("Settings of controller was applied");
                    break;
            }
        }

        /// <summary>
        /// Sends control settings of remote support connection using ssh.
        /// </summary>
        private void sendRemoteSupportSettings()
        {
            // `enable` is fixed to false and the host string to empty, so this method can only
            // write the disabled state.
            using (var cmd = _dbConnection.CreateCommand())
            {
                bool enable = false;
                string hostUrlWPort = string.Empty;
                
                // A null read is logged as a warning and the method returns without throwing. The
                // cloud-redirect and debug methods throw in the same situation.
                string resultObject = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "nasweb");
                if (resultObject == null)
                {
                    Program.Log.Warn("Failed to read data from DB [useRemoteSupportInController]");
                    return;
                }

                string resultObject2 = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nasweb");
                if (resultObject2 == null)
                {
                    Program.Log.Warn("Failed to read data from DB [useRemoteSupportInControllerStatus]");
                    return;
                }

                // The write is skipped only when `paramValue2` is exactly "0" and `paramValue5`
                // exactly "[]". Any other combination rewrites the disabled state.
                if (resultObject == "0" && resultObject2 == "[]")
                {
                    // Skip not changed remote support
                    return;
                }
                
                const string format = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";

                // Sets `paramValue2` to 0 and clears `paramValue3` on the "nasweb" row.
                cmd.CommandText = string.Format(format, enable ? 1 : 0, hostUrlWPort, "nasweb");
                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Waits on `paramValue3` of the "nas_mode" row with value 105 and a limit of 30 ×
                // `APPLY_TIMEOUT`. The other `gc_scripts` methods in this class use the same row
                // with 103, 102, 100 and "100A".
                UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 105,
                    "paramValue1", "nas_mode", APPLY_TIMEOUT * 30, reactTag: 0);
                switch (result)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException("Failed to update remote support settings. Result: " + result);
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Remote support settings was updated (disabled)");
                        break;
                }
            }
        }

        /// <summary>
        /// Sends control settings of cloud redirect connection using ssh.
        /// </summary>
        private void sendCloudRedirectSettings()
        {
            // Mirrors the remote-support method for the "redirect" row, with two differences:
            // failed reads throw instead of only warning, and the wait value is 103.
            using (var cmd = _dbConnection.CreateCommand())
            {
                bool enable = false;

                string resultObject = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "redirect");
                if (resultObject == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useRedirectInController]");
                }
                
                string resultObject2 = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "redirect");
                if (resultObject2 == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useRedirectInControllerStatus]");
                }

                // Same skip rule as remote support: "0" in `paramValue2` together with "[]" in
                // `paramValue5` means no write.
                if (resultObject == "0" && resultObject2 == "[]")
                {
                    // Skip not changed cloud redirect
                    return;
                }

                const string format = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";

                // The written `paramValue3` is always empty and `paramValue2` always 0, because
                // `enable` never changes.
                cmd.CommandText = string.Format(format, enable ? 1 : 0, string.Empty, "redirect");
                DbUtils.ExecuteNonQueryAndLog(cmd);

                UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 103,
                    "paramValue1", "nas_mode", APPLY_TIMEOUT * 30, reactTag: 0);
                switch (result)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException("Failed to update cloud redirect settings. Result: " + result);
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Cloud redirect settings was updated (disabled)");
                        break;
                }
            }
        }

        /// <summary>
        /// Sends debug settings.
        /// </summary>
        private void sendDebugSettings()
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                // The second argument 1 is passed as the fallback level to
                // `TryGetPositiveIntegerParam`.
                int debugLevel = _dataHolder.TryGetPositiveIntegerParam("_debug_level", 1);
                string coredumpOn = string.Empty;

                // A level of one million or more also requests core dumps. For example, 1000003
                // becomes level 3 with "COREDUMP", while 3 stays level 3 with an empty flag. Only
                // one million is subtracted, so 2000005 becomes 1000005.
                if (debugLevel >= 1000000)
                {
                    debugLevel -= 1000000;
                    coredumpOn = "COREDUMP";
                }

                // The "debug" row's `paramValue2` holds the level as text and `paramValue3` the
                // coredump flag. Both are compared below with the computed values.
                string resultObject = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "debug");
                if (resultObject == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useDebugInController]");
                }
                
                string resultObject2 = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue3", "paramValue1", "debug");
                if (resultObject == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useCoredumpInController]");
                }

                // When both match, the method returns before sending the info message and before
                // any disconnection.
                if (resultObject == debugLevel.ToString() && resultObject2 == coredumpOn)
                {
                    Program.Log.DebugFormat("Debug is already level: {0}. Does not need to be updated.", resultObject);
                    return;
                }

                // The info message is sent only when an update will actually be written.
                _dataHolder.SendInfoMessage(Resources.UpdatingDebugLevel);
                const string format = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";

                // The level is written as a plain integer and the flag is either "COREDUMP" or
                // empty.
                cmd.CommandText = string.Format(format, debugLevel, coredumpOn, "debug");
                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Waits for 102 on `paramValue3` of the "nas_mode" row, with a limit of 30 ×
                // `APPLY_TIMEOUT`.
                UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 102, "paramValue1", "nas_mode", APPLY_TIMEOUT * 30, reactTag: 0);
                switch (result)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException("Failed to update debug level. Result: " + result);
                    case UpdateAndWaitResult.Success:
                        Program.Log.DebugFormat("Debug level was updated to {0}", debugLevel);
                        break;
                }

                // After a successful update, `paramValue4` of the "debug" row is read. Only the
                // exact text "Please reboot" triggers the restart react.
                string varValue = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "debug");
                if (varValue == "Please reboot")
                {
                    Program.Log.InfoFormat("Reboot is needed after debug level changed to {0}", debugLevel);
                    
                    // React for RESTART_FULL here skipping condition that link is ok now
                    string tag = string.Format("{0}<1>", "__dont_skip_react_if_link_lost");
                    // The react is addressed with this object's `SourceType` and `SourceId`, and
                    // carries the tag built above as its last argument.
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "RESTART_FULL", tag));
                }

                // Reached after every successful level change, whether or not a reboot was
                // requested.
                safeCloseAllConnectionsAndGenerateLinkLost(false, Resources.DisconnectToChangeDebugLevel);
            }
        }

        /// <summary>
        /// Sends firewall settings.
        /// </summary>
        private void sendFirewallSettings()
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                // "_use_ssh" decides below whether the MySQL and web rows are limited to
                // 127.0.0.1.
                bool useFirewall = _dataHolder.Params.Value.GetParamAsBool("_use_firewall");
                bool enableSSH = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");

                // With the firewall off, `unprotectTime` is 0. With it on, a stored
                // "_unprotect_time" below `DEACTIVATE_DEBUG_MODE_AFTER` is raised to that
                // constant, and larger values pass through unchanged.
                int unprotectTime = useFirewall
                    ? _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < DEACTIVATE_DEBUG_MODE_AFTER
                    ? DEACTIVATE_DEBUG_MODE_AFTER /* Min 30 min */
                    : _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time")
                    : 0;

                // The allowed list starts from the addresses returned by
                // `GetAllUsefullIpAdresses`, and extra addresses from "_additional_ip" are
                // appended to it.
                List<IPAddress> allowedIpAdresses = GetAllUsefullIpAdresses();
                List<IPAddress> additionalIpAddresses = new List<IPAddress>();

                // `additionalIpAddressesReal` keeps every accepted address from the parameter and
                // is later written back to "_additional_ip". `additionalIpAddresses` keeps only
                // those not already in the server list.
                List<IPAddress> additionalIpAddressesReal = new List<IPAddress>();

                // Add additional IP adreses from params (_additional_ip)
                if (!string.IsNullOrEmpty(_dataHolder.Params.Value.GetParam("_additional_ip")))
                {
                    foreach (var ip in _dataHolder.Params.Value.GetParam("_additional_ip")
                        .Split(",; ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        IPAddress ipAdress;
                        if (IPAddress.TryParse(ip, out ipAdress))
                        {
                            if (ipAdress.ToString() != "0.0.0.0")
                            {
                                additionalIpAddressesReal.Add(ipAdress);
                                if (!allowedIpAdresses.Contains(ipAdress))
                                {
                                    additionalIpAddresses.Add(ipAdress);
                                }
                            }
                        }
                    }
                }

                if (additionalIpAddresses.Count > 0)
                {
                    allowedIpAdresses.AddRange(additionalIpAddresses);
                }

                string allowedIpAdressesStr = useFirewall
                    ? string.Join(",", allowedIpAdresses.Select(ipAddr => ipAddr.ToString()))
                    : "0.0.0.0";

                // The "nas_mode" row's `paramValue2` is compared with `unprotectTime`, and the
                // "ssh_hosts" row's `paramValue2` with the joined allowed list.
                string dbAllowedIpAdressesStr = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "nas_mode");
                if (dbAllowedIpAdressesStr == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [unprotectTimeInController]");
                }
                
                string controllerIpAdressesStr = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "ssh_hosts");
                if (controllerIpAdressesStr == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [ipAddressesInController]");
                }

                if (useFirewall && allowedIpAdressesStr.Length > 512)
                {
                    Program.Log.ErrorFormat("Cannot enable firewall: server has to many IP addresses. String with all joined IP addresses is longer than 512 characters ({0}): {1}", 
                        allowedIpAdressesStr.Length, allowedIpAdressesStr);
                    _dataHolder.SendMessage("ERROR", Resources.ToManyIpAddresses);
                    useFirewall = false;
                    allowedIpAdressesStr = "0.0.0.0";
                }

                string dbAllowedIpAddressesMysqlStr = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "mysql_hosts");
                if (dbAllowedIpAddressesMysqlStr == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [ipAddressesMysqlInController]");
                }
                
                bool applyMysql = (enableSSH && dbAllowedIpAddressesMysqlStr != "127.0.0.1") || (!enableSSH && dbAllowedIpAddressesMysqlStr == "127.0.0.1");

                // Nothing is written when the unprotect time, the SSH host list and the MySQL host
                // state all already match.
                if (dbAllowedIpAdressesStr == unprotectTime.ToString()
                    && controllerIpAdressesStr == allowedIpAdressesStr
                    && !applyMysql)
                {
                    // Skip not changed firewall settings
                    Program.Log.Debug("Firewall settings does not need to be updated.");
                    return;
                }

                _dataHolder.SendInfoMessage(Resources.UpdatingFirewallSettings);
                // `delayDissconnection` is called with 200 before the writes and with 5 at the end
                // of a successful update.
                delayDissconnection(200, true);

                const string format = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";

                cmd.CommandText = string.Format(format, allowedIpAdressesStr, "22", "ssh_hosts");
                cmd.CommandText += string.Format(format, enableSSH ? "127.0.0.1" : allowedIpAdressesStr, "3306", "mysql_hosts");
                cmd.CommandText += string.Format(format, enableSSH ? "127.0.0.1" : allowedIpAdressesStr, "80,443", "www_clients");
                cmd.CommandText += string.Format(format, allowedIpAdressesStr, "7000", "tcp_hosts");
                cmd.CommandText += string.Format(format, allowedIpAdressesStr, "20,21,49152:65534", "ftp_hosts");
                // This statement has no trailing separator because it is the last one in the
                // batch. It stores the unprotect time, or 0 when the firewall is off, in
                // `paramValue2` of the row with id 1.
                cmd.CommandText += string.Format("UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'",
                    "paramValue2", useFirewall ? unprotectTime : 0, "id", 1);
                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Waits for 100 on "nas_mode" with a limit of 40 × `APPLY_TIMEOUT`, longer than
                // the 30 × used for debug and remote settings.
                UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 100,
                    "paramValue1", "nas_mode", APPLY_TIMEOUT * 40, reactTag: 0);
                switch (result)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException("Failed to update firewall settings. Result: " + result);
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Firewall settings was updated");
                        break;
                }

                string dbAdditionalIpAdressesStr = string.Join(",", additionalIpAddressesReal.Select(ipAddr => ipAddr.ToString()));
                if (allowedIpAdressesStr != _dataHolder.Params.Value.GetParam("_allowed_ips")
                    || dbAdditionalIpAdressesStr != _dataHolder.Params.Value.GetParam("_additional_ip"))
                {
                    Dictionary<string, dynamic> newUpdateParams = new Dictionary<string, dynamic>
                        {
                            {"_additional_ip", dbAdditionalIpAdressesStr},
                            {"_allowed_ips", allowedIpAdressesStr}
                        };

                    // When the stored unprotect time is below the minimum, the parameter is raised
                    // to it as well, matching the value sent to the controller when the firewall
                    // is on.
                    if (_dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < DEACTIVATE_DEBUG_MODE_AFTER)
                    {
                        // Debug mode is deactivated after 30 min from now
                        newUpdateParams.Add("_unprotect_time", DEACTIVATE_DEBUG_MODE_AFTER);
                    }

                    UpdateParams(newUpdateParams);
                }

                delayDissconnection(5, true);
            }
        }

        /// <summary>
        /// Sends ssh settings needed for communication.
        /// </summary>
        private void sendSSHSettingsForCommunication()
        {
            // With SSH enabled, all work is delegated to key generation and upload. With SSH
            // disabled, the stored key parameters are cleared and an existing tunnel is dropped.
            using (var cmd = _dbConnection.CreateCommand())
            {
                if (_dataHolder.Params.Value.GetParamAsBool("_use_ssh"))
                {
                    generateAndSaveSSHKeysForCommunication();
                    return;
                }

                // The three key parameters are cleared only when at least one is non-empty. This
                // avoids sending an update event and a message on every call.
                if (_dataHolder.Params.Value.GetParam("_ssh_private_key") != string.Empty ||
                    _dataHolder.Params.Value.GetParam("_ssh_public_key") != string.Empty ||
                    _dataHolder.Params.Value.GetParam("_ssh_public_key_id") != string.Empty)
                {
                    //then clear params in reserver only if at leat one ssh param is not empty

                    _dataHolder.SendInfoMessage(Resources.UpdatingSshTunelSettings);
                    
                    var newUpdateParams = new Dictionary<string, dynamic>
                        {
                            {"_ssh_private_key", string.Empty },
                            {"_ssh_public_key", string.Empty },
                            {"_ssh_public_key_id", string.Empty }
                        };
                    UpdateParams(newUpdateParams);
                }

                // A tunnel that is still open while SSH is disabled causes a full disconnect, so
                // the next connection is made without SSH.
                if (_sshTunnel != null)
                {
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.DisconnectToConnectWithoutSSH);
                }
            }
        }

        /// <summary>
        /// Applies the values to the local data holder first, then sends an update-object event
        /// carrying the same dictionary. Every parameter write in this class goes through here, so
        /// local state and the event always carry identical values.
        /// </summary>
        private void UpdateParams(Dictionary<string, dynamic> newParams)
        {
            _dataHolder.UpdateParams(newParams);
            _eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(
                _dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, newParams));
        }

        public void DisableRightsSynchronizationAfterConnection(bool disable)
        {
            // Returns without writing or messaging when both flags already equal the requested
            // state. Otherwise both are written, even if only one differed.
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync") == disable
                && _dataHolder.Params.Value.GetParamAsBool("_disable_user_sync") == disable)
                return;

            // The flags are stored as 1 or 0 rather than as booleans.
            var newUpdateParams = new Dictionary<string, dynamic>
                {
                    {"_disable_level_sync", disable ? 1 : 0 },
                    {"_disable_user_sync", disable ? 1 : 0 }
                };
            UpdateParams(newUpdateParams);

            _dataHolder.SendInfoMessage(disable ? Resources.RightsSyncDisabled : Resources.RightsSyncEnabled);
        }

        /// <summary>
        /// Makes sure the controller holds the public key whose ID is stored in
        /// "_ssh_public_key_id", generating a new key pair when the stored data is incomplete or
        /// when `forceGenerateNewKeys` is true. Keys are kept in params Base64-encoded.
        /// </summary>
        private void generateAndSaveSSHKeysForCommunication(bool forceGenerateNewKeys = false)
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                string privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
                string publicKey = _dataHolder.Params.Value.GetParam("_ssh_public_key");
                string publicKeyIdInReserve = _dataHolder.Params.Value.GetParam("_ssh_public_key_id");

                // Stored keys are decoded only when `Base64.IsBase64` accepts them; otherwise the
                // text is used as it is. Both are encoded again before being saved.
                if (Base64.IsBase64(privateKey))
                {
                    privateKey = Base64.DecodeFrom64(privateKey);
                }

                if (Base64.IsBase64(publicKey))
                {
                    publicKey = Base64.DecodeFrom64(publicKey);
                }

                // Any empty stored value, or the force flag, leads to a fresh 2048-bit pair, and
                // the controller's key ID is then not checked at all.
                if (string.IsNullOrEmpty(privateKey) 
                    || string.IsNullOrEmpty(publicKey)
                    || string.IsNullOrEmpty(publicKeyIdInReserve)
                    || forceGenerateNewKeys)
                {
                    // If one ore all database fields is empty then generate new keys
                    // Or if new keys enforced
                    var sshKeyGenerator = new SshKeyGenerator(2048);
                    privateKey = sshKeyGenerator.ToPrivateKey();
                    publicKey = sshKeyGenerator.ToRfcPublicKey();
                }
                else
                {
                    // If all needed fields are in database then we should check cotroller content firstly
                    string publicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
                    if (publicKeyIdInController == null)
                    {
                        throw new InvalidOperationException("Failed to read data from DB [sshPublicKeyIdInController]");
                    }

                    if (!string.IsNullOrEmpty(publicKeyIdInReserve) && publicKeyIdInController == publicKeyIdInReserve)
                    {
                        //all is well - return
                        Program.Log.DebugFormat("SSH public key does not need to be updated ({0})", publicKeyIdInController);
                        return;
                    }

                    Program.Log.DebugFormat("SSH public key ID in controller ({0}) is different than saved in local DB ({1})", publicKeyIdInController, publicKeyIdInReserve);
                }

                // From here on the public key is always sent, whether it is new or a stored key
                // the controller no longer matches.
                _dataHolder.SendInfoMessage(Resources.UpdatingSshTunelSettings);
                delayDissconnection(70, true);
                const string format = "UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'";

                // Only the escaped public key is written, into `paramValue5` of the row with id 1.
                // The private key stays in the params.
                cmd.CommandText = string.Format(format, "paramValue5", MySqlHelper.EscapeString(publicKey), "id", 1);
                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Waits for "100A" with a limit of 40 × `APPLY_TIMEOUT`, passing 20 as
                // `maxResultLenght`.
                UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "100A", 
                    "paramValue1", "nas_mode", APPLY_TIMEOUT * 40, reactTag: 0, maxResultLenght: 20);
                switch (result)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException("Failed to apply public SSH key. Result: " + result);
                    // Everything other than Timeout and Failure, including Success, is treated as
                    // accepted.
                    default:
                        // Controller accepted public key and processed it
                        string keyProcessResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
                        if (keyProcessResult == null)
                        {
                            throw new InvalidOperationException("Failed to read data from DB [keyProcessResult]");
                        }
                        
                        if (keyProcessResult.Length >= 2 && keyProcessResult.Substring(0, 2) != "OK")
                        {
                            //key processing failed: paramValue5 contains error message (== "Failed to save key / failed to save log" or something like that)
                            throw new InvalidOperationException("Failed to update public SSH key. " + keyProcessResult);
                        }
                        else
                        {
                            // key processing OK. Save the keys to Reserve DB (if key had been regenerated in Controller).
                            Program.Log.Debug("SSH key was updated successfully.");
                            
                            
                            // The whole answer string is saved as the key ID, so a later call
                            // compares the controller's `paramValue5` against exactly this text.
                            var newUpdateParams = new Dictionary<string, dynamic>
                            {
                                {"_ssh_private_key", Base64.EncodeTo64(privateKey)},
                                {"_ssh_public_key", Base64.EncodeTo64(publicKey)},
                                {"_ssh_public_key_id", keyProcessResult}
                            };
                            UpdateParams(newUpdateParams);
                                    
                            // Dissconnect after a while, because it's needed to restart ssh tunnel with new key
                            delayDissconnection(5, true);

                            //must restart tunnel only if keys are regenerated (new)
                            if (_sshTunnel == null || forceGenerateNewKeys)
                            {
                                // With a tunnel already open and no forced regeneration, only the
                                // delayed disconnection above is applied.
                                safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.DisconnectToConnectWithSSH);
                            }
                        }
                        break;
                }
            }
        }
    }
}
