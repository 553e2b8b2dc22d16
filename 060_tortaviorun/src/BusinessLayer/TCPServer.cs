using tortavio.run.BusinessLayer.Protocol;
using tortavio.run.Utility;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace tortavio.run.BusinessLayer
{
    // сервер контроллеров доступа Tortavio Soft
    // основная суть работы:
    // 1. вешаем на определенном порту TCP-сервер для приема входящих соединений;
    // 2. для каждого принятого соединения создаем контроллер, который обрабатывает его данные;
    // 3. информируем об активных соединениях;
    // 4. с помощью определенной команды можно управлять контроллерами - проверять наличие контроллера на связи, открыть замок и т.д.
    internal sealed class TCPServer : IServerProcessor
    {
        internal IPEndPoint ServerEndPoint { get; private set; }
        /// <summary>
        /// The processor is required; the server reports every connection, packet and device list
        /// through it.
        /// </summary>
        internal TCPServer(ILogicProcessor processor)
        {
            _processor = processor ?? throw new ArgumentNullException("Bad processor");
            _cts = null;
            ServerEndPoint = null;
            _tcpWorkerTask = null;
            _deviceListTask = null;
            _clients = new ConcurrentDictionary<TortavioDevice, TcpClient>();
        }
        // получение списка на связи в данный момент контроллеров
        // (a MAC held by two connections, a controller that reconnected before its old connection
        // was dropped or two not yet known, is listed once)
        internal IReadOnlyDictionary<PhysicalAddress, Tuple<string, IPAddress>> GetDevicesInfo()
            => _clients.GroupBy(k => k.Key.MAC).Select(g => g.First()).ToDictionary(k => k.Key.MAC,
                v => Tuple.Create(
                        v.Key.Version,
                        (v.Value.Client.RemoteEndPoint as IPEndPoint).Address
                    )
            );
        // задача параллельно выполняющаяся, для принятия входящих соединений
        private async Task tcpServerProc(TcpListener listener, CancellationToken token)
        {
            // Stopping the listener on cancellation is what wakes the pending
            // AcceptTcpClientAsync; without it cancellation would wait for the next incoming
            // connection.
            using (var reg = token.Register(() => listener.Stop()))
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        // Once the listener is stopped this throws ObjectDisposedException, which
                        // the catch below turns into a normal exit.
                        var client = await listener.AcceptTcpClientAsync();
                        // проверка, вдруг произошел сброс задачи во время ожидания слушателя
                        if (token.IsCancellationRequested) return;
                        // Reads on the socket and on its stream time out after 3000 ms.
                        client.ReceiveTimeout = 3000;
                        var stream = client.GetStream();
                        stream.ReadTimeout = 3000;
                        // Each accepted socket gets its own device object; the key is the object,
                        // not a MAC, so two connections never collide in the dictionary.
                        var device = new TortavioDevice(this);
                        // Work is started without awaiting, so the accept loop returns at once to
                        // take the next connection.
                        if (_clients.TryAdd(device, client))
                            device.Work(stream, token);
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                }
            }
        }
        // задача параллельно выполняющаяся, для обновления списка подключенных контроллеров
        private async Task deviceListProc(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // Cancellation during the delay throws TaskCanceledException, which ends this task
                // as canceled rather than completed.
                await Task.Delay(5000, token);
                _processor.ProcessDeviceList(GetDevicesInfo());
            }
        }
        // команда контроллеру
        internal void ControlDoor(PhysicalAddress mac, bool isOpen)
        {
            // Lookup is a linear scan by MAC; with duplicate MACs the first match found is used.
            // The default pair has a null Key when nothing matches.
            var device = _clients.FirstOrDefault(d => d.Key.MAC.Equals(mac));
            if (device.Key != null)
                device.Key.Push(
                    new RawPackage(
                        (isOpen ? Command.RemoteOpenDoor : Command.RemoteCloseDoor), 
                        new byte[] { 0x03 }));
        }
        // команда контроллеру
        internal void SetupAnalysis(PhysicalAddress mac, byte enableQr)
        {
            var device = _clients.FirstOrDefault(d => d.Key.MAC.Equals(mac));
            if (device.Key != null)
                device.Key.Push(
                    new RawPackage(
                        Command.EnableQrAnalysis,
                        new byte[] { enableQr }));
        }
        // проверяет на связи контроллер с определенным идентификатором
        internal bool IsConnected(PhysicalAddress mac, out string version)
        {
            var device = _clients.FirstOrDefault(c => c.Key.MAC.Equals(mac));
            // An unknown MAC yields an empty version and false.
            version = device.Key == null ? string.Empty : device.Key.Version;
            return device.Key != null;
        }
        // команда контроллеру - установка времени
        internal void SyncTime(PhysicalAddress mac)
        {
            var device = _clients.FirstOrDefault(d => d.Key.MAC.Equals(mac));
            // The device clock is set to the server's local time, not UTC.
            if (device.Key != null)
                device.Key.Push(new RawPackage(Command.SetDeviceTime, TortavioDateTime.ToBytes(DateTime.Now)));
        }
        // команда контроллеру - запросить текущее время
        internal void RequestTime(PhysicalAddress mac)
        {
            var device = _clients.FirstOrDefault(d => d.Key.MAC.Equals(mac));
            if (device.Key != null)
                device.Key.Push(new RawPackage(Command.ReadDeviceTime));
        }
        // остановка сервера
        internal void Stop()
        {
            // Calling Stop when not running, or twice, does nothing.
            if (_cts != null)
            {
                _cts.Cancel();
                if (_tcpWorkerTask != null)
                    if (!_tcpWorkerTask.IsCompleted)
                    {
                        _tcpWorkerTask.Wait();
                        _tcpWorkerTask = null;
                    }
                if (_deviceListTask != null)
                    if (!_deviceListTask.IsCompleted)
                    {
                        // the device-list task ends canceled once its delay is canceled: that is its normal end
                        try { _deviceListTask.Wait(); } catch (AggregateException) { }
                        _deviceListTask = null;
                    }
                // Only the dictionary is cleared; the client connections are not closed here.
                _clients.Clear();
                _cts = null;
            }
        }
        // запуск
        internal bool Start(IPEndPoint localEp)
        {
            // Starting again first stops a running server, so only one listener and one list task
            // exist at a time.
            Stop();
            ServerEndPoint = localEp;
            TcpListener listener;
            try
            {
                listener = new TcpListener(ServerEndPoint);
                listener.Start();
            }
            catch (Exception ex)
            {
                // A busy port or an invalid address ends up here; the server stays stopped and
                // returns false.
                Trace.WriteLine($"tortavio: Server cann`t start TCP worker at {ServerEndPoint}. {ex.Message}");
                return false;
            }
            _cts = new CancellationTokenSource();
            _tcpWorkerTask = tcpServerProc(listener, _cts.Token);
            _deviceListTask = deviceListProc(_cts.Token);
            return true;
        }

        /// <summary>
        /// Callbacks to the upper layer run on the thread pool so a slow handler never stalls the
        /// device's read loop; their order across calls is not guaranteed.
        /// </summary>
        void IServerProcessor.ProcessQrCode(TortavioDevice device, QrCodeInfo info)
        {
            Task.Run(() => _processor.ProcessQrCode(device.MAC, info));
        }

        void IServerProcessor.ProcessRecords(TortavioDevice device, List<RecordInfo> records)
        {
            Task.Run(() => _processor.ProcessRecords(device.MAC, records));
        }

        void IServerProcessor.ProcessReactResult(TortavioDevice device, RawPackage react, RawPackage answer)
        {
            Task.Run(() => _processor.ProcessReactResult(device.MAC, react, answer));
        }

        void IServerProcessor.ProcessMacAssigned(TortavioDevice device, string version)
        {
            Task.Run(() => _processor.ProcessConnected(device.MAC, version));
        }
        // отсоединились на другой стороне
        void IServerProcessor.ProcessDisconnection(TortavioDevice device, Exception ex)
        {
            // Removal happens only once, so a second disconnection report for the same device does
            // not close the client again.
            if (_clients.TryRemove(device, out var client))
                client.Close();
            // информируем наверх
            Task.Run(() => _processor.ProcessDisconnection(device.MAC, ex));
        }
        void IServerProcessor.ProcessCard(TortavioDevice device, CardInfo info)
        {
            Task.Run(() => _processor.ProcessCard(device.MAC, info));
        }
        private CancellationTokenSource _cts;					// источник отмены
        private Task _tcpWorkerTask;          // задача слушателя входящего соединения                                                 
        private ConcurrentDictionary<TortavioDevice, TcpClient> _clients;		// текущие подключения - ключ - контроллер, значение - его соединение
        private Task _deviceListTask;			// задача обновления списка контроллеров
        private readonly ILogicProcessor _processor;
    }
}
