/*
 * Pushes configuration from this service into a controller's database and makes the controller
 * apply it. Each sender first writes data rows through the shared `_dbConnection`, then writes a
 * trigger value into a control field and polls through `updateFieldAndWaitUntilChanged` until the
 * controller rewrites that field. SSH command keys are reused from `_dataHolder` params or freshly
 * generated, applied through the `gc_scripts` table, and the controller's answers are stored back
 * with `UpdateParams`. Virtual readers, zones, inputs and readers are rebuilt from child objects,
 * and inputs and readers also deactivate every address that has no object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using MelsaNia.MelsaNiaRun.Dependency;
using DRAREREX.Objects;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using Renci.SshNet;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Objects.General;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Makes sure the controller holds the two public keys used by `ssh_cmd`. Stored keys are
        /// reused unless a value is missing or `forceGenerateNewKeys` is set. The method returns
        /// early when both stored key IDs match what the controller reports. Otherwise it writes
        /// the public keys, triggers the controller and checks its per-key result. On success it
        /// saves the keys, Base64-encoded, and the result strings as the new key IDs. Any failure
        /// throws `InvalidOperationException`.
        /// </summary>
        private void sendSSHKeysForCommands(bool forceGenerateNewKeys = false)
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                var cmd1PrivateKey = _dataHolder.Params.Value.GetParam("_cmd1_private_key");
                var cmd1PublicKey = _dataHolder.Params.Value.GetParam("_cmd1_public_key");
                var cmd1PublicKeyId = _dataHolder.Params.Value.GetParam("_cmd1_public_key_id");
                var cmd2PrivateKey = _dataHolder.Params.Value.GetParam("_cmd2_private_key");
                var cmd2PublicKey = _dataHolder.Params.Value.GetParam("_cmd2_public_key");
                var cmd2PublicKeyId = _dataHolder.Params.Value.GetParam("_cmd2_public_key_id");

                // Keys are saved Base64-encoded at the end of this method, so they are decoded
                // here to get the raw key text back.
                if (Base64.IsBase64(cmd1PrivateKey))
                {
                    cmd1PrivateKey = Base64.DecodeFrom64(cmd1PrivateKey);
                }
                if (Base64.IsBase64(cmd1PublicKey))
                {
                    cmd1PublicKey = Base64.DecodeFrom64(cmd1PublicKey);
                }
                if (Base64.IsBase64(cmd2PrivateKey))
                {
                    cmd2PrivateKey = Base64.DecodeFrom64(cmd2PrivateKey);
                }
                if (Base64.IsBase64(cmd2PublicKey))
                {
                    cmd2PublicKey = Base64.DecodeFrom64(cmd2PublicKey);
                }

                // If any of the six stored values is empty, both key pairs are regenerated
                // together, so the two commands always get a matching new set.
                if ((string.IsNullOrEmpty(cmd1PrivateKey) || string.IsNullOrEmpty(cmd1PublicKey) || string.IsNullOrEmpty(cmd1PublicKeyId) ||
                     string.IsNullOrEmpty(cmd2PrivateKey) || string.IsNullOrEmpty(cmd2PublicKey) || string.IsNullOrEmpty(cmd2PublicKeyId)) || forceGenerateNewKeys)
                {
                    SshKeyGenerator kg1 = new SshKeyGenerator(2048);
                    cmd1PrivateKey = kg1.ToPrivateKey();
                    cmd1PublicKey = kg1.ToRfcPublicKey(String.Empty);;

                    SshKeyGenerator kg2 = new SshKeyGenerator(2048);
                    cmd2PrivateKey = kg2.ToPrivateKey();
                    cmd2PublicKey = kg2.ToRfcPublicKey(String.Empty);;
                }
                else
                {
                    // The controller keeps its own key result in `paramValue4`/`paramValue5` of
                    // the `ssh_cmd` row. A null read means the row could not be read, and that
                    // case throws instead of being treated as a mismatch.
                    string cmd1PublicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
                    if (cmd1PublicKeyIdInController == null)
                    {
                        throw new InvalidOperationException("Failed to read data from DB [cmd1PublicKeyIdInController]");
                    }
                    string cmd2PublicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
                    if (cmd2PublicKeyIdInController == null)
                    {
                        throw new InvalidOperationException("Failed to read data from DB [cmd2PublicKeyIdInController]");
                    }

                    // Each stored ID is the result string the controller wrote after the last
                    // successful update. Equality on both IDs therefore means the controller still
                    // holds the keys saved locally.
                    if (!string.IsNullOrEmpty(cmd1PublicKeyId) && cmd1PublicKeyIdInController == cmd1PublicKeyId && 
                            !string.IsNullOrEmpty(cmd2PublicKeyId) && cmd2PublicKeyIdInController == cmd2PublicKeyId)
                    {
                        Program.Log.DebugFormat("SSH public keys for ssh_cmd does not need to be updated. (1 - {0}, 2 - {1})", cmd1PublicKeyId, cmd2PublicKeyId);
                        return;
                    }

                    if (cmd1PublicKeyIdInController != cmd1PublicKeyId)
                    {
                        Program.Log.DebugFormat("SSH public key ID for command 1 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.",
                            cmd1PublicKeyIdInController, cmd1PublicKeyId);
                    }
                    if (cmd2PublicKeyIdInController != cmd2PublicKeyId)
                    {
                        Program.Log.DebugFormat("SSH public key ID for command 2 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.",
                            cmd2PublicKeyIdInController, cmd2PublicKeyId);
                    }
                }

                _dataHolder.SendInfoMessage(Properties.Resources.UpdatingSshCommands);
                // Keeps the link up for the duration of the update, which can wait up to 90
                // seconds below.
                delayDissconnection(70, true);

                var query = "UPDATE gc_scripts SET {0} = '{1}', {2} = {3}, {4} = {5} WHERE {6} = '{7}'";
                // With these arguments the text becomes: UPDATE gc_scripts SET paramValue2 = '0',
                // paramValue4 = @cmd1PublicKey, paramValue5 = @cmd2PublicKey WHERE paramValue1 =
                // 'ssh_cmd'. Only the key texts go in as SQL parameters.
                cmd.CommandText = string.Format(query, "paramValue2", 0, "paramValue4", "@cmd1PublicKey", "paramValue5", "@cmd2PublicKey", "paramValue1", "ssh_cmd");
                cmd.Parameters.AddWithValue("@cmd1PublicKey", cmd1PublicKey);
                cmd.Parameters.AddWithValue("@cmd2PublicKey", cmd2PublicKey);
                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Because "107" is a string, this call resolves to the string overload. It writes
                // 107 into `paramValue3` of the `nas_mode` row and waits up to 90000 ms, allowing
                // 20 extra failed attempts, for the controller to set it to 0.
                MelsaNiaController.UpdateAndWaitResult res = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "107", "paramValue1", "nas_mode", 90000, 0, 20);
                switch (res)
                {
                    case MelsaNiaController.UpdateAndWaitResult.Timeout:
                    case MelsaNiaController.UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to apply public SSH keys for ssh_cmd. Result: {0}", res.ToString()));
                    case MelsaNiaController.UpdateAndWaitResult.Success:
                    default:
                        // After processing, the controller replaces the public key in
                        // `paramValue4` with a result text. Anything of two or more characters
                        // that does not start with "OK" is treated as a rejected key. Results
                        // shorter than two characters pass this check.
                        var keyProcessResult1 = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
                        if (keyProcessResult1 == null)
                        {
                            throw new InvalidOperationException("Failed to read data from DB [sshCmd1keyProcessResult]");
                        }
                        if (keyProcessResult1.Length >= 2 && keyProcessResult1.Substring(0, 2) != "OK")
                        {
                            throw new InvalidOperationException(string.Format("Failed to update public SSH key for ssh_cmd 1. Result:{0}", keyProcessResult1));
                        }
                        var keyProcessResult2 = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
                        if (keyProcessResult2 == null)
                        {
                            throw new InvalidOperationException("Failed to read data from DB [sshCmd2keyProcessResult]");
                        }
                        if (keyProcessResult2.Length >= 2 && keyProcessResult2.Substring(0, 2) != "OK")
                        {
                            throw new InvalidOperationException(string.Format("Failed to update public SSH key for ssh_cmd 2. Result:{0}", keyProcessResult2));
                        }
                        Program.Log.Debug("SSH keys for ssh_cmd was updated successfully.");

                        // The private keys are stored as well, because `rebootBySSHCmd` later
                        // reads `_cmd1_private_key`-style params to log in.
                        var paramsToUpdate = new Dictionary<string, object>()
                        {
                            {"_cmd1_private_key", Base64.EncodeTo64(cmd1PrivateKey)},
                            {"_cmd1_public_key", Base64.EncodeTo64(cmd1PublicKey)},
                            {"_cmd1_public_key_id", keyProcessResult1},
                            {"_cmd2_private_key", Base64.EncodeTo64(cmd2PrivateKey)},
                            {"_cmd2_public_key", Base64.EncodeTo64(cmd2PublicKey)},
                            {"_cmd2_public_key_id", keyProcessResult2}
                        };
                        UpdateParams(paramsToUpdate);
                        break;
                }
            }
        }

        /// <summary>
        /// Regenerates both the `ssh_cmd` keys and the communication keys. It returns false without
        /// doing anything when no SSH tunnel exists.
        /// </summary>
        private bool generateNewRSAKeys()
        {
            if (_sshTunnel == null)
            {
                return false; // controller not tuning
            }

            sendSSHKeysForCommands(true);
            generateAndSaveSSHKeysForCommunication(true);
            return true;
        }

        /// <summary>
        /// Logs into the controller as user "nas" with the private key stored under `keyParam`, and
        /// reads the shell output until it stops. Empty key params throw `InvalidDataException`,
        /// and connection errors from SSH.NET propagate. The method otherwise returns true.
        /// </summary>
        private bool rebootBySSHCmd(string keyParam)
        {
            Program.Log.InfoFormat("Restarting controller by SSH {0}", keyParam);
            delayDissconnection(10, true);
            var sshCmdKey = _dataHolder.Params.Value.GetParam(keyParam);
            if(string.IsNullOrEmpty(sshCmdKey))
            {
                throw new InvalidDataException(Properties.Resources.EmptySshPrivateKey);
            }
            if (Base64.IsBase64(sshCmdKey))
            {
                sshCmdKey = Base64.DecodeFrom64(sshCmdKey);
            }

            PrivateKeyFile keyFile;
            // `PrivateKeyFile` parses the key while the stream is open, so the stream can be
            // disposed right after construction.
            using (var cmdkey0Stream = new MemoryStream(Encoding.ASCII.GetBytes(sshCmdKey)))
            {
                keyFile = new PrivateKeyFile(cmdkey0Stream);
            }

            var keyFiles = new[] { keyFile };
            var authMethods = new List<AuthenticationMethod>();
            authMethods.Add(new PrivateKeyAuthenticationMethod("nas", keyFiles));

            var sshcmdClient = new SshClient(new ConnectionInfo(_dataHolder.Params.Value.GetParam("_ip"), "nas", authMethods.ToArray()));
            sshcmdClient.Connect();

            var shellStream = sshcmdClient.CreateShellStream("", 0, 0, 0, 0, 0);

            string receiveDataString;
            // `ReadLine` returns null when no full line arrives within 5 seconds, which ends the
            // loop when the controller goes quiet.
            while ((receiveDataString = shellStream.ReadLine(TimeSpan.FromSeconds(5))) != null)
            {
                Program.Log.DebugFormat("From SSH: {0}", receiveDataString);
                // Either marker means the controller is about to restart. All connections are
                // closed and a link-lost event is raised before the device drops.
                if (receiveDataString.Contains("**END**") || receiveDataString.Contains("Warning, will be REBOOT"))
                {
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Properties.Resources.OnDemand);
                    break;
                }
            }

            shellStream.Close();
            sshcmdClient.Disconnect();
            return true;
        }

        /// <summary>
        /// Writes an integer to a single row selected by `clauseField`/`clauseValue`, then polls it
        /// every 500 ms. It succeeds when the value equals `waitingResult`, or when `waitingResult`
        /// is -1 and the value differs from `newValue`. A null or non-integer read returns Failure
        /// at once. Running past `timeout` ms returns Timeout.
        /// </summary>
        private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, int newValue, 
                                                                    string clauseField, string clauseValue, int timeout, int waitingResult = -1)
        {
            DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);
            DateTime firsTime = DateTime.Now;
            while (true)
            {
                if ((DateTime.Now - firsTime).TotalMilliseconds > timeout)
                {
                    return UpdateAndWaitResult.Timeout;
                }
                string value = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
                if (value == null)
                {
                    return MelsaNiaController.UpdateAndWaitResult.Failure;
                }
                int valueAsInt32;
                if (!Int32.TryParse(value, out valueAsInt32))
                {
                    return MelsaNiaController.UpdateAndWaitResult.Failure;
                }
                if (valueAsInt32 == waitingResult || (waitingResult == -1 && valueAsInt32 != newValue))
                {
                    return MelsaNiaController.UpdateAndWaitResult.Success;
                }
                Program.Log.DebugFormat("Still waiting for change. Waiting result = {0}, current value = {1}", waitingResult, valueAsInt32);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// A string-valued variant that tolerates trouble. Each poll after `timeout` has elapsed,
        /// and each null read, counts as a failed attempt. Only after more than `maxFailAttempts`
        /// of them is Timeout or Failure returned. With 20 attempts and 500 ms sleeps, a stalled
        /// field is polled about 10 s past the timeout.
        /// </summary>
        private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, string newValue,
                                                                    string clauseField, string clauseValue, int timeout, int waitingResult = -1, int maxFailAttempts = 20)
        {
            DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);
            DateTime firsTime = DateTime.Now;
            int failAttempts = 0;
            while (true)
            {
                if ((DateTime.Now - firsTime).TotalMilliseconds > timeout)
                {
                    if (++failAttempts > maxFailAttempts)
                    {
                        return UpdateAndWaitResult.Timeout;
                    }
                    Program.Log.InfoFormat("updateFieldAndWaitUntilChanged timeout, attempt {0}/{1}", failAttempts, maxFailAttempts);
                }
                string value = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
                if (value == null)
                {
                    if (++failAttempts > maxFailAttempts)
                    {
                        return UpdateAndWaitResult.Failure;
                    }
                    Program.Log.InfoFormat("updateFieldAndWaitUntilChanged failure, attempt {0}/{1}", failAttempts, maxFailAttempts);
                }
                // `waitingResult` is compared as text. For example, 0 matches only the exact
                // string "0", not "00" or " 0".
                if (value == waitingResult.ToString() || (waitingResult == -1 && value != newValue))
                {
                    return MelsaNiaController.UpdateAndWaitResult.Success;
                }
                Program.Log.Debug("Still waiting for change");
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Wait for change of value
        /// </summary>
        /// <param name="tableName">Table name</param>
        /// <param name="field">Field name</param>
        /// <param name="newValue">value to be applied</param>
        /// <param name="timeout">Max time to wait for change</param>
        /// <param name="waitingResult">
        /// If the value is -1, then it will wait until the value changes to another value than the written value</param>
        /// <returns>
        /// Result of waiting for the change
        /// </returns>
        private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, int newValue,
                                                                    int timeout, int waitingResult = -1)
        {
            // Same as the keyed integer variant, but the update and read carry no WHERE clause, so
            // they target the table's whole field rather than a chosen row.
            DbUtils.UpdateField(_dbConnection, tableName, field, newValue);
            DateTime firsTime = DateTime.Now;
            while (true)
            {
                if ((DateTime.Now - firsTime).TotalMilliseconds > timeout)
                {
                    return UpdateAndWaitResult.Timeout;
                }
                string value = DbUtils.ReadField(_dbConnection, tableName, field);
                if (value == null)
                {
                    return UpdateAndWaitResult.Failure;
                }
                int valueAsInt32;
                if (!Int32.TryParse(value, out valueAsInt32))
                {
                    return UpdateAndWaitResult.Failure;
                }
                if (valueAsInt32 == waitingResult || (waitingResult == -1 && valueAsInt32 != newValue))
                {
                    return UpdateAndWaitResult.Success;
                }
                Program.Log.DebugFormat("Still waiting for change from current value {0} to {1}", value, waitingResult);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Rebuilds `kdVirtualReaders` from scratch. All rows are deleted, then every virtual
        /// reader of every numbered window is inserted. Readers whose target reader is missing or
        /// unnumbered are skipped with a warning.
        /// </summary>
        private void sendVirtualReadersCfg()
        {
            delayDissconnection(20, true);

            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("DELETE FROM {0}", "kdVirtualReaders");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            // Numbers already in use are collected before the loop, so readers without a number
            // get free numbers that do not collide with existing ones.
            var winda = findAllIoxWindas();
            var usedNumVirtualRdrs = findUserNumVirtualRdrs();
            foreach (var w in winda.OrderBy(val => val.Parameters.GetParamAsInt32("_number")))
            {
                if (w.Number == null)
                {
                    continue;
                }
                // All inserts for one window are appended into a single command text and run as
                // one batch.
                using (var cmd = _dbConnection.CreateCommand())
                {
                    foreach (KeyValuePair<string, VirtualReader> item in ((IoxWinda)w).VirtualReaders)
                    {
                        string rdrId = item.Value.Parameters.GetParam("_reader_id");
                        var reader = findChild<Reader>(rdrId);
                        if (reader == null || reader.Number == null)
                        {
                            Program.Log.WarnFormat("Cannot find reader RdrId: {0}", rdrId);
                            continue;
                        }

                        int vrNumber = getNumVirtualRdr(item.Value, usedNumVirtualRdrs);
                        // The new number is added to the set right away, so the next unnumbered
                        // reader in the same run gets a different one.
                        usedNumVirtualRdrs.Add(vrNumber);

                        // Each window gets a block of 16 outputs after a base of 136. For example,
                        // window 2 with `_num_out` 3 gives 136 + 16*(2-1) + 3 - 1 = 154.
                        int numOut = 136 + (16 * (w.Number.Value - 1)) + item.Value.Parameters.GetParamAsInt32("_num_out") - 1;
                        cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5},{6},{7},{8});\r\n",
                            "kdVirtualReaders", "numRdr", "numVirtualRdr", "numOut", "timeOut",
                            reader.Number.Value, vrNumber, numOut, item.Value.Parameters.GetParamAsInt32("_time_out"));
                    }

                    // Windows with no valid virtual readers leave the text empty, and no command
                    // is sent for them.
                    if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                    {
                        DbUtils.ExecuteNonQueryAndLog(cmd);
                    }
                }
            }
        }

        /// <summary>
        /// Syncs zones for this controller's parent site. Zones not in the list are deleted, while
        /// inputs and outputs are cleared for all zones. Each zone is then written again, and the
        /// controller is triggered to apply.
        /// </summary>
        private void sendZonesCfg()
        {
            delayDissconnection(20, true);
            var zonesParams = ZoneStorage.Instance.GetZonesRelatedToSite(_dataHolder.Params.Value.GetParam("parent_id"));
            // For zones numbered 1 and 4, `ids` is "1,4", which gives DELETE FROM axxZones WHERE
            // id NOT IN (1,4). An empty list deletes every zone row instead, because NOT IN () is
            // not valid SQL.
            string ids = string.Join(",", zonesParams.Select(z => z.GetParam("_number")).ToArray());
            using (var cmd = _dbConnection.CreateCommand())
            {
                if (string.IsNullOrEmpty(ids))
                {
                    cmd.CommandText = string.Format("DELETE FROM {0};\r\n", "axxZones");
                }
                else
                {
                    cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} NOT IN ({2});\r\n", "axxZones", "id", ids);
                }
                cmd.CommandText += string.Format("DELETE FROM {0};\r\n", "axxZonesInputs");
                cmd.CommandText += string.Format("DELETE FROM {0};", "axxZonesOutputs");

                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            foreach (var z in zonesParams)
            {
                sendZoneConfig(z);
            }
        
            // Writes `TCP_DEFAULT_TIMEOUT` into `extOpt` and waits up to `APPLY_TIMEOUT` for the
            // controller to report 202. The returned result is not inspected here.
            updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202);
        }

        /// <summary>
        /// Deletes one zone's input and output rows. A zone number of 0 is only logged, and the
        /// deletes still run with id 0. The method always returns true.
        /// </summary>
        private bool removeZoneInputsAndOutputsConfig(Msg zoneParams)
        {
            var zoneId = zoneParams.GetParamAsInt32("_number");
            if (zoneId == 0)
            {
                Program.Log.Info("Wrong zone number");
            }
            string query = "DELETE FROM {0} WHERE {1}={2};\r\n";
            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format(query, "axxZonesInputs", "id_strefy", zoneId);
                cmd.CommandText += string.Format(query, "axxZonesOutputs", "id_strefy", zoneId);
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            return true;
        }

        /// <summary>
        /// Upserts the zone row, then appends one output row per usable output. Outputs marked
        /// unused, outputs not found, outputs owned by another controller, and outputs numbered 0
        /// are skipped. Inputs and readers are written afterwards in separate batches.
        /// </summary>
        private void sendZoneConfig(Msg zone)
        {
            int zoneNumber = zone.GetParamAsInt32("_number");
            string zoneName = zone.GetParam("name");
          
            using (var cmd = _dbConnection.CreateCommand())
            {
                // Names are cut to 64 characters. For example, a 70-character name keeps its first
                // 64.
                if (zoneName.Length > 64)
                {
                    zoneName = zoneName.Substring(0, 64);
                }

                // ON DUPLICATE KEY UPDATE keeps existing zone rows, which `sendZonesCfg` did not
                // delete, and only refreshes their name.
                cmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}) VALUES ({3},{4}) ON DUPLICATE KEY UPDATE {2}={4};\r\n",
                    "axxZones", "id", "nazwa", zoneNumber, "@zoneName");
                cmd.Parameters.AddWithValue("@zoneName", zoneName);
                int outputsCount = zone.GetParamAsInt32("OUTPUTS.id.count");
                for (int i = 0; i < outputsCount; i++)
                {
                    string outputId = zone.GetParam("OUTPUTS", "id", i);
                    Msg outputParams;
                    if (MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "use", i) == 0 ||
                        !_controllersDataQuery.tryGetChildParams("MELSANIA_OUTPUT", outputId, out outputParams) ||
                        outputParams.GetParam("parent_id") != _dataHolder.Params.Value.SourceId)
                    {
                        continue;
                    }
                    int typIdDevice = 0;
                    int outputNumber = outputParams.GetParamAsInt32("_number");
                    if (outputNumber == 0)
                        continue;

                    // `typIdDevice` is always 0 here, so the row id equals the output number. For
                    // example, output 5 gives 5.
                    int outNumInZone = 10000 * typIdDevice + outputNumber;
                    int time = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "time", i);
                    int type = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "typ", i);
                    string nazwa2 = MsgUtils.GetParam(outputParams, "name", 128);

                    cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) VALUES ({9}, {10}, {11}, {12}, {13}, {14}, {15}, {16});\r\n",
                        "axxZonesOutputs", "id", "id_strefy", "id_dev", "id_out", "time_sec", "typ", "nazwa", "numerWyjscia",
                        outNumInZone, zoneNumber, 0, 0, time, type, "@outputName" + i, outputNumber);
                    // The parameter name carries the loop index so each output in the batch binds
                    // its own name value.
                    cmd.Parameters.AddWithValue("@outputName" + i, nazwa2);
                }

                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }
            }

            sendPartZoneConfig(zone, zoneNumber, "INPUTS");
            sendPartZoneConfig(zone, zoneNumber, "READERS");
        }

        /// <summary>
        /// Appends one `axxZonesInputs` row for each usable entry in the zone's `tableName` list,
        /// which is "INPUTS" or "READERS". Entries of another type, entries not found, entries
        /// owned by another controller, entries numbered 0, and entries marked unused are skipped.
        /// </summary>
        private void sendPartZoneConfig(Msg zone, int zoneNumber, string tableName)
        {
            int sensorsCount = MsgUtils.GetParamAsInt32(zone, tableName, "id", "count");
            using (var cmd = _dbConnection.CreateCommand())
            {
                for (int i = 0; i < sensorsCount; i++)
                {
                    string sensorId = zone.GetParam(tableName, "id", i);
                    string type = zone.GetParam(tableName, "type", i);
                    if (type != "MELSANIA_INPUT" && type != "MELSANIA_READER")
                    {
                        continue;
                    }
                    Msg sensorParams;
                    if (!_controllersDataQuery.tryGetChildParams(type, sensorId, out sensorParams) ||
                        sensorParams.GetParam("parent_id") != _dataHolder.Params.Value.SourceId)
                    {
                        continue;
                    }
                    int activeDeviceConfigDeviceType = 0;

                    int number = sensorParams.GetParamAsInt32("_number");
                    if (number == 0)
                    {
                        continue;
                    }

                    if (type == "MELSANIA_READER")
                    {
                        // Readers are shifted by `MIN_VIRTUAL_READER_NUMBER`. This places them in
                        // the virtual-reader number range, so they cannot clash with input numbers
                        // in the same table.
                        number += MIN_VIRTUAL_READER_NUMBER;
                    }

                    if (MsgUtils.GetParamAsInt32(zone, tableName, "use", i) == 0)
                    {
                        continue;
                    }

                    // With the device type fixed at 0, the row id equals `number`, already shifted
                    // for readers.
                    int sensorNumInZone = 10000 * activeDeviceConfigDeviceType + number;
                    string name = MsgUtils.GetParam(sensorParams, "name", 128);
                    cmd.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "axxZonesInputs", "id", "id_strefy", "id_urzadzenia", "numerWejscia", "aktywny", "nazwa",
                        sensorNumInZone, zoneNumber, activeDeviceConfigDeviceType, number, 1, "@sensorName" + i);
                    // Parameter names carry the index. This call is separate from
                    // `sendZoneConfig`, so names such as `@sensorName0` cannot clash with
                    // `@outputName0`.
                    cmd.Parameters.AddWithValue("@sensorName" + i, name);
                }
                if (!string.IsNullOrWhiteSpace(cmd.CommandText))
                {
                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }
            }
        }

        /// <summary>
        /// Gathers every virtual reader number already assigned across all windows. Readers without
        /// a number are left out.
        /// </summary>
        private HashSet<int> findUserNumVirtualRdrs()
        {
            HashSet<int> usedNumVirtualRdrs = new HashSet<int>();
            foreach (var window in findAllIoxWindas())
            {
                foreach (VirtualReader virtualReader in ((IoxWinda)window).VirtualReaders.Values)
                {
                    if (virtualReader.Number != null)
                    {
                        usedNumVirtualRdrs.Add(virtualReader.Number.Value);
                    }
                }
            }
            return usedNumVirtualRdrs;
        }

        /// <summary>
        /// Returns the reader's existing number. If it has none, the method picks the lowest free
        /// number from `MIN_VIRTUAL_READER_NUMBER` upward, stores it on the reader and sends an
        /// update event, so the number survives later runs. For example, if MIN and MIN+1 are used,
        /// MIN+2 is chosen. The caller must add the result to the set.
        /// </summary>
        private int getNumVirtualRdr(VirtualReader vr, HashSet<int> usedNumVirtualRdrs)
        {
            if (vr.Number != null)
            {
                return vr.Number.Value;
            }
            int numVirtualRdr = MIN_VIRTUAL_READER_NUMBER;
            while (true)
            {
                if (!usedNumVirtualRdrs.Contains(numVirtualRdr))
                {
                    vr.Parameters.SetParam("_num_virtual_rdr", numVirtualRdr);
                    _dataHolder.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(vr.Parameters.SourceType, vr.Parameters.SourceId, new Dictionary<string, object>()
                    {
                        { "_num_virtual_rdr", numVirtualRdr }
                    }));
                    return numVirtualRdr;
                }
                numVirtualRdr++;
            }
        }

       
        /// <summary>
        /// Writes settings for every known input and deactivates addresses 1 to 24 that have no
        /// input. Only after that does it ask the controller to apply, so the apply sees the
        /// complete table.
        /// </summary>
        private void sendInputsCfg()
        {
            delayDissconnection(20, true);
            foreach (var inputParams in findAllInputs())
            {
                writeInputSettings(inputParams);
            }

            for (int i = 1; i <= 24; i++)
            {
                if (findInputByAddress(i) == null)
                {
                    deactivateInput(i);
                }
            }

            updateInputSettingsInController();
        }

        private void updateInputSettingsInController()
        {
            // Sets the `sensorsNas` flag so the controller knows which table changed. The apply is
            // then triggered by writing 2001 to `extOpt` and waiting for 203.
            DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "sensorsNas", 1);
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, APPLY_TIMEOUT, 203);
            switch (res)
            {
                case UpdateAndWaitResult.Timeout:
                case UpdateAndWaitResult.Failure:
                    throw new InvalidOperationException(string.Format("Failed to update inputs settings. Reason: {0}", res));
                case UpdateAndWaitResult.Success:
                    Program.Log.Debug("Inputs settings were applied");
                    break;
            }
        }

        /// <summary>
        /// Updates the `sensorsNas` row whose `numerWej` equals the input's `_number`. A blocked
        /// input (`_blocked` = 1) is written with mode 0 whatever its `_mode` is. Entry and exit
        /// delays are sent only when `_action` is 2, and are 0 otherwise.
        /// </summary>
        private void writeInputSettings(BaseChild input)
        {
            int mode;
            var blockedAsInt32 = input.Parameters.GetParamAsInt32("_blocked");
            var isBlocked = blockedAsInt32 == 1;
            if (isBlocked)
            {
                mode = 0;
            }
            else
            {
                mode = input.Parameters.GetParamAsInt32("_mode");
            }

            ushort action = (ushort)input.Parameters.GetParamAsInt32("_action");
            int entryDelay = 0;
            int exitDelay = 0;
            if (action == 2)
            {
                entryDelay = input.Parameters.GetParamAsInt32("_entry_delay");
                exitDelay = input.Parameters.GetParamAsInt32("_exit_delay");
            }
            int sensitivity = input.Parameters.GetParamAsInt32("_sensitivity");

            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12}
							WHERE {13} = {14}",
                        "sensorsNas", "konfWej", mode, "blockRdrBits", buildBlockRdrBitsParam(input),
                        "action", action, "entry_delay", entryDelay, "exit_delay", exitDelay, "sensitivity", sensitivity,
                        "numerWej", input.Parameters.GetParam("_number"));
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            ((Input)input).UpdateBlocked(isBlocked);
        }

        /// <summary>
        /// Builds the `blockRdrBits` value from the input's `READER` list. Each reader's number
        /// minus one is passed as the bit index to `BitUtils.SetBit`, so reader 1 maps to index 0.
        /// Readers that are not found or have no number add nothing.
        /// </summary>
        private int buildBlockRdrBitsParam(BaseChild input)
        {
            var blockRdrBits = 0;
            int count = input.Parameters.GetParamAsInt32("READER.id.count");
            for (int i = 0; i < count; i++)
            {
                string readerRowIndex = string.Format("READER.id.{0}", i);
                string readerId = input.Parameters.GetParam(readerRowIndex);

                var reader = findChild<Reader>(readerId);
                if (reader != null && reader.Number != null)
                {
                    blockRdrBits = BitUtils.SetBit(blockRdrBits, reader.Number.Value - 1, true);
                }
            }

            return blockRdrBits;
        }

        /// <summary>
        /// Writes every reader and deactivates unused addresses from 1 to `MAX_READER_ADDR`, then
        /// applies the changes in one step, in the same pattern as `sendInputsCfg`.
        /// </summary>
        private void sendReadersCfg()
        {
            delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, true);
            foreach (var reader in findAllReaders())
            {
                writeReaderSettings(reader);
            }

            for (int i = 1; i <= MAX_READER_ADDR; i++)
            {
                if (findReaderByAddress(i) == null)
                {
                    deactivateReader(i);
                }
            }

            updateReaderSettingsInController();
        }

        /// <summary>
        /// Always sets the `kdReaders` change flag. Passing `update2001` false skips the apply
        /// trigger and the wait, which leaves the apply to a later call. Timeout or Failure throws.
        /// </summary>
        private void updateReaderSettingsInController(bool update2001 = true)
        {
            DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 1);
            if (update2001)
            {
                var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, APPLY_TIMEOUT, 203);
                switch (res)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to apply settings of reader. Reason: {0}", res));
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Settings of reader was applied");
                        break;
                }
            }
        }
    }
}
