using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Packets;
using Renci.SshNet;
using JaldeRen;
using SharpHandlers;

namespace MelsaNia.MelsaNiaRun.Objects
{
	class MelsaNiaController : MelsaNiaControllerDataHolder
	{
		private readonly string _intellectId;
		private IControllersDataQuery _controllersDataQuery;
		
		internal MelsaNiaController(string intellectId, ProtectedObject<Msg> systemSettings, IntellectMessageHandler messageHandler, IControllersDataQuery controllersDataQuery)
			: base(messageHandler, systemSettings)
		{
			_intellectId = intellectId;
			_thread = null;
			_controllersDataQuery = controllersDataQuery;
		}
		
		internal void ChangeOnlineMode(bool mode)
		{
			lock (_privateDataGuard)
			{
				_versionSpecific.ChangeOnlineMode = mode;
			}
		}

		internal bool GetChildNumberAndName(string intellectType, string intellectId, out Msg childParams)
		{
			childParams = null;

			lock (_objectSettings)
			{
				foreach (Msg os in _objectSettings)
				{
					if (os.SourceType == intellectType && os.SourceId == intellectId)
					{
						childParams = os;
						return true;
					}
				}
			}

			return false;
		}

		internal void AddReact(Msg msg)
		{
			// Messages from SLAVE objects are ignored entirely, neither stored nor queued.
			if (msg.SourceType == "SLAVE")
			{
				return;
			}
			
			lock (_objectSettings)
			{
				switch (msg.Action)
				{
					// The controller's own INIT becomes the active parameters and is not queued as
					// a react; children are marked lost if the link is already down.
					case "INIT":
						_objectSettings.Add(msg);
						if (msg.SourceType == "MELSANIA")
						{
							_params.Value = msg;
							return;
						}
						
						if (State == LinkState.LINK_LOST)
						{
							StatesManager.Inst.UpdateState(msg.SourceType, msg.SourceId, LinkState.LINK_LOST.ToString());
						}
						break;
					case "SET_PARAMS":
						int index = _objectSettings.FindIndex(os => os.SourceType == msg.SourceType && os.SourceId == msg.SourceId);
						// A SET_PARAMS for an unknown object is not added to the list, yet still
						// processed and queued.
						if (index != -1)
						{
							// Unchanged parameters are dropped before queuing, so the worker does
							// not reapply identical settings.
							if (!checkIfAnyParamChanged(_objectSettings[index], msg))
							{
								// The first 50 characters of the message name it in the log.
								string msgText = msg.ToString();
								Program.Log.DebugFormat("Skipped event {0}(...) because there are no changes to the parameters", msgText.Substring(0, Math.Min(50, msgText.Length)));
								
								return;
							}
							
							_objectSettings[index] = msg;
						}
						
						if (msg.SourceType == "MELSANIA")
						{
							// The previous parameters are kept so the handler can compare what
							// changed.
							_oldParams.Value = _params.Value;
							_params.Value = msg;
						}
						else if (State == LinkState.LINK_LOST)
						{
							StatesManager.Inst.UpdateState(msg.SourceType, msg.SourceId, LinkState.LINK_LOST.ToString());
						}
						break;
					case "DELETE":
					case "DISABLE_OBJ":
						_objectSettings.RemoveAll(os => os.SourceType == msg.SourceType && os.SourceId == msg.SourceId);
						break;
					default:
						break;
				}
			}

			_reacts.Enqueue(msg);
		}
		
		private bool checkIfAnyParamChanged(Msg oldParams, Msg newParams)
		{
			// Normalizes a stored INIT to SET_PARAMS and drops "inited_slave_id" when the new
			// message lacks it, so those alone do not count as a change. This mutates the stored
			// message.
			if (oldParams.Action == "INIT" && newParams.Action == "SET_PARAMS")
			{
				oldParams.Action = "SET_PARAMS";
				
				if (oldParams.ContainsParam("inited_slave_id") && !newParams.ContainsParam("inited_slave_id"))
				{
					oldParams.RemoveParam("inited_slave_id");
				}
			}
			
			// Compares the full text forms, so any difference in parameters or their order counts
			// as a change.
			return oldParams.ToString() != newParams.ToString();
		}

		internal void AddSprCommand(BaseSprCommand command)
		{
			_sprCommands.Enqueue(command);
		}

