/*
 * Handles controller events for card reads and PIN entries and decides access on the host. It
 * sends positive, negative, ask-for-PIN or remove-session packets, or raises access-request
 * events. The lists `_pinWaitingList` and `_accessRequestList` carry state between the card event
 * (0x58) and the later PIN event (0x59). The file also polls the channel for a reply matching a
 * request's sequence number, while setting aside card and PIN events that arrive in between. It
 * also finds child objects, applies live changes to holidays, levels, timezones and users, and
 * rebuilds or clears the whole access database in a fixed order.
 */
using System.Linq;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.ControllersUtils;
using MelsaNia.MelsaNiaRun.Objects.Version31.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace MelsaNia.MelsaNiaRun.Objects.Version31
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Completes a PIN check started by parseEvent0x58: byte 1 of the command is the reader the
        /// PIN came from, matched against PinReaderNumber, and eight bytes from offset 2 hold the
        /// entered value.
        /// </summary>
        private void parseEvent0x59(Packet ne)
        {
            int readerNumber = ne.Command[1];
            var pinWaiting = _pinWaitingList.Find(_pw => _pw.PinReaderNumber == readerNumber);
            if (pinWaiting == null)
            {
                Program.Log.InfoFormat("Unexpected PIN was read. Unknown reader. ReaderNumber: {0}", readerNumber);
                return;
            }

            var pinBytes = ByteUtils.ConvertArrayToUInt64(ne.Command, 2, 8);

            // For reader number 13 the value read is compared with the card number stored for this
            // session rather than with the user's PIN code.
            bool isPinMatched = false;
            if (readerNumber == 13)
            {
                isPinMatched = pinBytes == pinWaiting.Card;
            }
            else
            {
                ulong pin;
                // A user whose PinCode is not a valid unsigned number cannot match, so the session
                // is left waiting and nothing is sent.
                if (!UInt64.TryParse(pinWaiting.User.PinCode, out pin))
                {
                    Program.Log.InfoFormat("No pin code. Rare case. User: {0}", pinWaiting.User.Id);
                    return;
                }

                isPinMatched = pinBytes == pin;
            }

            // Trial counts every attempt, right or wrong, and only matters on the wrong-PIN branch
            // below.
            pinWaiting.Trial += 1;

            if (!isPinMatched)
            {
                Program.Log.InfoFormat("Wrong PIN ({2}). UserId: {0} Trial: {1}", pinWaiting.User.Id, pinWaiting.Trial, pinBytes);

                // Each wrong attempt raises a "144" event carrying the card and facility, even
                // when another try is still allowed.
                var errorMsg = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "144");
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(errorMsg, pinWaiting.FacilityCode, pinWaiting.Card);
                errorMsg.SetParamAsDateTime(DateTime.Now.AddSeconds(-1), "date", "time");
                _eventSender.SendEvent(errorMsg);

                // Trace: the first and second wrong PINs (Trial 1 and 2) ask again and keep the
                // session; the third (Trial 3) falls through, so a user gets at most three
                // attempts.
                if (pinWaiting.Trial < 3)
                {
                    var askPinPacket =
                        new AskForPinPacket(1,
                            pinWaiting.EventId, 20);
                    CommandExecuter.WritePacket(_comChannel, askPinPacket, ref _dataHolder._seq,
                        true, _dataHolder.IsAllLogLevel);
                    return;
                }
            }

            // Past this point the session is finished, whether by a match or by the third wrong
            // PIN, so it leaves the waiting list before the result is reported.
            _pinWaitingList.Remove(pinWaiting);

            Program.Log.InfoFormat("Is pin matched? {0} UserId: {1}", isPinMatched, pinWaiting.User.Id);
            // With _onlineComEnable set to 1 the controller gets a direct answer packet; otherwise
            // an access-request event is raised and recorded below.
            if (pinWaiting.Reader.Parameters.GetParamAsInt32("_onlineComEnable") == 1)
            {
                if (isPinMatched)
                {
                    sendPositiveAccessRequestResponsePacket(pinWaiting);
                }
                else
                {
                    sendNegativeAccessRequestResponsePacket(pinWaiting, 255, 255, 255, 255);
                }

                return;
            }

            // The action name becomes "AR_" followed by the enum name, for example
            // "AR_AccessAllowed" or "AR_InvalidPin".
            var result = isPinMatched ? SiteManager.CanPassResult.AccessAllowed : SiteManager.CanPassResult.InvalidPin;
            var msg = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "AR_" + result);
            msg.SetParam("param1", pinWaiting.User.Id);

            SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
            msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(pinWaiting.EventId));
            _eventSender.SendEvent(msg);

            // Keeps at most one pending request per reader and user pair: any older entry for the
            // same IntellectId and user is dropped before the new one is added.
            _accessRequestList.RemoveAll(
                ar_ =>
                    ar_.Reader.IntellectId == pinWaiting.Reader.IntellectId &&
                    ar_.User != null && ar_.User.Id == pinWaiting.User.Id);
            _accessRequestList.Add(new AccessRequestStruct
            {
                Reader = pinWaiting.Reader,
                User = pinWaiting.User,
                EventId = pinWaiting.EventId
            });
        }

        /// <summary>
        /// Writes a positive answer for the session's event id and reader, then waits through
        /// readResponse for the controller's reply; a missing reply is only logged.
        /// </summary>
        private void sendPositiveAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte userAuthenticatedNumber = 1)
        {
            var responsePacket = new PositiveAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, userAuthenticatedNumber);
            CommandExecuter.WritePacket(_comChannel, responsePacket, ref _dataHolder._seq,
                true, _dataHolder.IsAllLogLevel);
            if (readResponse(responsePacket) == null)
            {
                Program.Log.Warn("Failed to send positive access request response");
            }
            else
            {
                Program.Log.Info("Positive access request response is executed");
            }
        }

        /// <summary>
        /// Splits an int reason into four bytes and passes them from the last array element to the
        /// first as b23 to b26.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, int dane1)
        {
            byte[] deny_reason = ByteUtils.ConvertInt32ToByteArray(dane1);
            sendNegativeAccessRequestResponsePacket(pinWaiting,
                deny_reason[3], deny_reason[2], deny_reason[1], deny_reason[0]);
        }

        /// <summary>
        /// Sends the four reason bytes unchanged in a negative answer and waits for the reply,
        /// logging success or failure only.
        /// </summary>
        private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte b23, byte b24, byte b25, byte b26)
        {
            var responsePacket = new NegativeAccessRequestResponsePacket(1, pinWaiting.EventId, pinWaiting.Reader, b23, b24, b25, b26);
            CommandExecuter.WritePacket(_comChannel, responsePacket, ref _dataHolder._seq,
                true, _dataHolder.IsAllLogLevel);
            if (readResponse(responsePacket) == null)
            {
                Program.Log.Warn("Failed to send negative access request response");
            }
            else
            {
                Program.Log.Info("Negative access request response is executed");
            }
        }

        /// <summary>
        /// Handles a card read: bytes 1 to 4 are the event id, byte 5 the reader address, bytes 7
        /// to 14 the card and bytes 15 to 18 the facility code. Nothing happens when no site
        /// manager exists for this controller.
        /// </summary>
        private void parseEvent0x58(Packet ne)
        {
            SiteManager siteManager = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
            if (siteManager == null)
            {
                return;
            }

            var eventId = new byte[]
            {
                ne.Command[1],
                ne.Command[2],
                ne.Command[3],
                ne.Command[4]
            };
            int readerAddress = ne.Command[5];
            // A new card on a reader that still waits for a PIN cancels that older session on the
            // controller and drops it from the list.
            var pinWaiting = _pinWaitingList.Find(pw1 => pw1.Reader.Number.HasValue && pw1.Reader.Number.Value == readerAddress);
            if (pinWaiting != null)
            {
                var askPinPacket = new RemoveSessionPacket(1, pinWaiting.EventId);
                CommandExecuter.WritePacket(_comChannel, askPinPacket, ref _dataHolder._seq,
                    true, _dataHolder.IsAllLogLevel);
                _pinWaitingList.Remove(pinWaiting);
                Program.Log.InfoFormat("Previous PIN waiting request was removed. ReaderAddress: {0}", readerAddress);
            }

            var readerObj = findReaderByAddress(readerAddress);
            // Only plain readers are handled; if the address resolves to a virtual reader, or to
            // nothing, the cast yields null and the event is ignored.
            var reader = readerObj as Reader;
            if (reader == null)
            {
                return;
            }

            var cardBytes = new byte[8];
            Array.Copy(ne.Command, 7, cardBytes, 0, cardBytes.Length);
            // The bytes are reversed before BitConverter reads them, so on a little-endian host
            // the first command byte becomes the most significant.
            Array.Reverse(cardBytes);
            var card = BitConverter.ToUInt64(cardBytes, 0);

            var facilityBytes = new byte[4];
            Array.Copy(ne.Command, 15, facilityBytes, 0, facilityBytes.Length);
            Array.Reverse(facilityBytes);
            var facilityCode = BitConverter.ToUInt32(facilityBytes, 0);

            User passUser;
            SiteManager.SecondAuthFactor secondFactorAuth;
            var result = siteManager.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), false, out passUser, out secondFactorAuth);

            // The suspicious-behaviour check runs only when CanPass identified a user.
            var suspeciousBehavior = false;
            if (passUser != null)
            {
                suspeciousBehavior = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(passUser.Id, reader);
            }

            // A PIN is requested only when access is otherwise allowed, the second factor is a PIN
            // and no suspicious behaviour was found. For that reason SuspeciousBehavior in the new
            // session is always false.
            if (result == SiteManager.CanPassResult.AccessAllowed
                && secondFactorAuth == SiteManager.SecondAuthFactor.RequirePIN
                && !suspeciousBehavior)
            {
                var pinReader = reader;
                // _pinOnOtherReader names the reader whose PIN input is expected; 0 means the card
                // reader itself, so parseEvent0x59 matches on this address.
                var readerToReadPinCode = pinReader.Parameters.GetParamAsInt32("_pinOnOtherReader");
                if (readerToReadPinCode == 0)
                {
                    readerToReadPinCode = readerAddress;
                }

                var pinReaderNumber = readerToReadPinCode;
                var pinWaitingNew = new AccessRequestStruct
                {
                    EventId = eventId,
                    Reader = reader,
                    PinReaderNumber = pinReaderNumber,
                    User = passUser,
                    Card = card,
                    FacilityCode = facilityCode,
                    SuspeciousBehavior = suspeciousBehavior
                };
                // Replaces any older session on the same reader so that the list holds at most one
                // session per reader.
                _pinWaitingList.RemoveAll(pw_ => pw_.Reader.Number.Value == pinReader.Number.Value);
                _pinWaitingList.Add(pinWaitingNew);

                var askPinPacket = new AskForPinPacket(1, eventId,
                    20);
                CommandExecuter.WritePacket(_comChannel, askPinPacket, ref _dataHolder._seq,
                    true, _dataHolder.IsAllLogLevel);
            }
            else
            {
                // Value 1 answers the controller at once, 2 raises an event for an external
                // decision, and any other value sends nothing.
                var isOnlineModeEnabled = reader.Parameters.GetParamAsInt32("_onlineComEnable");
                switch (isOnlineModeEnabled)
                {
                    case 1:
                        Packet responsePacket;
                        if (suspeciousBehavior)
                        {
                            // Suspicious behaviour is checked before the CanPass result, so it
                            // denies with reason 1 even when access would be allowed; other
                            // denials use four zero bytes.
                            var deny_reason = ByteUtils.ConvertInt32ToByteArray(1);
                            responsePacket = new NegativeAccessRequestResponsePacket(1, eventId, reader,
                                deny_reason[3], deny_reason[2], deny_reason[1], deny_reason[0]);
                        }
                        else if (result != SiteManager.CanPassResult.AccessAllowed)
                        {
                            responsePacket =
                                new NegativeAccessRequestResponsePacket(1, eventId, reader, 0, 0, 0, 0);
                        }
                        else
                        {
                            responsePacket = new PositiveAccessRequestResponsePacket(1, eventId, reader, 1);
                        }
                        CommandExecuter.WritePacket(_comChannel, responsePacket, ref _dataHolder._seq,
                            true, _dataHolder.IsAllLogLevel);
                        if (readResponse(responsePacket) == null)
                        {
                            Program.Log.Warn("Failed to send access request response");
                        }
                        else
                        {
                            Program.Log.Info("Access request response is executed");
                        }
                        break;
                    case 2:
                        // Earlier pending requests by the same user on the same reader are each
                        // denied with reason 2 and removed, so only the newest one stays open.
                        if (passUser != null)
                        {
                            foreach (var ch in _accessRequestList.FindAll(ar_ =>
                                ar_.Reader.IntellectId == reader.IntellectId && ar_.User != null && ar_.User.Id == passUser.Id))
                            {
                                sendNegativeAccessRequestResponsePacket(ch, 2);
                            }
                            _accessRequestList.RemoveAll(
                                ar_ =>
                                    ar_.Reader.IntellectId == reader.IntellectId && ar_.User != null && ar_.User.Id == passUser.Id);
                        }
                        // Added even when no user was found, in which case later matching by user
                        // never selects it.
                        _accessRequestList.Add(new AccessRequestStruct
                        {
                            Reader = reader,
                            User = passUser,
                            EventId = eventId,
                            SuspeciousBehavior = suspeciousBehavior
                        });

                        var msg = new Msg(reader.IntellectType, reader.IntellectId, "");
                        // An allowed but suspicious pass is reported as "AR_SuspiciousBehavior";
                        // every other case uses "AR_" plus the CanPass result.
                        if ((result == SiteManager.CanPassResult.AccessAllowed) && suspeciousBehavior)
                        {
                            msg.Action = "AR_SuspiciousBehavior";
                        }
                        else
                        {
                            msg.Action = "AR_" + result;
                        }
                        if (passUser != null)
                        {
                            msg.SetParam("param1", passUser.Id);
                        }

                        SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityCode, card);
                        msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(eventId));
                        _eventSender.SendEvent(msg);
                        break;
                }
            }
        }

        /// <summary>
        /// Polls the channel until a packet with the request's Seq arrives or readResponseTimeout
        /// milliseconds pass, and returns null on timeout. Card (88) and PIN (89) events read
        /// during the wait go into newEvents for the caller instead of being lost.
        /// </summary>
        private Packet readResponseInternal(Packet request, int readResponseTimeout, int readPacketTimeout,
                                     out List<Packet> newEvents)
        {
            newEvents = new List<Packet>();
            var newEventsTmp = newEvents; //workaround anon func limitation
            var dtStart = DateTime.Now;
            while (true)
            {
                // The timeout is checked before each read, so the total wait can exceed
                // readResponseTimeout by up to one readPacketTimeout.
                if ((DateTime.Now - dtStart).TotalMilliseconds > readResponseTimeout)
                {
                    Program.Log.WarnFormat("Failed to read response. Timeout. Request address: {0} Seq: {1}", request.Address, request.Seq);
                    return null;
                }


                List<Packet> packets = CommandExecuter.ReadPackets(readPacketTimeout, _comChannel,
                    _dataHolder.IsAllLogLevel);
                if (packets.Count > 0)
                {
                    Packet result = null;

                        
                    // When several packets in one batch carry the matching Seq, the last one wins;
                    // events with 88 or 89 are never taken as the response.
                    packets.ForEach(packet =>
                    {
                        if (packet.Command.Count() > 0)
                        {
                            if (packet.Command[0] == 88 || packet.Command[0] == 89)
                            {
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
                        return result;
                    }
                }
                // Sleeps 1 ms between empty or non-matching reads so the loop does not spin.
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Collects the virtual readers held by each IO16 object; each such object is cast to
        /// IoxWinda to reach its VirtualReaders.
        /// </summary>
        private IEnumerable<BaseChild> findAllVirtualReaders()
        {
            var result = new List<BaseChild>();
            foreach (var ch in findAllIoxWindas())
            {
                result.AddRange(((IoxWinda)ch).VirtualReaders.Values);
            }
            return result;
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

        private IEnumerable<BaseChild> findAllIoxWindas()
        {
            return findAllObjects("MELSANIA_IO16");
        }

        private IEnumerable<BaseChild> findAllOutputs()
        {
            return findAllObjects("MELSANIA_OUTPUT");
        }

        /// <summary>
        /// Objects count as configured only when they have a Number; findObjectsWithBadConfig
        /// returns the same type with no Number.
        /// </summary>
        private IEnumerable<BaseChild> findAllObjects(string objectType)
        {
            return
                _children.Where(
                    child => child.IntellectType == objectType && child.Number.HasValue);
        }
        private IEnumerable<BaseChild> findObjectsWithBadConfig(string objectType)
        {
            // incorrect numeric configuration
            return
                _children.Where(
                    child => child.IntellectType == objectType && !child.Number.HasValue);
        }
        /// <summary>
        /// Matches on runtime type and IntellectId and returns the first hit, or null.
        /// </summary>
        private T findChild<T>(string intellectId) where T : BaseChild
        {
            return _children.Find(ch => ch is T && ch.IntellectId == intellectId) as T;
        }

        /// <summary>
        /// Plain readers among the children are searched first; virtual readers inside IO16 objects
        /// are searched only when none has that address.
        /// </summary>
        private BaseReader findReaderByAddress(int address)
        {
            var simpleRdr = findObjectByAddress<Reader>(address);
            if(simpleRdr != null)
            {
                return simpleRdr;
            }
            return findVirtualReaderByAddress(address);
        }
        private VirtualReader findVirtualReaderByAddress(int address)
        {
            foreach (var winda in findAllIoxWindas())
            {
                foreach (var rdr in ((IoxWinda)winda).VirtualReaders.Values)
                {
                    if(rdr.Number != null && rdr.Number.Value == address)
                    {
                        return rdr;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Compares Number as a nullable int, so children without a number never match.
        /// </summary>
        private T findObjectByAddress<T>(int address) where T : BaseChild
        {
            return _children.Find(ch => ch is T && ch.Number != null && ch.Number == address) as T;
        }
        private VirtualReader findVirtualReader(string intellectId)
        {
            foreach (var ch in findAllIoxWindas())
            {
                foreach (var rdr in ((IoxWinda)ch).VirtualReaders.Values)
                {
                    if (rdr.IntellectId == intellectId)
                    {
                        return rdr;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// A failed holiday write is logged and reported as an error message instead of being
        /// thrown to the caller.
        /// </summary>
        private void onHolidaysDynamic(List<DateTime> newHolidays)
        {
            try
            {
                dbUpdateHolidays(newHolidays);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to update access holidays. Exception: {0}", ex.ToString());
                _dataHolder.SendErrorMessage(Properties.Resources.UpdateHolidayError);
            }
        }

        /// <summary>
        /// A null old object means an insert, a null new object a delete by number, and two objects
        /// an update.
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
            catch (Exception ex)
            {
                var ourObj = (newObj ?? oldObj);
                Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", ourObj.Number, ex.ToString());
                _dataHolder.SendErrorMessage(Properties.Resources.UpdateLevelError);
            }
        }

        /// <summary>
        /// Uses the same insert, delete and update rule as levels, then adjusts readers; an
        /// exception from either step is logged and reported with the timezone's description.
        /// </summary>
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
                updateReaders(objOld, objNew);
            }
            catch (Exception ex)
            {
                var ourObj = objNew ?? objOld;
                Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", ourObj.Number, ex.ToString());
                _dataHolder.SendErrorMessage(string.Format("{0} ({1})",
                    Properties.Resources.UpdateTimezoneError, ourObj.ToNiceString()));
            }
        }

        /// <summary>
        /// After a delete, any reader whose block or unblock timezone pointed at the removed number
        /// has that parameter cleared through an update-object message. After an insert or update,
        /// the first reader that uses the timezone triggers one updateField call and the loop
        /// stops.
        /// </summary>
        private void updateReaders(Timezone objOld, Timezone objNew)
        {
            if (objNew == null)
            {
                foreach (var rd in findAllReaders())
                {
                    if (rd.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number)
                    {
                        var rdUpdMsg =
                            CoreMessageHelper.GetUpdateObjectMessage(rd.IntellectType, rd.IntellectId,
                                new Dictionary<string, object>
                                {
                                    {"_blockTimezoneId", String.Empty}
                                });
                        _eventSender.SendEvent(rdUpdMsg);
                    }
                    if (rd.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number)
                    {
                        var rdUpdMsg =
                            CoreMessageHelper.GetUpdateObjectMessage(rd.IntellectType, rd.IntellectId,
                                new Dictionary<string, object>
                                {
                                    {"_unBlockTimezoneId", String.Empty}
                                });
                        _eventSender.SendEvent(rdUpdMsg);
                    }
                }
            }
            else
            {
                foreach (var rd in findAllReaders())
                {
                    if (rd.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number ||
                        rd.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number)
                    {
                        updateField("kdUpdateConf", "extOpt", 2001);
                        return;
                    }
                }
                
            }
        }

        /// <summary>
        /// A null new user deletes the person. Otherwise the person is deleted and inserted again,
        /// which handles both create and update, but only when forceWrite is set or _fake_dynamic
        /// is 0.
        /// </summary>
        private void onUserDynamic(User objOld, User objNew, bool forceWrite, bool generatePersonUpdateEvent)
        {
            var ourObj = objNew ?? objOld;
            DateTime dt = DateTime.Now;
            try
            {
                if (objNew == null)
                {
                    dbDeletePerson(objOld);
                    if (generatePersonUpdateEvent)
                    {
                        _dataHolder.SendInfoMessage(String.Format(Properties.Resources.PersonRemove, objOld.Name, objOld.Id));
                    }
                }
                else
                {
                    if (forceWrite || _dataHolder.SystemSettings.Value.GetParamAsInt32("_fake_dynamic") == 0)
                    {
                        dbDeletePerson(objNew);
                        dbInsertPerson(objNew);
                        if (generatePersonUpdateEvent)
                        {
                            var tmpMsg = objOld == null ? Properties.Resources.PersonCreate : Properties.Resources.PersonUpdate;
                            _dataHolder.SendInfoMessage(String.Format(tmpMsg, ourObj.Name, ourObj.Id));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", ourObj.ToNiceString(), ex.ToString());
                // Failures are always logged, but an error message goes out only when
                // GlobalOptions.SendCmdFailForUserUpdate is set; the elapsed time is logged either
                // way.
                if (GlobalOptions.SendCmdFailForUserUpdate)
                {
                    _dataHolder.SendErrorMessage(String.Format("{0}: {1}",
                    Properties.Resources.FailUpdatePerson, ourObj.ToNiceString()));
                }
            }
            Program.Log.DebugFormat("onUserDynamic took {0}ms",(DateTime.Now - dt).TotalMilliseconds);

        }

        /// <summary>
        /// Rebuilds the controller's access data from SprParser: holidays, clearing timezones and
        /// levels, the always/never defaults, timezones, levels, clearing persons, then persons.
        /// The result is false on duplicate cards or on any exception, otherwise whatever
        /// updatePersons returns.
        /// </summary>
        private bool sendAccounts()
        {
            if (!checkDuplicateCards())
                return false;
            
            var dtStart = DateTime.Now;
            // One lastReadEventsTime is passed by reference through every step, so each step sees
            // the value left by the one before.
            var lastReadEventsTime = DateTime.Now;
            try
            {
                dbUpdateHolidays(SprParser.Get().IntellectHolidays);
                dbDeleteAllTimezones(ref lastReadEventsTime);
                dbDeleteAllLevels(ref lastReadEventsTime);
                dbInsertAlwaysNeverTimezonesAndLevels();
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - dtStart).TotalSeconds);

                insertAllTimezones(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (DateTime.Now - dtStart).TotalSeconds);
                insertAllLevels(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - dtStart).TotalSeconds);
                dbDeleteAllPersons(ref lastReadEventsTime);
                checkEvents(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - dtStart).TotalSeconds);

                return updatePersons();
            }
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full sendAccounts took: {0} seconds", (DateTime.Now - dtStart).TotalSeconds);
            }
        }

        /// <summary>
        /// Removes holidays, timezones, levels and persons without inserting anything back, calling
        /// checkEvents between steps; it returns true when no step throws.
        /// </summary>
        private bool clearAccounts()
        {
            var dtStart = DateTime.Now;
            var lastReadEventsTime = DateTime.Now;
            try
            {
                dbDeleteHolidays();
                dbDeleteAllTimezones(ref lastReadEventsTime);
                dbDeleteAllLevels(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds",
                                        (DateTime.Now - dtStart).TotalSeconds);
                checkEvents(ref lastReadEventsTime);
                dbDeleteAllPersons(ref lastReadEventsTime);
                checkEvents(ref lastReadEventsTime);
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - dtStart).TotalSeconds);
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (DateTime.Now - dtStart).TotalSeconds);
            }
        }

        /// <summary>
        /// Writes every timezone in three multi-row statements: ids into axxTimezone, intervals
        /// into axxWeekScheduleItem, and hash codes as tags. Timezones without a cached hash code
        /// are skipped entirely.
        /// </summary>
        private void insertAllTimezones(ref DateTime lastReadEventsTime)
        {
            var tmzSqls = new List<TimezoneSql>();
            foreach (var tmz in SprParser.Get().IntellectTimeZones.Values)
            {
                int hashCode;
                if (!HashCodesCache.Get().GetHashCodeForTimezone(tmz, out hashCode))
                {
                    Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", tmz.Number);
                    continue;
                }
                var tmzSql = new TimezoneSql { Number = tmz.Number, InsertIntervals = new List<string>() };
                foreach (var iv in tmz.Intervals)
                {
                    // Example: timezone 5 with two intervals gives two tuples "(5 , begin , end ,
                    // day)", one "(5)" id row and one "(5,'',hash)" tag row.
                    tmzSql.InsertIntervals.Add(string.Format("({0} , {1} , {2} , {3})",
                                                             tmz.Number,
                                                             timeToString(iv.BeginTime), timeToString(iv.EndTime),
                                                             iv.Day));
                }
                tmzSql.UpdateHashCode = string.Format("({0},'',{1})", tmz.Number, hashCode);
                tmzSqls.Add(tmzSql);
            }

            var tmzValuesSb = new StringBuilder();
            var ivlValuesSb = new StringBuilder();
            var hashesValuesSb = new StringBuilder();
            foreach (var tmzSql in tmzSqls)
            {
                tmzValuesSb.AppendFormat("({0})", tmzSql.Number).Append(",");
                foreach (var ivlValue in tmzSql.InsertIntervals)
                {
                    ivlValuesSb.Append(ivlValue).Append(",");
                }
                hashesValuesSb.Append(tmzSql.UpdateHashCode).Append(",");
            }

            // Each non-empty statement is followed by checkEvents; an empty builder skips its
            // statement, so no timezones means no SQL at all.
            checkEvents(ref lastReadEventsTime);

            int removeLastIndex;
            if (tmzValuesSb.Length > 0)
            {
                removeLastIndex = tmzValuesSb.Length - 1;//remove last ','
                tmzValuesSb.Length = removeLastIndex;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxTimezone", "Id", tmzValuesSb));
                checkEvents(ref lastReadEventsTime);
            }
            if (ivlValuesSb.Length > 0)
            {
                removeLastIndex = ivlValuesSb.Length - 1;//remove last ','
                ivlValuesSb.Length = removeLastIndex;
                dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}",
                                             "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days", ivlValuesSb));
                checkEvents(ref lastReadEventsTime);
            }
            if (hashesValuesSb.Length > 0)
            {
                removeLastIndex = hashesValuesSb.Length - 1;//remove last ','
                hashesValuesSb.Length = removeLastIndex;
                // The ids were inserted just above, so ON DUPLICATE KEY UPDATE (MySQL syntax) only
                // sets tag on those existing rows rather than adding new ones.
                dbExecNonQuery(string.Format("INSERT INTO axxTimezone (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE " +
                                        "tag = VALUES(tag)", hashesValuesSb));
                checkEvents(ref lastReadEventsTime);
            }
        }

    }
}
