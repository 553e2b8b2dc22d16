/*
 * Runs one polling loop that repeatedly picks the next registered device and polls it over the
 * shared transport. Each iteration holds a one-slot semaphore, so other code can call PauseAsync
 * to wait until the current poll ends and keep the loop stopped until it calls Resume. Devices are
 * the keys of a concurrent dictionary, and a true value marks a device waiting for an out-of-turn
 * poll.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor
{
    /// <summary>
    /// Класс циклического опроса устройств
    /// </summary>
    internal class DevicePoller
    {
        private readonly Transport _transport;
        private readonly SemaphoreSlim _semaphore;
        private ConcurrentDictionary<PollableBase, bool> _devices;
        /// <summary>
        /// Walks a snapshot of the keys, so a device added mid-pass joins the rotation only when
        /// getNextDevice restarts the enumerator.
        /// </summary>
        private IEnumerator<PollableBase> _enum;
        private PollableBase _oncePerCycle;


        internal DevicePoller(Transport transport)
        {
            if (transport == null)
            {
                throw new ArgumentNullException("transport");
            }

            _transport = transport;
            _semaphore = new SemaphoreSlim(1, 1);
            _devices = new ConcurrentDictionary<PollableBase, bool>();
            _enum = _devices.Keys.GetEnumerator();
        }

        internal async Task RunAsync(CancellationToken token)
        {
            await Task.Yield();

            while (!token.IsCancellationRequested)
            {
                // A cancelled wait returns false and exits without Resume, since the slot was
                // never taken. A cancelled Task.Delay throws after the finally has released the
                // slot.
                if (!await PauseAsync(token)) return;

                try
                {
                    var device = getNextDevice();
                    if (!_transport.IsReady || device == null)
                    {
                        await Task.Delay(10, token);
                        if (device != null) device.SetOfflineState(true);
                        continue;
                    }

                    device.Poll(_transport);
                }
                finally
                {
                    Resume();
                }
            }
        }

        internal Task<bool> PauseAsync(CancellationToken token)
        {
            return _semaphore.WaitAsync(token).ContinueWith(t => !t.IsCanceled);
        }

        internal void Resume()
        {
            _semaphore.Release();
        }

        internal void AddDevice(PollableBase device)
        {
            _devices.TryAdd(device, true);
        }

        internal void RemoveDevice(PollableBase device)
        {
            bool _;
            _devices.TryRemove(device, out _);
        }

        private PollableBase getNextDevice()
        {
            // && binds before ||, so a device goes out of turn if it has reactions and is online,
            // or if its flag is set. TryUpdate clears only a true flag, so AddDevice's flag gives
            // one early poll.
            var queued = _devices.FirstOrDefault(kvp => kvp.Key.HasReacts
                && kvp.Key.IsOnline == true || kvp.Value);

            if (queued.Key != null)
            {
                _devices.TryUpdate(queued.Key, false, true);
                return queued.Key;
            }

            // Online high-priority devices are returned as they are met. Every other device
            // toggles _oncePerCycle, and whatever is left at the end of a pass is returned as the
            // enumerator restarts. With two low-priority devices A and B, successive passes return
            // A, B, null, A.
            while (_enum.MoveNext())
            {
                if (_enum.Current.IsOnline == true && _enum.Current.Priority == PollPriority.High)
                {
                    if (_oncePerCycle == _enum.Current) _oncePerCycle = null;
                    return _enum.Current;
                }
                else
                {
                    if (_oncePerCycle == null)
                    {
                        _oncePerCycle = _enum.Current;
                    }
                    else if (_oncePerCycle == _enum.Current)
                    {
                        _oncePerCycle = null;
                    }
                }
            }

            _enum = _devices.Keys.GetEnumerator();
            return _oncePerCycle;
        }
    }
}
