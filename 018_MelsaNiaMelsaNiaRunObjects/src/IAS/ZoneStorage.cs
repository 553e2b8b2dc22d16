/*
 * Keeps an in-memory table of zones, keyed by zone number, that is built and changed by a single
 * worker thread and read by query methods from any thread. Init must run once before Instance
 * returns anything but null. Its private constructor starts the worker thread at once. Callers
 * hand events to OnNewEvent, which only enqueues them. The worker takes them off the queue in FIFO
 * order and applies each one under _guard. Every query method takes the same lock, so a query
 * never sees the dictionary halfway through an update.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using JaldeRen.Extensions;

namespace MelsaNia.MelsaNiaRun.Objects.IAS
{
    /// <summary>
    /// Потенциальное событие.
    /// </summary>
    internal abstract class ZoneStorageEvent
    {
        /// <summary>
        /// The constructor is protected, so only subclasses can be created. threadFunc dispatches
        /// each subclass by a type check, and any other subclass is only logged.
        /// </summary>
        protected ZoneStorageEvent() { }
    }

    /// <summary>
    /// Событие о смене статуса контроллера.
    /// </summary>
    internal class ControllerLinkStateChangedEvent : ZoneStorageEvent
    {
        internal ControllerLinkStateChangedEvent(string controllerIntellectId, LinkState linkState)
        {
            ControllerIntellectId = controllerIntellectId;
            NewLinkState = linkState;
        }

        /// <summary>
        /// Id контроллера, на котором поменялся статус коммуникации с сервером.
        /// </summary>
        internal String ControllerIntellectId { get; private set; }

        /// <summary>
        /// Новый статус коммуникации контроллера с сервером.
        /// </summary>
        internal LinkState NewLinkState { get; private set; }
    }

    /// <summary>
    /// Событие о получении нового состояния о зонах.
    /// </summary>
    internal class NewZoneStateReceivedEvent : ZoneStorageEvent
    {
        /// <summary>
        /// The dictionary is kept by reference, so changing it after the event is enqueued changes
        /// what the worker thread later passes to each zone.
        /// </summary>
        internal NewZoneStateReceivedEvent(string controllerId, Dictionary<uint, Tuple<byte, bool, bool>> zoneToState)
        {
            ControllerId = controllerId;
            ZoneToState = zoneToState;
        }

        internal string ControllerId { get; private set; }

        /// <summary>
        /// Словарь пар: номер зоны - состояние зоны.
        /// </summary>
        internal Dictionary<UInt32, Tuple<byte, bool, bool>> ZoneToState { get; private set; }
    }

    /// <summary>
    /// Событие о получении команды от сервера для зон.
    /// </summary>
    internal class IntellectMsgReceivedEvent : ZoneStorageEvent
    {
        internal IntellectMsgReceivedEvent(Msg msg)
        {
            Params = msg;
        }

        internal Msg Params { get; private set; }
    }

    /// <summary>
    /// Отвечает за хранение информации о зонах.
    /// </summary>
    internal class ZoneStorage
    {
        /// <summary>
        /// This is static and set in Init before the instance is built, so every Zone that
        /// handleIntellectMsgReceivedEvent creates receives the same sender.
        /// </summary>
        static MessageSenderWrapper _messageSender;  // Для передачи сообщений на сервер.
        static ZoneStorage _instance;
        Thread _thread;
        /// <summary>
        /// This is volatile so that the worker loop sees the flag set by Stop from another thread
        /// without caching a stale value.
        /// </summary>
        volatile bool _needToStopThread = false;

        /// <summary>
        /// Keys come from the "_number" parameter of the zone message. The worker thread changes
        /// this dictionary and the query methods read it, always under _guard.
        /// </summary>
        Dictionary<int, Zone> _zones = new Dictionary<int, Zone>();

        readonly Object _guard = new Object();
        /// <summary>
        /// This is the only path from callers to the worker thread. A ConcurrentQueue lets
        /// OnNewEvent enqueue without taking _guard.
        /// </summary>
        ConcurrentQueue<ZoneStorageEvent> _eventQueue = new ConcurrentQueue<ZoneStorageEvent>();


        /// <summary>
        /// The constructor is private, so an instance exists only through Init, and the worker
        /// thread is already running when Init returns.
        /// </summary>
        private ZoneStorage()
        {
            _thread = new Thread(threadFunc);
            _thread.Start();
        }

        internal static ZoneStorage Instance
        {
            get
            {
                // This returns null until Init has run.
                return _instance;
            }
        }

        /// <summary>
        /// A second call throws before anything is replaced, so the first instance, its thread and
        /// its sender stay in place.
        /// </summary>
        internal static void Init(MessageSenderWrapper messageHandler)
        {
            if (_instance != null)
                throw new ApplicationException("Double initialization");

            _messageSender = messageHandler;

            _instance = new ZoneStorage();
        }

        /// <summary>
        /// Stop sets the flag and blocks until the loop exits. Events still queued at that moment
        /// are never handled, and events enqueued after Stop stay in the queue.
        /// </summary>
        internal void Stop()
        {
            _needToStopThread = true;
            _thread.Join();
        }

        /// <summary>
        /// The zone table is updated later on the worker thread, so a query made right after this
        /// call may not reflect the event yet.
        /// </summary>
        internal void OnNewEvent(ZoneStorageEvent ev)
        {
            _eventQueue.Enqueue(ev);
        }

        /// <summary>
        /// Получить конфигурацию всех зон.
        /// </summary>
        /// <returns></returns>
        internal List<Msg> GetZonesSettings()
        {
            // The list is new, but the Msg objects added to it are the ones the zones expose
            // through Params.
            var result = new List<Msg>();

            lock (_guard)
            {
                _zones.ForEach(z => result.Add(z.Value.Params));
            }

            return result;
        }

        /// <summary>
        /// Получить конфигурацию всех зон, привязанных к сайту.
        /// </summary>
        /// <returns></returns>
        internal List<Msg> GetZonesRelatedToSite(string parentSiteId)
        {
            var result = new List<Msg>();

            lock (_guard)
            {
                _zones.ForEach(z => {
                    if (z.Value.Params.GetParam("parent_id") == parentSiteId)
                        result.Add(z.Value.Params);
                });
            }

            return result;
        }

        /// <summary>
        /// Получить Id всех зон, в которые входит указанный считыватель.
        /// </summary>
        internal List<String> GetZonesRelatedToReader(String readerId)
        {
            var result = new List<String>();

            lock (_guard)
            {
                _zones.Values.ForEach(z =>
                {
                    // Each index i pairs READERS.id.i with READERS.use.i. For example, with a
                    // count of 2, id.0="R1" with use.0=false, and id.1="R1" with use.1=true, only
                    // index 1 matches and the zone id is added once.
                    int iReaderCount = z.Params.GetParamAsInt32("READERS.id.count");
                    for (int i = 0; i < iReaderCount; ++i)
                    {
                        string parName = $"READERS.id.{i}";
                        string parValue = z.Params.GetParam(parName);
                        parName = $"READERS.use.{i}";
                        bool used = z.Params.GetParamAsBool(parName);
                        // A zone that lists the same reader as used at two indices is added twice,
                        // because the loop does not remove duplicates.
                        if (parValue == readerId && used)
                            result.Add(z.IntellectId);
                    }
                });
            }

            return result;
        }

        /// <summary>
        /// Узнать состояние взятия на охрану зоны.
        /// </summary>
        internal bool TryGetZoneArmState(int zoneNumber, out ZoneArmState armState)
        {
            lock(_guard)
            {
                // For an unknown number such as 7, armState becomes UNKNOWN and the method returns
                // false, so callers must check the return value.
                if (_zones.ContainsKey(zoneNumber))
                {
                    armState = _zones[zoneNumber].ArmState;
                    return true;
                }
                else
                {
                    armState = ZoneArmState.UNKNOWN;
                    return false;
                }
            }
        }
        internal bool TryGetZoneSettings(String intellectId, out Msg zoneParams)
        {
            lock (_guard)
            {
                // This is a linear scan over all zones that stops at the first zone whose
                // IntellectId matches.
                foreach (var kvPair in _zones)
                {
                    if (kvPair.Value.IntellectId == intellectId)
                    {
                        zoneParams = kvPair.Value.Params;
                        return true;
                    }
                }
            }

            zoneParams = null;
            return false;
        }

        internal bool TryGetZoneSettings(int zoneNumber, out Msg zoneParams)
        {
            lock (_guard)
            {
                if (_zones.TryGetValue(zoneNumber, out var zone))
                {
                    zoneParams = zone.Params;
                    return true;
                }
            }

            zoneParams = null;
            return false;
        }

        /// <summary>
        /// Найти зону, к которой привязан указанный вход.
        /// </summary>
        internal bool TryFindInputsZone(String inputId, out Msg zoneParams)
        {
            lock (_guard)
            {
                foreach (var kvPair in _zones)
                {
                    // The first zone whose ContainsInput check passes is returned. Iteration order
                    // among several matching zones is Dictionary order.
                    if (kvPair.Value.ContainsInput(inputId))
                    {
                        zoneParams = kvPair.Value.Params;
                        return true;
                    }
                }
            }

            zoneParams = null;
            return false;
        }

        internal bool IsControllerRelatedToZone(int zoneNumber, String controllerId)
        {
            lock (_guard)
            {
                if (_zones.TryGetValue(zoneNumber, out var zone))
                    return zone.ContainsController(controllerId);
            }

            return false;
        }

        internal bool IsControllerRelatedToZone(String zoneId, String controllerId)
        {
            lock(_guard)
            {
                foreach (var kvPair in _zones)
                {
                    // This returns the ContainsController result of the first zone with a matching
                    // id, even when that result is false, and does not look any further.
                    if (kvPair.Value.IntellectId == zoneId)
                        return kvPair.Value.ContainsController(controllerId);
                }
            }
            return false;
        }

        #region Private API

        /// <summary>
        /// Собственно, поток, в котором стабатывают все события.
        /// </summary>
        private void threadFunc()
        {
            // The loop polls the queue rather than waiting on a signal. It checks the stop flag
            // only between events.
            while (!_needToStopThread)
            {
                if (_eventQueue.TryDequeue(out ZoneStorageEvent ev))
                {
                    // Holding _guard for the whole handler keeps query methods from reading _zones
                    // while an event is only partly applied. While this runs, those queries block.
                    lock (_guard)
                    {
                        if (ev is ControllerLinkStateChangedEvent)
                        {
                            handleControllerLinkStateChangedEvent(ev as ControllerLinkStateChangedEvent);
                        }
                        else
                        {
                            if (ev is NewZoneStateReceivedEvent)
                            {
                                handleNewZoneStateReceivedEvent(ev as NewZoneStateReceivedEvent);
                            }
                            else
                            {
                                if (ev is IntellectMsgReceivedEvent)
                                    handleIntellectMsgReceivedEvent(ev as IntellectMsgReceivedEvent);
                                else
                                    Program.Log.InfoFormat("Unknown type of ZoneStorageEvent: {0}", ev.GetType().Name);
                            }
                        }
                    }
                }
                else
                {
                    // When the queue is empty, the thread sleeps 10 ms before polling again, so a
                    // new event can wait up to about that long.
                    Thread.Sleep(10);
                }
            }
        }

        private void handleIntellectMsgReceivedEvent(IntellectMsgReceivedEvent ev)
        {
            var action = ev.Params.Action;

            if (action == "INIT" || action == "SET_PARAMS" || action == "ENABLE_OBJ")
            {
                // The old entry is found by source id and removed first, so a zone whose number
                // changes from 3 to 5 does not also stay under key 3.
                var tUpdatedZone = findZoneByIntellectId(ev.Params.SourceId);
                if (tUpdatedZone != null)
                    _zones.Remove(tUpdatedZone.Value.Key);

                var zoneNumber = ev.Params.GetParamAsInt32("_number");
                // A "_number" of 0 stores nothing, so INIT, SET_PARAMS or ENABLE_OBJ with 0 only
                // removes the existing zone. If two zones share a number, the later one overwrites
                // the earlier one's entry.
                if (zoneNumber != 0)
                    _zones[zoneNumber] = new Zone(ev.Params, _messageSender);
            }
            else
            {
                // Any action other than the five handled here leaves the zone table unchanged.
                if (action == "DELETE" || action == "DISABLE_OBJ")
                {
                    var tUpdatedZone = findZoneByIntellectId(ev.Params.SourceId);
                    if (tUpdatedZone != null)
                        _zones.Remove(tUpdatedZone.Value.Key);
                }
            }
        }

        private void handleNewZoneStateReceivedEvent(NewZoneStateReceivedEvent ev)
        {
            // Every zone receives the event, and each zone's own handler decides whether it
            // applies.
            _zones.Values.ForEach(z => z.OnNewZoneStateReceived(ev));
        }

        private void handleControllerLinkStateChangedEvent(ControllerLinkStateChangedEvent ev)
        {
            _zones.Values.ForEach(z => z.OnControllerLinkStateChanged(ev));
        }

        /// <summary>
        /// The return type is nullable because KeyValuePair is a struct. Null means that no zone
        /// has the id.
        /// </summary>
        private KeyValuePair<int, Zone>? findZoneByIntellectId(String zoneId)
        {
            foreach (var kvPair in _zones)
            {
                if (kvPair.Value.IntellectId == zoneId)
                    return kvPair;
            }
            return null;
        }

        #endregion
    }
}
