/*
 * Drives a networked access-control device through a reconnecting background loop and mirrors the
 * device's configuration, doors and events into core objects. checkConnectionParameters starts the
 * connection task. That task connects, reads basic device info, reports the link, then polls every
 * 500 ms until a poll fails or its token is cancelled, and then disconnects and retries. Core
 * commands and directory changes never call the device directly: they enqueue TransportReact items
 * into three concurrent queues, which the polling task drains in batches using the live handle.
 * The _connected flag, set by link, gates commands and dynamic updates; DoorsCount, read from the
 * device on each connect, bounds which door numbers are created, written or deleted.
 */
using System;
using System.Collections.Concurrent;
#region
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using DRAREREX.Misc;

using Proto;
using Proto.Enums;

using JaldeRen;

using zk.run.ControllerDB;
using PULLSdk;
using ZKTransport;
using zk.run.Notices.MultiStates;
using zk.run.Properties;
#endregion

namespace zk.run.Devices
{
    internal abstract class Controller : ZKTreeBase
    {
        protected enum StateEventPollResults
        {
            Fault = 0,
            StateRead,
            EventRead
        }
        /// <summary>
        /// Maps core parameter names (keys) to device parameter keys (values). The same table is
        /// used both ways: core-to-device when writing configuration, device-to-core when
        /// processing a read.
        /// </summary>
        protected static IReadOnlyDictionary<string, string> _ctrlParamsSync = new Dictionary<string, string>
        {
            {"anti_passback", CfgParameters.Controller.AntiPassback},
            {"interlock", CfgParameters.Controller.InterLock},
            {"watch_dog", CfgParameters.Controller.WatchDog},
            {"backup_time", CfgParameters.Controller.BackupTime},
            {"door4_to_door2", CfgParameters.Controller.Door4ToDoor2}
        };
        /// <summary>
        /// Same shape as _ctrlParamsSync, but each value is a format template that string.Format
        /// fills with the door number, so one entry expands to a separate device key per door.
        /// </summary>
        protected abstract IReadOnlyDictionary<string, string> doorParamsSync { get; }
        internal abstract string DoorCoreType { get; }
        internal abstract UserDatesType UserDatesType { get; }
        internal abstract void CardReading(string facility, string code);

        /// <summary>
        /// Set from the device lock count in checkControlerUniqueData on each successful connect.
        /// It stays 0 until then, so every door loop below runs zero times before the first
        /// connect.
        /// </summary>
        internal virtual byte DoorsCount { get; private set; }

        #region  SELECTED IMPLEMENTE
        /// <summary>
        /// Keys requested once per connect. The reply is a dictionary keyed by these names, so
        /// checkControlerUniqueData reads them by key and their order does not matter.
        /// </summary>
        private static IEnumerable<string> getBasicInfoRequestPacket()
        {
            yield return CfgParameters.Controller.DateTime;
            yield return CfgParameters.Controller.LockCount;
            yield return CfgParameters.Controller.ReaderCount;
            yield return CfgParameters.Controller.AuxInCount;
            yield return CfgParameters.Controller.AuxOutCount;
            yield return CfgParameters.Controller.FirmVer;
            yield return CfgParameters.Controller.SerialNumber;
            yield return CfgParameters.Controller.MAC;
        }