		internal void StartCommunication()
		{
			// The flag is cleared before the thread starts; otherwise a stop set earlier would end
			// the new loop at once.
			_stopThread = false;
			_thread = new Thread(threadFunc);
			_thread.Name = string.Format("Controller {0}", _intellectId);
			_thread.Start();
			
			Program.Log.InfoFormat("Thread '{0}' with ID {1} started", _thread.Name, _thread.ManagedThreadId);
		}

		internal void StopCommunication()
		{
			// Join waits for the current pass, including any blocking network or SSH work, to
			// finish.
			_stopThread = true;

			if (_thread != null)
			{
				_thread.Join();
				
				Program.Log.InfoFormat("Thread '{0}' with ID {1} stopped", _thread.Name, _thread.ManagedThreadId);
			}
		}
		
		internal List<string> GetConnectionRelatedParameters()
		{
			// The handler is null until the firmware version has been read, so the fixed default
			// list is used.
			if (_versionSpecific == null)
			{
				return GetDefaultConnectionRelatedParameters();
			}
			
			return _versionSpecific.GetConnectionRelatedParameters();
		}

		/// <summary>
		/// Ri_47270: Used Object method instead of _versionSpecific because during creation it is null!
		/// </summary>
		public List<string> GetDefaultConnectionRelatedParameters()
		{
			return new List<string> { "_ip", "_ip_port", "_db_port", "_disable_connection" };
		}

