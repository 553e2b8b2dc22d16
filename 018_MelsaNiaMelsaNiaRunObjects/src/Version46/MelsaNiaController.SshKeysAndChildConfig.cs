/*
 * Pushes configuration from this object's stored parameters into the controller's MySQL database,
 * and in several steps asks the controller to apply it. The areas covered are SSH command keys,
 * virtual readers, IO16 inputs, zones, inputs and readers. Most send methods first call
 * delayDissconnection. They then write rows through MySqlCommand batches on the shared
 * _dbConnection. Where a confirmation is needed, they set a trigger field and poll it through
 * updateFieldAndWaitUntilChanged until the controller writes a result value back or the time runs
 * out. Values produced along the way, such as key IDs and newly assigned virtual reader numbers,
 * are written back into parameters or sent as events. rebootBySSHCmd instead opens an SSH session
 * using a stored private key.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Properties;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		#region private methods

		/// <summary>
		/// Makes sure two RSA key pairs exist for ssh_cmd and that the controller holds their
		/// public keys. If all six stored values are present and both stored key IDs equal
		/// paramValue4/paramValue5 of the ssh_cmd row, it returns without writing anything.
		/// Otherwise it writes both public keys, triggers the nas_mode row and waits. It then
		/// requires each result to start with "OK" and saves the keys and the result strings as the
		/// new IDs. A failed read or apply throws InvalidOperationException.
		/// </summary>
		private void sendSSHKeysForCommands(bool forceGenerateNewKeys = false)
		{
			#region prepare variables

			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				string cmd1_private_key = _dataHolder.Params.Value.GetParam("_cmd1_private_key");
				string cmd1_public_key = _dataHolder.Params.Value.GetParam("_cmd1_public_key");
				string cmd1_public_key_id = _dataHolder.Params.Value.GetParam("_cmd1_public_key_id");

				string cmd2_private_key = _dataHolder.Params.Value.GetParam("_cmd2_private_key");
				string cmd2_public_key = _dataHolder.Params.Value.GetParam("_cmd2_public_key");
				string cmd2_public_key_id = _dataHolder.Params.Value.GetParam("_cmd2_public_key_id");

				// Keys are saved base64 encoded by UpdateParams below, so they are decoded only
				// when IsBase64 says so; plain text values are accepted as they are.
				if (Base64.IsBase64(cmd1_private_key)) cmd1_private_key = Base64.DecodeFrom64(cmd1_private_key);
				if (Base64.IsBase64(cmd1_public_key)) cmd1_public_key = Base64.DecodeFrom64(cmd1_public_key);
				if (Base64.IsBase64(cmd2_private_key)) cmd2_private_key = Base64.DecodeFrom64(cmd2_private_key);
				if (Base64.IsBase64(cmd2_public_key)) cmd2_public_key = Base64.DecodeFrom64(cmd2_public_key);

				#endregion

				#region generate new keys

				// generate new RSA key if no key or no ID or forced
				if ((String.IsNullOrEmpty(cmd1_private_key)
					|| String.IsNullOrEmpty(cmd1_public_key)
					|| String.IsNullOrEmpty(cmd1_public_key_id)
					|| String.IsNullOrEmpty(cmd2_private_key)
					|| String.IsNullOrEmpty(cmd2_public_key)
					|| String.IsNullOrEmpty(cmd2_public_key_id))
					|| forceGenerateNewKeys)
				{
					// Both pairs are regenerated together at 2048 bits whenever any one of the six
					// values is empty or regeneration is forced, so a single missing ID replaces
					// both keys.
					SshKeyGenerator generator = new SshKeyGenerator(2048);
					cmd1_private_key = generator.ToPrivateKey();
					cmd1_public_key = generator.ToRfcPublicKey();

					SshKeyGenerator generator2 = new SshKeyGenerator(2048);
					cmd2_private_key = generator2.ToPrivateKey();
					cmd2_public_key = generator2.ToRfcPublicKey();
				}
				else
				{
					#region check if keys are already updated
					// if param version is the same compared to local DB, skip sending commands

					string sshCmd1keyInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
					// A null read means the database could not be read, so the method aborts
					// rather than resending keys.
					if (sshCmd1keyInController == null) throw new InvalidOperationException("Failed to read data from DB [cmd1PublicKeyIdInController]");

					string sshCmd2keyInController = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
					if (sshCmd2keyInController == null) throw new InvalidOperationException("Failed to read data from DB [cmd2PublicKeyIdInController]");

					if (!String.IsNullOrEmpty(cmd1_public_key_id) && sshCmd1keyInController == cmd1_public_key_id &&
						!String.IsNullOrEmpty(cmd2_public_key_id) && sshCmd2keyInController == cmd2_public_key_id)
					{
						//
						// RSA keys are up to date. Do not touch them.
						//
						Program.Log.DebugFormat("SSH public keys for ssh_cmd does not need to be updated. (1 - {0}, 2 - {1})", 
							cmd1_public_key_id, cmd2_public_key_id);
						return;
					}

					// These checks only log; whenever the early return is not taken, both keys are
					// resent even if only one ID differs.
					if (sshCmd1keyInController != cmd1_public_key_id)
						Program.Log.DebugFormat("SSH public key ID for command 1 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.",
							sshCmd1keyInController, cmd1_public_key_id);
					if (sshCmd2keyInController != cmd2_public_key_id)
						Program.Log.DebugFormat("SSH public key ID for command 2 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.",
							sshCmd2keyInController, cmd2_public_key_id);

					#endregion
				}

				#endregion	

				#region send to db

				{
					_dataHolder.SendInfoMessage(Resources.UpdatingSshCommands);

					delayDissconnection(70);		// set delay to process dissconnection	

					// start of sequence

					string sql = "UPDATE gc_scripts SET {0} = '{1}', {2} = @cmd1PublicKey, {3} = @cmd2PublicKey WHERE {4} = '{5}'";
					// Column names and the constant values are formatted into the text, while the
					// public keys go in as parameters. The result sets paramValue2 to 0 and
					// paramValue4/paramValue5 to the keys on the row where paramValue1 is
					// 'ssh_cmd'.
					cmd.CommandText = String.Format(sql,
						"paramValue2", 0,
						"paramValue4",
						"paramValue5",
						"paramValue1", "ssh_cmd");
					cmd.Parameters.AddWithValue("@cmd1PublicKey", cmd1_public_key);
					cmd.Parameters.AddWithValue("@cmd2PublicKey", cmd2_public_key);
					cmd.ExecuteNonQueryAndLog();

					// Uses the string overload: it writes "107" to paramValue3 of the nas_mode row
					// and waits for the text "0". Each window is 90000 ms, with up to 20 counted
					// fails. Because waitingResult is 0, the "value merely changed" rule does not
					// apply.
					var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "107", "paramValue1", "nas_mode", 90000, 0, 20);
					switch (result)
					{
						case UpdateAndWaitResult.Timeout:
						case UpdateAndWaitResult.Failure:
							throw new InvalidOperationException(
								String.Format("Failed to apply public SSH keys for ssh_cmd. Result: {0}", result.ToString()));
						// Reached only on Success.
						default:

							// get processing result for command 1
							string sshCmd1keyProcessResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
							if (sshCmd1keyProcessResult == null)
								throw new InvalidOperationException("Failed to read data from DB [sshCmd1keyProcessResult]");

							// A result shorter than two characters, including empty, is not
							// rejected here; a longer one must begin with "OK".
							if (sshCmd1keyProcessResult.Length >= 2 &&
								sshCmd1keyProcessResult.Substring(0, 2) != "OK")
							{
								throw new InvalidOperationException(
									String.Format("Failed to update public SSH key for ssh_cmd 1. Result:{0}", sshCmd1keyProcessResult));
							}

							// get processing result for command 2
							string sshCmd2keyProcessResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
							if (sshCmd2keyProcessResult == null)
								throw new InvalidOperationException("Failed to read data from DB [sshCmd2keyProcessResult]");

							if (sshCmd2keyProcessResult.Length >= 2 &&
								sshCmd2keyProcessResult.Substring(0, 2) != "OK")
							{
								throw new InvalidOperationException(
									String.Format("Failed to update public SSH key for ssh_cmd 2. Result:{0}", sshCmd2keyProcessResult));
							}

							Program.Log.Debug("SSH keys for ssh_cmd was updated successfully.");

							#region update params

							// The strings the controller wrote back become the new key IDs. On the
							// next call they are compared with paramValue4/paramValue5, so an
							// unchanged controller leads to the early return.
							var upParams = new Dictionary<string, object>()
							{
								{"_cmd1_private_key", cmd1_private_key.EncodeTo64()},
								{"_cmd1_public_key", cmd1_public_key.EncodeTo64()},
								{"_cmd1_public_key_id", sshCmd1keyProcessResult},

								{"_cmd2_private_key", cmd2_private_key.EncodeTo64()},
								{"_cmd2_public_key", cmd2_public_key.EncodeTo64()},
								{"_cmd2_public_key_id", sshCmd2keyProcessResult},
							};
							UpdateParams(upParams);

							#endregion

							break;
					}

					#endregion
				}
			}
		}

		/// <summary>
		/// Returns false and does nothing when there is no SSH tunnel. Otherwise it forces new
		/// command keys and then new communication keys. An exception from the first call
		/// propagates, so the second is then not reached.
		/// </summary>
		private bool generateNewRSAKeys()
		{
			if (_sshTunnel == null) return false;

			sendSSHKeysForCommands(forceGenerateNewKeys: true);
			generateAndSaveSSHKeysForCommunication(forceGenerateNewKeys: true);
			return true;
		}

		/// <summary>
		/// Sends 'reboot' command via SSH
		/// </summary>
		/// <param name="keyParam">Name of parameter where is private key stored on the client</param>
		/// <returns>True if command has been sent without errors</returns>
		private bool rebootBySSHCmd(string keyParam)
		{
			Program.Log.InfoFormat("Restarting controller by SSH {0}", keyParam);
			delayDissconnection(10);

			// prepare params
			string privateKey = _dataHolder.Params.Value.GetParam(keyParam);
			// An empty key fails with InvalidDataException before any connection is attempted.
			if (String.IsNullOrEmpty(privateKey)) throw new InvalidDataException(Resources.EmptySshPrivateKey);
			if (Base64.IsBase64(privateKey)) privateKey = privateKey.DecodeFrom64();

			// connect to SSH server with key-based authentication (no password)
			PrivateKeyFile keyFile;
			// The key text is parsed as ASCII bytes from a memory stream.
			using (var stream = new MemoryStream(Encoding.ASCII.GetBytes(privateKey)))
			{
				keyFile = new PrivateKeyFile(stream);
			}
			var keyFiles = new[] { keyFile };
			var methods = new List<AuthenticationMethod>();
			methods.Add(new PrivateKeyAuthenticationMethod("nas", keyFiles));

			// Connects to the host stored in _ip as user "nas", with the private key as the only
			// authentication method.
			var tunnelServer = new ConnectionInfo(_dataHolder.Params.Value.GetParam("_ip"), "nas", methods.ToArray());
			var client = new SshClient(tunnelServer);
			client.Connect();

			// send 'reboot' command
			var shellStream = client.CreateShellStream("", 0, 0, 0, 0, 0);
			String response;
			// ReadLine returns null after 5 seconds without a line, which ends the loop. The loop
			// therefore stops either on one of the marker texts or after 5 seconds of silence.
			while ((response = shellStream.ReadLine(TimeSpan.FromSeconds(5))) != null)
			{
				Program.Log.DebugFormat("From SSH: {0}", response);
				if (response.Contains("**END**") ||
					response.Contains("Warning, will be REBOOT"))
				{
					// When a marker is seen, all connections are closed and a link-lost event with
					// the OnDemand note is generated before the SSH client disconnects.
					safeCloseAllConnectionsAndGenerateLinkLost(closeSSHTunel: true, addInfo: Resources.OnDemand);
					break;
				}
			}
			shellStream.Close();
			client.Disconnect();
			// Returns true whenever no exception was thrown, whether or not a marker line arrived.
			return true;
		}

		/// <summary>
		/// Writes newValue, then polls every 500 ms. It returns Success when the read equals
		/// waitingResult, or, with the default -1, when it differs from newValue. A null or
		/// non-integer read returns Failure at once. For example, with newValue 2001 and
		/// waitingResult 203, reading 2001 or any other number keeps waiting, and 203 succeeds.
		/// </summary>
		private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field,
			int newValue, string clauseField, string clauseValue, int timeout, int waitingResult = -1)
		{
			DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);
			DateTime start = DateTime.Now;
			while (true)
			{
				// The deadline is checked before each read; for a positive timeout the first read
				// always happens.
				if ((DateTime.Now - start).TotalMilliseconds > timeout)
				{
					return UpdateAndWaitResult.Timeout;
				}

				string fieldValue = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
				if (fieldValue == null) return UpdateAndWaitResult.Failure;

				int currentValue;
				if (!int.TryParse(fieldValue, out currentValue)) return UpdateAndWaitResult.Failure;
				if (currentValue == waitingResult ||
					(waitingResult == -1 && currentValue != newValue))
					return UpdateAndWaitResult.Success;

				Program.Log.DebugFormat("Still waiting for change. Waiting result = {0}, current value = {1}", waitingResult,
					currentValue);

				Thread.Sleep(500);
			}
		}

		/// <summary>
		/// String variant in which timeouts and null reads do not end the wait at once. Both
		/// increment one shared counter, and the matching result is returned only after
		/// maxFailAttempts is exceeded. Because start is never reset, once the timeout has passed
		/// every pass counts a fail. With 20 allowed, Timeout comes on the 21st pass after the
		/// deadline, about 10 seconds later.
		/// </summary>
		private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field,
			string newValue, string clauseField, string clauseValue, int timeout, int waitingResult = -1, int maxFailAttempts = 20)
		{
			DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);
			DateTime start = DateTime.Now;
			int failsCounted = 0;
			while (true)
			{
				if ((DateTime.Now - start).TotalMilliseconds > timeout)
				{
					if (++failsCounted > maxFailAttempts) return UpdateAndWaitResult.Timeout;

					Program.Log.InfoFormat("updateFieldAndWaitUntilChanged timeout, attempt {0}/{1}", failsCounted, maxFailAttempts);
				}

				string fieldValue = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
				if (fieldValue == null)
				{
					if (++failsCounted > maxFailAttempts) return UpdateAndWaitResult.Failure;

					Program.Log.InfoFormat("updateFieldAndWaitUntilChanged failure, attempt {0}/{1}", failsCounted, maxFailAttempts);
				}

				// Comparison is exact string equality, so waitingResult 0 matches "0" but not
				// "00". With -1, any text other than newValue counts as a change.
				if (fieldValue == waitingResult.ToString() ||
					(waitingResult == -1 && fieldValue != newValue))
					return UpdateAndWaitResult.Success;

				Program.Log.Debug("Still waiting for change");

				Thread.Sleep(500);
			}
		}

		/// <summary>
		/// Same rules as the first integer overload, but the update and the reads carry no WHERE
		/// condition and so address the field table-wide.
		/// </summary>
		private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field,
			int newValue, int timeout, int waitingResult = -1)
		{
			DbUtils.UpdateField(_dbConnection, tableName, field, newValue);
			DateTime start = DateTime.Now;
			while (true)
			{
				if ((DateTime.Now - start).TotalMilliseconds > timeout)
				{
					return UpdateAndWaitResult.Timeout;
				}

				string fieldValue = DbUtils.ReadField(_dbConnection, tableName, field);
				if (fieldValue == null) return UpdateAndWaitResult.Failure;
				int currentValue;
				if (!int.TryParse(fieldValue, out currentValue)) return UpdateAndWaitResult.Failure;

				if (currentValue == waitingResult ||
					(waitingResult == -1 && currentValue != newValue))
					return UpdateAndWaitResult.Success;

				Program.Log.DebugFormat("Still waiting for change from current value {0} to {1}", fieldValue, waitingResult);

				Thread.Sleep(500);
			}
		}

		/// <summary>
		/// Rebuilds kdVirtualReaders from scratch. It inserts one row for each virtual reader of
		/// each IoxWinda that has a number, in _number order. Nothing here asks the controller to
		/// apply the table or waits for it.
		/// </summary>
		private void sendVirtualReadersCfg()
		{
			delayDissconnection(20);

			// clean up table
			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				// Deleting everything first ensures rows of removed virtual readers do not remain.
				cmd.CommandText = String.Format("DELETE FROM {0}", "kdVirtualReaders");
				cmd.ExecuteNonQueryAndLog();
			}

			// get all ioxWindas
			var parentDevices = findAllIoxWindas();

			// prepare
			var usedNumVirtualRdrs = findUserNumVirtualRdrs();

			// update inputs
			foreach (var calContr in parentDevices.OrderBy(val => val.Parameters.GetParamAsInt32("_number")))
			{
				// The row numbering below derives from the controller number, so unnumbered
				// controllers are skipped.
				if (calContr.Number != null)
				{
					// One command per controller collects all of its INSERT statements and runs
					// them in one execution.
					using (MySqlCommand cmd = _dbConnection.CreateCommand())
					{
						foreach (var keyValue in ((IoxWinda)calContr).VirtualReaders)
						{
							// find reader rdrid
							string rdrId = keyValue.Value.Parameters.GetParam("_reader_id");
							// The virtual reader names its reader through _reader_id; if that
							// reader is not found, no number is assigned and no row is written.
							Reader rdr = findChild<Reader>(rdrId);
							if (rdr == null)
							{
								Program.Log.WarnFormat("Cannot find reader RdrId: {0}", rdrId);
								continue;
							}

							// choose num virtual reader
							int numVirtualRdr = getNumVirtualRdr(keyValue.Value, usedNumVirtualRdrs);
							// Recording the number keeps later virtual readers in this pass from
							// taking it.
							usedNumVirtualRdrs.Add(numVirtualRdr);

							// numOut
							int numOut = ((calContr.Number.Value - 1) * 16 + keyValue.Value.Parameters.GetParamAsInt32("_num_out") - 1) + 136;

							// ioxInputNumber
							int ioxInputNumber = (calContr.Number.Value - 1) * 16 + keyValue.Value.Parameters.GetParamAsInt32("_input");

							// Each controller owns a block of 16. For controller 2 with _num_out
							// 3, numOut = (16 + 3 - 1) + 136 = 154, and with _input 5,
							// ioxInputNumber = 16 + 5 = 21.
							cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}) VALUES ({6},{7},{8},{9},{10});\r\n"
								, "kdVirtualReaders"
								, "numRdr", "numVirtualRdr", "numOut", "timeOut", "ioxInputNumber"
								, rdr.Number.Value
								, numVirtualRdr
								, numOut
								, keyValue.Value.Parameters.GetParamAsInt32("_time_out")
								, ioxInputNumber
							);

						}
						// Runs only if at least one INSERT was appended.
						if (!string.IsNullOrWhiteSpace(cmd.CommandText)) cmd.ExecuteNonQueryAndLog();
					}
				}
			}
		}

		private void sendIO16InputsCfg()
		{
			delayDissconnection(20);

			// get all ioxWindas
			var parentDevices = findAllIoxWindas();
			var usedNumVirtualRdrs = findUserNumVirtualRdrs();

			// update inputs
			foreach (var calContr in parentDevices.OrderBy(val => val.Parameters.GetParamAsInt32("_number")))
			{
				if (calContr.Number != null)
				{
					using (MySqlCommand cmd = _dbConnection.CreateCommand())
					{
						foreach (var keyValue in ((IoxWinda)calContr).IO16Inputs)
						{
							// Same block-of-16 numbering; for example, controller 3, input 4 gives
							// (3 - 1) * 16 + 4 = 36.
							int number = (calContr.Number.Value - 1) * 16 + keyValue.Value.Parameters.GetParamAsInt32("_number");
							cmd.CommandText += String.Format("UPDATE {0} SET {1} = {2}, {3} = {4} WHERE {5} = {6};\r\n"
								, "sensorsIox"
								, "configuration", keyValue.Value.Parameters.GetParamAsInt32("_mode")
								, "sensitivity", keyValue.Value.Parameters.GetParamAsInt32("_sensitivity")
								, "number", number
							);
							
						}
						if (!string.IsNullOrWhiteSpace(cmd.CommandText)) cmd.ExecuteNonQueryAndLog();
					}
				}
			}
			// Applied once after all controllers are written; this throws if the controller does
			// not confirm.
			updateInputSettingsInController();
		}

		/// <summary>
		/// Deletes zones that no longer belong to the site and clears all zone input and output
		/// rows. It then re-adds every site zone and finally writes TCP_DEFAULT_TIMEOUT to extOpt,
		/// waiting for 202.
		/// </summary>
		private bool sendZonesCfg()
		{
			delayDissconnection(20);

			// get all zones related to site
			var zones = ZoneStorage.Instance.GetZonesRelatedToSite(_dataHolder.Params.Value.GetParam("parent_id"));

			// delete zones
			var zonesToSend = String.Join(",", zones.Select(z => z.GetParamAsInt32("_number").ToString(CultureInfo.InvariantCulture)).ToArray());
			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				// An empty list would produce "NOT IN ()", so with no zones every zone row is
				// deleted instead.
				if (String.IsNullOrEmpty(zonesToSend))
					cmd.CommandText = String.Format("DELETE FROM {0};\r\n", "axxZones");
				else
					cmd.CommandText = String.Format("DELETE FROM {0} WHERE {1} NOT IN ({2});\r\n", "axxZones", "id", zonesToSend);

				// Inputs and outputs are cleared for all zones, because sendZoneConfig inserts
				// them again for each zone.
				cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "axxZonesInputs");
				cmd.CommandText += String.Format("DELETE FROM {0};", "axxZonesOutputs");
				cmd.ExecuteNonQueryAndLog();
			}

			// add zones
			foreach (var zone in zones)
			{
				sendZoneConfig(zone);
			}

			// False when the controller does not confirm the reload in time.
			return updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202)
				== UpdateAndWaitResult.Success;
		}

		/// <summary>
		/// Deletes the input and output rows of one zone. A zero zone number is only logged and the
		/// delete still runs with 0. The method returns true whenever no exception occurs.
		/// </summary>
		private bool removeZoneInputsAndOutputsConfig(Msg zoneParams)
		{
			// initialize params
			int zoneNumber = zoneParams.GetParamAsInt32("_number");
			if (zoneNumber == 0) Program.Log.Info("Wrong zone number");

			const string DELETE_TEMPLATE = "DELETE FROM {0} WHERE {1}={2};\r\n";
			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format(DELETE_TEMPLATE, "axxZonesInputs", "id_strefy", zoneNumber);
				cmd.CommandText += String.Format(DELETE_TEMPLATE, "axxZonesOutputs", "id_strefy", zoneNumber);
				cmd.ExecuteNonQueryAndLog();
			}

			return true;
		}

		/// <summary>
		/// Upserts the zone row, with its name cut to 64 characters and passed as a parameter. It
		/// then adds its output rows in the same command, and its inputs and readers through
		/// sendPartZoneConfig.
		/// </summary>
		private void sendZoneConfig(Msg zone)
		{
			// WEJSCIA I WYJSCIA
			int zoneNum = zone.GetParamAsInt32("_number");
			string name = zone.GetParam("name");

			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				// prepare params

				if (name.Length > 64) name = name.Substring(0, 64);

				// id, nazwa
				cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}) VALUES ({3},@name) ON DUPLICATE KEY UPDATE {2}=@name;\r\n",
					"axxZones",
					"id", "nazwa",
					zoneNum);
				cmd.Parameters.AddWithValue("@name", name);

				// OUTPUTS
				int outputsCount = zone.GetParamAsInt32("OUTPUTS.id.count");
				// An output is skipped when its use flag is 0, when it cannot be found, when it
				// belongs to another controller (parent_id differs from SourceId), or when its
				// number is 0.
				for (int i = 0; i < outputsCount; i++)
				{
					if (zone.GetParamAsInt32("OUTPUTS", "use", i) == 0) continue;
					Msg parentParams;
					string id = zone.GetParam("OUTPUTS", "id", i);
					if (!_controllersDataQuery.tryGetChildParams("MELSANIA_OUTPUT", id, out parentParams)
						|| parentParams.GetParam("parent_id") != _dataHolder.Params.Value.SourceId) continue;
					const int DEVICE_ID = 0;
					int outputNum = parentParams.GetParamAsInt32("_number");
					if (outputNum == 0) continue;
					// With DEVICE_ID 0, ldId equals the output number; for example, output 7 gives
					// 7.
					int ldId = 10000 * DEVICE_ID + outputNum;

					// time
					int time = zone.GetParamAsInt32("OUTPUTS", "time", i);
					int typ = zone.GetParamAsInt32("OUTPUTS", "typ", i);
					string outputName = parentParams.GetParam("name", 128);
					// Each output name gets its own parameter, @outputName followed by the index,
					// so the batched statements do not share one value; id_out is written as 0.
					cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) VALUES ({9}, {10}, {11}, {12}, {13}, {14}, @outputName{15}, {16});\r\n",
						"axxZonesOutputs",
						"id", "id_strefy", "id_dev", "id_out", "time_sec", "typ", "nazwa", "numerWyjscia",
						ldId, zoneNum, DEVICE_ID, 0, time, typ, i, outputNum
						);
					cmd.Parameters.AddWithValue("@outputName" + i, outputName);
				}

				// CommandText always holds at least the zone INSERT, so this always runs.
				if (!string.IsNullOrWhiteSpace(cmd.CommandText)) cmd.ExecuteNonQueryAndLog();
			}

			// Inputs and readers both end up in axxZonesInputs, each through its own command.
			sendPartZoneConfig(zone, zoneNum, "INPUTS");
			sendPartZoneConfig(zone, zoneNum, "READERS");
		}

		/// <summary>
		/// tableName selects a parameter group inside the zone message, not a database table; rows
		/// always go to axxZonesInputs. Only items of type MELSANIA_INPUT or MELSANIA_READER that
		/// belong to this controller and have a nonzero number are written.
		/// </summary>
		private void sendPartZoneConfig(Msg zone, int zoneNumber, string tableName)
		{
			int valuesCount = MsgUtils.GetParamAsInt32(zone, tableName, "id", "count");

			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				for (int i = 0; i < valuesCount; i++)
				{
					string inputId = zone.GetParam(tableName, "id", i);
					string inputType = zone.GetParam(tableName, "type", i);
					if (inputType != "MELSANIA_INPUT" && inputType != "MELSANIA_READER") continue;

					Msg inputParams;
					if (!_controllersDataQuery.tryGetChildParams(inputType, inputId, out inputParams)
						|| inputParams.GetParam("parent_id") != _dataHolder.Params.Value.SourceId) continue;

					const int DEVICE_ID = 0;
					int numerWejscia = inputParams.GetParamAsInt32("_number");
					if (numerWejscia == 0) continue;
					// A reader with number n is stored as MIN_VIRTUAL_READER_NUMBER + n.
					if (inputType == "MELSANIA_READER") numerWejscia += MIN_VIRTUAL_READER_NUMBER;

					// The use flag is checked only after the lookup; unused items are skipped.
					if (zone.GetParamAsInt32(tableName, "use", i) == 0) continue;
					int ldId = 10000 * DEVICE_ID + numerWejscia;
					string nazwa = inputParams.GetParam("name", 128);
					string isActive = "1";

					cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, @nazwa{12});\r\n",
							"axxZonesInputs",
							"id", "id_strefy", "id_urzadzenia", "numerWejscia", "aktywny", "nazwa",
							ldId, zoneNumber, DEVICE_ID, numerWejscia, isActive, i
						);
					// Parameter names only need to be unique within this command, which is created
					// anew for each call.
					cmd.Parameters.AddWithValue("@nazwa" + i, nazwa);
				}

				if (!string.IsNullOrWhiteSpace(cmd.CommandText)) cmd.ExecuteNonQueryAndLog();
			}
		}

		/// <summary>
		/// Collects every virtual reader number already assigned across all IoxWindas; the set
		/// seeds getNumVirtualRdr so that new numbers avoid these.
		/// </summary>
		private HashSet<int> findUserNumVirtualRdrs()
		{
			// gather all virtual reader numbers
			HashSet<int> usedNumVirtualRdrs = new HashSet<int>();
			var parentDevices = findAllIoxWindas();
			foreach (IoxWinda ioxWinda in parentDevices)
			{
				foreach (var virtualReader in ioxWinda.VirtualReaders.Values)
				{
					int? number = virtualReader.Number;
					if (number != null) usedNumVirtualRdrs.Add(number.Value);
				}
			}
			return usedNumVirtualRdrs;
		}

		/// <summary>
		/// Returns the reader's existing number, or else the smallest number at or above
		/// MIN_VIRTUAL_READER_NUMBER that is not in the set. For example, with {M, M+1} used it
		/// gives M+2. A new number is saved in _num_virtual_rdr and sent to the GUI, but adding it
		/// to the set is left to the caller.
		/// </summary>
		private int getNumVirtualRdr(VirtualReader vr, HashSet<int> usedNumVirtualRdrs)
		{
			// if already assigned, skip looking for one
			int? currNum = vr.Number;
			if (currNum != null) return currNum.Value;

			// assign number which is not in use
			int ret = MIN_VIRTUAL_READER_NUMBER;
			while (true)
			{
				if (!usedNumVirtualRdrs.Contains(ret))
				{
					// save in device params
					vr.Parameters.SetParam("_num_virtual_rdr", ret);

					// update in GUI
					_dataHolder.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(vr.Parameters.SourceType, vr.Parameters.SourceId,
						new Dictionary<string, object> { { "_num_virtual_rdr", ret } }));

					return ret;
				}
				ret++;
			}
		}

		/// <summary>
		/// Writes the settings of each known input, then deactivates every address from 1 to 24
		/// that has no input. No apply trigger is sent here.
		/// </summary>
		private void sendInputsCfg()
		{
			delayDissconnection(20);

			// send inputs data
			foreach(var input in findAllInputs())
			{
				writeInputSettings(input);
			}

			const int maxInputsCount = 24;

			// find and deactivate inputs not listed
			for (int i = 1; i <= maxInputsCount; i++)
			{
				var foundInput = findInputByAddress(i);
				if (foundInput == null)
				{
					deactivateInput(i);
				}
			}
		}

		/// <summary>
		/// Sets sensorsNas to 1, then writes 2001 to extOpt and waits up to APPLY_TIMEOUT for 203.
		/// Timeout or Failure throws InvalidOperationException.
		/// </summary>
		private void updateInputSettingsInController()
		{
			// set nas flag
			DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "sensorsNas", 1);

			// now wait for success
			var result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, APPLY_TIMEOUT, 203);
			switch (result)
			{
				case UpdateAndWaitResult.Timeout:
				case UpdateAndWaitResult.Failure:
					throw new InvalidOperationException(String.Format("Failed to update inputs settings. Reason: {0}", result));
				case UpdateAndWaitResult.Success:
					Program.Log.Debug("Inputs settings were applied");
					break;
			}
		}

		/// <summary>
		/// Writes one sensorsNas row keyed by the input's _number. A blocked input is written with
		/// mode 0, and delays are taken only for action 2; otherwise both are 0. The in-memory
		/// blocked flag is updated only after the UPDATE succeeds.
		/// </summary>
		private void writeInputSettings(BaseChild input)
		{
			// check blocked parameter
			bool blocked = input.Parameters.GetParamAsInt32("_blocked") == 1;

			// find mode from blocked
			int mode;
			if (blocked) mode = 0;
			else mode = input.Parameters.GetParamAsInt32("_mode");

			// action
			ushort action = (ushort)input.Parameters.GetParamAsInt32("_action");
			int entryDelay = 0;
			int exitDelay = 0;
			if (action == 2) // delayed
			{
				entryDelay = input.Parameters.GetParamAsInt32("_entry_delay");
				exitDelay = input.Parameters.GetParamAsInt32("_exit_delay");
			}

			// speed -> sensitivity
			int sensitivity = input.Parameters.GetParamAsInt32("_sensitivity");

			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12}
							WHERE {13} = {14}",
					"sensorsNas",
					"konfWej", mode,
					"blockRdrBits", buildBlockRdrBitsParam(input),
					"action", action,
					"entry_delay", entryDelay,
					"exit_delay", exitDelay,
					"sensitivity", sensitivity,
					"numerWej", input.Parameters.GetParamAsInt32("_number")
					);
				cmd.ExecuteNonQueryAndLog();
			}

			// now update parametr _blocked we can be sure has been already updated
			(input as Input).UpdateBlocked(blocked);
		}

		/// <summary>
		/// Builds the reader mask from the input's READER.id list. A reader with Number n is passed
		/// to SetBit as index n - 1. Readers that are missing or unnumbered add nothing, and with
		/// no readers the result is 0.
		/// </summary>
		private int buildBlockRdrBitsParam(BaseChild input)
		{
			int val = 0;
			int readersCount = input.Parameters.GetParamAsInt32("READER.id.count");

			for (int i = 0; i < readersCount; i++)
			{
				string paramName = String.Format("READER.id.{0}", i);
				string readerId = input.Parameters.GetParam(paramName);
				var reader = findChild<Reader>(readerId);
				if (reader == null) continue;
				if (reader.Number == null) continue;
				val = val.SetBit(reader.Number.Value - 1, true);
			}
			return val;
		}

		/// <summary>
		/// Writes each known reader, deactivates every address up to MAX_READER_ADDR that has no
		/// reader, and then triggers the controller to apply.
		/// </summary>
		private void sendReadersCfg()
		{
			delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER); // delay disconnection

			// send readers data
			foreach(Reader reader in findAllReaders())
			{
				writeReaderSettings(reader);
			}

			// find and deactivate readers not listed
			for (int i = 1; i <= MAX_READER_ADDR; i++)
			{
				if (findReaderByAddress(i) == null) 
				{
					deactivateReader(i);
				}
			}

			// parameter kdUpdateConf -> kdReaders has to be set always !
			updateReaderSettingsInController();
		}

		/// <summary>
		/// Always sets kdReaders to 1. When update2001 is false, it returns without writing extOpt
		/// or waiting, so no confirmation is obtained.
		/// </summary>
		private void updateReaderSettingsInController(bool update2001 = true)
		{
			// set flag kdReaders to update Readers
			DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 1);

			// now wait for success
			if (update2001)
			{
				// Same handshake as for inputs: write 2001, wait for 203, and throw on Timeout or
				// Failure.
				var result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, APPLY_TIMEOUT, 203);
				switch (result)
				{
					case UpdateAndWaitResult.Timeout:
					case UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(String.Format("Failed to apply settings of reader. Reason: {0}", result));
					case UpdateAndWaitResult.Success:
						Program.Log.Debug("Settings of reader was applied");
						break;
				}
			}
		}


		#endregion

	}
}
