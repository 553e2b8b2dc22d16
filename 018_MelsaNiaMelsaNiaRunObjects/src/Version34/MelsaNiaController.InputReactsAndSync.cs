/*
 * Handles reaction messages aimed at this controller's reader and input children, keeps those
 * children in step with rows in the local MySQL tables, and processes access-request events that
 * arrive from the device channel. Input reacts pass through shared child bookkeeping first, then
 * through input-specific actions whose outcome goes back through _dataHolder.SendCommandResult.
 * Sync reads reader rows before input rows and collects create and delete messages, which are sent
 * only after both reads succeed. Any wait for a packet reply also drains event packets. Those
 * events drive a PIN-wait flow kept in _pinWaitingList and an online decision list kept in
 * _accessRequestList, and the card and PIN handlers share both lists.
 */
using DRAREREX.Exceptions;
using DRAREREX.Misc;
using log4net;
using log4net.Config;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Actions;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version34.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using MelsaNia.MelsaNiaRun.Actions.Factories.Child;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		/// <summary>
		/// Writes a reader command into the reader's kdReaders row, then flags kdReaders for update
		/// through DbUtils.UpdateField and returns that call's result. It returns false when no
		/// reader child has the react's SourceId or when any step throws. It returns null for a
		/// blocked or disabled reader, without touching the database.
		/// </summary>
		private bool? sendReaderCommand(DRAREREX.Misc.Msg react)
		{
			Reader reader = this.findChild<Reader>(react.SourceId);
			if (reader == null) {
				return false;
			}
			if (reader.Active == ActiveState.BLOCKED || reader.Active == ActiveState.DISABLED) {
				return null;
			}
			try {
				using (MySqlCommand sqlCommand = _dbConnection.CreateCommand()) {
					// The command code comes from READER_REACT_TO_CODE, looked up by the react
					// action. The code and the reader number are formatted into the SQL text,
					// while the operator id from user_id goes in as a parameter.
					sqlCommand.CommandText = string.Format("UPDATE {0} SET {1}={2}, {3}=@rozkaz_id WHERE {4}={5}",
						"kdReaders", "rozkaz", READER_REACT_TO_CODE[react.Action],
						"rozkaz_id", "numRdr", reader.Number);
					sqlCommand.Parameters.AddWithValue("@rozkaz_id", react.GetParamAsInt32("user_id"));
					DbUtils.ExecuteNonQueryAndLog(sqlCommand);
				}

				return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
				
			} catch (Exception e) {
				Program.Log.ErrorFormat("Failed to send reader command. Exception: {0}", e.ToString());
				return false;
			}
		}
		
		private void handleInputReact(DRAREREX.Misc.Msg react)
		{
			// Deactivation needs the input's number, so it runs before handleBaseChildReact
			// removes the child. After removal, findChild would no longer find the input.
			if (react.Action == "DELETE") {
				Input input = this.findChild<Input>(react.SourceId);
				if (input != null) {
					deactivateInput(input.Number.Value);
				}
			}

			// UPDATE_PARAMS leaves the method here, so SendCommandResult is not called from this
			// method for that action.
			if (react.Action == "UPDATE_PARAMS") {
				handleUpdateParams(react);
				return;
			}

			// INIT, DISABLE_OBJ and DELETE are fully handled by the shared bookkeeping. SET_PARAMS
			// continues, so the new parameters are already stored on the child when
			// handleSetParamsForInput writes them.
			if (this.handleBaseChildReact<Input>(react)) {
				if (react.Action != "SET_PARAMS") {
					return;
				}
			}

			// The result stays null for HANDLE_ALARM and for any action not listed below, and it
			// is still sent as the command result.
			bool? result = null;
			switch (react.Action) {
				case "SET_PARAMS":
					result = handleSetParamsForInput(react);
					break;
				// Acknowledges the alarm on the input object. Then, if the input belongs to a
				// zone, clears that zone's alarms under the same operator and sender.
				case "HANDLE_ALARM":
					this.findChild<Input>(react.SourceId).HandleAlarm();
					clearAlarmsIfInputInZone(react.SourceId, react.GetParam("user_id"), MsgUtils.GetSrcSenderParam(react));
					break;
				case "BLOCK":
				case "UNBLOCK":
					result = blockUnblockInput(react);
					break;
			}
			
			_dataHolder.SendCommandResult(react, result);
		}

		/// <summary>
		/// Finds the zone holding the input in ZoneStorage and does nothing if there is none.
		/// Otherwise it builds a CLEAR_ALARMS message for the zone's SourceId and passes it
		/// directly to handleZoneReact, carrying the operator id and the sender.
		/// </summary>
		private void clearAlarmsIfInputInZone(string inputId, string operatorId, string slaveId)
		{
			DRAREREX.Misc.Msg msg;
			if (!ZoneStorage.Instance.TryFindInputsZone(inputId, out msg)) return;

			var msgClearAlarms = new DRAREREX.Misc.Msg("MELSANIA_ZONE", msg.SourceId, "CLEAR_ALARMS");
			msgClearAlarms.SetParam("user_id", operatorId);
			msgClearAlarms.SetParam("sender", slaveId);
			handleZoneReact(msgClearAlarms);
		}

		/// <summary>
		/// Turns a dotted controller id into a number by giving each part two decimal digits, most
		/// significant part first. Example: "3.07" gives 3*100 + 7 = 307, and "1.2.3" gives 10000 +
		/// 200 + 3 = 10203. An id without dots is converted directly. A part that does not parse,
		/// or a null id, is logged and gives -1.
		/// </summary>
		private int getControllerNumber(string controllerId)
		{
			try {
				string[] ids = controllerId.Split('.');
				if (ids.Length == 1) {
					return Convert.ToInt32(controllerId);
				}
				int parentId = 0;
				for (int i = 0; i < ids.Length; i++) {
					parentId += Convert.ToInt32(ids[i])*(int)Math.Pow(10, 2*(ids.Length - i - 1));
				}
				return parentId;
			} catch (Exception e) {
				Program.Log.InfoFormat("Failed to get controller number. Ex: {0}", e.ToString());
				return -1;
			}
		}

		/// <summary>
		/// Queues a block or unblock order for one input by inserting a row into kolejka with the
		/// action's code, the zone number and the input number, attributed to the react's user_id.
		/// Without writing anything, it returns false when: the input is unknown or has no number;
		/// the controller id maps to 0; the input has no zone or its zone number is 0; or the
		/// action is neither BLOCK nor UNBLOCK.
		/// </summary>
		private bool blockUnblockInput(DRAREREX.Misc.Msg react)
		{
			Input input = this.findChild<Input>(react.SourceId);
			if (input == null) {
				Program.Log.InfoFormat("Failed to find input. InputID: {0}", react.SourceId);
				return false;
			}

			if (input.Number == null) {
				return false;
			}

			// Only a result of exactly 0 stops here; the -1 that getControllerNumber returns on a
			// parse failure passes this check.
			if (getControllerNumber(_dataHolder.Params.Value.SourceId) == 0) {
				return false;
			}
			
			int inputNumber = input.Number.Value;

			DRAREREX.Misc.Msg msg;
			if (!ZoneStorage.Instance.TryFindInputsZone(react.SourceId, out msg)) {
				Program.Log.InfoFormat("Failed to find zone for input. InputId: {0}", react.SourceId);
				return false;
			}

			// The zone number is read from the _number param of the zone's stored message, and 0
			// is treated as having no number.
			int zoneNumber = msg.GetParamAsInt32("_number");
			if (zoneNumber == 0) {
				Program.Log.InfoFormat("Failed to {0}. No zone number", react.Action);
				return false;
			}

			int code;
			switch (react.Action) {
				case "BLOCK":
					code = 5003;
					break;
				case "UNBLOCK":
					code = 5004;
					break;
				default:
					Program.Log.InfoFormat("Wrong action {0}", react.Action);
					return false;
			}
			
			// No try surrounds the insert, so a database exception leaves this method and
			// handleInputReact.
			using (MySqlCommand sqlCommand = _dbConnection.CreateCommand()) {
				sqlCommand.CommandText = string.Format("INSERT INTO kolejka(rozkaz, dane1, dane2, pochodzenie) VALUES({0}, {1}, {2}, @pochodzenie)", code, zoneNumber, inputNumber);
				sqlCommand.Parameters.AddWithValue("@pochodzenie", react.GetParamAsInt32("user_id"));
				DbUtils.ExecuteNonQueryAndLog(sqlCommand);
			}

			return true;
		}
		
		/// <summary>
		/// Runs after handleBaseChildReact has already replaced the input's Parameters with this
		/// message. It calls writeInputSettings and then updateInputSettingsInController. It
		/// returns true only if neither step throws; any exception is logged and gives false.
		/// </summary>
		private bool? handleSetParamsForInput(DRAREREX.Misc.Msg msg)
		{
			Input ch = this.findChild<Input>(msg.SourceId);
			if (ch == null) {
				return false;
			}
			try {
				writeInputSettings(ch);
				updateInputSettingsInController();
				return true;
			} catch (Exception e) {
				Program.Log.ErrorFormat("Failed to set params for input. Exception: {0}", e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Shared child bookkeeping. INIT builds a child through _childFactory and appends it to
		/// _children without checking for an existing child with the same id. SET_PARAMS replaces
		/// the matching child's Parameters with the whole message. DISABLE_OBJ and DELETE remove
		/// the matching child. Those actions return true even when no child matches. Any other
		/// action returns false, so the caller handles it.
		/// </summary>
		private bool handleBaseChildReact<T>(DRAREREX.Misc.Msg msg) where T : BaseChild
		{
			switch (msg.Action) {
				case "INIT":
					BaseChild bch = _childFactory.Create(msg, _eventSender);
					_children.Add(bch);
					return true;
				case "SET_PARAMS":
					T ch = this.findChild<T>(msg.SourceId);
					if (ch != null) {
						ch.Parameters = msg;
					}
					return true;
				case "DISABLE_OBJ":
				case "DELETE":
					T child = this.findChild<T>(msg.SourceId);
					if (child != null) {
						_children.Remove(child);
					}
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Input rows refer to readers by number, so readers are synced first and the map they
		/// return resolves those numbers to object ids. An exception in either step discards every
		/// collected event and returns false. Nothing is sent in that case.
		/// </summary>
		private bool sync()
		{
			var updateEvents = new List<DRAREREX.Misc.Msg>();

			try {
				var readersNumberToId = syncReaders(updateEvents);
				syncInputs(updateEvents, readersNumberToId);
			} catch (Exception e) {
				Program.Log.ErrorFormat("Failed to sync. Exeption was thrown: {0}", e.ToString());
				return false;
			}

			updateEvents.ForEach(ev => _dataHolder.SendEvent(ev));
			return true;
		}

		/// <summary>
		/// Reads reader rows (only ids 1 to 4 when GetPicVersion is "2") and turns each row into a
		/// create-object message whose params copy the row's columns as strings. It returns a map
		/// from reader number to child id.
		/// </summary>
		private Dictionary<int, string> syncReaders(List<DRAREREX.Misc.Msg> updateEvents)
		{
			var readersNumberToId = new Dictionary<int, string>();
			using (MySqlCommand sqlCommand = _dbConnection.CreateCommand()) {
				string where = GetPicVersion() == "2" ? string.Format(" where {0} >= 1 and {0} <= 4", "id") : "";
				sqlCommand.CommandText = $"select * from {"kdReaders"}{where}";
				using (MySqlDataReader mySqlDataReader = sqlCommand.ExecuteReader()) {
					while (mySqlDataReader.Read()) {
						var msgParams = new Dictionary<string, object>();
						int num = Convert.ToInt32(mySqlDataReader["numRdr"].ToString());
						msgParams.Add("_number", mySqlDataReader["numRdr"].ToString());
						msgParams.Add("_active", mySqlDataReader["aktywny"].ToString());

						msgParams.Add("_output", mySqlDataReader["numer_wyjscia_rygiel"].ToString());
						msgParams.Add("_alarm_output", mySqlDataReader["numer_wyjscia_alarm"].ToString());
						msgParams.Add("_output_time", mySqlDataReader["czas_rygla"].ToString());
						msgParams.Add("_alarm_output_time", mySqlDataReader["czas_alarmu"].ToString());
						msgParams.Add("_hold_time", mySqlDataReader["czas_na_zamkniecie_drzwi"].ToString());

						msgParams.Add("_input", mySqlDataReader["numer_wejscia_kontaktron"].ToString());
						msgParams.Add("_button", mySqlDataReader["numer_wejscia_przycisk"].ToString());

						msgParams.Add("_enable_pass_wait", mySqlDataReader["waitOnPass_En"].ToString());
						msgParams.Add("_wait_for_pass", mySqlDataReader["waitOnPass_LogWait"].ToString());
						msgParams.Add("_access_without_pass", mySqlDataReader["waitOnPass_LogNotPass"].ToString());
						msgParams.Add("_beepOnAlarm", mySqlDataReader["beepOnAlarm"].ToString());

						msgParams.Add("_delay_for_log", mySqlDataReader["czas_na_zamkniecie_log_delay"].ToString());
						msgParams.Add("_beepOnAccessGranted", mySqlDataReader["beepOnAccessGranted"].ToString());
						msgParams.Add("_closeRelayAfterOpenOrClose", mySqlDataReader["closeRelayAfterOpenOrClose"].ToString());
						msgParams.Add("_closeRelayDelayTime", mySqlDataReader["closeRelayDelayTime"].ToString());
						msgParams.Add("_hold_time_when_unlocked", mySqlDataReader["czas_na_zamkniecie_drzwi_otwarcie_na_stale"].ToString());
						
						msgParams.Add("_alarmAndLogOnForceDoor", mySqlDataReader["alarmAndLogOnForceDoor"].ToString());
						msgParams.Add("_cancelAlarmsIfPossible", mySqlDataReader["cancelAlarmsIfPossible"].ToString());

						msgParams.Add("_blockTimezoneId", mySqlDataReader["blockTimezoneId"].ToString());
						msgParams.Add("_unBlockTimezoneId", mySqlDataReader["unBlockTimezoneId"].ToString());

						msgParams.Add("_onlineComEnable", mySqlDataReader["onlineComEnable"].ToString());
						msgParams.Add("_onlineComReqTime", mySqlDataReader["onlineComReqTime"].ToString());
						msgParams.Add("_onlineComWhatToDoAfterTime", mySqlDataReader["onlineComWhatToDoAfterTime"].ToString());

						msgParams.Add("_pinOnOtherReader", mySqlDataReader.GetStringSafe("pinOnOtherReader"));

						// A name is supplied only when findReaderByAddress knows no reader with
						// this number. For PIC version "2" the number is unpadded, otherwise it is
						// padded to two digits: controller "5", reader 3 gives "…5.3" versus
						// "…5.03".
						if (findReaderByAddress(num) == null) {
							string str = string.Format(GetPicVersion() == "2" ? "{0} {1} {2}.{3}" : "{0} {1} {2}.{3:D2}", Resources.Cyrovex, Resources.Reader,
								_dataHolder.Params.Value.SourceId, num);
							msgParams.Add("name", str);
							msgParams.Add("objname", str);
						}

						// The id is built from the controller's SourceId and the row number, so a
						// repeated sync of the same row produces the same id.
						string childId = getNewChildIntellectId(num);
						readersNumberToId[num] = childId;
						updateEvents.Add(CoreMessageHelper.GetCreateObjectMessage("MELSANIA_READER", childId, _dataHolder.Params.Value.SourceId, msgParams));
					}

					// Each known reader whose number has no row gets a delete message. Reading
					// Number.Value on a child without a number throws, and sync reports that as a
					// failure.
					foreach (BaseChild thisChild in findAllReaders()) {
						if (!readersNumberToId.ContainsKey(thisChild.Number.Value)) {
							updateEvents.Add(CoreMessageHelper.GetDeleteObjectMessage(thisChild.IntellectType, thisChild.IntellectId));
						}
					}
				}
			}
			return readersNumberToId;
		}

		/// <summary>
		/// Reads input rows with id up to 16 (PIC version "2") or up to 20. Each row becomes a
		/// create message with number, mode and, only for inputs not yet known, a name. Known
		/// inputs whose numbers did not appear among the rows get delete messages afterwards.
		/// </summary>
		private void syncInputs(List<DRAREREX.Misc.Msg> updateEvents, Dictionary<int, string> readersNumberToId)
		{
			using (MySqlCommand sqlCommand = _dbConnection.CreateCommand()) {
				int maxNumber = GetPicVersion() == "2" ? 16 : 20;

				sqlCommand.CommandText = $"select * from {"sensorsNas"} where {"id"} <= {maxNumber}";
				using (MySqlDataReader mySqlDataReader = sqlCommand.ExecuteReader()) {
					var usedInputNumbers = new List<int>();
					while (mySqlDataReader.Read()) {
						var msgParams = new Dictionary<string, object>();
						int inputNumber = Convert.ToInt32(mySqlDataReader["numerWej"].ToString());
						usedInputNumbers.Add(inputNumber);
						msgParams.Add("_number", mySqlDataReader["numerWej"].ToString());
						msgParams.Add("_mode", mySqlDataReader["konfWej"].ToString());

						if (findInputByAddress(inputNumber) == null) {
							string str = string.Format("{0} {1} {2}.{3:D2}", Resources.Cyrovex, Resources.Input,
								_dataHolder.Params.Value.SourceId, inputNumber);
							msgParams.Add("name", str);
							msgParams.Add("objname", str);
						}

						// For each i below MAX_READER_ADDR where BitUtils.GetBit on blockRdrBits
						// holds, reader number i+1 is looked up among the synced readers. Each hit
						// adds an indexed READER.id.n / READER.type.n pair. Example: bits for
						// readers 1 and 3 set, only reader 1 synced, gives one pair and count 1.
						int readersMask = Convert.ToInt32(mySqlDataReader["blockRdrBits"].ToString());
						int count = 0;
						for (int i = 0; i < MAX_READER_ADDR; i++) {
							string childId;
							if (BitUtils.GetBit(readersMask, i) && readersNumberToId.TryGetValue(i + 1, out childId)) {
								string key = $"READER.id.{count}";
								msgParams[key] = childId;
								key = $"READER.type.{count}";
								msgParams[key] = "MELSANIA_READER";
								count++;
							}
						}

						// Both count keys hold the same value so the id list and the type list
						// stay paired.
						msgParams["READER.id.count"] = count;
						msgParams["READER.type.count"] = count;

						updateEvents.Add(CoreMessageHelper.GetCreateObjectMessage("MELSANIA_INPUT", getNewChildIntellectId(inputNumber), _dataHolder.Params.Value.SourceId,
							msgParams));
					}

					foreach (BaseChild thisChild in findAllInputs()) {
						if (!usedInputNumbers.Contains(thisChild.Number.Value)) {
							updateEvents.Add(CoreMessageHelper.GetDeleteObjectMessage(thisChild.IntellectType, thisChild.IntellectId));
						}
					}
				}
			}
		}

		/// <summary>
		/// Example: SourceId "5" and number 12 give "5.12".
		/// </summary>
		private string getNewChildIntellectId(int childNumber)
		{
			return string.Format("{0}.{1}", _dataHolder.Params.Value.SourceId, childNumber);
		}

		/// <summary>
		/// Takes both timeouts from the controller params _tcp_resp_timeout and
		/// _tcp_packet_timeout, falling back to TCP_DEFAULT_TIMEOUT.
		/// </summary>
		private Packet readResponse(Packet request)
		{
			int num1 = _dataHolder.TryGetPositiveIntegerParam("_tcp_resp_timeout", TCP_DEFAULT_TIMEOUT);
			int num2 = _dataHolder.TryGetPositiveIntegerParam("_tcp_packet_timeout", TCP_DEFAULT_TIMEOUT);
			return readResponse(request, num1, num2);
		}

		/// <summary>
		/// readResponseInternal returns the reply and, separately, any event packets received
		/// meanwhile. Those events are dispatched by their first command byte after the reply is
		/// obtained, so every wait for a reply can run event handlers. The handlers send packets
		/// and call readResponse again, which nests this loop. Unknown first bytes are only logged.
		/// </summary>
		private Packet readResponse(Packet request, int readResponseTimeout, int readPacketTimeout)
		{
			List<Packet> eventList;
			Packet result = readResponseInternal(request, readResponseTimeout, readPacketTimeout, out eventList);
			foreach (Packet packet in eventList) {
				switch (packet.Command[0]) {
					case 0x58:
						parseEvent0x58(packet);
						break;
					case 0x59:
						parseEvent0x59(packet);
						break;
					default:
						Program.Log.WarnFormat("Unknown event {0}", packet.Command[0]);
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Handles a PIN entry. Command[1] gives the reader number, and 8 bytes from offset 2 give
		/// the entered value. The pending request is the one whose PinReaderNumber equals that
		/// reader number; with none, the event is ignored. The value is checked against either the
		/// card or the user's PinCode parsed as an unsigned integer.
		/// </summary>
		private void parseEvent0x59(Packet ne)
		{
			int readerNumber = ne.Command[1];
			
			AccessRequestStruct pinWaiting = _pinWaitingList.Find(_pw => _pw.PinReaderNumber == readerNumber);
			if (pinWaiting == null) {
				Program.Log.InfoFormat("Unexpected PIN was read. Unknown reader. ReaderNumber: {0}", readerNumber);
				return;
			}

			ulong enrollNumber = ByteUtils.ConvertArrayToUInt64(ne.Command, 2, 8);
			bool flag = false;

			//Если разрешен отдельный дисплей для ввода ПИНа то код проверяем только по карте, иначе проверяем введенный код по ПИНу
			if (readerNumber == 13 || pinWaiting.SecondAuthenticationFactor == 2) {
				flag = enrollNumber == pinWaiting.Card;
			} else {
				ulong pin;
				// A PinCode that does not parse returns before Trial is incremented, so the
				// request stays pending.
				if (!UInt64.TryParse(pinWaiting.User.PinCode, out pin)) {
					Program.Log.InfoFormat("No pin code. Rare case. User: {0}", pinWaiting.User.Id);
					return;
				}

				flag = enrollNumber == pin;
			}

			// Every checked entry counts. Wrong entries at trials 1 and 2 send event 144 and ask
			// again, leaving the request pending. A third wrong entry, or any match, removes the
			// request and reports the outcome.
			pinWaiting.Trial++;

			if (flag == false) {
				Program.Log.InfoFormat("Wrong PIN. UserId: {0} Trial: {1}", pinWaiting.User.Id, pinWaiting.Trial);
				
				var msg = new DRAREREX.Misc.Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "144");
				SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
				// The event timestamp is set one second before the current time.
				msg.SetParamAsDateTime(DateTime.Now.AddSeconds(-1), "date", "time");
				_eventSender.SendEvent(msg);

				if (pinWaiting.Trial < 3) {
					var askForPin = new AskForPinPacket(1, pinWaiting.EventId, 0x14);
					CommandExecuter.WritePacket(_comChannel, askForPin, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
					return;
				}
			}

			_pinWaitingList.Remove(pinWaiting);
			Program.Log.InfoFormat("Is pin matched? {0} UserId: {1}", flag, pinWaiting.User.Id);

			// With _onlineComEnable equal to 1, the outcome goes to the device as a response
			// packet, with all four reason bytes 0xFF on failure. Otherwise it goes out as an AR_
			// event, and the request is stored in _accessRequestList, replacing any earlier one
			// for the same reader and user.
			if (pinWaiting.Reader.Parameters.GetParamAsInt32("_onlineComEnable") == 1) {
				if (flag) {
					sendPositiveAccessRequestResponsePacket(pinWaiting);
				} else {
					sendNegativeAccessRequestResponsePacket(pinWaiting, 0xFF, 0xFF, 0xFF, 0xFF);
				}

				return;
			}

			SiteManager.CanPassResult result = flag ? SiteManager.CanPassResult.AccessAllowed : SiteManager.CanPassResult.AccessDeniedNoPin;
			var msg1 = new DRAREREX.Misc.Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "AR_" + result);
			msg1.SetParam("param1", pinWaiting.User.Id);
			SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg1, pinWaiting.FacilityCode, pinWaiting.Card);
			msg1.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(pinWaiting.EventId, 0, 4));
			_eventSender.SendEvent(msg1);
			_accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == pinWaiting.Reader.IntellectId && ar_.User != null && ar_.User.Id == pinWaiting.User.Id);
			_accessRequestList.Add(new AccessRequestStruct
			{
				Reader = pinWaiting.Reader,
				User = pinWaiting.User,
				EventId = pinWaiting.EventId
			});
		}

		/// <summary>
		/// Sends a positive response for the request's event id and reader and waits for a reply
		/// through readResponse. A missing reply is only logged and is not retried.
		/// </summary>
		private void sendPositiveAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte userAuthenticatedNumber = 1)
		{
			var positiveAccessRequestResponsePacket = new PositiveAccessRequestResponsePacket(1, pinWaiting.EventId,
				pinWaiting.Reader, userAuthenticatedNumber);
			CommandExecuter.WritePacket(_comChannel, positiveAccessRequestResponsePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
			Packet res = readResponse(positiveAccessRequestResponsePacket);
			if (null == res) {
				Program.Log.Warn("Failed to send positive access request response");
			} else {
				Program.Log.Info("Positive access request response is executed");
			}
		}

		/// <summary>
		/// Splits dane1 into four bytes with ByteUtils.ConvertInt32ToByteArray and passes them in
		/// reverse index order, bytes[3] first, as the four reason bytes.
		/// </summary>
		private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, int dane1)
		{
			byte[] bytes = ByteUtils.ConvertInt32ToByteArray(dane1);
			sendNegativeAccessRequestResponsePacket(pinWaiting, bytes[3], bytes[2], bytes[1], bytes[0]);
		}

		/// <summary>
		/// Like the positive path, but places the four reason bytes into the negative packet. A
		/// missing reply is likewise only logged.
		/// </summary>
		private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte b23, byte b24, byte b25, byte b26)
		{
			var negativeAccessRequestResponsePacket =
				new NegativeAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, b23, b24, b25, b26);
			CommandExecuter.WritePacket(_comChannel, negativeAccessRequestResponsePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
			Packet res = readResponse(negativeAccessRequestResponsePacket);
			if (null == res) {
				Program.Log.Warn("Failed to send negative access request response");
			} else {
				Program.Log.Info("Negative access request response is executed");
			}
		}

		/// <summary>
		/// Handles a card read. Command bytes 1–4 are kept as the event id and byte 5 is the reader
		/// address. Bytes 7–14 give the card and bytes 15–18 give the facility code, each reversed
		/// before BitConverter reads it. Without a site manager for this controller, the event is
		/// dropped. A PIN wait already pending on this reader's number is cancelled on the device
		/// before the new decision.
		/// </summary>
		private void parseEvent0x58(Packet ne)
		{
			SiteManager manager = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
			if (manager == null) {
				return;
			}
			var eventId = new byte[] {ne.Command[1], ne.Command[2], ne.Command[3], ne.Command[4]};
			var readerAddress = ne.Command[5];
			var aprStruct = _pinWaitingList.Find(pw1 => pw1.Reader.Number != null && pw1.Reader.Number.Value == readerAddress);
			if (aprStruct != null) {
				var removeSessionPacket = new RemoveSessionPacket(1, aprStruct.EventId);
				CommandExecuter.WritePacket(_comChannel, removeSessionPacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
				_pinWaitingList.Remove(aprStruct);
				Program.Log.InfoFormat("Previous PIN waiting request was removed. ReaderAddress: {0}", readerAddress);
			}

			Reader reader = findReaderByAddress(readerAddress) as Reader;
			if (reader == null) {
				return;
			}

			var card1 = new byte[8];
			Array.Copy(ne.Command, 7, card1, 0, card1.Length);
			Array.Reverse(card1);
			ulong card = BitConverter.ToUInt64(card1, 0);
			var facility = new byte[4];
			Array.Copy(ne.Command, 15, facility, 0, facility.Length);
			Array.Reverse(facility);
			uint facilityCode = BitConverter.ToUInt32(facility, 0);
			User user;
			SiteManager.SecondAuthFactor secondAuthFactor;
			SiteManager.CanPassResult canPass = manager.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), false, out user,
				out secondAuthFactor);

			// The suspicious-behaviour check runs only when CanPass resolved a user; otherwise the
			// card is treated as not suspicious.
			bool suspObject = false;
			if (user != null) {
				suspObject = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(user.Id, reader);
			}

			// PIN branch: access allowed, PIN required, not suspicious. The PIN reader is the one
			// named by _pinOnOtherReader, or this reader when that value is 0. Any pending request
			// for a reader with the same number is replaced, the device is asked for a PIN, and
			// parseEvent0x59 makes the final decision.
			if (canPass == SiteManager.CanPassResult.AccessAllowed && secondAuthFactor == SiteManager.SecondAuthFactor.RequirePIN && suspObject == false) {
				BaseReader pinReader = reader;
				int pinRdr = pinReader.Parameters.GetParamAsInt32("_pinOnOtherReader");
				if (pinRdr == 0) {
					pinRdr = readerAddress;
				}

				var apr = new AccessRequestStruct {
					EventId = eventId,
					Reader = reader,
					PinReaderNumber = pinRdr,
					User = user,
					Card = card,
					FacilityCode = facilityCode,
					SuspeciousBehavior = suspObject,
					SecondAuthenticationFactor = pinReader.Parameters.GetParamAsInt32("_pin")
				};
				_pinWaitingList.RemoveAll(pw_ => pw_.Reader.Number.Value == pinReader.Number.Value);
				_pinWaitingList.Add(apr);
				var askForPin = new AskForPinPacket(1, eventId, 0x14);
				CommandExecuter.WritePacket(_comChannel, askForPin, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
				return;
			}

			// With _onlineComEnable equal to 1, the device gets an immediate answer: negative code
			// 1 for suspicious behaviour, 3 for a missing PIN or wrong config, all zero for other
			// denials, and positive otherwise. Values other than 1 or 2 send nothing further.
			int onlineComEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
			Packet p;
			switch (onlineComEnable) {
				case 1:
					if (suspObject) {
						// Суспесные объекты всегда запрещаются.
						var code1 = ByteUtils.ConvertInt32ToByteArray(1);
						p = new NegativeAccessRequestResponsePacket(1, eventId, reader, code1[3], code1[2], code1[1], code1[0]);
					} else if (canPass == SiteManager.CanPassResult.AccessDeniedNoPin ||
						canPass == SiteManager.CanPassResult.AccessDeniedWrongConfig) {
						var code2 = ByteUtils.ConvertInt32ToByteArray(3);
						p = new NegativeAccessRequestResponsePacket(1, eventId, reader, code2[3], code2[2], code2[1], code2[0]);
					} else if (canPass != SiteManager.CanPassResult.AccessAllowed) {
						p = new NegativeAccessRequestResponsePacket(1, eventId, reader, 0, 0, 0, 0);
					} else {
						p = new PositiveAccessRequestResponsePacket(1, eventId, reader, 1);
					}

					CommandExecuter.WritePacket(_comChannel, p, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
					Packet res = readResponse(p);
					if (null == res) {
						Program.Log.Warn("Failed to send access request response");
					} else {
						Program.Log.Info("Access request response is executed");
					}
					break;
				// Mode 2: earlier pending requests for the same reader, card and facility are
				// rejected on the device with reason 2 and dropped, and then this one is stored.
				// An AR_ event is emitted, where allowed-but-suspicious is reported as
				// AR_SuspiciousBehavior.
				case 2:
					foreach (AccessRequestStruct previousRequest in
						_accessRequestList.FindAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card &&
							ar_.FacilityCode == facilityCode)) {
						sendNegativeAccessRequestResponsePacket(previousRequest, 2);
					}

					_accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card &&
						ar_.FacilityCode == facilityCode);
					_accessRequestList.Add(new AccessRequestStruct
					{
						EventId = eventId,
						Reader = reader,
						User = user,
						Card = card,
						FacilityCode = facilityCode,
						SuspeciousBehavior = suspObject
					});
					var msg = new DRAREREX.Misc.Msg(reader.IntellectType, reader.IntellectId, string.Empty);
					if (canPass == SiteManager.CanPassResult.AccessAllowed & suspObject) {
						msg.Action = "AR_SuspiciousBehavior";
					} else {
						msg.Action = "AR_" + canPass;
					}

					if (user != null) {
						msg.SetParam("param1", user.Id);
					}

					SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityCode, card);
					msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));
					_eventSender.SendEvent(msg);
					break;
			}
		}
	}
	
}
