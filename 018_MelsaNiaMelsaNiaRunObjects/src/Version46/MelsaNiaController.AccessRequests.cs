/*
 * Handles card and access-code requests that a controller reports, and turns each one into a reply
 * to the controller or an event for an operator. Both parsers read the same fixed layout from the
 * packet: event id in bytes 1–4, reader address in byte 5, an 8-byte big-endian card number from
 * offset 7, and a 4-byte big-endian facility code from offset 15. They ask SiteManager.CanPass for
 * a verdict, then branch on the reader's `_onlineComEnable` mode: send nothing, answer the
 * controller directly, or queue the request in `_accessRequestList` and raise an event through
 * `_eventSender`. Card reads in parseEvent0x58 may first be taken by isItAboutArmDisarmZone for
 * zone arming, or start a second-factor wait kept in `_secondFactorWaitingList`. Most controller
 * writes pass the shared `_dataHolder._seq` by ref to CommandExecuter.WritePacket and then block
 * on readResponse for the reply.
 */
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version46.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Handles an access-code request, so every request queued here has isAccessCode set to
        /// true. A nonzero facility code makes it return with no reply. A reader `_pin` value other
        /// than 8 gets a wrong-way refusal straight away. Only when `_pin` is 8 is the request sent
        /// on to the online-mode dispatch below.
        /// </summary>
        private void parseEvent0x5A(MelsaNiaRun.Packets.Packet ne)
        {
            // The site manager is found by the controller id in `_dataHolder.Params`; if none is
            // found, the event is dropped and the controller gets no answer at all.
            SiteManager SM = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (SM == null)
            {
                return;
            }

            //ReaderNumber
            byte[] EventId = new byte[] { ne.Command[1], ne.Command[2], ne.Command[3], ne.Command[4] };

            // Byte 5 is the reader address. The four event-id bytes above stay in wire order and
            // are sent back unchanged in every response packet built for this event.
            byte ReaderAddress = ne.Command[5];
            // A reader is needed to build any response, so an unknown address, or an object that
            // is not a Reader, ends handling silently.
            Reader rd = findReaderByAddress(ReaderAddress) as Reader;
            if (rd == null)
            {
                return;
            }

            //FacilityCode
            byte[] buf = new byte[4];
            // Bytes 15–18 hold the facility code most significant byte first; they are reversed
            // before BitConverter so a little-endian host reads them correctly, e.g. 00 00 01 2C
            // becomes 300.
            Array.Copy(ne.Command, 15, buf, 0, buf.Length);
            Array.Reverse(buf);
            uint FacilityCode = BitConverter.ToUInt32(buf, 0);
            // Only a zero facility code is accepted on this path; any other value returns without
            // a reply, and the zero is what gets passed to CanPass.
            if (FacilityCode != 0)
            {
                return;
            }
            //CardNumber
            byte[] bufcard = new byte[8];
            // The card number takes bytes 7–14, ending just before the facility code at 15; after
            // reversal, 00 00 00 00 00 01 E2 40 reads as 123456.
            Array.Copy(ne.Command, 7, bufcard, 0, bufcard.Length);
            Array.Reverse(bufcard);
            ulong card = BitConverter.ToUInt64(bufcard, 0);


            User USERInfo;
            SiteManager.SecondAuthFactor f;

            // CanPass gets the reader's `region_out` parameter and a true flag here
            // (parseEvent0x58 passes false). It returns the verdict, the matched user (null when
            // there is no match) and the second-factor requirement.
            SiteManager.CanPassResult res = SM.CanPass(FacilityCode, card,
                rd,
                rd.Parameters.GetParam("region_out"), true,
                out USERInfo, out f);

            if (rd.Parameters.GetParamAsInt32("_pin") != 8)//if pin we dont want to send him waiting in timer in timer answer
            {
                //отправили отказ сразу
                NegativeAccessRequestResponsePacket answer = new NegativeAccessRequestResponsePacket(1, EventId, rd, DoorWasCracked, null, false, USERInfo,
                    (uint)NegativeAccessRequestResult.APReaderWrongWay,
                    (int)EventCode.AccessDeniedWrongWay);
                // The write advances the shared sequence counter. A null from readResponse means
                // no reply came; either way the method returns, because this path always ends
                // after the refusal.
                CommandExecuter.WritePacket(_comChannel, answer, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(answer.Command));
                if (readResponse(answer) == null)
                {
                    Program.Log.Warn("Failed to send access request response [1]");
                    return;
                }
                Program.Log.Info("Access request response is executed [1]");
                return;
            }

            //diasble pin continue procedure for rfid in accessAllowed or DirectProhibited cases
            bool suspBehav = false;
            // Suspicious behaviour can only be checked for a known user; with no user, suspBehav
            // stays false and only the CanPass verdict decides.
            if (USERInfo != null)
            {
                suspBehav = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(USERInfo.Id, rd);
                if (((OnlineMode)rd.Parameters.GetParamAsInt32("_onlineComEnable") == OnlineMode.ServerThenScript) ||
                    ((OnlineMode)rd.Parameters.GetParamAsInt32("_onlineComEnable") == OnlineMode.OperatorThenScript))
                {
                    Program.Log.Info("Waiting second authentication factor is skipped because decission is delegated to the script in controller.");
                    f = SiteManager.SecondAuthFactor.NotUsed;
                }
            }

            // Set only when a positive answer is built, so that DoorWasCracked is cleared after
            // the controller confirms the grant.
            bool sendOpenCommandNow = false;
            switch ((OnlineMode)rd.Parameters.GetParamAsInt32("_onlineComEnable"))
            {
                // In these modes nothing is sent to the controller and nothing is queued; the
                // request simply ends here.
                case OnlineMode.NotUsed:
                case OnlineMode.OfflineScript:
                    {
                        break;
                    }

                case OnlineMode.Server:
                case OnlineMode.ServerThenScript:
                    {
                        MelsaNiaRun.Packets.Packet answer;
                        // The order matters: suspicious behaviour refuses even an AccessAllowed
                        // verdict; AccessDeniedNoPin and AccessDeniedWrongConfig map to the
                        // expired-access code; any other denial gets NoReaction; only
                        // AccessAllowed gets a positive AccessCodeGranted answer.
                        if (suspBehav)
                        {
                            answer = new NegativeAccessRequestResponsePacket(1, EventId, rd, DoorWasCracked, null, false, USERInfo,
                                (uint)NegativeAccessRequestResult.SuspiciousBehavior,
                                (int)EventCode.AccessDenied);
                        }
                        else if ((res == SiteManager.CanPassResult.AccessDeniedNoPin) || (res == SiteManager.CanPassResult.AccessDeniedWrongConfig))
                        {
                            answer = new NegativeAccessRequestResponsePacket(1, EventId, rd, DoorWasCracked, null, false, USERInfo,
                                (uint)NegativeAccessRequestResult.AccessDeniedNoAccessByExpired,
                                (int)EventCode.AccessDenied);
                        }
                        else if (res != SiteManager.CanPassResult.AccessAllowed)
                        {
                            answer = new NegativeAccessRequestResponsePacket(1, EventId, rd, DoorWasCracked, null, false, USERInfo,
                            (uint)NegativeAccessRequestResult.NoReaction,
                            (int)EventCode.AccessDenied);
                        }
                        else
                        {
                            answer = new PositiveAccessRequestResponsePacket(1, EventId, rd, null, USERInfo,
                                (int)PositiveAccessRequestResult.AccessCodeGranted);
                            sendOpenCommandNow = true;
                        }
                        // Whichever packet was chosen above is written here, and the method then
                        // waits for the controller's reply before it changes any state.
                        CommandExecuter.WritePacket(_comChannel, answer, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);

                        Program.Log.Debug(ByteUtils.ArrayToHexString(answer.Command));
                        if (readResponse(answer) == null)
                        {
                            Program.Log.Warn("Failed to send access request response [2]");
                            return;
                        }
                        Program.Log.Info("Access request response is executed [2]");

                        // The flag is cleared only after the controller has answered a positive
                        // response; a missing reply returns earlier and leaves DoorWasCracked
                        // unchanged.
                        if (sendOpenCommandNow)
                        {
                            DoorWasCracked = false;
                        }

                        break;
                    }

                case OnlineMode.Operator:
                case OnlineMode.OperatorThenScript:
                    {
                        // Earlier access-code requests still queued for the same reader, card and
                        // facility code are each refused as RepeatedRequest and then removed. This
                        // leaves only the newest request for that combination waiting for the
                        // operator.
                        foreach (var ar_ in _accessRequestList.FindAll((ar_) => ar_.Reader.IntellectId == rd.IntellectId && ar_.Card == card && ar_.FacilityCode == FacilityCode && ar_.isAccessCode))
                        {
                            sendNegativeAccessRequestResponsePacket(
                                    ar_, null, true,
                                    (uint)NegativeAccessRequestResult.RepeatedRequest,
                                    (int)EventCode.AccessDenied);
                        }
                        _accessRequestList.RemoveAll((ar_) => ar_.Reader.IntellectId == rd.IntellectId && ar_.Card == card && ar_.FacilityCode == FacilityCode && ar_.isAccessCode);

                        // isAccessCode = true keeps these entries apart from card requests queued
                        // by parseEvent0x58, whose matching tests for isAccessCode being false.
                        AccessRequestStruct ar_s = new AccessRequestStruct() { EventId = EventId, Reader = rd, User = USERInfo, Card = card, FacilityCode = FacilityCode, SuspeciousBehavior = suspBehav, isAccessCode = true };
                        // With `_delegateOnlyAllowed` set, a denied request gets a NoReaction
                        // refusal at once and is neither queued nor reported to the operator.
                        if ((res != SiteManager.CanPassResult.AccessAllowed) && rd.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                        {
                            sendNegativeAccessRequestResponsePacket(ar_s, null, false,
                                (uint)NegativeAccessRequestResult.NoReaction,
                                (int)EventCode.AccessDenied);
                        }
                        else
                        {
                            // The request is queued before the event goes out. The message starts
                            // with an empty action, which is filled in below from the verdict.
                            _accessRequestList.Add(ar_s);
                            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(rd.IntellectType, rd.IntellectId, string.Empty);
                            // In the suspicious case with "_delegateOnlyAllowed", the refusal is
                            // sent, the request leaves the queue and no event goes to the operator.
                            if ((res == SiteManager.CanPassResult.AccessAllowed) && (suspBehav))
                            {
                                // This branch is reached only for an AccessAllowed verdict with
                                // suspicious behaviour; which of the two outcomes runs depends on
                                // `_delegateOnlyAllowed`.
                                if (rd.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                                {
                                    sendNegativeAccessRequestResponsePacket(ar_s, null, false,
                                        (uint)NegativeAccessRequestResult.SuspiciousBehavior,
                                        (int)EventCode.AccessDenied);
                                    _accessRequestList.Remove(ar_s);
                                    return;
                                }
                                else
                                {
                                    msg.Action = "AR_SuspiciousBehavior";
                                }
                            }
                            else
                            {
                                // The action is "AR_" plus the enum name, so AccessAllowed gives
                                // "AR_AccessAllowed"; a suspicious request that was also denied
                                // still uses its denial name, not AR_SuspiciousBehavior.
                                msg.Action = "AR_" + res.ToString();
                            }
                            if (USERInfo != null)
                            {
                                // param1 is set only when CanPass matched a user, so events for
                                // unknown users carry no user id.
                                msg.SetParam("param1", USERInfo.Id);
                            }
                            // ar_s.isAccessCode was set to true above, so this event has an empty
                            // card, a flag marking it as an access-code transaction, and the
                            // AccessCode resource text as the facility code.
                            if (ar_s.isAccessCode)
                            {
                                msg.SetParam("transaction_by_access_code", 1);
                                msg.SetParam("card", string.Empty);
                                msg.SetParam("facility_code", Properties.Resources.AccessCode);
                                msg.SetParam("param3", string.Format("({0})", Properties.Resources.AccessCode));
                            }
                            else
                            {
                                JaldeRen.SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, FacilityCode, card);
                            }
                            // event_id carries the four event-id bytes packed into one number by
                            // ByteUtils.
                            msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(EventId, 0, 4));
                            _eventSender.SendEvent(msg);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Writes the given output number into the numer_wyjscia_rygiel column of the kdReaders row
        /// whose numRdr matches the reader's `_number` parameter. The table and column names are
        /// formatted into the text, and the values go in as query parameters.
        /// </summary>
        private void updateOutput(Reader reader, int output)
        {
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                cmd.CommandText = string.Format(
                    "UPDATE {0} SET\r\n" +
                    "\t\t\t\t\t\t\t{1} = @output\r\n" +
                    "\t\t\t\t\t\t\tWHERE {2} = @number",
                    "kdReaders",
                    "numer_wyjscia_rygiel",
                    "numRdr");
                cmd.Parameters.AddWithValue("@output", output);
                cmd.Parameters.AddWithValue("@number", reader.Parameters.GetParam("_number"));
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
        }

        /// <summary>
        /// Builds a refusal from a stored request's event id, reader and user, using the current
        /// DoorWasCracked value. The react message and requestRepeated flag are passed through
        /// unchanged. If not given, additionalData is 0 and the logged event is AccessDenied. The
        /// outcome is only logged; callers are not told whether the controller replied.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(
            AccessRequestStruct pinWaiting,
            DRAREREX.Misc.Msg react,
            bool requestRepeated,
            uint additionalData = 0,
            int eventToLog = (int)EventCode.AccessDenied)
        {
            NegativeAccessRequestResponsePacket pkt = new NegativeAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader,
                DoorWasCracked, react, requestRepeated, pinWaiting.User, additionalData, eventToLog);
            CommandExecuter.WritePacket(_comChannel, pkt, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
            if (readResponse(pkt) == null)
            {
                Program.Log.Warn("Failed to send negative access request response");
                return;
            }
            Program.Log.Info("Negative access request response is executed");
        }

        /// <summary>
        /// Handles a card read. It first cancels any second-factor wait at the reader and decodes
        /// the card and facility code. It then tries the zone arm/disarm logic and the all-cards
        /// grant. After that it either completes a second-card check (event id FF FF FF FF) or
        /// checks the card with CanPass, which may start a second-factor wait. Otherwise it runs
        /// the same online-mode dispatch as parseEvent0x5A, but for card requests.
        /// </summary>
        private void parseEvent0x58(MelsaNiaRun.Packets.Packet ne)
        {
            SiteManager SM = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (SM == null)
            {
                return;
            }

            //ReaderNumber
            byte[] EventId = new byte[] { ne.Command[1], ne.Command[2], ne.Command[3], ne.Command[4] };
            // Same layout as in parseEvent0x5A: byte 5 is the reader address and bytes 1–4 are the
            // event id.
            byte readerAddress = ne.Command[5];
            // A new read at a reader cancels any second-factor wait still open there. The
            // controller session is removed first, then the local entry, so neither side is left
            // waiting. A second-card read (event id FFFFFFFF) keeps the wait for the check below.
            AccessRequestStruct pinWaitingSelected = _secondFactorWaitingList.Find((pw1) => 
                (pw1.Reader.Number.HasValue) && (pw1.Reader.Number.Value == readerAddress));
            // Find returns only the first wait whose reader number equals this address; waits
            // whose reader has no number are never matched here.
            if (pinWaitingSelected != null &&
                !((ne.Command[1] == 0xFF) && (ne.Command[2] == 0xFF) && (ne.Command[3] == 0xFF) && (ne.Command[4] == 0xFF)))
            {
                // A session-removal packet is written for the old event id without reading a
                // reply, and the local wait entry is dropped right after.
                var removeSession = new RemoveSessionPacket(1, pinWaitingSelected.EventId);
                CommandExecuter.WritePacket(_comChannel, removeSession, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                _secondFactorWaitingList.Remove(pinWaitingSelected);
                Program.Log.InfoFormat("Previous waiting request was removed. ReaderAddress: {0}", readerAddress);
            }

            // The wait cleanup above runs before this lookup, so it happens even when the address
            // resolves to no reader.
            Reader rd = findReaderByAddress(readerAddress) as Reader;
            if (rd == null)
            {
                return;
            }

            //CardNumber
            byte[] bufcard = new byte[8];
            Array.Copy(ne.Command, 7, bufcard, 0, bufcard.Length);
            Array.Reverse(bufcard);
            ulong card = BitConverter.ToUInt64(bufcard, 0);

            //FacilityCode
            byte[] bufFC = new byte[4];
            Array.Copy(ne.Command, 15, bufFC, 0, bufFC.Length);
            Array.Reverse(bufFC);
            // Unlike parseEvent0x5A, any facility code value is accepted and passed on.
            uint FacilityCode = BitConverter.ToUInt32(bufFC, 0);

            // A true result means the read was fully handled as a zone arm/disarm request (or
            // deliberately ignored), so access processing stops; false lets normal access handling
            // continue.
            if (isItAboutArmDisarmZone(EventId, rd, card, FacilityCode))
                return;

            // After the all-cards grant no further answer is sent for the same event.
            if (rd.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                MelsaNiaRun.Packets.Packet answer;
                {
                    // The grant is sent with no user and without calling CanPass. DoorWasCracked
                    // is cleared only when the controller replies, and the method returns whether
                    // or not a reply came.
                    answer = new PositiveAccessRequestResponsePacket(1, EventId, rd, null,
                        null,
                        (int)PositiveAccessRequestResult.AccessAllowedForAllCards);
                    CommandExecuter.WritePacket(_comChannel, answer, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                    Program.Log.Debug(ByteUtils.ArrayToHexString(answer.Command));
                    if (readResponse(answer) == null)
                    {
                        Program.Log.Warn("Failed to send access request response [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                    }
                    else
                    {
                        Program.Log.Info("Access request response is executed [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                        DoorWasCracked = false;
                    }
                }
                return;
            }
            {
                // An all-FF event id marks the second card of a two-card check; it is matched to a
                // wait by PinReaderNumber, not by the reader's own number.
                if ((ne.Command[1] == 0xFF) && (ne.Command[2] == 0xFF) && (ne.Command[3] == 0xFF) && (ne.Command[4] == 0xFF))
                {
                    Program.Log.InfoFormat("Second card authentication factor applied on ReaderAddress: {0}", readerAddress);
                    AccessRequestStruct secondFactor = _secondFactorWaitingList.Find((_pw) => (_pw.PinReaderNumber == readerAddress));
                    if (secondFactor == null)
                    {
                        Program.Log.InfoFormat("Unexpected card was read. Unknown reader. ReaderNumber: {0}", readerAddress);
                        return;
                    }
                    // The wait is removed before the comparison, so each wait allows exactly one
                    // second-card attempt, whether or not it matches.
                    _secondFactorWaitingList.Remove(secondFactor);
                    // A match needs both the card number and the facility code to equal those
                    // stored from the first read.
                    bool CardEqual = ((secondFactor.Card == card) && (secondFactor.FacilityCode == FacilityCode));
                    Program.Log.InfoFormat("Is second card matched? {0} UserId: {1}", CardEqual, secondFactor.User.Id);
                    // The mode is taken from the reader of the first read stored in the wait, not
                    // from the reader that read the second card.
                    switch ((OnlineMode)secondFactor.Reader.Parameters.GetParamAsInt32("_onlineComEnable"))
                    {
                        case OnlineMode.Server:
                        case OnlineMode.ServerThenScript:
                            {
                                if (CardEqual)
                                {
                                    // In server modes the controller is answered directly; a
                                    // mismatch is refused with uint.MaxValue as additionalData and
                                    // the default AccessDenied event.
                                    sendPositiveAccessRequestResponsePacket(secondFactor, null);
                                }
                                else
                                {
                                    sendNegativeAccessRequestResponsePacket(secondFactor, null, false, uint.MaxValue);
                                }
                                break;
                            }
                        
                        default:
                        {
                            // Every other mode goes to the operator. Requests still queued for the
                            // same reader and user are dropped, and the verdict becomes
                            // AccessAllowed or AccessDeniedWrongCard depending on the card match.
                            _accessRequestList.RemoveAll((ar_) => ar_.Reader.IntellectId == secondFactor.Reader.IntellectId && ar_.User != null && ar_.User.Id == secondFactor.User.Id);
                            
                            //OnlineMode case: operator on controller side is not expected!
                            SiteManager.CanPassResult res = CardEqual ?
                                SiteManager.CanPassResult.AccessAllowed : SiteManager.CanPassResult.AccessDeniedWrongCard;

                            // As on the other paths, `_delegateOnlyAllowed` turns a wrong second
                            // card into an immediate NoReaction refusal with no operator event.
                            if ((res != SiteManager.CanPassResult.AccessAllowed) && secondFactor.Reader.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                            {
                                sendNegativeAccessRequestResponsePacket(secondFactor, null, false,
                                    (uint)NegativeAccessRequestResult.NoReaction,
                                    (int)EventCode.AccessDenied);
                            }
                            else
                            {
                            string action = "AR_" + res.ToString();
                            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(secondFactor.Reader.IntellectType, secondFactor.Reader.IntellectId, action);
                            msg.SetParam("param1", secondFactor.User.Id);
                            // The event reports the facility code and card from the first read
                            // stored in the wait, not the values just read.
                            JaldeRen.SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, secondFactor.FacilityCode, secondFactor.Card);
                            msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(secondFactor.EventId, 0, 4));
                            _eventSender.SendEvent(msg);
                            // The new queue entry holds only the reader, user and event id; card,
                            // facility code and isAccessCode keep their default values.
                            _accessRequestList.Add(new AccessRequestStruct() { Reader = secondFactor.Reader, User = secondFactor.User, EventId = secondFactor.EventId });
                            }

                            break;
                        }
                    }                    
                }
                else
                {
                    // Access rights checkings
                    User USERInfo;
                    SiteManager.SecondAuthFactor f;
                    
                    // This path passes false where parseEvent0x5A passes true; the other arguments
                    // are built the same way.
                    SiteManager.CanPassResult res = SM.CanPass(FacilityCode, card, 
                        rd, 
                        rd.Parameters.GetParam("region_out"), false, 
                        out USERInfo, out f);

                    //diasble second factor continue procedure for rfid in accessAllowed or DirectProhibited cases
                    bool suspBehav = false;
                    // As in parseEvent0x5A, suspicion is checked only for a matched user. In the
                    // two ThenScript modes the second-factor requirement is cleared, so no wait is
                    // started.
                    if (USERInfo != null)
                    {
                        suspBehav = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(USERInfo.Id, rd);
                        if (((OnlineMode)rd.Parameters.GetParamAsInt32("_onlineComEnable") == OnlineMode.ServerThenScript) ||
                            ((OnlineMode)rd.Parameters.GetParamAsInt32("_onlineComEnable") == OnlineMode.OperatorThenScript))
                        {
                            Program.Log.Info("Waiting second authentication factor is skipped because decission is delegated to the script in controller.");
                            f = SiteManager.SecondAuthFactor.NotUsed;
                        }
                    }

// A second factor is awaited only when access is allowed, a factor is required and the user is not
// suspicious. For example, AccessAllowed with RequirePIN starts a wait; the same verdict with
// suspicious behaviour falls through to the normal dispatch instead.
bool secondPinSearch = (res == SiteManager.CanPassResult.AccessAllowed) && 
    (f != SiteManager.SecondAuthFactor.NotUsed) && !suspBehav;

if(secondPinSearch)
{
                            BaseReader pinReader = rd;

                            // A `_pinOnOtherReader` value of 0 means the same reader: a read at
                            // address 3 with the parameter at 0 targets 3, and with the parameter
                            // at 7 it targets 7.
                            byte onOtherReaderHandler = rd.Parameters.GetParamAsByte("_pinOnOtherReader");
                            if (onOtherReaderHandler == 0)
                            {
                                onOtherReaderHandler = readerAddress;
                            }

                            // For a PIN, PinReaderNumber is the reading reader's address; for a
                            // second card it is the target reader, which is what the second-card
                            // branch matches against. CardBytes reverses the host-order buffer
                            // back into wire byte order.
                            AccessRequestStruct askForSecondFactor = new AccessRequestStruct()
                            {
                                EventId = EventId,
                                Reader = rd,
                                PinReaderNumber = f == SiteManager.SecondAuthFactor.RequirePIN ? readerAddress : onOtherReaderHandler,
                                OtherReaderNumber = onOtherReaderHandler,
                                User = USERInfo,
                                Card = card,
                                CardBytes = bufcard.Reverse().ToArray(),
                                FacilityCode = FacilityCode,
                                SuspeciousBehavior = suspBehav,
                                SecondAuthenticationFactor = f
                            };
                            // Earlier waits for the same reader number are dropped before the new
                            // one is added, so each reader has at most one pending wait.
                            _secondFactorWaitingList.RemoveAll((pw_) => pw_.Reader.Number.Value == pinReader.Number.Value);
                            _secondFactorWaitingList.Add(askForSecondFactor);
                            // The PIN or card prompt goes to the target reader and no reply is
                            // read. The method returns with no access answer; the answer is sent
                            // when the second factor completes. Other factor values queue the wait
                            // but send no prompt.
                            switch (f)
                            {
                                case SiteManager.SecondAuthFactor.RequirePIN:
                                    {
                                        var askForPinv3 = new AskForPinPacket(1, EventId, 20, onOtherReaderHandler);
                                        CommandExecuter.WritePacket(_comChannel, askForPinv3, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                                        break;
                                    }
                                case SiteManager.SecondAuthFactor.RequireCard:
                                    {
                                        var askForCard = new AskForCardPacket(1, EventId, 20, onOtherReaderHandler);
                                        CommandExecuter.WritePacket(_comChannel, askForCard, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                                        break;
                                    }
                            }
                            return;
}
                        {
                            // The same dispatch as in parseEvent0x5A, except that a positive
                            // answer uses ServerGrantedAccess and the log tag is [3].
                            bool sendOpenCommandNow = false;
                            switch ((OnlineMode)rd.Parameters.GetParamAsInt32("_onlineComEnable"))
                            {
                                case OnlineMode.NotUsed:
                                case OnlineMode.OfflineScript:
                                    {
                                        break;
                                    }

                                case OnlineMode.Server:
                                case OnlineMode.ServerThenScript:
                                    {
                                        MelsaNiaRun.Packets.Packet answer;
                                        // The same order as before: suspicion first, then the
                                        // NoPin/WrongConfig mapping, then any other denial, and
                                        // only AccessAllowed gets a positive answer.
                                        if (suspBehav)
                                        {
                                            answer = new NegativeAccessRequestResponsePacket(1, EventId, rd, DoorWasCracked, null, false, USERInfo,
                                                (uint)NegativeAccessRequestResult.SuspiciousBehavior,
                                                (int)EventCode.AccessDenied);
                                        }
                                        else if ((res == SiteManager.CanPassResult.AccessDeniedNoPin) || (res == SiteManager.CanPassResult.AccessDeniedWrongConfig))
                                        {
                                            answer = new NegativeAccessRequestResponsePacket(1, EventId, rd, DoorWasCracked, null, false, USERInfo,
                                                (uint)NegativeAccessRequestResult.AccessDeniedNoAccessByExpired,
                                                (int)EventCode.AccessDenied);
                                        }
                                        else if (res != SiteManager.CanPassResult.AccessAllowed)
                                        {
                                            answer = new NegativeAccessRequestResponsePacket(1, EventId, rd, DoorWasCracked, null, false, USERInfo,
                                            (uint)NegativeAccessRequestResult.NoReaction,
                                            (int)EventCode.AccessDenied);
                                        }
                                        else
                                        {
                                            answer = new PositiveAccessRequestResponsePacket(1, EventId, rd, null, USERInfo,
                                                (int)PositiveAccessRequestResult.ServerGrantedAccess);
                                            sendOpenCommandNow = true;
                                        }
                                        CommandExecuter.WritePacket(_comChannel, answer, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);

                                        Program.Log.Debug(ByteUtils.ArrayToHexString(answer.Command));
                                        if (readResponse(answer) == null)
                                        {
                                            Program.Log.Warn("Failed to send access request response [3]");
                                            return;
                                        }
                                        Program.Log.Info("Access request response is executed [3]");

                                        if (sendOpenCommandNow)
                                        {
                                            DoorWasCracked = false;
                                        }

                                        break;
                                    }

                                case OnlineMode.Operator:
                                case OnlineMode.OperatorThenScript:
                                    {
                                        // Repeated requests are matched only against card requests
                                        // (isAccessCode false), so a pending access-code request
                                        // for the same card is left alone.
                                        foreach (var ar_ in _accessRequestList.FindAll((ar_) => ar_.Reader.IntellectId == rd.IntellectId && ar_.Card == card && ar_.FacilityCode == FacilityCode && !ar_.isAccessCode))
                                        {
                                            sendNegativeAccessRequestResponsePacket(
                                                    ar_, null, true,
                                                    (uint)NegativeAccessRequestResult.RepeatedRequest,
                                                    (int)EventCode.AccessDenied);
                                        }
                                        _accessRequestList.RemoveAll((ar_) => ar_.Reader.IntellectId == rd.IntellectId && ar_.Card == card && ar_.FacilityCode == FacilityCode && !ar_.isAccessCode);

                                        AccessRequestStruct ar_s = new AccessRequestStruct() { EventId = EventId, Reader = rd, User = USERInfo, Card = card, FacilityCode = FacilityCode, SuspeciousBehavior = suspBehav, isAccessCode = false };
                                        if ((res != SiteManager.CanPassResult.AccessAllowed) && rd.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                                        {
                                            sendNegativeAccessRequestResponsePacket(ar_s, null, false,
                                                (uint)NegativeAccessRequestResult.NoReaction,
                                                (int)EventCode.AccessDenied);
                                        }
                                        else
                                        {
                                            // The message starts with an empty action, which is
                                            // chosen below the same way as on the access-code
                                            // path.
                                            _accessRequestList.Add(ar_s);
                                            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(rd.IntellectType, rd.IntellectId, string.Empty);
                                            if ((res == SiteManager.CanPassResult.AccessAllowed) && (suspBehav))
                                            {
                                                // With `_delegateOnlyAllowed`, an allowed but
                                                // suspicious card is refused and taken back off the
                                                // queue, and no operator event is sent.
                                                if (rd.Parameters.GetParamAsBool("_delegateOnlyAllowed"))
                                                {
                                                    sendNegativeAccessRequestResponsePacket(ar_s, null, false,
                                                    (uint)NegativeAccessRequestResult.SuspiciousBehavior,
                                                    (int)EventCode.AccessDenied);
                                                    _accessRequestList.Remove(ar_s);
                                                    return;
                                                }
                                                else
                                                {
                                                    msg.Action = "AR_SuspiciousBehavior";
                                                }
                                            }
                                            else
                                            {
                                                msg.Action = "AR_" + res.ToString();
                                            }
                                            if (USERInfo != null)
                                            {
                                                msg.SetParam("param1", USERInfo.Id);
                                            }
                                            // Card requests put their facility code and card into
                                            // the event through the card converter, instead of the
                                            // access-code fields.
                                            JaldeRen.SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, FacilityCode, card);
                                            msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(EventId, 0, 4));
                                            _eventSender.SendEvent(msg);
                                        }

                                        break;
                                    }
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Decides whether a card read is a zone arm/disarm request. It returns true when the read
        /// was consumed: an answer or operator event was sent, or the read was ignored because zone
        /// data is missing. It returns false when normal access handling should go on. It first
        /// drops entries older than 3 seconds from the front of `_onlineModeRequests`, stopping at
        /// the first fresh one.
        /// </summary>
        bool isItAboutArmDisarmZone(byte[] eventId, Reader reader, ulong card, uint facilityCode)
        {
            while (_onlineModeRequests.Count != 0)
            {
                TimeSpan span = DateTime.Now - _onlineModeRequests[0].DateTime;
                if (span.TotalSeconds <= 3)
                {
                    break;
                }
                //too late -> remove previous and accept new
                _onlineModeRequests.RemoveAt(0);
            }
            
            // Readers without `_arm_zone` skip all zone logic; the age cleanup above still runs
            // for them.
            if (reader.Parameters.GetParamAsBool("_arm_zone") == false)
                return false;

            List<string> relatedZones = ZoneStorage.Instance.GetZonesRelatedToReader(reader.IntellectId);
            // No related zone, missing zone settings or an unreadable zone state all return true,
            // so the read is swallowed and no access answer is sent.
            if (relatedZones.Count == 0)
            {
                Program.Log.InfoFormat("No associated zones were found. Reader: {0}", reader.IntellectId);
                //ignore it -> NEXT!
                return true;
            }
            // If more than one zone is related to the reader, only the first one in the list is
            // used; the others are only logged.
            if (relatedZones.Count > 1)
            {
                Program.Log.WarnFormat("More than one zone related to reader! ReaderId: {0}", reader.IntellectId);
            }

            if (ZoneStorage.Instance.TryGetZoneSettings(relatedZones[0], out DRAREREX.Misc.Msg zoneSettings) == false)
            {
                Program.Log.InfoFormat("No parameters for zone were found. Zone: {0}", relatedZones[0]);
                //ignore it -> NEXT!
                return true;
            }
            int zoneNumber = zoneSettings.GetParamAsInt32("_number");
            if (ZoneStorage.Instance.TryGetZoneArmState(zoneNumber, out ZoneArmState armState) == false)
            {
                Program.Log.InfoFormat("Cannot get zone state. Zone: {0}", relatedZones[0]);
                //ignore it -> NEXT!
                return true;
            }

            Program.Log.InfoFormat("Current zone state: {0}", armState);
            bool wishMode = false; //false: disarm; true: arm;
            // The current state picks the wanted action: DISARM leads to arming (true), while ARM
            // and PART_ARM lead to disarming (false). UNKNOWN or any other state returns false so
            // the read is treated as a normal access request.
            switch (armState)
            {
                case ZoneArmState.UNKNOWN:
                    {
                        Program.Log.Info("Zone state is UNKNOWN. No answer to controller will be sent");
                        return false; //Change to true to remove all card READ-reject events !!!
                    }
                case ZoneArmState.DISARM:
                    {
                        wishMode = true;
                        break;
                    }
                case ZoneArmState.ARM:
                case ZoneArmState.PART_ARM:
                    {
                        wishMode = false;
                        break;
                    }
                default:
                    {
                        Program.Log.WarnFormat("New zone state: {0}", armState);
                        return false; //Change to true to remove all card READ-reject events !!!
                    }
            }

            OnlineMode controllerMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");

            // NO_ACCESS_AT_ALL sends the card back to normal access handling. ONLY_ACCESS_ALLOWED
            // cannot disarm, so it gets a ZR_DeniedDisarm operator event or a controller refusal,
            // depending on the mode.
            CheckUserZoneRightsResult userZoneAccess = findUserAndCheckZoneRights(facilityCode, card, reader, wishMode, out User user);
            if (userZoneAccess == CheckUserZoneRightsResult.NO_ACCESS_AT_ALL)
            {
                //just continue search - this card does not work for zone manipulation
                return false;
            }
            if ((userZoneAccess == CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED) && (wishMode == false))
            {
                if (controllerMode == OnlineMode.Operator || controllerMode == OnlineMode.OperatorThenScript)
                {
                    sendRequestToOperator(eventId, reader, card, facilityCode, user, zoneNumber, wishMode, "ZR_DeniedDisarm");
                }
                else
                {
                    sendRefusedToArmDisarmZoneToController(eventId, zoneNumber, wishMode, reader, user, false);
                }
                    
                return true;
            }
            // Arming takes two reads of the same card, facility code and reader within 3 seconds,
            // and is blocked for 10 seconds after this reader disarmed. Example: disarm at t=0 and
            // a read at t=6 returns false. A read at t=12 is recorded and returns false. A second
            // read at t=14 goes on to arm.
            if (wishMode)
            {
                //In arm case we need send event twice
                if(_readerToLastDisarm.TryGetValue(reader.IntellectId, out DateTime lastTry) == true)
                {
                    TimeSpan span = DateTime.Now - lastTry;
                    if (span.TotalSeconds < 10)
                    {
                        Program.Log.InfoFormat("After DISARM you cannot ARM zone for 10 seconds. Reader: {0}", reader.IntellectId);
                        return false; //return false to allow open door!
                    }
                }

                OnlineModeZoneRequest secondRequest = null;
                foreach (var i in _onlineModeRequests)
                {
                    if (i.Card == card && i.FacilityCode == facilityCode && i.Reader == reader)
                    {
                        secondRequest = i;
                        break;
                    }
                }

                // The first read is stored and returns false so the door still opens. On the
                // second read the entry is not removed; it stays until the 3-second cleanup at the
                // start of a later call.
                if (secondRequest == null)
                {
                    //first apperense
                    _onlineModeRequests.Add(new OnlineModeZoneRequest()
                    {
                        Card = card, FacilityCode = facilityCode, Reader = reader
                    });
                    return false; //return false to allow open door for first time
                }
                else
                {
                    //second apperense -> check rights
                    if (userZoneAccess == CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED)
                    {
                        if (controllerMode == OnlineMode.Operator || controllerMode == OnlineMode.OperatorThenScript)
                        {
                            sendRequestToOperator(eventId, reader, card, facilityCode, user, zoneNumber, wishMode, "ZR_DeniedArm");
                        }
                        else
                        {
                            sendRefusedToArmDisarmZoneToController(eventId, zoneNumber, wishMode, reader, user, false);
                        }                            
                        
                        return true;
                    }
                }
            }

            // Access is OK! Last step is waiting for message from Operator or Server
            if (controllerMode == OnlineMode.Operator || controllerMode == OnlineMode.OperatorThenScript)
            {
                string cmdToOperator = wishMode ? "ZR_AllowedArm" : "ZR_AllowedDisarm";
                sendRequestToOperator(eventId, reader, card, facilityCode, user, zoneNumber, wishMode, cmdToOperator);
            }
            else
            {
                sendArmDisarmZoneToController(wishMode, eventId, zoneNumber, reader, user);
            }
                
            return true;
        }

        /// <summary>
        /// Writes an online arm or disarm packet for the zone, waits for the reply and logs the
        /// first reply byte as the result. Every path returns true, including when no reply
        /// arrives.
        /// </summary>
        bool sendArmDisarmZoneToController(bool toArm, byte[] eventId, int zoneNumber, Reader reader, User user)
        {
            if (toArm)
            {
                Program.Log.Debug("Trying to arm zone in online mode");
                OnlineModeArmDisarmZonePacket pkt = new OnlineModeArmDisarmZonePacket(1, eventId, zoneNumber, toArm, reader, user);
                CommandExecuter.WritePacket(_comChannel, pkt, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(pkt.Command));
                MelsaNiaRun.Packets.Packet answer = readResponse(pkt);
                if (answer == null)
                {
                    Program.Log.Warn("Failed to send access request response");
                    return true;
                }
                // For arming, reply codes 0, 1 and 2 are logged as already armed, armed and
                // failed; any other value is logged as a warning.
                byte cmdN = answer.Command[0];
                switch (cmdN)
                {
                    case 0:
                        Program.Log.DebugFormat("Zone {0} is already armed", zoneNumber);
                        return true;
                    case 1:
                        Program.Log.DebugFormat("Zone {0} is armed", zoneNumber);
                        return true;
                    case 2:
                        Program.Log.DebugFormat("Failed to arm zone {0}", zoneNumber);
                        return true;
                    default:
                        Program.Log.WarnFormat("Unknown answer was received: Zone: {0} Result: {1}", zoneNumber, cmdN);
                        return true;
                }
            }
            else
            {
                Program.Log.Debug("Trying to disarm zone in online mode");
                OnlineModeArmDisarmZonePacket pkt = new OnlineModeArmDisarmZonePacket(1, eventId, zoneNumber, toArm, reader, user);
                CommandExecuter.WritePacket(_comChannel, pkt, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(pkt.Command));
                MelsaNiaRun.Packets.Packet answer = readResponse(pkt);
                if (answer == null)
                {
                    Program.Log.Warn("Failed to send access request response");
                    return true;
                }
                byte cmdN = answer.Command[0];
                switch (cmdN)
                {
                    case 0:
                        // Disarm codes 0 and 1 both record the time for this reader, which starts
                        // the 10-second block on arming in isItAboutArmDisarmZone.
                        _readerToLastDisarm[reader.IntellectId] = DateTime.Now;
                        Program.Log.DebugFormat("Zone {0} is already disarmed", zoneNumber);
                        return true;
                    case 1:
                        _readerToLastDisarm[reader.IntellectId] = DateTime.Now;
                        Program.Log.DebugFormat("Zone {0} is disarmed", zoneNumber);
                        return true;
                    default:
                        Program.Log.WarnFormat("Unknown answer was received: Zone: {0} Result: {1}", zoneNumber, cmdN);
                        return true;
                }
            }
        }
    }
}
