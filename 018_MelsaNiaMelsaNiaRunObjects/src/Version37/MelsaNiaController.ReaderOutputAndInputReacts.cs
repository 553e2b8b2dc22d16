/*
 * Applies changes to a controller's readers, inputs, outputs, alarm zones and elevator group from
 * incoming react messages (`Msg`), and reports each outcome through
 * `_dataHolder.SendCommandResult`. Reader and input settings are written as UPDATE statements on
 * the shared `_dbConnection`, zone and input block commands are queued as INSERTs into kolejka,
 * and door, output and access commands are sent as packets through `executeCommand`. The in-memory
 * child list `_children` is kept in step with INIT, SET_PARAMS, DISABLE_OBJ and DELETE reacts.
 * Before a child leaves that list on DELETE, its database row is deactivated while the child can
 * still be found.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Config;
using MelsaNia.MelsaNiaRun.MelsaNiaRunConst;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version37.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.WebApi;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		/// <summary>
		/// Writes every stored setting of one reader into its row, matched by numRdr, then writes
		/// the reader's PIN flag to the access level items and updates the reader's in-memory
		/// active state.
		/// </summary>
		private void writeReaderSettings(BaseChild reader)
		{
			// A missing or non-numeric timezone parameter becomes 0 rather than throwing.
			int blockTimezoneId;
			blockTimezoneId = Int32.TryParse(reader.Parameters.GetParam("_blockTimezoneId"), out blockTimezoneId)
				? blockTimezoneId : 0;
			int unBlockTimezoneId;
			unBlockTimezoneId = Int32.TryParse(reader.Parameters.GetParam("_unBlockTimezoneId"), out unBlockTimezoneId)
				? unBlockTimezoneId : 0;

			// A value of 0 is written below as the SQL literal NULL instead of a reader number.
			var pinOnOtherRdr = reader.Parameters.GetParamAsInt32("_pinOnOtherReader");

			// When _ignore_link_lost is set the threshold is 0. Otherwise a stored 0 becomes 5, so
			// 0 gives 5 and 12 stays 12.
			var readerConnectedCurrentThreshold = reader.Parameters.GetParamAsBool("_ignore_link_lost") ? 0
				: reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold") == 0 ? 5
				: reader.Parameters.GetParamAsInt32("_readerConnectedCurrentThreshold");

			using (MySqlCommand query = _dbConnection.CreateCommand())
			{
				// The format call fills placeholders 0 to 72, with 73 arguments after the text.
				// Integers and NULL are put straight into the text, while values read as raw
				// strings are bound as @ parameters.
				query.CommandText = string.Format(@"UPDATE {0} SET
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
							{55} = {56},
							{57} = {58},
							{59} = {60},
							{61} = {62},
							{63} = {64},
							{65} = {66},
							{67} = {68},
							{69} = {70}
							WHERE {71} = {72}", 
					READERS_TABLE_NAME,
					READERS_ACTIVE_COL_NAME, "@active",
					ON_READER_ACTIVATE_OUTPUT_COL_NAME, "@output",
					ON_READER_ACTIVATE_ALARM_OUTPUT_COL_NAME, "@alarmOutput",
					ON_READER_ACTIVATE_OUTPUT_TIME_COL_NAME, "@outputTime",
					ON_READER_ACTIVATE_ALARM_OUTPUT_TIME_COL_NAME, "@alarmOutputTime",
					ON_CLOSED_DOORS_READER_SHOULD_WAIT_COL_NAME, "@holdTime",
					READER_CONTACT_INPUT_NUMBER_COL_NAME, "@input",
					READER_BUTTON_INPUT_NUMBER_COL_NAME, "@button",
					"kod_zdarzenia_upr", "@accInEvent",
					WAIT_ON_PASS_ENABLE_COL_NAME, reader.Parameters.GetParamAsInt32("_enable_pass_wait"),
					WAIT_ON_PASS_LOG_WAIT_COL_NAME, reader.Parameters.GetParamAsInt32("_wait_for_pass"),
					WAIT_ON_PASS_LOG_NOT_PASS_COL_NAME, reader.Parameters.GetParamAsInt32("_access_without_pass"),
					WAIT_ON_PASS_TIME_COL_NAME, reader.Parameters.GetParamAsInt32("_output_time"),
					BEEP_ON_ALARM_COL_NAME, reader.Parameters.GetParamAsInt32("_beepOnAlarm"),
					TIME_TO_LOG_DELAY_COL_NAME, reader.Parameters.GetParamAsInt32("_delay_for_log"),
					BEEP_ON_ACCESS_ALLOWED_COL_NAME, reader.Parameters.GetParamAsInt32("_beepOnAccessGranted"),
					HOLD_DOOR_OPEN_COL_NAME, reader.Parameters.GetParamAsInt32("_hold_time_when_unlocked"),
					ELEVATOR_READER_COL_NAME, isItElevatorReader((Reader)reader),
					ALARM_AND_LOG_DOOR_BREAK_IGNORE_FLAG_COL_NAME, reader.Parameters.GetParamAsInt32("_alarmAndLogOnForceDoor"),
					CLOSE_RELAY_AFTER_OPEN_OR_CLOSE, reader.Parameters.GetParamAsInt32("_closeRelayAfterOpenOrClose"),
					CLOSE_RELAY_DELAY_TIME, reader.Parameters.GetParamAsInt32("_closeRelayDelayTime"),
					CANCEL_ALARMS_IF_POSSIBLE, reader.Parameters.GetParamAsInt32("_cancelAlarmsIfPossible"),
					RDR_BLOCK_TIMEZONE_ID_COL_NAME, blockTimezoneId,
					READER_UNBLOCK_TIMEZONE_ID_COL_NAME, unBlockTimezoneId,
					ONLINE_COM_ENABLE_COL_NAME,
					reader.Parameters.GetParamAsInt32("_onlineComEnable") == 0 ? 0 : 1,
					ON_RCP_DISC_REQ_TIME_COL_NAME, reader.Parameters.GetParamAsInt32("_onlineComReqTime"),
					ON_RCP_DISC_WHAT_TO_DO_AFT_TIME_COL_NAME,
					reader.Parameters.GetParamAsInt32("_onlineComWhatToDoAfterTime"),
					READER_PIN_ON_OTHER_READER, pinOnOtherRdr == 0 ? "NULL" : pinOnOtherRdr.ToString(),
					READER_MODE_COL_NAME, reader.Parameters.GetParamAsInt32("_arm_zone"),
					"rcpDefaultMode", "@accInEvent",
					READER_CONNECTED_CURRENT_THRESHOLD_NAME, readerConnectedCurrentThreshold,
					READER_ACCESS_FOR_ALL_CARDS_COL_NAME, reader.Parameters.GetParamAsInt32("_accessAllowedForAllCards"),
					READER_BISTABLE_MODE, "0",
					READER_EVACUATION_INPUT, reader.Parameters.GetParamAsInt32("_evacuationInput"),
					"otherEventForButton", "NULL",
					"numRdr", "@number");
				// These ten parameters carry the unconverted string parameters. @accInEvent is
				// referenced twice in the text, for kod_zdarzenia_upr and for rcpDefaultMode, so
				// both columns get the same value.
				query.Parameters.AddWithValue("@active", reader.Parameters.GetParam("_active"));
				query.Parameters.AddWithValue("@output", reader.Parameters.GetParam("_output"));
				query.Parameters.AddWithValue("@alarmOutput", reader.Parameters.GetParam("_alarm_output"));
				query.Parameters.AddWithValue("@outputTime", reader.Parameters.GetParam("_output_time"));
				query.Parameters.AddWithValue("@alarmOutputTime", reader.Parameters.GetParam("_alarm_output_time"));
				query.Parameters.AddWithValue("@holdTime", reader.Parameters.GetParam("_hold_time"));
				query.Parameters.AddWithValue("@input", reader.Parameters.GetParam("_input"));
				query.Parameters.AddWithValue("@button", reader.Parameters.GetParam("_button"));
				query.Parameters.AddWithValue("@accInEvent", reader.Parameters.GetParam("_acc_in_event"));
				query.Parameters.AddWithValue("@number", reader.Parameters.GetParam("_number"));

				// The second statement reuses the same command object with new text. It sets
				// UsePinCard from _pin where ReaderAddress equals the reader number.
				DbUtils.ExecuteNonQueryAndLog(query);

				query.CommandText = string.Format(@"UPDATE {0} SET {1} = {2} WHERE {3}={4}", ACCESS_LEVEL_ITEMS_TABLE_NAME,
					"UsePinCard", reader.Parameters.GetParamAsInt32("_pin"), "ReaderAddress", reader.Number);

				DbUtils.ExecuteNonQueryAndLog(query);

				((Reader)reader).UpdateState((ActiveState)reader.Parameters.GetParamAsInt32("_active"));
			}
		}

		/// <summary>
		/// Returns a reader type code. It gives 4 when a dop/cop type is set and _kone_type is 4, 2
		/// for the group DOP type, 3 for any other non-empty dop/cop type, 1 when the reader is a
		/// virtual reader of an IoxWinda, and 0 otherwise.
		/// </summary>
		private int isItElevatorReader(Reader reader)
		{
			var type = reader.Parameters.GetParamAsInt32("_kone_type");

			var dopCopType = reader.Parameters.GetParam("_dop_cop_type");
			// The dop/cop checks come first, so a reader with a dop/cop type never reaches the
			// IoxWinda search.
			if (!string.IsNullOrEmpty(dopCopType))
			{
				if (type == 4)
					return 4;
				if (dopCopType == "MELSANIA_KONE_GROUP_DOP")
					return 2;

				return 3;
			}

			// Matches this reader's IntellectId against the _reader_id parameter of each virtual
			// reader of every IoxWinda. The first match returns 1.
			var ioxWindas = findAllIoxWindas();
			foreach (IoxWinda iox in ioxWindas)
				foreach (var item in iox.VirtualReaders)
					if (reader.IntellectId == item.Value.Parameters.GetParam("_reader_id"))
						return 1;

			return 0;
		}

		/// <summary>
		/// Zeroes the activity, input, button, output, timezone, default mode and online flags of
		/// the reader row matched by numRdr, and sets the PIN-on-other-reader column to NULL.
		/// </summary>
		private void deactivateReader(int number)
		{
			using (MySqlCommand query = _dbConnection.CreateCommand())
			{
				query.CommandText =
					string.Format(
						@"UPDATE {0} SET
							{1} = {2},
							{3} = {4},
							{5} = {6},
							{7} = {8},
							{9} = {10},
							{11} = {12},
							{13} = {14},
							{15} = {16},
							{17} = {18},
							{19} = {20} 
							WHERE {21} = {22}", READERS_TABLE_NAME,
						READERS_ACTIVE_COL_NAME, 0,
						READER_CONTACT_INPUT_NUMBER_COL_NAME, 0,
						READER_BUTTON_INPUT_NUMBER_COL_NAME, 0,
						ON_READER_ACTIVATE_ALARM_OUTPUT_COL_NAME, 0,
						ON_READER_ACTIVATE_OUTPUT_COL_NAME, 0,
						RDR_BLOCK_TIMEZONE_ID_COL_NAME, 0,
						READER_UNBLOCK_TIMEZONE_ID_COL_NAME, 0,
						"rcpDefaultMode", 0,
						ONLINE_COM_ENABLE_COL_NAME, 0,
						READER_PIN_ON_OTHER_READER, "NULL",
						"numRdr", number);

				DbUtils.ExecuteNonQueryAndLog(query);
			}
		}

		/// <summary>
		/// Clears the active flag and the reader block flag of the input row matched by numerWej.
		/// </summary>
		private void deactivateInput(int number)
		{
			using (MySqlCommand query = _dbConnection.CreateCommand())
			{
				query.CommandText =
					string.Format(
						@"UPDATE {0} SET
							{1} = {2},
							{3} = {4}
							WHERE {5} = {6}", 
						INPUTS_TABLE_NAME, 
						// kontrolka - nie uzywane - 0
						INPUTS_IS_ACTIVE_COL_NAME, 0, 
						// Блокировка кардридера = 0
						INPUT_BLOCK_READER_COL_NAME, 0,
						"numerWej", number);

				DbUtils.ExecuteNonQueryAndLog(query);
			}
		}

		/// <summary>
		/// Dispatches reader reacts. Every action except UPDATE_PARAMS ends by reporting
		/// reactResult, which stays null for INIT, DISABLE_OBJ, DELETE and any unlisted action.
		/// </summary>
		private void handleReaderReact(DRAREREX.Misc.Msg react)
		{
			// UPDATE_PARAMS returns early, so no command result is sent for it here.
			if (react.Action == "UPDATE_PARAMS")
			{
				handleUpdateParams(react);
				return;
			}

			// The row is deactivated before the switch below removes the reader from `_children`,
			// because afterwards `findChild` would no longer find it.
			if (react.Action == "DELETE")
			{
				var reader = findChild<Reader>(react.SourceId);
				if (reader != null)
					deactivateReader(reader.Number.Value);
			}
			
			bool? reactResult = null;
			switch (react.Action)
			{
				case "INIT":
					var reader = _childFactory.Create(react, _eventSender);
					_children.Add(reader);
					break;

				// An unknown reader is reported as false instead of the null result that INIT and
				// DELETE produce.
				case "SET_PARAMS":
					if (this.findChild<Reader>(react.SourceId) == null)
					{
						reactResult = false;
						break;
					}

					reactResult = handleSetParamsForReader(react);
					break;

				case "DISABLE_OBJ":
				case "DELETE":
					var r = this.findChild<Reader>(react.SourceId);
					if (r == null)
						break;

					_children.Remove(r);
					break;

				// All five door actions share one database path, and the action picks the command
				// code from `READER_REACT_TO_CODE`.
				case "OPEN_FOR_TIME":
				case "OPEN":
				case "CLOSE":
				case "LOCK":
				case "UNLOCK":
					reactResult = sendReaderCommand(react);
					break;
					
				case "ALLOW_ACCESS":
				case "PROHIBIT_ACCESS":
					reactResult = handleRequestAccessReact(react);
					break;
				
				case "DELAY_ACCESS_REQUEST":
					reactResult = handleDelayAccessRequest(react);
					break;

				case "EMULATE_PASS":
					reactResult = handleEmulatePass(react);
					break;

				case "CLEAR_ALARMS":
					reactResult = clearAlarms(react);
					break;
			}

			_dataHolder.SendCommandResult(react, reactResult);
		}

		/// <summary>
		/// Sends a clear-alarms packet to the reader's number. Only when the controller answers
		/// does it reset `DoorWasCracked` and return true.
		/// </summary>
		private bool? clearAlarms(DRAREREX.Misc.Msg react)
		{
			var reader = findChild<Reader>(react.SourceId);
			if (reader == null)
				return false;	

			var packet = new ClearAlarmsPacket(1, (byte)reader.Number);
			// A null response from `executeCommand` counts as a failed send.
			if (executeCommand(packet, 3, _dataHolder.IsAllLogLevel) == null)
				return false;

			DoorWasCracked = false;
			return true;
		}

		/// <summary>
		/// Parses the card and facility code and sends an emulated card read for the reader.
		/// Success returns null rather than true.
		/// </summary>
		private bool? handleEmulatePass(DRAREREX.Misc.Msg react)
		{
			var reader = findChild<Reader>(react.SourceId);
			if (reader == null)
				return false;

			ulong card_number;
			if (!ulong.TryParse(react.GetParam("card"), out card_number))
				return false;

			ulong facility_code;
			if (!ulong.TryParse(react.GetParam("facility_code"), out facility_code))
				return false;

			var card_bits_count = react.GetParamAsByte("card_bits");
			// `BitConverter.GetBytes` on a ulong gives 8 bytes in the machine's byte order. The
			// card_bits count is passed separately in the packet.
			var card_bits = BitConverter.GetBytes(card_number);

			var packet = new EmulatePassPacket(1, (byte)reader.Number, card_bits_count, card_bits);
			if (executeCommand(packet, 3, _dataHolder.IsAllLogLevel) == null)
				return false;

			return null;
		}

		/// <summary>
		/// Finds the pending access request from this reader's type and id for the given user and
		/// asks the controller to delay it, using the request's EventId.
		/// </summary>
		private bool? handleDelayAccessRequest(DRAREREX.Misc.Msg react)
		{
			string userId = react.GetParam("param1");
			byte delayRequest = react.GetParamAsByte("delay_request");

			AccessRequestStruct accessRequestStruct =_accessRequestList.Find((ar_) =>
			{
				return
					ar_.Reader.IntellectType == react.SourceType
					&& ar_.Reader.IntellectId == react.SourceId
					&& ar_.User != null
					&& ar_.User.Id == userId;
			});

			// The request stays in `_accessRequestList` after the delay, so a later ALLOW_ACCESS
			// or PROHIBIT_ACCESS can still find it.
			if (accessRequestStruct == null)
				return false;

			var packet = new DelayAccessPacket(1, accessRequestStruct.EventId, delayRequest);
			if (executeCommand(packet, 3, _dataHolder.IsAllLogLevel) == null)
				return false;

			return null;
		}

		/// <summary>
		/// Answers a pending access request as allowed or prohibited and then removes it, so each
		/// request is answered once.
		/// </summary>
		private bool handleRequestAccessReact(DRAREREX.Misc.Msg react)
		{
			var accessRequestStruct = GetAccessRequestByReact(react);
			if (accessRequestStruct == null)
			{
				Program.Log.InfoFormat("Unknown user or reader. ReaderId: {0}", react.SourceId);
				return false;
			}

			if (react.Action == "ALLOW_ACCESS")
			{
				// A user count of 0 or 1 is sent as 1, and larger values are sent unchanged, so 3
				// stays 3.
				var customUserCount = react.GetParamAsByte("double_user_authentication_number");
				sendPositiveAccessRequestResponsePacket(accessRequestStruct,
					customUserCount > 1 ? customUserCount : (byte)1);
			}
			else if (accessRequestStruct.SuspeciousBehavior)
			{
				// A request flagged `SuspeciousBehavior` gets the one-argument negative response.
				// Any other refusal sends four zero bytes.
				sendNegativeAccessRequestResponsePacket(accessRequestStruct, 1);
			}
			else
			{
				sendNegativeAccessRequestResponsePacket(accessRequestStruct, (byte) 0, (byte) 0, (byte) 0, (byte) 0);
			}

			_accessRequestList.Remove(accessRequestStruct);
			return true;
		}

		/// <summary>
		/// Looks for the pending request in a fixed order: by event id, then by user id, then by
		/// card and facility code. Each search is limited to the react's reader. If none matches,
		/// it takes the first request from that reader, and it returns null only when the reader
		/// has no pending request.
		/// </summary>
		private AccessRequestStruct GetAccessRequestByReact(DRAREREX.Misc.Msg react)
		{
			ulong cardNumber;
			ulong facilityCode;

			var eventId = react.GetParamAsInt32("event_id");
			var userId = react.GetParam("param1");

			// Search by event id
			if (eventId > 0)
			{
				// The event id is compared with the first 4 bytes of the stored EventId read as an
				// unsigned 32-bit value. An event_id of 0 or less skips this search.
				var request = _accessRequestList.Find((ar_) => ar_.Reader.IntellectId == react.SourceId && ByteUtils.ConvertArrayToUInt32(ar_.EventId, 0, 4) == eventId);
				if (request != null)
					return request;
			}

			if (!string.IsNullOrWhiteSpace(userId))
			{
				var request = _accessRequestList.Find((ar_) => ar_.Reader.IntellectId == react.SourceId && ar_.User != null && ar_.User.Id == userId);
				if (request != null)
					return request;
			}

			// The card search runs only when the card converter can extract both the facility code
			// and the card number from the message.
			if (SprParser.Get().CardConverter.GetFacilityAndCardFromMsg(react, out facilityCode, out cardNumber))
			{
				var request = _accessRequestList.Find((ar_) => ar_.Reader.IntellectId == react.SourceId && ar_.Card == cardNumber && ar_.FacilityCode == facilityCode);
				if (request != null)
					return request;
			}

			return _accessRequestList.Find((ar_) => ar_.Reader.IntellectId == react.SourceId);
		}

		/// <summary>
		/// Runs ARM, DISARM and CLEAR_ALARMS or SEND_CFG for a zone and reports the result with the
		/// controller's name appended. Any other action reports null.
		/// </summary>
		private void handleZoneReact(DRAREREX.Misc.Msg react)
		{
			bool? reactResult = null;
			switch (react.Action)
			{
				case "ARM":
				case "DISARM":
				case "CLEAR_ALARMS":
					reactResult = handleArmZoneReacts(react);
					break;
				case "SEND_CFG":
					reactResult = handleWriteZoneConfigReact(react);
					break;
			}

			_dataHolder.SendCommandResult(react, reactResult, "- " + _dataHolder.Params.Value.GetParam("name"));
		}

		/// <summary>
		/// Handles elevator group commands only when the react comes from the group set in this
		/// controller's _kone_group parameter.
		/// </summary>
		private void handleKoneGroupReact(DRAREREX.Misc.Msg react)
		{
			if (react.SourceId != _dataHolder.Params.Value.GetParam("_kone_group"))
				return;

			// `delayDissconnection(20)` is called before any group command is sent.
			delayDissconnection(20);

			bool? reactResult = null;
			try
			{
				switch (react.Action)
				{
					case "SEND_CFG":
						// SEND_CFG reports its start event first. Its result is true whenever
						// `sendKoneCfg` returns without throwing.
						_dataHolder.SendCmdStartEvent(react, null);
						sendKoneCfg();
						reactResult = true;
						break;
					case "SEND_GLOBAL_DOP_MASK":
						reactResult = sendDopGlobalMask(react);
						break;
					case "CLEAR_GLOBAL_DOP_MASK":
						reactResult = clearDopGlobalMask(react);
						break;
					case "SEND_GLOBAL_COP_MASK":
						reactResult = sendCopGlobalMask(react);
						break;
					case "CLEAR_GLOBAL_COP_MASK":
						reactResult = clearCopGlobalMask(react);
						break;
					case "DISCONNECT_WITH_CONTROLLERS":
						reactResult = disconnectWithEvriDors(react);
						break;
					case "DOP_SEND_MASK":
						reactResult = sendDopSpecMask();
						break;
					case "DOP_CLEAR_MASK":
						reactResult = clearDopSpecMask();
						break;
					case "COP_SEND_MASK":
						reactResult = sendCopSpecMask();
						break;
					case "COP_CLEAR_MASK":
						reactResult = clearCopSpecMask();
						break;
				}
			}
			catch (Exception e)
			{
				// An exception from any group command becomes a false result instead of escaping,
				// so a result is still sent below.
				Program.Log.InfoFormat("Failed to send kone config. Ex: {0}", e);
				reactResult = false;
			}

			_dataHolder.SendCommandResult(react, reactResult, _dataHolder.Params.Value.SourceId);
		}

		/// <summary>
		/// Обработка реакции для настроек сигнализационной зоны
		/// </summary>
		private bool? handleWriteZoneConfigReact(DRAREREX.Misc.Msg react)
		{
			// The zone's inputs and outputs configuration is removed before the new zone
			// configuration is sent. If removal fails, nothing is sent.
			DRAREREX.Misc.Msg zone;

			if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out zone))
			{
				Program.Log.InfoFormat("Failed to write zone settings. Zone: {0}", react);
				return false;
			}

			if (!removeZoneInputsAndOutputsConfig(zone))
				return false;

			return sendZoneConfig(zone);
		}

		/// <summary>
		/// Queues an arm, disarm or clear-alarms command for a zone in kolejka, with the command
		/// code chosen by action, the zone number and the react's user_id.
		/// </summary>
		private bool? handleArmZoneReacts(DRAREREX.Misc.Msg react)
		{
			DRAREREX.Misc.Msg zone;

			if (!ZoneStorage.Instance.TryGetZoneSettings(react.SourceId, out zone))
				return false;

			int zoneId = zone.GetParamAsInt32("_number");
			// A zone without a _number parameter reads as 0 and is rejected.
			if (zoneId == 0)
				return false;

			// A zone that is not tied to this controller yields null rather than false.
			if (!ZoneStorage.Instance.IsControllerRelatedToZone(zoneId, _dataHolder.Params.Value.SourceId))
				return null;

			int cmd;
			switch (react.Action)
			{
				case "ARM":
					cmd = 5000;
					break;
				case "DISARM":
					cmd = 5001;
					break;
				case "CLEAR_ALARMS":
					cmd = 5002;
					break;
				default:
					return false;
			}

			using (MySqlCommand query = _dbConnection.CreateCommand())
			{
				query.CommandText = String.Format("INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, {1}, @dane2)",
					cmd, zoneId);
				query.Parameters.AddWithValue("@dane2", react.GetParamAsInt32("user_id"));
				DbUtils.ExecuteNonQueryAndLog(query);
			}
			// True means only that the INSERT ran. The queued command has not necessarily been
			// carried out.
			return true;
		}

		/// <summary>
		/// INIT, SET_PARAMS, DISABLE_OBJ and DELETE are handled in `handleBaseChildReact`, which
		/// returns without sending a command result. Other actions are reported here.
		/// </summary>
		private void handleOutputReact(DRAREREX.Misc.Msg react)
		{
			var done = this.handleBaseChildReact<Output>(react);
			if (done) return;

			bool? reactResult = null;
			switch (react.Action)
			{
				case "ON":
				case "OFF":
				case "INVERSE":
				case "ON_TIME":
					reactResult = sendOutputCommand(react);
					break;
			}

			_dataHolder.SendCommandResult(react, reactResult);
		}

		/// <summary>
		/// Builds one output packet for the action and returns true only when the controller's
		/// reply echoes this output's number in its first command byte.
		/// </summary>
		private bool sendOutputCommand(DRAREREX.Misc.Msg react)
		{
			var output = findChild<Output>(react.SourceId);
			if (output == null || output.Number == null)
				return false;

			Packet packet;
			switch (react.Action)
			{
				case "ON":
					// ON uses `NEVER_NUMBER` as the time with count 0. OFF uses time 0 and count
					// 0.
					packet = new SetOutputState(1, (int) output.Number, NEVER_NUMBER, 0);
					break;
				case "OFF":
					packet = new SetOutputState(1, (int) output.Number, 0, 0);
					break;
				case "INVERSE":
					packet = new InverseOutputState(1, (int)output.Number);
					break;
				case "ON_TIME":
					// Time and count come from the react when it carries them and otherwise from
					// the output's stored parameters.
					int time = react.ContainsParam("_time") ? react.GetParamAsInt32("_time") : output.Parameters.GetParamAsInt32("_time");
					int count = react.ContainsParam("_count") ? react.GetParamAsInt32("_count") : output.Parameters.GetParamAsInt32("_count");
					packet = new SetOutputState(1, (int)output.Number, time, count);
					break;
				default:
					return true;
			}

			var packetResult = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);
			return packetResult != null && packetResult.Command[0] == output.Number;
		}

		/// <summary>
		/// Replaces a reader's parameters, stores them in the database and controller, and chooses
		/// between a full configuration resend and a settings apply.
		/// </summary>
		private bool? handleSetParamsForReader(DRAREREX.Misc.Msg react)
		{
			var reader = findChild<Reader>(react.SourceId);
			if (reader == null)
				return false;

			// The changes are computed before `reader.Parameters` is replaced, because afterwards
			// both sides would compare equal.
			bool socketHasToBeClosed = react.GetParam("_number") != reader.Parameters.GetParam("_number") ||
			                           react.GetParam("_use_4rs") != reader.Parameters.GetParam("_use_4rs") ||
			                           react.GetParam("_active") != reader.Parameters.GetParam("_active");

			var readerConnectedCurrentThresholdChanged =
				react.GetParam("_readerConnectedCurrentThreshold") !=
				reader.Parameters.GetParam("_readerConnectedCurrentThreshold");

			// The new parameters are stored before the try block, so they remain in memory even
			// when the database or controller write throws.
			reader.Parameters = react;
			try
			{
				delayDissconnection(20);

				writeReaderSettings(reader);

				updateReaderSettingsInController();

				// A change to _number, _use_4rs or _active resends the whole controller
				// configuration. A change only to the current threshold applies the settings
				// instead. Each branch waits 100 ms first.
				if (socketHasToBeClosed)
				{
					Thread.Sleep(100);
					sendControllerCfg();
				}
				else if (readerConnectedCurrentThresholdChanged)
				{
					Thread.Sleep(100);
					applyControllerSettings();
				}

				return true;
			}
			catch (Exception e)
			{
				Program.Log.ErrorFormat("Failed set params for reader. Exception: {0}", e);
				return false;
			}
		}
		
		/// <summary>
		/// Stores a door command code and the user id in the reader's row and then sets the
		/// kdUpdateConf field. The value returned by `UpdateField` is the result.
		/// </summary>
		private bool? sendReaderCommand(DRAREREX.Misc.Msg react)
		{
			var reader = this.findChild<Reader>(react.SourceId);
			if (reader == null)
				return false;

			// A BLOCKED or FS_BLOCKED reader ignores door commands and reports null.
			if (reader.Active == ActiveState.BLOCKED || reader.Active == ActiveState.FS_BLOCKED)
				return null;

			try
			{
				using (MySqlCommand query = _dbConnection.CreateCommand())
				{
					// An action missing from `READER_REACT_TO_CODE` throws when it is looked up,
					// and the catch below turns that into false.
					query.CommandText = string.Format(@"UPDATE {0} SET {1}={2}, {3}=@rozkaz_id WHERE {4}={5}",
						READERS_TABLE_NAME, "rozkaz", READER_REACT_TO_CODE[react.Action], "rozkaz_id", "numRdr", reader.Number);
					query.Parameters.AddWithValue("@rozkaz_id", react.GetParamAsInt32("user_id"));

					DbUtils.ExecuteNonQueryAndLog(query);
				}

				return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", READERS_TABLE_NAME, 3);
			}
			catch(Exception e)
			{
				Program.Log.ErrorFormat("Failed to send reader command. Exception: {0}", e);
				return false;
			}
		}

		/// <summary>
		/// Dispatches input reacts. The input row is deactivated on DELETE while the input is still
		/// in `_children`, before `handleBaseChildReact` removes it.
		/// </summary>
		private void handleInputReact(DRAREREX.Misc.Msg react)
		{
			if (react.Action == "DELETE")
			{
				var input = findChild<Input>(react.SourceId);
				if (input != null)
					deactivateInput(input.Number.Value);
			}

			if (react.Action == "UPDATE_PARAMS")
			{
				handleUpdateParams(react);
				return;
			}

			// `handleBaseChildReact` has already replaced the input's parameters on SET_PARAMS.
			// The react continues so those parameters are written to the database and controller.
			if (this.handleBaseChildReact<Input>(react) && react.Action != "SET_PARAMS")
				return;

			bool? reactResult = null;
			switch (react.Action)
			{
				case "SET_PARAMS":
					reactResult = handleSetParamsForInput(react);
					break;
				case "HANDLE_ALARM":
					// HANDLE_ALARM leaves reactResult null. Clearing the zone's alarms sends its
					// own result through `handleZoneReact`.
					this.findChild<Input>(react.SourceId).HandleAlarm();
					clearAlarmsIfInputInZone(react.SourceId, react.GetParam("user_id"), MsgUtils.GetSrcSenderParam(react));
					break;
				case "BLOCK":
				case "UNBLOCK":
					// Блокировка/разблокировка входа.
					reactResult = blockUnblockInput(react);
					break;
			}

			_dataHolder.SendCommandResult(react, reactResult);
		}

		/// <summary>
		/// When the input belongs to a zone, builds a CLEAR_ALARMS message for that zone with the
		/// operator and sender, and passes it through the normal zone path.
		/// </summary>
		private void clearAlarmsIfInputInZone(string inputId, string operatorId, string slaveId)
		{
			DRAREREX.Misc.Msg zone;
			if (!ZoneStorage.Instance.TryFindInputsZone(inputId, out zone))
				return;

			DRAREREX.Misc.Msg clearAlarmsMsg = new DRAREREX.Misc.Msg(
				"MELSANIA_ZONE",
				zone.SourceId,
				"CLEAR_ALARMS"
			);

			clearAlarmsMsg.SetParam("user_id", operatorId);
			clearAlarmsMsg.SetParam("sender", slaveId);

			handleZoneReact(clearAlarmsMsg);
		}

		/// <summary>
		/// Turns a dotted controller id into one number by giving each segment two decimal digits.
		/// For example, "1.2.3" gives 1*10000 + 2*100 + 3 = 10203, and "7" gives 7.
		/// </summary>
		private int getControllerNumber(string controllerId)
		{
			try
			{
				var segments = controllerId.Split('.');

				if (segments.Length == 1)
					return Convert.ToInt32(controllerId);

				int controllerAddress = 0;
				for (int i = 0; i < segments.Length; ++i)
					controllerAddress += Convert.ToInt32(segments[i]) * (int)Math.Pow(10, 2 * (segments.Length - i - 1));

				return controllerAddress;
			}
			catch(Exception e)
			{
				Program.Log.InfoFormat("Failed to get controller number. Ex: {0}", e);

				return -1; // Would be impossible id
			}
		}
		/// <summary>
		/// Блокировка/разблокировка входа.
		/// Для блокировки отправляем в колонке dane2 номер входа и номер зоны в колонке dane1
		/// </summary>
		private bool blockUnblockInput(DRAREREX.Misc.Msg react)
		{
			// Queues a block or unblock command in kolejka, with the command code chosen by
			// action, the input's zone number in dane1, the input number in dane2 and the react's
			// user_id in pochodzenie.
			var input = findChild<Input>(react.SourceId);
			if (input == null)
			{
				Program.Log.InfoFormat("Failed to find input. InputID: {0}", react.SourceId);
				return false;
			}

			var inputNumber = input.Number;
			if (inputNumber == null)
				return false;

			// This controller's id is only checked for a number other than 0. The number itself is
			// not used further.
			if (getControllerNumber(_dataHolder.Params.Value.SourceId) == 0)
				return false;

			// Despite its name, `controllerNumber` holds the input's number, and that value goes
			// into dane2.
			int controllerNumber = (int)inputNumber;
			
			DRAREREX.Misc.Msg zone;
			if (!ZoneStorage.Instance.TryFindInputsZone(react.SourceId, out zone))
			{
				Program.Log.InfoFormat("Failed to find zone for input. InputId: {0}", react.SourceId);
				return false;
			}

			var zoneId = zone.GetParamAsInt32("_number");
			if (zoneId == 0)
			{
				Program.Log.InfoFormat("Failed to {0}. No zone number", react.Action);
				return false;
			}

			int cmd;

			switch (react.Action)
			{
				case "BLOCK":
					cmd = 5003;
					break;

				case "UNBLOCK":
					cmd = 5004;
					break;

				default:
					Program.Log.InfoFormat("Wrong action {0}", react.Action);
					return false;
			}

			using (MySqlCommand query = _dbConnection.CreateCommand())
			{
				query.CommandText = String.Format("INSERT INTO kolejka(rozkaz, dane1, dane2, pochodzenie) VALUES({0}, {1}, {2}, @pochodzenie)",
					cmd, zoneId, controllerNumber);
				query.Parameters.AddWithValue("@pochodzenie", react.GetParamAsInt32("user_id"));
				DbUtils.ExecuteNonQueryAndLog(query);
			}

			return true;
		}

		/// <summary>
		/// By the time this runs, `handleBaseChildReact` has set the new parameters on the input,
		/// so `writeInputSettings` stores them before the controller is updated.
		/// </summary>
		private bool? handleSetParamsForInput(DRAREREX.Misc.Msg msg)
		{
			var input = findChild<Input>(msg.SourceId);
			if (input == null)
				return false;
			
			try
			{
				delayDissconnection(20);
				writeInputSettings(input);

				updateInputSettingsInController();
				return true;
			}
			catch (Exception e)
			{
				Program.Log.ErrorFormat("Failed to set params for input. Exception: {0}", e);
				return false;
			}
		}

		/// <summary>
		/// Обрабатывает реакцию от детей
		/// </summary>
		private bool handleBaseChildReact<T>(DRAREREX.Misc.Msg msg) where T : BaseChild
		{
			// Returns true for the four lifecycle actions, which callers treat as already handled,
			// and false for everything else. SET_PARAMS and DELETE on an unknown child still
			// return true.
			switch (msg.Action)
			{
				case "INIT":
					var reader = _childFactory.Create(msg, _eventSender);
					_children.Add(reader);
					return true;
				case "SET_PARAMS":
					var r = this.findChild<T>(msg.SourceId);
					if (r != null)
						r.Parameters = msg;
					return true;
				case "DISABLE_OBJ":
				case "DELETE":
					var r2 = this.findChild<T>(msg.SourceId);
					if (r2 != null)
						_children.Remove(r2);
					return true;
			}

			return false;
		}
	}
}
