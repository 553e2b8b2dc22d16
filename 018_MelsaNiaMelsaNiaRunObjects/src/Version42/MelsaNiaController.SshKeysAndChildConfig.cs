/*
 * Pushes this controller's settings into the controller's MySQL tables and waits for the
 * controller to confirm them. SSH command keys are read from stored params and decoded. They are
 * regenerated when any piece is missing or a new pair is forced, written to the gc_scripts row
 * ssh_cmd, applied through a nas_mode request, and stored back Base64-encoded. A separate path
 * logs in over SSH to trigger a reboot. Virtual readers, zones, inputs and readers are written by
 * clearing or resetting rows and inserting fresh ones; a kdUpdateConf flag or extOpt code is then
 * written and polled by the updateFieldAndWaitUntilChanged overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelsaNia.MelsaNiaRun.ModuleWinSCP;
using MelsaNia.MelsaNiaRun.Dependency;
using System.Security.Cryptography;
using System.IO;
using System.Diagnostics;
using System.Threading;
using MySql.Data.MySqlClient;
using System.Xml.XPath;
using DRAREREX.Misc;
using System.Data;
using JaldeRen;
using Newtonsoft.Json.Linq;
using JaldeRen.Processes;
using JaldeRen.ProcessUtils;
using JaldeRen.Net;
using MelsaNia.MelsaNiaController;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.GlobalAssemblySettings.MelsaNia;
using MelsaNia.MelsaNiaRun.Objects.TCP;
using MelsaNia.MelsaNiaRun.Dependency.Http;
using JaldeRen.Logging;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Keeps two RSA key pairs in step between the stored params and the controller. If any of
        /// the six params is empty, or forceGenerateNewKeys is set, both pairs are replaced by new
        /// 2048-bit keys. Otherwise the stored key IDs are compared with those in the controller,
        /// and the method returns early when both match. In the remaining cases the public keys are
        /// written and applied, and each result is checked for a leading OK. The key pairs are then
        /// saved together with the IDs the controller reports.
        /// </summary>
        private void sendSSHKeysForCommands(bool forceGenerateNewKeys = false)
        {
            // The command is created up front and used only for the UPDATE further down; the early
            // return disposes it without running anything.
            using (var cmd = _dbConnection.CreateCommand())
            {
                #region reading old private keys
                var myAppCmd1_PrivateKey = _dataHolder.Params.Value.GetParam("_cmd1_private_key");
                var myAppCmd1_PublicKey = _dataHolder.Params.Value.GetParam("_cmd1_public_key");
                var myAppCmd1_PublicKeyID = _dataHolder.Params.Value.GetParam("_cmd1_public_key_id");
                var myAppCmd2_PrivateKey = _dataHolder.Params.Value.GetParam("_cmd2_private_key");
                var myAppCmd2_PublicKey = _dataHolder.Params.Value.GetParam("_cmd2_public_key");
                var myAppCmd2_PublicKeyID = _dataHolder.Params.Value.GetParam("_cmd2_public_key_id");

                // The keys are saved Base64-encoded at the end of this method, so they are decoded
                // here when they look like Base64; plain text passes through unchanged.
                if (Base64.IsBase64(myAppCmd1_PrivateKey))
                    myAppCmd1_PrivateKey = Base64.DecodeFrom64(myAppCmd1_PrivateKey);
                if (Base64.IsBase64(myAppCmd1_PublicKey))
                    myAppCmd1_PublicKey = Base64.DecodeFrom64(myAppCmd1_PublicKey);
                if (Base64.IsBase64(myAppCmd2_PrivateKey))
                    myAppCmd2_PrivateKey = Base64.DecodeFrom64(myAppCmd2_PrivateKey);
                if (Base64.IsBase64(myAppCmd2_PublicKey))
                    myAppCmd2_PublicKey = Base64.DecodeFrom64(myAppCmd2_PublicKey);
                #endregion

                // A missing piece of either pair, including just an ID, regenerates both pairs, so
                // the two commands get new keys together.
                if (String.IsNullOrEmpty(myAppCmd1_PrivateKey) || String.IsNullOrEmpty(myAppCmd1_PublicKey) || String.IsNullOrEmpty(myAppCmd1_PublicKeyID) ||
                    String.IsNullOrEmpty(myAppCmd2_PrivateKey) || String.IsNullOrEmpty(myAppCmd2_PublicKey) || String.IsNullOrEmpty(myAppCmd2_PublicKeyID)
                    || forceGenerateNewKeys)
                {
                    // The new pairs have no ID yet; the IDs saved at the end come from the
                    // controller's read-back after the apply.
                    var key1 = new SshKeyGenerator(2048);
                    myAppCmd1_PrivateKey = key1.ToPrivateKey();
                    myAppCmd1_PublicKey = key1.ToRfcPublicKey();

                    var key2 = new SshKeyGenerator(2048);
                    myAppCmd2_PrivateKey = key2.ToPrivateKey();
                    myAppCmd2_PublicKey = key2.ToRfcPublicKey();
                }
                else
                {
                    #region reading old public keys IDs
                    // The ssh_cmd row holds the controller's current IDs in paramValue4 and
                    // paramValue5. A null read stops the method with an exception before anything
                    // is written.
                    var controllerCmd1_PublicKeyID = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
                    if (controllerCmd1_PublicKeyID == null)
                        throw new InvalidOperationException("Failed to read data from DB [cmd1PublicKeyIdInController]");

                    var controllerCmd2_PublicKeyID = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
                    if (controllerCmd2_PublicKeyID == null)
                        throw new InvalidOperationException("Failed to read data from DB [cmd2PublicKeyIdInController]");
                    #endregion

                    // Nothing is sent only when both pairs match. A mismatch on either one
                    // re-sends both existing public keys unchanged.
                    if (!String.IsNullOrEmpty(myAppCmd1_PublicKeyID) && controllerCmd1_PublicKeyID == myAppCmd1_PublicKeyID &&
                        !String.IsNullOrEmpty(myAppCmd2_PublicKeyID) && controllerCmd2_PublicKeyID == myAppCmd2_PublicKeyID)
                    {
                        Program.Log.DebugFormat("SSH public keys for ssh_cmd does not need to be updated. (1 - {0}, 2 - {1})", myAppCmd1_PublicKeyID, myAppCmd2_PublicKeyID);
                        return;
                    }

                    if (controllerCmd1_PublicKeyID != myAppCmd1_PublicKeyID)
                        Program.Log.DebugFormat("SSH public key ID for command 1 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.", controllerCmd1_PublicKeyID, myAppCmd1_PublicKeyID);
                    if (controllerCmd2_PublicKeyID != myAppCmd2_PublicKeyID)
                        Program.Log.DebugFormat("SSH public key ID for command 2 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.", controllerCmd2_PublicKeyID, myAppCmd2_PublicKeyID);
                }

                // Uses the largest delayDissconnection value in this file (120), ahead of an apply
                // whose poll below can run past 90 s.
                _dataHolder.SendInfoMessage(Resources.UpdatingSshCommands);
                delayDissconnection(120, true);

                // Only column names and the literal 1 are formatted into the text; the key text
                // goes in as parameters. The result is UPDATE gc_scripts SET paramValue2 = '1',
                // paramValue4 = @cmd1PublicKey, paramValue5 = @cmd2PublicKey WHERE paramValue1 =
                // 'ssh_cmd'.
                var template = "UPDATE gc_scripts SET {0} = '{1}', {2} = {3}, {4} = {5} WHERE {6} = '{7}'";
                cmd.CommandText = String.Format(template, "paramValue2", 1, "paramValue4", "@cmd1PublicKey", "paramValue5", "@cmd2PublicKey", "paramValue1", "ssh_cmd");
                cmd.Parameters.AddWithValue("@cmd1PublicKey", myAppCmd1_PublicKey);
                cmd.Parameters.AddWithValue("@cmd2PublicKey", myAppCmd2_PublicKey);
                // Until the controller rewrites them, paramValue4 and paramValue5 hold the key
                // text just written. The reads after the apply expect a value starting with OK.
                DbUtils.ExecuteNonQueryAndLog(cmd);

                // Writing 107 to nas_mode's paramValue3 asks the controller to apply the keys.
                // Success means the field reads back 0, as for the other nas_mode codes. The wait
                // is 90 s and allows up to 20 failed reads before giving up.
                var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "107", "paramValue1", "nas_mode", 90000, 0, 20);
                // Timeout or Failure stops the method before UpdateParams runs, so the stored
                // params keep their previous keys even though the controller row already holds the
                // new public keys.
                switch (result)
                {
                    case UpdateAndWaitResult.Timeout:
                    case UpdateAndWaitResult.Failure:
                        throw new InvalidOperationException(String.Format("Failed to apply public SSH keys for ssh_cmd. Result: {0}", result));
                    case UpdateAndWaitResult.Success:
                        break;
                }

                #region reading public keys IDs from controller (after update)
                var controllerCmd1_PublicKeyIDAfterUpdate = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
                if (controllerCmd1_PublicKeyIDAfterUpdate == null)
                    throw new InvalidOperationException("Failed to read data from DB [sshCmd1keyProcessResult]");
                // Only values of two or more characters are tested. For example, a read-back of
                // OK17 passes, while ER17 throws and nothing is saved.
                if (controllerCmd1_PublicKeyIDAfterUpdate.Length >= 2 && controllerCmd1_PublicKeyIDAfterUpdate.Substring(0, 2) != "OK")
                    throw new InvalidOperationException(String.Format("Failed to update public SSH key for ssh_cmd 1. Result:{0}", controllerCmd1_PublicKeyIDAfterUpdate));

                var controllerCmd2_PublicKeyIDAfterUpdate = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
                if (controllerCmd2_PublicKeyIDAfterUpdate == null)
                    throw new InvalidOperationException("Failed to read data from DB [sshCmd2keyProcessResult]");
                if (controllerCmd2_PublicKeyIDAfterUpdate.Length >= 2 && controllerCmd2_PublicKeyIDAfterUpdate.Substring(0, 2) != "OK")
                    throw new InvalidOperationException(String.Format("Failed to update public SSH key for ssh_cmd 2. Result:{0}", controllerCmd2_PublicKeyIDAfterUpdate));
                #endregion

                Program.Log.Debug("SSH keys for ssh_cmd was updated successfully.");

                // The keys are Base64-encoded here, and the decode at the top of the method
                // reverses that on the next call. The IDs are the controller's read-back strings,
                // so the next comparison matches as long as the controller keeps them.
                var allSshKeysUpdated = new Dictionary<string, object>()
                {
                    { "_cmd1_private_key", myAppCmd1_PrivateKey.EncodeTo64() },
                    { "_cmd1_public_key", myAppCmd1_PublicKey.EncodeTo64() },
                    { "_cmd1_public_key_id", controllerCmd1_PublicKeyIDAfterUpdate },
                    { "_cmd2_private_key", myAppCmd2_PrivateKey.EncodeTo64() },
                    { "_cmd2_public_key", myAppCmd2_PublicKey.EncodeTo64() },
                    { "_cmd2_public_key_id", controllerCmd2_PublicKeyIDAfterUpdate },
                };
                UpdateParams(allSshKeysUpdated);
            }
        }

        /// <summary>
        /// Returns false and does nothing when there is no SSH tunnel. Otherwise it forces new
        /// command keys and then calls generateAndSaveSSHKeysForCommunication(true), in that order,
        /// and any exception from either call propagates.
        /// </summary>
        private bool generateNewRSAKeys()
        {
            if (_sshTunnel == null)
                return false;

            sendSSHKeysForCommands(true);
            generateAndSaveSSHKeysForCommunication(true);
            return true;
        }

        /// <summary>
        /// keyParam names the param that holds the private key, in plain or Base64 form. The method
        /// logs in as nas at the _ip param and logs every shell line. A line containing **END** or
        /// the reboot warning closes all connections and raises link lost with Resources.OnDemand.
        /// It returns true once the shell is closed; failures to parse the key or connect surface
        /// as exceptions.
        /// </summary>
        private bool rebootBySSHCmd(string keyParam)
        {
            Program.Log.InfoFormat("Restarting controller by SSH {0}", keyParam);
            delayDissconnection(10, true);

            var privateKey = _dataHolder.Params.Value.GetParam(keyParam);
            // An empty key throws InvalidDataException before any connection is attempted.
            if (String.IsNullOrEmpty(privateKey))
                throw new InvalidDataException(Resources.EmptySshPrivateKey);
            if (Base64.IsBase64(privateKey))
                privateKey = privateKey.DecodeFrom64();

            Renci.SshNet.PrivateKeyFile keyFile;
            // SSH.NET parses the key while constructing PrivateKeyFile, so the memory stream can
            // be disposed right afterwards.
            using (MemoryStream memoryStream = new MemoryStream(Encoding.ASCII.GetBytes(privateKey)))
                keyFile = new Renci.SshNet.PrivateKeyFile(memoryStream);
            Renci.SshNet.PrivateKeyFile[] keyFiles = new[] { keyFile };
            var authenticationMethods = new List<Renci.SshNet.AuthenticationMethod>();
            authenticationMethods.Add(new Renci.SshNet.PrivateKeyAuthenticationMethod("nas", keyFiles));

            // The user name nas is given both to ConnectionInfo and to the key authentication
            // method.
            var client = new Renci.SshNet.SshClient(new Renci.SshNet.ConnectionInfo(_dataHolder.Params.Value.GetParam("_ip"), "nas", authenticationMethods.ToArray()));
            client.Connect();
            // No command is written to the shell; the loop only reads what the server sends after
            // login.
            var shellStream = client.CreateShellStream("", 0, 0, 0, 0, 0);
            string output;

            // ReadLine returns null when no line arrives within 5 s, which ends the loop. Reading
            // stops on a marker line or after 5 s of silence.
            while ((output = shellStream.ReadLine(TimeSpan.FromSeconds(5))) != null)
            {
                Program.Log.DebugFormat("From SSH: {0}", output);

                if (output.Contains("**END**") || output.Contains("Warning, will be REBOOT"))
                {
                    // On a marker, all connections are closed and link lost is raised before the
                    // shell stream and client are closed below.
                    safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.OnDemand);
                    break;
                }
            }

            shellStream.Close();
            client.Disconnect();

            return true;
        }

        /// <summary>
        /// Writes newValue to the row matched by clauseField = clauseValue, then polls about every
        /// 500 ms. A null or non-integer read returns Failure at once. Exceeding timeout (in ms)
        /// returns Timeout, and a read that equals waitingResult returns Success.
        /// </summary>
        private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, int newValue, string clauseField, string clauseValue, int timeout, int waitingResult = -1)
        {
            DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);
            var start = DateTime.Now;
            while (true)
            {

                // The deadline is checked before each read, so a positive timeout allows at least
                // one read.
                if ((DateTime.Now - start).TotalMilliseconds > timeout)
                    return UpdateAndWaitResult.Timeout;
                var isFieldUpdated = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);

                if (isFieldUpdated == null)
                    return UpdateAndWaitResult.Failure;

                int value;
                if (!Int32.TryParse(isFieldUpdated, out value))
                    return UpdateAndWaitResult.Failure;

                // A waitingResult of -1 means any change counts. Example: newValue 5 with reads 5,
                // 5, 3 returns Success on the third read, about 1 s in.
                if (value == waitingResult || (waitingResult == -1 && value != newValue))
                    return UpdateAndWaitResult.Success;
                Program.Log.DebugFormat("Still waiting for change. Waiting result = {0}, current value = {1}", waitingResult, value);

                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Unlike the int overloads, this overload compares text and tolerates problems. Overtime
        /// passes and null reads increment one shared counter, and a Timeout or Failure result
        /// comes only when that counter exceeds maxFailAttempts.
        /// </summary>
        private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, string newValue, string clauseField, string clauseValue, int timeout, int waitingResult = -1, int maxFailAttempts = 20)
        {
            DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);
            var start = DateTime.Now;
            int failureAttempt = 0;
            while (true)
            {
                if ((DateTime.Now - start).TotalMilliseconds > timeout)
                {
                    // After the deadline, every further pass counts as a failure. With
                    // maxFailAttempts 20, polling therefore continues for about 20 more passes,
                    // roughly 10 s of sleeps plus read time, before Timeout is returned.
                    if (++failureAttempt > maxFailAttempts)
                        return UpdateAndWaitResult.Timeout;

                    Program.Log.InfoFormat("updateFieldAndWaitUntilChanged timeout, attempt {0}/{1}", failureAttempt, maxFailAttempts);
                }

                var isFieldUpdated = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
                // Null reads use the same budget, so earlier null reads shorten the grace period
                // left after the deadline.
                if (isFieldUpdated == null)
                {
                    if (++failureAttempt > maxFailAttempts)
                        return UpdateAndWaitResult.Failure;

                    Program.Log.InfoFormat("updateFieldAndWaitUntilChanged failure, attempt {0}/{1}", failureAttempt, maxFailAttempts);
                }

                // The match is textual: waitingResult 0 matches only the string "0", not "00" or "
                // 0". For the nas_mode request, reads of "107" keep the loop waiting until "0"
                // appears.
                if (isFieldUpdated == waitingResult.ToString() || (waitingResult == -1 && isFieldUpdated != newValue))
                    return UpdateAndWaitResult.Success;

                Program.Log.Debug("Still waiting for change");
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// This is the same polling logic as the first int overload, but it has no clause field or
        /// value; only the table and field are passed to DbUtils for both the write and the read.
        /// </summary>
        private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, int newValue, int timeout, int waitingResult = -1)
        {
            DbUtils.UpdateField(_dbConnection, tableName, field, newValue);
            var start = DateTime.Now;
            while (true)
            {
                if ((DateTime.Now - start).TotalMilliseconds > timeout)
                    return UpdateAndWaitResult.Timeout;

                var isFieldUpdated = DbUtils.ReadField(_dbConnection, tableName, field);
                if (isFieldUpdated == null)
                    return UpdateAndWaitResult.Failure;

                int value;
                if (!Int32.TryParse(isFieldUpdated, out value))
                    return UpdateAndWaitResult.Failure;

                if (value == waitingResult || (waitingResult == -1 && value != newValue))
                    return UpdateAndWaitResult.Success;

                Program.Log.DebugFormat("Still waiting for change from current value {0} to {1}", isFieldUpdated, waitingResult);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Empties kdVirtualReaders and rebuilds it, one batch per numbered IoxWinda, taken in
        /// order of _number. Numbers already assigned anywhere are collected first, so numbers
        /// picked for unnumbered readers do not collide with them.
        /// </summary>
        private void sendVirtualReadersCfg()
        {
            delayDissconnection(20, true);

            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = String.Format("DELETE FROM {0}", "kdVirtualReaders");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            var windas = findAllIoxWindas();
            // This set is shared across all windas, and getNumVirtualRdr picks from it.
            var usedNumVirtualRdrs = findUserNumVirtualRdrs();

            // Windas without a Number are skipped, because numOut is derived from it.
            foreach (var winda in windas.OrderBy(val => val.Parameters.GetParamAsInt32("_number")))
            {
                if (!winda.Number.HasValue)
                    continue;

                using (var cmd = _dbConnection.CreateCommand())
                {
                    // Each virtual reader appends one INSERT to CommandText, so all of a winda's
                    // rows run as one command with integer values formatted inline.
                    foreach (var vrEntry in ((IoxWinda)winda).VirtualReaders)
                    {
                        var rdrId = vrEntry.Value.Parameters.GetParam("_reader_id");
                        var reader = findChild<Reader>(rdrId);
                        // A missing reader only logs a warning and consumes no virtual reader
                        // number.
                        if (reader == null)
                        {
                            Program.Log.WarnFormat("Cannot find reader RdrId: {0}", rdrId);
                            continue;
                        }

                        // Adding the number matters only for a newly chosen one, so the next
                        // unnumbered reader gets the next free number; an existing number is
                        // already in the HashSet.
                        var numVirtualRdr = getNumVirtualRdr(vrEntry.Value, usedNumVirtualRdrs);
                        usedNumVirtualRdrs.Add(numVirtualRdr);
                        // Each winda gets a block of 16 starting at 136, and _num_out counts from
                        // 1. Example: winda 2 with _num_out 3 gives 136 + 16 + 2 = 154, and winda
                        // 1 with _num_out 1 gives 136.
                        var numOut = 136 + 16 * (winda.Number.Value - 1) + vrEntry.Value.Parameters.GetParamAsInt32("_num_out") - 1;
                        var timeout = vrEntry.Value.Parameters.GetParamAsInt32("_time_out");

                        cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5},{6},{7},{8});\r\n",
                            "kdVirtualReaders", "numRdr", "numVirtualRdr", "numOut", "timeOut", reader.Number.Value, numVirtualRdr, numOut, timeout);
                    }

                    // Skips the call when no virtual reader produced a row.
                    if (!String.IsNullOrWhiteSpace(cmd.CommandText))
                        DbUtils.ExecuteNonQueryAndLog(cmd);
                }
            }
        }

        /// <summary>
        /// Removes zones that no longer belong to the site, clears every zone input and output row,
        /// writes each zone again, and then waits for the controller to report 202 on extOpt;
        /// false when the controller does not confirm the reload in time.
        /// </summary>
        private bool sendZonesCfg()
        {
            delayDissconnection(20, true);

            var zones = ZoneStorage.Instance.GetZonesRelatedToSite(_dataHolder.Params.Value.GetParam("parent_id"));
            // The zone numbers are joined for the NOT IN clause, for example "3,7,12".
            var ids = String.Join(",", zones.Select(z => z.GetParamAsInt32("_number").ToString()).ToArray());

            using (var cmd = _dbConnection.CreateCommand())
            {
                // With no zones, every axxZones row is removed; otherwise only rows whose id is
                // not in the list are removed. Rows that remain are updated in place by the ON
                // DUPLICATE KEY insert in sendZoneConfig.
                if (String.IsNullOrEmpty(ids))
                    cmd.CommandText = String.Format("DELETE FROM {0};\r\n", "axxZones");
                else
                    cmd.CommandText = String.Format("DELETE FROM {0} WHERE {1} NOT IN ({2});\r\n", "axxZones", "id", ids);

                // sendZoneConfig only inserts into the input and output tables, so they are
                // cleared completely first to keep members of removed zones from lingering.
                cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "axxZonesInputs");
                cmd.CommandText += String.Format("DELETE FROM {0};", "axxZonesOutputs");
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            foreach (var zone in zones)
                sendZoneConfig(zone);

            // Five arguments select the table-wide int overload: TCP_DEFAULT_TIMEOUT is the value
            // written to extOpt, APPLY_TIMEOUT is the wait in ms, and 202 is the read that counts
            // as Success.
            return updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202)
                == UpdateAndWaitResult.Success;
        }

        /// <summary>
        /// Deletes one zone's rows from both member tables in a single batch. A zone number of 0 is
        /// only logged; the deletes still run with id_strefy=0, and the method returns true once
        /// the command returns.
        /// </summary>
        private bool removeZoneInputsAndOutputsConfig(DRAREREX.Misc.Msg zoneParams)
        {
            int zNumber = zoneParams.GetParamAsInt32("_number");
            if (zNumber == 0)
                Program.Log.Info("Wrong zone number");

            var template = "DELETE FROM {0} WHERE {1}={2};\r\n";
            using (var cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = String.Format(template, "axxZonesInputs", "id_strefy", zNumber);
                cmd.CommandText += String.Format(template, "axxZonesOutputs", "id_strefy", zNumber);
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
            return true;
        }

        /// <summary>
        /// Upserts the zone and its name, cut to 64 characters. In the same batch it inserts one
        /// axxZonesOutputs row per qualifying output, then adds inputs and readers through
        /// sendPartZoneConfig. It relies on sendZonesCfg having cleared the member tables first.
        /// </summary>
        private void sendZoneConfig(DRAREREX.Misc.Msg zone)
        {
            int zNumber = zone.GetParamAsInt32("_number");
            var zName = zone.GetParam("name");

            using (var cmd = _dbConnection.CreateCommand())
            {
                // Names longer than 64 characters keep only their first 64.
                if (zName.Length > 64)
                    zName = zName.Substring(0, 64);

                // An existing zone id keeps its row and only gets the new name.
                cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}) VALUES ({3},{4}) ON DUPLICATE KEY UPDATE {2}={4};\r\n",
                    "axxZones", "id", "nazwa", zNumber, "@zoneName");
                cmd.Parameters.AddWithValue("@zoneName", zName);

                // OUTPUTS.id.count gives the entry count; id, use, time and typ for each entry are
                // read by index i.
                int cnt = zone.GetParamAsInt32("OUTPUTS.id.count");
                for (int i = 0; i < cnt; ++i)
                {
                    var outputId = zone.GetParam("OUTPUTS", "id", i);
                    DRAREREX.Misc.Msg output;
                    var use = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "use", i);
                    // An output is written only if it is in use, exists as a MELSANIA_OUTPUT,
                    // and belongs to this controller. Outputs with number 0 are skipped.
                    if (use != 0 && _controllersDataQuery.tryGetChildParams("MELSANIA_OUTPUT", outputId, out output) && output.GetParam("parent_id") == _dataHolder.Params.Value.SourceId)
                    {
                        // local stays 0, so id equals the output number; output 5 gets id 5.
                        // id_dev and id_out are written as 0.
                        int local = 0;
                        int numer = output.GetParamAsInt32("_number");
                        if (numer == 0)
                            continue;

                        var id = 10000 * local + numer;
                        var time = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "time", i);
                        var typ = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "typ", i);
                        var name = MsgUtils.GetParam(output, "name", 128);

                        cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) VALUES ({9}, {10}, {11}, {12}, {13}, {14}, {15}, {16});\r\n",
                            "axxZonesOutputs", "id", "id_strefy", "id_dev", "id_out", "time_sec", "typ", "nazwa", "numerWyjscia", id, zNumber, 0, 0, time, typ, "@outputName" + i, numer);
                        // Indexing the parameter name by i keeps several outputs in one batch
                        // apart: @outputName0, @outputName1, and so on.
                        cmd.Parameters.AddWithValue("@outputName" + i, name);
                    }
                }

                // The batch holds the zone upsert plus any output rows and runs as one command.
                if (!String.IsNullOrWhiteSpace(cmd.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            //edytowanie danych wejsc i czytnikow
            sendPartZoneConfig(zone, zNumber, "INPUTS");
            // READERS entries are written to axxZonesInputs as well, with their numbers shifted by
            // MIN_VIRTUAL_READER_NUMBER inside sendPartZoneConfig.
            sendPartZoneConfig(zone, zNumber, "READERS");
        }

        /// <summary>
        /// tableName names a section of the zone message (INPUTS or READERS), not a database table;
        /// rows always go to axxZonesInputs. An entry is written only if its type is MELSANIA_INPUT
        /// or MELSANIA_READER, its child belongs to this controller, its number is nonzero and its
        /// use flag is nonzero.
        /// </summary>
        private void sendPartZoneConfig(DRAREREX.Misc.Msg zone, int zoneNumber, string tableName)
        {
            using (var cmd = _dbConnection.CreateCommand())
            {
                int cnt = MsgUtils.GetParamAsInt32(zone, tableName, "id", "count");

                for (int i = 0; i < cnt; ++i)
                {
                    var inputId = zone.GetParam(tableName, "id", i);
                    var childClass = zone.GetParam(tableName, "type", i);
                    if (childClass != "MELSANIA_INPUT" && childClass != "MELSANIA_READER")
                        continue;
                    
                    DRAREREX.Misc.Msg read;
                    if (!_controllersDataQuery.tryGetChildParams(childClass, inputId, out read) || read.GetParam("parent_id") != _dataHolder.Params.Value.SourceId)
                        continue;

                    var host = 0;
                    var numerIn = read.GetParamAsInt32("_number");
                    if (numerIn == 0)
                        continue;

                    // Example: reader number 2 is written as MIN_VIRTUAL_READER_NUMBER + 2, while
                    // inputs keep their own number.
                    if (childClass == "MELSANIA_READER")
                        numerIn = numerIn + MIN_VIRTUAL_READER_NUMBER;

                    var use = MsgUtils.GetParamAsInt32(zone, tableName, "use", i);
                    if (use == 0)
                        continue;

                    // host stays 0, so id equals numerIn; id_urzadzenia is written as 0 and
                    // aktywny as 1.
                    var id = 10000 * host + numerIn;
                    var name = MsgUtils.GetParam(read, "name", 128);
                    cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, {12});\r\n",
                        "axxZonesInputs", "id", "id_strefy", "id_urzadzenia", "numerWejscia", "aktywny", "nazwa", id, zoneNumber, host, numerIn, 1, "@inputName" + i);
                    // Each call builds its own command, so @inputName0 from INPUTS and from
                    // READERS never meet in one batch.
                    cmd.Parameters.AddWithValue("@inputName" + i, name);
                }

                if (!String.IsNullOrWhiteSpace(cmd.CommandText))
                    DbUtils.ExecuteNonQueryAndLog(cmd);
            }
        }
        
        /// <summary>
        /// Collects the Number of every virtual reader on every IoxWinda, including windas without
        /// a number, and skips readers that have none.
        /// </summary>
        private HashSet<int> findUserNumVirtualRdrs()
        {
            var res = new HashSet<int>();
            var windas = findAllIoxWindas();
            foreach (var winda in windas)
            {
                foreach (var vrEntry in ((IoxWinda)winda).VirtualReaders.Values)
                {
                    var numRdr = vrEntry.Number;
                    if (numRdr.HasValue)
                        res.Add(numRdr.Value);
                }
            }

            return res;
        }

        /// <summary>
        /// A reader that already has a number keeps it. Otherwise the first number from
        /// MIN_VIRTUAL_READER_NUMBER upwards that is not in the set is chosen. Example: with 1000,
        /// 1001 and 1003 used, the result is MIN_VIRTUAL_READER_NUMBER = 1000 → 1002. The caller
        /// adds the result to the set.
        /// </summary>
        private int getNumVirtualRdr(VirtualReader vr, HashSet<int> usedNumVirtualRdrs)
        {
            var numRdr = vr.Number;
            if (numRdr.HasValue)
                return numRdr.Value;

            //cannot use user number as virtual reader number (because database does - databse column numVirtualRdr does not have range 0-999), let's search for first not used number starting from 1000
            int test = MIN_VIRTUAL_READER_NUMBER;
            while (true)
            {
                if (!usedNumVirtualRdrs.Contains(test))
                {
                    // The chosen number is written to the reader's _num_virtual_rdr param, and an
                    // update message for that object is sent with the same value.
                    vr.Parameters.SetParam<Int32>("_num_virtual_rdr", test);
                    _dataHolder.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(vr.Parameters.SourceType, vr.Parameters.SourceId, new Dictionary<String, Object> { { "_num_virtual_rdr", test } }));
                    return test;
                }

                ++test;
            }
        }
        
        /// <summary>
        /// Writes each known input, deactivates every address from 1 to 24 that has no input, then
        /// asks the controller to apply; the apply step throws if it is not confirmed.
        /// </summary>
        private void sendInputsCfg()
        {
            delayDissconnection(20, true);
            var inputs = findAllInputs();
            foreach (var input in inputs)
                writeInputSettings(input);

            //wyzerowanie pozostalych bloków
            for (int i = 1; i <= 24; i++)
            {
                // Addresses that have an input were written above and are left as they are.
                if (findInputByAddress(i) != null)
                    continue;

                deactivateInput(i);
            }

            updateInputSettingsInController();
        }

        /// <summary>
        /// Sets the sensorsNas flag in kdUpdateConf first, then writes 2001 to extOpt and waits up
        /// to APPLY_TIMEOUT for 203. Failure or Timeout throws.
        /// </summary>
        private void updateInputSettingsInController()
        {
            DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "sensorsNas", 1);
            var result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, APPLY_TIMEOUT, 203);
            switch (result)
            {
                case UpdateAndWaitResult.Success:
                    Program.Log.Debug("Inputs settings were applied");
                    break;
                case UpdateAndWaitResult.Failure:
                case UpdateAndWaitResult.Timeout:
                    throw new InvalidOperationException(String.Format("Failed to update inputs settings. Reason: {0}", result));
            }
        }

        /// <summary>
        /// A blocked input (_blocked == 1) is written with mode 0 whatever its _mode is. Entry and
        /// exit delays are sent only for InnerDelayED and are 0 otherwise. The Input object's
        /// blocked state is updated only after the database write.
        /// </summary>
        private void writeInputSettings(BaseChild input)
        {
            int mode;
            var blocked = input.Parameters.GetParamAsInt32("_blocked") == 1;
            if (blocked)
                mode = 0;
            else
                mode = input.Parameters.GetParamAsInt32("_mode");

            // The cast keeps the low 16 bits, so for example 65537 becomes 1.
            var action = (UInt16)input.Parameters.GetParamAsInt32("_action");
            var entryDelay = 0;
            var exitDelay = 0;
            if (action == (ushort)Action.InnerDelayED)
            {
                entryDelay = input.Parameters.GetParamAsInt32("_entry_delay");
                exitDelay = input.Parameters.GetParamAsInt32("_exit_delay");
            }

            var sensitivity = input.Parameters.GetParamAsInt32("_sensitivity");

            using (var cmd = _dbConnection.CreateCommand())
            {
                // All values except the input number are formatted into the text as integers; the
                // input number is passed as the @numerWej parameter, taken as the _number string.
                cmd.CommandText = String.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12}
							WHERE {13} = {14}",
                    "sensorsNas", "konfWej", mode, "blockRdrBits", buildBlockRdrBitsParam(input), "action", action, "entry_delay", entryDelay,
                    "exit_delay", exitDelay, "sensitivity", sensitivity, "numerWej", "@numerWej");
                cmd.Parameters.AddWithValue("@numerWej", input.Parameters.GetParam("_number"));
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }

            ((Input)input).UpdateBlocked(blocked);
        }

        /// <summary>
        /// Builds a bit mask from the readers listed under READER.id.N: each reader sets bit Number
        /// - 1. Example: readers 1 and 3 set bits 0 and 2, giving 5. Unknown readers and readers
        /// without a number are skipped.
        /// </summary>
        private int buildBlockRdrBitsParam(BaseChild input)
        {
            var blockedRdrCount = input.Parameters.GetParamAsInt32("READER.id.count");
            var blockRdrBits = 0;
            for (var i = 0; i < blockedRdrCount; ++i)
            {
                var p = String.Format("READER.id.{0}", i);
                var readerId = input.Parameters.GetParam(p);
                var reader = findChild<Reader>(readerId);
                if (reader == null)
                    continue;

                if (!reader.Number.HasValue)
                    continue;

                blockRdrBits = BitUtils.SetBit(blockRdrBits, reader.Number.Value - 1, true);
            }
            return blockRdrBits;
        }
        
        /// <summary>
        /// Same pattern as sendInputsCfg: each reader is written, addresses 1 to MAX_READER_ADDR
        /// without a reader are deactivated, then the apply is awaited.
        /// </summary>
        private void sendReadersCfg()
        {
            delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, true);
            var readers = findAllReaders();
            foreach (var reader in readers)
                writeReaderSettings(reader);

            //wyzerowanie pozostalych
            for (int i = 1; i <= MAX_READER_ADDR; i++)
            {
                if (findReaderByAddress(i) != null)
                    continue;

                deactivateReader(i);
            }

            //powiadomienie WINDY o zmianie
            updateReaderSettingsInController();
        }

        /// <summary>
        /// Always sets the kdReaders flag. With update2001 false, nothing else is written or
        /// awaited, so the caller gets no confirmation.
        /// </summary>
        private void updateReaderSettingsInController(bool update2001 = true)
        {
            DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 1);
            if (update2001)
            {
                var result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, APPLY_TIMEOUT, 203);
                switch (result)
                {
                    case UpdateAndWaitResult.Success:
                        Program.Log.Debug("Settings of reader was applied");
                        break;
                    case UpdateAndWaitResult.Failure:
                    case UpdateAndWaitResult.Timeout:
                        throw new InvalidOperationException(String.Format("Failed to apply settings of reader. Reason: {0}", result));
                }
            }
        }
    }
}
