/*
 * Pushes settings to a controller by writing rows of the gc_scripts table through _dbConnection,
 * then signals it by writing a command code into paramValue3 of the nas_mode row and polling until
 * the controller replaces that code. Most send methods first read the values already stored and
 * return early when nothing would change. Results the controller writes back are copied into the
 * local params through UpdateParams, which also emits an update-object event. Several paths then
 * close every connection and raise link lost, so the link is rebuilt under the new settings. The
 * SSH key methods generate 2048-bit key pairs, push only the public halves, and keep base64 copies
 * of both halves plus the key ids the controller returns.
 */
#region

using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DRAREREX.Events;
using DRAREREX.Http.Gateways;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.JaldeRen;
using Renci.SshNet;

#endregion

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		#region Settings to controller sending

		/// <summary>
		/// Only ever disables remote support: use is fixed to false and ack_codes to empty, so the
		/// row receives "0" and an empty string. Unlike the other senders, a failed DB read only
		/// logs a warning and returns instead of throwing.
		/// </summary>
		private void sendRemoteSupportSettings()
		{
			using( var command = _dbConnection.CreateCommand() )
			{
				bool use = false;
				string ack_codes = string.Empty;

				var currentState = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "nasweb");
				if( currentState == null )
				{
					Program.Log.Warn("Failed to read data from DB [useRemoteSupportInController]");
					return;
				}

				var currentAckCodes = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nasweb");
				if( currentAckCodes == null )
				{
					Program.Log.Warn("Failed to read data from DB [useRemoteSupportInControllerStatus]");
					return;
				}

				// Stored state "0" together with ack codes "[]" means the controller already has
				// remote support off, so nothing is written and no command code is sent.
				if( currentState == "0" && currentAckCodes == "[]" )
					return;

				const string commandText = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
				command.CommandText = string.Format(commandText, use ? "1" : "0", ack_codes, "nasweb");

				DbUtils.ExecuteNonQueryAndLog(command);

				// Writes code 105 into nas_mode paramValue3 and waits up to 90000 ms for the
				// controller to set it to 0. Timeout and Failure both end in an
				// InvalidOperationException.
				var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 105, "paramValue1", "nas_mode", 90000, 0);
				switch( result )
				{
					case UpdateAndWaitResult.Timeout:
						throw new InvalidOperationException(string.Format("Failed to update remote support settings. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(string.Format("Failed to update remote support settings. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Success:
						Program.Log.Debug("Remote support settings was updated (disabled)");
						break;
				}
			}
		}

		/// <summary>
		/// Same pattern as the remote support sender for the redirect row, always writing "0", but
		/// a failed read throws. The controller is signalled with code 103.
		/// </summary>
		private void sendCloudRedirectSettings()
		{
			using( var command = _dbConnection.CreateCommand() )
			{
				bool use = false;

				var currentState = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "redirect");
				if( currentState == null )
				{
					throw new InvalidOperationException("Failed to read data from DB [useRedirectInController]");
				}

				var currentAckCodes = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "redirect");
				if( currentAckCodes == null )
				{
					throw new InvalidOperationException("Failed to read data from DB [useRedirectInControllerStatus]");
				}

				if( currentState == "0" && currentAckCodes == "[]" )
					return;

				const string commandText = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
				command.CommandText = string.Format(commandText, use ? "1" : "0", string.Empty, "redirect");

				DbUtils.ExecuteNonQueryAndLog(command);

				var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 103, "paramValue1", "nas_mode", 90000, 0);
				switch( result )
				{
					case UpdateAndWaitResult.Timeout:
						throw new InvalidOperationException(string.Format("Failed to update cloud redirect settings. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(string.Format("Failed to update cloud redirect settings. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Success:
						Program.Log.Debug("Cloud redirect settings was updated (disabled)");
						break;
				}
			}
		}

		/// <summary>
		/// Reads _debug_level (default 1) and splits off a core dump request before comparing with
		/// the debug row. When the level changes, the controller is told with code 102, a full
		/// restart may be queued, and the link is always dropped afterwards.
		/// </summary>
		private void sendDebugSettings()
		{
			using( var command = _dbConnection.CreateCommand() )
			{
				var level = _dataHolder.TryGetPositiveIntegerParam("_debug_level", 1);

				string coreDumpFlag = string.Empty;

				// Values of one million or more carry a core dump request in the millions part.
				// Example: 1000003 becomes level 3 with coreDumpFlag "COREDUMP"; 3 stays level 3
				// with an empty flag.
				if( level >= 1000000 )
				{
					level -= 1000000;
					coreDumpFlag = "COREDUMP";
				}

				var currentState = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "debug");
				if( currentState == null )
				{
					throw new InvalidOperationException("Failed to read data from DB [useDebugInController]");
				}

				var currentCoreDump = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue3", "paramValue1", "debug");
				if( currentState == null )
				{
					throw new InvalidOperationException("Failed to read data from DB [useCoredumpInController]");
				}

				// level + "" turns the integer into text so it matches the stored string. Example:
				// level 3 and stored "3" with the same flag returns without writing anything.
				if( currentState == level + "" && currentCoreDump == coreDumpFlag )
				{
					Program.Log.DebugFormat("Debug is already level: {0}. Does not need to be updated.", currentState);
					return;
				}

				_dataHolder.SendInfoMessage(Resources.UpdatingDebugLevel);

				const string commandText = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
				command.CommandText = string.Format(commandText, level, coreDumpFlag, "debug");

				DbUtils.ExecuteNonQueryAndLog(command);

				// Code 102 in nas_mode paramValue3 triggers the controller; success means it reset
				// the code to 0 within 90000 ms.
				var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 102, "paramValue1", "nas_mode", 90000, 0);
				switch( result )
				{
					case UpdateAndWaitResult.Timeout:
						throw new InvalidOperationException(string.Format("Failed to update debug level. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(string.Format("Failed to update debug level. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Success:
						Program.Log.DebugFormat("Debug level was updated to {0}", level);
						break;
				}

				// After the controller applies the level, paramValue4 of the debug row holds its
				// answer. "Please reboot" enqueues a RESTART_FULL react whose parameter is
				// "__dont_skip_react_if_link_lost<1>".
				var acknowledgSettings = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "debug");
				if( acknowledgSettings == "Please reboot" )
				{
					Program.Log.InfoFormat("Reboot is needed after debug level changed to {0}", level);

					var param = string.Format("{0}<1>", "__dont_skip_react_if_link_lost");
					_dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "RESTART_FULL", param));
				}

				// Runs whenever a new level was sent, whether or not a reboot was requested, so
				// the connection is rebuilt under the new debug settings.
				safeCloseAllConnectionsAndGenerateLinkLost(false, Resources.DisconnectToChangeDebugLevel);
			}
		}

		/// <summary>
		/// Builds the list of allowed IP addresses, writes it with a port list into five host rows,
		/// and writes the unprotect time into the row with id 1. It then sends code 100 and, on
		/// success, stores the normalized address lists back into the params.
		/// </summary>
		private void sendFirewallSettings()
		{
			using( var command = _dbConnection.CreateCommand() )
			{
				var useFirewall = _dataHolder.Params.Value.GetParamAsBool("_use_firewall");
				var useRemote = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");

				// With the firewall on, the unprotect time has a floor of 30. Example: 10 becomes
				// 30 and 45 stays 45. With the firewall off it is 0.
				var unprotectTime = useFirewall ? (_dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < 30 ? 30 : _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time")) : 0;

				var ipAddresses = GetAllUsefullIpAdresses();

				var additionalAddresses = new List<IPAddress>();
				var allAdditionalAddresses = new List<IPAddress>();

				if( !string.IsNullOrEmpty(_dataHolder.Params.Value.GetParam("_additional_ip")) )
				{
					foreach( var addr in _dataHolder.Params.Value.GetParam("_additional_ip").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries) )
					{
						IPAddress adr;
						if( IPAddress.TryParse(addr, out adr) && adr.ToString() != "0.0.0.0" )
						{
							allAdditionalAddresses.Add(adr);
							if( !ipAddresses.Contains(adr) )
								additionalAddresses.Add(adr);
						}
					}
				}

				if( additionalAddresses.Count > 0 )
					ipAddresses.AddRange(additionalAddresses);

				// When the firewall is off, every host row receives the single address 0.0.0.0.
				var ipAddressString = useFirewall ? string.Join(",", ipAddresses.Select(ipAddr => ipAddr.ToString())) : "0.0.0.0";

				var unprotect_time_previous = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "nas_mode");
				if( unprotect_time_previous == null )
				{
					throw new InvalidOperationException("Failed to read data from DB [unprotectTimeInController]");
				}

				var ipAddressesPrevious = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "ssh_hosts");
				if( ipAddressesPrevious == null )
				{
					throw new InvalidOperationException("Failed to read data from DB [ipAddressesInController]");
				}

				// A joined list over 512 characters cannot be stored, so for this call the
				// firewall is treated as off. This happens before the change check, so the stored
				// rows are compared against 0.0.0.0.
				if( useFirewall && ipAddressString.Length > 512 )
				{
					Program.Log.ErrorFormat("Cannot enable firewall: server has to many IP addresses. String with all joined IP addresses is longer than 512 characters ({0}): {1}", ipAddressString.Length, ipAddressString);
					_dataHolder.SendMessage("ERROR", Resources.ToManyIpAddresses);
					useFirewall = false;
					ipAddressString = "0.0.0.0";
				}

				var ipAddressesMysqlPrevious = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue2", "paramValue1", "mysql_hosts");
				if( ipAddressesMysqlPrevious == null )
				{
					throw new InvalidOperationException("Failed to read data from DB [ipAddressesMysqlInController]");
				}

				var restartMysqlServerOnController = useRemote && ipAddressesMysqlPrevious != "127.0.0.1" || !useRemote && ipAddressesMysqlPrevious == "127.0.0.1";

				// Skips only when the unprotect time, the ssh_hosts list and the MySQL mode all
				// already match.
				if( unprotect_time_previous == unprotectTime + "" && ipAddressesPrevious == ipAddressString && !restartMysqlServerOnController )
				{
					Program.Log.Debug("Firewall settings does not need to be updated.");
					return;
				}

				_dataHolder.SendInfoMessage(Resources.UpdatingFirewallSettings);

				delayDissconnection(200, true);

				const string commandText = "UPDATE gc_scripts SET paramValue2 = '{0}', paramValue3 = '{1}' WHERE paramValue1 = '{2}';\r\n";
				command.CommandText = string.Format(commandText, ipAddressString, 22, "ssh_hosts");
				command.CommandText += string.Format(commandText, useRemote ? "127.0.0.1" : ipAddressString, 3306, "mysql_hosts");
				command.CommandText += string.Format(commandText, useRemote ? "127.0.0.1" : ipAddressString, "80,443", "www_clients");
				command.CommandText += string.Format(commandText, ipAddressString, 7000, "tcp_hosts");
				command.CommandText += string.Format(commandText, ipAddressString, "20,21,49152:65534", "ftp_hosts");
				command.CommandText += String.Format("UPDATE gc_scripts SET {0} = '{1}' WHERE {2} = '{3}'", "paramValue2", useFirewall ? unprotectTime : 0, "id", 1);

				DbUtils.ExecuteNonQueryAndLog(command);

				// Code 100 starts the firewall update. The wait is 120000 ms here, longer than the
				// 90000 ms used by the other senders.
				var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", 100, "paramValue1", "nas_mode", 120000, 0);
				switch( result )
				{
					case UpdateAndWaitResult.Timeout:
						throw new InvalidOperationException(string.Format("Failed to update firewall settings. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(string.Format("Failed to update firewall settings. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Success:
						Program.Log.Debug("Firewall settings was updated");
						break;
				}

				//Сохраняем параметры в CACHE если таковых там нет
				var additional_ips_curr = string.Join(",", allAdditionalAddresses.Select(ipAddr => ipAddr.ToString()));

				if( ipAddressString != _dataHolder.Params.Value.GetParam("_allowed_ips") || additional_ips_curr != _dataHolder.Params.Value.GetParam("_additional_ip") )
				{
					var newParams = new Dictionary<string, object> {
						{ "_additional_ip", additional_ips_curr },
						{ "_allowed_ips", ipAddressString }
					};
					// The stored _unprotect_time is raised to the same floor of 30 used when it
					// was sent.
					if( _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") < 30 )
						newParams.Add("_unprotect_time", 30);

					UpdateParams(newParams);
				}
				delayDissconnection(5, true);
			}
		}

		/// <summary>
		/// With _use_ssh set, this hands off to key generation. Otherwise it blanks any stored
		/// communication keys and, if a tunnel is open, drops the link so the next connection is
		/// made without SSH.
		/// </summary>
		private void sendSSHSettingsForCommunication()
		{
			using( _dbConnection.CreateCommand() )
			{
				if( _dataHolder.Params.Value.GetParamAsBool("_use_ssh") )
				{
					generateAndSaveSSHKeysForCommunication();
					return;
				}

				if( _dataHolder.Params.Value.GetParam("_ssh_private_key") != string.Empty || _dataHolder.Params.Value.GetParam("_ssh_public_key") != string.Empty || _dataHolder.Params.Value.GetParam("_ssh_public_key_id") != string.Empty )
				{
					_dataHolder.SendInfoMessage(Resources.UpdatingSshTunelSettings);

					var updatedSshParams = new Dictionary<string, object> {
							{ "_ssh_private_key", string.Empty },
							{ "_ssh_public_key", string.Empty },
							{ "_ssh_public_key_id", string.Empty }
					};

					UpdateParams(updatedSshParams);
				}

				if( _sshTunnel != null )
				{
					safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.DisconnectToConnectWithoutSSH);
				}
			}
		}

		/// <summary>
		/// Applies the values to the local data holder and sends the same dictionary as an
		/// update-object event, so both copies receive identical values.
		/// </summary>
		private void UpdateParams(Dictionary<string, object> newParams)
		{
			_dataHolder.UpdateParams(newParams);
			_eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, newParams));
		}

		/// <summary>
		/// Returns early only when both sync flags already equal the request. Otherwise both are
		/// written as 1 or 0 together and an info message reports the new state.
		/// </summary>
		public void DisableRightsSynchronizationAfterConnection(bool disable)
		{
			if( _dataHolder.Params.Value.GetParamAsBool("_disable_level_sync") == disable && _dataHolder.Params.Value.GetParamAsBool("_disable_user_sync") == disable )
				return;

			var mergeParams = new Dictionary<string, object> {
					{ "_disable_level_sync", disable ? 1 : 0 },
					{ "_disable_user_sync", disable ? 1 : 0 }
				};

			UpdateParams(mergeParams);

			_dataHolder.SendInfoMessage(disable ? Resources.RightsSyncDisabled : Resources.RightsSyncEnabled);
		}

		/// <summary>
		/// Stored keys may be base64 or plain text and are decoded before use. A new pair is
		/// generated when any of the private key, public key or key id is empty, or when
		/// forceGenerateNewKeys is set. Otherwise the local key id is compared with nas_mode
		/// paramValue5, and the method returns when they are equal.
		/// </summary>
		private void generateAndSaveSSHKeysForCommunication(bool forceGenerateNewKeys = false)
		{
			using( var command = _dbConnection.CreateCommand() )
			{
				var currentPrivateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
				var currentPublicKey = _dataHolder.Params.Value.GetParam("_ssh_public_key");
				var currentPublicKeyId = _dataHolder.Params.Value.GetParam("_ssh_public_key_id");

				if( Base64.IsBase64(currentPrivateKey) )
					currentPrivateKey = Base64.DecodeFrom64(currentPrivateKey);

				if( Base64.IsBase64(currentPublicKey) )
					currentPublicKey = Base64.DecodeFrom64(currentPublicKey);

				//Если ключей нет, то надо генерить новые
				if( string.IsNullOrEmpty(currentPrivateKey) || string.IsNullOrEmpty(currentPublicKey) || string.IsNullOrEmpty(currentPublicKeyId) || forceGenerateNewKeys )
				{
					var SshKeyGenerator = new SshKeyGenerator(2048);
					currentPrivateKey = SshKeyGenerator.ToPrivateKey();
					currentPublicKey = SshKeyGenerator.ToRfcPublicKey();
				}
				else
				{
					//Если ключи есть, проверим id ключа на котроллере и локально. Обновление требуется только в этом случае
					var currentControllerPublicKeyId = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
					if( currentControllerPublicKeyId == null )
					{
						throw new InvalidOperationException("Failed to read data from DB [sshPublicKeyIdInController]");
					}

					if( !string.IsNullOrEmpty(currentPublicKeyId) && currentControllerPublicKeyId == currentPublicKeyId )
					{
						Program.Log.DebugFormat("SSH public key does not need to be updated ({0})", currentControllerPublicKeyId);
						return;
					}
					else
					{
						Program.Log.DebugFormat("SSH public key ID in controller ({0}) is different than saved in local DB ({1})", currentControllerPublicKeyId, currentPublicKeyId);
					}
				}

				_dataHolder.SendInfoMessage(Resources.UpdatingSshTunelSettings);

				delayDissconnection(70, true);

				// The public key goes in as the parameter @publicKey instead of being formatted
				// into the SQL text. It is written into paramValue5 of the row with id 1.
				const string commandText = "UPDATE gc_scripts SET {0} = @publicKey WHERE {1} = '{2}'";
				command.CommandText = String.Format(commandText, "paramValue5", "id", 1);
				command.Parameters.AddWithValue("@publicKey", currentPublicKey);

				DbUtils.ExecuteNonQueryAndLog(command);

				// Uses the string overload because the code "100A" is not a number. Success means
				// the controller set the code to "0" within the time allowed.
				var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "100A", "paramValue1", "nas_mode", 120000, 0);
				switch( result )
				{
					case UpdateAndWaitResult.Timeout:
						throw new InvalidOperationException(string.Format("Failed to apply public SSH key. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(string.Format("Failed to apply public SSH key. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Success:
						// After processing, nas_mode paramValue5 holds the controller's result
						// text. If it has two or more characters, it must begin with "OK" or an
						// exception is thrown. The text is then saved as the key id.
						var currentLinuxPublicKeyId = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "nas_mode");
						if( currentLinuxPublicKeyId == null )
						{
							throw new InvalidOperationException("Failed to read data from DB [keyProcessResult]");
						}

						if( currentLinuxPublicKeyId.Length >= 2 && currentLinuxPublicKeyId.Substring(0, 2) != "OK" )
						{
							throw new InvalidOperationException(string.Format("Failed to update public SSH key. {0}", currentLinuxPublicKeyId));
						}

						Program.Log.Debug("SSH key was updated successfully.");

						// Both keys are stored base64-encoded. The three SSH port params are
						// cleared so they can be filled in again for the new key.
						var updatedSshParams = new Dictionary<string, object> {
							{ "_ssh_private_key", Base64.EncodeTo64(currentPrivateKey) },
							{ "_ssh_public_key", Base64.EncodeTo64(currentPublicKey) },
							{ "_ssh_public_key_id", currentLinuxPublicKeyId },
							{ "_ssh_port_tcp", string.Empty },
							{ "_ssh_port_db", string.Empty },
							{ "_ssh_port_web", string.Empty }
						};

						UpdateParams(updatedSshParams);
						delayDissconnection(5, true);

						// The link is dropped only when no tunnel exists yet or the keys were
						// forced, so an existing tunnel stays open after a simple key id resync.
						if( _sshTunnel == null || forceGenerateNewKeys )
						{
							safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.DisconnectToConnectWithSSH);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Manages two independent key pairs for the ssh_cmd row, using the same decode,
		/// generate-or-compare, send and store flow as the communication key. Both pairs are always
		/// replaced together.
		/// </summary>
		private void sendSSHKeysForCommands(bool forceGenerateNewKeys = false)
		{
			using( var command = _dbConnection.CreateCommand() )
			{
				var cmd1PrivateKey = _dataHolder.Params.Value.GetParam("_cmd1_private_key");
				var cmd1PublicKey = _dataHolder.Params.Value.GetParam("_cmd1_public_key");
				var cmd1PublicKeyId = _dataHolder.Params.Value.GetParam("_cmd1_public_key_id");

				var cmd2PrivateKey = _dataHolder.Params.Value.GetParam("_cmd2_private_key");
				var cmd2PublicKey = _dataHolder.Params.Value.GetParam("_cmd2_public_key");
				var cmd2PublicKeyId = _dataHolder.Params.Value.GetParam("_cmd2_public_key_id");

				if( Base64.IsBase64(cmd1PrivateKey) )
					cmd1PrivateKey = Base64.DecodeFrom64(cmd1PrivateKey);

				if( Base64.IsBase64(cmd1PublicKey) )
					cmd1PublicKey = Base64.DecodeFrom64(cmd1PublicKey);

				if( Base64.IsBase64(cmd2PrivateKey) )
					cmd2PrivateKey = Base64.DecodeFrom64(cmd2PrivateKey);

				if( Base64.IsBase64(cmd2PublicKey) )
					cmd2PublicKey = Base64.DecodeFrom64(cmd2PublicKey);

				//Если ключей нет, то надо генерить новые
				if( string.IsNullOrEmpty(cmd1PrivateKey) || string.IsNullOrEmpty(cmd1PublicKey) || string.IsNullOrEmpty(cmd1PublicKeyId) || string.IsNullOrEmpty(cmd2PrivateKey) || string.IsNullOrEmpty(cmd2PublicKey) || string.IsNullOrEmpty(cmd2PublicKeyId) || forceGenerateNewKeys )
				{
					var SshKeyGenerator = new SshKeyGenerator(2048);
					cmd1PrivateKey = SshKeyGenerator.ToPrivateKey();
					// ToRfcPublicKey is given an empty string here, unlike the communication key,
					// which uses the parameterless call.
					cmd1PublicKey = SshKeyGenerator.ToRfcPublicKey(string.Empty);

					SshKeyGenerator = new SshKeyGenerator(2048);
					cmd2PrivateKey = SshKeyGenerator.ToPrivateKey();
					cmd2PublicKey = SshKeyGenerator.ToRfcPublicKey(string.Empty);
				}
				else
				{
					//Если ключи есть, проверим id ключа на котроллере и локально. Обновление требуется только в этом случае
					var cmd1CurrentControllerPublicKeyId = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");
					if( cmd1CurrentControllerPublicKeyId == null )
					{
						throw new InvalidOperationException("Failed to read data from DB [cmd1PublicKeyIdInController]");
					}

					var cmd2CurrentControllerPublicKeyId = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");
					if( cmd2CurrentControllerPublicKeyId == null )
					{
						throw new InvalidOperationException("Failed to read data from DB [cmd2PublicKeyIdInController]");
					}

					// Skips only when both local ids are non-empty and match the controller's
					// paramValue4 and paramValue5. Otherwise each id that differs is logged
					// separately.
					if( !string.IsNullOrEmpty(cmd1PublicKeyId) && cmd1CurrentControllerPublicKeyId == cmd1PublicKeyId && !string.IsNullOrEmpty(cmd2PublicKeyId) && cmd2CurrentControllerPublicKeyId == cmd2PublicKeyId )
					{
						Program.Log.DebugFormat("SSH public keys for ssh_cmd does not need to be updated. (1 - {0}, 2 - {1})", cmd1PublicKeyId, cmd2PublicKeyId);
						return;
					}
					else
					{
						if( cmd1CurrentControllerPublicKeyId != cmd1PublicKeyId )
						{
							Program.Log.DebugFormat("SSH public key ID for command 1 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.", cmd1CurrentControllerPublicKeyId, cmd1PublicKeyId);
						}

						if( cmd2CurrentControllerPublicKeyId != cmd2PublicKeyId )
						{
							Program.Log.DebugFormat("SSH public key ID for command 2 in controller ({0}) is different than saved in local DB ({1}). Updated is needed.", cmd2CurrentControllerPublicKeyId, cmd2PublicKeyId);
						}
					}
				}

				_dataHolder.SendInfoMessage(Resources.UpdatingSshCommands);

				delayDissconnection(70, true);

				// Sets paramValue2 of ssh_cmd to 1 and puts the public keys into paramValue4 and
				// paramValue5 as parameters. The controller is then signalled with code "107".
				const string commandText = "UPDATE gc_scripts SET {0} = '{1}', {2} = @cmd1PublicKey, {3} = @cmd2PublicKey WHERE {4} = '{5}'";
				command.CommandText = String.Format(commandText, "paramValue2", 1, "paramValue4", "paramValue5", "paramValue1", "ssh_cmd");
				command.Parameters.AddWithValue("@cmd1PublicKey", cmd1PublicKey);
				command.Parameters.AddWithValue("@cmd2PublicKey", cmd2PublicKey);

				DbUtils.ExecuteNonQueryAndLog(command);

				var result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3", "107", "paramValue1", "nas_mode", 90000, 0);
				switch( result )
				{
					case UpdateAndWaitResult.Timeout:
						throw new InvalidOperationException(string.Format("Failed to apply public SSH keys for ssh_cmd. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Failure:
						throw new InvalidOperationException(string.Format("Failed to apply public SSH keys for ssh_cmd. Result: {0}", result.ToString()));
					case UpdateAndWaitResult.Success:
						// The same two fields now hold the controller's result for each key. Each
						// result must start with "OK" if it has at least two characters, and is
						// then kept as that key's id.
						var currentLinuxCmd1PublicKeyId = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue4", "paramValue1", "ssh_cmd");

						if( currentLinuxCmd1PublicKeyId == null )
						{
							throw new InvalidOperationException("Failed to read data from DB [sshCmd1keyProcessResult]");
						}

						if( currentLinuxCmd1PublicKeyId.Length >= 2 && currentLinuxCmd1PublicKeyId.Substring(0, 2) != "OK" )
						{
							throw new InvalidOperationException(string.Format("Failed to update public SSH key for ssh_cmd 1. Result:{0}", currentLinuxCmd1PublicKeyId));
						}

						var currentLinuxCmd2PublicKeyId = DbUtils.ReadField(_dbConnection, "gc_scripts", "paramValue5", "paramValue1", "ssh_cmd");

						if( currentLinuxCmd2PublicKeyId == null )
						{
							throw new InvalidOperationException("Failed to read data from DB [sshCmd2keyProcessResult]");
						}

						if( currentLinuxCmd2PublicKeyId.Length >= 2 && currentLinuxCmd2PublicKeyId.Substring(0, 2) != "OK" )
						{
							throw new InvalidOperationException(string.Format("Failed to update public SSH key for ssh_cmd 2. Result:{0}", currentLinuxCmd2PublicKeyId));
						}

						Program.Log.Debug("SSH keys for ssh_cmd was updated successfully.");

						var updatedSshParams = new Dictionary<string, object> {
							{ "_cmd1_private_key", Base64.EncodeTo64(cmd1PrivateKey) },
							{ "_cmd1_public_key", Base64.EncodeTo64(cmd1PublicKey) },
							{ "_cmd1_public_key_id", currentLinuxCmd1PublicKeyId },
							{ "_cmd2_private_key", Base64.EncodeTo64(cmd2PrivateKey) },
							{ "_cmd2_public_key", Base64.EncodeTo64(cmd2PublicKey) },
							{ "_cmd2_public_key_id", currentLinuxCmd2PublicKeyId }
						};

						UpdateParams(updatedSshParams);
						break;
				}
			}
		}

		/// <summary>
		/// Does nothing and returns false when there is no SSH tunnel. Otherwise it forces new
		/// command keys first and then new communication keys; the forced communication step always
		/// ends by dropping the link.
		/// </summary>
		private bool generateNewRSAKeys()
		{
			if( _sshTunnel == null )
			{
				return false;
			}

			sendSSHKeysForCommands(true);
			generateAndSaveSSHKeysForCommunication(true);

			return true;
		}

		#endregion

		#region Reboot by ssh cmd

		/// <summary>
		/// Logs in as user "nas" at the controller's _ip with the private key stored under
		/// keyParam, which may be base64. It reads shell output until a reboot marker appears or no
		/// line arrives for 5 seconds. Connection and key errors propagate as exceptions, so true
		/// means only that the session ended normally.
		/// </summary>
		private bool rebootBySSHCmd(string keyParam)
		{
			Program.Log.InfoFormat("Restarting controller by SSH {0}", keyParam);

			delayDissconnection(10, true);

			var privateKey = _dataHolder.Params.Value.GetParam(keyParam);
			if( string.IsNullOrEmpty(privateKey) )
			{
				throw new InvalidDataException(Resources.EmptySshPrivateKey);
			}

			if( Base64.IsBase64(privateKey) )
			{
				privateKey = Base64.DecodeFrom64(privateKey);
			}

			PrivateKeyFile ssh_private_key;
			// PrivateKeyFile reads from a stream, so the key text is turned into ASCII bytes in
			// memory.
			using( var stream = new MemoryStream(Encoding.ASCII.GetBytes(privateKey)) )
			{
				ssh_private_key = new PrivateKeyFile(stream);
			}

			var keyFiles = new[] { ssh_private_key };

			var auth_methods = new List<AuthenticationMethod> { new PrivateKeyAuthenticationMethod("nas", keyFiles) };

			var client = new SshClient(new ConnectionInfo(_dataHolder.Params.Value.GetParam("_ip"), "nas", auth_methods.ToArray()));

			client.Connect();

			var stream2 = client.CreateShellStream("", 0, 0, 0, 0, 0);

			string answer;
			// ReadLine returns null when no line arrives within 5 seconds, which ends the loop.
			// Seeing "**END**" or "Warning, will be REBOOT" drops the link before the controller
			// restarts.
			while( (answer = stream2.ReadLine(TimeSpan.FromSeconds(5))) != null )
			{
				Program.Log.DebugFormat("From SSH: {0}", answer);
				if( answer.Contains("**END**") || answer.Contains("Warning, will be REBOOT") )
				{
					safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.OnDemand);
					break;
				}
			}

			stream2.Close();
			client.Disconnect();

			return true;
		}

		/// <summary>
		/// Writes newValue, then polls every 500 ms. It succeeds when the field equals
		/// waitingResult, or, when waitingResult is -1, when the field differs from newValue. A
		/// null or non-numeric read fails at once. Example: newValue 105 and waitingResult 0 with
		/// reads 105, 105, 0 gives Success after about one second.
		/// </summary>
		private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, int newValue, string clauseField, string clauseValue, int timeout, int waitingResult = -1)
		{
			DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);

			var startTime = DateTime.Now;

			while( true )
			{
				if( (DateTime.Now - startTime).TotalMilliseconds > timeout )
				{
					return UpdateAndWaitResult.Timeout;
				}

				var resultString = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);

				if( resultString == null )
				{
					return UpdateAndWaitResult.Failure;
				}

				int result;
				if( !Int32.TryParse(resultString, out result) )
				{
					return UpdateAndWaitResult.Failure;
				}

				if( result == waitingResult || (waitingResult == -1 && result != newValue) )
				{
					return UpdateAndWaitResult.Success;
				}

				Program.Log.DebugFormat("Still waiting for change. Waiting result = {0}, current value = {1}", waitingResult, result);
				Thread.Sleep(500);
			}
		}

		/// <summary>
		/// Text variant that tolerates errors. After the timeout, and on every null read, a shared
		/// counter grows, and the call gives up only once the counter passes maxFailAttempts. With
		/// the default of 20 and the 500 ms sleep, a silent controller gets about 10 seconds beyond
		/// timeout.
		/// </summary>
		private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, string newValue, string clauseField, string clauseValue, int timeout, int waitingResult = -1, Int32 maxFailAttempts = 20)
		{
			DbUtils.UpdateField(_dbConnection, tableName, field, newValue, clauseField, clauseValue);

			var startTime = DateTime.Now;
			Int32 nonAnsweredCommandCounter = 0;

			while( true )
			{
				if( (DateTime.Now - startTime).TotalMilliseconds > timeout )
				{
					if( ++nonAnsweredCommandCounter > maxFailAttempts )
						return UpdateAndWaitResult.Timeout;

					//Иначе еще попробуем обработать ошибку. может дождемся таки ответа
					Program.Log.InfoFormat("updateFieldAndWaitUntilChanged timeout, attempt {0}/{1}", nonAnsweredCommandCounter, maxFailAttempts);
				}

				var result = DbUtils.ReadField(_dbConnection, tableName, field, clauseField, clauseValue);

				if( result == null )
				{
					if( ++nonAnsweredCommandCounter > maxFailAttempts )
						return UpdateAndWaitResult.Failure;

					//Иначе еще попробуем обработать ошибку. может дождемся таки ответа
					Program.Log.InfoFormat("updateFieldAndWaitUntilChanged failure, attempt {0}/{1}", nonAnsweredCommandCounter, maxFailAttempts);
				}

				// waitingResult + "" turns the expected code into text, so 0 is matched against
				// the stored string "0".
				if( result == waitingResult + "" || (waitingResult == -1 && result != newValue) )
				{
					return UpdateAndWaitResult.Success;
				}

				Program.Log.Debug("Still waiting for change");
				Thread.Sleep(500);
			}
		}

		/// <summary>
		/// Same polling as the first integer overload, but DbUtils gets no clause field or value,
		/// so the field is updated and read without the key used in the other overloads.
		/// </summary>
		private UpdateAndWaitResult updateFieldAndWaitUntilChanged(string tableName, string field, int newValue, int timeout, int waitingResult = -1)
		{
			DbUtils.UpdateField(_dbConnection, tableName, field, newValue);

			var startTime = DateTime.Now;

			while( true )
			{
				if( (DateTime.Now - startTime).TotalMilliseconds > timeout )
				{
					return UpdateAndWaitResult.Timeout;
				}

				var resultString = DbUtils.ReadField(_dbConnection, tableName, field);

				if( resultString == null )
				{
					return UpdateAndWaitResult.Failure;
				}

				int result;
				if( !Int32.TryParse(resultString, out result) )
				{
					return UpdateAndWaitResult.Failure;
				}

				if( result == waitingResult || (waitingResult == -1 && result != newValue) )
				{
					return UpdateAndWaitResult.Success;
				}

				Program.Log.DebugFormat("Still waiting for change from current value {0} to {1}", resultString, waitingResult);
				Thread.Sleep(500);
			}
		}
		#endregion
	}
}
