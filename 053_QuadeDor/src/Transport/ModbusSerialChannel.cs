/*
 * Polls registers over a serial port with a reconnecting loop: it opens the port, wraps the port's
 * stream in a worker, then once per period asks each register that has a device address to poll
 * itself through that worker. The worker sends a request framed for the current device and keeps
 * reading into one buffer until SerialResponse recognises a whole frame or the timeout passes. It
 * uses blocking or async I/O depending on an application setting. Any worker failure marks the
 * stream disposed, which ends the cycle and makes the outer loop reopen the port. Cancellation
 * closes the port through a token registration and ends the loop.
 */
using QuadeDor.modbuswrapper_run.Protocol;
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor.Transport
{
    internal sealed class ModbusSerialChannel : ModbusChannel
    {

        internal ModbusSerialChannel(SerialChannelOptions options) : base(options) {}

        /// <summary>
        /// Runs one request/response exchange at a time on the open port's stream, for whichever
        /// device was set last; a new worker is made for each opened port and dropped once
        /// IsStreamDisposed turns true.
        /// </summary>
        private sealed class ChannelWorker : ITransport
        {
            /// <summary>
            /// Receive buffer reused by every request; each exchange accumulates from offset zero,
            /// so a response must fit in 2048 bytes.
            /// </summary>
            private readonly byte[] _buffer;
            private readonly System.IO.Stream _stream;
            private readonly CancellationToken _token;

            /// <summary>
            /// Once true, every later Execute returns null at once; only a new worker starts with
            /// it false again.
            /// </summary>
            internal bool IsStreamDisposed { get; private set; }
            private byte? _currentDevice;
            /// <summary>
            /// Starts as an already completed task so the first Execute issues a fresh read; a read
            /// still pending after a timeout is awaited by the next call, which drops its bytes,
            /// instead of starting a second concurrent read.
            /// </summary>
            private Task<int> _readTask;
            /// <summary>
            /// Counts consecutive read timeouts in sync mode and is reset after any successful
            /// Read.
            /// </summary>
            private byte _errorCounter;
            private readonly bool _useSyncMethods;
            private readonly int _readTimeout;

            internal ChannelWorker(System.IO.Stream stream, int readTimeout, CancellationToken token)
            {
                _stream = stream;
                _buffer = new byte[2048];
                _currentDevice = null;
                _readTask = Task.FromResult(0);
                _token = token;
                _readTimeout = readTimeout;
                _errorCounter = 0;
                // Read once per worker from application settings; true routes every Execute to
                // executeSync.
                _useSyncMethods = QuadeDor.modbuswrapper_run.Properties.Settings.Default.ModbusSerialSync;
                IsStreamDisposed = false;
            }

            internal void SetDevice(byte? device)
            {
                _currentDevice = device;
            }

            /// <summary>
            /// Returns null on timeout, an empty read, a mismatched command or an I/O failure, so
            /// callers must treat null as no answer.
            /// </summary>
            public async Task<R> Execute<R>(ModbusRequest request, ResponseConvertDelegate<R> parseDelegate) where R : ModbusResponse
            {
                R resp;
                if (_useSyncMethods){
                    resp = executeSync<R>(request, parseDelegate);
                }
                else{
                    resp = await executeAsync<R>(request, parseDelegate);
                }
                return resp;
            }

            private async Task<R> executeAsync<R>(ModbusRequest request, ResponseConvertDelegate<R> parseDelegate) where R : ModbusResponse
            {
                if (IsStreamDisposed)
                {
                    return default(R);
                }
                // SetDevice must be called before Execute; this throw sits outside the try, so it
                // reaches the caller instead of marking the stream disposed.
                if (_currentDevice == null)
                {
                    throw new InvalidOperationException("Device address has not been set!");
                }
                var data = request.ToBytes(_currentDevice.Value).ToArray();
                var readOffset = 0;
                var staleRead = !_readTask.IsCompleted;

                try
                {
                    await _stream.WriteAsync(data, 0, data.Length);
                    // The timeout covers the whole answer, not each read; cancelling the token
                    // also completes this task, which ends the loop through the timeout branch.
                    var timeoutTask = Task.Delay(_readTimeout, _token);

                    while (!timeoutTask.IsCompleted)
                    {
                        if (_readTask.IsCompleted)
                        {
                            // Each read appends after the bytes already received, since a frame
                            // can arrive in chunks: 3 bytes and then 4 bytes leave readOffset at 7
                            // before the second parse.
                            _readTask = _stream.ReadAsync(_buffer, readOffset, _buffer.Length - readOffset);
                        }
                        await Task.WhenAny(timeoutTask, _readTask);
                        if (staleRead && !timeoutTask.IsCompleted)
                        {
                            // A read left over from an earlier request belongs to that request;
                            // its bytes are dropped and a fresh read starts at offset zero.
                            staleRead = false;
                            continue;
                        }

                        // Short-circuiting matters here: if the timeout won, _readTask may still
                        // be running and reading Result would block; the pending read is kept for
                        // the next call.
                        if (timeoutTask.IsCompleted || _readTask.Result == 0)
                        {
                            Trace.WriteLine("modbus: Serial channel: timeout or read 0");
                            return default(R);
                        }

                        readOffset += _readTask.Result;
                        ModbusResponse r;
                        // TryParse gets the total byte count so far; when it fails, the loop reads
                        // more until the timeout.
                        if (SerialResponse.TryParse(_buffer, readOffset, out r))
                        {
                            var deviceResponse = parseDelegate(r);
                            // An error response, or a null from the parse delegate, is returned as
                            // is without the command check.
                            if (deviceResponse == null || r.Error != null)
                            {
                                return deviceResponse;
                            }
                            // A reply whose command differs from the request is discarded, and the
                            // caller gets null.
                            if (request.Command != deviceResponse.Command)
                            {
                                Trace.WriteLine("modbus: Serial channel: wrong transaction ID or Command");
                                return default(R);
                            }
                            return deviceResponse;
                        }
                    }
                    return default(R);
                }
                catch(Exception e)
                {
                    // Any write, read or parse exception ends this worker; the poll loop then sees
                    // IsStreamDisposed and reopens the port.
                    IsStreamDisposed = true;
                    Trace.WriteLine("modbus: ChannelWorker -> " + e.Message);
                    return default(R);
                }
            }

            private R executeSync<R>(ModbusRequest request, ResponseConvertDelegate<R> parseDelegate) where R : ModbusResponse
            {
                if (IsStreamDisposed)
                {
                    return default(R);
                }
                if (_currentDevice == null)
                {
                    throw new InvalidOperationException("Device address has not been set!");
                }
                var data = request.ToBytes(_currentDevice.Value).ToArray();
                var readOffset = 0;
                try
                {
                    _stream.Write(data, 0, data.Length);
                    // The deadline below is taken after this 50 ms pause, so the pause does not
                    // count against the read timeout.
                    Thread.Sleep(50);
                    // The deadline bounds the loop, but each Read can still block for up to
                    // port.ReadTimeout, so one read may run past it.
                    var zeroTime = DateTime.Now.AddMilliseconds((int)_readTimeout);

                    while (DateTime.Now < zeroTime)
                    {
                        // Cancellation is checked only between reads, and breaking here returns
                        // null.
                        if (_token.IsCancellationRequested)
                        {
                            break;
                        }
                        var readed = _stream.Read(_buffer, readOffset, _buffer.Length - readOffset);
                        _errorCounter = 0;
                        if (readed == 0)
                        {
                            Trace.WriteLine("modbus: Serial channel SYNC: read 0");
                            return default(R);
                        }

                        readOffset += readed;                                               
                        if (SerialResponse.TryParse(_buffer, readOffset, out ModbusResponse baseResponse))
                        {
                            var deviceResponse = parseDelegate(baseResponse);
                            if (deviceResponse == null || baseResponse.Error != null)
                            {
                                return deviceResponse;
                            }
                            if (request.Command != deviceResponse.Command)
                            {
                                Trace.WriteLine("modbus: Serial channel SYNC: wrong transaction ID or Command");
                                return default(R);
                            }
                            return deviceResponse;
                        }

                    }
                  return default(R);
                }
                catch (Exception e)
                {
                    Trace.WriteLine($"modbus: ChannelWorker SYNC -> {e.Message}, errorCounter = {_errorCounter}");
                    // Port read timeouts are tolerated while the counter is 0, 1 or 2; each just
                    // returns null. The fourth consecutive timeout, or any other exception, marks
                    // the stream disposed.
                    if (e is TimeoutException && _errorCounter < 3)
                    {
                        _errorCounter++;
                        return default(R);
                    }
                    IsStreamDisposed = true;
                    return default(R);
 
                }
            }

        }

        /// <summary>
        /// The outer loop retries opening the port once a second, and the inner loop runs one poll
        /// cycle per Options.Period milliseconds until cancellation or a worker failure.
        /// </summary>
        protected override async Task poll(CancellationToken token)
        {
            // Awaiting first makes poll yield to the base constructor at once, so the loop body
            // runs only after that constructor has assigned _pollRegisters.
            await Task.Delay(100).ConfigureAwait(false);

            var serialOptions = Options as SerialChannelOptions;
            var cyclePeriod = Options.Period;
            // Only the first of a run of failed opens raises OnChannelFailed; a successful open
            // sets the flag back, so the next outage is reported again.
            var firstConnect = true;

            while (!token.IsCancellationRequested)
            {
                try
                {
                    // The token registration closes the port on cancellation, and both usings
                    // release the port and the registration on every exit path, including
                    // continue.
                    using (var port = new SerialPort(serialOptions.Port, serialOptions.Baudrate, serialOptions.Parity, serialOptions.DataBits, serialOptions.StopBits))
                    using (token.Register(() => { port.Close(); }))
                    {
                        port.ReadTimeout = Options.Timeout;
                        port.ReceivedBytesThreshold = 2;

                        try
                        {
                            port.Open();
                        }
                        catch (Exception ex)
                        {
                            if (firstConnect)
                            {
                                firstConnect = false;
                                raiseChannelFailed(ex); 
                            }
                            // Passing the token makes this delay throw OperationCanceledException
                            // on cancel, which the outer catch turns into the end of polling.
                            await Task.Delay(1000, token);

                            continue;
                        }
                        firstConnect = true;
                        raiseChannelOpened();
                        using (var stream = port.BaseStream)
                        {
                            var worker = new ChannelWorker(stream, Options.Timeout, token);
                            var pollTime = new Stopwatch();

                            while (!token.IsCancellationRequested)
                            {
                                pollTime.Restart();
                                // Registers added or removed during a cycle may or may not be
                                // visited until the next cycle.
                                foreach (var pr in _pollRegisters)
                                {
                                    var devAddr = pr.Key.DeviceAddress;
                                    if (devAddr != null)
                                    {
                                        // Bytes left from an earlier answer are dropped so they are
                                        // not read as this register's response.
                                        port.DiscardInBuffer();
                                        worker.SetDevice(devAddr.Value);
                                        try
                                        {
                                            // The register drives the exchange through
                                            // worker.Execute; exceptions from it, such as the
                                            // unset-device throw, are logged and the cycle goes
                                            // on.
                                            await pr.Key.Poll(worker);
                                        }
                                        catch(Exception e)
                                        {
                                            Trace.WriteLine("modbus: Transport poll (serial): " + e.Message);
                                        }
                                        if (worker.IsStreamDisposed)
                                        {
                                            break;
                                        }
                                    }
                                }
                                // The break above leaves only the foreach; this one leaves the
                                // cycle loop, so the usings close the stream and port and the
                                // outer loop reopens it.
                                if (worker.IsStreamDisposed)
                                {
                                    break;
                                }

                                pollTime.Stop();
                                // Waits for the rest of the period: with Period 1000 and a 300 ms
                                // cycle the delay is 700; a cycle longer than the period starts
                                // the next one at once.
                                var delay = (int)Math.Max(0, cyclePeriod - pollTime.ElapsedMilliseconds);
                                if (delay > 0)
                                {
                                    await Task.Delay(delay, token);
                                }
                            }
                        }
                    }
                }
                catch(OperationCanceledException cancelException)
                {
                    Trace.WriteLine("modbus: Transport poll canceled: " + cancelException.Message);
                    // Cancellation during a delay ends polling for good after reporting the
                    // channel closed.
                    raiseChannelClosed();
                    break;
                }
                catch (Exception e)
                {
                    Trace.WriteLine("modbus: Transport poll unexpected: " + e.Message);
                    raiseChannelClosed();
                    // Other errors report the channel closed and retry from the top, unless the
                    // failure came while cancelling, for example from the port being closed by the
                    // registration.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                }
            }
        }

    }
}
