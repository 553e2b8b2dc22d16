/*
 * Polls registers over Modbus TCP: the options name a local address to bind and a remote endpoint,
 * and the channel keeps reconnecting to that endpoint in a loop. After each connect a worker wraps
 * the network stream. About once per second, every register with a device address polls itself
 * through the worker, which sends one request tagged with a new transaction ID and reads a single
 * reply. A worker failure marks its stream disposed, which drops the connection so the outer loop
 * connects again. Cancellation closes the client and ends the loop. The options class defines
 * equality and the string form used in channel events.
 */
using System;
using System.Threading.Tasks;
using System.Net;
using System.Net.Sockets;
using QuadeDor.modbuswrapper_run.Protocol;
using System.Threading;
using System.Linq;
using System.Diagnostics;

namespace QuadeDor.Transport
{
    sealed class TcpChannelOptions : ChannelOptions
    {
        internal readonly IPAddress LocalIp;
        internal readonly IPEndPoint Hub;

        internal TcpChannelOptions(IPAddress localIp, IPAddress deviceIp, ushort devicePort, int period, int timeout)
        {
            LocalIp = localIp;
            Hub = new IPEndPoint(deviceIp, devicePort);
            Period = period;
            Timeout = timeout;
        }

        /// <summary>
        /// Options are equal when the local IP, hub port, hub address bytes, period and timeout all
        /// match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is TcpChannelOptions))
            {
                return false;
            }
            var oth = obj as TcpChannelOptions;

            return Equals(oth.LocalIp, LocalIp) &&
                oth.Hub.Port == Hub.Port &&
                oth.Hub.Address.GetAddressBytes().SequenceEqual(Hub.Address.GetAddressBytes()) &&
                oth.Period == Period &&
                oth.Timeout == Timeout;
        }

        public override int GetHashCode()
        {
            // Combines the hashes of the fields that Equals compares by multiplying them.
            return Hub.GetHashCode() * LocalIp.GetHashCode() * Period.GetHashCode() * Timeout.GetHashCode();
        }

