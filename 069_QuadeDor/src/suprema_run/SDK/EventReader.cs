using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QuadeDor.suprema_run.SDK.Base;
using QuadeDor.suprema_run.SDK.Base.Data;
using QuadeDor.suprema_run.SDK.BioStar1.API;

namespace QuadeDor.suprema_run.SDK
{
    /// <summary>
    /// The events read from a terminal's log, oldest first.
    /// </summary>
    internal class EventsRecievedEventArgs : EventArgs
    {
        internal List<LogRecordData> Events { get; private set; }

        public EventsRecievedEventArgs(List<LogRecordData> events)
        {
            Events = events;
        }
    }

    /// <summary>
    /// Polls one terminal's event log through its device task queue. While the link is down (and
    /// at the start) it reads the whole log from the time given to Start, or from the second after
    /// the last event it delivered, which also clears the terminal's log cache; once that works it
    /// reads only the cache of new records. Connected and Disconnected tell when reads start to
    /// work or fail (once each, also across a restart on new parameters); after a failed read the
    /// next poll starts over with a full read.
    /// </summary>
    internal class EventReader
    {
        private const int POLL_INTERVAL = 1000;

        internal event EventHandler<ConnectedEventArgs> Connected;
        internal event EventHandler<DisconnectedEventArgs> Disconnected;
        internal event EventHandler<EventsRecievedEventArgs> EventRecieved;

        private readonly object _lock = new object();
        private Timer _timer;
        private IDevice _device;
        private int _generation;
        private int _startTime;
        private bool _pending;
        private bool _full;
        private bool? _connected;

        internal void Start(IDevice device, int startTime)
        {
            lock (_lock)
            {
                stop();
                _device = device;
                _startTime = startTime;
                _full = true;
                var generation = _generation;
                _timer = new Timer(o => poll(generation), null, 0, POLL_INTERVAL);
            }
        }

        internal void Stop()
        {
            lock (_lock)
            {
                stop();
            }
        }

        private void stop()
        {
            ++_generation;
            _pending = false;
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        private void poll(int generation)
        {
            IDevice device;
            lock (_lock)
            {
                // one read at a time: the next poll waits until the queued read has run
                if (generation != _generation || _pending || _device == null)
                    return;
                _pending = true;
                device = _device;
            }

            device.AddTask(command =>
            {
                List<LogRecordData> events;
                bool full;
                int startTime;
                lock (_lock)
                {
                    if (generation != _generation)
                        return BSError.Success;
                    full = _full;
                    startTime = _startTime;
                }

                var error = full ? command.ReadAllEvents(startTime, out events) : command.ReadCacheEvents(out events);
                read(generation, error, events);
                return error;
            });
        }

        private void read(int generation, BSError error, List<LogRecordData> events)
        {
            bool? was;
            lock (_lock)
            {
                if (generation != _generation)
                    return;
                _pending = false;
                was = _connected;
                _connected = error == BSError.Success;
                _full = error != BSError.Success;
                if (error == BSError.Success && events != null && events.Count > 0)
                    _startTime = events.Max(x => x.Time) + 1;
            }

            if (error != BSError.Success)
            {
                if (was != false)
                    Disconnected?.Invoke(this, new DisconnectedEventArgs(error));
                return;
            }

            if (was != true)
                Connected?.Invoke(this, new ConnectedEventArgs());

            if (events != null && events.Count > 0)
                EventRecieved?.Invoke(this, new EventsRecievedEventArgs(events));
        }
    }
}