		private void threadFunc(object obj)
		{
			ThreadContext.Properties["contr"] = _intellectId;

			// Polling loop; each pass sleeps "_delay" ms (default 50), handles offline work,
			// (re)connects, then runs the connected steps while the state stays connected.
			while (!_stopThread)
			{
				Thread.Sleep(TryGetPositiveIntegerParam("_delay", 50));
				
				#region no link

				// While the link is lost, queued work is drained so callers get an answer instead
				// of waiting forever.
				if (State == LinkState.LINK_LOST)
				{
					#region react - process

					Msg react;
					// Reacts flagged to survive a lost link are held aside and requeued after the
					// drain; requeuing inside the loop would make TryDequeue pick them up again
					// endlessly.
					Queue<Msg> soft_reactsQueue = new Queue<Msg>(); // <- Ri_18159…
					while (_reacts.TryDequeue(out react))
					{
						switch (react.Action)
						{
							#region actions
							
							case "CONFIRM_ALARM_RECEIPT":
								SendCommandResult(react, true, null, null);
								break;

							case "UPDATE_FIRMWARE":
								tryToUpdateFirmwareInOffline(react);
								break;

							case "REBOOT_BY_SSH_CMD":
							case "WATCHDOG_TEST_BY_SSH_CMD":
								tryRebootBySSHCmdInOffline(react);
								break;

							// Setting reacts need no reply; AddReact already stored them in the
							// settings list.
							case "INIT":
							case "ENABLE_OBJ":
							case "SET_PARAMS":
								break;
							
							#endregion actions
							
							// Reacts which are not allowed during link lost
							default:
								if (react.ContainsParam("__dont_skip_react_if_link_lost") && react.GetParamAsBool("__dont_skip_react_if_link_lost"))
								{
									soft_reactsQueue.Enqueue(react);
								}
								else
								{
									// Extra info fields are still pushed to the object even though
									// the command itself fails.
									if (react.Action == "UPDATE_PARAMS")
									{
										// ri_33502, ri_32458
										Dictionary<string, object> keyValuePara = new Dictionary<string, object>()
										{
											{ "_add_info1" , react.GetParam("_add_info1") },
											{ "_add_info2" , react.GetParam("_add_info2") },
											{ "_add_info3" , react.GetParam("_add_info3") },
											{ "_add_info4" , react.GetParam("_add_info4") }
										};

										Msg updateObjectMessage = CoreMessageHelper.GetUpdateObjectMessage(react.SourceType, react.SourceId, keyValuePara);
										_messageSender.SendEvent(updateObjectMessage);
									}

									SendCommandResult(react, false, null, Properties.Resources.LinkLost);
								}
								break;
						}
					}

					// Ri_18159 Recover soft reacts
					while (soft_reactsQueue.Count > 0)
					{
						_reacts.Enqueue(soft_reactsQueue.Dequeue());
					}

					#endregion react - process

					#region SprCommands - process
					BaseSprCommand sprCommand;
					while (_sprCommands.TryDequeue(out sprCommand))
					{
						// Pending SPR commands are always discarded while offline; a CMD_FAIL
						// event is sent only when the global option asks for it.
						if (GlobalOptions.SendCmdFailForUserUpdate)
						{
							Msg msg = new Msg(_params.Value.SourceType, _params.Value.SourceId, "CMD_FAIL");
							msg.SetParam("param0", sprCommand.ToString());
							SendEvent(msg);
						}
					}

					#endregion SprCommands - process

					#region Delayed React - process
					DelayedReact delayedReact;
					while (TryGetDelayedReact(out delayedReact))
					{
						SendCmdFailEvent(delayedReact.Command, string.Empty, Properties.Resources.LinkLost);
					}

					#endregion Delayed React - process
				}

				#endregion no link
				
				// Disabling the connection while connected stops the handler and marks the link
				// lost; the handler object is kept so it can restart later.
				if (_versionSpecific != null && connected && _params.Value.GetParam("_disable_connection") == "1")
				{
					_versionSpecific.StopCommunication();
					UpdateState(LinkState.LINK_LOST, Updating, null);
				}

				if (_versionSpecific != null)
				{
					if (!connected)
					{
						_versionSpecific.StartCommunication();
					}
				}
				else
				{
					// Creating the handler needs a reachable controller, so it is attempted only
					// while the connection is enabled, and retried each pass until it succeeds.
					if (_params.Value.GetParam("_disable_connection") != "1")
					{
						string addInfo;
						if (!tryToCreateVersionSpecific(out addInfo))
						{
							// Only the first failure from a waiting or disabled state moves to
							// LINK_LOST and reports it, so repeated failures do not flood events.
							if (State == LinkState.LINK_WAITING || State == LinkState.LINK_DISABLED)
							{
								State = LinkState.LINK_LOST;
								
								List<Msg> settingsSnapshot;
								lock (_objectSettings)
								{
									settingsSnapshot = new List<Msg>(_objectSettings);
								}
								
								foreach(Msg os in settingsSnapshot)
								{
									if (os.SourceType == "MELSANIA")
									{
										SendEvent(os.SourceType, os.SourceId, ((LinkState)Enum.Parse(typeof(LinkState), LinkState.LINK_LOST.ToString())).ToString(), addInfo);
									}
									
									StatesManager.Inst.UpdateState(os.SourceType, os.SourceId, LinkState.LINK_LOST.ToString());
								}
							}
						}
					}
				}

				// Each step re-checks the state, because a previous step can drop the link
				// mid-pass.
				if (connected)
				{
					_versionSpecific.ExecuteCommands();
				}

				if (connected)
				{
					_versionSpecific.ExecuteDelayedReacts();
				}

				if (connected)
				{
					_versionSpecific.ExecuteSprCommands();
				}

				if (connected)
				{
					_versionSpecific.ReadEventsAndUpdateStates();
				}

				if (connected)
				{
					_versionSpecific.UpdateDateTimeIfNeeded();
				}

				if (connected)
				{
					_versionSpecific.ExecuteDistibutedCommands();
				}

				if (connected)
				{
					_versionSpecific.ReadDebugInfo();
				}
			}

			// Runs once the stop flag is set, so communication is closed on the worker thread
			// itself.
			if (_versionSpecific != null)
			{
				_versionSpecific.StopCommunication();
			}
		}

		/// <summary>
		/// UPDATING counts as connected so firmware update traffic keeps flowing through the
		/// handler.
		/// </summary>
		private bool connected
		{
			get
			{
				return State == LinkState.LINK_SET || State == LinkState.UPDATING;
			}
		}

