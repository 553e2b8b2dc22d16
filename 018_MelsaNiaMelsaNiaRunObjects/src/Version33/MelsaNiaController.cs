/*
 * Handles commands arriving for the readers, inputs and outputs of one controller and keeps the
 * controller's MySQL tables in step with them. Incoming messages are routed by their Action
 * string. Reader and input settings are written as UPDATEs to kdReaders, sensorsNas and
 * axxAccessLevelItem. Door commands are stored as a pending order in kdReaders, while output,
 * alarm-clearing, pass-emulation and access answers are sent as packets through executeCommand.
 * Access answers are matched against the shared _accessRequestList. sync reads the tables back,
 * readers before inputs, and the child objects live in the shared _children list that INIT,
 * DISABLE_OBJ and DELETE change.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using MelsaNia.MelsaNiaRun.ControllerLogs;
using MelsaNia.MelsaNiaRun.DBUtils;
using MelsaNia.MelsaNiaRun.GUI;
using MelsaNia.MelsaNiaRun.Objects.Version33.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.TCPSender;
using MelsaNia.MelsaNiaRun.UsersStorage;
using DRAREREX.Misc;
using JaldeRen;
using MySql.Data.MySqlClient;
using RegToSQL.SQL2MySql;
using System.Threading;
using MelsaNia.MelsaNiaRun.Objects.Version33.Packets.MetalDetector;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Objects.Version33
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		/// <summary>
		/// Copies a reader's parameters into its kdReaders row and its _pin value into
		/// axxAccessLevelItem, then updates the reader's in-memory state. The argument must be a
		/// Reader, since it is cast to one for the elevator check and the state update. Ten values
		/// go in as command parameters; the rest are formatted straight into the SQL text as
		/// integers.
		/// </summary>
		void writeReaderSettings(BaseChild reader)
		{
			int blockTimezone, unBlockTimezone;
			// A timezone id that is missing or not numeric falls back to 0, e.g. "abc" gives 0
			// rather than an exception.
			blockTimezone = Int32.TryParse(reader.Parameters.GetParam("_blockTimezoneId"), out blockTimezone) ? blockTimezone : 0;
			unBlockTimezone = Int32.TryParse(reader.Parameters.GetParam("_unBlockTimezoneId"), out unBlockTimezone) ? unBlockTimezone : 0;
			// A value of 0 means no other reader and is written as SQL NULL in pinOnOtherReader
			// below.
			int pinReaderNumber = reader.Parameters.GetParamAsInt32("_pinOnOtherReader");
			using (var cmd = _dbConnection.CreateCommand())
			{
				// Placeholders 1 to 56 alternate column name and value, and 57/58 form the WHERE
				// clause, so adding a column means adding two arguments and two placeholders in
				// matching order.
				cmd.CommandText = string.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12},
							{13} = {14},
							{15} = {16},
							{17} = {18},
							{19} = {20},
							{21} = {22},
							{23} = {24},
							{25} = {26},
							{27} = {28},
							{29} = {30},
							{31} = {32},
							{33} = {34},
							{35} = {36},
							{37} = {38},
							{39} = {40},
							{41} = {42},
							{43} = {44},
							{45} = {46},
							{47} = {48},
							{49} = {50},
							{51} = {52},
							{53} = {54},
							{55} = {56}
							WHERE {57} = {58}",
					"kdReaders",
					"aktywny", "@active",
					"numer_wyjscia_rygiel", "@output",
					"numer_wyjscia_alarm", "@alarmOutput",
					"czas_rygla", "@outputTime",
					"czas_alarmu", "@alarmOutputTime",
					"czas_na_zamkniecie_drzwi", "@holdTime",
					"numer_wejscia_kontaktron", "@input",
					"numer_wejscia_przycisk", "@button",
					"kod_zdarzenia_upr", "@accInEvent",
					"waitOnPass_En", reader.Parameters.GetParamAsInt32("_enable_pass_wait"),
					"waitOnPass_LogWait", reader.Parameters.GetParamAsInt32("_wait_for_pass"),
					"waitOnPass_LogNotPass", reader.Parameters.GetParamAsInt32("_access_without_pass"),
					"waitOnPass_Time", reader.Parameters.GetParamAsInt32("_output_time"),
					"beepOnAlarm", reader.Parameters.GetParamAsInt32("_beepOnAlarm"),
					"czas_na_zamkniecie_log_delay", reader.Parameters.GetParamAsInt32("_delay_for_log"),
					"beepOnAccessGranted", reader.Parameters.GetParamAsInt32("_beepOnAccessGranted"),
					"czas_na_zamkniecie_drzwi_otwarcie_na_stale", reader.Parameters.GetParamAsInt32("_hold_time_when_unlocked"),
					"elevatorRdr", isItElevatorReader((Reader)reader) ? 1 : 0,
					"alarmAndLogOnForceDoor", reader.Parameters.GetParamAsInt32("_alarmAndLogOnForceDoor"),
					"closeRelayAfterOpenOrClose", reader.Parameters.GetParamAsInt32("_closeRelayAfterOpenOrClose"),
					"closeRelayDelayTime", reader.Parameters.GetParamAsInt32("_closeRelayDelayTime"),
					"cancelAlarmsIfPossible", reader.Parameters.GetParamAsInt32("_cancelAlarmsIfPossible"),
					"blockTimezoneId", blockTimezone,
					"unBlockTimezoneId", unBlockTimezone,
					"onlineComEnable", reader.Parameters.GetParamAsInt32("_onlineComEnable") == 0 ? 0 : 1,
					"onlineComReqTime", reader.Parameters.GetParamAsInt32("_onlineComReqTime"),
					"onlineComWhatToDoAfterTime", reader.Parameters.GetParamAsInt32("_onlineComWhatToDoAfterTime"),
					"pinOnOtherReader",  pinReaderNumber == 0 ? "NULL" : pinReaderNumber.ToString(),
					"numRdr", "@number");
				// The @-names left in the text are bound here as the raw parameter strings;
				// @number selects the row by numRdr.
				cmd.Parameters.AddWithValue("@active", reader.Parameters.GetParam("_active"));
				cmd.Parameters.AddWithValue("@output", reader.Parameters.GetParam("_output"));
				cmd.Parameters.AddWithValue("@alarmOutput", reader.Parameters.GetParam("_alarm_output"));
				cmd.Parameters.AddWithValue("@outputTime", reader.Parameters.GetParam("_output_time"));
				cmd.Parameters.AddWithValue("@alarmOutputTime", reader.Parameters.GetParam("_alarm_output_time"));
				cmd.Parameters.AddWithValue("@holdTime", reader.Parameters.GetParam("_hold_time"));
				cmd.Parameters.AddWithValue("@input", reader.Parameters.GetParam("_input"));
				cmd.Parameters.AddWithValue("@button", reader.Parameters.GetParam("_button"));
				cmd.Parameters.AddWithValue("@accInEvent", reader.Parameters.GetParam("_acc_in_event"));
				cmd.Parameters.AddWithValue("@number", reader.Parameters.GetParam("_number"));
				DbUtils.ExecuteNonQueryAndLog(cmd);
				// Clearing is needed because the same command object is reused for a second UPDATE
				// that binds no parameters.
				cmd.Parameters.Clear();
				// Sets UsePinCard from _pin on every access level item whose ReaderAddress is this
				// reader's number.
				cmd.CommandText = string.Format("UPDATE {0} SET {1} = {2} WHERE {3}={4}",
					"axxAccessLevelItem", "UsePinCard", reader.Parameters.GetParamAsInt32("_pin"),
					"ReaderAddress", reader.Number);
				DbUtils.ExecuteNonQueryAndLog(cmd);
                //обновление состояния считывателя
                ((Reader)reader).UpdateState((ActiveState)reader.Parameters.GetParamAsInt32("_active"));
			}
		}

		/// <summary>
		/// Returns true when any IoxWinda controller lists a virtual reader whose _reader_id equals
		/// this reader's IntellectId; the search stops at the first match and gives false when
		/// there is none.
		/// </summary>
		private bool isItElevatorReader(Reader reader)
		{
			foreach (IoxWinda controller in findAllIoxWindas())
				foreach (var toElevator in controller.VirtualReaders)
					if (reader.IntellectId == toElevator.Value.Parameters.GetParam("_reader_id"))
						return true;
			return false;
		}

		/// <summary>
		/// Resets a reader's kdReaders row without deleting it: the active flag, the input and
		/// output numbers and both timezone ids become 0, matched on numRdr.
		/// </summary>
		private void deactivateReader(int number)
		{
			using (MySqlCommand catalogCommand = _dbConnection.CreateCommand())
			{
				catalogCommand.CommandText = string.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12},
							{13} = {14}
							WHERE {15} = {16}",
					"kdReaders",
					"aktywny", 0,
					"numer_wejscia_kontaktron", 0,
					"numer_wejscia_przycisk", 0,
					"numer_wyjscia_alarm", 0,
					"numer_wyjscia_rygiel", 0,
					"blockTimezoneId", 0,
					"unBlockTimezoneId", 0,
					"numRdr", number);
				DbUtils.ExecuteNonQueryAndLog(catalogCommand);
			}
		}

		/// <summary>
		/// Resets an input's sensorsNas row, setting konfWej and blockRdrBits to 0, matched on
		/// numerWej, and leaves the row in place.
		/// </summary>
		private void deactivateInput(int number)
		{
			using (MySqlCommand catalogCommand = _dbConnection.CreateCommand())
			{
				catalogCommand.CommandText = string.Format(@"UPDATE {0} SET
							{1} = {2},
							{3} = {4}
							WHERE {5} = {6}", 
							"sensorsNas", 
							"konfWej", 0,
							"blockRdrBits", 0, 
							"numerWej", number);
				DbUtils.ExecuteNonQueryAndLog(catalogCommand);
			}
		}

		/// <summary>
		/// Routes a reader message by Action. UPDATE_PARAMS is handed off and returns without a
		/// command result. Every other action ends with SendCommandResult, and actions that set no
		/// result, such as INIT, DELETE or an unknown action, send null.
		/// </summary>
		private void handleReaderReact(Msg react)
		{
			if (react.Action == "UPDATE_PARAMS")
			{
				handleUpdateParams(react);
				return;
			}
			// DELETE clears the database row before the switch below removes the reader from
			// _children, because this lookup needs the reader still present.
			if (react.Action == "DELETE")
			{
				var reader = this.findChild<Reader>(react.SourceId);
				if (reader != null)
					deactivateReader((int) reader.Number);
			}
			bool? result = null;
			switch (react.Action)
			{
				case "INIT":
					// INIT adds a new child without looking for an existing one with the same id.
					var child = _childFactory.Create(react, _eventSender);
					_children.Add(child);
					break;
				case "SET_PARAMS":
					result = handleSetParamsForReader(react);
					break;
				case "DISABLE_OBJ":
				case "DELETE":
					var reader = this.findChild<Reader>(react.SourceId);
					if (reader == null)
						break;
					_children.Remove(reader);
					break;
				case "OPEN_FOR_TIME":
				case "OPEN":
				case "CLOSE":
				case "LOCK":
				case "UNLOCK":
					result = sendReaderCommand(react);
					break;
				case "ALLOW_ACCESS":
				case "PROHIBIT_ACCESS":
					result = handleRequestAccessReact(react);
					break;
				case "DELAY_ACCESS_REQUEST":
					result = handleDelayAccessRequest(react);
					break;
				case "EMULATE_PASS":
					result = handleEmulatePass(react);
					break;
				case "CLEAR_ALARMS":
					result = clearAlarms(react);
					break;
			}
			_dataHolder.SendCommandResult(react, result);
		}

		/// <summary>
		/// Sends a ClearAlarmsPacket for the reader's number narrowed to a byte. It returns false
		/// when the reader is unknown or no response comes back, and true otherwise.
		/// </summary>
		private bool? clearAlarms(Msg react)
		{
			Reader reader = this.findChild<Reader>(react.SourceId);
			if (reader == null)
				return false;
			var packet = new ClearAlarmsPacket(1, (byte)reader.Number);
			var resp = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);
			if (resp == null)
				return false;
			return true;
		}

		/// <summary>
		/// Builds an EmulatePassPacket from the message's card and card_bits. It returns false if
		/// the reader is unknown, if card or facility_code does not parse as a ulong, or if no
		/// response arrives. It returns null after a response.
		/// </summary>
		private bool? handleEmulatePass(Msg react)
		{
			var reader = this.findChild<Reader>(react.SourceId);
			if (reader == null)
				return false;
			ulong card;
			if (!ulong.TryParse(react.GetParam("card"), out card))
				return false;
			ulong facilityCode;
			if (!ulong.TryParse(react.GetParam("facility_code"), out facilityCode))
				return false;
			var cardBits = react.GetParamAsByte("card_bits");
			// BitConverter yields the eight bytes of card in the machine's byte order; on a
			// little-endian machine 0x0102 becomes 02 01 00 00 00 00 00 00.
			var card_buff = BitConverter.GetBytes(card);

			var packet = new EmulatePassPacket(1, (byte)reader.Number, cardBits, card_buff);
			var resp = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);
			if (resp == null)
				return false;
			return null;
		}

		/// <summary>
		/// Finds the pending request whose reader matches the message's source type and id and
		/// whose user id equals param1, then sends a DelayAccessPacket with that request's EventId
		/// and the delay_request byte. The request stays in _accessRequestList so it can later be
		/// allowed or refused. The method returns false if nothing matches or no response comes,
		/// and null otherwise.
		/// </summary>
		private bool? handleDelayAccessRequest(Msg react)
		{
			var userId = react.GetParam("param1");
			var delay = react.GetParamAsByte("delay_request");
			var accessRequestStruct = _accessRequestList.Find(ar_ => ar_.Reader.IntellectType == react.SourceType
																&& ar_.Reader.IntellectId == react.SourceId
																&& ar_.User != null
																&& ar_.User.Id == userId);
			if (accessRequestStruct == null)
				return false;
			var packet = new DelayAccessPacket(1, accessRequestStruct.EventId, delay);
			var resp = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);
			if (resp == null)
				return false;
			return null;
		}

		/// <summary>
		/// Answers a pending access request: ALLOW_ACCESS sends a positive response and any other
		/// action a negative one. The request is then removed from _accessRequestList and true is
		/// returned. An unmatched message is logged and yields false.
		/// </summary>
		private bool handleRequestAccessReact(Msg react)
		{
			AccessRequestStruct ar1 = GetAccessRequestByReact(react);
			if (ar1 == null)
			{
				Program.Log.InfoFormat("Unknown user or reader. ReaderId: {0}", react.SourceId);
				return false;
			}
			if (react.Action == "ALLOW_ACCESS")
			{
				// A count of 0 or 1 is sent as 1, while larger counts pass through unchanged, e.g.
				// 3 stays 3.
				var companyReaderCnt = react.GetParamAsByte("double_user_authentication_number");
				sendPositiveAccessRequestResponsePacket(ar1, companyReaderCnt > 1 ? companyReaderCnt : (byte)1);
			}
			else
			{
				// Requests flagged SuspeciousBehavior get the single-byte negative response; all
				// others get the form with four zero arguments.
				if(ar1.SuspeciousBehavior)
				{
					sendNegativeAccessRequestResponsePacket(ar1, 0x01);
				}
				else
				{
					sendNegativeAccessRequestResponsePacket(ar1, 0, 0, 0, 0);
				}
			}
			_accessRequestList.Remove(ar1);
			return true;
		}

		/// <summary>
		/// Looks up a pending request for the message's source reader in four steps, most specific
		/// first. It tries event_id when positive, comparing the first four bytes of EventId as an
		/// unsigned number, then the user id in param1, then the card and facility code parsed from
		/// the message. Last, it takes the first request on that reader. It returns null only when
		/// that reader has no pending request.
		/// </summary>
		private AccessRequestStruct GetAccessRequestByReact(Msg react)
		{
			ulong cardNumber, facilityCode;
			var eventId = react.GetParamAsInt32("event_id");
			var userId = react.GetParam("param1");
			if (eventId > 0)
			{
				var ar = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId
														&& ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == (ulong)eventId);
				if (ar != null)
					return ar;
			}
			if (!String.IsNullOrWhiteSpace(userId))
			{
				var ar = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId
														&& ar_.User != null
														&& ar_.User.Id == userId);
				if (ar != null)
					return ar;
			}

			var success = SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out facilityCode, out cardNumber);
			if(success)
			{
				var ar = _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId
														&& ar_.Card == cardNumber
														&& ar_.FacilityCode == facilityCode);
				if(ar != null)
					return ar;
			}
			return _accessRequestList.Find(ar_ => ar_.Reader.IntellectId == react.SourceId);
		}

		/// <summary>
		/// Output messages first go through handleBaseChildReact; INIT, SET_PARAMS, DISABLE_OBJ and
		/// DELETE return there without a command result. The four switching actions take their
		/// result from sendOutputCommand, and other actions send null.
		/// </summary>
		private void handleOutputReact(Msg react)
		{
			if(handleBaseChildReact<Output>(react))
				return;
			bool? result = null;
			switch(react.Action)
			{
				case "ON":
				case "OFF":
				case "INVERSE":
				case "ON_TIME":
					result = sendOutputCommand(react);
					break;
			}
			_dataHolder.SendCommandResult(react, result);
		}
		
		/// <summary>
		/// Sends a state packet for the output and reports success only when the first byte of the
		/// response's Command equals the output's number. It returns false for an unknown output,
		/// for an output without a number, or when no response comes.
		/// </summary>
		private bool sendOutputCommand(Msg react)
		{
			var output = this.findChild<Output>(react.SourceId);
			if(output == null || output.Number == null)
				return false;

			Packet request;
			switch(react.Action)
			{
				case "ON":
				// ON passes NEVER_NUMBER as the time with count 0; OFF passes 0 for both.
				request = new SetOutputState(1, output.Number.Value, NEVER_NUMBER, 0);
					break;
				case "OFF":
				request = new SetOutputState(1, output.Number.Value, 0, 0);
					break;
				case "INVERSE":
				request = new InverseOutputState(1, output.Number.Value);
					break;
				case "ON_TIME":
					// Values in the message override the output's stored _time and _count, e.g. a
					// message carrying only _time=5 uses 5 together with the stored count.
					var time = react.ContainsParam("_time") ? react.GetParamAsInt32("_time") : output.Parameters.GetParamAsInt32("_time");
					var count = react.ContainsParam("_count") ? react.GetParamAsInt32("_count") : output.Parameters.GetParamAsInt32("_count");
					request = new SetOutputState(1, output.Number.Value, time, count);
					break;
				default:
					// Other actions send nothing and report true.
					return true;
			}
			var resp = executeCommand(request, 3, _dataHolder.IsAllLogLevel);
			if (resp == null)
				return false;

			return resp.Command[0] == output.Number.Value;
		}

		/// <summary>
		/// Replaces the reader's parameters with the message, writes them to the database and
		/// updates the controller's reader settings. If _number, _use_4rs or _active changed,
		/// compared as strings, the whole controller configuration is also resent after a 100 ms
		/// pause. Any exception is logged and gives false.
		/// </summary>
		private bool? handleSetParamsForReader(Msg react)
		{
			var reader = this.findChild<Reader>(react.SourceId);
			if (reader == null)
				return false;
			// This is taken before the writes and passed by reference to sendControllerCfg.
			var now = DateTime.Now;
			var needToResend = react.GetParam("_number") != reader.Parameters.GetParam("_number")
							|| react.GetParam("_use_4rs") != reader.Parameters.GetParam("_use_4rs")
							|| react.GetParam("_active") != reader.Parameters.GetParam("_active");
			// This must come after needToResend is computed, since it overwrites the values being
			// compared.
			reader.Parameters = react;
			try
			{
				writeReaderSettings(reader);
				updateReaderSettingsInController();
				if (needToResend)
				{
					Thread.Sleep(100);
					sendControllerCfg(ref now);
				}
				return true;
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed set params for reader. Exception: {0}", ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Stores the door command as a pending order in the reader's kdReaders row. rozkaz gets
		/// the code that READER_REACT_TO_CODE maps from the action, and rozkaz_id gets user_id.
		/// kdUpdateConf is then flagged through DbUtils.UpdateField, whose result is returned.
		/// Exceptions are logged and give false.
		/// </summary>
		private bool? sendReaderCommand(Msg react)
		{
			Reader reader = this.findChild<Reader>(react.SourceId);
			if (reader == null)
				return false;
			// A BLOCKED reader or one whose Active value is 0 gets null and nothing is written.
			if (reader.Active == ActiveState.BLOCKED || (int)reader.Active == 0)
				return null;
			try
			{
				using (MySqlCommand cmd = _dbConnection.CreateCommand())
				{
					cmd.CommandText = String.Format("UPDATE {0} SET {1}={2}, {3}=@rozkaz_id WHERE {4}={5}",
						"kdReaders", "rozkaz", READER_REACT_TO_CODE[react.Action], "rozkaz_id", "numRdr", reader.Number);
					cmd.Parameters.AddWithValue("@rozkaz_id", react.GetParamAsInt32("user_id"));
					DbUtils.ExecuteNonQueryAndLog(cmd);
				}
				return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to send reader command. Exception: {0}", ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Routes an input message. DELETE clears the database row first, while the input is still
		/// in _children. UPDATE_PARAMS is handed off with no command result. Of the actions
		/// handleBaseChildReact handles, only SET_PARAMS goes on, so the new parameters are already
		/// stored on the input when handleSetParamsForInput writes them.
		/// </summary>
		private void handleInputReact(Msg react)
		{
			if (react.Action == "DELETE")
			{
				var input = this.findChild<Input>(react.SourceId);
				if (input != null)
					deactivateInput((int) input.Number);
			}
			if(react.Action == "UPDATE_PARAMS")
			{
				handleUpdateParams(react);
				return;
			}
			if(handleBaseChildReact<Input>(react))
			{
				if(react.Action != "SET_PARAMS")
					return;
			}
			bool? result = null;
			switch(react.Action)
			{
				case "SET_PARAMS":
					result = handleSetParamsForInput(react);
					break;
				case "HANDLE_ALARM":
					// Reports failure if no input has this id.
					var alarmInput = this.findChild<Input>(react.SourceId);
					if (alarmInput == null)
					{
						result = false;
						break;
					}
					// The result stays null here, so a handled alarm is reported with a null
					// result.
					alarmInput.HandleAlarm();
					break;
			}
			_dataHolder.SendCommandResult(react, result);
		}

		/// <summary>
		/// Writes the input's settings to the database and pushes them to the controller. It
		/// returns false for an unknown input, or on any exception, which is logged.
		/// </summary>
		private bool? handleSetParamsForInput(Msg msg)
		{
			Input input = this.findChild<Input>(msg.SourceId);
			if(input == null)
				return false;

			try
			{
				writeInputSettings(input);
				updateInputSettingsInController();
				return true;
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to set params for input. Exception: {0}", ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Applies the life-cycle actions shared by all child types and returns true when it
		/// handled one. INIT creates and adds a child, SET_PARAMS replaces a child's parameters,
		/// and DISABLE_OBJ and DELETE remove it. A missing child is ignored. Any other action
		/// returns false so the caller can deal with it.
		/// </summary>
		private bool handleBaseChildReact<T>(Msg msg) where T : BaseChild
		{
			switch(msg.Action)
			{
				case "INIT":
					var child = _childFactory.Create(msg, _eventSender);
					_children.Add(child);
					break;
				case "SET_PARAMS":
					var input = this.findChild<T>(msg.SourceId);
					if(input != null)
						input.Parameters = msg;
					break;
				case "DISABLE_OBJ":
				case "DELETE":
					var child1 = this.findChild<T>(msg.SourceId);
					if(child1 != null)
						_children.Remove(child1);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Rebuilds the object tree from the tables, readers first, because inputs need the
		/// reader-number-to-id map that step returns. Events are collected and sent only after both
		/// reads succeed. On an exception it logs, sends nothing and returns false.
		/// </summary>
		private bool sync()
		{
			var updateEvents = new List<Msg>();
			try
			{
				var readersNumberToId = syncReaders(updateEvents);

				syncInputs(updateEvents, readersNumberToId);
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to sync. Exeption was thrown: {0}", ex.ToString());
				return false;
			}
			updateEvents.ForEach(ev => _dataHolder.SendEvent(ev));
			return true;
		}

		/// <summary>
		/// For each kdReaders row, builds a parameter set and a create-object message whose id is
		/// SourceId.number, and records number to id in the result. It then adds a delete message
		/// for every known reader whose number no row returned. Rows for readers not yet known also
		/// get a generated name.
		/// </summary>
		private Dictionary<int, string> syncReaders(List<Msg> updateEvents)
		{
			var result = new Dictionary<int, string>();
			using (MySqlCommand catalogCommand = _dbConnection.CreateCommand())
			{
				var str = "";
				// With PIC version "2" only rows with id 1 to 4 are read; known readers whose
				// number is not among them get delete messages below.
				if (GetPicVersion() == "2")
					str = String.Format(" where {0} >= 1 and {0} <= 4", "id");
				catalogCommand.CommandText = String.Format("select * from {0}{1}", "kdReaders", str);
				using (var sqlDataReader = catalogCommand.ExecuteReader())
				{
					while (sqlDataReader.Read())
					{
						var dictionary = new Dictionary<string, object>();
						var number = Convert.ToInt32(sqlDataReader["numRdr"].ToString());
						dictionary.Add("_number", sqlDataReader["numRdr"].ToString());
						dictionary.Add("_active", sqlDataReader["aktywny"].ToString());
						dictionary.Add("_output", sqlDataReader["numer_wyjscia_rygiel"].ToString());
						dictionary.Add("_alarm_output", sqlDataReader["numer_wyjscia_alarm"].ToString());
						dictionary.Add("_output_time", sqlDataReader["czas_rygla"].ToString());
						dictionary.Add("_alarm_output_time", sqlDataReader["czas_alarmu"].ToString());
						dictionary.Add("_hold_time", sqlDataReader["czas_na_zamkniecie_drzwi"].ToString());
						dictionary.Add("_input", sqlDataReader["numer_wejscia_kontaktron"].ToString());
						dictionary.Add("_button", sqlDataReader["numer_wejscia_przycisk"].ToString());
						dictionary.Add("_enable_pass_wait", sqlDataReader["waitOnPass_En"].ToString());
						dictionary.Add("_wait_for_pass", sqlDataReader["waitOnPass_LogWait"].ToString());
						dictionary.Add("_access_without_pass", sqlDataReader["waitOnPass_LogNotPass"].ToString());
						dictionary.Add("_beepOnAlarm", sqlDataReader["beepOnAlarm"].ToString());
						dictionary.Add("_delay_for_log", sqlDataReader["czas_na_zamkniecie_log_delay"].ToString());
						dictionary.Add("_beepOnAccessGranted", sqlDataReader["beepOnAccessGranted"].ToString());
						dictionary.Add("_closeRelayAfterOpenOrClose", sqlDataReader["closeRelayAfterOpenOrClose"].ToString());
						dictionary.Add("_closeRelayDelayTime", sqlDataReader["closeRelayDelayTime"].ToString());
						dictionary.Add("_hold_time_when_unlocked", sqlDataReader["czas_na_zamkniecie_drzwi_otwarcie_na_stale"].ToString());
						dictionary.Add("_alarmAndLogOnForceDoor", sqlDataReader["alarmAndLogOnForceDoor"].ToString());
						dictionary.Add("_cancelAlarmsIfPossible", sqlDataReader["cancelAlarmsIfPossible"].ToString());
						dictionary.Add("_blockTimezoneId", sqlDataReader["blockTimezoneId"].ToString());
						dictionary.Add("_unBlockTimezoneId", sqlDataReader["unBlockTimezoneId"].ToString());
						dictionary.Add("_onlineComEnable", sqlDataReader["onlineComEnable"].ToString());
						dictionary.Add("_onlineComReqTime", sqlDataReader["onlineComReqTime"].ToString());
						dictionary.Add("_onlineComWhatToDoAfterTime", sqlDataReader["onlineComWhatToDoAfterTime"].ToString());
						dictionary.Add("_pinOnOtherReader", sqlDataReader.GetStringSafe("pinOnOtherReader"));

						if (findReaderByAddress(number) == null)
						{
							// Version "2" prints the number as is and other versions pad it to two
							// digits, e.g. SourceId 5 and number 7 end in "5.7" or "5.07".
							var name = string.Format(GetPicVersion() == "2" ? "{0} {1} {2}.{3}" : "{0} {1} {2}.{3:D2}",
								Properties.Resources.Cyrovex, Properties.Resources.Reader, _dataHolder.Params.Value.SourceId, number);
							dictionary.Add("name", name);
							dictionary.Add("objname", name);
						}
						var childIntellectId = getNewChildIntellectId(number);
						result[number] = childIntellectId;
						updateEvents.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage("MELSANIA_READER",
							childIntellectId, _dataHolder.Params.Value.SourceId, dictionary));
					}
					foreach (var child in findAllReaders())
					{
						if (!result.ContainsKey(child.Number.Value))
							updateEvents.Add(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(child.IntellectType, child.IntellectId));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads sensorsNas rows with id up to 16 for PIC version "2" and up to 20 otherwise. It
		/// sends a create message per input with its number, mode and linked readers, and a delete
		/// message for each known input whose number was not read.
		/// </summary>
		private void syncInputs(List<Msg> updateEvents, Dictionary<int, string> readersNumberToId)
		{
			using (MySqlCommand catalogCommand = _dbConnection.CreateCommand())
			{
				catalogCommand.CommandText = String.Format("select * from {0} where {1} <= {2}", "sensorsNas", 
					"id", GetPicVersion() == "2" ? 16 : 20);
				using (var sqlDataReader = catalogCommand.ExecuteReader())
				{
					var inputNumbers = new List<int>();
					while (sqlDataReader.Read())
					{
						var dictionary = new Dictionary<string, object>();
						var number = Convert.ToInt32(sqlDataReader["numerWej"].ToString());
						inputNumbers.Add(number);
						dictionary.Add("_number", sqlDataReader["numerWej"].ToString());
						dictionary.Add("_mode", sqlDataReader["konfWej"].ToString());

						if (findInputByAddress(number) == null)
						{
							var name = String.Format("{0} {1} {2}.{3:D2}", 
								Properties.Resources.Cyrovex, Properties.Resources.Input, _dataHolder.Params.Value.SourceId, number);
							dictionary.Add("name", name);
							dictionary.Add("objname", name);
						}

						// Bit i of blockRdrBits links reader number i+1, kept only if that reader
						// was synced, and the links are listed as numbered READER.id.n and
						// READER.type.n pairs with counts. E.g. bits 0b101 with readers 1 and 3
						// synced give READER.id.0 for reader 1, READER.id.1 for reader 3 and
						// counts of 2.
						var blockRdrBits = Convert.ToInt32(sqlDataReader["blockRdrBits"].ToString());
						var j = 0;
						for (var i = 0; i < MAX_READER_ADDR; i++)
						{
							string readerId;
							if (!BitUtils.GetBit(blockRdrBits, i) || !readersNumberToId.TryGetValue(i + 1, out readerId))
								continue;
							var str = String.Format("READER.id.{0}", j);
							dictionary[str] = readerId;
							str = String.Format("READER.type.{0}", j);
							dictionary[str] = "MELSANIA_READER";
							++j;
						}
						dictionary["READER.id.count"] = j;
						dictionary["READER.type.count"] = j;

						updateEvents.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage("MELSANIA_INPUT",
							getNewChildIntellectId(number), _dataHolder.Params.Value.SourceId, dictionary));
					}
					foreach(var child in findAllInputs())
					{
						if (!inputNumbers.Contains(child.Number.Value))
							updateEvents.Add(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(child.IntellectType, child.IntellectId));
					}
					
				}
			}
		}

		/// <summary>
		/// Child ids join the controller's SourceId and the child number with a dot, e.g. SourceId
		/// "12" and number 3 give "12.3".
		/// </summary>
		private string getNewChildIntellectId(int childNumber)
		{
			return String.Format("{0}.{1}", _dataHolder.Params.Value.SourceId, childNumber);
		}

		/// <summary>
		/// Takes _tcp_resp_timeout and _tcp_packet_timeout from the parameters, with
		/// TCP_DEFAULT_TIMEOUT as the default for both, and passes them to the overload that does
		/// the reading.
		/// </summary>
		private Packet readResponse(Packet request)
		{
			return readResponse(request, _dataHolder.TryGetPositiveIntegerParam("_tcp_resp_timeout", TCP_DEFAULT_TIMEOUT),
				_dataHolder.TryGetPositiveIntegerParam("_tcp_packet_timeout", TCP_DEFAULT_TIMEOUT));
		}
	}
}
