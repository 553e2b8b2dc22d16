/*
 * Polls an access-control controller through its command channel and its MySQL database, and turns
 * the replies into state updates on child objects (outputs, inputs, readers, virtual readers,
 * zones, group controllers) and into events for the platform. Every controller query goes through
 * executeCommand, which writes a packet and retries, returning null when all attempts fail; each
 * update method then logs and returns false. Database steps read rows in batches, forward them as
 * Msg events and delete the ids they read, so the next call starts after them. The aggregate
 * _state changes only through updateMelsaNiaState, which notifies the platform only on a real
 * change.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using DRAREREX.Contracts.Intellect;
	using DRAREREX.Misc;
	using MySql.Data.MySqlClient;
	using Newtonsoft.Json;
	using MelsaNia.MelsaNiaRun.Channel;
	using MelsaNia.MelsaNiaRun.Objects.IAS;
	using MelsaNia.MelsaNiaRun.Objects.KONE;
	using MelsaNia.MelsaNiaRun.Objects.Version44.Packets;
	using MelsaNia.MelsaNiaRun.Packets;
	using MelsaNia.MelsaNiaRun.Properties;
	using MelsaNia.MelsaNiaRun.UsersStorage;
	using JaldeRen;

	public partial class MelsaNiaController : IVersionSpecific
	{
		#region Private Methods

		/// <summary>
		/// For every script id, removes one batch of old debug rows for that script, logs each
		/// removed row and sends one INFO event with the count. The returned flag turns false when
		/// a script's batch removed some rows but not exactly 50.
		/// </summary>
		private bool checkExpiredFatalErrors()
		{
			bool result = true;
			foreach (string scriptId in Scripts.Inst.GetScriptIds())
			{
				Script script = Scripts.Inst.GetParams(scriptId);
				if (script != null)
				{
					// Compared in whole days with TIMESTAMPDIFF: with 30, a row written 31 days
					// ago is selected and one written exactly 30 days ago is not.
					int removeOlderThan = script.GetParamInt("_remove_older_than");
					// The same command object is reused for the DELETE below, so the @scriptId
					// parameter stays attached while the DELETE text does not use it.
					MySqlCommand mySqlCommand = _dbConnection.CreateCommand();
					mySqlCommand.CommandText = string.Format("SELECT * FROM {0} WHERE {4} = @scriptId AND TIMESTAMPDIFF(DAY, {1}, NOW()) > {2} ORDER BY {1} LIMIT {3}", "jsDebug", "time", removeOlderThan, LIMIT_FOR_EXPIRED_DEBUG_RAWS, "fileName");
					mySqlCommand.Parameters.AddWithValue("@scriptId", scriptId);
					List<Tuple<string, string, string, string, string>> list = new List<Tuple<string, string, string, string, string>>();
					try
					{
						// ids mirrors the ids in list, so the DELETE targets only the rows that
						// were read and are logged below.
						List<string> ids = new List<string>();
						using (MySqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader())
						{
							while (mySqlDataReader.Read())
							{
								list.Add(new Tuple<string, string, string, string, string>(mySqlDataReader["id"].ToString(), mySqlDataReader["time"].ToString(), mySqlDataReader["fileName"].ToString(), mySqlDataReader["line"].ToString(), mySqlDataReader["message"].ToString()));
								ids.Add(mySqlDataReader["id"].ToString());
							}
						}
						// With no old rows the DELETE is skipped, because buildWhereClause is only
						// given non-empty lists.
						if (ids.Count > 0)
						{
							string whereClause = buildWhereClause("id", ids);
							mySqlCommand.CommandText = string.Format("DELETE FROM {0} {1}", "jsDebug", whereClause);
							mySqlCommand.ExecuteNonQuery();
						}
					}
					catch (Exception ex)
					{
						// A failure in the read or the delete is only logged; the method goes on
						// with the logging steps and the next script.
						Program.Log.InfoFormat("Failed to check expired debug data. Ex: {0}", ex.ToString());
					}
					list.ForEach(delegate (Tuple<string, string, string, string, string> item)
					{
						Program.Log.InfoFormat("Expired raw from {0} was removed. Data: {1}|{2}|{3}|{4}|{5}", "jsFatalErrors", item.Item1, item.Item2, item.Item3, item.Item4, item.Item5);
					});
					if (list.Count > 0)
					{
						string param = string.Format("{0} raws from {1} related to script {2} were removed", list.Count, "jsFatalErrors", scriptId);
						Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
						msg.SetParam("param0", param);
						_eventSender.SendEvent(msg);
					}
					if (list.Count != 0 && list.Count != 50)
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Builds "WHERE field in ('a','b')" with each id escaped by MySqlHelper.EscapeString and
		/// quoted; the HashSet collapses duplicates, so ids 3, 3, 4 give WHERE id in ('3','4'). A
		/// "*" anywhere in the list returns an empty string, so the caller's statement then has no
		/// filter and covers the whole table.
		/// </summary>
		private string buildWhereClause(string fieldName, List<string> ids)
		{
			if (!ids.Contains("*"))
			{
				HashSet<string> uniqueScriptIds = new HashSet<string>();
				ids.ForEach(delegate (string id)
				{
					uniqueScriptIds.Add("'" + MySqlHelper.EscapeString(id) + "'");
				});
				return string.Format("WHERE {0} in ({1})", fieldName, string.Join(",", uniqueScriptIds.ToArray()));
			}
			return string.Empty;
		}

		/// <summary>
		/// Sends the close-connection notice first, pauses 600 ms, then closes the channel. Any
		/// exception is logged and swallowed, so the caller's remaining cleanup still runs.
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
		/// Sends CloseConnectionPacket with up to three attempts. The reply is accepted when the
		/// first byte of its command payload is 1; a missing or different reply is only logged.
		/// </summary>
		private void ControllerCloseConnectionNotification()
		{
			Packet command = new CloseConnectionPacket(1);
			Packet packet = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
			if (packet == null)
			{
				Program.Log.Error("Failed to handle controller close connection notification. No response");
			}
			else if (packet.Command.Length == 0 || packet.Command[0] != 1)
			{
				Program.Log.Error("Failed to handle controller close connection notification. Bad response was received.");
			}
		}

		/// <summary>
		/// Only a changed value reaches SendStateToIntellect, so repeated polls with identical
		/// state send nothing.
		/// </summary>
		private void updateMelsaNiaState(MelsaNiaState newState)
		{
			if (_state != newState)
			{
				_state = newState;
				SendStateToIntellect();
			}
		}

		/// <summary>
		/// Maps devInfoConfig parameter names to controller parameter keys, reads them in one query
		/// and normalises some values. UpdateParams is called with the whole set only when at least
		/// one value differs from the stored one. Returns false only when an exception was thrown.
		/// </summary>
		private bool readDescriptionFromController()
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>
			{
				{
					"devName",
					"_devName"
				},
				{
					"devSN",
					"_devSN"
				},
				{
					"devFwVersion",
					"_devFwVersion"
				},
				{
					"devFwCompDate",
					"_devFwCompDate"
				},
				{
					"devAppVersion",
					"_devAppVersion"
				},
				{
					"devAppCompDate",
					"_devAppComDate"
				},
				{
					"devGateway",
					"_ip_gate"
				},
				{
					"devMask",
					"_ip_mask"
				},
				{
					"lastUpdateUniqueId",
					"_devLastUpdateId"
				},
				{
					"devMACeth0",
					"_mac"
				}
			};
			try
			{
				using (MySqlCommand mySqlCommand = _dbConnection.CreateCommand())
				{
					// The IN list is built from the mapping's keys, so only the ten known
					// parameter names are requested.
					mySqlCommand.CommandText = string.Format("select paramName, paramValue, lastUpdate from {0} where paramName IN ('{1}')", "devInfoConfig", string.Join("','", (from k in dictionary
					select k.Key).ToList()));
					using (MySqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader())
					{
						Dictionary<string, object> description = new Dictionary<string, object>();
						while (mySqlDataReader.Read())
						{
							string paramName = mySqlDataReader["paramName"].ToString();
							string paramValue = mySqlDataReader["paramValue"].ToString();
							// Compile dates go through convertCompilationDate and the MAC is
							// upper-cased before the comparison with stored values below.
							if (paramName == "devFwCompDate" || paramName == "devAppCompDate")
							{
								description.Add(dictionary[paramName], convertCompilationDate(paramValue));
							}
							else if (paramName == "devMACeth0")
							{
								description.Add(dictionary[paramName], paramValue.ToUpper());
							}
							else
							{
								description.Add(dictionary[paramName], paramValue);
								if (paramName == "lastUpdateUniqueId")
								{
									// The lastUpdateUniqueId row also supplies its lastUpdate
									// column as _devLastUpdateDate; a column that is not a
									// DateTime makes the cast throw, which ends in the catch and
									// returns false.
									DateTime dateTime = (DateTime)mySqlDataReader["lastUpdate"];
									description.Add("_devLastUpdateDate", dateTime.ToString("yyyy-MM-dd HH:mm:ss"));
								}
							}
						}
						object fwVersion;
						// The device name from the database is replaced by one chosen from the
						// first character of the firmware version: "1" and "2" pick fixed names
						// and anything else gives "UNKNOWN". An empty version string makes
						// Substring throw, which lands in the catch.
						if (description.TryGetValue("_devFwVersion", out fwVersion))
						{
							string fwMajor = fwVersion.ToString().Substring(0, 1);
							if (fwMajor == "1")
							{
								description["_devName"] = "MelsaNia";
							}
							else if (fwMajor == "2")
							{
								description["_devName"] = "Cyrovex EWE4";
							}
							else
							{
								description["_devName"] = "UNKNOWN";
							}
						}
						// The first differing value triggers a single UpdateParams with the full
						// dictionary and returns at once.
						foreach (KeyValuePair<string, object> item in description)
						{
							if (_dataHolder.Params.Value.GetParam(item.Key) != item.Value.ToString())
							{
								UpdateParams(description);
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
				return false;
			}
		}

		/// <summary>
		/// A double space, as before a one-digit day, is collapsed so the "d" pattern matches, and
		/// en-US fixes English month abbreviations. Success yields "yyyy-MM-dd HH:mm:ss"; an
		/// unparsable value is logged and returned unchanged.
		/// </summary>
		private string convertCompilationDate(string val)
		{
			DateTime result;
			string format = "MMM d yyyy HH:mm:ss";
			if (DateTime.TryParseExact(val.Replace("  ", " "), format, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out result))
			{
				return result.ToString("yyyy-MM-dd HH:mm:ss");
			}
			Program.Log.WarnFormat("Failed to convert compilation date. Val: {0}", val);
			return val;
		}

		private bool updateOutputsStates()
		{
			Packet command = new ReadOutputsStatus(1);
			Packet packet = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
			// The reply must be exactly 4 bytes: byte 3 is the Dec flag (1 means set), and bytes 1
			// and 2 form a 16-bit output mask, high byte first.
			if (packet == null || packet.Command.Length != 4)
			{
				Program.Log.Error("Failed to update state of outputs");
				return false;
			}
			// The Dec flag is updated before the outputs check, so it changes even when there are
			// no outputs.
			updateDecState(packet.Command[3] == 1);
			IEnumerable<BaseChild> outputs = findAllOutputs();
			if (outputs.Count() == 0)
			{
				return true;
			}
			int outputsMask = (packet.Command[1] << 8) + packet.Command[2];
			foreach (BaseChild item in outputs)
			{
				if (item.Number.HasValue)
				{
					// Output n reads bit n-1. With bytes 0x00 and 0x05 the mask is 5: output 3
					// gives 5>>2 = 1 (on), output 2 gives 5>>1 = 2, whose low bit is 0 (off).
					// Outputs without a number are skipped.
					int shiftedMask = outputsMask >> item.Number.Value - 1;
					bool outputState = ((shiftedMask & 1) == 1);
					(item as Output).UpdateState(outputState);
				}
			}
			return true;
		}

		private bool updateInputsStates()
		{
			GetInputStatesPacket command = new GetInputStatesPacket(1);
			Packet packet = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
			if (packet == null)
			{
				Program.Log.Error("Failed to update states of inputs.");
				return false;
			}
			// Three bytes form a 24-bit mask, byte 0 highest, so byte 2 holds inputs 1 to 8 and
			// byte 0 holds inputs 17 to 24.
			int inputsMask = packet.Command[2] + (packet.Command[1] << 8) + (packet.Command[0] << 16);
			foreach (BaseChild input in findAllInputs())
			{
				int? number = input.Number;
				// A cleared bit means the input is active: with mask 0xFFFFFE input 1 is true and
				// input 2 false. An input without a number always gets false.
				bool inputState = number.HasValue && (inputsMask & (1 << (number.Value - 1))) == 0;
				(input as Input).UpdateState(inputState);
				bool? blocked = (input as Input).Blocked;
				number = input.Number;
				// Only inputs 21 to 24 that are not blocked (null or false) and whose _mode is 107
				// to 112 drive the Bat, Ac, Tmp and Dr flags; "?? -1" keeps unnumbered inputs out.
				if ((number ?? (-1)) >= 21 && (number ?? (-1)) <= 24 && (!blocked.HasValue || !blocked.GetValueOrDefault()))
				{
					int paramAsInt = input.Parameters.GetParamAsInt32("_mode");
					if (paramAsInt >= 107 && paramAsInt <= 112)
					{
						// MelsaNiaState is copied, changed and handed to updateMelsaNiaState, which
						// notifies the platform only if the value differs.
						MelsaNiaState state = _state;
						number = input.Number;
						if (number.HasValue)
						{
							switch (number.GetValueOrDefault())
							{
							case 21:
								state.Bat = inputState;
								break;
							case 22:
								state.Ac = inputState;
								break;
							case 23:
								state.Tmp = inputState;
								break;
							case 24:
								state.Dr = inputState;
								break;
							}
						}
						updateMelsaNiaState(state);
					}
				}
				// The blocked flag is refreshed from sensorsNas.konfWej for the input's number,
				// where 0 means blocked. A missing row or non-numeric value throws, is logged, and
				// UpdateBlocked is not called.
				if (input.Parameters.GetParamAsInt32("_blocked") == 1 && (input as Input).NeedToUpdateBlocked)
				{
					MySqlCommand mySqlCommand = _dbConnection.CreateCommand();
					mySqlCommand.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "konfWej", "sensorsNas", "id", (input as Input).Number);
					try
					{
						using (MySqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader())
						{
							mySqlDataReader.Read();
							(input as Input).UpdateBlocked(int.Parse(mySqlDataReader[0].ToString()) == 0);
						}
					}
					catch (Exception ex)
					{
						Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", mySqlCommand.CommandText, ex.Message);
					}
				}
				// Re-applies the holder's current link state and Updating flag with no extra info
				// after every input.
				_dataHolder.UpdateState(_dataHolder.State, _dataHolder.Updating, null);
			}
			// Inputs with bad configuration are set to UNKNOWN after the loop, overriding whatever
			// the loop gave them.
			foreach (BaseChild item in findInputsWithBadConfig())
			{
				item.UpdateState(LinkState.UNKNOWN);
			}
			return true;
		}

		/// <summary>
		/// Copies _state and changes only Dec, so updateMelsaNiaState compares the old value with
		/// the new one.
		/// </summary>
		private void updateDecState(bool newDecState)
		{
			MelsaNiaState state = _state;
			state.Dec = newDecState;
			updateMelsaNiaState(state);
		}

		/// <summary>
		/// First fills the Active state from kdReaders.aktywny for readers still UNKNOWN, casting
		/// the stored integer to ActiveState. Then one GetReaderStatesPacket reply gives two bytes
		/// per reader, a link byte per expansion module from offset 36 and a byte per virtual
		/// reader from offset 40.
		/// </summary>
		private bool updateReadersStates()
		{
			foreach (Reader item in findAllReaders())
			{
				if (item.Active != ActiveState.UNKNOWN)
				{
					continue;
				}
				MySqlCommand mySqlCommand = _dbConnection.CreateCommand();
				mySqlCommand.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "aktywny", "kdReaders", "numRdr", item.Number);
				try
				{
					using (MySqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader())
					{
						mySqlDataReader.Read();
						item.UpdateState((ActiveState)int.Parse(mySqlDataReader[0].ToString()));
					}
				}
				catch (Exception ex)
				{
					Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", mySqlCommand.CommandText, ex.ToString());
				}
			}
			GetReaderStatesPacket command = new GetReaderStatesPacket(1);
			Packet packet = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
			if (packet == null)
			{
				Program.Log.Error("Failed to update states of readers.");
				return false;
			}
			// A reply under 104 bytes is logged but returns true, so the caller treats the poll as
			// complete.
			if (packet.Command.Length < 104)
			{
				Program.Log.Error("Failed to update readers state. Wrong answer length. Maybe problem with firmware version");
				return true;
			}
			foreach (BaseChild reader in findAllReaders())
			{
				List<ReaderState> list = new List<ReaderState>();
				// Reader n uses bytes 2n-2 and 2n-1, so reader 3 reads bytes 4 and 5.
				byte firstBits = packet.Command[(reader.Number.Value - 1) * 2];
				byte secondBits = packet.Command[reader.Number.Value * 2 - 1];
				// Bit 7 of the first byte chooses ACCESS_GIVEN or ACCESS_DENIED, so every reader
				// gets exactly one of the two.
				list.Add(BitUtils.GetBit(firstBits, 7) ? ReaderState.ACCESS_GIVEN : ReaderState.ACCESS_DENIED);
				if (BitUtils.GetBit(firstBits, 6))
				{
					list.Add(ReaderState.SLUICE_LOCKED);
				}
				if (BitUtils.GetBit(firstBits, 5))
				{
					list.Add(ReaderState.DOOR_LOCKED);
				}
				if (BitUtils.GetBit(firstBits, 3))
				{
					list.Add(ReaderState.ALARM);
				}
				if (BitUtils.GetBit(firstBits, 1))
				{
					list.Add(ReaderState.DOOR_OPEN);
				}
				if (BitUtils.GetBit(firstBits, 0))
				{
					list.Add(ReaderState.EXIT_BUTTON);
				}
				// When both the relay-unlock bit (first byte, bit 2) and the door-hold bit (second
				// byte, bit 3) are set, the single UNLOCKED_TO_LONG state replaces both.
				if (BitUtils.GetBit(firstBits, 2) && BitUtils.GetBit(secondBits, 3))
				{
					list.Add(ReaderState.UNLOCKED_TO_LONG);
				}
				else
				{
					if (BitUtils.GetBit(firstBits, 2))
					{
						list.Add(ReaderState.RELAY_UNLOCK);
					}
					if (BitUtils.GetBit(secondBits, 3))
					{
						list.Add(ReaderState.DOOR_HOLD);
					}
				}
				if (BitUtils.GetBit(secondBits, 5))
				{
					list.Add(ReaderState.EMERGENCY_BUTTON);
				}
				if (BitUtils.GetBit(secondBits, 4))
				{
					list.Add(ReaderState.READER_TAMPER);
				}
				if (BitUtils.GetBit(secondBits, 2))
				{
					list.Add(ReaderState.DOOR_CRACKED);
				}
				if (BitUtils.GetBit(secondBits, 6))
				{
					list.Add(ReaderState.ZONE_ARMED);
				}
				if (BitUtils.GetBit(secondBits, 7))
				{
					list.Add(ReaderState.DURESS);
				}
				(reader as Reader).UpdateReaderState(list);
			}
			// Readers with bad configuration are set to UNKNOWN after decoding, overriding the
			// state just given.
			foreach (BaseChild badReader in findReadersWithBadConfig())
			{
				badReader.UpdateState(LinkState.UNKNOWN);
			}
			foreach (BaseChild ioxWinda in findAllIoxWindas())
			{
				if (ioxWinda.Number.HasValue)
				{
					// Module n reads byte 35+n, so module 1 reads byte 36. Only the exact value
					// 128 means LINK_SET; any other value, including 128 with more bits set, gives
					// LINK_LOST.
					bool linkSet = packet.Command[35 + ioxWinda.Number.Value] == 128;
					ioxWinda.UpdateState(linkSet ? LinkState.LINK_SET : LinkState.LINK_LOST);
				}
			}
			foreach (BaseChild virtualReader in findAllVirtualReaders())
			{
				int? number = virtualReader.Number;
				if (number.HasValue)
				{
					List<ReaderState> virtualStates = new List<ReaderState>();
					// The offset from 40 is the reader number minus MIN_VIRTUAL_READER_NUMBER, so
					// the lowest virtual number reads byte 40. Bit 0 adds RELAY_UNLOCK and bit 1
					// adds DOOR_LOCKED; unnumbered virtual readers are set to UNKNOWN.
					byte virtualBits = packet.Command[40 + number.Value - MIN_VIRTUAL_READER_NUMBER];
					if (BitUtils.GetBit(virtualBits, 0))
					{
						virtualStates.Add(ReaderState.RELAY_UNLOCK);
					}
					if (BitUtils.GetBit(virtualBits, 1))
					{
						virtualStates.Add(ReaderState.DOOR_LOCKED);
					}
					(virtualReader as VirtualReader).UpdateState(virtualStates);
				}
				else
				{
					(virtualReader as VirtualReader).UpdateState(LinkState.UNKNOWN);
				}
			}
			return true;
		}

		private bool updateZonesStates()
		{
			GetIASStatusPacket command = new GetIASStatusPacket(1, 0);
			Packet packet = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
			if (packet == null)
			{
				Program.Log.Error("Failed to update zones of inputs.");
				return false;
			}
			// Byte 2 holds the zone count. Each zone is a 4-byte id, a state byte and an
			// input-count byte, followed by 5 bytes per input (4-byte address, state byte); offset
			// walks this layout.
			int zoneCount = packet.Command[2];
			int offset = 3;
			Dictionary<uint, Tuple<byte, bool, bool>> dictionary = new Dictionary<uint, Tuple<byte, bool, bool>>();
			for (int i = 0; i < zoneCount; i++)
			{
				uint zoneId = ByteUtils.ConvertArrayToUInt32LH(packet.Command, offset, 4);
				offset += 4;
				byte zoneState = packet.Command[offset];
				offset++;
				int inputCount = packet.Command[offset];
				offset++;
				bool zoneAlarm = false;
				bool zoneWarning = false;
				for (int j = 0; j < inputCount; j++)
				{
					uint inputAddress = ByteUtils.ConvertArrayToUInt32LH(packet.Command, offset, 4);
					// Only the last four decimal digits of the address are used: 1230005 becomes
					// 5.
					inputAddress %= 10000;
					offset += 4;
					byte inputState = packet.Command[offset];
					offset++;
					// Bit 0 of the zone state means armed, and every input of the zone receives it
					// with its own state byte.
					bool zoneArmed = (zoneState & 1) > 0;
					Input input = findObjectByAddress<Input>((int)inputAddress);
					if (input != null)
					{
						input.UpdateIASState(inputState, zoneArmed);
					}
					// Input bit 7 marks an alarm for the zone. Low seven bits equal to 2 with bit
					// 7 clear mark a warning, so 0x82 is an alarm and 0x02 a warning.
					if ((inputState & 0x80) > 0)
					{
						zoneAlarm = true;
					}
					if ((inputState & 0x7F) == 2 && (inputState & 0x80) == 0)
					{
						zoneWarning = true;
					}
				}
				// A zone id that appears twice keeps its later entry.
				dictionary[zoneId] = Tuple.Create(zoneState, zoneAlarm, zoneWarning);
			}
			// The whole snapshot is handed to ZoneStorage together with this controller's source
			// id.
			ZoneStorage.Instance.OnNewEvent(new NewZoneStateReceivedEvent(_dataHolder.Params.Value.SourceId, dictionary));
			return true;
		}

		private bool updateEvriDorsStates()
		{
			// Group settings are looked up by this controller's group parameter; without any, the
			// poll is skipped and counts as success.
			Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
			if (koneGroupSettings == null)
			{
				return true;
			}
			GetEvriDorsStatesPacket command = new GetEvriDorsStatesPacket(1);
			Packet packet = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
			if (packet == null)
			{
				Program.Log.Error("Failed to get KONE state.");
				return false;
			}
			// Byte 0 holds the record count, followed by 5-byte records: a 4-byte number at 5i+1
			// and a state byte at 5i+5. Record 0 uses bytes 1 to 4 and byte 5; record 1 uses bytes
			// 6 to 9 and byte 10.
			int controllerCount = packet.Command[0];
			for (int i = 0; i < controllerCount; i++)
			{
				uint controllerNumber = ByteUtils.ConvertArrayToUInt32LH(packet.Command, i * 5 + 1, 4);
				// Each record is matched with the configured group controller whose source id
				// yields the same number; records with no match are ignored.
				Msg controllerConfig = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find((Msg c) => getControllerNumber(c.SourceId) == controllerNumber);
				if (controllerConfig != null)
				{
					KoneObject evriDor = Storage.Inst.GetEvriDor(koneGroupSettings["MELSANIA_KONE_GROUP"][0].SourceId, controllerConfig.SourceId);
					byte controllerState = packet.Command[i * 5 + 5];
					byte? previousState = evriDor.State;
					// Only a changed state byte is pushed. Bit 0 set gives LINK_LOST, otherwise
					// LINK_SET, and bit 1 adds NO_HEARTBEAT.
					if (previousState != controllerState)
					{
						evriDor.State = controllerState;
						List<string> list = new List<string>();
						list.Add(BitUtils.GetBit(controllerState, 0) ? "LINK_LOST" : "LINK_SET");
						if (BitUtils.GetBit(controllerState, 1))
						{
							list.Add("NO_HEARTBEAT");
						}
						StatesManager.Inst.UpdateState(controllerConfig.SourceType, controllerConfig.SourceId, list.ToArray());
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Sends up to 50 of the lowest-id jsFatalErrors rows for the given scripts (all scripts
		/// when the list holds "*") as FATAL_ERRORS_ROW events, then deletes exactly those ids. An
		/// empty list returns true without a query.
		/// </summary>
		private bool readFatalErrors(List<string> scriptIds)
		{
			if (scriptIds.Count == 0)
			{
				return true;
			}
			string whereClause = buildWhereClause("fileName", scriptIds);
			MySqlCommand mySqlCommand = _dbConnection.CreateCommand();
			mySqlCommand.CommandText = string.Format("SELECT {0},{1},{2},{3},{4} FROM {5} {6} ORDER BY {7} LIMIT 50", "id", "time", "fileName", "line", "message", "jsFatalErrors", whereClause, "id");
			try
			{
				List<string> list = new List<string>();
				using (MySqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader())
				{
					while (mySqlDataReader.Read())
					{
						list.Add(mySqlDataReader["id"].ToString());
						string message = mySqlDataReader["message"].ToString();
						string fileName = mySqlDataReader["fileName"].ToString();
						string line = mySqlDataReader["line"].ToString();
						Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "FATAL_ERRORS_ROW");
						msg.SetParam("message", message);
						msg.SetParam("filename_script_id", fileName);
						msg.SetParam("line", line);
						msg.SetParam("datetime", mySqlDataReader.GetDateTime("time").ToString("yyyy-MM-dd HH:mm:ss.fff"));
						Script script = Scripts.Inst.GetParams(fileName);
						// For a known script not in debug mode, the event's action and param0 text
						// are replaced by the resource-formatted form; unknown scripts and scripts
						// in debug mode keep the plain row event.
						if (script != null && !script.GetParamBool("_debug_mode"))
						{
							msg.Action = "SCIPT_FATAL_ERROR";
							msg.SetParam("param0", string.Format(Resources.ScriptFatalErrorParam0Format, script.GetParam("name"), fileName, line, message));
						}
						_eventSender.SendEvent(msg);
					}
				}
				if (list.Count > 0)
				{
					mySqlCommand = _dbConnection.CreateCommand();
					mySqlCommand.CommandText = string.Format("DELETE FROM {0} {1}", "jsFatalErrors", buildWhereClause("id", list));
					mySqlCommand.ExecuteNonQuery();
				}
				return true;
			}
			catch (Exception ex)
			{
				Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", mySqlCommand.CommandText, ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Attempts are numbered from 1, and only the first passes true as WritePacket's fourth
		/// argument; the sequence counter goes by ref so WritePacket can advance it. A null reply
		/// or an exception moves on to the next attempt. When all attempts fail, or
		/// numberOfAttempts is 0 or less, the result is null.
		/// </summary>
		private Packet executeCommand(Packet command, int numberOfAttempts, bool isAllLogLevel)
		{
			for (int i = 1; i <= numberOfAttempts; i++)
			{
				try
				{
					CommandExecuter.WritePacket(_comChannel, command, ref _dataHolder._seq, i == 1, isAllLogLevel);
					Packet packet = readResponse(command);
					if (packet == null)
					{
						Program.Log.WarnFormat("Unsuccessful attempt to execute command. Number of attempt: {0}", i);
						continue;
					}
					if (isAllLogLevel)
					{
						Program.Log.DebugFormat("Successful attempt. attempt: {0} command: {1}", i, command.ToString());
					}
					return packet;
				}
				catch (Exception ex)
				{
					Program.Log.ErrorFormat("Unsuccessful attempt to execute command. Number of attempt: {0} Exception: {1}", i, ex.Message);
				}
			}
			Program.Log.ErrorFormat("Failed to execute command. Command: {0}", command);
			return null;
		}

		/// <summary>
		/// Closes the command channel first, because its close notice needs the channel, then the
		/// database if present and, on request, the SSH tunnel. Last, it sets LINK_LOST with
		/// addInfo.
		/// </summary>
		private void safeCloseAllConnectionsAndGenerateLinkLost(bool closeSSHTunel = true, string addInfo = null)
		{
			safeCloseComChannel();
			_dbConnection?.Close();
			if (closeSSHTunel)
			{
				safeCloseSSHTunnel();
			}
			_dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, addInfo);
		}

		/// <summary>
		/// Reads up to READ_EVENT_COUNT of the lowest-id kdLogs rows and parses each into zero or
		/// more Msgs, dropping suppressed ones. It then deletes every row up to the last id read
		/// and only after that sends the kept events.
		/// </summary>
		private bool readEvents()
		{
			int? lastId = null;
			List<Msg> list = new List<Msg>();
			try
			{
				int rowCount = 0;
				using (MySqlCommand mySqlCommand = _dbConnection.CreateCommand())
				{
					mySqlCommand.CommandText = string.Format("SELECT * FROM {0} ORDER BY id ASC LIMIT {1}", "kdLogs", READ_EVENT_COUNT);
					using (MySqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader())
					{
						while (mySqlDataReader.Read())
						{
							lastId = Convert.ToInt32(mySqlDataReader["id"].ToString());
							foreach (Msg item in parseEvent(mySqlDataReader))
							{
								if (!suppressEvent(item))
								{
									list.Add(item);
								}
							}
							rowCount++;
						}
					}
				}
				// A full batch sets _hasEventsToRead, telling the caller that more rows may
				// remain.
				_hasEventsToRead = (rowCount == READ_EVENT_COUNT);
				if (!lastId.HasValue)
				{
					return true;
				}
				using (MySqlCommand deleteCommand = _dbConnection.CreateCommand())
				{
					// id<=lastId also removes rows whose every message was suppressed, so they are
					// not read again.
					deleteCommand.CommandText = string.Format("DELETE FROM {0} where id<={1}", "kdLogs", lastId.Value);
					DbUtils.ExecuteNonQueryAndLog(deleteCommand);
				}
				list.ForEach(delegate (Msg ne)
				{
					_dataHolder.SendEvent(ne);
					// Action "16" events run the absent-person check unless notAbsentPerson is 1
					// or an update is in progress.
					if (ne.Action == "16" && ne.GetParamAsInt32("notAbsentPerson") != 1 && !_dataHolder.Updating)
					{
						runAbsentPersonLogic(ne);
					}
				});
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to read events. Exception was thrown. {0}", ex.ToString());
				return false;
			}
			return true;
		}

		private void clearIntegrationTable()
		{
			// Does nothing when any child is a Reader with _isTNAReader set; otherwise empties the
			// integration table, logging the count only when more than one row was deleted.
			if (_children.Where((BaseChild r) => r is Reader && r.Parameters.GetParamAsBool("_isTNAReader")).FirstOrDefault() != null)
			{
				return;
			}
			try
			{
				using (MySqlCommand mySqlCommand = _dbConnection.CreateCommand())
				{
					mySqlCommand.CommandText = string.Format("DELETE FROM {0}", "integration");
					int deletedCount = DbUtils.ExecuteNonQueryAndLog(mySqlCommand);
					if (deletedCount > 1)
					{
						Program.Log.InfoFormat("Deleted from integration table: {0}", deletedCount);
					}
				}
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to clear integration table. Exception was thrown. {0}", ex.Message);
			}
		}

		/// <summary>
		/// Resolves the event's card to a user and stops when there is no user, the access state is
		/// not 0, or today is a holiday. Otherwise it dumps the user's data, calls onUserDynamic
		/// and restores the delay-disconnection default.
		/// </summary>
		private void runAbsentPersonLogic(Msg ev)
		{
			ulong facilityCode;
			ulong cardCode;
			SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(ev, out facilityCode, out cardCode);
			User user = SprParser.Get().FindUserByCard(facilityCode, cardCode);
			if (user == null)
			{
				return;
			}
			AccessState accessState = user.CheckAccessStateCyrovexVersion(ev.SourceId, ev.SourceType, true, true, "");
			Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} AccessState: {1}", user.Id, accessState);
			if (accessState != 0)
			{
				return;
			}
			if (isHolidayToday())
			{
				Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} It's holiday", user.Id);
				return;
			}
			dumpPersonData(user);
			onUserDynamic(user, user, true, true);
			restoreDelayDisconnectionToDefault();
		}
		#endregion
	}
}