		private void tryToUpdateFirmwareInOffline(Msg react)
		{
			List<string> addInfo = new List<string>();
			
			bool result = false;

			SendCmdStartEvent(react, null);
			
			
			string firmwarePath = react.GetParam("path");
			
			string updatePackFilePathAfterKDApp = Path.Combine(firmwarePath, "update_auto.tar.cpt");
			string updatePackFilePathAuto = Path.Combine(firmwarePath, "update_4reboot.tar.cpt");
			
			// The auto-install pack takes priority over the manual-reboot pack; with neither
			// present, files are installed one by one over the database.
			if (File.Exists(updatePackFilePathAfterKDApp))
			{
				result = updateFirmwareInternalByOnePack(react, ref addInfo, "update_auto.tar.cpt");
				
				if (result)
				{
					SendInfoMessage(Properties.Resources.FirmwareUpdateMsg);
					// Waits up to 240000 ms (four minutes) for the controller to install and come
					// back.
					WaitingForUpdate(240000);
				}
			}
			else if (File.Exists(updatePackFilePathAuto))
			{
				result = updateFirmwareInternalByOnePack(react, ref addInfo, "update_4reboot.tar.cpt");
				
				if (result)
				{
					SendInfoMessage(Properties.Resources.RestartControllerManually);
					WaitingForUpdate(240000);
				}
			}
			else
			{
				MySqlConnection dbConnection;
				// On failure connectionToDb has already sent the failed command result, so
				// returning here avoids a second result.
				if (!connectionToDb(react, out dbConnection))
				{
					return;
				}
				
				SendInfoMessage(Properties.Resources.DBConnectedUpdating);
	
				string picVeriosn;
				// If the database value is unusable, the PIC file prefix is taken from which hex
				// file exists, with "2" preferred over "1", and an empty prefix meaning plain
				// "PICfw.hex".
				if (!readPicVersionFromDb(react, dbConnection, out picVeriosn))
				{
					// ri_55919
					Program.Log.WarnFormat("Failed to read correct PIC version ({0}), trying to get it from file name...", picVeriosn);
					// RI_2483
					if (File.Exists(Path.Combine(firmwarePath, "2PICfw.hex")))
					{
						// RI_2483
						picVeriosn = "2";
					}
					else if (File.Exists(Path.Combine(firmwarePath, "1PICfw.hex")))
					{
						picVeriosn = "1";
					}
					else
					{
						// RI_2483
						picVeriosn = "";
					}
					Program.Log.WarnFormat("PIC version: {0}", picVeriosn);
				}
	
				result = updateFirmwareInternal(dbConnection, picVeriosn, react, ref addInfo);
	
				if (dbConnection != null)
				{
					dbConnection.Close();
				}
			}
			
			SendCommandResult(react, result, string.Format("({0})", string.Join(", ", addInfo.ToArray())));
		}

		private bool tryRebootBySSHCmdInOffline(Msg react)
		{
			// The watchdog test uses the second key, any other reboot the first.
			string paramName = react.Action == "WATCHDOG_TEST_BY_SSH_CMD" ? "_cmd2_private_key" : "_cmd1_private_key";
			
			Program.Log.InfoFormat("Controller is offline. Restarting controller by SSH {0}", paramName);
			
			string rawPrivateKey = Params.Value.GetParam(paramName);
			
			if (string.IsNullOrEmpty(rawPrivateKey))
			{
				SendCommandResult(react, false, Properties.Resources.EmptySshPrivateKey);
				
				return false;
			}
			
			// The key may be stored raw or Base64-encoded; both forms are accepted.
			if (Base64.IsBase64(rawPrivateKey))
			{
				rawPrivateKey = Base64.DecodeFrom64(rawPrivateKey);
			}
			
			PrivateKeyFile keyFile;
			
			
			using (var stream = new MemoryStream(Encoding.ASCII.GetBytes(rawPrivateKey)))
			{
				keyFile = new PrivateKeyFile(stream);
			}

			PrivateKeyFile[] keyFiles = { keyFile };
			
			var authentificationMethods = new List<AuthenticationMethod>
			{
				new PrivateKeyAuthenticationMethod("nas", keyFiles)
			};
			
			
			var sshClient = new SshClient(
				new ConnectionInfo(Params.Value.GetParam("_ip"),"nas", authentificationMethods.ToArray()));
			
			
			try
			{
				sshClient.Connect();
				
				var shellStream = sshClient.CreateShellStream("", 0, 0, 0, 0, 0);
				string line;
				// Reads shell output until a 5 s gap with no line, or until an end or reboot
				// marker appears.
				while ((line = shellStream.ReadLine(TimeSpan.FromSeconds(5))) != null)
				{
					Program.Log.DebugFormat("From SSH: {0}", line);
					
					if (line.Contains("**END**") || line.Contains("Warning, will be REBOOT"))
					{
						// Ri_47303
						break;
					}
				}
				shellStream.Close();
				
				sshClient.Disconnect();
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Can not connect by SSH. Details: {0}", ex.ToString());
				
				SendCommandResult(react, false, null, ex.Message);
				
				return false;
			}

			// Only the watchdog test tells the user to wait for the reboot.
			string successMsg = react.Action == "WATCHDOG_TEST_BY_SSH_CMD" ? Properties.Resources.WaitForControllerReboot : null;
			
			SendCommandResult(react, true, successMsg);

			return true;
		}
		
