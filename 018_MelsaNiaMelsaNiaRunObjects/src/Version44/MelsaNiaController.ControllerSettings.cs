/*
 * Pushes settings from this side's parameters into a controller's configuration database over the
 * open MySQL connection. Each send method builds UPDATE statements for devInfoConfig or gc_scripts
 * and runs them through DbUtils.ExecuteNonQueryAndLog. Most then call
 * updateFieldAndWaitUntilChanged with a method-specific value on a gc_scripts or kdUpdateConf row,
 * and throw InvalidOperationException when the result is Timeout or Failure. Several methods first
 * read the controller's current values and return early when nothing would change. Local parameter
 * changes go through UpdateParams, which updates the data holder and emits an update event. The
 * firewall and SSH-key paths call delayDissconnection before writing and may close all connections
 * afterwards.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Threading;
using DebugForm;
using DRAREREX.Core;
using DRAREREX.Core.IO;
using DRAREREX.Core.Messages;
using DRAREREX.Misc;
using DRAREREX.Nasweb;
using DRAREREX.Properties;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Helpers;
using MelsaNia.MelsaNiaRun.Objects.Version44.Commands.Fields;
using MelsaNia.MelsaNiaRun.Objects.Version44.MelsaNiaControllerInstructions;
using MelsaNia.MelsaNiaRun.Objects.Version44.Tags;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;
using MelsaNiaControllerInstruction = MelsaNia.MelsaNiaRun.Objects.Version44.MelsaNiaControllerInstructions.MelsaNiaControllerInstruction;
using IPAddress = System.Net.IPAddress;
using UpdateAndWaitResult = MelsaNia.MelsaNiaRun.Objects.Version44.MelsaNiaController.UpdateAndWaitResult;
#endregion

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region ====================== START - SEND Controller SETTINGS = REGION ============================

        /// <summary>
        /// Send basic controller settings.
        /// </summary>
        private void sendBasicControllerSettings()
        {
            // The command is disposed when the block ends. Every UPDATE statement is concatenated
            // into its CommandText and sent in a single ExecuteNonQueryAndLog call.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // Keys are controller parameter names and values are local parameter names (starting
                // with "_") or fixed values. Both
                // osdpKey1 and osdpKey2 get the same local key.
                Dictionary<string, string> basicSettingsKeysAndMethodsNames = new Dictionary<string, string>
                {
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
                    { "outputStateAfterRestart", "0" },
                    { "pinLenght", "_pinLenght" },
                    { "pinDuress", "_pinDuress" },
                };

                // Placeholder {0} is the value and {1} is the controller parameter name. The
                // trailing ";\r\n" lets formatted statements be appended one after another into
                // one batch.
                const string sql = "UPDATE devInfoConfig SET paramValue = '{0}' WHERE paramName = '{1}';\r\n";

                // CommandText is reset because the loop below only appends to it with +=.
                cmd.CommandText = "";

                foreach (KeyValuePair<string, string> basicSettingsKeyAndMethodName in basicSettingsKeysAndMethodsNames)
                {
                    // A value starting with "_" is looked up with GetParam on the controller's
                    // params; any other value is written as it stands. So tcpIpAdr1 and tcpPort1
                    // receive an empty string, and accessVariant, maxLogsInStemLogsTable and
                    // outputStateAfterRestart receive fixed numbers. The value passes through
                    // MySqlHelper.EscapeString; the key does not. Enumeration order does not
                    // matter because each statement targets a different paramName.
                    cmd.CommandText += string.Format(sql, MySqlHelper.EscapeString(basicSettingsKeyAndMethodName.Value.StartsWith("_") ? _dataHolder.Params.Value.GetParam(basicSettingsKeyAndMethodName.Value) : basicSettingsKeyAndMethodName.Value), basicSettingsKeyAndMethodName.Key);
                }
                // osdpTimeout is kept out of the dictionary because its value is derived. It is
                // _osdp_timeout divided by ten with integer division, so 250 gives 25 and 259 also
                // gives 25.
                cmd.CommandText += string.Format(sql, (_dataHolder.Params.Value.GetParamAsInt32("_osdp_timeout") / 10).ToString(), "osdpTimeout");

                // No apply or wait step follows these writes, unlike the RS-485 path, which calls
                // applyControllerSettings.
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
        }
        

        /// <summary>
        /// Send RS-485 ports masks settings. It takes RS-485Parameters (controller numbers) from ioxWindas and Readers. RS-485 masks must be sowed in kD
        /// </summary>
        private void sendRS485PortsMasksSettings()
        {
            // The batch built here ends with a call to applyControllerSettings, so an apply
            // failure surfaces from this method as an InvalidOperationException.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // Uses the same template as the basic settings: {0} is the value and {1} is the
                // controller parameter name.
                const string sql = "UPDATE devInfoConfig SET paramValue = '{0}' WHERE paramName = '{1}';\r\n";

                // Parameters to use: 
                // 1. IO-nik numbering on RS-485                
                // 2. Readears numbering on RS-485

                // 1. IO-nik numbering on RS-485                
                bool useOsdp = _dataHolder.Params.Value.GetParamAsBool("_use_osdp");

                // IO windas contribute bits to ioWindasRS485Parameters. Their presence alone sets
                // the default device type to 1, which the reader and OSDP rules below may
                // override.
                IEnumerable<BaseChild> iowindas = findAllIoxWindas();
                int ext_Ps_DevType = 0;
                int ioWindasRS485Parameters = 0;

                // With no IO windas, both the type and the mask stay 0 unless readers change them.
                if (iowindas.Any())
                {
                    ext_Ps_DevType = 1;
                    foreach (BaseChild ioxWinda in iowindas)
                    {
                        if (ioxWinda.Number != null)
                        {
                            // The bit index is Number - 1, so device number 1 maps to index 0.
                            // Children whose Number is null add nothing.
                            ioWindasRS485Parameters = ioWindasRS485Parameters.SetBit((ioxWinda).Number.Value - 1, true);
                        }
                    }
                }

                // 2. Readears numbering on RS-485
                var readers = findAllReaders();
                // Both layouts below append to the same batch, so the text has to start empty.
                cmd.CommandText = string.Empty;
                // The layout is chosen from GetPicVersion. For "2", everything goes on port 1 and
                // is mirrored to port 4 below. For any other value, readers are spread over ports
                // 1–3, and port 4 carries the IO windas.
                if (GetPicVersion() == "2")
                {
                    // In this layout, reader bits are merged into the same mask as the IO windas.
                    foreach (Reader reader in readers)
                    {
                        // Only numbered readers that are active (_active > 0) and have _use_4rs
                        // set add a bit. Each such reader resets the type to 0, overriding the 1
                        // set for IO windas.
                        if (reader.Number != null && reader.Parameters.GetParamAsInt32("_active") > 0 && reader.Parameters.GetParamAsBool("_use_4rs"))
                        {
                            ioWindasRS485Parameters |= ioWindasRS485Parameters.SetBit((reader).Number.Value - 1, true);
                            ext_Ps_DevType = 0;
                        }
                    }

                    // When OSDP is enabled, the type becomes 2 whatever readers or IO windas chose
                    // earlier.
                    if (useOsdp)
                    {
                        ext_Ps_DevType = 2;
                    }

                    // Clears all six port 1–3 parameters first. The two statements that follow run
                    // later in the same batch and overwrite port 1, so ports 2 and 3 end at 0.
                    cmd.CommandText += string.Format("UPDATE devInfoConfig SET paramValue = '0' WHERE paramName IN " +
                                                     "('{0}','{1}','{2}','{3}','{4}','{5}');\r\n", "ext_P1_DevType", "ext_P1_DevAdrMask", "ext_P2_DevType",
                                                     "ext_P2_DevAdrMask", "ext_P3_DevType", "ext_P3_DevAdrMask");
                    cmd.CommandText += string.Format(sql, ext_Ps_DevType, "ext_P1_DevType");
                    cmd.CommandText += string.Format(sql, ioWindasRS485Parameters, "ext_P1_DevAdrMask");
                }
                else
                {
                    // Ports 1–3 get type 2 only when both the global _use_osdp flag and that
                    // port's _osdp_portN flag are true; otherwise they get 0. For example,
                    // _use_osdp true with only _osdp_port2 set gives 0, 2, 0.
                    for (int i = 1; i <= 3; i++)
                    {
                        string paramNameString = string.Format("_osdp_port{0}", i);
                        int ext_Ps_DevTypeOSDP = 0;
                        if (useOsdp && _dataHolder.Params.Value.GetParamAsBool(paramNameString))
                        {
                            ext_Ps_DevTypeOSDP = 2;
                        }
                        paramNameString = string.Format("ext_P{0}_DevType", i);
                        cmd.CommandText += string.Format(sql, ext_Ps_DevTypeOSDP, paramNameString);
                    }

                    // A separate mask, filled only from active numbered readers. The _use_4rs
                    // condition does not apply in this layout.
                    int readersRs485ParametersWithoutPins = 0;

                    foreach (Reader reader in readers)
                    {
                        if (reader.Number != null && reader.Parameters.GetParamAsInt32("_active") > 0)
                        {
                            readersRs485ParametersWithoutPins = readersRs485ParametersWithoutPins.SetBit((reader).Number.Value - 1, true);
                        }
                    }

                    for (int i = 1; i <= 3; i++)
                    {
                        string paramNameString = string.Format("ext_P{0}_DevAdrMask", i);
                        // Port i takes the 4-bit slice that starts at bit (i-1)*4. A mask of 0x135
                        // gives port 1 the value 0x5, port 2 0x3 and port 3 0x1. Bits above index
                        // 11 are not sent to any port.
                        var value = (readersRs485ParametersWithoutPins >> ((i - 1) * 4)) & 0xF;
                        cmd.CommandText += string.Format(sql, value, paramNameString);
                    } 
                    
                    // Any numbered reader whose _pinOnOtherReader equals 13 changes the port-4
                    // type to 3, replacing the 1 or 0 chosen earlier. The loop stops at the first
                    // match.
                    foreach (Reader reader in readers)
                    {
                        if (reader.Number != null)
                        {
                            if (reader.Parameters.GetParamAsInt32("_pinOnOtherReader") == 13)
                            {
                                ext_Ps_DevType = 3;
                                break;
                            }
                        }
                    }
                }

                // Port 4 is written in both layouts. In the "2" layout it repeats port 1's type
                // and combined mask. In the other layout it gets type 0, 1 or 3 and a mask built
                // only from IO windas.
                cmd.CommandText += string.Format(sql, ext_Ps_DevType, "ext_P4_DevType");
                cmd.CommandText += string.Format(sql, ioWindasRS485Parameters, "ext_P4_DevAdrMask");

                // The writes must be stored before applyControllerSettings triggers the controller
                // to take them.
                DbUtils.ExecuteNonQueryAndLog(cmd);
                applyControllerSettings();
            }
        }

        /// <summary>
        /// Hands updateFieldAndWaitUntilChanged the kdUpdateConf table, the extOpt column, the
        /// value 202, TCP_DEFAULT_TIMEOUT and APPLY_TIMEOUT. It turns Timeout or Failure into an
        /// InvalidOperationException that carries the result name, and Success into a debug log.
        /// Any other result value falls through the switch without action.
        /// </summary>
        private void applyControllerSettings()
        {
            var updateResult = updateFieldAndWaitUntilChanged(
                controllerTableName: "kdUpdateConf",
                controllerConfigurationColumnName: "extOpt",
                defaultTcpTimeout: TCP_DEFAULT_TIMEOUT,
                waitingTimeout: APPLY_TIMEOUT,
                waitingSetValue: 202);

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
        /// Send remote support settings (options "id=20 (controller debug)" and "AP remote support" from NaswebLite_controller)
        /// </summary>
        private void sendRemoteSupportSettings()
        {
            // Follows the same read, compare, write and trigger pattern as
            // sendCloudRedirectSettings, applied to the gc_scripts row whose paramValue1 is
            // "nasweb".
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // Neither local is reassigned, so the statement below always writes "0" and an
                // empty address into the nasweb row.
                bool enableRemoteSupport = false;
                string remoteSupportIpAddress = string.Empty;

                const string sql = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";

                string paramValue2 = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue2", whereColumn: "paramValue1", whereValue: "nasweb");

                // Unlike the cloud-redirect and debug paths, a failed read here only logs a
                // warning and returns without throwing, so the caller carries on.
                if (paramValue2 == null)
                {
                    Program.Log.Warn("Failed to read data from DB [useRemoteSupportInController]");
                    return;
                }

                var useRemoteSupportInControllerStatus = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue5", whereColumn: "paramValue1", whereValue: "nasweb");

                if (useRemoteSupportInControllerStatus == null)
                {
                    Program.Log.Warn("Failed to read data from DB [useRemoteSupportInControllerStatus]");
                    return;
                }

                // Nothing is sent only when paramValue2 is "0" and paramValue5 is exactly "[]".
                // Any other combination leads to the write and the trigger below.
                if (paramValue2 == "0" && useRemoteSupportInControllerStatus == "[]")
                {
                    return;
                }

                cmd.CommandText = string.Format(sql,
                    enableRemoteSupport ? "1" : "0",
                    remoteSupportIpAddress,
                    "nasweb"
                    );

                DbUtils.ExecuteNonQueryAndLog(cmd);
                
                // Triggers on the nas_mode row with the value 105. The helper's default timeouts
                // and apply behaviour are used, because only these arguments are passed.
                UpdateAndWaitResult updateResult = updateFieldAndWaitUntilChanged(
                    controllerTableName:"gc_scripts", 
                    controllerConfigurationColumnName:"paramValue3", 
                    setValue: 105, 
                    whereConditionColumn: "paramValue1",
                    whereConditionValue: "nas_mode"
                    );

                // Timeout or Failure throws with the result name. Success is logged, and any other
                // value is ignored.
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
        /// Send cloud redirect settings (option "NASweb cloud redirect" from NaswebLite_controller)
        /// </summary>
        private void sendCloudRedirectSettings()
        {
            // Reads, compares and writes the gc_scripts row whose paramValue1 is "redirect", then
            // triggers on nas_mode. Unlike sendRemoteSupportSettings, a failed read here throws.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // Never reassigned, so paramValue2 is always written as "0" and paramValue3 as an
                // empty string.
                bool useRedirectInController = false;

                const string sql = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";

                // Update option "NASweb cloud redirect"

                string paramValue2 = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue2", whereColumn: "paramValue1", whereValue: "redirect");

                if (paramValue2 == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useRedirectInController]");
                }

                var useRedirectInControllerStatus = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue5", whereColumn: "paramValue1", whereValue: "redirect");

                if (useRedirectInControllerStatus == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useRedirectInControllerStatus]");
                }

                // Returns without writing when paramValue2 is "0" and paramValue5 is "[]"; any
                // other pair proceeds to the write.
                if (paramValue2 == "0" && useRedirectInControllerStatus == "[]")
                {
                    return;
                }

                cmd.CommandText = string.Format(sql,
                    useRedirectInController ? "1" : "0",
                    string.Empty,
                    "redirect"
                    );

                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Uses the value 103 on the nas_mode row, with the helper's remaining defaults.
                UpdateAndWaitResult updateResult = updateFieldAndWaitUntilChanged(
                    controllerTableName: "gc_scripts",
                    controllerConfigurationColumnName: "paramValue3",
                    setValue: 103,
                    whereConditionColumn: "paramValue1",
                    whereConditionValue: "nas_mode"
                    );

                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to update cloud redirect settings. Result: {0}", updateResult.ToString()));
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Cloud redirect settings was updated (disabled)");
                        break;
                }

            }
        }

        /// <summary>
        /// Send debug settings that are read from local DB. Option id=5 "NRD debug level" from NaswebLite controller.
        /// </summary>
        private void sendDebugSettings()
        {
            // Compares the wanted debug level with the controller's debug row. On a difference it
            // writes the new level and triggers with 102. It then may queue a full restart and
            // always drops the connections.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // The second argument, 1, is passed to TryGetPositiveIntegerParam as the fallback
                // for _debug_level.
                int tmpDebugLevel = _dataHolder.TryGetPositiveIntegerParam("_debug_level", 1);

                string stringDGLevel = string.Empty;

                #region Work with coredump

                // Levels of one million or more carry a coredump flag. For example, 1000003
                // becomes level 3 with paramValue3 "COREDUMP", while a level below one million
                // leaves paramValue3 as an empty string.
                if (tmpDebugLevel >= 1000000)
                {
                    tmpDebugLevel = tmpDebugLevel - 1000000;
                    stringDGLevel = "COREDUMP";
                }
                #endregion Work with coredump

                string paramValue2 = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue2", whereColumn: "paramValue1", whereValue: "debug");

                if (paramValue2 == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useDebugInController]");
                }

                var paramValue3 = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue3", whereColumn: "paramValue1", whereValue: "debug");

                if (paramValue2 == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [useCoredumpInController]");
                }

                // Both controller columns are compared as strings against exactly what would be
                // written. When they match, the method returns before any info message or
                // disconnect. For example, a controller holding "3" and "COREDUMP" with a local
                // value of 1000003 causes no update.
                if (paramValue2 == tmpDebugLevel.ToString() && paramValue3 == stringDGLevel)
                {
                    Program.Log.DebugFormat("Debug is already level: {0}. Does not need to be updated.", paramValue2);
                    return;
                }

                // The info message is sent only once an update is certain.
                _dataHolder.SendInfoMessage(MelsaNia.MelsaNiaRun.Properties.Resources.UpdatingDebugLevel);

                const string sql = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";

                // Writes the level with the million already removed, and the flag text, into the
                // debug row.
                cmd.CommandText = string.Format(sql,
                    tmpDebugLevel,
                    stringDGLevel,
                    "debug"
                    );

                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Triggers on the nas_mode row with the value 102. Timeout or Failure below throws
                // before any restart or disconnect happens.
                var updateResult = updateFieldAndWaitUntilChanged(
                    controllerTableName: "gc_scripts",
                    controllerConfigurationColumnName: "paramValue3",
                    setValue: 102,
                    whereConditionColumn: "paramValue1",
                    whereConditionValue: "nas_mode"
                    );

                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to update debug level. Result: {0}", updateResult.ToString()));
                    case UpdateAndWaitResult.Success:
                        Program.Log.DebugFormat("Debug level was updated to {0}", tmpDebugLevel);
                        break;
                }

                // If param paramValue4 == "Please reboot" than reboot would be needed?
                if (DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue4", whereColumn: "paramValue1", whereValue: "debug") == "Please reboot")
                {
                    Program.Log.InfoFormat("Reboot is needed after debug level changed to {0}", tmpDebugLevel);
                    string skipReactLinkStatus = string.Format("{0}<1>", "__dont_skip_react_if_link_lost");
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "RESTART_FULL", skipReactLinkStatus));  
                }

                // Runs after every successful level change, whether or not a restart was queued,
                // and passes generateLinkChange false.
                safeCloseAllConnectionsAndGenerateLinkLost(generateLinkChange: false, reason: MelsaNia.MelsaNiaRun.Properties.Resources.DisconnectToChangeDebugLevel);
            }
        }

        /// <summary>
        /// Send firewall settings that are read from local DB. Option id=14 "NRD firewall" from NaswebLite controller.
        /// </summary>
        private void sendFirewallSettings()
        {
            // Builds an allowed-address list and an unprotect time, and compares them with the
            // controller's rows. On a difference it rewrites five host rows and the time, triggers
            // with 100, then syncs _allowed_ips, _additional_ip and possibly _unprotect_time
            // locally.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                bool useFirewall = _dataHolder.Params.Value.GetParamAsBool("_use_firewall");
                bool useSsh = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");

                // With the firewall off, this is 0. With it on, _unprotect_time is used, raised to
                // DEACTIVATE_DEBUG_MODE_AFTER when it is lower.
                int unprotectTime = useFirewall ? (_dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < DEACTIVATE_DEBUG_MODE_AFTER ? DEACTIVATE_DEBUG_MODE_AFTER : _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time")) : 0;

                // IP addresses
                List<IPAddress> ipAddresses = GetAllUsefullIpAdresses();
                // ipAddressesFromHostNames holds only parsed additional addresses that are not
                // already in ipAddresses. ipAddressAdditional holds every parsed additional
                // address and is used later to rewrite _additional_ip.
                List<IPAddress> ipAddressesFromHostNames = new List<IPAddress>();
                List<IPAddress> ipAddressAdditional = new List<IPAddress>();

                // additional ip addresses
                if (!string.IsNullOrEmpty(_dataHolder.Params.Value.GetParam("_additional_ip")))
                {
                    foreach (string additionalIpAddressOrHostname in _dataHolder.Params.Value.GetParam("_additional_ip").Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        IPAddress additionalAddress;
                        if (IPAddress.TryParse(additionalIpAddressOrHostname, out additionalAddress) && additionalAddress.ToString() != "0.0.0.0")
                        {
                            ipAddressAdditional.Add(additionalAddress);

                            // Checked against the collected server addresses, so an additional
                            // address that is already present is not appended to the final list a
                            // second time.
                            if (!ipAddresses.Contains(additionalAddress))
                            {
                                ipAddressesFromHostNames.Add(additionalAddress);
                            }
                        }
                    }
                }

                if (ipAddressesFromHostNames.Count > 0)
                {
                    ipAddresses.AddRange(ipAddressesFromHostNames);
                }

                string ipAddressesString = useFirewall ? string.Join(",", ipAddresses.Select(ipAddr => ipAddr.ToString())) : "0.0.0.0";

                // Is unprotectTimeInController the same as unprotectTime nedded in setup?
                string unprotectTimeInController = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue2", whereColumn: "paramValue1", whereValue: "nas_mode");

                // A missing nas_mode row or value aborts the method before anything is written.
                if (unprotectTimeInController == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [unprotectTimeInController]");
                }

                // Is ipAddressesInController the same as ipAddressesString nedded in setup? 
                var ipAddressesInController = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue2", whereColumn: "paramValue1", whereValue: "ssh_hosts");

                if (ipAddressesInController == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [ipAddressesInController]");
                }

                if (useFirewall && ipAddressesString.Length > 512) // Over length will not be proocessed at Controller
                {
                    Program.Log.ErrorFormat("Cannot enable firewall: server has to many IP addresses. String with all joined IP addresses is longer than 512 characters ({0}): {1}", ipAddressesString.Length, ipAddressesString);
                    _dataHolder.SendMessage("ERROR", MelsaNia.MelsaNiaRun.Properties.Resources.ToManyIpAddresses);

                    useFirewall = false;
                    ipAddressesString = "0.0.0.0";
                }

                // IP address of MySQl server is nedded to be openned
                string ipAddressesMysqlInController = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue2", whereColumn: "paramValue1", whereValue: "mysql_hosts");

                if (ipAddressesMysqlInController == null)
                {
                    throw new InvalidOperationException("Failed to read data from DB [ipAddressesMysqlInController]");
                }

                // Check if update is needed
                bool updateSshAllowAdressIp = useSsh && !string.Equals(ipAddressesMysqlInController, "127.0.0.1") || (!useSsh && string.Equals(ipAddressesMysqlInController, "127.0.0.1"));

                if (unprotectTimeInController == unprotectTime.ToString() && ipAddressesInController == ipAddressesString && !updateSshAllowAdressIp)
                {
                    Program.Log.Debug("Firewall settings does not need to be updated.");
                    return;
                }

                // The info message is sent only once an update is certain.
                _dataHolder.SendInfoMessage(MelsaNia.MelsaNiaRun.Properties.Resources.UpdatingFirewallSettings);

                // Per the existing note, 200 gives the controller time to apply the rules and
                // close an SSH tunnel. It is requested before the writes, so the coming
                // disconnection is expected.
                delayDissconnection(200, true); // Enough time to apply new settings and close SSH tunnel also without link lost

                const string sql = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";

                cmd.CommandText = string.Format(sql, ipAddressesString, "22", "ssh_hosts");
                cmd.CommandText += string.Format(sql, useSsh ? "127.0.0.1" : ipAddressesString, "3306", "mysql_hosts");
                cmd.CommandText += string.Format(sql, useSsh ? "127.0.0.1" : ipAddressesString, "80,443", "www_clients");
                cmd.CommandText += string.Format(sql, ipAddressesString, "7000", "tcp_hosts");
                cmd.CommandText += string.Format(sql, ipAddressesString, useSsh ? "22" : "20,21,49152:65534", "ftp_hosts");
                // The last statement selects its row by id 1 rather than by paramValue1. It is
                // last in the batch, so it needs no trailing separator.
                cmd.CommandText += string.Format("UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'",
                    "paramValue2",
                    (useFirewall ? unprotectTime : 0).ToString(),
                    "id",
                    1.ToString());

                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Triggers on the nas_mode row with the value 100. It passes a 120000 TCP timeout
                // and apply false, unlike the other triggers, which keep the helper's defaults.
                UpdateAndWaitResult updateResult = updateFieldAndWaitUntilChanged(
                    controllerTableName: "gc_scripts",
                    controllerConfigurationColumnName: "paramValue3",
                    setValue: 100,
                    whereConditionColumn: "paramValue1",
                    whereConditionValue: "nas_mode",
                    defaultTcpTimeout: 120000,
                    apply: false
                    );

                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to update firewall settings. Result: {0}", updateResult.ToString()));
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Firewall settings was updated");
                        break;
                }

                string ipAddressAdditionalString = string.Join(",", ipAddressAdditional.Select(ipAddr => ipAddr.ToString()));

                if ((!ipAddressesString.Equals(_dataHolder.Params.Value.GetParam("_allowed_ips"))) || !ipAddressAdditionalString.Equals(_dataHolder.Params.Value.GetParam("_additional_ip")))
                {
                    Dictionary<string, object> newParams = new Dictionary<string, object>
                    {
                        {"_additional_ip", ipAddressAdditionalString},
                        {"_allowed_ips", ipAddressesString},
                    };

                    // Inside this branch only, the stored _unprotect_time is raised to the same
                    // minimum that was applied when computing unprotectTime.
                    if (_dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < DEACTIVATE_DEBUG_MODE_AFTER)
                    {
                        newParams.Add("_unprotect_time", DEACTIVATE_DEBUG_MODE_AFTER);
                    }
                    UpdateParams(newParams);
                }

                // Runs only after a successful update; every early return above skips it.
                delayDissconnection(5, true); // Time for quit SSHConnection
            }
        }

        /// <summary>
        /// Send SSH settings that are read from local DB. 
        /// </summary>
        private void sendSSHSettingsForCommunication()
        {
            using (_dbConnection.CreateCommand())
            {
                // With SSH on, keys are checked and regenerated only when needed, with no forcing.
                // With SSH off, stored keys are cleared and any open tunnel is torn down.
                if (_dataHolder.Params.Value.GetParamAsBool("_use_ssh"))
                {
                    generateAndSaveSSHKeysForCommunication(false);
                }
                else
                {
                    // Clearing happens only when at least one of the three key parameters is
                    // non-empty, so repeated calls with SSH off send no update event.
                    if (_dataHolder.Params.Value.GetParam("_ssh_private_key") != string.Empty ||
                        _dataHolder.Params.Value.GetParam("_ssh_public_key") != string.Empty ||
                        _dataHolder.Params.Value.GetParam("_ssh_public_key_id") != string.Empty)
                    {
                         _dataHolder.SendInfoMessage(MelsaNia.MelsaNiaRun.Properties.Resources.UpdatingSshTunelSettings);

                        Dictionary<string, object> newParams = new Dictionary<string, object>
                        {
                            {"_ssh_private_key", string.Empty},
                            {"_ssh_public_key", string.Empty},
                            {"_ssh_public_key_id", string.Empty}
                        };
                        UpdateParams(newParams);
                    }

                    // A tunnel still present while SSH is off leads to closing all connections
                    // with a link-lost change and the without-SSH reason.
                    if (_sshTunnel != null)
                    {
                        safeCloseAllConnectionsAndGenerateLinkLost(true, MelsaNia.MelsaNiaRun.Properties.Resources.DisconnectToConnectWithoutSSH);
                    }
                }
            }
        }

        /// <summary>
        /// Update params and send to core new params info
        /// </summary>
        /// <param name="newParams"></param>
        private void UpdateParams(Dictionary<string, object> newParams)
        {
            // The data holder is updated first. The event is then built from the params'
            // SourceType and SourceId with the same dictionary, so both sides receive identical
            // values.
            _dataHolder.UpdateParams(newParams);
            _eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, newParams));
        }

        /// <summary>
        /// Disables calibration level at users and levels right synchronization for ws communication
        /// </summary>
        public void DisableRightsSynchronizationAfterConnection(bool disable)
        {
            // Check if we need to change it
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync") == disable && _dataHolder.Params.Value.GetParamAsBool("_disable_user_sync") == disable)
            {
                // Returns only when both flags already equal the requested state. A mixed state,
                // with one flag set and the other not, leads to writing both.
                return;
            }

            // Stored as the integers 1 and 0 rather than as booleans.
            Dictionary<string, object> newParams = new Dictionary<string, object>
            {
                {"_disable_level_sync", disable ? 1 : 0},
                {"_disable_user_sync", disable ? 1 : 0}
            };
            UpdateParams(newParams); 
            _dataHolder.SendInfoMessage(disable ? MelsaNia.MelsaNiaRun.Properties.Resources.RightsSyncDisabled : MelsaNia.MelsaNiaRun.Properties.Resources.RightsSyncEnabled);
        }

        /// <summary>
        /// Generate and send local SSH keys to controller. Check if we need to do it
        /// </summary>
        /// <param name="forceGenerateNewKeys"></param>
        private void generateAndSaveSSHKeysForCommunication(bool forceGenerateNewKeys = false)
        {
            // Makes sure the controller holds the public key matching the stored key ID,
            // generating a new pair when a value is missing or forceGenerateNewKeys is true. It
            // writes the key, triggers with "100A", requires an "OK" result, stores the keys
            // Base64-encoded with that result as the ID, and may reconnect.
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                string privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
                string publicKey = _dataHolder.Params.Value.GetParam("_ssh_public_key");
                string publicKeyId = _dataHolder.Params.Value.GetParam("_ssh_public_key_id");


                // Saved keys can be written in Base64, check and convert
                if (Base64.IsBase64(privateKey))
                {
                    // Keys are saved Base64-encoded further below, so they are decoded here when
                    // IsBase64 reports true. Plain text passes through unchanged, and publicKeyId
                    // is never decoded.
                    privateKey = Base64.DecodeFrom64(privateKey);
                }
                if (Base64.IsBase64(publicKey))
                {
                    publicKey = Base64.DecodeFrom64(publicKey);
                }
                
                // Check if we need to refresh keys
                if ((string.IsNullOrEmpty(privateKey) || string.IsNullOrEmpty(publicKey) || string.IsNullOrEmpty(publicKeyId)) | forceGenerateNewKeys)
                {
                    // Reached when any of the three values is empty or generation is forced. The
                    // controller comparison is skipped, and the old ID is replaced later by the
                    // controller's answer.
                    var generator = new SshKeyGenerator(2048);

                    privateKey = generator.ToPrivateKey();
                    publicKey = generator.ToRfcPublicKey();
                }
                else
                {
                    // Read actual key ID in controller
                    var publicKeyIdInController = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue5", whereColumn: "paramValue1", whereValue: "nas_mode");

                    // A missing nas_mode value aborts the method before any delay or write.
                    if (publicKeyIdInController == null)
                    {
                        throw new InvalidOperationException("Failed to read data from DB [sshPublicKeyIdInController]");
                    }

                    // A matching ID means the controller already holds this key, so the method
                    // returns without a delay, write or reconnect.
                    if (!string.IsNullOrEmpty(publicKeyId) && publicKeyIdInController == publicKeyId)
                    {
                        Program.Log.DebugFormat("SSH public key does not need to be updated ({0})", publicKeyIdInController);
                        return;
                    }

                    Program.Log.DebugFormat(
                        "SSH public key ID in controller ({0}) is different than saved in local DB ({1})",
                        publicKeyIdInController, publicKeyId);
                }

                // The info message is sent only once an update is certain.
                _dataHolder.SendInfoMessage(MelsaNia.MelsaNiaRun.Properties.Resources.UpdatingSshTunelSettings);

                // Requested before the write so that the tunnel close the key change causes is
                // expected rather than treated as a lost link.
                delayDissconnection(70, true); // Enough time to apply all settings and close SSH tunnel on all variants SSHtunnel\CloudSupport\SSHtunnel then CloudSupport.

                const string sql = "UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'";

                // The escaped public key is written into paramValue5 of the row with id 1.
                cmd.CommandText = string.Format(sql,
                    "paramValue5", MySqlHelper.EscapeString(publicKey),
                    "id", 1.ToString());

                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Triggers with the string "100A" rather than a number. It passes a 120000 TCP
                // timeout, a waiting timeout of 20 and apply false.
                UpdateAndWaitResult updateResult = updateFieldAndWaitUntilChanged(
                    controllerTableName: "gc_scripts",
                    controllerConfigurationColumnName: "paramValue3",
                    setValue: "100A",
                    whereConditionColumn: "paramValue1",
                    whereConditionValue: "nas_mode",
                    defaultTcpTimeout: 120000,
                    waitingTimeout: 20,
                    apply: false
                    );

                switch (updateResult)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to apply public SSH key. Result: {0}", updateResult.ToString()));
                    // Covers Success and any other result that is not Timeout or Failure.
                    default:
                        {
                            // Reads the nas_mode paramValue5 that the comparison above also reads.
                            // Saving it as the ID lets the next call find a match and return
                            // early.
                            string keyProcessResult = DbUtils.ReadField(_dbConnection, table: "gc_scripts", column: "paramValue5", whereColumn: "paramValue1", whereValue: "nas_mode");
                            if (keyProcessResult == null)
                            {
                                throw new InvalidOperationException("Failed to read data from DB [keyProcessResult]");
                            }

                            // A result of two or more characters must begin with "OK"; for
                            // example, "ERR…" throws with the controller's text. A result shorter
                            // than two characters is not rejected by this check.
                            if (keyProcessResult.Length >= 2 && keyProcessResult.Substring(0, 2) != "OK")
                            {
                                throw new InvalidOperationException(string.Format("Failed to update public SSH key. {0}", keyProcessResult));
                            }
                            Program.Log.Debug("SSH key was updated successfully.");

                            // Send new keys to core
                            Dictionary<string, object> newParams = new Dictionary<string, object>
                            {
                                {"_ssh_private_key", Base64.EncodeTo64(privateKey)},
                                {"_ssh_public_key", Base64.EncodeTo64(publicKey)},
                                {"_ssh_public_key_id", keyProcessResult}
                            };
                            // The keys are stored Base64-encoded and the ID exactly as returned,
                            // then sent on through UpdateParams.
                            UpdateParams(newParams);

                            delayDissconnection(5, true); // Time for quit SSHtunnel

                            // Connections are closed with the with-SSH reason only when no tunnel
                            // exists yet or new keys were forced. Otherwise the current connection
                            // is kept.
                            if (_sshTunnel == null | forceGenerateNewKeys)
                            {
                                safeCloseAllConnectionsAndGenerateLinkLost(true, MelsaNia.MelsaNiaRun.Properties.Resources.DisconnectToConnectWithSSH);
                            }
                        }
                        break;
                }
            }
        }
        #endregion START - SEND Controller SETTINGS = REGION
    }
}
