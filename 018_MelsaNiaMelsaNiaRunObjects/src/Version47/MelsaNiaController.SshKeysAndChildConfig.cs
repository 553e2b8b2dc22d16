/*
 * Pushes this controller's configuration into its MySQL database and waits for the controller to
 * acknowledge it. The configuration covers the command SSH key pairs, virtual readers, IO16
 * inputs, zones, local inputs and readers. Settings go out as SQL batches, then a trigger value is
 * written to a field, mostly extOpt in kdUpdateConf, and the updateFieldAndWaitUntilChanged
 * overloads poll that field every 500 ms until the controller writes back an expected value or
 * time runs out. Command SSH keys are kept base64-encoded in the parameter store, and the ID the
 * controller returns after accepting them is saved so later calls can skip resending. Virtual
 * reader numbers chosen here are saved back through an update event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DebugForm;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Properties;
using Renci.SshNet;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
  /// <summary>
  /// Implements the <see cref="IVersionSpecific" />
  /// </summary>
  /// <seealso cref="IVersionSpecific" />
  public partial class MelsaNiaController : IVersionSpecific
  {
    /// <summary>
    /// Sends the SSH keys for commands.
    /// </summary>
    /// <param name="forceGenerateNewKeys">if set to <c>true</c> [force generate new keys].</param>
    /// <exception cref="System.InvalidOperationException">Failed to apply public SSH keys for ssh_cmd. Result: {updateState}</exception>
    private void sendSSHKeysForCommands(bool forceGenerateNewKeys = false)
    {
      // Decides whether the two command key pairs must be generated or resent. It writes the
      // public keys into the ssh_cmd row of gc_scripts, triggers the apply through the nas_mode
      // row, checks both result fields for an OK prefix, and on success saves the keys and
      // returned IDs in the parameter store. Any failure throws before UpdateParams, so the stored
      // keys stay as they were.
      using (MySqlCommand command = _dbConnection.CreateCommand())
      {
        //Take from RAM
        string cmd1PrivateKey = this._dataHolder.Params.Value.GetParam("_cmd1_private_key");
        string cmd1PublicKey = this._dataHolder.Params.Value.GetParam("_cmd1_public_key");
        string cmd1PublicKeyIdInLocalDb = this._dataHolder.Params.Value.GetParam("_cmd1_public_key_id");

        string cmd2PrivateKey = this._dataHolder.Params.Value.GetParam("_cmd2_private_key");
        string cmd2PublicKey = this._dataHolder.Params.Value.GetParam("_cmd2_public_key");
        string cmd2PublicKeyIdInLocalDb = this._dataHolder.Params.Value.GetParam("_cmd2_public_key_id");

        // Values are saved base64-encoded at the end of this method, so they are decoded here; a
        // value that IsBase64 rejects is used as it stands.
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

        // Fresh keys are made when any of the six stored values is missing or regeneration is
        // forced, and then the controller's current IDs are not read at all. Both pairs are always
        // replaced together, each generator built with a size of 2048.
        if (string.IsNullOrEmpty(cmd1PrivateKey) ||
            string.IsNullOrEmpty(cmd1PublicKey) ||
            string.IsNullOrEmpty(cmd1PublicKeyIdInLocalDb) ||
            string.IsNullOrEmpty(cmd2PrivateKey) ||
            string.IsNullOrEmpty(cmd2PublicKey) ||
            string.IsNullOrEmpty(cmd2PublicKeyIdInLocalDb) ||
            forceGenerateNewKeys)
        {
          SshKeyGenerator sshKeyGenerator1 = new SshKeyGenerator(2048);
          cmd1PrivateKey = sshKeyGenerator1.ToPrivateKey();
          cmd1PublicKey = sshKeyGenerator1.ToRfcPublicKey(string.Empty);

          SshKeyGenerator sshKeyGenerator2 = new SshKeyGenerator(2048);
          cmd2PrivateKey = sshKeyGenerator2.ToPrivateKey();
          cmd2PublicKey = sshKeyGenerator2.ToRfcPublicKey(string.Empty);
        }
        else
        {
          //Check if ID match or not to this Instance keys. IF not - forced update of public key 
          string cmd1PublicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
          // paramValue4 and paramValue5 of the ssh_cmd row hold what the controller wrote after
          // its last key apply; a null read is treated as fatal rather than as a mismatch.
          if (cmd1PublicKeyIdInController == null)
          {
            throw new InvalidOperationException("Failed to read data from DB [cmd1PublicKeyIdInController]");
          }

          string cmd2PublicKeyIdInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
          if (cmd2PublicKeyIdInController == null)
          {
            throw new InvalidOperationException("Failed to read data from DB [cmd2PublicKeyIdInController]");
          }

          // The send is skipped only when both stored IDs match the controller's fields. Otherwise
          // the existing keys, not new ones, are resent and each mismatch is logged. Example:
          // stored IDs A and B against controller values A and C logs key 2 and resends both keys.
          if (!string.IsNullOrEmpty(cmd1PublicKeyIdInLocalDb) &&
              cmd1PublicKeyIdInController == cmd1PublicKeyIdInLocalDb &&
              !string.IsNullOrEmpty(cmd2PublicKeyIdInLocalDb) &&
              cmd2PublicKeyIdInController == cmd2PublicKeyIdInLocalDb)
          {
            Program.Log.DebugFormat("SSH public keys for ssh_cmd does not need to be updated. (1 - {0}, 2 - {1})", cmd1PublicKeyIdInLocalDb, cmd2PublicKeyIdInLocalDb);
            return;
          }
          if (cmd1PublicKeyIdInController != cmd1PublicKeyIdInLocalDb)
            Program.Log.DebugFormat("SSH public key ID for command 1 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.", cmd1PublicKeyIdInController, cmd1PublicKeyIdInLocalDb);
          if (cmd2PublicKeyIdInController != cmd2PublicKeyIdInLocalDb)
            Program.Log.DebugFormat("SSH public key ID for command 2 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.", cmd2PublicKeyIdInController, cmd2PublicKeyIdInLocalDb);
        }

        // The info message and disconnection delay come before the writes because the apply below
        // can poll for more than 90 seconds.
        this._dataHolder.SendInfoMessage(Resources.UpdatingSshCommands);
        this.delayDissconnection(70, true);

        // paramValue2 is reset to 0 and the public keys are bound as parameters, while the column
        // names and the ssh_cmd selector are formatted into the text.
        string query = "UPDATE gc_scripts SET {0} = '{1}', {2} = @cmd1PublicKey, {3} = @cmd2PublicKey WHERE {4} = '{5}'";
        command.CommandText = string.Format(query, "paramValue2", 0, "paramValue4", "paramValue5", "paramValue1", "ssh_cmd");
        command.Parameters.AddWithValue("@cmd1PublicKey", cmd1PublicKey);
        command.Parameters.AddWithValue("@cmd2PublicKey", cmd2PublicKey);
        DbUtils.ExecuteNonQueryAndLog(command);

        // Writes 107 into paramValue3 of the nas_mode row and waits for the controller to set it
        // to 0, with a 90000 ms limit and up to 20 extra attempts after that limit or on failed
        // reads. Only Timeout and Failure abort; Success falls through.
        UpdateAndWaitResult updateState = this.updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "107", "paramValue1", "nas_mode", 90000, 0, 20);
        switch (updateState)
        {
          case UpdateAndWaitResult.Timeout:
          case UpdateAndWaitResult.Failure:
            throw new InvalidOperationException(string.Format("Failed to apply public SSH keys for ssh_cmd. Result: {0}", updateState.ToString()));
        }

        // After the apply, the controller's result text is read from paramValue4 and paramValue5.
        // A value starting with OK is accepted, and a value shorter than two characters also
        // passes this check. The accepted text becomes the stored key ID that the comparison above
        // uses on the next call.
        string sshCmd1keyProcessResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
        if (sshCmd1keyProcessResult == null)
        {
          throw new InvalidOperationException("Failed to read data from DB [sshCmd1keyProcessResult]");
        }

        if (sshCmd1keyProcessResult.Length >= 2 && sshCmd1keyProcessResult.Substring(0, 2) != "OK")
        {
          throw new InvalidOperationException(string.Format("Failed to update public SSH key for ssh_cmd 1. Result:{0}", sshCmd1keyProcessResult));
        }

        string sshCmd2keyProcessResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
        if (sshCmd2keyProcessResult == null)
        {
          throw new InvalidOperationException("Failed to read data from DB [sshCmd2keyProcessResult]");
        }

        if (sshCmd2keyProcessResult.Length >= 2 && sshCmd2keyProcessResult.Substring(0, 2) != "OK")
        {
          throw new InvalidOperationException(string.Format("Failed to update public SSH key for ssh_cmd 2. Result:{0}", sshCmd2keyProcessResult));
        }

        Program.Log.Debug("SSH keys for ssh_cmd was updated successfully.");

        // Keys are stored base64-encoded to match the decode at the start; the IDs are stored as
        // read.
        Dictionary<string, object> paramsDict = new Dictionary<string, object>
        {
          {"_cmd1_private_key",  Base64.EncodeTo64(cmd1PrivateKey)},
          {"_cmd1_public_key", Base64.EncodeTo64(cmd1PublicKey) },
          {"_cmd1_public_key_id", sshCmd1keyProcessResult},
          {"_cmd2_private_key",  Base64.EncodeTo64(cmd2PrivateKey)},
          {"_cmd2_public_key", Base64.EncodeTo64(cmd2PublicKey) },
          {"_cmd2_public_key_id", sshCmd2keyProcessResult}
        };

        UpdateParams(paramsDict);
      }
    }

    /// <summary>
    /// Generates the new RSA keys.
    /// </summary>
    /// <returns>Returns <value>False</value> if there is no SSH tunnel.</returns>
    private bool generateNewRSAKeys()
    {
      // Without an SSH tunnel nothing is generated. Otherwise both command key pairs and the
      // communication keys are regenerated unconditionally, and exceptions from either step
      // propagate instead of producing false.
      if (_sshTunnel == null)
      {
        return false;
      }

      sendSSHKeysForCommands(true);
      generateAndSaveSSHKeysForCommunication(true);

      return true;
    }

    /// <summary>
    /// Reboots controller with SSH command.
    /// </summary>
    /// <param name="keyParam">The name of private key parameter.</param>
    /// <returns>Returns <value>True</value> on success.</returns>
    /// <exception cref="System.IO.InvalidDataException">
    /// </exception>
    private bool rebootBySSHCmd(string keyParam)
    {
      // Loads the private key named by keyParam, logs in as user nas at the address in _ip, and
      // reads shell output until a reboot marker appears or the read times out. It returns true
      // whenever no exception is thrown, whether or not a marker was seen.
      Program.Log.InfoFormat("Restarting controller by SSH {0}", keyParam);
      delayDissconnection(10, true);
      //Read stored SSH key
      string privateKey = _dataHolder.Params.Value.GetParam(keyParam);

      if (string.IsNullOrEmpty(privateKey))
      {
        throw new InvalidDataException(Resources.EmptySshPrivateKey);
      }
      if (Base64.IsBase64(privateKey))
      {
        privateKey = Base64.DecodeFrom64(privateKey);
      }
      PrivateKeyFile privateKeyFile;
      // The key text is turned into ASCII bytes in a memory stream so SSH.NET can parse it without
      // a file on disk.
      using (MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(privateKey)))
      {
        privateKeyFile = new PrivateKeyFile(ms);
      }
      PrivateKeyFile[] keyFiles = new[] { privateKeyFile };
      List<AuthenticationMethod> methods = new List<AuthenticationMethod>();
      methods.Add(new PrivateKeyAuthenticationMethod("nas", keyFiles));
      SshClient sshClient = new SshClient(new ConnectionInfo(_dataHolder.Params.Value.GetParam("_ip"), "nas", methods.ToArray()));
      sshClient.Connect();

      // No command is written to the shell; the loop only reads lines. ReadLine returns null once
      // 5 seconds pass without a complete line, and that ends the loop.
      ShellStream shellStream = sshClient.CreateShellStream("", 0, 0, 0, 0, 0);
      string line;
      while ((line = shellStream.ReadLine(TimeSpan.FromSeconds(5))) != null)
      {
        Program.Log.DebugFormat("From SSH: {0}", line);
        // On either marker, all connections are closed and a link-lost event is raised with
        // Resources.OnDemand before the shell and client are closed.
        if (line.Contains("**END**") || line.Contains("Warning, will be REBOOT"))
        {
          safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.OnDemand);
          break;
        }
      }
      shellStream.Close();
      sshClient.Disconnect();
      return true;
    }

    /// <summary>
    /// Updates the field value and waits till new value will be set.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="field">The field.</param>
    /// <param name="newValue">The new value.</param>
    /// <param name="clauseField">The clause field.</param>
    /// <param name="clauseValue">The clause value.</param>
    /// <param name="timeout">The timeout.</param>
    /// <param name="waitingResult">The waiting result.</param>
    /// <returns>Returns state of the update.</returns>
    private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName,
                                                               string field,
                                                               int newValue,
                                                               string clauseField,
                                                               string clauseValue,
                                                               int timeout,
                                                               int waitingResult = -1)//-1 equal to newValue
    {
      // Writes newValue once, then polls the same field every 500 ms. A null read or a non-integer
      // value ends the wait with Failure at once, and exceeding timeout milliseconds gives
      // Timeout. Success comes when the value equals waitingResult or, with the default -1, when
      // it differs from what was written. Example: newValue 5 with waitingResult -1 succeeds on
      // reading 0 or 6, but not 5.
      DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);
      DateTime start = DateTime.Now;
      while (true)
      {
        if ((DateTime.Now - start).TotalMilliseconds > timeout)
        {
          return UpdateAndWaitResult.Timeout;
        }

        string readValueStr = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
        if (readValueStr == null)
        {
          return UpdateAndWaitResult.Failure;
        }

        int readValue;
        if (!int.TryParse(readValueStr, out readValue))
        {
          return UpdateAndWaitResult.Failure;
        }

        if (readValue == waitingResult || (waitingResult == -1 && readValue != newValue))
        {
          return UpdateAndWaitResult.Success;
        }
        Program.Log.DebugFormat("Still waiting for change. Waiting result = {0}, current value = {1}", waitingResult, readValue);
        Thread.Sleep(500);
      }
    }

    /// <summary>
    /// Updates the field value and waits till new value will be set.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="field">The field.</param>
    /// <param name="newValue">The new value.</param>
    /// <param name="clauseField">The clause field.</param>
    /// <param name="clauseValue">The clause value.</param>
    /// <param name="timeout">The timeout.</param>
    /// <param name="waitingResult">The waiting result.</param>
    /// <param name="maxFailAttempts">Max failed attempts.</param>
    /// <returns>Returns state of the update.</returns>
    private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName,
                                                               string field,
                                                               string newValue,
                                                               string clauseField,
                                                               string clauseValue,
                                                               int timeout,
                                                               int waitingResult = -1,//-1 equal to newValue
                                                               int maxFailAttempts = 20)
    {
      // Differs from the integer versions by comparing strings and by retrying. One counter is
      // raised both on each poll made after timeout has passed and on each null read, and Timeout
      // or Failure is returned only once the counter exceeds maxFailAttempts. With timeout 90000
      // and maxFailAttempts 20, polling goes on for about 20 more polls of 500 ms after 90 s.
      DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);
      DateTime start = DateTime.Now;
      int retryAttempt = 0;

      while (true)
      {
        if ((DateTime.Now - start).TotalMilliseconds > timeout)
        {
          if ((++retryAttempt) > maxFailAttempts)
          {
            return UpdateAndWaitResult.Timeout;
          }

          Program.Log.InfoFormat("updateFieldAndWaitUntilChanged timeout, attempt {0}/{1}", retryAttempt, maxFailAttempts);
        }

        string readValueStr = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
        if (readValueStr == null)
        {
          if ((++retryAttempt) > maxFailAttempts)
          {
            return UpdateAndWaitResult.Failure;
          }
          Program.Log.InfoFormat("updateFieldAndWaitUntilChanged failure, attempt {0}/{1}", retryAttempt, maxFailAttempts);
        }

        // waitingResult is compared as its decimal text, so 0 matches only the exact string 0, not
        // 00 or a padded value.
        if (readValueStr == waitingResult.ToString() ||
            (waitingResult == -1 && readValueStr != newValue))
        {
          return UpdateAndWaitResult.Success;
        }

        Program.Log.Debug("Still waiting for change");

        Thread.Sleep(500);
      }
    }

    /// <summary>
    /// Updates the field value and waits till new value will be set.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="field">The field.</param>
    /// <param name="newValue">The new value.</param>
    /// <param name="timeout">The timeout.</param>
    /// <param name="waitingResult">The waiting result.</param>
    /// <returns>Returns state of the update.</returns>
    private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName,
                                                               string field,
                                                               int newValue,
                                                               int timeout,
                                                               int waitingResult = -1)//-1 equal to newValue
    {
      // Uses the same polling as the clause overload, but UpdateField and ReadField are called
      // without a clause field. It is used with kdUpdateConf.extOpt to send an apply code and wait
      // for the controller's reply code.
      DbUtils.UpdateField(_dbConnection, tableName, field, newValue);
      DateTime start = DateTime.Now;
      while (true)
      {
        if ((DateTime.Now - start).TotalMilliseconds > timeout)
        {
          return UpdateAndWaitResult.Timeout;
        }

        string readValueStr = DbUtils.ReadField(_dbConnection, tableName, field);
        if (readValueStr == null)
        {
          return UpdateAndWaitResult.Failure;
        }

        int readValue;
        if (!int.TryParse(readValueStr, out readValue))
        {
          return UpdateAndWaitResult.Failure;
        }

        if (readValue == waitingResult || (waitingResult == -1 && readValue != newValue))
        {
          return UpdateAndWaitResult.Success;
        }
        Program.Log.DebugFormat("Still waiting for change from current value {0} to {1}", readValueStr, waitingResult);
        Thread.Sleep(500);
      }
    }

    /// <summary>
    /// Sends the virtual readers CFG.
    /// </summary>
    private void sendVirtualReadersCfg()
    {
      // The table is emptied first and rebuilt from the object model, so virtual readers removed
      // from the model disappear. The delete runs even if nothing is inserted afterwards.
      delayDissconnection(20, true);

      using (MySqlCommand delCommand = _dbConnection.CreateCommand())
      {
        delCommand.CommandText = string.Format("DELETE FROM {0}", "kdVirtualReaders");
        DbUtils.ExecuteNonQueryAndLog(delCommand);
      }

      IEnumerable<BaseChild> ioxWindas = findAllIoxWindas();

      // The set starts with every number already assigned and grows as unnumbered virtual readers
      // receive one, so two new readers in the same pass never get the same number.
      HashSet<int> numVirtualRdrs = findUserNumVirtualRdrs();

      // Modules are processed in _number order, and each module's inserts go out as one batch. A
      // module without a Number is skipped together with all its virtual readers.
      foreach (BaseChild ioxWinda in ioxWindas.OrderBy(val => val.Parameters.GetParamAsInt32("_number")))
      {
        if (ioxWinda.Number == null)
        {
          continue;
        }

        using (MySqlCommand command = _dbConnection.CreateCommand())
        {
          foreach (KeyValuePair<string, VirtualReader> iois in ((IoxWinda)ioxWinda).VirtualReaders)
          {
            string readerId = iois.Value.Parameters.GetParam("_reader_id");
            // A virtual reader whose _reader_id does not resolve to a reader with a Number is
            // logged and left out. No number is used up for it, because getNumVirtualRdr is called
            // after this check.
            Reader rdr = findChild<Reader>(readerId);
            if (rdr == null || rdr.Number == null)
            {
              Program.Log.WarnFormat("Cannot find reader RdrId: {0}", readerId);
              continue;
            }
            int numVirtualRdr = getNumVirtualRdr(iois.Value, numVirtualRdrs);
            numVirtualRdrs.Add(numVirtualRdr);
            // Each module spans 16 slots. Example: module 2 with _num_out 3 gives numOut 136 + 16
            // + 2 = 154, and _input 5 gives ioxInputNumber 16 + 5 = 21.
            int numOut = 136 + (ioxWinda.Number.Value - 1) * 16 + iois.Value.Parameters.GetParamAsInt32("_num_out") - 1;

            int ioxInputNumber = (ioxWinda.Number.Value - 1) * 16 + iois.Value.Parameters.GetParamAsInt32("_input");
            command.CommandText += string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6},{7},{8},{9},{10});\r\n",
                "kdVirtualReaders", "numRdr", "numVirtualRdr", "numOut", "timeOut", "ioxInputNumber", rdr.Number.Value, numVirtualRdr, numOut, iois.Value.Parameters.GetParamAsInt32("_time_out"), ioxInputNumber);
          }
          // A module with no usable virtual readers leaves the text empty and sends nothing.
          if (!string.IsNullOrWhiteSpace(command.CommandText))
          {
            DbUtils.ExecuteNonQueryAndLog(command);
          }
        }
      }
    }

    /// <summary>
    /// Sends the IO16 inputs CFG.
    /// </summary>
    private void sendIO16InputsCfg()
    {
      // Updates existing sensorsIox rows only, with one UPDATE per IO16 input addressed as (module
      // - 1) * 16 + input number; module 3 input 4 gives 36. No rows are inserted or deleted. The
      // apply at the end runs even if no module had inputs, and it throws if the controller does
      // not confirm.
      delayDissconnection(20, true);

      IEnumerable<BaseChild> ioxWindas = findAllIoxWindas();
      HashSet<int> numVirtualRdrs = findUserNumVirtualRdrs();

      foreach (BaseChild ioxWinda in ioxWindas.OrderBy(val => val.Parameters.GetParamAsInt32("_number")))
      {
        if (ioxWinda.Number == null)
        {
          continue;
        }

        using (MySqlCommand command = _dbConnection.CreateCommand())
        {
          foreach (KeyValuePair<string, IO16Input> iois in ((IoxWinda)ioxWinda).IO16Inputs)
          {
            int ioxInputNumber = (ioxWinda.Number.Value - 1) * 16 + iois.Value.Parameters.GetParamAsInt32("_number");
            command.CommandText += string.Format("UPDATE {0} SET {1} = {2}, {3} = {4} WHERE {5} = {6};\r\n",
                "sensorsIox", "configuration", iois.Value.Parameters.GetParamAsInt32("_mode"), "sensitivity", iois.Value.Parameters.GetParamAsInt32("_sensitivity"), "number", ioxInputNumber);
          }
          if (!string.IsNullOrWhiteSpace(command.CommandText))
          {
            DbUtils.ExecuteNonQueryAndLog(command);
          }
        }
      }
      updateInputSettingsInController();
    }

    /// <summary>
    /// Sends the zones CFG.
    /// </summary>
    private bool sendZonesCfg()
    {
      delayDissconnection(20, true);

      // Zones come from the shared zone store filtered by this controller's parent_id. Their
      // _number values form the comma list, such as 1,4,7, that decides which axxZones rows
      // survive.
      List<DRAREREX.Misc.Msg> zones = ZoneStorage.Instance.GetZonesRelatedToSite(_dataHolder.Params.Value.GetParam("parent_id"));
      string externalNumbers = string.Join(",", zones.Select(z => z.GetParamAsInt32("_number").ToString()).ToArray());

      using (MySqlCommand ragularCommand = _dbConnection.CreateCommand())
      {
        // With no zones the table is emptied. Otherwise only zones missing from the list are
        // removed, so the remaining rows are upserted by sendZoneConfig. Zone inputs and outputs
        // are always cleared completely and rebuilt per zone.
        if (string.IsNullOrEmpty(externalNumbers))
          ragularCommand.CommandText = string.Format("DELETE FROM {0};\r\n", "axxZones");
        else
          ragularCommand.CommandText = string.Format("DELETE FROM {0} WHERE {1} NOT IN ({2});\r\n", "axxZones", "id", externalNumbers);
        ragularCommand.CommandText += string.Format("DELETE FROM {0};\r\n",
           "axxZonesInputs");
        ragularCommand.CommandText += string.Format("DELETE FROM {0};",
           "axxZonesOutputs");
        DbUtils.ExecuteNonQueryAndLog(ragularCommand);
      }
      // Each zone is sent with its own commands; an exception in one stops the rest, and the apply
      // is never triggered.
      foreach (DRAREREX.Misc.Msg zone in zones)
      {
        sendZoneConfig(zone);
      }
      // The int overload writes TCP_DEFAULT_TIMEOUT (2000, the apply code) as the value and waits
      // APPLY_TIMEOUT for 202; false when the controller does not confirm.
      return updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202)//202 - update zones event
        == UpdateAndWaitResult.Success;
    }

    /// <summary>
    /// Removes the zone inputs and outputs configuration.
    /// </summary>
    /// <param name="zoneParams">The zone parameters.</param>
    /// <returns> True if suceess.</returns>
    private bool removeZoneInputsAndOutputsConfig(DRAREREX.Misc.Msg zoneParams)
    {
      // Deletes the inputs and outputs of one zone by id_strefy. A zone number of 0 is only
      // logged, and the deletes still run with 0; the method returns true unless the command
      // throws.
      int zoneNumber = zoneParams.GetParamAsInt32("_number");
      if (zoneNumber == 0)
      {
        Program.Log.Info("Wrong zone number");
      }

      const string UPDATE_REQUEST = "DELETE FROM {0} WHERE {1}={2};\r\n";

      using (MySqlCommand regularCommand = _dbConnection.CreateCommand())
      {
        regularCommand.CommandText = string.Format(UPDATE_REQUEST, "axxZonesInputs", "id_strefy", zoneNumber);
        regularCommand.CommandText += string.Format(UPDATE_REQUEST, "axxZonesOutputs", "id_strefy", zoneNumber);

        DbUtils.ExecuteNonQueryAndLog(regularCommand);
      }
      return true;
    }

    /// <summary>
    /// Sends the zone configuration.
    /// </summary>
    /// <param name="zone">The zone.</param>
    private void sendZoneConfig(DRAREREX.Misc.Msg zone)
    {
      // Writes one zone: its axxZones row by upsert and its outputs in the same batch, and
      // afterwards its inputs and readers through sendPartZoneConfig.
      int number = zone.GetParamAsInt32("_number");
      string name = zone.GetParam("name");
      using (MySqlCommand command = _dbConnection.CreateCommand())
      {
        // The name is cut to its first 64 characters before being bound as a parameter.
        if (name.Length > 64)
        {
          name = name.Substring(0, 64);
        }
        command.CommandText = string.Format("INSERT INTO {0} ({1}, {2}) VALUES ({3},@zoneName) ON DUPLICATE KEY UPDATE {2}=@zoneName;\r\n", "axxZones", "id", "nazwa", number);
        command.Parameters.AddWithValue("@zoneName", name);
        for (int j = zone.GetParamAsInt32("OUTPUTS.id.count"), i = 0; i < j; i++)
        {
          string id_out = zone.GetParam("OUTPUTS", "id", i);
          DRAREREX.Misc.Msg msg;
          // An output is sent only if it is marked in use, its MELSANIA_OUTPUT object is known,
          // and that object belongs to this controller by parent_id. Outputs with _number 0 are
          // skipped.
          if (zone.GetParamAsInt32("OUTPUTS", "use", i) != 0 && _controllersDataQuery.tryGetChildParams("MELSANIA_OUTPUT", id_out, out msg) && msg.GetParam("parent_id") == _dataHolder.Params.Value.SourceId)
          {
            int id_dev = 0;
            int id_out2 = msg.GetParamAsInt32("_number");
            if (id_out2 != 0)
            {
              // id_dev is always 0 here, so index equals the output number; output 5 gives index
              // 5. The id_out column is written as 0, and the output number goes to numerWyjscia.
              int index = id_dev * 10000 + id_out2;
              int time_sec = zone.GetParamAsInt32("OUTPUTS", "time", i);
              int typ = zone.GetParamAsInt32("OUTPUTS", "typ", i);
              string msg_desc = msg.GetParam("name", 128);

              command.CommandText +=
                  string.Format(
                      "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) VALUES ({9}, {10}, {11}, {12}, {13}, {14}, @outputName{15}, {16});\r\n",
                              "axxZonesOutputs", "id", "id_strefy", "id_dev", "id_out", "time_sec", "typ", "nazwa", "numerWyjscia", index, number, id_dev, 0, time_sec, typ, i, id_out2);
              // The loop index is appended to the parameter name so each output in the shared
              // batch binds its own name.
              command.Parameters.AddWithValue("@outputName" + i, msg_desc);
            }
          }
        }
        if (!string.IsNullOrWhiteSpace(command.CommandText))
        {
          DbUtils.ExecuteNonQueryAndLog(command);
        }
      }
      sendPartZoneConfig(zone, number, "INPUTS");
      sendPartZoneConfig(zone, number, "READERS");
    }

    /// <summary>
    /// Sends the part zone configuration.
    /// </summary>
    /// <param name="zone">The zone.</param>
    /// <param name="zoneNumber">The zone number.</param>
    /// <param name="tableName">Name of the table.</param>
    private void sendPartZoneConfig(DRAREREX.Misc.Msg zone, int zoneNumber, string tableName)
    {
      // tableName names the list inside the zone message (INPUTS or READERS), but rows always go
      // to axxZonesInputs. The item count comes from that list's id count entry.
      int itemsCount = MsgUtils.GetParamAsInt32(zone, tableName, "id", "count");
      using (MySqlCommand command = _dbConnection.CreateCommand())
      {
        for (int itemId = 0; itemId < itemsCount; itemId++)
        {
          string id_urzadzenia = zone.GetParam(tableName, "id", itemId);
          string type = zone.GetParam(tableName, "type", itemId);

          if (type != "MELSANIA_INPUT" && type != "MELSANIA_READER")
            continue;

          DRAREREX.Misc.Msg velem;
          if (!this._controllersDataQuery.tryGetChildParams(type, id_urzadzenia, out velem))
            continue;

          if (velem.GetParam("parent_id") != _dataHolder.Params.Value.SourceId)
            continue;

          int id_dev = 0;
          int numerWejscia = velem.GetParamAsInt32("_number");
          if (numerWejscia == 0)
            continue;

          // Reader numbers are offset by MIN_VIRTUAL_READER_NUMBER, the same base used for virtual
          // reader numbers. With id_dev 0, the index equals the resulting number.
          if (type == "MELSANIA_READER")
          {
            numerWejscia += MIN_VIRTUAL_READER_NUMBER;
          }

          // Items not marked in use are dropped only after the lookups; every row written has
          // aktywny 1.
          if (zone.GetParamAsInt32(tableName, "use", itemId) == 0)
          {
            continue;
          }

          int index = id_dev * 10000 + numerWejscia;
          string description = MsgUtils.GetParam(velem, "name", 128);
          command.CommandText +=
              string.Format(
                  "INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, @inputName{12});\r\n",
                  "axxZonesInputs", "id", "id_strefy", "id_urzadzenia", "numerWejscia", "aktywny", "nazwa", index, zoneNumber, id_dev, numerWejscia, 1, itemId);
          // itemId keeps each bound name unique within the batch. INPUTS and READERS are sent as
          // separate commands, so reusing the same suffixes across them does not clash.
          command.Parameters.AddWithValue("@inputName" + itemId, description);
        }
        if (!string.IsNullOrWhiteSpace(command.CommandText))
        {
          DbUtils.ExecuteNonQueryAndLog(command);
        }
      }
    }

    /// <summary>
    /// Finds the used numbers of virtual readers.
    /// </summary>
    /// <returns>The set of used virtual reader numbers.</returns>
    private HashSet<int> findUserNumVirtualRdrs()
    {
      // Collects the numbers already assigned to virtual readers across all modules; unnumbered
      // readers add nothing.
      HashSet<int> set = new HashSet<int>();
      foreach (BaseChild child in findAllIoxWindas())
      {
        foreach (VirtualReader vr in ((IoxWinda)child).VirtualReaders.Values)
        {
          if (vr.Number != null)
          {
            set.Add(vr.Number.Value);
          }
        }
      }
      return set;
    }

    /// <summary>
    /// Gets the number of the virtual RDR.
    /// </summary>
    /// <param name="vr">The virtual reader.</param>
    /// <param name="usedNumVirtualRdrs">The used numbers of virtual RDRS.</param>
    /// <returns>The calculated number.</returns>
    private int getNumVirtualRdr(VirtualReader vr, HashSet<int> usedNumVirtualRdrs)
    {
      // An existing number is kept. Otherwise the lowest free number from
      // MIN_VIRTUAL_READER_NUMBER upwards is taken, written into the reader's parameters and
      // announced by an update event so the choice persists; the caller then adds it to the set.
      // Example: with MIN_VIRTUAL_READER_NUMBER and the next number both used, the result is
      // MIN_VIRTUAL_READER_NUMBER + 2.
      if (vr.Number != null)
      {
        return vr.Number.Value;
      }
      int i = MIN_VIRTUAL_READER_NUMBER;
      while (true)
      {
        if (!usedNumVirtualRdrs.Contains(i))
        {
          vr.Parameters.SetParam("_num_virtual_rdr", i);
          _dataHolder.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(vr.Parameters.SourceType, vr.Parameters.SourceId, new Dictionary<string, object>
          {
            { 
              "_num_virtual_rdr",
              i
            }
          }));
          return i;
        }
        i++;
      }
    }

    /// <summary>
    /// Sends the input CFG.
    /// </summary>
    private void sendInputsCfg()
    {
      // Writes every known input, then deactivates each address from 1 to 24 that has no input, so
      // removed inputs are turned off. This method does not trigger the apply through
      // kdUpdateConf.
      delayDissconnection(20, true);

      foreach (BaseChild input in findAllInputs())
      {
        writeInputSettings(input);
      }

      for (int i = 1; i <= 24; i++)
      {
        if (findInputByAddress(i) == null)
        {
          deactivateInput(i);
        }
      }
    }

    /// <summary>
    /// Updates the input settings in controller.
    /// </summary>
    private void updateInputSettingsInController()
    {
      // Raises the sensorsNas flag in kdUpdateConf, then writes 2001 to extOpt and waits up to
      // APPLY_TIMEOUT for the controller to report 203. Any other outcome throws.
      DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "sensorsNas", 1);
      UpdateAndWaitResult updateState = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, APPLY_TIMEOUT, 203);

      switch (updateState)
      {
        case UpdateAndWaitResult.Timeout:
        case UpdateAndWaitResult.Failure:
          throw new InvalidOperationException(string.Format("Failed to update inputs settings. Reason: {0}", updateState));
      }
      Program.Log.Debug("Inputs settings were applied");
    }

    /// <summary>
    /// Writes the input settings.
    /// </summary>
    /// <param name="input">The input.</param>
    private void writeInputSettings(BaseChild input)
    {
      int mode;
      // A blocked input (_blocked equal to 1) is written with mode 0 whatever its _mode, and its
      // blocked state is passed to the Input object after the write.
      bool isBlocked = input.Parameters.GetParamAsInt32("_blocked") == 1;
      if (isBlocked)
      {
        mode = 0;
      }
      else
      {
        mode = input.Parameters.GetParamAsInt32("_mode");
      }
      // The cast to ushort keeps only the low 16 bits of _action.
      ushort action = (ushort)input.Parameters.GetParamAsInt32("_action");

      int entry_delay = 0;
      int exit_delay = 0;

      // Entry and exit delays are sent only for action 2; any other action writes 0 for both.
      if (action == 2)
      {
        entry_delay = input.Parameters.GetParamAsInt32("_entry_delay");
        exit_delay = input.Parameters.GetParamAsInt32("_exit_delay");
      }

      int sensitivity = input.Parameters.GetParamAsInt32("_sensitivity");

      using (MySqlCommand command = _dbConnection.CreateCommand())
      {
        command.CommandText = string.Format(
          @"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12}
							WHERE {13} = @number",
          "sensorsNas",
          "konfWej",
          mode,
          "blockRdrBits",
          buildBlockRdrBitsParam(input),
          "action",
          action,
          "entry_delay",
          entry_delay,
          "exit_delay",
          exit_delay,
          "sensitivity",
          sensitivity,
          "numerWej");
        // The input number is bound as a parameter, while the other values are formatted into the
        // text.
        command.Parameters.AddWithValue("@number", input.Parameters.GetParam("_number"));
        DbUtils.ExecuteNonQueryAndLog(command);
      }
      ((Input)input).UpdateBlocked(isBlocked);
    }

    /// <summary>
    /// Builds the block RDR bits parameter.
    /// </summary>
    /// <param name="input">The input.</param>
    /// <returns>The parameter.</returns>
    private int buildBlockRdrBitsParam(BaseChild input)
    {
      // Builds a mask of the readers linked to the input. Each resolved reader with a Number sets
      // the bit at index Number - 1, so readers 1 and 3 set bit indexes 0 and 2. Unresolved or
      // unnumbered readers are skipped.
      int val = 0;
      int count = input.Parameters.GetParamAsInt32("READER.id.count");
      for (int i = 0; i < count; i++)
      {
        string key = string.Format("READER.id.{0}", i);
        string id = input.Parameters.GetParam(key);
        Reader reader = this.findChild<Reader>(id);
        if (reader == null)
        {
          continue;
        }
        if (reader.Number != null)
        {
          val = BitUtils.SetBit(val, reader.Number.Value - 1, true);
        }
      }
      return val;
    }

    /// <summary>
    /// Sends the reader CFG.
    /// </summary>
    private void sendReadersCfg()
    {
      // Writes every known reader and deactivates addresses 1 to MAX_READER_ADDR that have no
      // reader. It then applies and waits, throwing if the controller does not confirm.
      delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, true);

      foreach (Reader reader in findAllReaders())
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
      updateReaderSettingsInController(true);
    }

    /// <summary>
    /// Updates the reader settings in controller.
    /// </summary>
    private void updateReaderSettingsInController(bool update2001 = true)
    {
      // The kdReaders flag is always raised; with update2001 false, the method returns without
      // triggering the apply or waiting.
      DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 1);
      if (update2001)
      {
        UpdateAndWaitResult updateState = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, APPLY_TIMEOUT, 203);
        switch (updateState)
        {
          case UpdateAndWaitResult.Timeout:
          case UpdateAndWaitResult.Failure:
            throw new InvalidOperationException(string.Format("Failed to apply settings of reader. Reason: {0}", updateState));
        }
        Program.Log.Debug("Settings of reader was applied");
      }
    }
  }
}
