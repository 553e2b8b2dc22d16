/*
 * Works out a card's rights at a reader, sends arm/disarm requests to an operator and refusals
 * back to the controller, and reads controller replies. It also finds child objects by type, id or
 * address, copies dynamic changes to holidays, levels, time zones and users into the database, and
 * runs full account uploads and clears. Pending operator requests live in
 * _onlineModeZoneRequestsToOperator, and packets share the sequence counter in _dataHolder._seq. A
 * full upload runs in this order: holidays, then clearing time zones and levels, then the
 * always/never rows, then all time zones and levels, then persons.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version46.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Private Methods

        /// <summary>
        /// Returns NO_ACCESS_AT_ALL for an unknown, blocked or expired card. IsAlwaysLevel grants
        /// the zone action outright. Otherwise the user's active levels are searched for an access
        /// point matching this reader's id and type. A matching point that applies lets the card
        /// through the reader, and its Arm or Disarm flag decides the zone action. Example: one
        /// level, point with TimeZone -1, Arm false, toArm true gives accessAllowed false and
        /// accessDisallowed true, so the result is ONLY_ACCESS_ALLOWED.
        /// </summary>
        private CheckUserZoneRightsResult findUserAndCheckZoneRights(ulong facilityCode, ulong card, Reader reader, bool toArm, out User user)
        {
            user = SprParser.Get().FindUserByCard(facilityCode, card);

            if (user == null)
                return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;

            if (user.IsBlocked)
                return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;

            // A null Expired means the user never expires; the check uses local time.
            if (user.Expired != null && user.Expired.Value < System.DateTime.Now)
                return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;

            var accessAllowed = false;
            var accessDisallowed = false;
            if (user.IsAlwaysLevel)
            {
                accessAllowed = true;
            }
            else
            {
                foreach (var intellectLevelId in user.ActiveLevelIds)
                {
                    // Once one level grants the action, the remaining levels are not looked at.
                    if (accessAllowed)
                        break;

                    Level level;
                    // Level ids missing from IntellectLevels are skipped.
                    if (SprParser.Get().IntellectLevels.TryGetValue(intellectLevelId, out level))
                    {
                        // Only the first access point matching both id and type is used, even if a
                        // level lists the reader more than once.
                        var accessPoint = level.AccessPoints.FirstOrDefault(ap => ap.Id == reader.IntellectId && ap.Type == reader.IntellectType);
                        if (accessPoint != null)
                        {
                            // TimeZone -1 applies at any time and -2 never applies. Any other
                            // value applies only if that time zone is known and currently active.
                            if (accessPoint.TimeZone == -1)
                            {
                                accessAllowed = toArm ? accessPoint.Arm : accessPoint.Disarm;
                                accessDisallowed = true;
                            }
                            else if (accessPoint.TimeZone != -2)
                            {
                                Timezone timezone;
                                if (SprParser.Get().IntellectTimeZones.TryGetValue(accessPoint.TimeZone, out timezone) && timezone.IsActive)
                                {
                                    accessAllowed = toArm ? accessPoint.Arm : accessPoint.Disarm;
                                    accessDisallowed = true;
                                }
                            }
                        }
                    }
                }
            }

            // The zone action takes precedence over plain access; with neither flag set there is
            // no access.
            if (accessAllowed)
                return CheckUserZoneRightsResult.ZONE_ACTION_ALLOWED;
            if (accessDisallowed)
                return CheckUserZoneRightsResult.ONLY_ACCESS_ALLOWED;
            return CheckUserZoneRightsResult.NO_ACCESS_AT_ALL;
        }

        /// <summary>
        /// Keeps at most one pending request per reader id, card and facility code. Any earlier
        /// request for that triple is refused to the controller with requestRepeated set, then
        /// removed, before the new one is stored. After that an event carrying the first four bytes
        /// of eventId, the card, the facility code and the direction is sent to the operator.
        /// </summary>
        private void sendRequestToOperator(byte[] eventId, Reader reader, ulong card, uint facilityCode, User user, int zoneNumber, bool toArm, string operatorRequestEvent)
        {
            // Matching here is by reader IntellectId only, not by reader type.
            foreach (var oldRequest in _onlineModeZoneRequestsToOperator.FindAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode))
                sendRefusedToArmDisarmZoneToController(oldRequest.EventId, oldRequest.ZoneNumber, oldRequest.ToArm, oldRequest.Reader, user, true);
            _onlineModeZoneRequestsToOperator.RemoveAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId && ar_.Card == card && ar_.FacilityCode == facilityCode);
            _onlineModeZoneRequestsToOperator.Add(new OnlineModeZoneRequestToOperator() { EventId = eventId, ToArm = toArm, ZoneNumber = zoneNumber, Reader = reader, User = user, Card = card, FacilityCode = facilityCode });

            var operatorRequestMessage = new Msg(reader.IntellectType, reader.IntellectId, operatorRequestEvent);
            // eventId must hold at least four bytes, because they are read as one uint.
            operatorRequestMessage.SetParam<uint>("event_id", ByteUtils.ConvertArrayToUInt32(eventId, 0, 4));
            operatorRequestMessage.SetParam<ulong>("card", card);
            operatorRequestMessage.SetParam<uint>("facility_code", facilityCode);
            operatorRequestMessage.SetParamInt("to_arm", toArm ? 1 : 0);
            _eventSender.SendEvent(operatorRequestMessage);
        }

        /// <summary>
        /// Sends the refusal packet to controller address 1 and waits for its reply. WritePacket
        /// takes the shared sequence counter by ref, so every packet sent advances it. A missing
        /// reply is only logged and is not retried.
        /// </summary>
        private void sendRefusedToArmDisarmZoneToController(byte[] eventId, int zoneNumber, bool toArm, Reader reader, User user, bool requestRepeated = false)
        {
            var packet = new OnlineModeRefuseToArmDisarmZonePacket(1, eventId, zoneNumber, toArm, reader, requestRepeated, user);
            CommandExecuter.WritePacket(_comChannel, packet, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
            Program.Log.Debug(ByteUtils.ArrayToHexString(packet.Command));
            if (readResponse(packet) == null)
                Program.Log.Info("Failed to send access request response");
        }

        /// <summary>
        /// Polls the channel until a packet with the request's Seq arrives or readResponseTimeout
        /// ms have passed. Each read waits up to readPacketTimeout, so the total wait can run past
        /// the limit by about one read. Event packets read in the meantime go into newEvents, even
        /// when the call returns null on timeout.
        /// </summary>
        private Packet readResponseInternal(Packet request, int readResponseTimeout, int readPacketTimeout, out List<Packet> newEvents)
        {
            newEvents = new List<Packet>();
            var newEventsForOut = newEvents;
            var startTime = System.DateTime.Now;
            while (true)
            {
                // Example: readResponseTimeout 1000 and readPacketTimeout 200. A read started at
                // 950 ms may finish near 1150 ms, and the next pass then times out.
                if ((System.DateTime.Now - startTime).TotalMilliseconds > readResponseTimeout)
                {
                    Program.Log.WarnFormat("Failed to read response. Timeout. Request address: {0} Seq: {1}", request.Address, request.Seq);
                    return null;
                }

                var currPackets = CommandExecuter.ReadPackets(readPacketTimeout, _comChannel, _dataHolder.IsAllLogLevel);
                if (currPackets.Count > 0)
                {
                    Packet responsePacket = null;
                    foreach (var currPacket in currPackets)
                    {
                        // Packets from address 1 whose first command byte is 88, 89 or 90 are
                        // treated as events and never as the response, even if their Seq matches.
                        if (currPacket.Command.Count() > 0 
                            && currPacket.Address == 1 
                            && (currPacket.Command[0] == 88
                            || currPacket.Command[0] == 89 || currPacket.Command[0] == 90))
                        {
                            newEventsForOut.Add(currPacket);
                            continue;
                        }
                        
                        // If several packets in one batch carry the request's Seq, the last one is
                        // returned.
                        if (currPacket.Seq == request.Seq)
                            responsePacket = currPacket;
                    }

                    if (responsePacket != null)
                    {
                        return responsePacket;
                    }
                }

                // A 1 ms pause stops the loop from spinning when reads return at once.
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Gathers the virtual readers of every numbered MELSANIA_IO16 child, which is expected to
        /// be an IoxWinda.
        /// </summary>
        private IEnumerable<BaseChild> findAllVirtualReaders()
        {
            var result = new List<BaseChild>();
            foreach (var iox in findAllIoxWindas())
                result.AddRange((iox as IoxWinda).VirtualReaders.Values);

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
        /// The group name comes from the _kone_group parameter. An unset name, a group with no
        /// stored settings, or a group without this object type all yield an empty list. Otherwise
        /// the stored list is returned as it is.
        /// </summary>
        private IEnumerable<Msg> findAllKoneObjects(string objectType)
        {
            var groupName = _dataHolder.Params.Value.GetParam("_kone_group");
            if (string.IsNullOrEmpty(groupName))
                return new List<Msg>();

            var koneGroupSettings = Storage.Inst.GetKoneGroupSettings(groupName);
            if (koneGroupSettings == null)
                return new List<Msg>();

            if (!koneGroupSettings.ContainsKey(objectType))
                return new List<Msg>();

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
        /// Children with a Number count as configured. Those without one are what
        /// findObjectsWithBadConfig returns, so the two filters split each type between them. Both
        /// are lazy and read _children only when enumerated.
        /// </summary>
        private IEnumerable<BaseChild> findAllObjects(string objectType)
        {
            return _children.Where(child => child.IntellectType == objectType && child.Number != null);
        }

        private IEnumerable<BaseChild> findObjectsWithBadConfig(string objectType)
        {
            return _children.Where(child => child.IntellectType == objectType && child.Number == null);
        }

        private T findChild<T>(string intellectId) where T : BaseChild
        {
            // Returns the first child that is a T with this id, or null.
            return _children.Find(ch => ch is T && ch.IntellectId == intellectId) as T;
        }

        private BaseChild findChild(string intelType, string intelId)
        {
            return _children.Find(ch => ch.IntellectType == intelType && ch.IntellectId == intelId);
        }

        private Input findInputByAddress(int address)
        {
            return findObjectByAddress<Input>(address);
        }

        /// <summary>
        /// Physical readers are searched first, so a Reader wins over a virtual reader at the same
        /// address.
        /// </summary>
        private BaseReader findReaderByAddress(int address)
        {
            BaseReader reader = findObjectByAddress<Reader>(address);
            if (reader != null)
                return reader;

            return findVirtualReaderByAddress(address);
        }
        
        private VirtualReader findVirtualReaderByAddress(int address)
        {
            foreach (var iox in findAllIoxWindas())
            {
                foreach (var reader in (iox as IoxWinda).VirtualReaders.Values)
                {
                    if (reader.Number == address)
                        return reader;
                }
            }

            return null;
        }

        /// <summary>
        /// Children without a Number never match an address.
        /// </summary>
        private T findObjectByAddress<T>(int address) where T : BaseChild
        {
            return _children.Find(ch => ch is T && ch.Number != null && ch.Number == address) as T;
        }

        /// <summary>
        /// Searches virtual readers by id; these are not in _children, so findChild does not find
        /// them.
        /// </summary>
        private VirtualReader findVirtualReader(string intellectId)
        {
            foreach (var iox in findAllIoxWindas())
            {
                foreach (var reader in (iox as IoxWinda).VirtualReaders.Values)
                {
                    if (reader.IntellectId == intellectId)
                        return reader;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects IPv4 unicast addresses that are not loopback, from interfaces that are up and
        /// have at least one gateway.
        /// </summary>
        public static List<IPAddress> GetAllUsefullIpAdresses()
        {
            var localAddresses = new List<IPAddress>();
            var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (var networkInterface in networkInterfaces)
            {
                if (networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    var adapterProperties = networkInterface.GetIPProperties();
                    if (adapterProperties.GatewayAddresses.Count == 0)
                        continue; // Skip interfaces without gateway

                    foreach (var addressInfo in adapterProperties.UnicastAddresses)
                    {
                        if (addressInfo.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !IPAddress.IsLoopback(addressInfo.Address))
                            localAddresses.Add(addressInfo.Address);
                    }
                }
            }

            return localAddresses;
        }

        /// <summary>
        /// A failed update is logged and reported through SendErrorMessage; the exception is not
        /// rethrown.
        /// </summary>
        private void onHolidaysDynamic(List<System.DateTime> newHolidays)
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
        /// A null old level means insert, and a null new level means delete by the old level's
        /// number. With both present the level is updated. Failures are logged and reported, not
        /// rethrown.
        /// </summary>
        private void onLevelDynamic(Level oldObj, Level newObj)
        {
            try 
            {
                if (oldObj == null)
                    dbInsertLevel(newObj);
                else if (newObj == null)
                    dbDeleteLevel(oldObj.Number);
                else
                    dbUpdateLevel(newObj);
            }
            catch (Exception ex)
            {
                var level = newObj ?? oldObj;
                Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", level.Number, ex.ToString());
                _dataHolder.SendErrorMessage(Resources.UpdateLevelError);
            }
        }

        /// <summary>
        /// Uses the same insert, delete or update choice as levels. Readers are adjusted only if
        /// the database step did not throw.
        /// </summary>
        private void onTimeZoneDynamic(Timezone objOld, Timezone objNew)
        {
            try 
            {
                if (objOld == null)
                    dbInsertTimezone(objNew);
                else if (objNew == null)
                    dbDeleteTimezone(objOld.Number);
                else
                    dbUpdateTimezone(objNew);

                updateReaders(objOld, objNew);
            }
            catch (Exception ex)
            {
                var timezone = objNew ?? objOld;
                Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", timezone.Number, ex.ToString());
                _dataHolder.SendErrorMessage(string.Format("{0} ({1})", Resources.UpdateTimezoneError, timezone.ToNiceString()));
            }
        }

        /// <summary>
        /// When a time zone is deleted, readers whose _blockTimezoneId or _unBlockTimezoneId equals
        /// its number get that parameter cleared, one update event per parameter. When one is added
        /// or changed, kdUpdateConf.extOpt is set to 2001 as soon as any reader refers to it in
        /// either parameter. Example: readers using zone 7 in _blockTimezoneId; an update to zone 7
        /// writes the field once and stops scanning.
        /// </summary>
        private void updateReaders(Timezone objOld, Timezone objNew)
        {
            if (objNew == null)
            {
                foreach (var reader in findAllReaders())
                {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number)
                    {
                        var msg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId,
                            new Dictionary<string, object>() { { "_blockTimezoneId", string.Empty } });

                        _eventSender.SendEvent(msg);
                    }

                    if (reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number)
                    {
                        var msg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(reader.IntellectType, reader.IntellectId,
                            new Dictionary<string, object>() { { "_unBlockTimezoneId", string.Empty } });

                        _eventSender.SendEvent(msg);
                    }
                }
            }
            else
            {
                foreach (var reader in findAllReaders())
                {
                    if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number
                        || reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number)
                    {
                        DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "extOpt", 2001);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A null new user deletes the old person. Otherwise the person is rewritten by deleting
        /// and then inserting it, unless a hash check shows the controller already has the same
        /// data. Errors are logged, and reported only when GlobalOptions.SendCmdFailForUserUpdate
        /// is set. The run time is logged and warned about above 3000 ms.
        /// </summary>
        private void onUserDynamic(User objOld, User objNew, bool forceWrite, bool generatePersonUpdateEvent)
        {
            var userForLog = objNew ?? objOld;
            var now = System.DateTime.Now;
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
                    int id;
                    // The hash shortcut is used only for numeric ids the controller reported, and
                    // never when forceWrite is set.
                    if (!forceWrite && int.TryParse(objNew.Id, out id) && _userIdsAndHashesFromController.ContainsKey(id))
                    {
                        int newHashCode;
                        // If no hash can be computed, a warning is logged and the user is written
                        // anyway.
                        if (HashCodesCache.Get().GetHashCodeForUser(objNew, out newHashCode))
                        {
                            if (_userIdsAndHashesFromController[id] == newHashCode)
                            {
                                Program.Log.DebugFormat("No need to update user {0}: the same hashcodes", objNew.Id);
                                // This early return also skips the timing log at the end.
                                return;     // no need to update
                            }
                        }
                        else
                            Program.Log.WarnFormat("Failed to get user's hashcode. PersonId: {0}", userForLog.Id);
                    }

                    // delayDissconnection is called before the write; its arguments are kept as
                    // given.
                    delayDissconnection(0, true);
                    // The person is deleted first, then inserted. With _fake_dynamic set and no
                    // forceWrite, the person is left as it is.
                    if (forceWrite || !_dataHolder.SystemSettings.Value.GetParamAsBool("_fake_dynamic"))          // _fake_dynamic normally disables user updating in access software
                    {
                        dbDeletePerson(objNew);
                        // Create and update messages are told apart only by whether objOld was
                        // null.
                        bool success = dbInsertPerson(objNew);
                        if (success && generatePersonUpdateEvent)
                            _dataHolder.SendInfoMessage(string.Format(objOld == null ? Resources.PersonCreate : Resources.PersonUpdate, userForLog.GetNameAndSurname(), userForLog.Id));
                        else if (!success)
                            _dataHolder.SendErrorMessage(string.Format("{0}: {1}", Resources.FailUpdatePerson, userForLog.ToNiceString()));
                    }
                }
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", userForLog.ToNiceString(), ex.ToString());
                if (GlobalOptions.SendCmdFailForUserUpdate)
                    _dataHolder.SendErrorMessage(string.Format("{0}: {1}", Resources.FailUpdatePerson, userForLog.ToNiceString()));
            }
            // Elapsed time covers the whole path, including a failed write caught above.
            var deltaMs = (System.DateTime.Now - now).TotalMilliseconds;
            if (deltaMs > 3000)
                Program.Log.WarnFormat("onUserDynamic took {0}ms (user ID: {1}) - it's very long!!", deltaMs, userForLog.Id);
            else
                Program.Log.DebugFormat("onUserDynamic took {0}ms (user ID: {1})", deltaMs, userForLog.Id);
        }

        /// <summary>
        /// Replaces every account record in the database from SprParser data. Duplicate cards stop
        /// the upload before anything is changed. Any exception returns false after partial changes
        /// may already be made. The total time is logged in finally on every path.
        /// </summary>
        private bool sendAccounts()
        {
            delayDissconnection(0, true);

            if (!checkDuplicateCards())
                return false;

            var ts = System.DateTime.Now;
            try 
            { 
                // Holidays are written first, outside the delete and insert steps for zones and
                // levels.
                dbUpdateHolidays(SprParser.Get().IntellectHolidays);

                dbDeleteAllTimezones();
                dbDeleteAllLevels();

                // The always/never time zones and levels are written right after clearing, before
                // the configured ones.
                dbInsertAlwaysNeverTimezonesAndLevels();
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (System.DateTime.Now - ts).TotalSeconds);

                insertAllTimezones();
                insertAllLevels();

                // update users
                dbDeleteAllPersons();
                // Persons are deleted only after time zones and levels are rebuilt; the result of
                // updatePersons is returned.
                return updatePersons(SprParser.Get().IntellectUsers);
            }
            catch (Exception ex) 
            {
                Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("Full sendAccounts took: {0} seconds", (System.DateTime.Now - ts).TotalSeconds);
            }
        }

        /// <summary>
        /// Removes holidays, time zones, levels and persons with no reinsert. Each logged time is
        /// counted from ts, so the figures add up. Failure returns false; the total time is logged
        /// in finally.
        /// </summary>
        private bool clearAccounts()
        {
            delayDissconnection(0, true);

            var ts = System.DateTime.Now;
            try 
            {
                dbDeleteHolidays();
                dbDeleteAllTimezones();
                dbDeleteAllLevels();
                Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (System.DateTime.Now - ts).TotalSeconds);

                dbDeleteAllPersons();
                Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (System.DateTime.Now - ts).TotalSeconds);

                return true;
            }
            catch (Exception ex) 
            {
                Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", ex.ToString());
                return false;
            }
            finally
            {
                Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (System.DateTime.Now - ts).TotalSeconds);
            }
        }

        /// <summary>
        /// Builds three batched queries from all known time zones: their ids, their week schedule
        /// items, and the hash code put in each time zone's tag. Time zones without a hash are
        /// skipped entirely. Example: zone 5 with two intervals and hash 123 gives "(5)", two "(5 ,
        /// begin , end , day)" rows and "(5,'',123)".
        /// </summary>
        private void insertAllTimezones()
        {
            var ts = System.DateTime.Now;

            var sqlTimezones = new List<TimezoneSql>();
            foreach (var timezone in SprParser.Get().IntellectTimeZones.Values)
            {
                int hashCode;
                if (!HashCodesCache.Get().GetHashCodeForTimezone(timezone, out hashCode))
                {
                    Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", timezone.Number);
                    continue;
                }

                var sqlTimezone = new TimezoneSql();
                sqlTimezone.Number = timezone.Number;
                sqlTimezone.InsertIntervals = new List<string>();
                foreach (var interval in timezone.Intervals)
                    sqlTimezone.InsertIntervals.Add(string.Format("({0} , {1} , {2} , {3})", timezone.Number, timeToString(interval.BeginTime), timeToString(interval.EndTime), interval.Day));
                // The empty name only matters for a new row; for an existing one only tag is
                // updated.
                sqlTimezone.UpdateHashCode = string.Format("({0},'',{1})", timezone.Number, hashCode);
                sqlTimezones.Add(sqlTimezone);
            }

            var sbInsertTimezones = new System.Text.StringBuilder();
            var sbInsertIntervals = new System.Text.StringBuilder();
            var sbUpdateTimezones = new System.Text.StringBuilder();
            foreach (var sqlTimezone in sqlTimezones)
            {
                // Each value gets a trailing comma, and the last one is trimmed below.
                const char SEPARATOR = ',';
                sbInsertTimezones.AppendFormat("({0})", sqlTimezone.Number).Append(SEPARATOR);
                foreach (var insertInterval in sqlTimezone.InsertIntervals)
                    sbInsertIntervals.Append(insertInterval).Append(SEPARATOR);
                sbUpdateTimezones.Append(sqlTimezone.UpdateHashCode).Append(SEPARATOR);
            }

            var queries = new List<string>();
            const string SQL_INSERT_INTO_ = "INSERT INTO {0} ({1}) VALUES {2}";
            // A query is added only when it has values, so with no time zones an empty list is
            // run.
            if (sbInsertTimezones.Length > 0)
            {
                sbInsertTimezones.Length--;     // delete last comma;
                queries.Add(string.Format(SQL_INSERT_INTO_, "axxTimezone", "Id", sbInsertTimezones.ToString()));
            }

            if (sbInsertIntervals.Length > 0)
            {
                sbInsertIntervals.Length--;     // delete last comma;
                queries.Add(string.Format(SQL_INSERT_INTO_, "axxWeekScheduleItem", "TimezoneId" + ", " +
                    "Begin" + ", " + "End" + ", " + "Days", sbInsertIntervals.ToString()));
            }

            if (sbUpdateTimezones.Length > 0)
            {
                sbUpdateTimezones.Length--;     // delete last comma;
                // This runs after the id insert, so each row already exists and the upsert only
                // sets its tag.
                queries.Add(string.Format("INSERT INTO axxTimezone (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", sbUpdateTimezones.ToString()));
            }

            // The queries run in list order: ids, then schedule items, then tags.
            dbExecNonQuery(queries);

            Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (System.DateTime.Now - ts).TotalSeconds);
        }
        #endregion //Private Methods
    }
}
