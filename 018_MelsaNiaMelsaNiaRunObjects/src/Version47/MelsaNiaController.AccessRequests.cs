/*
 * Handles two controller events that ask the server whether a door may open: 0x5A, whose facility
 * code must be zero and which the operator path reports as an access-code transaction, and 0x58, a
 * card read that may also answer a pending second factor or arm or disarm a zone. Both look up the
 * site manager for this controller and the reader by its bus address, decode the card number and
 * facility code, and ask the site manager whether the holder may pass. The reader's
 * _onlineComEnable mode then decides the next step: either the controller gets a positive or
 * negative response packet directly, or the request is stored in _accessRequestList and an AR_
 * event goes to the operator. Card events that need a PIN or a second card wait in
 * _secondFactorWaitingList until an event with an all-0xFF ID arrives. Zone arming uses
 * _onlineModeRequests and _readerToLastDisarm to require a repeated card within 3 seconds and to
 * block arming for 10 seconds after a disarm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.DevicesStorage;
using MelsaNia.MelsaNiaRun.Diag;
using MelsaNia.MelsaNiaRun.Enum;
using MelsaNia.MelsaNiaRun.Objects.Converters;
using MelsaNia.MelsaNiaRun.Objects.MessageSenders;
using MelsaNia.MelsaNiaRun.Objects.Reactions;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Parameters;
using MelsaNia.MelsaNiaRun.Schedule;
using MelsaNia.MelsaNiaRun.TaskManager;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MySql.Data.MySqlClient;

using DRAREREX.Misc;

using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.DevicesStorage.Enums;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version47.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Разбираем событие - запрос на проход по бесконтактной карте
        /// </summary>
        /// <param name="ne">Пришедший от контроллера пакет</param>
        private void parseEvent0x5A(MelsaNiaRun.Packets.Packet ne)
        {
            // Nothing is answered to the controller when no site manager is bound to this
            // controller's id, or, further down, when no reader matches the address.
            SiteManager sm = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (sm == null)
                return;

            // The four bytes after the event code identify this event; they are echoed in every
            // response packet and kept with any stored request.
            byte[] eventId = new byte[] {
                ne.Command[1],
                ne.Command[2],
                ne.Command[3],
                ne.Command[4]
            };

            byte keyBoard = ne.Command[5];
            // The byte at offset 5 is the bus address of the reader or keypad that raised the
            // event; anything that does not resolve to a Reader ends processing.
            Reader reader = findReaderByAddress(keyBoard) as Reader; //смотрим ридер или клавиатуру

            if (reader == null)
                return;

            // Bytes 15 to 18 hold the facility code most significant byte first; reversing them
            // lets BitConverter read them on a little-endian host, so 00 00 00 07 gives 7.
            byte[] FCbt = new byte[4];
            Array.Copy(ne.Command, 15, FCbt, 0, FCbt.Length);
            Array.Reverse(FCbt);
            uint facilityCode = BitConverter.ToUInt32(FCbt, 0);

            // Only a zero facility code is handled, so facilityCode is 0 from here on; any other
            // value is dropped with no reply.
            if (facilityCode != 0)
                return;

            // Bytes 7 to 14 hold the card or code number in the same big-endian order, so 00 00 00
            // 00 00 00 04 D2 gives 1234.
            byte[] cardbt = new byte[8];
            Array.Copy(ne.Command, 7, cardbt, 0, cardbt.Length);
            Array.Reverse(cardbt);
            ulong card = BitConverter.ToUInt64(cardbt, 0);

            User user;
            SiteManager.SecondAuthFactor requireSecondFactor;
            // CanPass returns the outcome and also the matched user, which may be null, and the
            // second-factor requirement; here it gets the reader's region_out parameter and true
            // as its last input.
            SiteManager.CanPassResult cpr = sm.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), true, out user, out requireSecondFactor);

            // Unless the reader's _pin parameter equals 8, the request is refused at once with
            // additional data 20 and log event 8089, whatever CanPass returned, and no operator
            // event is sent.
            if (reader.Parameters.GetParamAsInt32("_pin") != 8)
            {
                var packetNegAccessReqRespAlwaysPin = new NegativeAccessRequestResponsePacket(1, eventId, reader, DoorWasCracked,
                    null, false, user, 20, 8089);

                CommandExecuter.WritePacket(_comChannel, packetNegAccessReqRespAlwaysPin, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(packetNegAccessReqRespAlwaysPin.Command));
                // A null from readResponse means the controller did not confirm the packet; the
                // method then only logs and stops.
                if (readResponse(packetNegAccessReqRespAlwaysPin) == null)
                {
                    Program.Log.Warn("Failed to send access request response [1]");
                    return;
                }
                Program.Log.Info("Access request response is executed [1]");

                return;
            }

            // Suspicion is checked only for a known user. In the two ...ThenScript modes the
            // second-factor requirement is cleared because the log states the controller's script
            // decides.
            bool isSuspecious = false;
            if (user != null)
            {
                isSuspecious = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(user.Id, reader);
                var onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
                if (onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript)
                {
                    Program.Log.Info("Waiting second authentication factor is skipped because decission is delegated to the script in controller.");
                    requireSecondFactor = SiteManager.SecondAuthFactor.NotUsed;
                }
            }

            bool doorWasCracked = false;
            var cfg = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            // Offline sends nothing; the server modes answer the controller directly; the operator
            // modes store the request and report it as an event.
            switch (cfg)
            {
                case OnlineMode.Offline:
                    break;
                case OnlineMode.Server:
                case OnlineMode.ServerThenScript:
                    {
                        MelsaNiaRun.Packets.Packet Command;
                        // The checks run in order, so suspicion wins over an allowed result:
                        // suspicious gets additional data 1, AccessDeniedNoPin or
                        // AccessDeniedWrongConfig get 3, any other refusal 0, and only
                        // AccessAllowed gets a positive packet.
                        if (isSuspecious)
                        {
                            Command = new NegativeAccessRequestResponsePacket(1, eventId, reader,
                                DoorWasCracked, null, false, user, 1, 192);
                        }
                        else if (cpr == SiteManager.CanPassResult.AccessDeniedNoPin || cpr == SiteManager.CanPassResult.AccessDeniedWrongConfig)
                        {
                            // проход только по коду доступа
                            Command = new NegativeAccessRequestResponsePacket(1, eventId, reader,
                                DoorWasCracked, null, false, user, 3, 192);
                        }
                        else if (cpr != SiteManager.CanPassResult.AccessAllowed)
                        {
                            Command = new NegativeAccessRequestResponsePacket(1, eventId, reader,
                                DoorWasCracked, null, false, user, 0, 192);
                        }
                        else
                        {
                            Command = new PositiveAccessRequestResponsePacket(1, eventId, reader,
                                null, user, 2);
                            // Marks that a positive answer went out, so the shared DoorWasCracked
                            // flag is cleared below, but only after the controller confirmed the
                            // packet.
                            doorWasCracked = true;
                        }
                        CommandExecuter.WritePacket(_comChannel, Command, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        Program.Log.Debug(ByteUtils.ArrayToHexString(Command.Command));
                        if (readResponse(Command) == null)
                        {
                            Program.Log.Warn("Failed to send access request response [2]");
                            return;
                        }
                        Program.Log.Info("Access request response is executed [2]");

                        if (doorWasCracked)
                            DoorWasCracked = false;

                    }
                    break;
                case OnlineMode.Operator:
                case OnlineMode.OperatorThenScript:
                    // Earlier access-code requests still stored for the same reader, card and
                    // facility code are each refused with requestRepeated set and additional data
                    // 2, then removed, so after this step only the new request is open for that
                    // combination.
                    foreach (AccessRequestStruct pinWaiting in _accessRequestList.FindAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode && ar_.isAccessCode))
                        sendNegativeAccessRequestResponsePacket(pinWaiting, null, true, 2);
                    _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode && ar_.isAccessCode);

                    AccessRequestStruct newAccessRrequest =
                        new AccessRequestStruct() { EventId = eventId, Reader = reader, User = user, Card = card, FacilityCode = facilityCode, SuspeciousBehavior = isSuspecious, isAccessCode = true };

                    // With _delegateOnlyAllowed the operator sees only allowed requests; a refused
                    // one is answered negatively at once and is neither stored nor reported.
                    if (cpr != SiteManager.CanPassResult.AccessAllowed && reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                    {
                        sendNegativeAccessRequestResponsePacket(newAccessRrequest, null, false, 0);
                        break;
                    }
                    // Kept in _accessRequestList with its event ID, so a later repeat of the same
                    // code on this reader is refused as above.
                    _accessRequestList.Add(newAccessRrequest);

                    Msg msg = new Msg(reader.IntellectType, reader.IntellectId, String.Empty);
                    // The event action is AR_ followed by the CanPass result name, for example
                    // AR_AccessAllowed. An allowed but suspicious request becomes
                    // AR_SuspiciousBehavior instead, or with _delegateOnlyAllowed it is refused to
                    // the controller with additional data 1.
                    if (cpr == SiteManager.CanPassResult.AccessAllowed && isSuspecious)
                    {
                        if (reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                            sendNegativeAccessRequestResponsePacket(newAccessRrequest, null, false, 1);
                        else
                            msg.Action = "AR_SuspiciousBehavior";
                    }
                    else
                        msg.Action = "AR_" + cpr.ToString();

                    if (user != null)
                        msg.SetParam("param1", user.Id);

                    // The request was created as an access-code one, so the message carries an
                    // empty card, the AccessCode resource text as facility code and that text in
                    // parentheses as param3.
                    if (newAccessRrequest.isAccessCode)
                    {
                        msg.SetParam("transaction_by_access_code", 1);
                        msg.SetParam("card", String.Empty);
                        msg.SetParam("facility_code", Resources.AccessCode);
                        msg.SetParam("param3", String.Format("({0})", Resources.AccessCode));
                    }
                    else
                        SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityCode, card);

                    msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));

                    _eventSender.SendEvent(msg);
                    break;
            }

        }

        /// <summary>
        /// Stores the given output number in column numer_wyjscia_rygiel of table kdReaders for the
        /// row whose numRdr equals the reader's _number parameter. Table and column names are fixed
        /// text placed by String.Format, while both values go in as MySQL parameters. The command
        /// is run and logged by DbUtils.ExecuteNonQueryAndLog and disposed by the using block.
        /// </summary>
        private void updateOutput(Reader reader, int output)
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = String.Format(@"UPDATE {0} SET
							{1} = @output
							WHERE {2} = @number",
                    "kdReaders", "numer_wyjscia_rygiel", "numRdr");
                cmd.Parameters.AddWithValue("@output", output);
                cmd.Parameters.AddWithValue("@number", reader.Parameters.GetParam("_number"));
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
        }

        /// <summary>
        /// Refuses a stored request: the packet reuses its event ID, reader and user, carries the
        /// current DoorWasCracked value, and is confirmed with readResponse; a failed confirmation
        /// is only logged. The request lists are not touched here, so callers remove or keep the
        /// entry themselves. requestRepeated marks a refusal caused by a newer identical request;
        /// additionalData and eventToLog go into the packet unchanged, 0 and 192 by default.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, Msg react, bool requestRepeated, uint additionalData = 0, int eventToLog = 192)
        {

            var Command = new NegativeAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, DoorWasCracked, react,
                                                                            requestRepeated, pinWaiting.User, additionalData, eventToLog);


            CommandExecuter.WritePacket(_comChannel, Command, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
            if (readResponse(Command) == null)
            {
                Program.Log.Warn("Failed to send negative access request response");
                return;
            }
            Program.Log.Info("Negative access request response is executed");

        }



        /// <summary>
        /// Разбираем событие - ввод ПИН-кода
        /// </summary>
        /// <param name="ne">Пришедший от контроллера пакет</param>
        private void parseEvent0x58(MelsaNiaRun.Packets.Packet ne)
        {
            SiteManager sm = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);

            if (sm == null)
                return;

            byte[] e_id = new byte[] {
                ne.Command[1],
                ne.Command[2],
                ne.Command[3],
                ne.Command[4]
            };

            byte readerAddress = ne.Command[5];

            // Unless the event is a second-factor reply (all 0xFF event ID), any second factor
            // still pending on this reader address is cancelled on the controller with
            // RemoveSessionPacket before the new event is handled. The card that
            // follows then starts a fresh session.
            AccessRequestStruct fstWaiting = _secondFactorWaitingList.Find(pw1 => pw1.Reader.Number.HasValue && pw1.Reader.Number.Value == readerAddress);

            if (fstWaiting != null && !(ne.Command[1] == 255 && ne.Command[2] == 255 && ne.Command[3] == 255 && ne.Command[4] == 255))
            {
                RemoveSessionPacket removeSession = new RemoveSessionPacket(1, fstWaiting.EventId);
                // The RemoveSessionPacket is written without waiting on readResponse.
                CommandExecuter.WritePacket(_comChannel, removeSession, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                _secondFactorWaitingList.Remove(fstWaiting);
                Program.Log.InfoFormat("Previous waiting request was removed. ReaderAddress: {0}", readerAddress);
            }

            Reader reader = findReaderByAddress(readerAddress) as Reader;

            if (reader == null)
                return;

            // Same layout as in the 0x5A event despite the buffer names: bytes 7 to 14 are the
            // card number and bytes 15 to 18 the facility code, both most significant byte first.
            // FCbt is reversed in place and reused below for CardBytes.
            byte[] FCbt = new byte[8];
            Array.Copy(ne.Command, 7, FCbt, 0, FCbt.Length);
            Array.Reverse(FCbt);
            ulong card = BitConverter.ToUInt64(FCbt, 0);

            byte[] cardbt = new byte[4];
            Array.Copy(ne.Command, 15, cardbt, 0, cardbt.Length);
            Array.Reverse(cardbt);
            uint facilityCode = BitConverter.ToUInt32(cardbt, 0);

            // A card on an arm-zone reader may be consumed here as a zone arm or disarm; true ends
            // processing, false lets it continue as an access request.
            if (isItAboutArmDisarmZone(e_id, reader, card, facilityCode))
                return;


            // With _accessAllowedForAllCards a positive answer with no user and additional data 0
            // is sent at once; processing does not stop here, so the checks below still run for
            // the same event.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                var packetPositiveAccessRequestResponse =
                    new PositiveAccessRequestResponsePacket(1, e_id, reader, null, null, 0);
                CommandExecuter.WritePacket(_comChannel, packetPositiveAccessRequestResponse, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(packetPositiveAccessRequestResponse.Command));

                if (readResponse(packetPositiveAccessRequestResponse) == null)
                    Program.Log.Warn("Failed to send access request response [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                else
                {
                    Program.Log.Info("Access request response is executed [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                    DoorWasCracked = false;
                }
            }



            // An all-0xFF event ID marks the second-factor read for a request waiting in
            // _secondFactorWaitingList.
            if (ne.Command[1] == 255 && ne.Command[2] == 255 && ne.Command[3] == 255 && ne.Command[4] == 255)
            {
                Program.Log.InfoFormat("Second card authentication factor applied on ReaderAddress: {0}", readerAddress);
                // Matched by PinReaderNumber, the address where the second factor was asked for,
                // rather than by the reader of the first card.
                AccessRequestStruct secondFactor = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerAddress);
                if (secondFactor == null)
                {
                    Program.Log.InfoFormat("Unexpected card was read. Unknown reader. ReaderNumber: {0}", readerAddress);
                    return;
                }

                // The entry is removed whether or not the card matches, so each waiting request
                // gets one try.
                _secondFactorWaitingList.Remove(secondFactor);

                // Example: the first card gave card 1234 and facility 0; a second read of 1234/0
                // matches, while 1235/0 or 1234/1 does not.
                bool isCardMatched = secondFactor.Card == card && secondFactor.FacilityCode == facilityCode;

                Program.Log.InfoFormat("Is second card matched? {0} UserId: {1}", isCardMatched, secondFactor.User.Id);

                // The mode is read from the first card's reader. In the two server modes the
                // controller gets the answer directly: positive, or negative with additional data
                // uint.MaxValue.
                var onlineMode = (OnlineMode)secondFactor.Reader.Parameters.GetParamAsInt32("_onlineComEnable");

                if (onlineMode == OnlineMode.Server || onlineMode == OnlineMode.ServerThenScript)
                {
                    if (isCardMatched)
                        sendPositiveAccessRequestResponsePacket(secondFactor, null);
                    else
                        sendNegativeAccessRequestResponsePacket(secondFactor, null, false, additionalData: uint.MaxValue);
                    return;
                }


                // Every mode other than the two server modes continues here: earlier requests from
                // the same reader and user are dropped, and the result is AccessAllowed or
                // WrongCard from the card match alone.
                _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == secondFactor.Reader.IntellectId && ar_.User != null && ar_.User.Id == secondFactor.User.Id);

                SiteManager.CanPassResult cpr = isCardMatched ? SiteManager.CanPassResult.AccessAllowed : SiteManager.CanPassResult.WrongCard;
                // With _delegateOnlyAllowed a mismatch is refused at once with log event 0xC0,
                // which equals the default 192, and no event is sent.
                if (cpr != SiteManager.CanPassResult.AccessAllowed && secondFactor.Reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                {
                    sendNegativeAccessRequestResponsePacket(secondFactor, null, false, 0, 0xC0);
                    return;
                }
                Msg msg = new Msg(secondFactor.Reader.IntellectType, secondFactor.Reader.IntellectId, "AR_" + cpr);
                msg.SetParam("param1", secondFactor.User.Id);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, secondFactor.FacilityCode, secondFactor.Card);
                msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(secondFactor.EventId, 0, 4));
                _eventSender.SendEvent(msg);
                // The new entry keeps only the reader, user and event ID; card and facility code
                // keep their default values.
                _accessRequestList.Add(new AccessRequestStruct { Reader = secondFactor.Reader, User = secondFactor.User, EventId = secondFactor.EventId });
                return;
            }

            User user;
            SiteManager.SecondAuthFactor requireSecondFactor;
            // Here CanPass gets false as its last input, where the 0x5A event passes true.
            SiteManager.CanPassResult cpr2 = sm.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), false, out user, out requireSecondFactor);

            bool isSuspecious = false;
            if (user != null)
            {
                isSuspecious = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(user.Id, reader);
                var onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
                if (onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript)
                {
                    Program.Log.Info("Waiting second authentication factor is skipped because decission is delegated to the script in controller.");
                    requireSecondFactor = SiteManager.SecondAuthFactor.NotUsed;
                }
            }

            // An allowed, non-suspicious card that still needs a PIN or a second card is parked
            // instead of answered; the answer is sent when the all-0xFF event above arrives.
            if (cpr2 == SiteManager.CanPassResult.AccessAllowed && requireSecondFactor != SiteManager.SecondAuthFactor.NotUsed && !isSuspecious)
            {
                BaseReader pinReader = reader;
                // _pinOnOtherReader gives another reader address for the second factor; 0 means
                // the same reader.
                byte pinReaderNumber = pinReader.Parameters.GetParamAsByte("_pinOnOtherReader");

                if (pinReaderNumber == 0)
                    pinReaderNumber = readerAddress;

                // PinReaderNumber is the address the second-factor event must come from: for a PIN
                // it stays the card reader, for a second card it is the other reader. Example:
                // card on address 3 with _pinOnOtherReader 5 gives PinReaderNumber 3 for
                // RequirePIN, 5 for RequireCard, and OtherReaderNumber 5 in both cases. CardBytes
                // reverses FCbt back, restoring the card bytes in the order they arrived.
                AccessRequestStruct as_ = new AccessRequestStruct()
                {
                    EventId = e_id,
                    Reader = reader,
                    PinReaderNumber = requireSecondFactor == SiteManager.SecondAuthFactor.RequirePIN ? readerAddress : pinReaderNumber,
                    OtherReaderNumber = pinReaderNumber,
                    User = user,
                    Card = card,
                    CardBytes = FCbt.Reverse().ToArray(),
                    FacilityCode = facilityCode,
                    SuspeciousBehavior = isSuspecious,
                    SecondAuthenticationFactor = requireSecondFactor
                };

                // Only one waiting request per reader is kept: an older one for the same reader
                // number is replaced.
                _secondFactorWaitingList.RemoveAll(pw_ => pw_.Reader.Number.Value == pinReader.Number.Value);
                _secondFactorWaitingList.Add(as_);

                // The ask packet goes to pinReaderNumber with the same event ID and the value
                // 0x14, and is written without waiting on readResponse.
                switch (requireSecondFactor)
                {
                    case SiteManager.SecondAuthFactor.RequirePIN:
                        {
                            var packetAskForCard = new AskForPinPacket(1, e_id, 0x14, pinReaderNumber);
                            CommandExecuter.WritePacket(_comChannel, packetAskForCard, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        }
                        break;
                    case SiteManager.SecondAuthFactor.RequireCard:
                        {
                            var AskForCard = new AskForCardPacket(1, e_id, 0x14, pinReaderNumber);
                            CommandExecuter.WritePacket(_comChannel, AskForCard, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        }
                        break;
                    default:
                        break;
                }
                return;
            }

            // Same dispatch as in the 0x5A event, except that the positive packet carries
            // additional data 0 and the log tag is [3].
            bool doorWasCracked = false;
            var cfg = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            switch (cfg)
            {
                case OnlineMode.Offline:
                    break;
                case OnlineMode.Server:
                case OnlineMode.ServerThenScript:
                    {
                        MelsaNiaRun.Packets.Packet Command;

                        if (isSuspecious)
                        {
                            Command = new NegativeAccessRequestResponsePacket(1, e_id, reader,
                                DoorWasCracked, null, false, user, 1, 192);
                        }
                        else if (cpr2 == SiteManager.CanPassResult.AccessDeniedNoPin || cpr2 == SiteManager.CanPassResult.AccessDeniedWrongConfig)
                        {
                            // проход только по коду доступа
                            Command = new NegativeAccessRequestResponsePacket(1, e_id, reader,
                                DoorWasCracked, null, false, user, 3, 192);
                        }
                        else if (cpr2 != SiteManager.CanPassResult.AccessAllowed)
                        {
                            Command = new NegativeAccessRequestResponsePacket(1, e_id, reader,
                                DoorWasCracked, null, false, user, 0, 192);
                        }
                        else
                        {
                            Command = new PositiveAccessRequestResponsePacket(1, e_id, reader,
                                null, user, 0);
                            doorWasCracked = true;
                        }

                        CommandExecuter.WritePacket(_comChannel, Command, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        Program.Log.Debug(ByteUtils.ArrayToHexString(Command.Command));
                        if (readResponse(Command) == null)
                        {
                            Program.Log.Warn("Failed to send access request response [3]");
                            return;
                        }
                        Program.Log.Info("Access request response is executed [3]");

                        if (doorWasCracked)
                            DoorWasCracked = false;
                    }
                    break;
                case OnlineMode.Operator:
                case OnlineMode.OperatorThenScript:
                    // Stored card requests, not access-code ones, for the same reader, card and
                    // facility code are refused as repeated and removed before the new one is
                    // stored.
                    foreach (AccessRequestStruct pinWaiting in _accessRequestList.FindAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode && !ar_.isAccessCode))
                    {
                        sendNegativeAccessRequestResponsePacket(pinWaiting, null, true, additionalData: 2);
                    }
                    _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode && !ar_.isAccessCode);

                    AccessRequestStruct ar = new AccessRequestStruct() { EventId = e_id, Reader = reader, User = user, Card = card, FacilityCode = facilityCode, SuspeciousBehavior = isSuspecious, isAccessCode = false }; ;

                    // As in the 0x5A event, _delegateOnlyAllowed refuses a denied card at once;
                    // 0xC0 equals the default 192.
                    if (cpr2 != SiteManager.CanPassResult.AccessAllowed && reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                    {
                        sendNegativeAccessRequestResponsePacket(ar, null, false, 0, 0xC0);
                        break;
                    }
                    _accessRequestList.Add(ar);

                    Msg msg = new Msg(reader.IntellectType, reader.IntellectId, String.Empty);
                    if (cpr2 == SiteManager.CanPassResult.AccessAllowed && isSuspecious)
                    {
                        if (reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                            sendNegativeAccessRequestResponsePacket(ar, null, false, 1, 0xC0);
                        else
                            msg.Action = "AR_SuspiciousBehavior";
                    }
                    else
                        msg.Action = "AR_" + cpr2.ToString();

                    if (user != null)
                        msg.SetParam("param1", user.Id);

                    // Card requests report the real facility code and card through the card
                    // converter, unlike access-code requests.
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityCode, card);

                    msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(e_id, 0, 4));

                    _eventSender.SendEvent(msg);
                    break;
            }
        }

        /// <summary>
        /// Returns true when the card event has been handled as a zone arm or disarm, or must be
        /// dropped, and false when it should go on as a normal access request. Disarming happens on
        /// the first read, while arming needs the same card on the same reader twice within 3
        /// seconds.
        /// </summary>
        private bool isItAboutArmDisarmZone(byte[] eventId, Reader reader, ulong card, uint facilityCode)
        {
            // Entries are appended at the end, so the front holds the oldest; requests older than
            // 3 seconds are dropped first on every call, even for readers without _arm_zone.
            while (_onlineModeRequests.Count != 0)
            {
                TimeSpan span = DateTime.Now - _onlineModeRequests[0].DateTime;
                if (span.TotalSeconds <= 3)
                    break;

                _onlineModeRequests.RemoveAt(0);
            }

            if (!reader.Parameters.GetParamAsBool("_arm_zone"))
                return false;

            List<string> zonesIds = ZoneStorage.Instance.GetZonesRelatedToReader(reader.IntellectId);

            // A reader with _arm_zone but no zone, no zone settings or no known zone state
            // consumes the event with no reply to the controller.
            if (zonesIds.Count == 0)
            {
                Program.Log.InfoFormat("No associated zones were found. Reader: {0}", reader.IntellectId);
                return true;
            }

            // With several zones only the first in the list is used.
            if (zonesIds.Count > 1)
                Program.Log.WarnFormat("More than one zone related to reader! ReaderId: {0}", reader.IntellectId);

            Msg zoneSettings;
            if (!ZoneStorage.Instance.TryGetZoneSettings(zonesIds[0], out zoneSettings))
            {
                Program.Log.InfoFormat("No parameters for zone were found. Zone: {0}", zonesIds[0]);
                return true;
            }

            int zoneNumber = zoneSettings.GetParamAsInt32("_number");

            ZoneArmState zoneState;
            if (!ZoneStorage.Instance.TryGetZoneArmState(zoneNumber, out zoneState))
            {
                Program.Log.InfoFormat("Cannot get zone state. Zone: {0}", zonesIds[0]);
                return true;
            }

            Program.Log.InfoFormat("Current zone state: {0}", zoneState);
            bool toArm = false;
            // A disarmed zone is to be armed and an armed or partly armed one disarmed; an unknown
            // or unexpected state lets the card pass as a normal access request.
            switch (zoneState)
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
                    Program.Log.WarnFormat("New zone state: {0}", zoneState);
                    return false;
            }

            var onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            User user;
            CheckUserZoneRightsResult checkResult = findUserAndCheckZoneRights(facilityCode, card, reader, toArm, out user);

            // Without any rights the card also goes on as an access request. A user with access
            // only is refused a disarm right away: the operator modes send ZR_DeniedDisarm, other
            // modes refuse to the controller.
            if (checkResult == CheckUserZoneRightsResult.NO_ACCESS_AT_ALL)
                return false;

            if (checkResult == CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED && !toArm)
            {
                if (onlineMode == OnlineMode.Operator || onlineMode == OnlineMode.OperatorThenScript)
                    sendRequestToOperator(eventId, reader, card, facilityCode, user, zoneNumber, toArm, "ZR_DeniedDisarm");
                else
                    sendRefusedToArmDisarmZoneToController(eventId, zoneNumber, toArm, reader, user, false);

                return true;
            }

            // Arming is blocked for 10 seconds after this reader last disarmed; the time is stored
            // by sendArmDisarmZoneToController. Example: disarm at 0 s, a card at 7 s goes on as
            // access, a card at 11 s may arm.
            if (toArm)
            {
                DateTime timeWhenDisarmed;
                if (_readerToLastDisarm.TryGetValue(reader.IntellectId, out timeWhenDisarmed))
                {
                    var tsp = DateTime.Now - timeWhenDisarmed;
                    if (tsp.TotalSeconds < 10) // магическое число!!! трогать аккуратно!!!
                    {
                        Program.Log.InfoFormat("After DISARM you cannot ARM zone for 10 seconds. Reader: {0}", reader.IntellectId);
                        return false;
                    }
                }


                // The first read only records the card and is treated as access. A second read of
                // the same card and facility code on the same reader, while the first is under 3
                // seconds old, arms. Example: reads at 0 s and 2 s arm, while reads at 0 s and 5 s
                // record again at 5 s because the first was purged. A matched entry is not removed
                // and ages out on a later call.
                OnlineModeZoneRequest existsRequest = null;
                foreach (var onlineReq in _onlineModeRequests)
                {
                    if (onlineReq.Card == card && onlineReq.FacilityCode == facilityCode && onlineReq.Reader == reader)
                    {
                        existsRequest = onlineReq;
                        break;
                    }
                }

                if (existsRequest == null)
                {
                    _onlineModeRequests.Add(new OnlineModeZoneRequest { Card = card, FacilityCode = facilityCode, Reader = reader });
                    return false;
                }

                // Access-only users are refused the arm on the second read, with ZR_DeniedArm in
                // the operator modes.
                if (checkResult == CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED)
                {
                    if (onlineMode == OnlineMode.Operator || onlineMode == OnlineMode.OperatorThenScript)
                        sendRequestToOperator(eventId, reader, card, facilityCode, user, zoneNumber, toArm, "ZR_DeniedArm");
                    else
                        sendRefusedToArmDisarmZoneToController(eventId, zoneNumber, toArm, reader, user, false);
                    return true;
                }
            }


            // Operator modes pass the decision on as ZR_AllowedArm or ZR_AllowedDisarm; any other
            // mode, Offline included, sends the arm or disarm command to the controller directly.
            if (onlineMode == OnlineMode.Operator || onlineMode == OnlineMode.OperatorThenScript)
                sendRequestToOperator(eventId, reader, card, facilityCode, user, zoneNumber, toArm, toArm ? "ZR_AllowedArm" : "ZR_AllowedDisarm");
            else
                sendArmDisarmZoneToController(toArm, eventId, zoneNumber, reader, user);

            return true;
        }

        /// <summary>
        /// Sends the online arm or disarm command and logs the controller's answer, the first byte
        /// of the reply. Every path returns true, including an unconfirmed send. For arming, 0
        /// means already armed, 1 armed and 2 failed.
        /// </summary>
        private bool sendArmDisarmZoneToController(bool toArm, byte[] eventId, int zoneNumber, Reader reader, User user)
        {
            if (toArm)
            {
                Program.Log.Debug("Trying to arm zone in online mode");
                var packetArm = new OnlineModeArmDisarmZonePacket(1, eventId, zoneNumber, toArm, reader, user);
                CommandExecuter.WritePacket(_comChannel, packetArm, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(packetArm.Command));
                var response = readResponse(packetArm);
                if (response == null)
                {
                    Program.Log.Warn("Failed to send access request response");
                    return true;
                }

                var answer = response.Command[0];
                switch (answer)
                {
                    case 0:
                        Program.Log.DebugFormat("Zone {0} is already armed", zoneNumber);
                        break;
                    case 1:
                        Program.Log.DebugFormat("Zone {0} is armed", zoneNumber);
                        break;
                    case 2:
                        Program.Log.DebugFormat("Failed to arm zone {0}", zoneNumber);
                        break;
                    default:
                        Program.Log.WarnFormat("Unknown answer was received: Zone: {0} Result: {1}", zoneNumber, answer);
                        break;
                }
                return true;
            }

            Program.Log.Debug("Trying to disarm zone in online mode");
            var packetDisarm = new OnlineModeArmDisarmZonePacket(1, eventId, zoneNumber, toArm, reader, user);
            CommandExecuter.WritePacket(_comChannel, packetDisarm, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
            Program.Log.Debug(ByteUtils.ArrayToHexString(packetDisarm.Command));
            var response2 = readResponse(packetDisarm);
            if (response2 == null)
            {
                Program.Log.Warn("Failed to send access request response");
                return true;
            }

            // For disarming, 0 (already disarmed) and 1 (disarmed) both store the current time for
            // the reader, which starts the 10-second arm block in isItAboutArmDisarmZone; other
            // answers store nothing.
            var answer2 = response2.Command[0];
            switch (answer2)
            {
                case 0:
                    _readerToLastDisarm[reader.IntellectId] = DateTime.Now;
                    Program.Log.DebugFormat("Zone {0} is already disarmed", zoneNumber);
                    break;
                case 1:
                    _readerToLastDisarm[reader.IntellectId] = DateTime.Now;
                    Program.Log.DebugFormat("Zone {0} is disarmed", zoneNumber);
                    break;
                default:
                    Program.Log.WarnFormat("Unknown answer was received: Zone: {0} Result: {1}", zoneNumber, answer2);
                    break;
            }

            return true;
        }
    }
}
