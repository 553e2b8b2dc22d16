/*
 * Handles card-read events from the controller, answers them, and finds child objects by type,
 * number or id. It also writes holiday, level, timezone and person changes into the controller's
 * database tables. parseEvent0x58 asks the site manager whether a card may pass. It then answers
 * the controller directly (online mode 1), forwards the decision as an event and keeps the request
 * in _accessRequestList (mode 2), or parks it in _secondFactorWaitingList and asks for a PIN or a
 * second card. Every packet goes through CommandExecuter on the shared _comChannel and shares the
 * _dataHolder._seq counter. readResponseInternal shows how a reply is picked out by that sequence
 * number. sendAccounts rebuilds the whole access database in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Net.Http;
using DRAREREX.Misc;
using DRAREREX.Module;
using DRAREREX.Language.Localization;
using log4net;
using MySql.Data.MySqlClient;
using MySql.Data.MySqlClient.Authentication;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.Version39.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Supd;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using System.Web;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Private methods

        /// <summary>
        /// Sends a positive response for a pending request. If the reaction message asks for a
        /// different output, the reader's kdReaders row is switched to that output first and
        /// switched back afterwards. For example, with "_output" 2 and a react "output" of 5, the
        /// row is set to 5, the packet is sent, and the row is set back to 2.
        /// </summary>
        private void sendPositiveAccessRequestResponsePacket(AccessRequestStruct pinWaiting, Msg react)
        {
            // This is the configured output, kept so that it can be restored after the packet is
            // sent.
            int originalOutput = pinWaiting.Reader.Parameters.GetParamAsInt32("_output");
            bool outputWasChanged = false;

            // A null reaction, or a missing or empty "output" parameter, leaves the output
            // untouched and skips the pause.
            if (react != null && !string.IsNullOrEmpty(react.GetParam("output"))) {
                int output = react.GetParamAsInt32("output");
                if (originalOutput != output) {
                    updateOutput(pinWaiting.Reader, output);
                    outputWasChanged = true;
                    // The pause happens only when the row was actually changed, and it comes
                    // between the table update and the packet write.
                    Thread.Sleep(350);
                }
            }

            var accessRequestResponsePacket = new PositiveAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, react);
            // The shared sequence counter is passed by reference, so this packet and the reply
            // read next are tied to the counter's current state.
            CommandExecuter.WritePacket(_comChannel, accessRequestResponsePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);

            // A null result means no reply arrived. DoorWasCracked is cleared only after a
            // confirmed positive response.
            if (readResponse(accessRequestResponsePacket) == null) {
                Program.Log.Warn("Failed to send positive access request response");
            } else {
                Program.Log.Info("Positive access request response is executed");
                DoorWasCracked = false;
            }

            // The restore runs whether or not the reply was read, so the row does not stay on the
            // temporary output.
            if (outputWasChanged) {
                updateOutput(pinWaiting.Reader, originalOutput);
            }
        }

        /// <summary>
        /// Writes the output number into every kdReaders row whose numRdr equals the reader's
        /// "_number" parameter. Both values are bound as parameters, not concatenated into the SQL.
        /// </summary>
        private void updateOutput(Reader reader, int output) {
            using (MySqlCommand command2 = _dbConnection.CreateCommand()) {
                command2.CommandText = @"UPDATE kdReaders SET
							numer_wyjscia_rygiel = @output
							WHERE numRdr = @number";
                command2.Parameters.AddWithValue("@output", output);
                command2.Parameters.AddWithValue("@number", reader.Parameters.GetParam("_number"));

                command2.ExecuteNonQueryAndLog();
            }
        }

        /// <summary>
        /// Splits dane1 into four bytes and passes them in reversed index order: element 3 becomes
        /// b23 and element 0 becomes b26. The other negative-response paths in this file split
        /// their reaction codes the same way.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, int dane1, Msg react, bool requestRepeated)
        {
            var dane1bytes = ByteUtils.ConvertInt32ToByteArray(dane1);
            sendNegativeAccessRequestResponsePacket(pinWaiting,
                dane1bytes[3], dane1bytes[2], dane1bytes[1], dane1bytes[0],
                react, requestRepeated);
        }

        /// <summary>
        /// Builds the negative response with the current DoorWasCracked value and the repeat flag.
        /// A missing reply is only logged; nothing is retried and DoorWasCracked is not changed.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte b23, byte b24, byte b25, byte b26, Msg react, bool requestRepeated)
        {
            var accessRequestResponsePacket = new NegativeAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, b23, b24, b25, b26, DoorWasCracked, react, requestRepeated);
            CommandExecuter.WritePacket(_comChannel, accessRequestResponsePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);

            if (readResponse(accessRequestResponsePacket) == null) {
                Program.Log.Warn("Failed to send negative access request response");
                return;
            } else {
                Program.Log.Info("Negative access request response is executed");
            }
        }

        /// <summary>
        /// Reads the card-read event: Command bytes 1–4 are the event id, byte 5 is the reader
        /// address, bytes 7–14 are the card and bytes 15–18 are the facility code. The command must
        /// therefore be at least 19 bytes long. An event id of all 0xFF marks a second card that
        /// answers a pending request.
        /// </summary>
        private void parseEvent0x58(Packet ne)
        {
            // Without a site manager for this controller, the event is dropped before any session
            // cleanup or reply.
            var _currentSiteManager = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (_currentSiteManager == null) {
                return;
            }

            // The event id is copied in wire order. It is used unchanged as the id in every
            // response and waiting-list entry for this read.
            var dane1 = new byte[] { ne.Command[1], ne.Command[2], ne.Command[3], ne.Command[4] };
            var readerAddress = ne.Command[5];

            //check for unresolved request
            var _unresoletRequest = _secondFactorWaitingList.Find(pw1 => pw1.Reader.Number.HasValue && pw1.Reader.Number.Value == readerAddress);
            // Only one pending second-factor request is kept per reader. A new first-card read on the
            // same reader cancels the old session on the controller before anything else happens.
            if (_unresoletRequest != null && !(ne.Command[1] == 0xFF && ne.Command[2] == 0xFF && ne.Command[3] == 0xFF && ne.Command[4] == 0xFF)) {
                // The remove-session packet is written without reading a reply, and the old entry
                // is dropped from the list right after.
                var removePacket = new RemoveSessionPacket(1, _unresoletRequest.EventId);
                CommandExecuter.WritePacket(_comChannel, removePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                _secondFactorWaitingList.Remove(_unresoletRequest);
                Program.Log.InfoFormat("Previous waiting request was removed. ReaderAddress: {0}", readerAddress);
            }

            // Addresses resolve to physical readers first and then to virtual readers. A result
            // that is not a Reader becomes null here, and the event is then ignored with no
            // response.
            Reader _reader = findReaderByAddress(readerAddress) as Reader;
            if (_reader == null) {
                return;
            }

            // The eight card bytes are reversed before BitConverter.ToUInt64, which reads wire
            // bytes 00 00 00 00 00 00 01 2C as card 300 on a little-endian host. The reversed
            // buffer is kept and later reversed back for CardBytes.
            var cardBuffer = new byte[8];
            Array.Copy(ne.Command, 7, cardBuffer, 0, cardBuffer.Length);
            Array.Reverse(cardBuffer);
            ulong card = BitConverter.ToUInt64(cardBuffer, 0);

            // The facility code is read the same way from bytes 15–18: wire bytes 00 00 00 0A give
            // facility code 10.
            var buffer = new byte[4];
            Array.Copy(ne.Command, 15, buffer, 0, buffer.Length);
            Array.Reverse(buffer);
            UInt32 facilityCode = BitConverter.ToUInt32(buffer, 0);

            //Check accessAllowedForAllCards
            if (_reader.Parameters.GetParamAsBool("_accessAllowedForAllCards") == true) {
                var accessAllowedPacket = new PositiveAccessRequestResponsePacket(1, dane1, _reader, null);
                CommandExecuter.WritePacket(_comChannel, accessAllowedPacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(accessAllowedPacket.Command));

                if (readResponse(accessAllowedPacket) == null) {
                    Program.Log.Warn("Failed to send access request response [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                } else {
                    Program.Log.Info("Access request response is executed [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                    DoorWasCracked = false;
                }

                return;
            }

            // This branch handles the second card of a two-card request: it compares the card to
            // the one stored with the first read and then answers or forwards the result.
            if (ne.Command[1] == 0xFF && ne.Command[2] == 0xFF && ne.Command[3] == 0xFF && ne.Command[4] == 0xFF) {
                Program.Log.InfoFormat("Second card authentication factor applied on ReaderAddress: {0}", readerAddress);
                //Find second factor in waiting list
                var secondAuthenticationRequest = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerAddress);
                if (secondAuthenticationRequest == null) {
                    Program.Log.InfoFormat("Unexpected card was read. Unknown reader. ReaderNumber: {0}", readerAddress);
                    return;
                }
                //remove second factor from waiting list
                _secondFactorWaitingList.Remove(secondAuthenticationRequest);

                // Both the card number and the facility code must equal the values stored from the
                // first read.
                var secondFactorCardIsMatched = (secondAuthenticationRequest.Card == card && secondAuthenticationRequest.FacilityCode == facilityCode);
                Program.Log.InfoFormat("Is second card matched? {0} UserId: {1}", secondFactorCardIsMatched, secondAuthenticationRequest.User.Id);

                // The online mode is taken from the first-factor reader's parameters, not from the
                // reader the second card arrived on.
                var onlineMode = secondAuthenticationRequest.Reader.Parameters.GetParamAsInt32("_onlineComEnable");

                if (onlineMode == 1) {
                    if (!secondFactorCardIsMatched) {
                        // A mismatched second card is refused with all four reaction bytes set to
                        // 0xFF.
                        sendNegativeAccessRequestResponsePacket(secondAuthenticationRequest, 0xFF, 0xFF, 0xFF, 0xFF, null, false);
                    } else {
                        sendPositiveAccessRequestResponsePacket(secondAuthenticationRequest, null);
                    }
                } else {
                    // Earlier forwarded requests for the same reader and user are dropped, so only
                    // this one stays in _accessRequestList.
                    _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == secondAuthenticationRequest.Reader.IntellectId && ar_.User != null && ar_.User.Id == secondAuthenticationRequest.User.Id);
                    // The second card's only outcomes are allowed or no access level; the CanPass
                    // result of the first read is not reused here.
                    var canPassResult2 = secondFactorCardIsMatched ? SiteManager.CanPassResult.AccessAllowed : SiteManager.CanPassResult.AccessDeniedNoAccessLevel;
                    // With _delegateOnlyAllowed set, a refusal is answered locally and never
                    // reaches the server.
                    if (canPassResult2 != SiteManager.CanPassResult.AccessAllowed && secondAuthenticationRequest.Reader.Parameters.GetParamAsBool("_delegateOnlyAllowed")) {
                        sendNegativeAccessRequestResponsePacket(secondAuthenticationRequest, 0xFF, 0xFF, 0xFF, 0xFF, null, false);
                        return;
                    }
                    // The action is "AR_" plus the enum name, for example "AR_AccessAllowed".
                    var aeMsg2 = new Msg(secondAuthenticationRequest.Reader.IntellectType, secondAuthenticationRequest.Reader.IntellectId,
                        "AR_" + canPassResult2);

                    aeMsg2.SetParam("param1", secondAuthenticationRequest.User.Id);
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(aeMsg2, secondAuthenticationRequest.FacilityCode, secondAuthenticationRequest.Card);
                    // The four event-id bytes are sent as one unsigned integer, so a later reply
                    // can be tied back to this request.
                    aeMsg2.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(secondAuthenticationRequest.EventId, 0, 4));
                    _eventSender.SendEvent(aeMsg2);
                    // The request is recorded under the first-factor reader and event id; the
                    // mode-2 path below also searches and prunes this list.
                    _accessRequestList.Add(new AccessRequestStruct() { Reader = secondAuthenticationRequest.Reader, User = secondAuthenticationRequest.User, EventId = secondAuthenticationRequest.EventId });
                }

                return;
            }

            User existingUser = null;
            var suspeciousBehavior = false;
            // CanPass returns the decision and also fills in the matched user and the second
            // factor that user needs.
            var canPassResult = _currentSiteManager.CanPass(facilityCode, card, _reader, _reader.Parameters.GetParam("region_out"), false, out existingUser, out var secondAuthFactor);
            if (existingUser != null) {
                // The suspicious-behaviour check runs only when a user was matched; otherwise the
                // flag stays false.
                suspeciousBehavior = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(existingUser.Id, _reader);
            }

            // A second factor is requested only for an allowed card without suspicious behaviour.
            // A suspicious user goes straight to the normal response path below.
            if (canPassResult == SiteManager.CanPassResult.AccessAllowed && secondAuthFactor != SiteManager.SecondAuthFactor.None && !suspeciousBehavior) {
                //Save request to waiting list
                var pinReader = _reader;
                // A value of 0 means the prompt appears on the same reader. For example, reader 3
                // with _pinOnOtherReader 5 shows the prompt on reader 5, and the second factor
                // must then arrive on reader 5.
                var pinerReaderAddress = (byte)pinReader.Parameters.GetParamAsByte("_pinOnOtherReader");
                if (pinerReaderAddress == 0) {
                    pinerReaderAddress = readerAddress;
                }

                // cardBuffer was reversed in place above, so reversing it again stores CardBytes
                // in wire order.
                var _accessRequestStruct = new AccessRequestStruct() {
                    EventId = dane1,
                    Reader = _reader,
                    PinReaderNumber = pinerReaderAddress,
                    User = existingUser,
                    Card = card,
                    CardBytes = cardBuffer.Reverse().ToArray(),
                    FacilityCode = facilityCode,
                    SuspeciousBehavior = suspeciousBehavior,
                    SecondAuthenticationFactor = secondAuthFactor
                };

                //RemoveAllPrevSecondFactorRequests
                _secondFactorWaitingList.RemoveAll(pw_ => pw_.Reader.Number.Value == pinReader.Number.Value);

                // After the RemoveAll above, this is the only waiting entry for this first-factor
                // reader.
                _secondFactorWaitingList.Add(_accessRequestStruct);

                // Factor values other than PIN or card send no prompt, but the entry still waits
                // in the list.
                switch (secondAuthFactor) {
                    case SiteManager.SecondAuthFactor.RequirePIN:
                        //request second authentication factor (PIN)
                        var askPinPacket = new AskForPinPacket(1, dane1, 20, pinerReaderAddress);
                        // The prompt is written without reading a reply; the answer comes later as
                        // another 0x58 event.
                        CommandExecuter.WritePacket(_comChannel, askPinPacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        break;
                    case SiteManager.SecondAuthFactor.RequireCard:
                        var askCardPacket = new AskForCardPacket(1, dane1, 20, pinerReaderAddress);
                        CommandExecuter.WritePacket(_comChannel, askCardPacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        break;
                }

                return;
            }

            //first authentication factor executed. normal behaviour, send msg to server
            Packet accessRequestResponsePacket = null;
            // This tracks whether the answer was positive, so DoorWasCracked is cleared only after
            // an allowed response is confirmed.
            var accessWasAllowed = false;

            // Only modes 1 and 2 act here. Any other value sends no response and raises no event.
            var onlineMode2 = _reader.Parameters.GetParamAsInt32("_onlineComEnable");
            switch (onlineMode2) {
                case 1:
                    //also send response to reader (local mode for this reader) 
                    if (suspeciousBehavior) {
                        // Suspicious behaviour takes precedence over the CanPass result and is
                        // answered with reaction code 1.
                        var reactBytes = ByteUtils.ConvertInt32ToByteArray(1);
                        accessRequestResponsePacket = new NegativeAccessRequestResponsePacket(1, dane1, _reader, reactBytes[3], reactBytes[2], reactBytes[1], reactBytes[0], DoorWasCracked, null, false);
                    } else if (canPassResult == SiteManager.CanPassResult.AccessDeniedNoPin || canPassResult == SiteManager.CanPassResult.AccessDeniedWrongConfig) {
                        //The controller must not know about auth factor (except suspecious behavior) and should return 0x03 in this case (for old readers). Please, don't remove fake subbytes assignment
                        var reactBytes = ByteUtils.ConvertInt32ToByteArray(3);
                        accessRequestResponsePacket = new NegativeAccessRequestResponsePacket(1, dane1, _reader, reactBytes[3], reactBytes[2], reactBytes[1], reactBytes[0], DoorWasCracked, null, false);
                    } else if (canPassResult != SiteManager.CanPassResult.AccessAllowed) {
                        // Any other refusal is answered with all four reaction bytes zero.
                        accessRequestResponsePacket = new NegativeAccessRequestResponsePacket(1, dane1, _reader, 0, 0, 0, 0, DoorWasCracked, null, false);
                    } else {
                        accessRequestResponsePacket = new PositiveAccessRequestResponsePacket(1, dane1, _reader, null);
                        accessWasAllowed = true;
                    }

                    CommandExecuter.WritePacket(_comChannel, accessRequestResponsePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                    Program.Log.Debug(ByteUtils.ArrayToHexString(accessRequestResponsePacket.Command));

                    if (readResponse(accessRequestResponsePacket) == null) {
                        Program.Log.Warn("Failed to send access request response");
                        // When the reply is not read, the method returns here and DoorWasCracked
                        // keeps its value even for an allowed card.
                        return;
                    } else {
                        Program.Log.Info("Access request response is executed");
                    }

                    if (accessWasAllowed) {
                        DoorWasCracked = false;
                    }

                    break;

                case 2:
                    //remove prev requests
                    foreach (var prevRequest in _accessRequestList.FindAll(ar_ => ar_.Reader.IntellectId == _reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode)) {
                        // Each earlier request for the same reader, card and facility code is
                        // answered negatively with code 0x02 and marked as repeated, and then
                        // removed just below.
                        sendNegativeAccessRequestResponsePacket(prevRequest, 0x02, null, true);
                    }

                    _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == _reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode);

                    var _accessRequestStructure = new AccessRequestStruct() {
                        EventId = dane1, Reader = _reader, User = existingUser,
                        Card = card, FacilityCode = facilityCode, SuspeciousBehavior = suspeciousBehavior
                    };

                    // With _delegateOnlyAllowed set, refusals are answered locally with zero bytes
                    // and are neither stored nor forwarded.
                    if (canPassResult != SiteManager.CanPassResult.AccessAllowed && _reader.Parameters.GetParamAsBool("_delegateOnlyAllowed")) {
                        sendNegativeAccessRequestResponsePacket(_accessRequestStructure, 0, 0, 0, 0, null, false);
                        break;
                    }

                    // The request is stored before the event is sent, so it is already in the list
                    // when the server decides.
                    _accessRequestList.Add(_accessRequestStructure);

                    var aeMsg = new Msg(_reader.IntellectType, _reader.IntellectId, string.Empty);

                    // An allowed but suspicious card is refused locally with code 1 and removed
                    // when _delegateOnlyAllowed is set. Otherwise it is forwarded as
                    // "AR_SuspiciousBehavior". A refused suspicious card keeps its CanPass action
                    // name.
                    if (canPassResult == SiteManager.CanPassResult.AccessAllowed && suspeciousBehavior) {
                        if (_reader.Parameters.GetParamAsBool("_delegateOnlyAllowed")) {
                            var reactBytes = ByteUtils.ConvertInt32ToByteArray(1);
                            sendNegativeAccessRequestResponsePacket(_accessRequestStructure,
                                reactBytes[3], reactBytes[2], reactBytes[1], reactBytes[0], null, false);
                            _accessRequestList.Remove(_accessRequestStructure);
                            break;
                        } else {
                            aeMsg.Action = "AR_SuspiciousBehavior";
                        }
                    } else {
                        aeMsg.Action = "AR_" + canPassResult;
                    }

                    if (existingUser != null) {
                        aeMsg.SetParam("param1", existingUser.Id);
                    }

                    // The card converter writes the facility code and card number into the message
                    // parameters.
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(aeMsg, facilityCode, card);
                    aeMsg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(dane1, 0, 4));
                    _eventSender.SendEvent(aeMsg);
                    break;
            }
        }

        /// <summary>
        /// Polls the channel until a packet with the request's sequence number arrives, or until
        /// readResponseTimeout milliseconds pass, in which case it returns null. The timeout is
        /// checked only at the top of each loop, so with a 1000 ms timeout and a 300 ms read
        /// timeout the last read can start near 999 ms and end near 1300 ms. Event packets met on
        /// the way are collected in newEvents, which the caller receives even on timeout.
        /// </summary>
        private Packet readResponseInternal(Packet request, int readResponseTimeout, int readPacketTimeout, out List<Packet> newEvents)
        {
            newEvents = new List<Packet>();
            // This refers to the same list as newEvents, so packets added here reach the caller.
            var _newEvents = newEvents;

            var readStarted = DateTime.Now;

            while (true) {
                if ((DateTime.Now - readStarted).TotalMilliseconds > readResponseTimeout) {
                    Program.Log.WarnFormat("Failed to read response. Timeout. Request address: {0} Seq: {1}", request.Address, request.Seq);
                    return null;
                }

                var readPackets = CommandExecuter.ReadPackets(readPacketTimeout, _comChannel, _dataHolder.IsAllLogLevel);
                if (readPackets.Count == 0) {
                    Thread.Sleep(1);
                    continue;
                }

                Packet foundedPacket = null;
                foreach (var p in readPackets) {
                    // Packets from address 1 with command 0x58 or 0x59 are always collected as
                    // events and never returned as the reply, even when their sequence number
                    // matches. Packets with an empty command skip this test.
                    if (p.Command.Count() != 0 && p.Address == 1 && (p.Command[0] == 0x58 || p.Command[0] == 0x59)) {
                        //dont_return events. handle and continue
                        _newEvents.Add(p);
                        continue;
                    }

                    // If several packets in one batch carry the requested sequence number, the
                    // last one is returned.
                    if (p.Seq == request.Seq) {
                        foundedPacket = p;
                    }
                }

                if (foundedPacket != null) {
                    return foundedPacket;
                }

                Thread.Sleep(1);
            }
        }

        //Special methods
        private IEnumerable<BaseChild> findAllVirtualReaders()
        {
            // Collects the values of every IO16 child's VirtualReaders dictionary into one list,
            // in child order.
            var virtualReaders = new List<BaseChild>();
            foreach (IoxWinda ioxWinda in findAllIoxWindas()) {
                virtualReaders.AddRange(ioxWinda.VirtualReaders.Values);
            }

            return virtualReaders;
        }

        private IEnumerable<Msg> findAllKoneCTs()
        {
            // Returns the KONE group entries stored under this type key; see findAllKoneObjects.
            return findAllKoneObjects("MELSANIA_KONE_GROUP_CT");
        }

        private IEnumerable<Msg> findAllKoneFloors()
        {
            return findAllKoneObjects("MELSANIA_KONE_GROUP_FLOOR");
        }

        /// <summary>
        /// Each missing step returns an empty list: no "_kone_group" on the controller, no stored
        /// settings for that group, or no entry for the type. Otherwise it returns the stored list
        /// under that type key.
        /// </summary>
        private IEnumerable<Msg> findAllKoneObjects(string objectType)
        {
            var groupName = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(groupName)) {
                return new List<Msg>();
            }

            var dKoneGroups = Storage.Inst.GetKoneGroupSettings(groupName);
            if (dKoneGroups == null) {
                return new List<Msg>();
            }

            if (dKoneGroups.ContainsKey(objectType) == false) {
                return new List<Msg>();
            }

            return dKoneGroups[objectType];
        }

        private IEnumerable<BaseChild> findAllReaders()
        {
            // Readers are the children of type MELSANIA_READER that have a number.
            return findAllObjects("MELSANIA_READER");
        }

        private IEnumerable<BaseChild> findReadersWithBadConfig()
        {
            // Lists the readers that have no number; these are left out of findAllReaders.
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
        /// Only children with a number are returned. Children without one are returned by
        /// findObjectsWithBadConfig, so the two methods split each type between them. The filter is
        /// lazy and reflects _children at the time of enumeration.
        /// </summary>
        private IEnumerable<BaseChild> findAllObjects(string objectType)
        {
            return _children.Where(delegate(BaseChild child) { return child.IntellectType == objectType && child.Number.HasValue; });
        }

        private IEnumerable<BaseChild> findObjectsWithBadConfig(string objectType)
        {
            // Matches the same type as findAllObjects but keeps only children whose Number is
            // null.
            return _children.Where(delegate(BaseChild child) { return child.IntellectType == objectType && !child.Number.HasValue; });
        }

        /// <summary>
        /// Finds a child by type and id. A failed search returns null, which the cast turns into
        /// null for T.
        /// </summary>
        private T findChild<T>(string intellectId) where T : BaseChild
        {
            return (T)_children.Find(delegate(BaseChild ch) { return (ch is T && ch.IntellectId == intellectId); });
        }

        /// <summary>
        /// Matches on the type name string and the id, not on the CLR type as findChild&lt;T&gt;
        /// does.
        /// </summary>
        private BaseChild findChild(string intelType, string intelId)
        {
            return _children.Find(delegate(BaseChild ch) { return ch.IntellectType == intelType && ch.IntellectId == intelId; });
        }

        private Input findInputByAddress(int address)
        {
            return this.findObjectByAddress<Input>(address);
        }

        /// <summary>
        /// Physical readers are searched first, so a physical reader wins over a virtual reader
        /// with the same address.
        /// </summary>
        private BaseReader findReaderByAddress(int address)
        {
            BaseReader reader = this.findObjectByAddress<Reader>(address);
            if (reader != null) {
                return reader;
            }

            return findVirtualReaderByAddress(address);
        }

        /// <summary>
        /// Returns the first match, in IO16 child order and then in dictionary order; virtual
        /// readers without a number are skipped.
        /// </summary>
        private VirtualReader findVirtualReaderByAddress(int address)
        {
            foreach (IoxWinda ioxWinda in findAllIoxWindas()) {
                foreach (var virtualReader in ioxWinda.VirtualReaders.Values) {
                    if (virtualReader.Number != null && virtualReader.Number.Value == address) {
                        return virtualReader;
                    }
                }
            }

            return null;
        }

        private T findObjectByAddress<T>(int address) where T : BaseChild
        {
            return _children.Find(delegate(BaseChild ch) {
                // Children without a number never match, because Number is checked for null before
                // the lifted comparison.
                return ch is T && ch.Number != null && ch.Number == address;
            }) as T;
        }

        /// <summary>
        /// Searches only virtual readers, by id, in the same order as findVirtualReaderByAddress.
        /// </summary>
        private VirtualReader findVirtualReader(string intellectId)
        {
            foreach (IoxWinda ioxWinda in findAllIoxWindas()) {
                foreach (VirtualReader virtualReader in ioxWinda.VirtualReaders.Values) {
                    if (virtualReader.IntellectId == intellectId) {
                        return virtualReader;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns IPv4, non-loopback unicast addresses of network interfaces that are up and have
        /// at least one gateway. An interface without a gateway contributes nothing, even when it
        /// is up.
        /// </summary>
        public static List<IPAddress> GetAllUsefullIpAdresses()
        {
            var adresses = new List<IPAddress>();
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces()) {
                if (networkInterface.OperationalStatus != OperationalStatus.Up) {
                    continue;
                }

                IPInterfaceProperties ipProperties = networkInterface.GetIPProperties();
                if (ipProperties.GatewayAddresses.Count == 0) {
                    continue;
                }

                foreach (UnicastIPAddressInformation unicastAddress in ipProperties.UnicastAddresses) {
                    if (unicastAddress.Address.AddressFamily != AddressFamily.InterNetwork || IPAddress.IsLoopback(unicastAddress.Address)) {
                        continue;
                    }

                    adresses.Add(unicastAddress.Address);
                }
            }
            return adresses;
        }

        /// <summary>
        /// A failed holiday update is logged and reported through the data holder; it is not
        /// rethrown.
        /// </summary>
        private void onHolidaysDynamic(List<DateTime> newHolidays)
        {
            try {
                dbUpdateHolidays(newHolidays);
            } catch (Exception ex) {
                Program.Log.ErrorFormat("Failed to update access holidays. Exception: {0}", ex.ToString());
                _dataHolder.SendErrorMessage(Properties.Resources.UpdateHolidayError);
            }
        }

        /// <summary>
        /// A null old object means insert, a null new object means delete by the old number, and
        /// both present means update. The error text uses whichever object is not null.
        /// </summary>
        private void onLevelDynamic(Level oldObj, Level newObj)
        {
            try {
                if (oldObj == null) {
                    dbInsertLevel(newObj);

                } else if (newObj == null) {
                    dbDeleteLevel(oldObj.Number);

                } else {
                    dbUpdateLevel(newObj);
                }
            } catch (Exception ex) {
                Level obj = newObj ?? oldObj;
                Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", obj.Number, ex.ToString());
                _dataHolder.SendErrorMessage(Properties.Resources.UpdateLevelError);
            }
        }

        /// <summary>
        /// Uses the same insert, delete and update rule as onLevelDynamic. updateReaders runs
        /// inside the same try, so its failures are reported as a timezone error.
        /// </summary>
        private void onTimeZoneDynamic(Timezone objOld, Timezone objNew)
        {
            try {
                if (objOld == null) {
                    dbInsertTimezone(objNew);

                } else if (objNew == null) {
                    dbDeleteTimezone(objOld.Number);

                } else {
                    dbUpdateTimezone(objNew);
                }

                //send event 2001 only if time zone blokada / odblokada time zones values are changed
                updateReaders(objOld, objNew);
                
            } catch (Exception ex) {
                Timezone obj = objNew ?? objOld;
                Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", obj.Number, ex.ToString());
                _dataHolder.SendErrorMessage(string.Format("{0} ({1})", Properties.Resources.UpdateTimezoneError, obj.ToNiceString()));
            }
        }

        /// <summary>
        /// When a timezone is deleted, each reader that references its number as block or unblock
        /// timezone gets an update message clearing that parameter; one reader can get both
        /// messages. Otherwise, covering both insert and update, the first reader that references
        /// the new number sets extOpt in kdUpdateConf and the loop stops, so the field is written
        /// at most once.
        /// </summary>
        private void updateReaders(Timezone objOld, Timezone objNew)
        {
            if (objNew == null) {
                //clean TZ blockada from readers
                foreach (var reader in findAllReaders()) {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number) { 
                        var rmsg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(
                            reader.IntellectType, reader.IntellectId,
                            new Dictionary<string, object>() {
                                { "_blockTimezoneId", string.Empty }
                            });
                        _eventSender.SendEvent(rmsg);
                    }
                    if (reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number) {
                        var rmsg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(
                            reader.IntellectType, reader.IntellectId,
                            new Dictionary<string, object>() {
                                { "_unBlockTimezoneId", string.Empty }
                            });
                        _eventSender.SendEvent(rmsg);
                    }
                }
            } else {
                //if time zone blokada / odblokada time zones values are changed -> update reader
                foreach (var reader in findAllReaders()) {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number || reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number) { 
                        // The return after this write means later readers are not checked.
                        DbUtils.UpdateField(_dbConnection, "kdUpdateConf", 
                            "extOpt", 2001);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// With no new user, the person is deleted and optionally announced. Otherwise the
        /// connection is reset and, unless _fake_dynamic is set without forceWrite, the person is
        /// rewritten. With _fake_dynamic set and forceWrite false, nothing is written and no
        /// message is sent. The run time is logged in every case, as a warning above 3000 ms.
        /// </summary>
        private void onUserDynamic(User objOld, User objNew, bool forceWrite, bool generatePersonUpdateEvent)
        {
            User obj = objNew ?? objOld;
            var _started = DateTime.Now;
            try {
                if (objNew == null) {
                    this.dbDeletePerson(objOld);

                    if (generatePersonUpdateEvent) {
                        _dataHolder.SendInfoMessage(string.Format(Properties.Resources.PersonRemove, objOld.Name, objOld.Id));
                    }

                } else {
                    delayDissconnection(0, true); //force reconnect to avoid delays during connection

                    if (forceWrite || !_dataHolder.SystemSettings.Value.GetParamAsBool("_fake_dynamic")) {
                        // Existing rows are deleted first, so the insert replaces the person
                        // instead of adding a second copy.
                        this.dbDeletePerson(objNew); //Delete prev entries
                        var _result = this.dbInsertPerson(objNew);

                        if (_result && generatePersonUpdateEvent) {
                            //user updated
                            _dataHolder.SendInfoMessage(string.Format(objOld == null ? Properties.Resources.PersonCreate : Properties.Resources.PersonUpdate, obj.Name, obj.Id));
                        }
                        // A failed insert is reported whether or not generatePersonUpdateEvent is
                        // set.
                        if (!_result) {
                            _dataHolder.SendErrorMessage(string.Format("{0}: {1}", Properties.Resources.FailUpdatePerson, obj.ToNiceString()));
                        }
                    }
                }
            } catch (Exception _ex) {
                Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", obj.ToNiceString(), _ex.ToString());

                // Exceptions reach the user only when the global option asks for it; otherwise
                // they are only logged.
                if (GlobalOptions.SendCmdFailForUserUpdate) {
                    _dataHolder.SendErrorMessage(string.Format("{0}: {1}", Properties.Resources.FailUpdatePerson, obj.ToNiceString()));
                }
            }

            // The duration includes failed attempts, because it is measured after the try block.
            var totalTime = (DateTime.Now - _started).TotalMilliseconds;
            if (totalTime > 3000) {
                Program.Log.WarnFormat("onUserDynamic took {0}ms (user ID: {1}) - it's very long!!", totalTime, obj.Id);
            } else {
                Program.Log.DebugFormat("onUserDynamic took {0}ms (user ID: {1})", totalTime, obj.Id);
            }
        }

        /// <summary>
        /// Duplicate cards stop the run before anything is changed. The order is: holidays, clear
        /// timezones and levels, add the always and never entries, insert timezones, insert levels,
        /// delete persons, then rewrite persons. The result is updatePersons' result. An exception
        /// returns false and can leave the tables partly rebuilt.
        /// </summary>
        private bool sendAccounts() // used in 2 places: when we become master synchronizer and when someone sends update silent event that all persons should be updated.
        {
            delayDissconnection(0, true); //force reconnect to avoid delays during connection

            if (!checkDuplicateCards()) return false;

            var _started = DateTime.Now;

            try {
                this.dbUpdateHolidays(SprParser.Get().IntellectHolidays); //Holidays are not user specific
                this.dbDeleteAllTimezones();
                this.dbDeleteAllLevels();

                this.dbInsertAlwaysNeverTimezonesAndLevels(); //Always / never timezones and levels

                // Each logged time is counted from the start of the method, so the figures add up
                // rather than measure single steps.
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - _started).TotalSeconds);
                this.insertAllTimezones();
                Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (DateTime.Now - _started).TotalSeconds);
                this.insertAllLevels();
                Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - _started).TotalSeconds);
                this.dbDeleteAllPersons(); //Remove all persons in case onDynamic was already set
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - _started).TotalSeconds);
                // Persons are written last, after every timezone and level has been inserted.
                return this.updatePersons();

            } catch (Exception ex) {
                Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", ex.ToString());
                return false;

            } finally {
                // This runs on success, on a false result and after an exception, so every run
                // logs its total time.
                Program.Log.InfoFormat("full sendAccounts took: {0} seconds", (DateTime.Now - _started).TotalSeconds);
            }
        }

        #endregion
    }
}
