/*
 * Polls a controller over a packet channel and its MySQL database, and turns the replies into
 * state updates for outputs, inputs, readers, IO extenders, virtual readers, alarm zones and group
 * door entries. It also reads event rows, fatal-error rows and expired debug rows, forwards them
 * as messages, and deletes the rows it has read. Every packet exchange goes through
 * executeCommand, which retries and returns null after the last failed attempt. The update methods
 * return false when that exchange fails. The aggregate controller state lives in _state and
 * changes through updateMelsaNiaState, which reports to Intellect only when the value differs.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.KDWin;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version42.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version42.Packets.CyrovexPackets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		#region ExpiredFatalErrors

		/// <summary>
		/// For each script that has parameters, selects its oldest jsDebug rows older than
		/// _remove_older_than days, up to LIMIT_FOR_EXPIRED_DEBUG_RAWS rows, deletes them by id,
		/// logs them and sends one MSG_INFO summary. should_repeat starts true and turns false once
		/// any script returns a non-empty batch smaller than the limit. With a limit of 100, a
		/// batch of 37 rows gives false, while batches of 0 or 100 leave it true.
		/// </summary>
		private bool checkExpiredFatalErrors()
		{
			bool should_repeat = true;

			foreach (var script_id in Scripts.Inst.GetScriptIds())
			{
				var s = Scripts.Inst.GetParams(script_id);
				if (s != null)
				{
					var day = s.GetParamInt("_remove_older_than");
					MySqlCommand proccessCommand = _dbConnection.CreateCommand();
					// Placeholders: {0} is the table, {1} the time column used for both the age
					// test and the ordering, {2} the day count written as text, {3} the row limit,
					// and {4} the file-name column matched against the @scriptId parameter.
					proccessCommand.CommandText = String.Format("SELECT * FROM {0} WHERE {4} = @scriptId AND TIMESTAMPDIFF(DAY, {1}, NOW()) > {2} ORDER BY {1} LIMIT {3}", "jsDebug", TIME_FIELD, day, LIMIT_FOR_EXPIRED_DEBUG_RAWS, FILE_NAME_FIELD);
					proccessCommand.Parameters.AddWithValue("@scriptId", script_id);

					List<Tuple<string, string, string, string, string>> lst = new List<Tuple<string, string, string, string, string>>();

					try
					{
						List<string> id_lst = new List<string>();
						int count = 0;
						using (var dataReader = proccessCommand.ExecuteReader())
						{
							while (dataReader.Read())
							{
								count++;
								lst.Add(new Tuple<string, string, string, string, string>(dataReader[ID_FIELD].ToString(),
																						  dataReader[TIME_FIELD].ToString(),
																						  dataReader[FILE_NAME_FIELD].ToString(),
																						  dataReader[LINE_FIELD].ToString(),
																						  dataReader[MESSAGE_FIELD].ToString()));
								id_lst.Add(dataReader[ID_FIELD].ToString());
							}
						}
						// Reuses the same command object, so only the ids read in this batch are
						// deleted; the @scriptId parameter stays attached but the DELETE text does
						// not reference it.
						if (id_lst.Count > 0)
						{
							string unique_ids = buildWhereClause("id", id_lst);
							proccessCommand.CommandText = String.Format("DELETE FROM {0} {1}", "jsDebug", unique_ids);
							proccessCommand.ExecuteNonQuery();
						}
					}
					catch (Exception e)
					{
						Program.Log.InfoFormat("Failed to check expired debug data. Ex: {0}", e.ToString());
					}
					// Logs every collected row, including rows read before an exception in the
					// block above.
					lst.ForEach(item => Program.Log.InfoFormat("Expired raw from {0} was removed. Data: {1}|{2}|{3}|{4}|{5}", FATAL_ERROR_TABLE, item.Item1, item.Item2, item.Item3, item.Item4, item.Item5));
					if (lst.Count > 0)
					{
						var str = String.Format("{0} raws from {1} related to script {2} were removed", lst.Count, FATAL_ERROR_TABLE, script_id);
						Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, MSG_INFO);
						msg.SetParam(PARAM0, str);
						_eventSender.SendEvent(msg);
					}
					if (lst.Count != 0 && lst.Count != LIMIT_FOR_EXPIRED_DEBUG_RAWS)
					{
						should_repeat = false;
					}
				}//if
			}
			return should_repeat;
		}

		/// <summary>
		/// Builds "WHERE field in ('a','b')" with each id escaped and quoted; the HashSet drops
		/// duplicates, so ["7","7","9"] yields only '7' and '9'. A "*" anywhere in the list returns
		/// an empty string, and the caller's statement then has no filter and covers every row. An
		/// empty list is not handled here; both callers check for at least one id first.
		/// </summary>
		private string buildWhereClause(string fieldName, List<string> ids)
		{
			if (!ids.Contains("*"))
			{
				HashSet<string> uniqueScriptIds = new HashSet<string>();
				ids.ForEach(id => uniqueScriptIds.Add("'" + MySqlHelper.EscapeString(id) + "'"));
				return string.Format("WHERE {0} in ({1})", fieldName, String.Join(",", uniqueScriptIds.ToArray()));
			}
			return String.Empty;
		}

		#endregion ExpiredFatalErrors

		#region Commands

		/// <summary>
		/// Sends the close notification, waits 600 ms, then closes the channel. Any exception,
		/// including one from the notification, is logged and not rethrown, so callers carry on
		/// with their own shutdown.
		/// </summary>
		private void safeCloseComChannel()
		{
			try
			{
				ControllerCloseConnectionNotification();
				Thread.Sleep(600);
				_comChannel.Close();
				Program.Log.Info("Controller disconnected (TCP).");
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Exception was thrown during safeCloseComChannel. Exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Sends CloseConnectionPacket with up to three attempts and treats a first response byte
		/// of 1 as an acknowledgement. It only logs a failure, so the channel is closed whatever
		/// the controller answers.
		/// </summary>
		private void ControllerCloseConnectionNotification()
		{
			Packet command = new CloseConnectionPacket(1);
			Packet response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
			if (response == null)
			{
				Program.Log.Error("Failed to handle controller close connection notification. No response");
				return;
			}
			if (response.Command.Length == 0 || response.Command[0] != 1)
			{
				Program.Log.Error("Failed to handle controller close connection notification. Bad response was received.");
			}
		}

		#endregion Commands

		#region commandRows

		/// <summary>
		/// Returns early on an unchanged value, so SendStateToIntellect runs only for real changes.
		/// </summary>
		private void updateMelsaNiaState(MelsaNiaState newState)
		{
			if(_state==newState)
			{
				return;
			}
			_state = newState;
			SendStateToIntellect();
		}
		/// <summary>
		/// Reads device description rows from devInfoConfig and renames each one to its object
		/// parameter key through paramsMap. Compile dates are normalised, the MAC address is
		/// upper-cased, and lastUpdateUniqueId also adds _devLastUpdateDate from the row's
		/// lastUpdate column. Returns true when the read succeeds, whether or not anything changed,
		/// and false when an exception is caught. A repeated paramName row makes Dictionary.Add
		/// throw, which also ends in false.
		/// </summary>
		private bool readDescriptionFromController()
		{
			var paramsMap = new Dictionary<string, string>()
			{
				{"devName", "_devName"},
				{"devSN", "_devSN"},
				{"devFwVersion", "_devFwVersion"},
				{"devFwCompDate", "_devFwCompDate"},
				{"devAppVersion", "_devAppVersion"},
				{"devAppCompDate", "_devAppComDate"},
				{"devGateway", "_ip_gate"},
				{"devMask", "_ip_mask"},
				{"lastUpdateUniqueId", "_devLastUpdateId"},
				{"devMACeth0", "_mac"}
			};
			try
			{
				using (MySqlCommand command = _dbConnection.CreateCommand())
				{
					// The IN list is built from the map keys, giving 'devName','devSN',… up to
					// 'devMACeth0'.
					command.CommandText = string.Format($"select paramName, paramValue, lastUpdate from devInfoConfig where paramName IN ('{string.Join("','", paramsMap.Keys.Select(k => k).ToList())}')");
					using (var reader = command.ExecuteReader())
					{
						var d = new Dictionary<string, object>();
						while (reader.Read())
						{
							var realNameParam = reader["paramName"].ToString();
							var paramValue = reader["paramValue"].ToString();
							if (realNameParam == "devFwCompDate" || realNameParam == "devAppCompDate")
							{
								d.Add(paramsMap[realNameParam], convertCompilationDate(paramValue));
							}
							else if (realNameParam == "devMACeth0")
							{
								d.Add(paramsMap[realNameParam], paramValue.ToUpper());
							}
							else
							{
								d.Add(paramsMap[realNameParam], paramValue);
								if (realNameParam == "lastUpdateUniqueId")
								{
									DateTime lastUpdate = (System.DateTime)reader["lastUpdate"];
									d.Add("_devLastUpdateDate", lastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
								}
							}
						}
						// The first character of the firmware version replaces the device name
						// read from the table; for example "2.x" gives "Cyrovex EWE4". An empty
						// version string makes Substring throw, which is caught below.
						if (d.TryGetValue("_devFwVersion", out var result))
						{
							var version = result.ToString().Substring(0, 1);
							if (version == "1")
							{
								d["_devName"] = "MelsaNia";
							}
							else if (version == "2")
							{
								d["_devName"] = "Cyrovex EWE4";

							}
							else
							{
								d["_devName"] = "UNKNOWN";
							}
						}
						// The first parameter that differs from the current object parameters
						// triggers a single UpdateParams call with the whole dictionary, and the
						// method then returns.
						foreach (var pair in d)
						{
							if (_dataHolder.Params.Value.GetParam(pair.Key) != pair.Value.ToString())
							{
								UpdateParams(d);
								return true;
							}
						}
						Program.Log.Debug("No need to update description of controller.");
						return true;
					}
				}

			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to read description. Exception was thrown. {0}", ex.Message);
			}
			return false;
		}

		private string convertCompilationDate(string val)
		{
			const string DATE_FORMAT_FROM_CONTROLLER = "MMM d yyyy HH:mm:ss";
			// Collapsing a doubled space lets a space-padded one-digit day match the "d"
			// specifier; en-US culture is needed for the English month abbreviation.
			if (DateTime.TryParseExact(val.Replace("  ", " "), DATE_FORMAT_FROM_CONTROLLER, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out DateTime dt))
			{

				return dt.ToString("yyyy-MM-dd HH:mm:ss");
			}
			Program.Log.WarnFormat("Failed to convert compilation date. Val: {0}", val);
			// On a parse failure the raw text is kept as the parameter value.
			return val;
		}

		/// <summary>
		/// Expects exactly four response bytes. Byte 3 equal to 1 sets the Dec flag, and that
		/// happens before the output check, so it is refreshed even when there are no outputs.
		/// Bytes 1 and 2 form a big-endian 16-bit mask in which output N reads bit N-1. For
		/// example, bytes 0x01,0x04 give 0x0104, so outputs 3 and 9 are on.
		/// </summary>
		private bool updateOutputsStates()
		{
			var cmd = new ReadOutputsStatus(1);

			Packet response = executeCommand(cmd, 3, _dataHolder.IsAllLogLevel);
			if (response == null || response.Command.Length != 4)
			{
				Program.Log.Error("Failed to update state of outputs");
				return false;
			}
			updateDecState(response.Command[3] == 0x01);
			var outs = findAllOutputs();

			if (outs.Count() == 0)
			{
				return true;
			}

			int outStates = (response.Command[1] << 8) + response.Command[2];
			foreach (var outChild in outs)
			{
				if(outChild.Number==null)
				{
					continue;
				}
				bool state = (outStates >> (outChild.Number.Value - 1) & 0x1) == 0x01;
				((Output)outChild).UpdateState(state);
			}
			return true;
		}

		/// <summary>
		/// Bytes 0 to 2 form a 24-bit mask with byte 0 most significant, and input N reads bit N-1.
		/// A clear bit gives state true, so a mask of 0x000001 marks input 1 false and every other
		/// input true.
		/// </summary>
		private bool updateInputsStates()
		{
			GetInputStatesPacket getInputStates = new GetInputStatesPacket(1);
			Packet response = executeCommand(getInputStates, 3, _dataHolder.IsAllLogLevel);
			if (response == null)
			{
				Program.Log.Error("Failed to update states of inputs.");
				return false;
			}

			int allInputsState = response.Command[2] + (response.Command[1] << 8) + (response.Command[0] << 16);

			foreach (var inChild in findAllInputs())
			{				
				bool state = (allInputsState & (1 << (inChild.Number - 1))) == 0;
				((Input)inChild).UpdateState(state);

				var blocked = ((Input)inChild).Blocked;
				// Inputs 21 to 24 in modes 107 to 112 also drive the Bat, Ac, Tmp and Dr flags of
				// the aggregate state. A null Blocked value counts as not blocked here.
				if (inChild.Number >= 21 && inChild.Number <= 24)
				{
					if (!(blocked == true )) //Проверяем, что питание не заблокировано
					{
						int mode = inChild.Parameters.GetParamAsInt32(PARAM_MODE);
						bool isDirectPowerController = (mode >= 107 && mode <= 112);
						if (isDirectPowerController)
						{
							var tmpState = _state;
							switch (inChild.Number)
							{
								case 21: tmpState.Bat = state; break;
								case 22: tmpState.Ac = state; break;
								case 23: tmpState.Tmp = state; break;
								case 24: tmpState.Dr = state; break;
							}
							updateMelsaNiaState(tmpState);
						}
					}
				}

				
				// Looks up konfWej in sensorsNas for the row whose id equals the input number; a
				// value of 0 marks the input as blocked. A failed lookup is logged and the loop
				// moves on to the next input.
				if (inChild.Parameters.GetParamAsInt32(PARAM_BLOCKED) == 1 && ((Input)inChild).NeedToUpdateBlocked)
				{
					MySqlCommand command = _dbConnection.CreateCommand();
					command.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "konfWej", "sensorsNas", "id", ((Input)inChild).Number);
					try
					{
						using (var dataReader = command.ExecuteReader())
						{
							dataReader.Read();
							((Input)inChild).UpdateBlocked(int.Parse(dataReader[0].ToString()) == 0);
						}
					}
					catch (Exception ex)
					{
						Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", command.CommandText, ex.Message);
					}
				}
				// Re-applies the holder's current state and updating flag once per input.
				_dataHolder.UpdateState(_dataHolder.State, _dataHolder.Updating);
			}
			// Runs after the mask loop, so inputs with bad configuration end as UNKNOWN even if
			// the loop above gave them a state.
			foreach (var inChild in findInputsWithBadConfig())
			{
				inChild.UpdateState(LinkState.UNKNOWN);
			}
			return true;
		}

		private void updateDecState(bool newDecState)
		{
			var tmp = _state;
			tmp.Dec = newDecState;
			updateMelsaNiaState(tmp);
		}

		/// <summary>
		/// First reads the aktywny column from kdReaders for readers whose active state is UNKNOWN
		/// and casts it to ActiveState. Then it decodes the reader status packet. A null response
		/// returns false, while a response shorter than 92 bytes is only logged and returns true.
		/// </summary>
		private bool updateReadersStates()
		{
			foreach (Reader readerChild in findAllReaders())
			{
				if (readerChild.Active == ActiveState.UNKNOWN)
				{
					MySqlCommand command = _dbConnection.CreateCommand();
					command.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "aktywny", "kdReaders", "numRdr", readerChild.Number);
					try
					{
						using (var dataReader = command.ExecuteReader())
						{
							dataReader.Read();
							readerChild.UpdateState((ActiveState)int.Parse(dataReader[0].ToString()));
						}
					}
					catch (Exception ex)
					{
						Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", command.CommandText, ex.ToString());
					}
				}
			}

			var cmd = new GetReaderStatesPacket(1);

			Packet response = executeCommand(cmd, 3, _dataHolder.IsAllLogLevel);
			if (response == null)
			{
				Program.Log.Error("Failed to update states of readers.");
				return false;
			}

			if (response.Command.Length < 92 )
			{
				Program.Log.Error("Failed to update readers state. Wrong answer length. Maybe problem with firmware version");
				return true;
			}
			List<ReaderState> states;

			foreach (var readerChild in findAllReaders())
			{		
				states = new List<ReaderState>();
				// Reader N uses byte 2N-2 for flags and byte 2N-1 for button flags; reader 3, for
				// example, reads bytes 4 and 5.
				byte readerFlags = response.Command[(readerChild.Number.Value - 1) * 2];
				byte readerFlagsButton = response.Command[(readerChild.Number.Value * 2) - 1];

				// The list always starts with either CONNECTION_LOST or OK, and the remaining bits
				// add extra states.
				states.Add(readerFlags.GetBit(7) ? ReaderState.CONNECTION_LOST : ReaderState.OK);
				if (readerFlags.GetBit(6))
				{
					states.Add(ReaderState.SLUICE_LOCKED);
				}
				if (readerFlags.GetBit(5))
				{
					states.Add(ReaderState.DOOR_LOCKED);
				}
				if (readerFlags.GetBit(3))
				{
					states.Add(ReaderState.ALARM);
				}
				if (readerFlags.GetBit(1))
				{
					states.Add(ReaderState.DOOR_OPEN);
				}
				if (readerFlags.GetBit(0))
				{
					states.Add(ReaderState.EXIT_BUTTON);
				}
				// When the relay bit and the hold bit are both set, they are reported as
				// UNLOCKED_TO_LONG instead of RELAY_UNLOCK plus DOOR_HOLD.
				if (readerFlags.GetBit(2) && readerFlagsButton.GetBit(3))
				{
					states.Add(ReaderState.UNLOCKED_TO_LONG);
				}
				else
				{
					if (readerFlags.GetBit(2))
					{
						states.Add(ReaderState.RELAY_UNLOCK);
					}
					if (readerFlagsButton.GetBit(3))
					{
						states.Add(ReaderState.DOOR_HOLD);
					}
				}
				if (readerFlagsButton.GetBit(5))
				{
					states.Add(ReaderState.EMERGENCY_BUTTON);
				}
				if (readerFlagsButton.GetBit(4))
				{
					states.Add(ReaderState.READER_TAMPER);
				}
				if (readerFlagsButton.GetBit(2))
				{
					states.Add(ReaderState.DOOR_CRACKED);
				}

				if (readerFlagsButton.GetBit(6))
				{
					states.Add(ReaderState.ZONE_ARMED);
				}

				if (readerFlagsButton.GetBit(7))
				{
					states.Add(ReaderState.DURESS);
				}

				((Reader)readerChild).UpdateReaderState(states);
			}
			foreach (var readerChild in findReadersWithBadConfig())
			{
				readerChild.UpdateState(LinkState.UNKNOWN);
			}
			foreach (var iox in findAllIoxWindas())
			{
				if (iox.Number == null)
				{
					continue;
				}
				// Extender N reads byte 35+N, so extender 2 reads byte 37. Only the exact value
				// 128 means LINK_SET; any other value gives LINK_LOST.
				bool iox_state = response.Command[35 + iox.Number.Value] == 128;
				iox.UpdateState(iox_state ? LinkState.LINK_SET : LinkState.LINK_LOST);
			}
			foreach (var item in findAllVirtualReaders())
			{
				var number = item.Number;
				if(number != null)
				{
					states = new List<ReaderState>();
					// Index is 40 plus the offset from MIN_VIRTUAL_READER_NUMBER, so the
					// lowest-numbered virtual reader reads byte 40. Bit 0 gives RELAY_UNLOCK and
					// bit 1 gives DOOR_LOCKED.
					var data = response.Command[40 + number.Value - MIN_VIRTUAL_READER_NUMBER];
					if (data.GetBit(0))
					{
						states.Add(ReaderState.RELAY_UNLOCK);
					}
					if (data.GetBit(1))
					{
						states.Add(ReaderState.DOOR_LOCKED);
					}
					((VirtualReader)item).UpdateState(states);
				}
				else
				{
					((VirtualReader)item).UpdateState(LinkState.UNKNOWN);
				}				
			}
			return true;
		}

		/// <summary>
		/// Walks a variable-length reply. Byte 2 holds the zone count, and zone records start at
		/// byte 3. Each record has a 4-byte zone number, a state byte, an input count, then for
		/// each input a 4-byte address and a status byte, with idx advancing past every field. All
		/// zones are handed to ZoneStorage in one event.
		/// </summary>
		private bool updateZonesStates()
		{
			GetIASStatusPacket getIASState = new GetIASStatusPacket(1, 0);
			Packet response = executeCommand(getIASState, 3, _dataHolder.IsAllLogLevel);
			if (response == null)
			{
				Program.Log.Error("Failed to update zones of inputs.");
				return false;
			}
			int zzz_count = response.Command[2];
			int idx = 3;
			Dictionary<UInt32, Tuple<byte,bool,bool>> alarms = new Dictionary<uint, Tuple<byte,bool,bool>>();
			for (int i = 0; i < zzz_count; i++)
			{
				UInt32 zoneNumber = ByteUtils.ConvertArrayToUInt32LH(response.Command, idx, sizeof(Int32));
				idx += sizeof(Int32);
				byte zone_state = response.Command[idx++];
				int input_count = response.Command[idx++];
				bool hasActiveIASSensor = false;
				bool isInDuress = false;
				
				for (int y = 0; y < input_count; y++)
				{
					UInt32 inAddr = ByteUtils.ConvertArrayToUInt32LH(response.Command, idx, sizeof(Int32));
					// Keeps only the low four decimal digits of the address, so 1000012 becomes
					// 12, which is then matched against local input addresses.
					inAddr %= 10000u;
					idx += sizeof(Int32);
					byte bb = response.Command[idx++];
					bool r = (zone_state & 0x1) > 0;

					// Bit 7 of the status byte marks an active sensor. A low-7-bit value of 0x02
					// with bit 7 clear marks duress for the whole zone.
					if ((bb & 0x80) > 0 )
					{
						hasActiveIASSensor = true;
					}
					if ((bb & 0x7F) == 0x02 && (bb & 0x80) == 0)
					{
						isInDuress = true;
					}

					var input = findObjectByAddress<Input>((int)inAddr);
					if (input != null)
					{
						input.UpdateIASState(bb, r);
					}
				}
				// If the same zone number appears twice, the later record replaces the earlier
				// one.
				alarms[zoneNumber] = Tuple.Create(zone_state,hasActiveIASSensor,isInDuress);
			}

			ZoneStorage.Instance.OnNewEvent(new NewZoneStateReceivedEvent(_dataHolder.Params.Value.SourceId, alarms));
			return true;
		}

		/// <summary>
		/// Skips the exchange and returns true when the controller's group parameter has no
		/// settings. Otherwise the reply holds a count in byte 0 followed by 5-byte records
		/// starting at byte 1: a 4-byte controller number and then a state byte. Record i=1, for
		/// example, uses bytes 6–9 for the number and byte 10 for the state.
		/// </summary>
		private bool updateEvriDorsStates()
		{
			var group_parameters = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam(PARAM_KONE_GROUP));
			if (group_parameters == null)
			{
				return true;
			}

			GetEvriDorsStatesPacket cmd = new GetEvriDorsStatesPacket(1);

			Packet response = executeCommand(cmd, 3, _dataHolder.IsAllLogLevel);
			if (response == null)
			{
				Program.Log.Error("Failed to get KONE state.");
				return false;
			}

			int responseParams = response.Command[0];
			for (int i = 0; i < responseParams; i++)
			{
				var controllerNumber = ByteUtils.ConvertArrayToUInt32LH(response.Command, (i * 5) + 1, 4);
				// Records whose controller number matches no group controller are ignored.
				var c = group_parameters["MELSANIA_KONE_GROUP_CONTROLLER"].Find(cc => getControllerNumber(cc.SourceId) == controllerNumber);
				if (c == null)
				{
					continue;
				}
				var sourceId = group_parameters["MELSANIA_KONE_GROUP"][0].SourceId;
				var kone = Storage.Inst.GetEvriDor(sourceId, c.SourceId);
				byte currentState = response.Command[(i * 5) + 5];
				// Only changed state bytes reach StatesManager. Bit 0 selects LINK_LOST or
				// LINK_SET, and bit 1 adds NO_HEARTBEAT.
				if (kone.State == currentState)
				{
					continue;
				}
				kone.State = currentState;

				List<string> states = new List<string> { (currentState.GetBit(0)) ? "LINK_LOST" : "LINK_SET" };
				if (currentState.GetBit(1))
				{
					states.Add("NO_HEARTBEAT");
				}
				StatesManager.Inst.UpdateState(c.SourceType, c.SourceId, states.ToArray());


			}
			return true;
		}

		#endregion commandRows

		#region ReadOptions

		/// <summary>
		/// Returns true at once for an empty list. Otherwise it selects up to 50 fatal-error rows
		/// by id for the given script file names, where "*" means all rows, and sends each row as a
		/// FATAL_ERRORS_ROW message. When the script is known and not in debug mode, the action
		/// becomes SCIPT_FATAL_ERROR with formatted text. It then deletes exactly the ids it sent
		/// and returns false if any step throws.
		/// </summary>
		private bool readFatalErrors(List<string> scriptIds)
		{
			if (scriptIds.Count == 0)
			{
				return true;
			}
			string whereFileName = buildWhereClause("fileName", scriptIds);
			MySqlCommand command = _dbConnection.CreateCommand();
			command.CommandText = String.Format("SELECT {0},{1},{2},{3},{4} FROM {5} {6} ORDER BY {7} LIMIT 50", ID_FIELD, TIME_FIELD, FILE_NAME_FIELD, LINE_FIELD, MESSAGE_FIELD, FATAL_ERROR_TABLE, whereFileName, ID_FIELD);
			try
			{
				List<string> lst = new List<string>();
				using (var dataReader = command.ExecuteReader())
				{
					while (dataReader.Read())
					{
						lst.Add(dataReader[ID_FIELD].ToString());
						var message = dataReader[MESSAGE_FIELD].ToString();
						var file = dataReader[FILE_NAME_FIELD].ToString();
						var line = dataReader[LINE_FIELD].ToString();

						Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "FATAL_ERRORS_ROW");
						msg.SetParam(PARAM_MESSAGE, message);
						msg.SetParam(PARAM_FILENAME_SCRIPT_ID, file);
						msg.SetParam(PARAM_LINE, line);
						msg.SetParam(PARAM_DATETIME, dataReader.GetDateTime(TIME_FIELD).ToString("yyyy-MM-dd HH:mm:ss.fff"));
						var script = Scripts.Inst.GetParams(file);

						if (script != null && !script.GetParamBool("_debug_mode"))
						{
							msg.Action = "SCIPT_FATAL_ERROR";
							msg.SetParam(PARAM0, string.Format(Properties.Resources.ScriptFatalErrorParam0Format, script.GetParam(PARAM_NAME), file, line, message));
						}
						_eventSender.SendEvent(msg);
					}
				}
				if (lst.Count > 0)
				{
					command = _dbConnection.CreateCommand();

					command.CommandText = String.Format("DELETE FROM {0} {1}", FATAL_ERROR_TABLE, buildWhereClause(ID_FIELD, lst));
					command.ExecuteNonQuery();
				}
				return true;
			}
			catch (Exception ex)
			{
				Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", command.CommandText, ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Makes up to numberOfAttempts write-and-read rounds and advances the shared
		/// _dataHolder._seq counter through the ref argument. The fourth argument is true only on
		/// the first round. A null reply or an exception moves on to the next round. After the last
		/// failure it logs and returns null, and it also returns null when the attempt count is
		/// zero or less.
		/// </summary>
		private Packet executeCommand(Packet command, int numberOfAttempts, bool isAllLogLevel)
		{
			for (int i = 1; i <= numberOfAttempts; i++)
			{
				try
				{
					CommandExecuter.WritePacket(_comChannel, command, ref _dataHolder._seq, i == 1, isAllLogLevel);
					var responsePacket = readResponse(command);
					if (responsePacket == null)
					{
						Program.Log.WarnFormat("Unsuccessful attempt to execute command. Number of attempt: {0}", i);
						continue;
					}
					if (isAllLogLevel)
					{
						Program.Log.DebugFormat("Successful attempt. attempt: {0} command: {1}", i, command.ToString());
					}
					return responsePacket;
				}
				catch (Exception ex)
				{
					Program.Log.ErrorFormat("Unsuccessful attempt to execute command. Number of attempt: {0} Exception: {1}", i, ex.Message);
					continue;
				}

			}
			Program.Log.ErrorFormat("Failed to execute command. Command: {0}", command);
			return null;
		}

		// closes COM port, DB connection and changes object's state to LINK_LOST
		// closeSSHTunel default value is TRUE
		private void safeCloseAllConnectionsAndGenerateLinkLost(bool closeSSHTunel = true, String addInfo = null)
		{
			// Closes the packet channel first, while the close notification can still be sent,
			// then the database and optionally the SSH tunnel, and reports LINK_LOST with addInfo
			// last.
			safeCloseComChannel();
			if (_dbConnection != null)
				_dbConnection.Close();
			if (closeSSHTunel)
				safeCloseSSHTunnel();
			_dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, addInfo);
		}

		/// <summary>
		/// Reads up to READ_EVENT_COUNT kdLogs rows in ascending id order. Each row may expand into
		/// several messages, and suppressed ones are dropped. All rows up to the last id read are
		/// deleted before any message is dispatched. Returns false on an exception.
		/// </summary>
		private bool readEvents()
		{
			int? idForEventList = null;
			List<Msg> events = new List<Msg>();
			try
			{
				{
					int count = 0;
					using (MySqlCommand command = _dbConnection.CreateCommand())
					{
						command.CommandText = string.Format("SELECT * FROM {0} ORDER BY id ASC LIMIT {1}", "kdLogs", READ_EVENT_COUNT);
						using (var dataReader = command.ExecuteReader())
						{
							while (dataReader.Read())
							{
								idForEventList = System.Convert.ToInt32(dataReader["id"].ToString());
								var evt = parseEvent(dataReader);
								foreach(var e in evt)
								{
									if(!suppressEvent(e))
									{
										events.Add(e);
									}
								}
								
								count++;
							}
						}
					}
					// A full batch means more rows may be waiting; with a limit of 20, for
					// example, reading 20 rows sets the flag.
					_hasEventsToRead = (count == READ_EVENT_COUNT);
				}
				// No rows were read, so there is nothing to delete or send.
				if (!idForEventList.HasValue)
				{
					return true;
				}
				using (MySqlCommand deleteCommand = _dbConnection.CreateCommand())
				{
					deleteCommand.CommandText = string.Format("DELETE FROM {0} where id<={1}", "kdLogs", idForEventList.Value);
					DbUtils.ExecuteNonQueryAndLog(deleteCommand);
				}
				events.ForEach(
					ne =>
					{
						_dataHolder.SendEvent(ne);
						//Проверка на не пропуск людей
						if (ne.Action == "16" &&
							ne.GetParamAsInt32(NOT_ABSENT_PERSON_PARAM) != 1 &&
							!_dataHolder.Updating)
						{
							runAbsentPersonLogic(ne);
						}
					}
				);
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to read events. Exception was thrown. {0}", ex.ToString());
				return false;
			}
			return true;
		}

		/// <summary>
		/// Does nothing when any child reader is flagged PARAM_IS_TNA_READER. Otherwise it calls
		/// delayDissconnection and then deletes every row of INTEGRATION_TABLE, logging and
		/// swallowing errors.
		/// </summary>
		private void clearIntegrationTable()
		{
			if (_children.Where(r => r is Reader && r.Parameters.GetParamAsBool(PARAM_IS_TNA_READER)).FirstOrDefault() != null)
			{
				return;
			}
			delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, true);
			try
			{
				using (MySqlCommand deleteCommand = _dbConnection.CreateCommand())
				{
					deleteCommand.CommandText = string.Format("DELETE FROM {0}", INTEGRATION_TABLE);
					int delCount = DbUtils.ExecuteNonQueryAndLog(deleteCommand);
					// The count is logged only when more than one row was deleted.
					if (delCount > 1)
					{
						Program.Log.InfoFormat("Deleted from integration table: {0}", delCount);
					}
				}
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to clear integration table. Exception was thrown. {0}", ex.Message);
			}

		}


		#endregion ReadOptions
	}
}