        public override string ToString()
        {
            // This string is what the opened, closed and failed events carry: the device address
            // and port, then the local address in parentheses.
            return $"{Hub.Address}:{Hub.Port} (at {LocalIp})";
        }
    }

    sealed class ModbusTcpChannel : ModbusChannel
    {
        internal ModbusTcpChannel(TcpChannelOptions options) : base(options) { }

        private sealed class ChannelWorker : ITransport
        {
            /// <summary>
            /// Incremented before every request, so the first request carries 1 and the value wraps
            /// from 65535 to 0; the reply must echo the current value.
            /// </summary>
            private ushort _transactionId;
            private readonly byte[] _buffer;

            internal bool IsStreamDisposed { get; private set; }
            private readonly NetworkStream _stream;
            private readonly CancellationToken _token;
            private byte? _currentDevice;
            /// <summary>
            /// Holds the last read started, which can still be pending after a call that timed out.
            /// </summary>
            private Task<int> _readTask;

            internal ChannelWorker(NetworkStream stream, CancellationToken token)
            {
                _stream = stream;
                _buffer = new byte[2048];
                _currentDevice = null;
                _transactionId = 0;
                _readTask = Task.FromResult(0);
                _token = token;
                IsStreamDisposed = false;
            }

            internal void SetDevice(byte? device)
            {
                _currentDevice = device;
            }

            public async Task<R> Execute<R>(ModbusRequest request, ResponseConvertDelegate<R> parseDelegate) where R : ModbusResponse
            {
                if(IsStreamDisposed)
                {
                    return default(R);
                }
                if (_currentDevice == null)
                {
                    throw new InvalidOperationException("Device address has not been set!");
                }
                // The transaction ID is used up even if this call then fails.
                var data = request.ToBytes(_currentDevice.Value, ++_transactionId).ToArray();

                try
                {
                    if (!_readTask.IsCompleted)
                    {
                        await Task.WhenAny(Task.Delay(2000), _readTask);
                    }
                    await _stream.WriteAsync(data, 0, data.Length);
                    // The reply timeout is fixed at 2 s and does not take the token; cancellation
                    // reaches an exchange in flight only through the client being closed.
                    var timeoutTask = Task.Delay(2000);
                    // A read left pending from a timed-out call is awaited up to 2 s before the
                    // request is sent, so its late reply is discarded rather than read for a newer
                    // request; one still pending then (a device that never answered) is reused.
                    if (_readTask.IsCompleted)
                    {
                        // The reply is read from offset zero in a single ReadAsync, and only the
                        // bytes of that one read are parsed.
                        _readTask = _stream.ReadAsync(_buffer, 0, _buffer.Length);
                    }
                    await Task.WhenAny(timeoutTask, _readTask);

                    // Short-circuiting keeps Result from blocking on a read that is still pending
                    // after the timeout.
                    if (timeoutTask.IsCompleted || _readTask.Result == 0)
                    {
                        Trace.WriteLine("modbus: TCP channel: timeout or read 0");
                        return default(R);
                    }

                    // A reply that does not parse yields null but keeps the connection open.
                    if (!TcpResponse.TryParse(_buffer, _readTask.Result, out var baseResponse))
                    {
                        return default(R);
                    }
                    var deviceResponse = parseDelegate(baseResponse);
                    if(deviceResponse == null || baseResponse.Error != null)
                    {
                        return deviceResponse;
                    }
                    // The transaction ID check needs the TCP response type; any other type yields
                    // null.
                    var tcpResp = baseResponse as TcpResponse;
                    if (tcpResp == null)
                    {
                        return default(R);
                    }
                    if(tcpResp.Error != null)
                    {
                        return deviceResponse;
                    }
                    // After the fifth request _transactionId is 5, so a late reply carrying 4 is
                    // rejected here even when its command matches.
                    if(tcpResp.TransactionId != _transactionId || request.Command != tcpResp.Command)
                    {
                        Trace.WriteLine("modbus: TCP channel: wrong transaction ID or Command");
                        return default(R);
                    }
                    return deviceResponse;
                }
                catch (Exception e)
                {
                    // Any exception ends this worker; the poll loop sees IsStreamDisposed and
                    // reconnects.
                    IsStreamDisposed = true;
                    Trace.WriteLine("modbus: ChannelWorker -> " + e.Message);
                    return default(R);
                }
            }
        }

        /// <summary>
        /// The outer loop binds a client to LocalIp with a port chosen by the OS and connects to
        /// Hub; the inner loop polls every register once per cycle until cancellation or a worker
        /// failure.
        /// </summary>
        protected override async Task poll(CancellationToken token)
        {
            // Yielding first returns control to the base constructor before the loop touches
            // _pollRegisters.
            await Task.Delay(100).ConfigureAwait(false);

            var tcpOptions = Options as TcpChannelOptions;
            // The cycle length is fixed at 1000 ms here; Options.Period is not read.
            var cycleTimeout = 1000L;
            var firstConnect = true;

            while (!token.IsCancellationRequested)
            {
                try
                {
                    TcpClient client;
                    try
                    {
                        // Binding throws SocketException when the local address cannot be bound,
                        // and that case is retried every 2 s.
                        client = new TcpClient(new IPEndPoint(tcpOptions.LocalIp, 0));
                    }
                    catch (SocketException ex)
                    {
                        // Only the first of a run of failures raises OnChannelFailed; a successful
                        // connect sets the flag back.
                        if (firstConnect)
                        {
                            firstConnect = false;
                            raiseChannelFailed(ex);
                        }
                        await Task.Delay(2000, token);

                        continue;
                    }
                    // Closing the client from the token registration aborts a pending connect or
                    // read on cancellation; both usings release their resources on every exit
                    // path, including continue.
                    using (client)
                    using (token.Register(() => { client.Close(); }))
                    {
                        try
                        {
                            await client.ConnectAsync(tcpOptions.Hub.Address, tcpOptions.Hub.Port);
                        }
                        catch (Exception ex)
                        {
                            if (firstConnect)
                            {
                                firstConnect = false;
                                raiseChannelFailed(ex);
                            }
                            await Task.Delay(1000, token);

                            continue;
                        }
                        firstConnect = true;
                        raiseChannelOpened();
                        using (var stream = client.GetStream())
                        {
                            var worker = new ChannelWorker(stream, token);
                            var pollTime = new Stopwatch();

                            while (!token.IsCancellationRequested)
                            {
                                pollTime.Restart();
                                foreach(var pr in _pollRegisters)
                                {
                                    var devAddr = pr.Key.DeviceAddress;
                                    if (devAddr != null)
                                    {
                                        worker.SetDevice(devAddr.Value);
                                        try
                                        {
                                            // Exceptions from a register's poll are logged and the
                                            // remaining registers are still polled.
                                            await pr.Key.Poll(worker);
                                        }
                                        catch (Exception e)
                                        {
                                            Trace.WriteLine("modbus: Transport poll: " + e.Message);
                                        }
                                        if (worker.IsStreamDisposed)
                                        {
                                            break;
                                        }
                                    }
                                }
                                // Leaves the cycle loop so the stream and client are disposed and
                                // the outer loop connects again.
                                if(worker.IsStreamDisposed)
                                {
                                    break;
                                }

                                pollTime.Stop();
                                // Waits for the rest of the second: a 250 ms cycle gives a 750 ms
                                // delay, and a cycle over 1000 ms starts the next one at once.
                                var delay = (int)Math.Max(0, cycleTimeout - pollTime.ElapsedMilliseconds);
                                if (delay > 0)
                                {
                                    await Task.Delay(delay, token);
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException cancelException)
                {
                    Trace.WriteLine("modbus: Transport poll canceled: " + cancelException.Message);
                    // Cancellation ends polling for good after reporting the channel closed.
                    raiseChannelClosed();
                    break;
                }
                catch (Exception e)
                {
                    Trace.WriteLine("modbus: Transport poll unexpected: " + e.Message);
                    raiseChannelClosed();
                    // Other errors report the channel closed and retry the connection, unless
                    // cancellation is under way.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                }
            }
        }

    }
}
