/*
 * Handles controller access-request events (packets whose first byte is 0x58), waits for replies
 * to sent packets, looks up child objects, and keeps the access database in step with holiday,
 * level, timezone and person changes. For an access event, parseEvent0x58 decodes the packet and
 * asks the SiteManager whether the card may pass. It then does one of three things: it requests a
 * second factor, answers the controller directly, or forwards the result through _eventSender and
 * remembers the request. It shares _secondFactorWaitingList, _accessRequestList and the sequence
 * counter _dataHolder._seq with the rest of the controller. readResponseInternal sets aside event
 * packets while it waits for the reply that matches a request's sequence number. sendAccounts
 * rebuilds the database in a fixed order: holidays, then timezones and levels, then persons.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.CommandUtils.Request;
using MelsaNia.MelsaNiaRun.CommandUtils.Response;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.HolidaysBuilder;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version35.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version35.Packets.Egoves;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Utils;
using MelsaNia.MelsaNiaRun.Utils.InpXDefId;
using MelsaNia.MelsaNiaRun.Utils.Msx;
using MelsaNia.MelsaNiaRun.Utils.Msx.Molph;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region parse events

        /// <summary>
        /// The event is read from fixed offsets in Command: bytes 1–4 are the event id, byte 5 is
        /// the reader address, bytes 7–14 hold the card number and bytes 15–18 the facility code,
        /// both most significant byte first. An event id of four 0xFF bytes marks a second card
        /// shown while a second-factor wait is open.
        /// </summary>
        private void parseEvent0x58(Packet ne)
        {
            // Without a site manager for this controller no decision can be made, so the event is
            // dropped and nothing is sent back.
            SiteManager sm = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (sm == null)
            {
                return;
            }

            // The event id is kept in wire order because every response and message for this event
            // echoes it back to the controller.
            byte[] eventId = new byte[] { ne.Command[1], ne.Command[2], ne.Command[3], ne.Command[4] };
            byte readerAddress = ne.Command[5];

            #region remove old waiting request on reader if exists

            // A new access read on a reader cancels any second-factor wait still open there, so the
            // controller drops the old session before this read is handled.
            var secondCardWaiting = _secondFactorWaitingList.Find(pw1 =>
                pw1.Reader.Number.HasValue && pw1.Reader.Number.Value == readerAddress);

            // A second-factor read (event id all 0xFF) must not cancel the wait, because the
            // branch further down consumes that same entry. Any other read on the reader cancels
            // it and ends the old session on the controller.
            if (secondCardWaiting != null
                && !(ne.Command[1] == 255 && ne.Command[2] == 255 && ne.Command[3] == 255 && ne.Command[4] == 255))
            {
                // The remove-session packet carries the event id of the cancelled request, not the
                // id of the current one.
                var removeSessionPacket = new RemoveSessionPacket(1, secondCardWaiting.EventId);
                CommandExecuter.WritePacket(_comChannel, removeSessionPacket, ref _dataHolder._seq, IsAllLogLevel: _dataHolder.IsAllLogLevel);
                _secondFactorWaitingList.Remove(secondCardWaiting);

                Program.Log.InfoFormat("Previous waiting request was removed. ReaderAddress: {0}", readerAddress);
            }

            #endregion

            // Processing continues only when the address lookup yields a Reader. Otherwise the
            // event is ignored without a reply.
            var reader = findReaderByAddress(readerAddress) as Reader;
            if (reader == null)
            {
                return;
            }

            // The card bytes are reversed so BitConverter reads them as a big-endian value on a
            // little-endian host. For example, wire bytes 00 00 00 00 00 00 12 34 give card 0x1234
            // = 4660.
            var cardBytes = new byte[8];
            Array.Copy(ne.Command, 7, cardBytes, 0, cardBytes.Length);
            Array.Reverse(cardBytes);
            var card = BitConverter.ToUInt64(cardBytes, 0);

            // The facility code is decoded the same way from four bytes; wire bytes 00 00 00 0A
            // give 10.
            var fcBytes = new byte[4];
            Array.Copy(ne.Command, 15, fcBytes, 0, fcBytes.Length);
            Array.Reverse(fcBytes);
            var facilityCode = BitConverter.ToUInt32(fcBytes, 0);

            // When this reader flag is set, access is granted at once without a database check,
            // and no further response is sent for the same event.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                Packet positiveResponse =
                    new PositiveAccessRequestResponsePacket(1, eventId, reader, 1);

                CommandExecuter.WritePacket(_comChannel, positiveResponse, ref _dataHolder._seq, IsAllLogLevel: _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(positiveResponse.Command));

                // readResponse returns null when no packet with the response's sequence number
                // arrived in time. That is only logged; the event is not retried.
                if (readResponse(positiveResponse) == null)
                {
                    Program.Log.Warn("Failed to send access request response [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                }
                else
                {
                    Program.Log.Info("Access request response is executed [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                }

                return;
            }

            #region check if card is from second factor authentication

            // Second-factor reads are matched on PinReaderNumber rather than on the reader's own
            // number, since the second card may be requested on another reader.
            if (ne.Command[1] == 255
                && ne.Command[2] == 255
                && ne.Command[3] == 255
                && ne.Command[4] == 255)
            {
                Program.Log.InfoFormat("Second card authentication factor applied on ReaderAddress: {0}", readerAddress);

                var secondFactor = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerAddress);

                if (secondFactor == null)
                {
                    Program.Log.InfoFormat("Unexpected card was read. Unknown reader. ReaderNumber: {0}", readerAddress);
                    return;
                }

                // The wait is removed before the cards are compared, so each wait accepts one
                // attempt; a wrong card does not leave it open.
                _secondFactorWaitingList.Remove(secondFactor);

                bool isMatch = secondFactor.Card == card
                    && secondFactor.FacilityCode == facilityCode;

                Program.Log.InfoFormat("Is second card matched? {0} UserId: {1}", isMatch, secondFactor.User.Id);

                // When online mode is 1 the controller is answered at once. In any other mode the
                // result goes out as a message and the request is recorded, so a later reply can
                // reuse the original event id.
                if (secondFactor.Reader.Parameters.GetParamAsInt32("_onlineComEnable") == 1)
                {
                    if (isMatch)
                    {
                        sendPositiveAccessRequestResponsePacket(secondFactor, 1);
                    }
                    else
                    {
                        sendNegativeAccessRequestResponsePacket(secondFactor, 255, 255, 255, 255);
                    }
                }
                else
                {
                    var result = isMatch ? SiteManager.CanPassResult.AccessAllowed
                        : SiteManager.CanPassResult.AccessDeniedSecondFactor;
                    var msg = new Msg(secondFactor.Reader.IntellectType, secondFactor.Reader.IntellectId, "AR_" + result);
                    msg.SetParam("param1", secondFactor.User.Id);
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, secondFactor.FacilityCode, secondFactor.Card);

                    msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(secondFactor.EventId, 0, 4));

                    _eventSender.SendEvent(msg);

                    // Removing before adding keeps at most one pending request per reader and
                    // user.
                    _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == secondFactor.Reader.IntellectId && ar_.User.Id == secondFactor.User.Id);
                    _accessRequestList.Add(new AccessRequestStruct
                    {
                        Reader = secondFactor.Reader,
                        User = secondFactor.User,
                        EventId = secondFactor.EventId
                    });
                }

                return;
            }

            #endregion

            // CanPass returns the decision together with the matched user, which may be null, and
            // the second factor that user needs on this reader.
            SiteManager.CanPassResult existsResult = sm.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), false,
                                                                out User user, out SiteManager.SecondAuthFactor secondFactorReq);

            var suspeciousBehavior = false;
            if (user != null)
            {
                suspeciousBehavior = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(user.Id, reader);
            }

            // A second factor is requested only for an allowed card without suspicious behaviour.
            // Suspicious requests fall through to the answer below, which denies them.
            if (existsResult == SiteManager.CanPassResult.AccessAllowed
                && secondFactorReq != SiteManager.SecondAuthFactor.None
                && !suspeciousBehavior)
            {
                #region wait for second card

                BaseReader pinReader = reader;

                var pinOnOtherReader = pinReader.Parameters.GetParamAsByte("_pinOnOtherReader");
                // A value of 0 means the reader has no separate PIN reader configured.
                if (pinOnOtherReader == 0)
                {
                    //если этого параметра нет на ридере, то запрашиваем пин/карту на этом же ридере
                    pinOnOtherReader = readerAddress;
                }

                // cardBytes was reversed in place above, so Reverse() here yields a new array back
                // in wire order, while Card keeps the decoded number used for the second-card
                // comparison.
                var accessReq = new AccessRequestStruct
                {
                    EventId = eventId,
                    Reader = reader,
                    PinReaderNumber = pinOnOtherReader,
                    User = user,
                    Card = card,
                    CardBytes = cardBytes.Reverse().ToArray(),
                    FacilityCode = facilityCode,
                    SuspeciousBehavior = suspeciousBehavior,
                    SecondAuthenticationFactor = secondFactorReq
                };

                // Any older wait on the same reader number is replaced, so only one second-factor
                // wait per reader is ever pending.
                _secondFactorWaitingList.RemoveAll(pw_ => pw_.Reader.Number.Value == pinReader.Number.Value);
                _secondFactorWaitingList.Add(accessReq);

                // For any other second-factor value nothing is sent, but the wait entry stays in
                // the list and the event still ends here.
                switch (secondFactorReq)
                {
                    case SiteManager.SecondAuthFactor.RequirePIN:
                        //sending "enter PIN" cmd
                        var askforPinPkt = new AskForPinPacket(1, eventId, 20, pinOnOtherReader);
                        CommandExecuter.WritePacket(_comChannel, askforPinPkt, ref _dataHolder._seq, IsAllLogLevel: _dataHolder.IsAllLogLevel);

                        break;

                    case SiteManager.SecondAuthFactor.RequireCard:
                        //sending "show second card" cmd
                        var askforCardPkt = new AskForCardPacket(1, eventId, 20, pinOnOtherReader);
                        CommandExecuter.WritePacket(_comChannel, askforCardPkt, ref _dataHolder._seq, IsAllLogLevel: _dataHolder.IsAllLogLevel);
                        break;
                }

                return;

                #endregion
            }

            // Mode 1 answers the controller directly and mode 2 forwards the decision as an event.
            // For any other value nothing is sent and no request is recorded.
            int onlineComEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
            switch (onlineComEnable)
            {
                case 1:

                    #region send result code

                    Packet response;

                    // Denial codes are 1 for suspicious behaviour, 3 for a missing PIN or wrong
                    // configuration, and 0 for every other refusal. The suspicious check comes
                    // first, so it overrides even an allowed result.
                    if (suspeciousBehavior)
                    {
                        byte[] ba = ByteUtils.ConvertInt32ToByteArray(1);
                        response = new NegativeAccessRequestResponsePacket(1, eventId, reader, ba[3], ba[2], ba[1], ba[0], DoorWasCracked);
                    }
                    else if (existsResult == SiteManager.CanPassResult.AccessDeniedNoPin ||
                             existsResult == SiteManager.CanPassResult.AccessDeniedWrongConfig)
                    {
                        byte[] ba = ByteUtils.ConvertInt32ToByteArray(3);
                        response = new NegativeAccessRequestResponsePacket(1, eventId, reader, ba[3], ba[2], ba[1], ba[0], DoorWasCracked);
                    }
                    else if (existsResult != SiteManager.CanPassResult.AccessAllowed)
                    {
                        response = new NegativeAccessRequestResponsePacket(1, eventId, reader, 0, 0, 0, 0, DoorWasCracked);
                    }
                    else
                    {
                        response = new PositiveAccessRequestResponsePacket(1, eventId, reader, 1);
                    }

                    CommandExecuter.WritePacket(_comChannel, response, ref _dataHolder._seq, IsAllLogLevel: _dataHolder.IsAllLogLevel);
                    Program.Log.Debug(ByteUtils.ArrayToHexString(response.Command));

                    if (readResponse(response) == null)
                    {
                        Program.Log.Warn("Failed to send access request response");
                    }
                    else
                    {
                        Program.Log.Info("Access request response is executed");
                    }

                    #endregion

                    break;

                case 2:

                    #region reset prev events

                    // Earlier pending requests for the same card on the same reader are refused
                    // with code 2 and dropped, so only the newest event stays open for that card.
                    var prevEvents = _accessRequestList.FindAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId
                                                              && ar_.Card == card
                                                              && ar_.FacilityCode == facilityCode);

                    foreach (var ev in prevEvents)
                    {
                        sendNegativeAccessRequestResponsePacket(ev, 2);
                    }

                    _accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId
                                                     && ar_.Card == card
                                                     && ar_.FacilityCode == facilityCode);


                    #endregion

                    // The request is stored so that a later decision can be sent back with this
                    // event id.
                    _accessRequestList.Add(new AccessRequestStruct
                    {
                        EventId = eventId,
                        Reader = reader,
                        User = user,
                        Card = card,
                        FacilityCode = facilityCode,
                        SuspeciousBehavior = suspeciousBehavior
                    });

                    var msg = new Msg(reader.IntellectType, reader.IntellectId, string.Empty);

                    // Both operands are plain bools, so the non-short-circuit & gives the same
                    // result as &&. A suspicious card that was denied reports its CanPass result
                    // instead.
                    if (existsResult == SiteManager.CanPassResult.AccessAllowed
                        & suspeciousBehavior)
                    {
                        msg.Action = "AR_SuspiciousBehavior";
                    }
                    else
                    {
                        // The action name is built from the enum value, e.g. AccessAllowed gives
                        // "AR_AccessAllowed".
                        msg.Action = "AR_" + existsResult;
                    }

                    // The user is null when CanPass matched no person; param1 is then left out and
                    // only the facility code and card identify the request.
                    if (user != null)
                    {
                        msg.SetParam("param1", user.Id);
                    }
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityCode, card);

                    msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));

                    _eventSender.SendEvent(msg);
                    break;
            }
        }

        #endregion parse events

        /// <summary>
        /// Loops until a packet with the request's sequence number arrives or readResponseTimeout
        /// milliseconds pass, returning null on timeout. Packets whose first command byte is 0x58
        /// or 0x59 are never taken as the reply; they go into newEvents so the caller can process
        /// them. newEvents is assigned before the loop, so the caller gets the events collected so
        /// far even on timeout.
        /// </summary>
        private Packet readResponseInternal(Packet request, int readResponseTimeout, int readPacketTimeout, out List<Packet> newEvents)
        {
            var newEventsTmp = new List<Packet>();
            newEvents = newEventsTmp;

            #region wait for response

            var startTime = DateTime.Now;

            while (true)
            {
                // The timeout is checked only at the top of each pass, so the total wait can
                // exceed readResponseTimeout by up to one readPacketTimeout.
                if ((DateTime.Now - startTime).TotalMilliseconds > readResponseTimeout)
                {
                    Program.Log.WarnFormat("Failed to read response. Timeout. Request address: {0} Seq: {1}", request.Address, request.Seq);
                    //timeout
                    return null;
                }

                List<Packet> packets = CommandExecuter.ReadPackets(readPacketTimeout, _comChannel, IsAllLogLevel: _dataHolder.IsAllLogLevel);
                if (packets.Count < 1)
                {
                    // The 1 ms sleep keeps an empty channel from spinning the CPU.
                    Thread.Sleep(1);
                    continue;
                }

                Packet result = null;
                // Every packet in a batch is examined even after the reply is found, so events
                // that arrive with the reply are still collected. If several packets share the
                // sequence number, the last one wins.
                packets.ForEach(packet =>
                {
                    // A packet with an empty command skips the event test but can still be taken
                    // as the reply by its sequence number.
                    if (packet.Command.Count() > 0)
                    {
                        if (packet.Command[0] == 0x58 || packet.Command[0] == 0x59)
                        {
                            //handle events
                            newEventsTmp.Add(packet);
                            return;
                        }
                    }

                    if (packet.Seq == request.Seq)
                    {
                        result = packet;
                    }
                });

                if (result != null)
                {
                    //send only one response, but handle all events!
                    return result;
                }

                Thread.Sleep(1);

            }

            #endregion
        }

        /// <summary>
        /// Collects the virtual readers of every IO16 child; the cast expects each MELSANIA_IO16
        /// child to be an IoxWinda.
        /// </summary>
        private IEnumerable<BaseChild> findAllVirtualReaders()
        {
            var all = new List<BaseChild>();

            foreach (var winda in findAllIoxWindas())
            {
                all.AddRange(((IoxWinda)winda).VirtualReaders.Values);
            }

            return all;
        }

        private IEnumerable<Msg> findAllKoneCTs()
        {
            return findAllKoneObjects("MELSANIA_KONE_GROUP_CT");
        }

        private IEnumerable<Msg> findAllKoneFloors()
        {
            return findAllKoneObjects("MELSANIA_KONE_GROUP_FLOOR");
        }

        /// <summary>
        /// Returns an empty list when the controller has no _kone_group parameter, when the group
        /// has no stored settings, or when the settings have no entry for the requested object
        /// type.
        /// </summary>
        private IEnumerable<Msg> findAllKoneObjects(string objectType)
        {
            string koneGroup = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroup))
            {
                return new List<Msg>();
            }

            var storage = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(koneGroup);
            if (storage == null)
            {
                return new List<Msg>();
            }

            if (!storage.ContainsKey(objectType))
            {
                return new List<Msg>();
            }

            return storage[objectType];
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
        /// Only children with a number are returned; numberless children of the same type are what
        /// findObjectsWithBadConfig returns, so the two methods split each type between them.
        /// </summary>
        private IEnumerable<BaseChild> findAllObjects(string objectType)
        {
            return _children.Where(child => child.IntellectType == objectType && child.Number.HasValue);
        }

        private IEnumerable<BaseChild> findObjectsWithBadConfig(string objectType)
        {
            return _children.Where(child => child.IntellectType == objectType && child.Number.HasValue == false);
        }

        /// <summary>
        /// List.Find returns null when nothing matches, and the cast then gives null rather than
        /// throwing.
        /// </summary>
        private T findChild<T>(string intellectId) where T : BaseChild
        {
            var object0 = _children.Find(ch => ch is T && ch.IntellectId == intellectId);
            return (T)object0;
        }

        private BaseChild findChild(string intelType, string intelId)
        {
            return _children.Find(ch => ch.IntellectType == intelType && ch.IntellectId == intelId);
        }

        private Input findInputByAddress(int address)
        {
            return this.findObjectByAddress<Input>(address);
        }

        /// <summary>
        /// Physical readers are searched first; virtual readers are only checked when no Reader has
        /// this address.
        /// </summary>
        private BaseReader findReaderByAddress(int address)
        {
            BaseReader result = this.findObjectByAddress<Reader>(address);

            if (result != null)
            {
                return result;
            }

            return findVirtualReaderByAddress(address);
        }

        /// <summary>
        /// Returns the first virtual reader with this number, walking the IO16 modules in child
        /// order.
        /// </summary>
        private VirtualReader findVirtualReaderByAddress(int address)
        {
            foreach (var winda in findAllIoxWindas())
            {
                foreach (var vr in ((IoxWinda)winda).VirtualReaders.Values)
                {
                    if (vr.Number != null
                        && vr.Number == address)
                    {
                        return vr;
                    }
                }
            }

            return null;
        }

        private T findObjectByAddress<T>(int address) where T : BaseChild
        {
            var object0 = _children.Find((BaseChild ch) => ch is T && ch.Number != null && ch.Number == address);
            return object0 as T;
        }

        private VirtualReader findVirtualReader(string intellectId)
        {
            foreach (var winda in findAllIoxWindas())
            {
                foreach (var vr in ((IoxWinda)winda).VirtualReaders.Values)
                {
                    if (vr.IntellectId == intellectId)
                    {
                        return vr;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the IPv4, non-loopback addresses of interfaces that are up and have at least
        /// one gateway. Interfaces without a gateway are skipped entirely.
        /// </summary>
        public static List<IPAddress> GetAllUsefullIpAdresses()
        {
            var addresses = new List<IPAddress>();

            foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (netInterface.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }

                IPInterfaceProperties properties = netInterface.GetIPProperties();
                if (properties.GatewayAddresses.Count < 1)
                    continue;

                foreach (UnicastIPAddressInformation unicastAddress in properties.UnicastAddresses)
                {
                    if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(unicastAddress.Address))
                    {
                        addresses.Add(unicastAddress.Address);
                    }
                }
            }

            return addresses;
        }

        #region sprparser events

        /// <summary>
        /// Обновление праздничных дней
        /// </summary>
        private void onHolidaysDynamic(List<DateTime> newHolidays)
        {
            // Failures are logged and reported through the data holder rather than rethrown.
            try
            {
                dbUpdateHolidays(newHolidays);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to update access holidays. Exception: {0}", ex.ToString());
                _dataHolder.SendErrorMessage(Resources.UpdateHolidayError);
            }
        }

        private void onLevelDynamic(Level oldObj, Level newObj)
        {
            try
            {
                // A null old object means the level was created and a null new object means it was
                // deleted; with both present it is updated.
                if (oldObj == null)
                {
                    dbInsertLevel(newObj);
                }
                else if (newObj == null)
                {
                    dbDeleteLevel(oldObj.Number);
                }
                else
                {
                    dbUpdateLevel(newObj);
                }
            }
            catch (Exception ex)
            {
                // Whichever object is present is used for the message; newObj is preferred.
                Level level = newObj ?? oldObj;
                Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", level.Number, ex.ToString());
                _dataHolder.SendErrorMessage(Resources.UpdateLevelError);
            }
        }

        private void onTimeZoneDynamic(Timezone objOld, Timezone objNew)
        {
            try
            {
                if (objOld == null)
                {
                    dbInsertTimezone(objNew);
                }
                else if (objNew == null)
                {
                    dbDeleteTimezone(objOld.Number);
                }
                else
                {
                    dbUpdateTimezone(objNew);
                }

                // Readers are only updated after the database change succeeded; if that change
                // throws, this call is skipped.
                updateReaders(objOld, objNew);
            }
            catch (Exception ex)
            {
                Timezone tz = objNew ?? objOld;
                Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", tz.Number, ex.ToString());

                _dataHolder.SendErrorMessage($"{Resources.UpdateTimezoneError} ({tz.ToNiceString()})");
            }
        }

        /// <summary>
        /// When a timezone is deleted, each reader whose block or unblock timezone parameter equals
        /// its number gets that parameter cleared through an update-object message. When a timezone
        /// is added or changed and any reader refers to it, 2001 is written to kdUpdateConf.extOpt.
        /// </summary>
        private void updateReaders(Timezone objOld, Timezone objNew)
        {
            if (objNew == null)
            {
                foreach (var reader in findAllReaders())
                {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number)
                    {
                        var msg = CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId,
                            new Dictionary<string, object> { { "_blockTimezoneId", string.Empty } });

                        _eventSender.SendEvent(msg);
                    }

                    if (reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number)
                    {
                        var msg = CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId,
                            new Dictionary<string, object> { { "_unBlockTimezoneId", string.Empty } });

                        _eventSender.SendEvent(msg);
                    }
                }
            }
            else
            {
                var reader = findAllReaders()
                    .FirstOrDefault(r => r.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number ||
                                         r.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number);

                if (reader != null)
                {
                    //for update all readers schedule
                    DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "extOpt", 2001);
                }
            }
        }


        /// <summary>
        /// A null new object deletes the person. Otherwise the person is deleted and inserted
        /// again, which makes create and update the same operation. The duration is logged even
        /// when the update fails.
        /// </summary>
        private void onUserDynamic(User objOld, User objNew, bool forceWrite, bool generatePersonUpdateEvent)
        {
            User user = objNew ?? objOld;
            var sw = DateTime.Now;
            try
            {
                if (objNew == null)
                {
                    dbDeletePerson(objOld);

                    if (generatePersonUpdateEvent)
                    {
                        _dataHolder.SendInfoMessage(string.Format(Resources.PersonRemove, objOld.Name, objOld.Id));
                    }
                }
                else
                {
                    delayDissconnection(0);


                    // When _fake_dynamic is non-zero the person is neither deleted nor written
                    // again, unless forceWrite is set.
                    if (forceWrite || _dataHolder.SystemSettings.Value.GetParamAsInt32("_fake_dynamic") == 0)
                    {
                        dbDeletePerson(objNew);
                        dbInsertPerson(objNew);

                        if (generatePersonUpdateEvent)
                        {
                            // A null old object means the person is new, which picks the create
                            // message over the update message.
                            string formatBase = objOld == null ? Resources.PersonCreate : Resources.PersonUpdate;
                            _dataHolder.SendInfoMessage(string.Format(formatBase, user.Name, user.Id));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", user.ToNiceString(), ex.ToString());

                // Errors are always logged, but the operator message is sent only when the global
                // option asks for it.
                if (GlobalOptions.SendCmdFailForUserUpdate)
                {
                    _dataHolder.SendErrorMessage($"{Resources.FailUpdatePerson}: {user.ToNiceString()}");
                }
            }

            Program.Log.DebugFormat("onUserDynamic took {0}ms", (DateTime.Now - sw).TotalMilliseconds);
        }



        /// <summary>
        /// Выгружает персон
        /// </summary>
        private bool sendAccounts()
        {
            // The duplicate-card check runs first, so a failure returns false before anything in
            // the database is changed. Timezones and levels are rebuilt before persons are deleted
            // and reinserted, and the result is that of updatePersons. Every logged time counts
            // from the same start, so each figure is cumulative.
            delayDissconnection(0);
            
            if (!checkDuplicateCards())
            {
                return false;
            }

            DateTime startTime = DateTime.Now;

            try
            {
                dbUpdateHolidays(SprParser.Get().IntellectHolidays);

                // The always/never timezones and levels are inserted right after the wipe, before
                // the configured ones.
                dbDeleteAllTimezones();
                dbDeleteAllLevels();
                dbInsertAlwaysNeverTimezonesAndLevels();

                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - startTime).TotalSeconds);

                insertAllTimezones();
                Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (DateTime.Now - startTime).TotalSeconds);

                insertAllLevels();
                Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - startTime).TotalSeconds);

                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - startTime).TotalSeconds);

                //заносим всех юзеров
                return updatePersons();
            }
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full sendAccounts took: {0} seconds", (DateTime.Now - startTime).TotalSeconds);
            }
        }

        /// <summary>
        /// Очищает внутренние настройки ядра
        /// </summary>
        private bool clearAccounts()
        {
            // Clears the same tables as sendAccounts without rebuilding anything and without the
            // duplicate-card check.
            delayDissconnection(0);

            DateTime startTime = DateTime.Now;

            try
            {
                dbDeleteHolidays();

                dbDeleteAllTimezones();

                dbDeleteAllLevels();

                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - startTime).TotalSeconds);

                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - startTime).TotalSeconds);

                return true;
            }
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (DateTime.Now - startTime).TotalSeconds);
            }
        }

        /// <summary>
        /// Builds three multi-row INSERT statements: the timezone ids, their week-schedule
        /// intervals and their hash tags. A timezone whose hash cannot be obtained is left out of
        /// all three.
        /// </summary>
        private void insertAllTimezones()
        {
            var timezones = new List<TimezoneSql>();

            foreach (var timeZone in SprParser.Get().IntellectTimeZones.Values)
            {
                int hash;
                if (!HashCodesCache.Get().GetHashCodeForTimezone(timeZone, out hash))
                {
                    Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", timeZone.Number);
                    continue;
                }

                var timezone = new TimezoneSql();
                timezone.Number = timeZone.Number;
                timezone.InsertIntervals = new List<string>();
                foreach (var interval in timeZone.Intervals)
                {
                    // For example, timezone 5 with two intervals adds "(5)" to the id list and two
                    // "(5 , begin , end , day)" rows, with the times formatted by timeToString.
                    timezone.InsertIntervals.Add(
                        string.Format("({0} , {1} , {2} , {3})",
                          timeZone.Number,
                          timeToString(interval.BeginTime),
                          timeToString(interval.EndTime),
                          interval.Day));
                }
                // This row reuses the timezone id so the ON DUPLICATE KEY clause below only sets
                // the tag on the row that was already inserted.
                timezone.UpdateHashCode = string.Format("({0},'',{1})", timeZone.Number, hash);

                timezones.Add(timezone);
            }

            var valuesTimezone = new StringBuilder();
            var valuesWeekScheduleItem = new StringBuilder();
            var valuesHash = new StringBuilder();

            foreach (var timezone in timezones)
            {
                valuesTimezone.AppendFormat("({0})", timezone.Number).Append(",");
                foreach (string insertInterval in timezone.InsertIntervals)
                {
                    valuesWeekScheduleItem.Append(insertInterval).Append(",");
                }
                valuesHash.Append(timezone.UpdateHashCode).Append(",");
            }

            if (valuesTimezone.Length > 0)
            {
                // Dropping the last character removes the trailing comma after the final value
                // group; an empty set skips its statement entirely.
                valuesTimezone.Length--;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}",
                    "axxTimezone", "Id", valuesTimezone));
            }

            if (valuesWeekScheduleItem.Length > 0)
            {
                valuesWeekScheduleItem.Length--;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
                    "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days", valuesWeekScheduleItem));
            }

            // This statement must run after the id insert so that the duplicate key matches and
            // only the tag column is updated.
            if (valuesHash.Length > 0)
            {
                valuesHash.Length--;
                dbExecNonQuery(
                    String.Format(
                        "INSERT INTO axxTimezone (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)",
                        valuesHash));
            }
        }

        #endregion
    }
}
