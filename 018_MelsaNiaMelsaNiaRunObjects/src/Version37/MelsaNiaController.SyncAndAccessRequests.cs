/*
 * Keeps this controller's reader and input objects in line with the kdReaders and sensorsNas
 * tables, and answers the controller's card-read (0x58) and PIN-entry (0x59) events with access
 * decisions. sync builds create and delete messages from both tables and sends them only if both
 * queries finish without an exception. Every request written to the channel waits in
 * readResponseInternal for a packet with the same sequence number. Event packets that arrive
 * meanwhile are set aside and handled by readResponse after the wait, so one event handler can run
 * nested inside another handler's response wait. The handlers share _secondFactorWaitingList,
 * which holds card reads waiting for a PIN or a second card, and _accessRequestList, which holds
 * requests reported to the event sender; DoorWasCracked is cleared only after a positive response
 * is acknowledged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage.XML;
using log4net;
using MySql.Data.MySqlClient;
using ReaderState = MelsaNia.MelsaNiaRun.Objects.Events.StateMachine.MelsaNiaReaderState;
using ControllerState = MelsaNia.MelsaNiaRun.Objects.Events.StateMachine.MelsaNiaControllerState;
using EventType = MelsaNia.MelsaNiaRun.Objects.Events.StateMachine.MelsaNiaEventType;
using StatesMachineId = MelsaNia.MelsaNiaRun.Objects.Events.StateMachine.StatesMachineId;
using InputState = DRAREREX.StateNodeMachine.NodeStateId;
using System.Net.NetworkInformation;
using MelsaNia.MelsaNiaRun.Objects.Events;
using MelsaNia.MelsaNiaRun.Objects.Events.Accumulator;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;
using Byte = System.Byte;
using UInt16 = System.UInt16;
using MelsaNia.MelsaNiaRun.Objects.Version37.Packets;
using log4net.Repository.Hierarchy;
using DRAREREX.Misc;
using MySql.Data.MySqlClient.Memcached;
using MelsaNia.MelsaNiaRun.Properties;
using Renci.SshNet.Messages;
using Renci.SshNet.Messages.Transport;
using CancellationToken = System.Threading.CancellationToken;
using Task = System.Threading.Tasks.Task;
using Utils = JaldeRen.Utils;
using ListExtension = MelsaNia.MelsaNiaRun.UsersStorage.Utils.ListExtension;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region States
        
        /// <summary>
        /// Returns false and sends nothing if either query throws, so a partly built set of
        /// messages never reaches the data holder. Readers are synced first because syncInputs
        /// links inputs only to reader numbers found in that same pass.
        /// </summary>
        private bool sync()
        {
            var updateEvents = new List<DRAREREX.Misc.Msg>();
            try
            {
                var readersNumberToId = syncReaders(updateEvents);
                syncInputs(updateEvents, readersNumberToId);
            }
            catch (Exception exc)
            {
                Program.Log.ErrorFormat("Failed to sync. Exeption was thrown: {0}", exc.ToString());
                return false;
            }
            
            // Events go out in the order they were queued: reader creates and deletes first, then
            // input creates and deletes.
            updateEvents.ForEach(ev => { _dataHolder.SendEvent(ev); });

            return true;
        }

        /// <summary>
        /// Queues one create message per kdReaders row, then a delete message for every known
        /// reader whose number the query did not return. Returns the map from reader number to the
        /// child id used in the create. A later row with a number already seen overwrites the map
        /// entry, while both create messages stay queued. A non-numeric numRdr makes
        /// Convert.ToInt32 throw, and sync catches that.
        /// </summary>
        private Dictionary<int, string> syncReaders(List<DRAREREX.Misc.Msg> updateEvents)
        {
            var ids = new Dictionary<int, string>();

            using (var c = _dbConnection.CreateCommand())
            {
                // With PIC version "2" only rows with id from 1 to 4 are read, giving "select *
                // from kdReaders where id >= 1 and id <= 4"; any other version reads the whole
                // table.
                var plusPostClause = GetPicVersion() == "2" ? String.Format(" where {0} >= 1 and {0} <= 4", "id") : String.Empty ;

                c.CommandText = String.Format("select * from {0}{1}", "kdReaders", plusPostClause);
                using (var reader = c.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Keys starting with an underscore become the object's parameters, and
                        // each column value is passed on in its string form.
                        var readerParams = new Dictionary<string, object>();

                        var readerNumber = Convert.ToInt32(reader["numRdr"].ToString());

                        readerParams.Add("_number", reader["numRdr"].ToString());
                        readerParams.Add("_active", reader["aktywny"].ToString());
                        readerParams.Add("_output", reader["numer_wyjscia_rygiel"].ToString());
                        readerParams.Add("_alarm_output", reader["numer_wyjscia_alarm"].ToString());
                        readerParams.Add("_output_time", reader["czas_rygla"].ToString());
                        readerParams.Add("_alarm_output_time", reader["czas_alarmu"].ToString());
                        readerParams.Add("_hold_time", reader["czas_na_zamkniecie_drzwi"].ToString());
                        readerParams.Add("_input", reader["numer_wejscia_kontaktron"].ToString());
                        readerParams.Add("_button", reader["numer_wejscia_przycisk"].ToString());
                        readerParams.Add("_enable_pass_wait", reader["waitOnPass_En"].ToString());
                        readerParams.Add("_wait_for_pass", reader["waitOnPass_LogWait"].ToString());
                        readerParams.Add("_access_without_pass", reader["waitOnPass_LogNotPass"].ToString());
                        readerParams.Add("_beepOnAlarm", reader["beepOnAlarm"].ToString());
                        readerParams.Add("_delay_for_log", reader["czas_na_zamkniecie_log_delay"].ToString());
                        readerParams.Add("_beepOnAccessGranted", reader["beepOnAccessGranted"].ToString());
                        readerParams.Add("_closeRelayAfterOpenOrClose", reader["closeRelayAfterOpenOrClose"].ToString());
                        readerParams.Add("_closeRelayDelayTime", reader["closeRelayDelayTime"].ToString());
                        readerParams.Add("_hold_time_when_unlocked", reader["czas_na_zamkniecie_drzwi_otwarcie_na_stale"].ToString());
                        readerParams.Add("_alarmAndLogOnForceDoor", reader["alarmAndLogOnForceDoor"].ToString());
                        readerParams.Add("_cancelAlarmsIfPossible", reader["cancelAlarmsIfPossible"].ToString());
                        readerParams.Add("_blockTimezoneId", reader["blockTimezoneId"].ToString());
                        readerParams.Add("_unBlockTimezoneId", reader["unBlockTimezoneId"].ToString());
                        readerParams.Add("_onlineComEnable", reader["onlineComEnable"].ToString());
                        readerParams.Add("_onlineComReqTime", reader["onlineComReqTime"].ToString());
                        readerParams.Add("_onlineComWhatToDoAfterTime", reader["onlineComWhatToDoAfterTime"].ToString());
                        readerParams.Add("_pinOnOtherReader", reader.GetStringSafe("pinOnOtherReader"));

                        // Name and objname are set only for readers not yet known, so existing
                        // readers keep their names. With SourceId 5 and reader 3 the name ends in
                        // "5.3" on PIC version "2" and "5.03" otherwise.
                        if (findReaderByAddress(readerNumber) == null)
                        {
                            String name = String.Format(
                                GetPicVersion() == "2" ? "{0} {1} {2}.{3}" : "{0} {1} {2}.{3:D2}", 
                                MelsaNia.MelsaNiaRun.Properties.Resources.Cyrovex,
                                MelsaNia.MelsaNiaRun.Properties.Resources.Reader,
                                _dataHolder.Params.Value.SourceId,   readerNumber);
                            readerParams.Add("name", name);
                            readerParams.Add("objname", name);
                        }

                        // The id does not pad the number, so reader 3 under SourceId 5 gets "5.3"
                        // whatever the PIC version.
                        var readerId = getNewChildIntellectId(readerNumber);
                        ids[readerNumber] = readerId;
                        // A create message with the full parameter set is queued for every row,
                        // whether the reader is new or already exists.
                        updateEvents.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage("MELSANIA_READER", readerId, _dataHolder.Params.Value.SourceId, readerParams));
                    }

                    // Readers that exist but were not returned by the query are deleted, including
                    // those outside 1 to 4 on PIC version "2".
                    foreach (var reader in findAllReaders())
                    {
                        if (!ids.ContainsKey(reader.Number.Value))
                        {
                            updateEvents.Add(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(reader.IntellectType, reader.IntellectId));
                        }
                    }
                }
            }
            
            return ids;
        }

        /// <summary>
        /// Follows the same pattern as syncReaders for sensorsNas: one create message per row,
        /// carrying the input mode and links to readers, then delete messages for known inputs that
        /// were not returned. Rows with id up to 16 are read on PIC version "2", and up to 20
        /// otherwise.
        /// </summary>
        private void syncInputs(List<DRAREREX.Misc.Msg> updateEvents, Dictionary<int, string> readersNumberToId)
        {
            using (var c = _dbConnection.CreateCommand())
            {
                c.CommandText = String.Format("select * from {0} where {1} <= {2}", "sensorsNas", "id",
                    GetPicVersion() == "2" ? 16 : 20);

                using (var reader = c.ExecuteReader())
                {
                    var syncedInputs = new List<int>();

                    while (reader.Read())
                    {
                        var inputParams = new Dictionary<string, object>();

                        // The number is collected for the delete pass below.
                        var inputNumber = Convert.ToInt32(reader["numerWej"].ToString());
                        syncedInputs.Add(inputNumber);
                        inputParams.Add("_number", reader["numerWej"].ToString());
                        inputParams.Add("_mode", reader["konfWej"].ToString());

                        // Unlike reader names, input names always pad the number to two digits, so
                        // input 7 under SourceId 5 ends in "5.07".
                        if (findInputByAddress(inputNumber) == null)
                        {
                            String name = String.Format("{0} {1} {2}.{3:D2}", MelsaNia.MelsaNiaRun.Properties.Resources.Cyrovex,
                                                         MelsaNia.MelsaNiaRun.Properties.Resources.Input, _dataHolder.Params.Value.SourceId, inputNumber);
                            inputParams.Add("name", name);
                            inputParams.Add("objname", name);
                        }

                        // blockRdrBits is a bit mask where bit i stands for reader number i + 1.
                        // Each set bit whose reader was synced in this pass adds an indexed pair
                        // READER.id.N and READER.type.N, with N counting from 0 and no gaps. Set
                        // bits for readers missing from the map are skipped. If GetBit tests bit i
                        // from the least significant end, a mask of 5 with readers 1 and 3 synced
                        // under SourceId 5 gives READER.id.0 = "5.1" and READER.id.1 = "5.3".
                        var readers = Convert.ToInt32(reader["blockRdrBits"].ToString());
                        int readerRefCounter = 0;
                        for (int i = 0; i < MAX_READER_ADDR; ++i)
                        {
                            string readerId;
                            if (!BitUtils.GetBit(readers, i) || !readersNumberToId.TryGetValue(i + 1, out readerId))
                                continue;

                            var paramName = String.Format("{0}.{1}", "READER.id", readerRefCounter);
                            inputParams[paramName] = readerId;

                            paramName = String.Format("{0}.{1}", "READER.type", readerRefCounter);
                            inputParams[paramName] = "MELSANIA_READER";
                            readerRefCounter++;
                        }

                        // Both counts equal the number of pairs written, so they are 0 when no
                        // linked reader was found.
                        inputParams["READER.id.count"] = readerRefCounter;
                        inputParams["READER.type.count"] = readerRefCounter;

                        updateEvents.Add(JaldeRen.CoreMessageHelper.GetCreateObjectMessage("MELSANIA_INPUT",
                            getNewChildIntellectId(inputNumber), _dataHolder.Params.Value.SourceId, inputParams));
                    }

                    // Inputs that exist but whose number was not returned by the query are
                    // deleted.
                    foreach (var input in findAllInputs())
                    {
                        if (!syncedInputs.Contains(input.Number.Value))
                        {
                            updateEvents.Add(JaldeRen.CoreMessageHelper.GetDeleteObjectMessage(input.IntellectType, input.IntellectId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A child id is the source id and the child number joined by a dot, for example "5.12".
        /// Readers and inputs both use this scheme.
        /// </summary>
        private string getNewChildIntellectId(int childNumber)
        {
            return String.Format("{0}.{1}", _dataHolder.Params.Value.SourceId, childNumber);
        }

        /// <summary>
        /// Takes both timeouts from the _tcp_resp_timeout and _tcp_packet_timeout parameters,
        /// falling back to TCP_DEFAULT_TIMEOUT through TryGetPositiveIntegerParam.
        /// </summary>
        private MelsaNia.MelsaNiaRun.Packets.Packet readResponse(MelsaNia.MelsaNiaRun.Packets.Packet request)
        {
            return readResponse(request, _dataHolder.TryGetPositiveIntegerParam("_tcp_resp_timeout", TCP_DEFAULT_TIMEOUT), _dataHolder.TryGetPositiveIntegerParam("_tcp_packet_timeout", TCP_DEFAULT_TIMEOUT));
        }

        /// <summary>
        /// Returns the packet whose sequence number matches the request, or null on timeout. Card
        /// and PIN events collected while waiting are handled in arrival order, but only after the
        /// wait ends, whether a response was found or not. The handlers themselves write packets
        /// and call readResponse, so one event handler can run inside another handler's wait.
        /// </summary>
        private MelsaNia.MelsaNiaRun.Packets.Packet readResponse(MelsaNia.MelsaNiaRun.Packets.Packet request, int readResponseTimeout, int readPacketTimeout)
        {
            List<MelsaNia.MelsaNiaRun.Packets.Packet> newEvents;
            MelsaNia.MelsaNiaRun.Packets.Packet target = readResponseInternal(request, readResponseTimeout, readPacketTimeout, out newEvents);

            foreach (var ne in newEvents)
            {
                // The first command byte selects the handler.
                switch (ne.Command[0])
                {
                    case 0x58:
                        parseEvent0x58(ne);
                        break;
                    case 0x59:
                        parseEvent0x59(ne);
                        break;
                    default:
                        Program.Log.WarnFormat("Unknown event {0}", ne.Command[0]);
                        break;
                }
            }

            return target;
        }

        /// <summary>
        /// Handles a PIN entered on a reader that is waiting for a second factor. The payload needs
        /// at least 10 bytes: byte 1 is the reader number and bytes 2 to 9 are the entered value as
        /// one UInt64. The wait is matched by PinReaderNumber, which may differ from the reader
        /// where the card was shown.
        /// </summary>
        private void parseEvent0x59(MelsaNia.MelsaNiaRun.Packets.Packet ne)
        {
            if (ne.Command == null || ne.Command.Length < 10)
            {
                Program.Log.WarnFormat("Event 0x59 is too short. Length: {0}", ne.Command == null ? 0 : ne.Command.Length);
                return;
            }

            var readerNumber = ne.Command[1];
            
            var pinWaiting = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerNumber);
            if (pinWaiting == null)
            {
                Program.Log.InfoFormat("Unexpected PIN was read. Unknown reader. ReaderNumber: {0}", readerNumber);
                return;
            }

            var enteredPin = ByteUtils.ConvertArrayToUInt64(ne.Command, 2, 8);

            bool pinMatches = false;

            // On reader 13, or when the second factor is a card, the entered value is compared
            // with the stored card number instead of the user's PIN.
            if (readerNumber == 13 ||
                pinWaiting.SecondAuthenticationFactor == SiteManager.SecondAuthFactor.RequireCard)
            {
                pinMatches = enteredPin == pinWaiting.Card;
            }
            else
            {
                UInt64 userPin;
                // If the user's PinCode does not parse as a number, the method returns before
                // counting a trial, so the wait stays in the list unchanged.
                if (!UInt64.TryParse(pinWaiting.User.PinCode, out userPin))
                {
                    Program.Log.InfoFormat("No pin code. Rare case. User: {0}", pinWaiting.User.Id);
                    return;
                }

                pinMatches = enteredPin == userPin;
            }

            // Trials are counted before the result is acted on. The first two wrong entries ask
            // for the PIN again and keep the wait; the third wrong entry (Trial 3) falls through
            // and ends the wait with a denial.
            pinWaiting.Trial++;
            if (!pinMatches)
            {
                Program.Log.InfoFormat("Wrong PIN ({2}). UserId: {0} Trial: {1}", pinWaiting.User.Id, pinWaiting.Trial, enteredPin);

                // Each wrong entry reports action "144" on the card reader with the card data,
                // timestamped one second before now.
                var wrongPinMsg = new DRAREREX.Misc.Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "144");
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(wrongPinMsg, pinWaiting.FacilityCode, pinWaiting.Card);
                wrongPinMsg.SetParamAsDateTime(DateTime.Now.AddSeconds(-1), "date", "time");

                _eventSender.SendEvent(wrongPinMsg);

                if (pinWaiting.Trial < 3)
                {
                    // Asks again with the same event id and PIN reader as the first request, so
                    // the controller continues the same session.
                    var resAskForPinPacket = new AskForPinPacket(1, pinWaiting.EventId, 20, pinWaiting.PinReaderNumber);
                    CommandExecuter.WritePacket(_comChannel, resAskForPinPacket, ref _dataHolder._seq, true, this._dataHolder.IsAllLogLevel);
                    return;
                }
            }

            // From here the wait is over, either on a match or on a third wrong entry.
            _secondFactorWaitingList.Remove(pinWaiting);

            Program.Log.InfoFormat("Is pin matched? {0} UserId: {1}", pinMatches, pinWaiting.User.Id);

            // When online communication is set to 1, the decision goes straight back to the
            // controller; a mismatch is answered with a negative response carrying four 0xFF
            // bytes.
            if (pinWaiting.Reader.Parameters.GetParamAsInt32("_onlineComEnable") == 1)
            {
                if (pinMatches)
                {
                    sendPositiveAccessRequestResponsePacket(pinWaiting);
                }
                else
                {
                    sendNegativeAccessRequestResponsePacket(pinWaiting, 0xFF, 0xFF, 0xFF, 0xFF);
                }
            }
            else
            {
                // Otherwise the decision is reported as an AR_ event, and the request is recorded
                // in _accessRequestList. The record replaces any earlier entry for the same reader
                // and user.
                var ar = pinMatches ? SiteManager.CanPassResult.AccessAllowed: SiteManager.CanPassResult.InvalidCard;

                var msg = new DRAREREX.Misc.Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "AR_" + ar);
                msg.SetParam("param1", pinWaiting.User.Id);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
                msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(pinWaiting.EventId, 0, 4));
                _eventSender.SendEvent(msg);

                _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == pinWaiting.Reader.IntellectId && ar_.User.Id == pinWaiting.User.Id);
                _accessRequestList.Add(new AccessRequestStruct()
                {
                    Reader = pinWaiting.Reader,
                    User = pinWaiting.User,
                    EventId = pinWaiting.EventId
                });
            }
        }

        /// <summary>
        /// Writes a grant for the request's event id and reader, then waits for the
        /// acknowledgement. DoorWasCracked is cleared only when the acknowledgement arrives; a
        /// timeout is only logged.
        /// </summary>
        private void sendPositiveAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte userAuthenticatedNumber = 1)
        {
            var arResPacket = new PositiveAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, userAuthenticatedNumber);
            CommandExecuter.WritePacket(_comChannel, arResPacket, ref _dataHolder._seq, true, this._dataHolder.IsAllLogLevel);
            if (readResponse(arResPacket) == null)
            {
                Program.Log.Warn("Failed to send positive access request response");
            }
            else
            {
                Program.Log.Info("Positive access request response is executed");
                DoorWasCracked = false;
            }
        }

        /// <summary>
        /// Splits a 32-bit code into four bytes with ByteUtils and passes them as b23 to b26 in
        /// reverse of the array order.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, int dane1)
        {
            var dane1_data = ByteUtils.ConvertInt32ToByteArray(dane1);
            sendNegativeAccessRequestResponsePacket(pinWaiting, dane1_data[3], dane1_data[2], dane1_data[1], dane1_data[0]);
        }

        /// <summary>
        /// Writes a denial with four code bytes and the current DoorWasCracked flag, then waits for
        /// the acknowledgement. Unlike a grant, it leaves DoorWasCracked unchanged.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte b23, byte b24, byte b25, byte b26)
        {
            var arResPacket = new NegativeAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, b23, b24, b25, b26, DoorWasCracked);
            CommandExecuter.WritePacket(_comChannel, arResPacket, ref _dataHolder._seq, true, this._dataHolder.IsAllLogLevel);
            if (readResponse(arResPacket) == null)
            {
                Program.Log.Warn("Failed to send negative access request response");
            }
            else
            {
                Program.Log.Info("Negative access request response is executed");
            }
        }

        /// <summary>
        /// Handles a card read. The payload needs at least 19 bytes: bytes 1 to 4 are the event id,
        /// byte 5 is the reader address, bytes 7 to 14 are the card number and bytes 15 to 18 are
        /// the facility code. An event id of four 0xFF bytes marks a second card offered for a
        /// pending wait rather than a new request. Nothing is done when no site manager is found
        /// for this controller.
        /// </summary>
        private void parseEvent0x58(MelsaNia.MelsaNiaRun.Packets.Packet ne)
        {
            if (ne.Command == null || ne.Command.Length < 19)
            {
                Program.Log.WarnFormat("Event 0x58 is too short. Length: {0}", ne.Command == null ? 0 : ne.Command.Length);
                return;
            }

            var siteMng = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);

            if (siteMng == null)
            {
                return;
            }

            var eventId = new byte[4] { ne.Command[1], ne.Command[2], ne.Command[3], ne.Command[4] };
            var readerAddress = ne.Command[5];

            // A new card read on a reader drops any second-factor wait still open there. The
            // controller is told to remove that session first, so only one wait exists per reader.
            // A second-card event (all-0xFF event id) keeps the wait for the check below.
            var waitingRecord = _secondFactorWaitingList.Find(pw1 => pw1.Reader.Number.HasValue && pw1.Reader.Number.Value == readerAddress);

            if (waitingRecord != null &&
                !(ne.Command[1] == 255 && ne.Command[2] == 255 && ne.Command[3] == 255 && ne.Command[4] == 255))
            {
                var removeSessionCmd = new RemoveSessionPacket(1, waitingRecord.EventId);
                CommandExecuter.WritePacket(_comChannel, removeSessionCmd, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                _secondFactorWaitingList.Remove(waitingRecord);
                Program.Log.InfoFormat("Previous waiting request was removed. ReaderAddress: {0}", readerAddress);
            }

            // The open wait is removed before this lookup, so a read on an unknown reader still
            // clears it.
            var reader = findReaderByAddress(readerAddress) as Reader;
            if (reader == null)
            {
                return;
            }

            var card_bts = new byte[8];
            // Card and facility bytes are reversed before BitConverter, so on a little-endian host
            // the received bytes are read most significant first.
            Array.Copy(ne.Command, 7, card_bts, 0, card_bts.Length);
            Array.Reverse(card_bts);
            var card = BitConverter.ToUInt64(card_bts, 0);

            var facilityCode_bts = new byte[4];
            Array.Copy(ne.Command, 15, facilityCode_bts, 0, facilityCode_bts.Length);
            Array.Reverse(facilityCode_bts);
            var facilityCode = BitConverter.ToUInt32(facilityCode_bts, 0);

            // When all cards are allowed, a grant is sent at once and processing stops here, so
            // no second answer is sent for the same event.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                var packet = new PositiveAccessRequestResponsePacket(1, eventId, reader, 1);
                CommandExecuter.WritePacket(_comChannel, packet, ref _dataHolder._seq, true, this._dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(packet.Command));
                if (readResponse(packet) == null)
                {
                    Program.Log.Warn("Failed to send access request response [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                }
                else
                {
                    Program.Log.Info("Access request response is executed [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                    DoorWasCracked = false;
                }
                return;
            }

            // на платах cyrovex2 и cyrovex8 при вводе второго фактора для карты приходит последовательность 0xFF, 0xFF, 0xFF, 0xFF  
            if (ne.Command[1] == 255 && ne.Command[2] == 255 && ne.Command[3] == 255 && ne.Command[4] == 255)
            {
                Program.Log.InfoFormat("Second card authentication factor applied on ReaderAddress: {0}", readerAddress);
                // The pending wait is found by PinReaderNumber, so the second card must be shown
                // on the reader that was asked for it. The wait is removed whether or not the card
                // matches, so there is a single attempt.
                var secondFactor = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerAddress);
                if (secondFactor == null)
                {
                    Program.Log.InfoFormat("Unexpected card was read. Unknown reader. ReaderNumber: {0}", readerAddress);
                    return;
                }

                _secondFactorWaitingList.Remove(secondFactor);
                // Both the card number and the facility code must equal those of the first card.
                var cardMatches = secondFactor.Card == card && secondFactor.FacilityCode == facilityCode;

                Program.Log.InfoFormat("Is second card matched? {0} UserId: {1}", cardMatches, secondFactor.User.Id);

                if (secondFactor.Reader.Parameters.GetParamAsInt32("_onlineComEnable") == 1)
                {
                    if (cardMatches)
                    {
                        sendPositiveAccessRequestResponsePacket(secondFactor);
                    }
                    else
                    {
                        sendNegativeAccessRequestResponsePacket(secondFactor, 0xFF, 0xFF, 0xFF, 0xFF);
                    }
                }
                else
                {
                    // Without online communication a mismatch is reported as
                    // SecondAuthenticationFactorMismatch, where a wrong PIN is reported as
                    // InvalidCard.
                    var ar = cardMatches ? SiteManager.CanPassResult.AccessAllowed : SiteManager.CanPassResult.SecondAuthenticationFactorMismatch;

                    var msg = new DRAREREX.Misc.Msg(secondFactor.Reader.IntellectType, secondFactor.Reader.IntellectId, "AR_" + ar);
                    msg.SetParam("param1", secondFactor.User.Id);
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, secondFactor.FacilityCode, secondFactor.Card);
                    msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(secondFactor.EventId, 0, 4));
                    _eventSender.SendEvent(msg);

                    _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == secondFactor.Reader.IntellectId && ar_.User.Id == secondFactor.User.Id);
                    _accessRequestList.Add(new AccessRequestStruct()
                    {
                        Reader = secondFactor.Reader,
                        User = secondFactor.User,
                        EventId = secondFactor.EventId
                    });
                }

                return;
            }

            var user = (MelsaNia.MelsaNiaRun.UsersStorage.User)null;
            // CanPass decides on the card for the reader's region_out parameter, and also returns
            // the matched user and the second factor that user needs.
            var canPassResult = siteMng.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), false, out user, out var secondAuthFactor);

            bool suspiciousBehavior = false;
            // Behavior is checked only when a user was found; with no user the flag stays false.
            if (user != null)
            {
                suspiciousBehavior = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(user.Id, reader);
            }

            // A second factor is asked for only when access would be allowed and nothing
            // suspicious was seen. A suspicious read skips the second factor and is handled as
            // suspicious below.
            if (canPassResult == SiteManager.CanPassResult.AccessAllowed &&
                secondAuthFactor != SiteManager.SecondAuthFactor.Empty && 
                suspiciousBehavior == false)
            {
                BaseReader pinReader = reader;

                var pinReaderNumber = pinReader.Parameters.GetParamAsByte("_pinOnOtherReader");
                // A _pinOnOtherReader value of 0 means the second factor is entered on the same
                // reader.
                if (pinReaderNumber == 0)
                {
                    pinReaderNumber = readerAddress;
                }

                // CardBytes reverses card_bts back, giving bytes 7 to 14 in the order they
                // arrived.
                var pinWaiting = new AccessRequestStruct()
                {
                    EventId = eventId,
                    Reader = reader,
                    PinReaderNumber = pinReaderNumber,
                    User = user,
                    Card = card,
                    CardBytes = ((IEnumerable<byte>)card_bts).Reverse().ToArray(),
                    FacilityCode = facilityCode,
                    SuspeciousBehavior = suspiciousBehavior,
                    SecondAuthenticationFactor = secondAuthFactor
                };

                // Any earlier wait for the same card reader is replaced, keeping one wait per
                // reader.
                _secondFactorWaitingList.RemoveAll(pw_ => pw_.Reader.Number.Value == pinReader.Number.Value);
                _secondFactorWaitingList.Add(pinWaiting);

                // The access request stays unanswered until the second factor arrives, either as a
                // 0x59 PIN event or as a second-card 0x58 event. A second factor other than PIN or
                // card stores the wait but sends no request.
                switch (secondAuthFactor)
                {
                    case SiteManager.SecondAuthFactor.RequirePIN:
                        {
                            var ap = new AskForPinPacket(1, eventId, 20, pinReaderNumber);
                            CommandExecuter.WritePacket(_comChannel, ap, ref _dataHolder._seq, true, this._dataHolder.IsAllLogLevel);
                        }
                        break;
                    case SiteManager.SecondAuthFactor.RequireCard:
                        {
                            var ap = new AskForCardPacket(1, eventId, 20, pinReaderNumber);
                            CommandExecuter.WritePacket(_comChannel, ap, ref _dataHolder._seq, true, this._dataHolder.IsAllLogLevel);
                        }
                        break;
                }

                return;
            }

            // The answer depends on _onlineComEnable. A value of 1 answers the controller
            // directly, 2 reports the decision as an event and keeps the request pending, and any
            // other value sends nothing.
            bool positiveResponseSent = false;
            switch (reader.Parameters.GetParamAsInt32("_onlineComEnable"))
            {
                case 1:
                    byte[] b23_26;
                    MelsaNia.MelsaNiaRun.Packets.Packet packet;
                    // Checks run in this order, so a suspicious read is denied with code 1 even
                    // when CanPass allowed it. A missing PIN or a wrong configuration gives code
                    // 3, and any other denial gives four zero bytes.
                    if (suspiciousBehavior)
                    {
                        b23_26 = ByteUtils.ConvertInt32ToByteArray(1);
                        packet = new NegativeAccessRequestResponsePacket(1, eventId, reader, b23_26[3], b23_26[2], b23_26[1], b23_26[0], DoorWasCracked);
                    }
                    else if (canPassResult == SiteManager.CanPassResult.AccessDeniedNoPin ||
                             canPassResult == SiteManager.CanPassResult.AccessDeniedWrongConfig)
                    {
                        b23_26 = ByteUtils.ConvertInt32ToByteArray(3);
                        packet = new NegativeAccessRequestResponsePacket(1, eventId, reader, b23_26[3], b23_26[2], b23_26[1], b23_26[0], DoorWasCracked);
                    }
                    else if (canPassResult != SiteManager.CanPassResult.AccessAllowed)
                    {
                        packet = new NegativeAccessRequestResponsePacket(1, eventId, reader, 0, 0, 0, 0, DoorWasCracked);
                    }
                    else
                    {
                        packet = new PositiveAccessRequestResponsePacket(1, eventId, reader, 1);
                        positiveResponseSent = true;
                    }

                    CommandExecuter.WritePacket(_comChannel, packet, ref _dataHolder._seq, true, this._dataHolder.IsAllLogLevel);
                    Program.Log.Debug(ByteUtils.ArrayToHexString(packet.Command));
                    if (readResponse(packet) == null)
                    {
                        Program.Log.Warn("Failed to send access request response");
                    }
                    else
                    {
                        Program.Log.Info("Access request response is executed");
                        // DoorWasCracked is cleared only when a grant is acknowledged.
                        if (positiveResponseSent)
                        {
                            DoorWasCracked = false;
                        }
                    }
                    break;
                case 2:
                    {
                        // Earlier pending requests for the same reader, card and facility code are
                        // each answered with a denial of code 2 and then dropped. The new request
                        // is then stored as the only pending entry for that card on that reader.
                        var needPostponeMsgs = _accessRequestList.FindAll(ar_ => 
                                                                            ar_.Reader.IntellectId == reader.IntellectId && 
                                                                            ar_.Card == card &&
                                                                            ar_.FacilityCode == facilityCode);

                        foreach(var arReq in needPostponeMsgs)
                        {
                            sendNegativeAccessRequestResponsePacket(arReq, 2);
                        }

                        _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode);
                        _accessRequestList.Add(new AccessRequestStruct()
                        {
                            EventId = eventId,
                            Reader = reader,
                            User = user,
                            Card = card,
                            FacilityCode = facilityCode,
                            SuspeciousBehavior = suspiciousBehavior
                        });

                        var msg = new DRAREREX.Misc.Msg(reader.IntellectType, reader.IntellectId, String.Empty);

                        // An allowed but suspicious read is reported as AR_SuspiciousBehavior.
                        // Every other read uses the name of the CanPass result, for example
                        // AR_AccessAllowed.
                        if (canPassResult == SiteManager.CanPassResult.AccessAllowed && suspiciousBehavior)
                        {
                            msg.Action = "AR_SuspiciousBehavior";
                        }
                        else
                        {
                            msg.Action = "AR_" + canPassResult.ToString();
                        }

                        if (user != null)
                        {
                            msg.SetParam("param1", user.Id);
                        }
                        SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityCode, card);
                        msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));
                        _eventSender.SendEvent(msg);
                    }
                    break;
            }
        }

        /// <summary>
        /// Polls the channel until a packet with the request's sequence number arrives or
        /// readResponseTimeout milliseconds have passed since the call. The timeout is checked
        /// before each read, so the total wait can exceed it by up to one ReadPackets call.
        /// </summary>
        private MelsaNia.MelsaNiaRun.Packets.Packet readResponseInternal(
            MelsaNia.MelsaNiaRun.Packets.Packet request,
            int readResponseTimeout,
            int readPacketTimeout,
            out List<MelsaNia.MelsaNiaRun.Packets.Packet> newEvents)
        {
            newEvents = new List<MelsaNia.MelsaNiaRun.Packets.Packet>();
            // An out parameter cannot be used inside an anonymous method, so the list is reached
            // through this local copy of the reference.
            var newEventsTmp = newEvents;
            var startTime = System.DateTime.Now;

            while (true)
            {
                var responseTime = (System.DateTime.Now - startTime).TotalMilliseconds;

                if (responseTime > readResponseTimeout)
                {
                    Program.Log.WarnFormat("Failed to read response. Timeout. Request address: {0} Seq: {1}", request.Address, request.Seq);
                    return null;
                }

                var packets = CommandExecuter.ReadPackets(readPacketTimeout, _comChannel, this._dataHolder.IsAllLogLevel);
                if (packets.Count != 0)
                {
                    MelsaNia.MelsaNiaRun.Packets.Packet result = null;
                    packets.ForEach(delegate(MelsaNia.MelsaNiaRun.Packets.Packet packet)
                    {
                        // Packets starting with 0x58 or 0x59 are kept as events even if their
                        // sequence number matches, and other packets with a different sequence
                        // number are dropped. The whole batch is scanned, so events after the
                        // response are still kept; if several packets match, the last one wins.
                        if (packet.Command.Count() != 0 && (packet.Command[0] == 0x58 || packet.Command[0] == 0x59)) //88 && 89
                        {
                            newEventsTmp.Add(packet);
                            return;
                        }
                        if (packet.Seq == request.Seq)
                        {
                            result = packet;
                            return;
                        }
                    });

                    if (result != null)
                        return result;
                }

                // A short pause between polls when no response was found.
                System.Threading.Thread.Sleep(1);
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Gathers the virtual readers of every object that findAllIoxWindas returns; each object
        /// must be an IoxWinda, or the cast throws.
        /// </summary>
        private IEnumerable<BaseChild> findAllVirtualReaders()
        {
            var result = new List<BaseChild>();

            foreach (var iox in findAllIoxWindas())
            {
                result.AddRange(((IoxWinda)iox).VirtualReaders.Values);
            }
            
            return result;
        }

        private IEnumerable<DRAREREX.Misc.Msg> findAllKoneCTs()
        {
            return findAllKoneObjects("MELSANIA_KONE_GROUP_CT");
        }

        private IEnumerable<DRAREREX.Misc.Msg> findAllKoneFloors()
        {
            return findAllKoneObjects("MELSANIA_KONE_GROUP_FLOOR");
        }

        /// <summary>
        /// Returns the objects of the given type in the KONE group named by the controller's
        /// _kone_group parameter. It returns an empty list when no group is named, the group has no
        /// settings, or the group has no entry for that type.
        /// </summary>
        private IEnumerable<DRAREREX.Misc.Msg> findAllKoneObjects(string objectType)
        {
            var groupName = _dataHolder.Params.Value.GetParam("_kone_group");
            if (String.IsNullOrEmpty(groupName))
            {
                return new List<DRAREREX.Misc.Msg>();
            }

            var allObjects = KONE.Storage.Inst.GetKoneGroupSettings(groupName);
            if (allObjects == null)
            {
                return new List<DRAREREX.Misc.Msg>();
            }

            if (!allObjects.ContainsKey(objectType))
            {
                return new List<DRAREREX.Misc.Msg>();
            }

            return allObjects[objectType];
        }

        /// <summary>
        /// Known reader objects of this controller, used by syncReaders to find readers to delete.
        /// </summary>
        private IEnumerable<BaseChild> findAllReaders()
        {
            return findAllObjects("MELSANIA_READER");
        }

        private IEnumerable<BaseChild> findReadersWithBadConfig()
        {
            return findObjectsWithBadConfig("MELSANIA_READER");
        }

        #endregion
    }
}
