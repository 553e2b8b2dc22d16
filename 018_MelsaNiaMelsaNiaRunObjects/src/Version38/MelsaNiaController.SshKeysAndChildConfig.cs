using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Properties;
using Renci.SshNet;
using Renci.SshNet.Common;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	/// <summary>
	/// Represents controller SYVOLOR-BU
	/// </summary>
	public partial class MelsaNiaController : IVersionSpecific
	{
		#region Private methods for ssh keys generating

		/// <summary>
		/// Generates the and save ssh keys.
		/// </summary>
		/// <param name="forceGenerateNewKeys">If true then generates new keys.</param>
		/// <exception cref="System.Exception">Error while saving ssh keys.</exception>
		private void generateAndSaveSSHKeysForCommunication(bool forceGenerateNewKeys = false)
		{
			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				string privateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
				string publicKey = _dataHolder.Params.Value.GetParam("_ssh_public_key");
				string numPublicKeyInController = _dataHolder.Params.Value.GetParam("_ssh_public_key_id"); //to sync with controller

				// Stored keys may be plain text or Base64. They are decoded here and always saved
				// back as Base64.
				if (Base64.IsBase64(privateKey)) privateKey = Base64.DecodeFrom64(privateKey);
				if (Base64.IsBase64(publicKey)) publicKey = Base64.DecodeFrom64(publicKey);

				//it is necessary to check the need to generate new keys
				if ((String.IsNullOrEmpty(privateKey) || String.IsNullOrEmpty(publicKey) || String.IsNullOrEmpty(numPublicKeyInController)) | forceGenerateNewKeys)
				{
					//it is necessary to generate new keys
					SshKeyGenerator generator = new SshKeyGenerator(2048);
					privateKey = generator.ToPrivateKey();
					publicKey = generator.ToRfcPublicKey();
				}
				else
				{
					//checking need to reconfigure SSH tunnel
					//read num public key in controller
					//if num public key is different to numPublicKeyInController. send public key to controller
					//if differents, send public key to controller
					string numPublicKey = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
					// A null read means the row could not be read, which is treated differently
					// from an empty value.
					if (numPublicKey == null) throw new InvalidOperationException("Failed to read data from DB [sshPublicKeyIdInController]");
					// The keys are kept only when the controller's stored id matches the saved
					// one. Any mismatch, including an empty id in the controller, resends the
					// current public key without generating a new one.
					if (!String.IsNullOrEmpty(numPublicKeyInController) && numPublicKey == numPublicKeyInController)
					{
						Program.Log.DebugFormat("SSH public key does not need to be updated ({0})", numPublicKey);
						return;
					}
					else
					{
						Program.Log.DebugFormat("SSH public key ID in controller ({0}) is different than saved in local DB ({1})", numPublicKey, numPublicKeyInController);
					}
				}

				_dataHolder.SendInfoMessage(Resources.UpdatingSshTunelSettings);

				// The disconnection watchdog is put off before the controller starts applying the
				// key, because the update can outlast the normal wait.
				delayDissconnection(70);

				string mysqlSentence = @"UPDATE gc_scripts SET {0} = @publicKey WHERE {2} = '{3}'";
				cmd.CommandText = String.Format(mysqlSentence, "paramValue5", publicKey, "id", 1);
				cmd.Parameters.AddWithValue("@publicKey", publicKey);
				DbUtils.ExecuteNonQueryAndLog(cmd);

				//REIR IAS setting
				UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "100A", "paramValue1", "nas_mode", APPLY_TIMEOUT * 20, 0);
				switch (result)
				{
					case UpdateAndWaitResult.Timeout:
					case UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(String.Format("Failed to apply public SSH key. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Success:
					default:
						string keyProcessResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
						if (keyProcessResult == null) throw new InvalidOperationException("Failed to read data from DB [keyProcessResult]");
						// The controller reports the result in paramValue5. Whatever is read back
						// is stored below as the new key id, and it is compared against that field
						// on later runs.
						if (keyProcessResult.Length >= 2 && keyProcessResult.Substring(0, 2) != "OK") throw new InvalidOperationException(String.Format("Failed to update public SSH key. {0}", keyProcessResult));

						Program.Log.Debug("SSH key was updated successfully.");

						//Save keys in params of controller (to sync with current DB state of controller)
						// Saving new keys in params.
						// Than it will be possible to create new SSH tunnel with succed.
						Dictionary<string, object> parameters = new Dictionary<string, object> 
												{
													{ "_ssh_private_key", Base64.EncodeTo64(privateKey) },
													{ "_ssh_public_key", Base64.EncodeTo64(publicKey) },
													{ "_ssh_public_key_id", keyProcessResult },  //to sync with controller
													{ "_ssh_port_tcp", String.Empty},
													{ "_ssh_port_db", String.Empty},
													{ "_ssh_port_web", String.Empty}
												};
						// The stored private key, public key and key id are kept matched to what
						// the controller now holds. The tunnel ports are cleared so they are set
						// up again.
						UpdateParams(parameters);

						// A short extra delay covers the reconnect that may follow.
						delayDissconnection(5);

						//If ssh is disconnected then reconnect to controller
						if (_sshTunnel == null | forceGenerateNewKeys)
							safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.DisconnectToConnectWithSSH);
						break;
				}
			}
		}

		/// <summary>
		/// Generates the and save ssh keys. (Used in start command)
		/// </summary>
		/// <param name="forceGenerateNewKeys">If true then generates new keys.</param>
		/// <exception cref="System.Exception">Error while saving ssh keys. + result</exception>
		private void sendSSHKeysForCommands(bool forceGenerateNewKeys = false)
		{
			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{

				#region Part ssh_cmd, message 1
				string privateKeyCmdMsg1 = _dataHolder.Params.Value.GetParam("_cmd1_private_key");
				string publicKeyCmdMsg1 = _dataHolder.Params.Value.GetParam("_cmd1_public_key");
				string numPublicKeyInControllerCmdMsg1 = _dataHolder.Params.Value.GetParam("_cmd1_public_key_id"); //to sync with controller
				#endregion
				#region Part ssh_cmd, message 2
				string privateKeyCmdMsg2 = _dataHolder.Params.Value.GetParam("_cmd2_private_key");
				string publicKeyCmdMsg2 = _dataHolder.Params.Value.GetParam("_cmd2_public_key");
				string numPublicKeyInControllerCmdMsg2 = _dataHolder.Params.Value.GetParam("_cmd2_public_key_id"); //to sync with controller
				#endregion

				#region Part ssh_cmd, message: base64 handling.
				if (Base64.IsBase64(privateKeyCmdMsg1)) privateKeyCmdMsg1 = Base64.DecodeFrom64(privateKeyCmdMsg1);
				if (Base64.IsBase64(publicKeyCmdMsg1)) publicKeyCmdMsg1 = Base64.DecodeFrom64(publicKeyCmdMsg1);
				if (Base64.IsBase64(privateKeyCmdMsg2)) privateKeyCmdMsg2 = Base64.DecodeFrom64(privateKeyCmdMsg2);
				if (Base64.IsBase64(publicKeyCmdMsg2)) publicKeyCmdMsg2 = Base64.DecodeFrom64(publicKeyCmdMsg2);
				#endregion

				//it is necessary to check the need to generate new keys
				if ((String.IsNullOrEmpty(privateKeyCmdMsg1) ||
						String.IsNullOrEmpty(publicKeyCmdMsg1) ||
						String.IsNullOrEmpty(numPublicKeyInControllerCmdMsg1) ||
						String.IsNullOrEmpty(privateKeyCmdMsg2) ||
						String.IsNullOrEmpty(publicKeyCmdMsg2) ||
						String.IsNullOrEmpty(numPublicKeyInControllerCmdMsg2)) | forceGenerateNewKeys)
				{
					//it is necessary to generate new keys
					#region Part ssh_cmd, message 1
					SshKeyGenerator generatorCmdMsg1 = new SshKeyGenerator(2048);
					privateKeyCmdMsg1 = generatorCmdMsg1.ToPrivateKey();
					// The command keys are made with an empty comment.
					publicKeyCmdMsg1 = generatorCmdMsg1.ToRfcPublicKey(string.Empty);
					#endregion
					#region Part ssh_cmd, message 2
					SshKeyGenerator generatorCmdMsg2 = new SshKeyGenerator(2048);
					privateKeyCmdMsg2 = generatorCmdMsg2.ToPrivateKey();
					publicKeyCmdMsg2 = generatorCmdMsg2.ToRfcPublicKey(string.Empty);
					#endregion
				}
				else
				{
					//checking need to reconfigure SSH tunnel
					//read num public key in controller
					//if num public key is different to numPublicKeyInController. send public key to controller
					//if differents, send public key to controller
					string numCmd1PublicKey = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
					if (numCmd1PublicKey == null) throw new InvalidOperationException("Failed to read data from DB [cmd1PublicKeyIdInController]");
					string numCmd2PublicKey = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
					if (numCmd2PublicKey == null) throw new InvalidOperationException("Failed to read data from DB [cmd2PublicKeyIdInController]");
					// Both command keys are skipped only when both controller ids are non-empty
					// and match the saved ones. If either differs, both keys are sent again.
					if (!String.IsNullOrEmpty(numCmd1PublicKey) && numCmd1PublicKey == numPublicKeyInControllerCmdMsg1 && !String.IsNullOrEmpty(numCmd2PublicKey) && numCmd2PublicKey == numPublicKeyInControllerCmdMsg2)
					{
						Program.Log.DebugFormat("SSH public keys for ssh_cmd does not need to be updated. (1 - {0}, 2 - {1})", numPublicKeyInControllerCmdMsg1, numPublicKeyInControllerCmdMsg2);
						return;
					}
					else
					{
						if (numCmd1PublicKey != numPublicKeyInControllerCmdMsg1)
						{
							Program.Log.DebugFormat("SSH public key ID for command 1 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.", numCmd1PublicKey, numPublicKeyInControllerCmdMsg1);
						}
						if (numCmd2PublicKey != numPublicKeyInControllerCmdMsg2)
						{
							Program.Log.DebugFormat("SSH public key ID for command 2 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.", numCmd2PublicKey, numPublicKeyInControllerCmdMsg2);
						}
					}
				}


				_dataHolder.SendInfoMessage(Resources.UpdatingSshCommands);

				delayDissconnection(70);

				//REIR IAS setting
				string mysqlSentence =
					@"UPDATE gc_scripts SET {0} = '{1}', {2} = @publicKeyCmdMsg1, {4} = @publicKeyCmdMsg2 WHERE {6} = '{7}'";
				// This writes 1 into paramValue2 and both public keys into the ssh_cmd row. The
				// keys go in as parameters.
				cmd.CommandText = String.Format(mysqlSentence, "paramValue2", 1, "paramValue4", publicKeyCmdMsg1, "paramValue5", publicKeyCmdMsg2, "paramValue1", "ssh_cmd");
				cmd.Parameters.AddWithValue("@publicKeyCmdMsg1", publicKeyCmdMsg1);
				cmd.Parameters.AddWithValue("@publicKeyCmdMsg2", publicKeyCmdMsg2);
				DbUtils.ExecuteNonQueryAndLog(cmd);

				// Writing "107" to nas_mode paramValue3 starts the controller's processing of the
				// command keys, and the wait succeeds when the field reads "0". This wait allows
				// APPLY_TIMEOUT * 30.
				UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "107", "paramValue1", "nas_mode", APPLY_TIMEOUT * 30, 0);
				switch (result)
				{
					case UpdateAndWaitResult.Timeout:
					case UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(String.Format("Failed to apply public SSH keys for ssh_cmd. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Success:
					default:
						// Each command key's result replaces the key it was written over, in
						// paramValue4 and paramValue5. These results become the ids saved below.
						string keyCmd1ProcessResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
						if (keyCmd1ProcessResult == null) throw new InvalidOperationException("Failed to read data from DB [sshCmd1keyProcessResult]");
						if (keyCmd1ProcessResult.Length >= 2 && keyCmd1ProcessResult.Substring(0, 2) != "OK") throw new InvalidOperationException(String.Format("Failed to update public SSH key for ssh_cmd 1. Result:{0}", keyCmd1ProcessResult));

						string keyCmd2ProcessResult = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
						if (keyCmd2ProcessResult == null) throw new InvalidOperationException("Failed to read data from DB [sshCmd2keyProcessResult]");
						if (keyCmd2ProcessResult.Length >= 2 && keyCmd2ProcessResult.Substring(0, 2) != "OK") throw new InvalidOperationException(String.Format("Failed to update public SSH key for ssh_cmd 2. Result:{0}", keyCmd2ProcessResult));

						Program.Log.Debug("SSH keys for ssh_cmd was updated successfully.");

						//Save keys in params of controller (to sync with current DB state of controller)
						// Saving new keys in params.
						// Than it will be possible to create new SSH tunnel with succed.
						Dictionary<string, object> parameters = new Dictionary<string, object> 
												{
													{ "_cmd1_private_key", Base64.EncodeTo64(privateKeyCmdMsg1) },
													{ "_cmd1_public_key", Base64.EncodeTo64(publicKeyCmdMsg1) },
													{ "_cmd1_public_key_id", keyCmd1ProcessResult},  //to sync with controller
													{ "_cmd2_private_key", Base64.EncodeTo64(privateKeyCmdMsg2) },
													{ "_cmd2_public_key", Base64.EncodeTo64(publicKeyCmdMsg2) },
													{ "_cmd2_public_key_id", keyCmd2ProcessResult}  //to sync with controller
												};
						UpdateParams(parameters);
						break;
				}
			}
		}

		/// <summary>
		/// Send Recreate ssh keys message on controller
		/// </summary>
		/// <returns>True made</returns>
		private bool generateNewRSAKeys()
		{
			// Without an SSH tunnel nothing is regenerated and false is returned. The command keys
			// are replaced before the tunnel key, because replacing the tunnel key can force a
			// disconnect.
			if (_sshTunnel == null) return false;
			sendSSHKeysForCommands(true);
			generateAndSaveSSHKeysForCommunication(true);
			return true;
		}

		/// <summary>
		/// Reboots the controller by SSH cmd
		/// </summary>
		/// <param name="keyParam">The key param.</param>
		/// <returns></returns>
		/// <exception cref="System.InvalidDataException">SSH key is empty. Cannot reboot.</exception>
		private bool rebootBySSHCmd(string keyParam)
		{
			Program.Log.InfoFormat("Restarting controller by SSH {0}", keyParam);
			// The watchdog is put off before connecting, because the reboot drops the link.
			delayDissconnection(10);

			string privateKey = _dataHolder.Params.Value.GetParam(keyParam);
			if (String.IsNullOrEmpty(privateKey)) throw new InvalidDataException(Resources.EmptySshPrivateKey);

			// The key may be stored as Base64 and is decoded here before being parsed as ASCII
			// text.
			if (Base64.IsBase64(privateKey)) privateKey = Base64.DecodeFrom64(privateKey);
			PrivateKeyFile key;

			//Create key.
			using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(privateKey)))
				key = new PrivateKeyFile(stream);

			//Autentificate.
			PrivateKeyFile[] keyFiles = new[] { key };
			List<AuthenticationMethod> methods = new List<AuthenticationMethod>();
			methods.Add(new PrivateKeyAuthenticationMethod("nas", keyFiles));
			// This connects as user "nas" to the host in "_ip", using only the stored private key.
			SshClient client = new SshClient(new ConnectionInfo(_dataHolder.Params.Value.GetParam("_ip"), "nas", methods.ToArray()));
			client.Connect();

			//Start process.
			ShellStream stream_ = client.CreateShellStream("", 0, 0, 0, 0, 0);
			String answer;
			// Lines are read until a 5-second gap with no output or until a reboot marker appears.
			// On the marker, all connections are closed and link loss is reported, because the
			// controller is about to restart.
			while ((answer = stream_.ReadLine(TimeSpan.FromSeconds(5))) != null)
			{
				Program.Log.DebugFormat("From SSH: {0}", answer);
				if (answer.Contains("**END**") || answer.Contains("Warning, will be REBOOT"))
				{
					safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.OnDemand);
					break;
				}
			}

			stream_.Close();
			client.Disconnect();
			// True is returned whether or not a marker was seen.
			return true;
		}
		#endregion

		/// <summary>
		/// Writes specified parameter to DB and waits until controller processes it.
		/// </summary>
		/// <param name="tableName">Name of table.</param>
		/// <param name="field">Field to update.</param>
		/// <param name="newValue">New value.</param>
		/// <param name="clauseField">Clause field</param>
		/// <param name="clauseValue">Clause value</param>
		/// <param name="timeout">Timeout</param>
		/// <param name="waitingResult">The waitingResult.</param>
		/// <returns>Operation result</returns>
		/// <exception cref="System.InvalidOperationException">Controller dont copy new value in its DB in timeout.</exception>
		/// <exception cref="System.Data.DataException"></exception>
		private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, int newValue, string clauseField, string clauseValue, int timeout, int waitingResult = -1)
		{
			//write new value to controller DB
			DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);

			// The wait uses DateTime.Now and polls every 500 ms, so the timeout in milliseconds is
			// only checked between polls.
			DateTime timeStart = DateTime.Now;
			while (true)
			{
				//Check if timeout is over.
				if ((DateTime.Now - timeStart).TotalMilliseconds > timeout)
					return UpdateAndWaitResult.Timeout;

				//Reads a new value from that was written controller to the controller's DB.
				string value = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
				if (value == null) return UpdateAndWaitResult.Failure;

				int tmp;
				// A value that is not an integer ends the wait as a failure instead of waiting for
				// the timeout.
				if (!Int32.TryParse(value, out tmp)) return UpdateAndWaitResult.Failure;

				//If received waiting result then we completed the update.
				//Else if waiting result is not specified, then we expect that the value changes to a value other than a new value.
				if (tmp == waitingResult || (waitingResult == -1 && (tmp != newValue)))
					return UpdateAndWaitResult.Success;

				Program.Log.Debug("Still waiting for change");
				Thread.Sleep(500);
			}
		}

		/// <summary>
		/// Writes specified parameter to DB and waits until controller processes it.
		/// </summary>
		/// <param name="tableName">Name of table.</param>
		/// <param name="field">Field to update.</param>
		/// <param name="newValue">New value.</param>
		/// <param name="clauseField">Clause field</param>
		/// <param name="clauseValue">Clause value</param>
		/// <param name="timeout">Timeout</param>
		/// <param name="waitingResult">The waitingResult.</param>
		/// <returns>Operation result</returns>
		/// <exception cref="System.InvalidOperationException">Controller dont copy new value in its DB in timeout.</exception>
		/// <exception cref="System.Data.DataException"></exception>
		private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, string newValue, string clauseField, string clauseValue, int timeout, int waitingResult = -1)
		{
			//write new value to controller DB
			DbUtils.UpdateField<string>(_dbConnection, tableName, field, newValue, clauseField, clauseValue);

			DateTime timeStart = DateTime.Now;
			while (true)
			{
				//Check if timeout is over.
				if ((DateTime.Now - timeStart).TotalMilliseconds > timeout)
					return UpdateAndWaitResult.Timeout;

				//Reads a new value from that was written controller to the controller's DB.
				string value = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);
				if (value == null) return UpdateAndWaitResult.Failure;

				//If received waiting result then we completed the update.
				//Else if waiting result is not specified, then we expect that the value changes to a value other than a new value.
				if (value == waitingResult.ToString() || (waitingResult == -1 && (value != newValue)))
					return UpdateAndWaitResult.Success;

				Program.Log.Debug("Still waiting for change");
				Thread.Sleep(500);
			}
		}


		/// <summary>
		/// Writes specified parameter to DB and waits until controller processes it.
		/// </summary>
		/// <param name="tableName">Name of table.</param>
		/// <param name="field">The field.</param>
		/// <param name="newValue">New value.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="waitingResult">The long result.</param>
		/// <returns>True if new value in controller changed to new one</returns>
		/// <exception cref="System.InvalidOperationException">Controller dont copy new value in its DB in timeout.</exception>
		/// <exception cref="System.Data.DataException"></exception>
		private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, int newValue, int timeout, int waitingResult = -1)
		{
			//write new value to controller DB
			DbUtils.UpdateField(_dbConnection, tableName, field, newValue);

			DateTime timeStart = DateTime.Now;
			while (true)
			{
				//Check if timeout is over.
				if ((DateTime.Now - timeStart).TotalMilliseconds > timeout)
					return UpdateAndWaitResult.Timeout;
				
				//Reads a new value from that was written controller to the controller's DB.
				string value = DbUtils.ReadField(_dbConnection, tableName, field);
				if (value == null) return UpdateAndWaitResult.Failure;

				int tmp;
				if (!Int32.TryParse(value, out tmp)) return UpdateAndWaitResult.Failure;

				//If received waiting result then we completed the update.
				//Else if waiting result is not specified, then we expect that the value changes to a value other than a new value.
				if (tmp == waitingResult || (waitingResult == -1 && (tmp != newValue)))
					return UpdateAndWaitResult.Success;

				Program.Log.DebugFormat("Still waiting for change from current value {0} to {1}", value, waitingResult);
				Thread.Sleep(500);
			}
		}

		#region Send config

		/// <summary>
		/// Sends virtual readers configuration.
		/// </summary>
		/// <exception cref="System.Exception"></exception>
		private void sendVirtualReadersCfg()
		{
			delayDissconnection(20);

			#region Cleanup
			//Removes all data from table.
			using (MySqlCommand cmdClear = _dbConnection.CreateCommand())
			{
				// The table is emptied first, so it ends up holding only the readers written
				// below. If a later insert fails, the table stays partly filled until the next
				// successful send.
				cmdClear.CommandText = String.Format("DELETE FROM {0}", "kdVirtualReaders");
				DbUtils.ExecuteNonQueryAndLog(cmdClear);
			}
			#endregion

			IEnumerable<BaseChild> children = findAllIoxWindas();
			// This set starts with every number already assigned across all modules, so numbers
			// handed out here never clash with numbers users already set.
			HashSet<int> userNumVirtualRdrs = findUserNumVirtualRdrs();

			// Modules are handled in ascending "_number" order, so automatic numbers come out the
			// same from run to run. Modules with no number are skipped and get no virtual readers.
			foreach (IoxWinda iox in children.OrderBy(val => val.Parameters.GetParamAsInt32("_number")))
			{
				if (iox.Number == null) continue;

				using (MySqlCommand cmd = _dbConnection.CreateCommand())
				{
					foreach (KeyValuePair<string, VirtualReader> vrPair in iox.VirtualReaders)
					{
						string readerId = vrPair.Value.Parameters.GetParam("_reader_id");
						Reader reader = findChild<Reader>(readerId);
						if (reader == null)
						{
							Program.Log.WarnFormat("Cannot find reader RdrId: {0}", readerId);
							continue;
						}

						// Only virtual readers with no number get the first free number at or
						// above MIN_VIRTUAL_READER_NUMBER. Adding that number to the set right
						// away stops a later reader in the same pass from getting it too.
						int numVirtualRdr = getNumVirtualRdr(vrPair.Value, userNumVirtualRdrs);
						userNumVirtualRdrs.Add(numVirtualRdr);
						
						// Each IoxWinda module gets a block of 16 output numbers starting at 136,
						// and "_num_out" is one-based inside its block. For example, module 2 with
						// output 3 gives 136 + 16*1 + 3 - 1 = 154.
						int numOut = 136 + 16 * (iox.Number.Value - 1) + vrPair.Value.Parameters.GetParamAsInt32("_num_out") - 1;

						// All inserts for one module go into a single command text, so a module's
						// virtual readers are written in one round trip.
						cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ({5},{6},{7},{8});\r\n",
							"kdVirtualReaders", "numRdr", "numVirtualRdr", "numOut", "timeOut", reader.Number.Value, numVirtualRdr, numOut, vrPair.Value.Parameters.GetParamAsInt32("_time_out"));
					}
					// If a module has no resolvable virtual readers, the command text stays empty
					// and nothing is executed.
					if (!String.IsNullOrWhiteSpace(cmd.CommandText))
					{
						DbUtils.ExecuteNonQueryAndLog(cmd);
					}
				}
			}
		}

		/// <summary>
		/// Sends zones configuration.
		/// </summary>
		/// <exception cref="System.Data.DataException"></exception>
		/// <exception cref="System.IO.InvalidDataException"></exception>
		private void sendZonesCfg()
		{
			delayDissconnection(20);

			List<Msg> list = ZoneStorage.Instance.GetZonesRelatedToSite(_dataHolder.Params.Value.GetParam("parent_id"));
			// This builds a comma-separated list of zone numbers, for example "3,7,12". An empty
			// list means no zones belong to this site.
			string ids = string.Join(",", list.Select(z => z.GetParam("_number")).ToArray());

			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				// Removes unused zones.
				if (String.IsNullOrEmpty(ids))
				{
					cmd.CommandText = String.Format("DELETE FROM {0};\r\n", "axxZones");
				}
				else
				{
					cmd.CommandText = String.Format("DELETE FROM {0} WHERE {1} NOT IN ({2});\r\n", "axxZones", "id", ids);
				}

				// Removes all inputs, outputs.
				cmd.CommandText += String.Format("DELETE FROM {0};\r\n", "axxZonesInputs");
				cmd.CommandText += String.Format("DELETE FROM {0};", "axxZonesOutputs");

				DbUtils.ExecuteNonQueryAndLog(cmd);
			}

			foreach (Msg zone in list)
			{
				if (!sendZoneConfig(zone))
					throw new InvalidOperationException(String.Format("Failed to apply zone configuration. Zone: {0}", zone.GetParam("_number")));
			}
		}

		/// <summary>
		/// Removes the zone inputs and outputs.
		/// </summary>
		/// <param name="zoneParams">The zone parameters.</param>
		/// <exception cref="System.Data.DataException"></exception>
		private bool removeZoneInputsAndOutputsConfig(Msg zoneParams)
		{
			int zoneNum = zoneParams.GetParamAsInt32("_number");

			// A zone number of 0 is only logged. The deletes below still run with id_strefy = 0.
			if (zoneNum == 0) Program.Log.Info("Wrong zone number");

			const string mysqlSentence = "DELETE FROM {0} WHERE {1}={2};\r\n";

			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format(mysqlSentence, "axxZonesInputs", "id_strefy", zoneNum);
				cmd.CommandText += String.Format(mysqlSentence, "axxZonesOutputs", "id_strefy", zoneNum);
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}

			return true;
		}

		/// <summary>
		/// Sends the zone configuration.
		/// </summary>
		/// <param name="zone">The zone.</param>
		/// <exception cref="System.Exception"></exception>
		/// <exception cref="System.IO.InvalidDataException"></exception>
		private bool sendZoneConfig(Msg zone)
		{
			int num = zone.GetParamAsInt32("_number");
			string zoneName = zone.GetParam("name");

			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				// The zone name is cut to its first 64 characters before it is stored.
				if (zoneName.Length > 64)
				{
					zoneName = zoneName.Substring(0, 64);
				}

				// The zone row is upserted, so zones kept by the earlier delete keep their row and
				// only get a new name. The name is passed as a parameter rather than written into
				// the SQL text.
				cmd.CommandText = String.Format("INSERT INTO {0} ({1}, {2}) VALUES ({3},@zoneName) ON DUPLICATE KEY UPDATE {2}=@zoneName;\r\n",
					"axxZones", "id", "nazwa", num);
				cmd.Parameters.AddWithValue("@zoneName", zoneName);

				//запись выходов
				int outputCount = zone.GetParamAsInt32("OUTPUTS.id.count");
				for (int i = 0; i < outputCount; i++)
				{

					string outputId = zone.GetParam("OUTPUTS", "id", i);
					// Outputs with "use" set to 0, outputs not found, outputs owned by another
					// controller, and outputs with number 0 are all skipped without a warning.
					if (MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "use", i) == 0) continue;

					Msg outputParams;
					if (!_controllersDataQuery.tryGetChildParams("MELSANIA_OUTPUT", outputId, out outputParams)) continue;
					if (outputParams.GetParam("parent_id") != _dataHolder.Params.Value.SourceId)
					{
						continue;
					}

					int nasNumber = 0;
					int outputNumber = outputParams.GetParamAsInt32("_number");
					if (outputNumber == 0) continue;

					// nasNumber is always 0 here, so numOut is just the output number. For
					// example, output 5 gives 10000*0 + 5 = 5.
					int numOut = 10000 * nasNumber + outputNumber;

					int time = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "time", i);
					int outTyp = MsgUtils.GetParamAsInt32(zone, "OUTPUTS", "typ", i);

					// The output name is taken with a length limit of 128.
					string name = MsgUtils.GetParam(outputParams, "name", 128);

					cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}) VALUES ({9}, {10}, {11}, {12}, {13}, {14}, @outputName{15}, {16});\r\n",
						"axxZonesOutputs", "id", "id_strefy", "id_dev", "id_out", "time_sec", "typ", "nazwa", "numerWyjscia", numOut, num, 0, 0, time, outTyp, i, outputNumber);
					// Each output name gets its own parameter, suffixed with the loop index,
					// because every statement shares one command. The index stays unique even when
					// outputs are skipped.
					cmd.Parameters.AddWithValue("@outputName" + i, name);
				}
				if (!String.IsNullOrWhiteSpace(cmd.CommandText))
				{
					DbUtils.ExecuteNonQueryAndLog(cmd);
				}
			}

			// Inputs and readers are written after the outputs command has run, each in its own
			// command.
			sendPartZoneConfig(zone, num, "INPUTS");
			sendPartZoneConfig(zone, num, "READERS");
			 
			// After the zone is written, the controller is asked to reload. The method returns
			// true only if extOpt reads back as 202 within APPLY_TIMEOUT, and false on timeout or
			// failure, with no exception.
			return updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", TCP_DEFAULT_TIMEOUT, APPLY_TIMEOUT, 202)
				== UpdateAndWaitResult.Success;
		}

		/// <summary>
		/// Sends the part zone configuration.
		/// </summary>
		/// <param name="zone">The zone.</param>
		/// <param name="zoneNumber">The zone number.</param>
		/// <param name="tableName">Name of the table.</param>
		/// <exception cref="System.IO.InvalidDataException">
		/// </exception>
		/// <exception cref="System.Exception">
		/// </exception>
		private void sendPartZoneConfig(Msg zone, int zoneNumber, string tableName)
		{
			int inputCount = MsgUtils.GetParamAsInt32(zone, tableName, "id", "count");

			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				for (int i = 0; i < inputCount; i++)
				{
					string inputId = zone.GetParam(tableName, "id", i);
					string dType = zone.GetParam(tableName, "type", i);
					if (dType != "MELSANIA_INPUT" && dType != "MELSANIA_READER") continue;

					Msg inputParams;
					if (!_controllersDataQuery.tryGetChildParams(dType, inputId, out inputParams)) continue;
					if (inputParams.GetParam("parent_id") != _dataHolder.Params.Value.SourceId)
					{
						continue;
					}

					int nasNumber = 0;
					int inputNumber = inputParams.GetParamAsInt32("_number");
					if (inputNumber == 0) continue;
					if (dType == "MELSANIA_READER")
					{
						// The reader offset is applied after the zero check, so a reader with
						// number 0 is still skipped rather than mapped to the offset itself.
						inputNumber += MIN_VIRTUAL_READER_NUMBER;
					}

					if (MsgUtils.GetParamAsInt32(zone, tableName, "use", i) == 0) continue;

					// nasNumber is always 0, so the row id equals inputNumber. Readers are shifted
					// above MIN_VIRTUAL_READER_NUMBER so their ids do not collide with plain
					// inputs that have the same "_number".
					int numOut = 10000 * nasNumber + inputNumber;
					string name = MsgUtils.GetParam(inputParams, "name", 128);

					cmd.CommandText += String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}, {8}, {9}, {10}, {11}, @inputName{12});\r\n",
						"axxZonesInputs", "id", "id_strefy", "id_urzadzenia", "numerWejscia", "aktywny", "nazwa", numOut, zoneNumber, nasNumber, inputNumber, 1, i);
					// Each input name gets its own parameter with an index suffix, because all
					// inserts share one command and need distinct parameter names.
					cmd.Parameters.AddWithValue("@inputName" + i, name);
				}
				if (!String.IsNullOrWhiteSpace(cmd.CommandText))
				{
					DbUtils.ExecuteNonQueryAndLog(cmd);
				}
			}
		}
		#endregion

		/// <summary>
		/// Finds all used virtual readers
		/// </summary>
		/// <returns></returns>
		private HashSet<int> findUserNumVirtualRdrs()
		{
			HashSet<int> numVirtualRdrs = new HashSet<int>();

			IEnumerable<BaseChild> children = findAllIoxWindas();

			foreach (IoxWinda iox in children)
			{
				foreach (VirtualReader vr in iox.VirtualReaders.Values)
				{
					int? numVirtualRdr = vr.Number;
					if (numVirtualRdr != null)
						numVirtualRdrs.Add(numVirtualRdr.Value);

				}
			}

			return numVirtualRdrs;
		}

		/// <summary>
		/// Returns number of virtual reader
		/// </summary>
		/// <param name="vr"></param>
		/// <param name="usedNumVirtualRdrs"></param>
		/// <returns></returns>
		private int getNumVirtualRdr(VirtualReader vr, HashSet<int> usedNumVirtualRdrs)
		{
			int? numVirtualRdr = vr.Number;
			if (numVirtualRdr != null)
				return numVirtualRdr.Value;

			// The search starts at MIN_VIRTUAL_READER_NUMBER and goes up one at a time. It ends at
			// the first number not in the set, so the set must hold every number already used, or
			// duplicates follow.
			int num = MIN_VIRTUAL_READER_NUMBER;

			while (true)
			{
				if (!usedNumVirtualRdrs.Contains(num))
				{
					// The new number is stored on the reader and also sent out as an update event,
					// so the next sync reuses it instead of picking a new one.
					vr.Parameters.SetParam("_num_virtual_rdr", num);
					_dataHolder.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(vr.Parameters.SourceType, vr.Parameters.SourceId,
						new Dictionary<string, object>
					{
						{"_num_virtual_rdr", num}
					}));

					return num;
				}

				num += 1;
			}
		}
		 
		/// <summary>
		/// Sends readers configuration.
		/// </summary>
		/// <exception cref="System.Data.DataException"></exception>
		/// <exception cref="System.IO.InvalidDataException"></exception>
		private void sendInputsCfg()
		{
			delayDissconnection(20);

			IEnumerable<BaseChild> children = findAllInputs();

			foreach (BaseChild iput in children)
			{
				writeInputSettings(iput);
			}
			// Input addresses 1 to 24 that no configured input uses are deactivated, so old
			// settings do not stay active in the controller.
			for (int addrReaderNum = 1; addrReaderNum <= 24; addrReaderNum++)
			{
				if (findInputByAddress(addrReaderNum) == null)
					deactivateInput(addrReaderNum);
			}
			updateInputSettingsInController();
		}

		private void updateInputSettingsInController()
		{
			// The sensorsNas flag is raised before the apply request, so the controller reloads
			// the input table. Success is extOpt reading 203 after 2001 is written.
			DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "sensorsNas", 1);
			UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, APPLY_TIMEOUT, 203);

			switch (result)
			{
				case UpdateAndWaitResult.Timeout:
				case UpdateAndWaitResult.Failure:
					throw new InvalidOperationException(String.Format("Failed to update inputs settings. Reason: {0}", result));
				case UpdateAndWaitResult.Success:
					Program.Log.Debug("Inputs settings were applied");
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Writes the input settings.
		/// </summary>
		/// <param name="input">The Input.</param>
		/// <exception cref="System.Exception">Controller does not accept configuration</exception>
		private void writeInputSettings(BaseChild input)
		{
			int mode;
			bool blocked = input.Parameters.GetParamAsInt32("_blocked") == 1;
			// A blocked input is written with mode 0 whatever its configured mode.
			if (blocked) //Blocked
			{
				mode = 0;
			}
			else
			{
				mode = input.Parameters.GetParamAsInt32("_mode");
			}
			ushort action = (ushort)input.Parameters.GetParamAsInt32("_action");
			int entry_delay = 0;
			int exit_delay = 0;
			// Entry and exit delays are sent only for action 2. Every other action writes 0 for
			// both.
			if (action == 2) //Entry/Exit
			{
				entry_delay = input.Parameters.GetParamAsInt32("_entry_delay");
				exit_delay = input.Parameters.GetParamAsInt32("_exit_delay");
			}
			int sensitivity = input.Parameters.GetParamAsInt32("_sensitivity");

			//prepares an SQL expression and executes
			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = String.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12}
							WHERE {13} = {14}", "sensorsNas",
						 "konfWej", mode,
						 "blockRdrBits", buildBlockRdrBitsParam(input), //Prepared number of readers bit field.
						 "action", action,
						 "entry_delay", entry_delay,
						 "exit_delay", exit_delay,
						 "sensitivity", sensitivity,
						 "numerWej", input.Parameters.GetParam("_number"));
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
			((Input)input).UpdateBlocked(blocked);
		}

		private int buildBlockRdrBitsParam(BaseChild input)
		{
			int res = 0;
			int count = input.Parameters.GetParamAsInt32("READER.id.count");
			for (int i = 0; i < count; i++)
			{
				string paramName = string.Format("READER.id.{0}", i);
				string readerSourceId = input.Parameters.GetParam(paramName);
				Reader reader = findChild<Reader>(readerSourceId);
				if (reader != null)
					if (reader.Number != null)
						res = BitUtils.SetBit(res, reader.Number.Value - 1, true);				
			}
			return res;
		}

		/// <summary>
		/// Sends readers configuration.
		/// </summary>
		/// <exception cref="System.Data.DataException"></exception>
		/// <exception cref="System.IO.InvalidDataException"></exception>
		private void sendReadersCfg()
		{
			delayDissconnection(20);

			IEnumerable<BaseChild> children = findAllReaders();

			foreach (BaseChild readr in children)
			{
				writeReaderSettings(readr);
			}
			// Reader addresses up to MAX_READER_ADDR that no configured reader uses are
			// deactivated.
			for (int addrReaderNum = 1; addrReaderNum <= MAX_READER_ADDR; addrReaderNum++)
			{
				if (findReaderByAddress(addrReaderNum) == null)
					deactivateReader(addrReaderNum);
			}
			updateReaderSettingsInController();
		}

		private void updateReaderSettingsInController(bool update2001 = true)
		{
			// kdReaders is always raised. The extOpt apply-and-wait happens only when update2001
			// is true, so a caller can batch the apply step.
			DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 1);
			if (update2001)
			{
				UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2001, APPLY_TIMEOUT, 203);

				switch (result)
				{
					case UpdateAndWaitResult.Timeout:
					case UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(String.Format("Failed to apply settings of reader. Reason: {0}", result));
					case UpdateAndWaitResult.Success:
						Program.Log.Debug("Settings of reader was applied");
						break;
					default:
						break;
				}
			}
		}
	}
}
