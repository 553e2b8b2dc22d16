/*
 * Bridges host messages to a remote access-control server and back. OnMessage dispatches by source
 * type and action: reads and door commands go out synchronously through sendAtOnce, while writes
 * from the workers, encoders, calendar and timezone table go into a queue. A background thread
 * drains that queue and reconnects first whenever the link is down. A second background thread
 * polls the audit trail every 500 ms and turns new events into host messages. It persists a
 * timestamp watermark so that polling resumes after a restart. Full configuration writes run on
 * their own thread in dependency order and can be stopped between steps, because zone, level and
 * user ids are resolved from the door, zone and level items the workers already hold.
 */
namespace Calteto.Run
{
    using DRAREREX.Misc;
    using log4net;
    using Run.Types;
    using SharpHandlers;
    using JaldeRen;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using System.Xml.Linq;
    using global::Calteto.Properties;

    /// <summary>
    /// Holds one connection and one set of workers per handler instance; its two polling threads
    /// are created on the first INIT and run until Release aborts them.
    /// </summary>
    public class Calteto : IntellectMessageHandler
    {
        /// <summary>
        /// Shared by every instance; set once in the static constructor, which also writes a
        /// separator line when the type is first used.
        /// </summary>
        public static ILog Log;
        /// <summary>
        /// Id of the CALTETO object taken from INIT; every CALTETO-level message and worker config
        /// message built here uses it, so it is null until INIT arrives.
        /// </summary>
        string _sourceId;
        /// <summary>
        /// Last link state seen by netLinkChange; it decides whether LINK_LOST is sent and whether
        /// doors report Normal or Unknown, including a door whose INIT arrives later.
        /// </summary>
        bool _wasConnected;
        /// <summary>
        /// _stopLoadACS is set on the message thread (SEND_CFG, BREAK_CFG) and read on the
        /// config-write thread between steps; this lock guards those reads and the reset in
        /// SEND_CFG.
        /// </summary>
        private object _loadACSLocker;
        private volatile bool _stopLoadACS;
        Network _net;
        DoorWorker _doorWorker;
        ZoneWorker _zoneWorker;
        AccessLevelWorker _levelWorker;
        private UserWorker _userWorker;
        private Encoders _encoders;
        private string _defaultEncoderId;
        private Calendar _calendar;
        private CaltetoDBTimezoneTable _timezone;
        private Thread _threadACS;
        private Thread _thSendFromQueue;
        private Thread _threadReadEvents;
        /// <summary>
        /// Audit watermark, the time of the newest processed event; INIT replaces the initial
        /// MinValue with the stored value, clamped to at most seven days back.
        /// </summary>
        private DateTime _lastAuditRead;
        // Events stamped with _lastAuditRead that were already processed; 0 for a stored
        // watermark, whose own time's events all count as processed.
        private int _lastAuditReadCount;
        /// <summary>
        /// Page size for each audit read; INIT and SET_PARAMS fall back to 200 when message_count
        /// is missing or not positive.
        /// </summary>
        private int _messageCount;
        /// <summary>
        /// Pending writes paired with the object that produced them, so the sender thread can hand
        /// each reply back through ICommandSender.ProcessResponse. FIFO order matters: deletes
        /// queued before inserts reach the server first.
        /// </summary>
        private ConcurrentQueue<Tuple<object, CommandArgs>> _cmdToSend;
        /// <summary>
        /// Last connection operation code seen per host door id; only changes are reported, so the
        /// first code seen for each door just records state.
        /// </summary>
        private Dictionary<string, int> DoorStates;

        static Calteto()
        {
            // The logger is keyed on Program rather than this class, so its output follows that
            // logger's configuration.
            Log = LogManager.GetLogger(typeof(Program));
            Log.Info("===================================================================================================");
        }

        /// <summary>
        /// Only wires components; no thread starts and no connection is made until INIT. The
        /// encoders, calendar and timezone table raise SendCommand into the queue, the four
        /// workers' writes are queued by this class directly, and all five worker-like objects
        /// report server errors through workerServerException.
        /// </summary>
        public Calteto(string sId) : base(sId)
        {
            this._loadACSLocker = new object();
            this._net = new Network();
            this._net.LinkChange += new EventHandler<LinkChangeArgs>(this.netLinkChange);
            this._doorWorker = new DoorWorker();
            this._zoneWorker = new ZoneWorker();
            this._levelWorker = new AccessLevelWorker();
            this._userWorker = new UserWorker();
            this._encoders = new Encoders();
            this._calendar = new Calendar();
            this._timezone = new CaltetoDBTimezoneTable();
            this._defaultEncoderId = string.Empty;
            this._encoders.SendCommand += new EventHandler<CommandArgs>(this.sendToQueue);
            this._calendar.SendCommand += new EventHandler<CommandArgs>(this.sendToQueue);
            this._timezone.SendCommand += new EventHandler<CommandArgs>(this.sendToQueue);
            this._doorWorker.ServerException += new EventHandler<CaltetoCommandExceptionArgs>(this.workerServerException);
            this._zoneWorker.ServerException += new EventHandler<CaltetoCommandExceptionArgs>(this.workerServerException);
            this._levelWorker.ServerException += new EventHandler<CaltetoCommandExceptionArgs>(this.workerServerException);
            this._userWorker.ServerException += new EventHandler<CaltetoCommandExceptionArgs>(this.workerServerException);
            this._encoders.ServerException += new EventHandler<CaltetoCommandExceptionArgs>(this.workerServerException);
            this._cmdToSend = new ConcurrentQueue<Tuple<object, CommandArgs>>();
            // Overwritten by INIT before the polling thread exists, since INIT parses the stored
            // watermark before creating that thread.
            this._lastAuditRead = DateTime.MinValue;
            this.DoorStates = new Dictionary<string, int>();
        }

