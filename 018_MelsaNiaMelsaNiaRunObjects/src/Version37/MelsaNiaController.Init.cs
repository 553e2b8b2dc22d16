/*
 * Pushes this controller's configuration into the device's MySQL tables and has the device apply
 * each change through a write-then-poll handshake. The SSH key methods load stored key pairs from
 * the parameter holder and regenerate them when incomplete or forced. They write the public keys
 * into gc_scripts, put a command into paramValue3 of the nas_mode row, wait for it to read back 0,
 * and then save keys and device replies as base64 parameters. The zone, input and reader senders
 * rewrite their tables and then set kdUpdateConf until extOpt reaches a reply value. All of them
 * share _dbConnection and block the calling thread with 500 ms sleeps, while rebootBySSHCmd logs
 * into the device over SSH instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using Renci.SshNet;
using JaldeRen;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using COMM.CORE_MESSAGE_v401;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    using TLongPollingResult = KeyValuePair<KeyValuePair<string, string>, Dictionary<string, object>>;

    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Makes sure the device holds the public key of the pair used for the communication link.
        /// If the private key, public key or key id is empty, or forceGenerateNewKeys is set, a
        /// fresh pair is created. Otherwise the stored id is compared with the id the device
        /// reports, and the method returns early when they match. Throws InvalidOperationException
        /// on failed reads, a timeout or a device reply that is not OK. Parameters are saved only
        /// after the device accepts the key.
        /// </summary>
        private void generateAndSaveSSHKeysForCommunication(bool forceGenerateNewKeys = false)
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                var privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
                var publicKey = _dataHolder.Params.Value.GetParam("_ssh_public_key");
                var publicKeyId = _dataHolder.Params.Value.GetParam("_ssh_public_key_id");
                // Values may be stored raw or base64 and are saved base64 at the end, so decoding
                // here gives plain key text for both comparison and upload.
                if (Base64.IsBase64(privateKey))
                    privateKey = Base64.DecodeFrom64(privateKey);
                if (Base64.IsBase64(publicKey))
                    publicKey = Base64.DecodeFrom64(publicKey);

                // Any missing part makes the stored pair unusable, so the whole pair is replaced.
                // The id is not generated here; it comes back from the device after upload.
                if ((string.IsNullOrEmpty(privateKey)
                     || string.IsNullOrEmpty(publicKey)
                     || string.IsNullOrEmpty(publicKeyId))
                    || forceGenerateNewKeys)
                {
                    var generator = new SshKeyGenerator(2048);
                    privateKey = generator.ToPrivateKey();
                    publicKey = generator.ToRfcPublicKey();
                }
                else
                {
                    // The nas_mode row reports the id of the key the device holds in paramValue5.
                    // The same column is read again after upload to get the new id or an error
                    // text.
                    var publicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
                    if (null == publicKeyIdInController)
                        throw new InvalidOperationException("Failed to read data from DB [sshPublicKeyIdInController]");
                    // Equal non-empty ids mean nothing is written and no disconnect happens. When
                    // they differ, the already stored pair is uploaded again rather than a new one
                    // being generated.
                    if (!string.IsNullOrEmpty(publicKeyId) && publicKeyIdInController == publicKeyId)
                    {
                        Program.Log.DebugFormat("SSH public key does not need to be updated ({0})", publicKeyIdInController);
                        return;
                    }
                    Program.Log.DebugFormat("SSH public key ID in controller ({0}) is different than saved in local DB ({1})", publicKeyIdInController, publicKeyId);
                }

                // Called before the upload and before the wait of up to 60 s below.
                delayDissconnection(30);
                var sqlUpdate = "UPDATE {0} SET {1} = @publicKey WHERE {2} = '{3}'";
                cmd.CommandText = string.Format(sqlUpdate, "gc_scripts", "paramValue5", "id", 1);
                // The key text goes in as a parameter, so its characters need no escaping inside
                // the formatted SQL.
                cmd.Parameters.AddWithValue("@publicKey", publicKey);

                DbUtils.ExecuteNonQueryAndLog(cmd);
                // Writes the command '100A' into paramValue3 and polls every 500 ms for up to
                // 60000 ms until the column reads exactly '0'. The string overload is needed
                // because '100A' is not an integer.
                UpdateAndWaitResult res = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "100A", "paramValue1", "nas_mode", 60000, 0);

                switch (res)
                {
                    // Both Timeout and Failure abort before anything is saved, with the result
                    // name in the message.
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to apply public SSH key. Result: {0}", res));
                    case UpdateAndWaitResult.Success:
                        var keyProcessResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
                        if (null == keyProcessResult)
                            throw new InvalidOperationException("Failed to read data from DB [keyProcessResult]");
                        // A reply of two or more characters that does not start with 'OK' counts
                        // as failure. Shorter replies, including an empty one, pass this check and
                        // are stored as the key id.
                        if (keyProcessResult.Length >= 2 && keyProcessResult.Substring(0, 2) != "OK")
                        {
                            throw new InvalidOperationException(string.Format("Failed to update public SSH key. {0}", keyProcessResult));
                        }

                        Program.Log.Debug("SSH key was updated successfully.");
                        // Keys are saved base64 encoded, and the device reply becomes the id used
                        // by the next comparison. The three _ssh_port_ values are reset to empty
                        // strings.
                        var dataToUpdate = new Dictionary<string, object>()
                        {
                            {"_ssh_private_key", Base64.EncodeTo64(privateKey)},
                            {"_ssh_public_key", Base64.EncodeTo64(publicKey)},
                            {"_ssh_public_key_id", keyProcessResult},
                            {"_ssh_port_tcp", string.Empty},
                            {"_ssh_port_db", string.Empty },
                            {"_ssh_port_web", string.Empty},
                        };
                        UpdateParams(dataToUpdate);

                        //Должно быть после обновления параметров в базе, чтобы не затерлись настройки ssh на новые
                        //(обработко сообщений будет после, синхронно этой функции)
                        if (null == _sshTunnel || forceGenerateNewKeys)
                        {
                            // Dropping every connection with needResetSync brings the link up
                            // again. This only happens when no tunnel exists yet or the keys were
                            // forcibly replaced, so re-uploading the same pair keeps the current
                            // link.
                            safeCloseAllConnectionsAndGenerateLinkLost(needResetSync: true, description: MelsaNiaRun.Properties.Resources.DisconnectToConnectWithSSH);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Runs the same handshake as the communication keys, but for two independent pairs stored
        /// under _cmd1_ and _cmd2_, whose public keys sit in paramValue4 and paramValue5 of the
        /// ssh_cmd row. If any of the six stored values is empty, or regeneration is forced, both
        /// pairs are regenerated together. Success here never drops connections.
        /// </summary>
        private void sendSSHKyesForCommands(bool forceGenerateNewKeys = false)
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                var cmd1_privateKey = _dataHolder.Params.Value.GetParam("_cmd1_private_key");
                var cmd1_pubKey = _dataHolder.Params.Value.GetParam("_cmd1_public_key");
                var cmd1_pubKeyId = _dataHolder.Params.Value.GetParam("_cmd1_public_key_id");

                var cmd2_privateKey = _dataHolder.Params.Value.GetParam("_cmd2_private_key");
                var cmd2_pubKey = _dataHolder.Params.Value.GetParam("_cmd2_public_key");
                var cmd2_pubKeyId = _dataHolder.Params.Value.GetParam("_cmd2_public_key_id");
                if (Base64.IsBase64(cmd1_privateKey))
                    cmd1_privateKey = Base64.DecodeFrom64(cmd1_privateKey);
                if (Base64.IsBase64(cmd1_pubKey))
                    cmd1_pubKey = Base64.DecodeFrom64(cmd1_pubKey);

                if (Base64.IsBase64(cmd2_privateKey))
                    cmd2_privateKey = Base64.DecodeFrom64(cmd2_privateKey);
                if (Base64.IsBase64(cmd2_pubKey))
                    cmd2_pubKey = Base64.DecodeFrom64(cmd2_pubKey);

                if ((string.IsNullOrEmpty(cmd1_privateKey)
                     || string.IsNullOrEmpty(cmd1_pubKey)
                     || string.IsNullOrEmpty(cmd1_pubKeyId)
                     || string.IsNullOrEmpty(cmd2_privateKey)
                     || string.IsNullOrEmpty(cmd2_pubKey)
                     || string.IsNullOrEmpty(cmd2_pubKeyId))
                    || forceGenerateNewKeys)
                {
                    // Each pair gets its own generator, so the two pairs differ. Both public keys
                    // are produced with an empty string passed to ToRfcPublicKey.
                    var genenerator = new SshKeyGenerator(2048);
                    cmd1_privateKey = genenerator.ToPrivateKey();
                    cmd1_pubKey = genenerator.ToRfcPublicKey(string.Empty);

                    var genenerator2 = new SshKeyGenerator(2048);
                    cmd2_privateKey = genenerator2.ToPrivateKey();
                    cmd2_pubKey = genenerator2.ToRfcPublicKey(string.Empty);
                }
                else
                {
                    var cmd1PublicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
                    if (null == cmd1PublicKeyIdInController)
                        throw new InvalidOperationException("Failed to read data from DB [cmd1PublicKeyIdInController]");

                    var cmd2PublicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
                    if (null == cmd2PublicKeyIdInController)
                        throw new InvalidOperationException("Failed to read data from DB [cmd2PublicKeyIdInController]");
                    
                    // The upload is skipped only when both ids are non-empty and both match the
                    // device. A single mismatch re-sends both public keys.
                    if (!string.IsNullOrEmpty(cmd1_pubKeyId) 
                        && cmd1PublicKeyIdInController == cmd1_pubKeyId
                        && !string.IsNullOrEmpty(cmd2_pubKeyId)
                        && cmd2PublicKeyIdInController == cmd2_pubKeyId)
                    {
                        Program.Log.DebugFormat("SSH public keys for ssh_cmd does not need to be updated. (1 - {0}, 2 - {1})", cmd1_pubKeyId, cmd2_pubKeyId);
                        return;
                    }
                    // These checks only log which key differs; both keys are uploaded regardless.
                    if (cmd1PublicKeyIdInController != cmd1_pubKeyId)
                    {
                        Program.Log.DebugFormat("SSH public key ID for command 1 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.", cmd1PublicKeyIdInController, cmd1_pubKeyId);
                    }
                    if (cmd2PublicKeyIdInController != cmd2_pubKeyId)
                    {
                        Program.Log.DebugFormat("SSH public key ID for command 2 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.", cmd2PublicKeyIdInController, cmd2_pubKeyId);
                    }
                }
                delayDissconnection(30);
                // One statement sets paramValue2 of the ssh_cmd row to '1' and writes both public
                // keys, so both are in place before the command below is issued.
                var sqlUpdate = "UPDATE {0} SET {1} = '{2}', {3} = @cmd1PubKey, {4} = @cmd2PubKey WHERE {5} = '{6}'";
                cmd.CommandText = string.Format(sqlUpdate, "gc_scripts", "paramValue2", 1,
                    "paramValue4", "paramValue5",
                    "paramValue1", "ssh_cmd");
                cmd.Parameters.AddWithValue("@cmd1PubKey", cmd1_pubKey);
                cmd.Parameters.AddWithValue("@cmd2PubKey", cmd2_pubKey);

                DbUtils.ExecuteNonQueryAndLog(cmd);
                // The command '107' goes to the nas_mode row, not the ssh_cmd row, and again waits
                // up to 60000 ms for paramValue3 to read '0'.
                UpdateAndWaitResult res = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "107", "paramValue1", "nas_mode", 60000, 0);

                switch (res)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(string.Format("Failed to apply public SSH keys for ssh_cmd. Result: {0}", res));
                    case UpdateAndWaitResult.Success:
                        // Each reply is checked separately with the same two-character 'OK' rule.
                        // If the second fails, nothing is saved, even though the first was
                        // accepted.
                        var keyProcessResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
                        if (null == keyProcessResult)
                            throw new InvalidOperationException("Failed to read data from DB [sshCmd1keyProcessResult]");
                        if (keyProcessResult.Length >= 2 && keyProcessResult.Substring(0, 2) != "OK")
                        {
                            throw new InvalidOperationException(string.Format("Failed to update public SSH key for ssh_cmd 1. Result:{0}", keyProcessResult));
                        }

                        var keyProcessResult2 = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
                        if (null == keyProcessResult2)
                            throw new InvalidOperationException("Failed to read data from DB [sshCmd2keyProcessResult]");
                        if (keyProcessResult2.Length >= 2 && keyProcessResult2.Substring(0, 2) != "OK")
                        {
                            throw new InvalidOperationException(string.Format("Failed to update public SSH key for ssh_cmd 2. Result:{0}", keyProcessResult2));
                        }

                        Program.Log.Debug("SSH keys for ssh_cmd was updated successfully.");
                        // All six values are saved in one UpdateParams call, and only after both
                        // replies passed. Each reply is stored as the id of its own key.
                        var dataToUpdate = new Dictionary<string, object>()
                        {
                            {"_cmd1_private_key", Base64.EncodeTo64(cmd1_privateKey)},
                            {"_cmd1_public_key", Base64.EncodeTo64(cmd1_pubKey)},
                            {"_cmd1_public_key_id", keyProcessResult},
                            {"_cmd2_private_key", Base64.EncodeTo64(cmd2_privateKey)},
                            {"_cmd2_public_key", Base64.EncodeTo64(cmd2_pubKey)},
                            {"_cmd2_public_key_id", keyProcessResult2},
                        };
                        UpdateParams(dataToUpdate);
                        break;
                }
            }
        }

        /// <summary>
        /// Forces new command keys first and new communication keys second. Only MySqlException
        /// becomes false; an InvalidOperationException from a failed handshake propagates. A
        /// MySqlException in the first step means the communication keys are never attempted.
        /// </summary>
        private bool generateNewRSAKeys()
        {
            try
            {
                sendSSHKyesForCommands(forceGenerateNewKeys: true);
                generateAndSaveSSHKeysForCommunication(forceGenerateNewKeys: true);
            }
            catch (MySqlException e)
            {
                Program.Log.ErrorFormat("Failed to send cfg. Exception was thrown. Exception: {0}", e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// keyParam is the name of the parameter holding the private key to log in with. An empty
        /// value throws InvalidDataException before any connection is made. The method returns true
        /// whenever it reaches the end, and connection errors from SshClient are thrown rather than
        /// returned as false.
        /// </summary>
        private bool rebootBySSHCmd(string keyParam)
        {
            Program.Log.InfoFormat("Restarting controller by SSH {0}", keyParam);
            delayDissconnection(10);

            var privateKey = _dataHolder.Params.Value.GetParam(keyParam);
            if (string.IsNullOrEmpty(privateKey))
                throw new InvalidDataException(MelsaNiaRun.Properties.Resources.EmptySshPrivateKey);

            if (Base64.IsBase64(privateKey))
                privateKey = Base64.DecodeFrom64(privateKey);

            // PrivateKeyFile reads the key from a stream, so the decoded text is wrapped as ASCII
            // bytes; the key is loaded in the constructor, inside the using block.
            PrivateKeyFile keyFile;
            using (var keyStream = new MemoryStream(Encoding.ASCII.GetBytes(privateKey)))
            {
                keyFile = new PrivateKeyFile(keyStream);
            }
            var keyFiles = new[] { keyFile };

            var authMethods = new List<AuthenticationMethod>();
            authMethods.Add(new PrivateKeyAuthenticationMethod("nas", keyFiles));
            // Connects as user 'nas' to the address in the _ip parameter, with private-key
            // authentication only.
            var connectioninfo = new ConnectionInfo(_dataHolder.Params.Value.GetParam("_ip"), "nas", authMethods.ToArray());
            var client = new SshClient(connectioninfo);
            client.Connect();
            // The shell is opened with an empty terminal name and zero sizes. Nothing is written
            // to it, so the loop only reads what the device prints after login.
            ShellStream stream = client.CreateShellStream("", 0, 0, 0, 0, 0);
            while (true)
            {
                // ReadLine returns null when no line arrives within 5 s, which ends the loop. The
                // method therefore finishes about 5 s after the device goes quiet.
                string read = stream.ReadLine(TimeSpan.FromSeconds(5));
                if (null == read)
                {
                    break;
                }
                Program.Log.DebugFormat("From SSH: {0}", read);
                // Seeing either marker closes all connections, with needResetSync and the OnDemand
                // description, and stops reading at once.
                if (read.Contains("**END**") || read.Contains("Warning, will be REBOOT"))
                {
                    safeCloseAllConnectionsAndGenerateLinkLost(needResetSync: true, description: MelsaNiaRun.Properties.Resources.OnDemand);
                    break;
                }
            }
            stream.Close();
            client.Disconnect();
            return true;
        }

        /// <summary>
        /// Writes newValue into the field of the row where clauseField equals clauseValue, then
        /// polls that field every 500 ms. It succeeds when the value equals waitingResult or, with
        /// the default of -1, when the value differs from newValue. A null read or a non-integer
        /// value gives Failure. Timeout is checked before each read and is returned once more than
        /// timeout ms have passed.
        /// </summary>
        private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, int newValue, string clauseField, string clauseValue, int timeout, int waitingResult = -1)
        {
            DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);
            var start = DateTime.Now;
            while (true)
            {
                if ((DateTime.Now - start).TotalMilliseconds > timeout)
                    return UpdateAndWaitResult.Timeout;

                var dbValueString = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
                if (null == dbValueString)
                    return UpdateAndWaitResult.Failure;
                int dbValue;
                if (!Int32.TryParse(dbValueString, out dbValue))
                    return UpdateAndWaitResult.Failure;

                // Example: with newValue 2000 and waitingResult 202, the readings 2000 or 5 keep
                // the loop polling, and 202 succeeds.
                if (dbValue == waitingResult || (waitingResult == -1 && dbValue != newValue))
                    return UpdateAndWaitResult.Success;

                Program.Log.Debug("Still waiting for change");
                System.Threading.Thread.Sleep(500);
            }
        }
        /// <summary>
        /// Text variant for commands that are not integers, such as '100A'. Values are compared as
        /// strings, so waitingResult 0 matches only the exact text '0'; '00' keeps polling. There
        /// is no parse step, so only a null read gives Failure.
        /// </summary>
        private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, string newValue, string clauseField, string clauseValue, int timeout, int waitingResult = -1)
        {
            DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);
            var start = DateTime.Now;
            while (true)
            {
                if ((DateTime.Now - start).TotalMilliseconds > timeout)
                    return UpdateAndWaitResult.Timeout;

                var dbValueString = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
                if (null == dbValueString)
                    return UpdateAndWaitResult.Failure;
                if (dbValueString == waitingResult.ToString() || (waitingResult == -1 && dbValueString != newValue))
                    return UpdateAndWaitResult.Success;

                Program.Log.Debug("Still waiting for change");
                System.Threading.Thread.Sleep(500);
            }
        }
        /// <summary>
        /// Variant that calls the DbUtils overloads taking no clause field or value; the
        /// kdUpdateConf handshakes use it. Its Success, Failure and Timeout rules match the integer
        /// variant.
        /// </summary>
        private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, int newValue, int timeout, int waitingResult = -1)
        {
            DbUtils.UpdateField(_dbConnection, tableName, field, newValue);
            var start = DateTime.Now;
            while (true)
            {
                if ((DateTime.Now - start).TotalMilliseconds > timeout)
                    return UpdateAndWaitResult.Timeout;

                var dbValueString = DbUtils.ReadField(_dbConnection, tableName, field);
                if (null == dbValueString)
                    return UpdateAndWaitResult.Failure;
                int dbValue;
                if (!Int32.TryParse(dbValueString, out dbValue))
                    return UpdateAndWaitResult.Failure;
                if (dbValue == waitingResult || (waitingResult == -1 && dbValue != newValue))
                    return UpdateAndWaitResult.Success;

                Program.Log.Debug("Still waiting for change");
                System.Threading.Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Rebuilds kdVirtualReaders from scratch: every row is deleted, then one row is inserted
        /// per virtual reader of each numbered IoxWinda. Unlike the zone, input and reader senders,
        /// it neither sets kdUpdateConf nor waits for the device.
        /// </summary>
        private void sendVirtualReadersCfg()
        {
            delayDissconnection(20);

            HashSet<int> usedNumVirtualRdrs;
            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("DELETE FROM {0}", "kdVirtualReaders");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            var iowindas = this.findAllIoxWindas();
            // Numbers are gathered from in-memory objects, not the emptied table, so numbers
            // already assigned stay reserved and new ones cannot collide with them.
            usedNumVirtualRdrs = findUserNumVirtualRdrs();
            // Windas are handled in order of their _number parameter, which decides which readers
            // get the lower free numbers. Windas whose Number is null are skipped.
            foreach (var winda in iowindas.OrderBy(val => val.Parameters.GetParamAsInt32("_number")))
            {
                if (winda.Number.HasValue)
                {
                    foreach (var kv in ((IoxWinda)winda).VirtualReaders)
                    {
                        var readerId = kv.Value.Parameters.GetParam("_reader_id");
                        var rdr = findChild<Reader>(readerId);
                        // A virtual reader that points at an unknown reader gets neither a row nor
                        // a number.
                        if (null == rdr)
                        {
                            Program.Log.WarnFormat("Cannot find reader RdrId: {0}", readerId);
                            continue;
                        }
                        var numVirtualRdr = getNumVirtualRdr(kv.Value, usedNumVirtualRdrs);
                        // Adding the number right away keeps the next unnumbered reader in this
                        // run from taking the same value.
                        usedNumVirtualRdrs.Add(numVirtualRdr);
                        // Each winda owns a block of 16 outputs starting at 136. Winda 1 with
                        // _num_out 1 gives 136 + 0 + 1 - 1 = 136, and winda 2 with _num_out 3
                        // gives 136 + 16 + 3 - 1 = 154.
                        var numOut = 136 + (16 * (winda.Number.Value - 1)) + kv.Value.Parameters.GetParamAsInt32("_num_out") - 1;
                        using (var cmd = _dbConnection.CreateCommand())
                        {
                            cmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5},{6},{7},{8})",
                                "kdVirtualReaders",
                                "numRdr",
                                "numVirtualRdr",
                                "numOut",
                                "timeOut",
                                rdr.Number.Value,
                                numVirtualRdr, //np 1001
                                numOut, //np 136
                                kv.Value.Parameters.GetParamAsInt32("_time_out")
                                );
                            DbUtils.ExecuteNonQueryAndLog(cmd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Synchronises axxZones with the zones related to this site's parent_id. Zones no longer
        /// listed are deleted and the rest are upserted, while both link tables are emptied and
        /// refilled zone by zone. Example: zone numbers 1 and 3 produce DELETE FROM axxZones WHERE
        /// id NOT IN (1,3).
        /// </summary>
        private void sendZonesCfg()
        {
            delayDissconnection(20);

            var zonesToSend = ZoneStorage.Instance.GetZonesRelatedToSite(_dataHolder.Params.Value.GetParam("parent_id"));
            var usedZoneNumbersString = string.Join(",", zonesToSend.Select(z => z.GetParamAsInt32("_number").ToString()).ToArray());
            using (var cmd = _dbConnection.CreateCommand())
            {
                // With no zones the list is empty, and NOT IN () would be invalid SQL, so every
                // zone row is deleted instead.
                if (string.IsNullOrEmpty(usedZoneNumbersString))
                {
                    cmd.CommandText = string.Format("DELETE FROM {0}", "axxZones");
                }
                else
                {
                    cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} NOT IN ({2})", "axxZones", "id", usedZoneNumbersString);
                }
                DbUtils.ExecuteNonQueryAndLog(cmd);

                cmd.CommandText = string.Format("DELETE FROM {0}", "axxZonesInputs");
                DbUtils.ExecuteNonQueryAndLog(cmd);

                cmd.CommandText = string.Format("DELETE FROM {0}", "axxZonesOutputs");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            foreach (var zone in zonesToSend)
            {
                // Each call also runs the apply handshake. Its bool result is ignored here, so a
                // failed zone does not stop the remaining zones.
                sendZoneConfig(zone);
            }
        }

        /// <summary>
        /// Deletes the input and output link rows whose id_strefy equals the zone's _number. A
        /// number of 0 is only logged, and the deletes still run with 0. Always returns true.
        /// </summary>
        private bool removeZoneInputsAndOutputsConfig(Msg zoneParams)
        {
            var zoneNumber = zoneParams.GetParamAsInt32("_number");
            if (zoneNumber == 0)
            {
                Program.Log.Info("Wrong zone number");
            }

            const string SQll_CLEAR_ZONE_TABLES = "DELETE FROM {0} WHERE {1}={2}";
            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = String.Format(SQll_CLEAR_ZONE_TABLES, "axxZonesInputs", "id_strefy", zoneNumber);
                DbUtils.ExecuteNonQueryAndLog(cmd);

                cmd.CommandText = String.Format(SQll_CLEAR_ZONE_TABLES, "axxZonesOutputs", "id_strefy", zoneNumber);
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            return true;
        }

        /// <summary>
        /// Upserts one zone row, inserts its output links and then its input and reader links, and
        /// asks the device to apply the zone tables. Returns whether extOpt changed from 2000 to
        /// 202 within TCP_DEFAULT_TIMEOUT; a timeout or failed read gives false, not an exception.
        /// </summary>
        private bool sendZoneConfig(Msg zone)
        {
            var zoneNumber = zone.GetParamAsInt32("_number");
            var zoneName = zone.GetParam("name");
            if (zoneName.Length > 64)
                zoneName = zoneName.Substring(0, 64);
            using (var cmd = _dbConnection.CreateCommand())
            {
                // ON DUPLICATE KEY UPDATE keeps an existing zone with this id and only changes its
                // name.
                cmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}) VALUES ({3},@zoneName) ON DUPLICATE KEY UPDATE {2}=@zoneName",
                    "axxZones",
                    "id",
                    "nazwa",
                    zoneNumber);
                cmd.Parameters.AddWithValue("@zoneName", zoneName);
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            {
                var numOfOutputs = zone.GetParamAsInt32("OUTPUTS.id.count");
                for (var i = 0; i < numOfOutputs; i++)
                {
                    var zoneOutputId = zone.GetParam("OUTPUTS", "id", i);
                    Msg outputConfig;
                    // An output is skipped if its use flag is 0, if _controllersDataQuery does not
                    // know it, or if it belongs to another controller. The checks short-circuit in
                    // that order, so outputConfig is read only after a successful lookup.
                    if (MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "use", i) == 0 || !_controllersDataQuery.tryGetChildParams("MELSANIA_OUTPUT", zoneOutputId, out outputConfig)
                        //игнорим чужие выходы
                        || (outputConfig.GetParam("parent_id") != _dataHolder.Params.Value.SourceId))
                    {
                        continue;
                    }
                    var idDev = 0; // Зонные таблицы отправляются только в нод 1
                    var idOut = outputConfig.GetParamAsInt32("_number");
                    if (idOut == 0)
                        continue; //обязательный параметр
                    // With idDev fixed at 0, the row id equals the output number: output 5 gives
                    // 10000 * 0 + 5 = 5. An output with _number 0 was skipped above.
                    var zoneOutputNumber = 10000 * idDev + idOut; //выходы занумерованы через 10000
                    var time = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "time", i);
                    var relayType = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "typ", i);
                    var name = MsgUtils.GetParam(outputConfig, "name", 128);
                    using (var cmd = _dbConnection.CreateCommand())
                    {
                        // id_dev and id_out are written as the literal 0, and the output number
                        // goes to numerWyjscia.
                        cmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) VALUES ({9}, {10}, {11}, {12}, {13}, {14}, @name, {15})",
                            "axxZonesOutputs",
                            "id",
                            "id_strefy",
                            "id_dev",
                            "id_out",
                            "time_sec",
                            "typ",
                            "nazwa",
                            "numerWyjscia",
                            //values
                            zoneOutputNumber,
                            zoneNumber,
                            //id_dev - всегда 0
                            0,
                            0,
                            time,
                            relayType,
                            idOut
                            );
                        cmd.Parameters.AddWithValue("@name", name);
                        DbUtils.ExecuteNonQueryAndLog(cmd);
                    }
                }
            }
            // Inputs and readers both go into axxZonesInputs, after the outputs have been written.
            sendPartZoneConfig(zone, zoneNumber, "INPUTS");
            sendPartZoneConfig(zone, zoneNumber, "READERS");

            return updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2000, TCP_DEFAULT_TIMEOUT, 202) == UpdateAndWaitResult.Success;
        }

        /// <summary>
        /// Adds the links from one section of the zone message to axxZonesInputs. An entry is
        /// inserted only if it is typed MELSANIA_INPUT or MELSANIA_READER, known to
        /// _controllersDataQuery, owned by this controller, has a non-zero _number and has a
        /// non-zero use flag.
        /// </summary>
        private void sendPartZoneConfig(Msg zone, int zoneNumber, string tableName)
        {
            var numOfParts = MsgUtils.GetParamAsInt32(zone, tableName, "id", "count");
            for (var i = 0; i < numOfParts; i++)
            {
                var ioObjId = zone.GetParam(tableName, "id", i);
                var ioObjType = zone.GetParam(tableName, "type", i);
                if (ioObjType != "MELSANIA_INPUT" && ioObjType != "MELSANIA_READER")
                    continue;
                Msg ioObjSettings;
                if (!_controllersDataQuery.tryGetChildParams(ioObjType, ioObjId, out ioObjSettings) || (ioObjSettings.GetParam("parent_id") != _dataHolder.Params.Value.SourceId))
                    continue;
                var idDev = 0; //зонные таблицы отправляются только в нод1
                var idPart = ioObjSettings.GetParamAsInt32("_number");
                if (idPart == 0)
                    continue;
                if (ioObjType == "MELSANIA_READER")
                {
                    // Reader numbers are shifted by MIN_VIRTUAL_READER_NUMBER, the base
                    // getNumVirtualRdr also starts from. Reader 2 is stored as
                    // MIN_VIRTUAL_READER_NUMBER + 2, while input 2 stays 2.
                    idPart += MIN_VIRTUAL_READER_NUMBER;
                }
                if (MsgUtils.GetParamAsInt32(zone, tableName, "use", i) == 0) 
                {
                    continue;
                }

                // As with outputs, idDev 0 makes the row id equal idPart, and aktywny is always
                // written as 1.
                var numberPart = 10000 * idDev + idPart; //входы занумерованы через 10000
                var namePart = MsgUtils.GetParam(ioObjSettings, "name", 128);
                using (var cmd = _dbConnection.CreateCommand())
                {
                    cmd.CommandText = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, @namePart)",
                        "axxZonesInputs",
                        "id",
                        "id_strefy",
                        "id_urzadzenia",
                        "numerWejscia",
                        "aktywny",
                        "nazwa",
                        //values
                        numberPart,
                        zoneNumber,
                        idDev,
                        idPart,
                        1
                        );
                    cmd.Parameters.AddWithValue("@namePart", namePart);
                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }
            }
        }

        /// <summary>
        /// Collects the numbers held by virtual readers on every winda, including windas without a
        /// Number, so new numbers avoid all existing ones.
        /// </summary>
        private HashSet<int> findUserNumVirtualRdrs()
        {
            var res = new HashSet<int>();
            var iowindas = this.findAllIoxWindas();
            foreach (var iowinda in iowindas)
            {
                foreach (var virtualReader in ((IoxWinda)iowinda).VirtualReaders.Values)
                {
                    var numVirtualRdr = virtualReader.Number;
                    if (numVirtualRdr != null)
                        res.Add(numVirtualRdr.Value);
                }
            }
            return res;
        }

        /// <summary>
        /// Keeps a reader's existing number. Otherwise it takes the lowest value from
        /// MIN_VIRTUAL_READER_NUMBER upward that is not in usedNumVirtualRdrs; if the first two
        /// values are used, the result is MIN_VIRTUAL_READER_NUMBER + 2. The caller must add the
        /// result to the set.
        /// </summary>
        private int getNumVirtualRdr(VirtualReader vr, HashSet<int> usedNumVirtualRdrs)
        {
            var prevNumVirtualRdrObj = vr.Number;
            if (prevNumVirtualRdrObj != null)
                return prevNumVirtualRdrObj.Value;
            int numVirtualRdr = MIN_VIRTUAL_READER_NUMBER;

            while (true)
            {
                if (!usedNumVirtualRdrs.Contains(numVirtualRdr))
                {
                    // The new number is written to the reader's parameters and also sent through
                    // _dataHolder as an update event for this object.
                    vr.Parameters.SetParam("_num_virtual_rdr", numVirtualRdr);
                    _dataHolder.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(vr.Parameters.SourceType, vr.Parameters.SourceId, new Dictionary<string, object>() { { "_num_virtual_rdr", numVirtualRdr } }));
                    return numVirtualRdr;
                }
                numVirtualRdr++;
            }
        }

        /// <summary>
        /// Writes every configured input, deactivates addresses 1 to 24 that have no input, and
        /// only then asks the device to apply, so the device sees the complete table.
        /// </summary>
        private void sendInputsCfg()
        {
            delayDissconnection(20);

            //записываем все входы из конфига
            foreach (var input in findAllInputs())
            {
                writeInputSettings(input);
            }
            for (int i = 1; i <= 24; i++)
            {
                if (null == this.findInputByAddress(i))
                {
                    deactivateInput(i);
                }
            }
            updateInputSettingsInController();
        }

        /// <summary>
        /// Sets sensorsNas in kdUpdateConf to 1, then writes 2001 to extOpt, which must read 203
        /// within TCP_DEFAULT_TIMEOUT. A Timeout or Failure throws InvalidOperationException.
        /// </summary>
        private void updateInputSettingsInController()
        {
            DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "sensorsNas", 1);
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001,
                TCP_DEFAULT_TIMEOUT, 203);
            switch (res)
            {
                case UpdateAndWaitResult.Timeout:
                case UpdateAndWaitResult.Failure:
                    throw new InvalidOperationException(string.Format("Failed to update inputs settings. Reason: {0}", res));
                case UpdateAndWaitResult.Success:
                    Program.Log.Info("Inputs settings were applied");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Updates the sensorsNas row whose numerWej equals the input's _number. A blocked input
        /// (_blocked = 1) is written with mode 0, whatever _mode says. After the write, the object,
        /// which must be an Objects.Input, gets its blocked state.
        /// </summary>
        private void writeInputSettings(BaseChild input)
        {
            int mode;
            var blocked = input.Parameters.GetParamAsInt32("_blocked") == 1;
            if (blocked)
            {
                mode = 0; //отключен, если blocked
            }
            else
            {
                mode = input.Parameters.GetParamAsInt32("_mode");
            }

            var action = (ushort)input.Parameters.GetParamAsInt32("_action"); //тревога, или связанный
                
            int entryDelay = 0, exitDelay = 0;
            // Entry and exit delays are sent only for action 2. Any other action writes 0 for
            // both, whatever is configured.
            if (action == 2)
            {
                entryDelay = input.Parameters.GetParamAsInt32("_entry_delay");
                exitDelay = input.Parameters.GetParamAsInt32("_exit_delay");
            }
            var sensitivity = input.Parameters.GetParamAsInt32("_sensitivity");
            using (var cmd = _dbConnection.CreateCommand())
            {
                // The setting values are formatted into the SQL text; only the input address goes
                // through @number.
                cmd.CommandText = string.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12}
							WHERE {13} = @number",
                    // {0}
                    "sensorsNas",
                    // {1,2}
                    "konfWej", mode,
                    // {3,4}
                    "blockRdrBits", buildBlockRdrBitsParam(input),
                    // {5,6}
                    "action", action,
                    // {7,8}
                    "entry_delay", entryDelay,
                    // {9,10}
                    "exit_delay", exitDelay,
                    // {11,12}
                    "sensitivity", sensitivity,
                    // {13}
                    "numerWej"
                        );
                cmd.Parameters.AddWithValue("@number", input.Parameters.GetParam("_number"));
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            ((Objects.Input)input).UpdateBlocked(blocked);
        }

        /// <summary>
        /// Builds a bit mask of the readers linked to the input through READER.id.N entries. Each
        /// found reader with Number n passes bit index n - 1, so readers 1 and 3 give indices 0 and
        /// 2. Unknown or unnumbered readers are skipped, and an input with no links gives 0.
        /// </summary>
        private int buildBlockRdrBitsParam(BaseChild input)
        {
            int res = 0;
            int readerRelCnt = input.Parameters.GetParamAsInt32("READER.id.count");
            for (int i = 0; i < readerRelCnt; i++)
            {
                //чтение связанных объектов
                var relTagName = string.Format("READER.id.{0}", i);
                var relRdrId = input.Parameters.GetParam(relTagName);
                var relObject = findChild<Reader>(relRdrId);
                if (null == relObject)
                    continue;
                if (!relObject.Number.HasValue)
                    continue;
                res = BitUtils.SetBit(res, relObject.Number.Value - 1, true);
            }
            return res;
        }

        /// <summary>
        /// Follows the same sequence as for inputs: write each configured reader, deactivate
        /// addresses 1 to MAX_READER_ADDR that have no reader, then apply.
        /// </summary>
        private void sendReadersCfg()
        {
            delayDissconnection(20);
            //записываем все ридеры из конфига
            foreach (var input in findAllReaders())
            {
                writeReaderSettings(input);
            }
            for (int i = 1; i <= MAX_READER_ADDR; i++)
            {
                if (null == this.findReaderByAddress(i))
                {
                    deactivateReader(i);
                }
            }
            updateReaderSettingsInController();
        }

        /// <summary>
        /// Uses the same handshake as for inputs but sets kdReaders. If extOpt does not turn from
        /// 2001 into 203, InvalidOperationException is thrown.
        /// </summary>
        private void updateReaderSettingsInController()
        {
            DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 1);
            var res = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001,
                TCP_DEFAULT_TIMEOUT, 203);
            switch (res)
            {
                case UpdateAndWaitResult.Timeout:
                case UpdateAndWaitResult.Failure:
                    throw new InvalidOperationException(string.Format("Failed to apply settings of reader. Reason: {0}", res));
                case UpdateAndWaitResult.Success:
                    Program.Log.Info("Settings of reader was applied");
                    break;
                default:
                    break;
            }
        }
    }
}
