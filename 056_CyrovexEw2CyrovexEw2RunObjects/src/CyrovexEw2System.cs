/*
 * Runs a driver for a bus of access controllers reached over a serial port or TCP, with all device
 * traffic on one worker thread. OnMessage queues incoming messages, and threadFunc loops over
 * them: it drains the queue, polls each controller's event log, refreshes card indexes and
 * periodically resends the clock. Device commands are memory writes and reads with retries, and
 * readResponse matches each reply to its request by controller address and sequence number. Card,
 * rights and index data are written into an inactive memory area before the active-area markers
 * are switched, and a per-controller Memory mirror tracks card positions and schedule slots. Each
 * log record is decoded into a timestamp and an event code, then dispatched through a table of
 * handlers that turn it into outgoing messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using CyrovexEw2.CyrovexEw2Run.Packets;
using JaldeRen;
using System.Linq;
using CyrovexEw2.CyrovexEw2Run.Channel;
using CyrovexEw2.CyrovexEw2Run.Properties;
using CyrovexEw2.CyrovexEw2Run.CardParser;
using System.IO;
using SharpHandlers;

namespace CyrovexEw2.CyrovexEw2Run.Objects {
    /// <summary>
    /// Holds the link state, the open channel, the system configuration message, the card parser
    /// and the controller list. OnMessage and Stop touch only the queue, the thread reference and
    /// the stop flag; everything else is driven from the worker loop.
    /// </summary>
    internal class CyrovexEw2System {
        #region Constants
        /// <summary>
        /// 262144 bytes is 256 KiB; updateApplication rejects a firmware image that is empty or
        /// longer than this.
        /// </summary>
        private const int FIRMWARE_MAX_LENGTH = 262144;
        private const int CONTROLLER_LINK_LOST_TIMEOUT_IN_SEC = 10;
        /// <summary>
        /// Default for UpdateIndexInterval, in seconds. A non-forced index update waits until more
        /// than this many seconds have passed since the controller's LastIndexUpdateTime.
        /// </summary>
        private const int DEFAULT_UPDATE_INDEX_INTERVAL_IN_SEC = 60; 
        /// <summary>
        /// Default per-frame timeout in ms: readPackets drops a frame that has started but has not
        /// reached its END byte within this time.
        /// </summary>
        private const int DEFAULT_PACKET_TIMEOUT_IN_MS = 1000;
        /// <summary>
        /// Default total time, in ms, that readResponse keeps collecting frames while looking for
        /// the matching reply before it returns null.
        /// </summary>
        private const int DEFAULT_PACKET_RESPONSE_IN_MS = 2000;
        /// <summary>
        /// Default back-off in ms for a controller in LINK_LOST. readEventsAndUpdateStates skips
        /// that controller until at least this long has passed since its LinkLostDt.
        /// </summary>
        private const int DEFAULT_RECONNECT_TIMEOUT_IN_MS = 30 * 1000;
        /// <summary>
        /// Default retry count, shared by event polling of linked controllers and by every
        /// writeBytesInMemory call.
        /// </summary>
        private const int DEFAULT_PACKET_ATTEMPTS = 3;
        /// <summary>
        /// Default sleep, in ms, between iterations of the worker loop.
        /// </summary>
        private const int DEFAULT_LOOP_DELAY = 50;
        /// <summary>
        /// The elapsed time must exceed this many hours, strictly, before UpdateDateTimeIfNeeded
        /// resends the clock to all controllers.
        /// </summary>
        private const int TIME_UPDATE_INTERVAL_IN_HOURS = 8;
        /// <summary>
        /// clearArea uses this value as both the response timeout and the per-frame timeout when it
        /// erases a memory area.
        /// </summary>
        private const int CLEAR_AREA_TIMEOUT = 5000;
        private const int DAYS_IN_WEEK = 7;
        /// <summary>
        /// Each user's rights record is RIGHTS_RECORD_LENGTH bytes long and is stored at this base
        /// + 14 × (id − 1); for example, user 3 goes to 3164800 + 28 = 3164828.
        /// </summary>
        private const int RIGHTS_MEMORY_ADDRESS = 3164800;
        private const int RIGHTS_RECORD_LENGTH = 14;
        /// <summary>
        /// writeAllTimeZones writes two reserved 6-byte slots here, followed by one 6-byte slot per
        /// stored schedule.
        /// </summary>
        private const int SCHEDULES_MEMORY_ADDRESS = 3164200;
        /// <summary>
        /// getCardAreaAddress maps card area 1 to this address and area 2 to the next one. A card
        /// record sits at area base + position × CARD_RECORD_LENGTH.
        /// </summary>
        private const int FIRST_CARD_AREA_MEMORY_ADDRESS = 6291496;
        private const int SECOND_CARD_AREA_MEMORY_ADDRESS = 7340072;
        private const int CARD_RECORD_LENGTH = 40;
        /// <summary>
        /// writeIndexes maps index area 1 to this address and area 2 to the next one. The area
        /// begins with a 2-byte count, followed by 2 bytes per card.
        /// </summary>
        private const int FIRST_INDEXES_AREA_MEMORY_ADDRESS = 8347648;
        private const int SECOND_INDEXES_AREA_MEMORY_ADDRESS = 8368128;
        /// <summary>
        /// Equals ACTIVE_AREAS_MEMORY_ADDRESS + 1, so it is the second byte of the pair read by
        /// readActiveAreas. writeActiveIndexArea sets this byte alone.
        /// </summary>
        private const int ACTIVE_INDEX_AREA_MEMORY_ADDRESS = 2115670;
        /// <summary>
        /// Two bytes: the active card area, then the active index area, both stored zero-based on
        /// the device. readActiveAreas adds 1 to each and writeActiveAreas subtracts 1.
        /// </summary>
        private const int ACTIVE_AREAS_MEMORY_ADDRESS = 2115669;
        /// <summary>
        /// Offset, relative to startIdx, of the byte naming the event's source: 0 means the
        /// controller, 1 and 2 mean its readers.
        /// </summary>
        private const int DEFAULT_READER_NUMBER_POSITION = 12;
        private const AsyncModeOptions ASYNC_MODE = AsyncModeOptions.FUCK_ASYNC;
        /// <summary>
        /// Used as the response timeout for the flash-erase write in updateApplication, which is
        /// longer than the default response timeout.
        /// </summary>
        private const int CLEAR_FLASH_TIMEOUT_MS = 4000;
        #endregion

        #region Properties
        private int ReadPacketTimeout {
            get {
                return tryGetPositiveIntegerParam("_read_packet_timeout", CyrovexEw2System.DEFAULT_PACKET_TIMEOUT_IN_MS);
            }
        }
        private int ReadResponseTimeout { 
            get {
                return tryGetPositiveIntegerParam("_read_response_timeout", DEFAULT_PACKET_RESPONSE_IN_MS);
            }
        }
        private int ReadPacketAttempts {
            get {
                return tryGetPositiveIntegerParam("_read_packet_attempts", DEFAULT_PACKET_ATTEMPTS);
            }
        }
        private int ReadLoopDelay {
            get {
                return tryGetPositiveIntegerParam("_loop_delay", DEFAULT_LOOP_DELAY);
            }
        }
        private int ReconnectTimeout {
            get {
                return tryGetPositiveIntegerParam("_reconnect_timeout", DEFAULT_RECONNECT_TIMEOUT_IN_MS);
            }
        }
        private int UpdateIndexInterval {
            get {
                return tryGetPositiveIntegerParam("_update_index_interval", DEFAULT_UPDATE_INDEX_INTERVAL_IN_SEC);
            }
        }
        /// <summary>
        /// Every timing property reads its value through this method on each access, so a
        /// SET_PARAMS change takes effect without a restart. A zero or negative value falls back to
        /// the default, and so does any exception, including the one thrown while _params is still
        /// null before the first INIT.
        /// </summary>
        private int tryGetPositiveIntegerParam(string paramName, int defaultValue) {
            try {
                int value = _params.GetParamAsInt32(paramName);
                return value <= 0 ? defaultValue : value;     
            } catch (Exception ex) {
                Program.Log.DebugFormat("Failed to get param: {0} Exception: {1}", paramName, ex.ToString());
                return defaultValue;
            }
        }
        #endregion Properties

        /// <summary>
        /// Builds the table that parseEvent uses to map each log-record event code to its decoder.
        /// Codes missing from the table are logged as unknown and dropped. The intellectId argument
        /// is not stored.
        /// </summary>
        internal CyrovexEw2System(string intellectId, IntellectMessageHandler messageHandler) {
            _messageHandler = new MessageSenderWrapper(messageHandler);
            _thread = null;
            // Code 0 becomes an action of the form "code_readerByte" on the controller object.
            _eventHandlers.Add(0, event0Handler);
            _eventHandlers.Add(1, cardAndReaderEventHandler);
            _eventHandlers.Add(2, cardAndReaderEventHandler);
            _eventHandlers.Add(4, cardAndReaderEventHandler);
            _eventHandlers.Add(5, cardAndReaderEventHandler);
            _eventHandlers.Add(6, cardAndReaderEventHandler);
            _eventHandlers.Add(8, cardAndReaderEventHandler);
            _eventHandlers.Add(9, cardAndReaderEventHandler);
            _eventHandlers.Add(10, cardAndReaderEventHandler);
            // Code 16 goes through the suppression check on the reader before a card event is
            // sent.
            _eventHandlers.Add(16, noAccessEventHandler);
            _eventHandlers.Add(32, cardAndReaderEventHandler);
            _eventHandlers.Add(48, cardAndReaderEventHandler);
            // Codes 132, 207 and 217 report only their source (the controller or a reader), with
            // no card data.
            _eventHandlers.Add(132, readerEventHandler);
            _eventHandlers.Add(192, cardAndReaderEventHandler);
            // Codes 193–200 also flip the controller's power, tamper, fire and locked flags; 233
            // is only forwarded.
            _eventHandlers.Add(193, controllerEventHandler);
            _eventHandlers.Add(194, controllerEventHandler);
            _eventHandlers.Add(195, controllerEventHandler);
            _eventHandlers.Add(196, controllerEventHandler);
            _eventHandlers.Add(197, controllerEventHandler);
            _eventHandlers.Add(198, controllerEventHandler);
            _eventHandlers.Add(199, controllerEventHandler);
            _eventHandlers.Add(200, controllerEventHandler);
            _eventHandlers.Add(207, readerEventHandler);
            _eventHandlers.Add(211, cardAndReaderEventHandler);
            _eventHandlers.Add(212, cardAndReaderEventHandler);
            // Codes 213–216 are reported on the controller, with the byte at offset +13 as param0.
            _eventHandlers.Add(213, controllerAndB13EventHandler);
            _eventHandlers.Add(214, controllerAndB13EventHandler);
            _eventHandlers.Add(215, controllerAndB13EventHandler);
            _eventHandlers.Add(216, controllerAndB13EventHandler);
            _eventHandlers.Add(217, readerEventHandler);
            _eventHandlers.Add(218, event218Handler);
            _eventHandlers.Add(219, cardAndReaderEventHandler);
            // Codes 230–232 carry a 4-byte big-endian value from offset +29 and may change the
            // reader's Unlocked flag.
            _eventHandlers.Add(230, readerAndB29_32EventHandler);
            _eventHandlers.Add(231, readerAndB29_32EventHandler);
            _eventHandlers.Add(232, readerAndB29_32EventHandler);
            _eventHandlers.Add(233, controllerEventHandler);
            // For 241, 242 and 250, the action code is taken from the two bytes at offsets +33/+34
            // instead of the event-code byte.
            _eventHandlers.Add(241, kdOrSswinEventHandler);
            _eventHandlers.Add(242, kdAndCardAndReaderEventHandler);
            _eventHandlers.Add(250, kdOrSswinEventHandler);
            _eventHandlers.Add(254, cardAndReaderEventHandler);
        }

        /// <summary>
        /// Each INIT of the system object stops any running worker thread and starts a new one;
        /// the INIT message itself is also queued.
        /// </summary>
        internal void OnMessage(DRAREREX.Misc.Msg msg) {
            // INIT is queued like any other message, so the new worker thread handles it in
            // executeCommand. That handling sets _params and opens the channel.
            _reacts.Enqueue(msg);
            if (msg.SourceType == "CYROVEX_EW2" && msg.Action == "INIT") {
                // Join waits until the old loop has exited and closed its channel, so two loops
                // never share the port. The queue is a field, so messages still pending carry over
                // to the new thread.
                if (_thread != null && _thread.IsAlive) {
                    _stopThread = true;
                    _thread.Join();
                }
                // The flag must be cleared before Start; otherwise the new loop would see the old
                // stop request and exit at once.
                _stopThread = false;
                _thread = new System.Threading.Thread(threadFunc);
                _thread.Start();
            }
        }

        /// <summary>
        /// Only raises the flag and does not wait. The loop finishes its current iteration, then
        /// closes the channel in threadFunc.
        /// </summary>
        internal void Stop() {
            _stopThread = true;
        }

        /// <summary>
        /// Does nothing while linked. Otherwise it builds a new channel of the kind chosen by
        /// _con_mode and opens it. A ChannelException leaves the state LINK_LOST, and the worker
        /// loop calls this again on its next iteration, after ReadLoopDelay.
        /// </summary>
        private void startCommunication() {
            if (_state == LinkState.LINK_SET) {
                return;
            }

            try {
                int connMode = _params.GetParamAsInt32("_con_mode");
                BaseChannel.ChannelSettings chanelSettings = null;
                switch (connMode) {
                    case (int)ConnectionTypes.Serial:
                        // A new channel object is created on every connection attempt; the
                        // settings come from the current _params.
                        _comChannel = new SerialPortChannel();
                        chanelSettings = new SerialPortChannel.SerialChannelSettings() {
                            Port = _params.GetParam("_port")
                        };
                        break;
                    case (int)ConnectionTypes.Tcp:
                        _comChannel = new TcpChannel();
                        chanelSettings = new TcpChannel.TcpSettings {
                            Ip = _params.GetParam("_ip"),
                            Port = _params.GetParamAsInt32("_ip_port")
                        };
                        break;
                }
                _comChannel.Settings = chanelSettings;
                _comChannel.Open();

                // updateState sends its messages only when the state actually changes, so repeated
                // successes or failures produce no further events.
                updateState(LinkState.LINK_SET);
            } catch (ChannelException ex) {
                Program.Log.ErrorFormat("Exception was thrown. {0}", ex);
                updateState(LinkState.LINK_LOST);
            }
        }

        /// <summary>
        /// The channel is closed only when linked. A failure to close is logged, and the state
        /// still becomes LINK_LOST.
        /// </summary>
        private void stopCommunication() {
            if (_state == LinkState.LINK_SET) {
                try {
                    _comChannel.Close();
                } catch (ChannelException ex) {
                    Program.Log.ErrorFormat("Exception was thrown. {0}", ex);
                }
                updateState(LinkState.LINK_LOST);
            }
        }

        /// <summary>
        /// Returns early when the state is unchanged, so calls from the loop on every pass do not
        /// flood the message handler. On a change it sends an event whose action is the state name,
        /// then a set-state message for the system object.
        /// </summary>
        private void updateState(LinkState newState) {
            if (_state == newState) {
                return;
            }
            _state = newState;

            DRAREREX.Misc.Msg evt = new DRAREREX.Misc.Msg("CYROVEX_EW2", _params.SourceId, newState.ToString());

            _messageHandler.SendEvent(evt);
            DRAREREX.Misc.Msg updateStateOk = JaldeRen.CoreMessageHelper.GetSetStateMessage(_params.SourceType, _params.SourceId, new[]{_state.ToString()});
            _messageHandler.SendEvent(updateStateOk);

            // When the system link drops, every controller is marked LINK_LOST. Its power, tamper,
            // fire and locked flags are passed through unchanged.
            if (newState == LinkState.LINK_LOST) {
                _controllers.ForEach(contr => contr.UpdateState(LinkState.LINK_LOST, contr.PowerSupply, contr.Tamper, contr.Fire, contr.Locked, false));
            }
        }

        /// <summary>
        /// Цикл работы системы.
        /// Вначале отрабатывает одна команда на выполнение. 
        /// Потом если есть связь, считываются события и затем обновляются состояния контроллеров.
        /// Если связи нет, то пытаемся восстановить связь.
        /// Каждый цикл происходит задержка между итерациями.
        /// </summary>
        /// <param name="obj"></param>
        private void threadFunc(object obj) {
            while (!_stopThread) {
                // executeCommand drains every queued message before any polling happens. A burst
                // of commands therefore delays event reading until the whole burst is handled.
                executeCommand();
                if (_state == LinkState.LINK_SET) {
                    readEventsAndUpdateStates();
                    
                    // Connected is checked after polling. A lost connection found here makes the
                    // next iteration go through startCommunication instead of polling.
                    if (!_comChannel.Connected) {
                        updateState(LinkState.LINK_LOST);
                    } else {
                        updateIndexesInControllers();
                    }
                    
                    // Called on every linked iteration, including the one that just detected link
                    // loss. It only sends anything once the interval has passed.
                    UpdateDateTimeIfNeeded();
                } else {
                    startCommunication();
                }
                System.Threading.Thread.Sleep(ReadLoopDelay);
            }
            // Runs once the loop exits, whether because of Stop, DISABLE_OBJ or a re-INIT that
            // joins this thread.
            stopCommunication();
        }

        /// <summary>
        /// Only controllers currently in LINK_SET are visited. The non-forced call writes nothing
        /// unless indexes are flagged as stale and the interval has elapsed.
        /// </summary>
        private void updateIndexesInControllers() {
            _controllers.ForEach(controller => {
                if (controller.State == LinkState.LINK_SET) {
                    updateIndexesInController(controller, false);
                }
            });
        }

        private void readEventsAndUpdateStates() {
            foreach (Controller controller in _controllers) {
                // A lost controller is retried only once |LinkLostDt − now| reaches
                // ReconnectTimeout. With the default 30000 ms, a controller lost at 12:00:00 is
                // next polled from 12:00:30.
                if (controller.State == LinkState.LINK_LOST && Math.Abs((controller.LinkLostDt - DateTime.Now).TotalMilliseconds) < ReconnectTimeout) {
                    continue;
                }


                int attempt = 0;
                bool isOk = false;
                // A lost controller gets a single attempt, so an offline device costs one response
                // timeout per pass. A linked controller gets ReadPacketAttempts tries; by default
                // that is 3 × 2000 ms, or 6 s at worst.
                int maxAttempts = controller.State == LinkState.LINK_LOST ? 1 : ReadPacketAttempts;
                while (attempt < maxAttempts) {
                    isOk = readEvent(controller);
                    if (isOk) {
                        break;
                    }
                    ++attempt;
                    Program.Log.InfoFormat("Failed attempt number {0} to read event from controller {1}", attempt, controller);
                }
                // On the first successful poll after LINK_LOST or UNKNOWN, the clock is pushed. If
                // that fails, the controller is still reported as lost.
                if (isOk && controller.State != LinkState.LINK_SET) {
                    isOk = sendTimeToController(controller);
                }
                // The state is set on every pass for every controller that was not skipped. The
                // current alarm flags are passed through.
                controller.UpdateState(isOk ? LinkState.LINK_SET : LinkState.LINK_LOST, controller.PowerSupply, controller.Tamper, controller.Fire, controller.Locked, false);
            }
        }

        /// <summary>
        /// Handles at most one log record per call. Returns true both when the log is empty and
        /// when a record was fetched, acknowledged and parsed; it returns false on no reply or on
        /// any exception.
        /// </summary>
        private bool readEvent(Controller controller) {
            try {
                ReadLogPacket request = new ReadLogPacket(controller.Address);
                writePacket(controller, request);
                Packet response = readResponse(request);
                if (response == null) {
                    Program.Log.InfoFormat("Failed to read log packet. Controller: {0}", controller.Address);
                    Program.Log.DebugFormat("Failed request: {0}", request.ToString());
                    Program.Log.DebugFormat("Failed request bytes {0}", request.GetBytesAsString());
                    return false;
                }

                // The second command byte distinguishes an empty log from a record.
                if (response.Command[1] == (byte)Packet.Codes.NO_NEW_EVENTS) {
                    return true;
                }

                // The record is kept before response is reused for the acknowledgement reply.
                Packet anEvent = response;
                // The record is marked as read before parsing. If the mark fails, false is
                // returned without parsing, and the controller still holds the record, so a later
                // poll reads it again.
                MarkLogAsReadPacket markReadRequest = new MarkLogAsReadPacket(controller.Address);
                writePacket(controller, markReadRequest);
                response = readResponse(markReadRequest);
                if (response == null) {
                    Program.Log.InfoFormat("Failed to mark log as read. Controller: {0}", controller.Address);
                    return false;
                }

                // With startIdx −1, the parseEvent offsets +7..+10 read the timestamp from
                // Command[6..9], +11 reads the event code from Command[10] and +12 reads the
                // reader byte from Command[11].
                parseEvent(anEvent, controller, -1);
            } catch (Exception ex) {
                Program.Log.InfoFormat("Failed to read event from controller {0}. Exception: {1}", controller, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Выполняйм команду, полученную от интеллекта 
        /// </summary>
        private void executeCommand() {
            // Each message is handled on its own. An exception turns into CMD_FAIL for that
            // message and the loop moves on to the next. Messages whose SourceType matches no case
            // are dropped silently.
            DRAREREX.Misc.Msg react;
            while (_reacts.TryDequeue(out react)) {
                try {
                    switch (react.SourceType) {
                        case "CYROVEX_EW2":
                            handleCyrovexEw2React(react);
                            break;
                        case "CYROVEX_EW2_CONTROLLER":
                            handleControllerReact(react);
                            break;
                        case "CYROVEX_EW2_READER":
                            handleReaderReact(react);
                            break;
                        case "CYROVEX_EW2_OUTPUT":
                            handleOutputReact(react);
                            break;
                    }
                } catch (Exception ex) {
                    Program.Log.InfoFormat("Failed to execute command. Msg: {0} Exception: {1}", react, ex);
                    sendCmdFailEvent(react);
                }
            }
        }

        private void handleCyrovexEw2React(DRAREREX.Misc.Msg react) {
            switch (react.Action) {
                case "INIT":
                    // The parser configuration is read from the INIT message itself, before
                    // _params is replaced.
                    initializeSprParser(react);
                    _params = react;
                    startCommunication();
                    // The card parser is set while this command is still being handled, so it is
                    // in place before this iteration polls any events.
                    _cardParser = BaseParser.Create(react.GetParamAsInt32("_card_format"));
                    break;
                case "SET_PARAMS":
                    // The channel is closed before the new parameters are stored and reopened
                    // afterwards, so a changed port or address takes effect at once.
                    stopCommunication();
                    _params = react;
                    _cardParser = BaseParser.Create(react.GetParamAsInt32("_card_format"));
                    startCommunication();
                    break;
                case "DELETE":
                    stopCommunication();
                    break;
                case "DISABLE_OBJ":
                    // Drops every controller and asks the loop to stop; the channel is closed when
                    // threadFunc exits.
                    _controllers.Clear();
                    _stopThread = true;
                    break;
                default:
                    // Any other action goes to SprParser first, whatever the link state. Only then
                    // is the link state checked.
                    SprParser.Get().OnDynamic(react, _messageHandler.Value.MessageSender);
                    if (_state != LinkState.LINK_SET) {
                        sendCmdFailEvent(react);
                        break;
                    }
                    // Stays null for actions not listed below, so sendCommandResult sends neither
                    // CMD_DONE nor CMD_FAIL for them.
                    bool? result = null;
                    switch (react.Action) {
                        case "FIND_CONTROLLERS":
                            result = sync(react);
                            break;
                        case "SEND_TIME":
                            result = SyncTimeInAllControllers();
                            break;
                    }
                    sendCommandResult(react, result);
                    break;
            }
        }

        /// <summary>
        /// Starts from true, and any failed controller turns the result false, but every controller
        /// is still tried. An empty list yields true, and the result is never null.
        /// </summary>
        private bool? SyncTimeInAllControllers() {
            bool? result = true;
            foreach (var contoller in _controllers) {
                result = sendTimeToController(contoller) ? result : false;
            }
            return result;
        }

        /// <summary>
        /// A null result sends nothing, true sends CMD_DONE and false sends CMD_FAIL, each echoing
        /// the original action in param0.
        /// </summary>
        private void sendCommandResult(DRAREREX.Misc.Msg react, bool? result) {
            if (result.HasValue) {
                if (result.Value) {
                    sendCmdDoneEvent(react);
                } else {
                    sendCmdFailEvent(react);
                }
            }
        }

        private bool sync(DRAREREX.Misc.Msg msg) {
            sendCmdStartEvent(msg);
            List<int> addressesOnline = new List<int>();

            // start is read as a byte and the loop also stops at 255. For example, start 1 and end
            // 300 pings addresses 1–255. timeout is the total wait for each ping's reply.
            byte start = msg.GetParamAsByte("start");
            int end = msg.GetParamAsInt32("end");
            int timeout = msg.GetParamAsInt32("timeout");

            // сканируем addr от start до end включительно, находим контроллеры
            for (int addr = start; addr <= end && addr <= byte.MaxValue; ++addr) {
                PingPacket packet = new PingPacket((byte)addr);
                // No Controller object exists for a scanned address, so sequence 0 is used.
                // readResponse then matches a reply on that address with sequence 0.
                writePacket(0, packet);
                if (readResponse(packet, timeout) != null) {
                    addressesOnline.Add(addr);
                }
            }

            // убираем из асинхрона, если еще там находятся
            foreach (int address in addressesOnline) {
                // Only addresses not already in _controllers get async mode turned off and objects
                // created; known controllers are left untouched.
                if (_controllers.Find(c => c.Address == address) == null) {
                    // The async-off request uses the fixed sequence 1. If any new address fails to
                    // reply, the scan returns false, and the objects already created for earlier
                    // addresses remain.
                    AsyncModePacket aSyncPacket = new AsyncModePacket((byte)address, 0, 0, 0, 0, 0);
                    writePacket(1, aSyncPacket);
                    if (readResponse(aSyncPacket) == null) {
                        Program.Log.InfoFormat("Could not turn off async mode for the controller. Controller address: {0}", address);
                        return false;
                    }
                    // Object ids are nested: for system id "3" and address 17, the controller is
                    // "3.17" and its readers are "3.17.1" and "3.17.2".
                    string intellectId = string.Format("{0}.{1}", _params.SourceId, address);
                    Dictionary<string, object> contrParams = new Dictionary<string, object>();
                    // These defaults are the controller parameters that sendCfg later writes to
                    // the device one by one.
                    contrParams.Add("_address", address); //адрес
                    contrParams.Add("_delay_time", 5);
                    contrParams.Add("_0x304041", 207);
                    contrParams.Add("_0x304043_6_7", 0);
                    contrParams.Add("_0x304045_0_1", 0);
                    contrParams.Add("_0x30404C", 246);
                    contrParams.Add("_0x30404D", 55);
                    contrParams.Add("_0x30404E", 90);
                    contrParams.Add("_0x30404F", 150);
                    contrParams.Add("_0x30405B_0_3_5", 35);
                    DRAREREX.Misc.Msg msgAddController = JaldeRen.CoreMessageHelper.GetCreateObjectMessage("CYROVEX_EW2_CONTROLLER", intellectId, _params.SourceId, contrParams);
                    _messageHandler.SendEvent(msgAddController);
                    // создаем два устройства считывания
                    for (int j = 1; j <= 2; ++j) {
                        string childIntellectId = string.Format("{0}.{1}", intellectId, j);
                        Dictionary<string, object> readerParams = new Dictionary<string, object>();
                        readerParams.Add("_number", j);
                        readerParams.Add("_0x304033", j == 1 ? 1 : 2);
                        readerParams.Add("_0x304035", j == 1 ? 10 : 50);
                        readerParams.Add("_0x30400C", j == 1 ? 1 : 3);
                        readerParams.Add("_0x304016", j == 1 ? 2 : 4);
                        readerParams.Add("_0x304043_0_2_4", j == 1 ? 5 : 4);
                        readerParams.Add("_0x304044_4_6", 0);
                        readerParams.Add("_0x304045_2_6", 0);
                        readerParams.Add("_0x304050", 10);
                        readerParams.Add("_0x304051", 150);
                        readerParams.Add("_0x30405A", 1);
                        readerParams.Add("_0x3040BD", j == 1 ? 1 : 3);
                        readerParams.Add("_0x3040C7", j == 1 ? 2 : 4);
                        readerParams.Add("_0x304039", j == 1 ? 15 : 0);
                        readerParams.Add("_0x30403D", 5);
                        DRAREREX.Misc.Msg msgAddReader = JaldeRen.CoreMessageHelper.GetCreateObjectMessage("CYROVEX_EW2_READER", childIntellectId, intellectId, readerParams);
                        _messageHandler.SendEvent(msgAddReader);
                    }
                    // создаем выходы 
                    for (int j = 1; j <= 4; ++j) {
                        Dictionary<string, object> outputParams = new Dictionary<string, object>();
                        outputParams.Add("_number", j);
                        outputParams.Add("_t0", 1);
                        outputParams.Add("_t1", 1);
                        outputParams.Add("_t2", 1);
                        DRAREREX.Misc.Msg msgAddOutput = JaldeRen.CoreMessageHelper.GetCreateObjectMessage("CYROVEX_EW2_OUTPUT", intellectId, outputParams);
                        _messageHandler.SendEvent(msgAddOutput);
                    }

                }
            }
            // Returns true once the scan completes, even if no new controller was found.
            return true;
        }

        /// <summary>
        /// Parses the listed sections of the INIT message, then subscribes the four change
        /// handlers. This happens every time a system INIT is handled.
        /// </summary>
        private void initializeSprParser(DRAREREX.Misc.Msg msg) {
            SprParser.Get().ParseSPRConfig(msg, "time_zones", "access_levels", "accounts", "departments", "holidays");

            SprParser.Get().OnUserDynamic += onUserDynamic;
            SprParser.Get().OnTimeZoneDynamic += onTimeZoneDynamic;
            SprParser.Get().OnLevelDynamic += onLevelDynamic;
            SprParser.Get().OnHolidaysDynamic += onHolidaysDynamic;
        }

        /// <summary>
        /// Устанавливает в контроллере текущее время.
        /// </summary>
        /// <param name="controller"></param>
        private bool sendTimeToController(Controller controller) {
            // Sends the host's local time, DateTime.Now, with the controller's next sequence
            // number.
            SetTimePacket request = new SetTimePacket(controller.Address, DateTime.Now);
            writePacket(controller, request);
            Packet response = readResponse(request);
            // Logged whether or not a reply arrived; the return value is what reports success.
            Program.Log.DebugFormat("Time synchronized in controller {0} ({1})", controller.Name, controller.IntellectId);
            return response != null;
        }

        /// <summary>
        /// Set when the object is created, so the first silent sync happens
        /// TIME_UPDATE_INTERVAL_IN_HOURS after construction, not after the first connection.
        /// </summary>
        DateTime _lastUpdateTime = DateTime.Now;

        /// <summary>
        /// Устанавливаем в контроллерах текущее время если с последней отправки текущего времени прошло более ...
        /// </summary>
        public void UpdateDateTimeIfNeeded() {
            // For example, with the last sync at 08:00, the next one runs on the first loop pass
            // after 16:00.
            if ((DateTime.Now - _lastUpdateTime).TotalHours > CyrovexEw2System.TIME_UPDATE_INTERVAL_IN_HOURS) {
                var result = SyncTimeInAllControllers();
                if (result.HasValue && result.Value == true) {
                    Program.Log.Info("Time updated in silent mode.");
                } else {
                    Program.Log.Warn("Failed to update time in silent mode.");
                }
                // The timestamp advances even when the sync failed, so a failure waits a full
                // interval before the next try.
                _lastUpdateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Записываем пакет в канал.
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="packet"></param>
        /// <param name="genNewId"></param>
        private void writePacket(Controller controller, Packet packet, bool genNewId = true) {
            if (genNewId) {
                packet.Seq = controller.GetNewSeq();
            }
            var bytes = packet.GetBytes();
            _comChannel.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Used in sync, where only a bus address is known, to send with an explicit sequence
        /// number.
        /// </summary>
        private void writePacket(byte seq, Packet packet) {
            packet.Seq = seq;
            var bytes = packet.GetBytes();
            _comChannel.Write(bytes, 0, bytes.Length);
        }

        private void handleControllerReact(DRAREREX.Misc.Msg react) {
            switch (react.Action) {
                case "INIT":
                    // INIT always appends, with no duplicate check. A second INIT with the same id
                    // adds a second entry, and lookups by id return the first one.
                    Controller controllerForAdd = new Controller(react, _messageHandler);
                    _controllers.Add(controllerForAdd);
                    controllerForAdd.UpdateState(LinkState.UNKNOWN, controllerForAdd.PowerSupply, controllerForAdd.Tamper, controllerForAdd.Fire, controllerForAdd.Locked, true);
                    break;
                case "SET_PARAMS":
                    Controller controllerForSetParam = findControllerById(react.SourceId);
                    if (controllerForSetParam == null) {
                        Program.Log.WarnFormat("Controller wasn't found. Controller id: {0}", react.SourceId);
                        return;
                    }
                    // Replaces the stored parameters and resets the state to UNKNOWN with the last
                    // flag true, the same as INIT.
                    controllerForSetParam.Parameters = react;
                    controllerForSetParam.UpdateState(LinkState.UNKNOWN, controllerForSetParam.PowerSupply, controllerForSetParam.Tamper, controllerForSetParam.Fire, controllerForSetParam.Locked, true);
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    // DELETE and DISABLE_OBJ remove every entry with this id.
                    _controllers.RemoveAll(c => c.IntellectId == react.SourceId);
                    break;
                default:
                    // Every device command below requires the system link. Otherwise CMD_FAIL is
                    // sent at once.
                    if (_state != LinkState.LINK_SET) {
                        sendCmdFailEvent(react);
                        return;
                    }
                    bool? result = null;
                    switch (react.Action) {
                        case "SEND_CFG":
                            result = sendCfg(react);
                            break;
                        case "SEND_ACCOUNTS":
                            result = sendTimeezonesAndAccounts(react);
                            break;
                        case "REMOVE_ALL_EVENTS":
                            result = removeAllEventsFromController(react);
                            break;
                        case "CLEAR_ALARMS":
                            result = clearAlarms(react);
                            break;
                        case "RESTART":
                            result = restartController(react);
                            break;
                        case "UPDATE_APPLICATION":
                            result = updateApplication(react);
                            break;
                        case "UPDATE_INDEX":
                            // A forced index update leaves result null, so no CMD_DONE or CMD_FAIL
                            // follows. An unknown id throws, and executeCommand turns that into
                            // CMD_FAIL.
                            Controller contrToUpdate = findControllerById(react.SourceId);
                            updateIndexesInController(contrToUpdate, true);
                            break;
                        case "SEND_TIME":
                            // An unknown id throws inside sendTimeToController, which likewise
                            // ends as CMD_FAIL.
                            Controller contr = findControllerById(react.SourceId);
                            result = sendTimeToController(contr);
                            break;
                    }
                    sendCommandResult(react, result);
                    break;
            }
        }

        /// <summary>
        /// Flashes a new application in three steps: erase flash, write the image from 0x400000 in
        /// chunks, then write the restart byte. It stops at the first failed step.
        /// </summary>
        private bool updateApplication(DRAREREX.Misc.Msg msg) {
            sendCmdStartEvent(msg);
            byte[] fileBytes = Convert.FromBase64String(msg.GetParam("data"));
            // Accepts 1 to 262144 bytes after Base64 decoding. A malformed Base64 string throws,
            // and executeCommand reports that as CMD_FAIL.
            if (fileBytes.Length == 0 || fileBytes.Length > CyrovexEw2System.FIRMWARE_MAX_LENGTH) {
                Program.Log.InfoFormat("Failed to update application. Bad application length: {0}", fileBytes.Length);
                return false;
            }
            // The lookup result is not checked. For an unknown id, the first write throws, and
            // that too ends as CMD_FAIL.
            Controller controller = findControllerById(msg.SourceId);
            // clear FLASH
            if (!writeBytesInMemory(controller, 0x210200, new byte[] { 0x21, 0x43, 0xF3, 0xA5 }, CLEAR_FLASH_TIMEOUT_MS)) {
                Program.Log.InfoFormat("Failed to clear FLASH. Controller: {0}", controller);
                return false;
            }
            // write firmware
            if (!writeBlob(controller, 0x400000, fileBytes)) {
                return false;
            }
            // restart
            if (!writeByteInMemory(controller, 0x210300, 0x80)) {
                Program.Log.InfoFormat("Failed to restart application. Controller: {0}", controller);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits data into memory writes whose counted size stays near reqLength. Bytes 0xE1–0xE4
        /// count as two, and a chunk is flushed once the count reaches 135 or the last byte is
        /// added. For example, 115 plain bytes plus 10 counted-double bytes make 125 raw bytes that
        /// count as 135, giving a 125-byte chunk. The address advances by the raw byte count. Empty
        /// data writes nothing and returns true.
        /// </summary>
        private bool writeBlob(Controller controller, int address, byte[] data) {
            int reqLength = 136;
            int reqCur = 0;
            List<byte> reqBytes = new List<byte>(reqLength);
            for (int i = 0; i < data.Length; i++) {
                reqBytes.Add(data[i]);
                var cb = data[i];
                if (cb == 0xE1 || cb == 0xE2 || cb == 0xE3 || cb == 0xE4) {
                    reqCur += 2;
                } else {
                    reqCur++;
                }
                if (reqCur >= reqLength - 1 || i == data.Length - 1) {
                    if (!writeBytesInMemory(controller, address, reqBytes.ToArray())) {
                        Program.Log.InfoFormat("Failed to write chunk of data. Controller: {0} Memory address: {1:X}", controller, address);
                        return false;
                    }
                    address += reqBytes.Count;
                    reqCur = 0;
                    reqBytes.Clear();
                }
            }
            return true;
        }

        /// <summary>
        /// After a successful restart, all four controller flags and each reader's Burglary, Hold,
        /// Tamper and Unlocked flags are cleared locally. The link state is kept.
        /// </summary>
        private bool restartController(DRAREREX.Misc.Msg msg) {
            Controller controller = findControllerById(msg.SourceId);
            if (controller == null) {
                return false;
            }
            bool isOk = restartController(controller);
            if (isOk) {
                controller.UpdateState(controller.State, false, false, false, false, false);
                controller.Children.ForEach((BaseChild child) => {
                    if (child.IntellectType == "CYROVEX_EW2_READER") {
                        var reader = (Reader)child;
                        reader.Burglary = false;
                        reader.Hold = false;
                        reader.Tamper = false;
                        reader.Unlocked = false;
                    }
                });
            }
            return isOk;
        }

        /// <summary>
        /// A single byte written to this address restarts the device. sendCfg ends with this call.
        /// </summary>
        private bool restartController(Controller controller) {
            return writeByteInMemory(controller, 0x304000, 0x01);
        }

        /// <summary>
        /// Only clears the local controller flags; nothing is sent to the device. UpdateState is
        /// called only when at least one flag is set.
        /// </summary>
        private bool clearAlarms(DRAREREX.Misc.Msg msg) {
            Controller controller = findControllerById(msg.SourceId);

            if (controller == null) {
                return false;
            }

            if (controller.PowerSupply || controller.Tamper || controller.Fire || controller.Locked) {
                controller.UpdateState(controller.State, false, false, false, false, false);
            }

            return true;
        }

        /// <summary>
        /// Both the total and the per-frame timeout are raised to 15 s for this request.
        /// </summary>
        private bool removeAllEventsFromController(DRAREREX.Misc.Msg msg) {
            Controller controller = findControllerById(msg.SourceId);

            if (controller == null) {
                return false;
            }

            RemoveAllEventsPacket request = new RemoveAllEventsPacket(controller.Address);
            writePacket(controller, request);

            return readResponse(request, 15 * 1000, 15 * 1000) != null;
        }

        /// <summary>
        /// The sequence is fixed once before the loop, so every attempt sends an identical frame. A
        /// late reply to an earlier attempt still matches in readResponse. A missing reply or a
        /// ChannelException moves on to the next attempt; any other exception propagates. The worst
        /// case is ReadPacketAttempts × readTimeout.
        /// </summary>
        private bool writeBytesInMemory(Controller controller, int memoryAddress, byte[] arr, int readTimeout, int readPacketTimeout) {
            WriteInMemoryPacket request = new WriteInMemoryPacket(controller.Address, memoryAddress, arr);
            request.Seq = controller.GetNewSeq();

            for (int i = 0; i < ReadPacketAttempts; ++i) {
                try {
                    writePacket(controller, request, false);
                    if (readResponse(request, readTimeout, readPacketTimeout) == null) {
                        CyrovexEw2.Program.Log.InfoFormat("Attempt {0} failed. Controller: {1} Address: {2}", i, controller, memoryAddress);
                        continue;
                    }
                } catch (ChannelException) {
                    CyrovexEw2.Program.Log.InfoFormat("Attempt {0} failed.", i);
                    continue;
                }
                return true;
            }
            return false;
        }

        private bool writeByteInMemory(Controller controller, int memoryAddress, byte val) {
            return writeBytesInMemory(controller, memoryAddress, new byte[] { val });
        }

        private bool writeBytesInMemory(Controller controller, int memoryAddress, byte[] arr, int readTimeout) {
            return writeBytesInMemory(controller, memoryAddress, arr, readTimeout, this.ReadPacketTimeout);
        }

        private bool writeBytesInMemory(Controller controller, int memoryAddress, byte[] arr) {
            return writeBytesInMemory(controller, memoryAddress, arr, this.ReadResponseTimeout, this.ReadPacketTimeout);
        }

        /// <summary>
        /// For readers 1 and 2, splits the parameter into paramLength bytes, least significant
        /// first, with reader 2's bytes placed right after reader 1's. For example, value 300 with
        /// length 2 gives 2C 01 at addr for reader 1 and the next pair at addr+2. A missing reader
        /// fails the whole call.
        /// </summary>
        private bool writeReadersParams(Controller controller, int memoryAddress, string paramName, int paramLength) {
            for (int i = 1; i <= 2; ++i) {
                Reader reader = this.findChildByNumber<Reader>(controller, i);
                if (reader == null) {
                    return false;
                }
                int paramValue = reader.Parameters.GetParamAsInt32(paramName);
                byte[] arr = new byte[paramLength];
                for (int j = 0; j < paramLength; ++j) {
                    arr[j] = (byte)((paramValue >> 8 * j) & 0xFF);
                }
                if (!writeBytesInMemory(controller, memoryAddress + (i - 1) * paramLength, arr)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes controller and reader settings one memory write at a time, then restarts the
        /// controller. The first failure returns false, and settings already written stay on the
        /// device.
        /// </summary>
        private bool sendCfg(DRAREREX.Misc.Msg msg) {
            sendCmdStartEvent(msg);
            Controller controller = findControllerById(msg.SourceId);

            // The controller lookup is not checked. An unknown id throws, and executeCommand turns
            // that into CMD_FAIL.
            AsyncModePacket aSyncPacket = new AsyncModePacket(controller.Address, 0, 0, 0, 0, 0);
            writePacket(controller, aSyncPacket);
            if (readResponse(aSyncPacket) == null) {
                Program.Log.InfoFormat("Could not turn off async mode for the controller. Controller:", controller);
                return false;
            }

            // записываем параметры контроллера и читателей
            Reader reader1 = this.findChildByNumber<Reader>(controller, 1);
            Reader reader2 = this.findChildByNumber<Reader>(controller, 2);
            if (reader1 == null || reader2 == null) {
                Program.Log.Warn("Failed to send cfg. Reader wasn't found.");
                sendErrorMessage("Failed to send configuration. Reader wasn't found. Both readers has to be added to hardware tree.");
                return false;
            }

            if (!writeByteInMemory(controller, 0x200200, controller.Parameters.GetParamAsByte("_delay_time"))) {
                return false;
            }
            // формат карты (количество бит)
            if (!writeByteInMemory(controller, 0x304030, _cardParser.GetBitsCount())) {
                return false;
            }

            if (!writeByteInMemory(controller, 0x304041, controller.Parameters.GetParamAsByte("_0x304041"))) {
                return false;
            }

            // Combines three values: the controller's value shifted left 6, reader 1's value as
            // is, and reader 2's value shifted left 1. With the sync defaults 0, 5 and 4, this
            // gives 0 | 5 | 8 = 13.
            int val304043 = controller.Parameters.GetParamAsByte("_0x304043_6_7") << 6;
            val304043 |= reader1.Parameters.GetParamAsByte("_0x304043_0_2_4");
            val304043 |= reader2.Parameters.GetParamAsByte("_0x304043_0_2_4") << 1;
            if (!writeByteInMemory(controller, 0x304043, (byte)val304043)) {
                return false;
            }

            // Combines the controller value, reader 1's value shifted left 1 and reader 2's value
            // unshifted. With all defaults at 0, the byte is 0.
            int val304045 = controller.Parameters.GetParamAsByte("_0x304045_0_1");
            val304045 |= reader1.Parameters.GetParamAsByte("_0x304045_2_6") << 1;
            val304045 |= reader2.Parameters.GetParamAsByte("_0x304045_2_6");
            if (!writeByteInMemory(controller, 0x304045, (byte)val304045)) {
                return false;
            }

            if (!writeByteInMemory(controller, 0x304047, _cardParser.Get304047Byte())) {
                return false;
            }

            if (!writeByteInMemory(controller, 0x30404C, controller.Parameters.GetParamAsByte("_0x30404C"))) {
                return false;
            }

            if (!writeByteInMemory(controller, 0x30404D, controller.Parameters.GetParamAsByte("_0x30404D"))) {
                return false;
            }

            if (!writeByteInMemory(controller, 0x30404E, controller.Parameters.GetParamAsByte("_0x30404E"))) {
                return false;
            }

            if (!writeByteInMemory(controller, 0x30404F, controller.Parameters.GetParamAsByte("_0x30404F"))) {
                return false;
            }

            if (!writeByteInMemory(controller, 0x30405B, controller.Parameters.GetParamAsByte("_0x30405B_0_3_5"))) {
                return false;
            }

            // Registers written through writeReadersParams get one slot per reader, reader 1
            // first, each slot paramLength bytes wide.
            if (!writeReadersParams(controller, 0x304033, "_0x304033", 1)) {
                return false;
            }

            if (!writeReadersParams(controller, 0x304035, "_0x304035", 2)) {
                return false;
            }

            if (!writeReadersParams(controller, 0x30400C, "_0x30400C", 1)) {
                return false;
            }

            if (!writeReadersParams(controller, 0x304016, "_0x304016", 1)) {
                return false;
            }

            // Reader 1's value shifted left 1 plus reader 2's value; both default to 0.
            int val304044 = reader1.Parameters.GetParamAsByte("_0x304044_4_6") << 1;
            val304044 += reader2.Parameters.GetParamAsByte("_0x304044_4_6");
            if (!writeByteInMemory(controller, 0x304044, (byte)val304044)) {
                return false;
            }
            // Reader 1's _0x304050/_0x304051 go to 0x304050/0x304051, and reader 2's same
            // parameters go to 0x304052/0x304053.
            if (!writeByteInMemory(controller, 0x304050, reader1.Parameters.GetParamAsByte("_0x304050"))) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x304051, reader1.Parameters.GetParamAsByte("_0x304051"))) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x304052, reader2.Parameters.GetParamAsByte("_0x304050"))) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x304053, reader2.Parameters.GetParamAsByte("_0x304051"))) {
                return false;
            }

            // Reader 1's value goes to bit 7 and reader 2's to bit 6. With both defaults at 1, the
            // byte is 0xC0.
            int val30405A = reader1.Parameters.GetParamAsByte("_0x30405A") << 7;
            val30405A += reader2.Parameters.GetParamAsByte("_0x30405A") << 6;
            if (!writeByteInMemory(controller, 0x30405A, (byte)val30405A)) {
                return false;
            }

            if (!writeReadersParams(controller, 0x3040BD, "_0x3040BD", 1)) {
                return false;
            }

            if (!writeReadersParams(controller, 0x3040C7, "_0x3040C7", 1)) {
                return false;
            }
            if (!writeReadersParams(controller, 0x304039, "_0x304039", 2)) {
                return false;
            }
            if (!writeReadersParams(controller, 0x30403D, "_0x30403D", 2)) {
                return false;
            }
            // Each of the four inputs gets four consecutive bytes starting at 0x304020 + 4 × (n −
            // 1). Its _invert_input_n flag chooses between the two byte sets.
            byte[] invertArray = controller.Parameters.GetParamAsBool("_invert_input_1")
                ? new byte[] { 0x80, 0xFF, 0x00, 0x7F } 
                : new byte[] { 0x00, 0x7F, 0x80, 0xFF };
            if (!writeByteInMemory(controller, 0x304020, invertArray[0])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x304021, invertArray[1])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x304022, invertArray[2])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x304023, invertArray[3])) {
                return false;
            }
            invertArray = controller.Parameters.GetParamAsBool("_invert_input_2")
                ? new byte[] { 0x80, 0xFF, 0x00, 0x7F }
                : new byte[] { 0x00, 0x7F, 0x80, 0xFF };
            if (!writeByteInMemory(controller, 0x304024, invertArray[0])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x304025, invertArray[1])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x304026, invertArray[2])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x304027, invertArray[3])) {
                return false;
            }
            invertArray = controller.Parameters.GetParamAsBool("_invert_input_3")
                ? new byte[] { 0x80, 0xFF, 0x00, 0x7F }
                : new byte[] { 0x00, 0x7F, 0x80, 0xFF };
            if (!writeByteInMemory(controller, 0x304028, invertArray[0])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x304029, invertArray[1])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x30402A, invertArray[2])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x30402B, invertArray[3])) {
                return false;
            }
            invertArray = controller.Parameters.GetParamAsBool("_invert_input_4")
                ? new byte[] { 0x80, 0xFF, 0x00, 0x7F }
                : new byte[] { 0x00, 0x7F, 0x80, 0xFF };
            if (!writeByteInMemory(controller, 0x30402C, invertArray[0])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x30402D, invertArray[1])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x30402E, invertArray[2])) {
                return false;
            }
            if (!writeByteInMemory(controller, 0x30402F, invertArray[3])) {
                return false;
            }

            // The result of sendCfg is the result of this final restart.
            return restartController(controller);
        }

        /// <summary>
        /// Lifecycle actions are handled whatever the link state; device commands need LINK_SET. If
        /// no reader has this id, result stays null and no completion event is sent.
        /// </summary>
        private void handleReaderReact(DRAREREX.Misc.Msg react) {
            if (handleStandartBaseChildReacts<Reader>(react)) {
                return;
            }

            if (_state != LinkState.LINK_SET) {
                sendCmdFailEvent(react);
                return;
            }

            bool? result = null;
            Controller controller;
            Reader reader;
            if (this.findChildById<Reader>(react.SourceId, out controller, out reader)) {

                switch (react.Action) {
                    case "OPEN_ONCE":
                        result = changeDoorMode(controller, reader, 0xA0);
                        break;
                    case "OPEN":
                        result = changeDoorMode(controller, reader, 0xB0);
                        break;
                    case "CLOSE":
                        result = changeDoorMode(controller, reader, 0xC0);
                        break;
                    case "CLEAR_ALARM":
                        result = clearAlarm(reader);
                        break;
                }
            }
            sendCommandResult(react, result);
        }

        /// <summary>
        /// Handles INIT, SET_PARAMS and DELETE for any child type. Returns true when the action was
        /// consumed, even if the parent or child was not found. Returns false so the caller treats
        /// the message as a device command.
        /// </summary>
        private bool handleStandartBaseChildReacts<T>(DRAREREX.Misc.Msg react) where T : BaseChild, new() {

            switch (react.Action) {
                case "INIT":
                    Controller controllerForInit = findControllerById(react.GetParam("parent_id"));
                    if (controllerForInit == null) {
                        Program.Log.ErrorFormat("Parent controller isn't found. Id: {0}", react.GetParam("parent_id"));
                        return true;
                    }
                    // A child is created through its parameterless constructor. It gets the sender
                    // and the parameters before it is added to the parent, and duplicates are not
                    // checked.
                    T childForInit = new T();
                    childForInit.MessageSender = _messageHandler.Value.MessageSender;
                    childForInit.Parameters = react;
                    controllerForInit.Children.Add(childForInit);
                    childForInit.UpdateState(LinkState.UNKNOWN, true);
                    break;
                case "SET_PARAMS":
                    Controller controllerForSet;
                    T childForSet;
                    if (!findChildById(react.SourceId, out controllerForSet, out childForSet)) {
                        Program.Log.WarnFormat("Child wasn't found. Child type: {0} id: {1}", react.SourceType, react.SourceId);
                        return true;
                    }
                    childForSet.Parameters = react;
                    childForSet.UpdateState(LinkState.UNKNOWN, true);
                    break;
                case "DELETE":
                    Controller controllerForDelete = findControllerById(react.GetParam("parent_id"));
                    if (controllerForDelete == null) {
                        Program.Log.ErrorFormat("Parent controller isn't found. Id: {0}", react.GetParam("parent_id"));
                        return true;
                    }
                    // Removes only children of type T with this id, and only from the parent named
                    // in parent_id.
                    controllerForDelete.Children.RemoveAll(r => r.IntellectId == react.SourceId && r is T);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Same structure as handleReaderReact, for outputs: ON and OFF set a permanent bit, while
        /// ON_ONCE and ON_PERIOD program a timed block.
        /// </summary>
        private void handleOutputReact(DRAREREX.Misc.Msg react) {
            if (handleStandartBaseChildReacts<Output>(react)) {
                return;
            }

            if (_state != LinkState.LINK_SET) {
                sendCmdFailEvent(react);
                return;
            }

            bool? result = null;
            Controller controller;
            Output output;
            if (this.findChildById<Output>(react.SourceId, out controller, out output)) {

                switch (react.Action) {
                    case "ON":
                        result = changeOutputStatePermanently(controller, output, true);
                        break;
                    case "OFF":
                        result = changeOutputStatePermanently(controller, output, false);
                        break;
                    case "ON_ONCE":
                        result = this.changeOutputState(controller, output, true);
                        break;
                    case "ON_PERIOD":
                        result = changeOutputState(controller, output, false);
                        break;
                }
            }
            sendCommandResult(react, result);
        }

        /// <summary>
        /// Builds a 13-byte block: 0x00, then three groups of 0x09 followed by the two bytes of a
        /// timing, then the once flag, 0x00 and 0x80 + number − 1. Each timing parameter is reduced
        /// by one first. Each output owns a 32-byte slot: for output 3, the block goes to 0x203841,
        /// and then 0x82 goes to 0x203840.
        /// </summary>
        private bool changeOutputState(Controller controller, Output output, bool once) {

            int t0 = output.Parameters.GetParamAsInt32("_t0") - 1;
            int t1 = output.Parameters.GetParamAsInt32("_t1") - 1;
            int t2 = output.Parameters.GetParamAsInt32("_t2") - 1;

            List<byte> bytes = new List<byte>();
            bytes.Add(0x00);
            bytes.Add(0x09);
            bytes.AddRange(ByteUtils.GetLowHighBytes(t0));
            bytes.Add(0x09);
            bytes.AddRange(ByteUtils.GetLowHighBytes(t1));
            bytes.Add(0x09);
            bytes.AddRange(ByteUtils.GetLowHighBytes(t2));
            bytes.Add((byte)(once ? 0x01 : 0x00));
            bytes.Add(0x00);
            bytes.Add((byte)(0x80 + output.Number - 0x01));

            if (!writeBytesInMemory(controller, 0x203801 + (output.Number - 1) * 32, bytes.ToArray())) {
                return false;
            }
            // The slot's first byte is written only after the block, so the block is fully written
            // by the time that byte is set.
            return writeByteInMemory(controller, 0x203800 + (output.Number - 1) * 32, 0x82);
        }

        /// <summary>
        /// Zeroes the first byte of the output's timed slot, then does a read-modify-write of one
        /// byte at 0x203100, where bit number − 1 belongs to the output. For example, turning on
        /// output 3 when the byte reads 0x01 writes 0x05.
        /// </summary>
        private bool changeOutputStatePermanently(Controller controller, Output output, bool on) {
            if (!writeByteInMemory(controller, 0x203800 + (output.Number - 1) * 32, 0x00)) {
                return false;
            }
            int address = 0x203100;
            ReadFromMemoryPacket request = new ReadFromMemoryPacket(controller.Address, address, 1);
            writePacket(controller, request);
            Packet response = readResponse(request);
            if (response == null) {
                return false;
            }
            int value = BitUtils.SetBit(response.Command[0], output.Number - 0x01, on);
            return writeByteInMemory(controller, address, (byte)value);
        }

        /// <summary>
        /// Перевод двери в различные режимы 
        /// 0xA0 - однократно открыта
        /// 0xB0 - открыта
        /// 0xC0 - закрыта
        /// </summary>
        private bool changeDoorMode(Controller controller, Reader reader, byte mode) {
            // Reader 1 and reader 2 have addresses five bytes apart. Any other reader number fails
            // without contacting the device.
            int address;
            switch (reader.Number) {
                case 1:
                    address = 0x3040DA;
                    break;
                case 2:
                    address = 0x3040DF;
                    break;
                default:
                    return false;
            }
            // Four zero bytes followed by the mode byte.
            return writeBytesInMemory(controller, address, new byte[] { 0x00, 0x00, 0x00, 0x00, mode });
        }

        /// <summary>
        /// Only the local Burglary and Hold flags are cleared. Tamper and Unlocked are left as they
        /// are, nothing is sent to the device, and the result is always true.
        /// </summary>
        private bool clearAlarm(Reader reader) {
            if (reader.Burglary) {
                reader.Burglary = false;
            }
            if (reader.Hold) {
                reader.Hold = false;
            }
            return true;
        }

        /// <summary>
        /// Читаем из порта пакеты, пока не найдем единственный подходящий к переданному.
        /// Вынуждены отбрасывать пакеты со схожими параметрами - читать некорректные значения карты.
        /// На контроллере должен быть ЗАПРЕЩЕН АСИНХРОН, так как мы не знаем, на какой запрос придет асинх.
        /// Не стоит удалять обработку неожиданных пакетов, так как это вероятно случится во время отладки.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="readResponseTimeout"></param>
        /// <param name="readPacketTimeout"></param>
        /// <returns></returns>
        private Packet readResponse(Packet request, int readResponseTimeout, int readPacketTimeout) {
            // Waits until the total timeout passes. Each pass collects whatever complete frames
            // are buffered. If several frames match, the last one wins. Frames that don't match
            // are logged and discarded, so an unrelated reply or event arriving during the wait is
            // lost.
            DateTime beginTime = DateTime.Now;
            while (true) {
                if ((DateTime.Now - beginTime).TotalMilliseconds > readResponseTimeout) {
                    Program.Log.InfoFormat("Failed to read response. Controller: {0}", request.Address);
                    return null;
                }
                List<Packet> responses = readPackets(readPacketTimeout);
                if (responses.Count > 0) {
                    Packet result = null;
                    responses.ForEach(packet => {
                        if (packet.Address == request.Address && packet.Seq == request.Seq) {
                            result = packet;
                        } else {
                            Program.Log.InfoFormat("Unexpected package was received. System: {0} Packet: {1}", _params.SourceId, packet);
                        }
                        if (findControllerByAddress(packet.Address) == null) {
                            Program.Log.InfoFormat("Packet from unknown controller was received Address: {0}", packet.Address);
                        }
                    });
                    if (result != null) {
                        return result;
                    }
                }
                // A 1 ms pause between passes.
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Читаем из порта пакеты, пока не найдем единственный подходящий к переданному.
        /// Вынуждены отбрасывать пакеты со схожими параметрами - читать некорректные значения карты.
        /// На контроллере должен быть ЗАПРЕЩЕН АСИНХРОН, так как мы не знаем, на какой запрос придет асинх.
        /// Не стоит удалять обработку неожиданных пакетов, так как это вероятно случится во время отладки.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="readResponseTimeout"></param>
        /// <returns></returns>
        private Packet readResponse(Packet request, int readResponseTimeout) {
            return readResponse(request, readResponseTimeout, ReadPacketTimeout);
        }

        /// <summary>
        /// Попытка считать с порта подходящий ответ. 
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private Packet readResponse(Packet request) {
            return readResponse(request, ReadResponseTimeout, ReadPacketTimeout);
        }

        /// <summary>
        /// Считывает из порта пришедшие пакеты
        /// </summary>
        /// <param name="readPacketTimeout"></param>
        /// <returns></returns>
        private List<Packet> readPackets(int readPacketTimeout) {
            // Reads only while the channel reports buffered data. Bytes outside a START…END frame
            // are skipped. Once START is seen, further bytes are polled at 1 ms steps until END
            // arrives or readPacketTimeout runs out. A timed-out frame is discarded, and the scan
            // continues with the bytes that follow.
            List<Packet> result = new List<Packet>();
            // считываем из порта все байты
            while (_comChannel.SomethingToRead) {
                int ascii = _comChannel.ReadByte();
                if (ascii == Packet.START) {
                    List<byte> packetBytes = new List<byte>();
                    packetBytes.Add((byte)ascii);

                    bool isComplete = false;
                    DateTime beginTime = DateTime.Now;
                    while (true) {
                        if ((DateTime.Now - beginTime).TotalMilliseconds > readPacketTimeout) {
                            CyrovexEw2.Program.Log.InfoFormat("Packet reading is started. But failed to continue because of timeout. Count of read bytes: {0}", packetBytes.Count);
                            break;
                        }
                        if (!_comChannel.SomethingToRead) {
                            System.Threading.Thread.Sleep(1);
                            continue;
                        }
                        ascii = _comChannel.ReadByte();
                        packetBytes.Add((byte)ascii);
                        if (ascii == Packet.END) {
                            isComplete = true;
                            break;
                        }
                    }
                    if (!isComplete) {
                        continue;
                    }
                    Packet packet;
                    // A complete frame that Packet.TryParse rejects is logged and dropped; only
                    // parsed packets are returned.
                    if (Packet.TryParse(packetBytes.ToArray(), out packet)) {
                        result.Add(packet);
                    } else {
                        CyrovexEw2.Program.Log.Info("Invalid packet was received");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first controller with this bus address, or null.
        /// </summary>
        private Controller findControllerByAddress(byte address) {
            return _controllers.Find(c => c.Address == address); 
        }

        private Controller findControllerById(string controllerIntellectId) {
            return _controllers.Find(c => c.IntellectId == controllerIntellectId);
        }

        /// <summary>
        /// Searches the controllers in list order and returns the first child with this id that is
        /// also of type T, together with its parent.
        /// </summary>
        private bool findChildById<T>(string childIntellectId, out Controller controller, out T child) where T : BaseChild {
            controller = null;
            child = null;

            foreach (Controller contr in _controllers) {
                var tmp = contr.Children.Find(b => b.IntellectId == childIntellectId && b is T);
                child = tmp as T;
                if (child != null) {
                    controller = contr;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first child with this number that is of type T, or null; a null result stays
        /// null through the cast.
        /// </summary>
        private T findChildByNumber<T>(Controller controller, int number) where T : BaseChild {
            return (T)controller.Children.Find(c => c.Number == number && c is T);
        }

        /// <summary>
        /// Every event sent through this overload is logged at Info level first.
        /// </summary>
        private void sendEvent(DRAREREX.Misc.Msg msg) {
            Program.Log.Info(msg.ToString());
            _messageHandler.SendEvent(msg);
        }

        /// <summary>
        /// The reply keeps the command's source type and id, gets the new action, and carries the
        /// original action plus any extra info in param0.
        /// </summary>
        private void sendEvent(DRAREREX.Misc.Msg msg, string newAction) {
            DRAREREX.Misc.Msg sendMessage = new DRAREREX.Misc.Msg(msg.SourceType, msg.SourceId, newAction);
            string caption = msg.Action + MsgUtils1.AddInfoFromReact(msg);
            sendMessage.SetParam("param0", caption);
            sendEvent(sendMessage);
        }

        private void sendCmdFailEvent(DRAREREX.Misc.Msg command) {
            sendEvent(command, "CMD_FAIL");
        }

        private void sendCmdDoneEvent(DRAREREX.Misc.Msg command) {
            sendEvent(command, "CMD_DONE");
        }

        private void sendCmdStartEvent(DRAREREX.Misc.Msg command) {
            sendEvent(command, "CMD_START");
        }

        /// <summary>
        /// Sends INFO or ERROR on the system object, formatting param0 with string.Format.
        /// </summary>
        private void sendMessage(string action, string fmtString, params object[] parameters) {
            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(_params.SourceType, _params.SourceId, action);
            msg.SetParam("param0", string.Format(fmtString, parameters));
            sendEvent(msg);
        }

        private void sendInfoMessage(string fmtString, params object[] parameters) {
            sendMessage("INFO", fmtString, parameters);
        }

        private void sendErrorMessage(string fmtString, params object[] parameters) {
            sendMessage("ERROR", fmtString, parameters);
        }

        /// <summary>
        /// The same as the system-level helpers, but the message is addressed to the given
        /// controller object.
        /// </summary>
        private void sendMessage(string action, Controller controller, string fmtString, params object[] parameters) {
            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(controller.IntellectType, controller.IntellectId, action);
            msg.SetParam("param0", string.Format(fmtString, parameters));
            sendEvent(msg);
        }

        private void sendInfoMessage(Controller controller, string fmtString, params object[] parameters) {
            sendMessage("INFO", controller, fmtString, parameters);
        }

        private void sendErrorMessage(Controller controller, string fmtString, params object[] parameters) {
            sendMessage("ERROR", controller, fmtString, parameters);
        }

        /// <summary>
        /// Holidays, levels and time zones only produce an info message here; nothing is written to
        /// the controllers.
        /// </summary>
        private void onHolidaysDynamic(object sender, DynamicArgs<List<DateTime>> e) { 
            sendInfoMessage(CyrovexEw2.CyrovexEw2Run.Properties.Resources.HolidaySupport);
        }

        private void onLevelDynamic(object sender, DynamicArgs<Level> e) {
            sendInfoMessage(CyrovexEw2.CyrovexEw2Run.Properties.Resources.AccessLevelUpdate);
        }

        private void onTimeZoneDynamic(object sender, DynamicArgs<Timezone> e) {
            sendInfoMessage(CyrovexEw2.CyrovexEw2Run.Properties.Resources.TimeZoneUpdated);
        }

        /// <summary>
        /// For each controller: a null ObjNew means delete, both old and new mean update (delete
        /// then create), and otherwise create. Afterwards the card mirror is pushed and a
        /// non-forced index update is tried. NeedToOverwriteAllUsersException switches to a full
        /// rewrite through sendAccounts for that controller.
        /// </summary>
        private void onUserDynamic(object sender, DynamicArgs<User> e) {
            DateTime beginTime = DateTime.Now;
            foreach (Controller contr in _controllers) {
                try {
                    if (e.ObjNew == null) {// удаление
                        if (deletePerson(contr, e.ObjOld)) {
                            sendInfoMessage(contr, CyrovexEw2.CyrovexEw2Run.Properties.Resources.PersonRemove, e.ObjOld.Name);
                        } else {
                            sendErrorMessage(contr, CyrovexEw2.CyrovexEw2Run.Properties.Resources.FailRemovePerson, e.ObjOld.Name);
                        }
                    } else if (e.ObjOld != null && e.ObjNew != null) { // обновление
                        if (deletePerson(contr, e.ObjOld) && createPerson(contr, e.ObjNew)) {
                            sendInfoMessage(contr, CyrovexEw2.CyrovexEw2Run.Properties.Resources.PersonUpdate, e.ObjOld.Name);
                        } else {
                            sendErrorMessage(contr, CyrovexEw2.CyrovexEw2Run.Properties.Resources.FailUpdatePerson, e.ObjNew.Name);
                        }
                    } else { // создание
                        if (createPerson(contr, e.ObjNew)) {
                            sendInfoMessage(contr, CyrovexEw2.CyrovexEw2Run.Properties.Resources.PersonCreate, e.ObjNew.Name);
                        } else {
                            sendErrorMessage(contr, CyrovexEw2.CyrovexEw2Run.Properties.Resources.FailCreatePerson, e.ObjNew.Name);
                        }
                    }
                    updateCardsInIntellect(contr);
                    updateIndexesInController(contr);
                } catch (NeedToOverwriteAllUsersException) {
                    sendInfoMessage(Resources.OverwriteAccounts, contr.Name);
                    if (sendAccounts(contr)) {
                        sendInfoMessage(Resources.AccountsRewritten, contr.Name);
                    } else {
                        sendErrorMessage(Resources.FailedSendAccounts, contr.Name);
                    }
                }
            }
            Program.Log.DebugFormat("onUserDynamic takes {0} ms", (DateTime.Now - beginTime).TotalMilliseconds);
        }

        /// <summary>
        /// Users without cards succeed without any write. Otherwise the rights record is written,
        /// and then the cards go into the currently active card area at new mirror positions.
        /// Finally, indexes are flagged as stale, so cards take effect once
        /// updateIndexesInController rewrites the index area. int.Parse throws on a non-numeric Id.
        /// </summary>
        private bool createPerson(Controller controller, User user) {

            DateTime beginTime = DateTime.Now;
            if (user.Cards.Count == 0) {
                return true;
            }
            int personId = int.Parse(user.Id);
            if (!writeRights(controller, user)) {
                return false;
            }
            logCreatePersonStep("writeRights", controller, user, beginTime);
            byte cardArea;
            byte indexArea;
            if (!readActiveAreas(controller, out cardArea, out indexArea)) {
                return false;
            }
            logCreatePersonStep("readActiveAreas", controller, user, beginTime);
            // Unlike sendAccounts, the cards go into the active card area, not the inactive one.
            int address = getCardAreaAddress(cardArea);
            if (!writePerson(controller, user, address)) {
                return false;
            }
            logCreatePersonStep("writePerson", controller, user, beginTime);
            controller.Memory.NeedUpdateIndexes = true;
            return true;
        }

        /// <summary>
        /// The trace reports the time elapsed since createPerson began, not the time taken by the
        /// single step.
        /// </summary>
        private void logCreatePersonStep(string step, Controller controller, User user, DateTime beginning) {
            CyrovexEw2.Program.Log.DebugFormat("SourceId {4} controller {0} createPerson {1} after {2} {3} ms", controller.Address, user.Id, step, (DateTime.Now - beginning).TotalMilliseconds, this._params.SourceId);
        }

        /// <summary>
        /// Both strings must parse as ulong. For example, code "12345" with facility "" fails, and
        /// both outputs are set to 0.
        /// </summary>
        private bool tryParseCard(User.Card card, out ulong code, out ulong facility) {
            if (ulong.TryParse(card.Code, out code) && ulong.TryParse(card.Facility, out facility)) {
                return true;
            }
            code = 0;
            facility = 0;
            return false;
        }

        /// <summary>
        /// Only removes matching cards from the controller's memory mirror; no card record on the
        /// device is touched. The card stops working once the index area is rewritten without it.
        /// Returns true in every case, even when no card parsed or matched.
        /// </summary>
        private bool deletePerson(Controller controller, User user) {

            if (user.Cards.Count == 0) {
                // ничего не делаем, так как предыдущую версию карты следует найти и удалить в функции создания пользователя.
                return true;
            }

            foreach (User.Card card in user.Cards) {
                ulong code;
                ulong facility;
                if (!tryParseCard(card, out code, out facility)) {
                    CyrovexEw2.Program.Log.InfoFormat("Failed to parse card. Card: {0}", card);
                    continue;
                }

                if (controller.Memory.Cards.RemoveAll(c => c.Code == code && c.Facility == facility) == 0) {
                    CyrovexEw2.Program.Log.InfoFormat("No card in memory. Controller: {0} Card: {1}", controller, card);
                } else {
                    // индексы обновим сразу, чтобы хоть как-то защитить от грубого хака (удаление карт не приведет к обновлению индексов на контроллере и карточки будут работать если активная область индексов не изменилась)
                    controller.Memory.NeedUpdateIndexes = true;
                }
            }

            if (!controller.Memory.NeedUpdateIndexes) {
                CyrovexEw2.Program.Log.InfoFormat("No reason to update indexes. Controller: {0}", controller);
            }

            return true;
        }

        /// <summary>
        /// A non-forced call does nothing and returns true unless indexes are stale and more than
        /// UpdateIndexInterval seconds have passed. Otherwise it writes the index list into the
        /// inactive index area and switches the active marker to it. For example, if area 1 is
        /// active, area 2 is written, and 1 (zero-based) goes to the marker byte.
        /// </summary>
        private bool updateIndexesInController(Controller controller, bool force = false) {
            if (!force) {
                if (!controller.Memory.NeedUpdateIndexes || (DateTime.Now - controller.LastIndexUpdateTime).TotalSeconds <= UpdateIndexInterval) {
                    return true;
                }
            }

            byte cardArea;
            byte indexArea;
            if (!readActiveAreas(controller, out cardArea, out indexArea)) {
                sendErrorMessage(controller, CyrovexEw2.CyrovexEw2Run.Properties.Resources.IndexesUpdateError);
                return false;
            }
            byte inactiveIndexArea = CyrovexEw2.CyrovexEw2Run.Objects.CyrovexEw2System.switchArea(indexArea);
            bool isOk = writeIndexes(controller, inactiveIndexArea) && writeActiveIndexArea(controller, inactiveIndexArea);
            if (isOk) {
                // On success the stale flag and timestamp are reset, _need_update_index=0 is sent
                // for the controller object, and an info message follows.
                controller.Memory.NeedUpdateIndexes = false;
                controller.LastIndexUpdateTime = DateTime.Now;

                Dictionary<string, object> updateState = new Dictionary<string, object>();
                updateState["_need_update_index"] = 0;

                var updateStateMsg = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage("CYROVEX_EW2_CONTROLLER", controller.IntellectId, updateState);
                sendEvent(updateStateMsg);

                sendInfoMessage(controller, CyrovexEw2.CyrovexEw2Run.Properties.Resources.IndexesUpdated);
            } else {
                sendErrorMessage(controller, CyrovexEw2.CyrovexEw2Run.Properties.Resources.IndexesUpdateError);
            }
            return isOk;
        }

        /// <summary>
        /// Time zones are written first, because the schedule indexes in each card record are found
        /// by matching against the schedules stored during that step. If time zones fail, accounts
        /// are not sent.
        /// </summary>
        private bool sendTimeezonesAndAccounts(DRAREREX.Misc.Msg msg) {
            sendCmdStartEvent(msg);
            Controller controller = findControllerById(msg.SourceId);
            return sendTimezones(controller) && sendAccounts(controller);
        }

        /// <summary>
        /// Exceptions become false. Only on success is the packed schedule list pushed to the
        /// controller object.
        /// </summary>
        private bool sendTimezones(Controller controller) {
            bool isOk = false;
            try {
                isOk = writeAllTimeZones(controller);
            } catch (Exception ex) {
                CyrovexEw2.Program.Log.InfoFormat("Failed to send all schedules. Exception: {0}", ex.ToString());
                isOk = false;
            }
            if (isOk) {
                updateSchedulesInIntellect(controller);
            }
            return isOk;
        }

        /// <summary>
        /// Writes every rights record, then fills the inactive card and index areas while the
        /// device keeps using the active ones, and switches both markers only at the end. For
        /// example, with card area 1 and index area 2 active, the code writes card area 2 and index
        /// area 1, then stores markers 1 and 0.
        /// </summary>
        private bool sendAccounts(Controller controller) {
            bool isOk = false;
            try {
                byte cardArea; byte indexArea;
                isOk =  
                    writeAllRights(controller) 
                    && readActiveAreas(controller, out cardArea, out indexArea)
                    && convertToInactive(ref cardArea, ref indexArea)
                    && writeAllPersons(controller, cardArea) 
                    && writeIndexes(controller, indexArea)
                    && writeActiveAreas(controller, cardArea, indexArea);
            } catch (Exception ex) {
                CyrovexEw2.Program.Log.InfoFormat("Failed to send all accounts. Exception: {0}", ex.ToString());
                isOk = false;
            }
            if (isOk) {
                updateCardsInIntellect(controller);
            }
            return isOk;
        }

        /// <summary>
        /// Always returns true, so the area swap can sit inside the &amp;&amp; chain in
        /// sendAccounts.
        /// </summary>
        private static bool convertToInactive(ref byte cardArea, ref byte indexArea) {
            cardArea = switchArea(cardArea);
            indexArea = switchArea(indexArea);
            return true;
        }

        /// <summary>
        /// Any area number other than 1, including 0, selects the second card area.
        /// </summary>
        private static int getCardAreaAddress(int cardAreaNumber) {
            return cardAreaNumber == 1 
                ? FIRST_CARD_AREA_MEMORY_ADDRESS 
                : SECOND_CARD_AREA_MEMORY_ADDRESS;
        }

        /// <summary>
        /// Any area number other than 1 selects the second index area.
        /// </summary>
        private static int getIndexAreaAddress(int indexAreaNumber) {
            return indexAreaNumber == 1 
                ? FIRST_INDEXES_AREA_MEMORY_ADDRESS 
                : SECOND_INDEXES_AREA_MEMORY_ADDRESS;
        }

        /// <summary>
        /// Clears the schedule mirror, writes the two reserved slots, then stores one schedule per
        /// distinct (start1, end1, start2, end2) combination over every time zone and weekday. A
        /// slot's address is base + (2 + position) × 6, so position 0 lands at base + 12 and
        /// position 5 at base + 42.
        /// </summary>
        private bool writeAllTimeZones(Controller controller) {
            controller.Memory.Schedules.Clear();

            // Устанавливаем всем признак, что расписание недействительно (+ расписание без доступа {0 0} и всегда {1 1})
            byte[] reqBytes = Enumerable.Repeat((byte)0xFF, 6).ToArray();
            if (!writeBytesInMemory(controller, SCHEDULES_MEMORY_ADDRESS, reqBytes)) {
                return false;
            }
            reqBytes = Enumerable.Repeat((byte)0x00, 6).ToArray();
            // The offset 2 × 2 + 2 equals 6, the size of one slot, so this is the second reserved
            // slot.
            if (!writeBytesInMemory(controller, SCHEDULES_MEMORY_ADDRESS + (2 * sizeof(short) + sizeof(short)), reqBytes)) {
                return false;
            }

            foreach (KeyValuePair<int, Timezone> tzs in SprParser.Get().IntellectTimeZones) {
                for (int j = 0; j < DAYS_IN_WEEK; ++j) {
                    List<Timezone.Interval> intervalsForThisDay = getIntellectIntervalsForThisDay(tzs.Value, j);

                    TimeSpan? start1 = null;
                    TimeSpan? start2 = null;
                    TimeSpan? end1 = null;
                    TimeSpan? end2 = null;
                    // Only the first two intervals of a day are used. A day with none still
                    // produces a schedule with all four times null.
                    if (intervalsForThisDay.Count > 0) {
                        start1 = intervalsForThisDay[0].BeginTime.TimeOfDay;
                        end1 = intervalsForThisDay[0].EndTime.TimeOfDay;
                    }
                    if (intervalsForThisDay.Count > 1) {
                        start2 = intervalsForThisDay[1].BeginTime.TimeOfDay;
                        end2 = intervalsForThisDay[1].EndTime.TimeOfDay;
                    }
                    if (intervalsForThisDay.Count > 2) {
                        CyrovexEw2.Program.Log.WarnFormat("Too many intervals in timezone. Timezone: {0} Day: {1}", tzs.Key, j);
                    }
                    ScheduleInMemory scheduleInMemory = new ScheduleInMemory {
                        Start1 = start1,
                        Start2 = start2,
                        End1 = end1,
                        End2 = end2,
                        Position = controller.Memory.FindFreeSpaceForSchedule()
                    };
                    if (!controller.Memory.IsScheduleExist(scheduleInMemory)) {
                        if (!writeBytesInMemory(controller, SCHEDULES_MEMORY_ADDRESS + (2 /* 2 пустых интервала */ + scheduleInMemory.Position) * sizeof(short) * 3 /* элемента в интервале (очищен бит, время 1, время 2) */, scheduleInMemory.GetIntervalBytes())) {
                            return false;
                        } else {
                            controller.Memory.Schedules.Add(scheduleInMemory);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Maps 1 to 2 and any other value to 1.
        /// </summary>
        private static byte switchArea(byte area) {
            return (byte)(area == 1 ? 2 : 1);
        }

        /// <summary>
        /// Pushes the packed schedule mirror to the controller object as _schedules.
        /// </summary>
        private void updateSchedulesInIntellect(Controller controller) {
            string schedules;
            controller.Memory.PackSchedules(out schedules);
            Dictionary<string, object> update = new Dictionary<string, object>();
            update["_schedules"] = schedules;
            sendEvent(CoreMessageHelper.GetUpdateObjectMessage(controller.IntellectType, controller.IntellectId, update));
        }

        /// <summary>
        /// Pushes the packed card mirror and the highest used position to the controller object.
        /// </summary>
        private void updateCardsInIntellect(Controller controller) {
            string cards;
            controller.Memory.PackCards(out cards);
            Dictionary<string, object> update = new Dictionary<string, object>();
            update["_cards"] = cards;
            update["_max_card_position"] = controller.Memory.MaxCardPosition;
            sendEvent(CoreMessageHelper.GetUpdateObjectMessage(controller.IntellectType, controller.IntellectId, update));
        }

        /// <summary>
        /// day runs from 0 to 6 and is tested as a bit of the interval's Day mask. For example, a
        /// Day of 0x05 matches days 0 and 2.
        /// </summary>
        private List<Timezone.Interval> getIntellectIntervalsForThisDay(Timezone tz, int day) {
            List<Timezone.Interval> result = new List<Timezone.Interval>();
            foreach (Timezone.Interval localtz in tz.Intervals) {
                if (BitUtils.GetBit((byte)localtz.Day, day)) {
                    result.Add(localtz);
                }
            }
            return result;
        }

        /// <summary>
        /// Записывает права пользователя в памяти контроллера.
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        private bool writeRights(Controller controller, User user) {
            int userId = int.Parse(user.Id);
            if (userId > 8000) {
                sendInfoMessage("Person ID {0} skipped because is out of bound. Maximal is {1}", user.Id, 8000);
                return true;
            }

            byte[] rightsRecord = getPersonRight(user);
            if (!writeBytesInMemory(controller, RIGHTS_MEMORY_ADDRESS + RIGHTS_RECORD_LENGTH * (userId - 1), rightsRecord)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops at the first user whose rights write fails.
        /// </summary>
        private bool writeAllRights(Controller controller) {
            foreach (KeyValuePair<string, User> person in SprParser.Get().IntellectUsers) {
                if (!writeRights(controller, person.Value)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the 14-byte rights record. A blocked or expired user gets eight 0xFF bytes with
        /// the rest left zero. Dates are packed as ((year − 2000, clamped to 0–63) &lt;&lt; 4 +
        /// month) &lt;&lt; 5 + day, most significant byte first. For example, 2025-03-15 gives
        /// 12911, stored as 0x32 0x6F.
        /// </summary>
        private byte[] getPersonRight(User person) {
            byte[] result = new byte[RIGHTS_RECORD_LENGTH];
            if (person.IsBlocked || person.Expired != null && (DateTime)person.Expired < DateTime.Now) {
                for (int i = 0; i < 8; ++i) {
                    result[i] = byte.MaxValue;
                }
                return result;
            }
            // With no expiry, bytes 0–3 are 0, 1, 0, 1, and bytes 4–6 stay zero.
            if (person.Expired == null) {
                result[0] = 0;
                result[1] = 1;
                result[2] = 0;
                result[3] = 1;
            } else {
                int tmp = (short)(((DateTime)person.Expired).Year - 2000);
                tmp = Math.Max(0, tmp);
                tmp = Math.Min(0x3F, tmp);
                tmp <<= 4;
                tmp += ((DateTime)person.Expired).Month;
                tmp <<= 5;
                tmp += ((DateTime)person.Expired).Day;
                result[1] = (byte)(tmp & 0xFF);
                result[0] = (byte)((tmp >> 8) & 0xFF);
                result[2] = result[0];
                result[3] = result[1];
                // The time is (hour << 6) + minute, repeated in both 12-bit halves of 24 bits. For
                // example, 18:30 gives 0x49E, so 0x49E49E goes into bytes 4–6 as 0x49 0xE4 0x9E.
                tmp = ((DateTime)person.Expired).Hour << 6;
                tmp += ((DateTime)person.Expired).Minute;
                tmp = (tmp << 12) + tmp;
                result[6] = (byte)(tmp & 0xFF);
                result[5] = (byte)((tmp >> 8) & 0xFF);
                result[4] = (byte)((tmp >> 16) & 0xFF);
            }

            // The start date follows the same packing as expiry, into bytes 7–8, copied to 9–10,
            // with the time in 11–13. With no start date, all of bytes 7–13 are zero.
            if (person.Begin == null) {
                result[7] = 0;
                result[8] = 0;
                result[9] = 0;
                result[10] = 0;
            } else {
                int tmp = (short)(((DateTime)person.Begin).Year - 2000);
                tmp = Math.Max(0, tmp);
                tmp = Math.Min(0x3F, tmp);
                tmp <<= 4;
                tmp += ((DateTime)person.Begin).Month;
                tmp <<= 5;
                tmp += ((DateTime)person.Begin).Day;
                result[8] = (byte)(tmp & 0xFF);
                result[7] = (byte)((tmp >> 8) & 0xFF);
                result[9] = result[7];
                result[10] = result[8];
                tmp = ((DateTime)person.Begin).Hour << 6;
                tmp += ((DateTime)person.Begin).Minute;
                tmp = (tmp << 12) + tmp;
                result[11] = (byte)((tmp >> 16) & 0xFF);
                result[12] = (byte)((tmp >> 8) & 0xFF);
                result[13] = (byte)(tmp & 0xFF);
            }
            return result;
        }

        /// <summary>
        /// The area code is the third byte of the command: 0xF2 and 0xF4 for the two card areas,
        /// 0xF5 and 0xF6 for the two index areas. Both timeouts are CLEAR_AREA_TIMEOUT.
        /// </summary>
        private bool clearArea(Controller controller, byte area) {
            byte[] reqBytes = new byte[] { 0x21, 0x43, area, 0xA5 };
            return writeBytesInMemory(controller, 0x210200, reqBytes, CLEAR_AREA_TIMEOUT, CLEAR_AREA_TIMEOUT);
        }

        /// <summary>
        /// Resets the card mirror, erases the inactive card area, optionally writes a prefix record
        /// at the first new position, then writes every user's cards. It stops at the first failed
        /// write.
        /// </summary>
        private bool writeAllPersons(Controller controller, byte inactiveCardAreaNumber) {
            controller.Memory.ClearCards();
            int address = CyrovexEw2System.getCardAreaAddress(inactiveCardAreaNumber);
            if (!clearArea(controller, (byte)(inactiveCardAreaNumber == 0x01 ? 0xF2 : 0xF4))) {
                return false;
            }
            if (_cardParser.UsePrefix) {
                // записываем байт 0xFE, он один для всего контроллера - поэтому время создания больше чем устанавливается в api
                byte[] prefixBytes = new byte[CARD_RECORD_LENGTH];
                prefixBytes[0] = 0xFE;
                prefixBytes[1] = _cardParser.GetBitsCount();
                // The 8 bytes are copied in reverse of BitConverter's order. On a little-endian
                // host, bytes 2–9 therefore hold the value most significant first, the same as in
                // writePerson.
                byte[] all = BitConverter.GetBytes(_cardParser.ConvertToInt(0, 0));
                for (int i = 0; i < 8; ++i) {
                    prefixBytes[2 + i] = all[7 - i];
                }
                if (!writeBytesInMemory(controller, address, prefixBytes)) {
                    return false;
                }
                controller.Memory.Cards.Add(new CardInMemory {
                    Code = 0,
                    Facility = 0,
                    Position = controller.Memory.GetNewPosition(),
                });
            }

            foreach (User person in SprParser.Get().IntellectUsers.Values) {
                if (!writePerson(controller, person, address)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one 40-byte record per parsable card. Byte 0 is 0xFE, byte 1 is the bit count,
        /// bytes 2–9 hold the card value, 10–11 the user id − 1 (low byte first), 12–18 and 19–25
        /// the schedule bytes for readers 1 and 2, 26–29 the PIN and 30 the flags. The record goes
        /// to area + position × 40; position 3 in area 1 is 6291496 + 120.
        /// </summary>
        private bool writePerson(Controller controller, User person, int cardAreaAddress) {

            int userId = int.Parse(person.Id);

            foreach (User.Card card in person.Cards) {
                ulong code;
                ulong facility;
                if (!tryParseCard(card, out code, out facility)) {
                    continue;
                }

                // The card enters the mirror before the device write. If that write fails, the
                // mirror still lists the card.
                int position = controller.Memory.GetNewPosition();
                controller.Memory.Cards.Add(new CardInMemory { 
                    Code = code, 
                    Facility = facility, 
                    Position = position,
                });
                
                byte[] cardBytes = new byte[CARD_RECORD_LENGTH];
                cardBytes[0] = 0xFE;
                cardBytes[1] = _cardParser.GetBitsCount();
                byte[] all = BitConverter.GetBytes(_cardParser.ConvertToInt(facility, code));
                for (int i = 0; i < 8; ++i) {
                    cardBytes[2 + i] = all[7 - i];
                }
                int userIdTmp = userId - 1;
                cardBytes[10] = (byte)(userIdTmp & 0xFF);
                cardBytes[11] = (byte)((userIdTmp >> 8) & 0xFF);
                for (int j = 1; j <= 2; ++j) {
                    Reader reader = this.findChildByNumber<Reader>(controller, j);
                    byte[] schedule = getScheduleIndexesForPerson(person, controller, reader);
                    // getScheduleIndexesForPerson always returns 7 bytes, so reader 1 fills bytes
                    // 12–18 and reader 2 fills bytes 19–25.
                    Array.Copy(schedule, 0, cardBytes, 12 + (j - 1) * 7, schedule.Count());
                }
                bool isPinCodeSet = false;
                int pinCodeTmp;
                byte[] pinCode;
                // A numeric PIN is stored most significant byte first on a little-endian host; for
                // example, "1234" gives 00 00 04 D2. Anything else is stored as FF FF FF FF and
                // sets no PIN bits.
                if (int.TryParse(person.PinCode, out pinCodeTmp)) {
                    pinCode = BitConverter.GetBytes(pinCodeTmp).Reverse().ToArray();
                    isPinCodeSet = true;
                } else {
                    pinCode = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
                }
                Array.Copy(pinCode, 0, cardBytes, 26, 4);
                // apb
                if (controller.Parameters.GetParamAsInt32("_apb") == 1 && person.IsApb) {
                    cardBytes[30] |= 0x80;
                }
                // Пин код
                if (isPinCodeSet) {
                    int byte_1E_value = 0;
                    // Reader 1 maps to bit 1 and reader 2 to bit 0. With _use_pin on both readers,
                    // byte 30 gets 0x03.
                    setPinCodeBit(controller, 1, 1, ref byte_1E_value);
                    setPinCodeBit(controller, 2, 0, ref byte_1E_value);
                    cardBytes[30] |= (byte)byte_1E_value;
                }

                int address = cardAreaAddress + position * CARD_RECORD_LENGTH;
                if (!writeBytesInMemory(controller, address, cardBytes)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Does nothing when the reader is missing or its _use_pin is not 1.
        /// </summary>
        private void setPinCodeBit(Controller controller, int readerNumber, int bitNumber, ref int byte_1E_value) {
            Reader reader = this.findChildByNumber<Reader>(controller, readerNumber);
            if (reader == null) {
                return;
            }
            if (reader.Parameters.GetParamAsInt32("_use_pin") == 1) {
                byte_1E_value = JaldeRen.BitUtils.SetBit(byte_1E_value, bitNumber, true);
            }
        }

        private static byte[] getNeverSchedule() {
            return Enumerable.Repeat<byte>(1, DAYS_IN_WEEK).ToArray();
        }

        private static byte[] getAlwaysSchedule() {
            return Enumerable.Repeat<byte>(2, DAYS_IN_WEEK).ToArray();
        }

        /// <summary>
        /// Returns one schedule byte per weekday: 1 means never and 2 means always, and a slot
        /// found in memory is stored as its position plus 3. A day whose intervals match no stored
        /// schedule falls back to never; when the person has no level pointing at this reader (or the
        /// reader is missing) the result is never.
        /// </summary>
        private byte[] getScheduleIndexesForPerson(User person, Controller controller, Reader reader) {
            if (person.IsAlwaysLevel) {
                return getAlwaysSchedule();
            }
            if (person.IsNeverLevel) {
                return getNeverSchedule();
            }

            // Levels are scanned in the order GetLevels returns them, and the first level with an
            // access point for this reader decides the result. A time zone id that is not loaded
            // falls through to the next level.
            foreach (Level level in SprParser.Get().GetLevels(person, true)) {
                Level.AccessPoint accessPoint = level.AccessPoints.FirstOrDefault(ap => reader != null && ap.Type == reader.IntellectType && ap.Id == reader.IntellectId);
                if (accessPoint == null) {
                    continue;
                }
                switch (accessPoint.TimeZone) {
                    case -2:
                        return Enumerable.Repeat<byte>(1, DAYS_IN_WEEK).ToArray();
                    case -1:
                        return Enumerable.Repeat<byte>(2, DAYS_IN_WEEK).ToArray();
                    default:
                        if (SprParser.Get().IntellectTimeZones.ContainsKey(accessPoint.TimeZone)) {
                            var timezone = SprParser.Get().IntellectTimeZones[accessPoint.TimeZone];
                            byte[] result = getNeverSchedule();
                            // For each weekday, the first two intervals whose Day mask has that
                            // bit are taken, matching how writeAllTimeZones built its slots.
                            for (int i = 0; i < result.Length; ++i) {
                                TimeSpan? start1 = null, end1 = null;
                                TimeSpan? start2 = null, end2 = null;
                                foreach (Timezone.Interval interval in timezone.Intervals) {
                                    if (BitUtils.GetBit((byte)interval.Day, i)) {
                                        if (start1 == null) {
                                            start1 = interval.BeginTime.TimeOfDay;
                                            end1 = interval.EndTime.TimeOfDay;
                                        } else if (start2 == null) {
                                            start2 = interval.BeginTime.TimeOfDay;
                                            end2 = interval.EndTime.TimeOfDay;
                                            break;
                                        }
                                    }
                                }
                                var schedule = new ScheduleInMemory {
                                    Start1 = start1,
                                    End1 = end1,
                                    Start2 = start2,
                                    End2 = end2,
                                };
                                // Looks the day's schedule up in the mirror by value, so the time
                                // zones must already have been written. A match at position 0 is
                                // stored as 3.
                                schedule = controller.Memory.Schedules.Find(sch => sch.IsEqual(schedule));
                                if (schedule != null) {
                                    result[i] = (byte)(schedule.Position + 3);
                                }
                            }
                            return result;
                        }
                        break;
                }
            }
            return getNeverSchedule();
        }

        /// <summary>
        /// Reads the two marker bytes and returns them one-based; for example, a reply of 0, 1
        /// means card area 1 and index area 2. On no reply, both outputs are 0 and false is
        /// returned.
        /// </summary>
        private bool readActiveAreas(Controller controller, out byte activeCardArea, out byte activeIndexArea) {
            ReadFromMemoryPacket request = new ReadFromMemoryPacket(controller.Address, ACTIVE_AREAS_MEMORY_ADDRESS, 2);
            writePacket(controller, request);
            Packet response = readResponse(request);
            if (response == null) {
                activeIndexArea = activeCardArea = 0;
                return false;
            }
            activeCardArea = (byte)(response.Command[0] + 1);
            activeIndexArea = (byte)(response.Command[1] + 1);
            return true;
        }

        /// <summary>
        /// Converts both areas back to zero-based and writes them together, card area first.
        /// </summary>
        private bool writeActiveAreas(Controller controller, byte cardArea, byte indexArea) {
            return writeBytesInMemory(
                controller,
                ACTIVE_AREAS_MEMORY_ADDRESS,
                new byte[] { 
                    cardArea = (byte)(cardArea - 1),
                    indexArea = (byte)(indexArea - 1)
                });
        }

        /// <summary>
        /// Writes the zero-based index area alone, leaving the card-area byte unchanged.
        /// </summary>
        private bool writeActiveIndexArea(Controller controller, byte indexArea) {
               return writeByteInMemory(controller, ACTIVE_INDEX_AREA_MEMORY_ADDRESS, indexArea = (byte)(indexArea - 1));
        }

        /// <summary>
        /// Sorts the card mirror with CardInMemory.Compare, erases the inactive index area, writes
        /// the card count, then writes each card's position + 1 as two bytes. For example, cards at
        /// positions 0, 4 and 7 give count 3 followed by 1, 5 and 8.
        /// </summary>
        private bool writeIndexes(Controller controller, byte inactiveIndexAreaNumber) {
            controller.Memory.Cards.Sort(CardInMemory.Compare);
            int address = inactiveIndexAreaNumber == 1 ? FIRST_INDEXES_AREA_MEMORY_ADDRESS : SECOND_INDEXES_AREA_MEMORY_ADDRESS;
            if (!clearArea(controller, (byte)(inactiveIndexAreaNumber == 0x01 ? 0xF5 : 0xF6))) {
                return false;
            }
            // количество индексов (1 индекс = 2 байта)
            if (!writeBytesInMemory(controller, address, ByteUtils.GetLowHighBytes(controller.Memory.Cards.Count))) {
                return false;
            }

            // по 2 байта на каждый код карты
            List<byte> reqBytes = new List<byte>(); 
            for (int i = 0; i < controller.Memory.Cards.Count; ++i) {
                int position = controller.Memory.Cards[i].Position + 1;
                reqBytes.AddRange(ByteUtils.GetHighLowBytes(position));
            }
            return writeBlob(controller, address + sizeof(short), reqBytes.ToArray());
        }

        private delegate void EventHandlerDelegate(Packet packet, Controller controller, DateTime eventDt, int startIdx);

        private void parseEvent(Packet packet, Controller controller, int startIdx) {

            // The timestamp is packed into bytes +7..+10: 6 bits of year, 4 of month, 5 of day, 5
            // of hour, 6 of minute and 6 of second. For example, AD A7 DE 64 decodes to 2025-03-15
            // 10:30:45.
            int year = (((packet.Command[startIdx + 10] >> 2) & 0x3F) + 2000);
            int month = ((((packet.Command[startIdx + 10] & 0x3) << 2) + ((packet.Command[startIdx + 9] >> 6) & 0x3)));
            int day = ((packet.Command[startIdx + 9] >> 1) & 0x1F);
            int hour = (((packet.Command[startIdx + 9] & 0x1) << 4) + ((packet.Command[startIdx + 8] >> 4) & 0xF));
            int minute = (((packet.Command[startIdx + 8] & 0xF) << 2) + ((packet.Command[startIdx + 7] >> 6) & 0x03));
            int second = (packet.Command[startIdx + 7] & 0x3F);
            int eventCode = packet.Command[startIdx + 11];

            DateTime eventDt;
            try {
                eventDt = new DateTime(year, month, day, hour, minute, second);
            } catch (ArgumentOutOfRangeException) {
                Program.Log.WarnFormat("Bad event datetime. EventCode: {0} year: {1} month: {2} day: {3} hour: {4} minute: {5} second: {6}", eventCode, year, month, day, hour, minute, second);
                return;
            }

            // The event code picks the handler; every handler receives the same startIdx to locate
            // its own fields.
            if (_eventHandlers.ContainsKey(eventCode)) {
                Program.Log.InfoFormat("Event was received. EventCode: {0} Datatime: {1}", eventCode, eventDt);
                _eventHandlers[eventCode](packet, controller, eventDt, startIdx);
            } else {
                Program.Log.WarnFormat("Unknown event code was received. EventCode: {0}", eventCode);
            }
        }

        private Dictionary<int, EventHandlerDelegate> _eventHandlers = new Dictionary<int, EventHandlerDelegate>();

        private void event0Handler(Packet packet, Controller controller, DateTime eventDt, int startIdx) {

            // The action is the event code and the reader byte joined by "_"; for code 0 and
            // reader 1, that is "0_1".
            string intellectAction = packet.Command[startIdx+11] + "_" + packet.Command[startIdx + DEFAULT_READER_NUMBER_POSITION];
            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(controller.IntellectType, controller.IntellectId, intellectAction);

            setTime(msg, eventDt);

            _messageHandler.SendEvent(msg);
        }

        /// <summary>
        /// The raw event is sent first; then codes 193–200 set or clear one controller flag each,
        /// and other codes only produce the event.
        /// </summary>
        private void controllerEventHandler(Packet packet, Controller controller, DateTime eventDt, int startIdx) {
            int eventCode = packet.Command[startIdx + 11];
            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(controller.IntellectType, controller.IntellectId, eventCode.ToString());
            setTime(msg, eventDt);
            _messageHandler.SendEvent(msg);

            switch (eventCode) {
                case 193:// Появилось питание 1
                    controller.UpdateState(controller.State, true, controller.Tamper, controller.Fire, controller.Locked, false);
                    break;
                case 194:// Пропало питание 1
                    controller.UpdateState(controller.State, false, controller.Tamper, controller.Fire, controller.Locked, false);
                    break;
                case 195:// Вскрытие корпуса корпуса (тампер)
                    controller.UpdateState(controller.State, controller.PowerSupply, true, controller.Fire, controller.Locked, false);
                    break;
                case 196:// Закрытие тампера
                    controller.UpdateState(controller.State, controller.PowerSupply, false, controller.Fire, controller.Locked, false);
                    break;
                case 197:// Пожар (разомкнут первый вход)
                    controller.UpdateState(controller.State, controller.PowerSupply, controller.Tamper, true, controller.Locked, false);
                    break;
                case 198:// Пожар (замкнут первый вход)
                    controller.UpdateState(controller.State, controller.PowerSupply, controller.Tamper, false, controller.Locked, false);
                    break;
                case 199:// Блокировка (разомкнут третий вход)
                    controller.UpdateState(controller.State, controller.PowerSupply, controller.Tamper, controller.Fire, true, false);
                    break;
                case 200:// Блокировка (замкнут третий вход)
                    controller.UpdateState(controller.State, controller.PowerSupply, controller.Tamper, controller.Fire, false, false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reader byte 0 resolves to the controller itself, and 1 or 2 to that reader child. A
        /// missing reader or any other number yields false with both outputs null.
        /// </summary>
        private bool getReaderEventData(Packet packet, int startIdx, Controller controller, out string intellectType, out string intellectId, int readerNumberPosition = 12) {
            int readerNumber = packet.Command[startIdx + readerNumberPosition];
            switch (readerNumber) {
                case 0:
                    intellectType = controller.IntellectType;
                    intellectId = controller.IntellectId;
                    break;
                case 1:
                case 2:
                    Reader reader = this.findChildByNumber<Reader>(controller, readerNumber);
                    if (reader == null) {
                        Program.Log.WarnFormat("Reader isn't found. Controller address: {0} Reader number: {1}", controller.Address, readerNumber);
                        intellectType = null;
                        intellectId = null;
                        return false;
                    }
                    intellectType = reader.IntellectType;
                    intellectId = reader.IntellectId;
                    break;
                default:
                    Program.Log.WarnFormat("Cannot parse a reader event. Reader number: {0}", readerNumber);
                    intellectType = null;
                    intellectId = null;
                    return false;
            }
            return true;
        }

        private void readerEventHandler(Packet packet, Controller controller, DateTime eventDt, int startIdx) {

            string intellectType;
            string intellectId;
            if (getReaderEventData(packet, startIdx, controller, out intellectType, out intellectId, DEFAULT_READER_NUMBER_POSITION)) {
                DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(intellectType, intellectId, packet.Command[startIdx + 11].ToString());
                setTime(msg, eventDt);
                _messageHandler.SendEvent(msg);
            } else {
                CyrovexEw2.Program.Log.WarnFormat("Failed to find reader event data. Controller: {0}", controller);
            }
        }

        /// <summary>
        /// Parses the card from absolute index 13 of Command; startIdx is not applied here. When
        /// parsing fails, the message is still sent without card fields.
        /// </summary>
        private void extractCard(Packet packet, DRAREREX.Misc.Msg msg) {
            long code, facility;
            if (_cardParser.TryParse(packet.Command, 13, out facility, out code)) {
                msg.SetParam("facility_code", facility.ToString());
                msg.SetParam("card", code.ToString());
            } else {
                CyrovexEw2.Program.Log.WarnFormat("Cannot parse card and facility. {0}", msg.ToString());
            }
        }

        private void cardAndReaderEventHandler(Packet packet, Controller controller, DateTime eventDt, int startIdx) {

            string intellectType;
            string intellectId;
            if (getReaderEventData(packet, startIdx, controller, out intellectType, out intellectId, DEFAULT_READER_NUMBER_POSITION)) {
                sendCardEvent(packet, eventDt, startIdx, intellectType, intellectId);
            } else {
                CyrovexEw2.Program.Log.WarnFormat("Failed to find reader event data. Controller: {0}", controller);
            }
        }

        /// <summary>
        /// Event codes in this table are reported as ACCESS_IN, with the text in param0 and the
        /// numeric code in user_param_double. Any other code passing through sendCardEvent uses the
        /// code itself as the action.
        /// </summary>
        private readonly Dictionary<int, string> _accessInEventCodeToDescr = new Dictionary<int, string>() {
            { 1, CyrovexEw2.CyrovexEw2Run.Properties.Resources.AccessInEventCode1 }, // Событие считывания, доступ разрешен
            { 2, CyrovexEw2.CyrovexEw2Run.Properties.Resources.AccessInEventCode2 }, // Доступ разрешен: одного считывания карты достаточно для открытия замка
            { 5, CyrovexEw2.CyrovexEw2Run.Properties.Resources.AccessInEventCode5 }, // Дополнительная карта, нужна следующая
            { 6, CyrovexEw2.CyrovexEw2Run.Properties.Resources.AccessInEventCode6 }, // Доступ разрешен через замок по дополнительной карте
            { 11, CyrovexEw2.CyrovexEw2Run.Properties.Resources.AccessInEventCode11 }, // Доступ разрешен: карта первая, ожидание второй
            { 12, CyrovexEw2.CyrovexEw2Run.Properties.Resources.AccessInEventCode12 }, // Доступ разрешен: карта первая – повторить считывание
            { 9, CyrovexEw2.CyrovexEw2Run.Properties.Resources.AccessInEventCode9 }, // Последовательно считанная карта относится к другой группе карт
            { 10, CyrovexEw2.CyrovexEw2Run.Properties.Resources.AccessInEventCode10 }, // Повторное считывание карты
            { 254, CyrovexEw2.CyrovexEw2Run.Properties.Resources.AccessInEventCode254 } // Доступ разрешен: универсальный код
        };

        private void sendCardEvent(Packet packet, DateTime eventDt, int startIdx, string intellectType, string intellectId) {
            byte eventCode = packet.Command[startIdx + 11];

            // The empty action is replaced below in both branches.
            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(intellectType, intellectId, string.Empty);
            if (_accessInEventCodeToDescr.ContainsKey(eventCode)) {
                msg.Action = "ACCESS_IN";
                msg.SetParam("param0", _accessInEventCodeToDescr[eventCode]);
                msg.SetParam("user_param_double", eventCode);
            } else {
                msg.Action = eventCode.ToString();
            }
            extractCard(packet, msg);
            setTime(msg, eventDt);
            sendEvent(msg);
        }

        /// <summary>
        /// Only reader numbers 1 and 2 are reported. An event from reader byte 0 or an unknown
        /// reader is dropped, and so is any event on a reader whose _suppress_no_access is
        /// non-zero.
        /// </summary>
        private void noAccessEventHandler(Packet packet, Controller controller, DateTime eventDt, int startIdx) {

            Reader reader;
            int readerNumber = packet.Command[startIdx + DEFAULT_READER_NUMBER_POSITION];
            switch (readerNumber) {
                case 1:
                case 2:
                    reader = this.findChildByNumber<Reader>(controller, readerNumber);
                    if (reader == null) {
                        CyrovexEw2.Program.Log.InfoFormat("Unknown reader number: {0}", readerNumber);
                        return;
                    }
                    break;
                default:
                    CyrovexEw2.Program.Log.InfoFormat("Incorrect reader number {0}", readerNumber);
                    return;
            }

            if (reader.Parameters.GetParamAsInt32("_suppress_no_access") != 0) {
                CyrovexEw2.Program.Log.InfoFormat("No access event was suppressed. Reader: {0}", reader);
                return;
            }

            sendCardEvent(packet, eventDt, startIdx, reader.IntellectType, reader.IntellectId);
        }

        /// <summary>
        /// The byte at offset +13 is passed on as param0.
        /// </summary>
        private void controllerAndB13EventHandler(Packet packet, Controller controller, DateTime eventDt, int startIdx) {

            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(controller.IntellectType, controller.IntellectId, packet.Command[startIdx + 11].ToString());
            msg.SetParamInt("param0", packet.Command[startIdx + 13]);
            setTime(msg, eventDt);
            sendEvent(msg);
        }

        /// <summary>
        /// The same as readerEventHandler, except that the event goes through sendEvent and is
        /// therefore logged as well.
        /// </summary>
        private void event218Handler(Packet packet, Controller controller, DateTime eventDt, int startIdx) {

            string intellectType;
            string intellectId;
            if (getReaderEventData(packet, startIdx, controller, out intellectType, out intellectId, DEFAULT_READER_NUMBER_POSITION)) {
                DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(intellectType, intellectId, packet.Command[startIdx + 11].ToString());
                setTime(msg, eventDt);
                sendEvent(msg);
            } else {
                CyrovexEw2.Program.Log.WarnFormat("Failed to find reader event data. Controller: {0}", controller);
            }
        }

        private void readerAndB29_32EventHandler(Packet packet, Controller controller, DateTime eventDt, int startIdx) {

            string intellectType;
            string intellectId;
            if (getReaderEventData(packet, startIdx, controller, out intellectType, out intellectId, DEFAULT_READER_NUMBER_POSITION)) {
                int eventCode = packet.Command[startIdx + 11];
               
                DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(intellectType, intellectId, eventCode.ToString());
                int param0 = 0;
                // Assembles the 4 bytes at +29..+32 most significant first; for example, 00 00 01
                // 2C gives 300.
                for (int i = 0; i < 4; ++i) {
                    param0 <<= 8;
                    param0 += packet.Command[startIdx + 29 + i];
                }
                msg.SetParamInt("param0", param0);
                setTime(msg, eventDt);
                sendEvent(msg);
                updateStateForReader(intellectType, intellectId, eventCode);
            } else {
                CyrovexEw2.Program.Log.WarnFormat("Failed to find reader event data. Controller: {0}", controller);
            }
        }

        /// <summary>
        /// Only reader objects are updated. Codes 262, 263, 273 and 274 are above 255, so they can
        /// arrive only as the two-byte codes built in the handlers for event codes 241, 242 and
        /// 250.
        /// </summary>
        private void updateStateForReader(string intellectType, string intellectId, int action) {
            Controller controller;
            Reader reader;
            if (intellectType == "CYROVEX_EW2_READER" && this.findChildById<Reader>(intellectId, out controller, out reader)) {
                switch (action) {
                    case 231: // открыт 
                        reader.Unlocked = true;
                        break;
                    case 232: // закрыт
                        reader.Unlocked = false;
                        break;
                    case 262: // пытка 
                        reader.Burglary = true;
                        break;
                    case 263: // держим
                        reader.Hold = true;
                        break;
                    case 273: // взлом
                        reader.Tamper = true;
                        break;
                    case 274: // взлом пресечен
                        reader.Tamper = false;
                        break;

                }
            }
        }

        private void kdOrSswinEventHandler(Packet packet, Controller controller, DateTime eventDt, int startIdx) {

            string intellectType;
            string intellectId;
            if (getReaderEventData(packet, startIdx, controller, out intellectType, out intellectId, DEFAULT_READER_NUMBER_POSITION)) {
                // The action code is built from two bytes, high then low; for example, 01 06 gives
                // 262. The original event-code byte is kept in param2.
                int eventCode = (packet.Command[startIdx + 33] << 8 ) + packet.Command[startIdx + 34];
                DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(intellectType, intellectId, eventCode.ToString());
                msg.SetParamInt("param2", packet.Command[startIdx + 11]);
                setTime(msg, eventDt);
                sendEvent(msg);
                updateStateForReader(intellectType, intellectId, eventCode);
            } else {
                CyrovexEw2.Program.Log.WarnFormat("Failed to find reader event data. Controller: {0}", controller);
            }
        }

        private void kdAndCardAndReaderEventHandler(Packet packet, Controller controller, DateTime eventDt, int startIdx) {

            string intellectType;
            string intellectId;
            if (getReaderEventData(packet, startIdx, controller, out intellectType, out intellectId, DEFAULT_READER_NUMBER_POSITION)) {
                // Built the same way as in kdOrSswinEventHandler, but card data is added instead
                // of param2.
                int eventCode = (packet.Command[startIdx + 33] << 8) + packet.Command[startIdx + 34];
                DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(intellectType, intellectId, eventCode.ToString());
                extractCard(packet, msg);
                setTime(msg, eventDt);
                sendEvent(msg);
                updateStateForReader(intellectType, intellectId, eventCode);
            } else {
                CyrovexEw2.Program.Log.WarnFormat("Failed to find reader event data. Controller: {0}", controller);
            }
        }

        private void setTime(DRAREREX.Misc.Msg msg, DateTime eventDt) {
            // A two-digit year and a 24-hour clock; the strings are formatted with the current
            // culture.
            msg.SetParam("date", eventDt.ToString("dd-MM-yy"));
            msg.SetParam("time", eventDt.ToString("HH:mm:ss"));
        }

        /// <summary>
        /// A concurrent queue, because OnMessage enqueues on the caller's thread while the worker
        /// loop dequeues.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentQueue<DRAREREX.Misc.Msg> _reacts = new ConcurrentQueue<DRAREREX.Misc.Msg>();
        /// <summary>
        /// Lookups return the first match, so duplicate ids or addresses resolve to the earliest
        /// entry added.
        /// </summary>
        private readonly List<Controller> _controllers = new List<Controller>();
        private Thread _thread;
        /// <summary>
        /// Volatile, so the worker loop sees a stop request set from another thread on its next
        /// check.
        /// </summary>
        private volatile bool _stopThread;
        private readonly MessageSenderWrapper _messageHandler;

        /// <summary>
        /// Replaced with a new channel on every startCommunication attempt.
        /// </summary>
        private BaseChannel _comChannel;
        /// <summary>
        /// The last system INIT or SET_PARAMS message. It is null until the first INIT is handled,
        /// and until then the timing properties return their defaults.
        /// </summary>
        private DRAREREX.Misc.Msg _params;
        private LinkState _state;
        private BaseParser _cardParser;
    }
}