        /// <summary>
        /// Polls the audit trail every 500 ms while linked. A poll that throws drops the link with
        /// Disconnect(false), and sendFromQueue, which spins on Reconnect while IsLink is false,
        /// brings it back.
        /// </summary>
        private void eventReadingThread()
        {
            while (true)
            {
                if (this._net.IsLink && !this.timerAuditTrail_Elapsed())
                {
                    this._net.Disconnect(false);
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Sends on the caller's thread and blocks for the reply, bypassing the queue; used where
        /// the result is needed at once. Callers check the reply with CaltetoException.IsException
        /// and, in places, for an empty CmdName.
        /// </summary>
        private CommandArgs sendAtOnce(CommandArgs cmdArgs)
        {
            return this._net.sendCommand(cmdArgs);
        }

        /// <summary>
        /// Runs forever on a background thread, either reconnecting or sending one queued command
        /// per pass. While the link is down it retries every 500 ms, so queued items wait instead
        /// of being lost. Each reply goes back to its sender through ProcessResponse before the
        /// next item is taken, so this thread has one command in flight at a time.
        /// </summary>
        private void sendFromQueue()
        {
            while (true)
            {
                if (!this._net.IsLink)
                {
                    while (!this._net.Reconnect())
                    {
                        Thread.Sleep(500);
                    }
                }
                else
                {
                    Tuple<object, CommandArgs> item;
                    // An item whose sender is not an ICommandSender is dequeued but never sent.
                    // After a successful send the loop continues at once, so a backlog drains
                    // without pauses; the 50 ms sleep applies only to an empty queue or a skipped
                    // item.
                    if ((this._cmdToSend.TryDequeue(out item) && (item != null)) && (item.Item2 != null))
                    {
                        ICommandSender iDbTableWorker = item.Item1 as ICommandSender;
                        if (iDbTableWorker != null)
                        {
                            CommandArgs response = this._net.sendCommand(item.Item2);
                            iDbTableWorker.ProcessResponse(response);
                            continue;
                        }
                    }
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Has the EventHandler shape so it can be subscribed to SendCommand; the sender is stored
        /// so the reply returns to it.
        /// </summary>
        private void sendToQueue(object sender, CommandArgs cmdArgs)
        {
            this._cmdToSend.Enqueue(new Tuple<object, CommandArgs>(sender, cmdArgs));
        }

        /// <summary>
        /// Dispatches by SourceType, then by Action for the CALTETO object itself; unknown source
        /// types and actions are ignored.
        /// </summary>
        public override void OnMessage(ref Msg msg)
        {
            Log.DebugFormat("> {0}", msg);
            string sourceType = msg.SourceType;
            switch (sourceType)
            {
                case "CALTETO":
                    switch (msg.Action)
                    {
                        // INIT sets up everything the threads need before starting them: ids, page
                        // size, users, levels, the watermark and connection parameters. Each
                        // thread is created only once, so a repeated INIT only refreshes this
                        // state.
                        case "INIT":
                            {
                                this._sourceId = msg.SourceId;
                                this._defaultEncoderId = msg.GetParam("encoder_id");
                                this._messageCount = msg.GetParamAsInt32("message_count");
                                if (this._messageCount <= 0)
                                {
                                    this._messageCount = 200;
                                }
                                ACSParser parser = new ACSParser();
                                // Users from the acs_param payload are loaded only if it parses; a
                                // missing or bad payload leaves the user set as it was.
                                if (this.parseACSConfigMessage(msg, out parser))
                                {
                                    this._userWorker.UpdateUsers(parser.GetUsers());
                                }
                                this._levelWorker.ProcessIntellectMessage(msg);
                                this._userWorker.ProcessIntellectMessage(msg);
                                // On a parse failure TryParseExact sets the watermark to
                                // DateTime.MinValue, which then trips the seven-day check below.
                                // Example: a stored value ten days old, or none at all, becomes
                                // now minus seven days, so at most a week of audit history is
                                // replayed.
                                DateTime.TryParseExact(msg.GetParam("last_audit_trail"), ParamForObject.LAST_AUDIT_TRAIL_FORMAT, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.None, out this._lastAuditRead);
                                this._lastAuditReadCount = 0;
                                if ((DateTime.Now - this._lastAuditRead).TotalDays > 7.0)
                                {
                                    this._lastAuditRead = DateTime.Now;
                                    this._lastAuditRead -= new TimeSpan(7, 0, 0, 0);
                                }
                                this._net.SetConnectionParams(msg);
                                // Creating each thread only once keeps a repeated INIT from
                                // starting a second poller or a second queue reader.
                                if (this._threadReadEvents == null)
                                {
                                    this._threadReadEvents = new Thread(new ThreadStart(this.eventReadingThread));
                                    this._threadReadEvents.IsBackground = true;
                                    this._threadReadEvents.Start();
                                }
                                if (this._thSendFromQueue == null)
                                {
                                    this._thSendFromQueue = new Thread(new ThreadStart(this.sendFromQueue));
                                    this._thSendFromQueue.IsBackground = true;
                                    this._thSendFromQueue.Start();
                                }
                                return;
                            }
                        // SET_PARAMS changes the connection only by dropping it: once the new
                        // parameters are set, Disconnect(false) lets the sender thread reconnect
                        // with them. A link already up with unchanged parameters is left alone.
                        case "SET_PARAMS":
                            this._defaultEncoderId = msg.GetParam("encoder_id");
                            this._messageCount = msg.GetParamAsInt32("message_count");
                            if (this._messageCount <= 0)
                            {
                                this._messageCount = 200;
                            }
                            if (!this._net.IsLink || this._net.ConnectionParamChanged(msg))
                            {
                                this._net.SetConnectionParams(msg);
                                this._net.Disconnect(false);
                            }
                            this._userWorker.ProcessIntellectMessage(msg);
                            // A non-zero dynamic flag recomputes user access ids from the current
                            // doors, zones and levels and queues an update for every user.
                            if (msg.GetParamAsInt32("dynamic") != 0)
                            {
                                this._userWorker.UpdateAccessIds(this._doorWorker.GetItems(), this._zoneWorker.GetItems(), this._levelWorker.GetItems(), false);
                                foreach (Dictionary<string, object> dictionary in this._userWorker.GetCaltetoUpdateMessages())
                                {
                                    this.sendToQueue(this._userWorker, SHIP.CreateCommand("CaltetoDBUser", "InsertOrUpdate", dictionary));
                                }
                            }
                            return;
                        case "DELETE":
                            this._net.Disconnect(true);
                            return;
                        case "RECONNECT":
                            this._net.Reconnect();
                            return;
                        // Runs autoConfigure on the message thread, so its blocking reads hold up
                        // this handler until they finish.
                        case "READ_TREE":
                            this.autoConfigure();
                            return;
                        case "SETUP_TIMEZONE":
                        case "SETUP_DELTIMEZONE":
                            this._timezone.SetupTimezone(msg);
                            return;
                        case "SETUP_HOLIDAY":
                            this._calendar.SetupCalendar(msg);
                            return;
                        // Deletes nothing itself: it sends CHECK_PERSON for the same person_id
                        // back to the host, and deletion is done only on REAL_DEL_PERSON.
                        case "SETUP_DELPERSON":
                            {
                                Msg checkMsg = Utils.CreateMsg("CALTETO", base.SourceId, "CHECK_PERSON", DateTime.Now);
                                checkMsg.SetParam("person_id", msg.GetParam("person_id"));
                                base.SendMsg(ref checkMsg);
                                return;
                            }
                        case "REAL_SETUP_PERSON":
                        case "REAL_DEL_PERSON":
                            this.processPersonMessage(msg);
                            return;
                        // A running write is stopped first: the flag is raised and Join waits
                        // until that thread returns at its next check. The flag is then cleared
                        // under the lock and a new thread starts with this message. Without the
                        // Join, two writes would share the same workers and queue at once.
                        case "SEND_CFG":
                            if ((this._threadACS != null) && this._threadACS.IsAlive)
                            {
                                this._stopLoadACS = true;
                                this._threadACS.Join();
                            }
                            lock (this._loadACSLocker)
                            {
                                this._stopLoadACS = false;
                            }
                            this._threadACS = new Thread(new ParameterizedThreadStart(this.writeAllConfig));
                            this._threadACS.IsBackground = true;
                            this._threadACS.Start(msg);
                            return;
                        // Only raises the flag; the write thread stops at its next check between
                        // steps and reports CFG_WRITE_BROKEN.
                        case "BREAK_CFG":
                            this._stopLoadACS = true;
                            return;
                        case "READ_DB":
                            this.syncUsers();
                            return;
                        case "SETUP_LEVEL":
                        case "SETUP_DELLEVEL":
                            this.processAccessLevelMessage(msg);
                            return;
                    }
                    return;
                // The door worker sees the message first, so an INIT registers the door before its
                // state and any command are handled. A new door takes Normal or Unknown from the
                // last link state, because netLinkChange only updates doors already known.
                case "CALTETO_DOOR":
                    this._doorWorker.ProcessIntellectMessage(msg);
                    if (msg.Action == "INIT")
                    {
                        Msg stateMsg = CoreMessageHelper.GetSetStateMessage(msg.SourceType, msg.SourceId, new string[] { this._wasConnected ? IntellectStates.Normal : IntellectStates.Unknown });
                        base.SendMsg(ref stateMsg);
                    }
                    this.processDoorMessage(msg);
                    return;
                // The person id is translated before the encoders see the message, so encoder
                // commands carry the server's user id.
                case "CALTETO_ENCODER":
                    this.encodeUserIdInEncoderMessage(msg);
                    this._encoders.ProcessIntellectMessage(msg);
                    return;
                case "CALTETO_ZONE":
                    this._zoneWorker.ProcessIntellectMessage(msg);
                    return;
            }
        }

        /// <summary>
        /// Replaces person_id, which is a platform id, with the user's CaltetoId. If the user is
        /// unknown or has no CaltetoId, the message keeps the platform id and only a warning is
        /// logged.
        /// </summary>
        private void encodeUserIdInEncoderMessage(Msg msg)
        {
            if (msg.ContainsParam("person_id"))
            {
                CaltetoUser user = this._userWorker.GetItems().Find(delegate (CaltetoUser u)
                {
                    return u.IntellectId == msg.GetParam("person_id");
                });
                if ((user == null) || string.IsNullOrEmpty(user.CaltetoId))
                {
                    Log.WarnFormat("User not found {0}", msg);
                }
                else
                {
                    msg.SetParam("person_id", user.CaltetoId);
                }
            }
        }

        /// <summary>
        /// Stops both polling threads with Thread.Abort, detaches from every event the constructor
        /// subscribed to, and disconnects with the same flag that DELETE uses.
        /// </summary>
        public override void Release()
        {
            Log.Debug(">");
            if (this._threadReadEvents != null)
            {
                this._threadReadEvents.Abort();
            }
            if (this._thSendFromQueue != null)
            {
                this._thSendFromQueue.Abort();
            }
            this._net.LinkChange -= new EventHandler<LinkChangeArgs>(this.netLinkChange);
            this._encoders.SendCommand -= new EventHandler<CommandArgs>(this.sendToQueue);
            this._calendar.SendCommand -= new EventHandler<CommandArgs>(this.sendToQueue);
            this._timezone.SendCommand -= new EventHandler<CommandArgs>(this.sendToQueue);
            this._net.Disconnect(true);
            this._doorWorker.ServerException -= new EventHandler<CaltetoCommandExceptionArgs>(this.workerServerException);
            this._zoneWorker.ServerException -= new EventHandler<CaltetoCommandExceptionArgs>(this.workerServerException);
            this._levelWorker.ServerException -= new EventHandler<CaltetoCommandExceptionArgs>(this.workerServerException);
            this._userWorker.ServerException -= new EventHandler<CaltetoCommandExceptionArgs>(this.workerServerException);
            this._encoders.ServerException -= new EventHandler<CaltetoCommandExceptionArgs>(this.workerServerException);
            Log.Debug("<");
        }

        /// <summary>
        /// Handles REAL_SETUP_PERSON or REAL_DEL_PERSON for one person id. The user is looked up
        /// before UpdateUsers runs, so for a person the worker did not know yet user is null and no
        /// key write is made. For a known user with a CaltetoId, a synchronous one-row read decides
        /// between UpdateKey and AssingKey.
        /// </summary>
        private void processPersonMessage(Msg message)
        {
            string personId = message.GetParam("person_id");
            bool isDelMessage = message.Action == "REAL_DEL_PERSON";
            CaltetoUser user = this._userWorker.GetItems().Find(delegate (CaltetoUser u)
            {
                return u.IntellectId == personId;
            });
            bool userExists = false;
            if (!isDelMessage)
            {
                this._userWorker.UpdateUsers(new Msg[] { message });
                this._userWorker.UpdateAccessIds(this._doorWorker.GetItems(), this._zoneWorker.GetItems(), this._levelWorker.GetItems(), true);
                if ((user != null) && !string.IsNullOrEmpty(user.CaltetoId))
                {
                    // The list read starts at this user's id with MaxCount 1, and CurrentKeyExists
                    // in the first returned element tells whether that id is already on the
                    // server. An exception or empty reply leaves userExists false, which leads to
                    // AssingKey.
                    CommandArgs testRes = this.sendAtOnce(SHIP.CreateCommand("CaltetoDBUserList", "Read", new Dictionary<string, object> { { "StartingFromExtUserID", user.CaltetoId }, { "MaxCount", 1 } }));
                    if (!string.IsNullOrEmpty(testRes.CmdName) && !CaltetoException.IsException(testRes))
                    {
                        XmlNode node = testRes.CmdParam.SelectSingleNode(Utils.GetInnerNodeName("CaltetoDBUserList", "CaltetoDBUser"));
                        if (node != null)
                        {
                            userExists = BoolParser.Parse(node.SelectSingleNode("CurrentKeyExists").InnerText);
                        }
                    }
                }
            }
            // Delete or create messages are built for this person id only and queued through the
            // user worker, so the replies go back to it.
            foreach (Dictionary<string, object> createMsgArgument in isDelMessage ? this._userWorker.GetCaltetoDeleteMessages(true, new string[] { personId }) : this._userWorker.GetCaltetoCreateMessages(new string[] { personId }))
            {
                this.sendToQueue(this._userWorker, SHIP.CreateCommand("CaltetoDBUser", isDelMessage ? "Delete" : "InsertOrUpdate", createMsgArgument));
                // The key call sits inside the loop, so it runs once per create message queued,
                // and only when INIT or SET_PARAMS supplied a default encoder id.
                if (((!isDelMessage && !string.IsNullOrEmpty(this._defaultEncoderId)) && (user != null)) && !string.IsNullOrEmpty(user.CaltetoId))
                {
                    if (userExists)
                    {
                        this._encoders.UpdateKey(this._defaultEncoderId, user.CaltetoId);
                    }
                    else
                    {
                        this._encoders.AssingKey(this._defaultEncoderId, user.CaltetoId);
                    }
                }
            }
        }

        /// <summary>
        /// Handles SETUP_LEVEL and SETUP_DELLEVEL for one level id. A setup whose acs_param does
        /// not parse is dropped without any message, while a delete skips parsing. Either way the
        /// resulting level ids are sent to the host at the end.
        /// </summary>
        private void processAccessLevelMessage(Msg message)
        {
            string levelId = message.GetParam("level");
            bool isDelMessage = message.Action == "SETUP_DELLEVEL";
            if (!isDelMessage)
            {
                ACSParser parser = new ACSParser();
                if (!this.parseACSConfigMessage(message, out parser))
                {
                    return;
                }
                List<AccessLevel> levels = parser.GetAccessLevels();
                this._levelWorker.UpdateIntellectLevels(levels);
                // Level access points are resolved from the door and zone items, so those workers
                // must already be loaded.
                this._levelWorker.UpdateAccessPointsIds(this._doorWorker.GetItems(), this._zoneWorker.GetItems(), true);
            }
            foreach (Dictionary<string, object> createMsgArgument in isDelMessage ? this._levelWorker.GetCaltetoDeleteMessages(true, new string[] { levelId }) : this._levelWorker.GetCaltetoCreateMessages(new string[] { levelId }))
            {
                this.sendToQueue(this._levelWorker, SHIP.CreateCommand("CaltetoDBGroup", isDelMessage ? "Delete" : "InsertOrUpdate", createMsgArgument));
            }
            Msg levelIdsMessage = this._levelWorker.GetUpdateAccessLevelIdsMessage(this._sourceId);
            base.SendMsg(ref levelIdsMessage);
        }

        /// <summary>
        /// Sends a door command synchronously and reports the result per door; actions that
        /// Utils.GetCaltetoDoorCommand maps to an empty string send nothing.
        /// </summary>
        private void processDoorMessage(Msg message)
        {
            string action = Utils.GetCaltetoDoorCommand(message.Action);
            string caltetoId = this._doorWorker.GetCaltetoId(message.SourceId);
            if ((message.SourceType == "CALTETO_DOOR") && !string.IsNullOrEmpty(action))
            {
                CommandArgs cmdArgs = this.sendAtOnce(SHIP.CreateCommand("OnlineDoor", action, new Dictionary<string, object> { { "ExtDoorIDList", new XElement("ExtDoorID", caltetoId) } }));
                // A server exception becomes one SERVER_ERROR on the door that asked.
                if (CaltetoException.IsException(cmdArgs))
                {
                    CaltetoException error = new CaltetoException(cmdArgs.CmdParam);
                    Msg errorMessage = Utils.CreateMsg("CALTETO_DOOR", message.SourceId, "SERVER_ERROR", error.Message, DateTime.Now);
                    base.SendMsg(ref errorMessage);
                }
                else
                {
                    XmlNode node = cmdArgs.CmdParam.SelectSingleNode("OnlineDoorActionResultList");
                    // The reply is accepted only if its name starts with OnlineDoor, ends with the
                    // action and contains a result list; otherwise it is only logged.
                    if (!cmdArgs.CmdName.StartsWith("OnlineDoor") || !cmdArgs.CmdName.EndsWith(action) || (node == null))
                    {
                        Log.WarnFormat("Unknown reply while sending door command {0} {1}", cmdArgs.CmdName, cmdArgs.CmdParam.OuterXml);
                        Log.WarnFormat("resp {0}", cmdArgs);
                    }
                    else
                    {
                        // Each result is mapped back to a host door id. ErrorCode "0" yields the
                        // action upper-cased as the message action; any other code yields
                        // SERVER_ERROR with the code as its text.
                        foreach (XmlNode resultNode in node.SelectNodes("OnlineDoorActionResult"))
                        {
                            string errorCode = resultNode.SelectSingleNode("ErrorCode").InnerText;
                            string intellectId = this._doorWorker.GetIntellectId(resultNode.SelectSingleNode("DoorID").InnerText);
                            Msg resultMessage = Utils.CreateMsg("CALTETO_DOOR", intellectId, (errorCode != "0") ? "SERVER_ERROR" : action.ToUpper(), (errorCode != "0") ? errorCode : string.Empty, DateTime.Now);
                            base.SendMsg(ref resultMessage);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// parser is always a fresh instance, even on failure. acs_param is Base64 text decoded
        /// with the system default code page; bad Base64 or any exception while parsing yields
        /// false.
        /// </summary>
        private bool parseACSConfigMessage(Msg acs, out ACSParser parser)
        {
            parser = new ACSParser();
            try
            {
                return parser.Parse(Encoding.Default.GetString(Convert.FromBase64String(acs.GetParam("acs_param"))));
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void netRequestFromCalteto(object sender, CommandArgs e)
        {
            Log.Debug(e.CmdParam.InnerXml);
        }

        /// <summary>
        /// LINK_ON is sent on every link-up, but LINK_LOST only when the previous state was
        /// connected, so repeated failed reconnects report the loss once. After _wasConnected is
        /// updated, every known door gets Normal with a link and Unknown without one.
        /// </summary>
        private void netLinkChange(object sender, LinkChangeArgs e)
        {
            Msg msg;
            if (e.IsLink)
            {
                msg = Utils.CreateMsg("CALTETO", this._sourceId, "LINK_ON", DateTime.Now);
                base.SendMsg(ref msg);
            }
            else if (this._wasConnected)
            {
                msg = Utils.CreateMsg("CALTETO", this._sourceId, "LINK_LOST", DateTime.Now);
                base.SendMsg(ref msg);
            }
            this._wasConnected = e.IsLink;
            foreach (CaltetoDoor door in this._doorWorker.GetItems())
            {
                msg = CoreMessageHelper.GetSetStateMessage(door.IntellectType, door.IntellectId, new string[] { this._wasConnected ? IntellectStates.Normal : IntellectStates.Unknown });
                base.SendMsg(ref msg);
            }
        }

        /// <summary>
        /// Reads pages of up to 0x400 (1024) doors; updateExisting is passed through to the worker.
        /// </summary>
        private void readDoorsFromCalteto(bool updateExisting)
        {
            Dictionary<string, object> requestParams = new Dictionary<string, object>();
            requestParams.Add("MaxCount", 0x400);
            this.readObjectList<CaltetoDoor>(this._doorWorker, "CaltetoDBDoorList", "StartingFromExtDoorID", updateExisting, requestParams);
        }

        /// <summary>
        /// Clears the encoder list and refills it from a single GetRows request of at most 0x400
        /// rows; unlike the other lists, this read is not paged.
        /// </summary>
        private void readEncodersFromCalteto()
        {
            this._encoders.Clear();
            XmlNode node = SHIP.CreateNewParamNode(new OutGetRows { DbEntityName = "Dataset_encoders", MaxRow = 0x400 }.GetParams());
            CommandArgs rowsArgs = this.sendAtOnce(new CommandArgs("Dataset.GetRows", node));
            InGetRows rows = new InGetRows();
            rows.Parse(rowsArgs.CmdParam);
            this._encoders.ParseRows(rows.RowList.Rows);
        }

        /// <summary>
        /// Requests door-zone membership along with the zones.
        /// </summary>
        private void readZonesFromCalteto(bool updateExisting)
        {
            Dictionary<string, object> requestParams = new Dictionary<string, object>();
            requestParams.Add("MaxCount", 0x400);
            requestParams.Add("ReturnMembership_Door_Zone", 1);
            this.readObjectList<CaltetoZone>(this._zoneWorker, "CaltetoDBZoneList", "StartingFromExtZoneID", updateExisting, requestParams);
        }

        /// <summary>
        /// Requests each group's door and zone permissions along with the groups.
        /// </summary>
        private void readAccessLevelsFromCalteto(bool updateExisting)
        {
            Dictionary<string, object> requestParams = new Dictionary<string, object>();
            requestParams.Add("MaxCount", 0x400);
            requestParams.Add("ReturnAccessPermissions_Group_Door", 1);
            requestParams.Add("ReturnAccessPermissions_Group_Zone", 1);
            this.readObjectList<AccessLevel>(this._levelWorker, "CaltetoDBGroupList", "StartingFromExtGroupID", updateExisting, requestParams);
        }

        /// <summary>
        /// Reads a list page by page. Each request starts from the CaltetoId of the last object the
        /// worker created, and the loop ends when the server signals EOF. An exception reply or an
        /// empty reply ends the read early, and whatever pages were already loaded are kept.
        /// </summary>
        private void readObjectList<T>(ObjectWorker<T> worker, string listName, string startIdParamName, bool updateExisting, Dictionary<string, object> requestParams) where T: CaltetoObject, new()
        {
            bool isEof = false;
            do
            {
                string lastNewObjectCaltetoId = worker.GetLastNewObjectCaltetoId();
                if (!string.IsNullOrEmpty(lastNewObjectCaltetoId))
                {
                    // The start id is written into the caller's dictionary, so it carries from
                    // page to page. On the first page it is absent unless the worker already has a
                    // last new object.
                    requestParams[startIdParamName] = lastNewObjectCaltetoId;
                }
                CommandArgs args = this.sendAtOnce(SHIP.CreateCommand(listName, "Read", requestParams));
                if (CaltetoException.IsException(args))
                {
                    CaltetoException error = new CaltetoException(args.CmdParam);
                    Log.ErrorFormat("Exception while getting {1} list: {0}", error.ToString(), listName);
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(args.CmdName))
                    {
                        Log.ErrorFormat("Got empty response while getting list {0}, probably no connection to server", listName);
                        return;
                    }
                    worker.CreateNewObjects(args.CmdParam.SelectNodes(Utils.GetInnerNodeName(listName, worker.GetCaltetoElementName())), updateExisting);
                    isEof = SHIP.IsEOFReached(args.CmdParam);
                }
            }
            while (!isEof);
        }

        /// <summary>
        /// Doors are the only objects whose create messages ask for new host ids; zones pass false.
        /// </summary>
        private void sendDoorMessagesToIntellect(bool createNew)
        {
            this.sendConfigToIntellect<CaltetoDoor>(this._doorWorker, createNew, true);
        }

        /// <summary>
        /// Sends one auto-config message per entry GetAutoConfigList returns, in that order.
        /// </summary>
        private void createTreeOfEncoders()
        {
            Msg[] msgArray = this._encoders.GetAutoConfigList(this.SourceId);
            for (int i = 0; i < msgArray.Length; i++)
            {
                base.SendMsg(ref msgArray[i]);
            }
        }

        /// <summary>
        /// Zone door ids are refreshed from the door worker before any message is built, so doors
        /// must be read first.
        /// </summary>
        private void sendZoneMessagesToIntellect(bool createNew)
        {
            this._zoneWorker.UpdateZonesDoorIds(this._doorWorker.GetItems(), createNew);
            this.sendConfigToIntellect<CaltetoZone>(this._zoneWorker, createNew, false);
        }

        /// <summary>
        /// Update messages are always sent, but create messages only when createNew is set, which
        /// only autoConfigure does. _sourceId fills both id arguments of
        /// GetIntellectCreateMessages.
        /// </summary>
        private void sendConfigToIntellect<T>(ObjectWorker<T> worker, bool createNew, bool createIntellectId = false) where T: CaltetoObject, new()
        {
            List<Msg> messages = worker.GetIntellectUpdateMessages(this._sourceId);
            for (int i = 0; i < messages.Count; i++)
            {
                Msg updateMessage = messages[i];
                base.SendMsg(ref updateMessage);
            }
            if (createNew)
            {
                messages = worker.GetIntellectCreateMessages(this._sourceId, this._sourceId, createIntellectId);
                for (int j = 0; j < messages.Count; j++)
                {
                    Msg createMessage = messages[j];
                    base.SendMsg(ref createMessage);
                }
            }
        }

        /// <summary>
        /// Runs on the thread started by SEND_CFG. Doors come before zones, both before levels, and
        /// all three before users, because each step resolves ids from items the previous steps
        /// loaded. The stop flag is checked under the lock between steps, so a stop waits for the
        /// running step to end. CFG_WRITE_DONE means every step ran and queued its writes, not that
        /// the server accepted them.
        /// </summary>
        private void writeAllConfig(object objMsg)
        {
            Msg msg = (Msg)objMsg;
            Msg resultMsg;
            ACSParser parser = new ACSParser();
            // A bad payload or no link fails at once with CFG_WRITE_FAILED, and nothing is
            // written.
            if (!this.parseACSConfigMessage(msg, out parser) || !this._net.IsLink)
            {
                resultMsg = Utils.CreateMsg("CALTETO", this._sourceId, "CFG_WRITE_FAILED", DateTime.Now);
                base.SendMsg(ref resultMsg);
                return;
            }
            lock (this._loadACSLocker)
            {
                if (this._stopLoadACS)
                {
                    this.sendConfigWriteBroken();
                    return;
                }
            }
            this.writeDoors();
            lock (this._loadACSLocker)
            {
                if (this._stopLoadACS)
                {
                    this.sendConfigWriteBroken();
                    return;
                }
            }
            this.writeZones();
            lock (this._loadACSLocker)
            {
                if (this._stopLoadACS)
                {
                    this.sendConfigWriteBroken();
                    return;
                }
            }
            // Timezones and the calendar go through their own objects, which queue their commands
            // via SendCommand.
            foreach (Msg timezoneMsg in parser.GetTimezones())
            {
                this._timezone.SetupTimezone(timezoneMsg);
            }
            lock (this._loadACSLocker)
            {
                if (this._stopLoadACS)
                {
                    this.sendConfigWriteBroken();
                    return;
                }
            }
            this._calendar.SetupCalendar(parser.GetCalendar());
            lock (this._loadACSLocker)
            {
                if (this._stopLoadACS)
                {
                    this.sendConfigWriteBroken();
                    return;
                }
            }
            this.writeAccessLevels(parser.GetAccessLevels());
            lock (this._loadACSLocker)
            {
                if (this._stopLoadACS)
                {
                    this.sendConfigWriteBroken();
                    return;
                }
            }
            this.writeUsers(parser.GetUsers());
            resultMsg = Utils.CreateMsg("CALTETO", this._sourceId, "CFG_WRITE_DONE", DateTime.Now);
            base.SendMsg(ref resultMsg);
        }

        private void sendConfigWriteBroken()
        {
            Msg msg = Utils.CreateMsg("CALTETO", this._sourceId, "CFG_WRITE_BROKEN", DateTime.Now);
            base.SendMsg(ref msg);
        }

        private void writeUsers(Msg[] msgArr)
        {
            // This replaces the whole user set rather than merging into it. Deletes for users
            // missing from the new set come from writeConfigToCalteto.
            this._userWorker.ReplaceUsers(msgArr);
            // Ids are resolved after the replace, using the doors, zones and levels loaded earlier
            // in the same write.
            this._userWorker.UpdateAccessIds(this._doorWorker.GetItems(), this._zoneWorker.GetItems(), this._levelWorker.GetItems(), false);
            this.writeConfigToCalteto<CaltetoUser>(this._userWorker);
        }
        /// <summary>
        /// Doors are read from the server without updateExisting, then the worker's deletes and
        /// inserts are queued, then the host gets update messages only.
        /// </summary>
        private void writeDoors()
        {
            this.readDoorsFromCalteto(false);
            this.writeConfigToCalteto<CaltetoDoor>(this._doorWorker);
            this.sendDoorMessagesToIntellect(false);
        }
        /// <summary>
        /// Zone door ids are refreshed between the read and the write, so queued zones carry the
        /// door ids writeDoors loaded.
        /// </summary>
        private void writeZones()
        {
            this.readZonesFromCalteto(false);
            this._zoneWorker.UpdateZonesDoorIds(this._doorWorker.GetItems(), false);
            this.writeConfigToCalteto<CaltetoZone>(this._zoneWorker);
            this.sendZoneMessagesToIntellect(false);
        }

        /// <summary>
        /// Host levels are set before the server list is read, and access points are resolved
        /// before the writes are queued; the level ids go back to the host afterwards.
        /// </summary>
        private void writeAccessLevels(List<AccessLevel> levels)
        {
            this._levelWorker.UpdateIntellectLevels(levels);
            this.readAccessLevelsFromCalteto(false);
            this._levelWorker.UpdateAccessPointsIds(this._doorWorker.GetItems(), this._zoneWorker.GetItems(), false);
            this.writeConfigToCalteto<AccessLevel>(this._levelWorker);
            Msg message = this._levelWorker.GetUpdateAccessLevelIdsMessage(this._sourceId);
            base.SendMsg(ref message);
        }

        /// <summary>
        /// All deletes are queued before any insert or update, and the queue keeps that order when
        /// sending. Commands are named after the worker's element name, the same name
        /// readObjectList looks for in replies.
        /// </summary>
        private void writeConfigToCalteto<T>(ObjectWorker<T> worker) where T: CaltetoObject, new()
        {
            foreach (Dictionary<string, object> deleteMsgArgument in worker.GetCaltetoDeleteMessages(false, new string[0]))
            {
                this.sendToQueue(worker, SHIP.CreateCommand(worker.GetCaltetoElementName(), "Delete", deleteMsgArgument));
            }
            foreach (Dictionary<string, object> createMsgArgument in worker.GetCaltetoCreateMessages(new string[0]))
            {
                this.sendToQueue(worker, SHIP.CreateCommand(worker.GetCaltetoElementName(), "InsertOrUpdate", createMsgArgument));
            }
        }

        /// <summary>
        /// Builds the host tree from the server: doors, then encoders, then zones, each with create
        /// messages. It does nothing without a link, and doors must come before zones because zone
        /// door ids come from the door worker.
        /// </summary>
        private void autoConfigure()
        {
            if (this._net.IsLink)
            {
                this.readDoorsFromCalteto(true);
                this.sendDoorMessagesToIntellect(true);
                this.readEncodersFromCalteto();
                this.createTreeOfEncoders();
                this.readZonesFromCalteto(true);
                this.sendZoneMessagesToIntellect(true);
            }
        }

        private void syncUsers()
        {
        }

        /// <summary>
        /// Turns one audit read into host messages and advances the watermark. watermark and seen
        /// are snapshots taken before the loop, so skipping compares against the time the read was
        /// filtered on, even after _lastAuditRead moves.
        /// </summary>
        private void processCaltetoAuditTrail(CommandArgs resp)
        {
            OutAuditTrail trail = new OutAuditTrail(); 
            trail.LoadFromXml(resp.CmdParam);
            bool datetimeChanged = false;
            DateTime watermark = this._lastAuditRead;
            int seen = this._lastAuditReadCount;
            foreach (CaltetoDBAuditTrail evt in from x in trail.Events
                                              where x.EventDateTime != DateTime.MinValue
                                              select x)
            {
                // The read includes the watermark's own time, so the events of that time that an
                // earlier read processed come again first and are skipped.
                if (evt.EventDateTime == watermark && seen-- > 0)
                    continue;
                string userId = string.Empty;
                string userType = string.Empty;
                string eventName = string.Empty;
                Log.InfoFormat("Processing event Op:{0} IsExit:{1} DoorID:{2} sType:{3} sID:{4} datetime:{5}", new object[] { evt.OperationCode, evt.IsExit, evt.DoorID, evt.SubjectType, evt.SubjectID, evt.EventDateTime });
                try
                {
                    // Event names are resource strings keyed by the operation's name; a missing
                    // key gives null, which is handled below as an unknown event. An exception
                    // here ends the whole batch: later events of this read are not processed and
                    // no last_audit_trail update is sent.
                    eventName = Resources.ResourceManager.GetString(evt.Operation.ToString());
                    Log.DebugFormat("got event {0} for operation {1} ({2})", eventName, evt.Operation, evt.OperationCode);
                }
                catch (Exception)
                {
                    Log.WarnFormat("Bad parce, unknown Event - Op:{0} IsExit:{1} DoorID:{2} sType:{3} sID:{4}", new object[] { evt.OperationCode, evt.IsExit, evt.DoorID, evt.SubjectType, evt.SubjectID });
                    return;
                }
                if (this._lastAuditRead < evt.EventDateTime)
                {
                    Log.DebugFormat("_lastDatetime changed from {0} to {1}", this._lastAuditRead, evt.EventDateTime);
                    datetimeChanged = true;
                    this._lastAuditRead = evt.EventDateTime;
                    this._lastAuditReadCount = 0;
                }
                // Example: a read ending with three events at time T leaves the count at 3. The
                // next read asks for the page size plus 3 rows from T inclusive, skips those
                // three, and a fourth event at T raises the count to 4. An event at a later time U
                // moves the watermark and restarts the count at 1.
                if (this._lastAuditRead == evt.EventDateTime)
                    ++this._lastAuditReadCount;
                // The two connection codes are tracked per door. The first one seen for a door is
                // only stored, and later ones produce DISCONNECT or CONNECT only when they differ
                // from the stored code. userId and userType are still empty at this point.
                if ((evt.OperationCode == 0x3e9) || (evt.OperationCode == 0x3e8))
                {
                    string intId = this._doorWorker.GetIntellectId(evt.DoorID);
                    if (this.DoorStates.Keys.Contains<string>(intId))
                    {
                        if (this.DoorStates[intId] != evt.OperationCode)
                        {
                            this.DoorStates[intId] = evt.OperationCode;
                            string action = (evt.OperationCode == 0x3e9) ? "DISCONNECT" : "CONNECT";
                            Msg connectionMessage = Utils.CreateMsg("CALTETO_DOOR", this._doorWorker.GetIntellectId(evt.DoorID), action, userId, userType, new Dictionary<string, string> { }, evt.EventDateTime);
                            base.SendMsg(ref connectionMessage);
                        }
                    }
                    else
                    {
                        this.DoorStates.Add(intId, evt.OperationCode);
                    }
                }
                if (string.IsNullOrEmpty(eventName))
                {
                    Log.WarnFormat("Unknown Event - Op:{0} IsExit:{1} DoorID:{2} sType:{3} sID:{4}", new object[] { evt.OperationCode, evt.IsExit, evt.DoorID, evt.SubjectType, evt.SubjectID });
                }
                else
                {
                    // Event names starting with Resources.FromHostEvent belong to the CALTETO
                    // object; all others belong to the door named in the event.
                    string eventSourceType = eventName.StartsWith(Resources.FromHostEvent) ? "CALTETO" : "CALTETO_DOOR";
                    string eventSourceId = eventName.StartsWith(Resources.FromHostEvent) ? base.SourceId : this._doorWorker.GetIntellectId(evt.DoorID);
                    bool isAccessIn = false;
                    bool isAccessOut = false;
                    if (!string.IsNullOrEmpty(evt.SubjectID))
                    {
                        switch (evt.SubjectType)
                        {
                            // For cardholders the subject id goes into userType, and userId stays
                            // empty as the code stands.
                            case AuditSubjectType.Cardholder:
                                userType = evt.SubjectID;
                                if (Utils.IsAccessEvent(eventName))
                                {
                                    // Traced for access events: an entry reader with a non-close
                                    // event gives ACCESS_IN, and an entry reader with a close
                                    // event gives ACCESS_OUT1. Any other reader with a non-close
                                    // event gives ACCESS_OUT1, and any other reader with a close
                                    // event gives neither.
                                    isAccessOut = Utils.IsDoorCloseEvent(eventName) == (evt.IsExit == IsExitDesc.EntryReader);
                                    isAccessIn = !Utils.IsDoorCloseEvent(eventName) && (evt.IsExit == IsExitDesc.EntryReader);
                                }
                                break;

                            case AuditSubjectType.SoftwareOperator:
                                userId = string.Format("{0}: {1}", Resources.DBOperator, evt.SubjectID);
                                break;
                        }
                    }
                    Msg message = Utils.CreateMsg(eventSourceType, eventSourceId, eventName, userId, userType, new Dictionary<string, string>(), evt.EventDateTime);
                    base.SendMsg(ref message);
                    if (isAccessIn)
                    {
                        // The extra message is a copy made by round-tripping the first through its
                        // string form, with only Action changed.
                        Msg accessInMessage = new Msg(message.ToString());
                        accessInMessage.Action = "ACCESS_IN";
                        base.SendMsg(ref accessInMessage);
                    }
                    else if (isAccessOut)
                    {
                        Msg accessOutMessage = new Msg(message.ToString());
                        accessOutMessage.Action = "ACCESS_OUT1";
                        base.SendMsg(ref accessOutMessage);
                    }
                }
            }
            // The watermark is persisted as last_audit_trail, in the same format INIT parses, only
            // when it moved during this read.
            if (datetimeChanged)
            {
                Msg lastAuditMessage = Utils.CreateUpdateMessage(this._sourceId, "CALTETO", this._sourceId, new Dictionary<string, string> { { "last_audit_trail", this._lastAuditRead.ToString(ParamForObject.LAST_AUDIT_TRAIL_FORMAT) } });
                base.SendMsg(ref lastAuditMessage);
            }
        }

        /// <summary>
        /// Returns false only when something throws, which makes eventReadingThread drop the link;
        /// not being linked or getting an exception reply still returns true. MaxCount is the page
        /// size plus the events that will be skipped, so a full page of new events still fits.
        /// </summary>
        private bool timerAuditTrail_Elapsed()
        {
            try
            {
                if (this._net.IsLink)
                {
                    InAuditTrail trail = new InAuditTrail();
                    trail.MaxCount = this._messageCount + this._lastAuditReadCount;
                    trail.ShowDoorIDAs = DoorIDAs.ExtDoorID;
                    trail.ShowUserIDAs = UserIDAs.ExtUserID;
                    // Once events of the watermark's time were processed, the filter includes
                    // that time, so the events of it that a read cut at MaxCount left come too;
                    // those already processed come first and are skipped, and MaxCount makes room
                    // for them.
                    trail.FilterExpression = string.Format(this._lastAuditReadCount == 0 ? "EventDateTime > \"{0}\"" : "EventDateTime >= \"{0}\"", new CaltetoDateTime(this._lastAuditRead).ToString());
                    CommandArgs resp = this.sendAtOnce(new CommandArgs(string.Format("{0}.{1}", "CaltetoDBAuditTrail", "Read"), SHIP.CreateNewParamNode(trail.GetParams())));
                    if (!CaltetoException.IsException(resp))
                    {
                        this.processCaltetoAuditTrail(resp);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Forwards any worker or encoder server error to the host as SERVER_ERROR on the CALTETO
        /// object, on whatever thread raised it.
        /// </summary>
        private void workerServerException(object sender, CaltetoCommandExceptionArgs e)
        {
            Msg msg = Utils.CreateMsg("CALTETO", this._sourceId, "SERVER_ERROR", e.ExceptionString, DateTime.Now);
            base.SendMsg(ref msg);
        }
    }
}
