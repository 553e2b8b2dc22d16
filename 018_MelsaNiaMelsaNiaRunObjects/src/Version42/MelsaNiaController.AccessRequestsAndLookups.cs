/*
 * Handles card reads reported by the controller. Each read carries an event id, a reader address,
 * a card number and a facility code, and the code either answers it locally, asks for a second
 * factor, hands it to an operator, or treats it as a request to arm or disarm the reader's zone.
 * parseEvent0x58 decodes the packet and first lets isItAboutArmDisarmZone take zone requests. It
 * then answers the controller with response packets or raises AR_ events through _eventSender,
 * keeping pending entries in _secondFactorWaitingList and _accessRequestList. The zone path grades
 * rights with findUserAndCheckZoneRights and keeps its state in _onlineModeRequests,
 * _readerToLastDisarm and _onlineModeZoneRequestsToOperator. Outgoing packets share the
 * _dataHolder._seq counter, and readResponseInternal matches replies by Seq while setting aside
 * unsolicited 0x58 and 0x59 packets from address 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Database.Sql;
using MelsaNia.MelsaNiaRun.Debug;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version42.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using SendMsgToServer = MelsaNia.MelsaNiaRun.Objects.IAS.SendMsgToServer;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Reads command bytes 1-4 as the event id, byte 5 as the reader address, bytes 7-14 as the
        /// card and bytes 15-18 as the facility code. An event id of all 0xFF is a second-factor
        /// card read that completes an entry in _secondFactorWaitingList; any other id is a new
        /// presentation judged by SiteManager.CanPass. Returns with no reply when no site manager
        /// or reader is found, or when the read was taken as a zone request.
        /// </summary>
        private void parseEvent0x58(Packet ne)
        {
            var siteManager = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (siteManager == null)
                return;
            // The event id keeps packet order because it is echoed back in every response packet
            // and converted to the uint event_id parameter of raised events.
            var eventId = new[] { ne.Command[1], ne.Command[2], ne.Command[3], ne.Command[4] };
            var readerAddress = ne.Command[5];

            // check existing waiting requests
            var previousSecondFactor = _secondFactorWaitingList.Find(pw1 => pw1.Reader.Number.HasValue && pw1.Reader.Number.Value == readerAddress);
            // A new presentation on a reader that already has a waiting second-factor entry
            // cancels it. A RemoveSessionPacket with the old event id goes to the controller
            // before the entry is dropped. An all-0xFF id is excluded because it is the awaited
            // second factor and must still find its entry further down.
            if (previousSecondFactor != null && !(ne.Command[1] == 255 && ne.Command[2] == 255 && ne.Command[3] == 255 && ne.Command[4] == 255))
            {
                var packet = new RemoveSessionPacket(1, previousSecondFactor.EventId);
                CommandExecuter.WritePacket(_comChannel, packet, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                _secondFactorWaitingList.Remove(previousSecondFactor);
                Program.Log.InfoFormat("Previous waiting request was removed. ReaderAddress: {0}", readerAddress);
            }

            var reader = findReaderByAddress(readerAddress) as Reader;
            if (reader == null)
                return;

            // The eight bytes are reversed before BitConverter, so on a little-endian host the
            // packet holds the card most significant byte first; bytes 00 00 00 00 00 00 01 2C
            // give 300.
            var cardBytes = new byte[8];
            Array.Copy(ne.Command, 7, cardBytes, 0, cardBytes.Length);
            Array.Reverse(cardBytes);
            var card = BitConverter.ToUInt64(cardBytes, 0);
            // Same decoding for the four facility code bytes; 00 00 00 0A gives 10.
            var facilityCodeBytes = new byte[4];
            Array.Copy(ne.Command, 15, facilityCodeBytes, 0, facilityCodeBytes.Length);
            Array.Reverse(facilityCodeBytes);
            var facilityCode = BitConverter.ToUInt32(facilityCodeBytes, 0);

            // When this returns false, the read continues through normal access handling.
            if (isItAboutArmDisarmZone(eventId, reader, card, facilityCode))
            {
                return;
            }

            // Readers with this flag get an immediate positive response with no user attached.
            // Execution does not return afterwards, so the card is still evaluated by the branches
            // below.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                var positiveResponsePacket = new PositiveAccessRequestResponsePacket(1, eventId, reader, null, null);
                CommandExecuter.WritePacket(_comChannel, positiveResponsePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(
                    ByteUtils.ArrayToHexString(positiveResponsePacket.Command));
                // readResponse gives null when no reply arrives; DoorWasCracked is cleared only
                // after a confirmed reply.
                var response = readResponse(positiveResponsePacket);
                if (response == null)
                {
                    Program.Log.Warn("Failed to send access request response [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                }
                else
                {
                    Program.Log.Info("Access request response is executed [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                    DoorWasCracked = false;
                }
            }

            if (ne.Command[1] == 255 && ne.Command[2] == 255 && ne.Command[3] == 255 && ne.Command[4] == 255)
            {
                Program.Log.InfoFormat("Second card authentication factor applied on ReaderAddress: {0}", readerAddress);

                // The entry is matched by PinReaderNumber, the address the second factor was
                // requested on. This can differ from the first reader when _pinOnOtherReader is
                // set.
                var secondFactor = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerAddress);
                if (secondFactor == null)
                {
                    Program.Log.InfoFormat("Unexpected card was read. Unknown reader. ReaderNumber: {0}", readerAddress);
                    return;
                }
                // The entry is removed before the card is compared, so a wrong second card ends
                // the request instead of allowing another try.
                _secondFactorWaitingList.Remove(secondFactor);

                // The second read must carry the same card and facility code that were stored from
                // the first read.
                var isCardMatched = secondFactor.Card == card && secondFactor.FacilityCode == facilityCode;
                Program.Log.InfoFormat("Is second card matched? {0} UserId: {1}", isCardMatched, secondFactor.User.Id);

                // The mode is taken from the stored entry's reader. Server modes answer the
                // controller directly; any other mode reports the result to the operator as an
                // event.
                var onlineCom = (OnlineMode)secondFactor.Reader.Parameters.GetParamAsInt32("_onlineComEnable");
                if (onlineCom == OnlineMode.Server || onlineCom == OnlineMode.ServerThenScript)
                {
                    if (isCardMatched)
                    {
                        sendPositiveAccessRequestResponsePacket(secondFactor);
                    }
                    else
                    {
                        sendNegativeAccessRequestResponsePacket(secondFactor, 255, 255, 255, 255, null);
                    }
                }
                else
                {
                    // Older operator requests for the same reader and user are dropped, so only
                    // the entry added below stays pending.
                    _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == secondFactor.Reader.IntellectId && ar_.User.Id == secondFactor.User.Id);
                    var result = isCardMatched ? SiteManager.CanPassResult.AccessAllowed : SiteManager.CanPassResult.AccessDeniedNoOtherFactor;
                    // With _delegateOnlyAllowed only allowed results reach the operator; a
                    // mismatched second card is refused here with all-0xFF reason bytes.
                    if (result != SiteManager.CanPassResult.AccessAllowed && secondFactor.Reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                    {
                        sendNegativeAccessRequestResponsePacket(secondFactor, 255, 255, 255, 255, null);
                    }
                    else
                    {
                        // The action is AR_ plus the result name, e.g.
                        // AR_AccessDeniedNoOtherFactor. The event carries the first read's event
                        // id, user, card and facility, not the all-0xFF id.
                        var msg = new Msg(secondFactor.Reader.IntellectType, secondFactor.Reader.IntellectId, "AR_" + result);
                        msg.SetParam("param1", secondFactor.User.Id);
                        SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, secondFactor.FacilityCode, secondFactor.Card);
                        msg.SetParam<uint>("event_id", ByteUtils.ConvertArrayToUInt32(secondFactor.EventId, 0, 4));
                        _eventSender.SendEvent(msg);
                        _accessRequestList.Add(new AccessRequestStruct()
                    {
                        Reader = secondFactor.Reader,
                        User = secondFactor.User,
                        EventId = secondFactor.EventId
                    });
                    }
                }
            }
            else
            {
                // Besides the result, CanPass reports the matched user and which second factor, if
                // any, that user needs on this reader.
                var result = siteManager.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), false, out var user, out var secondFactor);
                var isSuspeciousBehavior = false;
                if (user != null)
                {
                    isSuspeciousBehavior = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(user.Id, reader);

                    var userOnlineCom = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
                    // In the two ThenScript modes the factor is forced to NotUsed, so the read is
                    // answered or reported at once instead of starting the two-step flow.
                    if (userOnlineCom == OnlineMode.ServerThenScript || userOnlineCom == OnlineMode.OperatorThenScript)
                    {
                        Program.Log.Info("Waiting second authentication factor is skipped because decission is delegated to the script in controller.");
                        secondFactor = SiteManager.SecondAuthFactor.NotUsed;
                    }
                }
                // Only an allowed, non-suspicious result with a required factor waits for a second
                // factor. Suspicious users skip this and are refused or reported below.
                if (result == SiteManager.CanPassResult.AccessAllowed && secondFactor != SiteManager.SecondAuthFactor.NotUsed && isSuspeciousBehavior == false)
                {
                    var pinReader = reader;
                    // A nonzero _pinOnOtherReader names the reader that collects the second
                    // factor. A card on reader 3 with _pinOnOtherReader 5 waits on reader 5, while
                    // 0 keeps it on reader 3.
                    var pinReaderNumber = pinReader.Parameters.GetParamAsByte("_pinOnOtherReader") != 0 ? pinReader.Parameters.GetParamAsByte("_pinOnOtherReader") : readerAddress;
                    // CardBytes is reversed back, so it holds the card bytes in the packet's order
                    // rather than the order used for BitConverter.
                    var ar = new AccessRequestStruct()
                    {
                        EventId = eventId,
                        Reader = reader,
                        PinReaderNumber = pinReaderNumber,
                        User = user,
                        Card = card,
                        CardBytes = cardBytes.Reverse().ToArray(),
                        FacilityCode = facilityCode,
                        SuspeciousBehavior = isSuspeciousBehavior,
                        SecondAuthenticationFactor = secondFactor
                    };
                    // This keeps at most one waiting entry per reader number. It reads
                    // Reader.Number.Value, so every waiting entry's reader must have a number.
                    _secondFactorWaitingList.RemoveAll(pw_ => pw_.Reader.Number.Value == pinReader.Number.Value);
                    _secondFactorWaitingList.Add(ar);
                    // The controller is asked for a PIN or a card on pinReaderNumber under the
                    // same event id. Any other factor value sends nothing, but the entry still
                    // waits.
                    switch (secondFactor)
                    {
                        case SiteManager.SecondAuthFactor.RequirePIN:
                            Packet writePacket = new AskForPinPacket(1, eventId, (Byte)20, pinReaderNumber);

                            CommandExecuter.WritePacket(_comChannel, writePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                            break;
                        case SiteManager.SecondAuthFactor.RequireCard:
                            writePacket = new AskForCardPacket(1, eventId, (Byte)20, pinReaderNumber);

                            CommandExecuter.WritePacket(_comChannel, writePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                            break;
                    }
                    // No access response is sent now; the stored entry waits for the second
                    // factor.
                    return;
                }

                var isAccessAllowed = false;
                var onlineCom = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
                // Online mode values outside these cases match neither branch, so the read gets no
                // response and raises no event.
                switch (onlineCom)
                {
                    case OnlineMode.Server:
                    case OnlineMode.ServerThenScript:
                        Packet positiveResponsePacket;

                        // Refusals carry a 32-bit reason: 1 for suspicious behaviour, 3 for a
                        // missing PIN or wrong configuration, and 0 for other denials. The bytes
                        // from ConvertInt32ToByteArray are passed in reverse index order.
                        if (isSuspeciousBehavior)
                        {
                            // Refuse because controller cannot get user name
                            var reason = ByteUtils.ConvertInt32ToByteArray(1);
                            positiveResponsePacket = new NegativeAccessRequestResponsePacket(1, eventId, reader, reason[3], reason[2], reason[1], reason[0], DoorWasCracked, null);
                        }
                        else if (result == SiteManager.CanPassResult.AccessDeniedNoPin || result == SiteManager.CanPassResult.AccessDeniedWrongConfig)
                        {
                            var reason = ByteUtils.ConvertInt32ToByteArray(3);
                            positiveResponsePacket = new NegativeAccessRequestResponsePacket(1, eventId, reader, reason[3], reason[2], reason[1], reason[0], DoorWasCracked, null);
                        }
                        else if (result != SiteManager.CanPassResult.AccessAllowed)
                        {
                            positiveResponsePacket = new NegativeAccessRequestResponsePacket(1, eventId, reader, 0, 0, 0, 0, DoorWasCracked, null);
                        }
                        else
                        {
                            // Only this branch sets isAccessAllowed, so DoorWasCracked is reset
                            // only after a confirmed positive response.
                            positiveResponsePacket = new PositiveAccessRequestResponsePacket(1, eventId, reader, null, user);
                            isAccessAllowed = true;
                        }
                        CommandExecuter.WritePacket(_comChannel, positiveResponsePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        Program.Log.Debug(
                            ByteUtils.ArrayToHexString(positiveResponsePacket.Command));
                        var response = readResponse(positiveResponsePacket);
                        if (response == null)
                        {
                            Program.Log.Warn("Failed to send access request response");
                        }
                        else
                        {
                            Program.Log.Info("Access request response is executed");
                            if (isAccessAllowed)
                                DoorWasCracked = false;
                        }
                        break;
                    case OnlineMode.Operator:
                    case OnlineMode.OperatorThenScript:

                        // Remove closed events (including suspecious)
                        foreach (var ar in _accessRequestList.FindAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode))
                        {
                            // Requests still pending for the same reader, card and facility are
                            // refused to the controller with the last argument set to true, then
                            // removed. A repeated presentation therefore replaces the older
                            // request.
                            sendNegativeAccessRequestResponsePacket(ar, 2, null, true);
                        }
                        _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode);

                        var structAccessRequest = new AccessRequestStruct()
                        {
                            EventId = eventId,
                            Reader = reader,
                            User = user,
                            Card = card,
                            FacilityCode = facilityCode,
                            SuspeciousBehavior = isSuspeciousBehavior
                        };
                        // With _delegateOnlyAllowed, denied results are refused here and never
                        // added to _accessRequestList.
                        if (result != SiteManager.CanPassResult.AccessAllowed && reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                        {
                            sendNegativeAccessRequestResponsePacket(structAccessRequest, 0, 0, 0, 0, null);
                        }
                        else
                        {
                            _accessRequestList.Add(structAccessRequest);
                            var msg = new Msg(reader.IntellectType, reader.IntellectId, string.Empty);
                            // An allowed but suspicious read is reported as AR_SuspiciousBehavior,
                            // or refused with reason 1 when _delegateOnlyAllowed is set. Every
                            // other result becomes AR_ plus its name, e.g. AR_AccessAllowed.
                            if ((result == SiteManager.CanPassResult.AccessAllowed) && isSuspeciousBehavior)
                            {
                                if (reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                                {
                                    var reason = ByteUtils.ConvertInt32ToByteArray(1);
                                    sendNegativeAccessRequestResponsePacket(structAccessRequest, reason[3], reason[2], reason[1], reason[0], null);
                                }
                                else
                                {
                                    msg.Action = "AR_SuspiciousBehavior";
                                }
                            }
                            else
                            {
                                msg.Action = "AR_" + result;
                            }
                            // The user is null for unknown cards, and then param1 is left out of
                            // the event.
                            if (user != null)
                                msg.SetParam("param1", user.Id);
                            SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityCode, card);
                            msg.SetParam<uint>("event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));
                            _eventSender.SendEvent(msg);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true when the read was taken as a zone request and answered or forwarded here,
        /// and false when normal access handling should continue. The zone state picks the action:
        /// a disarmed zone is armed, and an armed or partly armed zone is disarmed. It also returns
        /// true without any reply when the zone, its settings or its state cannot be found.
        /// </summary>
        private bool isItAboutArmDisarmZone(Byte[] eventId, Reader reader, UInt64 card, UInt32 facilityCode)
        {
            // Entries older than 3 seconds are dropped from the front, and the scan stops at the
            // first newer one, so it depends on the list being kept oldest first. This pruning
            // runs on every call, even for readers without _arm_zone.
            while (_onlineModeRequests.Count != 0)
            {
                var timeSpan = DateTime.Now - _onlineModeRequests[0].DateTime;
                if (timeSpan.TotalSeconds <= 3)
                {
                    break;
                }
                _onlineModeRequests.RemoveAt(0);
            }

            if (!reader.Parameters.GetParamAsBool("_arm_zone"))
            {
                return false;
            }

            var zones = ZoneStorage.Instance.GetZonesRelatedToReader(reader.IntellectId);
            if (zones.Count == 0)
            {
                Program.Log.InfoFormat("No associated zones were found. Reader: {0}", reader.IntellectId);
                return true;
            }
            // When several zones are related, only the first one is used.
            if (zones.Count > 1)
            {
                Program.Log.WarnFormat("More than one zone related to reader! ReaderId: {0}", reader.IntellectId);
            }

            if (!ZoneStorage.Instance.TryGetZoneSettings(zones[0], out var zoneSettings))
            {
                Program.Log.InfoFormat("No parameters for zone were found. Zone: {0}", zones[0]);
                return true;
            }

            // The zone's _number setting, not its id, is the key for its arm state and the number
            // sent in zone packets.
            var numberZone = zoneSettings.GetParamAsInt32("_number");

            if (!ZoneStorage.Instance.TryGetZoneArmState(numberZone, out var state))
            {
                Program.Log.InfoFormat("Cannot get zone state. Zone: {0}", zones[0]);
                return true;
            }
            Program.Log.InfoFormat("Current zone state: {0}", state);

            bool toArm = false;

            switch (state)
            {
                // UNKNOWN and any unlisted state return false, so the card falls back to normal
                // access handling.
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
                    Program.Log.WarnFormat("New zone state: {0}", state);
                    return false;
            }

            var onlineModeActionType = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");

            // NO_ACCESS_AT_ALL hands the card back to normal access handling.
            var foundResult = findUserAndCheckZoneRights(facilityCode, card, reader, toArm, out var user);
            if (foundResult == CheckUserZoneRightsResult.NO_ACCESS_AT_ALL)
            {
                return false;
            }
            // A disarm without the disarm right is refused at once, or raised to the operator as
            // ZR_DeniedDisarm in the operator modes.
            if (foundResult == CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED && toArm == false)
            {
                if (onlineModeActionType == OnlineMode.Operator || onlineModeActionType == OnlineMode.OperatorThenScript)
                {
                    sendRequestToOperator(eventId, reader, card, facilityCode, user, numberZone, toArm, "ZR_DeniedDisarm");
                }
                else
                {
                    sendRefusedToArmDisarmZoneToController(eventId, numberZone, toArm, reader);
                }
                return true;
            }

            // A reader that disarmed less than 10 seconds ago cannot arm, and the read is handled
            // as normal access. A disarm 4 seconds ago gives timeSpan 4, which is below 10, so the
            // read returns false.
            if (toArm && _readerToLastDisarm.TryGetValue(reader.IntellectId, out var time))
            {
                var timeSpan = DateTime.Now - time;
                if (timeSpan.TotalSeconds < 10)
                {
                    Program.Log.InfoFormat("After DISARM you cannot ARM zone for 10 seconds. Reader: {0}", reader.IntellectId);
                    return false;
                }
            }
            // Arming needs two presentations of the same card and facility on the same reader
            // object within the 3-second window. The first presentation is only recorded and
            // returns false, so it also goes through normal access handling. Reads at 0 s and 2 s
            // arm; a second read at 5 s finds its entry pruned and is recorded as a first
            // presentation again.
            if (toArm)
            {
                OnlineModeZoneRequest zoneStruct = null;
                foreach (var req in _onlineModeRequests)
                {
                    if (req.Card == card && req.FacilityCode == facilityCode && req.Reader == reader)
                    {
                        zoneStruct = req;
                        break;
                    }
                }
                if (zoneStruct == null)
                {
                    _onlineModeRequests.Add(new OnlineModeZoneRequest()
                    {
                        Card = card,
                        FacilityCode = facilityCode,
                        Reader = reader
                    });
                    return false;
                }

                // A missing arm right is refused, or raised as ZR_DeniedArm, only on the second
                // presentation.
                if (foundResult == CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED)
                {
                    if (onlineModeActionType == OnlineMode.Operator || onlineModeActionType == OnlineMode.OperatorThenScript)
                    {
                        sendRequestToOperator(eventId, reader, card, facilityCode, user, numberZone, toArm, "ZR_DeniedArm");
                    }
                    else
                    {
                        sendRefusedToArmDisarmZoneToController(eventId, numberZone, toArm, reader);
                    }
                    return true;
                }
            }


            // Reaching this point means the user holds the right for the action. Operator modes
            // raise ZR_AllowedArm or ZR_AllowedDisarm for a decision; any other mode sends the
            // command straight to the controller.
            if (onlineModeActionType == OnlineMode.Operator || onlineModeActionType == OnlineMode.OperatorThenScript)
            {
                var eventName = toArm ? "ZR_AllowedArm" : "ZR_AllowedDisarm";
                sendRequestToOperator(eventId, reader, card, facilityCode, user, numberZone, toArm, eventName);
            }
            else
            {
                sendArmDisarmZoneToController(toArm, eventId, numberZone, reader, user);
            }
            return true;
        }

        /// <summary>
        /// Both branches send an OnlineModeArmDisarmZonePacket with toArm choosing the action, wait
        /// for the reply and log the one-byte result in Command[0]. The method returns true
        /// whatever the reply.
        /// </summary>
        private Boolean sendArmDisarmZoneToController(Boolean toArm, Byte[] eventId, Int32 zoneNumber, Reader reader, User user)
        {
            if (toArm)
            {
                Program.Log.Debug("Trying to arm zone in online mode");
                var writePacket = new OnlineModeArmDisarmZonePacket(1, eventId, zoneNumber, toArm, reader, user);

                CommandExecuter.WritePacket(_comChannel, writePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(
                    ByteUtils.ArrayToHexString(writePacket.Command));
                var response = readResponse(writePacket);
                if (response == null)
                {
                    Program.Log.Warn("Failed to send access request response");
                }
                else
                {
                    var zoneState = response.Command[0];
                    switch (zoneState)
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
                            Program.Log.WarnFormat("Unknown answer was received: Zone: {0} Result: {1}", zoneNumber, zoneState);
                            break;
                    }
                }
            }
            else
            {
                Program.Log.Debug("Trying to disarm zone in online mode");
                OnlineModeArmDisarmZonePacket writePacket =
                    new OnlineModeArmDisarmZonePacket(1, eventId, zoneNumber, toArm, reader, user);

                CommandExecuter.WritePacket(_comChannel, writePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(
                    ByteUtils.ArrayToHexString(writePacket.Command));
                var response = readResponse(writePacket);
                if (response == null)
                {
                    Program.Log.Warn("Failed to send access request response");
                }
                else
                {
                    var zoneState = response.Command[0];
                    switch (zoneState)
                    {
                        // Both disarm outcomes stamp the reader in _readerToLastDisarm, which
                        // starts the 10-second arm lockout checked in isItAboutArmDisarmZone.
                        case 0:
                            _readerToLastDisarm[reader.IntellectId] = DateTime.Now;
                            Program.Log.DebugFormat("Zone {0} is already disarmed", zoneNumber);
                            break;
                        case 1:
                            _readerToLastDisarm[reader.IntellectId] = DateTime.Now;
                            Program.Log.DebugFormat("Zone {0} is disarmed", zoneNumber);
                            break;
                        default:
                            Program.Log.WarnFormat("Unknown answer was received: Zone: {0} Result: {1}", zoneNumber, zoneState);
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Looks up the card's user and grades their zone rights on this reader. The result is
        /// ZONE_ACTION_ALLOWED when the user has an always level or an applicable access point
        /// grants the Arm or Disarm flag for toArm. It is ONLY_ACCESS_ALLOWED when applicable
        /// access points exist but none grants the flag. It is NO_ACCESS_AT_ALL for unknown,
        /// blocked or expired users or when no access point applies. Callers pass a UInt32 facility
        /// code, which widens to UInt64 here.
        /// </summary>
        private CheckUserZoneRightsResult findUserAndCheckZoneRights(UInt64 facilityCode, UInt64 card, Reader reader, Boolean toArm, out User user)
        {
            user = SprParser.Get().FindUserByCard(facilityCode, card);
            if (user == null)
                return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL; ;
            if (user.IsBlocked)
                return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;
            if (user.Expired != null && user.Expired.Value < DateTime.Now)
                return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;

            Boolean hasAccess = false;
            Boolean onlyAccessAllowed = false;

            // Always-level users get the zone action without any access point check.
            if (user.IsAlwaysLevel)
            {
                hasAccess = true;
            }
            else
            {
                foreach (int userLevelId in user.ActiveLevelIds)
                {
                    // The loop stops at the first level that grants the action, so a later level
                    // cannot take it away.
                    if (hasAccess == true)
                        break;
                    if (SprParser.Get().IntellectLevels.ContainsKey(userLevelId))
                    {
                        var level = SprParser.Get().IntellectLevels[userLevelId];
                        // An access point applies only if both its id and its type match the
                        // reader.
                        var ap = level.AccessPoints.FirstOrDefault(a => a.Id == reader.IntellectId && a.Type == reader.IntellectType);
                        if (ap == null)
                            continue;

                        // TimeZone -2 leaves the access point out, and -1 applies it without a
                        // time-zone check. Any other value applies it only if that time zone is
                        // known and currently active.
                        if (ap.TimeZone != -2)
                        {
                            if (ap.TimeZone == -1)
                            {
                                hasAccess = toArm ? ap.Arm : ap.Disarm;
                                onlyAccessAllowed = true;
                            }
                            else if (SprParser.Get().IntellectTimeZones.ContainsKey(ap.TimeZone) && SprParser.Get().IntellectTimeZones[ap.TimeZone].IsActive == true)
                            {
                                hasAccess = toArm ? ap.Arm : ap.Disarm;
                                onlyAccessAllowed = true;
                            }
                        }
                    }
                }
            }
            // With toArm true, a level whose point has TimeZone -1 and Arm false sets only
            // onlyAccessAllowed; a later level with an active time zone and Arm true then makes
            // this ZONE_ACTION_ALLOWED.
            if (hasAccess == true)
                return CheckUserZoneRightsResult.ZONE_ACTION_ALLOWED;
            if (onlyAccessAllowed)
                return CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED;
            return
                 CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;
        }

        /// <summary>
        /// Keeps one open operator request per reader, card and facility. Older ones are refused to
        /// the controller with requestRepeated set and removed before the new one is stored. The
        /// raised event uses operatorRequestEvent as its action and carries event_id, card,
        /// facility_code and to_arm as 1 or 0.
        /// </summary>
        private void sendRequestToOperator(Byte[] eventId, Reader reader,
            UInt64 card, UInt32 facilityCode, User user, Int32 zoneNumber, Boolean toArm, String operatorRequestEvent)
        {
            foreach (var ar in _onlineModeZoneRequestsToOperator.FindAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode))
            {
                sendRefusedToArmDisarmZoneToController(ar.EventId, ar.ZoneNumber, ar.ToArm, ar.Reader, true);
            }

            _onlineModeZoneRequestsToOperator.RemoveAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode);
            _onlineModeZoneRequestsToOperator.Add(new OnlineModeZoneRequestToOperator()
            {
                EventId = eventId,
                ToArm = toArm,
                ZoneNumber = zoneNumber,
                Reader = reader,
                User = user,
                Card = card,
                FacilityCode = facilityCode
            });


            Msg msg = new Msg(reader.IntellectType, reader.IntellectId, operatorRequestEvent);
            msg.SetParam<uint>("event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));
            msg.SetParam("card", card);
            msg.SetParam("facility_code", facilityCode);
            msg.SetParamInt("to_arm", toArm ? 1 : 0);
            _eventSender.SendEvent(msg);
        }

        /// <summary>
        /// Sends the refusal for a zone request and waits for the reply, only logging when none
        /// comes. requestRepeated is true when sendRequestToOperator refuses a request that a newer
        /// one has replaced.
        /// </summary>
        private void sendRefusedToArmDisarmZoneToController(Byte[] eventId, Int32 numberZone, Boolean toArm, Reader reader, Boolean requestRepeated = false)
        {
            var writePacket = new OnlineModeRefuseToArmDisarmZonePacket(1, eventId, numberZone, toArm, reader, requestRepeated);

            CommandExecuter.WritePacket(_comChannel, writePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
            Program.Log.Debug(
                ByteUtils.ArrayToHexString(writePacket.Command));
            var response = readResponse(writePacket);
            if (response == null)
            {
                Program.Log.Info("Failed to send access request response");
            }
        }

        /// <summary>
        /// Polls the channel until a packet with the request's Seq arrives, returning null after
        /// readResponseTimeout milliseconds. The deadline is checked only at the top of the loop
        /// and each ReadPackets call may wait readPacketTimeout, so the total wait can run past the
        /// deadline by one read. With 1000 ms and 300 ms reads, a check at 999 ms still starts
        /// another read.
        /// </summary>
        private Packet readResponseInternal(Packet request, int readResponseTimeout, int readPacketTimeout, out List<Packet> newEvents)
        {
            newEvents = new List<Packet>();
            var newInternalEvents = newEvents;
            var startTime = DateTime.Now;
            while (true)
            {
                if ((DateTime.Now - startTime).TotalMilliseconds > readResponseTimeout)
                {
                    Program.Log.WarnFormat("Failed to read response. Timeout. Request address: {0} Seq: {1}", request.Address, request.Seq);
                    return null;
                }
                var receivedPackets = CommandExecuter.ReadPackets(readPacketTimeout, _comChannel, _dataHolder.IsAllLogLevel);
                if (receivedPackets.Count == 0)
                {
                    // One-millisecond sleeps stop the loop from spinning while nothing arrives or
                    // nothing has matched yet.
                    Thread.Sleep(1);
                    continue;
                }
                Packet response = null;
                foreach (var packet in receivedPackets)
                {
                    // Client can get events (alarms) while waiting response
                    if (packet.Command.Count() != 0 && packet.Address == 1)
                    {
                        // Such packets go only to newEvents and are never taken as the response,
                        // even if their Seq matches. Packets with an empty Command skip this test
                        // and are compared by Seq only. If several packets in one batch match, the
                        // last one wins.
                        if (packet.Command[0] == 0x58 || packet.Command[0] == 0x59)
                        {
                            newInternalEvents.Add(packet);
                            continue;
                        }
                    }
                    if (packet.Seq == request.Seq)
                    {
                        response = packet;
                    }
                }
                // Collected events stay in newEvents, which the caller receives even when null is
                // returned.
                if (response != null)
                {
                    return response;
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Gathers the VirtualReaders values of every MELSANIA_IO16 child into one new list; each
        /// such child must be an IoxWinda for the cast to succeed.
        /// </summary>
        private IEnumerable<BaseChild> findAllVirtualReaders()
        {
            var result = new List<BaseChild>();
            foreach (BaseChild b in findAllIoxWindas())
            {
                result.AddRange(((IoxWinda)b).VirtualReaders.Values);
            }
            return result;
        }

        /// <summary>
        /// The CT and floor lookups differ only in the group key they pass to findAllKoneObjects.
        /// </summary>
        private IEnumerable<Msg> findAllKoneCTs()
        {
            return findAllKoneObjects("MELSANIA_KONE_GROUP_CT");
        }

        private IEnumerable<Msg> findAllKoneFloors()
        {
            return findAllKoneObjects("MELSANIA_KONE_GROUP_FLOOR");
        }

        /// <summary>
        /// The controller's _kone_group parameter names the group. An empty name, missing group
        /// settings or a missing object type all give an empty list; otherwise the list stored
        /// under objectType is returned.
        /// </summary>
        private IEnumerable<Msg> findAllKoneObjects(string objectType)
        {
            var groupName = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(groupName))
                return new List<Msg>();

            var groups = Storage.Inst.GetKoneGroupSettings(groupName);
            if (groups == null)
                return new List<Msg>();
            if (!groups.ContainsKey(objectType))
                return new List<Msg>();
            return groups[objectType];
        }

        private IEnumerable<BaseChild> findAllReaders()
        {
            return findAllObjects("MELSANIA_READER");
        }

        private IEnumerable<BaseChild> findReadersWithBadConfig()
        {
            return findObjectsWithBadConfig("MELSANIA_READER");
        }

        private IEnumerable<BaseChild> findInputsWithBadConfig()
        {
            return findObjectsWithBadConfig("MELSANIA_INPUT");
        }

        private IEnumerable<BaseChild> findAllInputs()
        {
            return findAllObjects("MELSANIA_INPUT");
        }

        private IEnumerable<BaseChild> findAllZones()
        {
            return findAllObjects("MELSANIA_ZONE");
        }

        private IEnumerable<BaseChild> findAllIoxWindas()
        {
            return findAllObjects("MELSANIA_IO16");
        }

        private IEnumerable<BaseChild> findAllOutputs()
        {
            return findAllObjects("MELSANIA_OUTPUT");
        }

        /// <summary>
        /// Returns a deferred LINQ query, so _children is read when the result is enumerated, not
        /// when this is called. Children without a Number are left out.
        /// </summary>
        private IEnumerable<BaseChild> findAllObjects(string objectType)
        {
            return _children.Where(child => child.IntellectType == objectType && child.Number.HasValue);
        }
    }
}
