/*
 * Polls a controller and its MySQL database for device states and logged events, and turns both
 * into messages. Reader, zone and group states come from binary replies to packets sent through
 * executeCommand, which retries a command and returns null when every attempt fails. Reader
 * activity flags and the event log are read over SQL. readEvents takes the oldest batch of log
 * rows, parses each row through the code dispatch in parseEvent, drops suppressed messages,
 * deletes the rows it read and then sends the messages. A granted-access message with action "16"
 * can also start the absent-person check, which writes person rows to the log.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Mib;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Test;
using MelsaNia.MelsaNiaRun.Objects.Version38.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Utils;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Utils.LogUtility;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		/// <summary>
		/// Works in two stages. First it fills in any reader whose Active flag is still UNKNOWN
		/// from the readers table. Then it sends GetReaderStatesPacket and decodes the reply: two
		/// bytes per reader, one byte per IOX device from offset 36, and one byte per virtual
		/// reader from offset 40. It returns false only when the command gets no reply.
		/// </summary>
		private bool updateReadersStates()
		{
			#region Обновляем состояния считывателей
			foreach (Reader reader in findAllReaders())
			{
				// Only readers whose Active state is not yet known hit the database, so readers
				// with a known state cost no query.
				if (reader.Active == ActiveState.UNKNOWN)
				{
					MySqlCommand command = _dbConnection.CreateCommand();
					command.CommandText = String.Format("SELECT {0} FROM {1} WHERE {2}={3}",
														SqlParamNames.aktywny,
														SqlTableNames.kdReaders,
														SqlParamNames.numRdr,
														reader.Number);
					try
					{
						// Any failure is caught below and logged, such as a missing row or a value
						// that will not parse as an int. UpdateState is then skipped, so the
						// reader stays UNKNOWN and is queried again on the next pass.
						using (MySqlDataReader sqlReader = command.ExecuteReader())
						{
							sqlReader.Read();
							reader.UpdateState((ActiveState)int.Parse(sqlReader[0].ToString()));
						}
					}
					catch (Exception ex)
					{
						Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}",
											   command.CommandText, ex.ToString());
					}
				}
			}

			var req = new GetReaderStatesPacket(1);
			// Three attempts are made before the update is given up.
			var res = executeCommand(req, 3, _dataHolder.IsAllLogLevel);
			if (res == null)
			{
				Program.Log.Error("Failed to update states of readers.");
				return false;
			}
			// The decoding below indexes into the first 92 bytes. A shorter reply is logged, but
			// the method returns true rather than false, so it is not reported as a failed
			// exchange.
			if (res.Command.Length < 92)
			{
				Program.Log.Error("Failed to update readers state. Wrong answer length. Maybe problem with firmware version");
				return true;
			}

			foreach (Reader reader in findAllReaders())
			{
				var state = new List<ReaderState>();

				// Reader n uses bytes 2(n-1) and 2n-1. Reader 1 reads bytes 0 and 1, and reader 3
				// reads bytes 4 and 5.
				var value1 = res.Command[(reader.Number.Value - 1) * 2];
				var value2 = res.Command[reader.Number.Value * 2 - 1];

				// Bit 7 of the first byte decides between closed and opened, so every reader's
				// list holds exactly one of these two states.
				state.Add(BitUtils.GetBit(value1, 7) ? ReaderState.DOOR_CLOSED : ReaderState.DOOR_OPENED);
				if (BitUtils.GetBit(value1, 6))
					state.Add(ReaderState.SLUICE_LOCKED);
				if (BitUtils.GetBit(value1, 5))
					state.Add(ReaderState.DOOR_LOCKED);
				if (BitUtils.GetBit(value1, 3))
					state.Add(ReaderState.ALARM);
				if (BitUtils.GetBit(value1, 1))
					state.Add(ReaderState.DOOR_OPEN);
				if (BitUtils.GetBit(value1, 0))
					state.Add(ReaderState.EXIT_BUTTON);

				// When the relay-unlock bit (bit 2 of the first byte) and the hold bit (bit 3 of
				// the second byte) are both set, they are reported as the single UNLOCKED_TO_LONG
				// state instead of as two separate states.
				if (BitUtils.GetBit(value1, 2) && BitUtils.GetBit(value2, 3))
				{
					state.Add(ReaderState.UNLOCKED_TO_LONG);
				}
				else
				{
					if (BitUtils.GetBit(value1, 2))
						state.Add(ReaderState.RELAY_UNLOCK);
					if (BitUtils.GetBit(value2, 3))
						state.Add(ReaderState.DOOR_HOLD);
				}

				if (BitUtils.GetBit(value2, 5))
					state.Add(ReaderState.EMERGENCY_BUTTON);
				if (BitUtils.GetBit(value2, 4))
					state.Add(ReaderState.READER_TAMPER);
				if (BitUtils.GetBit(value2, 2))
					state.Add(ReaderState.DOOR_CRACKED);
				
				reader.UpdateReaderState(state);
			}

			// This runs after the per-reader decoding, so a reader with a bad configuration ends
			// this pass with link state UNKNOWN.
			foreach (BaseChild badReader in findReadersWithBadConfig())
			{
				badReader.UpdateState(LinkState.UNKNOWN);
			}

			foreach (var iox in findAllIoxWindas())
			{
				if (iox.Number.HasValue)
				{
					// Device number n reads byte 35+n, so device 1 reads byte 36. Only the exact
					// value 0x80 counts as linked; any other value, including 0x81, means the link
					// is lost.
					bool state = res.Command[35 + iox.Number.Value] == 0x80;
					iox.UpdateState(state ? LinkState.LINK_SET : LinkState.LINK_LOST);
				}
			}

			foreach (var vr in findAllVirtualReaders())
			{
				var number = vr.Number;
				// The lowest virtual reader number maps to byte 40, and each following number maps
				// to the next byte. A byte value of 1 passes true; any other value passes false. A
				// reader with no number is set to UNKNOWN instead.
				if (number.HasValue)
					((VirtualReader)vr).UpdateState(res.Command[40 + number.Value - MIN_VIRTUAL_READER_NUMBER] == 1);
				else
					((VirtualReader)vr).UpdateState(LinkState.UNKNOWN);
			}
			#endregion
			return true;
		}

		/// <summary>
		/// Decodes a variable-length reply. Byte 2 holds the zone count. Each zone then has a
		/// 4-byte id, a flag byte, an input count, and for each input a 4-byte address and a state
		/// byte. Each input that is found by address gets its state. Each zone's flags and two
		/// summary booleans are gathered and published as a single event to ZoneStorage.
		/// </summary>
		private bool updateZonesStates()
		{
			var req = new GetIASStatusPacket(1);
			var res = executeCommand(req, 3, _dataHolder.IsAllLogLevel);
			if (res == null)
			{
				Program.Log.Error("Failed to update zones of inputs.");
				return false;
			}

			var zoneCount = res.Command[2];
			int pos = 3;
			Dictionary<uint, Tuple<byte, bool, bool>> zonesInfo = new Dictionary<uint, Tuple<byte, bool, bool>>();
			for (int i = 0; i < zoneCount; i++)
			{
				// pos walks the reply. For the first zone, the id is in bytes 3–6, the flags in
				// byte 7 and the input count in byte 8. The first input's address is in bytes 9–12
				// and its state in byte 13.
				var zoneId = ByteUtils.ConvertArrayToUInt32LH(res.Command, pos);
				pos += 4;

				var flags = res.Command[pos]; pos++;

				var inpCount = res.Command[pos]; pos++;

				bool any_active = false;
				bool any_alarms = false;

				for (int j = 0; j < inpCount; j++)
				{
					// The address is reduced modulo 10000, so 120005 becomes 5. parseIASInputEvent
					// applies the same reduction to input addresses.
					var inpAddr = ByteUtils.ConvertArrayToUInt32LH(res.Command, pos); inpAddr = inpAddr % 10000;

					pos += 4;

					var state = res.Command[pos]; pos++;

					// Alarm comes from bit 0 of the zone flags, so every input in a zone receives
					// the same alarm value.
					var alarm = (flags & 0x1) > 0;
					var input = findObjectByAddress<Input>((int)inpAddr);
					if (input != null)
					{
						input.UpdateIASState(state, alarm);
					}

					// Bit 7 marks an input as active. A zone counts as alarmed when an input's low
					// seven bits equal 2 and bit 7 is clear: 0x02 counts, while 0x82 does not.
					if ((state & 0x80) > 0)
						any_active = true;

					if ((state & 0x7F) == 0x02 && ((state & 0x80) == 0))
						any_alarms = true;
				}

				// The entry is stored by index, so if one reply repeats a zone id, the last entry
				// for that id wins.
				zonesInfo[zoneId] = new Tuple<byte, bool, bool>(flags, any_active, any_alarms);
			}

			// The event is published even when the reply lists no zones, in which case it carries
			// an empty dictionary.
			ZoneStorage.Instance.OnNewEvent(new NewZoneStateReceivedEvent(_dataHolder.Params.Value.SourceId, zonesInfo));

			return true;
		}

		/// <summary>
		/// Does nothing and returns true when no group settings exist for the "_kone_group"
		/// parameter. Otherwise byte 0 of the reply is a record count, followed by 5-byte records.
		/// Each record is a 4-byte controller number and a state byte: record 0 uses bytes 1–4 and
		/// 5, and record 1 uses bytes 6–9 and 10.
		/// </summary>
		private bool updateEvriDorsStates()
		{
			var settings = Storage.Inst.GetKoneGroupSettings(this._dataHolder.Params.Value.GetParam("_kone_group"));
			if (settings == null)
				return true;

			var req = new GetEvriDorsStatesPacket(1);

			var res = executeCommand(req, 3, _dataHolder.IsAllLogLevel);
			if (res == null)
			{
				Program.Log.Error("Failed to get KONE state.");
				return false;
			}

			byte count = res.Command[0];

			for (int id = 0; id < count; id++)
			{
				var number = ByteUtils.ConvertArrayToUInt32LH(res.Command, id * 5 + 1, 4);
				var counter = res.Command[id * 5 + 5];

				// A record whose number matches no controller in the group list is skipped.
				var controller = settings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId) == (long)number);
				if (controller != null)
				{
					var ctrl = Storage.Inst.GetEvriDor(settings["MELSANIA_KONE_GROUP"][0].SourceId, controller.SourceId);

					// The stored State works as a change detector: StatesManager is told only when
					// the state byte differs from the last value stored for this controller.
					if (ctrl.State != counter)
					{
						ctrl.State = counter;

						List<string> states = new List<string>();

						// Bit 0 set means the link is lost and clear means it is set; bit 1 adds
						// NO_HEARTBEAT.
						states.Add(BitUtils.GetBit(counter, 0) ? KoneState.LINK_LOST : KoneState.LINK_SET);
						if (BitUtils.GetBit(counter, 1))
							states.Add(KoneState.NO_HEARTBEAT);

						StatesManager.Inst.UpdateState(controller.SourceType, controller.SourceId, states.ToArray());
					}
				}
			}


			return true;
		}

		/// <summary>
		/// Returns the first non-null response within numberOfAttempts tries. A null response or an
		/// exception is logged and the next attempt follows. When all attempts fail, or
		/// numberOfAttempts is below 1, it returns null, which callers treat as failure.
		/// </summary>
		private Packet executeCommand(Packet command, int numberOfAttempts, bool isAllLogLevel)
		{
			for (int i = 1; i <= numberOfAttempts; i++)
			{
				try
				{
					// The sequence counter in _dataHolder is passed by reference. The fourth
					// argument is true only on the first attempt. The write's own logging follows
					// _dataHolder.IsAllLogLevel, while the isAllLogLevel parameter controls only
					// the success debug line.
					CommandExecuter.WritePacket(_comChannel,
												command,
												ref _dataHolder._seq,
												i == 1,
												_dataHolder.IsAllLogLevel);

					Packet res = readResponse(command);
					if (res == null)
						Program.Log.WarnFormat("Unsuccessful attempt to execute command. Number of attempt: {0}",
											   i);
					else
					{
						if (isAllLogLevel)
							Program.Log.DebugFormat("Successful attempt. attempt: {0} command: {1}", i, command.ToString());

						return res;
					}
				}
				catch (Exception ex)
				{
					Program.Log.ErrorFormat("Unsuccessful attempt to execute command. Number of attempt: {0} Exception: {1}",
											i, ex.ToString());
				}
			}
			Program.Log.ErrorFormat("Failed to execute command. Command: {0}", command);
			return null;
		}

		/// <summary>
		/// Closes the command channel, the database connection and, unless told not to, the SSH
		/// tunnel. Only after that does it mark the link lost, keeping the current Updating flag
		/// and attaching any extra info.
		/// </summary>
		private void safeCloseAllConnectionsAndGenerateLinkLost(bool closeSSHTunel = true, string addInfo = null)
		{
			safeCloseComChannel();

			if (_dbConnection != null)
				_dbConnection.Close();
			if (closeSSHTunel)
				safeCloseSSHTunnel();
			_dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, addInfo);
		}


		/// <summary>
		/// Reads the oldest rows, parses and filters them, deletes every row up to the last id
		/// read, and only then sends the messages. An exception at any stage returns false. If it
		/// happens before the delete, nothing is sent and the rows stay for the next pass. A row
		/// whose event code does not parse as an int aborts the whole batch.
		/// </summary>
		private bool readEvents()
		{
			int? lastReadEventId = null;

			List<Msg> messagesToSend = new List<Msg>();

			try
			{
				int eventCount = 0;
				using (MySqlCommand command = _dbConnection.CreateCommand())
				{
					// Читаем по 50 записей за раз.
					command.CommandText = String.Format("SELECT * FROM {0} ORDER BY id ASC LIMIT {1}",
														SqlTableNames.kdLogs, READ_EVENT_COUNT);
					using (MySqlDataReader sqlReader = command.ExecuteReader())
					{
						while (sqlReader.Read())
						{
							// Rows come in ascending id order, so after the loop this holds the
							// highest id read.
							lastReadEventId = Convert.ToInt32(sqlReader["id"].ToString());
							foreach (var message in parseEvent(sqlReader))
							{
								if (!suppressEvent(message))
									messagesToSend.Add(message);
							}
							++eventCount;
						}
					}
				}

				// A full batch means more rows may be waiting. With a limit of 50, receiving 50
				// rows sets the flag, while 49 clears it.
				_hasEventsToRead = eventCount == READ_EVENT_COUNT;

				// An empty table leaves nothing to delete or send.
				if (!lastReadEventId.HasValue)
					return true;

				using (MySqlCommand command = _dbConnection.CreateCommand())
				{
					// Deleting by id <= last read id leaves any rows added during parsing, which
					// have higher ids, for the next pass.
					command.CommandText = String.Format("DELETE FROM {0} where id<={1}",
														SqlTableNames.kdLogs, lastReadEventId.Value);
					DbUtils.ExecuteNonQueryAndLog(command);
				}
				messagesToSend.ForEach(ne => {
					_dataHolder.SendEvent(ne);
					// The absent-person logic runs only for action "16", only when the
					// notAbsentPerson parameter is not 1, and only while no update is in progress.
					if ((ne.Action == "16") &&
						(ne.GetParamAsInt32("notAbsentPerson") != 1) && !_dataHolder.Updating)
						runAbsentPersonLogic(ne);
				});
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to read events. Exception was thrown. {0}", ex.ToString());
				return false;
			}
			return true;
		}


		/// <summary>
		/// Resolves the card in the message to a user and returns quietly when no user is found.
		/// Only when the access check returns ALLOWED and today is not a holiday does it write the
		/// person's rows to the log and call onUserDynamic.
		/// </summary>
		private void runAbsentPersonLogic(Msg ev)
		{
			ulong facility, card;
			SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(ev, out facility, out card);
			User user = SprParser.Get().FindUserByCard(facility, card);
			if (user == null)
				return;

			AccessState accessState = user.CheckAccessStateCyrovexVersion(ev.SourceId, ev.SourceType, true, true);
			Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} AccessState: {1}",
									user.Id, accessState);

			if (accessState != AccessState.ALLOWED)
				return;

			if (isHolidayToday())
			{
				Program.Log.DebugFormat("runAbsentPersonLogic: PersonId: {0} It's holiday",
									   user.Id);
				return;
			}

			dumpPersonData(user);

			onUserDynamic(user, user, true, true);
		}

		/// <summary>
		/// Each of the three dumps catches its own exceptions, so a failure in one table does not
		/// stop the other two.
		/// </summary>
		private void dumpPersonData(User user)
		{
			Program.Log.InfoFormat("Dump person data. Person: {0}",
								   user.Id);

			dumpAxxPersonTable(user);
			dumpAxxPerson2AccessLevelTable(user);
			dumpKdCardsTable(user);
		}

		private void dumpAxxPersonTable(User user)
		{
			try
			{
				MySqlCommand command = _dbConnection.CreateCommand();
				command.CommandText = String.Format("select {0},{1},{2},{3} from {4} WHERE {5} = @personId",
													SqlParamNames.Id, SqlParamNames.Begin, SqlParamNames.End, SqlParamNames.PinCode,
													SqlTableNames.axxPerson, SqlParamNames.Id);
				// The person id is bound as a parameter rather than formatted into the SQL text.
				command.Parameters.AddWithValue("@personId", user.Id);

				using (MySqlDataReader sqlReader = command.ExecuteReader())
				{
					while (sqlReader.Read())
					{
						// The PIN column is selected but logged as "***", so its value never
						// reaches the log.
						string message = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8}",
													   SqlTableNames.axxPerson,
													   SqlParamNames.Id, sqlReader[SqlParamNames.Id].ToString(),
													   SqlParamNames.Begin, sqlReader[SqlParamNames.Begin].ToString(),
													   SqlParamNames.End, sqlReader[SqlParamNames.End].ToString(),
													   SqlParamNames.PinCode, "***");
						Program.Log.InfoFormat(message);
					}
				}
			}
			catch (Exception ex)
			{
				Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}",
									   user.Id, ex.ToString());
			}
		}

		private void dumpAxxPerson2AccessLevelTable(User user)
		{
			try
			{
				MySqlCommand command = _dbConnection.CreateCommand();
				command.CommandText = string.Format("select {0},{1},{2},{3},{4} from {5} WHERE {6} = @personId",
													"id",
													SqlParamNames.AccessLevelId,
													SqlParamNames.PersonId,
													SqlParamNames.Begin,
													SqlParamNames.End,
													SqlTableNames.axxPerson2AccessLevel,
													SqlParamNames.PersonId);
				// The rows are matched on the person column of the link table, so one line is
				// logged for each access-level assignment of the person.
				command.Parameters.AddWithValue("@personId", user.Id);

				using (MySqlDataReader sqlReader = command.ExecuteReader())
				{
					while (sqlReader.Read())
					{
						string message = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6} {7}:{8} {9}:{10}",
													   SqlTableNames.axxPerson2AccessLevel,
													   "id", sqlReader["id"].ToString(),
													   SqlParamNames.AccessLevelId, sqlReader[SqlParamNames.AccessLevelId].ToString(),
													   SqlParamNames.PersonId, sqlReader[SqlParamNames.PersonId].ToString(),
													   SqlParamNames.Begin, sqlReader[SqlParamNames.Begin].ToString(),
													   SqlParamNames.End, sqlReader[SqlParamNames.End].ToString());
						Program.Log.InfoFormat(message);
					}
				}
			}
			catch (Exception ex)
			{
				Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}",
									   user.Id, ex.ToString());
			}
		}

		private void dumpKdCardsTable(User user)
		{
			try
			{
				MySqlCommand command = _dbConnection.CreateCommand();
				command.CommandText = string.Format("select {0},{1},{2} from {3} WHERE {4} = @personId",
													SqlParamNames.PersonId,
													SqlParamNames.cardNum,
													SqlParamNames.cardPrx,
													SqlTableNames.kdCards,
													SqlParamNames.PersonId);
				// Logs one line for each card row assigned to the person.
				command.Parameters.AddWithValue("@personId", user.Id);

				using (MySqlDataReader sqlReader = command.ExecuteReader())
				{
					while (sqlReader.Read())
					{
						string message = string.Format("{0}: {1}:{2} {3}:{4} {5}:{6}",
													   SqlTableNames.kdCards,
													   SqlParamNames.PersonId, sqlReader[SqlParamNames.PersonId].ToString(),
													   SqlParamNames.cardNum, sqlReader[SqlParamNames.cardNum].ToString(),
													   SqlParamNames.cardPrx, sqlReader[SqlParamNames.cardPrx].ToString());

						Program.Log.InfoFormat(message);
					}
				}
			}
			catch (Exception ex)
			{
				Program.Log.InfoFormat("Failed to dump person data. Person: {0} Ex: {1}",
									   user.Id, ex.ToString());
			}
		}

		/// <summary>
		/// Compares today's date with the date part of each holiday, so times of day are ignored.
		/// An empty holiday list returns false.
		/// </summary>
		private bool isHolidayToday()
		{
			foreach (var holidayDate in SprParser.Get().IntellectHolidays)
			{
				var today = DateTime.Today;
				today = today.Date;
				if (today.CompareTo(holidayDate.Date) == 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Only messages from a known reader can be suppressed. The key is built from the action,
		/// so action "2" checks "_suppress_2", and the message is dropped only when that parameter
		/// equals 1. A missing reader or missing parameter lets the message through.
		/// </summary>
		private bool suppressEvent(Msg msg)
		{
			if (msg.SourceType != DeviceType.MELSANIA_READER)
				return false;
			var reader = findChild<Reader>(msg.SourceId);
			if (reader == null)
				return false;
			var key = "_suppress_" + msg.Action;
			if (!reader.Parameters.ContainsParam(key))
				return false;
			var result = reader.Parameters.GetParamAsInt32(key) == 1;
			if (result)
				Program.Log.InfoFormat("Event was suppressed. {0}", msg.ToString());
			return result;
		}


		/// <summary>
		/// Codes 5000–5033 are checked before the switch and always go to the IAS parsers. Each
		/// other listed code picks a parser that returns a list of messages. Unlisted codes become
		/// an INFO message from the controller itself.
		/// </summary>
		private List<Msg> parseEvent(MySqlDataReader reader)
		{
			int eventCode = int.Parse(reader["kod_zdarzenia"].ToString());

			if (5000 <= eventCode && eventCode <= 5033)
				return parseIASEvent(reader);

			switch (eventCode)
			{
				case 1:             //ACCESS_GRANTED 
				case 2:             //ACCESS_DENIED
				case 5:             //DENY_CARD_NOT_ASSIGNED_TO_PERSON
				case 6:             //DENY_PERSON_NOT_ASSIGNED_TO_ACCESS_LEVEL
				case 9:             //DENY_CARD_EXPIRED
				case 10:            //DENY_ACCESS_LEVEL_EXPIRED
				case 11:            //DENY_CARD_TIME_ZONE
				case 12:            //DENY_CARD_ANTIPASSBACK
				case 16:            //ORION_CARD_FORMAT_VIOLATION
				case 143:           //DENY_PIN_DOES_NOT_MATCH 
				case 144:           //DENY_TRY_TO_USE_BLOCKED_CARD 
				case 192:           //ACCESS_ALLOWED_BY_OTHER_PSEDO 
				case 219:           //DENY_TRY_TO_USE_NOT_CONFIGURED_BLOCKED_CARD 
				case 245:           //DENY_VIOLATION_IN_PLACEMENT 
				case 254:
				case 8021:          //DENY_CARD_SCURITY_FROM_DIFFERENT_SECURITY_GROUP
				case 8022:          //DENY_CARD_NOT_FROM_THIS_DEPARTMENT
				case 8032:          //DENY_CARD_PERSON_ABSENT
				case 8034:          //DENY_CARD_IS_NOT_FOR_THIS_AREA
				case 8035:          //DENY_CARD_IS_NOT_FOR_OUTGOING
				case 8038:          //DENY_DOOR_IS_BLOCKED
				case 8040:          //DENY_WRONG_FLOOR
				case 8041:          //DENY_TIME_ENTER
				case 8042:          //DENY_TIME_EXIT
				case 8045:          //DENY_WRONG_ZONE_ARM
				case 8046:          //DENY_WRONG_ZONE_DISARM
				case 8051:          //DENY_PERSON_EVACUATED
				case 8052:          //DENY_PERSON_SECURITY
				case 8079:          //DENY_INVALID_ENTRANCE
				case 8082:          //DENY_TRANSPORT_CONTROL_FAILURE
					// These codes share parseReaderAndCardEvent with the flag set to true; the
					// next group uses the same parser with false.
					return parseReaderAndCardEvent(reader, true);

				case 132:           // READER_24HOURS_ZONE_LIMIT
				case 134:           // AREA_RESET_BY_READER_REQUEST
				case 135:           // READER_CARD_RECEIVED
				case 207:           // READER_RESTORE
				case 217:           // ADMIN_OPENED_BY_READER_REQUEST
				case 230:           // READER_RESTORE
				case 231:           // READER_LOST_DEVICE_RESTORE
				case 232:           // LIMIT_RELEASED_BY_READER_REQUEST
				case 244:           // READER_PASS_RELEASED_BY_HANDS
				case 261:           // PASS_NOT_ASSIGNED_FOR_PERON_BY_READER_REQUEST
				case 262:           // ENTRY_TIME_ZONE_VIOLATION_BY_READER_REQUEST
				case 263:           // PASS_NOT_AVALIABLE_FOR_ENTER_BY_READER_REQUEST
				case 264:           // PASS_EXECUTED_BY_READER_REQUEST
				case 273:           // CONTROLLER_LOST_POWER_RESTORE
				case 274:           // READER_ANTIALARM_MODE_STOP_BY_READER_REQUEST
				case 8036:          // READER_WRITE_SUCCESS
				case 8037:          // READER_IO_UNKNOWN
				case 8039:          // READER_STATE_CHANGED
				case 8043:          // READER_RE_ARM_BY_REQUEST
				case 8044:          // READER_RE_DISARM_BY_REQUEST
				case 8047:          // READER_CARD_SUCCESS_READ  
				case 8048:          // READER_EARLY_PASS_CARD_SUCCESS_READ
				case 8049:          // READER_CARD_UNSUCCESS_READ
				case 8050:          // CARD_UNSUCCESS_READ
				case 9001:          // READER_ARM_SUCCESSFUL_START
				case 9002:          // READER_DISARM_SUCCESSFUL_START
					return parseReaderAndCardEvent(reader, false);

				case 215:
				case 216:
				case 290:
				case 8053:
				case 8054:
				case 8055:
				case 8056:
				case 8057:
				case 8058:
				case 8059:
				case 8060:
				case 8061:
				case 8062:
				case 8063:
				case 8064:
				case 8065:
				case 8066:
				case 8067:
				case 8068:
				case 8069:
				case 8070:          // READER_VIRTUAL_SENSOR0_ANTI_ALARM_ON
				case 8071:          // READER_VIRTUAL_SENSOR1_ANTI_ALARM_ON
				case 8072:          // READER_VIRTUAL_SENSOR2_ANTI_ALARM_ON
				case 8073:          // READER_VIRTUAL_SENSOR3_ANTI_ALARM_ON
				case 8077:          // DOOR_HOLD
				case 8100:
				case 8509:
				case 8510:
				case 8511:
				case 8512:
				case 9000:
				case 9100:
				case 10001:
				case 10002:
					return new List<Msg> { parseControllerEvent(reader, false) };

				case 8001:          // EVENT_CLASS_CONFIG_USAGE
				case 8002:          // EVENT_CLASS_CONFIG_PRIORITY
				case 8003:          // EVENT_CLASS_CONFIG_SYNC_ARM
				case 8004:          // EVENT_CLASS_EVENT_SYSTEM_STATUS
					return new List<Msg> { parseSpecialInputsEvents(reader) };

				case 8030:          // IOX_ARM
				case 8031:          // IOX_DISARM
					return parseIoxWindaEvent(reader);

				// Code 8033 is the only code that calls parseControllerEvent with the flag set to
				// true.
				case 8033:
					return new List<Msg> { parseControllerEvent(reader, true) };

				case 8074:     // TRANSPORT_RCGIF_OPEN_UP_CLOSE_DOWN_EVENT_REMARK
				case 8075:     // TRANSPORT_RCGIF_OPEN_DOWN_CLOSE_UP_EVENT_REMARK
					return parseCloseDopCopEvent(reader);
				case 8076:    // TRANSPORT_RCGIF_DOOR_OPEN_BY_TIMEOUT_EVENT_REMARK
					return parseTransportRcgifEvent(reader);

				// The unknown code is written into param0 and the row's date and time are copied,
				// so the message still shows when the row was logged.
				default:
					var msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId,
									  MelsaNiaAction.INFO);
					msg.SetParam("param0", string.Format(Resources.UnknownEventCode, eventCode.ToString()));
					setDateAndTime(reader, msg);
					return new List<Msg> { msg };
			}
		}


		/// <summary>
		/// Codes in the list below are input events; every other code in the 5000–5033 range is
		/// treated as a zone event.
		/// </summary>
		private List<Msg> parseIASEvent(MySqlDataReader sqlReader)
		{
			var action = sqlReader[SqlParamNames.kod_zdarzenia].ToString();
			switch (int.Parse(action))
			{
				case 5002:
				case 5003:
				case 5004:
				case 5005:
				case 5006:
				case 5007:
				case 5008:
				case 5017:		// IAS_INPUT_SABOTAGE_ON
				case 5018:		// IAS_INPUT_SABOTAGE_OFF
				case 5024:
				case 5030:
				case 5031:
				case 5032:
				case 5033:
					return parseIASInputEvent(sqlReader);
			}
			return parseIASZoneEvent(sqlReader);
		}

		/// <summary>
		/// The zone id comes from strefa_sswin_id, and the stored zone settings supply the message
		/// source. An unparsable id or an unknown zone returns an empty list, so the row produces
		/// no message but is still deleted by readEvents.
		/// </summary>
		private List<Msg> parseIASZoneEvent(MySqlDataReader sqlReader)
		{
			int zoneId;
			if (!int.TryParse(sqlReader[SqlParamNames.strefa_sswin_id].ToString(), out zoneId))
			{
				Program.Log.InfoFormat("Failed to parse IAS zone event. Incorrect zone: {0}", 
									   sqlReader[SqlParamNames.strefa_sswin_id].ToString());
				return new List<Msg>();
			}

			Msg zoneSettingsMessage;
			if (!ZoneStorage.Instance.TryGetZoneSettings(zoneId, out zoneSettingsMessage))
			{
				Program.Log.InfoFormat("Failed to parse IAS zone event. Cannot find zone: {0}", zoneId);
				return new List<Msg>();
			}

			var action = sqlReader[SqlParamNames.kod_zdarzenia].ToString();
			var message = new Msg(zoneSettingsMessage.SourceType, zoneSettingsMessage.SourceId, action);

			User user = null;
			// Only codes 5000 and 5001 carry a card. The card number and prefix are converted to
			// facility and card, set on the message, and used to look up the user.
			if (action == "5000" ||
				action == "5001")
			{
				var numeric = sqlReader[SqlParamNames.numer].ToString();
				var prefix = sqlReader[SqlParamNames.prefix].ToString();

				ulong facility;
				ulong card;
				SprParser.Get().CardConverter.FromController(numeric, prefix, out facility, out card);
				SprParser.Get().CardConverter.SetFacilityAndCardToMsg(message, card, facility);

				user = SprParser.Get().FindUserByCard(card, facility);
				if (user != null)
				{
					message.SetParam("param0", string.Format(Resources.ByCard, user.Name, user.Id));
					message.SetParam("param1", user.Id);
				}
			}

			// Falls back to the osoba_id column when the code carries no card or the card matched
			// no user.
			if (user == null)
			{
				var userId = sqlReader[SqlParamNames.osoba_id].ToString();
				if (!string.IsNullOrEmpty(userId))
				{
					// param0 reads as name [id] - controller name.
					if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
						message.SetParam("param0", string.Format("{1} [{0}] - {2}", user.Id, user.Name, _dataHolder.Params.Value.GetParam("name")));
					else
						Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
				}
			}

			return new List<Msg> {message};
		}

		/// <summary>
		/// The input address comes from czujka_sswin_id modulo 10000, so 30012 becomes 12. A bad or
		/// unknown address returns an empty list. Only codes 5017 and 5018 attach a user, taken
		/// from dane2.
		/// </summary>
		private List<Msg> parseIASInputEvent(MySqlDataReader sqlReader)
		{
			int inputAddress;
			if (!int.TryParse(sqlReader[SqlParamNames.czujka_sswin_id].ToString(), out inputAddress))
			{
				Program.Log.InfoFormat("Failed to parse IAS input event. Incorrect input {0}",
									   sqlReader[SqlParamNames.czujka_sswin_id].ToString());
				return new List<Msg>();
			}
			inputAddress = inputAddress % 10000;

			var input = findInputByAddress(inputAddress);
			if (input == null)
			{
				Program.Log.InfoFormat("Failed to parse IAS input event. Cannot find input: {0}", inputAddress);
				return new List<Msg>();
			}

			var action = sqlReader[SqlParamNames.kod_zdarzenia].ToString();
			var message = new Msg(input.IntellectType, input.IntellectId, action);

			if (action == "5017" || action == "5018")
			{
				var userId = sqlReader[SqlParamNames.dane2].ToString();
				if (!string.IsNullOrEmpty(userId))
				{
					User user;
					if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
						message.SetParam("param0", string.Format("{1} [{0}]", user.Id, user.Name));
					else
						Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userId);
				}
			}

			return new List<Msg> {message};
		}
		
		/// <summary>
		/// Парсинг событий IOX_WINDA.
		/// </summary>
		private List<Msg> parseIoxWindaEvent(MySqlDataReader sqlReader)
		{
			var action = sqlReader[SqlParamNames.kod_zdarzenia].ToString();

			// Adds one to the address and keeps the low two bits. Address 0 gives 1, 2 gives 3,
			// and 3 gives 0. An address with no matching device returns an empty list.
			var number = (int.Parse(sqlReader[SqlParamNames.adres_czytnika].ToString()) + 1) & 0x3;
			var device = this.findObjectByAddress<IoxWinda>(number);
			if (device == null)
				return new List<Msg>();

			return new List<Msg> {new Msg(device.IntellectType, device.IntellectId, action)};
		}
	}
}