		private bool readPicVersionFromDb(Msg react, MySqlConnection dbConnection, out string picVersion)
		{
			// "N/A" stays when no row is read, and is what the caller logs on failure.
			picVersion = "N/A";
			try
			{
				using (MySqlCommand cmdIns = dbConnection.CreateCommand())
				{
					cmdIns.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "paramValue", "devInfoConfig", "id", 3);
					using (MySqlDataReader reader = cmdIns.ExecuteReader())
					{
						if (reader.Read())
						{
							string rawData = reader[0].ToString();
							picVersion = rawData.Replace("cyrovex_v", "");
							// Only the first character after removing "cyrovex_v" decides the
							// version, e.g. "cyrovex_v2.3" gives "2"; an empty value throws and is
							// caught below.
							switch (picVersion[0])
							{
								case '2':
									picVersion = "2";
									return true;

								case '1':
									picVersion = "1";
									return true;

								default:
									return false;
							}
						}
						Program.Log.WarnFormat("No results. Query: {0}", cmdIns.CommandText);
						return false;
					}
				}
			}
			catch (Exception ex)
			{
				Program.Log.FatalFormat("Failed to read PIC version from DB. Ex: {0}", ex.ToString());
				return false;
			}
		}
		
		private bool connectionToDb(Msg react, out MySqlConnection dbConnection)
		{
			dbConnection = null;
			
			try
			{
				dbConnection = new MySqlConnection(BuildConnectionString());
				dbConnection.Open();
				return true;
			}
			catch (Exception ex)
			{
				// Closes a half-opened connection so the caller always receives either an open
				// connection or null.
				if (dbConnection != null)
				{
					dbConnection.Close();
					dbConnection = null;
				}
				Program.Log.FatalFormat("Failed to connect to DB. Ex: {0}", ex.ToString());
				SendCommandResult(react, false, null, Properties.Resources.ConnectionFaild);
				return false;
			}
		}

		private bool updateFirmwareInternalByOnePack(Msg react, ref List<string> addInfo, string packFileName)
		{
			string firmwarePath = react.GetParam("path");

			string ip = Params.Value.GetParam("_ip");
			bool useSsh = Params.Value.GetParamAsInt32("_use_ssh") == 1;
			string sshKey = Params.Value.GetParam("_ssh_private_key"); // ri_30041
			if (Base64.IsBase64(sshKey))
			{
				sshKey = Base64.DecodeFrom64(sshKey);
			}
			
			BaseFtpUtils ftp = BaseFtpUtils.Create(ip, useSsh, "FTP_PASSWORD_PLACEHOLDER", sshKey);
			
			// Ri_25422 Delete PIC after update();
			ftp.DeleteFileOnFtpServer("PICfw.hex");
			
			string filename = Path.Combine(firmwarePath, "checksum.md5");
			if (File.Exists(filename))
			{
				// The checksum goes up before the pack, and a failed checksum upload aborts
				// without sending the pack.
				if (!ftp.CopyFileToFtp("checksum.md5", firmwarePath))
				{
					return false;
				}

				SendInfoMessage(string.Format(Properties.Resources.FileUploadedSuccessfully, filename));
			}

			if (!ftp.CopyFileToFtp(packFileName, firmwarePath))
			{
				return false;
			}
			
			SendInfoMessage(string.Format(Properties.Resources.FileUploadedSuccessfully, Path.Combine(firmwarePath, packFileName)));
			
			addInfo.Add(packFileName);

			// Rights synchronization is switched off after a successful pack upload.
			DisableRightsSynchronizationAfterConnection(disable: true);

			return true;
		}

		/// <summary>
		/// ri_54393: Ssh synchronization in CyroVex/Cyrovex 1.24.2.0
		/// </summary>
		/// <param name="disable">Whether to enable/disable synchronization</param>
		public void DisableRightsSynchronizationAfterConnection(bool disable)
		{
			// Nothing is sent when both flags already match the requested value.
			if ((Params.Value.GetParamAsBool("_disable_level_sync") == disable) && (Params.Value.GetParamAsBool("_disable_user_sync") == disable))
			{
				return;
			}

			Dictionary<string, object> parametersToUpdate = new Dictionary<string, object>
			{
				{"_disable_level_sync", disable ? 1 : 0},
				{"_disable_user_sync", disable ? 1 : 0}
			};

			UpdateParams(parametersToUpdate);
			
			SendEvent(CoreMessageHelper.GetUpdateObjectMessage(Params.Value.SourceType, Params.Value.SourceId, parametersToUpdate));
			
			SendInfoMessage(disable ? Properties.Resources.RightsSyncDisabled : Properties.Resources.RightsSyncEnabled);
		}

