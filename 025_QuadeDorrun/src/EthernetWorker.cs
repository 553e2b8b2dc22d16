/*
 * Keeps the running listener workers in line with a wanted configuration: TCP and UDP workers
 * keyed by port, ONVIF workers keyed by device endpoint. Each Setup call stops and drops workers
 * whose key is gone, then creates and starts workers for new keys, all reporting to the one
 * IRLSManager passed in. After Dispose, every Setup call throws ObjectDisposedException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;

namespace QuadeDor.run {
    internal sealed class EthernetWorker : IDisposable {
        private readonly IRLSManager _manger;
        /// <summary>
        /// Serves only as the disposed marker: null or cancelled makes every Setup call throw
        /// ObjectDisposedException.
        /// </summary>
        private CancellationTokenSource _cts = null;

        private ConcurrentDictionary<ushort, TCPWorker> _tcpWorkers = null;
        private ConcurrentDictionary<ushort, UDPWorker> _udpWorkers = null;

        private ConcurrentDictionary<IPEndPoint, OnvifWorker> _onvifWorkers = null;

        /// <summary>
        /// A second call does nothing because _cts is cleared first; the dictionaries keep their
        /// stopped workers.
        /// </summary>
        public void Dispose() {
            if(_cts != null) {
                _cts.Cancel();
                _cts = null;
                foreach(var worker in _udpWorkers.Values) {
                    worker.Stop();
                }
                foreach(var worker in _tcpWorkers.Values) {
                    worker.Stop();
                }
                foreach(var worker in _onvifWorkers.Values) {
                    worker.Stop();
                }
            }
        }

        internal EthernetWorker(IRLSManager manager) {
            _manger = manager;
            _cts = new CancellationTokenSource();
            _tcpWorkers = new ConcurrentDictionary<ushort, TCPWorker>();
            _udpWorkers = new ConcurrentDictionary<ushort, UDPWorker>();
            _onvifWorkers = new ConcurrentDictionary<IPEndPoint, OnvifWorker>();
        }

        /// <summary>
        /// Reconciles by key difference. Example: workers on 4001 and 4002 with ports {4002, 4003}:
        /// 4001 is stopped and removed, 4003 created and started, 4002 left running. Except yields
        /// distinct keys, so a port listed twice gets one worker.
        /// </summary>
        private void setup<W>(ConcurrentDictionary<ushort, W> sync, Func<ushort, W> ctor, IEnumerable<ushort> ports)
        where W : Worker {
            if(_cts == null || _cts.IsCancellationRequested) {
                throw new ObjectDisposedException(nameof(EthernetWorker));
            }

            foreach(var removeKey in sync.Select(p => p.Key).Except(ports)) {
                if(sync.TryRemove(removeKey, out var worker)) {
                    worker.Stop();
                    worker = null;
                }
            }

            foreach(var addKey in ports.Except(sync.Select(p => p.Key))) {
                var newWorker = ctor(addKey);
                // A worker is started only if its insert wins, so two racing calls cannot both
                // start one for the same port.
                if(sync.TryAdd(addKey, newWorker)) {
                    newWorker.Start();
                }
            }
        }

        internal void SetupTCP(IEnumerable<ushort> ports) => setup(_tcpWorkers, (p) => new TCPWorker(p, _manger), ports);

        internal void SetupUDP(IEnumerable<ushort> ports) => setup(_udpWorkers, (p) => new UDPWorker(p, _manger), ports);

        internal void SetupOnvif(IEnumerable<Tuple<IPEndPoint,string,string>> devLogPass) {
            if(_cts == null || _cts.IsCancellationRequested) {
                throw new ObjectDisposedException(nameof(EthernetWorker));
            }

            // Removal compares endpoints through IPEndPointComparer, while the lookups below use
            // the dictionary's own key equality.
            foreach(var removeKey in _onvifWorkers.Select(p => p.Key).Except(devLogPass.Select(d => d.Item1), new IPEndPointComparer())) {
                if(_onvifWorkers.TryRemove(removeKey, out var worker)) {
                    worker.Stop();
                    worker = null;
                }
            }

            foreach(var addRecord in devLogPass) {
                // An existing worker survives only if login and password are unchanged; otherwise
                // it is stopped and replaced. With duplicate endpoints in the list, the last
                // record's credentials win.
                if(_onvifWorkers.TryGetValue(addRecord.Item1, out var worker)) {
                    if(worker.Login == addRecord.Item2 && worker.Password == addRecord.Item3) {
                        continue;
                    }
                    _onvifWorkers.TryRemove(addRecord.Item1, out worker);
                    worker.Stop();
                }
                var newWorker = new OnvifWorker(addRecord.Item1.Address, (ushort)addRecord.Item1.Port, addRecord.Item2, addRecord.Item3, _manger);
                if(_onvifWorkers.TryAdd(addRecord.Item1, newWorker)) {
                    newWorker.Start();
                }
            }
        }
    }
}
