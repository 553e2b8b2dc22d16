/*
 * Handles the controller's card-read event and keeps the controller's access database in step with
 * the central user store. parseEvent0x58 decodes a card read, finds the reader and asks the site
 * manager whether the card may pass. It then answers the controller, waits for a second
 * authentication factor, or forwards the decision as an event, keeping pending requests in
 * _secondFactorWaitingList and _accessRequestList between calls. readResponseInternal waits for
 * the reply to one request and sets aside any event packets that arrive meanwhile. The find*
 * helpers filter _children by type and address, the on*Dynamic handlers apply single changes, and
 * sendAccounts and clearAccounts rebuild or empty all stored data.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
    using DRAREREX.Misc;
    using log4net;
    using MySql.Data.MySqlClient;
    using Newtonsoft.Json;
    using MelsaNia.MelsaNiaRun.Channel;
    using MelsaNia.MelsaNiaRun.Encryption;
    using MelsaNia.MelsaNiaRun.Objects.KONE;
    using MelsaNia.MelsaNiaRun.Objects.Version38.Packets;
    using MelsaNia.MelsaNiaRun.Objects.Version38.SprParser;
    using MelsaNia.MelsaNiaRun.Objects.Version38.SprParser.Settings;
    using MelsaNia.MelsaNiaRun.Packets;
    using MelsaNia.MelsaNiaRun.Properties;
    using MelsaNia.MelsaNiaRun.UsersStorage;
    using JaldeRen;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Processes one card-read packet: bytes 1-4 are the event id, byte 5 the reader address,
        /// bytes 7-14 the card number and bytes 15-18 the facility code. An event id of four 255
        /// bytes marks a second-factor card read. Any other id is a first read, handled by CanPass
        /// and answered according to the reader's "_onlineComEnable" mode.
        /// </summary>
        private void parseEvent0x58(Packet ne)
        {
            SiteManager manager = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);

            // Without a site manager for this controller's parameters no decision can be made, so
            // the event is dropped unanswered.
            if (manager == null)
            {
                return;
            }

            byte[] eventId = new byte[] { ne.Command[1], ne.Command[2], ne.Command[3], ne.Command[4] };
            byte readerAddress = ne.Command[5];

            // The lookup matches the reader on which the first card was read, not the reader the
            // second factor was requested on.
            AccessRequestStruct prevWaitedReq = _secondFactorWaitingList.Find(pw1 => pw1.Reader.Number.HasValue && (pw1.Reader.Number.Value == readerAddress));
            // A new first read on a reader that still has a pending second-factor request cancels
            // that request. The controller gets a RemoveSessionPacket for the old event id, and
            // the entry is dropped from the waiting list. A second-factor read (all-255 id) leaves
            // the entry in place, because the branch below consumes it.
            if (prevWaitedReq != null && !(eventId[0] == 255 && eventId[1] == 255 && eventId[2] == 255 && eventId[3] == 255))
            {
                RemoveSessionPacket removeSessionPacket = new RemoveSessionPacket(1, prevWaitedReq.EventId);
                CommandExecuter.WritePacket(_comChannel, removeSessionPacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);

                _secondFactorWaitingList.Remove(prevWaitedReq);

                Program.Log.InfoFormat("Previous waiting request was removed. ReaderAddress: {0}", readerAddress);
            }

            // The result is cast with "as Reader", so an address that only matches a virtual
            // reader on an IO16 board gives null here, and the event is ignored.
            Reader reader = findReaderByAddress(readerAddress) as Reader;
            if (reader == null)
            {
                return;
            }

            // Array.Reverse flips the packet bytes before BitConverter reads them, so on a
            // little-endian machine the eight bytes are read most significant first. For example,
            // bytes 00 00 00 00 00 00 01 2C give card 300. cardBytes stays reversed after this
            // step.
            byte[] cardBytes = new byte[8];
            Array.Copy(ne.Command, 7, cardBytes, 0, cardBytes.Length);
            Array.Reverse(cardBytes);
            UInt64 card = BitConverter.ToUInt64(cardBytes, 0);

            // The same byte reversal applies to the four facility bytes. For example, 00 00 00 7B
            // gives facility code 123.
            byte[] facilityBytes = new byte[4];
            Array.Copy(ne.Command, 15, facilityBytes, 0, facilityBytes.Length);
            Array.Reverse(facilityBytes);
            UInt32 facilityCode = BitConverter.ToUInt32(facilityBytes, 0);



            // A reader set to allow every card gets a positive response before any check.
            // Execution still continues into the normal path below, so a second-factor read is
            // still handled.
            if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
            {
                Packet accessAllowed = new PositiveAccessRequestResponsePacket(1, eventId, reader, 1);
                CommandExecuter.WritePacket(_comChannel, accessAllowed, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                Program.Log.Debug(ByteUtils.ArrayToHexString(accessAllowed.Command));

                // A null from readResponse is logged as a failed send. DoorWasCracked is cleared
                // only once the controller has replied.
                if (readResponse(accessAllowed) == null)
                {
                    Program.Log.Warn("Failed to send access request response [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                }
                else
                {
                    Program.Log.Info("Access request response is executed [ACCESS_ALLOWED_FOR_ALL_CARDS]");
                    DoorWasCracked = false;
                }
            }



            // Second-factor branch. The pending request is found by PinReaderNumber, which may
            // differ from the reader of the first read when "_pinOnOtherReader" was set. The entry
            // is removed before comparing, so each pending request is decided at most once,
            // whether or not the cards match.
            if (ne.Command[1] == 255 && ne.Command[2] == 255 && ne.Command[3] == 255 && ne.Command[4] == 255)
            {
                Program.Log.InfoFormat("Second card authentication factor applied on ReaderAddress: {0}", readerAddress);

                AccessRequestStruct secondFactor = _secondFactorWaitingList.Find(_pw => _pw.PinReaderNumber == readerAddress);
                if (secondFactor == null)
                {
                    Program.Log.InfoFormat("Unexpected card was read. Unknown reader. ReaderNumber: {0}", readerAddress);
                    return;
                }

                _secondFactorWaitingList.Remove(secondFactor);

                // Both the card number and the facility code must equal those of the first read.
                bool sameCard = (secondFactor.Card == card) && (secondFactor.FacilityCode == facilityCode);
                Program.Log.InfoFormat("Is second card matched? {0} UserId: {1}", sameCard, secondFactor.User.Id);

                // In mode 1 the service answers the controller itself. Otherwise the result is
                // sent as an "AR_AccessAllowed" or "AR_Failure" event carrying the first read's
                // user, card and event id.
                if (secondFactor.Reader.Parameters.GetParamAsInt32("_onlineComEnable") == 1)
                {
                    if (sameCard)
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
                    SiteManager.CanPassResult eventResult = sameCard ? SiteManager.CanPassResult.AccessAllowed : SiteManager.CanPassResult.Failure;

                    Msg e = new Msg(secondFactor.Reader.IntellectType, secondFactor.Reader.IntellectId, "AR_" + eventResult);
                    e.SetParam("param1", secondFactor.User.Id);
                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(e, secondFactor.FacilityCode, secondFactor.Card);
                    e.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(secondFactor.EventId, 0, 4));
                    _eventSender.SendEvent(e);

                    // Any earlier pending request for the same reader and user is replaced, so at
                    // most one entry per reader/user pair is kept from this path.
                    _accessRequestList.RemoveAll(ar_ => (ar_.Reader.IntellectId == secondFactor.Reader.IntellectId) && ar_.User.Id == secondFactor.User.Id);
                    _accessRequestList.Add(new AccessRequestStruct()
                    {
                        Reader = secondFactor.Reader,
                        User = secondFactor.User,
                        EventId = secondFactor.EventId
                    });
                }

                return;
            }

            User user;
            SiteManager.SecondAuthFactor twoFactorRequired;
            // CanPass decides using the reader's "region_out" parameter and also returns the
            // matched user, which may be null, and which second factor is required.
            SiteManager.CanPassResult canPass1 = manager.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), false, out user, out twoFactorRequired);
            // The suspicious-behaviour check runs only when a user was found. A suspicious user
            // skips the second-factor path even when access is allowed, and falls through to the
            // mode handling below.
            bool mayBeSuspicious = (user != null) && SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(user.Id, reader);
            if ((canPass1 == SiteManager.CanPassResult.AccessAllowed) &&
                (twoFactorRequired != SiteManager.SecondAuthFactor.NoSecondAuthFactorRequired) &&
                !mayBeSuspicious)
            {
                // When "_pinOnOtherReader" is 0, the second factor is requested on the same
                // reader. Otherwise that value is the reader address to ask on.
                BaseReader pinReader = reader;
                byte targetReaderId = pinReader.Parameters.GetParamAsByte("_pinOnOtherReader");
                if (targetReaderId == 0)
                {
                    targetReaderId = readerAddress;
                }

                // CardBytes reverses the already reversed cardBytes again, so it holds the card
                // bytes in packet order.
                AccessRequestStruct ars = new AccessRequestStruct()
                {
                    EventId = eventId,
                    Reader = reader,
                    PinReaderNumber = targetReaderId,
                    User = user,
                    Card = card,
                    CardBytes = cardBytes.Reverse().ToArray(),
                    FacilityCode = facilityCode,
                    SuspeciousBehavior = mayBeSuspicious,
                    SecondAuthenticationFactor = twoFactorRequired
                };

                // Only one pending second-factor request is kept per first-read reader: the new
                // one replaces any existing entry.
                _secondFactorWaitingList.RemoveAll(pw_ => pw_.Reader.Number.Value == pinReader.Number.Value);
                _secondFactorWaitingList.Add(ars);

                // The controller is asked for a PIN or a second card on the target reader, with
                // the value 20 passed to the packet. The method returns without an access answer;
                // the decision waits for the second-factor event.
                switch (twoFactorRequired)
                {
                    case SiteManager.SecondAuthFactor.RequirePIN:
                        AskForPinPacket askForPinPacket = new AskForPinPacket(1, eventId, 20, targetReaderId);
                        CommandExecuter.WritePacket(_comChannel, askForPinPacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        break;

                    case SiteManager.SecondAuthFactor.RequireCard:
                        AskForCardPacket askForCardPacket = new AskForCardPacket(1, eventId, 20, targetReaderId);
                        CommandExecuter.WritePacket(_comChannel, askForCardPacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                        break;
                }

                return;
            }

            bool clearLogOnSuccess = false;

            // Mode 1: the service answers the controller now. Mode 2: the decision is forwarded as
            // an event and the request is kept in _accessRequestList. Any other value sends
            // nothing.
            int onlineComEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
            switch (onlineComEnable)
            {
                case 1:
                    // When access is allowed for all cards, the positive answer was already sent
                    // above, so no second answer is written.
                    if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
                    {
                        break;
                    }

                    Packet permitResponse;
                    if (mayBeSuspicious)
                    {
                        // The negative response takes four bytes built from an integer code,
                        // passed from index 3 down to 0. Suspicious behaviour uses code 1, a
                        // missing PIN or wrong config uses code 3, and any other denial sends four
                        // zero bytes.
                        byte[] time = ByteUtils.ConvertInt32ToByteArray(1);
                        permitResponse = new NegativeAccessRequestResponsePacket(1, eventId, reader, time[3], time[2], time[1], time[0], DoorWasCracked);
                    }
                    else if ((canPass1 == SiteManager.CanPassResult.AccessDeniedNoPin) || (canPass1 == SiteManager.CanPassResult.AccessDeniedWrongConfig))
                    {
                        byte[] time = ByteUtils.ConvertInt32ToByteArray(3);
                        permitResponse = new NegativeAccessRequestResponsePacket(1, eventId, reader, time[3], time[2], time[1], time[0], DoorWasCracked);
                    }
                    else if (canPass1 != SiteManager.CanPassResult.AccessAllowed)
                    {
                        permitResponse = new NegativeAccessRequestResponsePacket(1, eventId, reader, 0, 0, 0, 0, DoorWasCracked);
                    }
                    else
                    {
                        permitResponse = new PositiveAccessRequestResponsePacket(1, eventId, reader, 1);
                        // DoorWasCracked is reset only for a positive answer that the controller
                        // acknowledged.
                        clearLogOnSuccess = true;
                    }

                    CommandExecuter.WritePacket(_comChannel, permitResponse, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
                    Program.Log.Debug(ByteUtils.ArrayToHexString(permitResponse.Command));

                    if (readResponse(permitResponse) == null)
                    {
                        Program.Log.Warn("Failed to send access request response");
                    }
                    else
                    {
                        Program.Log.Info("Access request response is executed");

                        if (clearLogOnSuccess)
                        {
                            DoorWasCracked = false;
                        }
                    }

                    break;

                case 2:
                    // Earlier pending requests for the same reader, card and facility are first
                    // denied with code 2 and then removed. After this, the list holds only the
                    // newest request for that card on that reader.
                    foreach (AccessRequestStruct prevReq in _accessRequestList.FindAll(ar_ => (ar_.Reader.IntellectId == reader.IntellectId)
                        && (ar_.Card == card)
                        && (ar_.FacilityCode == facilityCode)))
                    {
                        sendNegativeAccessRequestResponsePacket(prevReq, 2);
                    }

                    _accessRequestList.RemoveAll(ar_ => (ar_.Reader.IntellectId == reader.IntellectId)
                        && (ar_.Card == card)
                        && (ar_.FacilityCode == facilityCode));

                    _accessRequestList.Add(new AccessRequestStruct()
                    {
                        EventId = eventId,
                        Reader = reader,
                        User = user,
                        Card = card,
                        FacilityCode = facilityCode,
                        SuspeciousBehavior = mayBeSuspicious
                    });

                    Msg ev = new Msg(reader.IntellectType, reader.IntellectId, string.Empty);
                    // An allowed but suspicious read is reported as "AR_SuspiciousBehavior". Every
                    // other result is reported by its CanPassResult name with an "AR_" prefix.
                    if ((canPass1 == SiteManager.CanPassResult.AccessAllowed) && mayBeSuspicious)
                    {
                        ev.Action = "AR_SuspiciousBehavior";
                    }
                    else
                    {
                        ev.Action = "AR_" + canPass1.ToString();
                    }

                    if (user != null)
                    {
                        ev.SetParam("param1", user.Id);
                    }

                    SprParser.Get().CardConverter.SetFacilityAndCardToMsg(ev, facilityCode, card);
                    ev.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));
                    _eventSender.SendEvent(ev);

                    break;
            }
        }

        /// <summary>
        /// Polls the channel until a packet with the request's Seq arrives or readResponseTimeout
        /// milliseconds pass, and returns null on timeout. Packets whose first command byte is 0x58
        /// or 0x59 are collected into newEvents instead of being matched, so the caller can process
        /// them later. The timeout is checked only at the top of each round, so the wait can exceed
        /// it by up to one readPacketTimeout.
        /// </summary>
        private Packet readResponseInternal(Packet request, int readResponseTimeout, int readPacketTimeout, out List<Packet> newEvents)
        {
            newEvents = new List<Packet>();
            // A lambda cannot capture an out parameter, so the list is reached through this local
            // copy.
            List<Packet> newEventsTmp = newEvents;

            DateTime start = DateTime.Now;
            Packet result = null;
            while (true)
            {
                if ((DateTime.Now - start).TotalMilliseconds > readResponseTimeout)
                {
                    Program.Log.WarnFormat("Failed to read response. Timeout. Request address: {0} Seq: {1}", request.Address, request.Seq);
                    return null;
                }

                List<Packet> inPackets = CommandExecuter.ReadPackets(readPacketTimeout, _comChannel, _dataHolder.IsAllLogLevel);
                if (inPackets.Count != 0)
                {
                    // ForEach runs over the whole batch, so event packets after the reply in the
                    // same batch are still collected. If more than one packet carries the
                    // request's Seq, the last one wins.
                    inPackets.ForEach(
                        packet =>
                        {
                            if (packet.Command.Count() != 0)
                            {
                                if ((packet.Command[0] == 0x58) || (packet.Command[0] == 0x59))
                                {
                                    newEventsTmp.Add(packet);
                                    return;
                                }
                            }

                            if (packet.Seq == request.Seq)
                            {
                                result = packet;
                                return;
                            }
                        });

                    if (result != null)
                        break;
                }

                Thread.Sleep(1);
            }

            return result;
        }

        /// <summary>
        /// Gathers the virtual readers of every IO16 board that has an address, in board order.
        /// </summary>
        private IEnumerable<BaseChild> findAllVirtualReaders()
        {
            List<BaseChild> virtualReaders = new List<BaseChild>();
            foreach (IoxWinda iocontroller in findAllIoxWindas())
            {
                virtualReaders.AddRange(iocontroller.VirtualReaders.Values);
            }

            return virtualReaders;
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
        /// Returns the Msg list stored under objectType in the KONE group named by the controller's
        /// "_kone_group" parameter. An empty list is returned when the parameter is empty, the
        /// group has no settings, or the type is absent.
        /// </summary>
        private IEnumerable<Msg> findAllKoneObjects(string objectType)
        {
            string koneGroupName = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(koneGroupName))
            {
                return new List<Msg>();
            }

            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(koneGroupName);
            if (koneGroupSettings == null)
            {
                return new List<Msg>();
            }

            if (!koneGroupSettings.ContainsKey(objectType))
            {
                return new List<Msg>();
            }

            return koneGroupSettings[objectType];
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
        /// Objects with an address are "usable", and objects without one count as badly configured.
        /// These two filters split every child of a type between them. Both are lazy, so they read
        /// _children when they are enumerated.
        /// </summary>
        private IEnumerable<BaseChild> findAllObjects(string objectType)
        {
            return _children.Where(child => (child.IntellectType == objectType) && (child.Number.HasValue));
        }

        private IEnumerable<BaseChild> findObjectsWithBadConfig(string objectType)
        {
            return _children.Where(child => (child.IntellectType == objectType) && (!child.Number.HasValue));
        }

        /// <summary>
        /// Matches by runtime type and id. When nothing matches, Find returns null and the cast
        /// passes that null through.
        /// </summary>
        private T findChild<T>(string intellectId) where T : BaseChild
        {
            return (T)_children.Find(ch => ch is T && ch.IntellectId == intellectId);
        }

        private BaseChild findChild(string intelType, string intelId)
        {
            return _children.Find(ch => (ch.IntellectType == intelType) && (ch.IntellectId == intelId));
        }

        private Input findInputByAddress(int address)
        {
            return findObjectByAddress<Input>(address);
        }

        /// <summary>
        /// Physical readers are searched first. Only when none has the address are the virtual
        /// readers of IO16 boards checked.
        /// </summary>
        private BaseReader findReaderByAddress(int address)
        {
            BaseReader ret = findObjectByAddress<Reader>(address);
            if (ret != null)
            {
                return ret;
            }

            return findVirtualReaderByAddress(address);
        }

        private VirtualReader findVirtualReaderByAddress(int address)
        {
            foreach (IoxWinda ioWinda in findAllIoxWindas())
            {
                foreach (VirtualReader vr in ioWinda.VirtualReaders.Values)
                {
                    if ((vr.Number.HasValue) && (vr.Number.Value == address))
                    {
                        return vr;
                    }
                }
            }

            return null;
        }

        private T findObjectByAddress<T>(int address) where T : BaseChild
        {
            return _children.Find(ch => (ch is T) && (ch.Number.HasValue) && (ch.Number == address)) as T;
        }

        private VirtualReader findVirtualReader(string intellectId)
        {
            foreach (IoxWinda ioWinda in findAllIoxWindas())
            {
                foreach (VirtualReader vr in ioWinda.VirtualReaders.Values)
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
        /// Collects the IPv4 addresses of interfaces that are up and have at least one gateway,
        /// leaving out loopback addresses. The result can be empty.
        /// </summary>
        public static List<IPAddress> GetAllUsefullIpAdresses()
        {
            List<IPAddress> ipAddresses = new List<IPAddress>();

            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }

                IPInterfaceProperties properties = networkInterface.GetIPProperties();
                if (properties.GatewayAddresses.Count == 0)
                {
                    continue;
                }

                foreach (UnicastIPAddressInformation address in properties.UnicastAddresses)
                {
                    if (address.Address.AddressFamily != AddressFamily.InterNetwork)
                    {
                        continue;
                    }

                    if (IPAddress.IsLoopback(address.Address))
                    {
                        continue;
                    }

                    ipAddresses.Add(address.Address);
                }
            }

            return ipAddresses;
        }

        /// <summary>
        /// Errors are logged and reported to the operator rather than thrown, so the caller
        /// continues.
        /// </summary>
        private void onHolidaysDynamic(List<DateTime> newHolidays)
        {
            try
            {
                dbUpdateHolidays(newHolidays);
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to update access holidays. Exception: {0}", e.ToString());
                _dataHolder.SendErrorMessage(Resources.UpdateHolidayError);
            }
        }

        /// <summary>
        /// A null old level means insert, a null new level means delete by the old number, and
        /// otherwise the level is updated.
        /// </summary>
        private void onLevelDynamic(Level oldObj, Level newObj)
        {
            try
            {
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
            catch (Exception e)
            {
                Level level = newObj ?? oldObj;
                Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", level.Number, e.ToString());
                _dataHolder.SendErrorMessage(Resources.UpdateLevelError);
            }
        }

        /// <summary>
        /// Applies a timezone change with the same insert, delete and update rule as levels, then
        /// adjusts readers that use it. If the database step throws, updateReaders is skipped.
        /// </summary>
        private void onTimeZoneDynamic(Timezone objOld, Timezone objNew)
        {
            try
            {
                if (objOld == null)
                {
                    // insert
                    dbInsertTimezone(objNew);
                }
                else if (objNew == null)
                {
                    // delete
                    dbDeleteTimezone(objOld.Number);
                }
                else
                {
                    // update
                    dbUpdateTimezone(objNew);
                }

                updateReaders(objOld, objNew);
            }
            catch (Exception e)
            {
                Timezone tz = objNew ?? objOld;
                Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", tz.Number, e.ToString());
                _dataHolder.SendErrorMessage(string.Format("{0} ({1})", Resources.UpdateTimezoneError, tz.ToNiceString()));
            }
        }

        /// <summary>
        /// On delete, each reader whose "_blockTimezoneId" or "_unBlockTimezoneId" matches the
        /// removed number gets an update message clearing that parameter. On insert or update, the
        /// first reader that references the timezone causes value 2001 to be written to "extOpt" of
        /// "kdUpdateConf", and the scan stops.
        /// </summary>
        private void updateReaders(Timezone objOld, Timezone objNew)
        {
            if (objNew == null)
            {
                foreach (BaseChild reader in findAllReaders())
                {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number)
                    {
                        Msg evBlock = CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId, new Dictionary<string, object>() { { "_blockTimezoneId", string.Empty } });
                        _eventSender.SendEvent(evBlock);
                    }

                    if (reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number)
                    {
                        Msg evUnBlock = CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId, new Dictionary<string, object>() { { "_unBlockTimezoneId", string.Empty } });
                        _eventSender.SendEvent(evUnBlock);
                    }
                }
            }
            else
            {
                foreach (BaseChild reader in findAllReaders())
                {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number ||
                        reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number)
                    {
                        DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "extOpt", 2001);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Applies one person change. A null new user removes the old one. Info messages are sent
        /// only when generatePersonUpdateEvent is set. Errors are logged, and are reported only
        /// when GlobalOptions.SendCmdFailForUserUpdate is set. The elapsed time is logged on every
        /// path.
        /// </summary>
        private void onUserDynamic(User objOld, User objNew, bool forceWrite, bool generatePersonUpdateEvent)
        {
            User user = objNew ?? objOld;
            DateTime start = DateTime.Now;
            try
            {
                if (objNew == null)
                {
                    // remove
                    dbDeletePerson(objOld);

                    if (generatePersonUpdateEvent)
                    {
                        _dataHolder.SendInfoMessage(string.Format(Resources.PersonRemove, objOld.Name, objOld.Id));
                    }
                }
                else
                {
                    // An update is done as delete and then insert. When "_fake_dynamic" is
                    // non-zero and forceWrite is false, the person is left as it is.
                    delayDissconnection(0);

                    if (forceWrite || (_dataHolder.SystemSettings.Value.GetParamAsInt32("_fake_dynamic") == 0))
                    {
                        dbDeletePerson(objNew);
                        dbInsertPerson(objNew);

                        if (generatePersonUpdateEvent)
                        {
                            // A null old user means the person was created, so the create message
                            // is used instead of the update message.
                            _dataHolder.SendInfoMessage(string.Format((objOld == null) ? Resources.PersonCreate : Resources.PersonUpdate, user.Name, user.Id));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", user.ToNiceString(), e.ToString());

                if (GlobalOptions.SendCmdFailForUserUpdate)
                {
                    _dataHolder.SendErrorMessage(string.Format("{0}: {1}", Resources.FailUpdatePerson, user.ToNiceString()));
                }
            }

            Program.Log.DebugFormat("onUserDynamic took {0}ms", (DateTime.Now - start).TotalMilliseconds);
        }

        /// <summary>
        /// Rebuilds the whole access database in a fixed order. Holidays are written, timezones and
        /// levels are emptied and the always/never entries inserted, then timezones, then levels,
        /// and last all persons are deleted and rewritten by updatePersons. A duplicate card aborts
        /// before any change, and then no timing is logged.
        /// </summary>
        private bool sendAccounts()
        {
            delayDissconnection(0);

            if (!checkDuplicateCards())
            {
                return false;
            }

            DateTime start = DateTime.Now;
            try
            {
                dbUpdateHolidays(SprParser.Get().IntellectHolidays);
                dbDeleteAllTimezones();
                dbDeleteAllLevels();
                dbInsertAlwaysNeverTimezonesAndLevels();
                // Each timing log measures from the same start, so the values add up rather than
                // being per step.
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - start).TotalSeconds);

                insertAllTimezones();
                Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (DateTime.Now - start).TotalSeconds);

                insertAllLevels();
                Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - start).TotalSeconds);

                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - start).TotalSeconds);

                return updatePersons();
            }
            catch (Exception e)
            {
                Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", e.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full sendAccounts took: {0} seconds", (DateTime.Now - start).TotalSeconds);
            }
        }

        /// <summary>
        /// Empties holidays, timezones, levels and persons, and does not reinsert the always/never
        /// entries. Returns false only when a step throws.
        /// </summary>
        private bool clearAccounts()
        {
            delayDissconnection(0);

            DateTime start = DateTime.Now;
            try
            {
                dbDeleteHolidays();
                dbDeleteAllTimezones();
                dbDeleteAllLevels();
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - start).TotalSeconds);

                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - start).TotalSeconds);

                return true;
            }
            catch (Exception e)
            {
                Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", e.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (DateTime.Now - start).TotalSeconds);
            }
        }

        /// <summary>
        /// Builds three multi-row INSERT statements from all timezones. A timezone whose hash code
        /// cannot be obtained is skipped entirely and gets no rows. A timezone with no intervals
        /// still gets its id and tag rows.
        /// </summary>
        private void insertAllTimezones()
        {
            List<TimezoneSql> timezonesSql = new List<TimezoneSql>();

            foreach (MelsaNia.MelsaNiaRun.UsersStorage.Timezone tz in SprParser.Get().IntellectTimeZones.Values)
            {
                int hashCode;
                if (!HashCodesCache.Get().GetHashCodeForTimezone(tz, out hashCode))
                {
                    Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tz.Number);
                    continue;
                }

                TimezoneSql tzs = new TimezoneSql();
                tzs.Number = tz.Number;
                tzs.InsertIntervals = new List<string>();
                foreach (MelsaNia.MelsaNiaRun.UsersStorage.Timezone.Interval interval in tz.Intervals)
                {
                    tzs.InsertIntervals.Add(
                        string.Format(
                        "({0} , {1} , {2} , {3})",
                        tz.Number,
                        timeToString(interval.BeginTime),
                        timeToString(interval.EndTime),
                        interval.Day));
                }
                // Each tag row is (number, empty name, hash code). It is used below in an upsert
                // that changes only the tag of an existing row.
                tzs.UpdateHashCode = string.Format(
                    "({0},'',{1})",
                    tz.Number,
                    hashCode);

                timezonesSql.Add(tzs);
            }

            // Each entry is followed by a comma, and the last one is removed by shortening the
            // builder before use. For example, timezone 5 with two intervals and timezone 7 with
            // one give ids "(5),(7)", three interval tuples and tags "(5,'',h5),(7,'',h7)".
            StringBuilder ids = new StringBuilder();
            StringBuilder intervals = new StringBuilder();
            StringBuilder tags = new StringBuilder();
            foreach (TimezoneSql tz in timezonesSql)
            {
                ids.AppendFormat("({0})", tz.Number).Append(",");

                foreach (string interval in tz.InsertIntervals)
                {
                    intervals.Append(interval).Append(",");
                }

                tags.Append(tz.UpdateHashCode).Append(",");
            }

            // Each statement runs only when it has rows, so with no timezones nothing is written.
            if (ids.Length > 0)
            {
                --ids.Length;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxTimezone", "Id", ids.ToString()));
            }

            if (intervals.Length > 0)
            {
                --intervals.Length;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
                    "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days", intervals.ToString()));
            }

            if (tags.Length > 0)
            {
                --tags.Length;
                // The ids are inserted first, so the rows exist here and ON DUPLICATE KEY UPDATE
                // sets only their tag.
                dbExecNonQuery(string.Format("INSERT INTO axxTimezone (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", tags.ToString()));
            }
        }
    }
}