		private bool updateFirmwareInternal(MySqlConnection dbConnection, string picVersion, Msg react, ref List<string> addInfo)
		{
			string firmwarePath = react.GetParam("path");
			
			// A null result means the step was skipped and is neither listed nor treated as
			// failure; false aborts the remaining steps.
			bool? result = CopyFileAndWaitUntilInstalled(dbConnection, firmwarePath, "kdApp", 1);
			if (result.HasValue)
			{
				if (result.Value)
				{
					addInfo.Add("kdApp");
				}
				else
				{
					return false;
				}
			}

			string picFileName = picVersion + "PICfw.hex";
			result = CopyFileAndWaitUntilInstalled(dbConnection, firmwarePath, picFileName, 5);
			if (result.HasValue)
			{
				if (result.Value)
				{
					addInfo.Add(picFileName);
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		private bool tryToCreateVersionSpecific(out string addInfo)
		{
			// Blocks the polling thread until the SSH probe completes, at most about four seconds.
			var firmwareVersion = TryToReadFirmwareVersionBySshAsync().Result;
			
			addInfo = null;
			
			// The SSH banner probe runs first; a result above 45 skips the slower packet query on
			// the main port, while 45 or lower (including 0 on failure) falls back to it. For
			// example a banner "::RC46" picks Version46 without opening the packet channel.
			if (firmwareVersion > 45 || tryToReadFirmwareVersion(out firmwareVersion, out addInfo))
			{
				// Thresholds are checked from newest to oldest, so each handler covers every
				// version from its bound up to the next one; 36 and 37 differ, and 35 itself falls
				// to Version34 here.
				if (firmwareVersion >= 46)
				{
					_versionSpecific = new Version46.MelsaNiaController(this, _messageSender, _controllersDataQuery);
				}	
#if OLD_FIRMWARE_VERSIONS
				// The older version folders are not built (see README): a controller below
				// firmware 46 is reported as failed below.
				else if (firmwareVersion >= 45)
				{
					_versionSpecific = new Version45.MelsaNiaController(this, _messageSender, _controllersDataQuery);
				}	
				else if (firmwareVersion >= 44)
				{
					_versionSpecific = new Version44.MelsaNiaController(this, _messageSender, _controllersDataQuery);
				}
				else if (firmwareVersion >= 42)
				{
					_versionSpecific = new Version42.MelsaNiaController(this, _messageSender, _controllersDataQuery);
				}
				else if (firmwareVersion >= 39)
				{
					_versionSpecific = new Version39.MelsaNiaController(this, _messageSender, _controllersDataQuery);
				}
				else if (firmwareVersion >= 38)
				{
					_versionSpecific = new Version38.MelsaNiaController(this, _messageSender, _controllersDataQuery);
				}
                else if (firmwareVersion >= 37)
                {
					_versionSpecific = new Version37.MelsaNiaController(this, _messageSender, _controllersDataQuery);
				}
				else if (firmwareVersion >= 36)
				{
					_versionSpecific = new Version35.MelsaNiaController(this, _messageSender, _controllersDataQuery);
				}
				else if (firmwareVersion >= 34)
				{
					_versionSpecific = new Version34.MelsaNiaController(this, _messageSender, _controllersDataQuery);
				}
				else if (firmwareVersion >= 33)
				{
					_versionSpecific = new Version33.MelsaNiaController(this, _messageSender);
				}
				else if (firmwareVersion >= 31)
				{
					_versionSpecific = new Version31.MelsaNiaController(this, _messageSender);
				}
				else if (firmwareVersion >= 27)
				{
					_versionSpecific = new Version27.MelsaNiaController(this, _messageSender);
				}
				else if (firmwareVersion >= 21)
				{
					// ver 24 не отличается от 27, за исключением необходимости повторной отсылки ответов на события - пока будем работать с версиями как по аналогии (по крайней мере до момента отправки событий и ответов)
					_versionSpecific = new Version24.MelsaNiaController(this, _messageSender);
				}
				else if (firmwareVersion >= 20)
				{
					_versionSpecific = new Version20.MelsaNiaController(this, _messageSender);
				}
				else if (firmwareVersion >= 19)
				{
					_versionSpecific = new Version19.MelsaNiaController(this, _messageSender);
				}
				else if (firmwareVersion >= 1)
				{
					_versionSpecific = new Version1.MelsaNiaController(this, _messageSender);
				}
#endif
				else
				{
					Program.Log.ErrorFormat("Failed to create version specific. FW version: {0}", firmwareVersion);
					return false;
				}
				
				return true;
			}
			
			return false;
		}
		
		private async Task<int> TryToReadFirmwareVersionBySshAsync()
		{
			Program.Log.Debug("Try reading firmware version on 22...");
			
			// Assumes a MELSANIA settings entry exists; a null here throws before the probe starts.
			var cyroVex = _objectSettings.Find(os => os.SourceType == "MELSANIA");
			
			string ip = cyroVex.GetParam("_ip");
			bool useSsh = cyroVex.GetParamAsBool("_use_ssh");
			int sshPort = 22;
			
			if (!useSsh)
			{
				// SSH disabled returns 0, which forces the packet-based version query.
				return 0;
			}
			
			// The token limits the banner read to 2000 ms; the connect itself has its own 2000 ms
			// wait.
			using (var cts = new CancellationTokenSource(2000))
			{
				using (var client = new TcpClient())
				{
					try
					{
						if (!client.ConnectAsync(ip, sshPort).Wait(2000))
						{
							return 0;
						}

						var stream = client.GetStream();

						var buffer = new byte[1024];

						var cancellationToken = cts.Token;
						
						int bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken);
						string response = Encoding.ASCII.GetString(buffer, 0, bytesRead);

						return ExtractVersion(response);
					}
					catch (OperationCanceledException)
					{
						string error = "Timeout while trying to read firmware version.";
						Program.Log.Error(error);
						
						return 0;
					}
					catch (Exception e)
					{
						Program.Log.Error("Ssh connection error: " + e.Message);
						
						return 0;
					}
					finally
					{
						client.Close();
						cts.Cancel();
					}
				}
			}
		}
		
		private static int ExtractVersion(string response)
		{
			// Only the first "::RC" followed by digits counts; no match or an unparsable number
			// yields 0, which the caller treats as unknown.
			var match = Regex.Match(response, @"::RC(\d+)");

			int version;
			if (!match.Success || !int.TryParse(match.Groups[1].Value, out version))
				return 0;
			
			Program.Log.InfoFormat("Controller with version {0} detected by ssh.", version);

			return version;
		}

		private bool tryToReadFirmwareVersion(out int fwVersion, out string addInfo)
		{
			Program.Log.Debug("Reading firmware version on 7000...");

			fwVersion = -1;

			var settings7000Object = _objectSettings.Find(os => os.SourceType == "MELSANIA");
			if (settings7000Object == null)
			{
				Program.Log.Debug("Missing controller settings!");
				addInfo = string.Format("{0} ({1})", Properties.Resources.FaildToReadFwVersion, Properties.Resources.MissingControllerSettings);
				return false;
			}

			try
			{
				using (TcpChannel tcpChannel = new TcpChannel())
				{
					tcpChannel.Settings = new TcpChannel.TcpSettings() { Ip  = settings7000Object.GetParam("_ip"), Port = settings7000Object.GetParamAsInt32("_ip_port") };
					tcpChannel.Open(TryGetPositiveIntegerParam("_tcp_timeout", 5));

					FirmwareVersionPacket packet = new FirmwareVersionPacket(1);
					
					CommandExecuter.WritePacket(tcpChannel, packet, ref _seq, true, IsAllLogLevel);
					
					// Gives the controller time to answer before reading packets.
					Thread.Sleep(500);

					List<Packet> packets = CommandExecuter.ReadPackets(TryGetPositiveIntegerParam("_tcp_packet_timeout", 1500), tcpChannel, IsAllLogLevel);
					tcpChannel.Close();
					
					if (packets.Count == 0)
					{
						Program.Log.Debug("No packets readed by version command!");
						addInfo = string.Format("{0}. {1}: {2}", Properties.Resources.FaildToReadFwVersion, Properties.Resources.Reason, Properties.Resources.NoPacketsReaded);
						return false;
					}
					

					foreach (Packet cpr in packets)
					{
						// Replies whose sequence number does not match the version request are
						// logged and ignored; if none match, the method falls through to the
						// generic failure.
						if (cpr.Seq == packet.Seq)
						{
							string rcode = Encoding.ASCII.GetString(cpr.Command);
							int indexOfRc = rcode.IndexOf("RC");
							
							// Requires "RC" plus two more characters, e.g. "RC4" fails while
							// "RC45" yields 45.
							if (indexOfRc == -1 || indexOfRc + 4 > rcode.Length)
							{
								addInfo = string.Format("{0} ({1})", Properties.Resources.FaildToReadFwVersion, rcode);
								return false;
							}

							// Takes exactly two characters after "RC"; the bounds check above
							// guarantees they exist, but a non-numeric pair makes Convert throw,
							// which the outer catch reports as a failure.
							fwVersion = Convert.ToInt32(rcode.Substring(indexOfRc + 2, 2));
							
							Program.Log.InfoFormat("Controller with version {0} detected.", fwVersion);

							addInfo = null;

							return true;
						}

						Program.Log.InfoFormat("Packages was skipped because of Seq {0} != {1}", cpr.Seq, packet.Seq);
					}
				}
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to read FW version. Exception: {0}", ex.Message);
				addInfo = string.Format("{0}: {1}", Properties.Resources.Reason, ex.Message);
				return false;
			}

			addInfo = Properties.Resources.FaildToReadFwVersion;
			return false;
		}
		
		public void CheckNetwork(Msg msg)
		{
			string ip = _params.Value.GetParam("_ip");
			int port = _params.Value.GetParamAsInt32("_ip_port");
			int dbPort = _params.Value.GetParamAsInt32("_db_port");
			int sshPort = 22;
			bool useSsh = _params.Value.GetParamAsBool("_use_ssh");
			
			SendCmdStartEvent(msg, string.Format(Properties.Resources.StartPing, ip, useSsh ? Properties.Resources.On : Properties.Resources.Off));

			// Checks SSH on port 22 whether or not SSH is enabled; the start message reports the
			// setting.
			CheckPort(ip, sshPort);
			CheckPort(ip, port);
			CheckPort(ip, dbPort);
			CheckPing(ip);
			
			SendCmdDoneEvent(msg, string.Format(Properties.Resources.DonePing, ip));
		}

		private void CheckPing(string ip)
		{
			try
			{
				using (Ping ping = new Ping())
				{
					int totalPackages = 0;
					int totalSuccess = 0;
					long averageTime = 0;
					
					int maxPackagesCount = 4;

					// Sends four echo requests; the average covers successful replies only, e.g.
					// 10 and 30 ms with two losses gives 20 ms.
					for (int i = 0; i < maxPackagesCount; i++)
					{
						var reply = ping.Send(ip);
						totalPackages++;
						
						if (reply.Status == IPStatus.Success)
						{
							totalSuccess++;
							averageTime += reply.RoundtripTime;
						}
					}

					int lostPackages = totalPackages -totalSuccess;
					long avTime = totalSuccess > 0 ? averageTime / totalSuccess : 0;
					string statistics = string.Format(Properties.Resources.PingStatistics, totalPackages, totalSuccess, lostPackages, avTime);
					
					Program.Log.Info(statistics);
					SendInfoMessage(statistics);
				}
			}
			catch (Exception ex)
			{
				Program.Log.Error(ex.Message);
				SendInfoMessage(Properties.Resources.PingFail);
			}
		}

		private void CheckPort(string ip, int port)
		{
			try
			{
				using (TcpClient tcpClient = new TcpClient())
				{
					// Connect is given one second; a late or refused connect is reported as
					// closed.
					bool isConnected = tcpClient.BeginConnect(ip, port, null, null).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1)) && tcpClient.Connected;

					if (isConnected)
					{
						Program.Log.Info(string.Format(Properties.Resources.PortOpen, port));
						SendInfoMessage(string.Format(Properties.Resources.PortOpen, port));
					}
					else
					{
						Program.Log.Warn(string.Format(Properties.Resources.PortClosed, port));
						SendInfoMessage(string.Format(Properties.Resources.PortClosed, port));
					}
				}
			}
			catch (Exception ex)
			{
				Program.Log.Error(ex.Message);
				SendInfoMessage(string.Format(Properties.Resources.PortClosed, port));
			}
		}
	}
}
