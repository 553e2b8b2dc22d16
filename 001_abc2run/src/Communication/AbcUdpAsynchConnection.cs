/*
 * Keeps a controller link over two UDP connections, one for commands and one for events,
 * reconnecting in a loop until stopped. Start launches run. run first connects the event
 * connection, registers its local port with the controller over the command connection, and then
 * polls events and status in parallel until either poller fails. Command work is appended to a
 * single task chain so that each action starts after the previous one ends. A failure raises
 * Disconnected, both connections are closed, and after a one-second pause the cycle repeats. Stop
 * cancels the loop and waits for it to finish.
 */
using log4net;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace abc_2_run.Communication
{
    internal class AbcUdpAsynchConnection : IAbcAsynchConnection
    {
        public event EventHandler<AbcConnectedEventArgs> Connected;
        public event EventHandler<AbcDisconnectedEventArgs> Disconnected;
        public event EventHandler<AbcReceiveEventEventArgs> ReseiveEvents;
        public event EventHandler<AbcReceiveEventEventArgs> UnhandledReseiveEvents;
        public event EventHandler<AbcStatusEventArgs> Status;
        public event EventHandler<AbcReaderStatusEventArgs> ReaderStatus;

        public AbcUdpAsynchConnection(AbcConnectionExt commandConnection, AbcConnectionExt eventConnection)
        {
            _commandConnection = commandConnection ?? throw new ArgumentNullException(nameof(commandConnection));
            _eventConnection = eventConnection ?? throw new ArgumentNullException(nameof(eventConnection));

            _error = string.Empty;

            // Both chains begin with an empty started task, so the first ContinueWith has a task
            // to follow.
            _eventLock = new object();
            _eventTask = Task.Factory.StartNew(() => { });
            _commandLock = new object();
            _commandTask = Task.Factory.StartNew(() => { });
        }

        public IAbcOptions Options => _commandConnection.Options;

        public void Start()
        {
            // A second Start while the loop is running is ignored.
            if (_task != null)
                return;

            _cancellationTokenSource = new CancellationTokenSource();
            _task = run();
        }

        public void Stop()
        {
            // Stop without a running loop does nothing.
            if (_task == null)
                return;

            _cancellationTokenSource.Cancel();

            // The loop ends by throwing on cancellation, so Wait throws; the exception is
            // swallowed because ending by cancellation is expected here.
            try
            {
                _task.Wait();
            }
            catch { }

            // Clearing both fields lets a later Start create a new loop.
            _cancellationTokenSource.Dispose();
            _task = null;
            _cancellationTokenSource = null;
        }

        /// <summary>
        /// Runs the action against the event connection as a continuation of the current command
        /// task and stores it as the latest event task; the returned task faults if the action
        /// throws.
        /// </summary>
        private Task addEventTask(Action<AbcConnectionExt> action)
        {
            lock (_eventLock)
            {
                _eventTask = _commandTask.ContinueWith((previous) => action(_eventConnection));
                return _eventTask;
            }
        }

        /// <summary>
        /// The lock makes concurrent callers append in a strict order. ContinueWith runs the next
        /// action even when the previous one faulted or was cancelled, so one failed command does
        /// not block the ones after it.
        /// </summary>
        public Task AddCommandTask(Action<AbcConnectionExt> action)
        {
            lock (_commandLock)
            {
                _commandTask = _commandTask.ContinueWith((previous) => action(_commandConnection));
                return _commandTask;
            }
        }

        /// <summary>
        /// Each pass connects, polls until a poller fails or Stop cancels, then disconnects and
        /// waits one second before trying again.
        /// </summary>
        private async Task run()
        {
            while (true)
            {
                try
                {
                    // The event connection is opened first because its local port is the value
                    // sent to the controller in commandConnect.
                    var port = await eventConnect();
                    await commandConnect(port);
                    onConnected();

                    // Each poller gets its own source, so a failing poller can cancel the linked
                    // token and stop the other poller too.
                    var cancellationTokenReadEvents = new CancellationTokenSource();

                    try
                    {
                        var cancellationTokenReadStates = new CancellationTokenSource();

                        try
                        {
                            using (var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(
                                _cancellationTokenSource.Token,
                                cancellationTokenReadEvents.Token,
                                cancellationTokenReadStates.Token))
                            {
                                // The linked token trips on Stop or on either poller's failure;
                                // awaiting WhenAll then rethrows the first fault.
                                await Task.WhenAll(readEvents(cancellationTokenSource.Token, cancellationTokenReadEvents),
                                    readStates(cancellationTokenSource.Token, cancellationTokenReadStates))
                                    .ConfigureAwait(false);
                            }
                        }
                        finally
                        {
                            cancellationTokenReadStates.Dispose();
                        }
                    }
                    finally
                    {
                        cancellationTokenReadEvents.Dispose();
                    }
                }
                catch (OperationCanceledException) { }
                catch (AggregateException error)
                {
                    // Reports the inner error's message rather than the wrapper's.
                    onDisconnected(error.InnerException.Message);
                }
                catch (Exception error)
                {
                    // Any other failure, such as a version mismatch from commandConnect, is
                    // reported by its message.
                    onDisconnected(error.Message);
                }

                // Both connections are closed after every pass, whether it failed or was
                // cancelled.
                await Task.WhenAll(eventDisconnect(), commandDisconnect())
                    .ConfigureAwait(false);

                try
                {
                    // Cancellation ends the pause early; the exception is swallowed so that the
                    // check below decides whether to stop.
                    await Task.Delay(1000, _cancellationTokenSource.Token)
                        .ConfigureAwait(false);
                }
                catch { }

                // On Stop, reports a disconnect with an empty message and then throws, which
                // leaves the loop task cancelled.
                if (_cancellationTokenSource.Token.IsCancellationRequested)
                {
                    onDisconnected(string.Empty);
                    _cancellationTokenSource.Token.ThrowIfCancellationRequested();
                }
            }
        }

        /// <summary>
        /// The port is written inside the queued action and read only after that task has been
        /// awaited.
        /// </summary>
        private async Task<ushort> eventConnect()
        {
            ushort port = 0;

            await addEventTask(x =>
                {
                    x.Connect();
                    port = (ushort)((x.AbcConnection as AbcUdpConnection).PacketConnection.Connection as UdpConnection).SocketLocaIpEndPoint.Port;
                })
                .ConfigureAwait(false);

            return port;
        }

        /// <summary>
        /// Connect, version check, event port registration and work mode run as one queued action,
        /// so no other command can come between them.
        /// </summary>
        private async Task commandConnect(ushort port)
        {
            await AddCommandTask(x =>
                {
                    x.Connect();
                    var result = x.CheckVersion();
                    // The version byte is shown as its two nibbles: for example 0x23 formats as 2
                    // and 3.
                    if (!result.Item1)
                        throw new Exception(
                            string.Format(global::abc_2_run.abc_2_run.Properties.Resources.IncorrectVersionController, result.Item2 >> 4, result.Item2 & 0xf));
                    x.SetEventPort(port);
                    x.SetWorkMode();
                })
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches pending events back to back with no delay and raises each event in order.
        /// </summary>
        private async Task readEvents(CancellationToken cancellationToken, CancellationTokenSource cancellationTokenSource)
        {
            while (true)
            {
                await addEventTask(x =>
                {
                    try
                    {
                        foreach (var abcEvent in x.GetEvents())
                            onReceiveEvent(abcEvent);
                    }
                    catch
                    {
                        // Cancelling this poller's own source trips the linked token so readStates
                        // stops too; rethrowing makes the awaited task fault with the real error.
                        cancellationTokenSource.Cancel();
                        throw;
                    }
                })
                .ConfigureAwait(false);

                // Stop, or the other poller's failure, ends this loop after the current fetch
                // completes.
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        private async Task readStates(CancellationToken cancellationToken, CancellationTokenSource cancellationTokenSource)
        {
            while (true)
            {
                await AddCommandTask(x =>
                {
                    try
                    {
                        var abcStatus = x.GetAbcStatus();
                        var readerStatuses = x.GetReaderStatusList();

                        onStatus(abcStatus);
                        // readerStatuses must hold entries for addresses 0 to 63, because one
                        // ReaderStatus is raised for each.
                        for (byte address = 0; address < 64; address++)
                            onReaderStatus(address, readerStatuses[address]);
                    }
                    catch
                    {
                        cancellationTokenSource.Cancel();
                        throw;
                    }
                });

                // Status is polled once per second; the delay throws as soon as the token is
                // cancelled.
                await Task.Delay(1000, cancellationToken)
                    .ConfigureAwait(false);

                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Disconnect errors are swallowed so that cleanup cannot fail the reconnect loop.
        /// </summary>
        private async Task eventDisconnect()
        {
            await addEventTask(x =>
                    {
                        try
                        {
                            x.Disonnect();
                        }
                        catch { }
                    })
                    .ConfigureAwait(false);
        }

        /// <summary>
        /// Same as eventDisconnect, but for the command connection.
        /// </summary>
        private async Task commandDisconnect()
        {
            await AddCommandTask(x =>
                    {
                        try
                        {
                            x.Disonnect();
                        }
                        catch { }
                    })
                    .ConfigureAwait(false);
        }

        /// <summary>
        /// Raises Connected only when the state changes into connected, and clears the stored error
        /// so a later identical failure is reported again.
        /// </summary>
        private void onConnected()
        {
            if (_isConnected != null && _isConnected.Value)
                return;

            _isConnected = true;
            _error = string.Empty;

            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot lead to calling null.
            var handler = Connected;
            if (handler != null)
                handler(this, new AbcConnectedEventArgs());
        }

        /// <summary>
        /// Drops repeats: if the link is already disconnected with the same message, nothing is
        /// raised. A reconnect that fails the same way every second is therefore reported once,
        /// while a new message is raised.
        /// </summary>
        private void onDisconnected(string error)
        {
            if (_isConnected != null && !_isConnected.Value && _error == error)
                return;

            _isConnected = false;
            _error = error;

            var handler = Disconnected;
            if (handler != null)
                handler(this, new AbcDisconnectedEventArgs(error));
        }

        /// <summary>
        /// ReseiveEvents handlers see the args first; only if none of them set IsHandled is the
        /// same object passed to UnhandledReseiveEvents.
        /// </summary>
        private void onReceiveEvent(AbcEvent abcEvent)
        {
            var eventArgs = new AbcReceiveEventEventArgs(abcEvent);

            var handler = ReseiveEvents;
            if (handler != null)
                handler(this, eventArgs);

            if (!eventArgs.IsHandled)
            {
                handler = UnhandledReseiveEvents;
                if (handler != null)
                    handler(this, eventArgs);
            }
        }

        private void onStatus(AbcStatus status)
        {
            var handler = Status;
            if (handler != null)
                handler(this, new AbcStatusEventArgs(status));
        }

        private void onReaderStatus(byte address, AbcReaderStatus status)
        {
            var handler = ReaderStatus;
            if (handler != null)
                handler(this, new AbcReaderStatusEventArgs(address, status));
        }

        private AbcConnectionExt _eventConnection;
        private AbcConnectionExt _commandConnection;
        /// <summary>
        /// The running loop task; null when the loop is stopped.
        /// </summary>
        private Task _task;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Null means no state has been reported yet, so the first onConnected or onDisconnected
        /// always raises its event.
        /// </summary>
        private bool? _isConnected;
        /// <summary>
        /// The last reported disconnect message; together with _isConnected it is used to drop
        /// duplicate reports.
        /// </summary>
        private string _error;
        private object _eventLock;
        private Task _eventTask;
        private object _commandLock;
        /// <summary>
        /// The tail of the command chain; each new action is appended here.
        /// </summary>
        private Task _commandTask;
    }
}