        /// <summary>
        /// Turns a configuration read into core messages: an update for the controller, a delete
        /// for each door numbered outside 1..DoorsCount, and a create or update for every number in
        /// that range. All messages are built first and sent only afterwards, so a key missing from
        /// cfgParams (the dictionary indexer throws) aborts the whole batch and only the error
        /// state is reported.
        /// </summary>
        private void processConfigurationParams(Dictionary<string, string> cfgParams)
        {
            var doors = FindAllChildren<Door>(false);
            const string MSG_SYS = "SYS_MSG";
            var messsages = new List<Msg>();
            try
            {
                messsages.Add(CoreMessageHelper.GetUpdateObjectMessage(
                    CoreType,
                    CoreId,
                    _ctrlParamsSync.ToDictionary(k => k.Key, v => cfgParams[v.Value] as object)));

                // A door numbered 0 or above DoorsCount, e.g. door 5 on a controller reporting 4
                // locks, gets an info message followed by its delete.
                foreach (var door in doors.Where(d => d.Number < 1 || d.Number > DoorsCount).ToList())
                {
                    var doorInfoMsg = new Msg(CoreType, CoreId, MSG_SYS);
                    doorInfoMsg.SetParam("param0", $"Removing of excess door ({door.DrarerexParams.GetParam("name")})");
                    doorInfoMsg.SetParam("param2", $"Door number: {door.Number}, DoorsCount: {DoorsCount}");
                    doorInfoMsg.SetParam("param3", $"Door type: {door.CoreType}, Door id: {door.CoreId}");
                    messsages.Add(doorInfoMsg);
                    messsages.Add(CoreMessageHelper.GetDeleteObjectMessage(door.CoreType, door.CoreId));
                }
                // Missing doors are created under this controller with an explicit number so later
                // reads match them; existing doors are updated in place. With DoorsCount 4 and
                // doors 1 and 3 present, doors 2 and 4 are created and doors 1 and 3 are updated.
                for (byte doorNumber = 1; doorNumber <= DoorsCount; doorNumber++)
                {
                    var doorParams = doorParamsSync.ToDictionary(
                        p => p.Key,
                        v => cfgParams[string.Format(v.Value, doorNumber)] as object);
                    var door = doors.FirstOrDefault(d => d.Number == doorNumber);
                    if (door == null)
                    {
                        doorParams["number"] = doorNumber;
                        messsages.Add(CoreMessageHelper.GetCreateObjectMessage(DoorCoreType, CoreId, doorParams));
                    }
                    else
                    {
                        messsages.Add(CoreMessageHelper.GetUpdateObjectMessage(door.CoreType, door.CoreId, doorParams));
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, typically a device key absent from the read result, lands here
                // before any message has been sent.
                SendStateMessage(Resources.CTRL_GET_CFG_ERROR);
                return;
            }
            messsages.ForEach(m => SendMessage(m));
            SendMessage(MSG_SYS, Resources.CTRL_GET_CFG_SUCCESS);
        }

        /// <summary>
        /// Yields one group of device key/value pairs per SetDeviceParam call in writeCfgAction:
        /// first the controller parameters taken from this object's core parameters, then one group
        /// per existing door numbered 1..DoorsCount. Door numbers without a Door child are skipped,
        /// so nothing is written for a door not yet created.
        /// </summary>
        protected virtual IEnumerable<IEnumerable<KeyValuePair<string, string>>> getConfigurationData()
        {
            yield return _ctrlParamsSync.Select(x => new KeyValuePair<string, string>(x.Value, DrarerexParams.GetParam(x.Key)));

            var doors = FindAllChildren<Door>(false);
            for (byte doorNumber = 1; doorNumber <= DoorsCount; doorNumber++)
            {
                var door = doors.FirstOrDefault(d => d.Number == doorNumber);
                if (door == null)
                {
                    continue;
                }
                yield return doorParamsSync.Select(x => new KeyValuePair<string, string>(
                    string.Format(x.Value, doorNumber),
                    door.DrarerexParams.GetParam(x.Key)));
            }
        }

        /// <summary>
        /// Yields the device keys to read, grouped the same way, but for every door number
        /// 1..DoorsCount whether or not a Door exists. This lets readCfgAction collect values for
        /// doors that processConfigurationParams will then create.
        /// </summary>
        protected virtual IEnumerable<IEnumerable<string>> getConfigurationParameters()
        {
            yield return _ctrlParamsSync.Select(p => p.Value);
            foreach (var doorNumber in Enumerable.Range(1, DoorsCount))
            {
                yield return doorParamsSync.Values.Select(p => string.Format(p, doorNumber));
            }
        }

        /// <summary>
        /// Records the link state and announces it. The condition passes the first call, any change
        /// and every connected report, but suppresses a repeated disconnected report, so a device
        /// that stays unreachable does not flood DISCONNECTED messages.
        /// </summary>
        private void link(bool connected, string param0)
        {
            if (_connected == null || _connected != connected || connected)
            {
                _connected = connected;
                SendMessage(connected ? "CONNECTED" : "DISCONNECTED", param0);
                Multistate.Change("connection", connected ? "CONNECTED" : "DISCONNECTED");
                UpdateStates();
            }
        }

        /// <summary>
        /// Events that skip user lookup and card decoding: Unknown, NotBelongToTimezone and the raw
        /// codes 200 through 202.
        /// </summary>
        private static bool isEventUserNeedToBeIgnored(EventTypes eventType)
        {
            return eventType == EventTypes.Unknown || eventType == EventTypes.NotBelongToTimezone ||
                (int)eventType >= 0xC8 && (int)eventType <= 0xCA;
        }

        /// <summary>
        /// Events that additionally get a direction action, ACCESS_IN or ACCESS_OUT1.
        /// </summary>
        private static bool isAccessInOutEvent(EventTypes eventType)
        {
            return eventType == EventTypes.VerifyOK || eventType == EventTypes.InputPointPress ||
                eventType == EventTypes.AuxInPointPress || eventType == EventTypes.CardPlusFingerprintOpen;
        }

        /// <summary>
        /// Converts one device event into a core message on the door with the event's door number,
        /// or on the controller when no child door matches. The action is EVENT plus the event type
        /// byte as two hex digits, so type 200 becomes EVENTC8; access events overwrite it with a
        /// direction action. param0 collects a readable line: the direction, the event's own
        /// description, then the user or the raw card.
        /// </summary>
        protected virtual void processEvent(ZKDeviceEvent deviceEvent)
        {
            var sourceTreeElement = FindFirstChild<Door>(d => d.Number == deviceEvent.DoorNumber, false) as ZKTreeBase ?? this;

            var msg = new Msg(sourceTreeElement.CoreType, sourceTreeElement.CoreId, $"EVENT{(byte)deviceEvent.EventType:X2}");
            msg.SetParam("date", deviceEvent.Time.ToString("dd-MM-yy"));
            msg.SetParam("time", deviceEvent.Time.ToString("HH:mm:ss"));
            if (isAccessInOutEvent(deviceEvent.EventType))
            {
                // Any direction other than Exit, including None, counts as entry.
                msg.Action = deviceEvent.EntryExit == EntryExitStatus.Exit ? "ACCESS_OUT1" : "ACCESS_IN";
            }

            var infoStr = new StringBuilder();
            if (deviceEvent.EntryExit != EntryExitStatus.None)
            {
                infoStr.AppendFormat("({0}). ", (deviceEvent.EntryExit == EntryExitStatus.Entry ? Resources.CTRL_DIR_ENTRY : Resources.CTRL_DIR_EXIT));
            }

            var description = deviceEvent.GetInfoString();
            if (!string.IsNullOrEmpty(description))
            {
                infoStr.Append(description);
            }

            if (!isEventUserNeedToBeIgnored(deviceEvent.EventType))
            {
                User intellectUser = null;
                var userSource = string.Empty;
                // An employee id that is not in the directory is tagged [-]. A known id leaves the
                // tag empty and makes the card lookup below unnecessary.
                if (!string.IsNullOrEmpty(deviceEvent.Employee) &&
                    !SprParser.Get().IntellectUsers.TryGetValue(deviceEvent.Employee, out intellectUser))
                {
                    userSource = "[-]";
                }

                if (deviceEvent.CardData != 0)
                {
                    // Card data packs the facility code into the upper 16 bits and the card number
                    // into the lower 16; 0x00010203 gives facility 1 and card 515.
                    var facilityCode = ((deviceEvent.CardData >> 16) & 0xFFFF).ToString();
                    var cardCode = (deviceEvent.CardData & 0xFFFF).ToString();
                    msg.SetParam("facility_code", facilityCode);
                    msg.SetParam("card", cardCode);
                    // Called for every event carrying a card, matched or not, so subclasses see
                    // each read.
                    CardReading(facilityCode, cardCode);

                    // The card is used to find the user only when the employee id gave none. A
                    // match is tagged [*]; a miss leaves the raw facility and card in param0.
                    if (intellectUser == null)
                    {
                        intellectUser = User.GetUserByCard(facilityCode, cardCode);
                        if (intellectUser != null)
                        {
                            userSource = "[*]";
                        }
                        else
                        {
                            infoStr.AppendFormat("({0}) {1}", facilityCode, cardCode);
                        }
                    }
                }

                if (intellectUser != null)
                {
                    // param1 carries the directory id, and the text becomes e.g. "[*] Name Surname
                    // Patronymic", with blank surname or patronymic dropped.
                    msg.SetParam("param1", intellectUser.Id);
                    if (!string.IsNullOrWhiteSpace(userSource))
                    {
                        infoStr.AppendFormat("{0} ", userSource);
                    }

                    infoStr.AppendFormat(intellectUser.Name);
                    var surname = intellectUser.ExtendedParams["surname"];
                    if (!string.IsNullOrWhiteSpace(surname))
                    {
                        infoStr.AppendFormat(" {0}", surname);
                    }

                    var patronymic = intellectUser.ExtendedParams["patronymic"];
                    if (!string.IsNullOrWhiteSpace(patronymic))
                    {
                        infoStr.AppendFormat(" {0}", patronymic);
                    }
                }
            }
            if (infoStr.Length > 0)
            {
                msg.SetParam("param0", infoStr.ToString());
            }
            SendMessage(msg);
        }

        /// <summary>
        /// Per poll cycle, runs up to 10 full-write items, then up to 40 dynamic items only when
        /// the full-write queue is empty, then up to 11 command items. Dynamic changes therefore
        /// wait behind a full write started by WriteSpr. An echo is posted only when an action
        /// returns 0 and its echo is not blank. The method always returns true.
        /// </summary>
        private async Task<bool> sprPoll(IntPtr handle)
        {
            for (var ctr = 0; ctr < 0x0A && _sprQueue.Count > 0; ctr++)
            {
                TransportReact reaction;
                if (_sprQueue.TryDequeue(out reaction) && reaction.Action(handle) == 0 &&
                    !string.IsNullOrWhiteSpace(reaction.Echo))
                {
                    SendMessage("SYS_MSG", reaction.Echo);
                }
            }
            if (_sprQueue.Count == 0)
            {
                for (var ctr = 0; ctr < 0x28 && _sprDynamicQueue.Count > 0; ctr++)
                {
                    TransportReact transportReact;
                    if (_sprDynamicQueue.TryDequeue(out transportReact) && transportReact.Action(handle) == 0 &&
                        !string.IsNullOrWhiteSpace(transportReact.Echo))
                    {
                        SendMessage("SYS_MSG", transportReact.Echo);
                    }
                }
            }
            for (var ctr = 0; ctr < 0x0B && _reactQueue.Count > 0; ctr++)
            {
                TransportReact transportReact;
                if (_reactQueue.TryDequeue(out transportReact) && transportReact.Action(handle) == 0 &&
                    !string.IsNullOrWhiteSpace(transportReact.Echo))
                {
                    SendMessage("SYS_MSG", transportReact.Echo);
                }
            }
            return true;
        }

        /// <summary>
        /// One poll cycle: reads the realtime log, then runs the queues. A null log result returns
        /// false, which ends the inner loop in connection and forces a disconnect and reconnect.
        /// </summary>
        private async Task<bool> dutyPoll(IntPtr handle)
        {
            int errorCode;
            var pollResult = Wrapper.GetRTLog(handle, out errorCode);
            if (pollResult == null)
            {
                return false;
            }
            // A state snapshot is handed to every door; events are processed only when no state
            // came back.
            if (pollResult.State != null)
            {
                FindAllChildren<Door>(false).ForEach(d => d.CheckStates(pollResult.State));
            }
            else if (pollResult.Events != null)
            {
                pollResult.Events.ForEach(ev => processEvent(ev));
            }
            if (!await sprPoll(handle))
            {
                return false;
            }
            // After sprPoll, up to 100 more command items run, with their results discarded and no
            // echo messages, so a burst of commands is drained within a few cycles.
            for (var ctr = 0; ctr < 100 && _reactQueue.Count > 0; ctr++)
            {
                TransportReact transportReact;
                if (_reactQueue.TryDequeue(out transportReact))
                {
                    errorCode = transportReact.Action(handle);
                }
            }

            return true;
        }

        /// <summary>
        /// Runs on each connect. It stores the lock count as DoorsCount, pushes serial number,
        /// firmware version and MAC to the core only when one of them differs from the current
        /// parameters, and returns a summary line for the CONNECTED message. byte.Parse throws on a
        /// non-numeric count or one above 255, and the caller turns that into *ERROR*.
        /// </summary>
        private string checkControlerUniqueData(Dictionary<string, string> infoParams)
        {
            DoorsCount = byte.Parse(infoParams[CfgParameters.Controller.LockCount]);

            var valueDict = new Dictionary<string, object>
            {
                {"serial_number", infoParams[CfgParameters.Controller.SerialNumber]},
                {"firmware_version", infoParams[CfgParameters.Controller.FirmVer]},
                {"mac", infoParams[CfgParameters.Controller.MAC]}
            };
            var msg = CoreMessageHelper.GetUpdateObjectMessage(CoreType, CoreId, valueDict);
            if (!DrarerexParams.AreAllParamsEquals(msg, "serial_number", "firmware_version", "mac"))
            {
                SendMessage(msg);
            }

            // The device reports its clock as a seconds value; an empty or unparsable value leaves
            // the placeholder text.
            var shortDeviceDateTime = "Date NOT set!";
            uint deviceTimeInSeconds;
            if (!string.IsNullOrEmpty(infoParams[CfgParameters.Controller.DateTime]) &&
                uint.TryParse(infoParams[CfgParameters.Controller.DateTime], out deviceTimeInSeconds))
            {
                shortDeviceDateTime = MiscUtils.TimeFromSecond(deviceTimeInSeconds).ToString();
            }

            // Produces "firmware. [serial] time (locks/readers/aux in/aux out)", e.g. a count
            // suffix such as (4/4/2/2).
            return string.Format(
                "{0}. [{1}] {2} ({3}/{4}/{5}/{6})",
                infoParams[CfgParameters.Controller.FirmVer],
                infoParams[CfgParameters.Controller.SerialNumber],
                shortDeviceDateTime,
                infoParams[CfgParameters.Controller.LockCount],
                infoParams[CfgParameters.Controller.ReaderCount],
                infoParams[CfgParameters.Controller.AuxInCount],
                infoParams[CfgParameters.Controller.AuxOutCount]);
        }

        /// <summary>
        /// Long-running loop tied to one cancellation token. Each pass connects, reads basic info,
        /// reports the link and polls until a poll fails; the finally block releases the handle
        /// before the next pass. Cancelling the token from checkConnectionParameters, Release or
        /// onDelete ends the loop.
        /// </summary>
        private async Task connection(IPAddress ip, IPAddress localIp, ushort port, string password, CancellationToken token)
        {
            // Move to the separate task.
            await Task.Yield();

            var strWherePort = $"{ip}:{port}";
            while (!token.IsCancellationRequested)
            {
                var isFail = true;
                var handle = Wrapper.Connect(ip, port, password);
                // No handle: report the device as unanswered (link drops repeated disconnect
                // reports) and retry after 2 s.
                if (handle == IntPtr.Zero)
                {
                    if (isFail)
                    {
                        link(false, "Device (" + strWherePort + ") is not answered");
                    }
                    isFail = false;
                    await Task.Delay(2000, token);
                    continue;
                }

                try
                {
                    int errorCode;
                    var basicInfo = Wrapper.GetDeviceParam(handle, out errorCode, getBasicInfoRequestPacket().ToArray());
                    // The handle stays open during the 5 s wait and is disconnected by the finally
                    // block when continue leaves the try, so the next pass reconnects from
                    // scratch.
                    if (errorCode != 0)
                    {
                        Trace.WriteLine($"zk at {CoreId} GetDeviceParam failed! {errorCode}");
                        link(false, string.Format(Resources.CTRL_FAIL_PARAMS_FMT, errorCode));
                        await Task.Delay(5000, token);
                        continue;
                    }

                    // Tells the user packet builders whether the device has the template table; a
                    // null answer counts as absent.
                    _templateTablePresent = Wrapper.IsTableExists(handle, DBTables.TemplateV10) == true;

                    var connectInfo = string.Empty;
                    // A malformed info reply must not stop polling, so its failure only changes
                    // the CONNECTED text.
                    try
                    {
                        connectInfo = checkControlerUniqueData(basicInfo);
                    }
                    catch (Exception ex)
                    {
                        connectInfo = "*ERROR*";
                        Trace.WriteLine($"zk at {CoreId} check unique failed! {ex}");
                    }
                    link(true, connectInfo);

                    // Polls every 500 ms. A false result leaves the try, so the handle is
                    // disconnected and the outer loop reconnects.
                    while (await dutyPoll(handle))
                    {
                        await Task.Delay(500, token);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation during a wait inside the try ends the loop for good.
                    break;
                }
                catch (Exception ex)
                {
                    // Any other failure reports the link down and starts a new connection pass
                    // immediately, without a delay.
                    Trace.WriteLine($"zk at {CoreId} fatal poll! {ex}");
                    link(false, ex.Message);
                }
                finally
                {
                    if (handle != IntPtr.Zero)
                    {
                        Wrapper.Disconnect(handle);
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a single user change when dynamic updates are enabled on the Root and the link
        /// is up. A removed user yields delete packets; an added or changed user yields write
        /// packets for the doors numbered 1..DoorsCount. Only the last packet carries the echo, so
        /// one message is posted after the whole batch has run. Packets go to the dynamic queue,
        /// which sprPoll drains only when no full write is pending.
        /// </summary>
        private void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            var server = GetParent<Root>();
            if (!server.ACSDynamic || e.ObjOld == null && e.ObjNew == null)
            {
                return;
            }

            if (_connected == null || _connected == false)
            {
                SendMessage("SYS_MSG", Resources.CTRL_DENY_NO_LINK);
                return;
            }
            var reacts = new List<TransportReact>();

            if (e.ObjOld != null && e.ObjNew == null)
            {
                reacts.AddRange(ZKSPR.GetUsersDeleteSPRPackets(this, _templateTablePresent, new List<User> { e.ObjOld }));
            }
            else
            {
                var doors = FindAllChildren<Door>(d => d.Number >= 1 && d.Number <= DoorsCount, false);
                reacts.AddRange(ZKSPR.GetUsersSPRPackets(this, _templateTablePresent, new List<User> { e.ObjNew }, DoorsCount, doors));
            }

            if (reacts.Count > 0)
            {
                reacts.Last().Echo = Resources.CTRL_ECHO_DYN_USER;
                reacts.ForEach(r => _sprDynamicQueue.Enqueue(r));
            }
        }

        private void onTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            var server = GetParent<Root>();
            if (!server.ACSDynamic || e.ObjOld == null && e.ObjNew == null)
            {
                return;
            }

            if (_connected == null || _connected == false)
            {
                SendMessage("SYS_MSG", Resources.CTRL_DENY_NO_LINK);
                return;
            }
            // Any timezone change regenerates the whole timezone packet set instead of a single
            // entry.
            ZKSPR.GetTimezonesSPRPackets(this).ForEach(r => _sprDynamicQueue.Enqueue(r));
        }

        /// <summary>
        /// Handles a level change only when both the old and the new level exist. It builds
        /// door-number-to-timezone maps for both versions, limited to this controller's door core
        /// type and doors numbered 1..DoorsCount, and returns early when no door's timezone
        /// differs. Otherwise it rewrites every directory user whose active levels include the
        /// level's number.
        /// </summary>
        private void onLevelDynamic(object sender, DynamicArgs<Level> e)
        {
            var server = GetParent<Root>();
            if (!server.ACSDynamic || e.ObjOld == null || e.ObjNew == null)
            {
                return;
            }

            if (_connected == null || _connected == false)
            {
                SendMessage("SYS_MSG", Resources.CTRL_DENY_NO_LINK);
                return;
            }
            var doors = FindAllChildren<Door>(d => d.Number >= 1 && d.Number <= DoorsCount, false);
            var previousRights = e.ObjOld.AccessPoints.Where(ap => ap.Type == DoorCoreType)
                .Select(ap => new { Door = doors.FirstOrDefault(d => d.CoreId == ap.Id), TZ = ap.TimeZone })
                .Where(p => p.Door != null).ToDictionary(p => p.Door.Number, p => p.TZ);
            var actualRights = e.ObjNew.AccessPoints.Where(ap => ap.Type == DoorCoreType)
                .Select(ap => new { Door = doors.FirstOrDefault(d => d.CoreId == ap.Id), TZ = ap.TimeZone })
                .Where(p => p.Door != null).ToDictionary(p => p.Door.Number, p => p.TZ);

            // Compares per door number, with null meaning no access. Door 2 moving from timezone 1
            // to no entry counts as a change, while a change on a door belonging to another
            // controller does not.
            if (!Enumerable.Range(1, DoorsCount).Select(n => (byte)n).Select(n => new
            {
                Prev = previousRights.ContainsKey(n) ? (int?)previousRights[n] : null,
                Act = actualRights.ContainsKey(n) ? (int?)actualRights[n] : null
            }).Any(x => x.Prev != x.Act))
            {
                return;
            }
            var users = SprParser.Get().IntellectUsers.Values.Where(u => u.ActiveLevelIds.Contains(e.ObjNew.Number)).ToList();
            var reacts = new List<TransportReact>(ZKSPR.GetUsersSPRPackets(this, _templateTablePresent, users, DoorsCount, doors));

            if (reacts.Count > 0)
            {
                reacts.Last().Echo = users.Count == 1
                    ? Resources.CTRL_ECHO_DYN_USER
                    : string.Format(Resources.CTRL_ECHO_DYN_USERS_FMT, users.Count);
                reacts.ForEach(r => _sprDynamicQueue.Enqueue(r));
            }
        }

        #endregion  SELECTED IMPLEMENTE


        #region Virtual
        internal virtual bool ReadArchiveOnLinkOk => false;
        #endregion Virtual

        #region Defaults
        private Dictionary<string, string> _readCfgParameters = null;
        #endregion Defaults

        #region Others
        /// <summary>
        /// Full directory write built by WriteSpr; the polling task drains it first, 10 items per
        /// cycle.
        /// </summary>
        protected ConcurrentQueue<TransportReact> _sprQueue = new ConcurrentQueue<TransportReact>();
        /// <summary>
        /// Incremental updates from the directory handlers. Held back while _sprQueue has items,
        /// and cleared when a full write starts.
        /// </summary>
        protected ConcurrentQueue<TransportReact> _sprDynamicQueue = new ConcurrentQueue<TransportReact>();
        /// <summary>
        /// Commands from onMessage and AddReact, run every cycle after the directory queues.
        /// </summary>
        protected ConcurrentQueue<TransportReact> _reactQueue = new ConcurrentQueue<TransportReact>();
        /// <summary>
        /// Archive range set by beginReadEvents; a non-null value makes later requests report that
        /// a read is in progress.
        /// </summary>
        private Tuple<DateTime, DateTime> _readEvents = null;
        /// <summary>
        /// Owns the running connection task and is replaced whenever the connection parameters
        /// change.
        /// </summary>
        private CancellationTokenSource _transportCts = null;
        private bool _templateTablePresent = false;
        /// <summary>
        /// null until the first link report, then the last state passed to link; only true allows
        /// commands and dynamic updates.
        /// </summary>
        protected bool? _connected = null;
        #endregion BadThings

        /// <summary>
        /// Базовая команда, инициализирует ядро полученными параметрами.
        /// </summary>
        /// <param name="prms">Параметры ядра, пришедшие из метода NEW.</param>
        protected Controller(Msg prms) : base(prms)
        {
            // Registers the connection state with its two values so that link can switch it.
            Multistate.Registrate(
                new TriggeredState("connection", new[] { "DISCONNECTED", "CONNECTED" }));
        }

        #region Параметры
        /// <summary>
        /// Restarts the connection task only when ip, local_ip or password changed, or on init when
        /// oldParams is null. The old token is cancelled before the ip is parsed, so an invalid ip
        /// leaves the controller with no connection task. The port is fixed at 4370, and an
        /// unparsable local_ip falls back to loopback. The task is started without being awaited
        /// and runs until its token is cancelled.
        /// </summary>
        private void checkConnectionParameters(Msg oldParams)
        {
            if (oldParams != null && DrarerexParams.AreAllParamsEquals(oldParams, "ip", "local_ip", "password"))
            {
                return;
            }
            if (_transportCts != null)
            {
                _transportCts.Cancel();
                _transportCts = null;
            }
            IPAddress ip;
            if (!IPAddress.TryParse(DrarerexParams.GetParam("ip"), out ip))
            {
                SendMessage("SYS_MSG", Resources.CTRL_INVALID_IP);
                return;
            }
            IPAddress localIp;
            if (!IPAddress.TryParse(DrarerexParams.GetParam("local_ip"), out localIp))
            {
                localIp = IPAddress.Loopback;
            }
            _transportCts = new CancellationTokenSource();
            connection(ip, localIp, 4370, DrarerexParams.GetParam("password"), _transportCts.Token).ConfigureAwait(false);
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            SprParser.Get().OnUserDynamic += onUserDynamic;
            SprParser.Get().OnLevelDynamic += onLevelDynamic;
            SprParser.Get().OnTimeZoneDynamic += onTimeZoneDynamic;
            // Subscriptions are set before the first connection attempt, so directory changes are
            // caught from the start; the handlers themselves refuse work until the link is up.
            checkConnectionParameters(null);
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            checkConnectionParameters(oldParams);
        }
        #endregion
        #region Методы
        /// <summary>
        /// Lets other objects queue device work on the polling task's command queue.
        /// </summary>
        internal void AddReact(TransportReact react)
        {
            _reactQueue.Enqueue(react);
        }

        /// <summary>
        /// Queues a full directory write. It is refused without a link or while a previous full
        /// write still has items. Pending dynamic items are discarded, since the full write covers
        /// them.
        /// </summary>
        internal virtual void WriteSpr()
        {
            if (_connected == null || _connected == false)
            {
                SendMessage("SYS_MSG", Resources.CTRL_DENY_NO_LINK);
                return;
            }
            if (_sprQueue.Count > 0)
            {
                SendMessage("SYS_MSG", Resources.CTRL_SPR_ALREADY_IN_PROGRESS);
                return;
            }
            while (_sprDynamicQueue.Count > 0)
            {
                TransportReact reaction;
                _sprDynamicQueue.TryDequeue(out reaction);
            }
            var doors = FindAllChildren<Door>(d => d.Number > 0 && d.Number <= DoorsCount, false).ToList();
            ZKSPR.GetFullSPRPackets(this, _templateTablePresent, DoorsCount, doors).ForEach(p => _sprQueue.Enqueue(p));
        }

        /// <summary>
        /// Validates and stores an archive read range. Both bounds use dd-MM-yyyy HH:mm:ss with the
        /// current culture. The end must be more than one minute after the begin, so a range of
        /// exactly one minute is rejected.
        /// </summary>
        private void beginReadEvents(Msg message)
        {
            if (_readEvents != null)
            {
                SendMessage("SYS_MSG", Resources.CTRL_ECHO_ARCHIVE_IN_PROGRESS);
                return;
            }

            DateTime beginDT;
            DateTime endDT;
            if (!DateTime.TryParseExact(
                    message.GetParam("begin"),
                    "dd-MM-yyyy HH:mm:ss",
                    null,
                    DateTimeStyles.None,
                    out beginDT) ||
                !DateTime.TryParseExact(
                    message.GetParam("end"),
                    "dd-MM-yyyy HH:mm:ss",
                    null,
                    DateTimeStyles.None,
                    out endDT) ||
                endDT <= beginDT || (endDT - beginDT).TotalMinutes <= 1)
            {
                SendMessage("SYS_MSG", Resources.CTRL_ECHO_ARCHIVE_BAD);
                return;
            }
            _readEvents = Tuple.Create(beginDT, endDT);
        }

        /// <summary>
        /// Sends each configuration group as one comma-joined string, so two pairs become
        /// k1=v1,k2=v2. It stops at the first nonzero error code, leaving later groups unwritten.
        /// </summary>
        private int writeCfgAction(IntPtr handle)
        {
            foreach (var request in getConfigurationData())
            {
                var requestText = string.Join(
                    ",",
                    request.Select(p => p.Key + "=" + p.Value));
                var errorCode = Wrapper.SetDeviceParam(handle, requestText);
                if (errorCode != 0)
                {
                    return errorCode;
                }
            }

            return 0;
        }

        /// <summary>
        /// Reads each key group and merges all answers into one dictionary, with later keys
        /// overwriting earlier ones. It stops at the first nonzero error without processing partial
        /// results, so only a complete read reaches processConfigurationParams.
        /// </summary>
        private int readCfgAction(IntPtr handle)
        {
            var response = new Dictionary<string, string>();

            foreach (var request in getConfigurationParameters())
            {
                int errorCode;
                var result = Wrapper.GetDeviceParam(handle, out errorCode, request.ToArray());
                if (errorCode != 0)
                {
                    return errorCode;
                }

                foreach (var item in result)
                {
                    response[item.Key] = item.Value;
                }
            }

            processConfigurationParams(response);

            return 0;
        }

        /// <summary>
        /// Writes the host's local time to the device as a seconds value.
        /// </summary>
        private int setTimeAction(IntPtr handle)
        {
            return Wrapper.SetDeviceParam(
                handle,
                $"{CfgParameters.Controller.DateTime}={DateTime.Now.TimeToSecond()}");
        }

        /// <summary>
        /// Returns -1 when the reply lacks the time key or its value is not an unsigned number;
        /// otherwise posts the device time and returns 0.
        /// </summary>
        private int getTimeAction(IntPtr handle)
        {
            int errorCode;
            var result = Wrapper.GetDeviceParam(handle, out errorCode, CfgParameters.Controller.DateTime);
            if (errorCode != 0)
            {
                return errorCode;
            }

            string deviceTime;
            uint deviceTimeInSeconds;
            if (!result.TryGetValue(CfgParameters.Controller.DateTime, out deviceTime) ||
                !uint.TryParse(deviceTime, out deviceTimeInSeconds))
            {
                return -1;
            }

            SendMessage("SYS_MSG", string.Format(Resources.CTRL_GET_TIME_RESULT_FMT, deviceTimeInSeconds.TimeFromSecond()));
            return errorCode;
        }

        /// <summary>
        /// Every command is refused without a live link. Apart from WRITE_SPR and READ_EVENTS, each
        /// command becomes a TransportReact on the command queue, run later by the polling task
        /// with its handle.
        /// </summary>
        protected override void onMessage(Msg message)
        {
            if (_connected == null || _connected == false)
            {
                SendMessage("SYS_MSG", Resources.CTRL_DENY_NO_LINK);
                return;
            }
            switch (message.Action)
            {
                case "WRITE_SPR":
                    WriteSpr();
                    break;
                case "READ_CFG":
                    _reactQueue.Enqueue(
                        new TransportReact(
                            this,
                            readCfgAction,
                            null,
                            ServiceActions.CfgReadFinished));
                    break;
                case "WRITE_CFG":
                    _reactQueue.Enqueue(
                        new TransportReact(
                            this,
                            writeCfgAction,
                            Resources.CTRL_ECHO_CFG_WRITE,
                            ServiceActions.CfgWrite));
                    break;
                case "SET_TIME":
                    _reactQueue.Enqueue(new TransportReact(this, setTimeAction, Resources.CTRL_ECHO_SYNC_TIME));
                    break;
                case "GET_TIME":
                    _reactQueue.Enqueue(
                        new TransportReact(this, getTimeAction, Resources.CTRL_ECHO_GET_TIME, ServiceActions.TimeRequest));
                    break;
                case "READ_EVENTS":
                    beginReadEvents(message);
                    break;
            }
        }

        public override void Release()
        {
            // Cancels the connection task's token, which ends its loop.
            _transportCts?.Cancel();
        }

        protected override void onDelete()
        {
            // Deleting the object stops the connection loop the same way as Release.
            _transportCts?.Cancel();
        }
        #endregion Методы
    }
}
