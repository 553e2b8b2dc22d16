/*
 * Handles controller access-request events for card reads (0x58) and access-code entries (0x5A).
 * Each one is answered in one of three ways: a direct positive or negative response packet in
 * server modes, a request event to the operator in operator modes, or an arm/disarm command when
 * the reader guards a zone. Both parsers take the event id, reader address, card number and
 * facility code from fixed packet offsets, ask the site manager whether the pass is allowed, and
 * then branch on the reader's _onlineComEnable mode. Pending work is held in shared lists:
 * _accessRequestList keeps requests awaiting an operator decision, _secondFactorWaitingList keeps
 * passes awaiting a PIN or second card, and _onlineModeRequests with _readerToLastDisarm time the
 * repeated presentation and the lockout used for zone arming. Packets written here go through
 * CommandExecuter.WritePacket with the shared sequence counter, and most writes are followed by
 * readResponse to confirm delivery.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using IntellectSerialListener;
using DRAREREX.Common;
using DRAREREX.Enumerations;
using DRAREREX.Misc;
using DRAREREX.Packets;
using DRAREREX.Packets.Controller;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Packets;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Settings;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Settings.Settings;
using MelsaNia.MelsaNiaRun.DatabaseCommon;
using MelsaNia.MelsaNiaRun.Objects.Version45.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Utils;
using MelsaNia.MelsaNiaRun.Properties;

namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    /// <summary>
    /// Initial MelsaNia object
    /// </summary>
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Анализ пакета событий отличных от CARD_NEED_VALIDATION
        /// </summary>
        /// <param name="ne"></param>
        void parseEvent0x5A(Packet ne)
        {
            // A controller that no site manager claims is ignored, and the event gets no response
            // at all.
            SiteManager sm = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (null == sm)
                return;

            // Bytes 1–4 of the event are its id, passed unchanged into every response packet built
            // below; byte 5 is the reader's bus address.
            byte[] eventId = new []{ne.Command[1],ne.Command[2],ne.Command[3],ne.Command[4]};
            byte readerAdress = ne.Command[5];
            // Events from an address that resolves to no Reader are dropped without a response.
            var reader = findReaderByAddress(readerAdress) as Reader;
            if (reader == null)
                return;
            
            // The facility code is four bytes at offset 15 in big-endian order; reversing them
            // lets BitConverter, which reads in machine order, yield the value on a little-endian
            // host. For wire bytes 00 00 01 02 the result is 258.
            byte[] facilityBytes = new byte[4];
            Array.Copy(ne.Command, 15, facilityBytes, 0, facilityBytes.Length);
            Array.Reverse(facilityBytes);
            UInt32 facilityCode = BitConverter.ToUInt32(facilityBytes, 0);
            // Access-code events go on only when the facility code is zero; any other value drops
            // the event silently.
            if (facilityCode != 0) return;
            // The eight bytes at offset 7 are decoded the same way into the 64-bit number that is
            // compared as the card.
            byte[] cardBytes = new byte[8];
            Array.Copy(ne.Command, 7, cardBytes, 0, cardBytes.Length);
            Array.Reverse(cardBytes);
            UInt64 card = BitConverter.ToUInt64(cardBytes, 0);

            User user;
            SiteManager.SecondAuthFactor waitingSecondAuthenticationFactor;
            // The final true argument differs from the card path, which passes false under the
            // name deprecatedSecurityRegime.
            var result = sm.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), true, out user, out waitingSecondAuthenticationFactor);

            // Код не считывается в отдельном режиме
            if (reader.Parameters.GetParamAsInt32("_pin") != 8)
            {
                // Unless the reader's _pin parameter is exactly 8, the code is refused with
                // additional data 20 and log event 8089, whatever CanPass returned.
                Packet req = new NegativeAccessRequestResponsePacket(1, eventId, reader, DoorWasCracked, null, false, user, 20, 8089);
                CommandExecuter.WritePacket(_comChannel, req, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(req.Command));

                // A null from readResponse means the controller never confirmed the packet; this
                // is only logged and nothing is retried.
                var responseEx = readResponse(req);
                if (null == responseEx)
                {
                    Program.Log.Warn("Failed to send access request response [1]");
                    return;
                }
                Program.Log.Info("Access request response is executed [1]");
                return;
            }

            bool suspeciousBehavior = false;
            if (null != user)
            {
                // A flagged user is refused in server mode and reported as AR_SuspiciousBehavior
                // in operator mode, even when CanPass allowed the pass.
                suspeciousBehavior = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(user.Id, reader);
                OnlineMode onlineMode = (OnlineMode) reader.Parameters.GetParamAsInt32("_onlineComEnable");
                if (onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript)
                {
                    Program.Log.Info("Waiting second authentication factor is skipped because decission is delegated to the script in controller.");
                    // In the ThenScript modes the controller's script decides about the second
                    // factor, so the factor is forced to NotUsed.
                    waitingSecondAuthenticationFactor = SiteManager.SecondAuthFactor.NotUsed;
                }
            }

            bool wasPositiveSent = false;
            
            // Modes other than the four handled below fall to default, and the event then gets no
            // response.
            OnlineMode mode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            switch (mode)
            {
            default:
                break;

            case OnlineMode.Server:
            case OnlineMode.ServerThenScript:
                {
                    Packet resp;
                    // The additional data tells the controller which refusal applies: 1 for
                    // suspicious behaviour, 3 for a missing PIN or wrong configuration, and 0 for
                    // any other refusal. An allowed code gets a positive packet with 2, where the
                    // card path uses 0.
                    if (suspeciousBehavior)
                    {
                        resp = new NegativeAccessRequestResponsePacket(1, eventId, reader, DoorWasCracked, null, false, user, 1, 192);
                    }
                    else if (result == SiteManager.CanPassResult.AccessDeniedNoPin || result == SiteManager.CanPassResult.AccessDeniedWrongConfig)
                    {
                        resp = new NegativeAccessRequestResponsePacket(1, eventId, reader, DoorWasCracked, null, false, user, 3, 192);
                    }
                    else if (result != SiteManager.CanPassResult.AccessAllowed)
                    {
                        resp = new NegativeAccessRequestResponsePacket(1, eventId, reader, DoorWasCracked, null, false, user, 0, 192);
                    }
                    else
                    {
                        resp = new PositiveAccessRequestResponsePacket(1, eventId, reader, null, user, 2);
                        wasPositiveSent = true;
                    }

                    CommandExecuter.WritePacket(_comChannel, resp, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                    Program.Log.Debug(ByteUtils.ArrayToHexString(resp.Command));
                    var responseEx = readResponse(resp);
                    if (null == responseEx)
                    {
                        Program.Log.Warn("Failed to send access request response [2]");
                        return;
                    }
                    Program.Log.Info("Access request response is executed [2]");

                    // DoorWasCracked is reset only after a positive response was confirmed; a
                    // failed send returns earlier and keeps the flag.
                    if (wasPositiveSent)
                    {
                        DoorWasCracked = false;
                    }
                    
                    break;
                }

            case OnlineMode.Operator:
            case OnlineMode.OperatorThenScript:
                {
                    // Remove all not responded requests for the same pass
                    // Notify controller if event was REQUEST to operator and WasAllowed is 2
                    foreach (var ar in _accessRequestList.FindAll(_ar => (_ar.Reader.IntellectId == reader.IntellectId) && (_ar.Card == card) && (_ar.FacilityCode == facilityCode) && _ar.isAccessCode))
                    {
                        // A repeated entry on the same reader supersedes older unanswered operator
                        // requests with the same card and facility. Each is closed toward the
                        // controller as repeated with additional data 2 and then removed. Only
                        // access-code requests match, so pending card requests stay.
                        sendNegativeAccessRequestResponsePacket(ar, null, true, 2);
                    }
                    _accessRequestList.RemoveAll(_ar => (_ar.Reader.IntellectId == reader.IntellectId) && (_ar.Card == card) && (_ar.FacilityCode == facilityCode) && _ar.isAccessCode);

                    AccessRequestStruct accessRequest = new AccessRequestStruct() { EventId = eventId, Reader = reader, User = user, Card = card, FacilityCode = facilityCode, SuspeciousBehavior = suspeciousBehavior, isAccessCode = true};
                    // With _delegateOnlyAllowed set, only allowed passes reach the operator;
                    // refusals are answered at once and never queued.
                    if (result != SiteManager.CanPassResult.AccessAllowed && reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                    {
                        sendNegativeAccessRequestResponsePacket(accessRequest, null, false);
                    }
                    else
                    {
                        // The request is queued before the operator event is sent, and it stays
                        // pending until a later repeat closes it as shown above.
                        _accessRequestList.Add(accessRequest);

                        Msg react = new Msg(reader.IntellectType, reader.IntellectId);
                        if (result == SiteManager.CanPassResult.AccessAllowed && suspeciousBehavior)
                        {
                            // An allowed but suspicious pass under _delegateOnlyAllowed is
                            // answered with a refusal carrying additional data 1 instead of an
                            // AR_SuspiciousBehavior action.
                            if (reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                            {
                                sendNegativeAccessRequestResponsePacket(accessRequest, null, false, 1);
                            }
                            else
                            {
                                react.Action = "AR_SuspiciousBehavior";
                            }
                        }
                        else
                        {
                            // The action name is AR_ followed by the CanPass result name, for
                            // example AR_AccessAllowed.
                            react.Action = "AR_" + result.ToString();
                        }
                        if (user != null)
                            react.SetParam("param1", user.Id);

                        if (accessRequest.isAccessCode)
                        {
                            // Access-code events send no card number to the operator: card is
                            // blank, and facility_code and param3 show the AccessCode resource
                            // text instead.
                            react.SetParam<Int32>("transaction_by_access_code", 1);
                            react.SetParam("card", string.Empty);
                            react.SetParam("facility_code", Resources.AccessCode);
                            react.SetParam("param3", string.Format("({0})", Resources.AccessCode));
                        }
                        else
                        {
                            SprParser.Get().CardConverter.SetFacilityAndCardToMsg(react, facilityCode, card);
                        }
                        // event_id is the four id bytes packed into a UInt32 by
                        // ByteUtils.ConvertArrayToUInt32.
                        react.SetParam<UInt32>(@"event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));
                        _eventSender.SendEvent(react);
                    }
                    
                    break;
                }
            }
        }

        /// <summary>
        /// Обновляет номер выхода с реле считывателя в локальной БД
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="output"></param>
        void updateOutput(Reader reader, Int32 output)
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // Stores the reader's relay output number in table kdReaders, matching the row
                // whose numRdr equals the reader's _number parameter. Table and column names are
                // fixed strings formatted into the SQL, while both values go in as parameters.
                cmd.CommandText = string.Format(@"UPDATE {0} SET
							{1} = @output
							WHERE {2} = @number", "kdReaders"
                        , "numer_wyjscia_rygiel"
                        , "numRdr");
                cmd.Parameters.AddWithValue("@output", output);
                cmd.Parameters.AddWithValue("@number", reader.Parameters.GetParam("_number"));
                // A reader number that matches no row updates nothing.
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
        }

        /// <summary>
        /// Refuses a stored request, reusing its event id, reader and user. requestRepeated marks a
        /// superseded request, additionalData defaults to 0, and the logged event defaults to 192,
        /// the same value the inline refusals use.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, Msg react, bool requestRepeated, UInt32 additionalData = 0, int eventToLog = 192)
        {
            var resp = new NegativeAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, DoorWasCracked, react, requestRepeated, pinWaiting.User, additionalData, eventToLog);
            CommandExecuter.WritePacket(_comChannel, resp, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);

            var responseEx = readResponse(resp);
            if (null == responseEx) { Program.Log.Warn("Failed to send negative access request response"); return; }

            Program.Log.Info("Negative access request response is executed");
        }

        private void parseEvent0x58(Packet ne)
        {
            // As in parseEvent0x5A, a controller without a site manager gets no response.
            SiteManager sm = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (null == sm)
                return;

            byte[] eventId = new[] { ne.Command[1], ne.Command[2], ne.Command[3], ne.Command[4] };
            byte readerAdress = ne.Command[5];

            // A new card on a reader cancels any second-factor wait that this reader started. The
            // controller is told to drop the old session by its stored event id, and the entry is
            // removed before the reader object is even resolved.
            AccessRequestStruct pinWaiting = _secondFactorWaitingList.Find(pw1 => pw1.Reader.Number.HasValue && pw1.Reader.Number.Value == readerAdress);
            if (pinWaiting != null)
            {
                var r = new RemoveSessionPacket(1, pinWaiting.EventId);
                CommandExecuter.WritePacket(_comChannel, r, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                
                _secondFactorWaitingList.Remove(pinWaiting);

                Program.Log.InfoFormat("Previous waiting request was removed. ReaderAddress: {0}", readerAdress);
            }
            
            var reader = findReaderByAddress(readerAdress) as Reader;
            if (reader == null)
                return;
            
            // Card and facility use the same offsets and byte order as the access-code event:
            // eight bytes from offset 7 and four bytes from offset 15, each reversed before
            // conversion.
            byte[] cardBytes = new byte[8];
            Array.Copy(ne.Command, 7, cardBytes, 0, cardBytes.Length);
            Array.Reverse(cardBytes);
            UInt64 card = BitConverter.ToUInt64(cardBytes, 0);

            byte[] facilityBytes = new byte[4];
            Array.Copy(ne.Command, 15, facilityBytes, 0, facilityBytes.Length);
            Array.Reverse(facilityBytes);
            UInt32 facilityCode = BitConverter.ToUInt32(facilityBytes, 0);

            // True means the zone logic consumed the card, including the cases where it found no
            // zone or zone state and sent nothing. False falls through to ordinary access
            // handling.
            if (isItAboutArmDisarmZone(eventId, reader, card, facilityCode))
            {
                return;
            }

            // Open-to-all readers get an immediate positive answer and processing ends there.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                // No user and additional data 0 are sent, because CanPass has not been called for
                // such readers.
                PositiveAccessRequestResponsePacket respOnline = new PositiveAccessRequestResponsePacket(1, eventId, reader, null, null, 0);
                CommandExecuter.WritePacket(_comChannel, respOnline, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(respOnline.Command));

                var respOnlineEx = readResponse(respOnline);
                if (null == respOnlineEx)
                {
                    Program.Log.Warn("Failed to send access request response [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                }
                else
                {
                    Program.Log.Info("Access request response is executed [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                    // DoorWasCracked is cleared only when the controller confirmed the response.
                    DoorWasCracked = false;
                }
                return;
            }

            // Reset command came in 0x58 event
            if (ne.Command[1] == 255 && ne.Command[2] == 255 && ne.Command[3] == 255 && ne.Command[4] == 255)
            {
                // An event id of four 0xFF bytes marks a card read as a second factor rather than
                // a new pass. The waiting entry is found by PinReaderNumber, the reader the factor
                // was requested on, not by the original reader.
                Program.Log.InfoFormat("Second card authentication factor applied on ReaderAddress: {0}", readerAdress);

                // Find waiting PIN request
                AccessRequestStruct secondFactor = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerAdress);

                if (secondFactor == null)
                {
                    Program.Log.InfoFormat("Unexpected card was read. Unknown reader. ReaderNumber: {0}", readerAdress);
                    return;
                }
                // The entry is removed before the comparison, so each wait gets one try and a
                // wrong card also ends it.
                _secondFactorWaitingList.Remove(secondFactor);

                // The second card matches only if both its number and facility code equal the
                // first card's.
                bool isSecondCardMatch = (secondFactor.Card == card) && (secondFactor.FacilityCode == facilityCode);
                Program.Log.InfoFormat("Is second card matched? {0} UserId: {1}", isSecondCardMatch, secondFactor.User.Id);

                var modeSecondFactor = (OnlineMode)secondFactor.Reader.Parameters.GetParamAsInt32("_onlineComEnable");
                // The mode is read from the original reader, not from the reader where the second
                // card was shown.
                if (modeSecondFactor == OnlineMode.Server || modeSecondFactor == OnlineMode.ServerThenScript)
                {
                    if (isSecondCardMatch)
                    {
                        sendPositiveAccessRequestResponsePacket(secondFactor, null);
                    }
                    else
                    {
                        // A mismatch is refused with additional data UInt32.MaxValue, unlike the
                        // codes 0–3 used for first reads.
                        sendNegativeAccessRequestResponsePacket(secondFactor, null, false, UInt32.MaxValue);
                    }
                }
                else
                {
                    // In operator modes, older requests by this user on the original reader are
                    // dropped. The match is then mapped to AccessAllowed or WasNotRead and follows
                    // the same _delegateOnlyAllowed rule as first reads.
                    _accessRequestList.RemoveAll(_ar => (_ar.Reader.IntellectId == secondFactor.Reader.IntellectId) && (_ar.User != null) && (_ar.User.Id == secondFactor.User.Id));

                    SiteManager.CanPassResult resultSecondFactor = isSecondCardMatch ? SiteManager.CanPassResult.AccessAllowed : SiteManager.CanPassResult.WasNotRead;
                    if (resultSecondFactor != SiteManager.CanPassResult.AccessAllowed && secondFactor.Reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                    {
                        sendNegativeAccessRequestResponsePacket(secondFactor, null, false);
                    }
                    else
                    {
                        Msg react = new Msg(secondFactor.Reader.IntellectType, secondFactor.Reader.IntellectId, "AR_" + resultSecondFactor);
                        react.SetParam("param1", secondFactor.User.Id);
                        SprParser.Get().CardConverter.SetFacilityAndCardToMsg(react, secondFactor.FacilityCode, secondFactor.Card);
                        react.SetParam<UInt32>(@"event_id", ByteUtils.ConvertArrayToUInt32(secondFactor.EventId, 0, 4));
                        // After the event, a new request holding only the reader, user and event
                        // id is queued, without card or facility fields.
                        _eventSender.SendEvent(react);

                        // Add to list of second pass requests
                        _accessRequestList.Add(new AccessRequestStruct() {Reader = secondFactor.Reader, User = secondFactor.User, EventId = secondFactor.EventId});
                    }
                }
                return;
            }

            User user;
            // Unlike the access-code path, CanPass is called with false here.
            const bool deprecatedSecurityRegime = false;
            SiteManager.SecondAuthFactor waitingSecondAuthenticationFactor;
            var result = sm.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), deprecatedSecurityRegime, out user, out waitingSecondAuthenticationFactor);

            bool suspeciousBehavior = false;
            if (null != user)
            {
                suspeciousBehavior = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(user.Id, reader);
                OnlineMode onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
                if (onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript)
                {
                    Program.Log.Info("Waiting second authentication factor is skipped because decission is delegated to the script in controller.");
                    waitingSecondAuthenticationFactor = SiteManager.SecondAuthFactor.NotUsed;
                }
            }

            // A second factor is requested only for an allowed, non-suspicious pass whose reader
            // requires one; a suspicious user skips this and falls through to the normal response
            // below.
            if (result == SiteManager.CanPassResult.AccessAllowed && waitingSecondAuthenticationFactor != SiteManager.SecondAuthFactor.NotUsed && (!suspeciousBehavior))
            {
                // _pinOnOtherReader names the reader that prompts for the second factor, and 0
                // means this same reader. Example: reader 3 with _pinOnOtherReader 5 and
                // RequireCard stores PinReaderNumber 5, so a later 0xFF event from reader 5 finds
                // the entry. With RequirePIN, PinReaderNumber stays 3 while the prompt still goes
                // to reader 5.
                byte pinReader = reader.Parameters.GetParamAsByte("_pinOnOtherReader");
                if (pinReader == 0)
                    pinReader = readerAdress;

                // CardBytes reverses the already reversed copy, which restores the card bytes to
                // their wire order.
                AccessRequestStruct setPinRequest = new AccessRequestStruct()
                {
                    EventId = eventId,
                    Reader = reader,
                    PinReaderNumber = (waitingSecondAuthenticationFactor == SiteManager.SecondAuthFactor.RequirePIN) ? readerAdress : pinReader,
                    OtherReaderNumber = pinReader,
                    User = user,
                    Card = card,
                    CardBytes = cardBytes.Reverse().ToArray(),
                    FacilityCode = facilityCode,
                    SuspeciousBehavior = suspeciousBehavior,
                    SecondAuthenticationFactor = waitingSecondAuthenticationFactor,
                };
                // Only one wait per reader is kept, so any earlier entry for the same reader
                // number is replaced.
                _secondFactorWaitingList.RemoveAll(pw_ => pw_.Reader.Number.Value == reader.Number.Value);
                _secondFactorWaitingList.Add(setPinRequest);

                // Ask for PIN или карту на считывателе
                switch (waitingSecondAuthenticationFactor)
                {
                    case SiteManager.SecondAuthFactor.RequirePIN:
                        // The prompt is written without readResponse, and the pass itself is not
                        // answered at this point.
                        AskForPinPacket askForPinReq = new AskForPinPacket(1, eventId, 20, pinReader);
                        CommandExecuter.WritePacket(_comChannel, askForPinReq, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        break;

                    case SiteManager.SecondAuthFactor.RequireCard:
                        AskForCardPacket askForCardReq = new AskForCardPacket(1, eventId, 20, pinReader);
                        CommandExecuter.WritePacket(_comChannel, askForCardReq, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        break;
                }

                return;
            }

            bool wasPositiveSent = false;

            // From here the flow matches parseEvent0x5A, except that a positive response carries
            // additional data 0 and the operator path handles only card entries.
            OnlineMode mode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            switch (mode)
            {
                default:
                    break;

                case OnlineMode.Server:
                case OnlineMode.ServerThenScript:
                    {
                        Packet respOnline;
                        if (suspeciousBehavior)
                        {
                            respOnline = new NegativeAccessRequestResponsePacket(1, eventId, reader, DoorWasCracked, null, false, user, 1, 192);
                        }
                        else if (result == SiteManager.CanPassResult.AccessDeniedNoPin || result == SiteManager.CanPassResult.AccessDeniedWrongConfig)
                        {
                            respOnline = new NegativeAccessRequestResponsePacket(1, eventId, reader, DoorWasCracked, null, false, user, 3, 192);
                        }
                        else if (result != SiteManager.CanPassResult.AccessAllowed)
                        {
                            respOnline = new NegativeAccessRequestResponsePacket(1, eventId, reader, DoorWasCracked, null, false, user, 0, 192);
                        }
                        else
                        {
                            respOnline = new PositiveAccessRequestResponsePacket(1, eventId, reader, null, user, 0);
                            wasPositiveSent = true;
                        }

                        CommandExecuter.WritePacket(_comChannel, respOnline, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        Program.Log.Debug(ByteUtils.ArrayToHexString(respOnline.Command));
                        var respOnlineEx = readResponse(respOnline);
                        if (null == respOnlineEx)
                        {
                            Program.Log.Warn("Failed to send access request response [3]");
                            return;
                        }
                        Program.Log.Info("Access request response is executed [3]");

                        if (wasPositiveSent)
                        {
                            DoorWasCracked = false;
                        }

                        break;
                    }

                case OnlineMode.Operator:
                case OnlineMode.OperatorThenScript:
                    {
                        // Remove all not responded requests for the same pass
                        // Notify controller if event was REQUEST to operator and WasAllowed is 2
                        foreach (var ar in _accessRequestList.FindAll(_ar => (_ar.Reader.IntellectId == reader.IntellectId) && (_ar.Card == card) && (_ar.FacilityCode == facilityCode) && !_ar.isAccessCode))
                        {
                            // Earlier unanswered card requests with the same reader, card and
                            // facility are closed as repeated; access-code requests are skipped by
                            // the !isAccessCode test.
                            sendNegativeAccessRequestResponsePacket(ar, null, true, 2);
                        }
                        _accessRequestList.RemoveAll(_ar => (_ar.Reader.IntellectId == reader.IntellectId) && (_ar.Card == card) && (_ar.FacilityCode == facilityCode) && !_ar.isAccessCode);

                        AccessRequestStruct accessRequest = new AccessRequestStruct() { EventId = eventId, Reader = reader, User = user, Card = card, FacilityCode = facilityCode, SuspeciousBehavior = suspeciousBehavior, isAccessCode = false };
                        if (result != SiteManager.CanPassResult.AccessAllowed && reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                        {
                            sendNegativeAccessRequestResponsePacket(accessRequest, null, false);
                        }
                        else
                        {
                            _accessRequestList.Add(accessRequest);

                            Msg react = new Msg(reader.IntellectType, reader.IntellectId);
                            if (result == SiteManager.CanPassResult.AccessAllowed && suspeciousBehavior)
                            {
                                if (reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                                {
                                    sendNegativeAccessRequestResponsePacket(accessRequest, null, false, 1);
                                }
                                else
                                {
                                    react.Action = "AR_SuspiciousBehavior";
                                }
                            }
                            else
                            {
                                react.Action = "AR_" + result.ToString();
                            }
                            if (user != null)
                                react.SetParam("param1", user.Id);

                            // The configured card converter writes the facility and card into the
                            // event parameters.
                            SprParser.Get().CardConverter.SetFacilityAndCardToMsg(react, facilityCode, card);
                            react.SetParam<UInt32>(@"event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));
                            _eventSender.SendEvent(react);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Process card number if ARM_DISARM_ZONE is checked in reader configuration
        /// </summary>
        /// <returns></returns>
        private bool isItAboutArmDisarmZone(byte[] eventId, Reader reader, UInt64 card, UInt32 facilityCode)
        {
            // Remove old requests
            while (_onlineModeRequests.Count != 0)
            {
                // Entries are appended here only with the current time, so pruning from the front
                // can stop at the first entry younger than 3 seconds. This runs on every card
                // read, even for readers without _arm_zone.
                TimeSpan ts = DateTime.Now - _onlineModeRequests[0].DateTime;
                if (ts.TotalSeconds > 3)
                {
                    _onlineModeRequests.RemoveAt(0);
                    continue;
                }
                break;
            }

            // Only readers with _arm_zone enabled take part; for other readers false is returned
            // and ordinary access handling follows.
            if (!reader.Parameters.GetParamAsBool("_arm_zone"))
            {
                return false;
            }

            // Find related zones
            List<string> relatedZones = ZoneStorage.Instance.GetZonesRelatedToReader(reader.IntellectId);
            if (relatedZones.Count == 0)
            {
                // A missing zone, missing zone settings or unreadable arm state returns true, so
                // the card read is consumed with no answer to the controller.
                Program.Log.InfoFormat("No associated zones were found. Reader: {0}", reader.IntellectId);
                return true;
            }

            // Hendle just first zone, even if there are several zones
            if (relatedZones.Count > 1)
            {
                // With several related zones, only the first in the list is used.
                Program.Log.WarnFormat("More than one zone related to reader! ReaderId: {0}", reader.IntellectId);
            }

            // Get zone settings
            Msg zoneSettings;
            if (!ZoneStorage.Instance.TryGetZoneSettings(relatedZones[0], out zoneSettings))
            {
                Program.Log.InfoFormat("No parameters for zone were found. Zone: {0}", relatedZones[0]);
                return true;
            }

            int zoneNumber = zoneSettings.GetParamAsInt32("_number");
            
            // Is zone armed?
            ZoneArmState isZoneArmed;
            if (!ZoneStorage.Instance.TryGetZoneArmState(zoneNumber, out isZoneArmed))
            {
                Program.Log.InfoFormat("Cannot get zone state. Zone: {0}", relatedZones[0]);
                return true;
            }

            Program.Log.InfoFormat("Current zone state: {0}", isZoneArmed);
            bool toArm = false;
            // The current state sets the direction: a disarmed zone is to be armed, and an armed
            // or part-armed zone is to be disarmed. UNKNOWN and unlisted states return false, so
            // the card is handled as an access request.
            switch (isZoneArmed)
            {
                case ZoneArmState.UNKNOWN:
                    Program.Log.Info("Zone state is UNKNOWN. No answer to controller will be sent");
                    return false;

                case ZoneArmState.DISARM:
                    toArm = true;
                    break;

                case ZoneArmState.ARM:
                case ZoneArmState.PART_ARM:
                    toArm = false;
                    break;

                default:
                    Program.Log.WarnFormat("New zone state: {0}", isZoneArmed);
                    return false;
            }
            
            OnlineMode zoneMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            User user;
            // Rights are checked for the chosen direction. NO_ACCESS_AT_ALL falls back to ordinary
            // access handling, which can then refuse the card.
            CheckUserZoneRightsResult isUserAllowed = findUserAndCheckZoneRights(facilityCode, card, reader, toArm, out user);
            if (isUserAllowed == CheckUserZoneRightsResult.NO_ACCESS_AT_ALL)
            {
                return false;
            }
            else if (isUserAllowed == CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED && !toArm)
            {
                // If user can access this zone, but no rights to arm/disarm the zone
                if (zoneMode == OnlineMode.Operator || zoneMode == OnlineMode.OperatorThenScript)
                {
                    // Operator modes forward the refusal as ZR_DeniedDisarm, while other modes
                    // answer the controller directly.
                    sendRequestToOperator(eventId, reader, card, facilityCode, user, zoneNumber, toArm, "ZR_DeniedDisarm");
                }
                else
                {
                    sendRefusedToArmDisarmZoneToController(eventId, zoneNumber, toArm, reader, user, false);
                }
                return true;
            }

            DateTime lastDisarm;
            // Arming is blocked for 10 seconds after a confirmed disarm on the same reader, and
            // during that window the card is treated as an access request. Example: an arm attempt
            // 7 seconds after the disarm returns false, while one 11 seconds after proceeds.
            if (toArm && _readerToLastDisarm.TryGetValue(reader.IntellectId, out lastDisarm))
            {
                TimeSpan expiredSinceLastDisarm = DateTime.Now - lastDisarm;
                if (expiredSinceLastDisarm.TotalSeconds < 10)
                {
                    Program.Log.InfoFormat("After DISARM you cannot ARM zone for 10 seconds. Reader: {0}", reader.IntellectId);
                    return false;
                }
            }

            // Ask operator for access/arm/disarm permission
            if (toArm)
            {
                // Arming needs the same card on the same reader twice within 3 seconds. The first
                // read is recorded and returns false, so it gets ordinary access handling, and a
                // second read inside the window matches the stored entry. Example: reads at 0 s
                // and 2 s arm the zone; with reads at 0 s and 4 s the first entry was pruned, so
                // the second is recorded anew.
                OnlineModeZoneRequest req = null;
                foreach (var item in _onlineModeRequests)
                {
                    // Readers are compared by reference, so both reads must resolve to the same
                    // Reader object.
                    if ((item.Card == card) && (item.FacilityCode == facilityCode) && ReferenceEquals(item.Reader, reader))
                    {
                        req = item;
                        break;
                    }
                }

                if (null == req)
                {
                    _onlineModeRequests.Add(new OnlineModeZoneRequest() { DateTime = DateTime.Now, Card = card, FacilityCode = facilityCode, Reader = reader });
                    return false;
                }
                else if (isUserAllowed == CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED)
                {
                    // A confirmed second read by a user with only access rights is refused, either
                    // as ZR_DeniedArm to the operator or directly to the controller.
                    if (zoneMode == OnlineMode.Operator || zoneMode == OnlineMode.OperatorThenScript)
                    {
                        sendRequestToOperator(eventId, reader, card, facilityCode, user, zoneNumber, toArm, "ZR_DeniedArm");
                    }
                    else
                    {
                        sendRefusedToArmDisarmZoneToController(eventId, zoneNumber, toArm, reader, user, false);
                    }
                    return true;
                }
            }

            // Arm or disarm the zone
            if (zoneMode == OnlineMode.Operator || zoneMode == OnlineMode.OperatorThenScript)
            {
                // Disarming reaches this point on the first read, while arming reaches it only on
                // a confirmed second read.
                string action = toArm ? "ZR_AllowedArm" : "ZR_AllowedDisarm";
                sendRequestToOperator(eventId, reader, card, facilityCode, user, zoneNumber, toArm, action);
            }
            else
            {
                sendArmDisarmZoneToController(toArm, eventId, zoneNumber, reader, user);
            }

            return true;
        }

        private bool sendArmDisarmZoneToController(bool toArm, byte[] eventId, int zoneNumber, Reader reader, User user)
        {
            // The method returns true on every path, including a failed send. Only the reply's
            // first command byte is inspected, and it is only logged.
            if (toArm)
            {
                Program.Log.Debug("Trying to arm zone in online mode");
                OnlineModeArmDisarmZonePacket armRespOnline = new OnlineModeArmDisarmZonePacket(1, eventId, zoneNumber, toArm, reader, user);
                CommandExecuter.WritePacket(_comChannel, armRespOnline, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(armRespOnline.Command));

                var response = readResponse(armRespOnline);
                if (null == response)
                {
                    Program.Log.Warn("Failed to send access request response");
                    return true;
                }

                // For arming, the reply's first byte is logged as already armed for 0, armed for 1
                // and failed for 2.
                byte cmd = response.Command[0];
                switch (cmd)
                {
                    // SECURITY_STATUS_OFF = 0
                    case 0:
                        Program.Log.DebugFormat("Zone {0} is already armed", zoneNumber);
                        break;

                    // SECURITY_STATUS_ON = 1
                    case 1:
                        Program.Log.DebugFormat("Zone {0} is armed", zoneNumber);
                        break;

                    // SECURITY_STATUS_UNKNOWN = 2
                    case 2:
                        Program.Log.DebugFormat("Failed to arm zone {0}", zoneNumber);
                        break;

                    default:
                        Program.Log.WarnFormat("Unknown answer was received: Zone: {0} Result: {1}", zoneNumber, cmd);
                        break;
                }
            }
            else
            {
                Program.Log.Debug("Trying to disarm zone in online mode");
                OnlineModeArmDisarmZonePacket disarmRespOnline = new OnlineModeArmDisarmZonePacket(1, eventId, zoneNumber, toArm, reader, user);
                CommandExecuter.WritePacket(_comChannel, disarmRespOnline, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(disarmRespOnline.Command));

                var response = readResponse(disarmRespOnline);
                if (null == response)
                {
                    Program.Log.Warn("Failed to send access request response");
                    return true;
                }

                byte cmd = response.Command[0];
                switch (cmd)
                {
                    // SECURITY_STATUS_OFF = 0
                    case 0:
                        // Both disarm replies 0 and 1 stamp the reader's disarm time, which
                        // isItAboutArmDisarmZone uses for the 10-second arming block. A failed
                        // send or an unknown reply leaves the time unchanged.
                        _readerToLastDisarm[reader.IntellectId] = DateTime.Now;
                        Program.Log.DebugFormat("Zone {0} is already disarmed", zoneNumber);
                        break;

                    // SECURITY_STATUS_ON = 1
                    case 1:
                        _readerToLastDisarm[reader.IntellectId] = DateTime.Now;
                        Program.Log.DebugFormat("Zone {0} is disarmed", zoneNumber);
                        break;

                    default:
                        Program.Log.WarnFormat("Unknown answer was received: Zone: {0} Result: {1}", zoneNumber, cmd);
                        break;
                }
            }

            return true;
        }
    }
}
