/*
 * Handles card reads, operator requests and access-data sync for the controller: it decides what a
 * card holder may do at a reader, asks an operator when needed, and sends refusals back over the
 * controller channel. A refusal is written as a packet, and the reply is found by matching its
 * sequence number while event packets from address 1 are set aside. Lookup helpers search the
 * shared _children list by type, Intellect id or Number, and also search virtual readers held by
 * each MELSANIA_IO16 board. Dynamic-change handlers and full sync methods write holidays, time
 * zones, levels and persons into the controller database. A full sync first checks for duplicate
 * cards, then holidays, then time zones and levels, and persons last.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using log4net;
using DRAREREX.Misc;
using DRAREREX.Misc.X509;
using MySql.Data.MySqlClient;
using Renci.SshNet;
using MySql.Data.MySqlClient.Replication;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Packets.NetGetOut;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.XmlMessages;
using MelsaNiaRun.Objects;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version47.Packets;
using JaldeRen;
using DeviceStates = MelsaNia.MelsaNiaRun.Packets.ResponsePackets.DeviceStates;


namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Variables

        /// <summary>
        /// Result of a rights check, from most to least permissive; findUserAndCheckZoneRights
        /// prefers the first value that any level grants.
        /// </summary>
        private enum CheckUserZoneRightsResult
        {
            ZONE_ACTION_ALLOWED,
            ONLY_ACCESS_ALLOWED,
            NO_ACCESS_AT_ALL
        }

        /// <summary>
        /// Looks up the card holder, stored in the out parameter even when access is denied, and
        /// returns the highest right any active level grants at this reader. A missing, blocked or
        /// expired user gets NO_ACCESS_AT_ALL. Example: level A matches the reader in an active
        /// time zone but has Arm=false, and level B matches with Arm=true; for toArm=true the loop
        /// finds A, which only grants access, then B, which grants ZONE_ACTION_ALLOWED.
        /// </summary>
        private CheckUserZoneRightsResult findUserAndCheckZoneRights(ulong facilityCode, ulong card, Reader reader, bool toArm, out User user)
        {
            user = SprParser.Get().FindUserByCard(facilityCode, card);

            if (user == null)
            {
                return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;
            }

            if (user.IsBlocked)
            {
                return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;
            }

            // Expiry is compared with local time and is strict, so a user with no Expired value
            // never expires here.
            if (user.Expired.HasValue && user.Expired.Value < DateTime.Now)
            {
                return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;
            }

            bool zoneActionAllowed = false, onlyAccessAllowed = false;

            // An always-level user is allowed the zone action without any reader, access point or
            // time zone check.
            if (user.IsAlwaysLevel)
            {
                zoneActionAllowed = true;
            }
            else
            {
                foreach (int alId in user.ActiveLevelIds)
                {
                    // Once a zone action is granted no later level can weaken it, so the loop
                    // stops; until then later levels can still upgrade the result.
                    if (zoneActionAllowed)
                    {
                        break;
                    }

                    Level level;

                    if (SprParser.Get().IntellectLevels.TryGetValue(alId, out level))
                    {
                        // An access point matches only on both the reader's Intellect id and its
                        // Intellect type; a level with no matching point adds nothing.
                        Level.AccessPoint triggeredAccessPoint = level.AccessPoints.FirstOrDefault(ap => ap.Id == reader.IntellectId && ap.Type == reader.IntellectType);

                        if (triggeredAccessPoint != null)
                        {
                            int tzId = triggeredAccessPoint.TimeZone;

                            // A time zone id of -2 grants nothing for this level, and the loop
                            // moves on.
                            if (tzId != -2)
                            {
                                // With -1 the rights apply without any time zone lookup; continue
                                // skips the lookup below.
                                if (tzId == -1)
                                {
                                    // onlyAccessAllowed is set even when the Arm or Disarm flag is
                                    // false, so a matching point always grants at least access.
                                    zoneActionAllowed = toArm ? triggeredAccessPoint.Arm : triggeredAccessPoint.Disarm;
                                    onlyAccessAllowed = true;
                                    continue;
                                }

                                Timezone timezone;

                                // A time zone id that is not in IntellectTimeZones, or that is not
                                // active now, grants nothing for this level.
                                if (SprParser.Get().IntellectTimeZones.TryGetValue(tzId, out timezone))
                                {
                                    if (timezone.IsActive)
                                    {
                                        zoneActionAllowed = toArm ? triggeredAccessPoint.Arm : triggeredAccessPoint.Disarm;
                                        onlyAccessAllowed = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Zone action wins over plain access; with neither flag set the card is refused.
            if (zoneActionAllowed)
            {
                return CheckUserZoneRightsResult.ZONE_ACTION_ALLOWED;
            }
            if (onlyAccessAllowed)
            {
                return CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED;
            }
            return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;
        }

        /// <summary>
        /// Keeps at most one pending operator request per reader, card and facility code, then
        /// sends the operator an event. Any older request for the same triple is first refused on
        /// the controller with requestRepeated=true and then dropped. The new request is stored so
        /// the operator's answer can later be matched to its event id, zone and direction.
        /// </summary>
        private void sendRequestToOperator(byte[] eventId, Reader reader, ulong card, uint facilityCode, User user, int zoneNumber, bool toArm, string operatorRequestEvent)
        {
            // FindAll returns a separate list, so refusing each old request here does not disturb
            // the loop; the removal is done afterwards with the same predicate.
            foreach (var previousReq in _onlineModeZoneRequestsToOperator.FindAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode))
            {
                sendRefusedToArmDisarmZoneToController(previousReq.EventId, previousReq.ZoneNumber, previousReq.ToArm, previousReq.Reader, user, true);
            }

            _onlineModeZoneRequestsToOperator.RemoveAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode);
            _onlineModeZoneRequestsToOperator.Add(new OnlineModeZoneRequestToOperator
            {
                EventId = eventId,
                ToArm = toArm,
                ZoneNumber = zoneNumber,
                Reader = reader,
                User = user,
                Card = card,
                FacilityCode = facilityCode
            });

            Msg operatorRequestMsg = new Msg(reader.IntellectType, reader.IntellectId, operatorRequestEvent);
            // Only the first four bytes of eventId go into event_id, so eventId must hold at least
            // four bytes.
            operatorRequestMsg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));
            operatorRequestMsg.SetParam("card", card);
            operatorRequestMsg.SetParam("facility_code", facilityCode);
            // to_arm is sent as 1 for arming and 0 for disarming.
            operatorRequestMsg.SetParamInt("to_arm", toArm ? 1 : 0);
            _eventSender.SendEvent(operatorRequestMsg);
        }

        /// <summary>
        /// Sends a refuse packet for one zone request to the controller and waits for its reply
        /// through readResponse. A missing reply is only logged: no retry, no exception, and the
        /// caller cannot see it.
        /// </summary>
        private void sendRefusedToArmDisarmZoneToController(byte[] eventId, int zoneNumber, bool toArm, Reader reader, User user, bool requestRepeated = false)
        {
            Packet packet = new OnlineModeRefuseToArmDisarmZonePacket(1, eventId, zoneNumber, toArm, reader, requestRepeated, user);

            // The sequence field in _dataHolder is passed by reference, so WritePacket works on
            // the shared counter that replies are matched against by Seq.
            CommandExecuter.WritePacket(_comChannel, packet, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
            Program.Log.Debug(ByteUtils.ArrayToHexString(packet.Command));
            var result = readResponse(packet);

            if (result == null)
            {
                Program.Log.Info("Failed to send access request response");
            }
        }

        /// <summary>
        /// Polls the channel until a packet with the request's Seq arrives, or until
        /// readResponseTimeout milliseconds have passed, and then returns null. Packets from
        /// address 1 whose first command byte is 0x58, 0x59 or 0x5A go into newEvents and are never
        /// taken as the response. newEvents keeps whatever events were collected even on timeout,
        /// so callers can still handle them.
        /// </summary>
        private Packet readResponseInternal(Packet request, int readResponseTimeout, int readPacketTimeout, out List<Packet> newEvents)
        {
            newEvents = new List<Packet>();
            // events is the same list object as newEvents, so adding to it fills the out
            // parameter.
            var events = newEvents; 
            DateTime start = DateTime.Now;
            while (true)
            {
                // The timeout is checked only at the top of each pass, so a ReadPackets call
                // already running is not cut short; the total wait can run past
                // readResponseTimeout.
                if ((DateTime.Now - start).TotalMilliseconds > readResponseTimeout) 
                {
                    Program.Log.WarnFormat("Failed to read response. Timeout. Request address: {0} Seq: {1}", request.Address, request.Seq);
                    return null; 
                }

                var responses = CommandExecuter.ReadPackets(readPacketTimeout, _comChannel, _dataHolder.IsAllLogLevel);
                if (responses.Count > 0)
                {
                    Packet response = null;
                    foreach (var item in responses)
                    {
                        // Packets with an empty command or another address skip the event check
                        // and are only compared by Seq.
                        if (item.Command.Count() != 0 && item.Address == 1)
                        {
                            if (item.Command[0] == 0x58 || item.Command[0] == 0x59 || item.Command[0] == 0x5A)
                            {
                                events.Add(item);
                                continue;
                            }
                        }

                        // If one batch holds several packets with the matching Seq, the last one
                        // is returned.
                        if (item.Seq == request.Seq)
                        {
                            response = item;
                        }
                    }

                    if (response != null)
                    {
                        return response;
                    }
                }

                // The short sleep stops the loop from spinning when ReadPackets returns nothing.
                Thread.Sleep(1);
            }
        }
        #endregion Variables


        #region Functions

        /// <summary>
        /// Flattens the virtual readers of every configured MELSANIA_IO16 board into one list;
        /// boards without a Number are skipped by findAllIoxWindas.
        /// </summary>
        private IEnumerable<BaseChild> findAllVirtualReaders()
        {
            List<BaseChild> result = new List<BaseChild>();

            foreach (var winda in findAllIoxWindas())
            {
                // Each item is cast to IoxWinda, so every MELSANIA_IO16 child is expected to be of
                // that type.
                result.AddRange(((IoxWinda)winda).VirtualReaders.Values as IEnumerable<BaseChild>);
            }

            return result;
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
        /// Returns the KONE objects of the given type for the group named in this controller's
        /// _kone_group parameter. If the parameter is empty, the group has no settings or the type
        /// is absent, the result is an empty list rather than null.
        /// </summary>
        private IEnumerable<Msg> findAllKoneObjects(string objectType)
        {
            string koneGroupIntellectId = _dataHolder.Params.Value.GetParam("_kone_group");

            if (string.IsNullOrEmpty(koneGroupIntellectId))
            {
                return new List<Msg>();
            }

            var settings = Storage.Inst.GetKoneGroupSettings(koneGroupIntellectId);

            if (settings == null)
            {
                return new List<Msg>();
            }

            if (!settings.ContainsKey(objectType))
            {
                return new List<Msg>();
            }

            return settings[objectType];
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
        /// Only children with a Number count as configured; findObjectsWithBadConfig returns the
        /// rest, so the two calls split each type in two.
        /// </summary>
        private IEnumerable<BaseChild> findAllObjects(string objectType)
        {
            return _children.Where(child => (child.IntellectType == objectType) && child.Number != null);
        }

        private IEnumerable<BaseChild> findObjectsWithBadConfig(string objectType)
        {
            return _children.Where(child => (child.IntellectType == objectType) && child.Number == null);                
        }

        /// <summary>
        /// Matches any child assignable to T, subclasses included, and returns null when none has
        /// the id.
        /// </summary>
        private T findChild<T>(string intellectId) where T : BaseChild
        {
            return _children.Find(ch => (ch is T) && ch.IntellectId == intellectId) as T;
        }

        private BaseChild findChild(string intelType, string intelId)
        {
            // Needs an exact match on both type and id; the first match in _children wins.
            return _children.Find(ch => ch.IntellectType == intelType && ch.IntellectId == intelId);
        }

        private Input findInputByAddress(int address)
        {
            return findObjectByAddress<Input>(address);
        }

        /// <summary>
        /// Physical readers are searched first, so if a physical and a virtual reader share an
        /// address the physical one is returned; null only when neither exists.
        /// </summary>
        private BaseReader findReaderByAddress(int address)
        {
            var reader = findObjectByAddress<Reader>(address);

            if (reader != null)
            {
                return reader;
            }

            var virtReader = findVirtualReaderByAddress(address);

            return virtReader;
        }

        /// <summary>
        /// Walks every configured IO16 board's virtual readers and returns the first whose Number
        /// equals the address; virtual readers without a Number never match.
        /// </summary>
        private VirtualReader findVirtualReaderByAddress(int address)
        {
            foreach (var reader in findAllIoxWindas())
            {
                foreach (var virt_reader in ((IoxWinda)reader).VirtualReaders.Values)
                {
                    int? virtReaderAddress = virt_reader.Number;

                    if (virtReaderAddress != null && virtReaderAddress == address)
                    {
                        return virt_reader;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first child of type T whose Number equals the address, or null; virtual
        /// readers are not in this search.
        /// </summary>
        private T findObjectByAddress<T>(int address) where T : BaseChild
        {
            return _children.Find(ch => (ch is T) && ch.Number != null && ch.Number == address) as T;
        }


        /// <summary>
        /// Searches only virtual readers by Intellect id; readers held directly in _children are
        /// found with findChild instead.
        /// </summary>
        private VirtualReader findVirtualReader(string intellectId)
        {
            foreach (var reader in findAllIoxWindas())
            {
                foreach (var virt in ((IoxWinda)reader).VirtualReaders.Values)
                {
                    if (virt.IntellectId == intellectId)
                        return virt;
                }
            }
            return null;
        }


        /// <summary>
        /// Collects IPv4, non-loopback unicast addresses of every interface that is up and has at
        /// least one gateway; the result is empty if no interface qualifies.
        /// </summary>
        public static List<IPAddress> GetAllUsefullIpAdresses()
        {
            var result = new List<IPAddress>();

            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus != OperationalStatus.Up)
                    continue;

                IPInterfaceProperties properties = adapter.GetIPProperties();

                if (properties.GatewayAddresses.Count == 0) continue;

                foreach (UnicastIPAddressInformation unicastIPAddressInformation
                             in properties.UnicastAddresses)
                {
                    if (unicastIPAddressInformation.Address.AddressFamily != AddressFamily.InterNetwork)
                        continue;

                    if (IPAddress.IsLoopback(unicastIPAddressInformation.Address))
                        continue;

                    result.Add(unicastIPAddressInformation.Address);
                }
            }
            return result;
        }

        /// <summary>
        /// A failed holiday write is logged and reported as an error message but not rethrown, so
        /// the caller carries on.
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
                _dataHolder.SendErrorMessage(Resources.UpdateHolidayError);
            }
        }

        /// <summary>
        /// A null old level means insert, a null new level means delete by the old level's Number,
        /// and two levels mean update. Failures are logged and reported, not rethrown.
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
                var level = newObj ?? oldObj;
                Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", level.Number, ex.ToString());
                _dataHolder.SendErrorMessage(Resources.UpdateLevelError);
            }
        }

        /// <summary>
        /// Same insert, delete or update choice as for levels. updateReaders runs only after the
        /// database write succeeds, because an exception skips it.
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
                var tz = objNew ?? objOld;
                Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", tz.Number, ex.ToString());
                _dataHolder.SendErrorMessage(string.Format("{0} ({1})", Resources.UpdateTimezoneError, tz.ToNiceString()));
            }
        }

        /// <summary>
        /// When a time zone is deleted, every reader whose _blockTimezoneId or _unBlockTimezoneId
        /// equals its Number gets that parameter cleared through an update-object event. When one
        /// is inserted or changed and any reader refers to it, the value 2001 is written to
        /// kdUpdateConf.extOpt once and the scan stops.
        /// </summary>
        private void updateReaders(Timezone objOld, Timezone objNew)
        {
            if (objNew == null )
            {
                foreach (BaseChild reader in findAllReaders())
                {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number)
                    {
                        Msg msg = CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId, new Dictionary<string, object> { { "_blockTimezoneId", string.Empty } });
                        _eventSender.SendEvent(msg);
                    }
                    if (reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number)
                    {
                        Msg msg = CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId, new Dictionary<string, object> { { "_unBlockTimezoneId", string.Empty } });
                        _eventSender.SendEvent(msg);
                    }
                }
            }
            else
            {
                foreach (BaseChild reader in findAllReaders())
                {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number || reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number)
                    {
                        DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "extOpt", 2001);
                        return;
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes one person change to the controller database. A null objNew deletes objOld;
        /// otherwise the person is deleted and re-inserted. When forceWrite is false, the Id is
        /// numeric and the controller reported a hash for it, an equal cached hash skips the write.
        /// If the cached hash cannot be read, a warning is logged and the write goes ahead.
        /// </summary>
        private void onUserDynamic(User objOld, User objNew, bool forceWrite, bool generatePersonUpdateEvent)
        {
            // user is whichever object is not null and is only used for messages and logs, so at
            // least one of the two must be set.
            User user = objNew ?? objOld;
            var start = DateTime.Now;
            try
            {
                if (objNew == null)
                {
                    dbDeletePerson(objOld);
                    if (generatePersonUpdateEvent)
                        _dataHolder.SendInfoMessage(string.Format(Resources.PersonRemove, objOld.GetNameAndSurname(), objOld.Id));
                }
                else
                {
                    int uid;

                    if (!forceWrite && Int32.TryParse(objNew.Id, out uid) && _userIdsAndHashesFromController.ContainsKey(uid))
                    {
                        int hashFromCache;

                        if (HashCodesCache.Get().GetHashCodeForUser(objNew, out hashFromCache))
                        {
                            if (_userIdsAndHashesFromController[uid] == hashFromCache)
                            {
                                Program.Log.DebugFormat("No need to update user {0}: the same hashcodes", objNew.Id);
                                // This early return also skips the duration logging at the end of
                                // the method.
                                return;
                            }
                        }
                        else
                        {
                            Program.Log.WarnFormat("Failed to get user's hashcode. PersonId: {0}", user.Id);
                        }
                    }

                    // delayDissconnection is called before any database write for this person.
                    delayDissconnection();

                    // With _fake_dynamic set, a non-forced update leaves the person as it is.
                    if (forceWrite || !_dataHolder.SystemSettings.Value.GetParamAsBool("_fake_dynamic"))
                    {
                        dbDeletePerson(objNew);
                        bool wrote = dbInsertPerson(objNew);

                        // A success message goes out only when generatePersonUpdateEvent is set,
                        // but a failed insert is always reported.
                        if (wrote && generatePersonUpdateEvent)
                        {
                            _dataHolder.SendInfoMessage(string.Format(objOld == null ? Resources.PersonCreate : Resources.PersonUpdate, user.GetNameAndSurname(),user.Id));
                        }
                        else if (!wrote)
                        {
                            _dataHolder.SendErrorMessage(string.Format("{0}: {1}", Resources.FailUpdatePerson, user.ToNiceString()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", user.ToNiceString(), ex.ToString());
                // Whether an exception also produces an error message depends on
                // GlobalOptions.SendCmdFailForUserUpdate; the exception is never rethrown.
                if(GlobalOptions.SendCmdFailForUserUpdate)
                    _dataHolder.SendErrorMessage(string.Format("{0}: {1}", Resources.FailUpdatePerson, user.ToNiceString()));
            }

            var duration = (DateTime.Now - start).TotalMilliseconds;

            // Calls longer than 3000 ms are logged as warnings, shorter ones at debug level.
            if(duration > 3000)
            {
                Program.Log.WarnFormat("onUserDynamic took {0}ms (user ID: {1}) - it's very long!!", duration, user.Id);
            }
            else
            {
                Program.Log.DebugFormat("onUserDynamic took {0}ms (user ID: {1})", duration, user.Id);
            }
        }

        /// <summary>
        /// Rebuilds all access data in the controller database from SprParser. Duplicate cards stop
        /// the sync before anything is written. Holidays are written, time zones and levels are
        /// wiped, and the fixed always and never entries are restored before every time zone and
        /// level is inserted. Persons are wiped and rewritten last. Returns updatePersons' result,
        /// or false on any exception; the total time is logged either way.
        /// </summary>
        private bool sendAccounts()
        {
            delayDissconnection();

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
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - start).TotalSeconds);
                insertAllTimezones();
                insertAllLevels();

                dbDeleteAllPersons();

                return updatePersons(SprParser.Get().IntellectUsers);
            }
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("Full sendAccounts took: {0} seconds", (DateTime.Now - start).TotalSeconds);
            }
        }

        /// <summary>
        /// Deletes holidays, time zones, levels and persons without restoring the always and never
        /// entries that sendAccounts puts back. Returns true only when every delete ran without an
        /// exception.
        /// </summary>
        private bool clearAccounts()
        {
            delayDissconnection();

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
            catch (Exception ex)
            {
                Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (DateTime.Now - start).TotalSeconds);
            }
        }

        /// <summary>
        /// Inserts every time zone with up to three multi-row statements: ids into axxTimezone,
        /// intervals into axxWeekScheduleItem, and hash tags. A time zone whose hash cannot be read
        /// is skipped entirely. Example: time zone 5 with two intervals adds "(5)", two "(5 , begin
        /// , end , day)" rows and "(5,'',hash)". With no time zones the query list is empty.
        /// </summary>
        private void insertAllTimezones()
        {
            DateTime start = DateTime.Now;
            List<TimezoneSql> values = new List<TimezoneSql>();

            foreach (Timezone timezone in SprParser.Get().IntellectTimeZones.Values)
            {
                int timeZoneHashCode;

                if (!HashCodesCache.Get().GetHashCodeForTimezone(timezone, out timeZoneHashCode))
                {
                    Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", timezone.Number);
                    continue;
                }

                TimezoneSql tzSql = new TimezoneSql();
                tzSql.Number = timezone.Number;
                tzSql.InsertIntervals = new List<string>();

                foreach (Timezone.Interval interval in timezone.Intervals)
                {
                    // Each interval becomes one row of time zone number, formatted begin and end
                    // time, and its Day value stored in the Days column.
                    tzSql.InsertIntervals.Add(string.Format("({0} , {1} , {2} , {3})", timezone.Number, timeToString(interval.BeginTime), timeToString(interval.EndTime), interval.Day));
                }

                tzSql.UpdateHashCode = string.Format("({0},'',{1})", timezone.Number, timeZoneHashCode);

                values.Add(tzSql);
            }

            StringBuilder valuesTz = new StringBuilder();
            StringBuilder valuesIntervals = new StringBuilder();
            StringBuilder valuesHashCodes = new StringBuilder();

            foreach (TimezoneSql tz in values)
            {
                // Each value is followed by a comma, and the last one is trimmed below before the
                // text is used.
                valuesTz.AppendFormat("({0})", tz.Number).Append(",");

                foreach (string inter in tz.InsertIntervals)
                {
                    valuesIntervals.Append(inter).Append(",");
                }

                valuesHashCodes.Append(tz.UpdateHashCode).Append(",");
            }

            List<string> queries = new List<string>();

            if (valuesTz.Length > 0)
            {
                // Dropping the final character removes the trailing comma left by the loop above.
                valuesTz.Length--;
                queries.Add(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxTimezone", "Id", valuesTz.ToString()));
            }
            
            if (valuesIntervals.Length > 0)
            {
                valuesIntervals.Length--;
                queries.Add(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}", "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days", valuesIntervals.ToString()));
            }

            if (valuesHashCodes.Length > 0)
            {
                valuesHashCodes.Length--;
                // The ids already exist from the first statement, so ON DUPLICATE KEY turns this
                // into an update of tag to the hash; name is given as an empty string only to
                // satisfy the insert form.
                queries.Add(string.Format("INSERT INTO axxTimezone (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", valuesHashCodes.ToString()));
            }
            // All statements go to dbExecNonQuery as one list, in the order ids, intervals, then
            // tags.
            dbExecNonQuery(queries);
            Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (DateTime.Now - start).TotalSeconds);
        }


        #endregion Functions
    }
}
