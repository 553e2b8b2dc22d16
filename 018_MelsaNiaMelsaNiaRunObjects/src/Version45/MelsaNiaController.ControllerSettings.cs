/*
 * Pushes this server's controller configuration into the controller's own MySQL tables and waits
 * for the controller to acknowledge each group of settings. sendControllerCfg runs every step in a
 * fixed order. Values come from the parameters in _dataHolder. Each gc_scripts step reads the
 * controller's current row first and skips the write when nothing would change. After a write,
 * most steps poll a nas_mode field through updateFieldAndWaitUntilChanged and throw
 * InvalidOperationException on Failure or Timeout. Steps that change firewall, SSH or debug state
 * may store new parameters through UpdateParams, and some deliberately drop the connection so the
 * next session reconnects under the new settings.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MySql.Data.Types;
using Newtonsoft.Json;
using JaldeRen;
using Renci.SshNet.Common;
using ExtendedDbDataAdapter;
using System.Threading;
using System.Security.Cryptography;
using MelsaNia.MelsaNiaRun.Dependency;
using DrarerexWriteMethodWrapper;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Objects.Version211;
using MelsaNia.MelsaNiaRun.Objects.Version211.SQLite_Queries;
using MySql.Data;
using XmlFileSettings;
using MessageSendersWrapper;

namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region private functions

        /// <summary>
        /// Sends all three deletes as one batch: filter-file links first, then filters, then files.
        /// When removeAdoptFile is false the last statement becomes "delete from jsFiles where name
        /// not like 'adopt.sh';", so that one file row survives while every filter row is still
        /// removed.
        /// </summary>
        private void removeAllScriptsFromController(bool removeAdoptFile)
        {
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                command.CommandText = string.Format("delete from {0};", "jsFilterFiles");
                command.CommandText += string.Format("delete from {0};", "jsFilters");
                command.CommandText += string.Format("delete from {0}{1};", "jsFiles", removeAdoptFile ? string.Empty : " where name not like 'adopt.sh'");
                command.ExecuteNonQueryAndLog();
            }
        }

        /// <summary>
        /// Order matters. Basic settings are written before the RS485 step, because only the RS485
        /// step calls applyControllerSettings. Remote support and redirect are disabled before the
        /// firewall rewrites the host lists. The SSH communication step can close the link itself,
        /// so the debug step runs only while Connected is still true. That step may also close the
        /// link, which is why it comes last.
        /// </summary>
        private void sendControllerCfg()
        {
            delayDissconnection(0, true);
            sendBasicControllerSettings();
            sendRS485PortsMasksSettings();
            sendRemoteSupportSettings();
            sendCloudRedirectSettings();
            sendSSHKeysForCommands(false);
            sendFirewallSettings();//do it at last to not break SSH tunnel (controller will remove this IP from allowed)
            sendSSHSettingsForCommunication();
            if (Connected)
            {                                        
                sendDebugSettings();//do it at last to restart controller after set the new debug level
            }
        }

        #region TCP methods

        /// <summary>
        /// Builds one batch of UPDATEs for devInfoConfig, keyed by the controller's parameter name.
        /// A mapped value starting with "_" is looked up by that name in the object's parameters.
        /// Any other value, including an empty string, is written literally. So tcpIpAdr1 and
        /// tcpPort1 are cleared, accessVariant is forced to "0", and maxLogsInStemLogsTable to
        /// "20000". osdpKey1 and osdpKey2 both receive the same _osdp_key value. Nothing here
        /// triggers the controller to apply the values.
        /// </summary>
        private void sendBasicControllerSettings()
        {
            // osdpTimeout = _osdp_timeout (in 10 milliseconds)
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                var paramToDbMap = new Dictionary<string, string>(){
                    { "rdrsBitsConf1", "_rdrsBitsConf1" },
                    { "rdrsNumStartBitConf1", "_rdrsNumStartBitConf1" },
                    { "rdrsNumLenBitConf1", "_rdrsNumLenBitConf1" },
                    { "rdrsPrxStartBitConf1", "_rdrsPrxStartBitConf1" },
                    { "rdrsPrxLenBitConf1", "_rdrsPrxLenBitConf1" },
                    { "rdrsBitsConf2", "_rdrsBitsConf2" },
                    { "rdrsNumStartBitConf2", "_rdrsNumStartBitConf2" },
                    { "rdrsNumLenBitConf2", "_rdrsNumLenBitConf2" },
                    { "rdrsPrxStartBitConf2", "_rdrsPrxStartBitConf2" },
                    { "rdrsPrxLenBitConf2", "_rdrsPrxLenBitConf2" },
                    { "rdrsBitsConf3", "_rdrsBitsConf3" },
                    { "rdrsNumStartBitConf3", "_rdrsNumStartBitConf3" },
                    { "rdrsNumLenBitConf3", "_rdrsNumLenBitConf3" },
                    { "rdrsPrxStartBitConf3", "_rdrsPrxStartBitConf3" },
                    { "rdrsPrxLenBitConf3", "_rdrsPrxLenBitConf3" },
                    { "rdrsBitsConf4", "_rdrsBitsConf4" },
                    { "rdrsNumStartBitConf4", "_rdrsNumStartBitConf4" },
                    { "rdrsNumLenBitConf4", "_rdrsNumLenBitConf4" },
                    { "rdrsPrxStartBitConf4", "_rdrsPrxStartBitConf4" },
                    { "rdrsPrxLenBitConf4", "_rdrsPrxLenBitConf4" },
                    { "rdrsBitsConf5", "_rdrsBitsConf5" },
                    { "rdrsNumStartBitConf5", "_rdrsNumStartBitConf5" },
                    { "rdrsNumLenBitConf5", "_rdrsNumLenBitConf5" },
                    { "rdrsPrxStartBitConf5", "_rdrsPrxStartBitConf5" },
                    { "rdrsPrxLenBitConf5", "_rdrsPrxLenBitConf5" },

                    { "devAlarmOnNoServerCommTime", "_devAlarmOnNoServerCommTime" },
                    { "devAlarmOnNoServerCommRel", "_devAlarmOnNoServerCommRel" },
                    { "devAlarmOnSpecialInputRelayNum", "_devAlarmOnSpecialInputRelayNum" },
                    { "devAlarmOnSpecialInputRelayTime", "_devAlarmOnSpecialInputRelayTime" },
                    { "osdpBaudrate", "_osdb_baudrate" },
                    { "osdpKey1", "_osdp_key" },
                    { "osdpKey2", "_osdp_key" },

                    { "tcpIpAdr1", string.Empty },
                    { "tcpPort1", string.Empty },
                    { "accessVariant", "0" },
                    { "maxLogsInStemLogsTable", "20000" },
                    { "outputStateAfterRestart", "0"},
                    {"pinLenght", "_pinLenght"},
                    {"pinDuress", "_pinDuress"}
                };
                // Each row is addressed by paramName. Every looked-up or literal value passes
                // through MySqlHelper.EscapeString before it is placed inside the quotes.
                string tempCommand = "UPDATE devInfoConfig SET paramValue = '{0}' WHERE paramName = '{1}';\r\n";

                command.CommandText = "";
                // All statements go into a single CommandText, so one ExecuteNonQueryAndLog call
                // sends the whole batch.
                foreach (var param in paramToDbMap)
                    command.CommandText += string.Format(tempCommand, MySqlHelper.EscapeString(param.Value.StartsWith("_") ? _dataHolder.Params.Value.GetParam(param.Value) : param.Value), param.Key);

                // Integer division truncates: _osdp_timeout 250 gives osdpTimeout 25, and 259 also
                // gives 25. This value is an int, so it is not escaped.
                command.CommandText += string.Format(tempCommand, (_dataHolder.Params.Value.GetParamAsInt32("_osdp_timeout") / 10), "osdpTimeout");
                command.ExecuteNonQueryAndLog();
            }
        }

        /// <summary>
        /// Works out reader type and address mask for RS485 ports P1 to P4 and writes them into
        /// devInfoConfig. It then calls applyControllerSettings, which throws if the controller
        /// does not confirm. The "2" PIC version puts every reader on P1. Any other version spreads
        /// readers over P1 to P3 in groups of four. In both branches P4 is written from
        /// extPi2DevType and extPiDevAdrMask.
        /// </summary>
        private void sendRS485PortsMasksSettings()
        {
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                string tempCommand = "UPDATE devInfoConfig SET paramValue = '{0}' WHERE paramName = '{1}';\r\n";
                bool useOSDP = _dataHolder.Params.Value.GetParamAsBool("_use_osdp");

                /*Sets the type of reader connected on each RS485 port, where 0 - type Bolid, 1 - active reader, 2 – OSDP reader, 3 pin code reader 
                 * ext_Pi_DevType
                 * Reader addresses mask connected to RS485 port i.In the active reader mode, the address should include only 2 bits for coding and transmitting pin code.
                 * ext_Pi_DevAdrMask 
                 */
                var iox_windas = findAllIoxWindas();

                //Calculate IOX/Windas devAdrMask
                int extPi2DevType = 0;
                int extPiDevAdrMask = 0; //маска адресов модулей виганда и (или) ионит-01х на одном порту
                var readers = findAllReaders();
                int extPiDevAdrMask2 = 0;
                // Bit n-1 of the mask is set for item number n, and items without a Number are
                // skipped. For example, numbers 1 and 3 set bits 0 and 2, giving mask 5. With any
                // item found, P4 type starts at 1.
                if (iox_windas.Any())
                {
                    extPi2DevType = 1; //if found win21 we must set type as 1 (on item reader page showcase item must be disabled similarly with bolid type)
                    foreach (var win in iox_windas.Where(w => w.Number.HasValue))
                    {
                        extPiDevAdrMask = BitUtils.SetBit(extPiDevAdrMask, win.Number.Value - 1, true);
                    }
                }

                //get Readers type from reader params
                //Calculate devAdrMask for readers
                command.CommandText = string.Empty;
                // GetPicVersion is compared as a string, so only exactly "2" selects this branch.
                if (GetPicVersion() == "2")
                {
                    //For multiconfigurator 2
                    foreach (Reader reader in readers)
                    {
                        // A reader counts here only if it has a Number, _active is above 0, and
                        // _use_4rs is set. Its bit is added to the same mask as the items above,
                        // and the type drops back to 0. So in this branch readers and those items
                        // share one mask.
                        if (reader.Number.HasValue && reader.Parameters.GetParamAsInt32("_active") > 0 && reader.Parameters.GetParamAsBool("_use_4rs"))
                        {
                            extPiDevAdrMask |= BitUtils.SetBit(extPiDevAdrMask, reader.Number.Value - 1, true);
                            extPi2DevType = 0;
                        }
                    }
                    //Apply extPiDevAdrMask to P1 port
                    //First of all reset all all settings related to RS485
                    command.CommandText += $"UPDATE devInfoConfig SET paramValue = '0' WHERE paramName IN {string.Format("('{0}')", string.Join("','", new[] { "ext_P1_DevType", "ext_P1_DevAdrMask", "ext_P2_DevType", "ext_P2_DevAdrMask", "ext_P3_DevType", "ext_P3_DevAdrMask" }))}" + ";\r\n";
                    // OSDP overrides whatever type was chosen above: with _use_osdp the type
                    // becomes 2 while the mask stays as computed.
                    if (useOSDP) //First of all check osdp (osdp within multi-configurator has priority over others devices)
                    { 
                        extPi2DevType = 2;
                    }
                    // In this branch P1 and, through the shared variables, P4 both receive the
                    // same type and mask, after the reset statement set all P1 to P3 fields to 0.
                    command.CommandText += string.Format(tempCommand, extPi2DevType, "ext_P1_DevType");
                    command.CommandText += string.Format(tempCommand, extPiDevAdrMask, "ext_P1_DevAdrMask");
                }
                else
                { 
                    //For multiconfigurator 1
                    for (int i = 1; i <= 3; i++)
                    {
                        // Each port i gets type 2 only when both the global _use_osdp and its own
                        // _osdp_port{i} flag are set. Otherwise it gets 0.
                        string paramName = $"_osdp_port{i}";
                        var extPiDevType = 0; //set to Bolid type
                        if (useOSDP && _dataHolder.Params.Value.GetParamAsBool(paramName)) //Check for OSDP
                        {
                            extPiDevType = 2; //set to OSDP type;
                        }
                        paramName = $"ext_P{i}_DevType";
                        command.CommandText += string.Format(tempCommand, extPiDevType, paramName);
                    }
                    // Every active reader with a Number sets bit Number-1 in a separate mask used
                    // only for P1 to P3. The _use_4rs flag is not checked here.
                    foreach (Reader reader in readers)
                    {
                        if (reader.Number.HasValue && reader.Parameters.GetParamAsInt32("_active") > 0)
                        {
                            extPiDevAdrMask2 = BitUtils.SetBit(extPiDevAdrMask2, reader.Number.Value - 1, true);
                        }
                    }
                    // Each port takes one 4-bit slice: P1 covers readers 1-4, P2 covers 5-8, and
                    // P3 covers 9-12. For example, readers 1, 3, 6, 7 and 10 give 0x265, so P1=5,
                    // P2=6 and P3=2. Readers numbered above 12 reach none of these ports.
                    for (int i = 1; i <= 3; i++)
                    {
                        string paramName = $"ext_P{i}_DevAdrMask";
                        command.CommandText += string.Format(tempCommand, (extPiDevAdrMask2 >> ((i - 1) * 4)) & 0xF, paramName);
                    }
                    // Any reader whose _pinOnOtherReader equals 13 switches the P4 type to 3,
                    // replacing the 1 set above. The P4 mask stays the item mask.
                    foreach (Reader reader in readers) {
                        if (reader.Number.HasValue && reader.Parameters.GetParamAsInt32("_pinOnOtherReader") == 13)
                        {
                            extPi2DevType = 3;
                            break;
                        }
                    }
                }

                command.CommandText += string.Format(tempCommand, extPi2DevType, "ext_P4_DevType");
                command.CommandText += string.Format(tempCommand, extPiDevAdrMask, "ext_P4_DevAdrMask");
                command.ExecuteNonQueryAndLog();
                // This is the only apply step after the devInfoConfig writes. It covers the basic
                // settings written earlier in sendControllerCfg as well as these port values.
                applyControllerSettings();
            }
        }

        /// <summary>
        /// Asks the controller to apply devInfoConfig through kdUpdateConf/extOpt and waits within
        /// TCP_DEFAULT_TIMEOUT and APPLY_TIMEOUT. Failure or Timeout throws. Success only logs, and
        /// any other result passes silently.
        /// </summary>
        private void applyControllerSettings() { 
                var result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202);
            switch (result)
            {
                case UpdateAndWaitResult.Failure:
                case UpdateAndWaitResult.Timeout:
                    throw new InvalidOperationException(string.Format("Failed to update configuration of controller. Result: {0}", result.ToString()));

                case UpdateAndWaitResult.Success:
                    Program.Log.Debug("Settings of controller was applied");
                    break;
            }
        }

        /// <summary>
        /// Reads the nasweb row's paramValue2 and paramValue5. A missing value is logged as a
        /// warning and the step is skipped, unlike the redirect and debug steps, which throw. The
        /// local flag and port are fixed at false and empty, so this step can only write "0" and an
        /// empty port.
        /// </summary>
        private void sendRemoteSupportSettings()
        {
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                bool useRemoteSupportInController = false;
                string port = string.Empty;

                string useRemoteSupportInControllerStr = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "nasweb");
                if (useRemoteSupportInControllerStr == null)
                {
                    Program.Log.Warn("Failed to read data from DB [useRemoteSupportInController]");
                    return;
                }
                string useRemoteSupportInControllerStatus = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nasweb");
                if (useRemoteSupportInControllerStatus == null)
                {
                    Program.Log.Warn("Failed to read data from DB [useRemoteSupportInControllerStatus]");
                    return;
                }

                // Writing nothing here also means no wait on the controller, so an already
                // disabled row costs no round trip.
                if (useRemoteSupportInControllerStr == "0" && useRemoteSupportInControllerStatus == "[]") //The firewall settings has not been applied yet.
                {
                    return;
                }

                string tempCommand = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                command.CommandText = string.Format(tempCommand, useRemoteSupportInController ? "1" : "0", port, "nasweb");
                command.ExecuteNonQueryAndLog();

                // Waits up to 90000 ms for the controller to report the value 105 in nas_mode's
                // paramValue3. Failure or Timeout aborts the whole configuration run by throwing.
                var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 105, "paramValue1", "nas_mode", 90000, 0); //wait for ~ 1.5 minutes
                switch (result)
                {
                    case UpdateAndWaitResult.Failure:
                    case UpdateAndWaitResult.Timeout:
                        throw new InvalidOperationException(string.Format("Failed to update remote support settings. Result: {0}", result.ToString()));

                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Remote support settings was updated (disabled)");
                        break;
                }
            }
        }

        /// <summary>
        /// Same pattern as remote support, but for the redirect row. A missing row value throws
        /// instead of returning, and the expected acknowledgement in nas_mode is 103.
        /// </summary>
        private void sendCloudRedirectSettings()            
        {         
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                bool useRedirectInController = false;

                string useRedirectInControllerStr = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "redirect");
                if (useRedirectInControllerStr == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useRedirectInController]");
                }
                string useRedirectInControllerStatus = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "redirect");
                if (useRedirectInControllerStatus == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useRedirectInControllerStatus]");
                }

                if (useRedirectInControllerStr == "0" && useRedirectInControllerStatus == "[]") //The firewall settings has not been applied yet.
                {
                    return;
                }

                string tempCommand = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                // useRedirectInController is always false here, so the row always gets "0" and an
                // empty paramValue3.
                command.CommandText = string.Format(tempCommand, useRedirectInController ? "1" : "0", string.Empty, "redirect");
                command.ExecuteNonQueryAndLog();

                var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 103, "paramValue1", "nas_mode", 90000, 0); //wait for ~ 1.5 minutes
                switch (result)
                {
                    case UpdateAndWaitResult.Failure:
                    case UpdateAndWaitResult.Timeout:
                        throw new InvalidOperationException(string.Format("Failed to update cloud redirect settings. Result: {0}", result.ToString()));

                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Cloud redirect settings was updated (disabled)");
                        break;
                }
            }
        }

        /// <summary>
        /// Brings the controller's debug level and coredump flag into line with _debug_level. When
        /// they already match, nothing is written. After a change it waits for acknowledgement 102,
        /// may queue a full restart, and always closes all connections so the next session sees the
        /// new level.
        /// </summary>
        private void sendDebugSettings()
        {
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                // Falls back to 1 when the parameter cannot be read as a positive integer.
                int debugLevel = _dataHolder.TryGetPositiveIntegerParam("_debug_level", 1);
                string debugCoredump = string.Empty;
                // Values of one million or more carry the coredump flag on top of the level:
                // 1000003 becomes level 3 with "COREDUMP", while 3 stays level 3 with an empty
                // flag.
                if (debugLevel >= 1000000)
                {
                    debugLevel -= 1000000;
                    debugCoredump = "COREDUMP";
                }
                string debugLevelInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "debug");
                if (debugLevelInController == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useDebugInController]");
                }

                string debugCoredumpInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue3", "paramValue1", "debug");
                if (debugLevelInController == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useCoredumpInController]");
                }

                // Both values are compared as strings with the controller row, so level "3" and
                // flag "" must both match for the update to be skipped.
                if (debugLevelInController == debugLevel.ToString() && debugCoredumpInController == debugCoredump) //Debug level is the same. Does not need to update.
                {
                    Program.Log.DebugFormat("Debug is already level: {0}. Does not need to be updated.", debugLevelInController);
                }
                else
                {
                    _dataHolder.SendInfoMessage(Resources.UpdatingDebugLevel);

                    string tempCommand = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                    command.CommandText = string.Format(tempCommand, debugLevel, debugCoredump, "debug");
                    command.ExecuteNonQueryAndLog();

                    var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 102, "paramValue1", "nas_mode", 90000, 0); //wait for ~ 1.5 minutes
                    switch (result)
                    {
                        case UpdateAndWaitResult.Failure:
                        case UpdateAndWaitResult.Timeout:
                            throw new InvalidOperationException(string.Format("Failed to update debug level. Result: {0}", result.ToString()));

                        case UpdateAndWaitResult.Success:
                            Program.Log.DebugFormat("Debug level was updated to {0}", debugLevel);
                            break;
                    }

                    //If controller need to be restarted to properly setup debug level reconnect to controller
                    var redirectInfo = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "debug");
                    // The controller signals in paramValue4 of the debug row that a reboot is
                    // required. The queued RESTART_FULL react carries
                    // "__dont_skip_react_if_link_lost<1>" so that it still runs after the link
                    // drop below.
                    if (redirectInfo == "Please reboot")
                    {
                        Program.Log.InfoFormat("Reboot is needed after debug level changed to {0}", debugLevel);
                        string reactText = string.Format("{0}<1>", "__dont_skip_react_if_link_lost");
                        _dataHolder.Reacts.Enqueue(new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "RESTART_FULL", reactText));
                    }
                    // This runs whenever the level was changed, reboot or not, and generates a
                    // link-lost event with the given message.
                    safeCloseAllConnectionsAndGenerateLinkLost(false, Resources.DisconnectToChangeDebugLevel);
                }
            }
        }

        /// <summary>
        /// Builds the list of allowed IPv4 addresses, writes it into the ssh, mysql, www, tcp and
        /// ftp host rows, and stores the unprotect time. It then waits up to 120000 ms for the
        /// nas_mode acknowledgement 100. The rows are rewritten only when the controller's
        /// unprotect time, ssh_hosts list, or mysql_hosts mode differ from what is wanted.
        /// </summary>
        private void sendFirewallSettings()
        {
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                bool useFirewall = _dataHolder.Params.Value.GetParamAsBool("_use_firewall");
                bool useSsh = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
                // With the firewall off the time is 0. With it on, the value is raised to at least
                // DEACTIVATE_DEBUG_MODE_AFTER, so a lower _unprotect_time is never sent as is.
                int unprotectTimeInController = useFirewall ? _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < DEACTIVATE_DEBUG_MODE_AFTER ? DEACTIVATE_DEBUG_MODE_AFTER : _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") : 0;
                List<System.Net.IPAddress> allIpAddresses = GetAllUsefullIpAdresses();
                List<System.Net.IPAddress> allIpAddressesAdded = new List<System.Net.IPAddress>();
                List<System.Net.IPAddress> allIpAddressesToSaveInApp = new List<System.Net.IPAddress>();
                
                //add ip adresses from firewall tab
                if (!string.IsNullOrEmpty(_dataHolder.Params.Value.GetParam("_additional_ip")))
                {
                    string[] ips = _dataHolder.Params.Value.GetParam("_additional_ip").Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var ipStr in ips)
                    {
                        System.Net.IPAddress ip;
                        if (System.Net.IPAddress.TryParse(ipStr, out ip) && ip.ToString() != "0.0.0.0")
                        {
                            allIpAddressesToSaveInApp.Add(ip);
                            if (!allIpAddresses.Contains(ip))
                            {
                                allIpAddressesAdded.Add(ip);
                            }
                        }
                    }
                }

                if (allIpAddressesAdded.Count > 0)
                {
                    allIpAddresses.AddRange(allIpAddressesAdded);
                }

                //Setup allowed IPv4 addresses
                string allowedIpAddresses = useFirewall ? string.Join(",", allIpAddresses.Select(ipAddr => ipAddr.ToString())) : "0.0.0.0";

                // nas_mode's paramValue2 holds the controller's current unprotect time, which is
                // compared with unprotectTimeInController below.
                string ipAddressesInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "nas_mode");
                if (ipAddressesInController == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [unprotectTimeInController]");
                }
            
                string ipAddressesSshInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "ssh_hosts");
                if (ipAddressesSshInController == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [ipAddressesInController]");
                }

                // When the joined list is longer than 512 characters, the firewall is turned off
                // for this run and an error message is sent. useFirewall then also makes the
                // stored time 0.
                if (useFirewall && allowedIpAddresses.Length > 512)//limit in size of "grep" C function
                {
                    Program.Log.ErrorFormat("Cannot enable firewall: server has to many IP addresses. String with all joined IP addresses is longer than 512 characters ({0}): {1}", allowedIpAddresses.Length, allowedIpAddresses);
                    _dataHolder.SendMessage(ControllerSimpleAnswerType.ERROR.ToString(), Resources.ToManyIpAddresses, null);
                    useFirewall = false;
                    allowedIpAddresses = "0.0.0.0";
                }

                string ipAddressesMysqlInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "mysql_hosts");
                if (ipAddressesMysqlInController == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [ipAddressesMysqlInController]");
                }

                bool ipAddressMysqlIsLocal = useSsh && ipAddressesMysqlInController != "127.0.0.1" || !useSsh && ipAddressesMysqlInController == "127.0.0.1";

                if (ipAddressesInController == unprotectTimeInController.ToString() && ipAddressesSshInController == allowedIpAddresses && !ipAddressMysqlIsLocal)
                {
                    Program.Log.Debug("Firewall settings does not need to be updated.");
                }
                else
                {
                    _dataHolder.SendInfoMessage(Resources.UpdatingFirewallSettings);
                    // Pushes back the disconnection before the controller rewrites its firewall
                    // rules and may drop this session.
                    delayDissconnection(200, true);
                    string tempCommand = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
                    command.CommandText = string.Format(tempCommand, allowedIpAddresses, "22", "ssh_hosts"); //Enable remote SSH
                    command.CommandText += string.Format(tempCommand, useSsh ? "127.0.0.1" : allowedIpAddresses, "3306", "mysql_hosts"); //Enable remote mysql
                    command.CommandText += string.Format(tempCommand, useSsh ? "127.0.0.1" : allowedIpAddresses, "80,443", "www_clients"); //Enable remote http and https
                    command.CommandText += string.Format(tempCommand, allowedIpAddresses, "7000", "tcp_hosts"); //Enable TCP connection
                    command.CommandText += string.Format(tempCommand, allowedIpAddresses, useSsh ? "22" : "20,21,49152:65534", "ftp_hosts"); //Enable remote FTP
                    // This statement has no trailing semicolon, but it is the last one in the
                    // batch.
                    command.CommandText += string.Format("UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'", "paramValue2", useFirewall ? unprotectTimeInController : 0, "id", 1);

                    command.ExecuteNonQueryAndLog();

                    var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 100, "paramValue1", "nas_mode", 120000, 0); //wait for ~ 2 minutes
                    switch (result)
                    {
                        case UpdateAndWaitResult.Failure:
                        case UpdateAndWaitResult.Timeout:
                            throw new InvalidOperationException(string.Format("Failed to update firewall settings. Result: {0}", result.ToString()));

                        case UpdateAndWaitResult.Success:
                            Program.Log.Debug("Firewall settings was updated");
                            break;
                    }

                    string addressesForFirewall = string.Join(",", allIpAddressesToSaveInApp.Select(ipAddr => ipAddr.ToString()));

                    // Save the IP address to the application
                    if (allowedIpAddresses != _dataHolder.Params.Value.GetParam("_allowed_ips") || addressesForFirewall != _dataHolder.Params.Value.GetParam("_additional_ip"))
                    {
                        // Parameters are updated only when the allowed list or the normalized user
                        // list changed. The raised minimum unprotect time is stored together with
                        // them.
                        var updatedParams = new Dictionary<string, object>() {
                            {"_additional_ip", addressesForFirewall },
                            {"_allowed_ips", allowedIpAddresses }
                        };
                        if (_dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < DEACTIVATE_DEBUG_MODE_AFTER)
                        {
                            updatedParams.Add("_unprotect_time", DEACTIVATE_DEBUG_MODE_AFTER);
                        }                        
                        UpdateParams(updatedParams);
                    }

                    delayDissconnection(5, true);
                }
            }
        }

        /// <summary>
        /// With _use_ssh set, key generation and upload are delegated. Otherwise any stored keys
        /// are cleared. If an SSH tunnel is open, all connections are closed so the next connection
        /// is made without SSH.
        /// </summary>
        private void sendSSHSettingsForCommunication()
        {
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                if (_dataHolder.Params.Value.GetParamAsBool("_use_ssh"))
                {
                    generateAndSaveSSHKeysForCommunication();                    
                }                
                else
                {
                    if (_dataHolder.Params.Value.GetParam("_ssh_private_key") != string.Empty || _dataHolder.Params.Value.GetParam("_ssh_public_key") != string.Empty || _dataHolder.Params.Value.GetParam("_ssh_public_key_id") != string.Empty)
                    {
                        _dataHolder.SendInfoMessage(Resources.UpdatingSshTunelSettings);

                        var updatedParams = new Dictionary<string, object>() {
                            {"_ssh_private_key", string.Empty },
                            {"_ssh_public_key", string.Empty },
                            {"_ssh_public_key_id", string.Empty }
                        };
                        UpdateParams(updatedParams);                                     
                    }

                    if (_sshTunnel != null)
                    {
                        safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.DisconnectToConnectWithoutSSH);
                    }
                }                
            }
        }
        #endregion TCP methods

        /// <summary>
        /// Updates the local parameters and sends the same dictionary as an update event, so both
        /// sides hold identical values.
        /// </summary>
        private void UpdateParams(Dictionary<string, object> newParams)
        {
            _dataHolder.UpdateParams(newParams);
            _eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, newParams));
        }

        #endregion private functions

        #region public functions

        /// <summary>
        /// Sets _disable_level_sync and _disable_user_sync together to 1 or 0. When both already
        /// equal the requested state, nothing is stored and no message is sent.
        /// </summary>
        public void DisableRightsSynchronizationAfterConnection(bool disable)  
        {
            var disableUserSync = _dataHolder.Params.Value.GetParamAsBool("_disable_user_sync");
            var disableLevelSync = _dataHolder.Params.Value.GetParamAsBool("_disable_level_sync");

            if (disableLevelSync == disable && disableUserSync == disable)
                return;

            var updatedParams = new Dictionary<string, object>() {
                {"_disable_level_sync", disable ? 1 : 0},
                {"_disable_user_sync", disable ? 1 : 0}
            };

            UpdateParams(updatedParams);
            _dataHolder.SendInfoMessage(disable ? Resources.RightsSyncDisabled : Resources.RightsSyncEnabled);
        }

        #endregion

        #region SSH

        /// <summary>
        /// Makes sure the controller holds the public key that matches the stored SSH key pair. The
        /// stored pair is reused unless a part is missing or forceGenerateNewKeys is set. If the
        /// controller's key ID already matches, nothing is sent. Otherwise the public key is
        /// written, acknowledgement "100A" is awaited, the result must start with "OK", and the
        /// keys and returned ID are saved.
        /// </summary>
        private void generateAndSaveSSHKeysForCommunication(bool forceGenerateNewKeys = false)
        {
            using (MySqlCommand command = _dbConnection.CreateCommand())
            {
                string privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
                string publicKey = _dataHolder.Params.Value.GetParam("_ssh_public_key");
                string publicKeyId = _dataHolder.Params.Value.GetParam("_ssh_public_key_id");

                // Stored keys are normally base64, which is how they are saved below, so they are
                // decoded before use or comparison.
                if (Base64.IsBase64(privateKey))
                    privateKey = Base64.DecodeFrom64(privateKey);

                if (Base64.IsBase64(publicKey))
                    publicKey = Base64.DecodeFrom64(publicKey);

                // A missing private key, public key or key ID, or a forced refresh, creates a new
                // 2048-bit pair, which skips the comparison with the controller.
                if (string.IsNullOrEmpty(privateKey) || string.IsNullOrEmpty(publicKey) || string.IsNullOrEmpty(publicKeyId) || forceGenerateNewKeys)
                {
                    var keyGenerator = new SshKeyGenerator(2048);
                    privateKey = keyGenerator.ToPrivateKey();
                    publicKey = keyGenerator.ToRfcPublicKey();
                }
                else
                {
                    // Check if SSH key in controller is the same
                    string publicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
                    if (publicKeyIdInController == null)
                    {
                        throw new InvalidOperationException("Failed to read data from DB [sshPublicKeyIdInController]");
                    }

                    // The stored ID is the string returned by the controller after the last
                    // successful upload, so a match means the controller still holds this public
                    // key.
                    if (!string.IsNullOrEmpty(publicKeyId) && publicKeyIdInController == publicKeyId)
                    {
                        Program.Log.DebugFormat("SSH public key does not need to be updated ({0})", publicKeyIdInController);
                        return;
                    }
                    else
                    {
                        Program.Log.DebugFormat("SSH public key ID in controller ({0}) is different than saved in local DB ({1})", publicKeyIdInController, publicKeyId);
                    }
                }

                _dataHolder.SendInfoMessage(Resources.UpdatingSshTunelSettings);
                // Pushes back the disconnection before the key upload and wait.
                delayDissconnection(70, true);

                string tempCommand = "UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'";
                // The public key goes into paramValue5 of the row with id 1 and is escaped because
                // key text is placed inside quotes.
                command.CommandText = string.Format(tempCommand, "paramValue5", MySqlHelper.EscapeString(publicKey), "id", 1);
                command.ExecuteNonQueryAndLog();

                // Waits up to 120000 ms for the "100A" acknowledgement in nas_mode's paramValue3.
                var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "100A", "paramValue1", "nas_mode", 120000, 0, 20);

                switch (result)
                {
                    case UpdateAndWaitResult.Failure:
                    case UpdateAndWaitResult.Timeout:
                        throw new InvalidOperationException(string.Format("Failed to apply public SSH key. Result: {0}", result.ToString()));

                    // Every result other than Failure or Timeout, including Success, is treated as
                    // the controller having processed the key.
                    default:
                        // After processing, the controller replaces paramValue5 with a status that
                        // must begin with "OK". That full string becomes the stored key ID used at
                        // the next comparison.
                        string publicKeyIdCtrlrEncoded = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
                        if (publicKeyIdCtrlrEncoded == null)
                        {
                            throw new InvalidOperationException("Failed to read data from DB [keyProcessResult]");
                        }

                        // A value shorter than two characters is not checked and is accepted.
                        if (publicKeyIdCtrlrEncoded.Length >= 2 && publicKeyIdCtrlrEncoded.Substring(0, 2) != "OK")
                            throw new InvalidOperationException(string.Format("Failed to update public SSH key. {0}", publicKeyIdCtrlrEncoded));

                        Program.Log.Debug("SSH key was updated successfully.");

                        var updatedParams = new Dictionary<string, object>() {
                            {"_ssh_private_key", Base64.EncodeTo64(privateKey)},
                            {"_ssh_public_key", Base64.EncodeTo64(publicKey)},
                            {"_ssh_public_key_id", publicKeyIdCtrlrEncoded}
                        };
                        UpdateParams(updatedParams);
                        delayDissconnection(5, true);
                        // Reconnects when no tunnel exists yet or when keys were forced, so that
                        // the session uses the newly accepted key.
                        if (_sshTunnel == null || forceGenerateNewKeys)
                        {
                            safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.DisconnectToConnectWithSSH);
                        }
                        break;
                }
            }
        }
        #endregion SSH                
    }
}
