/*
 * Runs a background loop that polls each registered item every 100 ms. It sends any pending set
 * packets the item yields and repeats its request whenever the item's interval has passed since
 * the last send. Register adds or removes items, Start restarts the loop, and Stop or Dispose
 * cancel it. All sending goes through the shared SNMPWorker.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor
{
    internal class SNMPRequestManager : IDisposable
    {
        /// <summary>
        /// Maps each registered item to the time its request was last sent, or to its registration
        /// time before the first send.
        /// </summary>
        private readonly ConcurrentDictionary<IRequestable, DateTime> _requestCollection;
        private readonly SNMPWorker _worker;

        private Task _task;
        private CancellationTokenSource _cts;

        internal SNMPRequestManager(SNMPWorker worker)
        {
            _task = Task.FromResult(0);
            _cts = new CancellationTokenSource();
            _requestCollection = new ConcurrentDictionary<IRequestable, DateTime>();
            _worker = worker;
        }

        internal void Start()
        {
            _cts.Cancel();
            var cts = _cts = new CancellationTokenSource();
            // The new loop starts only after the previous task ends, so two loops never run at
            // once. Each loop keeps its own token, which the next Start cancels.
            _task = _task.ContinueWith(_ => runAsync(cts.Token)).Unwrap();
        }
        internal void Stop()
        {
            _cts.Cancel();
        }

        /// <summary>
        /// Re-adding an item that is already present keeps its old timestamp, and removing an
        /// absent item does nothing.
        /// </summary>
        internal void Register(IRequestable item, bool isAdding)
        {
            if (item == null)
                return;
            if (!isAdding)
                _requestCollection.TryRemove(item, out _);
            else
                _requestCollection.TryAdd(item, DateTime.Now);
        }

        private async Task runAsync(CancellationToken token)
        {
            while (true)
            {
                foreach (var pair in _requestCollection)
                {
                    token.ThrowIfCancellationRequested();

                    while (pair.Key.TryGetSetRequest(out Tuple<IPEndPoint, List<byte>> packet))
                        _worker.Send(packet.Item2, packet.Item1);

                    // Registration stores the current time, so the first request goes out only
                    // after one full RepeatInterval.
                    if (pair.Key.RequestEnabled && DateTime.Now - pair.Value > pair.Key.RepeatInterval)
                    {
                        var requestPacket = pair.Key.GetRequest();
                        if (requestPacket.Item1 != null && requestPacket.Item2.Any())
                            _worker.Send(requestPacket.Item2, requestPacket.Item1);
                        // The timestamp is replaced only if it still holds the value read at the
                        // start of this pass.
                        _requestCollection.TryUpdate(pair.Key, DateTime.Now, pair.Value);
                    }
                }
                // Cancellation shows up here, or at the check inside the loop, as an exception
                // that ends the loop.
                await Task.Delay(100, token);
            }
        }

        public void Dispose()
        {
            _cts.Cancel();
            _requestCollection.Clear();
        }
    }
}
